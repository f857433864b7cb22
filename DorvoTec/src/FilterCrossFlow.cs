/*
 * Represents a cross-flow filter as a process unit on a flowsheet diagram. It holds the filter's
 * design inputs (cake moisture, wash water ratio, washing efficiency, suspended solids, area,
 * operating conditions, energy balance and reactions) and saves and restores them through a
 * versioned archive. It draws either a vessel symbol with filter bands or a plain block with
 * centred text. When it is added to a diagram that leaves it without connection points, it creates
 * its ports and places a movable yellow tag control point at a stored offset from the
 * bounding-rectangle centre; size, position and drag callbacks keep that offset and the tag
 * location in step. It also writes its parameters as XML and fills spreadsheet rows for equipment
 * lists and process design criteria, using mass and volume flows from a per-call flow calculator.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using Font = System.Drawing.Font;
using Rectangle = IxdaLio.CycadDOM.Geometry2D.Rectangle2D;
using Size = IxdaLio.CycadDOM.Geometry2D.Size2D;

namespace DorvoTec
{
	/// <summary>
	/// The attributes register the class as a custom element type with a type converter and mark it
	/// as a process unit element for the host framework.
	/// </summary>
	[CustomElementType("FilterCrossFlow", "Alex", "Old Library")]
	[Description("FilterCrossFlow")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	[CycadElement("ProcessUnit")]
	public class FilterCrossFlow : Custom2DElement, IProcessUnit, IProcessUnitResults, IDesignPointContainer
	{
		/// <summary>
		/// Whether the unit is calculated. It starts true, is serialized second to last, and is
		/// read back only when the archive version test for it passes.
		/// </summary>
		bool active = true;
		/// <summary>
		/// The reaction list is serialized last. After a load it can be null if the archived object
		/// is not a ReactionExtList, because the read uses `as`.
		/// </summary>
		ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// This constant label is all the Reactions property returns; it only gives the property
		/// grid something to show next to the reaction editor.
		/// </summary>
		string reactions = "Reactions";
		private eDesignMode designMode = eDesignMode.Design;
		private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
		private double washWaterRatio;
		private ValueAndPercentage washingEfficiency = new ValueAndPercentage();
		private double suspendedSolids;
		/// <summary>
		/// Holds the ProcessStreamID of a stream plugged into a matching output. It is set in
		/// OnConnectedToPlugPoint, set to -1 in OnDisconnectedFromPlugPoint, and serialized third.
		/// </summary>
		private int streamOut;
		/// <summary>
		/// The five named ports are added to ConnectionPoints only by OnAddToDiagram, and only when
		/// that collection is empty. Their position types place them left, top, right, bottom and
		/// middle.
		/// </summary>
		internal ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Feed");
		internal ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Wash Water");
		internal ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Filtrate");
		internal ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Cake");
		internal ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Middle, "Wash");
		/// <summary>
		/// The same DesignPoint instance goes into both designPoints (in the constructors) and
		/// ConnectionPoints (in OnAddToDiagram).
		/// </summary>
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.StreamPin, "Design Point");
		/// <summary>
		/// Starts at -1 and is written first after the version, so every archive carries it
		/// whatever its version.
		/// </summary>
		int processUnitID = -1;
		string equipmentTag = "";
		string equipmentDescription = "";
		string equipmentType = "";
		/// <summary>
		/// Exposed through ComponentsList. It is neither serialized nor set in CloneInternals.
		/// </summary>
		ArrayList componentsList = new ArrayList();
		/// <summary>
		/// Backing value for ProcessType. EquipmentList and ProcessDesignCriteria read this field
		/// directly as the fallback equipment type, so it holds a name only after the ProcessType
		/// getter or setter has run.
		/// </summary>
		string processType = "";
		private AreaAndUnit area = new AreaAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		/// <summary>
		/// Heat loss as an EnergyLoss object. This is the form that is serialized, cloned and
		/// exported to XML.
		/// </summary>
		private EnergyLoss heatloss = new EnergyLoss();
		/// <summary>
		/// The absolute world position of the equipment tag. The initial 0.5 m, 0.5 m value is
		/// replaced by OnAddToDiagram and by OnSizePositionChanged, both as bounding-rectangle
		/// centre plus pTagControlPointOffset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
		/// <summary>
		/// Created once, the first time BuildControlPoints runs, and then reused on every rebuild.
		/// </summary>
		ControlPoint pTagControlPoint;
		/// <summary>
		/// The tag position measured from the bounding-rectangle centre. It is not serialized; the
		/// archive read rebuilds it from the stored location, and MoveElementPointCallback updates
		/// it on drag.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// The count of identical units this symbol stands for. It is shown in the process design
		/// criteria and serialized.
		/// </summary>
		private int numberOf = 1;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		/// <summary>
		/// Chooses the end style DrawShape uses. It starts Flat and is not serialized or exposed as
		/// a property here.
		/// </summary>
		private eEnds ends = eEnds.Flat;
		/// <summary>
		/// When true, DrawShape draws a filled rectangle with Text centred in it instead of the
		/// filter symbol.
		/// </summary>
		private bool drawAsBlock = false;
		/// <summary>
		/// A collection of design points owned by this element, separate from ConnectionPoints.
		/// Both constructors rebuild it because it is not serialized.
		/// </summary>
		private ConnectionPointCollection designPoints;
		/// <summary>
		/// A new element gets a 0.5 mm outline and a single design point. The archive constructor
		/// below gives a loaded element the design point too.
		/// </summary>
		public FilterCrossFlow()
		{
			// New elements get a 0.5 mm outline; DrawShape uses the same weight for the internal
			// band lines.
			MeasurementUnit weightUnit = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
			this.Style.OutlineProperties.Weight = new LineWeight(weightUnit);
			this.designPoints = new ConnectionPointCollection(this);
			// The collection was just created, so this guard only stops the design point going in
			// twice if the collection already holds entries.
			if (this.DesignPoints.Count == 0)
			{
				this.designPoints.Add(designpt);
			}
		}
		[Description("Constructor.")]
		protected FilterCrossFlow(StructuredDeserializationArchive archive) :
			 base(archive)
		{
			// The design point is added here too, because designPoints is not part of the archive.
			this.designPoints = new ConnectionPointCollection(this);
			this.designPoints.Add(designpt);
		}
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The fields follow the version in a fixed order. DeserializeObjectInfo must read them
			// in the same order, so any new field belongs at the end and needs a version-gated
			// read.
			archive.WriteVersion(2, 0, 0, 9);
			archive.Write(processUnitID);
			archive.WriteObject(cakeMoisture);
			archive.Write(streamOut);
			archive.Write(washWaterRatio);
			archive.WriteObject(washingEfficiency);
			archive.Write(suspendedSolids);
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.WriteObject(area);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			// Enum values are stored as short; the reader casts them back through short to the
			// enum type.
			archive.Write((short)energyBalance);
			archive.WriteObject(heatTransferDuty);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.WriteObject(heatloss);
			archive.Write((short)designMode);
			archive.Write(numberOf);
			archive.Write((short)materialsOfConstruction);
			archive.Write(drawAsBlock);
			archive.Write(equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
		}
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			int version = archive.ReadVersion(2, 0, 0, 9);
			processUnitID = archive.ReadInt32();
			// The `as` casts leave the field null when the archived object has a different type,
			// and later property reads then return null.
			cakeMoisture = archive.ReadObject() as ValueAndPercentage;
			streamOut = archive.ReadInt32();
			washWaterRatio = archive.ReadDouble();
			washingEfficiency = archive.ReadObject() as ValueAndPercentage;
			suspendedSolids = archive.ReadDouble();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				area = archive.ReadObject() as AreaAndUnit;
				temperature = archive.ReadObject() as TemperatureAndUnit;
				pressure = archive.ReadObject() as PressureAndUnit;
				energyBalance = (eEnergyBalance)(short)archive.ReadInt32();
				heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				equipmentTag = archive.ReadString();
				equipmentDescription = archive.ReadString();
			}
			if (version == DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
			}
			// This has the same threshold as the block above but is kept separate so the read
			// order matches the write order: heatloss first, then designMode.
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				designMode = (eDesignMode)(short)archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				materialsOfConstruction = (eVesselMaterialsOfConstruction)(short)archive.ReadInt32();
			}

			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				drawAsBlock = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				// active is read before the reaction list, matching the order SerializeObjectInfo
				// writes them in.
				active = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
		}
		#region Composition and to the outside
		#region Appearance
		/// <summary>
		/// Re-declares the base Text so it shows in the property grid under Appearance. DrawShape
		/// draws this text only when DrawAsBlock is set.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// The changing and changed events are raised only when the value differs. The
				// assignment and Invalidate sit between them so listeners see the old and then the
				// new state and the element is redrawn.
				if (base.Text != value)
				{
					this.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);
				}
			}
		}
		/// <summary>
		/// Serialized. Toggling it switches DrawShape between the vessel symbol and the labelled
		/// block, and Invalidate forces that redraw.
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get
			{
				return drawAsBlock;
			}
			set
			{
				if (drawAsBlock != value)
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");
					drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}
		/// <summary>
		/// Wraps the base Visible so the change events fire and the element is redrawn when
		/// visibility actually changes.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[MergableProperty(false)]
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
					this.RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}
		/// <summary>
		/// Replacing the style raises events flagged true and redraws. CloneInternals gives a copy
		/// its own Style through Clone().
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new Style Style
		{
			get
			{ return base.Style; }
			set
			{
				if (this.Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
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
		/// <summary>
		/// OnSizePositionChanged may override a size set here: a size still in pixels is replaced
		/// by 0.5 × 1.5 inches.
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new Size Size
		{
			get
			{ return base.Size; }
			set
			{
				if (base.Size != value)
				{
					this.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}
		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		public new float Opacity
		{
			get
			{ return base.Opacity; }
			set
			{
				if (base.Opacity != value)
				{
					this.RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}
		/// <summary>
		/// The events for this property are raised under the name "Pinpoint".
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get { return base.PinPoint; }
			set
			{
				if (base.PinPoint != value)
				{
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		#endregion
		/// <summary>
		/// Not browsable. The setter swaps the list reference without raising events.
		/// </summary>
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get { return componentsList; }
			set { componentsList = value; }
		}
		[Browsable(false)]
		public override string FriendlyTypeName
		{ get { return "FilterCrossFlow"; } }
		[Browsable(false)]
		public override string Description
		{ get { return "FilterCrossFlow"; } }
		/// <summary>
		/// Serialized. Changes raise events but do not invalidate, since nothing drawn here depends
		/// on it.
		/// </summary>
		[Category("Calculation")]
		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		public bool Active
		{
			get
			{ return active; }
			set
			{
				if (active != value)
				{
					this.RaisePropertyChangingEvent("Active");
					active = value;
					this.RaisePropertyChangedEvent("Active");
				}
			}
		}

		#region Reaction List
		/// <summary>
		/// The editor attribute attaches the reaction editor in the property grid. The getter
		/// returns only the constant label, and the edited reactions live in ReactionList.
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get { return reactions; }
		}

		/// <summary>
		/// Both branches return the field, so this getter yields null exactly when reactionExtList
		/// is null.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (reactionExtList != null)
				{
					return reactionExtList;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}
		#endregion
		#region Filter Properties
		//Process Unit Properties
		[Category("Process Unit")]
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
		[CycadElement]
		public int ProcessUnitID
		{
			get { return this.processUnitID; }
			set
			{
				if (this.processUnitID != value)
				{
					this.processUnitID = value;
				}
			}
		}

		/// <summary>
		/// Setting this replaces only the field. Any earlier instance already added to designPoints
		/// or ConnectionPoints stays there.
		/// </summary>
		public DesignPoint DesignPoint
		{
			get { return designpt; }
			set { designpt = value; }
		}
		/// <summary>
		/// Serialized and exported to XML as "Design Mode". Changes raise no events.
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get { return designMode; }
			set { if (designMode != value) { designMode = value; } }
		}
		/// <summary>
		/// Serialized, cloned and written to XML through EnergyLoss.XmlHeatLoss.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		[Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
		public EnergyLoss HeatLoss
		{
			get { return heatloss; }
			set
			{
				if (this.heatloss != value)
				{
					this.RaisePropertyChangingEvent("HeatLoss");
					this.heatloss = value;
					this.RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		//Vessel Properties
		[Category("Vessel")]
		[Description("Filter Area")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public AreaAndUnit Area
		{
			get
			{ return this.area; }
			set
			{
				if (this.area != value)
				{
					this.RaisePropertyChangingEvent("Area", true);
					this.area = value;
					this.RaisePropertyChangedEvent("Area", true);
				}
			}
		}
		/// <summary>
		/// Written to the equipment list through ToString() and serialized as a short.
		/// </summary>
		[Category("Vessel")]
		[Description("Vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return materialsOfConstruction; }
			set
			{
				if (materialsOfConstruction != value)
				{
					this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}
		/// <summary>
		/// Temperature is written as value and unit to the XML, the equipment list and the process
		/// design criteria.
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Filter Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get { return temperature; }
			set
			{
				if (this.temperature != value)
				{
					this.RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("Filter Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get { return pressure; }
			set
			{
				if (this.pressure != value)
				{
					this.RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		/// <summary>
		/// Exported by name in the XML energy balance list and serialized as a short.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get { return this.energyBalance; }
			set
			{
				if (this.energyBalance != value)
				{
					this.RaisePropertyChangingEvent("EnergyBalance");
					this.energyBalance = value;
					this.RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}

		/// <summary>
		/// The duty's rate and unit appear in the last equipment-list column and in the XML energy
		/// balance list.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get { return this.heatTransferDuty; }
			set
			{
				if (this.heatTransferDuty != value)
				{
					this.RaisePropertyChangingEvent("HeatTransferDuty");
					this.heatTransferDuty = value;
					this.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		//Calculation Properties
		[CycadElement]
		[Category("Calculation")]
		[Description("The percentage of moisture in the filter cake stream.")]
		public ValueAndPercentage CakeMoisture
		{
			get { return cakeMoisture; }
			set
			{
				if (this.cakeMoisture != value)
				{
					this.RaisePropertyChangingEvent("Solids");
					this.cakeMoisture = value;
					this.RaisePropertyChangedEvent("Solids");
				}
			}
		}

		/// <summary>
		/// The ratio is shown in the design criteria only when it is non-zero, labelled "fraction".
		/// Its events use the name "Wash water".
		/// </summary>
		[CycadElement]
		[Category("Calculation")]
		[Description("The ratio of wash water to the feed solids.")]
		public double WashWaterRatio
		{
			get { return washWaterRatio; }
			set
			{
				if (washWaterRatio != value)
				{
					this.RaisePropertyChangingEvent("Wash water");
					this.washWaterRatio = value;
					this.RaisePropertyChangedEvent("Wash water");
				}
			}
		}

		/// <summary>
		/// The percentage goes to XML and the design criteria. Its events use the name "Washing
		/// Efficiency".
		/// </summary>
		[CycadElement]
		[Category("Calculation")]
		[Description("The efficiency of the washing.")]
		public ValueAndPercentage WashingEfficiency
		{
			get { return washingEfficiency; }
			set
			{
				if (this.washingEfficiency != value)
				{
					this.RaisePropertyChangingEvent("Washing Efficiency");
					this.washingEfficiency = value;
					this.RaisePropertyChangedEvent("Washing Efficiency");
				}
			}
		}

		/// <summary>
		/// Shown in the design criteria with the unit "ppm" and exported to XML as plain text.
		/// </summary>
		[CycadElement]
		[Category("Calculation")]
		[Description("The suspended solids in the filtrate in parts per million.")]
		public double SuspendedSolids
		{
			get { return suspendedSolids; }
			set
			{
				if (suspendedSolids != value)
				{
					this.RaisePropertyChangingEvent("Suspended Solids");
					this.suspendedSolids = value;
					this.RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}

		//Creation of Connection Points
		[Category("Process Unit")]
		[Description("Sets the values for the Connection Points.")]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			// Holds the ports OnAddToDiagram adds when the collection is empty: feed, filtrate,
			// cake, design point, wash water and wash, in that order.
			get { return base.ConnectionPoints; }
		}

		/// <summary>
		/// DrawText draws the tag at EquipmentTagControlPoint unless it is "" or a single space. A
		/// change only redraws; it raises no property events.
		/// </summary>
		[Category("Process Unit")]
		[Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get { return equipmentTag; }
			set
			{
				if (equipmentTag != value)
				{
					equipmentTag = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// A separate collection from ConnectionPoints. Assigning it raises no events.
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get { return this.designPoints; }
			set
			{
				if (this.designPoints != value)
				{
					this.designPoints = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentDescription
		{
			get { return equipmentDescription; }
			set
			{
				if (equipmentDescription != value)
				{
					equipmentDescription = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// When left empty, EquipmentList and ProcessDesignCriteria fill it from the processType
		/// field and keep that value.
		/// </summary>
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get { return equipmentType; }
			set
			{
				if (equipmentType != value)
				{
					equipmentType = value;
					Invalidate();
				}
			}
		}
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			// The type name is taken from the part after the first '.' in ToString(). For
			// "DorvoTec.FilterCrossFlow" this gives "FilterCrossFlow". ToString() must
			// contain at least one '.', otherwise str[1] throws. Reading this property also
			// overwrites any value stored through the setter.
			get
			{
				string processunittext = ToString();
				string[] str = { "", "" };
				str = processunittext.Split('.');
				processType = str[1];
				return processType;
			}
			set
			{
				if (this.processType != value)
				{
					this.processType = value;
				}
			}
		}
		/// <summary>
		/// The setter raises both events even when the value does not change.
		/// </summary>
		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{ return this.numberOf; }
			set
			{
				this.RaisePropertyChangingEvent("NumberOf", false);
				this.numberOf = value;
				this.RaisePropertyChangedEvent("NumberOf", false);
			}
		}
		/// <summary>
		/// The setter brackets the move with size/position events as well as property events, so
		/// the host handles a tag move as a geometry change. It does not touch the offset;
		/// MoveElementPointCallback sets the offset before calling it.
		/// </summary>
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D newValue = value;
				if (pTagControlPointLocation != newValue)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					this.RaiseSizePositionChangingEvent();

					pTagControlPointLocation = newValue;

					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#region EquipmentTagControlPoint
		/// <summary>
		/// The PTag point is built once with an empty location and a yellow fill, then appended to
		/// each fresh base list. Its real location comes from GetElementPointLocationCallback.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints =
				 base.BuildControlPoints();

			if (this.pTagControlPoint == null)
			{
				this.pTagControlPoint = new ControlPoint(
					 ElementPointPositionType.PTag, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
			}
			controlPoints.Add(this.pTagControlPoint);

			return controlPoints;
		}

		/// <summary>
		/// Claiming callback support for the tag point makes the host ask this element for its
		/// location and route drags to MoveElementPointCallback.
		/// </summary>
		public override bool GetElementPointCallbackSupported(
			 ElementPoint elementPoint)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				return true;
			}
			else
			{
				return base.GetElementPointCallbackSupported(elementPoint);
			}
		}

		/// <summary>
		/// The tag point reports the stored tag location; all other points use the base behaviour.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(
			 ElementPoint elementPoint)
		{
			Point2D boundingRectangleBottomRight =
					new Point2D(
						 this.BoundingRectangle.Left,
						 this.BoundingRectangle.Bottom);

			if (elementPoint == this.pTagControlPoint)
			{
				return this.pTagControlPointLocation;
			}
			else
			{
				return base.GetElementPointLocationCallback(elementPoint);
			}
		}

		/// <summary>
		/// Returns true for every point and leaves offset untouched, so a drag is always accepted
		/// at its full offset.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size offset,
			 bool allowAdjustingOffset)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				return true;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// The dragged tag's new location is saved as an offset from the centre before it is
		/// stored, so later resizes and moves keep it relative. Example: tag (3, 2), centre (2, 1),
		/// drag (0.5, 0.5) gives location (3.5, 2.5) and offset (1.5, 1.5). No other point is
		/// handled here.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size offset)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				Point2D location = this.EquipmentTagControlPoint;
				location.Offset((Point2D)offset);
				this.pTagControlPointOffset.X =
					 location.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y =
					 location.Y - this.BoundingRectangle.Center.Y;

				this.EquipmentTagControlPoint = location;
			}
		}
		#endregion

		/// <summary>
		/// Runs when the element joins a document. It creates the ports when there are none and
		/// then places the tag from the centre and offset.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);
			// An element that already has connection points keeps them; the six ports are added
			// only when the collection is empty.
			if (this.ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(output2);
				this.ConnectionPoints.Add(designpt);
				this.ConnectionPoints.Add(input2);
				this.ConnectionPoints.Add(output3);
				this.PositionConnectionPoints();
			}

			Point2D pos = this.BoundingRectangle.Center;

			// While no offset is stored, the tag starts below the centre by 1.5 half-heights. For a
			// 1.5 m tall unit that is 0.75 × 1.5 = 1.125 m down. A stored offset (a copy's, or one
			// dragged before) is kept.
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = this.pTagControlPointOffset.Y +
					 (this.BoundingRectangle.Height / 2d * 1.5);
			// Example: a centre at (2, 3) m with a 1.125 m downward offset puts the tag at (2,
			// 4.125) m.
			pos.Offset(this.pTagControlPointOffset);

			this.pTagControlPointLocation = pos;
		}
		/// <summary>
		/// Called after any size or position change. It repositions the tag so it follows the body
		/// at the same offset.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A size still expressed in pixels is replaced by a 0.5 × 1.5 inch body. Base.Size is
			// set directly so the Size setter's change events are not raised again from inside
			// this handler.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size(new MeasurementUnit(
					 0.5, MeasurementUnitType.Inch),
					 new MeasurementUnit(1.5, MeasurementUnitType.Inch));
			}

			// Example: after a move the centre is (5, 1) m and the offset (0, 1.125) m, so the tag
			// is placed at (5, 2.125) m.
			Point2D pos = new Point2D(
							 this.BoundingRectangle.Center.X,
							 this.BoundingRectangle.Center.Y);
			pos.X = pos.X + this.pTagControlPointOffset.X;
			pos.Y = pos.Y + this.pTagControlPointOffset.Y;
			this.pTagControlPointLocation = pos;
		}
		private void PositionConnectionPoints()
		{
		}
		#region CXML
		/// <summary>
		/// Builds a ParameterList element holding the design parameters, adds an EnergyBalanceList
		/// child with energy balance, heat duty and heat loss, then appends the reactions. The
		/// whole list is attached to node last, and it is created from node's own document.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement processUnit = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cycadXmlParameter = new CycadXml();
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Design Mode", designMode.ToString(), "");
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Temperature", Temperature.Temperature, Temperature.Unit);
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Pressure", Pressure.Pressure, Pressure.Unit);
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Cake Moisture", cakeMoisture.Percentage, cakeMoisture.Unit);
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Wash Water Ratio", washWaterRatio.ToString(), "");
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Suspended Solids", suspendedSolids.ToString(), "");
			cycadXmlParameter.AppendXmlParameterNode(processUnit, "Washing Efficiency", washingEfficiency.Percentage.ToString(), "");
			XmlElement energyBalanceList = processUnit.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml cycadXmlEnergyBalance = new CycadXml();
			cycadXmlEnergyBalance.AppendXmlParameterNode(energyBalanceList, "Energy Balance", energyBalance.ToString(), "");
			cycadXmlEnergyBalance.AppendXmlParameterNode(energyBalanceList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
			// A fresh EnergyLoss acts only as the writer; it serializes the element's heatloss
			// into the energy balance list.
			EnergyLoss cxmlHeatLoss = new EnergyLoss();
			cxmlHeatLoss.XmlHeatLoss(heatloss, energyBalanceList);
			processUnit.AppendChild(energyBalanceList);
			reactionExtList.XmlWriteReactions(processUnit);
			node.AppendChild(processUnit);
		}
		#endregion
		#region Equipment List
		/// <summary>
		/// Writes one equipment row and returns the same row index. Column col itself is not
		/// written and col + 2 is skipped. The other columns are: col + 1 type, col + 3
		/// temperature, col + 4 pressure, col + 5 volume, col + 6 design volume, col + 7 materials,
		/// col + 8 mass in, col + 9 mass out, col + 10 out minus in, col + 11 heat duty.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int currentCol = col;
			int currentRow = row;
			currentCol = currentCol + 1;
			// An empty type is replaced by the processType field and stored, so the substitute is
			// later saved with the element.
			if (equipmentType == "")
				equipmentType = processType;
			shv.Cells[currentRow, currentCol].Text = equipmentType;
			currentCol = currentCol + 1;
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Text = VolumeToUnit();
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Text = VolumeDesignToUnit();
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Text = MaterialsOfConstruction.ToString();

			// The three mass cells use a number cell type with four decimals. With 10 in and 9.5
			// out, the difference cell shows -0.5000.
			double fmassinto, fmassout = 0;
			NumberCellType ctnum = new NumberCellType();
			ctnum.DecimalPlaces = 4;
			currentCol = currentCol + 1;
			fmassinto = MassToUnit();
			shv.Cells[currentRow, currentCol].Value = this.MassToUnit();
			shv.Cells[currentRow, currentCol].CellType = ctnum;
			currentCol = currentCol + 1;
			fmassout = MassFromUnit();
			shv.Cells[currentRow, currentCol].Value = fmassout;
			shv.Cells[currentRow, currentCol].CellType = ctnum;
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Value = fmassout - fmassinto;
			shv.Cells[currentRow, currentCol].CellType = ctnum;
			currentCol = currentCol + 1;
			shv.Cells[currentRow, currentCol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			return currentRow;
		}
		/// <summary>
		/// Each helper makes a new flow calculator and passes this element to it, so results
		/// reflect the diagram's state at call time.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit processDoc = new
				 MassAndEnergyFlowsProcessUnit();
			return (processDoc.MassToUnit(this));
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit processDoc = new
				 MassAndEnergyFlowsProcessUnit();
			return (processDoc.MassFromUnit(this));
		}

		/// <summary>
		/// The value is formatted with "{0:f2}" and followed by the calculator's volume unit. For
		/// example, 3.14159 becomes "3.14, " plus the unit text.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit processDoc = new
				 MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string decimalFormat = "{0:f" + decimalPlaces.ToString() + "}";
			double vol = processDoc.VolumeToUnit(this);
			string units = processDoc.ProcessStreamVolumeUnits();
			return (string.Format(decimalFormat, vol) + ", " + units);
		}
		/// <summary>
		/// Same formatting as VolumeToUnit, but for the design volume the calculator returns.
		/// </summary>
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit processDoc = new
				 MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string decimalFormat = "{0:f" + decimalPlaces.ToString() + "}";
			double vol = processDoc.VolumeDesignToUnit(this);
			string units = processDoc.ProcessStreamVolumeUnits();
			return (string.Format(decimalFormat, vol) + ", " + units);
		}
		#endregion
		#region Process Design Criteria
		/// <summary>
		/// Writes three underlined sections: labels in column 1, values in column 3 and units in
		/// column 4. Starting from row 10, the headings land on 12, 17 and 21, and washing
		/// efficiency on 24; a non-zero wash water ratio adds row 25. Reactions follow, and the
		/// returned row is the one after them.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			//Equipment

			int currentRow = 0;
			currentRow = row;
			currentRow++;
			currentRow++;
			pdc.Cells[currentRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[currentRow, 1].Text = "Equipment";
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Type";
			// As in EquipmentList, an empty type is filled from the processType field and kept.
			if (equipmentType == "")
				equipmentType = processType;
			pdc.Cells[currentRow, 3].Text = equipmentType;
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Number of units";
			pdc.Cells[currentRow, 3].Text = numberOf.ToString();
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Filter Area";
			pdc.Cells[currentRow, 3].Text = area.Area;
			pdc.Cells[currentRow, 4].Text = area.Unit;
			currentRow++;
			currentRow++;

			// Operating Conditions
			pdc.Cells[currentRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[currentRow, 1].Text = "Operating Conditions";
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Temperature";
			pdc.Cells[currentRow, 3].Text = Temperature.Temperature;
			pdc.Cells[currentRow, 4].Text = Temperature.Unit;
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Pressure"; ;
			pdc.Cells[currentRow, 3].Text = Pressure.Pressure;
			pdc.Cells[currentRow, 4].Text = Pressure.Unit;
			currentRow++;
			currentRow++;

			// Mass Balance
			pdc.Cells[currentRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[currentRow, 1].Text = "Mass Balance";
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Suspended Solids in Filtrate"; ;
			pdc.Cells[currentRow, 3].Text = suspendedSolids.ToString();
			pdc.Cells[currentRow, 4].Text = "ppm";

			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Cake Moisture"; ;
			pdc.Cells[currentRow, 3].Text = cakeMoisture.Percentage;
			pdc.Cells[currentRow, 4].Text = cakeMoisture.Unit;
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Washing Efficiency"; ;
			pdc.Cells[currentRow, 3].Text = washingEfficiency.Percentage;
			pdc.Cells[currentRow, 4].Text = washingEfficiency.Unit;
			// A zero ratio leaves out the wash water row, so the last row centred below can be 24
			// or 25.
			if (this.washWaterRatio != 0)
			{
				currentRow++;
				pdc.Cells[currentRow, 1].Text = "Wash Water Ratio"; ;
				pdc.Cells[currentRow, 3].Text = washWaterRatio.ToString();
				pdc.Cells[currentRow, 4].Text = "fraction";
			}

			// Centres the value and unit columns of every row from the starting row to the last
			// parameter row, including the section headings and blank rows.
			for (int i = row; i <= currentRow; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Center;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Center;
			}

			ArrayList userDefinedReactionList = new ArrayList();
			foreach (Reaction reaction in reactionExtList.ReactionList)
			{
				userDefinedReactionList.Add(reaction);
			}

			// WriteReactionsPDC starts after the last parameter row and returns the row it ended
			// on; one is added so the caller continues below it.
			currentRow = reactionExtList.WriteReactionsPDC(currentRow, pdc, reactionExtList.ReactionList);
			currentRow++;
			return currentRow;

		}
		#endregion
		#region Drawings
		/// <summary>
		/// Draws the body in one of two modes depending on drawAsBlock. The tag is drawn separately
		/// by DrawText.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			Point2D pointLeft = new Point2D(), pointRight = new Point2D();

			Point2D pLeftUp, pLeftDown, pRightUp, pRightDown;

			// Block mode fills and outlines the bounding rectangle. It then renders Text in a box
			// the size of the element, centred on the transformed centre, under a zero-degree
			// rotation about that centre. The graphics state is saved and restored around the
			// text.
			if (drawAsBlock)
			{
				Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
				IRenderGraphics graphics = engine.Graphics;
				Angle angle = new Angle(0, AngleUnitType.Degree);
				IRenderGraphicsState state = graphics.SaveState();
				TransformOperationQueue transformOperations = new TransformOperationQueue();
				Point2D point3 = new Point2D();

				ParagraphText ptext = new ParagraphText(Text, Rectangle2D.Empty);
				if (ptext != null)
				{
					Size2D size = Rendering.MeasureString(engine, ptext.Text);
					Rectangle boundingRectangle = new Rectangle(this.BoundingRectangle.Center.X - (size.Width / 2), this.BoundingRectangle.Center.Y - (size.Height / 2), size.Width, size.Height);

					ptext.BoundingRectangle = this.BoundingRectangle;

					point3 = ptext.BoundingRectangle.Center;
					transformOperations.Enqueue((ITransformOperation)new TransformRotate(angle, point3));
					graphics.Transform = transformOperations.GetCompositeMatrix(graphics.UnitType);

					Point2D point2 = new Point2D();
					point2.X = ptext.BoundingRectangle.Center.X;
					point2.Y = ptext.BoundingRectangle.Center.Y;
					point2 = this.GetTransformedPoint(point2);
					Rectangle2D box = new Rectangle2D(point2.X - this.BoundingRectangle.Width / 2, point2.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
					ptext.BoundingRectangle = box;

					CoordinateConverter.WorldToPage(this, ptext).RenderFill(graphics);
				}
				graphics.RestoreState(state);
			}
			else
			{
				// midPointH is half the width and heightRec a tenth of the height. For a 0.5 × 1.5
				// inch body, those are 0.25 inch and 0.15 inch.
				MeasurementUnit midPointH = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;
				MeasurementUnit heightRec = ((this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) / 10);
				Point2D detail1 = new Point2D();
				detail1.Y = this.BoundingRectangle.Top;
				detail1.X = this.BoundingRectangle.Left;
				Point2D detail2 = new Point2D();
				detail2.Y = this.BoundingRectangle.Top;
				detail2.X = this.BoundingRectangle.Right;
				Point2D detail3 = new Point2D();
				detail3.Y = this.BoundingRectangle.Bottom;
				detail3.X = this.BoundingRectangle.Left;
				Point2D detail4 = new Point2D();
				detail4.Y = this.BoundingRectangle.Bottom;
				detail4.X = this.BoundingRectangle.Right;
				Rectangle2D box = new Rectangle2D(
					 detail1.X, detail1.Y,
					 detail2.X - detail1.X,
					 detail3.Y - detail1.Y);

				Rectangle2D upBoxRight = new Rectangle2D(
					 detail1.X, detail1.Y,
					 detail2.X - detail1.X,
					 heightRec);

				Rectangle2D downBoxRight = new Rectangle2D(
					 detail3.X, detail3.Y - heightRec,
					 detail2.X - detail1.X,
					 heightRec);

				Point2D pointLDet1 = new Point2D();
				Point2D pointRDet1 = new Point2D();
				Polyspline pLine = new Polyspline();

				// The Flat case fills and outlines the rectangle, then draws lines along the top
				// and bottom edges that extend midPointH / 3 past each side. For a 0.5 inch wide
				// body that is about 0.083 inch on each side.
				switch (ends)
				{
					case (eEnds.Flat):
						{
							Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
							Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
							pLeftUp = new Point2D();
							pLeftDown = new Point2D();
							pLeftUp.X = detail1.X - midPointH / 3;
							pLeftUp.Y = detail1.Y;
							pLeftDown.X = detail2.X + midPointH / 3;
							pLeftDown.Y = detail2.Y;
							Rendering.DrawLine(engine, pLeftUp, pLeftDown);

							pRightUp = new Point2D();
							pRightDown = new Point2D();
							pRightUp.X = detail3.X - midPointH / 3;
							pRightUp.Y = detail3.Y;
							pRightDown.X = detail4.X + midPointH / 3;
							pRightDown.Y = detail4.Y;
							Rendering.DrawLine(engine, pRightUp, pRightDown);
							break;
						}

					case (eEnds.DishedEnd):
						{
							Arc arc = new Arc(upBoxRight, 180, 180);

							pointLDet1.X = detail2.X;
							pointLDet1.Y = detail2.Y + heightRec;

							pointRDet1.X = detail4.X;
							pointRDet1.Y = detail4.Y - heightRec;

							Line line = new Line(pointLDet1, pointRDet1);

							Arc arc1 = new Arc(downBoxRight, 0, 180);

							pointLDet1.X = detail1.X;
							pointLDet1.Y = detail3.Y - heightRec;

							pointRDet1.X = detail1.X;
							pointRDet1.Y = detail1.Y + heightRec;

							Line line1 = new Line(pointLDet1, pointRDet1);

							Rendering.FillGeometryPrimitive(engine, pLine);
							Rendering.DrawGeometryPrimitive(engine, pLine);
							break;
						}
				}

				// A temporary 0.5 mm style draws the filter bands and is disposed when the block
				// ends.
				using (Style style = new Style())
				{
					MeasurementUnit weightUnit = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
					style.OutlineProperties.Weight = new LineWeight(weightUnit);
					engine.Graphics.SetStyle(style);

					// Six vertical lines spaced 2 × midPointH / 5 apart, which is a fifth of the
					// width, run from heightRec below the top to heightRec above the bottom. For a
					// 0.5 inch width they sit at 0, 0.1, 0.2, 0.3, 0.4 and 0.5 inch from the left
					// edge.
					for (int i = 0; i < 6; i++)
					{
						pointLeft.X = detail1.X + (2 * midPointH / 5) * i;
						pointLeft.Y = detail1.Y + (heightRec);

						pointRight.X = detail3.X + (2 * midPointH / 5) * i;
						pointRight.Y = detail3.Y - (heightRec);
						Rendering.DrawLine(engine, pointLeft, pointRight);
					}
					// Two full-width horizontal lines at heightRec inside the top and bottom edges
					// close the banded area between the vertical lines.
					pointLeft.X = detail1.X;
					pointLeft.Y = detail1.Y + (heightRec);

					pointRight.X = detail2.X;
					pointRight.Y = detail2.Y + (heightRec);

					Rendering.DrawLine(engine, pointLeft, pointRight);

					pointLeft.X = detail3.X;
					pointLeft.Y = detail3.Y - (heightRec);

					pointRight.X = detail4.X;
					pointRight.Y = detail4.Y - (heightRec);

					Rendering.DrawLine(engine, pointLeft, pointRight);
				}
			}
		}
		/// <summary>
		/// Only the equipment tag is drawn as text; a tag that is empty or a single space draws
		/// nothing.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}
		/// <summary>
		/// Draws the tag text bottom-aligned in a box sized by measuring it and centred on
		/// EquipmentTagControlPoint. The text is filled and the box outlined in page coordinates
		/// under a zero-degree rotation about the box centre. The font copies the element's font
		/// name, size and style and is disposed afterwards.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (Style style = new Style())
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;
				using (Font font = new Font(
					 this.Style.TextProperties.Font.Name,
					 this.Style.TextProperties.Font.Size,
					 this.Style.TextProperties.Font.Style))
				{
					style.TextProperties.Font = font;
					engine.Graphics.SetStyle(style);
					IRenderGraphics graphics = engine.Graphics;

					ParagraphText ptext = new ParagraphText("", Rectangle2D.Empty);
					ptext.Text = this.equipmentTag;
					Size2D size2d = Rendering.MeasureString(engine, this.equipmentTag);
					ptext.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - (size2d.Width / 2), this.EquipmentTagControlPoint.Y - (size2d.Height / 2), size2d.Width, size2d.Height);
					Angle angle = new Angle(0, AngleUnitType.Degree);
					IRenderGraphicsState state = graphics.SaveState();
					TransformOperationQueue transformOperations = new TransformOperationQueue();
					Point2D point;
					point = new Point2D();
					if (ptext != null)
					{
						point = CoordinateConverter.WorldToPage(this, ptext.BoundingRectangle.Center);
					}

					if (ptext == null)
					{
						return;
					}

					// The state saved above is restored after rendering, so the transform and
					// outline weight do not leak into later drawing.
					transformOperations.Enqueue((ITransformOperation)new TransformRotate(angle, point));
					graphics.Transform = transformOperations.GetCompositeMatrix(graphics.UnitType);
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
					CoordinateConverter.WorldToPage(this, ptext).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, ptext.BoundingRectangle).RenderOutline(graphics);
					graphics.RestoreState(state);
				}
			}
		}
		/// <summary>
		/// Forwards to the base only; the tag is repositioned afterwards in OnSizePositionChanged.
		/// </summary>
		protected override void OnSizePositionChanging(EventArgs e)
		{
			base.OnSizePositionChanging(e);
		}
		#endregion
		#endregion
		#endregion
		#region Behaviour
		/// <summary>
		/// Records the stream ID only for an output connection point named "Solids Out" whose plug
		/// point belongs to a ProcessStream; any other connection leaves streamOut unchanged.
		/// </summary>
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint,
			 PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			if (plugPoint != null)
			{
				if (connectionPoint.Type == ConnectionPointType.Output &&
					 connectionPoint.Name == "Solids Out" &&
					 plugPoint.Owner is ProcessStream)
				{
					this.streamOut = ((ProcessStream)plugPoint.Owner).
						 ProcessStreamID;
				}
			}
		}
		/// <summary>
		/// Resets streamOut to -1 only when the disconnected connection point is an output named
		/// "Solids".
		/// </summary>
		protected override void OnDisconnectedFromPlugPoint(
			 ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

			if (plugPoint != null)
			{
				if (connectionPoint.Type == ConnectionPointType.Output &&
					 connectionPoint.Name == "Solids")
				{
					this.streamOut = -1;
				}
			}
		}
		#endregion
		#region Other

		/// <summary>
		/// Runs after the base shallow copy; a target of any other type is left as the base made
		/// it. Measurement and energy objects receive Clone() results. Some values go through
		/// property setters, which raise change events on the copy, and others go straight into
		/// fields. The tag location and offset are carried over, so OnAddToDiagram keeps the copy's
		/// non-zero offset instead of resetting it.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			if (!(shallowCopy is FilterCrossFlow))
			{
				return;
			}

			(shallowCopy as FilterCrossFlow).Area = (AreaAndUnit)this.Area.Clone();
			(shallowCopy as FilterCrossFlow).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as FilterCrossFlow).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as FilterCrossFlow).EnergyBalance = this.energyBalance;
			(shallowCopy as FilterCrossFlow).cakeMoisture = (ValueAndPercentage)this.cakeMoisture.Clone();
			(shallowCopy as FilterCrossFlow).washingEfficiency = (ValueAndPercentage)this.washingEfficiency.Clone();
			(shallowCopy as FilterCrossFlow).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as FilterCrossFlow).heatloss = (EnergyLoss)this.heatloss.Clone();

			(shallowCopy as FilterCrossFlow).designMode = this.designMode;

			(shallowCopy as FilterCrossFlow).equipmentTag = this.equipmentTag;
			(shallowCopy as FilterCrossFlow).equipmentDescription = this.equipmentDescription;

			(shallowCopy as FilterCrossFlow).ProcessType = this.processType;
			(shallowCopy as FilterCrossFlow).Style = (Style)this.Style.Clone();

			(shallowCopy as FilterCrossFlow).Size = this.Size;
			(shallowCopy as FilterCrossFlow).EquipmentType = this.equipmentType;
			(shallowCopy as FilterCrossFlow).pTagControlPointLocation =
				 this.pTagControlPointLocation;
			(shallowCopy as FilterCrossFlow).pTagControlPointOffset =
				 this.pTagControlPointOffset;
		}
		/// <summary>
		/// In-place text editing is turned off, so Text changes only through its property.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
		#endregion
	}
}
