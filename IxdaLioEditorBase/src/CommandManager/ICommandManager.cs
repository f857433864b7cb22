/*
 * Contract for the object that looks commands up by name and switches containers between active
 * and inactive. It exposes the active containers as a CommandContainerStack, whose
 * FindTopMostCommand gives the top-most match for a name, along with firing events and an
 * interactive edit mode flag.
 */
using System;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Manager interface.")]
	public interface ICommandManager
	{
        [Description("CommandFired event.")]
        event EventHandler CommandFired;
        [Description("CommandFiring event.")]
        event EventHandler CommandFiring;

		[Description("Gets the command object in the manager with the given command name.")]
		ICommand GetCommand(string commandName);
        [Description("Called to make a command container active or inactive.")]
		void MakeContainerActive(ICommandContainer container,bool active);

		[Description("The CommandContainerStack for the active command containers.")]
        CommandContainerStack ActiveCommandContainers
		{
			get;
		}
		[Description("The interactive edit mode flag.")]
		bool InteractiveEditMode
		{
			get;
            set;
		}
	}
}
