namespace IxdaLio.Serialization.FileSystem
{
	using System.ComponentModel;

	/// <summary>
	/// Allocated Block Descriptor class.
	/// </summary>
	[
	Description("Allocated Block Descriptor class.")
	]
	internal class AllocatedBlockDescriptor
	{
		/// <summary>
		/// The block header for the block.
		/// </summary>
		[
		Description("The block header for the block.")
		]
		private BlockHeader blockHeader;

		/// <summary>
		/// The block ID for the descriptor.
		/// </summary>
		[
		Description("The block ID for the descriptor.")
		]
		private int blockId;

		/// <summary>
		/// The offset of the block in the file system.
		/// </summary>
		[
		Description("The offset of the block in the file system.")
		]
		private long offset;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal AllocatedBlockDescriptor(int blockId, long offset)
		{
			this.blockId = blockId;
			this.offset = offset;
			this.blockHeader = new BlockHeader();
		}

		/// <summary>
		/// The block header for the block.
		/// </summary>
		[
		Description("The block header for the block.")
		]
		internal BlockHeader BlockHeader
		{
			get
			{
				return this.blockHeader;
			}
		}

		/// <summary>
		/// The block ID for the descriptor.
		/// </summary>
		[
		Description("The block ID for the descriptor.")
		]
		internal int BlockId
		{
			get
			{
				return this.blockId;
			}
		}

		/// <summary>
		/// The offset of the block in the file system.
		/// </summary>
		[
		Description("The offset of the block in the file system.")
		]
		internal long Offset
		{
			get
			{
				return this.offset;
			}
		}
	} // class AllocatedBlockDescriptor
} // Namespace
