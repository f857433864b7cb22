using System.ComponentModel;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for MeasureConverter.
	/// </summary>
	/// 
	internal class MeasureConverter : TypeConverter
	{

		/// <summary>
		/// These variable names are matched as exact strings by the Variable setters and by
		/// ValueUnitConverter to pick units. A renamed entry would lose its unit list and default
		/// unit.
		/// </summary>
		private static StandardValuesCollection defaultValue = new StandardValuesCollection(new string[]
			{ "Temperature", "Pressure", "Flow", "Flow Solid", "Flow Liquid", "Flow Gas", "Flow Component", "Flow Element", "Flow Solution", "Flow Slurry", "Solids", "Composition", "Element Composition", "Density", "Density Solid", "Density Liquid", "Density Gas", "Volume Flow", "Volume Flow Solid", "Volume Flow Liquid", "Volume Flow Gas", "Utilization", "Moisture", "Humidity", "pH", "Redox", "Expression", "Element Mole Ratio", "Component Mole Ratio", "Molar Flow Component", "Molar Flow Element", "Level", "Net Energy Duty" });

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		//override and return 'false' to display a list of standard values along with others
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;  // 'false' means "allow others too"
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The same list is offered for every context; context is not read.
			return defaultValue;
		}

	}
}
