// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: the ribbon is a
// header strip (the File menu button, the tabs, a minimise button) above a panel that shows the
// selected tab's groups. The File button opens the backstage view, or else its drop-down.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// The looks of the ribbon.
	/// </summary>
	public enum RibbonStyle
	{
		Office2007,
		Office2010
	}

	/// <summary>
	/// The texts the ribbon shows for its own parts.
	/// </summary>
	public class RibbonSystemText
	{
		public string QuickAccessDialogDropDownName { get; set; }
	}

	/// <summary>
	/// The header of the ribbon, which holds its tabs.
	/// </summary>
	public class RibbonHeader
	{
		private readonly RibbonControlAdv ribbon;

		internal RibbonHeader(RibbonControlAdv ribbon)
		{
			this.ribbon = ribbon;
		}

		/// <summary>
		/// Adds a tab after the ones already there; the first tab added is selected.
		/// </summary>
		public void AddMainItem(ToolStripTabItem item)
		{
			this.ribbon.AddTab(item);
		}
	}

	/// <summary>
	/// The ribbon: docked at the top of its form.
	/// </summary>
	public class RibbonControlAdv : Control
	{
		private readonly ToolStrip headerStrip = new ToolStrip();
		private readonly MenuButton menuButton;
		private readonly ToolStripButton minimizeButton = new ToolStripButton("^");
		private readonly Panel contentHost = new Panel();
		private readonly ArrayList tabs = new ArrayList();
		private ToolStripTabItem selectedTab;
		private int expandedHeight;
		private bool minimized;
		private Color menuColor = Color.FromArgb(42, 87, 154);

		public RibbonControlAdv()
		{
			this.Header = new RibbonHeader(this);
			this.SystemText = new RibbonSystemText();
			this.MenuButtonDropDown = new ToolStripDropDownMenu();
			this.Dock = DockStyle.Top;

			this.headerStrip.Dock = DockStyle.Top;
			this.headerStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.headerStrip.CanOverflow = false;
			this.headerStrip.Renderer = new PlainStripRenderer();
			this.menuButton = new MenuButton(this);
			this.headerStrip.Items.Add(this.menuButton);
			this.minimizeButton.Alignment = ToolStripItemAlignment.Right;
			this.minimizeButton.Visible = false;
			this.minimizeButton.ToolTipText = "Minimize the Ribbon";
			this.minimizeButton.Click += delegate { this.Minimized = !this.Minimized; };
			this.headerStrip.Items.Add(this.minimizeButton);

			this.contentHost.Dock = DockStyle.Fill;
			// The header is docked first (higher index), the content fills the rest.
			this.Controls.Add(this.contentHost);
			this.Controls.Add(this.headerStrip);
		}

		/// <summary>
		/// Raised when the File menu button is clicked, before the backstage opens.
		/// </summary>
		public event EventHandler MenuButtonClick;

		public BackStageView BackStageView { get; set; }
		public RibbonHeader Header { get; private set; }
		public ToolStripDropDown MenuButtonDropDown { get; private set; }
		public RibbonStyle RibbonStyle { get; set; }
		public RibbonSystemText SystemText { get; private set; }
		public Color TitleColor { get; set; }

		/// <summary>
		/// The colour of the File menu button.
		/// </summary>
		public Color MenuColor
		{
			get { return this.menuColor; }
			set { this.menuColor = value; this.headerStrip.Invalidate(); }
		}

		/// <summary>
		/// The text of the File menu button.
		/// </summary>
		public string MenuButtonText
		{
			get { return this.menuButton.Text; }
			set { this.menuButton.Text = value; }
		}

		/// <summary>
		/// Whether the button that folds the ribbon down to its header is shown.
		/// </summary>
		public bool ShowMinimizeButton
		{
			get { return this.minimizeButton.Visible; }
			set { this.minimizeButton.Visible = value; }
		}

		/// <summary>
		/// Whether only the header shows; selecting a tab unfolds the ribbon again.
		/// </summary>
		private bool Minimized
		{
			get { return this.minimized; }
			set
			{
				if (value == this.minimized)
					return;
				this.minimized = value;
				if (value)
				{
					this.expandedHeight = this.Height;
					this.contentHost.Visible = false;
					this.Height = this.headerStrip.Height;
				}
				else
				{
					this.contentHost.Visible = true;
					this.Height = this.expandedHeight;
				}
				this.minimizeButton.Text = value ? "v" : "^";
			}
		}

		/// <summary>
		/// The selected tab, whose groups show below the header.
		/// </summary>
		internal ToolStripTabItem SelectedTab
		{
			get { return this.selectedTab; }
		}

		internal void AddTab(ToolStripTabItem tab)
		{
			tab.Ribbon = this;
			this.tabs.Add(tab);
			this.headerStrip.Items.Insert(this.headerStrip.Items.IndexOf(this.minimizeButton), tab);
			tab.Panel.Dock = DockStyle.Fill;
			tab.Panel.BackColor = this.BackColor;
			tab.Panel.Visible = false;
			this.contentHost.Controls.Add(tab.Panel);
			if (this.selectedTab == null)
				SelectTab(tab);
		}

		internal void SelectTab(ToolStripTabItem tab)
		{
			this.selectedTab = tab;
			foreach (ToolStripTabItem t in this.tabs)
				t.Panel.Visible = (t == tab);
			this.Minimized = false;
			this.headerStrip.Invalidate();
		}

		/// <summary>
		/// Clicks the File menu button: raises MenuButtonClick, then opens the backstage view,
		/// or the menu drop-down when there is no backstage.
		/// </summary>
		internal void PerformMenuButtonClick()
		{
			if (this.MenuButtonClick != null)
				this.MenuButtonClick(this, EventArgs.Empty);
			if (this.BackStageView != null)
				this.BackStageView.ShowBackStage();
			else if (this.MenuButtonDropDown.Items.Count > 0)
				this.MenuButtonDropDown.Show(this.headerStrip, new Point(this.menuButton.Bounds.Left, this.menuButton.Bounds.Bottom));
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			this.headerStrip.BackColor = this.BackColor;
			this.contentHost.BackColor = this.BackColor;
			foreach (ToolStripTabItem t in this.tabs)
				t.Panel.BackColor = this.BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			this.headerStrip.ForeColor = this.ForeColor;
		}

		/// <summary>
		/// The File menu button: a filled button in the menu colour.
		/// </summary>
		private sealed class MenuButton : ToolStripButton
		{
			private readonly RibbonControlAdv ribbon;

			public MenuButton(RibbonControlAdv ribbon)
			{
				this.ribbon = ribbon;
				this.Text = "File";
				this.AutoToolTip = false;
				this.Padding = new Padding(10, 0, 10, 0);
			}

			protected override void OnClick(EventArgs e)
			{
				base.OnClick(e);
				this.ribbon.PerformMenuButtonClick();
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				Rectangle r = new Rectangle(Point.Empty, this.Size);
				Color fill = this.Selected ? ControlPaint.Light(this.ribbon.MenuColor) : this.ribbon.MenuColor;
				using (Brush brush = new SolidBrush(fill))
					e.Graphics.FillRectangle(brush, r);
				TextRenderer.DrawText(e.Graphics, this.Text, this.Font, r, Color.White,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
		}
	}

	/// <summary>
	/// Renderer of the ribbon's inner strips: their back colour, no border.
	/// </summary>
	internal sealed class PlainStripRenderer : ToolStripProfessionalRenderer
	{
		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			using (Brush brush = new SolidBrush(e.ToolStrip.BackColor))
				e.Graphics.FillRectangle(brush, e.AffectedBounds);
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
		}
	}
}
