namespace IxdaLio.Utility
{
	using System;
	using System.ComponentModel;
	using System.IO;

	using IxdaLio.Serialization.FileSystem;

	/// <summary>
	/// Document Storage class. Keeps folders and files in one stream: first the document header
	/// (IDocumentHeader), then the block file system that holds them, its root folder in block 0.
	/// </summary>
	[
	Description("Document Storage class.")
	]
	public class DocumentStorage : IDisposable
	{
		/// <summary>
		/// The file system that holds the folders and files.
		/// </summary>
		[
		Description("The file system that holds the folders and files.")
		]
		private FileSystem fileSystem;

		/// <summary>
		/// The document header of the storage.
		/// </summary>
		[
		Description("The document header of the storage.")
		]
		private IDocumentHeader header;

		/// <summary>
		/// The flag that the storage opened the stream itself and closes it.
		/// </summary>
		[
		Description("The flag that the storage opened the stream itself and closes it.")
		]
		private bool ownsStream;

		/// <summary>
		/// The root folder entry.
		/// </summary>
		[
		Description("The root folder entry.")
		]
		private DirectoryEntry rootEntry;

		/// <summary>
		/// The stream that holds the storage.
		/// </summary>
		[
		Description("The stream that holds the storage.")
		]
		private Stream stream;

		/// <summary>
		/// Constructor. Creates a new document file with the header, or opens one and reads its
		/// header into the given header (which refuses a header it does not know).
		/// </summary>
		[
		Description("Constructor. Creates a new document file with the header, or opens one and reads its header.")
		]
		public DocumentStorage(string fileName, IDocumentHeader header, bool create)
			: this(new FileStream(fileName, create ? FileMode.Create : FileMode.Open, FileAccess.ReadWrite, FileShare.Read), header, create, true)
		{
		}

		/// <summary>
		/// Constructor. Creates a new document in the stream with the header, or opens the one it
		/// holds and reads its header into the given header.
		/// </summary>
		[
		Description("Constructor. Creates a new document in the stream, or opens the one it holds.")
		]
		public DocumentStorage(Stream stream, IDocumentHeader header, bool create)
			: this(stream, header, create, false)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		private DocumentStorage(Stream stream, IDocumentHeader header, bool create, bool ownsStream)
		{
			this.stream = stream;
			this.header = header;
			this.ownsStream = ownsStream;
			this.fileSystem = new FileSystem(stream);

			try
			{
				stream.Seek(0, SeekOrigin.Begin);

				if (create)
				{
					stream.SetLength(0);
					header.WriteHeader(stream);
					this.fileSystem.Create();
					this.rootEntry = DirectoryEntry.CreateRoot(this.fileSystem);
					this.Flush();
				}
				else
				{
					header.ReadHeader(stream);
					this.fileSystem.Open();
					this.rootEntry = new DirectoryEntry(this.fileSystem, null, "", true, 0, 0);
				}
			}
			catch
			{
				if (ownsStream)
				{
					stream.Close();
				}

				throw;
			}
		}

		/// <summary>
		/// Writes what is left to write and closes the stream if the storage opened it.
		/// </summary>
		[
		Description("Writes what is left to write and closes the stream if the storage opened it.")
		]
		public void Close()
		{
			this.Flush();

			if (this.ownsStream)
			{
				this.stream.Close();
			}
		}

		/// <summary>
		/// Closes the storage.
		/// </summary>
		[
		Description("Closes the storage.")
		]
		public void Dispose()
		{
			this.Close();
		}

		/// <summary>
		/// Writes the changed folders and flushes the stream.
		/// </summary>
		[
		Description("Writes the changed folders and flushes the stream.")
		]
		public void Flush()
		{
			this.rootEntry.Save(true);
			this.stream.Flush();
		}

		/// <summary>
		/// Gets the root folder of the storage.
		/// </summary>
		[
		Description("Gets the root folder of the storage.")
		]
		public DocumentFolder GetRootFolder()
		{
			return new DocumentFolder(this.rootEntry);
		}

		/// <summary>
		/// The document header of the storage.
		/// </summary>
		[
		Description("The document header of the storage.")
		]
		public IDocumentHeader Header
		{
			get
			{
				return this.header;
			}
		}
	} // class DocumentStorage
} // Namespace
