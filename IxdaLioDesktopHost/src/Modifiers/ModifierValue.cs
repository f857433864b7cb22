using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Modifier Value class: a value a modifier holds or offers, with its name and shortcut.
    /// </summary>
    [Description("Modifier Value class: a value a modifier holds or offers, with its name and shortcut.")]
    public class ModifierValue
    {
        #region Fields ----------
        /// <summary>
        /// The display name of the value.
        /// </summary>
        [Description("The display name of the value.")]
        private string name;

        /// <summary>
        /// The keyboard shortcut that chooses the value.
        /// </summary>
        [Description("The keyboard shortcut that chooses the value.")]
        private Shortcut shortcut;

        /// <summary>
        /// The value (a color, a gradient type, ...).
        /// </summary>
        [Description("The value (a color, a gradient type, ...).")]
        private object value;
        #endregion Fields

        #region Constructors ----------
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public ModifierValue(object value, string name, Shortcut shortcut)
        {
            this.value = value;
            this.name = name;
            this.shortcut = shortcut;
        }
        #endregion Constructors

        #region Properties -------
        /// <summary>
        /// The display name of the value.
        /// </summary>
        [Description("The display name of the value.")]
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// The keyboard shortcut that chooses the value.
        /// </summary>
        [Description("The keyboard shortcut that chooses the value.")]
        public Shortcut Shortcut
        {
            get { return this.shortcut; }
        }

        /// <summary>
        /// The value (a color, a gradient type, ...).
        /// </summary>
        [Description("The value (a color, a gradient type, ...).")]
        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
        #endregion Properties
    }

    /// <summary>
    /// Modifier Value Collection class.
    /// </summary>
    [Description("Modifier Value Collection class.")]
    public sealed class ModifierValueCollection : CollectionBase
    {
        #region Methods ----------
        /// <summary>
        /// Adds a ModifierValue to the collection.
        /// </summary>
        [Description("Adds a ModifierValue to the collection.")]
        public void Add(ModifierValue modifierValue)
        {
            List.Add(modifierValue);
        }
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The ModifierValue at a specified index.
        /// </summary>
        [Description("The ModifierValue at a specified index.")]
        public ModifierValue this[int index]
        {
            get { return List[index] as ModifierValue; }
        }
        #endregion Properties
    }
}
