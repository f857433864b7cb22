/*
 * Offers a fixed list of physical-state suffixes as suggested values to editors that use
 * TypeConverter standard values, without restricting input to them.
 */
using System.ComponentModel;

namespace DorvoTec
{
	/// <summary>
	/// Offers the standard physical states of an ionic component.
	/// </summary>
	class IonicComponentStateConverter : TypeConverter
	{
		/// <summary>
		/// Built once and shared by every converter instance; GetStandardValues returns this same
		/// collection on each call.
		/// </summary>
		private static readonly TypeConverter.StandardValuesCollection defaultValue
			= new StandardValuesCollection( new string [] { "(s)", "(l)", "(g)", "(aq)", "(b)" } );

		public override bool GetStandardValuesSupported( System.ComponentModel.ITypeDescriptorContext context )
		{
			return true;
		}

		public override bool GetStandardValuesExclusive( System.ComponentModel.ITypeDescriptorContext context )
		{
			// False keeps the list non-exclusive, so values other than these five strings can
			// still be typed.
			return false;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues( System.ComponentModel.ITypeDescriptorContext context )
		{
			return defaultValue;
		}
	}
}
