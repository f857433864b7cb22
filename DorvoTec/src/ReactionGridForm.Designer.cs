using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// The reactions editor of a unit: its constructor, fields and controls. The unit's reactions
	/// are copied in, edited here and written back as a new ReactionExtList on OK (Finalise).
	/// </summary>
	public partial class ReactionGridForm : System.Windows.Forms.Form
	{
		#region Fields

		private System.ComponentModel.IContainer components = null;

		// The unit being edited and its component list.
		private object processUnit;
		internal ArrayList componentsList = new ArrayList();
		private ReactionExtList reactionExtList;

		// Working copies: kinetic reactions first, then equilibrium reactions; one thermo entry
		// per component.
		private ArrayList reactionList = new ArrayList();
		private ArrayList thermoParametersList = new ArrayList();

		private int rowClicked = 0;
		private int rowEqClicked = 0;
		private int reactionSelected = -1;
		private bool reactionText = false;

		// Solver settings, copied from the unit's list and back in Finalise.
		private eEquilibriumMethod equilibriumMethod = eEquilibriumMethod.Equilibrium;
		private eNonIdealitiesMethod nonIdealitiesMethod = eNonIdealitiesMethod.Ideal;
		private eEquilibriumPressureMethod equilibriumPressureMethod = eEquilibriumPressureMethod.ConstantPressure;
		private eIrreversibleMethod irreversibleMethod = eIrreversibleMethod.Concentration;
		private int contactSteps = 1;
		private string tauGf = "-1e0";
		private string tauG = "-1e-9";
		private string maxIters = "100";
		private string xTolerance = "1.0e-6";
		private string yTolerance = "1.0e-6";
		private bool standardverbose = true;

		// Conversion and isotherm data settings of the selected reaction.
		private string timeunit = "hr";
		private string processStreamIDConversion = "";
		private string chemicalelement = "Component";

		// Calculation types offered in the reactions grid, by kind of unit.
		private string[] generalItems = new string[] {
			eReactionCalcType.DefinedConversion.ToString(),
			eReactionCalcType.ConversionExpression.ToString(),
			eReactionCalcType.ConversionData.ToString(),
			eReactionCalcType.HomogeneousGasPhaseReaction.ToString(),
			eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString(),
			eReactionCalcType.ShrinkingParticleModel.ToString(),
			eReactionCalcType.ShrinkingCoreModel.ToString(),
			eReactionCalcType.GasMassTransfer.ToString(),
			eReactionCalcType.GasStripping.ToString(),
			eReactionCalcType.GasAbsorption.ToString(),
			eReactionCalcType.BacterialGrowth.ToString(),
			eReactionCalcType.Adsorption.ToString(),
			eReactionCalcType.EquilibriumConstant.ToString(),
			eReactionCalcType.EquilibriumGibbsFreeEnergyMinimization.ToString()};
		private string[] heapLeachItems = new string[] {
			eReactionCalcType.DefinedConversion.ToString(),
			eReactionCalcType.ConversionExpression.ToString(),
			eReactionCalcType.ConversionData.ToString(),
			eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString(),
			eReactionCalcType.BacterialGrowth.ToString(),
			eReactionCalcType.RatkowskyExpression.ToString(),
			eReactionCalcType.HeapLeachModels.ToString(),
			eReactionCalcType.ShrinkingCore2D.ToString(),
			eReactionCalcType.Companion2D.ToString(),
			eReactionCalcType.EquilibriumConstant.ToString()};
		private string[] rotaryKilnItems = new string[] {
			eReactionCalcType.DefinedConversion.ToString(),
			eReactionCalcType.ConversionExpression.ToString(),
			eReactionCalcType.ConversionData.ToString(),
			eReactionCalcType.HomogeneousGasPhaseReaction.ToString(),
			eReactionCalcType.ShrinkingParticleModel.ToString(),
			eReactionCalcType.ShrinkingCoreModel.ToString(),
			eReactionCalcType.SublimationReaction.ToString(),
			eReactionCalcType.Evaporation.ToString(),
			eReactionCalcType.EquilibriumConstant.ToString()};
		private string[] plugFlowReactorItems = new string[] {
			eReactionCalcType.DefinedConversion.ToString(),
			eReactionCalcType.ConversionExpression.ToString(),
			eReactionCalcType.HomogeneousGasPhaseReaction.ToString(),
			eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString(),
			eReactionCalcType.EquilibriumConstant.ToString()};

		#endregion

		#region Controls

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.TabPage tabPage6;
		private System.Windows.Forms.TabPage tabPage7;
		private System.Windows.Forms.TabPage tabPage8;
		private System.Windows.Forms.TabPage tabPage9;
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
		private FarPoint.Win.Spread.FpSpread fpSpread2;
		private FarPoint.Win.Spread.SheetView fpSpread2_Sheet1;
		private FarPoint.Win.Spread.FpSpread fpSpread3;
		private FarPoint.Win.Spread.SheetView fpSpread3_Sheet1;
		private FarPoint.Win.Spread.FpSpread fpSpread4;
		private FarPoint.Win.Spread.SheetView fpSpread4_Sheet1;
		private FarPoint.Win.Spread.FpSpread fpSpread5;
		private FarPoint.Win.Spread.SheetView fpSpread5_Sheet1;
		private FarPoint.Win.Spread.FpSpread fpSpread6;
		private FarPoint.Win.Spread.SheetView fpSpread6_Sheet1;
		private FarPoint.Win.Spread.FpSpread fpSpread7;
		private FarPoint.Win.Spread.SheetView fpSpread7_Sheet1;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button UpButton;
		private System.Windows.Forms.Button DownButton;
		private System.Windows.Forms.Button buttonBalance;
		private System.Windows.Forms.Button advancedButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button applyButton;
		private System.Windows.Forms.GroupBox groupBoxEquilibrium;
		private System.Windows.Forms.GroupBox groupBoxNonIdealities;
		private System.Windows.Forms.GroupBox groupBoxPressure;
		private System.Windows.Forms.GroupBox groupBoxIrreversible;
		private System.Windows.Forms.GroupBox groupBoxSolver;
		private System.Windows.Forms.GroupBox groupBoxMessages;
		private System.Windows.Forms.GroupBox groupBoxHeapLeach;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.RadioButton radioButton4;
		private System.Windows.Forms.RadioButton radioButton5;
		private System.Windows.Forms.RadioButton radioButton6;
		private System.Windows.Forms.RadioButton radioButton7;
		private System.Windows.Forms.RadioButton radioButton8;
		private System.Windows.Forms.RadioButton radioButton9;
		private System.Windows.Forms.RadioButton radioButton10;
		private System.Windows.Forms.RadioButton radioButtonStandardVerbose;
		private System.Windows.Forms.RadioButton radioButtonWholeOre;
		private System.Windows.Forms.RadioButton radioButtonShrinkingCore;
		private System.Windows.Forms.RadioButton radioButtonCoatedSubstrate;
		private System.Windows.Forms.RadioButton radioButtonParticle;
		private System.Windows.Forms.NumericUpDown contactStepsNumericUpDown1;
		private System.Windows.Forms.TextBox textBoxTauGf;
		private System.Windows.Forms.TextBox textBoxTauG;
		private System.Windows.Forms.TextBox textBoxMaxIters;
		private System.Windows.Forms.TextBox textBoxXTol;
		private System.Windows.Forms.TextBox textBoxYTol;
		private System.Windows.Forms.TextBox textBoxParameter1;
		private System.Windows.Forms.TextBox textBoxParameter2;
		private System.Windows.Forms.TextBox textBoxParameter3;
		private System.Windows.Forms.TextBox textBoxParameter4;
		private System.Windows.Forms.TextBox textBoxParameter5;
		private System.Windows.Forms.TextBox textBoxParameter6;
		private System.Windows.Forms.TextBox textBoxParameter7;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox textDiffusionCoefficient;
		private System.Windows.Forms.TextBox textFilmCoefficient;
		private System.Windows.Forms.TextBox texDiffusingComponent;
		private System.Windows.Forms.TextBox textMineralSize;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ComboBox comboBoxTime;
		private System.Windows.Forms.TextBox textBoxConversionID;
		private ConversionDataUserControl conversionDataUserControl1;
		private System.Windows.Forms.CheckBox checkBoxIsotherm;
		private System.Windows.Forms.Label labelSelectedElement;
		private System.Windows.Forms.TextBox textBoxIsothermElement;
		private System.Windows.Forms.Button buttonSelectElement;
		private ConversionDataUserControl isothermDataUserControl;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label20;

		#endregion

		#region Constructor

		/// <summary>
		/// Opens the editor on a unit (an IProcessUnit): its reactions are copied, kinetic ones
		/// first and equilibrium ones after them as the grids' row offsets need, together with one
		/// thermo entry per component of the unit and the solver settings. Nothing reaches the unit
		/// before OK.
		/// </summary>
		public ReactionGridForm(object processUnit)
		{
			InitializeComponent();

			this.processUnit = processUnit;
			this.componentsList = ((IProcessUnit)processUnit).ComponentsList;
			this.reactionExtList = ((IProcessUnit)processUnit).ReactionList ?? new ReactionExtList();

			int kineticCount = 0;
			foreach (Reaction rxn in this.reactionExtList.ReactionList)
			{
				if (rxn.Reversible != eReactionReversible.Equilibrium)
				{
					this.reactionList.Insert(kineticCount++, this.CopyReaction(rxn));
				}
				else
				{
					this.reactionList.Add(this.CopyReaction(rxn));
				}
			}

			// The thermo entries follow the unit's components.
			this.reactionExtList.ComponentsList = this.componentsList;
			foreach (ThermoParameters param in this.reactionExtList.ThermoParametersList)
			{
				this.thermoParametersList.Add(param.Clone());
			}

			this.equilibriumMethod = this.reactionExtList.EquilibriumMethod;
			this.nonIdealitiesMethod = this.reactionExtList.NonIdealitiesMethod;
			this.equilibriumPressureMethod = this.reactionExtList.EquilibriumPressureMethod;
			this.irreversibleMethod = this.reactionExtList.IrreversibleMethod;
			this.contactSteps = this.reactionExtList.ContactSteps;
			this.tauGf = this.reactionExtList.TauGf;
			this.tauG = this.reactionExtList.TauG;
			this.maxIters = this.reactionExtList.MaxIters;
			this.xTolerance = this.reactionExtList.XTolerance;
			this.yTolerance = this.reactionExtList.YTolerance;
			this.standardverbose = !this.reactionExtList.VerboseMessages;

			// The grids hold one row per reaction of their kind.
			this.fpSpread1_Sheet1.RowCount = kineticCount;
			this.fpSpread3_Sheet1.RowCount = this.reactionList.Count - kineticCount;

			// ApplyChanges reads the options back from these controls, so they show the settings
			// from the start.
			this.contactStepsNumericUpDown1.Value = (decimal)this.contactSteps;
			this.textBoxTauGf.Text = this.tauGf;
			this.textBoxTauG.Text = this.tauG;
			this.textBoxMaxIters.Text = this.maxIters;
			this.textBoxXTol.Text = this.xTolerance;
			this.textBoxYTol.Text = this.yTolerance;
			this.radioButtonStandardVerbose.Checked = this.standardverbose;
			this.radioButton8.Checked = !this.standardverbose;

			this.CreateContextMenu();
			this.DisplayRxns();

			// Nothing is edited yet.
			this.okButton.Enabled = true;
			this.applyButton.Enabled = false;
		}

		/// <summary>
		/// A copy of a reaction with its own data list, so editing the data leaves the unit's
		/// reaction as it was.
		/// </summary>
		private Reaction CopyReaction(Reaction rxn)
		{
			Reaction copy = (Reaction)rxn.Clone();
			copy.Data = new ArrayList(rxn.Data);
			return copy;
		}

		#endregion

		#region Solver events

		private void subscribe(MASSBALANCELib.Solver solver)
		{
			solver.OnMessagesEvent += new MASSBALANCELib._ISolverEvents_OnMessagesEventEventHandler(this.OnMessage);
			solver.OnRunCompleteEvent += new MASSBALANCELib._ISolverEvents_OnRunCompleteEventEventHandler(this.OnComplete);
		}

		private void unsubscribe(MASSBALANCELib.Solver solver)
		{
			solver.OnMessagesEvent -= new MASSBALANCELib._ISolverEvents_OnMessagesEventEventHandler(this.OnMessage);
			solver.OnRunCompleteEvent -= new MASSBALANCELib._ISolverEvents_OnRunCompleteEventEventHandler(this.OnComplete);
		}

		#endregion

		#region Gibbs and non-idealities grids

		/// <summary>
		/// One row per thermo entry: component, state, phase and whether it takes part in the
		/// Gibbs free energy minimization (read back by ApplyGibbsFreeEnergyChanges).
		/// </summary>
		private void DisplayGibbs()
		{
			this.fpSpread4_Sheet1.RowCount = this.thermoParametersList.Count;
			for (int i = 0; i < this.thermoParametersList.Count; i++)
			{
				ThermoParameters param = (ThermoParameters)this.thermoParametersList[i];
				this.fpSpread4_Sheet1.Cells[i, 0].Text = param.ChemicalFormulaName;
				this.fpSpread4_Sheet1.Cells[i, 1].Text = param.State;
				this.fpSpread4_Sheet1.Cells[i, 2].Text = param.GibbsPhase;
				this.fpSpread4_Sheet1.Cells[i, 3].CellType = new CheckBoxCellType();
				this.fpSpread4_Sheet1.Cells[i, 3].Value = param.GibbsInclude;
			}
		}

		/// <summary>
		/// One row per thermo entry: component, non-ideality type, include, the Debye-Huckel A and
		/// b, the UNIQUAC q and r, then one column per component for the UNIQUAC u values and one
		/// per component for the d values (the two square blocks fpSpread5_EditModeOff keeps
		/// symmetric).
		/// </summary>
		private void DisplayNonIdealities()
		{
			int count = this.componentsList.Count;
			ComboBoxCellType typeCombo = new ComboBoxCellType();
			typeCombo.Items = Enum.GetNames(typeof(eNonIdealityType));

			this.fpSpread5_Sheet1.RowCount = this.thermoParametersList.Count;
			this.fpSpread5_Sheet1.ColumnCount = 7 + 2 * count;
			for (int j = 0; j < count; j++)
			{
				string name = ((ProcessComponent)this.componentsList[j]).ChemicalFormulaName + ((ProcessComponent)this.componentsList[j]).State;
				this.fpSpread5_Sheet1.Columns.Get(7 + j).Label = "u " + name;
				this.fpSpread5_Sheet1.Columns.Get(7 + count + j).Label = "d " + name;
			}

			for (int i = 0; i < this.thermoParametersList.Count; i++)
			{
				ThermoParameters param = (ThermoParameters)this.thermoParametersList[i];
				this.fpSpread5_Sheet1.Cells[i, 0].Text = param.ChemicalFormulaName + param.State;
				this.fpSpread5_Sheet1.Cells[i, 1].CellType = typeCombo;
				this.fpSpread5_Sheet1.Cells[i, 1].Text = param.NonIdealityType.ToString();
				this.fpSpread5_Sheet1.Cells[i, 2].CellType = new CheckBoxCellType();
				this.fpSpread5_Sheet1.Cells[i, 2].Value = param.NonIdealityInclude;
				this.fpSpread5_Sheet1.Cells[i, 3].Text = param.ADebyeHuckel;
				this.fpSpread5_Sheet1.Cells[i, 4].Text = param.bDebyeHuckel;
				this.fpSpread5_Sheet1.Cells[i, 5].Text = param.qUniquac;
				this.fpSpread5_Sheet1.Cells[i, 6].Text = param.rUniquac;
				for (int j = 0; j < count; j++)
				{
					this.fpSpread5_Sheet1.Cells[i, 7 + j].Text = j < param.uUniquac.Count ? (string)param.uUniquac[j] : "0.0";
					this.fpSpread5_Sheet1.Cells[i, 7 + count + j].Text = j < param.dUniquac.Count ? (string)param.dUniquac[j] : "0.0";
				}
			}
		}

		/// <summary>
		/// Reads the non-idealities grid back into the thermo entries, in the layout
		/// DisplayNonIdealities writes.
		/// </summary>
		private void GetNonIdealities()
		{
			int count = this.componentsList.Count;
			for (int i = 0; i < this.fpSpread5_Sheet1.RowCount && i < this.thermoParametersList.Count; i++)
			{
				ThermoParameters param = (ThermoParameters)this.thermoParametersList[i];
				param.NonIdealityType = (eNonIdealityType)Enum.Parse(typeof(eNonIdealityType), this.fpSpread5_Sheet1.Cells[i, 1].Text);
				param.NonIdealityInclude = (bool)this.fpSpread5_Sheet1.Cells[i, 2].Value;
				param.ADebyeHuckel = this.fpSpread5_Sheet1.Cells[i, 3].Text;
				param.bDebyeHuckel = this.fpSpread5_Sheet1.Cells[i, 4].Text;
				param.qUniquac = this.fpSpread5_Sheet1.Cells[i, 5].Text;
				param.rUniquac = this.fpSpread5_Sheet1.Cells[i, 6].Text;
				param.uUniquac = new ArrayList();
				param.dUniquac = new ArrayList();
				for (int j = 0; j < count; j++)
				{
					param.uUniquac.Add(this.fpSpread5_Sheet1.Cells[i, 7 + j].Text);
					param.dUniquac.Add(this.fpSpread5_Sheet1.Cells[i, 7 + count + j].Text);
				}
			}
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.tabPage7 = new System.Windows.Forms.TabPage();
			this.tabPage8 = new System.Windows.Forms.TabPage();
			this.tabPage9 = new System.Windows.Forms.TabPage();
			this.fpSpread1 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.fpSpread2 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread2_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.fpSpread3 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread3_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.fpSpread4 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread4_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.fpSpread5 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread5_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.fpSpread6 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread6_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.fpSpread7 = new FarPoint.Win.Spread.FpSpread();
			this.fpSpread7_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.addButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.UpButton = new System.Windows.Forms.Button();
			this.DownButton = new System.Windows.Forms.Button();
			this.buttonBalance = new System.Windows.Forms.Button();
			this.advancedButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.applyButton = new System.Windows.Forms.Button();
			this.groupBoxEquilibrium = new System.Windows.Forms.GroupBox();
			this.groupBoxNonIdealities = new System.Windows.Forms.GroupBox();
			this.groupBoxPressure = new System.Windows.Forms.GroupBox();
			this.groupBoxIrreversible = new System.Windows.Forms.GroupBox();
			this.groupBoxSolver = new System.Windows.Forms.GroupBox();
			this.groupBoxMessages = new System.Windows.Forms.GroupBox();
			this.groupBoxHeapLeach = new System.Windows.Forms.GroupBox();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.radioButton4 = new System.Windows.Forms.RadioButton();
			this.radioButton5 = new System.Windows.Forms.RadioButton();
			this.radioButton6 = new System.Windows.Forms.RadioButton();
			this.radioButton7 = new System.Windows.Forms.RadioButton();
			this.radioButton8 = new System.Windows.Forms.RadioButton();
			this.radioButton9 = new System.Windows.Forms.RadioButton();
			this.radioButton10 = new System.Windows.Forms.RadioButton();
			this.radioButtonStandardVerbose = new System.Windows.Forms.RadioButton();
			this.radioButtonWholeOre = new System.Windows.Forms.RadioButton();
			this.radioButtonShrinkingCore = new System.Windows.Forms.RadioButton();
			this.radioButtonCoatedSubstrate = new System.Windows.Forms.RadioButton();
			this.radioButtonParticle = new System.Windows.Forms.RadioButton();
			this.contactStepsNumericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.textBoxTauGf = new System.Windows.Forms.TextBox();
			this.textBoxTauG = new System.Windows.Forms.TextBox();
			this.textBoxMaxIters = new System.Windows.Forms.TextBox();
			this.textBoxXTol = new System.Windows.Forms.TextBox();
			this.textBoxYTol = new System.Windows.Forms.TextBox();
			this.textBoxParameter1 = new System.Windows.Forms.TextBox();
			this.textBoxParameter2 = new System.Windows.Forms.TextBox();
			this.textBoxParameter3 = new System.Windows.Forms.TextBox();
			this.textBoxParameter4 = new System.Windows.Forms.TextBox();
			this.textBoxParameter5 = new System.Windows.Forms.TextBox();
			this.textBoxParameter6 = new System.Windows.Forms.TextBox();
			this.textBoxParameter7 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.textDiffusionCoefficient = new System.Windows.Forms.TextBox();
			this.textFilmCoefficient = new System.Windows.Forms.TextBox();
			this.texDiffusingComponent = new System.Windows.Forms.TextBox();
			this.textMineralSize = new System.Windows.Forms.TextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.comboBoxTime = new System.Windows.Forms.ComboBox();
			this.textBoxConversionID = new System.Windows.Forms.TextBox();
			this.conversionDataUserControl1 = new ConversionDataUserControl();
			this.checkBoxIsotherm = new System.Windows.Forms.CheckBox();
			this.labelSelectedElement = new System.Windows.Forms.Label();
			this.textBoxIsothermElement = new System.Windows.Forms.TextBox();
			this.buttonSelectElement = new System.Windows.Forms.Button();
			this.isothermDataUserControl = new ConversionDataUserControl();
			this.label18 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.contactStepsNumericUpDown1)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1: the pages shown at the start; the others come and go with the selected
			// reaction type and methods.
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Controls.Add(this.tabPage7);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(884, 500);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.TabChanged);
			// 
			// tabPage1: Reactions
			// 
			this.tabPage1.Controls.Add(this.fpSpread1);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Text = "Reactions";
			// 
			// fpSpread1: one row per kinetic reaction
			// 
			this.fpSpread1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fpSpread1.Name = "fpSpread1";
			this.fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread1_Sheet1 });
			this.fpSpread1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpread1_CellClick);
			this.fpSpread1.EditModeOff += new System.EventHandler(this.fpSpread1_EditModeOff);
			this.fpSpread1.ComboCloseUp += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.fpSpread1_ComboCloseUp);
			this.fpSpread1.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.fpSpread1_SelectionChanged);
			this.fpSpread1_Sheet1.SheetName = "Reactions";
			this.fpSpread1_Sheet1.RowCount = 0;
			this.fpSpread1_Sheet1.ColumnCount = 12;
			this.SetColumns(this.fpSpread1_Sheet1, new string[] { "Reaction", "Expression", "Type", "Calculation Type", "Negative Allowed", "Max Conversion", "Initial Guess", "Parameter 1", "Parameter 2", "Tmin", "Tmax", "Source" },
				new float[] { 240F, 160F, 80F, 210F, 70F, 70F, 70F, 70F, 70F, 50F, 50F, 100F });
			// 
			// tabPage5: Reaction Equilibrium
			// 
			this.tabPage5.Controls.Add(this.fpSpread3);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Text = "Reaction Equilibrium";
			// 
			// fpSpread3: one row per equilibrium reaction
			// 
			this.fpSpread3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fpSpread3.Name = "fpSpread3";
			this.fpSpread3.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread3_Sheet1 });
			this.fpSpread3.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpread3_CellClick);
			this.fpSpread3.EditModeOff += new System.EventHandler(this.fpSpread3_EditModeOff);
			this.fpSpread3.ComboCloseUp += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.fpSpread3_ComboCloseUp);
			this.fpSpread3.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.fpSpread3_SelectionChanged);
			this.fpSpread3_Sheet1.SheetName = "Reaction Equilibrium";
			this.fpSpread3_Sheet1.RowCount = 0;
			this.fpSpread3_Sheet1.ColumnCount = 4;
			this.SetColumns(this.fpSpread3_Sheet1, new string[] { "Reaction", "Expression", "Calculation Type", "Source" },
				new float[] { 300F, 200F, 170F, 150F });
			// 
			// tabPage6: Gibbs Free Energy Minimization
			// 
			this.tabPage6.Controls.Add(this.fpSpread4);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Text = "Gibbs Free Energy Minimization";
			this.fpSpread4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fpSpread4.Name = "fpSpread4";
			this.fpSpread4.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread4_Sheet1 });
			this.fpSpread4.EditModeOff += new System.EventHandler(this.fpSpread4_EditModeOff);
			this.fpSpread4_Sheet1.SheetName = "Gibbs";
			this.fpSpread4_Sheet1.RowCount = 0;
			this.fpSpread4_Sheet1.ColumnCount = 4;
			this.SetColumns(this.fpSpread4_Sheet1, new string[] { "Component", "State", "Phase", "Include" },
				new float[] { 160F, 60F, 100F, 60F });
			// 
			// tabPage8: Methods for Non-Idealities
			// 
			this.tabPage8.Controls.Add(this.fpSpread5);
			this.tabPage8.Name = "tabPage8";
			this.tabPage8.Text = "Methods for Non-Idealities";
			this.fpSpread5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fpSpread5.Name = "fpSpread5";
			this.fpSpread5.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread5_Sheet1 });
			this.fpSpread5.EditModeOn += new System.EventHandler(this.fpSpread5_Edit);
			this.fpSpread5.EditModeOff += new System.EventHandler(this.fpSpread5_EditModeOff);
			this.fpSpread5_Sheet1.SheetName = "Non-Idealities";
			this.fpSpread5_Sheet1.RowCount = 0;
			this.fpSpread5_Sheet1.ColumnCount = 7;
			this.SetColumns(this.fpSpread5_Sheet1, new string[] { "Component", "Type", "Include", "A Debye-Huckel", "b Debye-Huckel", "q UNIQUAC", "r UNIQUAC" },
				new float[] { 120F, 90F, 50F, 90F, 90F, 70F, 70F });
			// 
			// tabPage7: Options
			// 
			this.tabPage7.Controls.Add(this.groupBoxEquilibrium);
			this.tabPage7.Controls.Add(this.groupBoxNonIdealities);
			this.tabPage7.Controls.Add(this.groupBoxPressure);
			this.tabPage7.Controls.Add(this.groupBoxIrreversible);
			this.tabPage7.Controls.Add(this.groupBoxSolver);
			this.tabPage7.Controls.Add(this.groupBoxMessages);
			this.tabPage7.Name = "tabPage7";
			this.tabPage7.Text = "Options";
			this.SetGroup(this.groupBoxEquilibrium, "Equilibrium method", 8, 8, 300, 76);
			this.SetRadio(this.groupBoxEquilibrium, this.radioButton1, "Equilibrium constants", 20);
			this.SetRadio(this.groupBoxEquilibrium, this.radioButton2, "Gibbs free energy minimization", 46);
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			this.SetGroup(this.groupBoxNonIdealities, "Non-idealities", 8, 92, 300, 76);
			this.SetRadio(this.groupBoxNonIdealities, this.radioButton3, "Ideal", 20);
			this.SetRadio(this.groupBoxNonIdealities, this.radioButton4, "Non-ideal", 46);
			this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
			this.SetGroup(this.groupBoxPressure, "Equilibrium pressure", 8, 176, 300, 76);
			this.SetRadio(this.groupBoxPressure, this.radioButton5, "Constant pressure", 20);
			this.SetRadio(this.groupBoxPressure, this.radioButton6, "Variable pressure", 46);
			this.SetGroup(this.groupBoxIrreversible, "Irreversible reactions", 8, 260, 300, 102);
			this.SetRadio(this.groupBoxIrreversible, this.radioButton7, "Concentration", 20);
			this.SetRadio(this.groupBoxIrreversible, this.radioButton9, "Extent", 46);
			this.SetRadio(this.groupBoxIrreversible, this.radioButton10, "Both", 72);
			this.radioButton7.CheckedChanged += new System.EventHandler(this.radioButton7_CheckedChanged);
			this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton9_CheckedChanged);
			this.radioButton10.CheckedChanged += new System.EventHandler(this.radioButton10_CheckedChanged);
			this.SetGroup(this.groupBoxSolver, "Solver", 324, 8, 320, 190);
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(12, 24);
			this.label18.Name = "label18";
			this.label18.Text = "Contact steps";
			this.label18.Click += new System.EventHandler(this.label18_Click);
			this.groupBoxSolver.Controls.Add(this.label18);
			this.contactStepsNumericUpDown1.Location = new System.Drawing.Point(172, 22);
			this.contactStepsNumericUpDown1.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.contactStepsNumericUpDown1.Name = "contactStepsNumericUpDown1";
			this.contactStepsNumericUpDown1.Size = new System.Drawing.Size(140, 20);
			this.contactStepsNumericUpDown1.ValueChanged += new System.EventHandler(this.contactsStepsUpDownChanged);
			this.groupBoxSolver.Controls.Add(this.contactStepsNumericUpDown1);
			this.SetTextBox(this.groupBoxSolver, this.textBoxTauGf, "tau Gf", 12, 52, 160);
			this.SetTextBox(this.groupBoxSolver, this.textBoxTauG, "tau G", 12, 80, 160);
			this.SetTextBox(this.groupBoxSolver, this.textBoxMaxIters, "Maximum iterations", 12, 108, 160);
			this.SetTextBox(this.groupBoxSolver, this.textBoxXTol, "X tolerance", 12, 136, 160);
			this.SetTextBox(this.groupBoxSolver, this.textBoxYTol, "Y tolerance", 12, 164, 160);
			this.textBoxTauGf.TextChanged += new System.EventHandler(this.textBoxTauGf_TextChanged);
			this.textBoxTauG.TextChanged += new System.EventHandler(this.textBoxTauG_TextChanged);
			this.textBoxMaxIters.TextChanged += new System.EventHandler(this.textBoxMaxIters_TextChanged);
			this.textBoxXTol.TextChanged += new System.EventHandler(this.textBoxXTol_TextChanged);
			this.textBoxYTol.TextChanged += new System.EventHandler(this.textBoxYTol_TextChanged);
			this.SetGroup(this.groupBoxMessages, "Messages", 324, 206, 320, 76);
			this.SetRadio(this.groupBoxMessages, this.radioButtonStandardVerbose, "Standard", 20);
			this.SetRadio(this.groupBoxMessages, this.radioButton8, "Verbose", 46);
			this.radioButtonStandardVerbose.CheckedChanged += new System.EventHandler(this.radioButtonVerbose_CheckedChanged);
			// 
			// tabPage2: Heap Leach Parameters
			// 
			this.tabPage2.Controls.Add(this.groupBoxHeapLeach);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Text = "Heap Leach Parameters";
			this.SetGroup(this.groupBoxHeapLeach, "Heap leach model", 8, 8, 300, 128);
			this.SetRadio(this.groupBoxHeapLeach, this.radioButtonWholeOre, "Whole ore", 20);
			this.SetRadio(this.groupBoxHeapLeach, this.radioButtonShrinkingCore, "Shrinking core", 46);
			this.SetRadio(this.groupBoxHeapLeach, this.radioButtonCoatedSubstrate, "Coated substrate", 72);
			this.SetRadio(this.groupBoxHeapLeach, this.radioButtonParticle, "Particle size", 98);
			this.radioButtonWholeOre.CheckedChanged += new System.EventHandler(this.HeapLeachWholeOreModelSelected);
			this.radioButtonShrinkingCore.CheckedChanged += new System.EventHandler(this.HeapLeachShrinkingCoreModelSelected);
			this.radioButtonCoatedSubstrate.CheckedChanged += new System.EventHandler(this.HeapLeachCoatedSubstrateModelSelected);
			this.radioButtonParticle.CheckedChanged += new System.EventHandler(this.HeapLeachParticleModelSelected);
			this.SetTextBox(this.tabPage2, this.textBoxParameter1, "Diffusion coefficient", 16, 150, 200);
			this.SetTextBox(this.tabPage2, this.textBoxParameter2, "Film mass transfer coefficient", 16, 178, 200);
			this.SetTextBox(this.tabPage2, this.textBoxParameter3, "Diffusing component", 16, 206, 200);
			this.SetTextBox(this.tabPage2, this.textBoxParameter4, "Mineral size", 16, 234, 200);
			this.SetTextBox(this.tabPage2, this.textBoxParameter5, "Coating ratio", 16, 262, 200);
			this.SetTextBox(this.tabPage2, this.textBoxParameter6, "Substrate size", 16, 290, 200);
			this.SetTextBox(this.tabPage2, this.textBoxParameter7, "Substrate density", 16, 318, 200);
			this.textBoxParameter1.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.textBoxParameter2.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.textBoxParameter3.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.textBoxParameter4.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.textBoxParameter5.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.textBoxParameter6.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.textBoxParameter7.TextChanged += new System.EventHandler(this.HeapLeachModelsChanged);
			this.SetButton(this.tabPage2, this.button1, "...", 430, 204, 30);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// tabPage4: Shrinking Core Parameters
			// 
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Text = "Shrinking Core Parameters";
			this.SetTextBox(this.tabPage4, this.textDiffusionCoefficient, "Diffusion coefficient", 16, 16, 200);
			this.SetTextBox(this.tabPage4, this.textFilmCoefficient, "Film mass transfer coefficient", 16, 44, 200);
			this.SetTextBox(this.tabPage4, this.texDiffusingComponent, "Diffusing component", 16, 72, 200);
			this.SetTextBox(this.tabPage4, this.textMineralSize, "Mineral size", 16, 100, 200);
			this.textDiffusionCoefficient.TextChanged += new System.EventHandler(this.ShrinkingCoreParametersSelected);
			this.textFilmCoefficient.TextChanged += new System.EventHandler(this.ShrinkingCoreParametersSelected);
			this.texDiffusingComponent.TextChanged += new System.EventHandler(this.ShrinkingCoreParametersSelected);
			this.textMineralSize.TextChanged += new System.EventHandler(this.ShrinkingCoreParametersSelected);
			this.SetButton(this.tabPage4, this.button2, "...", 430, 70, 30);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// tabPage3: Conversion Data of the selected reaction
			// 
			this.tabPage3.Controls.Add(this.fpSpread2);
			this.tabPage3.Controls.Add(this.conversionDataUserControl1);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Text = "Conversion Data";
			this.fpSpread2.Location = new System.Drawing.Point(8, 8);
			this.fpSpread2.Name = "fpSpread2";
			this.fpSpread2.Size = new System.Drawing.Size(280, 454);
			this.fpSpread2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread2_Sheet1 });
			this.fpSpread2.EditModeOff += new System.EventHandler(this.fpSpread2_EditModeOff);
			this.fpSpread2_Sheet1.SheetName = "Conversion Data";
			this.fpSpread2_Sheet1.RowCount = 50;
			this.fpSpread2_Sheet1.ColumnCount = 2;
			this.SetColumns(this.fpSpread2_Sheet1, new string[] { "Time, hr", "Conversion" }, new float[] { 100F, 100F });
			this.SetCaption(this.tabPage3, "Time unit", 300, 12);
			this.comboBoxTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTime.Items.AddRange(new object[] { "s", "hr", "day" });
			this.comboBoxTime.Location = new System.Drawing.Point(440, 8);
			this.comboBoxTime.Name = "comboBoxTime";
			this.comboBoxTime.Size = new System.Drawing.Size(100, 21);
			this.comboBoxTime.SelectedIndex = 1;
			this.comboBoxTime.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			this.tabPage3.Controls.Add(this.comboBoxTime);
			this.SetTextBox(this.tabPage3, this.textBoxConversionID, "Reference stream ID", 300, 38, 140);
			this.conversionDataUserControl1.Location = new System.Drawing.Point(300, 70);
			this.conversionDataUserControl1.Name = "conversionDataUserControl1";
			this.conversionDataUserControl1.Size = new System.Drawing.Size(560, 392);
			this.conversionDataUserControl1.Load += new System.EventHandler(this.conversionDataUserControl1_Load);
			// 
			// tabPage9: Isotherm Data of the selected reaction
			// 
			this.tabPage9.Controls.Add(this.fpSpread7);
			this.tabPage9.Controls.Add(this.fpSpread6);
			this.tabPage9.Controls.Add(this.checkBoxIsotherm);
			this.tabPage9.Controls.Add(this.labelSelectedElement);
			this.tabPage9.Controls.Add(this.buttonSelectElement);
			this.tabPage9.Controls.Add(this.label20);
			this.tabPage9.Controls.Add(this.isothermDataUserControl);
			this.tabPage9.Name = "tabPage9";
			this.tabPage9.Text = "Isotherm Data";
			this.fpSpread7.Location = new System.Drawing.Point(8, 8);
			this.fpSpread7.Name = "fpSpread7";
			this.fpSpread7.Size = new System.Drawing.Size(280, 454);
			this.fpSpread7.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread7_Sheet1 });
			this.fpSpread7.EditModeOff += new System.EventHandler(this.fpSpread7_EditModeOff);
			this.fpSpread7_Sheet1.SheetName = "Isotherm Data";
			this.fpSpread7_Sheet1.RowCount = 50;
			this.fpSpread7_Sheet1.ColumnCount = 2;
			this.SetColumns(this.fpSpread7_Sheet1, new string[] { "Aqueous, g/L", "Organic, g/L" }, new float[] { 100F, 100F });
			this.fpSpread6.Name = "fpSpread6";
			this.fpSpread6.Visible = false;
			this.fpSpread6.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.fpSpread6_Sheet1 });
			this.fpSpread6.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpread6_CellClick);
			this.checkBoxIsotherm.AutoSize = true;
			this.checkBoxIsotherm.Location = new System.Drawing.Point(300, 10);
			this.checkBoxIsotherm.Name = "checkBoxIsotherm";
			this.checkBoxIsotherm.Text = "Chemical element";
			this.checkBoxIsotherm.CheckedChanged += new System.EventHandler(this.checkBoxIsotherm_CheckedChanged);
			this.labelSelectedElement.AutoSize = true;
			this.labelSelectedElement.Location = new System.Drawing.Point(300, 40);
			this.labelSelectedElement.Name = "labelSelectedElement";
			this.labelSelectedElement.Text = "Selected aqueous component:";
			this.textBoxIsothermElement.Location = new System.Drawing.Point(470, 37);
			this.textBoxIsothermElement.Name = "textBoxIsothermElement";
			this.textBoxIsothermElement.ReadOnly = true;
			this.textBoxIsothermElement.Size = new System.Drawing.Size(120, 20);
			this.tabPage9.Controls.Add(this.textBoxIsothermElement);
			this.SetButton(this.tabPage9, this.buttonSelectElement, "Select...", 600, 35, 75);
			this.buttonSelectElement.Click += new System.EventHandler(this.buttonSelectElementClick);
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(690, 40);
			this.label20.Name = "label20";
			this.label20.Text = "Organic against aqueous";
			this.label20.Click += new System.EventHandler(this.label20_Click);
			this.isothermDataUserControl.Location = new System.Drawing.Point(300, 70);
			this.isothermDataUserControl.Name = "isothermDataUserControl";
			this.isothermDataUserControl.Size = new System.Drawing.Size(560, 392);
			// 
			// Buttons under the tabs: the row buttons act on the grid of the selected tab.
			// 
			this.SetButton(this, this.addButton, "Add", 8, 520, 75);
			this.SetButton(this, this.removeButton, "Remove", 88, 520, 75);
			this.SetButton(this, this.UpButton, "Up", 168, 520, 75);
			this.SetButton(this, this.DownButton, "Down", 248, 520, 75);
			this.SetButton(this, this.buttonBalance, "Balance", 328, 520, 75);
			this.SetButton(this, this.advancedButton, "Advanced...", 408, 520, 85);
			this.SetButton(this, this.okButton, "OK", 655, 520, 75);
			this.SetButton(this, this.cancelButton, "Cancel", 736, 520, 75);
			this.SetButton(this, this.applyButton, "Apply", 817, 520, 75);
			foreach (System.Windows.Forms.Button button in new System.Windows.Forms.Button[] { this.addButton, this.removeButton, this.UpButton, this.DownButton, this.buttonBalance, this.advancedButton })
			{
				button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			}
			foreach (System.Windows.Forms.Button button in new System.Windows.Forms.Button[] { this.okButton, this.cancelButton, this.applyButton })
			{
				button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			}
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			this.UpButton.Click += new System.EventHandler(this.UpButton_Click);
			this.DownButton.Click += new System.EventHandler(this.DownButton_Click);
			this.buttonBalance.Click += new System.EventHandler(this.buttonBalance_Click);
			this.advancedButton.Click += new System.EventHandler(this.advancedButton_Click);
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click_1);
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click_1);
			// 
			// ReactionGridForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(900, 553);
			this.Controls.Add(this.tabControl1);
			this.MinimizeBox = false;
			this.Name = "ReactionGridForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reactions";
			this.Load += new System.EventHandler(this.ReactionGridForm_Load_1);
			((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fpSpread7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.contactStepsNumericUpDown1)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Layout helpers

		private void SetColumns(SheetView sheet, string[] labels, float[] widths)
		{
			for (int i = 0; i < labels.Length; i++)
			{
				sheet.Columns.Get(i).Label = labels[i];
				sheet.Columns.Get(i).Width = widths[i];
			}
		}

		private void SetGroup(GroupBox group, string text, int x, int y, int width, int height)
		{
			group.Location = new Point(x, y);
			group.Size = new Size(width, height);
			group.Text = text;
		}

		private void SetRadio(Control parent, RadioButton radio, string text, int y)
		{
			radio.AutoSize = true;
			radio.Location = new Point(12, y);
			radio.Text = text;
			parent.Controls.Add(radio);
		}

		private void SetCaption(Control parent, string text, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(x, y);
			label.Text = text;
			parent.Controls.Add(label);
		}

		/// <summary>
		/// A caption at (x, y) and its text box captionWidth to the right of it.
		/// </summary>
		private void SetTextBox(Control parent, TextBox textBox, string caption, int x, int y, int captionWidth)
		{
			this.SetCaption(parent, caption, x, y + 3);
			textBox.Location = new Point(x + captionWidth, y);
			textBox.Size = new Size(140, 20);
			parent.Controls.Add(textBox);
		}

		private void SetButton(Control parent, Button button, string text, int x, int y, int width)
		{
			button.Location = new Point(x, y);
			button.Size = new Size(width, 25);
			button.Text = text;
			parent.Controls.Add(button);
		}

		#endregion
	}
}
