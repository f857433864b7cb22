/*
 * Keeps a list command's values and selected index, and raises its three events with the caller's
 * sender and empty arguments, doing nothing when no handler is attached. For a list command, the
 * command manager's FireCommand calls RaiseSelectedIndexChangedEvent between CommandFiring and
 * CommandFired.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	/// <summary>
	/// A command that chooses one of a list of values (a combo box or menu list), or takes typed
	/// text when its list is editable.
	/// </summary>
	[Description("List Command class.")]
	public class ListCommand : Command, IListCommand
	{
		[Description("Constructor.")]
		public ListCommand(string name, string text, string description)
			: base(name, text, description)
		{
		}

		[Description("The CancelText event.")]
		public event EventHandler CancelText;
		[Description("The SelectedIndexChanged event.")]
		public event EventHandler SelectedIndexChanged;
		[Description("The TextChanged event.")]
		public event EventHandler TextChanged;

		[Description("Raises the CancelText event.")]
		public void RaiseCancelTextEvent(object sender)
		{
			if (CancelText != null)
			{
				CancelText(sender, EventArgs.Empty);
			}
		}
		[Description("Raises the SelectedIndexChanged event.")]
		public void RaiseSelectedIndexChangedEvent(object sender)
		{
			// When a shortcut fires the command, the sender is the command itself rather than a
			// control.
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChanged(sender, EventArgs.Empty);
			}
		}
		[Description("Raises the TextChanged event.")]
		public void RaiseTextChangedEvent(object sender)
		{
			if (TextChanged != null)
			{
				TextChanged(sender, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Starts at -1, meaning nothing is chosen; the setter stores any value without checking it
		/// against Values.Count.
		/// </summary>
		[Description("The index of the selected value, or -1.")]
		public int SelectedIndex
		{
			get
			{
				return this.selectedIndex;
			}
			set
			{
				this.selectedIndex = value;
			}
		}
		/// <summary>
		/// The collection is created once and cannot be replaced, so callers fill it in place.
		/// </summary>
		[Description("The StringCollection of values for this list command.")]
		public StringCollection Values
		{
			get
			{
				return this.values;
			}
		}

		[Description("The index of the selected value.")]
		private int selectedIndex = -1;
		[Description("The values of this list command.")]
		private StringCollection values = new StringCollection();
	}
}
