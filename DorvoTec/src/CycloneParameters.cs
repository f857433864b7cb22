using System;
using IxdaLio.Serialization;
using System.ComponentModel;
using System.Xml;
namespace DorvoTec
{
	/// <summary>
	/// CyclonParameters is serializable at database.
	/// </summary>
	public class CycloneParameters : System.ICloneable , IInlineSerialization
	{


		private string series = ""; // DSM UltraMax cyclone series [DSM TP-482 3/09]
		private string model = ""; // DSM UltraMax cyclone model [DSM TP-482 3/09]
		private LengthAndUnit diameter = new LengthAndUnit() ;
		private LengthAndUnit vortex = new LengthAndUnit() ;
		private LengthAndUnit inlet = new LengthAndUnit() ;
		private LengthAndUnit spigot = new LengthAndUnit() ;
		private DegreeAndUnit coneAngle = new DegreeAndUnit();

		private double capacityKd = 100 ;   // simply multiply divider's capacity by this factor
		private int numberUnits = 1 ;
		private ValueAndPercentage terminalDensity = new ValueAndPercentage("60.0") ;

		/// <summary>
		/// Exported to XML from its Percentage under the label "Overflow Percent Solids"; every
		/// archive version this class reads contains it.
		/// </summary>
		private ValueAndPercentage overFlow = new ValueAndPercentage("60.0");
		/// <summary>
		/// Exported to XML under the label "Cutpoint", not under its own name.
		/// </summary>
		private ValueAndPercentage passing = new ValueAndPercentage("80.0"); // the portion of feed stream reporting to overflow
		/// <summary>
		/// Present in every archive version, but unlike d50C and d50Target it is not part of the
		/// XML export.
		/// </summary>
		private LengthAndUnit d50 = new LengthAndUnit("75.0", "micron"); 
		/// <summary>
		/// Exported to XML under the label "Product Size".
		/// </summary>
		private LengthAndUnit d50Target = new LengthAndUnit("75.0", "micron"); 
		private LengthAndUnit d50C = new LengthAndUnit("75.0", "micron"); 
		private PressureAndUnit pressureDrop = new PressureAndUnit(60.0, "kPa") ;  
		/// <summary>
		/// Defaults to 60 psi while pressureDrop defaults to 60 kPa, so the two defaults share a
		/// number but not a unit.
		/// </summary>
		private PressureAndUnit maxPressureDrop = new PressureAndUnit(60.0, "psi");  
		/// <summary>
		/// Exported with ToString, which follows the current culture: the default 4.0 prints as
		/// "4", and 4.5 would print as "4,5" under a culture that uses a decimal comma.
		/// </summary>
		private double alpha = 4.0 ; // given alpha
		private bool specifyPressure = true;



		///////////////////////////////////////
		public bool SpecifyPressure
		{
			get
			{
				return this.specifyPressure ;
			}

			set
			{
				if (this.specifyPressure != value)
				{
					this.specifyPressure = value;
				}
			}
		}


		public ValueAndPercentage TerminalDensity
		{
			get
			{
				return this.terminalDensity ;
			}

			set
			{
				if (this.terminalDensity != value)
				{
					this.terminalDensity = value;
				}
			}
		}


		public double CapacityFactor
		{
			get
			{
				return this.capacityKd ;
			}

			set
			{
				if (this.capacityKd != value)
				{
					this.capacityKd = value;
				}
			}
		}

		public double Alpha
		{
			get
			{
				return this.alpha ;
			}

			set
			{
				if (this.alpha != value)
				{
					this.alpha = value;
				}
			}
		}


		public LengthAndUnit Diameter
		{
			get
			{
				return this.diameter ;
			}

			set
			{
				if (this.diameter != value)
				{
					this.diameter = value;
				}
			}
		}
	
		public LengthAndUnit Vortex
		{
			get
			{
				return this.vortex ;
			}

			set
			{
				if (this.vortex != value)
				{
					this.vortex = value;
				}
			}
		}

		public LengthAndUnit Inlet
		{
			
			get
			{
				return this.inlet ;
			}

			set
			{
				if (this.inlet != value)
				{
					this.inlet = value;
				}
			}
		}

		public LengthAndUnit Spigot
		{
			
			get
			{
				return this.spigot ;
			}

			set
			{
				if (this.spigot != value)
				{
					this.spigot = value;
				}
			}
		}

		public DegreeAndUnit ConeAngle
		{
			
			get
			{
				return this.coneAngle ;
			}

			set
			{
				if (this.coneAngle != value)
				{
					this.coneAngle = value;
				}
			}
		}


		public int NumberUnits 
		{
			get
			{
				return this.numberUnits ;
			}

			set
			{
				if (this.numberUnits != value)
				{
					this.numberUnits = value;
				}
			}
		}


		
		public ValueAndPercentage Overflow
		{
			get
			{
				return this.overFlow ;
			}

			set
			{
				if (this.overFlow != value)
				{
					this.overFlow = value;
				}
			}
		}

		public LengthAndUnit D50
		{
			get
			{
				return this.d50 ;
			}

			set
			{
				if (this.d50 != value)
				{
					this.d50 = value;
				}
			}
		}

		public ValueAndPercentage Passing
		{
			get
			{
				return this.passing ;
			}

			set
			{
				if (this.passing != value)
				{
					this.passing = value;
				}
			}
		}

		public LengthAndUnit D50C 
		{
			get
			{
				return this.d50C ;
			}

			set
			{
				if (this.d50C != value)
				{
					this.d50C = value;
				}
			}
		}

		public LengthAndUnit D50Target
		{
			get
			{
				return this.d50Target;
			}

			set
			{
				if (this.d50Target != value)
				{
					this.d50Target = value;
				}
			}
		}

		public PressureAndUnit MaxPressureDrop
		{
			get
			{
				return this.maxPressureDrop;
			}

			set
			{
				if (this.maxPressureDrop != value)
				{
					this.maxPressureDrop = value;
				}
			}
		}

		public PressureAndUnit PressureDrop
		{
			get
			{
				return this.pressureDrop ;
			}

			set
			{
				if (this.pressureDrop != value)
				{
					this.pressureDrop = value;
				}
			}
		}

		public string CycloneSeries
		{
			get
			{
				return this.series ;
			}

			set
			{
				if (this.series != value)
				{
					this.series = value;
				}
			}
		}

		public string CycloneModel
		{
			get
			{
				return this.model;
			}

			set
			{
				if (this.model != value)
				{
					this.model = value;
				}
			}
		}

		public CycloneParameters()
		{
		}

		/// <summary>
		/// An instance built here holds only its field initializer defaults, so when Deserialize
		/// runs afterwards, any field that an older archive lacks keeps its default.
		/// </summary>
		protected CycloneParameters( StructuredDeserializationArchive archive )
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{

			// The stamp always names the newest layout; a new field has to be written after
			// specifyPressure and matched by a new version-gated read at the end of Deserialize.
			archive.WriteVersion(2,0,0,12);

			archive.Write(series);
			archive.Write(model);
			archive.WriteObject(diameter);
			archive.WriteObject(vortex);
			archive.WriteObject(inlet);
			archive.WriteObject(coneAngle);
			archive.Write(numberUnits);
			archive.WriteObject(overFlow);
			archive.WriteObject(d50);
			archive.WriteObject(pressureDrop);

			// Written here, after pressureDrop, because Deserialize expects spigot at this
			// position for archives newer than 2.0.0.7.
			archive.WriteObject(spigot);

			archive.WriteObject(d50Target);
			archive.WriteObject(passing);
			archive.WriteObject(d50C);
			archive.Write(alpha);
			archive.WriteObject(terminalDensity);
			archive.WriteObject(maxPressureDrop);
			archive.Write(capacityKd);
			archive.Write(specifyPressure);

		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			// version is the archive's own stamp, which the tests below compare against
			// DottedVersion.BuildVersion values.
			int version = archive.ReadVersion(2,0,0,12) ;
			this.series = archive.ReadString();
			this.model  = archive.ReadString();
			// Each ReadObject result is cast with as, so an object of a different type sets the
			// field to null instead of throwing.
			this.diameter = archive.ReadObject() as LengthAndUnit ;
			this.vortex = archive.ReadObject() as LengthAndUnit ;
			this.inlet = archive.ReadObject() as LengthAndUnit ;
			this.coneAngle = archive.ReadObject() as DegreeAndUnit;
			this.numberUnits   = archive.ReadInt32() ;
			this.overFlow  = archive.ReadObject() as ValueAndPercentage;
			this.d50   = archive.ReadObject() as LengthAndUnit ;
			this.pressureDrop = archive.ReadObject() as PressureAndUnit;

			if(version > DottedVersion.BuildVersion(2,0,0,7))
			{
				this.spigot = archive.ReadObject() as LengthAndUnit ;
			}
			if(version > DottedVersion.BuildVersion(2,0,0,8))
			{
				this.d50Target = archive.ReadObject() as LengthAndUnit;
				this.passing = archive.ReadObject() as ValueAndPercentage;
				this.d50C = archive.ReadObject() as LengthAndUnit;
				// Read as a raw double between object reads, matching where Serialize calls
				// Write(alpha).
				this.alpha = archive.ReadDouble();
				this.terminalDensity = archive.ReadObject()  as ValueAndPercentage;
			}
			if(version > DottedVersion.BuildVersion(2,0,0,9))
			{
				this.maxPressureDrop = archive.ReadObject() as PressureAndUnit;
			}
			if(version > DottedVersion.BuildVersion(2,0,0,10))
			{
				capacityKd  = archive.ReadDouble();
			}
			
			if(version > DottedVersion.BuildVersion(2,0,0,11))
			{
				specifyPressure = archive.ReadBoolean();
			}
		}

		// キャスト可能なオブジェクトのコピーを作る
		public object Clone()
		{
			// The copy is shallow, so the copy and the original share the same LengthAndUnit,
			// DegreeAndUnit, ValueAndPercentage and PressureAndUnit instances, and changing one of
			// them through either object shows in both.
			return this.MemberwiseClone(); 
		}


		/// <summary>
		/// Not archived; Clone copies it, and no code in this class sets it.
		/// </summary>
		bool deserializing = false;

		/// <summary>
		/// Browsable(false) hides the flag from property-grid style editors.
		/// </summary>
		[ Browsable(false)]
		public bool Deserializing
		{
			get
			{
				return this.deserializing;
			}
			set
			{
				this.deserializing = value ;
			}
		}


		public void XmlParameters(XmlNode prmList)
		{
			// OwnerDocument is null when prmList is itself an XmlDocument, so prmList has to be a
			// node inside a document.
			XmlElement eq = prmList.OwnerDocument.CreateElement("EquipmentParameterList");
			CycadXml xml = new CycadXml();
			// The export leaves out series, model, d50, terminalDensity, maxPressureDrop,
			// capacityKd and specifyPressure, and it passes an empty last argument for every
			// parameter.
			xml.AppendXmlParameterNode(eq, "Diameter", this.Diameter.Length ,"");
			xml.AppendXmlParameterNode(eq, "Vortex", this.Vortex.Length,"");
			xml.AppendXmlParameterNode(eq, "Inlet", this.Inlet.Length,"");
			xml.AppendXmlParameterNode(eq, "Spigot", this.Spigot.Length,"");
			xml.AppendXmlParameterNode(eq, "Cone Angle", this.coneAngle.Degree,"");
			xml.AppendXmlParameterNode(eq, "Number of Units", this.numberUnits .ToString(),"");
			xml.AppendXmlParameterNode(eq, "Overflow Percent Solids", this.Overflow.Percentage,"");
			xml.AppendXmlParameterNode(eq, "D50C", this.D50C.Length,"");
			xml.AppendXmlParameterNode(eq, "Cutpoint", this.Passing.Percentage,"");
			xml.AppendXmlParameterNode(eq, "Product Size", this.D50Target.Length,"");
			xml.AppendXmlParameterNode(eq, "Alpha", this.alpha.ToString(),"");
			xml.AppendXmlParameterNode(eq, "Pressure Drop", this. PressureDrop.Pressure,"");
			
			// The element is added as the last child of prmList, so each call adds another
			// EquipmentParameterList.
			prmList.AppendChild(eq);
		}

	}
}
