#region Using directives

using System;
using System.Drawing;
using System.Collections.Specialized;

using IxdaLio.ToolboxCore;


#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Menu List class
	/// </summary>
	[System.ComponentModel.Description("Cycad Menu List class")]
	public class CycadMenuList: IMenuList
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadMenuList(CoolMenuItem menuItem)
		{
			// Only sub-items built by SetValues report clicks. The wrapped item's own Click is not
			// hooked.
			this.menuItem = menuItem;
			if (TextChanged != null)
				throw new Exception("Just because");
		}
		#endregion Constructors

		#region IMenuList Implementation

		/// <summary>
		/// Handles the Click event for the internal menu item.
		/// </summary>
		[System.ComponentModel.Description("Handles the Click event for the internal menu item.")]
		private void menuItem_Click(object sender, System.EventArgs e)
		{
			// The clicked sub-item's position becomes the selection. The event fires even if that
			// position was already selected. Check marks are left unchanged here, and the event's
			// sender is this list.
			System.Windows.Forms.MenuItem menuItem = sender as System.Windows.Forms.MenuItem;
			if (menuItem != null)
				selectedIndex = menuItem.Index;
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}

		/// <summary>
		/// Sets the values in the list to the values in the given collection.
		/// </summary>
		[System.ComponentModel.Description("Sets the values in the list to the values in the given collection.")]
		public void SetValues(StringCollection values)
		{
			// Clearing first replaces the old entries instead of appending to them. selectedIndex
			// is not reset, so it can point past the new entries. An empty collection leaves no
			// sub-items.
			menuItem.MenuItems.Clear();
			foreach (string text in values)
				menuItem.MenuItems.Add
					(new CoolMenuItem(text, new EventHandler(menuItem_Click)));
		}
		#endregion IMenuList Implementation
		#region IMenuItemBase Implementation

		/// <summary>
		/// The flag to allow editing for the menu list.
		/// </summary>
		[System.ComponentModel.Description("The flag to allow editing for the menu list.")]
		public bool AllowEdit
		{
			// Menu lists are never editable. The setter ignores its value.
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// The command UI component for this menu list if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this menu list if there is one.")]
		public IxdaLio.EditorBase.CommandManager.ICommandUserInterfaceComponent Component
		{
			get
			{
				return (MenuItem as IxdaLio.EditorBase.CommandManager.ICommandUserInterfaceComponent);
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
				return (menuItem.ToolTipText);
			}
			set
			{
				menuItem.ToolTipText = value;
			}
		}

		/// <summary>
		/// The editor text for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The editor text for the toolbar list.")]
		public string EditorText
		{
			get
			{
				// A menu list has no text box, so both reading and writing throw.
				throw new Exception("Editor text not available for menu list");
			}
			set
			{
				throw new Exception("Editor text not available for menu list");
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
				return menuItem.Enabled;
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
		/// The flag to allow only numbers during editing for the menu list.
		/// </summary>
		[System.ComponentModel.Description("The flag to allow only numbers during editing for the menu list.")]
		public bool NumbersOnly
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// The selected index for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The selected index for the toolbar list.")]
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				// The check marks are refreshed even when the value is unchanged, since a click or
				// SetValues changes the selection or the items without them.
				selectedIndex = value;
				// Checks only the sub-item at the new index. A value of -1, or one past the last
				// item, leaves every sub-item unchecked.
				foreach (System.Windows.Forms.MenuItem subItem in menuItem.MenuItems)
					subItem.Checked = subItem.Index == value;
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
				return menuItem.Text;
			}
			set
			{
				menuItem.Text = value;
			}
		}
		#endregion IMenuItemBase Implementation

		#region Members

		/// <summary>
		/// The SelectedIndexChanged event is fired when the user changes the selection in a list.
		/// </summary>
		[System.ComponentModel.Description("The SelectedIndexChanged event is fired when the user changes the selection in a list.")]
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// The internal menu item for this menu list.
		/// </summary>
		[System.ComponentModel.Description("The internal menu item for this menu list.")]
		private CoolMenuItem menuItem;

		/// <summary>
		/// The TextChanged event is fired when the user changes the text in an editable list.
		/// </summary>
		[System.ComponentModel.Description("The TextChanged event is fired when the user changes the text in an editable list.")]
		public event EventHandler TextChanged;

		/// <summary>
		/// The selected index for the menu list.
		/// </summary>
		[System.ComponentModel.Description("The selected index for the menu list.")]
		private int selectedIndex = -1;
		#endregion Members
	}
}
