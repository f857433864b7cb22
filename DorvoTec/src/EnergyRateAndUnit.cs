namespace DorvoTec
{
  using System;
  using System.Globalization;
  using System.ComponentModel;
  using System.Collections;

  [TypeConverter ( typeof ( EnergyRateAndUnitConverter ) )]
  public class EnergyRateAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
  {
    private string energyRate = "0.0";
    private string unit = "MW";
    private Guid objectId;
    private bool deserializing;
    /// <summary>
    /// Property cahged event raising.
    /// </summary>
    /// <param name="name"> Property name </param>
    /// <param name="fromConvert"> Bool whether flow should be changed or not </param>
    private void RaisePropertyChangingEvent ( string name, bool fromConvert )
    {
      if ( !fromConvert )
        RaisePropertyChangingEvent ( name );
    }

    private void RaisePropertyChangedEvent ( string name, bool fromConvert )
    {
      if ( !fromConvert )
        RaisePropertyChangedEvent ( name );
    }

    [TypeConverter ( typeof ( EnergyRateConverter ) )]
    public string EnergyRate
    {
      get
      {
        return this.energyRate;
      }

      set
      {
        if ( value != this.energyRate )
        {
          this.RaisePropertyChangingEvent ( "EnergyRate", this.FromConvert );
          this.energyRate = value;
          this.RaisePropertyChangedEvent ( "EnergyRate", this.FromConvert );
        }
      }
    }

    [TypeConverter ( typeof ( EnergyRateUnitConverter ) )]
    public string Unit
    {
      get
      {
        return this.unit;
      }

      set
      {
        if ( value != this.unit )
        {
          this.RaisePropertyChangingEvent ( "Unit", this.FromConvert );
          this.unit = value;
          this.RaisePropertyChangedEvent ( "Unit", this.FromConvert );
        }
      }
    }


    public EnergyRateAndUnit () : base ()
    {
      // Each instance gets its own identifier, including every value produced by ConvertFrom.
      this.objectId = Guid.NewGuid ();
    }

    [System.ComponentModel.Browsable ( false )]
    public Guid ObjectId
    {
      get
      {
        return this.objectId;
      }
    }

    protected EnergyRateAndUnit ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
    }

    public void Serialize ( IxdaLio.Serialization.StructuredSerializationArchive archive )
    {
      archive.WriteVersion ( 2 , 0 , 0 , 0 );
      archive.Write ( this.energyRate );
      archive.Write ( this.unit );
    }

    public void Deserialize ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
      var ver = archive.ReadVersion ( 2 , 0 , 0 , 0 );
      this.energyRate = archive.ReadString ();
      this.unit = archive.ReadString ();
    }

    [System.ComponentModel.Browsable ( false )]
    public bool Deserializing
    {
      get
      {
        return this.deserializing;
      }

      set
      {
        this.deserializing = value;
      }
    }

    public object Clone ()
    {
      return this.MemberwiseClone ();
    }
  }
  /// <summary>
  /// Expandable, so the grid shows EnergyRate and Unit as child rows as well as the combined text.
  /// </summary>
  class EnergyRateAndUnitConverter : ExpandableObjectConverter
  {
    public override bool CanConvertFrom ( ITypeDescriptorContext context, Type sourceType )
    {
      if ( sourceType == typeof ( string ) )
        return true;
      return base.CanConvertFrom ( context , sourceType );
    }

    public override object ConvertFrom ( ITypeDescriptorContext context, CultureInfo culture, object value )
    {
      if ( value is string )
      {
        try
        {
          string s = (string)value;
          // Splits at the first comma only. For "12.5, kW", pos is 4 and the value part is "12.5".
          // Then num = 8 - 1 - 4 = 3 characters, " kW", which is trimmed to "kW".
          int pos = s.IndexOf ( ',' );
          string areaString = "";
          string unitString = "";
          if ( pos != -1 )
          {
            areaString = s.Substring ( 0 , pos );
            int num = s.Length - 1 - pos;
            unitString = s.Substring ( pos + 1 , num );
            unitString = unitString.Trim ();
            // A trailing comma with nothing after it, as in "12.5,", falls back to MW.
            if ( unitString == "" )
              unitString = "MW";
          }
          else
          {
            // With no comma the whole text is the value; for example, "7" gives rate "7" in MW.
            areaString = s.Trim ();
            unitString = "MW";
          }

          EnergyRateAndUnit convVal = new EnergyRateAndUnit ();
          // Suppresses the change events while the new object is filled. The flag is cleared again
          // just before returning.
          convVal.FromConvert = true;
          // Attaches the new value to the element being edited when the grid's instance is a
          // Custom2DElement. Otherwise Parent is left unset.
          if ( context != null && context.Instance is IxdaLio.CycadDOM.Custom2DElement )
          {
            convVal.Parent = (IxdaLio.CycadDOM.Element)context.Instance;
          }
          double testNum = 0;
          // Parses with the current thread culture rather than the culture argument. The parsed
          // number itself is discarded, and the trimmed text is what gets stored.
          bool parseOK = double.TryParse ( areaString , out testNum );
          if ( parseOK )
          {
            convVal.EnergyRate = ( areaString.Trim () );
          }
          else
          {
            // For non-numeric text such as "abc, kW", EnergyRate stays at its default "0.0" while
            // Unit still becomes "kW".
            areaString = "0.0";
          }
          convVal.Unit = ( unitString.Trim () );
          convVal.FromConvert = false;
          return convVal;
        }
        catch
        {
        }
        // Any exception thrown in the try block above is swallowed and replaced by this
        // ArgumentException.
        throw new ArgumentException ( "Cannot convert '" + (string)value + "' to type TemperatureUnit" );
      }
      return base.ConvertFrom ( context , culture , value );
    }

    public override object ConvertTo ( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
    {
      if ( destinationType == typeof ( string ) && value is EnergyRateAndUnit )
      {
        EnergyRateAndUnit d = (EnergyRateAndUnit)value;
        // Produces the "value, unit" text that ConvertFrom reads back; for example, rate "12.5"
        // and unit "kW" give "12.5, kW".
        return ( ( d.EnergyRate.ToString () ) + ", " + d.Unit );
      }
      return base.ConvertTo ( context , culture , value , destinationType );
    }
  }
  /// <summary>
  /// A converter that is used for the EnergyRate  unit
  /// </summary>
  class EnergyRateUnitConverter : TypeConverter
  {
    private static StandardValuesCollection defaultUnit = new StandardValuesCollection ( new string [] { "MW", "kW", "BTU/hr" } );
    public override bool GetStandardValuesSupported ( ITypeDescriptorContext context )
    {
      return true;
    }

    public override bool GetStandardValuesExclusive ( ITypeDescriptorContext context )
    {
      // Typed units other than MW, kW and BTU/hr are accepted as text.
      return false;
    }

    /// <summary>
    /// Gets a collection of standard power values.
    /// </summary>
    /// <param name="context">Description of an exception use</param>
    /// <returns> StandardValuesCollection of available values</returns>
    public override StandardValuesCollection GetStandardValues ( ITypeDescriptorContext context )
    {
      return EnergyRateUnitConverter.defaultUnit;
    }
  }
  class EnergyRateConverter : TypeConverter
  {
    private static StandardValuesCollection defaultValues = new StandardValuesCollection ( new string [] { "0.0" , "0.1" , "0.2" } );
    public override object ConvertFrom ( ITypeDescriptorContext context, CultureInfo culture, object value )
    {
      // Adds no parsing of its own; the base TypeConverter handles the call.
      return base.ConvertFrom ( context , culture , value );

    }
    public override bool GetStandardValuesSupported ( ITypeDescriptorContext context )
    {
      return true;
    }

    public override bool GetStandardValuesExclusive ( ITypeDescriptorContext context )
    {
      return false;
    }

    /// <summary>
    /// Gets a collection of energy rate values.
    /// </summary>
    /// <param name="context">Description of an exception use</param>
    /// <returns> StandardValuesCollection of available values</returns>
    public override StandardValuesCollection GetStandardValues ( ITypeDescriptorContext context )
    {
      // Builds a new list on each call: 50 doubles i * 0.1 for i from 0 to 49, so from 0 up to
      // about 4.9. Binary rounding shows in some entries, such as 3 * 0.1 giving
      // 0.30000000000000004.
      ArrayList list = new ArrayList ();
      for ( int i = 0 ; i < 50 ; i++ )
      {
        list.Add ( i * 0.1 );
      }
      return new StandardValuesCollection ( list );
    }
  }
}
