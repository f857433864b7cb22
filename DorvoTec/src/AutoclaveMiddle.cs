/*
 * Models a reactor vessel as a diagram element: it holds the unit's data, draws the vessel with an
 * optional mechanical agitator and heating coil, and lays out its stream ports and two draggable
 * text tags. OnAddToDiagram adds the default ports and places the tags. OnSizePositionChanged then
 * keeps both tags at stored offsets from the bounding box centre, and the drag callbacks update
 * those offsets. Each redraw positions or removes the coil ports according to the heat transfer
 * equipment. SerializeObjectInfo and DeserializeObjectInfo share one field order with version
 * gates, and other methods export the data to XML and spreadsheet sheets.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using static IxdaLio.CycadDOM.Rendering;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;


namespace DorvoTec
{
	/// <summary>
	/// A custom 2D element that also implements the process unit, reactor, results, shaft work,
	/// volume and evaporation rate interfaces. It is marked serializable, and the attributes
	/// register a type name, description, category and type converter for the element library and
	/// property grid.
	/// </summary>
	[Serializable]
	[CustomElementType("AutoclaveMiddle", "Jordan", "Deprecated")]
	[Description("AutoclaveMiddle")]
	[CycadElement("Process Unit")]
	[TypeConverterAttribute(typeof(CycadElementTypeConverter))]
	public class AutoclaveMiddle : Custom2DElement, IProcessUnit, IReactor, IProcessUnitResults, IProcessUnitResultsExtended, IShaftWork, IVolume, IEvaporationRate
	{
		#region sample callback members
		/// <summary>
		/// Backing field for UndoableProperty. It starts null, and it is neither written to the
		/// archive nor copied by CloneInternals.
		/// </summary>
		private string undoableProperty = null;
        /// <summary>
        /// Held only for the ReactionSingle property. It is not serialized or cloned, so it is lost
        /// on save, load or copy.
        /// </summary>
        private Reaction reactionSingle;
		#endregion

        #region Fields

        /// <summary>
        /// Created by the parameterless constructor with the two default heat transfer points. It
        /// is saved as a count followed by each point, and it is separate from ConnectionPoints,
        /// which PositionCoilPoints fills when coils are chosen.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;
        /// <summary>
        /// Holds the design point and any design points read back from an archive. It is written as
        /// a count followed by each point, just before designpt is written on its own.
        /// </summary>
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Yellow drag handle for the equipment tag. It is created lazily in BuildControlPoints and
        /// recognised by reference in the element point callbacks.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Offset of the equipment tag from the bounding box centre. OnSizePositionChanged adds it
        /// to the new centre, so it is what lets the tag follow the element. Point2D is a value
        /// type, so the zero default counts as not placed yet in OnAddToDiagram.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// Large green drag handle for the agitator tag. Like the equipment tag handle, it is built
        /// once in BuildControlPoints.
        /// </summary>
        private ControlPoint pAgTagControlPoint;
        /// <summary>
        /// Offset of the agitator tag from the bounding box centre. It is kept up to date by
        /// MoveElementPointCallback and rebuilt from the loaded location for archives newer than
        /// 1.0.0.5.
        /// </summary>
        private Point2D pAgTagControlPointOffset;
        /// <summary>
        /// Written to and read from the archive next to agitatorTag, and copied by CloneInternals.
        /// </summary>
        private int agitatorNumberOf;
        private bool active = true;
        /// <summary>
        /// Fixed text shown by the read-only Reactions property. The reactions themselves are
        /// edited through the editor attached to that property and are kept in reactionExtList.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Component list handed to the design point in OnAddToDiagram and to the heating fluid by
        /// the ComponentsList setter.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Backing list for SelectedList. It is not serialized or cloned.
        /// </summary>
        private ArrayList selectedList = new ArrayList();
        private PowerAndUnit motorPower = new PowerAndUnit();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Energy balance mode. It starts as isothermal, is stored as its integer value, and is
        /// exported to both XML parameter lists.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        /// <summary>
        /// Active share of the vessel volume. It is shown on the design criteria sheet and exported
        /// as "Volume Utilisation".
        /// </summary>
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Selects the heat transfer ports and the coil drawing: None removes heat transfer ports,
        /// Coils positions them, and Jacket leaves them as they are. The HeatTransfer getter
        /// overwrites this field from the HeatTransfer object on every read.
        /// </summary>
        private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        /// <summary>
        /// Evaporation rate. The design criteria sheet lists it only when its text parses to a
        /// non-zero number.
        /// </summary>
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        private eLid lid = eLid.Open;
        private eBottom bottom = eBottom.Flat;
        /// <summary>
        /// Reactor model, stored as its integer value. XmlProcessUnit writes its text under both
        /// "Model" and "Type".
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.PlugFLow;
        /// <summary>
        /// Agitation choice. Mechanical draws the shaft, impeller and motor; None and Pneumatic
        /// draw nothing; and any value other than None lets AgitatorTag accept a new tag.
        /// </summary>
        private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
        /// <summary>
        /// Heat duty. It is serialized, cloned with Clone, written to the XML energy balance list
        /// and put in the last column of the equipment list.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Heating and cooling fluid selections, saved after the tag location. Only the heating
        /// fluid receives the component list from the ComponentsList setter.
        /// </summary>
        private CompositionSelection heatingFluid = new CompositionSelection();
        private CompositionSelection coolingFluid = new CompositionSelection();
        /// <summary>
        /// Feed inlet port. The offset given here is replaced by PositionConnectionPoints when the
        /// element is added to a diagram, with the same 0.5 in by 0.3 in for this port.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Custom,
            new Point2DExtended(new MeasurementUnit(0.5, MeasurementUnitType.Inches), new MeasurementUnit(0.3, MeasurementUnitType.Inches)), "Inlet1");
        /// <summary>
        /// Second inlet. PositionConnectionPoints moves it from this 0.25 in offset to 0.75 in
        /// along X.
        /// </summary>
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Custom,
            new Point2DExtended(new MeasurementUnit(0.25, MeasurementUnitType.Inches), new MeasurementUnit(0.0, MeasurementUnitType.Inches)), "Inlet2");
        /// <summary>
        /// Product outlet on the left side with no offset. PositionConnectionPoints gives it an
        /// offset of -0.5 in by 0.3 in.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Left, "Outlet");
        /// <summary>
        /// Gas inlet on the bottom side. PositionConnectionPoints resets its offset to 0.5 in, 0.
        /// </summary>
        private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom,
            new Point2DExtended(new MeasurementUnit(0.2, MeasurementUnitType.Inches), new MeasurementUnit(-0.0, MeasurementUnitType.Inches)), "Gas In");
        /// <summary>
        /// Vent port. Its initial -0.7 in X offset becomes -0.5 in once PositionConnectionPoints
        /// runs.
        /// </summary>
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Left,
            new Point2DExtended(new MeasurementUnit(-0.7, MeasurementUnitType.Inches), new MeasurementUnit(0.0, MeasurementUnitType.Inches)), "Vent");
        /// <summary>
        /// Flash outlet. PositionConnectionPoints places it at 0.4 in by -0.7 in.
        /// </summary>
        private ConnectionPoint flashOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Flash");
        /// <summary>
        /// Heat transfer inlet and outlet. Both are put in heatTransferPoints by the constructor,
        /// and PositionCoilPoints adds them to ConnectionPoints only while coils are selected.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.Center, "Heat Transfer Outlet");
        /// <summary>
        /// Heat loss, heat transfer and shaft work objects. They are saved together and read back
        /// only from archives newer than 1.0.0.1.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        private HeatTransfer heatTransfer = new HeatTransfer();
        private Shaftwork shaftWork = new Shaftwork();
        /// <summary>
        /// Design point placed on the top side. It is added to designPoints, to ConnectionPoints by
        /// OnAddToDiagram, and written separately after the design point collection.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Design Point");
        /// <summary>
        /// Starts at -1. It is serialized but not cloned, and only the ProcessUnitID setter changes
        /// it in this class.
        /// </summary>
        private int processUnitID = -1;
        /// <summary>
        /// Replaced on every read of ProcessType. EquipmentList and ProcessDesignCriteria copy it
        /// into an empty equipmentType.
        /// </summary>
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        /// <summary>
        /// Calculation mode, stored as an integer and exported as "Design Mode".
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Equipment tag position in world coordinates, with a default of 0.5 in by 0.5 in.
        /// OnAddToDiagram and OnSizePositionChanged recompute it from the bounding box centre plus
        /// pTagControlPointOffset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
        private int numberOf = 1;
        private Point2D pAgTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
        /// <summary>
        /// Agitator tag text. DrawText draws it unless it is "" or a single space.
        /// </summary>
        private string agitatorTag = "";
        private ValueAndPercentage flash = new ValueAndPercentage();

        #endregion

        #region External access

        /// <summary>
        /// Adds no behaviour of its own; it defers entirely to the base.
        /// </summary>
        protected override void OnAddToContainer(IElementContainer container)
        {
            base.OnAddToContainer(container);
        }

        #endregion

        #region Construction / destruction

        /// <summary>
        /// Builds an element with a 0.5 mm outline and fills the heat transfer and design point
        /// collections. The archive constructor below assigns neither collection, although field
        /// initializers still run for it, so after a load the collections exist only if
        /// DeserializeObjectInfo creates them for a non-zero saved count.
        /// </summary>
        public AutoclaveMiddle()
		{
			// set a common line width
			MeasurementUnit thickLine = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters);
			// The same 0.5 mm weight is set again on the style that DrawShape uses for the
			// agitator and coil.
			this.Style.OutlineProperties.Weight = new LineWeight(thickLine);
			// Both collections are created with this element as owner before any point is added.
			heatTransferPoints = new ConnectionPointCollection(this);
			designPoints = new ConnectionPointCollection(this);

			// The inlet goes first and the outlet second, which is the order DeserializeObjectInfo
			// relies on when it maps the first loaded point to heatTransferPtIn.
			heatTransferPoints.Add(heatTransferPtIn);
			heatTransferPoints.Add(heatTransferPtOut);
            // Only the design point is added here; ConnectionPoints stays empty until
            // OnAddToDiagram.
            designPoints.Add(designpt);
		}


		#endregion

		// **********************************************************************************

		#region Serialization

		[Description("Constructor.")]
		protected AutoclaveMiddle( StructuredDeserializationArchive archive )
			: base(archive)
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
		{
			// The base data has to come first, because the reader calls the base before reading
			// the version.
			base.SerializeObjectInfo(archive);

			// object version
			archive.WriteVersion(2, 0, 0, 7);

			archive.WriteObject(this.reactionExtList);
			// Volume, temperature, pressure and utilisation follow directly. Older archives had
			// motor power and gearbox efficiency between some of them, and the reader skips those
			// by version.
			archive.WriteObject(this.volume);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			archive.WriteObject(this.volumeUtilisation);
            // Enums are saved as integers, so renumbering eEnergyBalance, eReactorModel or
            // eDesignMode values changes what saved files mean.
            archive.Write((int)this.energyBalance);
            archive.Write((int)this.reactorModel);
            archive.Write((int)this.designMode);
            // The ID, tag, description and process type are written in this order and read back in
            // the same order.
            archive.Write(this.processUnitID);
            archive.Write(this.equipmentTag);
            archive.Write(this.equipmentDescription);
            archive.Write(this.processType);
            archive.Write((int)this.heatTransferEquipment);
            archive.WriteObject(this.heatTransferDuty);
            archive.WriteObject(this.evaporationRate);
            archive.Write((int)this.agitationEquipment);
            archive.Write((int)this.materialsOfConstruction);
            // A count is always written, zero when the collection is null, so the reader can rely
            // on the count preceding the objects.
            if (this.heatTransferPoints == null)
            {
                // A null collection is saved as a count of zero, so the reader creates no
                // collection.
                archive.Write(0);
            }
            else
            {
                // Each entry is written through `as HeatTransferPoint`. An entry of any other type
                // is written as null, while the count still includes it.
                archive.Write(this.heatTransferPoints.Count);
                for (int i = 0; i < this.heatTransferPoints.Count; i++)
                {
                    archive.WriteObject(this.heatTransferPoints[i] as HeatTransferPoint);
                }
            }
            // Same count-then-objects layout as the heat transfer points.
            if (this.designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(this.designPoints.Count);
                for (int i = 0; i < this.designPoints.Count; i++)
                {
                    // Entries that are not DesignPoint instances are written as null.
                    archive.WriteObject(this.designPoints[i] as DesignPoint);
                }
            }
            // Written in addition to the design point collection; the reader consumes both, so
            // neither may be dropped alone.
            archive.WriteObject(this.designpt);

            // point of the tag relative of the bounding rect
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

            archive.WriteObject(this.heatingFluid);
            archive.WriteObject(this.coolingFluid);

            // These three objects are read back only when the archive version is above 1.0.0.1.
            archive.WriteObject(this.heatloss);
            archive.WriteObject(this.heatTransfer);
            archive.WriteObject(this.shaftWork);
            archive.Write(this.numberOf);
            archive.Write(this.equipmentType);

            // The flash fraction is read only for versions above 1.0.0.4.
            archive.WriteObject(this.flash);
            // The agitator tag, count and location form one block that is read only for versions
            // above 1.0.0.5.
            archive.Write(this.agitatorTag);
            archive.Write(this.agitatorNumberOf);

            // point of the tag relative of the bounding rect
            DomSerializationHelper.WritePoint2D(archive, pAgTagControlPointLocation);

            // The final value; it is read only for versions above 1.0.0.6.
            archive.Write(active);
		}

        /// <summary>
        /// Reads the fields back in the order SerializeObjectInfo writes them. Each version check
        /// skips or reads the fields an older archive held, so the archive position stays aligned.
        /// Anything not read keeps the value left by the field initializers.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base data is read first, matching the writer.
            base.DeserializeObjectInfo(archive);

            // object version
            int version = archive.ReadVersion(2, 0, 0, 7);

            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int numRct = archive.ReadInt32();
                for (int i = 0; i < numRct; i++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                // Newer archives hold the whole reaction container as one object, and it replaces
                // the default list.
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            this.volume = archive.ReadObject() as VolumeAndUnit;

            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.motorPower = archive.ReadObject() as PowerAndUnit;
            }

            this.temperature = archive.ReadObject() as TemperatureAndUnit;
            this.pressure = archive.ReadObject() as PressureAndUnit;
            this.volumeUtilisation = archive.ReadObject() as ValueAndPercentage;

            // Gearbox efficiency sat between utilisation and energy balance in archives older than
            // 1.0.0.2.
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            }

            // The integers are cast back without range checks, so an unknown value becomes an enum
            // value with no name.
            this.energyBalance = (eEnergyBalance)archive.ReadInt32();
            this.reactorModel = (eReactorModel)archive.ReadInt32();
            this.designMode = (eDesignMode)archive.ReadInt32();
            this.processUnitID = archive.ReadInt32();
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();
            this.processType = archive.ReadString();

            // Heat transfer equipment is restored directly into the field, so no property events
            // are raised during a load.
            this.heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();

            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            }
            this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            }
            this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.lid = (eLid)archive.ReadInt32();
                this.bottom = (eBottom)archive.ReadInt32();
            }
            // Agitation and materials of construction come last before the point collections in
            // every version.
            this.agitationEquipment = (eAgitatorType)archive.ReadInt32();
            this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            #region old code
            // The reads here add to the collection built by the constructor, which already holds
            // the two default heat transfer points, so a load leaves the saved points after them.
            int mi = 0;
            // Saved count of heat transfer points; zero means none follow.
            mi = archive.ReadInt32();
            // A collection is created only when points actually follow, so a null collection with
            // a zero count stays null.
            if (this.heatTransferPoints == null && mi > 0)
            {
                this.heatTransferPoints = new ConnectionPointCollection(this);
            }
            if (this.heatTransferPoints != null)
            {
                for (int i = 0; i < mi; i++)
                {
                    // A non-HeatTransferPoint object comes back as null through `as` and is still
                    // added.
                    HeatTransferPoint ctp = archive.ReadObject() as HeatTransferPoint;
                    if (this.heatTransferPoints != null)
                    {
                        this.heatTransferPoints.Add(ctp);
                    }
                    // The inlet is written first, the outlet second: the redraw moves and removes
                    // the restored points.
                    if (i == 0)
                        this.heatTransferPtIn = ctp;
                    else
                        this.heatTransferPtOut = ctp;
                }
            }
            #endregion
            // Saved count of design points, handled in the same way as the heat transfer count.
            int m = 0;
            m = archive.ReadInt32();
            if (this.designPoints == null && m > 0)
            {
                this.designPoints = new ConnectionPointCollection(this);
            }
            if (this.designPoints != null)
            {
                for (int i = 0; i < m; i++)
                {
                    // Each loaded design point overwrites designpt, and the separately written
                    // designpt read just below replaces it again; both reads are needed to keep
                    // the archive position aligned.
                    designpt = archive.ReadObject() as DesignPoint;
                    if (this.designPoints != null)
                    {
                        this.designPoints.Add(designpt);
                    }
                }
            }
            // This read consumes the separately written design point.
            this.designpt = archive.ReadObject() as DesignPoint;

            // The equipment tag location is restored in world coordinates.
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tags' offsets are not written: they are taken back from the places read, from
            // the centre OnSizePositionChanged places them from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

            // Both fluid selections are always present after the tag location.
            this.heatingFluid = archive.ReadObject() as CompositionSelection;
            this.coolingFluid = archive.ReadObject() as CompositionSelection;
            if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {

                this.heatloss = archive.ReadObject() as EnergyLoss;
                this.heatTransfer = archive.ReadObject() as HeatTransfer;
                this.shaftWork = archive.ReadObject() as Shaftwork;
            }

            // Each version gate matches one field appended by that release; a new field must be
            // appended in SerializeObjectInfo after active and read here under a gate above
            // 2.0.0.7.
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.numberOf = archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                this.equipmentType = archive.ReadString();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                this.flash = archive.ReadObject() as ValueAndPercentage;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                // The tag text, the count and the tag location are read as one block, in the
                // writer's order.
                this.agitatorTag = archive.ReadString();
                this.agitatorNumberOf = archive.ReadInt32();

                // point of the tag relative of the bounding rect
                this.pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
                // As with the equipment tag, the offset is rebuilt from the saved location and the
                // current centre.
                this.pAgTagControlPointOffset = new Point2D(this.pAgTagControlPointLocation - this.BoundingRectangle.Center);
            }
            else if (version < DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                // This branch is reached only for archives up to 1.0.0.5. The agitator tag is put
                // at the element centre, and its offset is left unchanged.
                pAgTagControlPointLocation.X = this.BoundingRectangle.Center.X;
                pAgTagControlPointLocation.Y = this.BoundingRectangle.Center.Y;
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                this.active = archive.ReadBoolean();
            }
        }

		#endregion

		/// <summary>
		/// Completes a copy made by the base shallow copy. Value objects that have Clone are
		/// duplicated; other fields are assigned directly. Some assignments go through property
		/// setters, so the copy raises change events for Volume, Temperature, Pressure,
		/// VolumeUtilisation, EnergyBalance, ProcessType and Style. Fields not named here, such as
		/// heatloss, heatTransfer, shaftWork, numberOf, agitatorTag and active, keep whatever the
		/// base copy gave them.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base runs first so that the shallow copy exists and holds the base data before
			// the fields here are overwritten.
			base.CloneInternals(shallowCopy, resetNontransferableData);
			// The base clone may yield a different runtime type; in that case none of the fields
			// below apply.
			if (!(shallowCopy is AutoclaveMiddle))
			{
				// Returning early avoids the casts below, which would otherwise yield null and
				// throw.
				return;
			}
			
			(shallowCopy as AutoclaveMiddle).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			(shallowCopy as AutoclaveMiddle).Volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as AutoclaveMiddle).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as AutoclaveMiddle).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as AutoclaveMiddle).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();
			(shallowCopy as AutoclaveMiddle).EnergyBalance = this.energyBalance;
			(shallowCopy as AutoclaveMiddle).reactorModel = this.reactorModel;
            (shallowCopy as AutoclaveMiddle).designMode = this.designMode;
            (shallowCopy as AutoclaveMiddle).equipmentTag = this.equipmentTag;
            (shallowCopy as AutoclaveMiddle).equipmentDescription = this.equipmentDescription;
            (shallowCopy as AutoclaveMiddle).ProcessType = this.processType;
            (shallowCopy as AutoclaveMiddle).heatTransferEquipment = this.heatTransferEquipment;
            (shallowCopy as AutoclaveMiddle).heatTransferCoefficient = this.heatTransferCoefficient;
            (shallowCopy as AutoclaveMiddle).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as AutoclaveMiddle).heatTransferDeltaT = this.heatTransferDeltaT;
			(shallowCopy as AutoclaveMiddle).Style = (Style)this.Style.Clone();
            (shallowCopy as AutoclaveMiddle).heatingFluid = this.heatingFluid;
            (shallowCopy as AutoclaveMiddle).coolingFluid = this.coolingFluid;
            (shallowCopy as AutoclaveMiddle).equipmentType = this.equipmentType;
            (shallowCopy as AutoclaveMiddle).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as AutoclaveMiddle).pTagControlPointOffset = this.pTagControlPointOffset;
            (shallowCopy as AutoclaveMiddle).flash = (ValueAndPercentage)this.flash.Clone();
            (shallowCopy as AutoclaveMiddle).agitatorNumberOf = this.agitatorNumberOf;
            (shallowCopy as AutoclaveMiddle).pAgTagControlPointLocation = this.pAgTagControlPointLocation;
            (shallowCopy as AutoclaveMiddle).pAgTagControlPointOffset = this.pAgTagControlPointOffset;
		}

		// ***********************************************************************************

		#region Properties

		#region Basic Properties

		[Browsable(false)]
		public override string FriendlyTypeName
		{
            // Fixed name for the framework, hidden from the property grid.
            get { return "AutoclaveMiddle"; }
		}
		[Browsable(false)]
		public override string Description
		{
            // Fixed description, matching FriendlyTypeName.
            get { return "AutoclaveMiddle"; }
		}

		#endregion

		#region Callback properties

		#region Calculation

		/// <summary>
		/// Flash fraction. The setter raises changing and changed events around the swap, and the
		/// attribute requests a redraw on change.
		/// </summary>
		[Category("Calculation")]
        [Description("Sets the fraction of the feed material that is flashed to the flash stream (if there is a flash stream).")]
        [CycadElement]
        [InvalidateOnChanged(true)]
        public ValueAndPercentage FlashFraction
        {
            get
            {
                return this.flash;
            }
            set
            {
                if (this.flash != value)
                {
                    RaisePropertyChangingEvent("FlashFraction", true);
                    this.flash = value;
                    RaisePropertyChangedEvent("FlashFraction", true);
                }
            }
        }

        /// <summary>
        /// The setter changes the field without raising property events, unlike most setters in
        /// this class.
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
                if (this.designMode != value)
                {
                    this.designMode = value;
                }
            }
        }
		/// <summary>
		/// The UndoableProperty is undoable when modified.
		/// Upon changing the value (of a string), the ChangingEvent and/or ChangedEvent are raised
		/// when notification is enabled.
		/// </summary>
		[InvalidateOnChanged(true)]
		[Category("Custom Properties")]
		[Description("Gets or sets the NonUndoableProperty's value.")]
		public string UndoableProperty
		{
			get
			{
				return this.undoableProperty;
			}
			set
			{
				if( this.undoableProperty != value )
				{
					// raise the ChangingEvent first to tell the world what we're going to change
					// raise the ChangingEvent using the protected implementation in BaseObject
					RaisePropertyChangingEvent("UndoableProperty", false);
					// update the value upon raising the ChangingEvent 
					this.undoableProperty = value;
					// raise the ChangedEvent using the protected implementation in BaseObject
					RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}

		#endregion
		#region Appearance

		/// <summary>
		/// Hides the base Visible with `new`, so only calls through this type raise the events and
		/// redraw. Code holding a base-typed reference reaches base.Visible directly.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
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
				if( base.Visible != value )
				{
					// raise the ChangingEvent first to tell the world what we're going to change
					// raise the ChangingEvent using the protected implementation in BaseObject
					RaisePropertyChangingEvent("Visible", false);
					// update the value upon raising the ChangingEvent
					base.Visible = value;
					// invalidate the visual
					Invalidate();
					// raise the ChangedEvent using the protected implementation in BaseObject
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		/// <summary>
		/// Hides the base Style and wraps the change in events and a redraw. The comparison goes
		/// through this getter, which returns base.Style.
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
				if( this.Style != value )
				{
					// raise the ChangingEvent first to tell the world what we're going to change
					// raise the ChangingEvent using the protected implementation in BaseObject
					RaisePropertyChangingEvent("Style", true);
					// update the value upon raising the ChangingEvent
					base.Style = value;
					// invalidate the visual
					Invalidate();
					// raise the ChangedEvent using the protected implementation in BaseObject
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		/// <summary>
		/// Re-exposes the base layers only to attach grid attributes; there is no setter.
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
		/// Hides the base Size. The change goes through base.Size, and OnSizePositionChanged may
		/// still replace a size given in pixels.
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new IxdaLio.CycadDOM.Geometry2D.Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if( base.Size != value )
				{
					// raise the ChangingEvent first to tell the world what we're going to change
					// raise the ChangingEvent using the protected implementation in BaseObject
					RaisePropertyChangingEvent("Size", false);
					// update the value upon raising the ChangingEvent
					base.Size = value;
					// invalidate the visual
					Invalidate();
					// raise the ChangedEvent using the protected implementation in BaseObject
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}
        /// <summary>
        /// Same event and redraw pattern as Visible, for the opacity.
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
                    // raise the ChangingEvent first to tell the world what we're going to change
                    // raise the ChangingEvent using the protected implementation in BaseObject
                    RaisePropertyChangingEvent("Opacity", false);
                    // update the value upon raising the ChangingEvent
                    base.Opacity = value;
                    // invalidate the visual
                    Invalidate();
                    // raise the ChangedEvent using the protected implementation in BaseObject
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }
        /// <summary>
        /// Same event and redraw pattern, raised under the name "Pinpoint".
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
				if( this.PinPoint != value )
				{
					// raise the ChangingEvent first to tell the world what we're going to change
					// raise the ChangingEvent using the protected implementation in BaseObject
					RaisePropertyChangingEvent("Pinpoint", false);
					// update the value upon raising the ChangingEvent
					base.PinPoint = value;
					// invalidate the visual
					Invalidate();
					// raise the ChangedEvent using the protected implementation in BaseObject
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

        /// <summary>
        /// Read-only view of the base ports for the property grid. OnAddToDiagram,
        /// PositionCoilPoints and RemoveHeatTransferPoints change its contents.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        /// <summary>
        /// The setter raises events even when the value does not change, and it accepts zero or
        /// negative counts unchecked.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }


        #endregion

        #region Input/Output

        /// <summary>
        /// Hidden from the grid. The setter swaps the field without events and does not update
        /// designPoints or ConnectionPoints.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return this.designpt;
            }
            set
            {
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }
        /// <summary>
        /// Replacing the collection here raises no events, and the new collection is what gets
        /// serialized next.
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
                if (this.designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }

        #endregion

        #region EnergyBalance

        /// <summary>
        /// The getter copies the equipment choice from the HeatTransfer object into
        /// heatTransferEquipment and requests a redraw on every read, so a read is what brings a
        /// changed choice to DrawShape and the port layout. A null heatTransfer makes the getter
        /// throw.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            get
            {
                this.heatTransferEquipment = this.heatTransfer.HeatTransferEquipment;
                this.Invalidate();
                return this.heatTransfer;
            }
            set
            {
                if (this.heatTransfer != value)
                {
                    RaisePropertyChangingEvent("HeatTransfer");
                    this.heatTransfer = value;
                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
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

        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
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
        /// <summary>
        /// Hidden from the grid. The setter raises no events and passes the list to the heating
        /// fluid when it is not null.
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
        /// Returns the field whether or not it is null. Changes raise events under the name
        /// "Selected".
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
				if (this.selectedList != value)
				{
					// raise the ChangingEvent first to tell the world what we're going to change
					RaisePropertyChangingEvent("Selected", true);
					this.selectedList = value;
					// raise the ChangedEvent
					RaisePropertyChangedEvent("Selected", true);
				}
            }
        }
        /// <summary>
        /// Heating fluid selection; the setter raises events when the value changes.
        /// </summary>
        [Category("HeatTransfer")]
        public CompositionSelection HeatingFluid
        {
            get { return heatingFluid; }
            set
            {
                if (this.heatingFluid != value)
                {
                    RaisePropertyChangingEvent("HeatingFluid");
                    this.heatingFluid = value;
                    RaisePropertyChangedEvent("HeatingFluid");
                }
            }
        }
        /// <summary>
        /// Cooling fluid selection, with the same event pattern as HeatingFluid.
        /// </summary>
        [Category("HeatTransfer")]
        public CompositionSelection CoolingFluid
        {
            get { return coolingFluid; }
            set
            {
                if (this.coolingFluid != value)
                {
                    RaisePropertyChangingEvent("CoolingFluid");
                    this.coolingFluid = value;
                    RaisePropertyChangedEvent("CoolingFluid");
                }
            }
        }
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            get { return active; }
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

        #region Equipment

        /// <summary>
        /// Read-only in the property grid, but code can set it, with no events.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                if (this.processUnitID != value)
                {
                    this.processUnitID = value;
                }
            }
        }
        /// <summary>
        /// Derived from the element's ToString text instead of the stored field.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                string GetType;
                // Takes the segment after the first dot of ToString(), for example
                // "DorvoTec.AutoclaveMiddle" gives "AutoclaveMiddle"; a name with no
                // dot makes index 1 throw.
                string[] GetType2;
                GetType = this.ToString();
                GetType2 = new string[] { "", "" };
                GetType2 = GetType.Split(new char[] { '.' });
                // The getter overwrites the stored value on every read, so a value set through the
                // setter is replaced on the next get.
                processType = GetType2[1];
                // Returns the value just derived from ToString.
                return processType;
            }
            set
            {
                if (this.processType != value)
                {
                    this.processType = value;
                }
            }
        }
        /// <summary>
        /// Equipment tag text. DrawText skips "" and " ", and a change requests a redraw.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                if (this.equipmentTag != value)
                {
                    this.equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Setting a tag while AgitationEquipment is None leaves the old value in place.
        /// </summary>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string AgitatorTag
        {
            get { return agitatorTag; }
            set
            {
                if (this.agitatorTag != value)
                {
                    // With no agitator the new tag is discarded, yet the element still redraws.
                    if (this.AgitationEquipment != eAgitatorType.None)
                    {
                        this.agitatorTag = value;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Free-text description. It is serialized and redrawn on change but is not cloned.
        /// </summary>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                if (this.equipmentDescription != value)
                {
                    this.equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// The equipment list and design criteria sheets fill an empty value with the process type
        /// and keep that value on the element.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                if (this.equipmentType != value)
                {
                    this.equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Reactor model for the XML "Model" and "Type" entries; the setter raises no events.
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
                if (this.reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }

        /// <summary>
        /// World position of the equipment tag. The setter wraps the change in property and
        /// size/position events. OnSizePositionChanged recomputes this location from
        /// pTagControlPointOffset, so a caller has to update that offset as well, as
        /// MoveElementPointCallback does.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        [InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            // Returned as stored, unlike the agitator tag, which goes through the element
            // transform.
            get { return pTagControlPointLocation; }
            set
            {
                Point2D offsetIn = value;
                // Point2D is a value type, so this compares positions rather than identity.
                if (pTagControlPointLocation != offsetIn)
                {
                    // raise the ChangingEvent first to tell the world what we're going to change
                    // raise the ChangingEvent using the protected implementation in BaseObject
                    RaisePropertyChangingEvent("pTagControlPoint");
                    // update the value upon raising the ChangingEvent
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = offsetIn;
                    RaiseSizePositionChangedEvent();
                    // raise the ChangedEvent using the protected implementation in BaseObject
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        /// <summary>
        /// Read-only in the grid but settable from code. The drag handler goes through this
        /// property.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D AgitatorTagControlPoint
        {
            // The stored agitator tag location is kept untransformed; the getter applies the
            // element transform and the setter inverts it, so callers work in transformed
            // coordinates.
            get { return GetTransformedPoint(pAgTagControlPointLocation); }
            set
            {
                // The incoming point is mapped back to untransformed coordinates before comparing
                // and storing.
                Point2D offsetIn = GetInvertedPoint(value);
                if (pAgTagControlPointLocation != offsetIn)
                {
                    // raise the ChangingEvent first to tell the world what we're going to change
                    // raise the ChangingEvent using the protected implementation in BaseObject
                    RaisePropertyChangingEvent("pAgTagControlPoint");
                    // update the value upon raising the ChangingEvent
                    RaiseSizePositionChangingEvent();
                    pAgTagControlPointLocation = offsetIn;
                    RaiseSizePositionChangedEvent();
                    // raise the ChangedEvent using the protected implementation in BaseObject
                    RaisePropertyChangedEvent("pAgTagControlPoint");
                }
            }
        }
        #endregion

        #region Extra ElementPoints: Fitting, Resourcing, Queue

        // ***************************************************************
        // **** ANY ELEMENT POINTS REQUIRED TO BE ADDED BY SUCCESSORS ****
        // ****              have their code added here                ****
        // ***************************************************************

        protected override ControlPointCollection BuildControlPoints()
        {
            // The base handles are kept, and the two tag handles are appended after them.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            // Created once and cached; rebuilding the control points later reuses the same
            // objects, so the identity checks in the callbacks keep matching.
            if (this.pTagControlPoint == null)
            {
                // Starts at TopCenter with an empty offset. Its real position comes from
                // GetElementPointLocationCallback.
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.TopCenter, Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(this.pTagControlPoint);
            if (this.pAgTagControlPoint == null)
            {
                // The agitator tag handle is larger and green to tell it apart from the equipment
                // tag handle.
                this.pAgTagControlPoint = new ControlPoint(ElementPointPositionType.TopCenter, Point2DExtended.Empty);
                this.pAgTagControlPoint.FillColor = Color.Green;
                this.pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Large;
            }
            controlPoints.Add(this.pAgTagControlPoint);
            // The same two handle objects are returned on every rebuild.
            return controlPoints;
        }
        #endregion

        #region GetElementPointCallback

        /// <summary>
        /// Claims the two tag handles by reference so the framework asks this element for their
        /// location and movement. Every other point is left to the base.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // test the element point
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

        /// <summary>
        /// Returns the stored tag locations. For the agitator this is the untransformed location,
        /// while AgitatorTagControlPoint returns the transformed one.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // test the element point
            if (elementPoint == this.pTagControlPoint)
            {
                return this.pTagControlPointLocation;
            }
            if (elementPoint == this.pAgTagControlPoint)
            {
                return this.pAgTagControlPointLocation;
            }
            // Points other than the two tag handles are located by the base.
            return base.GetElementPointLocationCallback(elementPoint);
        }
        #endregion

        #region MoveElementPointCallback

        /// <summary>
        /// Every element point is allowed to move with the offset unchanged.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }
        /// <summary>
        /// Moves a tag handle by the drag offset and records the new offset from the centre before
        /// storing the location. Other element points fall through and nothing happens to them.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // test the element point
            if (elementPoint == this.pTagControlPoint)
            {
                // A copy of the tag point is shifted. For example, a tag at centre plus (0, 0.75
                // in) dragged by (0.2, 0.1) gives an offset of (0.2, 0.85).
                Point2D p = this.EquipmentTagControlPoint;
                p.Offset(offset);

                // The offset from the bounding box centre is kept so OnSizePositionChanged can
                // move the tag along with the element.
                this.pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;
                // The copy is stored through the property, which raises the change and
                // size/position events.
                this.EquipmentTagControlPoint = p;
            }
            if (elementPoint == this.pAgTagControlPoint)
            {
                // Read in transformed coordinates. The offset is measured in the same space, and
                // the setter converts the point back before storing it.
                Point2D p = this.AgitatorTagControlPoint;
                p.Offset(offset);

                this.pAgTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
                this.pAgTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;
                this.AgitatorTagControlPoint = p;
            }
        }
        #endregion

        #region OnAddToDiagram
        /// <summary>
        /// Runs when the element joins a document. It shares the component list with the design
        /// point, adds the default ports once, places the tags from their offsets, and then sets
        /// the port offsets and coil ports.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            // The base runs first so the element is attached before its ports and tags are
            // changed.
            base.OnAddToDiagram(document);
                // The design point gets this element's component list on every add, not only the
                // first.
                this.designpt.ComponentsList = this.componentsList;
                // Default ports are added only on a first insert; an element that already has
                // connection points keeps them.
                if (this.ConnectionPoints.Count == 0)
                {
                    // Ports are added in a fixed order: the two inlets, the outlet, vent, gas in,
                    // the design point and flash.
                    this.ConnectionPoints.Add(this.input1);
                    this.ConnectionPoints.Add(this.input2);
                    this.ConnectionPoints.Add(this.output1);
                    this.ConnectionPoints.Add(this.gasOut);
                    this.ConnectionPoints.Add(this.gasIn);
                    this.ConnectionPoints.Add(this.designpt);
                    this.ConnectionPoints.Add(this.flashOut);
                    this.ConnectionPoints.Add(this.designpt);
                }
                // Point2D is a value type, so location is a copy that can be offset without moving
                // the bounding box.
                Point2D location = this.BoundingRectangle.Center;
                // Places the equipment tag below the centre, offset by 1.5 half-heights, for
                // example 0.75 in for a 1 in high symbol, when it is not placed yet.
                if (this.pTagControlPointOffset == new Point2D())
                    this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
                // The tag goes at the centre plus its offset. A saved or dragged offset is kept as
                // it is.
                location.Offset(this.pTagControlPointOffset);
                pTagControlPointLocation = location;

                // location is reset to the centre before the agitator tag offset is applied.
                location = this.BoundingRectangle.Center;
                // The agitator tag not placed yet goes a full height below the centre, below the
                // equipment tag.
                if (this.pAgTagControlPointOffset == new Point2D())
                    this.pAgTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 2;
                location.Offset(this.pAgTagControlPointOffset);
                pAgTagControlPointLocation = location;

                // Runs after the ports are in ConnectionPoints, so coil points can be added or
                // heat transfer points removed.
                this.PositionConnectionPoints();
        }

        #endregion

        #region DrawShape

        /// <summary>
        /// Runs after a size or position change. It gives an unsized element a 2 inch square size
        /// and moves both tags to the new bounding box centre plus their stored offsets.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handles the change before the size check and tag moves.
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced by a fixed 2 by 2 inch size so the geometry
            // below works in absolute units.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // Assigned through base.Size, which skips this class's Size events and redraw.
                base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inches), new MeasurementUnit(2, MeasurementUnitType.Inches));
            }

            // Both tags follow the element by keeping their stored offsets from the new bounding
            // box centre.
            Point2D locationChangedByUser = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            // For example, a centre of (3, 4) and an offset of (0, 0.75) put the equipment tag at
            // (3, 4.75).
            locationChangedByUser.X += this.pTagControlPointOffset.X;
            locationChangedByUser.Y += this.pTagControlPointOffset.Y;

            pTagControlPointLocation = locationChangedByUser;

            // A fresh centre copy is used for the agitator tag, so the equipment tag offset is not
            // added to it.
            Point2D location = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            location.X += this.pAgTagControlPointOffset.X;
            location.Y += this.pAgTagControlPointOffset.Y;
            pAgTagControlPointLocation = location;
        }

        /// <summary>
        /// Gives the heat transfer inlet and outlet symmetric offsets either side of centre and
        /// adds them to ConnectionPoints when they are missing. It recreates either point if it is
        /// null.
        /// </summary>
        private void PositionCoilPoints()
        {
            Point2D temp;
            MeasurementUnit xOffsch;
            // Half the symbol width; the coil ports sit at plus or minus width/4 minus width/32
            // from centre, for example ±0.4375 in for a 2 in wide symbol.
            xOffsch = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;

            #region connection points
            // Recreated points carry their names, so they still match what the rest of the class
            // looks for.
            if (this.heatTransferPtIn == null)
            {
                this.heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Center);
                this.heatTransferPtIn.Name = "Heat Transfer Inlet";
            }
            if (this.heatTransferPtOut == null)
            {
                this.heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.Center);
                this.heatTransferPtOut.Name = "Heat Transfer Outlet";
            }
            if (this.heatTransferPtIn != null)
            {
                // Both coil ports lie on the centre line, since their position type is Center with
                // a zero Y offset.
                temp.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
                temp.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                // The inlet goes left of centre: minus half of xOffsch, plus a sixteenth of it.
                temp.X -= xOffsch / 2;
                temp.X += xOffsch / 16;

                this.heatTransferPtIn.Offset = new Point2DExtended(temp);
                // The Contains check stops a repeated redraw from adding the same point twice.
                if (!ConnectionPoints.Contains(this.heatTransferPtIn))
                {
                    this.heatTransferPtIn.Name = "Heat Transfer Inlet";
                    ConnectionPoints.Add(this.heatTransferPtIn);
                }
            }
            if (this.heatTransferPtOut != null)
            {
                temp.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
                temp.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                // The outlet mirrors the inlet on the right of centre.
                temp.X += xOffsch / 2;
                temp.X -= xOffsch / 16;

                this.heatTransferPtOut.Offset = new Point2DExtended(temp);
                if (!ConnectionPoints.Contains(this.heatTransferPtOut))
                {
                    this.heatTransferPtOut.Name = "Heat Transfer Outlet";
                    ConnectionPoints.Add(this.heatTransferPtOut);
                }
            }
            #endregion
        }
        /// <summary>
        /// Removes every HeatTransferPoint from ConnectionPoints, including ones loaded from the
        /// archive. The point fields and heatTransferPoints are untouched, so PositionCoilPoints
        /// can add them back.
        /// </summary>
        private void RemoveHeatTransferPoints()
        {
            for (int i = 0; i < this.ConnectionPoints.Count; i++)
            {
                ConnectionPoint temp = ConnectionPoints[i];
                if (temp is HeatTransferPoint)
                {
                    ConnectionPoints.Remove(temp);
                    // Removing an item shifts the later ones down, so the index is stepped back to
                    // avoid skipping the next point.
                    i--;
                }
            }
        }
        /// <summary>
        /// Sets fixed inch offsets for the stream ports, whatever the element's size, and then
        /// adds, keeps or removes the heat transfer ports according to heatTransferEquipment.
        /// </summary>
        private void PositionConnectionPoints()
        {
            Point2D temp;
            #region connection points
            // Before the fields are set up there is nothing to position.
            if (input1 == null)
            {
                return;
            }

            // The first inlet sits 0.5 in by 0.3 in from its custom anchor.
            temp.X = new MeasurementUnit(0.5, MeasurementUnitType.Inches);
            temp.Y = new MeasurementUnit(0.3, MeasurementUnitType.Inches);
            input1.Offset = new Point2DExtended(temp);
            // The second inlet sits 0.75 in along X at zero Y.
            temp.X = new MeasurementUnit(0.75, MeasurementUnitType.Inches); ;
            temp.Y = new MeasurementUnit(0, MeasurementUnitType.Inches); ;
            input2.Offset = new Point2DExtended(temp);
            // The outlet is offset -0.5 in by 0.3 in from its left-side anchor.
            temp.X = new MeasurementUnit(-0.5, MeasurementUnitType.Inches);
            temp.Y = new MeasurementUnit(0.3, MeasurementUnitType.Inches);
            output1.Offset = new Point2DExtended(temp);
            // Gas in is 0.5 in along X from its bottom anchor.
            temp.X = new MeasurementUnit(0.5, MeasurementUnitType.Inches);
            temp.Y = new MeasurementUnit(-0, MeasurementUnitType.Inches);
            gasIn.Offset = new Point2DExtended(temp);
            // The vent is -0.5 in along X from its left anchor.
            temp.X = new MeasurementUnit(-0.5, MeasurementUnitType.Inches);
            temp.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
            gasOut.Offset = new Point2DExtended(temp);

            // The flash outlet is 0.4 in by -0.7 in from its bottom anchor.
            temp.X = new MeasurementUnit(0.4, MeasurementUnitType.Inches);
            temp.Y = new MeasurementUnit(-0.7, MeasurementUnitType.Inches);
            flashOut.Offset = new Point2DExtended(temp);

            #endregion

            // Jacket leaves any existing heat transfer points in place; only None removes them.
            switch (heatTransferEquipment)
            {
                // With no equipment, every heat transfer port is taken off the element.
                case eHeatTransferEquipment.None:
                    RemoveHeatTransferPoints();
                    break;
                // Coils position the two heat transfer ports and add them if they are missing.
                case eHeatTransferEquipment.Coils:
                    PositionCoilPoints();
                    break;
                case eHeatTransferEquipment.Jacket:
                    break;
                //no default required
            }
        }

        /// <summary>
        /// Grid entry that opens the reaction editor. It has no setter, is left out of XML
        /// serialization, and always shows the same text.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }
        /// <summary>
        /// Hidden from the grid. The setter raises "ReactionList" events, and a null list is
        /// returned as null.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get 
            {
                if (reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.reactionExtList != value)
                {
                    // raise the ChangingEvent first to tell the world what we're going to change
                    RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    // raise the ChangedEvent
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }
        /// <summary>
        /// Vessel volume. It is recordable and hookable, and a change triggers a redraw through the
        /// attribute.
        /// </summary>
        [Category("Calculation")]
        [Description("AutoclaveMiddle Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                if (this.volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    this.volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }
        /// <summary>
        /// Operating temperature, shown on the sheets and exported to XML.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("AutoclaveMiddle Temperature")]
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
                    this.temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }
        /// <summary>
        /// Operating pressure, with the same events and export as temperature.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("AutoclaveMiddle Pressure")]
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
                    this.pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }
        /// <summary>
        /// Energy balance mode; a change raises events named "EnergyBalance".
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
        /// <summary>
        /// Switching to None does not clear an existing agitator tag; it only blocks later
        /// AgitatorTag changes.
        /// </summary>
        [Category("Equipment")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("AgitationEquipment");
                    this.agitationEquipment = value;
                    RaisePropertyChangedEvent("AgitationEquipment");
                }
            }
        }

        /// <summary>
        /// A value set here can be replaced the next time the HeatTransfer property is read. Events
        /// use the name "Heat Transfer Equipment".
        /// </summary>
        [Category("Equipment")]
        public eHeatTransferEquipment HeatTransferEquipment
        {
            get
            {
                return this.heatTransferEquipment;
            }
            set
            {
                if (this.heatTransferEquipment != value)
                {
                    RaisePropertyChangingEvent("Heat Transfer Equipment");
                    this.heatTransferEquipment = value;
                    RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }

        /// <summary>
        /// Evaporation rate, exported to XML through XmlWriteEvaporation.
        /// </summary>
        [Category("Calculation")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("EvaporationRate");
                    this.evaporationRate = value;
                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        /// <summary>
        /// Heat duty, exported under "Heat Duty" and shown in the equipment list with its unit.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        #region Vessel specification

        /// <summary>
        /// Utilisation percentage, written to the design criteria sheet with its unit.
        /// </summary>
        [Category("Vessel")]
		[Description("Percentage of the total volume that is active")]
		[CycadElement]
		public ValueAndPercentage VolumeUtilisation
		{
			get
			{
				return this.volumeUtilisation;
			}
			set
			{
				if( this.volumeUtilisation != value )
				{
					RaisePropertyChangingEvent("VolumeUtilisation");
					this.volumeUtilisation = value;
					RaisePropertyChangedEvent("VolumeUtilisation");
				}
			}
		}

		/// <summary>
		/// Vessel material, stored as an integer and shown as its enum name on both sheets.
		/// </summary>
		[Category("Vessel")]
		[Description("Vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return this.materialsOfConstruction;
			}
			set
			{
				if( this.materialsOfConstruction != value )
				{
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					this.materialsOfConstruction = value;
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}


        #endregion
        /// <summary>
        /// Hidden from the grid; a plain field wrapper with no events.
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

        #endregion

        #endregion

        #region Drawing
        /// <summary>
        /// Fills the bounding box and outlines it on three sides, then draws the agitator for
        /// Mechanical and the coil for Coils. Most of the geometry scales from half the box width,
        /// while the motor uses thirtieths of the box. The heat transfer switch also adds or
        /// removes ports, so the port layout follows the equipment choice on each repaint.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            MeasurementUnit width;
            Point2D b, c, d, e, g;
            Point2D h, i;
            // Half of the bounding box width; most of the symbol geometry scales from this value.
            width = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;
            // b and c are the top corners, and d and e are the bottom corners.
            b.Y = BoundingRectangle.Top;
            b.X = BoundingRectangle.Left;
            c.Y = BoundingRectangle.Top;
            c.X = BoundingRectangle.Right;
            d.Y = BoundingRectangle.Bottom;
            d.X = BoundingRectangle.Left;
            e.Y = BoundingRectangle.Bottom;
            e.X = BoundingRectangle.Right;
            // g is width/2 below the top-left corner. For a 2 inch box, width is 1 in and g is 0.5
            // in down.
            g.Y = BoundingRectangle.Top + width / 2;
            g.X = BoundingRectangle.Left;
            // h is the impeller centre: mid-width, width/2 above the bottom edge.
            h.X = ((BoundingRectangle.Left + BoundingRectangle.Right) / 2);
            h.Y = e.Y - width / 2;
            i.X = ((BoundingRectangle.Left + BoundingRectangle.Right) / 2);
            // Starts the agitator shaft one half-width above the top edge, so the motor is drawn
            // outside the vessel outline.
            i.Y = c.Y - width;
            //Draw the boundary
            FillGeometryPrimitive(engine, BoundingRectangle);
            // Draws the top and bottom edges and the left edge from the bottom up to g. The top
            // width/2 of the left side and the whole right side stay open.
            DrawLine(engine, b, c);
            DrawLine(engine, e, d);
            DrawLine(engine, d, g);
            // Both points start at zero and are replaced in the Coils case before use.
            Point2D start = new Point2D();
            start.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
            start.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
            Point2D end = new Point2D();
            end.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
            end.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
            // The 0.5 mm style applies to the agitator and coil lines, and it is disposed after
            // drawing.
            using (Style style = new Style())
            {
                MeasurementUnit thickLine = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters);
                style.OutlineProperties.Weight = new LineWeight(thickLine);
                engine.Graphics.SetStyle(style);

                switch (agitationEquipment)
                {
                    case eAgitatorType.Mechanical:
                        // Lifts the impeller by width/4 so it clears the coil drawn along the
                        // bottom.
                        if (heatTransferEquipment == eHeatTransferEquipment.Coils)
                        {
                            //y offset to make space for the coils
                            h.Y -= width / 4;
                        }
                        // Draws the shaft from above the vessel down to the impeller centre.
                        DrawLine(engine, i, h);
                        MeasurementUnit circleOffset;
                        // Impeller blade tips are arcs one tenth of the box height across, placed
                        // width/3 either side of the shaft.
                        circleOffset = BoundingRectangle.Height / 10;
                        // The left blade rectangle ends width/3 left of the shaft, and the right
                        // one starts width/3 right of it. Both are centred vertically on h.
                        Rectangle2D top = new Rectangle2D(h.X - width / 3 - circleOffset, h.Y - circleOffset / 2, circleOffset, circleOffset);
                        Rectangle2D bottom = new Rectangle2D(h.X + width / 3, h.Y - circleOffset / 2, circleOffset, circleOffset);
                        // The opposite start angles make the two half-circles face outward from
                        // the shaft.
                        DrawArc(engine, bottom, 270, 180);
                        DrawArc(engine, top, 90, 180);

                        Point2D circletemp1 = new Point2D();
                        circletemp1.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
                        circletemp1.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
                        Point2D circletemp2 = new Point2D();
                        circletemp2.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
                        circletemp2.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
                        // Two diagonals cross at h and run between the outer edges of the blade
                        // arcs, forming the impeller.
                        circletemp1.X = h.X - width / 3 - circleOffset / 2;
                        circletemp1.Y = h.Y - circleOffset / 2;
                        circletemp2.X = h.X + width / 3 + circleOffset / 2;
                        circletemp2.Y = h.Y + circleOffset / 2;

                        DrawLine(engine, circletemp1, circletemp2);
                        circletemp1.X = h.X - width / 3 - circleOffset / 2;
                        circletemp1.Y = h.Y + circleOffset / 2;
                        circletemp2.X = h.X + width / 3 + circleOffset / 2;
                        circletemp2.Y = h.Y - circleOffset / 2;
                        DrawLine(engine, circletemp1, circletemp2);
                        // upper third of shaft
                        MeasurementUnit shaftHeightOffset, shaftWidthOffset;
                        // The motor outline uses thirtieths of the box: six units wide, with a
                        // taper from 5 to 6.5 units down.
                        shaftHeightOffset = BoundingRectangle.Height / 30;
                        shaftWidthOffset = BoundingRectangle.Width / 30;
                        // The motor top starts 0.025 in below the shaft start point i.
                        MeasurementUnit shaftStartOffset = i.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);
                        // The motor outline is six closed segments: a top edge, the right side
                        // down five units, a taper inward one unit over 1.5 units, the bottom, the
                        // left taper, and the left side back up.
                        circletemp1.X = i.X - shaftWidthOffset * 3;
                        circletemp1.Y = shaftStartOffset;
                        circletemp2.X = (i.X + shaftWidthOffset * 3);
                        circletemp2.Y = shaftStartOffset;
                        Line l1 = new Line(circletemp1, circletemp2);
                        circletemp1.X = (i.X + shaftWidthOffset * 3);
                        circletemp1.Y = shaftStartOffset;
                        circletemp2.X = (i.X + shaftWidthOffset * 3);
                        circletemp2.Y = shaftStartOffset + shaftHeightOffset * 5;
                        Line l2 = new Line(circletemp1, circletemp2);
                        circletemp1.X = (i.X + shaftWidthOffset * 3);
                        circletemp1.Y = shaftStartOffset + shaftHeightOffset * 5;
                        circletemp2.X = (i.X + shaftWidthOffset * 2);
                        circletemp2.Y = shaftStartOffset + shaftHeightOffset * 6.5;
                        Line l3 = new Line(circletemp1, circletemp2);
                        circletemp1.X = i.X + shaftWidthOffset * 2;
                        circletemp1.Y = shaftStartOffset + shaftHeightOffset * 6.5;
                        circletemp2.X = (i.X - shaftWidthOffset * 2);
                        circletemp2.Y = shaftStartOffset + shaftHeightOffset * 6.5;
                        Line l4 = new Line(circletemp1, circletemp2);
                        circletemp1.X = i.X - shaftWidthOffset * 2;
                        circletemp1.Y = shaftStartOffset + shaftHeightOffset * 6.5;
                        circletemp2.X = i.X - shaftWidthOffset * 3;
                        circletemp2.Y = shaftStartOffset + shaftHeightOffset * 5;
                        Line l5 = new Line(circletemp1, circletemp2);
                        circletemp1.X = i.X - shaftWidthOffset * 3;
                        circletemp1.Y = shaftStartOffset + shaftHeightOffset * 5;
                        circletemp2.X = i.X - shaftWidthOffset * 3;
                        circletemp2.Y = shaftStartOffset;
                        Line l6 = new Line(circletemp1, circletemp2);
                        // The closed outline is both filled and stroked, so the motor hides the
                        // shaft underneath it.
                        Polyspline tmpMotorPolys = new Polyspline();
                        tmpMotorPolys.AddToTail(l1);
                        tmpMotorPolys.AddToTail(l2);
                        tmpMotorPolys.AddToTail(l3);
                        tmpMotorPolys.AddToTail(l4);
                        tmpMotorPolys.AddToTail(l5);
                        tmpMotorPolys.AddToTail(l6);
                        tmpMotorPolys.CloseFigure(engine);
                        FillGeometryPrimitive(engine, tmpMotorPolys);
                        DrawGeometryPrimitive(engine, tmpMotorPolys);
                        // Band lines one unit and five units below the motor top.
                        circletemp1.X = i.X - shaftWidthOffset * 3;
                        circletemp1.Y = shaftStartOffset + shaftHeightOffset;
                        circletemp2.X = (i.X + shaftWidthOffset * 3);
                        circletemp2.Y = shaftStartOffset + shaftHeightOffset;
                        DrawLine(engine, circletemp1, circletemp2);
                        circletemp1.X = (i.X - shaftWidthOffset * 3);
                        circletemp1.Y = shaftStartOffset + shaftHeightOffset * 5;
                        circletemp2.X = (i.X + shaftWidthOffset * 3);
                        circletemp2.Y = shaftStartOffset + shaftHeightOffset * 5;
                        DrawLine(engine, circletemp1, circletemp2);
                        break;
                    // None and Pneumatic draw no agitator.
                    case eAgitatorType.None:
                        break;
                    case eAgitatorType.Pneumatic:
                        break;
                        //no default required
                }

                // Jacket has no case here, so it draws nothing and leaves the ports unchanged.
                switch (heatTransferEquipment)
                {
                    case eHeatTransferEquipment.None:
                        // Drawing also updates the ports, so switching heat transfer equipment
                        // takes effect on the next repaint.
                        RemoveHeatTransferPoints();
                        break;

                    case eHeatTransferEquipment.Coils:
                        // The ports are set up before the coil is drawn, so a change to Coils adds
                        // them on the next paint.
                        PositionCoilPoints();
                        // The coil starts width/2 + width/16 left of the right edge, rises
                        // width/5, then runs seven alternating half loops, each width/8 across,
                        // leftwards.
                        start = new Point2D(e.X - width / 2 - width / 16, e.Y);
                        end = new Point2D(start.X, start.Y - width / 5);
                        // For width 1 in the steps are 0.125 in, so the seven loops span 0.875 in
                        // leftward from the riser.
                        Point2D temp1 = new Point2D(end.X - width / 8, end.Y - width / 8);
                        Point2D temp2 = new Point2D(temp1.X - width / 8, end.Y);
                        Point2D temp3 = new Point2D(temp2.X - width / 8, end.Y - width / 8);
                        Point2D temp4 = new Point2D(temp3.X - width / 8, end.Y);
                        Point2D temp5 = new Point2D(temp4.X - width / 8, end.Y - width / 8);
                        Point2D temp6 = new Point2D(temp5.X - width / 8, end.Y);
                        Point2D temp7 = new Point2D(temp6.X - width / 8, end.Y - width / 8);
                        Point2D temp8 = new Point2D(temp7.X, end.Y);
                        Point2D temp9 = new Point2D(temp8.X, start.Y);

                        // Each arc's box has its top-left corner at one of the temp points and a
                        // side of width/8.
                        Rectangle2D Arctemp1 = new Rectangle2D(temp1.X, temp1.Y, width / 8, width / 8);
                        Rectangle2D Arctemp2 = new Rectangle2D(temp2.X, temp2.Y, width / 8, width / 8);
                        Rectangle2D Arctemp3 = new Rectangle2D(temp3.X, temp3.Y, width / 8, width / 8);
                        Rectangle2D Arctemp4 = new Rectangle2D(temp4.X, temp4.Y, width / 8, width / 8);
                        Rectangle2D Arctemp5 = new Rectangle2D(temp5.X, temp5.Y, width / 8, width / 8);
                        Rectangle2D Arctemp6 = new Rectangle2D(temp6.X, temp6.Y, width / 8, width / 8);
                        Rectangle2D Arctemp7 = new Rectangle2D(temp7.X, temp7.Y, width / 8, width / 8);
                        Polyspline tmpCoil = new Polyspline();
                        Line Coil1 = new Line(start, end);
                        // Arcs alternate between sweeps of -180 and 180 degrees, so the coil
                        // zigzags up and down.
                        Arc Coil2 = new Arc(Arctemp1, 0, -180);
                        Arc Coil3 = new Arc(Arctemp2, 0, 180);
                        Arc Coil4 = new Arc(Arctemp3, 0, -180);
                        Arc Coil5 = new Arc(Arctemp4, 0, 180);
                        Arc Coil6 = new Arc(Arctemp5, 0, -180);
                        Arc Coil7 = new Arc(Arctemp6, 0, 180);
                        Arc Coil8 = new Arc(Arctemp7, 0, -180);
                        // The final leg drops from the last loop back to the bottom edge.
                        Line Coil9 = new Line(temp8, temp9);
                        tmpCoil.AddToTail(Coil1);
                        tmpCoil.AddToTail(Coil2);
                        tmpCoil.AddToTail(Coil3);
                        tmpCoil.AddToTail(Coil4);
                        tmpCoil.AddToTail(Coil5);
                        tmpCoil.AddToTail(Coil6);
                        tmpCoil.AddToTail(Coil7);
                        tmpCoil.AddToTail(Coil8);
                        tmpCoil.AddToTail(Coil9);
                        // The coil is only stroked, not filled.
                        DrawGeometryPrimitive(engine, tmpCoil);
                        break;
                }
            }
        }
		#endregion

		#region DrawText

		/// <summary>
		/// Draws each tag that has text other than "" or a single space; the two tags are
		/// independent.
		/// </summary>
		protected override void DrawText( IRenderEngine engine )
		{
            // A blank or single space tag is not drawn.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                this.RotateTag(engine);
            }

            if (agitatorTag != "" && agitatorTag != " ")
            {
                this.RotateAgitatorTag(engine);
            }
		}
		/// <summary>
		/// Draws the equipment tag centred on its location, filling the text and outlining its box.
		/// A zero-degree rotation transform is applied around the text centre, and the graphics
		/// state is restored afterwards.
		/// </summary>
		private void RotateTag( IRenderEngine engine )
		{
            using (Style style = new Style())
            {
                // Top and near alignment place the text at the top-left of its measured box.
                style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
                // Copies the element's font settings into a new Font that is disposed when the
                // using block ends.
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = font;
                    engine.Graphics.SetStyle(style);

                    // calculate the text bounding box from the size of the text page
                    IRenderGraphics graphics = engine.Graphics;

                    // position the text with respect to the pin point
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = this.equipmentTag;

                    // measure the string's size on the screen
                    Size2D size = Rendering.MeasureString(engine, this.equipmentTag);
                    // Centres the box on the tag point. For example, 1 in by 0.2 in text at (3, 4)
                    // gets a box from (2.5, 3.9).
                    text.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - size.Width / 2,
                        this.EquipmentTagControlPoint.Y - size.Height / 2, size.Width, size.Height);

                    // The rotation is always zero degrees, so the transform leaves the text where
                    // it is.
                    Angle angle = new Angle(0, AngleUnitType.Degrees);
                    // The state is saved so the transform and line weight set below do not carry
                    // into later drawing.
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D rotatePt = Point2D.Empty;
                    if (text != null)
                    {
                        // The rotation centre is converted to page coordinates, the space the
                        // transform works in.
                        rotatePt = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                    }
                    if (text == null) return;

                    queue.Enqueue(new TransformRotate(angle, rotatePt));

                    // The composite matrix is built in the graphics unit type so it fits the page
                    // coordinates.
                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);

                    // The tag box is outlined at 0.5 mm.
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));
                    // The text is converted to page coordinates before it is rendered, because the
                    // graphics draw in page space.
                    CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);

                    // Restores the state saved before the transform.
                    graphics.RestoreState(state);
                }
            }
		}
        /// <summary>
        /// Same steps as RotateTag for the agitator tag. It uses the transformed
        /// AgitatorTagControlPoint and does not set a thin outline weight on the style.
        /// </summary>
        private void RotateAgitatorTag(IRenderEngine engine)
        {
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = font;
                    engine.Graphics.SetStyle(style);

                    // calculate the text bounding box from the size of the text page
                    IRenderGraphics graphics = engine.Graphics;

                    // position the text with respect to the pin point
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = this.agitatorTag;

                    // measure the string's size on the screen
                    Size2D size = Rendering.MeasureString(engine, this.agitatorTag);
                    // The box is centred on the transformed agitator tag point.
                    text.BoundingRectangle = new Rectangle2D(this.AgitatorTagControlPoint.X - size.Width / 2,
                        this.AgitatorTagControlPoint.Y - size.Height / 2, size.Width, size.Height);

                    Angle angle = new Angle(0, AngleUnitType.Degrees);
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D rotatePt = Point2D.Empty;
                    if (text != null)
                    {
                        rotatePt = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                    }
                    if (text == null) return;

                    queue.Enqueue(new TransformRotate(angle, rotatePt));

                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);

                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));
                    CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);

                    // Restores the graphics state saved before the transform.
                    graphics.RestoreState(state);
                }
            }
        }
        #region xml

        // new xml format that is standardised for all process units
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The parameter list element is created in the node's own document, so it can be
            // appended to that node.
            XmlElement parameterListElement = node.OwnerDocument.CreateElement("ParameterList");

            CycadXml cXml = new CycadXml();

            // model
            cXml.AppendXmlNode(parameterListElement, "Model", reactorModel.ToString());
            // The equipment tag goes in as a plain node, not a parameter node with a unit.
            cXml.AppendXmlNode(parameterListElement, "EquipmentTag", equipmentTag);
            //convert to string only
            cXml.AppendXmlNode(parameterListElement, "Type", reactorModel.ToString());


            // ***********************************Calculation data
            // designMode
            cXml.AppendXmlParameterNode(parameterListElement, "Design Mode", designMode.ToString(), "");

            // volume
            cXml.AppendXmlParameterUtilNode(parameterListElement, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);

            // temperature
            cXml.AppendXmlParameterNode(parameterListElement, "Temperature", Temperature.Temperature, Temperature.Unit);

            // pressure
            cXml.AppendXmlParameterNode(parameterListElement, "Pressure", Pressure.Pressure, Pressure.Unit);

            // volume utilisation
            cXml.AppendXmlParameterNode(parameterListElement, "Volume Utilisation", VolumeUtilisation.Percentage, VolumeUtilisation.Unit);

            // energy balance flag
            cXml.AppendXmlParameterNode(parameterListElement, "Energy Balance", energyBalance.ToString(), "");

            // flash fraction
            cXml.AppendXmlParameterNode(parameterListElement, "Flash Fraction", flash.Percentage, flash.Unit);

            // evaporation
            EvaporationRateAndUnit write = new EvaporationRateAndUnit();
            // A new EvaporationRateAndUnit instance writes this element's rate into the parameter
            // list.
            write.XmlWriteEvaporation(this.evaporationRate, parameterListElement);

            // ***********************************Energy Balance data
            // element
            XmlElement energyBalanceListElement = parameterListElement.OwnerDocument.CreateElement("EnergyBalanceList");

            // energy balance flag
            cXml.AppendXmlParameterNode(energyBalanceListElement, "Energy Balance", energyBalance.ToString(), "");

            // heatTransferDuty
            cXml.AppendXmlParameterNode(energyBalanceListElement, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

            // heatTransfer
            HeatTransfer heatT = new HeatTransfer();
            // Each helper is a fresh instance that writes the given object of this element.
            heatT.XmlHeatTransfer(this.heatTransfer, energyBalanceListElement);

            // heatloss
            EnergyLoss heatL = new EnergyLoss();
            heatL.XmlHeatLoss(this.heatloss, energyBalanceListElement);

            // shaftWork
            Shaftwork shaft = new Shaftwork();
            shaft.XmlShaftwork(this.shaftWork, energyBalanceListElement);

            // The energy balance list is appended after it is filled, inside the parameter list.
            parameterListElement.AppendChild(energyBalanceListElement);

            // write reaction list
            reactionExtList.XmlWriteReactions(parameterListElement);

            // The finished parameter list, with the reactions after the energy balance list, is
            // attached to the caller's node last.
            node.AppendChild(parameterListElement);
        }
        #endregion

        #region equipment list
        /// <summary>
        /// Writes this unit into one equipment list row, starting one column right of col. The
        /// columns are type, volume, temperature, pressure, calculated volume, design volume,
        /// material, mass in, mass out, their difference and heat duty. It returns row unchanged,
        /// so the caller moves to the next row.
        /// </summary>
        public int EquipmentList(
            int row,
            int col,
            SheetView shv
        )
        {
            int count = col;
            int rowcount = row;
            // The first cell written is col + 1; the column given by the caller is left alone.
            count = count + 1;
            // An empty equipment type is filled from the process type, and the change persists on
            // the element.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            shv.Cells[rowcount, count].Text = equipmentType;
            count = count + 1;
            // Value and unit are joined with ", " into text cells.
            shv.Cells[rowcount, count].Text = this.Volume.Volume + ", " + this.Volume.Unit;
            count = count + 1;
            shv.Cells[rowcount, count].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
            count = count + 1;
            shv.Cells[rowcount, count].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
            count = count + 1;
            // The calculated and design volumes come from the mass and energy flow helper,
            // formatted to two decimals.
            shv.Cells[rowcount, count].Text = this.VolumeToUnit();
            count = count + 1;
            shv.Cells[rowcount, count].Text = this.VolumeDesignToUnit();
            count = count + 1;
            shv.Cells[rowcount, count].Text = this.MaterialsOfConstruction.ToString();
            double total = 0;
            double total1 = 0;
            // One number cell type with four decimals is shared by the three mass cells.
            NumberCellType ce = new NumberCellType();
            ce.DecimalPlaces = 4;
            count = count + 1;
            // total holds mass to the unit for the difference below, and the cell shows the same
            // calculation.
            total = this.MassToUnit();
            shv.Cells[rowcount, count].Value = this.MassToUnit();
            shv.Cells[rowcount, count].CellType = ce;
            count = count + 1;
            total1 = this.MassFromUnit();
            shv.Cells[rowcount, count].Value = total1;
            shv.Cells[rowcount, count].CellType = ce;
            count = count + 1;
            // Column order is fixed and must match the sheet headers; this column holds mass out
            // minus mass in.
            shv.Cells[rowcount, count].Value = total1 - total;
            shv.Cells[rowcount, count].CellType = ce;
            count = count + 1;
            // Heat duty is joined with a space instead of a comma.
            shv.Cells[rowcount, count].Text = heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
            return rowcount;
        }

        /// <summary>
        /// Mass flowing into this unit, computed by a new helper on each call.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();

            return mass.MassToUnit((Custom2DElement)this);
        }
        /// <summary>
        /// Mass flowing out of this unit, computed by a new helper on each call.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();

            return mass.MassFromUnit(this);
        }
        /// <summary>
        /// Formats the helper's volume for this unit to two decimals and adds the helper's volume
        /// unit, not this.Volume.Unit.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit diameter = new MassAndEnergyFlowsProcessUnit();

            int decPlaces = 2;
            string standard;
            string func;

            // Builds "{0:f2}", so a volume of 3.14159 becomes "3.14".
            standard = "{0:f" + decPlaces.ToString() + "}";
            func = string.Format(standard, diameter.VolumeToUnit(this));

            string unit = diameter.ProcessStreamVolumeUnits();
            string space = func + ", " + unit;

            return space;
        }
        /// <summary>
        /// Same formatting as VolumeToUnit, for the design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit diameter = new MassAndEnergyFlowsProcessUnit();

            int decPlaces = 2;
            string standard;
            string func;

            standard = "{0:f" + decPlaces.ToString() + "}";
            func = string.Format(standard, diameter.VolumeDesignToUnit(this));

            string unit = diameter.ProcessStreamVolumeUnits();
            string space = func + ", " + unit;

            return space;
        }
        #endregion

        #region Process Design Criteis
        /// <summary>
        /// Writes the design criteria block for this unit: the Equipment, Operating Conditions and
        /// Mass Balance sections, then the reactions. It returns the row after the last one used.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Starts two rows below the given row, the first left blank as a spacer.
            int rowcount = 0;
            rowcount = row;
            rowcount++;

            rowcount++;

            // Section headers are underlined 8 pt Segoe UI in column 1, with values in column 3
            // and units in column 4.
            pdc.Cells[rowcount, 1].Font = new Font("Segoe UI", (8), FontStyle.Underline);
            pdc.Cells[rowcount, 1].Text = "Equipment";
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Type";
            // An empty equipment type is filled from processType and stays on the element.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }
            pdc.Cells[rowcount, 3].Text = this.equipmentType;
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Number of units";
            // Number of units is written as text.
            pdc.Cells[rowcount, 3].Text = this.numberOf.ToString();
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Agitation";
            pdc.Cells[rowcount, 3].Text = this.AgitationEquipment.ToString();
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[rowcount, 3].Text = this.heatTransferEquipment.ToString();
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Volume";
            pdc.Cells[rowcount, 3].Text = this.Volume.Volume;
            pdc.Cells[rowcount, 4].Text = this.Volume.Unit;
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Volume Utilisation";
            pdc.Cells[rowcount, 3].Text = this.volumeUtilisation.Percentage;
            pdc.Cells[rowcount, 4].Text = this.volumeUtilisation.Unit;
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Materials Of Construction";
            pdc.Cells[rowcount, 3].Text = this.materialsOfConstruction.ToString();
            // The second increment leaves a blank row before the next header.
            rowcount++;

            rowcount++;

            pdc.Cells[rowcount, 1].Font = new Font("Segoe UI", (8), FontStyle.Underline);
            pdc.Cells[rowcount, 1].Text = "Operating Conditions";

            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Temperature";
            pdc.Cells[rowcount, 3].Text = this.Temperature.Temperature;
            pdc.Cells[rowcount, 4].Text = this.Temperature.Unit;
            rowcount++;
            pdc.Cells[rowcount, 1].Text = "Pressure";
            pdc.Cells[rowcount, 3].Text = this.Pressure.Pressure;
            pdc.Cells[rowcount, 4].Text = this.Pressure.Unit;
            rowcount++;

            // A blank row separates the operating conditions from the mass balance header.
            rowcount++;
            pdc.Cells[rowcount, 1].Font = new Font("Segoe UI", (8), FontStyle.Underline);
            pdc.Cells[rowcount, 1].Text = "Mass Balance";

            double evaporationRateValue;
            // An unparsable evaporation rate counts as zero, so its row is left out.
            double.TryParse(this.evaporationRate.EvaporationRate, out evaporationRateValue);
            // A zero rate also leaves the row out.
            if (evaporationRateValue != 0)
            {
                rowcount++;
                pdc.Cells[rowcount, 1].Text = "Evaporation Rate";
                pdc.Cells[rowcount, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[rowcount, 4].Text = this.evaporationRate.Unit;
            }
            // Right alignment covers rows from the given row through the last one written, before
            // the reaction rows are added.
            for (int i = row; i <= rowcount; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }
          
            // The reaction writer returns the last row it used; one more row is added so the next
            // unit starts below it.
            rowcount=reactionExtList.WriteReactionsPDC(rowcount,pdc,reactionExtList.ReactionList);
            // Adds one row after the reactions so the next unit starts below them.
            rowcount++;
            return rowcount;
        }
        #endregion
        #endregion

        #region unused code

        /// <summary>
        /// Returns false so the element offers no text editing.
        /// </summary>
        public override bool CanEditText()
		{
			return false;
		}

		#endregion
    }
}
