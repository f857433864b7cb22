/*
 * Describes a menu item that owns a list of sub-items and the display state of the item itself:
 * text, image, tooltip, shortcut, and enabled and latched flags. It also carries a Click event for
 * the item. Sub-items are addressed both by reference and by index.
 */
using System;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A menu item with its sub-menu items.
	/// </summary>
	[Description("Menu Item interface.")]
	public interface IMenuItem : IMenuItemBase
	{
		[Description("The Click event is fired when the user clicks on the menu item.")]
		event EventHandler Click;

		/// <summary>
		/// Add takes any IMenuItemBase, so items, lists and separators can share one sub-menu; the
		/// int it returns comes from the implementation.
		/// </summary>
		[Description("Adds a menu item to the sub-menu item collection for this menu item.")]
		int Add(IMenuItemBase item);
		[Description("Clears the sub-menu item collection for the menu item.")]
		void Clear();
		/// <summary>
		/// Unlike the parameterless Clear, this overload keeps sub-items of other types.
		/// </summary>
		[Description("Clears the sub-menu item collection of certain menu items by type for the menu item.")]
		void Clear(Type itemType);
		[Description("Determines if this menu item contains the given sub-menu item.")]
		bool Contains(IMenuItemBase item);
		/// <summary>
		/// GetAt, IndexOf, Insert and RemoveAt share one index order over the sub-items, and
		/// ItemCount bounds that order.
		/// </summary>
		[Description("Gets the sub-menu item at the given index.")]
		IMenuItemBase GetAt(int index);
		[Description("Gets the index of the given sub-menu item.")]
		int IndexOf(IMenuItemBase item);
		[Description("Inserts a menu item into the sub-menu item collection at the given index.")]
		void Insert(int index, IMenuItemBase item);
		[Description("Removes the given sub-menu item.")]
		void Remove(IMenuItemBase item);
		[Description("Removes the sub-menu item at the given index.")]
		void RemoveAt(int index);

		[Description("The command UI component for this menu item if there is one.")]
		ICommandUserInterfaceComponent Component
		{
			get;
		}
		[Description("The description (tooltip) text for the menu item.")]
		string Description
		{
			get;
			set;
		}
		[Description("The enabled flag for the menu item.")]
		bool Enabled
		{
			get;
			set;
		}
		[Description("The image for the menu item.")]
		System.Drawing.Image ImageMenuItem
		{
			get;
			set;
		}
		[Description("The count of sub-menu items.")]
		int ItemCount
		{
			get;
		}
		[Description("The latched flag for the menu item.")]
		bool Latched
		{
			get;
			set;
		}
		/// <summary>
		/// Uses the Windows Forms Shortcut enumeration, the same type as SimpleCommand.Shortcut,
		/// whose default there is Shortcut.None.
		/// </summary>
		[Description("The short cut key for the menu item.")]
		System.Windows.Forms.Shortcut Shortcut
		{
			get;
			set;
		}
		[Description("The flag to show image for the menu item.")]
		bool ShowImage
		{
			get;
			set;
		}
		[Description("The flag to show text for the menu item.")]
		bool ShowText
		{
			get;
			set;
		}
		[Description("The text for the menu item.")]
		string Text
		{
			get;
			set;
		}
	}
}
