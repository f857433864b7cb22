// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: a ribbon tab is a
// header button that shows its panel of groups when clicked.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// A ribbon tab. Its Panel holds the tab's groups (ToolStripEx bars), added to
	/// Panel.Controls left to right.
	/// </summary>
	public class ToolStripTabItem : ToolStripButton
	{
		public ToolStripTabItem()
		{
			this.Panel = new RibbonPanel(this);
			this.Padding = new Padding(8, 0, 8, 0);
		}

		/// <summary>
		/// The panel that holds the tab's groups.
		/// </summary>
		public RibbonPanel Panel { get; private set; }

		public int Position { get; set; }

		/// <summary>
		/// The ribbon the tab stands in, once added.
		/// </summary>
		internal RibbonControlAdv Ribbon { get; set; }

		protected override void OnClick(EventArgs e)
		{
			// Selected first, so Click handlers see this tab's panel in view.
			if (this.Ribbon != null)
				this.Ribbon.SelectTab(this);
			base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			bool selected = this.Ribbon != null && this.Ribbon.SelectedTab == this;
			if (selected)
			{
				e.Graphics.FillRectangle(Brushes.White, r);
				e.Graphics.DrawLines(SystemPens.ControlDark, new Point[] { new Point(r.Left, r.Bottom), new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Right, r.Bottom) });
			}
			else if (this.Selected)
			{
				e.Graphics.FillRectangle(SystemBrushes.ControlLight, r);
			}
			TextRenderer.DrawText(e.Graphics, this.Text, this.Font, r, selected ? Color.Black : this.ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
	}

	/// <summary>
	/// The panel of a ribbon tab: lays its groups out left to right, each as high as the panel,
	/// and scrolls them sideways when they are wider than the panel.
	/// </summary>
	public class RibbonPanel : Panel
	{
		internal RibbonPanel(ToolStripTabItem tabItem)
		{
			this.TabItem = tabItem;
			this.AutoScroll = true;
		}

		/// <summary>
		/// How far the groups are scrolled to the left, in pixels.
		/// </summary>
		public int ScrollPosition
		{
			get { return -this.AutoScrollPosition.X; }
			set { this.AutoScrollPosition = new Point(value, 0); }
		}

		/// <summary>
		/// The tab this panel belongs to.
		/// </summary>
		internal ToolStripTabItem TabItem { get; private set; }

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int x = 2 + this.AutoScrollPosition.X;
			int height = this.ClientSize.Height - 4 - (this.HorizontalScroll.Visible ? SystemInformation.HorizontalScrollBarHeight : 0);
			foreach (Control group in this.Controls)
			{
				if (!group.Visible)
					continue;
				ToolStripEx strip = group as ToolStripEx;
				int width = (strip != null && strip.AutoSize) ? strip.GroupWidth() : group.Width;
				group.SetBounds(x, 2, width, height);
				x += width + 2;
			}
		}
	}
}
