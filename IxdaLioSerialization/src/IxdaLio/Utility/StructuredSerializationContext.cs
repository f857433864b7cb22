namespace IxdaLio.Utility
{
	using System.ComponentModel;

	using IxdaLio.Serialization;

	/// <summary>
	/// Structured Serialization Context class. The context of a StructuredSerializationArchive.
	/// </summary>
	[
	Description("Structured Serialization Context class.")
	]
	public class StructuredSerializationContext : StructuredContext
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public StructuredSerializationContext(SerializationStorage storage, DocumentFile file, TypeHashDictionary typeDictionary, StringHashDictionary stringDictionary, SerializationMethod serializationMethod)
			: base(storage, file, typeDictionary, stringDictionary, serializationMethod)
		{
		}
	} // class StructuredSerializationContext
} // Namespace
