using System.Collections.Specialized;
using System.ComponentModel;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Desktop List Modifier interface.
    /// </summary>
    [Description("Desktop List Modifier interface.")]
    public interface IDesktopListModifier: IDesktopModifier
    {
        #region Methods ----------
        /// <summary>
        /// Latches (e.g. selects) the given value.
        /// </summary>
        [Description("Latches (e.g. selects) the given value.")]
        void LatchValue(int selectedIndex);
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The StringCollection of values for the modifier.
        /// </summary>
        [Description("The StringCollection of values for the modifier.")]
        StringCollection Values
        {
            // The display strings, indexed by the selectedIndex passed to LatchValue.
            get;
        }

        /// <summary>
        /// The ModifierValue for the modifier.
        /// </summary>
        [Description("The ModifierValue for the modifier.")]
        ModifierValue Value
        {
            // The value matching the latched index.
            get;
        }
        #endregion Properties
    }
}
