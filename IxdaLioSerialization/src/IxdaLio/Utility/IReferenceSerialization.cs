namespace IxdaLio.Utility
{
	using System;
	using System.ComponentModel;

	using IxdaLio.Serialization;

	/// <summary>
	/// Reference Serialization interface. The object is written once per storage into a file named
	/// by its ObjectId; its owners only write its ObjectId, so every owner reads back the same
	/// instance. To be read back, the class declares a constructor taking a
	/// StructuredDeserializationArchive.
	/// </summary>
	[
	Description("Reference Serialization interface.")
	]
	public interface IReferenceSerialization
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
		/// The unique ID of the object in the storage.
		/// </summary>
		[
		Description("The unique ID of the object in the storage.")
		]
		Guid ObjectId
		{
			get;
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
	} // interface IReferenceSerialization
} // Namespace
