namespace IxdaLio.Serialization.FileSystem
{
	using System;
	using System.ComponentModel;
	using System.IO;

	/// <summary>
	/// Block Stream class. The data of one file or folder: a chain of blocks of the file system,
	/// read and written as one seekable stream that grows by allocating blocks.
	/// </summary>
	[
	Description("Block Stream class.")
	]
	internal class BlockStream : Stream
	{
		/// <summary>
		/// The blocks of the chain, in order.
		/// </summary>
		[
		Description("The blocks of the chain, in order.")
		]
		private AllocatedBlockDescriptorCollection blocks = new AllocatedBlockDescriptorCollection();

		/// <summary>
		/// The file system that holds the blocks.
		/// </summary>
		[
		Description("The file system that holds the blocks.")
		]
		private FileSystem fileSystem;

		/// <summary>
		/// The length of the data.
		/// </summary>
		[
		Description("The length of the data.")
		]
		private long length;

		/// <summary>
		/// The current position in the data.
		/// </summary>
		[
		Description("The current position in the data.")
		]
		private long position;

		/// <summary>
		/// Constructor. Reads the chain that starts at the given block; a negative length stands
		/// for the whole chain.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal BlockStream(FileSystem fileSystem, int firstBlockId, long length)
		{
			this.fileSystem = fileSystem;

			for (int blockId = firstBlockId; blockId >= 0; )
			{
				AllocatedBlockDescriptor descriptor = fileSystem.ReadBlock(blockId);

				if (descriptor.BlockHeader.NextBlockId == FileSystem.FreeBlockId)
				{
					throw new IOException("Broken block chain in the document");
				}

				this.blocks.Add(descriptor);
				blockId = descriptor.BlockHeader.NextBlockId;
			}

			this.length = length < 0 ? this.Capacity : length;
		}

		/// <summary>
		/// The number of bytes the allocated blocks hold.
		/// </summary>
		[
		Description("The number of bytes the allocated blocks hold.")
		]
		private long Capacity
		{
			get
			{
				return (long) this.blocks.Count * this.fileSystem.BlockDataLength;
			}
		}

		/// <summary>
		/// Allocates blocks at the end of the chain until it holds the given number of bytes.
		/// </summary>
		[
		Description("Allocates blocks at the end of the chain until it holds the given number of bytes.")
		]
		private void EnsureCapacity(long capacity)
		{
			while (this.Capacity < capacity)
			{
				AllocatedBlockDescriptor descriptor = this.fileSystem.AllocateBlock();
				AllocatedBlockDescriptor last = this.blocks[this.blocks.Count - 1];

				last.BlockHeader.NextBlockId = descriptor.BlockId;
				this.fileSystem.WriteBlockHeader(last);
				this.blocks.Add(descriptor);
			}
		}

		/// <summary>
		/// Flushes the stream.
		/// </summary>
		[
		Description("Flushes the stream.")
		]
		public override void Flush()
		{
			this.fileSystem.Stream.Flush();
		}

		/// <summary>
		/// Reads data at the current position, up to the length of the data.
		/// </summary>
		[
		Description("Reads data at the current position, up to the length of the data.")
		]
		public override int Read(byte[] buffer, int offset, int count)
		{
			count = (int) Math.Max(0, Math.Min(count, this.length - this.position));

			return this.Transfer(buffer, offset, count, false);
		}

		/// <summary>
		/// Moves the current position.
		/// </summary>
		[
		Description("Moves the current position.")
		]
		public override long Seek(long offset, SeekOrigin origin)
		{
			long newPosition = offset + (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? this.position : this.length);

			if (newPosition < 0)
			{
				throw new IOException("Seek before the beginning of the stream");
			}

			this.position = newPosition;

			return this.position;
		}

		/// <summary>
		/// Sets the length of the data, allocating blocks when it grows.
		/// </summary>
		[
		Description("Sets the length of the data, allocating blocks when it grows.")
		]
		public override void SetLength(long value)
		{
			this.EnsureCapacity(value);
			this.length = value;
		}

		/// <summary>
		/// Copies bytes between the buffer and the blocks at the current position.
		/// </summary>
		[
		Description("Copies bytes between the buffer and the blocks at the current position.")
		]
		private int Transfer(byte[] buffer, int offset, int count, bool write)
		{
			int blockDataLength = this.fileSystem.BlockDataLength;
			int done = 0;

			while (done < count)
			{
				AllocatedBlockDescriptor descriptor = this.blocks[(int) (this.position / blockDataLength)];
				int offsetInBlock = (int) (this.position % blockDataLength);
				int part = Math.Min(count - done, blockDataLength - offsetInBlock);

				this.fileSystem.Stream.Seek(descriptor.Offset + descriptor.BlockHeader.Length + offsetInBlock, SeekOrigin.Begin);

				if (write)
				{
					this.fileSystem.Stream.Write(buffer, offset + done, part);
				}
				else
				{
					part = this.fileSystem.Stream.Read(buffer, offset + done, part);

					if (part == 0)
					{
						break;
					}
				}

				done += part;
				this.position += part;
			}

			return done;
		}

		/// <summary>
		/// Writes data at the current position, allocating blocks as needed.
		/// </summary>
		[
		Description("Writes data at the current position, allocating blocks as needed.")
		]
		public override void Write(byte[] buffer, int offset, int count)
		{
			this.EnsureCapacity(this.position + count);
			this.Transfer(buffer, offset, count, true);
			this.length = Math.Max(this.length, this.position);
		}

		/// <summary>
		/// The stream can be read.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The stream can be sought.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The stream can be written.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The ID of the first block of the chain.
		/// </summary>
		[
		Description("The ID of the first block of the chain.")
		]
		internal int FirstBlockId
		{
			get
			{
				return this.blocks[0].BlockId;
			}
		}

		/// <summary>
		/// The length of the data.
		/// </summary>
		public override long Length
		{
			get
			{
				return this.length;
			}
		}

		/// <summary>
		/// The current position in the data.
		/// </summary>
		public override long Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.Seek(value, SeekOrigin.Begin);
			}
		}
	} // class BlockStream
} // Namespace
