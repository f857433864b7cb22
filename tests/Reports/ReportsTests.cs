/*
 * Builds a small flowsheet in the constructor (feed flag, tank T-101, pump P-101 and product flag,
 * joined by streams S-1, S-2 and S-3) and checks what the equipment list, the design criteria and
 * the solver file make of it. Some tests click the main window's buttons through Click; others
 * call Reports or SolverFile directly. Tests with controllers call SolverFile.NumberElements
 * before joining them, and set measured points, values or results afterwards. xUnit builds a new
 * instance for each test, so every test starts from the same untouched flowsheet.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Measurement;
using CycadProcess.Tests.DesktopHostTests;
using CycadProcess.Tests.Parameters;
using CycadProcess.Tests.StyleTests;
using Xunit;

namespace CycadProcess.Tests.Reporting
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// The equipment list, the design criteria and the solver file of a flowsheet (through the
	/// main window's Home > Reports buttons where the user has them): a feed flag, a tank, a pump
	/// and a product flag joined by three streams.
	/// </summary>
	public class ReportsTests
	{
		/// <summary>
		/// Join and Connect add what they make to this page, so the document, the page and the
		/// elements below are shared by the constructor, the helpers and the test.
		/// </summary>
		private readonly Document document = new Document();
		private readonly Page page;
		private readonly Tank tank = new Tank();
		private readonly Pump pump = new Pump();
		private readonly ProcessStream feed, transfer, product;

		public ReportsTests()
		{
			// The page must exist before anything is added to it.
			this.page = this.document.AddPage();
			StreamFlagFeed feedFlag = new StreamFlagFeed();
			StreamFlagProduct productFlag = new StreamFlagProduct();
			PageFunctionality.AddElementToPage(this.page, feedFlag);
			PageFunctionality.AddElementToPage(this.page, this.tank);
			PageFunctionality.AddElementToPage(this.page, this.pump);
			PageFunctionality.AddElementToPage(this.page, productFlag);
			this.tank.EquipmentTag = "T-101";
			this.tank.Temperature = new TemperatureAndUnit(80, "Celcius");
			this.tank.Pressure = new PressureAndUnit(150, "kPa G");
			this.tank.Volume.Volume = "12";
			this.pump.EquipmentTag = "P-101";
			this.pump.Temperature = new TemperatureAndUnit(60, "Celcius");

			// Each point is found by name with First, which throws if an element has no point of
			// that name.
			this.feed = Join(feedFlag, "Feed Stream", this.tank, "Inlet1", "S-1");
			this.transfer = Join(this.tank, "Main Outlet", this.pump, "Inlet", "S-2");
			this.product = Join(this.pump, "Outlet", productFlag, "Product Stream", "S-3");
			// The 30 on the feed is read back by the equipment list, the solver file and the
			// import tests.
			this.feed.MBStream.StreamTotalMassLiquid = 30;
		}

		/// <summary>
		/// A stream glued from a point of one element to a point of another, as the connector
		/// tool glues it.
		/// </summary>
		private ProcessStream Join(Element from, string fromPoint, Element to, string toPoint, string tag)
		{
			// Start and end are found before the stream is made, because the stream is built
			// between their locations.
			ConnectionPoint start = from.ConnectionPoints.Cast<ConnectionPoint>().First(p => p.Name == fromPoint);
			ConnectionPoint end = to.ConnectionPoints.Cast<ConnectionPoint>().First(p => p.Name == toPoint);
			ProcessStream stream = new ProcessStream(start.Location, end.Location);
			PageFunctionality.AddElementToPage(this.page, stream);
			// Plug point 0 is the stream's start and plug point 1 its end; a failed glue fails the
			// test here, not later in a report.
			Assert.True(from.Glue(stream.PlugPoints[0], start));
			Assert.True(to.Glue(stream.PlugPoints[1], end));
			stream.ProcessStreamTag = tag;
			return stream;
		}

		/// <summary>A design connector glued from one point to the other, as the connector tool glues it.</summary>
		private void Connect(ConnectionPoint start, ConnectionPoint end)
		{
			DesignConnector connector = new DesignConnector(start.Location, end.Location);
			PageFunctionality.AddElementToPage(this.page, connector);
			// Each end is glued by the owner of its own point, so either side may be a unit, a
			// stream or a controller.
			Assert.True(start.Owner.Glue(connector.PlugPoints[0], start));
			Assert.True(end.Owner.Glue(connector.PlugPoints[1], end));
		}

		/// <summary>
		/// Shows the flowsheet in the main window and clicks its Home > Reports button; the file
		/// dialog the button opens is given the file. Returns the sheet of the report window it
		/// opened, if any.
		/// </summary>
		private SheetView Click(string button, string file = null)
		{
			// Both the window and the dialog hooks are disposed when the click is over, even if an
			// assertion fails.
			using (MainForm form = new MainForm())
			using (Dialogs dialogs = new Dialogs())
			{
				form.Show();
				ModifierTests.Host(form).Document = this.document;
				// The file is queued before the click, because the button opens its file dialog
				// during PerformClick.
				if (file != null)
					dialogs.PickFile(file);
				ModifierTests.Items(form).Single(i => i.Text == button).PerformClick();
				// A dialog that no test answered counts as unexpected and fails the test.
				Assert.Equal(0, dialogs.Unexpected);
				// A report opens as a window owned by the main form. Buttons that only write or
				// read a file open none, and Click then returns null.
				Form report = form.OwnedForms.SingleOrDefault();
				if (report == null)
					return null;
				using (report)
					return ParameterDialogTests.Sheet(report);
			}
		}

		[Fact]
		public void EquipmentListHasOneRowPerUnitInTagOrderWithItsTypeTemperaturePressureAndVolume()
		{
			// 5 kg/s out of the tank: the mass columns are in t/hr.
			this.transfer.MBStream.StreamTotalMassLiquid = 5;
			this.transfer.MBStream.StreamTotalMassUnit = "kg/s";

			// 5 kg/s is 5 × 3600 / 1000 = 18 t/hr.
			SheetView sheet = Click("Equipment List");

			// Only the tank and the pump are listed; the flags and streams give no rows.
			Assert.Equal(2, sheet.RowCount);
			// Rows are sorted by tag, so P-101 comes before T-101.
			Assert.Equal(new[] { "P-101", "T-101" }, new[] { sheet.Cells[0, 0].Text, sheet.Cells[1, 0].Text });
			Assert.Equal(this.pump.ProcessType, sheet.Cells[0, 1].Text);
			// Temperatures show four decimals, pressures two, and the volume exactly as entered.
			Assert.Equal("60.0000, Celcius", sheet.Cells[0, 3].Text);
			Assert.Equal("Tank", sheet.Cells[1, 1].Text);
			Assert.Equal("12, m3", sheet.Cells[1, 2].Text);
			Assert.Equal("80.0000, Celcius", sheet.Cells[1, 3].Text);
			Assert.Equal("150.00, kPa G", sheet.Cells[1, 4].Text);
			// Columns 8, 9 and 10 hold the tank's mass in, out and out minus in: 30, 18 and 18 −
			// 30 = −12. Values are rounded to 6 places to absorb the error from converting kg/s.
			Assert.Equal(new[] { 30.0, 18.0, -12.0 }, new[] { 8, 9, 10 }.Select(c => Math.Round((double)sheet.Cells[1, c].Value, 6)));
		}

		[Fact]
		public void SlurryPumpWritesItsHeatDutyUnderTheHeatDutyHeading()
		{
			PumpSlurry slurry = new PumpSlurry();
			PageFunctionality.AddElementToPage(this.page, slurry);
			slurry.EquipmentTag = "P-102";

			// Called directly, without a window. P-102 sorts between P-101 and T-101, so it lands
			// in row 1.
			SheetView sheet = Reports.EquipmentList(this.document);

			Assert.Equal("P-102", sheet.Cells[1, 0].Text);
			Assert.Equal("Heat Duty", Reports.EquipmentListHeadings[11]);
			Assert.Equal("0.0 MW", sheet.Cells[1, 11].Text);
			// The sheet has one column per heading and no more.
			Assert.Equal(Reports.EquipmentListHeadings.Length, sheet.ColumnCount);
		}

		[Fact]
		public void DesignCriteriaGiveEachUnitsDesignBasisBelowItsTag()
		{
			SheetView sheet = Click("Design Criteria");

			// Single also checks that each tag heads exactly one row.
			int tankRow = Enumerable.Range(0, sheet.RowCount).Single(r => sheet.Cells[r, 0].Text == "T-101");
			Assert.True(Enumerable.Range(0, sheet.RowCount).Single(r => sheet.Cells[r, 0].Text == "P-101") < tankRow);
			// The search starts at the tank's row, so it skips rows in the pump's block that come
			// earlier, such as the pump's own temperature.
			int volume = Enumerable.Range(tankRow, sheet.RowCount - tankRow).First(r => sheet.Cells[r, 1].Text == "Volume");
			Assert.Equal("12", sheet.Cells[volume, 3].Text);
			int temperature = Enumerable.Range(tankRow, sheet.RowCount - tankRow).First(r => sheet.Cells[r, 1].Text == "Temperature");
			Assert.Equal("80.0000", sheet.Cells[temperature, 3].Text);
		}

		[Fact]
		public void DesignCriteriaGiveAUnitDesignersSentenceInTheBlockOfTheUnitItDesignsAndLeaveOutOneMeasuringNothing()
		{
			// The designer's component at 165 names this reaction by its text.
			this.tank.ReactionList.ReactionList.Add(new Reaction { ReactionText = "4 Fe + 3 O2 -> 2 Fe2O3" });
			// The stream is toggled before its Datapoint is joined below.
			this.transfer.ToggleDataPointCollection();
			UnitDesigner designer = new UnitDesigner(), unmeasured = new UnitDesigner();
			PageFunctionality.AddElementToPage(this.page, designer);
			PageFunctionality.AddElementToPage(this.page, unmeasured);
			// Numbered before the joins, as in the controller tests.
			SolverFile.NumberElements(this.document);
			Connect(designer.ConnectionPoints["Design"], this.tank.DesignPoint);
			Connect(designer.ConnectionPoints["Measurement"], this.transfer.Datapoint);
			// This second designer is joined to the tank but measures nothing.
			Connect(unmeasured.ConnectionPoints["Design"], this.tank.DesignPoint);
			designer.DesignVariable.Component = "4 Fe + 3 O2 -> 2 Fe2O3";
			// The sentence uses the default measurement variable with its unit, giving
			// "Temperature ... 40 Celcius".
			designer.MeasurementVariable.Value = "40";

			SheetView sheet = Click("Design Criteria");

			int tankRow = Enumerable.Range(0, sheet.RowCount).Single(r => sheet.Cells[r, 0].Text == "T-101");
			// Single means only one designer gives a sentence; the unmeasured one gives none.
			int line = Enumerable.Range(0, sheet.RowCount).Single(r => sheet.Cells[r, 1].Text.Contains("is adjusted"));
			Assert.True(line > tankRow);
			Assert.Equal("The conversion of reaction 4 Fe + 3 O2 -> 2 Fe2O3 at Unit T-101 is adjusted so that Temperature in Stream S-2 has a value of 40 Celcius", sheet.Cells[line, 1].Text);
		}

		[Fact]
		public void SolverFileHoldsEachUnitsParametersAndEachStreamsTagAndFlowUnderItsNumber()
		{
			// Written straight from the document, without a window or a file.
			XmlDocument xml = SolverFile.Write(this.document);

			XmlNodeList units = xml.SelectNodes("Project/ProcessUnitList/ProcessUnit");
			// Units are written in tag order, like the equipment list, so units[1] is the tank.
			Assert.Equal(new[] { "P-101", "T-101" }, units.Cast<XmlNode>().Select(u => u.SelectSingleNode("ParameterList/EquipmentTag").InnerText));
			Assert.Equal(this.tank.ProcessUnitID.ToString(), units[1].SelectSingleNode("ProcessUnitID").InnerText);
			Assert.NotEqual(this.pump.ProcessUnitID, this.tank.ProcessUnitID);
			Assert.Equal("12", units[1].SelectSingleNode("ParameterList/Parameter[Name='Volume']/Value").InnerText);
			Assert.Equal("80.0000", units[1].SelectSingleNode("ParameterList/Parameter[Name='Temperature']/Value").InnerText);

			XmlNodeList streams = xml.SelectNodes("Project/ProcessStreamList/ProcessStream");
			Assert.Equal(new[] { "S-1", "S-2", "S-3" }, streams.Cast<XmlNode>().Select(s => s.SelectSingleNode("Tag").InnerText));
			// Three distinct IDs: each stream is written under its own number.
			Assert.Equal(3, streams.Cast<XmlNode>().Select(s => s.SelectSingleNode("ProcessStreamID").InnerText).Distinct().Count());
			Assert.Equal("30", streams[0].SelectSingleNode("ParameterList/Parameter[Name='Total Mass Liquid']/Value").InnerText);
			Assert.Equal("SteadyState", xml.SelectSingleNode("Project/ProjectTable/Module").InnerText);

			// A project table on the page names the file the drawing was saved to.
			PageFunctionality.AddElementToPage(this.page, new ProjectTable());
			// GetTempFileName creates an empty file, which Save then overwrites.
			string file = Path.GetTempFileName();
			try
			{
				this.document.Save(file);
				// Write must follow Save, because the table reads the file name the document was
				// saved under.
				xml = SolverFile.Write(this.document);
			}
			finally
			{
				// The file is deleted before the assertion; only its name is compared.
				File.Delete(file);
			}
			Assert.Equal(file, xml.SelectSingleNode("Project/ProjectTable/ParameterList/Parameter[Name='file name']/Value").InnerText);
		}

		[Fact]
		public void SolverFileHoldsTheReactionsOfAnAusmeltOnce()
		{
			Ausmelt ausmelt = new Ausmelt();
			PageFunctionality.AddElementToPage(this.page, ausmelt);
			ausmelt.EquipmentTag = "F-101";
			ausmelt.ReactionList.ReactionList.Add(new Reaction { ReactionText = "C + O2 -> CO2" });

			XmlDocument xml = SolverFile.Write(this.document);

			XmlNode reactions = Assert.Single(xml.SelectNodes("Project/ProcessUnitList/ProcessUnit[ParameterList/EquipmentTag='F-101']/ParameterList/ReactionList").Cast<XmlNode>());
			Assert.Equal("C + O2 -> CO2", reactions.SelectSingleNode("Reaction/Name").InnerText);
		}

		[Fact]
		public void SolverFileHoldsEachJoinedControllerWithTheNumberIdAndTagOfItsStreamAndUnit()
		{
			// The loose designer is added but never joined.
			UnitDesigner designer = new UnitDesigner(), loose = new UnitDesigner();
			TimerController timer = new TimerController();
			RampController ramp = new RampController();
			Watch watch = new Watch();
			foreach (Element controller in new Element[] { designer, loose, timer, ramp, watch })
				PageFunctionality.AddElementToPage(this.page, controller);
			// Numbered as the main window numbers what comes onto the page, before the joins.
			SolverFile.NumberElements(this.document);
			this.transfer.ToggleDataPointCollection();
			Connect(designer.ConnectionPoints["Design"], this.tank.DesignPoint);
			Connect(designer.ConnectionPoints["Measurement"], this.transfer.Datapoint);
			Connect(timer.ConnectionPoints["Control"], this.tank.DesignPoint);
			Connect(ramp.ConnectionPoints["Control"], this.tank.DesignPoint);
			Connect(this.transfer.Datapoint, watch.ConnectionPoints["Measurement"]);
			// An expression keeps every brace and all the text of its stream references, one with no comma too.
			designer.MeasurementVariable.Variable = "Expression";
			string expression = designer.MeasurementVariable.Component = "{" + this.transfer.ProcessStreamID + ",Flow,t/hr}/{99,Flow}+{" + this.transfer.ProcessStreamID;

			// The designer joined to nothing says so and is left out.
			string warning = null;
			XmlDocument xml;
			using (Dialogs dialogs = new Dialogs())
			{
				// The only expected dialog is the warning for the loose designer. Its caption is
				// kept, and the box is closed so Write can go on.
				dialogs.Answer<Form>(box => { warning = box.Text; box.Close(); });
				xml = SolverFile.Write(this.document);
				Assert.Equal(0, dialogs.Unexpected);
			}
			Assert.Equal("Invalid Entry", warning);

			// S-2, the tank's outlet, is the second stream written.
			XmlNode measured = xml.SelectSingleNode("Project/UnitDesignerList/UnitDesigner[UnitDesignerID='" + designer.UnitDesignerID + "']/MeasurementParameterList");
			// MeasurementPointNum is the stream's place in the written list, counted from 0.
			// MeasurementPointID is its own number.
			Assert.Equal(new[] { "1", this.transfer.ProcessStreamID.ToString(), "S-2", "Expression", expression },
				new[] { "MeasurementPointNum", "MeasurementPointID", "MeasurementPointTag", "MeasurementVariable", "MeasurementComponent" }.Select(n => measured.SelectSingleNode("Parameter[Name='" + n + "']/Value").InnerText));
			XmlNode design = measured.SelectSingleNode("../DesignParameterList");
			Assert.Equal(new[] { this.tank.ProcessUnitID.ToString(), "Tank", "Reaction" },
				new[] { "DesignPointID", "DesignPointType", "DesignPointVariable" }.Select(n => design.SelectSingleNode("Parameter[Name='" + n + "']/Value").InnerText));
			// Only the joined designer is written.
			Assert.Single(xml.SelectNodes("Project/UnitDesignerList/UnitDesigner"));

			XmlNode watched = xml.SelectSingleNode("Project/WatchList/Watch[WatchID='" + watch.WatchID + "']/MeasurementParameterList");
			// For the watch, MeasurementPointID is expected to be 1, the same as the designer's
			// MeasurementPointNum, not the stream's number.
			Assert.Equal(new[] { "1", "S-2" }, new[] { "MeasurementPointID", "MeasurementPointTag" }.Select(n => watched.SelectSingleNode("Parameter[Name='" + n + "']/Value").InnerText));
			// Timer and ramp controllers both write the tank's unit number as their control point.
			Assert.Equal(this.tank.ProcessUnitID.ToString(), xml.SelectSingleNode("Project/TimerControllerList/TimerController[TimerControllerID='" + timer.TimerControllerID + "']/ParameterList/Parameter[Name='ControlPointID']/Value").InnerText);
			Assert.Equal(this.tank.ProcessUnitID.ToString(), xml.SelectSingleNode("Project/RampControllerList/RampController[RampControllerID='" + ramp.RampControllerID + "']/ParameterList/Parameter[Name='ControlPointID']/Value").InnerText);
		}

		[Fact]
		public void SolverFileHoldsTheUnitLastJoinedToEachPointOfADesignBlockAUnitDesignerAndAWatch()
		{
			DesignBlock block = new DesignBlock();
			UnitDesigner designer = new UnitDesigner();
			Watch watch = new Watch();
			PageFunctionality.AddElementToPage(this.page, block);
			PageFunctionality.AddElementToPage(this.page, designer);
			PageFunctionality.AddElementToPage(this.page, watch);
			SolverFile.NumberElements(this.document);
			// Each point is joined to two units: the second, not the first in the list, is taken.
			foreach (Element controller in new Element[] { block, designer })
			{
				// Design takes the pump and then the tank; Measurement takes the tank and then the
				// pump. The expected result is tank for design and pump for measurement.
				Connect(this.pump.DesignPoint, controller.ConnectionPoints["Design"]);
				Connect(this.tank.DesignPoint, controller.ConnectionPoints["Design"]);
				Connect(this.tank.Datapoint, controller.ConnectionPoints["Measurement"]);
				Connect(this.pump.Datapoint, controller.ConnectionPoints["Measurement"]);
			}
			// A unit with no data points, joined to the watch first, is passed over.
			BallMill mill = new BallMill();
			PageFunctionality.AddElementToPage(this.page, mill);
			// The mill is joined by its design point, since it has no data points.
			Connect(mill.DesignPoint, watch.ConnectionPoints["Measurement"]);
			Connect(this.tank.Datapoint, watch.ConnectionPoints["Measurement"]);
			Connect(this.pump.Datapoint, watch.ConnectionPoints["Measurement"]);
			// The block's expression keeps every brace and all the text of its stream references, one with no comma too.
			block.MeasurementVariable.Variable = "Expression";
			string expression = block.MeasurementVariable.Component = "{" + this.transfer.ProcessStreamID + ",Flow,t/hr}/{99,Flow}+{" + this.transfer.ProcessStreamID;

			XmlDocument xml = SolverFile.Write(this.document);

			string pump = this.pump.ProcessUnitID.ToString(), tank = this.tank.ProcessUnitID.ToString();
			XmlNodeList controllers = xml.SelectNodes("Project/DesignBlockList/DesignBlock | Project/UnitDesignerList/UnitDesigner");
			Assert.Equal(2, controllers.Count);
			foreach (XmlNode node in controllers)
			{
				// Here MeasurementPointNum holds the pump's unit number, and the type is the
				// generic "ProcessUnit", while the designed tank keeps the type "Tank".
				Assert.Equal(new[] { pump, "ProcessUnit", tank, "Tank" },
					new[] { "MeasurementPointNum", "MeasurementPointType", "DesignPointID", "DesignPointType" }.Select(n => node.SelectSingleNode("*/Parameter[Name='" + n + "']/Value").InnerText));
			}
			// The tags on the controllers follow the same last joins.
			Assert.Equal(new[] { "P-101", "T-101", "P-101", "T-101" }, new[] { block.MeasurementPointTag, block.DesignPointTag, designer.MeasurementPointTag, designer.DesignPointTag });
			Assert.Equal(expression, xml.SelectSingleNode("Project/DesignBlockList/DesignBlock/*/Parameter[Name='MeasurementComponent']/Value").InnerText);
			XmlNode watched = xml.SelectSingleNode("Project/WatchList/Watch[WatchID='" + watch.WatchID + "']/MeasurementParameterList");
			Assert.Equal(new[] { pump, "ProcessUnit" }, new[] { "MeasurementPointID", "MeasurementPointType" }.Select(n => watched.SelectSingleNode("Parameter[Name='" + n + "']/Value").InnerText));
		}

		[Fact]
		public void WatchGivesAnAqueousComponentsConcentrationInItsStreamAlikeOnBothItsPoints()
		{
			Watch watch = new Watch();
			PageFunctionality.AddElementToPage(this.page, watch);
			SolverFile.NumberElements(this.document);
			this.transfer.ToggleDataPointCollection();
			// 2 t/h of copper sulphate in 40 t/h of liquid, 50 m3/h of it: 40 g/L.
			this.transfer.MBStream.StreamTotalMassLiquid = 40;
			this.transfer.MBStream.VolmetricFlowLiquid = 50;
			this.transfer.MBStream.FlowList.Add(new Flow(2, "CuSO4", "(aq)", "t/h", "CuSO4", "CuSO4", ""));
			Connect(this.transfer.Datapoint, watch.ConnectionPoints["Measurement"]);
			Connect(this.transfer.Datapoint, watch.ConnectionPoints["Measurement2"]);
			// Both points get the same variable and component, so they must give the same value.
			foreach (VariableValueAndUnit measured in new[] { watch.MeasurementVariable, watch.Measurement2Variable })
			{
				measured.Variable = "Composition";
				measured.Component = "CuSO4(aq)";
			}

			// The values are only worked out by these calls, not by the joins.
			watch.UpdateMeasurement();
			watch.UpdateMeasurement2();

			Assert.Equal(new[] { "40", "40" }, new[] { watch.MeasurementValue, watch.Measurement2Value });
		}

		[Theory]
		[InlineData("Measurement", "Element Composition", "(l)", "Cu(aq)", "40")]
		[InlineData("Measurement2", "Element Composition", "(aq)", "Cu(l)", "40")]
		[InlineData("Measurement2", "Conversion", "(aq)", "Cu(l)", "0")]
		public void WatchMeasuringAnElementInTheLiquidLeavesTheStreamsOwnStateAlone(string point, string variable, string state, string component, string value)
		{
			Watch watch = new Watch();
			PageFunctionality.AddElementToPage(this.page, watch);
			SolverFile.NumberElements(this.document);
			this.transfer.ToggleDataPointCollection();
			// 2 t/h of copper in 50 m3/h of liquid: 40 g/L, matched as "(aq)" on the first point
			// and as "(l)" on the second; none of it is lost from the stream to itself.
			this.transfer.MBStream.VolmetricFlowLiquid = 50;
			// Only this liquid entry holds copper; the solid and gas entries below are 0 t/h.
			Composition liquid = new Composition(0, "Cu", "Cu", state, "%", 2, "t/h");
			this.transfer.MBStream.ElementSolidList.Add(new Composition(0, "Cu", "Cu", "(s)", "%", 0, "t/h"));
			this.transfer.MBStream.ElementLiquidList.Add(liquid);
			this.transfer.MBStream.ElementGasList.Add(new Composition(0, "Cu", "Cu", "(g)", "%", 0, "t/h"));
			Connect(this.transfer.Datapoint, watch.ConnectionPoints["Measurement"]);
			Connect(this.transfer.Datapoint, watch.ConnectionPoints["Measurement2"]);
			bool first = point == "Measurement";
			VariableValueAndUnit measured = first ? watch.MeasurementVariable : watch.Measurement2Variable;
			measured.Variable = variable;
			measured.Component = component;

			watch.UpdateMeasurement();
			watch.UpdateMeasurement2();

			// The measured value must be the one asked for, and the stored state must be as it was
			// set.
			Assert.Equal(new[] { value, state }, new[] { first ? watch.MeasurementValue : watch.Measurement2Value, liquid.State });
		}

		[Fact]
		public void RemovingAStreamRenumbersTheStreamADesignerMeasuresAndLeavesAnUnjoinedDesignerAlone()
		{
			UnitDesigner designer = new UnitDesigner(), loose = new UnitDesigner();
			PageFunctionality.AddElementToPage(this.page, designer);
			PageFunctionality.AddElementToPage(this.page, loose);
			SolverFile.NumberElements(this.document);
			this.transfer.ToggleDataPointCollection();
			Connect(designer.ConnectionPoints["Measurement"], this.transfer.Datapoint);
			// Removing a stream with a lower number shifts the measured stream's number down by
			// one.
			Assert.True(this.feed.ProcessStreamID < this.transfer.ProcessStreamID);

			foreach (UnitDesigner removedFrom in new[] { designer, loose })
				removedFrom.ProcessStreamRemoved(this.feed.ProcessStreamID);

			// The designer now points at the transfer's old number minus one, and the loose
			// designer keeps an empty ID.
			Assert.Equal(new[] { (this.transfer.ProcessStreamID - 1).ToString(), "" }, new[] { designer.MeasurementPointID, loose.MeasurementPointID });
		}

		[Fact]
		public void DesignBlockDesigningAUnitTakesTheTagOfTheStreamItMeasures()
		{
			DesignBlock block = new DesignBlock();
			PageFunctionality.AddElementToPage(this.page, block);
			this.transfer.ToggleDataPointCollection();
			// No NumberElements here; both tags come from the joins alone.
			Connect(this.tank.DesignPoint, block.ConnectionPoints["Design"]);
			Connect(this.transfer.Datapoint, block.ConnectionPoints["Measurement"]);

			Assert.Equal(new[] { "S-2", "T-101" }, new[] { block.MeasurementPointTag, block.DesignPointTag });
		}

		[Fact]
		public void SolverFileLeavesOutADesignBlockPastedFromOneJoinedToAStreamAndHoldsTheComponentOfASeparation()
		{
			DesignBlock block = new DesignBlock();
			SpiralConcentrator spiral = new SpiralConcentrator();
			PageFunctionality.AddElementToPage(this.page, block);
			PageFunctionality.AddElementToPage(this.page, spiral);
			SolverFile.NumberElements(this.document);
			this.transfer.ToggleDataPointCollection();
			Connect(this.transfer.Datapoint, block.ConnectionPoints["Measurement"]);
			// The block measures the transfer and designs the same stream.
			Connect(block.ConnectionPoints["Design"], this.transfer.DesignPoint);
			// Its pasted copies are joined to nothing, until the second's measurement is joined to the pump.
			DesignBlock pasted = (DesignBlock)block.Clone(), measuring = (DesignBlock)block.Clone();
			PageFunctionality.AddElementToPage(this.page, pasted);
			PageFunctionality.AddElementToPage(this.page, measuring);
			Connect(this.pump.Datapoint, measuring.ConnectionPoints["Measurement"]);
			// This later join puts the spiral on the block's design point, so the block designs a
			// separation.
			Connect(spiral.DesignPoint, block.ConnectionPoints["Design"]);
			block.DesignVariable.Component = "SiO2(s)";

			XmlDocument xml = SolverFile.Write(this.document);
			// Single checks that only the original block is written: neither the unjoined clone
			// nor the one joined only for measurement appears.
			Assert.Equal(new[] { block.DesignBlockID.ToString(), "Separation", "SiO2(s)" }, new[] { "DesignBlockID", "*/Parameter[Name='DesignPointVariable']/Value", "*/Parameter[Name='Component']/Value" }
				.Select(p => xml.SelectNodes("Project/DesignBlockList/DesignBlock/" + p).Cast<XmlNode>().Single().InnerText));
		}

		[Fact]
		public void FlowEditedInTheFileComesBackOnTheStreamWithItsTagAsItWas()
		{
			// A Guid name leaves no file in place, so the export creates it.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			try
			{
				Click("Export Solver File...", file);
				XmlDocument xml = new XmlDocument();
				xml.Load(file);
				XmlNode s2 = xml.SelectSingleNode("Project/ProcessStreamList/ProcessStream[Tag='S-2']");
				s2.SelectSingleNode("ParameterList/Parameter[Name='Total Mass Liquid']/Value").InnerText = "42.5";
				xml.Save(file);

				// The same file is picked again, now edited, and read back onto the streams by
				// tag.
				Click("Import Results...", file);
			}
			finally
			{
				File.Delete(file);
			}

			Assert.Equal(42.5, this.transfer.MBStream.StreamTotalMassLiquid);
			// The feed, not edited in the file, keeps its 30.
			Assert.Equal(30, this.feed.MBStream.StreamTotalMassLiquid);
			Assert.Equal("S-2", this.transfer.ProcessStreamTag);
			// Import keeps the tag's spacing and border weight (0.1 inch and 0.3 pt) along with
			// its text.
			Assert.Equal(0.1, this.transfer.ProcessStreamTagAndPosition.TagSpacing.Inch, 6);
			Assert.Equal(new MeasurementUnit(0.3, MeasurementUnitType.PointSize).Millimeter, this.transfer.ProcessStreamTagAndPosition.BorderLineWeight.Millimeter, 6);
		}

		[Fact]
		public void XmlFileThatIsNoSolverFileIsRefused()
		{
			string file = Path.GetTempFileName();
			try
			{
				// Well-formed XML whose root is not a solver project.
				File.WriteAllText(file, "<Settings><Colour>blue</Colour></Settings>");
				Assert.Equal("The file is not a solver file.", Assert.Throws<XmlException>(() => SolverFile.Import(this.document, file)).Message);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ResultsGoToTheUnitOfTheirNumberAndUnknownNumbersArePassedOver()
		{
			StreamJoin first = new StreamJoin(), second = new StreamJoin();
			PageFunctionality.AddElementToPage(this.page, first);
			PageFunctionality.AddElementToPage(this.page, second);
			// Both joins get the same number; Write keeps the first at 7 and gives the second a
			// larger free one.
			first.ProcessUnitID = 7;
			second.ProcessUnitID = 7;
			XmlDocument xml = SolverFile.Write(this.document);
			Assert.Equal(7, first.ProcessUnitID);
			Assert.True(second.ProcessUnitID > 7);

			XmlNode secondNode = xml.SelectSingleNode("Project/ProcessUnitList/ProcessUnit[ProcessUnitID='" + second.ProcessUnitID + "']");
			secondNode.SelectSingleNode("ParameterList/Parameter[Name='Temperature']/Value").InnerText = "95";
			// The first unit in the file gets a number no unit has, and Read passes over it.
			xml.SelectSingleNode("Project/ProcessUnitList/ProcessUnit/ProcessUnitID").InnerText = "999";
			SolverFile.Read(this.document, xml);

			// Temperatures read back are shown with four decimals.
			Assert.Equal("95.0000", second.Temperature.Temperature);
			Assert.NotEqual("95.0000", first.Temperature.Temperature);
		}

		[Fact]
		public void MillResultsComeBackWithTheirUnits()
		{
			AutogeneousMill mill = new AutogeneousMill();
			PageFunctionality.AddElementToPage(this.page, mill);
			mill.EquipmentTag = "AG-101";
			XmlDocument xml = SolverFile.Write(this.document);

			XmlNode list = xml.SelectSingleNode("Project/ProcessUnitList/ProcessUnit[ProcessUnitID='" + mill.ProcessUnitID + "']/ParameterList");
			// Parameters with units are added to the mill's node, in the form the file uses, as
			// results.
			new CycadXml().AppendXmlParameterNode(list, "Power Gross", "1500", "kW");
			new CycadXml().AppendXmlParameterNode(list, "Product D80", "150", "micron");
			SolverFile.Read(this.document, xml);

			Assert.Equal("1500", mill.MillParameters.MillResults.PowerGross.Power);
			Assert.Equal("kW", mill.MillParameters.MillResults.PowerGross.Unit);
			Assert.Equal("micron", mill.MillParameters.MillResults.ProductD80.Unit);
		}

		[Fact]
		public void HeatOfReactionInTheResultsComesBackOntoTheUnitsReaction()
		{
			Reaction reaction = new Reaction();
			reaction.ReactionText = "4 Fe + 3 O2 -> 2 Fe2O3";
			this.tank.ReactionList.ReactionList.Add(reaction);
			XmlDocument xml = SolverFile.Write(this.document);

			XmlNode node = xml.SelectSingleNode("Project/ProcessUnitList/ProcessUnit[ParameterList/EquipmentTag='T-101']/ParameterList/ReactionList/Reaction");
			// The heat of reaction is added under the tank's reaction, in the form the file uses.
			new CycadXml().AppendXmlNode(node, "HeatOfReaction", "-1648");
			SolverFile.Read(this.document, xml);

			Assert.Equal("-1648", reaction.HeatOfReaction);
			// Reading it back leaves the reaction text unchanged.
			Assert.Equal("4 Fe + 3 O2 -> 2 Fe2O3", reaction.ReactionText);
		}

		[Fact]
		public void UnitWithoutATagIsListedUnderItsDescription()
		{
			// With an empty tag the description takes its place, and "Agitator" sorts before
			// "T-101".
			this.pump.EquipmentTag = "";
			this.pump.EquipmentDescription = "Agitator";

			SheetView sheet = Reports.EquipmentList(this.document);

			Assert.Equal(new[] { "Agitator", "T-101" }, new[] { sheet.Cells[0, 0].Text, sheet.Cells[1, 0].Text });
		}

		[Fact]
		public void EmptyPageGivesEmptyReportsAndAnEmptySolverFile()
		{
			// A document with one page and nothing on it.
			Document empty = new Document();
			empty.AddPage();

			Assert.Equal(0, Reports.EquipmentList(empty).RowCount);
			Assert.Equal(0, Reports.ProcessDesignCriteria(empty).RowCount);
			XmlDocument xml = SolverFile.Write(empty);
			Assert.Empty(xml.SelectNodes("Project/ProcessUnitList/*"));
			Assert.Empty(xml.SelectNodes("Project/ProcessStreamList/*"));
			// Reading an empty solver file must not throw.
			SolverFile.Read(empty, xml);
		}
	}
}
