using System.ComponentModel;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Desktop Latched Modifier interface.
    /// </summary>
    [Description("Desktop Latched Modifier interface.")]
    public interface IDesktopLatchedModifier: IDesktopModifier
    {
        #region Methods ----------
        /// <summary>
        /// Sets the latched (e.g. selected) value.
        /// </summary>
        [Description("Sets the latched (e.g. selected) value.")]
        void SetLatched(bool latched);
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The ModifierValue for the modifier.
        /// </summary>
        [Description("The ModifierValue for the modifier.")]
        ModifierValue Value
        {
            // The value applied when the modifier is latched.
            get;
        }
        #endregion Properties
    }
}
