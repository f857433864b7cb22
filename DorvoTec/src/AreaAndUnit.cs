/*
 * Holds an area value and its unit as strings, plus a numeric area1 field, for editing through the
 * AreaAndUnitConverter and AreaUnitConverter type converters. The Area and Unit setters raise the
 * BaseValue change events only when FromConvert is false, so values filled in by a converter raise
 * no events. Serialize and Deserialize must agree on field order: area, then unit, then area1.
 * Clone makes a shallow copy, so the copy carries the same ObjectId.
 */
using System;
using System.ComponentModel;

namespace DorvoTec
{
  /// <summary>
  /// This class encapsulates the q(area) per unit data in the hydraulic jump
  /// </summary>
  [Serializable]
  [TypeConverter ( typeof ( AreaAndUnitConverter ) )]
  public class AreaAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
  {
    private double area1 = 0;

    private string area = "0.0";
    private string unit = "m2";
    private Guid objectId;
    private bool deserializing;
    /// <summary>
    /// Property cahged event raising.
    /// The Hydraulic Jump component is not allowed to change value itself. 
    /// It just displays data sent by Turbulent Flow computations. 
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

    public string Area
    {
      get
      {
        return this.area;
      }

      set
      {
        // Ordinal string comparison, so changing "0.0" to "0.00" counts as a change and raises
        // events.
        if ( value != this.area )
        {
          this.RaisePropertyChangingEvent ( "Area", this.FromConvert );
          this.area = value;
          this.RaisePropertyChangedEvent ( "Area", this.FromConvert );
        }
      }
    }

    [TypeConverter ( typeof ( AreaUnitConverter ) )]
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


    public AreaAndUnit () : base ()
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

    /// <summary>
    /// The archive constructor assigns nothing, so objectId stays Guid.Empty. Deserialize does not
    /// restore it either, because the archive holds no identifier.
    /// </summary>
    protected AreaAndUnit ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
    }

    public void Serialize ( IxdaLio.Serialization.StructuredSerializationArchive archive )
    {
      archive.WriteVersion ( 2 , 0 , 0 , 1 );
      archive.Write ( this.area );
      archive.Write ( this.unit );
      archive.Write ( this.area1 );
    }

    public void Deserialize ( IxdaLio.Serialization.StructuredDeserializationArchive archive )
    {
      var ver = archive.ReadVersion ( 2 , 0 , 0 , 1 );
      this.area = archive.ReadString ();
      this.unit = archive.ReadString ();
      if ( ver > IxdaLio.Serialization.DottedVersion.BuildVersion ( 2 , 0 , 0 , 0 ) )
      {
        this.area1 = archive.ReadDouble ();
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

  }
}
