/*
 * Runs three heap-leach settings objects through three paths: the property grid's converters, a
 * save and load through the archive's serialization storage, and the XML parameter lists written
 * for the calculation. Edit copies a grid edit: it asks the object's own converter for its
 * expanded properties and passes a context that names the edited instance. RoundTrip writes one
 * object into an in-memory document file and reads it back from the same stream. The asserts also
 * pin down defaults, such as the temperature unit and the porosity of a fresh object.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using CycadProcessDynamicLibrary;
using DorvoTec;
using IxdaLio;
using IxdaLio.Serialization;
using IxdaLio.Utility;
using Xunit;

namespace CycadProcess.Tests.Dynamic
{
	/// <summary>
	/// The heap-leach settings (heap dimensions, bulk properties, daily weather): as the property
	/// grid shows and edits them, as the archive keeps them and as the XML export writes them.
	/// </summary>
	public class HeapLeachTests
	{
		/// <summary>The context the property grid hands a converter: the object being edited.</summary>
		private class GridContext : ITypeDescriptorContext
		{
			/// <summary>
			/// Only the instance and the property carry data here. Container and services are null
			/// and change notifications always go ahead, so a converter that asks for a service
			/// gets null.
			/// </summary>
			public GridContext(object instance, PropertyDescriptor property)
			{
				this.Instance = instance;
				this.PropertyDescriptor = property;
			}

			public object Instance { get; private set; }
			public PropertyDescriptor PropertyDescriptor { get; private set; }
			public IContainer Container { get { return null; } }
			public object GetService(Type serviceType) { return null; }
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
		}

		/// <summary>Types a text into a property of the expanded settings, as the grid does.</summary>
		private static void Edit(object settings, string name, string text)
		{
			// Properties are listed by the object's converter, as for an expandable value in the
			// grid. A name that isn't among them gives null, and the next lines then throw.
			PropertyDescriptor property = TypeDescriptor.GetConverter(settings).GetProperties(settings)[name];
			GridContext context = new GridContext(settings, property);
			// The invariant culture makes "0.35" or "6, m" parse the same on any machine, and
			// SetValue stores the result as the grid would.
			property.SetValue(settings, property.Converter.ConvertFrom(context, System.Globalization.CultureInfo.InvariantCulture, text));
		}

		private static T RoundTrip<T>(T settings)
		{
			// One MemoryStream is first written and then read again, so the reader sees exactly
			// what the writer flushed.
			MemoryStream stream = new MemoryStream();
			// The writer is given a full header with file type, schema and version. The reader
			// below is handed only an empty header.
			XmlDocumentHeader header = new XmlDocumentHeader { FileType = "Flowsheet", DataSchema = DocumentDataSchema.BlockAllocation, SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0) };
			DocumentStorage storage = new DocumentStorage(stream, header, true);
			SerializationStorage saving = new SerializationStorage(storage);
			DocumentFile file = saving.RootFolder.CreateFile("Document");
			saving.SaveObject(file.Stream, settings);
			file.Close();
			storage.Flush();

			SerializationStorage reading = new SerializationStorage(new DocumentStorage(stream, new XmlDocumentHeader(), false));
			DocumentFile again = reading.RootFolder.OpenFile("Document");
			// The loaded object is cast to T, so a load that yields another type fails here with
			// an InvalidCastException.
			T result = (T)reading.LoadObject(again.Stream);
			again.Close();
			return result;
		}

		[Fact]
		public void SettingsShowAsTheirLabelAndAreEditedThroughTheirProperties()
		{
			HeapDimensions dimensions = new HeapDimensions();
			HeapBulkProperties bulk = new HeapBulkProperties();
			DailyWeatherConditions weather = new DailyWeatherConditions();

			Assert.Equal("Heap Dimensions", TypeDescriptor.GetConverter(dimensions).ConvertToInvariantString(dimensions));
			Assert.Equal("Bulk Properties", TypeDescriptor.GetConverter(bulk).ConvertToInvariantString(bulk));
			Assert.Equal("Daily Weather Conditions", TypeDescriptor.GetConverter(weather).ConvertToInvariantString(weather));

			Edit(dimensions, "GridPointsX", "40");
			Edit(dimensions, "HeapHeight", "6, m");
			Edit(bulk, "Porosity", "0.35");
			Edit(weather, "Weather", "Protected");
			Edit(weather, "MaximumTemperature", "35, Kelvin");
			Edit(weather, "MinimumTemperature", "cold");

			Assert.Equal(40, dimensions.GridPointsX);
			Assert.Equal("6", dimensions.HeapHeight.Length);
			Assert.Equal(0.35, bulk.Porosity);
			Assert.Equal(eWeatherModel.Protected, weather.Weather);
			// "35, Kelvin" keeps its unit, and its number is stored as text with four decimals.
			Assert.Equal("35.0000", weather.MaximumTemperature.Temperature);
			Assert.Equal("Kelvin", weather.MaximumTemperature.Unit);
			// Text that is no number and has no unit gives zero in the default unit.
			Assert.Equal("0.0000", weather.MinimumTemperature.Temperature);
			Assert.Equal("Celcius", weather.MinimumTemperature.Unit);
		}

		[Fact]
		public void SettingsComeBackFromTheArchiveAsTheyWereSaved()
		{
			HeapDimensions dimensions = new HeapDimensions { GridPointsX = 40, GridPointsY = 3, GridPointsZ = 2 };
			dimensions.HeapHeight.Length = "6";
			dimensions.Volume.Volume = "1200";
			HeapBulkProperties bulk = new HeapBulkProperties { BacterialRetardation = 0.25, Porosity = 0.35, SolutionVolumeFraction = 0.08 };
			bulk.VerticalDiffusivity.Diffusivity = "1.5E-09";
			DailyWeatherConditions weather = new DailyWeatherConditions { Weather = eWeatherModel.Exposed };
			weather.MaximumTemperature.Temperature = "31";
			weather.SolarAttenuation.Fraction = "0.7";
			weather.SolarAttenuation.Unit = "mass fraction";

			HeapDimensions dimensionsAgain = RoundTrip(dimensions);
			HeapBulkProperties bulkAgain = RoundTrip(bulk);
			DailyWeatherConditions weatherAgain = RoundTrip(weather);

			// The three grid counts are compared as one array, so counts swapped between axes also
			// fail.
			Assert.Equal(new[] { 40, 3, 2 }, new[] { dimensionsAgain.GridPointsX, dimensionsAgain.GridPointsY, dimensionsAgain.GridPointsZ });
			Assert.Equal("6", dimensionsAgain.HeapHeight.Length);
			Assert.Equal("1200", dimensionsAgain.Volume.Volume);
			Assert.Equal(new[] { 0.25, 0.35, 0.08 }, new[] { bulkAgain.BacterialRetardation, bulkAgain.Porosity, bulkAgain.SolutionVolumeFraction });
			Assert.Equal("1.5E-09", bulkAgain.VerticalDiffusivity.Diffusivity);
			Assert.Equal(eWeatherModel.Exposed, weatherAgain.Weather);
			// "31" was assigned but "31.0000" comes back, so the temperature text is held with
			// four decimals.
			Assert.Equal("31.0000", weatherAgain.MaximumTemperature.Temperature);
			Assert.Equal("0.7", weatherAgain.SolarAttenuation.Fraction);
			Assert.Equal("mass fraction", weatherAgain.SolarAttenuation.Unit);
			// This temperature was never set, so its default of -60.0000 must survive the save and
			// load.
			Assert.Equal("-60.0000", weatherAgain.MinimumNightSkyTemperature.Temperature);
		}

		[Fact]
		public void SettingsWriteTheirParameterListsForTheCalculation()
		{
			HeapDimensions dimensions = new HeapDimensions { GridPointsX = 40 };
			dimensions.HeapHeight.Length = "6";
			HeapBulkProperties bulk = new HeapBulkProperties();
			DailyWeatherConditions weather = new DailyWeatherConditions();

			XmlDocument xml = new XmlDocument();
			XmlElement unit = xml.CreateElement("ProcessUnit");
			xml.AppendChild(unit);
			dimensions.XmlHeapDimensions(unit, xml);
			bulk.XmlheapBulkProperties(unit, xml);
			weather.XmlDailyWeatherConditions(unit, xml);

			// Each parameter is found by its Name child. The names must match as written, such as
			// 'Horzontal Diffusivity'.
			Assert.Equal("40", unit.SelectSingleNode("DimensionsParameterList/Parameter[Name='X Grid Number']/Value").InnerText);
			Assert.Equal("6", unit.SelectSingleNode("DimensionsParameterList/Parameter[Name='Height']/Value").InnerText);
			// Porosity was not set on this object, so 0.5 is the value a fresh object writes.
			Assert.Equal(0.5, double.Parse(unit.SelectSingleNode("BulkParameterList/Parameter[Name='Porosity']/Value").InnerText));
			Assert.NotNull(unit.SelectSingleNode("BulkParameterList/Parameter[Name='Horzontal Diffusivity']"));
			Assert.Equal("20.0000", unit.SelectSingleNode("DailyWeatherConditionsList/Parameter[Name='Maximum Temperature']/Value").InnerText);
			// A fresh weather object writes a maximum temperature of 20.0000 and the model
			// NoDailyWeatherConditions.
			Assert.Equal("NoDailyWeatherConditions", unit.SelectSingleNode("DailyWeatherConditionsList/Parameter[Name='Weather Model']/Value").InnerText);
		}
	}
}
