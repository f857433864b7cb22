using System.Windows.Forms;
using DorvoTec;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	[Collection("Tables")]
	public class CellEditTests
	{
		/// <summary>
		/// Double-clicking a cell opens the text dialog on it; OK writes the text into the cell
		/// and redraws the table; undo puts the old text back and redo the new one.
		/// </summary>
		[Theory]
		[InlineData("Table Element", 90)]
		[InlineData("Table Element Extended", 40)]
		public void DoubleClickedCellTakesTheTypedTextAndUndoRestoresIt(string typeName, double x)
		{
			using (TablePage sheet = new TablePage())
			{
				TableElement table = sheet.Place<TableElement>(typeName);
				table[1, 0] = "old";
				bool redrawn = false;
				table.Invalidated += (s, e) => redrawn = true;
				string shown = null;
				sheet.Dialogs.Answer<EditTextForm>(dialog =>
				{
					shown = dialog.txbEditText.Text;
					dialog.txbEditText.Text = "Feed";
					((Button)dialog.AcceptButton).PerformClick();
				});

				// Column 1 of row 0: 76.2 to 114.3 mm of the 4.5 x 2 in table, 25.4 to 50.8 mm of the 2 x 1 in one.
				TablePage.DoubleClick(table, TablePage.At(table, x, 5));

				Assert.Equal("old", shown);
				Assert.Equal(0, sheet.Dialogs.Unexpected);
				Assert.Equal("Feed", table[1, 0]);
				Assert.True(redrawn);
				sheet.Document.ActionJournal.Undo();
				Assert.Equal("old", table[1, 0]);
				sheet.Document.ActionJournal.Redo();
				Assert.Equal("Feed", table[1, 0]);
			}
		}

		[Fact]
		public void CancelledOrUnchangedEditLeavesNoUndoStep()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElement table = sheet.Place<TableElement>("Table Element");
				table[0, 0] = "Tag";

				sheet.Dialogs.Answer<EditTextForm>(dialog =>
				{
					dialog.txbEditText.Text = "typed";
					((Button)dialog.CancelButton).PerformClick();
				});
				TablePage.DoubleClick(table, TablePage.At(table, 1, 1));
				sheet.Dialogs.Answer<EditTextForm>(dialog => ((Button)dialog.AcceptButton).PerformClick());
				TablePage.DoubleClick(table, TablePage.At(table, 1, 1));

				Assert.Equal("Tag", table[0, 0]);
				Assert.False(sheet.Document.ActionJournal.CanUndo);
			}
		}
	}
}
