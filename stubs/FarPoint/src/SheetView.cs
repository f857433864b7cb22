// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// A sheet: cells, headers, rows and columns, active cell and selection, spans and the clipboard.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// One sheet of a spread. It starts with no rows and columns; writing a cell grows it to hold the cell.
	/// </summary>
	public class SheetView : ISupportInitialize
	{
		private readonly List<CellRange> selections = new List<CellRange>();

		public SheetView()
		{
			this.DataArea = new CellArea(this, new SheetAxis(this, 20f), new SheetAxis(this, 64f));
			this.ColumnHeaderArea = new CellArea(this, new SheetAxis(this, 20f), this.DataArea.Columns);
			this.RowHeaderArea = new CellArea(this, this.DataArea.Rows, new SheetAxis(this, 40f));
			this.Reset();
		}

		internal CellArea DataArea { get; }
		internal CellArea ColumnHeaderArea { get; }
		internal CellArea RowHeaderArea { get; }

		/// <summary>The spread that shows the sheet, if any.</summary>
		internal FpSpread Owner { get; set; }

		public string SheetName { get; set; }
		public Cells Cells { get; private set; }
		public Rows Rows { get; private set; }
		public Columns Columns { get; private set; }
		public ColumnHeader ColumnHeader { get; private set; }
		public RowHeader RowHeader { get; private set; }
		public ColumnFooter ColumnFooter { get; private set; }
		public StyleInfo DefaultStyle { get; private set; }
		public StyleInfo SheetCornerStyle { get; private set; }
		public AlternatingRows AlternatingRows { get; private set; }
		public SheetViewModels Models { get; private set; }
		public ReferenceStyle ReferenceStyle { get; set; }
		public SpreadSkin ActiveSkin { get; set; }
		public Color GrayAreaBackColor { get; set; }

		/// <summary>When set, locked cells can't be edited.</summary>
		public bool Protect { get; set; }

		public int RowCount
		{
			get { return this.DataArea.Rows.Count; }
			set { this.DataArea.Rows.Count = value; }
		}

		public int ColumnCount
		{
			get { return this.DataArea.Columns.Count; }
			set { this.DataArea.Columns.Count = value; }
		}

		public int ColumnHeaderRowCount
		{
			get { return this.ColumnHeaderArea.Rows.Count; }
			set { this.ColumnHeaderArea.Rows.Count = value; }
		}

		#region Active cell and selection

		public int ActiveRowIndex { get; set; }
		public int ActiveColumnIndex { get; set; }

		public Cell ActiveCell
		{
			get { return this.Cells[this.ActiveRowIndex, this.ActiveColumnIndex]; }
		}

		public Column ActiveColumn
		{
			get { return this.Columns[this.ActiveColumnIndex]; }
		}

		public int SelectionCount
		{
			get { return this.selections.Count; }
		}

		/// <summary>Makes the cell active and clears the selection.</summary>
		public void SetActiveCell(int row, int column)
		{
			this.SetActiveCell(row, column, true);
		}

		public void SetActiveCell(int row, int column, bool clearSelection)
		{
			this.ActiveRowIndex = row;
			this.ActiveColumnIndex = column;
			if (clearSelection)
			{
				this.selections.Clear();
			}
			this.Changed();
		}

		/// <summary>The index-th selected block, or null.</summary>
		public CellRange GetSelection(int index)
		{
			return index >= 0 && index < this.selections.Count ? this.selections[index] : null;
		}

		/// <summary>Replaces the selection by one block (the view's clicks and keys).</summary>
		internal void Select(CellRange range)
		{
			this.selections.Clear();
			this.selections.Add(range);
			this.Changed();
		}

		internal bool IsSelected(int row, int column)
		{
			return this.selections.Any(s => s.Contains(row, column));
		}

		#endregion

		/// <summary>Merges rowCount x columnCount cells starting at (row, column).</summary>
		public void AddSpanCell(int row, int column, int rowCount, int columnCount)
		{
			this.DataArea.AddSpan(row, column, rowCount, columnCount);
		}

		/// <summary>Clears the values (dataOnly) or everything of a block of cells.</summary>
		public void ClearRange(int row, int column, int rowCount, int columnCount, bool dataOnly)
		{
			this.DataArea.Clear(row, column, rowCount, columnCount, dataOnly);
		}

		/// <summary>Sets the sheet back to its starting state: no rows, columns, cells, spans or styles.</summary>
		public void Reset()
		{
			this.DataArea.Rows.Reset(0);
			this.DataArea.Columns.Reset(0);
			this.ColumnHeaderArea.Rows.Reset(1);
			this.RowHeaderArea.Columns.Reset(1);
			this.DataArea.Reset();
			this.ColumnHeaderArea.Reset();
			this.RowHeaderArea.Reset();
			this.selections.Clear();
			this.ActiveRowIndex = 0;
			this.ActiveColumnIndex = 0;
			this.SheetName = "Sheet1";
			this.Cells = new Cells(this.DataArea);
			this.Rows = new Rows(this.DataArea.Rows);
			this.Columns = new Columns(this.DataArea.Columns);
			this.ColumnHeader = new ColumnHeader(this);
			this.RowHeader = new RowHeader(this);
			this.ColumnFooter = new ColumnFooter();
			this.DefaultStyle = new StyleInfo();
			this.SheetCornerStyle = new StyleInfo();
			this.AlternatingRows = new AlternatingRows();
			this.Models = new SheetViewModels(this);
			this.ReferenceStyle = ReferenceStyle.A1;
			this.GrayAreaBackColor = Color.Empty;
			this.Protect = true;
			this.Changed();
		}

		/// <summary>
		/// The height the row needs to show the text of its cells in their widths and fonts (wrapping where the
		/// cell type wraps), and at least the default row height.
		/// </summary>
		public float GetPreferredRowHeight(int row)
		{
			int height = (int)this.Rows.Default.Height;
			for (int c = 0; c < this.ColumnCount; c++)
			{
				CellData data = this.DataArea.Find(row, c);
				Cell cell = this.Cells[row, c];
				string text = cell.Text;
				if (text.Length == 0)
				{
					continue;
				}
				CellRange span = this.DataArea.SpanAt(row, c);
				int width = span != null ? this.DataArea.Columns.Sum(span.Column, span.Column + span.ColumnCount) : this.DataArea.Columns.Size(c);
				Font font = data?.Font ?? this.Rows[row].Font ?? this.DefaultStyle.Font ?? this.Owner?.Font ?? Control.DefaultFont;
				TextFormatFlags flags = cell.TypeOf(data).Wraps ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
				height = Math.Max(height, TextRenderer.MeasureText(text, font, new Size(Math.Max(1, width - 4), int.MaxValue), flags | TextFormatFlags.NoPrefix).Height + 4);
			}
			return height;
		}

		#region Clipboard

		/// <summary>Copies the text of the first selected block (or the active cell) as tab-separated lines.</summary>
		public void ClipboardCopy()
		{
			CellRange range = this.GetSelection(0) ?? new CellRange(this.ActiveRowIndex, this.ActiveColumnIndex, 1, 1);
			StringBuilder text = new StringBuilder();
			for (int r = range.Row; r < range.Row + range.RowCount; r++)
			{
				for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
				{
					text.Append(c > range.Column ? "\t" : "").Append(this.Cells[r, c].Text);
				}
				text.Append("\r\n");
			}
			Clipboard.SetText(text.ToString());
		}

		/// <summary>
		/// Pastes tab-separated lines from the clipboard, from the top left of the selection (or the active cell)
		/// on, as far as the sheet's rows and columns reach.
		/// </summary>
		public void ClipboardPaste()
		{
			if (!Clipboard.ContainsText())
			{
				return;
			}
			CellRange range = this.GetSelection(0);
			int row = range?.Row ?? this.ActiveRowIndex, column = range?.Column ?? this.ActiveColumnIndex;
			string[] lines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
			for (int i = 0; i < lines.Length && row + i < this.RowCount; i++)
			{
				string[] values = lines[i].Split('\t');
				for (int j = 0; j < values.Length && column + j < this.ColumnCount; j++)
				{
					this.Cells[row + i, column + j].Text = values[j];
				}
			}
		}

		#endregion

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			this.Changed();
		}

		/// <summary>Tells the showing spread that the sheet changed.</summary>
		internal void Changed()
		{
			this.Owner?.SheetChanged(this);
		}
	}

	/// <summary>
	/// The sheets of a spread.
	/// </summary>
	public class SheetViewCollection
	{
		private readonly List<SheetView> sheets = new List<SheetView>();
		private readonly FpSpread owner;

		internal SheetViewCollection(FpSpread owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return this.sheets.Count; }
		}

		public SheetView this[int index]
		{
			get { return this.sheets[index]; }
		}

		public void Add(SheetView sheet)
		{
			sheet.Owner = this.owner;
			this.sheets.Add(sheet);
			sheet.Changed();
		}

		public void AddRange(SheetView[] sheets)
		{
			foreach (SheetView sheet in sheets)
			{
				this.Add(sheet);
			}
		}
	}
}
