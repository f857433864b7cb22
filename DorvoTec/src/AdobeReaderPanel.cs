/*
 * Shows a PDF in the Acrobat ActiveX viewer, docked inside a panel that fills the control. The
 * constructor builds both by hand and restores the viewer's saved OcxState from this class's
 * resources. LoadFile opens a document and resets the view, while Exit clears the viewer field,
 * which LoadFile then fetches back from the panel by name.
 */
using AxAcroPDFLib;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DorvoTec
{
    public class AdobeReaderPanel : UserControl
    {
        private bool fileLoaded = false;
        private System.ComponentModel.IContainer components;
        private Panel panelAdobe;
        private AxAcroPDF axAcroPDF1;

        public AdobeReaderPanel()
        {
            this.InitializeComponent();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(AdobeReaderPanel));
            this.panelAdobe = new Panel();
            this.axAcroPDF1 = new AxAcroPDF();
            // Layout stays suspended and the viewer stays in initialization until all properties
            // are set, so sizing is applied once at the resume calls below.
            this.panelAdobe.SuspendLayout();
            this.axAcroPDF1.BeginInit();
            base.SuspendLayout();
            this.panelAdobe.Controls.Add(this.axAcroPDF1);
            this.panelAdobe.Dock = DockStyle.Fill;
            this.panelAdobe.Location = new System.Drawing.Point(0, 0);
            this.panelAdobe.Name = "panelAdobe";
            // 0x113 is 275, so everything starts at 383 by 275 pixels until docking fills the
            // parent.
            this.panelAdobe.Size = new System.Drawing.Size(383, 0x113);
            this.panelAdobe.TabIndex = 0;
            this.axAcroPDF1.Dock = DockStyle.Fill;
            this.axAcroPDF1.Enabled = true;
            this.axAcroPDF1.Location = new System.Drawing.Point(0, 0);
            // LoadFile looks the viewer up by this name after Exit, so the two must match.
            this.axAcroPDF1.Name = "axAcroPDF1";
            this.axAcroPDF1.OcxState = (AxHost.State)manager.GetObject("axAcroPDF1.OcxState");
            this.axAcroPDF1.Size = new System.Drawing.Size(383, 0x113);
            this.axAcroPDF1.TabIndex = 0;
            // Focus leaving the viewer runs Exit, which nulls the field; LoadFile then takes the
            // control back from panelAdobe.
            this.axAcroPDF1.Leave += new EventHandler(this.axAcroPDF1_Leave);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.panelAdobe);
            base.Name = "AdobeReaderPanel";
            base.Size = new System.Drawing.Size(383, 0x113);
            this.panelAdobe.ResumeLayout(false);
            this.axAcroPDF1.EndInit();
            base.ResumeLayout(false);
        }

        public void LoadFile(string fileName)
        {
            if (this.axAcroPDF1 == null)
            {
                this.axAcroPDF1 = (AxAcroPDF)this.panelAdobe.Controls["axAcroPDF1"];
            }
            // fileLoaded is never reset here, so only the first call's fileName is opened; later
            // calls only re-show that document.
            if (!this.fileLoaded)
            {
                this.axAcroPDF1.LoadFile(fileName);
                this.fileLoaded = true;
            }
            this.axAcroPDF1.setShowToolbar(false);
            this.axAcroPDF1.setCurrentPage(0);
            this.axAcroPDF1.Show();
            this.axAcroPDF1.Invalidate();
        }

        public void Exit()
        {
            try
            {
                // Only the reference is dropped; the viewer stays in the panel, undisposed, for
                // LoadFile to recover.
                this.axAcroPDF1 = null;
            }
            catch (Exception)
            {
            }
        }

        private void axAcroPDF1_Leave(object sender, EventArgs e)
        {
            this.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The base disposal also disposes the panel and viewer added to Controls.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
