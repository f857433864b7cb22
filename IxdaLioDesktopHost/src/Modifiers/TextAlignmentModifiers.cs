using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Alignment Modifier class: one of a few alignments, latched by choosing it.
    /// </summary>
    [Description("Alignment Modifier class: one of a few alignments, latched by choosing it.")]
    public abstract class AlignmentModifier : StyleModifier, IDesktopLatchedListModifier
    {
        /// <summary>
        /// The alignments offered.
        /// </summary>
        private ModifierValueCollection values = new ModifierValueCollection();

        /// <summary>
        /// Constructor: the first of the offered values is the initial one.
        /// </summary>
        protected AlignmentModifier(DesktopHost owner, ModifierValue[] offered)
            : base(owner, offered[0].Value, "Alignment")
        {
            foreach (ModifierValue value in offered)
            {
                values.Add(value);
            }
        }

        /// <summary>
        /// Latches (e.g. selects) the given value.
        /// </summary>
        public void LatchValue(ModifierValue modifierValue)
        {
            Choose(modifierValue.Value);
        }

        /// <summary>
        /// The ModifierValueCollection for the modifier
        /// </summary>
        public ModifierValueCollection Values
        {
            get { return values; }
        }
    }

    /// <summary>
    /// Text Horizontal Alignment Modifier class.
    /// </summary>
    [Description("Text Horizontal Alignment Modifier class.")]
    public sealed class TextHorizontalAlignmentModifier : AlignmentModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextHorizontalAlignmentModifier(DesktopHost owner)
            : base(owner, new ModifierValue[] {
                new ModifierValue(StringAlignment.Near, "Align Left", Shortcut.CtrlL),
                new ModifierValue(StringAlignment.Center, "Center", Shortcut.CtrlE),
                new ModifierValue(StringAlignment.Far, "Align Right", Shortcut.CtrlR) })
        {
        }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.TextProperties.HorizontalAlignment = (StringAlignment)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.TextProperties.HorizontalAlignment;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Horizontal Alignment"; } }
    }

    /// <summary>
    /// Text Vertical Alignment Modifier class.
    /// </summary>
    [Description("Text Vertical Alignment Modifier class.")]
    public sealed class TextVerticalAlignmentModifier : AlignmentModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextVerticalAlignmentModifier(DesktopHost owner)
            : base(owner, new ModifierValue[] {
                new ModifierValue(VerticalAlignment.Top, "Align Top", Shortcut.None),
                new ModifierValue(VerticalAlignment.Middle, "Align Middle", Shortcut.None),
                new ModifierValue(VerticalAlignment.Bottom, "Align Bottom", Shortcut.None) })
        {
        }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.TextProperties.VerticalAlignment = (VerticalAlignment)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.TextProperties.VerticalAlignment;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Text Vertical Alignment"; } }
    }
}
