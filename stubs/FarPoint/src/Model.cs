// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// A block of cells, and the span model of a sheet.

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// A rectangular block of cells: a selection or a span.
	/// </summary>
	public class CellRange
	{
		public CellRange(int row, int column, int rowCount, int columnCount)
		{
			this.Row = row;
			this.Column = column;
			this.RowCount = rowCount;
			this.ColumnCount = columnCount;
		}

		public int Row { get; }
		public int Column { get; }
		public int RowCount { get; }
		public int ColumnCount { get; }

		internal bool Contains(int row, int column)
		{
			return row >= this.Row && row < this.Row + this.RowCount && column >= this.Column && column < this.Column + this.ColumnCount;
		}

		internal bool Intersects(CellRange other)
		{
			return other.Row < this.Row + this.RowCount && this.Row < other.Row + other.RowCount
				&& other.Column < this.Column + this.ColumnCount && this.Column < other.Column + other.ColumnCount;
		}
	}

	/// <summary>
	/// The cells of a sheet merged into one.
	/// </summary>
	public interface ISheetSpanModel
	{
		/// <summary>Merges rowCount x columnCount cells starting at (row, column); the first cell's content shows.</summary>
		void Add(int row, int column, int rowCount, int columnCount);
	}
}
