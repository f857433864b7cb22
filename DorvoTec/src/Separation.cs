using System;
using System.Collections;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;


namespace DorvoTec
{
    /// <summary>
    /// The separation factor of one component: the fraction of it in the unit that reports to
    /// the separated phase, given as an expression (usually a plain number).
    /// </summary>
    [Serializable]
    public class Separation : ICloneable, IInlineSerialization
    {
        private string chemicalFormulaNameText = "";
        public string ChemicalFormulaName
        {
            get { return chemicalFormulaNameText; }
            set { chemicalFormulaNameText = value; }
        }

        private string stateText = "";
        public string State
        {
            get { return stateText; }
            set { stateText = value; }
        }

        private string componentText = "";
        public string Component
        {
            get { return componentText; }
            set { componentText = value; }
        }

        private string expressionText = "";
        public string Expression
        {
            get { return expressionText; }
            set { expressionText = value; }
        }

        private string expression2Text = "";
        public string Expression2
        {
            get { return expression2Text; }
            set { expression2Text = value; }
        }

        private bool deserializing;

        public Separation(string chemicalFormulaNameText, string stateText, string componentText, string expressionText, string expression2Text)
        {
            this.chemicalFormulaNameText = chemicalFormulaNameText;
            this.stateText = stateText;
            this.componentText = componentText;
            this.expressionText = expressionText;
            this.expression2Text = expression2Text;
        }

        public Separation()
        {
        }

        protected Separation(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// Deserialize reads the five strings in this order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(1, 0, 0, 0);
            archive.Write(chemicalFormulaNameText);
            archive.Write(stateText);
            archive.Write(componentText);
            archive.Write(expressionText);
            archive.Write(expression2Text);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(1, 0, 0, 0);
            chemicalFormulaNameText = archive.ReadString();
            stateText = archive.ReadString();
            componentText = archive.ReadString();
            expressionText = archive.ReadString();
            expression2Text = archive.ReadString();
        }

        #region IInlineSerialization Members

        public bool Deserializing { get { return deserializing; } set { deserializing = value; } }

        #endregion

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A new list holding a copy of each separation. The method reads no state of this
        /// instance.
        /// </summary>
        public ArrayList CloneSeparations(ArrayList separationsList)
        {
            ArrayList cloneList = new ArrayList();
            foreach (Separation element in separationsList)
            {
                cloneList.Add(element.Clone());
            }
            return cloneList;
        }

        /// <summary>
        /// Appends a SeparationsList element with one Parameter (component, state, factor, second value)
        /// per separation under prmList.
        /// </summary>
        public void XmlWriteSeparations(ArrayList separationsList, System.Xml.XmlElement prmList)
        {
            System.Xml.XmlElement listMap = prmList.OwnerDocument.CreateElement("SeparationsList");
            CycadXml cdXml = new CycadXml();

            foreach (Separation separation in separationsList)
            {
                System.Xml.XmlElement pm = prmList.OwnerDocument.CreateElement("Parameter");
                cdXml.AppendXmlNode(pm, "Name", separation.ChemicalFormulaName);
                cdXml.AppendXmlNode(pm, "State", separation.State);
                cdXml.AppendXmlNode(pm, "Value", separation.Expression);
                cdXml.AppendXmlNode(pm, "Value2", separation.Expression2);
                listMap.AppendChild(pm);
            }

            prmList.AppendChild(listMap);
        }

        /// <summary>
        /// Writes the separation factors table of the design criteria below row and returns the
        /// last row written; the table is the one PhaseSeparation writes for separation lists.
        /// </summary>
        public int WriteSeparationPDC(int row, SheetView pdc, ArrayList separationsList)
        {
            return new PhaseSeparation().WriteSeparationPDC(row, pdc, separationsList);
        }
    }
}
