/*
 * Models a condensate-pot process unit as a drawable diagram element. It holds the unit's
 * operating data (volume, temperature, pressure, energy balance, heat transfer, heat loss,
 * reactions), writes and reads that data through a versioned archive, and reports it to XML and to
 * spreadsheet sheets. DrawShape draws the vessel outline. DrawText prints the equipment tag
 * centred on a yellow handle that the user can drag. The tag's place is kept as an offset from the
 * bounding-box centre, and adding, resizing, moving, dragging and deserializing all rebuild
 * location or offset from that centre. The design point object is shared between designPoints and
 * ConnectionPoints.
 */
namespace DorvoTec
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Xml;
	using System.Xml.Serialization;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.CellType;
	using IxdaLio.CycadDOM;
	using Measurement = IxdaLio.CycadDOM.Measurement;
	using IxdaLio.CycadDOM.Geometry2D;
	using Geometry2D = IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.Serialization;
	using IxdaLio.CycadDOM.Library;
	using System.Diagnostics;
	using System.Collections;
	/// <summary>
	/// These attributes register the class as a custom element type, give it its display
	/// description, and route design-time type conversion through CycadElementTypeConverter.
	/// </summary>
	[CustomElementType("CondensatePot", "Jordan Smith", "Old Library"), Description("CondensatePot"), CycadElement("CondensatePot"), TypeConverter(typeof(CycadElementTypeConverter))]
	public class CondensatePot : Custom2DElement, IProcessUnit, IDesignPointContainer,
                IReactor, IProcessUnitResults, IProcessUnitResultsExtended, IVolume
	{			
	//class fields
	private bool active  = true;
	/// <summary>
	/// This is a fixed label shown by the Reactions property. That property has no setter, so
	/// reactions are edited only through the editor attached to it.
	/// </summary>
	private string reactions = "Reactions";
	private ArrayList reactionList = new ArrayList();
	/// <summary>
	/// Holds the reactions that are serialized, written into the XML parameter list and listed on
	/// the design-criteria sheet.
	/// </summary>
	private ReactionExtList reactionExtList = new ReactionExtList();
	/// <summary>
	/// This same list object is handed to the design point in OnAddToDiagram. Assigning a new list
	/// through ComponentsList after that does not reach the design point.
	/// </summary>
	private ArrayList componentsList = new ArrayList();
	/// <summary>
	/// Starts at -1. It is the first field written after the version, and the first read back.
	/// </summary>
	private int processUnitID = -1;
	private VolumeAndUnit volume = new VolumeAndUnit();
	private TemperatureAndUnit temperature = new TemperatureAndUnit();
	private PressureAndUnit pressure = new PressureAndUnit();
	private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
	private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
	private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
	private string equipmentTag = "";
    private string equipmentDescription= "";
    private string equipmentType = "";
    private eDesignMode designMode = eDesignMode.Design;
	/// <summary>
	/// This is only a starting value. OnAddToDiagram and OnSizePositionChanged overwrite it from
	/// the bounding-box centre plus pTagControlPointOffset.
	/// </summary>
	private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, Measurement.MeasurementUnitType.Inch);
	private string processType = string.Empty;
	/// <summary>
	/// Backs the HeatLoss property and is the object that gets serialized and written to XML. It is
	/// a different field from the EnergyRateAndUnit heatLoss above.
	/// </summary>
	private EnergyLoss heatloss = new EnergyLoss();
	private HeatTransfer heatTransfer = new HeatTransfer();
	private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private eReactorModel reactorModel = eReactorModel.PlugFLow;
	private int numberOf = 1;
	/// <summary>
	/// Both constructors create this collection with the element as owner and put designpt into it.
	/// </summary>
	private ConnectionPointCollection designPoints;
	/// <summary>
	/// OnAddToDiagram adds these three stream points, then the design point, to ConnectionPoints.
	/// It does so only when that collection is empty, in the order feed, vent, bottoms, design
	/// point.
	/// </summary>
	private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.West, "Feed");
	private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.North, "Vent");
	private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.South, "Bottoms");
	/// <summary>
	/// The same instance goes into designPoints and into ConnectionPoints, and it receives
	/// componentsList in OnAddToDiagram.
	/// </summary>
	private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.East, "Design Point");
	/// <summary>
	/// Created on the first BuildControlPoints call and reused afterwards. The callbacks below
	/// recognise the tag handle by comparing references with this field.
	/// </summary>
	private ControlPoint pTagControlPoint;
	/// <summary>
	/// The HeatTransfer getter refreshes this cache on every read. It is not serialized.
	/// </summary>
	private eHeatTransferEquipment heatTransferEquipment;
	/// <summary>
	/// Offset of the tag from the bounding-box centre. It is not serialized. A value equal to new
	/// Point2D() means the tag has not been placed yet, and OnAddToDiagram then gives it a default.
	/// </summary>
	private Point2D pTagControlPointOffset;
		
	//class constructor
	public CondensatePot() 
	{
            // Sets the outline pen to half a pixel. DrawShape's fill and outline calls and the tag
            // box drawing use the element's style.
            var penWeight = new Measurement.MeasurementUnit(0.5, Measurement.MeasurementUnitType.Pixel);
            Style.OutlineProperties.Weight = new LineWeight(penWeight);
            //locally declared variables
            this.designPoints = new ConnectionPointCollection(this);

            // Puts the default design point into the collection of design points. ConnectionPoints
            // receives the same object later, in OnAddToDiagram.
            if(this.designPoints.Count == 0)
            {
             this.designPoints.Add(this.designpt);
            }
	}
		
	//Constructor for deserialization.
	[Description ("Constructor.")]
	protected CondensatePot (StructuredDeserializationArchive archive) : base(archive)
	{
            // Rebuilds designPoints as the default constructor does, but without the empty check.
            this.designPoints = new ConnectionPointCollection(this);
            this.designPoints.Add(this.designpt);
	}
			
	// DOM Stuff ----------
		
	//serialize class variables
	[Description("Serializes the object info part for the element.")]
	protected override void SerializeObjectInfo (StructuredSerializationArchive archive)
        {
        // The archive is read back strictly in sequence, so every write here must keep the same
        // order and type as the matching read in DeserializeObjectInfo. Adding a field means
        // adding it at the end and raising the version.
        base.SerializeObjectInfo(archive);
        // The reader compares the archive's version against this number to decide which fields are
        // present.
        archive.WriteVersion(2, 0, 0, 3); //Version(major, minor, build, revision)

        archive.Write(this.processUnitID);
        archive.WriteObject(this.reactionExtList);
        // Enums are stored as their integer values. Reordering or renumbering eDesignMode,
        // eEnergyBalance or eVesselMaterialsOfConstruction members would change what saved files
        // mean.
        archive.Write((int)this.designMode);
        archive.WriteObject(this.heatTransferDuty);
        archive.WriteObject(this.volume);
        archive.WriteObject(this.temperature);
        archive.WriteObject(this.pressure);
        archive.Write((int)this.energyBalance);
        archive.Write(this.equipmentTag);
        archive.Write(this.equipmentDescription);
        archive.WriteObject(this.designpt);
        // Only the tag location is saved. The offset is rebuilt from it on load.
        DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
        archive.WriteObject(this.heatloss);
        archive.WriteObject(this.heatTransfer);
        archive.Write((int)this.materialsOfConstruction);
        // The last three values are the ones the reader gates on version. Older files simply lack
        // them.
        archive.Write(this.numberOf);
        archive.Write(this.equipmentType);
        archive.Write(this.active);
    }
		
	//deserialize class variables
	[Description("Deserializes the object info part for the element.")]
	protected override void DeserializeObjectInfo (StructuredDeserializationArchive archive)
        {
        // The base part is read first, mirroring the write order.
        base.DeserializeObjectInfo(archive);
        // Returns the archive's stored version, which the checks below compare against
        // DottedVersion values.
        int version = archive.ReadVersion(2, 0, 0, 3);
        this.processUnitID = archive.ReadInt32();
        if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
        {
            var count = archive.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
            }
        }
        else
        {
            // The as cast yields null for any other object type, which leaves reactionExtList
            // null. ReactionList then returns null.
            this.reactionExtList = archive.ReadObject() as ReactionExtList;
        }

        // The int is cast straight to the enum with no range check, so an unknown stored number
        // becomes an unnamed enum value.
        this.designMode = (eDesignMode)archive.ReadInt32();
        this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
        this.volume = archive.ReadObject() as VolumeAndUnit;
        this.temperature = archive.ReadObject() as TemperatureAndUnit;
        this.pressure = archive.ReadObject() as PressureAndUnit;
        this.energyBalance = (eEnergyBalance)archive.ReadInt32();
        this.equipmentTag = archive.ReadString();
        this.equipmentDescription = archive.ReadString();
        // Replaces the design point field with the object read from the archive.
        this.designpt = archive.ReadObject() as DesignPoint;
        this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
        // The tag's offset is not written: it is taken back from the place read, from the
        // centre OnSizePositionChanged places it from.
        this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
        this.heatloss = archive.ReadObject() as EnergyLoss;
        this.heatTransfer = archive.ReadObject() as HeatTransfer;
        this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();


        //version 1.0.0.1
        if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
        {
            this.numberOf = archive.ReadInt32();
        }

        //version 1.0.0.2
        if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
        {
            this.equipmentType = archive.ReadString();
        }

        //version 1.0.0.3
        if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
        {
            this.active = archive.ReadBoolean();
        }
    }
	
	
	
	/// <summary>
	/// This and the following Appearance properties hide the base members to attach their own
	/// attributes. On a real change, each one raises the changing event, sets the base value,
	/// invalidates and raises the changed event, so listeners see the old value first and the new
	/// one after.
	/// </summary>
	[Category("Appearance"), Description("Visibility"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (base.Visible != value)
                {
                    base.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        [Category("Appearance"), Description("Style"), CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (this.Style != value)
                {
                    base.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        [Category("Appearance"), Description("Set the layer to which this drawing element belongs."), CycadElement]
        public new ElementLayerCollection Layers
        {
            // Read-only: the layer collection is changed through its members, not by replacing it.
            get { return base.Layers; }
        }

        [Category("Appearance"), Description("Size"), CycadElement]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                if (base.Size != value)
                {
                    base.RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        [Category("Appearance"), Description("Opacity"), CycadElement]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if (base.Opacity != value)
                {
                    base.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        [Category("Appearance"), Description("Pinpoint"), CycadElement]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    base.RaisePropertyChangingEvent("Pinpoint", false);
					
                    base.PinPoint = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

		
		// EnergyBalance info
		[Category("EnergyBalance"), CycadElement,
		Description("Set the information required in order to calculate the heat transfer to the equipment.")]		
		public HeatTransfer HeatTransfer
        {
            get
            {
		// Reading this property also caches the equipment kind.
		heatTransferEquipment = heatTransfer.HeatTransferEquipment;
		// Every read of this property also requests a redraw.
		this.Invalidate();
		return heatTransfer;
            }
            set
            {
                // Assigning a new object raises the change events but does not invalidate or
                // refresh the cached equipment kind. The next getter call does both.
                if (heatTransfer != value)
                {
                    base.RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    base.RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        [Category("EnergyBalance"), CycadElement,
		Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]		
       		public EnergyLoss HeatLoss
        {
            get
            {
		return heatloss;
            }
            set
            {
                if (heatloss != value)
                {
                    base.RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    base.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }
        /// <summary>
        /// Excluded from XML serialization. Its value is only the fixed label, and the reaction
        /// data travels through ReactionList and the archive.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // The field is returned whether or not it is null, so callers must handle null
                // after a deserialization that read a non-ReactionExtList object.
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }

                return null;
            }

            set
            {
                if (this.reactionExtList != value)
                {
                    base.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    base.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }
        // ReactorModel propery for reactor
        [Category("Reactions")]
        [Description("Gets or sets the ProcessUnitID value.")]

        public eReactorModel ReactorModel
        {
            get
            {
                return reactorModel;
            }
            set
            {
            }
        }
               
        /// <summary>
        /// Replacing the collection raises no events and does not touch ConnectionPoints.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get {return designPoints;
            }
            set
            {
                if (designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }
        /// <summary>
        /// Setting this changes only the field. The object already held in designPoints and
        /// ConnectionPoints stays there.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                if (designpt != value)
                {
                    this.designpt = value;
                }
            }
        }

        [Category("Process Unit"),
         Description("Connection points for the connection of input and output streams to the unit"), CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
        }

        /// <summary>
        /// Raises the change events on every set, even when the value is unchanged. The value is
        /// serialized and shown as "Number of units".
        /// </summary>
        [CycadElement]
        [Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                base.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                base.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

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

		
        /// <summary>
        /// The tag is drawn only when it is neither "" nor a single space. The setter invalidates
        /// so the new text shows, but raises no property events.
        /// </summary>
        [Category("Process Unit"), Description("Sets the equipment number or tag name."), CycadElement, Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value; ;
                    this.Invalidate();
                }
            }
        }

        [Category("Process Unit"), Description("Sets the description of the equipment."), CycadElement, Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value; ;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// When this is "", EquipmentList and ProcessDesignCriteria copy the processType field into
        /// it. That fills the field for good, and later serialization then saves it.
        /// </summary>
        [Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement, Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value; ;
                    this.Invalidate();
                }
            }
        }		


	// DOM Stuff -------------
	[Browsable(false)]
	public override string FriendlyTypeName { get { return "CondensatePot"  ; } }
	[Browsable(false)]
	public override string Description { get { return "CondensatePot" ; } }
		
	// ElementInfo Extra
	[Description("Set whether the unit is to be calculated."), CycadElement, Category ("Calculation")]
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
                    base.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    base.RaisePropertyChangedEvent("Active");
                }
            }
        }
		
        /// <summary>
        /// Shown read-only in the property grid. The setter is silent and raises no events.
        /// </summary>
        [Category("Process Unit"), Description("ID the the currect unit."), CycadElement, ReadOnly(true)]
        public int ProcessUnitID
        {
            get
            {
                return (processUnitID);
            }
            set
            {
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Changes raise no events. The value is serialized as an int and written as "Design Mode"
        /// in the XML.
        /// </summary>
        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return (designMode);
            }
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }
        /// <summary>
        /// The getter overwrites the field from the type name on every read, so a value given to
        /// the setter lasts only until the next read. EquipmentList and ProcessDesignCriteria read
        /// the field directly and see whatever was last left there.
        /// </summary>
        [Category("Process Unit"), Description("Gets or sets the Process Type."), CycadElement]
        public string ProcessType
        {
            get
            {
                // Takes the second dot-separated part of the type name, e.g.
                // "DorvoTec.CondensatePot" gives "CondensatePot". A name with no dot
                // would make index 1 out of range.
                string typeFullName = this.ToString();
                string[] typeName = new string[] { "", "" };
                // Split replaces the preset two-element array with its own result.
                typeName = typeFullName.Split(new Char[] { '.' });
                processType = typeName[1];
                return (processType);
            }
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }

        }
        [Category("Calculation"), Description("Total Volume"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public VolumeAndUnit Volume
        {
            get
            {
                return (volume);
            }
            set
            {
                // Only assigning a different object raises events. Changing the members of the
                // existing VolumeAndUnit in place raises none; the same holds for Temperature,
                // Pressure and HeatTransferDuty.
                if (volume != value)
                {
                    base.RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    base.RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        [Category("Operating Conditions"), Description("Operating Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return (temperature);
            }
            set
            {
                if (temperature != value)
                {
                    base.RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    base.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        [Category("Operating Conditions"), Description("Operating Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public PressureAndUnit Pressure
        {
            get
            {
                return (pressure);
            }
            set
            {
                if (pressure != value)
                {
                    base.RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    base.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Written twice into the XML: once in ParameterList and once in EnergyBalanceList.
        /// </summary>
        [Category("EnergyBalance"), Description("Heat loss mode"), CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return (energyBalance);
            }
            set
            {
                if (energyBalance != value)
                {
                    base.RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    base.RaisePropertyChangedEvent("EnergyBalance");
                }
            }

        }
        [Category("EnergyBalance"), CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return (heatTransferDuty);
            }
            set
            {
                if (heatTransferDuty != value)
                {
                    base.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    base.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }

        }

        [Category("Vessel"), Description("Vessel materials of construction"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return (materialsOfConstruction);
            }
            set
            {
                if (materialsOfConstruction != value)
                {
                    base.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    base.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        /// <summary>
        /// Read-only in the grid and set by dragging the handle. The setter wraps the assignment in
        /// both property-change and size-position events. MoveElementPointCallback updates the
        /// offset before calling it, so the stored offset and location agree.
        /// </summary>
        [Category("Process Unit"), Description("Position of the TagControlPoint"), ReadOnly(true)]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return this.pTagControlPointLocation;
            }
            set
            {
                Point2D newVal = value;
                if (this.pTagControlPointLocation != newVal)
                {
                    base.RaisePropertyChangingEvent("pTagControlPoint");
                    base.RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = newVal;
                    base.RaiseSizePositionChangedEvent();
                    base.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        //Build Control Point

        protected override ControlPointCollection BuildControlPoints()
        {
            // Starts from the base handles and appends the tag handle. A null location (Empty) is
            // given here because GetElementPointLocationCallback supplies the real position.
            var controlPoints = base.BuildControlPoints();
            // The tag handle is created once and reused on later rebuilds. Every build adds it to
            // the returned collection.
            if (this.pTagControlPoint == null)
            {
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Other, Geometry2D.Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(this.pTagControlPoint);
            return controlPoints;
        }

        #region IElementPointContainerMovementCallback Members
        //Get element point call back
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag handle gets callbacks beyond those the base supports.
            if (elementPoint == this.pTagControlPoint)
            {
                return true;
            }
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        //get element point location callback
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                // The handle's position is the stored tag location, not a point derived from the
                // bounding box.
                return this.pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        //Can move element point callback

        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point may move by any offset. The offset is never adjusted here.
            return true;
        }

        //move element point, callback

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Dragging the tag shifts its location and stores the new offset from the centre.
            // Example: with the centre at (2, 3) and the tag at (2, 4.125), a drag of (0.5, -0.25)
            // gives the point (2.5, 3.875) and the offset (0.5, 0.875). Other points are ignored
            // here.
            if (elementPoint == this.pTagControlPoint)
            {
                var point = this.EquipmentTagControlPoint;
                point.Offset(offset);
                this.pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = point;
            }
        }

        #endregion

        //reactor methods
        //Save to XML.
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Builds a ParameterList element and appends it to node last, after all children are
            // filled in. Elements are created through node.OwnerDocument, so node must sit inside
            // a document; for an XmlDocument itself, OwnerDocument is null.
            XmlElement process = node.OwnerDocument.CreateElement("ParameterList");
            var ATwo = new CycadXml();
            ATwo.AppendXmlParameterNode((XmlNode)process, "Design Mode", designMode.ToString(), "");
            ATwo.AppendXmlParameterNode(process, "Temperature", temperature.Temperature, temperature.Unit);
            ATwo.AppendXmlParameterNode(process, "Pressure", pressure.Pressure, pressure.Unit);
            ATwo.AppendXmlParameterUtilNode(process, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            ATwo.AppendXmlParameterNode(process, "Energy Balance", energyBalance.ToString(), "");


            // Energy-balance details go in a nested EnergyBalanceList: the mode, heat duty,
            // heat-transfer and heat-loss entries, in that order.
            XmlElement heatOptions = process.OwnerDocument.CreateElement("EnergyBalanceList");

            ATwo.AppendXmlParameterNode(heatOptions, "Energy Balance", energyBalance.ToString(), "");

            ATwo.AppendXmlParameterNode(heatOptions, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // The new instances act only as writers. The data written comes from this.heatTransfer
            // and this.heatloss.
            var A = new HeatTransfer();
            A.XmlHeatTransfer(this.heatTransfer, heatOptions);
            var B = new EnergyLoss();
            B.XmlHeatLoss(this.heatloss, heatOptions);
            process.AppendChild(heatOptions);
            // Reactions are appended to ParameterList after EnergyBalanceList.
            reactionExtList.XmlWriteReactions(process);

            node.AppendChild(process);
        }
        //Show data sheet entry.
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Fills one equipment-list row from column col+1 onward: type, volume, temperature,
            // pressure, volume to the unit, design volume, material, mass in, mass out, difference
            // and heat duty. For col 0 that is columns 1 to 11. The row is returned unchanged.
            int c = col;
            int r = row;
            c++;
            // An empty type is filled from the processType field. This writes the field itself,
            // not only the cell.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }

            shv.Cells[r, c].Text = equipmentType;
            c++;
            shv.Cells[r, c].Text = Volume.Volume + ", " + Volume.Unit;
            c++;
            shv.Cells[r, c].Text = Temperature.Temperature + ", " + Temperature.Unit;
            c++;
            shv.Cells[r, c].Text = Pressure.Pressure + ", " + Pressure.Unit;
            c++;
            shv.Cells[r, c].Text = VolumeToUnit();
            c++;
            shv.Cells[r, c].Text = VolumeDesignToUnit();
            c++;
            shv.Cells[r, c].Text = MaterialsOfConstruction.ToString();
            double m1 = 0;
            double m2 = 0;
            // number cell number format 
            var numberCellType = new NumberCellType();
            // The three mass cells hold numbers, not text, and are shown with four decimal places.
            numberCellType.DecimalPlaces = 4;
            c++;
            m1 = MassToUnit();
            shv.Cells[row, c].Value = MassToUnit();
            shv.Cells[row, c].CellType = numberCellType;
            c++;
            m2 = MassFromUnit();
            shv.Cells[row, c].Value = m2;
            shv.Cells[row, c].CellType = numberCellType;
            c++;
            // The difference is mass from the unit minus mass to it. For example, 10.0 in and 9.5
            // out shows -0.5000.
            shv.Cells[row, c].Value = (m2 - m1);
            shv.Cells[row, c].CellType = numberCellType;
            c++;
            // Unlike the other value-and-unit cells, this one joins value and unit with a space,
            // not ", ".
            shv.Cells[r, c].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            return r;
        }
        /// <summary>
        /// Each call builds a new flow helper and passes this unit to it. The mass totals come
        /// entirely from that helper.
        /// </summary>
        private double MassToUnit()
        {
            var mass = new MassAndEnergyFlowsProcessUnit();
            return mass.MassToUnit(this);
        }
        private double MassFromUnit()
        {
            var mass = new MassAndEnergyFlowsProcessUnit();
            return mass.MassFromUnit(this);
        }

        private string VolumeToUnit()
        {

            var volume = new MassAndEnergyFlowsProcessUnit();
            int d = 2;
            // The format becomes "{0:f2}", so a volume of 12.3456 appears as "12.35" followed by
            // ", " and the unit text the helper returns.
            string format = "{0:f" + d.ToString() + "}";
            double v = volume.VolumeToUnit(this);
            string u = volume.ProcessStreamVolumeUnits();
            return string.Format(format, v) + ", " + u;

        }
        /// <summary>
        /// Same format as VolumeToUnit, but it uses the helper's design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {

            var volume = new MassAndEnergyFlowsProcessUnit();
            int d = 2;
            string format = "{0:f" + d.ToString() + "}";
            double v = volume.VolumeDesignToUnit(this);
            string u = volume.ProcessStreamVolumeUnits();
            return string.Format(format, v) + ", " + u;

        }


        //Show Process Design Criteria
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            // Writes a design-criteria block starting two rows below row. Labels go in column 1,
            // values in column 3 and units in column 4, and the three headings are underlined. It
            // returns the row after the reaction rows, plus one.
            int r = 0;
            r = row;
            r++;
            r++;
            // The heading font is created at 8 points with underline, and each heading gets its
            // own Font instance.
            pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Equipment";

            r++;
            pdc.Cells[r, 1].Text = "Type";
            if (equipmentType == "")
            {
                equipmentType = processType;
            }

            pdc.Cells[r, 3].Text = equipmentType;
            r++;
            pdc.Cells[r, 1].Text = "Number of units";
            pdc.Cells[r, 3].Text = numberOf.ToString();
            r++;
            pdc.Cells[r, 1].Text = "Heat Transfer Equipment";
            // Uses the current heatTransfer value directly.
            pdc.Cells[r, 3].Text = heatTransfer.HeatTransferEquipment.ToString();
            r++;
            pdc.Cells[r, 1].Text = "Volume";
            pdc.Cells[r, 3].Text = Volume.Volume;
            pdc.Cells[r, 4].Text = Volume.Unit;
            r++;
            pdc.Cells[r, 1].Text = "Materials Of Construction";
            pdc.Cells[r, 3].Text = materialsOfConstruction.ToString();
            r++;
            r++;
            pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Operating Conditions";
            r++;
            pdc.Cells[r, 1].Text = "Temperature";
            pdc.Cells[r, 3].Text = Temperature.Temperature;
            pdc.Cells[r, 4].Text = Temperature.Unit;
            r++;
            pdc.Cells[r, 1].Text = "Pressure";
            pdc.Cells[r, 3].Text = Pressure.Pressure;
            pdc.Cells[r, 4].Text = Pressure.Unit;
            r++;
            r++;
            pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Mass Balance";
            // Right-aligns the value and unit columns from the starting row through the "Mass
            // Balance" heading. The reaction rows written afterwards keep their own alignment.
            for (int i = row; i <= r; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            var R1 = new Reaction();
            // Reactions are written from the heading row onward, and the helper returns the row to
            // continue from.
            r = this.reactionExtList.WriteReactionsPDC(r, pdc, this.reactionExtList.ReactionList);
            r++;
            return r;
        }
        /// <summary>
        /// Draws the vessel as one closed figure: half of the ellipse in a box at the top, the
        /// right side down to width/2 above the bottom, a slope to the bottom centre, a slope back
        /// up the left, and the left side up to the box. For a 0.75 by 1.5 inch symbol, with the
        /// top edge at 0 and the bottom at 1.5, the box is 0.25 tall, the sides run from 0.25 to
        /// 1.125 and the tip sits at (0.375, 1.5).
        /// </summary>
        protected  override void DrawShape(IRenderEngine engine)
        {
            Measurement.MeasurementUnit width1 = new Measurement.MeasurementUnit();
            width1 = this.BoundingRectangle.Width;

            Measurement.MeasurementUnit height1 = new Measurement.MeasurementUnit();
            // Takes the width, so the height of the top box, and where the sides start, both scale
            // with the width.
            height1 = this.BoundingRectangle.Width;

            Point2D LL1 = new Point2D();
            LL1.Y = this.BoundingRectangle.Top;
            LL1.X = this.BoundingRectangle.Left;
            Point2D LL2 = new Point2D();
            LL2.Y = this.BoundingRectangle.Top;
            LL2.X = this.BoundingRectangle.Right;
            Point2D LL3 = new Point2D();
            LL3.Y = this.BoundingRectangle.Bottom;
            LL3.X = this.BoundingRectangle.Left;
            Point2D LL4 = new Point2D();
            LL4.Y = this.BoundingRectangle.Bottom;
            LL4.X = this.BoundingRectangle.Right;

            var rect1 = new Rectangle2D(LL1.X, LL1.Y, (LL2.X - LL1.X), height1 / 3);

            Point2D StartPoint = new Point2D();
            Point2D EndPoint = new Point2D();

            //Geometry Arc
            var lArc = new Arc(rect1, 180, 180);
            //geometry line Right
            StartPoint.X = LL2.X;
            StartPoint.Y = LL2.Y + height1 / 3;

            EndPoint.X = LL4.X;
            EndPoint.Y = LL4.Y - width1 / 2;

            var line3 = new Line(StartPoint, EndPoint);


            //Twist the bottom
            StartPoint.X = LL4.X;
            StartPoint.Y = LL4.Y - width1 / 2;
            EndPoint.X = this.BoundingRectangle.Center.X;
            EndPoint.Y = this.BoundingRectangle.Bottom;

            var line4 = new Line(StartPoint, EndPoint);

            StartPoint.X = this.BoundingRectangle.Center.X;
            StartPoint.Y = this.BoundingRectangle.Bottom;

            EndPoint.X = LL3.X;
            EndPoint.Y = LL3.Y - width1 / 2;

            var line5 = new Line(StartPoint, EndPoint);

            StartPoint.X = LL3.X;
            StartPoint.Y = LL3.Y - width1 / 2;
            EndPoint.X = LL1.X;
            EndPoint.Y = LL1.Y + height1 / 3;

            var line6 = new Line(StartPoint, EndPoint);

            // Drawing the outline of the GeometryPrimitive

            var poly1 = new Polyspline();
            poly1.AddToTail(lArc);
            poly1.AddToTail(line3);
            poly1.AddToTail(line4);
            poly1.AddToTail(line5);
            poly1.AddToTail(line6);
            // Closing the figure joins the last line back to the start of the arc, so the outline
            // can be filled before it is stroked.
            poly1.CloseFigure(engine);

            Rendering.FillGeometryPrimitive(engine, poly1);
            Rendering.DrawGeometryPrimitive(engine, poly1);
        }

        protected override void DrawText(IRenderEngine engine
)
        {
            // Nothing is drawn for an empty tag or one that is a single space. Any other text,
            // including longer blanks, goes through RotateTag.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }

        /// <summary>
        /// Draws the tag text centred on EquipmentTagControlPoint, with a thin box around it. The
        /// font name, size and style are copied from the element's own style. Example: text
        /// measuring 1.0 by 0.2 at (2, 4.125) gets a box whose left edge is 1.5 and top edge is
        /// 4.025.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (var style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
                using (var fontDefault = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = fontDefault;
                    engine.Graphics.SetStyle(style);
                    IRenderGraphics graphics = engine.Graphics;
                    ParagraphText paragraphText = new ParagraphText("", Rectangle2D.Empty);
                    paragraphText.Text = this.equipmentTag;
                    Size2D textSize = Rendering.MeasureString(engine, this.equipmentTag);
                    paragraphText.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - textSize.Width / 2, this.EquipmentTagControlPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    // The angle is zero, so the rotation applied about the text centre leaves the
                    // text level.
                    Measurement.Angle tagAngle = new Measurement.Angle(0, Measurement.AngleUnitType.Degree);

                    // Saves the graphics state, because the rotation transform and outline weight
                    // are set directly on the shared graphics object. Restoring it afterwards
                    // keeps them from affecting later drawing.
                    IRenderGraphicsState graphicsState = graphics.SaveState();
                    TransformOperationQueue operationQueue = new TransformOperationQueue();

                    Point2D rotationalcenterpage = new Point2D();
                    if (paragraphText != null)
                    {
                        // The rotation centre is converted to page coordinates because the
                        // composite matrix is built in the graphics' unit type.
                        rotationalcenterpage = CoordinateConverter.WorldToPage(this, paragraphText.BoundingRectangle.Center);
                    }
                    if (paragraphText != null)
                    {
                        operationQueue.Enqueue(new TransformRotate(tagAngle, rotationalcenterpage));
                        graphics.Transform = operationQueue.GetCompositeMatrix(graphics.UnitType);
                        graphics.OutlineProperties.Weight = new LineWeight(new Measurement.MeasurementUnit(0.5, Measurement.MeasurementUnitType.Pixel));
                        CoordinateConverter.WorldToPage(this, paragraphText).RenderFill(graphics);
                        CoordinateConverter.WorldToPage(this, paragraphText.BoundingRectangle).RenderOutline(graphics);
                        graphics.RestoreState(graphicsState);
                    }
                }
            }

        }

        public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
        {
		// A process stream may not attach to a point described as "Data Point - Output", and a
		// routing connector may attach only to such a point. Every other pairing is decided by the
		// base class.
		if (plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
		{
			return false;
		}
		else if (plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
		{
			return false;
		}
		return base.CanGlue(plugPoint, connectionPoint);
	}
	/// <summary>
	/// Direct text editing on the canvas is off. The tag changes only through the EquipmentTag
	/// property.
	/// </summary>
	public override bool CanEditText()
        {
            return false;
        }

        //Handle Being Added to Diagram
        protected override void OnAddToDiagram(Document document)
        {

            base.OnAddToDiagram(document);
            // The design point gets the same list object as componentsList, so items added to
            // either one are visible through both.
            this.designpt.ComponentsList = this.componentsList;

            //Locally created variables for connection
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(output2);
                this.ConnectionPoints.Add(designpt);
            }

            Point2D p1 = new Point2D();
            p1 = this.BoundingRectangle.Center;
            // A tag not yet placed goes three quarters of the height below the centre. For a 1.5
            // inch tall symbol that is 1.125 inch below the centre.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = (this.BoundingRectangle.Height / 2) * 1.5;
            // The location is the centre plus the stored or default offset. Later resizes and
            // moves keep that offset through OnSizePositionChanged.
            p1.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = p1;
            PositionConnectionPoints();
        }
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handler runs first. Then the size is fixed, and only after that is the tag
            // placed, so it uses the final centre.
            base.OnSizePositionChanged(e);
            // When the size is still in pixels (not sized yet), it is reset to 0.75 by
            // 1.5 inches.
            if (this.Size.GetUnitType() == Measurement.MeasurementUnitType.Pixel)
            {
                // Assigning base.Size directly bypasses this class's Size setter, so no property
                // events are raised for this default.
                base.Size = new Size2D(new Measurement.MeasurementUnit(0.75, Measurement.MeasurementUnitType.Inch), new Measurement.MeasurementUnit(1.5, Measurement.MeasurementUnitType.Inch));
            }
            // The tag keeps its offset from the centre. For a centre of (2, 3) and an offset of
            // (0, 1.125), it lands at (2, 4.125).
            Point2D p1 = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            p1.X = p1.X + this.pTagControlPointOffset.X;
            p1.Y = p1.Y + this.pTagControlPointOffset.Y;
            pTagControlPointLocation = p1;

        }
        private void PositionConnectionPoints()
        {
        }

        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
        }


        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }


        //copy local variables
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copies its own state first. Here, only the tag location and offset are
            // assigned onto the copy.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // When the copy is not a CondensatePot, only the base state is transferred.
            if (!(shallowCopy is CondensatePot))
            {
                return;
            }
            ((shallowCopy as CondensatePot).pTagControlPointLocation) = (this.pTagControlPointLocation);
            ((shallowCopy as CondensatePot).pTagControlPointOffset) = (this.pTagControlPointOffset);
        }
	}
}
