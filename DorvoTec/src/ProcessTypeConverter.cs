/*
 * Exposes only the properties of an object that carry the marker attribute, in a fixed order, so a
 * property grid shows just those values. The two converters filter the same way and differ only in
 * their ordering list.
 */
using System;
using System.ComponentModel;

namespace DorvoTec
{
    /// <summary>
    /// Holds no data. Only its presence on a property matters, because both GetProperties methods
    /// filter on it.
    /// </summary>
    public class CycadDesignVariableAttribute : System.Attribute
    {
    }

    internal class DesignvariableTypeConverter : TypeConverter
    {
        override
        public PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Attribute[] att = { new CycadDesignVariableAttribute() };
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(value, att);
            if (props != null)
            {
                // Sort returns a new collection. Listed names come first in this order, and any
                // other marked properties follow alphabetically.
                props = props.Sort(new string[] { "DesignPoint", "DesignPointID", "DesignPointType", "DesignVariable", "DesignMax", "DesignMin", "DesignTolerance" });
            }

            return props;
        }

        override
        public bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true leads callers to ask GetProperties, which lets the object expand.
            return true;
        }
    }

    /// <summary>
    /// ExpandableObjectConverter already reports property support, so only the filter and the order
    /// are overridden here.
    /// </summary>
    internal class MeasurementVariableTypeConverter : ExpandableObjectConverter
    {
        override
        public PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Attribute[] att = { new CycadDesignVariableAttribute() };
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(value, att);
            if (props != null)
            {
                props = props.Sort(new string[] { "MeasurementPoint", "MeasurementPointID", "MeasurementPointType", "MeasurementVariable" });
            }
            return props;
        }
    }
}
