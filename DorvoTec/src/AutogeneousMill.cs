/*
 * Defines a process-unit element for a mill: it draws either a mill outline with end trunnions or
 * a labelled block, and it carries the unit's process data (volume, operating conditions,
 * reactions, breakage functions, mill parameters, gradation curves and energy terms). The unit's
 * data is saved to a versioned archive by SerializeObjectInfo and read back by
 * DeserializeObjectInfo, which must keep exactly the same field order and branch on the stored
 * version for older layouts. XmlProcessUnit writes the parameters to an XML node, and
 * XmlProcessUnitResults copies calculated values back into millParameters and the breakage
 * functions. EquipmentList and ProcessDesignCriteria fill rows of a spreadsheet. The equipment
 * tag's location and its offset from the bounding-rectangle centre are shared by the control-point
 * callbacks, OnAddToDiagram, OnSizePositionChanged, deserialization and RotateTag, so the tag
 * moves with the symbol.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using FarPoint.Win.Spread;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;

using ComponentModel = System.ComponentModel;
using CycadDOM = IxdaLio.CycadDOM;


namespace DorvoTec
{

    /// <summary>
    /// The class is a drawable 2D element through its base class and a process unit through the
    /// listed interfaces; its members are either drawing and editing behaviour or process data that
    /// is saved, cloned and reported.
    /// </summary>
    [CustomElementType(@"AutogeneousMill", @"Jordan", @"Deprecated")]
    [ComponentModel.Description("AutogeneousMill")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    [Serializable]
    public class AutogeneousMill : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume, IEvaporationRate
    {
        
        #region Fields

        private bool active = true;
        private bool drawAsBlock;

        /// <summary>
        /// Backs UndoableProperty only; it is neither written to the archive nor copied by
        /// CloneInternals.
        /// </summary>
        private string undoableProperty;

        /// <summary>
        /// Fixed text shown for the Parameters property, which carries an editor attribute; it is
        /// not saved or cloned.
        /// </summary>
        private string parameters = "Parameters";

        public BreakageAndSelectionList breakageList = new BreakageAndSelectionList();
        private GradationCurves gradationCurves = new GradationCurves();

        /// <summary>
        /// Fixed text shown for the read-only Reactions property.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Backs ReactionSingle only; it is not saved or cloned.
        /// </summary>
        private Reaction reactionSingle;
        /// <summary>
        /// The same list object is handed to designpt in OnAddToDiagram, so later changes to its
        /// contents are seen through the design point as well.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Backs SelectedList; not saved or cloned.
        /// </summary>
        private ArrayList selectedList = new ArrayList();

        private PowerAndUnit motorPower = new PowerAndUnit();
        /// <summary>
        /// Written, read, cloned and reported as the unit volume; VolumeAndUnit also supplies the
        /// liquid volume written to XML.
        /// </summary>
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// The energy-balance choice starts as isothermal; it is stored as an int, so the enum
        /// member order is part of the archive format.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        /// <summary>
        /// Saved and cloned but not reported to XML in the shown code.
        /// </summary>
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Written to XML through XmlWriteEvaporation on a temporary instance in XmlProcessUnit.
        /// </summary>
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        /// <summary>
        /// Stored as an int like the other enums, so reordering eReactorModel members would change
        /// the meaning of saved files.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.Extent;
        /// <summary>
        /// Also passed to the breakage-list XML writer, so the breakage output depends on this
        /// choice.
        /// </summary>
        private eMillingModel millingModel = eMillingModel.BreakageFunctionOverall;
        /// <summary>
        /// Heat duty written to the energy-balance XML list and to the last column of the equipment
        /// list.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        /// <summary>
        /// Default material shown in the equipment list, where the enum name is written as text.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// Shaft work, read together with heatloss for archives newer than 1.0.0.1.
        /// </summary>
        private Shaftwork shaftWork = new Shaftwork();
        private MillParameters millParameters = new MillParameters();

        CycadDOM.Style style = new CycadDOM.Style();
        /// <summary>
        /// Inlet on the left side; it is added to ConnectionPoints once, in OnAddToDiagram, ahead
        /// of the outlet and the design point.
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Inlet");
        /// <summary>
        /// Outlet on the right side, added after input1.
        /// </summary>
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Outlet");
        
        /// <summary>
        /// The bottom design point sits in both designPoints and ConnectionPoints, and is also
        /// written on its own after the design point collection.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Design Point");

        /// <summary>
        /// Created by the public constructor; after an archive load it exists only if the archive
        /// held at least one design point.
        /// </summary>
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Created on the first BuildControlPoints call and reused afterwards, so the callbacks can
        /// recognise it by reference.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the bounding-rectangle centre; OnSizePositionChanged adds it to
        /// the centre after each change. A zero value means the tag has not been placed yet.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// Absolute tag position used by RotateTag; it is the only tag value saved, and the offset
        /// is rebuilt from it on load.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
        private int numberOf = 1;

        #endregion

        #region Construction


        #region Process Unit Specific
        /// <summary>
        /// -1 until a process unit ID is assigned; it is saved but not copied by CloneInternals.
        /// </summary>
        int processUnitID = -1;
        /// <summary>
        /// Cached by the ProcessType getter from the type name, and written as it stands to the
        /// archive, XML and equipment list.
        /// </summary>
        string processType = "";
        /// <summary>
        /// Drawn as the tag only when it is neither "" nor " ".
        /// </summary>
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType = "";

        /// <summary>
        /// Calculation mode, saved as an int and cloned.
        /// </summary>
        eDesignMode designMode = eDesignMode.Design;
        #endregion

        /// <summary>
        /// The constructor always puts designpt into the design point collection, because a new
        /// collection starts empty.
        /// </summary>
        public AutogeneousMill()
        {
            // Gives the outline a 0.5 mm line weight on the element's style.
            var dimension = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
            Style.OutlineProperties.Weight = new LineWeight(dimension);
            // The collection is created with this element as its owner before the count check
            // below, so the check always sees an empty collection.
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add (designpt);
            }
        }

        /// <summary>
        /// Sets nothing itself: fields keep their initializer values, designPoints stays null and
        /// the outline weight is not set here, unlike the public constructor.
        /// </summary>
        [ComponentModel.Description("Constructor.")]
        protected AutogeneousMill(StructuredDeserializationArchive archive) : base(archive)
        {
        }

        #endregion


        #region Serialization

        [ComponentModel.Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Writes every field in the fixed order that DeserializeObjectInfo reads; adding or
            // moving a write needs the matching read and a version bump.
            int i = 0;
            // Base data goes first so the base reader consumes its part before this class's
            // version header.
            base.SerializeObjectInfo(archive);
            archive.WriteVersion((byte)2, (byte)0, (byte)0, (byte)12);

            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enums are written as their int values, as are the two that follow.
            archive.Write((int)energyBalance);
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            // ID, tag, description and process type follow as int and three strings, in the same
            // order DeserializeObjectInfo reads them.
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            // Writes the cached field, not the getter, so the value is whatever ProcessType last
            // cached or was set to.
            archive.Write(processType);
            archive.WriteObject(heatTransferCoefficient);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            // The material enum is the last value before the design point block.
            archive.Write((int)materialsOfConstruction);
            // A count of zero is written for a missing collection so the reader can still consume
            // the count and read no points.
            if (this.designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // Count first, so the reader knows how many DesignPoint objects follow; for two
                // points the archive holds 2, then both points.
                archive.Write(this.designPoints.Count);
                for (i = 0; i < this.designPoints.Count; i++)
                {
                    archive.WriteObject((DesignPoint)this.designPoints[i]);
                }
            }

            // designpt is written again after the collection even when it is also one of its
            // entries; the reader depends on this extra object being present.
            archive.WriteObject(this.designpt);
            // Only the absolute tag location is saved; the offset is rebuilt from it and the
            // bounding rectangle on load.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

            // Everything from here on was added in later versions, so the reader guards each of
            // these reads with a version check.
            archive.Write((int)millingModel);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);

            // Written unconditionally; the reader takes it only for archives newer than 1.0.0.2.
            archive.Write(numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);

            archive.WriteObject(breakageList);
            archive.Write(active);

            // MillParameters is written whole; the reader reads it whole only for archives newer
            // than 2.0.0.10.
            archive.WriteObject(millParameters);
            // The gradation curves are the last value written and are read only for archive
            // version 2.0.0.12.
            archive.WriteObject(gradationCurves);

        }

        [ComponentModel.Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Reads fields in the order SerializeObjectInfo writes them, with version checks for
            // layouts that older archives used.
            int i= 0;
            // Base data is read first to match the write order.
            base.DeserializeObjectInfo(archive);

            // The version written here must stay in step with SerializeObjectInfo; every branch
            // below keys on the stored version, so a new field needs a version bump on both sides
            // and a new guarded read at the end.
            int archVersion = archive.ReadVersion((byte)2, (byte)0, (byte)0, (byte)12);
            if (archVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int c = archive.ReadInt32();
                for (int j = 0; j < c; j++)
                {
                    // Old reactions are appended to the list the field initializer created, so the
                    // loaded list always starts from that empty instance.
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            // Volume is present in every version.
            volume = archive.ReadObject() as VolumeAndUnit;
            if (archVersion < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                motorPower = archive.ReadObject() as PowerAndUnit;
            }
            // Temperature and pressure follow volume, or motor power in the oldest archives.
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            // The stored ints are cast straight back to the enums, so they must match the current
            // enum member values.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            // Last field before the design point block.
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();


            int designPointsCount = 0;
            if (archVersion != DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                // The count written by SerializeObjectInfo, or zero for a missing collection.
                designPointsCount = archive.ReadInt32();
                // A non-short-circuit & is used, so both operands are always evaluated; the
                // collection is only created when there are points to load.
                if (this.designPoints == null & designPointsCount > 0)
                    this.designPoints = new ConnectionPointCollection(this);
                if (this.designPoints != null)
                {
                    // Reads exactly the stored count of points, so the archive position stays
                    // aligned with the writer even for a count of zero.
                    for (i = 0; i < designPointsCount; i++)
                    {
                        // Each loaded point also overwrites designpt, and the separate read below
                        // overwrites it again, so after loading designpt is the single point
                        // written after the collection.
                        this.designpt = archive.ReadObject() as DesignPoint;
                        if (this.designPoints != null)
                        {
                            // Points are appended; no clearing happens here, so anything already
                            // in the collection stays ahead of the loaded points.
                            this.designPoints.Add(this.designpt);
                        }
                    }
                }
            }
            // The separately written design point; it becomes the element's designpt.
            this.designpt = archive.ReadObject() as DesignPoint;
            // Restores the saved absolute tag location.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Milling model is present in every version.
            millingModel = (eMillingModel)archive.ReadInt32();
            if (archVersion == DottedVersion.BuildVersion(1, 0, 0, 1))
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            else if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                // The heat loss read here is what the HeatLoss property exposes.
                heatloss = archive.ReadObject() as EnergyLoss;
                shaftWork = archive.ReadObject() as Shaftwork;
            }

            if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
                numberOf = archive.ReadInt32();

            // Present from 1.0.0.4.
            if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
                drawAsBlock = archive.ReadBoolean();

            // Present from 1.0.0.5.
            if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
                equipmentType = archive.ReadString();

            if (archVersion < DottedVersion.BuildVersion(2, 0, 0, 9))
            {
                if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
                {
                    // The functions are appended to the initializer's list, and the overall
                    // function is read right after them.
                    int count = archive.ReadInt32();
                    for (i = 0; i < count; i++)
                    {
                        // Each stored function is appended in stored order.
                        breakageList.BreakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
                    }
                    // The overall function follows the functions in the old layout.
                    breakageList.BreakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
                }
            }
            else
            {
                // The whole list replaces the initializer's instance.
                breakageList = archive.ReadObject() as BreakageAndSelectionList;
            }

            if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 6) && archVersion < DottedVersion.BuildVersion(2, 0, 0, 11))
                millParameters.MillLoad = archive.ReadObject() as MassAndUnit;

            // Present from 1.0.0.8.
            if (archVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
                active = archive.ReadBoolean();

            if (archVersion > DottedVersion.BuildVersion(2, 0, 0, 10))
                millParameters = archive.ReadObject() as MillParameters;

            if (archVersion > DottedVersion.BuildVersion(2, 0, 0, 11))
                gradationCurves = archive.ReadObject() as GradationCurves;
        }


        /// <summary>
        /// Copies this class's fields onto the shallow copy; unit-value objects and lists are
        /// cloned so that editing the copy leaves the source unchanged, while enums and strings are
        /// assigned.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copies its own state first.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A copy of another type gets only the base copy; the field copies below assume the
            // target is this class.
            if (!(shallowCopy is AutogeneousMill)) return;

            ((AutogeneousMill)shallowCopy).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            ((AutogeneousMill)shallowCopy).Volume = (VolumeAndUnit)this.Volume.Clone();
            ((AutogeneousMill)shallowCopy).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            ((AutogeneousMill)shallowCopy).Pressure = (PressureAndUnit)this.Pressure.Clone();
            ((AutogeneousMill)shallowCopy).EnergyBalance = this.energyBalance;
            ((AutogeneousMill)shallowCopy).reactorModel = this.reactorModel;
            ((AutogeneousMill)shallowCopy).designMode = this.designMode;
            ((AutogeneousMill)shallowCopy).equipmentTag = this.equipmentTag;
            ((AutogeneousMill)shallowCopy).equipmentDescription = this.equipmentDescription;
            ((AutogeneousMill)shallowCopy).ProcessType = this.processType;
            ((AutogeneousMill)shallowCopy).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
            ((AutogeneousMill)shallowCopy).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            ((AutogeneousMill)shallowCopy).Style = (Style)Style.Clone();
            ((AutogeneousMill)shallowCopy).millingModel = this.millingModel;
            ((AutogeneousMill)shallowCopy).heatloss = (EnergyLoss)this.heatloss.Clone();
            ((AutogeneousMill)shallowCopy).millParameters = (MillParameters)this.millParameters.Clone();
            ((AutogeneousMill)shallowCopy).equipmentType = this.equipmentType;
            ((AutogeneousMill)shallowCopy).pTagControlPointLocation = this.pTagControlPointLocation;
            ((AutogeneousMill)shallowCopy).pTagControlPointOffset = this.pTagControlPointOffset;

            ((AutogeneousMill)shallowCopy).breakageList = (BreakageAndSelectionList)this.breakageList.Clone();            
            ((AutogeneousMill)shallowCopy).gradationCurves = (GradationCurves)this.gradationCurves.Clone();
        }

        #endregion


        #region Behaviour

        /// <summary>
        /// A string describing this object in a friendly way.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public override string FriendlyTypeName
        {
            // Returns a constant type name.
            get
            {
                // Same text as Description.
                return "AutogeneousMill";
            }
        }

        /// <summary>
        /// A string describing this object in a short way.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public override string Description
        {
            // Returns a constant short description.
            get
            {
                // Same text as FriendlyTypeName.
                return "AutogeneousMill";
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the string that is shown when DrawAsBlock is true.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public new string Text
        {
            // Reads the base text, which block mode draws centred in the symbol.
            get
            {
                return base.Text;
            }
            // Setting an equal value raises no events and causes no redraw.
            set
            {
                // Changing and changed events surround the assignment, and Invalidate redraws the
                // block text.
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
        /// Sets whether the unit symbol is to be drawn with a block flow diagram or PFD symbology.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
        public bool DrawAsBlock
        {
            // Read by DrawShape to pick between the block and the outline branch.
            get
            {
                return drawAsBlock;
            }
            // Equal values are ignored; a real change redraws the symbol in the other form.
            set
            {
                if (drawAsBlock != value)
                {
                    // This overload is called without the second flag that the Text setter passes.
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;                    
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Gets or sets the NonUndoableProperty's value.
        /// </summary>
        [InvalidateOnChanged(true)]
        [ComponentModel.Category("Custom Properties")]
        [ComponentModel.Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            // Returns whatever was last set; null until then.
            get
            {
                return undoableProperty;
            }
            // Raises changing and changed events around the change and does not call Invalidate.
            set
            {
                if (undoableProperty != value)
                {
                    RaisePropertyChangingEvent("UndoableProperty", false);
                    undoableProperty = value;                    
                    RaisePropertyChangedEvent("UndoableProperty", false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the element's visibility.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public new bool Visible
        {
            // Wraps the base visibility so the change raises events and redraws.
            get
            {
                return base.Visible;
            }
            // An equal value leaves events and redraw out.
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
        /// Gets or sets the element's style. The return type is the Style class.
        /// </summary>
        /// <see cref="Style">Style</see>
        /// <see cref="StyleProperty">StyleProperty</see>
        [ComponentModel.Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        public new Style Style
        {
            // Returns the base style, which also supplies the font that RotateTag copies.
            get
            {
                return base.Style;
            }
            // This setter compares through the property getter and passes true as the event flag,
            // unlike most appearance setters here, which pass false.
            set
            {
                if (Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    // CloneInternals assigns a cloned style through this setter, so copies raise
                    // these events too.
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Gets the layers to which this drawing element belongs.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            // Read-only pass-through to the base layer collection.
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Gets or sets the symbol size. The return type is the Size2D struct.
        /// </summary>
        /// <see cref="Geometry2D.Size2D">Size2D</see>
        [ComponentModel.Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            // Pass-through to the base size; OnSizePositionChanged replaces pixel-unit sizes.
            get
            {
                return base.Size;
            }
            // Only a different size raises events and redraws.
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
        /// Gets or sets the element's opacity.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [Description("Opacity")]
        [CycadElement]
        public new float Opacity
        {
            // Pass-through to the base opacity.
            get
            {
                return base.Opacity;
            }
            // Only a different value raises events and redraws.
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
        /// Gets or sets the element's pin point location. The return type is the PinPoint enumeration.
        /// </summary>
        /// <see cref="ElementPinPoint">Element.PinPoint</see>
        [ComponentModel.Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            // Pass-through to the base pin point.
            get
            {
                return base.PinPoint;
            }
            set
            {
                // The events carry the name "Pinpoint", so listeners that key on the property name
                // must use that spelling.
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
        /// Connection points for the connection of input and output streams to the unit
        /// </summary>
        [ComponentModel.Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            // Filled with inlet, outlet and design point by OnAddToDiagram.
            get
            {
                return base.ConnectionPoints;
            }
        }

        /// <summary>
        /// The number of pieces of equipment that is represented by this symbol.
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            // The count of pieces of equipment shown by this symbol; saved and read for versions
            // after 1.0.0.2.
            get { return numberOf; }
            // Unlike most setters here, events are raised even when the value does not change.
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Hidden from the property grid; assignments raise no events.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public ConnectionPointCollection DesignPoints
        {
            // Null after an archive load that held no design points.
            get { return designPoints; }
            // Replacing the collection does not touch ConnectionPoints, where designpt was added
            // separately.
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid; returns the last design point assigned or loaded.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public DesignPoint DesignPoint
        {
            // After loading this is the single point written after the collection.
            get { return designpt; }
            // Replacing it does not replace the point already added to ConnectionPoints or
            // designPoints.
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// List of MaterialStream ElementList
        /// </summary>
        [ComponentModel.Browsable(false)]
        public ArrayList ComponentsList
        {

            // The list object is shared with designpt when the element is added to a diagram.
            get { return componentsList; }
            // Assigning a new list after that does not update designpt, which keeps the list it
            // was given.
            set { componentsList = value; }
        }

        /// <summary>
        /// List of selected MaterialStream ElementList
        /// </summary>
        [ComponentModel.Browsable(false)]
        public ArrayList SelectedList
        {

            // Returns the field in both cases, so a null field yields null.
            get 
            {
                if (selectedList != null)
                {
                    return selectedList;
                }
                return null;
            }
            // Events are raised under the name "Selected", not the property name.
            set
            {
                if (selectedList != value)
                {
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        /// <summary>
        /// A flag to indicate the unit is to be calculated.
        /// </summary>

        [CycadElement]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            // A flag for whether the unit is to be calculated; saved for versions after 1.0.0.7.
            get
            {
                return active;
            }
            // Equal values are ignored.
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

        #region Process Unit Properties

        /// <summary>
        /// ProcessUnitID
        /// </summary>
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.ReadOnly(true)]
        [ComponentModel.Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        public int ProcessUnitID
        {
            // Shown read-only in the grid but settable in code, with no events.
            get { return processUnitID; }
            // Only a different value is stored.
            set
            {
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }
        /// <summary>
        /// ProcessType
        /// </summary>
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get 
            {
                // The type name is split on dots and the second part is taken and cached; a name
                // with no dot would make index 1 out of range.
                string pName=this.ToString();
                string[] splitName = { "", "" };
                splitName = pName.Split(new Char[] { '.' });
                processType = splitName[1];
                return processType;
            }
            // A value set here is overwritten the next time the getter runs, since the getter
            // always recomputes from the type name.
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        }
        /// <summary>
        /// EquipmentTag
        /// </summary>
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.Description("The equipment number or tag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            // The tag text drawn by DrawText.
            get { return equipmentTag; }
            // No property events are raised; Invalidate alone redraws the tag.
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
        /// EquipmentDescription
        /// </summary>
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            // Written only to the archive and clone here; not drawn or reported in the shown code.
            get { return equipmentDescription; }
            // A different value is stored and the element redrawn.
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
        /// EquipmentType
        /// </summary>
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            // May be filled from processType by EquipmentList when empty.
            get { return equipmentType; }
            // A different value is stored and the element redrawn.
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
        /// ReactorModel
        /// </summary>
        [ComponentModel.Category("Reactions")]
        [ComponentModel.Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            // Saved and cloned; no events are raised on change.
            get { return reactorModel; }
            // Only a different value is stored.
            set
            {
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }



        #endregion Process Unit Properties

        /// <summary>
        /// Coordinates for the ProcessTag control point.
        /// </summary>
        [ComponentModel.ReadOnly(true)]
        [ComponentModel.Category("Process Unit")]
        [ComponentModel.Description("Position of the TagControlPoint")]
        [InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            // The absolute location used by RotateTag and returned for the tag control point.
            get
            {
                return pTagControlPointLocation;
            }
            // Setting this does not update pTagControlPointOffset, so a later size or position
            // change puts the tag back at centre plus the old offset unless the offset was updated
            // first, as MoveElementPointCallback does.
            set
            {
                // The value is cast before comparison, and equal locations raise no events.
                Point2D location = (Point2D)value;
                if (pTagControlPointLocation != location)
                {
                    // Property events use the name "pTagControlPoint", and size-position events
                    // surround the change inside them.
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = location;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }


        /// <summary>
        /// The tag control point is created once and reused on later rebuilds; its location comes
        /// from GetElementPointLocationCallback, not from the point itself.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base control points come first and the tag point is added last.
            var baseList = base.BuildControlPoints();
            // position of the TagControlPoint is controlled by the Tag control point
            if (pTagControlPoint == null)
            {
                // Created with an empty position, since its actual location is supplied by
                // GetElementPointLocationCallback.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
                // A yellow fill marks the tag handle.
                pTagControlPoint.FillColor = Color.Yellow;
            }
            // The same instance is added on every rebuild, so reference comparisons in the
            // callbacks keep matching.
            baseList.Add(pTagControlPoint);
            return baseList;
        }

        /// <summary>
        /// Claims the tag control point for the location and move callbacks below; any other point
        /// is left to the base class.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Matched by reference to the instance built in BuildControlPoints.
            if (elementPoint == pTagControlPoint)
                return true;

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Returns the stored tag location for the tag point and defers to the base for all others.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
                return pTagControlPointLocation;

            return base.GetElementPointLocationCallback(elementPoint);

        }

        /// <summary>
        /// Every element point may be moved by any offset; no limit is applied here.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag control point is handled; the offset from the bounding rectangle centre is
        /// kept so OnSizePositionChanged can keep the tag at the same relative place.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // The offset is computed before the property is set. For a centre at (1, 1) and a tag
            // at (1, 1.5), a move by (0.2, 0) gives a location of (1.2, 1.5) and an offset of
            // (0.2, 0.5).
            if (elementPoint == pTagControlPoint)
            {
                Point2D loc = this.EquipmentTagControlPoint;
                loc.Offset((Point2D)offset);
                this.pTagControlPointOffset.X = loc.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = loc.Y - this.BoundingRectangle.Center.Y;
                // Setting through the property raises the change and size or position events so
                // the move is seen by listeners.
                this.EquipmentTagControlPoint = loc;
            }
        }

        /// <summary>
        /// Connection points are only added when none exist, so loading or re-adding an element
        /// that already has points does not duplicate them.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            // Base handling runs first, before this element adds its own points.
            base.OnAddToDiagram(document);
            // The design point is given this unit's component list, the same list object, each
            // time the element is added.
            designpt.ComponentsList = this.componentsList;

            // Points are added in the order inlet, outlet, design point, so code that reads them
            // by index sees that order.
            if (ConnectionPoints.Count == 0)
            {               
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);                
                ConnectionPoints.Add(this.designpt);
            }

            // The tag is placed relative to the current centre.
            Point2D loc = this.BoundingRectangle.Center;
            // A tag not yet placed goes 1.5 half-heights below the centre; for a 2 m tall symbol
            // that is 1.5 m.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            // For a centre at (2, 3) on a 2 m high symbol with no stored offset, the offset
            // becomes (0, 1.5) and the tag lands at (2, 4.5); a loaded offset keeps its saved
            // relative place.
            loc.Offset(pTagControlPointOffset);            
            this.pTagControlPointLocation = loc;
            // Connection points are positioned after the tag location is set.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Runs after every size or position change and places the tag at the centre plus the
        /// stored offset, so the tag follows the symbol.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handles the change first; this override then corrects the size and moves
            // the tag.
            base.OnSizePositionChanged(e);

            // check if unit type of size is Pixel - UI integration, may pass pixel unit
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // A pixel size is replaced by 2 by 2 inches through base.Size, so this setter
                // raises no property events.
                base.Size = new Size2D(
                    new MeasurementUnit(2, MeasurementUnitType.Inches),
                    new MeasurementUnit(2, MeasurementUnitType.Inches));
            }
            // A new point is built from the centre coordinates so the offset is added to a
            // separate value.
            Point2D tagcontrolPosition = new Point2D((IMeasurementUnit)this.BoundingRectangle.Center.X, (IMeasurementUnit)this.BoundingRectangle.Center.Y);
            tagcontrolPosition.X += pTagControlPointOffset.X;
            tagcontrolPosition.Y += pTagControlPointOffset.Y;
            // For a centre moved to (4, 3) with offset (0, 1.5), the tag is placed at (4, 4.5).
            pTagControlPointLocation = tagcontrolPosition;
          
        }

        private void PositionConnectionPoints()
        {
            
        }


        /// <summary>
        /// Sets the calculation mode.
        /// </summary>
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            // Calculation mode; changes raise no events.
            get { return designMode; }
            // Only a different value is stored.
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }

            }
        }

        /// <summary>
        /// Heat lost or gained from the environment.
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("EnergyBalance")]
        [ComponentModel.Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            // The EnergyLoss saved and reported as heat loss; the separate heatLoss field is not
            // exposed.
            get { return heatloss; }
            // Only a different instance raises events and is stored.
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
        /// Shaftwork.
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("EnergyBalance")]
        [ComponentModel.Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get { return shaftWork; }
            // Only a different instance raises events and is stored.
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
        /// Reaction events.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public string Reactions
        {
            // Read-only: always the fixed text; the property carries an editor attribute and is
            // excluded from XML serialization.
            get
            {
                return reactions;
            }
        }

        [ComponentModel.Browsable(false)]
        public ReactionExtList ReactionList
        {
            // Returns the field in both cases, so a null field yields null.
            get
            {
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }
                return null;
            }
            // The event flag is true, as for the other collection-valued properties here.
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

        [ComponentModel.Browsable(false)]
        public BreakageAndSelectionList BreakageList
        {
            // Returns the field in both cases, so a null field yields null.
            get
            {
                if (breakageList != null)
                {
                    return breakageList;
                }
                return null;
            }
            // Replacing the list also changes what BreakageOverall reads and writes, since that
            // property goes through this field.
            set
            {
                if (breakageList != value)
                {
                    RaisePropertyChangingEvent("BreakageList", true);
                    breakageList = value;
                    RaisePropertyChangedEvent("BreakageList", true);
                }
            }
        }


        [ComponentModel.Browsable(false)]
        public BreakageAndSelectionFunction BreakageOverall
        {
            // Reads through breakageList, so that field must not be null; the result equals
            // BreakageOverall on the list, null or not.
            get
            {
                if (breakageList.BreakageOverall != null)
                {
                    return breakageList.BreakageOverall;
                }
                return null;
            }
            // The events use the name "Breakage Overall", with a space.
            set
            {
                if (breakageList.BreakageOverall != value)
                {
                    RaisePropertyChangingEvent("Breakage Overall", true);
                    breakageList.BreakageOverall = value;
                    RaisePropertyChangedEvent("Breakage Overall", true);
                }
            }
        }


        [ComponentModel.Browsable(false)]
        public GradationCurves GradationCurves
        {
            // The curves that CloneInternals clones and the archive stores from version 2.0.0.12.
            get
            {
                return gradationCurves;
            }
            // Only a different instance raises events and is stored.
            set
            {
                if (gradationCurves != value)
                {
                    RaisePropertyChangingEvent("GradationCurves");
                    gradationCurves = value;
                    RaisePropertyChangedEvent("GradationCurves");
                }
            }
        }


        /// <summary>
        /// Process Parameter events.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor))]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Edit parameters.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public string Parameters
        {
            // Returns the fixed text unless something has set it.
            get
            {
                return parameters;
            }
            // Stores any value with no events; it is not saved.
            set
            {
                parameters = value;
            }
        }


        /// <summary>
        /// Choose the model type for the calculation of the thickener.
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Choose the model type for the calculation of the thickener.")]        
        public eMillingModel MillingModel
        {
            // The model choice that is also passed to the breakage-list XML writer.
            get
            {
                return millingModel;
            }
            // Events use the name "Model", not the property name.
            set
            {
                if (millingModel != value)
                {
                    RaisePropertyChangingEvent("Model");
                    millingModel = value;
                    RaisePropertyChangedEvent("Model");
                }
            }
        }

        /// <summary>
        /// Mill load, diameter and results are held here; XmlProcessUnitResults writes results into
        /// this same instance.
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Set the load of the mill in tonnage of solids excluding media such as balls.")]
        public MillParameters MillParameters
        {
            get
            {
                return millParameters;
            }
            // Replacing the instance means later result reads fill the new one.
            set
            {
                if (millParameters != value)
                {
                    RaisePropertyChangingEvent("MillParameters");
                    millParameters = value;
                    RaisePropertyChangedEvent("MillParameters");
                }
            }
        }


        /// <summary>
        /// Volume
        /// </summary>
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("AutogeneousMill Volume")]                
        public VolumeAndUnit Volume
        {
            // Volume values are saved, cloned and written to XML and the equipment list.
            get { return volume; }
            // Only a different instance raises events, which carry the true flag.
            set
            {
                if (volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }


        /// <summary>
        /// MaterialsOfConstruction
        /// </summary>
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        [ComponentModel.Category("Vessel")]
        [ComponentModel.Description("AutogeneousMill vessel materials of construction")]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            // The material written by name to the equipment list.
            get { return materialsOfConstruction; }
            // Only a different value raises events.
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
        /// Temperature
        /// </summary>
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]        
        [ComponentModel.Category("Operating Conditions")]
        [ComponentModel.Description("AutogeneousMill Temperature")]
        public TemperatureAndUnit Temperature
        {
            // Temperature that is written to XML and the equipment list as value and unit.
            get { return temperature; }
            // Only a different instance raises events.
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
        /// Pressure
        /// </summary>
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        [ComponentModel.Category("Operating Conditions")]
        [ComponentModel.Description("AutogeneousMill Pressure")]
        public PressureAndUnit Pressure
        {
            // Pressure that is written to XML and the equipment list as value and unit.
            get { return pressure; }
            // Only a different instance raises events.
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
        /// EnergyBalance
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("EnergyBalance")]
        public eEnergyBalance EnergyBalance
        {
            // Energy-balance choice written by name to both XML parameter lists.
            get { return energyBalance; }
            // Only a different value raises events.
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
        /// EvaporationRate
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("Calculation")]
        [ComponentModel.Description("Set the rate of evaporation of solution from the mill.")]
        public EvaporationRateAndUnit EvaporationRate
        {
            // Evaporation rate written to XML through a temporary writer instance.
            get { return evaporationRate; }
            // Only a different instance raises events.
            set
            {
                if (evaporationRate != value)
                {
                    RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        /// <summary>
        /// Heat duty
        /// </summary>
        [CycadElement]
        [ComponentModel.Category("EnergyBalance")]
        public EnergyRateAndUnit HeatTransferDuty
        {
            // Heat duty written to the energy-balance XML list and the equipment list.
            get { return heatTransferDuty; }
            // Only a different instance raises events.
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

        #region Single Reaction
        /// <summary>
        /// Hidden from the grid; get and set pass straight through with no events.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public Reaction ReactionSingle
        {

            get { return reactionSingle; }
            set { reactionSingle = value; }
        }
        #endregion


        #region Rendering
        /// <summary>
        /// Block mode draws a filled rectangle with the Text centred in it; otherwise a mill
        /// outline with trunnions at each end is drawn inside the bounding rectangle.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Block mode draws the text itself; the outline branch draws no text, and the tag is
            // drawn separately by DrawText.
            if (drawAsBlock)
            {
                // Fill first, then outline, so the border stays visible over the fill.
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

                IRenderGraphics graphics = engine.Graphics;
                // The angle is zero, so the rotation transform leaves the text where it is placed.
                Angle rotateAngle = new Angle(0, AngleUnitType.Degree);
                // The graphics state is saved before the transform is changed, and restored after
                // the text is drawn.
                IRenderGraphicsState state = graphics.SaveState();

                TransformOperationQueue transformQueue = new TransformOperationQueue();
                // Rotate the text
                Point2D rotatePoint = new Point2D();
                // The text starts with an empty box and is given bounds below.
                ParagraphText ptProcessTag = new ParagraphText(Text, Rectangle2D.Empty);
                if (ptProcessTag != null)
                {
                    // Measures the text with the current engine settings.
                    Size2D sizeProcessTag = Rendering.MeasureString(engine, ptProcessTag.Text);
                    Rectangle2D ptBounds = new Rectangle2D(
                        (IMeasurementUnit)(BoundingRectangle.Center.X - sizeProcessTag.Width / 2),
                        (IMeasurementUnit)(BoundingRectangle.Center.Y - sizeProcessTag.Height / 2),
                        (IMeasurementUnit)sizeProcessTag.Width,
                        (IMeasurementUnit)sizeProcessTag.Height);

                    // The text box first takes the whole bounding rectangle, so its centre is the
                    // symbol centre.
                    ptProcessTag.BoundingRectangle = BoundingRectangle;
                    rotatePoint = ptProcessTag.BoundingRectangle.Center;
                    // The rotation is about that centre.
                    transformQueue.Enqueue(new TransformRotate(rotateAngle, rotatePoint));
                    // The composite matrix is built in the graphics unit type before it is
                    // applied.
                    graphics.Transform = transformQueue.GetCompositeMatrix(graphics.UnitType);
                    Point2D centre = new Point2D(0, 0);
                    centre.X = ptProcessTag.BoundingRectangle.Center.X;
                    centre.Y = ptProcessTag.BoundingRectangle.Center.Y;
                    // The centre is passed through the element transform before the final box is
                    // placed.
                    centre = GetTransformedPoint(centre);
                    // The final box has the element's width and height and is centred on the
                    // transformed centre; for a 2 by 1 m symbol centred at (3, 2) it spans x 2 to
                    // 4 and y 1.5 to 2.5.
                    ptBounds = new Rectangle2D(
                        (IMeasurementUnit)(centre.X - (BoundingRectangle.Width / 2)),
                        (IMeasurementUnit)(centre.Y - (BoundingRectangle.Height / 2)),
                        (IMeasurementUnit)BoundingRectangle.Width,
                        (IMeasurementUnit)BoundingRectangle.Height);
                    ptProcessTag.BoundingRectangle = ptBounds;
                    // The paragraph is converted from world to page coordinates before it is
                    // filled onto the graphics.
                    CoordinateConverter.WorldToPage(this, ptProcessTag).RenderFill(graphics);
                }
                // Restores the saved transform so later drawing is unaffected.
                graphics.RestoreState(state);
            }
            else
            {
                // The four corners and the two mid-side points are taken from the bounding
                // rectangle and used to build the outline.
                Point2D TopLeft = new Point2D();
                TopLeft.Y = BoundingRectangle.Top;
                TopLeft.X = BoundingRectangle.Left;

                Point2D TopRight = new Point2D();
                TopRight.Y = BoundingRectangle.Top;
                TopRight.X = BoundingRectangle.Right;

                Point2D BottomLeft = new Point2D();
                BottomLeft.Y = BoundingRectangle.Bottom;
                BottomLeft.X = BoundingRectangle.Left;

                Point2D BottomRight = new Point2D();
                BottomRight.Y = BoundingRectangle.Bottom;
                BottomRight.X = BoundingRectangle.Right;

                // Right and Left sit at mid height on the right and left edges; the trunnions are
                // centred on them.
                Point2D Right = new Point2D();
                Right.Y = BoundingRectangle.Center.Y;
                Right.X = BoundingRectangle.Right;

                Point2D Left = new Point2D();
                Left.Y = BoundingRectangle.Center.Y;
                Left.X = BoundingRectangle.Left;


                // The trunnion height comes from the width, not the height, so it stays 20% of the
                // width for any aspect ratio.
                MeasurementUnit dimHeightTrunnion = new MeasurementUnit();
                // Trunnion height is 20% of the symbol width and trunnion width 5%; for a 2 m wide
                // symbol that is 0.4 m by 0.1 m.
                dimHeightTrunnion = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.2;

                MeasurementUnit dimHeightBod = new MeasurementUnit();
                // 20% of the height, used only for the bar near the right end; for a 1 m high
                // symbol it is 0.2 m.
                dimHeightBod = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.2;

                MeasurementUnit dimWidthTrunnion = new MeasurementUnit();
                // The trunnion width; the body's sloping ends start two trunnion widths in from
                // each side.
                dimWidthTrunnion = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;

                // Left trunnion: for a 2 m wide symbol with left edge 0 and centre y 1, it spans x
                // 0 to 0.1 and y 0.8 to 1.2.
                Rectangle2D rectangleLeft = new Rectangle2D(
                    (IMeasurementUnit)(Left.X + (0 * 2)),
                    (IMeasurementUnit)(Left.Y - (dimHeightTrunnion / 2)),
                    (IMeasurementUnit)(dimWidthTrunnion),
                    (IMeasurementUnit)(dimHeightTrunnion));
                // Fill and outline, like the block branch.
                Rendering.FillRectangle(engine, rectangleLeft);
                Rendering.DrawRectangle(engine, rectangleLeft);

                // The right trunnion is inset by its own width so it ends at the right edge; with
                // right edge 2 it spans x 1.9 to 2.
                Rectangle2D rectangleRight = new Rectangle2D(
                    (IMeasurementUnit)(Right.X - (dimWidthTrunnion)),
                    (IMeasurementUnit)(Right.Y - (dimHeightTrunnion / 2)),
                    (IMeasurementUnit)(dimWidthTrunnion),
                    (IMeasurementUnit)(dimHeightTrunnion));
                Rendering.FillRectangle(engine, rectangleRight);
                Rendering.DrawRectangle(engine, rectangleRight);

                // Two scratch points that are set again for each outline segment.
                Point2D pLeftBod = new Point2D();
                Point2D pRightBod = new Point2D();

                // Each line below reuses the same two point objects, so every segment is built
                // before its points are changed for the next one.
                pLeftBod.Y = Right.Y - (dimHeightTrunnion / 2);
                // First segment: from the top of the right trunnion up to the top edge two
                // trunnion widths in; for the 2 m example from (1.9, 0.8) to (1.8, top).
                pLeftBod.X = Right.X - dimWidthTrunnion;
                pRightBod.Y = TopRight.Y;
                pRightBod.X = TopRight.X - 2 * dimWidthTrunnion;

                // Each Line is built before the points are changed for the next segment.
                Line lineRightTop = new Line(pLeftBod, pRightBod);

                pLeftBod.Y = TopRight.Y;
                // Top edge between the two sloping ends, from x 1.8 to x 0.2 in the 2 m example.
                pLeftBod.X = TopRight.X - 2 * dimWidthTrunnion;
                pRightBod.Y = TopLeft.Y;
                pRightBod.X = TopLeft.X + 2 * dimWidthTrunnion;

                Line lineMidTop = new Line(pLeftBod, pRightBod);

                pLeftBod.Y = TopLeft.Y;
                // Left top slope, from the top edge down to the top of the left trunnion.
                pLeftBod.X = TopLeft.X + 2 * dimWidthTrunnion;
                pRightBod.Y = Left.Y - (dimHeightTrunnion / 2);
                pRightBod.X = Left.X + dimWidthTrunnion;

                Line lineLeftTop = new Line(pLeftBod, pRightBod);

                pLeftBod.Y = Left.Y + (dimHeightTrunnion / 2);
                // Left bottom slope, from the bottom of the left trunnion down to the bottom edge.
                pLeftBod.X = Left.X + dimWidthTrunnion;
                pRightBod.Y = BottomLeft.Y;
                pRightBod.X = BottomLeft.X + 2 * dimWidthTrunnion;

                Line lineLeftBottom = new Line(pLeftBod, pRightBod);

                pLeftBod.Y = BottomLeft.Y;
                // Bottom edge between the sloping ends, from left to right.
                pLeftBod.X = BottomLeft.X + 2 * dimWidthTrunnion;
                pRightBod.Y = BottomLeft.Y;
                pRightBod.X = BottomRight.X - 2 * dimWidthTrunnion;

                Line lineMidBottom = new Line(pLeftBod, pRightBod);

                pLeftBod.Y = BottomLeft.Y;
                // Right bottom slope, back up to the bottom of the right trunnion.
                pLeftBod.X = BottomRight.X - 2 * dimWidthTrunnion;
                pRightBod.Y = Right.Y + (dimHeightTrunnion / 2);
                pRightBod.X = BottomRight.X - dimWidthTrunnion;

                Line lineRightBottom = new Line(pLeftBod, pRightBod);


                pLeftBod.Y = Right.Y + (dimHeightTrunnion / 2);
                // Right end, a vertical line at the inner face of the right trunnion that closes
                // the body.
                pLeftBod.X = BottomRight.X - dimWidthTrunnion;
                pRightBod.Y = Right.Y - (dimHeightTrunnion / 2);
                pRightBod.X = BottomRight.X - dimWidthTrunnion;

                Line lineRightEnd = new Line(pLeftBod, pRightBod);

                // The seven lines run from the right trunnion round the top, left end and bottom
                // back to the right trunnion, and the figure is closed so it can be filled.
                Polyspline pathAutogeneousMill = new Polyspline();
                // Segments are added in drawing order, so each one starts where the previous one
                // ends.
                pathAutogeneousMill.AddToTail(lineRightTop);
                pathAutogeneousMill.AddToTail(lineMidTop);
                pathAutogeneousMill.AddToTail(lineLeftTop);
                pathAutogeneousMill.AddToTail(lineLeftBottom);
                pathAutogeneousMill.AddToTail(lineMidBottom);
                pathAutogeneousMill.AddToTail(lineRightBottom);
                pathAutogeneousMill.AddToTail(lineRightEnd);
                // Closing the figure makes the path a closed shape for the fill below.
                pathAutogeneousMill.CloseFigure(engine);                               

                // The body is filled and then outlined over the trunnions already drawn.
                Rendering.FillGeometryPrimitive(engine, pathAutogeneousMill);
                Rendering.DrawGeometryPrimitive(engine, pathAutogeneousMill);
                                
                // The narrow bar near the right end is sized from the trunnion width and 5 times
                // the 20% body height, so it may extend past the symbol outline.
                Rectangle2D rectangleTag = new Rectangle2D(
                    (IMeasurementUnit)(Right.X - 3 * dimWidthTrunnion),
                    (IMeasurementUnit)(TopRight.Y - dimWidthTrunnion),
                    (IMeasurementUnit)(dimWidthTrunnion),
                    (IMeasurementUnit)(2 * dimWidthTrunnion + 5 * dimHeightBod));
                // For a 2 m wide, 1 m high symbol the bar spans x 1.7 to 1.8 and runs from 0.1
                // above the top edge to 1.1 below it, ending 0.1 past the bottom.
                Rendering.FillRectangle(engine, rectangleTag);
                Rendering.DrawRectangle(engine, rectangleTag);

            }
        }

        /// <summary>
        /// The tag is drawn only when it is neither empty nor a single space.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // The non-short-circuit & evaluates both comparisons; an empty or single-space tag
            // draws nothing.
            if(equipmentTag !="" & equipmentTag !=" ")
            {
                // Drawing goes through RotateTag, which uses the stored tag location.
                RotateTag(engine);                
            }

        }


        /// <summary>
        /// Tag Rotation
        /// </summary>
        void RotateTag(IRenderEngine engine)
        {
            // The tag gets its own style and font copy, both disposed after drawing, so the
            // element style is not changed.
            using (Style tagStyle = new Style())
            {
                // Text is aligned to the top and near side of its box.
                tagStyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
                tagStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                // A thin outline is set on the tag style; the box outline below uses its own
                // weight.
                tagStyle.OutlineProperties.Weight = LineWeight.Thin;

                // The font copy takes its name, size and style from the element's text style.
                using (Font called = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    tagStyle.TextProperties.Font = called;
                    // The tag style is set on the graphics before measuring, so the measured size
                    // matches the font used.
                    engine.Graphics.SetStyle(tagStyle);

                    IRenderGraphics graphics = engine.Graphics;
                    ParagraphText ptTag = new ParagraphText("", Rectangle2D.Empty);
                    ptTag.Text = equipmentTag;
                    // For a tag at (3, 4.5) measuring 0.6 by 0.2, the box spans x 2.7 to 3.3 and y
                    // 4.4 to 4.6.
                    Size2D sizeTag = Rendering.MeasureString(engine, equipmentTag);
                    // The tag box is centred on the tag control point and sized to the measured
                    // text.
                    ptTag.BoundingRectangle = new Rectangle2D(
                        (IMeasurementUnit)(EquipmentTagControlPoint.X - sizeTag.Width / 2),
                        (IMeasurementUnit)(EquipmentTagControlPoint.Y - sizeTag.Height / 2),
                        (IMeasurementUnit)sizeTag.Width,
                        (IMeasurementUnit)sizeTag.Height);

                    // The angle is zero, so the rotation leaves the tag unrotated.
                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    // The graphics state is saved before the transform and line weight change and
                    // restored afterwards so later drawing is not affected.
                    IRenderGraphicsState state = graphics.SaveState();
                    // A queue with one rotation is turned into the matrix set on the graphics.
                    TransformOperationQueue transformQueue = new TransformOperationQueue();
                    Point2D centre = new Point2D();

                    if (ptTag != null)
                        centre = CoordinateConverter.WorldToPage(this, ptTag.BoundingRectangle.Center);    
                    if (ptTag == null)
                        return;
                    
                    // The rotation centre is the box centre in page coordinates.
                    transformQueue.Enqueue(new TransformRotate(angle, centre));
                    graphics.Transform = transformQueue.GetCompositeMatrix(graphics.UnitType);
                    // The box outline is drawn at 0.5 mm.
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
                    // The text is drawn first, then the box outline around it.
                    CoordinateConverter.WorldToPage(this, ptTag).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, ptTag.BoundingRectangle).RenderOutline(graphics);
                    // Restores the state saved before the transform and line weight change.
                    graphics.RestoreState(state);
                }
            }                            

           
        }

        #endregion


        #region Reporting

        /// <summary>
        /// Write to xml all primary parameter information.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {            
            // The parameter list is built on the node's own document; the doc argument is not
            // used.
            XmlElement xmlParamsSystem = node.OwnerDocument.CreateElement("ParameterList");
            
            // These are required for generic reporting
            CycadXml cycadXml = new CycadXml();
            // Tag and type come first for generic reporting; the type is the cached processType
            // field, not the getter.
            cycadXml.AppendXmlNode(xmlParamsSystem, "EquipmentTag", equipmentTag);
            cycadXml.AppendXmlNode(xmlParamsSystem, "Type", processType);

            // These are specific to this process unit
            
               // Volume
               cycadXml.AppendXmlParameterUtilNode(xmlParamsSystem,
                  "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
                             
               //Temperature
               cycadXml.AppendXmlParameterNode(xmlParamsSystem,
                  "Temperature", Temperature.Temperature, Temperature.Unit);

               // Pressure
               cycadXml.AppendXmlParameterNode(xmlParamsSystem,
                  "Pressure", Pressure.Pressure, Pressure.Unit);

               // Energy balance
               cycadXml.AppendXmlParameterNode(xmlParamsSystem,
                   "Energy Balance", energyBalance.ToString(), "");  


                   // The milling model name is written as text and the breakage list below is also
                   // given the model, so both must be read with the same model names.
                   cycadXml.AppendXmlParameterNode(xmlParamsSystem,
                    "Milling Model", millingModel.ToString(), "");

                    // A fresh object is used only to call the writer, which gets this unit's own
                    // evaporation rate to write.
                    EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
                   // The writer is called on a temporary instance and given this unit's
                   // evaporationRate as data.
                   evaporationRate.XmlWriteEvaporation(this.evaporationRate, xmlParamsSystem);


                    // Mill parameters add their own entries to the same parameter list.
                    millParameters.XmlParameters(xmlParamsSystem);                    

            
            // Energy Balance List
            XmlElement xmlParamsEnergyBalanceList = xmlParamsSystem.OwnerDocument.CreateElement("EnergyBalanceList");

            // Energy balance
              cycadXml.AppendXmlParameterNode(xmlParamsEnergyBalanceList,
                  "Energy Balance", energyBalance.ToString(), "");

              // Heat duty goes into the energy-balance list as value and unit.
              cycadXml.AppendXmlParameterNode(xmlParamsEnergyBalanceList,
                    "Heat Duty", heatTransferDuty.EnergyRate,
                    heatTransferDuty.Unit);

              // As with evaporation rate, these temporary objects only provide the writer methods;
              // the data written is this unit's heat loss and shaft work.
              EnergyLoss heatLoss = new EnergyLoss();
              // Heat loss is written through a temporary instance, with this unit's heatloss as
              // data.
              heatLoss.XmlHeatLoss(this.heatloss, xmlParamsEnergyBalanceList);

              Shaftwork shaftWork = new Shaftwork();
              // Shaft work is written the same way, with this unit's shaftWork as data.
              shaftWork.XmlShaftwork(this.shaftWork, xmlParamsEnergyBalanceList);

            // The energy-balance list is nested in the parameter list after the parameters above.
            xmlParamsSystem.AppendChild(xmlParamsEnergyBalanceList);

            // Breakage, reactions and then the whole list are appended in this order, so readers
            // see the energy balance list before the breakage list.
            breakageList.XMLWriteBreakageAndSelectionList(xmlParamsSystem, millingModel);
	   
            // Indicate the reactions
            this.reactionExtList.XmlWriteReactions(xmlParamsSystem);

            // Attach the parameters
            node.AppendChild(xmlParamsSystem);

        }


        /// <summary>
        /// Read the calculated results of the unit.
        /// </summary>
        public void XmlProcessUnitResults(XmlNode nodeP)
        {

           // Results are matched by the text of each child's Name; names not listed are ignored.
           XmlNode nodeParams = nodeP.SelectSingleNode("ParameterList");
            // With no ParameterList child the first part is skipped and nodeParams stays null,
            // which also skips the breakage part.
            if (nodeParams != null)
            {
                // Every direct child of the parameter list is one result entry.
                XmlNodeList parameters = nodeParams.ChildNodes;
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        // Entries are read in document order; a later entry with the same name
                        // overwrites an earlier one.
                        XmlNode node = parameters.Item(i);

                        // Get the name and value, if one exists
                        XmlNode nodeNames = node.SelectSingleNode("Name");
                        // Value and Unit are looked up on the same entry as Name.
                        XmlNode nodeValue = node.SelectSingleNode("Value");
                        XmlNode nodeUnit = node.SelectSingleNode("Unit");
                        // A missing Unit gives an empty unit string.
                        string unitText = nodeUnit != null ? nodeUnit.InnerText : "";

                        // A node with a matching Name but no Value would throw on reading Value.
                        if (nodeNames != null && nodeNames.InnerText == "Power Bond")
                        {
                            millParameters.MillResults.PowerProcess.Power = nodeValue.InnerText;                            
                            // Unit is filled from the Unit text of the result.
                            millParameters.MillResults.PowerProcess.Unit = unitText;
                        }

                        // This starts a new if chain, so "Power Bond" is checked separately from
                        // the else-if chain that follows.
                        if (nodeNames != null && nodeNames.InnerText == "Power Gross")
                        {
                            // For an entry named "Power Gross" with value 850 and unit kW,
                            // PowerGross.Power becomes "850" and Unit becomes "kW"; values are
                            // stored as text.
                            millParameters.MillResults.PowerGross.Power = nodeValue.InnerText;
                            millParameters.MillResults.PowerGross.Unit = unitText;
                        }
                        //Austin
                        else if (nodeNames != null && nodeNames.InnerText == "Power Austin")
                        {
                            // Each branch below writes the value and unit of one named result.
                            millParameters.MillResults.PowerAustin.Power = nodeValue.InnerText;
                            millParameters.MillResults.PowerAustin.Unit = unitText;
                        }
                        else if (nodeNames != null && nodeNames.InnerText == "Power Morrell")
                        {
                            millParameters.MillResults.PowerMorrell.Power = nodeValue.InnerText;
                            millParameters.MillResults.PowerMorrell.Unit = unitText;
                        }
                        else if (nodeNames != null && nodeNames.InnerText == "Power Overfilling")
                        {
                            millParameters.MillResults.PowerOverfilling.Power = nodeValue.InnerText;
                            millParameters.MillResults.PowerOverfilling.Unit = unitText;
                        }
                        else if (nodeNames != null && nodeNames.InnerText == "Diameter")
                        {
                            // Diameter is stored on millParameters.MillDiameter rather than in
                            // MillResults.
                            millParameters.MillDiameter.Length = nodeValue.InnerText;
                            millParameters.MillDiameter.Unit = unitText;
                        }
                        //end austin

                        // Power Net
                        else if (nodeNames != null && nodeNames.InnerText == "Power Net")
                        {
                            // Net power goes into MillResults like the other power results.
                            millParameters.MillResults.PowerNet.Power = nodeValue.InnerText;
                            millParameters.MillResults.PowerNet.Unit = unitText;
                        }

                        // Power Slurry
                        else if (nodeNames != null && nodeNames.InnerText == "Power Slurry")
                        {
                            millParameters.MillResults.PowerSlurry.Power = nodeValue.InnerText;
                            millParameters.MillResults.PowerSlurry.Unit = unitText;
                        }

                        //Feed D80

                        else if (nodeNames != null && nodeNames.InnerText == "Feed D80")
                        {
                            // Feed and product D80 are stored as length text with their units.
                            millParameters.MillResults.FeedD80.Length = nodeValue.InnerText;
                            millParameters.MillResults.FeedD80.Unit = unitText;
                        }
                        //Product D80
                        else if (nodeNames != null && nodeNames.InnerText == "Product D80")
                        {
                            millParameters.MillResults.ProductD80.Length = nodeValue.InnerText;
                            millParameters.MillResults.ProductD80.Unit = unitText;
                        }

                        //Gross Specific Energy
                        else if (nodeNames != null && nodeNames.InnerText == "Specific Energy Gross")
                        {
                            // Gross specific energy is stored as text with its unit.
                            millParameters.MillResults.GrossSpecificEnergy.SpecificEnergy = nodeValue.InnerText;
                            millParameters.MillResults.GrossSpecificEnergy.Unit = unitText;
                        }
                        //Operating Work index
                        else if (nodeNames != null && nodeNames.InnerText == "Operating Work Index")
                        {
                            // Operating work index is stored as text with its unit.
                            millParameters.MillResults.OperatingWorkIndex.WorkIndex = nodeValue.InnerText;
                            millParameters.MillResults.OperatingWorkIndex.Unit = unitText;
                        }
                        //Mill Load
                        else if (nodeNames != null && nodeNames.InnerText == "Mill Load")
                        {
                            // Mill load is written to millParameters.MillLoad, the same object
                            // older archives filled on load.
                            millParameters.MillLoad.Mass = nodeValue.InnerText;
                            millParameters.MillLoad.Unit = unitText;
                        }

                    }
                }
            }//node

            // Breakage Function Parameters
            XmlNode nodeParams1 = nodeParams != null ? nodeParams.SelectSingleNode("BreakageParameterList") : null;
            // Breakage results are looked up under the parameter list and skipped when absent.
            if (nodeParams1 != null)
            {
                XmlNodeList parameters1 = nodeParams1.ChildNodes;
                if (parameters1 != null)
                {
                    XmlNode seq = null;
                    for (int i = 0; i < parameters1.Count; i++)
                    {
                        // Each child is one breakage function entry.
                        seq = parameters1.Item(i);

                        XmlNode nodeBF1 = seq.SelectSingleNode("Name");

                        // The entry named Overall updates the overall function; all others are
                        // handled by the branch below.
                        if (nodeBF1 != null && nodeBF1.InnerText =="Overall")
                        {
                            XmlNodeList parametersBreakageFunctionOverall = seq.ChildNodes;
                            if (parametersBreakageFunctionOverall != null)
                            {
                                // The entry's children are scanned for one named S1.
                                for (int j = 0; j < parametersBreakageFunctionOverall.Count; j++)
                                {
                                    XmlNode nodeBreakageFunctionOverall = parametersBreakageFunctionOverall.Item(j);

                                    // Get the name and value, if one exists
                                    XmlNode nodeNamesBF = nodeBreakageFunctionOverall.SelectSingleNode("Name");
                                    XmlNode nodeValueBF = nodeBreakageFunctionOverall.SelectSingleNode("Value");
                                    if (nodeNamesBF != null && nodeNamesBF.InnerText == "S1")
                                    {
                                        // Goes through BreakageOverall, which reads the overall
                                        // function from breakageList; for an S1 value of 0.5 its
                                        // ParameterS becomes "0.5".
                                        BreakageOverall.ParameterS = nodeValueBF.InnerText;
                                    }
                                }
                            }
                        }

                        // Breakage entries other than Overall are matched to BreakageFunctions by
                        // their position among all children, so the result order must match the
                        // list order and counting includes the Overall entry.
                        if (nodeBF1 != null && nodeBF1.InnerText !="Overall")
                        {
                            
                            // With children Overall then A, A's S1 is stored in
                            // BreakageFunctions[1].
                            XmlNodeList parametersBreakageFunction = seq.ChildNodes;
                            if (parametersBreakageFunction != null)
                            {
                                for (int j = 0; j < parametersBreakageFunction.Count; j++)
                                {
                                    XmlNode nodeBreakageFunction = parametersBreakageFunction.Item(j);

                                    // Get the name and value, if one exists
                                    XmlNode nodeNamesBF = nodeBreakageFunction.SelectSingleNode("Name");
                                    XmlNode nodeValueBF = nodeBreakageFunction.SelectSingleNode("Value");
                                    // Only S1 is taken from each entry; other names are ignored.
                                    if (nodeNamesBF != null && nodeNamesBF.InnerText == "S1")
                                    {
                                        BreakageList.BreakageFunctions[i].ParameterS = nodeValueBF.InnerText;
                                    }
                                }
                            }//parametersBreakageFunction
                        }                        
                    }
                }
            }// nodeBreakageFunction 1


        }


        #region Equipment List
        /// <summary>
        /// Write Autogeneous Mill Equipment List;
        ///  type	            "Autogeneous Mill"
        ///  model	            ""
        ///  temperature	        "10 degC"
        ///  pressure	        "0 atm"
        ///  volume	            "10 L"
        ///  volume1	            "10 L (Liquid)"
        ///  material	        "MildSteel"
        ///  massIn	            "0 kg/h"
        ///  massOut	            "0 kg/h"
        ///  massGeneration	    "0 kg/h"
        ///  energy 	            "0 kW"
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Writes one row starting one column to the right of col and returns the same row. For
            // col 0, type goes to column 1, model is left blank at 2, then temperature 3, pressure
            // 4, volume 5, design volume 6, material 7, mass in 8, mass out 9, mass generated 10
            // and energy 11.
            int iCol = col;
            int iRow = row; // Autogeneous Mill Index

            // The first column is left for the caller.
            iCol++;
            
            // An empty equipment type is filled from the cached process type, so this call changes
            // the stored equipment type.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }            
            
            // Written as text; the model column after it is skipped and left empty.
            shv.Cells[iRow, iCol].Text = equipmentType;
            iCol++;

            //model
            iCol++;

            //temperature
            shv.Cells[iRow, iCol].Text = Temperature.Temperature + ", " + Temperature.Unit;
            // Temperature and pressure are written as value, comma, unit.
            iCol++;
            //pressure
            shv.Cells[iRow, iCol].Text = Pressure.Pressure + ", " + Pressure.Unit;
            iCol++;
            
            // volume,Volume1                        
            shv.Cells[iRow, iCol].Text = VolumeToUnit();
            iCol++;

            shv.Cells[iRow, iCol].Text = VolumeDesignToUnit();
            iCol++;

            //material
            shv.Cells[iRow, iCol].Text = materialsOfConstruction.ToString();


            // massIn
            // massOut
            // massGenerated            
            double initMassFlow = 0.0;
            double finalMassFlow = 0.0;
            // One number cell type with four decimal places is used for all three mass columns.
            FarPoint.Win.Spread.CellType.NumberCellType nfCommaSeparator1 = new FarPoint.Win.Spread.CellType.NumberCellType();
            nfCommaSeparator1.DecimalPlaces = 4;

            iCol++;
            // Mass out minus mass in gives the mass generated; for 10 kg/h in and 12 kg/h out the
            // cell shows 2.
            initMassFlow = MassToUnit();
            shv.Cells[iRow, iCol].Value = MassToUnit();
            shv.Cells[iRow, iCol].CellType = nfCommaSeparator1;
            
            iCol++;
            // Mass leaving the unit, from the flows helper.
            finalMassFlow = MassFromUnit();
            shv.Cells[iRow, iCol].Value = finalMassFlow;
            shv.Cells[iRow, iCol].CellType = nfCommaSeparator1;

            iCol++;
            // Generated mass is out minus in, so a negative value means mass is consumed.
            shv.Cells[iRow, iCol].Value = finalMassFlow - initMassFlow;
            shv.Cells[iRow, iCol].CellType = nfCommaSeparator1;

            // energy HeatTransferDuty
            iCol++;
            // Energy is written as value, space, unit, without a comma.
            shv.Cells[iRow, iCol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;


            // The caller advances the row; this method only fills columns.
            return iRow;
        }

        /// <summary>
        /// A new flows helper is created for each call and asked for the mass entering this unit.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit massUnit = new MassAndEnergyFlowsProcessUnit();
            return massUnit.MassToUnit(this);
        }

        /// <summary>
        /// Same pattern for the mass leaving this unit.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit massUnit = new MassAndEnergyFlowsProcessUnit();
            return massUnit.MassFromUnit(this);
        }

        /// <summary>
        /// Formats the unit volume to two decimals followed by the process stream volume units.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit unit = new MassAndEnergyFlowsProcessUnit();
            int iDecPlaces = 2;
            // The format string becomes "{0:f2}", so 10.456 is shown as "10.46".
            string decPlaces = "{0:f" + iDecPlaces.ToString() + "}";
            double dVolume = unit.VolumeToUnit(this);
            // The units string comes from the helper, not from this unit's VolumeAndUnit.
            string processStreamVolume = unit.ProcessStreamVolumeUnits();
            string sVol = String.Format(decPlaces, dVolume) + ", " + processStreamVolume;

            return sVol;
        }

        /// <summary>
        /// Same formatting as VolumeToUnit but for the design volume; for example 12.5 is shown as
        /// "12.50" followed by the units.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit unit = new MassAndEnergyFlowsProcessUnit();
            int iDecPlaces = 2;
            string decPlaces = "{0:f" + iDecPlaces.ToString() + "}";
            // The design volume comes from the same helper class.
            double dVolume = unit.VolumeDesignToUnit(this);
            string processStreamVolume = unit.ProcessStreamVolumeUnits();
            string sVolD = String.Format(decPlaces, dVolume) + ", " + processStreamVolume;

            return sVolD;
        }


        #endregion


        #region Design Criteria
        /// <summary>
        /// Write Autogeneous Mill Design Criteria;        
        /// </summary> 
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {

            // One row is reserved for a header and no criteria rows follow, so the result is
            // always Row + 1.
            int iRow = Row;

            iRow++; // Space for the header row

            // At present this class has no local design criteria

            return iRow;
        }
        #endregion

        /// <summary>
        /// Returning false stops text editing on the element; the block text is changed only
        /// through the Text property.
        /// </summary>
        public override Boolean CanEditText()
        {
            return false;
        }

        #endregion
    }
}
