///////////////////////////////////////////////////////////
//
//  Contains the definition of the PythonScriptUnit class.
//
///////////////////////////////////////////////////////////

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using IxdaLio.Serialization;
using System.Xml.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Xml;
using System.Diagnostics;

namespace DorvoTec
{
    #region Class PythonScriptUnit
    /// <summary>
    /// PythonScriptUnit defines a unit PythonScriptUnit.
    /// </summary>
    [Serializable]
    [CycadElement("Process Unit")]
    [System.ComponentModel.Description("PythonScriptUnit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    [CustomElementType("PythonScriptUnit", "Sam Author", "Script Library")]
    public class PythonScriptUnit : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IShaftWork, IVolume, IEvaporationRate
    {
        #region Attribute Variables
        private bool drawAsBlock;
        private Boolean active = true;
        private ValueAndPercentage flash = new ValueAndPercentage();
        /// <summary>
        /// Read back only from archives newer than 1.0.0.1. Its setter redraws the unit after
        /// raising the change events.
        /// </summary>
        private bool compartmentWalls;
        #endregion

        /// <summary>
        /// Fixed text handed out by the read-only Reactions property, so the grid shows a label
        /// whose editor handles the reactions. The reactions themselves live in reactionExtList.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        private Reaction reactionSingle;

        /// <summary>
        /// OnAddToDiagram gives this same list instance to the design point, so additions made
        /// through either are seen by both. Replacing the list through the ComponentsList setter
        /// ends that sharing until OnAddToDiagram runs again.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        #region Extended Properties

        // Declaration of the process unit properties.
        private VolumeAndUnit volume = new VolumeAndUnit();
        /// <summary>
        /// Temperature and pressure are serialized as whole objects and printed on both sheets as
        /// value and unit. They are also written to XML as parameter nodes.
        /// </summary>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Stored in the archive as its integer value and cast back on reading, so the enum's
        /// numbering, not the member names, decides what an archive loads as.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        /// <summary>
        /// PositionConnectionPoints switches on this field: None removes the heat transfer points
        /// and Coils places them. The HeatTransfer getter overwrites it with the HeatTransfer
        /// object's own setting each time that property is read.
        /// </summary>
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        #region Mass
        /// <summary>
        /// ProcessDesignCriteria prints this rate only when its text parses to a number other than
        /// zero. XmlProcessUnit writes it through an EvaporationRateAndUnit helper.
        /// </summary>
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        #endregion

        /// <summary>
        /// Written to the XML parameter list twice, once under Model and once under Type.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.PlugFLow;
        private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
        /// <summary>
        /// Heat duty; printed in the last column of the equipment list row and written under Heat
        /// Duty in the XML energy balance list.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        /// <summary>
        /// Serialized as an integer and printed by name on both sheets.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        
        /// <summary>
        /// The four stream connection points are added to ConnectionPoints in OnAddToDiagram, and
        /// only while the unit has no connection points at all. The names given here label the
        /// streams.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(
                    ConnectionPointType.Inlet, ElementPointPositionType.Southwest, "Inlet1");
        private ConnectionPoint output1 = new ConnectionPoint(
            ConnectionPointType.Outlet, ElementPointPositionType.East, "Liquids Out");
        private ConnectionPoint gasOut = new ConnectionPoint(
            ConnectionPointType.Outlet, ElementPointPositionType.North, "Gas Out");
        private ConnectionPoint solidOut = new ConnectionPoint(
            ConnectionPointType.Outlet, ElementPointPositionType.South, "Solids Out");
        /// <summary>
        /// The NumberOfAgitators setter turns any value below 2 into 2. This initial value, and the
        /// integer read from an archive, do not pass through that setter.
        /// </summary>
        private int numberAgitators = 1;
        #region Energy
        /// <summary>
        /// Heat loss, heat transfer and shaft work are serialized as whole objects and written into
        /// the XML energy balance list. CloneInternals does not assign them.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();

        private HeatTransfer heatTransfer = new HeatTransfer();

        private Shaftwork shaftWork = new Shaftwork();
        #endregion

        #endregion Extended Properties
        private string script = "";
        /// <summary>
        /// Stays null on a new unit. DeserializeObjectInfo creates it only when the archive holds
        /// at least one heat transfer point, and SerializeObjectInfo writes a count of 0 while it
        /// is null.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPointCollection heatTransferPoints;

        /// <summary>
        /// Coil inlet and outlet that PositionCoilPoints offsets and adds to ConnectionPoints.
        /// After loading, they are replaced by the heat transfer points found in ConnectionPoints,
        /// so positioning moves the points actually attached.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.South, "Heat Transfer Inlet");		
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.South, "Heat Transfer Outlet");
        /// <summary>
        /// Yellow handle for dragging the equipment tag. BuildControlPoints creates it once, and
        /// the element point callbacks recognise it by reference.
        /// </summary>
        private IxdaLio.CycadDOM.ControlPoint pTagControlPoint;
        /// <summary>
        /// Position of the equipment tag. OnSizePositionChanged rebuilds it as the centre plus
        /// pTagControlPointOffset, and RotateTag centres the tag text on it.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meters);
        /// <summary>
        /// Position of the equipment tag relative to the unit's centre, kept so that the tag
        /// follows the unit when it moves or is resized. An offset equal to new Point2D() makes
        /// OnAddToDiagram place the tag below the centre.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// Read back only from archives above 1.0.0.0. It is shown as Number of units on the
        /// Process Design Criteria sheet.
        /// </summary>
        private int numberOf = 1;
        /// <summary>
        /// Small green handle for the agitator tag, built once in BuildControlPoints next to the
        /// equipment tag handle.
        /// </summary>
        private ControlPoint pAgTagControlPoint;
        private Point2D pAgTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meters);
        private Point2D pAgTagControlPointOffset;
        /// <summary>
        /// Drawn by RotateAgitatorTag unless it is empty or a single space. The AgitatorTag setter
        /// stores new text only while AgitationEquipment isn't None.
        /// </summary>
        private string agitatorTag = "";
        /// <summary>
        /// Collection of design points owned by this element. The parameterless constructor seeds
        /// it with designpt, and DeserializeObjectInfo creates it if needed and refills it from the
        /// archive.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPointCollection designPoints;
        /// <summary>
        /// Current design point. The constructor adds it to designPoints, OnAddToDiagram adds it to
        /// an empty ConnectionPoints, and it shares componentsList by reference.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet, ElementPointPositionType.North, "Design Point");
        /// <summary>
        /// Starts at -1. It is serialized, and the grid shows it read-only.
        /// </summary>
        private int processUnitID = -1;
        /// <summary>
        /// Holds the last ProcessType text. The ProcessType getter overwrites it from ToString, and
        /// EquipmentList and ProcessDesignCriteria copy it into an empty equipmentType.
        /// </summary>
        private string processType = "";
        private string equipmentTag = "";
        private int agitatorNumberOf = 0;
        private string equipmentDescription = "";
        private string equipmentType = "";
        /// <summary>
        /// Written to XML as the Design Mode parameter. Its setter raises no change events.
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Null unless assigned through DataPoints. It is neither serialized nor cloned.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPointCollection dataPoints;
        /// <summary>
        /// Null until OnAddToDiagram creates one, and that method replaces it on every call. It is
        /// written to the archive even when null and read back with an as-cast.
        /// </summary>
        private DataPoint datapt;
        /// <summary>
        /// Constructor.
        /// </summary>
        public PythonScriptUnit()
        {
            // Gives the unit's outline a 0.5 mm line weight.
            MeasurementUnit width = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters);
            this.Style.OutlineProperties.Weight = new LineWeight(width);
            // A newly built collection holds no points, so the check below adds designpt to it.
            // The archive constructor does none of this; there, DeserializeObjectInfo creates and
            // fills the collection.
            designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive">archive</param>
        protected PythonScriptUnit(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive"></param>
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Base data is written before the unit's own fields, and DeserializeObjectInfo reads
            // it first in the same way. Every write below must keep its place, because the reader
            // takes the values back purely by order.
            base.SerializeObjectInfo(archive);
            // DeserializeObjectInfo gets this version back and compares it with
            // DottedVersion.BuildVersion to decide which fields the archive holds. A field
            // appended at the end needs a higher version here and a matching guarded read there.
            archive.WriteVersion(2, 0, 0, 8);
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(volumeUtilisation);

            // Enums are stored as integers and cast back on reading. A reordered enum therefore
            // loads older archives as different members.
            archive.Write((int)energyBalance);
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);

            archive.Write((int)heatTransferEquipment);
            archive.WriteObject(heatTransferDuty);

            archive.WriteObject(evaporationRate);

            archive.Write((int)agitationEquipment);

            archive.Write((int)materialsOfConstruction);
            // A missing collection is written as a count of 0, so the count the reader gets always
            // matches the number of objects that follow.
            if (this.heatTransferPoints == null)
            {
                archive.Write((int)0);
            }
            else
            {
                // The count comes first, then that many HeatTransferPoint objects. The explicit
                // cast throws InvalidCastException if the collection holds any other kind of
                // point.
                archive.Write(this.heatTransferPoints.Count);
                for ( int i = 0; i < this.heatTransferPoints.Count; i++ )
                {
                    archive.WriteObject( (HeatTransferPoint)this.heatTransferPoints[ i ] );
                }
            }

            if (this.designPoints == null)
            {
                archive.Write((int)0);
            }
            else
            {
                // The same count-then-objects layout as the heat transfer points. The cast
                // requires every member to be a DesignPoint.
                archive.Write(this.designPoints.Count);
                for (int i = 0; i < this.designPoints.Count; i++)
                {
                    archive.WriteObject((DesignPoint)this.designPoints[i]);
                }
            }
            // designpt is written again on its own after the collection. The reader uses this copy
            // only when the collection count was 0.
            archive.WriteObject(designpt);
            archive.WriteObject(datapt);
            // Only the tag locations are stored. The offsets from the centre are rebuilt from them
            // on reading.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

            archive.WriteObject(heatloss);

            archive.WriteObject(heatTransfer);

            archive.WriteObject(shaftWork);
            // These plain values follow in a fixed order that matches the version-guarded reads in
            // DeserializeObjectInfo.
            archive.Write(numberAgitators);
            archive.Write(numberOf);
            archive.Write(compartmentWalls);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.WriteObject(flash);
            archive.Write(agitatorTag);
            archive.Write(agitatorNumberOf);
            DomSerializationHelper.WritePoint2D(archive, pAgTagControlPointLocation);
            archive.Write(active);
            // Written last. It is read back only when the stored version is above 2.0.0.7.
            archive.Write(script);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive"></param>
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Base data comes first, mirroring SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);

            int minorVersion = archive.ReadVersion(2, 0, 0, 8);
            if (minorVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int ii = archive.ReadInt32();
                for (int j = 0; j < ii; j++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                // Newer archives hold the whole list as one object. If the stored object is not a
                // ReactionExtList, the field becomes null.
                reactionExtList = (archive.ReadObject() as ReactionExtList);
            }

            // Each as-cast yields null instead of throwing when the stored object has another
            // type.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            volumeUtilisation = archive.ReadObject() as ValueAndPercentage;

            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;

            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;

            agitationEquipment = (eAgitatorType)(archive.ReadInt32());

            materialsOfConstruction = (eVesselMaterialsOfConstruction)(archive.ReadInt32());
            int n = 0;
            // Number of heat transfer points written by SerializeObjectInfo. With 0 and no
            // collection, nothing is read, which matches a writer that wrote no objects.
            n = archive.ReadInt32();
            if (this.heatTransferPoints == null && n > 0)
            {
                this.heatTransferPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);
            }
            if (this.heatTransferPoints != null)
            {
                new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Undefined);
                for (int k = 0; k < n; k++)
                {
                    HeatTransferPoint pt = archive.ReadObject() as HeatTransferPoint;
                    if (this.heatTransferPoints != null)
                    {
                        this.heatTransferPoints.Add(pt);
                    }
                }
            }

            // The restored heat transfer points are the ones PositionConnectionPoints moves and
            // removes.
            foreach (ConnectionPoint cp in this.ConnectionPoints)
                if (cp is HeatTransferPoint && cp.Type == ConnectionPointType.Inlet)
                    this.heatTransferPtIn = (HeatTransferPoint)cp;
                else if (cp is HeatTransferPoint)
                    this.heatTransferPtOut = (HeatTransferPoint)cp;

            n = 0;
            // Number of design points in the stored collection.
            n = archive.ReadInt32();
            // The archive constructor leaves designPoints null, so the collection is created here
            // before any points are added.
            if (this.designPoints == null)
            {
                this.designPoints = new ConnectionPointCollection(this);
            }
            if (this.designPoints != null)
            {
                for (int k = 0; k < n; k++)
                {
                    // Each object read is added to the collection and also left in designpt. After
                    // the loop, designpt is the last one read, until the next read replaces it.
                    designpt = archive.ReadObject() as DesignPoint;
                    if (this.designPoints != null)
                    {
                        this.designPoints.Add(designpt);
                    }
                }
            }
            // The design point written on its own. If the collection had no points, it becomes the
            // only member. For example, a count of 0 with a non-null object gives a collection of
            // just designpt; a count of 3 gives the three loaded points, with designpt left out of
            // the collection.
            designpt = archive.ReadObject() as DesignPoint;
            if (n == 0 && designpt != null)
            {
                designPoints.Add(designpt);
            }
            // May be null, both when the unit was saved before OnAddToDiagram ran and when the
            // stored object has another type.
            datapt = archive.ReadObject() as DataPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tags' offsets are not written: they are taken back from the places read, from the
            // centre OnSizePositionChanged places the tags from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            // These as-casts leave the field null if the stored object has another type.
            heatloss = archive.ReadObject() as EnergyLoss;
            heatTransfer = archive.ReadObject() as HeatTransfer;
            shaftWork = archive.ReadObject() as Shaftwork;
            // Taken straight from the archive, without the NumberOfAgitators setter's minimum of
            // 2.
            numberAgitators = archive.ReadInt32();
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
                numberOf = archive.ReadInt32();
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
            compartmentWalls = archive.ReadBoolean();
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
                drawAsBlock = archive.ReadBoolean();
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
                equipmentType = archive.ReadString();
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
                flash = archive.ReadObject() as ValueAndPercentage;
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                agitatorTag = archive.ReadString();
                agitatorNumberOf = archive.ReadInt32();
                pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            }
            else if (minorVersion < DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                pAgTagControlPointLocation.X = this.BoundingRectangle.Center.X;
                pAgTagControlPointLocation.Y = this.BoundingRectangle.Center.Y;
            }
            // The offset is derived as for the equipment tag, so OnSizePositionChanged keeps the
            // agitator tag at this relative place when the unit moves.
            pAgTagControlPointOffset = new Point2D(pAgTagControlPointLocation - BoundingRectangle.Center);
            if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
                active = archive.ReadBoolean();
            if (minorVersion > DottedVersion.BuildVersion(2, 0, 0, 7))
                script = archive.ReadString();
        }


        /// <summary>
        /// Override of base class CloneInternals function.
        /// </summary>
        /// <param name="shallowCopy"></param>
        /// <param name="resetNontransferableData"></param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // Base data is cloned first. The unit's own fields are set only when the copy is a
            // PythonScriptUnit.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Below, the reaction list, measured values, heat duty, style and flash fraction are
            // cloned so the copy does not share those objects. Volume, Temperature, Pressure,
            // VolumeUtilisation, EnergyBalance and Script are set through properties, so they
            // raise change events on the copy. Fields not assigned below, such as heat loss, heat
            // transfer, shaft work, drawAsBlock, active, numberOf and the agitator tag, are not
            // set by this method. A new field must be added here to be carried into copies.
            if (!(shallowCopy is PythonScriptUnit))
                return;
            (shallowCopy as PythonScriptUnit).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();

            (shallowCopy as PythonScriptUnit).Volume = (VolumeAndUnit)this.Volume.Clone();
            (shallowCopy as PythonScriptUnit).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as PythonScriptUnit).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as PythonScriptUnit).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();

            (shallowCopy as PythonScriptUnit).EnergyBalance = this.energyBalance;
            (shallowCopy as PythonScriptUnit).ReactorModel = this.reactorModel;
            (shallowCopy as PythonScriptUnit).DesignMode = this.designMode;
            (shallowCopy as PythonScriptUnit).equipmentTag = this.equipmentTag;
            (shallowCopy as PythonScriptUnit).equipmentDescription = this.equipmentDescription;
            (shallowCopy as PythonScriptUnit).ProcessType = this.processType;
            (shallowCopy as PythonScriptUnit).heatTransferEquipment = this.heatTransferEquipment;
            (shallowCopy as PythonScriptUnit).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();

            (shallowCopy as PythonScriptUnit).Style = (IxdaLio.CycadDOM.Style)(this.Style.Clone());

            (shallowCopy as PythonScriptUnit).numberAgitators = this.numberAgitators;
            (shallowCopy as PythonScriptUnit).compartmentWalls = this.compartmentWalls;
            (shallowCopy as PythonScriptUnit).equipmentType = this.equipmentType;
            (shallowCopy as PythonScriptUnit).flash = (ValueAndPercentage)this.flash.Clone();
            (shallowCopy as PythonScriptUnit).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as PythonScriptUnit).pTagControlPointOffset = this.pTagControlPointOffset;
            (shallowCopy as PythonScriptUnit).pAgTagControlPointLocation = this.pAgTagControlPointLocation;
            (shallowCopy as PythonScriptUnit).pAgTagControlPointOffset = this.pAgTagControlPointOffset;
            (shallowCopy as PythonScriptUnit).Script = this.Script;
        }
        #endregion

        #region Public Properties 

        /// <summary>
        /// FriendlyTypeName
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string FriendlyTypeName
        {
            // Returns a fixed name whatever ProcessType or EquipmentType hold.
            get
            {
                return "PythonScriptUnit";
            }
        }
        /// <summary>
        /// This attribute applies to the Description property that follows. The region directive
        /// between them does not separate the two.
        /// </summary>
        [Browsable(false)]
        #region Utilities
        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            // Returns the same fixed text as FriendlyTypeName.
            get
            {
                return "PythonScriptUnit";
            }
        }
        /// <summary>
        /// Gets or sets the text that appears on the drawing icon.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        [MergableProperty(false)]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Acts only on a real change. The changing event comes before the assignment and
                // the changed event after it, with a redraw between them. Most setters in this
                // class follow this pattern.
                if(base.Text != value)
                {
                    this.RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the unit is drawn as a block.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                // A redraw is needed because DrawShape picks between the plain and the block
                // drawing from this field.
                if (drawAsBlock != value)
                {
                    this.RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Gets or sets Visibility.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        [MergableProperty(false)]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Acts only on a change, redrawing between the changing and changed events.
                if (base.Visible!= value)
                {
                    this.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of the element.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Style")]
        [InvalidateOnChanged]
        public new IxdaLio.CycadDOM.Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // Compares through the getter, so the comparison sees base.Style.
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
        /// Gets the layers of this element.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        public new IxdaLio.CycadDOM.ElementLayerCollection Layers
        {
            // Read-only here. Changes are made in place on the returned collection.
            get
            {
                return base.Layers;
            }
        }
      
        /// <summary>
        /// Gets or sets Size.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Size")]
        [InvalidateOnChanged]
        public new IxdaLio.CycadDOM.Geometry2D.Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // The events are named "Element Size", not after the property, so listeners keyed
                // on the name must use that text.
                if (this.Size != value)
                {
                    this.RaisePropertyChangingEvent("Element Size", false);
                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Element Size", false);
                }
            }
        }

        /// <summary>
        /// Gets Centre.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Size")]
        [InvalidateOnChanged]
        public IxdaLio.CycadDOM.Geometry2D.Point2D Centre
        {
            get
            {
                // Computed from the bounding rectangle on every read, never stored.
                // OnSizePositionChanged places both tags relative to this same centre.
                return this.BoundingRectangle.Center;
            }
        }

        /// <summary>
        /// Gets or sets Opacity.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Opacity")]
        [InvalidateOnChanged]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                // Acts only on a change, with the usual changing event, redraw and changed event.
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
        /// Gets or sets Pinpoint.
        /// </summary>
        [CycadElement]
        [Category("Appearance")]
        [Description("Pinpoint")]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                // Acts only on a change, redrawing between the two events.
                if (base.PinPoint != value)
                {
                    this.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// Gets an array of orthogonal connection points for this element.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [InvalidateOnChanged]
        [Description("Connection points for the connection of input and output streams to the unit")]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                // This is the collection that OnAddToDiagram, PositionCoilPoints and
                // RemoveHeatTransferPoints change in place.
                return base.ConnectionPoints;
            }
        }

        /// <summary>
        /// Gets or sets the number of pieces of equipment.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            set
            {
                // Raises both events even when the value is unchanged, and accepts any integer
                // without a range check.
                this.RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        #endregion
        #region DesignPoint 
        /// <summary>
        /// Gets or sets the design point.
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
                // Replaces only the field. designPoints and ConnectionPoints keep the old point,
                // and no change events are raised.
                if (designpt != value)
                    designpt = value;
            }
        }
        /// <summary>
        /// Gets or sets the component design point control points.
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
                // Replacing the collection raises no events. SerializeObjectInfo writes whatever
                // collection is set here.
                if (designPoints != value)
                    designPoints = value;
            }
        }
        #endregion
        #region DataPoint 
        /// <summary>
        /// Gets or sets the data point.
        /// </summary>
        [Browsable(false)]
        public DataPoint DataPoint
        {
            get
            {
                return datapt;
            }
            set
            {
                // Replaced again on the next OnAddToDiagram, which always creates a new data
                // point.
                if (datapt != value)
                    datapt = value;
            }
        }
        /// <summary>
        /// Gets or sets the data point control points.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DataPoints
        {
            get
            {
                return dataPoints;
            }
            set
            {
                // Stores the collection without events. It is not serialized.
                if (dataPoints != value)
                    dataPoints = value;
            }
        }
        #endregion
        #region Extended Properties

        /// <summary>
        /// Gets or Sets HeatTransfer information
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        [InvalidateOnChanged]
        public HeatTransfer HeatTransfer
        {
            get
            {
                // Reading this property has side effects. It copies the HeatTransfer object's
                // equipment choice into heatTransferEquipment, which PositionConnectionPoints and
                // both sheets use, and it redraws the unit on every read.
                this.heatTransferEquipment = this.heatTransfer.HeatTransferEquipment;
                this.Invalidate();
                return heatTransfer;
            }
            set
            {
                // Replacing the object does not update heatTransferEquipment until the getter is
                // next read.
                if (heatTransfer != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    this.RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        /// <summary>
        /// Gets or Sets HeatLoss amount
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        [InvalidateOnChanged]
        public EnergyLoss HeatLoss
        {
            get
            {
                // Serialized and written into the XML energy balance list through an EnergyLoss
                // helper.
                return heatloss;
            }
            set
            {
                if (heatloss != value)
                {
                    this.RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    this.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ShaftWork amount
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        [InvalidateOnChanged]
        public Shaftwork ShaftWork
        {
            get
            {
                // Serialized and written into the XML energy balance list through a Shaftwork
                // helper.
                return shaftWork;
            }
            set
            {
                if (shaftWork != value)
                {
                    this.RaisePropertyChangingEvent("ShaftWork");
                    shaftWork = value;
                    this.RaisePropertyChangedEvent("ShaftWork");
                }
            }
        }

        /// <summary>
        /// Gets Components List.
        /// </summary>
        [Browsable(false)]
        [Category("Process Unit")]
        [InvalidateOnChanged]
        public ArrayList ComponentsList
        {
            get
            {
                return componentsList;
            }
            set
            {
                // Replaces the list without events. The design point keeps the list it was given
                // in OnAddToDiagram until that method runs again.
                componentsList = value;
            }
        }
        /// <summary>
        /// Gets or Sets the Selected List.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                // Returns the field as it is, including null.
                if (this.selectedList != null)
                    return this.selectedList;
                return null;
            }
            set
            {
                if (selectedList != value)
                {
                    // Raised under the name "Selected", not "SelectedList".
                    this.RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    this.RaisePropertyChangedEvent("Selected", true);
                }
            }
        }
        /// <summary>
        /// Gets or sets the position of the EquipmentTag.
        /// </summary>
        [Description("Position of the TagControlPoint")]
        [InvalidateOnChanged]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return this.pTagControlPointLocation;
            }
            set
            {
                Point2D newPoint = value;
                // The setter is also wrapped in size and position events, so setting the tag is
                // reported as a change to the element's geometry. MoveElementPointCallback updates
                // the offset first, so a position rebuilt as centre plus offset lands on the same
                // point.
                if (this.pTagControlPointLocation != newPoint)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = newPoint;
                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the position of the AgitatorTag.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("Position of the TagControlPoint")]
        public Point2D AgitatorTagControlPoint
        {
            get
            {
                return this.pAgTagControlPointLocation;
            }
            set
            {
                Point2D newPoint = value;
                // Raises only the property events, not the size and position events that the
                // equipment tag setter raises.
                if (this.pAgTagControlPointLocation != newPoint)
                {
                    this.RaisePropertyChangingEvent("pAgTagControlPoint");
                    this.pAgTagControlPointLocation = newPoint;
                    this.RaisePropertyChangedEvent("pAgTagControlPoint");
                }
            }
        }
        /// <summary>
        /// Gets or sets whether the unit is to be calculated
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public Boolean Active
        {
            get
            {
                return active;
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
        /// Gets or sets the Python Script.
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [Description("Add the Python Script code here.")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        [MergableProperty(false)]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string Script
        {
            get
            {
                return this.script;
            }
            set
            {
                // Raises its events under the lower-case name "script" and redraws the unit.
                if (this.script != value)
                {
                    this.RaisePropertyChangingEvent("script", false);
                    this.script = (string)value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("script", false);
                }
            }
        }
        /// <summary>
        /// Gets or sets the ProcessUnitID value.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("Gets or sets the ProcessUnitID value.")]
        [InvalidateOnChanged]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                // Stores the value without change events or a redraw.
                if (this.processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets Process Type.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                // Rebuilds the text from ToString on every read and caches it in processType. It
                // returns the part after the first dot and before any second one, so a string such
                // as "A.B" gives "B". The string must contain at least one dot, or words[1] is out
                // of range.
                string str = this.ToString();
                string[] words = ("").Split('.');
                words = str.Split('.');
                processType = words[1];
                return processType;
            }
            set
            {
                // A value set here lasts only until the getter is next read, because the getter
                // overwrites processType.
                if (this.processType != value)
                {
                    processType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the EquipmentDescription.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescription;
            }
            set
            {
                // Redraws the unit on a change but raises no change events.
                if (this.equipmentDescription != value)
                {
                    this.equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the equipment.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }
            set
            {
                // Redraws on a change. EquipmentList and ProcessDesignCriteria fill an empty value
                // from processType and keep the filled value.
                if (this.equipmentType != value)
                {
                    this.equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets Design Mode.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        [InvalidateOnChanged]
        public eDesignMode DesignMode
        {
            get
            {
                return designMode;
            }
            set
            {
                // Stores the value with no events or redraw. XmlProcessUnit writes it as the
                // Design Mode parameter.
                if (this.designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the percentage of feed that is flashed.
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [Description("Sets the fraction of the feed material that is flashed to the flash stream (if there is a flash stream).")]
        [InvalidateOnChanged]
        public ValueAndPercentage FlashFraction
        {
            get
            {
                return this.flash;
            }
            set
            {
                // Raises its events with the true flag, as the other measured-value setters do.
                if (this.flash != value)
                {
                    this.RaisePropertyChangingEvent("FlashFraction", true);
                    this.flash = value;
                    this.RaisePropertyChangedEvent("FlashFraction", true);
                }
            }
        }

        #region Reactors
        /// <summary>
        /// Gets or sets the ReactorModel value.
        /// </summary>
        [Category("Reactions")]
        [Description("Gets or sets the ProcessUnitID value.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return reactorModel;
            }
            set
            {
                // Stores the value silently. XmlProcessUnit writes it under both Model and Type.
                if (this.reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }
        /// <summary>
        /// Get set the EquipmentTag value.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("Gets or sets the ProcessUnitID value.")]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        [InvalidateOnChanged]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {
                // The redraw is needed because DrawText draws this tag at the equipment tag
                // control point.
                if (this.equipmentTag != value)
                {
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the AgitatorTag.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string AgitatorTag
        {
            get
            {
                return this.agitatorTag;
            }
            set
            {
                // The text is stored only while AgitationEquipment isn't None; with None, the new
                // value is dropped but the unit is still redrawn.
                if (this.agitatorTag != value)
                {
                    if(AgitationEquipment != eAgitatorType.None)
                        this.agitatorTag = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Builds the control points.
        /// </summary>
        /// <returns></returns>
        protected override ControlPointCollection BuildControlPoints()
        {

            // Adds the two tag handles after the base element's own control points.
            ControlPointCollection controls = base.BuildControlPoints();

            // Each handle is created once and reused, because the element point callbacks compare
            // points by reference with these fields.
            if (this.pTagControlPoint == null)
            {
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Center, Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            // The equipment tag handle is placed through the callbacks below, which report it as
            // supported and return pTagControlPointLocation.
            controls.Add(this.pTagControlPoint);

            if (this.pAgTagControlPoint == null)
            {
                this.pAgTagControlPoint = new ControlPoint(ElementPointPositionType.Center, Point2DExtended.Empty);
                this.pAgTagControlPoint.FillColor = Color.Green;
                this.pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Small;
            }
            // The agitator tag handle is always added, even when agitation is None or the tag is
            // empty.
            controls.Add(this.pAgTagControlPoint);

            return controls;
        }

        /// <summary>
        /// Direct callback from the element point to determine if it is 
        /// repositionable for user maintenance.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <returns></returns>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Both tag handles are reported as supported, so their position and movement go
            // through the callbacks below. All other points are left to the base element.
            if (elementPoint == this.pTagControlPoint)
            {
                return true;
            }
            else if (elementPoint == this.pAgTagControlPoint)
            {
                return true;
            }
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Direct callback to get the new location for an element point.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <returns></returns>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D location = new Point2D(
                this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);

            // The tag handles sit on the stored tag locations; every other point uses the base
            // element's placement.
            if (elementPoint == this.pTagControlPoint)
            {
                return (this.pTagControlPointLocation);
            }
            if (elementPoint == this.pAgTagControlPoint)
            {
                return (this.pAgTagControlPointLocation);
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Direct callback to determine if an element point can be moved to
        /// provide rubberbanding.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <param name="offset"></param>
        /// <param name="allowAdjustingOffset"></param>
        /// <returns></returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Allows every move and leaves the offset unchanged.
            return true;
        }

        /// <summary>
        /// Direct callback to move an element point.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <param name="offset"></param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // The new offset is taken from the tag's moved position before it is stored. For
            // example, with the centre at (2, 1) and the tag at (2, 2.5), a drag of (0.5, 0) moves
            // the tag to (2.5, 2.5) and stores an offset of (0.5, 1.5).
            if (elementPoint == this.pTagControlPoint)
            {
                Point2D point = this.EquipmentTagControlPoint;
                point.Offset((Point2D)offset);
                this.pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = point;
            }
            else if (elementPoint == this.pAgTagControlPoint)
            {
                Point2D point = this.AgitatorTagControlPoint;
                point.Offset((Point2D)offset);
                this.pAgTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                this.pAgTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.AgitatorTagControlPoint = point;
            }
            // The whole page is redrawn, because the tag can be drawn outside the unit's bounds.
            this.Page.Invalidate();
        }
        /// <summary>
        /// Gets the Reactions
        /// </summary>
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true), InvalidateOnChanged]
        [MergableProperty(false)]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        [CycadElement]
        [XmlIgnore]
        public string Reactions
        {
            get
            {
                // Read-only text with no setter. The reaction editor attached to it works on the
                // reactions held elsewhere.
                return this.reactions;
            }
        }

        /// <summary>
        /// Gets or sets the Reaction List.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // Returns the field as it is, including null.
                if(reactionExtList != null)
                    return (reactionExtList);
                return null;
            }
            set
            {
                // Acts only on a change. ProcessDesignCriteria and XmlProcessUnit then read the
                // new list.
                if (reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the Volume
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [Description("PythonScriptUnit Volume")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }
            set
            {
                // Raises events only when the new object differs from the current one.
                if (volume != value)
                {
                    this.RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }

            }
        }

        /// <summary>
        /// Gets or sets Temperature
        /// </summary>
        [CycadElement]
        [Category("Operating Conditions")]
        [Description("PythonScriptUnit Temperature")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                // Same pattern as Volume. The value is printed on both sheets.
                if (temperature != value)
                {
                    this.RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets Pressure
        /// </summary>
        [CycadElement]
        [Category("Operating Conditions")]
        [Description("PythonScriptUnit Pressure")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        public PressureAndUnit Pressure
        {
            get
            {
                return pressure;
            }
            set
            {
                // Same pattern as Temperature.
                if (pressure != value)
                {
                    this.RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    this.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the energy balance type
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        [InvalidateOnChanged]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return energyBalance;
            }
            set
            {
                // Acts only on a change. XmlProcessUnit writes the value under Energy Balance.
                if (energyBalance != value)
                {
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
        /// <summary>
        /// The AgitatorTag setter reads this value: while it is None, new tag text is ignored.
        /// </summary>
        [CycadElement]
        [Category("Equipment")]
        [InvalidateOnChanged]
        public eAgitatorType AgitationEquipment
        {
            get
            {
                return agitationEquipment;
            }
            set
            {
                if (agitationEquipment != value)
                {
                    this.RaisePropertyChangingEvent("AgitationEquipment");
                    agitationEquipment = value;
                    this.RaisePropertyChangedEvent("AgitationEquipment");
                }
            }
        }
        /// <summary>
        /// Gets or sets the number of agitators.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of agitators.")]
        public int AgitatorNumberOf
        {
            get
            {
                return agitatorNumberOf;
            }
            set
            {
                // Raises both events even when the value is unchanged, and accepts any integer.
                this.RaisePropertyChangingEvent("Agitator Number Of", false);
                agitatorNumberOf = value;
                this.RaisePropertyChangedEvent("Agitator Number Of", false);
            }
        }
        /// <summary>
        /// Gets or sets the compartment walls for the height equal to the volume between the interface
        /// </summary>
        [CycadElement]
        [Category("Equipment")]
        [InvalidateOnChanged]
        public bool CompartmentWalls
        {
            get
            {
                return compartmentWalls;
            }
            set
            {
                // The redraw here comes after the changed event.
                if (compartmentWalls != value)
                {
                    this.RaisePropertyChangingEvent("Compartment Walls");
                    compartmentWalls = value;
                    this.RaisePropertyChangedEvent("Compartment Walls");
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Number of Agitators
        /// </summary>
        [CycadElement]
        [Category("Equipment")]
        [InvalidateOnChanged]
        public int NumberOfAgitators
        {
            get
            {
                return numberAgitators;
            }
            set
            {
                // The comparison uses the raw value, before the minimum is applied. Setting 1
                // while 2 is stored therefore still raises events, and then stores 2 again.
                if (numberAgitators != value)
                {
                    this.RaisePropertyChangingEvent("Number of Agitators");
                    // Values below 2 are stored as 2: for example, 0 or 1 gives 2, while 5 is kept
                    // as 5.
                    if (value < 2)
                    {
                        numberAgitators = 2;
                    }
                    else
                    {
                        numberAgitators = value;
                    }
                    this.RaisePropertyChangedEvent("Number of Agitators");
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// The type of equipment used for heating or cooling.
        /// </summary>
        [Category("Equipment")]
        public eHeatTransferEquipment HeatTransferEquipment
        {
            get
            {
                return heatTransferEquipment;
            }
            set
            {
                // Does not move or remove any heat transfer points; PositionConnectionPoints acts
                // on this value in OnAddToDiagram. The next read of HeatTransfer overwrites it.
                if (heatTransferEquipment != value)
                {
                    this.RaisePropertyChangingEvent("Heat Transfer Equipment");
                    heatTransferEquipment = value;
                    this.RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }

        /// <summary>
        /// Gets or sets the evaporation rate.
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [InvalidateOnChanged]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return evaporationRate;
            }
            set
            {
                // ProcessDesignCriteria shows the rate only when its text parses to a non-zero
                // number.
                if (evaporationRate != value)
                {
                    this.RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    this.RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the heat duty.
        /// </summary>
        [CycadElement]
        [Category("EnergyBalance")]
        [InvalidateOnChanged]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return heatTransferDuty;
            }
            set
            {
                // Acts only on a change. The value appears in the equipment list row and in the
                // XML energy balance.
                if (heatTransferDuty != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// The percentage of the total volume that is used
        /// </summary>
        [Category("Vessel")]
        [Description("Percentage of the total volume that is active")]
        [InvalidateOnChanged]
        public ValueAndPercentage VolumeUtilisation
        {
            get
            {
                return volumeUtilisation;
            }
            set
            {
                // Printed as a percentage with its unit on the Process Design Criteria sheet.
                if (volumeUtilisation != value)
                {
                    this.RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    this.RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }
        /// <summary>
        /// Gets or sets the materials of construction
        /// </summary>
        [CycadElement]
        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [Hookable(true), Recordable(true), InvalidateOnChanged]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return materialsOfConstruction;
            }
            set
            {
                // Acts only on a change. The value is printed by name on both sheets.
                if (materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        /// <summary>
        /// Gets or sets the Reaction.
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
                // Stored without events. It is neither serialized nor cloned.
                reactionSingle = (Reaction)value;
            }
        }
        #endregion Extended Properties
        /// <summary>
        /// Override when the unit is being placed on a problem diagram.
        /// </summary>
        /// <param name="document">Document.</param>
        protected override void OnAddToDiagram(Document document)
        {
            // Base placement runs first, so the bounding rectangle used below belongs to the
            // placed unit.
            base.OnAddToDiagram(document);

            // The design point gets the same list instance as componentsList, not a copy.
            designpt.ComponentsList = componentsList;

            // Stream points are added only when the unit has none, so a unit that already has its
            // points does not get duplicates. designpt is added here as a connection point too.
            if (this.ConnectionPoints.Count == 0)
            {

                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(gasOut);
                this.ConnectionPoints.Add(solidOut);
                this.ConnectionPoints.Add(designpt);
            }
            // A new data point replaces any previous or loaded one on every call. It is not added
            // to ConnectionPoints here.
            datapt = new DataPoint(ConnectionPointType.Outlet, ElementPointPositionType.North);
            datapt.Name = "Data Point";
            Point2D rectPoint = this.BoundingRectangle.Center;
            // An equipment tag not yet placed goes below the centre by 1.5 times half the height,
            // which is 0.75 of the height. For example, a height of 2 m moves the tag 1.5 m from
            // the centre. A placed tag keeps its offset.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            // The tag is placed at the centre plus its offset, the same rule that
            // OnSizePositionChanged follows.
            rectPoint.Offset(pTagControlPointOffset);
            pTagControlPointLocation = rectPoint;
            // Runs with heatTransferEquipment as last set or synced, so coil points appear only if
            // that value is Coils.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Override for when the size position changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // Base handling runs first, so the bounding rectangle is already updated when the tags
            // are placed.
            base.OnSizePositionChanged(e);
            // An element still in pixels (not sized yet) is given a fixed size of 4 by 2 inches. Assigning Size
            // raises another size or position change, which re-enters this method with inch
            // units, and this branch is then skipped.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                this.Size = new Size2D(new MeasurementUnit(4, MeasurementUnitType.Inches), new MeasurementUnit(2, MeasurementUnitType.Inches));
            }

            // The rectangle and its centre are put into meters before the tag offsets are added to
            // them.
            this.BoundingRectangle.SetUnitType(MeasurementUnitType.Meters);
            this.BoundingRectangle.Center.SetUnitType(MeasurementUnitType.Meters);
            Point2D rectPoint = BoundingRectangle.Center;
            GetTransformedPoint(rectPoint);
            // Each tag is placed at the new centre plus its stored offset. For example, a move of
            // the centre from (2, 1) to (3, 1) with an offset of (0, 1.5) takes the tag from (2,
            // 2.5) to (3, 2.5).
            Point2D tPoint = new Point2D(BoundingRectangle.Center.X,
                            BoundingRectangle.Center.Y);
            tPoint.X = tPoint.X + pTagControlPointOffset.X;
            tPoint.Y = tPoint.Y + pTagControlPointOffset.Y;
            this.pTagControlPointLocation = tPoint;
            // Same rule for the agitator tag, using its own offset.
            Point2D tAgPoint = new Point2D(BoundingRectangle.Center.X,
                            BoundingRectangle.Center.Y);
            tAgPoint.X = tAgPoint.X + pAgTagControlPointOffset.X;
            tAgPoint.Y = tAgPoint.Y + pAgTagControlPointOffset.Y;
            this.pAgTagControlPointLocation = tAgPoint;
            // Page is null while the unit is not on a page, so the redraw is skipped then.
            if (Page != null)
                this.Page.Invalidate();
        }
        /// <summary>
        /// Position the connection points for a component and given heat transfer equipment
        /// </summary>
        private void PositionConnectionPoints()
        {
            // Only None and Coils change anything. For any other equipment value, the existing
            // heat transfer points are left as they are.
            switch (heatTransferEquipment)
            {
                case (eHeatTransferEquipment.None):
                    {
                        RemoveHeatTransferPoints();
                        break;
                    }
                case (eHeatTransferEquipment.Coils):
                    {
                        PositionCoilPoints();
                        break;
                    }
            }
        }

        /// <summary>
        /// Position the coil connection points for the unit.
        /// </summary>
        private void PositionCoilPoints()
        {
            Point2D pt = new Point2D();
            MeasurementUnit length = new MeasurementUnit();
            // length is half the unit's width, and both coil offsets below are fractions of it.
            length = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;

            // Missing points are created with their names. Existing ones, including those found
            // after loading, are reused.
            if (heatTransferPtIn == null)
            {
                heatTransferPtIn =
                            new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.South);
                heatTransferPtIn.Name = "Heat Transfer Inlet";
            }

            if (heatTransferPtOut == null)
            {
                heatTransferPtOut =
                            new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.South);
                heatTransferPtOut.Name = "Heat Transfer Outlet";
            }

            if (heatTransferPtIn != null)
            {
                pt.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meters);
                pt.X = new MeasurementUnit(0.0, MeasurementUnitType.Meters);
                // The inlet sits at -L/4 + L/8 - L/16 = -3L/16 from its anchor. For example, a
                // width of 2 m gives L = 1 m and an offset of -0.1875 m.
                pt.X = pt.X - (length / 4) + (length / 8) - (length / 16);
                heatTransferPtIn.Offset = new Point2DExtended(pt);
                // The point is added only once. Repeated calls just update the offset of a point
                // already attached.
                if (!this.ConnectionPoints.Contains(heatTransferPtIn))
                {
                    heatTransferPtIn.Name = "Heat Transfer Inlet";
                    this.ConnectionPoints.Add(heatTransferPtIn);
                }
            }

            if (heatTransferPtOut != null)
            {
                pt.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meters);
                pt.X = new MeasurementUnit(0.0, MeasurementUnitType.Meters);
                // The outlet sits at 3L/4 - L/16 = 11L/16. With a width of 2 m this is 0.6875 m.
                pt.X = pt.X + (length * 3 / 4) - (length / 16);
                heatTransferPtOut.Offset = new Point2DExtended(pt);
                if (!this.ConnectionPoints.Contains(heatTransferPtOut))
                {
                    heatTransferPtOut.Name = "Heat Transfer Outlet";
                    this.ConnectionPoints.Add(heatTransferPtOut);
                }
            }
        }

        /// <summary>
        /// Remove heat transfer connection points only.
        /// </summary>
        private void RemoveHeatTransferPoints()
        {
            // Removes every HeatTransferPoint and keeps all other connection points.
            for (int j = 0; j < this.ConnectionPoints.Count; j++)
            {
                ConnectionPoint connPoint = this.ConnectionPoints[j];
                if (connPoint is HeatTransferPoint)
                {
                    this.ConnectionPoints.Remove(connPoint);
                    // After a removal, the next point moves into index j, so j is stepped back to
                    // test it. For example, in [A, H1, H2, B], removing H1 at index 1 moves H2 to
                    // index 1, and it is checked next.
                    j--;
                }
            }
        }

        /// <summary>
        /// Helper function to draw the element shape.
        /// </summary>
        /// <param name="engine">Render engine.</param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // In block mode the rectangle is drawn, then the Text is drawn centred over it. The
            // graphics state is saved so that the transform set here can be undone.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);

                IRenderGraphics graph = engine.Graphics;

                // The angle is zero, so the rotation added below leaves the text level.
                Angle theta = new Angle(0, AngleUnitType.Radian);

                IRenderGraphicsState state = graph.SaveState();

                TransformOperationQueue queue = new TransformOperationQueue();

                Point2D rotationPoint = new Point2D();
                // The text box is built from the unit's Text.
                ParagraphText textText = new ParagraphText(this.Text, IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);
                if (textText != null)
                {
                    Size2D textSize = Rendering.MeasureString(engine, textText.Text);

                    Rectangle2D rectText = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(
                        this.BoundingRectangle.Center.X - (textSize.Width / 2),
                         this.BoundingRectangle.Center.Y - (textSize.Height / 2),
                         textSize.Width,
                         textSize.Height);
                    // The text is first given the unit's rectangle, so it is rotated about the
                    // unit's centre.
                    textText.BoundingRectangle = this.BoundingRectangle;
                    rotationPoint = textText.BoundingRectangle.Center;
                    queue.Enqueue(new TransformRotate(theta, rotationPoint));                    
                    graph.Transform = queue.GetCompositeMatrix(graph.UnitType);
                    Point2D pt = new Point2D();
                    pt.X = textText.BoundingRectangle.Center.X;
                    pt.Y = textText.BoundingRectangle.Center.Y;
                    // The centre is passed through GetTransformedPoint, and the text box is
                    // rebuilt around the result with the unit's width and height.
                    pt = GetTransformedPoint(pt);

                    rectText = new Rectangle2D(pt.X - this.BoundingRectangle.Width / 2,
                                   pt.Y - this.BoundingRectangle.Height / 2,
                                   this.BoundingRectangle.Width,
                                   this.BoundingRectangle.Height);
                    textText.BoundingRectangle = rectText;
                    ((ParagraphText)CoordinateConverter.WorldToPage(this, textText)).RenderFill(graph);


                }

                // Restoring the state keeps the transform set above from affecting later drawing.
                graph.RestoreState(state);
            }
            else
            {
                // Outside block mode, only the filled and outlined rectangle is drawn, with no
                // text.
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
            }
        }

        /// <summary>
        /// Helper function to draw the element text.
        /// </summary>
        /// <param name="engine">Render engine.</param>
        protected override void DrawText(IRenderEngine engine)
        {
            // A tag that is empty or a single space is skipped. Other blank text, such as two
            // spaces, is still drawn.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                this.RotateTag(engine);
            }
            // The agitator tag follows the same rule and is drawn on its own.
            if (agitatorTag != "" && agitatorTag != " ")
            {
                this.RotateAgitatorTag(engine);
            }
        }

        /// <summary>
        /// Draws the equipment tag text in a box the size of the measured text, centred on the tag
        /// control point, with a thin outline around it. The font copies the unit style's name,
        /// size and style, and both the style and the font are disposed when drawing ends.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Near;
                textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                textStyle.OutlineProperties.Weight = LineWeight.Thin;
                using (Font textFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = textFont;

                    engine.Graphics.SetStyle(textStyle);
                    IRenderGraphics graph = engine.Graphics;

                    ParagraphText textText = new ParagraphText("", IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);
                    textText.Text = equipmentTag;

                    IxdaLio.CycadDOM.Geometry2D.Size2D textSize = Rendering.MeasureString(engine, equipmentTag);

                    // The box is centred on the tag point. For example, text 0.4 m wide and 0.1 m
                    // high at (2, 2.5) gets a box from (1.8, 2.45), 0.4 by 0.1.
                    textText.BoundingRectangle = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(
                        this.EquipmentTagControlPoint.X - (textSize.Width / 2),
                         this.EquipmentTagControlPoint.Y - (textSize.Height / 2),
                         textSize.Width,
                         textSize.Height);

                    Angle theta = new Angle(0, AngleUnitType.Radian);
                    IRenderGraphicsState state = graph.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D rotationPoint = new Point2D();
                    if (textText != null)
                    {
                        // The rotation centre is the box centre converted to page coordinates,
                        // because the transform is applied to page coordinates.
                        rotationPoint = CoordinateConverter.WorldToPage(this, textText.BoundingRectangle.Center);
                    }

                    if (textText == null)
                    {
                        return;
                    }
                    queue.Enqueue(new TransformRotate(theta, rotationPoint));

                    graph.Transform = queue.GetCompositeMatrix(graph.UnitType);
                    // The outline around the tag is drawn at 0.5 mm.
                    graph.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5,
                                    MeasurementUnitType.Millimeters));
                    ((ParagraphText)CoordinateConverter.WorldToPage(this, textText)).RenderFill(graph);
                    ((Rectangle2D)CoordinateConverter.WorldToPage(this, textText.BoundingRectangle)).RenderOutline(graph);

                    // The saved state is restored, so the tag's transform and style do not reach
                    // the rest of the drawing.
                    graph.RestoreState(state);
                }
            }
        }

        /// <summary>
        /// Draws the agitator tag the same way as RotateTag, using agitatorTag and the agitator tag
        /// control point.
        /// </summary>
        private void RotateAgitatorTag(IRenderEngine engine)
        {
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Near;
                textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                using (Font textFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = textFont;

                    engine.Graphics.SetStyle(textStyle);
                    IRenderGraphics graph = engine.Graphics;

                    ParagraphText textText = new ParagraphText("", IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);
                    textText.Text = agitatorTag;

                    IxdaLio.CycadDOM.Geometry2D.Size2D textSize = Rendering.MeasureString(engine, agitatorTag);

                    textText.BoundingRectangle = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(
                        this.AgitatorTagControlPoint.X - (textSize.Width / 2),
                         this.AgitatorTagControlPoint.Y - (textSize.Height / 2),
                         textSize.Width,
                         textSize.Height);

                    Angle theta = new Angle(0, AngleUnitType.Radian);
                    IRenderGraphicsState state = graph.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D rotationPoint = new Point2D();
                    if (textText != null)
                    {
                        rotationPoint = CoordinateConverter.WorldToPage(this, textText.BoundingRectangle.Center);
                    }

                    if (textText == null)
                    {
                        return;
                    }
                    queue.Enqueue(new TransformRotate(theta, rotationPoint));
                    graph.Transform = queue.GetCompositeMatrix(graph.UnitType);
                    graph.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5,
                                    MeasurementUnitType.Millimeters));
                    ((ParagraphText)CoordinateConverter.WorldToPage(this, textText)).RenderFill(graph);
                    ((Rectangle2D)CoordinateConverter.WorldToPage(this, textText.BoundingRectangle)).RenderOutline(graph);

                    graph.RestoreState(state);
                }
            }
        }

        /// <summary>
        /// Process unit.
        /// </summary>
        public void XmlProcessUnit(System.Xml.XmlNode node, XmlDocument doc)
        {
            // The new element is created from node's owner document. node must therefore belong to
            // a document; for an XmlDocument itself, OwnerDocument is null.
            XmlElement nodeList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cXml = new CycadXml();

            // Child nodes are appended in this order, and the whole list is attached to node only
            // at the end.
            cXml.AppendXmlNode(nodeList, "Model", this.reactorModel.ToString());

            cXml.AppendXmlNode(nodeList, "EquipmentTag", this.equipmentTag);

            // Type is written with the reactor model again, not with equipmentType or processType.
            cXml.AppendXmlNode(nodeList, "Type", this.reactorModel.ToString());
            
            cXml.AppendXmlParameterNode(nodeList, "Design Mode", this.designMode.ToString(), "");

            cXml.AppendXmlParameterUtilNode(nodeList, "Volume", Volume.Volume ,Volume.Unit, Volume.VolumeLiquid);
                 
            cXml.AppendXmlParameterNode(nodeList, "Temperature", Temperature.Temperature, Temperature.Unit);

            cXml.AppendXmlParameterNode(nodeList, "Pressure", Pressure.Pressure, Pressure.Unit);

            cXml.AppendXmlParameterNode(nodeList, "Volume Utilisation", VolumeUtilisation.Percentage, VolumeUtilisation.Unit);

            // The script text is written as it stands, as one parameter.
            cXml.AppendXmlParameterNode(nodeList, "PythonScript", this.script);

            #region Energy Rates
            // The helper instances serve only as writers. Each is handed this unit's object to
            // write.
            EvaporationRateAndUnit heatRate = new EvaporationRateAndUnit();
            heatRate.XmlWriteEvaporation(this.evaporationRate, nodeList);
            #endregion

            // Energy balance values go into their own child list, which is appended to the
            // parameter list after it is filled.
            XmlElement typeChildNode = nodeList.OwnerDocument.CreateElement("EnergyBalanceList");

            #region  Energy Balance

            cXml.AppendXmlParameterNode(typeChildNode, "Energy Balance", this.energyBalance.ToString(), "");            
            
            cXml.AppendXmlParameterNode(typeChildNode, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

            // The heat transfer object is written from the field directly, so this does not sync
            // heatTransferEquipment the way the property getter does.
            HeatTransfer heatTransferEntry = new HeatTransfer();
            heatTransferEntry.XmlHeatTransfer(this.heatTransfer, typeChildNode);
            EnergyLoss heatLoss = new EnergyLoss();
            heatLoss.XmlHeatLoss(this.heatloss, typeChildNode);
            Shaftwork shaft = new Shaftwork();
            shaft.XmlShaftwork(this.shaftWork, typeChildNode);

            nodeList.AppendChild(typeChildNode);
            #endregion


            // Reactions are written after the energy balance list.
            this.reactionExtList.XmlWriteReactions(nodeList);

            // Attaching the list last means node receives the complete parameter list in one step.
            node.AppendChild(nodeList);
        }

        #region Input Sheets

        #region EquipmentList
        /// <summary>
        /// Equipment list.
        /// </summary>
        /// <param name="row">Current row.</param>
        /// <param name="col">Current column.</param>
        /// <param name="shv">SheetView.</param>
        /// <returns>Returning the last row.</returns>
        public int EquipmentList(int row, int col,  FarPoint.Win.Spread.SheetView shv)
        {
            // The row is filled from col + 1 to col + 11; col itself is not written.
            int column = col;
            int rIndex = row;
            

            column++;
            // An empty equipment type is filled from processType, and the filled value is kept on
            // the unit. processType holds whatever the ProcessType getter, its setter or the
            // archive last put there.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            shv.Cells[rIndex, column].Text = this.equipmentType;
                        
            column++;
            // Values are shown as text with their unit, for example "5, m3".
            shv.Cells[rIndex, column].Text = this.Volume.Volume + ", " + this.Volume.Unit;
                    
            column++;
            shv.Cells[rIndex, column].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
                    
            column++;
            shv.Cells[rIndex, column].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
                
            column++;
            // The volume and design volume computed by MassAndEnergyFlowsProcessUnit, shown as
            // text.
            shv.Cells[rIndex, column].Text = this.VolumeToUnit();

            column++;
            shv.Cells[rIndex, column].Text = this.VolumeDesignToUnit();

            column++;
            shv.Cells[rIndex, column].Text = this.MaterialsOfConstruction.ToString();
                
            double from = 0;
            double to = 0;
            // A single cell type, shared by the three mass cells, shows four decimal places.
            NumberCellType ctNFourDecimals = new NumberCellType();
            ctNFourDecimals.DecimalPlaces = 4;
            column++;
            from = this.MassToUnit();
            shv.Cells[rIndex, column].Value = this.MassToUnit();
            shv.Cells[rIndex, column].CellType = ctNFourDecimals;

            column++;
            // The cell after the mass into the unit holds the mass out.
            to = this.MassFromUnit();
            shv.Cells[rIndex, column].Value = to;
            shv.Cells[rIndex, column].CellType = ctNFourDecimals;

            column++;
            // The difference is out minus in. For example, a MassToUnit of 100 and a MassFromUnit
            // of 98 give -2.
            shv.Cells[rIndex, column].Value = to - from;
            shv.Cells[rIndex, column].CellType = ctNFourDecimals;

            column++;
            shv.Cells[rIndex, column].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
            
            // The row is returned unchanged, so the caller moves to the next row.
            return rIndex;
        }

        /// <summary>
        /// Each helper builds a new MassAndEnergyFlowsProcessUnit and passes it this unit.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit method = new MassAndEnergyFlowsProcessUnit();
            return method.MassToUnit(this);
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit method = new MassAndEnergyFlowsProcessUnit();
            return method.MassFromUnit(this);
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit method = new MassAndEnergyFlowsProcessUnit();
            return method.VolumeToUnit(this).ToString();
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit method = new MassAndEnergyFlowsProcessUnit();
            return method.VolumeDesignToUnit(this).ToString();
        }


        #endregion EquipmentList

        #region ProcessDesignCriteria      
        /// <summary>
        /// Method that creats a list of the property parameters and prints them in the Process Design Criteria sheet.
        /// </summary>
        /// <param name="row">Current row.</param>
        /// <param name="pdc">SheetView.</param>
        /// <returns>The next row after the written criteria.</returns>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            // Writing starts two rows below row. For example, with row 10 the Equipment header
            // goes in row 12, the equipment rows in 13 to 19, Operating Conditions in 21 to 23,
            // and Mass Balance in 25, plus row 26 when an evaporation rate is shown.
            int rIndex = 0;            
            rIndex = row;
            rIndex++;
            rIndex++;
            // Section headers are underlined in column 1. Labels go in column 1, values in column
            // 3 and units in column 4.
            pdc.Cells[rIndex, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rIndex, 1].Text = "Equipment";
            rIndex++;

            pdc.Cells[rIndex, 1].Text = "Type";
            // As in EquipmentList, an empty type is filled from processType, and the filled value
            // is kept on the unit.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            pdc.Cells[rIndex, 3].Text = this.equipmentType;
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Number of units";
            pdc.Cells[rIndex, 3].Text = this.numberOf.ToString();
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Agitation";
            pdc.Cells[rIndex, 3].Text = this.AgitationEquipment.ToString();
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[rIndex, 3].Text = this.heatTransferEquipment.ToString();  
            rIndex++;

            pdc.Cells[rIndex, 1].Text = "Volume";
            pdc.Cells[rIndex, 3].Text = this.Volume.Volume;
            pdc.Cells[rIndex, 4].Text = this.Volume.Unit;
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Volume Utilisation";
            pdc.Cells[rIndex, 3].Text = this.volumeUtilisation.Percentage;
            pdc.Cells[rIndex, 4].Text = this.volumeUtilisation.Unit;
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Materials Of Construction";
            pdc.Cells[rIndex, 3].Text = this.materialsOfConstruction.ToString();
            rIndex++;
            // The two increments leave a blank row between sections.
            rIndex++;

            pdc.Cells[rIndex, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rIndex, 1].Text = "Operating Conditions";
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Temperature";
            pdc.Cells[rIndex, 3].Text = this.Temperature.Temperature;
            pdc.Cells[rIndex, 4].Text = this.Temperature.Unit;
            rIndex++;
            pdc.Cells[rIndex, 1].Text = "Pressure";
            pdc.Cells[rIndex, 3].Text = this.Pressure.Pressure;
            pdc.Cells[rIndex, 4].Text = this.Pressure.Unit;
            rIndex++;
            rIndex++;

            pdc.Cells[rIndex, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rIndex, 1].Text = "Mass Balance";
            double evapRate;
            // Text that fails to parse leaves evapRate at 0, so an empty or non-numeric rate hides
            // the row, just as a zero rate does.
            double.TryParse(this.evaporationRate.EvaporationRate, out evapRate);
            if (evapRate != 0)
            {
                rIndex++;
                pdc.Cells[rIndex, 1].Text = "Evaporation Rate";
                pdc.Cells[rIndex, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[rIndex, 4].Text = this.evaporationRate.Unit;
            }
            // Value and unit columns are right-aligned from the starting row through the last row
            // written, inclusive.
            for (int i = row; i <= rIndex; i++ )
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            Reaction reaction = new Reaction();
            
            // The reactions are written from the current row on, and the returned row is moved
            // down by one for the caller.
            rIndex = reactionExtList.WriteReactionsPDC(rIndex, pdc, reactionExtList.ReactionList);
            rIndex++;

            return rIndex;
        }
        #endregion ProcessDesignCriteria
        #endregion
        /// <summary>
        /// Override the base CanEditText.
        /// </summary>
        /// <returns></returns>
        public override bool CanEditText()
        {
            // Text cannot be edited in place on the drawing. The Text property is the only way it
            // changes.
            return false;
        }
    }


    #endregion
}
