using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// Tool Strip Command Drop Down Button class.
    /// </summary>
    [Description("Tool Strip Command Drop Down Button class.")]
    public class ToolStripCommandDropDownButton : ToolStripDropDownButton, ICommandUserInterfaceComponent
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
        public ToolStripCommandDropDownButton(string text, bool showText, int imageId, bool showImage)
            : base(text)
        {
            // ImageIndex only selects an image when the owning strip supplies an image list.
            this.ImageIndex = imageId;
            // Both flags pick ImageAndText; clearing both gives None, which shows neither text nor
            // image even though both are set.
            if (showText && showImage)
            {
                this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            }
            else if (showText)
            {
                // With showImage false the image index is still stored but not drawn.
                this.DisplayStyle = ToolStripItemDisplayStyle.Text;
            }
            else if (showImage)
            {
                this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }
            else
            {
                this.DisplayStyle = ToolStripItemDisplayStyle.None;
            }
        }

        /// <summary>
        /// The currently attached command for the given user interface component.
        /// </summary>
        [Description("The currently attached command for the given user interface component.")]
        public ICommand AttachedCommand
        {
            set
            {
                // Setting the command does not change text, image or enabled state; that is left
                // to whoever assigns it.
                attachedCommand = value;
            }
            get
            {
                return attachedCommand;
            }
        }
    }
}
