/*
 * Holds the state every command shares (name, text, description, enabled flag and owning
 * container) as plain get/set properties over private fields, and raises CommandFiring and
 * CommandFired with the command as sender and empty arguments, doing nothing when no handler is
 * attached. The command manager's FireCommand calls RaiseCommandFiringEvent before the command's
 * click or selection work. It calls RaiseCommandFiredEvent in a finally block after that work, so
 * Fired follows Firing even when the work throws. Enabled starts true.
 */
using System;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	/// <summary>
	/// The parts every command shares: name, text, description, enabled flag, owning container,
	/// and the CommandFiring/CommandFired events raised around the command's work.
	/// </summary>
	[Description("Command class.")]
	public abstract class Command : ICommand
	{
		/// <summary>
		/// Owner stays null until a container's AddCommand sets it.
		/// </summary>
		[Description("Constructor.")]
		protected Command(string name, string text, string description)
		{
			this.name = name;
			this.text = text;
			this.description = description;
		}

		[Description("The CommandFired event.")]
		public event EventHandler CommandFired;
		[Description("The CommandFiring event.")]
		public event EventHandler CommandFiring;

		[Description("Raises the CommandFired event.")]
		public void RaiseCommandFiredEvent()
		{
			if (CommandFired != null)
			{
				CommandFired(this, EventArgs.Empty);
			}
		}
		[Description("Raises the CommandFiring event.")]
		public void RaiseCommandFiringEvent()
		{
			if (CommandFiring != null)
			{
				CommandFiring(this, EventArgs.Empty);
			}
		}

		[Description("The description for the command.")]
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}
		[Description("Determines if the command is enabled.")]
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}
		[Description("The name of the command.")]
		public string Name
		{
			get
			{
				return this.name;
			}
			// A container keys the command by the name it had when AddCommand ran, so setting Name
			// later leaves that key unchanged.
			set
			{
				this.name = value;
			}
		}
		[Description("Gets or sets the container owner for the command.")]
		public ICommandContainer Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}
		[Description("The text for the command.")]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		[Description("The description for the command.")]
		private string description;
		[Description("Determines if the command is enabled.")]
		private bool enabled = true;
		[Description("The name of the command.")]
		private string name;
		[Description("The container owner for the command.")]
		private ICommandContainer owner;
		[Description("The text for the command.")]
		private string text;
	}
}
