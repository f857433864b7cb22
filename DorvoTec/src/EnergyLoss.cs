/*
 * Holds how a unit exchanges heat with its surroundings: a chosen model plus the absolute rate,
 * percentage, shell area, transfer coefficient, shell temperature and temperature offset that the
 * models draw on. Instances are written to a structured archive with a version stamp, and reading
 * checks that stamp so older archives that lack later fields still load, leaving those fields at
 * the values set at construction. The property grid reaches the class through HeatLossConverter,
 * which shows only CycadDesign-marked properties and turns a "rate, unit" string into a new
 * instance and back. XmlHeatLoss writes every value as a parameter node under one HeatLossList
 * element.
 */
using System;
using System.ComponentModel;
using IxdaLio.Serialization;
using System.Xml;

namespace DorvoTec
{

	[TypeConverter(typeof(HeatLossConverter))]
	public class EnergyLoss : System.ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Set only by the public constructor and never written by Serialize, so the identity does
		/// not survive an archive round trip.
		/// </summary>
		System.Guid objectId;
		[Browsable(false)]
		public Guid ObjectId
		{
			get { return objectId; }
		}
		public EnergyLoss()
			: base()
		{
			objectId = Guid.NewGuid();
		}
		/// <summary>
		/// Field initializers still run here, so every unit object exists before Deserialize fills
		/// in values.
		/// </summary>
		protected EnergyLoss(StructuredDeserializationArchive archive)
		{

		}
		public void Serialize(StructuredSerializationArchive archive)
		{
			// Deserialize reads the same fields in this exact order, so any new field must be
			// appended at the end and guarded by a version check there.
			archive.WriteVersion(2, 0, 0, 3);

			archive.WriteObject(heatLoss);
			archive.Write((int)heatLossModel);
			archive.WriteObject(heatLossPercentage);
			archive.WriteObject(area);
			archive.WriteObject(heatTransferCoefficient);
			archive.WriteObject(shellTemperature);
			archive.WriteObject(offsetTemperature);
		}
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			int version = archive.ReadVersion(2, 0, 0, 3);

			// The "as" cast gives null if the archive holds an object of another type.
			heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			// The model is stored as its integer value, and the cast back does not check that the
			// number is a defined member.
			heatLossModel = (eHeatLossModel)archive.ReadInt32();

			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
				heatLossPercentage = archive.ReadObject() as ValueAndPercentage;
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				area = archive.ReadObject() as AreaAndUnit;
				heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
				shellTemperature = archive.ReadObject() as TemperatureAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				offsetTemperature = archive.ReadObject() as TemperatureAndUnit;
			}
		}

		bool deserializing = false;
		[Browsable(false)]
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

		public object Clone()
		{
			// The clone gets its own unit objects; it shares the ObjectId with the original.
			EnergyLoss clone = (EnergyLoss)this.MemberwiseClone();
			// Each unit field is cloned through its own Clone method, so a field left null, such
			// as by a failed cast in Deserialize, makes this throw.
			clone.heatLoss = (EnergyRateAndUnit)heatLoss.Clone();
			clone.heatLossPercentage = (ValueAndPercentage)heatLossPercentage.Clone();
			clone.area = (AreaAndUnit)area.Clone();
			clone.heatTransferCoefficient = (HeatTransferAndUnit)heatTransferCoefficient.Clone();
			clone.shellTemperature = (TemperatureAndUnit)shellTemperature.Clone();
			clone.offsetTemperature = (TemperatureAndUnit)offsetTemperature.Clone();
			return clone;
		}

		EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		/// <summary>
		/// A new instance starts with the Specified model and fresh default unit objects for every
		/// value.
		/// </summary>
		eHeatLossModel heatLossModel = eHeatLossModel.Specified;
		ValueAndPercentage heatLossPercentage = new ValueAndPercentage();
		AreaAndUnit area = new AreaAndUnit();
		HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		TemperatureAndUnit shellTemperature = new TemperatureAndUnit();
		TemperatureAndUnit offsetTemperature = new TemperatureAndUnit();


		[ Description("The amount of heat lost to (-ve) or gained from (+ve) the environment in absolute amount. \nUsed with the Specified model.")]
		[CycadDesign]
		public EnergyRateAndUnit HeatLoss
		{
			set
			{
				if(heatLoss != value)
				{
					heatLoss = value;
				}
			}
			get { return heatLoss; }
		}

		[ Description("The amount of heat lost to (-ve) or gained from (+ve) the environment expressed as a percentage of the total heat flow to the unit. Used with the Percentage model.")]
		[CycadDesign]
		public ValueAndPercentage HeatLossPercentage
		{
			set
			{
				if(heatLossPercentage != value)
				{
					heatLossPercentage = value;
				}
			}
			get { return heatLossPercentage; }
		}

		[ Description("Sets whether the heat loss mechanism.\n"+
			 "If the model is Specified, the energy specified by the user is removed from the unit.\n"+
			 "If the model is Calculated, the heat loss is calculated from the shell area, temperature and heatransfer coefficient.\n"+
			 "If the model is Pecentage, the heat loss is calculated from as a percentage of the total energy flow to the unit.\n"+
			 "If the model is FixedOffset, the heat loss is calculated so that the exit temperature differs from the inlet by fixed offset.")]

		[CycadDesign]
		public eHeatLossModel Model
		{
			set
			{
				// Unlike the other setters, this one assigns without comparing first.
				heatLossModel = value;	
			}
			get { return heatLossModel; }
		}

		[ Description("Overall heat transfer coefficient between the shell of the vessel and the surroundings.\n"+
			 "Used with the Calculated model.")]
		[CycadDesign]
		public HeatTransferAndUnit HeatTransferCoefficient
		{
			set
			{
				if(heatTransferCoefficient != value)
				{
					heatTransferCoefficient = value;
				}
			}
			get { return heatTransferCoefficient; }
		}

		[ Description("The external (or shell) area of the equipment. \nUsed with the Calculated model.")]
		[CycadDesign]
		public AreaAndUnit Area
		{
			set
			{
				if(area != value)
				{
					area = value;
				}
			}
			get { return area; }
		}

		[ Description("The temperature of the shell of the vessel. \nUsed with the Calculated model.")]
		[CycadDesign]
		public TemperatureAndUnit ShellTemperature
		{
			set
			{
				if(shellTemperature != value)
				{
					shellTemperature = value;
				}
			}
			get { return shellTemperature; }
		}
		[ Description("The temperature difference between the exit streams and the inlet streams if the chosen Model for the heat loss calculation is FixedOffset.")]
		[CycadDesign]
		public TemperatureAndUnit OffsetTemperature
		{
			set
			{
				if (offsetTemperature != value)
				{
					offsetTemperature = value;
				}
			}
			get { return offsetTemperature; }
		}
	
		/// <summary>
		/// Reads its values from the parameter e rather than from this instance. prmList must
		/// belong to a document, because the new element is created through its OwnerDocument.
		/// </summary>
		public void XmlHeatLoss(EnergyLoss e, XmlElement prmList)
		{		
			XmlElement heatLossList = prmList.OwnerDocument.CreateElement("HeatLossList");

			CycadXml cycadXml = new CycadXml();

			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss Absolute", e.HeatLoss.EnergyRate, e.HeatLoss.Unit);
			// The model is written as its enum name with an empty unit.
			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss Model", e.Model.ToString(), "");
			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss Percentage", e.HeatLossPercentage.Percentage, e.HeatLossPercentage.Unit);
			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss Area", e.Area.Area, e.Area.Unit);
			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss Shell Temperature", e.ShellTemperature.Temperature, e.ShellTemperature.Unit);
			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss Coefficient", e.HeatTransferCoefficient.HeatTransferCoefficient, e.HeatTransferCoefficient.Unit);
			cycadXml.AppendXmlParameterNode(heatLossList, "Heat Loss FixedOffset", e.OffsetTemperature.Temperature, e.OffsetTemperature.Unit);
						
			prmList.AppendChild(heatLossList);
		}
	}

	class HeatLossConverter : ExpandableObjectConverter
	{
		public override System.ComponentModel.PropertyDescriptorCollection
			GetProperties(System.ComponentModel.ITypeDescriptorContext context,
			Object value, Attribute[] attributes)
		{
			// Filter the properties to show only the CycadDesign properties
			Attribute[] filterAttributes = new Attribute[1];
			filterAttributes[0] = new CycadDesignAttribute();
			// Passing CycadDesignAttribute as a filter keeps only properties that carry it, so
			// ObjectId and Deserializing never appear in the grid.
			PropertyDescriptorCollection propDescs = TypeDescriptor.GetProperties(value, filterAttributes);
			if(propDescs != null)  
				propDescs = propDescs.Sort(new string[]{"Variable", "Unit", "Value"}); 
			return propDescs;
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) 
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
				{
				try
				{
					string s = (string) value;
					// Only the last comma splits the text. Everything before it is the rate and
					// everything after it is the unit.
					int i = s.LastIndexOf(',');
					string v = "";
					string u = "";
					// Examples: "12.5, kW" gives rate "12.5" and unit "kW". "12.5," leaves an
					// empty unit, which becomes "MW". "12.5" with no comma also gets "MW".
					if (i != -1) 
					{
						v = s.Substring(0, i);
						int iCount = s.Length - 1 - i;
						u = s.Substring(i+1,iCount);
						u = u.Trim();
						if (u == "")
						{
							u = "MW";
						}
					} 
					else 
					{
						v = s.Trim();
						u = "MW";
					}
					// Only HeatLoss is filled from the text. The model and all other values keep
					// the defaults of a new instance, which also gets its own ObjectId.
					EnergyLoss ind = new EnergyLoss();

					double n;
					// Parsing uses the current culture. When the text is not a number, such as
					// "abc, kW", EnergyRate keeps the default of a new EnergyRateAndUnit, and only
					// the unit is set.
					if (double.TryParse(v, out n))
						ind.HeatLoss.EnergyRate = v.Trim();
					else
						v = "0.0";
						
					ind.HeatLoss.Unit = u.Trim();
					return ind;
				}
				catch {}
				// Reached only when the try block throws, since every successful path returns, so
				// any failure inside surfaces as this ArgumentException.
				throw new ArgumentException("Cannot convert '" + (string) value + "' to type ValueUnit");
			}
			return base.ConvertFrom(context, culture, value);
		}

		// Overrides the ConvertTo method of TypeConverter.
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is EnergyLoss) 
			{
				EnergyLoss ind = (EnergyLoss) value;
				// Produces the "rate, unit" form that ConvertFrom splits at the last comma, so the
				// two conversions round-trip the HeatLoss value.
				return ind.HeatLoss.EnergyRate + ", " + ind.HeatLoss.Unit;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
