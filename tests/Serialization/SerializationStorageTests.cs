/*
 * Writes objects into a DocumentStorage held in a MemoryStream and reads them back from the same
 * stream. Save puts the object in a file named "Document" in the root folder, under a header, then
 * closes the file and flushes the store. Load reopens the stream with an empty header and the flag
 * false. The tests check value round trips, refusal of a foreign header or of newer data, the
 * errors for types that cannot be serialized, and that blocks freed by a removed file are used
 * again.
 */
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
			// Every new store in these tests is written with this header.
			return new XmlDocumentHeader { FileType = "Flowsheet", DataSchema = DocumentDataSchema.BlockAllocation, SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0) };
		}

		/// <summary>Saves an object as the file "Document" of the root folder.</summary>
		private static void Save(DocumentStorage storage, object instance)
		{
			SerializationStorage serialization = new SerializationStorage(storage);
			DocumentFile file = serialization.RootFolder.CreateFile("Document");
			serialization.SaveObject(file.Stream, instance);
			// The file is closed and the store flushed before the same stream is read again.
			file.Close();
			storage.Flush();
		}

		private static object Load(DocumentStorage storage)
		{
			SerializationStorage serialization = new SerializationStorage(storage);
			DocumentFile file = serialization.RootFolder.OpenFile("Document");
			object result = serialization.LoadObject(file.Stream);
			file.Close();
			return result;
		}

		private static object RoundTrip(object instance)
		{
			MemoryStream stream = new MemoryStream();
			Save(new DocumentStorage(stream, NewHeader(), true), instance);
			// The same stream is reopened, so the load sees exactly what Save wrote.
			return Load(new DocumentStorage(stream, new XmlDocumentHeader(), false));
		}

		[Fact]
		public void FileWithAnotherHeaderIsRefused()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cyc");
			File.WriteAllBytes(path, Encoding.ASCII.GetBytes("<OtherFile Type=\"Flowsheet\"><DataSchema>BlockAllocation</DataSchema></OtherFile>\u001a\0"));
			try
			{
				// The file's root element is not the one the storage expects, so opening it
				// throws.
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
		public void ScreenDeckKeepsTheUseOfTheSimulationFeedrateThroughSaveAndReopen()
		{
			Holder loaded = (Holder)RoundTrip(new Holder("Screen") { Extra = new DorvoTec.ScreenDeck { UseSimulationFeedrate = true } });

			Assert.True(((DorvoTec.ScreenDeck)loaded.Extra).UseSimulationFeedrate);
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
			// Uri has no serialization interface, and no handler is set up for it.
			Exception error = Assert.Throws<Exception>(() => RoundTrip(new Holder("Plant") { Extra = new Uri("http://localhost/") }));
			Assert.Contains("without a serialization interface", error.Message);
		}

		/// <summary>
		/// It has the inline interface but no constructor taking an archive, so it can be written
		/// but not read.
		/// </summary>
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
		public void LargeFilesSpanBlocksAndRemovedFilesFreeThem()
		{
			MemoryStream stream = new MemoryStream();
			DocumentStorage storage = new DocumentStorage(stream, NewHeader(), true);
			// 100000 seeded random bytes are more than one block holds and are the same on every
			// run.
			byte[] data = new byte[100000];
			new Random(1).NextBytes(data);
			DocumentFile file = storage.GetRootFolder().CreateFolder("Objects").CreateFile("Big");
			file.Stream.Write(data, 0, data.Length);
			file.Close();
			storage.Close();
			long size = stream.Length;

			storage = new DocumentStorage(stream, new XmlDocumentHeader(), false);
			DocumentFolder folder = storage.GetRootFolder().OpenFolder("Objects");
			// The buffer is one byte longer than the data, to show the read stops at the file's
			// end.
			byte[] read = new byte[data.Length + 1];
			Assert.Equal(data.Length, folder.OpenFile("Big").Stream.Read(read, 0, read.Length));
			Assert.Equal(data, read.Take(data.Length));
			folder.RemoveFile("Big");
			// The new file must fit in the blocks the removed one freed.
			folder.CreateFile("Again").Stream.Write(data, 0, data.Length);

			// The stream has not grown since the first close.
			Assert.Equal(size, stream.Length);
		}
	}
}
