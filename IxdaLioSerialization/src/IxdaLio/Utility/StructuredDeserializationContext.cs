namespace IxdaLio.Utility
{
	using System.ComponentModel;

	using IxdaLio.Serialization;

	/// <summary>
	/// Structured Deserialization Context class. The context of a StructuredDeserializationArchive.
	/// </summary>
	[
	Description("Structured Deserialization Context class.")
	]
	public class StructuredDeserializationContext : StructuredContext
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public StructuredDeserializationContext(SerializationStorage storage, DocumentFile file, TypeHashDictionary typeDictionary, StringHashDictionary stringDictionary, SerializationMethod serializationMethod)
			: base(storage, file, typeDictionary, stringDictionary, serializationMethod)
		{
		}
	} // class StructuredDeserializationContext
} // Namespace
