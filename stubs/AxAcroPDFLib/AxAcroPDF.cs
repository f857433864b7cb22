// Stand-in for Adobe Acrobat's ActiveX PDF control (AxAcroPDFLib.AxAcroPDF): the control and its
// COM server cannot be had here. This plain panel keeps the loaded file's name and shows it.
namespace AxAcroPDFLib
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// A panel in place of the PDF viewer: LoadFile shows the file's name in a label; the toolbar
    /// and page settings change nothing.
    /// </summary>
    public class AxAcroPDF : Panel, ISupportInitialize
    {
        private readonly Label fileLabel = new Label();

        public AxAcroPDF()
        {
            this.fileLabel.Dock = DockStyle.Fill;
            this.fileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Controls.Add(this.fileLabel);
        }

        /// <summary>
        /// The control's saved state from the form's resources; kept only.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public bool LoadFile(string fileName)
        {
            this.fileLabel.Text = fileName;
            return true;
        }

        public void setShowToolbar(bool on)
        {
        }

        public void setCurrentPage(int n)
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
