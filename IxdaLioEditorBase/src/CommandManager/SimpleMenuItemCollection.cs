/*
 * Ordered list of IMenuItemBase entries used as the Values of simple commands and their instances.
 * Members forward to CollectionBase's List, which refuses null items and makes Remove throw
 * ArgumentException when the item is absent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using IxdaLio.EditorBase.UserInterfaceProvider;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Simple Menu Item Collection class.")]
	public sealed class SimpleMenuItemCollection:CollectionBase
	{
		[Description("Adds a menu item to the collection.")]
		public int Add(IMenuItemBase menuItem)
		{
			return List.Add(menuItem);
		}
        [Description("Determines if a menu item is in the collection.")]
		public bool Contains(IMenuItemBase menuItem)
        {
			return List.Contains(menuItem);
		}
        [Description("Returns the index of the menu item in the collection.")]
		public int IndexOf(IMenuItemBase menuItem)
        {
			return List.IndexOf(menuItem);
		}
        [Description("Inserts a menu item in the collection at a specified index.")]
		public void Insert(int index,IMenuItemBase menuItem)
        {
			List.Insert(index,menuItem);
		}
        [Description("Removes a menu item from the collection.")]
		public void Remove(IMenuItemBase menuItem)
        {
			List.Remove(menuItem);
		}
        [Description("The IMenuItemBase at a specified index.")]
		public IMenuItemBase this[int index]
        {
			get
            {
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException, and the as
				// cast yields null for a stored object of another type.
				return List[index] as IMenuItemBase;
			}
			set
            {
				List[index] = value;
			}
		}
	}
}
