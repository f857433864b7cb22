namespace IxdaLio.Serialization
{
	using System.ComponentModel;

	/// <summary>
	/// Inline Serialization interface. The object is written into the stream of its owner. To be
	/// read back, the class declares a constructor taking a StructuredDeserializationArchive (any
	/// visibility); the storage calls it and then Deserialize with the same archive.
	/// </summary>
	[
	Description("Inline Serialization interface.")
	]
	public interface IInlineSerialization
	{
		/// <summary>
		/// The flag set while the object is being deserialized.
		/// </summary>
		[
		Description("The flag set while the object is being deserialized.")
		]
		bool Deserializing
		{
			get;
			set;
		}

		/// <summary>
		/// Reads the object from the archive, in the order Serialize writes it.
		/// </summary>
		[
		Description("Reads the object from the archive, in the order Serialize writes it.")
		]
		void Deserialize(StructuredDeserializationArchive archive);

		/// <summary>
		/// Writes the object to the archive.
		/// </summary>
		[
		Description("Writes the object to the archive.")
		]
		void Serialize(StructuredSerializationArchive archive);
	} // interface IInlineSerialization
} // Namespace
