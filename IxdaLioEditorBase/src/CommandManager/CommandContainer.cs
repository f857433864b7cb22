using System.ComponentModel;
using IxdaLio.ToolboxCore;

namespace IxdaLio.EditorBase.CommandManager
{
	/// <summary>
	/// A set of named commands that a command manager activates and deactivates together. A
	/// subclass adds its commands in InitializeCommands, which the manager calls the first time
	/// the container is made active.
	/// </summary>
	[Description("Command Container class.")]
	public class CommandContainer : ICommandContainer
	{
		[Description("The commands of this container.")]
		private CommandDictionary commands = new CommandDictionary();

		[Description("The image base ID for this container.")]
		private int imageBaseID;

		[Description("The command images of this container.")]
		private SimpleImageList imageList = new SimpleImageList();

		[Description("Adds a command under its name and makes this container its owner.")]
		public void AddCommand(ICommand command)
		{
			// Add throws when the name is already taken, before the owner is changed.
			this.commands.Add(command.Name, command);
			command.Owner = this;
		}

		[Description("Initializes the commands for the command container.")]
		public virtual void InitializeCommands()
		{
		}

		[Description("The CommandDictionary of the commands in this container")]
		public CommandDictionary Commands
		{
			get
			{
				return this.commands;
			}
		}

		[Description("The image base ID for this container.")]
		public int ImageBaseID
		{
			get
			{
				return this.imageBaseID;
			}
			set
			{
				this.imageBaseID = value;
			}
		}

		[Description("The command ImageList for the commands in this container")]
		public SimpleImageList ImageList
		{
			get
			{
				return this.imageList;
			}
		}
	}
}
