/*
 * Represents a centrifuge tricanter process unit on a diagram. It keeps the unit's process
 * settings, such as cake moisture, wash water ratio, washing efficiency, suspended solids,
 * operating conditions, energy balance and reactions, and saves them to an archive in a fixed,
 * version-gated order. When added to a diagram, the element creates five stream connection points
 * plus a design point and places an equipment-tag control point at a stored offset from its
 * centre. Moves and resizes keep the tag at that same offset. The element draws either a plain
 * block with its text or a line-art centrifuge symbol. It also writes its settings to XML and to
 * equipment-list and design-criteria spreadsheets.
 */
using System;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Drawing;
using FarPoint.Win.Spread;
using CellType = FarPoint.Win.Spread.CellType;
using IxdaLio.Serialization;
using DorvoTec;

namespace DorvoTec
{
	//*******************************************************************************
	// Summary 
	// The Centrifuge Tricanter graphic element.  
	// The symbol is a rectangle based on height and width which draws an equipment symbol.
	//*******************************************************************************

	[CustomElementType("Centrifuge Tricanter", "Robin", "Old Library")]
	[Description("CentrifugeTricanter")]
	[CycadElement("Centrifuge Tricanter")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class CentrifugeTricanter : Custom2DElement, IProcessUnit, IProcessUnitResults

	{
		/// <summary>
		/// When true, DrawShape draws only a filled rectangle with the element's Text and skips the
		/// detailed symbol.
		/// </summary>
		bool drawAsBlock;
		bool active = true;
		/// <summary>
		/// Holds the unit's reactions. It is serialized last, written into the XML parameter list
		/// and listed after the design-criteria rows.
		/// </summary>
		ReactionExtList reactionExtList = new ReactionExtList();
		string reactions = "Reactions";
		/// <summary>
		/// Value and unit of the cake moisture. Both the XML writer and the design-criteria sheet
		/// read its Percentage and Unit.
		/// </summary>
		ValueAndPercentage solidsMoisture = new ValueAndPercentage();
		/// <summary>
		/// Plain number written as text. The design-criteria sheet shows its row only when it is
		/// not zero.
		/// </summary>
		double washWaterRatio;
		ValueAndPercentage washingEfficiency = new ValueAndPercentage();
		int processUnitID = -1;
		string equipmentTag = "";
		string equipmentDescription = "";
		string equipmentType = "";
		/// <summary>
		/// Control point created once in BuildControlPoints and compared by reference in the
		/// element-point callbacks to tell tag drags apart from other points.
		/// </summary>
		ControlPoint pTagControlPoint;
		/// <summary>
		/// Offset of the tag from the bounding-rectangle centre. It is the value that survives
		/// moves and resizes, while the tag location is recomputed from it.
		/// </summary>
		Point2D pTagControlPointOffset;
		/// <summary>
		/// Holds a stream ID. It is serialized, and the connection-point handlers set it.
		/// </summary>
		int streamOut;
		ArrayList componentsList = new ArrayList();
		string processType = "";
		eDesignMode designMode = eDesignMode.Design;
		/// <summary>
		/// Absolute tag location, initially (0.5, 0.5) units. OnAddToDiagram and
		/// OnSizePositionChanged overwrite it as centre plus offset.
		/// </summary>
		Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Unit);
		TemperatureAndUnit temperature = new TemperatureAndUnit();
		PressureAndUnit pressure = new PressureAndUnit();
		eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		/// <summary>
		/// Energy rate shown as the heat duty in the XML, the equipment list and the energy-balance
		/// properties.
		/// </summary>
		EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		/// <summary>
		/// Filled only when reading an archive of exactly version 1.0.0.4. Nothing in this class
		/// writes it or exposes it.
		/// </summary>
		EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		EnergyLoss heatloss = new EnergyLoss();

		/// <summary>
		/// Number of units this symbol stands for. It starts at 1 and is shown as "Number of units"
		/// on the design-criteria sheet.
		/// </summary>
		int numberOf = 1;
		double suspendedSolids;
		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

		/// <summary>
		/// The five stream points share one set of fields. OnAddToDiagram adds them to
		/// ConnectionPoints in this order, and PositionConnectionPoints sets their offsets.
		/// </summary>
		ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Feed");
		ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Middle, "Wash Water");
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Centrate");
		ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Cake");
		ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Organic Recovery");

		/// <summary>
		/// Design-point collection owned by this element. The constructors create it and put the
		/// single designpt into it.
		/// </summary>
		ConnectionPointCollection designPoints;
		/// <summary>
		/// The same DesignPoint instance goes into both designPoints and ConnectionPoints, so a
		/// change through one collection shows in the other.
		/// </summary>
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Design Point");

		#region "Constructors"

		/// <summary>
		/// Sets a thin 0.5-thousandths outline and builds the design-point collection. Connection
		/// points are not created here but when the element joins a diagram.
		/// </summary>
		public CentrifugeTricanter()
			: base()
		{
			MeasurementUnit lineWidth = new MeasurementUnit(0.5, MeasurementUnitType.Thousands);
			this.Style.OutlineProperties.Weight = new LineWeight(lineWidth);
			this.designPoints = new ConnectionPointCollection(this);
			if (this.DesignPoints.Count == 0)
				this.designPoints.Add(this.designpt);
		}

		/// <summary>
		/// Used when reading from an archive. The base reads the stored state, then the same
		/// outline and design-point setup as the default constructor is applied.
		/// </summary>
		[Description("Constructor.")]
		protected CentrifugeTricanter(StructuredDeserializationArchive archive)
			: base(archive)
		{
			MeasurementUnit lineWidth = new MeasurementUnit(0.5, MeasurementUnitType.Thousands);
			this.Style.OutlineProperties.Weight = new LineWeight(lineWidth);
			this.designPoints = new ConnectionPointCollection(this);
			if (this.DesignPoints.Count == 0)
				this.designPoints.Add(this.designpt);
		}
		#endregion

		#region "Serialization"
		/// <summary>
		/// Writes the unit fields after the base data, in the exact order DeserializeObjectInfo
		/// reads them back. A new field must go at the end, with a version bump and a matching
		/// gated read.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// This version number is what the reader compares against. A change here must be
			// matched by the version-gated blocks in DeserializeObjectInfo.
			archive.WriteVersion(2, 0, 0, 11);
			archive.Write(this.processUnitID);
			archive.WriteObject(this.solidsMoisture);
			archive.Write(this.streamOut);
			archive.Write(this.washWaterRatio);
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			archive.Write(this.suspendedSolids);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			// Enums are written as short values. The reader casts them back from the stored
			// integer.
			archive.Write((short)this.energyBalance);
			archive.WriteObject(this.heatTransferDuty);
			archive.WriteObject(this.washingEfficiency);
			archive.Write(this.equipmentTag);
			archive.Write(this.equipmentDescription);
			archive.WriteObject(this.heatloss);
			archive.Write((short)this.designMode);
			archive.Write(this.numberOf);
			archive.Write((short)this.materialsOfConstruction);
			archive.Write(this.drawAsBlock);
			archive.Write(this.equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
		}

		/// <summary>
		/// Reads the fields in the order SerializeObjectInfo writes them. Each group after the
		/// first few is read only when the stored version is above its threshold, so older archives
		/// leave later fields at their constructor defaults.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// The version returned is the one stored in the archive. Every later check compares
			// against it, not against the version passed in.
			int version = archive.ReadVersion(2, 0, 0, 11);
			this.processUnitID = archive.ReadInt32();
			// An 'as' cast gives null if the stored object has another type, so the property may
			// then return null.
			this.solidsMoisture = archive.ReadObject() as ValueAndPercentage;
			this.streamOut = archive.ReadInt32();
			this.washWaterRatio = archive.ReadDouble();
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
				this.suspendedSolids = archive.ReadDouble();
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.temperature = archive.ReadObject() as TemperatureAndUnit;
				this.pressure = archive.ReadObject() as PressureAndUnit;
				this.energyBalance = (eEnergyBalance)(short)archive.ReadInt32();
				this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				this.washingEfficiency = archive.ReadObject() as ValueAndPercentage;
				this.equipmentTag = archive.ReadString();
				this.equipmentDescription = archive.ReadString();
			}
			if (version == DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				this.designMode = (eDesignMode)(short)archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				this.numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				this.materialsOfConstruction = (eVesselMaterialsOfConstruction)(short)archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
			{
				this.equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 10))
			{
				this.active = archive.ReadBoolean();
			}
			// Reactions are the last field written, so this is the last gated read. An archive
			// without them keeps the empty list created with the field.
			if (version > DottedVersion.BuildVersion(1, 0, 0, 11))
			{
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}
		}

		#endregion

		#region "Element Properties"

		/// <summary>
		/// Hides the base Text so that a change raises property events and redraws. DrawShape shows
		/// this text only in block mode.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get { return drawAsBlock; }
			set
			{
				if (drawAsBlock != value)
				{
					RaisePropertyChangingEvent("DrawAsBlock");
					drawAsBlock = value;
					this.Invalidate();
					RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				// The comparison is by reference. Assigning a different Style object with equal
				// settings still raises the events and redraws.
				if ((object)this.Style != (object)value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		public new float Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				if (base.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if (base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		/// <summary>
		/// The setter swaps the field but raises no events. It does not replace the instance
		/// already held in designPoints or ConnectionPoints.
		/// </summary>
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return this.designpt;
			}
			set
			{
				if (this.designpt != value)
				{
					this.designpt = value;
				}
			}
		}

		/// <summary>
		/// Replacing the collection raises no events and does not move the existing design point
		/// into it.
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get
			{
				return this.designPoints;
			}
			set
			{
				if (this.designPoints != value)
				{
					this.designPoints = value;
				}
			}
		}

		/// <summary>
		/// Holds whatever list is assigned. Null is accepted, and nothing in this class reads the
		/// list.
		/// </summary>
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get
			{
				return componentsList;
			}
			set
			{
				componentsList = value;

			}
		}

		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "Centrifuge Tricanter";
			}
		}

		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "Centrifuge Tricanter";
			}
		}

		/// <summary>
		/// Raises property events but does not redraw, because drawing does not depend on this
		/// flag.
		/// </summary>
		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
		public bool Active
		{
			get
			{
				return this.active;
			}
			set
			{
				if (this.active != value)
				{
					RaisePropertyChangingEvent("Active");
					this.active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}

		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get { return this.reactions; }
		}

		/// <summary>
		/// Returns the field, including null after an archive whose stored object was not a
		/// ReactionExtList. The setter raises events only when a different instance is assigned.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (this.reactionExtList != null)
				{
					return (this.reactionExtList);
				}
				else
					return null;
			}
			set
			{
				if (this.reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);
					this.reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// The setter stores the value silently. The ReadOnly attribute blocks grid edits, but code
		/// can still assign it.
		/// </summary>
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
		[CycadElement]
		[Category("Process Unit")]
		public int ProcessUnitID
		{
			get
			{
				return this.processUnitID;
			}
			set
			{
				if (this.processUnitID != value)
				{
					this.processUnitID = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			get
			{
				string block = this.ToString();
				string[] idArray = new string[2];
				// ProcessType is the second dot-separated segment of ToString(). For a
				// namespace-qualified name like "DorvoTec.CentrifugeTricanter", that
				// gives "CentrifugeTricanter". A string with no dot makes idArray[1] throw
				// IndexOutOfRangeException.
				idArray = block.Split(new char[] { '.' });
				this.processType = idArray[1];
				return processType;
			}
			set
			{
				if (this.processType != value)
				{
					processType = value;
				}
			}
		}

		/// <summary>
		/// Unlike the other setters, this one has no equality check, so assigning the same value
		/// still raises both events.
		/// </summary>
		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get { return numberOf; }
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary>
		/// Changing the mode raises no events and does not redraw. The value is serialized and
		/// written to the XML as its enum name.
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get { return this.designMode; }
			set
			{
				if (designMode != value)
				{
					designMode = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyLoss HeatLoss
		{
			get { return this.heatloss; }
			set
			{
				if (this.heatloss != value)
				{
					RaisePropertyChangingEvent("HeatLoss");
					this.heatloss = value;
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		[Description("The moisture in the solids leaving the centrifuge.")]
		[CycadElement]
		[Category("Calculation")]

		public ValueAndPercentage SolidsMoisture
		{
			get { return this.solidsMoisture; }
			set
			{
				if (this.solidsMoisture != value)
				{
					RaisePropertyChangingEvent("Solids");
					this.solidsMoisture = value;
					RaisePropertyChangedEvent("Solids");
				}
			}
		}

		[Description("The ratio of wash water to the feed solids.")]
		[CycadElement]
		[Category("Calculation")]
		public double WashWaterRatio
		{
			get { return this.washWaterRatio; }
			set
			{
				if (this.washWaterRatio != value)
				{
					RaisePropertyChangingEvent("Wash");
					this.washWaterRatio = value;
					RaisePropertyChangedEvent("Wash");
				}
			}
		}

		[Description("The efficiency of the washing.")]
		[CycadElement]
		[Category("Calculation")]
		public ValueAndPercentage WashingEfficiency
		{
			get { return this.washingEfficiency; }
			set
			{
				if (this.washingEfficiency != value)
				{
					RaisePropertyChangingEvent("Washing Efficiency");
					this.washingEfficiency = value;
					RaisePropertyChangedEvent("Washing Efficiency");
				}
			}
		}

		/// <summary>
		/// Setting these three texts only triggers a redraw and raises no property events. The tag
		/// text is what DrawText draws.
		/// </summary>
		[Category("Process Unit")]
		[Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentTag
		{
			get { return equipmentTag; }
			set
			{
				if (this.equipmentTag != value)
				{
					equipmentTag = value;
					this.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentDescription
		{
			get { return equipmentDescription; }
			set
			{
				if (this.equipmentDescription != value)
				{
					equipmentDescription = value;
					this.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentType
		{
			get { return equipmentType; }
			set
			{
				if (this.equipmentType != value)
				{
					equipmentType = value;
					this.Invalidate();
				}
			}
		}

		[Category("Vessel")]
		[Description("Vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return this.materialsOfConstruction;
			}
			set
			{
				if (materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("S/L Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return this.temperature;
			}
			set
			{
				if (this.temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("S/L Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public PressureAndUnit Pressure
		{
			get
			{
				return this.pressure;
			}
			set
			{
				if (this.pressure != value)
				{
					RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return this.energyBalance;
			}
			set
			{
				if (this.energyBalance != value)
				{
					RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				return this.heatTransferDuty;
			}
			set
			{
				if (this.heatTransferDuty != value)
				{
					RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		[Description("The suspended solids in the filtrate in parts per million.")]
		[CycadElement]
		[Category("Calculation")]
		public double SuspendedSolids
		{
			get { return this.suspendedSolids; }
			set
			{
				if (this.suspendedSolids != value)
				{
					RaisePropertyChangingEvent("Suspended Solids");
					this.suspendedSolids = value;
					RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}

		/// <summary>
		/// Setting the tag location raises property events and size-position events around the
		/// update. It leaves the offset untouched, so MoveElementPointCallback updates the offset
		/// first.
		/// </summary>
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		[ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return this.pTagControlPointLocation;
			}
			set
			{
				Point2D uv = value;
				if (this.pTagControlPointLocation != uv)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();

					this.pTagControlPointLocation = uv;

					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#endregion			// Element Properties

		#region "Build ControlPoints"

		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints();
			// Created only once. Later rebuilds of the control points reuse the field and add it
			// to the new collection.
			if (this.pTagControlPoint == null)
			{
				this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Hub, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(this.pTagControlPoint);
			return controlPoints;
		}

		#endregion		// BuildControlPoints

		#region "Element Logic"

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Check element point
			if (elementPoint == this.pTagControlPoint)
				return true;

			// Defer base element logic
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			// Check overall text x-position
			if (elementPoint == this.pTagControlPoint)
				return (pTagControlPointLocation);

			// Defer base element logic
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Every element point is reported as movable, and the offset is never adjusted.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset,
			bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// A tag drag stores the new offset from the centre, then sets the location. Example: a
		/// centre at (3, 2) and a dragged tag at (3.5, 3.5) give an offset of (0.5, 1.5). Later
		/// moves keep the tag that far from the centre.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			// Check if the tagControlPoint was moved
			if (elementPoint == this.pTagControlPoint)
			{
				Point2D pTagControlPoint = this.EquipmentTagControlPoint;

				// Offset with size
				pTagControlPoint.Offset(offset);

				// Convert to offset
				this.pTagControlPointOffset.X = pTagControlPoint.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = pTagControlPoint.Y - this.BoundingRectangle.Center.Y;

				// Apply settings (raises events)
				this.EquipmentTagControlPoint = pTagControlPoint;
			}
		}

		/// <summary>
		/// Runs when the element joins a document. It fills in connection points, gives the tag a
		/// default offset if it has none, sets the tag location and places the connection points.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			// Default logic
			base.OnAddToDiagram(document);

			// Points are added only when the collection is empty, so an element that already has
			// connection points keeps them and is not given duplicates.
			if (this.ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(input2);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(output2);
				this.ConnectionPoints.Add(output3);
				this.ConnectionPoints.Add(this.designpt);
			}

			// Update refrence point
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2d * 1.5;
			// If the offset was still zero, the line above set its Y to 0.75 of the height.
			// Example: a height of 2 gives an offset Y of 1.5, placing the tag below the centre.
			Point2D center = this.BoundingRectangle.Center;
			center.Offset(pTagControlPointOffset);
			this.pTagControlPointLocation = center;
			this.PositionConnectionPoints();
		}

		/// <summary>
		/// After the base handles a move or resize, a size in pixel units is replaced by 2 by 1
		/// units. The tag location is then rebuilt as the new centre plus the stored offset, so the
		/// tag travels with the symbol.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			// Default logic
			base.OnSizePositionChanged(e);

			//prevent flattening
			if(base.Size.GetUnitType() == MeasurementUnitType.Pixel)
				base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Unit), new MeasurementUnit(1, MeasurementUnitType.Unit));

			// Recalculate Process Unit ReferencePoint
			Point2D pTagControlPointLocation = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			// Example: a new centre at (4, 1) with an offset of (0, 1.5) puts the tag at (4, 2.5).
			pTagControlPointLocation.X += this.pTagControlPointOffset.X;
			pTagControlPointLocation.Y += this.pTagControlPointOffset.Y;
			this.pTagControlPointLocation = pTagControlPointLocation;
			
			return;
		}

		/// <summary>
		/// Sets fixed offsets for the five stream points as fractions of the current width and
		/// height. It is called only from OnAddToDiagram, so a later resize does not rescale these
		/// offsets.
		/// </summary>
		private void PositionConnectionPoints()
		{
			// Find the subject matter to position the connection points
			MeasurementUnit height;
			height = base.BoundingRectangle.Height;
			MeasurementUnit width;
			width = base.BoundingRectangle.Width;
			Point2D point;

			// Each block resets the reused point to (0, 0) before applying its fractions, so no
			// value carries over from the previous point.
			if (this.input1 != null)
			{
				point.X = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = new MeasurementUnit(0, MeasurementUnitType.Unit);
				this.input1.Offset = new Point2DExtended(point);
			}
			// Example: a width of 2 and a height of 1 give input2 an offset of (-0.4, 0.05),
			// output1 (-0.4, -0.05), output2 (-0.6, -0.05) and output3 (-0.2, -0.05). Input1 stays
			// at (0, 0).
			if (this.input2 != null)
			{
				point.X = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = point.Y + (height * 0.05);
				point.X = point.X - (width * 0.2);
				this.input2.Offset = new Point2DExtended(point);
			}
			if (this.output1 != null)
			{
				point.X = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = point.Y - (height * 0.05);
				point.X = point.X - (width * 0.2);
				this.output1.Offset = new Point2DExtended(point);
			}
			if (this.output2 != null)
			{
				point.X = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = point.Y - (height * 0.05);
				point.X = point.X - (width * 0.3);
				this.output2.Offset = new Point2DExtended(point);
			}
			if (this.output3 != null)
			{
				point.X = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = new MeasurementUnit(0, MeasurementUnitType.Unit);
				point.Y = point.Y - (height * 0.05);
				point.X = point.X - (width * 0.1);
				this.output3.Offset = new Point2DExtended(point);

			}
		}

		#endregion			// Element Logic

		#region "Calculation Methods"

		#region "XmlWriters"

		/// <summary>
		/// Builds a ParameterList element with the unit settings and a nested EnergyBalanceList,
		/// then the reactions, and appends it to the node.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// The new element comes from the node's OwnerDocument, so the node must sit inside a
			// document. An XmlDocument passed as the node has a null OwnerDocument.
			XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml xml = new CycadXml();
			xml.AppendXmlParameterNode(parameterList, "Cake Moisture", this.solidsMoisture.Percentage, this.solidsMoisture.Unit);
			xml.AppendXmlParameterNode(parameterList, "Wash Water Ratio", this.washWaterRatio.ToString(), "");
			xml.AppendXmlParameterNode(parameterList, "Suspended Solids", this.suspendedSolids.ToString(), "");
			xml.AppendXmlParameterNode(parameterList, "Washing Efficiency", this.washingEfficiency.Percentage.ToString(), "");
			xml.AppendXmlParameterNode(parameterList, "Design Mode", this.designMode.ToString(), "");
			xml.AppendXmlParameterNode(parameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			xml.AppendXmlParameterNode(parameterList, "Pressure", this.Pressure.Pressure, Pressure.Unit);
			XmlElement energyBalanceList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
			xml.AppendXmlParameterNode(energyBalanceList, "Energy Balance", this.energyBalance.ToString(), "");
			xml.AppendXmlParameterNode(energyBalanceList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			// A fresh EnergyLoss is used only to call XmlHeatLoss. The unit's own heat-loss object
			// is passed in as the data to write.
			EnergyLoss xmlEnergy = new EnergyLoss();
			xmlEnergy.XmlHeatLoss(this.heatloss, energyBalanceList);

			parameterList.AppendChild(energyBalanceList);
			// Reactions are added after the energy-balance list, so they appear as the last
			// children of ParameterList.
			this.reactionExtList.XmlWriteReactions(parameterList);
			node.AppendChild(parameterList);
		}

		#endregion

		#region "Equipment List Spread Sheets"

		/// <summary>
		/// Writes one equipment-list row in columns after col and returns the same row. Example:
		/// with col 0, the type goes in 1, column 2 is skipped, then temperature in 3, pressure in
		/// 4, volume in 5, design volume in 6, material in 7, mass in and out in 8 and 9, their
		/// difference in 10 and the heat duty in 11.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int c = col;
			int r = row;

			c++;

			// An empty equipment type is replaced by the processType field and kept. The field
			// holds whatever the ProcessType getter or setter last stored, and it is empty if
			// neither has run.
			if (this.equipmentType == "")
				this.equipmentType = this.processType;
			shv.Cells[r, c].Text = this.equipmentType;
			c++;
			c++;
			shv.Cells[r, c].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			c++;
			shv.Cells[r, c].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			c++;
			shv.Cells[r, c].Text = this.VolumeToUnit();
			c++;
			shv.Cells[r, c].Text = this.VolumeDesignToUnit();
			c++;
			shv.Cells[r, c].Text = this.MaterialsOfConstruction.ToString();
			// The three mass columns get a numeric cell type with 4 decimal places. The difference
			// is out minus in, so 10.5 in and 10.2 out show -0.3000.
			double feedMass = 0;
			double outMass = 0;
			CellType.NumberCellType cellType = new CellType.NumberCellType();
			cellType.DecimalPlaces = 4;
			c++;
			// feedMass holds the inflow for the difference, and the displayed cell uses a second
			// call to the same calculation.
			feedMass = this.MassToUnit();
			shv.Cells[r, c].Value = this.MassToUnit();
			shv.Cells[r, c].CellType = cellType;
			c++;
			outMass = this.MassFromUnit();
			shv.Cells[r, c].Value = outMass;
			shv.Cells[r, c].CellType = cellType;
			c++;
			shv.Cells[r, c].Value = outMass - feedMass;
			shv.Cells[r, c].CellType = cellType;
			c++;
			shv.Cells[r, c].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
			return r;


		}

		/// <summary>
		/// Both mass helpers create a fresh MassAndEnergyFlowsProcessUnit and pass this element so
		/// its connected streams can be totalled.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();

			return (mef.MassToUnit((Custom2DElement)this));

		}
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();

			return (mef.MassFromUnit(this));
		}

		/// <summary>
		/// Formats the volume with the "{0:f2}" pattern and appends the stream volume unit. For
		/// example, 3.14159 becomes "3.14, " followed by the unit.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit vtu = new MassAndEnergyFlowsProcessUnit();
			int numberOfDecimalPlaces = 2;
			string mForm = "{0:f" + numberOfDecimalPlaces.ToString() + "}";
			double volume = vtu.VolumeToUnit(this);
			string vUnit = vtu.ProcessStreamVolumeUnits();
			return (string)(string.Format(mForm, volume) + ", " + vUnit);
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit vtu = new MassAndEnergyFlowsProcessUnit();
			int numberOfDecimalPlaces = 2;
			string mForm = "{0:f" + numberOfDecimalPlaces.ToString() + "}";
			double volume = vtu.VolumeDesignToUnit(this);
			string vUnit = vtu.ProcessStreamVolumeUnits();
			return (string)(string.Format(mForm, volume) + ", " + vUnit);
		}

		#endregion

		#region "Process Design Criteria"

		/// <summary>
		/// Writes the design-criteria block starting two rows below row and returns the row after
		/// the reactions. Labels go in column 1, values in column 3 and units in column 4.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{

			int r = 0;
			r = row;
			// Example: row 10 gives the "Equipment" heading in 12, type in 13 and count in 14.
			// "Operating Conditions" is in 16, temperature in 17 and pressure in 18. "Mass
			// Balance" is in 20, with suspended solids, cake moisture and washing efficiency in 21
			// to 23, then wash water in 24 if it is non-zero.
			r++;
			r++;
			pdc.Cells[r, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Equipment";
			r++;
			pdc.Cells[r, 1].Text = "Type";
			if (this.equipmentType == "")
				this.equipmentType = this.processType;
			pdc.Cells[r, 3].Text = this.equipmentType;
			r++;
			pdc.Cells[r, 1].Text = "Number of units";
			pdc.Cells[r, 3].Text = this.numberOf.ToString();
			r++;
			r++;
			pdc.Cells[r, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Operating Conditions";
			r++;
			pdc.Cells[r, 1].Text = "Temperature";
			pdc.Cells[r, 3].Text = this.Temperature.Temperature;
			pdc.Cells[r, 4].Text = this.Temperature.Unit;
			r++;
			pdc.Cells[r, 1].Text = "Pressure";
			pdc.Cells[r, 3].Text = this.Pressure.Pressure;
			pdc.Cells[r, 4].Text = this.Pressure.Unit;
			r++;
			r++;
			pdc.Cells[r, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Mass Balance";
			r++;
			pdc.Cells[r, 1].Text = "Suspended Solids in Filtrate";
			pdc.Cells[r, 3].Text = this.suspendedSolids.ToString();
			pdc.Cells[r, 4].Text = "ppm";
			r++;
			pdc.Cells[r, 1].Text = "Cake Moisture";
			pdc.Cells[r, 3].Text = this.solidsMoisture.Percentage;
			pdc.Cells[r, 4].Text = this.solidsMoisture.Unit;
			r++;
			pdc.Cells[r, 1].Text = "Washing Efficiency";
			pdc.Cells[r, 3].Text = this.washingEfficiency.Percentage;
			pdc.Cells[r, 4].Text = this.washingEfficiency.Unit;
			// A zero ratio drops the whole row, so the block is one row shorter.
			if (this.washWaterRatio != 0)
			{
				r++;
				pdc.Cells[r, 1].Text = "Wash Water Ratio";
				pdc.Cells[r, 3].Text = this.washWaterRatio.ToString();
				pdc.Cells[r, 4].Text = "fraction";		
			}
			r++;
			// Columns 3 and 4 are centred from the starting row through the blank row after the
			// last value, including the heading rows.
			for (int rr = row; rr <= r; rr++)
			{
				pdc.Cells[rr, 3].HorizontalAlignment = CellHorizontalAlignment.Center;
				pdc.Cells[rr, 4].HorizontalAlignment = CellHorizontalAlignment.Center;
			}
			ArrayList reactionsList = new ArrayList();
			foreach (Reaction reactions in this.reactionExtList.ReactionList)
			{
				reactionsList.Add(reactions);
			}

			// The reaction writer takes the current row and returns where it stopped. One blank
			// row is added before returning to the caller.
			r = this.reactionExtList.WriteReactionsPDC(r, pdc, this.reactionExtList.ReactionList);
			r++;

			return r;

		}
		#endregion
		#endregion			// Calculation Methods

		#region "Rendering"

		/// <summary>
		/// Draws either a block with the element's text or the centrifuge symbol. Every part of the
		/// symbol is placed as a fraction of the bounding rectangle, so it scales with the element.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			// Block mode fills and outlines the bounding rectangle, then draws Text in a rectangle
			// of the element's size centred on the transformed centre. The graphics state is saved
			// and restored around it.
			if (drawAsBlock)
			{
				//start filled rectangle
				Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
				IRenderGraphics graphics = engine.Graphics;
				// The rotation angle is zero, so the enqueued rotation leaves the text unrotated.
				Angle angle = new Angle(0);
				IRenderGraphicsState graphState = graphics.SaveState();

				// Rotation of text logic

				TransformOperationQueue queue = new TransformOperationQueue();

				Point2D centre = new Point2D();
				ParagraphText workingText = new ParagraphText(this.Text, Rectangle2D.Empty);
				if (workingText != null)
				{
					Size2D sizeOfString = Rendering.MeasureString(engine, workingText.Text);
					Rectangle2D tempRect = new Rectangle2D(
						(this.BoundingRectangle.Center.X - (sizeOfString.Width / 2)), (this.BoundingRectangle.Center.Y - (sizeOfString.Height / 2)),
						sizeOfString.Width, sizeOfString.Height);
					workingText.BoundingRectangle = this.BoundingRectangle;
					centre = workingText.BoundingRectangle.Center;
					queue.Enqueue(new TransformRotate(angle, centre));
					graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
					Point2D temp = new Point2D();

					temp.X = workingText.BoundingRectangle.Center.X;
					temp.Y = workingText.BoundingRectangle.Center.Y;
					temp = this.GetTransformedPoint(temp);
					tempRect = new Rectangle2D(
						(temp.X - (this.BoundingRectangle.Width / 2)), (temp.Y - (this.BoundingRectangle.Height / 2)),
						this.BoundingRectangle.Width, this.BoundingRectangle.Height);
					workingText.BoundingRectangle = tempRect;
					CoordinateConverter.WorldToPage(this, workingText).RenderFill(graphics);
				}
				graphics.RestoreState(graphState);
				
				return;
			}

			// Creation of points and lines
			Point2D pt1, pt2, pt3, pt4;
			// The four corners are top-left, top-right, bottom-right and bottom-left. The shapes
			// below mostly measure from pt1, the top-left corner, and from pt4, the bottom-left.
			pt1.Y = base.BoundingRectangle.Top;
			pt1.X = base.BoundingRectangle.Left;

			pt2.Y = base.BoundingRectangle.Top;
			pt2.X = base.BoundingRectangle.Right;

			pt3.Y = base.BoundingRectangle.Bottom;
			pt3.X = base.BoundingRectangle.Right;

			pt4.Y = base.BoundingRectangle.Bottom;
			pt4.X = base.BoundingRectangle.Left;

			// Example used below: with a top of 0 and a height of 10, the centre line is at 5. The
			// first funnel line then runs at the left edge from y 8 down to y 2, and the inner
			// lines sit at y 3 and 7.
			MeasurementUnit uWidth;
			uWidth = base.BoundingRectangle.Width;
			MeasurementUnit uHeight;
			uHeight = base.BoundingRectangle.Height;

			Point2D uPoint1, uPoint2;
			//right funnel - top line
			uPoint1.X = pt1.X;
			uPoint1.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.3);
			uPoint2.X = pt1.X;
			uPoint2.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.3);
			Line uLine1 = new Line(uPoint1, uPoint2);

			//funnel - middle line
			uPoint1.X = pt1.X;
			uPoint1.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.2);
			uPoint2.X = pt1.X + (uWidth * 0.1);
			uPoint2.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.2);
			Line uLine2 = new Line(uPoint1, uPoint2);

			//funnel - bottom line
			uPoint1.X = pt1.X + (uWidth * 0.1);
			uPoint1.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.2);
			uPoint2.X = pt1.X + (uWidth * 0.1);
			uPoint2.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.2);
			Line uLine3 = new Line(uPoint1, uPoint2);

			//funnel
			uPoint1.X = pt1.X + (uWidth * 0.1);
			uPoint1.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.2);
			uPoint2.X = pt1.X;
			uPoint2.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.2);
			Line uLine4 = new Line(uPoint1, uPoint2);

			//funnel spline 
			Polyspline funnel = new Polyspline();
			funnel.AddToTail(uLine1);
			funnel.AddToTail(uLine2);
			funnel.AddToTail(uLine3);
			funnel.AddToTail(uLine4);

			// The four lines form the small inlet shape on the left edge. It is filled and
			// outlined before the rectangles, so later shapes draw over it.
			Rendering.FillGeometryPrimitive(engine, funnel);
			Rendering.DrawGeometryPrimitive(engine, funnel);

			//funnel rectangle
			Rectangle2D subRectangle1 = new Rectangle2D((pt1.X + (uWidth * 0.1)), (pt1.Y + (0.05 * uHeight)), (uWidth * 0.65), (uHeight * 0.9));
			// The main body rectangle runs from 10% to 75% of the width and covers the middle 90%
			// of the height. The narrow strip at 75% to 80% follows it.
			Rendering.FillGeometryPrimitive(engine, subRectangle1);
			Rendering.DrawGeometryPrimitive(engine, subRectangle1);

			////funnel rectangle
			Rectangle2D subRectangle2 = new Rectangle2D((pt1.X + (uWidth * 0.75)), pt1.Y, (uWidth * 0.05), uHeight);
			Rendering.FillGeometryPrimitive(engine, subRectangle2);
			Rendering.DrawGeometryPrimitive(engine, subRectangle2);

			// funnel into rectangle, lines
			using (Style style = new Style())
			{
				// A fresh 0.5-thousandths style is applied before the inner lines, so they keep a
				// thin outline whatever the element style is.
				MeasurementUnit a = new MeasurementUnit(0.5, MeasurementUnitType.Thousands);
				style.OutlineProperties.Weight = new LineWeight(a);
				engine.Graphics.SetStyle(style);

				// The bowl outline starts at 10% of the width and 20% of the height. It tapers to
				// a neck at 75% to 85% of the width within 5% of the centre line, and closes back
				// at 10% of the width.
				uPoint1.X = pt1.X + (uWidth * 0.1);
				uPoint1.Y = pt1.Y + (uHeight * 0.2);
				uPoint2.X = pt1.X + (uWidth * 0.4);
				uPoint2.Y = pt1.Y + (uHeight * 0.2);
				Line uLine17 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.4);
				uPoint1.Y = pt1.Y + (uHeight * 0.2);
				uPoint2.X = pt1.X + (uWidth * 0.75);
				uPoint2.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.05);
				Line uLine18 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.75);
				uPoint1.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.05);
				uPoint2.X = pt1.X + (uWidth * 0.85);
				uPoint2.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.05);
				Line uLine5 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.85);
				uPoint1.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.05);

				uPoint2.X = pt1.X + (uWidth * 0.85);
				uPoint2.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.05);
				Line uLine6 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.85);
				uPoint1.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.05);

				uPoint2.X = pt1.X + (uWidth * 0.75);
				uPoint2.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.05);
				Line uLine7 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.75);
				uPoint1.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.05);

				uPoint2.X = pt4.X + (uWidth * 0.4);
				uPoint2.Y = pt4.Y - (uHeight * 0.2);
				Line uLine8 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.4);
				uPoint1.Y = pt4.Y - (uHeight * 0.2);

				uPoint2.X = pt1.X + (uWidth * 0.2);
				uPoint2.Y = pt4.Y - (uHeight * 0.2);
				Line uLine9 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.1);
				uPoint1.Y = pt4.Y - (uHeight * 0.2);

				uPoint2.X = pt1.X + (uWidth * 0.1);
				uPoint2.Y = pt1.Y + (uHeight * 0.2);
				Line uLine10 = new Line(uPoint1, uPoint2);

				// The figure is closed before filling, so the last segment joins the end at the
				// bottom-left back to the start.
				Polyspline funnel2 = new Polyspline();
				funnel2.AddToTail(uLine17);
				funnel2.AddToTail(uLine18);
				funnel2.AddToTail(uLine5);
				funnel2.AddToTail(uLine6);
				funnel2.AddToTail(uLine7);
				funnel2.AddToTail(uLine8);
				funnel2.AddToTail(uLine9);
				funnel2.AddToTail(uLine10);
				funnel2.CloseFigure(engine);

				Rendering.FillGeometryPrimitive(engine, funnel2);
				Rendering.DrawGeometryPrimitive(engine, funnel2);

				// Two open two-segment paths draw the inner taper at 15% of the height from the
				// top and bottom. They mirror the bowl outline at 50% to 75% of the width.
				uPoint1.X = pt1.X + (uWidth * 0.5);
				uPoint1.Y = pt1.Y + (uHeight * 0.15);
				uPoint2.X = pt1.X + (uWidth * 0.6);
				uPoint2.Y = pt1.Y + (uHeight * 0.15);
				Line uLine19 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.6);
				uPoint1.Y = pt1.Y + (uHeight * 0.15);
				uPoint2.X = pt1.X + (uWidth * 0.75);
				uPoint2.Y = pt1.Y + (uHeight / 2) - (uHeight * 0.05); ;
				Line uLine20 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.75);
				uPoint1.Y = pt1.Y + (uHeight / 2) + (uHeight * 0.05); ;

				uPoint2.X = pt4.X + (uWidth * 0.6);
				uPoint2.Y = pt4.Y - (uHeight * 0.15);
				Line uLine11 = new Line(uPoint1, uPoint2);

				uPoint1.X = pt1.X + (uWidth * 0.6);
				uPoint1.Y = pt4.Y - (uHeight * 0.15);

				uPoint2.X = pt1.X + (uWidth * 0.5);
				uPoint2.Y = pt4.Y - (uHeight * 0.15);
				Line uLine12 = new Line(uPoint1, uPoint2);

				Polyspline funnel3 = new Polyspline();
				funnel3.AddToTail(uLine19);
				funnel3.AddToTail(uLine20);

				Rendering.FillGeometryPrimitive(engine, funnel3);
				Rendering.DrawGeometryPrimitive(engine, funnel3);

				Polyspline funnel4 = new Polyspline();
				funnel4.AddToTail(uLine11);
				funnel4.AddToTail(uLine12);

				Rendering.FillGeometryPrimitive(engine, funnel4);
				Rendering.DrawGeometryPrimitive(engine, funnel4);

				//tagpoint rectangle
				MeasurementUnit scale = base.BoundingRectangle.Height / 30;
				// The tag shape is scaled by height/30. Example: a height of 30 gives a scale of
				// 1, and the shape spans from the right edge to 9 units left, between 15% above
				// and below the centre line.
				MeasurementUnit tagpointright = pt2.X;
				MeasurementUnit tagpointmid = pt1.Y + (uHeight / 2) - (uHeight * 0.15);
				MeasurementUnit tagpointbot = pt1.Y + (uHeight / 2) + (uHeight * 0.15);

				//funnel-tag point
				uPoint1.X = tagpointright;
				uPoint1.Y = tagpointmid;
				uPoint2.X = tagpointright;
				uPoint2.Y = tagpointbot;
				Line uLine14 = new Line(uPoint1, uPoint2);

				uPoint1.X = tagpointright;
				uPoint1.Y = tagpointbot;
				uPoint2.X = tagpointright - (7 * scale);
				uPoint2.Y = tagpointbot;
				Line uLine15 = new Line(uPoint1, uPoint2);

				uPoint1.X = tagpointright - (7 * scale);
				uPoint1.Y = tagpointbot;
				uPoint2.X = tagpointright - (9 * scale);
				uPoint2.Y = tagpointbot - (2 * scale);
				Line uLine16 = new Line(uPoint1, uPoint2);

				uPoint1.X = tagpointright - (9 * scale);
				uPoint1.Y = tagpointbot - (2 * scale);
				uPoint2.X = tagpointright - (9 * scale);
				uPoint2.Y = tagpointmid + (2 * scale);
				Line uLine22a = new Line(uPoint1, uPoint2);

				uPoint1.X = tagpointright - (9 * scale);
				uPoint1.Y = tagpointmid + (2 * scale);
				uPoint2.X = tagpointright - (7 * scale);
				uPoint2.Y = tagpointmid;
				Line uLine23a = new Line(uPoint1, uPoint2);

				uPoint1.X = tagpointright - (7 * scale);
				uPoint1.Y = tagpointmid;
				uPoint2.X = tagpointright;
				uPoint2.Y = tagpointmid;
				Line uLine24a = new Line(uPoint1, uPoint2);

				// Six segments trace the outline of the tag shape. It is closed before filling,
				// like the bowl outline.
				Polyspline tagpoint = new Polyspline();

				tagpoint.AddToTail(uLine14);
				tagpoint.AddToTail(uLine15);
				tagpoint.AddToTail(uLine16);
				tagpoint.AddToTail(uLine22a);
				tagpoint.AddToTail(uLine23a);
				tagpoint.AddToTail(uLine24a);
				tagpoint.CloseFigure(engine);

				Rendering.FillGeometryPrimitive(engine, tagpoint);
				Rendering.DrawGeometryPrimitive(engine, tagpoint);

				//tagpolint in
				uPoint1.X = tagpointright - (scale * 1.5);
				uPoint1.Y = tagpointmid;
				uPoint2.X = tagpointright - (scale * 1.5);
				uPoint2.Y = tagpointbot;
				// Two vertical lines inside the tag shape sit at 1.5 and 7 scales left of the
				// right edge, drawn without filling.
				Rendering.DrawLine(engine, uPoint1, uPoint2);

				//tagpoint out
				uPoint1.X = tagpointright - (7 * scale);
				uPoint1.Y = tagpointmid;
				uPoint2.X = tagpointright - (7 * scale);
				uPoint2.Y = tagpointbot;
				Rendering.DrawLine(engine, uPoint1, uPoint2);
			}
			// This strip, at 10% to 15% of the width across the full height, is drawn last in
			// symbol mode, so it sits over the body and inlet shapes.
			using (Style style = new Style())
			{
				MeasurementUnit a = new MeasurementUnit(0.5, MeasurementUnitType.Thousands);
				style.OutlineProperties.Weight = new LineWeight(a);
				engine.Graphics.SetStyle(style);

				//top funnel rectangle
				Rectangle2D subRectangle3 = new Rectangle2D((pt1.X + (uWidth * 0.1)), (pt1.Y), (uWidth * 0.05), (uHeight));
				Rendering.FillGeometryPrimitive(engine, subRectangle3);
				Rendering.DrawGeometryPrimitive(engine, subRectangle3);
			}
		}
		/// <summary>
		/// The tag is drawn only when the equipment tag is neither empty nor a single space. Other
		/// whitespace still draws.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{

			if (equipmentTag != "" && equipmentTag != " ")
				this.RotateTag(engine);

		}

		/// <summary>
		/// Draws the equipment tag centred on the tag control point in the element's font, inside a
		/// thin outline box. The graphics state is saved before and restored after.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (Style style = new Style())
			{
		
				style.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;

                // The new Font copies the name, size and style of the element's text font and is
                // disposed after drawing.
                using (Font f = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = f;
                    engine.Graphics.SetStyle(style);

                    IRenderGraphics graphics = engine.Graphics;

                    // Rotation of text logic
                    ParagraphText workingText = new ParagraphText("", Rectangle2D.Empty);
                    workingText.Text = this.equipmentTag;
                    Size2D sizeOfString = Rendering.MeasureString(engine, this.equipmentTag);
                    // The text box is the measured string size centred on the tag location.
                    // Example: a 2 by 0.4 string at (5, 6) gives a box from (4, 5.8).
                    workingText.BoundingRectangle = new Rectangle2D(
                        (this.EquipmentTagControlPoint.X - (sizeOfString.Width / 2)), (this.EquipmentTagControlPoint.Y - (sizeOfString.Height / 2)),
                        sizeOfString.Width, sizeOfString.Height);
                    Angle angle = new Angle(0);
                    IRenderGraphicsState graphState = graphics.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    // Get text-rotation point in screen space (used for rotation)
                    Point2D centre = new Point2D();
                    // The rotation centre is the box centre in page space. The rotation angle is
                    // zero, so the text is drawn upright.
                    if (workingText != null)
                        centre = CoordinateConverter.WorldToPage(this, workingText.BoundingRectangle.Center);

                    if (workingText == null)
                        return;

                    // Apply rotation
                    queue.Enqueue(new TransformRotate(angle, centre));
                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Thousands));
                    CoordinateConverter.WorldToPage(this, workingText).RenderFill(graphics);
                    // The outline is drawn around the same box as the text, with the
                    // 0.5-thousandths weight set just above.
                    CoordinateConverter.WorldToPage(this, workingText.BoundingRectangle).RenderOutline(graphics);
                    graphics.RestoreState(graphState);
                    return;
                }
            }
		}

		#endregion			// Rendering

		#region "Connection Point Events"

		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}

		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			// Default logic
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
			if ((plugPoint != null) && (connectionPoint.Type == ConnectionPointType.Output) &&
					((connectionPoint.Name == "Solids Out")) && (plugPoint.Owner is ProcessStream))
			{
				int streamID = ((ProcessStream)plugPoint.Owner).ProcessStreamID;
				this.streamOut = streamID;

			}

		}

		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint,
	PlugPoint plugPoint)
		{
			// Default logic
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			if ((plugPoint != null) && (connectionPoint.Type == ConnectionPointType.Output) &&
					(connectionPoint.Name == "Solids"))
			{
				this.streamOut = -1;
			}
		}
		#endregion

		#region "Cloning"

		/// <summary>
		/// The copy gets this element's tag location and offset. Point2D is a value type, so the
		/// copy holds its own values rather than sharing them.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Default logic
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Store references
			if (!(shallowCopy is CentrifugeTricanter))
				return;

			((CentrifugeTricanter)shallowCopy).pTagControlPointLocation = this.pTagControlPointLocation;
			((CentrifugeTricanter)shallowCopy).pTagControlPointOffset = this.pTagControlPointOffset;
		}

		#endregion			// Cloning

		#region "CommandSet Permissions"

		/// <summary>
		/// Always false, so the text-editing command is not allowed for this element. Text is
		/// changed through the Text property.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}


		#endregion
	}
}
