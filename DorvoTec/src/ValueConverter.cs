using System.ComponentModel;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ValueConverter.
	/// </summary>
	internal class ValueConverter : TypeConverter
	{
		/// <summary>
		/// The same two suggestions serve every property; because the list is not exclusive, any
		/// other text can be entered.
		/// </summary>
		private static StandardValuesCollection defaultValue = new StandardValuesCollection(new string[] { "10", "20" });

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		//override and return 'false' to display a list of standard values along with others
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;  // 'false' means "allow others too"
		}

		/// <summary>
		/// context is not read, so a null context is accepted.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return defaultValue;
		}
	}
}
