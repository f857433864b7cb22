using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using Geometry2D = IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Collections;
using System.Xml;
using IxdaLio.CycadDOM.Design;
using System.Drawing.Design;
using System.Diagnostics;

namespace DorvoTec
{
    /// <summary>
    /// The two tag fields, pTagControlPointLocation and pTagControlPointOffset, must stay
    /// consistent. Each method that changes one recomputes the other from BoundingRectangle.Center,
    /// so code that moves the tag directly must update both.
    /// </summary>
    [CustomElementType("PumpSlurry", "Jordan Example", "Old Library"), TypeConverter(typeof(CycadElementTypeConverter))]
    public class PumpSlurry : Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults
    {

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public PumpSlurry()
        {
            // Default outline weight for the symbol is 0.75 pt.
            MeasurementUnit MyWeight = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            // Set the Outline properties
            Style.OutlineProperties.Weight = new LineWeight(MyWeight);

            // create the design point collection
            this.designPoints = new ConnectionPointCollection(this);
            // The default point is added only when the collection is empty, so each collection
            // starts with exactly one point.
            if (this.DesignPoints.Count == 0)
            {
                // designpt already holds the point built by its field initialiser, so the
                // collection's item is the same DesignPoint object that the DesignPoint property
                // returns. OnAddToDiagram later adds this same object to ConnectionPoints as well.
                this.designPoints.Add(designpt);
            }


            // create the controller point collection
            this.controllerPoints = new ConnectionPointCollection(this);
            // Same pattern as the design points: the controllerPoint created by its field
            // initialiser, an In point at the top centre, becomes the collection's item.
            if (this.ControllerPoints.Count == 0)
            {
                this.controllerPoints.Add(controllerPoint);
            }

            // create the data point collection
            this.datapt = new DataPoint(ConnectionPointType.Out, ElementPointPositionType.CenterLeft);
            // datapt is created just above because its field has no initialiser, unlike designpt
            // and controllerPoint.
            this.dataPoints = new ConnectionPointCollection(this);
            if (this.Datapoints.Count == 0)
            {
                // The data point is an Out point at the centre left of the symbol, the same
                // position the Inlet port uses.
                this.dataPoints.Add(datapt);
            }

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive">The archive to read from.</param>
        /// <seealso cref="DeserializeObjectInfo">DeserializeObjectInfo</seealso>
        [Description("Constructor.")]
        protected PumpSlurry(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }
#endregion Constructor

        #region Serialization

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The archive to write to.</param>
        /// <seealso cref="DeserializeObjectInfo">DeserializeObjectInfo</seealso>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Serialize the base object's info part
            base.SerializeObjectInfo(archive);

            // Write the version number for compatability
            archive.WriteVersion(2, 0, 0, 6);

            // Serialize the properties
            archive.WriteObject(temperature);
            // From here on, each write must be matched by a read at the same position in
            // DeserializeObjectInfo. Inserting or moving a write without a matching version-gated
            // read shifts every later field for files in the new layout.
            archive.WriteObject(pressure);
            // Enums are stored as Int32 and cast back on read, so reordering or renumbering enum
            // members changes the meaning of values in existing files.
            archive.Write((Int32)energyBalance);
            archive.Write((Int32)designMode);
            // ProcessUnitID and EquipmentTag are written through their getters, which return the
            // fields unchanged. The other strings are written from their fields directly.
            archive.Write(ProcessUnitID);
            archive.Write(EquipmentTag);
            archive.Write(equipmentDescription);
            // The processType field is written, not the ProcessType getter, so the stored text is
            // whatever the field last held, which may still be its initial empty string.
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.Write((Int32)materialsOfConstruction);
            // Only this single design point is written. DesignPoints has no block in the current
            // layout, and the reader's count-prefixed design-point block is read only from files
            // older than 1.0.0.3.
            archive.WriteObject(designpt);
            // A count is always written, 0 when there is no collection, because the reader reads a
            // count unconditionally at this position.
            if (this.dataPoints == null)
            {
                // A null collection is written as a count of 0. On reading, a zero count neither
                // adds items nor creates the collection.
                archive.Write((Int32)0);
            }
            else
            {
                // Write the number of data points
                archive.Write((Int32)this.Datapoints.Count);

                // Write each data point
                for (Int32 i = 0; i < this.Datapoints.Count; i++)
                {
                    // Each item is cast to DataPoint, so every item in DataPoints must be a
                    // DataPoint or the cast throws InvalidCastException during saving.
                    archive.WriteObject((DataPoint)this.dataPoints[i]);
                }
            }
            // The standalone data point is written after the collection items. The reader assigns
            // it to datapt after the loop, so that field ends with this value rather than with the
            // last collection item.
            archive.WriteObject(datapt);
            if (this.controllerPoints == null)
            {
                archive.Write((Int32)0);
            }
            else
            {
                // Write the number of controller points
                archive.Write((Int32)this.ControllerPoints.Count);

                // Write each controller point
                for (Int32 i = 0; i < this.ControllerPoints.Count; i++)
                {
                    // Same cast rule as for data points: every item in ControllerPoints must be a
                    // ControllerPoint.
                    archive.WriteObject((ControllerPoint)this.controllerPoints[i]);
                }
            }
            // As with datapt, the standalone controller point follows its collection and is
            // restored last on reading.
            archive.WriteObject(controllerPoint);
            // Only the absolute tag location is stored. The reader rebuilds the offset from it and
            // the element's centre.
            DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
            // The four tail fields are written unconditionally. Each has a reader check at one
            // version step above the previous one, so adding a new field means writing it last and
            // reading it under a higher version check.
            archive.Write(numberOf);
            archive.Write(equipmentType);
            archive.Write(active);
            archive.WriteObject(reactionExtList);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The archive to read from.</param>
        /// <seealso cref="SerializeObjectInfo">SerializeObjectInfo</seealso>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Deserialize the base object's info part
            base.DeserializeObjectInfo(archive);

            // Read the version to use for serialization
            Int32 mFileVersion = archive.ReadVersion(2, 0, 0, 6);
            if (mFileVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                motorPower = archive.ReadObject() as PowerAndUnit;
            }

            // Temperature and pressure are present in every version. The as-casts leave a field
            // null if the stored object is of a different type.
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            if (mFileVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // The gearbox efficiency sits between pressure and the energy balance only in
                // files older than 1.0.0.3.
                gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            }
            // The cast accepts any Int32, including values that are not defined members of
            // eEnergyBalance.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            // The ID is assigned to the field directly, bypassing the property setter.
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            if (mFileVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            }
            // The materials value is the last enum read. The point blocks follow it.
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            int count = 0;
            // Legacy design-point block: a count followed by that many points. It is appended to
            // any points the collection already holds.
            if (mFileVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                count = archive.ReadInt32();
                // The collection is created only when there is something to add, so a zero count
                // leaves a null collection null.
                if (designPoints == null & count > 0)
                {
                    // The archive constructor creates none of the three collections, so for an
                    // element read from a file a collection exists only if the file gave it a
                    // count above zero.
                    designPoints = new ConnectionPointCollection(this);
                }
                if (designPoints != null)
                {
                    {
                        for (Int32 i = 0; i < count; i++)
                        {
                            designpt = archive.ReadObject() as DesignPoint;
                            if (designPoints != null)
                            {
                                designPoints.Add(designpt);
                            }
                        }
                    }
                }
            }
            // For every version, the single design point follows the legacy block.
            designpt = archive.ReadObject() as DesignPoint;
            count = 0;
            // This count, like the controller count below, is read for every version and matches
            // the writer's count-then-items block.
            count = archive.ReadInt32();
            // Same count-then-items layout as the writer. A zero count adds nothing and does not
            // create the collection.
            if (dataPoints == null & count > 0)
            {
                // With a zero count on the archive-constructor path, DataPoints stays null. Code
                // reading Datapoints.Count on such an element meets a null collection.
                dataPoints = new ConnectionPointCollection(this);
            }
            if (dataPoints != null)
            {
                {
                    for (Int32 i = 0; i < count; i++)
                    {
                        // datapt follows each item as it is read, and the standalone read after
                        // the loop then replaces it.
                        datapt = archive.ReadObject() as DataPoint;
                        if (dataPoints != null)
                        {
                            dataPoints.Add(datapt);
                        }
                    }
                }
            }
            // The standalone data point always follows the collection and overwrites whatever the
            // loop last assigned.
            datapt = archive.ReadObject() as DataPoint;
            count = 0;
            count = archive.ReadInt32();
            // Same count-then-items reading as for data points. The collection is created only for
            // a count above zero.
            if (controllerPoints == null & count > 0)
            {
                controllerPoints = new ConnectionPointCollection(this);
            }
            if (controllerPoints != null)
            {
                {
                    for (Int32 i = 0; i < count; i++)
                    {
                        controllerPoint = archive.ReadObject() as ControllerPoint;
                        if (controllerPoints != null)
                        {
                            controllerPoints.Add(controllerPoint);
                        }
                    }
                }
            }
            // The standalone controller point follows its collection, mirroring the writer.
            controllerPoint = archive.ReadObject() as ControllerPoint;
            // The location is read before the offset is derived. BoundingRectangle must already
            // reflect the base part read earlier for the derived offset to be right.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Geometry2D.Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            if (mFileVersion == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            if (mFileVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatloss = archive.ReadObject() as EnergyLoss;
            }
            if (mFileVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                shaftWork = archive.ReadObject() as Shaftwork;
            }
            // Each tail field is present only in files newer than the shown version. For older
            // files the field keeps its initialiser value, for example numberOf = 1 and active =
            // true.
            if (mFileVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                numberOf = archive.ReadInt32();
            }
            if (mFileVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                equipmentType = archive.ReadString();
            }
            if (mFileVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                active = archive.ReadBoolean();
            }
            if (mFileVersion > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
        }
#endregion Serialization

        #region Cloneing

        /// <summary>
        /// Temperature, pressure, heat duty, heat loss and Style are cloned so that the copy can
        /// change them without touching this element. Strings and enums are assigned as they are.
        /// Some values go through property setters, which raise change events and, for
        /// EquipmentType, invalidate the copy; others are written straight to fields. Members not
        /// assigned here keep what the base step left in the copy.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base step runs first, so base-class state is in place before the pump-specific
            // values are laid over it.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // The base class may hand over a copy of another type, and then there is nothing of
            // this class's own to copy.
            if (!(shallowCopy is PumpSlurry))
            {
                return;
            }

            (shallowCopy as PumpSlurry).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as PumpSlurry).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as PumpSlurry).EnergyBalance = energyBalance;
            (shallowCopy as PumpSlurry).DesignMode = designMode;
            (shallowCopy as PumpSlurry).equipmentTag = equipmentTag;
            (shallowCopy as PumpSlurry).equipmentDescription = equipmentDescription;
            (shallowCopy as PumpSlurry).ProcessType = processType;
            (shallowCopy as PumpSlurry).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as PumpSlurry).heatTransferDeltaT = heatTransferDeltaT;
            (shallowCopy as PumpSlurry).Style = (Style)this.Style.Clone();
            (shallowCopy as PumpSlurry).EquipmentType = equipmentType;
            (shallowCopy as PumpSlurry).HeatLoss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as PumpSlurry).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as PumpSlurry).pTagControlPointOffset = pTagControlPointOffset;
        }
#endregion Cloning

        #region Properties
        // -----------------------
        // *** Element Properties
        // -----------------------
        [Browsable(false)]
        public override String FriendlyTypeName
        {
            // The same fixed text is returned for every instance, whatever its state.
            get { return "Slurry Pump"; }
        }
        [Browsable(false)]
        public override String Description
        {
            get { return "Slurry Pump"; }
        }

        /// <summary>
        /// Hides the base Text only to attach attributes. The setter raises events and invalidates
        /// only when the value differs, so assigning the same text does nothing.
        /// </summary>
        [CycadElement, Description("Text description that is drawn when the unit is drawn as a block."),
        IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true),
        MergableProperty(false), Category("Appearance")]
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
                    // Changing is raised before the base value changes and Changed after it, with
                    // Invalidate between them. The other appearance setters in the class follow
                    // this same order.
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        bool drawAsBlock = false;
        [CycadElement, Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"), Category("Appearance")]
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
                    // DrawAsBlock uses the one-argument event overload, unlike Text and Visible.
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        [CycadElement, Description("Visibility"),
        IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true),
        MergableProperty(false), Category("Appearance")]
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

        [CycadElement, MergableProperty(false), Category("Appearance"), Description("Style")]
        public new IxdaLio.CycadDOM.Style Style
        {
            get
            {
                return base.Style;
            }

            set
            {
                // The comparison uses the getter, which returns base.Style, so it compares against
                // the value currently held by the base class.
                if (this.Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// There is no setter. Layers are changed through the returned collection itself.
        /// </summary>
        [CycadElement, MergableProperty(false), Category("Appearance"), Description("Set the layer to which this drawing element belongs.")]
        public new IxdaLio.CycadDOM.ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// OnSizePositionChanged assigns through this setter, so replacing a pixel size raises the
        /// Size change events and invalidates the element.
        /// </summary>
        [CycadElement, Description("Size"), Category("Appearance")]
        public new IxdaLio.CycadDOM.Geometry2D.Size2D Size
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

        [CycadElement, Description("Opacity"), Category("Appearance")]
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

        [CycadElement, Description("Pinpoint"), Category("Appearance")]
        public new IxdaLio.CycadDOM.ElementPinPoint PinPoint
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
        /// This is the collection that OnAddToDiagram fills with the four stream connection points.
        /// </summary>
        [CycadElement, Description("Connection points for the connection of input and output streams to the unit"), Category("Process Unit")]
        public new IxdaLio.CycadDOM.ConnectionPointCollection ConnectionPoints
        {
            // use default implementation
            get
            {
                return base.ConnectionPoints;
            }
        }

        private int numberOf = 1;
        [CycadElement, Description("The number of pieces of equipment that is represented by this symbol."), Category("Process Unit")]
        public int NumberOf
        {
            get { return this.numberOf; }
            // Unlike most setters in the class, events are raised even when the value is
            // unchanged, and the element is not invalidated.
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// An In point at the top left. The same object is placed in DesignPoints by the
        /// constructor and in ConnectionPoints by OnAddToDiagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.In, ElementPointPositionType.TopLeft, "Design Point");
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return this.designpt;
            }
            // Only the field is replaced. Collections that already hold the old point keep it, and
            // no events are raised.
            set
            {
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }

        /// <summary>
        /// Created only by the parameterless constructor. On the archive path it stays null unless
        /// a legacy file lists design points.
        /// </summary>
        private ConnectionPointCollection designPoints;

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
        /// Created with one item by the parameterless constructor. On the archive path it exists
        /// only if the file's controller count is above zero.
        /// </summary>
        private ConnectionPointCollection controllerPoints;

        [Category("Process Unit")]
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
        /// The standalone controller point, written and read after its collection.
        /// </summary>
        private ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.In, ElementPointPositionType.TopCenter, "Control Point");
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

        /// <summary>
        /// Filled with datapt by the parameterless constructor. On the archive path it exists only
        /// for a data-point count above zero.
        /// </summary>
        private ConnectionPointCollection dataPoints;

        [Category("Process Unit")]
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
        /// Has no initialiser, so it is null until the parameterless constructor or
        /// DeserializeObjectInfo assigns it.
        /// </summary>
        private DataPoint datapt;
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

        /// <summary>
        /// The current heat-loss model. XmlProcessUnit reads its HeatLoss, Model and
        /// HeatLossPercentage members, and the clone copies it through Clone.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        [Category("EnergyBalance"), CycadElement]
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
                    RaisePropertyChangingEvent("HeatLoss");
                    this.heatloss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// Held only in memory: neither SerializeObjectInfo nor CloneInternals touches this list.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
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

        bool active = true;
        [Description("Set whether the unit is to be calculated."), CycadElement, Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                if (this.active != value)
                {

                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Written last by the serializer. XmlProcessUnit and ProcessDesignCriteria use it directly
        /// to write reactions.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        private string reactions = "Reactions";

        /// <summary>
        /// The constant text "Reactions" is what the property grid shows. Editing goes through the
        /// UITypeEditor named in the attribute.
        /// </summary>
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
                // Either branch returns the field's current value, null included.
                if (reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                return null;
            }

            set
            {
                if (this.reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        // ------------------------
        // *** Equipment Properties
        // ------------------------

        #region Tag Properties

        private int processUnitID = -1;
        /// <summary>
        /// ReadOnly affects only the property grid. The public setter still assigns, without
        /// raising events.
        /// </summary>
        [ReadOnly(true), CycadElement, Description("The ProcessUnitID value, which is set automatically"), Category("Process Unit")]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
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
        /// Holds the last value the getter computed or the setter or reader stored. The writer,
        /// XmlProcessUnit and the type fallback in both sheet writers read this field, not the
        /// getter.
        /// </summary>
        private string processType = "";
        [CycadElement, Description("Gets or sets the Process Type."), Category("Process Unit")]
        public string ProcessType
        {
            get
            {
                // The process type is always recomputed from ToString on read, taking the text
                // between the first and second dots. With the default type-name ToString,
                // "DorvoTec.PumpSlurry" gives "PumpSlurry". A string without a dot
                // throws IndexOutOfRangeException. A value set through the setter is overwritten
                // on the next read.
                String saveText = this.ToString();
                String[] xxstrVar = new String[] { "", "" };
                xxstrVar = saveText.Split('.');
                // Example: a ToString of "A.B.C" gives "B", and text after the second dot is
                // dropped.
                processType = xxstrVar[1];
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
        /// Changes invalidate the element so the tag is redrawn, but no property events are raised.
        /// </summary>
        private string equipmentTag = "";
        [CycadElement, Description("The equipment number or tag."), Category("Process Unit"), System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// Saved and cloned, and changes only invalidate the element.
        /// </summary>
        private string equipmentDescription = "";
        [CycadElement, Description("A description of the equipment."), Category("Process Unit"), System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// EquipmentList and ProcessDesignCriteria replace an empty value with the processType
        /// field, and the field keeps that value afterwards.
        /// </summary>
        private string equipmentType = "";
        [CycadElement, Description("The type, model or additional name of the equipment."), Category("Process Unit"), System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The initial location is (0.5, 0.5) in. OnAddToDiagram and OnSizePositionChanged replace
        /// it with the centre plus the stored offset.
        /// </summary>
        Geometry2D.Point2D pTagControlPointLocation = new IxdaLio.CycadDOM.Geometry2D.Point2D(0.5, 0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.In);
        #endregion Tag Properties
        #endregion Properties

        #region 2D Representations

        /// <summary>
        /// The setter wraps the assignment in size/position changing and changed events as well as
        /// property events. The property events carry the name "pTagControlPoint".
        /// </summary>
        [
        Category("Process Unit"),
        ReadOnly(true),
        Description("Position of the TagControlPoint")
        ]
        public Geometry2D.Point2D EquipmentTagControlPoint
        {
            get { return this.pTagControlPointLocation; }
            set
            {
                Geometry2D.Point2D p = value;
                if (this.pTagControlPointLocation != p)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = p;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #endregion 2D Representations

        #region ControlPoints

        /// <summary>
        /// The tag's drag handle. BuildControlPoints creates it on first use, and the callbacks
        /// below recognise it by reference.
        /// </summary>
        private ControlPoint pTagControlPoint;

        /// <summary>
        /// Offset of the tag from the bounding-rectangle centre. A zero value counts as not yet
        /// set, and OnAddToDiagram replaces it with a default below the centre.
        /// </summary>
        private Point2D pTagControlPointOffset;

        protected override ControlPointCollection BuildControlPoints()
        {
            // The base handles come first, and the tag handle is appended after them.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            // The yellow tag handle is created once and reused on later rebuilds.
            if (pTagControlPoint == null)
            {
                // A Custom position with an empty point. The actual location is supplied through
                // GetElementPointLocationCallback, because GetElementPointCallbackSupported
                // returns true for this handle.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            // Added on every rebuild, so the collection always ends with the tag handle.
            controlPoints.Add(pTagControlPoint);

            return controlPoints;
        }

        /// <summary>
        /// The tag handle is positioned and moved through the callbacks below. All other points
        /// fall back to the base behaviour.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            else
            {
                return base.GetElementPointCallbackSupported(elementPoint);
            }
        }

        /// <summary>
        /// For the tag handle the stored absolute location is returned as it is. The surrounding
        /// geometry is not consulted.
        /// </summary>
        public override Geometry2D.Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Geometry2D.Point2D bottomLeftCornerLocation = new Geometry2D.Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);

            if (elementPoint == pTagControlPoint)
            {
                // This location is kept current by OnAddToDiagram, OnSizePositionChanged and
                // MoveElementPointCallback.
                return pTagControlPointLocation;
            }
            else
            {
                return base.GetElementPointLocationCallback(elementPoint);
            }
        }

        /// <summary>
        /// Every move of every point is allowed, base points included, and the offset is never
        /// adjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag handle is handled. For any other point this method does nothing and does
        /// not call the base method.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // The new offset from the bounding-rectangle centre is stored, so that later size or
            // position changes keep the tag at the same relative place.
            if (elementPoint == pTagControlPoint)
            {
                // Example: centre (2.0, 2.0) in, tag at (2.0, 2.375), dragged by (0.1, 0). The
                // position becomes (2.1, 2.375) and the stored offset (0.1, 0.375).
                Geometry2D.Point2D position = EquipmentTagControlPoint;
                position.Offset((Geometry2D.Point2D)offset);
                pTagControlPointOffset.X = (position.X - BoundingRectangle.Center.X);
                pTagControlPointOffset.Y = (position.Y - BoundingRectangle.Center.Y);
                // The offset is updated before this assignment, so both fields agree when the
                // setter raises its events.
                EquipmentTagControlPoint = position;
            }
        }
        #endregion ControlPoints

        #region AddToDiagram

        protected override void OnAddToDiagram(Document document)
        {
            // The base runs first, so the element is attached to the document before ports and tag
            // are set.
            base.OnAddToDiagram(document);

            // create the 4 connection points
            if (this.ConnectionPoints.Count == 0)
            {
                // Ports are added only to an empty collection, so placing an element that already
                // has ports adds no duplicates. The order is inlet, outlet, gland seal water,
                // design point.
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(glandsealwater);
                this.ConnectionPoints.Add(designpt);
            }

            // The tag starts from the centre and is shifted by the stored offset.
            IxdaLio.CycadDOM.Geometry2D.Point2D tagPosition = BoundingRectangle.Center;
            // While no offset is stored, the tag is pushed 1.5 times half the height from the
            // centre; for a 0.5 in high symbol that is 0.375 in. A stored offset (a copy's, or one
            // dragged before) is kept.
            if (pTagControlPointOffset == new IxdaLio.CycadDOM.Geometry2D.Point2D())
                pTagControlPointOffset.Y = pTagControlPointOffset.Y + (BoundingRectangle.Height / 2.0) * 1.5; ;
            // Example: centre (2.0, 2.0) in on a 0.5 in high symbol with no stored offset. The
            // offset becomes (0, 0.375) and the tag lands at (2.0, 2.375).
            tagPosition.Offset(pTagControlPointOffset);
            pTagControlPointLocation = tagPosition;

            PositionConnectionPoints();
        }
        #endregion AddToDiagram

        #region SizePositionChanged
        protected override void OnSizePositionChanged(System.EventArgs e)
        {
            // The base runs first, so BoundingRectangle already reflects the new size and position
            // when the tag is recomputed.
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced by a fixed 0.5 in square.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // The assignment goes through the Size property, which raises its change events
                // and invalidates the element because the size differs.
                Size = new Geometry2D.Size2D(new MeasurementUnit(0.5, MeasurementUnitType.In), new MeasurementUnit(0.5, MeasurementUnitType.In));
            }

            // The tag follows the element's centre by the stored offset, so moving the element
            // moves its tag.
            IxdaLio.CycadDOM.Geometry2D.Point2D tagPosition = new Geometry2D.Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            // The offset is never changed here. Example: when the centre moves from (2.0, 2.0) to
            // (3.0, 2.0) with offset (0, 0.375), the tag moves to (3.0, 2.375).
            tagPosition.X = tagPosition.X + pTagControlPointOffset.X;
            tagPosition.Y = tagPosition.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = tagPosition;
        }

        private void PositionConnectionPoints()
        {

        }
#endregion SizePositionChanged

        #region ProcessUnit

        /// <summary>
        /// Defaults to Design. The setter raises no events, and the value is saved and cloned.
        /// </summary>
        eDesignMode designMode = eDesignMode.Design;
        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return this.designMode;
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
        /// Held only in memory, apart from the Gland Seal Water port, which is a separate
        /// ConnectionPoint.
        /// </summary>
        private EvaporationRateAndUnit glandSealWater = new EvaporationRateAndUnit();
        [Category("Calculation"), CycadElement]
        public EvaporationRateAndUnit GlandSealWater
        {
            get
            {
                return this.glandSealWater;
            }
            set
            {
                if (this.glandSealWater != value)
                {
                    RaisePropertyChangingEvent("Gland Seal Water");
                    this.glandSealWater = value;
                    RaisePropertyChangedEvent("Gland Seal Water");
                }
            }
        }

        /// <summary>
        /// Defaults to MildSteel and is stored as Int32. Both sheet writers show it by its enum
        /// name.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        [Category("Vessel"), Description("Pump vessel materials of construction"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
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
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        private PowerAndUnit motorPower = new PowerAndUnit();

        /// <include file='IncludeComments.xml' path='doc/Elements/TankV/Temperature/*'/>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        /// <summary>
        /// XmlProcessUnit and both sheet writers read its Temperature and Unit members.
        /// </summary>
        [Category("Operating Conditions"), Description("Pump Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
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
                    this.temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }


        /// <include file='IncludeComments.xml' path='doc/Elements/TankV/Pressure/*'/>
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Exported in the same way as temperature, as a value with its unit.
        /// </summary>
        [Category("Operating Conditions"), Description("Pump Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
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
                    this.pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Defaults to Isothermal. XmlProcessUnit writes it by its enum name with an empty unit.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        [Category("EnergyBalance"), CycadElement]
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
                    this.energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();

        /// <summary>
        /// Saved, cloned through Clone and shown in the equipment list as rate and unit separated
        /// by a space.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        [Category("EnergyBalance"), CycadElement]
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
                    this.heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// The energy-rate form of heat loss, read only from files of exactly version 1.0.0.1.
        /// </summary>
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

        /// <summary>
        /// Read only from files older than 1.0.0.3. The clone assigns the field as it is rather
        /// than calling Clone.
        /// </summary>
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();

        /// <summary>
        /// Saved in every file and read from files newer than 1.0.0.2.
        /// </summary>
        private Shaftwork shaftWork = new Shaftwork();

        [Category("EnergyBalance"), Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring)."), CycadElement]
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
                    RaisePropertyChangingEvent("ShaftWork");
                    this.shaftWork = value;
                    RaisePropertyChangedEvent("ShaftWork");
                }
            }
        }

        // Create the ports

        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.CenterLeft, "Inlet");
        /// <summary>
        /// The ports sit at fixed places on the symbol: inlet at the centre left, outlet at the
        /// centre right, gland seal water at the bottom centre and the design point at the top
        /// left.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.CenterRight, "Outlet");
        private ConnectionPoint glandsealwater = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.BottomCenter, "Gland Seal Water");

        #endregion ProcessUnit

        #region Drawing

        /// <summary>
        /// Draws the shape of the element.
        /// </summary>
        /// <param name="engine">The rendering engine to draw with.</param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // r is one fifth of the width. For a 0.5 in wide symbol, r = 0.1 in, which insets the
            // corner points by 0.1 in and sets the triangle base 0.125 in (1.25 r) beyond the
            // bottom edge.
            MeasurementUnit r = new MeasurementUnit();
            // r scales the whole symbol with its width. The triangle apex and base below are both
            // placed relative to r.
            r = (BoundingRectangle.Right - BoundingRectangle.Left) / 5.0;

            Geometry2D.Point2D topleft = new Geometry2D.Point2D();
            // For the triangle, only topleft.Y (the top inset by r) and the centre X are used.
            topleft.Y = (BoundingRectangle.Top + r);
            topleft.X = (BoundingRectangle.Left + r);
            Geometry2D.Point2D topright = new Geometry2D.Point2D();
            topright.Y = (BoundingRectangle.Top + r);
            topright.X = (BoundingRectangle.Right - r);
            Geometry2D.Point2D bottomleft = new Geometry2D.Point2D();
            bottomleft.Y = (BoundingRectangle.Bottom - r);
            bottomleft.X = (BoundingRectangle.Left + r);
            Geometry2D.Point2D bottomright = new Geometry2D.Point2D();
            bottomright.Y = (BoundingRectangle.Bottom - r);
            bottomright.X = (BoundingRectangle.Right - r);
            new Geometry2D.Rectangle2D(topleft.X, topleft.Y, topright.X - topleft.X, bottomleft.Y - topleft.Y);
            Geometry2D.Point2D ipoint = new Geometry2D.Point2D();
            Geometry2D.Point2D jpoint = new Geometry2D.Point2D();
            // Example: a 0.5 in box with left 1.0 and top 1.0 has its apex at (1.25, 1.1) and a
            // base from (1.0, 1.625) to (1.5, 1.625).
            ipoint.X = BoundingRectangle.Center.X;
            ipoint.Y = topleft.Y;
            jpoint.X = (BoundingRectangle.Left);
            jpoint.Y = (BoundingRectangle.Bottom + r * 1.25);
            // l1, l2 and l3 close a triangle: from the apex down to the lower left, along the
            // base, then back to the apex. ipoint and jpoint are reused for each segment.
            Geometry2D.Line l1 = new Geometry2D.Line(ipoint, jpoint);
            ipoint.X = BoundingRectangle.Left;
            ipoint.Y = BoundingRectangle.Bottom + r * 1.25;
            jpoint.X = BoundingRectangle.Right;
            jpoint.Y = BoundingRectangle.Bottom + r * 1.25;
            Geometry2D.Line l2 = new Geometry2D.Line(ipoint, jpoint);
            ipoint.X = BoundingRectangle.Right;
            ipoint.Y = BoundingRectangle.Bottom + r * 1.25;
            jpoint.X = BoundingRectangle.Center.X;
            jpoint.Y = topleft.Y;
            Geometry2D.Line l3 = new Geometry2D.Line(ipoint, jpoint);

            // The triangle (apex at the top inset line, base below the rectangle) is drawn first.
            // The filled circle drawn after it covers the part of the triangle inside the circle.
            Geometry2D.Polyspline pint = new Geometry2D.Polyspline();
            pint.AddToTail(l1);
            pint.AddToTail(l2);
            pint.AddToTail(l3);
            // The triangle is drawn as an outline only and is not filled.
            IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, pint);

            ipoint.X = BoundingRectangle.Left;
            ipoint.Y = BoundingRectangle.Bottom;
            jpoint.X = BoundingRectangle.Center.X;
            jpoint.Y = BoundingRectangle.Center.Y;
            // nint runs from the bottom-left corner of the bounding rectangle to its centre.
            Geometry2D.Line nint = new Geometry2D.Line(ipoint, jpoint);

            Geometry2D.Polyspline bodyCircle = new Geometry2D.Polyspline();
            // An arc over the bounding rectangle from 0 to 360 degrees forms the pump body.
            Geometry2D.Arc a = new Geometry2D.Arc(BoundingRectangle, 0, 360);
            bodyCircle.AddToTail(a);
            // Fill then outline, so the outline stays visible over the fill.
            IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, bodyCircle);
            IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, bodyCircle);

            // The radius line from the bottom-left corner to the centre is drawn last, so it lies
            // on top of the filled circle.
            Geometry2D.Polyspline pNint = new Geometry2D.Polyspline();
            pNint.AddToTail(nint);
            IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, pNint);
        }

        /// <summary>
        /// Draws text for this element.
        /// </summary>
        /// <param name="engine">The rendering engine to draw with.</param>
        /// <remarks>Since most elements do not have text, this method does nothing by default.  Derived
        /// classes should override this method to draw text if they contain it.</remarks>
        protected override void DrawText(IRenderEngine engine)
        {
            // Nothing is drawn for an empty tag or a single space. Other whitespace-only tags are
            // still drawn.
            if (equipmentTag != "" & equipmentTag != " ") // do not draw if there is no tag.
            {
                // The tag is drawn at EquipmentTagControlPoint, independently of the element's
                // Text property.
                RotateTag(engine);
            }
        }

        /// <summary>
        /// Builds a text style from the element's own font, measures the tag, boxes it centred on
        /// the tag control point, and renders the text and its box under a saved graphics state.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // The style and the font are created on each call and disposed by the using blocks
            // when drawing ends.
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                textStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                textStyle.OutlineProperties.Weight = LineWeight.Thin;

                // The font copies the name, size and style of the element's text font, so the tag
                // follows the element's Style settings.
                using (Font font = new Font(Style.TextProperties.Font.Name,
                   Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = font;
                    // The style is set on the engine's graphics before the tag is measured and
                    // rendered.
                    engine.Graphics.SetStyle(textStyle);
                    IRenderGraphics graphics = engine.Graphics;
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = equipmentTag;
                    // The tag text, not the ParagraphText object, is measured, giving the width
                    // and height of the box built next.
                    Size2D textsize = Rendering.MeasureString(engine, equipmentTag);
                    // The tag box is centred on the tag control point. For example, text 0.4 in
                    // wide placed at x = 2.0 starts at x = 1.8.
                    text.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - (textsize.Width / 2), EquipmentTagControlPoint.Y
                        - (textsize.Height / 2), textsize.Width, textsize.Height);
                    // The rotation is 0 degrees, so the tag is drawn level, centred on the tag
                    // control point.
                    Angle endangle = new Angle(0.0, AngleUnitType.Degree);
                    // Graphics state is saved before the transform is set and restored afterwards,
                    // so the rotation does not leak into later drawing.
                    IRenderGraphicsState state1 = graphics.SaveState();

                    TransformOperationQueue rotation = new TransformOperationQueue();
                    Geometry2D.Point2D center = new Geometry2D.Point2D();
                    if (text != null)
                    {
                        // The rotation centre is the text box centre converted to page
                        // coordinates, matching the page-coordinate geometry rendered below.
                        center = CoordinateConverter.WorldToPage(this, (text as TextBlock).BoundingRectangle.Center);
                    }
                    if (text == null)
                        return;

                    rotation.Enqueue(new TransformRotate(endangle, center));

                    // The composite matrix is built for the graphics' own unit type, so the
                    // transform uses the same units as the drawing.
                    graphics.Transform = rotation.GetCompositeMatrix(graphics.UnitType);
                    // The 0.5 pt weight applies to the outline of the tag box.
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                    // The text is rendered through its fill and its bounding rectangle through an
                    // outline, both after conversion from world to page coordinates.
                    CoordinateConverter.WorldToPage(this, (text as IGeometryPrimitive)).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, (text as TextBlock).BoundingRectangle).RenderOutline(graphics);
                    // The state is restored only on this path, after both renders have finished.
                    graphics.RestoreState(state1);
                }
            }
        }
#endregion Drawing

        #region Find Related Tank

        /// <summary>
        /// Looks only upstream and returns the last BatchReactor found, or null if none is
        /// connected. The name is matched the same way ProcessType derives it, from the second
        /// dot-separated segment of ToString.
        /// </summary>
        private Element GetConnectedUnit()
        {
            SimpleElementCollection conectedElements = new SimpleElementCollection();
            // Only upstream connections are searched, so a BatchReactor fed by this pump is not
            // found.
            conectedElements = GetConnectedElements(ConnectionFlow.Upstream, false);
            Element Tank = null;
            // Every element is checked and later matches overwrite earlier ones. For upstream
            // elements [BatchReactor A, other unit, BatchReactor B], B is returned.
            for (int i = 0; i < conectedElements.Count; i++)
            {
                if (conectedElements[i] is IProcessUnit)
                {
                    String[] xxstrVar = new String[] { "", "" };
                    String SaveText = ((IProcessUnit)conectedElements[i]).ToString();

                    xxstrVar = SaveText.Split('.');
                    // The match is on the exact segment text. A ToString with no dot makes the
                    // index throw IndexOutOfRangeException, as in ProcessType.
                    if (xxstrVar[1] == "BatchReactor")
                    {
                        Tank = conectedElements[i];
                    }
                }
            }
            return Tank;
        }
#endregion Find Related Tank

        // -------------------------
        // *** Xml Output
        // -------------------------

        #region Xml Output

        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The cast can only succeed because GetConnectedUnit returns a BatchReactor or null. A
            // null result simply omits the connected-tank entry below.
            BatchReactor nearestTank = (BatchReactor)this.GetConnectedUnit();

            // The element is created through node.OwnerDocument so that it belongs to the same
            // document as node, which XmlNode.AppendChild requires.
            XmlElement root = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml processXml = new CycadXml();

            processXml.AppendXmlNode(root, "EquipmentTag", EquipmentTag);
            // Type comes from the processType field, not the recomputing getter, so it is empty
            // unless the getter, setter or reader has stored a value.
            processXml.AppendXmlNode(root, "Type", processType);
            // Each parameter node gets a name, a value and a unit.
            processXml.AppendXmlParameterNode(root, "Temperature", Temperature.Temperature, Temperature.Unit);
            processXml.AppendXmlParameterNode(root, "Pressure", Pressure.Pressure, Pressure.Unit);
            processXml.AppendXmlParameterNode(root, "Energy Balance", EnergyBalance.ToString(), "");

            if (nearestTank != null)
            {
                processXml.AppendXmlParameterNode(root, "Connected Tank ID", nearestTank.ProcessUnitID.ToString(), "");
            }
            // The three heat-loss entries come from the EnergyLoss object: the absolute rate with
            // its unit, the model name, and the percentage with its unit.
            processXml.AppendXmlParameterNode(root, "Heat Loss Absolute", heatloss.HeatLoss.EnergyRate, heatloss.HeatLoss.Unit);
            processXml.AppendXmlParameterNode(root, "Heat Loss Model", heatloss.Model.ToString(), "");
            processXml.AppendXmlParameterNode(root, "Heat Loss Percentage", heatloss.HeatLossPercentage.Percentage, heatloss.HeatLossPercentage.Unit);

            // Reactions are appended inside the same ParameterList, after the heat-loss entries.
            reactionExtList.XmlWriteReactions(root);

            // The list is attached only at the end, so node gains a single child that holds all
            // the parameters.
            node.AppendChild(root);
        }
#endregion Xml Output

        #region Spread Sheet Output

        /// <summary>
        /// Example for col 0: type in column 1, column 2 blank, temperature 3, pressure 4, volume
        /// 5, design volume 6, materials 7, mass in 8, mass out 9, difference 10, heat duty 11.
        /// Column col itself is not written.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // i is the column and j the row. Each i += 1 advances one column, and back-to-back
            // increments leave a column blank.
            int i = col;
            int j = row;

            // The first cell written is one column to the right of col.
            i += 1;

            // An empty equipment type is filled from the process type, and the field keeps that
            // value afterwards.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[j, i].Text = equipmentType;
            i += 1;
            // The two increments together leave one column empty between the type and the
            // temperature.
            i += 1;
            // The value and unit are joined as text with a comma, so the cell is text rather than
            // a number.
            shv.Cells[j, i].Text = Temperature.Temperature + ", " + Temperature.Unit;
            i += 1;
            shv.Cells[j, i].Text = Pressure.Pressure + ", " + Pressure.Unit;
            i += 1;
            // Volumes are formatted with 2 decimals followed by the stream volume units, for
            // example "12.35, m3".
            shv.Cells[j, i].Text = VolumeToUnit();
            i += 1;
            shv.Cells[j, i].Text = VolumeDesignToUnit();
            i += 1;
            shv.Cells[j, i].Text = MaterialsOfConstruction.ToString();
            double MassIn = 0;
            double MassOut = 0;
            // The mass in, mass out and difference (out minus in) cells use 4 decimal places.
            NumberCellType nup = new NumberCellType();
            nup.DecimalPlaces = 4;
            i += 1;
            // MassIn keeps the result of this call. The cell receives the result of a second call,
            // and the difference uses MassIn.
            MassIn = MassToUnit();
            shv.Cells[j, i].Value = MassToUnit();
            shv.Cells[j, i].CellType = nup;
            i += 1;
            MassOut = MassFromUnit();
            shv.Cells[j, i].Value = MassOut;
            shv.Cells[j, i].CellType = nup;
            i += 1;
            // Example: MassIn 10.5 and MassOut 10.2 give -0.3000 with four decimals.
            shv.Cells[j, i].Value = MassOut - MassIn;
            shv.Cells[j, i].CellType = nup;

            i += 1;

            // Heat duty is joined with a space, unlike the comma used for temperature and
            // pressure.
            shv.Cells[j, i].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            // The row is returned unchanged, because this unit writes a single row.
            return j;
        }

        /// <summary>
        /// Each helper call creates a new MassAndEnergyFlowsProcessUnit and passes this unit to it,
        /// so no state is kept between calls.
        /// </summary>
        double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit ptp = new MassAndEnergyFlowsProcessUnit();
            return ptp.MassToUnit(this);
        }

        double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit ptp = new MassAndEnergyFlowsProcessUnit();
            return ptp.MassFromUnit(this);
        }

        string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit ptp = new MassAndEnergyFlowsProcessUnit();
            int Precision = 2;
            // The mask becomes "{0:f2}", fixed-point with two decimals: 3.14159 gives "3.14",
            // followed by ", " and the units. String.Format uses the current culture for the
            // decimal separator.
            String NumMask = "{0:f" + Precision.ToString() + "}";
            double Volume = ptp.VolumeToUnit(this);
            String Units = ptp.ProcessStreamVolumeUnits();
            String Result = String.Format(NumMask, Volume) + ", " + Units;
            return Result;
        }

        string VolumeDesignToUnit()
        {
            // Same formatting as VolumeToUnit, applied to the design volume.
            MassAndEnergyFlowsProcessUnit ptp = new MassAndEnergyFlowsProcessUnit();
            int Precision = 2;
            String NumMask = "{0:f" + Precision.ToString() + "}";
            double Volume = ptp.VolumeDesignToUnit(this);
            String Units = ptp.ProcessStreamVolumeUnits();
            String Result = String.Format(NumMask, Volume) + ", " + Units;
            return Result;
        }
#endregion Spread Sheet Output

        #region Process Design Critieria Sheet Output
        // -------- Process Design Critieria output
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Section layout: a blank row, an underlined heading, then label in column 1, value in
            // column 3 and unit in column 4.
            int i = 0;
            // Example for row 10: headings at rows 12, 17 and 21, data rows 13 to 15 and 18 to 19,
            // and i reaches 22, where the reaction writer starts.
            i = row;
            i += 1;
            i += 1;
            // Each section heading gets a new 8 pt underlined font.
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Equipment";
            i += 1;
            pdc.Cells[i, 1].Text = "Type";
            if (equipmentType == "")
            {
                // Same fallback as in EquipmentList: the field keeps the process type once it has
                // been filled.
                equipmentType = processType;
            }
            pdc.Cells[i, 3].Text = equipmentType;
            i += 1;
            pdc.Cells[i, 1].Text = "Number of units";
            // numberOf is written as plain text in the value column.
            pdc.Cells[i, 3].Text = numberOf.ToString();
            i += 1;
            pdc.Cells[i, 1].Text = "Materials Of Construction";
            pdc.Cells[i, 3].Text = MaterialsOfConstruction.ToString();

            i += 1;
            i += 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Operating Conditions";
            i += 1;
            pdc.Cells[i, 1].Text = "Temperature";
            // The value goes in column 3 and the unit in column 4, matching the right-aligned
            // columns below.
            pdc.Cells[i, 3].Text = Temperature.Temperature;
            pdc.Cells[i, 4].Text = Temperature.Unit;
            i += 1;
            pdc.Cells[i, 1].Text = "Pressure";
            pdc.Cells[i, 3].Text = Pressure.Pressure;
            pdc.Cells[i, 4].Text = Pressure.Unit;

            i += 1;
            i += 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Mass Balance";
            i += 1;
            // Right-aligns the value and unit columns for every row written so far, starting at
            // the row passed in.
            for (int k = row; k <= i; k++)
            {
                pdc.Cells[k, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[k, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            var reactionList = new ArrayList();
            foreach (Reaction a in this.reactionExtList.ReactionList)
            {
                reactionList.Add(a);
            }
            // The reaction writer continues from the current row and returns the last row it used.
            // One more row is added so the next unit starts below it.
            i = this.reactionExtList.WriteReactionsPDC(i, pdc, reactionExtList.ReactionList);
            i += 1;
            return i;
        }
#endregion Process Design Critieria Sheet Output

        #region Editing

        /// <summary>
        /// Text is not editable in place on the diagram. It is set through the Text property
        /// instead.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

#endregion Editing

        #region PlugConnection

        /// <summary>
        /// Reacts only to connection points named "Charge In" or "Charge Out". Other names leave
        /// the stream unchanged.
        /// </summary>
        protected override void OnConnectedToPlugPoint(IxdaLio.CycadDOM.ConnectionPoint connectionPoint, IxdaLio.CycadDOM.PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
            // A null plug point skips both checks after the base call.
            if (plugPoint != null)
            {
                // Streams on the charge ports get a distinct colour and a matching description.
                if (connectionPoint.Name == "Charge In")
                {
                    // The outline colour is set on any owner, but the description only when the
                    // owner is a ProcessStream.
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream)
                    {
                        (plugPoint.Owner as ProcessStream).ProcessStreamDescription = "Charge In";
                    }

                }
                if (connectionPoint.Name == "Charge Out")
                {
                    // Same colouring as "Charge In", with the description set to "Charge Out".
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream)
                    {
                        (plugPoint.Owner as ProcessStream).ProcessStreamDescription = "Charge Out";
                    }
                }
            }
        }

        /// <summary>
        /// Reverses OnConnectedToPlugPoint, but resets the colour for every port, not just the
        /// charge ports.
        /// </summary>
        protected override void OnDisconnectedFromPlugPoint(IxdaLio.CycadDOM.ConnectionPoint connectionPoint, IxdaLio.CycadDOM.PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

            // The stream colour is reset to black on every disconnect, whichever port it was on.
            // The description is cleared only for the charge ports.
            plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;

            // Only the charge ports cleared their description, so other streams keep theirs.
            if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
            {
                if (plugPoint.Owner is ProcessStream)
                {
                    (plugPoint.Owner as ProcessStream).ProcessStreamDescription = "";
                }
            }
        }
#endregion PlugConnection
    }
}
