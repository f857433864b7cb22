#region Using directives

using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace IxdaLio.ToolboxCore
{
	/// <summary>
	/// Helpers for classic menus built item by item.
	/// </summary>
	[Description("Menu Helper class.")]
	public static class MenuHelper
	{
		/// <summary>
		/// Removes the separators a menu built piece by piece is left with: leading, trailing and
		/// doubled ones, in the menu and in each submenu.
		/// </summary>
		[Description("Removes leading, trailing and doubled separators.")]
		public static void CleanMenu(Menu menu)
		{
			for (int i = menu.MenuItems.Count - 1; i >= 0; i--)
			{
				MenuItem item = menu.MenuItems[i];
				bool separator = item.Text == "-";
				bool last = i == menu.MenuItems.Count - 1;
				if (separator && (last || menu.MenuItems[i + 1].Text == "-"))
				{
					menu.MenuItems.RemoveAt(i);
				}
				else if (item.MenuItems.Count > 0)
				{
					CleanMenu(item);
				}
			}
			// Doubled ones are gone, so at most one separator leads.
			if (menu.MenuItems.Count > 0 && menu.MenuItems[0].Text == "-")
			{
				menu.MenuItems.RemoveAt(0);
			}
		}
	}
}
