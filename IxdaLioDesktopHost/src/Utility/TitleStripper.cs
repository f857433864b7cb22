using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.Utility
{
    /// <summary>
    /// Title Stripper class: the application name of a window title, for message box captions.
    /// </summary>
    [Description("Title Stripper class: the application name of a window title, for message box captions.")]
    public static class TitleStripper
    {
        /// <summary>
        /// Gets the title of the control without the document part a main window adds to it
        /// ("Program - Drawing1" gives "Program"). A control that is not there gives the
        /// application's product name.
        /// </summary>
        [Description("Gets the title of the control without the document part.")]
        public static string GetStrippedTitle(Control control)
        {
            if (control == null)
            {
                return Application.ProductName;
            }
            string title = control.Text;
            int separator = title.IndexOf(" - ", StringComparison.Ordinal);
            if (separator >= 0)
            {
                title = title.Substring(0, separator);
            }
            return title.Trim();
        }
    }
}
