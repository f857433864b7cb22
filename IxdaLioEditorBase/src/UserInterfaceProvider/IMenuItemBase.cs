using System.ComponentModel;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Base of every menu entry the user interface provider makes: items, lists and separators.
	/// </summary>
	[Description("Menu Item Base interface.")]
	public interface IMenuItemBase
	{
		[Description("The menu item object for this menu entry.")]
		System.Windows.Forms.MenuItem MenuItem
		{
			get;
		}
	}
}
