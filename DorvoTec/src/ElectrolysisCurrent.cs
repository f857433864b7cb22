/*
 * Holds the inputs for an electrolysis current: current, efficiency, conductivity, electrode gap
 * and area, cell voltage, electron count and component name. The unit-carrying values are exposed
 * as designer-visible properties. Serialize writes a fixed sequence of fields under version
 * 2.0.0.2. Deserialize reads them back in the same order, skipping trailing fields that older
 * archives lack. Clone deep-copies the unit objects but shares the component list.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;

namespace DorvoTec
{
    [TypeConverter(typeof(ElectrolysisCurrentConverter))]
    public class ElectrolysisCurrent : ICloneable, IInlineSerialization
    {
        public ElectrolysisCurrent()
        {
            // Each object built through this constructor gets a fresh identifier; Serialize and
            // Deserialize never write or read it, so it does not survive a round trip through an
            // archive.
            this.objectId = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the global GUID object identifier.
        /// </summary>
        [Browsable(false)]
        public System.Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Field initializers still run here, so every unit object starts as a new default instance
        /// before Deserialize overwrites it; objectId is left unassigned.
        /// </summary>
        protected ElectrolysisCurrent(StructuredDeserializationArchive archive)
        {
        }

        #region IInlineSerialization Members

        public void Serialize(StructuredSerializationArchive archive)
        {
            // The write order below must match the read order in Deserialize exactly.
            // componentsList and the deserializing flag are not archived.
            archive.WriteVersion(2, 0, 0, 2);
            archive.WriteObject(current);
            archive.WriteObject(currentEfficiency);
            archive.WriteObject(conductivity);
            archive.WriteObject(electrodeGap);
            archive.Write(electrons);
            archive.Write(component);
            archive.WriteObject(electrodeArea);
            archive.WriteObject(cellVoltage);
        }
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // The returned version decides which trailing fields exist in the data being read.
            int version = archive.ReadVersion(2, 0, 0, 2);
            // Because these reads use 'as', an archived object of a different type leaves the
            // field null instead of throwing.
            current = archive.ReadObject() as CurrentAndUnit;
            currentEfficiency = archive.ReadObject() as ValueAndPercentage;
            conductivity = archive.ReadObject() as ElectricalConductivityAndUnit;
            electrodeGap = archive.ReadObject() as LengthAndUnit;
            electrons = archive.ReadDouble();
            component = archive.ReadString();
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                electrodeArea = archive.ReadObject() as AreaAndUnit;
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                cellVoltage = archive.ReadObject() as VoltageAndUnit;
            }
        }
        #endregion

        /// <summary>
        ///  Indicates whether the object is being deserialized.
        /// </summary>
        [Browsable(false)]
        public bool Deserializing
        {
            // Only stored here; nothing in this class sets or reads the flag.
            get { return deserializing; }
            set { deserializing = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// The clone gets its own unit objects; it shares the component list and ObjectId with
        /// the original.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies objectId, electrons, the component string and the
            // componentsList reference as they are. The six unit fields are then replaced with
            // their own clones, so each of them must be non-null at this point.
            ElectrolysisCurrent clone = (ElectrolysisCurrent)MemberwiseClone();
            clone.current = (CurrentAndUnit)current.Clone();
            clone.currentEfficiency = (ValueAndPercentage)currentEfficiency.Clone();
            clone.conductivity = (ElectricalConductivityAndUnit)conductivity.Clone();
            clone.electrodeGap = (LengthAndUnit)electrodeGap.Clone();
            clone.electrodeArea = (AreaAndUnit)electrodeArea.Clone();
            clone.cellVoltage = (VoltageAndUnit)cellVoltage.Clone();
            return clone;
        }
        #endregion

        #region Public Properties

        [Description("Value and unit of the electrical current.")]
        [CycadDesign]
        public CurrentAndUnit Current
        {
            get { return current; }
            set { current = value; }
        }

        [Description("Value and unit of the electrical current.")]
        [CycadDesign]
        public VoltageAndUnit CellVoltage
        {
            get { return cellVoltage; }
            set { cellVoltage = value; }
        }

        [XmlIgnore]
        [Description("Component that will be used to determine the current using Faraday's Law.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [CycadDesign]
        [Editor(typeof(UICompositionEventEditor), typeof(UITypeEditor))]
        public string Component
        {
            get { return component; }
            // An empty string is swapped for a placeholder prompt; null is stored unchanged.
            set { 
                component = value;
                if (value == "") component = "Enter Component";
            }
        }

        [Description("Current efficiency for the electrolysis process wrt to the component selected.")]
        [CycadDesign]
        public ValueAndPercentage CurrentEfficiency
        {
            get { return currentEfficiency; }
            set { currentEfficiency = value; }
        }

        [Description("Electrical conductivity of the solution in the electrolysis cell.")]
        [CycadDesign]
        public ElectricalConductivityAndUnit Conductivity
        {
            get { return conductivity; }
            set { conductivity = value; }
        }

        [Description("Gap between anode and cathode in the electrolysis cell.")]
        [CycadDesign]
        public LengthAndUnit ElectrodeSpacing
        {
            get { return electrodeGap; }
            set { electrodeGap = value; }
        }

        [Description("The area of the anode or cathode in the electrolysis cell.")]
        public AreaAndUnit ElectrodeArea
        {
            get { return electrodeArea; }
            set { electrodeArea = value; }
        }

        [Description("Number of electrons transfered in the electrolysis reaction (that is, the n in Faraday's Law). Put another way, the stoichiometric moles of electrons per mole of the component selected in the 'Component' category.")]
        [CycadDesign]
        public double NumberOfElectrons
        {
            get { return electrons; }
            set { electrons = value; }
        }

        /// <summary>
        /// Not archived and shared by reference with any clone, so changes through one object show
        /// in the other.
        /// </summary>
        public ArrayList ComponentList
        {
            get { return componentsList; }
            set { componentsList = value; }
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// Global GUID object identifier.
        /// </summary>
        private Guid objectId;
        /// <summary>
        /// Indicates whether the object is being deserialized.
        /// </summary>
        private bool deserializing = false;

        private CurrentAndUnit current = new CurrentAndUnit();

        private ValueAndPercentage currentEfficiency = new ValueAndPercentage();

        private ElectricalConductivityAndUnit conductivity = new ElectricalConductivityAndUnit();

        private LengthAndUnit electrodeGap = new LengthAndUnit();

        /// <summary>
        /// The n in Faraday's Law; it stays 0 until set or deserialized.
        /// </summary>
        private double electrons = 0;

        /// <summary>
        /// The component that will be used to compute the amount of current from Faraday's Law.
        /// </summary>
        private string component = "Enter component";

        /// <summary>
        /// Filled only through the ComponentList setter or by callers mutating the returned list.
        /// </summary>
        private ArrayList componentsList = new ArrayList();

        /// <summary>
        /// Kept as a default instance when older archives omit this value.
        /// </summary>
        private AreaAndUnit electrodeArea = new AreaAndUnit();

        private VoltageAndUnit cellVoltage = new VoltageAndUnit();

        #endregion

    }
}
