using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using IxdaLio.CycadDOM;
using IxdaLio.ToolBox.ColorPicker;
using IxdaLio.ToolboxCore;
using System.Drawing;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Fill Color Modifier class.
    /// </summary>
    public sealed class FillColorModifier : IDesktopDropModifier
    {
        #region Events

        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ValueChanged event, raised when the value changes.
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
        public FillColorModifier(DesktopHost owner)
        {
            this.owner = owner;
            // Starts black. The value is held as an object, so reads cast it back to Color.
            this.modifierValue = new ModifierValue(Color.Black, "Color", Shortcut.None);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Sets the fill color of a Style.
        /// </summary>
        public void ApplyStyle(Style style)
        {
            // Only the fill's start color is set here. EndColor is set by FillEndColorModifier.
            style.FillProperties.Color = (Color)Value.Value;
        }

        /// <summary>
        /// Handle the ColorPickerControl Cancelled event.
        /// </summary>
        private void colorPicker_Cancelled(object sender, EventArgs e)
        {
            // A cancelled pick keeps the old value and raises nothing. The picker is just
            // released.
            if (!inPopulation)
            {
                if (sender is ColorPickerControl)
                {
                    ColorPickerControl colorPicker = sender as ColorPickerControl;
                    // Unhooking first means the disposed picker keeps no delegate pointing back at
                    // this modifier.
                    colorPicker.SelectedColorChanged -= new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
                    colorPicker.Cancelled -= new EventHandler(colorPicker_Cancelled);
                    colorPicker.Dispose();
                }
            }
        }

        /// <summary>
        /// Handle the ColorPickerControl SelectedColorChanged event.
        /// </summary>
        private void colorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            if (!inPopulation)
            {
                // Assigned before the event is raised so listeners read the chosen color from
                // Value.
                Value.Value = e.SelectedColor;

                RaiseValueChangedEvent();

                // One selection ends the picker's life, and the next drop-down creates another.
                if (sender is ColorPickerControl)
                {
                    ColorPickerControl colorPicker = sender as ColorPickerControl;
                    colorPicker.SelectedColorChanged -= new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
                    colorPicker.Cancelled -= new EventHandler(colorPicker_Cancelled);
                    colorPicker.Dispose();
                }
            }
        }

        /// <summary>
        /// Initializes the modifier using the given style.
        /// </summary>
        public void InitializeFromStyle(Style style)
        {
            // While this is true, the picker handlers and OnClick do nothing, so loading a style's
            // color is not taken as a user choice.
            inPopulation = true;

            Value.Value = style.FillProperties.Color;

            inPopulation = false;
        }

        /// <summary>
        /// The button UI was clicked for this modifier.
        /// </summary>
        public void OnClick()
        {
            // Re-raises ValueChanged with the same color, so the current fill color can be applied
            // again.
            if (!inPopulation)
            {
                Value.Value = Value.Value;
                RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// The drop down UI was clicked for this modifier.
        /// </summary>
        public void OnDropDown(int x, int y)
        {
            // Built anew on every drop-down and torn down by whichever handler fires first. That
            // handler detaches both, so the other never runs.
            ColorPickerControl customColorPicker = new ColorPickerControl(true);
            customColorPicker.BackColor = SystemColors.Menu;
            customColorPicker.SelectedColor = (Color)Value.Value;
            // The screen point is converted into the top-level control's client coordinates,
            // because the picker is added there rather than to the host.
            customColorPicker.Location = owner.TopLevelControl.PointToClient(new Point(x, y));
            customColorPicker.SelectedColorChanged += new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
            customColorPicker.Cancelled += new EventHandler(colorPicker_Cancelled);
            owner.TopLevelControl.Controls.Add(customColorPicker);
            // Raised above its siblings and focused so it is visible and takes input.
            customColorPicker.BringToFront();
            customColorPicker.Select();
        }

        /// <summary>
        /// Raise the PropertyChanged event
        /// </summary>
        private void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                PropertyChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raise the ValueChanged event
        /// </summary>
        private void RaiseValueChangedEvent()
        {
            if (ValueChanged != null)
            {
                ValueChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Public Methods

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
                // Compared first so PropertyChanged is raised only when the flag actually flips.
                if (value != Enabled)
                {
                    enabled = value;

                    RaisePropertyChangedEvent("Enabled");
                }
            }
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public string StyleName
        {
            get
            {
                return "Fill Color";
            }
        }

        /// <summary>
        /// The modifier value.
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
