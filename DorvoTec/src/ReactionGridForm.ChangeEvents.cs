/*
 * Event handlers for a reaction settings form that copy edited text into string fields and, on
 * most edits, turn OK off and Apply on so changes are applied first. Changing the time unit
 * renames the first column header of fpSpread2 and reloads conversion data. For isotherms, a
 * dialog picks the element, GetIsothermData reads up to 50 x,y rows from fpSpread7 into the
 * selected reaction's Data list, and DisplayIsothermData writes them back. The chemicalelement
 * field links these steps, stored as the second comma-separated part of each point's DataName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using FarPoint.Win.Spread;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ReactionGridForm.
	/// </summary>
	public partial class ReactionGridForm : System.Windows.Forms.Form
	{
		#region Change events
		
		/// <summary>
		/// Stores the raw text with no parsing; the same pattern holds for the other text boxes
		/// below.
		/// </summary>
		private void textBoxTauGf_TextChanged(object sender, System.EventArgs e)
		{
			tauGf = textBoxTauGf.Text;
			// Once OK has been turned off, later edits leave both buttons unchanged.
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void textBoxTauG_TextChanged(object sender, System.EventArgs e)
		{
			tauG = textBoxTauG.Text;
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void textBoxMaxIters_TextChanged(object sender, System.EventArgs e)
		{
			maxIters = textBoxMaxIters.Text ;
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void textBoxYTol_TextChanged(object sender, System.EventArgs e)
		{
			yTolerance = textBoxYTol.Text ;
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void textBoxXTol_TextChanged(object sender, System.EventArgs e)
		{
			xTolerance = textBoxXTol.Text ;
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void radioButtonVerbose_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps radioButton8 opposite to radioButtonStandardVerbose whichever of them raised
			// the event.
			if(radioButtonStandardVerbose.Checked == true)
				radioButton8.Checked = false;
			else
				radioButton8.Checked = true;
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void radioButton7_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void radioButton9_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}

		private void radioButton10_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( okButton.Enabled == true )
			{
				okButton.Enabled = false;
				applyButton.Enabled = true;
			}
		}
			
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The chosen item's text becomes part of the header, e.g. an item "min" gives "Time,
			// min".
			timeunit = ((System.Windows.Forms.ComboBox)sender).SelectedItem.ToString() ;
			fpSpread2_Sheet1.ColumnHeader.Cells.Get(0,0).Value = "Time, " + timeunit;

			// Reloads conversion data for the reaction index returned by GetSelectedReaction.
			GetConversionData(GetSelectedReaction()) ;
		}
			
		#endregion
		#region Standard controls
		private void label18_Click(object sender, System.EventArgs e)
		{
		}
		#endregion
		#region Isotherm controls
		private void fpSpread6_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{

		}

		private void buttonSelectElementClick(object sender, System.EventArgs e)
		{
            checkBoxIsotherm.Checked = true;
            if (checkBoxIsotherm.Checked == true)
            {
                ElementFormNew ef = new ElementFormNew();
                if (ef.ShowDialog() == DialogResult.OK)
                {
                    // Only the text before the first '(' is kept, e.g. "Cu(II)" gives "Cu".
                    string[] elements = ef.ElementState.Split('(');

                    if (elements.Length <= 0)
                        chemicalelement = "Component";
                    else
                        chemicalelement = elements[0];
                    textBoxIsothermElement.Text = chemicalelement;
                }
            }
            else
            {
                ComponentForm cf = new ComponentForm(this);

                if (cf.ShowDialog() == DialogResult.OK)
                {
                    // Only the first selected entry is used; formula name and state are joined
                    // with no separator.
                    ProcessComponent pc = (ProcessComponent)cf.SelectedList[0];
                    string val = pc.ChemicalFormulaName + pc.State;
                    chemicalelement = val;
                    textBoxIsothermElement.Text = val;
                }
            }
        }

		private void GetIsothermData(int row)
		{
			DataXY xy;
			// Does nothing unless the isotherm tab is showing, so fpSpread7 is read only while
			// visible.
			if (tabControl1.SelectedTab.Text == "Isotherm Data")
			{
				FarPoint.Win.Spread.CellType.NumberCellType numberCellType1 = new FarPoint.Win.Spread.CellType.NumberCellType();
				numberCellType1.DecimalPlaces = 4;
				SheetView tableiso = fpSpread7.Sheets[0];
				// Gives every cell of the sheet four decimal places before values are read.
				tableiso.Cells[0, 0, tableiso.RowCount - 1, tableiso.ColumnCount - 1].CellType = numberCellType1;

				// A row of -1 means no reaction is selected, and the data is left untouched.
				if (row > -1)
				{
					// Column 3 of fpSpread1 holds the calculation type; only isotherm reactions
					// have their data rebuilt.
					string type = fpSpread1_Sheet1.Cells[row, 3].Text;
					string component = "Element";
					if (checkBoxIsotherm.Checked == false)
						chemicalelement = "Component";

					if (type == eReactionCalcType.IsothermData.ToString())
					{
						double y = 0;
						((Reaction)reactionList[row]).Data.Clear();
						// Rows 0 to 49 are read and reading stops at the first row with an empty x
						// or y cell, so later rows are ignored. double.Parse throws on text that
						// is not a number.
						for (int r = 0; r < 50; r++)
						{
							string xstring = tableiso.Cells[r, 0].Text;
							string ystring = tableiso.Cells[r, 1].Text;
							if (xstring == string.Empty || ystring == "")
								break;
							else
							{
								double x = double.Parse(xstring);
								y = double.Parse(ystring);
								xy = new DataXY(x, y);
								
								// For example, element "Cu" gives the name "Isotherm,Cu,Element".
								xy.DataName = "Isotherm," + chemicalelement + "," + component;
								// Adding depends on the reactionSelected field, not on the row
								// parameter.
								if (reactionSelected > -1)
									((Reaction)reactionList[row]).Data.Add(xy);
							}
						}
					}
				}
			}
		}

		private void DisplayIsothermData(int reactionSelected)
		{
			int r = 0;
			SheetView tableiso = fpSpread7.Sheets[0];

			// Only rows 0 to Count-1 are written; an empty list leaves the sheet, element and
			// check box as they were.
			foreach (DataXY data in ((Reaction)reactionList[reactionSelected]).Data)
			{
				tableiso.Cells[r, 0].Text = data.X.ToString();
				tableiso.Cells[r, 1].Text = data.Y.ToString();
				if (r == 0)
				{
					// The second name field of the first point sets the element; "Component" means
					// the check box is cleared.
					string[] namelist = data.DataName.Split(',');
					if (namelist.Length > 1)
						chemicalelement = namelist[1];
					textBoxIsothermElement.Text = chemicalelement;
					if (chemicalelement != "Component")
						checkBoxIsotherm.Checked = true;
					else
						checkBoxIsotherm.Checked = false;
				}
				r++;
			}
		}
		#endregion
   			
		private void fpSpread7_EditModeOff(object sender, System.EventArgs e)
		{
			FarPoint.Win.Spread.SheetView activesheet = ((FarPoint.Win.Spread.FpSpread)sender).ActiveSheet;
			int column = activesheet.ActiveCell.Column.Index;
			int row = activesheet.ActiveCell.Row.Index;

			// Only edits in the x or y column rebuild the data and refresh the plot; the buttons
			// change for any column.
			if (column == 0 || column == 1)
			{
				this.SuspendLayout();
				this.GetIsothermData(this.GetSelectedReaction());
				// Reads Data through the reactionSelected field, while the data was rebuilt for
				// GetSelectedReaction.
				this.isothermDataUserControl.ActionPerformed(((Reaction)this.reactionList[reactionSelected]).Data);
				this.isothermDataUserControl.SetAxisTitles("Aqueous, g/L", "Organic, g/L");

				this.ResumeLayout();
			}

			okButton.Enabled = false;
			applyButton.Enabled = true;
		}

		private void checkBoxIsotherm_CheckedChanged(object sender, System.EventArgs e)
		{
			// The label names an aqueous component when unchecked and a chemical element when
			// checked.
			if ( checkBoxIsotherm.Checked == false)
				labelSelectedElement.Text = "Selected aqueous component:" ;
			else
				labelSelectedElement.Text = "Selected chemical element:" ;
			
			okButton.Enabled = false;
			applyButton.Enabled = true;
		}

		private void label20_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the components container only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{	
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
