using System;
using System.IO;
using System.Linq;
using System.Text;
using IxdaLio;
using IxdaLio.Serialization;
using IxdaLio.Utility;
using Xunit;

namespace CycadProcess.Tests.Serialization
{
	public class SerializationStorageTests
	{
		private static XmlDocumentHeader NewHeader()
		{
			return new XmlDocumentHeader { FileType = "Flowsheet", DataSchema = DocumentDataSchema.BlockAllocation, SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0) };
		}

		/// <summary>Saves an object as the file "Document" of the root folder.</summary>
		private static void Save(DocumentStorage storage, object instance, ISerializationLastChance handler = null)
		{
			SerializationStorage serialization = new SerializationStorage(storage) { LastChanceHandler = handler };
			DocumentFile file = serialization.RootFolder.CreateFile("Document");
			serialization.SaveObject(file.Stream, instance);
			file.Close();
			storage.Flush();
		}

		private static object Load(DocumentStorage storage, ISerializationLastChance handler = null)
		{
			SerializationStorage serialization = new SerializationStorage(storage) { LastChanceHandler = handler };
			DocumentFile file = serialization.RootFolder.OpenFile("Document");
			object result = serialization.LoadObject(file.Stream);
			file.Close();
			return result;
		}

		private static object RoundTrip(object instance, ISerializationLastChance handler = null)
		{
			MemoryStream stream = new MemoryStream();
			Save(new DocumentStorage(stream, NewHeader(), true), instance, handler);
			return Load(new DocumentStorage(stream, new XmlDocumentHeader(), false), handler);
		}

		[Fact]
		public void SavedGraphReopensFromDiskEqualWithTheSharedObjectOnce()
		{
			Shared shared = new Shared("Feed tank", 3);
			Holder root = new Holder("Plant") { Amount = new Amount(80.5, "°C"), Shared = shared };
			root.Child = new Holder("Pump") { Amount = new Amount(2.5, "bar"), Shared = shared };
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cyc");
			try
			{
				using (DocumentStorage storage = new DocumentStorage(path, NewHeader(), true))
					Save(storage, root);

				XmlDocumentHeader header = new XmlDocumentHeader();
				Holder loaded;
				using (DocumentStorage storage = new DocumentStorage(path, header, false))
					loaded = (Holder)Load(storage);

				Assert.Equal("Flowsheet", header.FileType);
				Assert.Equal(root.ObjectId, loaded.ObjectId);
				Assert.Equal("Plant", loaded.Name);
				Assert.Equal(80.5, loaded.Amount.Value);
				Assert.Equal("°C", loaded.Amount.Unit);
				Assert.Equal("Pump", loaded.Child.Name);
				Assert.Equal("bar", loaded.Child.Amount.Unit);
				Assert.Null(loaded.Child.Child);
				Assert.Equal("Feed tank", loaded.Shared.Name);
				Assert.Equal(3, loaded.Shared.Count);
				Assert.Same(loaded.Shared, loaded.Child.Shared);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void FileWithAnotherHeaderIsRefused()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cyc");
			File.WriteAllBytes(path, Encoding.ASCII.GetBytes("<OtherFile Type=\"Flowsheet\"><DataSchema>BlockAllocation</DataSchema></OtherFile>\u001a\0"));
			try
			{
				Exception error = Assert.Throws<Exception>(() => new DocumentStorage(path, new XmlDocumentHeader(), false));
				Assert.Equal("Invalid XML header", error.Message);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Theory]
		[InlineData(7)]
		[InlineData((short)-3)]
		[InlineData(2.5)]
		[InlineData("text")]
		[InlineData(DayOfWeek.Friday)]
		[InlineData(null)]
		public void WriteObjectKeepsBasicValuesAndEnumerations(object value)
		{
			Holder loaded = (Holder)RoundTrip(new Holder("Plant") { Extra = value });

			Assert.Equal(value, loaded.Extra);
		}

		[Fact]
		public void DataNewerThanTheReaderIsRefused()
		{
			MemoryStream stream = new MemoryStream();
			new StructuredSerializationArchive(stream, null).WriteVersion(2, 0, 0, 5);
			stream.Position = 0;
			StructuredDeserializationArchive archive = new StructuredDeserializationArchive(stream, null);

			Exception error = Assert.Throws<Exception>(() => archive.ReadVersion(2, 0, 0, 4));
			Assert.Contains("2.0.0.5 newer than current version 2.0.0.4", error.Message);
		}

		[Fact]
		public void ObjectWithoutSerializationInterfaceNeedsTheLastChanceHandler()
		{
			Exception error = Assert.Throws<Exception>(() => RoundTrip(new Holder("Plant") { Extra = new Uri("http://localhost/") }));
			Assert.Contains("without a serialization interface", error.Message);
		}

		private class UriHandler : ISerializationLastChance
		{
			public void SaveObject(StructuredSerializationArchive archive, int serializationMethod, object instance)
			{
				archive.Write((byte)serializationMethod);
				archive.Write(instance.ToString());
			}

			public object LoadObject(StructuredDeserializationArchive archive, int serializationMethod)
			{
				Assert.Equal(serializationMethod, archive.ReadByte());
				return new Uri(archive.ReadString());
			}
		}

		[Fact]
		public void LastChanceHandlerReadsBackWhatItWrote()
		{
			Holder loaded = (Holder)RoundTrip(new Holder("Plant") { Extra = new Uri("http://localhost/a") }, new UriHandler());

			Assert.Equal(new Uri("http://localhost/a"), loaded.Extra);
		}

		private class NoArchiveConstructor : IInlineSerialization
		{
			public bool Deserializing { get; set; }
			public void Serialize(StructuredSerializationArchive archive) { }
			public void Deserialize(StructuredDeserializationArchive archive) { }
		}

		[Fact]
		public void InlineTypeWithoutArchiveConstructorCannotBeRead()
		{
			Exception error = Assert.Throws<Exception>(() => RoundTrip(new Holder("Plant") { Extra = new NoArchiveConstructor() }));
			Assert.Contains("missing the inline deserialization constructor", error.Message);
		}

		[Fact]
		public void ResavingIntoTheOpenedFileRewritesTheObjectsInPlace()
		{
			MemoryStream stream = new MemoryStream();
			Holder root = new Holder("Plant") { Amount = new Amount(1, "m"), Shared = new Shared("Tank", 1) };
			Save(new DocumentStorage(stream, NewHeader(), true), root);

			DocumentStorage storage = new DocumentStorage(stream, new XmlDocumentHeader(), false);
			SerializationStorage serialization = new SerializationStorage(storage);
			root.Name = new string('x', 5000);
			root.Shared.Count = 2;
			DocumentFile file = serialization.RootFolder.OpenFile("Document");
			serialization.SaveObject(file.Stream, root);
			file.Close();
			storage.Flush();

			Holder loaded = (Holder)Load(new DocumentStorage(stream, new XmlDocumentHeader(), false));
			Assert.Equal(root.Name, loaded.Name);
			Assert.Equal(2, loaded.Shared.Count);
		}

		[Fact]
		public void LargeFilesSpanBlocksAndRemovedFilesFreeThem()
		{
			MemoryStream stream = new MemoryStream();
			DocumentStorage storage = new DocumentStorage(stream, NewHeader(), true);
			byte[] data = new byte[100000];
			new Random(1).NextBytes(data);
			DocumentFile file = storage.GetRootFolder().CreateFolder("Objects").CreateFile("Big");
			file.Stream.Write(data, 0, data.Length);
			file.Close();
			storage.Close();
			long size = stream.Length;

			storage = new DocumentStorage(stream, new XmlDocumentHeader(), false);
			DocumentFolder folder = storage.GetRootFolder().OpenFolder("Objects");
			byte[] read = new byte[data.Length + 1];
			Assert.Equal(data.Length, folder.OpenFile("Big").Stream.Read(read, 0, read.Length));
			Assert.Equal(data, read.Take(data.Length));
			folder.RemoveFile("Big");
			folder.CreateFile("Again").Stream.Write(data, 0, data.Length);

			Assert.Equal(size, stream.Length);
		}
	}
}
