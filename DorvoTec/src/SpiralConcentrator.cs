/*
 * Models a spiral concentrator as a process unit on a flowsheet drawing. It holds the unit's
 * process data: separation factors, reactions, operating conditions, concentrate moisture, mass
 * pull, energy-balance settings and equipment text. It writes that data to and reads it back from
 * a structured archive in one fixed, version-gated field order. It draws either a labelled block
 * or a rectangle crossed by a zig-zag of vanes. It also emits the data as XML and as rows in two
 * spreadsheet reports. A yellow tag control point holds its position as an offset from the
 * bounding-rectangle centre, and that offset is kept in step by OnAddToDiagram,
 * OnSizePositionChanged, MoveElementPointCallback and deserialization. UpdateComponentsList
 * rebuilds the separation list so it matches the components currently flowing in.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using IxdaLio.Serialization;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;


namespace DorvoTec
{
    /// <summary>
    /// Symbol for a SpiralConcentrator.
    /// </summary>
    [CustomElementTypeAttribute("SpiralConcentrator","Alex","Steady State")]
    [Description("SpiralConcentrator")]
    [CycadElement("SpiralConcentrator")]
    [TypeConverterAttribute(typeof(CycadElementTypeConverter))]
    public class SpiralConcentrator : Custom2DElement, ISpiralConcentrator, IProcessUnit, IDataPointContainer, IDesignPointContainer, ISeparator, IProcessUnitResults, IReactor
    {
        #region ISpiralConcentrator implementation

        #region Fields
        /// <summary>
        /// Chooses the branch taken in DrawShape: true draws a filled block with the Text centred
        /// in it, false draws the rectangle with the vane zig-zag.
        /// </summary>
        private bool drawAsBlock;
        /// <summary>
        /// Data point at the top-right corner. Both constructors build it, a newer archive may
        /// replace it, and OnAddToDiagram hands it the shared components list.
        /// </summary>
        private DataPoint datapt;
        /// <summary>
        /// The parameterless constructor creates this as an empty collection owned by this element;
        /// the archive constructor leaves it unset.
        /// </summary>
        private ConnectionPointCollection dataPoints;
        /// <summary>
        /// Created once, in BuildControlPoints, and then reused, because the element-point
        /// callbacks recognise the tag point by reference equality with this field.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Design points owned by this element. A new element starts with the default design point;
        /// deserialization rebuilds the collection from the archive.
        /// </summary>
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Kept only in memory; SerializeObjectInfo does not write it, so it returns to its default
        /// after a save and load.
        /// </summary>
        private eReactorModel reactorModel;
        /// <summary>
        /// Offset from the bounding-rectangle centre to the tag. A zero offset is read by
        /// OnAddToDiagram as "tag not yet placed".
        /// </summary>
        private Point2D pTagControlPointOffset;
        private bool active = true;
        /// <summary>
        /// Fixed label shown in the property grid for the Parameters entry; the attached editor
        /// does the real editing.
        /// </summary>
        private string parameters = "Parameters";
        /// <summary>
        /// This feed connection and the two outputs below are added to ConnectionPoints only when
        /// OnAddToDiagram finds that collection empty.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Feed");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.BottomLeft, "Concentrate");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Tailings");
        /// <summary>
        /// Default design point at the top right. It is written to the archive on its own after the
        /// design-point collection, and that trailing copy is the one read back into this field.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.TopRight, "Design Point");
        /// <summary>
        /// Label strings returned by the Reactions and Separations properties, each of which opens
        /// its own editor.
        /// </summary>
        private string reactions = "Reactions";
        private string separations = "Separations";
        private ArrayList reactionList = new ArrayList();
        /// <summary>
        /// The reaction container that is serialized, cloned, written to XML and written to the
        /// design-criteria sheet.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Holds one Separation per inflowing component, matched on chemical formula name together
        /// with state; UpdateComponentsList rebuilds it.
        /// </summary>
        private ArrayList separationsList = new ArrayList();
        /// <summary>
        /// ProcessComponent entries. OnAddToDiagram shares this same list object with the design
        /// point and the data point.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Overwritten by each read of ProcessType. EquipmentList and ProcessDesignCriteria copy it
        /// into equipmentType when that is empty.
        /// </summary>
        private string processType = "";
        private eSpiralConcentratorModel spiralModel = eSpiralConcentratorModel.RecoveryFactors;
        /// <summary>
        /// Stays -1 until something assigns an ID through ProcessUnitID; it is serialized as the
        /// first field after the version.
        /// </summary>
        private int processUnitID = -1;
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Default tag position. OnAddToDiagram recomputes it from the centre and offset, so this
        /// value only matters before the element joins a diagram.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.INCH);
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private ValueAndPercentage concentrateMoisture = new ValueAndPercentage();
        private ValueAndPercentage massPull = new ValueAndPercentage();
        /// <summary>
        /// Heat-loss settings. They are serialized, cloned, and written to XML inside the
        /// energy-balance list.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// Count of physical units this symbol stands for; reported under "Number of units" on the
        /// design-criteria sheet.
        /// </summary>
        private int numberOf = 1;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets a fixed outline weight, builds the data point, and seeds the design-point
        /// collection with the default design point.
        /// </summary>
        public SpiralConcentrator()
        {
            //Create a constant line width, by creating a fixed sized MeasurementUnit, which then can be transformed without chanfing its size.
            IMeasurementUnit linewidth = new MeasurementUnit(0.75, MeasurementUnitType.POINT);
            // The weight is a point-based measurement, so later transforms of the element leave
            // the outline thickness unchanged.
            Style.OutlineProperties.Weight = new LineWeight(linewidth); 

            datapt = new DataPoint(ConnectionPointType.Output,ElementPointPositionType.TopRight);
            datapt.Name = "Data Point";
            datapt.ShapeType=ElementPointShapeType.Circle;
            datapt.ShapeSize=ElementPointShapeSize.Medium;
            // The collection takes this element as its owner, so points added to it belong to this
            // element.
            dataPoints = new ConnectionPointCollection(this);

            designPoints = new ConnectionPointCollection(this);
            // A collection created on the line above is always empty, so the default design point
            // is always added here.
            if(designPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
            }

        /// <summary>
        /// Constructor.
        /// </summary>
        ///<param name="archive">StructuredDeserializationArchive</param>
        protected SpiralConcentrator(StructuredDeserializationArchive archive) : base(archive)
        {
            datapt = new DataPoint(ConnectionPointType.Output,ElementPointPositionType.TopRight);
            datapt.Name = "Data Point";
            datapt.ShapeType=ElementPointShapeType.Circle;
            datapt.ShapeSize=ElementPointShapeSize.Medium;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"><paramref name="archive"/> is a null reference.</exception>
        /// <include file='Include\PDPlatform.Documentation.xml' path='PDPlatform/Common/SerializeObjectState/*'/>
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base state goes first. The fields after it must stay in exactly this order and
            // type, because DeserializeObjectInfo reads them back positionally.
            base.SerializeObjectInfo(archive);

            archive.WriteVersion(2,0,0,3);
            archive.Write(this.processUnitID);
            // A count followed by the items, so the reader knows how many objects to pull back.
            archive.Write(separationsList.Count);
            for (int i = 0; i < separationsList.Count; ++i)
            {
                archive.WriteObject(separationsList[i]);
            }
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((int)energyBalance);
            archive.WriteObject(heatTransferDuty);
            archive.Write(this.equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write((int)designMode);
            DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
            // A null collection is written as a zero count, so the reader reads no items and still
            // finds the trailing design point where it expects it.
            if (this.designPoints == null)
        {
                archive.Write(0);
            }
            else
            {
                archive.Write(this.designPoints.Count);
                for (int i = 0; i < this.designPoints.Count; ++i)
                {
                    // Each entry is written through an as-DesignPoint cast, so an entry of any
                    // other type goes out as null.
                    archive.WriteObject(this.designPoints[i] as DesignPoint);
                }
            }
            // Written after the collection so the reader can restore designpt separately from the
            // entries in the collection.
            archive.WriteObject(designpt);
            archive.WriteObject(heatloss);
            archive.Write(numberOf);
            archive.WriteObject(concentrateMoisture);
            archive.Write((int)spiralModel);
            // The fields from here on were added in later versions; keep any new field at the end
            // and raise the version so older archives still read correctly.
            archive.Write(this.drawAsBlock);
            archive.Write(this.equipmentType);
            archive.WriteObject(massPull);
            archive.Write(this.active);
            // The data point itself is archived, so the components and state it holds travel with
            // the element.
            archive.WriteObject(datapt);
            archive.Write((int)materialsOfConstruction);

        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"><paramref name="archive"/> is a null reference.</exception>
        /// <include file='Include\PDPlatform.Documentation.xml' path='PDPlatform/Common/DeserializeObjectState/*'/>
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Reads the base state first, matching the write order in SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);
            // Returns the version stored in the archive. The later comparisons use it to skip
            // fields that older archives lack, leaving those fields at their defaults.
            int serialversion = archive.ReadVersion(2,0,0,3);

            processUnitID= archive.ReadInt32();
            int numItems = archive.ReadInt32();
            for (int i = 0; i < numItems; i++)
            {
                // An object of another type becomes a null entry through the as cast, and that
                // null is still added, so the count is kept.
                separationsList.Add(archive.ReadObject() as Separation);
            }

            if (serialversion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                numItems = archive.ReadInt32();
                for (int i = 0; i < numItems; i++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                // Newer archives hold the whole list object, which replaces the initialized list.
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            energyBalance = (eEnergyBalance) archive.ReadInt32();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            designMode = (eDesignMode)archive.ReadInt32();
            int count;
            int i1;
            // The tag position is restored first because the offset on the next line is derived
            // from it.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            count = 0;
            // The design-point count written by SerializeObjectInfo, which is 0 when the
            // collection was null.
            count = archive.ReadInt32();
            // A fresh collection owned by this element, because the archive constructor does not
            // create one.
            designPoints = new ConnectionPointCollection(this);
            if (this.designPoints != null)
            {
                for (i1 = 0; i1 < count; ++i1)
                {
                    // Each archived design point passes through designpt on its way into the
                    // collection; the trailing read below then sets designpt's final value.
                    designpt = archive.ReadObject() as DesignPoint;
                    

                    if (this.designPoints != null)
                    {
                        designPoints.Add(designpt);
                    }
                }
            }
            // This is the separate copy of designpt written after the collection.
            designpt = archive.ReadObject() as DesignPoint;
            heatloss = archive.ReadObject() as EnergyLoss;
            numberOf = archive.ReadInt32();
            concentrateMoisture = archive.ReadObject() as ValueAndPercentage;
            spiralModel = (eSpiralConcentratorModel)archive.ReadInt32();
            this.drawAsBlock = archive.ReadBoolean();
            this.equipmentType = archive.ReadString();
            massPull = archive.ReadObject() as ValueAndPercentage;
            if (serialversion > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                this.active = archive.ReadBoolean();
            }
            if (serialversion > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                datapt = archive.ReadObject() as DataPoint;
            }
            if (serialversion > DottedVersion.BuildVersion(2, 0, 0, 2))
            {
                materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            }

        }
        #endregion

        #region User Edit Properties

        #region Appearance
        /// <summary>
        /// The text displayed on the element. Used by the BFD.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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
                // Change events and the redraw happen only when the text differs. Setting the same
                // value again does nothing.
                if (base.Text != value) 
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value; 
                    this.Invalidate(); 
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Draw the unit as a block. Used when the drawing type is a Block Flow Diagram
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement()]
        public bool DrawAsBlock
        {
            get
            {
                return this.drawAsBlock;
            }
            set
            {
                // A redraw is needed because DrawShape draws an entirely different shape for each
                // value.
                if (this.drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    this.drawAsBlock = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Element visibility.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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
                    this.Invalidate(); 
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Style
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
                // The comparison goes through this class's own getter, which returns base.Style,
                // so it checks the current style against the new value.
                if (Style != value) 
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value; 
                    this.Invalidate(); 
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Layers to which this drawing element belongs
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement()]
        public new ElementLayerCollection Layers
        {
            get 
            { 
                return base.Layers;
            }
        }

        /// <summary>
        /// Size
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
                // Resizing fires the base size/position handling, which OnSizePositionChanged uses
                // to move the tag with the element.
                if (base.Size != value)
                {
                    RaisePropertyChangingEvent("Size", false);
                    base.Size = value; 
                    this.Invalidate(); 
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// Opacity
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
                    this.Invalidate(); 
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// Element pin-point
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
                // The event is raised under the name "Pinpoint", which differs in case from the
                // property name.
                if (base.PinPoint != value) {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value; 
                    this.Invalidate(); 
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        #endregion

        #region EnergyBalance

        /// <summary>
        /// Heat-loss settings for the energy balance. The setter raises change events but requests
        /// no redraw, because nothing drawn depends on them.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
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

        #endregion

        #region ProcessUnit
        /// <summary>
        /// Gets and sets the ConnectionPointCollection values
        /// </summary>
        [CycadElement()]
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
        {
            // Exposes the base collection so it shows in the property grid. OnAddToDiagram fills
            // it with the feed, the two outputs and the design point.
            get { return base.ConnectionPoints; }
        }
        /// <summary>
        /// Sets the number of units of this equipment
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                // Unlike the other setters, this one raises both events even when the value does
                // not change.
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        /// <summary>
        /// Gets and sets the Datapoints, Input data stream of Raw data
        /// </summary>
        public ConnectionPointCollection Datapoints
        {

            get { return this.dataPoints; }
            set
            {
                // Replaces the collection without any change events, so listeners are not told.
                if (this.dataPoints != value)
                {
                    this.dataPoints = value;
                }
            }
        }
        /// <summary>
        /// Gets and sets the Datapoints, Input data stream of Raw data
        /// </summary>
        [Browsable(false)]
        public DataPoint Datapoint
        {

            // The getter returns the data point built in the constructor or read from the archive.
            get { return this.datapt; }
            set
            {
                if (this.datapt != value)
                {
                    this.datapt = value;
                }
            }
        }

        /// <summary>
        /// Get and sets the DesignPoints
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return this.designpt; }
            set
            {
                // Replacing designpt here leaves the entry already in DesignPoints untouched; the
                // two only coincide when the same object is used.
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }

        /// <summary>
        /// Sets the values for the Engineering Design Point Connection Points.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            // Serialization writes this collection entry by entry, each cast to DesignPoint.
            get { return this.designPoints; }
            set
            {
                if (this.designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }

        /// <summary>
        /// Design Mode
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set 
            {
                // Changed silently with no events. The value is still serialized and cloned into
                // new copies.
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Returns only a fixed label. The reactions themselves are edited through the attached
        /// editor and stored in ReactionList; XmlIgnore keeps the label out of XML serialization.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(DorvoTec.UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {
            // The getter returns the fixed label held in the reactions field.
            get { return reactions; }
        }

        /// <summary>
        /// Reactor Model
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Reactor Model used.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set 
            { 
                if (this.reactorModel != value) 
                {
                    // Held in memory only; see the field.
                    this.reactorModel = value; 
                } 
            }
        }

        /// <summary>
        /// Model 
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the Model for the Spiral Concentrator. ")]
        [CycadElement()]
        public eSpiralConcentratorModel Model
        {
            // Serialized as an int, so reordering the enumeration changes how saved files are read
            // back.
            get { return spiralModel; }
            set 
            {
                if (this.spiralModel != value)
                {
                    // The model name is written into the XML output as text by XmlProcessUnit.
                    RaisePropertyChangingEvent("Model");
                    this.spiralModel=value;
                    RaisePropertyChangedEvent("Model");
                }
            }
        }

        /// <summary>
        /// Reaction List of a reactor.
        /// </summary>
        [Browsable(false)] 
        public ReactionExtList ReactionList
        {
            get
            {
                // Both branches return the field itself, null included.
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
                if (this.reactionExtList!= value)
                {
                    // Events are raised only when a different list object is assigned; changes
                    // made inside the current list raise nothing.
                    RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }
        /// <summary>
        /// Gets and sets the processType
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement()]
        public string ProcessType
        {
            get
            {
                // Takes the second dot-separated part of ToString, so ToString must contain at
                // least one dot. For example, "DorvoTec.SpiralConcentrator" gives
                // "SpiralConcentrator".
                string type = this.ToString();
                string[] name = { "", "" };
                name = type.Split('.');
                // Each read overwrites the field, so a value given to the setter lasts only until
                // the next read.
                processType = name[1];
                return processType;
            }
            // Stores the value, but the getter recomputes it from ToString on its next read.
            set { if (this.processType != value) { processType = value; } }
        }
        /// <summary>
        /// Separation factors for each component in feed stream
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Separation factors for each component in feed stream")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(DorvoTec.UISeparationEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Separations
        {
            // Fixed label; the separation factors live in SeparationsList and are edited through
            // the attached editor.
            get { return separations; }
        }

        /// <summary>
        /// Assigning a new list here does not reach the design point or the data point until
        /// OnAddToDiagram shares it with them again.
        /// </summary>
        public System.Collections.ArrayList ComponentsList
        {
            get { return componentsList; }
            // Stored as the given reference; nothing is copied.
            set { componentsList = value; }
        }
        /// <summary>
        /// List To Separate Components
        /// </summary>
        [Browsable(false)]
        public ArrayList SeparationsList
        {
            get
            {
                // Both branches return the field itself, null included.
                if (separationsList != null)
                {
                    return separationsList;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (this.separationsList != value)
                {
                    // Events are raised only when a whole new list object is assigned;
                    // UpdateComponentsList edits the list in place and raises nothing.
                    RaisePropertyChangingEvent("SeparationsList", true);
                    separationsList = value;
                    RaisePropertyChangedEvent("SeparationsList", true);
                }
            }
        }
        /// <summary>
        /// Sets the Tag name
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the equipment number or tag name.")]
        [CycadElement()]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            // A redraw is needed because DrawText draws the tag whenever it is neither empty nor a
            // single space.
            set { if (equipmentTag != value) { equipmentTag = value; this.Invalidate(); } }
        }
        /// <summary>
        /// Gets and sets the parameter list for the symbol
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Edit parameters.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(DorvoTec.UIMineralProcessParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters
        {
            get { return parameters; }
            // Stores the value with no events; the getter returns the same string.
            set { parameters = value; }
        }
        /// <summary>
        /// Set the Moisture percentage in the Concentrate Stream
        /// </summary>
        [Category("Calculation")]
        [Description("Set the moisture in the concentrate stream. Used in all the models except the Default model.")]
        [CycadElement()]
        public ValueAndPercentage ConcentrateMoisture
        {
            get { return concentrateMoisture; }
            set 
            {
                if (this.concentrateMoisture != value)
                {
                    // Listeners see the name "Moisture" for this property rather than
                    // "ConcentrateMoisture".
                    RaisePropertyChangingEvent("Moisture");
                    this.concentrateMoisture = value;
                    RaisePropertyChangedEvent("Moisture");
                }
            }
        }

        /// <summary>
        /// Set the mass pull of feed material to the Concentrate Stream
        /// </summary>
        [Category("Calculation")]
        [Description("Set the mass pull of feed material to the concentrate stream.\nThis is used as an input parameter in the Mass Pull type models.\nIn other models, it is reported.")]
        [CycadElement()]
        public ValueAndPercentage MassPull
        {
            // The percentage is written to the XML and to the design-criteria sheet.
            get { return massPull; }
            set
            {
                if (this.massPull != value)
                {
                    RaisePropertyChangingEvent("MassPull");
                    this.massPull = value;
                    RaisePropertyChangedEvent("MassPull");
                }
            }
        }
        /// <summary>
        /// Sets the description to the symbol
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the description of the equipment.")]
        [CycadElement()]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            // Changing the description triggers a redraw through Invalidate.
            set { if (equipmentDescription != value) { equipmentDescription = value; this.Invalidate(); } }
        }
        /// <summary>
        /// Sets the type of a equipment, example ELECTRIC MOTOR 
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement()]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            // When this is empty, EquipmentList and ProcessDesignCriteria fill it from processType
            // before reporting it.
            set { if (equipmentType != value) { equipmentType = value; this.Invalidate(); } }
        }
    
        /// <summary>
        /// Heat Transfer Duty.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
            set
            {
                // Change events are raised only when a different object is assigned.
                if (this.heatTransferDuty != value)
                {
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Friendly name.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            // Both this name and Description return the same fixed string, whatever the Text or
            // tag is.
            get { return "SpiralConcentrator"; }
        }

        /// <summary>
        /// Description
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get { return "SpiralConcentrator"; }
        }


        /// <summary>
        /// Set whether the unit is to be calculated.
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement()]
        [Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // Change events are raised only when the value actually changes.
                if (this.active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    this.active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }
        /// <summary>
        /// A unique number to identify the unit.
        /// </summary>
        [CycadElement()]
        [Description("ID the the currect unit.")]
        [ReadOnly(true)]
        [Category("Process Unit")]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                // ReadOnly hides editing in the property grid, but code can still set the ID here,
                // with no events raised.
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        #region Operating Conditions
        /// <summary>
        /// VolumeAndUnit
        /// </summary>
        [Category("Calculation")]
        [Description("Total Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public VolumeAndUnit Volume
        {
            get { return volume; }

            set
            {
                // Replacing the volume object raises events; editing fields inside the current
                // object does not.
                if (this.volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    this.volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        /// <summary>
        /// Material of Construction of the vessel
        /// </summary>
        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
            set 
            {
                // Serialized as an int, and shown as its enum name in both spreadsheet reports.
                if (materialsOfConstruction != value)
                {
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    this.materialsOfConstruction=value;
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// Temperature of operating vessel.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Operating Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public TemperatureAndUnit Temperature
        {
            get { return temperature; }

            set
            {
                // The temperature and unit are reported in the XML and in both spreadsheet
                // reports.
                if (this.temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", true);
                    this.temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }
        /// <summary>
        /// Pressure of vessel.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Operating Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public PressureAndUnit Pressure
        {
            get { return pressure; }

            set
            {
                // The pressure and unit are reported in the XML and in both spreadsheet reports.
                if (this.pressure != value)
                {
                    RaisePropertyChangingEvent("Pressure", true);
                    this.pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        #endregion

        #region Energy Balance
        /// <summary>
        /// Energy Balance Mode.
        /// </summary>
        [Category("EnergyBalance")]
        [Description("Heat loss mode")]
        [CycadElement()]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
            set
            {
                // The mode name is written to the XML energy-balance list as text.
                if (this.energyBalance != value)
                {
                    RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        #endregion
        #endregion
        #endregion

        #region UNEdit

        /// <summary>
        /// The drawing control point to show the equipment tag
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            // The tag position in world coordinates, used as the centre of the tag text box in
            // RotateTag.
            get
            {
                return this.pTagControlPointLocation;
            }
            set
            {
                // The setter does not touch pTagControlPointOffset. MoveElementPointCallback sets
                // the offset before it calls this setter; other callers leave the offset as it
                // was.
                Point2D location = value;

                if (this.pTagControlPointLocation != location)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");

                    // Wrapping the change in size/position events lets the base treat a tag move
                    // as a geometry change.
                    RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = location;
                    RaiseSizePositionChangedEvent();

                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds control points for the element.
        /// </summary>
        /// <returns>Control point collection.</returns>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base control points come first and the tag point is appended at the end.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (this.pTagControlPoint == null)
            {
                // An Any position with an empty point means the position comes from
                // GetElementPointLocationCallback rather than from a fixed spot on the rectangle.
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Any, Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(this.pTagControlPoint);
            return controlPoints;
        }

        /// <summary>
        /// Determines if the specified elementPoint supports an element specific callback.
        /// </summary>
        /// <param name="elementPoint">Control point for which the callback is determined.</param>
        /// <returns>True if the element specific callback is supported.</returns>
        public override bool GetElementPointCallbackSupported(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            // Claiming the callback for the tag point is what routes its location and movement to
            // this class's overrides.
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
        /// Determines control point location.
        /// </summary>
        /// <param name="elementPoint">Control point.</param>
        /// <returns>Location of the control point.</returns>
        public override IxdaLio.CycadDOM.Geometry2D.Point2D GetElementPointLocationCallback(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            // The tag point reports the stored tag position; every other point falls back to the
            // base.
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
        /// Determines, whether control point can be moved.
        /// </summary>
        /// <param name="elementPoint">Control point.</param>
        /// <param name="offset">Control point offset</param>
        /// <param name="allowAdjustingOffset">Flag, to determine, whether offset should be honored.</param>
        /// <returns>True if control point can be moved. Otherwise false.</returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point may move, and the offset is always accepted unchanged, whatever
            // allowAdjustingOffset says.
            return true;
        }

        /// <summary>
        /// Moves control point.
        /// </summary>
        /// <param name="elementPoint">Control poin.</param>
        /// <param name="offset">Control point offset.</param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag point is handled here. Moves reported for other points do nothing in
            // this override.
            if (elementPoint == this.pTagControlPoint)
            {
                Point2D newPosition = this.EquipmentTagControlPoint;
                newPosition.Offset(offset);

                // The new offset from the centre is saved before the position, so later resizes
                // keep the tag where it was dropped. For example, a centre at (2, 3) and a drop at
                // (2, 4.5) give an offset of (0, 1.5).
                this.pTagControlPointOffset.X = newPosition.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = newPosition.Y - this.BoundingRectangle.Center.Y;

                // Going through the property setter raises the change and size/position events.
                this.EquipmentTagControlPoint = newPosition;
            }
        }

        /// <summary>
        /// A method to generate Output Nodes for a generic symbol.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public void XmlProcessUnit(System.Xml.XmlNode node, System.Xml.XmlDocument doc)
        {
            // Builds a ParameterList element in the owner document of node. In order it holds the
            // separations, temperature, pressure, volume, model, moisture and mass pull; then an
            // EnergyBalanceList; then an empty FlotationRateList; then the reactions. The whole
            // list is attached to node at the end.
            System.Xml.XmlElement parameters = node.OwnerDocument.CreateElement("ParameterList");
            System.Xml.XmlElement flotationRates = node.OwnerDocument.CreateElement("FlotationRateList");
            CycadXml xml = new CycadXml();
            // A fresh Separation is used only to call its writer, which receives the element's own
            // list.
            Separation separation = new Separation();

            separation.XmlWriteSeparations(separationsList, parameters);
            xml.AppendXmlParameterNode(parameters, "Temperature", temperature.Temperature, temperature.Unit);
            xml.AppendXmlParameterNode(parameters, "Pressure", pressure.Pressure, pressure.Unit);
            // Volume goes through the utility writer, which also receives the liquid volume.
            xml.AppendXmlParameterUtilNode(parameters, "Volume", Volume.Volume, Volume.Unit,Volume.VolumeLiquid);
            xml.AppendXmlParameterNode(parameters, "Spiral Model", spiralModel.ToString(), "");
            xml.AppendXmlParameterNode(parameters, "Concentrate Moisture", concentrateMoisture.Percentage, "");
            xml.AppendXmlParameterNode(parameters, "Mass Pull", massPull.Percentage, "");
            
            // Created in the same document so it can be appended under ParameterList.
            XmlElement ebal = parameters.OwnerDocument.CreateElement("EnergyBalanceList");
            // Output the Energy Balance 
            xml.AppendXmlParameterNode(ebal, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(ebal, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // A fresh EnergyLoss is used only as the writer for this element's heatloss settings.
            EnergyLoss energyloss = new EnergyLoss();
            energyloss.XmlHeatLoss(heatloss, ebal);
            parameters.AppendChild(ebal);
            // Appended with no children, so the output always carries an empty FlotationRateList.
            parameters.AppendChild(flotationRates);
            reactionExtList.XmlWriteReactions(parameters);
            // Nothing appears in the XML until this append, because the parameter list is built
            // detached first.
            node.AppendChild(parameters);

        }

        /// <summary>
        /// Writes one row into the sheet, starting one column right of col and moving one column
        /// per field. For col = 0 the columns are 1 type, 2 volume, 3 temperature, 4 pressure, 5
        /// inflow volume, 6 design volume, 7 materials, 8 mass in, 9 mass out, 10 mass out minus
        /// mass in, and 11 heat duty. It returns the row it was given.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int cl = col;
            int rw = row;
            cl++;
            // Only the stored processType field is copied here, without calling ProcessType, so
            // the result is empty unless that getter has been read before.
            if (equipmentType == "")
            {
                equipmentType = this.processType;
            }
            shv.Cells[rw, cl].Text = this.equipmentType;
            cl++;
            // Value and unit are joined with ", " into a single text cell.
            shv.Cells[rw, cl].Text = this.Volume.Volume + ", " + this.Volume.Unit;
            cl++;
            shv.Cells[rw, cl].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
            cl++;
            shv.Cells[rw, cl].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
            cl++;
            shv.Cells[rw, cl].Text = VolumeToUnit();
            cl++;
            shv.Cells[rw, cl].Text = VolumeDesignToUnit();
            cl++;
            shv.Cells[rw, cl].Text = materialsOfConstruction.ToString();
            double MassIn = 0.0d;
            double MassOut = 0.0d;
            // One number format with four decimals, shared by the three mass cells.
            NumberCellType numberCell = new NumberCellType();
            numberCell.DecimalPlaces = 4;
            cl++;
            MassIn = this.MassToUnit();
            // The input mass is summed a second time here for the cell, while MassIn keeps the
            // first result for the difference below.
            shv.Cells[rw, cl].Value = this.MassToUnit();
            shv.Cells[rw, cl].CellType = numberCell;
            cl++;
            MassOut = this.MassFromUnit();
            shv.Cells[rw, cl].Value = MassOut;
            shv.Cells[rw, cl].CellType = numberCell;
            cl++;
            // Mass out minus mass in; for example, 10 in and 9.5 out shows -0.5000.
            shv.Cells[rw, cl].Value = MassOut - MassIn;
            shv.Cells[rw, cl].CellType = numberCell;
            cl++;
            shv.Cells[rw, cl].Text = this.heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            return rw;
        }

        /// <summary>
        /// Delegates the sum of mass over this unit's input streams to the flow helper.
        /// </summary>
        private double MassToUnit()
        {
            // Sum the mass of all Input streams
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();

            return me.MassToUnit((Custom2DElement)this);
        }


        /// <summary>
        /// Delegates the sum of mass over this unit's output streams to the flow helper.
        /// </summary>
        private double MassFromUnit()
        {
            // Sum the mass of all Output streams
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();

            return me.MassFromUnit(this);
        }

        /// <summary>
        /// Builds the format "{0:f2}", so a total of 12.3456 prints as "12.35" followed by ", " and
        /// the unit the helper reports.
        /// </summary>
        private string VolumeToUnit()
        {
            // Sum the volume of all Input streams
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            int dp = 2;  //Decimal places for string display
            string fieldLengthSpec = "{0:f" + dp.ToString() + "}";
            double totalVolume = 0.00d;
            string volUnit = "";

            totalVolume = me.VolumeToUnit(this);
            volUnit = me.ProcessStreamVolumeUnits();
            return (string.Format(fieldLengthSpec, totalVolume) + ", " + volUnit);
        }

        /// <summary>
        /// The same format as VolumeToUnit, applied to the helper's design volume for the input
        /// streams.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            // Sum the design volume of all Input streams
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            int dp = 2;  //Decimal places for string display
            string fieldLengthSpec = "{0:f" + dp.ToString() + "}";
            double totalVolume = 0.00d;
            string volUnit = "";

            totalVolume = me.VolumeDesignToUnit(this);
            volUnit = me.ProcessStreamVolumeUnits();
            return (string.Format(fieldLengthSpec, totalVolume) + ", " + volUnit);
        }
        /// <summary>
        /// Writes a labelled block starting two rows below row, with labels in column 1, values in
        /// column 3 and units in column 4. For row = 10: "Equipment" goes in 12, then type in 13,
        /// number of units in 14, volume in 15 and materials in 16, followed by "Operating
        /// Conditions" in 18. It returns the row after the "Mass Balance" heading.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int rw = 0;
            rw = row;
            rw++;
            rw++;
            // Section headings are underlined 8-point Segoe UI.
            pdc.Cells[rw, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rw, 1].Text = "Equipment";
            rw++;
            pdc.Cells[rw, 1].Text = "Type";
            // Copied from the processType field as it was last computed by the ProcessType getter,
            // which is empty if that getter has never been read.
            if (equipmentType == "")
            {
                equipmentType = this.processType;
            }
            pdc.Cells[rw, 3].Text = equipmentType;
            rw++;
            pdc.Cells[rw, 1].Text = "Number of units";
            pdc.Cells[rw, 3].Text = numberOf.ToString();
            rw++;
            pdc.Cells[rw, 1].Text = "Volume";
            pdc.Cells[rw, 3].Text = this.Volume.Volume;
            pdc.Cells[rw, 4].Text = this.Volume.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Materials Of Construction";
            pdc.Cells[rw, 3].Text = materialsOfConstruction.ToString();

            rw++;
            rw++;
            pdc.Cells[rw, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rw, 1].Text = "Operating Conditions";
            rw++;
            pdc.Cells[rw, 1].Text = "Temperature";
            pdc.Cells[rw, 3].Text = Temperature.Temperature;
            pdc.Cells[rw, 4].Text = Temperature.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Pressure";
            pdc.Cells[rw, 3].Text = Pressure.Pressure;
            pdc.Cells[rw, 4].Text = Pressure.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Concentrate Moisture";
            pdc.Cells[rw, 3].Text = concentrateMoisture.Percentage;
            pdc.Cells[rw, 4].Text = concentrateMoisture.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Mass Pull";
            pdc.Cells[rw, 3].Text = massPull.Percentage;
            pdc.Cells[rw, 4].Text = massPull.Unit;
            // The reactions and separations writers add their own rows and return the last row
            // used, so the rows after them follow on.
            rw = reactionExtList.WriteReactionsPDC(rw, pdc, reactionExtList.ReactionList);
            Separation separation = new Separation();
            rw = separation.WriteSeparationPDC(rw, pdc, separationsList);

            rw++;
            rw++;
            pdc.Cells[rw, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rw, 1].Text = "Mass Balance";
            rw++;

            // Resets alignment in the value and unit columns for every row from the starting row
            // down to the last row written.
            for (int i = row; i <= rw; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.General;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.General;
            }
            return rw;
        }



        /// <summary>
        /// Render a representation of the element symbol.
        /// </summary>
        /// <param name="engine"></param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Block mode fills and outlines the rectangle and then draws Text centred in it.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive (engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive (engine, BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;
                // A zero angle, so the rotation about the text centre leaves the text where it is.
                Angle rotationAngle=new Angle(0,AngleUnitType.DEGREE);
                // The graphics state is saved here and restored after the text, so the transform
                // does not leak into later drawing.
                IRenderGraphicsState state = graphics.SaveState();
                TransformOperationQueue transQueue = new TransformOperationQueue();
                Point2D rotationCenter= new Point2D(); 

                ParagraphText newText = new ParagraphText (this.Text, Rectangle2D.Empty);
                if (newText != null)
                {
                    Size2D stringSize = Rendering.MeasureString(engine, newText.Text);
                    // These bounds are replaced further down by a box the size of the whole
                    // rectangle.
                    Rectangle2D bounds = new Rectangle2D(BoundingRectangle.Center.X - stringSize.Width / 2, BoundingRectangle.Center.Y - stringSize.Height / 2, stringSize.Width, stringSize.Height);

                    newText.BoundingRectangle = BoundingRectangle; 

                    rotationCenter = newText.BoundingRectangle.Center;

                    transQueue.Enqueue(new TransformRotate(rotationAngle, rotationCenter));
                    graphics.Transform = transQueue.GetCompositeMatrix(graphics.UnitType);

                    Point2D cn= new Point2D();
                    cn.X= newText.BoundingRectangle.Center.X;
                    cn.Y= newText.BoundingRectangle.Center.Y;
                    // The text centre is passed through the element transform first, so the text
                    // box follows the element's own transform.
                    cn=GetTransformedPoint( cn);
                    bounds = new Rectangle2D(cn.X - BoundingRectangle.Width / 2, cn.Y - BoundingRectangle.Height / 2, BoundingRectangle.Width, BoundingRectangle.Height);

                    newText.BoundingRectangle = bounds;

                    // The text is converted from world to page coordinates before it is filled.
                    CoordinateConverter.WorldToPage(this, newText).RenderFill(graphics);
                }
                graphics.RestoreState(state);
            }
            else
            {
                #region Spiral
                Point2D origin;
                Point2D basepoint;
                MeasurementUnit spacer;
                Polyspline spiral;
                Line[] lines;
                Point2D pt1, pt2, pt3;

                origin = new Point2D();
                // Origin is the top-left corner and basepoint the top-right corner; the vanes run
                // between the left and right edges.
                origin.Y = BoundingRectangle.Top;
                origin.X = BoundingRectangle.Left;

                basepoint = new Point2D();
                basepoint.Y = BoundingRectangle.Top;
                basepoint.X = BoundingRectangle.Right;

                // The rectangle is filled and outlined first, so the vanes are drawn over it.
                Rendering.FillRectangle(engine, BoundingRectangle);
                Rendering.DrawRectangle(engine, BoundingRectangle);

                spacer = new MeasurementUnit();
                // Work out the distance between consecutive vanes - 6 sets.
                spacer = -(BoundingRectangle.Top - BoundingRectangle.Bottom) / 7;

                spiral = new Polyspline();
                lines = new Line[7];
                pt1 = new Point2D();
                pt2 = new Point2D();
                pt3 = new Point2D();
                int i;
                // i takes the values 0, 2 and 4. Each pass adds two lines: left edge at i spacings
                // down to right edge at i+1, then back to the left edge at i+2. That makes six
                // lines ending at 6 spacings.
                for (i = 0; i < 6; i = i + 2)
                {
                    pt1.X = origin.X;
                    pt1.Y = origin.Y + (i* spacer);

                    pt2.X = basepoint.X;
                    pt2.Y = basepoint.Y + (i+1)* spacer;

                    pt3.X = origin.X;
                    pt3.Y = basepoint.Y + (i+2)*spacer;

                    lines[i] = new Line(pt1, pt2);
                    lines[i + 1] = new Line(pt2, pt3);

                    spiral.AddToTail( lines[i]);
                    spiral.AddToTail( lines[i + 1]);
                }
                // Draw the last line seperately because it does not change direction 
                pt1.X = origin.X;
                // After the loop i is 6, so this line runs from the left edge at 6 spacings to the
                // right edge at 7 spacings, which is the bottom.
                pt1.Y = origin.Y + i * spacer;

                pt2.X = basepoint.X;
                pt2.Y = basepoint.Y + (i + 1) * spacer;

                lines[6] = new Line(pt1, pt2);
                spiral.AddToTail(lines[6]);

                // The seven lines are drawn as one polyspline, so the zig-zag joins up with no
                // gaps.
                Rendering.DrawGeometryPrimitive(engine, spiral);
                #endregion
            }
        }
        ///<summary>
        /// Renders the text (Equipment Tag Names) to the provided 'RenderEngine'
        /// </summary>
        protected override void DrawText(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            // A tag that is empty or a single space is not drawn, and no box is outlined.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }

        private void RotateTag(IRenderEngine engine)
        {
            // A temporary style with near alignment, a thin outline and a copy of the element's
            // font. Both using blocks dispose of the style and the font once drawing ends.
            using (Style tempstyle = new Style())
            {

                tempstyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Near;
                tempstyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                tempstyle.OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;

                using (Font newFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    tempstyle.TextProperties.Font = newFont;
                    engine.Graphics.SetStyle(tempstyle);

                    IRenderGraphics graphics = engine.Graphics;

                    // A zero angle, so the tag is drawn level about its own centre.
                    Angle rotationAngle = new Angle(0, AngleUnitType.DEGREE);
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue transQueue = new TransformOperationQueue();
                    Point2D rotationCenter = new Point2D();

                    ParagraphText newText = new ParagraphText("", Rectangle2D.Empty);
                    newText.Text = equipmentTag;
                    Size2D stringSize = Rendering.MeasureString(engine, equipmentTag);
                    // The box is the measured text size centred on the tag position; for example,
                    // text 1 by 0.2 at (3, 5) spans 2.5 to 3.5 across and 4.9 to 5.1 down.
                    newText.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - stringSize.Width / 2, EquipmentTagControlPoint.Y - stringSize.Height / 2, stringSize.Width, stringSize.Height);

                    if (newText != null)
                    {
                        // The rotation centre is converted to page coordinates to match the
                        // page-space transform set below.
                        rotationCenter = CoordinateConverter.WorldToPage(this, newText.BoundingRectangle.Center);
                    }

                    transQueue.Enqueue(new TransformRotate(rotationAngle, rotationCenter));
                    graphics.Transform = transQueue.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.POINT));
                    // The text is filled, then its box is outlined with a 0.5-point line.
                    CoordinateConverter.WorldToPage(this, newText).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, newText.BoundingRectangle).RenderOutline(graphics);

                    graphics.RestoreState(state);
                }
            }
        }


        /// <summary>
        /// Determines, whether two connection points are compatible.
        /// </summary>
        /// <param name="plugPoint">Originating point.</param>
        /// <param name="connectionPoint">Destination point.</param>
        /// <returns>True if compatible. Otherwise false.</returns>
        public override bool CanGlue(IxdaLio.CycadDOM.ElementPoint plugPoint, IxdaLio.CycadDOM.ElementPoint connectionPoint)
        {
            // CanGlue is overridden to prevent the connection of OutputStream to Data Points
            if (plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
            {
                // Matching is by exact Description text, so renaming either description changes
                // which pairs are refused.
                return false;
            }

            // Ensures that only Output streams can connect to Data Points 
            if (plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
            {   
                // Any routing connector aimed at a point other than "Data Point - Output" is
                // refused; routing connectors aimed at that point go on to the base check.
                return false;
            }

            // Call base class implementation
            return base.CanGlue(plugPoint, connectionPoint);
        }

        /// <summary>
        /// Determines if text edit should be permitted for this element.
        /// </summary>
        /// <returns>True if text edit is permitted, otherwise false.</returns>
        public override bool CanEditText() 
        {
            // In-place text editing is refused; Text is changed through the property instead.
            return false;
        }

        /// <summary>
        /// Handles the document add element event.
        /// </summary>
        /// <param name="document">Document.</param>
        protected override void OnAddToDiagram(Document document)
        {
            // The base handling runs first, before this element's own setup.
            base.OnAddToDiagram(document);

            // Both points receive the same list object, so components added to componentsList are
            // seen through them as well.
            designpt.ComponentsList = componentsList;
            datapt.ComponentsList = componentsList;
            
            // The defaults are added only to an empty collection, so a second call does not add
            // them twice.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(designpt);
            }

            Point2D tempLocation = this.BoundingRectangle.Center;
            // A tag not yet placed goes below the centre by three quarters of the symbol height;
            // for a 2 inch high symbol, 2 / 2 * 1.5 = 1.5 inches below centre. A placed tag keeps
            // its offset.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            // The tag is placed at centre plus offset, so a tag that was moved keeps its position
            // relative to the symbol.
            tempLocation.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = tempLocation;
            // Runs after the tag position is set, once the bounding rectangle is known.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Handles the element size position change.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handling runs before the size check and the tag update.
            base.OnSizePositionChanged(e);

            // A size measured in pixels is replaced with the 0.75 by 2 inch default.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit (0.75, MeasurementUnitType.INCH), new MeasurementUnit(2, MeasurementUnitType.INCH));
            }

            // The tag follows the element. For example, a centre at (3, 4) and an offset of (0,
            // 1.5) put the tag at (3, 5.5).
            Point2D boundingRectCenter = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);

            boundingRectCenter.X += this.pTagControlPointOffset.X;
            boundingRectCenter.Y += this.pTagControlPointOffset.Y;

            this.pTagControlPointLocation = boundingRectCenter;  
        }

        /// <summary>
        /// Computes a local point one third down the height and five sixths across the width,
        /// measured from zero inches. A 0.75 by 2 inch rectangle gives (0.625, 0.667).
        /// </summary>
        private void PositionConnectionPoints()
        {
            MeasurementUnit height = new MeasurementUnit();
            height = BoundingRectangle.Height;

            MeasurementUnit width = new MeasurementUnit();
            width = BoundingRectangle.Width;

            Point2D location = new Point2D();
            location.X = new MeasurementUnit(0.0, MeasurementUnitType.INCH);
            location.Y = new MeasurementUnit(0.0, MeasurementUnitType.INCH);

            location.Y = location.Y + height / 3.0;
            location.X = location.X + width / 3.0 * 2.5;

        }

        /// <summary>
        /// A method to update the components list when ever a connection is made to and from an Adjacent unit
        /// </summary>
        public System.Collections.ArrayList UpdateComponentsList()
        {
            // Rebuilds separationsList so it follows componentsList. The first pass keeps existing
            // separations that match a component on formula name and state, in component order.
            // The second pass inserts a new Separation with factor "0.0" for each component still
            // missing. Separations with no matching component are dropped.
            bool found = false;
            int index = -1;
            // index of existing stream and insertion.
            int ii = 0;
            int k = 0;

            // A copy of the old separations, because the list itself is cleared and refilled.
            System.Collections.ArrayList tempStream = new System.Collections.ArrayList();

            for (ii = 0; ii < this.separationsList.Count; ii++)
            {
                tempStream.Add(this.separationsList[ii]);
            }
            this.separationsList.Clear();

            // Loop through all components
            for (ii = 0; ii < this.componentsList.Count; ii++)
            {
                found = false;
                index = 0;

                // Loop through initial stream to see if it is present
                k = 0;

                // Stops at the first match, so k points at the matching old separation when found
                // is true.
                for (k = 0; k < tempStream.Count; k++)
                {
                    if ((string)(((Separation)(tempStream[k])).ChemicalFormulaName) == ((ProcessComponent)this.componentsList[ii]).ChemicalFormulaName &&
                        (string)(((Separation)(tempStream[k])).State) == ((ProcessComponent)this.componentsList[ii]).State)
                    {
                        found = true;
                        break;
                    }
                    else
                    {
                        found = false;
                    }
                }

                // if found simply add it to the new list
                if (found)
                {
                    // The same Separation object is kept, so its factor survives. A component
                    // listed twice adds that same object twice.
                    this.separationsList.Add(tempStream[k]);
                }
            }

            //Loop through the components list and see if any component name has not been addedd
            // yet to the separations list
            for (ii = 0; ii < this.componentsList.Count; ii++)
            {
                found = false;
                index = 0;
                // Loop through the separations list to see if it is present
                k = 0;

                // Each separation now in the list is checked; an empty list skips the loop,
                // leaving index at 0.
                for (k = 0; k < this.separationsList.Count; k++)
                {
                    if ((string)(((Separation)(this.separationsList[k])).ChemicalFormulaName) == ((ProcessComponent)this.componentsList[ii]).ChemicalFormulaName &&
                        (string)(((Separation)(this.separationsList[k])).State) == ((ProcessComponent)this.componentsList[ii]).State)
                    {
                        found = true;
                        break;
                    }
                    else
                    {
                        found = false;
                        // index takes the component's own position, so the new entry lands where
                        // the component sits. For components A, B, C with only B kept, A goes in
                        // at 0, B is found, and C goes in at 2, giving A, B, C.
                        index = ii;
                    }
                }
                // if not found insert a new component into the separations list
                if (!found)
                {
                    // A new entry takes the component's name, state and component value, with
                    // factor "0.0" and an empty last argument.
                    this.separationsList.Insert(index, new Separation(((ProcessComponent)this.componentsList[ii]).ChemicalFormulaName, ((ProcessComponent)this.componentsList[ii]).State, ((ProcessComponent)this.componentsList[ii]).Component, "0.0", ""));
                }
            }
            // The list returned is the same object now held in the field.
            return this.separationsList;
        }

        /// <summary>
        /// Connects event handlers to the connection points.
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            // Only the base hooks are connected; this class adds none of its own.
            base.HookConnectionPointsEvents();
        }

        /// <summary>
        /// Connection point handler.
        /// </summary>
        /// <param name="connectionPoint">Connection point.</param>
        /// <param name="plugPoint">Plug point.</param>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            // Only the base handling runs when a plug point connects.
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
        }

        /// <summary>
        /// Connection point handler.
        /// </summary>
        /// <param name="connectionPoint">Connection point.</param>
        /// <param name="plugPoint">Plug point.</param>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            // Only the base handling runs when a plug point disconnects.
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }
        #region Clone
        /// <summary>Copies all Element specific members from <c>shallowCopy</c> to the current object
        /// and sets deep-copied members of the current object to the value of corresponding members of
        /// the <c>shallowCopy</c> object. Object specific members are properly reset.</summary>
        /// <param name="shallowCopy">A shallow copy of the object that is being copied.</param>
        /// <param name="resetNontransferableData"><b>true</b> if all non transferable data should be reset during the clone operation;
        /// otherwise <b>false</b>.</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copies its own state first. Only a SpiralConcentrator target receives the
            // fields below.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            if (!(shallowCopy is SpiralConcentrator))
            {
                return;
            }

            SpiralConcentrator clone = shallowCopy as SpiralConcentrator;

            // The reaction list, the value objects and the separations are cloned, so editing the
            // copy does not change this element.
            clone.reactionExtList = (ReactionExtList)this.reactionExtList.Clone();

            // Separations are cloned through the first entry, which requires every entry to be a
            // Separation. An empty list gives the clone a new empty list rather than a shared one.
            if (this.SeparationsList.Count>0)
            {
                clone.SeparationsList = ((Separation)this.SeparationsList[0]).CloneSeparations(this.SeparationsList);
            }
            else
            {
                clone.SeparationsList = new ArrayList();
            
            }
            // Assignments through properties raise change events on the clone, while massPull and
            // the tag fields are set directly and raise none.
            clone.Volume = (VolumeAndUnit)this.volume.Clone();
            clone.Temperature = (TemperatureAndUnit)this.temperature.Clone();
            clone.Pressure = (PressureAndUnit)this.pressure.Clone();
            clone.EnergyBalance = this.energyBalance;
            clone.HeatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            clone.EquipmentTag = this.equipmentTag;
            clone.EquipmentDescription = this.equipmentDescription;
            // The tag position and offset are copied, so the clone's tag sits in the same place
            // relative to its centre.
            clone.pTagControlPointLocation = this.pTagControlPointLocation;
            clone.pTagControlPointOffset = this.pTagControlPointOffset;
            clone.HeatLoss = (EnergyLoss)this.heatloss.Clone();
            clone.NumberOf = this.numberOf;
            clone.ConcentrateMoisture =(ValueAndPercentage)this.concentrateMoisture.Clone();
            clone.massPull = (ValueAndPercentage)this.massPull.Clone();
            clone.Model = this.spiralModel;
            clone.DrawAsBlock = this.drawAsBlock;
            clone.EquipmentType = this.equipmentType;
            // Fields not assigned here, such as active, processUnitID and designMode, keep
            // whatever the shallow copy already carries.
            clone.MaterialsOfConstruction = this.materialsOfConstruction;
        
            clone.pTagControlPointLocation = this.pTagControlPointLocation;
            clone.pTagControlPointOffset = this.pTagControlPointOffset;
        }

        #endregion
        #endregion
    }

}
