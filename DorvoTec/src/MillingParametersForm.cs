using System;
using System.Collections.Generic;

namespace DorvoTec
{
	/// <summary>
	/// Edits what a mill's milling model calculates with. Under the gradation-curve models: the
	/// product gradation curve (overall, or one per solid component), each with its curve name,
	/// size unit and parameters; the edits go to a copy of the mill's curves, GradationCurves, which
	/// the editor hands to the mill. Under the breakage models: the breakage and selection function
	/// parameters, one column per function (one per solid component under the models whose export
	/// writes a function per component, otherwise the overall one), written to the mill's
	/// BreakageList by OK. Parameters are kept as text like the functions keep them;
	/// OK rejects a gradation curve parameter or a pebble percentage that is not a number and a
	/// Match P80 that is not True or False.
	/// </summary>
	public class MillingParametersForm : ParameterForm
	{
		/// <summary>
		/// The breakage function parameters, one row each, in the order GetBreakage and SetBreakage
		/// number them.
		/// </summary>
		private static readonly string[] breakageParameters =
		{
			"Function", "S1", "alpha", "gamma1", "K", "n1", "n2", "n3", "S2", "alpha2", "gamma2", "dcrit",
			"Minimum Size", "Pebble %", "Match P80"
		};
		private const int PebbleRow = 13;

		/// <summary>
		/// The models under which the mills export one breakage function per component (the others
		/// that are not gradation models export the overall function).
		/// </summary>
		private static readonly eMillingModel[] componentModels =
		{
			eMillingModel.BreakageFunctionIndividual, eMillingModel.ComponentSpecific, eMillingModel.Individual,
			eMillingModel.Breakage, eMillingModel.ComponentBreakage, eMillingModel.Batch, eMillingModel.BrokenDistributionOnly
		};
		private const int MatchP80Row = 14;

		private IMill mill;
		private GradationCurves gradationCurves;
		private List<BreakageAndSelectionFunction> functions = new List<BreakageAndSelectionFunction>();
		private List<Gradation> gradations = new List<Gradation>();
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public MillingParametersForm(object element)
		{
			this.mill = element as IMill;
			if (element is IGradationCurves && ((IGradationCurves)element).GradationCurves != null)
			{
				this.gradationCurves = (GradationCurves)((IGradationCurves)element).GradationCurves.Clone();
			}
			else
			{
				this.gradationCurves = new GradationCurves();
			}
			this.InitializeComponent();
			this.LoadParameters(element is IProcessUnit ? ((IProcessUnit)element).ComponentsList : null);
		}

		private void InitializeComponent()
		{
			bool gradation = this.GradationModel;
			if (gradation)
			{
				this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Component", "State", "Curve", "Unit",
					"Parameter 1", "Parameter 2", "Parameter 3");
				this.fpSpread1_Sheet1.Columns[2].Width = 130;
				this.fpSpread1_Sheet1.Columns[3].Width = 60;
			}
			else
			{
				this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Parameter");
			}
			this.fpSpread1.Name = "fpSpread1";
			this.InitializeParameters("Milling Parameters",
				gradation ? "Product gradation curve (Rosin Rammler D80: parameter 1 = D80, parameter 2 = alpha):"
					: "Breakage and selection function parameters:",
				this.fpSpread1, 700, 360);
		}

		/// <summary>
		/// The edited gradation curves: a copy of the mill's, with the dialog's values once OK has
		/// been pressed.
		/// </summary>
		public GradationCurves GradationCurves
		{
			get { return this.gradationCurves; }
		}

		private bool GradationModel
		{
			get
			{
				return this.mill != null && (this.mill.MillingModel == eMillingModel.GradationCurveOverall
					|| this.mill.MillingModel == eMillingModel.GradationCurvesIndividual);
			}
		}

		private bool ComponentModel
		{
			get { return Array.IndexOf(componentModels, this.mill.MillingModel) >= 0; }
		}

		private void LoadParameters(System.Collections.ArrayList components)
		{
			if (this.mill == null)
			{
				return;
			}
			if (this.GradationModel)
			{
				this.LoadGradations(components);
			}
			else
			{
				this.LoadFunctions(components);
			}
		}

		#region Gradation curves

		private void LoadGradations(System.Collections.ArrayList components)
		{
			if (this.mill.MillingModel == eMillingModel.GradationCurvesIndividual)
			{
				this.gradations = ItemsForComponents<Gradation>(this.gradationCurves.GradationIndividualCurves, components, true,
					g => g.Component, g => g.State,
					c => NewGradation(c.ChemicalFormulaName, c.State));
			}
			else
			{
				this.gradations = new List<Gradation>();
				this.gradations.Add(this.gradationCurves.GradationOverallCurve);
			}

			this.fpSpread1_Sheet1.RowCount = this.gradations.Count;
			for (int row = 0; row < this.gradations.Count; row++)
			{
				Gradation gradation = this.gradations[row];
				this.fpSpread1_Sheet1.Cells[row, 0].Text = this.gradations.Count == 1 && gradation.Component == "" ? "Overall" : gradation.Component;
				this.fpSpread1_Sheet1.Cells[row, 1].Text = gradation.State;
				this.fpSpread1_Sheet1.Cells[row, 2].Text = gradation.GradationCurveName;
				this.fpSpread1_Sheet1.Cells[row, 3].Text = gradation.SizeUnit;
				this.fpSpread1_Sheet1.Cells[row, 4].Text = gradation.GradationCurveParameter1;
				this.fpSpread1_Sheet1.Cells[row, 5].Text = gradation.GradationCurveParameter2;
				this.fpSpread1_Sheet1.Cells[row, 6].Text = gradation.GradationCurveParameter3;
			}
			SetChoices(this.fpSpread1_Sheet1, 2, "Rosin Rammler D80", "Gaudin-Meloy", "Gaudin-Schumann", "Swebrec");
			SetChoices(this.fpSpread1_Sheet1, 3, "micron", "mm");
			LockColumns(this.fpSpread1_Sheet1, 2);
		}

		private static Gradation NewGradation(string component, string state)
		{
			Gradation gradation = new Gradation();
			gradation.Component = component;
			gradation.State = state;
			return gradation;
		}

		/// <summary>
		/// Rejects a curve parameter that is not a number (the curves parse them when calculated).
		/// </summary>
		private string CheckGradations()
		{
			string message = null;
			double[] values;
			for (int column = 4; column <= 6 && message == null; column++)
			{
				message = ReadNumbers(this.fpSpread1_Sheet1, column, this.fpSpread1_Sheet1.Columns[column].Label + " of", out values);
			}
			return message;
		}

		private void ApplyGradations()
		{
			for (int row = 0; row < this.gradations.Count; row++)
			{
				Gradation gradation = this.gradations[row];
				gradation.GradationCurveVariable = "Size";
				gradation.GradationCurveName = this.fpSpread1_Sheet1.Cells[row, 2].Text;
				gradation.SizeUnit = this.fpSpread1_Sheet1.Cells[row, 3].Text;
				gradation.GradationCurveParameter1 = this.fpSpread1_Sheet1.Cells[row, 4].Text;
				gradation.GradationCurveParameter2 = this.fpSpread1_Sheet1.Cells[row, 5].Text;
				gradation.GradationCurveParameter3 = this.fpSpread1_Sheet1.Cells[row, 6].Text;
			}
			if (this.mill.MillingModel == eMillingModel.GradationCurvesIndividual)
			{
				this.gradationCurves.GradationModel = eGradationModel.GradationCurveIndividual;
				this.gradationCurves.GradationIndividualCurves = this.gradations;
			}
			else
			{
				this.gradationCurves.GradationModel = eGradationModel.GradationCurveOverall;
			}
		}

		#endregion

		#region Breakage functions

		private void LoadFunctions(System.Collections.ArrayList components)
		{
			BreakageAndSelectionList breakageList = this.mill.BreakageList;
			if (this.ComponentModel)
			{
				this.functions = ItemsForComponents<BreakageAndSelectionFunction>(breakageList.BreakageFunctions, components, true,
					f => f.Component, f => f.State,
					c => new BreakageAndSelectionFunction(c.ChemicalFormulaName, c.State));
			}
			else
			{
				this.functions = new List<BreakageAndSelectionFunction>();
				this.functions.Add(breakageList.BreakageOverall);
			}

			this.fpSpread1_Sheet1.ColumnCount = this.functions.Count + 1;
			this.fpSpread1_Sheet1.RowCount = breakageParameters.Length;
			for (int column = 1; column <= this.functions.Count; column++)
			{
				BreakageAndSelectionFunction function = this.functions[column - 1];
				this.fpSpread1_Sheet1.Columns[column].Label = this.functions.Count == 1 && function.Component == ""
					? "Overall" : function.Component + " " + function.State;
				this.fpSpread1_Sheet1.Columns[column].Width = 100;
			}
			for (int row = 0; row < breakageParameters.Length; row++)
			{
				this.fpSpread1_Sheet1.Cells[row, 0].Text = breakageParameters[row];
				for (int column = 1; column <= this.functions.Count; column++)
				{
					this.fpSpread1_Sheet1.Cells[row, column].Text = GetBreakage(this.functions[column - 1], row);
				}
			}
			LockColumns(this.fpSpread1_Sheet1, 1);
		}

		private static string GetBreakage(BreakageAndSelectionFunction function, int parameter)
		{
			switch (parameter)
			{
				case 0: return function.FunctionName;
				case 1: return function.ParameterS;
				case 2: return function.ParameterAlpha;
				case 3: return function.ParameterGamma;
				case 4: return function.ParameterK;
				case 5: return function.ParameterN1;
				case 6: return function.ParameterN2;
				case 7: return function.ParameterN3;
				case 8: return function.ParameterS2;
				case 9: return function.ParameterAlpha2;
				case 10: return function.ParameterGamma2;
				case 11: return function.ParameterDcrit;
				case 12: return function.ParameterMinimumSize;
				case 13: return function.PebblePercentage;
				default: return function.MatchP80.ToString();
			}
		}

		private static void SetBreakage(BreakageAndSelectionFunction function, int parameter, string value)
		{
			switch (parameter)
			{
				case 0: function.FunctionName = value; break;
				case 1: function.ParameterS = value; break;
				case 2: function.ParameterAlpha = value; break;
				case 3: function.ParameterGamma = value; break;
				case 4: function.ParameterK = value; break;
				case 5: function.ParameterN1 = value; break;
				case 6: function.ParameterN2 = value; break;
				case 7: function.ParameterN3 = value; break;
				case 8: function.ParameterS2 = value; break;
				case 9: function.ParameterAlpha2 = value; break;
				case 10: function.ParameterGamma2 = value; break;
				case 11: function.ParameterDcrit = value; break;
				case 12: function.ParameterMinimumSize = value; break;
				case 13: function.PebblePercentage = value; break;
				default: function.MatchP80 = bool.Parse(value); break;
			}
		}

		/// <summary>
		/// Rejects what the mill's export can't read: a pebble percentage that is not a number and
		/// a Match P80 that is not True or False.
		/// </summary>
		private string CheckFunctions()
		{
			for (int column = 1; column <= this.functions.Count; column++)
			{
				string name = this.fpSpread1_Sheet1.Columns[column].Label;
				double pebble;
				string message = ReadNumber(this.fpSpread1_Sheet1.Cells[PebbleRow, column].Text, "The pebble percentage of " + name, out pebble);
				if (message != null)
				{
					return message;
				}
				bool match;
				string matchText = this.fpSpread1_Sheet1.Cells[MatchP80Row, column].Text;
				if (!bool.TryParse(matchText, out match))
				{
					return "Match P80 of " + name + " must be True or False: \"" + matchText + "\".";
				}
			}
			return null;
		}

		private void ApplyFunctions()
		{
			for (int column = 1; column <= this.functions.Count; column++)
			{
				for (int row = 0; row < breakageParameters.Length; row++)
				{
					SetBreakage(this.functions[column - 1], row, this.fpSpread1_Sheet1.Cells[row, column].Text);
				}
			}
			if (this.ComponentModel)
			{
				BreakageAndSelectionList breakageList = this.mill.BreakageList;
				breakageList.BreakageFunctions = this.functions;
				this.mill.BreakageList = breakageList;
			}
		}

		#endregion

		public override string ApplyParameters()
		{
			if (this.mill == null)
			{
				return null;
			}
			string message = this.GradationModel ? this.CheckGradations() : this.CheckFunctions();
			if (message == null)
			{
				if (this.GradationModel)
				{
					this.ApplyGradations();
				}
				else
				{
					this.ApplyFunctions();
				}
			}
			return message;
		}
	}
}
