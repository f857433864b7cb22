/*
 * Defines a diagram element for a pump drum process unit. It draws either an open vessel outline
 * with a pump body, shaft and gland seal box, or a plain block with centred text. It keeps a
 * movable equipment tag at a fixed offset from the symbol centre and saves its process settings
 * and its design, data and controller points to the structured archive. The default constructor
 * seeds one point into each point collection. OnAddToDiagram adds the inlet, outlet and design
 * connection points and places the tag, and OnSizePositionChanged carries the tag along when the
 * symbol moves or resizes. SerializeObjectInfo and DeserializeObjectInfo must keep the same field
 * order, and version checks skip fields that older archives do not hold. The report methods write
 * the unit's parameters into an XML node and into spreadsheet rows, with masses and volumes taken
 * from a flow helper.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Drawing.Design;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
namespace DorvoTec
{
    /// <summary>
    /// The pump drum unit is a custom 2D element that also implements the process unit, controller,
    /// data and design point container and results interfaces. The attributes tag it with the
    /// "PumpDrum" custom element type and give it the element type converter.
    /// </summary>
    [CustomElementType("PumpDrum", "Alex Sample","Old Library")]
    [System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]

    public class PumpDrum : Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults
    {
        /// <summary>
        /// Whether the unit is to be calculated. It starts true, is written on every save, and is
        /// read back only from archives newer than 1.0.0.5. Older archives leave it true.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// Reactions attached to the unit. They are written last in the archive, appended to the
        /// XML parameter list by XmlProcessUnit, and listed by ProcessDesignCriteria.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Fixed caption returned by the Reactions property. That property has no setter, so this
        /// text stays as initialised.
        /// </summary>
        private string reactions = "Reactions";

        /// <summary>
        /// Used when the element is rebuilt from an archive. Field initialisers still run, but the
        /// three point collections have none, so they stay null until DeserializeObjectInfo creates
        /// the ones it needs.
        /// </summary>
        [Description("Constructor.")]
        protected PumpDrum(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        private PowerAndUnit motorPower = new PowerAndUnit();
        /// <summary>
        /// Operating temperature. CloneInternals clones it, and the reports write it as value and
        /// unit.
        /// </summary>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        /// <summary>
        /// Operating pressure, handled like temperature in cloning, saving and both reports.
        /// </summary>
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Starts as Isothermal. It is exported twice by XmlProcessUnit: in the parameter list and
        /// in the energy balance list.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        /// <summary>
        /// Heat duty. It is saved, cloned, exported to the EnergyBalanceList in XML, and printed as
        /// "value unit" in the last equipment list column.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        /// <summary>
        /// Energy rate read only from archives of exactly version 1.0.0.1. Newer archives hold the
        /// EnergyLoss object kept in heatloss instead.
        /// </summary>
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        /// <summary>
        /// Starts as MildSteel. It is printed in the equipment list and in the design criteria
        /// sheet.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Exposed through ComponentsList. It is not written to the archive.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Heat loss settings, saved and cloned. The HeatLoss property exposes this field, which
        /// differs from heatLoss only in letter case.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// Shaft work settings. They are read back only from archives newer than 1.0.0.2.
        /// </summary>
        private Shaftwork shaftWork = new Shaftwork();

        /// <summary>
        /// The inlet on the left and the outlet on the right go into ConnectionPoints when the unit
        /// is first added to a diagram with no connection points.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Inlet");
        /// <summary>
        /// PositionConnectionPoints shifts this outlet after the unit is added to a diagram.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Outlet");
        private ConnectionPoint glandsealwater = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Gland Seal Water");
        /// <summary>
        /// The one design point placed at the bottom. It sits in designPoints and is also added to
        /// ConnectionPoints on first add to a diagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Design Point");

        /// <summary>
        /// Stays -1 until something assigns it through ProcessUnitID. It is read-only in the
        /// property grid.
        /// </summary>
        private int processUnitID = -1;
        /// <summary>
        /// Overwritten by the ProcessType getter on each read. XmlProcessUnit and the spreadsheet
        /// reports read this field directly.
        /// </summary>
        private string processType = "";
        /// <summary>
        /// DrawText draws the tag only when this field is neither empty nor a single space.
        /// </summary>
        private string equipmentTag = "";
        private string equipmentDescription = "";
        /// <summary>
        /// When empty, EquipmentList and ProcessDesignCriteria fill it from processType and keep
        /// that value.
        /// </summary>
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Selects the block drawing in DrawShape. It is not written to the archive, so a loaded
        /// unit starts in vessel mode.
        /// </summary>
        private bool drawAsBlock = false;

        /// <summary>
        /// Created by the default constructor, or on load by DeserializeObjectInfo when it is still
        /// null.
        /// </summary>
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// The current controller point. After a load it is the loose one read after the list, not
        /// necessarily a member of controllerPoints.
        /// </summary>
        private ControllerPoint controllerPoint;
        private ConnectionPointCollection controllerPoints;
        /// <summary>
        /// The current data point. After a load it is the loose one read after the list.
        /// </summary>
        private DataPoint datapt;
        private ConnectionPointCollection dataPoints;

        /// <summary>
        /// Handle for dragging the tag. BuildControlPoints creates it lazily, and the callbacks
        /// recognise it by reference.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// World position of the equipment tag. The half-inch default holds only until
        /// OnAddToDiagram or a size or position change recomputes it.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
        /// <summary>
        /// Tag position minus the symbol centre. OnAddToDiagram treats an all-zero value as a tag
        /// that has not been placed yet.
        /// </summary>
        private Point2D pTagControlPointOffset = new Point2D();
        /// <summary>
        /// How many pieces of equipment the symbol stands for. It is read back only from archives
        /// newer than 1.0.0.3.
        /// </summary>
        private int numberOf = 1;
        #region Constructor
        /// <summary>
        /// Builds a fresh element with a 0.75 pt outline and one point in each of the design,
        /// controller and data collections.
        /// </summary>
        public PumpDrum()
        {
            MeasurementUnit Thickness = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(Thickness);
            designPoints = new ConnectionPointCollection(this);
            // The collection was created on the line before, so this count check always passes and
            // the collection ends up holding just designpt.
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
            // The controller point is created here rather than at the field, and then becomes the
            // only member of its new collection.
            this.controllerPoint = new ControllerPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Control Point");
            controllerPoints = new ConnectionPointCollection(this);

            if (ControllerPoints.Count == 0)
            {
                controllerPoints.Add(controllerPoint);
            }
            // The data point is an output at the left edge, created without a name and added as
            // the collection's only member.
            datapt = new DataPoint(ConnectionPointType.Output, ElementPointPositionType.Left);
            dataPoints = new ConnectionPointCollection(this);

            if (Datapoints.Count == 0)
            {
                dataPoints.Add(datapt);
            }
        }
        #endregion

        #region Cycad User Class Implementation
        #region SerializeObject/Deserialze

        /// <param name="archive">The archive to serialize to.</param>
        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base data comes first. DeserializeObjectInfo reads the base first too, then each
            // field below in this exact order.
            base.SerializeObjectInfo(archive);
            // Version stamp that DeserializeObjectInfo compares against to decide which optional
            // fields follow.
            archive.WriteVersion(2, 0, 0, 6);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((short)energyBalance);
            archive.Write((short)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.Write((short)materialsOfConstruction);
            // Only the single design point is written. DeserializeObjectInfo expects a counted
            // design-point list only in archives older than 1.0.0.3.
            archive.WriteObject(designpt);

            // A null collection is written as a zero count, so the reader still finds a count
            // before the loose data point that follows.
            if (dataPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // The count comes first, then each member, so the reader knows how many objects to
                // consume.
                archive.Write(dataPoints.Count);

                for (int i = 0; i < dataPoints.Count; i++)
                {
                    archive.WriteObject((DataPoint)dataPoints[i]);
                }
            }

            // The current data point is written again after the list. The reader uses it to
            // restore datapt without adding it to the collection.
            archive.WriteObject(datapt);
            // The controller points follow the same count-then-items layout, then the loose
            // controller point.
            if (this.controllerPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(controllerPoints.Count);

                for (int i = 0; i < controllerPoints.Count; i++)
                {
                    archive.WriteObject((ControllerPoint)controllerPoints[i]);
                }
            }
            archive.WriteObject(controllerPoint);
            // Only the tag location is stored. The offset is rebuilt from it on load.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
            // The fields from here down were added in later versions. The reader guards each with
            // a version check, so new fields must be appended after them.
            archive.Write(numberOf);
            archive.Write(equipmentType);
            archive.Write(active);
            archive.WriteObject(reactionExtList);
        }
        /// <param name="archive">The archive to deserialize from.</param>
        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base data is read first, mirroring SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);

            // The returned version is compared with DottedVersion.BuildVersion values below to
            // skip fields that a given archive does not hold.
            int version = archive.ReadVersion(2, 0, 0, 6);

            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                motorPower = archive.ReadObject() as PowerAndUnit;
            }

            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            }

            // The energy balance, design mode and materials enums are read as Int32 values and
            // cast back to their enum types.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;

            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            }

            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            int count = 0;

            // Older archives store a counted design-point list. Each point read is added to
            // designPoints and left in designpt until the single design point read next replaces
            // it.
            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                count = archive.ReadInt32();

                // A missing collection is created only when there is at least one point to add.
                if (this.designPoints == null && count > 0)
                    this.designPoints = new ConnectionPointCollection(this);

                if (this.designPoints != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        designpt = archive.ReadObject() as DesignPoint;

                        if (this.designPoints != null)
                            this.designPoints.Add(designpt);
                    }
                }
            }

            // Every version stores the single design point. A collection is created for it only
            // when none exists, so an existing collection keeps its listed points and does not get
            // this one added.
            designpt = archive.ReadObject() as DesignPoint;
            if (this.designPoints == null)
            {
                this.designPoints = new ConnectionPointCollection(this);
                this.designPoints.Add(designpt);
            }


            // The data point list is read as a count followed by that many objects, each added to
            // dataPoints.
            count = 0;
            count = archive.ReadInt32();

            // With a zero count and no collection, dataPoints stays null after loading.
            if (this.dataPoints == null && count > 0)
                this.dataPoints = new ConnectionPointCollection(this);

            if (this.dataPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    datapt = archive.ReadObject() as DataPoint;

                    if (this.dataPoints != null)
                        this.dataPoints.Add(datapt);
                }
            }

            // The loose data point after the list replaces datapt but is not added to the
            // collection.
            datapt = archive.ReadObject() as DataPoint;

            count = 0;
            // Controller points are read the same way as data points, with the same null handling
            // when the count is zero.
            count = archive.ReadInt32();

            if (this.controllerPoints == null && count > 0)
                this.controllerPoints = new ConnectionPointCollection(this);

            if (this.controllerPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    controllerPoint = archive.ReadObject() as ControllerPoint;

                    if (this.controllerPoints != null)
                        this.controllerPoints.Add(controllerPoint);
                }
            }

            // The loose controller point replaces controllerPoint without joining
            // controllerPoints.
            controllerPoint = archive.ReadObject() as ControllerPoint;
            // The tag location comes back in world coordinates.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;

            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
                heatloss = archive.ReadObject() as EnergyLoss;

            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
                shaftWork = archive.ReadObject() as Shaftwork;

            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
                numberOf = archive.ReadInt32();

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
                equipmentType = archive.ReadString();

            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
                active = archive.ReadBoolean();

            if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
                reactionExtList = archive.ReadObject() as ReactionExtList;
        }
        #endregion

        #region Clone Internals
        /// <param name="shallowCopy">The shallow copy of this element.</param>
        /// <param name="resetNontransferableData">
        /// True to reset the non-transferable data, and false otherwise.
        /// </param>
        /// <summary>
        /// Copies data from the source to the destination for a deep clone operation.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copy runs first, and this type's own values are set on top of it.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A target of another type only gets the base copy.
            if (!(shallowCopy is PumpDrum))
            {
                return;
            }

            (shallowCopy as PumpDrum).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as PumpDrum).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as PumpDrum).EnergyBalance = this.energyBalance;
            (shallowCopy as PumpDrum).designMode = this.designMode;
            (shallowCopy as PumpDrum).equipmentTag = this.equipmentTag;
            (shallowCopy as PumpDrum).equipmentDescription = this.equipmentDescription;
            (shallowCopy as PumpDrum).ProcessType = this.processType;
            (shallowCopy as PumpDrum).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as PumpDrum).Style = (Style)this.Style.Clone();
            (shallowCopy as PumpDrum).EquipmentType = this.equipmentType;
            (shallowCopy as PumpDrum).HeatLoss = (EnergyLoss)this.heatloss.Clone();
            (shallowCopy as PumpDrum).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as PumpDrum).pTagControlPointOffset = this.pTagControlPointOffset;
        }
        #endregion

        #region Core Cycad Element Properties
        /// <summary>
        /// Gets the friendly type name.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                // FriendlyTypeName and Description both return this same fixed name.
                return "PumpDrum";
            }
        }

        /// <summary>
        /// Gets the description of this instance.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "PumpDrum";
            }
        }

        //appearance
        #region Text Property
        /// <summary>
        /// Gets/sets the text for the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChangedAttribute(true)]
        [MergableProperty(false)]
        [CycadElement()]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The appearance setters below share one pattern: do nothing if the value is
                // unchanged, otherwise raise changing, assign, repaint and raise changed.
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }
        #endregion

        #region DrawAsBlock Property
        /// <summary>
        /// Draws the unit as a block.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
        public bool DrawAsBlock
        {
            // Switches DrawShape between the captioned block and the vessel symbol.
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
                    Invalidate();
                    this.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }
        #endregion

        #region Visible Property
        /// <summary>
        /// Gets/sets a value indicating whether this instance is visible.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChangedAttribute(true)]
        [MergableProperty(false)]
        [CycadElement()]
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
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }
        #endregion

        #region Style Property
        /// <summary>
        /// Gets/sets the style.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement()]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // Compares against this.Style, which returns base.Style, so the comparison is by
                // whatever equality Style defines.
                if (this.Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }
        #endregion

        #region Layers Property
        /// <summary>
        /// Gets the layers of the element
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            // There is no setter. Layers are changed through the collection the base returns.
            get
            {
                return base.Layers;
            }

        }
        #endregion


        #region Size Property
        /// <summary>
        /// Gets/sets the size of the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement()]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // A change is ignored when equal to the current size. Otherwise events and a
                // repaint follow, as for Text.
                if (base.Size != value)
                {
                    RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }
        #endregion

        #region Opacity Property
        /// <summary>
        /// Gets/sets the opacity of the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement()]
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
                    Invalidate();
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }
        #endregion

        #region PinPoint Property
        /// <summary>
        /// Gets/sets the pin point of the element
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement()]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                // Same pattern as the other appearance setters. The events carry the name
                // "Pinpoint".
                if (base.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
        #endregion

        //behavior
        #region ConnectionPoints Property
        /// <summary>
        /// Gets the connection points of this instance.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement()]
        public new ConnectionPointCollection ConnectionPoints
        {
            // The base collection is returned as is. OnAddToDiagram fills it on first add.
            get
            {
                return base.ConnectionPoints;
            }
        }
        #endregion

        /// <summary>
        /// Unlike most setters here, this one raises change events even when the value is unchanged
        /// and accepts any integer. ProcessDesignCriteria prints it as "Number of units".
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return (numberOf);
            }
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// The DesignPoint, DesignPoints, ControllerPoints, ControllerPoint, Datapoints and
        /// Datapoint setters swap the reference only, with no events or repaint.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return (designpt);
            }
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }
        /// <summary>
        /// Replacing the collection does not move designpt into the new one.
        /// </summary>
        [Category("Process Unit")]
        [CycadElement]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return (designPoints);
            }
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }
        /// <summary>
        /// The collection replaced here is the one SerializeObjectInfo writes, with its count and
        /// each member.
        /// </summary>
        [Category("Process Unit")]
        [CycadElement]
        public ConnectionPointCollection ControllerPoints
        {
            get
            {
                return (controllerPoints);
            }
            set
            {
                if (controllerPoints != value)
                {
                    controllerPoints = value;
                }
            }
        }
        /// <summary>
        /// Replacing this point does not add it to ControllerPoints. It is written as the loose
        /// controller point after the list.
        /// </summary>
        [Browsable(false)]
        public ControllerPoint ControllerPoint
        {
            get
            {
                return (controllerPoint);
            }
            set
            {
                if (controllerPoint != value)
                {
                    controllerPoint = value;
                }
            }
        }
        /// <summary>
        /// Setting this to null makes SerializeObjectInfo write a zero count for the data points.
        /// </summary>
        [Category("Process Unit")]
        [CycadElement]
        public ConnectionPointCollection Datapoints
        {
            get
            {
                return (dataPoints);
            }
            set
            {
                if (dataPoints != value)
                {
                    dataPoints = value;
                }
            }
        }

        /// <summary>
        /// Written as the loose data point after the data point list.
        /// </summary>
        [Browsable(false)]
        public DataPoint Datapoint
        {
            get
            {
                return (datapt);
            }
            set
            {
                if (datapt != value)
                {
                    datapt = value;
                }
            }
        }
        /// <summary>
        /// Change events are raised only when a different object is assigned. Edits inside the
        /// existing EnergyLoss do not pass through this setter.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyLoss HeatLoss
        {
            get
            {
                return (heatloss);
            }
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
        /// Assigning a different Shaftwork object raises the events. XmlProcessUnit writes
        /// whichever object is held here.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get
            {
                return (shaftWork);
            }
            set
            {
                if (shaftWork != value)
                {
                    RaisePropertyChangingEvent("ShaftWork");
                    shaftWork = value;
                    RaisePropertyChangedEvent("ShaftWork");
                }
            }
        }

        /// <summary>
        /// Plain get and set with no events or repaint.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            set
            {
                componentsList = value;
            }
            get
            {
                return (componentsList);
            }
        }

        /// <summary>
        /// Events are raised only on an actual change. The value is saved with the archive.
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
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
        /// The getter returns the fixed caption in reactions. The attached UIReactionEventEditor is
        /// what the property grid offers for editing it.
        /// </summary>
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }

        /// <summary>
        /// Both branches return the field as it is, so a null list comes back as null.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // With a null list, XmlProcessUnit and ProcessDesignCriteria would fail when they
                // call into it.
                if (reactionExtList != null)
                {
                    return (reactionExtList);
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
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// The setter only stores a different value and raises no events.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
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
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            // The getter recomputes the value each time from the second dot-separated part of
            // ToString(), and stores it in the field. With "DorvoTec.PumpDrum" this
            // gives "PumpDrum". A value set through the setter is overwritten on the next get, and
            // a ToString() with no dot throws IndexOutOfRangeException.
            get
            {
                string test = this.ToString();

                string[] split = { "", "" };
                split = test.Split('.');
                processType = split[1];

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
        /// <summary>
        /// Changing the tag repaints, so DrawText can show or hide it, but raises no property
        /// events.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return (equipmentTag);
            }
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
        /// The description is saved and cloned and repaints on change. No events are raised.
        /// </summary>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return (equipmentDescription);
            }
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
        /// A value set here is kept by the reports. Only an empty value is replaced by processType.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return (equipmentType);
            }
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }

        #region Equipment Tag Control Point
        /// <summary>
        /// Two-dimensional equipment number or tag control point.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            // The setter wraps the change in both property and size-position events.
            // MoveElementPointCallback updates the offset before calling it, so the location and
            // offset agree.
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                // Point2D is used as is, and the change is skipped when the new location equals
                // the old one.
                Point2D newValue = (Point2D)value;
                if (pTagControlPointLocation != newValue)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");

                    RaiseSizePositionChangingEvent();

                    pTagControlPointLocation = newValue;

                    RaiseSizePositionChangedEvent();

                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #endregion
        #endregion

        #region Miscellaneous DOM
        /// <summary>
        /// Returns the instance <see cref="IxdaLio.CycadDOM.ControlPointCollection">ControlPointCollection</see>.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // One handle is reused across rebuilds, so the reference checks in the callbacks keep
            // matching it.
            ControlPointCollection controlPoints = base.BuildControlPoints();
            if (this.pTagControlPoint == null)
            {
                // The position is given as empty because its location is supplied through
                // GetElementPointLocationCallback.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.UpperLeft, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }

        /// <param name="elementPoint">Element point in question.</param>
        /// <summary>
        /// Gets a value indicating whether this instance shares callback with the
		/// given element point.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Claiming the tag handle sends its location and moves to the callbacks below. Other
            // points fall back to the base.
            if (object.ReferenceEquals(elementPoint, this.pTagControlPoint))
                return true;

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <param name="elementPoint">Point to calculate the 
        /// location of.</param>
        /// <summary>
        /// Gets the location of the given point.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // The tag handle sits at the stored tag location, which OnSizePositionChanged and
            // MoveElementPointCallback keep current.
            if (object.ReferenceEquals(elementPoint, this.pTagControlPoint))
            {
                return pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <param name="elementPoint">Point to move.</param>
        /// <param name="offset">Movement delta.</param>
        /// <returns>A value indicating whether instance can move the 
        /// given element point.</returns>
        /// <summary>
        /// Gets a value indicating whether the element can move the given
		/// element point.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point may move by the full delta. The offset is never adjusted.
            return true;
        }

        /// <param name="elementPoint">Point to move.</param>
        /// <param name="offset">Movement delta.</param>
        /// <summary>
        /// Moves the given element point by the given delta.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag handle moves here. Other points are ignored, and the base method is not
            // called.
            if (object.ReferenceEquals(elementPoint, this.pTagControlPoint))
            {
                Point2D newPoint = EquipmentTagControlPoint;
                newPoint.Offset(offset);
                // The offset is stored before the setter runs, so later moves or resizes keep the
                // tag where it was dropped. For example, with the centre at (2, 3) in and the tag
                // at (2, 4.125) moved by (0.5, 0), the offset becomes (0.5, 1.125).
                pTagControlPointOffset.X = newPoint.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = newPoint.Y - this.BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = newPoint;
            }
        }

        /// <param name="document">The current document.</param>
        /// <summary>
        /// Performs processing at the time an element is added to the diagram.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            //Call the base to ensure all processing is done.
            base.OnAddToDiagram(document);

            // Points are added only when the element has none, so a unit that already holds
            // connection points keeps them unchanged.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(designpt);
            }

            // Figure out the offset of the tag from the symbol
            Point2D pt = this.BoundingRectangle.Center;

            // A tag not yet placed goes 0.75 of the symbol height below the centre, for example
            // 1.125 in for a 1.5 in tall symbol. A placed tag (a copy, a unit added again) keeps
            // its offset.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            // Adding the offset to the centre gives the tag's world location.
            pt.Offset(pTagControlPointOffset);
            pTagControlPointLocation = pt;

            // Runs after the points are in place, so the outlet offset is applied to the point
            // that was just added.
            PositionConnectionPoints();

        }

        /// <param name="e">Event data.</param>
        /// <summary>
        /// Performs processing when the element size or
        /// position has changed.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            //Calling the base class is important as it raises the
            // SizePositionChanged event, and may also 
            // performs other necessary processing.
            base.OnSizePositionChanged(e);            

            // A newly created element has its size in pixels, so it gets the default 1.25 in ×
            // 1.5 in symbol size before the tag is placed.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                Size = new Size2D(new MeasurementUnit(1.25, MeasurementUnitType.Inch),
                    new MeasurementUnit(1.5, MeasurementUnitType.Inch));
            }

            // The tag is recomputed from the stored offset, so moving the symbol drags it along.
            // With an offset of (0, 1.125) in, a centre moving from (2, 3) to (4, 3) takes the tag
            // from (2, 4.125) to (4, 4.125).
            Point2D pt = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            pt.X = pt.X + pTagControlPointOffset.X;
            pt.Y = pt.Y + pTagControlPointOffset.Y;

            pTagControlPointLocation = pt;
        }

        /// <summary>
        /// Only the outlet is moved. Its offset is one sixth of the symbol width across and zero
        /// down, since the -(0) terms are zero. For a 1.25 in wide symbol that is about 0.208 in.
        /// </summary>
        private void PositionConnectionPoints()
        {
            Point2D offset = new Point2D();
            if (output1 != null)
            {
                offset.X = new MeasurementUnit(-(0), MeasurementUnitType.Inch);
                offset.Y = new MeasurementUnit(-(0), MeasurementUnitType.Inch);
                offset.X += this.BoundingRectangle.Width / 6;
                output1.Offset = new Point2DExtended(offset);
            }
        }
        #endregion

        #region Miscellaneous Process Unit
        /// <summary>
        /// The calculation mode is saved and cloned, and the setter raises no events.
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the calculation mode.")]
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
        /// Printed by both spreadsheet reports via ToString, so the enum names appear as written.
        /// </summary>
        [Category("Vessel")]
        [Description("PumpDrum vessel materials of construction")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChangedAttribute(true)]
        [CycadElement]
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
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);

                    materialsOfConstruction = value;

                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        /// <summary>
        /// Replacing the object raises events. Changing values inside the existing object does not
        /// go through this setter.
        /// </summary>
        [Category("Vessel")]
        [Description("PumpDrum Temperature")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChangedAttribute(true)]
        [CycadElement]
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
                    RaisePropertyChangingEvent("Temperature", true);

                    temperature = value;

                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }
        /// <summary>
        /// XmlProcessUnit reads its Pressure and Unit members for the parameter node.
        /// </summary>
        [Category("Vessel")]
        [Description("PumpDrum Pressure")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChangedAttribute(true)]
        [CycadElement]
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
                    RaisePropertyChangingEvent("Pressure", true);

                    pressure = value;

                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Saved as an enum value and exported as its name in XML.
        /// </summary>
        [Category("Vessel")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// The setter raises events only when a different object is assigned.
        /// </summary>
        [Category("HeatTransfer")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return heatTransferDuty;
            }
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
        #endregion
        #endregion

        #region Drawing related Members

        /// <param name="engine">The render engine used for rendering</param>
        /// <summary>
        /// Overridable function for keeping all the shape'specific drawing code.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Fill the rectangle.
            engine.FillGeometryPrimitive(BoundingRectangle);

            // Block mode outlines the rectangle and draws Text over it, then returns before any
            // vessel drawing.
            if (drawAsBlock == true)
            {
                engine.DrawGeometryPrimitive(this.BoundingRectangle);

                IRenderGraphics Ig = engine.Graphics;

                // A zero angle, so the rotation transform leaves the text upright.
                Angle theta = new Angle(0, AngleUnitType.Degree);

                // The graphics state is saved so that RestoreState undoes the transform set below.
                IRenderGraphicsState savedG = Ig.SaveState();

                TransformOperationQueue transformQueue = new TransformOperationQueue();

                Point2D centerPoint = new Point2D();

                ParagraphText text = new ParagraphText(Text, Rectangle2D.Empty);

                // Draw the text for the unit.
                if (text != null)
                {
                    // The rectangle from the measured size is replaced below by one the size of
                    // the whole symbol, centred on the transformed centre.
                    Size2D textSize = engine.MeasureString(text.Text);
                    Rectangle2D newTextBlock = new Rectangle2D(this.BoundingRectangle.Center.X - textSize.Width /
                        2, this.BoundingRectangle.Center.Y - textSize.Height / 2, textSize.Width, textSize.Height);

                    text.BoundingRectangle = this.BoundingRectangle;
                    centerPoint = text.BoundingRectangle.Center;
                    transformQueue.Enqueue(new TransformRotate(theta, centerPoint));
                    Ig.Transform = transformQueue.GetCompositeMatrix(Ig.UnitType);

                    #region Finding the text bounding rectangle
                    Point2D newPoint = new Point2D();

                    newPoint.X = text.BoundingRectangle.Center.X;
                    newPoint.Y = text.BoundingRectangle.Center.Y;
                    // The centre goes through GetTransformedPoint before the text box is built
                    // around it.
                    newPoint = GetTransformedPoint(newPoint);

                    newTextBlock = new Rectangle2D(newPoint.X - this.BoundingRectangle.Width /
                        2, newPoint.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                    #endregion

                    text.BoundingRectangle = newTextBlock;

                    // The text is converted from world to page coordinates before it is filled on
                    // the raw graphics.
                    CoordinateConverter.WorldToPage(this, text).RenderFill(Ig);
                }

                Ig.RestoreState(savedG);
                return;
            }
            else
            {
                // Vessel mode starts with the four corners of the bounding rectangle.
                Point2D TopLeft = new Point2D();
                Point2D TopRight = new Point2D();
                Point2D BottomLeft = new Point2D();
                Point2D BottomRight = new Point2D();

                TopLeft.Y = this.BoundingRectangle.Top;
                TopLeft.X = this.BoundingRectangle.Left;
                TopRight.Y = this.BoundingRectangle.Top;
                TopRight.X = this.BoundingRectangle.Right;
                BottomLeft.Y = this.BoundingRectangle.Bottom;
                BottomLeft.X = this.BoundingRectangle.Left;
                BottomRight.Y = this.BoundingRectangle.Bottom;
                BottomRight.X = this.BoundingRectangle.Right;

                Point2D start = new Point2D();
                Point2D end = new Point2D();

                // The left wall starts one fifth of the height from the top edge's Y and runs to
                // the bottom. V2 crosses the bottom and V3 rises on the right to the same height,
                // giving an open-topped outline. For a 1.5 in tall symbol the walls stop 0.3 in
                // from the top.
                start.X = TopLeft.X;
                start.Y = TopLeft.Y + this.BoundingRectangle.Height / 5;
                end.X = BottomLeft.X;
                end.Y = BottomLeft.Y;
                Line V1 = new Line(start, end);

                start.X = BottomLeft.X;
                start.Y = BottomLeft.Y;
                end.X = BottomRight.X;
                end.Y = BottomRight.Y;
                Line V2 = new Line(start, end);

                start.X = BottomRight.X;
                start.Y = BottomRight.Y;
                end.X = TopRight.X;
                end.Y = TopRight.Y + this.BoundingRectangle.Height / 5;
                Line V3 = new Line(start, end);

                // All three lines go into one polyspline so the outline is filled and drawn as a
                // single shape.
                Polyspline polyline = new Polyspline();

                polyline.AddToTail(V1);
                polyline.AddToTail(V2);
                polyline.AddToTail(V3);

                // Filled and outlined with the element's own style before the thinner style below
                // is set.
                engine.FillGeometryPrimitive(polyline);
                engine.DrawGeometryPrimitive(polyline);

                // A 0.5 pt outline is used for the pump parts. The style is disposed at the end of
                // the block.
                using (Style style = new Style())
                {
                    MeasurementUnit strokeWeight = new MeasurementUnit(0.5, MeasurementUnitType.Point);
                    style.OutlineProperties.Weight = new LineWeight(strokeWeight);
                    engine.Graphics.SetStyle(style);
                    MeasurementUnit height;
                    MeasurementUnit width;
                    MeasurementUnit unit;
                    MeasurementUnit radius;

                    // For a 1.25 in wide symbol, radius is 0.625 in.
                    radius = this.BoundingRectangle.Width / 2;

                    Point2D center = new Point2D();
                    // center lies on the bottom edge's midpoint X, one radius from the top edge's
                    // Y. center2 lies on the centre X, half a radius from the bottom. The line
                    // between them is drawn first.
                    center.X = ((BottomLeft.X + BottomRight.X)/2);
                    center.Y = (TopRight.Y - (radius));
                    
                    Point2D center2 = new Point2D();
                    center2.X = this.BoundingRectangle.Center.X;
                    center2.Y = ((BottomRight.Y - (radius / 2)));

                    engine.DrawLine(center, center2);

                    // Grid units for the pump body: 1/35 of the height and 1/25 of the width. For
                    // a 1.25 × 1.5 in symbol that is about 0.043 in and exactly 0.05 in.
                    height = this.BoundingRectangle.Height / 35;
                    width = this.BoundingRectangle.Width / 25;

                    // The body's first edge is 0.025 in from center's Y.
                    unit = center.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inch);

                    // The six lines trace the body: a first edge 6 widths long, sides 5 heights
                    // long, then chamfers one width inward over 1.5 heights to a closing edge 4
                    // widths long.
                    start.X = center.X - 3 * width;
                    start.Y = unit;
                    end.X = center.X + 3 * width;
                    end.Y = unit;
                    Line V4 = new Line(start, end);

                    start.X = center.X + 3 * width;
                    start.Y = unit;
                    end.X = center.X + 3 * width;
                    end.Y = unit + 5 * height;
                    Line L0 = new Line(start, end);

                    start.X = center.X + 3 * width;
                    start.Y = unit + 5 * height;
                    end.X = center.X + 2 * width;
                    end.Y = unit + 6.5 * height;
                    Line L1 = new Line(start, end);

                    start.X = center.X + 2 * width;
                    start.Y = unit + 6.5 * height;
                    end.X = center.X - 2 * width;
                    end.Y = unit + 6.5 * height;
                    Line L2 = new Line(start, end);

                    start.X = center.X - 2 * width;
                    start.Y = unit + 6.5 * height;
                    end.X = center.X - 3 * width;
                    end.Y = unit + 5 * height;
                    Line L3 = new Line(start, end);

                    start.X = center.X - 3 * width;
                    start.Y = unit + 5 * height;
                    end.X = center.X - 3 * width;
                    end.Y = unit;
                    Line L4 = new Line(start, end);

                    // Circle holds the six lines in order. CloseFigure is called before it is
                    // filled and outlined.
                    Polyspline Circle = new Polyspline();

                    Circle.AddToTail(V4);
                    Circle.AddToTail(L0);
                    Circle.AddToTail(L1);
                    Circle.AddToTail(L2);
                    Circle.AddToTail(L3);
                    Circle.AddToTail(L4);
                    Circle.CloseFigure(engine);

                    engine.FillGeometryPrimitive(Circle);
                    engine.DrawGeometryPrimitive(Circle);

                    //Line across the end
                    start.X = center.X - 3 * width;
                    // This band is offset from unit by one width unit rather than a height unit,
                    // and spans the full 6 widths.
                    start.Y = unit + width;
                    end.X = center.X + 3 * width;
                    end.Y = unit + width;
                    engine.DrawLine(start, end);

                    // The second band sits at 5 heights, where the chamfers begin.
                    start.X = center.X - 3 * width;
                    start.Y = unit + 5 * height;
                    end.X = center.X + 3 * width;
                    end.Y = unit + 5 * height;
                    engine.DrawLine(start, end);

                    //The glandsealwater nozzle
                    Point2D ConnectPoint = new Point2D();
                    // The gland seal box is centred on the midline and straddles the top edge. It
                    // is two thirds of a radius wide and one third high, about 0.417 × 0.208 in
                    // for a 1.25 in wide symbol.
                    ConnectPoint.X = this.BoundingRectangle.Center.X;
                    ConnectPoint.Y = TopRight.Y;
                    Rectangle2D glandrectangle = new Rectangle2D(ConnectPoint.X - radius / 3, TopLeft.Y - radius / 6, radius / 1.5, radius / 3);
                    engine.DrawGeometryPrimitive(glandrectangle);
                }
            }
        }

        /// <param name="engine">This RenderEngine to use while 
        /// drawing.</param>
        /// <summary>
        /// Draws the various text aspects of the shape.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // Draw the equipment tag as required
            if (equipmentTag != "" && equipmentTag != " ")
            {
                // The tag is drawn only when equipmentTag is neither empty nor a single space.
                RotateTag(engine);
            }
        }

        /// <param name="engine">This RenderEngine to use while drawing</param>
        /// <summary>
        /// Rotates the text on either the Automatic Units or the PID Equipment Tags
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // Draws the tag text centred on EquipmentTagControlPoint with a box outline. The
            // zero-degree rotation leaves it level.
            using (Style TagStyle = new Style())
            {
                TagStyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Baseline;
                TagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                TagStyle.OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;

                // The font is built from the element's font name, size and style, and disposed
                // when drawing ends.
                using (Font tagFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    TagStyle.TextProperties.Font = tagFont;
                    engine.Graphics.SetStyle(TagStyle);
                    IRenderGraphics Ig = engine.Graphics;
                    ParagraphText newtext = new ParagraphText("", Rectangle2D.Empty);// Finding a new text

                    newtext.Text = equipmentTag;
                    Size2D textSize = engine.MeasureString(equipmentTag);
                    newtext.BoundingRectangle = new Rectangle2D(GetTransformedPoint(EquipmentTagControlPoint).X - textSize.Width / 2, GetTransformedPoint(EquipmentTagControlPoint).Y - textSize.Height / 2, textSize.Width, textSize.Height);

                    // The box that is drawn is the measured text size centred on the tag's world
                    // location.
                    Rectangle2D newTextBlock = new Rectangle2D(EquipmentTagControlPoint.X - textSize.Width / 2, EquipmentTagControlPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);

                    newtext.BoundingRectangle = newTextBlock;

                    Angle theta = new Angle(0, AngleUnitType.Degree);

                    // The state is saved so that the transform and outline weight set below are
                    // undone afterwards.
                    IRenderGraphicsState savedG = Ig.SaveState();

                    TransformOperationQueue transformQueue = new TransformOperationQueue();

                    Point2D centerPoint = new Point2D();

                    if (newtext != null)
                    {
                        // The rotation centre is the box centre converted to page coordinates.
                        centerPoint = CoordinateConverter.WorldToPage(this, newtext.BoundingRectangle.Center);
                    }

                    if (newtext == null)
                        return;

                    transformQueue.Enqueue(new TransformRotate(theta, centerPoint));
                    Ig.Transform = transformQueue.GetCompositeMatrix(Ig.UnitType);
                    Ig.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                    // The text and then its box are converted to page coordinates and drawn with
                    // the 0.5 pt outline.
                    CoordinateConverter.WorldToPage(this, newtext).RenderFill(Ig);
                    CoordinateConverter.WorldToPage(this, newtext.BoundingRectangle).RenderOutline(Ig);

                    Ig.RestoreState(savedG);

                }
            }
        }
        #endregion

        #region Custom Code
        #region Equipment list
        /// <summary>
        /// Returns the last element found with ConnectionFlow.Source whose process unit ToString
        /// has "BatchReactor" as its second dot-separated part, or null if there is none. For
        /// example, "DorvoTec.BatchReactor" matches, and later matches overwrite earlier ones.
        /// </summary>
        private Element GetConnectedUnit()
        {
            SimpleElementCollection connectedElements = new SimpleElementCollection();
            connectedElements = this.GetConnectedElements(ConnectionFlow.Source, false);
            Element connectedUnit = null;

            for (int i = 0; i < connectedElements.Count; i++)
            {
                if (connectedElements[i] is IProcessUnit)
                {
                    string[] split = { "", "" };
                    split = (connectedElements[i] as IProcessUnit).ToString().Split('.');

                    if (split[1] == "BatchReactor")
                    {
                        connectedUnit = connectedElements[i];
                    }
                }
            }
            return connectedUnit;
        }

        /// <summary>
        /// Builds a ParameterList under node holding the tag, type, temperature and pressure with
        /// units, and the connected tank's ID when one is found. It adds the energy balance and a
        /// nested EnergyBalanceList with duty, heat loss and shaft work, then the reactions.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // A null result passes the cast and skips the tank ID below.
            BatchReactor connectedUnit = (BatchReactor)GetConnectedUnit();

            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();

            xml.AppendXmlNode(parameterList, "EquipmentTag", equipmentTag);
            // Reads the processType field directly, not the ProcessType getter, so the value is
            // whatever was last stored, loaded or computed.
            xml.AppendXmlNode(parameterList, "Type", processType);
            xml.AppendXmlParameterNode(parameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xml.AppendXmlParameterNode(parameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            if (connectedUnit != null)
            {
                xml.AppendXmlParameterNode(parameterList, "Connected Tank ID", connectedUnit.ProcessUnitID.ToString(), "");
            }
            // The energy balance goes into the parameter list here and again into the energy
            // balance list below.
            xml.AppendXmlParameterNode(parameterList, "Energy Balance", this.energyBalance.ToString(), "");

            XmlElement energyList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");

            xml.AppendXmlParameterNode(energyList, "Energy Balance", this.energyBalance.ToString(), "");

            xml.AppendXmlParameterNode(energyList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

            // Fresh helper objects are given this unit's heatloss and shaftWork to write their
            // entries into energyList.
            EnergyLoss heatLoss = new EnergyLoss();
            heatLoss.XmlHeatLoss(this.heatloss, energyList);

            Shaftwork shaftwork = new Shaftwork();
            shaftwork.XmlShaftwork(this.shaftWork, energyList);

            parameterList.AppendChild(energyList);

            // The reactions are appended after the energy list, and the whole list is attached to
            // node last.
            reactionExtList.XmlWriteReactions(parameterList);

            node.AppendChild(parameterList);
        }

        /// <summary>
        /// Fills one row starting one column right of col. With col 0 the columns are: type at 1,
        /// temperature at 3, pressure 4, volume 5, design volume 6, materials 7, mass in 8, mass
        /// out 9, difference 10, heat duty 11.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int currentcol = col;
            int currentrow = row;

            currentcol++;

            // An empty type is replaced by the processType field and kept, so later reports and
            // saves carry it too.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }

            shv.Cells[currentrow, currentcol].Text = this.equipmentType;
            currentcol++;
            currentcol++;

            // Temperature and pressure are written as "value, unit" text.
            shv.Cells[currentrow, currentcol].Text = Temperature.Temperature + ", " + Temperature.Unit;
            currentcol++;

            shv.Cells[currentrow, currentcol].Text = Pressure.Pressure + ", " + Pressure.Unit;
            currentcol++;

            shv.Cells[currentrow, currentcol].Text = VolumeToUnit();
            currentcol++;

            shv.Cells[currentrow, currentcol].Text = VolumeDesignToUnit();
            currentcol++;

            shv.Cells[currentrow, currentcol].Text = MaterialsOfConstruction.ToString();

            double MassIn = 0;
            double MassOut = 0;
            // One number cell type with four decimal places is shared by the three mass cells.
            NumberCellType number = new NumberCellType();
            number.DecimalPlaces = 4;

            currentcol++;
            MassIn = MassToUnit();
            shv.Cells[currentrow, currentcol].Value = MassToUnit();
            shv.Cells[currentrow, currentcol].CellType = number;

            currentcol++;
            MassOut = MassFromUnit();
            shv.Cells[currentrow, currentcol].Value = MassOut;
            shv.Cells[currentrow, currentcol].CellType = number;

            currentcol++;

            // Mass out minus mass in. For example, 12.5 in and 12.0 out gives -0.5.
            shv.Cells[currentrow, currentcol].Value = MassOut - MassIn;
            shv.Cells[currentrow, currentcol].CellType = number;

            currentcol++;

            shv.Cells[currentrow, currentcol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            // Returns the row it was given. The row is not advanced here.
            return currentrow;
        }

        /// <summary>
        /// Returns what a fresh MassAndEnergyFlowsProcessUnit helper's MassToUnit gives for this
        /// element.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit MassAndFlow = new MassAndEnergyFlowsProcessUnit();
            return MassAndFlow.MassToUnit((Custom2DElement)this);
        }

        /// <summary>
        /// Same as MassToUnit, using the helper's MassFromUnit.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit MassAndFlow = new MassAndEnergyFlowsProcessUnit();
            return MassAndFlow.MassFromUnit(this);
        }

        /// <summary>
        /// Formats the helper's volume with "{0:f2}", then appends ", " and the helper's stream
        /// volume unit. For example, 3.14159 becomes "3.14, " followed by the unit.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit processflow = new MassAndEnergyFlowsProcessUnit();
            int u = 2;
            String s = "{0:f" + u + "}";
            double VolumeProcessFlow = processflow.VolumeToUnit(this);

            string VolUnit = processflow.ProcessStreamVolumeUnits();
            return string.Format(s, VolumeProcessFlow) + ", " + VolUnit;
        }
        /// <summary>
        /// Same format as VolumeToUnit, using the helper's design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit processflow = new MassAndEnergyFlowsProcessUnit();
            int u = 2;
            String s = "{0:f" + u + "}";
            double VolumeDesignProcessFlow = processflow.VolumeDesignToUnit(this);

            string VolUnit = processflow.ProcessStreamVolumeUnits();

            return string.Format(s, VolumeDesignProcessFlow) + ", " + VolUnit;
        }
        #endregion


        /// <summary>
        /// Writes labels in column 1, values in column 3 and units in column 4. For row 10:
        /// Equipment heading at 12, type 13, number 14, materials 15, Operating Conditions 17,
        /// temperature 18, pressure 19, Mass Balance 21. The reactions then start at 22.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int currentrow = 0;
            currentrow = row + 2;
            pdc.Cells[currentrow, 1].Font = new Font("Segoe UI",8,FontStyle.Underline);
            pdc.Cells[currentrow, 1].Text = "Equipment";
            currentrow++;
            pdc.Cells[currentrow, 1].Text = "Type";
            // As in EquipmentList, an empty type is filled from processType and kept.
            if (equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            pdc.Cells[currentrow, 3].Text = this.equipmentType;

            currentrow++;
            pdc.Cells[currentrow, 1].Text = "Number of units";
            pdc.Cells[currentrow, 3].Text = this.numberOf.ToString();

            currentrow++;
            pdc.Cells[currentrow, 1].Text = "Materials Of Construction";
            pdc.Cells[currentrow, 3].Text = this.materialsOfConstruction.ToString();

            currentrow = currentrow + 2;
            pdc.Cells[currentrow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[currentrow, 1].Text = "Operating Conditions";

            currentrow++;
            pdc.Cells[currentrow, 1].Text = "Temperature";
            pdc.Cells[currentrow, 3].Text = this.Temperature.Temperature;
            pdc.Cells[currentrow, 4].Text = this.Temperature.Unit;
            
            currentrow++;
            pdc.Cells[currentrow, 1].Text = "Pressure";
            pdc.Cells[currentrow, 3].Text = this.Pressure.Pressure;
            pdc.Cells[currentrow, 4].Text = this.Pressure.Unit;

            currentrow = currentrow + 2;
            pdc.Cells[currentrow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[currentrow, 1].Text = "Mass Balance";

            currentrow++;


           
            // Centres columns 3 and 4 for every row from row through currentrow, including the
            // blank rows between blocks.
            for (int j = row; j <= currentrow; j++)
            {
                pdc.Cells[j, 3].HorizontalAlignment = CellHorizontalAlignment.Center;
                pdc.Cells[j, 4].HorizontalAlignment = CellHorizontalAlignment.Center;
            }

            //Reaction List
            ArrayList reactionCont = new ArrayList();
            foreach (Reaction element in reactionExtList.ReactionList)
            {
                reactionCont.Add(element);
            }
            // WriteReactionsPDC starts at currentrow and returns where it stopped. One more row is
            // added before the result is returned.
            currentrow = reactionExtList.WriteReactionsPDC(currentrow, pdc, reactionExtList.ReactionList);
            currentrow++;
            return (currentrow);
        }
        #endregion

        #region Item Edit Events

        /// <summary>
        /// Returning false reports that in-place text editing is not offered for this element.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
        #endregion

        #region ConnectionPoint connect and Disconnect events to the Plug Points
        /// <summary>
        /// Performs processing when the connection point has been
        /// connected to a plug point.
        /// </summary>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            //Call the base to ensure all processing is done.
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
            // Only points named "Charge In" or "Charge Out" act here. They colour the connected
            // element's outline MediumOrchid and, for a process stream, set its description to the
            // point's name.
            if(plugPoint != null)
            {
                if(connectionPoint.Name == "Charge In")
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if(plugPoint.Owner is ProcessStream)
                    {
                        (plugPoint.Owner as DorvoTec.ProcessStream).ProcessStreamDescription = "Charge In";
                    }
                }
                if (connectionPoint.Name == "Charge Out")
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;

                    if (plugPoint.Owner is ProcessStream)
                    {
                        (plugPoint.Owner as DorvoTec.ProcessStream).ProcessStreamDescription = "Charge Out";
                    }
                }
            }
        }

        /// <summary>
        /// Performs processing when the connection point has been
        /// disconnected from a plug point.
        /// </summary>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            //Call the base to ensure all processing is done.
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            // Every disconnect resets the owner's outline to black, whatever the point's name.
            // Only the charge points also clear a stream's description.
            plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
            if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
            {
                if (plugPoint.Owner is ProcessStream)
                {
                    (plugPoint.Owner as DorvoTec.ProcessStream).ProcessStreamDescription = "";
                }
            }
        }
        #endregion
    }
}
