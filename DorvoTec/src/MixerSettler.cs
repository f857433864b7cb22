/*
 * Defines a drawable flowsheet element for a mixer-settler process unit that holds its operating,
 * vessel, energy-balance and reaction settings and reports them to XML and to spreadsheet sheets.
 * When first added to a diagram it registers three inlets, the organic and aqueous outlets and a
 * design point, then PositionConnectionPoints lays them out from the bounding size, the Flipped
 * direction and the DrawAsBlock setting; DrawShape reads the same two settings. A yellow control
 * point carries the equipment tag, whose location is rebuilt from the bounding centre plus
 * pTagControlPointOffset on add, resize, drag and load. Settings persist through a versioned
 * archive whose write order in SerializeObjectInfo must be mirrored exactly by
 * DeserializeObjectInfo, which also accepts several older layouts. Mass, volume and flow figures
 * in the reports come from MassAndEnergyFlowsProcessUnit.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using CycadDOM = IxdaLio.CycadDOM;

namespace DorvoTec
{
    /// <summary>
    /// An element that can be used for showing a MixerSettler
    /// and performing a mass and energy balance.
    /// </summary>
    [CustomElementTypeAttribute("MixerSettler", "Alex Morgan", "Deprecated")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class MixerSettler : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume, IEvaporationRate, IMixerSettler
    {
        #region Variables
        //non common properties
        private string undoableProperty;
        private Reaction reactionSingle;
        private bool active = true;
        private bool drawAsBlock;
        /// <summary>
        /// Fixed label shown by the Reactions grid entry; the editor attached to that entry is
        /// where the reaction list is actually worked on.
        /// </summary>
        private string reactions = "Reactions";
        private System.Collections.ArrayList reactionList = new System.Collections.ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Shared by reference with the heating fluid selection through the ComponentsList setter,
        /// and with the design point when the element is added to a diagram.
        /// </summary>
        private System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
        private System.Collections.ArrayList selectedList = new System.Collections.ArrayList();
        /// <summary>
        /// Still exposed and cloned, but SerializeObjectInfo does not write it; it is only read
        /// from files older than 1.0.0.5.
        /// </summary>
        private PowerAndUnit motorPower = new PowerAndUnit();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Energy balance mode, written to the XML output under EnergyBalanceList by its enum name.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        private double _aqueousEntrainment = 0.0;
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// DrawShape reads it to shift the impeller when it is Coils; CloneInternals copies it, but
        /// the archive does not store it.
        /// </summary>
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eLid lid = eLid.Open;
        private eBottom bottom = eBottom.Flat;
        private eReactorModel reactorModel = eReactorModel.Extent;
        private eSXModel sxModel = eSXModel.Extent;
        /// <summary>
        /// The Mechanical default is the only setting for which DrawShape draws a shaft, impeller
        /// and motor.
        /// </summary>
        private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
        //energy balance
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Only heatingFluid is handed the component list by the ComponentsList setter; both
        /// selections are cloned and stored.
        /// </summary>
        private CompositionSelection heatingFluid = new CompositionSelection();
        private CompositionSelection coolingFluid = new CompositionSelection();
        /// <summary>
        /// Decides which side the inlets, partition, agitator and weir lines appear on; read from
        /// files newer than 1.0.0.0.
        /// </summary>
        private eFlipped flipped = eFlipped.LeftToRight;
        /// <summary>
        /// Heat-loss object written in every archive and exposed as HeatLoss; it differs from
        /// heatLoss above only by letter case.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        private Shaftwork shaftWork = new Shaftwork();
        private HeatTransfer heatTransfer = new HeatTransfer();
        //connection points
        ConnectionPointCollection designPoints;

        private ConcentrationAndUnit organicEntrainment = new ConcentrationAndUnit();
        private ConcentrationAndUnit aqueousEntrainment = new ConcentrationAndUnit();

        //common properties
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.IsInput, ElementPointPositionType.TopLeft, new Point2DExtended(new CycadDOM.Measurement.MeasurementUnit(0.1, CycadDOM.Measurement.MeasurementUnitType.inches), new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches)), "Inlet1");
        /// <summary>
        /// These initial inlet offsets of 0.1, 0.2 and 0.3 in along the top hold only until
        /// PositionConnectionPoints replaces them from the current width on add, flip or block
        /// change.
        /// </summary>
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.IsInput, ElementPointPositionType.TopLeft, new CycadDOM.Geometry2D.Point2DExtended(new CycadDOM.Measurement.MeasurementUnit(0.2, CycadDOM.Measurement.MeasurementUnitType.inches), new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches)), "Inlet2");
        private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.IsInput, ElementPointPositionType.TopLeft, new CycadDOM.Geometry2D.Point2DExtended(new CycadDOM.Measurement.MeasurementUnit(0.3, CycadDOM.Measurement.MeasurementUnitType.inches), new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches)), "Inlet3");
        /// <summary>
        /// Outlet positions are likewise replaced by PositionConnectionPoints; output1 is the
        /// organic outlet and output2 the aqueous one, and these two plus the three inlets and
        /// designpt are what OnAddToDiagram registers.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.IsOutput, ElementPointPositionType.TopRight, "Organic Out");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.IsOutput, ElementPointPositionType.BottomRight, "Aqueous Out");
        private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.IsInput, ElementPointPositionType.BottomLeft, "Gas In");
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.IsOutput, ElementPointPositionType.TopRight, "Vent");
        /// <summary>
        /// The constructor puts this point in designPoints and OnAddToDiagram adds it to
        /// ConnectionPoints, so the same object sits in both collections.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.IsInput, ElementPointPositionType.MiddleCenter, "Design Point");
        /// <summary>
        /// Stays -1 until assigned through ProcessUnitID; stored as a plain int.
        /// </summary>
        int processUnitID = -1;
        /// <summary>
        /// Cache that the ProcessType getter overwrites from the type name on every read;
        /// XmlProcessUnit and the report methods read this field directly, so they see the last
        /// value cached or assigned.
        /// </summary>
        string processType = "";
        string equipmentTag = "";
        string equipmentDescription = "";
        /// <summary>
        /// Empty means unset: EquipmentList and ProcessDesignCriteria replace an empty value with
        /// processType and keep that replacement in the field.
        /// </summary>
        string equipmentType = "";
        eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Absolute location of the tag text and its control point; it is rebuilt from the bounding
        /// centre plus pTagControlPointOffset, so this default is replaced once the element is
        /// placed.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, CycadDOM.Measurement.MeasurementUnitType.inches);
        /// <summary>
        /// Built lazily by BuildControlPoints and compared by reference in the callbacks to pick
        /// the tag handle out from other element points.
        /// </summary>
        ControlPoint pTagControlPoint = null;
        /// <summary>
        /// Tag position relative to the bounding centre; OnAddToDiagram reads a value equal to new
        /// Point2D() as no offset chosen yet and then supplies one.
        /// </summary>
        Point2D pTagControlPointOffset;
        private int numberOf = 1;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public MixerSettler()
            : base()
        {
            // Gives the element outline a 0.75 pt line; the partition, lid, agitator and weir
            // lines in DrawShape use their own 0.5 pt style.
            CycadDOM.Measurement.MeasurementUnit swu = new CycadDOM.Measurement.MeasurementUnit(0.75, CycadDOM.Measurement.MeasurementUnitType.points);
            Style.OutlineProperties.Weight = new CycadDOM.LineWeight(swu);

            // Only this constructor creates the design point collection; the archive constructor
            // does not set it, which is why DeserializeObjectInfo tests it for null.
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }

        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive"></param>
        protected MixerSettler(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }
        #endregion

        #region Serialization functions

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive"></param>
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Base element data goes first, and DeserializeObjectInfo reads the base part first in
            // turn, because the archive is read back in the same sequence.
            base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 12);
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(volumeUtilisation);
            // Enums are stored as their int values, so renumbering any of these enums changes what
            // existing files load as.
            archive.Write((int)energyBalance);
            archive.Write((int)sxModel);
            archive.Write((int)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(evaporationRate);
            archive.Write((int)lid);
            archive.Write((int)bottom);
            archive.Write((int)agitationEquipment);
            archive.Write((int)materialsOfConstruction);
            // Only the single default design point is stored; designPoints is rebuilt from it on
            // load.
            archive.WriteObject(designpt);
            // Point2D goes through DomSerializationHelper rather than WriteObject, so it must be
            // read back with the matching ReadPoint2D.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatingFluid);
            archive.WriteObject(coolingFluid);
            archive.Write((int)flipped);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
            archive.WriteObject(heatTransfer);
            archive.Write(_aqueousEntrainment);
            archive.Write(numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
            archive.WriteObject(aqueousEntrainment);
            archive.WriteObject(organicEntrainment);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive"></param>
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Base data precedes this element's data in the stream, so it must be consumed first.
            base.DeserializeObjectInfo(archive);
            int iVersion = archive.ReadVersion(2, 0, 0, 12);
            int ppCount;
            if (iVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                // Old layout: a count followed by that many Reaction objects, appended one by one
                // to the list the field initializer created.
                int noOfReactions = archive.ReadInt32();
                int counter = 0;
                while (counter < noOfReactions)
                {
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                    counter++;
                }

            }
            else
            {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            this.volume = archive.ReadObject() as VolumeAndUnit;
            if (iVersion < DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                this.motorPower = archive.ReadObject() as PowerAndUnit;

            }
            this.temperature = archive.ReadObject() as TemperatureAndUnit;
            this.pressure = archive.ReadObject() as PressureAndUnit;
            this.volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
            if (iVersion < DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                this.gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            }
            this.energyBalance = (eEnergyBalance)archive.ReadInt32();
            if (iVersion < DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                this.reactorModel = (eReactorModel)archive.ReadInt32();
            }
            else
            {
                this.sxModel = (eSXModel)archive.ReadInt32();
            }
            this.designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();
            this.processType = archive.ReadString();
            this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            this.lid = (eLid)archive.ReadInt32();
            this.bottom = (eBottom)archive.ReadInt32();
            this.agitationEquipment = (eAgitatorType)archive.ReadInt32();
            this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            ppCount = 0;
            if (iVersion < DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                ppCount = archive.ReadInt32();
                // designPoints has no initializer and the archive constructor leaves it unset, so
                // it is null here; it is created only when at least one point is to be added.
                if (this.designPoints == null && ppCount>0)
                {
                    this.designPoints = new ConnectionPointCollection(this);
                }
                if (this.designPoints != null)
                {
                    for (int j = 0; j < ppCount; j++)
                    {
                        // Each point read also replaces designpt, so after the loop designpt is
                        // the last one read until the read that follows replaces it again.
                        designpt = archive.ReadObject() as DesignPoint;
                        if (this.designPoints != null)
                        {
                            this.designPoints.Add(designpt);
                        
                        }
                    }
                }
            }
            // Every version stores one more design point at this position.
            this.designpt = archive.ReadObject() as DesignPoint;
            // The collection is created and given this point only when the old-format branch above
            // did not create it; when that branch did, this point is not added to it.
            if (designPoints == null)
            {
                this.designPoints = new ConnectionPointCollection(this);
                if (designpt != null)
                {
                    this.designPoints.Add(designpt);
                }

            }
            
            // The tag position is restored as saved; pTagControlPointOffset is not serialised, so
            // it is taken back from it, from the centre OnSizePositionChanged places the tag from.
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
            this.heatingFluid = archive.ReadObject() as CompositionSelection;
            this.coolingFluid = archive.ReadObject() as CompositionSelection;
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                this.flipped = (eFlipped)archive.ReadInt32();
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            }
            if (iVersion == DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }

            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                this.heatloss = archive.ReadObject() as EnergyLoss;
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                this.shaftWork = archive.ReadObject() as Shaftwork;
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                this.heatTransfer = archive.ReadObject() as HeatTransfer;
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                // Goes into the plain-number field, which the entrainment properties do not
                // expose.
                this._aqueousEntrainment = archive.ReadDouble();
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                this.numberOf = archive.ReadInt32();
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 8))
            {
                this.drawAsBlock = archive.ReadBoolean();
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 9))
            {
                this.equipmentType = archive.ReadString();
            }
            if (iVersion > DottedVersion.BuildVersion(1, 0, 0, 10))
            {
                this.active = archive.ReadBoolean();
            }
            if(iVersion > DottedVersion.BuildVersion(2, 0, 0, 11))
            {
                this.aqueousEntrainment = archive.ReadObject() as ConcentrationAndUnit;
                this.organicEntrainment = archive.ReadObject() as ConcentrationAndUnit;
            }
        }

        /// <summary>
        /// Copies this element's settings onto the copy produced by the base clone, cloning most
        /// unit-bearing objects so the copy can be edited alone. Values assigned through properties
        /// (Volume, MotorPower, Temperature, Pressure, VolumeUtilisation, GearboxEfficiency,
        /// EnergyBalance, ProcessType, Style, Size, EquipmentType) go through their setters and may
        /// raise change events on the copy, while direct field assignments raise none. Fields not
        /// assigned here, such as heatloss, shaftWork, heatTransfer, the entrainment objects,
        /// numberOf and active, are left as the base clone set them.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A copy of another type receives only the base data.
            if (!(shallowCopy is MixerSettler))
            {
                return;
            }

            (shallowCopy as MixerSettler).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as MixerSettler).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as MixerSettler).MotorPower = (PowerAndUnit)MotorPower.Clone();
            (shallowCopy as MixerSettler).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as MixerSettler).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as MixerSettler).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            (shallowCopy as MixerSettler).GearboxEfficiency = (ValueAndPercentage)GearboxEfficiency.Clone();
            (shallowCopy as MixerSettler).EnergyBalance = this.energyBalance;
            (shallowCopy as MixerSettler).sxModel = this.sxModel;
            (shallowCopy as MixerSettler).designMode = this.designMode;
            (shallowCopy as MixerSettler).equipmentTag = this.equipmentTag;
            (shallowCopy as MixerSettler).equipmentDescription = this.equipmentDescription;
            (shallowCopy as MixerSettler).ProcessType = this.processType;
            (shallowCopy as MixerSettler).heatTransferEquipment = this.heatTransferEquipment;
            (shallowCopy as MixerSettler).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
            (shallowCopy as MixerSettler).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as MixerSettler).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
            (shallowCopy as MixerSettler).Style = (Style)this.Style.Clone();
            (shallowCopy as MixerSettler).heatingFluid = (CompositionSelection)this.heatingFluid.Clone();
            (shallowCopy as MixerSettler).coolingFluid = (CompositionSelection)this.coolingFluid.Clone();
            (shallowCopy as MixerSettler).Size = this.Size;
            (shallowCopy as MixerSettler).flipped = this.flipped;
            (shallowCopy as MixerSettler).EquipmentType = this.equipmentType;
            (shallowCopy as MixerSettler).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as MixerSettler).pTagControlPointOffset = this.pTagControlPointOffset;
        }
        #endregion

        #region Gets / sets

        /// <summary>
        /// FriendlyTypeName and Description both report the fixed text MixerSettler and are hidden
        /// from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "MixerSettler";
            }
        }

        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "MixerSettler";
            }
        }

        //non common properties


        /// <summary>
        /// Gets or sets the NonUndoableProperty's value.
        /// </summary>
        [Category("Custom Properties"),
        Description("Gets or sets the NonUndoableProperty's value."),
        InvalidateOnChanged(true)]
        public String UndoableProperty
        {
            get
            {
                return this.undoableProperty;
            }
            set
            {
                // Events are raised only for a real change, so assigning the same string is
                // silent; most setters below follow this pattern.
                if (this.undoableProperty != value)
                {
                    RaisePropertyChangingEvent("UndoableProperty", false);
                    this.undoableProperty = value;
                    RaisePropertyChangedEvent("UndoableProperty", false);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the element is visible.
        /// </summary>
        [Category("Appearance"),
        Description("Visibility"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        MergableProperty(false)
        , CycadElementAttribute]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Invalidate sits between the two events, so a redraw is requested before the
                // changed event is raised.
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
        /// Gets or sets the Text associated with the element.
        /// </summary>
        [Category("Appearance"),
        Description("Text description that is drawn when the unit is drawn as a block."),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        MergableProperty(false)
        , CycadElementAttribute]
        public new String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Text is only drawn in block mode, where DrawShape centres it in the rectangle;
                // the redraw request keeps that label current.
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
        /// Get/set if the unit is drawn as a block or not
        /// </summary>
        [Category("Appearance"),
        Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"),
        CycadElement]
        public Boolean DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                // Besides redrawing, the connection points must move, because block mode puts
                // inlets at the top centre and outlets at the bottom centre instead of the drawn
                // vessel positions.
                if (this.drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    this.drawAsBlock = value;
                    Invalidate();
                    PositionConnectionPoints();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Gets or sets the drawing style.
        /// </summary>
        [Category("Appearance"),
        Description("Style")
        , CycadElement]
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
                    bool expected = true;
                    RaisePropertyChangingEvent("Style", expected);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", expected);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default Layers collection for the element.
        /// </summary>
        [Category("Appearance"),
        Description("Set the layer to which this drawing element belongs.")
        , CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Gets or sets the size of the element.
        /// </summary>
        [Category("Appearance"),
        Description("Size")
        , CycadElement]
        public new CycadDOM.Geometry2D.Size2D Size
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
        /// <summary>
        /// Gets or sets the Opacity percent for the element.
        /// </summary>
        [Category("Appearance"),
        Description("Opacity")
        , CycadElement]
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
        /// <summary>
        /// Gets or sets the pin point of the element.
        /// </summary>
        [Category("Appearance"),
        Description("Pinpoint")
        , CycadElement]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                // The events carry the name Pinpoint, with a lower-case p, which listeners
                // matching on names must use.
                if (this.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
        /// <summary>
        /// Get/Set List of components in the stream This list is available to the Mass/Energy balance routine.
        /// The component list is used to ensure that components are identified in the order they are listed in the list
        /// </summary>
        [Category("Process Unit"),
        Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return this.componentsList;
            }
            set
            {
                // The new list goes on to the heating fluid selection so its choices match the
                // stream components; the design point receives the list only in OnAddToDiagram,
                // and this assignment raises no change events.
                this.componentsList = value;
                if (this.heatingFluid != null)
                {
                    this.heatingFluid.ComponentList = value;
                }
            }
        }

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
                if (this.selectedList != value)
                {
                    // The events use the name Selected rather than SelectedList.
                    RaisePropertyChangingEvent("Selected", true);
                    this.selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
        }
        [CategoryAttribute("EnergyBalance"), CycadElement]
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
        [CategoryAttribute("EnergyBalance"), CycadElement,
        Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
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
        [Category("Calculation"),
        Description("Set whether the unit is to be calculated."),CycadElement]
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
                    RaisePropertyChangingEvent("Active");
                    this.active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }
        [Category("Process Unit"),
		ReadOnly(true),
		Description("The ProcessUnitID value, which is set automatically")
            , CycadElement]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                // Unlike most setters here it raises no change events; the grid shows it
                // read-only, so it is assigned from code.
                if (this.processUnitID != value)
                {
                    this.processUnitID = value;
                }
            }
        }
        [Category("Process Unit"),
        Description("Gets or sets the Process Type.")
        , CycadElement]
        public string ProcessType
        {
            get
            {
                // For example, a ToString() of "DorvoTec.MixerSettler" gives
                // "MixerSettler".
                string processName = ToString();
                // The initial two-element array is replaced by the split result, so words[1] is
                // the second dot-separated part of ToString, and each read stores it in
                // processType.
                string[] words = new string[2] { "", "" };
                words = processName.Split(new char[] { '.' });
                processType = words[1];
                return processType;
            }
            set
            {
                // Assignment changes only the cache, which the next read of the getter overwrites;
                // XmlProcessUnit and the reports read the field, so they see an assigned value
                // until then.
                if (this.processType != value)
                {
                    this.processType = value;
                }
            }
        }
        /// <summary>
        /// Sets the values for the Connection Points.
        /// </summary>
        [Category("Process Unit"),
        Description("Sets the values for the Connection Points."),
        InvalidateOnChanged(true), CycadElementAttribute]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }
        /// <summary>
        /// Gets or sets the equipment tag of the element. 
        /// </summary>
        [Category("Process Unit"),
        Description("The equipment number or tag."), CycadElementAttribute,
		Editor(typeof(CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {
                // No change events are raised; the redraw request matters because DrawText draws
                // the tag and skips it when it is empty or a single space.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }

        [Category("Process Unit"),
        Description("A description of the equipment."), CycadElementAttribute,
		Editor(typeof(CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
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

        [Category("Process Unit"),
        Description("The type, model or additional name of the equipment."),CycadElement,
        Editor(typeof(CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
            set
            {
                // An empty value is filled from processType by EquipmentList and
                // ProcessDesignCriteria.
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// the extent or isothermn model type that is to be used in this calc
        /// </summary>
        [Category("Calculation"), 
        Description("The type of model to be used depending on whether conversions (extents) are provided or isotherms")]
        public eSXModel Model
        {
            get
            {
                return this.sxModel;
            }
            set
            {
                // The extents-or-isotherms choice is stored, written to the XML output and printed
                // in the design criteria report; no change events are raised.
                if (this.sxModel != value)
                {
                    this.sxModel = value;
                }
            }
        }
        /// <summary>
        /// the extent or isothermn model type that is to be used in this calc
        /// </summary>
        [Category("Reactions"),
        Description("The type of model to be used depending on whether conversions (extents) are provided or isotherms")]
        public eReactorModel ReactorModel
        {
            get
            {
                return this.reactorModel;
            }
            set
            {
                if (this.reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Pointspec for the TagControlPoint.
        /// </summary>
        [Category("Process Unit"),
        Description("Position of the TagControlPoint"),
        ReadOnly(true)
        ]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                // The offset from the centre is not updated here, so a caller that wants a new
                // place to survive later moves or resizes must also set pTagControlPointOffset, as
                // MoveElementPointCallback does.
                Point2D tmp = value;
                if (pTagControlPointLocation != tmp)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = tmp;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #region ControlPoint stuff
        /// <summary>
        /// Adds the tag handle to the base control points. It is created once and reused on later
        /// rebuilds, coloured yellow, with an undetermined position and empty offset, because its
        /// place comes from GetElementPointLocationCallback rather than from a position type.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Undetermined, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);

            return controlPoints;
        }

        /// <summary>
        /// Returns value indicating if ElementPoint supports callback mechanism.
        /// </summary>
        /// <param name="elementPoint">Element point.</param>
        /// <returns>Value indicating if ElementPoint supports callback mechanism.</returns>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag handle opts into callbacks; every other point is left to the base.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Returns the location of the elementPoint.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <returns></returns>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                // The handle sits exactly where RotateTag centres the tag text.
                return pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Returns true if element point can be moved.
        /// </summary>
        /// <param name="elementPoint">Controlpoint</param>
        /// <param name="offset">Offset</param>
        /// <returns>Value indicating if point can be moved.</returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Allows every point to move and leaves offset unchanged, whatever
            // allowAdjustingOffset says.
            return true;
        }

        /// <summary>
        /// Move controlpoint.
        /// </summary>
        /// <param name="elementPoint">Element point.</param>
        /// <param name="offset">Offset.</param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Example: centre (2, 1) in, tag at (2, 2.125), drag (0.5, 0.25) gives a location of
            // (2.5, 2.375) and an offset of (0.5, 1.375). The offset is stored before the location
            // so that OnSizePositionChanged, which rebuilds the location from centre plus offset,
            // keeps the dragged place on the next move or resize. Other points are ignored here.
            if (elementPoint == pTagControlPoint)
            {
                Point2D currentLocation = this.EquipmentTagControlPoint;
                currentLocation.Offset((Point2D)offset);
                pTagControlPointOffset.X = currentLocation.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = currentLocation.Y - BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = currentLocation;
                return;
            }
        }

        #endregion

        protected override void OnAddToDiagram(Document document)
        {
            // The base registration runs first; then the design point is given this unit's current
            // component list by reference.
            base.OnAddToDiagram(document);
            designpt.ComponentsList = this.componentsList;
            // An element that already has connection points keeps them as they are, so repeated
            // adds do not duplicate them.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(this.input1);
                ConnectionPoints.Add(this.input2);
                ConnectionPoints.Add(this.input3);
                ConnectionPoints.Add(this.output1);
                ConnectionPoints.Add(this.output2);
                this.ConnectionPoints.Add(designpt);
            }

            // While no offset is stored, places the tag below the centre by 0.75 of the height; a
            // stored offset (a copy's, or one dragged before) is kept.
            Point2D pTagOffset = BoundingRectangle.Center;
            // For example, a height of 1.5 in gives an offset of 1.5 / 2 * 1.5 = 1.125 in.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y += BoundingRectangle.Height / 2 * 1.5;
            // The location is the centre moved by the offset; PositionConnectionPoints then lays
            // out the five stream points for the current size, flip and block setting.
            pTagOffset.Offset(pTagControlPointOffset);
            pTagControlPointLocation = pTagOffset;
            PositionConnectionPoints();
        }

        /// <summary>
        /// When the size is still in pixels (not sized yet), it is replaced with a fixed 4 in by 1.5 in,
        /// because the drawing and connection point layout are worked out from absolute lengths.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(4, MeasurementUnitType.inches), new MeasurementUnit(1.5, MeasurementUnitType.inches));
            }
            // The tag follows the element: with centre (3, 2) in and offset (0, 1.125) in, the tag
            // lands at (3, 3.125) in.
            Point2D ptControlPointC = new CycadDOM.Geometry2D.Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            ptControlPointC.X += pTagControlPointOffset.X;
            ptControlPointC.Y += pTagControlPointOffset.Y;
            pTagControlPointLocation = ptControlPointC;
        }

        /// <summary>
        /// Will automatically position connection points
        /// </summary>
        private void PositionConnectionPoints()
        {
            CycadDOM.Measurement.MeasurementUnit width = BoundingRectangle.Width;
            var height = BoundingRectangle.Height;

            // length is a quarter of the width, the same distance at which DrawShape draws the
            // partition, and inlets step in by twelfths of it: a 4 in width gives length 1 in and
            // inlets at about 0.083, 0.167 and 0.25 in from the corner.
            var length = width / 4;


            // p1 is one scratch point reused for every connection point; it is reset to zero
            // before each one so an offset never carries over from the previous point.
            CycadDOM.Geometry2D.Point2D p1 = new CycadDOM.Geometry2D.Point2D();

            p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
            p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);

            if (output1 != null)
            {
                p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                // Drawn mode for a 4 by 1.5 in element: the organic outlet sits 1.2 in (0.3 of the
                // width) in from the top right corner toward the centre and a third of the height
                // (0.5 in) off the top edge, mirrored to the top left corner when flipped.
                if (!this.drawAsBlock)
                {
                    if (flipped == eFlipped.LeftToRight)
                    {
                        p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                        p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                        p1.Y = p1.Y + height / 3;
                        p1.X = p1.X - width * 0.3;
                        output1.PositionType = ElementPointPositionType.TopRight;
                        output1.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                    }
                    else
                    {
                        p1.Y = p1.Y + height / 3;
                        p1.X = p1.X + width * 0.30;
                        output1.PositionType = ElementPointPositionType.TopLeft;
                        output1.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                    }
                }
                else
                {
                    // Block mode sends the organic outlet to the bottom centre, 0.3 of the width
                    // (1.2 in for 4 in) to one side, while the aqueous outlet goes the same
                    // distance the other way so the two do not overlap.
                    p1.X = p1.X - width * 0.3;
                    p1.Y = p1.Y;
                    output1.PositionType = ElementPointPositionType.BottomCenter;
                    output1.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                }
            }

            if (output2 != null)
            {
                p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                if (!this.drawAsBlock)
                {
                    if (flipped == eFlipped.LeftToRight)
                    {
                        // Aqueous outlet: 0.19 of the width (0.76 in for 4 in) in from the bottom
                        // right corner toward the centre and a third of the height off the bottom
                        // edge; mirrored when flipped.
                        p1.X = p1.X - width * 0.19;
                        p1.Y = p1.Y - height / 3;

                        output2.PositionType = ElementPointPositionType.BottomRight;
                        output2.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                    }
                    else
                    {
                        p1.X = p1.X + width * 0.19;
                        p1.Y = p1.Y - height / 3;

                        output2.PositionType = ElementPointPositionType.BottomLeft;
                        output2.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                    }
                }
                else
                {
                    p1.X = p1.X + width * 0.3;
                    p1.Y = p1.Y;
                    output2.PositionType = ElementPointPositionType.BottomCenter;
                    output2.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                }
            }
            if (input1 != null)
            {
                p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                if (!this.drawAsBlock)
                {
                    if (flipped == eFlipped.LeftToRight)
                    {
                        // In drawn mode the three inlets stay on the top edge, since Y remains
                        // zero, stepping in from the corner on the inlet side by one, two and
                        // three twelfths of length.
                        p1.X = p1.X + (length) / 12.0;
                        input1.PositionType = ElementPointPositionType.TopLeft;
                    }
                    else
                    {
                        p1.X = p1.X - (length) / 12.0;
                        input1.PositionType = ElementPointPositionType.TopRight;
                    }

                    input1.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                }
                else
                {
                    // Block mode puts inlet 1 and inlet 2 at the top centre, 0.3 of the width to
                    // either side.
                    p1.X = p1.X - width * 0.3;
                    input1.PositionType = ElementPointPositionType.TopCenter;
                    input1.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                }
            }

            if (input2 != null)
            {
                p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                if (!this.drawAsBlock)
                {
                    if (flipped == eFlipped.LeftToRight)
                    {
                        p1.X = p1.X + (length) / 12.0 * 2.0;
                        input2.PositionType = ElementPointPositionType.TopLeft;
                    }
                    else
                    {
                        p1.X = p1.X - (length) / 12.0 * 2.0;
                        input2.PositionType = ElementPointPositionType.TopRight;
                    }

                    input2.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                }
                else
                {
                    p1.X = p1.X + width * 0.3;
                    input2.PositionType = ElementPointPositionType.TopCenter;
                    input2.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
                }
            }

            if (input3 != null)
            {
                p1.Y = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                p1.X = new CycadDOM.Measurement.MeasurementUnit(0.0, CycadDOM.Measurement.MeasurementUnitType.inches);
                // Inlet 3 has no block-mode branch: it keeps the corner placement whether or not
                // DrawAsBlock is set.
                if (flipped == eFlipped.LeftToRight)
                {
                    p1.X = p1.X + (length) / 12.0 * 3.0;
                    input3.PositionType = ElementPointPositionType.TopLeft;
                }
                else
                {
                    p1.X = p1.X - (length) / 12.0 * 3.0;
                    input3.PositionType = ElementPointPositionType.TopRight;
                }

                input3.Offset = new CycadDOM.Geometry2D.Point2DExtended(p1);
            }
        }

        #endregion

        #region Connection points

        /// <summary>
        /// Sets the number of these equipment represented by this icon
        /// </summary>
        [CategoryAttribute("Process Unit"),
 Description("The number of pieces of equipment that is represented by this symbol."), CycadElementAttribute]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            set
            {
                // The change events are raised on every assignment, including one that repeats the
                // current value.
                RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// returns the default design point of the unit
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
                // Replacing designpt does not touch designPoints or ConnectionPoints, which still
                // hold the earlier object.
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// Sets all the design points in this operation unit
        /// </summary>
        [CategoryAttribute("Process Unit")]
        public ConnectionPointCollection DesignPoints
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
        #endregion
        /// <summary>
        /// Gets or sets whether to do a complete calculation/redesign or simulate
        /// </summary>
        [CategoryAttribute("Calculation")]
        [Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
        {
            get
            {
                return designMode;
            }
            set
            {
                // Stored with the unit, but changes raise no events.
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Editor used to enter a list of possible reactions and ther conversions.
        /// </summary>
        [XmlIgnore, CategoryAttribute("Calculation"),
        Description("Reactions Property Editor"),
        Hookable(true),
        InvalidateOnChanged(true),
        MergableProperty(false)]
        [CycadElementAttribute,
        Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {

                return reactions;
            }
        }
        /// <summary>
        /// Returns a list of reactions and their possible extents or conversions
        /// </summary>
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
            set
            {
                // The list assigned here is what serialization, the XML output and the design
                // criteria report use.
                if (this.reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// Sets the power of the mixer in MixerSettler
        /// </summary>
        [CategoryAttribute("Vessel"),
        Description("MixerSettler Mixer Power"),
        Hookable(true),
        InvalidateOnChanged(true),
        Recordable(true)
        , CycadElementAttribute]
        public PowerAndUnit MotorPower
        {
            get
            {
                return motorPower;
            }
            set
            {
                if (this.motorPower != value)
                {
                    // The events use the name Power rather than MotorPower.
                    RaisePropertyChangingEvent("Power", true);
                    motorPower = value;
                    RaisePropertyChangedEvent("Power", true);
                }
            }
        }

        /// <summary>
        /// sets the volume of the MixerSettler
        /// </summary>
        [CategoryAttribute("Calculation"),
        Description("MixerSettler Volume"),
        Hookable(true),
        InvalidateOnChanged(true),
        Recordable(true)
        , CycadElementAttribute]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }
            set
            {
                if (this.volume != value)
                {
                    // Volume is written to XML together with its liquid volume, shown in both
                    // sheet reports and cloned for copies.
                    RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        /// <summary>
        /// gets or sets the materials of construction of the MixerSettler vessel
        /// </summary>
        [CategoryAttribute("Vessel"),
        Description("MixerSettler vessel materials of construction"),
        Hookable(true),
        InvalidateOnChanged(true),
        Recordable(true)
        , CycadElementAttribute]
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
        /// Gest or sets the temperature of the MixerSettler
        /// </summary>
        [CategoryAttribute("Operating Conditions"),
        Description("MixerSettler Temperature"),
        Hookable(true),
        InvalidateOnChanged(true),
        Recordable(true)
        , CycadElementAttribute]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                if (this.temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }
        /// <summary>
        /// gets or sets the pressure of the MixerSettler
        /// </summary>
        [CategoryAttribute("Operating Conditions"),
        Description("MixerSettler Pressure"),
        Hookable(true),
        InvalidateOnChanged(true),
        Recordable(true)
        , CycadElementAttribute]
        public PressureAndUnit Pressure
        {
            get
            {
                return pressure;
            }
            set
            {
                if (this.pressure != value)
                {
                    RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }
        /// <summary>
        /// Gets or sets the calculation mode
        /// </summary>
        [CategoryAttribute("EnergyBalance"), CycadElementAttribute]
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
                    // Written to the XML output by its enum name under EnergyBalanceList.
                    RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
        /// <summary>
        /// gets or sets the equipment type to be used for mixing
        /// </summary>
        [CategoryAttribute("Equipment"), CycadElement]
        public eAgitatorType AgitationEquipment
        {
            get
            {
                return this.agitationEquipment;
            }
            set
            {
                if (this.agitationEquipment != value)
                {
                    // Only Mechanical draws anything in DrawShape: a shaft, impeller and motor.
                    RaisePropertyChangingEvent("AgitationEquipment");
                    this.agitationEquipment = value;
                    RaisePropertyChangedEvent("AgitationEquipment");
                }
            }
        }
        /// <summary>
        /// gets or sets the % of aqueous soln in the organic from this unit in ppm by volume.
        /// </summary>
        [CategoryAttribute("Calculation"), CycadElement,
        Description("The amount of aqueous solution that is entrained in the organic flow in part per million (ppm).")]
        public ConcentrationAndUnit AqueousEntrainment
        {
            get
            {
                return this.aqueousEntrainment;
            }
            set
            {
                if (this.aqueousEntrainment != value)
                {
                    // This object, not the plain-number field, is what the XML output and the
                    // design criteria row use; that row prints its ToString with a fixed ppm
                    // label.
                    RaisePropertyChangingEvent("AqueousEntrainment");
                    this.aqueousEntrainment = value;
                    RaisePropertyChangedEvent("AqueousEntrainment");
                }
            }
        }
        /// <summary>
        /// gets or set the % of organic in the aqueous soln from this unit in ppm by volume.
        /// </summary>
        [CategoryAttribute("Calculation"), CycadElement,
        Description("The amount of organic liquid that is entrained in the aqueous flow in part per million (ppm).")]
        public ConcentrationAndUnit OrganicEntrainment
        {
            get
            {
                return this.organicEntrainment;
            }
            set
            {
                if (this.organicEntrainment != value)
                {
                    // Written to XML beside the aqueous entrainment.
                    RaisePropertyChangingEvent("OrganicEntrainment");
                    this.organicEntrainment = value;
                    RaisePropertyChangedEvent("OrganicEntrainment");
                }
            }
        }
        /// <summary>
        /// returns or sets the evaporation rate at the surface of the MixerSettler
        /// </summary>
        [CategoryAttribute("Calculation"), CycadElement]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return this.evaporationRate;
            }
            set
            {
                if (this.evaporationRate != value)
                {
                    // The design criteria report shows this only when its text parses to a
                    // non-zero number.
                    RaisePropertyChangingEvent("EvaporationRate");
                    this.evaporationRate = value;
                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }
        /// <summary>
        /// Gets or sets the heat transfer duty if known
        /// </summary>
        [CategoryAttribute("EnergyBalance"), CycadElement]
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
                    // Written to XML and to the equipment list as number and unit; stored in files
                    // newer than 1.0.0.1.
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// gets or sets the type of lid on the MixerSettler
        /// </summary>
        [CategoryAttribute("Equipment"), CycadElement]
        public eLid Lid
        {
            get
            {
                return this.lid;
            }
            set
            {
                if (lid != value)
                {
                    // Flat draws a line across the top edge; Open and DishedEnd draw nothing
                    // extra, so only a change to or from Flat shows.
                    RaisePropertyChangingEvent("Lid");
                    lid = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Lid");
                }
            }
        }
        /// <summary>
        /// gets or sets whether the unit is drawn left to right or right to left
        /// </summary>
        [CategoryAttribute("Equipment"), CycadElement]
        public eFlipped Flipped
        {
            get
            {
                return this.flipped;
            }
            set
            {
                if (this.flipped != value)
                {
                    // Connection points are moved before the redraw because every stream point
                    // mirrors between the left and right corners.
                    RaisePropertyChangingEvent("Flipped");
                    this.flipped = value;
                    PositionConnectionPoints();
                    Invalidate();
                    RaisePropertyChangedEvent("Flipped");
                }
            }
        }

        /// <summary>
        /// gets or sets the type of bottom on the MixerSettler
        /// </summary>
        [CategoryAttribute("Equipment"), CycadElement]
        public eBottom Bottom
        {
            get
            {
                return this.bottom;
            }
            set
            {
                if (bottom != value)
                {
                    RaisePropertyChangingEvent("Bottom");
                    bottom = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Bottom");
                }
            }
        }

        /// <summary>
        /// returns or sets the amount of liquid in the MixerSettler that is actively being processed
        /// </summary>
        [CategoryAttribute("Vessel"),
        Description("Percentage of the total volume that is active")]
        public ValueAndPercentage VolumeUtilisation
        {
            get
            {
                return volumeUtilisation;
            }
            set
            {
                if (this.volumeUtilisation != value)
                {
                    RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }
        /// <summary>
        /// gets or sets the gearbox efficiency of the MixerSettlers mixer
        /// </summary>
        [CategoryAttribute("Vessel"),
        Description("Efficiency of the motorgearbox for stirring"), CycadElement]
        public ValueAndPercentage GearboxEfficiency
        {
            get
            {
                return gearboxEfficiency;
            }
            set
            {
                if (this.gearboxEfficiency != value)
                {
                    // The events carry the name Gearbox Efficiency, with a space.
                    RaisePropertyChangingEvent("Gearbox Efficiency");
                    gearboxEfficiency = value;
                    RaisePropertyChangedEvent("Gearbox Efficiency");
                }
            }

        }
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
        #region draw
        /// <summary>
        /// Fills the bounding rectangle first so the background covers the whole element, then
        /// either draws a labelled block and returns, or draws the vessel outline, the partition,
        /// any flat lid, the agitator and the settler weir lines.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            CycadDOM.Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);

            // Block mode: outline plus the Text property centred in the rectangle, with the
            // graphics state saved and restored around it.
            if (this.drawAsBlock)
            {
                CycadDOM.Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;

                // A zero-degree rotation about the text centre leaves the label unturned.
                CycadDOM.Measurement.Angle angle = new CycadDOM.Measurement.Angle(0, CycadDOM.Measurement.AngleUnitType.Degrees);
                IRenderGraphicsState state = graphics.SaveState();

                TransformOperationQueue offsetQueue = new TransformOperationQueue();

                CycadDOM.Geometry2D.Point2D ptTemp = new CycadDOM.Geometry2D.Point2D();

                //
                // Rotate text
                //
                CycadDOM.Geometry2D.ParagraphText geoText = new CycadDOM.Geometry2D.ParagraphText(Text, CycadDOM.Geometry2D.Rectangle2D.Empty);
                if (geoText != null)
                {
                    geoText.BoundingRectangle = BoundingRectangle;
                    ptTemp = geoText.BoundingRectangle.Center;

                    offsetQueue.Enqueue(new TransformRotate(angle, ptTemp));
                    graphics.Transform = offsetQueue.GetCompositeMatrix(graphics.UnitType);

                    Point2D pt2d;
                    pt2d = new Point2D();
                    pt2d.X = geoText.BoundingRectangle.Center.X;
                    pt2d.Y = geoText.BoundingRectangle.Center.Y;
                    // The centre goes through GetTransformedPoint and a rectangle of the element's
                    // own size is rebuilt around the result before conversion to page coordinates.
                    pt2d = GetTransformedPoint(pt2d);

                    Rectangle2D rect = new Rectangle2D(pt2d.X - this.BoundingRectangle.Width / 2, pt2d.Y - this.BoundingRectangle.Height / 2, BoundingRectangle.Width, BoundingRectangle.Height);
                    geoText.BoundingRectangle = rect;
                    CoordinateConverter.WorldToPage(this, geoText).RenderFill(graphics);
                }

                //
                // Cleanup
                //
                graphics.RestoreState(state);
               
                // Returning here skips all vessel detail.
                return;

            }

            CycadDOM.Measurement.MeasurementUnit diam = new CycadDOM.Measurement.MeasurementUnit();
            CycadDOM.Measurement.MeasurementUnit width = this.BoundingRectangle.Width;

            var length = width / 4;
            // For a 4 in wide element, length is 1 in and diam 0.5 in; most of the detail below
            // scales from these two.
            diam = length / 2;


            CycadDOM.Geometry2D.Point2D p1 = new CycadDOM.Geometry2D.Point2D();
            p1.Y = this.BoundingRectangle.Top;
            p1.X = this.BoundingRectangle.Left;

            CycadDOM.Geometry2D.Point2D p2 = new CycadDOM.Geometry2D.Point2D();
            // p2 lies a quarter of diam beyond the top edge at length from the left; the agitator
            // shaft top is placed from it in the left-to-right layout.
            p2.Y = this.BoundingRectangle.Top - diam / 4;
            p2.X = this.BoundingRectangle.Left + length;

            CycadDOM.Geometry2D.Point2D p3 = new CycadDOM.Geometry2D.Point2D();
            p3.Y = this.BoundingRectangle.Bottom;
            p3.X = this.BoundingRectangle.Left;

            CycadDOM.Geometry2D.Point2D p4 = new CycadDOM.Geometry2D.Point2D();
            p4.Y = this.BoundingRectangle.Bottom;
            p4.X = this.BoundingRectangle.Left + length;

            CycadDOM.Geometry2D.Point2D p5 = new CycadDOM.Geometry2D.Point2D();
            CycadDOM.Geometry2D.Point2D p6 = new CycadDOM.Geometry2D.Point2D();

            CycadDOM.Geometry2D.Point2D p26 = new CycadDOM.Geometry2D.Point2D();
            p26.Y = this.BoundingRectangle.Bottom;
            p26.X = this.BoundingRectangle.Right;

            CycadDOM.Geometry2D.Point2D p30 = new CycadDOM.Geometry2D.Point2D();
            p30.X = this.BoundingRectangle.Right;
            p30.Y = this.BoundingRectangle.Top;

            // Left side, bottom and right side only, so the vessel top stays open unless the lid
            // adds a line.
            CycadDOM.Geometry2D.Polyspline g1 = new CycadDOM.Geometry2D.Polyspline();

            CycadDOM.Geometry2D.Line l1 = new CycadDOM.Geometry2D.Line(p1, p3);
            CycadDOM.Geometry2D.Line l2 = new CycadDOM.Geometry2D.Line(p3, p26);
            CycadDOM.Geometry2D.Line l3 = new CycadDOM.Geometry2D.Line(p26, p30);
            g1.AddToTail(l1);
            g1.AddToTail(l2);
            g1.AddToTail(l3);

            CycadDOM.Rendering.FillGeometryPrimitive(engine, g1);
            CycadDOM.Rendering.DrawGeometryPrimitive(engine, g1);


            CycadDOM.Geometry2D.Point2D inletc1 = new CycadDOM.Geometry2D.Point2D();
            CycadDOM.Geometry2D.Point2D inletc2 = new CycadDOM.Geometry2D.Point2D();
            // Each detail group uses its own 0.5 pt style, set on the graphics and disposed when
            // its block ends.
            using (CycadDOM.Style s = new CycadDOM.Style())

            {
                CycadDOM.Measurement.MeasurementUnit su = new CycadDOM.Measurement.MeasurementUnit(0.5, CycadDOM.Measurement.MeasurementUnitType.points);
                s.OutlineProperties.Weight = new CycadDOM.LineWeight(su);
                engine.Graphics.SetStyle(s);

                // The partition runs from diam/3 off the top down to the bottom, length in from
                // the inlet side. p5 and p6 are the shaft's bottom and top, centred in that
                // compartment at length/2 (0.5 in for 1 in); the shaft top sits 1.25 diam beyond
                // the top edge left to right (0.625 in) but diam (0.5 in) when flipped, because
                // only the first builds on p2.
                if (flipped == eFlipped.LeftToRight)
                {
                    inletc1.Y = this.BoundingRectangle.Top + diam / 3;
                    inletc1.X = this.BoundingRectangle.Left + length;
                    inletc2.Y = this.BoundingRectangle.Bottom;
                    inletc2.X = this.BoundingRectangle.Left + length;

                    CycadDOM.Rendering.DrawLine(engine, inletc1, inletc2);

                    p5.X = (p3.X + p4.X) / 2;
                    p5.Y = p4.Y - diam / 2;
                    p6.X = (p3.X + p4.X) / 2;
                    p6.Y = p2.Y - diam;
                }
                else
                {
                    inletc1.Y = this.BoundingRectangle.Top + diam / 3;
                    inletc1.X = this.BoundingRectangle.Right - length;
                    inletc2.Y = this.BoundingRectangle.Bottom;
                    inletc2.X = this.BoundingRectangle.Right - length;

                    CycadDOM.Rendering.DrawLine(engine, inletc1, inletc2);

                    p5.X = this.BoundingRectangle.Right - length / 2;
                    p5.Y = this.BoundingRectangle.Bottom - diam / 2;
                    p6.X = this.BoundingRectangle.Right - length / 2;
                    p6.Y = this.BoundingRectangle.Top - diam;
                }

                // Only Flat adds anything: a line across the top edge that closes the open
                // outline.
                switch (lid)
                {
                    case eLid.Open:
                        break;
                    case eLid.Flat:
                        CycadDOM.Geometry2D.Point2D l1p1 = new CycadDOM.Geometry2D.Point2D();
                        l1p1.Y = this.BoundingRectangle.Top;
                        l1p1.X = this.BoundingRectangle.Left;
                        CycadDOM.Geometry2D.Point2D l1p2 = new CycadDOM.Geometry2D.Point2D();
                        l1p2.Y = this.BoundingRectangle.Top;
                        l1p2.X = this.BoundingRectangle.Right;
                        CycadDOM.Rendering.DrawLine(engine, l1p1, l1p2);
                        break;
                    case eLid.DishedEnd:
                        break;
                }
            }


            using (CycadDOM.Style s = new CycadDOM.Style())
            {
                CycadDOM.Measurement.MeasurementUnit su = new CycadDOM.Measurement.MeasurementUnit(0.5, CycadDOM.Measurement.MeasurementUnitType.points);
                s.OutlineProperties.Weight = new CycadDOM.LineWeight(su);
                engine.Graphics.SetStyle(s);
                switch (agitationEquipment)
                {
                    case eAgitatorType.None:
                        break;
                    case eAgitatorType.Mechanical:
                        // With Coils the impeller point moves by a quarter of diam, 0.125 in for a
                        // 0.5 in diam.
                        if (heatTransferEquipment == eHeatTransferEquipment.Coils)
                        {
                            p5.Y = p5.Y - diam / 4;
                        }
                        CycadDOM.Rendering.DrawLine(engine, p6, p5);

                        // d3, a tenth of the height (0.15 in for 1.5 in), sizes the two
                        // half-circle blades set diam/3 either side of p5, and the two crossing
                        // lines join their centres.
                        var d3 = this.BoundingRectangle.Height / 10;

                        CycadDOM.Geometry2D.Rectangle2D rect1 = new CycadDOM.Geometry2D.Rectangle2D(p5.X - diam / 3 - d3, p5.Y - d3 / 2, d3, d3);
                        CycadDOM.Geometry2D.Rectangle2D rect2 = new CycadDOM.Geometry2D.Rectangle2D(p5.X + diam / 3, p5.Y - d3 / 2, d3, d3);

                        CycadDOM.Rendering.DrawArc(engine, rect2, 270, 180);
                        CycadDOM.Rendering.DrawArc(engine, rect1, 90, 180);

                        CycadDOM.Geometry2D.Point2D c1 = new CycadDOM.Geometry2D.Point2D();
                        CycadDOM.Geometry2D.Point2D c2 = new CycadDOM.Geometry2D.Point2D();
                        c1.X = p5.X - diam / 3 - d3 / 2;
                        c1.Y = p5.Y - d3 / 2;
                        c2.X = p5.X + diam / 3 + d3 / 2;
                        c2.Y = p5.Y + d3 / 2;

                        CycadDOM.Rendering.DrawLine(engine, c1, c2);

                        c1.X = p5.X - diam / 3 - d3 / 2;
                        c1.Y = p5.Y + d3 / 2;
                        c2.X = p5.X + diam / 3 + d3 / 2;
                        c2.Y = p5.Y - d3 / 2;

                        CycadDOM.Rendering.DrawLine(engine, c1, c2);

                        // The motor on the shaft top is scaled from ld, a thirtieth of the height
                        // (0.05 in), and d3, now reused as a ninetieth of the width (about 0.044
                        // in): 6 d3 wide, straight for 5 ld, then narrowing to 4 d3 at 6.5 ld,
                        // starting 0.025 in past p6.
                        CycadDOM.Measurement.MeasurementUnit ld = this.BoundingRectangle.Height / 30;
                        d3 = this.BoundingRectangle.Width / 90;
                        CycadDOM.Measurement.MeasurementUnit y = p6.Y + new CycadDOM.Measurement.MeasurementUnit(0.025, CycadDOM.Measurement.MeasurementUnitType.inches);
                        c1.X = p6.X - 3 * d3;
                        c1.Y = y;
                        c2.X = p6.X + 3 * d3;
                        c2.Y = y;

                        CycadDOM.Geometry2D.Line lt = new CycadDOM.Geometry2D.Line(c1, c2);
                        c1.X = p6.X + 3 * d3;
                        c1.Y = y;
                        c2.X = p6.X + 3 * d3;
                        c2.Y = y + 5 * ld;
                        CycadDOM.Geometry2D.Line ml1 = new CycadDOM.Geometry2D.Line(c1, c2);
                        c1.X = p6.X + 3 * d3;
                        c1.Y = y + 5 * ld;
                        c2.X = p6.X + 2 * d3;
                        c2.Y = y + 6.5 * ld;
                        CycadDOM.Geometry2D.Line ml2 = new CycadDOM.Geometry2D.Line(c1, c2);
                        c1.X = p6.X + 2 * d3;
                        c1.Y = y + 6.5 * ld;
                        c2.X = p6.X - 2 * d3;
                        c2.Y = y + 6.5 * ld;
                        CycadDOM.Geometry2D.Line ml3 = new CycadDOM.Geometry2D.Line(c1, c2);
                        c1.X = p6.X - 2 * d3;
                        c1.Y = y + 6.5 * ld;
                        c2.X = p6.X - 3 * d3;
                        c2.Y = y + 5 * ld;
                        CycadDOM.Geometry2D.Line ml4 = new CycadDOM.Geometry2D.Line(c1, c2);
                        c1.X = p6.X - 3 * d3;
                        c1.Y = y + 5 * ld;
                        c2.X = p6.X - 3 * d3;
                        c2.Y = y;
                        CycadDOM.Geometry2D.Line ml5 = new CycadDOM.Geometry2D.Line(c1, c2);

                        // The six lines form one closed figure so it can be filled and outlined;
                        // the two lines after it, at d3 and 5 ld, mark bands across it.
                        CycadDOM.Geometry2D.Polyspline p = new CycadDOM.Geometry2D.Polyspline();

                        p.AddToTail(lt);
                        p.AddToTail(ml1);
                        p.AddToTail(ml2);
                        p.AddToTail(ml3);
                        p.AddToTail(ml4);
                        p.AddToTail(ml5);
                        p.CloseFigure(engine);

                        CycadDOM.Rendering.FillGeometryPrimitive(engine, p);
                        CycadDOM.Rendering.DrawGeometryPrimitive(engine, p);

                        c1.X = p6.X - 3 * d3;
                        c1.Y = y + d3;
                        c2.X = p6.X + 3 * d3;
                        c2.Y = y + d3;
                        CycadDOM.Rendering.DrawLine(engine, c1, c2);

                        c1.X = p6.X - 3 * d3;
                        c1.Y = y + 5 * ld;
                        c2.X = p6.X + 3 * d3;
                        c2.Y = y + 5 * ld;
                        CycadDOM.Rendering.DrawLine(engine, c1, c2);

                        break;
                    case eAgitatorType.Pneumatic:
                        break;
                    default:
                        break;
                }
            }
            using (CycadDOM.Style s = new CycadDOM.Style())
            {
                CycadDOM.Measurement.MeasurementUnit su = new CycadDOM.Measurement.MeasurementUnit(0.5, CycadDOM.Measurement.MeasurementUnitType.points);
                s.OutlineProperties.Weight = new CycadDOM.LineWeight(su);
                engine.Graphics.SetStyle(s);
                // Settler weir lines, mirrored by flip: for 4 by 1.5 in they use a quarter (1 in),
                // a seventh (about 0.571 in), a ninth (about 0.444 in) and an eighth (0.5 in) of
                // the width, and a third (0.5 in), a fifth (0.3 in) and 1/2.1 (about 0.714 in) of
                // the height.
                var widthTmp = this.BoundingRectangle.Width;
                var heightTmp = this.BoundingRectangle.Height;

                p2.Y = this.BoundingRectangle.Top;
                p2.X = this.BoundingRectangle.Right;
                p4.Y = this.BoundingRectangle.Bottom;
                p4.X = this.BoundingRectangle.Right;
                // p2 and p4 now mark the top and bottom right corners; the flipped branch measures
                // from p1, still the top left corner set earlier.
                if (flipped == eFlipped.LeftToRight)
                {
                    p5.X = p2.X - widthTmp / 4;
                    p5.Y = p2.Y;
                    p6.X = p2.X - widthTmp / 4;
                    p6.Y = p4.Y - heightTmp / 3;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);
                    p5.X = p2.X - widthTmp / 4;
                    p5.Y = p4.Y - heightTmp / 3;
                    p6.X = p2.X - widthTmp / 7;
                    p6.Y = p4.Y - heightTmp / 3;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);
                    p5.X = p2.X - widthTmp / 7;
                    p5.Y = p4.Y - heightTmp / 3;
                    p6.X = p2.X - widthTmp / 7;
                    p6.Y = p4.Y - heightTmp / 2.1;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);

                    p5.X = p2.X - widthTmp / 4;
                    p5.Y = p2.Y + heightTmp / 3;
                    p6.X = p2.X - widthTmp / 4 - widthTmp / 9;
                    p6.Y = p2.Y + heightTmp / 3;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);

                    p5.X = p2.X - widthTmp / 4 - widthTmp / 9;
                    p5.Y = p2.Y + heightTmp / 3;
                    p6.X = p2.X - widthTmp / 4 - widthTmp / 8;
                    p6.Y = p2.Y + heightTmp / 5;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);
                }
                else
                {
                    p5.X = p1.X + widthTmp / 4;
                    p5.Y = p2.Y;
                    p6.X = p1.X + widthTmp / 4;
                    p6.Y = p4.Y - heightTmp / 3;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);
                    p5.X = p1.X + widthTmp / 4;
                    p5.Y = p4.Y - heightTmp / 3;
                    p6.X = p1.X + widthTmp / 7;
                    p6.Y = p4.Y - heightTmp / 3;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);
                    p5.X = p1.X + widthTmp / 7;
                    p5.Y = p4.Y - heightTmp / 3;
                    p6.X = p1.X + widthTmp / 7;
                    p6.Y = p4.Y - heightTmp / 2.1;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);

                    p5.X = p1.X + widthTmp / 4;
                    p5.Y = p2.Y + heightTmp / 3;
                    p6.X = p1.X + widthTmp / 4 + widthTmp / 9;
                    p6.Y = p2.Y + heightTmp / 3;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);

                    p5.X = p1.X + widthTmp / 4 + widthTmp / 9;
                    p5.Y = p2.Y + heightTmp / 3;
                    p6.X = p1.X + widthTmp / 4 + widthTmp / 8;
                    p6.Y = p2.Y + heightTmp / 5;
                    CycadDOM.Rendering.DrawLine(engine, p5, p6);
                }
            }

        }
        protected override void DrawText(IRenderEngine engine)
        {
            // The tag is drawn only when it is neither empty nor a single space.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }

        }

        /// <summary>
        /// Draws the equipment tag centred on the tag control point inside an outlined box sized to
        /// the measured text. The font is rebuilt from the element's own text font and disposed
        /// after use; alignment is top and near, and the box outline is 0.5 pt.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (CycadDOM.Style s = new CycadDOM.Style())
            {
                s.TextProperties.VerticalAlignment = CycadDOM.VerticalAlignment.Top;
                s.TextProperties.HorizontalAlignment = StringAlignment.Near;
                s.OutlineProperties.Weight = CycadDOM.LineWeight.Thin;
                using (Font f = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    s.TextProperties.Font = f;
                    engine.Graphics.SetStyle(s);

                    IRenderGraphics graphics = engine.Graphics;

                    CycadDOM.Geometry2D.ParagraphText geoText = new CycadDOM.Geometry2D.ParagraphText("", CycadDOM.Geometry2D.Rectangle2D.Empty);
                    geoText.Text = equipmentTag;
                    CycadDOM.Geometry2D.Size2D sz = CycadDOM.Rendering.MeasureString(engine, equipmentTag);
                    // For a tag measuring 0.8 by 0.2 in at a control point of (3, 3.125), the box
                    // spans x from 2.6 to 3.4 and y from 3.025 to 3.225.
                    geoText.BoundingRectangle = new CycadDOM.Geometry2D.Rectangle2D(EquipmentTagControlPoint.X - sz.Width / 2,
                                EquipmentTagControlPoint.Y - sz.Height / 2,
                                sz.Width,
                                sz.Height);

                    // A zero angle about the page-space centre leaves the text unrotated; the
                    // transform is set on the graphics and undone by RestoreState.
                    CycadDOM.Measurement.Angle angle = new CycadDOM.Measurement.Angle(0, CycadDOM.Measurement.AngleUnitType.Degrees);
                    IRenderGraphicsState state = graphics.SaveState();

                    TransformOperationQueue offsetQueue = new TransformOperationQueue();

                    CycadDOM.Geometry2D.Point2D ptTemp = new CycadDOM.Geometry2D.Point2D();

                    //
                    // Rotate text
                    //
                    if (geoText != null)
                    {
                        ptTemp = CycadDOM.CoordinateConverter.WorldToPage(this, geoText.BoundingRectangle.Center);
                    }

                    if (geoText == null)
                    {
                        return;
                    }

                    offsetQueue.Enqueue(new TransformRotate(angle, ptTemp));
                    graphics.Transform = offsetQueue.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new CycadDOM.LineWeight( new CycadDOM.Measurement.MeasurementUnit(0.5, CycadDOM.Measurement.MeasurementUnitType.points));

                    

                    // The fill draws the text, then the outline draws the box around it.
                    CoordinateConverter.WorldToPage(this, geoText).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, geoText.BoundingRectangle).RenderOutline(graphics);
                    //
                    // Cleanup
                    //
                    graphics.RestoreState(state);
                }
            }
        }


        #endregion

        #region XmlWrite
        /// <summary>
        /// outputs the reaction extents by reaction for the process unit
        /// and outputs the equipment 
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            //write the reaction extents and the equipment info
            XmlElement xlRoot = node.OwnerDocument.CreateElement("ParameterList");

			// Builds a ParameterList element holding the tag, type, volume with its liquid volume,
			// temperature, pressure, model and both entrainments, then the reactions, then a
			// nested EnergyBalanceList; the list is attached to node only once it is complete.
			CycadXml xmlHelper = new CycadXml();

			xmlHelper.AppendXmlNode( xlRoot, "EquipmentTag", equipmentTag );
			xmlHelper.AppendXmlNode(xlRoot, "Type", processType);
            xmlHelper.AppendXmlParameterUtilNode(xlRoot, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            xmlHelper.AppendXmlParameterNode(xlRoot, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xmlHelper.AppendXmlParameterNode(xlRoot, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			xmlHelper.AppendXmlParameterNode(xlRoot, "SXModel", this.sxModel.ToString(), "");
			xmlHelper.AppendXmlParameterNode(xlRoot, "Aqueous Entrainment", this.aqueousEntrainment.Concentration, this.aqueousEntrainment.Unit);
			xmlHelper.AppendXmlParameterNode(xlRoot, "Organic Entrainment", this.organicEntrainment.Concentration, this.organicEntrainment.Unit);

            // Reaction extents go straight into ParameterList, ahead of the energy balance block.
            reactionExtList.XmlWriteReactions(xlRoot);

            XmlElement xlRoot2 = xlRoot.OwnerDocument.CreateElement("EnergyBalanceList");

			xmlHelper.AppendXmlParameterNode(xlRoot2, "Energy Balance", this.energyBalance.ToString(), "");
			xmlHelper.AppendXmlParameterNode(xlRoot2, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // Fresh HeatTransfer, EnergyLoss and Shaftwork instances serve only as writers; the
            // values written come from this unit's heatTransfer, heatloss and shaftWork passed to
            // them.
            HeatTransfer h = new HeatTransfer();
            h.XmlHeatTransfer(this.heatTransfer, xlRoot2);
            EnergyLoss e = new EnergyLoss();
            e.XmlHeatLoss(this.heatloss, xlRoot2);
            Shaftwork s = new Shaftwork();
            s.XmlShaftwork(this.shaftWork, xlRoot2);

            // EnergyBalanceList ends up as the last child of ParameterList.
            xlRoot.AppendChild(xlRoot2);

            node.AppendChild(xlRoot);
        }
        #endregion

        #region equipmentList and Process Design Criteria
        /// <summary>
        /// equipment list
        /// </summary>
        /// <returns></returns>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            // Fills one sheet row from column col + 1 to col + 11 with type, volume, temperature,
            // pressure, flow volume, design volume, materials, mass in, mass out, their difference
            // and heat duty; column col itself is left alone, and the row index is returned
            // unchanged.
            var realcol = col;
            var realrow = row;

            realcol++;
            // An empty type is filled from processType and kept in the field.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[realrow, realcol].Text = equipmentType;
            realcol++;
            // Values are joined as text, so a volume of 12 with unit m3 shows as 12, m3.
            shv.Cells[realrow, realcol].Text = Volume.Volume +", "+Volume.Unit;
            realcol++;
            shv.Cells[realrow, realcol].Text = Temperature.Temperature+", "+Temperature.Unit;
            realcol++;
            shv.Cells[realrow, realcol].Text = Pressure.Pressure + ", " + Pressure.Unit;
            realcol++;
            shv.Cells[realrow, realcol].Text = VolumeToUnit();
            realcol++;
            shv.Cells[realrow, realcol].Text = VolumeDesignToUnit();
            realcol++;
            shv.Cells[realrow, realcol].Text = MaterialsOfConstruction.ToString();

            double inmass = 0.0;
            double outmass = 0.0;

            // Numeric mass cells show four decimals.
            FarPoint.Win.Spread.CellType.NumberCellType ntm = new FarPoint.Win.Spread.CellType.NumberCellType();
            ntm.DecimalPlaces = 4;

            realcol++;
            inmass = MassToUnit();
            shv.Cells[realrow, realcol].Value = MassToUnit();
            shv.Cells[realrow, realcol].CellType = ntm;

            realcol++;
            outmass = MassFromUnit();
            shv.Cells[realrow, realcol].Value = outmass;
            shv.Cells[realrow, realcol].CellType = ntm;

            realcol++;
            // The balance is out minus in: 10.5 in and 10.2 out gives -0.3000.
            shv.Cells[realrow, realcol].Value = (outmass - inmass);
            shv.Cells[realrow, realcol].CellType = ntm;

            realcol++;
            shv.Cells[realrow, realcol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            

            return realrow;
        }

        /// <summary>
        /// Mass, volume and unit figures all come from a fresh MassAndEnergyFlowsProcessUnit given
        /// this element.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            return m.MassToUnit((Custom2DElement)this);
        }

        /// <summary>
        /// returns the requested mass flowrate from a MixerSettler
        /// </summary>
        /// <returns></returns>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            return m.MassFromUnit(this);
        }

        /// <summary>
        /// returns the designated volume of the unit based on the desitred temperature
        /// </summary>
        /// <returns></returns>
        private string VolumeToUnit()
        {
            int places = 2;
            // Builds the pattern {0:f2}, so 3.14159 becomes 3.14, followed by a comma and the
            // process stream volume unit.
            string format = "{0:f" + places.ToString() +"}";
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            var d = m.VolumeToUnit(this);
            var u = m.ProcessStreamVolumeUnits();
            return String.Format(format, d) + ", "+ u;
        }

        /// <summary>
        /// Same two-decimal text as VolumeToUnit, but from the design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            int places = 2;
            string format = "{0:f" + places.ToString() + "}";
            MassAndEnergyFlowsProcessUnit m = new MassAndEnergyFlowsProcessUnit();
            var d = m.VolumeDesignToUnit(this);
            var u = m.ProcessStreamVolumeUnits();
            return String.Format(format,d) + ", " + u;
        }

        /// <summary>
        /// Shows the process design critieria used for the mixer settler
        /// </summary>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            // Rows start at row + 2: for row 10, the Equipment heading is at 12 with its six
            // entries at 13 to 18, blank 19, Operating Conditions at 20 with temperature and
            // pressure at 21 and 22, blank 23, Mass Balance at 24, model 25, entrainment 26 and an
            // optional evaporation row 27. Column 1 holds labels, 3 values and 4 units.
            int realrow = 0;
            realrow = row;
            realrow++;

            realrow++;
            // Section headings use an underlined 8 pt font.
            pdc.Cells[realrow, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[realrow, 1].Text = "Equipment";
            realrow++;
            pdc.Cells[realrow, 1].Text = "Type";
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[realrow, 3].Text = equipmentType;
            realrow++;
            pdc.Cells[realrow, 1].Text = "Number of units";
            pdc.Cells[realrow, 3].Text = numberOf.ToString();
            realrow++;
            pdc.Cells[realrow, 1].Text = "Agitation";
            pdc.Cells[realrow, 3].Text = this.AgitationEquipment.ToString();
            realrow++;
            pdc.Cells[realrow, 1].Text = "Volume";
            pdc.Cells[realrow, 3].Text = this.Volume.Volume;
            pdc.Cells[realrow, 4].Text = this.Volume.Unit;
            realrow++;
            pdc.Cells[realrow, 1].Text = "Volume Utilisation";
            pdc.Cells[realrow, 3].Text = this.volumeUtilisation.Percentage;
            pdc.Cells[realrow, 4].Text = this.volumeUtilisation.Unit;

            realrow++;
            pdc.Cells[realrow, 1].Text = "Materials Of Construction";
            pdc.Cells[realrow, 3].Text = this.materialsOfConstruction.ToString();

            realrow++;

            realrow++;
            pdc.Cells[realrow, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[realrow, 1].Text = "Operating Conditions";

            realrow++;
            pdc.Cells[realrow, 1].Text = "Temperature";
            pdc.Cells[realrow, 3].Text = this.Temperature.Temperature;
            pdc.Cells[realrow, 4].Text = this.Temperature.Unit;

            realrow++;
            pdc.Cells[realrow, 1].Text = "Pressure";
            pdc.Cells[realrow, 3].Text = this.Pressure.Pressure;
            pdc.Cells[realrow, 4].Text = this.Pressure.Unit;

            realrow++;

            realrow++;
            pdc.Cells[realrow, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[realrow, 1].Text = "Mass Balance";

            realrow++;
            pdc.Cells[realrow, 1].Text = "Solvent Extraction Model";
            pdc.Cells[realrow, 3].Text = this.sxModel.ToString();

            realrow++;
            pdc.Cells[realrow, 1].Text = "Entrained Aqueous in Organic";
            pdc.Cells[realrow, 3].Text = this.aqueousEntrainment.ToString();
            // The unit cell is fixed to ppm whatever the entrainment object's own unit is.
            pdc.Cells[realrow, 4].Text = "ppm";

            double d;
            // Text that does not parse leaves d at 0, so the row is skipped just as for a zero
            // rate.
            double.TryParse(evaporationRate.EvaporationRate, out d);
            if (d != 0)
            {
                realrow++;
                pdc.Cells[realrow, 1].Text = "Evaporation Rate";
                pdc.Cells[realrow, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[realrow, 4].Text = this.evaporationRate.Unit;
            }

            // Right-aligns the value and unit columns over the whole block, starting at row
            // itself, before the reaction rows are added.
            for (int i = row; i <= realrow; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }
            // Reaction rows follow the last written row; the returned index is one past what the
            // reaction writer returns.
            realrow = this.reactionExtList.WriteReactionsPDC(realrow, pdc, this.reactionExtList.ReactionList);
            realrow++;
            return realrow;
        }

        #endregion

        #region Editor stuff
        /// <summary>
        /// No user editable text string in this element
        /// </summary>
        /// <returns></returns>
        public override bool CanEditText()
        {
            // In-place text editing is turned off; the block label is set through the Text
            // property.
            return false;
        }
        #endregion
    }
}
