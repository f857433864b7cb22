/*
 * Models a dryer as a process unit on a diagram and keeps its operating, mass-balance and design
 * values. It draws either as a rectangle with a peaked top or as a plain block holding its Text,
 * and places a movable equipment tag. Values leave through the archive write/read pair, an XML
 * parameter export and two spreadsheet writers. The tag position lives in two shared fields,
 * pTagControlPointLocation and pTagControlPointOffset. Deserialization, OnAddToDiagram,
 * MoveElementPointCallback and OnSizePositionChanged all update them, and the location is always
 * rebuilt as the bounding centre plus the offset. Default connection points are attached only when
 * the unit is first added to a diagram with an empty collection.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using static IxdaLio.CycadDOM.Rendering;

namespace DorvoTec
{
    /// <summary>
    /// The attributes register the element type with the diagram library and the property grid.
    /// CycadElementTypeConverter handles conversion of the element in the grid.
    /// </summary>
    [CustomElementTypeAttribute("Dryer", "Sam", "Old Library")]
    [Description("Dryer")]
    [CycadElement("Dryer")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class Dryer : Custom2DElement, IProcessUnit, IProcessUnitResults, IReactor
    {
        /// <summary>
        /// This selects the branch taken in DrawShape: true draws a plain block with Text centred
        /// in it, false draws the peaked outline. It has been serialized since format version
        /// 1.0.0.3.
        /// </summary>
        private bool drawAsBlock;
        /// <summary>
        /// This is created lazily by BuildControlPoints and afterwards compared by reference in the
        /// element point callbacks, so it must stay the same instance for the element's lifetime.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// This is the tag's displacement from the bounding rectangle's centre. OnAddToDiagram
        /// treats a value equal to new Point2D() as unset and gives it a default then.
        /// </summary>
        private Point2D pTagControlPointOffset;
        private ConnectionPointCollection designPoints;
        private bool active = true;
        /// <summary>
        /// These four points are only placed into ConnectionPoints by OnAddToDiagram when that
        /// collection is empty. PositionConnectionPoints sets their offsets.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Feed");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Gas In");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Dry Solids");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Top, "Wet Gas");
        /// <summary>
        /// The same instance is added both to designPoints, in the constructors, and to
        /// ConnectionPoints, in OnAddToDiagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");
        /// <summary>
        /// This is the fixed text returned by the Reactions property, which has no setter.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// The reactor model is serialized as its Int32 value, so renumbering eReactorModel members
        /// would change what saved files mean.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.Extent;
        private ValueAndPercentage solidsMoisture = new ValueAndPercentage();
        /// <summary>
        /// This stays -1 until something assigns ProcessUnitID, and it is serialized as written.
        /// </summary>
        private int processUnitID = -1;
        private string equipmentTag = string.Empty;
        private string equipmentDescription = string.Empty;
        private string equipmentType = string.Empty;
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// The ProcessType getter overwrites this with a value taken from ToString(). EquipmentList
        /// and ProcessDesignCriteria copy it into an empty equipmentType.
        /// </summary>
        private string processType = string.Empty;
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// This starting location is replaced when the unit is first added to a diagram, on
        /// deserialization and after every size or position change.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Micrometer);
        private double suspendedSolids;
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyLoss heatloss = new EnergyLoss();
        private int numberOf = 1;
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        public Dryer()
        {
            // The outline weight is fixed at 0.5 point for a newly created element. The
            // deserialization constructor does not set it, so a loaded element keeps the weight
            // restored by the base archive.
            MeasurementUnit olWeight = new MeasurementUnit(0.5, MeasurementUnitType.Point);

            this.Style.OutlineProperties.Weight = new LineWeight(olWeight);
            // The collection is bound to this element, and the single design point is added when
            // it is empty.
            this.designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                this.designPoints.Add(this.designpt);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected Dryer(StructuredDeserializationArchive archive)
        : base(archive)
        {
            // Design points are not part of the archive data, so a loaded element rebuilds the
            // collection with its own design point here.
            this.designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                this.designPoints.Add(this.designpt);
            }
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base element data is written first, matching the base read that opens
            // DeserializeObjectInfo.
            base.SerializeObjectInfo(archive);

            // The write order below must match the read order in DeserializeObjectInfo exactly.
            // New fields go at the end, and the version passed here and to ReadVersion must be
            // raised together.
            archive.WriteVersion(2, 0, 0, 5);
            archive.WriteObject(this.reactionExtList);
            // Enum fields are written as Int32 values. Renumbering eReactorModel, eEnergyBalance,
            // eDesignMode or eVesselMaterialsOfConstruction members would change how existing
            // files load.
            archive.Write((Int32)this.reactorModel);
            archive.Write(this.processUnitID);
            archive.WriteObject(this.solidsMoisture);
            // Only the tag's location is written. DeserializeObjectInfo rebuilds the offset from
            // it and the bounding centre.
            DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
            archive.Write(this.suspendedSolids);
            archive.WriteObject(this.temperature);
            archive.WriteObject(this.pressure);
            archive.Write((Int32)this.energyBalance);
            archive.WriteObject(this.heatTransferDuty);
            archive.Write(this.equipmentTag);
            archive.Write(this.equipmentDescription);
            archive.WriteObject(this.heatloss);
            archive.Write((Int32)this.designMode);

            // Version 1.0.0.1
            archive.Write(this.numberOf);

            // Version 1.0.0.2
            archive.Write((Int32)this.materialsOfConstruction);

            // Version 1.0.0.3
            archive.Write(this.drawAsBlock);

            // Version 1.0.0.4
            archive.Write(this.equipmentType);

            // Version 1.0.0.5
            archive.Write(this.active);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base data must be read first so that BoundingRectangle is already restored when
            // the tag offset is rebuilt further down.
            base.DeserializeObjectInfo(archive);

            // The version read here decides which of the later optional fields are present in the
            // stream.
            int version = archive.ReadVersion(2, 0, 0, 5);

            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int count = archive.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // The as cast turns an object that is not a Reaction into null, and that null
                    // is still added to the list.
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            // Field reads must stay in the same order as the writes in SerializeObjectInfo,
            // because the archive has no field names to realign on.
            this.reactorModel = (eReactorModel)archive.ReadInt32();
            this.processUnitID = archive.ReadInt32();
            this.solidsMoisture = archive.ReadObject() as ValueAndPercentage;
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
            // For example, with a bounding centre of (2, 3) and a stored location of (2, 4.5), the
            // rebuilt offset above is (0, 1.5).
            this.suspendedSolids = archive.ReadDouble();
            this.temperature = archive.ReadObject() as TemperatureAndUnit;
            this.pressure = archive.ReadObject() as PressureAndUnit;
            this.energyBalance = (eEnergyBalance)archive.ReadInt32();
            this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();
            this.heatloss = archive.ReadObject() as EnergyLoss;
            // Every field up to designMode is read unconditionally, so these fields form the part
            // that all supported versions share.
            this.designMode = (eDesignMode)archive.ReadInt32();

            // Each block below reads one field that was appended in a later format version. Older
            // archives keep the field initializer's value (numberOf 1, MildSteel, not drawn as a
            // block, empty type, active).
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                this.numberOf = archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.drawAsBlock = archive.ReadBoolean();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                this.equipmentType = archive.ReadString();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                this.active = archive.ReadBoolean();
            }
        }

        /// <summary>
        /// This re-exposes base.Text with grid and recording attributes. DrawShape uses Text as the
        /// label in block mode.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [CycadElement]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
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
                    // The setter raises changing, assigns, invalidates and then raises changed, so
                    // listeners to the changed event already see the new value and a pending
                    // repaint.
                    this.RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Toggling this only switches the shape drawn. Connection points and the tag are
        /// unaffected.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
        public bool DrawAsBlock
        {
            get
            {
                return this.drawAsBlock;
            }

            set
            {
                if (this.drawAsBlock != value)
                {
                    this.RaisePropertyChangingEvent("DrawAsBlock");
                    this.drawAsBlock = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// This re-exposes base.Visible. Only a real change raises events and invalidates.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [CycadElement]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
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
        /// This is compared through the property getter, and unlike Text, Visible and Size, its
        /// events pass true as the second argument.
        /// </summary>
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
                if (this.Style != value)
                {
                    this.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// This read-only wrapper re-exposes base.Layers under the Appearance category. It has no
        /// setter.
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }

        /// <summary>
        /// This setter raises events and invalidates. OnSizePositionChanged may still replace a
        /// pixel-unit size with a fixed inch size without raising property events.
        /// </summary>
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
                    this.RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// Opacity follows the same changing, assign, invalidate, changed pattern as the other
        /// appearance properties.
        /// </summary>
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
                    this.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// The event name passed here is "Pinpoint", which differs in case from the property name
        /// PinPoint.
        /// </summary>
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
                    this.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// The setter only swaps the field. designPoints and ConnectionPoints keep whatever
        /// instance was added to them earlier, and no events are raised.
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
        /// The setter replaces the list reference with no events, so callers holding the old list
        /// no longer see the unit's list.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return this.componentsList;
            }

            set
            {
                this.componentsList = value;
            }
        }

        /// <summary>
        /// This is a fixed name that does not depend on ToString() or processType.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "Dryer"; }
        }

        [Browsable(false)]
        public override string Description
        {
            get { return "Drier"; }
        }

        /// <summary>
        /// This re-exposes base.ConnectionPoints. OnAddToDiagram fills it the first time it is
        /// empty.
        /// </summary>
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit")]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        /// <summary>
        /// Active raises change events but does not invalidate. It is serialized last, from format
        /// version 1.0.0.5.
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [Category("Calculation")]
        [CycadElement]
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
                    this.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// This is read-only in the property grid but settable from code. The setter assigns
        /// without raising events.
        /// </summary>
        [Description("ID the the currect unit.")]
        [Category("Process Unit")]
        [ReadOnly(true)]
        [CycadElement]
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

        /// <summary>
        /// Reading this property has a side effect on processType, which the later fallbacks for
        /// equipmentType depend on.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                // This takes the second dot-separated part of ToString(), so ToString() must
                // contain at least one '.'. For example, "DorvoTec.Dryer" gives
                // "Dryer". The result also overwrites the processType field that EquipmentList and
                // ProcessDesignCriteria fall back on.
                string s = this.ToString();
                string[] stringList = new string[2];
                stringList = s.Split('.');
                processType = stringList[1];
                return processType;
            }
            // A value set here survives only until the next get, which recomputes it from
            // ToString(). CloneInternals sets the copy's value through this setter.
            set
            {
                if (this.processType != value)
                {
                    this.processType = value;
                }
            }
        }

        /// <summary>
        /// NumberOf is written by ProcessDesignCriteria as "Number of units" and serialized from
        /// version 1.0.0.1.
        /// </summary>
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        [CycadElement]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }
            set
            {
                // Unlike most setters here, the change events are raised even when the value is
                // unchanged.
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Design mode is changed without events. It is exported to XML as its enum name and
        /// serialized as an Int32.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return this.designMode;
            }

            set
            {
                if (this.designMode != value)
                {
                    this.designMode = value;
                }
            }
        }

        /// <summary>
        /// A new EnergyLoss is created at construction. XmlProcessUnit writes this instance into
        /// the energy balance list.
        /// </summary>
        [Category("EnergyBalance")]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        [CycadElement]
        public EnergyLoss HeatLoss
        {
            get
            {
                return this.heatloss;
            }
            set
            {
                if (this.heatloss != value)
                {
                    this.RaisePropertyChangingEvent("HeatLoss");
                    this.heatloss = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// Only a changed value is stored, and no events are raised.
        /// </summary>
        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return this.reactorModel; }
            set
            {
                if (this.reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Only a getter is defined, so the value shown is always the reactions field. The Editor
        /// attribute attaches UIReactionEventEditor to it in the property grid.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [CycadElement]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {
            get
            {
                return this.reactions;
            }
        }

        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // This returns the field either way. It may be null if an archive read produced no
                // ReactionExtList.
                if (this.reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                return null;
            }
            // Replacing the list raises events with true as the second argument. It does not
            // invalidate, since drawing does not use reactions.
            set
            {
                if (this.reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// The events use the name "Solids" rather than "SolidsMoisture", so listeners matching on
        /// the property name must use that string.
        /// </summary>
        [Description("The moisture in the dried solids.")]
        [CycadElement]
        [Category("Calculation")]
        public ValueAndPercentage SolidsMoisture
        {
            get
            {
                return this.solidsMoisture;
            }
            // XmlProcessUnit and ProcessDesignCriteria read Percentage and Unit from the instance
            // held here.
            set
            {
                if (this.solidsMoisture != value)
                {
                    this.RaisePropertyChangingEvent("Solids");
                    this.solidsMoisture = value;
                    this.RaisePropertyChangedEvent("Solids");
                }
            }
        }

        /// <summary>
        /// DrawText draws this tag, so a change invalidates. No property events are raised.
        /// </summary>
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        [Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement]
        [Category("Process Unit")]
        public string EquipmentTag
        {
            get
            {
                return this.equipmentTag;
            }
            set
            {
                if (this.equipmentTag != value)
                {
                    this.equipmentTag = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// DesignPoints is set without events. The constructors fill it with designpt when empty.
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
        /// A changed description invalidates the element but raises no events. It is serialized
        /// with the core fields.
        /// </summary>
        [Description("A description of the equipment.")]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        [CycadElement]
        [Category("Process Unit")]
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescription;
            }
            set
            {
                if (this.equipmentDescription != value)
                {
                    this.equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// When this is empty, EquipmentList and ProcessDesignCriteria overwrite it with
        /// processType before writing.
        /// </summary>
        [Description("The type, model or additional name of the equipment.")]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        [CycadElement]
        [Category("Process Unit")]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }
            set
            {
                if (this.equipmentType != value)
                {
                    this.equipmentType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The materials value is written to EquipmentList as its enum name and serialized from
        /// version 1.0.0.2.
        /// </summary>
        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [CycadElement]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return this.materialsOfConstruction;
            }
            set
            {
                if (this.materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    this.materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// XmlProcessUnit, EquipmentList and ProcessDesignCriteria read the Temperature and Unit
        /// strings from this object.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("S/L Temperature")]
        [CycadElement]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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
                    this.RaisePropertyChangingEvent("Temperature", true);
                    this.temperature = value;
                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// XmlProcessUnit, EquipmentList and ProcessDesignCriteria read Pressure and Unit from this
        /// object in the same way.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("S/L Pressure")]
        [CycadElement]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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
                    this.RaisePropertyChangingEvent("Pressure", true);
                    this.pressure = value;
                    this.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// EnergyBalance defaults to Isothermal. It is exported to XML as its enum name inside
        /// EnergyBalanceList.
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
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
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// The duty is written to XML, to the last EquipmentList column as "rate unit", and is
        /// cloned in CloneInternals.
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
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
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// The event name "Suspended Solids" contains a space. ProcessDesignCriteria labels the
        /// value in ppm.
        /// </summary>
        [Description("The suspended solids in the moist gas in parts per million.")]
        [CycadElement]
        [Category("Calculation")]
        public double SuspendedSolids
        {
            get { return this.suspendedSolids; }
            set
            {
                if (this.suspendedSolids != value)
                {
                    this.RaisePropertyChangingEvent("Suspended Solids");
                    this.suspendedSolids = value;
                    this.RaisePropertyChangedEvent("Suspended Solids");
                }
            }
        }

        /// <summary>
        /// This is read-only in the grid. The tag is moved by dragging its control point, which
        /// reaches the setter through MoveElementPointCallback.
        /// </summary>
        [ReadOnly(true)]
        [Description("Position of the TagControlPoint")]
        [Category("Process Unit")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return this.pTagControlPointLocation;
            }
            set
            {
                // Setting this raises size/position events, so OnSizePositionChanged runs and
                // recomputes the location from the centre plus pTagControlPointOffset.
                Point2D pt = value;
                if (this.pTagControlPointLocation != pt)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = pt;
                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        protected override ControlPointCollection BuildControlPoints()
        {
            // The base points come first and the tag point is appended after them on every
            // rebuild.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            // The tag control point is created only once. Later rebuilds add the same
            // instance, so reference comparisons in the callbacks below keep matching.
            if (this.pTagControlPoint == null)
            {
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Text, Point2DExtended.Empty);
                // The yellow fill makes the tag handle stand apart from the base control points.
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(this.pTagControlPoint);

            return controlPoints;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag point claims callback support here. Every other point is decided by the
            // base class.
            if (elementPoint == this.pTagControlPoint)
            {
                return true;
            }

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // The handle is drawn where the stored location is, so it moves whenever
            // OnSizePositionChanged recomputes that location.
            if (elementPoint == this.pTagControlPoint)
            {
                return this.pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// The allowAdjustingOffset flag is ignored, and the offset is left as passed in.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every element point is reported as movable, whatever the offset.
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Points other than the tag handle are not moved here, because no base call is made
            // for them.
            if (elementPoint == this.pTagControlPoint)
            {
                // The tag position is stored as an offset from the bounding centre. Later size or position
                // changes reposition the tag relative to the unit.
                Point2D point = this.EquipmentTagControlPoint;
                point.Offset((Point2D)offset);
                // The offset must be updated before the setter runs. The setter triggers
                // OnSizePositionChanged, which rebuilds the location from the offset, so an old
                // offset would send the tag back. For example, centre (5, 5), tag (5, 6.5) and a
                // drag of (1, 0) give point (6, 6.5) and offset (1, 1.5).
                this.pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = point;
            }
        }

        protected override void OnAddToDiagram(Document document)
        {
            // The base is added first so that BoundingRectangle and the document are set up before
            // the default points and tag are placed.
            base.OnAddToDiagram(document);
            // Default connection points are added only when none exist, so reloading or re-adding
            // an element that already has points does not duplicate them.
            if (ConnectionPoints.Count == 0)
            {
                // The order of addition decides the order the points have in ConnectionPoints. The
                // design point comes last.
                this.ConnectionPoints.Add(this.input1);
                this.ConnectionPoints.Add(this.input2);
                this.ConnectionPoints.Add(this.output1);
                this.ConnectionPoints.Add(this.output2);
                this.ConnectionPoints.Add(this.designpt);

                Point2D pnt = this.BoundingRectangle.Center;
                // This pushes the tag 0.75 of the bounding height below the centre. For example, a
                // height of 2 sets the stored Y offset to 1.5. The value is assigned to
                // pTagControlPointOffset, not added to it, and only on the first add with no offset
                // stored (a pasted copy keeps its own).
                if (this.pTagControlPointOffset == new Point2D())
                    this.pTagControlPointOffset.Y = (this.BoundingRectangle.Height / 2) * 1.5;
                // For example, a centre of (3, 3) with a default offset for height 2 places the
                // tag at (3, 4.5).
                pnt.Offset(this.pTagControlPointOffset);

                this.pTagControlPointLocation = pnt;
            }
            // This runs on every add, whether or not the points were just added, so their offsets
            // follow the height at that moment.
            this.PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handler runs first, so BoundingRectangle already reflects the new size or
            // position when the tag is recomputed.
            base.OnSizePositionChanged(e);
            // A size in pixel units is replaced by a fixed 1 x 1.5 inch size. This direct
            // base.Size assignment raises no property events.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // For example, a 96 x 144 pixel size becomes exactly 1 x 1.5 inches, whatever the
                // pixel values were.
                base.Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Inches),
                    new MeasurementUnit(1.5, MeasurementUnitType.Inches));
            }
            // This keeps the tag at the same offset from the bounding centre after any move or
            // resize.
            Point2D point = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            point.X = point.X + this.pTagControlPointOffset.X;
            point.Y = point.Y + this.pTagControlPointOffset.Y;
            // The field is assigned directly rather than through EquipmentTagControlPoint, whose
            // setter raises size/position events and would re-enter this handler.
            this.pTagControlPointLocation = point;
        }

        /// <summary>
        /// All offsets are X 0 and a negative fraction of the current bounding height. For example,
        /// at height 4, input1 gets Y -1, input2 -0.4, output1 -0.8 and output2 0. They are set
        /// once when the unit is added to a diagram, so they keep that height.
        /// </summary>
        private void PositionConnectionPoints()
        {
            MeasurementUnit unitHeight;
            unitHeight = new MeasurementUnit();
            // The height is read once, so all four offsets use the same value.
            unitHeight = this.BoundingRectangle.Height;

            Point2D point;
            // A single point is reused, which is why each block resets X and Y to zero before
            // computing its own Y.
            point = new Point2D();


            if (input1 != null)
            {
                point.X = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = point.Y - (unitHeight * 0.25);
                // A new Point2DExtended is built from the current values of point for each
                // connection point.
                input1.Offset = new Point2DExtended(point);
            }

            if (input2 != null)
            {
                point.X = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = point.Y - (unitHeight * 0.1);
                input2.Offset = new Point2DExtended(point);
            }

            if (output1 != null)
            {
                point.X = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = point.Y - (unitHeight * 0.2);
                output1.Offset = new Point2DExtended(point);
            }

            if (output2 != null)
            {
                point.X = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                point.Y = new MeasurementUnit(0, MeasurementUnitType.Micrometer);
                // Multiplying by 0.0 leaves output2 with a zero offset at its Top position.
                point.Y = point.Y - (unitHeight * 0.0);
                output2.Offset = new Point2DExtended(point);
            }
        }

        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Parameters go into a ParameterList element. Energy balance values go into a nested
            // EnergyBalanceList, followed by the reactions, before the list is attached to node.
            XmlElement el = node.OwnerDocument.CreateElement("ParameterList");

            // Each AppendXmlParameterNode call adds one named parameter with a value and unit
            // string. Unitless values pass an empty unit.
            CycadXml xml = new CycadXml();

            // The moisture is exported under the label "Cake Moisture", using its Percentage and
            // Unit.
            xml.AppendXmlParameterNode(el, "Cake Moisture", this.solidsMoisture.Percentage, this.solidsMoisture.Unit);
            xml.AppendXmlParameterNode(el, "Suspended Solids", this.suspendedSolids.ToString(), "");
            xml.AppendXmlParameterNode(el, "Design Mode", this.designMode.ToString(), "");
            xml.AppendXmlParameterNode(el, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xml.AppendXmlParameterNode(el, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

            XmlElement enBalance = el.OwnerDocument.CreateElement("EnergyBalanceList");

            // The energy balance mode is written by its enum name, followed by the heat duty with
            // its unit.
            xml.AppendXmlParameterNode(enBalance, "Energy Balance", this.energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(enBalance, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // The heat loss data written is this.heatloss. The new instance only performs the XML
            // write.
            EnergyLoss heatLoss = new EnergyLoss();
            heatLoss.XmlHeatLoss(this.heatloss, enBalance);

            // The energy list is attached before the reactions are written, so ParameterList holds
            // parameters, then EnergyBalanceList, then the reactions.
            el.AppendChild(enBalance);

            this.reactionExtList.XmlWriteReactions(el);

            // The finished ParameterList is appended to node last. The doc argument is not read.
            node.AppendChild(el);
        }

        /// <summary>
        /// This writes one row starting at col + 1. Column col + 2 is skipped. The row index is
        /// returned unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int startColumn = col;
            int iRow = row;

            // With col 0, the columns written are 1 for type, 3 for temperature, 4 for pressure, 5
            // and 6 for volumes, 7 for materials, 8 to 10 for masses and 11 for duty.
            startColumn++;
            // An empty type is replaced, permanently, by the processType field. That field is only
            // filled once the ProcessType getter has run or it has been set.
            if (equipmentType == "")
            {
                this.equipmentType = processType;
            }
            shv.Cells[iRow, startColumn].Text = equipmentType;
            startColumn++;
            startColumn++;
            // Temperature and pressure are written as "value, unit" in a single text cell.
            shv.Cells[iRow, startColumn].Text = Temperature.Temperature + ", " + Temperature.Unit;
            startColumn++;
            shv.Cells[iRow, startColumn].Text = Pressure.Pressure + ", " + Pressure.Unit;
            startColumn++;
            shv.Cells[iRow, startColumn].Text = VolumeToUnit();
            startColumn++;
            shv.Cells[iRow, startColumn].Text = VolumeDesignToUnit();
            startColumn++;
            shv.Cells[iRow, startColumn].Text = MaterialsOfConstruction.ToString();

            double fromph = 0;
            double toph = 0;

            // One NumberCellType instance with four decimals is shared by the three mass cells.
            NumberCellType cell = new NumberCellType() { DecimalPlaces = 4 };

            startColumn++;
            // fromph holds the inflow and toph the outflow. Both are used in the difference
            // column.
            fromph = MassToUnit();
            // This is the mass into the unit. It is computed twice, but both calls read the same
            // unit.
            shv.Cells[iRow, startColumn].Value = MassToUnit();
            shv.Cells[iRow, startColumn].CellType = cell;
            startColumn++;
            toph = MassFromUnit();
            shv.Cells[iRow, startColumn].Value = toph;
            shv.Cells[iRow, startColumn].CellType = cell;
            startColumn++;
            // This is mass from the unit minus mass to the unit. For example, 8 out and 10 in
            // gives -2.
            shv.Cells[iRow, startColumn].Value = toph - fromph;
            shv.Cells[iRow, startColumn].CellType = cell;
            startColumn++;
            // The duty cell is plain text with a space, not a comma, between rate and unit.
            shv.Cells[iRow, startColumn].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            return iRow;
        }

        private double MassToUnit()
        {
            // A new calculator is created for each call and given this unit to evaluate.
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            return m.MassToUnit(this);
        }

        private double MassFromUnit()
        {
            // The outflow is computed by a fresh calculator in the same way as MassToUnit.
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            return m.MassFromUnit(this);
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            // This builds "{0:f2}", so the volume is shown with two decimals followed by the unit,
            // for example "12.35, m3".
            string format = "{0:f" + decimalPlaces.ToString() + "}";
            double vol = m.VolumeToUnit(this);
            // The unit label comes from the calculator rather than from the unit itself.
            string volUnit = m.ProcessStreamVolumeUnits();

            return string.Format(format, vol) + ", " + volUnit;
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            // This uses the same two-decimal "value, unit" format as VolumeToUnit, but with the
            // design volume.
            string format = "{0:f" + decimalPlaces.ToString() + "}";
            double vol = m.VolumeDesignToUnit(this);
            string volUnit = m.ProcessStreamVolumeUnits();

            return string.Format(format, vol) + ", " + volUnit;
        }

        /// <summary>
        /// The block starts two rows below row, with section headings in column 1, values in column
        /// 3 and units in column 4. It returns the row after the last one written.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int pdcRow = 0;

            pdcRow = row;
            pdcRow++;
            pdcRow++;
            // Each section heading gets its own new 8 point underlined Segoe UI font.
            pdc.Cells[pdcRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);

            pdc.Cells[pdcRow, 1].Text = "Equipment";
            pdcRow++;
            // With row 10, headings land on rows 12, 16 and 20, the values run to row 22 and 23 is
            // returned.
            pdc.Cells[pdcRow, 1].Text = "Type";
            // This is the same fallback as in EquipmentList and also changes the stored
            // equipmentType.
            if (equipmentType == "")
            {
                this.equipmentType = processType;
            }
            pdc.Cells[pdcRow, 3].Text = equipmentType;
            pdcRow++;
            pdc.Cells[pdcRow, 1].Text = "Number of units";
            // The count is written as text, not as a numeric cell.
            pdc.Cells[pdcRow, 3].Text = this.numberOf.ToString();

            pdcRow++;
            pdcRow++;

            pdc.Cells[pdcRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[pdcRow, 1].Text = "Operating Conditions";
            pdcRow++;
            pdc.Cells[pdcRow, 1].Text = "Temperature";
            pdc.Cells[pdcRow, 3].Text = this.Temperature.Temperature;
            pdc.Cells[pdcRow, 4].Text = this.Temperature.Unit;

            pdcRow++;
            pdc.Cells[pdcRow, 1].Text = "Pressure";
            pdc.Cells[pdcRow, 3].Text = this.Pressure.Pressure;
            pdc.Cells[pdcRow, 4].Text = this.Pressure.Unit;
            pdcRow++;

            pdcRow++;
            pdc.Cells[pdcRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[pdcRow, 1].Text = "Mass Balance";
            pdcRow++;
            pdc.Cells[pdcRow, 1].Text = "Suspended Solids in Moist Gas";
            // The value is written through double.ToString() with "ppm" in the unit column.
            pdc.Cells[pdcRow, 3].Text = this.suspendedSolids.ToString();
            pdc.Cells[pdcRow, 4].Text = "ppm";
            pdcRow++;
            pdc.Cells[pdcRow, 1].Text = "Solids Moisture";
            // Moisture is written from its Percentage and Unit strings.
            pdc.Cells[pdcRow, 3].Text = this.solidsMoisture.Percentage;
            pdc.Cells[pdcRow, 4].Text = this.solidsMoisture.Unit;
            pdcRow++;
            // The loop is inclusive, so the returned empty row is also reset to General alignment.
            for (int i = row; i <= pdcRow; i++)
            {
                // Only the value and unit columns are reset. Columns 1 and 2 keep their alignment.
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.General;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.General;
            }

            return pdcRow;
        }

        protected override void DrawShape(IRenderEngine engine)
        {
            // Block mode draws the rectangle with Text centred in it. Otherwise the outline is a
            // rectangle whose two top corners are cut diagonally by half the width.
            if (drawAsBlock)
            {
                // The fill is drawn before the outline, so the outline stays visible on top.
                FillGeometryPrimitive(engine, this.BoundingRectangle);

                DrawGeometryPrimitive(engine, this.BoundingRectangle);

                IRenderGraphics g = engine.Graphics;
                Angle angle = new Angle(0, AngleUnitType.Degree);
                // The state is saved before the transform is set and restored after the text is
                // drawn, so the transform does not leak into later drawing.
                IRenderGraphicsState saveState = g.SaveState();

                TransformOperationQueue op = new TransformOperationQueue();
                Point2D rotatOrig;
                rotatOrig = new Point2D();
                // The paragraph starts empty-bounded and receives the element's full bounding
                // rectangle below.
                ParagraphText t1 = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (t1 != null)
                {
                    Size2D size = MeasureString(engine, t1.Text);
                    Rectangle2D rect = new Rectangle2D(this.BoundingRectangle.Center.X - size.Width / 2,
                                this.BoundingRectangle.Center.Y - size.Height / 2, size.Width,
                                size.Height);
                    t1.BoundingRectangle = this.BoundingRectangle;
                    rotatOrig = t1.BoundingRectangle.Center;
                    // The rotation angle is 0, so the transform leaves the text where it is. The
                    // graphics state is saved and restored around it.
                    op.Enqueue(new TransformRotate(angle, rotatOrig));
                    // The composite matrix is built in the graphics' current unit type.
                    g.Transform = op.GetCompositeMatrix(g.UnitType);

                    Point2D tCnter = new Point2D();
                    tCnter.X = t1.BoundingRectangle.Center.X;
                    tCnter.Y = t1.BoundingRectangle.Center.Y;
                    //rotate t1 point here
                    tCnter = GetTransformedPoint(tCnter);
                    // The text box takes the full bounding size centred on the transformed centre.
                    // The measured rect above is overwritten.
                    rect = new Rectangle2D(tCnter.X - this.BoundingRectangle.Width / 2,
                                tCnter.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width,
                                this.BoundingRectangle.Height);
                    t1.BoundingRectangle = rect;
                    // The text is converted from world to page coordinates before being filled.
                    CoordinateConverter.WorldToPage(this, t1).RenderFill(g);
                }
                g.RestoreState(saveState);
            }
            else
            {
                Point2D p1;
                Point2D p2;
                Point2D p3;
                p1 = new Point2D();
                // p1 to p4 are the top-left, top-right, bottom-right and bottom-left corners.
                p1.Y = this.BoundingRectangle.Top;
                p1.X = this.BoundingRectangle.Left;
                p2 = new Point2D();
                p2.Y = this.BoundingRectangle.Top;
                p2.X = this.BoundingRectangle.Right;
                p3 = new Point2D();
                p3.Y = this.BoundingRectangle.Bottom;
                p3.X = this.BoundingRectangle.Right;
                Point2D p4;
                p4 = new Point2D();
                p4.Y = this.BoundingRectangle.Bottom;
                p4.X = this.BoundingRectangle.Left;
                MeasurementUnit unitWidth;
                unitWidth = new MeasurementUnit();
                // Both cut lengths use the width. For example, Left 0, Top 0, width 2 and height 3
                // give vertices (1, 0), (2, 1), (2, 3), (0, 3) and (0, 1). If the height is under
                // half the width, the side points fall below the bottom edge.
                unitWidth = this.BoundingRectangle.Width;

                Polyspline spline = new Polyspline();
                Point2D from;
                Point2D to;
                from = new Point2D();
                to = new Point2D();
                // Both cut lengths come from the width, so the top-left and top-right corner cuts
                // run from (Left + w/2, Top) and down to (Right, Top + w/2).
                from.X = p1.X + (unitWidth / 2);
                from.Y = p1.Y;
                to.X = p2.X;
                to.Y = p2.Y + (unitWidth / 2);
                Line line1 = new Line(from, to);

                from.X = p2.X;
                from.Y = p2.Y + (unitWidth / 2);
                to.X = p3.X;
                to.Y = p3.Y;
                // This runs down the right side from the end of the top-right cut to the
                // bottom-right corner.
                Line line2 = new Line(from, to);

                from.X = p3.X;
                from.Y = p3.Y;
                to.X = p4.X;
                to.Y = p4.Y;
                Line line3 = new Line(from, to);

                from.X = p4.X;
                from.Y = p4.Y;
                to.X = p1.X;
                to.Y = p1.Y + (unitWidth / 2);
                // This runs up the left side and stops half a width below the top, where line5
                // begins.
                Line line4 = new Line(from, to);

                from.X = p1.X;
                from.Y = p1.Y + (unitWidth / 2);
                to.X = p1.X + (unitWidth / 2);
                to.Y = p1.Y;
                Line line5 = new Line(from, to);

                spline.AddToTail(line1);
                spline.AddToTail(line2);
                spline.AddToTail(line3);
                spline.AddToTail(line4);
                spline.AddToTail(line5);

                // Closing after the five lines makes a single filled shape: top edge, right side,
                // bottom, left side, then back along the top-left cut.
                spline.CloseFigure(engine);

                // The fill and the outline use the same closed spline.
                FillGeometryPrimitive(engine, spline);
                DrawGeometryPrimitive(engine, spline);
            }
        }

        /// <summary>
        /// Tag drawing happens here, separately from DrawShape, and does not depend on drawAsBlock.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // A tag that is empty or a single space draws nothing, including no outline box.
            if (equipmentTag != "" && equipmentTag != " ")
                this.RotateTag(engine);
        }

        private void RotateTag(IRenderEngine engine)
        {
            // Both the style and the font are disposed when drawing ends, so neither may be kept
            // beyond this method.
            using (Style tagStyle = new Style())
            {
                tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Near;
                tagStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                tagStyle.OutlineProperties.Weight = LineWeight.Thin;

                // The font copies the name, size and style of the element's own text font.
                using (Font drawingFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    tagStyle.TextProperties.Font = drawingFont;
                    // The style is applied before any text is measured or drawn.
                    engine.Graphics.SetStyle(tagStyle);

                    IRenderGraphics g = engine.Graphics;
                    ParagraphText t1 = new ParagraphText("", Rectangle2D.Empty);
                    t1.Text = equipmentTag;


                    // The tag box is sized to the measured text and centred on the tag control
                    // point location.
                    Size2D size = MeasureString(engine, this.equipmentTag);
                    t1.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - size.Width / 2,
                                                             this.EquipmentTagControlPoint.Y - size.Height / 2,
                                                             size.Width, size.Height);
                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    IRenderGraphicsState saveState = g.SaveState();

                    TransformOperationQueue op = new TransformOperationQueue();
                    Point2D rotatOrig;
                    rotatOrig = new Point2D();
                    if (t1 != null)
                    {
                        // The rotation origin is converted to page coordinates, whereas the block
                        // branch of DrawShape uses the world centre.
                        rotatOrig = IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, t1.BoundingRectangle.Center);
                    }
                    if (t1 == null)
                    {
                        return;
                    }
                    // With a 0 degree angle, this transform does not move the tag.
                    op.Enqueue(new TransformRotate(angle, rotatOrig));
                    g.Transform = op.GetCompositeMatrix(g.UnitType);

                    // The 0.5 point weight set here replaces the Thin weight from tagStyle for the
                    // outline box.
                    g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                    CoordinateConverter.WorldToPage(this, t1).RenderFill(g);
                    // The tag is drawn as filled text with a thin outline box around it, using the
                    // element's font in tagStyle.
                    CoordinateConverter.WorldToPage(this, t1.BoundingRectangle).RenderOutline(g);

                    // Restoring the saved state undoes the transform and the outline weight for
                    // later drawing.
                    g.RestoreState(saveState);

                }
            }
        }

        /// <summary>
        /// This and the two connect and disconnect handlers below only delegate to the base class.
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            base.HookConnectionPointsEvents();
        }

        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }

        /// <summary>
        /// Reactions, temperature, pressure, heatTransferDuty and style are cloned. The
        /// remaining fields are copied by assignment.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copy runs first, and the rest is done only when the copy is a Dryer.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Values copied through properties (Temperature, Pressure, EnergyBalance, ProcessType,
            // Style and Size) go through their setters, so the copy raises change events when a
            // value differs. Fields assigned directly raise none. A null reactionExtList would
            // fail at its Clone call.
            if (!(shallowCopy is Dryer))
            {
                return;
            }
            (shallowCopy as Dryer).reactionExtList = this.reactionExtList.Clone() as ReactionExtList;
            ((shallowCopy as Dryer).Temperature) = this.Temperature.Clone() as TemperatureAndUnit;
            (shallowCopy as Dryer).Pressure = this.Pressure.Clone() as PressureAndUnit;


            (shallowCopy as Dryer).EnergyBalance = this.energyBalance;

            (shallowCopy as Dryer).designMode = this.designMode;
            (shallowCopy as Dryer).equipmentTag = this.equipmentTag;
            (shallowCopy as Dryer).equipmentDescription = this.equipmentDescription;
            (shallowCopy as Dryer).ProcessType = this.processType;
            (shallowCopy as Dryer).heatTransferDuty = this.heatTransferDuty.Clone() as EnergyRateAndUnit;
            (shallowCopy as Dryer).Style = (Style)(this.Style as BaseStyleProperty).Clone();
            (shallowCopy as Dryer).Size = this.Size;
            (shallowCopy as Dryer).equipmentType = this.equipmentType;
            (shallowCopy as Dryer).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as Dryer).pTagControlPointOffset = this.pTagControlPointOffset;
        }

        /// <summary>
        /// Text is still editable through the Text property, which DrawShape shows in block mode.
        /// </summary>
        public override bool CanEditText()
        {
            // In-place text editing is disabled. Text is set through the property instead.
            return false;
        }
    }
}
