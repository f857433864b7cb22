using System;
using IxdaLio.Serialization;
using IxdaLio.Utility;

namespace CycadProcess.Tests.Serialization
{
	/// <summary>A value with a unit, written inline into its owner (as the *AndUnit types are).</summary>
	public class Amount : IInlineSerialization
	{
		public double Value;
		public string Unit;

		public Amount(double value, string unit) { Value = value; Unit = unit; }

		protected Amount(StructuredDeserializationArchive archive) { }

		public bool Deserializing { get; set; }

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2, 0, 0, 1);
			archive.Write(Value);
			archive.Write(Unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 1);
			Value = archive.ReadDouble();
			Unit = archive.ReadString();
		}
	}

	/// <summary>An object shared by several owners, written once by reference.</summary>
	public class Shared : IReferenceSerialization
	{
		public string Name;
		public int Count;

		public Shared(string name, int count) { ObjectId = Guid.NewGuid(); Name = name; Count = count; }

		private Shared(StructuredDeserializationArchive archive) { }

		public Guid ObjectId { get; private set; }

		public bool Deserializing { get; set; }

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(ObjectId);
			archive.Write(Name);
			archive.Write(Count);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			ObjectId = archive.ReadGuid();
			Name = archive.ReadString();
			Count = archive.ReadInt32();
		}
	}

	/// <summary>A structured object (as the elements are) holding an inline value, a shared object and a child.</summary>
	public class Holder : IStructuredSerialization
	{
		public string Name;
		public Amount Amount;
		public Shared Shared;
		public Holder Child;
		public object Extra;

		public Holder(string name) { ObjectId = Guid.NewGuid(); Name = name; }

		protected Holder(StructuredDeserializationArchive archive) { }

		public Guid ObjectId { get; private set; }

		public bool Deserializing { get; set; }

		public int PartsToLoad { get { return 1; } }

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 1);
			archive.Write(ObjectId);
			archive.Write(Name);
			archive.WriteObject(Amount);
			archive.WriteObject(Shared);
			archive.WriteObject(Child);
			archive.WriteObject(Extra);
		}

		public void Deserialize(StructuredDeserializationArchive archive, int parts)
		{
			int version = archive.ReadVersion(1, 0, 0, 1);
			ObjectId = archive.ReadGuid();
			Name = archive.ReadString();
			Amount = archive.ReadObject() as Amount;
			Shared = archive.ReadObject() as Shared;
			Child = archive.ReadObject() as Holder;
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
				Extra = archive.ReadObject();
		}
	}
}
