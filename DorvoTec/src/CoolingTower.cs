/*
 * Defines a diagram element for a cooling tower process unit. It holds the unit's operating data,
 * draws its symbol and exports it to archives, XML and spreadsheet views. The default constructor
 * seeds one design point. OnAddToDiagram then adds four stream ports plus that design point and
 * places the equipment tag. OnSizePositionChanged keeps the tag at a stored offset from the
 * centre, and dragging the yellow tag handle updates that offset. SerializeObjectInfo and
 * DeserializeObjectInfo must match field for field, and version checks decide which trailing
 * fields an older archive supplies; the XML and sheet writers read the same fields the archive
 * holds.
 */
namespace DorvoTec
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Xml;
    using System.Xml.Serialization;
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Design;
    using IxdaLio.CycadDOM.Geometry2D;
    using IxdaLio.CycadDOM.Library;
    using IxdaLio.CycadDOM.Measurement;
    using IxdaLio.Serialization;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using Font = System.Drawing.Font;
    using Style = IxdaLio.CycadDOM.Style;

    /// <summary>
    /// Represents a CoolingTower object.
    /// </summary>
    [Serializable]
    [CustomElementType("CoolingTower", "Alex", "Old Library")]
    [Description("CoolingTower")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class CoolingTower : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume, IEvaporationRate
    {
        #region - Variables -

        private bool drawAsBlock;
        private bool active = true;
        /// <summary>
        /// Fixed text returned by the Reactions property, which has no setter; it is neither
        /// serialized nor changed anywhere in this class.
        /// </summary>
        private string reactions = "Reactions";

        private ArrayList reactionList = new ArrayList();
        /// <summary>
        /// The unit's reactions. This is the list that is serialized, cloned, written to XML by
        /// XmlWriteReactions and written to the design criteria sheet by WriteReactionsPDC.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();

        /// <summary>
        /// Component list handed to the design point in OnAddToDiagram; it is not written to the
        /// archive by this class.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();

        /// <summary>
        /// Volume, temperature and pressure each pair a value with its unit. The exports read the
        /// value and the unit as separate text, and CloneInternals clones each one.
        /// </summary>
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();

        /// <summary>
        /// Written and read as an int, so reordering or inserting enum members changes which member
        /// an existing archive loads as. The same holds for reactorModel, designMode,
        /// materialsOfConstruction and coolingTowerModel.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();

        private eReactorModel reactorModel = eReactorModel.Extent;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private EnergyLoss heatloss = new EnergyLoss();
        private Style style = new Style();
        /// <summary>
        /// The four stream ports are created once per instance. OnAddToDiagram adds them to
        /// ConnectionPoints only when that collection is empty, and PositionConnectionPoints later
        /// sets the offsets of the inlet, outlet and air inlet.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Inlet");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.BottomLeft, "Outlet");

        private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Air In");
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopLeft, "Air Out");

        /// <summary>
        /// Design point positioned at the centre. It is placed in DesignPoints by the default
        /// constructor and in ConnectionPoints by OnAddToDiagram, so both collections refer to this
        /// object until one of them is changed.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");

        /// <summary>
        /// Stays -1 until a value is assigned through ProcessUnitID; it is serialized as a plain
        /// int.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";

        private string equipmentType = "";

        private eDesignMode designMode = eDesignMode.Design;

        private Reaction reactionSingle;

        /// <summary>
        /// Has no initializer, so in an instance built by the archive constructor it stays null
        /// until DeserializeObjectInfo reads a positive count. SerializeObjectInfo writes 0 for
        /// null, so a null collection round-trips as null.
        /// </summary>
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Created on first use by BuildControlPoints. The callbacks recognise the tag handle by
        /// comparing references with this field.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Absolute position of the equipment tag. RotateTag centres the tag text on it, and it is
        /// the only tag position written to the archive.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
        /// <summary>
        /// Tag position relative to the bounding-rectangle centre. It is not serialized: it is
        /// rebuilt after loading, set on the first add to a diagram and updated when the tag handle
        /// is dragged.
        /// </summary>
        private Point2D pTagControlPointOffset;
        private eCoolingTowerModel coolingTowerModel = eCoolingTowerModel.SetTemperature;

        private int numberOf = 1;

        #endregion - Variables -

        #region - Constructor -
        /// <summary>
        /// Initializes a new instance of the <see cref="CoolingTower"/> class.
        /// </summary>
        public CoolingTower()
            : base()
        {
            // Gives the outline a 0.5 mm weight, the same weight the symbol's detail lines and the
            // tag box use, so the drawing has one line weight.
            var bwidth = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
            Style.OutlineProperties.Weight = new LineWeight(bwidth);
            // The collection is created with this element as its owner; the check below then adds
            // the default design point when the collection starts empty.
            this.designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                this.designPoints.Add(this.designpt);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoolingTower" /> class.
        /// </summary>
        /// <param name="archive">The archive.</param>
        [Description("Constructor.")]
        protected CoolingTower(StructuredDeserializationArchive archive)
            : base(
                archive)
        {
        }
        #endregion - Constructor -

        #region - Serialization -
        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">StructuredSerializationArchive reference</param>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base writes its data first, and DeserializeObjectInfo reads the base first, so
            // the version stamp always follows the base data.
            base.SerializeObjectInfo(archive);

            // Stamps this layout as 2.0.0.4. Every write below has a matching read at the same
            // position in DeserializeObjectInfo. A field added or moved here must be added or
            // moved there too, behind a version check so older archives still load.
            archive.WriteVersion(2, 0, 0, 4);

            archive.WriteObject(this.reactionExtList);
            archive.WriteObject(this.volume);
            archive.WriteObject(this.temperature);
            archive.WriteObject(this.pressure);
            archive.Write((int)this.reactorModel);
            archive.Write((int)this.designMode);
            archive.Write(this.processUnitID);
            archive.Write(this.equipmentTag);
            archive.Write(this.equipmentDescription);
            archive.Write(this.processType);
            archive.Write((int)this.energyBalance);
            archive.WriteObject(this.heatTransferDuty);
            archive.WriteObject(this.evaporationRate);
            archive.Write((int)this.materialsOfConstruction);

            // A count is written before the points so the reader knows how many objects follow.
            // Each entry is cast to DesignPoint, so any other kind of connection point in the
            // collection throws InvalidCastException here.
            if (this.designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(this.DesignPoints.Count);
                for (int i = 0; i < this.DesignPoints.Count; i++)
                {
                    archive.WriteObject((DesignPoint)this.designPoints[i]);
                }
            }

            // The current design point is written again on its own, after the collection; the
            // reader uses this copy as the final designpt.
            archive.WriteObject(this.designpt);
            // Only the tag's absolute location is stored; the offset from the centre is derived
            // again on load.
            DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);

            archive.WriteObject(this.heatloss);

            // The writer always writes all of these trailing fields. The reader takes the last
            // four only when the archive version is high enough, so new fields belong at the end.
            archive.Write((int)this.coolingTowerModel);
            archive.Write(this.numberOf);
            archive.Write(this.drawAsBlock);
            archive.Write(this.equipmentType);
            archive.Write(this.active);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">StructuredDeserializationArchive reference</param>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(
            StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // ReadVersion returns the stored version as a number that compares directly with
            // DottedVersion.BuildVersion values; the checks below branch on it.
            int type = archive.ReadVersion(2, 0, 0, 4);

            if (type < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                var all = archive.ReadInt32();
                for (int i = 0; i < all; i++)
                {
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // The as casts give null instead of throwing when the object at this position has
            // another type; the order here must match the writes in SerializeObjectInfo exactly.
            this.volume = archive.ReadObject() as VolumeAndUnit;
            this.temperature = archive.ReadObject() as TemperatureAndUnit;
            this.pressure = archive.ReadObject() as PressureAndUnit;
            this.reactorModel = (eReactorModel)archive.ReadInt32();
            this.designMode = (eDesignMode)archive.ReadInt32();
            this.processUnitID = archive.ReadInt32();
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();
            this.processType = archive.ReadString();

            this.energyBalance = (eEnergyBalance)archive.ReadInt32();
            this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            // The count written by SerializeObjectInfo decides how many design points follow. The
            // collection is created only for a positive count. With 0 nothing is read and the
            // collection stays null, which matches what the writer does for a null collection.
            int count = 0;
            count = archive.ReadInt32();
            if (this.designPoints == null && count > 0)
            {
                this.designPoints = new ConnectionPointCollection(this);
            }

            if (this.designPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    // Each loaded point passes through designpt before it is added to the
                    // collection; the separate read that follows the loop then overwrites
                    // designpt.
                    this.designpt = archive.ReadObject() as DesignPoint;
                    if (this.designPoints != null)
                    {
                        this.designPoints.Add(this.designpt);
                    }
                }
            }

            // Reads the standalone design point written after the collection, which becomes the
            // one DesignPoint returns.
            this.designpt = archive.ReadObject() as DesignPoint;
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

            this.heatloss = archive.ReadObject() as EnergyLoss;

            this.coolingTowerModel = (eCoolingTowerModel)archive.ReadInt32();
            if (type > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                this.numberOf = archive.ReadInt32();
            }

            if (type > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                this.drawAsBlock = archive.ReadBoolean();
            }
            if (type > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.equipmentType = archive.ReadString();
            }
            if (type > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                this.active = archive.ReadBoolean();
            }
        }

        /// <summary>
        /// Makes this instance an identical copy of baseObject.
        /// </summary>
        /// <param name="shallowCopy">The object to copy to the current instance.
        /// <param name="resetNontransferableData"></param>
        /// </param>
        /// <exclude />
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copies its own state first. Reference members are then replaced with
            // clones, so the copy gets its own volume, temperature, pressure, duty, reaction list
            // and style objects; enums and strings are assigned directly.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Only a CoolingTower target receives these members. Some are assigned through
            // properties, whose setters raise change events and invalidate the copy; the tag
            // location and offset are copied so that OnAddToDiagram finds a non-zero offset and
            // leaves the copy's tag where the source had it.
            if (shallowCopy is CoolingTower)
            {
                ((CoolingTower)shallowCopy).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
                ((CoolingTower)shallowCopy).Volume = (VolumeAndUnit)this.Volume.Clone();
                ((CoolingTower)shallowCopy).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
                ((CoolingTower)shallowCopy).Pressure = (PressureAndUnit)this.Pressure.Clone();
                ((CoolingTower)shallowCopy).reactorModel = this.reactorModel;
                ((CoolingTower)shallowCopy).designMode = this.designMode;
                ((CoolingTower)shallowCopy).equipmentTag = this.equipmentTag;
                ((CoolingTower)shallowCopy).equipmentDescription = this.equipmentDescription;
                ((CoolingTower)shallowCopy).EnergyBalance = this.energyBalance;
                ((CoolingTower)shallowCopy).ProcessType = this.processType;
                ((CoolingTower)shallowCopy).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
                ((CoolingTower)shallowCopy).Style = (Style)((BaseStyleProperty)this.Style).Clone();
                ((CoolingTower)shallowCopy).Size = this.Size;
                ((CoolingTower)shallowCopy).EquipmentType = this.equipmentType;
                ((CoolingTower)shallowCopy).pTagControlPointLocation = this.pTagControlPointLocation;
                ((CoolingTower)shallowCopy).pTagControlPointOffset = this.pTagControlPointOffset;
            }
        }
        #endregion - Serialization -

        #region - Properties -

        /// <summary>
        /// Gets a readable type name suitable for display purposes.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                // A fixed display name; ProcessType works out its value from ToString instead of
                // using this string.
                return "CoolingTower";
            }
        }

        /// <summary>
        /// Gets or sets a text description suitable for display purposes.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                // Get-only override that always returns the same fixed text.
                return "CoolingTower";
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this drawing element.
        /// </summary>
        /// <value></value>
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
                // The new modifier hides the base member instead of overriding it, so an
                // assignment made through a base-class reference skips these events and the
                // Invalidate call. Events surround the change, and the redraw comes before the
                // changed notification.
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
        /// Gets or sets a value indicating whether the unit is drawn as a block.
        /// </summary>
        /// <value></value>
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
                // Only a redraw is needed, because DrawShape reads the flag each time it runs.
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
        /// Gets or sets the value indicating whether this instance is visible.
        /// </summary>
        /// <value></value>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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
                // Same hiding rule as Text: only assignments through a CoolingTower reference
                // raise these events.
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
        /// Gets or sets the style used for drawing.
        /// </summary>
        /// <value></value>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public new Style Style
        {
            get
            {
                return base.Style;
            }

            set
            {
                // Compares by reference through the getter, so assigning the Style object already
                // in use raises nothing and does not redraw.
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
        /// Gets the layer collection containing the layers this drawing element belongs to.
        /// </summary>
        /// <value></value>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                // Re-declared so the attributes above apply; the getter only forwards to the base.
                return base.Layers;
            }
        }

        /// <summary>
        /// Gets or sets the size of this instance.
        /// </summary>
        /// <value></value>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }

            set
            {
                // Events and a redraw happen only when the new size differs from the current one;
                // OnSizePositionChanged replaces a size given in pixels.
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
        /// Gets or sets the opacity for drawing.
        /// </summary>
        /// <value></value>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }

            set
            {
                // Compared as an exact float, so any different value, however small, raises both
                // events and redraws.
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
        /// Gets or sets the value for the pin point element.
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
                    // The events use the name "Pinpoint", which differs from the property name in
                    // case, so a listener has to match that spelling.
                    this.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// Gets the connection points for the Libraries.
        /// </summary>
        /// <value></value>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                // Get-only. OnAddToDiagram fills this collection with the four ports and the
                // design point.
                return base.ConnectionPoints;
            }
        }
        #endregion - Properties -

        #region - N -
        /// <summary>
        /// Gets or sets the NumberOf.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }

            set
            {
                // Raises both events on every assignment, even when the value is unchanged. The
                // value is not range-checked, so zero or negative counts are stored, serialized
                // and shown in the design criteria sheet as given.
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        #endregion - N -

        #region - D -
        /// <summary>
        /// Gets or sets the DesignPoint.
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
                // Replaces only the standalone reference. DesignPoints and ConnectionPoints keep
                // the old object unless they are updated as well, and the serializer writes this
                // reference separately from the collection.
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the design points.
        /// </summary>
        /// <value>The design points.</value>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return this.designPoints;
            }

            set
            {
                // Stores the collection as given without raising events; SerializeObjectInfo
                // writes a null collection as a count of 0.
                if (this.designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }
        #endregion - D -
        #region - E -

        /// <summary>
        /// Gets or sets the HeatLoss.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        [InvalidateOnChanged(true)]
        public EnergyLoss HeatLoss
        {
            get
            {
                return this.heatloss;
            }

            set
            {
                // Raises change events but does not call Invalidate itself. XmlProcessUnit writes
                // this value into the EnergyBalanceList node.
                if (this.heatloss != value)
                {
                    this.RaisePropertyChangingEvent("HeatLoss");
                    this.heatloss = value;
                    this.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }
        #endregion - E -

        #region - C -
        /// <summary>
        /// Gets or sets the ComponentsList.
        /// This list collects all the chemical components in the project simulation.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        [InvalidateOnChanged(true)]
        public ArrayList ComponentsList
        {
            get
            {
                return this.componentsList;
            }

            set
            {
                // Stores the reference as given. OnAddToDiagram passes whichever list is held at
                // that moment to the design point.
                this.componentsList = value;
            }
        }
        #endregion - C -

        #region - S -

        /// <summary>
        /// Gets the copy all selected flow elements
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                if (this.selectedList != null)
                {
                    return this.selectedList;
                }

                return null;
            }

            set
            {
                // The events carry the name "Selected", not the property name.
                if (this.selectedList != value)
                {
                    this.RaisePropertyChangingEvent("Selected", true);
                    this.selectedList = value;
                    this.RaisePropertyChangedEvent("Selected", true);
                }
            }
        }
        #endregion - S -
        #region - A -

        /// <summary>
        /// Gets or sets a value indicating whether the unit is to be calculated.
        /// </summary>
        [CycadElement]
        [Description("Set whether the unit is to be calculated.")]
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
                    this.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }
        #endregion - A -

        #region - P -
        /// <summary>
        /// Gets or sets the ProcessUnitID.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        public int ProcessUnitID
        {
            get
            {
                return this.processUnitID;
            }

            set
            {
                // A plain store with no change events. The ReadOnly attribute only stops editing
                // in a PropertyGrid; code can still assign it.
                if (this.processUnitID != value)
                {
                    this.processUnitID = value;
                }
            }
        }

        /// <summary>
        ///  Gets or sets the Process Type
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                // This relies on ToString returning a dotted name and takes the part after the
                // first dot. For example, "DorvoTec.CoolingTower" gives "CoolingTower". A name
                // without a dot makes val[1] out of range.
                var name = this.ToString();
                var val = new string[] { string.Empty, string.Empty };
                val = name.Split('.');

                // Each read overwrites the stored field. A value given to the setter is therefore
                // replaced by the ToString-derived name the next time the getter runs.
                // XmlProcessUnit and the sheet writers read the field directly, not this getter.
                this.processType = val[1];
                return this.processType;
            }

            set
            {
                // Stores the value without events; XmlProcessUnit and the equipment-type fallbacks
                // use this field.
                if (this.processType != value)
                {
                    this.processType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the EquipmentTag.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    // Redraws because DrawText shows this tag; an empty string or a single space
                    // hides it.
                    this.equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the EquipmentDescription.
        /// </summary>
        /// <value>The equipment description.</value>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    // Stored, serialized and cloned; it redraws on change but is not part of the
                    // XML or sheet exports in this class.
                    this.equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the equipment type.
        /// </summary>
        /// <value>The equipment type.</value>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }

            set
            {
                // When this is empty, EquipmentList and ProcessDesignCriteria copy processType
                // into it, so after the first export it is no longer empty.
                if (this.equipmentType != value)
                {
                    this.equipmentType = value;
                    this.Invalidate();
                }
            }
        }
        #endregion - P -
        #region - Reactor -
        /// <summary>
        /// Gets or sets the reactor model.
        /// </summary>
        /// <value>The reactor model.</value>
        [Category("Parameters")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return this.reactorModel;
            }

            set
            {
                // A plain store with no events; serialized as an int.
                if (this.reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Gets the location of the equipment tag control point.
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
                var tmp = value;
                // Surrounds the move with both the size-position and property events, so a tag
                // move is reported like a geometry change; the event name is "pTagControlPoint".
                // The offset is not touched here, and OnSizePositionChanged places the tag from
                // centre plus offset.
                if (this.pTagControlPointLocation != tmp)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();

                    this.pTagControlPointLocation = tmp;

                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// Builds the control points array.
        /// </summary>
        /// <returns>new array of ControlPointArray.</returns>
        protected override ControlPointCollection BuildControlPoints()
        {
            // Takes the base handles and appends the tag handle. The handle is created once and
            // reused on every rebuild, which keeps the reference checks in the callbacks valid;
            // its location comes from GetElementPointLocationCallback.
            var elementPoints = base.BuildControlPoints();
            if (this.pTagControlPoint == null)
            {
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Top, Point2DExtended.Empty);
                // The yellow fill marks the tag handle apart from the base element's handles.
                this.pTagControlPoint.FillColor = Color.Yellow;
            }

            elementPoints.Add(this.pTagControlPoint);

            return elementPoints;
        }

        /// <summary>
        /// Gets a value indicating whether callback functions are supported by the element point. If this function returns true
        /// then <see cref="M:IxdaLio.CycadDOM.Custom2DElement.GetElementPointLocationCallback(IxdaLio.CycadDOM.ElementPoint)" />
        /// and <see cref="M:IxdaLio.CycadDOM.Custom2DElement.MoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint,IxdaLio.CycadDOM.Geometry2D.Size2D)" />
        /// will be called to interact with the element point.
        /// This function is called, when the element point is created.
        /// </summary>
        /// <param name="elementPoint">Element point requesting callback support.</param>
        /// <returns>
        /// True if callback support is supported.
        /// </returns>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Opting in for the tag handle means the framework asks
            // GetElementPointLocationCallback for its location and passes drags to
            // MoveElementPointCallback; all other points keep the base behaviour.
            if (elementPoint == this.pTagControlPoint)
            {
                return true;
            }

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Returns the location of the element control point. This function will only be called, if the element point
        /// was created with callback support (<see cref="M:IxdaLio.CycadDOM.Custom2DElement.GetElementPointCallbackSupported(IxdaLio.CycadDOM.ElementPoint)" />).
        /// </summary>
        /// <param name="elementPoint">
        /// Element point requesting its location.
        /// </param>
        /// <returns>
        /// Location of the element point.
        /// </returns>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == this.pTagControlPoint)
            {
                // The tag handle sits exactly on the stored tag location, so the handle and the
                // drawn tag text share one centre.
                return this.pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Queries the element if moving an element point to the indicated location is allowed. If an element
        /// point rejects the move, the whole element move will be rejected.
        /// </summary>
        /// <param name="elementPoint">
        /// Element point which will be moved.
        /// </param>
        /// <param name="offset">
        /// New location passed to MoveElementPoint.
        /// </param>
        /// <param name="allowAdjustingOffset">
        /// True, if offset can be changed by this function,
        /// false otherwise.
        /// </param>
        /// <returns>
        /// True if element point is allowed to be moved, false
        /// if the element point should reject any move attempts.
        /// </returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Accepts every move of every point and never adjusts the offset.
            return true;
        }

        /// <summary>
        /// Changes the location of the element point. Only inactive element points will be passed to this method, active
        /// element points are handled by the drawing itself. If element points return true when calling <see cref="M:IxdaLio.CycadDOM.ElementPoint.SupportCallback" />
        /// this function will be called to have the element point set its new location.
        /// </summary>
        /// <param name="elementPoint">
        /// Element point to move.
        /// </param>
        /// <param name="offset">
        /// New location.
        /// Note that this offset is always in world coordinates, and not in local coordinates, even if the element is not at angle 0.
        /// </param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Moves the tag by the world-space drag and stores the new offset from the centre. For
            // example, with the tag at (3, 5.875) m, centre (3, 4) m and a drag of (0.5, -0.2) m,
            // the tag goes to (3.5, 5.675) m and the offset becomes (0.5, 1.675) m.
            if (elementPoint == this.pTagControlPoint)
            {
                var p = this.EquipmentTagControlPoint;
                p.Offset(offset);

                // The offset is recomputed before the setter runs, so a later move or resize keeps
                // the tag where it was dropped relative to the centre.
                this.pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;

                this.EquipmentTagControlPoint = p;
            }
        }

        /// <summary>
        /// Raises the <see cref="IxdaLio.CycadDOM.Custom2DElement.SizePositionChanging" /> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs">System.EventArgs</see> object that contains the event data.</param>
        protected override void OnSizePositionChanging(EventArgs e)
        {
            base.OnSizePositionChanging(e);
        }

        /// <summary>
        /// Moves the connection points around the perimeter keeping them at the same distance from the center of the object.
        /// </summary>
        private void PositionConnectionPoints()
        {
            // Port offsets scale with a quarter of the height. For a 2.5 in tall unit, height is
            // 0.625 in: the inlet's Y offset is +0.625 in, while the outlet and air inlet each get
            // -0.15625 in. The air outlet keeps the offset it was built with.
            MeasurementUnit height;
            height = this.BoundingRectangle.Height / 4;

            Point2D p;
            p = new Point2D();

            if (this.input1 != null)
            {
                // p is reused for each port; both coordinates are reset before each use, and each
                // port receives its own Point2DExtended built from p.
                p.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p.Y = p.Y + height;

                this.input1.PositionType = ElementPointPositionType.Left;
                this.input1.Offset = new Point2DExtended(p);
            }

            if (this.output1 != null)
            {
                p.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p.Y = p.Y - (height / 4);

                this.output1.PositionType = ElementPointPositionType.BottomLeft;
                this.output1.Offset = new Point2DExtended(p);
            }

            if (this.gasIn != null)
            {
                p.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p.Y = p.Y - (height / 4);

                this.gasIn.PositionType = ElementPointPositionType.Top;
                this.gasIn.Offset = new Point2DExtended(p);
            }
        }
        
        /// <summary> Raises the <see cref="IxdaLio.CycadDOM.IAddToDiagram.AddToDiagram">IAddToDiagram.AddToDiagram</see> event.
        /// Adds element to diagram.</summary>
        /// <param name="document">Document to add element to.</param>
        protected override void OnAddToDiagram(Document document)
        {
            // The base runs first. The design point then receives the component list held at this
            // moment, on every add.
            base.OnAddToDiagram(document);
            this.designpt.ComponentsList = this.componentsList;
            // Ports are added only when the collection is empty, so an element that already has
            // connection points keeps its set. The order is inlet, outlet, air out, air in, design
            // point.
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(this.input1);
                this.ConnectionPoints.Add(this.output1);
                this.ConnectionPoints.Add(this.gasOut);
                this.ConnectionPoints.Add(this.gasIn);
                this.ConnectionPoints.Add(this.designpt);

                var p = this.BoundingRectangle.Center;
                // The tag is put 1.5 times the half-height away from the centre on Y. For example,
                // a 2.5 m high unit has the tag 1.875 m away. Only the first add places it, and
                // only when no offset is stored (a pasted copy keeps its own).
                if (this.pTagControlPointOffset == new Point2D())
                    this.pTagControlPointOffset.Y = (this.BoundingRectangle.Height / 2) * 1.5;
                // The tag location is the centre moved by the offset, the same rule
                // OnSizePositionChanged applies on every move or resize.
                p.Offset(this.pTagControlPointOffset);

                this.pTagControlPointLocation = p;
            }

            // Runs on every add, so the port offsets follow the current height even when the ports
            // were already present.
            this.PositionConnectionPoints();
        }

        /// <summary>
        /// Raises the <see cref="IxdaLio.CycadDOM.Custom2DElement.SizePositionChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs">System.EventArgs</see> object that contains the event data.</param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handles the change first; the tag is placed after any size correction
            // below.
            base.OnSizePositionChanged(e);

            // A size measured in pixels is replaced with a default of 2.0 by 2.5 inches. The symbol
            // geometry is built from fractions of the bounding rectangle.
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(2.0, MeasurementUnitType.Inches), new MeasurementUnit(2.5, MeasurementUnitType.Inches));
            }

            // Recomputes the tag from the current centre so the tag moves with the unit. For
            // example, centre (3, 4) m with offset (0, 1.875) m puts the tag at (3, 5.875) m.
            var p = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            p.X = p.X + this.pTagControlPointOffset.X;
            p.Y = p.Y + this.pTagControlPointOffset.Y;

            this.pTagControlPointLocation = p;
        }

        /// <summary>
        /// Gets or sets the DesignMode.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        [InvalidateOnChanged(true)]
        public eDesignMode DesignMode
        {
            get
            {
                return this.designMode;
            }

            set
            {
                // A plain store with no events; serialized as an int after the reactor model.
                if (this.designMode != value)
                {
                    this.designMode = value;
                }
            }
        }

        /// <summary>
        /// Gets the Reactions property editor text.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                // Always returns the fixed text; the attached editor is how reactions are edited,
                // through ReactionList.
                return this.reactions;
            }
        }

        /// <summary>
        /// Gets or sets the ReactionList.
        /// This list collects all the reactions associated with this object.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (this.reactionExtList != null)
                {
                    return this.reactionExtList;
                }

                return null;
            }

            set
            {
                // CloneInternals, XmlProcessUnit and ProcessDesignCriteria call methods on this
                // list, so it must not be set to null.
                if (this.reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Volume.
        /// </summary>
        [Category("Calculation")]
        [Description("CoolingTower Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            get
            {
                return this.volume;
            }

            set
            {
                // CloneInternals clones Volume, Temperature and Pressure, and the exports read
                // their value and unit, so none of the three should be set to null.
                if (this.volume != value)
                {
                    this.RaisePropertyChangingEvent("Volume", true);
                    this.volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        /// <summary>
        /// Gets or sets the MaterialsOfConstruction.
        /// </summary>
        [Category("Vessel")]
        [Description("CoolingTower vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return this.materialsOfConstruction;
            }

            set
            {
                // Written to the archive as an int and shown in the exports by the enum member
                // name from ToString.
                if (this.materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    this.materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Temperature.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("CoolingTower Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
        /// Gets or sets the Pressure.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("CoolingTower Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
        #endregion - Reactor -

        #region - Energy Balance -
        /// <summary>
        /// Gets or sets the EnergyBalance.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [InvalidateOnChanged(true)]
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
                    // XmlProcessUnit writes this by name twice: once in ParameterList and once
                    // inside EnergyBalanceList.
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// Gets or sets the HeatTransferDuty.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return this.heatTransferDuty;
            }

            set
            {
                // Cloned by CloneInternals and exported as its EnergyRate and Unit to XML and to
                // the equipment list.
                if (this.heatTransferDuty != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        #endregion - Energy Balance -

        #region - Model -

        /// <summary>
        /// Gets or sets the CoolingTowerModel.
        /// </summary>
        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the screen.")]
        [InvalidateOnChanged(true)]
        public eCoolingTowerModel CoolingTowerModel
        {
            get
            {
                return this.coolingTowerModel;
            }

            set
            {
                // The events use the name "Model", not the property name; the value is serialized
                // as an int.
                if (this.coolingTowerModel != value)
                {
                    this.RaisePropertyChangingEvent("Model");
                    this.coolingTowerModel = value;
                    this.RaisePropertyChangedEvent("Model");
                }
            }
        }

        /// <summary>
        /// Gets or sets the EvaporationRate.
        /// </summary>
        /// <value>The evaporation rate.</value>
        [Category("Calculation")]
        [InvalidateOnChanged(true)]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return this.evaporationRate;
            }

            set
            {
                // ProcessDesignCriteria parses this rate's text and lists it only when it parses
                // to a non-zero number.
                if (this.evaporationRate != value)
                {
                    this.RaisePropertyChangingEvent("EvaporationRate");
                    this.evaporationRate = value;
                    this.RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }
        #endregion - Model -

        #region IReactor Members
        /// <summary>
        /// Gets or sets the ReactionSingle.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get
            {
                return this.reactionSingle;
            }
            set
            {
                // Held only in memory: SerializeObjectInfo and CloneInternals do not carry it.
                this.reactionSingle = value;
            }
        }
        #endregion
        #region - Drawing And Text -> DrawShape, DrawText, RotateTag -
        /// <exclude />
        /// <summary>
        /// Draws the shape for this instance using the specified rendering engine.
        /// </summary>
        /// <param name="engine">The rendering engine.</param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // In block mode the unit is a filled rectangle with Text laid out inside; otherwise
            // the line symbol below is drawn.
            if (this.drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);

                var g = engine.Graphics;
                var angle = new Angle(0, AngleUnitType.Degree);
                // The graphics state is saved before the transform is replaced and restored at the
                // end, so the rotation set here does not reach later drawing.
                var gstate = g.SaveState();
                var qt = new TransformOperationQueue();

                var center = new Point2D();

                var textBlock = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (textBlock != null)
                {
                    var realSize = Rendering.MeasureString(engine, textBlock.Text);

                    // Create the text bounding box by using the actual fonts size
                    var realRectangle =
                        new Rectangle2D(
                            this.BoundingRectangle.Center.X - (realSize.Width / 2),
                            this.BoundingRectangle.Center.Y - (realSize.Height / 2),
                            realSize.Width,
                            realSize.Height);

                    textBlock.BoundingRectangle = this.BoundingRectangle;
                    center = textBlock.BoundingRectangle.Center;
                    // A zero-degree rotation about the text centre is set as the graphics
                    // transform.
                    qt.Enqueue(new TransformRotate(angle, center));
                    g.Transform = qt.GetCompositeMatrix(g.UnitType);

                    var cp = new Point2D();
                    cp.X = textBlock.BoundingRectangle.Center.X;
                    cp.Y = textBlock.BoundingRectangle.Center.Y;

                    // The centre goes through GetTransformedPoint, and the text box becomes a
                    // rectangle the size of the whole unit centred there, so the text gets the
                    // unit's full area rather than its measured size.
                    cp = this.GetTransformedPoint(cp);
                    realRectangle = new Rectangle2D(cp.X - (this.BoundingRectangle.Width / 2), cp.Y - (this.BoundingRectangle.Height / 2), this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                    textBlock.BoundingRectangle = realRectangle;
                    // The paragraph is converted from world to page coordinates before it is
                    // rendered.
                    CoordinateConverter.WorldToPage(this, textBlock).RenderFill(g);
                }

                g.RestoreState(gstate);
            }
            else
            {
                // All symbol geometry is in fractions of the bounding rectangle: rw is an eighth
                // of the width and rh an eighth of the height. For a 2.0 by 2.5 inch unit, rw is
                // 0.25 in and rh is 0.3125 in.
                var r = 8.0;
                // p1 to p4 are the top-left, top-right, bottom-left and bottom-right corners.
                var p1 = new Point2D();
                p1.Y = this.BoundingRectangle.Top;
                p1.X = this.BoundingRectangle.Left;
                var p2 = new Point2D();
                p2.Y = this.BoundingRectangle.Top;
                p2.X = this.BoundingRectangle.Right;
                var p3 = new Point2D();
                p3.Y = this.BoundingRectangle.Bottom;
                p3.X = this.BoundingRectangle.Left;
                var p4 = new Point2D();
                p4.Y = this.BoundingRectangle.Bottom;
                p4.X = this.BoundingRectangle.Right;

                MeasurementUnit rw;
                rw = this.BoundingRectangle.Width / 8;

                MeasurementUnit rh;
                rh = this.BoundingRectangle.Height / r;

                // line1 to line6 trace the casing. It drops rh from a point 2·rw inside the
                // top-right corner, slopes out to the right edge at 1.5·rh, runs down that edge to
                // the bottom, then mirrors on the left. With the numbers above, the top opening
                // spans 0.5 in inside each side.
                var from = new Point2D();
                var to = new Point2D();
                from.X = p2.X - (2 * rw);
                from.Y = p2.Y;

                to.X = p2.X - (2 * rw);
                to.Y = p2.Y + rh;

                var line1 = new Line(from, to);

                from.X = p2.X - (2 * rw);
                from.Y = p2.Y + rh;

                to.X = p2.X;
                to.Y = p2.Y + (1.5 * rh);

                var line2 = new Line(from, to);

                from.X = p2.X;
                from.Y = p2.Y + (1.5 * rh);

                to.X = p2.X;
                to.Y = p4.Y;

                var line3 = new Line(from, to);

                from.X = p1.X;
                from.Y = p3.Y;

                to.X = p1.X;
                to.Y = p1.Y + (1.5 * rh);
                var line4 = new Line(from, to);

                from.X = p1.X;
                from.Y = p1.Y + (1.5 * rh);

                to.X = p1.X + (2 * rw);
                to.Y = p1.Y + rh;

                var line5 = new Line(from, to);

                from.X = p1.X + (2 * rw);
                from.Y = p1.Y + rh;

                to.X = p1.X + (2 * rw);
                to.Y = p1.Y;

                var line6 = new Line(from, to);

                // The casing outline is filled and stroked with the element's own style.
                var poly1 = new Polyspline();

                poly1.AddToTail(line1);
                poly1.AddToTail(line2);
                poly1.AddToTail(line3);
                poly1.AddToTail(line4);
                poly1.AddToTail(line5);
                poly1.AddToTail(line6);

                Rendering.FillGeometryPrimitive(engine, poly1);
                Rendering.DrawGeometryPrimitive(engine, poly1);

                // line11 to line14 outline a band rh deep along the top, inset rw from each side;
                // this figure is closed with CloseFigure rather than stroked directly.
                from.Y = p1.Y + rh;
                from.X = p1.X + rw;

                to.Y = p1.Y;
                to.X = p1.X + rw;

                var line11 = new Line(from, to);

                from.Y = p1.Y;
                from.X = p1.X + rw;

                to.Y = p2.Y;
                to.X = p2.X - rw;

                var line12 = new Line(from, to);

                from.Y = p2.Y;
                from.X = p2.X - rw;

                to.Y = p2.Y + rh;
                to.X = p2.X - rw;

                var line13 = new Line(from, to);

                from.Y = p2.Y + rh;
                from.X = p2.X - rw;

                to.Y = p1.Y + rh;
                to.X = p1.X + rw;

                var line14 = new Line(from, to);

                var poly2 = new Polyspline();

                poly2.AddToTail(line11);
                poly2.AddToTail(line12);
                poly2.AddToTail(line13);
                poly2.AddToTail(line14);

                poly2.CloseFigure(engine);

                from.Y = p1.Y + (3 * rh);
                from.X = p1.X;

                to.Y = p2.Y + (3 * rh);
                to.X = p2.X;

                var line15 = new Line(from, to);

                from.Y = p2.Y + (3 * rh);
                from.X = p2.X;

                to.Y = p3.Y - rh;
                to.X = p3.X;

                var line16 = new Line(from, to);

                from.Y = p3.Y - rh;
                from.X = p3.X;

                to.Y = p4.Y - rh;
                to.X = p4.X;

                var line17 = new Line(from, to);

                from.Y = p4.Y - rh;
                from.X = p4.X;

                to.Y = p1.Y + (3 * rh);
                to.X = p1.X;

                var line18 = new Line(from, to);
                // The detail lines use a 0.5 mm style of their own, which is disposed at the end
                // of the block.
                using (var style = new Style())
                {
                    var swidth = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
                    style.OutlineProperties.Weight = new LineWeight(swidth);
                    engine.Graphics.SetStyle(style);

                    Rendering.DrawGeometryPrimitive(engine, line15);
                    Rendering.DrawGeometryPrimitive(engine, line16);
                    Rendering.DrawGeometryPrimitive(engine, line17);
                    Rendering.DrawGeometryPrimitive(engine, line18);

                    // line19 runs across at 2·rh below the top, from the left edge to rw short of
                    // the right edge.
                    from.Y =
                        p1.Y + (2 * rh);
                    from.X = p1.X;

                    to.Y =
                        p2.Y + (2 * rh);
                    to.X =
                        p2.X - rw;

                    var line19 = new Line(
                        from,
                        to);

                    Rendering.DrawGeometryPrimitive(engine, line19);

                    MeasurementUnit width;

                    // The fan is centred horizontally, rh/2 below the top, with arcs a third of
                    // width either side of centre. For a 2.0 by 2.5 inch unit, width/3 is about
                    // 0.222 in and dia about 0.167 in.
                    width =
                        this.BoundingRectangle.Width / 3;

                    var center =
                        new Point2D(
                            this.BoundingRectangle.Center.X,
                            p2.Y + (rh / 2));

                    var dia = this.BoundingRectangle.Height / 15;
                    var ri2 = new Rectangle2D(center.X - (width / 3) - dia, center.Y - (dia / 2), dia, dia);
                    var ri =
                        new Rectangle2D(
                            center.X + (width / 3),
                            center.Y - (dia / 2),
                            dia,
                            dia);

                    // Two half circles, one starting at 270 degrees and one at 90, each sweeping
                    // 180 degrees, so they open toward each other.
                    Rendering.DrawArc(engine, ri, 270, 180);
                    Rendering.DrawArc(engine, ri2, 90, 180);

                    from.X =
                        new MeasurementUnit(
                            0,
                            MeasurementUnitType.Meter);

                    from.Y =
                        new MeasurementUnit(
                            0,
                            MeasurementUnitType.Meter);

                    to.X =
                        new MeasurementUnit(
                            0,
                            MeasurementUnitType.Meter);

                    to.Y =
                        new MeasurementUnit(
                            0,
                            MeasurementUnitType.Meter);

                    // Two lines between the outer edges of the arcs, one rising and one falling by
                    // dia, cross at the fan centre.
                    from.X =
                        center.X - (width / 3) - (dia / 2);

                    from.Y =
                        center.Y - (dia / 2);

                    to.X =
                        center.X + (width / 3) + (dia / 2);

                    to.Y =
                        center.Y + (dia / 2);

                    Rendering.DrawLine(engine, from, to);

                    from.X =
                        center.X - (width / 3) - (dia / 2);

                    from.Y =
                        center.Y + (dia / 2);

                    to.X =
                        center.X + (width / 3) + (dia / 2);

                    to.Y =
                        center.Y - (dia / 2);

                    Rendering.DrawLine(engine, from, to);
                }

                using (var fstyle = new Style())
                {
                    var width1 = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);

                    fstyle.OutlineProperties.Weight = new LineWeight(width1);
                    fstyle.OutlineProperties.DashStyle = LineDashStyle.Solid;
                    engine.Graphics.SetStyle(fstyle);

                    // Seven spray marks at left + rw through left + 7·rw along the 2·rh line. Each
                    // is a vertical tick 0.4·rh long plus two diagonals reaching 0.25·rh down and
                    // sideways; with rh at 0.3125 in, the tick is 0.125 in.
                    for (var i = 0; i < 7; i++)
                    {
                        from.Y = p2.Y + (2 * rh);
                        from.X = p1.X + ((i + 1) * rw);

                        to.Y = (p2.Y + (2 * rh)) + (0.4 * rh);
                        to.X = from.X;

                        var line = new Line(from, to);
                        Rendering.DrawGeometryPrimitive(engine, line);

                        from.Y = p2.Y + (2 * rh);
                        from.X = p1.X + ((i + 1) * rw);

                        to.Y = (p2.Y + (2 * rh)) + (0.25 * rh);
                        to.X = from.X + (0.25 * rh);

                        var rightLine = new Line(from, to);
                        Rendering.DrawGeometryPrimitive(engine, rightLine);

                        from.Y = p2.Y + (2 * rh);
                        from.X = p1.X + ((i + 1) * rw);

                        to.Y = (p2.Y + (2 * rh)) + (0.25 * rh);
                        to.X = from.X - (0.25 * rh);

                        var leftLine = new Line(from, to);
                        Rendering.DrawGeometryPrimitive(engine, leftLine);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the text for this instance using the specified rendering engine.
        /// </summary>
        /// <param name="engine">The rendering engine.</param>
        protected override void DrawText(IRenderEngine engine)
        {
            // The tag is skipped when it is empty or exactly one space; any other text, including
            // longer whitespace, is drawn.
            if (this.equipmentTag != string.Empty && this.equipmentTag != " ")
            {
                this.RotateTag(engine);
            }
        }

        /// <summary>
        /// Draws the atached text.
        /// </summary>
        /// <param name="engine">The engine.</param>
        private void RotateTag(IRenderEngine engine)
        {
            // The tag uses its own style: vertically centred, near-aligned horizontally and
            // thin-outlined, with a font copied from the element's text style by name, size and
            // style.
            using (var style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Center;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;

                style.OutlineProperties.Weight = LineWeight.Thin;

                using (var font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = font;
                    engine.Graphics.SetStyle(style);

                    var g = engine.Graphics;
                    var textBlock = new ParagraphText(string.Empty, Rectangle2D.Empty);
                    textBlock.Text = this.equipmentTag;
                    var realSize = Rendering.MeasureString(engine, this.equipmentTag);

                    // The box is the measured text size centred on the tag location. For example,
                    // text measuring 0.8 by 0.2 in at (3, 5.875) gives a box starting at (2.6,
                    // 5.775).
                    textBlock.BoundingRectangle =
                        new Rectangle2D(
                            this.EquipmentTagControlPoint.X - (realSize.Width / 2),
                            this.EquipmentTagControlPoint.Y - (realSize.Height / 2),
                            realSize.Width,
                            realSize.Height);

                    var angle = new Angle(0, AngleUnitType.Degree);
                    var gstate = g.SaveState();
                    var qt = new TransformOperationQueue();

                    var center = new Point2D();
                    if (textBlock != null)
                    {
                        // The rotation centre is converted to page coordinates, because the
                        // transform is applied to page-space drawing.
                        center =
                            CoordinateConverter.WorldToPage(
                                this,
                                textBlock.BoundingRectangle.Center);
                    }

                    if (textBlock == null)
                    {
                        return;
                    }

                    qt.Enqueue(new TransformRotate(angle, center));
                    g.Transform = qt.GetCompositeMatrix(g.UnitType);

                    // Renders the text, then outlines its box at 0.5 mm, so the tag appears
                    // framed; the saved graphics state is restored afterwards.
                    g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
                    CoordinateConverter.WorldToPage(this, textBlock).RenderFill(g);
                    CoordinateConverter.WorldToPage(this, textBlock.BoundingRectangle).RenderOutline(g);

                    g.RestoreState(gstate);
                }
            }
        }
        #endregion

        #region - Export to Xml Drawing Unit -> XmlProcessUnit -

        /// <summary>
        /// Writes the process unit parameters to Xml.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="doc">The doc.</param>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Builds a ParameterList node from node's owner document and appends it to node only
            // at the end, after all children have been added.
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xmlParameterNode = new CycadXml();
            xmlParameterNode.AppendXmlNode(parameterList, "EquipmentTag", this.equipmentTag);
            // Writes the processType field as stored, which holds the derived name only after the
            // ProcessType getter or a load has set it.
            xmlParameterNode.AppendXmlNode(parameterList, "Type", this.processType);
            xmlParameterNode.AppendXmlParameterUtilNode(parameterList, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            xmlParameterNode.AppendXmlParameterNode(parameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xmlParameterNode.AppendXmlParameterNode(parameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            xmlParameterNode.AppendXmlParameterNode(parameterList, "Energy Balance", this.energyBalance.ToString());

            // ***********************************************************************************************************************
            // **************************************** Xml Produce-Sheet Evaporation Rate ***************************************
            // ***********************************************************************************************************************
            EvaporationRateAndUnit xmlEvaporationRate = new EvaporationRateAndUnit();
            // A new EvaporationRateAndUnit is used only to call the writer, which receives this
            // unit's rate and the parameter list.
            xmlEvaporationRate.XmlWriteEvaporation(this.evaporationRate, parameterList);

            // The energy data goes into a nested EnergyBalanceList, so the energy balance appears
            // both at the top level and inside this node.
            XmlElement root = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            xmlParameterNode.AppendXmlParameterNode(root, "Energy Balance", this.energyBalance.ToString());
            xmlParameterNode.AppendXmlParameterNode(root, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            EnergyLoss xmlEnergyLoss = new EnergyLoss();
            xmlEnergyLoss.XmlHeatLoss(this.heatloss, root);
            parameterList.AppendChild(root);

            // Reactions are written last, directly under ParameterList.
            this.reactionExtList.XmlWriteReactions(parameterList);

            node.AppendChild(parameterList);
        }

        /// <summary>
        /// Writes the unit to the equipment list.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="shv">The SHV.</param>
        /// <returns>
        /// Next Row.
        /// </returns>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Writes one row starting one column right of col, in this order: type, volume,
            // temperature, pressure, volume to unit, design volume, materials, mass in, mass out,
            // out minus in and heat duty (col+1 to col+11).
            int icol = col;
            int irow = row;
            icol++;
            // An empty equipment type is filled from processType and kept in the field, so this
            // export changes the unit's stored state.
            if (this.equipmentType == string.Empty)
            {
                this.equipmentType = this.processType;
            }

            shv.Cells[irow, icol].Text = this.equipmentType;

            icol++;
            shv.Cells[irow, icol].Text = this.Volume.Volume + ", " + this.Volume.Unit;

            icol++;
            shv.Cells[irow, icol].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;

            icol++;
            shv.Cells[irow, icol].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;

            icol++;
            shv.Cells[irow, icol].Text = this.VolumeToUnit();

            icol++;
            shv.Cells[irow, icol].Text = this.VolumeDesignToUnit();

            icol++;
            shv.Cells[irow, icol].Text = this.MaterialsOfConstruction.ToString();

            double xin = 0.0;
            double xout = 0.0;
            // One number format with four decimal places is shared by the three mass cells.
            var nc = new NumberCellType();
            nc.DecimalPlaces = 4;

            icol++;
            xin = this.MassToUnit();
            shv.Cells[irow, icol].Value = this.MassToUnit();
            shv.Cells[irow, icol].CellType = nc;

            icol++;
            xout = this.MassFromUnit();
            shv.Cells[irow, icol].Value = xout;
            shv.Cells[irow, icol].CellType = nc;

            icol++;
            // Mass out minus mass in; for example, 10.5 in and 10.2 out gives -0.3.
            shv.Cells[irow, icol].Value = xout - xin;
            shv.Cells[irow, icol].CellType = nc;

            icol++;
            // The duty uses a space between value and unit, while the other text columns use a
            // comma.
            shv.Cells[irow, icol].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

            // Returns the same row index it was given, since only that one row is written.
            return irow;
        }

        /// <summary>
        /// Masses the unit of the celltype.
        /// </summary>
        /// <returns>The Mass In.</returns>
        private double MassToUnit()
        {
            // A new flow helper is created per call and handed this unit to compute the mass.
            var mf = new MassAndEnergyFlowsProcessUnit();
            return mf.MassToUnit(this);
        }

        /// <summary>
        /// Masses the unit of the celltype.
        /// </summary>
        /// <returns>The Mass out.</returns>
        private double MassFromUnit()
        {
            var mf = new MassAndEnergyFlowsProcessUnit();
            return mf.MassFromUnit(this);
        }

        /// <summary>
        /// Volume to unit.
        /// </summary>
        /// <returns>Volume in unit.</returns>
        private string VolumeToUnit()
        {
            var vf = new MassAndEnergyFlowsProcessUnit();
            int dp = 2;
            // Builds the format "{0:f2}", so 3.14159 becomes "3.14" in the current culture,
            // followed by a comma and the stream volume units.
            string vdp = "{0:f" + dp.ToString() + "}";

            double value = vf.VolumeToUnit(this);
            string unit = vf.ProcessStreamVolumeUnits();
            return string.Format(vdp, value) + ", " + unit;
        }

        /// <summary>
        /// Volume design to unit.
        /// </summary>
        /// <returns>Volume in unit.</returns>
        private string VolumeDesignToUnit()
        {
            var vf = new MassAndEnergyFlowsProcessUnit();
            int dp = 2;
            string vdp = "{0:f" + dp.ToString() + "}";

            double value = vf.VolumeDesignToUnit(this);
            string unit = vf.ProcessStreamVolumeUnits();
            return string.Format(vdp, value) + ", " + unit;
        }

        /// <summary>
        /// Writes the process design criteria.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="pdc">The PDC.</param>
        /// <returns>
        /// Next Row.
        /// </returns>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Labels go in column 1, values in column 3 and units in column 4. Starting from row
            // 10, the Equipment heading is at row 12, Operating Conditions at 18, Mass Balance at
            // 22 and the optional evaporation rate at 23.
            int irow = 0;
            irow = row;
            irow++;
            irow++;
            // Section headings are 8 pt Segoe UI underlined; a new Font is created for each
            // heading.
            pdc.Cells[irow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[irow, 1].Text = "Equipment";

            irow++;
            pdc.Cells[irow, 1].Text = "Type";
            // Same fallback as EquipmentList: an empty type takes processType and keeps it.
            if (this.equipmentType == string.Empty)
            {
                this.equipmentType = this.processType;
            }

            pdc.Cells[irow, 3].Text = this.equipmentType;

            irow++;
            pdc.Cells[irow, 1].Text = "Number of units";
            pdc.Cells[irow, 3].Text = this.numberOf.ToString();

            irow++;
            pdc.Cells[irow, 1].Text = "Volume";
            pdc.Cells[irow, 3].Text = this.Volume.Volume;
            pdc.Cells[irow, 4].Text = this.Volume.Unit;

            irow++;
            pdc.Cells[irow, 1].Text = "Materials Of Construction";
            pdc.Cells[irow, 3].Text = this.materialsOfConstruction.ToString();

            irow++;
            irow++;
            pdc.Cells[irow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[irow, 1].Text = "Operating Conditions";

            irow++;
            pdc.Cells[irow, 1].Text = "Temperature";
            pdc.Cells[irow, 3].Text = this.Temperature.Temperature;
            pdc.Cells[irow, 4].Text = this.Temperature.Unit;

            irow++;
            pdc.Cells[irow, 1].Text = "Pressure";
            pdc.Cells[irow, 3].Text = this.Pressure.Pressure;
            pdc.Cells[irow, 4].Text = this.Pressure.Unit;

            irow++;
            irow++;
            pdc.Cells[irow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[irow, 1].Text = "Mass Balance";

            double ev = 0.0;
            // Uses the current culture; text that does not parse leaves ev at 0, so the
            // evaporation row is omitted just as for a zero rate.
            double.TryParse(this.evaporationRate.EvaporationRate, out ev);
            if (ev != 0)
            {
                irow++;
                pdc.Cells[irow, 1].Text = "Evaporation Rate";
                pdc.Cells[irow, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[irow, 4].Text = this.evaporationRate.Unit;
            }

            // Right-aligns value and unit columns from the starting row through the last row
            // written, including the two leading blank rows.
            for (int z = row; z <= irow; z++)
            {
                pdc.Cells[z, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[z, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            // The reaction writer starts from the last row used and returns where it stopped; one
            // more row is added before returning.
            irow = this.reactionExtList.WriteReactionsPDC(irow, pdc, this.reactionExtList.ReactionList);
            irow++;
            return irow;
        }

        /// <summary>
        /// Reports that the element's text is not editable; the Text property setter still changes
        /// it.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
        #endregion - Export to Xml Drawing Unit -> XmlProcessUnit -
    }
}
