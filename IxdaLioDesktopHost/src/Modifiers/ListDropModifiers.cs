using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.ToolboxCore;
using LineCap = IxdaLio.CycadDOM.LineCap;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// List Drop Modifier class: a style value chosen from a drop-down menu of the values of an
    /// enumeration.
    /// </summary>
    [Description("List Drop Modifier class: a style value chosen from a drop-down menu of the values of an enumeration.")]
    public abstract class ListDropModifier : StyleModifier, IDesktopDropModifier
    {
        /// <summary>
        /// The enumeration whose values are offered.
        /// </summary>
        private Type valueType;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ListDropModifier(DesktopHost owner, Enum initialValue)
            : base(owner, initialValue, "Type")
        {
            this.valueType = initialValue.GetType();
        }

        /// <summary>
        /// A menu item was chosen.
        /// </summary>
        private void contextMenu_Click(object sender, EventArgs e)
        {
            ValueMenuItem valueMenuItem = sender as ValueMenuItem;
            if (valueMenuItem != null)
            {
                Choose(valueMenuItem.Value);
            }
        }

        /// <summary>
        /// The drop down UI was clicked for this modifier.
        /// </summary>
        public void OnDropDown(int x, int y)
        {
            CoolMenuOrganizer coolMenuOrganizer = new CoolMenuOrganizer();
            ContextMenu contextMenu = new ContextMenu();
            // Names that share one value (aliases) give one item.
            System.Collections.ArrayList offered = new System.Collections.ArrayList();
            foreach (object value in Enum.GetValues(valueType))
            {
                if (Offered(value) && !offered.Contains(value))
                {
                    offered.Add(value);
                    ValueMenuItem item = new ValueMenuItem(value, ValueText(value), null, new EventHandler(contextMenu_Click));
                    item.Checked = value.Equals(Value.Value);
                    contextMenu.MenuItems.Add(item);
                }
            }
            coolMenuOrganizer.AttachMenu(contextMenu);
            ContextMenuHandler.ShowMenu(Owner, contextMenu, Owner.PointToClient(new Point(x, y)), true);
            coolMenuOrganizer.Dispose();
        }

        /// <summary>
        /// Tells whether the value is offered in the menu (all are, unless a modifier says not).
        /// </summary>
        protected virtual bool Offered(object value)
        {
            return true;
        }

        /// <summary>
        /// The menu text of a value: its name with spaces between the words.
        /// </summary>
        private static string ValueText(object value)
        {
            // The first name of the value: an alias (HatchStyle.Max) would name it otherwise.
            string name = Enum.GetNames(value.GetType())[Array.IndexOf(Enum.GetValues(value.GetType()), value)].Replace('_', ' ');
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
                {
                    text.Append(' ');
                }
                text.Append(name[i]);
            }
            return text.ToString();
        }
    }

    /// <summary>
    /// Fill Type Modifier class.
    /// </summary>
    [Description("Fill Type Modifier class.")]
    public sealed class FillTypeModifier : ListDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FillTypeModifier(DesktopHost owner) : base(owner, FillType.Color) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.FillProperties.Type = (FillType)Value.Value;
        }

        /// <summary>
        /// An image fill needs an image, which the menu cannot give.
        /// </summary>
        protected override bool Offered(object value)
        {
            return (FillType)value != FillType.Image;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.FillProperties.Type;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Fill Type"; } }
    }

    /// <summary>
    /// Fill Hatch Type Modifier class.
    /// </summary>
    [Description("Fill Hatch Type Modifier class.")]
    public sealed class FillHatchTypeModifier : ListDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FillHatchTypeModifier(DesktopHost owner) : base(owner, HatchStyle.Horizontal) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.FillProperties.HatchType = (HatchStyle)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.FillProperties.HatchType;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Fill Hatch Type"; } }
    }

    /// <summary>
    /// Stroke Start Cap Modifier class.
    /// </summary>
    [Description("Stroke Start Cap Modifier class.")]
    public sealed class StrokeStartCapModifier : ListDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StrokeStartCapModifier(DesktopHost owner) : base(owner, LineCapStyle.Flat) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.OutlineProperties.StartCap = new LineCap((LineCapStyle)Value.Value);
        }

        /// <summary>
        /// A custom cap needs a shape, which the menu cannot give.
        /// </summary>
        protected override bool Offered(object value)
        {
            return (LineCapStyle)value != LineCapStyle.Custom;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.OutlineProperties.StartCap.Style;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Stroke Start Cap"; } }
    }

    /// <summary>
    /// Stroke End Cap Modifier class.
    /// </summary>
    [Description("Stroke End Cap Modifier class.")]
    public sealed class StrokeEndCapModifier : ListDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StrokeEndCapModifier(DesktopHost owner) : base(owner, LineCapStyle.Flat) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.OutlineProperties.EndCap = new LineCap((LineCapStyle)Value.Value);
        }

        /// <summary>
        /// A custom cap needs a shape, which the menu cannot give.
        /// </summary>
        protected override bool Offered(object value)
        {
            return (LineCapStyle)value != LineCapStyle.Custom;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.OutlineProperties.EndCap.Style;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Stroke End Cap"; } }
    }

    /// <summary>
    /// Stroke Dash Type Modifier class.
    /// </summary>
    [Description("Stroke Dash Type Modifier class.")]
    public sealed class StrokeDashTypeModifier : ListDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StrokeDashTypeModifier(DesktopHost owner) : base(owner, LineDashStyle.Solid) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.OutlineProperties.DashStyle = (LineDashStyle)Value.Value;
        }

        /// <summary>
        /// Reads the value of this modifier from the given style.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            return style.OutlineProperties.DashStyle;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Stroke Dash Type"; } }
    }

    /// <summary>
    /// Stroke Weight Modifier class.
    /// </summary>
    [Description("Stroke Weight Modifier class.")]
    public sealed class StrokeWeightModifier : ListDropModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StrokeWeightModifier(DesktopHost owner) : base(owner, LineWeightType.Thin_2) { }

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public override void ApplyStyle(Style style)
        {
            style.OutlineProperties.Weight = new LineWeight((LineWeightType)Value.Value);
        }

        /// <summary>
        /// Reads the value of this modifier from the given style: the named weight closest to
        /// the style's weight.
        /// </summary>
        protected override object ReadStyle(Style style)
        {
            LineWeight weight = style.OutlineProperties.Weight;
            LineWeightType closest = LineWeightType.Hairline;
            if (weight != null && !weight.IsEmpty)
            {
                double millimeters = MeasurementUnit.ConvertValue(weight.Weight, MeasurementUnitType.Millimeter);
                double best = double.MaxValue;
                foreach (LineWeightType type in Enum.GetValues(typeof(LineWeightType)))
                {
                    LineWeight named = new LineWeight(type);
                    double distance = named.IsEmpty ? millimeters : Math.Abs(MeasurementUnit.ConvertValue(named.Weight, MeasurementUnitType.Millimeter) - millimeters);
                    if (distance < best)
                    {
                        best = distance;
                        closest = type;
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public override string StyleName { get { return "Stroke Weight"; } }
    }
}
