/*
 * Defines a marker attribute and a converter for expanding a value in a property grid. The
 * converter lists only the properties tagged with the marker, with a property called Name placed
 * first.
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
	public class FlowSheetTableAttribute: Attribute
	{
		public FlowSheetTableAttribute()
			: base()
		{

		}
	}

	public class FlowSheetTableTypeConverter: ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			Attribute[] attrs = new Attribute[] { new FlowSheetTableAttribute() };
			// Passing the marker as the filter keeps only properties that carry a matching
			// FlowSheetTableAttribute; the caller's attributes argument is not used.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attrs);
			if (pdc != null)
				pdc = pdc.Sort(new string[] { "Name" });
			return pdc;
		}
	}
}
