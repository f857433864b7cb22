namespace IxdaLio.CycadDOM.Actions
{
	#region Using Directives

	using IxdaLio.CycadDOM.Logging;

	#endregion

	/// <summary>
	/// An undoable step that an element records itself (for example a table cell edit), handed
	/// to <see cref="ActionUtility.RaiseEndInternalActionEvent"/>.
	/// </summary>
	public interface IInternalAction
	{
		/// <summary>
		/// Gets the name of the action (shown as "Undo name").
		/// </summary>
		string ActionName { get; }

		/// <summary>
		/// Gets the description of the action.
		/// </summary>
		string ActionDescription { get; }

		/// <summary>
		/// Replays the action recorded to a journal.
		/// </summary>
		void PlaybackAction();

		/// <summary>
		/// Undoes the action.
		/// </summary>
		void Undo();

		/// <summary>
		/// Redoes the action after it was undone.
		/// </summary>
		void Redo();

		/// <summary>
		/// Writes the action to the log system.
		/// </summary>
		void LogAction(ILogSystem logSystem);
	}
}
