/*
 * Applies the same pattern to ISimpleCommandInstance: a list built on CollectionBase whose typed
 * members forward to List. Adding, inserting or assigning null therefore throws
 * ArgumentNullException from CollectionBase's validation.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Simple Command Instance Collection class.")]
	public sealed class SimpleCommandInstanceCollection:CollectionBase
	{
		[Description("Adds a ISimpleCommandInstance to the end of the collection.")]
		public int Add(ISimpleCommandInstance instance)
		{
			return List.Add(instance);
		}
		[Description("Checks for a given ISimpleCommandInstance in the collection.")]
		public bool Contains(ISimpleCommandInstance instance)
		{
			return List.Contains(instance);
		}
		[Description("Returns the index of a ISimpleCommandInstance in the collection.")]
		public int IndexOf(ISimpleCommandInstance instance)
		{
			return List.IndexOf(instance);
		}
		[Description("Inserts a ISimpleCommandInstance into the collection.")]
		public void Insert(int index,ISimpleCommandInstance instance)
		{
			// index may range from 0 to Count inclusive, where Count appends; any other value
			// throws ArgumentOutOfRangeException.
			List.Insert(index,instance);
		}
		[Description("Removes a ISimpleCommandInstance from the collection.")]
		public void Remove(ISimpleCommandInstance instance)
		{
			// Removing an item that is not present throws ArgumentException rather than doing
			// nothing.
			List.Remove(instance);
		}
		[Description("The ISimpleCommandInstance at the specified index.")]
		public ISimpleCommandInstance this[int index]
		{
			get
			{
				return List[index] as ISimpleCommandInstance;
			}
			set
			{
				List[index] = value;
			}
		}
	}
}
