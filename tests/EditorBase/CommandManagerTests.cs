/*
 * Drives the command manager with containers that each hold one command, which logs its firing,
 * click and fired events. Containers made active later sit above earlier ones. A shortcut reaches
 * only the top-most command of a given name, and no shortcut fires while interactive edit mode is
 * on.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IxdaLio.EditorBase.CommandManager;
using Xunit;

namespace CycadProcess.Tests.EditorBase
{
	public class CommandManagerTests
	{
		/// <summary>A container that makes one command when it is first activated.</summary>
		private class OneCommandContainer : CommandContainer
		{
			public readonly SimpleCommand Command;

			public OneCommandContainer(string name, List<string> log, string tag)
			{
				// The tag starts every log entry, so the log shows which container's command ran.
				Command = new SimpleCommand(name, tag, tag);
				Command.CommandFiring += delegate { log.Add(tag + " firing"); };
				Command.Click += delegate { log.Add(tag + " click"); };
				Command.CommandFired += delegate { log.Add(tag + " fired"); };
			}

			public override void InitializeCommands()
			{
				AddCommand(Command);
			}
		}

		[Fact]
		public void UnknownOrDisabledCommandDoesNotFire()
		{
			List<string> log = new List<string>();
			CommandManager manager = new CommandManager();
			manager.CommandFiring += delegate { log.Add("manager firing"); };
			OneCommandContainer container = new OneCommandContainer("Save", log, "save");
			manager.MakeContainerActive(container, true);
			container.Command.Enabled = false;

			// Open is in no container and Save is disabled, so both calls return false and even
			// the manager's own firing handler adds nothing.
			Assert.False(manager.FireCommand("Open", this));
			Assert.False(manager.FireCommand("Save", this));
			Assert.Empty(log);
		}

		[Fact]
		public void ShortcutFiresTopMostCommandUnlessEditing()
		{
			List<string> log = new List<string>();
			CommandManager manager = new CommandManager();
			OneCommandContainer below = new OneCommandContainer("Delete", log, "below");
			below.Command.Shortcut = Shortcut.Del;
			OneCommandContainer copy = new OneCommandContainer("Copy", log, "copy");
			copy.Command.Shortcut = Shortcut.CtrlC;
			manager.MakeContainerActive(below, true);
			manager.MakeContainerActive(copy, true);

			Assert.True(manager.ProcessShortcut(Keys.Control | Keys.C));
			// Plain C without Control matches no shortcut.
			Assert.False(manager.ProcessShortcut(Keys.C));

			// While a ribbon text field is edited, keys are text, not commands.
			manager.InteractiveEditMode = true;
			Assert.False(manager.ProcessShortcut(Keys.Control | Keys.C));
			manager.InteractiveEditMode = false;

			// A command hidden by one of the same name above it keeps no shortcut.
			OneCommandContainer above = new OneCommandContainer("Delete", log, "above");
			manager.MakeContainerActive(above, true);
			// Del belonged to the lower Delete command. With a Delete that has no shortcut now on
			// top, the key fires nothing.
			Assert.False(manager.ProcessShortcut(Keys.Delete));

			// Only the Ctrl+C press fired, and its handlers ran in the order firing, click, fired.
			Assert.Equal(new[] { "copy firing", "copy click", "copy fired" }, log);
		}
	}
}
