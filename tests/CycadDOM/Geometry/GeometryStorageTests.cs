using System;
using System.IO;
using IxdaLio;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using IxdaLio.Utility;
using Xunit;

namespace CycadProcess.Tests.CycadDOM.Geometry
{
	public class GeometryStorageTests
	{
		/// <summary>Stores its shapes as the elements do: WritePoint2D for the point, WriteObject for the rest.</summary>
		private class Shapes : IStructuredSerialization
		{
			public Point2D Location;
			public Size2D Size;
			public Rectangle2D Bounds;
			public Angle Rotation;

			public Shapes() { ObjectId = Guid.NewGuid(); }

			protected Shapes(StructuredDeserializationArchive archive) { }

			public Guid ObjectId { get; private set; }

			public bool Deserializing { get; set; }

			public int PartsToLoad { get { return 1; } }

			public void Serialize(StructuredSerializationArchive archive)
			{
				archive.WriteVersion(1, 0, 0, 0);
				archive.Write(ObjectId);
				archive.WritePoint2D(Location);
				archive.WriteObject(Size);
				archive.WriteObject(Bounds);
				archive.WriteObject(Rotation);
			}

			public void Deserialize(StructuredDeserializationArchive archive, int parts)
			{
				archive.ReadVersion(1, 0, 0, 0);
				ObjectId = archive.ReadGuid();
				Location = archive.ReadPoint2D();
				Size = (Size2D)archive.ReadObject();
				Bounds = (Rectangle2D)archive.ReadObject();
				Rotation = (Angle)archive.ReadObject();
			}
		}

		[Fact]
		public void PointSizeAndRectangleSurviveSaveAndReopen()
		{
			Shapes saved = new Shapes
			{
				Location = new Point2D(new MeasurementUnit(1.25, MeasurementUnitType.Inch), new MeasurementUnit(-3, MeasurementUnitType.Millimeter)),
				Size = new Size2D(0.5, 0.75, MeasurementUnitType.Relative),
				Bounds = new Rectangle2D(new MeasurementUnit(2, MeasurementUnitType.Centimeter), new MeasurementUnit(4, MeasurementUnitType.Point), new MeasurementUnit(1, MeasurementUnitType.Inch), new MeasurementUnit(0.5, MeasurementUnitType.Meter)),
				Rotation = new Angle(0.5, AngleUnitType.Radian)
			};
			XmlDocumentHeader header = new XmlDocumentHeader { FileType = "Flowsheet", DataSchema = DocumentDataSchema.BlockAllocation, SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0) };
			MemoryStream stream = new MemoryStream();
			DocumentStorage storage = new DocumentStorage(stream, header, true);
			SerializationStorage writer = new SerializationStorage(storage);
			DocumentFile file = writer.RootFolder.CreateFile("Document");
			writer.SaveObject(file.Stream, saved);
			file.Close();
			storage.Flush();

			SerializationStorage reader = new SerializationStorage(new DocumentStorage(stream, new XmlDocumentHeader(), false));
			file = reader.RootFolder.OpenFile("Document");
			Shapes loaded = (Shapes)reader.LoadObject(file.Stream);
			file.Close();

			Assert.Equal(saved.Location, loaded.Location);
			Assert.Equal(MeasurementUnitType.Millimeter, loaded.Location.Y.UnitType);
			Assert.Equal(saved.Size, loaded.Size);
			Assert.Equal(MeasurementUnitType.Relative, loaded.Size.GetUnitType());
			Assert.Equal(saved.Bounds, loaded.Bounds);
			Assert.Equal(MeasurementUnitType.Meter, loaded.Bounds.Height.UnitType);
			Assert.Equal(AngleUnitType.Radian, loaded.Rotation.UnitType);
		}
	}
}
