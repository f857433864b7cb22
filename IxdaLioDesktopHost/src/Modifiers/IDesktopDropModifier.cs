using System.ComponentModel;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Desktop Drop Modifier interface
    /// </summary>
    [Description("Desktop Drop Modifier interface")]
    public interface IDesktopDropModifier : IDesktopModifier
    {
        #region Methods ----------
        /// <summary>
        /// The drop down UI was clicked for this modifier.
        /// </summary>
        [Description("The drop down UI was clicked for this modifier.")]
        void OnDropDown(int x, int y);

        /// <summary>
        /// The button UI was clicked for this modifier.
        /// </summary>
        [Description("The button UI was clicked for this modifier.")]
        void OnClick();
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The ModifierValue for the modifier
        /// </summary>
        [Description("The ModifierValue for the modifier")]
        ModifierValue Value
        {
            // The current value the modifier holds, read after a drop-down choice or a click.
            get;
        }
        #endregion Properties
    }
}
