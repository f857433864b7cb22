using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.Serialization;
using System.Resources;
using DorvoTec.Properties;


namespace DorvoTec
{
	#region IonicComponent Class
	// A component participating in a ChemicalReaction.
	[Serializable]
	[TypeConverterAttribute(typeof(CycadElementTypeConverter))]
	public class IonicComponent : ICloneable, IInlineSerialization
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="chemicalFormulaText"></param>
        /// <param name="dataBase"></param>
        public IonicComponent(String chemicalFormulaText, string dataBase)
		{
            // The constructor stores the formula untrimmed, unlike the property setters, and
            // gives the component a new objectId.
            this.objectId = System.Guid.NewGuid();
            this.chemicalFormulaText = chemicalFormulaText;
            this.dataBaseText = dataBase;

			// Shows a message box, so building one of these with an empty formula needs an
			// interactive desktop session.
			this.CheckComponent();
		}

        /// <summary>
        /// Empty constructor
        /// </summary>
        public IonicComponent()
        {
            this.objectId = System.Guid.NewGuid();
        }

        /// <summary>
        /// Empty deserialization constructor
        /// </summary>
        /// <param name="archive"></param>
        protected IonicComponent(StructuredDeserializationArchive archive)
        {
        }


		#region Public Properties

		// Access to the chemical formula of the IonicComponent.
        [CycadElement]
        [Description("The chemical formula for the component.")]
        [Category("Component")]
        public string ChemicalFormula
        {
            set
            {
                // The comparison runs before trimming, so " NaCl" still differs from "NaCl" and is
                // then stored as "NaCl".
                if (this.chemicalFormulaText != value)
                {
                    // A null value passes the inequality check and then throws on Trim.
                    this.chemicalFormulaText = value.Trim();                    
                }
            }
            get
            {
                return this.chemicalFormulaText;
            }
        }

        /// <summary>
        /// Shares its backing field with ChemicalFormula, so setting either changes both.
        /// </summary>
        [Description("The chemical formula for the component.")]
        [Category("Component")]
        public string ChemicalFormulaText
        {
            set
            {
                if (this.chemicalFormulaText != value)
                {
                    this.chemicalFormulaText = value.Trim();
                }
            }
            get
            {
                return this.chemicalFormulaText;
            }
        }

        // Access to the database of the component.
        [CycadElement]
		[Category("Component")]
		[TypeConverterAttribute(typeof(DataBaseConverter))]
		public string DataBase
		{
			set
			{
				if( this.dataBaseText != value )
				{
					// As with the formula, a null database name throws here.
					this.dataBaseText = value.Trim();
				}
			}
			get
			{
				return this.dataBaseText;
			}
        }

        /// <summary>
        /// Unique identifier.
        /// </summary>
        [CycadElement]
        [Category("Component")]
        [TypeConverterAttribute(typeof(IonicComponentStateConverter))]
        public Guid ObjectId
        {
            get
            {
                return this.objectId;
            }
        }
        #endregion
        #region Private Data Members
        private string chemicalFormulaText = "";
        private string dataBaseText = "";
        #endregion
        #region Serialization
        public void Serialize(StructuredSerializationArchive archive)
        {
            // Writes the formula and then the database, and Deserialize reads them back in that
            // same order; a change to one side needs the matching change to the other and a new
            // version.
            archive.WriteVersion(2,0,0,1);
            archive.Write(this.chemicalFormulaText);
            archive.Write(this.dataBaseText);
         }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 1);

            // The values are assigned as read, without trimming or the empty-formula check.
            this.chemicalFormulaText = archive.ReadString();
            this.dataBaseText = archive.ReadString();
        }
	
        /// <summary>
		/// Check that the chemical formula is not empty
		/// </summary>
	
		private void CheckComponent()
		{
			// The chemical formula should not be empty
			if ( this.chemicalFormulaText =="" )
			{
				// Warns without throwing, so an empty formula is still accepted.
				System.Windows.Forms.MessageBox.Show("Component Name missing!");
			}
		}
		public void  XmlIonicComponent(XmlNode node)
		{
			// Runs the empty-formula warning again before export, so an empty formula can still be
			// written out.
			CheckComponent();
			CycadXml cycadXml = new CycadXml();
			string theDimensionInStringFormat="";
			theDimensionInStringFormat = this.chemicalFormulaText;
			cycadXml.AppendXmlParameterNode(node, theDimensionInStringFormat);
		}
		public void Replace(IonicComponent newcomp)
		{
			// not used
			
		}
		public void  ImportIonicComponent(XmlNode comp)
		{
			// not used
		}
					
		// Methods to Export to XML document
		public void  ExportIonicComponent(XmlDocument componentXMLdocument, XmlElement topLevel)
		{
			// not used
		}
        public bool Deserializing
        {
            set
            {
                this.deserializing = value;
            }
            get
            {
                return this.deserializing;
            }
        }
        /// <summary>
        /// Creates a shallow copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Strings and the Guid are immutable or value types, so the copy is independent here,
            // though it keeps the same ObjectId.
            return MemberwiseClone();
        }

        public void RebuildAttributes()
        {
            // Do nothing in the base class.
        }

        [XmlIgnore]
        public Type Type
        {
            get
            {
                return GetType();
            }
        }
        #endregion

        #region Private Data Members
        private bool active;
        protected Type defaultType;
        private Guid objectId;
        private bool deserializing;
        #endregion
    }
    #endregion
}
