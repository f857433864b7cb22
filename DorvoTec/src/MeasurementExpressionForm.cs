using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Edits the expression of a measurement or user variable, e.g. "measurement = ...". The
	/// caller reads Expression back after OK.
	/// </summary>
	public class MeasurementExpressionForm : EntryForm
	{
		private System.Windows.Forms.TextBox textBoxExpression;

		public MeasurementExpressionForm()
		{
			this.textBoxExpression = new System.Windows.Forms.TextBox();
			this.textBoxExpression.Multiline = true;
			this.textBoxExpression.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.InitializeEntry("Measurement Expression", "Expression:", this.textBoxExpression, 484, 120);
			// Enter starts a new line in the expression, so OK is only a click.
			this.AcceptButton = null;
		}

		public string Expression
		{
			get { return this.textBoxExpression.Text; }
			set { this.textBoxExpression.Text = value; }
		}
	}
}
