/*
 * Declares an empty marker attribute and an expandable converter that hands the property grid only
 * the members carrying that marker, so a type using this converter chooses its visible properties
 * by tagging them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Logging;
using IxdaLio.Serialization;

namespace DorvoTec
{
	public class DescriptionTableAttribute: Attribute
	{
		public DescriptionTableAttribute()
			: base()
		{

		}
	}

	/// <summary>
	/// Shows only the properties tagged with DescriptionTableAttribute, sorted by name; untagged
	/// properties stay hidden when expanded.
	/// </summary>
	public class DescriptionTableTypeConverter: ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			Attribute[] attrs = new Attribute[] { new DescriptionTableAttribute() };
			// The caller's attributes argument is ignored and replaced by the marker filter, so an
			// untagged property never appears.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attrs);
			if (pdc != null)
				pdc = pdc.Sort(new string[] { "Name" });
			return pdc;
		}
	}
}
