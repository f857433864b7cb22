using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Font Style Modifier class: a latched (on/off) style bit of the text font.
    /// </summary>
    [Description("Font Style Modifier class: a latched (on/off) style bit of the text font.")]
    public abstract class FontStyleModifier : StyleModifier, IDesktopLatchedModifier
    {
        /// <summary>
        /// The font style bit this modifier switches.
        /// </summary>
        private FontStyle fontStyle;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected FontStyleModifier(DesktopHost owner, FontStyle fontStyle)
            : base(owner, false, fontStyle.ToString())
        {
            this.fontStyle = fontStyle;
        }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            Font font = style.TextProperties.Font;
            FontStyle newStyle = (bool)Value.Value ? (font.Style | fontStyle) : (font.Style & ~fontStyle);
            style.TextProperties.Font = new Font(font, newStyle);
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return (style.TextProperties.Font.Style & fontStyle) == fontStyle;
        }

        /// <summary>
        /// Sets the latched (e.g. selected) value.
        /// </summary>
        public void SetLatched(bool latched)
        {
            Choose(latched);
        }
    }

    /// <summary>
    /// Text Bold Modifier class.
    /// </summary>
    [Description("Text Bold Modifier class.")]
    public sealed class TextBoldModifier : FontStyleModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextBoldModifier(DesktopHost owner) : base(owner, FontStyle.Bold) { }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Bold"; } }
    }

    /// <summary>
    /// Text Italics Modifier class.
    /// </summary>
    [Description("Text Italics Modifier class.")]
    public sealed class TextItalicsModifier : FontStyleModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextItalicsModifier(DesktopHost owner) : base(owner, FontStyle.Italic) { }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Italics"; } }
    }

    /// <summary>
    /// Text Underline Modifier class.
    /// </summary>
    [Description("Text Underline Modifier class.")]
    public sealed class TextUnderlineModifier : FontStyleModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextUnderlineModifier(DesktopHost owner) : base(owner, FontStyle.Underline) { }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Underline"; } }
    }
}
