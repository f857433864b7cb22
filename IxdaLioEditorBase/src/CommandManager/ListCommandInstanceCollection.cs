/*
 * Type-checked list of IListCommandInstance objects built on CollectionBase. Each member forwards
 * to the inner List, which runs CollectionBase's validation and therefore rejects null items with
 * ArgumentNullException.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("List Command Instance Collection class.")]
	public sealed class ListCommandInstanceCollection:CollectionBase
	{
		[Description("Adds a IListCommandInstance to the end of the collection.")]
		public int Add(IListCommandInstance instance)
		{
			// Returns the zero-based index where the item landed, which equals the Count before
			// the call.
			return List.Add(instance);
		}
		[Description("Checks for a given IListCommandInstance in the collection.")]
		public bool Contains(IListCommandInstance instance)
		{
			return List.Contains(instance);
		}
		[Description("Returns the index of a IListCommandInstance in the collection.")]
		public int IndexOf(IListCommandInstance instance)
		{
			return List.IndexOf(instance);
		}
		[Description("Inserts a IListCommandInstance into the collection.")]
		public void Insert(int index,IListCommandInstance instance)
		{
			List.Insert(index,instance);
		}
		[Description("Removes a IListCommandInstance from the collection.")]
		public void Remove(IListCommandInstance instance)
		{
			// An item that is not in the list makes CollectionBase throw ArgumentException;
			// Contains and IndexOf match items by Equals.
			List.Remove(instance);
		}
		[Description("The IListCommandInstance at the specified index.")]
		public IListCommandInstance this[int index]
		{
			get
			{
				return List[index] as IListCommandInstance;
			}
			set
			{
				List[index] = value;
			}
		}
	}
}
