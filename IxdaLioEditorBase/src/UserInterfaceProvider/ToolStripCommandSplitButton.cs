using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.EditorBase.CommandManager;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// Tool Strip Command Split Button class.
    /// </summary>
    [Description("Tool Strip Command Split Button class.")]
    public class ToolStripCommandSplitButton : ToolStripSplitButton, ICommandUserInterfaceComponent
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
        public ToolStripCommandSplitButton(string text, bool showText, int imageId, bool showImage)
            : base(text)
        {
            // The image index is assigned before the display style, and the style alone decides
            // whether it is drawn.
            this.ImageIndex = imageId;
            // The four flag combinations map one-to-one onto display styles; when both are false
            // the button shows neither text nor image.
            if (showText && showImage)
            {
                this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            }
            else if (showText)
            {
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
            // Only the reference is stored; the command is not invoked by this button.
            set { attachedCommand = value; }
            get { return attachedCommand; }
        }
    }
}
