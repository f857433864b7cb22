using System;
using System.Collections;
using IxdaLio.Serialization;
using System.Linq;
using FarPoint.Win.Spread;


namespace DorvoTec
{
    /// <summary>
    /// Summary description for PhaseSeparation.
    /// </summary>
    /// 
    [Serializable]
    public class PhaseSeparation : ICloneable, IInlineSerialization
    {
        private string phaseText = "";
        public string Phase
        {
            get { return phaseText; }
            set
            {
                if (phaseText != value)
                {
                    phaseText = value;
                }
            }
        }

        private string expressionText = "";
        public string Expression
        {
            get { return expressionText; }
            set { expressionText = value; }
        }

        private string rateUnitsText = "";
        public string RateUnits
        {
            get { return rateUnitsText; }
            set { rateUnitsText = value; }
        }

        private string result = "";
        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        private string expressionText2 = "";
        public string Expression2
        {
            get { return expressionText2; }
            set { expressionText2 = value; }
        }

        private Guid objectId;
        public Guid ObjectId { get { return objectId; } }

        private bool deserializing;

        /// <summary>
        /// Fills the phase, expression and rate units; result and the second expression keep their
        /// empty-string defaults, and ObjectId is not assigned.
        /// </summary>
        public PhaseSeparation(string chemicalFormulaNameText, string phaseText, string expressionText, string rateUnitsText)
        {
            this.phaseText = phaseText;
            this.expressionText = expressionText;
            this.rateUnitsText = rateUnitsText;

        }

        public PhaseSeparation()
        {

            this.objectId = Guid.NewGuid();
        }

        protected PhaseSeparation(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// writes binary data to _File in _File Store
        /// </summary>
        /// <param name="archive">Structure Serialization archive</param>
        public void Serialize(StructuredSerializationArchive archive)
        {
            // Writes the five strings in a fixed order; Deserialize reads them back in that same
            // order, so the two lists must change together.
            archive.WriteVersion(2, 0, 0, (byte)2);
            archive.Write(phaseText);
            archive.Write(expressionText);
            archive.Write(rateUnitsText);
            archive.Write(result);
            archive.Write(expressionText2);

        }

        /// <summary>
        /// reads from _File with structured archive
        /// </summary>
        /// <param name="archive">Structure Deserialization archive</param>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // The returned version value is kept in ver, but all five strings are read whatever
            // its value.
            int ver = archive.ReadVersion(2, 0, 0, 2);
            phaseText = archive.ReadString();
            expressionText = archive.ReadString();
            rateUnitsText = archive.ReadString();
            result = archive.ReadString();
            expressionText2 = archive.ReadString();
        }

        #region IInlineSerialization Members

        public bool Deserializing { get { return deserializing; } set { deserializing = value; } }

        #endregion

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Builds a new list holding a member-wise clone of each entry, so editing the copies
        /// leaves the originals alone. An empty input gives an empty list. An element that is not a
        /// PhaseSeparation throws InvalidCastException in the foreach cast.
        /// </summary>
        public ArrayList CloneSeparations(ArrayList PhaseSeparationList)
        {
            ArrayList CloneList = new ArrayList();

            foreach (PhaseSeparation element in PhaseSeparationList)
            {
                PhaseSeparation tmpPhase = (PhaseSeparation)element.Clone();
                CloneList.Add(tmpPhase);
            }

            return CloneList;
        }

        public void XmlWriteSeparations(ArrayList PhaseSeparationsList, System.Xml.XmlElement prmList)
        {
            // Creating elements through prmList.OwnerDocument is required, because an XmlElement
            // can only be appended to nodes of the document that created it.
            System.Xml.XmlElement listMap = prmList.OwnerDocument.CreateElement("PhaseSeparationsList");
            CycadXml cdXml = new CycadXml();

            // Each entry becomes one Parameter element with Name, Type, Value and Value2 children.
            // Name and Type are both taken from Phase, Value from Expression and Value2 from
            // Expression2.
            for (int i = 0; i < PhaseSeparationsList.Count; i++)
            {
                System.Xml.XmlElement pm = prmList.OwnerDocument.CreateElement("Parameter");
                cdXml.AppendXmlNode(pm, "Name", ((PhaseSeparation)PhaseSeparationsList[i]).Phase);
                cdXml.AppendXmlNode(pm, "Type", ((PhaseSeparation)PhaseSeparationsList[i]).Phase);
                cdXml.AppendXmlNode(pm, "Value", ((PhaseSeparation)PhaseSeparationsList[i]).Expression);
                cdXml.AppendXmlNode(pm, "Value2", ((PhaseSeparation)PhaseSeparationsList[i]).Expression2);

                listMap.AppendChild(pm);
            }

            // Appended after the loop, so an empty list still adds an empty PhaseSeparationsList
            // element.
            prmList.AppendChild(listMap);
        }

        /// <summary>
        /// Writes starting below the given row and returns the last row used. An empty list writes
        /// nothing and returns row unchanged. For example, with row 10 and expressions "0.5" and
        /// "abc", the note goes on row 11, row 12 stays blank, the header goes on 13 and one data
        /// row on 14, and 14 is returned.
        /// </summary>
        public int WriteSeparationPDC(int row, SheetView pdc, ArrayList separationsList)
        {
            int rw = row;
            int titleRow = 0;

            if (separationsList.Count > 0)
            {
                rw++;
                pdc.Cells[rw, 1].Text = "The separation factor is the fraction of material in the reactor that reports to the slag phase.";
                pdc.Cells[rw, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Italic);
                rw++;
                rw++;
                titleRow = rw;
                pdc.Cells[rw, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Italic);
                pdc.Cells[rw, 1].Text = "Formula";
                // Span.Add takes the row, column, row count and column count, so each label covers
                // two columns: 1–2 and 3–4.
                pdc.Models.Span.Add(rw, 1, 1, 2);
                pdc.Cells[rw, 2].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Italic);
                pdc.Cells[rw, 3].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Italic);
                pdc.Cells[rw, 3].Text = "Separation Factor";
                pdc.Models.Span.Add(rw, 3, 1, 2);

                for (int i = 0; i < separationsList.Count; ++i)
                {
                    string tmpResult = ((Separation)separationsList[i]).Expression;
                    double dblTmpResult = 0;
                    // Only entries whose Expression parses as a number greater than zero get a
                    // row. Parsing uses the current culture, and text, zero or negative values are
                    // skipped without output.
                    if ((double.TryParse(tmpResult, out dblTmpResult)) &&
                        dblTmpResult > 0)

                    {
                        ++rw;
                        pdc.Models.Span.Add(rw, 1, 1, 2);
                        pdc.Models.Span.Add(rw, 3, 1, 2);
                        pdc.Cells[rw, 1].Text = ((Separation)separationsList[i]).ChemicalFormulaName;
                        pdc.Cells[rw, 3].Text = ((Separation)separationsList[i]).Expression;
                    }
                }

                FarPoint.Win.ComplexBorderSide bs = new FarPoint.Win.ComplexBorderSide(true, System.Drawing.Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, null, new float[] { 0, 1 });
                pdc.Cells[titleRow, 1, titleRow, 3].Border = new FarPoint.Win.ComplexBorder(bs, bs, bs, bs);

                // Data rows get a border only when at least one passed the filter; otherwise just
                // the header row, columns 1 to 3, is boxed.
                if (rw > titleRow)
                {
                    pdc.Cells[titleRow + 1, 1, rw, 3].Border = new FarPoint.Win.ComplexBorder(bs, bs, bs, bs);
                }
            }

            return rw;
        }
    }
}
