/*
 * Lets the user choose which flows, stream properties and element flags of a MassBalanceStream are
 * marked as checked. The constructor copies the caller's flags into a private copy with
 * CopyChecks. WriteSheet1 and WriteSheet2 then show that copy as check-box cells in two grids.
 * Apply reads both grids back into the copy through UpdateCheckboxesSheet1 and
 * UpdateCheckboxesSheet2. OK and Apply work as a pair: any grid edit or select-all change turns OK
 * off and Apply on, and Apply turns them the other way, so OK is reachable only after the grids
 * have been read back. Both writers, both readers and the select-all handlers share the same row
 * and column layout, and the caller reads the result from CheckStream.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// The dialog owns its stream copy from construction on; the grids are the only editing
	/// surface, and changes move from grid to copy only through buttonApply_Click.
	/// </summary>
	public class ComponentCheckForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Aliases for the designer's sheets, set in the constructor; every grid access outside
		/// InitializeComponent goes through sheet1 and sheet2.
		/// </summary>
		private FarPoint.Win.Spread.SheetView sheet2;
		private FarPoint.Win.Spread.SheetView sheet1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Apply and OK are kept in opposite enabled states by the handlers below: Apply enabled
		/// means the grids hold changes not yet read into the copy.
		/// </summary>
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Its DialogResult of OK, set in InitializeComponent, is what closes a modally shown
		/// dialog; buttonApply_Click is the only place that enables it.
		/// </summary>
		private System.Windows.Forms.Button buttonOK;
		/// <summary>
		/// fpSpread1 is added to the form directly, over groupBox1, while fpSpread2 is a child of
		/// groupBox2.
		/// </summary>
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private FarPoint.Win.Spread.FpSpread fpSpread2;
		private FarPoint.Win.Spread.SheetView fpSpread2_Sheet1;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// The select-all boxes write only to grid cells; their own states are not stored in the
		/// stream and are not set from it when the dialog opens.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxAllGasConcentrations;
		private System.Windows.Forms.CheckBox checkBoxAllLiquidElementConcentrations;
		private System.Windows.Forms.CheckBox checkBoxAllElementSolidConcentrations;
		private System.Windows.Forms.CheckBox checkBoxAll;
		private System.Windows.Forms.CheckBox checkBoxAllAqueousElementConcentrations;

		/// <summary>
		/// The dialog edits this private copy rather than the caller's stream. The caller reads the
		/// result back through CheckStream.
		/// </summary>
		private MassBalanceStream checkStream = new MassBalanceStream();
		
		/// <summary>
		/// Order matters: InitializeComponent creates the grids, the aliases make them reachable,
		/// CopyChecks fills the copy, and only then do WriteSheet1 and WriteSheet2 read the copy
		/// into the grids. CopyChecks writes only to its first argument, so the caller's stream is
		/// just read here.
		/// </summary>
		public ComponentCheckForm(MassBalanceStream _checkStream)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// WriteSheet1, WriteSheet2 and every handler use these aliases, so they must be set
			// before the grids are written.
			sheet1 = fpSpread1_Sheet1;
			sheet2 = fpSpread2_Sheet1;

			// Copies into the private copy so the grids never write to the caller's stream
			// directly.
			CopyChecks( checkStream, _checkStream );
			// OK starts disabled and is enabled only by Apply. Any check-box change reaches the
			// copy only after Apply has been pressed.
			buttonOK.Enabled    = false;
			buttonApply.Enabled = true;

			// Ending a cell edit means a check box may have changed, so the handler turns OK off
			// until Apply reads the grids again.
			fpSpread1.EditModeOff += new System.EventHandler( this.fpSpread1_EditModeOff );
			fpSpread2.EditModeOff += new System.EventHandler( this.fpSpread2_EditModeOff );

			// Entering edit mode is routed to the same handlers as leaving it, so starting a cell
			// edit already disables OK until Apply is pressed again.
			fpSpread1.EditModeOn  += new System.EventHandler( this.fpSpread1_EditModeOff );
			fpSpread2.EditModeOn  += new System.EventHandler( this.fpSpread2_EditModeOff );

			// The grids are written from the copy, so they start out showing the caller's flags.
			WriteSheet1();
			WriteSheet2();
		}

		/// <summary>
		/// Copies the check flags, units and labels from oldS into newS by index. newS is filled
		/// with placeholders only when its lists are empty. Otherwise each of its lists must be at
		/// least as long as the matching list in oldS.
		/// </summary>
		public void CopyChecks( MassBalanceStream  newS, MassBalanceStream oldS )
		{
			// i is reused by every loop in the method.
			int i=0;
			// When newS already has flows, they are reused in place. Entries beyond oldS's count
			// are left untouched, because the loop below runs only up to oldS's count.
			if ( newS.FlowList.Count == 0 )
			{
				for( i = 0; i < oldS.FlowList.Count; i++ )
				{
					// Placeholder entries only; every field that matters is overwritten in the
					// loop below.
					newS.FlowList.Add( new Flow( 0d, "", "", "", "", "", "" ) );
				}
			}

			// Seven fields per flow are copied by position. Any other Flow field in newS keeps its
			// earlier value, such as the 0d passed when a placeholder was built.
			for( i = 0; i < oldS.FlowList.Count; i++ )
			{
				((Flow)newS.FlowList[i]).ChemicalFormula     = ((Flow)oldS.FlowList[i]).ChemicalFormula;
				((Flow)newS.FlowList[i]).State           = ((Flow)oldS.FlowList[i]).State;
				((Flow)newS.FlowList[i]).Component           = ((Flow)oldS.FlowList[i]).Component;
				((Flow)newS.FlowList[i]).FlowCheck       = ((Flow)oldS.FlowList[i]).FlowCheck;
				((Flow)newS.FlowList[i]).CompositionCheck = ((Flow)oldS.FlowList[i]).CompositionCheck;
				((Flow)newS.FlowList[i]).ChemicalFormulaName    = ((Flow)oldS.FlowList[i]).ChemicalFormulaName;
				((Flow)newS.FlowList[i]).CompositionUnits      = ((Flow)oldS.FlowList[i]).CompositionUnits;
			}
			// These are the total-mass flags for the whole stream and for each phase, followed by
			// their units. The flags are the ones WriteSheet1 shows at rows n+1 to n+4.
			newS.StreamTotalMassCheck          = oldS.StreamTotalMassCheck;
			newS.StreamTotalMassSolidCheck     = oldS.StreamTotalMassSolidCheck;
			newS.StreamTotalMassLiquidCheck    = oldS.StreamTotalMassLiquidCheck;
			newS.StreamTotalMassGasCheck       = oldS.StreamTotalMassGasCheck;

			newS.StreamTotalMassUnit               = oldS.StreamTotalMassUnit;
			newS.StreamTotalMassSolidUnit          = oldS.StreamTotalMassSolidUnit;
			newS.StreamTotalMassLiquidUnit         = oldS.StreamTotalMassLiquidUnit;
			newS.StreamTotalMassGasUnit            = oldS.StreamTotalMassGasUnit;

			// Each scalar property comes as a flag and unit pair. Only the flags appear in the
			// grid; the units are carried over unchanged.
			newS.TemperatureCheck         = oldS.TemperatureCheck;
			newS.TemperatureUnit                  = oldS.TemperatureUnit;
			newS.PressureCheck            = oldS.PressureCheck;
			newS.PressureUnit                     = oldS.PressureUnit;
			newS.EnthalpyCheck            = oldS.EnthalpyCheck;
			newS.EnthalpyUnit                     = oldS.EnthalpyUnit;
			newS.MoistureCheck            = oldS.MoistureCheck;
			newS.MoistureUnit                     = oldS.MoistureUnit;
			newS.HumidityCheck            = oldS.HumidityCheck;
			newS.HumidityUnit                     = oldS.HumidityUnit;
			newS.pHCheck                  = oldS.pHCheck;
			newS.pHUnit                           = oldS.pHUnit;
			newS.RedoxCheck               = oldS.RedoxCheck;
			newS.RedoxUnit                        = oldS.RedoxUnit;

			// The volumetric flow flags, including normal gas flow, are shown at rows n+14 to
			// n+18.
			newS.VolmetricFlowCheck       = oldS.VolmetricFlowCheck;
			newS.VolmetricFlowUnit                = oldS.VolmetricFlowUnit;
			newS.VolmetricFlowSolidCheck  = oldS.VolmetricFlowSolidCheck;
			newS.VolmetricFlowSolidUnit           = oldS.VolmetricFlowSolidUnit;
			newS.VolmetricFlowLiquidCheck = oldS.VolmetricFlowLiquidCheck;
			newS.VolmetricFlowLiquidUnit          = oldS.VolmetricFlowLiquidUnit;
			newS.VolmetricFlowGasCheck    = oldS.VolmetricFlowGasCheck;
			newS.VolmetricFlowGasUnit             = oldS.VolmetricFlowGasUnit;
			newS.VolmetricFlowGasNormalCheck = oldS.VolmetricFlowGasNormalCheck;
			newS.VolmetricFlowGasNormalUnit = oldS.VolmetricFlowGasNormalUnit;

			// The density flags map to rows n+20 to n+23 of the component grid.
			newS.DensityCheck             = oldS.DensityCheck;
			newS.DensityUnit                      = oldS.DensityUnit;
			newS.DensitySolidCheck        = oldS.DensitySolidCheck;
			newS.DensitySolidUnit                 = oldS.DensitySolidUnit;
			newS.DensityLiquidCheck       = oldS.DensityLiquidCheck;
			newS.DensityLiquidUnit                = oldS.DensityLiquidUnit;
			newS.DensityGasCheck          = oldS.DensityGasCheck;
			newS.DensityGasUnit                   = oldS.DensityGasUnit;
			// Percent solids has only a flag; no unit is copied for it.
			newS.PercentSolidsCheck       = oldS.PercentSolidsCheck;

			// PSDOverall must be non-null in both streams. Its four percentile flags and its
			// size-class unit are copied onto newS's existing PSDOverall object.
			newS.PSDOverall.P50Check      = oldS.PSDOverall.P50Check;
			newS.PSDOverall.PsdUnitXClass = oldS.PSDOverall.PsdUnitXClass;
			newS.PSDOverall.P80Check      = oldS.PSDOverall.P80Check;
			newS.PSDOverall.PsdUnitXClass = oldS.PSDOverall.PsdUnitXClass;
			newS.PSDOverall.P100Check     = oldS.PSDOverall.P100Check;
			newS.PSDOverall.PsdUnitXClass = oldS.PSDOverall.PsdUnitXClass;
			newS.PSDOverall.P20Check      = oldS.PSDOverall.P20Check;
			newS.PSDOverall.PsdUnitXClass = oldS.PSDOverall.PsdUnitXClass;

			// The count of the total element list sets the length used for all five element lists.
			int numOfComponents = 0;
			numOfComponents = oldS.ElementList.Count;
			// When oldS has no elements, newS's element lists are left exactly as they were.
			if ( numOfComponents > 0 )
			{
				// Seeding runs only when newS has no elements; an element list that already has
				// entries is updated in place.
				if ( newS.ElementList.Count == 0 )
				{
					for( i = 0; i < numOfComponents; i++ )
					{
						// All five element lists are seeded from clones of the total list, not
						// from the per-phase lists. The loop below then overwrites each phase's
						// flags from oldS's own phase lists, so those lists must be as long as
						// oldS.ElementList.
						newS.ElementList.Add( ((Composition) oldS.ElementList[i]).Clone() );
						newS.ElementSolidList.Add( ((Composition) oldS.ElementList[i]).Clone() );
						newS.ElementLiquidList.Add( ((Composition) oldS.ElementList[i]).Clone() );
						newS.ElementAqueousList.Add( ((Composition) oldS.ElementList[i]).Clone() );
						newS.ElementGasList.Add( ((Composition) oldS.ElementList[i]).Clone() );
					}
				}

				// Only the first entry is tested. Every entry is then cast to Composition, so the
				// list must not mix types.
				if ( oldS.ElementList[0] is Composition )
				{
					// Names are copied only into the total list. Each phase entry keeps whatever
					// name it already has.
					for( i = 0; i < numOfComponents; i++ )
					{
						((Composition)newS.ElementList[i]).ChemicalFormulaName = ((Composition)oldS.ElementList[i]).ChemicalFormulaName;
						((Composition)newS.ElementList[i]).CompositionCheck    = ((Composition)oldS.ElementList[i]).CompositionCheck;
						((Composition)newS.ElementList[i]).FlowCheck            = ((Composition)oldS.ElementList[i]).FlowCheck;

						((Composition)newS.ElementSolidList[i]).CompositionCheck = ((Composition)oldS.ElementSolidList[i]).CompositionCheck;
						((Composition)newS.ElementSolidList[i]).FlowCheck        = ((Composition)oldS.ElementSolidList[i]).FlowCheck;

						((Composition)newS.ElementLiquidList[i]).CompositionCheck = ((Composition)oldS.ElementLiquidList[i]).CompositionCheck;
						((Composition)newS.ElementLiquidList[i]).FlowCheck        = ((Composition)oldS.ElementLiquidList[i]).FlowCheck;

						((Composition)newS.ElementAqueousList[i]).CompositionCheck = ((Composition)oldS.ElementAqueousList[i]).CompositionCheck;
						((Composition)newS.ElementAqueousList[i]).FlowCheck        = ((Composition)oldS.ElementAqueousList[i]).FlowCheck;

						((Composition)newS.ElementGasList[i]).CompositionCheck = ((Composition)oldS.ElementGasList[i]).CompositionCheck;
						((Composition)newS.ElementGasList[i]).FlowCheck        = ((Composition)oldS.ElementGasList[i]).FlowCheck;
					}
				}
			}
		}

		/// <summary>
		/// Fills the component grid. Rows 0 to n-1 hold one flow each, where n is the flow count. A
		/// fixed block of 29 property rows follows at offsets n+0 to n+28. For example, with 3
		/// flows, "Total Mass" sits at row 4, "p20" at row 31, and RowCount ends at 32. These
		/// offsets must stay in step with UpdateCheckboxesSheet1 and checkBoxAll_CheckedChanged.
		/// </summary>
		private void WriteSheet1()
		{
			// One CheckBoxCellType instance is shared by every check cell on this sheet.
			CheckBoxCellType check = new CheckBoxCellType();
			int i = 0;

			// Replaces the designer's four columns with five.
			sheet1.ColumnCount = 5;
			sheet1.ColumnHeader.Cells[0, 0].Text = "Formula";
			sheet1.ColumnHeader.Cells[0, 1].Text = "State";
			sheet1.ColumnHeader.Cells[0, 2].Text = "Component";
			sheet1.ColumnHeader.Cells[0, 3].Text = "Flow";
			sheet1.ColumnHeader.Cells[0, 4].Text = "Conc";
			
			// Column 3 holds the flow check and column 4 holds the concentration check for each
			// component row.
			for( i = 0; i < checkStream.FlowList.Count; i++ )
			{
				// Column 0 shows ChemicalFormulaName under the Formula header; ChemicalFormula
				// itself is not displayed.
				sheet1.Cells[i, 0].Text        = ((Flow) checkStream.FlowList[i]).ChemicalFormulaName;
				sheet1.Cells[i, 1].Text        = ((Flow) checkStream.FlowList[i]).State;
				sheet1.Cells[i, 2].Text        = ((Flow) checkStream.FlowList[i]).Component;
				sheet1.Cells[i, 3].CellType    = check;
				sheet1.Cells[i, 3].Value       = ((Flow) checkStream.FlowList[i]).FlowCheck;
				sheet1.Cells[i, 4].CellType     = check;
				sheet1.Cells[i, 4].Value        = ((Flow) checkStream.FlowList[i]).CompositionCheck;
			}
			// Styles the header row; data rows are then set to height 17 with bottom alignment.
			sheet1.ColumnHeader.Rows[0].Height = 22;
			sheet1.ColumnHeader.Rows[0].Font = new Font("Segoe UI", (float) 8.25, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
			sheet1.Rows[0, sheet1.RowCount - 1].VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Bottom;
			sheet1.Rows[0, sheet1.RowCount - 1].Height = 17;

			// The three text columns are wider than the two check columns.
			sheet1.Columns[0].Width = 110;
			sheet1.Columns[1].Width = 45;
			sheet1.Columns[2].Width = 110;
			sheet1.Columns[3].Width = 42;
			sheet1.Columns[4].Width = 42;

			// n is the first row after the flow rows, and every property row is n plus a fixed
			// offset. With no flows, the property block starts at row 0.
			int n = 0;
			n = checkStream.FlowList.Count;

			// Rows n+0, n+5, n+13 and n+19 are blank separators with no check box. Every loop that
			// reads or sets the property block skips them.
			sheet1.Cells[n+0,0].Text  = "";
			// Labels go in column 0 only. Columns 1, 2 and 4 stay empty throughout the property
			// block.
			sheet1.Cells[n+1,0].Text  = "Total Mass";
			sheet1.Cells[n+2,0].Text  = "Total Mass Solids";
			sheet1.Cells[n+3,0].Text  = "Total Mass Liquids";
			sheet1.Cells[n+4,0].Text  = "Total Mass Gases";

			sheet1.Cells[n+5,0].Text  = "";
			sheet1.Cells[n+6,0].Text  = "Temperature";
			sheet1.Cells[n+7,0].Text  = "Pressure";
			sheet1.Cells[n+8,0].Text  = "Enthalpy";
			sheet1.Cells[n+9,0].Text  = "Moisture";
			sheet1.Cells[n+10,0].Text = "Humidity";
			sheet1.Cells[n+11,0].Text = "pH";
			sheet1.Cells[n+12,0].Text = "Redox";

			sheet1.Cells[n+13,0].Text = "";
			sheet1.Cells[n+14,0].Text = "Volumetric Flow";
			sheet1.Cells[n+15,0].Text = "Volumetric Flow Solid";
			sheet1.Cells[n+16,0].Text = "Volumetric Flow Liquid";
			sheet1.Cells[n+17,0].Text = "Volumetric Flow Gas";
			sheet1.Cells[n+18,0].Text = "Volumetric Flow Gas Normal";

			sheet1.Cells[n+19,0].Text = "";
			sheet1.Cells[n+20,0].Text = "Density";
			sheet1.Cells[n+21,0].Text = "Density Solid";
			sheet1.Cells[n+22,0].Text = "Density Liquid";
			sheet1.Cells[n+23,0].Text = "Density Gas";
			sheet1.Cells[n+24,0].Text = "Percentage Solids";

			sheet1.Cells[n+25,0].Text = "p100";
			sheet1.Cells[n+26,0].Text = "p80";
			sheet1.Cells[n+27,0].Text = "p50";
			sheet1.Cells[n+28,0].Text = "p20";

			// Only column 3 of the property block gets a check box; these rows have no Conc cell.
			sheet1.Cells[n+1,3].CellType  = check;
			sheet1.Cells[n+2,3].CellType  = check;
			sheet1.Cells[n+3,3].CellType  = check;
			sheet1.Cells[n+4,3].CellType  = check;

			// Separator cells are given an empty value so they show nothing in the check column.
			sheet1.Cells[n+5,3].Value  = "";
			sheet1.Cells[n+6,3].CellType  = check;
			sheet1.Cells[n+7,3].CellType  = check;
			sheet1.Cells[n+8,3].CellType  = check;
			sheet1.Cells[n+9,3].CellType  = check;
			sheet1.Cells[n+10,3].CellType = check;
			sheet1.Cells[n+11,3].CellType = check;
			sheet1.Cells[n+12,3].CellType = check;

			sheet1.Cells[n+13,3].Value = "";
			sheet1.Cells[n+14,3].CellType = check;
			sheet1.Cells[n+15,3].CellType = check;
			sheet1.Cells[n+16,3].CellType = check;
			sheet1.Cells[n+17,3].CellType = check;
			sheet1.Cells[n+18,3].CellType = check;

			sheet1.Cells[n+19,3].Value = "";
			sheet1.Cells[n+20,3].CellType = check;
			sheet1.Cells[n+21,3].CellType = check;
			sheet1.Cells[n+22,3].CellType = check;
			sheet1.Cells[n+23,3].CellType = check;

			// Values come from the copy, at the same offsets UpdateCheckboxesSheet1 reads them
			// back from.
			sheet1.Cells[n+1,3].Value  = checkStream.StreamTotalMassCheck;
			sheet1.Cells[n+2,3].Value  = checkStream.StreamTotalMassSolidCheck;
			sheet1.Cells[n+3,3].Value  = checkStream.StreamTotalMassLiquidCheck;
			sheet1.Cells[n+4,3].Value  = checkStream.StreamTotalMassGasCheck;

			sheet1.Cells[n+6,3].Value  = checkStream.TemperatureCheck;
			sheet1.Cells[n+7,3].Value  = checkStream.PressureCheck;
			sheet1.Cells[n+8,3].Value  = checkStream.EnthalpyCheck;
			sheet1.Cells[n+9,3].Value  = checkStream.MoistureCheck;
			sheet1.Cells[n+10,3].Value = checkStream.HumidityCheck;
			sheet1.Cells[n+11,3].Value = checkStream.pHCheck;
			sheet1.Cells[n+12,3].Value = checkStream.RedoxCheck;

			sheet1.Cells[n+14,3].Value = checkStream.VolmetricFlowCheck;
			sheet1.Cells[n+15,3].Value = checkStream.VolmetricFlowSolidCheck;
			sheet1.Cells[n+16,3].Value = checkStream.VolmetricFlowLiquidCheck;
			sheet1.Cells[n+17,3].Value = checkStream.VolmetricFlowGasCheck;
			sheet1.Cells[n+18,3].Value = checkStream.VolmetricFlowGasNormalCheck;

			sheet1.Cells[n+20,3].Value = checkStream.DensityCheck;
			sheet1.Cells[n+21,3].Value = checkStream.DensitySolidCheck;
			sheet1.Cells[n+22,3].Value = checkStream.DensityLiquidCheck;
			sheet1.Cells[n+23,3].Value = checkStream.DensityGasCheck;

			// The percent-solids and particle-size rows get their cell type here, not in the block
			// above. Each one is typed before its value is set.
			sheet1.Cells[n+24,3].CellType = check;
			sheet1.Cells[n+24,3].Value = checkStream.PercentSolidsCheck;

			// The particle-size rows run p100, p80, p50, p20 down the sheet. Row n+25 holds
			// P100Check and row n+28 holds P20Check.
			sheet1.Cells[n+25,3].CellType = check;
			sheet1.Cells[n+25,3].Value = checkStream.PSDOverall.P100Check;
			sheet1.Cells[n+26,3].CellType = check;
			sheet1.Cells[n+26,3].Value = checkStream.PSDOverall.P80Check;
			sheet1.Cells[n+27,3].CellType = check;
			sheet1.Cells[n+27,3].Value = checkStream.PSDOverall.P50Check;
			sheet1.Cells[n+28,3].CellType = check;
			sheet1.Cells[n+28,3].Value = checkStream.PSDOverall.P20Check;
			// Sets the row count last, so the sheet shows exactly the n flow rows plus the 29
			// property rows.
			sheet1.RowCount = n + 29;
		}

		/// <summary>
		/// Fills the element grid. Column 0 holds the element name. Columns 1–2, 3–4, 5–6, 7–8 and
		/// 9–10 hold Flow/Conc pairs for the total, solid, liquid, aqueous and gas lists. Column
		/// 2k+1 is the flow check and column 2k+2 is the concentration check for phase k.
		/// </summary>
		private void WriteSheet2()
		{
			int numOfComponents=0;
			// Eleven columns: the element name plus five Flow/Conc pairs, replacing the designer's
			// nine.
			sheet2.ColumnCount=11;
			// Clears whatever the sheet holds, including the 92 designer rows, before it is laid
			// out again.
			sheet2.ClearRange(0,0,sheet2.RowCount,sheet2.ColumnCount,false);
			// A two-row header: the top row names the phase across two columns, and the second row
			// labels Flow and Conc.
			this.sheet2.ColumnHeaderRowCount = 2;
			// Each phase label spans its pair of columns; Liquid at column 5, for instance, covers
			// columns 5 and 6.
			this.sheet2.ColumnHeader.Cells.Get(0, 1).ColumnSpan = 2;
			this.sheet2.ColumnHeader.Cells.Get(0, 3).ColumnSpan = 2;
			this.sheet2.ColumnHeader.Cells.Get(0, 5).ColumnSpan = 2;
			this.sheet2.ColumnHeader.Cells.Get(0, 7).ColumnSpan = 2;
			this.sheet2.ColumnHeader.Cells.Get(0, 9).ColumnSpan = 2;
			// The Element label in column 0 spans both header rows, so the second header row has
			// no text in that column.
			this.sheet2.ColumnHeader.Cells.Get(0, 0, 1, 0).RowSpan = 2;
			sheet2.Columns[1, 10].Width = 39;
			// These row settings apply to the rows the sheet has at this moment, before RowCount
			// is set to the element count at the end.
			sheet2.Rows[0, sheet2.RowCount - 1].Height = 17;
			sheet2.Rows[0, sheet2.RowCount - 1].VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Bottom;
			sheet2.ColumnHeader.Rows[0].Height = 22;
			sheet2.ColumnHeader.Cells[0, 1].Text = "Total";
			sheet2.ColumnHeader.Cells[0, 3].Text = "Solid";
			sheet2.ColumnHeader.Cells[0, 5].Text = "Liquid";
			sheet2.ColumnHeader.Cells[0, 7].Text = "Aqueous";
			sheet2.ColumnHeader.Cells[0, 9].Text = "Gas";
			sheet2.ColumnHeader.Cells[1, 1].Text = "Flow";
			sheet2.ColumnHeader.Cells[1, 2].Text = "Conc";
			sheet2.ColumnHeader.Cells[1, 3].Text = "Flow";
			sheet2.ColumnHeader.Cells[1, 4].Text = "Conc";
			sheet2.ColumnHeader.Cells[1, 5].Text = "Flow";
			sheet2.ColumnHeader.Cells[1, 6].Text = "Conc";
			sheet2.ColumnHeader.Cells[1, 7].Text = "Flow";
			sheet2.ColumnHeader.Cells[1, 8].Text = "Conc";
			sheet2.ColumnHeader.Cells[1, 9].Text = "Flow";
			sheet2.ColumnHeader.Cells[1, 10].Text = "Conc";
			// The top header row is bold for the phase names; the second row is regular for Flow
			// and Conc.
			sheet2.ColumnHeader.Rows[0].Font = new Font("Segoe UI", (float) 8.25, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
			sheet2.ColumnHeader.Rows[1].Font = new Font("Segoe UI", (float) 8.25, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);

			// The count of the total list sets the number of rows. The phase lists are read with
			// the same index, so each must be at least this long.
			numOfComponents = checkStream.ElementList.Count;
			CheckBoxCellType check = new CheckBoxCellType();
			// Guarded because an empty element list would make the cell range end at row -1.
			if ( numOfComponents > 0 )
			{
				int i = 0;

				// One cell type covers every check column for all element rows.
				sheet2.Cells[0,1,numOfComponents-1,10].CellType  = check;
				for( i = 0; i < numOfComponents; i++ )
				{
					// Names come only from the total list; the phase lists supply just their two
					// flags.
					sheet2.Cells[i,0].Text  = ((Composition) checkStream.ElementList[i]).ChemicalFormulaName;
					sheet2.Cells[i,1].Value = ((Composition) checkStream.ElementList[i]).FlowCheck;
					sheet2.Cells[i,2].Value = ((Composition) checkStream.ElementList[i]).CompositionCheck;

					sheet2.Cells[i,3].Value = ((Composition) checkStream.ElementSolidList[i]).FlowCheck;
					sheet2.Cells[i,4].Value = ((Composition) checkStream.ElementSolidList[i]).CompositionCheck;

					sheet2.Cells[i,5].Value = ((Composition) checkStream.ElementLiquidList[i]).FlowCheck;
					sheet2.Cells[i,6].Value = ((Composition) checkStream.ElementLiquidList[i]).CompositionCheck;

					sheet2.Cells[i,7].Value = ((Composition) checkStream.ElementAqueousList[i]).FlowCheck;
					sheet2.Cells[i,8].Value = ((Composition) checkStream.ElementAqueousList[i]).CompositionCheck;

					sheet2.Cells[i,9].Value = ((Composition) checkStream.ElementGasList[i]).FlowCheck;
					sheet2.Cells[i,10].Value = ((Composition) checkStream.ElementGasList[i]).CompositionCheck;
				}
			}
			// With no elements the sheet is left with zero rows.
			sheet2.RowCount = numOfComponents;
		}

		/// <summary>
		/// Pushes both grids into the copy, then allows OK. Sheet 1 runs first. Sheet 2 then
		/// reapplies the element columns with its own null guards.
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			UpdateCheckboxesSheet1();
			UpdateCheckboxesSheet2();
			// This is the only place OK is enabled, so OK can be reached only after both reads
			// finish without an exception.
			buttonOK.Enabled = true;
			buttonApply.Enabled = false;
		}

		/// <summary>
		/// Wired to both EditModeOn and EditModeOff of fpSpread1; either event puts the dialog back
		/// in the unapplied state.
		/// </summary>
		private void fpSpread1_EditModeOff(object sender, System.EventArgs e)
		{
			buttonOK.Enabled = false;
			buttonApply.Enabled = true;
		}

		/// <summary>
		/// The element-grid counterpart, wired the same way to both edit events of fpSpread2.
		/// </summary>
		private void fpSpread2_EditModeOff(object sender, System.EventArgs e)
		{
			buttonOK.Enabled = false;
			buttonApply.Enabled = true;
		}

		/// <summary>
		/// Reads the property block with direct bool casts. Each of those cells must hold a bool,
		/// which WriteSheet1 and checkBoxAll_CheckedChanged always store there. The row offsets
		/// must match WriteSheet1.
		/// </summary>
		public void UpdateCheckboxesSheet1()
		{
			// n must match the flow count WriteSheet1 used. With 2 flows, for example, Temperature
			// is read from row 8 and p20 from row 30.
			int n = checkStream.FlowList.Count;
			int i = 0;

			// These are direct casts: a property cell holding anything other than a bool throws
			// here and stops the whole Apply.
			checkStream.StreamTotalMassCheck            = (bool) sheet1.Cells[n+1,3].Value;
			checkStream.StreamTotalMassSolidCheck       = (bool) sheet1.Cells[n+2,3].Value;
			checkStream.StreamTotalMassLiquidCheck      = (bool) sheet1.Cells[n+3,3].Value;
			checkStream.StreamTotalMassGasCheck         = (bool) sheet1.Cells[n+4,3].Value;

			checkStream.TemperatureCheck                = (bool) sheet1.Cells[n+6,3].Value;
			checkStream.PressureCheck                   = (bool) sheet1.Cells[n+7,3].Value;
			checkStream.EnthalpyCheck                   = (bool) sheet1.Cells[n+8,3].Value;
			checkStream.MoistureCheck                   = (bool) sheet1.Cells[n+9,3].Value;
			checkStream.HumidityCheck                   = (bool) sheet1.Cells[n+10,3].Value;
			checkStream.pHCheck                         = (bool) sheet1.Cells[n+11,3].Value;
			checkStream.RedoxCheck                      = (bool) sheet1.Cells[n+12,3].Value;

			checkStream.VolmetricFlowCheck              = (bool) sheet1.Cells[n+14,3].Value;
			checkStream.VolmetricFlowSolidCheck         = (bool) sheet1.Cells[n+15,3].Value;
			checkStream.VolmetricFlowLiquidCheck        = (bool) sheet1.Cells[n+16,3].Value;
			checkStream.VolmetricFlowGasCheck           = (bool) sheet1.Cells[n+17,3].Value;
			checkStream.VolmetricFlowGasNormalCheck = (bool) sheet1.Cells[n+18,3].Value;

			checkStream.DensityCheck                    = (bool) sheet1.Cells[n+20,3].Value;
			checkStream.DensitySolidCheck               = (bool) sheet1.Cells[n+21,3].Value;
			checkStream.DensityLiquidCheck              = (bool) sheet1.Cells[n+22,3].Value;
			checkStream.DensityGasCheck                 = (bool) sheet1.Cells[n+23,3].Value;
			checkStream.PercentSolidsCheck              = (bool) sheet1.Cells[n+24,3].Value;

			// The PSD rows are read in the same top-down order WriteSheet1 wrote them.
			checkStream.PSDOverall.P100Check            = (bool) sheet1.Cells[n+25,3].Value;
			checkStream.PSDOverall.P80Check             = (bool) sheet1.Cells[n+26,3].Value;
			checkStream.PSDOverall.P50Check             = (bool) sheet1.Cells[n+27,3].Value;
			checkStream.PSDOverall.P20Check             = (bool) sheet1.Cells[n+28,3].Value;


			// A flow cell with no value or empty text leaves that flow's existing flag unchanged.
			for ( i = 0; i < checkStream.FlowList.Count; i++ )
			{ 
				if ( i < checkStream.FlowList.Count )
				{
					if ( sheet1.Cells[i,3].Value != null && sheet1.Cells[i,3].Text != "" )
					{
						((Flow) checkStream.FlowList[i]).FlowCheck = (bool) sheet1.Cells[i,3].Value;
					}
                    if ( sheet1.Cells[i,4].Value != null && sheet1.Cells[i,4].Text != "" )
					{
						((Flow) checkStream.FlowList[i]).CompositionCheck = (bool) sheet1.Cells[i,4].Value;
					}
				}
			}

			// Also reads the element grid here. This overwrites element names from column 0 and
			// casts every check cell, so each one must hold a bool. Casting a null cell would
			// throw an exception.
			int numOfComponents = 0;
			// Loops over the count of the total list and indexes all five phase lists with the
			// same i.
			numOfComponents = checkStream.ElementList.Count;
			for( i = 0; i < numOfComponents; i++ )
			{
				((Composition)checkStream.ElementList[i]).ChemicalFormulaName    = sheet2.Cells[i,0].Text;
				((Composition)checkStream.ElementList[i]).FlowCheck             = (bool) sheet2.Cells[i,1].Value;
				((Composition)checkStream.ElementList[i]).CompositionCheck      = (bool) sheet2.Cells[i,2].Value;

				((Composition)checkStream.ElementSolidList[i]).FlowCheck        = (bool) sheet2.Cells[i,3].Value;
				((Composition)checkStream.ElementSolidList[i]).CompositionCheck = (bool) sheet2.Cells[i,4].Value;

				((Composition)checkStream.ElementLiquidList[i]).FlowCheck        = (bool) sheet2.Cells[i,5].Value;
				((Composition)checkStream.ElementLiquidList[i]).CompositionCheck = (bool) sheet2.Cells[i,6].Value;

				((Composition)checkStream.ElementAqueousList[i]).FlowCheck        = (bool) sheet2.Cells[i,7].Value;
				((Composition)checkStream.ElementAqueousList[i]).CompositionCheck = (bool) sheet2.Cells[i,8].Value;

				((Composition)checkStream.ElementGasList[i]).FlowCheck        = (bool) sheet2.Cells[i,9].Value;
				((Composition)checkStream.ElementGasList[i]).CompositionCheck = (bool) sheet2.Cells[i,10].Value;
			}

		}

		/// <summary>
		/// Each phase column is applied over that phase's own list count. A null cell leaves the
		/// flag unchanged rather than clearing it.
		/// </summary>
		public void UpdateCheckboxesSheet2()
		{
			// Each loop writes one field of one list, so no loop depends on the result of another.
			int i = 0;
			for ( i = 0; i < checkStream.ElementList.Count; i++ )
			{
				if ( sheet2.Cells[i,1].Value != null && sheet2.Cells[i,1].Value != null )
				{
					((Composition) checkStream.ElementList[i]).FlowCheck = (bool) sheet2.Cells[i,1].Value;
				}
			}
			for ( i = 0; i < checkStream.ElementList.Count; i++ )
			{
				if ( sheet2.Cells[i,2].Value != null && sheet2.Cells[i,2].Value != null )
				{
					((Composition) checkStream.ElementList[i]).CompositionCheck= (bool) sheet2.Cells[i,2].Value;
				}
			}

			// Each phase loop stops at its own list's count, so a phase list shorter than the
			// total list leaves its trailing grid rows unread.
			for ( i = 0; i < checkStream.ElementSolidList.Count; i++ )
			{
				if ( sheet2.Cells[i,3].Value != null )
				{
					((Composition) checkStream.ElementSolidList[i]).FlowCheck = (bool) sheet2.Cells[i,3].Value;
				}
			}
			for ( i = 0; i < checkStream.ElementSolidList.Count; i++ )
			{
				if ( sheet2.Cells[i,4].Value != null )
				{
					((Composition) checkStream.ElementSolidList[i]).CompositionCheck = (bool) sheet2.Cells[i,4].Value;
				}
			}

			for ( i = 0; i < checkStream.ElementLiquidList.Count; i++ )
			{
				if ( sheet2.Cells[i,5].Value != null )
				{
					((Composition) checkStream.ElementLiquidList[i]).FlowCheck = (bool) sheet2.Cells[i,5].Value;
				}
			}
			for ( i = 0; i < checkStream.ElementLiquidList.Count; i++ )
			{
				if ( sheet2.Cells[i,6].Value != null )
				{
					((Composition) checkStream.ElementLiquidList[i]).CompositionCheck = (bool) sheet2.Cells[i,6].Value;
				}
			}

			for ( i = 0; i < checkStream.ElementAqueousList.Count; i++ )
			{
				if ( sheet2.Cells[i,7].Value != null )
				{
					((Composition) checkStream.ElementAqueousList[i]).FlowCheck = (bool) sheet2.Cells[i,7].Value;
				}
			}
			for ( i = 0; i < checkStream.ElementAqueousList.Count; i++ )
			{
				if ( sheet2.Cells[i,8].Value != null )
				{
					((Composition) checkStream.ElementAqueousList[i]).CompositionCheck = (bool) sheet2.Cells[i,8].Value;
				}
			}

			// Gas uses columns 9 and 10, the last pair WriteSheet2 writes.
			for ( i = 0; i < checkStream.ElementGasList.Count; i++ )
			{
				if ( sheet2.Cells[i,9].Value != null )
				{
					((Composition) checkStream.ElementGasList[i]).FlowCheck = (bool) sheet2.Cells[i,9].Value;
				}
			}
			for ( i = 0; i < checkStream.ElementGasList.Count; i++ )
			{
				if ( sheet2.Cells[i,10].Value != null )
				{
					((Composition) checkStream.ElementGasList[i]).CompositionCheck = (bool) sheet2.Cells[i,10].Value;
				}
			}
		}

		/// <summary>
		/// Closing with OK relies on the button's DialogResult. The applied flags are already in
		/// the copy by the time OK can be pressed.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Cancel also carries DialogResult.Cancel. Flags applied before cancelling stay in the
		/// copy, so the caller tells the outcomes apart by the dialog result, not by CheckStream.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Assigning a new stream does not redraw the grids. The next Apply reads the grids against
		/// the newly assigned stream's list counts.
		/// </summary>
		public MassBalanceStream CheckStream
		{
			// Returns the copy itself, so the caller sees whatever Apply last wrote into it.
			get{ return this.checkStream; }
			set{ this.checkStream = value; }
		}

		/// <summary>
		/// Sets every check cell in both grids to the box's state, skipping the separator rows. The
		/// stream itself changes only when Apply is pressed.
		/// </summary>
		private void checkBoxAll_CheckedChanged(object sender, System.EventArgs e)
		{
			// flag simply mirrors checkBoxAll.Checked.
			bool flag = false;
			if ( checkBoxAll.Checked )
				flag = true;
			else
				flag = false;

			// Every select-all handler turns OK off, because the grids now differ from the copy
			// until Apply is pressed.
			buttonOK.Enabled = false;
			buttonApply.Enabled = true;

			int i = 0;
			int n = 0;
			// n locates the property block exactly as in WriteSheet1.
			n = checkStream.FlowList.Count;

			// Flow and concentration checks for each component row.
			for ( i = 0; i < checkStream.FlowList.Count; i++ )
			{
				// Component rows get both Flow and Conc; the property block below has only column
				// 3.
				sheet1.Cells[i,3].Value  = flag;
				sheet1.Cells[i,4].Value  = flag;
			}

			// Property rows use the same offsets as WriteSheet1, with n+5, n+13 and n+19 left out.
			sheet1.Cells[n+1,3].Value  = flag;
			sheet1.Cells[n+2,3].Value  = flag;
			sheet1.Cells[n+3,3].Value  = flag;
			sheet1.Cells[n+4,3].Value  = flag;
			sheet1.Cells[n+6,3].Value  = flag;
			sheet1.Cells[n+7,3].Value  = flag;
			sheet1.Cells[n+8,3].Value  = flag;
			sheet1.Cells[n+9,3].Value  = flag;
			sheet1.Cells[n+10,3].Value = flag;
			sheet1.Cells[n+11,3].Value = flag;
			sheet1.Cells[n+12,3].Value = flag;
			sheet1.Cells[n+14,3].Value = flag;
			sheet1.Cells[n+15,3].Value = flag;
			sheet1.Cells[n+16,3].Value = flag;
			sheet1.Cells[n+17,3].Value = flag;
			sheet1.Cells[n+18,3].Value = flag;
			sheet1.Cells[n+20,3].Value = flag;
			sheet1.Cells[n+21,3].Value = flag;
			sheet1.Cells[n+22,3].Value = flag;
			sheet1.Cells[n+23,3].Value = flag;
			sheet1.Cells[n+24,3].Value = flag;
			sheet1.Cells[n+25,3].Value = flag;
			sheet1.Cells[n+26,3].Value = flag;
			sheet1.Cells[n+27,3].Value = flag;
			sheet1.Cells[n+28,3].Value = flag;

			int numOfComponents = 0;
			numOfComponents = checkStream.ElementList.Count;
			// Without this guard an empty element list would touch nothing anyway, but the loop
			// would not run either way.
			if ( numOfComponents > 0 )
			{
				// All ten check columns of each element row get the same value, covering every
				// phase.
				for( i = 0; i < numOfComponents; i++ )
				{
					sheet2.Cells[i,1].Value = flag;
					sheet2.Cells[i,2].Value = flag;
					
					sheet2.Cells[i,3].Value = flag;
					sheet2.Cells[i,4].Value = flag;

					sheet2.Cells[i,5].Value = flag;
					sheet2.Cells[i,6].Value = flag;

					sheet2.Cells[i,7].Value = flag;
					sheet2.Cells[i,8].Value = flag;

					sheet2.Cells[i,9].Value = flag;
					sheet2.Cells[i,10].Value = flag;
				}
			}
		}

		/// <summary>
		/// Sets or clears the solid concentration column (4) for every element. Flow columns are
		/// left untouched.
		/// </summary>
		private void checkBoxAllElementSolidConcentrations_CheckedChanged(object sender, System.EventArgs e)
		{
			bool flag = false;
			if ( checkBoxAllElementSolidConcentrations.Checked )
				flag = true;
			else
				flag = false;

			buttonOK.Enabled = false;
			buttonApply.Enabled = true;
			int i = 0;

			int numOfComponents = 0;
			// The row count comes from the total list, matching the rows WriteSheet2 created.
			numOfComponents = checkStream.ElementList.Count;
			if ( numOfComponents > 0 )
			{
				for( i = 0; i < numOfComponents; i++ )
				{
					// Unchecking also clears solid concentration boxes the user ticked by hand.
					sheet2.Cells[i,4].Value = flag;
				}
			}
		}

		/// <summary>
		/// Sets or clears the liquid concentration column (6) for every element.
		/// </summary>
		private void checkBoxAllLiquidElementConcentrations_CheckedChanged(object sender, System.EventArgs e)
		{
			bool flag = false;
			if ( checkBoxAllLiquidElementConcentrations.Checked )
				flag = true;
			else
				flag = false;

			buttonOK.Enabled = false;
			buttonApply.Enabled = true;
			int i = 0;

			int numOfComponents = 0;
			numOfComponents = checkStream.ElementList.Count;
			if ( numOfComponents > 0 )
			{
				for( i = 0; i < numOfComponents; i++ )
				{
					// Column 6 is the liquid Conc column of the pair that starts at column 5.
					sheet2.Cells[i,6].Value = flag;
				}
			}		
		}

		/// <summary>
		/// Sets or clears the gas concentration column (10) for every element.
		/// </summary>
		private void checkBoxAllGasConcentrations_CheckedChanged(object sender, System.EventArgs e)
		{
			bool flag = false;
			if ( checkBoxAllGasConcentrations.Checked )
				flag = true;
			else
				flag = false;

			buttonOK.Enabled = false;
			buttonApply.Enabled = true;
			int i = 0;

			int numOfComponents = 0;
			numOfComponents = checkStream.ElementList.Count;
			if ( numOfComponents > 0 )
			{
				for( i = 0; i < numOfComponents; i++ )
				{
					// Column 10 is the last column: the gas Conc of the pair that starts at column
					// 9.
					sheet2.Cells[i,10].Value = flag;
				}
			}		
		}

		/// <summary>
		/// Sets or clears the aqueous concentration column (8) for every element.
		/// </summary>
		private void checkBoxAllAqueousElementConcentrations_CheckedChanged(object sender, System.EventArgs e)
		{
			bool flag = false;
			if ( checkBoxAllAqueousElementConcentrations.Checked )
				flag = true;
			else
				flag = false;

			buttonOK.Enabled = false;
			buttonApply.Enabled = true;
			int i = 0;

			int numOfComponents = 0;
			numOfComponents = checkStream.ElementList.Count;
			if ( numOfComponents > 0 )
			{
				for( i = 0; i < numOfComponents; i++ )
				{
					// Column 8 is the aqueous Conc column of the pair that starts at column 7.
					sheet2.Cells[i,8].Value = flag;
				}
			}		
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				// The null check covers the case where no component container was created.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base Form then disposes its child controls, including both grids.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer enhancedFocusIndicatorRenderer1 = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer1 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle1 = new FarPoint.Win.Spread.NamedStyle("Style2");
			FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer1 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle("Style1");
			FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer1 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle3 = new FarPoint.Win.Spread.NamedStyle("Style20");
			FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer2 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle4 = new FarPoint.Win.Spread.NamedStyle("Style10");
			FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer2 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle5 = new FarPoint.Win.Spread.NamedStyle("Style3");
			FarPoint.Win.Spread.CellType.EnhancedCornerRenderer enhancedCornerRenderer1 = new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle6 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
			FarPoint.Win.Spread.CellType.GeneralCellType generalCellType1 = new FarPoint.Win.Spread.CellType.GeneralCellType();
			FarPoint.Win.Spread.SpreadSkin spreadSkin1 = new FarPoint.Win.Spread.SpreadSkin();
			FarPoint.Win.Spread.NamedStyle namedStyle7 = new FarPoint.Win.Spread.NamedStyle("Style20");
			FarPoint.Win.Spread.NamedStyle namedStyle8 = new FarPoint.Win.Spread.NamedStyle("Style3");
			FarPoint.Win.Spread.NamedStyle namedStyle9 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
			FarPoint.Win.Spread.EnhancedInterfaceRenderer enhancedInterfaceRenderer1 = new FarPoint.Win.Spread.EnhancedInterfaceRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle10 = new FarPoint.Win.Spread.NamedStyle("Style10");
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer2 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer enhancedFocusIndicatorRenderer2 = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer();
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer3 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle11 = new FarPoint.Win.Spread.NamedStyle("Style2");
			FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer3 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle12 = new FarPoint.Win.Spread.NamedStyle("Style1");
			FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer3 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle13 = new FarPoint.Win.Spread.NamedStyle("Style20");
			FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer4 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle14 = new FarPoint.Win.Spread.NamedStyle("Style10");
			FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer4 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle15 = new FarPoint.Win.Spread.NamedStyle("Style3");
			FarPoint.Win.Spread.CellType.EnhancedCornerRenderer enhancedCornerRenderer2 = new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle16 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
			FarPoint.Win.Spread.CellType.GeneralCellType generalCellType2 = new FarPoint.Win.Spread.CellType.GeneralCellType();
			FarPoint.Win.Spread.SpreadSkin spreadSkin2 = new FarPoint.Win.Spread.SpreadSkin();
			FarPoint.Win.Spread.NamedStyle namedStyle17 = new FarPoint.Win.Spread.NamedStyle("Style20");
			FarPoint.Win.Spread.NamedStyle namedStyle18 = new FarPoint.Win.Spread.NamedStyle("Style3");
			FarPoint.Win.Spread.NamedStyle namedStyle19 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
			FarPoint.Win.Spread.EnhancedInterfaceRenderer enhancedInterfaceRenderer2 = new FarPoint.Win.Spread.EnhancedInterfaceRenderer();
			FarPoint.Win.Spread.NamedStyle namedStyle20 = new FarPoint.Win.Spread.NamedStyle("Style10");
			FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer4 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentCheckForm));
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.fpSpread1 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.fpSpread2 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread2_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.checkBoxAllAqueousElementConcentrations = new System.Windows.Forms.CheckBox();
			this.checkBoxAllGasConcentrations = new System.Windows.Forms.CheckBox();
			this.checkBoxAllLiquidElementConcentrations = new System.Windows.Forms.CheckBox();
			this.checkBoxAllElementSolidConcentrations = new System.Windows.Forms.CheckBox();
			this.checkBoxAll = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread2_Sheet1)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonApply.Location = new System.Drawing.Point(899, 468);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(75, 23);
			this.buttonApply.TabIndex = 0;
			this.buttonApply.Text = "Apply";
			this.buttonApply.UseVisualStyleBackColor = true;
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(807, 468);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(726, 468);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// fpSpread1
			// 
			this.fpSpread1.AccessibleDescription = "fpSpread1, Sheet1, Row 0, Column 0, ";
			this.fpSpread1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.fpSpread1.BackColor = System.Drawing.SystemColors.Control;
			this.fpSpread1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.fpSpread1.FocusRenderer = enhancedFocusIndicatorRenderer1;
			this.fpSpread1.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.fpSpread1.HorizontalScrollBar.Name = "";
			this.fpSpread1.HorizontalScrollBar.Renderer = defaultScrollBarRenderer1;
			this.fpSpread1.Location = new System.Drawing.Point(18, 35);
			this.fpSpread1.Name = "fpSpread1";
			namedStyle1.BackColor = System.Drawing.Color.Empty;
			namedStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle1.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle1.Locked = false;
			enhancedColumnHeaderRenderer1.BackColor2 = System.Drawing.Color.Empty;
			enhancedColumnHeaderRenderer1.DarkColor = System.Drawing.Color.Empty;
			enhancedColumnHeaderRenderer1.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedColumnHeaderRenderer1.LightColor = System.Drawing.Color.FromArgb(221, 236, 254);
			enhancedColumnHeaderRenderer1.Name = "enhancedColumnHeaderRenderer10";
			enhancedColumnHeaderRenderer1.NormalBackgroundColor = System.Drawing.Color.FromArgb(189, 207, 239);
			enhancedColumnHeaderRenderer1.TextRotationAngle = 0D;
			enhancedColumnHeaderRenderer1.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle1.Renderer = enhancedColumnHeaderRenderer1;
			namedStyle1.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle2.BackColor = System.Drawing.Color.Empty;
			namedStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle2.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle2.Locked = false;
			enhancedRowHeaderRenderer1.ActiveBackgroundColor = System.Drawing.Color.FromArgb(189, 197, 210);
			enhancedRowHeaderRenderer1.BackColor2 = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer1.DarkColor = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer1.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedRowHeaderRenderer1.LightColor = System.Drawing.Color.LightSteelBlue;
			enhancedRowHeaderRenderer1.Name = "enhancedRowHeaderRenderer10";
			enhancedRowHeaderRenderer1.NormalBackgroundColor = System.Drawing.Color.FromArgb(221, 236, 254);
			enhancedRowHeaderRenderer1.NormalGridLineColor = System.Drawing.Color.FromArgb(189, 207, 239);
			enhancedRowHeaderRenderer1.TextRotationAngle = 0D;
			enhancedRowHeaderRenderer1.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle2.Renderer = enhancedRowHeaderRenderer1;
			namedStyle2.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle3.BackColor = System.Drawing.Color.Empty;
			namedStyle3.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle3.ForeColor = System.Drawing.Color.FromArgb(130, 130, 130);
			namedStyle3.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle3.Locked = false;
			enhancedColumnHeaderRenderer2.ActiveBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedColumnHeaderRenderer2.BackColor2 = System.Drawing.Color.Empty;
			enhancedColumnHeaderRenderer2.DarkColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedColumnHeaderRenderer2.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedColumnHeaderRenderer2.LightColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedColumnHeaderRenderer2.Name = "enhancedColumnHeaderRenderer11";
			enhancedColumnHeaderRenderer2.NormalBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedColumnHeaderRenderer2.NormalGridLineColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedColumnHeaderRenderer2.SelectedActiveBackgroundColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedColumnHeaderRenderer2.SelectedBackgroundColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedColumnHeaderRenderer2.SelectedGridLineColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedColumnHeaderRenderer2.TextRotationAngle = 0D;
			enhancedColumnHeaderRenderer2.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle3.Renderer = enhancedColumnHeaderRenderer2;
			namedStyle3.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle4.BackColor = System.Drawing.Color.Empty;
			namedStyle4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle4.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle4.Locked = false;
			enhancedRowHeaderRenderer2.ActiveBackgroundColor = System.Drawing.Color.DimGray;
			enhancedRowHeaderRenderer2.BackColor2 = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer2.DarkColor = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer2.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedRowHeaderRenderer2.LightColor = System.Drawing.Color.FromArgb(221, 236, 254);
			enhancedRowHeaderRenderer2.Name = "enhancedRowHeaderRenderer11";
			enhancedRowHeaderRenderer2.NormalBackgroundColor = System.Drawing.Color.WhiteSmoke;
			enhancedRowHeaderRenderer2.NormalGridLineColor = System.Drawing.Color.Gainsboro;
			enhancedRowHeaderRenderer2.SelectedActiveBackgroundColor = System.Drawing.Color.Silver;
			enhancedRowHeaderRenderer2.SelectedBackgroundColor = System.Drawing.Color.Silver;
			enhancedRowHeaderRenderer2.SelectedGridLineColor = System.Drawing.Color.Silver;
			enhancedRowHeaderRenderer2.TextRotationAngle = 0D;
			enhancedRowHeaderRenderer2.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle4.Renderer = enhancedRowHeaderRenderer2;
			namedStyle4.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle5.BackColor = System.Drawing.Color.Empty;
			namedStyle5.ForeColor = System.Drawing.Color.WhiteSmoke;
			namedStyle5.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle5.Locked = false;
			enhancedCornerRenderer1.ActiveBackgroundColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedCornerRenderer1.GridLineColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedCornerRenderer1.NormalBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			namedStyle5.Renderer = enhancedCornerRenderer1;
			namedStyle5.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle6.BackColor = System.Drawing.SystemColors.Window;
			namedStyle6.CellType = generalCellType1;
			namedStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
			namedStyle6.Renderer = generalCellType1;
			this.fpSpread1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
																				   this.fpSpread1_Sheet1});
			this.fpSpread1.Size = new System.Drawing.Size(372, 353);
			namedStyle7.BackColor = System.Drawing.Color.Empty;
			namedStyle7.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle7.ForeColor = System.Drawing.Color.FromArgb(130, 130, 130);
			namedStyle7.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle7.Locked = false;
			namedStyle7.Renderer = enhancedColumnHeaderRenderer2;
			namedStyle7.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			spreadSkin1.ColumnHeaderDefaultStyle = namedStyle7;
			namedStyle8.BackColor = System.Drawing.Color.Empty;
			namedStyle8.ForeColor = System.Drawing.Color.WhiteSmoke;
			namedStyle8.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle8.Locked = false;
			namedStyle8.Renderer = enhancedCornerRenderer1;
			namedStyle8.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle8.VisualStyles = FarPoint.Win.VisualStyles.On;
			spreadSkin1.CornerDefaultStyle = namedStyle8;
			namedStyle9.BackColor = System.Drawing.SystemColors.Window;
			namedStyle9.CellType = generalCellType1;
			namedStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
			namedStyle9.Renderer = generalCellType1;
			spreadSkin1.DefaultStyle = namedStyle9;
			spreadSkin1.FocusRenderer = enhancedFocusIndicatorRenderer1;
			enhancedInterfaceRenderer1.ArrowColorEnabled = System.Drawing.Color.DimGray;
			enhancedInterfaceRenderer1.ForeColor = System.Drawing.Color.DimGray;
			enhancedInterfaceRenderer1.GrayAreaColor = System.Drawing.Color.LightGray;
			enhancedInterfaceRenderer1.RangeGroupBackgroundColor = System.Drawing.Color.FromArgb(224, 224, 224);
			enhancedInterfaceRenderer1.RangeGroupButtonBorderColor = System.Drawing.Color.Silver;
			enhancedInterfaceRenderer1.ScrollBoxBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedInterfaceRenderer1.SheetTabBorderColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer1.SheetTabLowerActiveColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer1.SheetTabLowerNormalColor = System.Drawing.Color.FromArgb(230, 230, 230);
			enhancedInterfaceRenderer1.SheetTabUpperActiveColor = System.Drawing.Color.White;
			enhancedInterfaceRenderer1.SheetTabUpperNormalColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer1.SplitBarBackgroundColor = System.Drawing.Color.Gainsboro;
			enhancedInterfaceRenderer1.SplitBarDarkColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer1.SplitBoxBackgroundColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedInterfaceRenderer1.SplitBoxBorderColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer1.TabStripBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedInterfaceRenderer1.TabStripButtonLowerActiveColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedInterfaceRenderer1.TabStripButtonLowerNormalColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer1.TabStripButtonLowerPressedColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer1.TabStripButtonUpperActiveColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedInterfaceRenderer1.TabStripButtonUpperNormalColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer1.TabStripButtonUpperPressedColor = System.Drawing.Color.FromArgb(130, 130, 130);
			spreadSkin1.InterfaceRenderer = enhancedInterfaceRenderer1;
			spreadSkin1.Name = "CustomSkin2";
			namedStyle10.BackColor = System.Drawing.Color.Empty;
			namedStyle10.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle10.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle10.Locked = false;
			namedStyle10.Renderer = enhancedRowHeaderRenderer2;
			namedStyle10.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			spreadSkin1.RowHeaderDefaultStyle = namedStyle10;
			spreadSkin1.ScrollBarRenderer = defaultScrollBarRenderer2;
			spreadSkin1.SelectionRenderer = new FarPoint.Win.Spread.DefaultSelectionRenderer();
			this.fpSpread1.Skin = spreadSkin1;
			this.fpSpread1.NamedStyles.AddRange(new FarPoint.Win.Spread.NamedStyle[] {
																						 namedStyle1,
																						 namedStyle2,
																						 namedStyle3,
																						 namedStyle4,
																						 namedStyle5,
																						 namedStyle6});
			this.fpSpread1.TabIndex = 3;
			this.fpSpread1_Sheet1.Reset();
			this.fpSpread1_Sheet1.SheetName = "Sheet1";
			// Formulas and custom names must be loaded with R1C1 reference style
			this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.fpSpread1_Sheet1.ColumnCount = 4;
			this.fpSpread1_Sheet1.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
			this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Parent = "Style20";
			this.fpSpread1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.DefaultStyle.Locked = false;
			this.fpSpread1_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
			this.fpSpread1_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.fpSpread1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Locked = false;
			this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Parent = "Style10";
			this.fpSpread1_Sheet1.RowHeader.Visible = false;
			this.fpSpread1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread1_Sheet1.SheetCornerStyle.Locked = false;
			this.fpSpread1_Sheet1.SheetCornerStyle.Parent = "Style3";
			this.fpSpread1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Location = new System.Drawing.Point(12, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 378);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Select Components and Properties";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.fpSpread2});
			this.groupBox2.Location = new System.Drawing.Point(402, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(572, 378);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Select Elements";
			// 
			// fpSpread2
			// 
			this.fpSpread2.AccessibleDescription = "fpSpread2, Sheet1, Row 0, Column 0, ";
			this.fpSpread2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.fpSpread2.BackColor = System.Drawing.SystemColors.Control;
			this.fpSpread2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.fpSpread2.FocusRenderer = enhancedFocusIndicatorRenderer2;
			this.fpSpread2.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
			this.fpSpread2.HorizontalScrollBar.Name = "";
			this.fpSpread2.HorizontalScrollBar.Renderer = defaultScrollBarRenderer3;
			this.fpSpread2.Location = new System.Drawing.Point(6, 20);
			this.fpSpread2.Name = "fpSpread2";
			namedStyle11.BackColor = System.Drawing.Color.Empty;
			namedStyle11.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle11.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle11.Locked = false;
			enhancedColumnHeaderRenderer3.BackColor2 = System.Drawing.Color.Empty;
			enhancedColumnHeaderRenderer3.DarkColor = System.Drawing.Color.Empty;
			enhancedColumnHeaderRenderer3.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedColumnHeaderRenderer3.LightColor = System.Drawing.Color.FromArgb(221, 236, 254);
			enhancedColumnHeaderRenderer3.Name = "enhancedColumnHeaderRenderer12";
			enhancedColumnHeaderRenderer3.NormalBackgroundColor = System.Drawing.Color.FromArgb(189, 207, 239);
			enhancedColumnHeaderRenderer3.TextRotationAngle = 0D;
			enhancedColumnHeaderRenderer3.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle11.Renderer = enhancedColumnHeaderRenderer3;
			namedStyle11.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle12.BackColor = System.Drawing.Color.Empty;
			namedStyle12.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle12.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle12.Locked = false;
			enhancedRowHeaderRenderer3.ActiveBackgroundColor = System.Drawing.Color.FromArgb(189, 197, 210);
			enhancedRowHeaderRenderer3.BackColor2 = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer3.DarkColor = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer3.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedRowHeaderRenderer3.LightColor = System.Drawing.Color.LightSteelBlue;
			enhancedRowHeaderRenderer3.Name = "enhancedRowHeaderRenderer12";
			enhancedRowHeaderRenderer3.NormalBackgroundColor = System.Drawing.Color.FromArgb(221, 236, 254);
			enhancedRowHeaderRenderer3.NormalGridLineColor = System.Drawing.Color.FromArgb(189, 207, 239);
			enhancedRowHeaderRenderer3.TextRotationAngle = 0D;
			enhancedRowHeaderRenderer3.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle12.Renderer = enhancedRowHeaderRenderer3;
			namedStyle12.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle13.BackColor = System.Drawing.Color.Empty;
			namedStyle13.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle13.ForeColor = System.Drawing.Color.FromArgb(130, 130, 130);
			namedStyle13.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle13.Locked = false;
			enhancedColumnHeaderRenderer4.ActiveBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedColumnHeaderRenderer4.BackColor2 = System.Drawing.Color.Empty;
			enhancedColumnHeaderRenderer4.DarkColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedColumnHeaderRenderer4.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedColumnHeaderRenderer4.LightColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedColumnHeaderRenderer4.Name = "enhancedColumnHeaderRenderer13";
			enhancedColumnHeaderRenderer4.NormalBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedColumnHeaderRenderer4.NormalGridLineColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedColumnHeaderRenderer4.SelectedActiveBackgroundColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedColumnHeaderRenderer4.SelectedBackgroundColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedColumnHeaderRenderer4.SelectedGridLineColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedColumnHeaderRenderer4.TextRotationAngle = 0D;
			enhancedColumnHeaderRenderer4.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle13.Renderer = enhancedColumnHeaderRenderer4;
			namedStyle13.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle14.BackColor = System.Drawing.Color.Empty;
			namedStyle14.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle14.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle14.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle14.Locked = false;
			enhancedRowHeaderRenderer4.ActiveBackgroundColor = System.Drawing.Color.DimGray;
			enhancedRowHeaderRenderer4.BackColor2 = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer4.DarkColor = System.Drawing.Color.Empty;
			enhancedRowHeaderRenderer4.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Center;
			enhancedRowHeaderRenderer4.LightColor = System.Drawing.Color.FromArgb(221, 236, 254);
			enhancedRowHeaderRenderer4.Name = "enhancedRowHeaderRenderer13";
			enhancedRowHeaderRenderer4.NormalBackgroundColor = System.Drawing.Color.WhiteSmoke;
			enhancedRowHeaderRenderer4.NormalGridLineColor = System.Drawing.Color.Gainsboro;
			enhancedRowHeaderRenderer4.SelectedActiveBackgroundColor = System.Drawing.Color.Silver;
			enhancedRowHeaderRenderer4.SelectedBackgroundColor = System.Drawing.Color.Silver;
			enhancedRowHeaderRenderer4.SelectedGridLineColor = System.Drawing.Color.Silver;
			enhancedRowHeaderRenderer4.TextRotationAngle = 0D;
			enhancedRowHeaderRenderer4.VerticalAlignment = FarPoint.Win.VerticalAlignment.Center;
			namedStyle14.Renderer = enhancedRowHeaderRenderer4;
			namedStyle14.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle15.BackColor = System.Drawing.Color.Empty;
			namedStyle15.ForeColor = System.Drawing.Color.WhiteSmoke;
			namedStyle15.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle15.Locked = false;
			enhancedCornerRenderer2.ActiveBackgroundColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedCornerRenderer2.GridLineColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedCornerRenderer2.NormalBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			namedStyle15.Renderer = enhancedCornerRenderer2;
			namedStyle15.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle16.BackColor = System.Drawing.SystemColors.Window;
			namedStyle16.CellType = generalCellType2;
			namedStyle16.ForeColor = System.Drawing.SystemColors.WindowText;
			namedStyle16.Renderer = generalCellType2;
			this.fpSpread2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.fpSpread2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
																				   this.fpSpread2_Sheet1});
			this.fpSpread2.Size = new System.Drawing.Size(560, 352);
			namedStyle17.BackColor = System.Drawing.Color.Empty;
			namedStyle17.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle17.ForeColor = System.Drawing.Color.FromArgb(130, 130, 130);
			namedStyle17.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle17.Locked = false;
			namedStyle17.Renderer = enhancedColumnHeaderRenderer4;
			namedStyle17.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			spreadSkin2.ColumnHeaderDefaultStyle = namedStyle17;
			namedStyle18.BackColor = System.Drawing.Color.Empty;
			namedStyle18.ForeColor = System.Drawing.Color.WhiteSmoke;
			namedStyle18.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle18.Locked = false;
			namedStyle18.Renderer = enhancedCornerRenderer2;
			namedStyle18.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			namedStyle18.VisualStyles = FarPoint.Win.VisualStyles.On;
			spreadSkin2.CornerDefaultStyle = namedStyle18;
			namedStyle19.BackColor = System.Drawing.SystemColors.Window;
			namedStyle19.CellType = generalCellType2;
			namedStyle19.ForeColor = System.Drawing.SystemColors.WindowText;
			namedStyle19.Renderer = generalCellType2;
			spreadSkin2.DefaultStyle = namedStyle19;
			spreadSkin2.FocusRenderer = enhancedFocusIndicatorRenderer2;
			enhancedInterfaceRenderer2.ArrowColorEnabled = System.Drawing.Color.DimGray;
			enhancedInterfaceRenderer2.ForeColor = System.Drawing.Color.DimGray;
			enhancedInterfaceRenderer2.GrayAreaColor = System.Drawing.Color.LightGray;
			enhancedInterfaceRenderer2.RangeGroupBackgroundColor = System.Drawing.Color.FromArgb(224, 224, 224);
			enhancedInterfaceRenderer2.RangeGroupButtonBorderColor = System.Drawing.Color.Silver;
			enhancedInterfaceRenderer2.ScrollBoxBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedInterfaceRenderer2.SheetTabBorderColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer2.SheetTabLowerActiveColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer2.SheetTabLowerNormalColor = System.Drawing.Color.FromArgb(230, 230, 230);
			enhancedInterfaceRenderer2.SheetTabUpperActiveColor = System.Drawing.Color.White;
			enhancedInterfaceRenderer2.SheetTabUpperNormalColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer2.SplitBarBackgroundColor = System.Drawing.Color.Gainsboro;
			enhancedInterfaceRenderer2.SplitBarDarkColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer2.SplitBoxBackgroundColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedInterfaceRenderer2.SplitBoxBorderColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer2.TabStripBackgroundColor = System.Drawing.Color.FromArgb(200, 200, 200);
			enhancedInterfaceRenderer2.TabStripButtonLowerActiveColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedInterfaceRenderer2.TabStripButtonLowerNormalColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer2.TabStripButtonLowerPressedColor = System.Drawing.Color.FromArgb(130, 130, 130);
			enhancedInterfaceRenderer2.TabStripButtonUpperActiveColor = System.Drawing.Color.FromArgb(253, 253, 253);
			enhancedInterfaceRenderer2.TabStripButtonUpperNormalColor = System.Drawing.Color.FromArgb(240, 240, 240);
			enhancedInterfaceRenderer2.TabStripButtonUpperPressedColor = System.Drawing.Color.FromArgb(130, 130, 130);
			spreadSkin2.InterfaceRenderer = enhancedInterfaceRenderer2;
			spreadSkin2.Name = "CustomSkin2";
			namedStyle20.BackColor = System.Drawing.Color.Empty;
			namedStyle20.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			namedStyle20.ForeColor = System.Drawing.SystemColors.ControlText;
			namedStyle20.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			namedStyle20.Locked = false;
			namedStyle20.Renderer = enhancedRowHeaderRenderer4;
			namedStyle20.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			spreadSkin2.RowHeaderDefaultStyle = namedStyle20;
			spreadSkin2.ScrollBarRenderer = defaultScrollBarRenderer4;
			spreadSkin2.SelectionRenderer = new FarPoint.Win.Spread.DefaultSelectionRenderer();
			this.fpSpread2.Skin = spreadSkin2;
			this.fpSpread2.NamedStyles.AddRange(new FarPoint.Win.Spread.NamedStyle[] {
																						 namedStyle11,
																						 namedStyle12,
																						 namedStyle13,
																						 namedStyle14,
																						 namedStyle15,
																						 namedStyle16});
			this.fpSpread2.TabIndex = 0;
			this.fpSpread2_Sheet1.Reset();
			this.fpSpread2_Sheet1.SheetName = "Sheet1";
			// Formulas and custom names must be loaded with R1C1 reference style
			this.fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.fpSpread2_Sheet1.ColumnCount = 9;
			this.fpSpread2_Sheet1.RowCount = 92;
			this.fpSpread2_Sheet1.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
			this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "Element";
			this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.Parent = "Style20";
			this.fpSpread2_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.DefaultStyle.Locked = false;
			this.fpSpread2_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
			this.fpSpread2_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.fpSpread2_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.RowHeader.DefaultStyle.Locked = false;
			this.fpSpread2_Sheet1.RowHeader.DefaultStyle.Parent = "Style10";
			this.fpSpread2_Sheet1.RowHeader.Visible = false;
			this.fpSpread2_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this.fpSpread2_Sheet1.SheetCornerStyle.Locked = false;
			this.fpSpread2_Sheet1.SheetCornerStyle.Parent = "Style3";
			this.fpSpread2_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.checkBoxAllAqueousElementConcentrations,
																					this.checkBoxAllGasConcentrations,
																					this.checkBoxAllLiquidElementConcentrations,
																					this.checkBoxAllElementSolidConcentrations,
																					this.checkBoxAll});
			this.groupBox3.Location = new System.Drawing.Point(12, 400);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(962, 50);
			this.groupBox3.TabIndex = 6;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Select All";
			// 
			// checkBoxAllAqueousElementConcentrations
			// 
			this.checkBoxAllAqueousElementConcentrations.AutoSize = true;
			this.checkBoxAllAqueousElementConcentrations.Location = new System.Drawing.Point(490, 21);
			this.checkBoxAllAqueousElementConcentrations.Name = "checkBoxAllAqueousElementConcentrations";
			this.checkBoxAllAqueousElementConcentrations.Size = new System.Drawing.Size(214, 17);
			this.checkBoxAllAqueousElementConcentrations.TabIndex = 4;
			this.checkBoxAllAqueousElementConcentrations.Text = "All Aqueous Element Concentrations";
			this.checkBoxAllAqueousElementConcentrations.UseVisualStyleBackColor = true;
			this.checkBoxAllAqueousElementConcentrations.CheckedChanged += new System.EventHandler(this.checkBoxAllAqueousElementConcentrations_CheckedChanged);
			// 
			// checkBoxAllGasConcentrations
			// 
			this.checkBoxAllGasConcentrations.AutoSize = true;
			this.checkBoxAllGasConcentrations.Location = new System.Drawing.Point(710, 21);
			this.checkBoxAllGasConcentrations.Name = "checkBoxAllGasConcentrations";
			this.checkBoxAllGasConcentrations.Size = new System.Drawing.Size(187, 17);
			this.checkBoxAllGasConcentrations.TabIndex = 3;
			this.checkBoxAllGasConcentrations.Text = "All Gas Element Concentrations";
			this.checkBoxAllGasConcentrations.UseVisualStyleBackColor = true;
			this.checkBoxAllGasConcentrations.CheckedChanged += new System.EventHandler(this.checkBoxAllGasConcentrations_CheckedChanged);
			// 
			// checkBoxAllLiquidElementConcentrations
			// 
			this.checkBoxAllLiquidElementConcentrations.AutoSize = true;
			this.checkBoxAllLiquidElementConcentrations.Location = new System.Drawing.Point(284, 21);
			this.checkBoxAllLiquidElementConcentrations.Name = "checkBoxAllLiquidElementConcentrations";
			this.checkBoxAllLiquidElementConcentrations.Size = new System.Drawing.Size(200, 17);
			this.checkBoxAllLiquidElementConcentrations.TabIndex = 2;
			this.checkBoxAllLiquidElementConcentrations.Text = "All Liquid Element Concentrations";
			this.checkBoxAllLiquidElementConcentrations.UseVisualStyleBackColor = true;
			this.checkBoxAllLiquidElementConcentrations.CheckedChanged += new System.EventHandler(this.checkBoxAllLiquidElementConcentrations_CheckedChanged);
			// 
			// checkBoxAllElementSolidConcentrations
			// 
			this.checkBoxAllElementSolidConcentrations.AutoSize = true;
			this.checkBoxAllElementSolidConcentrations.Location = new System.Drawing.Point(84, 21);
			this.checkBoxAllElementSolidConcentrations.Name = "checkBoxAllElementSolidConcentrations";
			this.checkBoxAllElementSolidConcentrations.Size = new System.Drawing.Size(194, 17);
			this.checkBoxAllElementSolidConcentrations.TabIndex = 1;
			this.checkBoxAllElementSolidConcentrations.Text = "All Solid Element Concentrations";
			this.checkBoxAllElementSolidConcentrations.UseVisualStyleBackColor = true;
			this.checkBoxAllElementSolidConcentrations.CheckedChanged += new System.EventHandler(this.checkBoxAllElementSolidConcentrations_CheckedChanged);
			// 
			// checkBoxAll
			// 
			this.checkBoxAll.AutoSize = true;
			this.checkBoxAll.Location = new System.Drawing.Point(6, 21);
			this.checkBoxAll.Name = "checkBoxAll";
			this.checkBoxAll.Size = new System.Drawing.Size(72, 17);
			this.checkBoxAll.TabIndex = 0;
			this.checkBoxAll.Text = "Select All";
			this.checkBoxAll.UseVisualStyleBackColor = true;
			this.checkBoxAll.CheckedChanged += new System.EventHandler(this.checkBoxAll_CheckedChanged);
			// 
			// ComponentCheckForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(986, 503);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox3,
																		  this.groupBox2,
																		  this.fpSpread1,
																		  this.buttonOK,
																		  this.buttonCancel,
																		  this.buttonApply,
																		  this.groupBox1});
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ComponentCheckForm";
			this.Text = "Component Check Form";
			((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread2_Sheet1)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
