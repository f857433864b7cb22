using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.EditorBase.EditorComponentManager;

namespace IxdaLio.EditorBase.CommandManager
{
	/// <summary>
	/// The editor component "CommandManager". Active command containers stand on a stack, and a
	/// command name means the command of the top-most container that has it. Firing a command
	/// raises CommandFiring, runs the command (Click, or SelectedIndexChanged of a list) and raises
	/// CommandFired. Shortcut keys pressed in the editor's form fire their commands, except while
	/// InteractiveEditMode is on (a ribbon text box or combo box has the focus).
	/// </summary>
	[Description("Command Manager class.")]
	public class CommandManager : ICommandManager, IEditorComponent
	{
		[Description("CommandFired event.")]
		public event EventHandler CommandFired;
		[Description("CommandFiring event.")]
		public event EventHandler CommandFiring;

		[Description("Fires the top-most command of the given name; false if there is none or it is disabled.")]
		public bool FireCommand(string commandName, object sender)
		{
			ICommand command = GetCommand(commandName);
			if (command == null || !command.Enabled)
			{
				return false;
			}
			// The manager's events enclose the command's own, so listeners of the manager hear of
			// every command before and after its work. The sender of both is the command.
			if (CommandFiring != null)
			{
				CommandFiring(command, EventArgs.Empty);
			}
			command.RaiseCommandFiringEvent();
			try
			{
				if (command is ISimpleCommand)
				{
					(command as ISimpleCommand).RaiseClickEvent(sender);
				}
				else if (command is IListCommand)
				{
					(command as IListCommand).RaiseSelectedIndexChangedEvent(sender);
				}
			}
			finally
			{
				command.RaiseCommandFiredEvent();
				if (CommandFired != null)
				{
					CommandFired(command, EventArgs.Empty);
				}
			}
			return true;
		}

		[Description("Gets the command object in the manager with the given command name.")]
		public ICommand GetCommand(string commandName)
		{
			return this.activeCommandContainers.FindTopMostCommand(commandName);
		}

		[Description("Called to make a command container active or inactive.")]
		public void MakeContainerActive(ICommandContainer container, bool active)
		{
			if (active)
			{
				// A container's commands are made once, when it is first made active.
				if (!this.initializedContainers.Contains(container))
				{
					this.initializedContainers.Add(container);
					container.InitializeCommands();
				}
				if (!this.activeCommandContainers.Contains(container))
				{
					this.activeCommandContainers.Push(container);
				}
			}
			else
			{
				int index = this.activeCommandContainers.IndexOf(container);
				if (index >= 0)
				{
					this.activeCommandContainers.RemoveAt(index);
				}
			}
		}

		[Description("Fires the enabled simple command whose shortcut is the given key; false if none.")]
		public bool ProcessShortcut(Keys keyData)
		{
			if (this.interactiveEditMode || keyData == Keys.None)
			{
				return false;
			}
			ArrayList containers = new ArrayList(this.activeCommandContainers);
			for (int i = containers.Count - 1; i >= 0; i--)
			{
				foreach (DictionaryEntry entry in (containers[i] as ICommandContainer).Commands)
				{
					ISimpleCommand command = entry.Value as ISimpleCommand;
					string name = entry.Key as string;
					// A command hidden by one of the same name higher up has no shortcut.
					if (command != null && command.Shortcut != Shortcut.None && (Keys)command.Shortcut == keyData
						&& GetCommand(name) == command)
					{
						return FireCommand(name, command);
					}
				}
			}
			return false;
		}

		[Description("Handles the KeyDown event of the editor's form.")]
		private void form_KeyDown(object sender, KeyEventArgs e)
		{
			if (ProcessShortcut(e.KeyData))
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		[Description("The CommandContainerStack for the active command containers.")]
		public CommandContainerStack ActiveCommandContainers
		{
			get
			{
				return this.activeCommandContainers;
			}
		}

		/// <summary>
		/// Setting the container moves the shortcut handling to its top-level form.
		/// </summary>
		[Description("The container that holds this component, or null.")]
		public IEditorComponentContainer EditorContainer
		{
			get
			{
				return this.editorContainer;
			}
			set
			{
				if (this.form != null)
				{
					this.form.KeyDown -= new KeyEventHandler(form_KeyDown);
				}
				this.editorContainer = value;
				this.form = (value != null) ? value.TopLevelForm : null;
				if (this.form != null)
				{
					// The form sees keys before its focused control, so shortcuts work anywhere.
					this.form.KeyPreview = true;
					this.form.KeyDown += new KeyEventHandler(form_KeyDown);
				}
			}
		}

		[Description("The interactive edit mode flag: while set, shortcut keys fire no command.")]
		public bool InteractiveEditMode
		{
			get
			{
				return this.interactiveEditMode;
			}
			set
			{
				this.interactiveEditMode = value;
			}
		}

		[Description("The active command containers, the top last.")]
		private CommandContainerStack activeCommandContainers = new CommandContainerStack();
		[Description("The container that holds this component.")]
		private IEditorComponentContainer editorContainer;
		[Description("The form whose keys this manager handles.")]
		private Form form;
		[Description("The containers whose commands have been initialized.")]
		private ArrayList initializedContainers = new ArrayList();
		[Description("The interactive edit mode flag.")]
		private bool interactiveEditMode;
	}
}
