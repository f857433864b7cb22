/*
 * Normalises typed reaction equations, sends the selected reaction and the component list to the
 * MASSBALANCELib solver, and swaps parameter and data tab pages to match each reaction's
 * calculation type. Balancing builds a Project XML tree holding a ComponentList and a one-entry
 * ReactionList, passes its outer XML through the solver's Components property, reloads the
 * returned XML and offers the balanced text in a dialog that can write it back into the active
 * grid row. The shared state is reactionList, indexed by reactionSelected, which
 * GetSelectedReaction updates from the active cell of fpSpread1 or fpSpread3. The display methods
 * copy a reaction's values into controls, and GetReactionParameters and GetConversionData copy
 * them back. Tabs are identified by caption text, and many handlers disable OK and enable Apply to
 * mark pending changes.
 */
#region Using directives

using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using IxdaLio.Serialization;
using MASSBALANCELib;
using System.Xml;
using System.Runtime.InteropServices;

#endregion

namespace DorvoTec
{
	public partial class ReactionGridForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns the reaction with spaces forced around '+', '-&gt;', '=' and the state tags
		/// (aq), (s), (l), (g), (b), and with a leading coefficient split from its formula. For
		/// example, "2H2O+O2-&gt;2H2O2" becomes "2 H2O + O2 -&gt; 2 H2O2". It then warns, without
		/// rejecting the text, about any formula-and-state pair that is not in componentsList, and
		/// it sets reactionText on every return.
		/// </summary>
		private string CheckReactionText(string reaction)
		{
			// i is shared by every pass below, and each for loop resets it.
			int i = 0;

			//check if + sign before word has no space, i.e. O+2H becomes O +2H
			for (i = 0; i < reaction.Length; i++)
			{
				if (reaction[i]== '+' && i > 0 && reaction[i - 1] != ' ')
				{
					reaction = reaction.Insert(i, " ");
					// After the insert, the '+' sits at i+1. Stepping back makes the loop look at
					// the new space and then at the '+', which now has a space before it, so no
					// second space is added.
					i--;
				}
			}

			//check if + sign after word has no space, i.e. O +2H becomes O + 2H
			for (i = 0; i < reaction.Length; i++)
			{
				// The Length - 1 test keeps reaction[i + 1] in range, so a '+' at the very end
				// gets no space after it.
				if (reaction[i]== '+' && i < reaction.Length && i != reaction.Length - 1 && reaction[i + 1] != ' ')
				{
					reaction = reaction.Insert(i + 1, " ");
					// Stepping back means the '+' is checked again, and it now has a space after
					// it, so the loop moves on.
					i--;
				}
			}

			//check if '->' sign before word has no space, i.e. O->CO becomes O ->CO
			i = 0;
			for (i = 0; i < reaction.Length; i++)
			{
				char c = reaction[i];
				if (i != reaction.Length - 1)
				{
					// Only a '-' directly followed by '>' counts, so a lone '-' is left untouched.
					if (c == '-' && reaction[i + 1] == '>' && i > 0 && reaction[i - 1] != ' ')
					{
						reaction = reaction.Insert(i, " ");
						i--;
					}
				}
			}

			//check if '->' sign after word has no space, i.e. O ->CO becomes O -> CO
			for (i = 0; i < reaction.Length; i++)
			{
				// The i + 2 bound keeps the third character in range, so "O->" at the end of the
				// text is left as it is.
				if (i + 2 < reaction.Length && reaction[i]== '-' && reaction[i + 1]== '>' && reaction[i + 2]!= ' ')
				{
					reaction = reaction.Insert(i + 2, " ");
					// This pass rescans from index 1 after each insert. An arrow that is already
					// spaced fails the third-character test, so the loop ends.
					i = 0;
				}
			}

			//check if '=' sign before word has no space, i.e. O=CO becomes O =CO
			for (i = 0; i < reaction.Length; i++)
			{
				// Spaces '=' in two steps, the same way as '+': "O=CO" becomes "O =CO" here and "O
				// = CO" in the next pass.
				if (reaction[i]== '=' && i > 0 && reaction[i - 1]!= ' ')
				{
					reaction = reaction.Insert(i, " ");
					i--;
				}
			}

			//check if '=' sign after word has no space, i.e. O =CO becomes O = CO
			for (i = 0; i < reaction.Length; i++)
			{
				if (reaction[i]== '=' && i < reaction.Length && i != reaction.Length - 1 && reaction[i + 1]!= ' ')
				{
					reaction = reaction.Insert(i + 1, " ");
					i--;
				}
			}

			//check if '(' sign before word has no space, i.e. O(aq) becomes O (aq)
			for (i = 0; i < reaction.Length; i++)
			{
				// Excluding the last two positions keeps i + 2 in range. Only "(aq", "(s)", "(l)",
				// "(g)" and "(b)" count as state tags, so a group such as "(OH)2" gets no space
				// before it.
				if (reaction[i]== '(' && i != reaction.Length - 1 && i != reaction.Length - 2)
				{
					if ((reaction[i + 1]== 'a' && reaction[i + 2]== 'q') || (reaction[i + 1]== 's' && reaction[i + 2]== ')') || (reaction[i + 1]== 'l' && reaction[i + 2]== ')') || (reaction[i + 1]== 'g' && reaction[i + 2]== ')') || (reaction[i + 1]== 'b' && reaction[i + 2]== ')'))
					{
						if (i > 0 && reaction[i - 1]!= ' ')
						{
							reaction = reaction.Insert(i, " ");
							i--;
						}
					}
				}
			}

			//check if ')' sign after word has no space, i.e. O (aq)+ becomes O (aq) +
			for (i = 0; i < reaction.Length; i++)
			{
				char c = reaction[i];
				if (c == ')')
				{

					// A ')' counts as the end of a tag when it follows "aq" or any single 's',
					// 'l', 'g' or 'b'.
					if ((reaction[i - 1]== 'q' && reaction[i - 2]== 'a') || (reaction[i - 1]== 's') || (reaction[i - 1]== 'l') || (reaction[i - 1]== 'g') || (reaction[i - 1]== 'b'))
					{
						if (i < reaction.Length && i != reaction.Length - 1 && reaction[i + 1]!= ' ')
						{
							reaction = reaction.Insert(i + 1, " ");
							i--;
						}
					}
				}
			}

			// Splitting on single spaces turns a run of spaces into empty tokens. The loop skips
			// those tokens, and the rejoin below keeps them as extra spaces.
			string[] s = reaction.Split(' ');

			for (i = 0; i < s.Length; i++)
			{
				//check if a term such as 2H2O has a space between the coefficient and the formula
				if (s[i]!= "" && char.IsDigit(s[i][0]))
				{
					double value = 0;
					// A pure number such as "2" or "1.5" parses and stays whole. Only mixed tokens
					// such as "2H2O" reach the split.
					if (!double.TryParse(s[i], out value))
					{
						for (int j = 0; j < s[i].Length; j++)
						{
							char c = s[i][j];
							if (j != (s[i].Length - 1))
							{
								// Only the first digit-or-dot-to-letter boundary gets a space.
								// "2H2O" becomes "2 H2O", and in "1.5H2" the j = 2 character '5'
								// is followed by 'H', so the result is "1.5 H2".
								if ((char.IsDigit(c) && char.IsLetter(s[i][j + 1]))
									|| (c == '.' && char.IsLetter(s[i][j + 1])))
								{
									s[i] = s[i].Insert(j + 1, " ");
									break;
								}
							}
						}
					}
				}
			}

			// Rejoins the tokens with single spaces, and Trim then drops leading and trailing
			// spaces.
			reaction = "";
			for (i = 0; i < s.Length; i++)
			{
				if (i == 0)
				{
					reaction = s[i];
				}
				else
				{
					reaction = reaction + " " + s[i];
				}
			}
			reaction = reaction.Trim();

			// Re-splits the text so that each state tag can be paired with the token before it.
			s = reaction.Split(' ');
			string component = "";

			for(i=0;i<s.Length;i++){			
				if(s[i]=="(aq)"||s[i]=="(b)"||s[i]=="(s)"||s[i]=="(l)"||s[i]=="(g)")
				{	if(i!=0){
						// The pair is joined without a space, as in "H2O(l)". It only matches when
						// a component's State holds the bracketed tag exactly.
						component=s[i-1]+s[i];
					}
					bool isComponent=false;
					for (int j=0;j<componentsList.Count;j++)
					{
						if(component==((ProcessComponent)componentsList[j]).ChemicalFormulaName+((ProcessComponent)componentsList[j]).State)
						{
							isComponent=true;
							break;
						}
					}

					if(!isComponent)
					{
						// The message is only a warning; the normalised text is still returned.
						System.Windows.Forms.MessageBox.Show("Component "+s[i-1]+" "+s[i]+ " is not in the component list.\nThis will cause a fatal error when you try run the model.\nRemedy this by adding the missing components to the component list!", "Major Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
			reactionText = true;
			return reaction;
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			this.OnAddReaction(sender, e);
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
			this.OnDeleteReaction(sender, e);
		}

		private void advancedButton_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Need to sort this out with extended reaction list!");
		}

		/// <summary>
		/// Acts only when the selected tab's caption is "Reactions" or "Reaction Equilibrium", so a
		/// renamed tab page silently disables balancing.
		/// </summary>
		private void buttonBalance_Click(object sender, System.EventArgs e)
		{
			// Check that we are in either the reactions list or reaction equilibrium list
			if(tabControl1.SelectedTab.Text == "Reactions" || tabControl1.SelectedTab.Text == "Reaction Equilibrium")
			{
				XmlDocument		xmlDocument			= new XmlDocument();
				XmlDocumentFragment docFrag			= xmlDocument.CreateDocumentFragment();
				XmlNode			nodeProject			= xmlDocument.CreateElement("Project");
				XmlNode			nodeComponentsList	= xmlDocument.CreateElement("ComponentList");
				XmlNode			nodeReactionsList	= xmlDocument.CreateElement("ReactionList");
	            
				// First the component list into the XmlDocument.
				if(ComponentsXml(nodeComponentsList))
				{
					// Then the reaction List into the XmlDocument.
					if(ReactionsXml(nodeReactionsList))
					{
						// The resulting tree is Project, containing ComponentList and then
						// ReactionList, in the order the solver's input is built.
						nodeProject.AppendChild(nodeComponentsList);
						nodeProject.AppendChild(nodeReactionsList);
						docFrag.AppendChild(nodeProject);
	                    
						// Parse the XmlDocument into the reaction balance component.
						xmlDocument.AppendChild(docFrag);	                
						this.BalanceReactions(xmlDocument);
		                
						// Disabling OK and enabling Apply marks pending changes after a balance
						// attempt, because the dialog may have rewritten a grid cell.
						if(this.okButton.Enabled)
						{
							this.okButton.Enabled = false;
							this.applyButton.Enabled = true;
						}
					}
				}
				else
				{
					MessageBox.Show("Problem encountering in setting up the reactions for reaction balancing.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// The solver's Components property carries both the input XML and the balanced result.
		/// Balance runs between the subscribe and unsubscribe calls. Any exception, whether thrown
		/// by the solver or raised while loading its reply, is shown in a message box and leaves
		/// the grid unchanged.
		/// </summary>
		private void BalanceReactions(XmlDocument xmldocument)
		{
			try
			{
				MASSBALANCELib.Solver			balanceReaction		=	null;
				string							solverDataXml		=	"";

                balanceReaction = new MASSBALANCELib.Solver();
                subscribe(balanceReaction);
				balanceReaction.Components = xmldocument.OuterXml;
				balanceReaction.Balance();
				solverDataXml = balanceReaction.Components;
                unsubscribe(balanceReaction);
				// LoadXml replaces the document's contents with the solver's reply, so the same
				// object carries the result on to ReadBalancedReaction.
				xmldocument.LoadXml(solverDataXml);
                ReadBalancedReaction(xmldocument);

			}
			catch(Exception e)
			{
				MessageBox.Show("A problem has occurred in communicating with the ReactionBalance routine." + "\r\n" + e.Message + "\r\n" + e.InnerException + "\r\n" + e.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void OnComplete(string message)
		{

		}

		private void OnMessage(string message)
		{

		}

		private void OnProgressNotify(string message, string tokenName, string tokenMin, string tokenMax, string tokenValue)
		{

		}

		private void ReadBalancedReaction(XmlDocument xmldocument)
		{
			// Takes the first Project/ReactionList/Parameter/Unit node of the reply. If the reply
			// has no such node, nothing is shown.
			XmlNode		nameNode			= xmldocument.SelectSingleNode("Project/ReactionList/Parameter/Unit");
			if( nameNode != null )
			{
				string reaction = nameNode.InnerText;	
				BalancedReactionForm reactionForm = new BalancedReactionForm( reaction );
				reactionForm.Reaction = reaction;
				// Only an OK result writes the dialog's reaction, which may have been edited, into
				// column 0 of the active row of the grid for the current tab.
				if( reactionForm.ShowDialog() == DialogResult.OK)
				{
					if( this.tabControl1.SelectedTab.Text == "Reactions")
					{
						int row = fpSpread1.ActiveSheet.ActiveCell.Row.Index;
						this.fpSpread1_Sheet1.Cells[row,0].Text = reactionForm.Reaction;	
					}
					else if( this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
					{
						int row = fpSpread3.ActiveSheet.ActiveCell.Row.Index;
						this.fpSpread3_Sheet1.Cells[row,0].Text = reactionForm.Reaction;	
					}
				}
			}
		}

		/// <summary>
		/// Adds one Reaction element whose Name child holds column 0 of the active row: fpSpread1
		/// on the Reactions tab, fpSpread3 otherwise. It returns false and appends nothing when
		/// that row falls outside 0 to RowCount - 1, for example when the sheet has no rows.
		/// </summary>
		private bool ReactionsXml( XmlNode nodeReactionsList )
		{
			bool			attemp			=	true;
			int				row				=	0;
			XmlElement		nodeReaction	=	nodeReactionsList.OwnerDocument.CreateElement("Reaction");

            if( this.tabControl1.SelectedTab.Text == "Reactions")
			{
				row = this.fpSpread1.ActiveSheet.ActiveCell.Row.Index;
				if( row < 0 || row > this.fpSpread1.ActiveSheet.RowCount - 1)
				{
					return false;
				}
				
				AppendXmlReactionNode(nodeReaction, "Name", this.fpSpread1_Sheet1.Cells[row, 0].Text );
			}
			else
			{
				row = this.fpSpread3.ActiveSheet.ActiveCell.Row.Index;
				if( row < 0 || row > this.fpSpread3.ActiveSheet.RowCount - 1)
				{
					return false;
				}
				
				AppendXmlReactionNode(nodeReaction, "Name", this.fpSpread3_Sheet1.Cells[row, 0].Text );
			}
			
			nodeReactionsList.AppendChild(nodeReaction);
			return attemp;

		}

		/// <summary>
		/// Adds one Component element per componentsList entry, with Name, Formula and Type
		/// children, where Type holds State. It returns true in every case, and an empty list
		/// yields an empty ComponentList.
		/// </summary>
		private bool ComponentsXml( XmlNode nodeComponentsList )
		{
			bool     attempt		=		true;

			for ( int i = 0; i < this.componentsList.Count; i++ )
			{
				XmlElement component = nodeComponentsList.OwnerDocument.CreateElement("Component");

				AppendXmlReactionNode(component, "Name", ((ProcessComponent)this.componentsList[i]).ChemicalFormulaName );
				AppendXmlReactionNode(component, "Formula", ((ProcessComponent)this.componentsList[i]).ChemicalFormula );
				AppendXmlReactionNode(component, "Type", ((ProcessComponent)this.componentsList[i]).State );

				nodeComponentsList.AppendChild(component);
			}

			return attempt;
		}

		public void AppendXmlReactionNode( XmlNode parent, string name, string value )
		{
			// The element is created by the parent's owner document because XmlNode.AppendChild
			// rejects nodes made by another document. For that reason the parent cannot be the
			// XmlDocument itself, whose OwnerDocument is null.
			XmlElement xe = parent.OwnerDocument.CreateElement(name);
			// InnerText stores the value as escaped text, so characters such as '<' in a name do
			// not become markup.
			xe.InnerText = value;
			parent.AppendChild(xe);
		}

		private void fpSpread2_EditModeOff(object sender, System.EventArgs e)
		{
			FpSpread conversionDataSheet = (FpSpread)sender ;

			int row = conversionDataSheet.ActiveSheet.ActiveCell.Row.Index;
			int col = conversionDataSheet.ActiveSheet.ActiveCell.Column.Index;

			//check if a value is changed in the first two columns
			if (col == 0 || col == 1)
			{
				// SuspendLayout and ResumeLayout batch the layout work caused by the refresh.
				this.SuspendLayout();
				GetConversionData(this.GetSelectedReaction());
				this.conversionDataUserControl1.ActionPerformed(((Reaction)reactionList[reactionSelected]).Data);
				this.ResumeLayout();
			}
		}

		private void fpSpread1_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
		{
			CheckParameters(GetSelectedReaction());
		}

		private void fpSpread1_CellClick(object sender, CellClickEventArgs e)
		{
			rowClicked=e.Row;
		}

		private void fpSpread3_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
		{
			CheckParameters(GetSelectedReaction());
		}
		/// <summary>
		/// Returns the active row of fpSpread1 on the Reactions, Parameters and data tabs, or of
		/// fpSpread3 on Reaction Equilibrium, and -1 on other tabs or when there is no active cell.
		/// reactionSelected changes only when the row is within reactionList. For example, active
		/// row 5 with three reactions returns 5 and leaves reactionSelected as it was.
		/// </summary>
		private int GetSelectedReaction()
		{
			int row = -1;
			if(this.tabControl1.SelectedTab.Text == "Reactions" || this.tabControl1.SelectedTab.Text == "Parameters")
			{
				if(this.fpSpread1_Sheet1.ActiveCell != null)
				{
					row = this.fpSpread1_Sheet1.ActiveCell.Row.Index;
					if( row > -1 && row < reactionList.Count)
					{
						reactionSelected = row;	
					}
				}
			}
			else if(this.tabControl1.SelectedTab.Text == "Reaction Equilibrium")
			{
				if(this.fpSpread3_Sheet1.ActiveCell != null)
				{
					row = this.fpSpread3_Sheet1.ActiveCell.Row.Index;
					if( row > -1 && row < reactionList.Count)
					{
						reactionSelected = row;	
					}
				}
			}
			else if(this.tabControl1.SelectedTab.Text == "Reaction Data" || this.tabControl1.SelectedTab.Text == "Conversion Data" || this.tabControl1.SelectedTab.Text ==  "Isotherm Data")
			{
				if(this.fpSpread1_Sheet1.ActiveCell != null)
				{
					row = this.fpSpread1_Sheet1.ActiveCell.Row.Index;
					if( row > -1 && row < reactionList.Count)
					{
						reactionSelected = row;	
					}
				}
			}
			return row;
		}

		/// <summary>
		/// Acts only on the Reactions tab with a non-empty grid. The calculation-type text in
		/// column 3 is compared with enum names, and the result decides which parameter page is
		/// shown, after the boxes are cleared. Any other type removes the parameter pages.
		/// </summary>
		private void CheckParameters(int row)
		{
			if(this.tabControl1.SelectedTab.Text == "Reactions")
			{
				if(this.fpSpread1_Sheet1.RowCount == 0)
				{
					return;
				}
				
				if( row > -1)
				{
					string type = this.fpSpread1_Sheet1.Cells[row, 3].Text;

					ClearAllTextBoxes();

					if( type == eReactionCalcType.ShrinkingCoreModel.ToString())
					{
						RemoveParameterTabPages();
						// Parameter pages are removed and re-added on each selection, so at most
						// one of tabPage2, tabPage3 and tabPage4 is present after this runs.
						this.tabControl1.Controls.Add(this.tabPage4);
						this.tabPage4.Text = "Shrinking Core Parameters";
						this.DisplayShrinkingCoreParameters();
					}
					else if( type == eReactionCalcType.HeapLeachModels.ToString())
					{
						RemoveParameterTabPages();
						this.tabControl1.Controls.Add(this.tabPage2);
						this.tabPage2.Text = "Heap Leach Parameters";
						this.DisplayHeapLeachParameters(); 
					}
					else if( type == eReactionCalcType.ConversionData.ToString())
					{
						RemoveParameterTabPages();
						if(!this.tabControl1.Controls.Contains(this.tabPage3)) 
						{
							this.tabControl1.Controls.Add(this.tabPage3);		
						}
						this.tabPage3.Text = "Conversion Data";
						DisplayConversionData(GetSelectedReaction());
					}
					else if(type==eReactionCalcType.IsothermData.ToString())
					{
						RemoveParameterTabPages();
						// tabPage9 is not among the pages RemoveParameterTabPages takes out, so
						// the Contains test keeps it from being added twice.
						if(!this.tabControl1.Controls.Contains(this.tabPage9))
						{
							this.tabControl1.Controls.Add(this.tabPage9);
						}
						this.tabPage9.Text="Isotherm Data";
						this.DisplayIsothermData(GetSelectedReaction());
					}
					else
					{
						RemoveParameterTabPages();
					}
				}
			}
		}

		private void ClearAllTextBoxes()
		{
			this.textBoxParameter1.Text = "";
			this.textBoxParameter2.Text = "";
			this.textBoxParameter3.Text = "";
			this.textBoxParameter4.Text = "";
			this.textBoxParameter5.Text = "";
			this.textBoxParameter6.Text = "";
			this.textBoxParameter7.Text = "";
			this.textDiffusionCoefficient.Text = "";
			this.textFilmCoefficient.Text = "";
			this.texDiffusingComponent.Text = "";
			this.textMineralSize.Text = "";
			// Also empties every cell of the conversion-data grid, so stale points from the
			// previous reaction are not shown.
			this.fpSpread2_Sheet1.ClearRange(0, 0, fpSpread2_Sheet1.RowCount, fpSpread2_Sheet1.ColumnCount, true);
		}

		private void HeapLeachModelsChanged(object sender, System.EventArgs e)
		{
		}

		private void ShrinkingCoreParametersSelected(object sender, System.EventArgs e)
		{
			this.applyButton.Enabled = true;
		}

		/// <summary>
		/// Particle model: boxes 1 to 3 and 5 to 7 are enabled and box 4 is disabled.
		/// </summary>
		private void HeapLeachParticleModelSelected(object sender, System.EventArgs e)
		{	
			this.textBoxParameter1.Enabled = true;
			this.textBoxParameter2.Enabled = true;
			this.textBoxParameter3.Enabled = true;
			this.textBoxParameter4.Enabled = false;
			this.textBoxParameter5.Enabled= true;
			this.textBoxParameter6.Enabled= true;
			this.textBoxParameter7.Enabled= true;
		}

		/// <summary>
		/// Coated-substrate model: all seven parameter boxes are enabled.
		/// </summary>
		private void HeapLeachCoatedSubstrateModelSelected(object sender, System.EventArgs e)
		{			
			this.textBoxParameter1.Enabled = true;
			this.textBoxParameter2.Enabled = true;
			this.textBoxParameter3.Enabled = true;
			this.textBoxParameter4.Enabled = true;
			this.textBoxParameter5.Enabled= true;
			this.textBoxParameter6.Enabled= true;
			this.textBoxParameter7.Enabled= true;
		}

		/// <summary>
		/// Shrinking-core model: boxes 1 to 4 are enabled and the coating and substrate boxes 5 to
		/// 7 are disabled.
		/// </summary>
		private void HeapLeachShrinkingCoreModelSelected(object sender, System.EventArgs e)
		{			
			this.textBoxParameter1.Enabled = true;
			this.textBoxParameter2.Enabled = true;
			this.textBoxParameter3.Enabled = true;
			this.textBoxParameter4.Enabled = true;
			this.textBoxParameter5.Enabled = false;
			this.textBoxParameter6.Enabled= false;
			this.textBoxParameter7.Enabled= false;
		}

		/// <summary>
		/// Whole-ore model: the same pattern as shrinking core, boxes 1 to 4 only.
		/// </summary>
		private void HeapLeachWholeOreModelSelected(object sender, System.EventArgs e)
		{			
			this.textBoxParameter1.Enabled = true;
			this.textBoxParameter2.Enabled = true;
			this.textBoxParameter3.Enabled = true;
			this.textBoxParameter4.Enabled = true;
			this.textBoxParameter5.Enabled= false;
			this.textBoxParameter6.Enabled= false;
			this.textBoxParameter7.Enabled= false;
		}
		/// <summary>
		/// Refreshes the newly selected page from stored state, keyed on caption text. Every tab
		/// except Gibbs then triggers ApplyChanges, and every tab leaves Apply enabled and OK
		/// disabled.
		/// </summary>
		private void TabChanged(object sender, System.EventArgs e)
		{
			if(this.tabControl1.SelectedTab.Text == "Reactions")
			{
			}
			else if(this.tabControl1.SelectedTab.Text == "Parameters")
			{
				int row = GetSelectedReaction();
				DisplayHeapLeachParameters();
			}
			else if(this.tabControl1.SelectedTab.Text == "Reaction Data" || this.tabControl1.SelectedTab.Text=="Conversion Data")
			{
				int row = GetSelectedReaction();
				// With no valid selection, the data tabs fall back to the first reaction. With no
				// reactions at all, a message is shown and the first tab is selected again.
				if(this.reactionSelected < 0)
				{
					if(this.reactionList.Count > 0)
					{
						reactionSelected = 0;
						DisplayConversionData(reactionSelected);
						this.conversionDataUserControl1.ActionPerformed(((Reaction)reactionList[0]).Data);
					}
					else
					{
						MessageBox.Show("Please enter a reaction first.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						this.tabControl1.SelectedIndex = 0;
					}
					
				}
				else
				{
					DisplayConversionData(reactionSelected);
					this.conversionDataUserControl1.ActionPerformed(((Reaction)reactionList[reactionSelected]).Data);
				}
				
			}
			else if(this.tabControl1.SelectedTab.Text == "Gibbs Free Energy Minimization")
			{
				this.DisplayGibbs();
			}
			else if(this.tabControl1.SelectedTab.Text== "Options")
			{
				// NumericUpDown.Value throws ArgumentOutOfRangeException when contactSteps lies
				// outside the control's Minimum to Maximum range.
				this.contactStepsNumericUpDown1.Value=(decimal)(this.contactSteps);
				this.textBoxTauGf.Text=this.tauGf;
				this.textBoxTauG.Text=this.tauG;
				this.textBoxMaxIters.Text=this.maxIters;
				this.textBoxXTol.Text=this.xTolerance;
				this.textBoxYTol.Text=this.yTolerance;
				this.radioButtonStandardVerbose.Checked=this.standardverbose;
				// radioButton8 is set explicitly to the opposite state, so exactly one of the two
				// options shows as checked.
				if(this.radioButtonStandardVerbose.Checked)
				{
					this.radioButton8.Checked=false;
				}
				else
				{
					this.radioButton8.Checked=true;
				}
			}
			else if(this.tabControl1.SelectedTab.Text=="Methods for Non-Idealities")
			{
				this.DisplayNonIdealities();
			}
			else if(this.tabControl1.SelectedTab.Text == "Isotherm Data")
			{
				int row = GetSelectedReaction();
				if(this.reactionSelected < 0)
				{
					if(this.reactionList.Count > 0)
					{
						reactionSelected = 0;
						DisplayIsothermData(reactionSelected);
						this.isothermDataUserControl.ActionPerformed(((Reaction)reactionList[0]).Data);
						// The isotherm chart's axis titles are set on each visit, on both the
						// fallback path and the normal path.
						this.isothermDataUserControl.SetAxisTitles("Aqueous, g/L","Organic, g/L");
					}
					else
					{
						MessageBox.Show("Please enter a reaction first.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						this.tabControl1.SelectedIndex = 0;
					}
					
				}
				else
				{
					DisplayIsothermData(reactionSelected);
					this.isothermDataUserControl.ActionPerformed(((Reaction)reactionList[reactionSelected]).Data);
					this.isothermDataUserControl.SetAxisTitles("Aqueous, g/L","Organic, g/L");
				}
			}

			if( this.tabControl1.SelectedTab.Text != "Gibbs Free Energy Minimization")
			{
				this.ApplyChanges();
			}

			this.applyButton.Enabled = true;
			this.okButton.Enabled = false;
		}

		/// <summary>
		/// The row comes from the active cell, which therefore must not be null, but the values are
		/// read from reactionList[reactionSelected]. The four boxes are filled only when column 3
		/// says ShrinkingCoreModel.
		/// </summary>
		private void DisplayShrinkingCoreParameters()
		{
			int row = fpSpread1_Sheet1.ActiveCell.Row.Index;
			
			if(fpSpread1_Sheet1.Cells[row, 3].Text == eReactionCalcType.ShrinkingCoreModel.ToString())
			{
				this.textDiffusionCoefficient.Text = ((Reaction)reactionList[reactionSelected]).DiffusionCoefficient;
				this.textFilmCoefficient.Text = ((Reaction)reactionList[reactionSelected]).FilmMassTransferCoefficient;
				this.texDiffusingComponent.Text = ((Reaction)reactionList[reactionSelected]).DiffusingComponent;
				this.textMineralSize.Text = ((Reaction)reactionList[reactionSelected]).MineralSize;
			}

		}

		/// <summary>
		/// Ticks the radio button for the stored heap-leach model and fills boxes 1 to 7 in the
		/// order Diffusion, FilmMassTransfer, DiffusingComponent, MineralSize, CoatingRatio,
		/// SubstrateSize and SubstrateDensity. GetReactionParameters writes the boxes back in that
		/// same order.
		/// </summary>
		private void DisplayHeapLeachParameters()
		{
			if(this.fpSpread1_Sheet1.ActiveCell != null)
			{
				int row = fpSpread1_Sheet1.ActiveCell.Row.Index;
			
				if(fpSpread1_Sheet1.Cells[row, 3].Text == eReactionCalcType.HeapLeachModels.ToString())
				{
					if(((Reaction)reactionList[reactionSelected]).HeapLeachModels == eReactionHeapLeachModels.WholeOre)
					{
						this.radioButtonWholeOre.Checked = true;
					}
					else if(((Reaction)reactionList[reactionSelected]).HeapLeachModels == eReactionHeapLeachModels.ShrinkingCoreModel)
					{
						this.radioButtonShrinkingCore.Checked = true;
					}
					else if(((Reaction)reactionList[reactionSelected]).HeapLeachModels == eReactionHeapLeachModels.CoatedSubstrate)
					{
						this.radioButtonCoatedSubstrate.Checked = true;
					}
					else if(((Reaction)reactionList[reactionSelected]).HeapLeachModels == eReactionHeapLeachModels.ParticleSize)
					{
						this.radioButtonParticle.Checked = true;
					}
					this.textBoxParameter1.Text = ((Reaction)reactionList[reactionSelected]).DiffusionCoefficient;
					this.textBoxParameter2.Text = ((Reaction)reactionList[reactionSelected]).FilmMassTransferCoefficient;
					this.textBoxParameter3.Text = ((Reaction)reactionList[reactionSelected]).DiffusingComponent;
					this.textBoxParameter4.Text = ((Reaction)reactionList[reactionSelected]).MineralSize;
					this.textBoxParameter5.Text = ((Reaction)reactionList[reactionSelected]).CoatingRatio;
					this.textBoxParameter6.Text = ((Reaction)reactionList[reactionSelected]).SubstrateSize;
					this.textBoxParameter7.Text = ((Reaction)reactionList[reactionSelected]).SubstrateDensity;
				}
			}
		}
		
		/// <summary>
		/// ControlCollection.Remove does nothing for a page that is not present, so this can be
		/// called whatever pages are showing.
		/// </summary>
		private void RemoveParameterTabPages()
		{
			this.tabControl1.Controls.Remove(this.tabPage2);
			this.tabControl1.Controls.Remove(this.tabPage3);
			this.tabControl1.Controls.Remove(this.tabPage4);
		}


		private void DisplayHeapLeachParameterLabels()
		{
			RemoveParameterTabPages();
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabPage2.Text = "Heap Leach Parameters";
		}

		private void DisplayShrinkingCoreParameterLabels()
		{
			RemoveParameterTabPages();
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabPage4.Text = "Shrinking Core Parameters";
		}

		/// <summary>
		/// Copies the parameter boxes back into reactionList[reactionSelected] as raw text, without
		/// parsing, unless tabPage5 is selected. The row is used only for the bounds check and for
		/// the type in column 3.
		/// </summary>
		private void GetReactionParameters(int row)
		{
			if(this.tabControl1.SelectedTab != this.tabPage5)
			{
				if( row > -1 && row <= fpSpread1_Sheet1.RowCount - 1)
				{
					string type = this.fpSpread1_Sheet1.Cells[row, 3].Text;

					if( type == eReactionCalcType.ShrinkingCoreModel.ToString())
					{
						((Reaction)reactionList[reactionSelected]).DiffusionCoefficient = this.textDiffusionCoefficient.Text;
						((Reaction)reactionList[reactionSelected]).FilmMassTransferCoefficient = this.textFilmCoefficient.Text;
						((Reaction)reactionList[reactionSelected]).DiffusingComponent = this.texDiffusingComponent.Text;
						((Reaction)reactionList[reactionSelected]).MineralSize = this.textMineralSize.Text;
					}
					else if( type == eReactionCalcType.HeapLeachModels.ToString())
					{
						((Reaction)reactionList[reactionSelected]).DiffusionCoefficient = this.textBoxParameter1.Text;
						((Reaction)reactionList[reactionSelected]).FilmMassTransferCoefficient = this.textBoxParameter2.Text;
						((Reaction)reactionList[reactionSelected]).DiffusingComponent = this.textBoxParameter3.Text;
						((Reaction)reactionList[reactionSelected]).MineralSize = this.textBoxParameter4.Text;
						((Reaction)reactionList[reactionSelected]).CoatingRatio = this.textBoxParameter5.Text;
						((Reaction)reactionList[reactionSelected]).SubstrateSize = this.textBoxParameter6.Text;
						((Reaction)reactionList[reactionSelected]).SubstrateDensity = this.textBoxParameter7.Text;

						// When no model radio button is checked, the stored heap-leach model is
						// left unchanged.
						if(this.radioButtonWholeOre.Checked)
						{
							((Reaction)reactionList[reactionSelected]).HeapLeachModels = eReactionHeapLeachModels.WholeOre;
						}
						else if(this.radioButtonShrinkingCore.Checked)
						{
							((Reaction)reactionList[reactionSelected]).HeapLeachModels = eReactionHeapLeachModels.ShrinkingCoreModel;
						}
						else if(this.radioButtonCoatedSubstrate.Checked)
						{
							((Reaction)reactionList[reactionSelected]).HeapLeachModels = eReactionHeapLeachModels.CoatedSubstrate;
						}
						else if(this.radioButtonParticle.Checked)
						{
							((Reaction)reactionList[reactionSelected]).HeapLeachModels = eReactionHeapLeachModels.ParticleSize;
						}
					}
				}
			}
		}

		private void GetConversionData(int row)
		{
			if(this.tabControl1.SelectedTab.Text == "Conversion Data")
			{
				// Gives the whole conversion grid a four-decimal number format before it is read.
				NumberCellType dblType = new NumberCellType();
				dblType.DecimalPlaces = 4;
				this.fpSpread2_Sheet1.Cells[0,0,this.fpSpread2_Sheet1.RowCount-1,this.fpSpread2_Sheet1.ColumnCount-1].CellType = dblType;

				if( row > -1)
				{
					string type = this.fpSpread1_Sheet1.Cells[row, 3].Text;
					// SelectedItem must not be null, because ToString on a missing time unit
					// throws NullReferenceException.
					this.timeunit = comboBoxTime.SelectedItem.ToString();
					this.processStreamIDConversion = textBoxConversionID.Text;
					if( type == eReactionCalcType.ConversionData.ToString())
					{
						double y = 0.0;

						((Reaction)reactionList[row]).Data.Clear();
						// Reads at most 50 rows and stops at the first row whose x or y is empty.
						// Data was cleared just before this, so any points after a gap are
						// dropped.
						for(int i=0; i<50; i++)
						{
							string strTemp = fpSpread2_Sheet1.Cells[i, 0].Text;
							string strConvert = fpSpread2_Sheet1.Cells[i, 1].Text;

							if(strTemp == string.Empty || strConvert == "")
								break;
							
							// double.Parse uses the current culture and throws FormatException on
							// non-numeric text.
							double x =  double.Parse(strTemp);
							y = double.Parse(strConvert);


							DataXY newData = new DataXY(x, y);
							// Each point is tagged "Conversion,<time unit>,<stream id>".
							// DisplayConversionData splits this tag on commas to restore the combo
							// box and the ID box.
							newData.DataName = "Conversion,"+this.timeunit+","+this.processStreamIDConversion;
							if(this.reactionSelected>-1)
								((Reaction)reactionList[row]).Data.Add(newData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the points to consecutive rows starting at 0, and restores the time unit and
		/// stream ID from the first point's tag. Rows past the last point are not cleared here. The
		/// parameter shadows the reactionSelected field.
		/// </summary>
		private void DisplayConversionData(int reactionSelected)
		{
			int index = 0;
			foreach(DataXY data in ((Reaction)reactionList[reactionSelected]).Data)
			{
				fpSpread2_Sheet1.Cells[index,0].Text = data.X.ToString();
				fpSpread2_Sheet1.Cells[index,1].Text = data.Y.ToString();
				if(index == 0)
				{
					string[] array=data.DataName.Split(',');
					if(array.Length>1)
						this.comboBoxTime.SelectedItem=array[1];
					if(array.Length>2)
						this.textBoxConversionID.Text=array[2];
				}
				index++;
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.textBoxParameter3.Text=GetReactionComponent();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.texDiffusingComponent.Text=GetReactionComponent();

		}
		/// <summary>
		/// Opens the component picker modally and returns "name state" for the first selected
		/// component, with a space between the two parts. It returns an empty string when the
		/// picker is cancelled or nothing is chosen.
		/// </summary>
		private string GetReactionComponent()
		{
			string reaction="";
			ComponentForm form = new ComponentForm(processUnit);
			form.ShowDialog();
			if(form.DialogResult == DialogResult.OK)
			{
				if(form.SelectedList.Count>0)
				{
					ProcessComponent component = new ProcessComponent();
					component=(ProcessComponent)form.SelectedList[0];
					reaction=component.ChemicalFormulaName+" "+component.State;
				}
			}
			return reaction;
		}

		private void conversionDataUserControl1_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// radioButton1 checked shows tabPage5, hides tabPage6 and selects the Equilibrium method;
		/// otherwise tabPage5 is hidden, tabPage6 is shown and GibbsFreeEnergy is selected. The
		/// Contains tests keep a page from being added twice.
		/// </summary>
		private void EquilibriumTabs()
		{
			if(this.radioButton1.Checked)
			{
				
				this.tabControl1.Controls.Remove(this.tabPage6);
				if(!this.tabControl1.Controls.Contains(this.tabPage5))
				{
					this.tabControl1.Controls.Add(this.tabPage5);
					int index=this.tabControl1.Controls.IndexOf(this.tabPage7);
				}
				
				this.equilibriumMethod=eEquilibriumMethod.Equilibrium;
			}
			else
			{
				this.tabControl1.Controls.Remove(this.tabPage5);
				if(!this.tabControl1.Controls.Contains(this.tabPage6))
				{
					this.tabControl1.Controls.Add(this.tabPage6);
				}
				this.equilibriumMethod=eEquilibriumMethod.GibbsFreeEnergy;
			}
		}

		private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			this.EquilibriumTabs();

			// Marks pending changes in the same way as the other handlers.
			if(this.okButton.Enabled)
			{
				this.okButton.Enabled = false;
				this.applyButton.Enabled = true;
			}
		}

		private void contactsStepsUpDownChanged(object sender, System.EventArgs e)
		{
			// The cast drops any fractional part of the spinner's decimal value.
			this.contactSteps=(int)this.contactStepsNumericUpDown1.Value;
			if(this.okButton.Enabled)
			{
				this.okButton.Enabled = false;
				this.applyButton.Enabled = true;
			}
		}

		/// <summary>
		/// radioButton3 checked selects the Ideal method and hides tabPage8. Otherwise NonIdeal is
		/// selected, the page is shown and GetIncludedComponents is called.
		/// </summary>
		private void NonIdealitiesTabs()
		{
			if(this.radioButton3.Checked)
			{
				this.tabControl1.Controls.Remove(this.tabPage8);
				this.nonIdealitiesMethod=eNonIdealitiesMethod.Ideal;
			}
			else
			{
				if(!this.tabControl1.Controls.Contains(this.tabPage8))
				{
					this.tabControl1.Controls.Add(this.tabPage8);
				}
				this.nonIdealitiesMethod=eNonIdealitiesMethod.NonIdeal;
				this.GetIncludedComponents();
			}
		}

		private void radioButton3_CheckedChanged(object sender, System.EventArgs e)
		{
			this.NonIdealitiesTabs();

			if(this.radioButton3.Checked)
			{
				this.tabControl1.Controls.Remove(this.tabPage8);
				this.nonIdealitiesMethod=eNonIdealitiesMethod.Ideal;
			}
			else
			{
				if(!this.tabControl1.Controls.Contains(this.tabPage8))
				{
					this.tabControl1.Controls.Add(this.tabPage8);
				}
				this.nonIdealitiesMethod=eNonIdealitiesMethod.NonIdeal;
				this.GetIncludedComponents();
			}
			// Leaves the form with Apply enabled and OK disabled after any change to the method
			// choice.
			if(this.okButton.Enabled)
			{
				this.okButton.Enabled = false;
				this.applyButton.Enabled = true;
			}
		}

	}// End ReactionGridForm class
}
