/*
 * Edits a RampController's cycle period, control type, value unit and ramp points in a dialog,
 * with a grid holding the time/value pairs and a graph control drawing them. The constructor loads
 * the controller into the controls with DisplayData and hands its Data to the graph. GetData
 * writes the controls back into the same controller object and rebuilds Data, and each call is
 * followed by a graph refresh. Apply, the end of a grid edit, and changes in the text or combo
 * boxes switch the Apply and OK buttons so that OK is enabled only right after an Apply.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Dialog that edits a RampController in place. OK is enabled only after Apply, and any later
	/// edit disables it again until Apply is pressed.
	/// </summary>
	public class ControllerRampParametersForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set in the constructor to the designer's graph control, and every graph refresh goes
		/// through it.
		/// </summary>
		private RampControllerUserControl rampGraph1;
		private RampController rampController;
		private System.ComponentModel.IContainer components;
		private string cyclePeriod = "8" ;
		private string timeUnit = "hr";
		private string controlType = "Flow";
		private string valueUnit = "t/hr";
		private DorvoTec.RampControllerUserControl rampControllerUserControl1;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox cyclePeriodText;
		private System.Windows.Forms.ComboBox timeUnitBox;
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private System.Windows.Forms.ComboBox valueUnitBox;
		private System.Windows.Forms.ComboBox controlTypeBox;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet2;

		/// <summary>
		/// If element is not a RampController, nothing is loaded and the controls keep their
		/// designer defaults.
		/// </summary>
		public ControllerRampParametersForm(object element)
		{
			InitializeComponent();

			// This is attached after InitializeComponent, once the grid exists.
			fpSpread1.EditModeOff += new System.EventHandler(this.fpSpread1_EditModeOff);

			this.rampGraph1 = this.rampControllerUserControl1;

			if(element is RampController)
			{
				this.rampController = (RampController)element;
				DisplayData();
				// The graph receives the controller's own Data list, so it draws the points that
				// were just loaded into the grid.
				this.rampGraph1.ActionPerformed(this.rampController.Data);
			}
			// OK starts disabled, so the first edits must go through Apply before the dialog can
			// close with OK.
			this.buttonOK.Enabled = false;
			this.buttonApply.Enabled = true;
		}

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			if(this.rampController != null)
			{
				// GetData may return early on non-numeric text and leave Data unchanged, but the
				// button switch below still runs.
				GetData() ;
				this.rampGraph1.ActionPerformed(this.rampController.Data);
			}
			this.buttonApply.Enabled = false;
			this.buttonOK.Enabled = true;
		}

		private void fpSpread1_EditModeOff(object sender, System.EventArgs e)
		{
			// The data is re-read and the graph redrawn only when editing ends in column index 2.
			// Edits in other columns only reset the button state.
			if(this.rampController != null && fpSpread1.ActiveSheet.ActiveColumn.Index == 2)
			{
				// Layout is suspended while Data is rebuilt and the graph is redrawn, then
				// resumed.
				this.SuspendLayout();
				GetData();
				this.rampGraph1.ActionPerformed(this.rampController.Data);
				this.ResumeLayout();
			}
			this.buttonApply.Enabled = true ;
			this.buttonOK.Enabled =  false;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Close does not restore anything, so values already written by Apply or by a column-2
			// edit stay in rampController.
			Close();
		}

		/// <summary>
		/// This handler is shared by the cycle-period text box and all three combo boxes. Any
		/// change requires Apply again.
		/// </summary>
		private void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			this.buttonApply.Enabled = true ;
			this.buttonOK.Enabled =  false;
		}

		private void fpSpread1_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
		}	

		/// <summary>
		/// Copies the dialog fields into rampController and rebuilds its point list. Control-type
		/// text other than the three names leaves RampControlType unchanged.
		/// </summary>
		private void GetData()
		{
			this.rampController.CyclePeriod.Time =  cyclePeriodText.Text;
			this.rampController.CyclePeriod.Unit = timeUnitBox.Text;
			// The comparisons are exact and case-sensitive, so "flow" matches none of the three
			// branches.
			if(controlTypeBox.Text == "Temperature")
			{
				this.rampController.RampControlType = eRampControlType.Temperature;
			}
			else if(controlTypeBox.Text == "Flow")
			{
				this.rampController.RampControlType = eRampControlType.Flow;
			}
			else if(controlTypeBox.Text == "VolFlow")
			{
				this.rampController.RampControlType = eRampControlType.VolFlow;
			}

			this.rampController.ValueUnit =  valueUnitBox.Text;
			// The variable name comes from the enum name, so this must run after RampControlType
			// is assigned above.
			this.rampController.ControlVariable.Variable = 
				this.rampController.RampControlType.ToString();

			// Every cell from row 0, column 0 to the last row and column gets a number cell type
			// with 4 decimal places before the rows are read.
			NumberCellType temperature = new NumberCellType();
			temperature.DecimalPlaces = 4  ;
			this.fpSpread1_Sheet2 .Cells[0,0,fpSpread1_Sheet2.RowCount-1,fpSpread1_Sheet2.ColumnCount-1].CellType = temperature;   
			double value = 0;
			string timeText = "";
			string valueText = "";
			System.Collections.Generic.List<DataXY> points = new System.Collections.Generic.List<DataXY>();
			// The old points are discarded only after all rows are read. At most 50 rows are read,
			// and reading stops at the first row with either cell blank, so rows after a gap are dropped.
			for(int i =0; i< 50; i++)
			{
				timeText = this.fpSpread1_Sheet2 .Cells[i,0].Text ;
				valueText = this.fpSpread1_Sheet2 .Cells[i,1].Text ;
				if( timeText == string.Empty || valueText == "")
					break;

				// double.TryParse uses the current culture. On non-numeric text Data keeps its
				// old points.
				double  time;
				if(!double.TryParse(timeText, out time) || !double.TryParse(valueText, out value))
				{
					MessageBox.Show(this, "Ramp time and value must be numeric.");
					return;
				}
				DataXY xy = new DataXY(time, value);
				xy.DataName = "Ramp";
				points.Add(xy);
			}
			// Data is cleared and refilled rather than replaced, so the controller keeps the same
			// list object.
			this.rampController.Data.Clear();
			foreach(DataXY point in points)
			{
				this.rampController.Data.Add(point);
			}
		}

		/// <summary>
		/// Points are written from row 0 in list order with the current culture, which matches the
		/// parsing in GetData.
		/// </summary>
		private void DisplayData()
		{
			cyclePeriodText.Text = this.rampController.CyclePeriod.Time ;
			timeUnitBox.Text = this.rampController.CyclePeriod.Unit;

			controlTypeBox.Text = this.rampController.RampControlType.ToString();
			valueUnitBox.Text = this.rampController.ValueUnit;

			// count is the grid row for each point. A controller with more than 50 points shows
			// all of them here, but the next GetData keeps only the first 50.
			int count = 0;
			foreach(DataXY xy in this.rampController.Data)
			{
				fpSpread1_Sheet2.Cells[count,0].Text = xy.X.ToString();
				fpSpread1_Sheet2.Cells[count,1].Text = xy.Y.ToString();
				count ++;
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are disposed only on an explicit Dispose, not when finalizing.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControllerRampParametersForm));
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rampControllerUserControl1 = new DorvoTec.RampControllerUserControl();
            this.valueUnitBox = new System.Windows.Forms.ComboBox();
            this.controlTypeBox = new System.Windows.Forms.ComboBox();
            this.fpSpread1 = new FarPoint.Win.Spread.FpSpread(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("groupBox1.Controls"));
            this.fpSpread1_Sheet2 = this.fpSpread1.GetSheet(0);
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cyclePeriodText = new System.Windows.Forms.TextBox();
            this.timeUnitBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApply.Location = new System.Drawing.Point(613, 367);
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
            this.buttonCancel.Location = new System.Drawing.Point(532, 367);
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
            this.buttonOK.Location = new System.Drawing.Point(451, 367);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rampControllerUserControl1);
            this.groupBox1.Controls.Add(this.valueUnitBox);
            this.groupBox1.Controls.Add(this.controlTypeBox);
            this.groupBox1.Controls.Add(this.fpSpread1);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cyclePeriodText);
            this.groupBox1.Controls.Add(this.timeUnitBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(10, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(678, 349);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ramp";
            // 
            // rampControllerUserControl1
            // 
            this.rampControllerUserControl1.BackgroundDrawEnable = true;
            this.rampControllerUserControl1.Data = null;
            this.rampControllerUserControl1.DoubleBufferEnable = true;
            this.rampControllerUserControl1.Location = new System.Drawing.Point(247, 87);
            this.rampControllerUserControl1.Name = "rampControllerUserControl1";
            this.rampControllerUserControl1.PreferredSize = new System.Drawing.Size(425, 256);
            this.rampControllerUserControl1.PreRenderingMode = 2;
            this.rampControllerUserControl1.RenderingMode = 0;
            this.rampControllerUserControl1.ResizeMode = 1;
            this.rampControllerUserControl1.Size = new System.Drawing.Size(425, 256);
            this.rampControllerUserControl1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            this.rampControllerUserControl1.TabIndex = 22;
            this.rampControllerUserControl1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.rampControllerUserControl1.ZOrderSortEnable = true;
            // 
            // valueUnitBox
            // 
            this.valueUnitBox.FormattingEnabled = true;
            this.valueUnitBox.Items.AddRange(new object[] {
            "Celcius"});
            this.valueUnitBox.Location = new System.Drawing.Point(329, 46);
            this.valueUnitBox.Name = "valueUnitBox";
            this.valueUnitBox.Size = new System.Drawing.Size(121, 21);
            this.valueUnitBox.TabIndex = 21;
            this.valueUnitBox.Text = "Celcius";
            this.valueUnitBox.SelectedValueChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // controlTypeBox
            // 
            this.controlTypeBox.FormattingEnabled = true;
            this.controlTypeBox.Items.AddRange(new object[] {
            "Temperature"});
            this.controlTypeBox.Location = new System.Drawing.Point(329, 19);
            this.controlTypeBox.Name = "controlTypeBox";
            this.controlTypeBox.Size = new System.Drawing.Size(121, 21);
            this.controlTypeBox.TabIndex = 20;
            this.controlTypeBox.Text = "Temperature";
            this.controlTypeBox.SelectedValueChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // fpSpread1
            // 
            this.fpSpread1.AccessibleDescription = "fpSpread1, Sheet1, Row 0, Column 0";
            this.fpSpread1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.fpSpread1.Location = new System.Drawing.Point(19, 87);
            this.fpSpread1.Name = "fpSpread1";
            this.fpSpread1.Size = new System.Drawing.Size(199, 256);
            this.fpSpread1.TabIndex = 19;
            this.fpSpread1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpread1_CellClick);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(235, 46);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Value Unit:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(235, 21);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Ramp variable:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "TIme Unit:";
            // 
            // cyclePeriodText
            // 
            this.cyclePeriodText.Location = new System.Drawing.Point(130, 18);
            this.cyclePeriodText.Name = "cyclePeriodText";
            this.cyclePeriodText.Size = new System.Drawing.Size(88, 22);
            this.cyclePeriodText.TabIndex = 13;
            this.cyclePeriodText.Text = "8";
            this.cyclePeriodText.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // timeUnitBox
            // 
            this.timeUnitBox.FormattingEnabled = true;
            this.timeUnitBox.Items.AddRange(new object[] {
            "s",
            "hr",
            "day"});
            this.timeUnitBox.Location = new System.Drawing.Point(130, 46);
            this.timeUnitBox.Name = "timeUnitBox";
            this.timeUnitBox.Size = new System.Drawing.Size(88, 21);
            this.timeUnitBox.TabIndex = 12;
            this.timeUnitBox.Text = "hr";
            this.timeUnitBox.SelectedValueChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Cycle Period:";
            // 
            // ControllerRampParametersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 402);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ControllerRampParametersForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ramp Control Parameters";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

	}
}
