/*
 * Shows a reactor object as an expandable property-grid node. Its children are only the properties
 * that match ReactorAttribute, with any property called Name listed first and the rest
 * alphabetical.
 */
using System;
using System.ComponentModel;

namespace DorvoTec
{
    public class ReactorTypeConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Attribute[] newattrs = new Attribute[1];
            newattrs[0] = new ReactorAttribute();
            PropertyDescriptorCollection pdcc = TypeDescriptor.GetProperties(value, newattrs);
            if (pdcc != null)
                pdcc = pdcc.Sort(new string[] { "Name" });
            return pdcc;
        }
    }
}
