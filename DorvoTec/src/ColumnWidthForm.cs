using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Asks for the width of the selected table column, in the unit the table applies to it. A
	/// width of 0 is left for the caller to ignore.
	/// </summary>
	public class ColumnWidthForm : EntryForm
	{
		private System.Windows.Forms.NumericUpDown numericColumnWidth;

		public ColumnWidthForm()
		{
			this.numericColumnWidth = new System.Windows.Forms.NumericUpDown();
			this.numericColumnWidth.DecimalPlaces = 2;
			this.numericColumnWidth.Maximum = 1000;
			this.InitializeEntry("Column Width", "Column width:", this.numericColumnWidth, 284, 20);
		}

		public double ColumnWidth
		{
			get { return (double)this.numericColumnWidth.Value; }
		}
	}
}
