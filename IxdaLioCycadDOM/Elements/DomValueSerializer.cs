/*
 * Writes the element model's plain values into a structured archive and reads them back in the
 * same order. Measurements, sizes and style values are split into primitive fields, while points
 * go to the archive's own point methods. A style value starts with an integer tag that tells the
 * reader its layout. Font, extended measurement and margins each have their own layout, and any
 * other value goes through the archive's generic object writer.
 */
namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// Writes and reads the values of the element model that are not objects of their own:
	/// measurements, points, sizes, rectangles, angles, fonts and the local values of style
	/// properties. Each reader reads exactly what its writer wrote.
	/// </summary>
	internal static class DomValueSerializer
	{
		#region Measurements and geometry

		public static void WriteMeasurementUnit(StructuredSerializationArchive archive, MeasurementUnit value)
		{
			// The number comes before its unit type, and ReadMeasurementUnit reads them in that
			// order.
			archive.Write(value.Value);
			archive.Write((int)value.UnitType);
		}

		public static MeasurementUnit ReadMeasurementUnit(StructuredDeserializationArchive archive)
		{
			double value = archive.ReadDouble();
			MeasurementUnitType unitType = (MeasurementUnitType)archive.ReadInt32();
			return new MeasurementUnit(value, unitType);
		}

		public static void WritePoint2D(StructuredSerializationArchive archive, Point2D point)
		{
			archive.WritePoint2D(point);
		}

		public static Point2D ReadPoint2D(StructuredDeserializationArchive archive)
		{
			return archive.ReadPoint2D();
		}

		public static void WriteSize2D(StructuredSerializationArchive archive, Size2D size)
		{
			// A size is two measurement units, width first, then height.
			WriteMeasurementUnit(archive, size.Width);
			WriteMeasurementUnit(archive, size.Height);
		}

		public static Size2D ReadSize2D(StructuredDeserializationArchive archive)
		{
			MeasurementUnit width = ReadMeasurementUnit(archive);
			MeasurementUnit height = ReadMeasurementUnit(archive);
			return new Size2D(width, height);
		}

		#endregion

		#region Style values

		/// <summary>
		/// Writes the local values of a style property set: their count, then name and value of
		/// each.
		/// </summary>
		public static void WriteBag(StructuredSerializationArchive archive, StylePropertyBag bag)
		{
			// The names are copied and sorted ordinally, so the same set of local values always
			// gets the same write order, whatever order the bag lists them in.
			ArrayList names = new ArrayList(bag.LocalNames);
			names.Sort(StringComparer.Ordinal);
			// The count is written first so that ReadBag knows how many name and value pairs to
			// read.
			archive.Write(names.Count);
			foreach (string name in names)
			{
				archive.Write(name);
				WriteStyleValue(archive, bag.GetLocal(name));
			}
		}

		/// <summary>
		/// Reads the local values written by <see cref="WriteBag"/> into the set.
		/// </summary>
		public static void ReadBag(StructuredDeserializationArchive archive, StylePropertyBag bag)
		{
			int count = archive.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = archive.ReadString();
				object value = ReadStyleValue(archive);
				bag.SetLocalFromArchive(name, value);
			}
		}

		private static void WriteStyleValue(StructuredSerializationArchive archive, object value)
		{
			Font font = value as Font;
			if (font != null)
			{
				// Tag 1 marks a font, stored as family name, size, style and unit. The reader
				// builds a new Font from these.
				archive.Write(1);
				archive.Write(font.FontFamily.Name);
				archive.Write((double)font.Size);
				archive.Write((int)font.Style);
				archive.Write((int)font.Unit);
			}
			else if (value is MeasurementUnitExtended)
			{
				archive.Write(2);
				WriteMeasurementUnitExtended(archive, (MeasurementUnitExtended)value);
			}
			else if (value is Margins2DExtended)
			{
				Margins2DExtended margins = (Margins2DExtended)value;
				// Tag 3 marks margins. The IsEmpty flag comes first, and the four sides follow
				// only when it is false.
				archive.Write(3);
				archive.Write(margins.IsEmpty);
				if (!margins.IsEmpty)
				{
					WriteMeasurementUnitExtended(archive, margins.Left);
					WriteMeasurementUnitExtended(archive, margins.Top);
					WriteMeasurementUnitExtended(archive, margins.Right);
					WriteMeasurementUnitExtended(archive, margins.Bottom);
				}
			}
			else
			{
				// Tag 0 hands every other value to the archive's generic object writer.
				archive.Write(0);
				archive.WriteObject(value);
			}
		}

		private static object ReadStyleValue(StructuredDeserializationArchive archive)
		{
			// The tag decides the layout. Any tag other than 1, 2 or 3 falls to the generic object
			// reader, as tag 0 is meant to.
			switch (archive.ReadInt32())
			{
				case 1:
					string family = archive.ReadString();
					// The size was written as a double and is narrowed back to the float that Font
					// takes.
					float size = (float)archive.ReadDouble();
					FontStyle style = (FontStyle)archive.ReadInt32();
					GraphicsUnit unit = (GraphicsUnit)archive.ReadInt32();
					return new Font(family, size, style, unit);
				case 2:
					return ReadMeasurementUnitExtended(archive);
				case 3:
					// True means the writer saw empty margins, so no sides follow in the archive.
					if (archive.ReadBoolean())
						return Margins2DExtended.Empty;
					MeasurementUnitExtended left = ReadMeasurementUnitExtended(archive);
					MeasurementUnitExtended top = ReadMeasurementUnitExtended(archive);
					MeasurementUnitExtended right = ReadMeasurementUnitExtended(archive);
					MeasurementUnitExtended bottom = ReadMeasurementUnitExtended(archive);
					return new Margins2DExtended(left, top, right, bottom);
				default:
					return archive.ReadObject();
			}
		}

		private static void WriteMeasurementUnitExtended(StructuredSerializationArchive archive, MeasurementUnitExtended value)
		{
			// The flag chooses the layout: a full measurement unit for an absolute value, or a
			// bare double for a relative one.
			archive.Write(value.IsAbsoluteValue);
			if (value.IsAbsoluteValue)
				WriteMeasurementUnit(archive, value.AbsoluteValue);
			else
				archive.Write((double)value.RelativeValue.Value);
		}

		private static MeasurementUnitExtended ReadMeasurementUnitExtended(StructuredDeserializationArchive archive)
		{
			if (archive.ReadBoolean())
				return new MeasurementUnitExtended(ReadMeasurementUnit(archive));
			// A relative value is read back as a percentage of the stored number.
			return new MeasurementUnitExtended(new UnitPercentage(archive.ReadDouble()));
		}

		#endregion
	}
}
