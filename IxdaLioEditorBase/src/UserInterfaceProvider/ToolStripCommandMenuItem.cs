using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// Tool Strip Command Menu Item class.
    /// </summary>
    [Description("Tool Strip Command Menu Item class.")]
    public class ToolStripCommandMenuItem : ToolStripMenuItem, ICommandUserInterfaceComponent
    {
        /// <summary>
        /// The currently attached command for the given user interface component.
        /// </summary>
        [Description("The currently attached command for the given user interface component.")]
        private ICommand attachedCommand;

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public ToolStripCommandMenuItem(string text)
            : base(text)
        {
        }

        /// <summary>
        /// The currently attached command for the given user interface component.
        /// </summary>
        [Description("The currently attached command for the given user interface component.")]
        public ICommand AttachedCommand
        {
            // The command reference is held as given and may be null; this item neither runs it
            // nor reflects its state.
            set { attachedCommand = value; }
            get { return attachedCommand; }
        }
    }
}
