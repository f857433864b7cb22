/*
 * Contract for a command whose value is picked from a list of strings, adding text, selection and
 * cancel events to ICommand. Each raise method takes a sender, so the caller can pass along the
 * component that caused the event.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Container interface for list commands.")]
	public interface IListCommand:ICommand
	{
        [Description("The CancelText event.")]
        event EventHandler CancelText;
        [Description("The SelectedIndexChanged event.")]
        event EventHandler SelectedIndexChanged;
        [Description("The TextChanged event.")]
        event EventHandler TextChanged;

        [Description("Raises the CancelText event.")]
        void RaiseCancelTextEvent(object sender);
        [Description("Raises the SelectedIndexChanged event.")]
        void RaiseSelectedIndexChangedEvent(object sender);
        [Description("Raises the TextChanged event.")]
        void RaiseTextChangedEvent(object sender);

		[Description("The index of the selected command.")]
        int SelectedIndex
		{
			get;
			set;
		}
		[Description("The StringCollection of values for this list command.")]
        StringCollection Values
		{
			get;
		}
	}
}
