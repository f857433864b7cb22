/*
 * Flow holds the values for one component of a stream. Clone gives a copy with its own size
 * distribution. Serialize and Deserialize move every field through a versioned archive in one
 * fixed order, so the two must change together. FlowListCompare sorts flows by the text formed
 * from formula name and state, compared code by code rather than by culture.
 */
using System;
using System.Collections;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// The flow of one component in a stream: its rate and composition, the component's formula,
    /// name and state, and whether the stream grid shows its flow and composition.
    /// </summary>
    public class Flow : ICloneable, IInlineSerialization
    {
        private double flowrate = 0;
        private double composition = 0;
        private string component = "";
        private string state = "";
        private string units = "";
        private string compositionUnits = "";
        private string chemicalFormula = "";
        private string chemicalFormulaName = "";
        private string dataBase = "";
        private bool flowCheck = false;
        private bool compositionCheck = false;
        /// <summary>
        /// Field initializers run for both constructors, so a Flow made by either starts with zero
        /// amounts, empty strings and its own empty Distribution rather than nulls.
        /// </summary>
        private Distribution psd = new Distribution();
        private bool deserializing = false;

        /// <summary>
        /// Composition, its units and both check flags are not parameters; they start at 0, empty
        /// and false and are set through their properties.
        /// </summary>
        public Flow(double flowrate, string component, string state, string units, string chemicalFormula, string chemicalFormulaName, string dataBase)
        {
            this.flowrate = flowrate;
            this.component = component;
            this.state = state;
            this.units = units;
            this.chemicalFormula = chemicalFormula;
            this.chemicalFormulaName = chemicalFormulaName;
            this.dataBase = dataBase;
        }

        /// <summary>
        /// This reads nothing from the archive; the fields keep their initial values until
        /// Deserialize assigns them.
        /// </summary>
        protected Flow(StructuredDeserializationArchive archive)
        {
        }

        //Access
        public double Flowrate
        {
            get { return flowrate; }
            set { flowrate = value; }
        }

        public double Composition
        {
            get { return composition; }
            set { composition = value; }
        }

        public string Component
        {
            get { return component; }
            set { component = value; }
        }

        /// <summary>
        /// "(s)", "(l)", "(g)", "(aq)" ...
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public string Units
        {
            get { return units; }
            set { units = value; }
        }

        public string CompositionUnits
        {
            get { return compositionUnits; }
            set { compositionUnits = value; }
        }

        public string ChemicalFormula
        {
            get { return chemicalFormula; }
            set { chemicalFormula = value; }
        }

        public string ChemicalFormulaName
        {
            get { return chemicalFormulaName; }
            set { chemicalFormulaName = value; }
        }

        public string DataBase
        {
            get { return dataBase; }
            set { dataBase = value; }
        }

        public bool FlowCheck
        {
            get { return flowCheck; }
            set { flowCheck = value; }
        }

        public bool CompositionCheck
        {
            get { return compositionCheck; }
            set { compositionCheck = value; }
        }

        /// <summary>
        /// The size distribution of the component.
        /// </summary>
        public Distribution Psd
        {
            get { return psd; }
            set { psd = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// The copy gets its own size distribution.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies the numbers and flags and shares the string references, which
            // cannot change; psd is a reference, so without the next line both flows would point
            // at one distribution.
            Flow temp = MemberwiseClone() as Flow;
            temp.psd = (Distribution)this.psd.Clone();
            return temp;
        }

        #endregion

        #region IInlineSerialization Members

        /// <summary>
        /// Deserialize reads the fields in exactly this order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The version and field order here must match Deserialize exactly: a field added at
            // one position in one method and not the other shifts every later read onto the wrong
            // value.
            archive.WriteVersion(1, 0, 0, 0);

            archive.Write(this.flowrate);
            archive.Write(this.composition);
            archive.Write(this.component);
            archive.Write(this.state);
            archive.Write(this.units);
            archive.Write(this.compositionUnits);
            archive.Write(this.chemicalFormula);
            archive.Write(this.chemicalFormulaName);
            archive.Write(this.dataBase);
            archive.Write(this.flowCheck);
            archive.Write(this.compositionCheck);
            archive.WriteObject(this.psd);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(1, 0, 0, 0);

            this.flowrate = archive.ReadDouble();
            this.composition = archive.ReadDouble();
            this.component = archive.ReadString();
            this.state = archive.ReadString();
            this.units = archive.ReadString();
            this.compositionUnits = archive.ReadString();
            this.chemicalFormula = archive.ReadString();
            this.chemicalFormulaName = archive.ReadString();
            this.dataBase = archive.ReadString();
            this.flowCheck = archive.ReadBoolean();
            this.compositionCheck = archive.ReadBoolean();
            // If the object read is not a Distribution, the as cast yields null and psd is left
            // null instead of holding the empty initial distribution.
            this.psd = archive.ReadObject() as Distribution;
        }

        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        #endregion
    }

    /// <summary>
    /// Orders flows by chemical formula name and then by state, so "Cu(aq)" sorts before
    /// "Cu(s)" and both before "Fe(s)". An object that is not a Flow compares as empty text.
    /// </summary>
    public class FlowListCompare : IComparer
    {
        int IComparer.Compare(Object x, Object y)
        {
            // A null or non-Flow argument fails the is test and becomes empty text, which sorts
            // before every flow with a nonempty key. The key joins name and state, so "C(s)"
            // against "Ca(s)" differs at index 1, where '(' (40) is below 'a' (97), and "C(s)"
            // sorts first.
            string x1 = x is Flow ? ((Flow)x).ChemicalFormulaName + ((Flow)x).State : "";
            string y1 = y is Flow ? ((Flow)y).ChemicalFormulaName + ((Flow)y).State : "";
            // CompareOrdinal compares UTF-16 code units rather than culture rules, so uppercase
            // letters (65 to 90) sort before lowercase (97 to 122), and the order does not depend
            // on the machine's culture.
            return String.CompareOrdinal(x1, y1);
        }
    }
}
