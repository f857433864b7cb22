using System;
using IxdaLio.CycadDOM;
using System.ComponentModel;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for Diffusivity.
	/// </summary>
	[System.Serializable]
	[TypeConverter(typeof(DorvoTec.DiffusivityAndUnitConverter))]
	public class DiffusivityAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
	{
        private System.Guid objectId;

        private bool deserializing = false;

        /// <summary>
        /// Suppresses notifications while FromConvert is set, which the type converters do while
        /// they build a new instance.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }
        [Description("The Diffusivity of the material.")]
        public string Diffusivity
        { 
			get { return this.diffusivity; }
			set 
      { 
        if (this.diffusivity != value)
        {
          RaisePropertyChangingEvent("Diffusivity", this.FromConvert);
          this.diffusivity = value;
          RaisePropertyChangedEvent("Diffusivity", this.FromConvert);
        }
      }
		}
		
		[TypeConverter(typeof(DiffusivityUnitConverter))]
		public string Unit
		{
			get { return this.unit; }
			set
			{
				if (value != this.unit)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);
					this.unit = value;
					RaisePropertyChangedEvent("Unit", this.FromConvert);
				}
			}
		}

		private string diffusivity = "1.0";
		private string unit = "";

        public DiffusivityAndUnit()
        {
            this.objectId = Guid.NewGuid();
        }

        #region ICloneable Members
        
        [Browsable(false)]
        public Guid ObjectId
        {
            get { return objectId; }
        }

        #endregion

        #region IStructuredSerializable Members

        /// <summary>
        /// Unlike the public constructors, this one assigns no ObjectId. Field initializers still
        /// supply the default value and unit until Deserialize replaces them.
        /// </summary>
        protected DiffusivityAndUnit(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        { }

        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {

            // Writes the version, then value, then unit. Deserialize must read them back in this
            // same order.
            archive.WriteVersion(2, 0, 0, 0);

            archive.Write(this.diffusivity);
            archive.Write(this.unit);
        }

        /// <summary>
        /// Since serialization of an instance is handled by CycadSerializer the only
        /// part that should be serialized here is declared in the protected constructor 
        /// of this type.
        /// </summary>
        /// <param name="archive"></param>
        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);

            // Fields are assigned directly, bypassing the setters, so loading raises no change
            // events.
            this.diffusivity = archive.ReadString();
            this.unit = archive.ReadString();
        }

        #endregion

        #region ISupportInitialize Members

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of an object.  If a deeper copy is required after using 
        /// MemberwiseClone make a copy of the individual members if they are value type.
        /// In either case the Parent property must be explicitly set.
        /// </summary>
        /// <returns>A shallow copy of the cloned object</returns>
        public object  Clone()
        {
            // The copy keeps the same ObjectId as the original. Strings are immutable, so changing
            // a value on one does not affect the other.
            return this.MemberwiseClone();
        }

        #endregion
  }

	[System.Serializable]
	[TypeConverter(typeof(DorvoTec.TimeAndUnitConverter))]
	public class TimeAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
	{
        private System.Guid objectId;
        private bool deserializing = false;
        /// <summary>
        /// Same rule as the other value types: no events while FromConvert is set.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }

        public string Time
        {
            get { return this.time; }
			set 
            {
                if (value != this.time)
                {
                    RaisePropertyChangingEvent("Time", this.FromConvert);
                    this.time = value;
                    RaisePropertyChangedEvent("Time", this.FromConvert);
                }
            }
        }

        [TypeConverter(typeof(DorvoTec.TimeUnitConverter))]
		public string Unit 
        { 
			get { return this.unit; }
			set
			{
				if (value != this.unit)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);
					this.unit = value;
					RaisePropertyChangedEvent("Unit", this.FromConvert);
				}
			}
		}

		private string time = "0.0";
		private string unit = "hr";

        public TimeAndUnit()
        {
            this.objectId = Guid.NewGuid();
        }

        public TimeAndUnit(string _time, string _unit)
        {
            time = _time;
            unit = _unit;
            this.objectId = Guid.NewGuid();
        }

        #region ICloneable Members

        
        [Browsable(false)]
        public Guid ObjectId
        {
            get { return objectId; }
        }

        #endregion

        #region IStructuredSerializable Members

        /// <summary>
        /// Assigns no ObjectId, unlike the public constructors; field defaults hold until
        /// Deserialize runs.
        /// </summary>
        protected TimeAndUnit(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        { }

        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // Version 2.0.0.0
            archive.WriteVersion(2, 0, 0, 0);

            archive.Write(this.time);
            archive.Write(this.unit);
        }

        /// <summary>
        /// Since serialization of an instance is handled by CycadSerializer the only
        /// part that should be serialized here is declared in the protected constructor 
        /// of this type.
        /// </summary>
        /// <param name="archive"></param>
        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);

            this.time = archive.ReadString();
            this.unit = archive.ReadString();
        }

        #endregion

        #region ISupportInitialize Members

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of an object.  If a deeper copy is required after using 
        /// MemberwiseClone make a copy of the individual members if they are value type.
        /// In either case the Parent property must be explicitly set.
        /// </summary>
        /// <returns>A shallow copy of the cloned object</returns>
        public object  Clone()
        {
            // The copy keeps the same ObjectId as the original.
            return this.MemberwiseClone();
        }

        #endregion
    }

	internal class TimeUnitConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// False lets the user type a unit that is not in the list; the list only fills the
			// drop-down.
			return false;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return defaultUnit;
		} // GetStandardValues

		private static StandardValuesCollection defaultUnit = new StandardValuesCollection(new string[] { "s", "hr", "day", "year" });
	}

	public class ProcessUnitTypeAttribute : System.Attribute
	{
		private string processUnitType;

		/// <summary>
		/// Leaves ProcessUnitType null.
		/// </summary>
		public ProcessUnitTypeAttribute()
		{
		}

		public ProcessUnitTypeAttribute(string ProcessUnitType)
		{
			processUnitType = ProcessUnitType;
		}

		public string ProcessUnitType
		{
			get { return processUnitType; }
		}
	}

	[TypeConverter(typeof(DorvoTec.PowerAndUnitConverter))]
	public class PowerAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
	{
        private System.Guid objectId;

        private bool deserializing = false;

        /// <summary>
        /// Same rule as the other value types: no events while FromConvert is set.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }
       
        [TypeConverter(typeof(PowerConverter))]
		public string Power
		{
			get { return power; }
			set 
			{
				if (value != power)
				{
					RaisePropertyChangingEvent("Power", this.FromConvert);
					power = value;
					RaisePropertyChangedEvent("Power", this.FromConvert);
				}
			}
		}

        [TypeConverter(typeof(PowerUnitConverter))]
        public string Unit
		{
			get { return unit; }
			set 
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", this.FromConvert);
				}
			}
		}

		private string power = "0.0";
		private string unit = "kW";

		public PowerAndUnit()
		{
            this.objectId = Guid.NewGuid();
		}

		public PowerAndUnit(string power, string unit)
		{
			this.power = power;
			this.unit = unit;
            this.objectId = Guid.NewGuid();
		}

        #region ICloneable Members
        
        [Browsable(false)]
        public Guid ObjectId
        {
            get { return objectId; }
        }

        #endregion

        #region IStructuredSerializable Members

        /// <summary>
        /// Assigns no ObjectId, unlike the public constructors; field defaults hold until
        /// Deserialize runs.
        /// </summary>
        protected PowerAndUnit(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        { }

        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // Version 2.0.0.0
            archive.WriteVersion(2, 0, 0, 0);
   
            archive.Write(this.power);
            archive.Write(this.unit);
        }

        /// <summary>
        /// Since serialization of an instance is handled by CycadSerializer the only
        /// part that should be serialized here is declared in the protected constructor 
        /// of this type.
        /// </summary>
        /// <param name="archive"></param>
        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);

            this.power = archive.ReadString();
            this.unit = archive.ReadString();
        }

        #endregion

        #region ISupportInitialize Members

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of an object.  If a deeper copy is required after using 
        /// MemberwiseClone make a copy of the individual members if they are value type.
        /// In either case the Parent property must be explicitly set.
        /// </summary>
        /// <returns>A shallow copy of the cloned object</returns>
        public object  Clone()
        {
            // The copy keeps the same ObjectId as the original.
            return this.MemberwiseClone();
        }

        #endregion
    }

	[TypeConverter(typeof(DorvoTec.TemperatureAndUnitConverter))]
	public class TemperatureAndUnit : BaseValue, ICloneable, IxdaLio.Serialization.IInlineSerialization
	{
		private static int decimals = 4;
        private System.Guid objectId;
        private bool deserializing = false;
        
        /// <summary>
        /// Same rule as the other value types: no events while FromConvert is set.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }

        public string Temperature
        {
			get
			{
				double res;

				// Control the text that is displayed. We should not change the field in any way
				// as it may be used by other pieces of code, i.e. convert it back to double
				// and back into a modified string
				if (Double.TryParse(temperature, out res))
				{
					// Only the returned text is formatted; the stored text is left untouched. With
					// precision "{0:f4}", stored "25.0" is returned as "25.0000". Text that does
					// not parse is returned as is.
					return string.Format(this.precision, res);
				}
				else
				{
					return temperature;
				}
			}
			set 
			{
				if (this.temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", this.FromConvert);
                    this.temperature = value;
                    RaisePropertyChangedEvent("Temperature", this.FromConvert);
                }
			}
		}

		[TypeConverter(typeof(TemperatureUnitConverter))]
		public string Unit 
		{
			get { return this.unit; }
			set 
			{
				if (this.unit != value)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);
					this.unit = value;
					RaisePropertyChangedEvent("Unit", this.FromConvert);
				}
			}
		}

		private string temperature = "25.0";
		private string unit = "Celcius";
		/// <summary>
		/// Built per instance from the static decimals, so 4 gives "{0:f4}".
		/// </summary>
		private string precision = "{0:f" + TemperatureAndUnit.decimals.ToString() + "}";

		public TemperatureAndUnit(double temperature, string unit)
		{
			// double.ToString() uses the current culture, the same culture Double.TryParse uses in
			// the getter.
			this.temperature = temperature.ToString();
			this.unit = unit;
			this.objectId = Guid.NewGuid();
			this.FromConvert = false;
		}

		public TemperatureAndUnit()
		{
			this.objectId = Guid.NewGuid();
			this.FromConvert = false;
		}

        #region ICloneable Members
        
        [Browsable(false)]
        public Guid ObjectId
        {
            get { return objectId; }
        }

        #endregion

        #region IStructuredSerializable Members

        /// <summary>
        /// Assigns no ObjectId, unlike the public constructors; field defaults hold until
        /// Deserialize runs.
        /// </summary>
        protected TemperatureAndUnit(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        { }

        /// <summary>
        /// Writes the raw temperature text, not the four-decimal form the getter returns.
        /// </summary>
        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // Version 2.0.0.0
            archive.WriteVersion(2, 0, 0, 0);
   
            archive.Write(this.temperature);
            archive.Write(this.unit);
        }

        /// <summary>
        /// Since serialization of an instance is handled by CycadSerializer the only
        /// part that should be serialized here is declared in the protected constructor 
        /// of this type.
        /// </summary>
        /// <param name="archive"></param>
        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);

            this.temperature = archive.ReadString();
            this.unit = archive.ReadString();
        }

        #endregion


        #region ISupportInitialize Members

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of an object.  If a deeper copy is required after using 
        /// MemberwiseClone make a copy of the individual members if they are value type.
        /// In either case the Parent property must be explicitly set.
        /// </summary>
        /// <returns>A shallow copy of the cloned object</returns>
        public object  Clone()
        {
            // The copy keeps the same ObjectId as the original.
            return this.MemberwiseClone();
        }

        #endregion
    }

  internal class TemperatureAndUnitConverter : ExpandableObjectConverter
  {

		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Turns grid text of the form "value, unit" into a new TemperatureAndUnit. The unit
		/// defaults to "Celcius" when it is missing or blank.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					string v = (string)value;
					// Only the last comma splits: "30, Kelvin" gives value "30" and unit
					// "Kelvin". With no comma, the whole trimmed text is the value and the unit
					// falls back to "Celcius".
					int pos = v.LastIndexOf(',');
					string temperature = "";
					string unit = "";

					if (pos != -1)
					{
						temperature = v.Substring(0, pos);

						int len = v.Length - 1 - pos;
						unit = v.Substring(pos + 1, len);
						unit = unit.Trim();

						if (unit == "")
						{
							unit = "Celcius";
						}
					}
					else
					{
						temperature = v.Trim();
						unit = "Celcius";
					}

					TemperatureAndUnit res = new TemperatureAndUnit();
					// Set before any property is assigned, so the setters raise no change events
					// while the new instance is built.
					res.FromConvert = true;
					// Parent is set only when the edited object is a Custom2DElement. A null
					// context throws here, and that ends up as the ArgumentException below.
					if (context.Instance is Custom2DElement)
					{
						res.Parent = (Element)context.Instance;
					}

					double test = 0.0;
					// Text that does not parse is stored as "0.0" rather than failing the
					// conversion. Parsed text is trimmed before it is stored.
					if (Double.TryParse(temperature, out test))
					{
						res.Temperature = temperature.Trim();
					}
					else
					{
						res.Temperature = "0.0";
					}
					res.Unit = unit.Trim();
					// Reset before returning, so later edits to the returned instance raise events
					// as usual.
					res.FromConvert = false;
					return res;
				}
				catch
				{
				}
				// Reached only when the try block threw; a failure of any type is reported as
				// ArgumentException carrying the input text.
				throw new System.ArgumentException("Cannot convert '" + (string)value + "' to type TemperatureAndUnit");
			}
			else
			{
				return base.ConvertFrom(context, culture, value);
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value is TemperatureAndUnit))
			{
				TemperatureAndUnit t = (TemperatureAndUnit)value;
				// Uses the formatted Temperature getter, so the default shows as "25.0000,
				// Celcius". A value edited back through ConvertFrom is then stored with four
				// decimals.
				return t.Temperature.ToString() + ", " + t.Unit;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	[TypeConverter(typeof(DorvoTec.PressureAndUnitConverter))]
	public class PressureAndUnit : BaseValue, IComparable, ICloneable, IxdaLio.Serialization.IInlineSerialization
	{
		private static int decimals = 2;
        private System.Guid objectId;
        private bool deserializing = false;
        
        /// <summary>
        /// Same rule as the other value types: no events while FromConvert is set.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }

		/// <summary>
		/// Numeric value of the stored text, or 0.0 when it does not parse. CompareTo relies on
		/// this.
		/// </summary>
		public double InternalPressure()
		{
			double res;
			if (Double.TryParse(pressure, out res))
			{
				return res;
			}
			else
			{
				return 0.0;
			}
		}

		public string Pressure
		{
			get
			{
				double res;

				// Control the text that is displayed. We should not change the field in any way
				// as it may be used by other pieces of code, i.e. convert it back to double
				// and back into a modified string
				if (Double.TryParse(pressure, out res))
				{
					// Same rule as Temperature, with two decimals: stored "12.5" is returned as
					// "12.50". The field keeps "12.5", and Serialize writes that raw text.
					return string.Format(this.precision, res);
				}
				else
				{
					return pressure;
				}
			}
			set
			{   
                // This setter has no equality check, so assigning the same text still raises both
                // events.
                RaisePropertyChangingEvent("Pressure", this.FromConvert);
                pressure = value;
                RaisePropertyChangedEvent("Pressure", this.FromConvert);
			}
		}

		/// <summary>
		/// Compares the numbers only and ignores Unit, so 1 bar and 1 kPa G compare as equal. Text
		/// that does not parse counts as 0.0. Any argument that is not a PressureAndUnit, null
		/// included, throws NotSupportedException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is PressureAndUnit))
			{
				throw new System.NotSupportedException("Comparing to specified object type is not supported");
			}

			double thisPressure = InternalPressure();
	
			double pressure = 0.0;
			if (obj is PressureAndUnit)
			{
				pressure = ((PressureAndUnit)obj).InternalPressure();
			}

			if (thisPressure == pressure)
			{
				return 0;
			}
			else if (thisPressure <= pressure)
			{
				return -1;
			}
			return 1;
		}

		[TypeConverter(typeof(PressureUnitConverter))]
		public string Unit 
        { 
			get { return this.unit; }
			set 
			{
				if (unit != value)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", this.FromConvert);
				}
			}
		}

		private string pressure = "0.0";
		private string unit = "kPa G";
		/// <summary>
		/// Built per instance from the static decimals, so 2 gives "{0:f2}".
		/// </summary>
		private string precision = "{0:f" + PressureAndUnit.decimals.ToString() + "}";

		public PressureAndUnit()
		{
            this.objectId = Guid.NewGuid();
		}

		public PressureAndUnit(double pressure, string unit)
		{
			// double.ToString() uses the current culture, the same culture Double.TryParse uses in
			// the getter.
			this.pressure = pressure.ToString();
			this.unit = unit;
            this.objectId = Guid.NewGuid();
		}

        #region ICloneable Members
        
        [Browsable(false)]
        public Guid ObjectId
        {
            get { return objectId; }
        }

        #endregion

        #region IStructuredSerializable Members

        /// <summary>
        /// Assigns no ObjectId, unlike the public constructors; field defaults hold until
        /// Deserialize runs.
        /// </summary>
        protected PressureAndUnit(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        { }

        /// <summary>
        /// Writes the raw pressure text, not the two-decimal form the getter returns.
        /// </summary>
        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // Version 2.0.0.0
            archive.WriteVersion(2, 0, 0, 0);

            archive.Write(this.pressure);
            archive.Write(this.unit);
        }

        /// <summary>
        /// Since serialization of an instance is handled by CycadSerializer the only
        /// part that should be serialized here is declared in the protected constructor 
        /// of this type.
        /// </summary>
        /// <param name="archive"></param>
        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);

            this.pressure = archive.ReadString();
            this.unit = archive.ReadString();
        }

        #endregion

        #region ISupportInitialize Members

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of an object.  If a deeper copy is required after using 
        /// MemberwiseClone make a copy of the individual members if they are value type.
        /// In either case the Parent property must be explicitly set.
        /// </summary>
        /// <returns>A shallow copy of the cloned object</returns>
        public object  Clone()
        {
            // The copy keeps the same ObjectId as the original.
            return this.MemberwiseClone();
        }

        #endregion
	}

	internal class PressureAndUnitConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Turns grid text of the form "value, unit" into a new PressureAndUnit. The unit defaults
		/// to "kPa G" when it is missing or blank.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					string v = (string)value;
					// Only the last comma splits: "300, kPa A" gives value "300" and unit "kPa
					// A". With no comma, the whole trimmed text is the value and the unit falls
					// back to "kPa G".
					int pos = v.LastIndexOf(',');					
					string pressure = "";
					string unit = "";

					if (pos != -1)
					{
						pressure = v.Substring(0, pos);

						int len = v.Length - 1 - pos;
						unit = v.Substring(pos + 1, len);
						unit = unit.Trim();

						if (unit == "")
						{
							unit = "kPa G";
						}
					}
					else
					{
						pressure = v.Trim();
						unit = "kPa G";
					}

					PressureAndUnit res = new PressureAndUnit();
					// Set before any property is assigned, so the setters raise no change events
					// while the new instance is built.
					res.FromConvert = true;
					// Parent is set only when the edited object is a Custom2DElement. A null
					// context throws here, and that ends up as the ArgumentException below.
					if (context.Instance is Custom2DElement)
					{
						res.Parent = (Element)context.Instance;
					}

					double test = 0.0;
					// Text that does not parse is stored as "0.0" rather than failing the
					// conversion. Parsed text is trimmed before it is stored.
					if (Double.TryParse(pressure, out test))
					{
						res.Pressure = pressure.Trim();
					}
					else
					{
						res.Pressure = "0.0";
					}
					res.Unit = unit.Trim();
					// Reset before returning, so later edits to the returned instance raise events
					// as usual.
					res.FromConvert = false;
					return res;
				}
				catch
				{
				}
				// Reached only when the try block threw; a failure of any type is reported as
				// ArgumentException carrying the input text.
				throw new System.ArgumentException("Cannot convert '" + (string)value + "' to type PressureUnit");
			}
			else
			{
				return base.ConvertFrom(context, culture, value);
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value is PressureAndUnit))
			{
				PressureAndUnit p = (PressureAndUnit)value;
				// Uses the formatted Pressure getter, so 12.5 shows as "12.50, kPa G". A round
				// trip through the grid stores the value with two decimals.
				return p.Pressure.ToString() + ", " + p.Unit;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal class PressureUnitConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// False lets the user type a unit that is not in the list; the list only fills the
			// drop-down.
			return false;
		}
        
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return defaultUnit;
		}

		private static StandardValuesCollection defaultUnit = new StandardValuesCollection(new string[] { "kPa G", "kPa A", "bar", "MPa" });
	}

	internal class PressureConverter : TypeConverter
	{
		public object ConvertFrom(object o)
		{   
			return base.ConvertFrom(o);
		}
   
		/// <summary>
		/// No drop-down is offered for the value, so the empty list below is never shown.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
		
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
        
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return defaultPressure;
		}

		private static StandardValuesCollection defaultPressure = new StandardValuesCollection(new string[] { });
	}
}
