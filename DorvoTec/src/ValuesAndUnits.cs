/*
 * Defines quantity types that hold a number as text alongside a unit string, and the
 * TypeConverters that offer each Unit property a list of suggested units. MassFluxAndUnit,
 * ConcentrationAndUnit, VolumeFlowAndUnit and ValueAndPercentage each keep their own two string
 * fields and an identity Guid. Their setters raise change notifications, they write and read the
 * two fields in a fixed order through the structured archives, and Clone makes a shallow copy.
 * MassFlowAndUnit and MassAndUnit instead pass a value name and default unit to TextValueAndUnit
 * and leave storage to it. Each converter is bound by attribute to one Unit property, so a
 * property grid asks it for the drop-down entries.
 */
using System;
using System.ComponentModel;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// Gives MassFlowAndUnit.Unit its mass-flow suggestion list; the converter only suggests units
    /// and never validates the text that is stored.
    /// </summary>
    class MassFlowUnitConverter : TypeConverter
    {
        /// <summary>
        /// Built once and shared by every instance, and every call returns this same collection, so
        /// the order here is the order shown in the drop-down.
        /// </summary>
        private static StandardValuesCollection defaultUnit =
             new StandardValuesCollection(new string[] { "kg/s", "t/hr", "kg/hr", "kg/d" });

        /// <summary>
        /// True tells a property grid to show a drop-down filled from GetStandardValues.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// False makes the list non-exclusive: the user may type any unit text, and nothing here
        /// checks it against the list.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            return defaultUnit;
        }


    }

    /// <summary>
    /// Holds a mass flux and its unit as two strings defaulting to "0.0" in "t/m2/hr"; unlike
    /// MassFlowAndUnit, it keeps these fields itself rather than in a shared base.
    /// </summary>
    [TypeConverter(typeof(MassFluxAndUnitConverter))]
    public class MassFluxAndUnit: BaseValue, ICloneable, IInlineSerialization
    {
        private string massFlux = "0.0";
        private string unit = "t/m2/hr";
        /// <summary>
        /// Serialize and Deserialize do not carry this value, so the identity belongs only to the
        /// in-memory object.
        /// </summary>
        private Guid objectId;

        /// <summary>
        /// Forwards to the single-argument overload unless fromConvert is true, so a change made
        /// while FromConvert is set still updates the field but notifies no one.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }
        /// <summary>
        /// Paired with the overload above; each setter passes both of them the same FromConvert
        /// value.
        /// </summary>
        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }
        
        public string MassFlux
        {
            get
            {
                return massFlux;
            }
            set
            {
                // String comparison is ordinal, so going from "1.0" to "1.00" counts as a change,
                // while assigning the current text raises no events.
                if (value != massFlux)
                {
                    // Changing is raised before the field is written, so listeners can still read
                    // the old value at that point.
                    RaisePropertyChangingEvent("MassFlux", FromConvert);
                    massFlux = value;
                    RaisePropertyChangedEvent("MassFlux", FromConvert);
                }
            }
        }
        /// <summary>
        /// The attached converter suggests units but does not restrict them, so any text, including
        /// an empty string, is stored as given.
        /// </summary>
        [TypeConverter(typeof(MassFluxUnitConverter))]
        public string Unit
        {
            get
            {
                return unit;
            }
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
        /// Keeps the field defaults of "0.0" and "t/m2/hr"; only the identity is new.
        /// </summary>
        public MassFluxAndUnit()
        {
            objectId = Guid.NewGuid();
        }
        /// <summary>
        /// double.ToString() follows the current culture, so 1.5 becomes "1.5" or "1,5" depending
        /// on the thread's culture; fields are set directly, so no change events fire.
        /// </summary>
        public MassFluxAndUnit(double massFlow, string unit)
        {
            massFlux = massFlow.ToString();
            this.unit = unit;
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
        protected MassFluxAndUnit(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write(massFlux);
            archive.Write(unit);
        }

        /// <summary>
        /// Assigns the fields directly instead of going through the setters, so loading raises no
        /// change notifications.
        /// </summary>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);
            massFlux = archive.ReadString();
            unit = archive.ReadString();
        }
        bool deserializing;

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every instance field, objectId included, so the clone reports the
        /// same ObjectId as its source; the strings are immutable, so a later set on either copy
        /// leaves the other unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// A mass flow with its unit, both held as strings; the unit defaults to "t/hr".
    /// </summary>
    [TypeConverter(typeof(MassFlowAndUnitConverter))]
    public class MassFlowAndUnit : TextValueAndUnit
    {
        /// <summary>
        /// Passes the value name "MassFlow" and the default unit to the base, which stores the
        /// value text and the unit.
        /// </summary>
        public MassFlowAndUnit()
            : base("MassFlow", "t/hr")
        {
        }

        /// <summary>
        /// Hands the archive to the TextValueAndUnit constructor along with the same name and
        /// default unit, so loading happens in the base.
        /// </summary>
        protected MassFlowAndUnit(StructuredDeserializationArchive archive)
            : base("MassFlow", "t/hr", archive)
        {
        }

        /// <summary>
        /// Alias for the inherited ValueText, so reads and writes go through the base's storage and
        /// whatever its setter does.
        /// </summary>
        public string MassFlow
        {
            get { return ValueText; }
            set { ValueText = value; }
        }

        /// <summary>
        /// Overridden only to attach MassFlowUnitConverter so the drop-down lists mass-flow units;
        /// get and set defer to the base.
        /// </summary>
        [TypeConverter(typeof(MassFlowUnitConverter))]
        public override string Unit
        {
            get { return base.Unit; }
            set { base.Unit = value; }
        }
    }

    /// <summary>
    /// A mass with its unit, both held as strings; the unit defaults to "t".
    /// </summary>
    [TypeConverter(typeof(MassAndUnitConverter))]
    public class MassAndUnit : TextValueAndUnit
    {
        /// <summary>
        /// Passes the value name "Mass" and the default unit to the base, which holds both strings.
        /// </summary>
        public MassAndUnit()
            : base("Mass", "t")
        {
        }

        /// <summary>
        /// Loading is delegated to the TextValueAndUnit archive constructor, with the same name and
        /// default unit as the public constructor.
        /// </summary>
        protected MassAndUnit(StructuredDeserializationArchive archive)
            : base("Mass", "t", archive)
        {
        }

        /// <summary>
        /// Alias for the inherited ValueText; this class keeps no value field of its own.
        /// </summary>
        public string Mass
        {
            get { return ValueText; }
            set { ValueText = value; }
        }

        /// <summary>
        /// The override exists to attach MassUnitConverter; storage stays in the base.
        /// </summary>
        [TypeConverter(typeof(MassUnitConverter))]
        public override string Unit
        {
            get { return base.Unit; }
            set { base.Unit = value; }
        }
    }

    /// <summary>
    /// Bound to MassFluxAndUnit.Unit; like the other converters here, its list is non-exclusive.
    /// </summary>
    class MassFluxUnitConverter : TypeConverter
    {
        private static StandardValuesCollection defaultUnit =
             new StandardValuesCollection(new string[] { "t/m2/hr", "kg/m2/hr" });

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            return defaultUnit;
        }
    }

    /// <summary>
    /// Bound to ConcentrationAndUnit.Unit; because the list is non-exclusive, a unit outside these
    /// three can still be typed in.
    /// </summary>
    class ConcentrationUnitConverter : TypeConverter
    {
        private static StandardValuesCollection defaultUnit =
            new StandardValuesCollection(new string[] { "g/L", "mg/L", "ppm" });

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            return defaultUnit;
        }
       

    }
    /// <summary>
    /// Follows the MassFluxAndUnit pattern for a concentration, defaulting to "0.0" in "g/L", with
    /// its own Guid and the same two-field archive layout.
    /// </summary>
    [TypeConverter(typeof(ConcentrationAndUnitConverter))]
    public class ConcentrationAndUnit : BaseValue, ICloneable, IInlineSerialization
    {
        private string concentration = "0.0";
        private string unit = "g/L";
        private Guid objectId;

        /// <summary>
        /// Suppresses the notification while FromConvert is true; the field assignment in the
        /// setter still happens.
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
        
        public string Concentration 
        {
            get
            {
                return concentration;
            }
            set
            {
                // Ordinal string comparison: an identical value is ignored, but any textual
                // difference, even in formatting alone, raises both events.
                if (value != concentration)
                {
                    RaisePropertyChangingEvent("Concentration", FromConvert);
                    concentration = value;
                    RaisePropertyChangedEvent("Concentration", FromConvert);
                }
            }
        }
        [TypeConverter(typeof(ConcentrationUnitConverter))]
        public string Unit
        {
            get
            {
                return unit;
            }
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
        public ConcentrationAndUnit()
        {
            objectId = Guid.NewGuid();
        }
        /// <summary>
        /// Formats the double with the current culture and stores it as the concentration text; the
        /// unit is stored as given, and no events fire.
        /// </summary>
        public ConcentrationAndUnit(double _mass, string _unit)
        {
            concentration = _mass.ToString();
            unit = _unit;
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
        protected ConcentrationAndUnit(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// Layout is a version stamp, then the concentration, then the unit, matching the order
        /// Deserialize reads.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0,0);
            archive.Write(concentration);
            archive.Write(unit);
        }

        /// <summary>
        /// Must read in Serialize's order; reading the other way round would put the unit text into
        /// the concentration field.
        /// </summary>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0,0);
            concentration = archive.ReadString();
            unit = archive.ReadString();
        }
        bool deserializing;

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Shallow copy: the clone shares this object's ObjectId and starts with the same
        /// Deserializing flag.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Bound to VolumeFlowAndUnit.Unit; its first entry matches that class's default unit, "m3/hr".
    /// </summary>
    class VolumeFlowUnitConverter : TypeConverter
    {
        private static StandardValuesCollection defaultUnit =
            new StandardValuesCollection(new string[] { "m3/hr", "m3/s" });

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            return defaultUnit;
        }
    }
    /// <summary>
    /// Holds a volume flow and its unit as strings defaulting to "0.0" in "m3/hr", following the
    /// same pattern as the other self-storing types here.
    /// </summary>
    [TypeConverter(typeof(VolumeFlowAndUnitConverter))]
    public class VolumeFlowAndUnit : BaseValue, ICloneable, IInlineSerialization
    {
        private string volumeFlow = "0.0";
        private string unit = "m3/hr";
        private Guid objectId;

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
       
        public string VolumeFlow
        {
            get
            {
                return volumeFlow;
            }
            set
            {
                // Setting the current text again raises nothing; a different string raises
                // Changing, assigns, then raises Changed, unless FromConvert is set.
                if (value != volumeFlow)
                {
                    RaisePropertyChangingEvent("VolumeFlow", FromConvert);
                    volumeFlow = value;
                    RaisePropertyChangedEvent("VolumeFlow", FromConvert);
                }
            }
        }
        [TypeConverter(typeof(VolumeFlowUnitConverter))]
        public string Unit
        {
            get
            {
                return unit;
            }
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
        public VolumeFlowAndUnit()
        {
            objectId = Guid.NewGuid();
        }
        /// <summary>
        /// The this. prefix is needed because the parameters share the field names; the double is
        /// formatted with the current culture.
        /// </summary>
        public VolumeFlowAndUnit(double volumeFlow, string unit)
        {
            this.volumeFlow = volumeFlow.ToString();
            this.unit = unit;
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
        protected VolumeFlowAndUnit(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            // Version stamp first, then value and unit; Deserialize reads the same three items in
            // the same order.
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write(volumeFlow);
            archive.Write(unit);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // Fields are assigned directly, so loading does not go through the setters or raise
            // events.
            archive.ReadVersion(2, 0, 0, 0);
            volumeFlow = archive.ReadString();
            unit = archive.ReadString();
        }
        bool deserializing;

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// The copy keeps the same objectId, so ObjectId alone cannot tell a clone from its source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Bound to ValueAndPercentage.Unit; any typed unit is accepted as well.
    /// </summary>
    class PercentageUnitConverter : TypeConverter
    {
        private static StandardValuesCollection defaultUnit =
            new StandardValuesCollection(new string[] { "%", "mass %" });

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            return defaultUnit;
        }
    }
    /// <summary>
    /// Holds a percentage and its unit as strings; it is the only type here whose archive format
    /// has a second version, 2.0.0.1.
    /// </summary>
    [TypeConverter(typeof(ValueAndPercentageConverter))]
    public class ValueAndPercentage : BaseValue, ICloneable, IInlineSerialization
    {
        /// <summary>
        /// Starts as "0.0" with no parsing; the text is never checked to be a number.
        /// </summary>
        private string percentage = "0.0";
        private string unit = "%";
        private Guid objectId;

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
        
        public string Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                if (value != percentage)
                {
                    RaisePropertyChangingEvent("Percentage", FromConvert);
                    percentage = value;

                    RaisePropertyChangedEvent("Percentage", FromConvert);
                }
            }
        }
        [TypeConverter(typeof(PercentageUnitConverter))]
        public string Unit
        {
            get
            {
                return unit;
            }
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
        public ValueAndPercentage()
        {
            objectId = Guid.NewGuid();
        }
        /// <summary>
        /// Stores the text as given without parsing it; unit keeps its "%" initializer, and no
        /// change events are raised.
        /// </summary>
        public ValueAndPercentage(string percentage)
        {
            objectId = Guid.NewGuid();
            this.percentage = percentage;

        }
        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }
        protected ValueAndPercentage(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// Writes the percentage, then the unit (from 2.0.0.1). A reader must consume exactly
        /// these fields in this order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 1);
            archive.Write(percentage);
            archive.Write(unit);
        }

        /// <summary>
        /// Reads what Serialize writes. Files before 2.0.0.1 hold no unit, so Unit keeps "%"
        /// for them.
        /// </summary>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // ReadVersion returns the stored version as an int, and comparing it with
            // BuildVersion(2, 0, 0, 0) decides whether a unit string follows the percentage.
            int version = archive.ReadVersion(2, 0, 0, 1);
            percentage = archive.ReadString();
            if (version > DottedVersion.BuildVersion(2, 0, 0, 0))
                unit = archive.ReadString();
        }
        bool deserializing;

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// The shallow copy also carries objectId, so the clone has the same ObjectId.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
