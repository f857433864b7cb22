namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// Writes and reads points and measurements that element classes keep in their own fields;
	/// each reader reads exactly what its writer wrote.
	/// </summary>
	public static class DomSerializationHelper
	{
		/// <summary>
		/// Writes a point.
		/// </summary>
		public static void WritePoint2D(StructuredSerializationArchive archive, Point2D point)
		{
			DomValueSerializer.WritePoint2D(archive, point);
		}

		/// <summary>
		/// Reads a point written by <see cref="WritePoint2D"/>.
		/// </summary>
		public static Point2D ReadPoint2D(StructuredDeserializationArchive archive)
		{
			return DomValueSerializer.ReadPoint2D(archive);
		}

		/// <summary>
		/// Writes a measurement.
		/// </summary>
		public static void WriteMeasurementUnit(StructuredSerializationArchive archive, MeasurementUnit value)
		{
			DomValueSerializer.WriteMeasurementUnit(archive, value);
		}

		/// <summary>
		/// Reads a measurement written by <see cref="WriteMeasurementUnit"/>.
		/// </summary>
		public static MeasurementUnit ReadMeasurementUnit(StructuredDeserializationArchive archive)
		{
			return DomValueSerializer.ReadMeasurementUnit(archive);
		}

		/// <summary>
		/// Writes a size.
		/// </summary>
		public static void WriteSize2D(StructuredSerializationArchive archive, Size2D size)
		{
			DomValueSerializer.WriteSize2D(archive, size);
		}

		/// <summary>
		/// Reads a size written by <see cref="WriteSize2D"/>.
		/// </summary>
		public static Size2D ReadSize2D(StructuredDeserializationArchive archive)
		{
			return DomValueSerializer.ReadSize2D(archive);
		}
	}
}
