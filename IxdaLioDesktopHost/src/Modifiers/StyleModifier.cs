using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Style Modifier class: what the modifiers of one style value share (the value, the enabled
    /// flag, the events and the in-population semaphore).
    /// </summary>
    [Description("Style Modifier class: what the modifiers of one style value share.")]
    public abstract class StyleModifier : IDesktopModifier
    {
        #region Events

        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ValueChanged event.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion Events

        #region Private Fields

        /// <summary>
        /// The enabled flag for the modifier.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// The in-population semaphore flag for this modifier.
        /// </summary>
        private bool inPopulation;

        /// <summary>
        /// The modifier value for this modifier.
        /// </summary>
        private ModifierValue modifierValue;

        /// <summary>
        /// The desktop host owner for this modifier.
        /// </summary>
        private DesktopHost owner;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected StyleModifier(DesktopHost owner, object initialValue, string valueName)
        {
            this.owner = owner;
            this.modifierValue = new ModifierValue(initialValue, valueName, Shortcut.None);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public abstract void ApplyStyle(Style style);

        /// <summary>
        /// Initializes the modifier from the given style.
        /// </summary>
        public void InitializeFromStyle(Style style)
        {
            // While this is true, a choice does nothing, so loading a style's value is not taken
            // as a user choice.
            inPopulation = true;

            Value.Value = ReadStyle(style);

            inPopulation = false;
        }

        /// <summary>
        /// The button UI was clicked for this modifier.
        /// </summary>
        public void OnClick()
        {
            // Re-raises ValueChanged with the same value, so it can be applied again.
            Choose(Value.Value);
        }

        /// <summary>
        /// Takes the value the user chose and raises ValueChanged, unless the modifier is being
        /// populated from a style.
        /// </summary>
        protected void Choose(object value)
        {
            if (!inPopulation)
            {
                Value.Value = value;
                if (ValueChanged != null)
                {
                    ValueChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected abstract object ReadStyle(Style style);

        #endregion Methods

        #region Properties

        /// <summary>
        /// The enabled flag for the modifier.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // PropertyChanged is raised only when the flag actually changes.
                if (value != enabled)
                {
                    enabled = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Enabled"));
                    }
                }
            }
        }

        /// <summary>
        /// The desktop host owner for this modifier.
        /// </summary>
        protected DesktopHost Owner
        {
            get
            {
                return owner;
            }
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public abstract string StyleName { get; }

        /// <summary>
        /// The ModifierValue for the modifier.
        /// </summary>
        public ModifierValue Value
        {
            get
            {
                return modifierValue;
            }
        }

        #endregion Properties
    }
}
