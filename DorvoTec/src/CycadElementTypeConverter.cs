/*
 * Type converter that lets a property grid expand Cycad process objects into their child
 * properties and show a one-line string summary for four setting types. GetProperties limits the
 * child list to properties matching CycadElementAttribute and Browsable(true). ConvertTo builds
 * the collapsed text, and ConvertFrom rejects string input.
 */
using System;
using System.ComponentModel;

namespace DorvoTec
{
    public class CycadElementTypeConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Both attributes are passed as a filter, so a property is listed only if it matches
            // both of them.
            Attribute[] newattrs = new Attribute[2];
            newattrs[0] = new CycadElementAttribute();
            newattrs[1] = new BrowsableAttribute(true);
            PropertyDescriptorCollection pdcc = TypeDescriptor.GetProperties(value, newattrs);
            if (pdcc != null)
                pdcc = pdcc.Sort(new string[] { "Name" });
            return pdcc;
        }
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Text edits are refused outright, so these objects can only be changed through their
            // expanded child properties.
            if (value is String)
            {
                throw new System.ArgumentException("Cannot convert ");
            }
            else
            { return base.ConvertFrom(context, culture, value); }
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is SetDynamicFlow)
            {
                SetDynamicFlow p = (SetDynamicFlow)value;
                // A constant flow shows as mass flow and unit joined by a bare comma, e.g. 12.5
                // and "kg/s" give "12.5,kg/s". A non-constant flow shows a fixed label.
                if (p.ConstantFlow)
                {
                    return p.Flowrate.MassFlow + "," + p.Flowrate.Unit;
                }
                else
                {
                    return "Variable Flow";
                }
            }
            if (destinationType == typeof(string) && value is SetFixedDensity)
            {
                SetFixedDensity p = (SetFixedDensity)value;
                // Unlike the flow text, density puts a space after the comma, e.g. "998, kg/m3".
                if (p.DensityMethod == eDensityMethod.Fixed)
                {
                    return  p.Density.Density + ", " + p.Density.Unit;
                }
                else
                {
                    return "Calculated";
                }
            }
            if (destinationType == typeof(string) && value is ValvePosition)
            {
                ValvePosition p = (ValvePosition)value;

                return "Position " + p.Position.Percentage;
            }
            if ((destinationType == typeof(string)) && (value is SetStreamCalculationDirection))
            {
                SetStreamCalculationDirection p = (SetStreamCalculationDirection)value;
                return p.StreamCalculationDirection.ToString();

            }
            // Any other type or destination falls through to the expandable converter's default
            // text.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
