/*
 * Defines a diagram element for a process unit that draws either a vessel outline with a vertical
 * lance or a filled block with centred text. It also holds process data such as reactions,
 * per-component separations, volume, operating conditions and heat-transfer settings.
 * OnAddToDiagram attaches the stream points, sets their offsets and places the equipment tag,
 * which then keeps a fixed offset from the body's centre and can be dragged by its own handle.
 * SerializeObjectInfo and DeserializeObjectInfo must handle the same fields in the same order.
 * UpdateComponentsList rebuilds the separations from componentsList, and three methods export the
 * stored values to XML and spreadsheets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using Design = IxdaLio.CycadDOM.Design;
using Geometry2D = IxdaLio.CycadDOM.Geometry2D;

namespace DorvoTec
{

    /// <summary>
    /// Process-unit element whose data is edited through attribute-marked properties, saved through
    /// the archive methods below and reported through the export methods at the end of the class.
    /// </summary>
    [global::System.Serializable]
    [CustomElementType("Ausmelt", "Frank", "Deprecated")]
    [Description("Ausmelt")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class Ausmelt : Custom2DElement, IProcessUnit, IReactor, ISeparator, IDesignPointContainer,
   IProcessUnitResults, IProcessUnitResultsExtended, IVolume

    {
        private bool            active = true;
        /// <summary>
        /// When true, DrawShape draws a filled rectangle with Text centred instead of the vessel
        /// outline.
        /// </summary>
        private bool            drawAsBlock;
        private string          undoableProperty;
        /// <summary>
        /// Fixed texts returned by the Reactions and Separations properties. They are never
        /// changed; those properties only carry the editors attached to them.
        /// </summary>
        private string          reactions = "Reactions";
        private string          separations = "Separations";

        /// <summary>
        /// Created in the public constructor but left null by the archive constructor.
        /// DeserializeObjectInfo creates a collection only when it reads a non-zero count, and
        /// SerializeObjectInfo writes a null collection as a zero count.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Yellow handle for the equipment tag, made on the first BuildControlPoints call and
        /// reused on later calls.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the body's centre. OnSizePositionChanged adds it to the centre
        /// to get pTagControlPointLocation, so the tag moves with the body.
        /// </summary>
        private Point2D pTagControlPointOffset;

        private ArrayList reactionList = new ArrayList();
        /// <summary>
        /// Reactions of the unit, which are saved, cloned, exported to XML and written to the
        /// design criteria sheet.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Components known to the unit. OnAddToDiagram hands this same list to the design point
        /// and the ComponentsList setter hands it to the heating fluid; UpdateComponentsList builds
        /// separations from it.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        /// <summary>
        /// One Separation per component, rebuilt by UpdateComponentsList. It is saved as a count
        /// followed by the items.
        /// </summary>
        private ArrayList separationsList = new ArrayList();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Written to the archive and to the design criteria sheet. The HeatTransfer setter copies
        /// it from the new HeatTransfer value.
        /// </summary>
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        private eReactorModel reactorModel = eReactorModel.Extent;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction =
            eVesselMaterialsOfConstruction.MildSteel;
        private CompositionSelection heatingFluid = new CompositionSelection();
        private CompositionSelection coolingFluid = new CompositionSelection();
        /// <summary>
        /// The energy loss exposed by HeatLoss, which is saved and exported. It is a separate field
        /// from the heatLoss rate declared above it.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        private HeatTransfer heatTransfer = new HeatTransfer();
        private ValueAndPercentage finesCarryover = new ValueAndPercentage();

        #region Private Data
        /// <summary>
        /// Stream points. They join ConnectionPoints only in OnAddToDiagram, and
        /// PositionConnectionPoints gives them offsets computed from the body's size.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input,
        ElementPointPositionType.None, "Inlet1");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input,
            ElementPointPositionType.None, "Inlet2");
        private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input,
    ElementPointPositionType.None, "Inlet3");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output,
        ElementPointPositionType.Center, "Metal");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output,
           ElementPointPositionType.Center, "Slag");
        private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input,
            ElementPointPositionType.None, "Gas In");
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output,
            ElementPointPositionType.None, "Vent");
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint
       (ConnectionPointType.Input, ElementPointPositionType.Top, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint
    (ConnectionPointType.Output, ElementPointPositionType.Top, "Heat Transfer Outlet");
        /// <summary>
        /// Added to designPoints in the constructor and to ConnectionPoints in OnAddToDiagram,
        /// where it also receives componentsList.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input,
                        (ElementPointPositionType)4, "Design Point");

        private Style style = new Style();
        /// <summary>
        /// Stays -1 until an ID is assigned; the property grid shows it read-only.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Tag location. It starts as a relative (0.5, 0.5) point and is replaced by a measured
        /// location in OnAddToDiagram, OnSizePositionChanged and DeserializeObjectInfo.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(.5, .5, MeasurementUnitType.Relative);
        /// <summary>
        /// Count of pieces of equipment the symbol stands for. It defaults to 1 and is written to
        /// the design criteria sheet.
        /// </summary>
        private int numberOf = 1;
        #endregion
        #region Construction
        /// <summary>
        /// Sets a 0.5 mm outline weight and creates the two point collections. It fills them with
        /// the two heat-transfer points and the design point when they are empty; the stream points
        /// wait for OnAddToDiagram.
        /// </summary>
        public Ausmelt()
        {
            MeasurementUnit um = new MeasurementUnit(.5, MeasurementUnitType.Millimeter);
            this.Style.OutlineProperties.Weight = new LineWeight(um);

            heatTransferPoints = new ConnectionPointCollection(this);
            designPoints = new ConnectionPointCollection(this);
            if (heatTransferPoints.Count == 0)
            {
                heatTransferPoints.Add(heatTransferPtIn);
                heatTransferPoints.Add(heatTransferPtOut);
            }
            if (designPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// Used when loading. The body is empty, so the two point collections and pTagControlPoint,
        /// which have no initializer, stay null until DeserializeObjectInfo or BuildControlPoints
        /// sets them, while fields with initializers are already built.
        /// </summary>
        [Description("Constructor.")]
        protected Ausmelt(StructuredDeserializationArchive archive)
           : base(archive)
        { }

        /// <summary>
        /// Writes the element's data after the base data. DeserializeObjectInfo reads the same
        /// items in the same order, so a field added here must be added there at the same place and
        /// gated by a new version.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            archive.WriteVersion(2, 0, 0, 6);
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((short)energyBalance);
            archive.Write((short)reactorModel);
            archive.Write((short)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.Write((short)heatTransferEquipment);
            archive.WriteObject(heatTransferCoefficient);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(heatTransferDeltaT);
            archive.Write((short)materialsOfConstruction);

            // Heat Transfer Points.
            if (heatTransferPoints == null)
            {
                // A null collection is written as a zero count, so the reader expects no items
                // after it.
                archive.Write(0);
            }
            else
            {
                // The count comes first and then each point, which is the layout
                // DeserializeObjectInfo loops over.
                archive.Write(heatTransferPoints.Count);
                for (int i = 0; i < heatTransferPoints.Count; ++i)
                {
                    archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
                }
            }

            // Design Points.
            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; ++i)
                {
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }

            // The design point is written once more on its own after the collection; the reader
            // uses this copy to set designpt.
            archive.WriteObject(designpt);

            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatingFluid);
            archive.WriteObject(coolingFluid);
            archive.WriteObject(finesCarryover);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.Write(numberOf);
            archive.Write(drawAsBlock);

            // Separations follow as a count and then each item.
            archive.Write(separationsList.Count);

            for (int i = 0; i < separationsList.Count; ++i)
            {
                archive.WriteObject(separationsList[i]);
            }

            archive.Write(equipmentType);
            archive.Write(active);
        }

        /// <summary>
        /// Reads items in the order SerializeObjectInfo writes them. Each read advances the
        /// archive, so skipping or reordering a read shifts every later value.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            int version = archive.ReadVersion(2, 0, 0, 6);

            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int count = archive.ReadInt32();

                for (int i = 0; i < count; ++i)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // Objects read with "as" become null when the archive holds an object of another type.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();
            heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            // The heat-transfer points read are appended to the collection. The collection is
            // created first when it is null and the count is above zero; with a zero count and a
            // null collection it stays null.
            int connectionPointCount = 0;
            connectionPointCount = archive.ReadInt32();

            if (heatTransferPoints == null && (connectionPointCount > 0))
            {
                heatTransferPoints = new ConnectionPointCollection(this);
            }

            if (heatTransferPoints != null)
            {
                HeatTransferPoint heatTransferPt = new HeatTransferPoint(ConnectionPointType.Input,
                    ElementPointPositionType.Right);

                for (int i = 0; i < connectionPointCount; ++i)
                {
                    HeatTransferPoint htp = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null)
                    {
                        heatTransferPoints.Add(htp);
                    }
                }
            }

            // Design points follow the same rule, and each one read is also stored in designpt in
            // turn.
            connectionPointCount = 0;
            connectionPointCount = archive.ReadInt32();

            if (designPoints == null && (connectionPointCount > 0))
            {
                designPoints = new ConnectionPointCollection(this);
            }

            if (designPoints != null)
            {
                for (int i = 0; i < connectionPointCount; ++i)
                {
                    designpt = archive.ReadObject() as DesignPoint;

                    if(designPoints != null)
                        designPoints.Add(designpt);
                }
            }

            // The separately written copy is read last, so designpt ends up as this object after
            // loading.
            designpt = archive.ReadObject() as DesignPoint;

            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            heatingFluid = archive.ReadObject() as CompositionSelection;
            coolingFluid = archive.ReadObject() as CompositionSelection;
            finesCarryover = archive.ReadObject() as ValueAndPercentage;
            heatloss = archive.ReadObject() as EnergyLoss;
            heatTransfer = archive.ReadObject() as HeatTransfer;
            numberOf = archive.ReadInt32();
            drawAsBlock = archive.ReadBoolean();
            // Separations are appended to whatever separationsList already holds.
            int count1 = archive.ReadInt32();
            for (int i = 0; i < count1; ++i)
            {
                separationsList.Add(archive.ReadObject() as Separation);
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                equipmentType = archive.ReadString();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                active = archive.ReadBoolean();
            }
        }

        /// <summary>
        /// Copies this unit's data onto the copy made by the base. Value objects are cloned so the
        /// copy can be edited on its own, while the separations list is a new ArrayList holding the
        /// same Separation objects.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Copying stops here when the copy is not an Ausmelt.
            if (!(shallowCopy is Ausmelt)) return;

            (shallowCopy as Ausmelt).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as Ausmelt).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as Ausmelt).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as Ausmelt).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as Ausmelt).EnergyBalance = energyBalance;
            (shallowCopy as Ausmelt).reactorModel = reactorModel;
            (shallowCopy as Ausmelt).designMode = designMode;
            (shallowCopy as Ausmelt).equipmentTag = equipmentTag;
            (shallowCopy as Ausmelt).equipmentDescription = equipmentDescription;
            (shallowCopy as Ausmelt).ProcessType = processType;
            (shallowCopy as Ausmelt).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as Ausmelt).Style = (Style)Style.Clone();
            (shallowCopy as Ausmelt).finesCarryover = (ValueAndPercentage)finesCarryover.Clone();
            (shallowCopy as Ausmelt).separationsList = (ArrayList)separationsList.Clone();
            (shallowCopy as Ausmelt).Size = base.Size;
            (shallowCopy as Ausmelt).equipmentType = equipmentType;
            (shallowCopy as Ausmelt).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as Ausmelt).pTagControlPointOffset = pTagControlPointOffset;
        }

        #endregion

        #region Properties - Appearance

        /// <summary>
        /// Fixed names; both properties are hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "Ausmelt"; }
        }

        [Browsable(false)]
        public override string Description
        {
            get { return "Ausmelt"; }
        }

        /// <summary>
        /// Text shown in block mode. Setting a different value raises the changing and changed
        /// events around the change and redraws the element.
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
            get { return base.Text; }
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
        /// Switches between the block and the vessel drawing, and redraws only when the value
        /// changes.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement()]
        public bool DrawAsBlock
        {
            get { return drawAsBlock; }
            set
            {
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Stores a string with change events and no redraw; nothing else in this class reads it.
        /// </summary>
        [InvalidateOnChanged(true)]
        [Category("Custom Properties")]
        [Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            get { return undoableProperty; }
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
        /// Follows the same pattern as Text: the base value changes between the two events, and a
        /// redraw follows.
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
            get { return base.Visible; }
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
        /// Compares with the current style before replacing it, so assigning the same object raises
        /// no events.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement()]
        public new Style Style
        {
            get { return base.Style; }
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

        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement()]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }

        /// <summary>
        /// Setting a new size raises the events and redraws the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement()]
        public new Size2D Size
        {
            get { return base.Size; }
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

        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement()]
        public new float Opacity
        {
            get { return base.Opacity; }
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
        /// The events name the property "Pinpoint", so listeners must match that spelling.
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement()]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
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

        #endregion

        #region Properties - ProcessUnit

        /// <summary>
        /// The base collection, which OnAddToDiagram fills.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement()]
        public new ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
        }

        /// <summary>
        /// Raises both events on every assignment, even when the value is unchanged. The value is
        /// shown on the design criteria sheet.
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Replaces the design point without events and without changing designPoints or
        /// ConnectionPoints.
        /// </summary>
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
        /// Replaces the collection without events. SerializeObjectInfo saves whatever collection is
        /// held here.
        /// </summary>
        [Category("Process Unit")]
        [CycadElement()]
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
        /// Also copies the new value's HeatTransferEquipment into heatTransferEquipment, which the
        /// archive and the design criteria sheet read.
        /// </summary>
        [Category("EnergyBalance")]     
        [CycadElement()]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            get { return heatTransfer; }
            set
            {
                if (heatTransfer != value)
                {
                    RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    heatTransferEquipment = heatTransfer.HeatTransferEquipment;
                    Invalidate();
                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        [Category("EnergyBalance")]     
        [CycadElement()]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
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
        /// Stores the list and passes the same list to the heating fluid. The cooling fluid is not
        /// updated here, and the design point gets the list in OnAddToDiagram.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set
            {
                componentsList = value;
                if (heatingFluid != null)
                {
                    heatingFluid.ComponentList = value;
                }
            }
        }

        /// <summary>
        /// Returns the field as it is, null included; the events use the name "Selected".
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                if (selectedList != null)
                {
                    return selectedList;
                }
                else
                {
                    return null;
                }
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

        [Description("Set whether the unit is to be calculated.")]
        [CycadElement()]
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
        /// Set without events and shown read-only.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement()]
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
        /// The getter recomputes the value each time as the second dot-separated part of ToString()
        /// and stores it in processType, overwriting anything set through the setter. For example,
        /// a ToString of "DorvoTec.Ausmelt" gives "Ausmelt".
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement()]
        public string ProcessType
        {
            get
            {
                string temp = this.ToString();
                string[] type = new string[] { "", "" };
                type = temp.Split('.');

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
        /// Tag text that DrawText draws at the tag control point. Changing it redraws the element
        /// but raises no events.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement()]
        [Editor(typeof(Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]

        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement()]
        [Editor(typeof(Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]

        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement()]
        [Editor(typeof(Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]

        public string EquipmentType
        {
            get { return equipmentType; }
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
        /// Saved and cloned, and changed without events or a redraw.
        /// </summary>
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
        /// Raises both the property events and the size-position events around the change; the
        /// property event name is "pTagControlPoint".
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("Position of the TagControlPoint")]
        [InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                Point2D loc = value;
                if (pTagControlPointLocation != loc)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = loc;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// Adds the tag handle after the base handles. Its location is answered by
        /// GetElementPointLocationCallback, which the next method enables for it.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection pts = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Offset, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            pts.Add(pTagControlPoint);

            return pts;
        }

        /// <summary>
        /// Enables callbacks for the tag handle only; other points defer to the base.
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
        /// Reports the stored tag location for the tag handle.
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
        /// Allows every point to move by any offset and leaves the offset unadjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint,
            ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag handle is handled here; other points are left as they are.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                Point2D loc = EquipmentTagControlPoint;
                loc.Offset((Point2D)offset);
                // The offset is set from the new location before the location is stored, so
                // OnSizePositionChanged, which rebuilds the location as centre plus offset, keeps
                // the tag where it was dropped. For example, a centre of (1, 2) and a tag dropped
                // at (1.2, 3.5) give an offset of (0.2, 1.5).
                pTagControlPointOffset.X = loc.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = loc.Y - this.BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = loc;
            }
        }

        /// <summary>
        /// Sets each stream point's offset from the body size to match the outline DrawShape draws.
        /// r1 is the x of the lower body's right wall and R4 is the depth of the left shoulder
        /// below the top; for the default 1.25 × 2.5 inch size, r1 = 1.0 in and R4 = 0.3125 in.
        /// </summary>
        void PositionConnectionPoints()
        {
            MeasurementUnit height = new MeasurementUnit();
            height = this.BoundingRectangle.Height;
            MeasurementUnit width = new MeasurementUnit();
            width = this.BoundingRectangle.Width;

            MeasurementUnit r1 = new MeasurementUnit();
            MeasurementUnit r2 = new MeasurementUnit();

            MeasurementUnit R3 = new MeasurementUnit();
            MeasurementUnit R4 = new MeasurementUnit();
            r1 = 0.8 * width;
            r2 = 0.5 * height;
            R3 = 0.1 * height;
            R4 = 0.125 * height;
            Point2D pt = new Point2D();

            // The three inlets sit at the shoulder height R4, at 1/8, 2/8 and 3/8 of r1. With r1 =
            // 1.0 in they land at x = 0.125, 0.25 and 0.375 in. pt is reset to zero for each point
            // so values never carry over.
            if (input1 != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Inches);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);

                pt.Y = pt.Y + R4;
                pt.X = pt.X + (r1 / 2 / 4);
                input1.PositionType = ElementPointPositionType.None;
                input1.Offset = new Point2DExtended(pt);
            }

            if (input2 != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Inches);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);

                pt.Y = pt.Y + R4;
                pt.X = pt.X + (r1 / 2 / 4) * 2;
                input2.PositionType = ElementPointPositionType.None;
                input2.Offset = new Point2DExtended(pt);
            }

            if (input3 != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Inches);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);

                pt.Y = pt.Y + R4;
                pt.X = pt.X + (r1 / 2 / 4) * 3;
                input3.PositionType = ElementPointPositionType.None;
                input3.Offset = new Point2DExtended(pt);
            }

            // The gas inlet is at x = r1/2, the same x as the centre of the lance DrawShape draws,
            // which is 0.5 in for the default size.
            if (gasIn != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Relative);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);
                pt.Y = pt.Y ;
                pt.X = pt.X + r1/2 ;
                gasIn.PositionType = ElementPointPositionType.None;
                gasIn.Offset = new Point2DExtended(pt);
            }
            // The vent is at x = 0.775 × width, on the raised top between 0.6 and 0.95 of the
            // width; this is 0.96875 in for a 1.25 in width.
            if (gasOut != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Relative);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);


                pt.Y = pt.Y ;
                pt.X = pt.X + ((width * 1.55) / 2);
                gasOut.PositionType = ElementPointPositionType.None;
                gasOut.Offset = new Point2DExtended(pt);
            }

            // Both outputs use the Center position type with x = -(width - r1), which is -0.25 in
            // by default. The metal outlet is 0.25 × height down (0.625 in) and the slag outlet is
            // 0.125 × height down (0.3125 in).
            if (output1 != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Inches);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);

                pt.Y = pt.Y + height * 0.25;
                pt.X = pt.X - (width - r1);
                output1.PositionType = ElementPointPositionType.Center;
                output1.Offset = new Point2DExtended(pt);
            }

            if (output2 != null)
            {
                pt.Y = new MeasurementUnit(0d, MeasurementUnitType.Inches);
                pt.X = new MeasurementUnit(0d, MeasurementUnitType.Inches);

                pt.Y = pt.Y + height * 0.125;
                pt.X = pt.X - (width - r1);
                output2.PositionType = ElementPointPositionType.Center;
                output2.Offset = new Point2DExtended(pt);
            }
        }

        /// <summary>
        /// Runs when the element joins a document. It shares componentsList with the design point,
        /// attaches the stream points, places the tag and sets the point offsets.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            designpt.ComponentsList = componentsList;

            // Points are added only to an empty collection, so a repeated call or an element that
            // already has points gets no duplicates. The order of the calls fixes each point's
            // index.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(input3);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(gasIn);
                ConnectionPoints.Add(gasOut);
                ConnectionPoints.Add(designpt);
            }

            Point2D temp = this.BoundingRectangle.Center;
            // A tag not yet placed goes 0.75 × height below the centre; a placed one is kept.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            // For example, a centre y of 1.25 and a height of 2.5 in give an offset of 1.875 in,
            // so the tag sits at y = 3.125, which is 0.625 in beyond the bottom edge at 2.5.
            temp.Offset(pTagControlPointOffset);
            pTagControlPointLocation = temp;
            // Offsets come from the bounding size at this moment; OnSizePositionChanged later
            // moves only the tag.
            PositionConnectionPoints();
        }

        /// <summary>
        /// After the base handles the change and the size check below runs, this places the tag at
        /// centre plus offset, so the tag follows moves and resizes at the same relative spot.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // Sizes still in pixels (not sized yet) are replaced by a 1.25 × 2.5 inch size, the same 1:2
            // width-to-height shape the outline is drawn for.
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(
                    new MeasurementUnit(1.25, MeasurementUnitType.Inches),
                    new MeasurementUnit(2.5, MeasurementUnitType.Inches)
                    );
            }
            // For example, a centre of (3, 4) and an offset of (0, 1.875) give a tag location of
            // (3, 5.875).
            Point2D tempEquipTagLoc = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            tempEquipTagLoc.X = tempEquipTagLoc.X + pTagControlPointOffset.X;
            tempEquipTagLoc.Y = tempEquipTagLoc.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = tempEquipTagLoc;
        }

        #endregion
        #region Properties - Calculation

        /// <summary>
        /// Saved and cloned, and changed without events.
        /// </summary>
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

        /// <summary>
        /// Returns the fixed text "Reactions" and has no setter; edits go through the reaction
        /// editor attached to the property.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]       
        public string Reactions
        {
            get { return reactions; }
        }

        /// <summary>
        /// Uses the same arrangement for separations, with its own editor.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("The fraction of material made in the reactor that reports to the slag. This means that "
             + "the reactions are calculated first, and then the separations are calculated.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UISeparationEventEditor), typeof (System.Drawing.Design.UITypeEditor))]

        public string Separations
        {
            get { return separations; }
        }

        /// <summary>
        /// Returns the field, null included. Replacing it raises events named "ReactionList".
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

        [Browsable(false)]
        public ArrayList SeparationsList
        {
            get
            {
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
                if (separationsList != value)
                {
                    RaisePropertyChangingEvent("SeparationsList", true);
                    separationsList = value;
                    RaisePropertyChangedEvent("SeparationsList", true);
                }
            }
        }

        /// <summary>
        /// Replacing the object raises events; changing its members through the returned object
        /// does not.
        /// </summary>
        [Category("Calculation")]
        [Description("Ausmelt Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public VolumeAndUnit Volume
        {
            get { return volume; }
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

        [Category("Vessel")]
        [Description("Ausmelt vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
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

        [Category("Operating Conditions")]
        [Description("Ausmelt Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public TemperatureAndUnit Temperature
        {
            get { return temperature; }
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

        [Category("Operating Conditions")]
        [Description("Ausmelt Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public PressureAndUnit Pressure
        {
            get { return pressure; }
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

        [Category("EnergyBalance")]     
        [CycadElement()]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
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

        [Category("EnergyBalance")]     
        [CycadElement()]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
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
        /// The events use the name "Fines"; the Percentage and Unit of this object are the parts
        /// exported.
        /// </summary>
        [Category("Calculation")]
        [Description("Percentage of the product that is generated as fines as is carride in the gas exit.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public ValueAndPercentage FinesCarryover
        {
            get { return finesCarryover; }
            set
            {
                if (finesCarryover != value)
                {
                    RaisePropertyChangingEvent("Fines", true);
                    finesCarryover = value;
                    RaisePropertyChangedEvent("Fines", true);
                }
            }
        }


        /// <summary>
        /// A plain field and property: it is not saved, cloned or exported, and it is set without
        /// events.
        /// </summary>
        Reaction reactionSingle = null;
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get { return reactionSingle; }
            set { reactionSingle = value; }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the body in one of two ways chosen by drawAsBlock; DrawText draws the equipment
        /// tag separately.
        /// </summary>
        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {          
            // Block mode fills and outlines the bounding rectangle, then renders Text laid out
            // over the whole rectangle.
            if (drawAsBlock)
            {
                IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(
                    engine, BoundingRectangle);
                IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(
                    engine, BoundingRectangle);

                IxdaLio.CycadDOM.IRenderGraphics graphics = engine.Graphics;
                Angle angle = new Angle(
                    0, AngleUnitType.Degrees
                    );

                Geometry2D.IGeometryPrimitive prim = null;
                Point2D center = new Point2D();
                // The graphics state is saved before the transform is set and restored after the
                // text, so the transform does not affect later drawing.
                IxdaLio.CycadDOM.IRenderGraphicsState oldState =
                    graphics.SaveState();
                Geometry2D.TransformOperationQueue queue =
                        new Geometry2D.TransformOperationQueue();

                IxdaLio.CycadDOM.Geometry2D.ParagraphText text =
                        new IxdaLio.CycadDOM.Geometry2D.ParagraphText(Text, Rectangle2D.Empty);

                if (text != null)
                {
                    Size2D newSize = IxdaLio.CycadDOM.Rendering.MeasureString(engine, text.Text);
                    Rectangle2D rect = new Rectangle2D(
                    BoundingRectangle.Center.X - newSize.Width / 2,
                    BoundingRectangle.Center.Y - newSize.Height / 2,
                    newSize.Width, newSize.Height);

                    // The text box first covers the element's bounding rectangle, and its centre
                    // becomes the rotation point.
                    text.BoundingRectangle = BoundingRectangle;
                    center = text.BoundingRectangle.Center;

                    // A rotation of zero degrees about the text centre leaves the text upright.
                    queue.Enqueue(new Geometry2D.TransformRotate(angle, center));
                    graphics.Transform = queue.GetCompositeMatrix(
                        graphics.UnitType);

                    Point2D tcenter = new Point2D();
                    tcenter.X = text.BoundingRectangle.Center.X;
                    tcenter.Y = text.BoundingRectangle.Center.Y;
                    // The centre goes through the element's transform, and a rectangle the size of
                    // the element is built around it before conversion to page coordinates.
                    tcenter = this.GetTransformedPoint(tcenter);
                    Rectangle2D tbounds = new Rectangle2D(
                        tcenter.X - BoundingRectangle.Width / 2,
                        tcenter.Y - BoundingRectangle.Height / 2,
                        BoundingRectangle.Width,
                        BoundingRectangle.Height);
                    text.BoundingRectangle = tbounds;
                    prim = CoordinateConverter.WorldToPage(this, text);
                    prim.RenderFill(graphics);
                }
                graphics.RestoreState(oldState);
            }
            else
            {
                MeasurementUnit width = new MeasurementUnit();
                width = BoundingRectangle.Width;
                MeasurementUnit height = new MeasurementUnit();
                height = BoundingRectangle.Height;
                MeasurementUnit r3 = new MeasurementUnit();
                // r3 is one tenth of the height and sets the depth of the arc at the bottom.
                r3 = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 10;

                #region body outline

                MeasurementUnit r1 = new MeasurementUnit();
                MeasurementUnit r2 = new MeasurementUnit();

                MeasurementUnit R3 = new MeasurementUnit();
                MeasurementUnit R4 = new MeasurementUnit();
                // For a 1.25 × 2.5 inch body these give r1 = 1.0 in, r2 = 1.25 in, R3 = 0.25 in
                // and R4 = 0.3125 in, with r3 = 0.25 in.
                r1 = 0.8 * width;
                r2 = 0.5 * height;
                R3 = 0.1 * height;
                R4 = 0.125 * height;

                
                // p1 (top left) and p3 (bottom left) anchor the outline.
                Point2D p1 = new Point2D();
                p1.Y = BoundingRectangle.Top;
                p1.X = BoundingRectangle.Left;
                Point2D p2 = new Point2D();
                p2.Y = BoundingRectangle.Top;
                p2.X = BoundingRectangle.Right;
                Point2D p3 = new Point2D();
                p3.Y = BoundingRectangle.Bottom;
                p3.X = BoundingRectangle.Left;

                Point2D p4 = new Point2D();
                p4.Y = BoundingRectangle.Bottom;
                p4.X = BoundingRectangle.Right;

                // The arc's box spans r1 across the bottom and is r3 high, so the arc joins x =
                // left and x = left + r1 at height - r3.
                Rectangle2D rect = new Rectangle2D(p3.X, p3.Y - r3, r1, r3);
                
                 Point2D point1 = new Point2D();
                 Point2D point2 = new Point2D();

                // The segments run from the left shoulder across to half width, up to the top at
                // 0.6 width, across to 0.95 width, down to the right edge at R4, down the edge by
                // R3, in to (r1, r2) and down to height - r3. For the default size the path is (0,
                // 0.3125), (0.625, 0.3125), (0.75, 0), (1.1875, 0), (1.25, 0.3125), (1.25,
                // 0.5625), (1.0, 1.25), (1.0, 2.25).
                point1.Y = p1.Y + R4;
                point1.X = p1.X;
                point2.Y = p1.Y + R4;
                point2.X = p1.X + width * .5;
                Line line0 = new Line(point1, point2);

                point1.Y = p1.Y + R4;
                point1.X = p1.X + width * .5;
                point2.Y = p1.Y;
                point2.X = p1.X + width * .6;
                Line line1 = new Line(point1, point2);

                point1.Y = p1.Y;
                point1.X = p1.X + width * .6;
                point2.Y = p1.Y;
                point2.X = p1.X + width * .95;
                Line line2 = new Line(point1, point2);

                point1.Y = p1.Y;
                point1.X = p1.X + width * .95;
                point2.Y = p1.Y + R4;
                point2.X = p1.X + width;
                Line line3 = new Line(point1, point2);

                point1.Y = p1.Y + R4;
                point1.X = p1.X + width;
                point2.Y = p1.Y + R4 + R3;
                point2.X = p1.X + width;
                Line line4 = new Line(point1, point2);

                point1.Y = p1.Y + R4 + R3;
                point1.X = p1.X + width;
                point2.Y = p1.Y + r2;
                point2.X = p1.X + r1;
                Line line5 = new Line(point1, point2);

                point1.Y = p1.Y + r2;
                point1.X = p1.X + r1;
                point2.Y = p1.Y + height - r3;
                point2.X = p1.X + r1;
                Line line6 = new Line(point1, point2);

                // The arc from 0 to 180 degrees within rect spans the bottom between x = r1 and x
                // = left.
                Arc arc = new Arc(rect, 0, 180);

                point1.Y = p1.Y + height - r3;
                point1.X = p1.X;
                point2.Y = p1.Y + R4;
                point2.X = p1.X;
                // line7 returns up the left side from height - r3 to R4, ending where line0
                // starts.
                Line line7 = new Line(point1, point2);

                // Segments are appended in outline order so that each starts where the previous
                // one ends; CloseFigure then ends the figure.
                Polyspline poly = new Polyspline();
                poly.AddToTail(line0);
                poly.AddToTail(line1);
                poly.AddToTail(line2);
                poly.AddToTail(line3);
                poly.AddToTail(line4);
                poly.AddToTail(line5);
                poly.AddToTail(line6);
                poly.AddToTail(arc);
                poly.AddToTail(line7);
                poly.CloseFigure(engine);
                #endregion

                // The fill is drawn first so the outline stays visible on top.
                IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, poly);
                IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, poly);

                // The lance is drawn with a 0.5 mm outline style, which is disposed at the end of
                // the using block.
                using (Style newStyle = new Style())
                {
                    MeasurementUnit um = new MeasurementUnit(.5, MeasurementUnitType.Millimeter);
                    newStyle.OutlineProperties.Weight = new LineWeight(um);
                    engine.Graphics.SetStyle(newStyle);

                    #region lance

                    MeasurementUnit widthLance = new MeasurementUnit();
                    MeasurementUnit heightLance = new MeasurementUnit();

                    // The lance is width/20 wide and height - 2·r3 tall, hanging from the top and
                    // centred on x = left + r1/2. For the default size it is 0.0625 in wide and
                    // 2.0 in tall.
                    widthLance = width / 20;
                    heightLance = height - r3 * 2;

                    IxdaLio.CycadDOM.Geometry2D.Rectangle2D rectLance =
                new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(p1.X + r1 / 2 - widthLance / 2, p1.Y, widthLance, heightLance);
                    IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, rectLance);
                    IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, rectLance);

                    #endregion
                }
            }
            
        }

        /// <summary>
        /// Draws the tag only when it is neither empty nor a single space.
        /// </summary>
        protected override void DrawText(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }

        /// <summary>
        /// Draws the equipment tag as text centred on the tag control point with a rectangle around
        /// it, using the element's font with near horizontal alignment.
        /// </summary>
        void RotateTag(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            using (IxdaLio.CycadDOM.Style tagStyle = new IxdaLio.CycadDOM.Style())
            {
                tagStyle.TextProperties.VerticalAlignment = default(IxdaLio.CycadDOM.VerticalAlignment);
                tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                tagStyle.OutlineProperties.Weight = LineWeight.Thin;

                // A new Font built from the element style's name, size and style is set on the tag
                // style and disposed when drawing ends.
                using (Font labelFont = new Font(Style.TextProperties.Font.Name,
                                                 Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    tagStyle.TextProperties.Font = labelFont;

                    engine.Graphics.SetStyle(tagStyle);

                    IxdaLio.CycadDOM.IRenderGraphics graphics = engine.Graphics;

                    IxdaLio.CycadDOM.Geometry2D.ParagraphText text =
                            new IxdaLio.CycadDOM.Geometry2D.ParagraphText("", Rectangle2D.Empty);

                    text.Text = equipmentTag ;
                    Size2D newSize = IxdaLio.CycadDOM.Rendering.MeasureString(engine, equipmentTag);
                    // The box is the measured tag size centred on the tag point. For example, a
                    // 0.8 × 0.2 inch tag at (2, 3) gives a box starting at (1.6, 2.9).
                    text.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - newSize.Width / 2,
                        EquipmentTagControlPoint.Y - newSize.Height / 2, newSize.Width, newSize.Height);

                    Angle angle = new Angle(
                    0, IxdaLio.CycadDOM.Measurement.AngleUnitType.Degrees
                    );

                    Geometry2D.IGeometryPrimitive prim = null;
                    IxdaLio.CycadDOM.IRenderGraphicsState oldState = graphics.SaveState();
                    Geometry2D.TransformOperationQueue queue = new Geometry2D.TransformOperationQueue();

                    Point2D temp = new Point2D();
                    if (text != null)
                    {
                        // The zero-degree rotation is about the box centre in page coordinates.
                        temp = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                        queue.Enqueue(new Geometry2D.TransformRotate(
                            angle, temp));
                        graphics.Transform = queue.GetCompositeMatrix(
                            graphics.UnitType);
                        // The box outline uses a 0.5 mm weight.
                        graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.5, MeasurementUnitType.Millimeter));
                        prim = CoordinateConverter.WorldToPage(this, text);
                        prim.RenderFill(graphics);
                        prim = CoordinateConverter.WorldToPage(this, text.BoundingRectangle);
                        prim.RenderOutline(graphics);
                        // Restoring the state drops the transform and the weight set above.
                        graphics.RestoreState(oldState);
                    }
                }
            }
        }

        #endregion

        #region New ILCxxx
        /// <summary>
        /// Rebuilds separationsList from componentsList and returns the same list object. A
        /// separation matching a component by ChemicalFormulaName and State is kept, one with no
        /// matching component is dropped, and each component without a separation gets a new
        /// Separation.
        /// </summary>
        public ArrayList UpdateComponentsList()
        {
            bool match = false;
            int count1 = -1;
            int i = 0;
            int j = 0;
            ArrayList temp = new ArrayList();

            // Check to see if we have a separations list already. 
            for (i = 0; i < separationsList.Count; ++i)
            {
                temp.Add(separationsList[i]);
            }

            // The list is cleared after copying, so the rebuild starts empty while temp holds the
            // old items.
            separationsList.Clear();

            // If we do not have the list yet, build a def. one.
            if (temp.Count == 0)
            {
                // With no old separations, every component gets a default Separation built with
                // "0.0" and an empty string, so the next pass matches all of them.
                for (i = 0; i < componentsList.Count; ++i)
                {
                    temp.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName,
                        ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component,
                    "0.0", ""));
                }
            }

            // Pass one adds, for each component, the first old separation with the same formula
            // name and state. Kept items therefore take component order, unmatched old items are
            // dropped, and a component listed twice adds its separation twice.
            for (i = 0; i < componentsList.Count; ++i)
            {
                match = false;
                for (j = 0; j < temp.Count; ++j)
                {
                    if (((Separation)temp[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName &&
                        ((Separation)temp[j]).State == ((ProcessComponent)componentsList[i]).State)
                    {
                        match = true;
                        break;
                    }
                    match = false;
                }
                if (match)
                {
                    separationsList.Add(temp[j]);
                }
            }

            // Pass two inserts a new Separation for each component that is still unmatched. For
            // example, components [A, B, C] and old separations [C, A] give [A, C] after pass one;
            // B then fails against A and C, count1 becomes 1, and the list becomes [A, B, C].
            for (i = 0; i < componentsList.Count; ++i)
            {
                match = false;
                count1 = 0;
                for (j = 0; j < separationsList.Count; ++j)
                {
                    if (((Separation)separationsList[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName &&
                        ((Separation)separationsList[j]).State == ((ProcessComponent)componentsList[i]).State)
                    {
                        match = true;
                        break;
                    }
                    match = false;
                    // count1 is set to i whenever a separation fails to match and stays 0 when the
                    // list is empty, so a new separation goes in at the component's own index or
                    // at 0.
                    count1 = i;
                }
                if (!match)
                {
                    separationsList.Insert(count1, new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName,
                        ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component,
                        "0.0", ""));

                }
            }

            // Returns the field itself, so the caller's list and the unit's list are the same
            // object.
            return separationsList;
        }

        /// <summary>
        /// Appends a ParameterList element to node holding, in order: tag, type, volume,
        /// conditions, energy balance, fines carryover, the separations, an EnergyBalanceList child
        /// and the reactions. The elements are created from node's owner document.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            XmlElement parameterNode = node.OwnerDocument.CreateElement("ParameterList");

            CycadXml cycXml = new CycadXml();
            cycXml.AppendXmlNode(parameterNode, "EquipmentTag", equipmentTag);
            // Uses the processType field as stored; it is refreshed only when the ProcessType
            // getter or setter runs.
            cycXml.AppendXmlNode(parameterNode, "Type", processType);

            cycXml.AppendXmlParameterUtilNode(parameterNode, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            cycXml.AppendXmlParameterNode(parameterNode, "Temperature", Temperature.Temperature, Temperature.Unit);
            cycXml.AppendXmlParameterNode(parameterNode, "Pressure", Pressure.Pressure, Pressure.Unit);
            cycXml.AppendXmlParameterNode(parameterNode, "Energy Balance", energyBalance.ToString(), "");

            cycXml.AppendXmlParameterNode(parameterNode, "Fines Carryover", finesCarryover.Percentage, "");

            // The Separation, HeatTransfer and EnergyLoss instances created here only serve to
            // call their XML writers; the data written are the unit's own lists and fields.
            Separation sep = new Separation();
            sep.XmlWriteSeparations(separationsList, parameterNode);

            XmlElement parameterNode1 = parameterNode.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml cycXml1 = new CycadXml();

            cycXml.AppendXmlParameterNode(parameterNode1, "Energy Balance", energyBalance.ToString(), "");
            cycXml.AppendXmlParameterNode(parameterNode1, "Heat Duty",
                heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

            HeatTransfer ht = new HeatTransfer();
            ht.XmlHeatTransfer(heatTransfer, parameterNode1);

            EnergyLoss el = new EnergyLoss();
            el.XmlHeatLoss(heatloss, parameterNode1);

            // The energy balance group is attached before the reactions, so it appears ahead of
            // them within ParameterList.
            parameterNode.AppendChild(parameterNode1);
            reactionExtList.XmlWriteReactions(parameterNode);

            node.AppendChild(parameterNode);
        }

        /// <summary>
        /// Fills one spreadsheet row starting one column right of col with type, volume,
        /// temperature, pressure, volume flow, design volume, materials, mass in, mass out, their
        /// difference and heat duty. With col = 0 these land in columns 1 to 11, and the row is
        /// returned unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            int col1 = col;
            int row1 = row;
            col1++;

            // An empty equipmentType is replaced by processType in the field itself, so the
            // fallback remains after this call.
            if (equipmentType == "")
            {
                equipmentType = processType ;
            }
            shv.Cells[row1, col1].Text = equipmentType ;
            col1++;
            shv.Cells[row1, col1].Text = Volume.Volume + ", " + Volume.Unit;
            col1++;
            shv.Cells[row1, col1].Text = Temperature.Temperature + ", " + Temperature.Unit;
            col1++;
            shv.Cells[row1, col1].Text = Pressure.Pressure + ", " + Pressure.Unit;
            col1++;
            shv.Cells[row1, col1].Text = VolumeToUnit();
            col1++;
            shv.Cells[row1, col1].Text = VolumeDesignToUnit();
            col1++;
            shv.Cells[row1, col1].Text = MaterialsOfConstruction.ToString() ;
            col1++;

            double inTotal = 0;
            double outTotal = 0;
 

            // All three mass cells share one number format with four decimal places.
            FarPoint.Win.Spread.CellType.NumberCellType cell =
              new FarPoint.Win.Spread.CellType.NumberCellType();
            cell.DecimalPlaces = 4;

            inTotal = MassToUnit();
            shv.Cells[row1, col1].Value = MassToUnit();
            shv.Cells[row1, col1].CellType = cell;
            col1++;

            outTotal = MassFromUnit() ;
            shv.Cells[row1, col1].Value = outTotal;
            shv.Cells[row1, col1].CellType = cell;
            col1++;
            // Shows mass out minus mass in; for example, 9.5 out and 10 in show -0.5.
            shv.Cells[row1, col1].Value = outTotal - inTotal;
            shv.Cells[row1, col1].CellType = cell;

            col1++;
            shv.Cells[row1, col1].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

          
            return row1;
        }

        /// <summary>
        /// Each of these helpers creates a new flow calculator and passes this unit to it.
        /// </summary>
        double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit meProc = new MassAndEnergyFlowsProcessUnit() ;
            return meProc.MassToUnit(this);
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit meProc = new MassAndEnergyFlowsProcessUnit();
            return meProc.MassFromUnit(this);
        }

        string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit meProc = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            // The format string is "{0:f2}", so 3.14159 with units "m3" gives "3.14, m3".
            string temp = "{0:f" + decimalPlaces.ToString() + "}";
            double value1 = meProc.VolumeToUnit(this);
            string units =meProc.ProcessStreamVolumeUnits();
            return string.Format(temp, value1) +
                ", " + units;
        }

        string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit meProc = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            string temp = "{0:f" + decimalPlaces.ToString() + "}";
            double value1 =  meProc.VolumeDesignToUnit(this);
            string units = meProc.ProcessStreamVolumeUnits();
            return string.Format(temp, value1) +
                ", " + units;
        }

        /// <summary>
        /// Writes the unit's design criteria from row + 2 downward in columns 1, 3 and 4. It covers
        /// an Equipment section, Operating Conditions and a Mass Balance section with fines
        /// carryover, then the reactions and separations, and returns one past the row
        /// WriteSeparationPDC returns.
        /// </summary>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            int row1 = 0;

            row1 = row;
            row1++;
            row1++;

            // Section headings get an underlined 8-point Segoe UI font. With row = r, the headings
            // land on r + 2, r + 9 and r + 13, and fines carryover lands on r + 15.
            pdc.Cells[row1, 1].Font = new System.Drawing.Font("Segoe UI",8, FontStyle.Underline);
            pdc.Cells[row1, 1].Text = "Equipment";

            row1++;
            pdc.Cells[row1, 1].Text = "Type";

            if (equipmentType == "")
            {
                equipmentType = processType ;
            }
            pdc.Cells[row1, 3].Text = equipmentType;

            row1++;
            pdc.Cells[row1, 1].Text = "Number of units";
            pdc.Cells[row1, 3].Text = numberOf.ToString() ;
            row1++;

            pdc.Cells[row1, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[row1, 3].Text = heatTransferEquipment.ToString();
            row1++;

            pdc.Cells[row1, 1].Text = "Volume";
            pdc.Cells[row1, 3].Text = Volume.Volume;
            pdc.Cells[row1, 4].Text = Volume.Unit;
            row1++;

            pdc.Cells[row1, 1].Text = "Materials Of Construction";
            pdc.Cells[row1, 3].Text = materialsOfConstruction.ToString();

            row1++;
            row1++;

            pdc.Cells[row1, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[row1, 1].Text = "Operating Conditions";
            
            row1++;
            pdc.Cells[row1, 1].Text = "Temperature";
            pdc.Cells[row1, 3].Text = Temperature.Temperature;
            pdc.Cells[row1, 4].Text = Temperature.Unit;
            row1++;

            pdc.Cells[row1, 1].Text = "Pressure";
            pdc.Cells[row1, 3].Text = Pressure.Pressure;
            pdc.Cells[row1, 4].Text = Pressure.Unit;
            
            row1++;
            row1++;

            pdc.Cells[row1, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[row1, 1].Text = "Mass Balance";
            
            row1++;
            row1++;

            pdc.Cells[row1, 1].Text = "Fines Carryover";
            pdc.Cells[row1, 3].Text = finesCarryover.Percentage;
            pdc.Cells[row1, 4].Text = finesCarryover.Unit;


            // Values and units in columns 3 and 4 are right-aligned for every row from row to the
            // fines carryover row, before the reactions and separations are added below.
            for (int i = row; i <= row1; ++i)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }


            Reaction rx = new Reaction();
            // Reactions start at the fines carryover row, and the row returned is where the
            // separations start.
            row1 = reactionExtList.WriteReactionsPDC(row1, pdc, reactionExtList.ReactionList);

            Separation sx = new Separation();
            row1 = sx.WriteSeparationPDC(row1, pdc, separationsList);
            
            row1++;

            return row1;

        }
        #endregion       

        #region IInlineEditableText Members
        /// <summary>
        /// In-place text editing is turned off; Text changes go through the Text property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

        #endregion
    }
}
