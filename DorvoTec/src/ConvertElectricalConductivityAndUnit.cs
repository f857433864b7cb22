namespace DorvoTec
{
  using System;
  using System.ComponentModel;

  [TypeConverter ( typeof ( ElectricalConductivityAndUnitConverter ) )]
  public class ElectricalConductivityAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
  {
    private string electricalConductivity = "0.0";
    /// <summary>
    /// Default unit matches the first entry of ElectricalConductivityUnitConverter's list.
    /// </summary>
    private string unit = "1/(ohm m)";
    private Guid objectId;
    private bool deserializing;
    /// <summary>
    /// Property cahged event raising.
    /// </summary>
    /// <param name="name"> Property name </param>
    /// <param name="fromConvert"> Bool whether flow should be changed or not </param>
    private void RaisePropertyChangingEvent ( string name, bool fromConvert )
    {
      // When FromConvert is true the call is dropped entirely, so neither the changing nor the
      // changed event reaches listeners.
      if ( !fromConvert )
        RaisePropertyChangingEvent ( name );
    }

    private void RaisePropertyChangedEvent ( string name, bool fromConvert )
    {
      if ( !fromConvert )
        RaisePropertyChangedEvent ( name );
    }

    public string ElectricalConductivity
    {
      get
      {
        return this.electricalConductivity;
      }

      set
      {
        if ( value != this.electricalConductivity )
        {
          this.RaisePropertyChangingEvent ( "ElectricalConductivity", this.FromConvert );
          this.electricalConductivity = value;
          this.RaisePropertyChangedEvent ( "ElectricalConductivity", this.FromConvert );
        }
      }
    }

    [TypeConverter ( typeof ( ElectricalConductivityUnitConverter ) )]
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


    public ElectricalConductivityAndUnit () : base ()
    {
      // Each instance made this way gets a fresh identifier. Clone copies it, so clones share it.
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

    protected ElectricalConductivityAndUnit ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
    }

    public void Serialize ( IxdaLio.Serialization.StructuredSerializationArchive archive )
    {
      archive.WriteVersion ( 2 , 0 , 0 , 0 );
      archive.Write ( this.electricalConductivity );
      archive.Write ( this.unit );
    }

    public void Deserialize ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
      // Reads in the order Serialize writes: version first, then value, then unit. Reordering
      // either method breaks reading of existing archives.
      var ver = archive.ReadVersion ( 2 , 0 , 0 , 0 );
      this.electricalConductivity = archive.ReadString ();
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
  class ElectricalConductivityUnitConverter : TypeConverter
  {
    /// <summary>
    /// Built once and shared by every instance of this converter.
    /// </summary>
    private static StandardValuesCollection defaultUnit = new StandardValuesCollection ( new string [] { "1/(ohm m)" , "Siemens/m" } );
    public override bool GetStandardValuesSupported ( ITypeDescriptorContext context )
    {
      return true;
    }

    public override bool GetStandardValuesExclusive ( ITypeDescriptorContext context )
    {
      // Non-exclusive, so the grid also accepts unit text typed by hand that is not in the list.
      // Nothing here limits Unit to these values.
      return false;
    }

    /// <summary>
    /// Gets a collection of standard electrical conductivity units.
    /// </summary>
    /// <param name="context">Description of an exception use</param>
    /// <returns> StandardValuesCollection of available values</returns>
    public override StandardValuesCollection GetStandardValues ( ITypeDescriptorContext context )
    {
      return ElectricalConductivityUnitConverter.defaultUnit;
    }
  }
}
