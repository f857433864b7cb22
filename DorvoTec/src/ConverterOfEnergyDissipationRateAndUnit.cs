namespace DorvoTec
{
  using System;
  using System.ComponentModel;

  [TypeConverter(typeof(EvaporationRateAndUnitConverter))]
  public class EvaporationRateAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
  {
    /// <summary>
    /// Default rate text. The unit default below is the first entry in
    /// EvaporationRateUnitConverter's list.
    /// </summary>
    private string evporationRate = "0.0";
    private string unit = "t/hr";
    private eEvapSwitch evaporate = eEvapSwitch.No;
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

    public string EvaporationRate
    {
      get
      {
        return this.evporationRate;
      }

      set
      {
        if ( value != this.evporationRate )
        {
          this.RaisePropertyChangingEvent ( "EvaporationRate", this.FromConvert );
          this.evporationRate = value;
          this.RaisePropertyChangedEvent ( "EvaporationRate", this.FromConvert );
        }
      }
    }

    [Description ( "Determines whether the off gas is saturated in water vapour or not." )]
    public eEvapSwitch OffGasSaturated
    {
      set
      {
        if ( value != this.evaporate )
        {
          this.RaisePropertyChangingEvent ( "OffGasSaturated", this.FromConvert );
          this.evaporate = value;
          this.RaisePropertyChangedEvent ( "OffGasSaturated", this.FromConvert );
        }
      }

      get
      {
        return this.evaporate;
      }
    }

    [TypeConverter ( typeof ( EvaporationRateUnitConverter ) )]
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


    public EvaporationRateAndUnit () : base ()
    {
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

    protected EvaporationRateAndUnit ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
    }

    public void Serialize ( IxdaLio.Serialization.StructuredSerializationArchive archive )
    {
      archive.WriteVersion ( 2 , 0 , 0 , 2 );
      archive.Write ( this.evporationRate );
      archive.Write ( this.unit );
      // Stored as its integer value and cast back on read, so saved archives depend on the numeric
      // values of eEvapSwitch.
      archive.Write ( ( int ) this.evaporate );
    }

    public void Deserialize ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
      var ver = archive.ReadVersion ( 2 , 0 , 0 , 2 );
      this.evporationRate = archive.ReadString ();
      this.unit = archive.ReadString ();
      if ( ver > IxdaLio.Serialization.DottedVersion.BuildVersion ( 1 , 0 , 0 , 0 ) )
      {
        this.evaporate = ( eEvapSwitch ) archive.ReadInt32 ();
      }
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

    /// <summary>
    /// Writes the argument e, not this instance. An EvaporationList element is created from
    /// prmList's owning document, filled with one switch parameter node, and appended as the last
    /// child of prmList.
    /// </summary>
    public void XmlWriteEvaporation ( EvaporationRateAndUnit e , System.Xml.XmlElement prmList )
    {

      System.Xml.XmlElement subPrmList = prmList.OwnerDocument.CreateElement ( "EvaporationList" );

      CycadXml cycadXml = new CycadXml ();
      {
        // The switch is written as the enum member name from ToString, not as its number.
        cycadXml.AppendXmlParameterSwitchNode ( subPrmList , "Evaporation Rate" , ( e.EvaporationRate ) , ( e.Unit ) , ( e.OffGasSaturated.ToString () ) );
      }
      prmList.AppendChild ( subPrmList );

    }
  }

  /// <summary>
  /// A converter that is used for the evaporation rate units
  /// </summary>
  class EvaporationRateUnitConverter : TypeConverter
  {
    private static StandardValuesCollection defaultUnit = new StandardValuesCollection ( new string [] { "t/hr" , "kg/s" , "kg/hr" , "kg/d"} );
    public override bool GetStandardValuesSupported ( ITypeDescriptorContext context )
    {
      return true;
    }

    public override bool GetStandardValuesExclusive ( ITypeDescriptorContext context )
    {
      // Unit text typed outside the list is also allowed.
      return false;
    }

    /// <summary>
    /// Gets a collection of standard evaporation rate units.
    /// </summary>
    /// <param name="context">Description of an exception use</param>
    /// <returns> StandardValuesCollection of available values</returns>
    public override StandardValuesCollection GetStandardValues ( ITypeDescriptorContext context )
    {
      return EvaporationRateUnitConverter.defaultUnit;
    }
  }
}
