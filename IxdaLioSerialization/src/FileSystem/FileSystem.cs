namespace IxdaLio.Serialization.FileSystem
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.IO;

	/// <summary>
	/// File System class. Keeps fixed-size blocks in a stream after the document header. Every
	/// block starts with a block header that names the next block of its chain; a chain of blocks
	/// holds the data of one file or folder. The stream grows by pages of BlocksPerPage blocks.
	/// </summary>
	[
	Description("File System class.")
	]
	internal class FileSystem
	{
		/// <summary>
		/// The next block ID that marks a free block.
		/// </summary>
		[
		Description("The next block ID that marks a free block.")
		]
		internal const int FreeBlockId = -2;

		/// <summary>
		/// The number of blocks in the file system.
		/// </summary>
		[
		Description("The number of blocks in the file system.")
		]
		private int blockCount;

		/// <summary>
		/// The document header of the file system.
		/// </summary>
		[
		Description("The document header of the file system.")
		]
		private DocumentHeader documentHeader;

		/// <summary>
		/// The IDs of the free blocks, in ascending order.
		/// </summary>
		[
		Description("The IDs of the free blocks, in ascending order.")
		]
		private ArrayList freeBlocks = new ArrayList();

		/// <summary>
		/// The stream that holds the file system.
		/// </summary>
		[
		Description("The stream that holds the file system.")
		]
		private Stream stream;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal FileSystem(Stream stream)
		{
			this.stream = stream;
			this.documentHeader = new DocumentHeader(this);
		}

		/// <summary>
		/// Allocates a free block (adding a page when none is left) as the last block of a chain.
		/// </summary>
		[
		Description("Allocates a free block as the last block of a chain.")
		]
		internal AllocatedBlockDescriptor AllocateBlock()
		{
			if (this.freeBlocks.Count == 0)
			{
				this.AddPage();
			}

			int blockId = (int) this.freeBlocks[0];
			this.freeBlocks.RemoveAt(0);

			AllocatedBlockDescriptor descriptor = new AllocatedBlockDescriptor(blockId, this.GetBlockOffset(blockId));
			descriptor.BlockHeader.NextBlockId = -1;
			this.WriteBlockHeader(descriptor);

			return descriptor;
		}

		/// <summary>
		/// Adds a page of free blocks at the end of the file system.
		/// </summary>
		[
		Description("Adds a page of free blocks at the end of the file system.")
		]
		private void AddPage()
		{
			int firstBlockId = this.blockCount;

			this.blockCount += this.DocumentHeader.BlocksPerPage;
			this.stream.SetLength(this.GetBlockOffset(this.blockCount));

			for (int blockId = firstBlockId; blockId < this.blockCount; blockId++)
			{
				AllocatedBlockDescriptor descriptor = new AllocatedBlockDescriptor(blockId, this.GetBlockOffset(blockId));
				descriptor.BlockHeader.NextBlockId = FreeBlockId;
				this.WriteBlockHeader(descriptor);
				this.freeBlocks.Add(blockId);
			}
		}

		/// <summary>
		/// Creates a new file system at the current position of the stream.
		/// </summary>
		[
		Description("Creates a new file system at the current position of the stream.")
		]
		internal void Create()
		{
			this.DocumentHeader.OffsetToRoot = this.stream.Position + this.DocumentHeader.Length;
			this.DocumentHeader.Write();
			this.blockCount = 0;
			this.freeBlocks.Clear();
		}

		/// <summary>
		/// Frees every block of the chain that starts at the given block.
		/// </summary>
		[
		Description("Frees every block of the chain that starts at the given block.")
		]
		internal void FreeChain(int firstBlockId)
		{
			int blockId = firstBlockId;

			while (blockId >= 0)
			{
				AllocatedBlockDescriptor descriptor = this.ReadBlock(blockId);
				blockId = descriptor.BlockHeader.NextBlockId;

				descriptor.BlockHeader.NextBlockId = FreeBlockId;
				this.WriteBlockHeader(descriptor);
				this.freeBlocks.Add(descriptor.BlockId);
			}

			this.freeBlocks.Sort();
		}

		/// <summary>
		/// The offset of a block in the stream.
		/// </summary>
		[
		Description("The offset of a block in the stream.")
		]
		internal long GetBlockOffset(int blockId)
		{
			return this.DocumentHeader.OffsetToRoot + (long) blockId * this.DocumentHeader.BlockSize;
		}

		/// <summary>
		/// Opens the file system at the current position of the stream and finds its free blocks.
		/// </summary>
		[
		Description("Opens the file system at the current position of the stream.")
		]
		internal void Open()
		{
			this.DocumentHeader.Read();

			if (this.DocumentHeader.Schema != DocumentHeader.BlockAllocationSchema || this.DocumentHeader.Version != DocumentHeader.BlockAllocationVersion10)
			{
				throw new Exception("Unknown block allocation schema in the document");
			}

			this.blockCount = (int) ((this.stream.Length - this.DocumentHeader.OffsetToRoot) / this.DocumentHeader.BlockSize);
			this.freeBlocks.Clear();

			for (int blockId = 0; blockId < this.blockCount; blockId++)
			{
				if (this.ReadBlock(blockId).BlockHeader.NextBlockId == FreeBlockId)
				{
					this.freeBlocks.Add(blockId);
				}
			}
		}

		/// <summary>
		/// Reads the descriptor of a block with its header.
		/// </summary>
		[
		Description("Reads the descriptor of a block with its header.")
		]
		internal AllocatedBlockDescriptor ReadBlock(int blockId)
		{
			if (blockId < 0 || blockId >= this.blockCount)
			{
				throw new IOException("Block " + blockId + " is outside the document");
			}

			AllocatedBlockDescriptor descriptor = new AllocatedBlockDescriptor(blockId, this.GetBlockOffset(blockId));
			this.stream.Seek(descriptor.Offset, SeekOrigin.Begin);
			descriptor.BlockHeader.Read(this);

			return descriptor;
		}

		/// <summary>
		/// Writes the header of a block.
		/// </summary>
		[
		Description("Writes the header of a block.")
		]
		internal void WriteBlockHeader(AllocatedBlockDescriptor descriptor)
		{
			this.stream.Seek(descriptor.Offset, SeekOrigin.Begin);
			descriptor.BlockHeader.Write(this);
		}

		/// <summary>
		/// The number of data bytes in a block (after its header).
		/// </summary>
		[
		Description("The number of data bytes in a block (after its header).")
		]
		internal int BlockDataLength
		{
			get
			{
				return this.DocumentHeader.BlockSize - (int) new BlockHeader().Length;
			}
		}

		/// <summary>
		/// The document header of the file system.
		/// </summary>
		[
		Description("The document header of the file system.")
		]
		internal DocumentHeader DocumentHeader
		{
			get
			{
				return this.documentHeader;
			}
		}

		/// <summary>
		/// The stream that holds the file system.
		/// </summary>
		[
		Description("The stream that holds the file system.")
		]
		internal Stream Stream
		{
			get
			{
				return this.stream;
			}
		}
	} // class FileSystem
} // Namespace
