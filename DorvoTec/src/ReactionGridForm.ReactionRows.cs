/*
 * Handles the reaction editor's grid events: adding, inserting, deleting, copying and pasting rows
 * on the Reactions and Reaction Equilibrium tabs, and keeping cell values consistent after edits
 * and dropdown choices. The shared reactionList mirrors both grids in one sequence, the
 * fpSpread1_Sheet1 rows first and the fpSpread3_Sheet1 rows after them, so an equilibrium row is
 * found at its grid index plus the reaction row count. The selected tab's caption text decides
 * which grid each handler touches. Edit and dropdown handlers pass through CheckReactionText,
 * CheckReactionType, CheckReactionCalculation and CheckParameters, which rewrite cell text in
 * place. Most handlers that change data end by switching OK off and Apply on.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ReactionGrid.
	/// </summary>
	public partial class ReactionGridForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Appends a new row to the grid on the selected tab, fills it with default text and
        /// dropdowns, and adds a matching Reaction to reactionList where it keeps reaction rows
        /// ahead of equilibrium rows. On any other tab the grids are left alone, but ApplyChanges
        /// and DisplayRxns still run.
        /// </summary>
        private void OnAddReaction(object sender, System.EventArgs e)
        {
            //add a reaction

            //get the tab selected
            if (this.tabControl1.SelectedTab.Text == "Reactions")
            {
                //add reaction
                this.fpSpread1_Sheet1.Rows.Count++;
                this.fpSpread1_Sheet1.SetActiveCell(fpSpread1_Sheet1.Rows.Count, 0, false);
                // Inserting at Rows.Count - 1 rather than appending puts the new reaction after
                // the existing reaction rows and before every equilibrium reaction. Example: with
                // 3 reaction rows and 2 equilibrium rows the count becomes 4 and the Reaction goes
                // to index 3, giving r0, r1, r2, new, e0, e1.
                this.reactionList.Insert(this.fpSpread1_Sheet1.Rows.Count - 1, new Reaction());
                // Cell 0 is the ReactionText
                int nRow = fpSpread1_Sheet1.Rows.Count - 1;
                // The reaction text starts as a bare arrow and the expression as "ext = ", the
                // prefix CheckReactionType keeps for Extent rows.
                fpSpread1_Sheet1.Cells[nRow, 0].Text = " -> ";
                fpSpread1_Sheet1.Cells[nRow, 1].Text = "ext = ";

                //add the dropdown menu for reversibility
                ComboBoxCellType combo5 = new ComboBoxCellType(); //Reactions
                ComboBoxCellType combo1 = new ComboBoxCellType(); //Calculation Type
                ComboBoxCellType ynCombo = new ComboBoxCellType(); //User enter parameters
                // The reversibility list holds the three eReactionReversible names; the value
                // later written to column 2 must match one of these strings exactly for OnPaste
                // and CheckReactionCalculation to recognise it.
                combo5.Items = new string[3] { eReactionReversible.Extent.ToString(), eReactionReversible.Irreversible.ToString(), eReactionReversible.Equilibrium.ToString() };
                // The calculation-type list depends on the process unit, tested in this order:
                // IHeapLeachDynamic, then RotaryKilnCocurrent or IRoasterCocurrent, then
                // IPlugFlowReactor, with generalItems for anything else. A unit passing more than
                // one test gets the first matching list.
                if (this.processUnit is IHeapLeachDynamic)
                    combo1.Items = this.heapLeachItems;
                else if ((this.processUnit is RotaryKilnCocurrent) || (this.processUnit is IRoasterCocurrent))
                    combo1.Items = this.rotaryKilnItems;
                else if ((this.processUnit is IPlugFlowReactor))
                    combo1.Items = this.plugFlowReactorItems;
                else
                    combo1.Items = this.generalItems;

                // "No" is listed first, so Items[0] written to column 4 below makes an added row
                // default to No.
                ynCombo.Items = new string[2] { "No", "Yes" };
                this.fpSpread1_Sheet1.Cells[nRow, 2].CellType = combo5;
                this.fpSpread1_Sheet1.Cells[nRow, 3].CellType = combo1; //Cell index 3 is reactioncalculation type
                this.fpSpread1_Sheet1.Cells[nRow, 4].CellType = ynCombo;

                // Extent reversibility with DefinedConversion is a pair CheckReactionCalculation
                // leaves as it is; the order in column 5 starts at 1.0.
                this.fpSpread1_Sheet1.Cells[nRow, 2].Value = eReactionReversible.Extent.ToString();
                this.fpSpread1_Sheet1.Cells[nRow, 3].Value = eReactionCalcType.DefinedConversion.ToString();
                this.fpSpread1_Sheet1.Cells[nRow, 4].Value = ynCombo.Items[0].ToString();
                this.fpSpread1_Sheet1.Cells[nRow, 5].Text = "1.0"; // Cell index 5 is the order of reaction
            }

            // A separate if rather than else-if; the caption can equal only one of the two
            // strings, so at most one branch runs.
            if (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                /*add equilibrium reaction*/
                this.fpSpread3_Sheet1.Rows.Count++;
                this.fpSpread3_Sheet1.SetActiveCell(fpSpread3_Sheet1.Rows.Count, 0, false);
                
                //add the dropdown menu for the calculation type
                ComboBoxCellType combo4 = new ComboBoxCellType();
                // Six eReactionEqCalcType names make up the equilibrium calculation list; this
                // method writes no value into column 2, while the Reaction itself carries
                // GasPhase.
                combo4.Items = new string[6]{ eReactionEqCalcType.GasPhase.ToString(), eReactionEqCalcType.AqueousPhase.ToString(), eReactionEqCalcType.AqueousPrecipitation.ToString(),
                                              eReactionEqCalcType.WaterHydrolysis.ToString(), eReactionEqCalcType.HenrysLaw.ToString(), eReactionEqCalcType.VapourLiquidEquilibrium.ToString()};

                // The new equilibrium row is always last, and its Reaction is appended to the end
                // of reactionList, which is where equilibrium reactions sit.
                int nRow = fpSpread3_Sheet1.Rows.Count - 1;
                this.fpSpread3_Sheet1.Cells[nRow, 2].CellType = combo4;
                
                //create the name
                fpSpread3_Sheet1.Cells[nRow, 0].Text = " = ";
                fpSpread3_Sheet1.Cells[nRow, 1].Text = "eq = ";
                // Every equilibrium Reaction gets Equilibrium reversibility, the same value
                // OnPaste forces on each equilibrium row.
                Reaction r = new Reaction();
                r.ReactionCalculationType = eReactionCalcType.GasPhase;
                r.Reversible = eReactionReversible.Equilibrium;
                this.reactionList.Add(r);
            }

            // Here ApplyChanges runs before DisplayRxns.
            this.ApplyChanges();
            this.DisplayRxns();

            // Marks the form as having pending edits: when OK is enabled it is switched off and
            // Apply switched on; when OK is already off both buttons stay as they are. The same
            // block recurs in the other handlers.
            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }

        /// <summary>
        /// Puts a new default row at the selected position of the grid on the current tab and
        /// inserts its Reaction at the matching index of reactionList; the position is
        /// reactionSelected as it stands after GetSelectedReaction.
        /// </summary>
        private void OnInsertReaction(object sender, System.EventArgs e)
        {
            this.GetSelectedReaction();
            if (this.tabControl1.SelectedTab.Text == "Reactions")
            {
                // Column layout of the reactions grid; the other handlers address the same columns
                // by the literal indexes 0 to 5.
                const int COL_TEXT = 0, COL_EXPRESSION = 1, COL_REVERSIBILITY=2,
                    COL_REACTIONCALCTYPE=3, COL_USERPARAMETERS=4, COL_ORDER=5;
                int Row = this.reactionSelected;

                //add a new reaction
                this.fpSpread1_Sheet1.Rows.Count++;
                Reaction r = new Reaction();

                // The row count grows by one, but the default text and dropdowns are written into
                // row Row itself, the selected index, not into a row at the end.
                this.fpSpread1_Sheet1.Cells[Row, COL_TEXT].Text = " -> ";
                // ReactionText and ExpressionText are read back from the cells, so the Reaction
                // holds exactly the text the grid shows.
                r.ReactionText = this.fpSpread1_Sheet1.Cells[Row, COL_TEXT].Text;
                
                this.fpSpread1_Sheet1.Cells[Row, COL_EXPRESSION].Text = "ext = ";
                r.ExpressionText = this.fpSpread1_Sheet1.Cells[Row, COL_EXPRESSION].Text;

                //add the dropdown menu for reversibility
                ComboBoxCellType combo5 = new ComboBoxCellType(); //Reaction type
                ComboBoxCellType combo1 = new ComboBoxCellType(); //Reactioncalculation type
                ComboBoxCellType ynCombo = new ComboBoxCellType(); //User enter parameters

                combo5.Items = new string[3] { eReactionReversible.Extent.ToString(), eReactionReversible.Irreversible.ToString(), eReactionReversible.Equilibrium.ToString() };

                // Same process-unit test order as OnAddReaction.
                if (this.processUnit is IHeapLeachDynamic) combo1.Items = this.heapLeachItems;
                else if ((this.processUnit is RotaryKilnCocurrent) || (this.processUnit is IRoasterCocurrent))
                    combo1.Items = this.rotaryKilnItems;
                else if ((this.processUnit is IPlugFlowReactor))
                    combo1.Items = this.plugFlowReactorItems;
                else
                    combo1.Items = this.generalItems;

                // "Yes" is listed first here, so Items[0] makes an inserted row default to Yes in
                // column 4, while a row from OnAddReaction defaults to No.
                ynCombo.Items = new string[2] { "Yes", "No" };
                this.fpSpread1_Sheet1.Cells[Row, COL_REVERSIBILITY].CellType = combo5;
                this.fpSpread1_Sheet1.Cells[Row, COL_REACTIONCALCTYPE].CellType = combo1;
                this.fpSpread1_Sheet1.Cells[Row, COL_USERPARAMETERS].CellType = ynCombo;

                // Reversibility and calculation type are set on both the Reaction and the cells so
                // the two agree: Extent and DefinedConversion.
                r.Reversible = eReactionReversible.Extent;
                this.fpSpread1_Sheet1.Cells[Row, COL_REVERSIBILITY].Value = eReactionReversible.Extent.ToString();

                r.ReactionCalculationType = eReactionCalcType.DefinedConversion;
                this.fpSpread1_Sheet1.Cells[Row, COL_REACTIONCALCTYPE].Value = eReactionCalcType.DefinedConversion.ToString(); ;
                this.fpSpread1_Sheet1.Cells[Row, COL_USERPARAMETERS].Value = ynCombo.Items[0].ToString();
                this.fpSpread1_Sheet1.Cells[Row, COL_ORDER].Text = "1.0";

                // For reaction rows the grid index is also the list index, since reaction rows
                // open reactionList. Example: selecting row 2 puts the Reaction at index 2 and
                // moves the old index-2 reaction and every equilibrium reaction up by one.
                this.reactionList.Insert(this.reactionSelected, r);
            }

            //insert equilibrium reaction
            else if (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                // The equilibrium grid grows by one row, and the defaults go into the selected row
                // nRow.
                this.fpSpread3_Sheet1.Rows.Count++;

                //add the dropdown menu for the calculation type
                ComboBoxCellType combo4 = new ComboBoxCellType();
                combo4.Items = new string[6] { eReactionEqCalcType.GasPhase.ToString(), eReactionEqCalcType.AqueousPhase.ToString(), eReactionEqCalcType.AqueousPrecipitation.ToString(),
                                               eReactionEqCalcType.WaterHydrolysis.ToString(), eReactionEqCalcType.HenrysLaw.ToString(), eReactionEqCalcType.VapourLiquidEquilibrium.ToString()};
                int nRow = this.reactionSelected;
                this.fpSpread3_Sheet1.Cells[nRow, 2].CellType = combo4;

                Reaction r = new Reaction();
                // An inserted equilibrium reaction defaults to AqueousPhase, on the Reaction and
                // in column 2, whereas OnAddReaction uses GasPhase.
                r.ReactionCalculationType = eReactionCalcType.AqueousPhase;
                this.fpSpread3_Sheet1.Cells[nRow, 2].Value = eReactionEqCalcType.AqueousPhase.ToString();

                this.fpSpread3_Sheet1.Cells[nRow, 0].Text = " = ";
                r.ReactionText = this.fpSpread3_Sheet1.Cells[nRow, 0].Text;

                this.fpSpread3_Sheet1.Cells[nRow, 1].Text = "eq = ";
                r.ExpressionText = this.fpSpread3_Sheet1.Cells[nRow, 1].Text;

                r.ReactionCalculationType = eReactionCalcType.AqueousPhase;
                r.Reversible = eReactionReversible.Equilibrium;
                // Equilibrium reactions follow all reaction rows in reactionList, so the grid
                // index is offset by fpSpread1_Sheet1.RowCount. Example: with 4 reaction rows,
                // inserting at equilibrium row 1 puts the Reaction at list index 5.
                this.reactionList.Insert(this.reactionSelected + this.fpSpread1_Sheet1.RowCount, r);
            }

            // Here DisplayRxns runs before ApplyChanges, the reverse of OnAddReaction.
            this.DisplayRxns();
            this.ApplyChanges();

            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }

            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }

        /// <summary>
        /// Removes the Reaction at the selected index and shrinks the grid on the current tab by
        /// one row.
        /// </summary>
        private void OnDeleteReaction(object sender, System.EventArgs e)
        {
            GetSelectedReaction();

            int nRow = this.reactionSelected;

            if (this.tabControl1.SelectedTab.Text == "Reactions")
            {
                // For reaction rows reactionSelected is used directly as the list index.
                this.reactionList.RemoveAt(nRow);
                // Decrementing Rows.Count drops the sheet's last row; DisplayRxns is then called.
                this.fpSpread1_Sheet1.Rows.Count--;
            }
            //delete equilibrium reactions
            else if (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                // Equilibrium rows sit after the reaction rows in reactionList. Example: with 3
                // reaction rows, deleting equilibrium row 0 removes list index 3. The offset
                // depends only on fpSpread1, which this branch leaves unchanged.
                this.reactionList.RemoveAt(nRow + this.fpSpread1_Sheet1.Rows.Count);
                this.fpSpread3_Sheet1.Rows.Count--;
            }

            // Unlike add and insert, this handler does not call ApplyChanges.
            this.DisplayRxns();

            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }

        /// <summary>
        /// Remembers the clicked row in rowClicked so the reaction-text check can use it even when
        /// no edit takes place.
        /// </summary>
        private void fpSpread1_CellClick(object sender, System.EventArgs e)
        {
            //get the row clicked this is used so reacation token can be checked without an edit change
            int rowClicked_ = ((CellClickEventArgs)e).Row;

            this.rowClicked = rowClicked_;
        }


        private void fpSpread1_EditModeOff(object sender, System.EventArgs e)
        {
            // rowClicked is overwritten from the active row of the sheet that raised the event, so
            // the value from a click does not reach this check.
            this.rowClicked = ((FpSpread)sender).ActiveSheet.ActiveRowIndex;
            const int colText = 0;
            //check the reaction tokens
            if (this.rowClicked > -1 && this.rowClicked < this.fpSpread1_Sheet1.RowCount)
            {
                string tempStr = fpSpread1_Sheet1.Cells[this.rowClicked, colText].Text;
                // CheckReactionText returns the text to keep, which replaces the cell text; the
                // reactionText field is then tested to see whether the check succeeded.
                string retStr = this.CheckReactionText(tempStr);
                this.fpSpread1_Sheet1.Cells[this.rowClicked, colText].Text = retStr;
            }

            // On failure the message is shown and the method returns before the OK/Apply block, so
            // the buttons are not switched for this edit.
            if (this.reactionText == false)
            {
                MessageBox.Show("Error in reaction!\nCycad has failed to automatically correct it");
                return;
            }

            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }

        /// <summary>
        /// Any edit finishing in fpSpread4 only marks pending changes.
        /// </summary>
        private void fpSpread4_EditModeOff(object sender, System.EventArgs e)
        {
            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }
        /// <summary>
        /// Marks pending changes, then mirrors the edited value across the two square blocks of
        /// fpSpread5 that start at column 7, each numOfOtherYields (n) columns wide.
        /// </summary>
        private void fpSpread5_EditModeOff(object sender, System.EventArgs e)
        {
            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }

            //cell index
            int col = ((FpSpread)sender).ActiveSheet.ActiveCell.Row.Index;
            // col holds the active row index and row holds the active column index; the arithmetic
            // below relies on that.
            int row = ((FpSpread)sender).ActiveSheet.ActiveCell.Column.Index;

            // Number of other yields
            int numOfOtherYields = this.componentsList.Count;

            // The first block covers columns 7 to 6 + n. Cell (r, c) is copied to (c - 7, r + 7),
            // its mirror about the block's diagonal. Example: n = 3, editing row 0 column 9 writes
            // row 2 column 7; row 1 column 8 maps onto itself.
            if ((row > 6) && (row < 7 + numOfOtherYields))
            {
                //mineral section
                int xcol = row - 7;
                int xrow = col + 7;

                this.fpSpread5_Sheet1.Cells[xcol, xrow].Text = this.fpSpread5_Sheet1.Cells[col, row].Text;

            }
            // The second block covers columns 7 + n to 6 + 2n, mirrored to (c - 7 - n, r + 7 + n).
            // Example: n = 3, editing row 0 column 11 writes row 1 column 10. An empty
            // componentsList makes both ranges empty.
            if ((row > 6 + numOfOtherYields) && (row < 7 + 2 * numOfOtherYields))
            {
                //elements section
                int xcol = row - 7 - numOfOtherYields;
                int xrow = col + 7 + numOfOtherYields;
                this.fpSpread5_Sheet1.Cells[xcol, xrow].Text = this.fpSpread5_Sheet1.Cells[col, row].Text;
            }
        }

        /// <summary>
        /// Marks pending changes as soon as fpSpread5 is edited, before edit mode ends.
        /// </summary>
        private void fpSpread5_Edit(object sender, System.EventArgs e)
        {
            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }

        /// <summary>
        /// Dispatches on the column of the dropdown just closed in the reactions grid; as in
        /// fpSpread5_EditModeOff, col holds the row index and row the column index.
        /// </summary>
        private void fpSpread1_ComboCloseUp(object sender, EditorNotifyEventArgs e)
        {
            //cell index
            int col = ((FpSpread)sender).ActiveSheet.ActiveCell.Row.Index;
            int row = ((FpSpread)sender).ActiveSheet.ActiveCell.Column.Index;

            const int COLREVERSIBILITY=2;
            const int COLCALCTYPE=3;
            const int COLUSERPARAM = 4;

            if (row == COLREVERSIBILITY)
            {
                // Column 2 is reversibility: CheckReactionType rewrites the row's calculation
                // type, user-parameter flag, expression prefix and reaction separator to fit it.
                this.CheckReactionType(col);
            }
            else if (row == COLCALCTYPE)
            {
                // Check to make sure the reaction calculation type is correct
                this.CheckReactionCalculation(col);

                // Check to see if the user needs to enter parameters
                this.CheckParameters(col);
            }
            else if (row == COLUSERPARAM)
            {
                // Column 4 only needs CheckParameters; a column 3 change first runs
                // CheckReactionCalculation so CheckParameters sees any corrected type.
                this.CheckParameters(col);
            }
        }

        /// <summary>
        /// Same as fpSpread1_CellClick for the equilibrium grid, kept in rowEqClicked.
        /// </summary>
        private void fpSpread3_CellClick(object sender, System.EventArgs e)
        {
            //get the row clicked this is used so reacation token can be checked without an edit change
            this.rowEqClicked = ((CellClickEventArgs)e).Row;
        }

        private void fpSpread3_EditModeOff(object sender, System.EventArgs e)
        {
            this.rowEqClicked = ((FpSpread)sender).ActiveSheet.ActiveRowIndex;
            //check the reaction tokens
            const int COLTEXT = 0;
            // The upper bound here is reactionList.Count, the total of reaction and equilibrium
            // entries, not the equilibrium sheet's row count.
            if (this.rowEqClicked > -1 && this.rowEqClicked < this.reactionList.Count)
            {
                string tempStr = fpSpread3_Sheet1.Cells[this.rowEqClicked, COLTEXT].Text;
                string retStr = this.CheckReactionText(tempStr);
                this.fpSpread3_Sheet1.Cells[this.rowEqClicked, COLTEXT].Text = retStr;
            }

            // As in fpSpread1_EditModeOff, a failed check shows the message and returns before the
            // OK/Apply block.
            if (this.reactionText == false)
            {
                MessageBox.Show("Error in reaction!\nCycad has failed to automatically correct it");
                return;
            }

            //cell index
            int row = ((FpSpread)sender).ActiveSheet.ActiveCell.Row.Index;
            int colNum = ((FpSpread)sender).ActiveSheet.ActiveCell.Column.Index;

            // After an edit in column 0, CheckReactionType turns the first "->" of the text into "
            // = " and resets the expression prefix to "eq =".
            if (colNum == 0)
            {
                this.CheckReactionType(row);
            }

            if (this.okButton.Enabled == true)
            {
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }

        private void fpSpread3_ComboCloseUp(object sender, EditorNotifyEventArgs e)
        {
            //cell index
            int row = ((FpSpread)sender).ActiveSheet.ActiveCell.Row.Index;
            int col = ((FpSpread)sender).ActiveSheet.ActiveCell.Column.Index;
            const int COLREVERSIBILITY = 2;
            const int COLUSERPARAM = 3;

            // Column 2 runs CheckReactionType; column 3 runs CheckReactionCalculation then
            // CheckParameters. CheckReactionCalculation reads and writes fpSpread1_Sheet1 at the
            // row index it is given.
            if (col == COLREVERSIBILITY)
            {
                this.CheckReactionType(row);
            }
            else if (col == COLUSERPARAM)
            {
                this.CheckReactionCalculation(row);
                this.CheckParameters(row);
            }
        }

		/// <summary>
		/// Copies the selection of the grid on the current tab to the clipboard; with no selection,
		/// or on another tab, nothing happens.
		/// </summary>
		private void OnCopy(object sender, System.EventArgs e)
		{

			//get tab clicked
			if (this.tabControl1.SelectedTab.Text == "Reactions")
			{
				if (this.fpSpread1_Sheet1.SelectionCount > 0)
				{
					// The reactions branch goes through fpSpread1.ActiveSheet, while the
					// equilibrium branch calls the sheet field directly.
					this.fpSpread1.ActiveSheet.ClipboardCopy();
				}
			}
			else if (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
			{
				if (this.fpSpread3_Sheet1.SelectionCount > 0)
				{
					this.fpSpread3_Sheet1.ClipboardCopy();
				}
			}
			return;

		}
		/// <summary>
		/// Pastes clipboard data into the grid on the current tab and then rebuilds reactionList
		/// from both grids.
		/// </summary>
		private void OnPaste(object sender, System.EventArgs e)
		{
			//read from the clipboard reaction data
			if (this.tabControl1.SelectedTab.Text == "Conversion Data")
			{
				// A Conversion Data paste runs between SuspendLayout and ResumeLayout and returns
				// at once, so reactionList and the OK/Apply buttons stay as they were.
				this.SuspendLayout();
				this.fpSpread2_Sheet1.ClipboardPaste();
				this.ResumeLayout();
				return;
			}
			else if (this.tabControl1.SelectedTab.Text == "Reactions")
			{
				// The sheet is grown to 500 rows so the paste has room, then cut back to the
				// leading rows whose column 0 has text. Example: rows 0 to 2 filled and row 3
				// empty give a count of 3; rows past the first empty one are dropped, and if all
				// 500 have text the count stays 500.
				this.fpSpread1_Sheet1.Rows.Count = 500;
				this.fpSpread1_Sheet1.ClipboardPaste();
				int count = this.fpSpread1_Sheet1.Rows.Count;
				for (int i = 0; i < this.fpSpread1_Sheet1.Rows.Count; i++)
				{
					if (this.fpSpread1_Sheet1.Cells[i, 0].Text == "")
					{
						count = i;
						break;
					}
				}
				fpSpread1_Sheet1.Rows.Count = count;
			}
			else if (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
			{
				// Same grow, paste and trim steps for the equilibrium grid.
				this.fpSpread3_Sheet1.Rows.Count = 500;
				this.fpSpread3_Sheet1.ClipboardPaste();
				int count = this.fpSpread3_Sheet1.Rows.Count;
				for (int i = 0; i < this.fpSpread3_Sheet1.Rows.Count; i++)
				{
					if (this.fpSpread3_Sheet1.Cells[i, 0].Text == "")
					{
						count = i;
						break;
					}
				}
				this.fpSpread3_Sheet1.Rows.Count = count;
			}
			// reactionList is rebuilt from scratch on every paste except Conversion Data, reaction
			// rows first and equilibrium rows after, the order the add, insert and delete handlers
			// rely on.
			this.reactionList.Clear();

            // Add Rxns
			for (int i = 0; i < this.fpSpread1_Sheet1.Rows.Count; i++)
			{
				Reaction r = new Reaction();
				r.ReactionText = this.fpSpread1_Sheet1.Cells[i, 0].Text;
                r.ExpressionText = this.fpSpread1_Sheet1.Cells[i, 1].Text;

				// Column 2 text is compared with the exact enum names; anything else, an empty
				// cell included, becomes Extent.
				if (this.fpSpread1_Sheet1.Cells[i, 2].Text == eReactionReversible.Equilibrium.ToString())
					r.Reversible = eReactionReversible.Equilibrium;
				else if (this.fpSpread1_Sheet1.Cells[i, 2].Text == eReactionReversible.Irreversible.ToString())
					r.Reversible = eReactionReversible.Irreversible;
				else
					r.Reversible = eReactionReversible.Extent;

				// Column 3 text is compared with the listed names; text matching none of them,
				// such as ConversionExpression or HeapLeachModels, leaves ReactionCalculationType
				// as the Reaction constructor set it.
				if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.DefinedConversion.ToString())
					r.ReactionCalculationType = eReactionCalcType.DefinedConversion;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.Adsorption.ToString())
                    r.ReactionCalculationType = eReactionCalcType.Adsorption;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.BacterialGrowth.ToString())
                    r.ReactionCalculationType = eReactionCalcType.BacterialGrowth;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ConversionData.ToString())
                    r.ReactionCalculationType = eReactionCalcType.ConversionData;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.GasAbsorption.ToString())
                    r.ReactionCalculationType = eReactionCalcType.GasAbsorption;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.GasMassTransfer.ToString())
                    r.ReactionCalculationType = eReactionCalcType.GasMassTransfer;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.GasStripping.ToString())
                    r.ReactionCalculationType = eReactionCalcType.GasStripping;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.HomogeneousGasPhaseReaction.ToString())
                    r.ReactionCalculationType = eReactionCalcType.HomogeneousGasPhaseReaction;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString())
                    r.ReactionCalculationType = eReactionCalcType.HomogeneousLiquidPhaseReaction;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ShrinkingCoreModel.ToString())
                    r.ReactionCalculationType = eReactionCalcType.ShrinkingCoreModel;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ShrinkingParticleModel.ToString())
                    r.ReactionCalculationType = eReactionCalcType.ShrinkingParticleModel;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.Companion2D.ToString())
                    r.ReactionCalculationType = eReactionCalcType.Companion2D;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ShrinkingCore2D.ToString())
                    r.ReactionCalculationType = eReactionCalcType.ShrinkingCore2D;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.EquilibriumConstant.ToString())
                    r.ReactionCalculationType = eReactionCalcType.EquilibriumConstant;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization.ToString())
                    r.ReactionCalculationType = eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization;
                else if (this.fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.IsothermData.ToString())
                    r.ReactionCalculationType = eReactionCalcType.IsothermData;

                this.reactionList.Add(r);
			}

            // Add Equilibriu, Rxns
			for (int i = 0; i < this.fpSpread3_Sheet1.Rows.Count; i++)
			{
				Reaction r1 = new Reaction();
				r1.ReactionText = this.fpSpread3_Sheet1.Cells[i, 0].Text;
				r1.ExpressionText = this.fpSpread3_Sheet1.Cells[i, 1].Text;
				// Each equilibrium row is forced to Equilibrium; that grid has no reversibility
				// column to read.
				r1.Reversible = eReactionReversible.Equilibrium;

				// Column 2 is compared with the general names plus the six equilibrium names; no
				// match leaves the constructor's value.
				if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.DefinedConversion.ToString())
					r1.ReactionCalculationType = eReactionCalcType.DefinedConversion;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.Adsorption.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.Adsorption;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.BacterialGrowth.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.BacterialGrowth;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.ConversionData.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.ConversionData;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.GasAbsorption.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.GasAbsorption;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.GasMassTransfer.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.GasMassTransfer;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.GasStripping.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.GasStripping;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.HomogeneousGasPhaseReaction.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.HomogeneousGasPhaseReaction;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.HomogeneousLiquidPhaseReaction;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.ShrinkingCoreModel.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.ShrinkingCoreModel;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.ShrinkingParticleModel.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.ShrinkingParticleModel;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.Companion2D.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.Companion2D;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.ShrinkingCore2D.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.ShrinkingCore2D;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.EquilibriumConstant.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.EquilibriumConstant;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.IsothermData.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.IsothermData;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.GasPhase.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.GasPhase;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.AqueousPhase.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.AqueousPhase;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.AqueousPrecipitation.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.AqueousPrecipitation;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.WaterHydrolysis.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.WaterHydrolysis;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.HenrysLaw.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.HenrysLaw;
                else if (this.fpSpread3_Sheet1.Cells[i, 2].Text == eReactionCalcType.VapourLiquidEquilibrium.ToString())
                    r1.ReactionCalculationType = eReactionCalcType.VapourLiquidEquilibrium;

                this.reactionList.Add(r1);
			}
			// Pending changes are marked only on the Reactions and Reaction Equilibrium paths;
			// Conversion Data returned earlier.
			if (this.okButton.Enabled == true)
			{
				this.okButton.Enabled = false;
				this.applyButton.Enabled = true;
			}
		}
        /// <summary>
        /// Makes the calculation type in column 3 of fpSpread1_Sheet1 fit the row's reversibility
        /// text in column 2, writing a default when it does not. Only negative rows are rejected.
        /// </summary>
        private void CheckReactionCalculation(int row)
        {
            if (row <= -1) return;

            const int COLREVERSIBILITY = 2;
            const int COLREACTIONCALCTYPE = 3;

            string reversibleStr = this.fpSpread1_Sheet1.Cells[row, COLREVERSIBILITY].Text;
            string calcTypeStr = this.fpSpread1_Sheet1.Cells[row, COLREACTIONCALCTYPE].Text;

            // Both paths of the Extent branch return, so an Extent row's calculation type is never
            // changed here.
            if (reversibleStr == eReactionReversible.Extent.ToString())
            {
                if ((calcTypeStr == eReactionCalcType.ConversionExpression.ToString()) || //Conversion Expr
                    (calcTypeStr == eReactionCalcType.ConversionData.ToString()) || //Conversion Data
                    (calcTypeStr == eReactionCalcType.DefinedConversion.ToString())) //Defined
                {
                    return; // Correct -> do nothing
                }
                return; // Extent reactions keep their calculation type
            }
            else if (reversibleStr == eReactionReversible.Equilibrium.ToString())
            {
               // Equilibrium accepts Adsorption, EquilibriumConstant and
               // EquilibriumGibbsFreeEnergyMinimization; any other type becomes
               // EquilibriumConstant. Example: Equilibrium with DefinedConversion is rewritten to
               // EquilibriumConstant.
               if ((calcTypeStr == eReactionCalcType.Adsorption.ToString()) || //Adsorption
                   (calcTypeStr == eReactionCalcType.EquilibriumConstant.ToString()) ||
                   (calcTypeStr == eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization.ToString()))
                {
                    return; // Correct -> do nothing
                }
                // Incorrect -> Set Reaction Calc Type to the equilibrium default
                this.fpSpread1_Sheet1.Cells[row, COLREACTIONCALCTYPE].Text = eReactionCalcType.EquilibriumConstant.ToString();
                return;
            }
            else if (reversibleStr == eReactionReversible.Irreversible.ToString())
            {
                // Irreversible accepts these fifteen types; any other drops out of the if and
                // reaches the reset to HomogeneousLiquidPhaseReaction at the end. Example:
                // Irreversible with DefinedConversion becomes HomogeneousLiquidPhaseReaction.
                if ((calcTypeStr == eReactionCalcType.ConversionData.ToString()) || //conversion Data
                    (calcTypeStr == eReactionCalcType.IsothermData.ToString()) ||
                    (calcTypeStr == eReactionCalcType.ConversionExpression.ToString()) ||
                    (calcTypeStr == eReactionCalcType.BacterialGrowth.ToString()) ||
                    (calcTypeStr == eReactionCalcType.GasMassTransfer.ToString()) ||
                    (calcTypeStr == eReactionCalcType.GasStripping.ToString()) ||
                    (calcTypeStr == eReactionCalcType.HomogeneousGasPhaseReaction.ToString()) ||
                    (calcTypeStr == eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString()) ||
                    (calcTypeStr == eReactionCalcType.ShrinkingCoreModel.ToString()) ||
                    (calcTypeStr == eReactionCalcType.ShrinkingParticleModel.ToString()) ||
                    (calcTypeStr == eReactionCalcType.HeapLeachModels.ToString()) ||
                    (calcTypeStr == eReactionCalcType.ShrinkingCore2D.ToString()) ||
                    (calcTypeStr == eReactionCalcType.Companion2D.ToString()) ||
                    (calcTypeStr == eReactionCalcType.SublimationReaction.ToString()) ||
                    (calcTypeStr == eReactionCalcType.Evaporation.ToString()))
                { 
                    return; // Correct -> do nothing
                }
            }
            else
            {
                // Reversibility text matching none of the three names, such as an empty cell,
                // leaves the row unchanged.
                return; // Correct -> do nothing
            }
            // Incorrect -> Set Reaction Calc Type to Default
            this.fpSpread1_Sheet1.Cells[row, COLREACTIONCALCTYPE].Text = eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString(); ;
        }

        /// <summary>
        /// Rewrites a row to fit its reversibility on the Reactions tab, or to the equilibrium form
        /// on the Reaction Equilibrium tab: calculation type, user-parameter flag, expression
        /// prefix and the separator in the reaction text.
        /// </summary>
        private void CheckReactionType(int row)
        {
            // The bound is the row count of the grid on the selected tab.
            if (row <= -1 || row >= (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium" ? this.fpSpread3_Sheet1.RowCount : this.fpSpread1_Sheet1.RowCount)) return;

            // Only Extent and Irreversible are handled; an Equilibrium row on this tab is left
            // unchanged.
            if (this.tabControl1.SelectedTab.Text == "Reactions")
            {
                string str = this.fpSpread1_Sheet1.Cells[row, 0].Text;
                string exp = this.fpSpread1_Sheet1.Cells[row, 1].Text;
                string reversibleStr = this.fpSpread1_Sheet1.Cells[row, 2].Text;
                string reaccalctypeStr = this.fpSpread1_Sheet1.Cells[row, 3].Text;
                
                string[] splitStr;
                if (reversibleStr == eReactionReversible.Extent.ToString())
                {
                    // Extent forces DefinedConversion; a "Yes" in column 4 of the row above is
                    // copied down, while "No" above, or row 0, leaves column 4 alone.
                    this.fpSpread1_Sheet1.Cells[row, 3].Text = eReactionCalcType.DefinedConversion.ToString();
                    if (row > 0 && this.fpSpread1_Sheet1.Cells[row - 1, 4].Text == "Yes")
                    {
                        this.fpSpread1_Sheet1.Cells[row, 4].Text = "Yes";
                    }
                    // The expression is split on '='; when there is an '=' and the part before the
                    // first one is not exactly "ext ", the prefix is replaced and only the text up
                    // to any second '=' kept. Example: "rate = k*A" becomes "ext = k*A". Text
                    // without '=' is left alone.
                    splitStr = exp.Split('=');
                    if (splitStr[0] != "ext " && splitStr.Length > 1)
                    {
                        this.fpSpread1_Sheet1.Cells[row, 1].Text = "ext =" + splitStr[1];
                    }
                    //remove part of the stream from the reaction..... ie 100=15A
                    for (int i = 0; i < str.Length; i++)
                    {
                        // The first '=' that is not the last character becomes "->"; Substring(i +
                        // 2) skips the character after '='. Example: "A + B = C" becomes "A + B
                        // ->C".
                        if ((str[i] == '=') && (i != str.Length - 1))
                        {
                            splitStr = null;
                            splitStr = str.Split('=');
                            this.fpSpread1_Sheet1.Cells[row, 0].Text = splitStr[0] + "->" + str.Substring(i + 2);
                            break;
                        }
                    }
                }
                else if (reversibleStr == eReactionReversible.Irreversible.ToString())
                {
                    // Irreversible forces HomogeneousLiquidPhaseReaction, sets column 4 to No and
                    // uses the "rate =" prefix by the same split rule.
                    this.fpSpread1_Sheet1.Cells[row, 3].Text = eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString();
                    this.fpSpread1_Sheet1.Cells[row, 4].Text = "No";
                    splitStr = exp.Split('=');
                    if (splitStr[0] != "rate " && splitStr.Length > 1)
                    {
                        this.fpSpread1_Sheet1.Cells[row, 1].Text = "rate =" + splitStr[1];
                    }
                    for (int i = 0; i < str.Length; i++)
                    {
                        if ((str[i] == '=') && (i != str.Length - 1))
                        {
                            splitStr = null;
                            splitStr = str.Split('=');
                            // Substring(i + 1) keeps the character after '=', so "A + B = C"
                            // becomes "A + B -> C".
                            this.fpSpread1_Sheet1.Cells[row, 0].Text = splitStr[0] + "->" + str.Substring(i + 1);
                            break;
                        }
                    }

                }
            }
            else if (this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                string str = this.fpSpread3_Sheet1.Cells[row, 0].Text;
                string exp = this.fpSpread3_Sheet1.Cells[row, 1].Text;
                string EqCaclType = this.fpSpread3_Sheet1.Cells[row, 2].Text;
                string userParamStr = this.fpSpread3_Sheet1.Cells[row, 3].Text;

                // Column 3 of the equilibrium row is overwritten with the GasPhase name on every
                // call.
                this.fpSpread3_Sheet1.Cells[row, 3].Text = eReactionCalcType.GasPhase.ToString();

                // Same prefix rule with "eq ": "ext = K" becomes "eq = K".
                string[] splitStr = exp.Split('=');
                if (splitStr[0] != "eq " && splitStr.Length > 1 )
                {
                    this.fpSpread3_Sheet1.Cells[row, 1].Text = "eq =" + splitStr[1];
                }
                //remove part of the stream from the reaction..... ie 100=15A
                for (int i = 0; i < str.Length; i++)
                {
                    // Only the first "->" is converted; both sides are trimmed and joined with " =
                    // ". Example: "A + B -> C" becomes "A + B = C". Text with no "->" is left as
                    // it is.
                    if (str[i] == '-' && i < str.Length - 1 && str[i + 1] == '>')
                    {
                        if (i != str.Length - 1)
                        {
                            splitStr = null;
                            splitStr = str.Split('-');
                            this.fpSpread3_Sheet1.Cells[row, 0].Text = splitStr[0] + "=" + str.Substring(i + 2);
                            int newStart = i + 2;
                            string rhsStr = str.Substring(newStart, str.Length - newStart);
                            string lhsStr = str.Substring(0, i);

                            this.fpSpread3_Sheet1.Cells[row, 0].Text = lhsStr.Trim() + " = " + rhsStr.Trim();

                            break;
                        }
                    }
                }
            }
        }
	}
}
