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
    /// Drawing Shadow Color Modifier class.
    /// </summary>
    public sealed class DrawingShadowColorModifier : IDesktopDropModifier
    {
        #region Events

        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ValueChanged event
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion Events

        #region private fields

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

        #endregion private fields

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DrawingShadowColorModifier(DesktopHost owner)
        {
            this.owner = owner;
            // Starts as transparent, where the fill modifiers start black. The value is held as an
            // object, so every read casts it back to Color.
            this.modifierValue = new ModifierValue(Color.Transparent, "Color", Shortcut.None);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Sets the stroke and fill (drawing) shadow color of a Style.
        /// </summary>
        public void ApplyStyle(Style style)
        {
            // One color goes to the fill, outline and text shadows alike, so all three are equal
            // after ApplyStyle.
            style.FillProperties.ShadowColor = (Color)Value.Value;
            style.OutlineProperties.ShadowColor = (Color)Value.Value;
            style.TextProperties.ShadowColor = (Color)Value.Value;
        }

        /// <summary>
        /// Handle the ColorPickerControl Cancelled event.
        /// </summary>
        private void colorPicker_Cancelled(object sender, EventArgs e)
        {
            // Cancelling leaves Value untouched and raises no event. It only unhooks and disposes
            // the picker.
            if (!inPopulation)
            {
                if (sender is ColorPickerControl)
                {
                    ColorPickerControl colorPicker = sender as ColorPickerControl;
                    // Handlers are removed before Dispose so the disposed picker keeps no
                    // reference to this modifier and cannot call back into it.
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
                // The value is stored before ValueChanged is raised, so listeners reading Value
                // see the new color.
                Value.Value = e.SelectedColor;

                RaiseValueChangedEvent();

                // Each picker serves one choice. It is disposed after the first selection, and the
                // next drop-down builds a new one.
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
            // Handlers test this flag, so picker or click events that arrive while the style is
            // copied in are ignored.
            inPopulation = true;

            // Only the fill shadow is read back, since ApplyStyle keeps the outline and text
            // shadows equal to it.
            Value.Value = style.FillProperties.ShadowColor;

            inPopulation = false;
        }

        /// <summary>
        /// The button UI was clicked for this modifier.
        /// </summary>
        public void OnClick()
        {
            // Raises ValueChanged with the color unchanged, so one click applies the last chosen
            // color again.
            if (!inPopulation)
            {
                Value.Value = Value.Value;
                RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// The drop down UI was clicked for this modifier
        /// </summary>
        public void OnDropDown(int x, int y)
        {
            // A fresh picker is made for each drop-down. Either handler removes it by disposing
            // it.
            ColorPickerControl customColorPicker = new ColorPickerControl(true);
            customColorPicker.BackColor = SystemColors.Menu;
            customColorPicker.SelectedColor = (Color)Value.Value;
            // x and y are screen coordinates. The picker is a child of the top-level control, so
            // they are converted to that control's client space.
            customColorPicker.Location = owner.TopLevelControl.PointToClient(new Point(x, y));
            customColorPicker.SelectedColorChanged += new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
            customColorPicker.Cancelled += new EventHandler(colorPicker_Cancelled);
            owner.TopLevelControl.Controls.Add(customColorPicker);
            // Brought to front so it draws over sibling controls, and selected so it takes
            // keyboard focus.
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
                // PropertyChanged fires only on a real change, so setting the same value twice
                // raises it once.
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
                return "Shadow Color";
            }
        }

        /// <summary>
        /// The value of the modifier.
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
