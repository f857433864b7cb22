/*
 * Ordered list of preference descriptors in which Add and Insert keep names unique by scanning the
 * list before storing. The string overload of Contains does that scan with ordinal, case-sensitive
 * equality, so "General" and "general" count as different names.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	[Description("Editor Preferences Collection class.")]
	public sealed class EditorPreferencesCollection:CollectionBase
	{
		[Description("Adds a editor preferences descriptor to the collection.")]
		public int Add(EditorPreferencesDescriptor descriptor)
		{
			// The descriptor must not be null, because its Name is read first; a duplicate name
			// throws a plain Exception before anything is stored.
			if (this.Contains(descriptor.Name))
            {
				throw new Exception("Descriptor with that name already exists in the collection");
			}
			return List.Add(descriptor);
		}
        [Description("Determines if a editor preferences descriptor is in the collection.")]
		public bool Contains(EditorPreferencesDescriptor descriptor)
        {
			// Matches the descriptor object itself through Equals, which
			// EditorPreferencesDescriptor does not override, so this is identity unless a subclass
			// changes it.
			return List.Contains(descriptor);
		}
        [Description("Determines if a editor preferences with the given name is in the collection.")]
		public bool Contains(string name)
        {
			foreach (EditorPreferencesDescriptor descriptor in this.List)
            {
				if (descriptor.Name == name)
                {
					return true;
				}
			}
			return false;
		}
        [Description("Returns the index of the editor preferences descriptor in the collection.")]
		public int IndexOf(EditorPreferencesDescriptor descriptor)
        {
			return List.IndexOf(descriptor);
		}
        [Description("Inserts a editor preferences descriptor in the collection at a specified index.")]
		public void Insert(int index, EditorPreferencesDescriptor descriptor)
        {
		    // Insert applies the same name check as Add; CollectionBase then requires index to be
		    // between 0 and Count.
		    if (this.Contains(descriptor.Name))
            {
				throw new Exception("Descriptor with that name already exists in the collection");
			}
			List.Insert(index,descriptor);
		}
        [Description("Removes a editor preferences descriptor from the collection.")]
		public void Remove(EditorPreferencesDescriptor descriptor)
        {
			List.Remove(descriptor);
		}
        [Description("The EditorPreferencesDescriptor at a specified index.")]
		public EditorPreferencesDescriptor this[int index]
        {
			get
            {
				return List[index] as EditorPreferencesDescriptor;
			}
			set
            {
				List[index] = value;
			}
		}
	}
}
