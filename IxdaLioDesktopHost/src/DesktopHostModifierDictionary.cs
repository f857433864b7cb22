using System.Collections;
using System.ComponentModel;
using IxdaLio.DesktopHost.Modifiers;

namespace IxdaLio.DesktopHost
{
    /// <summary>
    /// Desktop Host Modifier Dictionary class.
    /// </summary>
    [Description("Desktop Host Modifier Dictionary class.")]
    public sealed class DesktopHostModifierDictionary : DictionaryBase
    {
        #region Methods ----------

        /// <summary>
        /// Adds a modifier to the dictionary.
        /// </summary>
        [Description("Adds a modifier to the dictionary.")]
        public void Add(DesktopHostModifiers modifierType, IDesktopModifier modifier)
        {
            Dictionary.Add(modifierType, modifier);
        }
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The IDesktopModifier of a specified modifier type.
        /// </summary>
        [Description("The IDesktopModifier of a specified modifier type.")]
        public IDesktopModifier this[DesktopHostModifiers modifierType]
        {
            get
            {
                // Returns null for a modifier type that was never added.
                return Dictionary[modifierType] as IDesktopModifier;
            }
        }
        #endregion Properties
    }
}
