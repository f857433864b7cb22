using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace DorvoTec
{
	/// <summary>
	/// The layout the unit parameter dialogs share: an entry dialog whose OK writes the values to
	/// the unit and closes only when ApplyParameters accepts them; otherwise it tells why and stays
	/// open. Cancel leaves the unit as it was.
	/// </summary>
	public class ParameterForm : EntryForm
	{
		/// <summary>
		/// Lays the dialog out like EntryForm and makes OK go through ApplyParameters.
		/// </summary>
		protected void InitializeParameters(string title, string caption, Control entry, int width, int entryHeight)
		{
			this.InitializeEntry(title, caption, entry, width, entryHeight);
			this.buttonOK.DialogResult = DialogResult.None;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
		}

		/// <summary>
		/// Writes the dialog's values to the unit. Returns null when they were written, otherwise
		/// the reason they were rejected (the unit is then left unchanged).
		/// </summary>
		public virtual string ApplyParameters()
		{
			return null;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string message = this.ApplyParameters();
			if (message == null)
			{
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		#region Layout helpers

		/// <summary>
		/// A spread with one sheet whose columns carry the given labels.
		/// </summary>
		protected static FpSpread CreateGrid(out SheetView sheet, params string[] labels)
		{
			FpSpread spread = new FpSpread();
			sheet = new SheetView();
			sheet.SheetName = "Sheet1";
			spread.Sheets.Add(sheet);
			sheet.ColumnCount = labels.Length;
			for (int i = 0; i < labels.Length; i++)
			{
				sheet.Columns[i].Label = labels[i];
				sheet.Columns[i].Width = 90;
			}
			return spread;
		}

		/// <summary>
		/// Locks the first columns of the sheet (the names the rows stand for).
		/// </summary>
		protected static void LockColumns(SheetView sheet, int columns)
		{
			if (sheet.RowCount > 0)
			{
				sheet.Cells[0, 0, sheet.RowCount - 1, columns - 1].Locked = true;
			}
			sheet.Protect = true;
		}

		/// <summary>
		/// Makes the cells of a column drop-down lists of the given items.
		/// </summary>
		protected static void SetChoices(SheetView sheet, int column, params string[] items)
		{
			if (sheet.RowCount > 0)
			{
				FarPoint.Win.Spread.CellType.ComboBoxCellType choices = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
				choices.Items = items;
				sheet.Cells[0, column, sheet.RowCount - 1, column].CellType = choices;
			}
		}

		/// <summary>
		/// Adds a caption and its control as the next row of a fields panel.
		/// </summary>
		protected static void AddField(Panel panel, string caption, Control control)
		{
			int top = panel.Controls.Count / 2 * 27;
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(0, top + 3);
			label.Text = caption;
			control.Location = new Point(170, top);
			control.Width = 150;
			control.TabIndex = panel.Controls.Count / 2;
			panel.Controls.Add(label);
			panel.Controls.Add(control);
		}

		/// <summary>
		/// The given items in their order, followed by a new item (made by create) for each of the
		/// unit's components that no item stands for. An item stands for a component when its key
		/// gives the component's chemical formula name and state. With solidsOnly only components
		/// in state "(s)" get an item.
		/// </summary>
		protected static List<T> ItemsForComponents<T>(IEnumerable items, IEnumerable components, bool solidsOnly,
			Func<T, string> formulaName, Func<T, string> state, Func<ProcessComponent, T> create)
		{
			List<T> result = new List<T>();
			if (items != null)
			{
				foreach (T item in items)
				{
					result.Add(item);
				}
			}
			if (components == null)
			{
				return result;
			}
			foreach (ProcessComponent component in components)
			{
				if (solidsOnly && component.State != "(s)")
				{
					continue;
				}
				if (!result.Exists(item => formulaName(item) == component.ChemicalFormulaName && state(item) == component.State))
				{
					result.Add(create(component));
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a number typed in the current culture. Returns null when it is one, otherwise the
		/// message that names the field.
		/// </summary>
		protected static string ReadNumber(string text, string name, out double value)
		{
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
			{
				return null;
			}
			return name + " must be a number: \"" + text + "\".";
		}

		/// <summary>
		/// Reads the numbers of one column, a row per value. Returns null when all are numbers,
		/// otherwise the message that names the first one that is not (by the name in column 0).
		/// </summary>
		protected static string ReadNumbers(SheetView sheet, int column, string name, out double[] values)
		{
			values = new double[sheet.RowCount];
			for (int row = 0; row < sheet.RowCount; row++)
			{
				string message = ReadNumber(sheet.Cells[row, column].Text, name + " " + sheet.Cells[row, 0].Text, out values[row]);
				if (message != null)
				{
					return message;
				}
			}
			return null;
		}

		#endregion
	}
}
