using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.EditorBase.CommandManager;
using IxdaLio.EditorBase.EditorComponentManager;
using IxdaLio.EditorBase.UserInterfaceProvider;
using Syncfusion.Windows.Forms.Tools;

namespace CycadProcess
{
	/// <summary>
	/// The main window: the ribbon and status bar of the user interface provider, the editor
	/// components "CommandManager" and "PropertyBrowser", and the commands of its ribbon and
	/// backstage. Each command is a SimpleCommand in the window's command container; its buttons
	/// fire it by name through the command manager.
	/// </summary>
	[Description("Main Form class.")]
	public partial class MainForm : Form, IEditorComponentContainer
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public MainForm()
		{
			this.Text = "CycadProcess";
			this.ClientSize = new Size(1200, 800);
			this.editorComponents = new EditorComponentDictionary(this);

			// Adds the ribbon (docked top), its backstage and the status bar (docked bottom).
			this.userInterface = new UserInterfaceProvider(this);

			this.commandManager = new CommandManager();
			this.editorComponents.Add("CommandManager", this.commandManager);

			this.propertyBrowser = new PropertyBrowser();
			this.propertyBrowser.Dock = DockStyle.Right;
			this.propertyBrowser.Width = 280;
			AddDocked(this.propertyBrowser);
			this.propertySplitter = new Splitter();
			this.propertySplitter.Dock = DockStyle.Right;
			AddDocked(this.propertySplitter);
			this.editorComponents.Add("PropertyBrowser", this.propertyBrowser);

			AddCommand("Exit", "Exit", "Close the program", delegate { BeginInvoke(new MethodInvoker(Close)); });
			AddCommand("Properties", "Properties", "Show or hide the property browser", delegate { ShowPropertyBrowser(!this.propertyBrowser.Visible); });
			CreateCanvas();
			AddCanvasCommands();
			AddReportCommands();
			this.commandManager.MakeContainerActive(this.commands, true);

			BuildBackStage();
			BuildHomeTab();
			BuildStyleTab();
		}
		#endregion Constructors

		#region Ribbon and backstage

		/// <summary>
		/// Fills the File backstage: its buttons and tabs in order, top to bottom.
		/// </summary>
		[Description("Fills the File backstage.")]
		private void BuildBackStage()
		{
			BuildFileBackStage();
			BuildOutputBackStage();
			BackStageButton exit = new BackStageButton();
			exit.Text = "Exit";
			exit.Click += Fire("Exit");
			this.userInterface.BackStageObj.Controls.Add(exit);
		}

		/// <summary>
		/// Builds the Home tab: its groups left to right, each with its command buttons.
		/// </summary>
		[Description("Builds the Home tab.")]
		private void BuildHomeTab()
		{
			ToolStripTabItem home = this.userInterface.CreateToolStripTabItem("Home", "H");
			this.userInterface.AddRibbonTabItem(home, "H");
			BuildCanvasGroups(home);
			BuildReportsGroup(home);

			ToolStripEx view = AddGroup(home, "View");
			AddButton(view, "Properties", "HomeClipProp.png", "P");
		}

		/// <summary>
		/// Adds a group (a ToolStripEx sized to its buttons) at the right of a ribbon tab.
		/// </summary>
		[Description("Adds a group at the right of a ribbon tab.")]
		private ToolStripEx AddGroup(ToolStripTabItem tab, string text)
		{
			ToolStripEx group = this.userInterface.CreateToolStripEx(tab.Text + text, text, 0);
			tab.Panel.Controls.Add(group);
			return group;
		}

		/// <summary>
		/// Adds a large button for a command of the window's container to a ribbon group; the
		/// button shows the command's text and description and fires the command.
		/// </summary>
		[Description("Adds a command button to a ribbon group.")]
		private IToolbarButton AddButton(ToolStrip group, string commandName, string imageFile, string accelerator)
		{
			ICommand command = this.commands.Commands[commandName];
			IToolbarButton button = this.userInterface.CreateCommandToolStripButton(TextImageRelation.ImageAboveText,
				ToolStripItemDisplayStyle.ImageAndText, command.Text, imageFile, command.Description, Fire(commandName), accelerator);
			group.Items.Add((ToolStripItem)button.TSButton);
			return button;
		}
		#endregion Ribbon and backstage

		#region Commands

		/// <summary>
		/// Adds a simple command to the window's command container.
		/// </summary>
		[Description("Adds a simple command to the window's command container.")]
		private SimpleCommand AddCommand(string name, string text, string description, EventHandler onClick)
		{
			SimpleCommand command = new SimpleCommand(name, text, description);
			command.Click += onClick;
			this.commands.AddCommand(command);
			return command;
		}

		/// <summary>
		/// An event handler that fires the named command through the command manager.
		/// </summary>
		[Description("An event handler that fires the named command.")]
		private EventHandler Fire(string commandName)
		{
			return delegate(object sender, EventArgs e) { this.commandManager.FireCommand(commandName, sender); };
		}
		#endregion Commands

		#region Layout

		/// <summary>
		/// Adds the main content (the drawing canvas) to fill the space the bars leave.
		/// </summary>
		[Description("Adds the main content of the window.")]
		private void AddContent(Control content)
		{
			content.Dock = DockStyle.Fill;
			AddDocked(content);
		}

		/// <summary>
		/// Adds a docked control inside the ones added before it (the ribbon and status bar first).
		/// </summary>
		[Description("Adds a docked control inside the ones added before it.")]
		private void AddDocked(Control control)
		{
			// The control in front is docked last, so it takes what the earlier ones leave.
			this.Controls.Add(control);
			control.BringToFront();
		}

		/// <summary>
		/// Shows or hides the property browser with its splitter.
		/// </summary>
		[Description("Shows or hides the property browser.")]
		private void ShowPropertyBrowser(bool visible)
		{
			this.propertyBrowser.Visible = visible;
			this.propertySplitter.Visible = visible;
		}

		/// <summary>
		/// Releases the user interface provider with the window.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.userInterface.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Layout

		#region IEditorComponentContainer Members

		/// <summary>
		/// The editor components, by name.
		/// </summary>
		[Description("The editor components, by name.")]
		public EditorComponentDictionary EditorComponents
		{
			get
			{
				return this.editorComponents;
			}
		}

		/// <summary>
		/// The top-level form: this window.
		/// </summary>
		[Description("The top-level form.")]
		public Form TopLevelForm
		{
			get
			{
				return this;
			}
		}
		#endregion IEditorComponentContainer Members

		#region Members

		[Description("The command manager.")]
		private CommandManager commandManager;

		[Description("The commands of the window's ribbon and backstage.")]
		private CommandContainer commands = new CommandContainer();

		[Description("The editor components.")]
		private EditorComponentDictionary editorComponents;

		[Description("The property browser.")]
		private PropertyBrowser propertyBrowser;

		[Description("The splitter beside the property browser.")]
		private Splitter propertySplitter;

		[Description("The user interface provider.")]
		private UserInterfaceProvider userInterface;
		#endregion Members
	}
}
