/*
 * Contract for a group of commands. Commands is the name-to-command map that
 * CommandContainerStack.FindTopMostCommand searches, InitializeCommands is the hook for setting
 * those commands up, and the image list and image base ID go with them.
 */
using System.ComponentModel;
using IxdaLio.ToolboxCore;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Container interface")]
	public interface ICommandContainer
	{
        [Description("Initializes the commands for the command container.")]
		void InitializeCommands();
		[Description("The CommandDictionary of the commands in this container")]
        CommandDictionary Commands
		{
			get;
		}
        [Description("The image base ID for this container.")]
		int ImageBaseID
		{
			get;
            set;
		}
        [Description("The command ImageList for the commands in this container")]
		SimpleImageList ImageList
		{
			get;
		}
	}
}
