using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// File Open Tool Strip Menu Item class.
    /// </summary>
    [Description("File Open Tool Strip Menu Item class.")]
    public class FileOpenToolStripMenuItem : ToolStripMenuItem, IFileOpenMenuItem
    {
        /// <summary>
        /// The path for the file open menu item.
        /// </summary>
        [Description("The path for the file open menu item.")]
        private string path;
        /// <summary>
        /// The index for the file open menu item.
        /// </summary>
        [Description("The index for the file open menu item.")]
        private int index = -1;

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public FileOpenToolStripMenuItem(string path, int index)
        {
            // The index must be stored before Path is assigned, because the Path setter builds the
            // menu text from it; reversing these lines would show -1 as the accelerator number.
            this.index = index;
            this.Path = path;
        }

        /// <summary>
        /// The enabled flag for the menu item.
        /// </summary>
        [Description("The enabled flag for the menu item.")]
        bool IFileOpenMenuItem.Enabled
        {
            set
            {
                this.Enabled = value;
            }
            get
            {
                return this.Enabled;
            }
        }

        /// <summary>
        /// The path for the file open menu item.
        /// </summary>
        [Description("The path for the file open menu item.")]
        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                if (this.Path != null)
                {
                    // A file directly under a root, such as C:\a.txt, has root and directory both
                    // C:\, so the full path is shown; deeper files such as C:\x\y\a.txt show as
                    // C:\...\a.txt.
                    if (System.IO.Path.GetPathRoot(this.Path) == System.IO.Path.GetDirectoryName(this.Path))
                    {
                        // The leading ampersand makes the index digit the menu accelerator key.
                        this.Text = "&" + index.ToString() + " " + this.Path;
                    }
                    else
                    {
                        this.Text =
                            "&" + index.ToString() + " " + System.IO.Path.GetPathRoot(this.Path) + "...\\" + System.IO.Path.GetFileName(this.Path);
                    }
                    this.Enabled = true;
                }
                else
                {
                    // A null path turns the entry into a disabled placeholder, so an empty
                    // recent-file list still shows one inert item.
                    this.Text = "- no recent files - ";
                    this.Enabled = false;
                }
            }
        }
    }
}
