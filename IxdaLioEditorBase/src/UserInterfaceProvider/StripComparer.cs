/*
 * Orders ToolStrip objects by ascending Left position, with null placed before any strip.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// Strip Comparer class.
    /// </summary>
    [Description("Strip Comparer class.")]
    class StripComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Compares the two values.
        /// </summary>
        [Description("Compares the two values.")]
        public int Compare(Object x, Object y)
        {
            // The same reference, including both being null, compares equal.
            if (x == y) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            ToolStrip first = y as ToolStrip;
            ToolStrip second = x as ToolStrip;
            // The result is x.Left minus y.Left, so x at 10 and y at 40 gives -30 and x sorts
            // first.
            return second.Left - first.Left;
        }
    }
}
