namespace IxdaLio.Serialization
{
	#region Using Directives

	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// Writing and reading of points through the structured archives.
	/// </summary>
	public static class ArchiveGeometryExtensions
	{
		/// <summary>
		/// Writes a point (read it back with ReadPoint2D).
		/// </summary>
		public static void WritePoint2D(this StructuredSerializationArchive archive, Point2D point)
		{
			archive.WriteObject(point);
		}

		/// <summary>
		/// Reads a point written by WritePoint2D.
		/// </summary>
		public static Point2D ReadPoint2D(this StructuredDeserializationArchive archive)
		{
			return (Point2D)archive.ReadObject();
		}
	}
}
