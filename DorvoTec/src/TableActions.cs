/*
 * Records undoable structure changes to a table. Four small action classes each fix two flags, row
 * or column and insert or remove, and pass the index to one shared base. Undo reverses the change
 * and Redo repeats it, both through the private Insert and Remove helpers. An action must be built
 * while the table is still in its state before the change, because a removal reads the cells and
 * size at that index then.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Logging;
using IxdaLio.CycadDOM.Measurement;
using System.Collections.Generic;
using System.ComponentModel;

namespace DorvoTec
{
	/// <summary>
	/// Undo step for inserting or removing one row or column of a table. It is built before the
	/// change with the index the change applies to; for a removal it keeps the texts of the cells
	/// removed (and the height or width of an extended table's row or column), so undoing puts
	/// them back. The removal of the last row or column is refused by the table, and then undo and
	/// redo change nothing.
	/// </summary>
	internal abstract class TableStructureAction : IInternalAction
	{
		/// <summary>
		/// Position of the row or column. The same index is used for the change, its reversal and
		/// the restored texts.
		/// </summary>
		private int index;
		private bool isRow;
		private bool isInsert;
		private List<string> removedCells = new List<string>();
		private MeasurementUnit removedSize;
		private bool refused;
		private TableElement tableElement;

		protected TableStructureAction(int index, TableElement tableElement, bool isRow, bool isInsert)
		{
			this.index = index;
			this.tableElement = tableElement;
			this.isRow = isRow;
			this.isInsert = isInsert;
			if (!isInsert)
			{
				// Cells are indexed [column, row]. Removing row 1 of a table with 4 columns reads
				// [0,1] through [3,1], which is four texts in column order.
				int count = isRow ? tableElement.NumberOfColumns : tableElement.NumberOfRows;
				for (int i = 0; i < count; i++)
				{
					removedCells.Add(isRow ? tableElement[i, index] : tableElement[index, i]);
				}
				// Counted before the change. A row removal from a table with one row left sets
				// refused to true, and then no size is read.
				refused = (isRow ? tableElement.NumberOfRows : tableElement.NumberOfColumns) == 1;
				TableElementExtended extended = tableElement as TableElementExtended;
				if (extended != null && !refused)
				{
					// An extended table keeps a size for each row or column. It is saved here so
					// Undo can set it again.
					removedSize = (MeasurementUnit)(isRow ? extended.Rows : extended.Columns)[index];
				}
			}
		}

		#region IInternalAction Members

		[Description("The action name for the action.")]
		public string ActionName
		{
			get
			{
				return (isInsert ? "Insert " : "Remove ") + (isRow ? "row" : "column");
			}
		}

		[Description("The action description for the action.")]
		public string ActionDescription
		{
			get
			{
				return ActionName + " of a table";
			}
		}

		[Description("This is called to replay an action recorded to a journal.")]
		public void PlaybackAction()
		{
		}

		[Description("This is called to undo an action recorded as an undoable event.")]
		public void Undo()
		{
			if (refused)
			{
				return;
			}
			if (isInsert)
			{
				Remove();
			}
			else
			{
				// The row or column is inserted first, so the index exists before its size and
				// texts are set on it.
				Insert();
				TableElementExtended extended = tableElement as TableElementExtended;
				if (extended != null && isRow)
				{
					extended.SetRowHeight(index, removedSize);
				}
				else if (extended != null)
				{
					extended.SetColWidth(index, removedSize);
				}
				for (int i = 0; i < removedCells.Count; i++)
				{
					if (isRow)
					{
						tableElement[i, index] = removedCells[i];
					}
					else
					{
						tableElement[index, i] = removedCells[i];
					}
				}
			}
			// Invalidate follows each applied change. A refused action returns before reaching it.
			tableElement.Invalidate();
		}

		[Description("This is called to redo an action recorded as an undoable event.")]
		public void Redo()
		{
			if (refused)
			{
				return;
			}
			if (isInsert)
			{
				// Redo applies the recorded change again at the same index.
				Insert();
			}
			else
			{
				Remove();
			}
			tableElement.Invalidate();
		}

		[Description("Logs the action to the provided log system.")]
		public void LogAction(ILogSystem logSystem)
		{
		}

		#endregion

		private void Insert()
		{
			if (isRow)
			{
				tableElement.InsertRow(index);
			}
			else
			{
				tableElement.InsertColumn(index);
			}
		}

		private void Remove()
		{
			if (isRow)
			{
				tableElement.RemoveRow(index);
			}
			else
			{
				tableElement.RemoveColumn(index);
			}
		}
	}

	/// <summary>
	/// Each subclass only fixes the two flags. This one passes row and insert.
	/// </summary>
	internal class InsertRowAction : TableStructureAction
	{
		public InsertRowAction(int rowIndex, TableElement tableElement)
			: base(rowIndex, tableElement, true, true)
		{
		}
	}

	internal class RemoveRowAction : TableStructureAction
	{
		public RemoveRowAction(int rowIndex, TableElement tableElement)
			: base(rowIndex, tableElement, true, false)
		{
		}
	}

	internal class InsertColumnAction : TableStructureAction
	{
		public InsertColumnAction(int colIndex, TableElement tableElement)
			: base(colIndex, tableElement, false, true)
		{
		}
	}

	internal class RemoveColumnAction : TableStructureAction
	{
		public RemoveColumnAction(int colIndex, TableElement tableElement)
			: base(colIndex, tableElement, false, false)
		{
		}
	}
}
