/*
 * Checks that the DorvoTec element types keep their values through what the program does to them.
 * Each type is created by reflection, put on a page of a new Document, drawn into a bitmap, saved
 * to a temporary file and opened again, and cloned as Copy and Paste do. Values are compared as
 * the property grid shows them, through CycadElementTypeConverter and each property's converter,
 * as invariant text. Sub-rows are typed into by putting "7" in front of their text, so a clone
 * that shares a sub-object with its original shows up as a change in both. Temporary files are
 * deleted in finally blocks, so failing assertions leave none behind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using Xunit;

namespace CycadProcess.Tests.DorvoTecAssembly
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// Every element type the DorvoTec library offers is placed, drawn, saved, reopened and
	/// copied as the program does it.
	/// </summary>
	public class ElementTypeTests
	{
		/// <summary>
		/// Picks every type in the assembly that holds ProcessStream and carries
		/// CustomElementTypeAttribute itself (inherit false), sorted by name so the cases come in a
		/// fixed order. Each case gets the type's name as a string, and the test looks the type up
		/// again from it.
		/// </summary>
		public static IEnumerable<object[]> ElementTypes()
		{
			return typeof(ProcessStream).Assembly.GetTypes()
				.Where(t => t.GetCustomAttributes(typeof(CustomElementTypeAttribute), false).Length > 0)
				.OrderBy(t => t.Name)
				.Select(t => new object[] { t.Name });
		}

		/// <summary>
		/// Single throws unless exactly one type in the assembly has that name, so the names that
		/// ElementTypes hands out must be unique there.
		/// </summary>
		private static Type Named(string name)
		{
			return typeof(ProcessStream).Assembly.GetTypes().Single(t => t.Name == name);
		}

		/// <summary>
		/// The element's values as the property grid shows them (the [CycadElement] properties
		/// other than its point collections), each as its converter's text; a property whose
		/// getter fails on an unconnected element is left out.
		/// </summary>
		private static Dictionary<string, string> Shown(Element element)
		{
			Dictionary<string, string> texts = new Dictionary<string, string>();
			// A null context and null attributes ask for the rows the grid lists for this element.
			PropertyDescriptorCollection properties = new CycadElementTypeConverter().GetProperties(null, element, null);
			foreach (PropertyDescriptor property in properties)
			{
				if (typeof(ConnectionPointCollection).IsAssignableFrom(property.PropertyType))
				{
					continue;
				}
				try
				{
					// Invariant text keeps the comparison independent of the current culture.
					texts[property.Name] = property.Converter.ConvertToInvariantString(property.GetValue(element));
				}
				catch (Exception)
				{
				}
			}
			return texts;
		}

		[Theory]
		[MemberData(nameof(ElementTypes))]
		public void ElementIsPlacedDrawnSavedReopenedAndCopied(string typeName)
		{
			Type type = Named(typeName);
			// true lets CreateInstance use a non-public parameterless constructor.
			Element element = (Element)Activator.CreateInstance(type, true);
			Document document = new Document();
			Page page = document.AddPage();
			// The element goes on the page first, so it is drawn, saved and cloned in the context
			// it has on a page.
			PageFunctionality.AddElementToPage(page, element);
			Assert.Same(page, element.Page);
			// Its outline is drawn at most 3 pt wide (the units give 0.5 to 1 pt or 0.5 to 0.75 mm), not
			// at a weight in inches that turns it into a black block.
			Assert.InRange(element.Style.OutlineProperties.Weight.Weight.ConvertTo(MeasurementUnitType.Point).Value, 0, 3);

			PropertyInfo tag = type.GetProperty("EquipmentTag");
			// Where the type has a writable string EquipmentTag, the tag gets a value of its own,
			// so the save and reopen must carry it through.
			if (tag != null && tag.CanWrite && tag.PropertyType == typeof(string))
			{
				tag.SetValue(element, "T-101", null);
			}

			using (Bitmap bitmap = new Bitmap(800, 600))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Millimeter))
			{
				g.Clear(Color.White);
				// The area rendered is the page's display rectangle in millimetres, the unit the
				// engine was made with.
				engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(MeasurementUnitType.Millimeter);
				// DrawContents hands back the selected elements among those it drew.
				element.Selected = true;
				Assert.Contains(element, page.DrawContents(engine).Cast<Element>());
				// Selection is cleared again before the values are read and the document is saved.
				element.Selected = false;
			}

			// The shown values are taken before saving so that the reopened element can be
			// measured against them.
			Dictionary<string, string> before = Shown(element);
			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				Document reopened = Document.Open(file);
				// Exactly one element of the same type must come back on the first page.
				Element again = Assert.Single(reopened.Pages[0].Elements.Cast<Element>(), e => e.GetType() == type);
				Assert.Equal(element.Bounds.ToRectangleF(MeasurementUnitType.Millimeter), again.Bounds.ToRectangleF(MeasurementUnitType.Millimeter));
				Dictionary<string, string> after = Shown(again);
				// Every value shown before must be shown after with the same text; values shown
				// only after reopening are not checked.
				foreach (KeyValuePair<string, string> shown in before)
				{
					Assert.True(after.ContainsKey(shown.Key), shown.Key + " is not shown after reopening");
					Assert.True(shown.Value == after[shown.Key], shown.Key + ": " + shown.Value + " became " + after[shown.Key]);
				}
			}
			finally
			{
				File.Delete(file);
			}

			// The copy must be a new object of the same type with the same bounds in millimetres.
			Element copy = (Element)element.Clone();
			Assert.IsType(type, copy);
			Assert.NotSame(element, copy);
			Assert.Equal(element.Bounds.ToRectangleF(MeasurementUnitType.Millimeter), copy.Bounds.ToRectangleF(MeasurementUnitType.Millimeter));
		}

		public static IEnumerable<object[]> PfdProcessUnits()
		{
			// Adds to the listed cases every type of the PFD library that derives from
			// PFDLibProcessUnitBase and carries CustomElementTypeAttribute, passed as the Type
			// itself.
			return typeof(CycadProcessPFDLibrary.PFDLibProcessUnitBase).Assembly.GetTypes()
				.Where(t => typeof(CycadProcessPFDLibrary.PFDLibProcessUnitBase).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(CustomElementTypeAttribute), false).Length > 0)
				.OrderBy(t => t.Name)
				.Select(t => new object[] { t });
		}

		/// <summary>
		/// Types into the first text sub-row of each of the copy's grid values with sub-rows (a
		/// duty's value and unit; in a heat loss or an electrolysis current, whose rows are such
		/// values, its rate, area, current and so on), and checks the original's row is as it was.
		/// </summary>
		private static void TypeIntoSubRows(IEnumerable<PropertyDescriptor> properties, object original, object copy)
		{
			foreach (PropertyDescriptor property in properties)
			{
				// Values are read from the copy; the original's counterpart is read through the
				// same descriptor.
				object value = property.GetValue(copy);
				// Nulls, strings and values whose converter offers no sub-rows have nothing to
				// type into.
				if (value == null || value is string || !property.Converter.GetPropertiesSupported())
				{
					continue;
				}
				PropertyDescriptor[] rows = property.Converter.GetProperties(value).Cast<PropertyDescriptor>().ToArray();
				// The first writable string sub-row is the one typed into.
				PropertyDescriptor row = rows.FirstOrDefault(p => p.PropertyType == typeof(string) && !p.IsReadOnly);
				// With no such row, or for an ElectrolysisCurrent even when it has one, the walk
				// goes a level down, but only into EnergyLoss, PumpSpeed and ElectrolysisCurrent
				// values; other values without a text row are skipped.
				if (row == null || value is ElectrolysisCurrent)
				{
					if (value is EnergyLoss || value is PumpSpeed || value is ElectrolysisCurrent)
					{
						TypeIntoSubRows(rows, property.GetValue(original), value);
					}
					continue;
				}
				// For example, a row reading "12" in the original becomes "712" in the copy, and
				// the original must still read "12"; that check fails if the clone shares the
				// sub-object.
				string before = (string)row.GetValue(property.GetValue(original));
				row.SetValue(value, "7" + before);
				Assert.True(before == (string)row.GetValue(property.GetValue(original)), property.Name + "." + row.Name + " of the original changed with the copy's");
			}
		}

		[Theory]
		[InlineData(typeof(AbsorptionColumn))]
		[InlineData(typeof(AfterSettler))]
		[InlineData(typeof(AutoclaveFirst))]
		[InlineData(typeof(BallMill))]
		[InlineData(typeof(BallMillTrommel))]
		[InlineData(typeof(CoolingTower))]
		[InlineData(typeof(CoolingTowerSlurry))]
		[InlineData(typeof(CrystallizerFC))]
		[InlineData(typeof(DosingPump))]
		[InlineData(typeof(DrierRotary))]
		[InlineData(typeof(Dryer))]
		[InlineData(typeof(Electrowinning))]
		[InlineData(typeof(Evaporator))]
		[InlineData(typeof(EvaporatorCalandria))]
		[InlineData(typeof(EvaporatorFallingFilm))]
		[InlineData(typeof(HighPressureGrindingRoll))]
		[InlineData(typeof(JawCrusher))]
		[InlineData(typeof(ProcessStream))]
		[InlineData(typeof(Pump))]
		[InlineData(typeof(PythonScriptUnit))]
		[InlineData(typeof(RodMill))]
		[InlineData(typeof(SAGMill))]
		[InlineData(typeof(SumpFlotation))]
		[InlineData(typeof(TankMixer))]
		[MemberData(nameof(PfdProcessUnits))]
		public void CopiedUnitEditedInItsSubRowsLeavesTheOriginalAlone(Type type)
		{
			// true allows a non-public constructor. The unit is put on a page of a new document
			// before it is cloned.
			Element unit = (Element)Activator.CreateInstance(type, true);
			PageFunctionality.AddElementToPage(new Document().AddPage(), unit);
			// Copy and Paste clone the unit.
			Element copy = (Element)unit.Clone();
			// The rows walked are those of the copy's grid, and each is matched with the same row
			// of the unit.
			TypeIntoSubRows(new CycadElementTypeConverter().GetProperties(null, copy, null).Cast<PropertyDescriptor>(), unit, copy);
		}

		/// <summary>
		/// The first text sub-row of each of these grid values, or, in a value with none (a heat
		/// loss), of each of its own values, with the object the row belongs to.
		/// </summary>
		private static IEnumerable<KeyValuePair<PropertyDescriptor, object>> FirstTextRows(IEnumerable<PropertyDescriptor> properties, object owner)
		{
			foreach (PropertyDescriptor property in properties)
			{
				// Unlike TypeIntoSubRows, this walk searches a level down in any value without a
				// text row, whatever its type.
				object value = property.GetValue(owner);
				if (value == null || value is string || !property.Converter.GetPropertiesSupported())
				{
					continue;
				}
				PropertyDescriptor[] rows = property.Converter.GetProperties(value).Cast<PropertyDescriptor>().ToArray();
				PropertyDescriptor row = rows.FirstOrDefault(p => p.PropertyType == typeof(string) && !p.IsReadOnly);
				if (row != null)
				{
					// Each row comes with the object it belongs to, so the caller reads and sets
					// it on that object.
					yield return new KeyValuePair<PropertyDescriptor, object>(row, value);
					continue;
				}
				// The iterator is lazy: values are read again on each enumeration, so a caller
				// that enumerates it after typing sees the new text.
				foreach (KeyValuePair<PropertyDescriptor, object> inner in FirstTextRows(rows, value))
				{
					yield return inner;
				}
			}
		}

		/// <summary>
		/// Each named grid value is typed into: "Name=text" into its own row, a plain name into
		/// the first text sub-row of the value (or of each of its own values).
		/// </summary>
		[Theory]
		[InlineData(typeof(DistributorUnit), "EquipmentTag=D-101", "EquipmentDescription=Feed split", "EquipmentType=Header")]
		[InlineData(typeof(Electrowinning), "HeatTransfer", "HeatLoss", "EvaporationRate", "MaterialsOfConstruction=Titanium", "NumberOf=2", "DrawAsBlock=True")]
		[InlineData(typeof(Evaporator), "HeatTransfer", "BoilingPointRise", "EvaporationRate", "MaterialsOfConstruction=Titanium", "NumberOf=2", "DrawAsBlock=True")]
		[InlineData(typeof(FilterDrum), "CakeMoisture", "WashingEfficiency", "HeatTransferDuty", "HeatLoss", "WashWaterRatio=2.5", "SuspendedSolids=40", "MaterialsOfConstruction=Titanium", "NumberOf=2", "DrawAsBlock=True")]
		[InlineData(typeof(FilterSchriebler), "CakeMoisture", "WashingEfficiency", "HeatTransferDuty", "HeatLoss", "WashWaterRatio=2.5", "SuspendedSolids=40", "MaterialsOfConstruction=Titanium", "NumberOf=2", "DrawAsBlock=True")]
		[InlineData(typeof(FilterVC), "CakeMoisture", "WashWaterRatio=2.5", "NumberOf=2")]
		[InlineData(typeof(OverflowTank), "HeatTransfer", "HeatLoss", "ShaftWork", "HeatTransferDuty", "EnergyBalance=Adiabatic", "NumberOf=2")]
		[InlineData(typeof(SplitTank), "HeatTransferDuty", "EnergyBalance=Adiabatic")]
		public void CopiedUnitKeepsWhatWasTypedIntoItsRows(Type type, params string[] names)
		{
			Element unit = (Element)Activator.CreateInstance(type, true);
			PageFunctionality.AddElementToPage(new Document().AddPage(), unit);
			PropertyDescriptorCollection grid = new CycadElementTypeConverter().GetProperties(null, unit, null);
			// Only plain names match a property, because "Name=text" is no property name. For
			// Electrowinning, 6 names less 3 typed leave 3 properties, and the next assertion
			// checks that all 3 were found in the grid.
			PropertyDescriptor[] properties = grid.Cast<PropertyDescriptor>().Where(p => names.Contains(p.Name)).ToArray();
			string[] typed = names.Where(n => n.Contains("=")).ToArray();
			Assert.Equal(names.Length - typed.Length, properties.Length);
			foreach (KeyValuePair<PropertyDescriptor, object> row in FirstTextRows(properties, unit))
			{
				// Each first text row gets "7" in front of its text, so the copy must keep a text
				// that differs from the default.
				row.Key.SetValue(row.Value, "7" + (string)row.Key.GetValue(row.Value));
			}
			foreach (string text in typed)
			{
				// The grid's indexer finds the row by the part before "="; the text after it, such
				// as "2" for NumberOf, becomes a value through that row's converter.
				PropertyDescriptor row = grid[text.Split('=')[0]];
				row.SetValue(unit, row.Converter.ConvertFromInvariantString(text.Split('=')[1]));
			}

			// Copy and Paste clone the unit.
			Element copy = (Element)unit.Clone();
			// The rows of the unit and of the copy are compared by name and current text, in the
			// same order.
			Assert.Equal(FirstTextRows(properties, unit).Select(row => row.Key.Name + " " + row.Key.GetValue(row.Value)), FirstTextRows(properties, copy).Select(row => row.Key.Name + " " + row.Key.GetValue(row.Value)));
			// The typed rows are read back from the copy through the grid built for the unit,
			// which works because both are of one type; their invariant text must match what was
			// typed, "True" included.
			Assert.Equal(typed, typed.Select(text => text.Split('=')[0]).Select(name => name + "=" + grid[name].Converter.ConvertToInvariantString(grid[name].GetValue(copy))));
		}

		[Theory]
		[InlineData(typeof(FilterSchriebler))]
		[InlineData(typeof(FilterVC))]
		[InlineData(typeof(OverflowTank))]
		[InlineData(typeof(SplitTank))]
		public void CopiedUnitKeepsItsReactionsInAListOfItsOwn(Type type)
		{
			Element unit = (Element)Activator.CreateInstance(type, true);
			// The unit's ReactionList property holds a ReactionExtList, which in turn holds the
			// list of reactions; this unit is cloned without ever going on a page.
			PropertyInfo reactions = type.GetProperty("ReactionList");
			((ReactionExtList)reactions.GetValue(unit, null)).ReactionList.Add(new Reaction { ReactionText = "C + O2 -> CO2" });
			// Copy and Paste clone the unit.
			ReactionExtList copied = (ReactionExtList)reactions.GetValue(unit.Clone(), null);
			// The copy's ReactionExtList must be another object, yet still hold the one reaction
			// added.
			Assert.NotSame(reactions.GetValue(unit, null), copied);
			Assert.Equal("C + O2 -> CO2", Assert.Single(copied.ReactionList).ReactionText);
		}

		[Fact]
		public void ReopenedUnitsKeepTheirReactionsAndTheirDesignersFindThem()
		{
			Document document = new Document();
			Page page = document.AddPage();
			// Three units on one page: the pan and the tank get a reaction each, the drum none.
			FilterPan pan = new FilterPan();
			OverflowTank tank = new OverflowTank();
			FilterDrum drum = new FilterDrum();
			foreach (Element unit in new Element[] { pan, tank, drum })
			{
				PageFunctionality.AddElementToPage(page, unit);
			}
			pan.ReactionList.ReactionList.Add(new Reaction { ReactionText = "A + B -> C" });
			tank.ReactionList.ReactionList.Add(new Reaction { ReactionText = "C -> D + E" });
			// A designer joined to each unit that has a design point.
			foreach (Element unit in new Element[] { tank, drum })
			{
				// Each designer and its connector go on the page before gluing. Plug 0 is glued to
				// the designer's "Design" point and plug 1 to the unit's "Design Point", and Glue
				// must report success for both.
				UnitDesigner designer = new UnitDesigner();
				DesignConnector connector = new DesignConnector();
				PageFunctionality.AddElementToPage(page, designer);
				PageFunctionality.AddElementToPage(page, connector);
				Assert.True(designer.Glue(connector.PlugPoints[0], designer.ConnectionPoints["Design"]));
				Assert.True(unit.Glue(connector.PlugPoints[1], unit.ConnectionPoints["Design Point"]));
			}

			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				Page again = Document.Open(file).Pages[0];
				Assert.Equal(new[] { "A + B -> C" }, again.Elements.OfType<FilterPan>().Single().ReactionList.ReactionList.Cast<Reaction>().Select(r => r.ReactionText));
				// As File > Open shows the drawing, each designer finds the unit it is joined to.
				foreach (UnitDesigner designer in again.Elements.OfType<UnitDesigner>())
				{
					designer.GetConnectedDesignPoints();
				}
				// The tank's designer is picked by its DesignPointType and must be the only one
				// with "OverflowTank"; its DesignVariable must carry the tank's reaction.
				UnitDesigner tankDesigner = again.Elements.OfType<UnitDesigner>().Single(d => d.DesignPointType == "OverflowTank");
				Assert.Equal(new[] { "C -> D + E" }, tankDesigner.DesignVariable.ReactionList.ReactionList.Cast<Reaction>().Select(r => r.ReactionText));
			}
			finally
			{
				// Runs even when an assertion above fails, so the temporary file never stays
				// behind.
				File.Delete(file);
			}
		}

		[Fact]
		public void PastedUnitsHaveTheirTagWhereTheOriginalHasIt()
		{
			Page page = new Document().AddPage();
			foreach (Type type in new[] { typeof(FilterBelt), typeof(FilterCrossFlow), typeof(FilterDrum), typeof(FilterPan), typeof(FilterPolishing), typeof(FilterSchriebler), typeof(FilterVC), typeof(FilterVariableChamber), typeof(FlashDrum), typeof(MixerSettler), typeof(OverflowTank), typeof(PipeReactor), typeof(Thermocompressor), typeof(PumpDrum), typeof(Pond), typeof(Conveyor), typeof(AutoclaveMiddle), typeof(PumpSlurry),
				typeof(CentrifugeTricanter), typeof(CondensatePot), typeof(Tank), typeof(JawCrusher), typeof(RodMill), typeof(SAGMill), typeof(BallMill), typeof(BallMillTrommel), typeof(HighPressureGrindingRoll),
				typeof(CoolingTower), typeof(CoolingTowerSlurry), typeof(CrystallizerFC), typeof(DosingPump), typeof(DrierRotary), typeof(Dryer), typeof(Electrowinning), typeof(Evaporator), typeof(EvaporatorCalandria), typeof(EvaporatorFallingFilm), typeof(CondensorSurface), typeof(SplitterBox), typeof(PumpStandby), typeof(StreamFlagFeed) })
			{
				// Every listed type is made with its public parameterless constructor, and all of
				// them share one page.
				Element unit = (Element)Activator.CreateInstance(type);
				PageFunctionality.AddElementToPage(page, unit);
				// The tag's control point is told apart by its yellow fill, and each unit must
				// have exactly one.
				ControlPoint tagPoint = unit.ControlPoints.Cast<ControlPoint>().Single(p => p.FillColor == Color.Yellow);
				// The tag is dragged 5 mm down and to the right, then the unit is copied and pasted
				// (the clipboard pastes a copy of its copy).
				unit.MoveElementPointCallback(tagPoint, new IxdaLio.CycadDOM.Geometry2D.Size2D(5, 5, MeasurementUnitType.Millimeter));
				Element pasted = (Element)((Element)unit.Clone()).Clone();
				PageFunctionality.AddElementToPage(page, pasted);
				Func<Element, SizeF> tag = element =>
				{
					PointF at = element.ControlPoints.Cast<ControlPoint>().Single(p => p.FillColor == Color.Yellow).Location.ToPointF(MeasurementUnitType.Millimeter);
					PointF centre = element.Bounds.Center.ToPointF(MeasurementUnitType.Millimeter);
					// The tag's place is taken as its offset from the centre of the bounds in
					// millimetres, rounded to hundredths so that float noise does not fail the
					// comparison.
					return new SizeF((float)Math.Round(at.X - centre.X, 2), (float)Math.Round(at.Y - centre.Y, 2));
				};
				Assert.True(tag(unit) == tag(pasted), type.Name + ": the tag sits at " + tag(unit) + " from the unit, at " + tag(pasted) + " from the pasted one");
			}
		}

		[Fact]
		public void PastedDesignBlockKeepsItsDesignVariable()
		{
			Page page = new Document().AddPage();
			DesignBlock block = new DesignBlock();
			PageFunctionality.AddElementToPage(page, block);
			// The variable is set once the block is on a page; the pasted block is a copy of a
			// copy and is put on the page before the check.
			block.DesignVariable.Variable = "Evaporation Rate";
			DesignBlock pasted = (DesignBlock)((Element)block.Clone()).Clone();
			PageFunctionality.AddElementToPage(page, pasted);
			Assert.Equal("Evaporation Rate", pasted.DesignVariable.Variable);
		}

		[Fact]
		public void CopiedStreamCloneResetLeavesTheOriginalsFlows()
		{
			ProcessStreamClone stream = new ProcessStreamClone();
			stream.MBStream.FlowList.Add(new Flow(12.5, "H2O", "Liquid", "t/hr", "H2O", "Water", ""));
			((ProcessStreamClone)stream.Clone()).ResetFlow();
			// Resetting the copy's flows must leave the original's first flow at 12.5.
			Assert.Equal(12.5, ((Flow)stream.MBStream.FlowList[0]).Flowrate);
		}

		[Fact]
		public void StreamTagHiddenStaysHiddenInItsTagRow()
		{
			ProcessStream stream = new ProcessStream();
			// Setting DisplayTag on the stream must pass on to its tag row.
			stream.DisplayTag = false;
			// The tag row is what the grid shows, the file keeps and the stream reads back.
			Assert.False(stream.ProcessStreamTagAndPosition.DisplayTag);
			Assert.False(stream.DisplayTag);
		}

		[Fact]
		public void UnitKeepsItsDataPointThroughSaveAndReopen()
		{
			Document document = new Document();
			Conveyor conveyor = new Conveyor();
			PageFunctionality.AddElementToPage(document.AddPage(), conveyor);
			// The data point's name is set after the conveyor is on the page and must come back
			// from the saved file.
			conveyor.Datapoint.Name = "Belt speed";

			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				// The conveyor is the only element, so it is the first element of the reopened
				// page.
				Conveyor again = (Conveyor)Document.Open(file).Pages[0].Elements[0];
				Assert.NotNull(again.Datapoint);
				Assert.Equal("Belt speed", again.Datapoint.Name);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void BlackBoxKeepsItsValuesThroughSaveAndReopen()
		{
			Document document = new Document();
			// Both values are set through the initializer before the box goes on the page.
			BlackBox box = new BlackBox { UndoableProperty = "feed bin", ProcessUnitID = 7 };
			PageFunctionality.AddElementToPage(document.AddPage(), box);

			// The box is read back as the only element of the document that Flowsheet.Reopen
			// returns.
			BlackBox again = (BlackBox)CycadProcess.Tests.Library.Flowsheet.Reopen(document).Pages[0].Elements[0];
			Assert.Equal("feed bin", again.UndoableProperty);
			Assert.Equal(7, again.ProcessUnitID);
		}

		[Fact]
		public void AbsorptionColumnGroupedAndUngroupedKeepsItsSeparations()
		{
			AbsorptionColumn column = new AbsorptionColumn();
			// The two components are added before the column goes on the page.
			foreach (string formula in new[] { "H2O", "SO2" })
			{
				ProcessComponent component = new ProcessComponent();
				component.ChemicalFormulaName = formula;
				column.ComponentsList.Add(component);
			}
			Page page = new Document().AddPage();
			Element[] units = { column, new Tank() };
			foreach (Element unit in units)
				PageFunctionality.AddElementToPage(page, unit);
			// Two components give two separations once the column is on the page.
			Assert.Equal(2, column.SeparationsList.Count);
			// Grouped and ungrouped, the column comes onto the page again.
			ElementFunctionality.UngroupElement(ElementFunctionality.GroupElements(new SimpleElementCollection(units)));
			// After ungrouping, the column must still have two separations, neither cleared nor
			// doubled.
			Assert.Equal(2, column.SeparationsList.Count);
		}

		[Theory]
		[InlineData(typeof(Condensor))]
		[InlineData(typeof(PumpSump))]
		public void UnitKeepsItsHeatLossThroughSaveAndReopen(Type type)
		{
			Document document = new Document();
			Element unit = (Element)Activator.CreateInstance(type);
			PageFunctionality.AddElementToPage(document.AddPage(), unit);
			// HeatLoss is read by reflection because the unit is held only as Element; the row's
			// EnergyRate is a string.
			Func<Element, EnergyRateAndUnit> heatLoss = element => ((EnergyLoss)type.GetProperty("HeatLoss").GetValue(element, null)).HeatLoss;
			heatLoss(unit).EnergyRate = "12.5";

			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				// The first element of the reopened document must carry the same rate text.
				Assert.Equal("12.5", heatLoss(Document.Open(file).Pages[0].Elements[0]).EnergyRate);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Theory]
		[InlineData(typeof(SpiralConcentrator))]
		[InlineData(typeof(Condensor))]
		[InlineData(typeof(FilterVariableChamber))]
		public void UnitKeepsItsMaterialsOfConstructionThroughSaveAndReopen(Type type)
		{
			Document document = new Document();
			Element unit = (Element)Activator.CreateInstance(type);
			PageFunctionality.AddElementToPage(document.AddPage(), unit);
			PropertyInfo materials = type.GetProperty("MaterialsOfConstruction");
			// The material is set by reflection because the unit is held only as Element.
			materials.SetValue(unit, eVesselMaterialsOfConstruction.RubberLinedMildSteel, null);

			// The material must come back both through Reopen and through a clone.
			Assert.Equal(eVesselMaterialsOfConstruction.RubberLinedMildSteel, materials.GetValue(CycadProcess.Tests.Library.Flowsheet.Reopen(document).Pages[0].Elements[0], null));
			// A copy has the materials too.
			Assert.Equal(eVesselMaterialsOfConstruction.RubberLinedMildSteel, materials.GetValue(unit.Clone(), null));
		}

		/// <summary>
		/// Sets the unit's heat transfer equipment: in its HeatTransfer row (as the grid does) and in
		/// its own property, where it has them.
		/// </summary>
		private static void Equip(Element unit, eHeatTransferEquipment equipment)
		{
			PropertyInfo row = unit.GetType().GetProperty("HeatTransfer");
			// Either property may be missing; a type that has only one of them gets just that one
			// set.
			if (row != null)
				((HeatTransfer)row.GetValue(unit, null)).HeatTransferEquipment = equipment;
			PropertyInfo own = unit.GetType().GetProperty("HeatTransferEquipment");
			if (own != null)
				own.SetValue(unit, equipment, null);
		}

		[Theory]
		[InlineData(typeof(Autoclave))]
		[InlineData(typeof(AutoclaveFirst))]
		[InlineData(typeof(AutoclaveMiddle))]
		[InlineData(typeof(Evaporator))]
		[InlineData(typeof(PythonScriptUnit))]
		[InlineData(typeof(Tank))]
		[InlineData(typeof(TankMixer))]
		[InlineData(typeof(TankReactor))]
		public void ResizedUnitWithCoilsKeepsItsSizeAndOnePairOfHeatTransferPointsReopenedPastedAndUngrouped(Type type)
		{
			Document document = new Document();
			// Custom2DElement gives access to Size.
			Custom2DElement unit = (Custom2DElement)Activator.CreateInstance(type);
			// Coils are set before the unit goes on the page, and the 3 x 4 inch size after it.
			Equip(unit, eHeatTransferEquipment.Coils);
			PageFunctionality.AddElementToPage(document.AddPage(), unit);
			unit.Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(3, 4, MeasurementUnitType.Inches);
			// Drawn (a script unit: added), the coils put their inlet and outlet among the unit's points.
			CycadProcess.Tests.Library.Flowsheet.Ink(document.Pages[0]);
			Page page = CycadProcess.Tests.Library.Flowsheet.Reopen(document).Pages[0];
			Custom2DElement again = (Custom2DElement)page.Elements[0];
			CycadProcess.Tests.Library.Flowsheet.Ink(page);
			// Once the reopened page is drawn, exactly one pair of heat transfer points must be
			// present.
			Assert.Equal(2, again.ConnectionPoints.OfType<HeatTransferPoint>().Count());
			// Without heat transfer equipment the reopened unit's points go at the next redraws (a
			// script unit moves its points only when it is added).
			if (!(again is PythonScriptUnit))
			{
				Equip(again, eHeatTransferEquipment.None);
				CycadProcess.Tests.Library.Flowsheet.Ink(page);
				CycadProcess.Tests.Library.Flowsheet.Ink(page);
				Assert.Empty(again.ConnectionPoints.OfType<HeatTransferPoint>());
				// Coils go back on, so the paste and the ungrouping below start from a unit that
				// has equipment.
				Equip(again, eHeatTransferEquipment.Coils);
			}

			// The paste is a clone of the reopened unit, put on the same page and drawn.
			Custom2DElement pasted = (Custom2DElement)again.Clone();
			PageFunctionality.AddElementToPage(page, pasted);
			CycadProcess.Tests.Library.Flowsheet.Ink(page);
			// Grouped and ungrouped, the reopened unit comes onto the page again.
			ElementFunctionality.UngroupElement(ElementFunctionality.GroupElements(new SimpleElementCollection(new Element[] { again, pasted })));
			CycadProcess.Tests.Library.Flowsheet.Ink(page);
			// The reopened unit and the pasted one must both still be 3 x 4 inches.
			Assert.Equal(new[] { 3.0, 4.0, 3.0, 4.0 }, new[] { again.Size.Width.Inch, again.Size.Height.Inch, pasted.Size.Width.Inch, pasted.Size.Height.Inch });
			// Ungrouping puts the unit on the page again, yet it must still have one pair of
			// points, not two.
			Assert.Equal(2, again.ConnectionPoints.OfType<HeatTransferPoint>().Count());
		}

		[Fact]
		public void PercentageKeepsItsUnitThroughSaveAndReopen()
		{
			Document document = new Document();
			SpiralConcentrator spiral = new SpiralConcentrator();
			PageFunctionality.AddElementToPage(document.AddPage(), spiral);
			// The unit of MassPull is set after the spiral is on the page, and "mass %" must come
			// back unchanged.
			spiral.MassPull.Unit = "mass %";

			Assert.Equal("mass %", ((SpiralConcentrator)CycadProcess.Tests.Library.Flowsheet.Reopen(document).Pages[0].Elements[0]).MassPull.Unit);
		}
	}
}
