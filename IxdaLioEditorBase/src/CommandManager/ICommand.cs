/*
 * Contract for a named command with text, description, enabled state and an Owner container. It
 * also carries CommandFiring and CommandFired events, and because their raise methods are part of
 * the interface, code holding only an ICommand can trigger them.
 */
using System;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Container interface.")]
	public interface ICommand
	{
        [Description("The CommandFired event.")]
        event EventHandler CommandFired;
        [Description("The CommandFiring event.")]
        event EventHandler CommandFiring;

        /// <summary>
        /// These raise methods take no sender, unlike those of IListCommand and ISimpleCommand.
        /// </summary>
        [Description("Raises the CommandFired event.")]
        void RaiseCommandFiredEvent();
        [Description("Raises the CommandFiring event.")]
        void RaiseCommandFiringEvent();

        [Description("The description for the command.")]
		string Description
		{
			get;
            set;
		}
		[Description("Determines if the command is enabled.")]
		bool Enabled
		{
			get;
            set;
		}
		[Description("The name of the command.")]
		string Name
		{
			get;
            set;
		}
        [Description("Gets or sets the container owner for the command.")]
		ICommandContainer Owner
		{
			get;
            set;
		}
		[Description("The text for the command.")]
        string Text
		{
			get;
            set;
		}
	}
}
