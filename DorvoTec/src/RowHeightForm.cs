using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Asks for the height of the selected table row, in the unit the table applies to it.
	/// </summary>
	public class RowHeightForm : EntryForm
	{
		private System.Windows.Forms.NumericUpDown numericRowHeight;

		public RowHeightForm()
		{
			this.numericRowHeight = new System.Windows.Forms.NumericUpDown();
			this.numericRowHeight.DecimalPlaces = 2;
			this.numericRowHeight.Maximum = 1000;
			this.InitializeEntry("Row Height", "Row height:", this.numericRowHeight, 284, 20);
		}

		public double RowHeight
		{
			get { return (double)this.numericRowHeight.Value; }
		}
	}
}
