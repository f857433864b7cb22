using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Edits the text of one table cell. The table reads txbEditText after OK and records the
	/// change as an EditTextAction so it can be undone.
	/// </summary>
	public class EditTextForm : EntryForm
	{
		public System.Windows.Forms.TextBox txbEditText;

		/// <summary>
		/// Opens on the cell at (colIndex, rowIndex), counted from 0, holding text.
		/// </summary>
		public EditTextForm(int colIndex, int rowIndex, string text)
		{
			this.txbEditText = new System.Windows.Forms.TextBox();
			this.InitializeEntry("Edit Text", "Row " + (rowIndex + 1) + ", column " + (colIndex + 1) + ":", this.txbEditText, 384, 20);
			this.txbEditText.Text = text;
			this.txbEditText.SelectAll();
		}
	}
}
