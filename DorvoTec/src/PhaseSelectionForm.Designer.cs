namespace DorvoTec
{
    partial class PhaseSelectionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhaseSelectionForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonAqueous = new System.Windows.Forms.RadioButton();
            this.radioButtonGas = new System.Windows.Forms.RadioButton();
            this.radioButtonLiquid = new System.Windows.Forms.RadioButton();
            this.radioButtonSolid = new System.Windows.Forms.RadioButton();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonAqueous);
            this.groupBox1.Controls.Add(this.radioButtonGas);
            this.groupBox1.Controls.Add(this.radioButtonLiquid);
            this.groupBox1.Controls.Add(this.radioButtonSolid);
            this.groupBox1.Location = new System.Drawing.Point(13, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(402, 175);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Choose a phase:";
            // 
            // radioButtonAqueous
            // 
            this.radioButtonAqueous.AutoSize = true;
            this.radioButtonAqueous.Location = new System.Drawing.Point(7, 143);
            this.radioButtonAqueous.Name = "radioButtonAqueous";
            this.radioButtonAqueous.Size = new System.Drawing.Size(67, 17);
            this.radioButtonAqueous.TabIndex = 3;
            this.radioButtonAqueous.Text = "Aqueous";
            this.radioButtonAqueous.UseVisualStyleBackColor = true;
            // 
            // radioButtonGas
            // 
            this.radioButtonGas.AutoSize = true;
            this.radioButtonGas.Location = new System.Drawing.Point(7, 105);
            this.radioButtonGas.Name = "radioButtonGas";
            this.radioButtonGas.Size = new System.Drawing.Size(44, 17);
            this.radioButtonGas.TabIndex = 2;
            this.radioButtonGas.Text = "Gas";
            this.radioButtonGas.UseVisualStyleBackColor = true;
            // 
            // radioButtonLiquid
            // 
            this.radioButtonLiquid.AutoSize = true;
            this.radioButtonLiquid.Location = new System.Drawing.Point(7, 67);
            this.radioButtonLiquid.Name = "radioButtonLiquid";
            this.radioButtonLiquid.Size = new System.Drawing.Size(53, 17);
            this.radioButtonLiquid.TabIndex = 1;
            this.radioButtonLiquid.Text = "Liquid";
            this.radioButtonLiquid.UseVisualStyleBackColor = true;
            // 
            // radioButtonSolid
            // 
            this.radioButtonSolid.AutoSize = true;
            this.radioButtonSolid.Checked = true;
            this.radioButtonSolid.Location = new System.Drawing.Point(7, 34);
            this.radioButtonSolid.Name = "radioButtonSolid";
            this.radioButtonSolid.Size = new System.Drawing.Size(48, 17);
            this.radioButtonSolid.TabIndex = 0;
            this.radioButtonSolid.TabStop = true;
            this.radioButtonSolid.Text = "Solid";
            this.radioButtonSolid.UseVisualStyleBackColor = true;
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(339, 226);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 1;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(258, 226);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(177, 226);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // PhaseSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 261);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PhaseSelectionForm";
            this.Text = "PhaseSelectionForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonSolid;
        private System.Windows.Forms.RadioButton radioButtonAqueous;
        private System.Windows.Forms.RadioButton radioButtonGas;
        private System.Windows.Forms.RadioButton radioButtonLiquid;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
    }
}
