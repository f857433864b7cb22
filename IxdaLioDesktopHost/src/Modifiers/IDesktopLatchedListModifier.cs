using System.ComponentModel;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Desktop Latched List Modifier interface.
    /// </summary>
    [Description("Desktop Latched List Modifier interface.")]
    public interface IDesktopLatchedListModifier: IDesktopModifier
    {
        #region Methods ----------
        /// <summary>
        /// Latches (e.g. selects) the given value.
        /// </summary>
        [Description("Latches (e.g. selects) the given value.")]
        void LatchValue(ModifierValue modifierValue);
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The ModifierValueCollection for the modifier
        /// </summary>
        [Description("The ModifierValueCollection for the modifier")]
        ModifierValueCollection Values
        {
            // The candidate values, one of which LatchValue selects.
            get;
        }
        #endregion Properties
    }
}
