using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// Summary for Reactor.
    /// </summary>
    /// 
    [Serializable]
    [CustomElementType("AutoclaveFirst", "Jordan", "Deprecated")]
    [Description("AutoclaveFirst"),
    CycadElement("Process Unit"),
    TypeConverter(typeof(CycadElementTypeConverter))]
    public class AutoclaveFirst : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IShaftWork, IVolume, IEvaporationRate
    {
        #region Reactor members
        private bool active = true;
        /// <summary>
        /// Held in memory only: SerializeObjectInfo does not write it and CloneInternals does not
        /// copy it.
        /// </summary>
        string undoableProperty = null;
        /// <summary>
        /// Never reassigned in this class. The read-only Reactions property returns this text and
        /// carries the reaction editor attribute, while the reaction data itself lives in
        /// reactionExtList.
        /// </summary>
        private string reactions = "Reactions";
        /// <summary>
        /// Reached through ReactionSingle, which has a plain setter; the code here does not save,
        /// clone or export it.
        /// </summary>
        private Reaction reactionSingle = null;
        private ValueAndPercentage flash = new ValueAndPercentage();
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// The ComponentsList setter hands this same list object to heatingFluid, and
        /// OnAddToDiagram hands it to designpt, so later changes to its contents are seen by all
        /// three. It is not saved or cloned.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Volume, temperature and pressure are saved, cloned and written to XML and to both
        /// spreadsheets as value-and-unit pairs.
        /// </summary>
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Saved as an Int32 and written to XML by its enum name inside the EnergyBalanceList node.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        /// <summary>
        /// Motor power and gearbox efficiency are assigned only while loading files older than
        /// 1.0.0.2. No property exposes them and SerializeObjectInfo does not write them.
        /// </summary>
        private PowerAndUnit motorPower = new PowerAndUnit();
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        /// <summary>
        /// Exposed and cloned, but SerializeObjectInfo does not write it, so reloading a file
        /// written by this code leaves the field at its initializer value.
        /// </summary>
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Selects the coil drawing, the coil connection points and the raised agitator mount. The
        /// HeatTransfer getter copies HeatTransfer.HeatTransferEquipment into this field, so
        /// reading that property overrides a value set through HeatTransferEquipment.
        /// </summary>
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eLid lid = eLid.Open;
        private eBottom bottom = eBottom.Flat;
        /// <summary>
        /// Saved as an Int32, and the ReactorModel setter raises no change events.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.PlugFLow;
        /// <summary>
        /// Only Mechanical makes DrawShape call DrawAgitators. While this is None, the AgitatorTag
        /// setter discards new tag text.
        /// </summary>
        private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
        /// <summary>
        /// Heat duty. It is saved, cloned, written to the EnergyBalanceList XML node and written to
        /// the last equipment list column.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        /// <summary>
        /// Saved as an Int32 and exported by enum name to both spreadsheets.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Heating and cooling fluids are saved, and each may come back null from the archive,
        /// which is why CloneInternals checks each for null before cloning.
        /// </summary>
        private CompositionSelection heatingFluid  = new CompositionSelection();
        private CompositionSelection coolingFluid = new CompositionSelection();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        /// <summary>
        /// The EnergyLoss object behind the HeatLoss property. It is saved and written to XML, but
        /// it is not among the fields CloneInternals reassigns.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// Heat transfer settings object. The HeatTransfer getter copies this object's
        /// HeatTransferEquipment value into heatTransferEquipment.
        /// </summary>
        private HeatTransfer heatTransfer = new HeatTransfer();
        private Shaftwork shaftWork = new Shaftwork();
        /// <summary>
        /// Coil inlet and outlet points. PositionCoilPoints adds them to ConnectionPoints when
        /// coils are selected, and RemoveHeatTransferPoints takes them out. After loading, these
        /// fields are pointed at the heat transfer points found in ConnectionPoints.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Slot, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.Slot, "Heat Transfer Outlet");
        /// <summary>
        /// Equipment tag position. OnAddToDiagram and OnSizePositionChanged replace the initializer
        /// value with the bounding rectangle centre plus pTagControlPointOffset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(new MeasurementUnit(0.5, MeasurementUnitType.PercentOfBoundingRectangle), new MeasurementUnit(0.5, MeasurementUnitType.PercentOfBoundingRectangle));
        private int numberOf = 1;
        /// <summary>
        /// Empty by default. DrawText skips an empty or single-space tag, and the AgitatorTag
        /// setter keeps new text only while AgitationEquipment is not None.
        /// </summary>
        private string agitatorTag = "";
        /// <summary>
        /// Number of agitators DrawAgitators draws. The AgitatorsNumberOf setter clamps negative
        /// values to 0.
        /// </summary>
        private int agitatorNumberOf = 1;
        /// <summary>
        /// Agitator tag position. AgitatorTagControlPoint applies the element transform when
        /// reading it and inverts that transform when writing it.
        /// </summary>
        private Point2D pAgTagControlPointLocation = new Point2D(new MeasurementUnit(0.5, MeasurementUnitType.PercentOfBoundingRectangle), new MeasurementUnit(0.5, MeasurementUnitType.PercentOfBoundingRectangle));
        #endregion
        #region Connection Points
        //ConnectorPoints input stream inlet and outlet etc.
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, "Inlet1");
        /// <summary>
        /// OnAddToDiagram adds these stream points to ConnectionPoints only when that collection is
        /// empty, and PositionConnectionPoints then sets their offsets.
        /// </summary>
        ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Top, "Inlet2");
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Right, "Outlet");
        ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Bottom, "Gas In");
        /// <summary>
        /// Vent uses the same Right position type as output1. The offsets set in
        /// PositionConnectionPoints differ only in Y.
        /// </summary>
        ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Right, "Vent");
        ConnectionPoint flashOut = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Bottom, "Flash");
        /// <summary>
        /// The constructor places this design point in designPoints. OnAddToDiagram also adds it to
        /// ConnectionPoints and hands it this element's component list.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet, ElementPointPositionType.Center, "Design Point");         
        #endregion
        #region Private Declarations
        /// <summary>
        /// Defaults to -1. The setter raises no change events, and the property is read-only in the
        /// property grid.
        /// </summary>
        private int processUnitID = -1;
        /// <summary>
        /// Refreshed from the type name each time the ProcessType getter runs. SerializeObjectInfo
        /// and both spreadsheet exports read this field directly, so they see whatever value it
        /// last held.
        /// </summary>
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        /// <summary>
        /// Yellow equipment tag handle. BuildControlPoints creates it once, and the callbacks below
        /// match it by reference.
        /// </summary>
        private ControlPoint pTagControlPoint = null;
        /// <summary>
        /// Offset of the equipment tag from the bounding rectangle centre. It is not saved: loading
        /// recomputes it from the saved location, and OnAddToDiagram treats an offset equal to a
        /// new Point2D as not yet placed.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// Green agitator tag handle, created in BuildControlPoints in the same way as the
        /// equipment tag handle.
        /// </summary>
        private ControlPoint pAgTagControlPoint = null;
        /// <summary>
        /// Offset of the agitator tag from the centre. It is rebuilt from the saved location only
        /// for files newer than 1.0.0.8.
        /// </summary>
        private Point2D pAgTagControlPointOffset;
        /// <summary>
        /// Saved as an Int32 and written to XML under Design Mode. Its setter raises no change
        /// events.
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Stays null until loading reads a heat transfer point count above 0; no other code here
        /// creates this collection.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints = null;
        /// <summary>
        /// Created by the parameterless constructor with designpt as its first member. Loading
        /// creates it if it is still null.
        /// </summary>
        private ConnectionPointCollection designPoints=null;
        private DesignPoint designpt2;
        /// <summary>
        /// Written and read as a single object. OnAddToDiagram replaces it with a new instance.
        /// </summary>
        private DataPoint datapt;
        private ConnectionPointCollection dataPoints=null;
        #endregion
        #region Construction
        /// <summary>
        /// Runs when an element is created without an archive. It gives the outline a 0.5 himetric
        /// weight and puts designpt into a fresh design point collection.
        /// </summary>
        public AutoclaveFirst()
        {
            // NOTE: All Deserialization must occur in the alternate constructor. 
            //       Do not assume that the following lines will be executed once an element has been deserialized.
            //
            this.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.HimetricUnits));

            // The field must be set before DesignPoints is read below, because that property
            // returns this field. A new collection has a count of 0, so designpt is added.
            designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour; connection points are set up in OnAddToDiagram
        /// instead.
        /// </summary>
        protected override void OnAddToContainer(IElementContainer container)
        {
            base.OnAddToContainer(container);
        }
  

        /// <summary>
        /// Used when loading from an archive. C# runs field initializers before any constructor
        /// body, so fields the archive does not restore keep their declared defaults, while the
        /// collections created in the parameterless constructor body start as null.
        /// </summary>
        [Description("Constructor.")]
        protected AutoclaveFirst(StructuredDeserializationArchive archive) : base(archive)
        {
        }		

        // saving entire Reactor
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Save as a new version. Make sure that the version assigned here is the version returned by SerializeDataInfo
            //
            base.SerializeObjectInfo(archive);
            // The version written here must match the one passed to ReadVersion in
            // DeserializeObjectInfo. Every field below is read back in exactly this order, so any
            // new field goes at the end and needs a version bump plus a guarded read.
            archive.WriteVersion((byte)2, (byte)0, (byte)0, (byte)10);

   
            archive.WriteObject(reactionExtList);

            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(volumeUtilisation);
            // Enums are written as Int32 values in this order: energy balance, reactor model,
            // design mode.
            archive.Write((Int32)energyBalance);
            archive.Write((Int32)reactorModel);
            archive.Write((Int32)designMode);
            // The unit ID and the three strings are read back right after design mode, in this
            // same order.
            archive.Write((Int32)processUnitID);
            archive.Write((String)equipmentTag);
            archive.Write((String)equipmentDescription);
            // Writes the stored processType field, not the value the ProcessType getter would
            // compute.
            archive.Write((String)processType);
            // Heat transfer equipment is written as an Int32 before the duty and evaporation rate
            // objects. The coefficient and delta T that older files held between them are no
            // longer written.
            archive.Write((Int32)heatTransferEquipment);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            // Agitation and materials are the last two enums before the point lists.
            archive.Write((Int32)agitationEquipment);
            archive.Write((Int32)materialsOfConstruction);

            // A count of 0 is written when the collection was never created, so the reader always
            // finds a count before the points.
            if (heatTransferPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // Each point is written as an object after the count, so a count of n is followed
                // by n objects, as the reader's loop expects.
                archive.Write(heatTransferPoints.Count);
                for (int i = 0; i < heatTransferPoints.Count; i++)
                {
                    archive.WriteObject(heatTransferPoints[i] as HeatTransferPoint);
                }
            }

            // The design points are written as a counted list, and then designpt is written again
            // on its own. The reader depends on both being present.
            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                {
                    archive.WriteObject(designPoints[i] as DesignPoint);
                }
            }
            archive.WriteObject(designpt);
    
            // Only the single data point is saved. The counted data point list is read only from
            // files older than 1.0.0.2.
            archive.WriteObject(datapt);
    
            // Only the location is written. The reader rebuilds the offset from it and from the
            // bounding rectangle centre.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            // Fluids, heat loss, heat transfer and shaft work follow the tag location. The reader
            // takes the three energy objects only from files newer than 1.0.0.1.
            archive.WriteObject(heatingFluid);
            archive.WriteObject(coolingFluid);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.WriteObject(shaftWork);
            archive.Write((Int32)numberOf);
            archive.Write((String)equipmentType);
            archive.WriteObject(flash);
            // Agitator tag, agitator count and agitator tag location form the block that is read
            // back for files newer than 1.0.0.8.
            archive.Write((String)agitatorTag);
            archive.Write((Int32)agitatorNumberOf);
           

            DomSerializationHelper.WritePoint2D(archive, pAgTagControlPointLocation);
            // Written last. The reader takes it only from files newer than 1.0.0.9.
            archive.Write((Boolean)active);
        }

        // loading entire element
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Older versions must be defined and used here!
            //         

            base.DeserializeObjectInfo(archive);
            // The version read here decides which optional blocks follow. The comparisons below
            // mirror the order in SerializeObjectInfo.
            Int32 version = archive.ReadVersion((byte)2, (byte)0, (byte)0, (byte)10);

            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                // The count is read once into i and counted down, so a count of 0 or below reads
                // nothing. A count of 3 appends three reactions to the list the field initializer
                // created.
                for (int i = archive.ReadInt32(); i > 0; --i)
                {
                    // Because of the as cast, an object that is not a Reaction is appended as
                    // null.
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // Volume is the first measured value in every version, matching its position in the
            // writer.
            volume = archive.ReadObject() as VolumeAndUnit;
            // Motor power, gearbox efficiency, heat transfer coefficient, delta T, lid and bottom
            // appear only in files older than 1.0.0.2. They are still read so the stream stays
            // aligned, but they are no longer written.
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                motorPower = archive.ReadObject() as PowerAndUnit;
            }
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            }
            // Enums are stored as Int32 and narrowed through Int16 before the cast to the enum
            // type. Stored values must therefore fit in Int16.
            energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
            reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
            designMode = (eDesignMode)(Int16)archive.ReadInt32();

            // Read without version checks, in the writer's order: unit ID, tag, description,
            // process type.
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferEquipment = (eHeatTransferEquipment)(Int16)archive.ReadInt32();
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            }
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            if(version < DottedVersion.BuildVersion(1, 0, 0, 2))
            { 
                heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            }
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            { 
                lid = (eLid)(Int16)archive.ReadInt32();
                bottom = (eBottom)(Int16)archive.ReadInt32();
            }
            // Agitation and materials come directly before the heat transfer point count.
            agitationEquipment = (eAgitatorType)(Int16)archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();
            Int32 ic = 0;

            ic = 0;
            // Heat transfer point count. The writer puts 0 here when it had no collection.
            ic = archive.ReadInt32();
            // The heat transfer collection is created only when the file holds at least one point.
            // With a count of 0 it stays null and nothing is read.
            if (heatTransferPoints == null && ic > 0)
            {
                // The new collection is owned by this element, like the design point collection.
                heatTransferPoints = new ConnectionPointCollection(this);
            }
            if (heatTransferPoints != null)
            {
                HeatTransferPoint stream1 = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Bottom);
                for (int i = 0; i < ic; i++)
                {
                    // The loop runs ic times, matching the count the writer put before the points,
                    // so the design point count that follows is read from the right place.
                    HeatTransferPoint stream = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null)
                    {
                        // Loaded points are added here, and ConnectionPoints is then searched to
                        // refresh heatTransferPtIn and heatTransferPtOut.
                        heatTransferPoints.Add(stream);
                    }
                }
            }

            // The restored heat transfer points are the ones the redraw moves and removes.
            foreach (ConnectionPoint cp in ConnectionPoints)
                if (cp is HeatTransferPoint && cp.Type == ConnectionPointType.Inlet)
                    heatTransferPtIn = (HeatTransferPoint)cp;
                else if (cp is HeatTransferPoint)
                    heatTransferPtOut = (HeatTransferPoint)cp;

            ic = 0;
            // Design point count, read after the heat transfer points as in the writer.
            ic = archive.ReadInt32();
            // Unlike the heat transfer points, the design point collection is always created, even
            // when the count is 0.
            if (designPoints == null)
            {
                // Needed on the archive path, where the parameterless constructor body that
                // normally creates this collection does not run.
                designPoints = new ConnectionPointCollection(this);
            }
            if (designPoints != null)
            {
                // Each loaded design point overwrites designpt, so after the loop designpt refers
                // to the last one in the list.
                for (int i = 0; i < ic; i++)
                {
                    designpt = archive.ReadObject() as DesignPoint;
                    if (designPoints != null)
                    {
                        designPoints.Add(designpt);
                    }
                }
            }
            // This is the stand-alone design point written after the list. It is added to the
            // collection only when the list was empty, to avoid a duplicate.
            designpt = archive.ReadObject() as DesignPoint;
            // With 2 listed points, ic is 2, so the separate copy is read but not added, and
            // designpt ends up as that copy rather than as the second list entry.
            if (ic == 0 && designpt != null)
            {
                designPoints.Add(designpt);
            }

            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                ic = 0;
                ic = archive.ReadInt32();
                if (dataPoints == null && ic > 0)
                {
                    dataPoints = new ConnectionPointCollection(this);
                }
                if (dataPoints != null)
                {
                    for (int i = 0; i < ic; i++)
                    {
                        // As with design points, datapt ends the loop as the last listed point and
                        // is then overwritten by the single data point read next.
                        datapt = archive.ReadObject() as DataPoint;
                        if (dataPoints != null)
                        {
                            dataPoints.Add(datapt);
                        }
                    }
                }
            }
            // The single data point is stored here in every version.
            datapt = archive.ReadObject() as DataPoint;
            // The equipment tag location follows in every version.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tags' offsets are not written: they are taken back from the places read, from
            // the centre OnSizePositionChanged places them from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Either fluid may be restored as null, and the code that clones or uses them copes
            // with that.
            heatingFluid = archive.ReadObject() as CompositionSelection;
            coolingFluid = archive.ReadObject() as CompositionSelection;
            // A plain heat loss value exists only in files of exactly 1.0.0.1. Later files carry
            // the EnergyLoss, HeatTransfer and Shaftwork objects instead.
            if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                // Read in the order heat loss, heat transfer, shaft work for every file newer than
                // 1.0.0.1.
                heatloss = archive.ReadObject() as EnergyLoss;
                heatTransfer = archive.ReadObject() as HeatTransfer;
                shaftWork = archive.ReadObject() as Shaftwork;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                numberOf = archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                equipmentType = archive.ReadString();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                flash = archive.ReadObject() as ValueAndPercentage;
            }
			if (version == DottedVersion.BuildVersion(1, 0, 0, 8))
            {
                agitatorNumberOf = archive.ReadInt32();
            }			
			if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
            {
                agitatorTag = archive.ReadString();
                agitatorNumberOf = archive.ReadInt32();
                pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
                pAgTagControlPointOffset = new Point2D(pAgTagControlPointLocation - BoundingRectangle.Center);
            }
            else if (version < DottedVersion.BuildVersion(1, 0, 0, 9))
            {
                // Older files have no agitator tag location, so the tag is put at the current
                // centre; its offset is not set here.
                pAgTagControlPointLocation.X = this.BoundingRectangle.Center.X;
                pAgTagControlPointLocation.Y = this.BoundingRectangle.Center.Y;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
            {
                active = archive.ReadBoolean();
            }
        }

        /// <summary>
        /// Only the reaction list, volume, temperature, pressure, volume utilisation, style and
        /// heat transfer are cloned. Every other reference field assigned here is shared between
        /// the copy and the source.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // Call the base clone method first. DO NOT GET RID OF THIS LINE!
            //
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Make sure that your are the expected object type first!
            //
            if (shallowCopy is AutoclaveFirst)
            {
                (shallowCopy as AutoclaveFirst).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
                (shallowCopy as AutoclaveFirst).Volume = (VolumeAndUnit)this.Volume.Clone();
                (shallowCopy as AutoclaveFirst).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
                (shallowCopy as AutoclaveFirst).Pressure = (PressureAndUnit)this.Pressure.Clone();
                (shallowCopy as AutoclaveFirst).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();
                (shallowCopy as AutoclaveFirst).EnergyBalance = this.energyBalance;
                (shallowCopy as AutoclaveFirst).reactorModel = this.reactorModel;
                (shallowCopy as AutoclaveFirst).designMode = this.designMode;
                (shallowCopy as AutoclaveFirst).equipmentTag = this.equipmentTag;
                (shallowCopy as AutoclaveFirst).equipmentDescription = this.equipmentDescription;
                (shallowCopy as AutoclaveFirst).ProcessType = this.processType;
                (shallowCopy as AutoclaveFirst).heatTransferEquipment = this.heatTransferEquipment;
                (shallowCopy as AutoclaveFirst).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
                (shallowCopy as AutoclaveFirst).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
                (shallowCopy as AutoclaveFirst).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
                (shallowCopy as AutoclaveFirst).Style = this.Style.Clone() as Style;
                (shallowCopy as AutoclaveFirst).heatingFluid = this.heatingFluid == null ? null : this.heatingFluid.Clone() as CompositionSelection;
                (shallowCopy as AutoclaveFirst).coolingFluid = this.coolingFluid == null ? null : this.coolingFluid.Clone() as CompositionSelection;
                (shallowCopy as AutoclaveFirst).equipmentType = this.equipmentType;
                (shallowCopy as AutoclaveFirst).flash = (ValueAndPercentage)this.flash.Clone();

                (shallowCopy as AutoclaveFirst).shaftWork = this.shaftWork.Clone() as Shaftwork;
                (shallowCopy as AutoclaveFirst).heatTransfer = this.heatTransfer.Clone() as HeatTransfer;
                (shallowCopy as AutoclaveFirst).pTagControlPointLocation = this.pTagControlPointLocation;
                (shallowCopy as AutoclaveFirst).pTagControlPointOffset = this.pTagControlPointOffset;
				(shallowCopy as AutoclaveFirst).agitatorNumberOf = this.agitatorNumberOf;
                (shallowCopy as AutoclaveFirst).pAgTagControlPointLocation = this.pAgTagControlPointLocation;
                (shallowCopy as AutoclaveFirst).pAgTagControlPointOffset = this.pAgTagControlPointOffset;
            }
        }

        /// <summary>
        /// Fixed type name for the element, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "AutoclaveFirst";
            }
        }

        /// <summary>
        /// Fixed description that matches FriendlyTypeName and is also hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "AutoclaveFirst";
            }
        }
        #endregion
        #region Custom Properties

        #region UndoableProperty
        /// <summary>
        /// Neither saved nor cloned, so its value lasts only as long as this instance.
        /// </summary>
        [InvalidateOnChanged(true)]
        [Category("Custom Properties"),
        Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            get { return undoableProperty; }
            // Raises the change events only when the value actually differs, so setting the same
            // value records no undo step.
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

        #endregion

        #region Visible
        /// <summary>
        /// Redeclares the base Visible to add grid and recording attributes. The setter invalidates
        /// before raising the changed event.
        /// </summary>
        [Category("Appearance"),
        Description("Visibility"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public bool Visible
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
        #endregion

       
        #region Style
        /// <summary>
        /// The tag drawing copies the font name, size and style from this style's text properties,
        /// so replacing the style also changes the tag font.
        /// </summary>
        [Category("Appearance"),
        Description("Style")]
        [CycadElement]
        public Style Style
        {
            get { return base.Style; }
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
        #endregion
        #region Layers
        /// <summary>
        /// Read-only pass-through to the base layers, redeclared to carry the attributes above.
        /// </summary>
        [Category("Appearance"),
        Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }
        #endregion

              
        #region Size
        /// <summary>
        /// The change events use the name Element Size. OnSizePositionChanged replaces a
        /// pixel-based size with 2 by 2 inches.
        /// </summary>
        [Category("Appearance"),
        Description("Size")]
        [CycadElement]
        public Size2D Size
        {
            get { return base.Size; }
            set
            {
                if (base.Size != value)
                {
                    RaisePropertyChangingEvent("Element Size", false);
                    base.Size = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Element Size", false);
                }
            }
        }
        #endregion
        #region Opacity
        /// <summary>
        /// Pass-through to the base opacity that raises change events and redraws only when the
        /// value differs.
        /// </summary>
        [Category("Appearance"),
        Description("Opacity")]
        [CycadElement]
        public float Opacity
        {
            get { return base.Opacity; }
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
        #endregion
        #region Pinpoint
        // This property isn't persisted
        [Category("Appearance"),
        Description("Pinpoint")]
        [CycadElement]
        public ElementPinPoint PinPoint
        {
            // Raises change events under the name Pinpoint, with a redraw between them.
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
        #endregion

        #region DimensionPoints
        /// <summary>
        /// Sets or returns the dimension points
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            // Setting a new design point here does not touch designPoints or ConnectionPoints,
            // which keep holding the previous object.
            get
            {
                return designpt as DesignPoint;
            }
            set
            {
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }

        #endregion

        #region Design Points
        /// <summary>
        /// Sets or returns the design control points
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            // Replacing the collection raises no change events. SerializeObjectInfo writes
            // whatever collection is assigned here.
            get
            {
                return this.designPoints;
            }
            set
            {
                if (this.designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }

        #endregion
        #region DataPoint
        /// <summary>
        /// Sets or returns the dimension points
        /// </summary>
        [Browsable(false)]
        public DataPoint DataPoint
        {
            // OnAddToDiagram replaces this point with a new instance, so a value set here lasts
            // until the element is next added to a diagram.
            get
            {
                return datapt as DataPoint;
            }
            set
            {
                if (this.datapt != value)
                {
                    this.datapt = value;
                }
            }
        }

        #endregion

        #region DataPoints
        /// <summary>
        /// Sets or returns the design control points
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DataPoints
        {
            get
            {
                return this.dataPoints;
            }
            set
            {
                if (this.dataPoints != value)
                {
                    this.dataPoints = value;
                }
            }
        }

        #endregion

        #region Connection Points
        /// <summary>
        /// Sets or returns the connection points
        /// </summary>
        [Category("Process Unit"),
        Description("Connection points for the connection of input and output streams to the unit"),
        CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            // Hides the base property only to add attributes. It returns the base collection,
            // which OnAddToDiagram, PositionCoilPoints and RemoveHeatTransferPoints modify.
            get
            {
                return base.ConnectionPoints;
            }
        }
        #endregion
        #region NumberOf
        [CycadElement]
        [Category("Process Unit"),
        Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            // No range check is made. The value is exported as text to the design criteria sheet.
            get { return numberOf; }
            set
            {
                // Unlike most setters, this one raises the change events even when the value is
                // unchanged.
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        #endregion
        #region Heat Exchanger
        /// <summary>
        /// Sets or returns whether heat is to be exchanged with the equipment
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            // Reading this property copies the equipment type from the HeatTransfer object into
            // heatTransferEquipment and requests a redraw. DrawShape and PositionConnectionPoints
            // switch on that field.
            get
            {
                heatTransferEquipment = heatTransfer.HeatTransferEquipment;
                this.Invalidate();
                return heatTransfer;
            }
            set
            {
                if (this.heatTransfer != value)
                {
                    // Uses the one-argument event overload, unlike the two-argument calls in the
                    // appearance properties.
                    base.RaisePropertyChangingEvent("HeatTransfer");
                    this.heatTransfer = value;
                    base.RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }
        #endregion
        #region Heat Loss

        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get
            {
                // Returns the EnergyLoss object that is saved and written to XML. The separate
                // heatLoss value has no property.
                return this.heatloss;
            }
            set
            {
                if (this.heatloss != value)
                {
                    base.RaisePropertyChangingEvent("HeatLoss");
                    this.heatloss = value;
                    base.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }



        #endregion
        #region Shaftwork

        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get
            {
                // Returns the Shaftwork object that is saved, cloned and written to XML after heat
                // loss.
                return this.shaftWork;
            }
            set
            {
                if (this.shaftWork != value)
                {
                    base.RaisePropertyChangingEvent("ShaftWork");
                    this.shaftWork = value;
                    base.RaisePropertyChangedEvent("ShaftWork");
                }
            }
        }
        #endregion
        #region ComponentsList
        /// <summary>
        /// Sets or returns the array list of components in the process
        /// </summary>
        [Category("Process Unit"),
        Browsable(false)]
        public ArrayList ComponentsList
        {
            // Only the heating fluid receives the new component list. The cooling fluid keeps its
            // own list.
            get { return componentsList; }
            // The list is stored by reference. When heatingFluid is null, the hand-over is
            // skipped.
            set { componentsList = value;
                if (heatingFluid != null)
                { 
                    this.heatingFluid.ComponentList = value;
                }
            }
        }
        #endregion
        #region SelectedList
        private ArrayList selectedList = new ArrayList();
        /// <summary>
        /// Get or return the Selected Components Array
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get { 
                if(selectedList != null)
                    return selectedList; 
                return null;
            }
            set
            {
                if (selectedList != value)
                {
                    // Change events use the name Selected. The list is neither saved nor cloned.
                    base.RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    base.RaisePropertyChangedEvent("Selected", true);
                }
            }
        }
        #endregion
        #region HeatingFluid
        /// <summary>
        /// Get or return the heatingFluid Selected Composition Array
        /// </summary>
        [Category("HeatTransfer")]
        public CompositionSelection HeatingFluid
        {
            get
            {
                return heatingFluid;
            }
            set
            {
                if (this.heatingFluid != value)
                {
                    base.RaisePropertyChangingEvent("HeatingFluid");
                    this.heatingFluid= value;
                    base.RaisePropertyChangedEvent("HeatingFluid");
                }
            }
        }
        #endregion
        #region CoolingFluid
        /// <summary>
        /// Get or return the coolingFluid Selected Composition Array
        /// </summary>
        [Category("HeatTransfer")]
        public CompositionSelection CoolingFluid
        {
            get
            {
                return coolingFluid;
            }
            set
            {
                if (this.coolingFluid != value)
                {
                    base.RaisePropertyChangingEvent("CoolingFluid");
                    this.coolingFluid = value;
                    base.RaisePropertyChangedEvent("CoolingFluid");
                }
            }
        }
        #endregion
        #region TagControlPoint
        /// <summary>
        /// Unlike AgitatorTagControlPoint, this property returns and stores the point without
        /// applying the element transform.
        /// </summary>
        [Description("Position of the TagControlPoint")]
        [InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            get { return this.pTagControlPointLocation; }
            set
            {
                Point2D val = value;
                if (this.pTagControlPointLocation != val)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = val;
                    this.RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #endregion
        #region AgitatorTagControlPoint

        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D AgitatorTagControlPoint
        {
            // The stored location is untransformed. The getter applies the element transform and
            // the setter inverts it, so a get followed by a set of the same point leaves the
            // stored value unchanged.
            get { return this.GetTransformedPoint(pAgTagControlPointLocation); }
            set
            {
                // The incoming point is converted back to untransformed coordinates before it is
                // compared and stored.
                Point2D val = this.GetInvertedPoint(value);

                if (this.pAgTagControlPointLocation != val)
                {
                    RaisePropertyChangingEvent("pAgTagControlPoint");
                    this.RaiseSizePositionChangingEvent();
                    this.pAgTagControlPointLocation = val;
                    this.RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pAgTagControlPoint");
                }
            }
        }
        #endregion

        #region Active
        /// <summary>
        /// Gets or sets a Boolean value indicating if unit is included in calculations in the project
        /// </summary>
        [Description("Set whether the unit is to be calculated."),
        CycadElement,
        Category("Calculation")]
        public bool Active
        {
            // Change events are raised only when the flag changes. The value is the last field in
            // the archive.
            get { return this.active; }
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
        #endregion
        #region ProcessUintID
        /// <summary>
        /// Gets or sets the ProcessUnitID value.
        /// </summary>
        [Category("Process Unit"),
        Description("Gets or sets the ProcessUnitID value."),
        CycadElement,
        ReadOnly(true)]
        public int ProcessUnitID
        {
            // The setter raises no change events, so assigning an ID records nothing through the
            // event path.
            get { return this.processUnitID; }
            set
            {
                if (this.processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }
        #endregion
        #region Process Type
        /// <summary>
        /// Gets or sets the Process Type.
        /// </summary>
        [Category("Process Unit"),
        Description("Gets or sets the Process Type."),
        CycadElement,
        ReadOnly(true)]
        public string ProcessType
        {
            // The type name comes from ToString split on '.', keeping the second part. For
            // example, "DorvoTec.AutoclaveFirst" gives "AutoclaveFirst". The name must
            // contain at least one dot, and the getter overwrites processType on every call.
            get
            {
                string type = this.ToString();
                string[] words = new string[] { "", "" };
                words = type.Split(new char[] { '.' });
                processType = words[1];
                return processType;
            }
            set
            {
                if (this.processType != value)
                {
                    processType = value;
                }
            }
        }
        #endregion
        #region Equipment Tag
        /// <summary>
        /// Gets or sets the processTypeID value.
        /// </summary>
        [Category("Process Unit"),
        Description("Gets or sets the ProcessUnitID value."),
        CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            // Changing the tag redraws the element but raises no property change events. DrawText
            // skips a tag that is empty or a single space.
            get { return this.equipmentTag; }
            set
            {
                if (this.equipmentTag != value)
                {
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }
        #endregion
        #region Equipment Description
        /// <summary>
        /// Gets or sets the processTypeID value.
        /// </summary>
        [Category("Process Unit"),
        Description("A description of the equipment."),
        CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            // Redraws on change without raising property change events, like EquipmentTag.
            get { return this.equipmentDescription; }
            set
            {
                if (this.equipmentDescription != value)
                {
                    equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }
        #endregion
        #region Equipment Type
        /// <summary>
        /// Gets or sets the processTypeID value.
        /// </summary>
        [Category("Process Unit"),
        Description("The type, model or additional name of the equipment."),
        CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            // During the spreadsheet exports, an empty type is replaced by processType.
            get { return this.equipmentType; }
            set
            {
                if (this.equipmentType != value)
                {
                    equipmentType = value;
                    this.Invalidate();
                }
            }
        }
        #endregion
        #region Agitator Tag
        /// <summary>
        /// Gets or sets the agitator tag. Only kept when the unit has agitation equipment.
        /// </summary>
        [Category("Process Unit"),
        Description("A description of the equipment."),
        CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string AgitatorTag
        {
            get { return this.agitatorTag; }
            set
            {
                // When AgitationEquipment is None, the new tag is dropped but a redraw is still
                // requested. This keeps the agitator tag empty on units without agitators.
                if (this.agitatorTag != value)
                {
                    if (this.AgitationEquipment != eAgitatorType.None)
                    {
                        agitatorTag = value;
                    }
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region designMode
        /// <summary>
        /// Gets or sets the ProcessUnitID value.
        /// </summary>
        [Category("Calculation"),
        Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            // The setter raises no change events. The mode is saved and written to XML.
            get { return this.designMode; }
            set
            {
                if (this.designMode != value)
                {
                    designMode = value;
                }
            }
        }
        #endregion
        #region Flash Fraction
        [Category("Calculation"),
        Description("Sets the fraction of the feed material that is flashed to the flash stream (if there is a flash stream).")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public ValueAndPercentage FlashFraction
        {
            // Written to XML as Flash Fraction, with its percentage and unit.
            get { return flash; }
            set
            {
                if (this.flash != value)
                {
                    RaisePropertyChangingEvent("FlashFraction", true);
                    flash = value;
                    RaisePropertyChangedEvent("FlashFraction", true);
                }
            }
        }
        #endregion
        #region ReactorModel
        [Category("Reactions"),
        Description("Gets or sets the ProcessUnitID value.")]
        public eReactorModel ReactorModel
        {
            // The setter raises no change events. The model is saved and written to XML.
            get { return this.reactorModel; }
            set
            {
                if (this.reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }
        #endregion


    #region Reactor Properties

        #region ControlPoints

        /// <summary>
        /// The two tag handles are created once and reused on later rebuilds. Yellow marks the
        /// equipment tag and green marks the agitator tag.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base control points come first, and the two tag handles are appended on every
            // rebuild.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                // The location given here is empty because GetElementPointLocationCallback
                // supplies the real position.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.User, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            if (pAgTagControlPoint == null)
            {
                pAgTagControlPoint = new ControlPoint(ElementPointPositionType.User, Point2DExtended.Empty);
                pAgTagControlPoint.FillColor = Color.Green;
                pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Medium;
            }
            controlPoints.Add(pAgTagControlPoint);
            return controlPoints;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Claiming both tag handles routes their location and movement through the callbacks
            // below instead of the base handling.
            if (elementPoint == this.pTagControlPoint)
            {
                return true;
            }
            if (elementPoint == this.pAgTagControlPoint)
            {
                return true;
            }
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // This point is never used. Tag handles return their stored locations, and everything
            // else defers to the base class.
            Point2D point = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);
            if (elementPoint == this.pTagControlPoint)
            {
                return this.pTagControlPointLocation;
            }
            if (elementPoint == this.pAgTagControlPoint)
            {
                return this.pAgTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every point may move, and the offset is accepted as given whatever allowAdjustingOffset
        /// says.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {

            // The offset from the bounding rectangle centre is stored, not just the new location.
            // OnSizePositionChanged rebuilds both tag locations from these offsets when the
            // element moves or resizes.
            if (elementPoint == this.pTagControlPoint)
            {
                // For a tag at (100, 200), a centre at (100, 150) and a drag of (10, 5), the new
                // point is (110, 205) and the stored offset is (10, 55).
                Point2D point = this.EquipmentTagControlPoint;
                point.Offset(offset);
                // The offset is updated before the property is set, so any step that rebuilds the
                // location from the offset during the size-position events gets the same point.
                pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = point;

            }
            if (elementPoint == this.pAgTagControlPoint)
            {
                // AgitatorTagControlPoint works in transformed coordinates, so the offset is taken
                // from the transformed point and the setter converts it back.
                Point2D point = this.AgitatorTagControlPoint;
                // The same drag applied to the agitator tag: the transformed point is shifted and
                // the offset is taken from the bounding rectangle centre.
                point.Offset(offset);
                pAgTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                pAgTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.AgitatorTagControlPoint = point;

            }
        }

        #endregion
     
        #region Heat Exchanger ControlPoints
        [Category("EnergyBalance")]
        public HeatTransferAndUnit HeatTransferCoefficient
        {
            get
            {
                return this.heatTransferCoefficient;
            }
            set
            {
                if (this.heatTransferCoefficient != value)
                {
                    base.RaisePropertyChangingEvent("Heat Transfer Coefficient");
                    this.heatTransferCoefficient = value;
                    base.RaisePropertyChangedEvent("Heat Transfer Coefficient");
                }
            }
        }
        #endregion

        #region Reactions
        [XmlIgnore]
        [Category("Calculation"),
        Description("Reactions Property Editor")]
        [Editor(typeof(UIReactionEventEditor),
         typeof(System.Drawing.Design.UITypeEditor))]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public string Reactions
        {
            // There is no setter. Reactions are edited through the editor named in the attributes,
            // which works on ReactionList.
            get { return reactions; }
        }

        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            // Returns the reaction list, or null if loading left the field null.
            get { 
                if(reactionExtList != null)
                    return reactionExtList; 
                return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    // Two-argument change events wrap the replacement of the whole list.
                    base.RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    base.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        #endregion

        #region Volume
        [Category("Calculation"),
        Description("AutoclaveFirst Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            // The setter raises two-argument change events only when the reference differs.
            // Temperature and pressure follow the same pattern.
            get
            {
                return this.volume;
            }
            set
            {
                if (this.volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        #endregion
        #region Temperature
        [Category("Operating Conditions"),
        Description("AutoclaveFirst Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
                    RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }
        #endregion
        #region Pressure
        [Category("Operating Conditions"),
        Description("AutoclaveFirst Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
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
                    RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }
        #endregion
        #region EnergyBalance
        [Category("EnergyBalance")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            // Saved as an Int32 and written to XML as Energy Balance.
            get
            {
                return this.energyBalance;
            }
            set
            {
                if (this.energyBalance != value)
                {
                    base.RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    base.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
        #endregion

  
        #region NumberOfAgitators

        [Category("Equipment"),
        CycadElement,
        InvalidateOnChanged(true)]
        public int AgitatorsNumberOf
        {
            get { return agitatorNumberOf; }
            set
            {
                // Negative counts are clamped to 0. A count of 0 draws no agitators, because
                // DrawAgitators loops agitatorNumberOf times.
                if (agitatorNumberOf != value)
                {
                    RaisePropertyChangingEvent("Number of Agitators");
                    if(value <0)
                    {
                        agitatorNumberOf = 0;
                    }
                    else
                    {
                        agitatorNumberOf = value;
                    }

                    // A change from 2 to -3 stores 0, announces the change and redraws with no
                    // agitators.
                    RaisePropertyChangedEvent("Number of Agitators");
                    Invalidate();
                }
            }
        }
        #endregion

        #region AgitationEquipment
        [Category("Equipment"),
        CycadElement]
        public eAgitatorType AgitationEquipment
        {
            // Only the AgitatorTag setter reads this value, and changing it leaves agitatorTag as
            // stored.
            get { return agitationEquipment; }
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
        #endregion

        #region Heat Transfer Equipment
        /// <summary>
        /// A value set here can be overwritten the next time the HeatTransfer property is read,
        /// because that getter copies the equipment from the heat transfer object.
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
                if (heatTransferEquipment != value)
                {
                    base.RaisePropertyChangingEvent("Heat Transfer Equipment");
                    heatTransferEquipment = value;
                    base.RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }
        #endregion
        #region TemperatureRise   
        [Category("EnergyBalance")]
        [Description("Change in temperature between inlet and outlet of heat transfer equipment")]
        public TemperatureAndUnit HeatTransferDeltaT
        {
            get { return heatTransferDeltaT; }
            set
            {
                if (heatTransferDeltaT != value)
                {
                    base.RaisePropertyChangingEvent("Heat Transfer DeltaT");
                    heatTransferDeltaT = value;
                    base.RaisePropertyChangedEvent("Heat Transfer DeltaT");
                }
            }
        }
        #endregion
        #region EvaporationRate
        [Category("Calculation")]
        [CycadElement]
        public EvaporationRateAndUnit EvaporationRate
        {
            // Saved, cloned into nothing, written to XML by its own writer, and listed in the
            // design criteria sheet only when it parses to a non-zero number.
            get { return evaporationRate; }
            set
            {
                if (evaporationRate != value)
                {
                    base.RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    base.RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }
        #endregion
        #region HeatTransferDuty
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            // Exported to XML as Heat Duty and to the last equipment list column.
            get { return heatTransferDuty; }
            set
            {
                if (heatTransferDuty != value)
                {
                    base.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    base.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }
        #endregion
        #region VolumeUtilisation
        [Category("Vessel")]
        [Description("Percentage of the total volume that is active")]
        public ValueAndPercentage VolumeUtilisation
        {
            // Saved, cloned and exported to the design criteria sheet as percentage and unit.
            get { return volumeUtilisation; }
            set
            {
                if (volumeUtilisation != value)
                {
                    base.RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    base.RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }
        #endregion
        #region MaterialsOfConstruction
        [Category("Vessel"),
        Description("Vessel materials of construction"),
        Hookable(true),
        Recordable(true),
        InvalidateOnChanged(true),
        CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            // Saved as an Int32 and exported by enum name to both spreadsheets.
            get
            {
                return this.materialsOfConstruction;
            }
            set
            {
                if (this.materialsOfConstruction != value)
                {
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        #endregion
        #endregion
        #endregion
        #region Event Handling

        /// <summary>
        /// Plain property with no events, persistence or cloning.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get { return reactionSingle; }
            set { reactionSingle = value; }
        }

        /// <summary>
        /// Runs each time the element is added to a diagram, after the base class has handled the
        /// addition.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The design point shares this element's component list object rather than a copy.
            designpt.ComponentsList = this.componentsList;

            // The standard connection points are added only when the collection is empty, so
            // elements that already carry points do not get duplicates.
            if (this.ConnectionPoints.Count == 0)
            {
                // Added in a fixed order: two inlets, outlet, vent, gas in, flash, then the design
                // point.
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(input2);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(gasOut);
                this.ConnectionPoints.Add(gasIn);
                this.ConnectionPoints.Add(flashOut);
                this.ConnectionPoints.Add(designpt);

            }


            // A new DataPoint replaces any loaded one each time the element is added to a diagram.
            datapt = new DataPoint(ConnectionPointType.Outlet, ElementPointPositionType.Center);
            // Both tag locations are rebuilt from the current centre plus their offsets.
            Point2D tmpt = this.BoundingRectangle.Center;
            // Tags not yet placed are set; placed ones are kept. The equipment tag sits 0.75 of
            // the height below centre and the agitator tag one full height below. For a height of
            // 40, these are 30 and 40.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = BoundingRectangle.Height/2 *1.5;
            tmpt.Offset(pTagControlPointOffset);
            pTagControlPointLocation = tmpt;
            tmpt = this.BoundingRectangle.Center;
            if (pAgTagControlPointOffset == new Point2D())
                pAgTagControlPointOffset.Y = BoundingRectangle.Height/2 *2.0;
            tmpt.Offset(pAgTagControlPointOffset);
            pAgTagControlPointLocation = tmpt;

            // Connection points are positioned last, after the tags are placed.
            PositionConnectionPoints();

        }


        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handling runs first, so BoundingRectangle reflects the new size and
            // position before the tags are moved.
            base.OnSizePositionChanged(e);

	
            // A size held in pixels is replaced by 2 x 2 inches.
            if (this.Size.GetUnitType()==MeasurementUnitType.Pixel)
            {
                this.Size = new Size2D(new MeasurementUnit(2,MeasurementUnitType.Inches),new MeasurementUnit(2,MeasurementUnitType.Inches));
            }

            // Both tags follow the element by re-applying the offsets saved in
            // MoveElementPointCallback to the current centre.
            Point2D tmpt = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            // For a centre at (100, 150) and an offset of (0, 30), the equipment tag goes to (100,
            // 180).
            tmpt.X = tmpt.X + pTagControlPointOffset.X;
            tmpt.Y = tmpt.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = tmpt;

            tmpt = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            tmpt.X = tmpt.X + pAgTagControlPointOffset.X;
            tmpt.Y = tmpt.Y + pAgTagControlPointOffset.Y;
            pAgTagControlPointLocation = tmpt;
        }

        /// <summary>
        /// Sets the offset of each fixed point, mixing percentages of the bounding rectangle with
        /// inch values, then adds, positions or removes the coil points to match
        /// heatTransferEquipment.
        /// </summary>
        private void PositionConnectionPoints()
        {
            Point2D pos = new Point2D();
            // input1 is used here as a guard for all the fixed connection points.
            if (input1 == null)
                return;
            pos.X = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
            pos.Y = new MeasurementUnit(0,MeasurementUnitType.PercentOfBoundingRectangle);
            // Inlet1 gets a zero offset in both directions.
            input1.Offset = new Point2DExtended(pos);

            pos.X = new MeasurementUnit(0.75, MeasurementUnitType.Inches);
            pos.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
            // Inlet2 is shifted 0.75 inch in X, with no Y shift.
            input2.Offset = new Point2DExtended(pos);

            pos.X=new MeasurementUnit(-0.5, MeasurementUnitType.Inches);
            pos.Y=new MeasurementUnit(0.3, MeasurementUnitType.Inches);
            // Outlet is shifted -0.5 inch in X and 0.3 inch in Y.
            output1.Offset = new Point2DExtended(pos);

            pos.X = new MeasurementUnit(0.5, MeasurementUnitType.Inches);
            pos.Y = new MeasurementUnit(-0, MeasurementUnitType.PercentOfBoundingRectangle);
            // Gas In is shifted 0.5 inch in X; a Y value of -0 equals 0.
            gasIn.Offset = new Point2DExtended(pos);

            pos.X = new MeasurementUnit(-0.5, MeasurementUnitType.Inches);
            pos.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
            // Vent is shifted -0.5 inch in X with no Y shift, so it differs from the outlet only
            // in Y.
            gasOut.Offset = new Point2DExtended(pos);

            pos.X = new MeasurementUnit(0.4, MeasurementUnitType.Inches);
            pos.Y = new MeasurementUnit(-0.7, MeasurementUnitType.Inches);
            // Flash is shifted 0.4 inch in X and -0.7 inch in Y.
            flashOut.Offset = new Point2DExtended(pos);

            // The heat transfer points exist only for coils. Switching to None strips them, and
            // other equipment types leave them untouched.
            switch (heatTransferEquipment)
            {
                case eHeatTransferEquipment.None:
                    RemoveHeatTransferPoints();
                    break;
                case eHeatTransferEquipment.Coils:
                    PositionCoilPoints();
                    break;
            }


                
        }

        /// <summary>
        /// Places the coil inlet and outlet along X according to the width, and adds each to
        /// ConnectionPoints if it is not already there.
        /// </summary>
        private void PositionCoilPoints()
        {
            Point2D pos = new Point2D();
            MeasurementUnit length = new MeasurementUnit();
            // length is half the width. The inlet sits at -(L/4 - L/8 + L/16) = -3L/16 and the
            // outlet at 3L/4 - L/16 = 11L/16. For a width of 160, L is 80, giving -15 and 55.
            length = (this.BoundingRectangle.Right - this.BoundingRectangle.Left)/2;
            if (heatTransferPtIn == null)
            {
                // A point is recreated only if the field is null. This constructor form takes no
                // name, so the name is set afterwards.
                heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.Slot);
                heatTransferPtIn.Name = "Heat Transfer Inlet";
            }
            if (heatTransferPtOut == null)
            {
                heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.Slot);
                heatTransferPtOut.Name = "Heat Transfer Outlet";
            }
            if (heatTransferPtIn != null)
            {
                // Y is 0 percent, and X starts at 0 inches before the width-based shift is
                // applied.
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                pos.X -= (length / 4 - length / 8 + length / 16);
                heatTransferPtIn.Offset = new Point2DExtended(pos);
                // The Contains check keeps repeated calls from adding the same point twice, since
                // DrawShape calls this on every render.
                if (!this.ConnectionPoints.Contains(heatTransferPtIn))
                {
                    heatTransferPtIn.Name = "Heat Transfer Inlet";
                    this.ConnectionPoints.Add(heatTransferPtIn);
                }
            }
            if (heatTransferPtOut != null)
            {
                pos.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                pos.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                pos.X += (length) * 3 / 4 - length / 16;
                heatTransferPtOut.Offset = new Point2DExtended(pos);
                if (!this.ConnectionPoints.Contains(heatTransferPtOut))
                {
                    heatTransferPtOut.Name = "Heat Transfer Outlet";
                    this.ConnectionPoints.Add(heatTransferPtOut);
                }
            }
        }

        /// <summary>
        /// Removes every HeatTransferPoint, not only heatTransferPtIn and heatTransferPtOut, so any
        /// heat transfer points restored from a file are removed too.
        /// </summary>
        private void RemoveHeatTransferPoints()
        {
            // After a removal, i is stepped back so the item that moved into slot i is not
            // skipped.
            for (int i = 0; i < this.ConnectionPoints.Count; ++i)
            {
                ConnectionPoint element = this.ConnectionPoints[i];
                if (element is HeatTransferPoint)
                {
                    this.ConnectionPoints.Remove(element);
                    // For points [A, H1, H2, B], removing H1 at i = 1 shifts H2 into slot 1; the
                    // decrement and the loop's increment bring i back to 1, so H2 is removed as
                    // well.
                    --i;
                }
            }
        }


        #endregion
        #region OnRender
        /// <summary>
        /// Draws the vessel body with a rounded left end, then the agitators and the coil according
        /// to the current settings. It also adjusts the heat transfer connection points.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            {
                //Define the plan shape:
                MeasurementUnit length = new MeasurementUnit();
                // In DrawShape, length is half the height. The left end is a half-ellipse of width
                // length, and the straight body runs from Left + length to Right.
                length = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) / 2;

                ////new semi circle top
                Point2D semiTop = new Point2D();
                // semiTop and semiBottom mark where the rounded end meets the straight body, one
                // length in from the left edge. For a height of 80, length is 40 and the junction
                // is at Left + 40.
                semiTop.Y = this.BoundingRectangle.Top;
                semiTop.X = this.BoundingRectangle.Left + length;

                Point2D topRight = new Point2D();
                topRight.Y = this.BoundingRectangle.Top;
                topRight.X = this.BoundingRectangle.Right;

                Point2D semiBottom = new Point2D();
                semiBottom.Y = this.BoundingRectangle.Bottom;
                semiBottom.X = this.BoundingRectangle.Left + length;

                Point2D botRight = new Point2D();
                botRight.Y = this.BoundingRectangle.Bottom;
                botRight.X = this.BoundingRectangle.Right;

                Point2D agitatorMount = new Point2D();
                agitatorMount.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right + length / 2) / 2;
                agitatorMount.Y = botRight.Y - length / 2;

                Point2D agitatorBottom = new Point2D();
                agitatorBottom.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right + length / 2) / 2;
                agitatorBottom.Y = topRight.Y - length;

                Point2D agitatorLeftMount = new Point2D();
                agitatorLeftMount.X = agitatorMount.X - length / 4;
                agitatorLeftMount.Y = agitatorMount.Y;

                Point2D agitatorRightMount = new Point2D();
                agitatorRightMount.X = agitatorMount.X + length / 4;
                agitatorRightMount.Y = agitatorMount.Y;

                Point2D gearboxTop = new Point2D();
                gearboxTop.Y = this.BoundingRectangle.Top + length / 2 + length / 6;
                gearboxTop.X = this.BoundingRectangle.Right + length / 6;

                Point2D gearboxBottom = new Point2D();
                gearboxBottom.Y = this.BoundingRectangle.Bottom - length / 2 - length / 6;
                gearboxBottom.X = this.BoundingRectangle.Right + length / 6;

                Point2D gearboxLeftTop = new Point2D();
                gearboxLeftTop.Y = this.BoundingRectangle.Top + length / 2 + length / 6;
                gearboxLeftTop.X = this.BoundingRectangle.Left - length / 6;

                Point2D gearboxLeftBottom = new Point2D();
                gearboxLeftBottom.Y = this.BoundingRectangle.Bottom - length / 2 - length / 6;
                gearboxLeftBottom.X = this.BoundingRectangle.Left - length / 6;

                Point2D topMid = new Point2D();
                topMid.Y = this.BoundingRectangle.Bottom;
                topMid.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right) / 2;

                Point2D botMid = new Point2D();
                botMid.Y = this.BoundingRectangle.Top;
                botMid.X = (this.BoundingRectangle.Right + this.BoundingRectangle.Left) / 2;

                Point2D botLeft = new Point2D();
                botLeft.Y = this.BoundingRectangle.Bottom;
                botLeft.X = this.BoundingRectangle.Left;

                Point2D bottomRight = new Point2D();
                bottomRight.Y = this.BoundingRectangle.Bottom;
                bottomRight.X = this.BoundingRectangle.Right;


                Rectangle2D mainshape = new Rectangle2D(semiTop.X, semiTop.Y, topRight.X - semiTop.X, botRight.Y - semiTop.Y);
                // The arc's box runs from Left to Left + length across the full height, so the
                // half-ellipse is length wide.
                Rectangle2D topArc = new Rectangle2D(semiTop.X - length, semiTop.Y,
                    length, botRight.Y - semiTop.Y);

                // The pieces are appended bottom right to bottom left, then round the end, then
                // top left to top right, forming one continuous path.
                Polyspline polyline = new Polyspline();
                Line botLine = new Line(botRight, botLeft);
                // The arc starts at 90 degrees and sweeps 180, which closes the left end between
                // the bottom and top lines.
                Arc circle = new Arc(topArc, 90, 180);
                Line topLine = new Line(semiTop, topRight);
                polyline.AddToTail(botLine);
                polyline.AddToTail(circle);
                polyline.AddToTail(topLine);

                // The path is filled first and then drawn, so the outline sits on top of the fill.
                IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, polyline);
                IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, polyline);

                Point2D tmpt = new Point2D();
                tmpt.X = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                tmpt.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                Point2D tmpt1 = new Point2D();
                tmpt1.X = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                tmpt1.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);


                // A temporary style with a 0.5 himetric outline is set for the agitators and the
                // coil, and it is disposed when the block ends.
                using (Style linestyle = new Style())
                {
                    MeasurementUnit stylewidth = new MeasurementUnit(0.5, MeasurementUnitType.HimetricUnits);
                    linestyle.OutlineProperties.Weight = new LineWeight(stylewidth);


                    engine.Graphics.SetStyle(linestyle);
                    // Pneumatic and None draw nothing here.
                    switch(agitationEquipment)
                    {
                        case eAgitatorType.Mechanical:
                            DrawAgitators(engine);
                            break;
                        case eAgitatorType.None :
                            break;
                        case eAgitatorType.Pneumatic :
                            break;
                    }
                        
                    // Drawing also adds or removes the heat transfer connection points, so the
                    // connections follow the current equipment on every render.
                    switch (heatTransferEquipment)
                    {
                        case eHeatTransferEquipment.None:
                            RemoveHeatTransferPoints();
                            break;
                        // PositionCoilPoints runs first, so the coil connection points exist and
                        // are placed before the coil is drawn.
                        case eHeatTransferEquipment.Coils:
                            PositionCoilPoints();
                            // The coil starts L/4 + L/16 left of the arc junction, rises L/5, and
                            // then steps left and up by L/8 per half-turn. Its arcs alternate
                            // between -180 and 180 degrees to make the zig-zag.
                            Point2D tmptt = new Point2D(semiBottom.X - length / 4 - length / 16, semiBottom.Y);
                            // With length 40, tmptt is 12.5 left of the junction on the bottom
                            // edge, tmptt1 is 8 above it, and tmptt2 is a further 5 left and 5 up.
                            Point2D tmptt1 = new Point2D(tmptt.X, tmptt.Y - length / 5);
                            Point2D tmptt2 = new Point2D(tmptt1.X - length / 8, tmptt1.Y - length / 8);
                            Point2D tmptt3 = new Point2D(tmptt2.X - length / 8, tmptt2.Y);
                            Point2D tmptt4 = new Point2D(tmptt3.X - length / 8, tmptt3.Y - length / 8);
                            Point2D tmptt5 = new Point2D(tmptt4.X - length / 8, tmptt4.Y);
                            Point2D tmptt6 = new Point2D(tmptt5.X - length / 8, tmptt5.Y - length / 8);
                            Point2D tmptt7 = new Point2D(tmptt6.X - length / 8, tmptt6.Y);
                            Point2D tmptt8 = new Point2D(tmptt1.X - length / 8, tmptt1.Y);
                            Point2D tmptt9 = new Point2D(tmptt8.X - length / 8, tmptt8.Y - length / 8);
                            Point2D tmptt10 = new Point2D(tmptt9.X - length / 8, tmptt9.Y);
                            Point2D tmptt11 = new Point2D(tmptt10.X - length / 8, tmptt10.Y - length / 8);
                            Point2D tmptt12 = new Point2D(tmptt11.X - length / 8, tmptt11.Y);
                            Point2D tmptt13 = new Point2D(tmptt12.X - length / 8, tmptt12.Y - length / 8);
                            Point2D tmptt14 = new Point2D(tmptt13.X - length / 8, tmptt13.Y);
                            // Points 15 to 27 repeat points 2 to 14, shifted a further length/16
                            // to the left.
                            Point2D tmptt15 = new Point2D(tmptt2.X - length / 16, tmptt2.Y);
                            Point2D tmptt16 = new Point2D(tmptt3.X - length / 16, tmptt3.Y);
                            Point2D tmptt17 = new Point2D(tmptt4.X - length / 16, tmptt4.Y);
                            Point2D tmptt18 = new Point2D(tmptt5.X - length / 16, tmptt5.Y);
                            Point2D tmptt19 = new Point2D(tmptt6.X - length / 16, tmptt6.Y);
                            Point2D tmptt20 = new Point2D(tmptt7.X - length / 16, tmptt7.Y);
                            Point2D tmptt21 = new Point2D(tmptt8.X - length / 16, tmptt8.Y);
                            Point2D tmptt22 = new Point2D(tmptt9.X - length / 16, tmptt9.Y);
                            Point2D tmptt23 = new Point2D(tmptt10.X - length / 16, tmptt10.Y);
                            Point2D tmptt24 = new Point2D(tmptt11.X - length / 16, tmptt11.Y);
                            Point2D tmptt25 = new Point2D(tmptt12.X - length / 16, tmptt12.Y);
                            Point2D tmptt26 = new Point2D(tmptt13.X - length / 16, tmptt13.Y);
                            Point2D tmptt27 = new Point2D(tmptt14.X - length / 16, tmptt14.Y);
                            Point2D tmptt30 = new Point2D(semiBottom.X + length, semiBottom.Y - length / 2);
                            // tmptt31 and tmptt32 are the ends of the final straight line in the
                            // coil path. With length 40, that line runs from (Left + 60, Bottom -
                            // 15) to (Left + 10, Bottom).
                            Point2D tmptt31 = new Point2D(botLeft.X + length * 1.5, botLeft.Y - length * 3 / 8);
                            Point2D tmptt32 = new Point2D(botLeft.X + length / 4, botLeft.Y);
                            Point2D tmptt33 = new Point2D(bottomRight.X - length, bottomRight.Y - length / 2);
                            Point2D tmptt34 = new Point2D(bottomRight.X - length * 1.5, bottomRight.Y - length * 3 / 8);
                            // Each half-turn is an arc in a square box of side length/8 starting
                            // at the matching point. For length 40 the boxes are 5 by 5.
                            Rectangle2D tmptn = new Rectangle2D(tmptt2.X, tmptt2.Y, length / 8, length / 8);
                            Rectangle2D tmptn1 = new Rectangle2D(tmptt3.X, tmptt3.Y, length / 8, length / 8);
                            Rectangle2D tmptn2 = new Rectangle2D(tmptt4.X, tmptt4.Y, length / 8, length / 8);
                            Rectangle2D tmptn3 = new Rectangle2D(tmptt5.X, tmptt5.Y, length / 8, length / 8);
                            Rectangle2D tmptn4 = new Rectangle2D(tmptt6.X, tmptt6.Y, length / 8, length / 8);
                            Rectangle2D tmptn5 = new Rectangle2D(tmptt7.X, tmptt7.Y, length / 8, length / 8);
                            Rectangle2D tmptn6 = new Rectangle2D(tmptt8.X, tmptt8.Y, length / 8, length / 8);
                            Rectangle2D tmptn7 = new Rectangle2D(tmptt9.X, tmptt9.Y, length / 8, length / 8);
                            Rectangle2D tmptn8 = new Rectangle2D(tmptt10.X, tmptt10.Y, length / 8, length / 8);
                            Rectangle2D tmptn9 = new Rectangle2D(tmptt11.X, tmptt11.Y, length / 8, length / 8);
                            Rectangle2D tmptn10 = new Rectangle2D(tmptt12.X, tmptt12.Y, length / 8, length / 8);
                            Rectangle2D tmptn11 = new Rectangle2D(tmptt13.X, tmptt13.Y, length / 8, length / 8);
                            Rectangle2D tmptn12 = new Rectangle2D(tmptt14.X, tmptt14.Y, length / 8, length / 8);
                            Rectangle2D tmptn13 = new Rectangle2D(tmptt15.X, tmptt15.Y, length / 8, length / 8);
                            Rectangle2D tmptn14 = new Rectangle2D(tmptt16.X, tmptt16.Y, length / 8, length / 8);
                            Rectangle2D tmptn15 = new Rectangle2D(tmptt17.X, tmptt17.Y, length / 8, length / 8);
                            Rectangle2D tmptn16 = new Rectangle2D(tmptt18.X, tmptt18.Y, length / 8, length / 8);
                            Rectangle2D tmptn17 = new Rectangle2D(tmptt19.X, tmptt19.Y, length / 8, length / 8);
                            Rectangle2D tmptn18 = new Rectangle2D(tmptt20.X, tmptt20.Y, length / 8, length / 8);
                            Rectangle2D tmptn19 = new Rectangle2D(tmptt21.X, tmptt21.Y, length / 8, length / 8);
                            Rectangle2D tmptn20 = new Rectangle2D(tmptt22.X, tmptt22.Y, length / 8, length / 8);
                            Rectangle2D tmptn21 = new Rectangle2D(tmptt23.X, tmptt23.Y, length / 8, length / 8);
                            Rectangle2D tmptn22 = new Rectangle2D(tmptt24.X, tmptt24.Y, length / 8, length / 8);
                            Rectangle2D tmptn23 = new Rectangle2D(tmptt25.X, tmptt25.Y, length / 8, length / 8);
                            Rectangle2D tmptn24 = new Rectangle2D(tmptt26.X, tmptt26.Y, length / 8, length / 8);
                            Rectangle2D tmptn25 = new Rectangle2D(tmptt27.X, tmptt27.Y, length / 8, length / 8);

                            // The path is made of the rising line, seven arcs built on the boxes
                            // tmptn to tmptn6, and the closing straight line, appended in that
                            // order.
                            Polyspline polyline1 = new Polyspline();
                            Line tmptn26 = new Line(tmptt, tmptt1);
                            Arc tmptn27 = new Arc(tmptn, 0, -180);
                            Arc tmptn28 = new Arc(tmptn1, 0, 180);
                            Arc tmptn29 = new Arc(tmptn2, 0, -180);
                            Arc tmptn30 = new Arc(tmptn3, 0, 180);
                            Arc tmptn31 = new Arc(tmptn4, 0, -180);
                            Arc tmptn32 = new Arc(tmptn5, 0, 180);
                            Arc tmptn33 = new Arc(tmptn6, 0, -180);
                            Line tmptn34 = new Line(tmptt31, tmptt32);
                            polyline1.AddToTail(tmptn26);
                            polyline1.AddToTail(tmptn27);
                            polyline1.AddToTail(tmptn28);
                            polyline1.AddToTail(tmptn29);
                            polyline1.AddToTail(tmptn30);
                            polyline1.AddToTail(tmptn31);
                            polyline1.AddToTail(tmptn32);
                            polyline1.AddToTail(tmptn33);
                            polyline1.AddToTail(tmptn34);

                            // The coil is drawn as an outline only; it is not filled.
                            IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, polyline1);

                            break;
                    }


                }
            }
        }

        /// <summary>
        /// Draws agitatorNumberOf agitators. Each one has a vertical shaft, the gear system symbol
        /// at its mount and a filled six-sided outline near the shaft's other end.
        /// </summary>
        private void DrawAgitators(IRenderEngine engine)
        {
            // The geometry is recomputed for every agitator, and only the X position depends on
            // nn.
            for (int nn = 0; nn < this.agitatorNumberOf; ++nn)
            {
                MeasurementUnit length = new MeasurementUnit();
                // length is half the height and wholeLength is 1.2 times the height. For a height
                // of 50 these are 25 and 60.
                length = (this.BoundingRectangle.Height) / 2;
                MeasurementUnit wholeLength = new MeasurementUnit();
                wholeLength = (this.BoundingRectangle.Height)*1.2;

                ////new semi circle top
                Point2D semiTop = new Point2D();
                semiTop.Y = this.BoundingRectangle.Top;
                semiTop.X = this.BoundingRectangle.Left + wholeLength;

                Point2D topRight = new Point2D();
                topRight.Y = this.BoundingRectangle.Top;
                topRight.X = this.BoundingRectangle.Right;

                Point2D semiBottom = new Point2D();
                semiBottom.Y = this.BoundingRectangle.Bottom;
                semiBottom.X = this.BoundingRectangle.Left + wholeLength;

                Point2D botRight = new Point2D();
                botRight.Y = this.BoundingRectangle.Bottom;
                botRight.X = this.BoundingRectangle.Right;

				MeasurementUnit width = new MeasurementUnit(0,MeasurementUnitType.PercentOfBoundingRectangle);
                MeasurementUnit wholeWidth = new MeasurementUnit(0,MeasurementUnitType.PercentOfBoundingRectangle);
                wholeWidth = (this.BoundingRectangle.Width - wholeLength/3);

                // The agitators are spread evenly across wholeWidth = Width - 0.4H, starting at
                // Left + 0.2H. Each one sits at the middle of its slot. For example, with H = 50,
                // W = 200 and 2 agitators, the X positions are Left + 55 and Left + 145.
                width = (((Double)nn * (wholeWidth/(Double)agitatorNumberOf)) + wholeWidth / (Double)agitatorNumberOf / 2) + this.BoundingRectangle.Left + wholeLength/6;
                Point2D agitatorMount = new Point2D();
                agitatorMount.X = width;
                // The mount sits length/2 in from the bottom edge, and the shaft's other end lies
                // length beyond the top edge. With length 25 these are Bottom - 12.5 and Top - 25.
                agitatorMount.Y = botRight.Y - length / 2;

                Point2D agitatorBottom = new Point2D();
                agitatorBottom.X = width;
                agitatorBottom.Y = topRight.Y - length;

                Point2D agitatorLeftMount = new Point2D();
                agitatorLeftMount.X = agitatorMount.X - length / 4;
                agitatorLeftMount.Y = agitatorMount.Y;

                Point2D agitatorRightMount = new Point2D();
                agitatorRightMount.X = agitatorMount.X + length / 4;
                agitatorRightMount.Y = agitatorMount.Y;

                agitatorLeftMount = new Point2D();
                agitatorLeftMount.X = agitatorMount.X - length / 4;
                agitatorLeftMount.Y = agitatorMount.Y;

                // With coils present, the mount is raised by length/4 so the agitator clears the
                // coil drawing.
                if (this.heatTransferEquipment == eHeatTransferEquipment.Coils)
                {
                    // With length 25, this moves the mount from Bottom - 12.5 to Bottom - 18.75.
                    agitatorLeftMount.Y -= length / 4;
                    agitatorRightMount.Y -= length / 4;
                    agitatorMount.Y -= length / 4;
                }

                Rectangle2D ellipse = new Rectangle2D(agitatorLeftMount.X - length / 2, agitatorMount.Y - length / 4, length / 2, length / 3);
                Rectangle2D ellipse1 = new Rectangle2D(agitatorMount.X + length / 4, agitatorMount.Y - length / 4, length / 2, length / 3);

                // The shaft runs from agitatorBottom to the mount, after any raise for coils.
                IxdaLio.CycadDOM.Rendering.DrawLine(engine, agitatorBottom, agitatorMount);

                // gear system diagram
                MeasurementUnit smalls = this.BoundingRectangle.Height / 10;

                // The two squares sit left and right of the mount, with their inner edges length/3
                // from it, centred on the mount's Y.
                Rectangle2D tegTop = new Rectangle2D(agitatorMount.X - length / 3 - smalls, agitatorMount.Y - smalls / 2, smalls, smalls);
                Rectangle2D tegBottom = new Rectangle2D(agitatorMount.X + length / 3, agitatorMount.Y - smalls / 2, smalls, smalls);
                // Each box gets a 180 degree arc, starting at 270 on the right and at 90 on the
                // left, so the two half-circles face opposite ways.
                IxdaLio.CycadDOM.Rendering.DrawArc(engine, tegBottom, 270, 180);
                IxdaLio.CycadDOM.Rendering.DrawArc(engine, tegTop, 90, 180);

                Point2D tmtk = new Point2D();
                tmtk.X = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                tmtk.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                Point2D tmtk1 = new Point2D();
                tmtk1.X = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                tmtk1.Y = new MeasurementUnit(0, MeasurementUnitType.PercentOfBoundingRectangle);
                // The two crossing lines run from length/3 + smalls/2 left of the mount to the
                // same distance right, one rising and one falling by smalls. With length 25 and
                // smalls 5, that is 10.83 on either side.
                tmtk.X = agitatorMount.X - length / 3 - (smalls / 2);
                tmtk.Y = agitatorMount.Y - (smalls / 2);
                tmtk1.X = agitatorMount.X + (length / 3) + (smalls / 2);
                tmtk1.Y = agitatorMount.Y + (smalls / 2);
                IxdaLio.CycadDOM.Rendering.DrawLine(engine, tmtk, tmtk1);
                tmtk.X = agitatorMount.X - length / 3 - (smalls / 2);
                tmtk.Y = agitatorMount.Y + (smalls / 2);
                tmtk1.X = agitatorMount.X + (length / 3) + (smalls / 2);
                tmtk1.Y = agitatorMount.Y - (smalls / 2);
                IxdaLio.CycadDOM.Rendering.DrawLine(engine, tmtk, tmtk1);

                // From here on, smalls and tmpLength both equal a thirtieth of the height, and
                // they size the outline at the shaft end.
                MeasurementUnit tmpLength = this.BoundingRectangle.Height / 30;
                smalls = this.BoundingRectangle.Height / 30;
                // The 0.025 inch margin sets the gap between
                // the shaft end and the gearbox outline below it.
                MeasurementUnit marginflow = agitatorBottom.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);

                // The six lines run from -3 to +3 smalls along the margin line, then 5 tmpLength
                // in Y, inward to +2 smalls at 6.5 tmpLength, across to -2 smalls, back out to -3
                // smalls at 5 tmpLength, and back to the start. With a height of 60 that shape is
                // 12 wide and 13 deep.
                tmtk.X = agitatorBottom.X - 3 * smalls;
                tmtk.Y = marginflow;
                tmtk1.X = agitatorBottom.X + 3 * smalls;
                tmtk1.Y = marginflow;
                Line polyline1 = new Line(tmtk, tmtk1);


                tmtk.X = agitatorBottom.X + 3 * smalls;
                tmtk.Y = marginflow;
                tmtk1.X = agitatorBottom.X + 3 * smalls;
                tmtk1.Y = marginflow + 5 * tmpLength;
                Line polyline2 = new Line(tmtk, tmtk1);

                tmtk.X = agitatorBottom.X + 3 * smalls;
                tmtk.Y = marginflow + 5 * tmpLength;
                tmtk1.X = agitatorBottom.X + 2 * smalls;
                tmtk1.Y = marginflow + 6.5 * tmpLength;
                Line polyline3 = new Line(tmtk, tmtk1);


                tmtk.X = agitatorBottom.X + 2 * smalls;
                tmtk.Y = marginflow + 6.5 * tmpLength;
                tmtk1.X = agitatorBottom.X - 2 * smalls;
                tmtk1.Y = marginflow + 6.5 * tmpLength;
                Line polyline4 = new Line(tmtk, tmtk1);

                tmtk.X = agitatorBottom.X - 2 * smalls;
                tmtk.Y = marginflow + 6.5 * tmpLength;
                tmtk1.X = agitatorBottom.X - 3 * smalls;
                tmtk1.Y = marginflow + 5 * tmpLength;
                Line polyline5 = new Line(tmtk, tmtk1);

                tmtk.X = agitatorBottom.X - 3 * smalls;
                tmtk.Y = marginflow + 5 * tmpLength;
                tmtk1.X = agitatorBottom.X - 3 * smalls;
                tmtk1.Y = marginflow;
                Line polyline6 = new Line(tmtk, tmtk1);

                Polyspline polyline8 = new Polyspline();

                polyline8.AddToTail(polyline1);
                polyline8.AddToTail(polyline2);
                polyline8.AddToTail(polyline3);
                polyline8.AddToTail(polyline4);
                polyline8.AddToTail(polyline5);
                polyline8.AddToTail(polyline6);

                // The figure is closed before filling so the six segments form one closed outline.
                polyline8.CloseFigure(engine);
                IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, polyline8);
                IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, polyline8);

                //Eyes for gear system
                tmtk.X = agitatorBottom.X - 3 * smalls;
                // Two full-width cross lines are drawn over the filled outline, one smalls from
                // the margin line and one where the slanted sides begin.
                tmtk.Y = marginflow + smalls;
                tmtk1.X = agitatorBottom.X + 3 * smalls;
                tmtk1.Y = marginflow + smalls;

                IxdaLio.CycadDOM.Rendering.DrawLine(engine, tmtk, tmtk1);

                tmtk.X = agitatorBottom.X - 3 * smalls;
                tmtk.Y = marginflow + 5 * tmpLength;
                tmtk1.X = agitatorBottom.X + 3 * smalls;
                tmtk1.Y = marginflow + 5 * tmpLength;

                IxdaLio.CycadDOM.Rendering.DrawLine(engine, tmtk, tmtk1);
            }
        }
        #endregion



        #region RenderText
        /// <summary>
        /// The equipment tag is drawn before the agitator tag, and each uses the element's font.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // Tags that are empty or a single space are not drawn.
            if(equipmentTag != "" && equipmentTag != " ")
                RotateTag(engine);
            if(agitatorTag != "" && agitatorTag != " ")
                RotateAgitatorTag(engine);
        }

        /// <summary>
        /// Draws equipmentTag centred on EquipmentTagControlPoint with a zero-degree rotation about
        /// its own centre, then outlines its box.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (Style tagStyle = new Style())
            {
                tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Near;
                tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                tagStyle.OutlineProperties.Weight = LineWeight.Thin;
                // A new font is built from the name, size and style of the element's text font,
                // and it is disposed when the block ends.
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size,this.Style.TextProperties.Font.Style ))
                {
                    tagStyle.TextProperties.Font = font;
                    engine.Graphics.SetStyle(tagStyle);
                    IRenderGraphics engineGraphics = engine.Graphics;
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text= equipmentTag;
                    // The measured size sets the text box, which is centred on the tag point: a 30
                    // by 10 tag at (100, 200) gets the box (85, 195, 30, 10).
                    Size2D size = IxdaLio.CycadDOM.Rendering.MeasureString(engine, equipmentTag);
                    text.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - (size.Width / 2), EquipmentTagControlPoint.Y - (size.Height / 2), size.Width, size.Height);
                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    // The graphics state is saved before the rotate transform is set and restored
                    // afterwards, so the transform does not reach later drawing. The angle is
                    // fixed at 0.
                    IRenderGraphicsState graphicsState = engineGraphics.SaveState();
                    IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue queue = new IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue();
                    Point2D pivot = new Point2D();
                    if (text != null)
                    {
                        // The pivot is converted to page coordinates, like the text and the box
                        // drawn below.
                        pivot = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                    }
                    if (text == null)
                    {
                        return;
                    }
                    queue.Enqueue(new TransformRotate(angle, pivot));
                    // The composite matrix is built for the graphics unit type and replaces the
                    // current transform until RestoreState.
                    engineGraphics.Transform = queue.GetCompositeMatrix(engineGraphics.UnitType);
                    engineGraphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.HimetricUnits));
                    // The text is filled and its box is outlined, both after conversion to page
                    // coordinates.
                    CoordinateConverter.WorldToPage(this, text as IGeometryPrimitive).RenderFill(engineGraphics);
                    CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(engineGraphics);
                    engineGraphics.RestoreState(graphicsState);
                }
            }

        }

        /// <summary>
        /// Same drawing as RotateTag, but for agitatorTag. It is positioned by
        /// AgitatorTagControlPoint, which applies the element transform, and the tag style gets no
        /// thin outline weight.
        /// </summary>
        private void RotateAgitatorTag(IRenderEngine engine)
        {
            using (Style tagStyle = new Style())
            {
                tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Near;
                tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size,this.Style.TextProperties.Font.Style ))
                {
                    tagStyle.TextProperties.Font = font;
                    engine.Graphics.SetStyle(tagStyle);
                    IRenderGraphics engineGraphics = engine.Graphics;
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text= agitatorTag;
                    Size2D size = IxdaLio.CycadDOM.Rendering.MeasureString(engine, agitatorTag);
                    text.BoundingRectangle = new Rectangle2D(AgitatorTagControlPoint.X - (size.Width /2), AgitatorTagControlPoint.Y - (size.Height/2), size.Width, size.Height);
                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    IRenderGraphicsState graphicsState = engineGraphics.SaveState();
                    IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue queue = new IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue();
                    Point2D pivot = new Point2D();
                    if (text != null)
                    {
                        pivot = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                    }
                    if (text == null)
                    {
                        return;
                    }
                    queue.Enqueue(new TransformRotate(angle, pivot));
                    engineGraphics.Transform = queue.GetCompositeMatrix(engineGraphics.UnitType);
                    engineGraphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.HimetricUnits));
                    CoordinateConverter.WorldToPage(this, text as IGeometryPrimitive).RenderFill(engineGraphics);
                    CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(engineGraphics);
                    engineGraphics.RestoreState(graphicsState);
                }
            }

        }
        #endregion


        #region XML Write
        /// <summary>
        /// Builds a ParameterList node with the model, tag, mode and measured values, then an
        /// EnergyBalanceList node and the reactions, and appends the result to node.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Nodes are created from the document that owns node.
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            // The reactor model is written twice, under both "Model" and "Type".
            xml.AppendXmlNode(parameterList, "Model", this.reactorModel.ToString());
            xml.AppendXmlNode(parameterList, "EquipmentTag", this.equipmentTag);
            xml.AppendXmlNode(parameterList, "Type", this.reactorModel.ToString());
            xml.AppendXmlParameterNode(parameterList, "Design Mode", this.designMode.ToString(), "");
            // The volume node also carries the liquid volume as an extra value.
            xml.AppendXmlParameterUtilNode(parameterList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            xml.AppendXmlParameterNode(parameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
            xml.AppendXmlParameterNode(parameterList, "Pressure", Pressure.Pressure, Pressure.Unit);
            xml.AppendXmlParameterNode(parameterList, "Volume Utilisation", VolumeUtilisation.Percentage, VolumeUtilisation.Unit);
            xml.AppendXmlParameterNode(parameterList, "Flash Fraction", this.flash.Percentage, this.flash.Unit);
            // A temporary instance performs the write, with this element's rate passed as the
            // argument. Heat transfer, heat loss and shaft work below follow the same pattern.
            EvaporationRateAndUnit tmpEvaporationRate = new EvaporationRateAndUnit();
            tmpEvaporationRate.XmlWriteEvaporation(this.evaporationRate, parameterList);

            XmlElement ebNode = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml ebxml = new CycadXml();
            ebxml.AppendXmlParameterNode(ebNode, "Energy Balance", this.energyBalance.ToString(), "");
            ebxml.AppendXmlParameterNode(ebNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            HeatTransfer ht = new HeatTransfer();
            ht.XmlHeatTransfer(this.heatTransfer, ebNode);
            EnergyLoss hl = new EnergyLoss();
            hl.XmlHeatLoss(this.heatloss, ebNode);
            Shaftwork sw = new Shaftwork();
            sw.XmlShaftwork(this.shaftWork, ebNode);

            // The energy balance list is attached before the reactions, so it comes before them in
            // the output.
            parameterList.AppendChild(ebNode);
            this.reactionExtList.XmlWriteReactions(parameterList);
            // The filled parameter list is attached to node last, after all its children have been
            // added.
            node.AppendChild(parameterList);
        }

        #endregion

        #region Exports 

        /// <summary>
        /// Writes element name, design elements and process data to spreadsheet.
        /// </summary>
        /// <param name="row">row for element output</param>
        /// <param name="col">first column for element output</param>
        /// <param name="shv">sheet to write to</param>
        /// <returns>row</returns>
        /// 
        public Int32 EquipmentList(int row, int col, SheetView shv)
        {
            //Name Table: Vessels
            int temp_col = col; //temp_col is col
            // temp_row is never changed. Column col is left for the caller, and writing starts at
            // col + 1.
            int temp_row = row;

            temp_col = temp_col + 1; //temp_col = col + 1
            // An empty equipmentType is filled from processType. This changes the element's own
            // value, not just the exported text.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            shv.Cells[temp_row, temp_col].Text = this.equipmentType;

            temp_col = temp_col + 1; //temp_col = col + 2
            // Text cells join value and unit with a comma: a volume of 12 in unit U reads "12, U".
            shv.Cells[temp_row, temp_col].Text = this.Volume.Volume + ", " + this.Volume.Unit;

            temp_col = temp_col + 1; //temp_col = col + 3
            shv.Cells[temp_row, temp_col].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;

            temp_col = temp_col + 1; //temp_col = col + 4
            shv.Cells[temp_row, temp_col].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;

            temp_col = temp_col + 1; //temp_col = col + 5
            // Columns col + 5 and col + 6 hold the converted volume and the design volume as text.
            shv.Cells[temp_row, temp_col].Text = this.VolumeToUnit();

            temp_col = temp_col + 1; //temp_col = col + 6
            shv.Cells[temp_row, temp_col].Text = this.VolumeDesignToUnit();

            temp_col = temp_col + 1; //temp_col = col + 7
            shv.Cells[temp_row, temp_col].Text = (this.MaterialsOfConstruction).ToString();

            // Columns col + 8 to col + 10 hold mass in, mass out and their difference (out - in)
            // as numbers with 4 decimal places.
            double massIn = 0;
            double massOut = 0;

            NumberCellType massCell = new NumberCellType();
            massCell.DecimalPlaces = 4;

            temp_col = temp_col + 1; //temp_col = col + 8
            massIn = MassToUnit();
            // MassToUnit is called a second time for the cell value; massIn keeps the first call's
            // result for the difference column.
            shv.Cells[temp_row, temp_col].Value = MassToUnit();
            shv.Cells[temp_row, temp_col].CellType = massCell;

            temp_col = temp_col + 1; //temp_col = col + 9
            massOut = MassFromUnit();
            shv.Cells[temp_row, temp_col].Value = massOut;
            shv.Cells[temp_row, temp_col].CellType = massCell;

            temp_col = temp_col + 1; //temp_col = col + 10
            // For 10.5 in and 9.25 out, this cell holds -1.25.
            shv.Cells[temp_row, temp_col].Value = massOut - massIn;
            shv.Cells[temp_row, temp_col].CellType = massCell;

            temp_col = temp_col + 1; //temp_col = col + 11
            // The duty is joined to its unit with a space, unlike the comma used in the other text
            // columns.
            shv.Cells[temp_row, temp_col].Text = this.HeatTransferDuty.EnergyRate + " " + this.HeatTransferDuty.Unit;

            // Only one row is written, and the incoming row is returned unchanged. The caller
            // advances the row.
            return temp_row;
        }

        /// <summary>
        /// Mass to unit conversion method. Defines import unit or uses default unit
        /// </summary>
        /// <returns>Returns a value, converts from defined unit</returns>
        /// 
        private double MassToUnit()
        {
            // Each helper builds a new MassAndEnergyFlowsProcessUnit and passes this element to
            // it.
            MassAndEnergyFlowsProcessUnit conversionevent = new MassAndEnergyFlowsProcessUnit();
            return conversionevent.MassToUnit((Custom2DElement)this);
        }

        /// <summary>
        /// Mass to unit conversion method. Defines import unit or uses default unit
        /// </summary>
        /// <returns>Returns a value, converts from defined unit</returns>
        /// 
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit conversionevent = new MassAndEnergyFlowsProcessUnit();
            return conversionevent.MassFromUnit(this);
        }

        /// <summary>
        /// Volume unit conversion method. Defines import unit or uses default unit
        /// </summary>
        /// <returns>Returns a value, converts from defined unit</returns>
        /// 
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit conversionevent = new MassAndEnergyFlowsProcessUnit();
            // The converted volume is returned as text for a text cell.
            return conversionevent.VolumeToUnit(this).ToString();
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit conversionevent = new MassAndEnergyFlowsProcessUnit();
            return conversionevent.VolumeDesignToUnit(this).ToString();
        }

        /// <summary>
        /// Writes element name, design elements to spreadsheet for process design criteria.
        /// </summary>
        /// <param name="row">row for element output</param>
        /// <param name="pdc">sheet to write to</param>
        /// <returns>row</returns>
        public Int32 ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Fills a label, value and unit block for equipment, operating conditions and mass
            // balance, then the reactions, and returns the next row to use.
            Int32 temprow = 0;
            temprow = row;
            // The section starts two rows below the given row, under an underlined "Equipment"
            // heading. Labels go in column 1, values in column 3 and units in column 4.
            temprow = temprow + 1;
            temprow = temprow + 1;
            // Each heading gets its own new 8 point underlined Segoe UI font.
            pdc.Cells[temprow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[temprow, 1].Text = "Equipment";
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Type";

            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            pdc.Cells[temprow, 3].Text = this.equipmentType;
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Number of units";
            // Written as plain text with no unit column.
            pdc.Cells[temprow, 3].Text = this.numberOf.ToString();
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Agitation";
            pdc.Cells[temprow, 3].Text = this.AgitationEquipment.ToString();
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[temprow, 3].Text = heatTransferEquipment.ToString();
           
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Volume";
            // Volume and utilisation are written as their stored text, with their units in column
            // 4.
            pdc.Cells[temprow, 3].Text = this.Volume.Volume;
            pdc.Cells[temprow, 4].Text = this.Volume.Unit;
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Volume Utilisation";
            pdc.Cells[temprow, 3].Text = this.volumeUtilisation.Percentage;
            pdc.Cells[temprow, 4].Text = this.volumeUtilisation.Unit;
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Materials Of Construction";
            pdc.Cells[temprow, 3].Text = this.MaterialsOfConstruction.ToString();

            temprow = temprow + 1;
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            // One blank row separates each heading from the block above it.
            pdc.Cells[temprow, 1].Text = "Operating Conditions";
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Temperature";
            pdc.Cells[temprow, 3].Text = this.Temperature.Temperature;
            pdc.Cells[temprow, 4].Text = this.Temperature.Unit;
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Text = "Pressure";
            pdc.Cells[temprow, 3].Text = this.Pressure.Pressure;
            pdc.Cells[temprow, 4].Text = this.Pressure.Unit;

            temprow = temprow + 1;
            temprow = temprow + 1;
            pdc.Cells[temprow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[temprow, 1].Text = "Mass Balance";
            Double test1 =0;
            // The evaporation row is written only when the rate parses to a non-zero number. Text
            // that cannot be parsed counts as 0 and is left out.
            Double.TryParse(this.evaporationRate.EvaporationRate, out test1);

            if (test1 != 0)
            {
                temprow = temprow + 1;
                pdc.Cells[temprow, 1].Text = "Evaporation Rate";
                pdc.Cells[temprow, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[temprow, 4].Text = this.evaporationRate.Unit;
            }


  

            // Right alignment covers every row from the given row to the last one written,
            // including the blank spacer rows.
            for (int kk = row; kk<= temprow; ++kk)
            {
                // Formatting starts at the row passed in, which receives no text itself.
                pdc.Cells[kk,3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[kk,4].HorizontalAlignment = CellHorizontalAlignment.Right;

            }
            Reaction tmpui = new Reaction();
            // The reaction writer continues from the current row and returns the last row it used.
            // One more row is added before returning.
            temprow = this.reactionExtList.WriteReactionsPDC(temprow, pdc, this.reactionExtList.ReactionList);

            // One row past the last reaction row, ready for the caller's next block.
            temprow = temprow + 1;
            return temprow;
        }
        #endregion

        /// <summary>
        /// Return false to protect inbuilt text from editing
        /// </summary>
        /// <returns></returns>
        public override bool CanEditText()
        {
            // Returning false keeps the built-in text from being edited on the canvas.
            return false;
        }

    }//end of reaction



}
