/*
 * Contract for one shown instance of a simple command, bound to an ISimpleCommand. It has its own
 * switches for shortcut, image and text display, plus its own text and menu items.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Simple Command Instance interface.")]
    public interface ISimpleCommandInstance:ICommandInstance
	{
		[Description("The command object for this instance.")]
        ISimpleCommand Command
		{
			get;
            set;
		}
		/// <summary>
		/// These flags sit on the instance, so two instances of one command can each set them
		/// differently.
		/// </summary>
		[Description("The flag to indicate if shortcut are enabled.")]
        bool ShortcutEnabled
		{
			get;
			set;
		}
		[Description("The show image flag for this instance.")]
        bool ShowImage
		{
			get;
			set;
		}
		[Description("The show text flag for this instance.")]
        bool ShowText
		{
			get;
            set;
		}
		[Description("The text for this instance.")]
        string Text
		{
			get;
			set;
		}
		[Description("The collection of menu item values for this instance.")]
        SimpleMenuItemCollection Values
		{
			get;
			set;
		}
	}
}
