using System.Drawing;
using DorvoTec;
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
		private static ProcessStream Stream(Page page, double y, double solids, double liquid, double temperature)
		{
			ProcessStream stream = new ProcessStream(new Point2D(10, y, MeasurementUnitType.Millimeter), new Point2D(70, y, MeasurementUnitType.Millimeter));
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
