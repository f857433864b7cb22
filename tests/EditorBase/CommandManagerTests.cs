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
			public int Initialized;

			public OneCommandContainer(string name, List<string> log, string tag)
			{
				Command = new SimpleCommand(name, tag, tag);
				Command.CommandFiring += delegate { log.Add(tag + " firing"); };
				Command.Click += delegate { log.Add(tag + " click"); };
				Command.CommandFired += delegate { log.Add(tag + " fired"); };
			}

			public override void InitializeCommands()
			{
				Initialized++;
				AddCommand(Command);
			}
		}

		[Fact]
		public void TopMostCommandWinsAndFiresBetweenFiringAndFired()
		{
			List<string> log = new List<string>();
			CommandManager manager = new CommandManager();
			manager.CommandFiring += delegate { log.Add("manager firing"); };
			manager.CommandFired += delegate { log.Add("manager fired"); };
			OneCommandContainer below = new OneCommandContainer("Save", log, "below");
			OneCommandContainer above = new OneCommandContainer("Save", log, "above");
			manager.MakeContainerActive(below, true);
			manager.MakeContainerActive(above, true);

			Assert.Same(above.Command, manager.GetCommand("Save"));
			Assert.True(manager.FireCommand("Save", this));
			Assert.Equal(new[] { "manager firing", "above firing", "above click", "above fired", "manager fired" }, log);

			// Deactivating the top container uncovers the one below; activating it again does
			// not make its commands a second time.
			manager.MakeContainerActive(above, false);
			Assert.Same(below.Command, manager.GetCommand("Save"));
			manager.MakeContainerActive(above, true);
			Assert.Equal(1, above.Initialized);
			Assert.Same(above.Command, manager.GetCommand("Save"));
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

			Assert.False(manager.FireCommand("Open", this));
			Assert.False(manager.FireCommand("Save", this));
			Assert.Empty(log);
		}

		[Fact]
		public void ListCommandFiresItsSelection()
		{
			CommandManager manager = new CommandManager();
			CommandContainer container = new CommandContainer();
			ListCommand zoom = new ListCommand("Zoom", "Zoom", "Zoom level");
			zoom.Values.AddRange(new[] { "50%", "100%" });
			int selected = -1;
			zoom.SelectedIndexChanged += delegate { selected = zoom.SelectedIndex; };
			container.AddCommand(zoom);
			manager.MakeContainerActive(container, true);

			zoom.SelectedIndex = 1;
			Assert.True(manager.FireCommand("Zoom", this));
			Assert.Equal(1, selected);
			Assert.Same(container, zoom.Owner);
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
			Assert.False(manager.ProcessShortcut(Keys.C));

			// While a ribbon text field is edited, keys are text, not commands.
			manager.InteractiveEditMode = true;
			Assert.False(manager.ProcessShortcut(Keys.Control | Keys.C));
			manager.InteractiveEditMode = false;

			// A command hidden by one of the same name above it keeps no shortcut.
			OneCommandContainer above = new OneCommandContainer("Delete", log, "above");
			manager.MakeContainerActive(above, true);
			Assert.False(manager.ProcessShortcut(Keys.Delete));

			Assert.Equal(new[] { "copy firing", "copy click", "copy fired" }, log);
		}
	}
}
