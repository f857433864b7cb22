/*
 * Describes a menu entry backed by a list of string values, one of which is selected by index;
 * SetValues supplies the whole list from a StringCollection. An editable list (AllowEdit) also
 * carries free text in EditorText, which may be restricted to numbers. Edits are reported through
 * TextChanged, separately from SelectedIndexChanged.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A menu item whose sub-items are a list of values, one of them selected.
	/// </summary>
	[Description("Menu List interface.")]
	public interface IMenuList : IMenuItemBase
	{
		[Description("The SelectedIndexChanged event is fired when the user changes the selection in a list.")]
		event EventHandler SelectedIndexChanged;
		[Description("The TextChanged event is fired when the user changes the text in an editable list.")]
		event EventHandler TextChanged;

		/// <summary>
		/// Takes the values as strings only, so a list of numbers is passed as their text.
		/// </summary>
		[Description("Sets the values in the list to the values in the given collection.")]
		void SetValues(StringCollection values);

		[Description("The flag to allow editing for the menu list.")]
		bool AllowEdit
		{
			get;
			set;
		}
		[Description("The command UI component for this menu list if there is one.")]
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
		/// <summary>
		/// EditorText holds the editable text, distinct from Text, which labels the menu item
		/// itself.
		/// </summary>
		[Description("The editor text for the list.")]
		string EditorText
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
		/// <summary>
		/// Only has effect together with AllowEdit, since it restricts what the user types while
		/// editing.
		/// </summary>
		[Description("The flag to allow only numbers during editing for the menu list.")]
		bool NumbersOnly
		{
			get;
			set;
		}
		[Description("The selected index for the list.")]
		int SelectedIndex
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
