/*
 * Defines the diagram element for a pond process unit. It draws the pond outline with its tag and
 * holds the unit's settings: reactions, volume, temperature, pressure, energy balance,
 * evaporation, lid and material. It writes those settings to a versioned archive, to XML and to
 * spreadsheet rows. When it is added to a diagram, OnAddToDiagram creates six ports plus the
 * design point, places the yellow tag handle and spaces the ports out. Later,
 * OnSizePositionChanged and MoveElementPointCallback keep the tag at a stored offset from the
 * bounding box center. SerializeObjectInfo and DeserializeObjectInfo must visit the same fields in
 * the same order, and the reader gates newer fields on the file version.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

using System.Xml;
using FarPoint.Win.Spread;

#endregion // Using Directives

// ------------------------------------------------------

namespace DorvoTec
{
    /// <summary>
    /// Defines a Cycad Element for Process unit Pond 
    /// </summary>
    #region Class Code Guide
    //---------------------------------------------------------
    // Class Code Guide
    // <Overrides>                         // Serialize and Deserialize and CloneInternals
    // <Properties>                        // Default Properties on Tool (black Circle)
    // <Data Members>                      // Variables to hold properties
    // <Constructors>                      // 
    // <Operations>                        // New for this Type 
    // <Support Methods And Properties>    // Add new Internals here
    // ------------------------------------------------------
    [Serializable]
    [CustomElementType("Pond", "Sam", "Old Library")]
    [System.ComponentModel.Description("Pond")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class Pond : Custom2DElement
                          , IProcessUnit
                          , IReactor
                          , IDesignPointContainer
                          , IProcessUnitResults
                          , IProcessUnitResultsExtended
                          , IVolume
                          , IEvaporationRate
    #endregion
    {
        #region <Data Members>
        /// <summary>
        /// Exposed only through ReactionSingle. It is not written to the archive and not copied by
        /// CloneInternals.
        /// </summary>
        private Reaction reactionSingle;
        /// <summary>
        /// Created only by DeserializeObjectInfo, and only when a saved count is above zero.
        /// Otherwise it stays null, and SerializeObjectInfo writes a count of 0 for it.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;
        /// <summary>
        /// Set in the parameterless constructor with designpt as its only item. The deserialization
        /// path fills it from the archive instead, because the archive constructor does not run
        /// that body.
        /// </summary>
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Created lazily in BuildControlPoints. The callbacks below recognise it by reference
        /// equality, so this exact instance must be reused across rebuilds.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the bounding box center. It is shared by OnAddToDiagram,
        /// OnSizePositionChanged, MoveElementPointCallback and DeserializeObjectInfo. It is never
        /// archived; it is rebuilt from pTagControlPointLocation on load.
        /// </summary>
        private Point2D pTagControlPointOffset;
        private bool active = true;
        /// <summary>
        /// Fixed text shown as the value of the Reactions property, which opens the reaction
        /// editor.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        /// <summary>
        /// The reaction data that is archived, cloned, written to XML and written to the design
        /// criteria sheet. Pre-2.0.0 archives append into this initial instance.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Shared by reference with heatTransfer through the ComponentsList setter and with
        /// designpt in OnAddToDiagram.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        private PowerAndUnit motorPower = new PowerAndUnit();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eLid lid = eLid.Open;
        private eReactorModel reactorModel = eReactorModel.Extent;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private EnergyLoss heatloss = new EnergyLoss();
        private HeatTransfer heatTransfer = new HeatTransfer();
        /// <summary>
        /// The six ports below are added to ConnectionPoints only by OnAddToDiagram.
        /// PositionConnectionPoints gives them their offsets.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Inlet1");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Inlet2");
        private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Inlet3");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Main Outlet");
        private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Gas In");
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Vent");
        /// <summary>
        /// The same instance goes into designPoints in the constructor and into ConnectionPoints in
        /// OnAddToDiagram. It is also archived on its own after the collection.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");
        /// <summary>
        /// Stays -1 until something assigns ProcessUnitID. It is archived but not copied by
        /// CloneInternals.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Starting tag location in world units. OnAddToDiagram replaces it with the bounding box
        /// center plus the offset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.World);
        /// <summary>
        /// Archived only by files newer than 1.0.0.0. Older files keep this default of 1.
        /// </summary>
        private int numberOf = 1;
        #endregion // <Data Members>

        #region <Constructors>
        public Pond() : base()
        {
            // Sets a 0.75 pt outline weight on the element's own style. DrawShape later draws the
            // ripples with a separate 0.5 pt style.
            MeasurementUnit mu = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            this.Style.OutlineProperties.Weight = new LineWeight(mu);
            designPoints = new ConnectionPointCollection(this);
            // designPoints was created on the line above, so the count is 0 here and designpt is
            // always added on this path.
            if (this.DesignPoints.Count == 0) designPoints.Add(designpt);
        }

        #endregion // <Constructors>

        #region <Overrides>
        /// <summary>
        /// The body is empty, so designPoints and heatTransferPoints are not set up here. That is
        /// why DeserializeObjectInfo creates these collections when they are null. Field
        /// initializers still run, so the default values exist before reading starts.
        /// </summary>
        [Description("Constructor.")]
        protected Pond(StructuredDeserializationArchive archive) : base(archive) { }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Base data is written first and read first in DeserializeObjectInfo, so the two calls
            // must stay paired in the same position.
            base.SerializeObjectInfo(archive);

            // This version stamp must be raised whenever a field is added, removed or reordered
            // below, and DeserializeObjectInfo must gain a matching version check.
            archive.WriteVersion(2, 0, 0, 4);

            // Each write from here on has a matching read at the same position in
            // DeserializeObjectInfo. Swapping two writes would shift every value that follows.
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enumerations are stored as their integer values. Renumbering eEnergyBalance,
            // eReactorModel, eDesignMode, eLid or eVesselMaterialsOfConstruction would change what
            // existing files load as.
            archive.Write
                ((int)energyBalance);
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            archive.Write((int)lid);
            archive.Write((int)materialsOfConstruction);

            // A null collection is written as count 0. On reading, a count of 0 does not create a
            // collection, so the null state is preserved.
            if (heatTransferPoints == null) archive.Write(0);
            else
            {
                // Each item is cast to HeatTransferPoint before writing. An item of another type
                // in this collection would throw InvalidCastException and stop the save.
                archive.Write(heatTransferPoints.Count);
                for (int ii = 0; ii < heatTransferPoints.Count; ii++)
                    archive.WriteObject((HeatTransferPoint)heatTransferPoints[ii]);
            }

            if (designPoints == null) archive.Write(0);
            else
            {
                // Same count-then-items layout as the heat transfer points. Each item must be a
                // DesignPoint or the cast throws.
                archive.Write(designPoints.Count);
                for (int ii = 0; ii < designPoints.Count; ii++)
                    archive.WriteObject((DesignPoint)designPoints[ii]);
            }
            // designpt is also written on its own, even when it already appears in designPoints
            // above. The reader consumes this extra object after the collection.
            archive.WriteObject(designpt);
            // Only the absolute tag location is saved. The offset is rebuilt on load from this
            // location and the bounding box center.
            DomSerializationHelper.WritePoint2D(archive,pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.Write(numberOf);
            archive.Write(equipmentType);
            archive.Write(active);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Reads the base element's data first, mirroring SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);
            // Returns the version stamped in the file. The checks below compare it against fixed
            // versions built with DottedVersion.BuildVersion.
            int version = archive.ReadVersion(2, 0, 0, 4);

            // Files older than 2.0.0 stored the reactions as a count followed by that many
            // Reaction objects. Those are added to the list created by the field initializer. From
            // 2.0.0 onward the whole ReactionExtList is stored as one object and replaces that
            // list.
            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))   // < 2.0.0
            {
                // Legacy layout: a plain count, then that many Reaction objects. A count of 0
                // leaves the initial list empty.
                int count = archive.ReadInt32();
                for (int ii = 0; ii < count; ii++)
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
            }
            else // >= 2.0.0
                reactionExtList = archive.ReadObject() as ReactionExtList;

            // Each as-cast yields null if the stored object has a different type. Later code such
            // as ProcessDesignCriteria and CloneInternals dereferences these fields without a null
            // check.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            // No range check is made, so an integer outside the enumeration is kept as is.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();

            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();

            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;

            lid = (eLid)archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            // The heat transfer points come next as a count followed by that many objects. The
            // collection is created only when the count is above zero, so a saved count of 0
            // leaves it null, as it was when written.
            int pointCount = 0;

            // Count written by SerializeObjectInfo for heatTransferPoints.
            pointCount = archive.ReadInt32();
            if (this.heatTransferPoints == null && pointCount > 0)
                this.heatTransferPoints = new ConnectionPointCollection(this);
            if (this.heatTransferPoints != null)
            {
                HeatTransferPoint p = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Left);
                for (int ii = 0; ii < pointCount; ii++)
                {
                    // Each ReadObject consumes one stored item even if the cast fails, so the
                    // stream stays aligned. A null item is not added; a message box reports it and
                    // reading continues.
                    HeatTransferPoint HXpt = archive.ReadObject() as HeatTransferPoint;
                    if (this.heatTransferPoints != null && HXpt != null)
                    {
                        this.heatTransferPoints.Add(HXpt);
                    }
                    else MessageBox.Show("HXpt is null!");
                }
            }
            pointCount = 0;
            // Count of stored design points. It is read in every version, because the reader
            // consumes it before the version check.
            pointCount = archive.ReadInt32();
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2) || pointCount > 0)
            {
                // On this path designPoints arrives null, so a collection is made only when there
                // is something to add. A count of 0 leaves it null for the fallback below.
                if (this.designPoints == null && pointCount > 0)
                    this.designPoints = new ConnectionPointCollection(this);
                if (this.designPoints != null)
                {
                    for (int ii = 0; ii < pointCount; ii++)
                    {
                        // Each design point read here also replaces designpt. The single designpt
                        // object read right after this block then overwrites it again.
                        designpt = archive.ReadObject() as DesignPoint;
                        if (this.designPoints != null)
                        {
                            // The stored design points are added as they are read. A null from the
                            // as-cast would also be added.
                            designPoints.Add(designpt);
                        }
                    }
                }
            }

            // The standalone design point is always present in the stream. It is added to a new
            // collection only when none was restored above. That keeps a deserialized pond from
            // having no design point collection.
            designpt = archive.ReadObject() as DesignPoint;
            // Reached with a null collection when the saved design point count was 0. The
            // standalone designpt then becomes the only entry.
            if (this.designPoints == null)
            {
                this.designPoints = new ConnectionPointCollection(this);
                if (this.designpt != null)
                {
                    designPoints.Add(designpt);
                }
            }

            // The absolute tag location as stored. It is read before heatloss, matching the write
            // order.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Both objects are always present in the stream, whatever the version.
            heatloss = archive.ReadObject() as EnergyLoss;
            heatTransfer = archive.ReadObject() as HeatTransfer;
            
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                numberOf = archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                equipmentType = archive.ReadString();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                active = archive.ReadBoolean();
            }
        }

        /// <summary>
        /// Copies the Pond-specific state onto a clone. The reaction list, volume, temperature,
        /// pressure, heat transfer, heat duty and heat loss are cloned.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copy runs first. After that, only the listed Pond fields are touched.
            // numberOf, active, processUnitID, materialsOfConstruction, evaporationRate,
            // componentsList, designpt and the point collections are not assigned in this method.
            // EnergyBalance, ProcessType, Style, Size, EquipmentType, HeatTransfer and HeatLoss go
            // through property setters, so the copy raises its own change events for them.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // The base class may pass in a copy that is not a Pond. In that case only the base
            // state is copied.
            if (!(shallowCopy is Pond))
                return;

            (shallowCopy as Pond).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as Pond).Volume = (VolumeAndUnit)this.Volume.Clone();
            (shallowCopy as Pond).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as Pond).Pressure = (PressureAndUnit)this.Pressure.Clone();

            (shallowCopy as Pond).EnergyBalance = this.energyBalance;
            (shallowCopy as Pond).reactorModel = this.reactorModel;
            (shallowCopy as Pond).designMode = this.designMode;
            (shallowCopy as Pond).equipmentTag = this.equipmentTag;
            (shallowCopy as Pond).equipmentDescription = this.equipmentDescription;
            (shallowCopy as Pond).ProcessType = this.processType;

            (shallowCopy as Pond).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as Pond).Style = (IxdaLio.CycadDOM.Style)Style.Clone();
            (shallowCopy as Pond).lid = this.lid;
            (shallowCopy as Pond).Size = this.Size;
            (shallowCopy as Pond).EquipmentType = this.equipmentType;
            (shallowCopy as Pond).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
            (shallowCopy as Pond).HeatLoss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as Pond).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as Pond).pTagControlPointOffset = pTagControlPointOffset;
            
        }

        #endregion // <Overrides>

        #region <Properties>
        //---------------------------------------------------------
        // <Properties>
        // Name, DisplayName, Description, Browsable, ReadOnly, 
        // DefaultValue, TypeConverter, Editor, CanReceiveReferences, RefType

        #region Read Only Commonly Used Properties: Display Name and Description

        [Browsable(false)]
        public override string FriendlyTypeName { get { return "Pond"; } }

        /// <summary>
        /// Hides the base description with a constant, so every pond reports the same text.
        /// </summary>
        [Browsable(false)]
        public override string Description { get { return "Pond"; } }

        #endregion

        #region Change Default Settings for Design and Animation Properties

        /// <summary>
        /// This and the following appearance properties redeclare base members to attach the
        /// CycadElement and grid attributes. They delegate to the base value.
        /// </summary>
        [Category("Appearance")]
        [System.ComponentModel.Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The changing and changed events are raised only on a real change, and they
                // bracket the assignment. Listeners see the old value first and the new value
                // second.
                if (base.Visible != value)
                {
                    base.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }
        [Category("Appearance")]
        [System.ComponentModel.Description("Style")]
        [CycadElement]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                // Compares through the Style property, which returns base.Style, so this is the
                // same check as the others.
                if (Style != value)
                {
                    base.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("Style", true);
                }
            }
        }
        /// <summary>
        /// Read-only. The layer collection itself is edited rather than replaced.
        /// </summary>
        [Category("Appearance")]
        [System.ComponentModel.Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers { get { return base.Layers; } }
        [Category("Appearance")]
        [System.ComponentModel.Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                // CloneInternals and the user go through this setter. OnSizePositionChanged
                // instead writes base.Size directly to avoid these events.
                if (base.Size != value)
                {
                    RaisePropertyChangingEvent("Size", true);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Size", true);
                }
            }
        }
        [Category("Appearance")]
        [System.ComponentModel.Description("Opacity")]
        [CycadElement]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if (base.Opacity != value)
                {
                    base.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }
        [Category("Appearance")]
        [System.ComponentModel.Description("Pinpoint")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    base.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
        /// <summary>
        /// Replacing the HeatTransfer object does not carry componentsList over. Only the
        /// ComponentsList setter pushes the list into it.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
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
                    Invalidate();
                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }
        /// <summary>
        /// Archived after the tag location and cloned in CloneInternals. A null value would break
        /// both, because they dereference it.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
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
                    Invalidate();
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }


        /// <summary>
        /// Setting the component list also pushes it to the heat transfer settings, so both use the
        /// same list instance.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            // No change events are raised, unlike most setters in this class.
            set
            {
                componentsList = value;
                // heatTransfer may be null after a failed as-cast on load, hence the check.
                if (heatTransfer != null)
                    heatTransfer.ComponentList = value;
            }
            get { return componentsList; }
        }

        /// <summary>
        /// The getter returns the field in both branches, so a null list comes back as null. The
        /// change events use the name Selected, not SelectedList.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            set
            {
                if (selectedList != value)
                {
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
            get
            {
                if (selectedList != null)
                    return selectedList;
                else
                    return null;
            }
        }


        [Description("Set whether the unit is to be calculated.")]
        [CycadElement, Category("Calculation")]
        public bool Active
        {
            get { return active; }
            set { 
                if (active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
                }
        }
        #endregion
        #region Change Default Settings for Browsable Properties

        /// <summary>
        /// The setter raises no events and does not redraw. ReadOnly only blocks editing in the
        /// property grid, not code assignments.
        /// </summary>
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

        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            // The process type is recomputed on every read from the second dot-separated part of
            // ToString(). For example, "DorvoTec.Pond" gives "Pond". Any value set
            // through the setter is overwritten on the next get. A ToString() without a dot would
            // make words[1] out of range.
            get
            {
                string name = this.ToString();
                // The two-item array is replaced by the result of Split, so its initial contents
                // are never used.
                string[] words = { "", "" };
                words = (name.Split('.'));
                processType = words[1];
                return this.processType;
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
        /// Override ConnectionPoints to make them CycadElement
        /// </summary>
        [CycadElement]
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit"), InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints { get { return base.ConnectionPoints; } }

        /// <summary>
        /// Only Invalidate is called, so DrawText repaints the tag. No property change events are
        /// raised.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
        [CycadElement]
        [System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
        /// <summary>
        /// EquipmentList and ProcessDesignCriteria fill this from processType when it is empty. A
        /// blank type is therefore replaced once either report runs.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
        /// Set by MoveElementPointCallback after the offset has been stored. Assigning it directly
        /// in code does not update pTagControlPointOffset, so the next resize or move puts the tag
        /// back at the old offset.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                Point2D newLocation = value;
                if (pTagControlPointLocation != newLocation)
                {
                    // The size and position events sit inside the property events, so the tag
                    // handle is redrawn at its new place.
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = newLocation;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }


        #endregion

        #region New Custom Properties
//
//-------------------------------------
//  EquipmentTagControlPoint
//        
        protected override ControlPointCollection BuildControlPoints()
        {
            // Base handles come first, and the tag handle is appended last.
            ControlPointCollection controlPts = base.BuildControlPoints();


            // The yellow tag handle is created only once. Later rebuilds add the existing handle
            // rather than a second one.
            if (pTagControlPoint == null)
            {
                // The TopRight position and empty offset are placeholders.
                // GetElementPointCallbackSupported returns true for this handle, so its real
                // location comes from GetElementPointLocationCallback.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.TopRight, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPts.Add(pTagControlPoint);

            return controlPts;
        }

        /// <summary>
        /// Routes only the tag handle to this class's callbacks. All other points follow the base
        /// behaviour.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
                return true;

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// The tag handle reports the stored absolute location. Other points are resolved by the
        /// base class.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D BoundingRectCenter = new Point2D(this.BoundingRectangle.Left,this.BoundingRectangle.Bottom);

            if (elementPoint == pTagControlPoint)
                return this.pTagControlPointLocation;

            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every element point is allowed to move and the offset is never adjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag handle is handled here. Its offset from the bounding box center is stored
        /// so that OnSizePositionChanged can keep the tag at the same relative place when the pond
        /// moves or resizes.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {

            // Points other than the tag handle are not passed on to the base class here. Moving
            // them has no effect in this override.
            if (elementPoint == pTagControlPoint)
            {
                Point2D tempControlPoint = this.EquipmentTagControlPoint;
                tempControlPoint.Offset((Point2D)offset);
                // Worked example: with the center at (2, 0.375) and the handle dragged to (2.5,
                // 1.0), the stored offset becomes (0.5, 0.625).
                this.pTagControlPointOffset.X = tempControlPoint.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = tempControlPoint.Y - this.BoundingRectangle.Center.Y;
                // The offset is stored before this assignment, so a later OnSizePositionChanged
                // uses the dragged position.
                this.EquipmentTagControlPoint = tempControlPoint;
            }
            
        }


        /// <summary>
        /// The default ports and the design point are added only when the element has no connection
        /// points yet. An element restored with its points therefore does not get duplicates.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            // The base class runs first, so any connection points it restores are counted before
            // the defaults are added.
            base.OnAddToDiagram(document);

            // designpt gets the same list instance that ComponentsList hands to heatTransfer.
            designpt.ComponentsList = componentsList;

            if (this.ConnectionPoints.Count == 0)
            {
                // The order of these adds decides the order of ConnectionPoints, which is archived
                // with the element by the base class.
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(input3);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(gasIn);
                ConnectionPoints.Add(gasOut);
                ConnectionPoints.Add(designpt);
            }

            Point2D pt = this.BoundingRectangle.Center;
            // While no offset is stored, the tag is pushed below the center by 1.5 times half the
            // height, i.e. 0.75 of the height. For a height of 0.75 this is 0.5625. A stored
            // offset (a copy's, or one dragged before) is kept.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.pTagControlPointOffset.Y + BoundingRectangle.Height / 2 * 1.5;
            // Worked example: a center of (2, 0.375) with the default offset (0, 0.5625) puts the
            // tag at (2, 0.9375).
            pt.Offset(this.pTagControlPointOffset);
            pTagControlPointLocation = pt;

            // In this class the ports are positioned only here. Their offsets keep the height the
            // element had when it was added, even after a later resize.
            PositionConnectionPoints();

        }
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // Base handling runs first, so BoundingRectangle below already reflects the new size
            // and position.
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced with a 4 by 0.75 world-unit box. The assignment goes to
            // base.Size, which skips the change events and invalidation raised by the Size
            // property.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(4, MeasurementUnitType.World),
                    new MeasurementUnit(0.75, MeasurementUnitType.World));

            // The tag follows the element by reapplying the stored offset to the new bounding box
            // center.
            Point2D pt = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            // Worked example: after a move that puts the center at (3, 1.375), an offset of (0,
            // 0.5625) places the tag at (3, 1.9375). The field is set directly, so no tag change
            // events are raised.
            pt.X = pt.X + this.pTagControlPointOffset.X;
            pt.Y = pt.Y + this.pTagControlPointOffset.Y;
            pTagControlPointLocation = pt;
        }


        /// <summary>
        /// Port offsets are multiples of a quarter of the element height. For a height of 0.75, len
        /// is 0.1875, so Inlet2 sits 0.375 left and 0.1875 down and Gas In sits 0.9375 to the
        /// right. pos is reset before each port so that earlier offsets do not accumulate.
        /// </summary>
        private void PositionConnectionPoints()
        {
            MeasurementUnit len = new MeasurementUnit();

            // One quarter of the element height, in whatever unit the bounding rectangle uses. It
            // is the same quarter-height step as DrawShape's hgt.
            len = this.BoundingRectangle.Height / 4;

            // Scratch point that is reset and reused for each port. output1 and designpt are not
            // given an offset here.
            Point2D pos = new Point2D();
            pos.X = new MeasurementUnit(0, MeasurementUnitType.World);
            pos.Y = new MeasurementUnit(0, MeasurementUnitType.World);

            // Worked example for a height of 0.75 (len 0.1875): Inlet1 gets (0, 0.1875), Inlet3
            // gets (-0.75, 0.1875) and Vent gets (-0.9375, 0.1875). Gas In gets no vertical shift.
            if (input1 != null)
            {
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.Y = pos.Y + len * 1;
                input1.Offset = new Point2DExtended(pos);
            }

            if (input2 != null)
            {
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = pos.X - len * 2;
                pos.Y = pos.Y + len * 1;
                input2.Offset = new Point2DExtended(pos);
            }

            if (input3 != null)
            {
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = pos.X - len * 4;
                pos.Y = pos.Y + len * 1;
                input3.Offset = new Point2DExtended(pos);
            }

            if (gasIn != null)
            {
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = pos.X + len * 5;
                gasIn.Offset = new Point2DExtended(pos);
            }

            if (gasOut != null)
            {
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.World);
                pos.X = pos.X - len * 5;
                pos.Y = pos.Y + len * 1;
                gasOut.Offset = new Point2DExtended(pos);
            }

        }

        /// <summary>
        /// No change events and no redraw. The value is archived as an integer and copied by
        /// CloneInternals.
        /// </summary>
        [Category("Reactions")]
        [System.ComponentModel.Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return this.reactorModel; }
            set
            {
                if (reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }

        /// <summary>
        /// The events are raised even when the value does not change. No range check is made, so 0
        /// or negative counts are kept and written to the design criteria sheet.
        /// </summary>
        [Category("Process Unit")]
        [System.ComponentModel.Description("The number of pieces of equipment that is represented by this symbol.")]
        [CycadElement]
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
        
        //-------------------Design point-----------------------------------

        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            // Replacing designpt here does not update designPoints or ConnectionPoints. Those keep
            // the previous instance.
            get { return designpt; }
            set { if (designpt != value) 
                    designpt = value; }
        }

        /// <summary>
        /// Assigning this collection raises no events. It is what SerializeObjectInfo writes as the
        /// design point list.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get 
            {
                return designPoints; 
            }
            set
            {
                if (designPoints != value) 
                    designPoints = value; 
            }
        }

        /// <summary>
        /// No change events. Stored as an integer in the archive and written by name to the XML
        /// output.
        /// </summary>
        [Category("Calculation")]
        [System.ComponentModel.Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return this.designMode; }
            set
            {
                if (designMode != value)
                {
                    this.designMode = value;
                }
            }
        }

        #region--------------------Reactions----------------------------------------
        /// <summary>
        /// Read-only text. The attached UIReactionEventEditor is the way reactions are edited from
        /// the property grid.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Category("Calculation")]
        [System.ComponentModel.Description("Reactions Property Editor")]
        [Hookable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        [System.ComponentModel.Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get { return reactions; }
        }

        /// <summary>
        /// The getter returns the field in both branches, so it may be null if the archive held no
        /// ReactionExtList. ProcessDesignCriteria and XmlProcessUnit would then fail.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                    return this.reactionExtList;
                else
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

        #endregion

        /// <summary>
        /// Unlike Temperature and Pressure, this setter does not call Invalidate.
        /// </summary>
        [Category("Calculation")]
        [System.ComponentModel.Description("Pond Volume")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public VolumeAndUnit Volume
        {
            get { return this.volume; }
            set { if (volume != value) { RaisePropertyChangingEvent("Volume", true); this.volume = value; RaisePropertyChangedEvent("Volume", true); } }
        }

        /// <summary>
        /// The value is shown by ToString in both spreadsheet reports. CloneInternals does not copy
        /// it.
        /// </summary>
        [Category("Vessel")]
        [System.ComponentModel.Description("Pond vessel materials of construction")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return this.materialsOfConstruction; }
            set { if (materialsOfConstruction != value) { RaisePropertyChangingEvent("MaterialsOfConstruction", true); this.materialsOfConstruction = value; RaisePropertyChangedEvent("MaterialsOfConstruction", true); } }
        }


        /// <summary>
        /// Temperature and Pressure both redraw on change. Their text and unit go to the XML output
        /// and both reports.
        /// </summary>
        [Category("Operating Conditions")]
        [System.ComponentModel.Description("Pond Temperature")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public TemperatureAndUnit Temperature
        {
            get { return this.temperature; }
            set { if (temperature != value) { RaisePropertyChangingEvent("Temperature", true); this.temperature = value; Invalidate(); RaisePropertyChangedEvent("Temperature", true); } }
        }

        [Category("Operating Conditions")]
        [System.ComponentModel.Description("Pond Pressure")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public PressureAndUnit Pressure
        {
            get { return this.pressure; }
            set { if (pressure != value) { RaisePropertyChangingEvent("Pressure", true); this.pressure = value; Invalidate(); RaisePropertyChangedEvent("Pressure", true); } }
        }

        /// <summary>
        /// Written by name under EnergyBalanceList in the XML output.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get { return this.energyBalance; }
            set { if (energyBalance != value) { RaisePropertyChangingEvent("EnergyBalance"); this.energyBalance = value; RaisePropertyChangedEvent("EnergyBalance"); } }
        }

        /// <summary>
        /// ProcessDesignCriteria lists this only when its text parses to a non-zero number.
        /// </summary>
        [Category("Calculation")]
        [CycadElement]
        public EvaporationRateAndUnit EvaporationRate
        {
            get { return this.evaporationRate; }
            set { if (evaporationRate != value) { RaisePropertyChangingEvent("EvaporationRate"); this.evaporationRate = value; RaisePropertyChangedEvent("EvaporationRate"); } }
        }

        /// <summary>
        /// The energy rate and unit are written to the XML output and to the last column of
        /// EquipmentList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return this.heatTransferDuty; }
            set { if (heatTransferDuty != value) { RaisePropertyChangingEvent("HeatTransferDuty"); this.heatTransferDuty = value; Invalidate(); RaisePropertyChangedEvent("HeatTransferDuty"); } }
        }

        [Category("Equipment")]
        [CycadElement]
        public eLid Lid
        {
            get { return this.lid; }
            set { if (lid != value) { RaisePropertyChangingEvent("Lid"); this.lid = value; Invalidate(); RaisePropertyChangedEvent("Lid"); } }
        }
        /// <summary>
        /// Plain field access with no events or redraw.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get { return this.reactionSingle; }
            set { reactionSingle = value; }
        }


        #endregion
        #endregion // <Properties>

        #region <Draw Methods>
        /// <summary>
        /// The outline is one closed polyspline, with every step a multiple of a quarter of the
        /// height (hgt). Flat rims of one hgt at each end rise over one hgt to the top edge. After
        /// a flat of one hgt, each side slopes down over two hgt to the bottom. The flat bottom
        /// spans the width minus 10 hgt, so the shape needs a width of at least 10 hgt to avoid
        /// crossing over.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            MeasurementUnit hgt = new MeasurementUnit();
            // Worked example: a 4 by 0.75 pond gives hgt 0.1875. The bottom then runs from left +
            // 0.9375 to right - 0.9375, which is 2.125 long.
            hgt = this.BoundingRectangle.Height / 4;
            Point2D tl = new Point2D();
            tl.Y = this.BoundingRectangle.Top;
            tl.X = this.BoundingRectangle.Left;
            Point2D tr = new Point2D();
            tr.Y = this.BoundingRectangle.Top;
            tr.X = this.BoundingRectangle.Right;
            Point2D bl = new Point2D();
            bl.Y = this.BoundingRectangle.Bottom;
            bl.X = this.BoundingRectangle.Left;
            Point2D br = new Point2D();
            br.Y = this.BoundingRectangle.Bottom;
            br.X = this.BoundingRectangle.Right;

            Polyspline ps = new Polyspline();
            Point2D p1= new Point2D();
            Point2D p2 = new Point2D();
            p1.X = tl.X;
            p1.Y = tl.Y + hgt;
            p2.X = tl.X + hgt;
            p2.Y = tl.Y + hgt;
            Line lt = new Line(p1, p2);
            p1.X = tl.X + hgt;
            p1.Y = tl.Y + hgt;
            p2.X = tl.X + hgt * 2;
            p2.Y = tl.Y;
            Line ln1 = new Line(p1, p2);
            p1.X = tl.X + hgt * 2;
            p1.Y = tl.Y;
            p2.X = tl.X + hgt * 3;
            p2.Y = tl.Y;
            Line ln2 = new Line(p1, p2);
            p1.X = tl.X + hgt * 3;
            p1.Y = tl.Y;
            p2.X = tl.X + hgt * 5;
            p2.Y = bl.Y;
            Line ln3 = new Line(p1, p2);
            p1.X = tl.X + hgt * 5;
            p1.Y = bl.Y;
            p2.X = tr.X - hgt * 5;
            p2.Y = bl.Y;
            Line lb = new Line(p1, p2);
            p1.X = tr.X - hgt * 5;
            p1.Y = bl.Y;
            p2.X = tr.X - hgt * 3;
            p2.Y = tl.Y;
            Line ln4 = new Line(p1, p2);
            p1.X = tr.X - hgt * 3;
            p1.Y = tl.Y;
            p2.X = tr.X - hgt * 2;
            p2.Y = tl.Y;
            Line ln5 = new Line(p1, p2);
            p1.X = tr.X - hgt * 2;
            p1.Y = tl.Y;
            p2.X = tr.X - hgt * 1;
            p2.Y = tl.Y + hgt;
            Line ln6 = new Line(p1, p2);
            p1.X = tr.X - hgt * 1;
            p1.Y = tl.Y + hgt;
            p2.X = tr.X;
            p2.Y = tl.Y + hgt;
            Line rt = new Line(p1, p2);

            // The segments are appended left to right, so each one starts where the previous one
            // ended.
            ps.AddToTail(lt); 
            ps.AddToTail(ln1); 
            ps.AddToTail(ln2); 
            ps.AddToTail(ln3);
            ps.AddToTail(lb);
            ps.AddToTail(ln4);
            ps.AddToTail(ln5); 
            ps.AddToTail(ln6); 
            ps.AddToTail(rt);

            // Filling before drawing keeps the outline visible on top of the fill.
            Rendering.FillGeometryPrimitive(engine, ps);
            Rendering.DrawGeometryPrimitive(engine, ps);

            // The water surface line sits one hgt below the top and is inset 3.5 hgt from each
            // side.
            p1.X = tl.X + hgt * 3.5;
            // Worked example: with a width of 4 and hgt 0.1875, the surface line runs from left +
            // 0.65625 to right - 0.65625.
            p1.Y = tl.Y + hgt;
            p2.X = tr.X - hgt * 3.5;
            p2.Y = tr.Y + hgt;

            Rendering.DrawLine(engine, p1, p2);

            // The ripple lines use a thinner 0.5 pt outline. Each line is 0.5 hgt shorter per side
            // and one third of an hgt lower than the one before. The fourth pair of points is
            // computed but not drawn.
            using (Style del = new Style())
            {
                // The ripples are measured from the bounding box center, not from the left and
                // right edges like the outline.
                MeasurementUnit lw = new MeasurementUnit(0.5, MeasurementUnitType.Point);
                del.OutlineProperties.Weight = new LineWeight(lw);
                // Every line drawn after this uses the thinner ripple style until the using block
                // ends.
                engine.Graphics.SetStyle(del);

                // Worked example with hgt 0.1875: the first ripple spans center ± 0.5625 at top +
                // 0.26875. The next two span ± 0.46875 at top + 0.33125 and ± 0.375 at top +
                // 0.39375.
                p1.X = this.BoundingRectangle.Center.X - hgt * 3;
                p1.Y = tl.Y + hgt * 1.1 + hgt / 3;
                p2.X = this.BoundingRectangle.Center.X + hgt * 3;
                p2.Y = tr.Y + hgt * 1.1 + hgt / 3;

                Rendering.DrawLine(engine, p1, p2);

                p1.X = this.BoundingRectangle.Center.X - hgt * 2.5;
                p1.Y = tl.Y + hgt * 1.1 + 2 * hgt / 3;
                p2.X = this.BoundingRectangle.Center.X + hgt * 2.5;
                p2.Y = tr.Y + hgt * 1.1 + 2 * hgt / 3;

                Rendering.DrawLine(engine, p1, p2);

                p1.X = this.BoundingRectangle.Center.X - hgt * 2;
                p1.Y = tl.Y + hgt * 1.1 + 3 * hgt / 3;
                p2.X = this.BoundingRectangle.Center.X + hgt * 2;
                p2.Y = tr.Y + hgt * 1.1 + 3 * hgt / 3;

                Rendering.DrawLine(engine, p1, p2);

                p1.X = this.BoundingRectangle.Center.X - hgt * 1.5;
                p1.Y = tl.Y + hgt * 1.1 + 4 * hgt / 3;
                p2.X = this.BoundingRectangle.Center.X + hgt * 1.5; 
                p2.Y = tr.Y + hgt * 1.1 + 4 * hgt / 3;
            }

        }
        protected override void DrawText(IRenderEngine engine)
        {
            // The tag is not drawn when it is empty or a single space.
            if (this.equipmentTag != "" && this.equipmentTag != " ")
                this.RotateTag(engine);
        }
        private void RotateTag(IRenderEngine engine)
        {
            using (Style style = new Style())
            {
                // Top-near alignment lays the text out from the rectangle's top-left corner. The
                // rectangle is sized to the measured text, so it fills the box exactly.
                style.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
                // A fresh font with the element style's name, size and style. The using block
                // disposes it when the tag is done.
                using (Font f = new Font(this.Style.TextProperties.Font.Name,
      this.Style.TextProperties.Font.Size,
      this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = f;
                    engine.Graphics.SetStyle(style);
                    IRenderGraphics gr = engine.Graphics;

                    ParagraphText t = new ParagraphText("", Rectangle2D.Empty);
                    t.Text = equipmentTag;
                    // The measured size centers the text box on the tag point. It is also the size
                    // of the outline drawn around the tag.
                    Size2D sz = Rendering.MeasureString(engine, equipmentTag);
                    t.BoundingRectangle = new Rectangle2D(
                        base.GetTransformedPoint(this.EquipmentTagControlPoint).X - sz.Width / 2,
                        base.GetTransformedPoint(this.EquipmentTagControlPoint).Y - sz.Height / 2,
                        sz.Width,
                        sz.Height);
                    // This rectangle replaces the transformed one just above, so the tag is
                    // centered on the untransformed tag point.
                    t.BoundingRectangle = new Rectangle2D(
                        this.EquipmentTagControlPoint.X - sz.Width / 2,
                        this.EquipmentTagControlPoint.Y - sz.Height / 2,
                        sz.Width,
                        sz.Height);

                    // A zero angle keeps the text upright. The rotation still goes through the
                    // transform queue around the text center.
                    Angle rotateBy = new Angle(0, AngleUnitType.Degrees);
                    // The graphics state is saved so that the rotation transform and the outline
                    // weight set below do not leak into later drawing. It is restored after the
                    // text is rendered.
                    IRenderGraphicsState graphicsState = gr.SaveState();

                    TransformOperationQueue xformOpQueue = new TransformOperationQueue();

                    // The rotation center is converted to page coordinates, because the transform
                    // is applied to page-space geometry.
                    Point2D midPoint = CoordinateConverter.WorldToPage(this,
                      t.BoundingRectangle.Center);
                    if (t == null)
                        return;
                    xformOpQueue.Enqueue(new TransformRotate(rotateBy, midPoint));
                    // This transform stays on the graphics until RestoreState below.
                    gr.Transform = xformOpQueue.GetCompositeMatrix(gr.UnitType);
                    gr.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.50, MeasurementUnitType.Point));
                    // The tag text is filled first. A thin box is then drawn around its bounding
                    // rectangle.
                    CoordinateConverter.WorldToPage(this, t).RenderFill(gr);
                    CoordinateConverter.WorldToPage(this, t.BoundingRectangle).RenderOutline(gr);

                    gr.RestoreState(graphicsState);
                }
            }
        }
        #endregion // <Draw Methods>

        #region <Operations>

        /// <summary>
        /// Writes the parameters under a new ParameterList element in this order: tag, type, design
        /// mode, volume, temperature, pressure, evaporation, the energy balance group, then
        /// reactions. The element is attached to node only at the end.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The new elements are created through node's owner document. The doc parameter is not
            // used.
            XmlElement PUnit = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cyXml = new CycadXml();

            cyXml.AppendXmlNode(PUnit, "EquipmentTag", equipmentTag);
            // Writes the processType field, not the ProcessType getter. The value is whatever was
            // last computed or set, or empty if ProcessType has never been read.
            cyXml.AppendXmlNode(PUnit, "Type", processType);

            cyXml.AppendXmlParameterNode(PUnit, "Design Mode", designMode.ToString(), "");
            cyXml.AppendXmlParameterUtilNode(PUnit, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            cyXml.AppendXmlParameterNode(PUnit, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            cyXml.AppendXmlParameterNode(PUnit, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

            // A fresh helper instance writes this pond's evaporationRate. The same pattern is used
            // for heat transfer and heat loss below.
            EvaporationRateAndUnit evap = new EvaporationRateAndUnit();
            evap.XmlWriteEvaporation(this.evaporationRate, PUnit);

            XmlElement energyBalanceList = node.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml cycadFile = new CycadXml();
            // Energy balance, heat duty, heat transfer and heat loss are grouped under
            // EnergyBalanceList.
            cyXml.AppendXmlParameterNode(energyBalanceList, "Energy Balance", energyBalance.ToString(), "");
            cyXml.AppendXmlParameterNode(energyBalanceList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);


            HeatTransfer heatTr = new HeatTransfer();
            heatTr.XmlHeatTransfer(heatTransfer, energyBalanceList);

            EnergyLoss heatLoss = new EnergyLoss();
            heatLoss.XmlHeatLoss(heatloss, energyBalanceList);

            // The energy balance group is attached before the reactions, so it comes before them
            // in the output.
            PUnit.AppendChild(energyBalanceList);

            this.reactionExtList.XmlWriteReactions(PUnit);
            // PUnit is attached to node only here, after all its children have been built.
            node.AppendChild(PUnit);

        }
        /// <summary>
        /// Fills one equipment list row starting at the column after col: type, volume,
        /// temperature, pressure, volume in and design volume, material, mass in, mass out, their
        /// difference (out minus in) and heat duty. The mass columns show 4 decimals. The input row
        /// is returned unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            int colEq = col;
            int rowEq = row;
            // Worked example: col 0 writes columns 1 through 11, with the type in column 1 and the
            // heat duty in column 11.
            colEq = colEq + 1;

            // An empty equipment type is replaced by the process type. This writes back to the
            // field, so it changes what is saved and shown afterwards.
            if (equipmentType == "")
                equipmentType = processType;

            shv.Cells[rowEq, colEq].Text = equipmentType;
            colEq = colEq + 1;
            // Volume, temperature and pressure are written as text, as value, then a comma, then
            // the unit.
            shv.Cells[rowEq, colEq].Text = this.Volume.Volume + ", " + this.Volume.Unit;
            colEq = colEq + 1;
            shv.Cells[rowEq, colEq].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
            colEq = colEq + 1;
            shv.Cells[rowEq, colEq].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
            colEq = colEq + 1;
            // The flow-based volumes come from MassAndEnergyFlowsProcessUnit, not from the Volume
            // property.
            shv.Cells[rowEq, colEq].Text = this.VolumeToUnit();
            colEq = colEq + 1;
            shv.Cells[rowEq, colEq].Text = this.VolumeDesignToUnit();
            colEq = colEq + 1;
            shv.Cells[rowEq, colEq].Text = this.MaterialsOfConstruction.ToString();

            double toValue = 0;
            double fromValue = 0;

            FarPoint.Win.Spread.CellType.NumberCellType cType = new FarPoint.Win.Spread.CellType.NumberCellType();

            cType.DecimalPlaces = 4;

            colEq = colEq + 1;
            toValue = this.MassToUnit();
            // Mass columns are stored as numeric values, not text, so the spreadsheet formats them
            // with cType.
            shv.Cells[rowEq, colEq].Value = this.MassToUnit();
            shv.Cells[rowEq, colEq].CellType = cType;

            colEq = colEq + 1;
            fromValue = this.MassFromUnit();
            shv.Cells[rowEq, colEq].Value = fromValue;
            shv.Cells[rowEq, colEq].CellType = cType;

            colEq = colEq + 1;
            // With 10.5 in and 12.25 out, this cell shows 1.7500.
            shv.Cells[rowEq, colEq].Value = fromValue - toValue;
            shv.Cells[rowEq, colEq].CellType = cType;

            colEq = colEq + 1;
            shv.Cells[rowEq, colEq].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;



            return rowEq;
        }
        private double MassToUnit()
        {
            // A new helper is created for each call. The result depends entirely on that helper's
            // reading of the connected flows.
            MassAndEnergyFlowsProcessUnit pUnit = new MassAndEnergyFlowsProcessUnit();
            return pUnit.MassToUnit((Custom2DElement)this);
        }
        private double MassFromUnit()
        {
            // Works the same way as MassToUnit, for the opposite direction of flow.
            MassAndEnergyFlowsProcessUnit pUnit = new MassAndEnergyFlowsProcessUnit();
            return pUnit.MassFromUnit(this);
        }
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit pUnit = new MassAndEnergyFlowsProcessUnit();

            int decimalPlaces = 2;
            // This builds "{0:f2}", so a value of 12.345 is written as "12.35".
            string formatString = "{0:f" + decimalPlaces + "}";

            double volumeValue = pUnit.VolumeToUnit(this);

            // The unit name comes from the helper, not from this pond's Volume unit.
            string nameVolUnits = pUnit.ProcessStreamVolumeUnits();

            return string.Format(formatString, volumeValue) + ", " + nameVolUnits;
        } 
        /// <summary>
        /// Same two-decimal format as VolumeToUnit, but uses the helper's design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit pUnit = new MassAndEnergyFlowsProcessUnit();
            
            int decimalPlaces = 2;
            string formatString = "{0:f" + decimalPlaces + "}";

            double volumeValue = pUnit.VolumeDesignToUnit(this);

            string nameVolUnits = pUnit.ProcessStreamVolumeUnits();

            return string.Format(formatString, volumeValue) + ", " + nameVolUnits;
        } 

        /// <summary>
        /// Writes the design criteria block two rows below row. The evaporation rate row is written
        /// only when its text parses to a non-zero number; unparsable text counts as 0. Columns 3
        /// and 4 are then right-aligned, reactions are appended, and the row after the last written
        /// row is returned.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int rowpdc = 0;
            rowpdc = row;
            // Worked example with row 10: Equipment is written in row 12, then Type 13, Number of
            // units 14, Volume 15 and Materials 16. Operating Conditions follows in row 18,
            // Temperature 19, Pressure 20, Mass Balance 22, and Evaporation Rate 23 when it is
            // shown.
            rowpdc = rowpdc + 1;
            rowpdc = rowpdc + 1;
            // Section headings are underlined 8 pt Segoe UI. A new Font is created for each
            // heading.
            pdc.Cells[rowpdc, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowpdc, 1].Text = "Equipment";

                rowpdc = rowpdc + 1;
                pdc.Cells[rowpdc, 1].Text = "Type";

                // Same fallback as EquipmentList. The field is changed here too.
                if (this.equipmentType == "")
                    this.equipmentType = this.processType;

                pdc.Cells[rowpdc, 3].Text = this.equipmentType;
                rowpdc = rowpdc + 1;
                pdc.Cells[rowpdc, 1].Text = "Number of units";
                pdc.Cells[rowpdc, 3].Text = this.numberOf.ToString();
            rowpdc = rowpdc + 1;
            pdc.Cells[rowpdc, 1].Text = "Volume";
            // Volume, temperature and pressure go in as text, with the unit in its own column 4.
            pdc.Cells[rowpdc, 3].Text = this.Volume.Volume;
            pdc.Cells[rowpdc, 4].Text = this.Volume.Unit;
            rowpdc = rowpdc + 1;
            pdc.Cells[rowpdc, 1].Text = "Materials Of Construction";
            pdc.Cells[rowpdc, 3].Text = this.materialsOfConstruction.ToString();
            rowpdc = rowpdc + 1;
            rowpdc = rowpdc + 1;
            pdc.Cells[rowpdc, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowpdc, 1].Text = "Operating Conditions";
            rowpdc = rowpdc + 1;
            pdc.Cells[rowpdc, 1].Text = "Temperature";
            pdc.Cells[rowpdc, 3].Text = this.Temperature.Temperature;
            pdc.Cells[rowpdc, 4].Text = this.Temperature.Unit;
            rowpdc = rowpdc + 1;
            pdc.Cells[rowpdc, 1].Text = "Pressure";
            pdc.Cells[rowpdc, 3].Text = this.Pressure.Pressure;
            pdc.Cells[rowpdc, 4].Text = this.Pressure.Unit;
            rowpdc = rowpdc + 1;
            rowpdc = rowpdc + 1;
            pdc.Cells[rowpdc, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowpdc, 1].Text = "Mass Balance";

            double val = 0;

            // Parsing uses the current culture. Text that fails to parse leaves val at 0, which
            // hides the row.
            double.TryParse(this.evaporationRate.EvaporationRate, out val);

            if (val != 0)
            {
                rowpdc = rowpdc + 1; 
                pdc.Cells[rowpdc, 1].Text = "Evaporation Rate";
                pdc.Cells[rowpdc, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[rowpdc, 4].Text = this.evaporationRate.Unit;
            }
            // The loop starts at row itself, so the two rows above the Equipment heading are also
            // right-aligned.
            for (int rr = row; rr <= rowpdc; rr++)
            {
                pdc.Cells[rr, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[rr, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }
            Reaction ra=new Reaction();
            // Reactions start from the last written row. The row after the reaction writer's
            // result is returned.
            rowpdc = reactionExtList.WriteReactionsPDC(rowpdc, pdc, reactionExtList.ReactionList);
            rowpdc = rowpdc + 1;

            return rowpdc;
        }
        #endregion // <Operations>

        #region <Support Methods And Properties>
        /// <summary>
        /// Returning false stops in-place text editing. The tag is changed only through
        /// EquipmentTag.
        /// </summary>
        public override bool CanEditText()
        {
            // DrawText draws the tag itself, which is why the element's own text editing is turned
            // off.
            return false;
        }
        #endregion // <Support Methods And Properties>
    }
}
