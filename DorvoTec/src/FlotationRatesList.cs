using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// The flotation rates of a flotation cell: the concentrate grade and, per component, the
    /// rate parameters (Expression and Expression2 of each separation entry).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FlotationRatesList : ICloneable, IInlineSerialization
    {
        private string grade = "0.0";
        private List<Separation> separationList = new List<Separation>();
        private bool deserializing;

        public FlotationRatesList()
        {
        }

        protected FlotationRatesList(StructuredDeserializationArchive archive)
        {
        }

        public string Grade
        {
            get { return grade; }
            set { grade = value; }
        }

        public List<Separation> SeparationList
        {
            get { return separationList; }
            set { separationList = value; }
        }

        /// <summary>
        /// Writes the grade, the count and each entry; Deserialize reads them in the same order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(1, 0, 0, 0);
            archive.Write(grade);
            archive.Write(separationList.Count);
            foreach (Separation separation in separationList)
            {
                archive.WriteObject(separation);
            }
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(1, 0, 0, 0);
            grade = archive.ReadString();
            int count = archive.ReadInt32();
            separationList = new List<Separation>(count);
            for (int i = 0; i < count; i++)
            {
                separationList.Add(archive.ReadObject() as Separation);
            }
        }

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        /// <summary>
        /// The copy holds copies of the entries.
        /// </summary>
        public object Clone()
        {
            FlotationRatesList copy = (FlotationRatesList)MemberwiseClone();
            copy.separationList = new List<Separation>();
            foreach (Separation separation in separationList)
            {
                copy.separationList.Add((Separation)separation.Clone());
            }
            return copy;
        }

        /// <summary>
        /// Writes a FlotationRates element holding a Grade parameter and then a FlotationRatesList
        /// element with one Parameter (name, state, rate parameters) per entry of fList.
        /// </summary>
        public void XmlWriteFlotationRates(FlotationRatesList fList, XmlElement prmList)
        {
            XmlElement pNode = prmList.OwnerDocument.CreateElement("FlotationRates");
            CycadXml cycadXml = new CycadXml();

            XmlElement pListElem = prmList.OwnerDocument.CreateElement("Parameter");
            cycadXml.AppendXmlNode(pListElem, "Name", "Grade");
            cycadXml.AppendXmlNode(pListElem, "Value", fList.Grade);
            pNode.AppendChild(pListElem);

            XmlElement rListElem = prmList.OwnerDocument.CreateElement("FlotationRatesList");
            foreach (Separation separation in fList.SeparationList)
            {
                XmlElement sElem = prmList.OwnerDocument.CreateElement("Parameter");
                cycadXml.AppendXmlNode(sElem, "Name", separation.ChemicalFormulaName);
                cycadXml.AppendXmlNode(sElem, "Type", separation.State);
                cycadXml.AppendXmlNode(sElem, "Value", separation.Expression);
                cycadXml.AppendXmlNode(sElem, "Value2", separation.Expression2);
                rListElem.AppendChild(sElem);
            }
            pNode.AppendChild(rListElem);
            prmList.AppendChild(pNode);
        }
    }
}
