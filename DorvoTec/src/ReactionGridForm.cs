/*
 * Edits a process unit's reactions in spreadsheet grids: rate-based reactions go in fpSpread1,
 * equilibrium reactions in fpSpread3, and Gibbs include flags in fpSpread4. DisplayRxns fills the
 * grids and radio buttons from reactionList and the method fields. ApplyChanges reads the selected
 * tab's grid back into those objects and fields. Finalise clones everything into a new
 * ReactionExtList and hands it to processUnit. The up and down buttons apply edits first, then
 * reorder reactionList and redisplay. Grid rows map to reactionList by position, so rate-based
 * reactions must come first and equilibrium reactions after them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using Microsoft.Win32;
using IxdaLio;
using DorvoTec;
using System.Drawing.Printing;

namespace DorvoTec
{
	public partial class ReactionGridForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Fills both reaction grids from row 0 down, splitting reactionList by Reversible, then
        /// sets every method radio button from its field; it sets cell types and text but never
        /// changes a grid's row count.
        /// </summary>
        void DisplayRxns()
        {
            // Next free row in fpSpread1; it advances only for non-equilibrium reactions, so rate
            // grid row n is the n-th such reaction in list order.
            int counter = 0;
            // Next free row in fpSpread3, advanced only for Equilibrium reactions.
            int counter2 = 0;
            // Offers only Extent and Irreversible, because Equilibrium reactions are shown in the
            // other grid and never in this column.
            ComboBoxCellType comType = new ComboBoxCellType();
            comType.Items = new string[]{eReactionReversible.Extent.ToString(), eReactionReversible.Irreversible.ToString()};

            ComboBoxCellType reactionTypeCombo= new ComboBoxCellType();
            // The unit-kind checks run in order and the first match wins, so a unit matching
            // several of these types gets the heap leach list before the kiln or plug-flow lists.
            if(processUnit is IHeapLeachDynamic)
            {
                reactionTypeCombo.Items = heapLeachItems;
            }
            else if(processUnit is RotaryKilnCocurrent || processUnit is IRoasterCocurrent)
            {
                reactionTypeCombo.Items = rotaryKilnItems;
            }
            else if (processUnit is IPlugFlowReactor)
            {
                reactionTypeCombo.Items = plugFlowReactorItems;
            }
            else
            {
                reactionTypeCombo.Items = generalItems;
            }

            //Adding MixerSettler to be Isothermal
            if(processUnit is IMixerSettler)
            {
                // Copies the chosen list into a new array one slot longer instead of changing it
                // in place, so the shared item arrays stay as they were; e.g. 5 items become 6,
                // with IsothermData at index 5.
                string[] temparray = new string[reactionTypeCombo.Items.Length + 1];
                for(int i = 0; i < reactionTypeCombo.Items.Length; i++)
                {
                    temparray[i] = reactionTypeCombo.Items[i];
                }
                temparray[reactionTypeCombo.Items.Length] = eReactionCalcType.IsothermData.ToString();
                reactionTypeCombo.Items = temparray;
            }

            // "No" sits at index 0 and "Yes" at index 1; the IsNegativeAllowed display below picks
            // by these indexes, and ApplyChanges compares against the literal "Yes".
            ComboBoxCellType negallowedType = new ComboBoxCellType();
            negallowedType.Items = new string[]{"No", "Yes"};

            ComboBoxCellType equilibriumType = new ComboBoxCellType();
            // These six names are exactly the ones ApplyChanges decodes for the equilibrium grid,
            // so an entry added here also needs a matching branch there.
            string[] equilibriumComboList = {eReactionEqCalcType.GasPhase.ToString(),
                                               eReactionEqCalcType.AqueousPhase.ToString(),
                                               eReactionEqCalcType.AqueousPrecipitation.ToString(),                                                                   eReactionEqCalcType.WaterHydrolysis.ToString(),
                                                eReactionEqCalcType.HenrysLaw.ToString(),
                                                eReactionEqCalcType.VapourLiquidEquilibrium.ToString()};
            equilibriumType.Items = equilibriumComboList;

            //populating the reactions and equilibrium lists
            foreach(Reaction rxn in reactionList)
            {
                // Anything other than Equilibrium lands in the rate grid; the else branch sends
                // Equilibrium reactions to fpSpread3.
                if(rxn.Reversible != eReactionReversible.Equilibrium)
                {
                    // Rate grid columns are 0 reaction, 1 expression, 2 reversibility, 3
                    // calculation type, 4 negative allowed, 5 max conversion, 6 initial guess, 7
                    // and 8 parameters, 9 and 10 temperature limits, 11 source; ApplyChanges reads
                    // the same columns.
                    fpSpread1_Sheet1.Cells[counter, 0].Text = rxn.ReactionText;
                    fpSpread1_Sheet1.Cells[counter, 1].Text = rxn.ExpressionText;
                    // All rows share the same combo cell type instances built above, so changing
                    // one of those objects changes every row's dropdown.
                    fpSpread1_Sheet1.Cells[counter, 2].CellType = comType;
                    fpSpread1_Sheet1.Cells[counter, 3].CellType = reactionTypeCombo;
                    fpSpread1_Sheet1.Cells[counter, 4].CellType = negallowedType;
                    fpSpread1_Sheet1.Cells[counter, 5].Text = rxn.MaxConversionText;
                    fpSpread1_Sheet1.Cells[counter, 6].Text = rxn.InitialGuess;
                    fpSpread1_Sheet1.Cells[counter, 7].Text = rxn.Parameter1;
                    fpSpread1_Sheet1.Cells[counter, 8].Text = rxn.Parameter2;
                    fpSpread1_Sheet1.Cells[counter, 9].Text = rxn.Tmin;
                    fpSpread1_Sheet1.Cells[counter, 10].Text = rxn.Tmax;
                    fpSpread1_Sheet1.Cells[counter, 11].Text = rxn.Source;

                    // Column 2 gets the reversibility as a plain word; ApplyChanges turns these
                    // same words back into eReactionReversible, so the spellings on both sides
                    // must match.
                    if(rxn.Reversible == eReactionReversible.Equilibrium)
                    {
                        fpSpread1_Sheet1.Cells[counter,2].Text = "Equilibrium";
                    }
                    else if(rxn.Reversible == eReactionReversible.Irreversible)
                    {
                        fpSpread1_Sheet1.Cells[counter,2].Text = "Irreversible";
                    }
                    else
                    {
                        fpSpread1_Sheet1.Cells[counter,2].Text = "Extent";
                    }
                    // The text comes from the combo items, so it is exactly the "Yes" or "No" that
                    // ApplyChanges compares against.
                    if(rxn.IsNegativeAllowed)
                    {
                        fpSpread1_Sheet1.Cells[counter, 4].Text = negallowedType.Items[1].ToString();
                    }
                    else
                    {
                        fpSpread1_Sheet1.Cells[counter, 4].Text = negallowedType.Items[0].ToString();
                    }
                    // Writes the enum name of the calculation type into column 3; a type outside
                    // this chain, such as an equilibrium-only type, leaves whatever text the cell
                    // already held.
                    if (rxn.ReactionCalculationType == eReactionCalcType.DefinedConversion)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.DefinedConversion.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.Adsorption)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.Adsorption.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.BacterialGrowth)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.BacterialGrowth.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.ConversionData)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.ConversionData.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.ConversionExpression)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.ConversionExpression.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.GasAbsorption)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.GasAbsorption.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.GasMassTransfer)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.GasMassTransfer.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.GasStripping)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.GasStripping.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.HomogeneousGasPhaseReaction)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.HomogeneousGasPhaseReaction.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.HomogeneousLiquidPhaseReaction)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.ShrinkingCoreModel)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.ShrinkingCoreModel.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.ShrinkingParticleModel)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.ShrinkingParticleModel.ToString();
                    }
                        else if (rxn.ReactionCalculationType == eReactionCalcType.ShrinkingCore2D)
                    {                                                                                                   fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.ShrinkingCore2D.ToString();                                                                                     }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.Companion2D)
                    {                                                                                                   fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.Companion2D.ToString();                                                                                        }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.EquilibriumConstant)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.EquilibriumConstant.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization.ToString();
                    }
                    else if (rxn.ReactionCalculationType == eReactionCalcType.IsothermData)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.IsothermData.ToString();
                    }
                    else if(rxn.ReactionCalculationType == eReactionCalcType.HeapLeachModels)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.HeapLeachModels.ToString();
                    }
                    else if(rxn.ReactionCalculationType == eReactionCalcType.SublimationReaction)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.SublimationReaction.ToString();
                    }
                    else if(rxn.ReactionCalculationType == eReactionCalcType.Evaporation)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.Evaporation.ToString();
                    }
                    else if(rxn.ReactionCalculationType == eReactionCalcType.RatkowskyExpression)
                    {
                        fpSpread1_Sheet1.Cells[counter, 3].Text = eReactionCalcType.RatkowskyExpression.ToString();
                    }

                    // Counted only inside this branch, so equilibrium reactions leave no gaps in
                    // the rate grid.
                    counter++;
                }
                else if(rxn.Reversible == eReactionReversible.Equilibrium)
                {
                    // The equilibrium grid has four columns: reaction, expression, calculation
                    // type (a dropdown of the six equilibrium types) and source; column 2 shows
                    // ReactionCalculationType's enum name directly.
                    fpSpread3_Sheet1.Cells[counter2, 2].CellType = equilibriumType;

                    fpSpread3_Sheet1.Cells[counter2, 0].Text = rxn.ReactionText;
                    fpSpread3_Sheet1.Cells[counter2, 1].Text = rxn.ExpressionText;
                    fpSpread3_Sheet1.Cells[counter2, 2].Text = rxn.ReactionCalculationType.ToString();
                    fpSpread3_Sheet1.Cells[counter2, 3].Text = rxn.Source;
                    counter2++;
                }
            }

            // After refilling, selection returns to the first row and CheckParameters runs for
            // index 0.
            reactionSelected = 0;
            CheckParameters(0);

            // Each radio group is set explicitly on both buttons so only the matching one stays
            // checked; ApplyChanges reads these same buttons back into the fields.
            if(nonIdealitiesMethod == eNonIdealitiesMethod.Ideal)
            {
                radioButton3.Checked = true;
                radioButton4.Checked = false;
            }
            else
            {
                radioButton3.Checked = false;
                radioButton4.Checked = true;
            }

            if(equilibriumMethod == eEquilibriumMethod.Equilibrium)
            {
                radioButton1.Checked = true;
                radioButton2.Checked = false;
            }
            else
            {
                radioButton1.Checked = false;
                radioButton2.Checked = true;
            }

            if(equilibriumPressureMethod == eEquilibriumPressureMethod.ConstantPressure)
            {
                radioButton5.Checked = true;
                radioButton6.Checked = false;
            }
            else
            {
               radioButton5.Checked = false;
               radioButton6.Checked = true;
            }

            // Any value other than Concentration or Extent shows radioButton10, which ApplyChanges
            // reads back as Both.
            if(irreversibleMethod == eIrreversibleMethod.Concentration)
            {
                radioButton7.Checked = true;
                radioButton9.Checked = false;
                radioButton10.Checked = false;
            }
            else if (irreversibleMethod == eIrreversibleMethod.Extent)
            {
                radioButton7.Checked = false;
                radioButton9.Checked = true;
                radioButton10.Checked = false;
            }
            else
            {
                radioButton7.Checked = false;
                radioButton9.Checked = false;
                radioButton10.Checked = true;
            }
            EquilibriumTabs();
            NonIdealitiesTabs();
        }

        /// <summary>
        /// Blank reactions are removed before Finalise runs, so they are never cloned into the list
        /// handed to the unit.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            CheckForNullReactions();

            Finalise();

            this.Close();
        }

        /// <summary>
        /// Builds a fresh ReactionExtList from clones of every reaction and thermo parameter, so
        /// later edits to the form's own objects do not reach the list given to processUnit.
        /// </summary>
        void Finalise()
        {
            ReactionExtList reactionExtTempList = new ReactionExtList();
            foreach(Reaction rxn in reactionList)
            {
                reactionExtTempList.ReactionList.Add((Reaction)rxn.Clone());
            }
            reactionExtTempList.EquilibriumMethod = equilibriumMethod;
            reactionExtTempList.NonIdealitiesMethod = nonIdealitiesMethod;
            reactionExtTempList.ContactSteps = contactSteps;
            reactionExtTempList.TauGf = tauGf;
            reactionExtTempList.TauG = tauG;

            // The flag is held true while the thermo list is cleared and refilled, and is set back
            // to false once the copy is complete.
            reactionExtTempList.noUpdateToThermoParametersList = true;

            reactionExtTempList.ThermoParametersList.Clear();
            reactionExtTempList.EquilibriumPressureMethod = equilibriumPressureMethod;
            reactionExtTempList.MaxIters = maxIters;
            reactionExtTempList.XTolerance = xTolerance;
            reactionExtTempList.YTolerance = yTolerance;
            // Inverted: when the standard-verbosity radio button is checked, verbose messages are
            // turned off.
            reactionExtTempList.VerboseMessages = !standardverbose;
            reactionExtTempList.IrreversibleMethod = irreversibleMethod;

            foreach(ThermoParameters param in thermoParametersList)
            {
                reactionExtTempList.ThermoParametersList.Add((ThermoParameters)param.Clone());
            }

            // Copies GibbsInclude again by position from the source entries; this relies on the
            // cloned list having the same count and order as thermoParametersList.
            for(int i = 0; i < reactionExtTempList.ThermoParametersList.Count; i++)
            {
                reactionExtTempList.ThermoParametersList[i].GibbsInclude = ((ThermoParameters)thermoParametersList[i]).GibbsInclude;
            }

            // Assigning the new list to the unit is the step that publishes the edits; Cancel
            // closes without reaching it.
            reactionExtTempList.noUpdateToThermoParametersList = false;

            ((IProcessUnit)processUnit).ReactionList = reactionExtTempList;
        }

        /// <summary>
        /// Closes without calling Finalise, so the unit's ReactionList is not replaced.
        /// </summary>
        private void cancelButton_Click_1(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies column 0 of the equilibrium grid into the reactions after the rate block, using
        /// the same position offset as ApplyChanges.
        /// </summary>
        void GetIncludedComponents()
        {
            for(int i = 0; i < fpSpread3_Sheet1.RowCount; i++)
            {
                // Equilibrium row i maps to reactionList[i + rate grid row count]; e.g. with 4
                // rate rows, equilibrium row 0 is reactionList[4]. Rows past the end of the list
                // are skipped.
                int counter = i + fpSpread1_Sheet1.RowCount;
            
                if (counter >= 0 && counter < reactionList.Count)
                {
                    ((Reaction)reactionList[counter]).ReactionText = fpSpread3_Sheet1.Cells[i, 0].Text;					
                }	
            }
        }

        /// <summary>
        /// The tab is chosen by its caption text, so renaming a tab in the designer changes which
        /// path runs.
        /// </summary>
        private void applyButton_Click_1(object sender, System.EventArgs e)
        {
            if(tabControl1.SelectedTab.Text == "Gibbs Free Energy Minimization")
            {
                ApplyGibbsFreeEnergyChanges();
            }
            else
            {
                ApplyChanges();
            }
        }

        void ApplyGibbsFreeEnergyChanges()
        {
            // Repeats the tab check, so this method does nothing unless the Gibbs tab is the one
            // selected.
            if(tabControl1.SelectedTab.Text == "Gibbs Free Energy Minimization")
            {
                for(int i = 0; i < fpSpread4_Sheet1.RowCount; i++)
                {
                    // Grid row i maps to thermoParametersList[i], so that list needs at least as
                    // many entries as the grid has rows.
                    ThermoParameters thermoRow = (ThermoParameters)thermoParametersList[i];

                    // Column 2's Value must be non-null and column 3 must hold a boxed bool, or
                    // ToString or the cast throws.
                    thermoRow.GibbsPhase = fpSpread4_Sheet1.Cells[i, 2].Value.ToString();
                    thermoRow.GibbsInclude = (bool)fpSpread4_Sheet1.Cells[i, 3].Value;
                }

                // Once Gibbs edits are applied, OK becomes available and Apply is greyed out.
                okButton.Enabled = true;
                applyButton.Enabled = false;
            }
        }

        /// <summary>
        /// Reads the selected tab's grid back into the model. It then runs the parameter,
        /// conversion and isotherm readers and reads every radio button and text box, whatever the
        /// tab. Last it sets the OK and Apply button states from the tab.
        /// </summary>
        void ApplyChanges()
        {
            if(tabControl1.SelectedTab.Text == "Reactions")
            {
                for(int i = 0; i < fpSpread1_Sheet1.RowCount; i++)
                {
                    // Guards grid rows that have no matching reaction, since the grid can have
                    // more rows than reactionList.
                    if (i >= 0 && i < reactionList.Count)
                    {
                        Reaction tempRxn = (Reaction)reactionList[i];
                    
                        tempRxn.ReactionText = fpSpread1_Sheet1.Cells[i, 0].Text;
                        tempRxn.ExpressionText = fpSpread1_Sheet1.Cells[i, 1].Text;
                        if(fpSpread1_Sheet1.Cells[i, 4].Text == "Yes")
                        {
                            tempRxn.IsNegativeAllowed = true;
                        }
                        else
                        {
                            tempRxn.IsNegativeAllowed = false;
                        }
                        tempRxn.MaxConversionText = fpSpread1_Sheet1.Cells[i, 5].Text;
                        tempRxn.InitialGuess = fpSpread1_Sheet1.Cells[i, 6].Text;
                        tempRxn.Parameter1 = fpSpread1_Sheet1.Cells[i, 7].Text;
                        tempRxn.Parameter2 = fpSpread1_Sheet1.Cells[i, 8].Text;
                        tempRxn.Tmin = fpSpread1_Sheet1.Cells[i, 9].Text;
                        tempRxn.Tmax = fpSpread1_Sheet1.Cells[i, 10].Text;
                        tempRxn.Source = fpSpread1_Sheet1.Cells[i, 11].Text;
                        // Trims the free-text fields, then replaces ReactionText with whatever
                        // CheckReactionText returns. That result is written back to column 0 so
                        // the grid shows the checked form.
                        tempRxn.ReactionText = tempRxn.ReactionText.Trim();
                        tempRxn.ExpressionText = tempRxn.ExpressionText.Trim();
                        tempRxn.Source = tempRxn.Source.Trim();
                        tempRxn.MaxConversionText = tempRxn.MaxConversionText.Trim();
                        tempRxn.InitialGuess = tempRxn.InitialGuess.Trim();
                        tempRxn.ReactionText = CheckReactionText(tempRxn.ReactionText);
                        fpSpread1_Sheet1.Cells[i, 0].Text = tempRxn.ReactionText;
                    
                        //This allows only 1 reaction to be possibly negative.	
                        if(fpSpread1_Sheet1.Cells[i, 2].Text == eReactionReversible.Extent.ToString())
                        {
                            // Looks at the row above after that row has already been processed, so
                            // a Yes carries down a run of Extent rows. E.g. if row 0 shows Yes and
                            // rows 1 and 2 are Extent, both become Yes.
                            if(i > 0 && fpSpread1_Sheet1.Cells[i-1, 4].Text == "Yes")
                            {
                                tempRxn.IsNegativeAllowed = true;
                                fpSpread1_Sheet1.Cells[i, 4].Text = "Yes";
                            }
                        }
                        else
                        {
                            // Non-Extent rows lose the flag in the reaction object, but their
                            // column 4 text is left as it was.
                            tempRxn.IsNegativeAllowed = false;
                        }

                        //Gets whether Reaction is equilibrium or non equilibrium
                        if(fpSpread1_Sheet1.Cells[i, 2].Text == "Equilibrium")
                        {
                            // Text other than "Equilibrium" or "Irreversible", empty included,
                            // falls through to Extent.
                            tempRxn.Reversible = eReactionReversible.Equilibrium;
                        }
                        else if(fpSpread1_Sheet1.Cells[i, 2].Text == "Irreversible")
                        {
                            tempRxn.Reversible = eReactionReversible.Irreversible;
                        }
                        else
                        {
                            tempRxn.Reversible = eReactionReversible.Extent;
                        }
                        //Gets type of reación
                        if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.DefinedConversion.ToString())
                        {
                            // Each branch matches the cell text against an enum name; text that
                            // matches none leaves the reaction's existing ReactionCalculationType
                            // unchanged.
                            tempRxn.ReactionCalculationType = eReactionCalcType.DefinedConversion;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.Adsorption.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.Adsorption;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.BacterialGrowth.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.BacterialGrowth;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ConversionData.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.ConversionData;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.IsothermData.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.IsothermData;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.GasAbsorption.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.GasAbsorption;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.GasMassTransfer.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.GasMassTransfer;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.GasStripping.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.GasStripping;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.HomogeneousGasPhaseReaction.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.HomogeneousGasPhaseReaction;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.HomogeneousLiquidPhaseReaction;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ShrinkingCoreModel.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.ShrinkingCoreModel;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ShrinkingParticleModel.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.ShrinkingParticleModel;
                        }                                                                                                       else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ShrinkingCore2D.ToString())
                    	{                                                                                                           tempRxn.ReactionCalculationType = eReactionCalcType.ShrinkingCore2D;                                                                                        }
                    	else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.Companion2D.ToString())        
                    	{                                                                                                           tempRxn.ReactionCalculationType = eReactionCalcType.Companion2D;                                                                                           }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.EquilibriumConstant.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.EquilibriumConstant;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization;
                        }
                        else if (fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.IsothermData.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.IsothermData;
                        }
                        else if(fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.HeapLeachModels.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.HeapLeachModels;
                        }
                        else if(fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.SublimationReaction.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.SublimationReaction;
                        }
                        else if(fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.Evaporation.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.Evaporation;
                        }
                        else if(fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.ConversionExpression.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.ConversionExpression;
                        }
                        else if(fpSpread1_Sheet1.Cells[i, 3].Text == eReactionCalcType.RatkowskyExpression.ToString())
                        {
                            tempRxn.ReactionCalculationType = eReactionCalcType.RatkowskyExpression;
                        }
                    }
                }
            }
                //Apply Changes for Equilibrium List
            else if(tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                for(int i = 0; i < fpSpread3_Sheet1.RowCount; i++)
                {
                    // Same offset as GetIncludedComponents: equilibrium row i is reactionList[i +
                    // rate grid row count]; e.g. 3 rate rows and equilibrium row 1 gives index 4.
                    int counter = i + fpSpread1_Sheet1.RowCount;
				
                    if (counter >= 0 && counter < reactionList.Count)
                    {
                        Reaction tempEquilibriumRxn = (Reaction)reactionList[counter];
                    
                        tempEquilibriumRxn.ReactionText = fpSpread3_Sheet1.Cells[i, 0].Text;
				
                        tempEquilibriumRxn.ExpressionText = fpSpread3_Sheet1.Cells[i, 1].Text;

                        tempEquilibriumRxn.Source = fpSpread3_Sheet1.Cells[i, 3].Text;
				
                        // Forcing Equilibrium keeps this reaction in fpSpread3 on the next
                        // DisplayRxns, whatever it was before.
                        tempEquilibriumRxn.Reversible = eReactionReversible.Equilibrium;

                        tempEquilibriumRxn.ReactionText = CheckReactionText(tempEquilibriumRxn.ReactionText);
					
                        // Decodes the six names offered by the equilibrium dropdown; any other
                        // text leaves ReactionCalculationType unchanged.
                        string reactionCalcTypeWord = fpSpread3_Sheet1.Cells[i, 2].Text;
                        //Gets type of reación
                        if(reactionCalcTypeWord == eReactionCalcType.GasPhase.ToString())
                        {
                            tempEquilibriumRxn.ReactionCalculationType = eReactionCalcType.GasPhase;
                        }
                        else if(reactionCalcTypeWord == eReactionCalcType.AqueousPhase.ToString())
                        {
                            tempEquilibriumRxn.ReactionCalculationType = eReactionCalcType.AqueousPhase;
                        }
                        else if(reactionCalcTypeWord == eReactionCalcType.AqueousPrecipitation.ToString())
                        {
                            tempEquilibriumRxn.ReactionCalculationType = eReactionCalcType.AqueousPrecipitation;
                        }
                        else if(reactionCalcTypeWord == eReactionCalcType.HenrysLaw.ToString())
                        {
                            tempEquilibriumRxn.ReactionCalculationType = eReactionCalcType.HenrysLaw;
                        }
                        else if(reactionCalcTypeWord == eReactionCalcType.WaterHydrolysis.ToString())
                        {
                            tempEquilibriumRxn.ReactionCalculationType = eReactionCalcType.WaterHydrolysis;
                        }
                        else if(reactionCalcTypeWord == eReactionCalcType.VapourLiquidEquilibrium.ToString())
                        {
                            tempEquilibriumRxn.ReactionCalculationType = eReactionCalcType.VapourLiquidEquilibrium;
                        }
                    }	
                }
            }
                //Apply Changes for Gibbs Free Energy Minimization
            else if(tabControl1.SelectedTab.Text == "Gibbs Free Energy Minimization")
            {
                // Only the include flag is read on this path; column 3 must hold a boxed bool or
                // the cast throws.
                for(int i = 0; i < fpSpread4_Sheet1.RowCount; i++)
                {
                    ((ThermoParameters)thermoParametersList[i]).GibbsInclude = (bool)fpSpread4_Sheet1.Cells[i, 3].Value;
                }		
            }
            else if(tabControl1.SelectedTab.Text == "Methods for Non-Idealities")
            {
                // Reached only when the non-idealities tab is selected.
                GetNonIdealities();
            }

            // These three readers run on every apply, whatever tab is selected, each for the
            // reaction GetSelectedReaction returns.
            GetReactionParameters(GetSelectedReaction());
            GetConversionData(GetSelectedReaction());
            GetIsothermData(GetSelectedReaction());

            // Mirrors the radio setup in DisplayRxns; each group falls back to its last option
            // when the first is not checked.
            if(radioButton1.Checked) {equilibriumMethod = eEquilibriumMethod.Equilibrium;}
            else {equilibriumMethod = eEquilibriumMethod.GibbsFreeEnergy;}

            if(radioButton3.Checked) {nonIdealitiesMethod = eNonIdealitiesMethod.Ideal;}
            else {nonIdealitiesMethod = eNonIdealitiesMethod.NonIdeal;}

            if(radioButton5.Checked) {equilibriumPressureMethod = eEquilibriumPressureMethod.ConstantPressure;}
            else {equilibriumPressureMethod = eEquilibriumPressureMethod.VariablePressure;}

            // Three-way choice: radioButton7 gives Concentration, radioButton9 gives Extent,
            // anything else gives Both.
            if(radioButton7.Checked) {irreversibleMethod = eIrreversibleMethod.Concentration;}
            else if (radioButton9.Checked) {irreversibleMethod = eIrreversibleMethod.Extent;}
            else {irreversibleMethod = eIrreversibleMethod.Both;}

            // The NumericUpDown decimal is cast to int, which drops any fraction, e.g. 3.7 becomes
            // 3.
            contactSteps = (int)contactStepsNumericUpDown1.Value;
            // Solver settings stay as raw text here and are handed to the ReactionExtList unparsed
            // in Finalise.
            tauGf = textBoxTauGf.Text;
            tauG = textBoxTauG.Text;
            maxIters = textBoxMaxIters.Text;
            xTolerance = textBoxXTol.Text;
            yTolerance = textBoxYTol.Text;
            standardverbose = radioButtonStandardVerbose.Checked;

            // On the Parameters and Gibbs tabs, Apply stays enabled and OK is disabled after
            // applying; every other tab enables OK and disables Apply.
            if(tabControl1.SelectedTab.Text == "Parameters")
            {
                okButton.Enabled = false;
                applyButton.Enabled = true;
            }
            else if(tabControl1.SelectedTab.Text == "Reaction Data" ||
                tabControl1.SelectedTab.Text == "Conversion Data")
            {
                okButton.Enabled = true;
                applyButton.Enabled = false;
            }
            else if(tabControl1.SelectedTab.Text == "Methods for Non-Idealities")
            {
                okButton.Enabled = true;
                applyButton.Enabled = false;
            }
            else if(tabControl1.SelectedTab.Text == "Gibbs Free Energy Minimization")
            {
                okButton.Enabled = false;
                applyButton.Enabled = true;
            }
            else
            {
                okButton.Enabled = true;
                applyButton.Enabled = false;
            }
        }

        /// <summary>
        /// Removes every reaction whose ReactionText is exactly empty. A null ReactionText is not
        /// equal to "" and stays. Each removal also shrinks the rate grid by one row.
        /// </summary>
        void CheckForNullReactions()
        {
            for(int i = 0; i < reactionList.Count; i++)
            {
                if(((Reaction)reactionList[i]).ReactionText == "")
                {
                    reactionList.RemoveAt(i);
                    fpSpread1_Sheet1.Rows.Count = fpSpread1_Sheet1.Rows.Count - 1;
                    // Steps back so the element that moved into slot i is checked too; e.g. ["",
                    // "", "A"] removes index 0 twice and keeps "A".
                    i--;
                }
            }
        }

        /// <summary>
        /// Both branches apply pending grid edits first, because DisplayRxns rewrites the grid from
        /// reactionList and would otherwise discard them.
        /// </summary>
        private void DownButton_Click(object sender, System.EventArgs e)
        {
            if(tabControl1.SelectedTab.Text == "Reactions")
            {
                ApplyChanges();

                // GetSelection(0) returns the first selection range; range.Row is that range's
                // first row, so with a multi-row selection only that row moves. With no selection
                // the last clicked row is used.
                FarPoint.Win.Spread.Model.CellRange range = fpSpread1.ActiveSheet.GetSelection(0);
                int bottomSelectedRow = 0;
                if(range == null)
                {
                    bottomSelectedRow = rowClicked;
                }
                else
                {
                    bottomSelectedRow = range.Row;
                }

                // The last rate-based reaction cannot move down, so nothing changes.
                if(bottomSelectedRow >= reactionList.Count - 1 || ((Reaction)reactionList[bottomSelectedRow + 1]).Reversible == eReactionReversible.Equilibrium)
                {
                    return;
                }

                // Rows stop at the list end or the start of the equilibrium block. Remove then
                // Insert at the next index swaps with the following reaction; e.g. [A,B,C] with
                // row 0 becomes [B,A,C].
                Reaction tempReaction = (Reaction)reactionList[bottomSelectedRow];

                reactionList.Remove(tempReaction);
                reactionList.Insert(bottomSelectedRow+1, tempReaction);

                // After redisplay the active cell and rowClicked follow the moved reaction, so
                // repeated clicks keep moving the same one.
                DisplayRxns();
                fpSpread1_Sheet1.SetActiveCell(bottomSelectedRow+1, 0);
                rowClicked = bottomSelectedRow+1;
                // Any move makes OK unavailable until Apply is pressed again.
                if(okButton.Enabled)
                {
                    okButton.Enabled = false;
                    applyButton.Enabled = true;
                }
            }
            else if(tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                ApplyChanges();

                FarPoint.Win.Spread.Model.CellRange range = fpSpread3.ActiveSheet.GetSelection(0);
                int bottomSelectedRow = 0;
                if(range == null)
                {
                    // The chained assignment also stores the grid's active row in rowEqClicked;
                    // the Reactions branch reads rowClicked instead.
                    bottomSelectedRow = rowEqClicked = fpSpread3.ActiveSheet.ActiveRowIndex;
                }
                else
                {
                    bottomSelectedRow = range.Row;
                }

                // The grid row is translated into a list index by adding the rate grid row count;
                // e.g. with 3 rate rows and 5 reactions, row 1 is index 4, the last one, so it
                // stays put.
                if(bottomSelectedRow + fpSpread1_Sheet1.RowCount >= reactionList.Count - 1)
                {
                    return;
                }

                // Moves the equilibrium reaction one slot down within reactionList, past the rate
                // block offset, then redisplays with the active cell following it.
                Reaction tempReaction = (Reaction)reactionList[bottomSelectedRow + fpSpread1_Sheet1.RowCount];

                reactionList.Remove(tempReaction);
                reactionList.Insert(bottomSelectedRow + 1 + fpSpread1_Sheet1.RowCount, tempReaction);

                DisplayRxns();
                fpSpread3_Sheet1.SetActiveCell(bottomSelectedRow+1, 0);
                rowEqClicked = bottomSelectedRow+1;
                if(okButton.Enabled)
                {
                    okButton.Enabled = false;
                    applyButton.Enabled = true;
                }
            }
        }

        private void UpButton_Click(object sender, System.EventArgs e)
        {
            if(tabControl1.SelectedTab.Text == "Reactions")
            {
                ApplyChanges();

                FarPoint.Win.Spread.Model.CellRange range = fpSpread1.ActiveSheet.GetSelection(0);
                int topSelectedRow = 0;
                if(range == null)
                {
                    topSelectedRow = rowClicked;
                }
                else
                {
                    topSelectedRow = range.Row;
                }

                // Row 0 cannot move up. In the rate grid it is the first reaction; in the
                // equilibrium grid this keeps the reaction from crossing into the rate block.
                if(topSelectedRow == 0)
                {
                    return;
                }

                // Remove then Insert one slot earlier swaps with the previous reaction; e.g.
                // [A,B,C] with row 2 becomes [A,C,B].
                Reaction tempReaction = (Reaction)reactionList[topSelectedRow];

                reactionList.Remove(tempReaction);
                reactionList.Insert(topSelectedRow-1, tempReaction);

                DisplayRxns();
                fpSpread1_Sheet1.SetActiveCell(topSelectedRow-1, 0);
                rowClicked = topSelectedRow-1;
                if(okButton.Enabled)
                {
                    okButton.Enabled = false;
                    applyButton.Enabled = true;
                }
            }
            else if(tabControl1.SelectedTab.Text == "Reaction Equilibrium")
            {
                ApplyChanges();

                FarPoint.Win.Spread.Model.CellRange range = fpSpread3.ActiveSheet.GetSelection(0);
                int topSelectedRow = 0;
                if(range == null)
                {
                    topSelectedRow = rowEqClicked;
                }
                else
                {
                    topSelectedRow = range.Row;
                }

                if(topSelectedRow == 0)
                {
                    return;
                }

                // Adds the rate grid row count to reach the reaction in the equilibrium block;
                // e.g. 3 rate rows and equilibrium row 1 move reactionList[4] to index 3.
                Reaction tempEquilibriumReaction = (Reaction)reactionList[topSelectedRow + fpSpread1_Sheet1.RowCount];

                reactionList.Remove(tempEquilibriumReaction);
                reactionList.Insert(topSelectedRow - 1 + fpSpread1_Sheet1.RowCount, tempEquilibriumReaction);

                DisplayRxns();
                fpSpread3_Sheet1.SetActiveCell(topSelectedRow-1, 0);
                rowEqClicked = topSelectedRow-1;
                if(okButton.Enabled)
                {
                    okButton.Enabled = false;
                    applyButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The getter returns reactionExtList as it is, null included; the setter stores a new
        /// value only when it differs from the current one.
        /// </summary>
        public ReactionExtList ReactionList
        {
            get
            {
                if(this.reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(this.reactionExtList != value)
                {
                    this.reactionExtList = value;
                }
            }
        }

        private void ReactionGridForm_Load_1(object sender, System.EventArgs e)
        {
            // Rows alternate between the two background colours; the centring loop reaches only
            // the rows the rate grid has when the form loads.
            fpSpread1_Sheet1.AlternatingRows[0].BackColor = Color.GhostWhite;
            fpSpread1_Sheet1.AlternatingRows[1].BackColor = Color.FromArgb(238,238,238);

            for(int i = 0; i < fpSpread1_Sheet1.RowCount; i++)
            {
                for(int j = 0; j < fpSpread1_Sheet1.ColumnCount; j++)
                {
                    fpSpread1_Sheet1.Cells.Get(i,j).HorizontalAlignment = CellHorizontalAlignment.Center;
                    fpSpread1_Sheet1.Cells.Get(i,j).VerticalAlignment = CellVerticalAlignment.General;
                }
            }
        }

        // this function creates the context menus
        public void CreateContextMenu()
        {
            // Both reaction grids share one menu instance with add, insert, remove, copy and
            // paste, while fpSpread2 gets only copy and paste; the handlers are wired by name
            // here.
            ContextMenu genericContext;
            genericContext = new ContextMenu();
            genericContext.MenuItems.Add("&Add Reaction", new EventHandler(OnAddReaction));
            genericContext.MenuItems.Add("&Insert Reaction", new EventHandler(OnInsertReaction));
            genericContext.MenuItems.Add("&Remove Reaction", new EventHandler(OnDeleteReaction));
            // A "-" caption adds a separator line between the reaction commands and the clipboard
            // commands.
            genericContext.MenuItems.Add("-");
            genericContext.MenuItems.Add("&Copy", new EventHandler(OnCopy));
            genericContext.MenuItems.Add("&Paste", new EventHandler(OnPaste));

            // this menu comes up for the grids
            ContextMenu gridContext;
            gridContext = new ContextMenu();
            gridContext.MenuItems.Add("&Copy", new EventHandler(OnCopy));
            gridContext.MenuItems.Add("&Paste", new EventHandler(OnPaste));

            fpSpread1.ContextMenu = genericContext;
            fpSpread3.ContextMenu = genericContext;
            // the second menu assigned to grids controls
            fpSpread2.ContextMenu = gridContext;
        }
    }	
}
