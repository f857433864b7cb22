using System;
using System.ComponentModel;
using DorvoTec;
using Xunit;

namespace CycadProcess.Tests.DorvoTecAssembly
{
	/// <summary>
	/// Values with units: the conversion factors between units, and the "value, unit" text the
	/// property grid edits them as.
	/// </summary>
	public class ValueAndUnitTests
	{
		/// <summary>
		/// The grid's context for a property of a tank (the temperature converter reads the
		/// edited instance).
		/// </summary>
		private class TankContext : ITypeDescriptorContext
		{
			public object Instance { get { return new Tank(); } }
			public IContainer Container { get { return null; } }
			public PropertyDescriptor PropertyDescriptor { get { return null; } }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return null; }
		}

		[Fact]
		public void FactorsConvertBetweenListedUnitsAndPassUnlistedOnes()
		{
			UnitConversionFactors factors = new UnitConversionFactors();

			Assert.Equal(10.0, 36.0 * factors.Factor("t/hr", "kg/s"), 9);
			Assert.Equal(36.0, 10.0 * factors.Factor("kg/s", "t/hr"), 9);
			Assert.Equal(1000.0, factors.Factor("t/m3", "kg/m3"));
			Assert.Equal(1.0, factors.Factor("t/hr", "furlong"));
		}

		[Fact]
		public void ValueAndUnitRoundTripsThroughItsConverterText()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(TemperatureAndUnit));

			ITypeDescriptorContext context = new TankContext();

			TemperatureAndUnit t = (TemperatureAndUnit)converter.ConvertFromInvariantString(context, "30, Kelvin");
			string text = converter.ConvertToInvariantString(context, t);
			TemperatureAndUnit again = (TemperatureAndUnit)converter.ConvertFromInvariantString(context, text);

			Assert.Equal("30.0000, Kelvin", text);
			Assert.Equal(t.Temperature, again.Temperature);
			Assert.Equal("Kelvin", again.Unit);
		}

		[Fact]
		public void ConverterTextWithoutUnitOrNumberTakesTheDefaults()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(LengthAndUnit));

			LengthAndUnit noUnit = (LengthAndUnit)converter.ConvertFromInvariantString("95,");
			LengthAndUnit noNumber = (LengthAndUnit)converter.ConvertFromInvariantString("wide, mm");

			Assert.Equal("95", noUnit.Length);
			Assert.Equal("m", noUnit.Unit);
			Assert.Equal("0.0", noNumber.Length);
			Assert.Equal("mm", noNumber.Unit);
			Assert.Equal("95, m", converter.ConvertToInvariantString(noUnit));
		}
	}
}
