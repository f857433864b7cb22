/*
 * Holds the physical and milling-test properties of the solids in a stream and moves them through
 * a versioned binary archive, a shallow clone, an XML parameter list and a property-grid display.
 * Serialize writes a fixed sequence of fields under version 2.0.0.3. Deserialize reads them back
 * in the same order and skips fields that older archives lack, so those fields keep their
 * constructor defaults. The public properties expose each field directly. The converter class at
 * the end gives the whole object a one-line caption in the grid while its members expand beneath
 * it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml; 

using IxdaLio.Serialization; 

using IxdaLio.CycadDOM;

namespace DorvoTec
{
	[Serializable()]
	[TypeConverter(typeof(MaterialPropertiesPropertiesConverter))]
	public class MaterialProperties : ICloneable, IInlineSerialization
	{		 

		/// <summary>
		/// Upper-case material type labels, 26 in all, with "OTHER" last; the "Andesite" default
		/// held in smaterial_type uses different casing, so an exact string match against this list
		/// would not find it.
		/// </summary>
		public string[] sMaterialType = new string[]
		{
			"ANDESITE",
			"BASALT",
			"COAL",
			"COPPER ORE",
			"DIORITE",
			"DOLOMITE",
			"GABBRO",
			"GNEISS",
			"GOLD ORE",
			"GRANITE",
			"GYPSUM",
			"HEMATITE",
			"IRON ORE",
			"LEAD-ZINC ORE",
			"LIMESTONE",
			"MAGNETITE",
			"MOLYBDENUM ORE",
			"NICKEL ORE",
			"PHOSPHATE",
			"PLATINUM ORE",
			"RYOLITE",
			"SCHIST",
			"SHALE",
			"TACONITE",
			"TRAP ROCK",
			"OTHER"
		};

		private Guid objectId;
		/// <summary>
		/// Backing flag for the Deserializing property; nothing in this class sets it, so callers
		/// own its value.
		/// </summary>
		private bool deserializing;

		/// <summary>
		/// The enum and string forms of the material type are stored separately; setting either
		/// property leaves the other unchanged, and Serialize writes both.
		/// </summary>
		private eMaterialType material_type = eMaterialType.Andesite;
		
		private string smaterial_type = "Andesite";

		private eMaterialShape material_shape = eMaterialShape.Cubical;
		
		/// <summary>
		/// Measured quantities start as fresh unit-carrying objects, so a new instance never
		/// exposes null for them.
		/// </summary>
		private DorvoTec.DensityAndUnit bulk_density = new DensityAndUnit();

        private DorvoTec.DensityAndUnit specific_density = new DensityAndUnit();

        private DorvoTec.ValueAndPercentage clay_percent = new ValueAndPercentage();
		private DorvoTec.WorkIndexAndUnit bond_crusher_work_index = 
			new WorkIndexAndUnit(0,"kWh/t"); 
		private DorvoTec.WorkIndexAndUnit bond_rod_work_index = 
			new WorkIndexAndUnit(0,"kWh/t"); 
		private DorvoTec.WorkIndexAndUnit bond_ball_work_index = 
			new WorkIndexAndUnit(0,"kWh/t"); 
		private DorvoTec.AbrasionIndexAndUnit bond_abrasion_index = 
			new AbrasionIndexAndUnit(0, "g"); 
		private DorvoTec.PressureAndUnit uniaxial_compressive_strength =
			new PressureAndUnit(0, "MPa"); 
        /// <summary>
        /// The SAG milling parameters (A x b, drop weight index, ta) reuse the work-index type with
        /// their own unit strings and are the newest fields in the archive.
        /// </summary>
        private DorvoTec.WorkIndexAndUnit atimesb =
            new WorkIndexAndUnit(0, "t/kWh");
        private DorvoTec.WorkIndexAndUnit dwi =
            new WorkIndexAndUnit(0, "kWh/m3");
        private DorvoTec.WorkIndexAndUnit ta =
            new WorkIndexAndUnit(0, "");

		/// <summary>
		/// Only this constructor assigns objectId; Serialize does not write it, so it does not come
		/// back from an archive.
		/// </summary>
		public MaterialProperties()
		{
			objectId = Guid.NewGuid(); 
		}

		/// <summary>
		/// Does nothing with the archive, so every field keeps its initializer default until
		/// Deserialize sets it.
		/// </summary>
		protected MaterialProperties(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			// This write order is the archive format, and Deserialize reads the same fields in the
			// same sequence; a new field belongs at the end with a higher version and a matching
			// gated read.
			archive.WriteVersion((byte)2, (byte)0, (byte)0, (byte)3);
			// Enums are narrowed to short and then widened to int; Deserialize reverses this with
			// ReadInt32, then short, then the enum.
			archive.Write((int)(short)material_type);
			archive.Write((int)(short)material_shape);
			archive.WriteObject(bulk_density);
			archive.WriteObject(clay_percent);
			archive.WriteObject(bond_crusher_work_index);
			archive.WriteObject(bond_rod_work_index);
			archive.WriteObject(bond_ball_work_index);
			archive.WriteObject(bond_abrasion_index);
			archive.WriteObject(uniaxial_compressive_strength);
			archive.Write(smaterial_type);
			archive.WriteObject(specific_density);

            archive.WriteObject(atimesb);
            archive.WriteObject(dwi);
            archive.WriteObject(ta);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			// The returned version is compared with DottedVersion.BuildVersion values below to
			// decide which trailing fields the archive holds.
			int version = archive.ReadVersion((byte)2,(byte)0, (byte)0, (byte)3);
			material_type = (eMaterialType)(short)archive.ReadInt32();
			material_shape = (eMaterialShape)(short)archive.ReadInt32();
			// Each as cast yields null rather than throwing if the archive holds an object of
			// another type, replacing the default object.
			bulk_density = archive.ReadObject() as DensityAndUnit; 
			clay_percent = archive.ReadObject() as ValueAndPercentage; 
			bond_crusher_work_index	= archive.ReadObject() as WorkIndexAndUnit; 
			bond_rod_work_index	= archive.ReadObject() as WorkIndexAndUnit; 
			bond_ball_work_index = archive.ReadObject() as WorkIndexAndUnit; 
			bond_abrasion_index = archive.ReadObject() as AbrasionIndexAndUnit; 
			uniaxial_compressive_strength = archive.ReadObject() as PressureAndUnit;
            if( version > DottedVersion.BuildVersion(2,0,0,0) )
            {
                smaterial_type = archive.ReadString();
                
                if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
                {
                    specific_density = archive.ReadObject() as DensityAndUnit; 
                    if (version > DottedVersion.BuildVersion(2, 0, 0, 2))
                    {
                        atimesb = archive.ReadObject() as WorkIndexAndUnit; 
                        dwi = archive.ReadObject() as WorkIndexAndUnit; 
                        ta = archive.ReadObject() as WorkIndexAndUnit; 
                    }
                }
            }
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		
		public object Clone()
		{
			// MemberwiseClone copies references, so the clone shares its density, percentage and
			// index objects with the original; mutating one of them affects both, while a setter
			// replaces the reference in one copy only.
			return this.MemberwiseClone() as MaterialProperties;
		}

		/// <summary>
		/// Returns the string form, which is what XmlMaterialPropertiesProperties writes as
		/// Material Type.
		/// </summary>
		[CycadElement]
		[Category("Additional Properties")]
		[Description("Material type of the solids in the stream")]
		public string MaterialType
		{
			get { return smaterial_type; }
			set { smaterial_type = value; }
		}

		/// <summary>
		/// Hidden from the property grid; edits made to MaterialType do not change this value.
		/// </summary>
		[Category("Additional Properties")]
		[Description("Material type of the solids in the stream")]
		[Browsable(false)]
		public eMaterialType EMaterialType
		{
			get { return material_type; }
			set { material_type = value; }
		}

		[CycadElement]
		[Description("Material shape of the solids in the stream")]
		public eMaterialShape MaterialShape
		{
			get { return material_shape; }
			set { material_shape = value; }
		}

		[CycadElement]
		[Description("Bulk density of the dry solids in the stream.")]
		public DorvoTec.DensityAndUnit BulkDensity
		{
			get { return bulk_density; }
			set { bulk_density = value;}
		}
        [Description("Specific density of the dry solids in the stream.")]
        public DorvoTec.DensityAndUnit SpecificDensity
        {
            get { return specific_density; }
            set { specific_density = value; }
        }

        [CycadElement]
        [Description("Clay percent in the stream.")]
        public ValueAndPercentage ClayPercent
		{
			get { return clay_percent; }
			set { clay_percent = value; }
		}

		[CycadElement]
		[Description("Bond crusher work index of the solids in the stream.")]
		public WorkIndexAndUnit CrusherWorkIndex
		{
			get { return bond_crusher_work_index; }
			set { bond_crusher_work_index = value; }
		}

		[CycadElement]
		[Description("Bond rod work index of the solids in the stream.")]
		public WorkIndexAndUnit BondRodWorkIndex
		{
			get { return bond_rod_work_index; }
			set { bond_rod_work_index = value; }
		}

		[CycadElement]
		[Description("Bond ball work index of the solids in the stream.")]
		public WorkIndexAndUnit BondBallWorkIndex
		{
			get { return bond_ball_work_index; }
			set { bond_ball_work_index = value; }
		}

		[CycadElement]
		[Description("Bond abrasion index of the solids in the stream.")]
		public AbrasionIndexAndUnit AbrasionIndex
		{
			get { return bond_abrasion_index; }
			set { bond_abrasion_index = value; }
		}

		[CycadElement]
		[Description("Bond abraision index of the solids in the stream.")]
		public PressureAndUnit UniaxialCompressiveStrength
		{
			get { return uniaxial_compressive_strength; }
			set { uniaxial_compressive_strength = value; }
		}
        [CycadElement]
        [Description("A x b factor for SAG milling design.")]
        public WorkIndexAndUnit Axb
        {
            get { return atimesb; }
            set { atimesb = value; }
        }
        [CycadElement]
        [Description("ta factor for SAG milling design.")]
        public WorkIndexAndUnit Ta
        {
            get { return ta; }
            set { ta = value; }
        }
        [CycadElement]
        [Description("Drop weight index for SAG milling design.")]
        public WorkIndexAndUnit Dwi
        {
            get { return dwi; }
            set { dwi = value; }
        }

		/// <summary>
		/// Builds one MaterialPropertiesParameterList element holding type, shape, bulk density and
		/// clay percentage, creates it from node's own owner document, and appends it under node;
		/// no other property is written here.
		/// </summary>
		public void XmlMaterialPropertiesProperties(XmlNode node, XmlDocument doc)
		{   
			XmlElement elem = node.OwnerDocument.CreateElement("MaterialPropertiesParameterList");
			CycadXml m_CycadXml = new CycadXml();
			m_CycadXml.AppendXmlParameterNode(elem, "Material Type", MaterialType.ToString(), "");
			m_CycadXml.AppendXmlParameterNode(elem, "Material Shape", MaterialShape.ToString(), "");
			// Bulk density is split into its value and unit, while the clay percentage goes
			// through its ToString with an empty unit.
			m_CycadXml.AppendXmlParameterNode(elem, "Bulk Density", BulkDensity.Density.ToString(), BulkDensity.Unit.ToString());
			m_CycadXml.AppendXmlParameterNode(elem, "Clay Percentage", ClayPercent.ToString(), "");
			node.AppendChild(elem);
		}
	}

    /// <summary>
    /// Lets the property grid list a MaterialProperties value's public properties as expandable
    /// children under a fixed caption.
    /// </summary>
    internal class MaterialPropertiesPropertiesConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any other value or destination type falls through to the base conversion.
            if (destinationType == typeof(string) && value is MaterialProperties)
            {
                return "Material Properties";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
