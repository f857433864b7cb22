/*
 * Loads a UnitDesigner's three PID constants into text boxes and writes them back from
 * ApplyParameters once every box parses. The constructor casts the element, builds the controls
 * and then loads them, in that order, because loading writes to the boxes that InitializeComponent
 * creates.
 */
using System;

namespace DorvoTec
{
	/// <summary>
	/// Edits the PID constants of a UnitDesigner: gain, integral time and derivative time. OK
	/// writes them when all three are numbers. For any other element nothing is loaded or written.
	/// </summary>
	public class ControllerParametersForm : ParameterForm
	{
		private UnitDesigner unitDesigner;
		private System.Windows.Forms.Panel panelFields;
		private System.Windows.Forms.TextBox gainBox;
		private System.Windows.Forms.TextBox integralTimeBox;
		private System.Windows.Forms.TextBox derivativeTimeBox;

		public ControllerParametersForm(object element)
		{
			// The as cast gives null for any element that is not a UnitDesigner, and both
			// LoadParameters and ApplyParameters test for that null.
			this.unitDesigner = element as UnitDesigner;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.panelFields = new System.Windows.Forms.Panel();
			this.gainBox = new System.Windows.Forms.TextBox();
			this.integralTimeBox = new System.Windows.Forms.TextBox();
			this.derivativeTimeBox = new System.Windows.Forms.TextBox();
			this.gainBox.Name = "gainBox";
			this.integralTimeBox.Name = "integralTimeBox";
			this.derivativeTimeBox.Name = "derivativeTimeBox";
			AddField(this.panelFields, "Controller gain:", this.gainBox);
			AddField(this.panelFields, "Integral time constant:", this.integralTimeBox);
			AddField(this.panelFields, "Derivative time constant:", this.derivativeTimeBox);
			this.InitializeParameters("PID Controller Parameters", "PID constants:", this.panelFields, 360, 81);
		}

		public void LoadParameters()
		{
			if (this.unitDesigner == null)
			{
				return;
			}
			this.gainBox.Text = this.unitDesigner.PIDControllerGainConstant.ToString();
			this.integralTimeBox.Text = this.unitDesigner.PIDIntegralTimeConstant.ToString();
			this.derivativeTimeBox.Text = this.unitDesigner.PIDDerivativeTimeConstant.ToString();
		}

		public override string ApplyParameters()
		{
			if (this.unitDesigner == null)
			{
				// A null message is the same result as a successful apply, so a form built for
				// another element reports no error.
				return null;
			}
			// These start at zero because the ?? chain below may stop before a later ReadNumber
			// call assigns its out value.
			double gain = 0, integralTime = 0, derivativeTime = 0;
			// The ?? operator stops at the first non-null message, so only the first bad box is
			// reported; a bad gain means the other two boxes are never read.
			string message = ReadNumber(this.gainBox.Text, "The controller gain", out gain)
				?? ReadNumber(this.integralTimeBox.Text, "The integral time constant", out integralTime)
				?? ReadNumber(this.derivativeTimeBox.Text, "The derivative time constant", out derivativeTime);
			if (message != null)
			{
				return message;
			}
			// Nothing is assigned until all three values have parsed, so a failed apply leaves
			// every constant unchanged.
			this.unitDesigner.PIDControllerGainConstant = gain;
			this.unitDesigner.PIDIntegralTimeConstant = integralTime;
			this.unitDesigner.PIDDerivativeTimeConstant = derivativeTime;
			return null;
		}
	}
}
