#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace IxdaLio.ToolboxCore
{
	/// <summary>
	/// Shows context menus built in code.
	/// </summary>
	[Description("Context Menu Handler class.")]
	public static class ContextMenuHandler
	{
		/// <summary>
		/// Shows the menu at the position in the control's client coordinates. With
		/// dispatchCommand the click of the chosen item is handled before this returns, so the
		/// caller may release what the menu's handlers use right after.
		/// </summary>
		[Description("Shows the menu at the position in the control's client coordinates.")]
		public static void ShowMenu(Control control, ContextMenu menu, Point position, bool dispatchCommand)
		{
			if (menu.MenuItems.Count == 0)
			{
				return;
			}
			menu.Show(control, position);
			if (dispatchCommand)
			{
				// The chosen item's command may still wait in the message queue.
				Application.DoEvents();
			}
		}
	}
}
