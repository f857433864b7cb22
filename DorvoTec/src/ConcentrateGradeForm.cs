using System;

namespace DorvoTec
{
	/// <summary>
	/// Edits the mass pull (the percentage of the feed reporting to the concentrate) of a
	/// flotation cell, spiral concentrator or magnetic separator run on its mass pull and
	/// concentrate grade model, and for a flotation cell the concentrate grade kept in its
	/// flotation rates. OK writes them to the unit; it rejects a mass pull that is not a number.
	/// </summary>
	public class ConcentrateGradeForm : ParameterForm
	{
		private ValueAndPercentage massPull;
		private FlotationRatesList flotationRates;
		private System.Windows.Forms.Panel panelFields;
		private System.Windows.Forms.TextBox massPullBox;
		private System.Windows.Forms.TextBox gradeBox;

		public ConcentrateGradeForm(object element)
		{
			if (element is IFlotationCell)
			{
				this.massPull = ((IFlotationCell)element).MassPull;
				this.flotationRates = ((IFlotationCell)element).FlotationRates;
			}
			else if (element is ISpiralConcentrator)
			{
				this.massPull = ((ISpiralConcentrator)element).MassPull;
			}
			else if (element is IMagneticSeparator)
			{
				this.massPull = ((IMagneticSeparator)element).MassPull;
			}
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.panelFields = new System.Windows.Forms.Panel();
			this.massPullBox = new System.Windows.Forms.TextBox();
			this.gradeBox = new System.Windows.Forms.TextBox();
			this.massPullBox.Name = "massPullBox";
			this.gradeBox.Name = "gradeBox";
			AddField(this.panelFields, "Mass pull (%):", this.massPullBox);
			AddField(this.panelFields, "Concentrate grade:", this.gradeBox);
			this.InitializeParameters("Concentrate Grade", "Mass pull to the concentrate and concentrate grade:", this.panelFields, 360, 54);
		}

		public void LoadParameters()
		{
			if (this.massPull != null)
			{
				this.massPullBox.Text = this.massPull.Percentage;
			}
			// Only a flotation cell keeps a concentrate grade.
			this.gradeBox.Enabled = this.flotationRates != null;
			if (this.flotationRates != null)
			{
				this.gradeBox.Text = this.flotationRates.Grade;
			}
		}

		public override string ApplyParameters()
		{
			if (this.massPull != null)
			{
				double percentage;
				string message = ReadNumber(this.massPullBox.Text, "The mass pull", out percentage);
				if (message != null)
				{
					return message;
				}
				this.massPull.Percentage = this.massPullBox.Text;
			}
			if (this.flotationRates != null)
			{
				this.flotationRates.Grade = this.gradeBox.Text;
			}
			return null;
		}
	}
}
