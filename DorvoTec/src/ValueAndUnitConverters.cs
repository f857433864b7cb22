/*
 * Converts value objects to and from the text the property grid shows, and supplies drop-down
 * suggestion lists for units and variable names. The two generic bases look up their properties by
 * name through reflection once, when the converter is constructed, and each concrete converter
 * only passes in those names. ConvertFrom always builds a new object rather than editing the old
 * one. It sets FromConvert on that object before assigning properties, so setters such as
 * ValueAndFraction.Fraction raise no change events, and clears it before returning. When the grid
 * is editing a Custom2DElement, the new object's Parent is set to that element.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using IxdaLio.CycadDOM;

namespace DorvoTec
{
	#region Shared converters

	/// <summary>
	/// Offers a fixed list of suggestions in the property grid (units, variable names). The list is
	/// not exclusive, so any typed text is kept.
	/// </summary>
	internal class SuggestionListConverter : TypeConverter
	{
		/// <summary>
		/// Built once per converter from the constructor's strings, and the same collection is
		/// returned on every call.
		/// </summary>
		private readonly StandardValuesCollection suggestions;

		/// <summary>
		/// The order given here is the order the drop-down shows.
		/// </summary>
		protected SuggestionListConverter(params string[] suggestions)
		{
			this.suggestions = new StandardValuesCollection(suggestions);
		}

		/// <summary>
		/// True makes the grid offer a drop-down for the property.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// False lets the grid accept and keep text that is not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return this.suggestions;
		}
	}

	/// <summary>
	/// Parses and formats the "value, unit" text shown for a value-and-unit type whose value is
	/// the string property named in the constructor. Only the last comma splits: "1.5, kW" gives
	/// "1.5" and "kW". With no comma, or nothing after it, the unit is the type's default unit.
	/// Text that does not parse as a number (current culture) is stored as "0.0".
	/// </summary>
	internal class ValueAndUnitTextConverter<T> : ExpandableObjectConverter where T : BaseValue, new()
	{
		/// <summary>
		/// Looked up by the name the subclass passes; it must be a public string property of T,
		/// because ConvertFrom assigns it a string.
		/// </summary>
		private readonly PropertyInfo valueProperty;
		private readonly PropertyInfo unitProperty;

		protected ValueAndUnitTextConverter(string valuePropertyName)
		{
			this.valueProperty = typeof(T).GetProperty(valuePropertyName);
			// Every value-and-unit type is expected to have a string property named Unit.
			this.unitProperty = typeof(T).GetProperty("Unit");
		}

		/// <summary>
		/// Accepting string is what lets text typed in the grid reach ConvertFrom.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					string s = (string)value;
					T res = new T();
					// A fresh instance holds the default unit, used when the text names none.
					string unit = (string)this.unitProperty.GetValue(res, null);
					// With no comma, the whole trimmed text is taken as the number.
					string number = s.Trim();
					// Splitting at the last comma keeps earlier commas in the number: "1,5, kW"
					// gives number "1,5" and unit "kW", while "2.0," gives "2.0" and keeps the
					// default unit.
					int pos = s.LastIndexOf(',');
					if (pos != -1)
					{
						number = s.Substring(0, pos).Trim();
						string typedUnit = s.Substring(pos + 1).Trim();
						if (typedUnit != "")
						{
							unit = typedUnit;
						}
					}

					// Set before any property is assigned, so the setters raise no change events
					// while the new instance is built.
					res.FromConvert = true;
					// Outside a Custom2DElement context, the new object is returned without a
					// Parent from this code.
					if (context != null && context.Instance is Custom2DElement)
					{
						res.Parent = (Element)context.Instance;
					}
					double test;
					// The typed text is stored, not the parsed double, so "1.50" stays "1.50". The
					// culture argument is not passed on, so the current culture decides what
					// parses, and text such as "abc" becomes "0.0".
					this.valueProperty.SetValue(res, Double.TryParse(number, out test) ? number : "0.0", null);
					this.unitProperty.SetValue(res, unit, null);
					// Cleared before returning, so later edits of the returned object raise events
					// again.
					res.FromConvert = false;
					return res;
				}
				catch
				{
				}
				// Any exception while building the object, such as a property name that does not
				// exist on T, is caught above and replaced by this one, which names the text and
				// the target type.
				throw new ArgumentException("Cannot convert '" + (string)value + "' to type " + typeof(T).Name);
			}
			// Input that is not a string is handled by the base converter.
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The output round-trips through ConvertFrom: a Fraction of "0.25" with unit
			// "fraction" becomes "0.25, fraction" and parses back into the same two strings.
			if (destinationType == typeof(string) && value is T)
			{
				// The same "value, unit" form ConvertFrom splits at the comma.
				return this.valueProperty.GetValue(value, null) + ", " + this.unitProperty.GetValue(value, null);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Shows an object as one line of text (the property named in the constructor) and expands to
	/// its properties; the line itself is not edited as text.
	/// </summary>
	internal class SummaryTextConverter<T> : ExpandableObjectConverter
	{
		private readonly PropertyInfo summaryProperty;

		protected SummaryTextConverter(string summaryPropertyName)
		{
			// Looked up once; ConvertTo reads it for each object that is shown.
			this.summaryProperty = typeof(T).GetProperty(summaryPropertyName);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is T)
			{
				// A null summary value is shown as an empty string.
				return Convert.ToString(this.summaryProperty.GetValue(value, null), culture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion

	#region Value and unit converters

	/// <summary>
	/// Each argument must match a property name on the generic type exactly; a name that is not
	/// found makes every ConvertFrom call throw ArgumentException.
	/// </summary>
	internal class AbrasionIndexAndUnitConverter : ValueAndUnitTextConverter<AbrasionIndexAndUnit>
	{
		public AbrasionIndexAndUnitConverter() : base("AbrasionIndex") { }
	}

	internal class AreaAndUnitConverter : ValueAndUnitTextConverter<AreaAndUnit>
	{
		public AreaAndUnitConverter() : base("Area") { }
	}

	internal class ConcentrationAndUnitConverter : ValueAndUnitTextConverter<ConcentrationAndUnit>
	{
		public ConcentrationAndUnitConverter() : base("Concentration") { }
	}

	internal class CurrentAndUnitConverter : ValueAndUnitTextConverter<CurrentAndUnit>
	{
		public CurrentAndUnitConverter() : base("Current") { }
	}

	internal class DecimalLocationAndUnitConverter : ValueAndUnitTextConverter<DecimalLocationAndUnit>
	{
		public DecimalLocationAndUnitConverter() : base("DecimalLocation") { }
	}

	internal class DegreeAndUnitConverter : ValueAndUnitTextConverter<DegreeAndUnit>
	{
		public DegreeAndUnitConverter() : base("Degree") { }
	}

	internal class DensityAndUnitConverter : ValueAndUnitTextConverter<DensityAndUnit>
	{
		public DensityAndUnitConverter() : base("Density") { }
	}

	internal class DiffusivityAndUnitConverter : ValueAndUnitTextConverter<DiffusivityAndUnit>
	{
		public DiffusivityAndUnitConverter() : base("Diffusivity") { }
	}

	internal class ElectricalConductivityAndUnitConverter : ValueAndUnitTextConverter<ElectricalConductivityAndUnit>
	{
		public ElectricalConductivityAndUnitConverter() : base("ElectricalConductivity") { }
	}

	internal class EvaporationRateAndUnitConverter : ValueAndUnitTextConverter<EvaporationRateAndUnit>
	{
		public EvaporationRateAndUnitConverter() : base("EvaporationRate") { }
	}

	internal class HeatTransferAndUnitConverter : ValueAndUnitTextConverter<HeatTransferAndUnit>
	{
		/// <summary>
		/// The property name here is not the type's prefix: HeatTransferAndUnit is read through
		/// HeatTransferCoefficient.
		/// </summary>
		public HeatTransferAndUnitConverter() : base("HeatTransferCoefficient") { }
	}

	internal class IrrigationRateAndUnitConverter : ValueAndUnitTextConverter<IrrigationRateAndUnit>
	{
		public IrrigationRateAndUnitConverter() : base("IrrigationRate") { }
	}

	internal class LengthAndUnitConverter : ValueAndUnitTextConverter<LengthAndUnit>
	{
		public LengthAndUnitConverter() : base("Length") { }
	}

	internal class LengthReciprocalAndUnitConverter : ValueAndUnitTextConverter<LengthReciprocalAndUnit>
	{
		public LengthReciprocalAndUnitConverter() : base("LengthReciprocal") { }
	}

	internal class MassAndUnitConverter : ValueAndUnitTextConverter<MassAndUnit>
	{
		public MassAndUnitConverter() : base("Mass") { }
	}

	internal class MassFlowAndUnitConverter : ValueAndUnitTextConverter<MassFlowAndUnit>
	{
		public MassFlowAndUnitConverter() : base("MassFlow") { }
	}

	internal class MassFluxAndUnitConverter : ValueAndUnitTextConverter<MassFluxAndUnit>
	{
		public MassFluxAndUnitConverter() : base("MassFlux") { }
	}

	internal class PowerAndUnitConverter : ValueAndUnitTextConverter<PowerAndUnit>
	{
		public PowerAndUnitConverter() : base("Power") { }
	}

	internal class RotationSpeedAndUnitConverter : ValueAndUnitTextConverter<RotationSpeedAndUnit>
	{
		public RotationSpeedAndUnitConverter() : base("RotationSpeed") { }
	}

	internal class SpecificEnergyAndUnitConverter : ValueAndUnitTextConverter<SpecificEnergyAndUnit>
	{
		public SpecificEnergyAndUnitConverter() : base("SpecificEnergy") { }
	}

	internal class SpeedAndUnitConverter : ValueAndUnitTextConverter<SpeedAndUnit>
	{
		public SpeedAndUnitConverter() : base("Speed") { }
	}

	internal class ThermalConductivityAndUnitConverter : ValueAndUnitTextConverter<ThermalConductivityAndUnit>
	{
		public ThermalConductivityAndUnitConverter() : base("ThermalConductivity") { }
	}

	internal class TimeAndUnitConverter : ValueAndUnitTextConverter<TimeAndUnit>
	{
		public TimeAndUnitConverter() : base("Time") { }
	}

	/// <summary>
	/// ValueAndFraction starts with unit "fraction", so typing "0.25" alone yields "0.25" with unit
	/// "fraction".
	/// </summary>
	internal class ValueAndFractionConverter : ValueAndUnitTextConverter<ValueAndFraction>
	{
		public ValueAndFractionConverter() : base("Fraction") { }
	}

	internal class ValueAndPercentageConverter : ValueAndUnitTextConverter<ValueAndPercentage>
	{
		public ValueAndPercentageConverter() : base("Percentage") { }
	}

	internal class VelocityAndUnitConverter : ValueAndUnitTextConverter<VelocityAndUnit>
	{
		public VelocityAndUnitConverter() : base("Velocity") { }
	}

	internal class VoltageAndUnitConverter : ValueAndUnitTextConverter<VoltageAndUnit>
	{
		public VoltageAndUnitConverter() : base("Voltage") { }
	}

	internal class VolumeFlowAndUnitConverter : ValueAndUnitTextConverter<VolumeFlowAndUnit>
	{
		public VolumeFlowAndUnitConverter() : base("VolumeFlow") { }
	}

	internal class WorkIndexAndUnitConverter : ValueAndUnitTextConverter<WorkIndexAndUnit>
	{
		public WorkIndexAndUnitConverter() : base("WorkIndex") { }
	}

	#endregion

	/// <summary>
	/// Parses and formats the "variable, value, unit, component" text of a VariableValueAndUnit.
	/// Variable is set first, because the Unit and Component setters check it; missing fields keep
	/// what the variable gives them. The expanded rows are the CycadDesign properties.
	/// </summary>
	internal class VariableValueAndUnitConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// One order serves both as the order of the expanded rows and as the position of each
		/// comma-separated field in ConvertFrom, so reordering it changes both.
		/// </summary>
		private static readonly string[] fields = { "Variable", "Value", "Unit", "Component" };

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Only properties carrying CycadDesignAttribute are listed. Sort puts the named ones
			// first in the order of fields.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, new Attribute[] { new CycadDesignAttribute() });
			return pdc == null ? null : pdc.Sort(fields);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Unlike the value-and-unit converter, every comma splits here. "Composition, 0.5,
				// fraction" fills Variable, Value and Unit and leaves Component as the variable
				// set it; any parts after the fourth are ignored.
				string[] parts = ((string)value).Split(',');
				VariableValueAndUnit v = new VariableValueAndUnit();
				v.FromConvert = true;
				if (context != null && context.Instance is Custom2DElement)
				{
					v.Parent = (Element)context.Instance;
				}
				// Assigning in the order of fields sets Variable before Unit and Component, as
				// their setters require.
				for (int i = 0; i < parts.Length && i < fields.Length; i++)
				{
					// The value is stored without a numeric check, and there is no catch, so an
					// exception from a setter reaches the grid as thrown.
					typeof(VariableValueAndUnit).GetProperty(fields[i]).SetValue(v, parts[i].Trim(), null);
				}
				v.FromConvert = false;
				return v;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is VariableValueAndUnit)
			{
				VariableValueAndUnit v = (VariableValueAndUnit)value;
				// The component is left out when the variable has none.
				string text = v.Variable + ", " + v.Value + ", " + v.Unit;
				// With a component, the text has four parts, which ConvertFrom reads back in the
				// same positions.
				return v.Component == "" ? text : text + ", " + v.Component;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#region Unit lists

	internal class AbrasionIndexUnitConverter : SuggestionListConverter
	{
		public AbrasionIndexUnitConverter() : base("kWh/t", "g") { }
	}

	internal class AreaUnitConverter : SuggestionListConverter
	{
		public AreaUnitConverter() : base("m2", "cm2", "mm2", "ft2") { }
	}

	internal class CurrentUnitConverter : SuggestionListConverter
	{
		public CurrentUnitConverter() : base("Amps", "kA", "mA") { }
	}

	internal class DecimalLocationUnitConverter : SuggestionListConverter
	{
		public DecimalLocationUnitConverter() : base("degree") { }
	}

	internal class DegreeUnitConverter : SuggestionListConverter
	{
		public DegreeUnitConverter() : base("degree", "radian") { }
	}

	internal class DiffusivityUnitConverter : SuggestionListConverter
	{
		public DiffusivityUnitConverter() : base("m2/s", "cm2/s", "m2/hr") { }
	}

	internal class FractionUnitConverter : SuggestionListConverter
	{
		public FractionUnitConverter() : base("fraction") { }
	}

	internal class HeatTransferUnitConverter : SuggestionListConverter
	{
		public HeatTransferUnitConverter() : base("W/m2/K", "kW/m2/K") { }
	}

	internal class IrrigationRateUnitConverter : SuggestionListConverter
	{
		public IrrigationRateUnitConverter() : base("kg/m2/hr", "L/m2/hr") { }
	}

	internal class MassUnitConverter : SuggestionListConverter
	{
		public MassUnitConverter() : base("t", "kg", "g") { }
	}

	internal class PowerUnitConverter : SuggestionListConverter
	{
		public PowerUnitConverter() : base("kW", "MW", "W", "hp") { }
	}

	internal class SpecificEnergyUnitConverter : SuggestionListConverter
	{
		public SpecificEnergyUnitConverter() : base("kWh/t", "MJ/t") { }
	}

	internal class TemperatureUnitConverter : SuggestionListConverter
	{
		/// <summary>
		/// The list is copied from a new MeasurementUnits each time this converter is constructed.
		/// </summary>
		public TemperatureUnitConverter() : base(new MeasurementUnits().TemperatureUnits) { }
	}

	internal class ThermalConductivityUnitConverter : SuggestionListConverter
	{
		public ThermalConductivityUnitConverter() : base("W/m/K", "kW/m/K") { }
	}

	internal class VelocityUnitConverter : SuggestionListConverter
	{
		public VelocityUnitConverter() : base("m/hr", "m/s", "m/min") { }
	}

	internal class VoltageUnitConverter : SuggestionListConverter
	{
		public VoltageUnitConverter() : base("Volts", "mV", "kV") { }
	}

	internal class VolumeUnitConverter : SuggestionListConverter
	{
		public VolumeUnitConverter() : base("m3", "L", "ft3") { }
	}

	internal class WorkIndexUnitConverter : SuggestionListConverter
	{
		public WorkIndexUnitConverter() : base("kWh/t") { }
	}

	#endregion

	#region Value text and variable names

	/// <summary>
	/// The value of a value-and-unit type is typed freely; no suggestions are offered.
	/// </summary>
	internal class LengthReciprocalConverter : StringConverter
	{
	}

	internal class PowerConverter : StringConverter
	{
	}

	internal class SpeedConverter : StringConverter
	{
	}

	/// <summary>
	/// The name of the database a component's data comes from is typed freely.
	/// </summary>
	internal class DataBaseConverter : StringConverter
	{
	}

	/// <summary>
	/// The variables whose units CompositionValueAndUnit knows.
	/// </summary>
	internal class CompositionConverter : SuggestionListConverter
	{
		/// <summary>
		/// Variable names rather than units; other names can still be typed, since the base list is
		/// not exclusive.
		/// </summary>
		public CompositionConverter() : base("Composition", "Scrubbing Efficiency") { }
	}

	/// <summary>
	/// The variables whose units ConcentrationValueAndUnit knows.
	/// </summary>
	internal class ConcentrationConverter : SuggestionListConverter
	{
		public ConcentrationConverter() : base("Concentration", "Scrubbing Efficiency") { }
	}

	#endregion

	#region Expandable objects shown by one property

	/// <summary>
	/// Each converter below shows only the one named property as the row text; that row cannot be
	/// edited as text, and the object is changed through its expanded properties.
	/// </summary>
	internal class CompositionSelectionConverter : SummaryTextConverter<CompositionSelection>
	{
		public CompositionSelectionConverter() : base("Component") { }
	}

	internal class ElectrolysisCurrentConverter : SummaryTextConverter<ElectrolysisCurrent>
	{
		public ElectrolysisCurrentConverter() : base("Component") { }
	}

	internal class ProcessStreamDescriptionConverter : SummaryTextConverter<ProcessStreamDescriptionAndType>
	{
		public ProcessStreamDescriptionConverter() : base("ProcessStreamDescription") { }
	}

	internal class ProcessStreamGridConverter : SummaryTextConverter<ProcessStreamGridStyle>
	{
		public ProcessStreamGridConverter() : base("FullPosition") { }
	}

	internal class ProcessStreamTagConverter : SummaryTextConverter<ProcessStreamTagAndPosition>
	{
		public ProcessStreamTagConverter() : base("ProcessStreamTag") { }
	}

	#endregion
}
