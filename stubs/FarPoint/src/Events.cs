// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// The spread's event arguments and handlers, and the view they name.

using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The view of a spread that raised an event.
	/// </summary>
	public class SpreadView
	{
		private readonly FpSpread spread;

		internal SpreadView(FpSpread spread)
		{
			this.spread = spread;
		}

		public SheetViewCollection Sheets
		{
			get { return this.spread.Sheets; }
		}
	}

	/// <summary>A data cell was clicked.</summary>
	public class CellClickEventArgs : EventArgs
	{
		public CellClickEventArgs(SpreadView view, int row, int column)
		{
			this.View = view;
			this.Row = row;
			this.Column = column;
		}

		public SpreadView View { get; }
		public int Row { get; }
		public int Column { get; }
	}

	public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);

	/// <summary>The selection of the active sheet changed.</summary>
	public class SelectionChangedEventArgs : EventArgs
	{
		public SelectionChangedEventArgs(SpreadView view)
		{
			this.View = view;
		}

		public SpreadView View { get; }
	}

	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

	/// <summary>An editor of a cell reported something (here: a combo list closed).</summary>
	public class EditorNotifyEventArgs : EventArgs
	{
		public EditorNotifyEventArgs(SpreadView view, int row, int column)
		{
			this.View = view;
			this.Row = row;
			this.Column = column;
		}

		public SpreadView View { get; }
		public int Row { get; }
		public int Column { get; }
	}

	public delegate void EditorNotifyEventHandler(object sender, EditorNotifyEventArgs e);
}
