#region Using directives

using System;

using IxdaLio.ToolboxCore;

using IxdaLio.EditorBase.CommandManager;

#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Menu Item class
	/// </summary>
	[System.ComponentModel.Description("Cycad Menu Item class")]
	public class CycadMenuItem: IMenuItem
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadMenuItem(CoolMenuItem menuItem)
		{
			// Wraps a Windows Forms menu item so the command system can work with it through
			// IMenuItem. The wrapper holds no copy of the item's state: every property reads and
			// writes the wrapped item.
			this.menuItem = menuItem;
			// Each wrapper subscribes its own handler. GetAt builds a new wrapper on every call,
			// so several wrappers of one item can each raise Click.
			this.menuItem.Click += new EventHandler(menuItem_Click);
		}
		#endregion Constructors
		#region IMenuItemBase Implementation

		/// <summary>
		/// Adds a menu item to the sub-menu item collection for this menu item.
		/// </summary>
		[System.ComponentModel.Description("Adds a menu item to the sub-menu item collection for this menu item.")]
		public int Add(IMenuItemBase item)
		{
			// Only wrappers from this file are accepted, and the native item they wrap is what
			// goes into the collection. The return value is that item's index in the sub-item
			// collection.
			if (item is CycadMenuItem)
				return(MenuItem.MenuItems.Add((item as CycadMenuItem).MenuItem));
			if (item is CycadMenuSeparator)
				return (MenuItem.MenuItems.Add((item as CycadMenuSeparator).MenuItem));
			throw new ArgumentException("Argument must be CycadMenuItem", "item");
		}

		/// <summary>
		/// Clears the sub-menu item collection for the menu item.
		/// </summary>
		[System.ComponentModel.Description("Clears the sub-menu item collection for the menu item.")]
		public void Clear()
		{
			MenuItem.MenuItems.Clear();
		}

		/// <summary>
		/// Clears the sub-menu item collection of certain menu items by type for the menu item.
		/// </summary>
		[System.ComponentModel.Description("Clears the sub-menu item collection of certain menu items by type for the menu item.")]
		public void Clear(Type itemType)
		{
			// The index moves forward only when nothing is removed, because RemoveAt shifts later
			// items down. For example, with [A, B, C] where A and B match, it removes at 0 twice,
			// then keeps C and stops. The type is tested against the native items, not against
			// wrappers.
			int i = 0;
			while (i < MenuItem.MenuItems.Count)
				if (itemType.IsInstanceOfType(MenuItem.MenuItems[i]))
					MenuItem.MenuItems.RemoveAt(i);
				else
					i++;
		}

		/// <summary>
		/// Determines if this menu item contains the given sub-menu item in the collection of sub-menu items.
		/// </summary>
		[System.ComponentModel.Description("Determines if this menu item contains the given sub-menu item in the collection of sub-menu items.")]
		public bool Contains(IMenuItemBase item)
		{
			// Any other IMenuItemBase throws rather than returning false.
			if (item is CycadMenuItem)
				return(MenuItem.MenuItems.Contains((item as CycadMenuItem).MenuItem));
			if (item is CycadMenuSeparator)
				return(MenuItem.MenuItems.Contains((item as CycadMenuSeparator).MenuItem));
			throw new ArgumentException("Argument must be CycadMenuItem", "item");
		}

		/// <summary>
		/// Gets the sub-menu item at the given index from the collection of sub-menu items for this menu item.
		/// </summary>
		[System.ComponentModel.Description("Gets the sub-menu item at the given index from the collection of sub-menu items for this menu item.")]
		public IMenuItemBase GetAt(int index)
		{
			// The text "-" marks a separator. The returned wrapper is always new, so two calls for
			// the same index give different objects. A non-separator that is not a CoolMenuItem
			// throws.
			System.Windows.Forms.MenuItem menuItem = MenuItem.MenuItems[index];
			if (menuItem.Text == "-")
				return(new CycadMenuSeparator(menuItem));
			if (menuItem is CoolMenuItem)
				return(new CycadMenuItem(menuItem as CoolMenuItem));
			throw new Exception("Invalid menu item as index");
		}

		/// <summary>
		/// Gets the index of the given sub-menu item in the collection of sub-menu items of this menu item if found.
		/// </summary>
		[System.ComponentModel.Description("Gets the index of the given sub-menu item in the collection of sub-menu items of this menu item if found.")]
		public int IndexOf(IMenuItemBase item)
		{
			// Returns -1 when the item is not in this menu, as MenuItems.IndexOf does.
			if (item is CycadMenuItem)
				return(MenuItem.MenuItems.IndexOf((item as CycadMenuItem).MenuItem));
			if (item is CycadMenuSeparator)
				return(MenuItem.MenuItems.IndexOf((item as CycadMenuSeparator).MenuItem));
			throw new ArgumentException("Argument must be CycadMenuItem", "item");
		}

		/// <summary>
		/// Inserts a menu item into the sub-menu item collection at the given index for this menu item.
		/// </summary>
		[System.ComponentModel.Description("Inserts a menu item into the sub-menu item collection at the given index for this menu item.")]
		public void Insert(int index, IMenuItemBase item)
		{
			if (item is CycadMenuItem)
			{
				// This Add overload inserts at the given position. Items at and after it move up
				// by one.
				MenuItem.MenuItems.Add(index, (item as CycadMenuItem).MenuItem);
				return;
			}
			if (item is CycadMenuSeparator)
			{
				MenuItem.MenuItems.Add(index, (item as CycadMenuSeparator).MenuItem);
				return;
			}
			throw new ArgumentException("Argument must be BrasariaMenuItem", "item");
		}

		/// <summary>
		/// Handles the Click event for the internal menu item.
		/// </summary>
		[System.ComponentModel.Description("Handles the Click event for the internal menu item.")]
		private void menuItem_Click(object sender, System.EventArgs e)
		{
			// The native menu item is passed on as the sender, not this wrapper.
			if (Click != null)
				Click(sender, e);
		}

		/// <summary>
		/// Removes the given sub-menu item from the collection of sub-menu items for this menu item.
		/// </summary>
		[System.ComponentModel.Description("Removes the given sub-menu item from the collection of sub-menu items for this menu item.")]
		public void Remove(IMenuItemBase item)
		{
			if (item is CycadMenuItem)
			{
				MenuItem.MenuItems.Remove((item as CycadMenuItem).MenuItem);
				return;
			}
			if (item is CycadMenuSeparator)
			{
				MenuItem.MenuItems.Remove((item as CycadMenuSeparator).MenuItem);
				return;
			}
			throw new ArgumentException("Argument must be BrasariaMenuItem", "item");
		}

		/// <summary>
		/// Removes the sub-menu item at the given index from the collection of sub-menu items for this menu item.
		/// </summary>
		[System.ComponentModel.Description("Removes the sub-menu item at the given index from the collection of sub-menu items for this menu item.")]
		public void RemoveAt(int index)
		{
			MenuItem.MenuItems.RemoveAt(index);
		}
		#endregion IMenuItemBase Implementation
		#region IMenuItem Implementation

		/// <summary>
		/// The command UI component for this menu item if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this menu item if there is one.")]
		public ICommandUserInterfaceComponent Component
		{
			get
			{
				// Null unless the wrapped item implements the interface, as CoolCommandMenuItem
				// does.
				return (MenuItem as ICommandUserInterfaceComponent);
			}
		}

		/// <summary>
		/// The description (tooltip) text for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The description (tooltip) text for the menu item.")]
		public string Description
		{
			get
			{
				return menuItem.ToolTipText;
			}
			set
			{
				menuItem.ToolTipText = value;
			}
		}

		/// <summary>
		/// The enabled flag for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The enabled flag for the menu item.")]
		public bool Enabled
		{
			get
			{
				return (menuItem.Enabled);
			}
			set
			{
				menuItem.Enabled = value;
			}
		}

		/// <summary>
		/// The image ID for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The image ID for the menu item.")]
		public System.Drawing.Image ImageMenuItem
		{
			get
			{
				return menuItem.ImageMenuItem;
			}
			set
			{
				menuItem.ImageMenuItem = value;
			}
		}

		/// <summary>
		/// The count of sub-menu items in the sub-menu item collection for this menu item.
		/// </summary>
		[System.ComponentModel.Description("The count of sub-menu items in the sub-menu item collection for this menu item.")]
		public int ItemCount
		{
			get
			{
				return MenuItem.MenuItems.Count;
			}
		}

		/// <summary>
		/// The latched flag for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The latched flag for the menu item.")]
		public bool Latched
		{
			get
			{
				// Latched is stored as the item's check mark.
				return menuItem.Checked;
			}
			set
			{
				menuItem.Checked = value;
			}
		}

		/// <summary>
		/// The menu item object for this menu item.
		/// </summary>
		[System.ComponentModel.Description("The menu item object for this menu item.")]
		public System.Windows.Forms.MenuItem MenuItem
		{
			get
			{
				return (menuItem);
			}
		}

		/// <summary>
		/// The short cut key for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The short cut key for the menu item.")]
		public System.Windows.Forms.Shortcut Shortcut
		{
			get
			{
				return (menuItem.Shortcut);
			}
			set
			{
				menuItem.Shortcut = value;
			}
		}

		/// <summary>
		/// The flag to show image for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The flag to show image for the menu item.")]
		public bool ShowImage
		{
			get
			{
				return menuItem.ShowImage;
			}
			set
			{
				menuItem.ShowImage = value;
			}
		}

		/// <summary>
		/// The flag to show text for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The flag to show text for the menu item.")]
		public bool ShowText
		{
			get
			{
				return menuItem.ShowText;
			}
			set
			{
				menuItem.ShowText = value;
			}
		}

		/// <summary>
		/// The text for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The text for the menu item.")]
		public string Text
		{
			get
			{
				return (menuItem.Text);
			}
			set
			{
				menuItem.Text = value;
			}
		}
		#endregion IMenuItem Implementation
		#region Members

		/// <summary>
		/// The Click event is fired when the user clicks on the menu item.
		/// </summary>
		[System.ComponentModel.Description("The Click event is fired when the user clicks on the menu item.")]
		public event EventHandler Click;

		/// <summary>
		/// The internal menu item for this menu item.
		/// </summary>
		[System.ComponentModel.Description("The internal menu item for this menu item.")]
		private CoolMenuItem menuItem;
		#endregion Members
	}
}
