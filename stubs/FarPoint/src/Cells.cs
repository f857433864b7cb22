// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// The public faces of a sheet's store: cells and blocks of cells, rows, columns, headers and span model.

using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The cells of an area: <c>[row, column]</c> is one cell, <c>[row, column, row2, column2]</c> a block.
	/// </summary>
	public class Cells
	{
		private readonly CellArea area;

		internal Cells(CellArea area)
		{
			this.area = area;
		}

		public Cell this[int row, int column]
		{
			get { return new Cell(this.area, row, column, row, column); }
		}

		public Cell this[int row, int column, int row2, int column2]
		{
			get { return new Cell(this.area, row, column, row2, column2); }
		}

		public Cell Get(int row, int column)
		{
			return this[row, column];
		}

		public Cell Get(int row, int column, int row2, int column2)
		{
			return this[row, column, row2, column2];
		}
	}

	/// <summary>
	/// A cell or a block of cells. Getters read the first cell; setters write every cell of the block, and the
	/// sheet grows to hold them. Text is the value formatted by the cell type; setting Text parses it into Value.
	/// </summary>
	public class Cell
	{
		private static readonly GeneralCellType general = new GeneralCellType();
		private readonly CellArea area;
		private readonly int row, column, row2, column2;

		internal Cell(CellArea area, int row, int column, int row2, int column2)
		{
			this.area = area;
			this.row = row;
			this.column = column;
			this.row2 = row2;
			this.column2 = column2;
		}

		public Row Row
		{
			get { return new Row(this.area.Rows, this.row, this.row); }
		}

		public Column Column
		{
			get { return new Column(this.area.Columns, this.column, this.column); }
		}

		public object Value
		{
			get { return this.Data?.Value; }
			set { this.Each(d => d.Value = value); }
		}

		public string Text
		{
			get { return this.TypeOf(this.Data).Format(this.Data?.Value); }
			set { this.Each(d => d.Value = this.TypeOf(d).Parse(value)); }
		}

		public ICellType CellType
		{
			get { return this.Data?.CellType; }
			set { this.Each(d => d.CellType = value); }
		}

		public Font Font
		{
			get { return this.Data?.Font; }
			set { this.Each(d => d.Font = value); }
		}

		public CellHorizontalAlignment HorizontalAlignment
		{
			get { return this.Data?.HorizontalAlignment ?? CellHorizontalAlignment.General; }
			set { this.Each(d => d.HorizontalAlignment = value); }
		}

		public CellVerticalAlignment VerticalAlignment
		{
			get { return this.Data?.VerticalAlignment ?? CellVerticalAlignment.General; }
			set { this.Each(d => d.VerticalAlignment = value); }
		}

		public IBorder Border
		{
			get { return this.Data?.Border; }
			set { this.Each(d => d.Border = value); }
		}

		public bool Locked
		{
			get { return this.Data?.Locked ?? this.area.Sheet.DefaultStyle.LockedValue ?? false; }
			set { this.Each(d => d.Locked = value); }
		}

		/// <summary>Number of columns the cell spans (setting it merges from this cell).</summary>
		public int ColumnSpan
		{
			get { return this.Span?.ColumnCount ?? 1; }
			set { this.area.AddSpan(this.row, this.column, this.RowSpan, value); }
		}

		/// <summary>Number of rows the cell spans (setting it merges from this cell).</summary>
		public int RowSpan
		{
			get { return this.Span?.RowCount ?? 1; }
			set { this.area.AddSpan(this.row, this.column, value, this.ColumnSpan); }
		}

		private CellData Data
		{
			get { return this.area.Find(this.row, this.column); }
		}

		private CellRange Span
		{
			get
			{
				CellRange span = this.area.SpanAt(this.row, this.column);
				return span != null && span.Row == this.row && span.Column == this.column ? span : null;
			}
		}

		/// <summary>The type that formats the cell: its own, else the sheet's default for data cells, else general.</summary>
		internal BaseCellType TypeOf(CellData data)
		{
			ICellType type = data?.CellType ?? (this.area == this.area.Sheet.DataArea ? this.area.Sheet.DefaultStyle.CellType : null);
			return type as BaseCellType ?? general;
		}

		private void Each(Action<CellData> set)
		{
			for (int r = this.row; r <= this.row2; r++)
			{
				for (int c = this.column; c <= this.column2; c++)
				{
					set(this.area.Write(r, c));
				}
			}
		}
	}

	/// <summary>
	/// The rows or columns of an area: <c>[i]</c> is one, <c>[first, last]</c> a run, Default the defaults of all.
	/// </summary>
	public abstract class AxisCollection<T>
	{
		internal AxisCollection(SheetAxis axis)
		{
			this.Axis = axis;
		}

		internal SheetAxis Axis { get; }

		public int Count
		{
			get { return this.Axis.Count; }
			set { this.Axis.Count = value; }
		}

		public T Default
		{
			get { return this.Make(-1, -1); }
		}

		public T this[int index]
		{
			get { return this.Make(index, index); }
		}

		public T this[int first, int last]
		{
			get { return this.Make(first, last); }
		}

		public T Get(int index)
		{
			return this[index];
		}

		internal abstract T Make(int first, int last);
	}

	/// <summary>
	/// A row or column, or a run of them: getters read the first, setters write all; index -1 is the defaults.
	/// </summary>
	public abstract class AxisRange
	{
		private readonly SheetAxis axis;
		private readonly int first, last;

		internal AxisRange(SheetAxis axis, int first, int last)
		{
			this.axis = axis;
			this.first = first;
			this.last = last;
		}

		public int Index
		{
			get { return this.first; }
		}

		public FarPoint.Win.VisualStyles VisualStyles
		{
			get { return this.Item?.VisualStyles ?? FarPoint.Win.VisualStyles.Auto; }
			set { this.Apply(i => i.VisualStyles = value); }
		}

		/// <summary>Height of a row, width of a column.</summary>
		internal float Size
		{
			get { return this.axis.Size(this.first); }
			set { this.Apply(i => i.Size = value); }
		}

		internal SheetAxisItem Item
		{
			get { return this.axis.Get(this.first, false); }
		}

		internal void Apply(Action<SheetAxisItem> set)
		{
			for (int i = this.first; i <= this.last; i++)
			{
				set(this.axis.Get(i, true));
			}
			this.axis.Sheet.Changed();
		}
	}

	/// <summary>
	/// The rows of an area.
	/// </summary>
	public class Rows : AxisCollection<Row>
	{
		internal Rows(SheetAxis axis) : base(axis)
		{
		}

		internal override Row Make(int first, int last)
		{
			return new Row(this.Axis, first, last);
		}
	}

	/// <summary>
	/// A row or a run of rows.
	/// </summary>
	public class Row : AxisRange
	{
		internal Row(SheetAxis axis, int first, int last) : base(axis, first, last)
		{
		}

		public float Height
		{
			get { return this.Size; }
			set { this.Size = value; }
		}

		public Font Font
		{
			get { return this.Item?.Font; }
			set { this.Apply(i => i.Font = value); }
		}

		public Color BackColor
		{
			get { return this.Item?.BackColor ?? Color.Empty; }
			set { this.Apply(i => i.BackColor = value); }
		}

		public CellVerticalAlignment VerticalAlignment
		{
			get { return this.Item?.VerticalAlignment ?? CellVerticalAlignment.General; }
			set { this.Apply(i => i.VerticalAlignment = value); }
		}
	}

	/// <summary>
	/// The columns of an area.
	/// </summary>
	public class Columns : AxisCollection<Column>
	{
		internal Columns(SheetAxis axis) : base(axis)
		{
		}

		internal override Column Make(int first, int last)
		{
			return new Column(this.Axis, first, last);
		}
	}

	/// <summary>
	/// A column or a run of columns.
	/// </summary>
	public class Column : AxisRange
	{
		internal Column(SheetAxis axis, int first, int last) : base(axis, first, last)
		{
		}

		public float Width
		{
			get { return this.Size; }
			set { this.Size = value; }
		}

		/// <summary>Text of the column's bottom header cell when that cell holds none.</summary>
		public string Label
		{
			get { return this.Item?.Label; }
			set { this.Apply(i => i.Label = value); }
		}

		public bool Resizable
		{
			get { return this.Item?.Resizable ?? true; }
			set { this.Apply(i => i.Resizable = value); }
		}
	}

	/// <summary>
	/// The header above the columns: its own rows and cells over the sheet's columns.
	/// </summary>
	public class ColumnHeader
	{
		private readonly SheetView sheet;
		private bool visible = true;

		internal ColumnHeader(SheetView sheet)
		{
			this.sheet = sheet;
		}

		public Cells Cells
		{
			get { return new Cells(this.sheet.ColumnHeaderArea); }
		}

		public Rows Rows
		{
			get { return new Rows(this.sheet.ColumnHeaderArea.Rows); }
		}

		public Columns Columns
		{
			get { return this.sheet.Columns; }
		}

		public StyleInfo DefaultStyle { get; } = new StyleInfo();

		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; this.sheet.Changed(); }
		}
	}

	/// <summary>
	/// The header left of the rows: its own columns and cells over the sheet's rows.
	/// </summary>
	public class RowHeader
	{
		private readonly SheetView sheet;
		private bool visible = true;

		internal RowHeader(SheetView sheet)
		{
			this.sheet = sheet;
		}

		public Cells Cells
		{
			get { return new Cells(this.sheet.RowHeaderArea); }
		}

		public Rows Rows
		{
			get { return this.sheet.Rows; }
		}

		public Columns Columns
		{
			get { return new Columns(this.sheet.RowHeaderArea.Columns); }
		}

		public StyleInfo DefaultStyle { get; } = new StyleInfo();

		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; this.sheet.Changed(); }
		}
	}

	/// <summary>
	/// The footer below the columns (not shown; only its style is kept).
	/// </summary>
	public class ColumnFooter
	{
		public StyleInfo DefaultStyle { get; } = new StyleInfo();
	}

	/// <summary>
	/// The repeating pattern of row colours: row r takes the colour of item r modulo the item count.
	/// </summary>
	public class AlternatingRows
	{
		private readonly List<AlternatingRow> rows = new List<AlternatingRow>();

		public int Count
		{
			get { return this.rows.Count; }
		}

		/// <summary>Item i of the pattern; the pattern grows to hold it.</summary>
		public AlternatingRow this[int index]
		{
			get
			{
				while (this.rows.Count <= index)
				{
					this.rows.Add(new AlternatingRow());
				}
				return this.rows[index];
			}
		}
	}

	/// <summary>
	/// One item of the row colour pattern.
	/// </summary>
	public class AlternatingRow
	{
		public Color BackColor { get; set; }
	}

	/// <summary>
	/// The models of a sheet.
	/// </summary>
	public class SheetViewModels
	{
		internal SheetViewModels(SheetView sheet)
		{
			this.Span = new SpanModel(sheet);
		}

		public ISheetSpanModel Span { get; }

		private class SpanModel : ISheetSpanModel
		{
			private readonly SheetView sheet;

			public SpanModel(SheetView sheet)
			{
				this.sheet = sheet;
			}

			public void Add(int row, int column, int rowCount, int columnCount)
			{
				this.sheet.AddSpanCell(row, column, rowCount, columnCount);
			}
		}
	}
}
