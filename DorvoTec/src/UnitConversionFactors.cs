/*
 * Holds two lookup tables for engineering units. UnitConversionFactors turns a pair of unit
 * strings into a multiplicative factor by scanning text rows. MeasurementUnits exposes fixed
 * arrays of unit names for each kind of quantity. Pairs absent from the table convert with factor
 * 1.0, so a missing row is never signalled to the caller.
 */
using System;

namespace DorvoTec
  {
  /// <summary>
  /// Each row of Table reads "from,to,factor", where a value in from times factor gives the value
  /// in to. For example, "t/hr,kg/s,0.2777…" turns 36 t/hr into 10 kg/s, and "kg/s,t/hr,3.6" turns
  /// it back. The "\0" row ends the table.
  /// </summary>
  public class UnitConversionFactors
    {
    // expandable format -- simply put in a line and return as needed, no numeric limit
    private string[] Table = new string[]{
      "t/hr,t/hr,1.0",
      "kg/s,kg/s,1.0",
      "kg/hr,kg/hr,1.0",
      "kg/min,kg/min,1.0",
      "kg/d,kg/d,1.0",
      "kg/batch,kg/batch,1.0",
      "t/hr,kg/s,0.2777777777777777777777777777",
      "kg/s,t/hr,3.6",
      "t/hr,kg/hr,1000.0",
      "kg/hr,t/hr,0.001",
      "kg/s,kg/hr,3600.0",
      "kg/hr,kg/s,0.00027777777777777777777777777",
      "t/hr,kg/batch,1000.0",
      "kg/batch,t/hr,0.001",
      "t/hr,kg/d,24000.0",
      "kg/d,t/hr,0.000041666666666666666667",
      "kg/s,kg/d,86400",
      "kg/d,kg/s,0.000011574074074074074074",
      "kg/hr,kg/d,24.0",
      "kg/d,kg/hr,0.0416666666666666666666666666667",
      "kg/min,kg/d,1440",
      "kg/d,kg/min,0.00069444444444444444444444",
      "kg/batch,kg/d,1.0",
      "kg/d,kg/batch,1.0",
      "kg/batch,kg/hr,1.0",
      "kg/hr,kg/batch,1.0",
      "kg/batch,kg/s,1.0",
      "kg/s,kg/batch,1.0",
      "m3/hr,m3/s,0.0002777777777777",
      "m3/s,m3/hr,3600.0",
      "m3/hr,L/min,16.66666666666667",
      "L/min,m3/hr,0.06",
      "m3/s,L/min,60000.0",
      "L/min,m3/s,1.66666666666667e-5",
      "m3/hr,m3/hr,1",
      "m3/s,m3/s,1",
      "L/min,L/min,1",
      "m3/batch,m3/batch,1",
      "m3/batch,m3/s,0.0002777777777777",
      "m3/s,m3/batch,3600.0",
      "m3/batch,L/min,16.66666666666667",
      "L/min,m3/batch,0.06",
      "t/m3,t/m3,1.0",
      "kg/m3,kg/m3,1.0",
      "t/m3,kg/m3,1000.0",
      "kg/m3,t/m3,0.001",
      "g/L,mg/L,1000.0",
      "mg/L,g/L,0.001",
      "kg/m3,g/L,1.0",
      "g/L,kg/m3,1.0",
      "kg/m3,mg/L,1000.0",
      "mg/L,kg/m3,0.001",
      "t,kg,1000.0",
      "kg,t,0.001",
      "t,g,1000000.0",
      "g,t,0.000001",
      "kg,g,1000.0",
      "g,kg,0.001",
      "kg,kg,1.0",
      "t,t,1.0",
      "\0",
      };

    public UnitConversionFactors()
      {
      }

    /// <summary>
    /// Returns the factor from the first row whose from and to equal the arguments exactly, using
    /// case-sensitive ordinal comparison. Rows are directional, which is why both directions are
    /// listed. Factor("kg","t") gives 0.001, while an unlisted pair such as ("t/hr","L/min") gives
    /// 1.0.
    /// </summary>
    public double Factor(string from, string to)
      {
      // New rows must go before the "\0" sentinel, because the loop breaks as soon as it reaches
      // it.
      for (int i=0;i<1000;i++)
        {
        if(Table[i] == "\0") break;
        // Each row splits into three comma-separated parts, since no unit name contains a comma.
        string[] parts = Table[i].Split(',');
        // The factor text is parsed with the invariant culture, so the '.' decimal point reads
        // correctly under any regional settings.
        if(parts[0] == from && parts[1] == to)
        return double.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
        }
      // no factor found -- return 1
      return 1.0;
      }
    }

  /// <summary>
  /// Lists the unit names offered for each kind of quantity. Each getter returns the field's array
  /// itself, so a change made through it is seen by every later read of that property on the same
  /// instance.
  /// </summary>
  public class MeasurementUnits
    {
    /// <summary>
    /// Holds the same five names as flowUnits but as a separate array, so changing one leaves the
    /// other unchanged.
    /// </summary>
    private string[] flowTotalUnits = new string[]{"t/hr","kg/s","kg/hr","kg/d","kg/batch"};
    private string[] flowUnits = new string[]{"t/hr","kg/s","kg/hr","kg/d","kg/batch"};
    private string[] temperatureUnits = new string[]{"Celcius","Fahrenheit","Kelvin"};
    private string[] pressureUnits = new string[]{"kPa G","kPa A","atm G","bar"};
    private string[] enthalpyUnits = new string[]{"kW","MW"};
    private string[] humidityUnits = new string[]{"kg/kg da","% sat"};
    private string[] moistureUnits = new string[]{"% mass","% vol", "% mass dry"};
    private string[] phUnits = new string[]{"(none)"};
    private string[] redoxUnits = new string[]{"mV SHE","mV SCE"};
    /// <summary>
    /// Only m3/hr, m3/s, L/min and m3/batch from this list have rows in the conversion table;
    /// Factor returns 1.0 for the others.
    /// </summary>
    private string[] volFlowUnits = new string[]{"m3/hr","m3/s","L/min","L/d","Nm3/hr","m3/batch"};
    private string[] volFlowGasUnits = new string[]{"m3/hr","Nm3/hr","m3/batch"};
    private string[] volFlowGasNormalUnits = new string[]{"Nm3/hr","Nm3/s"};
    private string[] densityUnits = new string[]{"t/m3","kg/m3"};
    private string[] solidCompositionUnits = new string[]{"%","g/t","g/100t","ppm"};
    private string[] liquidCompositionUnits = new string[]{"%","% vol","% mol", "g/L"};
    private string[] aqueousCompositionUnits = new string[]{"g/L","mg/L"};
    private string[] gasCompositionUnits = new string[]{"% vol"};
    private string[] bacteriaCompositionUnits = new string[]{"count"};

    public string[] FlowTotalUnits
      {
      get { return flowTotalUnits; }
      }

    public string[] FlowUnits
      {
      get { return flowUnits; }
      }

    public string[] TemperatureUnits
      {
      get { return temperatureUnits; }
      }

    public string[] PressureUnits
      {
      get { return pressureUnits; }
      }

    public string[] EnthalphyUnits
      {
      get { return enthalpyUnits; }
      }

    public string[] HumidityUnits
      {
      get { return humidityUnits; }
      }


    public string[] MoistureUnits
      {
      get { return moistureUnits; }
      }

    public string[] pHUnits
      {
      get { return phUnits; }
      }

    public string[] RedoxUnits
      {
      get { return redoxUnits; }
      }

    public string[] VolFlowUnits
      {
      get { return volFlowUnits;}
      }

    public string[] VolFlowGasUnits
      {
      get { return volFlowGasUnits;}
      }

    public string[] VolFlowGasNormalUnits
      {
      get { return volFlowGasNormalUnits;}
      }

    public string[] DensityUnits
      {
      get { return densityUnits;}
      }

    public string[] SolidCompositionUnits
      {
      get { return solidCompositionUnits;}
      }

    public string[] LiquidCompositionUnits
      {
      get { return liquidCompositionUnits;}
      }

    public string[] AqueousCompositionUnits
      {
      get { return aqueousCompositionUnits;}
      }

    public string[] GasCompositionUnits
      {
      get { return gasCompositionUnits;}
      }

    public string[] BacteriaCompositionUnits
      {
      get { return bacteriaCompositionUnits;}
      }


    }
  }
