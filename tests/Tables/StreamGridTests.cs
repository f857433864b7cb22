using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CycadProcess.Tests.DesktopHostTests;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	/// <summary>
	/// Stream tables showing the values of the streams on a page: 100 t/h at 30 degrees with 25
	/// t/h of solids, and 6.5 t/h at 85.25 degrees with 5 t/h of solids.
	/// </summary>
	[Collection("Tables")]
	public class StreamGridTests
	{
		/// <summary>
		/// A stream that hands the menu the host opened on it to the test, which plays the user
		/// choosing an item; the menu is emptied then, so nothing is left to show.
		/// </summary>
		private class MenuStream : ProcessStream
		{
			public Action<ContextMenu> Choose;

			public MenuStream(Point2D start, Point2D end) : base(start, end)
			{
			}

			public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
			{
				base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
				Choose(menu);
				menu.MenuItems.Clear();
			}
		}

		private static ProcessStream Stream(Page page, double y, double solids, double liquid, double temperature, Func<Point2D, Point2D, ProcessStream> create = null)
		{
			ProcessStream stream = (create ?? ((start, end) => new ProcessStream(start, end)))(new Point2D(10, y, MeasurementUnitType.Millimeter), new Point2D(70, y, MeasurementUnitType.Millimeter));
			PageFunctionality.AddElementToPage(page, stream);
			stream.MBStream.StreamTotalMassSolid = solids;
			stream.MBStream.StreamTotalMassLiquid = liquid;
			stream.MBStream.Temperature = temperature;
			stream.MBStream.FlowList.Add(new Flow(solids, "SiO2", "(s)", "t/h", "SiO2", "SiO2", ""));
			return stream;
		}

		/// <summary>What the stream tables are to show: the stream's values ticked in a copy of it.</summary>
		private static MassBalanceStream Check(ProcessStream stream, bool solidsAndFlow)
		{
			MassBalanceStream check = (MassBalanceStream)stream.MBStream.Clone();
			check.StreamTotalMassCheck = true;
			check.TemperatureCheck = true;
			check.PercentSolidsCheck = solidsAndFlow;
			((Flow)check.FlowList[0]).FlowCheck = solidsAndFlow;
			return check;
		}

		private static string[] Cells(TableElement grid)
		{
			return new[] { grid[0, 0], grid[0, 1], grid[1, 0], grid[1, 1] };
		}

		[Fact]
		public void EachStreamShowingItsTableFillsItFromItselfWhenDrawn()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ProcessStream first = Stream(page, 20, 25, 75, 30), second = Stream(page, 60, 5, 1.5, 85.25);
			foreach (ProcessStream stream in new[] { first, second })
			{
				stream.DisplayStreamGrid = true;
				stream.ProcessStreamGridStyle.Visible = true;
				stream.StreamGrid.MBStreamCheck = Check(first, false);
			}

			using (Bitmap bitmap = new Bitmap(400, 300))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Millimeter))
			{
				engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(MeasurementUnitType.Millimeter);
				page.DrawContents(engine);
			}

			// Two values ticked: the tag stays in the table's third cell.
			Assert.Equal(new[] { "100", "30.0", "000", "" }, Cells(first.StreamGrid));
			Assert.Equal(new[] { "6.50", "85.3", "000", "" }, Cells(second.StreamGrid));
		}

		[Fact]
		public void RightClickOnAStreamsTableTicksValuesOfTheStreamAndUpdatesTheTablesOfThePage()
		{
			// With the page's menu switched off, a right-click that does not reach the table shows nothing.
			IxdaLio.DesktopHost.Functionality.ApplicationFunctionality functionality = CycadProcess.MainForm.LoadFunctionality();
			functionality.EnableFeature("Diagram", "Page", "ContextMenu", false);
			using (Canvas canvas = new Canvas(functionality))
			using (TablePage sheet = new TablePage(canvas))
			{
				MenuStream stream = (MenuStream)Stream(canvas.Page, 20, 25, 75, 30, (start, end) => new MenuStream(start, end));
				stream.DisplayStreamGrid = true;
				stream.ProcessStreamGridStyle.Visible = true;
				StreamGridExtended other = new StreamGridExtended();
				PageFunctionality.AddElementToPage(canvas.Page, other);
				other.Location = new Point2D(100, 100, MeasurementUnitType.Millimeter);
				other.FillGrid(stream.MBStream, Check(stream, false));
				other[0, 0] = "typed";
				canvas.Wait(100);
				// The table's lower left cell, empty until a third value is ticked.
				Rectangle cell = sheet.Pixels(stream.StreamGrid, 3, 15, 19, 9);
				int before = sheet.Ink(cell);
				Action<ComponentCheckForm> tickTotals = dialog =>
				{
					// Rows of Total, Solids and Liquids, below the stream's own flows and a blank row.
					int flows = dialog.CheckStream.FlowList.Count;
					SheetView values = dialog.Controls.Find("fpSpread1", true).OfType<FpSpread>().Single().Sheets[0];
					for (int row = flows + 1; row <= flows + 3; row++)
						values.Cells[row, 3].Value = true;
					dialog.Controls.Find("buttonApply", true).OfType<Button>().Single().PerformClick();
					dialog.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
				};
				sheet.Dialogs.Answer(tickTotals);
				string[] texts = null;
				stream.Choose = menu =>
				{
					texts = menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
					menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Select...").PerformClick();
				};

				canvas.Click(canvas.ToPixels(TablePage.At(stream.StreamGrid, 5, 5)), MouseButtons.Right);
				canvas.Wait(100);

				Assert.Equal(new[] { "Select...", "Edit Text", "Column Width", "Update Grid", "Update All Grids", "Clear Grid" }, texts);
				Assert.Equal(new[] { "100", "25.0", "75.0", "" }, Cells(stream.StreamGrid));
				Assert.True(sheet.Ink(cell) > before);
				stream.Choose = menu => menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Update All Grids").PerformClick();
				canvas.Click(canvas.ToPixels(TablePage.At(stream.StreamGrid, 5, 5)), MouseButtons.Right);
				Assert.Equal("100", other[0, 0]);

				// A legend, which has no stream, names what is ticked in it.
				StreamGridLegend legend = new StreamGridLegend();
				PageFunctionality.AddElementToPage(canvas.Page, legend);
				sheet.Dialogs.Answer(tickTotals);
				TablePage.Choose(legend, TablePage.At(legend, 5, 5), "Select...");
				Assert.Equal(new[] { "TOTAL MASS t/hr", "MASS SOLIDS t/hr", "MASS LIQUIDS t/hr", "" }, Cells(legend));
				Assert.Equal(0, sheet.Dialogs.Unexpected);
			}
		}

		[Fact]
		public void ColumnWidthOnAStreamsTableSetsTheClickedColumnInInches()
		{
			using (Canvas canvas = new Canvas())
			using (TablePage sheet = new TablePage(canvas))
			{
				MenuStream stream = (MenuStream)Stream(canvas.Page, 20, 25, 75, 30, (start, end) => new MenuStream(start, end));
				stream.DisplayStreamGrid = true;
				stream.ProcessStreamGridStyle.Visible = true;
				canvas.Wait(100);
				sheet.Dialogs.Answer<ColumnWidthForm>(dialog => TablePage.Enter(dialog, 1.5m));
				stream.Choose = menu => menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Column Width").PerformClick();

				canvas.Click(canvas.ToPixels(TablePage.At(stream.StreamGrid, 5, 5)), MouseButtons.Right);
				canvas.Wait(100);

				// The line between the columns shows 1.5 in (38.1 mm) from the table's left edge, not at 1 in.
				Assert.True(sheet.Ink(sheet.Pixels(stream.StreamGrid, 37.6, 15, 1, 8)) > 0);
				Assert.Equal(0, sheet.Ink(sheet.Pixels(stream.StreamGrid, 24.9, 15, 1, 8)));
				// A table that FillGrid reshapes gets two columns of 1 in.
				StreamGridExtended other = new StreamGridExtended();
				other.InsertColumn(1);
				other.InsertRow(1);
				other.FillGrid(stream.MBStream, Check(stream, false));
				Assert.Equal(50.8, TablePage.Mm(other.Wide()), 6);
				Assert.Equal(0, sheet.Dialogs.Unexpected);
			}
		}

		[Fact]
		public void StreamTablesOnThePageRefillTogetherWithTheFirstFourTickedValues()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ProcessStream first = Stream(page, 20, 25, 75, 30), second = Stream(page, 60, 5, 1.5, 85.25);
			StreamGridExtended firstGrid = new StreamGridExtended(), secondGrid = new StreamGridExtended();
			PageFunctionality.AddElementToPage(page, firstGrid);
			PageFunctionality.AddElementToPage(page, secondGrid);

			firstGrid.FillGrid(first.MBStream, Check(first, true));
			secondGrid.FillGrid(second.MBStream, Check(first, true));

			Assert.Equal(new[] { "100", "30.0", "25.0", "25.0" }, Cells(firstGrid));
			Assert.Equal(new[] { "6.50", "85.3", "76.9", "5.00" }, Cells(secondGrid));
			// The legend names the values in the same cells.
			StreamGridLegend legend = new StreamGridLegend();
			PageFunctionality.AddElementToPage(page, legend);
			legend.FillGrid(Check(first, true));
			Assert.Equal(new[] { "TOTAL MASS t/hr", "TEMPERATURE Celcius", "SOLIDS %", "SiO2(s) t/h" }, Cells(legend));

			// Pressure comes before the solids and the flow: the flow drops out of both tables.
			firstGrid.MBStreamCheck.PressureCheck = true;
			secondGrid.MBStreamCheck.PressureCheck = true;
			secondGrid[0, 0] = "typed";
			firstGrid.FillAllGrids();

			Assert.Equal(new[] { "100", "30.0", "0.000", "25.0" }, Cells(firstGrid));
			Assert.Equal(new[] { "6.50", "85.3", "0.000", "76.9" }, Cells(secondGrid));
		}
	}
}
