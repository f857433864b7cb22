namespace IxdaLio.Serialization.FileSystem
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Document Header class.
	/// </summary>
	[
	Description("Document Header class.")
	]
	internal class DocumentHeader
	{
		/// <summary>
		/// The default block allocation schema ID.
		/// </summary>
		[
		Description("The default block allocation schema ID.")
		]
		internal const int BlockAllocationSchema = 1;

		/// <summary>
		/// The default block allocation version.
		/// </summary>
		[
		Description("The default block allocation version.")
		]
		internal const int BlockAllocationVersion10 = 0x00010000;

		/// <summary>
		/// The file system that owns this document header.
		/// </summary>
		[
		Description("The file system that owns this document header.")
		]
		private FileSystem fileSystem;

		/// <summary>
		/// The file type for the document.
		/// </summary>
		[
		Description("The file type for the document.")
		]
		private int fileType;

		/// <summary>
		/// The size of the block (including the block header) in bytes.
		/// </summary>
		[
		Description("The size of the block (including the block header) in bytes.")
		]
		private int blockSize = 2 * 1024;

		/// <summary>
		/// The number of blocks per page for the document.
		/// </summary>
		[
		Description("The number of blocks per page for the document.")
		]
		private int blocksPerPage = 10;

		/// <summary>
		/// The data schema for the document.
		/// </summary>
		[
		Description("The data schema for the document.")
		]
		private int schema = BlockAllocationSchema;

		/// <summary>
		/// The data schema version for the document.
		/// </summary>
		[
		Description("The data schema version for the document.")
		]
		private int version = BlockAllocationVersion10;

		/// <summary>
		/// The offset to the root page.
		/// </summary>
		[
		Description("The offset to the root page.")
		]
		private long offsetToRoot;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal DocumentHeader(FileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		/// <summary>
		/// Reads the document header from the file system.
		/// </summary>
		[
		Description("Reads the document header from the file system.")
		]
		internal void Read()
		{
			System.IO.BinaryReader reader = null;

			reader = new System.IO.BinaryReader(this.FileSystem.Stream);

			this.FileType = reader.ReadInt32();
			this.Schema = reader.ReadInt32();
			this.Version = reader.ReadInt32();
			this.BlocksPerPage = reader.ReadInt32();
			this.BlockSize = reader.ReadInt32();
			this.OffsetToRoot = reader.ReadInt64();
		}

		/// <summary>
		/// Writes the document header to the file system.
		/// </summary>
		[
		Description("Writes the document header to the file system.")
		]
		internal void Write()
		{
			System.IO.BinaryWriter writer = null;

			try
			{
				writer = new System.IO.BinaryWriter(this.FileSystem.Stream);

				writer.Write(this.FileType);
				writer.Write(this.Schema);
				writer.Write(this.Version);
				writer.Write(this.BlocksPerPage);
				writer.Write(this.BlockSize);
				writer.Write(this.OffsetToRoot);
			}
			finally
			{
				if (writer != null)
				{
					writer.Flush();
				}
			}
		}

		/// <summary>
		/// The size of the block (including the block header) in bytes.
		/// </summary>
		[
		Description("The size of the block (including the block header) in bytes.")
		]
		internal int BlockSize
		{
			get
			{
				return this.blockSize;
			}
			set
			{
				this.blockSize = value;
			}
		}

		/// <summary>
		/// The number of blocks per page for the document.
		/// </summary>
		[
		Description("The number of blocks per page for the document.")
		]
		internal int BlocksPerPage
		{
			get
			{
				return this.blocksPerPage;
			}
			set
			{
				this.blocksPerPage = value;
			}
		}

		internal FileSystem FileSystem
		{
			get
			{
				return this.fileSystem;
			}
		}

		/// <summary>
		/// The file type for the document.
		/// </summary>
		[
		Description("The file type for the document.")
		]
		internal int FileType
		{
			get
			{
				return this.fileType;
			}
			set
			{
				this.fileType = value;
			}
		}

		/// <summary>
		/// The length of the document header.
		/// </summary>
		[
		Description("The length of the document header.")
		]
		internal long Length
		{
			get
			{
				return 
					4 /// file type
					+ 4 /// schema 
					+ 4 /// version 
					+ 4 /// blocks per page 
					+ 4 /// block size 
					+ 8; /// offset to root
			}
		}

		/// <summary>
		/// The offset to the root page.
		/// </summary>
		[
		Description("The offset to the root page.")
		]
		internal long OffsetToRoot
		{
			get
			{
				return this.offsetToRoot;
			}
			set
			{
				this.offsetToRoot = value;
			}
		}

		/// <summary>
		/// The data schema for the document.
		/// </summary>
		[
		Description("The data schema for the document.")
		]
		internal int Schema
		{
			get
			{
				return this.schema;
			}
			set
			{
				this.schema = value;
			}
		}

		/// <summary>
		/// The data schema version for the document.
		/// </summary>
		[
		Description("The data schema version for the document.")
		]
		internal int Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
	} // class DocumentHeader
} // Namespace
