namespace IxdaLio.Serialization.FileSystem
{
	using System.ComponentModel;

	/// <summary>
	/// Block Header class.
	/// </summary>
	[
	Description("Block Header class.")
	]
	internal class BlockHeader
	{
		/// <summary>
		/// The block ID of the next block in the chain (-1 if last block).
		/// </summary>
		[
		Description("The block ID of the next block in the chain (-1 if last block).")
		]
		private int nextBlockId = -1;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal BlockHeader()
		{
		}

		/// <summary>
		/// Reads the block header from the file system.
		/// </summary>
		[
		Description("Reads the block header from the file system.")
		]
		internal void Read(FileSystem fileSystem)
		{
			this.NextBlockId = new System.IO.BinaryReader(fileSystem.Stream).ReadInt32();
		}

		/// <summary>
		/// Writes the block header to the file system.
		/// </summary>
		[
		Description("Writes the block header to the file system.")
		]
		internal void Write(FileSystem fileSystem)
		{
			System.IO.BinaryWriter writer = null;

			try
			{
				writer = new System.IO.BinaryWriter(fileSystem.Stream);
				writer.Write(this.NextBlockId);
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
		/// The length of the block header (in the file system).
		/// </summary>
		[
		Description("The length of the block header (in the file system).")
		]
		internal long Length
		{
			get
			{
				return 4;
			}
		}

		/// <summary>
		/// The block ID of the next block in the chain (-1 if last block).
		/// </summary>
		[
		Description("The block ID of the next block in the chain (-1 if last block).")
		]
		internal int NextBlockId
		{
			get
			{
				return this.nextBlockId;
			}
			set
			{
				this.nextBlockId = value;
			}
		}
	} // class BlockHeader
} // Namespace
