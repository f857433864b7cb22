namespace IxdaLio.DesktopHost
{
	/// <summary>Blank Export Options class.</summary>
	public partial class BlankExportOptions
	{
		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.Container components = null;

		/// <summary>The no options label.</summary>
		private System.Windows.Forms.Label noOptionsLabel;

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && (components != null))
				{
					components.Dispose();
					components = null;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>Required method for Designer support.</summary>
		private void InitializeComponent()
		{
			this.noOptionsLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();

			// noOptionsLabel
			this.noOptionsLabel.Location  = new System.Drawing.Point(112, 28);
			this.noOptionsLabel.Name      = "noOptionsLabel";
			this.noOptionsLabel.Size      = new System.Drawing.Size(104, 24);
			this.noOptionsLabel.TabIndex  = 0;
			this.noOptionsLabel.Text      = "No options";
			this.noOptionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Controls.Add(this.noOptionsLabel);

			// BlankExportOptions
			this.Name = "BlankExportOptions";
			this.Size = new System.Drawing.Size(328, 80);
			this.ResumeLayout(false);
		}
	}
}
