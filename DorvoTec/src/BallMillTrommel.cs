/*
 * Models a grinding mill as a drawable process-unit element: it stores operating conditions,
 * energy-balance settings, reactions, breakage and selection functions and mill geometry, and
 * exposes most of them as property-grid properties whose setters raise changing and changed
 * events. SerializeObjectInfo and DeserializeObjectInfo keep these fields in one positional
 * archive, with version checks so files saved by older builds still load. When the element is
 * added to a diagram it gains an inlet, an outlet and a design point, plus an equipment tag whose
 * location is kept as an offset from the bounding-rectangle center and rebuilt on every size or
 * position change. DrawShape renders either a labelled block or a line outline with a gridded
 * rectangle at its right edge. XmlProcessUnit and EquipmentList export the stored values to XML
 * and to one spreadsheet row.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using Geometry2D = IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;


using DorvoTec;

namespace DorvoTec
{
    /// <summary>
    /// The attributes register the type as a custom element in the "Process Unit" group and give it
    /// a CycadElementTypeConverter for property-grid display. IMill is implemented explicitly
    /// further down; the other listed interfaces are met by the public members of the class.
    /// </summary>
    [Serializable,
    CustomElementType("BallMillTrommel", "Morgan Lee", "Brinorio Mineral Processing Library"),
    Description("BallMillTrommel"),
    CycadElement("Process Unit"),
    TypeConverter(typeof(CycadElementTypeConverter))]
    public class BallMillTrommel : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IEvaporationRate
    {
        /// <summary>
        /// Chooses the branch taken in DrawShape: true draws a filled rectangle with Text, false
        /// draws the mill outline. It is saved, and it is read back only from files whose build is
        /// later than 1.0.0.3.
        /// </summary>
        private bool drawAsBlock;
        /// <summary>
        /// Held only in memory: SerializeObjectInfo does not write it and CloneInternals does not
        /// copy it, so it is lost on save and on copy.
        /// </summary>
        string undoableProperty;
        private bool active = true;
        /// <summary>
        /// Fixed text returned by the Parameters property; the editor attribute on that property
        /// does the editing. The field is neither saved nor cloned.
        /// </summary>
        private string parameters = "Parameters";
        /// <summary>
        /// Per-component breakage and selection functions, one BreakageAndSelectionFunction per
        /// entry. They are saved as a count followed by each object, cloned one by one, and written
        /// to XML only for the BrokenDistributionOnly milling model.
        /// </summary>
        private ArrayList breakageFunctions = new ArrayList();
        /// <summary>
        /// The single breakage function used for XML output by the UnbrokenDistributionOnly and
        /// PSD2 models; it is saved right after the per-component list.
        /// </summary>
        private BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();
        private GradationCurves gradationCurves = new GradationCurves();
        /// <summary>
        /// Fixed text returned by the read-only Reactions property, which opens the reaction
        /// editor.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Exposed only through ReactionSingle; it is not saved or cloned.
        /// </summary>
        Reaction reactionSingle;
        /// <summary>
        /// Handed by reference to the design point in OnAddToDiagram, so both hold the same list
        /// object.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        private PowerAndUnit motorPower = new PowerAndUnit();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Saved as an Int32 and narrowed through Int16 when read, like the other enum fields
        /// below.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.ETemperature;
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eReactorModel reactorModel = eReactorModel.CSTR;
        private eMillingModel millingModel = eMillingModel.UserInput;
        /// <summary>
        /// Saved, cloned, written as "Heat Duty" in the XML energy-balance list and shown in the
        /// equipment-list row.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.None;
        /// <summary>
        /// The energy-loss settings behind the HeatLoss property, saved for every build after
        /// 1.0.0.1.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        private Shaftwork shaftWork = new Shaftwork();
        /// <summary>
        /// Mill load; saved after the breakage functions and read only from files whose build is
        /// later than 1.0.0.6.
        /// </summary>
        private MassAndUnit millload = new MassAndUnit();
        private LengthAndUnit balldiameter = new LengthAndUnit();
        private LengthAndUnit milllength = new LengthAndUnit();
        private LengthAndUnit milldiameter = new LengthAndUnit();
        private DegreeAndUnit liftangle = new DegreeAndUnit();
        private ValueAndPercentage chargefilling = new ValueAndPercentage();
        private ValueAndPercentage ballsfilling = new ValueAndPercentage();
        private ValueAndPercentage interstitialfilling = new ValueAndPercentage();
        private ValueAndPercentage criticalspeed = new ValueAndPercentage();
        private ValueAndPercentage powerlosses = new ValueAndPercentage();
        private DensityAndUnit balldensity = new DensityAndUnit();

        private IxdaLio.CycadDOM.Style style = new IxdaLio.CycadDOM.Style();

        /// <summary>
        /// Inlet on the west side and outlet on the east side; OnAddToDiagram adds both to
        /// ConnectionPoints only when that collection is empty.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.West, "Inlet");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.East, "Outlet");
        /// <summary>
        /// Extra design points owned by this element. The public constructor creates the
        /// collection, but a loaded element gets one only when the saved count is above zero, so it
        /// can be null after loading.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPointCollection designPoints;
        /// <summary>
        /// The single design point on the south side. It is added to ConnectionPoints with the
        /// inlet and outlet and is saved separately after the designPoints list.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.South, "Design Point");

        // Control points

        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the bounding-rectangle center. A value equal to new Point2D()
        /// is read by OnAddToDiagram as "tag not placed yet".
        /// </summary>
        private Point2D pTagControlPointOffset;


        // Process Unit Properties

        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Calculate;
        /// <summary>
        /// Starts at half an inch on each axis; OnAddToDiagram and OnSizePositionChanged overwrite
        /// it from the center plus the offset.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(.5, .5, MeasurementUnitType.Inch);
        /// <summary>
        /// Starts at 1 and is also the value kept by files older than build 1.0.0.3.
        /// </summary>
        private int numberOf = 1;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BallMillTrommel()
        {
            // Sets the outline weight to 0.75 in relative units on the style returned by the Style
            // property, which is the base element's style.
            MeasurementUnit w = new MeasurementUnit(0.75, MeasurementUnitType.Relative);
            Style.OutlineProperties.Weight = new LineWeight(w);
            // Only this constructor creates the collection; the archive constructor leaves that to
            // DeserializeObjectInfo.
            designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected BallMillTrommel(StructuredDeserializationArchive archive)
            : base(archive)
        {

        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {


            // A single counter shared by both loops below.
            int i = 0;

            // The base class writes its part first, matching the base read at the start of
            // DeserializeObjectInfo.
            base.SerializeObjectInfo(archive);

            // The version written here is what DeserializeObjectInfo compares against; any field
            // added below needs a higher version here and a matching version-gated read there.
            archive.WriteVersion(2, 0, 0, 10);
            // The write order below must match the read order in DeserializeObjectInfo exactly,
            // because the archive holds values by position, not by name.
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((int)energyBalance);
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferCoefficient);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            archive.Write((int)materialsOfConstruction);

            // A count is always written, zero when there is no collection, so the reader can
            // always take an Int32 here for builds other than 1.0.0.1.
            if (designPoints == null)
                archive.Write(0);
            else
            {
                archive.Write(designPoints.Count);

                for (i = 0; i < designPoints.Count; i++)
                    archive.WriteObject((DesignPoint)designPoints[i]);
            }

            // The single design point is written after the list for every build, so the reader can
            // take it without any version check.
            archive.WriteObject(designpt);
            // Only the tag's location is written; its offset is rebuilt from this point on load.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.Write((int)millingModel);

            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
            archive.Write(numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            // A count followed by each function. The reader adds these entries to the list the
            // object already holds.
            archive.Write(breakageFunctions.Count);
            for (i=0; i < breakageFunctions.Count; i++)
                archive.WriteObject(breakageFunctions[i]);
            archive.WriteObject(breakageOverall);
            archive.WriteObject(millload);

            archive.Write(active);
            // The ten mill parameters from here to balldensity must keep this order, since the
            // reader takes them back as one block in the same sequence.
            archive.WriteObject(balldiameter);
            archive.WriteObject(milllength);
            archive.WriteObject(milldiameter);
            archive.WriteObject(liftangle);
            archive.WriteObject(chargefilling);
            archive.WriteObject(ballsfilling);
            archive.WriteObject(interstitialfilling);
            archive.WriteObject(criticalspeed);
            archive.WriteObject(powerlosses);
            archive.WriteObject(balldensity);
            // Last field in the stream, so a newer field would have to be written after it.
            archive.WriteObject(gradationCurves);
        }


        /// <summary>
        /// Reads the fields back in write order. Each older layout is handled by comparing the
        /// build number returned by ReadVersion with fixed builds, and fields missing from an older
        /// file keep the values set by the field initialisers.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            int i = 0;

            base.DeserializeObjectInfo(archive);
            int buildversion = archive.ReadVersion(2, 0, 0, 10);

            if (buildversion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int numreactions = archive.ReadInt32();
                for (int r = 0; r < numreactions; r++)
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
            }
            else
                reactionExtList = archive.ReadObject() as ReactionExtList;

            // Each "as" cast here and below gives null rather than throwing when the stored object
            // has another type.
            volume = archive.ReadObject() as VolumeAndUnit;

            // The motor power sits between volume and temperature only in files older than
            // 1.0.0.2. It must be read there so the temperature read below starts at the right
            // place.
            if (buildversion < DottedVersion.BuildVersion(1, 0, 0, 2))
                motorPower = archive.ReadObject() as PowerAndUnit;

            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            // Enums are written as Int32 and narrowed through Int16 on reading, so an enum value
            // must fit in 16 bits to survive a save and load.
            energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
            reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
            designMode = (eDesignMode)(Int16)archive.ReadInt32();
            // Plain integers and strings are read in the same order they were written, with no
            // version checks, because every build stores them.
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();
            int count = 0;

            if(buildversion != DottedVersion.BuildVersion(1, 0, 0, 1))
            {

                count = archive.ReadInt32();

                // The collection is created only when entries are present; with a count of zero an
                // existing null collection stays null.
                if (designPoints == null && count > 0)
                    designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);

                if (designPoints != null)
                    for (i = 0; i < count; i++)
                    {
                        // Each entry passes through designpt while reading, but designpt is
                        // overwritten again by the separate single design point that follows the
                        // list.
                        designpt = archive.ReadObject() as DesignPoint;
                        if (designPoints != null)
                            designPoints.Add(designpt);
                    }
            }

            // The separate single design point is present in every build, so it is read without a
            // version check.
            designpt = archive.ReadObject() as DesignPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Written after the tag location in every build.
            millingModel = (eMillingModel)(Int16)archive.ReadInt32();


            if(buildversion == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            else if (buildversion > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatloss = archive.ReadObject() as EnergyLoss;
                shaftWork = archive.ReadObject() as Shaftwork;
            }

            // Each block below reads a field added in a later build; older files keep the field's
            // constructor default, for example numberOf stays 1 and active stays true.
            if(buildversion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                numberOf = archive.ReadInt32();
            }
            if(buildversion > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                drawAsBlock = archive.ReadBoolean();
            }
            if (buildversion > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                equipmentType = archive.ReadString();
            }

            // The breakage count, the per-component functions and the overall function are read
            // together because they were added in the same build.
            if (buildversion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                // Read entries are added to the list already held by this object rather than
                // replacing it.
                int n = archive.ReadInt32();
                for(i=0; i<n; i++)
                    breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
                breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
            }

            if (buildversion > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                // Mill load exists only in files whose build is later than 1.0.0.6.
                millload = archive.ReadObject() as MassAndUnit;
            }

            if (buildversion > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                active = archive.ReadBoolean();
            }

            if(buildversion > DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                balldiameter = archive.ReadObject() as LengthAndUnit;
                milllength = archive.ReadObject() as LengthAndUnit;
                milldiameter = archive.ReadObject() as LengthAndUnit;
                liftangle = archive.ReadObject() as DegreeAndUnit;
                chargefilling = archive.ReadObject() as ValueAndPercentage;
                ballsfilling = archive.ReadObject() as ValueAndPercentage;
                interstitialfilling = archive.ReadObject() as ValueAndPercentage;
                criticalspeed = archive.ReadObject() as ValueAndPercentage;
                powerlosses = archive.ReadObject() as ValueAndPercentage;
                balldensity = archive.ReadObject() as DensityAndUnit;
            }
            if (buildversion > DottedVersion.BuildVersion(2, 0, 0, 9))
            {
                gradationCurves = archive.ReadObject() as GradationCurves;
            }
        }

        /// <summary>
        /// Copies settings from this unit into the new copy after the base class has made its
        /// shallow copy; a copy that is not a BallMillTrommel gets only the base behaviour.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base class runs first. The lines below then give the copy its own clones of the
            // mutable objects, so that edits to the copy's temperature, breakage functions and so
            // on do not reach the original.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            if (shallowCopy is BallMillTrommel == false)
                return;

            (shallowCopy as BallMillTrommel).ReactionList = (ReactionExtList)ReactionList.Clone();
            (shallowCopy as BallMillTrommel).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as BallMillTrommel).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as BallMillTrommel).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as BallMillTrommel).EnergyBalance = energyBalance;
            (shallowCopy as BallMillTrommel).reactorModel = reactorModel;
            (shallowCopy as BallMillTrommel).designMode = designMode;
            (shallowCopy as BallMillTrommel).equipmentTag = equipmentTag;
            (shallowCopy as BallMillTrommel).equipmentDescription = equipmentDescription;
            (shallowCopy as BallMillTrommel).ProcessType = processType;
            (shallowCopy as BallMillTrommel).heatTransferCoefficient = (HeatTransferAndUnit)heatTransferCoefficient.Clone();
            (shallowCopy as BallMillTrommel).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as BallMillTrommel).Style = (Style)Style.Clone();
            (shallowCopy as BallMillTrommel).millingModel = millingModel;
            (shallowCopy as BallMillTrommel).heatloss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as BallMillTrommel).equipmentType = equipmentType;
            (shallowCopy as BallMillTrommel).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as BallMillTrommel).pTagControlPointOffset = pTagControlPointOffset;
            (shallowCopy as BallMillTrommel).breakageFunctions = new ArrayList();
            // A new list is made for the copy and each function is cloned into it, so the two
            // units never share list entries.
            foreach (BreakageAndSelectionFunction function in breakageFunctions)
                (shallowCopy as BallMillTrommel).breakageFunctions.Add(function.Clone());
            (shallowCopy as BallMillTrommel).breakageOverall = (BreakageAndSelectionFunction)breakageOverall.Clone();
            (shallowCopy as BallMillTrommel).gradationCurves = (GradationCurves)gradationCurves.Clone();
            (shallowCopy as BallMillTrommel).balldiameter = (LengthAndUnit)balldiameter.Clone();
            (shallowCopy as BallMillTrommel).milllength = (LengthAndUnit)milllength.Clone();
            (shallowCopy as BallMillTrommel).milldiameter = (LengthAndUnit)milldiameter.Clone();
            (shallowCopy as BallMillTrommel).liftangle = (DegreeAndUnit)liftangle.Clone();
            (shallowCopy as BallMillTrommel).chargefilling = (ValueAndPercentage)chargefilling.Clone();
            (shallowCopy as BallMillTrommel).ballsfilling = (ValueAndPercentage)ballsfilling.Clone();
            (shallowCopy as BallMillTrommel).interstitialfilling = (ValueAndPercentage)interstitialfilling.Clone();
            (shallowCopy as BallMillTrommel).criticalspeed = (ValueAndPercentage)criticalspeed.Clone();
            (shallowCopy as BallMillTrommel).powerlosses = (ValueAndPercentage)powerlosses.Clone();
            (shallowCopy as BallMillTrommel).balldensity = (DensityAndUnit)balldensity.Clone();
        }

        // BaseObject implementation

        /// <summary>
        /// Gets the friendly name for this type, e.g. "Line 2D".
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            // Fixed type name shown for this element.
            get { return "BallMillTrommel"; }
        }

        /// <summary>
        /// Gets the description for this type, e.g. "Line object".
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get { return "BallMillTrommel"; }
        }

        /// <summary>
        /// Hides base.Text so the property-grid attributes can be attached. The setter raises
        /// changing, updates, invalidates and raises changed only when the text differs.
        /// CanEditText returns false, so this property is the way to change the text drawn in block
        /// mode.
        /// </summary>
        [Category("Appearance"),
        Description("Text description that is drawn when the unit is drawn as a block."),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement()]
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
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Switches DrawShape between the block rectangle and the mill outline; Invalidate makes
        /// the new form draw.
        /// </summary>
        [Category("Appearance"),
        Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"),
        CycadElement()]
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
                    RaisePropertyChangingEvent("Draw As Block");

                    drawAsBlock = value;

                    Invalidate();

                    RaisePropertyChangedEvent("Draw As Block");
                }
            }
        }

        /// <summary>
        /// The setter raises changing and changed events only for a new value and does not call
        /// Invalidate itself.
        /// </summary>
        [InvalidateOnChanged(true),
        Category("Custom Properties"),
        Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            get
            {
                return undoableProperty;
            }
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
        /// Hides base.Visible with the same pattern: compare, raise changing, set, invalidate,
        /// raise changed.
        /// </summary>
        [Category("Appearance"),
        Description("Visibility"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement()]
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

        /// <summary>
        /// Hides base.Style. The comparison is by reference, so changing values inside the current
        /// style object does not go through this setter.
        /// </summary>
        [Category("Appearance"),
        Description("Style"),
        CycadElement()]
        public new IxdaLio.CycadDOM.Style Style
        {
            get
            {
                return base.Style;
            }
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
        /// Hides base.Size. OnSizePositionChanged later replaces any size still measured in pixels
        /// with 2 by 2 inches.
        /// </summary>
        [Category("Appearance"),
        Description("Size"),
        CycadElement()]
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
                    RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        [Category("Appearance"),
        Description("Opacity"),
        CycadElement()]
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

        [Category("Appearance"),
        Description("Pinpoint"),
        CycadElement()]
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
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// Read-only view of the base collection; the inlet, outlet and design point are added to
        /// it in OnAddToDiagram.
        /// </summary>
        [Category("Process Unit"),
        Description("Connection points for the connection of input and output streams to the unit"),
        CycadElement()]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }



        /// <summary>
        /// The setter raises both events on every assignment, even when the value is unchanged, and
        /// accepts any integer, zero and negatives included.
        /// </summary>
        [CycadElement(),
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
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Replaces the collection reference without raising change events. A null value here makes
        /// SerializeObjectInfo write a count of zero.
        /// </summary>
        [Browsable(false)]
        public IxdaLio.CycadDOM.ConnectionPointCollection DesignPoints
        {
            get
            {
                return designPoints;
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
        /// Replaces the single design point without events. A design point assigned after the unit
        /// is on a diagram is not added to ConnectionPoints, because OnAddToDiagram added the
        /// earlier one.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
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
        /// Replaces the list without events. The design point keeps the list it was given in
        /// OnAddToDiagram until the unit is added to a diagram again.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return componentsList;
            }
            set
            {
                componentsList = value;
            }
        }

        /// <summary>
        /// The getter returns the field as it is, null included; the setter raises "Selected"
        /// events only for a different reference.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                if (selectedList != null)
                    return selectedList;

                return null;
            }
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
        /// If a unit is active it will be calculated. If it is not active it won't be calculated.
        /// </summary>
        [Description("Set whether the unit is to be calculated."),
            CycadElement()]
        [Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
            // Changes raise "Active" events; the value is saved and copied to clones through the
            // base copy.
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
        /// Read-only in the property grid; the setter changes the value silently and has no range
        /// check, so -1 stays until it is assigned.
        /// </summary>
        [Category("Process Unit"),
        Description("The ProcessUnitID value, which is set automatically"),
        ReadOnly(true),
        CycadElement()]
        public int ProcessUnitID
        {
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
        CycadElement()]
        public string ProcessType
        {
            get
            {
                // The process type is taken from the second dot-separated part of ToString, so a
                // name like "DorvoTec.BallMillTrommel" gives "BallMillTrommel"; a string without a
                // dot would make type[1] throw.
                string typestring = this.ToString();
                string[] type = { "", "" };
                type = typestring.Split('.');
                // The getter also stores the derived value in processType, so anything set through
                // the setter is replaced the next time the getter runs.
                processType = type[1];

                return processType;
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
        /// The setter invalidates so DrawText redraws the tag. An empty string or a single space
        /// hides the tag.
        /// </summary>
        [Category("Process Unit"),
        Description("The equipment number or tag."),
        CycadElement(),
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

                    Invalidate();
                }
            }
        }

        [Category("Process Unit"),
        Description("A description of the equipment."),
        CycadElement(),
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

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// EquipmentList replaces an empty value with processType and keeps it in this field.
        /// </summary>
        [Category("Process Unit"),
        Description("The type, model or additional name of the equipment."),
        CycadElement(),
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

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Reactors can be 0(bypass), 1(equilibrium), 2(CSTR), 3(Tubular)
        /// A bypass reactor simply culculates the streams entering the tank
        /// without any change to reaction conditions.
        /// </summary>

        [Category("Reactions"),
        Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            // The setter changes the model without raising events. The value is saved as an enum
            // and copied by CloneInternals.
            get
            {
                return reactorModel;
            }
            set
            {
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// OnSizePositionChanged rebuilds this location from the center plus
        /// pTagControlPointOffset, so code that moves the tag must update that offset too, as
        /// MoveElementPointCallback does.
        /// </summary>
        [ReadOnly(true),
            Category("Process Unit"),
            Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                // The value is compared with the stored point, and all four events are raised only
                // when it differs.
                Point2D v = (Point2D)value;

                if (pTagControlPointLocation != v)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();

                    pTagControlPointLocation = v;

                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }


        /// <summary>
        /// Adds the tag control point to the base control points. The point is created once, filled
        /// yellow and reused on later calls; being Independent, its place comes from
        /// GetElementPointLocationCallback.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Independent, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }

        /// <summary>
        /// Callback function that determines if the specified element point is
        /// supported by this callback function.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag point is handled here; every other point is left to the base class.
            if (elementPoint == pTagControlPoint)
                return true;

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Callback function that gets the abstract location of the specified element point. The
        /// location of an element point is in abstract local element coordinates relative to the
        /// center of the element.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // The tag point reports the stored location; other points fall back to the base class.
            if (elementPoint == pTagControlPoint)
                return pTagControlPointLocation;

            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Callback function that determines if the specified element point can be moved
        /// by the specified offset or by an adjusted offset. The offset is in abstract local
        /// element coordinates, i.e. this is not a world coordinate offset.
        /// </summary>
        /// <param name="elementPoint">the control point (always 'AdjustStartingLocation')</param>
        /// <param name="offset">the control point's move offset</param>
        /// <param name="allowAdjustingOffset">
        /// whether the offset is allowed to be adjusted (always false) so end points can be aligned
        /// on ortho angles
        /// </param>
        /// <returns>
        /// true if the specified element point can be moved
        /// by the specified offset or adjusted offset; 
        /// false, otherwise
        /// </returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point is accepted and the offset is never adjusted, whichever element point is
            // asked about.
            return true;
        }

        /// <summary>
        /// Callback function that is informed when the specified element point
        /// was moved by the specified offset or by an adjusted offset. The offset is
        /// specified in abstract local element coordinates, i.e. this is not a
        /// world coordinate offset.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Moves of any other element point are not passed to the base class here, so they
            // change nothing.
            if (elementPoint == pTagControlPoint)
            {
                // The tag point is moved by the drag offset and then its position relative to the
                // bounding-rectangle center is remembered, so later size or position changes can
                // place the tag at the same relative spot.
                Point2D tempPoint = EquipmentTagControlPoint;
                tempPoint.Offset(offset);

                // Example: with the center at (3, 3) inches and the tag dragged to (3, 4.5), the
                // stored offset becomes (0, 1.5).
                pTagControlPointOffset.X = tempPoint.X - base.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = tempPoint.Y - base.BoundingRectangle.Center.Y;

                // Setting the point through the property raises the position and property change
                // events.
                EquipmentTagControlPoint = tempPoint;
            }

        }


        /// <summary>
        /// The base class runs first, so the bounding rectangle used below is already set.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The design point gets the same list object, so later changes to that list are seen
            // through both.
            designpt.ComponentsList = componentsList;

            // Inlet, outlet and design point are added only when the unit has no connection
            // points, so adding it again to a diagram does not duplicate them.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(designpt);
            }

            // The tag is placed from the current bounding-rectangle center.
            Point2D newLocation = base.BoundingRectangle.Center;
            // A tag not yet placed goes below the symbol by three quarters of its height; for a 2
            // inch tall symbol the tag sits 1.5 inches below the center. A placed tag keeps its
            // offset.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = (base.BoundingRectangle.Height / 2) * 1.5;
            newLocation.Offset(pTagControlPointOffset);

            // Assigned directly, so no change events are raised here.
            pTagControlPointLocation = newLocation;
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handler runs before the tag and connection points are repositioned.
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by a fixed 2 by 2 inch size.
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(2.0, MeasurementUnitType.Inch), new MeasurementUnit(2.0, MeasurementUnitType.Inch));

            // The tag location is rebuilt from the bounding-rectangle center plus the stored offset,
            // so the tag follows the unit when it is moved or resized.
            Point2D locWithOffset = new Point2D(base.BoundingRectangle.Center.X, base.BoundingRectangle.Center.Y);
            locWithOffset.X = locWithOffset.X + pTagControlPointOffset.X;
            locWithOffset.Y = locWithOffset.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = locWithOffset;

            // Runs after the tag location is updated, on every size or position change.
            PositionConnectionPoints();
        }

        private void PositionConnectionPoints()
        {
        }

        /// <summary>
        /// The setter changes the mode without events; the value is saved and copied to clones.
        /// </summary>
        [Category("Calculation"),
        Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return designMode;
            }
            set
            {
                if (designMode != value)
                {
                    designMode = value;

                }

            }
        }

        [Category("Energy Balance"),
        CycadElement(),
        Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }
            set
            {
                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("Heat Loss");

                    heatloss = value;

                    RaisePropertyChangedEvent("Heat Loss");
                }
            }
        }

        /// <summary>
        /// The shaft-work object is saved right after the heat loss and written to the XML
        /// energy-balance list.
        /// </summary>
        [Category("Energy Balance"),
        CycadElement(),
        Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get
            {
                return shaftWork;
            }
            set
            {
                if (shaftWork != value)
                {
                    RaisePropertyChangingEvent("Shaft Work");

                    shaftWork = value;

                    RaisePropertyChangedEvent("Shaft Work");
                }
            }
        }

        /// <summary>
        /// Read-only fixed text. The attached UIReactionEventEditor does the editing, and XmlIgnore
        /// keeps it out of XML serialization.
        /// </summary>
        [XmlIgnore,
        Category("Calculation"),
        Description("Reactions Property Editor"),
        Hookable(true),
        InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement()]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }


        /// <summary>
        /// Returns the field whether it is null or not. A new list raises "Reactions" events,
        /// matching the name of the grid entry that edits reactions.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                    return reactionExtList;

                return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("Reactions", true);

                    reactionExtList = value;

                    RaisePropertyChangedEvent("Reactions", true);
                }
            }
        }

        #region BreakageAndSelectionParameters

        /// <summary>
        /// Replacing the list raises "Breakage Functions" events; adding to the returned list
        /// raises none.
        /// </summary>
        [Browsable(false)]
        public ArrayList BreakageFunctions
        {
            get
            {
                if (breakageFunctions != null)
                    return breakageFunctions;

                return null;
            }
            set
            {
                if (breakageFunctions != value)
                {
                    RaisePropertyChangingEvent("Breakage Functions", true);

                    breakageFunctions = value;

                    RaisePropertyChangedEvent("Breakage Functions", true);
                }
            }
        }

        /// <summary>
        /// Replacing the overall function raises events; changes inside the current object raise
        /// none.
        /// </summary>
        [Browsable(false)]
        public BreakageAndSelectionFunction BreakageOverall
        {
            get
            {
                if (breakageOverall != null)
                    return breakageOverall;

                return null;
            }
            set
            {
                if (breakageOverall != value)
                {
                    RaisePropertyChangingEvent("Breakage Overall", true);

                    breakageOverall = value;

                    RaisePropertyChangedEvent("Breakage Overall", true);
                }
            }
        }

        /// <summary>
        /// Replacing the curves raises events; the object is saved last and cloned for copies.
        /// </summary>
        [Browsable(false)]
        public GradationCurves GradationCurves
        {
            get { return gradationCurves; }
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

        #endregion


        /// <summary>
        /// The setter stores any text without events; the attached editor works through this
        /// property.
        /// </summary>
        [XmlIgnore,
        Category("Calculation"),
        Description("Edit parameters."),
        Hookable(true),
        InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement()]
        [Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor))]
        public string Parameters
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
            }
        }

        /// <summary>
        /// The milling model chooses which breakage block XmlProcessUnit writes.
        /// </summary>
        [Category("Calculation"),
        Description("Choose the model type for the calculation of the thickener."),
        CycadElement()]
        public eMillingModel Model
        {
            get
            {
                return millingModel;
            }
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

        #region IMill
        /// <summary>
        /// Read-only view of the milling model for code that sees the unit as an IMill.
        /// </summary>
        eMillingModel IMill.MillingModel { get { return millingModel; } }
        /// <summary>
        /// The getter packs the per-component list and overall function into one
        /// BreakageAndSelectionList. The setter copies the functions into a new ArrayList, takes
        /// the overall function by reference and raises no events; a null value throws when
        /// value.BreakageFunctions is read.
        /// </summary>
        BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
        #endregion

        /// <summary>
        /// Mill load as a mass with its unit; written to XML as "Mill Load".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the load of the mill in tonnage of solids excluding media such as balls."),
        CycadElement()]
        public MassAndUnit MillLoad
        {
            get
            {
                return millload;
            }
            set
            {
                if (millload != value)
                {
                    RaisePropertyChangingEvent("Mill Load");
                    millload = value;
                    RaisePropertyChangedEvent("Mill Load");
                }
            }
        }

        /// <summary>
        /// The ball diameter keeps its own unit, and XML output writes that unit next to the value
        /// as "Makeup Ball Size".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the average ball diameter in mm."),
        CycadElement()]
        public LengthAndUnit BallDiameter
        {
            get
            {
                return balldiameter;
            }
            set
            {
                if (balldiameter != value)
                {
                    RaisePropertyChangingEvent("Ball Diameter");
                    balldiameter = value;
                    RaisePropertyChangedEvent("Ball Diameter");
                }
            }
        }

        /// <summary>
        /// Mill length with its unit; written to XML as "Length".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the effective mill length in meters."),
        CycadElement()]
        public LengthAndUnit MillLength
        {
            get
            {
                return milllength;
            }
            set
            {
                if (milllength != value)
                {
                    RaisePropertyChangingEvent("Mill Length");
                    milllength = value;
                    RaisePropertyChangedEvent("Mill Length");
                }
            }
        }

        /// <summary>
        /// Mill diameter with its unit; written to XML as "Diameter".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the effective mill diameter (inside the lifters) in meters."),
        CycadElement()]
        public LengthAndUnit MillDiameter
        {
            get
            {
                return milldiameter;
            }
            set
            {
                if (milldiameter != value)
                {
                    RaisePropertyChangingEvent("Mill Diameter");
                    milldiameter = value;
                    RaisePropertyChangedEvent("Mill Diameter");
                }
            }
        }


        /// <summary>
        /// Lift angle with its unit; written to XML as "Lift Angle".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the mill lift angle in degrees."),
        CycadElement()]
        public DegreeAndUnit LiftAngle
        {
            get
            {
                return liftangle;
            }
            set
            {
                if (liftangle != value)
                {
                    RaisePropertyChangingEvent("Lift Angle");
                    liftangle = value;
                    RaisePropertyChangedEvent("Lift Angle");
                }
            }
        }


        /// <summary>
        /// Charge filling as a value with a percentage unit; written to XML as "Charge Filling".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the charge filling as a percentage."),
        CycadElement()]
        public ValueAndPercentage ChargeFilling
        {
            get
            {
                return chargefilling;
            }
            set
            {
                if (chargefilling != value)
                {
                    RaisePropertyChangingEvent("Charge Filling");
                    chargefilling = value;
                    RaisePropertyChangedEvent("Charge Filling");
                }
            }
        }

        [Category("Mill Parameters"),
        Description("Set the balls filling as a percentage."),
        CycadElement()]
        public ValueAndPercentage BallsFillings
        {
            get
            {
                return ballsfilling;
            }
            set
            {
                if (ballsfilling != value)
                {
                    RaisePropertyChangingEvent("Balls Fillings");
                    ballsfilling = value;
                    RaisePropertyChangedEvent("Balls Fillings");
                }
            }
        }

        [Category("Mill Parameters"),
        Description("Set the interstitial slurry filling as a percentage."),
        CycadElement()]
        public ValueAndPercentage InterstitialFilling
        {
            get
            {
                return interstitialfilling;
            }
            set
            {
                if (interstitialfilling != value)
                {
                    RaisePropertyChangingEvent("Interstitial Filling");
                    interstitialfilling = value;
                    RaisePropertyChangedEvent("Interstitial Filling");
                }
            }
        }

        /// <summary>
        /// Critical speed as a percentage; written to XML as "Critical Speed".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the percentage of critical speed for the mill."),
        CycadElement()]
        public ValueAndPercentage CriticalSpeed
        {
            get
            {
                return criticalspeed;
            }
            set
            {
                if (criticalspeed != value)
                {
                    RaisePropertyChangingEvent("Critical Speed");
                    criticalspeed = value;
                    RaisePropertyChangedEvent("Crititcal Speed");
                }
            }
        }

        /// <summary>
        /// Power losses as a percentage; written to XML as "Power Losses".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the power losses of the mill as a percentage of the gross mill power."),
        CycadElement()]
        public ValueAndPercentage Powerlosses
        {
            get
            {
                return powerlosses;
            }
            set
            {
                if (powerlosses != value)
                {
                    RaisePropertyChangingEvent("Power Losses");
                    powerlosses = value;
                    RaisePropertyChangedEvent("Power Losses");
                }
            }
        }

        /// <summary>
        /// Ball density with its unit; written to XML as "Ball Density".
        /// </summary>
        [Category("Mill Parameters"),
        Description("Set the ball density."),
        CycadElement()]
        public DensityAndUnit BallDensity
        {
            get
            {
                return balldensity;
            }
            set
            {
                if (balldensity != value)
                {
                    RaisePropertyChangingEvent("Ball Density");
                    balldensity = value;
                    RaisePropertyChangedEvent("Ball Density");
                }
            }
        }

        /// <summary>
        /// The volume is cloned for copies and written to XML with its unit.
        /// </summary>
        [Category("Calculation"),
        Description("BallMillTrommel Volume"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        CycadElement()]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }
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
        /// The material is saved as an enum value, cloned, and shown as its enum name in the
        /// equipment list.
        /// </summary>
        [Category("Vessel"),
        Description("BallMillTrommel vessel materials of construction"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        CycadElement()]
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
                    RaisePropertyChangingEvent("Material", true);

                    materialsOfConstruction = value;

                    RaisePropertyChangedEvent("Material", true);
                }
            }
        }

        /// <summary>
        /// Temperature value and unit feed the XML parameter list and the temperature cell of the
        /// equipment row.
        /// </summary>
        [Category("Operating Conditions"),
        Description("BallMillTrommel Temperature"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        CycadElement()]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return temperature;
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
        /// Pressure value and unit feed the XML parameter list and the pressure cell of the
        /// equipment row.
        /// </summary>
        [Category("Operating Conditions"),
        Description("BallMillTrommel Pressure"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        CycadElement()]
        public PressureAndUnit Pressure
        {
            get
            {
                return pressure;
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
        /// The energy-balance choice is written to XML twice: in ParameterList and again in
        /// EnergyBalanceList.
        /// </summary>
        [Category("Energy Balance"),
        CycadElement()]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return energyBalance;
            }
            set
            {
                if (energyBalance != value)
                {
                    RaisePropertyChangingEvent("Energy Balance");
                    energyBalance = value;
                    RaisePropertyChangedEvent("Energy Balance");
                }
            }
        }

        /// <summary>
        /// The rate is written to XML through EvaporationRateAndUnit.XmlWriteEvaporation.
        /// </summary>
        [Category("Calculation"),
            Description("Set the rate of evaporation of solution from the mill."),
            CycadElement()]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return evaporationRate;
            }
            set
            {
                if (evaporationRate != value)
                {
                    RaisePropertyChangingEvent("Evaporation Rate");
                    evaporationRate = value;
                    RaisePropertyChangedEvent("Evaporation Rate");
                }
            }
        }

        /// <summary>
        /// Heat transfer duty with its unit; shown in the last cell of the equipment row.
        /// </summary>
        [Category("Energy Balance"),
        CycadElement()]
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
                    RaisePropertyChangingEvent("Heat Transfer Duty");
                    heatTransferDuty = value;
                    RaisePropertyChangedEvent("Heat Transfer Duty");
                }
            }
        }

        /// <summary>
        /// Set and read without events; it is not saved or cloned.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get
            {
                return reactionSingle;
            }
            set
            {
                reactionSingle = value;
            }
        }


        /// <summary>
        /// DrawShape method.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // In block mode the unit is drawn as a filled, outlined rectangle with the Text
            // property inside; otherwise the mill outline is built from fractions of the bounding
            // rectangle.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawString(engine, Text, BoundingRectangle);
            }
            else
            {
                // p is the top-left corner and w and h are measurement units, so the arithmetic
                // below keeps the bounding rectangle's units.
                Point2D p = new Point2D(base.BoundingRectangle.Left, base.BoundingRectangle.Top);
                MeasurementUnit w = base.BoundingRectangle.Width;
                MeasurementUnit h = base.BoundingRectangle.Height;

                Point2D mp1 = new Point2D();
                Point2D mp2 = new Point2D();
                Point2D mp3 = new Point2D();
                Point2D mp4 = new Point2D();
                Point2D mp5 = new Point2D();
                Point2D mp6 = new Point2D();
                Point2D mp7 = new Point2D();
                Point2D mp8 = new Point2D();
                Point2D mp9 = new Point2D();
                Point2D mp10 = new Point2D();
                Point2D mp11 = new Point2D();
                Point2D mp12 = new Point2D();
                Point2D mp13 = new Point2D();
                Point2D mp14 = new Point2D();
                Point2D mp15 = new Point2D();
                Point2D mp16 = new Point2D();
                Point2D mp17 = new Point2D();
                Point2D mp18 = new Point2D();
                Point2D mp19 = new Point2D();
                Point2D mp20 = new Point2D();
                Point2D mp21 = new Point2D();
                Point2D mp22 = new Point2D();
                Point2D mp23 = new Point2D();
                Point2D mp24 = new Point2D();
                Point2D mp25 = new Point2D();
                Point2D mp26 = new Point2D();
                Point2D mp27 = new Point2D();
                Point2D mp28 = new Point2D();
                Point2D mp29 = new Point2D();
                Point2D mp30 = new Point2D();
                Point2D mp31 = new Point2D();
                Point2D mp32 = new Point2D();
                Point2D bx11 = new Point2D();
                Point2D bx12 = new Point2D();
                Point2D bx21 = new Point2D();
                Point2D bx22 = new Point2D();
                Point2D bx31 = new Point2D();
                Point2D bx32 = new Point2D();

                // All outline points are fractions of the bounding width and height measured from
                // the top-left corner; for a 2 inch wide symbol, w * 3 / 20 places a point 0.3
                // inches from the left edge.
                mp1.X = p.X;
                mp1.Y = p.Y + h * 3 / 10;
                mp2.X = p.X + w * 1 / 20;
                mp2.Y = p.Y + h * 3 / 10;
                mp3.X = p.X + w * 3 / 20;
                mp3.Y = p.Y + h * 3 / 20;
                mp4.X = p.X + w * 3 / 20;
                mp4.Y = p.Y + h * 1 / 10;
                mp5.X = p.X + w * 2 / 10;
                mp5.Y = p.Y + h * 1 / 10;
                mp6.X = p.X + w * 2 / 10;
                mp6.Y = p.Y + h * 3 / 20;
                mp7.X = p.X + w * 5 / 20;
                mp7.Y = p.Y + h * 3 / 20;
                mp8.X = p.X + w * 5 / 20;
                mp8.Y = p.Y;
                mp9.X = p.X + w * 7 / 20;
                mp9.Y = p.Y;
                mp10.X = p.X + w * 7 / 20;
                mp10.Y = p.Y + h * 3 / 20;
                mp11.X = p.X + w * 13 / 20;
                mp11.Y = p.Y + h * 3 / 20;
                mp12.X = p.X + w * 13 / 20;
                mp12.Y = p.Y + h * 1 / 10;
                mp13.X = p.X + w * 7 / 10;
                mp13.Y = p.Y + h * 1 / 10;
                mp14.X = p.X + w * 7 / 10;
                mp14.Y = p.Y + h * 3 / 20;
                mp15.X = p.X + w * 8 / 10;
                // The points from mp15 to mp18 bound the section from 8/10 of the width to the
                // right edge, between 7/20 and 13/20 of the height, the same area later filled as
                // rect.
                mp15.Y = p.Y + h * 7 / 20;
                mp16.X = p.X + w;
                mp16.Y = p.Y + h * 7 / 20;
                mp17.X = p.X + w;
                mp17.Y = p.Y + h * 13 / 20;
                mp18.X = p.X + w * 8 / 10;
                mp18.Y = p.Y + h * 13 / 20;
                mp19.X = p.X + w * 7 / 10;
                mp19.Y = p.Y + h * 17 / 20;
                mp20.X = p.X + w * 7 / 10;
                mp20.Y = p.Y + h * 9 / 10;
                mp21.X = p.X + w * 13 / 20;
                mp21.Y = p.Y + h * 9 / 10;
                mp22.X = p.X + w * 13 / 20;
                mp22.Y = p.Y + h * 17 / 20;
                mp23.X = p.X + w * 7 / 20;
                mp23.Y = p.Y + h * 17 / 20;
                mp24.X = p.X + w * 7 / 20;
                mp24.Y = p.Y + h;
                mp25.X = p.X + w * 5 / 20;
                mp25.Y = p.Y + h;
                mp26.X = p.X + w * 5 / 20;
                mp26.Y = p.Y + h * 17 / 20;
                mp27.X = p.X + w * 2 / 10;
                mp27.Y = p.Y + h * 17 / 20;
                mp28.X = p.X + w * 2 / 10;
                mp28.Y = p.Y + h * 9 / 10;
                mp29.X = p.X + w * 3 / 20;
                mp29.Y = p.Y + h * 9 / 10;
                mp30.X = p.X + w * 3 / 20;
                mp30.Y = p.Y + h * 17 / 20;
                mp31.X = p.X + w * 1 / 20;
                mp31.Y = p.Y + h * 7 / 10;
                mp32.X = p.X;
                mp32.Y = p.Y + h * 7 / 10;
                // Two vertical lines from 1/10 to 9/10 of the height; for a 2 inch wide symbol
                // they stand 1.35 and 0.35 inches from the left edge.
                bx11.X = p.X + w * 27 / 40;
                bx11.Y = p.Y + h * 1 / 10;
                bx12.X = p.X + w * 27 / 40;
                bx12.Y = p.Y + h * 9 / 10;
                bx21.X = p.X + w * 7 / 40;
                bx21.Y = p.Y + h * 1 / 10;
                bx22.X = p.X + w * 7 / 40;
                bx22.Y = p.Y + h * 9 / 10;

                Line line1 = new Line(mp1, mp2);
                Line line2 = new Line(mp2, mp3);
                Line line3 = new Line(mp3, mp4);
                Line line4 = new Line(mp4, mp5);
                Line line5 = new Line(mp5, mp6);
                Line line6 = new Line(mp6, mp7);
                Line line7 = new Line(mp7, mp8);
                Line line8 = new Line(mp8, mp9);
                Line line9 = new Line(mp9, mp10);
                Line line10 = new Line(mp10, mp11);
                Line line11 = new Line(mp11, mp12);
                Line line12 = new Line(mp12, mp13);
                Line line13 = new Line(mp13, mp14);
                Line line14 = new Line(mp14, mp15);
                Line line15 = new Line(mp15, mp16);
                Line line16 = new Line(mp16, mp17);
                Line line17 = new Line(mp17, mp18);
                Line line18 = new Line(mp18, mp19);
                Line line19 = new Line(mp19, mp20);
                Line line20 = new Line(mp20, mp21);
                Line line21 = new Line(mp21, mp22);
                Line line22 = new Line(mp22, mp23);
                Line line23 = new Line(mp23, mp24);
                Line line24 = new Line(mp24, mp25);
                Line line25 = new Line(mp25, mp26);
                Line line26 = new Line(mp26, mp27);
                Line line27 = new Line(mp27, mp28);
                Line line28 = new Line(mp28, mp29);
                Line line29 = new Line(mp29, mp30);
                Line line30 = new Line(mp30, mp31);
                Line line31 = new Line(mp31, mp32);
                Line line32 = new Line(mp32, mp1);

                // These extra lines are drawn separately over the filled outline and are not part
                // of the closed figure.
                Line poly33 = new Line(mp20, mp13);
                Line poly34 = new Line(mp25, mp8);
                Line poly35 = new Line(mp28, mp5);
                Line poly36 = new Line(mp29, mp4);
                Line poly37 = new Line(mp31, mp2);
                Line poly38 = new Line(bx11, bx12);
                Line poly39 = new Line(bx21, bx22);


                // The 32 lines form one closed outline in point order mp1 to mp32 and back to mp1,
                // so it can be filled; changing the order would change the filled shape.
                Polyspline all = new Polyspline();


                all.AddToTail(line1);
                all.AddToTail(line2);
                all.AddToTail(line3);
                all.AddToTail(line4);
                all.AddToTail(line5);
                all.AddToTail(line6);
                all.AddToTail(line7);
                all.AddToTail(line8);
                all.AddToTail(line9);
                all.AddToTail(line10);
                all.AddToTail(line11);
                all.AddToTail(line12);
                all.AddToTail(line13);
                all.AddToTail(line14);
                all.AddToTail(line15);
                all.AddToTail(line16);
                all.AddToTail(line17);
                all.AddToTail(line18);
                all.AddToTail(line19);
                all.AddToTail(line20);
                all.AddToTail(line21);
                all.AddToTail(line22);
                all.AddToTail(line23);
                all.AddToTail(line24);
                all.AddToTail(line25);
                all.AddToTail(line26);
                all.AddToTail(line27);
                all.AddToTail(line28);
                all.AddToTail(line29);
                all.AddToTail(line30);
                all.AddToTail(line31);
                all.AddToTail(line32);

                all.CloseFigure();

                // The screen rectangle covers the right fifth of the width and the middle three
                // tenths of the height.
                Rectangle2D rect = new Rectangle2D(base.BoundingRectangle.Left + base.BoundingRectangle.Width * 8 / 10,
                    base.BoundingRectangle.Top + base.BoundingRectangle.Height * 7 / 20,
                    base.BoundingRectangle.Width * 2 / 10,
                    base.BoundingRectangle.Height * 3 / 10);

                // rectHopper runs from 7/20 to 13/20 of the width and from 3/20 to 17/20 of the
                // height, the corners at mp10, mp11, mp22 and mp23.
                Rectangle2D rectHopper = new Rectangle2D(base.BoundingRectangle.Left + base.BoundingRectangle.Width * 7 / 20,
                    base.BoundingRectangle.Top + base.BoundingRectangle.Height * 3 / 20,
                    base.BoundingRectangle.Width * 3 / 10,
                    base.BoundingRectangle.Height * 7 / 10);


                // Drawing order matters: the outline is filled and stroked first, then the extra
                // lines and rectHopper, and rect is filled last so it covers the outline under it.
                Rendering.FillGeometryPrimitive(engine, all);
                Rendering.DrawGeometryPrimitive(engine, all);
                Rendering.DrawGeometryPrimitive(engine, poly35);
                Rendering.DrawGeometryPrimitive(engine, poly33);
                Rendering.DrawGeometryPrimitive(engine, poly34);
                Rendering.DrawGeometryPrimitive(engine, poly36);
                Rendering.DrawGeometryPrimitive(engine, poly37);
                Rendering.DrawGeometryPrimitive(engine, poly38);
                Rendering.DrawGeometryPrimitive(engine, poly39);
                Rendering.DrawRectangle(engine, rectHopper);
                Rendering.FillGeometryPrimitive(engine, rect);
                Rendering.DrawRectangle(engine, rect);

                // Grating

                MeasurementUnit gratewidth = (p.X + w) - (p.X + w * 8 / 10);
                MeasurementUnit gap = gratewidth / 10;

                // The thinner grating line weight is set on its own style object, disposed at the
                // end of the block.
                using (IxdaLio.CycadDOM.Style innerstyle = new IxdaLio.CycadDOM.Style())
                {
                    // A thinner line weight, 0.5 relative against the 0.75 set in the constructor.
                    MeasurementUnit gratestyle = new MeasurementUnit(0.50, MeasurementUnitType.Relative);
                    innerstyle.OutlineProperties.Weight = new LineWeight(gratestyle);
                    engine.Graphics.SetStyle(innerstyle);

                    // A double counter so gap * i scales the measurement. Ten vertical lines run
                    // from 3.5/10 to 6.5/10 of the height, starting at 8/10 of the width; the last
                    // one is 9 gaps to the right, one gap short of the right edge. mp17 and mp18
                    // are reused as scratch points because the outline is already drawn.
                    double i = 0;

                    // Up and down grating

                    for (i = 0; i < 10; i++)
                    {
                        // Up grating
                        mp17.X = p.X + w * 8 / 10 + gap * i;
                        mp17.Y = p.Y + h * 3.5 / 10;

                        // Down grating

                        mp18.X = p.X + w * 8 / 10 + gap * i;
                        mp18.Y = p.Y + h * 6.5 / 10;

                        Line gratingpt = new Line(mp17, mp18);
                        Rendering.DrawGeometryPrimitive(engine, gratingpt);
                    }


                    // Left and right grating

                    MeasurementUnit hh = p.X + h * 0.65;
                    MeasurementUnit gyy1 = p.X + h * 3.5 / 10;
                    // The p.X terms cancel, so the step is three tenths of the height over ten;
                    // for a 2 inch tall symbol each horizontal grating line is 0.06 inches below
                    // the previous one.
                    MeasurementUnit gyy2 = (hh - gyy1) / 10;
                    i = 0;

                    // Ten horizontal lines run across the grating from 8/10 of the width to the
                    // right edge; for a 2 inch tall symbol they start 0.7 inches below the top and
                    // the last one sits 1.24 inches below it.
                    for (i = 0; i < 10; i++)
                    {

                        // Right grating 1

                        bx31.X = p.X + w * 8 / 10;
                        bx31.Y = p.Y + h * 3.5 / 10 + gyy2 * i;

                        // Right grating 2

                        bx32.X = p.X + w;
                        bx32.Y = p.Y + h * 3.5 / 10 + gyy2 * i;

                        Line gratingpt = new Line(bx31, bx32);
                        Rendering.DrawGeometryPrimitive(engine, gratingpt);
                    }
                }
            }
        }

        /// <summary>
        /// DrawText method.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // The base text is drawn first, and the tag is drawn over it.
            base.DrawText(engine);

            // The tag is drawn only when it is neither empty nor a single space.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }

        }

        /// <summary>
        /// Draws the equipment tag as a paragraph centered on the tag control point, using the
        /// unit's font with top and near alignment and a thin outline around the text box.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (IxdaLio.CycadDOM.Style componentstyle = new IxdaLio.CycadDOM.Style())
            {
                componentstyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                componentstyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                componentstyle.OutlineProperties.Weight = LineWeight.Thin;

                // A new font is built from the unit's text style and disposed after drawing, so
                // the tag uses the same font name, size and style as the unit text.
                using (Font f = new Font(Style.TextProperties.Font.Name,
                    Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    componentstyle.TextProperties.Font = f;
                    // The style is applied before measuring, so MeasureString uses the tag font.
                    engine.Graphics.SetStyle(componentstyle);

                    IRenderGraphics g = engine.Graphics;

                    // Object to be rotate for the heading text

                    ParagraphText para = new ParagraphText("", Rectangle2D.Empty);
                    para.Text = equipmentTag;
                    // The measured size sets the box; a longer tag widens the box equally on both
                    // sides of the control point.
                    Size2D s = Rendering.MeasureString(engine, equipmentTag);
                    // The tag box is centered on the tag control point using the measured text
                    // size.
                    para.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - (s.Width / 2),
                        (EquipmentTagControlPoint.Y - s.Height / 2),
                        s.Width, s.Height);


                    // The rotation is zero degrees, so the transform only keeps the tag in place
                    // around its page-space center.
                    Angle rotation = new Angle(0, AngleUnitType.Degrees);
                    // The graphics state is saved before the transform and line weight change and
                    // restored afterwards, so later drawing is not affected.
                    IRenderGraphicsState state = g.SaveState();
                    Geometry2D.TransformOperationQueue taskQueue = new Geometry2D.TransformOperationQueue();
                    Point2D center = new Point2D();

                    if (para != null)
                        center = CoordinateConverter.WorldToPage(this, para.BoundingRectangle.Center);

                    if (para == null)
                        return;

                    taskQueue.Enqueue(new Geometry2D.TransformRotate(rotation, center));
                    // The matrix is built in the graphics unit type, so the rotation center must
                    // already be in page coordinates, as converted above.
                    g.Transform = taskQueue.GetCompositeMatrix(g.UnitType);
                    g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.50, MeasurementUnitType.Relative));
                    // The paragraph and its box are converted from world to page coordinates
                    // before the fill draws the text and the outline frames it.
                    CoordinateConverter.WorldToPage(this, para).RenderFill(g);
                    CoordinateConverter.WorldToPage(this, para.BoundingRectangle).RenderOutline(g);
                    g.RestoreState(state);
                }
            }
        }


        /// <summary>
        /// Provides information for XML database output of the parameters a given process unit
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Writes the unit parameters, equipment details, energy balance, breakage settings and
            // reactions under one ParameterList node appended to the given node.
            XmlElement processParameter = node.OwnerDocument.CreateElement("ParameterList");

            // A single CycadXml helper appends every node in this method.
            CycadXml ParameterXml = new CycadXml();

            ParameterXml.AppendXmlNode(processParameter, "EquipmentTag", equipmentTag);
            ParameterXml.AppendXmlNode(processParameter, "Type", processType);
            ParameterXml.AppendXmlParameterNode(processParameter, "Volume", Volume.Volume, Volume.Unit);
            ParameterXml.AppendXmlParameterNode(processParameter, "Temperature", Temperature.Temperature, Temperature.Unit);
            ParameterXml.AppendXmlParameterNode(processParameter, "Pressure", Pressure.Pressure, Pressure.Unit);
            ParameterXml.AppendXmlParameterNode(processParameter, "Energy Balance", energyBalance.ToString(), "");
            ParameterXml.AppendXmlParameterNode(processParameter, "Milling Model", millingModel.ToString(), "");
            // The evaporation rate is written by a helper on a new, separate instance, which is
            // passed the stored rate.
            new EvaporationRateAndUnit().XmlWriteEvaporation(this.evaporationRate, processParameter);

            // Equipment Details List

            XmlElement processEquipment = node.OwnerDocument.CreateElement("EquipmentParameterList");

            // Each equipment parameter is written as a value with its own unit.
            ParameterXml.AppendXmlParameterNode(processEquipment, "Mill Load", millload.Mass, millload.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Diameter", milldiameter.Length, milldiameter.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Length", milllength.Length, milllength.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Critical Speed", criticalspeed.Percentage, criticalspeed.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Lift Angle", liftangle.Degree, liftangle.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Makeup Ball Size", balldiameter.Length, balldiameter.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Ball Density", balldensity.Density, balldensity.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Charge Filling", chargefilling.Percentage, chargefilling.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Balls Filling", ballsfilling.Percentage, ballsfilling.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Interstitial Filling", interstitialfilling.Percentage, interstitialfilling.Unit);
            ParameterXml.AppendXmlParameterNode(processEquipment, "Power Losses", powerlosses.Percentage, powerlosses.Unit);

            // The equipment list is nested inside ParameterList rather than attached to node.
            processParameter.AppendChild(processEquipment);

            // Energy Balance List

            XmlElement EnergyBalanceList = processParameter.OwnerDocument.CreateElement("EnergyBalanceList");

            CycadXml EnergyBalanceXml = new CycadXml();

            ParameterXml.AppendXmlParameterNode(EnergyBalanceList, "Energy Balance", energyBalance.ToString(), "");
            ParameterXml.AppendXmlParameterNode(EnergyBalanceList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // Heat loss and shaft work are written by helpers on new instances, which are passed
            // the stored objects.
            new EnergyLoss().XmlHeatLoss(heatloss, EnergyBalanceList);
            new Shaftwork().XmlShaftwork(shaftWork, EnergyBalanceList);

            processParameter.AppendChild(EnergyBalanceList);

            int i = 0;

            // Breakage functions

            XmlElement BreakageParameter = processParameter.OwnerDocument.CreateElement("BreakageParameterList");

            // Breakage output depends on the milling model: per-component functions, one overall
            // function, or the PSD2 parameters; any other model writes no BreakageParameterList.
            if (millingModel == eMillingModel.BrokenDistributionOnly)
            {
                for (i = 0; i < breakageFunctions.Count; i++)
                {
                    // Each per-component function gets its own node named after its component,
                    // holding the same seven parameters that the overall function writes below.
                    XmlNode comp = ParameterXml.AppendXmlNodeName(BreakageParameter, "Component", ((BreakageAndSelectionFunction)breakageFunctions[i]).Component);
                    ParameterXml.AppendXmlParameterNode(comp, "Function", ((BreakageAndSelectionFunction)breakageFunctions[i]).FunctionName.ToString(), "");
                    ParameterXml.AppendXmlParameterNode(comp, "S1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterS.ToString(), "");
                    ParameterXml.AppendXmlParameterNode(comp, "alpha", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterAlpha.ToString(), "");
                    ParameterXml.AppendXmlParameterNode(comp, "K", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterK.ToString(), "");
                    ParameterXml.AppendXmlParameterNode(comp, "n1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN1.ToString(), "");
                    ParameterXml.AppendXmlParameterNode(comp, "n2", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN2.ToString(), "");
                    ParameterXml.AppendXmlParameterNode(comp, "Minimum Size", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterMinimumSize.ToString(), "");
                }

                processParameter.AppendChild(BreakageParameter);
            }
            else if (millingModel == eMillingModel.UnbrokenDistributionOnly)
            {
                // A single node named "Overall" holds the seven parameters of breakageOverall.
                XmlNode comp = ParameterXml.AppendXmlNodeName(BreakageParameter, "Component", "Overall");
                ParameterXml.AppendXmlParameterNode(comp, "Function", breakageOverall.FunctionName.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "S1", breakageOverall.ParameterS.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "alpha", breakageOverall.ParameterAlpha.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "K", breakageOverall.ParameterK.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "n1", breakageOverall.ParameterN1.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "n2", breakageOverall.ParameterN2.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString(), "");

                processParameter.AppendChild(BreakageParameter);
            }
            else if (millingModel == eMillingModel.PSD2)
            {
                // PSD2 writes ten different parameters, all taken from breakageOverall.
                XmlNode comp = ParameterXml.AppendXmlNodeName(BreakageParameter, "Component", "Overall");
                ParameterXml.AppendXmlParameterNode(comp, "alpha01", breakageOverall.ParameterAlpha01.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "alpha02", breakageOverall.ParameterAlpha02.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "alpha11", breakageOverall.ParameterAlpha11.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "alpha12", breakageOverall.ParameterAlpha12.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "alpha2", breakageOverall.ParameterAlpha2.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "dcrit", breakageOverall.ParameterDcrit.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "beta00", breakageOverall.ParameterBeta00.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "beta01", breakageOverall.ParameterBeta01.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "beta1", breakageOverall.ParameterBeta1.ToString(), "");
                ParameterXml.AppendXmlParameterNode(comp, "beta2", breakageOverall.ParameterBeta2.ToString(), "");

                processParameter.AppendChild(BreakageParameter);
            }

            // Reactions are added last, and the whole ParameterList is attached to node only at
            // the end, so an exception partway through leaves node unchanged.
            reactionExtList.XmlWriteReactions(processParameter);

            node.AppendChild(processParameter);
        }

        /// <summary>
        /// Fills one equipment-list row starting at the given column and returns the same row
        /// index; each c++ moves to the next column, and some columns are skipped and left blank.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // c moves one cell at a time. With col = 0 the cells written are 1 type, 3
            // temperature, 4 pressure, 5 feed volume, 6 design volume, 7 material, 8 mass in, 9
            // mass out, 10 accumulation and 11 heat duty; cells 0 and 2 keep whatever they held.
            int c = col;
            int r = row;

            // Column 1 - Utility detail is not used        

            c++;

            // Column 2 - Type or size of the equipment

            if (equipmentType == "")
            { equipmentType = processType; }

            // The substitution above stores processType in the field, so the unit keeps that
            // equipment type afterwards.
            shv.Cells[r, c].Text = equipmentType;

            // Column 3 Quantity of equipment is not used.
            c++;

            //Column 4 Operating mode of equipment is not used
            c++;

            // Column 5 Operating temperature
            shv.Cells[r, c].Text = Temperature.Temperature + ", " + Temperature.Unit;

            // Column 6 Operating pressure
            c++;
            // The pressure cell holds the value, a comma and the unit as plain text.
            shv.Cells[r, c].Text = Pressure.Pressure + ", " + Pressure.Unit;

            //  Column 7 Actual operating volume - feed
            c++;
            shv.Cells[r, c].Text = this.VolumeToUnit();

            // Column 8 circulating slurry from tailing
            c++;
            shv.Cells[r, c].Text = this.VolumeDesignToUnit();

            // Column 9 materials of construction
            c++;
            shv.Cells[r, c].Text = materialsOfConstruction.ToString();

            // Column 10, 11 & 12 Mass flows to, from and accumulation
            double u = 0;
            double v = 0;
            NumberCellType nfp = new NumberCellType();
            // All three mass cells use four decimal places.
            nfp.DecimalPlaces = 4;

            c++;
            u = MassToUnit();
            shv.Cells[r, c].Value = MassToUnit(); shv.Cells[r, c].CellType = nfp;

            c++;
            v = MassFromUnit();
            shv.Cells[r, c].Value = v; shv.Cells[r, c].CellType = nfp;

            c++;
            // The accumulation column is mass out minus mass in, shown with four decimal places
            // like the two flow columns.
            shv.Cells[r, c].Value = v - u; shv.Cells[r, c].CellType = nfp;

            // Column 13
            c++;
            // The heat duty cell is plain text: the value, a space and the unit.
            shv.Cells[r, c].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            // The row is returned unchanged, so moving to the next row is left to the caller.
            return r;
        }

        /// <summary>
        /// Each call creates a new helper and asks it for the mass flow into this unit.
        /// </summary>
        private double MassToUnit()
        {
            return new MassAndEnergyFlowsProcessUnit().MassToUnit(this);
        }

        /// <summary>
        /// Each call creates a new helper and asks it for the mass flow out of this unit.
        /// </summary>
        private double MassFromUnit()
        {
            return new MassAndEnergyFlowsProcessUnit().MassFromUnit(this);
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit mp = new MassAndEnergyFlowsProcessUnit();
            int dp = 2;
            // The format string becomes "{0:f2}", so a volume of 12.345 is shown as "12.35"
            // followed by a comma and the stream volume units.
            string dps = "{0:f" + dp.ToString() + "}";

            double volume = mp.VolumeToUnit(this);
            string volumeunits = mp.ProcessStreamVolumeUnits();

            return string.Format(dps, volume) + ", " + volumeunits;
        }

        /// <summary>
        /// Same format as VolumeToUnit, but uses the design volume from the helper.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit mp = new MassAndEnergyFlowsProcessUnit();
            int dp = 2;
            string dps = "{0:f" + dp.ToString() + "}";

            double volume = mp.VolumeDesignToUnit(this);
            string volumeunits = mp.ProcessStreamVolumeUnits();

            return string.Format(dps, volume) + ", " + volumeunits;
        }
        /// <summary>
        /// Adds no design-criteria rows and returns the next row index.
        /// </summary>
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            // The sheet is not touched; for Row 5 the result is 6.
            return Row + 1;
        }

        /// <summary>
        /// Returning false stops the Text property from being edited on the diagram.
        /// </summary>
        public override bool CanEditText()
        {
            // do not allow Text.
            return false;
        }

    }
}
