using System;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.ToolBox.ColorPicker;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Color Drop Modifier class: a style color chosen from a drop-down color picker.
    /// </summary>
    [Description("Color Drop Modifier class: a style color chosen from a drop-down color picker.")]
    public abstract class ColorDropModifier : StyleModifier, IDesktopDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected ColorDropModifier(DesktopHost owner)
            : base(owner, Color.Black, "Color")
        {
        }

        /// <summary>
        /// Releases the picker once it has done its work.
        /// </summary>
        private void ReleasePicker(object sender)
        {
            ColorPickerControl colorPicker = sender as ColorPickerControl;
            if (colorPicker != null)
            {
                colorPicker.SelectedColorChanged -= new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
                colorPicker.Cancelled -= new EventHandler(colorPicker_Cancelled);
                colorPicker.Dispose();
            }
        }

        /// <summary>
        /// A cancelled pick keeps the old value.
        /// </summary>
        private void colorPicker_Cancelled(object sender, EventArgs e)
        {
            ReleasePicker(sender);
        }

        /// <summary>
        /// A picked color becomes the value.
        /// </summary>
        private void colorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            Choose(e.SelectedColor);
            ReleasePicker(sender);
        }

        /// <summary>
        /// The drop down UI was clicked for this modifier.
        /// </summary>
        public void OnDropDown(int x, int y)
        {
            // The picker is added to the top-level control at the screen point given.
            ColorPickerControl colorPicker = new ColorPickerControl(true);
            colorPicker.BackColor = SystemColors.Menu;
            colorPicker.SelectedColor = (Color)Value.Value;
            colorPicker.Location = Owner.TopLevelControl.PointToClient(new Point(x, y));
            colorPicker.SelectedColorChanged += new SelectedColorChangedEventHandler(colorPicker_SelectedColorChanged);
            colorPicker.Cancelled += new EventHandler(colorPicker_Cancelled);
            Owner.TopLevelControl.Controls.Add(colorPicker);
            colorPicker.BringToFront();
            colorPicker.Select();
        }
    }

    /// <summary>
    /// Text Color Modifier class.
    /// </summary>
    [Description("Text Color Modifier class.")]
    public sealed class TextColorModifier : ColorDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextColorModifier(DesktopHost owner) : base(owner) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.TextProperties.Color = (Color)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.TextProperties.Color;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Color"; } }
    }

    /// <summary>
    /// Text Background Color Modifier class.
    /// </summary>
    [Description("Text Background Color Modifier class.")]
    public sealed class TextBackgroundColorModifier : ColorDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextBackgroundColorModifier(DesktopHost owner) : base(owner) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.TextProperties.BackgroundColor = (Color)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.TextProperties.BackgroundColor;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Background Color"; } }
    }

    /// <summary>
    /// Stroke Color Modifier class.
    /// </summary>
    [Description("Stroke Color Modifier class.")]
    public sealed class StrokeColorModifier : ColorDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StrokeColorModifier(DesktopHost owner) : base(owner) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.OutlineProperties.Color = (Color)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.OutlineProperties.Color;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Stroke Color"; } }
    }
}
