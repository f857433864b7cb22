namespace IxdaLio.Serialization.FileSystem
{
	using System.Collections;
	using System.ComponentModel;

	/// <summary>
	/// Allocated Block Descriptor Collection class.
	/// </summary>
	[
	Description("Allocated Block Descriptor Collection class.")
	]
	internal sealed class AllocatedBlockDescriptorCollection : CollectionBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal AllocatedBlockDescriptorCollection()
		{
		}

		/// <summary>
		/// Adds a allocated block descriptor to the collection.
		/// </summary>
		[
		Description("Adds a allocated block descriptor to the collection.")
		]
		internal int Add(AllocatedBlockDescriptor descriptor)
		{
			return List.Add(descriptor);
		}

		/// <summary>
		/// Determines if a allocated block descriptor is in the collection.
		/// </summary>
		[
		Description("Determines if a allocated block descriptor is in the collection.")
		]
		internal bool Contains(AllocatedBlockDescriptor descriptor)
		{
			return List.Contains(descriptor);
		}

		/// <summary>
		/// Returns the index of the allocated block descriptor in the collection.
		/// </summary>
		[
		Description("Returns the index of the allocated block descriptor in the collection.")
		]
		internal int IndexOf(AllocatedBlockDescriptor descriptor)
		{
			return List.IndexOf(descriptor);
		}

		/// <summary>
		/// Inserts a allocated block descriptor in the collection at a specified index.
		/// </summary>
		[
		Description("Inserts a allocated block descriptor in the collection at a specified index.")
		]
		internal void Insert(int index, AllocatedBlockDescriptor descriptor)
		{
			List.Insert(index, descriptor);
		}

		/// <summary>
		/// Removes a allocated block descriptor from the collection.
		/// </summary>
		[
		Description("Removes a allocated block descriptor from the collection.")
		]
		internal void Remove(AllocatedBlockDescriptor descriptor)
		{
			List.Remove(descriptor);
		}

		/// <summary>
		/// The AllocatedBlockDescriptor at a specified index.
		/// </summary>
		[
		Description("The AllocatedBlockDescriptor at a specified index.")
		]
		internal AllocatedBlockDescriptor this[int index]
		{
			get
			{
				return List[index] as AllocatedBlockDescriptor;
			}
			set
			{
				List[index] = value;
			}
		}
	} // class AllocatedBlockDescriptorCollection
} // Namespace
