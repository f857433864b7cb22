/*
 * Windows Forms window titled Change Custom Properties, 292 by 183 client pixels, with its icon
 * loaded from resources and its components container released on Dispose.
 */
namespace DorvoTec
{
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for CustomPropertiesForm.
	/// </summary>
	public class CustomPropertiesForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		public CustomPropertiesForm()
		{
			InitializeComponent();
		}



		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}



		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPropertiesForm));
			this.SuspendLayout();
			// 
			// CustomPropertiesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 183);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CustomPropertiesForm";
			this.Text = "Change Custom Properties";
			this.ResumeLayout(false);

		}
	}
}
