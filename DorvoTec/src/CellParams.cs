using System;
using System.Xml;
using IxdaLio;
using IxdaLio.Serialization;
using System.ComponentModel;

namespace DorvoTec
{
	#region CurrentAndUnit
	/// <summary>
	/// The value and unit are plain strings, so nothing here parses the number or checks its range.
	/// Defaults are "0.0" and "Amps".
	/// </summary>
	[Serializable ()]
    [TypeConverter(typeof(CurrentAndUnitConverter))]
    public class CurrentAndUnit : BaseValue, ICloneable, IInlineSerialization
	{	
		/// <summary>
		/// Only the public constructor assigns this. Clone copies it, so a clone reports the same
		/// ObjectId as its source.
		/// </summary>
		Guid objectId;

		public CurrentAndUnit() : base() 
		{ 
			objectId = Guid.NewGuid();
		}
        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        bool deserializing = false;
        /// <summary>
        /// Reads nothing from the archive, so the field initialisers leave the value and unit at
        /// their defaults.
        /// </summary>
        protected CurrentAndUnit(StructuredDeserializationArchive archive)
            : base() { }

        /// <summary>
        /// Gate for change notifications: when fromConvert is true the inherited one-argument
        /// overload is skipped, so a change made during a conversion raises no event.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
                RaisePropertyChangingEvent(name);
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
                RaisePropertyChangedEvent(name);
        }
		public string Current
		{
			get {return current;}
			set {
                // The comparison is string equality. Replacing "0.0" with "0" still counts as a
                // change and raises both events, while assigning identical text raises none.
                if (value != current)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // listeners can read the old value first and the new value second.
                    RaisePropertyChangingEvent("Current", FromConvert);
                    current = value;
                    RaisePropertyChangedEvent("Current", FromConvert);
                }
			}
		}

		string current = "0.0";

        [TypeConverter(typeof(CurrentUnitConverter))]
        public string Unit
		{
            get { return unit; }
            set
            {
                if (value != unit)
                {
                    RaisePropertyChangingEvent("Unit", FromConvert);
                    unit = value;
                    RaisePropertyChangedEvent("Unit", FromConvert);
                }
            }
		}

        string unit = "Amps";
		#region Serialization
        /// <summary>
        /// Writes the version marker, then the value, then the unit. Deserialize must expect the
        /// same version and read the fields in this exact order, or the strings land in the wrong
        /// fields.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion (2, 0, 0, 0);
            archive.Write (current);
            archive.Write (unit);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // Fields are assigned directly rather than through the properties, so loading raises
            // no change events.
            archive.ReadVersion (2, 0, 0, 0);
            current = archive.ReadString ();
            unit = archive.ReadString ();
        }
		#endregion
        [Browsable(false)]
		public bool Deserializing { get {return deserializing;} set {deserializing = value; }}
		/// <summary>
		/// Shallow copy: the string fields are immutable, so later edits to either object don't
		/// affect the other, but the copy keeps the same objectId.
		/// </summary>
		public object Clone() { return MemberwiseClone (); }
	}
	#endregion

	#region VoltageAndUnit
	/// <summary>
	/// Follows the same pattern as CurrentAndUnit for a voltage, defaulting to "0.0" in "Volts".
	/// </summary>
	[Serializable ()]
    [TypeConverter(typeof(VoltageAndUnitConverter))]
	public class VoltageAndUnit : BaseValue, ICloneable, IInlineSerialization
	{	
		Guid objectId;

		public VoltageAndUnit() : base()
		{ 
			objectId = Guid.NewGuid();
		}
        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

		bool deserializing = false;
        protected VoltageAndUnit(StructuredDeserializationArchive archive)
			:base(){}

        private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangingEvent (name);
		}

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangedEvent (name);
		}
		public string Voltage
		{
			set {
				if (value != voltage) {
                    RaisePropertyChangingEvent("Voltage", FromConvert);
					voltage = value;
                    RaisePropertyChangedEvent("Voltage", FromConvert);
				}
			}
			get {return voltage;}
		}
		
		string voltage = "0.0";

        [TypeConverter(typeof(VoltageUnitConverter))]
		public string Unit
		{
            get { return unit; }
            set
            {
                if (value != unit)
                {
                    RaisePropertyChangingEvent("Unit", FromConvert);
                    unit = value;
                    RaisePropertyChangedEvent("Unit", FromConvert);
                }
            }
		}
		string unit = "Volts";

        #region Serialization
        /// <summary>
        /// Version, then voltage, then unit; Deserialize reads them back in this order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion (2, 0, 0, 0);
            archive.Write (voltage);
            archive.Write (unit);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion (2, 0, 0, 0);
            // Assigned directly to the fields, bypassing the setters and their events.
            voltage = archive.ReadString ();
            unit = archive.ReadString ();
        }
        #endregion

        [Browsable(false)]
		public bool Deserializing { get {return deserializing;} set {deserializing = value; }}
		/// <summary>
		/// The clone shares objectId with the original.
		/// </summary>
		public object Clone() { return MemberwiseClone (); }
	}
	#endregion

	#region VelocityAndUnit
	/// <summary>
	/// Velocity value with a unit string, defaulting to "0.0" in "m/hr". It also offers a
	/// constructor that takes a number.
	/// </summary>
	[Serializable ()]
    [TypeConverter(typeof(VelocityAndUnitConverter))]
	public class VelocityAndUnit : BaseValue, ICloneable, IInlineSerialization
	{	
		Guid objectId;

		public VelocityAndUnit() : base()
		{ 
			objectId = Guid.NewGuid();
		}
		/// <summary>
		/// The double becomes text through ToString() in the current culture, so 1.5 is stored as
		/// "1.5" or as "1,5" depending on the thread's culture settings.
		/// </summary>
		public VelocityAndUnit(double _velocity) : base()
		{ 
			objectId = Guid.NewGuid();
			velocity = _velocity.ToString();
		}

		bool deserializing = false;
        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }
		
        protected VelocityAndUnit(StructuredDeserializationArchive archive)
			:base(){}

		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangingEvent (name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangedEvent (name);
		}
		public string Velocity
		{
			set {
				if (value != velocity) {
					RaisePropertyChangingEvent("Velocity", FromConvert);
					velocity = value;
					RaisePropertyChangedEvent("Velocity", FromConvert);
				}
			}
			get {return velocity;}
		}

		string velocity = "0.0";

        [TypeConverter(typeof(VelocityUnitConverter))]
        public string Unit
		{
            get { return unit; }
            set
            {
                if (value != unit)
                {
                    RaisePropertyChangingEvent("Unit", FromConvert);
                    unit = value;
                    RaisePropertyChangedEvent("Unit", FromConvert);
                }
            }
		}

        /// <summary>
        /// Default unit when none has been assigned or loaded.
        /// </summary>
        string unit = "m/hr";

        #region Serialization
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion (2, 0, 0, 0);
            // The velocity text is written before the unit; Deserialize reads them in the same
            // order.
            archive.Write (velocity);
            archive.Write (unit);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion (2, 0, 0, 0);
            velocity = archive.ReadString ();
            unit = archive.ReadString ();
        }
        #endregion

        [Browsable(false)]
		public bool Deserializing { get {return deserializing;} set {deserializing = value; }}
		public object Clone() { return MemberwiseClone (); }
	}
	#endregion

	#region WaterInConcentrateCalculation

    /// <summary>
    /// Holds both a solids content and a water recovery value. Model says which one applies. The
    /// other value is still stored, serialized and written to XML, but the converter's text form
    /// shows only the selected one.
    /// </summary>
    [TypeConverter(typeof(WaterInConcentrateConverter))]
	public class WaterInConcentrateCalculation : BaseValue, ICloneable, IInlineSerialization
	{	
		Guid objectId;

		public WaterInConcentrateCalculation() : base()
		{ 
			objectId = Guid.NewGuid();
		}
        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

		bool deserializing = false;
        protected WaterInConcentrateCalculation(StructuredDeserializationArchive archive)
			:base(){}

		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangingEvent (name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangedEvent (name);
		}
        
		[Description("The value of the solids content either prescribed or calculated.")]
		public string SolidsContent
		{

			set {
				if (value != solidsContent) {
					RaisePropertyChangingEvent("SolidsContent", FromConvert);
					solidsContent = value;
					RaisePropertyChangedEvent("SolidsContent", FromConvert);
				}
			}
			get {return solidsContent;}
		}

		string solidsContent = "0.0";

		[Description("The value of the water recovery either prescribed or calculated.")]
		public string WaterRecovery
		{
			set {
				if (value != waterRecovery) {
					RaisePropertyChangingEvent("WaterRecovery", FromConvert);
					waterRecovery = value;
					RaisePropertyChangedEvent("WaterRecovery", FromConvert);
				}
			}
			get {return waterRecovery;}
		}

		string waterRecovery = "0.0";

        [Description("Determines which model is used to calculate the water content of the concentrate.")]
		public eWaterInConcentrateModel Model
		{
			set {
				if (value != waterInConcentrateModel) {
					// Listeners receive the name "WaterInConcentrateModel", not the property name
					// "Model".
					RaisePropertyChangingEvent("WaterInConcentrateModel", FromConvert);
					waterInConcentrateModel = value;
					RaisePropertyChangedEvent("WaterInConcentrateModel", FromConvert);
				}
			}
			get {return waterInConcentrateModel;}
		}

		/// <summary>
		/// A new object starts with the SolidsContent model selected.
		/// </summary>
		eWaterInConcentrateModel waterInConcentrateModel = eWaterInConcentrateModel.SolidsContent;

		public string Unit
		{
			get {return unit;}
			// The incoming value is ignored: any assignment leaves the unit as "%" and raises no
			// events.
			set {unit = "%";}
		}

        string unit = "%";
   

		/// <summary>
		/// Order written: solids content, water recovery, unit, then the model as an int.
		/// Deserialize reads them in the same order and casts the int back to the enum.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion (2,0,0,0);
            archive.Write (solidsContent);
            archive.Write (waterRecovery);
            archive.Write (unit);
			archive.Write ((int)waterInConcentrateModel);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion (2, 0, 0, 0);
            solidsContent = archive.ReadString ();
            waterRecovery = archive.ReadString ();
            unit = archive.ReadString ();
			waterInConcentrateModel = (eWaterInConcentrateModel)archive.ReadInt32 ();
		}
		[Browsable(false)]
		public bool Deserializing { get {return deserializing;} set {deserializing = value; }}
		public object Clone() { return MemberwiseClone (); }

		/// <summary>
		/// Works on the passed object e, not on this instance. It creates a WaterInConcentrateList
		/// element in prmList's owner document and adds Model with an empty unit, plus Solids
		/// Content and Water Recovery with "%". It then appends the element to prmList. Both values
		/// are written whatever Model is.
		/// </summary>
		public void XmlWriteWaterInConcentrate(WaterInConcentrateCalculation e, XmlElement prmList)
		{
			XmlElement cellpar = prmList.OwnerDocument.CreateElement("WaterInConcentrateList");
			CycadXml cXml = new CycadXml();
			cXml.AppendXmlParameterNode(cellpar, "Model", e.waterInConcentrateModel.ToString(), "");
			cXml.AppendXmlParameterNode(cellpar, "Solids Content", e.solidsContent, "%");
			cXml.AppendXmlParameterNode(cellpar, "Water Recovery", e.waterRecovery, "%");
			prmList.AppendChild(cellpar);
		}
	}

	/// <summary>
	/// Lets a property grid edit a WaterInConcentrateCalculation as one line of text and still
	/// expand it. ConvertTo writes "Model, value, %", which ConvertFrom parses back.
	/// </summary>
	internal class WaterInConcentrateConverter : System.ComponentModel.ExpandableObjectConverter
	{
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					string[] v = null;
					// Example: "SolidsContent, 35, %" splits into "SolidsContent", " 35" and " %".
					// The first two parts are trimmed to type "SolidsContent" and value "35", and
					// any part after the second is ignored.
					v = ((string)value).Split(new char[] {','});
					if (v.Length >= 2)
					{
						string _waterIncType = v[0].Trim();
						string _waterIncValue = v[1].Trim();

						WaterInConcentrateCalculation waterInConcentrate = null;
						// When the edited instance's ToString() text equals
						// "DorvoTec.FlotationCell", that cell's existing WaterInConcentrate object
						// is changed in place and returned. Any other instance gets a new object.
						// A null context throws inside the try and ends in the ArgumentException
						// below.
						if(context.Instance.ToString() == "DorvoTec.FlotationCell")
                            waterInConcentrate = ((FlotationCell)context.Instance).WaterInConcentrate;
                        else
        					waterInConcentrate = new WaterInConcentrateCalculation();

						if (waterInConcentrate != null)
						{
							// Cleared so the Model and value assignments below raise their change
							// events.
							waterInConcentrate.FromConvert = false;
							// Only an exact "SolidsContent" token selects that model. Any other
							// text, including a misspelling, selects WaterRecovery and stores the
							// value there, and the other stored value is left as it was.
							if (_waterIncType == eWaterInConcentrateModel.SolidsContent.ToString())
							{
								waterInConcentrate.Model = eWaterInConcentrateModel.SolidsContent;
								waterInConcentrate.SolidsContent = _waterIncValue;
							}
							else
							{
								waterInConcentrate.Model = eWaterInConcentrateModel.WaterRecovery;
								waterInConcentrate.WaterRecovery = _waterIncValue;
							}
							waterInConcentrate.FromConvert = false;
							return waterInConcentrate;
						}
					}
				}
				catch
				{
				}
				// Reached when there are fewer than two comma-separated parts, or when anything in
				// the try throws. The original exception is discarded and this one carries the
				// input text.
				throw new System.ArgumentException("Cannot convert '" + (string)value + "' to type WaterInConcentrateCalculation");
			}
			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is WaterInConcentrateCalculation)
			{
				WaterInConcentrateCalculation waterInConc = (WaterInConcentrateCalculation)value;
				// Output such as "WaterRecovery, 80, %" splits back into the two tokens
				// ConvertFrom reads, so the text round-trips. The enum name comes from string
				// concatenation.
				if (waterInConc.Model == eWaterInConcentrateModel.SolidsContent)
					return waterInConc.Model + ", " + waterInConc.SolidsContent + ", %" ;
				else
					return waterInConc.Model + ", " + waterInConc.WaterRecovery + ", %" ;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion

	#region DecimalLocationAndUnit
	/// <summary>
	/// Decimal location value with a unit, defaulting to "0.0" in "degree".
	/// </summary>
	[Serializable ()]
     [TypeConverter(typeof(DecimalLocationAndUnitConverter))]
	public class DecimalLocationAndUnit : BaseValue, ICloneable, IInlineSerialization
	{	
		Guid objectId;

		public DecimalLocationAndUnit() : base()
		{ 
			objectId = Guid.NewGuid();
		}
        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

		bool deserializing = false;
        protected DecimalLocationAndUnit(StructuredDeserializationArchive archive)
					:base(){}

        private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangingEvent (name);
		}

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangedEvent (name);
		}
        [Description("The degree.")]
		public string DecimalLocation
		{
			set {
				// Both operands test the same inequality, so this behaves as a single string
				// comparison: unchanged text raises no events.
				if ((degree != value) && (value != degree))
				{
					RaisePropertyChangingEvent("DecimalLocation", FromConvert);
					degree = value;
					RaisePropertyChangedEvent("DecimalLocation", FromConvert);
				}
			}
			get {return degree;}
		}
		
		string degree = "0.0";

        [TypeConverter(typeof(DecimalLocationUnitConverter))]
		public string Unit
		{
			get { return unit; }
			set 
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}
		string unit = "degree";


		#region Serialization
		/// <summary>
		/// Version, then the degree text, then the unit; Deserialize reads them in this order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion (2,0,0,0);
			archive.Write (degree);
			archive.Write (unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion (2, 0, 0, 0);
			degree = archive.ReadString ();
			unit = archive.ReadString ();
		}
		#endregion

        [Browsable(false)]
		public bool Deserializing { get {return deserializing;} set {deserializing = value; }}
		public object Clone() { return MemberwiseClone (); }
	}
	#endregion

	#region ThermalConductivityAndUnit
	/// <summary>
	/// Thermal conductivity value with a unit, defaulting to "0.0" in "W/m/K". Unlike most types
	/// here, it carries no Serializable attribute.
	/// </summary>
	[TypeConverter(typeof(ThermalConductivityAndUnitConverter))]
	public class ThermalConductivityAndUnit : BaseValue, ICloneable, IInlineSerialization
	{	
		Guid objectId;

		public ThermalConductivityAndUnit() : base()
		{ 
			objectId = Guid.NewGuid();
		}
		[Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return objectId;
			}
		}

		bool deserializing = false;
		protected ThermalConductivityAndUnit(StructuredDeserializationArchive archive)
			:base(){}

		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangingEvent (name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert) 
				RaisePropertyChangedEvent (name);
		}
		public string ThermalConductivity
		{
			set {
				// An equal string raises no events. Any textual difference, even "1" versus "1.0",
				// raises both.
				if (value != thermalConductivity) {
					RaisePropertyChangingEvent("ThermalConductivity", FromConvert);
					thermalConductivity = value;
					RaisePropertyChangedEvent("ThermalConductivity", FromConvert);
				}
			}
			get {return thermalConductivity;}
		}
		
		string thermalConductivity = "0.0";

		[TypeConverter(typeof(ThermalConductivityUnitConverter))]
		public string Unit
		{
			get { return unit; }
			set
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}
		string unit = "W/m/K";

		#region Serialization
		/// <summary>
		/// Version, then the conductivity text, then the unit; Deserialize reads them in the same
		/// order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion (2, 0, 0, 0);
			archive.Write (thermalConductivity);
			archive.Write (unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion (2, 0, 0, 0);
			thermalConductivity = archive.ReadString ();
			unit = archive.ReadString ();
		}
		#endregion

		[Browsable(false)]
		public bool Deserializing { get {return deserializing;} set {deserializing = value; }}
		/// <summary>
		/// Shallow copy that keeps the original's objectId.
		/// </summary>
		public object Clone() { return MemberwiseClone (); }
	}
	#endregion
}
