/*
 * Models a pump sump as a custom 2D diagram element that draws its own symbol, carries process
 * data and passes that data on to archives, XML and spreadsheets. Process values such as
 * temperature, pressure, energy balance, heat duty, heat loss, shaft work, reactions and equipment
 * details sit in private fields behind property-grid properties, many of which raise changing and
 * changed events only when the value differs. SerializeObjectInfo and DeserializeObjectInfo must
 * keep one field order, and the later fields are read only when the archive version is new enough.
 * The equipment tag is drawn at a location kept as an offset from the bounding-rectangle centre.
 * OnAddToDiagram sets a default offset, MoveElementPointCallback updates it when the yellow handle
 * is dragged, and OnSizePositionChanged rebuilds the location from it. XmlProcessUnit,
 * EquipmentList and ProcessDesignCriteria read the same fields to write XML nodes and spreadsheet
 * cells.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Xml;
using System.ComponentModel;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design; 
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec 
    {
    [CustomElementType("PumpSump", "Alex Morgan", "Deprecated")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class PumpSump: Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer,
                               IDesignPointContainer, IProcessUnitResults, IPumpSump
        {
        /// <summary>
        /// Gives the outline a 0.75 mm weight and creates the three point collections owned by this
        /// element. Each collection is seeded with one point: the west design point, the north-east
        /// controller point, and a data output point on the north side.
        /// </summary>
        public PumpSump()
            {
            MeasurementUnit plugRadus = new MeasurementUnit(0.75, MeasurementUnitType.MM);
            this.Style.OutlineProperties.Weight = new LineWeight(plugRadus);
            designPoints = new ConnectionPointCollection(this);
            // The Count tests read through the public properties, so they check the collections
            // created on the line before, not any collection from elsewhere.
            if (DesignPoints.Count == 0)
                {
                designPoints.Add(designpt);
                }
            controllerPoints = new ConnectionPointCollection(this);
            if (ControllerPoints.Count == 0)
                {
                this.controllerPoints.Add(controllerPoint);
                }
            // The data point is built here and not at its field declaration, so only the normal
            // constructor creates it; an element made from an archive gets its data point from
            // DeserializeObjectInfo.
            datapt = new DataPoint(ConnectionPointType.Output, ElementPointPositionType.North);
            dataPoints = new ConnectionPointCollection(this);
            if (Datapoints.Count == 0)
                {
                this.dataPoints.Add(datapt);
                }
            }

        #region Deserialization

        /// <summary>
        /// Used when an element is read from an archive. Field initializers still run, but the
        /// three point collections are not created here; of those, DeserializeObjectInfo rebuilds
        /// only the design-point collection, and only when it is still null.
        /// </summary>
        [Description("Constructor.")]
        protected PumpSump(StructuredDeserializationArchive archive) : base(archive)
            {
            }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the element's own data after the base part in a fixed order.
        /// DeserializeObjectInfo reads the values back in exactly this order, so any new value has
        /// to go at the end and needs a higher version for the reader to test.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
            {
            base.SerializeObjectInfo(archive);
            // This version is what DeserializeObjectInfo compares against when it decides whether
            // numberOf, equipmentType, active and reactionExtList are present in the stream.
            archive.WriteVersion(2, 0, 0, 3);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enums are narrowed to Int16 and then widened, so each one is stored as a 32-bit
            // integer; the reader applies the same two casts in reverse.
            archive.Write((Int32)(Int16)energyBalance);
            archive.Write((Int32)(Int16)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.Write((Int32)(Int16)materialsOfConstruction);
            // The point objects themselves are written, not their collections, so reading restores
            // these three points and the design collection is rebuilt around the design point.
            archive.WriteObject(designpt);
            archive.WriteObject(datapt);
            archive.WriteObject(controllerPoint);
            // Only the tag's absolute location is stored; the offset from the centre is worked out
            // again after reading.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
            // These four values were added to the format later; the reader checks the version
            // before it reads each of them.
            archive.Write(numberOf);
            archive.Write(equipmentType);
            archive.Write(active);
            archive.WriteObject(reactionExtList);
            }


        /// <summary>
        /// Reads the element's own data in the order SerializeObjectInfo wrote it. The "as" casts
        /// give null instead of throwing when an object of another type comes back.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
            {
            base.DeserializeObjectInfo(archive);
            DottedVersion version = archive.ReadVersion(2, 0, 0, 3);
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            // Reverses the Int16-then-Int32 casts used when writing, giving back the enum value.
            energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
            designMode = (eDesignMode)(Int16)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = (archive.ReadObject() as EnergyRateAndUnit);
            materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();
            designpt = archive.ReadObject() as DesignPoint;
            // A collection that already exists keeps its contents, and the design point just read
            // is not added to it; only a null collection is rebuilt holding that point.
            if (designPoints == null)
                {
                designPoints = new ConnectionPointCollection(this);
                designPoints.Add(designpt);
                }
            datapt = archive.ReadObject() as DataPoint;
            controllerPoint = archive.ReadObject() as ControllerPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            heatloss = archive.ReadObject() as EnergyLoss;
            shaftWork = archive.ReadObject() as Shaftwork;
            // Each older archive stops earlier, so fields it lacks keep their initial values:
            // numberOf 1, equipmentType "", active true.
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
                {
                this.numberOf = archive.ReadInt32();
                }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
                {
                this.equipmentType = archive.ReadString();
                }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
                {
                active = archive.ReadBoolean();
                }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 2))
                {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
                }
            }

        #endregion Serialization

        #region Cloning

        /// <summary>
        /// Copies the process data onto the shallow copy. Temperature, pressure, style, heat duty
        /// and heat loss are cloned so the copy does not share those objects with the original. The
        /// other fields are assigned directly.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
            {
            // The base copy runs first, so the values set below replace whatever the base step
            // left on the copy.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // The copy step is skipped when the shallow copy is not a PumpSump. Values set through
            // properties such as Temperature or EnergyBalance raise change events on the copy;
            // values set through fields such as designMode do not.
            if (shallowCopy is PumpSump)
                {
                (shallowCopy as PumpSump).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
                (shallowCopy as PumpSump).Pressure = (PressureAndUnit)this.Pressure.Clone();
                (shallowCopy as PumpSump).EnergyBalance = energyBalance;
                (shallowCopy as PumpSump).designMode = designMode;
                (shallowCopy as PumpSump).equipmentTag = equipmentTag;
                (shallowCopy as PumpSump).equipmentDescription = equipmentDescription;
                (shallowCopy as PumpSump).ProcessType = processType;
                (shallowCopy as PumpSump).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
                (shallowCopy as PumpSump).Style = (Style)this.Style.Clone();
                (shallowCopy as PumpSump).EquipmentType = equipmentType;
                (shallowCopy as PumpSump).HeatLoss = (EnergyLoss)heatloss.Clone();
                (shallowCopy as PumpSump).pTagControlPointLocation = this.pTagControlPointLocation;
                (shallowCopy as PumpSump).pTagControlPointOffset = this.pTagControlPointOffset;
                }
            }

        #endregion

        #region Fields

        /// <summary>
        /// Marks whether the unit takes part in calculation; it starts true and is archived only
        /// from versions after 1.0.0.2.
        /// </summary>
        private bool active = true;
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Fixed label returned by the Reactions property so the property grid has a value to show
        /// next to the reaction editor.
        /// </summary>
        private string reactions = "Reactions";
        private PowerAndUnit motorPower = new PowerAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private bool drawAsBlock = false;
        /// <summary>
        /// New units start as isothermal; the value is archived, copied on clone and written to
        /// both XML lists.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Created in the constructor, or rebuilt in DeserializeObjectInfo if still null; the
        /// DesignPoints setter can swap it for another collection.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPointCollection designPoints;
        private System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
        private IxdaLio.CycadDOM.ConnectionPointCollection controllerPoints;
        private DataPoint datapt;
        private IxdaLio.CycadDOM.ConnectionPointCollection dataPoints;
        private EnergyLoss heatloss = new EnergyLoss();
        private Shaftwork shaftWork = new Shaftwork();
        /// <summary>
        /// Inlet on the north side and outlet on the south side. OnAddToDiagram adds these two and
        /// the design point when the element has no connection points, and PositionConnectionPoints
        /// shifts the outlet sideways.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPoint input1 = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.North, "Inlet");
        private IxdaLio.CycadDOM.ConnectionPoint output1 = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.South, "Outlet");
        private IxdaLio.CycadDOM.ConnectionPoint glandsealwater = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.East, "Gland Seal Water");
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.West, "Design Point");
        private ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.Input, ElementPointPositionType.NorthEast, "Control Point");
        /// <summary>
        /// Starts at -1 until a value is assigned through ProcessUnitID; it is archived and written
        /// to XML by a connected unit's reference.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// The yellow tag handle; it stays null until BuildControlPoints first runs and is then
        /// reused on every rebuild.
        /// </summary>
        private IxdaLio.CycadDOM.ControlPoint pTagControlPoint;
        /// <summary>
        /// Absolute position of the equipment tag. Point2D is a value type, so assigning it copies
        /// the point. The 0.5 cm default is replaced once OnAddToDiagram positions the tag.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.CM);
        /// <summary>
        /// Tag position relative to the bounding-rectangle centre. The default all-zero point
        /// counts as "not yet placed" in OnAddToDiagram.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointOffset;
        private int numberOf = 1;

        #endregion

         /// <summary>
         /// Hidden from the property grid and always returns the fixed type name.
         /// </summary>
         [Browsable(false)]
        public override string FriendlyTypeName
            {
            get
                {
                return "PumpSump";
                }
            }

        [Browsable(false)]
        public override string Description
            {
            get
                {
                return "PumpSump";
                }
            }

        /// <summary>
        /// Redeclared only to add property-grid attributes. Assigning the same text raises no
        /// events; a new value raises changing, stores, redraws and raises changed, in that order.
        /// CanEditText returns false, so the text is set here rather than edited on the canvas.
        /// </summary>
        [Category("Appearance"),
        Description("Text description that is drawn when the unit is drawn as a block."),
        Hookable(true), Recordable, InvalidateOnChanged, MergableProperty(false), CycadElement]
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
                    this.RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Text", false);
                    }
                }
            }

        /// <summary>
        /// The flag is stored only in memory: it is not archived or copied in CloneInternals.
        /// Events and a redraw happen only when the value changes.
        /// </summary>
        [Category("Appearance"),
        Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"),
        CycadElement]
        public bool DrawAsBlock
            {
            get
                {
                return drawAsBlock;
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
        /// Redeclared for the property grid; the base value changes only when the new value
        /// differs, with events around it.
        /// </summary>
        [Category("Appearance"),
        Description("Visibility"),
        Hookable(true), Recordable, InvalidateOnChanged, MergableProperty(false), CycadElement]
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
        /// Replacing the style raises changing and changed events and a redraw only when the new
        /// style object differs from the current one.
        /// </summary>
        [Category("Appearance"),
        Description("Style"),
        CycadElement]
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
        /// Read-only redeclaration that exposes the base layer collection in the Appearance
        /// category.
        /// </summary>
        [Category("Appearance"),
        Description("Set the layer to which this drawing element belongs."),
        CycadElement]
        public new ElementLayerCollection Layers
            {
            get
                {
                return base.Layers;
                }
            }

        /// <summary>
        /// A size still in pixel units is changed to a 0.75 cm square by OnSizePositionChanged, so
        /// a value set here may not stay as given.
        /// </summary>
        [Category("Appearance"),
        Description("Size"),
        CycadElement]
        public new Size2D Size
            {
            get
                {
                return base.Size;
                }
            set
                {
                if (this.Size != value)
                    {
                    this.RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Size", false);
                    }
                }
            }

        /// <summary>
        /// Opacity change with the same changing, set, redraw, changed sequence as the other
        /// appearance properties.
        /// </summary>
        [Category("Appearance"),
        Description("Opacity"),
        CycadElement]
        public new float Opacity
            {
            get
                {
                return base.Opacity;
                }
            set
                {
                if (this.Opacity != value)
                    {
                    this.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Opacity", false);
                    }
                }
            }

        /// <summary>
        /// The events are raised under the name "Pinpoint", with a lower-case p, not under the
        /// property name.
        /// </summary>
        [Category("Appearance"),
        Description("Pinpoint"),
        CycadElement]
        public new ElementPinPoint PinPoint
            {
            get
                {
                return base.PinPoint;
                }
            set
                {
                if (this.PinPoint != value)
                    {
                    this.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint", false);
                    }
                }
            }

        #region IProcessUnit Members

        /// <summary>
        /// Read-only view of the base connection points; OnAddToDiagram fills it with the inlet,
        /// outlet and design point when it is empty.
        /// </summary>
        [CycadElement,
         Description("Sets the values for the Connection Points."),
         Category("Process Unit"),
         InvalidateOnChanged()]
        public new ConnectionPointCollection ConnectionPoints
            {
            get
                {
                return base.ConnectionPoints;
                }
            }

        #endregion

        #region IEquipment Members

        /// <summary>
        /// Every assignment raises both events, even when the value is unchanged. No range check is
        /// made, so zero or negative counts are stored and written to the design criteria sheet as
        /// they are.
        /// </summary>
        [CycadElement,
         Category("Process Unit"),
         Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
            {
            get
                {
                return numberOf;
                }
            set
                {
                this.RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
                }
            }

        #endregion

        #region IDesignPointContainer Members

        /// <summary>
        /// Swaps only the field and raises no events. The DesignPoints collection keeps whichever
        /// point it already holds, so the two can refer to different points after this setter runs.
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
        /// Replaces the whole collection reference without events and without moving any point into
        /// the new collection.
        /// </summary>
        [Category("Process Unit"),
        CycadElement]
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

        #endregion

        #region IControllerPointContainer Members

        /// <summary>
        /// Replaces the controller-point collection reference without events; the ControllerPoint
        /// field is not changed with it.
        /// </summary>
        [Category("Process Unit"),
         CycadElement()]
        public ConnectionPointCollection ControllerPoints
            {
            get
                {
                return this.controllerPoints;
                }
            set
                {
                if (this.controllerPoints != value)
                    {
                    this.controllerPoints = value;
                    }
                }
            }

        /// <summary>
        /// Changes only the field; the collection built in the constructor still holds the earlier
        /// controller point.
        /// </summary>
        [Browsable(false)]
        public ControllerPoint ControllerPoint
            {
            get
                {
                return this.controllerPoint;
                }
            set
                {
                if (this.controllerPoint != value)
                    {
                    this.controllerPoint = value;
                    }
                }
            }

        #endregion

        #region IDataPointContainer

        /// <summary>
        /// Replaces the data-point collection reference without events; the Datapoint field is not
        /// updated with it.
        /// </summary>
        [Category("Process Unit"),
        CycadElement()]
        public ConnectionPointCollection Datapoints
            {
            get
                {
                return this.dataPoints;
                }
            set
                {
                if (this.dataPoints != value)
                    {
                    this.dataPoints = value;
                    }
                }
            }

        /// <summary>
        /// Changes only the field, which SerializeObjectInfo writes; the Datapoints collection is
        /// left as it is.
        /// </summary>
        [Browsable(false)]
        public DataPoint Datapoint
            {
            get
                {
                return this.datapt;
                }
            set
                {
                if (this.datapt != value)
                    {
                    this.datapt = value;
                    }
                }
            }

        #endregion

        #region IMassAndEnergyFlowsProcessUnit Members

        /// <summary>
        /// Heat loss is cloned on copy, archived, and written into the EnergyBalanceList of the XML
        /// output through XmlHeatLoss.
        /// </summary>
        [Category("EnergyBalance"),
        CycadElement()]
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
                    this.RaisePropertyChangedEvent("HeatLoss");
                    }
                }
            }

        /// <summary>
        /// The shaft-work object is archived and written to the XML EnergyBalanceList; it is not
        /// copied in CloneInternals.
        /// </summary>
        [Category("EnergyBalance"),
        CycadElement(),
        Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
            {
            get
                {
                return this.shaftWork;
                }
            set
                {
                if (this.shaftWork != value)
                    {
                    this.RaisePropertyChangingEvent("ShaftWork");
                    this.shaftWork = value;
                    this.RaisePropertyChangedEvent("ShaftWork");
                    }
                }
            }

        #endregion

        #region IProcessUnitResults Members

        /// <summary>
        /// The setter has no equality test and raises no events; any list, including null, is
        /// stored as given.
        /// </summary>
        [Category("Process Unit"), Browsable(false)]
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

        #endregion

        #region IPumpSump Members

        /// <summary>
        /// Events are raised only when the flag actually changes.
        /// </summary>
        [Description("Set whether the unit is to be calculated."),
        CycadElement,
        Category("Calculation")]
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
        /// Always returns the fixed label from the reactions field; there is no setter, and the
        /// attached editor is what lets the user work with reactions from the property grid.
        /// </summary>
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
            {
            get { return this.reactions; }
            }

        /// <summary>
        /// Returns the current list, or null when the field is null. The setter raises events only
        /// for a different list object.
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
                if (this.reactionExtList != value)
                    {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                    }
                }
            }

        #endregion

        #region IBufferTank Members

        /// <summary>
        /// Unique number for the process unit. This number is assigned once the process unit has been tested that is a process unit.
        /// </summary>
        [Category("Process Unit"),
        ReadOnly(true),
        Description("The ProcessUnitID value, which is set automatically"),
        CycadElement]
        public int ProcessUnitID
            {
            // Read-only in the property grid, but code can still assign it; the setter raises no
            // events.
            get
                {
                return processUnitID;
                }
            set
                {
                if (processUnitID != value)
                    {
                    processUnitID = value;
                    }
                }
            }

        [Category("Process Unit"),
        Description("Gets or sets the Process Type."),
        CycadElement]
        public string ProcessType
            {
            // Derives the type from ToString() by taking the part after the first '.'. For example
            // "DorvoTec.PumpSump" gives "PumpSump". A name with no '.' makes arr[1]
            // throw. The getter also overwrites the stored field, so any value set through the
            // setter is replaced on the next read.
            get
                {
                string name = this.ToString();
                string[] arr = new string[2] { "", "" };
                arr = name.Split('.');
                processType = arr[1];
                return processType;
                }
            set
                {
                if (processType != value)
                    {
                    this.processType = value;
                    }
                }
            }

        /// <summary>
        /// Changing the tag redraws the element because DrawText draws this text at the tag
        /// location; no property events are raised.
        /// </summary>
        [Category("Process Unit"),
        Description("The equipment number or tag."),
        CycadElement,
        Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    equipmentTag = value;
                    this.Invalidate();
                    }
                }
            }

        /// <summary>
        /// Stored and redrawn on change; it is archived and copied on clone.
        /// </summary>
        [Category("Process Unit"),
        Description("A description of the equipment."),
        CycadElement,
        Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    equipmentDescription = value;
                    this.Invalidate();
                    }
                }
            }

        /// <summary>
        /// When empty, EquipmentList and ProcessDesignCriteria fill it with the processType field,
        /// and that filled value then stays in the field and is archived.
        /// </summary>
        [Category("Process Unit"),
        Description("The type, model or additional name of the equipment."),
        CycadElement,
        Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    equipmentType = value;
                    this.Invalidate();
                    }
                }
            }

        /// <summary>
        /// Read-only in the grid, but MoveElementPointCallback sets it when the yellow handle is
        /// dragged. A change raises size and position events around the store, and is bracketed by
        /// property events named "pTagControlPoint".
        /// </summary>
        [ReadOnly(true),
        Category("Process Unit"),
        Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
            {
            get
                {
                return this.pTagControlPointLocation;
                }
            set
                {
                Point2D newValue = value;
                if (this.pTagControlPointLocation != newValue)
                    {
                    this.RaisePropertyChangingEvent("pTagControlPoint");

                    // Raise the appropriate events.  The size/position events tell the element's
                    // children that their coordinates are changing also.
                    this.RaiseSizePositionChangingEvent();

                    // Set the field
                    pTagControlPointLocation = newValue;

                    // Raise the appropriate events.  The size/position events tell the element's
                    // children that their coordinates are changing also.
                    this.RaiseSizePositionChangedEvent();

                    this.RaisePropertyChangedEvent("pTagControlPoint");
                    }
                }
            }

        #endregion

        #region Control points and Options for building custom control points

        /// <summary>
        /// Override this method to build a collection of control points that belong to the element
        /// </summary>
        /// <returns>A new collection of control points</returns>
        protected override ControlPointCollection BuildControlPoints()
            {
            // The yellow tag handle is created only once. Later rebuilds add the same handle to
            // the base points.
            ControlPointCollection collection = base.BuildControlPoints();

            if (pTagControlPoint == null)
                {
                // Created at the centre with an empty offset. Its shown place comes from
                // GetElementPointLocationCallback, which reports the stored tag location.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Center, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
                }
            collection.Add(this.pTagControlPoint);
            return collection;
            }

        /// <summary>
        /// Control points have the ability to tell the elements that they own whether or not they support an optional (implemented by the element) callback.
        /// </summary>
        /// <param name="elementPoint">The element point that is asking the question</param>
        /// <returns>True if the element will respond to this element point.  False otherwise.</returns>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
            {
            // This method is only called for control points.  Connection
            // points do not need callback support.

            if (elementPoint == this.pTagControlPoint)
                {
                // Yes, the element needs to know when the control point moves
                return true;
                }
            else
                {
                return base.GetElementPointCallbackSupported(elementPoint);
                }
            }

        /// <summary>
        /// Gives the element the chance retrieve the location of the element point.
        /// </summary>
        /// <param name="elementPoint">The element point that is asking the question</param>
        /// <returns>A new Point2D representing the element point's new location.  Returns the element point's current location if this method is not appropriate.</returns>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
            {
            Point2D center = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);

            // For the tag handle it reports the stored tag location, so the handle sits where the
            // tag is drawn. Every other point is left to the base class.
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
        /// Gives the element the chance to decide whether a control point can be moved or not.
        /// </summary>
        /// <param name="elementPoint">The element point that is asking the question</param>
        /// <param name="offset">The offset that the control would prefer to move.  If 'allowAdjustingOffset' is true, this parameter may be adjusted or constrained by the element.  Otherwise it will just remain its original value and will be ignored by the canvas.  This behavior can be used to create constrained control points (like the ones on the ends of a line.) which may be useful to developers.</param>
        /// <param name="allowAdjustingOffset">True if the offset can be adjusted before the moved is performed (as described above ^).  False otherwise.</param>
        /// <returns>True if the control point is allowed to be moved by the specified offset.  False otherwise.</returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
            {
            // Any point may move by any offset, and the offset is never adjusted, so none of this
            // element's points are constrained.
            return true;
            }

        /// <summary>
        /// The element can examine the new location of the control point after the control point has been moved.
        /// </summary>
        /// <param name="elementPoint">The element point that has been moved</param>
        /// <param name="offset">The offset that the element point has been moved</param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
            {
            // The dragged offset is added to the current tag location, and the offset from the
            // centre is recalculated before the location is stored. For example, a tag at (3, 4)
            // cm, a centre at (2, 2) and a drag of (0.5, -1) give a location of (3.5, 3) and an
            // offset of (1.5, 1).
            if (elementPoint == this.pTagControlPoint)
                {
                Point2D pt = EquipmentTagControlPoint;
                pt.Offset((Point2D)offset);
                pTagControlPointOffset.X = pt.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = pt.Y - this.BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = pt;
                }
            }

        #endregion Control points and Options for building custom control points

        /// <summary>
        /// The connection points are added only when there are none, so adding an element that
        /// already has points does not duplicate them. The tag is then placed from the centre and
        /// the outlet is shifted.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
            {
            base.OnAddToDiagram(document);
            if (ConnectionPoints.Count == 0)
                {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(designpt);
                }

            //Position the equipment tag
            Point2D pt = this.BoundingRectangle.Center;
            // Moves a tag not yet placed 0.75 of the height from the centre. For example, a 2 cm
            // high symbol puts the tag 1.5 cm off the centre. A placed tag keeps its offset.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = ((BoundingRectangle.Height / 2) * 1.5);
            // Point2D is a value type, so offsetting pt leaves the bounding-rectangle centre
            // unchanged.
            pt.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = pt;
            // Runs after the base has placed the element, so the bounding rectangle used for the
            // outlet shift is current.
            PositionConnectionPoints();
            }

        protected override void OnSizePositionChanged(EventArgs e)
            {
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced by a 0.75 cm square.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
                {
                base.Size = new Size2D(new MeasurementUnit(0.75, MeasurementUnitType.CM),
                    new MeasurementUnit(0.75, MeasurementUnitType.CM));
                }
            // The tag is rebuilt as centre plus stored offset, so it follows the element when it
            // moves or resizes. For example, a 0.75 cm square placed by OnAddToDiagram has an
            // offset of 0.5625 cm in Y, and a centre of (5, 5) puts the tag at (5, 5.5625).
            Point2D pt = new Point2D(((BoundingRectangle.Center.X)), ((BoundingRectangle.Center.Y)));
            pt.X = pt.X + pTagControlPointOffset.X;
            pt.Y = pt.Y + pTagControlPointOffset.Y;
            this.pTagControlPointLocation = pt;
            }

        /// <summary>
        /// Moves only the outlet, and only horizontally, to the X position of the arrowed line
        /// drawn by DrawShape. With W the width, H the height and C the centre X, the offset is ((C
        /// - 0.05W/3) + (0.1H + right - 0.175W)) / 2 - C. For W = H = 3 cm with the left edge at 0
        /// this is (1.45 + 2.775) / 2 - 1.5 = 0.6125 cm.
        /// </summary>
        void PositionConnectionPoints()
            {
            MeasurementUnit diameter = new MeasurementUnit();
            diameter = BoundingRectangle.Width;
            MeasurementUnit controlpt = new MeasurementUnit();
            controlpt = BoundingRectangle.Height * 0.1;
            Point2D TopRightPt = new Point2D();
            TopRightPt.Y = BoundingRectangle.Top;
            TopRightPt.X = BoundingRectangle.Right;
            Point2D TopCenterPt = new Point2D();
            TopCenterPt.X = BoundingRectangle.Center.X;
            TopCenterPt.Y = BoundingRectangle.Top;
            Point2D offset = new Point2D();
            if (output1 != null)
                {
                // Y stays zero, so the outlet keeps its south position vertically.
                offset.X = new MeasurementUnit(0, MeasurementUnitType.CM);
                offset.Y = new MeasurementUnit(0, MeasurementUnitType.CM);
                offset.X = offset.X + (((TopCenterPt.X - ((diameter * 0.05) / 3)) + (controlpt + (TopRightPt.X - (diameter * 0.175)))) / 2) - TopCenterPt.X;
                this.output1.Offset = new Point2DExtended(offset);

                }
            }

        #region User input/output

        /// <summary>
        /// The mode is archived and copied on clone; the setter raises no events.
        /// </summary>
        [Category("Process Unit"),
        Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
            {
            get
                {
                return designMode;
                }
            set
                {
                if (this.designMode != value)
                    {
                    this.designMode = value;
                    }
                }
            }

        #endregion

        #region Vessel

        /// <summary>
        /// The value is archived as a 32-bit integer and written to both spreadsheet outputs as its
        /// enum name.
        /// </summary>
        [Category("Vessel"),
        Description("PumpSump vessel materials of construction"),
        Hookable(true), Recordable, InvalidateOnChanged,
        CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
            {
            get
                {
                return materialsOfConstruction;
                }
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
        /// Events fire only when a different object is assigned. Changing the value inside the
        /// current temperature object does not go through this setter and raises nothing.
        /// </summary>
        [Category("Vessel"),
        Description("PumpSump Temperature"),
        Hookable(true), Recordable, InvalidateOnChanged,
        CycadElement]
        public TemperatureAndUnit Temperature
            {
            get
                {
                return temperature;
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
        /// Like Temperature, only replacing the object raises events; XML and spreadsheet output
        /// read its Pressure and Unit members.
        /// </summary>
        [Category("Vessel"),
        Description("PumpSump Pressure"),
        Hookable(true), Recordable, InvalidateOnChanged,
        CycadElement]
        public PressureAndUnit Pressure
            {
            get
                {
                return pressure;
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
        /// Raises events only on a real change; the value is written to XML twice, in the parameter
        /// list and in the energy-balance list.
        /// </summary>
        [Category("Vessel"),
        CycadElement]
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
        /// The duty object is cloned on copy and written as its rate and unit in XML and in the
        /// last column of the equipment list.
        /// </summary>
        [Category("HeatTransfer"),
        CycadElement]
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

        #endregion Vessel

        #region Draw

        /// <summary>
        /// Draws the symbol scaled entirely from the bounding rectangle. From the outside in, it
        /// draws an open vessel outline, a filled block with a shaft hanging from the top centre, a
        /// filled rounded slot near the bottom, and an arrowed line that rises to the top edge.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
            {
            //ROUND head
            MeasurementUnit control;
            // control is one fifteenth of the width. For a 3 cm wide symbol, the outline steps in
            // by 0.2 cm below mid-height at each shoulder.
            control = (BoundingRectangle.Right - BoundingRectangle.Left) / 15;
            MeasurementUnit diameter;
            diameter = BoundingRectangle.Height;
            MeasurementUnit width;
            width = BoundingRectangle.Width;
            Point2D TopLeftPt = new Point2D();
            TopLeftPt.Y = BoundingRectangle.Top;
            TopLeftPt.X = BoundingRectangle.Left;
            Point2D TopRightPt = new Point2D();
            TopRightPt.Y = BoundingRectangle.Top;
            TopRightPt.X = BoundingRectangle.Right;
            // Only the Y value of this point, the bottom edge, is used in the drawing below.
            Point2D BottomCenterPt = new Point2D();
            BottomCenterPt.Y = BoundingRectangle.Bottom;
            BottomCenterPt.X = BoundingRectangle.Left;
            Point2D BottomRightPt = new Point2D();
            BottomRightPt.Y = BoundingRectangle.Bottom;
            BottomRightPt.X = BoundingRectangle.Right;
            Point2D TopCenterPt = new Point2D();
            TopCenterPt.X = BoundingRectangle.Center.X;
            TopCenterPt.Y = BoundingRectangle.Top;

            // Point2D is a value type, so each Line gets its own copy of pt1 and pt2. Reusing the
            // two variables for the next segment leaves earlier lines unchanged.
            Point2D pt1;
            Point2D pt2;

            // The outline starts at the left edge at mid-height, then steps in by 0.175 of the
            // width and down by control. For W = H = 3 cm, this is from (0, 1.5) to (0.525, 1.7)
            // relative to the top-left corner.
            pt1.X = TopLeftPt.X;
            pt1.Y = TopLeftPt.Y + diameter / 2;
            pt2.X = TopLeftPt.X + width * 0.175;
            pt2.Y = TopLeftPt.Y + diameter / 2 + control;
            Line ln1 = new Line(pt1, pt2);
            pt1.X = TopLeftPt.X + width * 0.175;
            pt1.Y = TopLeftPt.Y + diameter / 2 + control;
            pt2.X = TopLeftPt.X + width * 0.175;
            pt2.Y = BottomCenterPt.Y;
            Line ln2 = new Line(pt1, pt2);
            pt1.X = TopLeftPt.X + width * 0.175;
            pt1.Y = BottomCenterPt.Y;
            pt2.X = TopRightPt.X - width * 0.175;
            pt2.Y = BottomRightPt.Y;
            Line ln3 = new Line(pt1, pt2);
            pt1.X = TopRightPt.X - width * 0.175;
            pt1.Y = BottomRightPt.Y;
            pt2.X = TopRightPt.X - width * 0.175;
            pt2.Y = TopRightPt.Y + diameter / 2 + control;
            Line ln5 = new Line(pt1, pt2);
            pt1.X = TopRightPt.X - width * 0.175;
            pt1.Y = TopRightPt.Y + diameter / 2 + control;
            pt2.X = TopRightPt.X;
            pt2.Y = TopRightPt.Y + diameter / 2;
            Line ln4 = new Line(pt1, pt2);

            // The segments are added in path order (left shoulder, left wall, bottom, right wall,
            // right shoulder), which is why ln5 comes before ln4. The outline is only stroked, not
            // filled.
            Polyspline plSpline1 = new Polyspline();
            plSpline1.AddToTail(ln1);
            plSpline1.AddToTail(ln2);
            plSpline1.AddToTail(ln3);
            plSpline1.AddToTail(ln5);
            plSpline1.AddToTail(ln4);
            Rendering.DrawGeometryPrimitive(engine, plSpline1);

            // A 0.5 mm outline style is set on the engine for the block, shaft and slot. The using
            // block disposes the style object afterwards.
            using (Style SubVesselstyle = new Style())
                {
                MeasurementUnit PlugRadius = new MeasurementUnit(0.5, MeasurementUnitType.MM);
                SubVesselstyle.OutlineProperties.Weight = new LineWeight(PlugRadius);
                engine.Graphics.SetStyle(SubVesselstyle);

                MeasurementUnit baffleCtrl;
                MeasurementUnit baffleToCtrl;
                // Both step sizes are Width / 45, so the block scales with the width only. For a 3
                // cm width, the step is about 0.067 cm; the block spans the centre ±0.2 cm and
                // hangs about 0.43 cm below the top.
                baffleToCtrl = BoundingRectangle.Width / 45;
                baffleCtrl = BoundingRectangle.Width / 45;
                MeasurementUnit baffleToHeight = TopCenterPt.Y;

                // The six lines trace the block clockwise: its top edge, the right side down 5
                // steps, a chamfer in to 2 steps at 6.5 steps, the bottom, the left chamfer and
                // the left side.
                pt1.X = TopCenterPt.X - 3 * baffleCtrl;
                pt1.Y = baffleToHeight;
                pt2.X = TopCenterPt.X + 3 * baffleCtrl;
                pt2.Y = baffleToHeight;
                Line ln12 = new Line(pt1, pt2);
                pt1.X = TopCenterPt.X + 3 * baffleCtrl;
                pt1.Y = baffleToHeight;
                pt2.X = TopCenterPt.X + 3 * baffleCtrl;
                pt2.Y = baffleToHeight + 5 * baffleToCtrl;
                Line ln21 = new Line(pt1, pt2);
                pt1.X = TopCenterPt.X + 3 * baffleCtrl;
                pt1.Y = baffleToHeight + 5 * baffleToCtrl;
                pt2.X = TopCenterPt.X + 2 * baffleCtrl;
                pt2.Y = baffleToHeight + 6.5 * baffleToCtrl;
                Line ln22 = new Line(pt1, pt2);
                pt1.X = TopCenterPt.X + 2 * baffleCtrl;
                pt1.Y = baffleToHeight + 6.5 * baffleToCtrl;
                pt2.X = TopCenterPt.X - 2 * baffleCtrl;
                pt2.Y = baffleToHeight + 6.5 * baffleToCtrl;
                Line ln23 = new Line(pt1, pt2);
                pt1.X = TopCenterPt.X - 2 * baffleCtrl;
                pt1.Y = baffleToHeight + 6.5 * baffleToCtrl;
                pt2.X = TopCenterPt.X - 3 * baffleCtrl;
                pt2.Y = baffleToHeight + 5 * baffleToCtrl;
                Line ln24 = new Line(pt1, pt2);
                pt1.X = TopCenterPt.X - 3 * baffleCtrl;
                pt1.Y = baffleToHeight + 5 * baffleToCtrl;
                pt2.X = TopCenterPt.X - 3 * baffleCtrl;
                pt2.Y = baffleToHeight;
                Line ln25 = new Line(pt1, pt2);

                Polyspline plSpline11 = new Polyspline();
                plSpline11.AddToTail(ln12);
                plSpline11.AddToTail(ln21);
                plSpline11.AddToTail(ln22);
                plSpline11.AddToTail(ln23);
                plSpline11.AddToTail(ln24);
                plSpline11.AddToTail(ln25);
                // The figure is closed before filling so the fill covers the whole block, and it
                // is then outlined with the same path.
                plSpline11.CloseFigure(engine);
                Rendering.FillGeometryPrimitive(engine, plSpline11);
                Rendering.DrawGeometryPrimitive(engine, plSpline11);

                // Two cross lines are drawn at 1 and 5 steps below the top. The shaft then runs
                // from the block bottom down to one fifth of the height above the bottom edge,
                // where the slot is drawn.
                pt1.X = TopCenterPt.X - 3 * baffleCtrl;
                pt1.Y = baffleToHeight + baffleCtrl;
                pt2.X = TopCenterPt.X + 3 * baffleCtrl;
                pt2.Y = baffleToHeight + baffleCtrl;
                Rendering.DrawLine(engine, pt1, pt2);
                pt1.X = TopCenterPt.X - 3 * baffleCtrl;
                pt1.Y = baffleToHeight + 5 * baffleToCtrl;
                pt2.X = TopCenterPt.X + 3 * baffleCtrl;
                pt2.Y = baffleToHeight + 5 * baffleToCtrl;
                Rendering.DrawLine(engine, pt1, pt2);
                pt1.X = TopCenterPt.X;
                pt1.Y = baffleToHeight + 6.5 * baffleToCtrl;
                pt2.X = TopCenterPt.X;
                pt2.Y = BottomCenterPt.Y - diameter / 5;
                Rendering.DrawLine(engine, pt1, pt2);
                }

            using (Style wallstyle = new Style())
                {
                MeasurementUnit PlugRadius = new MeasurementUnit(0.5, MeasurementUnitType.MM);
                MeasurementUnit outletCtrl;
                // The slot uses outletCtrl = 0.05 of the width and controlheight = 0.1 of the
                // height. For W = H = 3 cm, each end arc is 0.3 cm across; the left box ends 0.05
                // cm left of centre and the right box starts 0.05 cm right of it, both centred H/5
                // above the bottom.
                outletCtrl = width * 0.05;
                MeasurementUnit controlheight;
                controlheight = BoundingRectangle.Height * 0.1;
                Rectangle2D leftArcBounds = new Rectangle2D(TopCenterPt.X - (outletCtrl / 3 + controlheight), BottomRightPt.Y - (diameter / 5 + controlheight / 2), controlheight, controlheight);
                Rectangle2D rightArcBounds = new Rectangle2D(TopCenterPt.X + (outletCtrl / 3), BottomRightPt.Y - (diameter / 5 + controlheight / 2), controlheight, controlheight);
                // The two end arcs are stroked here and again as part of the filled outline below,
                // so they are drawn twice.
                Rendering.DrawArc(engine, rightArcBounds, 270, 180);
                Rendering.DrawArc(engine, leftArcBounds, 90, 180);
                pt1.X = TopCenterPt.X - outletCtrl / 3 - controlheight / 2;
                pt1.Y = BottomRightPt.Y - (diameter / 5) - (controlheight / 2);
                pt2.X = TopCenterPt.X + outletCtrl / 3 + controlheight / 2;
                pt2.Y = BottomRightPt.Y - (diameter / 5) - (controlheight / 2);
                // ln6 and ln61 join the arcs at their top and bottom tangent points. ln61 runs
                // right to left, so the path stays continuous from Arc2 back to Arc1.
                Line ln6 = new Line(pt1, pt2);
                pt1.X = TopCenterPt.X + outletCtrl / 3 + controlheight / 2;
                pt1.Y = BottomRightPt.Y - (diameter / 5) + (controlheight / 2);
                pt2.X = TopCenterPt.X - outletCtrl / 3 - controlheight / 2;
                pt2.Y = BottomRightPt.Y - (diameter / 5) + (controlheight / 2);
                Line ln61 = new Line(pt1, pt2);

                Arc Arc1 = new Arc(leftArcBounds, 90, 180);
                Arc Arc2 = new Arc(rightArcBounds, 270, 180);

                Polyspline plSpline111 = new Polyspline();
                plSpline111.AddToTail(Arc1);
                plSpline111.AddToTail(ln6);
                plSpline111.AddToTail(Arc2);
                plSpline111.AddToTail(ln61);
                plSpline111.CloseFigure(engine);
                Rendering.FillGeometryPrimitive(engine, plSpline111);
                Rendering.DrawGeometryPrimitive(engine, plSpline111);

                // ln26 runs along the slot's centre line from just past its right end to the X
                // that PositionConnectionPoints gives the outlet. ln27 then rises from there to
                // the top edge.
                pt1.X = TopCenterPt.X - (outletCtrl / 3) + controlheight + controlheight / 2;
                pt1.Y = BottomRightPt.Y - (diameter / 5);
                pt2.X = (TopCenterPt.X - (width * 0.05) / 3 + controlheight + (TopRightPt.X - (width * 0.175))) / 2;
                pt2.Y = BottomRightPt.Y - (diameter / 5);
                Line ln26 = new Line(pt1, pt2);
                pt1.X = (TopCenterPt.X - outletCtrl / 3 + controlheight + (TopRightPt.X - (width * 0.175))) / 2;
                pt1.Y = BottomRightPt.Y - (diameter / 5);
                pt2.X = (TopCenterPt.X - outletCtrl / 3 + controlheight + (TopRightPt.X - (width * 0.175))) / 2;
                pt2.Y = TopRightPt.Y;
                Line ln27 = new Line(pt1, pt2);
                Polyspline plSpline112 = new Polyspline();
                plSpline112.AddToTail(ln26);
                plSpline112.AddToTail(ln27);
                Rendering.DrawGeometryPrimitive(engine, plSpline112);

                // The rising segment is drawn again as an ElementLine with a filled arrow cap at
                // its end point, the top edge, and a 0.75 mm weight. A new ElementLine is made on
                // every draw.
                ElementLine elementline1 = new ElementLine(ln27);
                elementline1.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
                elementline1.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.MM));
                elementline1.Render(engine);
                }
            }

        /// <summary>
        /// Replaces the base text drawing: only the equipment tag is drawn, and only when it is
        /// neither empty nor a single space. A tag of two spaces is still drawn.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
            {
            //Call method to rotate tag
            if (this.equipmentTag != "" && this.equipmentTag != " ")
                {
                RotateTag(engine);
                }
            }

        /// <summary>
        /// Draws the equipment tag as a boxed label centred on the tag location, using the font
        /// name, size and style from the element's own style. The graphics state is saved before
        /// the transform and restored after rendering, so the transform and line weight do not
        /// carry over to later drawing.
        /// </summary>
        void RotateTag(IRenderEngine engine)
            {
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
                    ParagraphText Labeltext = new ParagraphText("", Rectangle2D.Empty);
                    Labeltext.Text = this.equipmentTag;
                    // The measured text sets the box size. For example, a tag measuring 1.2 × 0.4
                    // cm at (5, 6) gives a rectangle from (4.4, 5.8) of that size, centred on the
                    // tag location.
                    Size2D Sz = Rendering.MeasureString(engine, equipmentTag);
                    Labeltext.BoundingRectangle = new Rectangle2D(
                        this.EquipmentTagControlPoint.X - (Sz.Width / 2),
                        this.EquipmentTagControlPoint.Y - (Sz.Height / 2),
                        Sz.Width,
                        Sz.Height);
                   
                    // With a 0-degree angle, the rotate transform about the label centre leaves
                    // the text as it is.
                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue transformOperations = new TransformOperationQueue();
                    Point2D pt = new Point2D();
                    if (Labeltext != null)
                        {

                        // The label centre is converted from world to page coordinates because the
                        // rotation is built for the page-space drawing below.
                        pt = CoordinateConverter.WorldToPage(this, Labeltext.BoundingRectangle.Center);
                        }
                    if (Labeltext != null)
                        {
                        transformOperations.Enqueue(new TransformRotate(angle, pt));
                        graphics.Transform = transformOperations.GetCompositeMatrix(graphics.UnitType);
                        graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.MM));
                        // The text is filled and its bounding rectangle is outlined, so the tag is
                        // drawn inside a thin box.
                        CoordinateConverter.WorldToPage(this, Labeltext).RenderFill(graphics);
                        CoordinateConverter.WorldToPage(this, Labeltext.BoundingRectangle).RenderOutline(graphics);
                        graphics.RestoreState(state);
                        }
                    }
                }
            }

        #endregion

        #region GerProcess Units

        /// <summary>
        /// Scans the downstream connected elements and keeps one whose type name has "BatchReactor"
        /// as its second dot-separated part, for example "Namespace.BatchReactor". If several
        /// match, the last one found is kept; if none match, null is returned.
        /// </summary>
        private Element GetConnectedUnit()
            {
            SimpleElementCollection BTconnectedElements = new SimpleElementCollection();
            BTconnectedElements = this.GetConnectedElements(ConnectionFlow.Downstream, false);
            Element BTconnectedElement = null;
            for (int i = 0; i < BTconnectedElements.Count; i++)
                {
                if (BTconnectedElements[i] is IProcessUnit)
                    {
                    string name = "";
                    string[] arr = new string[2] { "", "" };

                    name = ((IProcessUnit)BTconnectedElements[i]).ToString();
                    arr = name.Split('.');
                    if (arr[1] == "BatchReactor")
                        BTconnectedElement = BTconnectedElements[i];
                    }
                }
            return BTconnectedElement;
            }

        #endregion

        #region XML file

        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
            {
            // The cast holds because GetConnectedUnit returns only elements with a BatchReactor
            // type name, or null, which the cast lets through.
            BatchReactor BatchReactor = (BatchReactor)GetConnectedUnit();
            // The parameter list is created from the node's own document, so it can be appended to
            // that node at the end.
            XmlElement pl = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cycadxml = new CycadXml();
            cycadxml.AppendXmlNode(pl, "EquipmentTag", equipmentTag);
            // Writes the processType field, not the ProcessType property, so the value is whatever
            // the last getter call, assignment, clone or archive read left there.
            cycadxml.AppendXmlNode(pl, "Type", processType);
            cycadxml.AppendXmlParameterNode(pl, "Temperature", Temperature.Temperature, Temperature.Unit);
            cycadxml.AppendXmlParameterNode(pl, "Pressure", Pressure.Pressure, Pressure.Unit);
            // The connected tank ID is written only when a downstream batch reactor was found.
            if (BatchReactor != null)
                {
                cycadxml.AppendXmlParameterNode(pl, "Connected Tank ID", BatchReactor.ProcessUnitID.ToString(), "");
                }
            cycadxml.AppendXmlParameterNode(pl, "Energy Balance", energyBalance.ToString(), "");
            XmlElement PLel2;
            // The nested energy-balance list repeats the energy balance and adds heat duty, heat
            // loss and shaft work. It is attached to the parameter list before the reactions are
            // written.
            PLel2 = pl.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml cycadxml2 = new CycadXml();
            cycadxml2.AppendXmlParameterNode(PLel2, "Energy Balance", energyBalance.ToString(), "");
            cycadxml2.AppendXmlParameterNode(PLel2, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            // These new helper objects only provide the XML writing methods; the data written
            // comes from this unit's heatloss and shaftWork fields.
            EnergyLoss energyloss = new EnergyLoss();
            energyloss.XmlHeatLoss(this.heatloss, PLel2);
            Shaftwork shaftwork = new Shaftwork();
            shaftwork.XmlShaftwork(this.shaftWork, PLel2);
            pl.AppendChild(PLel2);
            this.reactionExtList.XmlWriteReactions(pl);
            node.AppendChild(pl);
            }

        #endregion

        #region Spreadsheet

        /// <summary>
        /// Fills one spreadsheet row starting at column col + 1 and returns the row unchanged. For
        /// col = 0, column 1 gets the type, column 2 is left blank, columns 3 to 7 get temperature,
        /// pressure, volume, design volume and materials, columns 8 to 10 get the mass values, and
        /// column 11 gets the heat duty.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
            {
            int i = col;
            int ii = row;
            i = i + 1;
            // An empty equipment type is filled from the processType field and stays filled, so
            // later archiving stores the filled value.
            if (this.equipmentType == "")
                {
                this.equipmentType = processType;
                }
            shv.Cells[ii, i].Text = equipmentType;
            i = i + 1;
            i = i + 1;
            shv.Cells[ii, i].Text = this.Temperature.Temperature + ", " + Temperature.Unit;
            i = i + 1;
            shv.Cells[ii, i].Text = this.Pressure.Pressure + ", " + Pressure.Unit;
            i = i + 1;
            shv.Cells[ii, i].Text = VolumeToUnit();
            i = i + 1;
            shv.Cells[ii, i].Text = VolumeDesignToUnit();
            i = i + 1;
            shv.Cells[ii, i].Text = MaterialsOfConstruction.ToString();

            double r;
            double r1;
            // One number format with four decimal places is shared by the three mass cells.
            NumberCellType celltype1 = new NumberCellType();
            celltype1.DecimalPlaces = 4;
            i = i + 1;
            r = MassToUnit();
            shv.Cells[ii, i].Value = MassToUnit();
            shv.Cells[ii, i].CellType = celltype1;
            i = i + 1;
            r1 = MassFromUnit();
            shv.Cells[ii, i].Value = r1;
            shv.Cells[ii, i].CellType = celltype1;
            i = i + 1;
            // The third mass cell is MassFromUnit minus MassToUnit, using the values already
            // written in the two cells before it.
            shv.Cells[ii, i].Value = r1 - r;
            shv.Cells[ii, i].CellType = celltype1;
            i = i + 1;
            shv.Cells[ii, i].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            return ii;
            }

        #region SpreadSheet Functions

        /// <summary>
        /// Mass and volume values come from a fresh MassAndEnergyFlowsProcessUnit that is given
        /// this element.
        /// </summary>
        double MassToUnit()
            {
            MassAndEnergyFlowsProcessUnit MEprocessUnit = new MassAndEnergyFlowsProcessUnit();
            return MEprocessUnit.MassToUnit(this);
            }

        double MassFromUnit()
            {
            MassAndEnergyFlowsProcessUnit MEprocessUnit = new MassAndEnergyFlowsProcessUnit();
            return MEprocessUnit.MassFromUnit(this);
            }

        string VolumeToUnit()
            {
            MassAndEnergyFlowsProcessUnit MEprocessUnit = new MassAndEnergyFlowsProcessUnit();
            int precision = 2;
            // Builds "{0:f2}", so a volume of 12.3456 is shown as "12.35" followed by a comma and
            // the units string. The decimal separator follows the current culture.
            string format = "{0:f" + precision.ToString() + "}";
            double r = MEprocessUnit.VolumeToUnit(this);
            string Units = MEprocessUnit.ProcessStreamVolumeUnits();
            return string.Format(format, r) + ", " + Units;
            }

        string VolumeDesignToUnit()
            {
            MassAndEnergyFlowsProcessUnit MEprocessUnit = new MassAndEnergyFlowsProcessUnit();
            int precision = 2;
            string format = "{0:f" + precision.ToString() + "}";
            double r = MEprocessUnit.VolumeDesignToUnit(this);
            string Units = MEprocessUnit.ProcessStreamVolumeUnits();
            return string.Format(format, r) + ", " + Units;
            }

        #endregion SpreadSheet Functions

        /// <summary>
        /// Writes a design-criteria block with labels in column 1, values in column 3 and units in
        /// column 4, then the reactions, and returns the next free row. For row = 10, the Equipment
        /// heading is at 12, the Operating Conditions heading at 17, the Mass Balance heading at
        /// 21, and the reactions start at 22.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
            {
            int i = 0;
            i = row;
            i = i + 1;
            i = i + 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Equipment";
            i = i + 1;
            pdc.Cells[i, 1].Text = "Type";
            // An empty equipment type is filled from the processType field and the filled value
            // stays in the field.
            if (this.equipmentType == "")
                {
                this.equipmentType = this.processType;
                }
            pdc.Cells[i, 3].Text = this.equipmentType;
            i = i + 1;
            pdc.Cells[i, 1].Text = "Number of units";
            pdc.Cells[i, 3].Text = this.numberOf.ToString();
            i = i + 1;
            pdc.Cells[i, 1].Text = "Materials Of Construction";
            pdc.Cells[i, 3].Text = MaterialsOfConstruction.ToString();
            i = i + 1;
            i = i + 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Operating Conditions";
            i = i + 1;
            pdc.Cells[i, 1].Text = "Temperature";
            pdc.Cells[i, 3].Text = this.Temperature.Temperature;
            pdc.Cells[i, 4].Text = this.Temperature.Unit;
            i = i + 1;
            pdc.Cells[i, 1].Text = "Pressure";
            pdc.Cells[i, 3].Text = this.Pressure.Pressure;
            pdc.Cells[i, 4].Text = this.Pressure.Unit;
            i = i + 1;
            i = i + 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Mass Balance";
            i = i + 1;
            // Right-aligns columns 3 and 4 from the starting row through the row where the
            // reactions will begin.
            for (int j = row; j <= i; j++)
                {
                pdc.Cells[j, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[j, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
                }
            ArrayList strength1 = new ArrayList();
            foreach (Reaction reaction in this.reactionExtList.ReactionList)
                {
                strength1.Add(reaction);
                }
            // The reaction writer returns the row it stopped at; one more row is added so the next
            // block starts below a gap.
            i = this.reactionExtList.WriteReactionsPDC(i, pdc, this.reactionExtList.ReactionList);
            i = i + 1;
            return i;
            }

        #endregion

        #region Validate

        /// <summary>
        /// Editing text directly on the canvas is turned off; the Text property can still be set
        /// from the property grid.
        /// </summary>
        public override bool CanEditText()
            {
            return false;
            }

        #endregion

        #region Open and Close Connection Points

        /// <summary>
        /// After the base handling, a connection point named exactly "Charge In" or "Charge Out"
        /// colours the connected element's outline. If that element is a ProcessStream, its
        /// description is also set to the point's name. A null plug point changes nothing.
        /// </summary>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
            {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            if (plugPoint != null)
                {

                if (connectionPoint.Name == "Charge In")
                    {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream)
                        {
                        ((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge In";
                        }
                    }
                if (connectionPoint.Name == "Charge Out")
                    {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream)
                        {
                        ((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge Out";
                        }
                    }
                }

            }

        /// <summary>
        /// Unlike the connect handler, the outline colour is reset to black on every disconnection,
        /// whatever the point's name. Only the two charge points also clear a ProcessStream
        /// description.
        /// </summary>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
            {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
            if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
                {

                if (plugPoint.Owner is ProcessStream)
                    {
                    ((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "";
                    }
                }
            }

        #endregion

        }
    }
