using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.ToolBox.ColorPicker;
using IxdaLio.ToolboxCore;
using System.Drawing;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost.Modifiers {
    /// <summary>
    /// Fill End Color Modifier class.
    /// </summary>
    public sealed class FillEndColorModifier : IDesktopDropModifier {
        #region Events

        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ValueChanged event, raised when the value is changed.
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
        public FillEndColorModifier(DesktopHost owner) {
            this.owner = owner;
            // Starts black under the name "EndColor". Reads cast the stored object back to Color.
            this.modifierValue = new ModifierValue(Color.Black, "EndColor", Shortcut.None);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Sets the fill end color of a Style.
        /// </summary>
        public void ApplyStyle(Style style) {
            // Sets only the end color, which FillGradientTypeModifier reads for its previews. The
            // start color comes from FillColorModifier.
            style.FillProperties.EndColor = (Color)Value.Value;
        }

        /// <summary>
        /// Handle the ColorPickerControl Cancelled event.
        /// </summary>
        private void colorPicker_Cancelled(object sender, EventArgs e) {
            // Cancelling keeps the current end color and raises no event.
            if (!inPopulation) {
                if (sender is ColorPickerControl) {
                    ColorPickerControl colorPicker = sender as ColorPickerControl;
                    // Handlers are detached before Dispose so nothing on the disposed picker can
                    // reach this modifier.
                    colorPicker.SelectedColorChanged -= new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
                    colorPicker.Cancelled -= new EventHandler(colorPicker_Cancelled);
                    colorPicker.Dispose();
                }
            }
        }

        /// <summary>
        /// Handle the ColorPickerControl SelectedColorChanged event.
        /// </summary>
        private void colorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e) {
            if (!inPopulation) {
                // The new color is stored first and the event raised second, so listeners see the
                // updated Value.
                Value.Value = e.SelectedColor;

                RaiseValueChangedEvent();

                // The picker is discarded after a single selection.
                if (sender is ColorPickerControl) {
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
        public void InitializeFromStyle(Style style) {
            // Guards the handlers while the end color is copied from the style, so the load is not
            // treated as a pick.
            inPopulation = true;

            Value.Value = style.FillProperties.EndColor;

            inPopulation = false;
        }

        /// <summary>
        /// The button UI was clicked for this modifier.
        /// </summary>
        public void OnClick() {
            // Raises ValueChanged without changing the color, so a click applies the current end
            // color again.
            if (!inPopulation) {
                Value.Value = Value.Value;
                RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// The drop down UI was clicked for this modifier.
        /// </summary>
        public void OnDropDown(int x, int y) {
            // Each drop-down builds its own picker, seeded with the current end color.
            ColorPickerControl customColorPicker = new ColorPickerControl(true);
            customColorPicker.BackColor = SystemColors.Menu;
            customColorPicker.SelectedColor = (Color)Value.Value;
            // Converts the screen point to client coordinates of the top-level control that hosts
            // the picker.
            customColorPicker.Location = owner.TopLevelControl.PointToClient(new Point(x, y));
            customColorPicker.SelectedColorChanged += new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
            customColorPicker.Cancelled += new EventHandler(colorPicker_Cancelled);
            owner.TopLevelControl.Controls.Add(customColorPicker);
            // Made front-most and focused so it sits on top and receives input.
            customColorPicker.BringToFront();
            customColorPicker.Select();
        }

        /// <summary>
        /// Raise the PropertyChanged event
        /// </summary>
        private void RaisePropertyChangedEvent(string propertyName) {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);

            if (PropertyChanged != null) {
                PropertyChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raise the ValueChanged event
        /// </summary>
        private void RaiseValueChangedEvent() {
            if (ValueChanged != null) {
                ValueChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// The enabled flag for the modifier.
        /// </summary>
        public bool Enabled {
            get {
                return enabled;
            }
            set {
                // Raises PropertyChanged only when the flag really changes.
                if (value != Enabled) {
                    enabled = value;

                    RaisePropertyChangedEvent("Enabled");
                }
            }
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public string StyleName {
            get {
                return "Fill End Color";
            }
        }

        /// <summary>
        /// The value of the modifier.
        /// </summary>
        public ModifierValue Value {
            get {
                return modifierValue;
            }
        }

        #endregion Properties
    } // end class FillEndColorModifier
} // end namespace
