#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace IxdaLio.ToolBox.PageControl
{
	/// <summary>
	/// Page navigator: a row of page tabs, one per object in Pages, with the selected page drawn
	/// in front. Clicking a tab selects its page. When the tabs do not fit, two arrow buttons at
	/// the left scroll them.
	/// </summary>
	[Description("Page Control class.")]
	[ToolboxItem(false)]
	public class PageControl : UserControl
	{
		#region Enumerations

		/// <summary>
		/// The size of the page tabs.
		/// </summary>
		[Description("Page Node Size enumeration.")]
		public enum PageNodeSize
		{
			Small,
			Medium,
			Large
		}
		#endregion Enumerations

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public PageControl()
		{
			this.pages = new PageCollection(this);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			this.BackColor = SystemColors.Control;
		}
		#endregion Constructors

		#region Events

		/// <summary>
		/// Raised after SelectedPage has changed.
		/// </summary>
		[Description("Raised after SelectedPage has changed.")]
		public event EventHandler SelectedPageChanged;
		#endregion Events

		#region Methods

		/// <summary>
		/// Stops layout and drawing until EndUpdate, for changing many pages at once.
		/// </summary>
		[Description("Stops layout and drawing until EndUpdate.")]
		public void BeginUpdate()
		{
			this.updateCount++;
		}

		/// <summary>
		/// Ends a BeginUpdate; the last one lays the tabs out again.
		/// </summary>
		[Description("Ends a BeginUpdate.")]
		public void EndUpdate()
		{
			if (this.updateCount > 0)
			{
				this.updateCount--;
			}
			if (this.updateCount == 0)
			{
				RecalcLayout();
			}
		}

		/// <summary>
		/// Lays the tabs out for the current pages, size and bounds, and redraws.
		/// </summary>
		[Description("Lays the tabs out and redraws.")]
		public void RecalcLayout()
		{
			if (this.updateCount > 0)
			{
				return;
			}
			this.tabBounds = new Rectangle[this.pages.Count];
			int height = this.ClientSize.Height;
			int x = 0;
			using (Font font = TabFont(false))
			{
				for (int i = 0; i < this.pages.Count; i++)
				{
					int width = TextRenderer.MeasureText(TabText(i), font).Width + 2 * TabPadding + Slant;
					this.tabBounds[i] = new Rectangle(x, 0, width, height - 1);
					x += width - Slant;
				}
			}
			// Arrows are shown only when the tabs are wider than the control.
			this.showArrows = x + Slant > this.ClientSize.Width;
			if (!this.showArrows)
			{
				this.firstVisible = 0;
			}
			this.firstVisible = Math.Max(0, Math.Min(this.firstVisible, this.pages.Count - 1));
			// A page selected while the tabs were being rebuilt is scrolled into view now.
			EnsureSelectedVisible();
			Invalidate();
		}

		/// <summary>
		/// Called by the page collection after every change.
		/// </summary>
		[Description("Called by the page collection after every change.")]
		internal void OnPagesChanged()
		{
			// A page that left the collection can no longer be selected.
			if (this.selectedPage != null && this.pages.IndexOf(this.selectedPage) < 0)
			{
				this.selectedPage = null;
			}
			RecalcLayout();
		}

		/// <summary>
		/// Scrolls so that the selected page's tab is in view.
		/// </summary>
		[Description("Scrolls so that the selected tab is in view.")]
		private void EnsureSelectedVisible()
		{
			int index = this.pages.IndexOf(this.selectedPage);
			if (index < 0 || !this.showArrows || this.tabBounds == null || index >= this.tabBounds.Length)
			{
				return;
			}
			if (index < this.firstVisible)
			{
				this.firstVisible = index;
			}
			while (this.firstVisible < index && TabRectangle(index).Right > this.ClientSize.Width)
			{
				this.firstVisible++;
			}
		}

		/// <summary>
		/// The font of the tabs for the current page size.
		/// </summary>
		[Description("The font of the tabs.")]
		private Font TabFont(bool selected)
		{
			float size = this.pageSize == PageNodeSize.Small ? 7f : (this.pageSize == PageNodeSize.Medium ? 8f : 9f);
			return new Font(this.Font.FontFamily, size, selected ? FontStyle.Bold : FontStyle.Regular);
		}

		/// <summary>
		/// The text of the tab at the given position.
		/// </summary>
		[Description("The text of the tab at the given position.")]
		private string TabText(int index)
		{
			object page = this.pages[index];
			return page == null ? string.Empty : page.ToString();
		}

		/// <summary>
		/// The tab at the given position as drawn now, after scrolling and arrows.
		/// </summary>
		[Description("The tab rectangle as drawn now.")]
		private Rectangle TabRectangle(int index)
		{
			Rectangle r = this.tabBounds[index];
			int offset = (this.showArrows ? 2 * ArrowWidth : 0) - this.tabBounds[this.firstVisible].Left;
			r.Offset(offset, 0);
			return r;
		}

		/// <summary>
		/// The outline of a tab: a trapezoid, narrower at the bottom.
		/// </summary>
		[Description("The outline of a tab.")]
		private static Point[] TabOutline(Rectangle r)
		{
			return new Point[]
			{
				new Point(r.Left, r.Top),
				new Point(r.Right, r.Top),
				new Point(r.Right - Slant, r.Bottom),
				new Point(r.Left + Slant, r.Bottom)
			};
		}
		#endregion Methods

		#region Overrides

		/// <summary>
		/// Selects the tab under the mouse, or scrolls when an arrow is hit.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left || this.tabBounds == null || this.updateCount > 0)
			{
				return;
			}
			if (this.showArrows && e.X < 2 * ArrowWidth)
			{
				this.firstVisible = e.X < ArrowWidth ? Math.Max(0, this.firstVisible - 1) : Math.Min(this.pages.Count - 1, this.firstVisible + 1);
				Invalidate();
				return;
			}
			// The selected tab is drawn on top, so it is hit first.
			int selected = this.pages.IndexOf(this.selectedPage);
			if (selected >= 0 && selected >= this.firstVisible && TabRectangle(selected).Contains(e.Location))
			{
				return;
			}
			for (int i = this.firstVisible; i < this.tabBounds.Length; i++)
			{
				if (TabRectangle(i).Contains(e.Location))
				{
					this.SelectedPage = this.pages[i];
					return;
				}
			}
		}

		/// <summary>
		/// Draws the arrows and the tabs, the selected one last.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.tabBounds == null || this.tabBounds.Length != this.pages.Count || this.updateCount > 0)
			{
				return;
			}
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			int selected = this.pages.IndexOf(this.selectedPage);
			Region clip = g.Clip;
			if (this.showArrows)
			{
				int mid = this.ClientSize.Height / 2;
				g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(3, mid), new Point(ArrowWidth - 3, mid - 4), new Point(ArrowWidth - 3, mid + 4) });
				g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(2 * ArrowWidth - 3, mid), new Point(ArrowWidth + 3, mid - 4), new Point(ArrowWidth + 3, mid + 4) });
				g.SetClip(new Rectangle(2 * ArrowWidth, 0, this.ClientSize.Width, this.ClientSize.Height));
			}
			for (int i = this.tabBounds.Length - 1; i >= this.firstVisible; i--)
			{
				if (i != selected)
				{
					DrawTab(g, i, false);
				}
			}
			if (selected >= this.firstVisible)
			{
				DrawTab(g, selected, true);
			}
			g.Clip = clip;
		}

		/// <summary>
		/// Draws one tab.
		/// </summary>
		[Description("Draws one tab.")]
		private void DrawTab(Graphics g, int index, bool selected)
		{
			Rectangle r = TabRectangle(index);
			Point[] outline = TabOutline(r);
			g.FillPolygon(selected ? Brushes.White : SystemBrushes.ControlLight, outline);
			g.DrawPolygon(SystemPens.ControlDarkDark, outline);
			using (Font font = TabFont(selected))
			{
				TextRenderer.DrawText(g, TabText(index), font, r, SystemColors.ControlText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
			}
		}

		/// <summary>
		/// Lays the tabs out for the new size.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			RecalcLayout();
		}
		#endregion Overrides

		#region Properties

		/// <summary>
		/// The pages, one tab each.
		/// </summary>
		[Description("The pages, one tab each.")]
		[Browsable(false)]
		public PageCollection Pages
		{
			get
			{
				return this.pages;
			}
		}

		/// <summary>
		/// The size of the tabs.
		/// </summary>
		[Description("The size of the tabs.")]
		public PageNodeSize PageSize
		{
			get
			{
				return this.pageSize;
			}
			set
			{
				this.pageSize = value;
				RecalcLayout();
			}
		}

		/// <summary>
		/// The selected page, one of Pages, or null. Setting another value raises
		/// SelectedPageChanged.
		/// </summary>
		[Description("The selected page.")]
		[Browsable(false)]
		public object SelectedPage
		{
			get
			{
				return this.selectedPage;
			}
			set
			{
				if (value != this.selectedPage)
				{
					this.selectedPage = value;
					EnsureSelectedVisible();
					Invalidate();
					if (SelectedPageChanged != null)
					{
						SelectedPageChanged(this, EventArgs.Empty);
					}
				}
			}
		}
		#endregion Properties

		#region Members

		/// <summary>
		/// The width of one scroll arrow.
		/// </summary>
		[Description("The width of one scroll arrow.")]
		private const int ArrowWidth = 12;

		/// <summary>
		/// The space between a tab's text and its edges.
		/// </summary>
		[Description("The space between a tab's text and its edges.")]
		private const int TabPadding = 6;

		/// <summary>
		/// How far the slanted tab edges lean in.
		/// </summary>
		[Description("How far the slanted tab edges lean in.")]
		private const int Slant = 6;

		/// <summary>
		/// The first tab in view.
		/// </summary>
		[Description("The first tab in view.")]
		private int firstVisible;

		/// <summary>
		/// The pages.
		/// </summary>
		[Description("The pages.")]
		private PageCollection pages;

		/// <summary>
		/// The size of the tabs.
		/// </summary>
		[Description("The size of the tabs.")]
		private PageNodeSize pageSize = PageNodeSize.Medium;

		/// <summary>
		/// The selected page.
		/// </summary>
		[Description("The selected page.")]
		private object selectedPage;

		/// <summary>
		/// Whether the scroll arrows are shown.
		/// </summary>
		[Description("Whether the scroll arrows are shown.")]
		private bool showArrows;

		/// <summary>
		/// The tab rectangles, unscrolled, from the last layout.
		/// </summary>
		[Description("The tab rectangles from the last layout.")]
		private Rectangle[] tabBounds;

		/// <summary>
		/// The depth of BeginUpdate calls.
		/// </summary>
		[Description("The depth of BeginUpdate calls.")]
		private int updateCount;
		#endregion Members
	}
}
