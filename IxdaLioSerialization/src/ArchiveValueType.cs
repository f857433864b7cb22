namespace IxdaLio.Serialization
{
	using System.ComponentModel;

	/// <summary>
	/// Archive Value Type enumeration. The type code that follows SerializationMethod.Value when
	/// WriteObject writes a basic value or an enumeration (numbers as System.TypeCode has them).
	/// </summary>
	[
	Description("Archive Value Type enumeration.")
	]
	internal enum ArchiveValueType : byte
	{
		Boolean = 3,
		Byte = 6,
		Int16 = 7,
		Int32 = 9,
		Int64 = 11,
		Single = 13,
		Double = 14,
		DateTime = 16,
		String = 18,
		Guid = 32,
		Color = 33,

		/// <summary>
		/// An enumeration: the type hash of its type and its value as Int64 follow.
		/// </summary>
		Enum = 34
	} // enum ArchiveValueType
} // Namespace
