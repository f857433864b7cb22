namespace IxdaLio.Utility
{
	using System;
	using System.ComponentModel;

	using IxdaLio.Serialization;

	/// <summary>
	/// Structured Serialization interface. The object is written once per storage into a folder
	/// named by its ObjectId holding an "Info" file; its owners only write its ObjectId. To be read
	/// back, the class declares a constructor taking a StructuredDeserializationArchive.
	/// </summary>
	[
	Description("Structured Serialization interface.")
	]
	public interface IStructuredSerialization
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
		/// The parts that are always loaded with the requested ones.
		/// </summary>
		[
		Description("The parts that are always loaded with the requested ones.")
		]
		int PartsToLoad
		{
			get;
		}

		/// <summary>
		/// Reads the requested parts of the object from the archive.
		/// </summary>
		[
		Description("Reads the requested parts of the object from the archive.")
		]
		void Deserialize(StructuredDeserializationArchive archive, int parts);

		/// <summary>
		/// Writes the object to the archive.
		/// </summary>
		[
		Description("Writes the object to the archive.")
		]
		void Serialize(StructuredSerializationArchive archive);
	} // interface IStructuredSerialization
} // Namespace
