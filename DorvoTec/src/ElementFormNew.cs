/*
 * The constructor hands this form to the periodic table control through NewForm, so a click in the
 * table sets ChemElement, which stores the symbol and shows it in the label. ElementState joins
 * that symbol to the suffix of the checked state button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Picks a chemical element from the periodic table and its state. The table reports the
	/// clicked element through ChemElement; callers read ElementState after OK, e.g. "Cu(aq)",
	/// the element followed by its state as components and measurements name them.
	/// </summary>
	public class ElementFormNew : System.Windows.Forms.Form
	{
		private string chemElement = "";
		private PeriodicTableUserControl periodicTableUserControl1;
		private System.Windows.Forms.Label labelElement;
		private System.Windows.Forms.GroupBox groupBoxState;
		private System.Windows.Forms.RadioButton radioButtonSolid;
		private System.Windows.Forms.RadioButton radioButtonLiquid;
		private System.Windows.Forms.RadioButton radioButtonGas;
		private System.Windows.Forms.RadioButton radioButtonAqueous;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public ElementFormNew()
		{
			InitializeComponent();
			// This must follow InitializeComponent, which creates the control; before that call
			// the field is null.
			this.periodicTableUserControl1.NewForm = this;
		}

		/// <summary>
		/// The element symbol chosen in the periodic table.
		/// </summary>
		public string ChemElement
		{
			get { return this.chemElement; }
			set
			{
				this.chemElement = value;
				this.labelElement.Text = "Element: " + value;
			}
		}

		/// <summary>
		/// The element with the chosen state, e.g. "Fe(s)".
		/// </summary>
		public string ElementState
		{
			get
			{
				// Solid is checked at start, so this default holds unless another button is
				// picked. Before any element is picked, the result is the suffix alone, e.g.
				// "(l)".
				string state = "(s)";
				if (this.radioButtonLiquid.Checked)
					state = "(l)";
				else if (this.radioButtonGas.Checked)
					state = "(g)";
				else if (this.radioButtonAqueous.Checked)
					state = "(aq)";
				return this.chemElement + state;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.periodicTableUserControl1 = new PeriodicTableUserControl();
			this.labelElement = new System.Windows.Forms.Label();
			this.groupBoxState = new System.Windows.Forms.GroupBox();
			this.radioButtonSolid = new System.Windows.Forms.RadioButton();
			this.radioButtonLiquid = new System.Windows.Forms.RadioButton();
			this.radioButtonGas = new System.Windows.Forms.RadioButton();
			this.radioButtonAqueous = new System.Windows.Forms.RadioButton();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxState.SuspendLayout();
			this.SuspendLayout();
			// 
			// periodicTableUserControl1
			// 
			this.periodicTableUserControl1.Location = new System.Drawing.Point(8, 8);
			this.periodicTableUserControl1.Name = "periodicTableUserControl1";
			this.periodicTableUserControl1.Size = new System.Drawing.Size(660, 345);
			// 
			// labelElement
			// 
			this.labelElement.AutoSize = true;
			this.labelElement.Location = new System.Drawing.Point(12, 376);
			this.labelElement.Name = "labelElement";
			this.labelElement.Text = "Element:";
			// 
			// groupBoxState
			// 
			this.groupBoxState.Controls.Add(this.radioButtonSolid);
			this.groupBoxState.Controls.Add(this.radioButtonLiquid);
			this.groupBoxState.Controls.Add(this.radioButtonGas);
			this.groupBoxState.Controls.Add(this.radioButtonAqueous);
			this.groupBoxState.Location = new System.Drawing.Point(150, 360);
			this.groupBoxState.Name = "groupBoxState";
			this.groupBoxState.Size = new System.Drawing.Size(340, 46);
			this.groupBoxState.TabStop = false;
			this.groupBoxState.Text = "State";
			this.radioButtonSolid.Checked = true;
			this.radioButtonSolid.Location = new System.Drawing.Point(10, 16);
			this.radioButtonSolid.Name = "radioButtonSolid";
			this.radioButtonSolid.Size = new System.Drawing.Size(75, 20);
			this.radioButtonSolid.Text = "Solid";
			this.radioButtonLiquid.Location = new System.Drawing.Point(90, 16);
			this.radioButtonLiquid.Name = "radioButtonLiquid";
			this.radioButtonLiquid.Size = new System.Drawing.Size(75, 20);
			this.radioButtonLiquid.Text = "Liquid";
			this.radioButtonGas.Location = new System.Drawing.Point(170, 16);
			this.radioButtonGas.Name = "radioButtonGas";
			this.radioButtonGas.Size = new System.Drawing.Size(75, 20);
			this.radioButtonGas.Text = "Gas";
			this.radioButtonAqueous.Location = new System.Drawing.Point(250, 16);
			this.radioButtonAqueous.Name = "radioButtonAqueous";
			this.radioButtonAqueous.Size = new System.Drawing.Size(75, 20);
			this.radioButtonAqueous.Text = "Aqueous";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(512, 372);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 25);
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(593, 372);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 25);
			this.buttonCancel.Text = "Cancel";
			// 
			// ElementFormNew
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(676, 414);
			this.Controls.Add(this.periodicTableUserControl1);
			this.Controls.Add(this.labelElement);
			this.Controls.Add(this.groupBoxState);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ElementFormNew";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Element";
			this.groupBoxState.ResumeLayout(false);
			this.groupBoxState.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
