/*
 * Holds the state of a clickable command: Click and DropDown events raised on request, plus a
 * latched flag, a shortcut and a drop-menu value list that callers read and set. Both raise
 * methods pass the given sender with empty event arguments and do nothing when no handler is
 * attached.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.EditorBase.CommandManager
{
	/// <summary>
	/// A command that is clicked (a button or menu item), with an optional shortcut key and an
	/// optional drop menu.
	/// </summary>
	[Description("Simple Command class.")]
	public class SimpleCommand : Command, ISimpleCommand
	{
		[Description("Constructor.")]
		public SimpleCommand(string name, string text, string description)
			: base(name, text, description)
		{
		}

		[Description("Click event of the command.")]
		public event EventHandler Click;
		[Description("DropDown event of the command.")]
		public event EventHandler DropDown;

		[Description("Raises the command's Click event.")]
		public void RaiseClickEvent(object sender)
		{
			// With no subscriber the event field is null, so this check keeps the raise from
			// throwing.
			if (Click != null)
			{
				Click(sender, EventArgs.Empty);
			}
		}
		[Description("Raises the DropDown event.")]
		public void RaiseDropDownEvent(object sender)
		{
			if (DropDown != null)
			{
				DropDown(sender, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A plain stored flag; nothing here reacts to a change, so whoever sets it must update any
		/// display of the latched state.
		/// </summary>
		[Description("The latched flag for the command.")]
		public bool Latched
		{
			get
			{
				return this.latched;
			}
			set
			{
				this.latched = value;
			}
		}
		[Description("Gets or sets the shortcut key for the command.")]
		public Shortcut Shortcut
		{
			get
			{
				return this.shortcut;
			}
			set
			{
				this.shortcut = value;
			}
		}
		[Description("The menu item collection of values for this drop menu command.")]
		public SimpleMenuItemCollection Values
		{
			get
			{
				return this.values;
			}
			set
			{
				this.values = value;
			}
		}

		[Description("The latched flag for the command.")]
		private bool latched;
		[Description("The shortcut key for the command.")]
		private Shortcut shortcut = Shortcut.None;
		[Description("The menu item collection of values for this drop menu command.")]
		private SimpleMenuItemCollection values = new SimpleMenuItemCollection();
	}
}
