using System;
using System.ComponentModel;
using System.Globalization;

namespace DorvoTec;

internal class StreamGridLegendConverter : ExpandableObjectConverter
{
	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		// Only StreamGridLegend values are shown as "Legend". Anything else is handled by the base
		// converter.
		if (destinationType == typeof(string) && value is StreamGridLegend)
		{
			return "Legend";
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
