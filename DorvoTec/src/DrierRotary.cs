/*
 * Represents a rotary dryer as a process-unit element on a diagram. It holds the unit's process
 * settings (solids moisture, suspended solids, temperature, pressure, energy balance, heat duty,
 * reactions) and saves them through a versioned archive. It draws the unit either as a labelled
 * block or as a box with an arrowed arc, plus a movable equipment tag. It also exports the
 * settings to XML and to spreadsheet sheets. When the element is added to a diagram,
 * OnAddToDiagram creates the connection points and places the tag. After that, every size or
 * position change puts the tag back at a stored offset from the centre. Dragging the tag and
 * loading from an archive both update that same offset. The two sheet exports fill an empty
 * equipment type from the process type and keep it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
    /// <summary>
    /// These attributes register the unit in the element library under the display name "Dryer
    /// Rotary". The property grid shows it through CycadElementTypeConverter.
    /// </summary>
    [CustomElementType("Dryer Rotary", "Chris", "Old Library")]
    [Description("Dryer Rotary")]
    [CycadElement("Dryer Rotary")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class DrierRotary : Custom2DElement, IProcessUnit, IProcessUnitResults, IReactor
    {
        private bool drawAsBlock;

        /// <summary>
        /// Holds the suspended-solids value in parts per million. ProcessDesignCriteria prints it
        /// next to a fixed "ppm" unit label.
        /// </summary>
        private double suspendedSolids;

        /// <summary>
        /// Created lazily in BuildControlPoints and then kept, so the callbacks can recognise it by
        /// reference.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Stores the tag position relative to the centre of the bounding rectangle. It is not
        /// written to the archive; it is rebuilt from the saved location on load. A zero value
        /// tells OnAddToDiagram that the tag has not been placed yet.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// Kept apart from the element's ConnectionPoints. Both constructors rebuild it because
        /// SerializeObjectInfo never writes it.
        /// </summary>
        private ConnectionPointCollection designPoints;
        private bool active = true;

        /// <summary>
        /// The four named process connections: plugs for the two inlets, jacks for the two outlets.
        /// Each is anchored at a compass position, and PositionConnectionPoints shifts it from that
        /// anchor by a fraction of the height.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.SouthWest, "Feed");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.SouthWest, "Gas In");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Jack, ElementPointPositionType.SouthEast, "Dry Solids");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Jack, ElementPointPositionType.North, "Wet Gas");
        /// <summary>
        /// The same design point instance goes into both DesignPoints and ConnectionPoints when the
        /// unit is first added to a diagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Plug, ElementPointPositionType.Center, "Design Point");
        /// <summary>
        /// A fixed caption returned by the Reactions property. The attached editor does the actual
        /// editing.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        /// <summary>
        /// Written as a single object in current archives. It is replaced wholesale on load and
        /// deep-cloned for copies. XmlProcessUnit writes its reactions after the energy balance
        /// list.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        private eReactorModel reactorModel = eReactorModel.Extent;
        private ValueAndPercentage solidsMoisture = new ValueAndPercentage();

        /// <summary>
        /// Starts at -1 until something assigns an ID. It is saved and loaded with the unit.
        /// </summary>
        private int processUnitID = -1;

        private string equipmentTag = "";
        private string equipmentDescription = "";

        /// <summary>
        /// Starts empty. EquipmentList and ProcessDesignCriteria copy processType into it on first
        /// export, and after that it is saved like any other field.
        /// </summary>
        private string equipmentType = "";

        private ArrayList componentsList = new ArrayList();

        /// <summary>
        /// Whatever is stored here is replaced each time the ProcessType getter runs.
        /// </summary>
        private string processType = "";
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// A placeholder of 0.5 cm by 0.5 cm. OnAddToDiagram and OnSizePositionChanged replace it
        /// with the centre plus the stored offset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeters);
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        /// <summary>
        /// This EnergyLoss instance is the one that is saved, exposed as HeatLoss, and passed to
        /// XmlHeatLoss during XML export.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        private int numberOf = 1;

        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        /// <summary>
        /// Sets a 0.5 pt outline before anything is drawn, then seeds the design point collection.
        /// </summary>
        public DrierRotary()
        {
            MeasurementUnit myLineWeight = new MeasurementUnit(0.5, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(myLineWeight);

            designPoints = new ConnectionPointCollection(this);
            // Ensures the design point is present once in the design point collection.
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// The archive constructor lets the base read the element first, then builds a fresh design
        /// point collection holding designpt, since this class never saves that collection.
        /// </summary>
        [Description("Constructor.")]
        protected DrierRotary(StructuredDeserializationArchive archive)
            : base(archive)
        {
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // This version number gates the optional reads in DeserializeObjectInfo; raising it
            // without adding a matching version check there makes older files misread every later
            // field.
            archive.WriteVersion(2, 0, 0, 5);

            archive.WriteObject(reactionExtList);

            archive.Write((int)reactorModel);
            archive.Write(processUnitID);
            archive.WriteObject(solidsMoisture);
            // Only the tag's location is saved. The offset is worked out again on load from this
            // location and the loaded bounding rectangle.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.Write(suspendedSolids);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((int)energyBalance);
            archive.WriteObject(heatTransferDuty);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.WriteObject(heatloss);
            archive.Write((int)designMode);
            archive.Write(numberOf);
            archive.Write((int)materialsOfConstruction);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            // The read order below must match the write order in SerializeObjectInfo field for
            // field; a new field goes at the end of both, with a version bump here and a version
            // check on read so older archives still load.
            int version = archive.ReadVersion(2, 0, 0, 5);
            // Older archives list the reactions one by one. They are appended to the list the
            // field initializer created, so that default list survives and grows.
            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int count = archive.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    // A stored object that is not a Reaction is added as null rather than skipped,
                    // so the list keeps the stored count.
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                // In current archives the whole stored object replaces the default list.
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // Enums are written as int and narrowed through short on read, so only enum values
            // that fit in a short round-trip unchanged.
            reactorModel = (eReactorModel)(short)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            solidsMoisture = archive.ReadObject() as ValueAndPercentage;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            suspendedSolids = archive.ReadDouble();
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            energyBalance = (eEnergyBalance)(short)archive.ReadInt32();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            heatloss = archive.ReadObject() as EnergyLoss;

            designMode = (eDesignMode)(short)archive.ReadInt32();
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                numberOf = archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                materialsOfConstruction = (eVesselMaterialsOfConstruction)(short)archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                drawAsBlock = archive.ReadBoolean();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                equipmentType = archive.ReadString();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                active = archive.ReadBoolean();
            }
        }

        /// <summary>
        /// Hides the base Text so that it carries its own grid attributes. The text is drawn only
        /// in block mode, centred in the unit by DrawShape.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        public new string Text
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Switching modes invalidates the element so the next draw takes the other DrawShape
        /// branch.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        public bool DrawAsBlock
        {
            get { return drawAsBlock; }
            set
            {
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Hides the base property to attach hook and record attributes. A change invalidates the
        /// element and is wrapped in change events.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Unlike the other appearance properties, this one passes true as the second argument of
        /// both change events.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Style")]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                if (Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Read-only. The layer collection itself is changed through the returned object.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }

        /// <summary>
        /// A size still measured in pixels is replaced with 2 cm by 1 cm by OnSizePositionChanged,
        /// so a value set here may not last.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Size")]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                if (base.Size != value)
                {
                    RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// The opacity change is wrapped in change events and invalidates the element.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Opacity")]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if (base.Opacity != value)
                {
                    RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// The events use the name "Pinpoint", spelled differently from the property.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Pinpoint")]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// The setter only swaps the field, with no events. Any point already added to DesignPoints
        /// or ConnectionPoints stays in those collections.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// Replaced without change events. Code that uses the old collection keeps its own
        /// reference to it.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get { return designPoints; }
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the grid. The setter accepts any list, null included, and raises no events.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set { componentsList = value; }
        }

        /// <summary>
        /// Returns a fixed name no matter how the unit is configured.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "Drier Rotary"; }
        }

        [Browsable(false)]
        public override string Description
        {
            get { return "Drier Rotary"; }
        }

        /// <summary>
        /// Changing this raises change events but does not invalidate, because drawing never reads
        /// it.
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Read-only in the property grid, but code can set it. The setter raises no events.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("ID the the currect unit.")]
        [ReadOnly(true)]
        public int ProcessUnitID
        {
            get { return processUnitID; }
            set
            {
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        [CycadElement]
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                // The type is taken from the text after the first '.' in ToString(); with no '.'
                // the index 1 access throws. The getter also overwrites whatever was set.
                string lstrName = this.ToString();
                // Example: a ToString result of "A.B" gives "B", and "A.B.C" also gives "B",
                // because only the second part is kept.
                string[] lstrParts = { "", "" };
                lstrParts = lstrName.Split('.');
                processType = lstrParts[1];

                return processType;
            }
            set
            {
                // A value set here lasts only until the next read of the property.
                if (processType != value)
                {
                    processType = value;
                }
            }
        }

        /// <summary>
        /// Raises both change events on every set, even when the value is the same. No range is
        /// enforced, so zero or a negative count is saved and printed as given.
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
        /// Changed without events. The value is saved and written to the XML export by name.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Changes are wrapped in change events. The stored instance is what XmlProcessUnit passes
        /// to XmlHeatLoss.
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
            set
            {
                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// Changed without events. It is saved by its integer value.
        /// </summary>
        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set
            {
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Marked XmlIgnore and has no setter. The grid shows the fixed caption, and the attached
        /// reaction editor works on the reaction list behind it.
        /// </summary>
        [XmlIgnore]
        [CycadElement]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get { return reactions; }
        }

        /// <summary>
        /// Hidden from the grid. Replacing the list raises change events with true as the second
        /// argument, as Style does.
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
                return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// The change events are raised under the name "Solids" rather than the property name.
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [Description("The moisture in the dried solids.")]
        public ValueAndPercentage SolidsMoisture
        {
            get { return solidsMoisture; }
            set
            {
                if (solidsMoisture != value)
                {
                    RaisePropertyChangingEvent("Solids");
                    solidsMoisture = value;
                    RaisePropertyChangedEvent("Solids");
                }
            }
        }

        /// <summary>
        /// Read-only; connection points are added to the returned collection, as OnAddToDiagram
        /// does.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("Sets the values for the Connection Points.")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
        }

        /// <summary>
        /// Invalidates without change events, because DrawText draws the tag from this field.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("Gets or sets the ProcessUnitID value.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
        /// Invalidates on change but raises no change events. The description is saved and copied
        /// to clones.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
        /// Both sheet exports fill an empty value from processType, so this may be set by an export
        /// as well as by the user.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

        /// <summary>
        /// EquipmentList writes this to the sheet as the enum name.
        /// </summary>
        [CycadElement]
        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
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

        /// <summary>
        /// The temperature and its unit travel together into the XML and both sheet exports. A
        /// copied unit gets its own clone.
        /// </summary>
        [CycadElement]
        [Category("Operating Conditions")]
        [Description("S/L Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        public TemperatureAndUnit Temperature
        {
            get { return temperature; }
            set
            {
                if (temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// Like Temperature, a copy gets its own clone, and the exports write the value and unit
        /// side by side.
        /// </summary>
        [CycadElement]
        [Category("Operating Conditions")]
        [Description("S/L Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        public PressureAndUnit Pressure
        {
            get { return pressure; }
            set
            {
                if (pressure != value)
                {
                    RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Saved as an integer and written to the XML energy balance list by enum name.
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
            set
            {
                if (energyBalance != value)
                {
                    RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// The sheet export joins the rate and unit with a space, unlike the comma used for
        /// temperature and pressure.
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
            set
            {
                if (heatTransferDuty != value)
                {
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// The change events carry the name "Suspended Solids", with a space.
        /// </summary>
        [CycadElement]
        [Description("The suspended solids in the moist gas in parts per million.")]
        [Category("Calculation")]
        public double SuspendedSolids
        {
            get { return suspendedSolids; }
            set
            {
                if (suspendedSolids != value)
                {
                    RaisePropertyChangingEvent("Suspended Solids");
                    suspendedSolids = value;
                    RaisePropertyChangedEvent("Suspended Solids");
                }
            }
        }

        /// <summary>
        /// Holds the tag's location in the element's world coordinates, which is the bounding
        /// centre plus the stored offset. Setting it wraps the change in both property and
        /// size/position events.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                Point2D newLoc = value;
                if (pTagControlPointLocation != newLoc)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = newLoc;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// Adds the tag control point after the base control points. Its Custom position means its
        /// location comes from GetElementPointLocationCallback rather than from an anchor.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();

            // The tag control point is created once and reused on every rebuild, so the reference
            // comparisons in the callbacks keep matching.
            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
                // The yellow fill marks the tag handle apart from the standard handles.
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }

        /// <summary>
        /// Only the tag point asks for custom callbacks here; every other point is left to the base
        /// class.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // Returns the stored world location, so the handle sits where RotateTag centres the
            // tag text.
            if (elementPoint == pTagControlPoint) return pTagControlPointLocation;
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every element point may be moved by any offset; the offset is never adjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag point is handled. Drags of any other point do nothing here and are not
        /// passed to the base. Example: a tag at centre plus (0, 0.75) cm dragged by (0.2, 0.1) cm
        /// ends at centre plus (0.2, 0.85), and that becomes the new offset.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                Point2D newLoc = EquipmentTagControlPoint;
                newLoc.Offset((Point2D)offset);
                // The offset from the centre is stored before the new location is set, so the next
                // size or position change puts the tag back at this same relative place.
                pTagControlPointOffset.X = newLoc.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = newLoc.Y - BoundingRectangle.Center.Y;
                // Setting through the property raises the size/position events, which in turn run
                // OnSizePositionChanged and recompute the location from the offset just stored.
                EquipmentTagControlPoint = newLoc;
            }
        }

        /// <summary>
        /// Runs each time the unit is placed on a diagram. The default points and the tag placement
        /// apply only to a unit with no connection points yet, while the connection point offsets
        /// are recalculated on every add.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            // The default connection points and the design point are added only to a unit that has
            // none, so a restored or copied unit keeps its own points.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(designpt);
                Point2D tagLocation = BoundingRectangle.Center;
                // Puts the tag below the centre by three quarters of the element height; for a 1 cm
                // high unit the tag sits 0.75 cm below centre. Only the first add places it, and
                // only when no offset is stored (a pasted copy keeps its own).
                if (pTagControlPointOffset == new Point2D())
                    pTagControlPointOffset.Y = BoundingRectangle.Height / 2.0 * 1.5;
                tagLocation.Offset(pTagControlPointOffset);
                pTagControlPointLocation = tagLocation;
            }
            // This is the only caller of PositionConnectionPoints, so the offsets reflect the
            // height at add time and are not recalculated after a later resize.
            PositionConnectionPoints();
        }

        /// <summary>
        /// The base handler runs first. Then a pixel-sized unit is given its default size before
        /// the tag is placed from the centre. Example: centre (3, 2) cm and offset (0, 0.75) cm put
        /// the tag at (3, 2.75) cm.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced with a fixed 2 cm by 1 cm; setting base.Size
            // bypasses the Size property, so no property-change events are raised for it.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(2.0, MeasurementUnitType.Centimeters),
                    new MeasurementUnit(1.0, MeasurementUnitType.Centimeters));
            }
            // The tag keeps its offset from the centre, so moving or resizing the unit carries the
            // tag with it.
            Point2D tagLocation = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            tagLocation.X = tagLocation.X + pTagControlPointOffset.X;
            tagLocation.Y = tagLocation.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = tagLocation;
        }

        /// <summary>
        /// Each point's offset is ±20% of the height from its anchor; with a 1 cm height input1 and
        /// output1 sit 0.2 cm up and input2 and output2 0.2 cm down. The shared location object is
        /// reset to zero before each point.
        /// </summary>
        private void PositionConnectionPoints()
        {
            // The height is read once, so all four offsets scale from the same value. Only Y is
            // shifted; X stays 0 relative to each anchor.
            MeasurementUnit boundingHeight = BoundingRectangle.Height;

            // One Point2D is reused across the four points, and a new Point2DExtended is built
            // from it for each assignment.
            Point2D location = new Point2D();
            if (input1 != null)
            {
                location.X = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y -= (boundingHeight * 0.20);
                input1.Offset = new Point2DExtended(location);
            }
            if (input2 != null)
            {
                location.X = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y += (boundingHeight * 0.20);
                input2.Offset = new Point2DExtended(location);
            }
            if (output1 != null)
            {
                location.X = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y -= (boundingHeight * 0.20);
                output1.Offset = new Point2DExtended(location);
            }
            if (output2 != null)
            {
                location.X = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y = new MeasurementUnit(0.0, MeasurementUnitType.Centimeters);
                location.Y += (boundingHeight * 0.20);
                output2.Offset = new Point2DExtended(location);
            }
        }

        /// <summary>
        /// Builds a ParameterList element under node in this order: cake moisture, suspended
        /// solids, design mode, temperature, pressure, an EnergyBalanceList child, then the
        /// reactions. The new elements come from node's owner document so they can be appended to
        /// node.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml processXml = new CycadXml();
            // The solids moisture is exported under the label "Cake Moisture", using its
            // percentage and unit.
            processXml.AppendXmlParameterNode(parameterList, "Cake Moisture", solidsMoisture.Percentage, solidsMoisture.Unit);
            processXml.AppendXmlParameterNode(parameterList, "Suspended Solids", suspendedSolids.ToString(), "");
            processXml.AppendXmlParameterNode(parameterList, "Design Mode", designMode.ToString(), "");
            processXml.AppendXmlParameterNode(parameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
            processXml.AppendXmlParameterNode(parameterList, "Pressure", Pressure.Pressure, Pressure.Unit);
            XmlElement heatBalList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            processXml.AppendXmlParameterNode(heatBalList, "Energy Balance", energyBalance.ToString(), "");
            processXml.AppendXmlParameterNode(heatBalList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // A throwaway EnergyLoss only provides the XmlHeatLoss call. The data written comes
            // from this unit's heatloss, passed as the argument.
            EnergyLoss heatLossGroupParam = new EnergyLoss();
            heatLossGroupParam.XmlHeatLoss(heatloss, heatBalList);
            parameterList.AppendChild(heatBalList);
            // The reaction list writes its own nodes straight into parameterList, after the energy
            // balance list has been appended.
            reactionExtList.XmlWriteReactions(parameterList);
            node.AppendChild(parameterList);
        }

        /// <summary>
        /// Fills one equipment-list row starting one column right of col; one column after the type
        /// is deliberately left blank. Returns the row unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // With col = 0 the cells are: 1 type, 2 blank, 3 temperature, 4 pressure, 5 inlet
            // volume, 6 design volume, 7 materials, 8 mass in, 9 mass out, 10 out minus in, 11
            // heat duty.
            int column = col;
            int rows = row;
            column++;
            // An empty equipment type is filled in from processType on first export and kept
            // afterwards, so this export changes the unit's state.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[rows, column].Text = equipmentType;
            column++;
            column++;
            shv.Cells[rows, column].Text = Temperature.Temperature + ", " + Temperature.Unit;
            column++;
            shv.Cells[rows, column].Text = Pressure.Pressure + ", " + Pressure.Unit;
            column++;
            shv.Cells[rows, column].Text = VolumeToUnit();
            column++;
            shv.Cells[rows, column].Text = VolumeDesignToUnit();
            column++;
            shv.Cells[rows, column].Text = MaterialsOfConstruction.ToString();
            double inStream = 0;
            double outStream = 0;
            // One number format with four decimal places is shared by the three mass cells.
            NumberCellType numberCellType = new NumberCellType();
            numberCellType.DecimalPlaces = 4;
            column++;
            inStream = MassToUnit();
            shv.Cells[rows, column].Value = MassToUnit();
            shv.Cells[rows, column].CellType = numberCellType;
            column++;
            outStream = MassFromUnit();
            shv.Cells[rows, column].Value = outStream;
            shv.Cells[rows, column].CellType = numberCellType;
            column++;
            // The last mass cell is the outlet total minus the inlet total for this unit.
            shv.Cells[rows, column].Value = (outStream - inStream);
            shv.Cells[rows, column].CellType = numberCellType;
            column++;
            shv.Cells[rows, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            return rows;
        }

        /// <summary>
        /// Each call creates a new flow helper and passes this unit to it, so the mass totals come
        /// from the helper and not from fields stored here.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit massFlows = new MassAndEnergyFlowsProcessUnit();
            return massFlows.MassToUnit(this);
        }

        /// <summary>
        /// Works like MassToUnit, but asks the helper for the total leaving the unit.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit massFlows = new MassAndEnergyFlowsProcessUnit();
            return massFlows.MassFromUnit(this);
        }

        /// <summary>
        /// Formats the inlet volume flow to two decimals and appends the helper's volume units. For
        /// example, 3.14159 becomes "3.14, " followed by the unit text.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit massFlows = new MassAndEnergyFlowsProcessUnit();
            int decplace = 2;
            string roundoff = "{0:f" + decplace.ToString() + "}";
            double volumeFlow = massFlows.VolumeToUnit(this);
            string storeUnits = massFlows.ProcessStreamVolumeUnits();
            return string.Format(roundoff, volumeFlow) + ", " + storeUnits;
        }

        /// <summary>
        /// Same formatting as VolumeToUnit, applied to the helper's design volume flow.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit massFlows = new MassAndEnergyFlowsProcessUnit();
            int decplace = 2;
            string roundoff = "{0:f" + decplace.ToString() + "}";
            double volumeFlow = massFlows.VolumeDesignToUnit(this);
            string storeUnits = massFlows.ProcessStreamVolumeUnits();
            return string.Format(roundoff, volumeFlow) + ", " + storeUnits;
        }

        /// <summary>
        /// Writes the design-criteria block two rows below row, with labels in column 1, values in
        /// column 3 and units in column 4, and returns the row just past the block.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // With row = 5: the Equipment header is at 7, Type at 8, Number of units at 9,
            // Operating Conditions at 11, Temperature at 12, Pressure at 13, Mass Balance at 15,
            // Suspended Solids at 16, Solids Moisture at 17, and 18 is returned.
            int rows = 0;
            rows = row;
            rows++;
            rows++;
            pdc.Cells[rows, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rows, 1].Text = "Equipment";
            rows++;
            pdc.Cells[rows, 1].Text = "Type";
            // The same first-use fill as in EquipmentList, so either export sets the type.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[rows, 3].Text = equipmentType;
            rows++;
            pdc.Cells[rows, 1].Text = "Number of units";
            pdc.Cells[rows, 3].Text = numberOf.ToString();
            rows++;
            rows++;
            pdc.Cells[rows, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rows, 1].Text = "Operating Conditions";
            rows++;
            pdc.Cells[rows, 1].Text = "Temperature";
            pdc.Cells[rows, 3].Text = Temperature.Temperature;
            pdc.Cells[rows, 4].Text = Temperature.Unit;
            rows++;
            pdc.Cells[rows, 1].Text = "Pressure";
            pdc.Cells[rows, 3].Text = Pressure.Pressure;
            pdc.Cells[rows, 4].Text = Pressure.Unit;
            rows++;
            rows++;
            pdc.Cells[rows, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rows, 1].Text = "Mass Balance";

            rows++;
            pdc.Cells[rows, 1].Text = "Suspended Solids in Moist Gas";
            // The ppm value is printed with the default double formatting, not a fixed number of
            // decimals.
            pdc.Cells[rows, 3].Text = suspendedSolids.ToString();
            pdc.Cells[rows, 4].Text = "ppm";
            rows++;
            pdc.Cells[rows, 1].Text = "Solids Moisture";
            pdc.Cells[rows, 3].Text = solidsMoisture.Percentage;
            pdc.Cells[rows, 4].Text = solidsMoisture.Unit;
            rows++;

            // Right-aligns the value and unit columns for every row from the starting row through
            // the returned row, inclusive.
            for (int alignRow = row; alignRow <= rows; alignRow++)
            {
                pdc.Cells[alignRow, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[alignRow, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            return rows;
        }

        /// <summary>
        /// The Text property is drawn only in block mode. In symbol mode the outline and the arc
        /// are the whole shape, and the tag is left to DrawText.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Block mode draws a filled rectangle with the Text property centred inside it;
            // otherwise the symbol is drawn as a rectangle with an arrowed arc.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;
                Angle prefAngle = new Angle(0, AngleUnitType.Degrees);
                // The graphics state is saved before the transform changes and restored after the
                // text is drawn, so the transform does not reach later drawing.
                IRenderGraphicsState state = graphics.SaveState();
                TransformOperationQueue transformqueue = new TransformOperationQueue();
                Point2D center = new Point2D();
                ParagraphText text = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (text != null)
                {
                    Size2D stringSize = IxdaLio.CycadDOM.Rendering.MeasureString(engine, text.Text);
                    Rectangle2D aBounds = new Rectangle2D(BoundingRectangle.Center.X - (stringSize.Width / 2), BoundingRectangle.Center.Y - (stringSize.Height / 2), stringSize.Width, stringSize.Height);
                    text.BoundingRectangle = BoundingRectangle;
                    center = text.BoundingRectangle.Center;
                    // The angle is zero, so the rotation about the text centre leaves the text
                    // unrotated.
                    transformqueue.Enqueue(new TransformRotate(prefAngle, center));
                    graphics.Transform = transformqueue.GetCompositeMatrix(graphics.UnitType);

                    Point2D ctr = new Point2D();
                    ctr.X = text.BoundingRectangle.Center.X;
                    ctr.Y = text.BoundingRectangle.Center.Y;
                    ctr = GetTransformedPoint(ctr);
                    // The final text box has the unit's own size, centred on the transformed
                    // centre. The paragraph therefore lays out across the whole block rather than
                    // within the measured string size.
                    aBounds = new Rectangle2D(ctr.X - BoundingRectangle.Width / 2, ctr.Y - BoundingRectangle.Height / 2, BoundingRectangle.Width, BoundingRectangle.Height);
                    text.BoundingRectangle = aBounds;

                    CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
                }

                graphics.RestoreState(state);
            }
            else
            {
                // Example: a unit at left 0, top 0, 4 cm wide and 2 cm high gives an arc box at X
                // -0.4, Y -1, 3.2 cm wide and 4 cm high.
                Point2D topLeft = new Point2D();
                topLeft.Y = BoundingRectangle.Top;
                topLeft.X = BoundingRectangle.Left;

                Rendering.DrawRectangle(engine, BoundingRectangle);
                // The arc's box is 80% of the width, starts 10% of the width left of the unit and
                // is twice the unit height, centred vertically on the top edge; it sweeps -140
                // degrees from 70 degrees.
                ElementArc bCay = new ElementArc(new Rectangle2D()
                {
                    X = topLeft.X - (BoundingRectangle.Width * 0.1),
                    Y = topLeft.Y - (BoundingRectangle.Height * 1) + (BoundingRectangle.Height / 2),
                    Width = BoundingRectangle.Width * 0.8,
                    Height = BoundingRectangle.Height * 2
                }, 70f, -140f)
                {
                    // The outline style puts a filled arrowhead on the end of the arc and draws it
                    // at 0.75 pt.
                    Style = { OutlineProperties = { EndCap = LineCap.ArrowFilled, Weight=new LineWeight(new MeasurementUnit(0.75,MeasurementUnitType.Point))} }
                };

                bCay.Render(engine);
            }
        }

        /// <summary>
        /// Draws only the equipment tag; the block text is handled in DrawShape.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // A tag that is empty or a single space is not drawn at all.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }

        private void RotateTag(IRenderEngine engine)
        {
            // A temporary style copies the element's font name, size and style, with top and near
            // alignment. The using blocks release both the style and the font after drawing.
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                textStyle.OutlineProperties.Weight = LineWeight.Thin;
                using (Font font = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = font;
                    engine.Graphics.SetStyle(textStyle);

                    IRenderGraphics graphics = engine.Graphics;

                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = equipmentTag;
                    // Example: a tag point at (5, 3) cm and a text size of 2 by 0.5 cm give a box
                    // from (4, 2.75) cm, 2 cm wide and 0.5 cm high.
                    Size2D stringSize = IxdaLio.CycadDOM.Rendering.MeasureString(engine, equipmentTag);
                    // The tag text is centred on the tag control point, using its measured size.
                    text.BoundingRectangle = new Rectangle2D(
                        EquipmentTagControlPoint.X - (stringSize.Width / 2), EquipmentTagControlPoint.Y - (stringSize.Height / 2),
                        stringSize.Width, stringSize.Height);

                    Angle prefAngle = new Angle(0, AngleUnitType.Degrees);
                    // The graphics state is saved before the transform is changed and restored
                    // afterwards, so the rotation and line weight do not carry over into later
                    // drawing.
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue transformqueue = new TransformOperationQueue();
                    Point2D center = new Point2D();
                    if (text != null) center = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                    if (text == null) return;
                    // As in DrawShape, the angle is zero, so the text stays horizontal. Its centre
                    // is first converted to page coordinates.
                    transformqueue.Enqueue(new TransformRotate(prefAngle, center));
                    graphics.Transform = transformqueue.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));

                    CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
                    // Draws a 0.5 pt frame around the tag's text box after the filled text.
                    CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);

                    graphics.RestoreState(state);
                }
            }
        }

        /// <summary >
        /// Hook up ConnectionPoints events
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            // Adds no handling of its own beyond the base class.
            base.HookConnectionPointsEvents();
        }

        /// <summary >
        /// Handles plug connection points to jack connection points
        /// </summary>
        /// <param name="connectionPoint"> Connection point being connected</param>
        /// <param name="plugPoint"> Plug being connected</param>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
        }

        /// <summary >
        /// Handles plug connection points being disconnected from their jack connection points
        /// </summary >
        /// <param name="connectionPoint"> Connection point being disconnected</param>
        /// <param name="plugPoint"> Plug being disconnected</param>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }

        /// <summary>
        /// Field values and clones are assigned to the copy after the base has copied the element.
        /// Temperature, Pressure, EnergyBalance, ProcessType, Style and Size are set through the
        /// copy's properties, so the copy raises its own change events for them.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Reference-type values such as the reaction list, temperature, pressure, heat duty
            // and style are cloned so the copy does not share them.
            if (shallowCopy is DrierRotary == false) return;
            (shallowCopy as DrierRotary).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as DrierRotary).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as DrierRotary).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as DrierRotary).EnergyBalance = energyBalance;
            (shallowCopy as DrierRotary).designMode = designMode;
            (shallowCopy as DrierRotary).equipmentTag = equipmentTag;
            (shallowCopy as DrierRotary).equipmentDescription = equipmentDescription;
            (shallowCopy as DrierRotary).ProcessType = processType;
            (shallowCopy as DrierRotary).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as DrierRotary).Style = (Style)Style.Clone();
            (shallowCopy as DrierRotary).Size = Size;
            (shallowCopy as DrierRotary).equipmentType = equipmentType;
            (shallowCopy as DrierRotary).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as DrierRotary).pTagControlPointOffset = pTagControlPointOffset;
        }
        /// <summary>
        /// The element's text is not edited in place on the diagram.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
    }
}
