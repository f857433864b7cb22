/*
 * Represents an autoclave process unit on a diagram page: it holds the unit's process data, saves
 * and restores it through a versioned archive, draws itself as a block or as a vessel with
 * agitators and heating coils, and exports its data to XML and spreadsheet sheets. Two movable
 * tags, one for the equipment and one for the agitator, are each kept as a location plus an offset
 * from the bounding-rectangle centre. The deserializer, OnAddToDiagram, OnSizePositionChanged and
 * MoveElementPointCallback keep that pair in step. The heat transfer connection points are added
 * or removed according to heatTransferEquipment each time PositionConnectionPoints or DrawShape
 * runs, and the HeatTransfer getter copies that setting from its HeatTransfer object.
 * SerializeObjectInfo and DeserializeObjectInfo must keep exactly the same field order.
 */
namespace DorvoTec
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Drawing;
    using System.Xml;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System.Collections;
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Measurement;
    using IxdaLio.CycadDOM.Geometry2D;
    using IxdaLio.CycadDOM.Design;
    using IxdaLio.CycadDOM.Library;
    using IxdaLio.Serialization;

    /// <summary>
    /// Custom2DElement supplies the bounding rectangle, style, page, connection points and
    /// property-change events that nearly every member below builds on.
    /// </summary>
    [Serializable()]
    [CustomElementTypeAttribute("Autoclave", "Alex", "Deprecated")]
    [Description("Autoclave")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class Autoclave : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IShaftWork, IVolume, IEvaporationRate, IDataPointContainer
    {
        /// <summary>
        /// Used when reading from an archive. Field initializers still run, but the default
        /// constructor's body does not, so designPoints is null until DeserializeObjectInfo creates
        /// it.
        /// </summary>
        [Description("Constructor.")]
        protected Autoclave(StructuredDeserializationArchive archive)
            : base( archive )
        {
        }

        /// <summary>
        /// Gives a new unit an outline weight of 0.5 in MetricCentimetreThou units. It also creates
        /// the design point collection owned by this element and seeds it with the default designpt
        /// when the collection is empty.
        /// </summary>
        public Autoclave() {
            base.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.MetricCentimetreThou));
            this.designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(this.designpt);
            }
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive) {
            // The base element's data comes first in the stream, and DeserializeObjectInfo reads
            // the base part first too; the two orders must match.
            base.SerializeObjectInfo( archive );
            archive.WriteVersion( 0x02, 0x00, 0x00, 0x07 );
            archive.WriteObject(this.reactionExtList);
            archive.WriteObject(this.volume);
            archive.WriteObject(this.temperature);
            archive.WriteObject(this.pressure);
            archive.WriteObject(this.volumeUtilisation);
            // Each enum is narrowed to Int16 and then widened, so it is stored as a 32-bit
            // integer. The reader casts it back directly, which round-trips any enum value within
            // the Int16 range.
            archive.Write((Int32)(Int16)this.energyBalance);
            archive.Write((Int32)(Int16)this.reactorModel);
            archive.Write((Int32)(Int16)this.designMode);
            archive.Write(this.processUnitID);
            archive.Write(this.equipmentTag);
            archive.Write(this.equipmentDescription);
            archive.Write(this.processType);
            archive.Write((Int32)(Int16)this.heatTransferEquipment);
            archive.WriteObject(this.heatTransferDuty);
            archive.WriteObject(this.evaporationRate);
            archive.Write((Int32)(Int16)this.agitationEquipment);
            archive.Write((Int32)(Int16)this.materialsOfConstruction);

            // A null collection is written as a count of 0. The reader then leaves the collection
            // null, so null survives a save and load.
            if (this.heatTransferPoints == null)
                archive.Write(0);
            else
            {
                archive.Write(this.heatTransferPoints.Count);
                for (int i = 0; i < this.heatTransferPoints.Count; i ++)
                    archive.WriteObject((HeatTransferPoint)this.heatTransferPoints[i]);
            }
            // Each design point is written in collection order. The reader adds them back in the
            // same order, assigning each in turn to designpt.
            if (this.designPoints == null)
                archive.Write(0);
            else
            {
                archive.Write(this.designPoints.Count);
                for (int j = 0; j < this.designPoints.Count; j++)
                    archive.WriteObject((DesignPoint)this.designPoints[j]);
            }

            // designpt is written a second time, on its own, after the collection. The reader uses
            // this extra copy to refill an empty collection and as the final value of designpt.
            archive.WriteObject(this.designpt);

            archive.WriteObject(this.datapt);

            // The tag location is stored as an absolute point. The offset from the centre is not
            // stored: it is taken back from the point read, as are the agitator tag's.
            DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
            // From here on the fields are the ones the reader guards with version checks. New
            // fields must be appended at the end, with a new threshold in the reader.
            archive.WriteObject(this.heatloss);
            archive.WriteObject(this.heatTransfer);
            archive.WriteObject(this.shaftWork);
            // numberAgitators is written raw, so a value below the minimum of 2 that the
            // NumberOfAgitators setter enforces round-trips unchanged.
            archive.Write(this.numberAgitators);
            archive.Write(this.numberOf);
            archive.Write(this.compartmentWalls);
            archive.Write(this.drawAsBlock);
            archive.Write(this.equipmentType);
            archive.WriteObject(this.flash);
            // The agitator tag text, its count and its absolute location are written as one group.
            // The reader restores them together only for archives newer than 1.0.0.5.
            archive.Write(this.agitatorTag);
            archive.Write(this.agitatorNumberOf);
            DomSerializationHelper.WritePoint2D(archive, this.pAgTagControlPointLocation);
            archive.Write(this.active);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base part is read before anything of this class, mirroring the writer. By the
            // time the tag offsets are worked out below, BoundingRectangle holds whatever the base
            // read set up.
            base.DeserializeObjectInfo(archive);

            // dataVersion is the version stored in the stream. Each comparison below uses
            // DottedVersion.BuildVersion, so the four parts compare in order.
            int dataVersion = archive.ReadVersion(0x02, 0x00, 0x00, 0x07);

            if (dataVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int listcount = archive.ReadInt32();
                for (int i = 0; i < listcount; i++)
                {
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            // The `as` casts give null instead of throwing when the stored object has another
            // type, so any of these fields can end up null after loading.
            this.volume = archive.ReadObject() as VolumeAndUnit;
            this.temperature = archive.ReadObject() as TemperatureAndUnit;
            this.pressure = archive.ReadObject() as PressureAndUnit;
            this.volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
            // Each enum is read back from the 32-bit integer the writer produced and cast without
            // any range check.
            this.energyBalance = (eEnergyBalance)(Int32)archive.ReadInt32();
            this.reactorModel = (eReactorModel)(Int32)archive.ReadInt32();
            this.designMode = (eDesignMode)(Int32)archive.ReadInt32();
            this.processUnitID = archive.ReadInt32();
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();
            this.processType = archive.ReadString();
            this.heatTransferEquipment = (eHeatTransferEquipment)(Int32)archive.ReadInt32();
            this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            this.agitationEquipment =(eAgitatorType)(Int32)archive.ReadInt32();
            this.materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int32)archive.ReadInt32();

            int count = 0;
            count = archive.ReadInt32();

            // The collection is only created when there is something to read. With a null
            // collection and a count of 0 nothing is read, and the field stays null.
            if (this.heatTransferPoints == null && count > 0)
                this.heatTransferPoints = new ConnectionPointCollection(this);
            if (this.heatTransferPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    HeatTransferPoint d2 = archive.ReadObject() as HeatTransferPoint;
                    // Each restored point goes into heatTransferPoints. The loop below then picks
                    // the in and out points from ConnectionPoints, which the base part restored.
                    if (this.heatTransferPoints != null)
                        this.heatTransferPoints.Add(d2);
                }
            }

            // The restored heat transfer points are the ones the redraw moves and removes.
            foreach (ConnectionPoint cp in this.ConnectionPoints)
                if (cp is HeatTransferPoint && cp.Type == ConnectionPointType.Input)
                    this.heatTransferPtIn = (HeatTransferPoint)cp;
                else if (cp is HeatTransferPoint)
                    this.heatTransferPtOut = (HeatTransferPoint)cp;

            // The design point block follows directly after the heat transfer block, so the count
            // read here must be the one the writer put after the heat transfer points.
            count = 0;
            count = archive.ReadInt32();

            // This branch runs for archive-constructed instances, whose designPoints starts null
            // because the default constructor's body has not run.
            if (this.designPoints == null)
                this.designPoints = new ConnectionPointCollection(this);
            if (this.designPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    this.designpt = archive.ReadObject() as DesignPoint;
                    if (this.designPoints != null)
                        this.designPoints.Add(this.designpt);
                }
            }
            this.designpt = archive.ReadObject() as DesignPoint;
            // When the archive held no design points, the separate copy is added, so a loaded unit
            // ends up with at least one design point whenever that copy is not null.
            if (count == 0 && this.designpt != null)
                this.designPoints.Add(this.designpt);

            // datapt is restored here, but OnAddToDiagram later replaces it with a new DataPoint.
            this.datapt = archive.ReadObject() as DataPoint;

            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // Offset equals location minus centre. For a centre at (5, 3) cm and a stored tag at
            // (5, 4.5) cm, the offset becomes (0, 1.5) cm, which OnSizePositionChanged adds back
            // after later moves.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

            this.heatloss = archive.ReadObject() as EnergyLoss;
            this.heatTransfer = archive.ReadObject() as HeatTransfer;
            this.shaftWork = archive.ReadObject() as Shaftwork;
            this.numberAgitators = archive.ReadInt32();

            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
                this.numberOf = archive.ReadInt32();

            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
                this.compartmentWalls = archive.ReadBoolean();

            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
                this.drawAsBlock = archive.ReadBoolean();

            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
                this.equipmentType = archive.ReadString();

            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
                this.flash = archive.ReadObject() as ValueAndPercentage;

            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                this.agitatorTag = archive.ReadString();
                this.agitatorNumberOf = archive.ReadInt32();
                this.pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
                this.pAgTagControlPointOffset = new Point2D(this.pAgTagControlPointLocation - this.BoundingRectangle.Center);
            }
            else if (dataVersion < DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                this.pAgTagControlPointLocation.X = this.BoundingRectangle.Center.X;
                this.pAgTagControlPointLocation.Y = this.BoundingRectangle.Center.Y;
            }
            // The version written is 2.0.0.7. Streams at that version therefore carry active, and
            // older ones keep the default of true.
            if (dataVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
                active = archive.ReadBoolean();
        }

        /// <summary>
        /// Copies this unit's settings onto a copy made by the base cloning. Unit-and-value objects
        /// are cloned so the copy can be edited on its own, while enums, strings, numbers and tag
        /// points are assigned directly.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base part is copied first, and the copy's Style is then replaced with a clone of
            // this style further down.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Only another Autoclave gets the unit-specific fields; any other target keeps just
            // what the base copied.
            if (!(shallowCopy is Autoclave))
            {
                return;
            }
            (shallowCopy as Autoclave).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as Autoclave).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as Autoclave).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as Autoclave).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as Autoclave).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            (shallowCopy as Autoclave).EnergyBalance = energyBalance;
            (shallowCopy as Autoclave).reactorModel = reactorModel;
            (shallowCopy as Autoclave).designMode = designMode;
            (shallowCopy as Autoclave).equipmentTag = equipmentTag;
            (shallowCopy as Autoclave).equipmentDescription = equipmentDescription;
            (shallowCopy as Autoclave).ProcessType = processType;
            (shallowCopy as Autoclave).heatTransferEquipment = heatTransferEquipment;
            (shallowCopy as Autoclave).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as Autoclave).Style = (Style)Style.Clone();
            (shallowCopy as Autoclave).numberAgitators = numberAgitators;
            (shallowCopy as Autoclave).compartmentWalls = compartmentWalls;
            (shallowCopy as Autoclave).equipmentType = equipmentType;
            (shallowCopy as Autoclave).flash = (ValueAndPercentage)flash.Clone();

            (shallowCopy as Autoclave).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as Autoclave).pTagControlPointOffset = this.pTagControlPointOffset;

            (shallowCopy as Autoclave).pAgTagControlPointLocation = this.pAgTagControlPointLocation;
            (shallowCopy as Autoclave).pAgTagControlPointOffset = this.pAgTagControlPointOffset;
        }

        #region Base

        /// <summary>
        /// Gets a friendly name for the specific type of element (e.g. a "rectangle").
        /// </summary>
        [Browsable(false)]
        public override String FriendlyTypeName
        {
            // The same fixed name is returned for every instance, whatever its settings.
            get
            {
                return "Autoclave";
            }
        }

        /// <summary>
        /// Gets the description of the element (e.g. "Rectangle element."); this is typically displayed
        /// in the CustomElementPickerDialog.
        /// </summary>
        [Browsable(false)]
        public override String Description
        {
            get
            {
                return "Autoclave";
            }
        }

        /// <summary>
        /// Gets or sets the text that is drawn when the unit is drawn as a block.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true)]
        [Recordable(true)]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        public String Text
        {
            // Passes straight through to the base text. In block mode, DrawShape draws this text
            // centred in the rectangle.
            get
            {
                return base.Text;
            }
            // This is the change-guard pattern most setters here follow. Nothing happens when the
            // value is equal; otherwise listeners get a changing event before the value is set and
            // a changed event after it, with Invalidate in between so the element is redrawn.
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
        /// Gets or sets how the element is drawn either as a block or as a vessel.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement()]
        public Boolean DrawAsBlock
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
        /// Gets or sets whether the control is visible.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        public Boolean Visible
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
        /// Gets or sets the style used when drawing the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // The comparison goes through the Style getter, which returns base.Style, so a
                // reassignment of the same Style object raises no events.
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
        [CycadElement()]
        public ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Gets or sets the size of the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if (base.Size != value)
                {
                    // The events carry the name "Element Size" rather than the property name.
                    this.RaisePropertyChangingEvent("Element Size", false);
                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Element Size", false);
                }
            }
        }

        /// <summary>
        /// Gets the centre of the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public Point2D Centre
        {
            // Read-only and recomputed from the bounding rectangle on every call, so it follows
            // moves and resizes without being stored.
            get
            {
                return this.BoundingRectangle.Center;
            }
        }

        /// <summary>
        /// Sets the opacity of the element that will be drawn. 
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public Single Opacity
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
        /// Gets or sets the pinpoint of the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement()]
        public ElementPinPoint PinPoint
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

        /// <summary>
        /// Gets the collection of connction points that can be moved, and which can be connected to, by the user.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public ConnectionPointCollection ConnectionPoints
        {
            // Exposes the base collection. OnAddToDiagram fills it with the default points, and
            // PositionCoilPoints and RemoveHeatTransferPoints add and remove heat transfer points
            // in it.
            get
            {
                return base.ConnectionPoints;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets whether the unit represents multiple pieces of equipment
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }
            // Unlike most setters, this one raises both events even when the value is unchanged
            // and does not invalidate. The value appears on the design criteria sheet rather than
            // in the drawing.
            set
            {
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return this.designpt;
            }
            // Replaces only the designpt reference and raises no events. The designPoints
            // collection and ConnectionPoints keep whichever design point object was added to them
            // earlier.
            set
            {
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get { return this.designPoints; }
            // Replaces the whole collection without events. The serializer writes whatever
            // collection is here, and null is written as a count of 0.
            set 
            {
                if (this.designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }

        [Browsable(false)]
        public DataPoint Datapoint
        {
            get
            {
                return this.datapt;
            }
            // OnAddToDiagram creates a new DataPoint every time it runs, replacing any value set
            // here or read from an archive.
            set
            {
                if (this.datapt != value)
                {
                    this.datapt = value;
                }
            }
        }
        [Category("Process Unit")]
        public ConnectionPointCollection Datapoints
        {
            get { return this.dataPoints; }
            // dataPoints has no initializer and is assigned only through this setter, so it reads
            // null until something sets it.
            set
            {
                if (this.dataPoints != value)
                {
                    this.dataPoints = value;
                }
            }
        }

        /// <summary>
        /// Gets a reference to an object of the HeatTransfer Type.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public HeatTransfer HeatTransfer
        {
            // Reading the property copies the HeatTransfer object's own equipment setting into
            // heatTransferEquipment and invalidates. The next PositionConnectionPoints or
            // DrawShape therefore adds or removes coil points to match, and every read schedules a
            // redraw.
            get
            {
                this.heatTransferEquipment = this.heatTransfer.HeatTransferEquipment;
                this.Invalidate();
                return this.heatTransfer;
            }
            set
            {
                // Only the reference is swapped; heatTransferEquipment is not updated until the
                // getter next runs.
                if (this.heatTransfer != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransfer");
                    this.heatTransfer = value;
                    this.RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        /// <summary>
        /// Gets or sets the current heat.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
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
        /// Gets or sets the amount of shaft work done. The value is in Kilojules
        /// if the sign is positive the shaft work is done by the unit, if the sign
        /// is negative the shaft work is done on the unit.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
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

        /// <summary>
        /// The list of names of materials that are present in the flash stream.
        /// </summary>
        /// <value>The reactions.</value>
        [Category("Process Unit")]
        [Browsable(false)]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public ArrayList ComponentsList
        {
            // OnAddToDiagram hands this same list object to the design point. Replacing the list
            // afterwards leaves the design point holding the old one until OnAddToDiagram runs
            // again.
            get { 
                return this.componentsList; 
            }
            set 
            { 
                this.componentsList = value; 
            }
        }
        /// <summary>
        /// Receive the List of Components that are selected during the calculation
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


        [Description("Position of the TagControlPoint")]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            get { return this.pTagControlPointLocation; }
            // Setting the location leaves pTagControlPointOffset untouched, so the next
            // OnSizePositionChanged moves the tag back to centre plus the old offset.
            // MoveElementPointCallback updates the offset before calling this.
            set
            {
                Point2D value1 = value;
                if (this.pTagControlPointLocation != value1)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    // Besides the property events, the location change is wrapped in the element's
                    // size and position events, because the tag is part of what moves on the page.
                    base.RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = value1;
                    base.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D AgitatorTagControlPoint
        {
            get { return this.pAgTagControlPointLocation; }
            // Unlike the equipment tag setter, this raises only property events, and it too leaves
            // the stored offset alone.
            set
            {
                Point2D value1 = value;
                if (this.pAgTagControlPointLocation != value1)
                {
                    this.RaisePropertyChangingEvent("pAgTagControlPoint");
                    this.pAgTagControlPointLocation = value1;
                    this.RaisePropertyChangedEvent("pAgTagControlPoint");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the unit is to be calculated.
        /// </summary>
        [CycadElement()]
        [Category("Calculation")]
        [Description("Set whether the unit is to be calculated.")]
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
        /// Gets or sets the ProcessUnitID value.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        [Description("Gets or sets the ProcessUnitID value.")]
        public int ProcessUnitID
        {
            get
            {
                return this.processUnitID;
            }
            // Raises no change events. The field starts at -1 and is saved and restored with the
            // unit.
            set
            {
                if (this.processUnitID != value)
                {
                    this.processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Returns or sets the type of the process unit (class name).
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement()]
        [ReadOnly(true)]
        public string ProcessType
        {
            get
            {
                // ToString is expected to give a dotted name. The second segment becomes the
                // process type, so "DorvoTec.Autoclave" gives "Autoclave". With no dot,
                // temp[1] does not exist and indexing it throws.
                string pattern = this.ToString();
                string[] temp = new string[2] { "", "" };
                temp = pattern.Split('.');
                // The getter writes its result into processType. EquipmentList and
                // ProcessDesignCriteria fall back to that field, so until this getter has run or a
                // value was loaded or set, the fallback is the empty string.
                this.processType = temp[1];

                return this.processType;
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
        /// Gets or sets the equipment description.
        /// </summary>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescription;
            }
            set
            {
                // Changes are only redrawn; no change events are raised, unlike the property-grid
                // values above.
                if (this.equipmentDescription != value)
                {
                    this.equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the equipment Type.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }
            set
            {
                // While this is empty, EquipmentList and ProcessDesignCriteria fill it from
                // processType, and that copy then stays.
                if (this.equipmentType != value)
                {
                    this.equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Reaction Design or Rating mode
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public eDesignMode DesignMode
        {
            get { return this.designMode; }
            // Only the value is stored: no events and no redraw. XmlProcessUnit writes it under
            // "Design Mode".
            set
            {
                if (this.designMode != value)
                {
                    this.designMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the fraction of feed material that is flashed to the flash material stream (if one exists).
        /// </summary>
        /// <value>The flash fraction.</value>
        [Category("Calculation")]
        [Description("Sets the fraction of the feed material that is flashed to the flash stream (if there is a flash stream).")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public ValueAndPercentage FlashFraction
        {
            get { return flash; }
            // DrawShape does not use this value. XmlProcessUnit writes its percentage and unit as
            // "Flash Fraction".
            set {

                if (this.flash != value)
                {
                    this.RaisePropertyChangingEvent("FlashFraction", true);
                    flash = value;
                    this.RaisePropertyChangedEvent("FlashFraction", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the reactor model.
        /// </summary>
        [Category("Reactions")]
        [Description("Gets or sets the ProcessUnitID value.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return this.reactorModel;
            }
            // Stored without events. XmlProcessUnit writes its name under both "Model" and "Type".
            set
            {
                if (this.reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the equipment tag.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public string EquipmentTag
        {
            get 
            {
                return this.equipmentTag;
            }
            set
            {
                // Invalidate triggers a redraw. DrawText skips the tag when it is empty or a
                // single space.
                if (this.equipmentTag != value)
                {
                    this.equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the agitator tag.
        /// </summary>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string AgitatorTag
        {
            get
            {
                return this.agitatorTag;
            }
            set
            {
                // The new text is kept only while AgitationEquipment is not None; otherwise it is
                // dropped silently. The element is still invalidated whenever the value differs.
                if (this.agitatorTag != value)
                {
                    if ( AgitationEquipment != eAgitatorType.None )
                        this.agitatorTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Adds the two tag handles to the control points the base builds. The base supplies the
        /// collection, so the handles are appended after its own points.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints() {
            ControlPointCollection points = base.BuildControlPoints();
            // Each handle is created once and reused on every rebuild. The callbacks below
            // identify the handles by reference, so a fresh object each time would break those
            // comparisons.
            if (this.pTagControlPoint == null)
            {
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.UserPoint, Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
            }
            points.Add(this.pTagControlPoint);

            if (this.pAgTagControlPoint == null)
            {
                // The agitator handle is green and a size larger than the yellow equipment handle,
                // so the two can be told apart when they overlap.
                this.pAgTagControlPoint = new ControlPoint(ElementPointPositionType.UserPoint, Point2DExtended.Empty);
                this.pAgTagControlPoint.FillColor = System.Drawing.Color.Green;
                this.pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Large2;
            }
            points.Add(this.pAgTagControlPoint);

            return points;
        }

        /// <summary>
        /// Only the two tag handles are answered here. Every other element point goes to the base,
        /// which decides for its own points.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint) {
            if (elementPoint == this.pTagControlPoint)
                return true;
            else if (elementPoint == this.pAgTagControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// The handles hold no position of their own; their on-page location is always read from
        /// the stored tag locations.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint) {
            if (elementPoint == this.pTagControlPoint)
                return this.pTagControlPointLocation;
            else if (elementPoint == this.pAgTagControlPoint)
                return this.pAgTagControlPointLocation;
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every element point, the base ones included, may move, and the requested offset is never
        /// adjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset) {
            return true;
        }

        /// <summary>
        /// Moves the dragged tag and records its new offset from the centre, so later resizes and
        /// moves keep the tag where the user left it.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset) {
            if (elementPoint == this.pTagControlPoint) {
                Point2D tagPoint = this.EquipmentTagControlPoint;
                tagPoint.Offset((Point2D)offset);
                // Example: with a centre of (2, 1) cm, a tag at (2, 2.5) cm dragged by (0.5, 0) cm
                // ends at (2.5, 2.5) cm with an offset of (0.5, 1.5) cm. The offset is set before
                // the location so that centre plus offset equals the new point.
                this.pTagControlPointOffset.X = tagPoint.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = tagPoint.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = tagPoint;
            }
            else if (elementPoint == this.pAgTagControlPoint)
            {
                Point2D AgTagPoint = this.AgitatorTagControlPoint;
                AgTagPoint.Offset((Point2D)offset);
                this.pAgTagControlPointOffset.X = AgTagPoint.X - this.BoundingRectangle.Center.X;
                this.pAgTagControlPointOffset.Y = AgTagPoint.Y - this.BoundingRectangle.Center.Y;
                this.AgitatorTagControlPoint = AgTagPoint;
            }
            // The whole page is redrawn, not just the element, because a tag can lie outside the
            // bounding rectangle. This needs the element to be on a page.
            this.Page.Invalidate();
        }

        /// <summary>
        ///Gets the list of Reactions
        /// </summary>
        /// <value>The reactions.</value>
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [System.Xml.Serialization.XmlIgnore()]
        [Hookable(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public String Reactions
        {
            // There is no setter. The getter only returns the reactions field, which is set once
            // to a fixed label; the reaction data itself lives in ReactionList.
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

                if (this.reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                return null;
            }
            // XmlProcessUnit and ProcessDesignCriteria call methods on this list, so it must not
            // be set to null while those may run.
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
        ///Sets the Autoclave volume overiding the calculated result.
        /// </summary>
        [Category("Calculation")]
        [Description("Autoclave Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public VolumeAndUnit Volume
        {
            get
            {

                return this.volume;
            }
            set
            {

                if (this.volume != value)
                {
                    this.RaisePropertyChangingEvent("Volume", true);
                    this.volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }
            }
        }

        /// <summary>
        ///Sets the Autoclave temperature overiding the calculated result.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Autoclave Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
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
        ///Sets the Autoclave pressure overiding the calculated result.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Autoclave Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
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
        /// Gets or sets the Energy Balance flag (specified or fixed temperature or specified or fixed heat).
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return this.energyBalance;
            }
            set
            {
                // The default is Isothermal. XmlProcessUnit writes the name under "Energy Balance"
                // in the energy balance list.
                if (this.energyBalance != value)
                {
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        [Category("Equipment")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public eAgitatorType AgitationEquipment
        {
            get
            {
                return this.agitationEquipment;
            }
            // Changing the agitator type does not clear agitatorTag. It only affects later
            // AgitatorTag sets and what DrawShape draws.
            set
            {
                if (this.agitationEquipment != value)
                {
                    this.RaisePropertyChangingEvent("AgitationEquipment");
                    this.agitationEquipment = value;
                    this.RaisePropertyChangedEvent("AgitationEquipment");
                }
            }
        }

        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of agitators.")]
        public int AgitatorNumberOf
        {
            get
            {
                return this.agitatorNumberOf;
            }
            // Like NumberOf, this raises events on every set, including unchanged values, and does
            // not redraw.
            set
            {
                this.RaisePropertyChangingEvent("Agitator Number Of", false);
                this.agitatorNumberOf = value;
                this.RaisePropertyChangedEvent("Agitator Number Of", false);
            }
        }

        [Category("Equipment")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public bool CompartmentWalls
        {
            get
            {
                return this.compartmentWalls;
            }
            set
            {
                // Walls are drawn only between mechanical agitators, so with one agitator this has
                // no visible effect.
                if (this.compartmentWalls != value)
                {
                    this.RaisePropertyChangingEvent("CompartmentWalls");
                    this.compartmentWalls = value;
                    this.RaisePropertyChangedEvent("CompartmentWalls");
                    this.Invalidate();
                }
            }
        }

        [Category("Equipment")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public int NumberOfAgitators
        {
            get
            {
                return this.numberAgitators;
            }
            set
            {
                if (this.numberAgitators != value)
                {
                    this.RaisePropertyChangingEvent("Number of Agitators");
                    // Values below 2 are raised to 2. For example, with 3 stored, setting 1 stores
                    // 2; with 2 stored, setting 1 still raises events and stores 2 again. The
                    // field's initial value of 1 and archive values bypass this clamp.
                    if (value < 2)
                    {
                        this.numberAgitators = 2;
                    }
                    else
                    {
                        this.numberAgitators = value;
                    }
                    this.RaisePropertyChangedEvent("Number of Agitators");
                    this.Invalidate();
                }
            }
        }

        [Category("Equipment")]
        public eHeatTransferEquipment HeatTransferEquipment
        {
            get
            {
                return this.heatTransferEquipment;
            }
            set
            {
                // Setting this moves no connection points by itself; the next
                // PositionConnectionPoints or DrawShape adds or removes them. A later read of
                // HeatTransfer may overwrite this value.
                if (this.heatTransferEquipment != value)
                {
                    this.RaisePropertyChangingEvent("Heat Transfer Equipment");
                    this.heatTransferEquipment = value;
                    this.RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }

        [Category("Calculation")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return this.evaporationRate;
            }
            set
            {
                // ProcessDesignCriteria prints the evaporation rate only when its text parses to a
                // non-zero number.
                if (this.evaporationRate != value)
                {
                    this.RaisePropertyChangingEvent("EvaporationRate");
                    this.evaporationRate = value;
                    this.RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        [Category("EnergyBalance")]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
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
        /// Gets or sets the percentage fill of the tank in %.
        /// </summary>
        [Category("Vessel")]
        [Description("Percentage of the total volume that is active")]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        public ValueAndPercentage VolumeUtilisation
        {
            get
            {
                return this.volumeUtilisation;
            }
            set
            {
                if (this.volumeUtilisation != value)
                {
                    this.RaisePropertyChangingEvent("VolumeUtilisation");
                    // ProcessDesignCriteria writes this percentage and unit under "Volume
                    // Utilisation".
                    this.volumeUtilisation = value;
                    this.RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }

        /// <summary>
        /// Gets or sets the materials material of construction model.
        /// </summary>
        /// <value></value>
        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [CycadElement()]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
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
                    // The default is MildSteel. The enum name appears as text in both spreadsheet
                    // exports.
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    this.materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        [Browsable(false)]
        public Reaction ReactionSingle {
            get { return reactionSingle; }
            set { reactionSingle = value; }
        }

        /// <summary>
        /// Runs when the element joins a document. It wires the design point to the component list,
        /// creates the default connection points, places the tags and positions the points.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The design point and this unit now share one list object, so components added to
            // either are seen by both.
            this.designpt.ComponentsList = this.componentsList;

            // The default points, including the design point, are added only when the collection
            // is empty. A unit that already has points keeps them as they are.
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(input2);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(gasOut);
                this.ConnectionPoints.Add(gasIn);
                this.ConnectionPoints.Add(flashOut);
                this.ConnectionPoints.Add(designpt);
             }
            // A new data point replaces any earlier one, including one read from an archive.
            this.datapt = new DataPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.Center);
            this.datapt.Name = "Data Point";
            Point2D center = new Point2D();
            center = this.BoundingRectangle.Center;
            // Tags not yet placed go below the centre; placed ones are kept. For a box 2 cm high,
            // the equipment tag offset is 1.5 cm and the agitator tag offset 2 cm.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2.0 * 1.5;
            // Centre plus offset gives the tag location. For a 4 by 2 cm box centred at (5, 3) cm
            // with no saved offset, the equipment tag lands at (5, 4.5) cm and the agitator tag at
            // (5, 5) cm.
            center.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = center;

            center = this.BoundingRectangle.Center;
            if (this.pAgTagControlPointOffset == new Point2D())
                this.pAgTagControlPointOffset.Y = this.BoundingRectangle.Height / 2.0 * 2.0;
            center.Offset(this.pAgTagControlPointOffset);
            this.pAgTagControlPointLocation = center;

            // Positioning runs after the points were added above, so the coil points can be added
            // alongside them when Coils is selected.
            PositionConnectionPoints();
        }
        /// <summary>
        /// Called when the size of position of the element has changed.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by a default of 4 cm by 2 cm before any tag
            // position is worked out.
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(4.0, MeasurementUnitType.MetricCentimetre), new MeasurementUnit(2.0, MeasurementUnitType.MetricCentimetre));

            // Converting the rectangle and its centre to centimetres makes the offset sums below
            // add like units.
            this.BoundingRectangle.SetUnitType(MeasurementUnitType.MetricCentimetre);
            this.BoundingRectangle.Center.SetUnitType(IxdaLio.CycadDOM.Measurement.MeasurementUnitType.MetricCentimetre);

            // Each tag is put back at centre plus its stored offset. Example: moving the centre
            // from (5, 3) to (7, 3) cm with an offset of (0, 1.5) cm moves the equipment tag from
            // (5, 4.5) to (7, 4.5) cm.
            Point2D offset = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            offset.X += this.pTagControlPointOffset.X;
            offset.Y += this.pTagControlPointOffset.Y;
            this.pTagControlPointLocation = offset;

            Point2D offsetAgitator = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            offsetAgitator.X += this.pAgTagControlPointOffset.X;
            offsetAgitator.Y += this.pAgTagControlPointOffset.Y;
            this.pAgTagControlPointLocation = offsetAgitator;

            // The page is invalidated only when the element is on one; the event can fire before
            // the element is placed.
            if (this.Page != null)
                this.Page.Invalidate();

        }

        /// <summary>
        /// Sets each stream point's offset in centimetres and then adds or removes the heat
        /// transfer points according to heatTransferEquipment.
        /// </summary>
        private void PositionConnectionPoints()
        {
            Point2D locn = new Point2D();
            // Returns early, touching nothing, when input1 is null.
            if (this.input1 == null)
            {
                return;
            }

            // input1 and output1 get zero offsets. input2 and gasIn are shifted 0.25 and 0.5 cm,
            // gasOut -0.5 cm, and flashOut (-0.4, 0.7) cm.
            locn.X = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
            locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
            this.input1.Offset = new Point2DExtended(locn);

            locn.X = new MeasurementUnit(0.25, MeasurementUnitType.MetricCentimetre);
            locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
            this.input2.Offset = new Point2DExtended(locn);

            locn.X = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
            locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
            this.output1.Offset = new Point2DExtended(locn);

            locn.X = new MeasurementUnit(0.5, MeasurementUnitType.MetricCentimetre);
            locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
            this.gasIn.Offset = new Point2DExtended(locn);

            locn.X = new MeasurementUnit(-0.5, MeasurementUnitType.MetricCentimetre);
            locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
            this.gasOut.Offset = new Point2DExtended(locn);

            locn.X = new MeasurementUnit(-0.4, MeasurementUnitType.MetricCentimetre);
            locn.Y = new MeasurementUnit(0.7, MeasurementUnitType.MetricCentimetre);
            this.flashOut.Offset = new Point2DExtended(locn);

            // None removes every heat transfer point and Coils adds and places the pair. Any other
            // value leaves the heat transfer points as they are.
            switch (this.heatTransferEquipment)
            {
                case eHeatTransferEquipment.None:
                    {
                        RemoveHeatTransferPoints();
                        break;
                    }
                case eHeatTransferEquipment.Coils:
                    {
                        PositionCoilPoints();
                        break;
                    }
            }
        }

        /// <summary>
        /// Makes sure the coil inlet and outlet exist, sets their offsets from the bottom centre,
        /// and adds them to ConnectionPoints once. It runs on every vessel draw with coils, so it
        /// must stay safe to repeat.
        /// </summary>
        private void PositionCoilPoints()
        {
            Point2D locn = new Point2D();
            MeasurementUnit offset = new MeasurementUnit();
            // offset is half the rectangle's width and scales both coil point positions.
            offset = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2.0;

            // These fields start with instances from their initializers or from deserialization,
            // so new points are only created here after something has cleared them.
            if (this.heatTransferPtIn == null)
            {
                this.heatTransferPtIn = new HeatTransferPoint(IxdaLio.CycadDOM.ConnectionPointType.Input, IxdaLio.CycadDOM.ElementPointPositionType.BottomCenter);
                this.heatTransferPtIn.Name = "Heat Transfer Inlet";
            }
            if (this.heatTransferPtOut == null)
            {
                this.heatTransferPtOut = new HeatTransferPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.BottomCenter);
                this.heatTransferPtOut.Name = "Heat Transfer Outlet";
            }

            if (this.heatTransferPtIn != null)
            {
                locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
                locn.X = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
                // The terms are evaluated left to right: 0 − offset/4 + offset/8 − offset/16. For
                // a 4 cm wide box, offset is 2 cm and the inlet sits at −0.375 cm.
                locn.X = locn.X - offset / 4 + offset / 8 - offset / 16;
                this.heatTransferPtIn.Offset = new Point2DExtended(locn);
            
                // The Contains check stops repeated calls from adding the same point twice.
                if (!this.ConnectionPoints.Contains(this.heatTransferPtIn))
                {
                    this.heatTransferPtIn.Name = "Heat Transfer Inlet";
                    this.ConnectionPoints.Add(this.heatTransferPtIn);
                }
            }

            if (this.heatTransferPtOut != null)
            {
                locn.Y = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
                locn.X = new MeasurementUnit(0.0, MeasurementUnitType.MetricCentimetre);
                // offset*3 is evaluated before the division by 4. For a 4 cm wide box this gives
                // 1.5 − 0.125 = 1.375 cm for the outlet.
                locn.X = locn.X + offset * 3 / 4 - offset / 16;
                this.heatTransferPtOut.Offset = new Point2DExtended(locn);

                if (!this.ConnectionPoints.Contains(this.heatTransferPtOut))
                {
                    this.heatTransferPtOut.Name = "Heat Transfer Outlet";
                    this.ConnectionPoints.Add(this.heatTransferPtOut);
                }
            }
        }

        private void RemoveHeatTransferPoints()
        {
            // The loop walks backwards so that removing an item does not shift the next one into
            // an index already visited. The heatTransferPtIn and heatTransferPtOut fields keep
            // their objects, so a later PositionCoilPoints adds the same points back.
            for (int i = this.ConnectionPoints.Count - 1; i >= 0; i--)
            {
                ConnectionPoint cp = this.ConnectionPoints[i];
                if ( cp is HeatTransferPoint )
			    {
                    this.ConnectionPoints.Remove(cp);
			    }
            }
        }

        /// <summary>
        /// Draws the shape of the element on the drawing page using the specified engine and style.
        /// </summary>
        /// <param name="engine">The rendering engine.</param>
        protected override void DrawShape(IRenderEngine engine)
        {   //Draw a bounding rectangle with the text when the unit is drawn as a block
            // In block mode, the rectangle is filled and outlined, Text is drawn over the whole
            // rectangle, and none of the vessel, agitator or coil drawing happens.
            if (this.drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);

                IRenderGraphics graph = engine.Graphics;

                Angle rotation = new Angle(0);

                // The graphics state is saved before the transform is set and restored after the
                // text, so the rotation does not leak into later drawing.
                IRenderGraphicsState state = graph.SaveState();
                TransformOperationQueue transform = new TransformOperationQueue();
                Point2D center = new Point2D();
                ParagraphText para = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (para != null)
                {
                    Size2D textSize = Rendering.MeasureString(engine, (para).Text);
                    Rectangle2D rect = new Rectangle2D(this.BoundingRectangle.Center.X - textSize.Width / 2, this.BoundingRectangle.Center.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    (para).BoundingRectangle = this.BoundingRectangle;
                    center = (para).BoundingRectangle.Center;
                    // The rotation angle is 0, so the transform leaves the text upright at the
                    // rectangle centre.
                    transform.Enqueue(new TransformRotate(rotation, center));

                    graph.Transform = transform.GetCompositeMatrix(graph.UnitType);

                    Point2D realposn = new Point2D();
                    realposn.X = para.BoundingRectangle.Center.X;
                    realposn.Y = para.BoundingRectangle.Center.Y;
                    realposn = this.GetTransformedPoint(realposn);
                    // The text box is given the element's full size, centred on the transformed
                    // centre, replacing the measured text size computed above.
                    rect = new Rectangle2D(realposn.X - this.BoundingRectangle.Width / 2, realposn.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                    para.BoundingRectangle = rect;
                    CoordinateConverter.WorldToPage(this, para).RenderFill(graph);                        
                }
                graph.RestoreState(state);
                return;
            }

            MeasurementUnit height = new MeasurementUnit();
            // height is 1.2 times the box height and sets the size of the rounded ends. For a 4 by
            // 2 cm box, height is 2.4 cm, so each end starts 0.4 cm in from the side.
            height = this.BoundingRectangle.Height * 1.2;

            Point2D top1 = new Point2D();
            top1.Y = this.BoundingRectangle.Top;
            top1.X = this.BoundingRectangle.Left + height / 6;

            Point2D top2 = new Point2D();
            top2.Y = this.BoundingRectangle.Top;
            top2.X = this.BoundingRectangle.Right - height / 6;

            Point2D bottom1 = new Point2D();
            bottom1.Y = this.BoundingRectangle.Bottom;
            bottom1.X = this.BoundingRectangle.Left + height / 6;

            Point2D bottom2 = new Point2D();
            bottom2.Y = this.BoundingRectangle.Bottom;
            bottom2.X = this.BoundingRectangle.Right - height / 6;

            // Each end is drawn as half of an ellipse in a rectangle height/3 wide (0.8 cm in the
            // example) spanning the full box height. The Y expression reduces to the top edge.
            Rectangle2D rectLeft = new Rectangle2D(top1.X - height / 6, bottom1.Y - bottom1.Y + top1.Y, height / 3, bottom1.Y - top1.Y);
            Rectangle2D rectRight = new Rectangle2D(top2.X - height / 6, bottom1.Y - bottom1.Y + top1.Y, height / 3, bottom1.Y - top1.Y);

            // The outline runs top line left to right, right end from 270° through 180°, bottom
            // line right to left, then left end from 90° through 180°, so the pieces join into one
            // closed vessel shape.
            Polyspline fill = new Polyspline();
            Line line1 = new Line(top1, top2);
            Arc arcTop = new Arc(rectRight, Angle.StraightAngle * 1.5F, Angle.StraightAngle);
            Line line3 = new Line(bottom2, bottom1);
            Arc arcBottom = new Arc(rectLeft, Angle.RightAngle, Angle.StraightAngle);

            fill.AddToTail(line1);
            fill.AddToTail(arcTop);
            fill.AddToTail(line3);
            fill.AddToTail(arcBottom);

            Rendering.FillGeometryPrimitive(engine, fill);
            Rendering.DrawGeometryPrimitive(engine, fill);

            // Agitator
            using (Style pstyle = new Style())
            {

                MeasurementUnit outlineWeight = new MeasurementUnit(0.5, MeasurementUnitType.MetricCentimetreThou);
                pstyle.OutlineProperties.Weight = new LineWeight(outlineWeight);
                engine.Graphics.SetStyle(pstyle);

                // Mechanical draws a shaft, impeller and drive box for each agitator. Pneumatic
                // and any other value draw no agitator.
                switch (this.agitationEquipment)
                {
                    case eAgitatorType.Mechanical:
                        {
                            MeasurementUnit d = new MeasurementUnit();
                            d = this.BoundingRectangle.Height / 2;
                            for (int i = 0; i < this.numberAgitators; i++)
                            {
                                MeasurementUnit axis = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                MeasurementUnit width = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                width = this.BoundingRectangle.Width - height / 3;
                                // Agitators are spaced evenly across the straight part of the
                                // vessel. For a 4 by 2 cm box with 2 agitators, the straight width
                                // is 3.2 cm, so the shafts stand 1.2 and 2.8 cm in from the left
                                // edge.
                                axis = i * ((this.BoundingRectangle.Width - height / 3) / this.numberAgitators) + (width / this.numberAgitators) / 2 + this.BoundingRectangle.Left + height / 6;
                                Point2D rotor = new Point2D();
                                rotor.X = axis;
                                // With d equal to half the box height (1 cm in the example), the
                                // shaft runs from Top − 1 cm to Bottom − 0.5 cm.
                                rotor.Y = (bottom2.Y - d / 2);

                                Point2D rotor1 = new Point2D();
                                rotor1.X = axis;
                                rotor1.Y = top2.Y - d;

                                if (this.heatTransferEquipment == eHeatTransferEquipment.Coils)
                                {
                                    // With coils fitted, the impeller end of the shaft moves a
                                    // further d/4 (0.25 cm) away from the bottom, clear of the
                                    // coil drawing.
                                    rotor.Y = rotor.Y - d / 4;
                                }

                                Rendering.DrawLine(engine, rotor1, rotor);

                                MeasurementUnit dial = new MeasurementUnit();
                                dial = this.BoundingRectangle.Height / 10;
                                // Two half-circles of diameter height/10 of the box, set d/3
                                // either side of the shaft, form the impeller hubs; the two
                                // crossing lines below form its blades.
                                Rectangle2D lefthub = new Rectangle2D(rotor.X - d / 3 - dial, rotor.Y - dial / 2, dial, dial);
                                Rectangle2D righthub = new Rectangle2D(rotor.X + d / 3, rotor.Y - dial / 2, dial, dial);
                                Rendering.DrawArc(engine, righthub, Angle.StraightAngle * 1.5F, Angle.StraightAngle);
                                Rendering.DrawArc(engine, lefthub, Angle.RightAngle, Angle.StraightAngle);

                                //rotor blade
                                Point2D t = new Point2D();
                                t.X = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                t.Y = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);

                                Point2D t1 = new Point2D();
                                t1.X = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                t1.Y = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                t.X = rotor.X - d / 3 - dial / 2;
                                t.Y = rotor.Y - dial / 2;
                                t1.X = rotor.X + d / 3 + dial / 2;
                                t1.Y = rotor.Y + dial / 2;
                                Rendering.DrawLine(engine, t, t1);
                                t.X = rotor.X - d / 3 - dial / 2;
                                t.Y = rotor.Y + dial / 2;
                                t1.X = rotor.X + d / 3 + dial / 2;
                                t1.Y = rotor.Y - dial / 2;
                                Rendering.DrawLine(engine, t, t1);

                                MeasurementUnit dialWidth = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                dialWidth = this.BoundingRectangle.Height / 30;
                                MeasurementUnit thickness = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                // Both sizes are one thirtieth of the box height, about 0.067 cm
                                // for a 2 cm box. That makes the drive box 6 thicknesses (0.4 cm)
                                // wide and 6.5 dial widths (about 0.43 cm) deep.
                                thickness = this.BoundingRectangle.Height / 30;
                                MeasurementUnit lineY = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                lineY = rotor1.Y + new MeasurementUnit(0.025, MeasurementUnitType.MetricCentimetre);
                                //rotor blade top
                                t = new Point2D();
                                t.X = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                t.Y = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);

                                t1 = new Point2D();
                                t1.X = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);
                                t1.Y = new MeasurementUnit(0, MeasurementUnitType.MetricCentimetre);

                                t.X = rotor1.X - 3 * thickness;
                                t.Y = lineY;
                                t1.X = rotor1.X + 3 * thickness;
                                t1.Y = lineY;
                                Line topLine = new Line(t, t1);

                                t.X = rotor1.X + 3 * thickness;
                                t.Y = lineY;
                                t1.X = rotor1.X + 3 * thickness;
                                t1.Y = lineY + 5 * dialWidth;
                                Line topSide = new Line(t, t1);

                                t.X = rotor1.X + 3 * thickness;
                                t.Y = lineY + 5 * dialWidth;
                                t1.X = rotor1.X + 2 * thickness;
                                t1.Y = lineY + 6.5 * dialWidth;
                                Line topSide1 = new Line(t, t1);

                                t.X = rotor1.X + 2 * thickness;
                                t.Y = lineY + 6.5 * dialWidth;
                                t1.X = rotor1.X - 2 * thickness;
                                t1.Y = lineY + 6.5 * dialWidth;
                                Line topBottom = new Line(t, t1);

                                t.X = rotor1.X - 2 * thickness;
                                t.Y = lineY + 6.5 * dialWidth;
                                t1.X = rotor1.X - 3 * thickness;
                                t1.Y = lineY + 5 * dialWidth;
                                Line topSide2 = new Line(t, t1);

                                t.X = rotor1.X - 3 * thickness;
                                t.Y = lineY + 5 * dialWidth;
                                t1.X = rotor1.X - 3 * thickness;
                                t1.Y = lineY;
                                Line topSide3 = new Line(t, t1);

                                Polyspline hub = new Polyspline();
                                hub.AddToTail(topLine);
                                hub.AddToTail(topSide);
                                hub.AddToTail(topSide1);
                                hub.AddToTail(topBottom);
                                hub.AddToTail(topSide2);
                                hub.AddToTail(topSide3);
                                // The six lines trace the drive box outline; closing the figure
                                // lets it be filled as well as outlined.
                                hub.CloseFigure(engine);

                                Rendering.FillGeometryPrimitive(engine, hub);
                                Rendering.DrawGeometryPrimitive(engine, hub);

                                t.X = rotor1.X - 3 * thickness;
                                t.Y = lineY + thickness;
                                t1.X = rotor1.X + 3 * thickness;
                                t1.Y = lineY + thickness;
                                Rendering.DrawLine(engine, t, t1);
                                t.X = rotor1.X - 3 * thickness;
                                t.Y = lineY + 5 * dialWidth;
                                t1.X = rotor1.X + 3 * thickness;
                                t1.Y = lineY + 5 * dialWidth;
                                Rendering.DrawLine(engine, t, t1);

                                // A wall goes halfway between this shaft and the next, running
                                // from the bottom up 0.66 of the box height. The last agitator is
                                // skipped, so n agitators give n − 1 walls.
                                if (this.compartmentWalls && i < this.numberAgitators -1)
                                {
                                    t.X = axis + width / this.numberAgitators / 2;
                                    t.Y = bottom1.Y;
                                    t1.X = axis + width / this.numberAgitators / 2;
                                    t1.Y = bottom1.Y - this.BoundingRectangle.Height * 0.66;
                                    Rendering.DrawLine(engine, t, t1);
                                }
                            }
                            break;
                        }
                    case eAgitatorType.Pneumatic:
                        break;
                } //switch agitator type
                // The points are re-synced on every draw, so the connection point collection
                // follows heatTransferEquipment after any redraw, even when only that setting
                // changed.
                switch (this.heatTransferEquipment)
                {
                    case eHeatTransferEquipment.None:
                        {
                            RemoveHeatTransferPoints();
                            break;
                        }
                    case eHeatTransferEquipment.Coils:
                        {
                            PositionCoilPoints();
                            // The coil starts height/4 + height/16 in from the right end of the
                            // bottom line and rises height/5. With height 2.4 cm that is 1.15 cm
                            // in and 0.48 cm up.
                            Point2D c = new Point2D(bottom2.X - height / 4 - height / 16, bottom2.Y);
                            Point2D d = new Point2D(c.X, c.Y - height / 5);
                            // Each of the seven steps moves height/8 (0.3 cm in the example) to
                            // the left, so the coil spans 2.1 cm before dropping back to the
                            // bottom line.
                            Point2D d1 = new Point2D(d.X - height / 8, d.Y - height / 8);
                            Point2D d2 = new Point2D(d1.X - height / 8, d.Y);
                            Point2D d3 = new Point2D(d2.X - height / 8, d.Y - height / 8);
                            Point2D d4 = new Point2D(d3.X - height / 8, d.Y);
                            Point2D d5 = new Point2D(d4.X - height / 8, d.Y - height / 8);
                            Point2D d6 = new Point2D(d5.X - height / 8, d.Y);
                            Point2D d7 = new Point2D(d6.X - height / 8, d.Y - height / 8);
                            Point2D d8 = new Point2D(d7.X, d.Y);
                            Point2D d9 = new Point2D(d8.X, c.Y);

                            Rectangle2D r1 = new Rectangle2D(d1.X, d1.Y, height / 8, height / 8);
                            Rectangle2D r2 = new Rectangle2D(d2.X, d2.Y, height / 8, height / 8);
                            Rectangle2D r3 = new Rectangle2D(d3.X, d3.Y, height / 8, height / 8);
                            Rectangle2D r4 = new Rectangle2D(d4.X, d4.Y, height / 8, height / 8);
                            Rectangle2D r5 = new Rectangle2D(d5.X, d5.Y, height / 8, height / 8);
                            Rectangle2D r6 = new Rectangle2D(d6.X, d6.Y, height / 8, height / 8);
                            Rectangle2D r7 = new Rectangle2D(d7.X, d7.Y, height / 8, height / 8);

                            Polyspline fillCoils = new Polyspline();
                            Line line1Coils = new Line(c, d);
                            // Alternating sweep signs make consecutive half-circles bulge opposite
                            // ways, giving the wavy coil; the path is outlined only, not filled.
                            Arc arc11 = new Arc(r1, 0, -Angle.StraightAngle);
                            Arc arc2 = new Arc(r2, 0, Angle.StraightAngle);
                            Arc arc3 = new Arc(r3, 0, -Angle.StraightAngle);
                            Arc arc4 = new Arc(r4, 0, Angle.StraightAngle);
                            Arc arc5 = new Arc(r5, 0, -Angle.StraightAngle);
                            Arc arc6 = new Arc(r6, 0, Angle.StraightAngle);
                            Arc arc7 = new Arc(r7, 0, -Angle.StraightAngle);

                            Line line4Coils = new Line(d8, d9);

                            fillCoils.AddToTail(line1Coils);
                            fillCoils.AddToTail(arc11);
                            fillCoils.AddToTail(arc2);
                            fillCoils.AddToTail(arc3);
                            fillCoils.AddToTail(arc4);
                            fillCoils.AddToTail(arc5);
                            fillCoils.AddToTail(arc6);
                            fillCoils.AddToTail(arc7);
                            fillCoils.AddToTail(line4Coils);

                            Rendering.DrawGeometryPrimitive(engine, fillCoils);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Draws the equipment tag and the agitator tag of the element.
        /// </summary>
        /// <param name="engine">The rendering engine.</param>
        protected override void DrawText(IRenderEngine engine)
        {
            // An empty or single-space tag is not drawn at all, so no empty box appears.
            if (this.equipmentTag != "" && this.equipmentTag != " ")
            {
                RotateTag(engine);
            }
            if (this.agitatorTag != "" && this.agitatorTag != " ")
            {
                RotateAgitatorTag(engine);
            }
        }

        //Draws the equipment tag in an outlined box centred on its control point.
        private void RotateTag(IRenderEngine engine)
        {
            // The tag uses its own temporary style, with the font copied from the element's style,
            // so the tag text matches the element's font without changing the element's style.
            using (Style style = new Style())
            {

                style.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;


                LineWeight mythin = LineWeight.Thin;
                style.OutlineProperties.Weight = mythin;

                using (Font text = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = text;

                    engine.Graphics.SetStyle(style);

                    IRenderGraphics graph = engine.Graphics;
                    ParagraphText label = new ParagraphText("", Rectangle2D.Empty);
                    label.Text = this.equipmentTag;
                    Size2D labelSize = Rendering.MeasureString(engine, this.equipmentTag);
                    // The box is exactly the measured text size, centred on the tag control point.
                    label.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - labelSize.Width / 2, this.EquipmentTagControlPoint.Y - labelSize.Height / 2, labelSize.Width, labelSize.Height);

                    Angle rotation = new Angle(0);

                    IRenderGraphicsState state = graph.SaveState();
                    TransformOperationQueue transform = new TransformOperationQueue();
                    Point2D center = new Point2D();
                    if (label != null)
                    {
                        center = CoordinateConverter.WorldToPage(this, label.BoundingRectangle.Center);
                    }

                    if (label == null)
                        return;
                    // The rotation angle is 0 about the label centre, so the composite transform
                    // keeps the tag upright; the saved state is restored after drawing.
                    transform.Enqueue(new TransformRotate(rotation, center));

                    graph.Transform = transform.GetCompositeMatrix(graph.UnitType);
                    graph.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.MetricCentimetreThou));

                    // The text is filled first and its bounding box outlined afterwards, both
                    // converted from world to page coordinates.
                    CoordinateConverter.WorldToPage(this, label).RenderFill(graph);
                    CoordinateConverter.WorldToPage(this, label.BoundingRectangle).RenderOutline(graph);
                    graph.RestoreState(state);
                }
            }
        }

        //Draws the agitator tag in an outlined box centred on its control point.
        private void RotateAgitatorTag(IRenderEngine engine)
        {
            // Same steps as RotateTag, but for agitatorTag at the agitator control point. The
            // temporary style's outline weight is not set to thin before it is applied.
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;

                using (Font text = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = text;

                    engine.Graphics.SetStyle(style);

                    IRenderGraphics graph = engine.Graphics;
                    ParagraphText label = new ParagraphText("", Rectangle2D.Empty);
                    label.Text = this.agitatorTag;
                    Size2D labelSize = Rendering.MeasureString(engine, this.agitatorTag);
                    label.BoundingRectangle = new Rectangle2D(
                        this.AgitatorTagControlPoint.X - labelSize.Width / 2,
                        this.AgitatorTagControlPoint.Y - labelSize.Height / 2,
                        labelSize.Width, labelSize.Height);

                    Angle rotation = new Angle(0);

                    IRenderGraphicsState state = graph.SaveState();
                    TransformOperationQueue transform = new TransformOperationQueue();
                    Point2D center = new Point2D();
                    if (label != null)
                    {
                        center = CoordinateConverter.WorldToPage(this, label.BoundingRectangle.Center);
                    }

                    if (label == null)
                        return;
                    transform.Enqueue(new TransformRotate(rotation, center));

                    graph.Transform = transform.GetCompositeMatrix(graph.UnitType);
                    graph.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.MetricCentimetreThou));

                    CoordinateConverter.WorldToPage(this, label).RenderFill(graph);
                    CoordinateConverter.WorldToPage(this, label.BoundingRectangle).RenderOutline(graph);
                    graph.RestoreState(state);
                }
            }
        }

        /// <summary>
        /// Builds a ParameterList element under node, with the unit's parameters, an
        /// EnergyBalanceList child and the reactions, and appends it to node only after all its
        /// children are in place.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            XmlElement itemNode = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlNode(itemNode, "Model", this.reactorModel.ToString());
            xml.AppendXmlNode(itemNode, "EquipmentTag", this.equipmentTag);
            xml.AppendXmlNode(itemNode, "Type", this.reactorModel.ToString());
            xml.AppendXmlParameterNode(itemNode, "Design Mode", this.designMode.ToString(), "");
            // Volume carries both its total and its liquid figure. Each unit-and-value field used
            // here must be non-null.
            xml.AppendXmlParameterUtilNode(itemNode, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            xml.AppendXmlParameterNode(itemNode, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xml.AppendXmlParameterNode(itemNode, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            xml.AppendXmlParameterNode(itemNode, "Volume Utilisation", this.VolumeUtilisation.Percentage, this.VolumeUtilisation.Unit);
            xml.AppendXmlParameterSwitchNode(itemNode, "Evaporation Rate", this.evaporationRate.EvaporationRate, this.evaporationRate.Unit, this.evaporationRate.OffGasSaturated.ToString());
            xml.AppendXmlParameterNode(itemNode, "Flash Fraction", this.flash.Percentage, this.flash.Unit);
            // A fresh EvaporationRateAndUnit is used only to call its writer, which is given this
            // unit's evaporationRate; the same holds for the heat transfer, heat loss and shaft
            // work writers below.
            EvaporationRateAndUnit evap = new EvaporationRateAndUnit();
            evap.XmlWriteEvaporation(this.evaporationRate, itemNode);
            // Energy Balance List
            XmlElement eBalList = itemNode.OwnerDocument.CreateElement("EnergyBalanceList");
            xml.AppendXmlParameterNode(eBalList, "Energy Balance", this.energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(eBalList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

            HeatTransfer heat = new HeatTransfer();
            heat.XmlHeatTransfer(this.heatTransfer, eBalList);
            EnergyLoss heatLoss = new EnergyLoss();
            heatLoss.XmlHeatLoss(this.heatloss, eBalList);
            Shaftwork shaftWork = new Shaftwork();
            shaftWork.XmlShaftwork(this.shaftWork, eBalList);

            // The energy balance list is appended before the reactions are written, so it comes
            // first inside ParameterList.
            itemNode.AppendChild(eBalList);

            //Reactions
            this.reactionExtList.XmlWriteReactions(itemNode);

            node.AppendChild(itemNode);
        }

        /// <summary>
        /// Fills one spreadsheet row from column col + 1 through col + 11, in this order: type,
        /// volume, temperature, pressure, inflow volume, design volume, materials, mass in, mass
        /// out, their difference and heat duty. It returns the row unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int c = col;
            int r = row;

            c++;

            // An empty equipment type is filled from processType here, and the filled value stays
            // on the unit.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            shv.Cells[r, c].Text = this.equipmentType;

            c++;

            shv.Cells[r, c].Text = this.Volume.Volume + ", " + this.Volume.Unit;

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
            double massin = 0;
            double massout = 0;
            // The three mass cells share one number cell type that shows 4 decimal places.
            NumberCellType nc = new NumberCellType();
            nc.DecimalPlaces = 4;
            c++;
            massin = this.MassToUnit();
            shv.Cells[r, c].Value = MassToUnit();
            shv.Cells[r, c].CellType = nc;

            c++;
            massout = this.MassFromUnit();
            shv.Cells[r, c].Value = massout;
            shv.Cells[r, c].CellType = nc;

            c++;
            // Mass out minus mass in. For 10 in and 9.5 out the cell shows -0.5000.
            shv.Cells[r, c].Value = massout - massin;
            shv.Cells[r, c].CellType = nc;

            c++;
            shv.Cells[r, c].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
            return r;
        }

        /// <summary>
        /// Each helper creates a new MassAndEnergyFlowsProcessUnit and passes this unit to it; the
        /// helpers keep no state between calls.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit data = new MassAndEnergyFlowsProcessUnit();
            return data.MassToUnit(this);
        }
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit data = new MassAndEnergyFlowsProcessUnit();
            return data.MassFromUnit(this);
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit data = new MassAndEnergyFlowsProcessUnit();
            return data.VolumeToUnit(this).ToString();
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit data = new MassAndEnergyFlowsProcessUnit();
            return data.VolumeDesignToUnit(this).ToString();
        }

        /// <summary>
        /// Writes the design criteria block starting two rows below row. It has three underlined
        /// sections with labels in column 1, values in column 3 and units in column 4, followed by
        /// the reactions, and returns the row after the last one used.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int r = 0;
            r = row;

            r++;
            // Example: for row 10, the Equipment heading goes on 12, its entries on 13 to 19,
            // Operating Conditions on 21 to 23, and Mass Balance on 25, with the evaporation rate
            // on 26 when it is shown.
            r++;

            pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Equipment";
            r++;
            pdc.Cells[r, 1].Text = "Type";
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            pdc.Cells[r, 3].Text = this.equipmentType;
            r++;

            pdc.Cells[r, 1].Text = "Number of units";
            pdc.Cells[r, 3].Text = this.numberOf.ToString();

            r++;
            pdc.Cells[r, 1].Text = "Agitation";
            pdc.Cells[r, 3].Text = this.AgitationEquipment.ToString();
            r++;
            pdc.Cells[r, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[r, 3].Text = this.heatTransferEquipment.ToString();
            r++;
            pdc.Cells[r, 1].Text = "Volume";
            pdc.Cells[r, 3].Text = this.Volume.Volume;
            pdc.Cells[r, 4].Text = this.Volume.Unit;

            r++;
            pdc.Cells[r, 1].Text = "Volume Utilisation";
            pdc.Cells[r, 3].Text = this.volumeUtilisation.Percentage;
            pdc.Cells[r, 4].Text = this.volumeUtilisation.Unit;

            r++;
            pdc.Cells[r, 1].Text = "Materials Of Construction";
            pdc.Cells[r, 3].Text = materialsOfConstruction.ToString();

            r++;
            r++;

            pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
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

            pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Mass Balance";
            double d = 0;
            // Text that does not parse leaves d at 0, so both unparsable and zero rates are left
            // out.
            double.TryParse(this.evaporationRate.EvaporationRate, out d);
            if ( d != 0)
            {
                r++;
                pdc.Cells[r, 1].Text = "Evaporation Rate";
                pdc.Cells[r, 3].Text = this.evaporationRate.EvaporationRate; 
                pdc.Cells[r, 4].Text = this.evaporationRate.Unit;
            }

            // Right alignment covers every row from row to the last one written so far; the
            // reaction rows added afterwards are not included.
            for (int i = row; i <= r; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            // The reaction writer continues from r and returns the last row it used; one more row
            // is added as spacing.
            r = this.reactionExtList.WriteReactionsPDC(r, pdc, this.reactionExtList.ReactionList);
            r++;

            return r;
        }

        /// <summary>
        /// In-place text editing is turned off; block text is changed only through the Text
        /// property.
        /// </summary>
        public override Boolean CanEditText()
        {
            return false;
        }

        #region Local Data

        private bool drawAsBlock = false;
        private Reaction reactionSingle;

        private bool compartmentWalls = false;
        private ConnectionPointCollection heatTransferPoints;
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// The tag offsets are measured from the bounding-rectangle centre and are what keep the
        /// tags in place through moves and resizes.
        /// </summary>
        private Point2D pTagControlPointOffset;
        private ControlPoint pAgTagControlPoint;
        private Point2D pAgTagControlPointOffset;
        private int agitatorNumberOf = 0;
        /// <summary>
        /// Owned design point collection, created in the default constructor or during
        /// deserialization.
        /// </summary>
        private ConnectionPointCollection designPoints;
        private DataPoint datapt;
        private ConnectionPointCollection dataPoints;

        private Boolean active = true;
        private ValueAndPercentage flash = new ValueAndPercentage();
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        private ArrayList componentsList = new System.Collections.ArrayList();
        private ArrayList selectedList = new System.Collections.ArrayList();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage volumeUtilisation= new ValueAndPercentage();
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eReactorModel reactorModel = eReactorModel.PlugFLow;
        private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction=eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// The default stream points, added by OnAddToDiagram only when the element has no
        /// connection points yet.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPoint input1 = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Input, IxdaLio.CycadDOM.ElementPointPositionType.MiddleLeft, "Inlet1");
        private IxdaLio.CycadDOM.ConnectionPoint input2 = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Input, IxdaLio.CycadDOM.ElementPointPositionType.TopLeft, "Inlet2");
        private IxdaLio.CycadDOM.ConnectionPoint output1 = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.MiddleRight, "Outlet");
        private IxdaLio.CycadDOM.ConnectionPoint gasIn = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Input, IxdaLio.CycadDOM.ElementPointPositionType.BottomLeft, "Gas In");
        private IxdaLio.CycadDOM.ConnectionPoint gasOut = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.TopRight, "Vent");
        private IxdaLio.CycadDOM.ConnectionPoint flashOut = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.TopRight, "Flash");
        /// <summary>
        /// Starts at 1 even though the NumberOfAgitators setter never stores less than 2.
        /// </summary>
        private int numberAgitators = 1;
        private EnergyLoss heatloss = new EnergyLoss();
        private HeatTransfer heatTransfer = new HeatTransfer();
        private Shaftwork shaftWork = new Shaftwork();
        /// <summary>
        /// The coil inlet and outlet are kept across removals, so switching heat transfer equipment
        /// back to Coils re-adds these same objects.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(IxdaLio.CycadDOM.ConnectionPointType.Input, IxdaLio.CycadDOM.ElementPointPositionType.BottomCenter, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.BottomCenter, "Heat Transfer Outlet");

        /// <summary>
        /// Both tags start at (0.5, 0.5) cm until OnAddToDiagram or deserialization places them
        /// relative to the centre.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new IxdaLio.CycadDOM.Geometry2D.Point2D(0.5, 0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.MetricCentimetre);
        private int numberOf = 1;
        private IxdaLio.CycadDOM.Geometry2D.Point2D pAgTagControlPointLocation = new IxdaLio.CycadDOM.Geometry2D.Point2D(0.5, 0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.MetricCentimetre);
        private string agitatorTag = "";
        /// <summary>
        /// The design point added to designPoints by the default constructor and to
        /// ConnectionPoints by OnAddToDiagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(IxdaLio.CycadDOM.ConnectionPointType.Input, IxdaLio.CycadDOM.ElementPointPositionType.Center, "Design Point");
        /// <summary>
        /// -1 until a process unit ID is set.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        #endregion
    }
}
