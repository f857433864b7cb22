/*
 * Contract for one user-facing instance bound by name to a command and to an ICommandManager,
 * reporting its own changes through PropertyChanged.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Instance interface.")]
	public interface ICommandInstance
	{
        [Description("The PropertyChanged event.")]
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// updateParts is an int, so a CommandInstanceUpdateParts combination has to be cast; for
        /// example, UpdateText | UpdateState gives 5.
        /// </summary>
        [Description("Updates the UI when changes are made to the command.")]
        void UpdateUI(int updateParts);
        [Description("The command manager object for this instance.")]
        ICommandManager CommandManager
		{
			get;            
			set;
		}
        [Description("The command name for this instance.")]
        string CommandName
		{
			get;
		}
		[Description("The description text for this instance.")]
        string Description
		{
			get;
			set;
		}
	}
}
