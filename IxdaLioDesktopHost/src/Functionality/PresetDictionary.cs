using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Preset Dictionary class.
    /// </summary>
    [Description("Preset Dictionary class.")]
    public sealed class PresetDictionary : DictionaryBase
    {
        #region Methods ----------

        /// <summary>
        /// Adds a functional units to the dictionary.
        /// </summary>
        [Description("Adds a functional units to the dictionary.")]
        public void Add(String name, FunctionalUnitCollection functionalUnits)
        {
            // Throws ArgumentException on a duplicate name and ArgumentNullException on a null
            // name.
            Dictionary.Add(name, functionalUnits);
        }

        /// <summary>
        /// Determines if a functional units is in the dictionary.
        /// </summary>
        [Description("Determines if a functional units is in the dictionary.")]
        public bool Contains(String name)
        {
            return Dictionary.Contains(name);
        }

        /// <summary>
        /// Removes a functional units from the dictionary.
        /// </summary>
        [Description("Removes a functional units from the dictionary.")]
        public void Remove(String name)
        {
            Dictionary.Remove(name);
        }
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The FunctionalUnitCollection at a specified name.
        /// </summary>
        [Description("The FunctionalUnitCollection at a specified name.")]
        public FunctionalUnitCollection this[String name]
        {
            get
            {
                // Returns null for an unknown name instead of throwing.
                return Dictionary[name] as FunctionalUnitCollection;
            }

            set
            {
                // Adds or overwrites without checking for a duplicate.
                Dictionary[name] = value;
            }
        }
        #endregion Properties
    }
}
