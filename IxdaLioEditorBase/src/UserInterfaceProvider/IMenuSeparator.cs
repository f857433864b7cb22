/*
 * Marks a menu separator; it adds nothing to IMenuItemBase.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	[Description("Menu Separator interface.")]
	public interface IMenuSeparator : IMenuItemBase
	{
	}
}
