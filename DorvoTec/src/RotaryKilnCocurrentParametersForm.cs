/*
 * Shows a kiln's length in one text field when the dialog is built, and ApplyParameters parses the
 * text and writes it back to the kiln.
 */
using System;

namespace DorvoTec
{
	/// <summary>
	/// Edits the length of a cocurrent rotary kiln (the length its profiles are drawn along). OK
	/// writes it when it is a number.
	/// </summary>
	public class RotaryKilnCocurrentParametersForm : ParameterForm
	{
		private RotaryKilnCocurrent kiln;
		private System.Windows.Forms.Panel panelFields;
		private System.Windows.Forms.TextBox kilnLengthBox;

		public RotaryKilnCocurrentParametersForm(object element)
		{
			// When element is not a RotaryKilnCocurrent, kiln is null, so the field stays empty
			// and ApplyParameters returns null without writing.
			this.kiln = element as RotaryKilnCocurrent;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.panelFields = new System.Windows.Forms.Panel();
			this.kilnLengthBox = new System.Windows.Forms.TextBox();
			this.kilnLengthBox.Name = "kilnLengthBox";
			AddField(this.panelFields, "Kiln length:", this.kilnLengthBox);
			this.InitializeParameters("Rotary Kiln Parameters", "Kiln parameters:", this.panelFields, 360, 27);
		}

		public void LoadParameters()
		{
			if (this.kiln != null)
			{
				this.kilnLengthBox.Text = this.kiln.KilnLength.ToString();
			}
		}

		public override string ApplyParameters()
		{
			if (this.kiln == null)
			{
				return null;
			}
			double length;
			string message = ReadNumber(this.kilnLengthBox.Text, "The kiln length", out length);
			// A non-null message leaves the old length in place and is returned to the caller.
			if (message == null)
			{
				this.kiln.KilnLength = length;
			}
			return message;
		}
	}
}
