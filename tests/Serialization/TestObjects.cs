/*
 * Holder writes a version, its id, its name and one value of any kind to the structured archive,
 * and reads them back in that order. The Extra value is read only from archives newer than version
 * 1.0.0.0.
 */
using System;
using IxdaLio.Serialization;
using IxdaLio.Utility;

namespace CycadProcess.Tests.Serialization
{
	/// <summary>A structured object (as the elements are) holding a value of any kind.</summary>
	public class Holder : IStructuredSerialization
	{
		public string Name;
		public object Extra;

		public Holder(string name) { ObjectId = Guid.NewGuid(); Name = name; }

		/// <summary>
		/// Leaves ObjectId empty and Name unset; Deserialize fills them afterwards.
		/// </summary>
		protected Holder(StructuredDeserializationArchive archive) { }

		public Guid ObjectId { get; private set; }

		public bool Deserializing { get; set; }

		public int PartsToLoad { get { return 1; } }

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 1);
			archive.Write(ObjectId);
			archive.Write(Name);
			archive.WriteObject(Extra);
		}

		public void Deserialize(StructuredDeserializationArchive archive, int parts)
		{
			int version = archive.ReadVersion(1, 0, 0, 1);
			ObjectId = archive.ReadGuid();
			Name = archive.ReadString();
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
				Extra = archive.ReadObject();
		}
	}
}
