/*
 * Groups a vessel's length, inner and outer diameter and fill percentage into one editable value
 * with change notifications and an archive format. Each property holds a nested value object and
 * starts from its own default instance: 1.0 m for the three lengths and 100.0 for fill.
 * DimensionAndUnitConverter shows the value as one line of text holding length and inner diameter
 * with their units, and parses that same layout back. Outer diameter and fill are left out of the
 * text, so they keep their defaults on a parsed value.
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
	[TypeConverter(typeof(DimensionAndUnitConverter))]
	public class DimensionAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		public DimensionAndUnit()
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

		[Description("The length of the vessel.")]
		public LengthAndUnit Length
		{
			set 
			{
				// The inherited events fire only when a different value is assigned; assigning the
				// same value again does nothing.
				if (this.length != value)
				{
					RaisePropertyChangingEvent("Length", FromConvert);
					this.length = value; 
					RaisePropertyChangedEvent("Length", FromConvert);
				}
			}
			get {return this.length; }
		}


		
		[Description("The inner diameter of the vessel.")]
		public LengthAndUnit InnerDiameter
		{
			set 
			{
				if (this.diameter != value)
				{
					RaisePropertyChangingEvent("InnerDiameter", FromConvert);
					this.diameter = value; 
					RaisePropertyChangedEvent("InnerDiameter", FromConvert);
				}
			}
			get {return this.diameter; }
		}


		[Description("The outer diameter of the vessel.")]
		public LengthAndUnit OuterDiameter
		{
			set 
			{
				if (this.outerdiameter != value)
				{
					RaisePropertyChangingEvent("OuterDiameter", FromConvert);
					this.outerdiameter = value; 
					RaisePropertyChangedEvent("OuterDiameter", FromConvert);
				}
			}
			get {return this.outerdiameter; }
		}

		[Description("Percentage of the total volume that is filled by solids and/or liquids.")]
		public ValueAndPercentage Fill
		{
			set 
			{
				if (this.fill != value)
				{
					RaisePropertyChangingEvent("Fill", FromConvert);
					this.fill = value; 
					RaisePropertyChangedEvent("Fill", FromConvert);
				}
			}
			get {return this.fill; }
		}

		private Guid objectId;
		private bool deserializing;
		/// <summary>
		/// Every new instance gets its own nested objects here, and the converter writes into these
		/// through Length.Length and InnerDiameter.Length.
		/// </summary>
		private LengthAndUnit length = new LengthAndUnit("1.0", "m");
		private LengthAndUnit diameter = new LengthAndUnit("1.0", "m");
		private LengthAndUnit outerdiameter = new LengthAndUnit("1.0", "m");
		private ValueAndPercentage fill = new ValueAndPercentage("100.0");

		#region ISerializable Members

		
			
		[System.ComponentModel.Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return this.objectId;
			}
		}


		protected DimensionAndUnit( StructuredDeserializationArchive archive )
		{
		}

		public void Serialize( StructuredSerializationArchive archive )
		{
			// Nested objects are written as length, inner diameter, fill, then outer diameter.
			// Deserialize reads them in this exact order, so the sequence must not change.
			archive.WriteVersion( 2, 0, 0, 2 );

			archive.WriteObject( this.length );
			archive.WriteObject( this.diameter );
			archive.WriteObject( this.fill );
			archive.WriteObject( this.outerdiameter );


		}

		public void Deserialize( StructuredDeserializationArchive archive )
		{
			int version = archive.ReadVersion( 2, 0, 0, 2 );
			// The "as" cast leaves the field null if the archive holds an object of another type
			// at that position.
			this.length = archive.ReadObject() as LengthAndUnit;
			this.diameter = archive.ReadObject() as LengthAndUnit;
			this.fill = archive.ReadObject() as ValueAndPercentage;
			this.outerdiameter = archive.ReadObject() as LengthAndUnit;
		}

		#endregion

		[System.ComponentModel.Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// This is a shallow copy: the clone shares the same nested LengthAndUnit and
		/// ValueAndPercentage objects, so editing clone.Length.Length also changes the original.
		/// </summary>
		public object Clone( )
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	/// <summary>
	/// Being expandable, the value also appears in a property grid as sub-properties, beside the
	/// single-line text form.
	/// </summary>
	internal class DimensionAndUnitConverter : ExpandableObjectConverter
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
					// Splitting on commas expects the ConvertTo layout. For "L: 2.5, m, ID: 1.2,
					// m" it gives ["L: 2.5", " m", " ID: 1.2", " m"], so length 2.5 m and inner
					// diameter 1.2 m.
					pieces=data.Split(',');
					DimensionAndUnit vu = new DimensionAndUnit();
					// While this flag is set, the new object raises no change events.
					vu.FromConvert = true;
					// The new value is attached to the element being edited only when that element
					// is a Custom2DElement.
					if(context.Instance is Custom2DElement)
					{
						vu.Parent=(Element) context.Instance;
					}
					// The first part is length.
					string[] pieces2 = new String[6];
					pieces2=pieces[0].Split(':');
					// The text after the colon becomes the length, so "L: 2.5" yields "2.5".
					vu.Length.Length=pieces2[1].Trim();

					// The second piece is unit.
					vu.Length.Unit=pieces[1].Trim();

					// Third and fourth pieces are inner diameter and its unit.
					pieces2=pieces[2].Split(':');
					vu.InnerDiameter.Length=pieces2[1].Trim();
					vu.InnerDiameter.Unit = pieces[3].Trim();

					int index = pieces[2].IndexOf(':');
					vu.FromConvert = false;
					return vu;
				}
				catch {}
				// A failure at any step inside the try, such as a missing piece, ends up here as
				// an ArgumentException that quotes the input.
				throw new ArgumentException("Cannot convert '" + (string)value + "' to type DimensionUnit");            }
			return base.ConvertFrom(context, culture, value);        }

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,  object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is DimensionAndUnit)
			{
				DimensionAndUnit vu = ((DimensionAndUnit)value);
				// Only length and inner diameter are written, so this text cannot carry outer
				// diameter or fill.
				return "L: "+vu.Length.Length.ToString()+", "+vu.Length.Unit + ", ID: " + vu.InnerDiameter.Length+", "+vu.InnerDiameter.Unit;            }
			return base.ConvertTo(context, culture, value, destinationType);        }	


	}

}
