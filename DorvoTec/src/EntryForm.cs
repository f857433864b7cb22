using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// The layout the small editor dialogs share: a caption, one entry control under it, and OK
	/// and Cancel at the bottom right. OK and Cancel close the dialog with their DialogResult.
	/// </summary>
	public class EntryForm : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.Label labelCaption;
		protected System.Windows.Forms.Button buttonOK;
		protected System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Lays the dialog out around entry, which is given the full width and entryHeight.
		/// </summary>
		protected void InitializeEntry(string title, string caption, Control entry, int width, int entryHeight)
		{
			this.labelCaption = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();

			this.labelCaption.AutoSize = true;
			this.labelCaption.Location = new Point(12, 12);
			this.labelCaption.Text = caption;

			entry.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			entry.Location = new Point(12, 32);
			entry.Size = new Size(width - 24, entryHeight);
			entry.TabIndex = 0;

			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(width - 168, entryHeight + 46);
			this.buttonOK.Size = new Size(75, 25);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";

			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(width - 87, entryHeight + 46);
			this.buttonCancel.Size = new Size(75, 25);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(width, entryHeight + 83);
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(entry);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = title;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
