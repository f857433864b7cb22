/*
 * Runs each symbol of the PFD library through the program's own path: it is created, put on a
 * page, sized, tagged through the type converter, drawn with the GDI+ engine, saved and reopened,
 * and cloned. SymbolTypes finds the symbols by reflection, so a newly attributed symbol class
 * joins the theory without being listed. Place, PointNames, DrawnPixels and Reopen are shared by
 * the tests, and Get and Set reach unit-specific properties by name. The facts then check that
 * agitator, screen and flotation-cell values survive a reopen or a clone, and that a clone's
 * nested objects are not those of the original.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using CycadProcessPFDLibrary;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using Xunit;

namespace CycadProcess.Tests.PFD
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// The symbols of the PFD library as the program uses them: placed on a page, tagged through
	/// the property grid's converter, drawn through the GDI+ engine, saved, reopened and copied.
	/// </summary>
	public class PfdSymbolTests
	{
		/// <summary>
		/// Yields one row per type in the library assembly that carries CustomElementTypeAttribute
		/// directly (inherit is false), sorted by name so the cases keep a fixed order; the row
		/// holds only the name, which Place resolves again.
		/// </summary>
		public static IEnumerable<object[]> SymbolTypes()
		{
			return typeof(PFDLibBase).Assembly.GetTypes()
				.Where(t => t.GetCustomAttributes(typeof(CustomElementTypeAttribute), false).Length > 0)
				.OrderBy(t => t.Name)
				.Select(t => new object[] { t.Name });
		}

		private static PFDLibTagBase Place(string typeName, Page page)
		{
			// Single throws when no type, or more than one type, in the assembly has this name, so
			// symbol names must be unique across namespaces.
			Type type = typeof(PFDLibBase).Assembly.GetTypes().Single(t => t.Name == typeName);
			// The true argument lets a symbol with only a non-public parameterless constructor be
			// built; the cast throws InvalidCastException for any attributed type that does not
			// derive from PFDLibTagBase.
			PFDLibTagBase symbol = (PFDLibTagBase)Activator.CreateInstance(type, true);
			PageFunctionality.AddElementToPage(page, symbol);
			// Some symbols come at their real size (a flotation cell is a metre wide); on the page
			// they are drawn 30 mm square.
			symbol.Size = new Size2D(new MeasurementUnit(30, MeasurementUnitType.Millimeter), new MeasurementUnit(30, MeasurementUnitType.Millimeter));
			// With the 30 mm size above, this puts the symbol's box from 60 mm to 90 mm on both
			// axes.
			symbol.Location = new Point2D(new MeasurementUnit(60, MeasurementUnitType.Millimeter), new MeasurementUnit(60, MeasurementUnitType.Millimeter));
			return symbol;
		}

		private static string[] PointNames(Element element)
		{
			// Sorting makes the before and after arrays comparable whatever order the points come
			// in; duplicate names are kept.
			return element.ConnectionPoints.Cast<ConnectionPoint>().Select(p => p.Name).OrderBy(n => n).ToArray();
		}

		/// <summary>
		/// Counts the pixels that are not white after the page's contents are drawn onto a 600 by
		/// 450 bitmap cleared to white; zero means nothing visible reached the bitmap.
		/// </summary>
		private static int DrawnPixels(Page page)
		{
			using (Bitmap bitmap = new Bitmap(600, 450))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Millimeter))
				{
					g.Clear(Color.White);
					// Maps the whole page, in millimetres, onto the bitmap, so the symbol at 60 mm
					// must land inside it.
					engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(MeasurementUnitType.Millimeter);
					page.DrawContents(engine);
				}
				// Counting starts only after the engine and graphics are disposed, and reads all
				// 270,000 pixels one by one.
				int drawn = 0;
				for (int x = 0; x < bitmap.Width; x++)
					for (int y = 0; y < bitmap.Height; y++)
						if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
							drawn++;
				return drawn;
			}
		}

		[Theory]
		[MemberData(nameof(SymbolTypes))]
		public void SymbolIsPlacedTaggedDrawnSavedReopenedAndCloned(string typeName)
		{
			Document document = new Document();
			PFDLibTagBase symbol = Place(typeName, document.AddPage());
			// The same text a user types into the grid: "T-101, TopCenter" becomes tag T-101 at
			// position TopCenter.
			symbol.EquipmentTagAndPosition = (EquipmentTagAndPosition)TypeDescriptor.GetConverter(typeof(EquipmentTagAndPosition)).ConvertFromInvariantString("T-101, TopCenter");
			symbol.DirectionLR = eDirectionLR.RightToLeft;
			symbol.Text = "Feed";

			// Drawing must come first: the tag checks below read the tag box that this drawing
			// laid out.
			Assert.True(DrawnPixels(symbol.Page) > 0);
			// The outline and the tag's border are drawn at most 3 pt wide.
			Assert.InRange(symbol.Style.OutlineProperties.Weight.Weight.ConvertTo(MeasurementUnitType.Point).Value, 0, 3);
			Assert.InRange(symbol.EquipmentTagAndPosition.LineWeight.ConvertTo(MeasurementUnitType.Point).Value, 0, 3);
			// The tag box of the last drawing stands above the symbol.
			Assert.Equal("T-101", symbol.TagRectangle.Text);
			// With TopCenter, the tag's bottom edge may not pass the symbol's top edge.
			Assert.True(symbol.TagRectangle.BoundingRectangle.Bottom <= symbol.BoundingRectangle.Top);
			// The area a repaint of the symbol covers takes the tag in.
			Assert.True(MeasurementUnit.ConvertValue(symbol.GetRenderArea(null).Top - symbol.TagRectangle.BoundingRectangle.Top, MeasurementUnitType.Millimeter) < 0.001);

			// The stream is rewound to 0 before Open; without that, reading starts at its end.
			MemoryStream file = new MemoryStream();
			document.Save(file);
			file.Position = 0;
			Document reopened = Document.Open(file);
			// Assert.Single fails unless the reopened page holds exactly one element, the symbol.
			PFDLibTagBase again = (PFDLibTagBase)Assert.Single(reopened.Pages[0].Elements.Cast<Element>());
			Assert.IsType(symbol.GetType(), again);
			// Equal rectangles show that both the 30 mm size and the 60 mm location survived the
			// file.
			Assert.Equal(symbol.BoundingRectangle, again.BoundingRectangle);
			Assert.Equal("T-101", again.EquipmentTag);
			Assert.Equal(eEquipmentTagPosition.TopCenter, again.Position);
			Assert.Equal(eDirectionLR.RightToLeft, again.DirectionLR);
			Assert.Equal(PointNames(symbol), PointNames(again));

			// The clone is checked for type, box, direction and text, then edited to show it does
			// not share its tag with the original.
			PFDLibTagBase copy = (PFDLibTagBase)symbol.Clone();
			Assert.IsType(symbol.GetType(), copy);
			Assert.Equal(symbol.BoundingRectangle, copy.BoundingRectangle);
			Assert.Equal(eDirectionLR.RightToLeft, copy.DirectionLR);
			Assert.Equal("Feed", copy.Text);
			copy.EquipmentTag = "T-102";
			Assert.Equal("T-101", symbol.EquipmentTag);
		}

		/// <summary>
		/// The same save, rewind and open round trip as the theory, returning the reopened
		/// document.
		/// </summary>
		private static Document Reopen(Document document)
		{
			MemoryStream file = new MemoryStream();
			document.Save(file);
			file.Position = 0;
			return Document.Open(file);
		}

		[Fact]
		public void TagTextGivesTagAndPositionAndRejectsTextWithoutComma()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(EquipmentTagAndPosition));
			// Spaces around tag and position are trimmed: " P-101 , TopRight" gives tag P-101 at
			// TopRight.
			EquipmentTagAndPosition tag = (EquipmentTagAndPosition)converter.ConvertFromInvariantString(" P-101 , TopRight");
			// An unknown position name does not throw; it falls back to BottomCenter.
			EquipmentTagAndPosition unknown = (EquipmentTagAndPosition)converter.ConvertFromInvariantString("P-102, Sideways");

			Assert.Equal("P-101", tag.EquipmentTag);
			Assert.Equal(eEquipmentTagPosition.TopRight, tag.Position);
			// Converting back writes the tag, a comma, one space and the position name.
			Assert.Equal("P-101, TopRight", converter.ConvertToInvariantString(tag));
			Assert.Equal(eEquipmentTagPosition.BottomCenter, unknown.Position);
			// Text without a comma has no position part and throws ArgumentException.
			Assert.Throws<ArgumentException>(() => converter.ConvertFromInvariantString("P-103"));

			// Only the first comma splits: "Feed pump, Centrifugal, lined" gives description "Feed
			// pump" and type "Centrifugal, lined".
			EquipmentDescriptionAndType description = (EquipmentDescriptionAndType)TypeDescriptor.GetConverter(typeof(EquipmentDescriptionAndType)).ConvertFromInvariantString("Feed pump, Centrifugal, lined");
			Assert.Equal("Feed pump", description.EquipmentDescription);
			Assert.Equal("Centrifugal, lined", description.EquipmentType);
		}

		/// <summary>
		/// GetProperty returns null for a name the type lacks, so a misspelled property ends in
		/// NullReferenceException here or in Set.
		/// </summary>
		private static object Get(object unit, string property)
		{
			return unit.GetType().GetProperty(property).GetValue(unit, null);
		}

		private static void Set(object unit, string property, object value)
		{
			unit.GetType().GetProperty(property).SetValue(unit, value, null);
		}

		[Theory]
		[InlineData("PressureVesselAgitated")]
		[InlineData("TankOverflow")]
		public void AgitatorKeepsItsTypeAndTagAndACopyHasItsOwn(string typeName)
		{
			Document document = new Document();
			PFDLibTagBase unit = Place(typeName, document.AddPage());
			// Only TankOverflow has NumberOfOutputPoints, so that property is set and checked just
			// for it.
			bool overflow = typeName == "TankOverflow";
			Set(unit, "AgitatorType", DorvoTec.eAgitatorType.PitchBladeTurbine);
			Set(unit, "AgitatorTagAndPosition", TypeDescriptor.GetConverter(typeof(EquipmentTagAndPosition)).ConvertFromInvariantString("AG-1, BottomLeft"));
			if (overflow)
				Set(unit, "NumberOfOutputPoints", 3);
			// The unit is drawn with its agitator settings before it is saved.
			Assert.True(DrawnPixels(unit.Page) > 0);

			Element again = Reopen(document).Pages[0].Elements.Cast<Element>().Single();
			EquipmentTagAndPosition tag = (EquipmentTagAndPosition)Get(again, "AgitatorTagAndPosition");
			Assert.Equal(DorvoTec.eAgitatorType.PitchBladeTurbine, Get(again, "AgitatorType"));
			Assert.Equal("AG-1", tag.EquipmentTag);
			Assert.Equal(eEquipmentTagPosition.BottomLeft, tag.Position);
			if (overflow)
				Assert.Equal(3, Get(again, "NumberOfOutputPoints"));

			// Changing the copy's agitator type must leave the original's PitchBladeTurbine in
			// place.
			object copy = unit.Clone();
			Set(copy, "AgitatorType", DorvoTec.eAgitatorType.Pneumatic);
			Assert.Equal(DorvoTec.eAgitatorType.PitchBladeTurbine, Get(unit, "AgitatorType"));
		}

		[Fact]
		public void CopiedDoubleDeckScreenKeepsItsDeckValuesAndHasItsOwnCurves()
		{
			Document document = new Document();
			PFDLibTagBase screen = Place("ScreenDoubleDeck", document.AddPage());
			((DorvoTec.ValueAndPercentage)Get(screen, "FractionToTopDeck")).Percentage = "30";
			// A fresh curve's first parameter reads "100.0"; after the copy's curve is set to
			// "50", this one must still read "100.0", so the clone holds its own curves.
			DorvoTec.PartitionCurve curve = new DorvoTec.PartitionCurve();
			curve.Component = "SiO2";
			Set(screen, "PartitionCurves", new System.Collections.ArrayList { curve });

			object copy = screen.Clone();
			Assert.Equal("30", ((DorvoTec.ValueAndPercentage)Get(copy, "FractionToTopDeck")).Percentage);
			((DorvoTec.PartitionCurve)((System.Collections.ArrayList)Get(copy, "PartitionCurves"))[0]).PartitionCurveParameter1 = "50";
			Assert.Equal("100.0", curve.PartitionCurveParameter1);
		}

		[Fact]
		public void CopiedFlotationCellKeepsItsValuesAndRatesAndHasItsOwn()
		{
			// The cell is reached both as a symbol, for Get and Clone, and as IFlotationCell, for
			// its rates.
			PFDLibTagBase cell = Place("FlotationCell1", new Document().AddPage());
			DorvoTec.IFlotationCell flotation = (DorvoTec.IFlotationCell)cell;
			((DorvoTec.VolumeFlowAndUnit)Get(cell, "GassingRate")).VolumeFlow = "12";
			((DorvoTec.WaterInConcentrateCalculation)Get(cell, "WaterInConcentrate")).SolidsContent = "30";
			flotation.FlotationRates.SeparationList.Add(new DorvoTec.Separation("CuFeS2", "s", "Chalcopyrite", "0.95", "1.2"));

			// The copy must keep the gassing rate 12 and solids content 30, and editing its first
			// rate's second expression must leave the original's 1.2.
			object copy = cell.Clone();
			Assert.Equal("12", ((DorvoTec.VolumeFlowAndUnit)Get(copy, "GassingRate")).VolumeFlow);
			Assert.Equal("30", ((DorvoTec.WaterInConcentrateCalculation)Get(copy, "WaterInConcentrate")).SolidsContent);
			((DorvoTec.IFlotationCell)copy).FlotationRates.SeparationList[0].Expression2 = "2.5";
			Assert.Equal("1.2", flotation.FlotationRates.SeparationList[0].Expression2);
		}

		[Fact]
		public void FlotationCellWritesItsSeparationsAndRatesToItsParameterList()
		{
			Document document = new Document();
			PFDLibTagBase cell = Place("FlotationCell1", document.AddPage());
			((DorvoTec.ISeparator)cell).SeparationsList.Add(new DorvoTec.Separation("CuFeS2", "s", "Chalcopyrite", "0.9", ""));
			((DorvoTec.IFlotationCell)cell).FlotationRates.SeparationList.Add(new DorvoTec.Separation("CuFeS2", "s", "Chalcopyrite", "0.95", "1.2"));

			// The unit writes into a node the test supplies, appended as the document root so the
			// XPath queries below start from it.
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			System.Xml.XmlElement node = xml.CreateElement("ProcessUnit");
			xml.AppendChild(node);
			((PFDLibProcessUnitBase)cell).XmlProcessUnit(node, xml);

			System.Xml.XmlNode parameters = node.SelectSingleNode("ParameterList");
			// Entries are found by component name: the separation factor 0.9 under SeparationsList
			// and the rate 1.2 as Value2 under FlotationRateList.
			Assert.Equal("0.9", parameters.SelectSingleNode("SeparationsList/Parameter[Name='CuFeS2']/Value").InnerText);
			Assert.Equal("1.2", parameters.SelectSingleNode("FlotationRateList/FlotationRates/FlotationRatesList/Parameter[Name='CuFeS2']/Value2").InnerText);
			// Separations and rates go into one ParameterList, not one each.
			Assert.Single(node.SelectNodes("ParameterList"));
		}
	}
}
