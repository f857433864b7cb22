/*
 * Makes one cell edit in a table undoable. The constructor captures the cell text that Undo
 * restores. Undo first saves the cell's current text and then writes the captured text back. Redo
 * writes that saved text again, so it needs a prior Undo to have anything to write. Each of the
 * two repaints the table after writing.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Logging;
using System.ComponentModel;

namespace DorvoTec
{
	internal class EditTextAction: IInternalAction
	{
		private int colIndex;
		private int rowIndex;
		private string undoCellText;
		private string redoCellText;
		private TableElement tableElement;


		public EditTextAction(int colIndex, int rowIndex, string cellText, TableElement tableElement)
		{
			this.colIndex = colIndex;
			this.rowIndex = rowIndex;
			// cellText is the value Undo puts back, so the caller should pass the cell's text from
			// before the edit.
			undoCellText = cellText;
			this.tableElement = tableElement;
		}

		#region IInternalAction Members

		[Description("The action name for the action.")]
		public string ActionName
		{
			get
			{
				return "Edit text";
			}
		}

		[Description("The action description for the action.")]
		public string ActionDescription
		{
			get
			{
				return "Edit text in a table cell";
			}
		}

		[Description("This is called to replay an action recorded to a journal.")]
		public void PlaybackAction()
		{
		}

		[Description("This is called to undo an action recorded as an undoable event.")]
		public void Undo()
		{
			redoCellText = tableElement[colIndex,rowIndex];
			tableElement[colIndex,rowIndex] = undoCellText;
			tableElement.Invalidate();
		}

		[Description("This is called to redo an action recorded as an undoable event.")]
		public void Redo()
		{
			tableElement[colIndex,rowIndex] = redoCellText;
			tableElement.Invalidate();
		}

		[Description("Logs the action to the provided log system.")]
		public void LogAction(ILogSystem logSystem)
		{
		}
		
		#endregion
	}
}
