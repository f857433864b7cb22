/*
 * Contract for one shown instance of a list command, holding its own selection, text and values
 * next to the IListCommand it is bound to.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("List Command Instance interface.")]
    public interface IListCommandInstance:ICommandInstance
	{
		[Description("The command object for this instance.")]
        IListCommand Command
		{
			get;
			set;
		}
		[Description("The selected index for this instance.")]
        int SelectedIndex
		{
			get;
			set;
		}
		[Description("The selected text for this instance.")]
        string SelectedText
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
		[Description("The StringCollection of values for this instance.")]
        StringCollection Values
		{
			get;
			set;
		}
	}
}
