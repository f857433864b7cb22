/*
 * Lets the property grid show a ValueAndUnit as one comma-separated line, such as "Flow, 12.5,
 * kg/s", and expand it into child rows. ConvertTo writes that line, and ConvertFrom parses it back
 * into a new ValueAndUnit.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

using IxdaLio.CycadDOM;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ValueAndUnitConverter.
	/// </summary>
	/// 
	internal class ValueAndUnitConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			Attribute[] designer = new Attribute[1];
			designer[0] = new CycadDesignAttribute();

			// Only properties marked CycadDesign are kept, which for ValueAndUnit are Value and
			// Unit. The sort then lists Unit before Value.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, designer);
			// Sort the properties
			if (pdc != null)
			{
				pdc = pdc.Sort(new string[] { "Variable", "Unit", "Value"});
			}
			return pdc;

		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					string[] strings = { "", ""};
					strings = ((string)value).Split(new char[] {','});
					ValueAndUnit f = new ValueAndUnit();
					// FromConvert suppresses change events while the new object is filled in.
					f.FromConvert = true;
					if (context.Instance is IxdaLio.CycadDOM.Custom2DElement)
					{
						f.Parent = (Element)context.Instance;
					}
					int j = 0;
					// Parts map by position to Variable, Value and Unit. Missing parts keep their
					// defaults, and parts beyond the third are ignored. Variable is set first, so
					// an explicit third part overwrites the default unit it chose.
					foreach (string s in strings)
					{
						if (j == 0)
						{
							f.Variable = strings[0].Trim();
						}
						if (j == 1)
						{
							f.Value = strings[1].Trim();
						}
						if (j == 2)
						{
							f.Unit = strings[2].Trim();
						}
						j++;
					}
					f.FromConvert = false;              
					return f;
				}
				catch{}
				// Any failure inside the try, including a null context, ends here as an
				// ArgumentException naming the input.
				throw new ArgumentException("Cannot convert '" + (string)value + "' to type ValueUnit");
			}
			return base.ConvertFrom(context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is ValueAndUnit)
			{
				ValueAndUnit f = (ValueAndUnit)value;
				return f.Variable + ", " + f.Value.ToString() + ", " + f.Unit;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
