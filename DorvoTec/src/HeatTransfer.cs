using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// The equipment that heats or cools a unit (coils, jacket, tube bundle, electrical) and the
    /// fluid that flows through it. The fluid is picked from the unit's components, which the
    /// unit hands over through ComponentList.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HeatTransfer : ICloneable, IInlineSerialization
    {
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        private string fluid = "Enter component";
        private ArrayList componentList = new ArrayList();
        private bool deserializing;

        public HeatTransfer()
        {
        }

        protected HeatTransfer(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// Writes the equipment and then the fluid; Deserialize reads them in the same order. The
        /// component list belongs to the unit and is not written.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(1, 0, 0, 0);
            archive.Write((int)heatTransferEquipment);
            archive.Write(fluid);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(1, 0, 0, 0);
            heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();
            fluid = archive.ReadString();
        }

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        /// <summary>
        /// A shallow copy: the clone shares the unit's component list.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        [Description("The equipment that transfers heat to or from the unit.")]
        public eHeatTransferEquipment HeatTransferEquipment
        {
            get { return heatTransferEquipment; }
            set { heatTransferEquipment = value; }
        }

        /// <summary>
        /// The equipment as the reports show it.
        /// </summary>
        [Browsable(false)]
        public string HeatTransferEquipmentType
        {
            get { return heatTransferEquipment.ToString(); }
        }

        [Description("The heating or cooling fluid, one of the unit's components.")]
        [Editor(typeof(UICompositionEventEditor), typeof(UITypeEditor))]
        public string Fluid
        {
            get { return fluid; }
            set { fluid = value; }
        }

        [Browsable(false)]
        public ArrayList ComponentList
        {
            get { return componentList; }
            set { componentList = value; }
        }

        /// <summary>
        /// Writes a HeatTransferList element with the equipment and the fluid of h under prmList.
        /// </summary>
        public void XmlHeatTransfer(HeatTransfer h, XmlElement prmList)
        {
            XmlElement heatTransferList = prmList.OwnerDocument.CreateElement("HeatTransferList");

            CycadXml cycadXml = new CycadXml();
            cycadXml.AppendXmlParameterNode(heatTransferList, "Heat Transfer Equipment", h.HeatTransferEquipment.ToString(), "");
            cycadXml.AppendXmlParameterNode(heatTransferList, "Heat Transfer Fluid", h.Fluid, "");

            prmList.AppendChild(heatTransferList);
        }
    }

    /// <summary>
    /// A heat transfer coefficient with its unit, both held as strings.
    /// </summary>
    [TypeConverter(typeof(HeatTransferAndUnitConverter))]
    public class HeatTransferAndUnit : TextValueAndUnit
    {
        public HeatTransferAndUnit()
            : base("HeatTransferCoefficient", "W/m2/K")
        {
        }

        protected HeatTransferAndUnit(StructuredDeserializationArchive archive)
            : base("HeatTransferCoefficient", "W/m2/K", archive)
        {
        }

        public string HeatTransferCoefficient
        {
            get { return ValueText; }
            set { ValueText = value; }
        }

        [TypeConverter(typeof(HeatTransferUnitConverter))]
        public override string Unit
        {
            get { return base.Unit; }
            set { base.Unit = value; }
        }
    }

    /// <summary>
    /// The work done on a unit by a rotating shaft (an agitator, a pump or a compressor).
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Shaftwork : ICloneable, IInlineSerialization
    {
        private PowerAndUnit power = new PowerAndUnit();
        private bool deserializing;

        public Shaftwork()
        {
        }

        protected Shaftwork(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(1, 0, 0, 0);
            archive.WriteObject(power);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(1, 0, 0, 0);
            power = archive.ReadObject() as PowerAndUnit;
        }

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        /// <summary>
        /// The clone gets its own copy of the power.
        /// </summary>
        public object Clone()
        {
            Shaftwork clone = (Shaftwork)this.MemberwiseClone();
            clone.power = (PowerAndUnit)power.Clone();
            return clone;
        }

        [Description("The power the shaft puts into the unit.")]
        public PowerAndUnit Power
        {
            get { return power; }
            set { power = value; }
        }

        /// <summary>
        /// Writes a ShaftworkList element with the shaft power of s under prmList.
        /// </summary>
        public void XmlShaftwork(Shaftwork s, XmlElement prmList)
        {
            XmlElement shaftworkList = prmList.OwnerDocument.CreateElement("ShaftworkList");

            CycadXml cycadXml = new CycadXml();
            cycadXml.AppendXmlParameterNode(shaftworkList, "Shaft Work", s.Power.Power, s.Power.Unit);

            prmList.AppendChild(shaftworkList);
        }
    }
}
