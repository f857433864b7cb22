using System.Linq;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using Xunit;

namespace CycadProcess.Tests.DorvoTecAssembly
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// The equipment list and design criteria rows a tank writes on a report sheet.
	/// </summary>
	public class ReportTests
	{
		/// <summary>
		/// A tank at 80 °C with 12 m3, fed by one stream and emptied by another, each glued to
		/// the tank the way the connector tool glues them.
		/// </summary>
		private static Tank PlacedTank(out ProcessStream feed, out ProcessStream product)
		{
			Page page = new Document().AddPage();
			Tank tank = new Tank();
			PageFunctionality.AddElementToPage(page, tank);
			tank.EquipmentTag = "T-101";
			tank.Temperature = new TemperatureAndUnit(80, "Celcius");
			tank.Volume.Volume = "12";

			ConnectionPoint inlet = tank.ConnectionPoints.Cast<ConnectionPoint>().First(p => p.Name == "Inlet1");
			ConnectionPoint outlet = tank.ConnectionPoints.Cast<ConnectionPoint>().First(p => p.Name == "Main Outlet");
			feed = new ProcessStream(new Point2D(0, 0, MeasurementUnitType.Millimeter), inlet.Location);
			product = new ProcessStream(outlet.Location, new Point2D(200, 0, MeasurementUnitType.Millimeter));
			PageFunctionality.AddElementToPage(page, feed);
			PageFunctionality.AddElementToPage(page, product);
			Assert.True(tank.Glue(feed.PlugPoints[1], inlet));
			Assert.True(tank.Glue(product.PlugPoints[0], outlet));
			return tank;
		}

		[Fact]
		public void EquipmentListRowHoldsTheTanksTypeVolumeTemperatureAndMassFlows()
		{
			ProcessStream feed, product;
			Tank tank = PlacedTank(out feed, out product);
			// 10 kg/s in and 30 t/hr out: the mass columns are in t/hr.
			feed.MBStream.StreamTotalMassSolid = 10;
			feed.MBStream.StreamTotalMassUnit = "kg/s";
			product.MBStream.StreamTotalMassLiquid = 30;
			string type = tank.ProcessType;

			SheetView sheet = new SheetView();
			int row = tank.EquipmentList(4, 0, sheet);

			Assert.Equal(4, row);
			Assert.Equal("Tank", sheet.Cells[4, 1].Text);
			Assert.Equal("12, m3", sheet.Cells[4, 2].Text);
			Assert.Equal("80.0000, Celcius", sheet.Cells[4, 3].Text);
			Assert.Equal(36.0, (double)sheet.Cells[4, 8].Value, 6);
			Assert.Equal(30.0, (double)sheet.Cells[4, 9].Value, 6);
			Assert.Equal(-6.0, (double)sheet.Cells[4, 10].Value, 6);
		}

		[Fact]
		public void DesignCriteriaListTheTanksVolumeAndOperatingTemperature()
		{
			ProcessStream feed, product;
			Tank tank = PlacedTank(out feed, out product);

			SheetView sheet = new SheetView();
			int last = tank.ProcessDesignCriteria(0, sheet);

			int volume = Enumerable.Range(0, last).Single(r => sheet.Cells[r, 1].Text == "Volume");
			Assert.Equal("12", sheet.Cells[volume, 3].Text);
			Assert.Equal("m3", sheet.Cells[volume, 4].Text);
			int temperature = Enumerable.Range(0, last).Single(r => sheet.Cells[r, 1].Text == "Temperature");
			Assert.Equal("80.0000", sheet.Cells[temperature, 3].Text);
			Assert.Equal("Celcius", sheet.Cells[temperature, 4].Text);
			Assert.True(temperature > volume);
		}
	}
}
