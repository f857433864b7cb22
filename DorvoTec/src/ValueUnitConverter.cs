/*
 * Supplies the drop-down of suggested units for a Unit property in the property grid, choosing the
 * list from the type of the object being edited and its variable name. The list is not exclusive,
 * so a typed unit is still accepted. VariableValueAndUnit, DesignValueAndUnit and ValueAndUnit
 * objects each have their own table of variable names. A ValueAndUnit owned by a UnitDesigner
 * takes its variable from the designer instead. Cases no branch returns from receive the combined
 * defaultUnit list.
 */
using System.ComponentModel;

#region CYCAD References
using IxdaLio.CycadDOM;
#endregion

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ValueUnitConverter.
	/// </summary>
	/// 
	internal class ValueUnitConverter : TypeConverter
	{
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
		/// The type tests run in order, so an object that matches an earlier test never reaches a
		/// later one.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
			//Analysis table
			if (context.Instance is VariableValueAndUnit)
			{
				// The variable name is read on every call, so the list follows Variable after it
				// changes.
				string variable = ((VariableValueAndUnit)context.Instance).Variable;

				// In this analysis-table branch, "Mass" and the mass-flow names share FlowUnits
				// with "Flow Component". A name not listed here drops out of the block and
				// receives defaultUnit.
				if (variable == "Flow" || variable == "Flow Solid" || variable == "Flow Liquid" || variable == "Flow Gas" || variable == "Flow Element" || variable == "Flow Slurry" || variable == "Mass")
				{
					return FlowUnits;
				}
				else if (variable == "Flow Component")
				{
					return FlowUnits;
				}
				else if (variable == "Density" || variable == "Density Solid" || variable == "Density Liquid" || variable == "Density Gas")
				{
					return DensityUnits;
				}
				else if (variable == "Volume Flow" || variable == "Volume Flow Solid" || variable == "Volume Flow Liquid" || variable == "Volume Flow Gas")
				{
					return new StandardValuesCollection(new string[] { "m3/hr", "m3/s", "m3/hr"});
				}
				else if (variable == "Level")
				{
					return new StandardValuesCollection(new string[] { "%"});
				}
				else if (variable == "Temperature")
				{
					return TemperatureUnits;
				}
				else if (variable == "Pressure")
				{
					return PressureUnits;
				}
				else if (variable == "Solids")
				{
					// Assume for now that only mass % solids are measured
					return new StandardValuesCollection(new string[] { "%"});
				}
				else if (variable == "Composition")
				{
					return new StandardValuesCollection(new string[] { "g/L", "mg/L", "%" });
				}
				else if (variable == "Utilization" || variable == "Conversion")
				{
					return new StandardValuesCollection(new string[] { "%"});
				}
				else if (variable == "Split Fraction")
				{
					return new StandardValuesCollection(new string[] { "-" });

				}
				else if (variable == "Flash Fraction")
				{
					return new StandardValuesCollection(new string[] { "-" });

				}
				else if (variable == "Washing Efficiency")
				{
					return new StandardValuesCollection(new string[] { "%" });
				}
				else if (variable == "Cake Moisture")
				{
					return new StandardValuesCollection(new string[] { "%" });
				}
				else if (variable == "SetFlow")
				{
					return new StandardValuesCollection(new string[] { "m3/hr"});
				}
				else if (variable == "Expression")
				{
					return new StandardValuesCollection(new string[] { "-" });
				}

				else if (variable == "Element Composition")
				{
					// Element Composition adds "Mass %" to the three Composition units.
					return new StandardValuesCollection(new string[] { "g/L", "mg/L", "%", "Mass %" });
				}
				else if (variable == "Ratio")
				{
					return new StandardValuesCollection(new string[] { "-" });
				}
				else if (variable == "Moisture")
				{
					return new StandardValuesCollection(new string[] { "%" });
				}
				else if (variable == "Humidity")
				{
					return new StandardValuesCollection(new string[] { "kg/kg da" });
				}
				else if (variable == "pH")
				{
					return new StandardValuesCollection(new string[] { "-" });
				}
				else if (variable == "Redox")
				{
					return new StandardValuesCollection(new string[] { "mV" });
				}
				else if (variable == "Molar Flow Component")
				{
					return new StandardValuesCollection(new string[] { "kmol/hr" });
				}
				else if (variable == "Molar Flow Element")
				{
					return new StandardValuesCollection(new string[] { "kmol/hr" });
				}
				else if (variable == "Element Mole Ratio")
				{
					return new StandardValuesCollection(new string[] { "-" });
				}
				else if (variable == "Component Mole Ratio")
				{
					return new StandardValuesCollection(new string[] { "-" });
				}

			}
			// Design Variable and Measured variable instance
			else if (context.Instance is DesignValueAndUnit)
			{
				// Here "Flow Solution" counts as a flow name but "Flow Component" does not. Every
				// other DesignValueAndUnit variable falls through to defaultUnit.
				string variable = ((DesignValueAndUnit)context.Instance).Variable;

				if (variable == "Flow" || variable == "Flow Solid" || variable == "Flow Liquid" || variable == "Flow Gas" || variable == "Flow Element" || variable == "Flow Slurry" || variable == "Flow Solution")
				{
					return FlowUnits;
				}
			}
			else if (context.Instance is ValueAndUnit)
			{
				string variable = ((ValueAndUnit)context.Instance).Variable;
				object owner = ((ValueAndUnit)context.Instance).Owner;
				// When the owner is a UnitDesigner, the list follows the designer's design
				// variable rather than this object's own Variable.
				if (owner is UnitDesigner)
				{
					variable = ((UnitDesigner)owner).DesignVariable.Variable;
				}

				// In this branch "Mass" and "Flow Solution" are not flow names, so they end in the
				// final else.
				if (variable == "Flow" || variable == "Flow Solid" || variable == "Flow Liquid" || variable == "Flow Gas" || variable == "Flow Element" || variable == "Flow Slurry")
				{
					return FlowUnits;
				}
				else if (variable == "Flow Component")
				{
					return FlowUnits;
				}
				else if (variable == "Evaporation Rate")
                {
					return new StandardValuesCollection(new string[] { "t/hr", "kg/s", "kg/hr", "kg/d" });
				}
				else if (variable == "VolumeGas" || variable == "VolumeLiquid")
				{
					return new StandardValuesCollection(new string[] { "m3" });
                }
                else
                {
					// Unlike the other branches, an unrecognised ValueAndUnit variable gets a
					// single "-" entry and never defaultUnit. For example, "Temperature" here
					// offers only "-".
					return new StandardValuesCollection(new string[] { "-" });
				}
			}

			// Reached for unmatched names in the first two branches and for any object that none
			// of the three type tests accepts.
			return defaultUnit;

        }
		/// <summary>
		/// The union of the flow, temperature, pressure and concentration units plus "kg/m3". Its
		/// "Celcius" and "Fahrenheit" entries match the strings VariableAndUnit.Unit accepts for
		/// Temperature.
		/// </summary>
		private static StandardValuesCollection defaultUnit = 
			new StandardValuesCollection(new string[] { "t/hr", "kg/s", "kg/hr", "kg/d", "Celcius", "Fahrenheit", "kPa A", "kPa G", "atm", "bar", "g/L", "Mass %", "kg/m3", "%" });

		string[] flowUnits = { "t/hr", "kg/s", "kg/hr", "kg/d"};
		string[] temperatureUnits ={ "Celcius" };
		string[] pressureUnits = { "kPa A", "kPa G", "atm", "bar" };
		string[] concentrationLiquidUnits = { "%", "g/L" };
		string[] concentrationAqueousUnits = { "%", "g/L" };
        string[] concentrationSolidsUnits = { "Mass %", "%" };
		string[] densityUnits = { "t/m3", "kg/m3" };

		/// <summary>
		/// These static collections are built once, and the same instance is returned to every
		/// caller.
		/// </summary>
		private static StandardValuesCollection FlowUnits = new StandardValuesCollection(new string[] { "t/hr", "kg/s", "kg/hr", "kg/d" });
		private static StandardValuesCollection TemperatureUnits = new StandardValuesCollection(new string[] { "Celcius" });
		private static StandardValuesCollection PressureUnits = new StandardValuesCollection(new string[] { "kPa A", "kPa G", "atm", "bar" });
		private static StandardValuesCollection ConcentrationLiquidUnits = new StandardValuesCollection(new string[] { "%", "g/L" });
		private static StandardValuesCollection ConcentrationAqueousUnits = new StandardValuesCollection(new string[] { "g/L" });
		private static StandardValuesCollection ConcentrationSolidsUnits = new StandardValuesCollection(new string[] { "Mass %", "%" });
		private static StandardValuesCollection DensityUnits = new StandardValuesCollection(new string[] { "t/m3", "kg/m3" });


	}
}
