using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CycadProcessPFDLibrary;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using Xunit;
using M = IxdaLio.CycadDOM.Measurement.MeasurementUnitType;

namespace CycadProcess.Tests.UnitSizes
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// A new element comes from the framework 96 x 96 pixels; each library unit sees by the pixel
	/// unit that it has not been sized yet and gives itself its own size (in OnSizePositionChanged,
	/// OnAddToDiagram or its constructor). The expected sizes are read from that code.
	/// </summary>
	public class UnitSizeTests
	{
		private static Size2D S(double width, double height, M unit)
		{
			return new Size2D(width, height, unit);
		}

		private static readonly Dictionary<string, Size2D> DorvoTecSizes = new Dictionary<string, Size2D>
		{
			{ "AbsorptionColumn", S(0.5, 2.5, M.Inch) }, { "AfterSettler", S(1.5, 1, M.Inches) }, { "Ausmelt", S(1.25, 2.5, M.Inches) },
			{ "Autoclave", S(4, 2, M.MetricCentimetre) }, { "AutoclaveFirst", S(2, 2, M.Inches) },
			{ "AutoclaveMiddle", S(2, 2, M.Inches) }, { "AutogeneousMill", S(2, 2, M.Inches) }, { "BallMill", S(2, 2, M.Inches) },
			{ "BallMillTrommel", S(2, 2, M.Inch) }, { "BatchReactor", S(1.5, 1.5, M.Inches) }, { "BatteryLimit", S(0.25, 1.5, M.Inches) },
			{ "Blower", S(0.5, 0.5, M.Inches) }, { "CentrifugeSingleStage", S(2, 1, M.Inches) }, { "CentrifugeTricanter", S(2, 1, M.Unit) },
			{ "ClarifierPinnedBed", S(1.5, 2, M.Inch) }, { "CondensatePot", S(0.75, 1.5, M.Inch) }, { "Condenser", S(0.5, 2, M.Centimeter) },
			{ "Condensor", S(2, 0.5, M.Centimeter) }, { "CondensorBarometric", S(0.75, 1.5, M.Metric1) },
			{ "CondensorSurface", S(2, 0.5, M.UnitsPer16mm) }, { "Conveyor", S(4, 0.25, M.Page) }, { "CoolingTower", S(2, 2.5, M.Inches) },
			{ "CoolingTowerSlurry", S(2, 2.5, M.Inches) }, { "CrystallizerFC", S(2.5, 4.5, M.Centimeter) }, { "DesignBlock", S(0.5, 0.5, M.Inch) },
			{ "DistillationColumn", S(0.5, 1.5, M.Inch) }, { "DistributorUnit", S(1, 1.25, M.Inches) }, { "DosingPump", S(1, 1, M.Inches) },
			{ "DrierRotary", S(2, 1, M.Centimeters) }, { "Dryer", S(1, 1.5, M.Inches) }, { "Electrowinning", S(2.5, 1.5, M.MeasurementUnit_Inches) },
			{ "Evaporator", S(0.75, 1.5, M.Inch) }, { "EvaporatorCalandria", S(0.75, 2.5, M.Inch) }, { "EvaporatorFallingFilm", S(0.75, 2.5, M.Distance) },
			{ "FilterBelt", S(2, 0.5, M.Inch) }, { "FilterCrossFlow", S(0.5, 1.5, M.Inch) }, { "FilterDrum", S(1.5, 1.35, M.Inches) },
			{ "FilterPan", S(1.5, 0.6, M.Metric) }, { "FilterPolishing", S(1, 1.5, M.Centimeters) }, { "FilterSchriebler", S(2, 1.2, M.Inch) },
			{ "FilterVariableChamber", S(4.5, 2.2, M.Inch) }, { "FilterVC", S(4.5, 2.5, M.Inch) }, { "FlashDrum", S(0.75, 1.5, M.Inches) },
			{ "HighPressureGrindingRoll", S(2, 2, M.Inches) }, { "JawCrusher", S(2, 2, M.Inches) }, { "MixerSettler", S(4, 1.5, M.inches) },
			{ "OverflowTank", S(1.25, 1, M.Inches) }, { "PipeReactor", S(1.75, 1, M.Inches) }, { "Pond", S(4, 0.75, M.World) },
			{ "Pump", S(0.5, 0.5, M.Inches) }, { "PumpDrum", S(1.25, 1.5, M.Inch) }, { "PumpSlurry", S(0.5, 0.5, M.In) },
			{ "PumpSlurrySet", S(0.5, 0.5, M.Inches) }, { "PumpStandby", S(1.5, 2, M.Inches) }, { "PumpSump", S(0.75, 0.75, M.CM) },
			{ "PythonScriptUnit", S(4, 2, M.Inches) }, { "RampController", S(0.5, 0.5, M.Inch) }, { "RodMill", S(2, 2, M.Inches) },
			{ "RoundedRectangle", S(2, 1, M.Inches) }, { "SAGMill", S(2, 2, M.Inches) }, { "SpiralConcentrator", S(0.75, 2, M.INCH) },
			{ "SplitCompartmentTank", S(1.5, 1, M.Inch) }, { "SplitTank", S(1.5, 1.5, M.Inch) }, { "SplitterBox", S(1, 1, M.Inches) },
			{ "StreamFlagFeed", S(3, 0.6, M.Inch) }, { "StreamFlagNextPage", S(3, 0.6, M.Inch) }, { "StreamFlagPrevPage", S(3, 0.6, M.Inch) },
			{ "StreamFlagProduct", S(3, 0.6, M.Inch) }, { "StreamGridLegend", S(5, 2, M.Inch) }, { "StreamJoin", S(0.75, 0.25, M.Inches) },
			{ "StreamSplit", S(0.75, 0.75, M.InchUnit) }, { "SumpFlotation", S(1.25, 1.5, M.Centimeter) }, { "Tank", S(1.25, 1.5, M.Inches) },
			{ "TankMixer", S(1.5, 2.5, M.Inches) }, { "TankReactor", S(1.5, 2.5, M.Inches) }, { "Thermocompressor", S(0.35, 1.5, M.Inches) },
			{ "Thickener", S(2.5, 0.65, M.Inch) }, { "ThickenerHighRate", S(1.25, 2, M.Inch) }, { "TimerController", S(0.5, 0.5, M.Inch) },
			{ "TwoTextAreasElement", S(2, 2.5, M.Inches) }, { "UnitDesigner", S(0.5, 0.5, M.WorldLength) }, { "Valve", S(0.75, 0.25, M.Inch) },
		};

		private static readonly Dictionary<string, Size2D> PfdSizes = new Dictionary<string, Size2D>
		{
			{ "Dam1", S(7, 1, M.MEASUREMENTUNITTYPE_LENGTH) }, { "FilterGenericLS", S(1, 1, M.INCH) }, { "FlashSmelter", S(3, 2, M.display3rd) },
			{ "FlotationCell1", S(1, 1.5, M.Inch) }, { "FlotationCellAnglo", S(2, 1, M.Inch) }, { "FlotationCellConventional", S(2.5, 1, M.Coordinate) },
			{ "FlotationFlashCell", S(1, 1.5, M.Inch) }, { "FurnaceAnode", S(2, 1.25, M.English) }, { "FurnaceCircular", S(2, 2, M.English) },
			{ "MillBall", S(1, 1, M.Length) }, { "MillBase", S(1, 1, M.Length) }, { "MillTower", S(1, 5, M.Length) },
			{ "MillVerticalStirred", S(1.5, 3, M.Length) }, { "PressureVesselAgitated", S(1, 1, M.Inch) }, { "PumpBox", S(1, 1, M.Inches) },
			{ "PumpCentrifugal", S(0.5, 0.75, M.Inches) }, { "PumpMonoSet", S(1, 1, M.Linear) }, { "PumpSet", S(1, 1, M.Inches) },
			{ "PumpSlurrySet", S(1, 1, M.Standard) }, { "PumpSubmerged", S(1, 1.5, M.English) }, { "PumpVacuum", S(0.5, 0.75, M.English) },
			{ "Roaster", S(1.5, 2, M.Inch) }, { "ScreenDoubleDeck", S(1.5, 0.75, M.Inch) }, { "ScreenSingle", S(1.5, 0.75, M.Inch) },
			{ "TankGeneric", S(1, 1, M.Factor) }, { "TankOverflow", S(1, 1, M.Factor) }, { "VehicleForklift", S(1.5, 1.5, M.Distance) },
		};

		/// <summary>
		/// Library types whose code gives them no size of their own: lines (sized by their points),
		/// tables (by their cells) and the units that keep the framework's.
		/// </summary>
		private static readonly string[] NotSizedByTheirCode =
		{
			"ProcessStream", "ProcessStreamClone", "ProcessStreamLarge", "DesignConnector", "TableElement", "TableElementExtended",
			"StreamGridExtended", "BlackBox", "Scrubber", "UnitBlock", "Watch", "PyrometBase",
		};

		public static IEnumerable<object[]> UnitTypes()
		{
			return new[] { typeof(ProcessStream).Assembly, typeof(PFDLibBase).Assembly }
				.SelectMany(a => new LibraryDatabase(a).GetElementTypes())
				.Where(t => !NotSizedByTheirCode.Contains(t.ElementType.Name))
				.Select(t => new object[] { t.ElementType.FullName });
		}

		private static Type Resolve(string fullName)
		{
			return (typeof(ProcessStream).Assembly.GetType(fullName) ?? typeof(PFDLibBase).Assembly.GetType(fullName));
		}

		private static Size2D Expected(Type type)
		{
			Dictionary<string, Size2D> sizes = type.Assembly == typeof(PFDLibBase).Assembly ? PfdSizes : DorvoTecSizes;
			Assert.True(sizes.ContainsKey(type.Name), type.Name + " has no size read from its code");
			return sizes[type.Name];
		}

		/// <summary>
		/// The library drop (toolbox onto the page viewer): the page makes the element of the
		/// dropped type, centres it on the drop point and adds it.
		/// </summary>
		private static Custom2DElement Drop(Type type)
		{
			Page page = new Document().AddPage();
			TemplateInstanceType item = new LibraryDatabase(type.Assembly).FindElementType(type);
			DragEventArgs drag = new DragEventArgs(new DataObject(item), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
			Point2D at = new Point2D(new MeasurementUnit(80, M.Millimeter), new MeasurementUnit(100, M.Millimeter));
			page.RaiseDragDropEvent(new DiagramDragEventArgs(drag, at));
			return (Custom2DElement)Assert.Single(page.Elements.Cast<Element>(), e => e.GetType() == type);
		}

		[Theory]
		[MemberData(nameof(UnitTypes))]
		public void DroppedUnitHasItsOwnSize(string typeName)
		{
			Type type = Resolve(typeName);
			Assert.Equal(Expected(type), Drop(type).Size);
		}

		/// <summary>
		/// A dropped unit's outline, and a PFD symbol's tag border, are drawn at a line weight of at
		/// most 3 points (the units give 0.5 to 1 pt or 0.5 to 0.75 mm; the screen draws in points,
		/// where a relative weight keeps its number), not at a weight in inches or centimetres
		/// that turns the unit or its tag into a black block.
		/// </summary>
		[Theory]
		[MemberData(nameof(UnitTypes))]
		public void DroppedUnitDrawsAThinOutline(string typeName)
		{
			Custom2DElement unit = Drop(Resolve(typeName));
			Assert.InRange(unit.Style.OutlineProperties.Weight.Weight.ConvertTo(M.Point).Value, 0, 3);
			PFDLibTagBase symbol = unit as PFDLibTagBase;
			if (symbol != null)
			{
				Assert.InRange(symbol.EquipmentTagAndPosition.LineWeight.ConvertTo(M.Point).Value, 0, 3);
			}
		}

		/// <summary>
		/// The overflow tank spreads its overflow and 19 outlets evenly down its left edge, from
		/// the top corner to the bottom one (offsets computed from its height in inches).
		/// </summary>
		[Fact]
		public void OverflowTankOutletsRunDownItsLeftEdge()
		{
			Custom2DElement tank = Drop(typeof(OverflowTank));
			Rectangle2D bounds = tank.BoundingRectangle;
			double step = bounds.Height.Millimeter / 19;
			for (int i = 0; i < 20; i++)
			{
				Point2D outlet = tank.ConnectionPoints[i == 0 ? "Overflow" : "Output" + i].Location;
				Assert.Equal(bounds.Left.Millimeter, outlet.X.Millimeter, 3);
				Assert.Equal(bounds.Top.Millimeter + i * step, outlet.Y.Millimeter, 3);
			}
		}

		/// <summary>
		/// A unit made in code and put on a page takes its own size too (the units size themselves
		/// in OnSizePositionChanged, which the framework raises once as they join the document).
		/// </summary>
		[Theory]
		[MemberData(nameof(UnitTypes))]
		public void UnitAddedInCodeHasItsOwnSize(string typeName)
		{
			Type type = Resolve(typeName);
			Custom2DElement unit = (Custom2DElement)Activator.CreateInstance(type, true);
			PageFunctionality.AddElementToPage(new Document().AddPage(), unit);
			Assert.Equal(Expected(type), unit.Size);
		}
	}
}
