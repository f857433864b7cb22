namespace IxdaLio.Utility
{
	using System.ComponentModel;

	/// <summary>
	/// Serialization Method enumeration. Its value is the first byte of every object written
	/// through SerializationStorage.SaveObject or an archive's WriteObject.
	/// </summary>
	[
	Description("Serialization Method enumeration.")
	]
	public enum SerializationMethod : byte
	{
		/// <summary>
		/// A null object: nothing follows the method byte.
		/// </summary>
		NullObject = 0,

		/// <summary>
		/// A structured object: its GUID follows, its data is a folder named by the GUID with an "Info" file.
		/// </summary>
		Structured = 1,

		/// <summary>
		/// A reference object: its GUID follows, its data is a file named by the GUID.
		/// </summary>
		Reference = 2,

		/// <summary>
		/// An inline object: its type hash and its data follow in the same stream.
		/// </summary>
		Inline = 3,

		/// <summary>
		/// A basic value or enumeration written by WriteObject: a value type code and the value follow.
		/// </summary>
		Value = 4,

		/// <summary>
		/// An object written by the last-chance handler, which writes this byte itself.
		/// </summary>
		LastChance = 5
	} // enum SerializationMethod
} // Namespace
