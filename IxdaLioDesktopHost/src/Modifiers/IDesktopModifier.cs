using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Desktop Modifier interface.
    /// </summary>
    [Description("Desktop Modifier interface.")]
    public interface IDesktopModifier
    {
        #region Methods ----------
        /// <summary>
        /// Applies a change in style for this modifier.
        /// </summary>
        [Description("Applies a change in style for this modifier.")]
        void ApplyStyle(Style style);
        
        /// <summary>
        /// Initializes the modifier using the given style.
        /// </summary>
        [Description("Initializes the modifier using the given style.")]
        void InitializeFromStyle(Style style);
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        [Description("The PropertyChanged event, raised after any object property value has been changed.")]
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ValueChanged event.
        /// </summary>
        [Description("The ValueChanged event.")]
        event EventHandler ValueChanged;

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        [Description("The string name for the style affected by this modifier.")]
        string StyleName
        {
            // The name of the style entry that ApplyStyle and InitializeFromStyle act on.
            get;
        }

        /// <summary>
        /// The enabled flag for the modifier.
        /// </summary>
        [Description("The enabled flag for the modifier.")]
        bool Enabled
        {
            // Implementers can switch this off to disable the modifier's UI.
            get;
            set;
        }
        #endregion Properties
    }
}
