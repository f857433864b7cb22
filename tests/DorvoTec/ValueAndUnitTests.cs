/*
 * Checks how the unit conversion table and the converter for a length with a unit behave. A value
 * is multiplied by a factor to move it between units. The converter reads "number, unit" text and
 * uses a default for whichever part is missing.
 */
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
		[Fact]
		public void FactorsConvertBetweenListedUnitsAndPassUnlistedOnes()
		{
			UnitConversionFactors factors = new UnitConversionFactors();

			// 36 t/hr times the factor must give 10 kg/s, so the factor is 1000/3600. The reverse
			// factor turns 10 back into 36, checked to nine decimals.
			Assert.Equal(10.0, 36.0 * factors.Factor("t/hr", "kg/s"), 9);
			Assert.Equal(36.0, 10.0 * factors.Factor("kg/s", "t/hr"), 9);
			Assert.Equal(1000.0, factors.Factor("t/m3", "kg/m3"));
			// A pair of units not in the table gives a factor of 1, so the value passes through
			// unchanged.
			Assert.Equal(1.0, factors.Factor("t/hr", "furlong"));
		}

		[Fact]
		public void ConverterTextWithoutUnitOrNumberTakesTheDefaults()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(LengthAndUnit));

			// The text after the comma is empty, so the unit falls back to m; writing the value
			// back gives "95, m".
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
