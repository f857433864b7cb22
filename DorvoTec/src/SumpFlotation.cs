/*
 * Models a sump flotation process unit as a drawable diagram element. It holds the unit's process
 * data (reactions, volume, operating conditions, energy-balance objects and equipment options),
 * draws either a vessel-and-fan symbol or a labelled block, and writes its data to XML and to
 * spreadsheet sheets. Most property setters raise changing and changed events and invalidate the
 * drawing, so edits go through them rather than the fields. SerializeObjectInfo and
 * DeserializeObjectInfo must keep one field order, and version checks decide which fields an
 * archive holds. Each of the two tag control points stores a location plus an offset:
 * OnAddToDiagram seeds the offsets, OnSizePositionChanged derives locations from them, and
 * MoveElementPointCallback updates both when a tag is dragged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
    /// <summary>
    /// Everything the element keeps across save and load passes through SerializeObjectInfo and
    /// DeserializeObjectInfo below. The two must write and read the same fields in the same order,
    /// with the version checks in the reader deciding which fields a given archive contains.
    /// </summary>
    [Serializable]
    [CustomElementType("SumpFlotation", "Jordan", "Old Library")]
    [Description("SumpFlotation")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class SumpFlotation : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IShaftWork, IVolume, IEvaporationRate, IProcessUnitDynamic,
            IDataPointContainer
    {
        Boolean active = true;
        /// <summary>
        /// Fraction of the feed sent to the second outlet, exposed as SplitToSecondOutlet and
        /// written to XML as "Flash Fraction". It is cloned on copy and read only from archives
        /// newer than 2.0.0.10.
        /// </summary>
        ValueAndPercentage flash = new ValueAndPercentage();

        /// <summary>
        /// These are fixed label strings returned by the VapourLiquidEquilibria and Reactions
        /// properties. Their values are not the data themselves; the editors attached to those
        /// properties do the work.
        /// </summary>
        string vleEditor = "Vapour Liquid Equilibria";
        string reactions = "Reactions";

        /// <summary>
        /// Written and read as an int, so the numeric values of the enum members are what the
        /// archive relies on.
        /// </summary>
        eReactorModel reactorModel = eReactorModel.Extent;

        ArrayList reactionList = new ArrayList();
        ReactionExtList reactionExtList = new ReactionExtList();

        /// <summary>
        /// Set through ComponentsList, whose setter also passes the same list on to heatingFluid
        /// and heatTransfer.
        /// </summary>
        ArrayList componentsList = new ArrayList();
        ArrayList selectedList = new ArrayList();
        PowerAndUnit motorPower = new PowerAndUnit();
        VolumeAndUnit volume = new VolumeAndUnit();
        TemperatureAndUnit temperature = new TemperatureAndUnit();
        PressureAndUnit pressure = new PressureAndUnit();
        eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Overwritten from heatTransfer.HeatTransferEquipment each time the HeatTransfer property
        /// is read, so the saved value follows the HeatTransfer object only after such a read.
        /// </summary>
        eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        eLid lid = eLid.Open;
        eBottom bottom = eBottom.Flat;
        eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        /// <summary>
        /// Filled only from archives whose version is exactly 1.0.0.1. The field that is saved and
        /// reported is heatloss below, an EnergyLoss object.
        /// </summary>
        EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        CompositionSelection heatingFluid = new CompositionSelection();
        CompositionSelection coolingFluid = new CompositionSelection();

        /// <summary>
        /// These three energy-balance objects are written whole and read back only from archives
        /// newer than 1.0.0.1. Older archives keep the fresh objects from these initializers.
        /// </summary>
        EnergyLoss heatloss = new EnergyLoss();
        HeatTransfer heatTransfer = new HeatTransfer();
        Shaftwork shaftWork = new Shaftwork();

        /// <summary>
        /// Inlet and outlet mass-balance streams, read back only from archives newer than 1.0.0.9.
        /// Their properties assign without events or redraw.
        /// </summary>
        MassBalanceStream mbStreamIn = new MassBalanceStream();
        MassBalanceStream mbStreamOut = new MassBalanceStream();
        /// <summary>
        /// Not written to the archive and not copied by CloneInternals, so it resets on load and on
        /// copy.
        /// </summary>
        string performance = "";

        /// <summary>
        /// When the element has no connection points, OnAddToDiagram adds input1, input2, output1,
        /// designpt and datapt to it. PositionConnectionPoints then sets the offsets of input1,
        /// input2 and output1 in symbol mode, and of output1, gasIn, input4 and input5 in block
        /// mode.
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.None, "Inlet1");
        ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.None, "Inlet2");
        ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.None, "Inlet3");
        ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.None, "Inlet4");
        ConnectionPoint input5 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.None, "Inlet5");
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Bottom, "Main Outlet");
        ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.TopLeft, "Gas In");
        ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.TopRight, "Vent");
        /// <summary>
        /// designpt sits in the designPoints collection and is also saved on its own after that
        /// collection. datapt sits in dataPoints and is saved last of all.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, "Design Point");
        HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Top, "Heat Transfer Inlet");
        HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.Top, "Heat Transfer Outlet");
        ConnectionPoint flashOut = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.TopRight, "Outlet2");
        DataPoint datapt = new DataPoint(ConnectionPointType.Inlet, ElementPointPositionType.Top, "Data Point");

        /// <summary>
        /// Stays -1 until something sets ProcessUnitID. The setter raises no events.
        /// </summary>
        int processUnitID = -1;
        string processType = "";
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType = "";
        eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Both tag locations start at 0.5 cm by 0.5 cm. OnAddToDiagram and OnSizePositionChanged
        /// replace them with the element's reference point plus the matching offset.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeter);
        string agitatorTag = "";
        Point2D pAgTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeter);
        int numberOf = 1;
        /// <summary>
        /// Read back only from archives newer than 1.0.0.6. Setting it through DrawAsBlock also
        /// moves the connection points, but loading assigns the field directly and does not.
        /// </summary>
        bool drawAsBlock;
        int agitatorNumberOf;
        /// <summary>
        /// Each of these stays null until created. The default constructor creates designPoints and
        /// dataPoints. While loading, heatTransferPoints is created only when the archive lists at
        /// least one heat transfer point, and designPoints is always created.
        /// </summary>
        ConnectionPointCollection heatTransferPoints;
        ConnectionPointCollection designPoints;
        ConnectionPointCollection dataPoints;
        #region Constructors
        /// <summary>
        /// Sets a 0.75 mm outline and gives the new element its own design-point and data-point
        /// collections. DesignPoints and Datapoints return these same just-created fields, so both
        /// Count checks are true and each collection starts with exactly its one point.
        /// </summary>
        public SumpFlotation() : base()
        {
            MeasurementUnit w = new MeasurementUnit(0.75, MeasurementUnitType.Millimeter);
            Style.OutlineProperties.Weight = new LineWeight(w);
            Size2D defaultSize = new Size2D(new Point2D { X = new MeasurementUnit(1.25, MeasurementUnitType.Centimeter), Y = new MeasurementUnit(1.5, MeasurementUnitType.Centimeter) });

            designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
                designPoints.Add(designpt);

            dataPoints = new ConnectionPointCollection(this);
            if (this.Datapoints.Count == 0)
                dataPoints.Add(datapt);
        }

        /// <summary>
        /// Loading path. Field initializers still run, but neither collection is created and no
        /// point is added; DeserializeObjectInfo fills everything from the archive.
        /// </summary>
        [Description("Constructor.")]
        protected SumpFlotation(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base data is written first, and DeserializeObjectInfo likewise reads the base
            // data first, so this element's fields always follow the base block in the stream.
            base.SerializeObjectInfo(archive);

            //
            // Version 
            // 1.0.0 Initial Version
            // 1.0.1 Use new ElementPointPositionType
            // 1.0.2 Changed Vent Point-Type to Outlet
            // 1.0.3 Replaced single fixed designpoint with collection
            // 1.0.4 Replaced string attribute of heatLoss with EnergyLoss object
            // 1.0.5 Replaced string attribute of heatTransfer with HeatTransfer object
            // 1.0.6 Replaced string attribute of shaftWork with Shaftwork object
            // 1.0.7 Added Agitator tag
            // 1.0.8 DrawAsBlock
            // 1.0.9 --
            // 1.1.0 Added Equipment type
            // 1.1.1 Added Active
            // 1.1.2 Added MBStreamIn, MBStreamOut
            // 1.1.3 Added datapt
            archive.WriteVersion(2, 0, 0, 12);
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(volumeUtilisation);
            // Enums are stored as plain ints, so reordering or renumbering enum members changes
            // what saved files mean when they are loaded.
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
            archive.Write((int)lid);
            archive.Write((int)bottom);
            archive.Write((int)agitationEquipment);
            archive.Write((int)materialsOfConstruction);

            // A null collection is written as a count of 0 with no items. On load this leaves
            // heatTransferPoints null, because the reader creates the collection only for a count
            // above zero.
            if (heatTransferPoints == null)
                archive.Write(0);
            else
            {
                archive.Write(heatTransferPoints.Count);

                for (int i = 0; i < this.heatTransferPoints.Count; i++)
                    archive.WriteObject((HeatTransferPoint)this.heatTransferPoints[i]);
            }
            // Same count-then-items layout for the design points. Each item is cast to
            // DesignPoint, so any other point type in the collection throws here.
            if (designPoints == null)
                archive.Write(0);
            else
            {
                archive.Write(designPoints.Count);

                for (int i = 0; i < this.designPoints.Count; i++)
                    archive.WriteObject((DesignPoint)this.designPoints[i]);
            }
            // designpt is written again after the collection. The reader always expects this
            // single point, whether or not the list above was empty.
            archive.WriteObject(designpt);


            // Only the tag location is stored. The offsets are derived again on load, as the
            // comment there explains.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.WriteObject(shaftWork);
            archive.Write(numberOf);
            archive.Write(agitatorTag);
            archive.Write(agitatorNumberOf);
            DomSerializationHelper.WritePoint2D(archive, pAgTagControlPointLocation);
            archive.Write(drawAsBlock);

            archive.Write(equipmentType);
            archive.Write(active);
            archive.WriteObject(mbStreamIn);
            archive.WriteObject(mbStreamOut);
            archive.WriteObject(flash);
            archive.WriteObject(datapt);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base data is read first, mirroring the writer.
            base.DeserializeObjectInfo(archive);

            // ver is the version recorded in the archive being read. Every later comparison with
            // DottedVersion.BuildVersion selects which fields that archive actually holds.
            int ver = archive.ReadVersion(2, 0, 0, 12);

            if (ver < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int nReactions = archive.ReadInt32();
                for (int i = 0; i < nReactions; i++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                // Newer archives replace the whole list. If the stored object is not a
                // ReactionExtList, the field becomes null.
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            // Every "as" read in this method yields null rather than throwing when the stored
            // object has another type. The archive position still moves past that object, so later
            // reads stay aligned.
            volume = archive.ReadObject() as VolumeAndUnit;
            if (ver < DottedVersion.BuildVersion(1, 0, 0, 3))
                motorPower = archive.ReadObject() as PowerAndUnit;
            

            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
            if (ver < DottedVersion.BuildVersion(1, 0, 0, 3))
                gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            
            // The enum values are cast from ints without a range check, so an unknown number
            // becomes an enum value with no named member.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();
            if (ver < DottedVersion.BuildVersion(1, 0, 0, 3))
                heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            if (ver < DottedVersion.BuildVersion(1, 0, 0, 3))
                heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            lid = (eLid)archive.ReadInt32();
            bottom = (eBottom)archive.ReadInt32();
            agitationEquipment = (eAgitatorType)archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            // The count of heat transfer points comes first. A count of zero with no existing
            // collection skips the block entirely, and no items are read.
            int nPt = 0;
            nPt = archive.ReadInt32();

            if (heatTransferPoints == null && nPt > 0)
                heatTransferPoints = new ConnectionPointCollection(this);

            if (heatTransferPoints != null)
            {
                HeatTransferPoint HXpt = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left);

                // Each stored point is read in turn. A null or wrong-typed entry shows a message
                // box and is left out, but the archive has already moved past it.
                for (int i = 0; i < nPt; i++)
                {
                    HXpt = archive.ReadObject() as HeatTransferPoint;

                    if (heatTransferPoints != null && HXpt != null)
                        heatTransferPoints.Add(HXpt);
                    else
                        MessageBox.Show("HXpt is null!");
                }
            }
            nPt = 0;

            if (ver != DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                nPt = archive.ReadInt32();

                if (designPoints == null && nPt > 0)
                    designPoints = new ConnectionPointCollection(this);
                if (designPoints != null)
                {
                    for (int i = 0; i < nPt; i++)
                    {
                        designpt = archive.ReadObject() as DesignPoint;

                        if (designPoints != null)
                            designPoints.Add(designpt);
                    }
                }
            }
            designpt = archive.ReadObject() as DesignPoint;
            if (designPoints == null)
            {
                designPoints = new ConnectionPointCollection(this);
                if (designpt != null)
                    designPoints.Add(designpt);
            }
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);

            if (ver < DottedVersion.BuildVersion(1, 0, 0, 3))
                heatingFluid = archive.ReadObject() as CompositionSelection;
            if (ver < DottedVersion.BuildVersion(1, 0, 0, 3))
                coolingFluid = archive.ReadObject() as CompositionSelection;
            if (ver == DottedVersion.BuildVersion(1, 0, 0, 1))
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            if (ver>DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatloss = archive.ReadObject() as EnergyLoss;
                heatTransfer = archive.ReadObject() as HeatTransfer;
            }
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 1))
                shaftWork = archive.ReadObject() as Shaftwork;
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 4))
                numberOf = archive.ReadInt32();
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                agitatorTag = archive.ReadString();
                agitatorNumberOf = archive.ReadInt32();
                pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);

            }
            else if (ver < DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                // Archives without an agitator tag put its location at the centre of the bounding
                // rectangle. The offset line below then turns that into an offset from Location.
                pAgTagControlPointLocation.X = this.BoundingRectangle.Center.X;
                pAgTagControlPointLocation.Y = this.BoundingRectangle.Center.Y;
            }
            // The tags' offsets are not written: they are taken back from the places read, from
            // the references OnSizePositionChanged places them from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - this.BoundingRectangle.Center);
            pAgTagControlPointOffset = new Point2D(pAgTagControlPointLocation - this.Location);
            // drawAsBlock is assigned to the field, not through DrawAsBlock, so loading neither
            // raises events nor moves connection points.
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 6))
                drawAsBlock = archive.ReadBoolean();
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 7))
                equipmentType = archive.ReadString();
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 8))
                active = archive.ReadBoolean();
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 9))
            {
                mbStreamIn = archive.ReadObject() as MassBalanceStream;
                mbStreamOut = archive.ReadObject() as MassBalanceStream;
            }
            if (ver > DottedVersion.BuildVersion(2, 0, 0, 10))
                flash = archive.ReadObject() as ValueAndPercentage;

            if (ver > DottedVersion.BuildVersion(2, 0, 0, 11))
                datapt = archive.ReadObject() as DataPoint;

        }

        /// <summary>
        /// Clones information to the supplied element.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copy runs first. For any copy that is not a SumpFlotation, only the base
            // data is copied.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Mutable measurement and energy objects are copied with Clone, so the copy gets its
            // own instances of them. Some values go through public setters (Volume, Temperature,
            // Pressure, Style, Size and others), which raise change events on the copy; the rest
            // are assigned to fields directly. The tag locations and offsets are copied as well,
            // which lets OnAddToDiagram keep the copy's tag positions.
            if (!(shallowCopy is SumpFlotation))
                return;

            (shallowCopy as SumpFlotation).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as SumpFlotation).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as SumpFlotation).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as SumpFlotation).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as SumpFlotation).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            (shallowCopy as SumpFlotation).EnergyBalance = energyBalance;
            (shallowCopy as SumpFlotation).reactorModel = reactorModel;
            (shallowCopy as SumpFlotation).designMode = designMode;
            (shallowCopy as SumpFlotation).equipmentTag = equipmentTag;
            (shallowCopy as SumpFlotation).equipmentDescription = equipmentDescription;
            (shallowCopy as SumpFlotation).ProcessType = processType;
            (shallowCopy as SumpFlotation).heatTransferEquipment = heatTransferEquipment;
            (shallowCopy as SumpFlotation).heatTransferCoefficient = heatTransferCoefficient;
            (shallowCopy as SumpFlotation).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as SumpFlotation).heatTransferDeltaT = heatTransferDeltaT;
            (shallowCopy as SumpFlotation).Style = (Style)(this.Style.Clone());
            (shallowCopy as SumpFlotation).heatingFluid = heatingFluid == null ? null : (CompositionSelection)heatingFluid.Clone();
            (shallowCopy as SumpFlotation).coolingFluid = coolingFluid == null ? null : (CompositionSelection)coolingFluid.Clone();
            (shallowCopy as SumpFlotation).lid = lid;
            (shallowCopy as SumpFlotation).bottom = bottom;
            (shallowCopy as SumpFlotation).Size = this.Size;
            (shallowCopy as SumpFlotation).AgitationEquipment = agitationEquipment;
            (shallowCopy as SumpFlotation).NumberOf=this.numberOf;
            (shallowCopy as SumpFlotation).EquipmentType = this.equipmentType;
            (shallowCopy as SumpFlotation).HeatLoss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as SumpFlotation).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
            (shallowCopy as SumpFlotation).ShaftWork = (Shaftwork)shaftWork.Clone();
            (shallowCopy as SumpFlotation).NumberOf = numberOf;
            (shallowCopy as SumpFlotation).DrawAsBlock = drawAsBlock;
            (shallowCopy as SumpFlotation).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as SumpFlotation).pTagControlPointOffset = pTagControlPointOffset;
            (shallowCopy as SumpFlotation).AgitatorTag = agitatorTag;
            (shallowCopy as SumpFlotation).AgitatorNumberOf = agitatorNumberOf;
            (shallowCopy as SumpFlotation).pAgTagControlPointLocation = pAgTagControlPointLocation;
            (shallowCopy as SumpFlotation).pAgTagControlPointOffset = pAgTagControlPointOffset;
            (shallowCopy as SumpFlotation).flash = (ValueAndPercentage)flash.Clone();

        }
        #endregion

        #region BaseElement Implementation
        /// <summary>
        /// Gets the friendly type name of the element.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                // Fixed name, independent of the element's Text or tags.
                return "SumpFlotation";
            }
        }

        /// <summary>
        /// Gets a description of the element.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "SumpFlotation";
            }
        }

        /// <summary>
        /// Gets or sets the text contents associated with the element.
        /// </summary>
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [Recordable(true)]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Category("Appearance")]
        [MergableProperty(false)]
        public new string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // The setter acts only on a real change. The order is changing event, assignment,
                // redraw, changed event, so handlers of the changing event still see the old text
                // and handlers of the changed event see the new one.
                if (base.Text != value)
                {
                    this.RaisePropertyChangingEvent("Text");
                    base.Text = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Text");
                }
            }
        }

        /// <summary>
        /// Draw unit as block
        /// </summary>
        [CycadElement]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [Category("Appearance")]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                // The connection points are moved before the redraw, because block and symbol
                // modes place the points differently.
                if (drawAsBlock != value)
                {
                    this.RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    PositionConnectionPoints();
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }
        /// <summary>
        /// Gets or sets the visibility of the element.
        /// </summary>
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [Recordable(true)]
        [Description("Visibility")]
        [Category("Appearance")]
        [MergableProperty(false)]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }

            set
            {
                // Same changing, assign, redraw, changed order as Text, and it skips equal values.
                if (base.Visible != value)
                {
                    this.RaisePropertyChangingEvent("Visible");
                    base.Visible = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Visible");
                }
            }
        }


        /// <summary>
        /// Gets or sets the style of the element.
        /// </summary>
        [CycadElement]
        [Description("Style")]
        [Category("Appearance")]
        public new Style Style
        {
            get
            {
                return base.Style;
            }

            set
            {
                // this.Style returns base.Style, so the comparison is between the current style
                // and the new one by equality.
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
        /// Gets or sets the size of the element.
        /// </summary>
        [CycadElement]
        [Description("Size")]
        [Category("Appearance")]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }

            set
            {
                // Unlike the other setters here, this one raises the changed event before the
                // redraw request.
                if (base.Size != value)
                {
                    this.RaisePropertyChangingEvent("Size", true);
                    base.Size = value;
                    this.RaisePropertyChangedEvent("Size", true);
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// Gets the layers to which the element belongs.
        /// </summary>
        [CycadElement]
        [Description("Set the layer to which this drawing element belongs.")]
        [Category("Appearance")]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the element.
        /// </summary>
        [CycadElement]
        [Description("Opacity")]
        [Category("Appearance")]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }

            set
            {
                // Skips equal values; any other value is stored and the element is redrawn between
                // the two events.
                if (base.Opacity != value)
                {
                    this.RaisePropertyChangingEvent("Opacity");
                    base.Opacity = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Opacity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the pinpoint of the element.
        /// </summary>
        [CycadElement]
        [Description("Pinpoint")]
        [Category("Appearance")]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }

            set
            {
                // Same pattern as the other appearance setters; the events carry the name
                // "Pinpoint".
                if (this.PinPoint != value)
                {
                    this.RaisePropertyChangingEvent("Pinpoint");
                    base.PinPoint = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Pinpoint");
                }
            }
        }

        #endregion

        #region INTERFACE CALCULATIONS

        /// <summary>
        /// Assigning a new data point replaces only this field. It changes neither the dataPoints
        /// collection nor ConnectionPoints, which keep the earlier instance.
        /// </summary>
        public DataPoint Datapoint
        {
            get
            {
                return datapt;
            }
            set
            {
                if (datapt != value)
                {
                    datapt = value;
                }
            }
        }

        /// <summary>
        /// Replacing the collection is a plain assignment, with no events and no redraw.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection Datapoints
        {
            get
            {
                return dataPoints;
            }
            set
            {
                if (dataPoints != value)
                {
                    dataPoints = value;
                
                }
            }
        }
        #region IEnergyBalance Members
        /// <summary>
        /// Set the heat transfer properties for the heat exchanger model.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            // Reading this property has side effects. It copies heatTransfer.HeatTransferEquipment
            // into heatTransferEquipment and requests a redraw, so a property grid that displays
            // this value keeps the saved equipment type in step.
            get
            {
                heatTransferEquipment = heatTransfer.HeatTransferEquipment;
                Invalidate();
                return heatTransfer;
            }
            // A new HeatTransfer object does not update heatTransferEquipment until the property
            // is next read, and it does not receive the current component list until
            // ComponentsList is set again.
            set
            {
                if (heatTransfer != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }
        /// <summary>
        /// The setter skips equal objects. Otherwise it raises the change events around the
        /// assignment and redraws; XmlProcessUnit later writes this object through
        /// EnergyLoss.XmlHeatLoss.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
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
                    this.RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// Same pattern as HeatLoss. XmlProcessUnit writes this object through
        /// Shaftwork.XmlShaftwork.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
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
                    this.RaisePropertyChangingEvent("ShaftWork");
                    shaftWork = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("ShaftWork");
                }
            }
        }
        #endregion
        #endregion
        //-----------------------------------------------------------------------------------
        #region IProcessUnitResults Members

        /// <summary>
        /// Gets the component list from the component
        /// input terminal connect to the equipment.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            // The setter raises no events and has no equality check. It always passes the list to
            // heatingFluid and heatTransfer when they are not null, so all three share the same
            // list.
            get
            {
                return componentsList;
            }
            set
            {
                componentsList = value;
                if (heatingFluid != null)
                    heatingFluid.ComponentList = value;
                if (heatTransfer != null)
                    heatTransfer.ComponentList = value;
            }
        }


        /// <summary>
        /// Gets or sets the list of components that have 
        /// been selected by the user.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            // Returns the field in both branches, null included.
            get
            {
                if (selectedList != null)
                    return selectedList;
                else
                    return null;
            }
            set
            {
                if (selectedList != value)
                {
                    this.RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    this.RaisePropertyChangedEvent("Selected", true);
                }
            }
        }
        #endregion

        /// <summary>
        /// These two setters raise events but do not redraw. Neither fluid is written by
        /// SerializeObjectInfo.
        /// </summary>
        [Category("HeatTransfer")]
        [Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public CompositionSelection HeatingFluid
        {
            get { return heatingFluid; }
            set
            {
                if (heatingFluid != value)
                {
                    this.RaisePropertyChangingEvent("HeatingFluid");
                    heatingFluid = value;

                    this.RaisePropertyChangedEvent("HeatingFluid");
                }
            }
        }
        [Category("HeatTransfer")]
        [Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public CompositionSelection CoolingFluid
        {
            get { return coolingFluid; }
            set
            {
                if (coolingFluid != value)
                {
                    this.RaisePropertyChangingEvent("CoolingFluid");
                    coolingFluid = value;

                    this.RaisePropertyChangedEvent("CoolingFluid");
                }
            }
        }



        /// <summary>
        /// Raises change events only on a real change, with no redraw.
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                if (active != value)
                {
                    this.RaisePropertyChangingEvent("Active");
                    active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }

        #region IProcessUnit
        /// <summary>
		/// Gets or sets the processUnitID. This value is set by the recalculation engine 
		/// to be the array pointer number and the number in the element list. This way
		/// pretty random results files can be used to do different schemes.
		/// </summary>
		[Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        [ReadOnly(true)]
        [Category("Process Unit")]
        public int ProcessUnitID
        {
            // Plain assignment without events.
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

        /// <summary>
        /// Gets and sets the ProcessType.
        /// </summary>
        [Description("Gets or sets the Process Type.")]
        [Category("Process Unit")]
        public string ProcessType
        {
            // Each read recomputes the value and overwrites the stored field with the second
            // dot-separated part of ToString(). If ToString() returned "DorvoTec.SumpFlotation"
            // the result would be "SumpFlotation". A ToString() result with no dot leaves split
            // with one entry, and indexing [1] throws.
            get
            {
                string s = this.ToString();
                string[] split = new string[] { "", "" };
                split = s.Split(new Char[] { '.' });
                processType = split[1];
                return processType;
            }
            // A value set here lasts only until the next read of the getter, which overwrites it.
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        }


        /// <summary>
        /// Sets an Equipmen Tag text that can be used as an
        /// equipment identification or brief description.
        /// </summary>
        /// <remarks>
        /// <para>This information is displayed on the screen
        /// drawing if the property ShowEquipmentTag is set
        /// to true, and is printed in the equipment list. For
        /// report generation and building up of cost files
        /// this is a very critical column in the results that
        /// is generated.
        /// </remarks>
        [Description("The equipment number or tag.")]
        [CycadElement]
        [Category("Process Unit")]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            // The whole page is redrawn because the tag is drawn outside the element's own bounds.
            // The element must already be on a page when this is set.
            get { return equipmentTag; }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    this.Page.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the equipment type description.
        /// </summary>
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Category("Process Unit")]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            // No change events are raised, only a redraw. EquipmentList fills this field from
            // processType when it is empty.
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
        /// Gets or sets an equipment description.
        /// </summary>
        [Description("A description of the equipment.")]
        [CycadElement]
        [Category("Process Unit")]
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
        /// Gets or sets the agitator tag.
        /// </summary>
        [Description("A description of the equipment.")]
        [CycadElement]
        [Category("Process Unit")]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string AgitatorTag
        {
            // The new text is stored only while AgitationEquipment is not None, yet a redraw
            // happens either way. For example, with no agitator, setting "A-1" leaves the old tag
            // in place.
            get { return agitatorTag; }
            set
            {
                if (agitatorTag != value)
                {
                    if (AgitationEquipment != eAgitatorType.None)
                        agitatorTag = value;
                    this.Invalidate();
                }
            }
        }
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        [CycadElement]
        [Category("Process Unit")]
        public int AgitatorNumberOf
        {
            // Raises change events on every assignment, even when the value is the same.
            get { return agitatorNumberOf; }
            set
            {
                this.RaisePropertyChangingEvent("Agitator Number Of");
                agitatorNumberOf = value;
                this.RaisePropertyChangedEvent("Agitator Number Of");
                
            }
        }

        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        [ReadOnly(true)]
        public Point2D EquipmentTagControlPoint
        {
            // The setter acts only when the point differs. Besides the property events, it wraps
            // the assignment in size-position changing and changed events.
            get { return pTagControlPointLocation; }
            set
            {
                Point2D temp = value;
                if (pTagControlPointLocation != temp)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = temp;
                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        [ReadOnly(true)]
        public Point2D AgitatorTagControlPoint
        {
            // Unlike EquipmentTagControlPoint, this setter raises only the property events around
            // the assignment.
            get { return pAgTagControlPointLocation; }
            set
            {
                Point2D temp = value;
                if (pAgTagControlPointLocation != temp)
                {
                    this.RaisePropertyChangingEvent("pAgTagControlPoint");
                    this.pAgTagControlPointLocation = temp;
                    this.RaisePropertyChangedEvent("pAgTagControlPoint");
                }
            }
        }

        /// <summary>
        /// These control points are created once in BuildControlPoints. The offsets are distances
        /// from a reference point: the bounding-rectangle centre for the equipment tag, and
        /// Location for the agitator tag in OnSizePositionChanged and MoveElementPointCallback.
        /// </summary>
        ControlPoint pTagControlPoint, pAgTagControlPoint;
        Point2D pTagControlPointOffset, pAgTagControlPointOffset;

        /// <summary>
        /// The base control points come first, then the two tag handles, yellow for the equipment
        /// tag and small green for the agitator tag. The handles are created only once and reused
        /// on every rebuild, so the reference comparisons in the callbacks below keep matching.
        /// Their locations come from GetElementPointLocationCallback rather than from the empty
        /// offset given here.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            if (pAgTagControlPoint == null)
            {
                pAgTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
                pAgTagControlPoint.FillColor = Color.Green;
                pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Small;
            }
            controlPoints.Add(pAgTagControlPoint);
            return (controlPoints);
        }
        /// <summary>
        /// Claims the two tag handles, so the framework asks this class for their locations and
        /// movements. All other points go to the base.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
                return true;

            if (elementPoint == pAgTagControlPoint)
                return true;
                
            
            return base.GetElementPointCallbackSupported(elementPoint);
        }
        /// <summary>
        /// The tag handles report their stored locations. Every other point is answered by the
        /// base.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D BCsize = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }
            if (elementPoint == pAgTagControlPoint)
            {
                return pAgTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Permits every move, including moves of base points, and leaves the offset unchanged.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Example: an equipment tag at (3, 5) cm dragged by (1, 0) with the centre at (2, 2) moves
        /// to (4, 5) and stores an offset of (2, 3). The agitator tag goes through the same steps
        /// against Location instead of the centre.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                Point2D point = this.EquipmentTagControlPoint;
                point.Offset((Point2D)offset);

                // The offset is recorded relative to the centre of the bounding rectangle before the
                // new point is stored, so that later size or position changes can re-derive the tag position.
                pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = point;
            }
            if (elementPoint == pAgTagControlPoint)
            {
                Point2D point = this.AgitatorTagControlPoint;
                point.Offset((Point2D)offset);
                pAgTagControlPointOffset.X = point.X - this.Location.X;
                pAgTagControlPointOffset.Y = point.Y - this.Location.Y;
                this.AgitatorTagControlPoint = point;
            }
       }
        /// <summary>
        /// Called when the element is placed in a document. It wires the design point, adds the
        /// default connection points once, places both tags from their offsets and lays out the
        /// connection points.
        /// </summary>
        protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document)
        {
            base.OnAddToDiagram(document);

            // designpt gets the component list as it stands now. A later ComponentsList assignment
            // does not reach designpt.
            designpt.ComponentsList = this.ComponentsList;

            // The points are added only when the collection is empty, so adding the element again
            // does not add them twice.
            if (base.ConnectionPoints.Count == 0)
            {
                base.ConnectionPoints.Add(input1);
                base.ConnectionPoints.Add(input2);
                base.ConnectionPoints.Add(output1);
                base.ConnectionPoints.Add(designpt);
                base.ConnectionPoints.Add(datapt);
            }

            // A zero offset is seeded with 0.75 times the element height along Y; for example, a
            // height of 1.5 cm gives 1.125 cm. The tag location is then the bounding centre
            // shifted by that offset.
            Point2D Ctr = this.BoundingRectangle.Center;
            //Offset from Origin of ellement; a copy or an element added again keeps its offsets
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y += this.BoundingRectangle.Height / 2 * 1.5;
            Ctr.Offset(pTagControlPointOffset);
            pTagControlPointLocation = Ctr;
            // The agitator offset is seeded with the full height, for example 1.5 cm. Here the
            // location is taken from the centre, while OnSizePositionChanged and
            // MoveElementPointCallback measure this offset from Location.
            Ctr = this.BoundingRectangle.Center;
            //Offset from Origin of ellement
            if (pAgTagControlPointOffset == new Point2D())
                pAgTagControlPointOffset.Y += this.BoundingRectangle.Height / 2 * 2;
            Ctr.Offset(pAgTagControlPointOffset);
            pAgTagControlPointLocation = Ctr;
            // Runs after the points are added, so that input1, input2 and output1 get their
            // offsets for the current size.
            PositionConnectionPoints();



        }
        /// <summary>
        /// Keeps both tags fixed relative to the element whenever it moves or resizes. Example: a
        /// centre of (10, 10) cm and an offset of (0, 1.125) put the equipment tag at (10, 11.125).
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced by the default 1.25 cm by 1.5 cm size.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(1.25, MeasurementUnitType.Centimeter), new MeasurementUnit(1.5, MeasurementUnitType.Centimeter));

            Point2D Ctr = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            Ctr.X += pTagControlPointOffset.X;
            Ctr.Y += pTagControlPointOffset.Y;
            pTagControlPointLocation = Ctr;

            // The agitator tag follows Location rather than the centre.
            Point2D Ctr1 = new Point2D(this.Location.X, this.Location.Y);
            Ctr1.X += pAgTagControlPointOffset.X;
            Ctr1.Y += pAgTagControlPointOffset.Y;
            pAgTagControlPointLocation = Ctr1;

            // The page is redrawn as a whole because the tags lie outside the element's bounds.
            // This is skipped while the element has no page.
            if (this.Page != null)
                this.Page.Invalidate();
        }
	
        /// <summary>
        /// Sets connection-point offsets for the current drawing mode. It is called from
        /// DrawAsBlock and OnAddToDiagram, but not on resize, so symbol-mode offsets reflect the
        /// size at the time of the last call.
        /// </summary>
        private void PositionConnectionPoints()
        {

            Point2D pt;
            pt = new Point2D();

            // In block mode the points sit on their position types with zero offset: gasIn
            // bottom-left, input5 left, input4 top, and output1 bottom.
            if (drawAsBlock)
            {
                this.HookConnectionPointsEvents();

                gasIn.PositionType = ElementPointPositionType.BottomLeft;
                pt.Y = 0;
                pt.X = 0;
                gasIn.Offset = new Point2DExtended(pt);

                input5.PositionType = ElementPointPositionType.Left;
                pt.Y = 0;
                pt.X = 0;
                input5.Offset = new Point2DExtended(pt);

                input4.PositionType = ElementPointPositionType.Top;
                pt.Y = 0;
                pt.X = 0;

                input4.Offset = new Point2DExtended(pt);

                output1.PositionType = ElementPointPositionType.Bottom;
                pt.Y = 0;
                pt.X = 0;

                output1.Offset = new Point2DExtended(pt);

            }
            else
            {
                // In symbol mode the offsets scale with the bounds. For a width of 1.25 cm and a
                // height of 1.5 cm, wid is 0.15625 cm, so input1 gets (0.15625, 0.3), input2 gets
                // (0.3125, 0.3) and output1 gets (0, 0.675), since 0.75 minus 0.075 is 0.675.
                MeasurementUnit wid;
                wid = new MeasurementUnit();
                wid = this.BoundingRectangle.Width * 0.125;

                MeasurementUnit hgt;
                hgt = new MeasurementUnit();
                hgt = this.BoundingRectangle.Height;

                pt.Y = 0.0;
                pt.X = 0.0;

                pt.X = pt.X + wid;
                pt.Y = pt.Y + hgt * 0.2;

                // input1 is unlocked before its offset is set. input2 and output1 are not touched
                // in this way.
                if (this.input1 != null)
                {
                    this.input1.Locked = false;
                    this.input1.Offset = new Point2DExtended(pt);
                }
                pt.Y = 0.0;
                pt.X = 0.0;

                pt.X = pt.X + wid * 2;
                pt.Y = pt.Y + hgt * 0.2;

                if (this.input2 != null)
                    this.input2.Offset = new Point2DExtended(pt);

                if (this.output1 != null)
                {
                    pt.X = 0.0;
                    pt.Y = 0.0;

                    pt.Y = pt.Y + hgt / 2 - hgt * 0.05;

                    this.output1.Offset = new Point2DExtended(pt);
                }
            }
        }

    
        private void RemoveHeatTransferPoints()
        {
            for (int i = 0; i < this.ConnectionPoints.Count; i++)
            {
                ConnectionPoint point = this.ConnectionPoints[i];

                if (point is HeatTransferPoint)
                    this.ConnectionPoints.Remove(point);
            }
        }

        private void PositionCoilPoints()
        {
            Point2D ptIn;
            ptIn = new Point2D();
            ptIn.X = 0;
            ptIn.Y = 0;
            Point2D ptOut;
            ptOut = new Point2D();
            ptOut.X = 0;
            ptOut.Y = 0;
            Point2D pt;
            pt = new Point2D();
            pt.X = 0;
            pt.Y = 0;

            MeasurementUnit distance;
            distance = new MeasurementUnit();
            distance = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

            if (heatTransferPtIn != null)
            {
                ptIn.Y = 0;
                ptIn.X = 0;
                ptIn.X = ptIn.X - distance / 2 + distance / 16;
                heatTransferPtIn.Offset = new Point2DExtended(ptIn);
                heatTransferPtIn.PositionType = ElementPointPositionType.Top;
                if (!this.ConnectionPoints.Contains(heatTransferPtIn))
                {
                    heatTransferPtIn.Name = "Heat Transfer Inlet";
                    this.ConnectionPoints.Add(heatTransferPtIn);
                }
            }
            if (heatTransferPtOut != null)
            {
                ptOut.Y = 0;
                ptOut.X = 0;
                ptOut.X = ptOut.X + distance / 2 - distance / 16;
                heatTransferPtOut.Offset = new Point2DExtended(ptOut);
                heatTransferPtOut.PositionType = ElementPointPositionType.Top;
                if (!this.ConnectionPoints.Contains(heatTransferPtOut))
                {
                    heatTransferPtOut.Name = "Heat Transfer Outlet";
                    this.ConnectionPoints.Add(heatTransferPtOut);
                }
            }
        }

        private void PositionJacketPoints()
        {
            Point2D ptIn;
            ptIn = new Point2D();
            ptIn.X = 0;
            ptIn.Y = 0;
            Point2D ptOut;
            ptOut = new Point2D();
            ptOut.X = 0;
            ptOut.Y = 0;
            Point2D pt;
            pt = new Point2D();
            pt.X = 0;
            pt.Y = 0;

            MeasurementUnit distance;
            distance = new MeasurementUnit();
            distance = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

            if (heatTransferPtIn == null)
                heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Top, "Heat Transfer Inlet");

            if (heatTransferPtOut == null)
                heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.Top, "Heat Transfer Outlet");

            if (heatTransferPtIn != null)
            {
                ptIn.X = 0;
                ptIn.X = ptIn.X - distance / 6;
                ptIn.Y = -0;
                ptIn.Y = ptIn.Y - distance / 2 - distance / 6;
                heatTransferPtIn.PositionType = ElementPointPositionType.Right;
                heatTransferPtIn.Offset = new Point2DExtended(ptIn);
                if (!this.ConnectionPoints.Contains(heatTransferPtIn))
                    this.ConnectionPoints.Add(heatTransferPtIn);
            }
            if (heatTransferPtOut != null)
            {
                ptOut.X = 0;
                ptOut.X = ptOut.X + distance / 6;
                ptOut.Y = -0;
                ptOut.Y = ptOut.Y - distance / 2 - distance / 6;
                heatTransferPtOut.Offset = new Point2DExtended(ptOut);
                heatTransferPtOut.PositionType = ElementPointPositionType.Left;
                if (!this.ConnectionPoints.Contains(heatTransferPtOut))
                    this.ConnectionPoints.Add(heatTransferPtOut);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the list of connection points.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return (base.ConnectionPoints);
            }
        }
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                this.RaisePropertyChangingEvent("NumberOf");
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf");
            }
        }

        /// <summary>
        /// Gets or sets the Mass Balance Stream from the input terminal
        /// connected to the output of the unit.
        /// </summary>
        public MassBalanceStream MBStreamIn
        {
            get { return mbStreamIn; }
            set { mbStreamIn = value; }
        }
        /// <summary>
        /// Gets or sets the Mass Balance Stream from the output terminal
        /// connected to the output of the unit.
        /// </summary>
        public MassBalanceStream MBStreamOut
        {
            get { return mbStreamOut; }
            set { mbStreamOut = value; }
        }
        /// <summary>
        /// Gets or sets the performance text of the unit.
        /// </summary>
        public string Performance
        {
            get { return performance; }
            set { performance = value; }
        }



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
                {
                    designPoints = value;
                }
            }
        }

        #region IProcessUnitResultsExtended Members

        /// <summary>
        /// Gets or sets the calculation mode.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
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
        #endregion

        #region IProcessUnit Members

        #endregion
        #endregion

        #region INTERFACE CALCULATIONS
        #region IReactor Members


        [Category("Calculation")]
        [Description("Sets the fraction of the feed material that is split to the second outlet stream (if the second stream exits).")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public new ValueAndPercentage SplitToSecondOutlet
        {
            get
            {
                return flash;
            }
            set
            {
                if (flash != value)
                {
                    this.RaisePropertyChangingEvent("SplitToSecondOutlet", true);
                    flash = value;
                    this.RaisePropertyChangedEvent("SplitToSecondOutlet", true);
                }
            }
        }

        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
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

        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [MergableProperty(false)]
        public String Reactions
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
                if (reactionExtList != null)
                    return reactionExtList;
                else
                    return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        [Category("Calculation")]
        [Description("SumpFlotation Volume")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [Recordable(true)]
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
                    this.RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        #endregion


        #endregion


        #region IProcessUnitResultsExtended2 Members

        [XmlIgnore]
        [Category("Calculation")]
        [Description("Vapour Liquid Equilibria Property Editor")]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIVapourLiquidEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public String VapourLiquidEquilibria
        {
            get
            {
                return vleEditor;
            }
            set
            {
                vleEditor = value;
            }
        }

        [Description("SumpFlotation vessel materials of construction")]
        [InvalidateOnChanged(true)]
        [Recordable(true)]
        [CycadElement]
        [Hookable(true)]
        [Category("Vessel")]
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
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }



        #endregion

        #region IProcessUnitResultsExtended3
        [Category("Operating Conditions")]
        [Description("SumpFlotation Temperature")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [Recordable(true)]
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
                    this.RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        [Category("Operating Conditions")]
        [Description("SumpFlotation Pressure")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        [Hookable(true)]
        [Recordable(true)]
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
                    this.RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }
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
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
        [Category("Equipment")]
        [CycadElement]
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

        public eHeatTransferEquipment HeatTransferEquipment
        {
            get
            {
                return heatTransferEquipment;
            }
            set
            {
                if (heatTransferEquipment != value)
                {
                    this.RaisePropertyChangingEvent("Heat Transfer Equipment");
                    heatTransferEquipment = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }
        

        #endregion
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
                    evaporationRate = value;
                }
            }
        }
        #region IEnergyBalance Members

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
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }
        #endregion

        #region IProcessUnitResultsExtended4 Members
        [Category("Equipment")]
        [CycadElement]
        public eLid Lid
        {
            get
            {
                return lid;
            }
            set
            {
                if (lid != value)
                {
                    this.RaisePropertyChangingEvent("Lid");
                    lid = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Lid");
                }
            }
        }
        [Category("Equipment")]
        [CycadElement]
        public eBottom Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                if (bottom != value)
                {
                    this.RaisePropertyChangingEvent("Bottom");
                    bottom = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Bottom");
                }
            }
        }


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
                    this.RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    this.RaisePropertyChangedEvent("VolumeUtilisation");
                }

            }
        }
        #endregion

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

        Reaction reactionSingle;
        #region Drawing
        /// <summary>
        /// The bounding rectangle is always filled first. Block mode then returns early; otherwise
        /// the vessel, its bottom bar, the side and centre lines and the fan casing are drawn over
        /// the fill.
        /// </summary>
        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);

            // Block mode outlines the rectangle and draws Text centred in it. The graphics state
            // is saved before the transform changes and restored before returning.
            if (this.drawAsBlock)
            {
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;
                Angle angle = new Angle(0, AngleUnitType.Degree);
                IRenderGraphicsState state = graphics.SaveState();
                TransformOperationQueue queue = new TransformOperationQueue();
                Point2D center = new Point2D();

                ParagraphText text = new ParagraphText(this.Text, IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);

                if (text != null)
                {
                    Size2D textSize = Rendering.MeasureString(engine, text.Text);
                    IxdaLio.CycadDOM.Geometry2D.Rectangle2D textArea = new Rectangle2D(this.BoundingRectangle.Center.X - textSize.Width / 2, this.BoundingRectangle.Center.Y - textSize.Height / 2, textSize.Width, textSize.Height);

                    text.BoundingRectangle = this.BoundingRectangle;
                    center = text.BoundingRectangle.Center;

                    // The rotation is zero degrees about the text centre, so the transform set
                    // here turns nothing.
                    queue.Enqueue(new TransformRotate(angle, center));

                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);

                    Point2D pt;
                    pt = new Point2D();
                    pt.X = text.BoundingRectangle.Center.X;
                    pt.Y = text.BoundingRectangle.Center.Y;

                    // The text area is bounding-rectangle sized and centred on the transformed
                    // centre point, so the text is centred in the block.
                    pt = this.GetTransformedPoint(pt);
                    textArea = new Rectangle2D(pt.X - this.BoundingRectangle.Width / 2, pt.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                    text.BoundingRectangle = textArea;

                    CoordinateConverter.WorldToPage(this, text as IGeometryPrimitive).RenderFill(graphics);
                }
                graphics.RestoreState(state);
                return;
            }


            MeasurementUnit vesselmid;
            vesselmid = new MeasurementUnit();
            vesselmid = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

            Point2D V1, V2, V3, V4, V5, Top1;
            V1 = new Point2D();
            V1.X = this.BoundingRectangle.Left;
            V1.Y = this.BoundingRectangle.Top;

            V2 = new Point2D();
            V2.X = this.BoundingRectangle.Right;
            V2.Y = this.BoundingRectangle.Top;

            V3 = new Point2D();
            V3.X = this.BoundingRectangle.Left;
            V3.Y = this.BoundingRectangle.Bottom;

            V4 = new Point2D();
            V4.X = this.BoundingRectangle.Right;
            V4.Y = this.BoundingRectangle.Bottom;

            V5 = new Point2D();
            V5.X = this.BoundingRectangle.Center.X;
            V5.Y = V4.Y - vesselmid / 2;

            Top1 = new Point2D();
            Top1.X = this.BoundingRectangle.Left;
            Top1.Y = this.BoundingRectangle.Top;

            // Both distances are signed: Top minus Bottom, and Left minus Right. Subtracting k
            // times them from the top-left corner moves a fraction k down and across, so X equals
            // Left plus k times the width. For a width of 1.25 cm and k = 0.25, X lies 0.3125 cm
            // from the left edge.
            MeasurementUnit distHigh;
            distHigh = new MeasurementUnit();
            distHigh = this.BoundingRectangle.Top - this.BoundingRectangle.Bottom;

            MeasurementUnit sideLengthHigh;
            sideLengthHigh = new MeasurementUnit();
            sideLengthHigh = this.BoundingRectangle.Left - this.BoundingRectangle.Right;

            Point2D Top1P, MidP, Bot1P, Bot2P, Mid2P, Top2P;

            // The vessel outline runs down the left side from 20% to 50% of the height, slopes to
            // the 90% level at a quarter of the width, crosses to three quarters, then rises on
            // the right side to 50% and 20%.
            Top1P = new Point2D(Top1.X, Top1.Y - distHigh / 5);
            MidP = new Point2D(Top1.X, Top1.Y - distHigh / 2);
            Bot1P = new Point2D((Top1.X - sideLengthHigh / 4), Top1.Y - distHigh * 0.9f);
            Bot2P = new Point2D((Top1.X - sideLengthHigh * 3 / 4), Top1.Y - distHigh * 0.9f);
            Mid2P = new Point2D((Top1.X - sideLengthHigh), Top1.Y - distHigh / 2);
            Top2P = new Point2D((Top1.X - sideLengthHigh), Top1.Y - distHigh / 5);

            Line Vessel1, Vessel2, VesselM1, VesselM2, VesselM3;

            Vessel1 = new Line(Top1P, MidP);
            Vessel2 = new Line(MidP, Bot1P);
            VesselM1 = new Line(Bot1P, Bot2P);
            VesselM2 = new Line(Bot2P, Mid2P);
            VesselM3 = new Line(Mid2P, Top2P);

            // The five lines form one open polyspline that is both filled and outlined.
            Polyspline Vesselline = new Polyspline();
            Vesselline.AddToTail(Vessel1);
            Vesselline.AddToTail(Vessel2);
            Vesselline.AddToTail(VesselM1);
            Vesselline.AddToTail(VesselM2);
            Vesselline.AddToTail(VesselM3);

            Rendering.FillGeometryPrimitive(engine, Vesselline);
            Rendering.DrawGeometryPrimitive(engine, Vesselline);

            ElementRectangle Vessel3;
            // The bottom bar starts at one eighth of the width, spans three quarters of it and
            // takes 10% of the height. A rounding of half its height gives it round ends.
            Vessel3 = new ElementRectangle(new Rectangle2D(Bot1P.X + sideLengthHigh * 0.125f, Bot1P.Y, -sideLengthHigh * 0.75f, -distHigh * 0.1f));
            Vessel3.Style.OutlineProperties.Rounding = (MeasurementUnitExtended)(Vessel3.Height / 2);
            Vessel3.Render(engine);

            // Two short horizontal lines run from seven eighths of the width to the right edge, at
            // 92.5% and 97.5% of the height.
            Top1P.X = Top1.X - sideLengthHigh * 0.875f;
            Top1P.Y = Top1.Y - distHigh * 0.925f;
            Top2P.X = Top1.X - sideLengthHigh;
            Top2P.Y = Top1.Y - distHigh * 0.925f;
            Rendering.DrawLine(engine, Top1P, Top2P);

            Top1P.X = Top1.X - sideLengthHigh * 0.875f;
            Top1P.Y = Top1.Y - distHigh * 0.975f;
            Top2P.X = Top1.X - sideLengthHigh;
            Top2P.Y = Top1.Y - distHigh * 0.975f;
            Rendering.DrawLine(engine, Top1P, Top2P);

            // A vertical line on the right edge runs from the 90% level to the bottom.
            Top1P.X = Top1.X - sideLengthHigh;
            Top1P.Y = Top1.Y - distHigh * 0.9f;
            Top2P.X = Top1.X - sideLengthHigh;
            Top2P.Y = Top1.Y - distHigh;
            Rendering.DrawLine(engine, Top1P, Top2P);

            // A vertical line down the middle runs from the top to the 90% level.
            Top1P.X = Top1.X - sideLengthHigh / 2;
            Top1P.Y = Top1.Y;
            Top2P.X = Top1.X - sideLengthHigh / 2;
            Top2P.Y = Top1.Y - distHigh * 0.9f;
            Rendering.DrawLine(engine, Top1P, Top2P);

            MeasurementUnit x;

            //Draw fan
            //Construct the Fan Casing as per the Polyspline
            //as per Vessel and design based on the VesselDimensions above
            Point2D Center, F1, F2, F3, F4, F5, H1, H2, H3, H4;
            Center = new Point2D(); F1 = new Point2D(); F2 = new Point2D(); F3 = new Point2D(); F4 = new Point2D(); F5 = new Point2D();
            H1 = new Point2D(); H2 = new Point2D(); H3 = new Point2D(); H4 = new Point2D();


            // The fan casing is centred on the middle of the bottom edge, at the height of the top
            // edge. It is measured in units of height / 35; for a height of 1.5 cm that is about
            // 0.043 cm. The casing is 6 units wide, straight for 5 units and narrowing to 4 units
            // wide at 6.5, starting 0.025 cm from the top edge.
            Center.X = (V3.X + V4.X) / 2;
            Center.Y = Top1.Y;

            MeasurementUnit rsmall;
            x = new MeasurementUnit();
            x = this.BoundingRectangle.Height / 35;
            rsmall = this.BoundingRectangle.Height / 35;
            F1.Y = Center.Y + new MeasurementUnit(0.025, MeasurementUnitType.Centimeter);
            F1.X = Center.X - 3 * rsmall;
            F2.Y = F1.Y;
            F2.X = Center.X + 3 * rsmall;
            Line F1F2 = new Line(F1, F2);

            F3.X = Center.X + 3 * rsmall;
            F3.Y = F1.Y + 5 * x;
            F4.Y = F1.Y + 6.5f * x;
            F4.X = Center.X + 2 * rsmall;
            Line F2F3 = new Line(F2, F3);

            F5.Y = F1.Y + 6.5f * x;
            F5.X = Center.X - 2 * rsmall;
            Line F3F4 = new Line(F3, F4);

            H1.Y = F1.Y + 5 * x;
            H1.X = Center.X - 3 * rsmall;
            Line F4F5 = new Line(F4, F5);

            H2.Y = F1.Y;
            H2.X = Center.X - 3 * rsmall;
            Line F5H1 = new Line(F5, H1);
            Line H1H2 = new Line(H1, H2);

            // The six edges are closed into one figure, then filled and outlined.
            Polyspline Fan = new Polyspline();
            Fan.AddToTail(F1F2);
            Fan.AddToTail(F2F3);
            Fan.AddToTail(F3F4);
            Fan.AddToTail(F4F5);
            Fan.AddToTail(F5H1);
            Fan.AddToTail(H1H2);
            Fan.CloseFigure(engine);

            Rendering.FillGeometryPrimitive(engine, Fan);
            Rendering.DrawGeometryPrimitive(engine, Fan);

            // Two cross lines span the full casing width, one unit and five units from the
            // casing's starting edge.
            H1.Y = F1.Y + rsmall;
            H1.X = Center.X - 3 * rsmall;
            H2.Y = F1.Y + rsmall;
            H2.X = Center.X + 3 * rsmall;
            Rendering.DrawLine(engine, H1, H2);

            H3.Y = F1.Y + 5 * x;
            H3.X = Center.X - 3 * rsmall;
            H4.Y = F1.Y + 5 * x;
            H4.X = Center.X + 3 * rsmall;
            Rendering.DrawLine(engine, H3, H4);

            return;
        }

        /// <summary>
        /// Draws the text associated with the element, e.g. equipment tag
        /// </summary>
        protected override void DrawText(IxdaLio.CycadDOM.IRenderEngine engine)
        {

            // Each tag is drawn only when its text is neither empty nor a single space. Two
            // spaces, for example, still draw an empty boxed tag.
            if ((this.equipmentTag != "") && (this.equipmentTag != " "))
                RotateTag(engine);
            if ((this.agitatorTag != "") && (this.agitatorTag != " "))
                RotateAgitatorTag(engine);

        }

        /// <summary>
        /// Draws the equipment tag next to the unit
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // With no rotation, the tag is drawn directly: centred on its control point, measured
            // with the element's font, then written and boxed. A rotated element goes through the
            // transform path in the else branch.
            if (this.Angle.Value == 0)
            {
                try
                {
                    using (Style style = new Style())
                    {
                        style.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
                        style.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Center;
                        style.OutlineProperties.Weight = LineWeight.Thin;
                        using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                        {
                            style.TextProperties.Font = font;
                            engine.Graphics.SetStyle(style);
                            {
                                string tag = "";
                                tag = String.Format("{0}", this.equipmentTag);
                                
                                Size2D stringSize = Rendering.MeasureString(engine, tag);

                                // A tag that measures to zero width draws nothing, not even its
                                // box.
                                if (stringSize.Width.Value > 0)
                                {

                                    Rectangle2D tagArea;

                                    // The tag box is centred on the control point after it has
                                    // passed through GetInvertedPoint, with the measured string
                                    // size.
                                    tagArea = new Rectangle2D(GetInvertedPoint(this.EquipmentTagControlPoint).X - stringSize.Width / 2, GetInvertedPoint(this.EquipmentTagControlPoint).Y - stringSize.Height / 2, stringSize.Width, stringSize.Height);

                                    engine.Graphics.TextProperties.EnableAntialiasing = true;
                                    Rendering.DrawString(engine, tag, tagArea);
                                    Rendering.DrawRectangle(engine, tagArea);
                                }
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    // Any drawing error shows its message and a stack trace (the inner exception's
                    // when there is one). That tag is not drawn, but the exception does not
                    // propagate.
                    MessageBox.Show(error.Message + "\r\n" + (error.InnerException != null ? error.InnerException.StackTrace : error.StackTrace));
                }
            }
            else
            {
                // For a rotated element, the tag becomes ParagraphText centred on the control
                // point. It is converted from world to page coordinates and drawn with a 0.5 mm
                // outline.
                using (Style style = new Style())
                {
                    style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                    style.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                    style.OutlineProperties.Weight = LineWeight.Thin;
                    using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                    {
                        style.TextProperties.Font = font;

                        IRenderGraphics graphics = engine.Graphics;
                        IRenderGraphicsState state = graphics.SaveState();
                        engine.Graphics.SetStyle(style);
                        {
                            ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                            engine.Graphics.TextProperties.EnableAntialiasing = true;
                            text.Text = this.equipmentTag;

                            Size2D size = Rendering.MeasureString(engine, this.equipmentTag);

                            text.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - size.Width / 2, this.EquipmentTagControlPoint.Y - size.Height / 2, size.Width, size.Height);

                            Angle angle = new Angle(0, AngleUnitType.Degree);
                            TransformOperationQueue queue = new TransformOperationQueue();
                            Point2D point = new Point2D();
                            if (text != null)
                                point = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);

                            if (text == null)
                                return;

                            // The transform is a zero-degree rotation about the tag's page centre,
                            // replacing the graphics transform while the tag is drawn. The saved
                            // state restores the previous one afterwards.
                            queue.Enqueue(new TransformRotate(angle, point));

                            graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
                            graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));

                            CoordinateConverter.WorldToPage(this, text as IGeometryPrimitive).RenderFill(graphics);
                            CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);

                            graphics.RestoreState(state);
                        }


                    }
                }
            }
        }
        /// <summary>
        /// Draws the agitator tag next to the unit
        /// </summary>
        private void RotateAgitatorTag(IRenderEngine engine)
        {
            // Draws the agitator tag the same way as the rotated branch of RotateTag, for every
            // element angle, without a try/catch and without turning on antialiasing.
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = font;
                    engine.Graphics.SetStyle(style);
                    IRenderGraphics graphics = engine.Graphics;

                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = this.agitatorTag;

                    Size2D size = Rendering.MeasureString(engine, this.agitatorTag);

                    text.BoundingRectangle = new Rectangle2D(this.AgitatorTagControlPoint.X - size.Width / 2, this.AgitatorTagControlPoint.Y - size.Height / 2, size.Width, size.Height);

                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    // The state is saved after SetStyle, so restoring it undoes the transform and
                    // outline weight but is not assumed to undo the style.
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();
                    Point2D point = new Point2D();
                    if (text != null)
                        point = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);

                    if (text == null)
                        return;

                    queue.Enqueue(new TransformRotate(angle, point));

                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));

                    CoordinateConverter.WorldToPage(this, text as IGeometryPrimitive).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);


                    graphics.RestoreState(state);

                }
            }
        }
        #endregion
        #region Xml&Spread
        /// <summary>
        /// Builds a ParameterList element holding the tag, the type, the operating values and
        /// evaporation rate, a nested EnergyBalanceList with duty, heat transfer, heat loss and
        /// shaft work, and then the reactions. The finished element is appended to node; the
        /// elements are created from node's owner document.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            XmlElement nodechild = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml x = new CycadXml();
            x.AppendXmlNode(nodechild, "EquipmentTag", equipmentTag);
            x.AppendXmlNode(nodechild, "Type", processType);
            x.AppendXmlParameterNode(nodechild, "Design Mode", this.designMode.ToString(), "");
            x.AppendXmlParameterUtilNode(nodechild, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);

            x.AppendXmlParameterNode(nodechild, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            x.AppendXmlParameterNode(nodechild, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            x.AppendXmlParameterNode(nodechild, "Flash Fraction", this.flash.Percentage, this.flash.Unit);
            // The new helper objects only supply the writer method. The data written comes from
            // the field passed in, here evaporationRate, and likewise heatTransfer, heatloss and
            // shaftWork below.
            EvaporationRateAndUnit er = new EvaporationRateAndUnit();
            er.XmlWriteEvaporation(evaporationRate, nodechild);

            XmlElement nodechild2;
            nodechild2 = nodechild.OwnerDocument.CreateElement("EnergyBalanceList");

            x = new CycadXml();
            x.AppendXmlParameterNode(nodechild2, "Energy Balance", this.energyBalance.ToString(), "");
            x.AppendXmlParameterNode(nodechild2, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            HeatTransfer ht = new HeatTransfer();
            ht.XmlHeatTransfer(heatTransfer, nodechild2);
            EnergyLoss el = new EnergyLoss();
            el.XmlHeatLoss(heatloss, nodechild2);
            Shaftwork sw = new Shaftwork();
            sw.XmlShaftwork(shaftWork, nodechild2);
            // The energy-balance list is attached before the reactions, so in the XML it comes
            // ahead of them.
            nodechild.AppendChild(nodechild2);
            reactionExtList.XmlWriteReactions(nodechild);
            node.AppendChild(nodechild);
        }

        /// <summary>
        /// Writes one equipment-list row starting one column right of col. For col 0 the columns
        /// run from 1 to 11: type, volume, temperature, pressure, feed volume, design volume,
        /// material, mass in, mass out, difference and duty. Returns row unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int colNo, rowNo;
            colNo = col;
            rowNo = row;
            colNo++;
            // An empty equipment type is permanently filled from the stored processType field, not
            // from the ProcessType getter. The filled value is then saved with the element.
            if (equipmentType == "")
                equipmentType = processType;
            shv.Cells[rowNo, colNo].Text = this.equipmentType;
            colNo++;
            shv.Cells[rowNo, colNo].Text = Volume.Volume + ", " + Volume.Unit;
            colNo++;
            shv.Cells[rowNo, colNo].Text = Temperature.Temperature + ", " + Temperature.Unit;
            colNo++;
            shv.Cells[rowNo, colNo].Text = Pressure.Pressure + ", " + Pressure.Unit;
            colNo++;
            shv.Cells[rowNo, colNo].Text = this.VolumeToUnit();
            colNo++;
            shv.Cells[rowNo, colNo].Text = this.VolumeDesignToUnit();
            colNo++;
            shv.Cells[rowNo, colNo].Text = this.MaterialsOfConstruction.ToString();
            double Massin = 0;
            double Massout = 0;
            // One number cell type with four decimal places is shared by the three mass cells.
            NumberCellType num = new NumberCellType();
            num.DecimalPlaces = 4;
            colNo++;
            Massin = this.MassToUnit();
            shv.Cells[rowNo, colNo].Value = this.MassToUnit();
            shv.Cells[rowNo, colNo].CellType = num;
            colNo++;
            Massout = this.MassFromUnit();
            shv.Cells[rowNo, colNo].Value = Massout;
            shv.Cells[rowNo, colNo].CellType = num;
            colNo++;
            // The difference is mass out minus mass in; for example, 12.5 in and 12.0 out give
            // -0.5.
            shv.Cells[rowNo, colNo].Value = Massout - Massin;
            shv.Cells[rowNo, colNo].CellType = num;
            colNo++;
            shv.Cells[rowNo, colNo].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            return (rowNo);
        }
        /// <summary>
        /// Converts the feed stream mass flow to the preferred units.
        /// </summary>
        /// <returns>
        /// Mass flow rate in the preferred units.
        /// </returns>
        private double MassToUnit()
        {
            // A fresh MassAndEnergyFlowsProcessUnit is created for each call and given this unit.
            MassAndEnergyFlowsProcessUnit d = new MassAndEnergyFlowsProcessUnit();
            return (d.MassToUnit(this));
        }

        /// <summary>
        /// Converts the product stream mass flow to the preferred units.
        /// </summary>
        /// <returns>
        /// Mass flow rate in the preferred units.
        /// </returns>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit d = new MassAndEnergyFlowsProcessUnit();
            return (d.MassFromUnit(this));
        }

        /// <summary>
        /// Formats with two decimals and appends the unit text; for example, 3.14159 becomes "3.14"
        /// followed by ", " and the units.
        /// </summary>
        string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit d = new MassAndEnergyFlowsProcessUnit();
            int DecIn = 2; ;
            string strDecIn = "{0:f" + DecIn.ToString() + "}";

            double TVMtoConvert = d.VolumeToUnit(this);
            string TVMTypeTo = d.ProcessStreamVolumeUnits();
            return (string.Format(strDecIn, TVMtoConvert) + ", " + TVMTypeTo);
        }
        /// <summary>
        /// Same formatting as VolumeToUnit, applied to the design volume.
        /// </summary>
        string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit d = new MassAndEnergyFlowsProcessUnit();
            int DecIn = 2; ;
            string strDecIn = "{0:f" + DecIn.ToString() + "}";

            double TVMtoConvert = d.VolumeDesignToUnit(this);
            string TVMTypeTo = d.ProcessStreamVolumeUnits();
            return (string.Format(strDecIn, TVMtoConvert) + ", " + TVMTypeTo);
        }

        /// <summary>
        /// Writes the design-criteria block with labels in column 1, values in column 3 and units
        /// in column 4. From row it skips one row, puts the "Equipment" heading at row + 2 with
        /// eight items, "Operating Conditions" at row + 11 and "Mass Balance" at row + 15. Then
        /// come the reactions, and the method returns the row after them.
        /// </summary>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            int rowPDC = 0;
            rowPDC = row;

            rowPDC++;

            rowPDC++;
            pdc.Cells[rowPDC, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowPDC, 1].Text = "Equipment";
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Type";
            pdc.Cells[rowPDC, 3].Text = equipmentType;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Number of units";
            pdc.Cells[rowPDC, 3].Text = numberOf.ToString();
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Agitation";
            pdc.Cells[rowPDC, 3].Text = AgitationEquipment.ToString();
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[rowPDC, 3].Text = heatTransfer.HeatTransferEquipmentType;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Volume";
            pdc.Cells[rowPDC, 3].Text = Volume.Volume;
            pdc.Cells[rowPDC, 4].Text = Volume.Unit;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Volume Utilisation";
            pdc.Cells[rowPDC, 3].Text = volumeUtilisation.Percentage;
            pdc.Cells[rowPDC, 4].Text = volumeUtilisation.Unit;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Materials Of Construction";
            pdc.Cells[rowPDC, 3].Text = materialsOfConstruction.ToString();

            rowPDC++;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowPDC, 1].Text = "Operating Conditions";

            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Temperature";
            pdc.Cells[rowPDC, 3].Text = Temperature.Temperature;
            pdc.Cells[rowPDC, 4].Text = Temperature.Unit;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Text = "Pressure";
            pdc.Cells[rowPDC, 3].Text = Pressure.Pressure;
            pdc.Cells[rowPDC, 4].Text = Pressure.Unit;

            rowPDC++;
            rowPDC++;
            pdc.Cells[rowPDC, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowPDC, 1].Text = "Mass Balance";
            double evaporation = 0;
            // A rate that is zero or fails to parse as a number leaves evaporation at 0, and the
            // Evaporation Rate row is omitted.
            double.TryParse(evaporationRate.EvaporationRate, out evaporation);
            if (evaporation != 0)
            {
                rowPDC++;
                pdc.Cells[rowPDC, 1].Text = "Evaporation Rate";
                pdc.Cells[rowPDC, 3].Text = evaporationRate.EvaporationRate;
                pdc.Cells[rowPDC, 4].Text = evaporationRate.Unit;
            }

            // Right-aligns columns 3 and 4 from the first row through the last one written so far.
            // The reaction rows added after this loop are not aligned here.
            for (int i = row; i <= rowPDC; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }

            Reaction ra = new Reaction();

            // The reaction writer continues from the current row and returns its own last row,
            // which is advanced once more before returning.
            rowPDC = reactionExtList.WriteReactionsPDC(rowPDC, pdc, this.reactionExtList.ReactionList);

            rowPDC++;
            return (rowPDC);
        }

        #endregion

        /// <summary>
        /// Always reports that the element's text cannot be edited directly, so Text changes go
        /// through the Text property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
    }
}
