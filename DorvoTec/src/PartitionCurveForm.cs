/*
 * Shows a screen's partition curves in a grid and writes the edits back. LoadParameters fills
 * this.curves and the sheet rows in the same order. ApplyParameters depends on that order: it
 * copies columns 2 to 7 of row i onto curves[i]. The constructor builds the grid before loading so
 * that rows have a sheet to go into.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DorvoTec
{
	/// <summary>
	/// Edits the partition curves of a screen: under the overall model the one overall curve, under
	/// the individual model one curve per solid component (the screen's curves plus a new one for
	/// each solid that has none). Each row holds the curve name, size unit, d50, sharpness index,
	/// short circuit factor and reference cutpoint; the parameters may be numbers or expressions.
	/// OK writes the rows to the screen's curves.
	/// </summary>
	public class PartitionCurveForm : ParameterForm
	{
		private IScreen screen;
		private List<PartitionCurve> curves = new List<PartitionCurve>();
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public PartitionCurveForm(object element)
		{
			// An element that is not an IScreen leaves screen null. Loading then shows no rows,
			// and ApplyParameters returns null, so OK closes without writing anything.
			this.screen = element as IScreen;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Component", "State", "Curve", "Unit",
				"d50", "Sharpness Index", "Short Circuit Factor", "Reference Cutpoint");
			this.fpSpread1_Sheet1.Columns[0].Width = 100;
			this.fpSpread1_Sheet1.Columns[1].Width = 50;
			this.fpSpread1_Sheet1.Columns[2].Width = 130;
			this.fpSpread1_Sheet1.Columns[3].Width = 60;
			for (int column = 5; column < 8; column++)
			{
				this.fpSpread1_Sheet1.Columns[column].Width = 120;
			}
			this.fpSpread1.Name = "fpSpread1";
			this.InitializeParameters("Partition Curves", "Partition curve of the screen for each component:", this.fpSpread1, 870, 220);
		}

		private bool Individual
		{
			// Any model other than PartitionCurveIndividual is handled as the single overall
			// curve.
			get { return this.screen.Model == eScreenModel.PartitionCurveIndividual; }
		}

		public void LoadParameters()
		{
			if (this.screen == null)
			{
				return;
			}
			if (this.Individual)
			{
				// Existing curves keep their order, and only components in state "(s)" get a new
				// curve. For example, with curves for A(s) and components A(s), B(s) and C(l), the
				// rows are A and B.
				this.curves = ItemsForComponents<PartitionCurve>(this.screen.PartitionCurves, this.screen.ComponentsList, true,
					c => c.Component, c => c.State,
					component => NewCurve(component.ChemicalFormulaName, component.State));
			}
			else
			{
				this.curves = new List<PartitionCurve>();
				this.curves.Add(this.screen.PartitionOverall);
			}

			this.fpSpread1_Sheet1.RowCount = this.curves.Count;
			for (int row = 0; row < this.curves.Count; row++)
			{
				PartitionCurve curve = this.curves[row];
				this.fpSpread1_Sheet1.Cells[row, 0].Text = this.Individual ? curve.Component : "Overall";
				this.fpSpread1_Sheet1.Cells[row, 1].Text = curve.State;
				this.fpSpread1_Sheet1.Cells[row, 2].Text = curve.PartitionCurveName;
				this.fpSpread1_Sheet1.Cells[row, 3].Text = curve.PartitionCurveUnit;
				this.fpSpread1_Sheet1.Cells[row, 4].Text = curve.PartitionCurveParameter1;
				this.fpSpread1_Sheet1.Cells[row, 5].Text = curve.PartitionCurveParameter2;
				this.fpSpread1_Sheet1.Cells[row, 6].Text = curve.PartitionCurveParameter3;
				this.fpSpread1_Sheet1.Cells[row, 7].Text = curve.PartitionCurveParameter4;
			}
			SetChoices(this.fpSpread1_Sheet1, 2, "Rosin Rammler", "Rosin Rammler Alpha");
			SetChoices(this.fpSpread1_Sheet1, 3, "micron", "mm");
			// Locks component and state (columns 0 and 1) and protects the sheet, so only the
			// curve columns stay editable.
			LockColumns(this.fpSpread1_Sheet1, 2);
		}

		private static PartitionCurve NewCurve(string component, string state)
		{
			PartitionCurve curve = new PartitionCurve();
			curve.Component = component;
			curve.State = state;
			return curve;
		}

		public override string ApplyParameters()
		{
			if (this.screen == null)
			{
				return null;
			}
			for (int row = 0; row < this.curves.Count; row++)
			{
				PartitionCurve curve = this.curves[row];
				// The parameters are stored as raw text without number checks so that expressions
				// pass through, which means OK never rejects a row.
				curve.PartitionCurveVariable = "Size";
				curve.PartitionCurveName = this.fpSpread1_Sheet1.Cells[row, 2].Text;
				curve.PartitionCurveUnit = this.fpSpread1_Sheet1.Cells[row, 3].Text;
				curve.PartitionCurveParameter1 = this.fpSpread1_Sheet1.Cells[row, 4].Text;
				curve.PartitionCurveParameter2 = this.fpSpread1_Sheet1.Cells[row, 5].Text;
				curve.PartitionCurveParameter3 = this.fpSpread1_Sheet1.Cells[row, 6].Text;
				curve.PartitionCurveParameter4 = this.fpSpread1_Sheet1.Cells[row, 7].Text;
			}
			if (this.Individual)
			{
				// Only the individual list is handed back, now including the newly created curves.
				// The overall curve object obtained at load is edited but never reassigned.
				this.screen.PartitionCurves = new ArrayList(this.curves);
			}
			return null;
		}
	}
}
