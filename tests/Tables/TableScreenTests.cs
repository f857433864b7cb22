using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CycadProcess.Tests.DesktopHostTests;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Functionality;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	/// <summary>
	/// Tables on the shown viewer, used with the mouse as in the program: dropped from the
	/// library, double-clicked, right-clicked.
	/// </summary>
	[Collection("Tables")]
	public class TableScreenTests
	{
		/// <summary>
		/// A table that hands the menu the host opened on it to the test, which plays the user
		/// choosing an item; the menu is emptied then, so nothing is left to show.
		/// </summary>
		private class MenuTable : TableElement
		{
			public Action<ContextMenu> Choose;

			public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
			{
				base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
				Choose(menu);
				menu.MenuItems.Clear();
			}
		}

		[Fact]
		public void TextTypedIntoACellOfATableDroppedFromTheLibraryShowsOnTheScreen()
		{
			using (Canvas canvas = new Canvas())
			using (TablePage sheet = new TablePage(canvas))
			{
				TableElement table = sheet.Drop("Table Element", new Point(300, 250));
				// The lower left cell: column 0, below the first row.
				double width = TablePage.Mm(table.ColWidth1), top = TablePage.Mm(table.RowHeight), height = TablePage.Mm(table.RowHeight1);
				Rectangle cell = sheet.Pixels(table, 0, top, width, height);
				int before = sheet.Ink(cell);
				sheet.Dialogs.Answer<EditTextForm>(dialog =>
				{
					dialog.txbEditText.Text = "Pump";
					((Button)dialog.AcceptButton).PerformClick();
				});

				sheet.DoubleClickOnScreen(new Point((cell.Left + cell.Right) / 2, (cell.Top + cell.Bottom) / 2));

				Assert.Equal("Pump", table[0, 1]);
				Assert.True(sheet.Ink(cell) > before);
				sheet.Document.ActionJournal.Undo();
				canvas.Wait(100);
				Assert.Equal(before, sheet.Ink(cell));
			}
		}

		[Fact]
		public void RightClickOnATableOpensItsRowsAndColumnsMenu()
		{
			// With the page's menu switched off, a right-click that does not reach the table shows nothing.
			ApplicationFunctionality functionality = CycadProcess.MainForm.LoadFunctionality();
			functionality.EnableFeature("Diagram", "Page", "ContextMenu", false);
			using (Canvas canvas = new Canvas(functionality))
			{
				MenuTable table = new MenuTable();
				PageFunctionality.AddElementToPage(canvas.Page, table);
				table.Location = new Point2D(80, 40, MeasurementUnitType.Millimeter);
				table[0, 1] = "P-101";
				string[] texts = null;
				table.Choose = menu =>
				{
					texts = menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
					menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Rows").MenuItems.Cast<MenuItem>().Single(i => i.Text == "Insert Row").PerformClick();
				};

				// In the lower left cell, below the first row.
				canvas.Click(canvas.ToPixels(TablePage.At(table, 10, TablePage.Mm(table.RowHeight) + 10)), MouseButtons.Right);

				Assert.Equal(new[] { "Edit Text", "Rows", "Columns" }, texts);
				Assert.Equal(3, table.NumberOfRows);
				Assert.Equal("P-101", table[0, 2]);
				canvas.Document.ActionJournal.Undo();
				Assert.Equal("P-101", table[0, 1]);
			}
		}
	}
}
