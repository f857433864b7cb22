using System;
using System.Collections.Specialized;
using System.ComponentModel;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Desktop Edit List Modifier interface.
    /// </summary>
    [Description("Desktop Edit List Modifier interface.")]
    public interface IDesktopEditListModifier : IDesktopModifier
    {
        #region Methods ----------
        /// <summary>
        /// Latches (e.g. selects) the given value.
        /// </summary>
        [Description("Latches (e.g. selects) the given value.")]
        void LatchValue(String latchedValue);
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The StringCollection of values for the modifier.
        /// </summary>
        [Description("The StringCollection of values for the modifier.")]
        StringCollection Values
        {
            // The list entries offered in the editable list.
            get;
        }

        /// <summary>
        /// The ModifierValue for the modifier
        /// </summary>
        [Description("The ModifierValue for the modifier")]
        ModifierValue Value
        {
            // The value that reflects the latched or typed entry.
            get;
        }
        #endregion Properties
    }
}
