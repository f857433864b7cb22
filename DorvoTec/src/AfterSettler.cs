/*
 * Represents a settler process unit as a diagram element that can be drawn, moved, saved and
 * exported. It holds the unit's settings: vessel volume, temperature, pressure, reactions,
 * energy-balance objects, entrainments and equipment details. It draws itself either as a labelled
 * block or as a box with a corner mark, with a movable equipment tag kept at a stored offset from
 * the bounding-box centre. When it is added to a diagram it creates seven stream connection points
 * plus a design point and sets offsets for four of them. Its state is written and read in one
 * fixed versioned order, copied by CloneInternals, and exported as an XML parameter list or as
 * spreadsheet rows for equipment-list and design-criteria reports.
 */
namespace DorvoTec

{
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Design;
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
    using System.Xml.Serialization;

    /// <summary>
    /// Registered as a custom element type with a type converter for the property grid. Drawing,
    /// control points, serialization and text editing are customised by overriding Custom2DElement
    /// members below.
    /// </summary>
    [CustomElementType("AfterSettler", "Alex Sample", "Deprecated"), TypeConverter(typeof(CycadElementTypeConverter))]
    public class AfterSettler : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume, IEvaporationRate

    {
        #region Process Unit Variables
        /// <summary>
        /// Chooses the branch in DrawShape: true draws a plain rectangle with the Text centred,
        /// false draws the rectangle with its corner mark.
        /// </summary>
        private bool drawAsBlock;
        private string undoableProperty;
        private bool active = true;
        /// <summary>
        /// Only a display string returned by the read-only Reactions property; the reactions
        /// themselves live in reactionExtList.
        /// </summary>
        private string reactions = "Reactions";
        private Reaction reactionSingle;
        private ArrayList reactionList = new ArrayList();
        /// <summary>
        /// Holds the unit's reactions. It is saved, cloned, written into the XML parameter list and
        /// into the reactions part of the design-criteria sheet.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Handed to the design point by reference in OnAddToDiagram. If a new list is assigned
        /// through ComponentsList afterwards, the design point keeps the earlier list.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eLid lid = eLid.Open;
        private eBottom bottom = eBottom.Flat;
        private eReactorModel reactorModel = eReactorModel.Extent;
        private eSXModel sxModel = eSXModel.Extent;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private EnergyLoss heatloss = new EnergyLoss();
        private Shaftwork shaftWork = new Shaftwork();
        private HeatTransfer heatTransfer = new HeatTransfer();
        private double aqueousEntrainment;
        /// <summary>
        /// The seven stream connection points are built per instance with a position type and a
        /// label. They are added to ConnectionPoints only when that collection is empty on first
        /// add to a diagram.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, (ElementPointPositionType)0, "Inlet");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, (ElementPointPositionType)1, "Inlet");
        private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, (ElementPointPositionType)1, "Inlet");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, (ElementPointPositionType)7, "Aqueous Out");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, (ElementPointPositionType)2, "Organic Out");
        private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, (ElementPointPositionType)3, "Gas In");
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, (ElementPointPositionType)1, "Vent");
        /// <summary>
        /// Registered in designPoints by both constructors and also added to ConnectionPoints in
        /// OnAddToDiagram, so the same object sits in both collections.
        /// </summary>
        private DesignPoint designpt = new DesignPoint((ConnectionPointType)1, (ElementPointPositionType)4, "Design Point");
        /// <summary>
        /// Stays -1 until a value is assigned through ProcessUnitID; it is saved and restored with
        /// the other fields.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        /// <summary>
        /// Built in each constructor with this element as owner, before the design point is added
        /// to it.
        /// </summary>
        private ConnectionPointCollection designPoints;
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Created lazily by BuildControlPoints and compared by reference in the element-point
        /// callbacks to recognise the tag handle.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Default tag position, which OnAddToDiagram and OnSizePositionChanged overwrite from the
        /// bounding-box centre plus pTagControlPointOffset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, (MeasurementUnitType)1);
        /// <summary>
        /// Tag offset from the bounding-box centre. It is set by dragging, by OnAddToDiagram when
        /// still empty, or by deserialization. It drives every later tag placement.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// Count of identical pieces of equipment this symbol stands for; shown as Number of units
        /// in the design-criteria sheet and saved.
        /// </summary>
        private int numberOf = 1;
        private double organicEntrainment;
        #endregion

        /// <summary>
        /// Sets a 0.5 outline weight and registers the single design point, which is added only if
        /// the collection is empty.
        /// </summary>
        public AfterSettler()
        {
            // The outline weight is 0.5 in unit type 8, the same weight RotateTag later gives the
            // tag's outline.
            MeasurementUnit unit = new MeasurementUnit(0.5, (MeasurementUnitType)8);
            Style.OutlineProperties.Weight = new LineWeight((IMeasurementUnit)unit);
            designPoints = new ConnectionPointCollection((Element)this);
            // The collection has just been created, so this check adds the design point exactly
            // once.
            if (DesignPoints.Count == 0)
            {
                designPoints.Add((ConnectionPoint)designpt);
            }
        }

        /// <summary>
        /// Used when loading from an archive. Unlike the public constructor, it does not set the
        /// outline weight; it only rebuilds the design-point collection.
        /// </summary>
        [Description("Constructor.")]
        protected AfterSettler(StructuredDeserializationArchive archive)
           : base(archive)
        {
            designPoints = new ConnectionPointCollection((Element)this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add((ConnectionPoint)designpt);
            }
        }
        #region Serialization
        /// <summary>
        /// Writes the unit fields after the base element data, under version 2.0.0.6.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // Every field below is written unconditionally, and DeserializeObjectInfo reads them
            // back in exactly this order. A new field must be appended at the end together with a
            // version bump, or older files will be misread.
            archive.WriteVersion((byte)2, (byte)0, (byte)0, (byte)6);
            archive.WriteObject((object)reactionExtList);
            archive.WriteObject((object)volume);
            archive.WriteObject((object)temperature);
            archive.WriteObject((object)pressure);
            archive.WriteObject((object)volumeUtilisation);
            // Each enum is written as an Int32 taken from its short value. The reads below undo
            // this with ReadInt32 followed by a cast through short.
            archive.Write((int)(short)energyBalance);
            archive.Write((int)(short)sxModel);
            archive.Write((int)(short)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject((object)evaporationRate);
            archive.Write((int)(short)lid);
            archive.Write((int)(short)bottom);
            archive.Write((int)(short)materialsOfConstruction);
            archive.WriteObject((object)designpt);
            // The tag location is written with the Point2D helper rather than WriteObject, and
            // must be read with ReadPoint2D at the same position.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject((object)heatTransferDuty);
            archive.WriteObject((object)heatloss);
            archive.WriteObject((object)shaftWork);
            archive.WriteObject((object)heatTransfer);
            // These six trailing values match the six version-gated reads at the end of
            // DeserializeObjectInfo, in the same order.
            archive.Write(aqueousEntrainment);
            archive.Write(numberOf);
            archive.Write(organicEntrainment);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Base data is read first. The offset computed further down uses BoundingRectangle as
            // it stands after this call.
            base.DeserializeObjectInfo(archive);
            // Fields added after the first release are read only when the stored version is newer
            // than the release that introduced them. Older files keep the constructor defaults for
            // those fields, such as numberOf = 1 and active = true.
            int version = archive.ReadVersion((byte)2, (byte)0, (byte)0, (byte)6);
            if (version < DottedVersion.BuildVersion((byte)2, (byte)0, (byte)0, (byte)0))
            {
                int count = archive.ReadInt32();
                for (int index = 0; index < count; ++index)
                {
                    // The legacy reactions are appended to the list created by the field
                    // initializer. An object that is not a Reaction becomes null through the
                    // as-cast and is still added.
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
                reactionExtList = archive.ReadObject() as ReactionExtList;
            // Each as-cast leaves the field null if the stored object has a different type,
            // replacing the default object created at the field.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
            // Enums are stored as Int32 values that were narrowed through short on write, so every
            // enum value must fit in a short to round-trip.
            energyBalance = (eEnergyBalance)(short)archive.ReadInt32();
            sxModel = (eSXModel)(short)archive.ReadInt32();
            designMode = (eDesignMode)(short)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            lid = (eLid)(short)archive.ReadInt32();
            bottom = (eBottom)(short)archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)(short)archive.ReadInt32();
            // The design point read here replaces the field's object.
            designpt = archive.ReadObject() as DesignPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            heatloss = archive.ReadObject() as EnergyLoss;
            shaftWork = archive.ReadObject() as Shaftwork;
            heatTransfer = archive.ReadObject() as HeatTransfer;

            if (version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)0))
                aqueousEntrainment = archive.ReadDouble();
            if (version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)1))
                numberOf = archive.ReadInt32();
            if (version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)2))
                organicEntrainment = archive.ReadDouble();
            if (version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)3))
                drawAsBlock = archive.ReadBoolean();
            if (version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)4))
                equipmentType = archive.ReadString();
            if (version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)5))
                active = archive.ReadBoolean();
        }
        #endregion

        /// <summary>
        /// Copies the unit-specific settings onto a clone. Reactions, volume, temperature, pressure
        /// and utilisation are cloned, so editing the copy leaves the original's objects untouched.
        /// Does nothing if the target is not an AfterSettler.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // Base copying runs first; the type check then limits the rest to AfterSettler
            // targets.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            if (!(shallowCopy is AfterSettler))
                return;
            (shallowCopy as AfterSettler).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as AfterSettler).Volume = (VolumeAndUnit)this.Volume.Clone();
            (shallowCopy as AfterSettler).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as AfterSettler).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as AfterSettler).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();
            (shallowCopy as AfterSettler).EnergyBalance = this.energyBalance;
            (shallowCopy as AfterSettler).sxModel = sxModel;
            (shallowCopy as AfterSettler).designMode = this.designMode;
            (shallowCopy as AfterSettler).equipmentTag = this.equipmentTag;
            (shallowCopy as AfterSettler).equipmentDescription = this.equipmentDescription;
            (shallowCopy as AfterSettler).ProcessType = this.processType;
            (shallowCopy as AfterSettler).heatTransferEquipment = heatTransferEquipment;
            (shallowCopy as AfterSettler).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as AfterSettler).Style = (Style)((BaseStyleProperty)this.Style).Clone();
            (shallowCopy as AfterSettler).Size = this.Size;
            (shallowCopy as AfterSettler).equipmentType = this.equipmentType;
            (shallowCopy as AfterSettler).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as AfterSettler).pTagControlPointOffset = this.pTagControlPointOffset;
        }

        #region IElement interface implementation

        /// <summary>
        /// Fixed type name, independent of ProcessType.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "AfterSettler";
            }
        }

        /// <summary>
        /// Returns the same fixed string as FriendlyTypeName, not EquipmentDescription.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "AfterSettler";
            }
        }
        #endregion

        #region ILayerElement interface implementation
        /// <summary>
        /// Text is drawn only by DrawShape in block mode; DrawText draws the equipment tag instead.
        /// </summary>
        [CycadElement, HookableAttribute(true), RecordableAttribute(true), InvalidateOnChangedAttribute(true), MergableProperty(false), Category("Appearance"), Description("Text description that is drawn when the unit is drawn as a block.")]
        public string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Change events are raised only for a real change, around the assignment, followed
                // by a redraw.
                if (!(base.Text != value))
                    return;
                this.RaisePropertyChangingEvent("Text", false);
                base.Text = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("Text", false);
            }
        }

        /// <summary>
        /// The flag is saved near the end of the archive and is read only from files newer than
        /// 1.0.0.4.
        /// </summary>
        [CycadElement, Category("Appearance"), Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        public bool DrawAsBlock
        {
            get { return this.drawAsBlock; }
            set
            {
                // An unchanged value returns before any event or redraw.
                if (this.drawAsBlock == value)
                    return;
                this.RaisePropertyChangingEvent("DrawAsBlock");
                this.drawAsBlock = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("DrawAsBlock");
            }
        }

        /// <summary>
        /// Changes raise change events, but unlike Text or Visible this setter does not call
        /// Invalidate.
        /// </summary>
        [InvalidateOnChangedAttribute(true), Category("Custom Properties"), Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            get
            {
                return this.undoableProperty;
            }
            set
            {
                if (this.undoableProperty == value)
                    return;
                this.RaisePropertyChangingEvent("UndoableProperty", false);
                this.undoableProperty = value;
                this.RaisePropertyChangedEvent("UndoableProperty", false);
            }
        }

        /// <summary>
        /// Wraps the base visibility so that changes raise events and redraw only on a real change.
        /// </summary>
        [CycadElement, HookableAttribute(true), RecordableAttribute(true), InvalidateOnChangedAttribute(true), MergableProperty(false), Category("Appearance"), Description("Visibility")]
        public bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (base.Visible == value)
                    return;
                this.RaisePropertyChangingEvent("Visible", false);
                base.Visible = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("Visible", false);
            }
        }

        /// <summary>
        /// Passes true to the event calls, unlike the Text, Visible, Size, Opacity and PinPoint
        /// setters, which pass false.
        /// </summary>
        [CycadElement, Category("Appearance"), Description("Style")]
        public Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (this.Style == value)
                    return;
                this.RaisePropertyChangingEvent("Style", true);
                base.Style = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("Style", true);
            }
        }

        /// <summary>
        /// Read-only pass-through to the base layer collection, exposed with its own attributes.
        /// </summary>
        [CycadElement, Category("Appearance"), Description("Set the layer to which this drawing element belongs.")]
        public ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// RotateTag measures against the element's font, while DrawShape sizes the block text box
        /// from the bounding rectangle that follows this Size.
        /// </summary>
        [CycadElement, Category("Appearance"), Description("Size")]
        public Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if (base.Size == value)
                    return;
                this.RaisePropertyChangingEvent("Size", false);
                base.Size = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("Size", false);
            }
        }

        [CycadElement, Category("Appearance"), Description("Opacity")]
        public float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                // Both opacities are compared as doubles before the change events.
                if ((double)base.Opacity == (double)value)
                    return;
                this.RaisePropertyChangingEvent("Opacity", false);
                base.Opacity = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("Opacity", false);
            }
        }

        /// <summary>
        /// Setter raises events only when the base pin point differs.
        /// </summary>
        [CycadElement, Category("Appearance"), Description("Pinpoint")]
        public ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                if (base.PinPoint == value)
                    return;
                this.RaisePropertyChangingEvent("Pinpoint", false);
                base.PinPoint = value;
                this.Invalidate();
                this.RaisePropertyChangedEvent("Pinpoint", false);
            }
        }
        #endregion

        #region Process Unit Interface implementation
        /// <summary>
        /// Plain get and set with no events; the design point receives this list by reference in
        /// OnAddToDiagram.
        /// </summary>
        [Category("Process Unit"), Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return this.componentsList; }
            set { this.componentsList = value; }
        }
        [Browsable(false)]
        public ArrayList SelectedList
        {
            // Returns the field as it is, null included; the setter raises events under the name
            // Selected.
            get { if (selectedList != null)return this.selectedList; else return null; }
            set { if (this.selectedList == value)return; this.RaisePropertyChangingEvent("Selected", true); this.selectedList = value; this.RaisePropertyChangedEvent("Selected", true); }
        }
        /// <summary>
        /// Saved, but not copied by CloneInternals; XmlProcessUnit writes it into the
        /// EnergyBalanceList element.
        /// </summary>
        [CycadElement, Category("EnergyBalance")]
        public EnergyLoss HeatLoss
        {
            get
            { return this.heatloss; }
            set
            {
                if (this.heatloss == value)
                    return;
                this.RaisePropertyChangingEvent("HeatLoss");
                this.heatloss = value;
                this.RaisePropertyChangedEvent("HeatLoss");
            }
        }
        /// <summary>
        /// Saved and written to the EnergyBalanceList like HeatLoss; the setter raises events but
        /// does not redraw.
        /// </summary>
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring)."), Category("EnergyBalance"), CycadElement]
        public Shaftwork ShaftWork
        {
            get
            {
                return this.shaftWork;
            }
            set
            {
                if (this.shaftWork == value)
                    return;
                this.RaisePropertyChangingEvent("ShaftWork");
                this.shaftWork = value;
                this.RaisePropertyChangedEvent("ShaftWork");
            }
        }
        /// <summary>
        /// Read-only in the property grid.
        /// </summary>
        [Category("Process Unit"), ReadOnly(true), CycadElement, Description("The ProcessUnitID value, which is set automatically")]
        public int ProcessUnitID
        {
            get
            {
                return this.processUnitID;
            }
            // The ID is stored without raising change events.
            set
            {
                if (this.processUnitID == value)
                    return;
                this.processUnitID = value;
            }
        }
        [Description("Set whether the unit is to be calculated."), CycadElement, Category("Calculation")]
        public bool Active
        {
            get { return this.active; }
            set
            {
                if (this.active == value)
                    return;
                this.RaisePropertyChangingEvent("Active");
                this.active = value;
                this.RaisePropertyChangedEvent("Active");
            }
        }
        /// <summary>
        /// XmlProcessUnit and the spreadsheet methods read the processType field directly, so they
        /// see the value stored by the most recent getter call or assignment.
        /// </summary>
        [CycadElement, Description("Gets or sets the Process Type."), Category("Process Unit")]
        public string ProcessType
        {
            // The type name is derived from ToString() on every read: the part after the first '.'
            // is taken. For example, "A.B" gives "B". The stored field is overwritten each time,
            // so a value assigned through the setter does not survive the next read. A ToString()
            // without a dot makes index 1 fall outside the array and throw.
            get
            {
                string modelName = this.ToString();
                string[] stringArray = new string[2] { "", "" };
                stringArray = modelName.Split(new char[] { '.' });
                this.processType = stringArray[1];
                return this.processType;
            }
            set
            {
                if (!(this.processType != value))
                    return;
                this.processType = value;
            }
        }
        /// <summary>
        /// Tag text drawn by DrawText through RotateTag and written first in XmlProcessUnit. Its
        /// setter redraws but raises no property-change events.
        /// </summary>
        [CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor)), Description("The equipment number or tag."), Category("Process Unit")]
        public string EquipmentTag
        {
            get { return this.equipmentTag; }
            // The tag is drawn on the diagram, so changing it forces a redraw.
            set { if (equipmentTag != value) { this.equipmentTag = value; Invalidate(); } }
        }
        /// <summary>
        /// Saved and cloned. Changing it redraws but raises no change events, and neither DrawShape
        /// nor DrawText draws it.
        /// </summary>
        [CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor)), Description("A description of the equipment."), Category("Process Unit")]
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescription;
            }
            set
            {
                if (!(this.equipmentDescription != value))
                    return;
                this.equipmentDescription = value;
                Invalidate();
            }
        }
        /// <summary>
        /// When empty, EquipmentList and ProcessDesignCriteria replace it with processType before
        /// writing it.
        /// </summary>
        [CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor)), Description("The type, model or additional name of the equipment."), Category("Process Unit")]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }
            set
            {
                if (!(this.equipmentType != value))
                    return;
                this.equipmentType = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Stored in sxModel, which is saved, cloned and written to XML as the SXModel parameter.
        /// The setter raises no change events.
        /// </summary>
        [CycadElement, Description("The type of model to be used depending on whether conversions (extents) are provided or isotherms"), Category("Calculation")]
        public eSXModel Model
        {
            get
            {
                return this.sxModel;
            }
            set
            {
                if (this.sxModel == value)
                    return;
                this.sxModel = value;
            }
        }
        /// <summary>
        /// Backed by reactorModel, which starts at Extent; the setter stores a new value without
        /// events.
        /// </summary>
        [Description("The type of model to be used depending on whether conversions (extents) are provided or isotherms"), Category("Reactions")]
        public eReactorModel ReactorModel
        {
            get
            {
                return this.reactorModel;
            }
            set
            {
                if (this.reactorModel == value)
                    return;
                this.reactorModel = value;
            }
        }
        /// <summary>
        /// The stored tag position that GetElementPointLocationCallback reports and RotateTag
        /// centres the tag on.
        /// </summary>
        [Description("Position of the TagControlPoint"), ReadOnly(true), Category("Process Unit"), InvalidateOnChangedAttribute(true)]
        public Point2D EquipmentTagControlPoint
        {
            get { return this.pTagControlPointLocation; }
            // The local copy shadows the field. On a change, the property events wrap the
            // size-position events, which in turn wrap the assignment.
            set { Point2D pTagControlPointLocation = value; if (this.pTagControlPointLocation == pTagControlPointLocation)return; this.RaisePropertyChangingEvent("pTagControlPoint"); this.RaiseSizePositionChangingEvent(); this.pTagControlPointLocation = pTagControlPointLocation; this.RaiseSizePositionChangedEvent(); this.RaisePropertyChangedEvent("pTagControlPoint"); }
        }
        /// <summary>
        /// Adds the tag handle to the control points built by the base class. Its location is
        /// supplied through the callbacks below, not through its initial empty point.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPointCollection = base.BuildControlPoints();
            // The tag control point is created only once and reused on every rebuild. It is yellow
            // so it stands apart from the standard control points.
            if (this.pTagControlPoint == null)
            {
                // Position type 12 is passed as given; the empty point is replaced by the callback
                // location when the handle is placed.
                this.pTagControlPoint = new ControlPoint((ElementPointPositionType)12, (IPoint2DExtended)Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPointCollection.Add((ElementPoint)this.pTagControlPoint);
            return controlPointCollection;
        }
        /// <summary>
        /// Returning true for the tag handle routes its location and moves through the callbacks
        /// below; other points go to the base class.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == this.pTagControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }
        /// <summary>
        /// The tag handle reports the stored location; other points use the base lookup.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == this.pTagControlPoint)
            {
                return this.pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }
        /// <summary>
        /// Accepts every move as requested and never adjusts the offset.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // The offset is never changed, whatever point is passed.
            return true;
        }
        /// <summary>
        /// Only the tag control point is moved here. Other points are ignored, even though
        /// CanMoveElementPointCallback accepts every point.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == this.pTagControlPoint)
            {
                // For example, a tag at (4, 3) moved by (1, 0.5) lands at (5, 3.5). With the
                // centre at (2, 2), the stored offset becomes (3, 1.5).
                Point2D p = this.EquipmentTagControlPoint;
                p.Offset((Point2D)offset);
                // The offset from the centre is stored so that OnSizePositionChanged can move the
                // tag with the element later.
                this.pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;
                // Set through the property so the change events fire for the new tag position.
                this.EquipmentTagControlPoint = p;
            }
        }
        protected override void OnAddToDiagram(Document document)
        {
            // Base handling runs before connection points are added and the tag is placed.
            base.OnAddToDiagram(document);
            // The design point shares this unit's component list by reference, not as a copy.
            this.designpt.ComponentsList = this.componentsList;
            // Connection points are added only to an empty collection, so an element that already
            // has its points is not given duplicates. The design point is included as an ordinary
            // connection point.
            if (this.ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(input3);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(gasIn);
                ConnectionPoints.Add(gasOut);
                ConnectionPoints.Add((ConnectionPoint)this.designpt);
            }
            // The tag position starts from the bounding-box centre, then the stored or default
            // offset is added.
            Point2D pointOnContour = this.BoundingRectangle.Center;
            // Places the tag half the height times 1.5 from the centre. For example, a height of
            // 1.0 gives an offset of 0.75. An offset already stored (a placed tag) is kept.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            // For example, a centre at (2, 2) with height 1.0 and no stored offset gives an offset
            // of (0, 0.75) and a tag at (2, 2.75).
            pointOnContour.Offset(this.pTagControlPointOffset);
            // Stored directly in the field, so no change events are raised here.
            this.pTagControlPointLocation = pointOnContour;
            // This is the only call in the class, so the offsets reflect the bounding box as it
            // was when the unit was added.
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            // Base handling runs first, before the size check and the tag update.
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced with a fixed 1.5 by 1.0 size in unit type 1. This
            // assigns base.Size directly, which bypasses the change events of the Size property.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D((IMeasurementUnit)new MeasurementUnit(1.5, (MeasurementUnitType)1), (IMeasurementUnit)new MeasurementUnit(1.0, (MeasurementUnitType)1));
            // The tag follows the element by keeping its stored offset from the bounding-box
            // centre.
            Point2D tagPointOnContour = new Point2D((IMeasurementUnit)this.BoundingRectangle.Center.X, (IMeasurementUnit)this.BoundingRectangle.Center.Y);
            // For example, a centre at (2, 2) with offset (0, 0.75) puts the tag at (2, 2.75),
            // wherever the element has moved.
            tagPointOnContour.X += this.pTagControlPointOffset.X;
            tagPointOnContour.Y += this.pTagControlPointOffset.Y;
            // Assigned straight to the field, without the events raised by the
            // EquipmentTagControlPoint setter.
            this.pTagControlPointLocation = tagPointOnContour;
        }
        /// <summary>
        /// Sets connection-point offsets relative to the element's reference position. For example,
        /// a width of 6 puts input2 at X -1 and input3 at X +1. A height of 10 puts output2 at Y 1,
        /// and a height of 12 puts input1 at Y 1.
        /// </summary>
        private void PositionConnectionPoints()
        {
            // Only output2, input1, input2 and input3 get offsets here. output1, gasIn, gasOut and
            // the design point keep whatever offsets they already have.
            MeasurementUnit width = this.BoundingRectangle.Width;
            MeasurementUnit height = this.BoundingRectangle.Height;
            // Both coordinates start at zero in unit type 1, the unit used for every offset set
            // below.
            Point2D position = new Point2D();
            position.X = new MeasurementUnit(0.0, (MeasurementUnitType)1);
            position.Y = new MeasurementUnit(0.0, (MeasurementUnitType)1);
            // The same position object is reused for each point, so X and Y are reset before each
            // offset is computed.
            if (output2 != null)
            {
                position.Y = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                position.X = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                // output2 moves only along Y, by a tenth of the height.
                position.Y = position.Y + height / 10;
                output2.Offset = (IPoint2DExtended)new Point2DExtended(position);
            }
            if (input1 != null)
            {
                position.Y = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                position.X = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                position.Y = position.Y + height / 12;
                input1.Offset = (IPoint2DExtended)new Point2DExtended(position);
            }
            if (input2 != null)
            {
                position.Y = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                position.X = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                // input2 and input3 move only along X, by a sixth of the width in opposite
                // directions, so they sit symmetrically about the reference position.
                position.X = position.X - width / 6;
                input2.Offset = (IPoint2DExtended)new Point2DExtended(position);
            }
            if (input3 != null)
            {
                position.Y = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                position.X = new MeasurementUnit(0.0, (MeasurementUnitType)1);
                position.X = position.X + width / 6;
                input3.Offset = (IPoint2DExtended)new Point2DExtended(position);
            }
        }

        /// <summary>
        /// Read-only pass-through to the base collection that OnAddToDiagram fills.
        /// </summary>
        [CycadElement, Category("Process Unit")]
        public ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        [CycadElement, Description("The number of pieces of equipment that is represented by this symbol."), Category("Process Unit")]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }
            set
            {
                // There is no equality check or range check, so events fire even for an unchanged
                // value, and zero or negative counts are stored as given.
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
            // Only the field is replaced. designPoints and ConnectionPoints keep whatever object
            // was added to them earlier.
            set
            {
                if (this.designpt == value)
                    return;
                this.designpt = value;
            }
        }

        /// <summary>Gets or Sets the design points.</summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return this.designPoints;
            }
            // Replaces the whole collection with no events.
            set
            {
                if (this.designPoints == value)
                    return;
                this.designPoints = value;
            }
        }

        /// <summary>
        /// Saved and cloned; the setter stores a new mode without raising events.
        /// </summary>
        [Description("Sets the calculation mode."), Category("Calculation")]
        public eDesignMode DesignMode
        {
            get
            {
                return this.designMode;
            }
            set
            {
                if (this.designMode == value)
                    return;
                this.designMode = value;
            }
        }
        /// <summary>
        /// Has no setter, and XmlIgnore keeps it out of XmlSerializer output.
        /// </summary>
        [XmlIgnore, Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor)), HookableAttribute(true), InvalidateOnChangedAttribute(true), MergableProperty(false), Category("Calculation"), CycadElement, Description("Reactions Property Editor")]
        public string Reactions
        {
            get { return this.reactions; }
        }
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            // Returns the field as it is, null included; the setter raises events under the name
            // ReactionList.
            get { if (reactionExtList != null)return this.reactionExtList; else return null; }
            set { if (this.reactionExtList == value)return; this.RaisePropertyChangingEvent("ReactionList", true); this.reactionExtList = value; this.RaisePropertyChangedEvent("ReactionList", true); }
        }
        /// <summary>
        /// Volume, Temperature and Pressure each hold a value string and a unit string, which the
        /// XML and spreadsheet exports write side by side.
        /// </summary>
        [CycadElement, RecordableAttribute(true), InvalidateOnChangedAttribute(true), HookableAttribute(true), Description("AfterSettler Volume"), Category("Calculation")]
        public VolumeAndUnit Volume
        {
            get { return this.volume; }
            set { if (this.volume == value)return; this.RaisePropertyChangingEvent("Volume", true); this.volume = value; this.RaisePropertyChangedEvent("Volume", true); }
        }
        /// <summary>
        /// Its enum name appears through ToString in both spreadsheet exports.
        /// </summary>
        [CycadElement, RecordableAttribute(true), InvalidateOnChangedAttribute(true), HookableAttribute(true), Description("AfterSettler vessel materials of construction"), Category("Vessel")]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return this.materialsOfConstruction; }
            set { if (this.materialsOfConstruction == value)return; this.RaisePropertyChangingEvent("MaterialsOfConstruction", true); this.materialsOfConstruction = value; this.RaisePropertyChangedEvent("MaterialsOfConstruction", true); }
        }
        [CycadElement, RecordableAttribute(true), InvalidateOnChangedAttribute(true), HookableAttribute(true), Description("AfterSettler Temperature"), Category("Operating Conditions")]
        public TemperatureAndUnit Temperature
        {
            get { return this.temperature; }
            set { if (this.temperature == value)return; this.RaisePropertyChangingEvent("Temperature", true); this.temperature = value; this.RaisePropertyChangedEvent("Temperature", true); }
        }
        [CycadElement, RecordableAttribute(true), InvalidateOnChangedAttribute(true), HookableAttribute(true), Description("AfterSettler Pressure"), Category("Operating Conditions")]
        public PressureAndUnit Pressure
        {
            get { return this.pressure; }
            set { if (this.pressure == value)return; this.RaisePropertyChangingEvent("Pressure", true); this.pressure = value; this.RaisePropertyChangedEvent("Pressure", true); }
        }
        /// <summary>
        /// Written to XML through ToString under the name Energy Balance.
        /// </summary>
        [CycadElement, Category("EnergyBalance")]
        public eEnergyBalance EnergyBalance
        {
            get { return this.energyBalance; }
            set { if (this.energyBalance == value)return; this.RaisePropertyChangingEvent("EnergyBalance"); this.energyBalance = value; this.RaisePropertyChangedEvent("EnergyBalance"); }
        }
        /// <summary>
        /// Its EvaporationRate string is parsed in ProcessDesignCriteria, which writes a row only
        /// for a non-zero numeric value.
        /// </summary>
        [CycadElement, Category("Calculation")]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return this.evaporationRate;
            }
            set
            {
                if (this.evaporationRate == value)
                    return;
                this.RaisePropertyChangingEvent("EvaporationRate");
                this.evaporationRate = value;
                this.RaisePropertyChangedEvent("EvaporationRate");
            }
        }
        /// <summary>
        /// Written to the design-criteria sheet as Entrained Aqueous in Organic, with the unit
        /// label ppm.
        /// </summary>
        [Description("The amount of aqueous solution that is entrained in the organic flow in part per million (ppm)."), Category("Calculation"), CycadElement]
        public double AqueousEntrainment
        {
            get
            {
                return this.aqueousEntrainment;
            }
            set
            {
                if (this.aqueousEntrainment == value)
                    return;
                this.RaisePropertyChangingEvent("AqueousEntrainment");
                this.aqueousEntrainment = value;
                this.RaisePropertyChangedEvent("AqueousEntrainment");
            }
        }
        /// <summary>
        /// Written to the design-criteria sheet as Entrained Organic in Aqueous, with the unit
        /// label ppm.
        /// </summary>
        [Description("The amount of aqueous solution that is entrained in the organic flow in part per million (ppm)."), Category("Calculation"), CycadElement]
        public double OrganicEntrainment
        {
            get
            {
                return this.organicEntrainment;
            }
            set
            {
                if (this.organicEntrainment == value)
                    return;
                this.RaisePropertyChangingEvent("OrganicEntrainment");
                this.organicEntrainment = value;
                this.RaisePropertyChangedEvent("OrganicEntrainment");
            }
        }
        /// <summary>
        /// Appears in XML as Heat Duty and in the last equipment-list column as the rate, a space
        /// and the unit.
        /// </summary>
        [CycadElement, Category("EnergyBalance")]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return this.heatTransferDuty;
            }
            set
            {
                if (this.heatTransferDuty == value)
                    return;
                this.RaisePropertyChangingEvent("HeatTransferDuty");
                this.heatTransferDuty = value;
                this.RaisePropertyChangedEvent("HeatTransferDuty");
            }
        }
        /// <summary>
        /// Saved as a short enum value; a change redraws the unit.
        /// </summary>
        [CycadElement, Category("Equipment")]
        public eLid Lid
        {
            get
            {
                return lid;
            }
            set
            {
                if (this.lid == value)
                    return;
                this.RaisePropertyChangingEvent("Lid");
                this.lid = value;
                Invalidate();
                this.RaisePropertyChangedEvent("Lid");
            }
        }
        /// <summary>
        /// Saved as a short enum value right after Lid; a change redraws the unit.
        /// </summary>
        [CycadElement, Category("Equipment")]
        public eBottom Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                if (this.bottom == value)
                    return;
                this.RaisePropertyChangingEvent("Bottom");
                this.bottom = value;
                Invalidate();
                this.RaisePropertyChangedEvent("Bottom");
            }
        }

        /// <summary>
        /// The design-criteria sheet shows its Percentage and Unit.
        /// </summary>
        [Description("Percentage of the total volume that is active"), Category("Vessel")]
        public ValueAndPercentage VolumeUtilisation
        {
            get { return this.volumeUtilisation; }
            set { if (this.volumeUtilisation == value)return; this.RaisePropertyChangingEvent("VolumeUtilisation"); this.volumeUtilisation = value; this.RaisePropertyChangedEvent("VolumeUtilisation"); }
        }
        /// <summary>
        /// Plain field access with no equality check and no events.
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
                this.reactionSingle = value;
            }
        }
        #endregion

        #region Rendering
        /// <summary>
        /// In block mode the unit is a rectangle with Text centred and unrotated. Otherwise it is a
        /// rectangle with a corner mark cut at one fifth of the width and height from the top-right
        /// corner.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Both branches first fill and then outline the bounding rectangle, so the outline
            // lies on top of the fill.
            if (drawAsBlock == true)
            {
                Rendering.FillGeometryPrimitive(engine, (IGeometryPrimitive)this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, (IGeometryPrimitive)this.BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;
                Angle angle = new Angle(0.0, (AngleUnitType)1);
                IRenderGraphicsState renderGraphicsState = graphics.SaveState();
                TransformOperationQueue transformOperationQueue = new TransformOperationQueue();
                Point2D anchorPoint = new Point2D();
                // Starts from the element's Text with an empty box; the box is replaced before
                // rendering.
                ParagraphText node = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (node != (ParagraphText)null)
                {
                    Size2D size2D = Rendering.MeasureString(engine, node.Text);
                    Rectangle2D rectangle2D = new Rectangle2D((IMeasurementUnit)(this.BoundingRectangle.Center.X - size2D.Width / 2.0), (IMeasurementUnit)(this.BoundingRectangle.Center.Y - size2D.Height / 2.0), (IMeasurementUnit)size2D.Width, (IMeasurementUnit)size2D.Height);
                    // The anchor for the zero-angle transform is the element's own bounding-box
                    // centre.
                    node.BoundingRectangle = this.BoundingRectangle;
                    anchorPoint = node.BoundingRectangle.Center;
                    // The angle is zero, so this transform only anchors the text at the block
                    // centre and does not rotate it.
                    transformOperationQueue.Enqueue((ITransformOperation)new TransformRotate(angle, anchorPoint));
                    graphics.Transform = transformOperationQueue.GetCompositeMatrix(graphics.UnitType);
                    Point2D point = new Point2D();
                    point.X = node.BoundingRectangle.Center.X;
                    point.Y = node.BoundingRectangle.Center.Y;
                    // The centre is mapped through GetTransformedPoint, and the text box spans the
                    // full element box around that mapped point.
                    point = this.GetTransformedPoint(point);
                    rectangle2D = new Rectangle2D((IMeasurementUnit)(point.X - this.BoundingRectangle.Width / 2.0), (IMeasurementUnit)(point.Y - this.BoundingRectangle.Height / 2.0), (IMeasurementUnit)this.BoundingRectangle.Width, (IMeasurementUnit)this.BoundingRectangle.Height);
                    node.BoundingRectangle = rectangle2D;
                    // The text node is converted from world to page coordinates before its fill is
                    // rendered.
                    CoordinateConverter.WorldToPage((Element)this, (IGeometryPrimitive)node).RenderFill(graphics);
                }
                // Restores the graphics state saved before the transform so later drawing is not
                // affected.
                graphics.RestoreState(renderGraphicsState);
            }
            else
            {
                Rendering.FillGeometryPrimitive(engine, (IGeometryPrimitive)this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, (IGeometryPrimitive)this.BoundingRectangle);
                Point2D point1 = new Point2D();
                // point1 is the top-right corner of the bounding box, the start of both mark
                // segments.
                point1.Y = this.BoundingRectangle.Top;
                point1.X = this.BoundingRectangle.Right;
                MeasurementUnit width = new MeasurementUnit();
                width = this.BoundingRectangle.Width;
                MeasurementUnit height = new MeasurementUnit();
                height = this.BoundingRectangle.Height;
                Point2D point2 = new Point2D();
                Point2D point3 = new Point2D();
                // For example, a 5 by 5 box puts the mark's corner 1 unit left of the right edge
                // and 1 unit below the top.
                point2.X = point1.X - width / 5.0;
                point2.Y = point1.Y;
                point3.X = point1.X - width / 5.0;
                point3.Y = point1.Y + height / 5.0;
                // The first segment runs down the line one fifth of the width in from the right
                // edge, from the top edge to one fifth of the height.
                Line node1 = new Line(point2, point3);
                point2.X = point1.X - width / 5.0;
                point2.Y = point1.Y + height / 5.0;
                point3.X = point1.X;
                point3.Y = point1.Y + height / 5.0;
                // The second segment runs from the bottom of the first across to the right edge,
                // closing off the corner rectangle.
                Line node2 = new Line(point2, point3);
                // Both segments are joined into one polyspline so the mark is filled and outlined
                // as a single shape.
                Polyspline node3 = new Polyspline();
                node3.AddToTail((IGeometry1DPrimitive)node1);
                node3.AddToTail((IGeometry1DPrimitive)node2);
                Rendering.FillGeometryPrimitive(engine, (IGeometryPrimitive)node3);
                Rendering.DrawGeometryPrimitive(engine, (IGeometryPrimitive)node3);
            }
        }

        /// <summary>
        /// Replaces the element's text drawing with the tag only; the Text property appears only in
        /// block mode through DrawShape.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // A tag that is empty or a single space is not drawn.
            if (equipmentTag != "" && equipmentTag != " ")
                RotateTag(engine);
        }
        /// <summary>
        /// Draws the equipment tag centred on the tag control point, with a thin outline around its
        /// measured text box.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // The temporary tag style is disposed when the block ends, after the graphics state
            // has been restored.
            using (Style tagstyle = new Style())
            {
                // Alignment values are set on the tag style before it is applied to the graphics.
                tagstyle.TextProperties.VerticalAlignment = (VerticalAlignment)0;
                tagstyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                tagstyle.OutlineProperties.Weight = LineWeight.Thin;
                // A copy of the element's font is made for the tag style and disposed together
                // with it at the end of the using block.
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    tagstyle.TextProperties.Font = font;
                    engine.Graphics.SetStyle(tagstyle);
                    IRenderGraphics graphics = engine.Graphics;
                    ParagraphText node = new ParagraphText("", Rectangle2D.Empty);
                    node.Text = this.equipmentTag;
                    Size2D size2D = Rendering.MeasureString(engine, this.equipmentTag);
                    // For example, a tag point at (2, 3) and a measured text size of 1.0 by 0.2
                    // give a box from (1.5, 2.9), 1.0 wide and 0.2 high.
                    node.BoundingRectangle = new Rectangle2D((IMeasurementUnit)(this.EquipmentTagControlPoint.X - size2D.Width / 2.0), (IMeasurementUnit)(this.EquipmentTagControlPoint.Y - size2D.Height / 2.0), (IMeasurementUnit)size2D.Width, (IMeasurementUnit)size2D.Height);
                    Angle angle = new Angle(0.0, (AngleUnitType)1);
                    // The saved state is restored after drawing so that the tag style and
                    // transform do not leak into other elements.
                    IRenderGraphicsState renderGraphicsState = graphics.SaveState();
                    TransformOperationQueue transformOperationQueue = new TransformOperationQueue();
                    Point2D anchorPoint = new Point2D();
                    if (node != (ParagraphText)null)
                        anchorPoint = CoordinateConverter.WorldToPage((Element)this, node.BoundingRectangle.Center);
                    if (node == (ParagraphText)null)
                        return;
                    transformOperationQueue.Enqueue((ITransformOperation)new TransformRotate(angle, anchorPoint));
                    graphics.Transform = transformOperationQueue.GetCompositeMatrix(graphics.UnitType);
                    // After the style is applied, the outline weight is set to 0.5 in unit type 8,
                    // the same as the element's own outline.
                    graphics.OutlineProperties.Weight = new LineWeight((IMeasurementUnit)new MeasurementUnit(0.5, (MeasurementUnitType)8));
                    // The tag text is filled first, then its box outline is drawn over it.
                    CoordinateConverter.WorldToPage((Element)this, (IGeometryPrimitive)node).RenderFill(graphics);
                    CoordinateConverter.WorldToPage((Element)this, (IGeometryPrimitive)node.BoundingRectangle).RenderOutline(graphics);
                    graphics.RestoreState(renderGraphicsState);
                }
            }
        }
        #endregion

        #region Custom functions

        /// <summary>
        /// Appends a ParameterList element to node. It holds the tag, type, vessel and operating
        /// values, entrainments and reactions, plus a nested EnergyBalanceList for the heat duty,
        /// heat transfer, heat loss and shaft work. Elements are created from node's owner
        /// document.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // All elements are created from node's owner document.
            XmlElement parameterListElement = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xmlDoc = new CycadXml();
            xmlDoc.AppendXmlNode(parameterListElement, "EquipmentTag", equipmentTag);
            // Uses the processType field directly rather than the ProcessType getter, so it holds
            // whatever value was last stored.
            xmlDoc.AppendXmlNode(parameterListElement, "Type", processType);
            xmlDoc.AppendXmlParameterNode(parameterListElement, "Volume", Volume.Volume, Volume.Unit);
            xmlDoc.AppendXmlParameterNode(parameterListElement, "Temperature", Temperature.Temperature, Temperature.Unit);
            xmlDoc.AppendXmlParameterNode(parameterListElement, "Pressure", Pressure.Pressure, Pressure.Unit);
            xmlDoc.AppendXmlParameterNode(parameterListElement, "SXModel", sxModel.ToString(), "");
            xmlDoc.AppendXmlParameterNode(parameterListElement, "Aqueous Entrainment", aqueousEntrainment.ToString(), "");
            xmlDoc.AppendXmlParameterNode(parameterListElement, "Organic Entrainment", organicEntrainment.ToString(), "");
            // Reaction entries are appended inside the parameter list before the EnergyBalanceList
            // element.
            reactionExtList.XmlWriteReactions(parameterListElement);
            XmlElement energyBalanceElement = parameterListElement.OwnerDocument.CreateElement("EnergyBalanceList");
            xmlDoc.AppendXmlParameterNode(energyBalanceElement, "Energy Balance", energyBalance.ToString(), "");
            xmlDoc.AppendXmlParameterNode(energyBalanceElement, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // Fresh helper objects are built only to call their writers, which receive the unit's
            // own heatTransfer, heatloss and shaftWork.
            HeatTransfer heatTransferList = new HeatTransfer();
            heatTransferList.XmlHeatTransfer(this.heatTransfer, energyBalanceElement);
            EnergyLoss heatLossList = new EnergyLoss();
            heatLossList.XmlHeatLoss(heatloss, energyBalanceElement);
            Shaftwork shaftworkList = new Shaftwork();
            shaftworkList.XmlShaftwork(shaftWork, energyBalanceElement);
            // The energy-balance list is attached to the parameter list first, and the parameter
            // list is then attached to node.
            parameterListElement.AppendChild(energyBalanceElement);
            node.AppendChild(parameterListElement);
        }

        /// <summary>
        /// Writes one equipment-list row starting at column col + 1, in this order: type, volume,
        /// temperature, pressure, volume to the unit, design volume, materials, mass in, mass out,
        /// mass out minus mass in, and heat duty. The row index is returned unchanged, so the
        /// caller advances rows itself.
        /// </summary>
        public int EquipmentList(
          int row,
          int col,
          SheetView shv)
        {
          // The column is advanced before every write. For example, col 0 puts the type in column
          // 1 and the heat duty in column 11.
          int componentCol = col;
          int shvRow = row;
          ++componentCol;
          // Side effect: an empty equipment type is permanently replaced by the process type, so
          // later saves store it.
          if (this.equipmentType == "")
            this.equipmentType = this.processType;
          shv.Cells[shvRow, componentCol].Text = this.equipmentType;
          ++componentCol;
          shv.Cells[shvRow, componentCol].Text = Volume.Volume + ", " + Volume.Unit;
          ++componentCol;
          shv.Cells[shvRow, componentCol].Text = Temperature.Temperature + ", " + Temperature.Unit;
          ++componentCol;
          shv.Cells[shvRow, componentCol].Text = Pressure.Pressure + ", " + Pressure.Unit;
          ++componentCol;
          shv.Cells[shvRow, componentCol].Text = VolumeToUnit();
          ++componentCol;
          shv.Cells[shvRow, componentCol].Text = VolumeDesignToUnit();
          ++componentCol;
          shv.Cells[shvRow, componentCol].Text = MaterialsOfConstruction.ToString();
          // One four-decimal number format is shared by the three mass cells.
          NumberCellType numberCellType = new NumberCellType();
          numberCellType.DecimalPlaces = 4;
          ++componentCol;
          // MassToUnit is evaluated twice, once for massIn and once for the cell. Both calls must
          // agree for the difference column to match the displayed inlet mass.
          double massIn = MassToUnit();
          shv.Cells[shvRow, componentCol].Value = (object)MassToUnit();
          shv.Cells[shvRow, componentCol].CellType = (ICellType)numberCellType;
          ++componentCol;
          double massOut = MassFromUnit();
          shv.Cells[shvRow, componentCol].Value = (object)massOut;
          shv.Cells[shvRow, componentCol].CellType = (ICellType)numberCellType;
          ++componentCol;
          // Mass balance difference. For example, 10.0 in and 9.5 out gives -0.5.
          shv.Cells[shvRow, componentCol].Value = (object)(massOut - massIn);
          shv.Cells[shvRow, componentCol].CellType = (ICellType)numberCellType;
          ++componentCol;
          // Written as text, with a space rather than a comma between rate and unit, unlike the
          // volume columns.
          shv.Cells[shvRow, componentCol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
          return shvRow;
        }

        /// <summary>
        /// A new flow helper is created on each call and computes the inlet mass for this element.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit energyFlows = new MassAndEnergyFlowsProcessUnit();
            
            return energyFlows.MassToUnit((Custom2DElement)this);
        }
        /// <summary>
        /// Same pattern as MassToUnit, for the outlet mass.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit energyFlows = new MassAndEnergyFlowsProcessUnit();
            return energyFlows.MassFromUnit(this);
        }
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit unit = new MassAndEnergyFlowsProcessUnit();
            int decimals = 2;
            // Builds "{0:f2}", so 3.14159 is written as "3.14" followed by ", " and the stream
            // volume unit.
            string strFormat = "{0:f" + decimals.ToString() + "}";
            double dValue = unit.VolumeToUnit(this);
            string strUnit = unit.ProcessStreamVolumeUnits();
            return string.Format(strFormat, (object)dValue) + ", " + strUnit;
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit unit = new MassAndEnergyFlowsProcessUnit();
            int decimals = 2;
            // Same two-decimal format and stream volume unit as VolumeToUnit, applied to the
            // design volume.
            string strFormat = "{0:f" + decimals.ToString() + "}";
            double dValue = unit.VolumeDesignToUnit(this);
            string strUnit = unit.ProcessStreamVolumeUnits();
            return string.Format(strFormat, (object)dValue) + ", " + strUnit;
        }

        /// <summary>
        /// Writes the design-criteria block. It starts two rows below row, labels go in column 1,
        /// values in column 3 and units in column 4. Returns the row after the reactions section
        /// plus one.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int shvRow = 0;
            shvRow = row;
            // Two increments leave one blank row. For example, row 10 puts the Equipment header at
            // 12 and Type at 13.
            ++shvRow;
            ++shvRow;
            // Each section header is a new underlined 8-point Segoe UI font set on its label cell.
            pdc.Cells[shvRow, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
            pdc.Cells[shvRow, 1].Text = "Equipment";
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Type";
            // As in EquipmentList, an empty equipment type is permanently replaced by processType.
            if (equipmentType == "")
                equipmentType = processType;
            pdc.Cells[shvRow, 3].Text = equipmentType;
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Number of units";
            pdc.Cells[shvRow, 3].Text = numberOf.ToString();
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Volume";
            pdc.Cells[shvRow, 3].Text = Volume.Volume;
            pdc.Cells[shvRow, 4].Text = Volume.Unit;
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Volume Utilisation";
            pdc.Cells[shvRow, 3].Text = volumeUtilisation.Percentage;
            pdc.Cells[shvRow, 4].Text = volumeUtilisation.Unit;
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Materials Of Construction";
            pdc.Cells[shvRow, 3].Text = materialsOfConstruction.ToString();
            ++shvRow;
            // A blank row separates sections. With row 10, Operating Conditions lands at 19 and
            // Mass Balance at 23.
            ++shvRow;
            pdc.Cells[shvRow, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
            pdc.Cells[shvRow, 1].Text = "Operating Conditions";
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Temperature";
            pdc.Cells[shvRow, 3].Text = Temperature.Temperature;
            pdc.Cells[shvRow, 4].Text = Temperature.Unit;
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Pressure";
            pdc.Cells[shvRow, 3].Text = Pressure.Pressure;
            pdc.Cells[shvRow, 4].Text = Pressure.Unit;
            ++shvRow;
            ++shvRow;
            pdc.Cells[shvRow, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
            pdc.Cells[shvRow, 1].Text = "Mass Balance";
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Entrained Aqueous in Organic";
            pdc.Cells[shvRow, 3].Text = aqueousEntrainment.ToString();
            pdc.Cells[shvRow, 4].Text = "ppm";
            ++shvRow;
            pdc.Cells[shvRow, 1].Text = "Entrained Organic in Aqueous";
            pdc.Cells[shvRow, 3].Text = organicEntrainment.ToString();
            pdc.Cells[shvRow, 4].Text = "ppm";
            // An evaporation rate that fails to parse counts as 0, so the row is written only for
            // a non-zero numeric rate.
            double.TryParse(evaporationRate.EvaporationRate, out double result);
            if (result != 0)
            {
                ++shvRow;
                pdc.Cells[shvRow, 1].Text = "Evaporation Rate";
                pdc.Cells[shvRow, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[shvRow, 4].Text = this.evaporationRate.Unit;
            }
            // Right-aligns the value and unit columns for every row from the incoming row through
            // the last one written here. Reaction rows added afterwards are not included.
            for (int index = row; index <= shvRow; ++index)
            {
                pdc.Cells[index, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[index, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }
            // The reactions writer starts from the last row written here and returns the row it
            // ended on. One more is added for the caller.
            shvRow = reactionExtList.WriteReactionsPDC(shvRow, pdc, reactionExtList.ReactionList);
            ++shvRow;
            return shvRow;
        }

        /// <summary>
        /// Text cannot be edited in place on the diagram; it is set through the Text property.
        /// </summary>
        public override bool CanEditText()
        {
            // Returning false stops in-place text editing on the diagram.
            return false;
        }
        #endregion

    }
}
