// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// The spread control: its sheets, settings and events, and the layout of the grid that shows the active sheet.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// A control that shows its active sheet as a grid with column and row headers, lets the user select and
	/// edit cells (text, number, check box and drop-down cells).
	/// </summary>
	public partial class FpSpread : Control, ISupportInitialize
	{
		private readonly HScrollBar horizontalBar = new HScrollBar();
		private readonly VScrollBar verticalBar = new VScrollBar();
		private readonly SpreadView view;
		private int topRow, leftColumn;
		private bool layoutDirty = true, updatingBars;
		private BorderStyle borderStyle = BorderStyle.Fixed3D;
		private ScrollBarPolicy horizontalPolicy, verticalPolicy;
		private Rectangle cornerBounds, columnHeaderBounds, rowHeaderBounds, dataBounds;

		public FpSpread()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			this.view = new SpreadView(this);
			this.Sheets = new SheetViewCollection(this);
			this.horizontalBar.Visible = this.verticalBar.Visible = false;
			this.horizontalBar.ValueChanged += (s, e) => this.Scrolled(this.topRow, this.horizontalBar.Value);
			this.verticalBar.ValueChanged += (s, e) => this.Scrolled(this.verticalBar.Value, this.leftColumn);
			this.Controls.Add(this.horizontalBar);
			this.Controls.Add(this.verticalBar);
			this.CreateEditors();
		}

		/// <summary>
		/// Makes the spread from a saved layout: an XML string such as
		/// <c>&lt;Spread&gt;&lt;Sheet Name="Sheet1" RowCount="50" ColumnCount="2"&gt;&lt;Column Index="0" Label="Time" Width="80"/&gt;&lt;/Sheet&gt;&lt;/Spread&gt;</c>.
		/// Without a layout the spread gets one empty sheet.
		/// </summary>
		public FpSpread(LegacyBehaviors legacyBehaviors, object layout) : this()
		{
			string xml = layout as string;
			if (!string.IsNullOrEmpty(xml))
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(xml);
				foreach (XmlElement node in document.DocumentElement.SelectNodes("Sheet"))
				{
					this.Sheets.Add(ReadSheet(node));
				}
			}
			if (this.Sheets.Count == 0)
			{
				this.Sheets.Add(new SheetView());
			}
		}

		#region Events

		/// <summary>A data cell was clicked.</summary>
		public event CellClickEventHandler CellClick;

		/// <summary>An editor opened on the active cell (or a check box is being toggled).</summary>
		public event EventHandler EditModeOn;

		/// <summary>Editing of the active cell ended; the cell holds the new value.</summary>
		public event EventHandler EditModeOff;

		/// <summary>The user changed the selection of the active sheet.</summary>
		public event SelectionChangedEventHandler SelectionChanged;

		/// <summary>The list of a drop-down cell closed; the cell holds the chosen item.</summary>
		public event EditorNotifyEventHandler ComboCloseUp;

		#endregion

		#region Sheets and settings

		public SheetViewCollection Sheets { get; }

		public NamedStyleCollection NamedStyles { get; } = new NamedStyleCollection();

		/// <summary>The sheet shown (the first), or null when the spread has none.</summary>
		public SheetView ActiveSheet
		{
			get { return this.Sheets.Count > 0 ? this.Sheets[0] : null; }
		}

		public SheetView GetSheet(int index)
		{
			return this.Sheets[index];
		}

		public SpreadSkin Skin { get; set; }
		public EnhancedFocusIndicatorRenderer FocusRenderer { get; set; }
		public FpScrollBar HorizontalScrollBar { get; } = new FpScrollBar();

		public ScrollBarPolicy HorizontalScrollBarPolicy
		{
			get { return this.horizontalPolicy; }
			set { this.horizontalPolicy = value; this.SheetChanged(this.ActiveSheet); }
		}

		public ScrollBarPolicy VerticalScrollBarPolicy
		{
			get { return this.verticalPolicy; }
			set { this.verticalPolicy = value; this.SheetChanged(this.ActiveSheet); }
		}

		public TabStripPolicy TabStripPolicy { get; set; }

		public BorderStyle BorderStyle
		{
			get { return this.borderStyle; }
			set { this.borderStyle = value; this.SheetChanged(this.ActiveSheet); }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			this.SheetChanged(this.ActiveSheet);
		}

		/// <summary>Called by a sheet when it changed: the active one is laid out and painted again.</summary>
		internal void SheetChanged(SheetView sheet)
		{
			if (sheet == this.ActiveSheet)
			{
				this.layoutDirty = true;
				this.Invalidate();
			}
		}

		private static SheetView ReadSheet(XmlElement node)
		{
			SheetView sheet = new SheetView();
			sheet.SheetName = node.GetAttribute("Name") != "" ? node.GetAttribute("Name") : sheet.SheetName;
			sheet.RowCount = ReadInt(node, "RowCount", 0);
			sheet.ColumnCount = ReadInt(node, "ColumnCount", 0);
			foreach (XmlElement column in node.SelectNodes("Column"))
			{
				Column c = sheet.Columns[ReadInt(column, "Index", 0)];
				if (column.HasAttribute("Label"))
				{
					c.Label = column.GetAttribute("Label");
				}
				if (column.HasAttribute("Width"))
				{
					c.Width = ReadInt(column, "Width", 0);
				}
			}
			return sheet;
		}

		private static int ReadInt(XmlElement node, string name, int otherwise)
		{
			return node.HasAttribute(name) ? int.Parse(node.GetAttribute(name), CultureInfo.InvariantCulture) : otherwise;
		}

		#endregion

		#region Layout and scrolling

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.layoutDirty = true;
		}

		/// <summary>Places headers, cells and scroll bars, and sets the scroll ranges.</summary>
		private void UpdateLayout()
		{
			this.layoutDirty = false;
			SheetView sheet = this.ActiveSheet;
			Rectangle client = this.ClientRectangle;
			if (this.borderStyle != BorderStyle.None)
			{
				client.Inflate(-2, -2);
			}
			int headerHeight = 0, headerWidth = 0, rowCount = 0, columnCount = 0, totalHeight = 0, totalWidth = 0;
			if (sheet != null)
			{
				headerHeight = sheet.ColumnHeader.Visible ? sheet.ColumnHeaderArea.Rows.Sum(0, sheet.ColumnHeaderRowCount) : 0;
				headerWidth = sheet.RowHeader.Visible ? sheet.RowHeaderArea.Columns.Sum(0, sheet.RowHeaderArea.Columns.Count) : 0;
				rowCount = sheet.RowCount;
				columnCount = sheet.ColumnCount;
				totalHeight = sheet.DataArea.Rows.Sum(0, rowCount);
				totalWidth = sheet.DataArea.Columns.Sum(0, columnCount);
			}
			int barWidth = SystemInformation.VerticalScrollBarWidth, barHeight = SystemInformation.HorizontalScrollBarHeight;
			bool showH = Shows(this.horizontalPolicy, totalWidth > client.Width - headerWidth);
			bool showV = Shows(this.verticalPolicy, totalHeight > client.Height - headerHeight - (showH ? barHeight : 0));
			showH = Shows(this.horizontalPolicy, totalWidth > client.Width - headerWidth - (showV ? barWidth : 0));
			int bottom = showH ? barHeight : 0;
			Rectangle inner = new Rectangle(client.X, client.Y, Math.Max(0, client.Width - (showV ? barWidth : 0)), Math.Max(0, client.Height - bottom));
			headerWidth = Math.Min(headerWidth, inner.Width);
			headerHeight = Math.Min(headerHeight, inner.Height);
			this.cornerBounds = new Rectangle(inner.X, inner.Y, headerWidth, headerHeight);
			this.columnHeaderBounds = new Rectangle(inner.X + headerWidth, inner.Y, inner.Width - headerWidth, headerHeight);
			this.rowHeaderBounds = new Rectangle(inner.X, inner.Y + headerHeight, headerWidth, inner.Height - headerHeight);
			this.dataBounds = new Rectangle(inner.X + headerWidth, inner.Y + headerHeight, inner.Width - headerWidth, inner.Height - headerHeight);

			this.updatingBars = true;
			this.topRow = Math.Max(0, Math.Min(this.topRow, rowCount - 1));
			this.leftColumn = Math.Max(0, Math.Min(this.leftColumn, columnCount - 1));
			SetBar(this.verticalBar, showV, new Rectangle(inner.Right, inner.Y, barWidth, inner.Height), rowCount,
				sheet == null ? 1 : Fitting(sheet.DataArea.Rows, this.topRow, rowCount, this.dataBounds.Height), this.topRow);
			SetBar(this.horizontalBar, showH, new Rectangle(client.X, inner.Bottom, inner.Width, barHeight), columnCount,
				sheet == null ? 1 : Fitting(sheet.DataArea.Columns, this.leftColumn, columnCount, this.dataBounds.Width), this.leftColumn);
			this.updatingBars = false;
		}

		private static bool Shows(ScrollBarPolicy policy, bool needed)
		{
			return policy == ScrollBarPolicy.Always || (policy == ScrollBarPolicy.AsNeeded && needed);
		}

		private static void SetBar(ScrollBar bar, bool visible, Rectangle bounds, int count, int page, int value)
		{
			bar.Bounds = bounds;
			bar.Visible = visible;
			bar.Minimum = 0;
			bar.Maximum = Math.Max(0, count - 1);
			bar.LargeChange = Math.Max(1, page);
			bar.SmallChange = 1;
			bar.Value = Math.Min(value, bar.Maximum);
		}

		/// <summary>How many whole items from first on fit into the length (at least 1).</summary>
		private static int Fitting(SheetAxis axis, int first, int count, int length)
		{
			int n = 0;
			for (int i = first; i < count && length >= axis.Size(i); i++, n++)
			{
				length -= axis.Size(i);
			}
			return Math.Max(1, n);
		}

		private void Scrolled(int row, int column)
		{
			if (!this.updatingBars && (row != this.topRow || column != this.leftColumn))
			{
				this.EndEdit(true);
				this.topRow = row;
				this.leftColumn = column;
				this.layoutDirty = true;
				this.Invalidate();
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			SheetView sheet = this.ActiveSheet;
			if (sheet != null)
			{
				this.Scrolled(Math.Max(0, Math.Min(sheet.RowCount - 1, this.topRow - e.Delta / 40)), this.leftColumn);
			}
		}

		/// <summary>Scrolls so that the cell shows whole, if it can.</summary>
		private void EnsureVisible(SheetView sheet, int row, int column)
		{
			int top = this.topRow, left = this.leftColumn;
			if (row < top)
			{
				top = row;
			}
			while (top < row && sheet.DataArea.Rows.Sum(top, row + 1) > this.dataBounds.Height)
			{
				top++;
			}
			if (column < left)
			{
				left = column;
			}
			while (left < column && sheet.DataArea.Columns.Sum(left, column + 1) > this.dataBounds.Width)
			{
				left++;
			}
			this.Scrolled(top, left);
			if (this.layoutDirty)
			{
				this.UpdateLayout();
			}
		}

		/// <summary>Distance of item i from the first item shown (negative for items scrolled off).</summary>
		private static int Offset(SheetAxis axis, int first, int i)
		{
			return i >= first ? axis.Sum(first, i) : -axis.Sum(i, first);
		}

		/// <summary>Bounds of a block of data cells on the control.</summary>
		private Rectangle BlockBounds(SheetView sheet, CellRange block)
		{
			SheetAxis rows = sheet.DataArea.Rows, columns = sheet.DataArea.Columns;
			return new Rectangle(this.dataBounds.X + Offset(columns, this.leftColumn, block.Column), this.dataBounds.Y + Offset(rows, this.topRow, block.Row),
				columns.Sum(block.Column, block.Column + block.ColumnCount), rows.Sum(block.Row, block.Row + block.RowCount));
		}

		/// <summary>Bounds of a data cell, or of the whole span that covers it.</summary>
		private Rectangle CellBounds(SheetView sheet, int row, int column)
		{
			return this.BlockBounds(sheet, sheet.DataArea.SpanAt(row, column) ?? new CellRange(row, column, 1, 1));
		}

		/// <summary>The item of the axis at distance d from the first item shown, or -1.</summary>
		private static int ItemAt(SheetAxis axis, int first, int d)
		{
			for (int i = first; i < axis.Count && d >= 0; i++)
			{
				d -= axis.Size(i);
				if (d < 0)
				{
					return i;
				}
			}
			return -1;
		}

		#endregion
	}
}
