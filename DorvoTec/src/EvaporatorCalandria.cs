/*
 * Defines a diagram element that draws an evaporator calandria symbol and holds its process
 * settings: volume, operating conditions, evaporation rate, steam economy, boiling point rise,
 * heat transfer, heat loss and reactions. The constructor builds the heat-transfer and
 * design-point collections. OnAddToDiagram adds six connection points on the first add, places the
 * equipment tag and offsets the two heat-transfer points. OnSizePositionChanged then keeps the tag
 * at a stored offset from the element's centre, and dragging the yellow tag control point changes
 * that offset. SerializeObjectInfo and DeserializeObjectInfo must walk the fields in the same
 * order, and the newest fields are read only from archives recent enough to hold them. DrawShape,
 * DrawText, XmlProcessUnit, EquipmentList and ProcessDesignCriteria draw the symbol or export its
 * settings, taking flows from MassAndEnergyFlowsProcessUnit.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Security;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
    /// <summary>
    /// The attributes let the diagram framework and the property grid find and describe the
    /// element. The class meets the process-unit, reactor, design-point, results, volume and
    /// evaporation-rate interfaces through the properties declared below.
    /// </summary>
    [Serializable]
    [CustomElementType("EvaporatorCalandria", "Jordan", "Old Library")]
    [Description("EvaporatorCalandria")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]

    public class EvaporatorCalandria : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IVolume, IEvaporationRate
    {
        #region Constructors

        /// <summary>
        /// Sets up a new element from scratch: a half-millimetre outline, both point collections
        /// filled with the field-initialised points, and a zero boiling point rise. The
        /// deserialising constructor does none of this.
        /// </summary>
        public EvaporatorCalandria()
            : base()
        {
            MeasurementUnit lwU = new MeasurementUnit(0.5, MeasurementUnitType.Mm);
            Style.OutlineProperties.Weight = new LineWeight(lwU);

            // For an element built here, heatTransferPoints holds the same two point objects that
            // OnAddToDiagram later adds to ConnectionPoints, so both collections refer to them.
            heatTransferPoints = new ConnectionPointCollection(this);
            if (heatTransferPoints.Count == 0)
            {
                heatTransferPoints.Add(heatTransferPtIn);
                heatTransferPoints.Add(heatTransferPtOut);
            }
            // designPoints gets the designpt instance, which OnAddToDiagram also adds to
            // ConnectionPoints and gives the components list.
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
            // The boiling point rise is stored as text, so the zero default is the string "0.0"
            // rather than a number.
            boilingPointRise.Temperature = "0.0";
        }

        /// <summary>
        /// Runs only the base deserialising constructor. heatTransferPoints and designPoints have
        /// no field initialiser, so they stay null until DeserializeObjectInfo reads a non-zero
        /// count for them. Fields that do have initialisers still get those defaults, so values
        /// missing from an older archive keep them.
        /// </summary>
        [Description("Constructor.")]
        protected EvaporatorCalandria(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        #endregion

        #region SerializationSupport
        /// <summary>
        /// Writes this element's state after the base part. Every value must keep its place in the
        /// sequence because DeserializeObjectInfo reads by position. A new field goes at the end,
        /// with a higher version number and a version check on the read side.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            //Update the version number whenever a change is made to this class!!
            archive.WriteVersion(2, 00, 0, 4);

            //VERSION 1.0.0.0
            archive.WriteObject(reactionExtList);
            // Compound values are written as whole objects and read back with ReadObject and an
            // as-cast. A value of another type therefore comes back as null.
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(volumeUtilisation);
            // Enumerations are written as their numeric values, and DeserializeObjectInfo casts
            // those numbers back to the enum types.
            archive.Write((short)energyBalance);
            archive.Write((short)evaporatorModel);
            archive.Write((short)reactorModel);
            archive.Write((short)designMode);

            // The unit ID and the three strings come before the evaporation rate; the reader
            // expects exactly this order.
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);

            archive.WriteObject(evaporationRate);
            archive.Write((short)materialsOfConstruction);
            // A null collection is written as a count of zero. The reader's loop then runs no
            // times and leaves its collection null.
            if (heatTransferPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(heatTransferPoints.Count);
                for (int i = 0; i < heatTransferPoints.Count; ++i)
                {
                    // Each entry is cast to HeatTransferPoint. Any other kind of point in this
                    // collection would make the cast throw and stop the write.
                    archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
                }
            }
            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; ++i)
                {
                    // The same count-then-items layout is used for the design points, and each
                    // entry must be a DesignPoint.
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }
            // designpt is written once more by itself after the collection. On reading, this copy
            // becomes designpt, after the loop has added its own copies to the collection.
            archive.WriteObject(designpt);

            //VERSION 2.0.0.0
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            // The fields from here down are read in this order. Each of the last four matches one
            // version check in DeserializeObjectInfo.
            archive.WriteObject(heatLoss);
            archive.Write(steamEconomy);
            archive.WriteObject(heatTransfer);
            archive.WriteObject(boilingPointRise);
            //VERSION 1.01
            archive.Write(numberOf);
            //VERSION 1.02
            archive.Write(drawAsBlock);
            //VERSION 1.03
            archive.Write(equipmentType);
            //VERSION 1.04
            archive.Write(active);
        }

        /// <summary>
        /// Reads the fields in the order SerializeObjectInfo wrote them, starting after the base
        /// part. ReadVersion returns the archive's version as a number, which is then compared with
        /// versions built by DottedVersion.BuildVersion.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            int ArchivedVersion = archive.ReadVersion(2, 00, 0, 4);
            if (ArchivedVersion < DottedVersion.BuildVersion(2, 00, 0, 0))
            {
                for (int reactionCounter = archive.ReadInt32(); reactionCounter > 0; --reactionCounter)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // Because of the as-casts, an object of an unexpected type reads back as null.
            // CloneInternals, XmlProcessUnit and the spreadsheet methods all call members on these
            // objects, so they depend on the archive holding the right types.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            volumeUtilisation = archive.ReadObject() as ValueAndPercentage;

            // Each number is cast straight to its enum type. C# keeps any integer in a cast like
            // this, even one with no named member.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            evaporatorModel = (eEvaporatorModel)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();

            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();

            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            // The collection is created only when points were saved. For a saved count of zero it
            // stays null, just as it was when written.
            int count = 0;
            count = archive.ReadInt32();
            if (heatTransferPoints == null && count > 0)
            {
                heatTransferPoints = new ConnectionPointCollection(this);
            }
            if (heatTransferPoints != null)
            {
                HeatTransferPoint connectionPoint = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.BottomLeft);
                for (int i = 0; i < count; ++i)
                {
                    // Each point read is appended to the collection. These are the deserialised
                    // objects, not the heatTransferPtIn and heatTransferPtOut instances made by
                    // the field initialisers.
                    HeatTransferPoint acp = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null)
                    {
                        heatTransferPoints.Add(acp);
                    }
                }
            }

            // The design points follow the same count-then-items pattern. designpt holds each
            // point in turn while the loop runs.
            count = 0;
            count = archive.ReadInt32();
            if (designPoints == null && count > 0)
            {
                designPoints = new ConnectionPointCollection(this);
            }
            if (designPoints != null)
            {
                for (int i = 0; i < count; ++i)
                {
                    designpt = archive.ReadObject() as DesignPoint;
                    if (designPoints != null)
                    {
                        designPoints.Add(designpt);
                    }
                }
            }
            // designpt is replaced by the separately written object, so after loading it is not
            // the value the loop left behind.
            designpt = archive.ReadObject() as DesignPoint;

            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // These four fields are read from every archive this version accepts, with no version
            // check.
            heatLoss = archive.ReadObject() as EnergyLoss;
            steamEconomy = archive.ReadDouble();
            heatTransfer = archive.ReadObject() as HeatTransfer;
            boilingPointRise = archive.ReadObject() as TemperatureAndUnit;

            if (ArchivedVersion > DottedVersion.BuildVersion(1, 00, 0, 0))
            {
                numberOf = archive.ReadInt32();
            }
            if (ArchivedVersion > DottedVersion.BuildVersion(1, 00, 0, 1))
            {
                drawAsBlock = archive.ReadBoolean();
            }
            if (ArchivedVersion > DottedVersion.BuildVersion(1, 00, 0, 2))
            {
                equipmentType = archive.ReadString();
            }
            if (ArchivedVersion > DottedVersion.BuildVersion(1, 00, 0, 3))
            {
                active = archive.ReadBoolean();
            }
        }
        #endregion

        #region CloneSupport
        /// <summary>
        /// Copies this element's settings onto the shallow copy made by the base class. Volume,
        /// temperature, pressure, volume utilisation, the reaction list and the style are cloned,
        /// so edits to the copy do not reach the original, and so are HeatLoss, HeatTransfer and
        /// BoilingPointRise.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base class fills in the shared fields of the copy first; the lines below then
            // override the ones this class owns.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Some values go through public setters such as Volume, Temperature, EnergyBalance,
            // Style and Size, which raise change events on the copy where those setters do. Others
            // are assigned straight to the fields. Fields not named below (evaporation rate,
            // heat-transfer duty, materials, NumberOf, DrawAsBlock, Active and the point
            // collections) keep whatever the base copy step gave them.
            if (!(shallowCopy is EvaporatorCalandria)) return;

            (shallowCopy as EvaporatorCalandria).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as EvaporatorCalandria).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as EvaporatorCalandria).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as EvaporatorCalandria).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as EvaporatorCalandria).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            (shallowCopy as EvaporatorCalandria).EnergyBalance = energyBalance;
            (shallowCopy as EvaporatorCalandria).evaporatorModel = evaporatorModel;
            (shallowCopy as EvaporatorCalandria).reactorModel = reactorModel;
            (shallowCopy as EvaporatorCalandria).designMode = designMode;
            (shallowCopy as EvaporatorCalandria).equipmentTag = equipmentTag;
            (shallowCopy as EvaporatorCalandria).equipmentDescription = equipmentDescription;
            (shallowCopy as EvaporatorCalandria).ProcessType = processType;
            (shallowCopy as EvaporatorCalandria).Style = (Style)Style.Clone();
            (shallowCopy as EvaporatorCalandria).Size = Size;
            (shallowCopy as EvaporatorCalandria).HeatLoss = (EnergyLoss)heatLoss.Clone();
            (shallowCopy as EvaporatorCalandria).SteamEconomy = steamEconomy;
            (shallowCopy as EvaporatorCalandria).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
            (shallowCopy as EvaporatorCalandria).BoilingPointRise = (TemperatureAndUnit)boilingPointRise.Clone();
            (shallowCopy as EvaporatorCalandria).EquipmentType = equipmentType;
            (shallowCopy as EvaporatorCalandria).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as EvaporatorCalandria).pTagControlPointOffset = pTagControlPointOffset;
        }
        #endregion

        #region PropertySupport
        /// <summary>
        /// Returns the same fixed type name for every instance, whatever its tag or description.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "EvaporatorCalandria"; }
        }

        /// <summary>
        /// The description is fixed as well and does not reflect EquipmentDescription.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get { return "EvaporatorCalandria"; }
        }

        /// <summary>
        /// Hides the base Text so the element can raise changing and changed events and repaint
        /// around the change. DrawShape draws this text only in block mode. Because the property is
        /// hidden with new rather than overridden, code that sets Text through a base-typed
        /// reference goes to the base property directly and skips these events.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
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
                // Assigning the same value does nothing, so no events fire and no repaint is
                // requested.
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
        /// Chooses which branch of DrawShape runs: true draws a labelled rectangle, false draws the
        /// calandria outline. It is saved with the element and read back only from archives newer
        /// than 1.0.0.1.
        /// </summary>
        private bool drawAsBlock;
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Holds a plain string. SerializeObjectInfo does not write it and CloneInternals does not
        /// copy it, so it is lost on save and on copy.
        /// </summary>
        private string undoableProperty;
        [InvalidateOnChanged(true)]
        [Category("Custom Properties")]
        [Description("Gets or sets the NonUndoableProperty's value.")]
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
        /// Hides the base Visible with the same change-only, event-raising, repainting setter
        /// pattern as Text.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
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
        /// CloneInternals gives the copy a cloned Style through this setter, so changing the copy's
        /// style does not reach the original.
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
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Re-exposes the base layer collection with no setter, so code adds and removes layers on
        /// the returned collection instead of replacing it.
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// CloneInternals copies Size through this setter. OnSizePositionChanged writes base.Size
        /// directly when it replaces a pixel size.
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
                    RaisePropertyChangingEvent("Size", true);
                    base.Size = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Size", true);
                }
            }
        }

        /// <summary>
        /// Opacity follows the same pattern as the other appearance properties: events and a
        /// repaint only when the value actually changes.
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
                    RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// Hides the base PinPoint and raises events named "Pinpoint" around a change.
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
                if (this.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
        #endregion

        #region IReactor Members
        /// <summary>
        /// Unlike the properties around it, this setter raises no change events and requests no
        /// repaint. The object is saved, cloned and written to the XML energy balance list.
        /// </summary>
        private HeatTransfer heatTransfer = new HeatTransfer();
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Set the values for the heat transfer equipment for this unit.")]
        public HeatTransfer HeatTransfer
        {
            get
            {
                return heatTransfer;
            }
            set
            {
                if (heatTransfer != value)
                {
                    heatTransfer = value;
                }
            }
        }

        /// <summary>
        /// A changed HeatLoss raises events named "HeatLoss". The object is saved and cloned but is
        /// not included in the XML export.
        /// </summary>
        private EnergyLoss heatLoss = new EnergyLoss();
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatLoss;
            }
            set
            {
                if (heatLoss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    heatLoss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// Defaults to 0. Change events carry the name "Steam Efficiency", not the property name,
        /// so a listener matching on "SteamEconomy" will not see them.
        /// </summary>
        private double steamEconomy;
        [Category("Calculation")]
        [CycadElement]
        [Description("The amount of water evaporated per ton of steam provided. This is used to calculate the steam supply to the evaporator.")]
        public double SteamEconomy
        {
            get
            {
                return steamEconomy;
            }
            set
            {
                if (steamEconomy != value)
                {
                    RaisePropertyChangingEvent("Steam Efficiency");
                    steamEconomy = value;
                    RaisePropertyChangedEvent("Steam Efficiency");
                }
            }
        }

        /// <summary>
        /// Holds the rise as a temperature string plus unit. The constructor and OnAddToDiagram
        /// both make sure it starts as "0.0" rather than empty.
        /// </summary>
        private TemperatureAndUnit boilingPointRise = new TemperatureAndUnit();
        [Category("Calculation")]
        [CycadElement]
        [Description("The increase of the boiling point of the solution above that of pure water due to salts in solution.")]
        public TemperatureAndUnit BoilingPointRise
        {
            get
            {
                return boilingPointRise;
            }
            set
            {
                if (boilingPointRise != value)
                {
                    RaisePropertyChangingEvent("Boiling Point Rise");
                    boilingPointRise = value;
                    RaisePropertyChangedEvent("Boiling Point Rise");
                }
            }
        }
        #endregion

        #region IProcessUnit Members

        /// <summary>
        /// OnAddToDiagram hands this same list object to designpt. Replacing the list through this
        /// setter afterwards leaves designpt holding the old one.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        [Category("Process Unit")]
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
        /// Replacing the list raises events under the name "Selected". A null list is returned
        /// unchanged.
        /// </summary>
        private ArrayList selectedList = new ArrayList();
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                if (selectedList != null)
                {
                    return selectedList;
                }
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

        private bool active = true;
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            get { return active; }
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
        /// Starts at -1 and changes without raising any event. It is saved, but CloneInternals does
        /// not set it on the copy.
        /// </summary>
        private int processUnitID = -1;
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        public int ProcessUnitID
        {
            get { return processUnitID; }
            set
            {
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// The getter rebuilds the value from ToString every time and stores it, so a value set
        /// here lasts only until the next get. EquipmentList and ProcessDesignCriteria read the
        /// stored field, not this getter.
        /// </summary>
        private string processType = "";
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                String st = this.ToString();
                String[] output = { "", "" };
                // Takes the text after the first dot. For example
                // "DorvoTec.EvaporatorCalandria" gives "EvaporatorCalandria", which
                // assumes ToString returns a namespace-qualified type name. A string without a dot
                // has no second part, and indexing it throws.
                output = st.Split(new Char[] { '.' });
                processType = output[1];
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
        /// Re-exposes the base collection read-only. OnAddToDiagram fills it with the six points
        /// the element uses.
        /// </summary>
        [CycadElement]
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
        }

        /// <summary>
        /// Changing the tag repaints the element but raises no change event. DrawText skips a tag
        /// that is empty or a single space.
        /// </summary>
        private string equipmentTag = "";
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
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
        /// Changing the description repaints the element without raising events; the text is saved
        /// and cloned with the element.
        /// </summary>
        private string equipmentDescription = "";
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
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
        /// An empty type is filled from the stored processType by EquipmentList and
        /// ProcessDesignCriteria. Calling either method therefore changes this field on the
        /// element.
        /// </summary>
        private string equipmentType = "";
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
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
        /// Defaults to EvaporationRate, is exposed under the name Model, and appears in the XML
        /// export as the "Model" parameter.
        /// </summary>
        private eEvaporatorModel evaporatorModel = eEvaporatorModel.EvaporationRate;
        [Category("Calculation")]
        [Description("The type of evaporator model to be used.")]
        [CycadElement]
        public eEvaporatorModel Model
        {
            get { return evaporatorModel; }
            set
            {
                if (evaporatorModel != value)
                {
                    evaporatorModel = value;
                }
            }
        }

        /// <summary>
        /// Defaults to Extent and is saved and cloned, but it is not in the XML export or the
        /// spreadsheets.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.Extent;
        [Category("Calculation")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set
            {
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// The control point is created the first time BuildControlPoints runs. Its location is
        /// stored in world coordinates, starting at half a metre on each axis until OnAddToDiagram
        /// or a size change places it relative to the element.
        /// </summary>
        private ControlPoint pTagControlPoint;
        private Point2D pTagControlPointLocation = new Point2D(.5, .5, MeasurementUnitType.Metre);
        /// <summary>
        /// Changing the location raises both property events and size-position events around the
        /// assignment. MoveElementPointCallback sets the stored offset before it sets this
        /// property.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                Point2D newValue = value;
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

        /// <summary>
        /// Adds the yellow tag control point to the base set. The same instance is reused on every
        /// rebuild, because the callbacks below recognise it by reference.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection cpc = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            cpc.Add(pTagControlPoint);

            return cpc;
        }

        /// <summary>
        /// Claims callback support only for the tag point and leaves every other point to the base
        /// class.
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
        /// Reports the tag point at the stored location; all other points are located by the base
        /// class.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }
            else
            {
                return base.GetElementPointLocationCallback(elementPoint);
            }
        }

        /// <summary>
        /// Allows every element point to move and never adjusts the requested offset.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag point is moved here; drags of any other point are not passed to the base
        /// class. For example, with the centre at (1, 2) and the tag at (1, 3.875), a drag of (0.2,
        /// -0.1) puts the tag at (1.2, 3.775) and stores the offset (0.2, 1.775).
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                Point2D newLocation = EquipmentTagControlPoint;
                newLocation.Offset((Point2D)offset);
                pTagControlPointOffset.X = newLocation.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = newLocation.Y - BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = newLocation;
            }
        }

        /// <summary>
        /// Holds the tag's offset from the centre of the bounding rectangle. A zero offset is taken
        /// to mean that no place has been chosen yet.
        /// </summary>
        Point2D pTagControlPointOffset;
        /// <summary>
        /// Runs when the element joins a document. It shares the component list with the design
        /// point, fills an empty connection-point set, fixes an empty boiling point rise and then
        /// offsets the heat-transfer points.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            designpt.ComponentsList = componentsList;

            // Filling happens only while ConnectionPoints is empty, so adding the element again
            // does not duplicate points. For an element built by the default constructor, the
            // heat-transfer and design points added here are the same objects held in
            // heatTransferPoints and designPoints.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(heatTransferPtIn);
                ConnectionPoints.Add(heatTransferPtOut);
                ConnectionPoints.Add(designpt);

                Point2D tagLocation = BoundingRectangle.Center;
                // Puts the tag three quarters of the height below the centre. For a 2.5 m high
                // symbol, 2.5 / 2 × 1.5 = 1.875 m below the centre. Only the first add places it,
                // and only when no offset is stored (a pasted copy keeps its own).
                if (pTagControlPointOffset == new Point2D())
                    pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
                tagLocation.Offset(pTagControlPointOffset);
                pTagControlPointLocation = tagLocation;
            }
            // Sets the boiling point rise to zero when the element is added without a value, and
            // keeps any value it already had.
            if (string.IsNullOrEmpty(boilingPointRise.Temperature))
                boilingPointRise.Temperature = "0.0";
            // This runs on every add, whether or not points were just created, so the offsets
            // match the element's height at that moment.
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels means no real size has been given. It is replaced by a
            // default of 0.75 inch wide by 2.5 inches high. base.Size is used so this replacement raises
            // no change events.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(.75, MeasurementUnitType.Inch), new MeasurementUnit(2.5, MeasurementUnitType.Inch));
            }

            // The tag follows the element by keeping its offset from the new centre. For a centre
            // at (2, 3) and an offset of (0, 1.875), the tag goes to (2, 4.875).
            Point2D tagLocation = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            tagLocation.X = tagLocation.X + pTagControlPointOffset.X;
            tagLocation.Y = tagLocation.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = tagLocation;
        }

        /// <summary>
        /// Defaults to 1. Unlike most setters here, it raises events even when the value does not
        /// change. It is read back only from archives newer than 1.0.0.0.
        /// </summary>
        private int numberOf = 1;
        [Category("Process Unit")]
        [CycadElement]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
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
        /// An inlet point at the element's centre. It is added to both designPoints and
        /// ConnectionPoints, and OnAddToDiagram gives it the component list.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet, ElementPointPositionType.Center, "Design Point");
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises no events. The collection is saved as a count followed
        /// by DesignPoint objects.
        /// </summary>
        private ConnectionPointCollection designPoints;
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get { return designPoints; }
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Defaults to Design. It is saved and cloned without raising events when it changes.
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }
        #endregion

        #region IReactor Members
        /// <summary>
        /// Always returns the fixed text "Reactions" and has no setter. The property exists so the
        /// grid shows a row whose attached editor type handles the reactions; XML serialisation
        /// skips it.
        /// </summary>
        [XmlIgnore()]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [HookableAttribute(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }

        private string reactions = "Reactions";
        /// <summary>
        /// Replacing the list raises events named "ReactionList". The list is cloned with the
        /// element, saved as one object, and written to XML and to the design criteria sheet.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }
                return null;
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

        System.Collections.ArrayList reactionList = new System.Collections.ArrayList();
        ReactionExtList reactionExtList = new ReactionExtList();

        #endregion

        #region IVolume Members

        /// <summary>
        /// The volume is written to XML together with its liquid volume, and to both spreadsheets
        /// as value and unit.
        /// </summary>
        private VolumeAndUnit volume = new VolumeAndUnit();
        [Category("Calculation")]
        [Description("EvaporatorCalandria Volume")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
        /// Defaults to MildSteel. It is saved as a number and reported by its enum name in both
        /// spreadsheets.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        [Category("Vessel")]
        [Description("EvaporatorCalandria vessel materials of construction")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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

        /// <summary>
        /// The operating temperature is stored as text plus unit and copied straight into the XML
        /// and the spreadsheet cells.
        /// </summary>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        [Category("Operating Conditions")]
        [Description("EvaporatorCalandria Temperature")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
        /// The pressure is handled like the temperature: text plus unit, passed through to the
        /// exports unchanged.
        /// </summary>
        private PressureAndUnit pressure = new PressureAndUnit();
        [Category("Operating Conditions")]
        [Description("EvaporatorCalandria Pressure")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
        /// Defaults to Isothermal. XmlProcessUnit writes it twice, once in the parameter list and
        /// once in the energy balance list.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        [Category("EnergyBalance")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// The rate is held as text. ProcessDesignCriteria parses it and lists it only when it
        /// parses to a non-zero number.
        /// </summary>
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        [Category("Calculation")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        /// <summary>
        /// Not saved or set by CloneInternals. It appears only in the XML energy balance list and
        /// the last EquipmentList column.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        [Category("EnergyBalance")]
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

        /// <summary>
        /// Holds a percentage and unit shown in the design criteria sheet. Its setter raises events
        /// named "VolumeUtilisation".
        /// </summary>
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        [Category("Vessel")]
        [Description("Percentage of the total volume that is active")]
        public ValueAndPercentage VolumeUtilisation
        {
            get
            {
                return volumeUtilisation;
            }
            set
            {
                if (volumeUtilisation != value)
                {
                    RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }

        /// <summary>
        /// Holds a single Reaction with no events. It is not saved and not cloned.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get { return reactionSingle; }
            set
            {
                reactionSingle = value;
            }
        }
        #endregion

        Reaction reactionSingle;

        #region RenderingCallbacks
        /// <summary>
        /// Draws one of two shapes, chosen by drawAsBlock: a filled rectangle showing Text, or the
        /// calandria outline built from fourteen line segments.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            if (drawAsBlock)
            {
                // Fills and outlines the whole bounding rectangle before the label is drawn on top
                // of it.
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

                IRenderGraphics g = engine.Graphics;
                // The graphics state is saved so the transform set below is undone by RestoreState
                // and does not affect later drawing.
                IRenderGraphicsState state = g.SaveState();

                Angle ngle = new Angle(0.0, AngleUnitType.Degree);

                TransformOperationQueue transformQueue = new TransformOperationQueue();
                Point2D center = new Point2D();
                ParagraphText paraText = new ParagraphText(Text, Rectangle2D.Empty);
                if (paraText != null)
                {
                    Size2D textSize = Rendering.MeasureString(engine, paraText.Text);

                    Rectangle2D newTextRect = new Rectangle2D(BoundingRectangle.Center.X - textSize.Width / 2.0,
                        BoundingRectangle.Center.Y - textSize.Height / 2.0, textSize.Width, textSize.Height);

                    // The angle is zero, so the rotation leaves the text upright. The label gets a
                    // rectangle as large as the element, centred on the transformed centre, and is
                    // converted to page coordinates before it is filled.
                    paraText.BoundingRectangle = BoundingRectangle;

                    center = paraText.BoundingRectangle.Center;
                    transformQueue.Enqueue(new TransformRotate(ngle, center));
                    g.Transform = transformQueue.GetCompositeMatrix(g.UnitType);
                    Point2D newCenter = new Point2D();
                    newCenter.X = paraText.BoundingRectangle.Center.X;
                    newCenter.Y = paraText.BoundingRectangle.Center.Y;
                    newCenter = GetTransformedPoint(newCenter);
                    newTextRect = new Rectangle2D(newCenter.X - BoundingRectangle.Width / 2.0, newCenter.Y - BoundingRectangle.Height / 2.0, BoundingRectangle.Width, BoundingRectangle.Height);
                    paraText.BoundingRectangle = newTextRect;
                    CoordinateConverter.WorldToPage(this, paraText).RenderFill(g);
                }
                g.RestoreState(state);
            }
            else
            {

                    // The outline works from the element's width w and a quarter of its height.
                    // For a 0.75 × 2.5 inch element, w/16 is about 0.047 in and the quarter height
                    // is 0.625 in.
                    MeasurementUnit width = BoundingRectangle.Width;
                    MeasurementUnit length = (BoundingRectangle.Height / 4);


                    //To locate the vertex of the innner body
                    Point2D innerLT = new Point2D();
                    innerLT.Y = BoundingRectangle.Top; //Top Edge
                    innerLT.X = BoundingRectangle.Left; //Left Edge
                    Point2D innerRT = new Point2D();
                    innerRT.Y = BoundingRectangle.Top; //Top Edge
                    innerRT.X = BoundingRectangle.Right;//Right Edge
                    Point2D innerLB = new Point2D();
                    innerLB.Y = BoundingRectangle.Bottom;//Bottom Edge
                    innerLB.X = BoundingRectangle.Left; //Left Edge
                    Point2D innerRB = new Point2D();
                    innerRB.Y = BoundingRectangle.Bottom;//Bottom Edge
                    innerRB.X = BoundingRectangle.Right; //Right Edge

                    Point2D startPoint = new Point2D();
                    Point2D EndPoint = new Point2D();


                    Polyspline polySpline = new Polyspline();

                    // The top end runs like this. It starts at top centre and steps out w/16 to
                    // each side. It runs straight down to a third of the quarter height, then
                    // slopes out to the full width at the quarter height. With 0.75 × 2.5 inches,
                    // the neck spans 0.047 to 0.208 in below the top and the taper reaches the
                    // sides at 0.625 in.
                    startPoint.X = BoundingRectangle.Center.X;
                    startPoint.Y = innerRT.Y;
                    EndPoint.X = BoundingRectangle.Center.X + width / 16;
                    EndPoint.Y = innerRT.Y + width / 16;
                    Line line1 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X + width / 16;
                    startPoint.Y = innerRT.Y + width / 16;
                    EndPoint.X = BoundingRectangle.Center.X + width / 16;
                    EndPoint.Y = innerRT.Y + length / 3 * 1;
                    Line line2 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X + width / 16;
                    startPoint.Y = innerRT.Y + length / 3 * 1;
                    EndPoint.X = innerRT.X;
                    EndPoint.Y = innerRT.Y + length;
                    Line line3 = new Line(startPoint, EndPoint);
                    startPoint.X = innerRT.X;
                    startPoint.Y = innerRT.Y + length;
                    EndPoint.X = innerRB.X;
                    EndPoint.Y = innerRB.Y - length;
                    // line4 is the right side of the body, from a quarter height below the top to
                    // a quarter height above the bottom. line11 is its mirror on the left.
                    Line line4 = new Line(startPoint, EndPoint);
                    startPoint.X = innerRB.X;
                    startPoint.Y = innerRB.Y - length;
                    EndPoint.X = BoundingRectangle.Center.X + width / 16;
                    EndPoint.Y = innerRB.Y - length / 3 * 1;
                    // The bottom end mirrors the top: it narrows back to the w/16 neck and meets
                    // at bottom centre before the path climbs the left side.
                    Line line5 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X + width / 16;
                    startPoint.Y = innerRB.Y - length / 3 * 1;
                    EndPoint.X = BoundingRectangle.Center.X + width / 16;
                    EndPoint.Y = innerRB.Y - width / 16;
                    Line line6 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X + width / 16;
                    startPoint.Y = innerRB.Y - width / 16;
                    EndPoint.X = BoundingRectangle.Center.X;
                    EndPoint.Y = innerRB.Y;
                    Line line7 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X;
                    startPoint.Y = innerRB.Y;
                    EndPoint.X = BoundingRectangle.Center.X - width / 16;
                    EndPoint.Y = innerRB.Y - width / 16;
                    Line line8 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X - width / 16;
                    startPoint.Y = innerRB.Y - width / 16;
                    EndPoint.X = BoundingRectangle.Center.X - width / 16;
                    EndPoint.Y = innerRB.Y - length / 3 * 1;
                    Line line9 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X - width / 16;
                    startPoint.Y = innerRB.Y - length / 3 * 1;
                    EndPoint.X = innerLB.X;
                    EndPoint.Y = innerRB.Y - length;
                    Line line10 = new Line(startPoint, EndPoint);
                    startPoint.X = innerLB.X;
                    startPoint.Y = innerRB.Y - length;
                    EndPoint.X = innerLT.X;
                    EndPoint.Y = innerLT.Y + length;
                    Line line11 = new Line(startPoint, EndPoint);
                    startPoint.X = innerLT.X;
                    startPoint.Y = innerLT.Y + length;
                    EndPoint.X = BoundingRectangle.Center.X - width / 16;
                    EndPoint.Y = innerLT.Y + length / 3 * 1;
                    Line line12 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X - width / 16;
                    startPoint.Y = innerLT.Y + length / 3 * 1;
                    EndPoint.X = BoundingRectangle.Center.X - width / 16;
                    EndPoint.Y = innerLT.Y + width / 16;
                    Line line13 = new Line(startPoint, EndPoint);
                    startPoint.X = BoundingRectangle.Center.X - width / 16;
                    startPoint.Y = innerLT.Y + width / 16;
                    EndPoint.X = BoundingRectangle.Center.X;
                    EndPoint.Y = innerLT.Y;
                    Line line14 = new Line(startPoint, EndPoint);

                    // Each segment starts where the one before it ends. The path goes down the
                    // right side and back up the left, and line14 ends where line1 starts, so the
                    // figure is closed before it is filled.
                    polySpline.AddToTail(line1);
                    polySpline.AddToTail(line2);
                    polySpline.AddToTail(line3);
                    polySpline.AddToTail(line4);
                    polySpline.AddToTail(line5);
                    polySpline.AddToTail(line6);
                    polySpline.AddToTail(line7);
                    polySpline.AddToTail(line8);
                    polySpline.AddToTail(line9);
                    polySpline.AddToTail(line10);
                    polySpline.AddToTail(line11);
                    polySpline.AddToTail(line12);
                    polySpline.AddToTail(line13);
                    polySpline.AddToTail(line14);
                    polySpline.CloseFigure(engine);

                    // The closed outline is filled first and then stroked, so the stroke sits on
                    // top of the fill.
                    Rendering.FillGeometryPrimitive(engine, polySpline);
                    Rendering.DrawGeometryPrimitive(engine, polySpline);
                }
        }

        /// <summary>
        /// Draws only the equipment tag; the element's own Text is drawn by DrawShape in block
        /// mode. A tag of "" or " " draws nothing.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }

        /// <summary>
        /// Draws the tag, centred on the tag control point, in a box. The text uses top-near
        /// alignment and a font copied from the element's style, and the box has a half-millimetre
        /// outline. The using blocks dispose of the temporary style and font after the drawing.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                textStyle.OutlineProperties.Weight = LineWeight.Thin;
                using (Font outputFont = new Font(Style.TextProperties.Font.Name,
                    Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = outputFont;
                    engine.Graphics.SetStyle(textStyle);

                    IRenderGraphics g = engine.Graphics;
                    ParagraphText paraText = new ParagraphText("", Rectangle2D.Empty);
                    paraText.Text = equipmentTag;

                    // The tag is measured first so its rectangle is exactly the size of the text.
                    // For example, text measuring 0.4 by 0.1 starts 0.2 left of and 0.05 above the
                    // control point.
                    Size2D textSize = Rendering.MeasureString(engine, equipmentTag);

                    paraText.BoundingRectangle = new Rectangle2D(
                        EquipmentTagControlPoint.X - textSize.Width / 2.0,
                        EquipmentTagControlPoint.Y - textSize.Height / 2.0,
                        textSize.Width, textSize.Height);

                    Angle ngle = new Angle(0.0, AngleUnitType.Degree);

                    // The state is saved before the zero-degree rotation about the tag's
                    // page-space centre is applied, and restored after the text and box are drawn.
                    IRenderGraphicsState state = g.SaveState();

                    TransformOperationQueue transformQueue = new TransformOperationQueue();

                    Point2D center = new Point2D();
                    if (paraText != null)
                    {
                        center = CoordinateConverter.WorldToPage(this,paraText.BoundingRectangle.Center);
                    }
                    if (paraText == null) return;
                    transformQueue.Enqueue(new TransformRotate(ngle, center));
                    g.Transform = transformQueue.GetCompositeMatrix(g.UnitType);
                    g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.5, MeasurementUnitType.Mm));
                    // The text is filled first and then its rectangle is outlined, both converted
                    // from world to page coordinates.
                    CoordinateConverter.WorldToPage(this, paraText).RenderFill(g);
                    CoordinateConverter.WorldToPage(this, paraText.BoundingRectangle).RenderOutline(g);
                    g.RestoreState(state);
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base handling; all the tag repositioning happens after the change,
        /// in OnSizePositionChanged.
        /// </summary>
        protected override void OnSizePositionChanging(EventArgs e)
        {
            base.OnSizePositionChanging(e);
        }

        //ConnectionPoints
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, "Inlet");
        /// <summary>
        /// The outlet sits at the bottom anchor and the vapour outlet at the top anchor. Together
        /// with the left inlet, these are the three process streams added in OnAddToDiagram.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Bottom, "Outlet");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Top, "Vapour");

        /// <summary>
        /// The two heat-transfer points are anchored at the bottom corners and moved up the sides
        /// by PositionConnectionPoints.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.BottomLeft, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.BottomRight, "Heat Transfer Outlet");
        /// <summary>
        /// Holds the heat-transfer points saved with the element. It is null for a deserialised
        /// element that had none.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;

        /// <summary>
        /// Sets only negative Y offsets from each point's anchor, scaled by the current height. The
        /// inlet moves by h/4 + h/6 = 5h/12 and the outlet by h/4 + h/12 = h/3. For h = 2.5 in that
        /// is 1.042 in and 0.833 in. The offsets are set only when OnAddToDiagram calls this, so a
        /// later resize keeps them.
        /// </summary>
        private void PositionConnectionPoints()
        {
            MeasurementUnit width = BoundingRectangle.Width;
            Point2D offsetLocationL = new Point2D();
            offsetLocationL.X = new MeasurementUnit(0, MeasurementUnitType.Metre);
            offsetLocationL.Y = new MeasurementUnit(0, MeasurementUnitType.Metre);
            Point2D offsetLocationR = new Point2D();
            offsetLocationR.X = new MeasurementUnit(0, MeasurementUnitType.Metre);
            offsetLocationR.Y = new MeasurementUnit(0, MeasurementUnitType.Metre);
            Point2D offsetLocationT = new Point2D();
            offsetLocationT.X = new MeasurementUnit(0, MeasurementUnitType.Metre);
            offsetLocationT.Y = new MeasurementUnit(0, MeasurementUnitType.Metre);
            MeasurementUnit height = BoundingRectangle.Height;
            if (heatTransferPtIn != null)
            {
                offsetLocationL.Y = new MeasurementUnit(0, MeasurementUnitType.Metre);
                offsetLocationL.X = new MeasurementUnit(0, MeasurementUnitType.Metre);
                offsetLocationL.Y = offsetLocationL.Y - height / 4 - height / 4 * 2 / 3;
                heatTransferPtIn.Offset = new Point2DExtended(offsetLocationL);
            }
            if (heatTransferPtOut != null)
            {
                offsetLocationR.Y = new MeasurementUnit(0, MeasurementUnitType.Metre);
                offsetLocationR.X = new MeasurementUnit(0, MeasurementUnitType.Metre);
                offsetLocationR.Y = offsetLocationR.Y - height / 4 - height / 4 * 1 / 3;
                heatTransferPtOut.Offset = new Point2DExtended(offsetLocationR);
            }
        }
        #endregion

        #region CycadXml
        /// <summary>
        /// Appends a ParameterList element to the given node. It contains the parameters, a nested
        /// EnergyBalanceList and then the reactions.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The element is created from node.OwnerDocument, so node must be an element inside a
            // document. An XmlDocument itself has a null OwnerDocument.
            XmlElement childNode1 = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlNode(childNode1, "EquipmentTag", equipmentTag);
            xml.AppendXmlParameterNode(childNode1, "Model", evaporatorModel.ToString(), "");
            xml.AppendXmlParameterUtilNode(childNode1, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            xml.AppendXmlParameterNode(childNode1, "Temperature", Temperature.Temperature, Temperature.Unit);
            xml.AppendXmlParameterNode(childNode1, "Pressure", Pressure.Pressure, Pressure.Unit);
            xml.AppendXmlParameterNode(childNode1, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(childNode1, "Boiling Point Rise", boilingPointRise.Temperature, boilingPointRise.Unit);
            xml.AppendXmlParameterNode(childNode1, "Steam Economy", steamEconomy.ToString(), "");
            EvaporationRateAndUnit evap = new EvaporationRateAndUnit();
            // The evaporation rate is written into the same ParameterList by the
            // EvaporationRateAndUnit helper, not by CycadXml.
            evap.XmlWriteEvaporation(evaporationRate, childNode1);

            // The energy balance list repeats the energy balance value and adds the heat duty and
            // the heat-transfer details from XmlHeatTransfer.
            XmlElement childNode2 = childNode1.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml xmlB = new CycadXml();
            xml.AppendXmlParameterNode(childNode2, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(childNode2, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            HeatTransfer xmlHT = new HeatTransfer();
            xmlHT.XmlHeatTransfer(heatTransfer, childNode2);
            EnergyLoss xmlEL = new EnergyLoss();
            // The energy balance list is attached inside the parameter list before the reactions
            // are written. Only then is the whole parameter list added to node.
            childNode1.AppendChild(childNode2);
            reactionExtList.XmlWriteReactions(childNode1);
            node.AppendChild(childNode1);
        }

        /// <summary>
        /// Fills one sheet row in eleven consecutive columns, starting one past col, and returns
        /// the same row number. For col = 2 it writes columns 3 to 13: type, volume, temperature,
        /// pressure, stream volume, design volume, materials, mass in, mass out, mass difference
        /// and heat duty.
        /// </summary>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            int colnum = col;
            int rownum = row;
            colnum++;
            // An empty type is filled from the stored processType field and kept on the element
            // afterwards, so later exports show that value too.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[rownum, colnum].Text = equipmentType;
            colnum++;
            shv.Cells[rownum, colnum].Text = Volume.Volume + ", " + Volume.Unit;
            colnum++;
            shv.Cells[rownum, colnum].Text = Temperature.Temperature + ", " + Temperature.Unit;
            colnum++;
            shv.Cells[rownum, colnum].Text = Pressure.Pressure + ", " + Pressure.Unit;
            colnum++;
            shv.Cells[rownum, colnum].Text = VolumeToUnit();
            colnum++;
            shv.Cells[rownum, colnum].Text = VolumeDesignToUnit();
            colnum++;
            shv.Cells[rownum, colnum].Text = MaterialsOfConstruction.ToString();
            double massInUnit = 0;
            double massOutUnit = 0;
            // The three mass columns use this number format with four decimal places.
            NumberCellType nt = new NumberCellType();
            nt.DecimalPlaces = 4;

            colnum++;
            massInUnit = MassToUnit();
            shv.Cells[rownum, colnum].Value = MassToUnit();
            shv.Cells[rownum, colnum].CellType = nt;
            colnum++;
            massOutUnit = MassFromUnit();
            shv.Cells[rownum, colnum].Value = massOutUnit;
            shv.Cells[rownum, colnum].CellType = nt;
            colnum++;
            // The difference is mass out minus mass in. For example, 10.5 in and 9.0 out show as
            // -1.5.
            shv.Cells[rownum, colnum].Value = massOutUnit - massInUnit;
            shv.Cells[rownum, colnum].CellType = nt;
            colnum++;
            shv.Cells[rownum, colnum].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            return rownum;
        }
        #endregion

        #region MassAndEnergyFlows
        /// <summary>
        /// Each call creates a new MassAndEnergyFlowsProcessUnit and asks it for the mass flow into
        /// this unit.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            double flow = mass.MassToUnit(this);
            return flow;
        }

        /// <summary>
        /// Mass flow out of the unit, taken from a new helper in the same way.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            double flow = mass.MassFromUnit(this);
            return flow;
        }

        /// <summary>
        /// Formats the stream volume flow to two decimals followed by the helper's volume units.
        /// For example, 3.14159 becomes "3.14, " plus the unit text.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            int nod = 2;
            string myValueFormat1 = "{0:f" + nod.ToString() + "}";
            double flow = mass.VolumeToUnit(this);
            string volunits = mass.ProcessStreamVolumeUnits();

            return String.Format(myValueFormat1, flow) + ", " + volunits;
        }

        /// <summary>
        /// Same format as VolumeToUnit, but the number is the helper's design volume flow for this
        /// unit.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            int nod = 2;
            string myValueFormat1 = "{0:f" + nod.ToString() + "}";
            double flow = mass.VolumeDesignToUnit(this);
            string volunits = mass.ProcessStreamVolumeUnits();

            return String.Format(myValueFormat1, flow) + ", " + volunits;
        }
        #endregion

        #region Toolbox

        #region SpreadsheetSummaryFunctions

        /// <summary>
        /// Writes a block of labels in column 1, values in column 3 and units in column 4, starting
        /// two rows below row, then appends the reactions. For row 10, the rows are: Equipment
        /// heading 12, type 13, units 14, volume 15, utilisation 16, materials 17, Operating
        /// Conditions heading 19, temperature 20, pressure 21, Mass Balance heading 23, and
        /// evaporation rate 24 when shown.
        /// </summary>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            int rownum = 0;
            rownum = row;
            rownum++;
            rownum++;
            pdc.Cells[rownum, 1].Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Underline);
            pdc.Cells[rownum, 1].Text = "Equipment";
            rownum++;
            pdc.Cells[rownum, 1].Text = "Type";
            // Fills an empty equipment type from processType and keeps it, as EquipmentList does.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[rownum, 3].Text = equipmentType;
            rownum++;
            pdc.Cells[rownum, 1].Text = "Number of units";
            pdc.Cells[rownum, 3].Text = numberOf.ToString();
            rownum++;
            pdc.Cells[rownum, 1].Text = "Volume";
            pdc.Cells[rownum, 3].Text = Volume.Volume;
            pdc.Cells[rownum, 4].Text = Volume.Unit;
            rownum++;
            pdc.Cells[rownum, 1].Text = "Volume Utilisation";
            pdc.Cells[rownum, 3].Text = volumeUtilisation.Percentage;
            pdc.Cells[rownum, 4].Text = volumeUtilisation.Unit;
            rownum++;
            pdc.Cells[rownum, 1].Text = "Materials Of Construction";
            pdc.Cells[rownum, 3].Text = materialsOfConstruction.ToString();
            rownum++;

            rownum++;
            pdc.Cells[rownum, 1].Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Underline);
            pdc.Cells[rownum, 1].Text = "Operating Conditions";
            rownum++;
            pdc.Cells[rownum, 1].Text = "Temperature";
            pdc.Cells[rownum, 3].Text = Temperature.Temperature;
            pdc.Cells[rownum, 4].Text = Temperature.Unit;
            rownum++;
            pdc.Cells[rownum, 1].Text = "Pressure";
            pdc.Cells[rownum, 3].Text = Pressure.Pressure;
            pdc.Cells[rownum, 4].Text = Pressure.Unit;
            rownum++;
            rownum++;
            pdc.Cells[rownum, 1].Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Underline);
            pdc.Cells[rownum, 1].Text = "Mass Balance";

            double result = 0;
            // TryParse leaves result at 0 when the text does not parse, so an unreadable rate is
            // skipped just like a zero rate.
            double.TryParse(evaporationRate.EvaporationRate, out result);
            if (result != 0)
            {
                rownum++;
                pdc.Cells[rownum, 1].Text = "Evaporation Rate";
                pdc.Cells[rownum, 3].Text = evaporationRate.EvaporationRate;
                pdc.Cells[rownum, 4].Text = evaporationRate.Unit;
            }

            // Right-aligns the value and unit columns from the first row passed in to the last row
            // written so far. The reaction rows added next are outside this range.
            for (int i = row; i <= rownum; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }

            Reaction reaction1 = new Reaction();
            // The reaction writer starts at the current row and returns the last row it used. One
            // more row is added after it before the count is returned to the caller.
            rownum = reactionExtList.WriteReactionsPDC(rownum, pdc, reactionExtList.ReactionList);
            rownum++;
            return rownum;
        }

        /// <summary>
        /// Returns false on every call, so Text changes only through the property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
        #endregion

        #endregion

    }
}
