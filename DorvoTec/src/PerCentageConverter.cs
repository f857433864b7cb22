/*
 * Offers the percentages 0 to 100 in steps of 10 as drop-down suggestions. The list is not
 * exclusive, so other typed values are still allowed.
 */
using System.ComponentModel;

namespace DorvoTec
{
	internal class PercentageConverter : TypeConverter {

		private static TypeConverter.StandardValuesCollection defaultpercentage = new TypeConverter.StandardValuesCollection(new string[] {

			"0",

			"10",

			"20",

			"30",

			"40",

			"50",

			"60",

			"70",

			"80",

			"90",

			"100"});



		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)

		{

			return true;

		}



		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)

		{

			return false;

		}



		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)

		{

			return defaultpercentage;

		}

	}
}
