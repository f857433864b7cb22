/*
 * Holds one component's thermodynamic settings (names, include flags, a non-ideality choice, and
 * UNIQUAC and Debye-Huckel parameters, all as text or flags) and moves them through a versioned
 * archive and deep copies. Serialize writes the archived fields after a stamp built from
 * PICKLEVERSION, and Deserialize reads them in the same order. Deserialize guards later groups by
 * version, so older archives leave those fields at their initial values. Clone builds a new
 * instance with its own copies of the two UNIQUAC lists. Expression, Expression2, RateUnits and
 * Result are copied by Clone but are not part of the archive.
 */
using System;
using System.Collections;

using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ThermoParameters.
	/// </summary>
	public class ThermoParameters : ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Only stored and returned here; nothing in this class reads it.
		/// </summary>
		bool deserializing = false;
	
		private string chemicalFormulaNameText = "";
		private string stateText = "";
		private string componentText = "";
		
		//for each component
		private  string expressionText = "";
		private  string rateUnitsText = "";
        /// <summary>
        /// Copied by Clone but neither written nor read by the archive methods, like the two
        /// expression texts and the rate units.
        /// </summary>
        private string result = "";

        private string expressionText2 = "";

        /// <summary>
        /// Last part of the archive stamp; raising it requires a new block in Deserialize guarded
        /// by a check against the previous value.
        /// </summary>
        private const int PICKLEVERSION = 5;

        private string phaseText = "";
        public ThermoParameters()
		{
		}
        /// <summary>
        /// Sets the four identifying texts. All other fields keep their initial values; for
        /// example, the three include flags start true and the numeric parameters start at "0.0".
        /// </summary>
        public ThermoParameters(string chemicalFormulaNameText, string stateText, string componentText, string phaseText)
		{
            this.chemicalFormulaNameText = chemicalFormulaNameText;
			this.stateText = stateText;
			this.componentText = componentText;
            this.phaseText = phaseText;
		}

        /// <summary>
        /// Reads nothing itself; field initializers still run, so both UNIQUAC lists start empty
        /// before Deserialize appends to them.
        /// </summary>
        protected ThermoParameters(StructuredDeserializationArchive archive)
        {
        }

		#region Standard Serialization
        /// <summary>
        /// Reverse the member function format so that Read statements follow the actions in Write commands
        /// </summary>
        /// <param name="archive"></param>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, PICKLEVERSION);

            archive.Write(chemicalFormulaNameText);
            archive.Write(stateText);
            archive.Write(componentText);
            archive.Write(phaseText);
            archive.Write(this.gibbsInclude);
            archive.Write(this.eqInclude);
            // The enum is stored as Int32, so renumbering eNonIdealityType members changes how
            // saved archives load.
            archive.Write((Int32)nonIdealityType);
            archive.Write(nonIdealityInclude);
            archive.Write(qUNIQUAC);
            archive.Write(rUNIQUAC);
            // Each list is written as its count followed by its items. Every item is cast to
            // string, so a non-string entry makes the cast throw.
            archive.Write(uUNIQUAC.Count);
            for (int i = 0; i < uUNIQUAC.Count; ++i)
            {
                archive.Write((string)uUNIQUAC[i]);
            }
            archive.Write(dUNIQUAC.Count);
            for (int i = 0; i < dUNIQUAC.Count; ++i)
            {
                archive.Write((string)dUNIQUAC[i]);
            }
            archive.Write(A_DebyeHuckel);
            archive.Write(b_DebyeHuckel);
        }

		/// <summary>
		/// Retrieves the thermodynamic parameters from the serialization archive
		/// </summary>
		/// <param name="archive"></param>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
            int version = archive.ReadVersion(2, 0, 0, PICKLEVERSION);

            if (version > DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                chemicalFormulaNameText = archive.ReadString();
                stateText = archive.ReadString();
                componentText = archive.ReadString();
                phaseText = archive.ReadString();
                gibbsInclude = archive.ReadBoolean();
                eqInclude = archive.ReadBoolean();
                if (version > DottedVersion.BuildVersion(2, 0, 0, 3))
                {

                    nonIdealityType = (eNonIdealityType)archive.ReadInt32();
                    nonIdealityInclude = archive.ReadBoolean();
                    qUNIQUAC = archive.ReadString();
                    rUNIQUAC = archive.ReadString();
                    int iNumUNIQUAC = archive.ReadInt32();
                    for (int i = 0; i < iNumUNIQUAC; ++i)
                    {
                        // Items are appended, so anything already in the list is kept ahead of the
                        // archived entries.
                        uUNIQUAC.Add(archive.ReadString());
                    }
                    int iNumDUNIQUAC = archive.ReadInt32();
                    for (int i = 0; i < iNumDUNIQUAC; ++i)
                    {
                        dUNIQUAC.Add(archive.ReadString());
                    }
                }
                if (version > DottedVersion.BuildVersion(2, 0, 0, 4))
                {
                    A_DebyeHuckel = archive.ReadString();
                    b_DebyeHuckel = archive.ReadString();
                }
            }
		}
		#endregion

		#region Serialization Members
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        /// <summary>
        /// Method to create a (deep) copy of a thermoparameters
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // ComponentsList and the Deserializing flag are not carried over, and the copy starts
            // with its own empty components list. The two UNIQUAC lists are rebuilt item by item
            // so the copy can change them without touching this instance.
            ThermoParameters tp = new ThermoParameters();
            tp.ChemicalFormulaName = this.ChemicalFormulaName;
            tp.Component = this.Component;
            tp.eqInclude = this.eqInclude;
            tp.Expression = this.Expression;
            tp.Expression2 = this.Expression2;
            tp.gibbsInclude = this.gibbsInclude;
            tp.nonIdealityInclude = this.nonIdealityInclude;
            tp.nonIdealityType = this.nonIdealityType;
            tp.GibbsPhase = this.GibbsPhase;
            tp.qUniquac=this.qUniquac;
            tp.RateUnits = this.RateUnits;
            tp.result = this.result;
            tp.rUniquac=this.rUniquac;
            tp.State = this.State;
            tp.uUniquac=new ArrayList();
            if (this.uUniquac.Count>0)
            {
                // Strings are immutable, so adding the same references still gives the copy an
                // independent list.
                foreach(string str in this.uUniquac)
                {
                    tp.uUniquac.Add(str);
                }
            }
            tp.dUniquac = new ArrayList();
            if (this.dUniquac.Count > 0)
            {
                foreach (string str in this.dUniquac)
                {
                    tp.dUniquac.Add(str);
                }
            }
            tp.A_DebyeHuckel = this.A_DebyeHuckel;
            tp.b_DebyeHuckel = this.b_DebyeHuckel;
            return tp;
        }
        public string ChemicalFormulaName
        {
            get { return chemicalFormulaNameText; }
            set
            {
                // Assigning only when the value differs gives the same result as a plain
                // assignment, as in the other guarded setters below.
                if (chemicalFormulaNameText != value)
                {
                    chemicalFormulaNameText = value;
                }
            }
        }

        private eNonIdealityType nonIdealityType;
        /// <summary>
        /// non ideality type
        /// </summary>
        public eNonIdealityType NonIdealityType
        {
            get { return nonIdealityType; }
            set
            {
                if (nonIdealityType != value)
                {
                    nonIdealityType = value;
                }
            }
        }
        private bool gibbsInclude = true;
        /// <summary>
        /// whether to include the gibbs in the calculation
        /// </summary>
        public bool GibbsInclude
        {
            get { return gibbsInclude; }
            set
            {
                gibbsInclude = value;
            }
        }

        private bool nonIdealityInclude = true;
        /// <summary>
        /// whether to include the nonideality in the calculation
        /// </summary>
        public bool NonIdealityInclude
        {
            get { return nonIdealityInclude; }
            set
            {
                nonIdealityInclude = value;
            }
        }

        /// <summary>
        /// Not part of the archive and not copied by Clone; the setter replaces the list reference.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set { componentsList=value;}
        }



        private string A_DebyeHuckel = "0.0";
        /// <summary>
        /// parameter A in DebyeHuckel equation
        /// </summary>
        public string ADebyeHuckel
        {
            get { return A_DebyeHuckel; }
            set { A_DebyeHuckel = value; }
        }
        private string b_DebyeHuckel = "0.0";
        /// <summary>
        /// parameter b in DebyeHuckel equation
        /// </summary>
        public string bDebyeHuckel
        {
            get { return b_DebyeHuckel; }
            set { b_DebyeHuckel = value; }
        }

        private string qUNIQUAC = "0.0";
        public string qUniquac
        {
            get { return qUNIQUAC; }
            set { qUNIQUAC = value; }
        }
        private string rUNIQUAC = "0.0";
        public string rUniquac
        {
            get { return rUNIQUAC; }
            set { rUNIQUAC = value; }
        }
        /// <summary>
        /// Holds strings that Serialize writes one by one after the count; the setter replaces the
        /// reference Clone and Serialize iterate.
        /// </summary>
        private ArrayList uUNIQUAC = new ArrayList();
        public ArrayList uUniquac
        {
            get { return uUNIQUAC; }
            set { uUNIQUAC = value; }
        }
        private ArrayList dUNIQUAC = new ArrayList();
        public ArrayList dUniquac
        {
            get { return dUNIQUAC; }
            set { dUNIQUAC = value; }
        }

        
        /// <summary>
        /// Archived right after gibbsInclude, from the first version this class reads.
        /// </summary>
        private bool eqInclude = true;
        /// <summary>
        /// whether to include the component in equilibrium calc
        /// </summary>
        public bool EqInclude
        {
            get { return eqInclude; }
            set {  eqInclude = value; }
        }
		public string State
		{
			get { return stateText; }
			set
			{
				if (stateText != value)
				{
					stateText = value;
				}
			}
		}

        public string GibbsPhase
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

		public string Component
		{
			get { return componentText; }
			set
			{
				if (componentText != value)
				{
					componentText = value;
				}
			}
		}

		/// <summary>
		/// Not archived; only Clone carries this value to another instance.
		/// </summary>
		public string Expression
		{
			get { return expressionText; }
			set { expressionText = value; }
		}

        public string Expression2
		{
			get { return expressionText2; }
			set { expressionText2 = value; }
		}


		public string RateUnits
		{
			get { return rateUnitsText; }
			set { rateUnitsText = value; }
		}
        public string Result
        {
            get { return result; }
            set { result = value; }
        }
        #endregion
    }
}
