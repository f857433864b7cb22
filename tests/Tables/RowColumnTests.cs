/*
 * Tests of the Rows and Columns commands on a plain table and an extended table, each chosen from
 * the right-click menu at a point given in millimetres from the table's corner. Sizes are compared
 * in millimetres. Dialogs are answered from a queue in the order they open. Undo must bring back
 * texts, sizes and counts.
 */
using System.Linq;
using System.Windows.Forms;
using DorvoTec;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	/// <summary>
	/// The Rows and Columns menus of a table, chosen on the cell under the right-click.
	/// </summary>
	[Collection("Tables")]
	public class RowColumnTests
	{
		/// <summary>
		/// Each column's width in millimetres, in column order.
		/// </summary>
		private static double[] Widths(TableElementExtended table)
		{
			return table.Columns.Cast<object>().Select(TablePage.Mm).ToArray();
		}

		private static double[] Heights(TableElementExtended table)
		{
			return table.Rows.Cast<object>().Select(TablePage.Mm).ToArray();
		}

		[Fact]
		public void ColumnInsertedIntoATwoColumnTableHasAWidthAndTheTextsStay()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElement table = sheet.Place<TableElement>("Table Element");
				table[0, 0] = "Tag";
				table[1, 0] = "Flow";
				// The width before the insert, so the growth can be checked.
				double width = TablePage.Mm(table.BoundingRectangle.Width);

				// A column inserted into the two-column table is 1.5 in wide, as a new table's
				// columns past the second.
				TablePage.Choose(table, TablePage.At(table, 1, 1), "Columns", "Insert Column");
				// The click at (1, 1) mm is in column 0, and the new column goes in before it,
				// moving both texts one column right.
				Assert.Equal(new[] { "", "Tag", "Flow" }, new[] { table[0, 0], table[1, 0], table[2, 0] });
				// 38.1 mm is 1.5 in.
				Assert.Equal(38.1, TablePage.Mm(table.ColWidth), 6);
				// The table grows by exactly the new column's width.
				Assert.Equal(width + 38.1, TablePage.Mm(table.BoundingRectangle.Width), 6);
			}
		}

		[Fact]
		public void RemovedRowAndColumnComeBackWithTheirTextsAndSizesOnUndo()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElementExtended table = sheet.Place<TableElementExtended>("Table Element Extended");
				TablePage.Choose(table, TablePage.At(table, 40, 20), "Columns", "Insert Column");
				TablePage.Choose(table, TablePage.At(table, 40, 20), "Rows", "Insert Row");
				// The new column and row get sizes unlike the others, so the sizes restored by
				// undo can be told apart.
				table.SetColWidth(2, new IxdaLio.CycadDOM.Measurement.MeasurementUnit(25, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Millimeter));
				table.SetRowHeight(2, new IxdaLio.CycadDOM.Measurement.MeasurementUnit(8, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Millimeter));
				table[2, 0] = "Flow";
				table[0, 2] = "P-102";
				double[] widths = Widths(table), heights = Heights(table);
				// Clearing the journal leaves only the two removals to undo.
				sheet.Document.ActionJournal.Clear();

				// Columns 25.4, 12.7, 25 mm wide and rows 12.7, 12.7, 8 mm high: (45, 30) is in column 2, row 2.
				TablePage.Choose(table, TablePage.At(table, 45, 30), "Columns", "Remove Column");
				// After the column is removed, (10, 30) is still in row 2.
				TablePage.Choose(table, TablePage.At(table, 10, 30), "Rows", "Remove Row");

				Assert.Equal(2, table.NumberOfColumns);
				Assert.Equal(2, table.NumberOfRows);
				sheet.Document.ActionJournal.Undo();
				// The two undos run in reverse order: first the row comes back, then the column.
				sheet.Document.ActionJournal.Undo();
				Assert.Equal(widths, Widths(table));
				Assert.Equal(heights, Heights(table));
				Assert.Equal("Flow", table[2, 0]);
				Assert.Equal("P-102", table[0, 2]);
			}
		}

		[Fact]
		public void SetRowHeightAndSetColumnWidthResizeTheClickedRowAndColumnButNotToZero()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElementExtended table = sheet.Place<TableElementExtended>("Table Element Extended");
				// The three answers are used in the order the dialogs open: a row height of 12 mm,
				// then a column width of 0, then 20.
				sheet.Dialogs.Answer<RowHeightForm>(dialog => TablePage.Enter(dialog, 12));
				sheet.Dialogs.Answer<ColumnWidthForm>(dialog => TablePage.Enter(dialog, 0));
				sheet.Dialogs.Answer<ColumnWidthForm>(dialog => TablePage.Enter(dialog, 20));

				TablePage.Choose(table, TablePage.At(table, 40, 20), "Rows", "Set Row Height");
				TablePage.Choose(table, TablePage.At(table, 40, 20), "Columns", "Set Column Width");
				// The width of 0 is not applied, so a second choice is needed to set 20 mm.
				TablePage.Choose(table, TablePage.At(table, 40, 20), "Columns", "Set Column Width");

				// In the 2 x 1 in table, (40, 20) lies in row 1 and column 1 (both from 25.4 mm),
				// so only those two change.
				Assert.Equal(new[] { 12.7, 12 }, Heights(table));
				Assert.Equal(new[] { 25.4, 20 }, Widths(table));
				// 12.7 + 12 = 24.7 mm high and 25.4 + 20 = 45.4 mm wide.
				Assert.Equal(24.7, TablePage.Mm(table.BoundingRectangle.Height), 6);
				Assert.Equal(45.4, TablePage.Mm(table.BoundingRectangle.Width), 6);
				Assert.Equal(0, sheet.Dialogs.Unexpected);
			}
		}

		[Fact]
		public void LastRowIsKeptAndItsRemovalUndoesToNothing()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElement table = sheet.Place<TableElement>("Table Element");
				// y = 40 mm is in the second row of the two-row table, which is removed without a
				// warning.
				TablePage.Choose(table, TablePage.At(table, 1, 40), "Rows", "Remove Row");
				// The warning is answered only now, because only removing the last row opens it.
				sheet.Dialogs.Answer<Form>(warning => warning.Close());

				TablePage.Choose(table, TablePage.At(table, 1, 1), "Rows", "Remove Row");
				Assert.Equal(1, table.NumberOfRows);
				sheet.Document.ActionJournal.Undo();
				// The refused removal still left an undo step, and undoing it changes nothing.
				Assert.Equal(1, table.NumberOfRows);
				sheet.Document.ActionJournal.Undo();
				Assert.Equal(2, table.NumberOfRows);
				Assert.Equal(0, sheet.Dialogs.Unexpected);
			}
		}
	}
}
