/*
 * Describes a vessel's total volume, the share of it that holds liquid, and a unit, keeping the
 * liquid volume no larger than the total. Both volume setters parse the new text as a double
 * before changing anything, then check the two values against each other and adjust the other
 * property when liquid would exceed total. VolumeGas is derived on each read as the difference
 * between the two. Deserialize reads newer fields only for archives above certain versions.
 * VolumeAndUnitConverter turns the value into "Total: …, unit, Liq: …, unit" and parses that text
 * back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Value object consisting of a double and a unit string.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(VolumeAndUnitConverter))]
	public class VolumeAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		public VolumeAndUnit()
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

		[Description("The total volume of the vessel.")]
		public string Volume
		{
			set 
			{
				if (this.volume != value)
				{
					// Parsing first means text that is not a number throws before any event or
					// change, and the stored volume stays as it was.
					Double.Parse((string)value);
					RaisePropertyChangingEvent("Volume", FromConvert);
					this.volume = value; 
					RaisePropertyChangedEvent("Volume", FromConvert);
				
					// Be sure that the liquid volume doesn't exceed the
					//  volume of the vessel.
					double vl = Double.Parse((string)this.volumeLiquid);
					double v = Double.Parse((string)this.volume);

					// Lowering the total below the liquid volume clamps the liquid. With liquid
					// "15" and volume set to "10", VolumeLiquid becomes "10"; its own check then
					// finds 10 > 10 false and stops there.
					if (vl > v)
					{
						RaisePropertyChangingEvent("Volume", FromConvert);
						this.VolumeLiquid = this.volume;
						RaisePropertyChangedEvent("Volume", FromConvert);
					}
				}
			}
			get {return this.volume; }
		}

		[TypeConverter(typeof(VolumeUnitConverter))]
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

		[Description("Percentage of the total volume that is active")]
		[Browsable(false)]
		public ValueAndPercentage Utilisation 
		{ 
			set 
			{
				if (this.utilisation != value)
				{
					RaisePropertyChangingEvent("Utilisation", FromConvert);
					this.utilisation = value; 
					RaisePropertyChangedEvent("Utilisation", FromConvert);
				}
			}
			get {return this.utilisation; }
		}
			
		[Description("The volume of this vessel that is liquid or slurry.")]
		public string VolumeLiquid
		{
			set 
			{
				if (this.volumeLiquid != value)
				{
					Double.Parse((string)value);
					RaisePropertyChangingEvent("VolumeLiquid", FromConvert);
					this.volumeLiquid = value; 
					RaisePropertyChangedEvent("VolumeLiquid", FromConvert);

					// Be sure that the liquid volume doesn't exceed the
					//  volume of the vessel.
					double vl = Double.Parse((string)this.volumeLiquid);
					double v = Double.Parse((string)this.volume);

					// Here raising the liquid volume grows the total instead. With volume "10" and
					// liquid set to "12", Volume becomes "12", and that setter's check finds 12 >
					// 12 false and stops.
					if (vl > v)
					{
						RaisePropertyChangingEvent("VolumeLiquid", FromConvert);
						this.Volume = this.volumeLiquid;
						RaisePropertyChangedEvent("VolumeLiquid", FromConvert);
					}
				}
			}
			get {return this.volumeLiquid; }
		}

		[Description("The volume of the vessel that is filled with gas. This is calculated as the difference between the total volume and the live volume.")]
		public string VolumeGas
		{
			get 
			{
				// Both strings are parsed and the result is turned back into text; with volume
				// "10" and liquid "4" this returns "6". A non-numeric stored value throws here.
				return (Double.Parse((string)this.volume) - Double.Parse(this.volumeLiquid)).ToString();
			}
		}

		private Guid objectId;
		private bool deserializing;
		private string volume="0.0";
		private string unit="m3";
		private ValueAndPercentage utilisation = new ValueAndPercentage("100.0");
		private string volumeLiquid = "0.0";

		#region ISerializable Members

		
			
		[System.ComponentModel.Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return this.objectId;
			}
		}


		protected VolumeAndUnit( StructuredDeserializationArchive archive )
		{
		}

		public void Serialize( StructuredSerializationArchive archive )
		{
			// The fields follow the stamp as volume, unit, utilisation, then liquid volume, which
			// matches the read order in Deserialize.
			archive.WriteVersion( 2, 0, 0, 2 );

			archive.Write( this.volume );
			archive.Write( this.unit );
			archive.WriteObject( this.utilisation );
			archive.Write( this.volumeLiquid );
		}

		public void Deserialize( StructuredDeserializationArchive archive )
		{
			int version = archive.ReadVersion( 2, 0, 0, 2 );

			this.volume = archive.ReadString();
			this.unit = archive.ReadString();

			if(version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.utilisation = archive.ReadObject() as ValueAndPercentage;
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.volumeLiquid = archive.ReadString();
			}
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

	internal class VolumeAndUnitConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;            }
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,  CultureInfo culture, object value)
		{
			if (value is string)
			{
				try {
					string data = (string)value;
					string[] pieces = new String[6];
					// For "Total: 10, m3, Liq: 4, m3" the split gives ["Total: 10", " m3", " Liq:
					// 4", " m3"]. The fourth piece is not read, because Unit covers both volumes.
					pieces=data.Split(',');
					VolumeAndUnit vu = new VolumeAndUnit();
					vu.FromConvert = true;
					if(context.Instance is Custom2DElement)
					{
						vu.Parent=(Element) context.Instance;
					}
					// The first part is volume.
					string[] pieces2 = new String[6];
					pieces2=pieces[0].Split(':');
					// Volume is set before VolumeLiquid. So when the text has "Total: 5" and "Liq:
					// 8", the liquid setter raises the total, and both end up as 8.
					vu.Volume=pieces2[1].Trim();

					// The second piece is unit.
					vu.Unit=pieces[1].Trim();

					// Third piece is (Liquid Volume).
					int index = pieces[2].IndexOf(':');
					// Without a colon the liquid volume is skipped and stays at its current value.
					// For " Liq: 4" the colon is at index 4, and the length is 7 - 1 - 4 = 2, so
					// Substring(5, 2) gives " 4", which trims to "4".
					if (index!=-1)
					{
						int l = pieces[2].Length - 1 - index;
						string value2 = pieces[2].Substring(index+1, l);
						vu.VolumeLiquid = value2.Trim();
					}
					
					vu.FromConvert = false;
					return vu;
				}
				catch {}
				// Any exception inside the try, including a FormatException from the volume
				// setters, is replaced by this ArgumentException.
				throw new ArgumentException("Cannot convert '" + (string)value + "' to type VolumeUnit");            }
			return base.ConvertFrom(context, culture, value);        }

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,  object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is VolumeAndUnit)
			{
				VolumeAndUnit vu = ((VolumeAndUnit)value);
				// Both volumes are followed by the same Unit, since the class keeps only one unit
				// for total and liquid.
				return "Total: "+vu.Volume.ToString()+", "+vu.Unit + ", Liq: " + vu.VolumeLiquid+", "+vu.Unit;            }
			return base.ConvertTo(context, culture, value, destinationType);        }	


	}



}
