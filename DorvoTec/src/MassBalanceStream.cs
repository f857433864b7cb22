/*
 * Keeps one stream's mass balance as plain fields behind get/set properties: seven ArrayLists of
 * flows and compositions, a size distribution, material properties, nineteen stored numbers with
 * twenty unit strings, and twenty-two grid flags. Only the total mass is derived, and it is summed
 * from the solid, liquid and gas totals on every read. Clone copies everything and gives the copy
 * its own lists, distribution and material properties. Serialize and Deserialize move every stored
 * field in one fixed sequence matched only by position, so the two must change together. Nothing
 * here converts between units: values come back exactly as they were set.
 */
using System;
using System.Collections;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// The mass balance of a stream: the flow of each component, the element compositions by
    /// phase, the totals by phase, the conditions (temperature, pressure, enthalpy, moisture,
    /// humidity, pH, redox), the volumetric flows and densities, the overall size distribution and
    /// the material properties. Each value has its unit, and each Check flag says whether the
    /// stream grid shows it.
    /// </summary>
    public class MassBalanceStream : ICloneable, IInlineSerialization
    {
        #region Fields
        /// <summary>
        /// The lists start empty, not null, because Clone, Serialize and CloneList read Count on
        /// them directly. A setter may replace a list with any ArrayList, but a null list makes
        /// those calls throw.
        /// </summary>
        private ArrayList flowList = new ArrayList();
        /// <summary>
        /// The element lists are kept per phase (overall, solid, liquid, gas, aqueous) with no link
        /// between them, and nothing here sums the phase lists into elementList.
        /// </summary>
        private ArrayList elementList = new ArrayList();
        private ArrayList elementSolidList = new ArrayList();
        private ArrayList elementLiquidList = new ArrayList();
        private ArrayList elementGasList = new ArrayList();
        private ArrayList elementAqueousList = new ArrayList();
        private ArrayList ionicList = new ArrayList();
        /// <summary>
        /// Created with the stream so Clone can call Clone on it at once. Deserialize replaces it
        /// with whatever the archive holds.
        /// </summary>
        private Distribution pSDOverall = new Distribution();
        private MaterialProperties materialProperties = new MaterialProperties();
        /// <summary>
        /// The three phase totals are the only inputs of StreamTotalMass. No total field is stored,
        /// so there is nothing to keep in step when one of them changes.
        /// </summary>
        private double streamTotalMassSolid = 0.0;
        private double streamTotalMassLiquid = 0.0;
        private double streamTotalMassGas = 0.0;
        private double temperature = 0.0;
        private double pressure = 0.0;
        private double enthalpy = 0.0;
        private double moisture = 0.0;
        private double humidity = 0.0;
        private double ph = 0.0;
        private double redox = 0.0;
        /// <summary>
        /// Stored on its own, not derived from the solid, liquid and gas volumetric flows below, so
        /// setting those leaves this value unchanged.
        /// </summary>
        private double volmetricFlow = 0.0;
        private double volmetricFlowSolid = 0.0;
        private double volmetricFlowLiquid = 0.0;
        private double volmetricFlowGas = 0.0;
        private double volmetricFlowGasNormal = 0.0;
        /// <summary>
        /// Likewise kept apart from the phase densities. Nothing here computes a density from the
        /// others or from the mass and volumetric flows.
        /// </summary>
        private double density = 0.0;
        private double densitySolid = 0.0;
        private double densityLiquid = 0.0;
        private double densityGas = 0.0;
        /// <summary>
        /// Default unit labels, which are only text carried through Clone and the archive. Changing
        /// PressureUnit, for instance, relabels Pressure without touching its number.
        /// </summary>
        private string streamTotalMassUnit = "t/hr";
        private string streamTotalMassSolidUnit = "t/hr";
        private string streamTotalMassLiquidUnit = "t/hr";
        private string streamTotalMassGasUnit = "t/hr";
        private string temperatureUnit = "Celcius";
        private string pressureUnit = "kPa G";
        private string enthalpyUnit = "kW";
        private string moistureUnit = "% mass";
        private string humidityUnit = "kg/kg da";
        private string phUnit = "(none)";
        private string redoxUnit = "mV SHE";
        private string volmetricFlowUnit = "m3/hr";
        private string volmetricFlowSolidUnit = "m3/hr";
        private string volmetricFlowLiquidUnit = "m3/hr";
        private string volmetricFlowGasUnit = "m3/hr";
        private string volmetricFlowGasNormalUnit = "Nm3/hr";
        private string densityUnit = "t/m3";
        private string densitySolidUnit = "t/m3";
        private string densityLiquidUnit = "t/m3";
        private string densityGasUnit = "t/m3";
        /// <summary>
        /// All flags start false, so a new stream shows none of its values in the grid until a
        /// caller sets them. StreamTotalMassCheck goes with the derived total, and
        /// PercentSolidsCheck has no stored value in this class at all.
        /// </summary>
        private bool streamTotalMassCheck = false;
        private bool streamTotalMassSolidCheck = false;
        private bool streamTotalMassLiquidCheck = false;
        private bool streamTotalMassGasCheck = false;
        private bool temperatureCheck = false;
        private bool pressureCheck = false;
        private bool enthalpyCheck = false;
        private bool moistureCheck = false;
        private bool humidityCheck = false;
        private bool phCheck = false;
        private bool redoxCheck = false;
        private bool volmetricFlowCheck = false;
        private bool volmetricFlowSolidCheck = false;
        private bool volmetricFlowLiquidCheck = false;
        private bool volmetricFlowGasCheck = false;
        private bool volmetricFlowGasNormalCheck = false;
        private bool densityCheck = false;
        private bool densitySolidCheck = false;
        private bool densityLiquidCheck = false;
        private bool densityGasCheck = false;
        private bool percentSolidsCheck = false;
        private bool pSDOverallCheck = false;
        /// <summary>
        /// Copied into a clone by MemberwiseClone like the other flags, but not part of the archive
        /// record.
        /// </summary>
        private bool deserializing = false;
        #endregion

        /// <summary>
        /// The field initializers give a new stream empty lists, a fresh distribution and material
        /// properties, zero values, the default unit labels and cleared flags.
        /// </summary>
        public MassBalanceStream()
        {
        }

        /// <summary>
        /// Reads nothing from the archive. The field initializers still run before this empty body,
        /// so the instance holds the same defaults as the public constructor until Deserialize
        /// overwrites them.
        /// </summary>
        protected MassBalanceStream(StructuredDeserializationArchive archive)
        {
        }

        #region Flows and compositions
        /// <summary>
        /// The getter returns the live list and the setter stores the given reference without
        /// copying. Edits through FlowList therefore change this stream, and two streams given one
        /// list share it until one is cloned.
        /// </summary>
        public ArrayList FlowList
        {
            get { return flowList; }
            set { flowList = value; }
        }

        public ArrayList ElementList
        {
            get { return elementList; }
            set { elementList = value; }
        }

        public ArrayList ElementSolidList
        {
            get { return elementSolidList; }
            set { elementSolidList = value; }
        }

        public ArrayList ElementLiquidList
        {
            get { return elementLiquidList; }
            set { elementLiquidList = value; }
        }

        public ArrayList ElementGasList
        {
            get { return elementGasList; }
            set { elementGasList = value; }
        }

        public ArrayList ElementAqueousList
        {
            get { return elementAqueousList; }
            set { elementAqueousList = value; }
        }

        public ArrayList IonicList
        {
            get { return ionicList; }
            set { ionicList = value; }
        }

        /// <summary>
        /// The size distribution of the stream's solids.
        /// </summary>
        public Distribution PSDOverall
        {
            get { return pSDOverall; }
            // Stored by reference, so a Distribution handed to two streams changes in both until
            // Clone gives one of them its own copy.
            set { pSDOverall = value; }
        }

        public MaterialProperties MaterialProperties
        {
            get { return materialProperties; }
            set { materialProperties = value; }
        }
        #endregion

        #region Values
        /// <summary>
        /// The total of the solid, liquid and gas flows.
        /// </summary>
        public double StreamTotalMass
        {
            // The three values are added as stored, with no look at their unit strings, so the sum
            // is meaningful only when they share a unit. For example, 10 + 2.5 + 0.1 gives 12.6.
            // With no setter, the total changes only through the phase totals.
            get { return streamTotalMassSolid + streamTotalMassLiquid + streamTotalMassGas; }
        }

        public double StreamTotalMassSolid
        {
            get { return streamTotalMassSolid; }
            set { streamTotalMassSolid = value; }
        }

        public double StreamTotalMassLiquid
        {
            get { return streamTotalMassLiquid; }
            set { streamTotalMassLiquid = value; }
        }

        public double StreamTotalMassGas
        {
            get { return streamTotalMassGas; }
            set { streamTotalMassGas = value; }
        }

        public double Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }

        public double Pressure
        {
            get { return pressure; }
            set { pressure = value; }
        }

        public double Enthalpy
        {
            get { return enthalpy; }
            set { enthalpy = value; }
        }

        public double Moisture
        {
            get { return moisture; }
            set { moisture = value; }
        }

        public double Humidity
        {
            get { return humidity; }
            set { humidity = value; }
        }

        public double pH
        {
            get { return ph; }
            set { ph = value; }
        }

        public double Redox
        {
            get { return redox; }
            set { redox = value; }
        }

        public double VolmetricFlow
        {
            get { return volmetricFlow; }
            set { volmetricFlow = value; }
        }

        public double VolmetricFlowSolid
        {
            get { return volmetricFlowSolid; }
            set { volmetricFlowSolid = value; }
        }

        public double VolmetricFlowLiquid
        {
            get { return volmetricFlowLiquid; }
            set { volmetricFlowLiquid = value; }
        }

        public double VolmetricFlowGas
        {
            get { return volmetricFlowGas; }
            set { volmetricFlowGas = value; }
        }

        public double VolmetricFlowGasNormal
        {
            get { return volmetricFlowGasNormal; }
            set { volmetricFlowGasNormal = value; }
        }

        public double Density
        {
            get { return density; }
            set { density = value; }
        }

        public double DensitySolid
        {
            get { return densitySolid; }
            set { densitySolid = value; }
        }

        public double DensityLiquid
        {
            get { return densityLiquid; }
            set { densityLiquid = value; }
        }

        public double DensityGas
        {
            get { return densityGas; }
            set { densityGas = value; }
        }

        #endregion

        #region Units
        /// <summary>
        /// Each unit property only labels its value. The setter takes any string and nothing checks
        /// it against a set of known units.
        /// </summary>
        public string StreamTotalMassUnit
        {
            get { return streamTotalMassUnit; }
            set { streamTotalMassUnit = value; }
        }

        public string StreamTotalMassSolidUnit
        {
            get { return streamTotalMassSolidUnit; }
            set { streamTotalMassSolidUnit = value; }
        }

        public string StreamTotalMassLiquidUnit
        {
            get { return streamTotalMassLiquidUnit; }
            set { streamTotalMassLiquidUnit = value; }
        }

        public string StreamTotalMassGasUnit
        {
            get { return streamTotalMassGasUnit; }
            set { streamTotalMassGasUnit = value; }
        }

        public string TemperatureUnit
        {
            get { return temperatureUnit; }
            set { temperatureUnit = value; }
        }

        public string PressureUnit
        {
            get { return pressureUnit; }
            set { pressureUnit = value; }
        }

        public string EnthalpyUnit
        {
            get { return enthalpyUnit; }
            set { enthalpyUnit = value; }
        }

        public string MoistureUnit
        {
            get { return moistureUnit; }
            set { moistureUnit = value; }
        }

        public string HumidityUnit
        {
            get { return humidityUnit; }
            set { humidityUnit = value; }
        }

        public string pHUnit
        {
            get { return phUnit; }
            set { phUnit = value; }
        }

        public string RedoxUnit
        {
            get { return redoxUnit; }
            set { redoxUnit = value; }
        }

        public string VolmetricFlowUnit
        {
            get { return volmetricFlowUnit; }
            set { volmetricFlowUnit = value; }
        }

        public string VolmetricFlowSolidUnit
        {
            get { return volmetricFlowSolidUnit; }
            set { volmetricFlowSolidUnit = value; }
        }

        public string VolmetricFlowLiquidUnit
        {
            get { return volmetricFlowLiquidUnit; }
            set { volmetricFlowLiquidUnit = value; }
        }

        public string VolmetricFlowGasUnit
        {
            get { return volmetricFlowGasUnit; }
            set { volmetricFlowGasUnit = value; }
        }

        public string VolmetricFlowGasNormalUnit
        {
            get { return volmetricFlowGasNormalUnit; }
            set { volmetricFlowGasNormalUnit = value; }
        }

        public string DensityUnit
        {
            get { return densityUnit; }
            set { densityUnit = value; }
        }

        public string DensitySolidUnit
        {
            get { return densitySolidUnit; }
            set { densitySolidUnit = value; }
        }

        public string DensityLiquidUnit
        {
            get { return densityLiquidUnit; }
            set { densityLiquidUnit = value; }
        }

        public string DensityGasUnit
        {
            get { return densityGasUnit; }
            set { densityGasUnit = value; }
        }

        #endregion

        #region Shown in the stream grid
        /// <summary>
        /// The flags only record what the grid should show. No value getter reads them, so a hidden
        /// value is still stored, cloned and serialized.
        /// </summary>
        public bool StreamTotalMassCheck
        {
            get { return streamTotalMassCheck; }
            set { streamTotalMassCheck = value; }
        }

        public bool StreamTotalMassSolidCheck
        {
            get { return streamTotalMassSolidCheck; }
            set { streamTotalMassSolidCheck = value; }
        }

        public bool StreamTotalMassLiquidCheck
        {
            get { return streamTotalMassLiquidCheck; }
            set { streamTotalMassLiquidCheck = value; }
        }

        public bool StreamTotalMassGasCheck
        {
            get { return streamTotalMassGasCheck; }
            set { streamTotalMassGasCheck = value; }
        }

        public bool TemperatureCheck
        {
            get { return temperatureCheck; }
            set { temperatureCheck = value; }
        }

        public bool PressureCheck
        {
            get { return pressureCheck; }
            set { pressureCheck = value; }
        }

        public bool EnthalpyCheck
        {
            get { return enthalpyCheck; }
            set { enthalpyCheck = value; }
        }

        public bool MoistureCheck
        {
            get { return moistureCheck; }
            set { moistureCheck = value; }
        }

        public bool HumidityCheck
        {
            get { return humidityCheck; }
            set { humidityCheck = value; }
        }

        public bool pHCheck
        {
            get { return phCheck; }
            set { phCheck = value; }
        }

        public bool RedoxCheck
        {
            get { return redoxCheck; }
            set { redoxCheck = value; }
        }

        public bool VolmetricFlowCheck
        {
            get { return volmetricFlowCheck; }
            set { volmetricFlowCheck = value; }
        }

        public bool VolmetricFlowSolidCheck
        {
            get { return volmetricFlowSolidCheck; }
            set { volmetricFlowSolidCheck = value; }
        }

        public bool VolmetricFlowLiquidCheck
        {
            get { return volmetricFlowLiquidCheck; }
            set { volmetricFlowLiquidCheck = value; }
        }

        public bool VolmetricFlowGasCheck
        {
            get { return volmetricFlowGasCheck; }
            set { volmetricFlowGasCheck = value; }
        }

        public bool VolmetricFlowGasNormalCheck
        {
            get { return volmetricFlowGasNormalCheck; }
            set { volmetricFlowGasNormalCheck = value; }
        }

        public bool DensityCheck
        {
            get { return densityCheck; }
            set { densityCheck = value; }
        }

        public bool DensitySolidCheck
        {
            get { return densitySolidCheck; }
            set { densitySolidCheck = value; }
        }

        public bool DensityLiquidCheck
        {
            get { return densityLiquidCheck; }
            set { densityLiquidCheck = value; }
        }

        public bool DensityGasCheck
        {
            get { return densityGasCheck; }
            set { densityGasCheck = value; }
        }

        public bool PercentSolidsCheck
        {
            get { return percentSolidsCheck; }
            set { percentSolidsCheck = value; }
        }

        public bool PSDOverallCheck
        {
            get { return pSDOverallCheck; }
            set { pSDOverallCheck = value; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy gets its own lists with copies of the flows and compositions, its own size
        /// distribution and its own material properties.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every double, bool and string along with the reference
            // fields. The lines after it swap each shared reference for a copy, so any
            // reference-type field not handled below stays shared between original and copy.
            MassBalanceStream temp = (MassBalanceStream)MemberwiseClone();
            temp.flowList = CloneList(flowList);
            temp.elementList = CloneList(elementList);
            temp.elementSolidList = CloneList(elementSolidList);
            temp.elementLiquidList = CloneList(elementLiquidList);
            temp.elementGasList = CloneList(elementGasList);
            temp.elementAqueousList = CloneList(elementAqueousList);
            temp.ionicList = CloneList(ionicList);
            // pSDOverall and materialProperties must be non-null here, because Clone is called on
            // each of them directly.
            temp.pSDOverall = (Distribution)pSDOverall.Clone();
            temp.materialProperties = (MaterialProperties)materialProperties.Clone();
            return temp;
        }

        private static ArrayList CloneList(ArrayList list)
        {
            // Presized to the source count. A null list throws NullReferenceException here, and an
            // empty one gives an empty copy.
            ArrayList copy = new ArrayList(list.Count);
            foreach (object item in list)
            {
                // Items that implement ICloneable are copied by their own Clone, as shallow or
                // deep as that type makes it. Other items, and null entries (null is never
                // ICloneable), go in as the same reference. For example, a list of two cloneable
                // flows and one string yields two new flow objects and the same string.
                copy.Add(item is ICloneable ? ((ICloneable)item).Clone() : item);
            }
            return copy;
        }

        #endregion

        #region IInlineSerialization Members

        /// <summary>
        /// Lists first (count, then each item), then the distribution and material properties, the
        /// values, the units and the flags; Deserialize reads them in the same order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The version comes first. Deserialize reads the same version before anything else, so
            // the two calls must keep the same numbers.
            archive.WriteVersion(1, 0, 0, 0);
            // Each list is written as its count followed by its items, through WriteList. ReadList
            // relies on that count to know how many objects belong to the list before the next one
            // starts.
            WriteList(archive, flowList);
            WriteList(archive, elementList);
            WriteList(archive, elementSolidList);
            WriteList(archive, elementLiquidList);
            WriteList(archive, elementGasList);
            WriteList(archive, elementAqueousList);
            WriteList(archive, ionicList);
            // Written as whole objects through WriteObject, not field by field, so the archive
            // handles their contents.
            archive.WriteObject(pSDOverall);
            archive.WriteObject(materialProperties);
            // Nineteen doubles follow in a fixed order. StreamTotalMass is not written because its
            // getter rebuilds it from these three after loading: 10, 2.5 and 0.1 read back give
            // 12.6 again.
            archive.Write(streamTotalMassSolid);
            archive.Write(streamTotalMassLiquid);
            archive.Write(streamTotalMassGas);
            archive.Write(temperature);
            archive.Write(pressure);
            archive.Write(enthalpy);
            archive.Write(moisture);
            archive.Write(humidity);
            archive.Write(ph);
            archive.Write(redox);
            archive.Write(volmetricFlow);
            archive.Write(volmetricFlowSolid);
            archive.Write(volmetricFlowLiquid);
            archive.Write(volmetricFlowGas);
            archive.Write(volmetricFlowGasNormal);
            archive.Write(density);
            archive.Write(densitySolid);
            archive.Write(densityLiquid);
            archive.Write(densityGas);
            // Twenty unit strings follow. The total mass unit is written even though the total
            // itself is not.
            archive.Write(streamTotalMassUnit);
            archive.Write(streamTotalMassSolidUnit);
            archive.Write(streamTotalMassLiquidUnit);
            archive.Write(streamTotalMassGasUnit);
            archive.Write(temperatureUnit);
            archive.Write(pressureUnit);
            archive.Write(enthalpyUnit);
            archive.Write(moistureUnit);
            archive.Write(humidityUnit);
            archive.Write(phUnit);
            archive.Write(redoxUnit);
            archive.Write(volmetricFlowUnit);
            archive.Write(volmetricFlowSolidUnit);
            archive.Write(volmetricFlowLiquidUnit);
            archive.Write(volmetricFlowGasUnit);
            archive.Write(volmetricFlowGasNormalUnit);
            archive.Write(densityUnit);
            archive.Write(densitySolidUnit);
            archive.Write(densityLiquidUnit);
            archive.Write(densityGasUnit);
            // Twenty-two flags close the record. Deserialize matches every entry only by position,
            // so inserting or reordering a write here without the same change to the reads shifts
            // every later field.
            archive.Write(streamTotalMassCheck);
            archive.Write(streamTotalMassSolidCheck);
            archive.Write(streamTotalMassLiquidCheck);
            archive.Write(streamTotalMassGasCheck);
            archive.Write(temperatureCheck);
            archive.Write(pressureCheck);
            archive.Write(enthalpyCheck);
            archive.Write(moistureCheck);
            archive.Write(humidityCheck);
            archive.Write(phCheck);
            archive.Write(redoxCheck);
            archive.Write(volmetricFlowCheck);
            archive.Write(volmetricFlowSolidCheck);
            archive.Write(volmetricFlowLiquidCheck);
            archive.Write(volmetricFlowGasCheck);
            archive.Write(volmetricFlowGasNormalCheck);
            archive.Write(densityCheck);
            archive.Write(densitySolidCheck);
            archive.Write(densityLiquidCheck);
            archive.Write(densityGasCheck);
            archive.Write(percentSolidsCheck);
            archive.Write(pSDOverallCheck);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // Must mirror Serialize exactly: version, seven lists, two objects, nineteen doubles,
            // twenty strings and twenty-two booleans.
            archive.ReadVersion(1, 0, 0, 0);
            // Each list is replaced by a new ArrayList, so a list fetched earlier through FlowList
            // or the others keeps its old contents and no longer belongs to this stream.
            flowList = ReadList(archive);
            elementList = ReadList(archive);
            elementSolidList = ReadList(archive);
            elementLiquidList = ReadList(archive);
            elementGasList = ReadList(archive);
            elementAqueousList = ReadList(archive);
            ionicList = ReadList(archive);
            // The as operator yields null instead of throwing when the stored object is of another
            // type, so these two fields can be left null.
            pSDOverall = archive.ReadObject() as Distribution;
            materialProperties = archive.ReadObject() as MaterialProperties;
            // Values overwrite the fields directly and nothing is recomputed; StreamTotalMass
            // picks up the three phase totals on its next read.
            streamTotalMassSolid = archive.ReadDouble();
            streamTotalMassLiquid = archive.ReadDouble();
            streamTotalMassGas = archive.ReadDouble();
            temperature = archive.ReadDouble();
            pressure = archive.ReadDouble();
            enthalpy = archive.ReadDouble();
            moisture = archive.ReadDouble();
            humidity = archive.ReadDouble();
            ph = archive.ReadDouble();
            redox = archive.ReadDouble();
            volmetricFlow = archive.ReadDouble();
            volmetricFlowSolid = archive.ReadDouble();
            volmetricFlowLiquid = archive.ReadDouble();
            volmetricFlowGas = archive.ReadDouble();
            volmetricFlowGasNormal = archive.ReadDouble();
            density = archive.ReadDouble();
            densitySolid = archive.ReadDouble();
            densityLiquid = archive.ReadDouble();
            densityGas = archive.ReadDouble();
            // The read strings replace the default labels from the field initializers, so a loaded
            // stream keeps the units it was saved with.
            streamTotalMassUnit = archive.ReadString();
            streamTotalMassSolidUnit = archive.ReadString();
            streamTotalMassLiquidUnit = archive.ReadString();
            streamTotalMassGasUnit = archive.ReadString();
            temperatureUnit = archive.ReadString();
            pressureUnit = archive.ReadString();
            enthalpyUnit = archive.ReadString();
            moistureUnit = archive.ReadString();
            humidityUnit = archive.ReadString();
            phUnit = archive.ReadString();
            redoxUnit = archive.ReadString();
            volmetricFlowUnit = archive.ReadString();
            volmetricFlowSolidUnit = archive.ReadString();
            volmetricFlowLiquidUnit = archive.ReadString();
            volmetricFlowGasUnit = archive.ReadString();
            volmetricFlowGasNormalUnit = archive.ReadString();
            densityUnit = archive.ReadString();
            densitySolidUnit = archive.ReadString();
            densityLiquidUnit = archive.ReadString();
            densityGasUnit = archive.ReadString();
            // The flags come last, in the order Serialize wrote them.
            streamTotalMassCheck = archive.ReadBoolean();
            streamTotalMassSolidCheck = archive.ReadBoolean();
            streamTotalMassLiquidCheck = archive.ReadBoolean();
            streamTotalMassGasCheck = archive.ReadBoolean();
            temperatureCheck = archive.ReadBoolean();
            pressureCheck = archive.ReadBoolean();
            enthalpyCheck = archive.ReadBoolean();
            moistureCheck = archive.ReadBoolean();
            humidityCheck = archive.ReadBoolean();
            phCheck = archive.ReadBoolean();
            redoxCheck = archive.ReadBoolean();
            volmetricFlowCheck = archive.ReadBoolean();
            volmetricFlowSolidCheck = archive.ReadBoolean();
            volmetricFlowLiquidCheck = archive.ReadBoolean();
            volmetricFlowGasCheck = archive.ReadBoolean();
            volmetricFlowGasNormalCheck = archive.ReadBoolean();
            densityCheck = archive.ReadBoolean();
            densitySolidCheck = archive.ReadBoolean();
            densityLiquidCheck = archive.ReadBoolean();
            densityGasCheck = archive.ReadBoolean();
            percentSolidsCheck = archive.ReadBoolean();
            pSDOverallCheck = archive.ReadBoolean();
        }

        /// <summary>
        /// The count is written as an int and read back by ReadInt32 in ReadList. Each item goes
        /// through WriteObject whatever its type, so one list may hold items of different types.
        /// </summary>
        private static void WriteList(StructuredSerializationArchive archive, ArrayList list)
        {
            archive.Write(list.Count);
            foreach (object item in list)
            {
                archive.WriteObject(item);
            }
        }

        private static ArrayList ReadList(StructuredDeserializationArchive archive)
        {
            // A count of zero gives an empty list, and a negative count makes the ArrayList
            // constructor throw ArgumentOutOfRangeException. For a count of 3, the loop reads
            // exactly the next three objects, leaving the archive at the start of the following
            // list.
            int count = archive.ReadInt32();
            ArrayList list = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                list.Add(archive.ReadObject());
            }
            return list;
        }

        /// <summary>
        /// Only stores the flag; Serialize and Deserialize neither read nor set it.
        /// </summary>
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        #endregion
    }
}
