/*
 * Builds a panel of four text boxes and three method radios, then hands it to the base
 * InitializeParameters. ApplyParameters checks the step count, then copies the fields and the
 * checked radio's text onto the column, returning an error message or null.
 */
using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Edits a gas absorption column: number of steps, liquid holdup, column diameter and height,
	/// and the calculation method. The editor fills the boxes and the method radio before showing
	/// the dialog; OK writes them back when the number of steps is a whole number. With no method
	/// checked the column keeps its method.
	/// </summary>
	public class GasAbsorptionColumnParameterForm : ParameterForm
	{
		private GasAbsorptionColumn column;
		private System.Windows.Forms.Panel panelFields;
		public System.Windows.Forms.TextBox numberStepsBox;
		public System.Windows.Forms.TextBox liquidHoldupBox;
		public System.Windows.Forms.TextBox diameterBox;
		public System.Windows.Forms.TextBox heightBox;
		public System.Windows.Forms.RadioButton methodOfLinesRadio;
		public System.Windows.Forms.RadioButton laxWendellRadio;
		public System.Windows.Forms.RadioButton overallBalanceRadio;

		public GasAbsorptionColumnParameterForm(object element)
		{
			// Any element that is not a GasAbsorptionColumn leaves this null, so ApplyParameters
			// writes nothing and reports no error.
			this.column = element as GasAbsorptionColumn;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.panelFields = new System.Windows.Forms.Panel();
			this.numberStepsBox = new System.Windows.Forms.TextBox();
			this.liquidHoldupBox = new System.Windows.Forms.TextBox();
			this.diameterBox = new System.Windows.Forms.TextBox();
			this.heightBox = new System.Windows.Forms.TextBox();
			this.methodOfLinesRadio = new System.Windows.Forms.RadioButton();
			this.laxWendellRadio = new System.Windows.Forms.RadioButton();
			this.overallBalanceRadio = new System.Windows.Forms.RadioButton();
			this.numberStepsBox.Name = "numberStepsBox";
			this.liquidHoldupBox.Name = "liquidHoldupBox";
			this.diameterBox.Name = "diameterBox";
			this.heightBox.Name = "heightBox";
			this.methodOfLinesRadio.Text = "Method Of Lines";
			this.laxWendellRadio.Text = "Lax-Wendell";
			this.overallBalanceRadio.Text = "Overall Balance";
			AddField(this.panelFields, "Number of steps:", this.numberStepsBox);
			AddField(this.panelFields, "Liquid holdup:", this.liquidHoldupBox);
			AddField(this.panelFields, "Column diameter:", this.diameterBox);
			AddField(this.panelFields, "Column height:", this.heightBox);
			AddField(this.panelFields, "Calculation method:", this.methodOfLinesRadio);
			AddField(this.panelFields, "", this.laxWendellRadio);
			AddField(this.panelFields, "", this.overallBalanceRadio);
			this.InitializeParameters("Gas Absorption Column Parameters", "Column parameters:", this.panelFields, 360, 7 * 27);
		}

		/// <summary>
		/// Returns null on success, otherwise a message; the column is untouched until the step
		/// count parses.
		/// </summary>
		public override string ApplyParameters()
		{
			if (this.column == null)
			{
				return null;
			}
			int numberOfSteps;
			// "12" passes, but "12.5" or an empty box fails and returns the message.
			if (!int.TryParse(this.numberStepsBox.Text, out numberOfSteps))
			{
				return "The number of steps must be a whole number: \"" + this.numberStepsBox.Text + "\".";
			}
			this.column.NumberOfSteps = numberOfSteps;
			// These texts are stored as typed, without any numeric check.
			this.column.LiquidHoldup = this.liquidHoldupBox.Text;
			this.column.ColumnDiameter.Length = this.diameterBox.Text;
			this.column.ColumnHeight.Length = this.heightBox.Text;
			// The radio's label is stored as the method name, so changing a label changes the
			// saved value.
			if (this.methodOfLinesRadio.Checked)
			{
				this.column.CalculationMethod = this.methodOfLinesRadio.Text;
			}
			else if (this.laxWendellRadio.Checked)
			{
				this.column.CalculationMethod = this.laxWendellRadio.Text;
			}
			else if (this.overallBalanceRadio.Checked)
			{
				this.column.CalculationMethod = this.overallBalanceRadio.Text;
			}
			return null;
		}
	}
}
