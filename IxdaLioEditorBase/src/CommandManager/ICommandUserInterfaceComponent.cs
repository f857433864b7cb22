/*
 * Contract for a user interface component bound to one ICommand at a time, which can be swapped
 * through the settable AttachedCommand.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command User Interface Component interface.")]
	public interface ICommandUserInterfaceComponent
	{
		[Description("The currently attached command for the given user interface component.")]
        ICommand AttachedCommand
		{
			get;
            set;
		}
	}
}
