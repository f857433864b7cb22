/*
 * Holds a material density and its unit as strings, and stores them in an archive as two strings
 * after a version stamp. Each setter raises the inherited change events only on a real change, and
 * only when FromConvert is not set. DensityUnitConverter offers the units kg/m3 and t/m3 in a
 * property grid as suggestions for Unit, while still letting other text through.
 */
using System;
using System.ComponentModel;
using IxdaLio.Serialization;


namespace DorvoTec
{
	/// <summary>
	/// Value object consisting of a double and a unit string.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(DensityAndUnitConverter))]
	public class DensityAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Writes both strings straight into the fields and bypasses the setters, so no change
		/// events fire.
		/// </summary>
		public DensityAndUnit(String density, string unit)
		{
			this.density = density;
			this.unit = unit;
		}

		public DensityAndUnit( )
		{
			objectId = Guid.NewGuid();
		}

		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if(!fromConvert)
			{
				RaisePropertyChangingEvent(name);
			}
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if(!fromConvert)
			{
				RaisePropertyChangedEvent(name);
			}
		}

		[Description("The density of the material.")]
		public string Density
		{
			set 
			{
				// Equal strings are ignored, so assigning the same text again raises no events;
				// while FromConvert is set, the value changes without any events.
				if (this.density != value)
				{
					RaisePropertyChangingEvent("Density", FromConvert);
					this.density = value; 
					RaisePropertyChangedEvent("Density", FromConvert);
				}
			}
			get {return this.density; }
		}


		[TypeConverter(typeof(DensityUnitConverter))]
		public string Unit
		{
			set 
			{
				if (value != this.unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					this.unit = value; 
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
			get {return this.unit; }
		}


		private Guid objectId;
		private bool deserializing;
		private string density="0.0";
		private string unit="t/m3";

		#region ISerializable Members

		
			
		[System.ComponentModel.Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return this.objectId;
			}
		}


		protected DensityAndUnit( StructuredDeserializationArchive archive )
		{
		}

		public void Serialize( StructuredSerializationArchive archive )
		{
			// The fields follow the version stamp as density, then unit, which is the order
			// Deserialize reads.
			archive.WriteVersion( 2, 0, 0, 0 );

			archive.Write( this.density );
			archive.Write( this.unit );			
		}

		public void Deserialize( StructuredDeserializationArchive archive )
		{
			int version = archive.ReadVersion( 2, 0, 0, 0 );

			this.density = archive.ReadString();
			this.unit = archive.ReadString();
		}

		#endregion

		[System.ComponentModel.Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		#region ICloneable Members

		public object Clone( )
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	internal class DensityUnitConverter : TypeConverter
	{
		/// <summary>
		/// A single static collection answers every request for standard values.
		/// </summary>
		private static StandardValuesCollection defaultUnit = new StandardValuesCollection(new string[] {"kg/m3","t/m3"});

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returning false keeps the list as suggestions only, so a typed unit such as "g/cm3" is
		/// still accepted.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues (ITypeDescriptorContext context)
		{
			return defaultUnit;
		}
	}

}
