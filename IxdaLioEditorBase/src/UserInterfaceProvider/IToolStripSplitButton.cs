/*
 * Extends a toolbar button with a drop-down: DoDropMenu opens it from code, DropDownOpening
 * reports it opening, and MenuItems holds its entries.
 */
using System;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A toolbar button with a drop-down part.
	/// </summary>
	[Description("Tool Strip Split Button interface.")]
	public interface IToolStripSplitButton : IToolbarButton
	{
		[Description("The DropDown event is fired when the user clicks on the drop arrow.")]
		event EventHandler DropDownOpening;

		[Description("Shows the drop menu for this toolbar button.")]
		void DoDropMenu();

		/// <summary>
		/// Settable, so a caller can replace the whole collection.
		/// </summary>
		[Description("The menu item collection for the drop-down menu for the toolbar button.")]
		SimpleMenuItemCollection MenuItems
		{
			get;
			set;
		}
	}
}
