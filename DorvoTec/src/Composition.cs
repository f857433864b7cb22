/*
 * Holds one chemical constituent's amount, mass, units, physical state, formula, name, ionic
 * formula text and two check flags, and gives each instance a new Guid identity when it is built.
 * Callers either construct it from full data, construct it from ionic text alone, or clone an
 * existing one. Persistence goes through the archive: Serialize writes the fields in a fixed
 * order, and Deserialize reads them back in that same order. Deserialize skips the fields that
 * older archive versions did not contain.
 */
using System;
using IxdaLio.Serialization;

namespace DorvoTec
{
    public class Composition : ICloneable, IInlineSerialization
    {
        private double compositionData = 0;
        private double compositionMass = 0;
        /// <summary>
        /// Assigned a fresh Guid in both public constructors and exposed read-only through
        /// ObjectId, so it normally differs between separately constructed instances.
        /// </summary>
        private System.Guid objectId;
        private bool deserializing = false;
        private string state = "";
        private string units = "";
        private string unitsMass = ""; // 3.7.3.2 separate Mass units to separate units
        private string chemicalFormula = "";
        private string chemicalFormulaName = "";
        private string ionicChemicalFormulaText = "";
        private bool compositionCheck = false;
        private bool flowCheck = false;
        
        //Constructor
        public Composition(double compositionData, string chemicalFormula, string chemicalFormulaName, string state, string units, double compositionMass, string unitsMass)  // 3.7.3.2 add Mass units = unitsMass to Composition
        {
            this.objectId = System.Guid.NewGuid();
            this.compositionData = compositionData;
            this.state = state;
            this.units = units;
            this.chemicalFormula = chemicalFormula;
            this.chemicalFormulaName = chemicalFormulaName;
            this.compositionMass = compositionMass;
            this.unitsMass = unitsMass;
        }

        /// <summary>
        /// Only the ionic text is supplied, so every other field keeps its field-initializer value:
        /// zero amounts, empty strings and false flags.
        /// </summary>
        public Composition(string ionicChemicalFormulaText)
        {
            this.objectId = System.Guid.NewGuid();
            this.ionicChemicalFormulaText = ionicChemicalFormulaText;
        }


        //Access
        public double CompositionData
        {
            get
            {
                return compositionData;
            }
            set
            {
                compositionData = value;
            }
        }
        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }
        public string Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
            }
        }

        public string ChemicalFormula
        {
            get
            {
                return chemicalFormula;
            }
            set
            {
                chemicalFormula = value;
            }
        }

        public string ChemicalFormulaName
        {
            get
            {
                return chemicalFormulaName;
            }
            set
            {
                chemicalFormulaName = value;
            }
        }

        public string IonicChemicalFormulaText
        {
            get
            {
                return ionicChemicalFormulaText;
            }
            set
            {
                ionicChemicalFormulaText = value;
            }
        }

        public bool CompositionCheck
        {
            get
            {
                return compositionCheck;
            }
            set
            {
                compositionCheck = value;
            }
        }

        public bool FlowCheck
        {
            get
            {
                return flowCheck;
            }
            set
            {
                flowCheck = value;
            }
        }

        public double CompositionMass
        {
            get
            {
                return compositionMass;
            }
            set
            {
                compositionMass = value;
            }
        }

        // 3.7.3.2 New - add UnitsMass to Composition
        public string UnitsMass
        {
            get
            {
                return unitsMass;
            }
            set
            {
                unitsMass = value;
            }
        }

        public bool Deserializing
        {
            get
            {
                return deserializing;
            }
            set
            {
                deserializing = value;
            }
        }

        public System.Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone already copies every field, including objectId and
        /// ionicChemicalFormulaText, so the clone reports the same ObjectId as its source. The
        /// assignments below repeat that copy. Because all fields are value types or immutable
        /// strings, the copy shares no mutable state.
        /// </summary>
        public object Clone()
        {
            Composition temp = MemberwiseClone() as Composition;

            temp.compositionData = this.compositionData;
            temp.compositionMass = this.compositionMass;
            temp.state = this.state;
            temp.units = this.units;
            temp.unitsMass = this.unitsMass;
            temp.chemicalFormula = this.chemicalFormula;
            temp.chemicalFormulaName = this.chemicalFormulaName;
            temp.compositionCheck = this.compositionCheck;
            temp.flowCheck = this.flowCheck;

            return temp;
        }

        #endregion

        #region IInlineSerialization Members
        /// <summary>
        /// Used by the archive to build an instance, which is then filled by Deserialize. This
        /// constructor does not call NewGuid, so objectId is not given a new value here.
        /// </summary>
        protected Composition(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            // The stamped version and the write order below must stay in step with Deserialize. A
            // new field should be appended at the end, with the version raised and a matching gate
            // added on the read side.
            archive.WriteVersion(2, 0, 0, 3);

            archive.Write(this.compositionData);
            archive.Write(this.state);
            archive.Write(this.units);
            archive.Write(this.chemicalFormula);
            archive.Write(this.compositionCheck);
            archive.Write(this.compositionMass); // 3.7.3.2 serialize Mass units
            archive.Write(this.unitsMass); // 3.7.3.2 serialize Mass units
            archive.Write(this.flowCheck);
            archive.Write(this.chemicalFormulaName);
            archive.Write(this.ionicChemicalFormulaText);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // The returned version is the one found in the archive, which may be older than
            // 2.0.0.3. The gates below compare against it.
            int version = archive.ReadVersion(2, 0, 0, 3);

            // The first seven fields are read unconditionally, in exactly the order Serialize
            // writes them.
            this.compositionData = archive.ReadDouble();
            this.state = archive.ReadString();
            this.units = archive.ReadString();
            this.chemicalFormula = archive.ReadString();
            this.compositionCheck = archive.ReadBoolean();
            this.compositionMass = archive.ReadDouble(); // 3.7.3.2 deserialize Mass units
            this.unitsMass = archive.ReadString(); // 3.7.3.2 deserialize Mass units

            if ( version > DottedVersion.BuildVersion( 1, 0, 0, 0 ) )
                this.flowCheck = archive.ReadBoolean();

            if ( version > DottedVersion.BuildVersion( 1, 0, 0, 1 ) )
                this.chemicalFormulaName = archive.ReadString();

            // Since the read order is fixed, these gated reads must stay last and in this order.
            // Otherwise an older archive would shift every later value onto the wrong field.
            if ( version > DottedVersion.BuildVersion( 2, 0, 0, 2 ) )
                this.ionicChemicalFormulaText = archive.ReadString();
        }

        #endregion
    }
}
