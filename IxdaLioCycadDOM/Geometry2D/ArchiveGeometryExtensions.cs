namespace IxdaLio.Serialization
{
	#region Using Directives

	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// Writing and reading of points through the structured archives, as plain numbers: the value
	/// and unit of X, then of Y.
	/// </summary>
	public static class ArchiveGeometryExtensions
	{
		/// <summary>
		/// Writes a point (read it back with ReadPoint2D).
		/// </summary>
		public static void WritePoint2D(this StructuredSerializationArchive archive, Point2D point)
		{
			archive.Write(point.X.Value);
			archive.Write((int)point.X.UnitType);
			archive.Write(point.Y.Value);
			archive.Write((int)point.Y.UnitType);
		}

		/// <summary>
		/// Reads a point written by WritePoint2D.
		/// </summary>
		public static Point2D ReadPoint2D(this StructuredDeserializationArchive archive)
		{
			MeasurementUnit x = new MeasurementUnit(archive.ReadDouble(), (MeasurementUnitType)archive.ReadInt32());
			MeasurementUnit y = new MeasurementUnit(archive.ReadDouble(), (MeasurementUnitType)archive.ReadInt32());
			return new Point2D(x, y);
		}
	}
}
