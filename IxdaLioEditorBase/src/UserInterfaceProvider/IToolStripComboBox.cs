/*
 * Describes a ribbon or toolbar combo box: a string list set in one call by SetValues and a
 * selected index. It allows optional free editing, which may be limited to numbers. The Windows
 * Forms combo box is exposed both typed, as InnerList, and as object, as TSComboBox. Selection
 * changes, text edits and loss of focus while editing are signalled through three separate events.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A ribbon or toolbar list (combo box) made by the user interface provider.
	/// </summary>
	[Description("Tool Strip Combo Box interface.")]
	public interface IToolStripComboBox
	{
		/// <summary>
		/// Raised on loss of focus rather than on a text change, so TextChanged handlers do not see
		/// it.
		/// </summary>
		[Description("The CancelText event is fired when the user looses the focus in an editable list.")]
		event EventHandler CancelText;
		[Description("The SelectedIndexChanged event is fired when the user changes the selection in a list.")]
		event EventHandler SelectedIndexChanged;
		[Description("The TextChanged event is fired when the user changes the text in an editable list.")]
		event EventHandler TextChanged;

		[Description("Sets the values in the list to the values in the given collection.")]
		void SetValues(StringCollection values);

		[Description("The flag to allow editing for the toolbar list.")]
		bool AllowEdit
		{
			get;
			set;
		}
		[Description("The command UI component for this toolbar list if there is one.")]
		ICommandUserInterfaceComponent Component
		{
			get;
		}
		[Description("The description (tooltip) text for the toolbar list.")]
		string Description
		{
			get;
			set;
		}
		[Description("The editor text for the toolbar list.")]
		string EditorText
		{
			get;
			set;
		}
		[Description("The enabled flag for the toolbar list.")]
		bool Enabled
		{
			get;
			set;
		}
		/// <summary>
		/// An id rather than an image, unlike the Image that IMenuList carries.
		/// </summary>
		[Description("The image ID for the toolbar list.")]
		int ImageId
		{
			get;
			set;
		}
		/// <summary>
		/// InnerList and TSComboBox both reach the native control; TSComboBox is typed as object,
		/// like IToolbarButton.TSButton.
		/// </summary>
		[Description("The internal tool strip combo box.")]
		System.Windows.Forms.ToolStripComboBox InnerList
		{
			get;
		}
		[Description("The flag to allow only numbers during editing for the toolbar list.")]
		bool NumbersOnly
		{
			get;
			set;
		}
		[Description("The selected index for the toolbar list.")]
		int SelectedIndex
		{
			get;
			set;
		}
		[Description("The flag to show image for the toolbar list.")]
		bool ShowImage
		{
			get;
			set;
		}
		[Description("The flag to show text for the toolbar list.")]
		bool ShowText
		{
			get;
			set;
		}
		[Description("The text for the toolbar list.")]
		string Text
		{
			get;
			set;
		}
		[Description("The native tool strip combo box, to be added to a ribbon group or panel item.")]
		object TSComboBox
		{
			get;
		}
	}
}
