using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Element Point Cursor Helper class: the cursors shown while elements are dragged.
    /// </summary>
    [Description("Element Point Cursor Helper class: the cursors shown while elements are dragged.")]
    public static class ElementPointCursorHelper
    {
        /// <summary>
        /// The cursor while elements are moved.
        /// </summary>
        [Description("The cursor while elements are moved.")]
        public static Cursor Move
        {
            get { return System.Windows.Forms.Cursors.SizeAll; }
        }

        /// <summary>
        /// The cursor while copies of elements are dragged (Ctrl held); the system cursors have
        /// no copy variant of the move cursor, so it is the move cursor too.
        /// </summary>
        [Description("The cursor while copies of elements are dragged.")]
        public static Cursor MoveCopy
        {
            get { return System.Windows.Forms.Cursors.SizeAll; }
        }
    }
}
