/*
 * Holds the daily weather inputs for a heap calculation: a weather-model choice plus seven
 * temperature, humidity and solar quantities, each kept as a value-and-unit object. Serialize and
 * Deserialize write these values to a versioned structured archive and read them back in one fixed
 * order. The attributed properties expose them to a PropertyGrid. XmlDailyWeatherConditions writes
 * them as named parameter entries under a new XML element. DailyWeatherConditionsConverter gives
 * the grid a fixed summary label that the user can expand into the individual properties.
 */
using System;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;

using IxdaLio.Serialization;
using DorvoTec;


namespace CycadProcessDynamicLibrary
{
    /// <summary>
    /// The TypeConverter attribute links this class to DailyWeatherConditionsConverter, so a
    /// PropertyGrid shows it as one expandable node with a fixed label instead of its type name.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(DailyWeatherConditionsConverter))]
    public class DailyWeatherConditions : ICloneable, IInlineSerialization
    {
        /// <summary>
        /// Only the public constructor gives this a new Guid. Serialize does not write it, and
        /// Clone copies it, so a clone carries the same id as its source.
        /// </summary>
        private Guid objectId;
        /// <summary>
        /// Starts false and is read or written only through the Deserializing property.
        /// </summary>
        private bool deserializing = false;

        /// <summary>
        /// This is the model used until one is chosen. Serialize writes it as an int after the
        /// seven measurement objects.
        /// </summary>
        private eWeatherModel weatherModel = eWeatherModel.NoDailyWeatherConditions;
        /// <summary>
        /// Field initializers run before every constructor body, including the protected archive
        /// constructor, so each of these objects exists even when the public constructor's default
        /// values are never applied.
        /// </summary>
        private TemperatureAndUnit maximumTemperature = new TemperatureAndUnit();
        private TemperatureAndUnit minimumTemperature = new TemperatureAndUnit();
        private TemperatureAndUnit maximumNoonSkyTemperature = new TemperatureAndUnit();
        private TemperatureAndUnit minimumNightSkyTemperature = new TemperatureAndUnit();
        private ValueAndPercentage relativeHumidity = new ValueAndPercentage();
        private DegreeAndUnit solarDeclination = new DegreeAndUnit();
        private ValueAndFraction solarAttenuation = new ValueAndFraction();

        public DailyWeatherConditions()
        {
            // The defaults are stored as strings, and only the public constructor sets them. An
            // instance made through the protected constructor has the objects but not these
            // values. Units are left as each object sets them.
            maximumTemperature.Temperature = "20.0";
            minimumTemperature.Temperature = "5.0";
            maximumNoonSkyTemperature.Temperature = "25.0";
            minimumNightSkyTemperature.Temperature = "-60.0";
            relativeHumidity.Percentage = "32.0";
            solarDeclination.Degree = "0.0";
            solarAttenuation.Fraction = "0.9";
            // Each instance made this way gets its own id.
            this.objectId = Guid.NewGuid();
        }

        /// <summary>
        /// The body is empty, so the fields hold only their initializer values until Deserialize
        /// loads the stored ones.
        /// </summary>
        protected DailyWeatherConditions(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            // The version written here must match the ReadVersion call in Deserialize.
            archive.WriteVersion(2, 0, 0, 0);
            // The order of these writes is the archive layout. Deserialize reads the same seven
            // objects and then the int in exactly this order. Adding, removing or reordering a
            // write here without the same change there shifts every later read.
            archive.WriteObject(maximumTemperature);
            archive.WriteObject(minimumTemperature);
            archive.WriteObject(maximumNoonSkyTemperature);
            archive.WriteObject(minimumNightSkyTemperature);
            archive.WriteObject(relativeHumidity);
            archive.WriteObject(solarDeclination);
            archive.WriteObject(solarAttenuation);
            // The enum is stored as its int value.
            archive.Write(((int)weatherModel));
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // This expects the version that Serialize writes.
            archive.ReadVersion(2, 0, 0, 0);
            // The `as` cast yields null instead of throwing when the object read has another type.
            // A mismatched archive therefore leaves the field null, and a later access such as
            // MaximumTemperature.Temperature throws.
            maximumTemperature = archive.ReadObject() as TemperatureAndUnit;
            minimumTemperature = archive.ReadObject() as TemperatureAndUnit;
            maximumNoonSkyTemperature = archive.ReadObject() as TemperatureAndUnit;
            minimumNightSkyTemperature = archive.ReadObject() as TemperatureAndUnit;
            relativeHumidity = archive.ReadObject() as ValueAndPercentage;
            solarDeclination = archive.ReadObject() as DegreeAndUnit;
            solarAttenuation = archive.ReadObject() as ValueAndFraction;
            // The int written by Serialize is read back, narrowed through Int16 and then turned
            // into the enum, so any stored value that fits in 16 bits comes back unchanged.
            weatherModel = (eWeatherModel)(Int16)archive.ReadInt32();
        }




        /// <summary>
        /// Browsable(false) keeps this flag out of the PropertyGrid.
        /// </summary>
        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { this.deserializing = value; }
        }
        /// <summary>
        /// The clone method clones the daily weather conditions
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. The clone holds the same references to the
            // seven value-and-unit objects, so setting clone.MaximumTemperature.Temperature also
            // changes the original. Only assigning a new object through a property separates the
            // two instances.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Category and Description are shown in the PropertyGrid. The setter replaces the field
        /// only when the new value differs from the stored one.
        /// </summary>
        [Category("Calculation"), Description("Sets whether the heap is exposed to weather conditions or not."), CycadElement()]
        public eWeatherModel Weather
        {
            get { return weatherModel; }
            set
            {
                if (this.weatherModel != value)
                {
                    this.weatherModel = value;
                }
            }
        }
        /// <summary>
        /// Each value-and-unit property returns the stored object itself. A caller who edits it,
        /// for example by setting MaximumTemperature.Temperature, changes this instance without
        /// going through the setter.
        /// </summary>
        [Category("Bulk Properties"), Description("Tank Pressure")]
        public TemperatureAndUnit MaximumTemperature
        {
            get { return maximumTemperature; }
            set
            {
                if (this.maximumTemperature != value)
                {
                    this.maximumTemperature = value;
                }
            }
        }

        [Category("Bulk Properties"), Description("Tank Pressure")]
        public TemperatureAndUnit MinimumTemperature
        {
            get { return minimumTemperature; }
            set
            {
                if (this.minimumTemperature != value)
                {
                    this.minimumTemperature = value;
                }
            }
        }
        [Category("Bulk Properties"), Description("Tank Pressure")]
        public TemperatureAndUnit MaximumNoonSkyTemperature
        {
            get { return maximumNoonSkyTemperature; }
            set
            {
                if (this.maximumNoonSkyTemperature != value)
                {
                    this.maximumNoonSkyTemperature = value;
                }
            }
        }

        [Category("Bulk Properties"), Description("Tank Pressure")]
        public TemperatureAndUnit MinimumNightSkyTemperature
        {
            get { return minimumNightSkyTemperature; }
            set
            {
                if (this.minimumNightSkyTemperature != value)
                {
                    this.minimumNightSkyTemperature = value;
                }
            }
        }

        [Category("Bulk Properties"), Description("Tank Pressure")]
        public ValueAndPercentage RelativeHumidity
        {
            get { return relativeHumidity; }
            set
            {
                if (this.relativeHumidity != value)
                {
                    this.relativeHumidity = value;
                }
            }
        }

        [Category("Bulk Properties"), Description("Tank Pressure")]
        public DegreeAndUnit SolarDeclination
        {
            get { return solarDeclination; }
            set
            {
                if (this.solarDeclination != value)
                {
                    this.solarDeclination = value;
                }
            }
        }

        [Category("Bulk Properties"), Description("Tank Pressure")]
        public ValueAndFraction SolarAttenuation
        {
            get { return solarAttenuation; }
            set
            {
                if (this.solarAttenuation != value)
                {
                    this.solarAttenuation = value;
                }
            }
        }
        public void XmlDailyWeatherConditions(XmlNode node, XmlDocument doc)
        {

            // The element is created from node.OwnerDocument, not from the doc argument, so node
            // must already belong to a document. An XmlDocument passed as node has a null
            // OwnerDocument and fails here.
            XmlElement dailyWeatherConditionsList = node.OwnerDocument.CreateElement("DailyWeatherConditionsList");
            CycadXml cycadXml = new CycadXml();

            // Each call adds one entry made of a label, a value text and a unit. The weather model
            // is written as its enum name with an empty unit.
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Weather Model", weatherModel.ToString(), "");
            // The stored strings are passed through unchanged; with the defaults, this entry
            // carries "20.0".
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Maximum Temperature", maximumTemperature.Temperature, maximumTemperature.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Minimum Temperature", minimumTemperature.Temperature, minimumTemperature.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Maximum Noon Sky Temperature", maximumNoonSkyTemperature.Temperature, maximumNoonSkyTemperature.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Minimum Night Sky Temperature", minimumNightSkyTemperature.Temperature, minimumNightSkyTemperature.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Minimum Night Sky Temperature", minimumNightSkyTemperature.Temperature, minimumNightSkyTemperature.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Relative Humidity", relativeHumidity.Percentage, relativeHumidity.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Solar Declination", solarDeclination.Degree, solarDeclination.Unit);
            cycadXml.AppendXmlParameterNode(dailyWeatherConditionsList, "Solar Attenuation", solarAttenuation.Fraction, solarAttenuation.Unit);
            // The list is attached to node only after all entries have been added to it.
            node.AppendChild(dailyWeatherConditionsList);
        }

    }


    ///<summary>
    ///<c>
    ///class DailyWeatherConditionsConverter
    ///</c>
    ///This class implements a converter which is normally used with UI objects
    ///<para>
    ///The purpose of this converter is to convert a big object to a string indicating the availability of information
    ///</para>
    ///</summary>
    internal class DailyWeatherConditionsConverter : ExpandableObjectConverter
    {
        ///<summary>
        ///<c>
        /// public override object ConvertTo()
        ///</c>
        ///This function returns a string that will be shown in any PropertyGrid UI
        ///<para>
        ///<paramref name="ITypeDescriptorContext context"/> is the location object with which operations are being preformed
        ///</para>
        ///<para>
        ///<paramref name="CultureInfo culture"/>The culture to represent the string value.
        ///</para>
        ///<paramref name="object value"/>The object to convert.
        ///</para>
        ///<paramref name="Type destinationType"/>The destination Type.
        ///</para>
        ///<returns name="">
        ///Returns an object which is the destination type. 
        ///</returns>
        ///</summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The fixed label is returned only for a string target and an instance of this class,
            // whatever its values are. Every other conversion, and the expandable list of child
            // properties, comes from ExpandableObjectConverter.
            if ((destinationType == typeof(string)) && (value is DailyWeatherConditions))
            {
                return "Daily Weather Conditions";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

}
