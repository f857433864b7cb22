/*
 * Describes a ribbon or toolbar button as the rest of the editor sees it: display state, a Click
 * event and access to the native tool strip item. InstanceIs lets code that holds only an event
 * sender find the wrapper that owns it. This matters because implementations such as
 * CycadToolStripSplitButton pass the native item as that sender.
 */
using System;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A ribbon or toolbar button made by the user interface provider.
	/// </summary>
	[Description("Toolbar Button interface.")]
	public interface IToolbarButton
	{
		[Description("The Click event is fired when the user clicks on the toolbar button.")]
		event EventHandler Click;

		[Description("Determines if the given object is the concrete instance of this toolbar button.")]
		bool InstanceIs(object instance);

		[Description("The command UI component for this toolbar button if there is one.")]
		ICommandUserInterfaceComponent Component
		{
			get;
		}
		[Description("The description (tooltip) text for the toolbar button.")]
		string Description
		{
			get;
			set;
		}
		[Description("The enabled flag for the toolbar button.")]
		bool Enabled
		{
			get;
			set;
		}
		/// <summary>
		/// Identifies an image rather than holding one; CycadToolStripSplitButton only stores it,
		/// so setting it there does not change the shown image.
		/// </summary>
		[Description("The image ID for the toolbar button.")]
		int ImageId
		{
			get;
			set;
		}
		[Description("The latched flag for the toolbar button.")]
		bool Latched
		{
			get;
			set;
		}
		[Description("The short cut key for the toolbar button.")]
		System.Windows.Forms.Shortcut Shortcut
		{
			get;
			set;
		}
		[Description("The flag to show image for the toolbar button.")]
		bool ShowImage
		{
			get;
			set;
		}
		[Description("The flag to show text for the toolbar button.")]
		bool ShowText
		{
			get;
			set;
		}
		[Description("The text for the toolbar button.")]
		string Text
		{
			get;
			set;
		}
		/// <summary>
		/// The native tool strip item, to be added to a ribbon group or panel item.
		/// </summary>
		[Description("The native tool strip item of this toolbar button.")]
		object TSButton
		{
			get;
		}
	}
}
