// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// The store behind a sheet: the cells of an area (data, column header, row header) and the rows or columns of an axis.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// What one cell holds; null members fall back to the row and the sheet style.
	/// </summary>
	internal class CellData
	{
		public object Value;
		public ICellType CellType;
		public Font Font;
		public CellHorizontalAlignment HorizontalAlignment;
		public CellVerticalAlignment VerticalAlignment;
		public IBorder Border;
		public bool? Locked;
	}

	/// <summary>
	/// The settings of one row or column (or the defaults of all).
	/// </summary>
	internal class SheetAxisItem
	{
		public float? Size;
		public Font Font;
		public Color BackColor;
		public CellVerticalAlignment VerticalAlignment;
		public string Label;
		public bool Resizable = true;
		public FarPoint.Win.VisualStyles VisualStyles;
	}

	/// <summary>
	/// The rows or the columns of an area: their count and their settings.
	/// </summary>
	internal class SheetAxis
	{
		private readonly Dictionary<int, SheetAxisItem> items = new Dictionary<int, SheetAxisItem>();
		private readonly float defaultSize;
		private int count;

		public SheetAxis(SheetView sheet, float defaultSize)
		{
			this.Sheet = sheet;
			this.defaultSize = defaultSize;
			this.Reset(0);
		}

		public SheetView Sheet { get; }

		/// <summary>Called with the new count when the count shrinks, so the areas drop what lies beyond.</summary>
		public event Action<int> Truncated;

		public SheetAxisItem Default { get; private set; }

		public int Count
		{
			get { return this.count; }
			set
			{
				value = Math.Max(0, value);
				if (value < this.count)
				{
					foreach (int i in this.items.Keys.Where(k => k >= value).ToList())
					{
						this.items.Remove(i);
					}
					this.Truncated?.Invoke(value);
				}
				this.count = value;
				this.Sheet.Changed();
			}
		}

		public void Grow(int count)
		{
			this.count = Math.Max(this.count, count);
		}

		/// <summary>The settings of item i (Default for -1); created on demand when create is set, else may be null.</summary>
		public SheetAxisItem Get(int i, bool create)
		{
			SheetAxisItem item;
			if (i < 0)
			{
				return this.Default;
			}
			if (!this.items.TryGetValue(i, out item) && create)
			{
				item = new SheetAxisItem();
				this.items[i] = item;
			}
			return item;
		}

		/// <summary>Height or width of item i in pixels.</summary>
		public int Size(int i)
		{
			SheetAxisItem item = this.Get(i, false);
			return (int)Math.Round(item != null && item.Size.HasValue ? item.Size.Value : this.Default.Size.Value);
		}

		/// <summary>Sum of the sizes of items first .. last-1.</summary>
		public int Sum(int first, int last)
		{
			int sum = 0;
			for (int i = first; i < last; i++)
			{
				sum += this.Size(i);
			}
			return sum;
		}

		public void Reset(int count)
		{
			this.items.Clear();
			this.Default = new SheetAxisItem { Size = this.defaultSize };
			this.count = count;
		}
	}

	/// <summary>
	/// The cells and spans of one area of a sheet. Writing a cell grows the row and column counts to hold it.
	/// </summary>
	internal class CellArea
	{
		private readonly Dictionary<long, CellData> cells = new Dictionary<long, CellData>();
		private readonly List<CellRange> spans = new List<CellRange>();

		public CellArea(SheetView sheet, SheetAxis rows, SheetAxis columns)
		{
			this.Sheet = sheet;
			this.Rows = rows;
			this.Columns = columns;
			rows.Truncated += n => this.Drop((r, c) => r >= n);
			columns.Truncated += n => this.Drop((r, c) => c >= n);
		}

		public SheetView Sheet { get; }
		public SheetAxis Rows { get; }
		public SheetAxis Columns { get; }

		public IReadOnlyList<CellRange> Spans
		{
			get { return this.spans; }
		}

		private static long Key(int row, int column)
		{
			return ((long)row << 32) | (uint)column;
		}

		/// <summary>The cell's data, or null when nothing was ever written to it.</summary>
		public CellData Find(int row, int column)
		{
			CellData data;
			this.cells.TryGetValue(Key(row, column), out data);
			return data;
		}

		/// <summary>The cell's data for writing; the counts grow to hold the cell.</summary>
		public CellData Write(int row, int column)
		{
			long key = Key(row, column);
			CellData data;
			if (!this.cells.TryGetValue(key, out data))
			{
				data = new CellData();
				this.cells[key] = data;
			}
			this.Rows.Grow(row + 1);
			this.Columns.Grow(column + 1);
			this.Sheet.Changed();
			return data;
		}

		/// <summary>Clears the values (dataOnly) or the whole cells of a block.</summary>
		public void Clear(int row, int column, int rowCount, int columnCount, bool dataOnly)
		{
			CellRange range = new CellRange(row, column, rowCount, columnCount);
			foreach (long key in this.cells.Keys.ToList())
			{
				if (range.Contains((int)(key >> 32), (int)key))
				{
					if (dataOnly)
					{
						this.cells[key].Value = null;
					}
					else
					{
						this.cells.Remove(key);
					}
				}
			}
			this.Sheet.Changed();
		}

		/// <summary>Merges a block; spans it overlaps are removed, a 1 x 1 block only removes them.</summary>
		public void AddSpan(int row, int column, int rowCount, int columnCount)
		{
			CellRange span = new CellRange(row, column, Math.Max(1, rowCount), Math.Max(1, columnCount));
			this.spans.RemoveAll(s => s.Intersects(span));
			if (span.RowCount > 1 || span.ColumnCount > 1)
			{
				this.spans.Add(span);
			}
			this.Rows.Grow(row + span.RowCount);
			this.Columns.Grow(column + span.ColumnCount);
			this.Sheet.Changed();
		}

		/// <summary>The span that covers the cell, or null.</summary>
		public CellRange SpanAt(int row, int column)
		{
			return this.spans.Find(s => s.Contains(row, column));
		}

		public void Reset()
		{
			this.cells.Clear();
			this.spans.Clear();
		}

		private void Drop(Func<int, int, bool> beyond)
		{
			foreach (long key in this.cells.Keys.Where(k => beyond((int)(k >> 32), (int)k)).ToList())
			{
				this.cells.Remove(key);
			}
			this.spans.RemoveAll(s => beyond(s.Row, s.Column));
		}
	}
}
