// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// Mouse, keyboard and editing of the spread: selecting, the text and drop-down editors, check box toggling.

using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class FpSpread
	{
		private EditorTextBox textEditor;
		private ComboBox comboEditor;
		private Control editor;
		private SheetView editSheet;
		private int editRow, editColumn;
		private int anchorRow, anchorColumn, endRow, endColumn;
		private bool dragging;

		/// <summary>A text box that keeps Enter, Escape and Tab for the spread.</summary>
		private class EditorTextBox : TextBox
		{
			protected override bool IsInputKey(Keys keyData)
			{
				Keys key = keyData & Keys.KeyCode;
				return key == Keys.Enter || key == Keys.Escape || key == Keys.Tab || base.IsInputKey(keyData);
			}
		}

		private void CreateEditors()
		{
			this.textEditor = new EditorTextBox { Visible = false, BorderStyle = BorderStyle.None };
			this.comboEditor = new ComboBox { Visible = false, DropDownStyle = ComboBoxStyle.DropDownList };
			this.textEditor.KeyDown += this.EditorKeyDown;
			this.comboEditor.KeyDown += this.EditorKeyDown;
			this.textEditor.LostFocus += (s, e) => this.EndEdit(true);
			this.comboEditor.LostFocus += (s, e) => { if (!this.comboEditor.DroppedDown) this.EndEdit(true); };
			this.comboEditor.DropDownClosed += this.ComboClosed;
			this.Controls.Add(this.textEditor);
			this.Controls.Add(this.comboEditor);
		}

		#region Editing

		/// <summary>Opens the editor of the active cell, with the given text or the cell's own.</summary>
		private void StartEdit(string text)
		{
			SheetView sheet = this.ActiveSheet;
			if (this.editor != null || sheet == null || !this.InSheet(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex))
			{
				return;
			}
			int row = sheet.ActiveRowIndex, column = sheet.ActiveColumnIndex;
			CellData data = sheet.DataArea.Find(row, column);
			ICellType type = this.CellTypeOf(sheet, data);
			if (!this.Editable(sheet, data) || type is CheckBoxCellType)
			{
				return;
			}
			this.EnsureVisible(sheet, row, column);
			Rectangle bounds = Rectangle.Intersect(this.CellBounds(sheet, row, column), this.dataBounds);
			this.editSheet = sheet;
			this.editRow = row;
			this.editColumn = column;
			ComboBoxCellType combo = type as ComboBoxCellType;
			this.editor = combo != null ? (Control)this.comboEditor : this.textEditor;
			this.EditModeOn?.Invoke(this, EventArgs.Empty);
			this.editor.Font = data?.Font ?? this.Font;
			if (combo != null)
			{
				this.comboEditor.Items.Clear();
				this.comboEditor.Items.AddRange(combo.Items ?? new string[0]);
				this.comboEditor.SelectedIndex = Array.IndexOf(combo.Items ?? new string[0], sheet.Cells[row, column].Text);
				this.comboEditor.Bounds = bounds;
			}
			else
			{
				this.textEditor.Multiline = type is TextCellType && ((TextCellType)type).Multiline;
				this.textEditor.Bounds = Rectangle.Inflate(bounds, -2, -2);
				this.textEditor.Text = text ?? sheet.Cells[row, column].Text;
			}
			this.editor.Visible = true;
			this.editor.Focus();
			if (combo != null)
			{
				this.comboEditor.DroppedDown = true;
			}
			else if (text != null)
			{
				this.textEditor.SelectionStart = this.textEditor.Text.Length;
			}
			else
			{
				this.textEditor.SelectAll();
			}
		}

		/// <summary>Closes the editor, writing its text into the cell when commit is set, and raises EditModeOff.</summary>
		private void EndEdit(bool commit)
		{
			Control closing = this.editor;
			if (closing == null)
			{
				return;
			}
			this.editor = null;
			if (commit)
			{
				this.editSheet.Cells[this.editRow, this.editColumn].Text = closing == this.comboEditor
					? this.comboEditor.SelectedItem as string ?? this.editSheet.Cells[this.editRow, this.editColumn].Text
					: this.textEditor.Text;
			}
			bool refocus = closing.Focused;
			closing.Visible = false;
			if (refocus)
			{
				this.Focus();
			}
			this.Invalidate();
			this.EditModeOff?.Invoke(this, EventArgs.Empty);
		}

		private void ComboClosed(object sender, EventArgs e)
		{
			if (this.editor != this.comboEditor)
			{
				return;
			}
			if (this.comboEditor.SelectedItem is string item)
			{
				this.editSheet.Cells[this.editRow, this.editColumn].Text = item;
			}
			this.ComboCloseUp?.Invoke(this, new EditorNotifyEventArgs(this.view, this.editRow, this.editColumn));
			this.EndEdit(false);
		}

		private void EditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				this.EndEdit(false);
			}
			else if (e.KeyCode == Keys.Enter && !(e.Shift && this.textEditor.Multiline))
			{
				this.EndEdit(true);
				this.MoveBy(1, 0, false);
			}
			else if (e.KeyCode == Keys.Tab)
			{
				this.EndEdit(true);
				this.MoveBy(0, e.Shift ? -1 : 1, false);
			}
			else
			{
				return;
			}
			e.Handled = e.SuppressKeyPress = true;
		}

		/// <summary>Flips a check box cell, as an edit of its own.</summary>
		private void Toggle(SheetView sheet, int row, int column)
		{
			this.EditModeOn?.Invoke(this, EventArgs.Empty);
			Cell cell = sheet.Cells[row, column];
			cell.Value = !(cell.Value is bool && (bool)cell.Value);
			this.EditModeOff?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Selection

		private bool InSheet(SheetView sheet, int row, int column)
		{
			return row >= 0 && column >= 0 && row < sheet.RowCount && column < sheet.ColumnCount;
		}

		/// <summary>Makes the cell active and selected, or (extend) selects from the anchor to it; raises SelectionChanged.</summary>
		private void MoveTo(SheetView sheet, int row, int column, bool extend)
		{
			if (sheet.RowCount == 0 || sheet.ColumnCount == 0)
			{
				return;
			}
			this.endRow = row = Math.Max(0, Math.Min(sheet.RowCount - 1, row));
			this.endColumn = column = Math.Max(0, Math.Min(sheet.ColumnCount - 1, column));
			if (!extend)
			{
				this.anchorRow = row;
				this.anchorColumn = column;
				sheet.SetActiveCell(row, column, false);
			}
			sheet.Select(new CellRange(Math.Min(row, this.anchorRow), Math.Min(column, this.anchorColumn),
				Math.Abs(row - this.anchorRow) + 1, Math.Abs(column - this.anchorColumn) + 1));
			this.EnsureVisible(sheet, row, column);
			this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(this.view));
		}

		private void MoveBy(int rows, int columns, bool extend)
		{
			SheetView sheet = this.ActiveSheet;
			if (sheet != null)
			{
				this.MoveTo(sheet, (extend ? this.endRow : sheet.ActiveRowIndex) + rows, (extend ? this.endColumn : sheet.ActiveColumnIndex) + columns, extend);
			}
		}

		/// <summary>Selects whole rows or columns from a header click.</summary>
		private void SelectLine(SheetView sheet, int row, int column)
		{
			sheet.SetActiveCell(Math.Max(0, row), Math.Max(0, column), false);
			sheet.Select(row < 0 ? new CellRange(0, column, sheet.RowCount, 1) : new CellRange(row, 0, 1, sheet.ColumnCount));
			this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(this.view));
		}

		#endregion

		#region Mouse and keys

		/// <summary>The data cell under the point (the anchor of a span), or (-1, -1).</summary>
		private Point DataCellAt(SheetView sheet, Point p)
		{
			int row = ItemAt(sheet.DataArea.Rows, this.topRow, p.Y - this.dataBounds.Y);
			int column = ItemAt(sheet.DataArea.Columns, this.leftColumn, p.X - this.dataBounds.X);
			CellRange span = row < 0 || column < 0 ? null : sheet.DataArea.SpanAt(row, column);
			return row < 0 || column < 0 ? new Point(-1, -1) : span != null ? new Point(span.Column, span.Row) : new Point(column, row);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.EndEdit(true);
			this.Focus();
			SheetView sheet = this.ActiveSheet;
			if (sheet != null && this.dataBounds.Contains(e.Location))
			{
				Point cell = this.DataCellAt(sheet, e.Location);
				if (cell.X < 0)
				{
					return;
				}
				this.MoveTo(sheet, cell.Y, cell.X, (Control.ModifierKeys & Keys.Shift) != 0);
				this.dragging = e.Button == MouseButtons.Left;
				this.CellClick?.Invoke(this, new CellClickEventArgs(this.view, cell.Y, cell.X));
				CellData data = sheet.DataArea.Find(cell.Y, cell.X);
				ICellType type = this.CellTypeOf(sheet, data);
				if (e.Button == MouseButtons.Left && this.Editable(sheet, data) && (Control.ModifierKeys & Keys.Shift) == 0)
				{
					if (type is CheckBoxCellType)
					{
						this.Toggle(sheet, cell.Y, cell.X);
					}
					else if (type is ComboBoxCellType)
					{
						this.dragging = false;
						this.StartEdit(null);
					}
				}
			}
			else if (sheet != null && this.columnHeaderBounds.Contains(e.Location))
			{
				int column = ItemAt(sheet.DataArea.Columns, this.leftColumn, e.X - this.columnHeaderBounds.X);
				if (column >= 0)
				{
					this.SelectLine(sheet, -1, column);
				}
			}
			else if (sheet != null && this.rowHeaderBounds.Contains(e.Location))
			{
				int row = ItemAt(sheet.DataArea.Rows, this.topRow, e.Y - this.rowHeaderBounds.Y);
				if (row >= 0)
				{
					this.SelectLine(sheet, row, -1);
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			SheetView sheet = this.ActiveSheet;
			if (this.dragging && sheet != null && e.Button == MouseButtons.Left)
			{
				Point cell = this.DataCellAt(sheet, e.Location);
				if (cell.X >= 0 && (cell.Y != this.endRow || cell.X != this.endColumn))
				{
					this.MoveTo(sheet, cell.Y, cell.X, true);
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.dragging = false;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (this.ActiveSheet != null && this.dataBounds.Contains(e.Location))
			{
				this.StartEdit(null);
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Enter:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			SheetView sheet = this.ActiveSheet;
			if (sheet == null || e.Handled)
			{
				return;
			}
			// Only the arrows, Enter, F2, Ctrl+C, Ctrl+V and Space act here in this stub, while
			// Spread's default input maps also bind keys such as Home, End, Page Up and Page Down.
			switch (e.KeyCode)
			{
				case Keys.Up: this.MoveBy(-1, 0, e.Shift); break;
				case Keys.Down: this.MoveBy(1, 0, e.Shift); break;
				case Keys.Left: this.MoveBy(0, -1, e.Shift); break;
				case Keys.Right: this.MoveBy(0, 1, e.Shift); break;
				case Keys.Enter: this.MoveBy(1, 0, false); break;
				case Keys.F2: this.StartEdit(null); break;
				case Keys.C: if (e.Control) sheet.ClipboardCopy(); break;
				case Keys.V: if (e.Control) sheet.ClipboardPaste(); break;
				case Keys.Space:
					CellData data = sheet.DataArea.Find(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
					if (this.InSheet(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex) && this.Editable(sheet, data) && this.CellTypeOf(sheet, data) is CheckBoxCellType)
					{
						this.Toggle(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
					}
					break;
			}
		}

		/// <summary>Typing into a cell opens its editor with the typed character (check boxes take Space in OnKeyDown).</summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled && !char.IsControl(e.KeyChar))
			{
				this.StartEdit(e.KeyChar.ToString());
				e.Handled = true;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.Invalidate();
		}

		#endregion
	}
}
