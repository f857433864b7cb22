/*
 * Lets the property grid show a VariableAndUnit as one line, "Variable, Unit" or "Variable, Unit,
 * Component", and expand it into Variable, Unit and Component rows. ConvertFrom parses that line
 * into a new VariableAndUnit through its property setters, so their unit and component rules apply
 * to the parsed parts.
 */
using System;
using System.ComponentModel;

#region CYCAD referencess
using IxdaLio.CycadDOM;
#endregion

namespace DorvoTec
{
	/// <summary>
	/// Summary description for VariableAndUnitConverter.
	/// </summary>
	/// 
	internal class VariableAndUnitConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			Attribute[] designer = new Attribute[1];
			designer[0] = new CycadDesignAttribute();

			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, designer);

			// Sort the properties
			if (pdc != null)
			{
				pdc = pdc.Sort(new string[] { "Variable", "Unit" });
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
					VariableAndUnit f = new VariableAndUnit();
					f.FromConvert = true;
					if (context.Instance is IxdaLio.CycadDOM.Custom2DElement)
					{
						f.Parent = (Element)context.Instance;
					}
					int j = 0;
					// Parts are applied in the order Variable, Unit, Component. With "Composition,
					// g/L, Cu", Variable sets the unit to g/L and the placeholder, the equal unit
					// is skipped, and Component becomes "Cu".
					foreach (string s in strings)
					{
						if (j == 0)
						{
							f.Variable = strings[0].Trim();
						}
						if (j == 1)
						{
							f.Unit = strings[1].Trim();
						}
						if (j == 2)
						{
							f.Component = strings[2].Trim();
						}
						j++;
					}
					if (f.Variable == "Temperature" || f.Variable =="Pressure"  || f.Variable == "Flow" || f.Variable =="Solids")
					{
						// Component's setter blanks the value for these four variables, so "None"
						// is stored as an empty string and ConvertTo later writes only two parts.
						f.Component ="None";
					}
					f.FromConvert = false;              
					return f;
				}
				catch{}
				throw new ArgumentException("Cannot convert '" + (string)value + "' to type ValueUnit");
			}
			return base.ConvertFrom(context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is VariableAndUnit)
			{
				VariableAndUnit f = (VariableAndUnit)value;
				// An empty component, as left for temperature, pressure, flow and solids, gives
				// the two-part form. The default "Enter component" is still written out.
				if (f.Component != "")
				{
					return f.Variable + ", " + f.Unit + ", " + f.Component ;
				}
				else
				{
					return f.Variable + ", " + f.Unit;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
