using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Text Font Face Modifier class: the font family, chosen from the installed ones or typed.
    /// </summary>
    [Description("Text Font Face Modifier class.")]
    public sealed class TextFontFaceModifier : StyleModifier, IDesktopEditListModifier
    {
        /// <summary>
        /// The installed font families by name.
        /// </summary>
        private StringCollection values = new StringCollection();

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextFontFaceModifier(DesktopHost owner)
            : base(owner, FontFamily.GenericSansSerif.Name, "Font")
        {
            foreach (FontFamily family in FontFamily.Families)
            {
                values.Add(family.Name);
            }
        }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            Font font = style.TextProperties.Font;
            style.TextProperties.Font = new Font((string)Value.Value, font.Size, font.Style, font.Unit);
        }

        /// <summary>
        /// Latches (e.g. selects) the given value.
        /// </summary>
        public void LatchValue(String latchedValue)
        {
            // A blank entry names no font and is not taken.
            if (latchedValue != null && latchedValue.Trim().Length > 0)
            {
                Choose(latchedValue.Trim());
            }
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.TextProperties.Font.Name;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Font"; } }

        /// <summary>
        /// The StringCollection of values for the modifier.
        /// </summary>
        public StringCollection Values { get { return values; } }
    }

    /// <summary>
    /// Text Font Size Modifier class: the font size in points, chosen from the usual sizes or
    /// typed.
    /// </summary>
    [Description("Text Font Size Modifier class.")]
    public sealed class TextFontSizeModifier : StyleModifier, IDesktopEditListModifier
    {
        /// <summary>
        /// The usual font sizes.
        /// </summary>
        private StringCollection values = new StringCollection();

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextFontSizeModifier(DesktopHost owner)
            : base(owner, 10f, "Size")
        {
            values.AddRange(new string[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" });
        }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            Font font = style.TextProperties.Font;
            style.TextProperties.Font = new Font(font.FontFamily, (float)Value.Value, font.Style, GraphicsUnit.Point);
        }

        /// <summary>
        /// Latches (e.g. selects) the given value.
        /// </summary>
        public void LatchValue(String latchedValue)
        {
            // Only a positive number of points is taken; other text leaves the size as it is.
            float size;
            if (float.TryParse(latchedValue, NumberStyles.Float, CultureInfo.CurrentCulture, out size) && size > 0)
            {
                Choose(size);
            }
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.TextProperties.Font.SizeInPoints;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Font Size"; } }

        /// <summary>
        /// The StringCollection of values for the modifier.
        /// </summary>
        public StringCollection Values { get { return values; } }
    }
}
