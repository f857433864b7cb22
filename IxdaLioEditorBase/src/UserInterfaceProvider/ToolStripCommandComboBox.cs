using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// Tool Strip Command Combo Box class.
    /// </summary>
    [Description("Tool Strip Command Combo Box class.")]
    public class ToolStripCommandComboBox : ToolStripComboBox, ICommandUserInterfaceComponent
    {
        /// <summary>
        /// The currently attached command for the given user interface component.
        /// </summary>
        [Description("The currently attached command for the given user interface component.")]
        private ICommand attachedCommand;

        /// <summary>
        /// Constructor
        /// </summary>
        [Description("Constructor")]
        public ToolStripCommandComboBox(int comboWidth)
            : base()
        {
            // The width is fixed once at construction and is not tied to the attached command.
            this.Width = comboWidth;
        }

        /// <summary>
        /// The currently attached command for the given user interface component.
        /// </summary>
        [Description("The currently attached command for the given user interface component.")]
        public ICommand AttachedCommand
        {
            // The attached command is only stored here; nothing in this class runs it or updates
            // the box from it.
            set { attachedCommand = value; }
            get { return attachedCommand; }
        }
    }
}
