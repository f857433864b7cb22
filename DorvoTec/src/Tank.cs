using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for TCycadTank.
	/// </summary>
	[Serializable]
	[CustomElementType("Tank", "Robin", "Deprecated")]
	[Description("Tank")]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(DorvoTec.CycadElementTypeConverter))]
	public class Tank : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IShaftWork, IVolume, IEvaporationRate, IProcessUnitDynamic , IDataPointContainer
	{
		#region fields

		/// <summary>
		/// When true, DrawShape fills and outlines the bounding rectangle with Text centred in it
		/// and returns before any vessel detail. PositionConnectionPoints then moves four points to
		/// the block edges and returns before heat-transfer points are placed or removed.
		/// </summary>
		private bool drawAsBlock;
		/// <summary>
		/// Held only for the ReactionSingle property; it is neither written by SerializeObjectInfo
		/// nor copied by CloneInternals.
		/// </summary>
		private Reaction reactionSingle;
		/// <summary>
		/// Stays null on a new tank. DeserializeObjectInfo creates it only when the archive lists
		/// at least one heat-transfer point, and SerializeObjectInfo writes a count of 0 while it
		/// is null.
		/// </summary>
		private ConnectionPointCollection heatTransferPoints;
		/// <summary>
		/// Built with this tank as its owner; the default constructor seeds it with designpt, and
		/// deserialization refills it from the archive's design point list.
		/// </summary>
		private ConnectionPointCollection designPoints;
		private ConnectionPointCollection dataPoints;
		/// <summary>
		/// Yellow drag handle for the equipment tag, created on the first BuildControlPoints call.
		/// Its position is not kept on the handle; GetElementPointLocationCallback answers it from
		/// pTagControlPointLocation.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Equipment tag position relative to BoundingRectangle.Center. This is the value that
		/// survives moves and resizes: OnSizePositionChanged adds it to the new centre to rebuild
		/// pTagControlPointLocation.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// Agitator count, set through AgitatorNumberOf and stored in the archive right after
		/// agitatorTag.
		/// </summary>
		private int agitatorNumberOf;
		/// <summary>
		/// Green, medium-size drag handle for the agitator tag, created lazily in the same way as
		/// pTagControlPoint.
		/// </summary>
		private ControlPoint pAgTagControlPoint;
		/// <summary>
		/// Agitator tag position relative to Location rather than to the centre;
		/// OnSizePositionChanged and MoveElementPointCallback both measure it from Location.
		/// </summary>
		private Point2D pAgTagControlPointOffset;
		private bool active = true;
		/// <summary>
		/// Fraction sent to the second outlet, exposed as SplitToSecondOutlet and written as the
		/// flash fraction by XmlProcessUnit; it is read only from archives above build 2.0.0.10.
		/// </summary>
		private ValueAndPercentage flash = new ValueAndPercentage();
		/// <summary>
		/// Caption returned by VapourLiquidEquilibria, the property that opens the vapour-liquid
		/// editor; it is not part of the archive.
		/// </summary>
		private string vleEditor = "Vapour Liquid Equilibria";
		/// <summary>
		/// Caption returned by the read-only Reactions property, which opens the reactions editor;
		/// the reaction data itself lives in reactionExtList.
		/// </summary>
		private string reactions = "Reactions";
		/// <summary>
		/// Exposed as ReactorModel and stored in the archive as a short.
		/// </summary>
		private eReactorModel reactorModel = eReactorModel.Extent;
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Component list shared by reference: the ComponentsList setter hands the same list to
		/// heatingFluid and heatTransfer, and OnAddToDiagram hands it to designpt.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		private PowerAndUnit motorPower = new PowerAndUnit();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
		private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
		private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		/// <summary>
		/// Selects no heat-transfer points, coil points or jacket points in both
		/// PositionConnectionPoints and DrawShape; the HeatTransfer getter overwrites it from the
		/// heatTransfer object.
		/// </summary>
		private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private CompositionSelection heatingFluid = new CompositionSelection();
		private CompositionSelection coolingFluid = new CompositionSelection();
		private EnergyLoss heatloss = new EnergyLoss();
		private HeatTransfer heatTransfer = new HeatTransfer();
		private Shaftwork shaftWork = new Shaftwork();
		/// <summary>
		/// Mass-balance streams in and out, exposed without change events as MBStreamIn and
		/// MBStreamOut; archives carry them only above build 1.0.0.9.
		/// </summary>
		private MassBalanceStream mbStreamIn = new MassBalanceStream();
		private MassBalanceStream mbStreamOut = new MassBalanceStream();
		/// <summary>
		/// Result text set through Performance; it is not stored in the archive.
		/// </summary>
		private string performance = "";
		/// <summary>
		/// The five inlets are all anchored at the centre, and PositionConnectionPoints spreads
		/// them sideways by X offsets from that anchor. None of these fixed points is in
		/// ConnectionPoints until OnAddToDiagram adds them on first placement.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Inlet1");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Inlet2");
		private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Inlet3");
		private ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Inlet4");
		private ConnectionPoint input5 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Inlet5");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.RightBottom, "Main Outlet");
		private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.RightMiddle, "Gas In");
		private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.CenterTop, "Vent");
		/// <summary>
		/// Also the first member of designPoints. DeserializeObjectInfo replaces this reference
		/// with the design point read from the archive.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.CenterBottom, "Design Point");
		/// <summary>
		/// Not added at placement: PositionCoilPoints and PositionJacketPoints add these points to
		/// ConnectionPoints, and RemoveHeatTransferPoints takes them out. The fields keep the
		/// objects so they can be added again, and after loading they are re-pointed at the
		/// matching points already in ConnectionPoints.
		/// </summary>
		private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.LeftBottom, "Heat Transfer Inlet");
		private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.LeftBottom, "Heat Transfer Outlet");
		/// <summary>
		/// Named "Outlet2"; PositionConnectionPoints offsets it by a quarter of the height in each
		/// direction from its top-centre anchor.
		/// </summary>
		private ConnectionPoint flashOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.CenterTop, "Outlet2");
		/// <summary>
		/// Data point anchored at the lower left and moved 0.5 inch in negative Y by
		/// PositionConnectionPoints; it is read from the archive only above build 2.0.0.11.
		/// </summary>
		private DataPoint datapt = new DataPoint(ConnectionPointType.Input, ElementPointPositionType.LeftBottom, "Data Point");
		/// <summary>
		/// Stays -1 until an ID is assigned through ProcessUnitID.
		/// </summary>
		private int processUnitID = -1;
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;
		/// <summary>
		/// A starting value only; OnAddToDiagram overwrites it on first placement with the bounding
		/// centre plus pTagControlPointOffset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
		private string agitatorTag = "";
		private Point2D pAgTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
		private int numberOf = 1;

		#endregion

		#region constructor, clone and serialization

		public Tank() : base()
		{
			// A 0.75 mm outline is set on the element style; CloneInternals copies the whole
			// style, so a copy keeps whatever weight the original has at that moment.
			LineWeight lwt = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.Millimeters)); 
			this.Style.OutlineProperties.Weight = lwt;
			Size2D size = new Size2D(new Point2D (new MeasurementUnit(1.25, MeasurementUnitType.Inches), new MeasurementUnit(1.5, MeasurementUnitType.Inches)));
			// The design and data point collections exist from construction, each holding its
			// single point, so DesignPoints and Datapoints are not null on a new tank. The archive
			// constructor skips this step, which is why DeserializeObjectInfo creates designPoints
			// itself when the archive leaves it null.
			this.designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0) 
			{
				this.designPoints.Add(this.designpt);
			}

            this.dataPoints = new ConnectionPointCollection(this);
            if (Datapoints.Count == 0) 
            {
                this.dataPoints.Add(this.datapt);
            }

        }

		/// <summary>
		/// Used when loading. Field initializers still run before the base archive constructor, so
		/// any value an older archive lacks keeps its default from the field declarations.
		/// </summary>
		[Description("Constructor.")]
		protected Tank(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		/// <summary>
		/// The write order here must match DeserializeObjectInfo read for read, because the archive
		/// carries no field names. New values are appended at the end and the build number raised,
		/// so the reader can gate them the way it gates flash and datapt.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo (archive);

            byte versionMajor = 2;
			byte versionMinor = 0;
			byte versionRevision = 0;
			byte versionBuild = 12;

			archive.WriteVersion(versionMajor, versionMinor, versionRevision, versionBuild);

			archive.WriteObject(this.reactionExtList);

			archive.WriteObject(this.volume);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			archive.WriteObject(this.volumeUtilisation);

			// Enums are written as short values, so the archive holds their numbers and not their
			// names.
			archive.Write ((short)this.energyBalance);
			archive.Write ((short)this.reactorModel);
			archive.Write ((short)this.designMode);
	
			archive.Write (this.processUnitID);
			archive.Write (this.equipmentTag);
			archive.Write (this.equipmentDescription);
			archive.Write (this.processType);

			archive.Write ((short)this.heatTransferEquipment);
			archive.WriteObject(this.heatTransferDuty);

			archive.WriteObject(this.evaporationRate);
			archive.Write ((short)this.lid);
			archive.Write ((short)this.bottom);
			archive.Write ((short)this.agitationEquipment);
			
			archive.Write ((short)this.materialsOfConstruction);

			// A null collection is written as a count of 0, so the reader creates no collection
			// and reads no points.
			if (this.heatTransferPoints == null)
			{
				archive.Write (0);
			}
			else 
			{
				archive.Write (this.heatTransferPoints.Count);
				for (int i = 0; i < this.heatTransferPoints.Count; i++)
				{
					archive.WriteObject((HeatTransferPoint)this.heatTransferPoints[i]);
				}
			}

			if (this.designPoints == null)
			{
				archive.Write (0);
			}
			else 
			{
				// Each design point is written, then designpt once more on its own; the reader
				// takes the list and then the standalone point in the same order.
				archive.Write (this.designPoints.Count);
				for (int i = 0; i < this.designPoints.Count; i++)
				{
					archive.WriteObject((DesignPoint)this.designPoints[i]);
				}
			}
			archive.WriteObject(this.designpt);

			// Only the tag location is written; the reader rebuilds pTagControlPointOffset from
			// it.
			DomSerializationHelper.WritePoint2D (archive, this.pTagControlPointLocation);

			archive.WriteObject(this.heatloss);
			archive.WriteObject(this.heatTransfer);
			archive.WriteObject(this.shaftWork);

			archive.Write (this.numberOf);

			archive.Write (this.agitatorTag);
			archive.Write (this.agitatorNumberOf);

			DomSerializationHelper.WritePoint2D (archive, this.pAgTagControlPointLocation);

			archive.Write (this.drawAsBlock);
			archive.Write (this.equipmentType);

			archive.Write (this.active);

			archive.WriteObject (this.mbStreamIn);
			archive.WriteObject (this.mbStreamOut);

			archive.WriteObject(this.flash);

			archive.WriteObject(this.datapt);
        }

		/// <summary>
		/// Reads back what SerializeObjectInfo writes, using the archive's build number to decide
		/// which optional values are present. Values that are absent keep the defaults from the
		/// field declarations.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo (archive);

			int versionBuild = archive.ReadVersion(2, 0, 0, 12);

			if (versionBuild < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int count = archive.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}
			}
			else 
			{
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}

			this.volume = archive.ReadObject() as VolumeAndUnit;
			if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.motorPower = archive.ReadObject() as PowerAndUnit;
			}
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;
			this.volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
			if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
			}

			this.energyBalance = (eEnergyBalance)(short)archive.ReadInt32();

			this.reactorModel = (eReactorModel)(short)archive.ReadInt32();
			this.designMode = (eDesignMode)(short)archive.ReadInt32();
	
			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();

			this.heatTransferEquipment = (eHeatTransferEquipment)(short)archive.ReadInt32();
			if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
			}
			this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			
			if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
			}
			this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			this.lid = (eLid)(short)archive.ReadInt32();
			this.bottom = (eBottom)(short)archive.ReadInt32();
			this.agitationEquipment = (eAgitatorType)(short)archive.ReadInt32();
			
			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)(short)archive.ReadInt32();

			int count1 = 0;

			// The heat-transfer point count comes first, and the collection is created only when
			// that count is above zero.
			count1 = archive.ReadInt32();

			if ((this.heatTransferPoints == null) && (count1 > 0))
			{
				this.heatTransferPoints = new ConnectionPointCollection(this);
			}
			if (heatTransferPoints != null)
			{
				for (int i = 0; i < count1; i++)
				{
					HeatTransferPoint HXpt = archive.ReadObject() as HeatTransferPoint;
					if ((heatTransferPoints != null) && (HXpt != null))
					{
						this.heatTransferPoints.Add(HXpt); 
					}
					else 
					{
						// A point that does not read as a HeatTransferPoint is reported in a
						// message box and skipped; the loop still reads the rest of the count.
						System.Windows.Forms.MessageBox.Show("HXpt is null!");
					}
				}
			}

			// The restored heat transfer points are the ones the redraw moves and removes.
			foreach (ConnectionPoint cp in this.ConnectionPoints)
				if (cp is HeatTransferPoint && cp.Type == ConnectionPointType.Input)
					this.heatTransferPtIn = (HeatTransferPoint)cp;
				else if (cp is HeatTransferPoint)
					this.heatTransferPtOut = (HeatTransferPoint)cp;

			count1 = 0;
			if (versionBuild != DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				count1 = archive.ReadInt32();

				if ((this.designPoints == null) && (count1 > 0))
				{
					this.designPoints = new ConnectionPointCollection(this);
				}
				if (designPoints != null)
				{
					for (int i = 0; i < count1; i++)
					{
						// Each listed point becomes designpt in turn and is added; the standalone
						// read that follows then replaces designpt again.
						designpt = archive.ReadObject() as DesignPoint;
						if (designPoints != null)
						{
							this.designPoints.Add(this.designpt);
						}
					}
				}
			}
			// When no list was read, designPoints is still null here because the archive
			// constructor does not run the default constructor's setup, so the collection is
			// created here and seeded with the standalone point.
			this.designpt = archive.ReadObject() as DesignPoint;
			if (this.designPoints == null)
			{
				this.designPoints = new ConnectionPointCollection(this);
				if (this.designpt != null)
				{
					this.designPoints.Add(this.designpt);	
				}
			}

			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tags' offsets from the tank are not written: they are taken back from the places
			// read, from the references OnSizePositionChanged places them from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

			if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatingFluid = archive.ReadObject() as CompositionSelection;
			}
			if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.coolingFluid = archive.ReadObject() as CompositionSelection;
			}

			if (versionBuild == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
				this.heatTransfer = archive.ReadObject() as HeatTransfer;

			}

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.shaftWork = archive.ReadObject() as Shaftwork;
			}

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.numberOf = archive.ReadInt32();
			}

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				this.agitatorTag = archive.ReadString();
				this.agitatorNumberOf = archive.ReadInt32();

				this.pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			}
			else if (versionBuild < DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				pAgTagControlPointLocation.X = this.BoundingRectangle.Center.X;
				pAgTagControlPointLocation.Y = this.BoundingRectangle.Center.Y;
			}
			// The agitator offset is measured from Location, matching OnSizePositionChanged, which
			// adds it back to Location after each move.
			this.pAgTagControlPointOffset = new Point2D(this.pAgTagControlPointLocation - this.Location);

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				this.equipmentType = archive.ReadString();
			}

			if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				this.active = archive.ReadBoolean();
			}
            if (versionBuild > DottedVersion.BuildVersion(1, 0, 0, 9))
            {
				this.mbStreamIn = archive.ReadObject () as MassBalanceStream;
				this.mbStreamOut = archive.ReadObject () as MassBalanceStream;
            }

			if (versionBuild > DottedVersion.BuildVersion(2, 0, 0, 10))
			{
				this.flash = archive.ReadObject() as ValueAndPercentage;
			}

			if (versionBuild > DottedVersion.BuildVersion(2, 0, 0, 11))
			{
				this.datapt = archive.ReadObject() as DataPoint;
			}
        }

		/// <summary>
		/// Copies the tank-specific state onto a copy made by the base class. Value holders that
		/// offer Clone are cloned, so the copy can be edited without changing this tank, while
		/// enums, strings and numbers are assigned. Several values go through property setters,
		/// which raise change events and invalidate the copy just as user edits do.
		/// </summary>
		protected override void CloneInternals(IxdaLio.CycadDOM.BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// A copy of any other type gets only the base internals.
			if (!(shallowCopy is Tank))
			{
				return;
			}
             (shallowCopy as Tank).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			(shallowCopy as Tank).Volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as Tank).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as Tank).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as Tank).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();

			(shallowCopy as Tank).EnergyBalance = this.energyBalance;
			(shallowCopy as Tank).reactorModel = this.reactorModel;
			(shallowCopy as Tank).designMode = this.designMode;
			(shallowCopy as Tank).equipmentTag = this.equipmentTag;
			(shallowCopy as Tank).equipmentDescription = this.equipmentDescription;
			(shallowCopy as Tank).ProcessType = this.processType;

			(shallowCopy as Tank).heatTransferEquipment = this.heatTransferEquipment;
			(shallowCopy as Tank).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
			(shallowCopy as Tank).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as Tank).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();

			(shallowCopy as Tank).Style = (Style)(this.Style.Clone());
			(shallowCopy as Tank).heatingFluid = (CompositionSelection)this.heatingFluid.Clone();
			(shallowCopy as Tank).coolingFluid = (CompositionSelection)this.coolingFluid.Clone();
			(shallowCopy as Tank).lid = this.lid;
			(shallowCopy as Tank).bottom = this.bottom;
			(shallowCopy as Tank).Size = this.Size;
			(shallowCopy as Tank).AgitationEquipment = this.agitationEquipment;
			(shallowCopy as Tank).NumberOf = this.numberOf;
			(shallowCopy as Tank).EquipmentType = this.equipmentType;

			(shallowCopy as Tank).HeatLoss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as Tank).HeatTransfer = (HeatTransfer)this.heatTransfer.Clone();
			(shallowCopy as Tank).ShaftWork = (Shaftwork)this.shaftWork.Clone();
			
			(shallowCopy as Tank).NumberOf = this.numberOf;

			(shallowCopy as Tank).DrawAsBlock = this.drawAsBlock;
			(shallowCopy as Tank).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as Tank).pTagControlPointOffset = this.pTagControlPointOffset;

			(shallowCopy as Tank).AgitatorTag = this.agitatorTag;
			(shallowCopy as Tank).AgitatorNumberOf = this.agitatorNumberOf;
			(shallowCopy as Tank).pAgTagControlPointLocation = this.pAgTagControlPointLocation;
			(shallowCopy as Tank).pAgTagControlPointOffset = this.pAgTagControlPointOffset;

			(shallowCopy as Tank).flash = (ValueAndPercentage) this.flash.Clone();

		}
		#endregion

		#region properties


		/// <summary>
		/// The name shown for this element type is fixed; it does not follow EquipmentType.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return "Tank"; }
		}


		[Browsable(false)]
		public override string Description
		{
			get { return "Tank"; }
		}


		/// <summary>
		/// Shadows the base Text to add attributes and change events; the text is drawn inside the
		/// rectangle when DrawAsBlock is on. The events and the invalidation run only when the
		/// value actually changes.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true),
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
					this.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);
				}
			}
		}


		/// <summary>
		/// Connection points are moved as soon as the flag changes, because block mode anchors
		/// gasIn, input5, input4 and output1 on the rectangle's edges instead of using the vessel
		/// layout.
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement()]
		public bool DrawAsBlock
		{
			get
			{
				return this.drawAsBlock;
			}
			set 
			{
				if (this.drawAsBlock != value)
				{
					RaisePropertyChangingEvent("DrawAsBlock");
					this.drawAsBlock = value;
					this.PositionConnectionPoints();
					this.Invalidate();
					RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}


		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true),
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
					this.RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}


		[Category("Appearance")]
		[Description("Style")]
		[CycadElement()]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set 
			{
				// The comparison uses this.Style, which returns base.Style, so assigning the same
				// Style object does nothing.
				if (this.Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}


		[Category("Appearance")]
		[Description("Size")]
		[CycadElement()]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			set 
			{
				// Unlike most setters here, this one raises the changed event before calling
				// Invalidate.
				if (base.Size != value)
				{
					this.RaisePropertyChangingEvent("Size", true);
					base.Size = value;
					this.RaisePropertyChangedEvent("Size", true);
					this.Invalidate();
				}
			}
		}


		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement()]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}


		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement()]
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
					this.RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}


		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement()]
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
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		public DataPoint Datapoint
		{
			get
			{
				return this.datapt;
			}
			set
			{
				// Only the field is replaced; the point already held in Datapoints and
				// ConnectionPoints stays there.
				if (this.datapt != value)
				{
					this.datapt = value;
				}
			}
		}

		[Category("Process Unit")]
		public ConnectionPointCollection Datapoints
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



		[Category("EnergyBalance")]
		[CycadElement()]
		[Description("Set the information required in order to calculate the heat transfer to the equipment.")]
		public HeatTransfer HeatTransfer
		{
			get
			{
				// Reading this property also copies the equipment choice from the HeatTransfer
				// object into heatTransferEquipment and invalidates the tank. The next draw
				// therefore shows coils, a jacket or nothing according to that object, and a
				// property grid reading the value is enough to cause this.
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
					this.Invalidate();
					RaisePropertyChangedEvent("HeatTransfer");
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement()]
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
					this.Invalidate();
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement()]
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
					this.Invalidate();
					RaisePropertyChangedEvent("ShaftWork");
				}
			}
		}

		[Category("Process Unit")]
		[Browsable(false)]
		public ArrayList ComponentsList
		{

			get
			{
				return this.componentsList;
			}
			set
			{
				// The new list is shared with the heating fluid and heat-transfer objects, not
				// copied. The design point receives it only in OnAddToDiagram, so a list set after
				// placement does not reach designpt.
				this.componentsList = value;
				if (heatingFluid != null)
					heatingFluid.ComponentList = value;
				if (heatTransfer != null)
					heatTransfer.ComponentList = value;
			}
		}


		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				// Both branches return the field, so the getter yields null exactly when the field
				// is null.
				if (this.selectedList != null)
				{
					return this.selectedList;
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
					RaisePropertyChangingEvent("Selected", true);
					this.selectedList = value;
					RaisePropertyChangedEvent("Selected", true);
				}
			}
		}

		[Category("HeatTransfer")]
		[Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public CompositionSelection HeatingFluid
		{
			get
			{
				return this.heatingFluid;
			}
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

		[Category("HeatTransfer")]
		[Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public CompositionSelection CoolingFluid
		{
			get
			{
				return this.coolingFluid;
			}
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

		#region public Properties

		/// <summary>
		/// Use Active to set whether this unit will be calculated
		/// </summary>
		[Description("Set whether the unit is to be calculated.")]
		[CycadElement()]
		[Category("Calculation")]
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

		/// <summary>
		/// The unique ID, set automatically in a process
		/// </summary>
        [Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement()]
		public int ProcessUnitID
		{
			get 
			{
				return this.processUnitID;
			}
			set 
			{
				// The ID is set without change events; the property grid shows it read-only.
				if (this.processUnitID != value)
				{
					this.processUnitID = value;
				}
			}
		}


		/// <summary>
		/// Get or set the Process Type
		/// </summary>
        [Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		public string ProcessType
		{
			// The type is taken from the second dot-separated part of ToString(); with a type name
			// such as "DorvoTec.Tank" this yields "Tank". A string without a dot would
			// make parts[1] throw.
			get 
			{		
				string s = this.ToString();
				string[] parts = new string[]{"",""};
				parts = s.Split(new char[]{'.'});
				this.processType = parts[1];
				return this.processType;
			}
			set 
			{
				// A stored value lasts only until the getter runs, because the getter recomputes
				// it from ToString(). XmlProcessUnit and EquipmentList read the field directly and
				// see whichever value was stored last.
				if (this.processType != value)
				{
					this.processType = value;
				}
			}
		}


		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentTag
		{
			get 
			{
				return this.equipmentTag;
			}
			set 
			{
				if (this.equipmentTag != value)
				{
					this.equipmentTag = value;
					// The whole page is invalidated, not just the element, because the tag is
					// drawn at its own point, which can lie outside the tank's bounds.
					Page.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentType
		{
			get 
			{
				return this.equipmentType;
			
			}
			set 
			{
				if (this.equipmentType != value)
				{
					this.equipmentType = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentDescription
		{
			get 
			{
				return this.equipmentDescription;
			}
			set 
			{
				if (this.equipmentDescription != value)
				{
					this.equipmentDescription = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string AgitatorTag
		{
			get 
			{
				return this.agitatorTag;
			}
			set 
			{
				if (this.agitatorTag != value)
				{
					// The new tag is kept only while some agitation equipment is selected. With
					// None the value is dropped, but the element is still redrawn.
					if (this.AgitationEquipment != eAgitatorType.None)
					{
						this.agitatorTag = value;
					}
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Number of pieces of equipment this symbol represents
		/// </summary>
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		[CycadElement()]
		public int AgitatorNumberOf
		{
			get 
			{
				return this.agitatorNumberOf;
			}
			set 
			{
				// Unlike most setters, this one raises events even when the value is unchanged.
				RaisePropertyChangingEvent("Agitator Number Of", false);
				this.agitatorNumberOf = value;
				RaisePropertyChangedEvent("Agitator Number Of", false);
			}
		}

		
		/// <summary>
		/// The position of the equipment tag in pageunits
		/// </summary>
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return this.pTagControlPointLocation;				
			}
			set 
			{
				Point2D p = value;
				if (this.pTagControlPointLocation != p)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					// Besides the property events, this change is wrapped in size/position events,
					// unlike the agitator tag setter below. Callers that drag the tag must update
					// pTagControlPointOffset first, as MoveElementPointCallback does, because
					// later moves rebuild the location from that offset.
					this.RaiseSizePositionChangingEvent();
	
					this.pTagControlPointLocation = p;
	
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}


		/// <summary>
		/// The position of the agitator tag in pageunits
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
				Point2D p = value;
				if (this.pAgTagControlPointLocation != p)
				{
					// Only property events are raised here, with no size/position notification.
					this.RaisePropertyChangingEvent("pAgTagControlPoint");
	
					this.pAgTagControlPointLocation = p;
	
					this.RaisePropertyChangedEvent("pAgTagControlPoint");
				}
			}
		}


		/// <summary>
		/// Returns the by-value cloned collection of control points maintained on this element
		/// </summary>
		/// <returns>Returns collection of the cloned points.</returns>
		protected override ControlPointCollection BuildControlPoints()
		{
			// The two tag handles are created once and added to the base points; later calls add
			// the same handles because the fields are already set.
			ControlPointCollection points = base.BuildControlPoints(); 

			if( this.pTagControlPoint == null)
			{
				this.pTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = Color.Yellow;
			}
			points.Add(this.pTagControlPoint);

			if( this.pAgTagControlPoint == null)
			{
				this.pAgTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
				this.pAgTagControlPoint.FillColor = Color.Green;
				this.pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Medium;
			}
			points.Add(this.pAgTagControlPoint);

			return points;
		}

		/// <summary>
		/// Determines whether the GetElementPointLocationCallback methode is supported by the element.
		/// </summary>
		/// <param name="elementPoint">The ElementPoint instance that is to be tested.</param>
		/// <returns>true if the GetElementPointLocationCallback methode is supported by the element, otherwise false.</returns>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Claiming the two tag handles makes the base class ask this element for their
			// locations and moves; all other points go to the base implementation.
			if( elementPoint == this.pTagControlPoint)
			{
				return true;
			}

			if( elementPoint == this.pAgTagControlPoint)
			{
				return true;
			}
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// Returns the location, in world coordinates, in millimeters of the ElementPoint instance.
		/// </summary>
		/// <param name="elementPoint">The ElementPoint instance that is to be located.</param>
		/// <returns>A Point instance expressing the location of the ElementPoint instance.</returns>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			Point2D p = new Point2D(
				this.BoundingRectangle.Left, 
				this.BoundingRectangle.Bottom
				);
			// Tag handles report the stored tag locations; every other point is located by the
			// base class.
			if( elementPoint == this.pTagControlPoint)
			{
				return pTagControlPointLocation;
			}
			if( elementPoint == this.pAgTagControlPoint)
			{
				return this.pAgTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback (elementPoint);
		}

		/// <summary>
		/// Determines whether the MoveElementPointCallback methode is supported by the element
		/// for a specific ElementPoint instance.
		/// </summary>
		/// <param name="elementPoint">The ElementPoint instance that is to be moved.</param>
		/// <param name="offset">An offset value, in world coordinates, specifying the requested amount that shall be applied to the ElementPoint instance.
		/// On return, an offset value, in world coordinates, which specifies what is actually supported by the element.</param>
		/// <param name="allowAdjustingOffset">A boolean value, specifying whether the element is allowed to adjust 
		/// the offset specified in the offset parameter.</param>
		/// <returns>true if moving the point is supported for the element for the specified ElementPoint instance, otherwise false.</returns>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Every point may be moved by the full requested offset; the offset is never adjusted.
			return true;
		}

		/// <summary>
		/// Moves the specified ElementPoint instance by a specified offset.
		/// </summary>
		/// <param name="elementPoint">The ElementPoint instance that is to be moved.</param>
		/// <param name="offset">An offset value, in world coordinates, specifying the amount that shall be applied to the ElementPoint instance.</param>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if ( elementPoint == this.pTagControlPoint)
			{
				// Example: with the tag at the centre plus (0, 1.125) inch and a drag of (0.2, 0)
				// inch, p becomes the centre plus (0.2, 1.125), and that becomes the new stored
				// offset. Points other than the two tag handles are not moved here.
				Point2D p = this.EquipmentTagControlPoint;
				p.Offset((Point2D)offset);

				//	Calculate the offset between the point-position and the centre of the unit. 
				this.pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;

				this.EquipmentTagControlPoint = p;
			}
			if ( elementPoint == this.pAgTagControlPoint)
			{
				Point2D p = this.AgitatorTagControlPoint;
				p.Offset((Point2D)offset);

				//	Calculate the offset between the point-position and the location of the unit. 
				this.pAgTagControlPointOffset.X = p.X - this.Location.X;
				this.pAgTagControlPointOffset.Y = p.Y - this.Location.Y;

				this.AgitatorTagControlPoint = p;
			}
		}


		/// <summary>
		/// Raises the OnAddToPage notification event of the element.
		/// </summary>
		/// <param name="document">A reference to the Document object in which the element has been added.</param>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);

			// The design point receives the current component list each time the tank is added to
			// a diagram.
			this.designpt.ComponentsList = this.componentsList;

			// An empty ConnectionPoints marks a first placement. A tank whose points are already
			// present does not get them a second time and keeps its tag locations.
			bool firstPlacement = (this.ConnectionPoints.Count == 0);
			if (firstPlacement)
			{
				this.ConnectionPoints.Add(this.input1);	
				this.ConnectionPoints.Add(this.input2);	
				this.ConnectionPoints.Add(this.input3);
				this.ConnectionPoints.Add(this.input4);
				this.ConnectionPoints.Add(this.input5);
				this.ConnectionPoints.Add(this.output1);	
				this.ConnectionPoints.Add(this.gasIn);
				this.ConnectionPoints.Add(this.gasOut);
				this.ConnectionPoints.Add(this.designpt); 
				this.ConnectionPoints.Add(this.flashOut);
                this.ConnectionPoints.Add(this.datapt);
			}


			Point2D pdTag = this.BoundingRectangle.Center;
			// The equipment tag starts 1.5 half-heights below the centre, that is three quarters
			// of the height. For a 1.5 inch tall tank that is 1.125 inches down. A pasted copy
			// keeps the offsets it was copied with.
			if (firstPlacement)
			{
				if (this.pTagControlPointOffset == new Point2D())
					this.pTagControlPointOffset.Y += ((BoundingRectangle.Height / 2) * 1.5);
				pdTag.Offset(this.pTagControlPointOffset);
				this.pTagControlPointLocation = pdTag;
			}
			else
			{
				this.pTagControlPointOffset.X = this.pTagControlPointLocation.X - pdTag.X;
				this.pTagControlPointOffset.Y = this.pTagControlPointLocation.Y - pdTag.Y;
			}

			Point2D pAgTag = this.BoundingRectangle.Center;
			if (firstPlacement)
			{
				// The agitator tag starts two half-heights (one full height) below the centre,
				// which is 1.5 inches for a 1.5 inch tall tank.
				if (this.pAgTagControlPointOffset == new Point2D())
					this.pAgTagControlPointOffset.Y += ((BoundingRectangle.Height / 2) * 2);
				pAgTag.Offset( this.pAgTagControlPointOffset);
				this.pAgTagControlPointLocation = pAgTag;
			}
			else
			{
				// Otherwise the offset is re-derived from the saved location against Location, the
				// reference OnSizePositionChanged adds it back to.
				this.pAgTagControlPointOffset.X = this.pAgTagControlPointLocation.X - this.Location.X;
				this.pAgTagControlPointOffset.Y = this.pAgTagControlPointLocation.Y - this.Location.Y;
			}

			// This runs after the points are added, so the layout and the heat-transfer add/remove
			// act on the filled collection.
			this.PositionConnectionPoints();

		}


		/// <summary>
		/// Raises the OnSizePositionChanged event.
		/// </summary>
		/// <param name="e">An EventArgs class that contains information about the event.</param>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);

			// A size still in pixels is replaced by the default 1.25 by 1.5 inch size. base.Size
			// is set directly, so the shadowing setter's change events are not raised.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.25, MeasurementUnitType.Inches), new MeasurementUnit(1.5, MeasurementUnitType.Inches));
			}

			// Both tags follow the tank by re-adding their offsets: the equipment tag to the new
			// bounding centre and the agitator tag to the new Location. Example: an offset of (0,
			// 1.125) inch and a centre moved to (3, 2) inch put the equipment tag at (3, 3.125)
			// inch.
			Point2D p = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			p.X += pTagControlPointOffset.X;
			p.Y += pTagControlPointOffset.Y;
			pTagControlPointLocation = p;

			Point2D pAg = new Point2D(this.Location.X, this.Location.Y);
			pAg.X += pAgTagControlPointOffset.X;
			pAg.Y += pAgTagControlPointOffset.Y;
			pAgTagControlPointLocation = pAg;
			
			// The page is redrawn, not only the element, because the tags can sit outside the
			// tank's bounds.
			if (this.Page != null)
			{ 
				this.Page.Invalidate();
			}
			
		}

		/// <summary>
		/// Positions the connection points of the unit
		/// </summary>
		private void PositionConnectionPoints()
		{
			Point2D p = new Point2D(0,0);

			// In block mode four points are pinned to edges of the rectangle with zero offset, and
			// the method returns here. Inputs 1 to 3, gasOut, flashOut and datapt keep their
			// previous offsets, and heat-transfer points are neither placed nor removed.
			if (this.drawAsBlock)
			{
				this.HookConnectionPointsEvents();

				this.gasIn.PositionType = ElementPointPositionType.RightMiddle;
				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				this.gasIn.Offset = new Point2DExtended(p);

				this.input5.PositionType = ElementPointPositionType.LeftMiddle;
				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				this.input5.Offset = new Point2DExtended(p);

				this.input4.PositionType = ElementPointPositionType.LeftBottom;
				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				this.input4.Offset = new Point2DExtended(p);

				this.output1.PositionType = ElementPointPositionType.RightBottom;
				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				this.output1.Offset = new Point2DExtended(p);

				return;
			}
			else
			{
				MeasurementUnit w = new MeasurementUnit();
				// w is a twelfth of the width and spaces the five inlets from their centre anchor.
				// For a 1.25 inch wide tank w is about 0.104 inch, which gives inlet X offsets of
				// about 0.104, 0.408, 0.313, 0.417 and 0.521 inch, since input2 gets an extra 0.2
				// inch. A zero width falls back to w = 0.6 inch.
				w = (this.BoundingRectangle.Width / 2) / 6;
				if (w.Value == 0)
					w = new MeasurementUnit(0.6, MeasurementUnitType.Inches);
     
				
				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X += w;
				if (this.input1 != null)
				{
					this.input1.Locked = false;
					this.input1.Offset = new Point2DExtended(p);
				}

				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0.2, MeasurementUnitType.Inches);
				p.X += (w*2);
				if (this.input2 != null)
				{
					this.input2.Offset = new Point2DExtended(p);
				}

				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X += (w*3);
				if (this.input3 != null)
				{
					this.input3.Offset = new Point2DExtended(p);
				}

				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X += (w*4);
				if (this.input4 != null)
				{
					this.input4.Offset = new Point2DExtended(p);
				}

				
				p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p.X += (w*5);
				if (this.input5 != null)
				{
					this.input5.Offset = new Point2DExtended(p);
				}

				
				// flashOut moves a quarter of the height left and a quarter down from its
				// top-centre anchor; for a 1.5 inch tall tank that is (-0.375, 0.375) inch.
				Point2D q = new Point2D();
				q.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				q.X -= this.BoundingRectangle.Height * 0.25;
				q.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				q.Y += this.BoundingRectangle.Height * 0.25;


				this.flashOut.Offset = new Point2DExtended(q);

				Point2D s = new Point2D();
				s.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				s.Y = new MeasurementUnit(-0.5, MeasurementUnitType.Inches);

				this.datapt.Offset = new Point2DExtended(s);

				// output1 sits 0.375 inch up from its right-bottom anchor, gasIn 0.25 inch up from
				// its right-middle anchor, and gasOut 0.2 inch left of the top centre. These are
				// fixed distances that do not scale with the tank.
				if (this.output1 != null)
				{
					p.X = new MeasurementUnit(-0, MeasurementUnitType.Inches);
					p.Y = new MeasurementUnit(-0.375, MeasurementUnitType.Inches);
					this.output1.Offset = new Point2DExtended(p);
				}
			
				if (this.gasIn != null)
				{
					p.X = new MeasurementUnit(-0, MeasurementUnitType.Inches);
					p.Y = new MeasurementUnit(-0.25, MeasurementUnitType.Inches);
					this.gasIn.Offset = new Point2DExtended(p);
				}
			
				if (this.gasOut != null)
				{
					p.X = new MeasurementUnit(-0.2, MeasurementUnitType.Inches);
					p.Y = new MeasurementUnit(-0, MeasurementUnitType.Inches);
					this.gasOut.Offset = new Point2DExtended(p);
				}
			}

			// Heat-transfer points follow heatTransferEquipment, and any other value leaves them
			// as they are. DrawShape makes the same choice on every draw.
			switch(this.heatTransferEquipment)
			{
				case eHeatTransferEquipment.None:
					this.RemoveHeatTransferPoints();
					break;
				case eHeatTransferEquipment.Coils:
					this.PositionCoilPoints();
					break;
				case eHeatTransferEquipment.Jacket:
					this.PositionJacketPoints();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// heatTransferPtIn and heatTransferPtOut still hold the removed points, so a later coil or
		/// jacket layout adds the same objects back.
		/// </summary>
		private void RemoveHeatTransferPoints()
		{
			for (int n = 0; n <this.ConnectionPoints.Count; n+=1)
			{
				ConnectionPoint cpt = this.ConnectionPoints[n];
				if (cpt is HeatTransferPoint)
				{
					this.ConnectionPoints.Remove(cpt);
				}
			}
		}

		private void PositionCoilPoints()
		{
			Point2D p = new Point2D();
			p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
			p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
			
			Point2D q = new Point2D();
			q.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
			q.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
			
			Point2D r = new Point2D();
			r.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
			r.Y =  new MeasurementUnit(0, MeasurementUnitType.Inches);
			
			MeasurementUnit w = new MeasurementUnit();
			// w is half the width. The inlet sits 7w/16 left and the outlet 7w/16 right of the
			// bottom centre, at the two ends of the coil DrawShape draws: the coil starts at Right
			// - 9w/16, which is centre + 7w/16, and runs seven w/8 arcs left to centre - 7w/16.
			// For a 1.25 inch wide tank that is plus or minus 0.273 inch.
			w = (BoundingRectangle.Right - BoundingRectangle.Left) / 2; 

			if (this.heatTransferPtIn != null )
			{
				q.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				q.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				q.X -= w/2;
				q.X += w / 16;
				this.heatTransferPtIn.Offset = new Point2DExtended(q);
				this.heatTransferPtIn.PositionType = ElementPointPositionType.BottomCenter;

				if (!this.ConnectionPoints.Contains(this.heatTransferPtIn))
				{
					// The name is reset each time the point is added back to ConnectionPoints.
					this.heatTransferPtIn.Name = "Heat Transfer Inlet";
					this.ConnectionPoints.Add(this.heatTransferPtIn);
				}
			}

			if (this.heatTransferPtOut != null )
			{
				r.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
				r.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				r.X += w/2;
				r.X -= w / 16;
				this.heatTransferPtOut.Offset = new Point2DExtended(r);
				this.heatTransferPtOut.PositionType = ElementPointPositionType.BottomCenter;

				if (!this.ConnectionPoints.Contains(this.heatTransferPtOut))
				{
					this.heatTransferPtOut.Name = "Heat Transfer Outlet";
					this.ConnectionPoints.Add(this.heatTransferPtOut);
				}
			}

		}

		private void PositionJacketPoints()
		{
			Point2D p = new Point2D();
			p.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
			p.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
			
			Point2D q = new Point2D();
			q.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
			q.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
			
			Point2D r = new Point2D();
			r.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
			r.Y =  new MeasurementUnit(0, MeasurementUnitType.Inches);
			
						
			MeasurementUnit w = new MeasurementUnit();
			w = (BoundingRectangle.Right - BoundingRectangle.Left) / 2; 

			// Unlike the coil layout, the jacket layout creates the points when the fields are
			// null.
			if (this.heatTransferPtIn == null )
			{
				this.heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.LeftBottom, "Heat Transfer Inlet");
			}
			if (this.heatTransferPtOut == null )
			{
				this.heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.LeftBottom, "Heat Transfer Outlet");
			}
			if (this.heatTransferPtIn != null )
			{
				// The inlet sits w/6 left of the bottom-left corner and the outlet w/6 right of
				// the bottom-right corner, on the jacket lines DrawShape draws at Left - w/6 and
				// Right + w/6. For a 1.25 inch wide tank, w/6 is about 0.104 inch and the rise of
				// w/2 + w/6 is about 0.417 inch.
				q.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				q.X -= w/6;
				q.Y = new MeasurementUnit(-0, MeasurementUnitType.Inches);
				// Both points are raised by w/2 + w/6 from the bottom corners, the lower ends of
				// the jacket lines DrawShape draws.
				q.Y -= w/2;
				q.Y -= w/6;
				
				this.heatTransferPtIn.PositionType = ElementPointPositionType.BottomLeft;
				this.heatTransferPtIn.Offset = new Point2DExtended(q);


				if (!this.ConnectionPoints.Contains(this.heatTransferPtIn))
				{
					this.ConnectionPoints.Add(this.heatTransferPtIn);
				}
			}

			if (this.heatTransferPtOut != null )
			{
				q.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				q.X += w/6;
				q.Y = new MeasurementUnit(-0, MeasurementUnitType.Inches);
				q.Y -= w/2;
				q.Y -= w/6;

				this.heatTransferPtOut.Offset = new Point2DExtended(q);
				this.heatTransferPtOut.PositionType = ElementPointPositionType.BottomRight;

				if (!this.ConnectionPoints.Contains(this.heatTransferPtOut))
				{
					this.ConnectionPoints.Add(this.heatTransferPtOut);
				}
			}
		}


		/// <summary>
		/// Gets a reference to the ConnectionPointCollection instance that holds the connection points
		/// maintained on the element.
		/// </summary>
		[Category("Process Unit")]
		[CycadElement()]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				// Shadowed to add the grid category and the element attribute.
				return base.ConnectionPoints;
			}
		}

		/// <summary>
		/// Number of pieces of equipment this symbol represents
		/// </summary>
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		[CycadElement()]
		public int NumberOf
		{
			get 
			{
				return this.numberOf;
			}
			set 
			{
				// Events fire even when the count is unchanged.
				RaisePropertyChangingEvent("NumberOf", false);
				this.numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		public MassBalanceStream MBStreamIn
		{
			get 
			{
				return this.mbStreamIn;
			}
			// Assigned without change events or a redraw; the same holds for MBStreamOut and
			// Performance.
			set 
			{
				this.mbStreamIn = value;
			}
		}

		public MassBalanceStream MBStreamOut
		{
			get 
			{
				return this.mbStreamOut;
			}
			set 
			{
				this.mbStreamOut = value;
			}
		}
		#region Calcualtion results
		/// <summary>
		/// Indicates whether calculation was successful or return error and warning messages.
		/// </summary>
		public string Performance
		{
			get 
			{
				return performance;
			}
			set 
			{
				performance = value;
			}
		}
		#endregion
		/// <summary>
		/// Gets or sets the DesignPoint, which is used to design the vessel.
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
				// Replaces only the field; the DesignPoints collection and ConnectionPoints keep
				// the point they already hold.
				if (this.designpt != value)
				{
					this.designpt = value;
				}
			}
		}

		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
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
		#region input, output and utility streams
		
		/// <summary>
		/// Sets the calculation mode
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get
			{
				return this.designMode;
			}
			set
			{
				// The mode is stored without change events or a redraw.
				if (this.designMode != value)
				{
					this.designMode = value;
				}
			}
		}

		/// <summary>
		/// public method for setting the flash level, or the flow of material from outlet point 2
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the fraction of the feed material that is split to the second outlet stream (if the second stream exits).")]
		[CycadElement()]
		[InvalidateOnChanged(true)]
		public ValueAndPercentage SplitToSecondOutlet
		{
			get
			{
				return this.flash;
			}
			set
			{
				// The value is stored in flash, which XmlProcessUnit writes as the flash fraction.
				if (this.flash != value)
				{
					RaisePropertyChangingEvent("SplitToSecondOutlet", true);
					this.flash = value;
					RaisePropertyChangedEvent("SplitToSecondOutlet", true);
				}
			}
		}

		#endregion
		#region public reactor member methods
		[Category("Reactions")]
		[Description("The type of reactor model to be used.")]
		public eReactorModel ReactorModel
		{
			get { return this.reactorModel;}
			set 
			{ 
				if (this.reactorModel != value)
				{
					this.reactorModel = value;
				}
			}
		}


		#region reaction member methods
		//!< Accosiate the property editor with the property here
			
		[XmlIgnore]
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true),
		InvalidateOnChanged(true),
		MergableProperty(false),
		CycadElement()]
		[Editor(typeof(UIReactionEventEditor),
			typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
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
				// Both branches return the field, so the result is null exactly when the list is
				// null.
				if (this.reactionExtList != null)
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
					RaisePropertyChangingEvent("ReactionList", true);
					this.reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		#endregion
		#endregion
		#region tank member properties

		[Category("Calculation")]
		[Description("Tank Volume")]
		[Hookable(true),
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
				// Volume raises change events but does not invalidate, unlike Temperature and
				// Pressure.
				if ( volume != value) 
				{
					RaisePropertyChangingEvent("Volume", true);
					volume = value; 
					RaisePropertyChangedEvent("Volume",true);
				}
			}
		}

		[XmlIgnore]
		[Category("Calculation")]
		[Description("Vapour Liquid Equilibria Property Editor")]
		[Hookable(true),
		InvalidateOnChanged(true),
		MergableProperty(false)]
		[Editor(typeof(UIVapourLiquidEventEditor),
			typeof(System.Drawing.Design.UITypeEditor))]
		public string VapourLiquidEquilibria
		{
			get
			{	
				return this.vleEditor;
			}
			// Setting this only changes the caption text.
			set { this.vleEditor = value;}
		}


		/// <summary>
		/// The MaterialsOfConstruction value holds the vessel construction material
		/// </summary>
		[Category("Vessel")]
		[Description("Tank vessel materials of construction")]
		[Hookable(true),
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
				if (this.materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					this.materialsOfConstruction = value; 
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}
		
		/// <summary>
		/// The Temperature instance maintains information about the Temperature at which the
		/// tank will operate.
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Tank Temperature")]
		[Hookable(true),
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
				if ( temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		/// <summary>
		/// The Pressure instance maintains information about the Pressure at which the
		/// tank will operate.
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Tank Pressure")]
		[Hookable(true),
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
				if ( pressure != value) 
				{
					RaisePropertyChangingEvent("Pressure", true);
					pressure = value; 
					this.Invalidate();
					RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		
		[Category("EnergyBalance")]
		[CycadElement()]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return energyBalance;
			}
			set
			{
				if (this.energyBalance != value)
				{
					RaisePropertyChangingEvent("EnergyBalance");
					this.energyBalance = value;
					this.Invalidate();
					RaisePropertyChangedEvent("EnergyBalance");
				}
			}

		}


		[Category("Equipment")]
		[CycadElement()]
		public eAgitatorType AgitationEquipment
		{
			get
			{
				return agitationEquipment;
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

		public eHeatTransferEquipment HeatTransferEquipment
		{
			get 
			{
				return heatTransferEquipment;
			}
			set 
			{
				if (this.heatTransferEquipment != value)
				{
					// The new equipment takes effect on the next draw, where DrawShape places or
					// removes the heat-transfer points. The HeatTransfer getter may overwrite this
					// value again from its object.
					RaisePropertyChangingEvent("Heat Transfer Equipment");
					this.heatTransferEquipment = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Heat Transfer Equipment");
				}
			}
		}

		[Category("Calculation")]
		[CycadElement()]
		public EvaporationRateAndUnit EvaporationRate
		{
			get
			{
				return evaporationRate;
			}
			set
			{
				// The rate is stored without change events.
				if (this.evaporationRate != value)
				{
					this.evaporationRate = value;
				}
			}

		}


		[Category("EnergyBalance")]
		[CycadElement()]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				return heatTransferDuty;
			}
			set
			{
				if (this.heatTransferDuty != value)
				{
					RaisePropertyChangingEvent("HeatTransferDuty");
					this.heatTransferDuty = value;
					this.Invalidate();
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}

		}

		[Category("Equipment")]
		[CycadElement()]
		public eLid Lid
		{
			get
			{
				return lid;
			}
			set
			{
				if (this.lid != value)
				{
					RaisePropertyChangingEvent("Lid");
					this.lid = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Lid");
				}
			}

		}

		
		[Category("Equipment")]
		[CycadElement()]
		public eBottom Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				if (this.bottom != value)
				{
					RaisePropertyChangingEvent("Bottom");
					this.bottom = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Bottom");
				}
			}

		}

		/// <summary>
		/// Gets or sets the VolumeUtilisation for the Tank.
		/// </summary>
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
				if (this.volumeUtilisation != value)
				{
					RaisePropertyChangingEvent("VolumeUtilisation");
					this.volumeUtilisation = value;
					RaisePropertyChangedEvent("VolumeUtilisation");
				}
			}
		}

		#endregion
		#region reaction properties


		[Browsable(false)]
		public Reaction ReactionSingle
		{
			get
			{
				return this.reactionSingle;
			}
			set { this.reactionSingle = value;}
		}
		#endregion

		#region Draw, measure and serialisation 


		/// <summary>
		/// Draws the tank symbol from BoundingRectangle alone, so every part scales with the
		/// element's size. Besides drawing, it places or removes the heat-transfer connection
		/// points to match heatTransferEquipment, which keeps them in line with any value the
		/// HeatTransfer getter has copied in.
		/// </summary>
		protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
		{
			// The body is filled first, so the lines and agitator shapes drawn later sit on top of
			// it.
			IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
			
			if (this.drawAsBlock)
			{
				// Block mode draws the rectangle outline and the centred Text only; no lid,
				// bottom, agitator or heat-transfer detail is drawn, and the heat-transfer points
				// are not touched.
				Rendering.DrawGeometryPrimitive (engine, this.BoundingRectangle);

				// The graphics state is saved so that RestoreState undoes the transform set for
				// the block text before returning.
				IRenderGraphics rg = engine.Graphics;
				IRenderGraphicsState rs = rg.SaveState();
				TransformOperationQueue queue = new TransformOperationQueue();
			
				Point2D ptRotate = new Point2D();
				ParagraphText completeParagraph = new ParagraphText(Text, Rectangle2D.Empty);
				if (completeParagraph != null)
				{
					Size2D size = Rendering.MeasureString(engine, completeParagraph.Text);
					Rectangle2D rect = new Rectangle2D(this.BoundingRectangle.Center.X-(size.Width/2), this.BoundingRectangle.Center.Y-(size.Height/2), size.Width, size.Height);
					completeParagraph.BoundingRectangle = this.BoundingRectangle;
					ptRotate = completeParagraph.BoundingRectangle.Center;

					// A 0 degree rotation about the centre is set as the transform. The paragraph
					// is then placed in a rectangle the size of the element, centred on the
					// transformed centre, and rendered through WorldToPage.
					queue.Enqueue (new TransformRotate(new Angle(0, AngleUnitType.Degrees), ptRotate));
					rg.Transform = queue.GetCompositeMatrix(rg.UnitType);
					Point2D pt = new Point2D();
					pt.X = completeParagraph.BoundingRectangle.Center.X;
					pt.Y = completeParagraph.BoundingRectangle.Center.Y;
					
					pt = this.GetTransformedPoint(pt);
					rect = new Rectangle2D(pt.X - this.BoundingRectangle.Width /2, pt.Y - this.BoundingRectangle.Height/2, this.BoundingRectangle.Width, this.BoundingRectangle.Height); 
					completeParagraph.BoundingRectangle = rect;
					CoordinateConverter.WorldToPage(this, completeParagraph).RenderFill(rg);
				}

				rg.RestoreState(rs);
				return;
			}

			// w is half the width, and most vessel details are fractions of it; for the default
			// 1.25 by 1.5 inch tank w is 0.625 inch.
			MeasurementUnit w = new MeasurementUnit();
			w = (BoundingRectangle.Right - BoundingRectangle.Left) / 2; 

			Point2D p = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top);
			Point2D q = new Point2D(this.BoundingRectangle.Right, this.BoundingRectangle.Top);
			Point2D r = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);
			Point2D s = new Point2D(this.BoundingRectangle.Right, this.BoundingRectangle.Bottom);

			// t, the agitator hub, sits w/2 above the bottom centre (0.3125 inch on the default
			// tank); u, the top of the shaft, sits w above the top centre.
			Point2D t = new Point2D(this.BoundingRectangle.Center.X, s.Y - (w/2));
			Point2D u = new Point2D((r.X + s.X) / 2, q.Y - w);

			// v, x, y and z are the jacket's outer corners: w/6 outside the sides and w/2 + w/6 in
			// from the top and bottom, the same height PositionJacketPoints uses for the
			// heat-transfer points.
			Point2D v = new Point2D(this.BoundingRectangle.Right + (w/6), this.BoundingRectangle.Top + (w/2) + (w/6));
			Point2D x = new Point2D(this.BoundingRectangle.Right + (w/6), this.BoundingRectangle.Bottom - (w/2) - (w/6));
			Point2D y = new Point2D(this.BoundingRectangle.Left - (w/6), this.BoundingRectangle.Top + (w/2) + (w/6));
			Point2D z = new Point2D(this.BoundingRectangle.Left - (w/6), this.BoundingRectangle.Bottom - (w/2) - (w/6));
			Point2D zz = new Point2D((this.BoundingRectangle.Left+ this.BoundingRectangle.Right) / 2, this.BoundingRectangle.Bottom   );
			Point2D zzz = new Point2D((this.BoundingRectangle.Right+ this.BoundingRectangle.Left) / 2, this.BoundingRectangle.Top   );
		
			Point2D bottomLeft = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom   );
			Point2D bottomRight = new Point2D(this.BoundingRectangle.Right, this.BoundingRectangle.Bottom   );

			Rectangle2D zzzz;
			zzzz = new Rectangle2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top, this.BoundingRectangle.Right - this.BoundingRectangle.Left, this.BoundingRectangle.Bottom - this.BoundingRectangle.Top);

			Rectangle2D topDish;
			// Each dish rectangle is w/2 tall and centred on its edge, so its half-ellipse bulges
			// w/4 beyond the body.
			topDish = new Rectangle2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top - (w / 4), this.BoundingRectangle.Right - this.BoundingRectangle.Left, w / 2);
			Rectangle2D bottomDish;
			bottomDish = new Rectangle2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom - (w / 4), this.BoundingRectangle.Right - this.BoundingRectangle.Left, w / 2);

			Point2D myp1 = new Point2D();
			Point2D myp2 = new Point2D();
			MeasurementUnit mybase = new MeasurementUnit();
			Point2D mypTarget = new Point2D();

			// mybase shortens the two side walls so the bottom shape can join them: 10% of the
			// height for Conical, 40% for Cone and PumpBox, and zero otherwise. For a 1.5 inch
			// tall tank the walls stop 0.15 or 0.6 inch above the bottom.
			if (this.bottom == eBottom.Conical)
			{
				mybase = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.1;
			}
			if (this.bottom == eBottom.PumpBox || this.bottom == eBottom.Cone)
			{
				mybase = this.BoundingRectangle.Height * 0.4;
			}
			mypTarget.Y = bottomRight.Y - mybase;
			mypTarget.X = bottomRight.X;
			// The right wall runs from the top-right corner down to Bottom - mybase; mypTarget is
			// then moved to the left side for the left wall.
			Rendering.DrawLine (engine, q, mypTarget);

			mypTarget.X = bottomLeft.X;
			Rendering.DrawLine (engine, p, mypTarget);

		
			#region lids
			switch(this.lid)
			{
				case eLid.Flat:
					Point2D myp1_flat = new Point2D();
					Point2D myp2_flat = new Point2D();
					myp1_flat.Y = this.BoundingRectangle.Top;
					myp1_flat.X = this.BoundingRectangle.Left;
					myp2_flat.Y = this.BoundingRectangle.Top;
					myp2_flat.X = this.BoundingRectangle.Right;
					Rendering.DrawLine (engine, myp1_flat, myp2_flat);
					break;
				case eLid.DishedEnd:
					// The dished lid is an upper half-arc plus three thinner 0.5 mm lines: the top
					// edge, a flange line extended by w/6 on each side, and a second flange line
					// w/12 below it. The element style is restored afterwards for the rest of the
					// outline.
					Rendering.DrawArc  (engine, topDish, 180, 180);
					using (Style myS = new Style())
					{
						MeasurementUnit weightDish = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters); 
						myS.OutlineProperties.Weight = new LineWeight(weightDish); 
						engine.Graphics.SetStyle(myS);
						Rendering.DrawLine (engine, p, q);
						Point2D mypd1 = new Point2D();
						Point2D mypd2 = new Point2D();
						mypd1.X = p.X-(w/6);
						mypd1.Y = p.Y;
						mypd2.X = q.X+(w/6);
						mypd2.Y = q.Y;
						Rendering.DrawLine (engine, mypd1, mypd2);
						Point2D mypd3 = new Point2D();
						Point2D mypd4 = new Point2D();
						mypd3.X = mypd1.X;
						mypd3.Y = p.Y+(w/12);
						mypd4.X = mypd2.X;
						mypd4.Y = q.Y+(w/12);
						Rendering.DrawLine (engine, mypd3, mypd4);
					}
					engine.Graphics.SetStyle(this.Style);
					break;
				case eLid.Conical :
					mybase = new MeasurementUnit();
					// The conical lid rises at its centre to 7.5% of the height above the top
					// edge.
					mybase = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.075;
					myp1.X = this.BoundingRectangle.Left;
					myp1.Y = this.BoundingRectangle.Top;
					myp2.X = this.BoundingRectangle.Center.X;
					myp2.Y = this.BoundingRectangle.Top - mybase;
					Rendering.DrawLine (engine, myp1, myp2);
					
					myp1.X = this.BoundingRectangle.Center.X;
					myp1.Y = this.BoundingRectangle.Top - mybase;
					myp2.X = this.BoundingRectangle.Right;
					myp2.Y = this.BoundingRectangle.Top;
					Rendering.DrawLine (engine, myp1, myp2);
					break;
				case eLid.Open:
					break;
				default: 
					break;
			}
			#endregion
			#region bottom types

			switch(this.bottom)
			{
				case eBottom.Flat:
					Rendering.DrawLine (engine, bottomLeft, r);
					Rendering.DrawLine (engine, bottomRight, s);
					Rendering.DrawLine (engine, bottomLeft, bottomRight);

					break;
				case eBottom.Conical:
					mybase = new MeasurementUnit();
					// Conical: two lines meet at the bottom centre, coming from the ends of the
					// side walls 10% of the height up.
					mybase = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.1;
					myp1.X = this.BoundingRectangle.Left;
					myp1.Y = this.BoundingRectangle.Bottom - mybase;
					myp2.X = this.BoundingRectangle.Center.X;
					myp2.Y = this.BoundingRectangle.Bottom;
					Rendering.DrawLine (engine, myp1, myp2);
					
					myp1.X = this.BoundingRectangle.Center.X;
					myp1.Y = this.BoundingRectangle.Bottom;
					myp2.X = this.BoundingRectangle.Right;
					myp2.Y = this.BoundingRectangle.Bottom - mybase;
					Rendering.DrawLine(engine, myp1, myp2);
					break;
				case eBottom.DishedEnd:
					// Mirror of the dished lid: a lower half-arc, with flange lines at the bottom
					// edge and w/12 above it.
					Rendering.DrawArc  (engine, bottomDish, 0, 180);
					using (Style myS = new Style())
					{
						MeasurementUnit weightDish = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters); 
						myS.OutlineProperties.Weight = new LineWeight(weightDish); 
						engine.Graphics.SetStyle(myS);
						Rendering.DrawLine (engine, r, s);
						Point2D mypd1 = new Point2D();
						Point2D mypd2 = new Point2D();
						mypd1.X = r.X-(w/6);
						mypd1.Y = r.Y;
						mypd2.X = s.X+(w/6);
						mypd2.Y = s.Y;
						Rendering.DrawLine (engine, mypd1, mypd2);
						Point2D mypd3 = new Point2D();
						Point2D mypd4 = new Point2D();
						mypd3.X = mypd1.X;
						mypd3.Y = r.Y-(w/12);
						mypd4.X = mypd2.X;
						mypd4.Y = s.Y-(w/12);
						Rendering.DrawLine (engine, mypd3, mypd4);
					}
					engine.Graphics.SetStyle(this.Style);
					break;
				case eBottom.Cone:
					// Cone uses the same V shape as Conical, but starting from 40% of the height.
					mybase = this.BoundingRectangle.Height * 0.4;
					myp1.X = this.BoundingRectangle.Left;
					myp1.Y = this.BoundingRectangle.Bottom - mybase;
					myp2.X = this.BoundingRectangle.Center.X;
					myp2.Y = this.BoundingRectangle.Bottom;
					Rendering.DrawLine (engine, myp1, myp2);
					
					myp1.X = this.BoundingRectangle.Center.X;
					myp1.Y = this.BoundingRectangle.Bottom;
					myp2.X = this.BoundingRectangle.Right;
					myp2.Y = this.BoundingRectangle.Bottom - mybase;
					Rendering.DrawLine (engine, myp1, myp2);
					break;
				case eBottom.PumpBox:
					// PumpBox: the right wall continues straight to the bottom, the bottom edge
					// stops mybase in from the left, and a slant rises back to the left wall.
					// mybase, a height, is reused as this horizontal inset; for a 1.5 by 1.25 inch
					// tank the flat part ends 0.6 inch from the left.
					mybase = this.BoundingRectangle.Height * 0.4;
					myp1.X = this.BoundingRectangle.Right;
					myp1.Y = this.BoundingRectangle.Bottom - mybase;
					myp2.X = this.BoundingRectangle.Right;
					myp2.Y = this.BoundingRectangle.Bottom;
					Rendering.DrawLine (engine, myp1, myp2);
					
					myp1.X = this.BoundingRectangle.Right;
					myp1.Y = this.BoundingRectangle.Bottom;
					myp2.X = this.BoundingRectangle.Left + mybase;
					myp2.Y = this.BoundingRectangle.Bottom;
					Rendering.DrawLine (engine, myp1, myp2);
					
					myp1.X = this.BoundingRectangle.Left + mybase;
					myp1.Y = this.BoundingRectangle.Bottom;
					myp2.X = this.BoundingRectangle.Left;
					myp2.Y = this.BoundingRectangle.Bottom - mybase;
					Rendering.DrawLine (engine, myp1, myp2);
					break;
				default:
					break;
			}
			#endregion
			#region agitator types
			using (Style drawStyle = new Style())
			{
				// Agitators use a 0.5 mm outline, and this style stays set for the heat-transfer
				// drawing after the switch.
				drawStyle.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));
				
				engine.Graphics.SetStyle(drawStyle);
				Point2D p1 = new Point2D(0,0);
				Point2D p2 = new Point2D(0,0);
				MeasurementUnit a = new MeasurementUnit(0,MeasurementUnitType.Millimeters);
			
				MeasurementUnit r2 = new MeasurementUnit(0,MeasurementUnitType.Millimeters);
				switch (this.agitationEquipment)
				{	
					case eAgitatorType.None :
							
						break;
					
					case eAgitatorType.Mechanical :

						p1.X = t.X - w/4;
						p1.Y = t.Y;
						p2.X = t.X + w/4;
						p2.Y = t.Y;

						// With coils, the hub is lifted by w/4, to 3w/4 above the bottom, which
						// leaves the impeller clear of the coil top at w/3 + w/8 = 11w/24.
						if (this.heatTransferEquipment == eHeatTransferEquipment.Coils)
						{
							p1.Y -= w/4;
							p2.Y -= w/4;
							t.Y -= w/4;
						}

						Rectangle2D gear1 = new Rectangle2D(p1.X - (w/2), t.Y-(w/4), w/2, w/3);
						Rectangle2D gear2 = new Rectangle2D(t.X+(w/4), t.Y-(w/4), w/2, w/3);
						// The shaft line runs from the top point u down to the hub t.
						Rendering.DrawLine(engine, u, t);

						// d is a tenth of the height. Two half-circles of size d face outward w/3
						// to either side of the hub, and two diagonals cross at the hub between
						// the middles of those boxes to draw the impeller.
						MeasurementUnit d = this.BoundingRectangle.Height/10;
						Rectangle2D boxl = new Rectangle2D(t.X - w/3 - d, t.Y - (d/2), d, d);
						Rectangle2D boxr = new Rectangle2D(t.X + w/3, t.Y - (d/2), d, d);
						Rendering.DrawArc (engine, boxr, 270, 180);
						Rendering.DrawArc (engine, boxl, 90, 180);
						p1.X = t.X - w/3 - (d/2);
						p1.Y = t.Y - (d/2);
						p2.X = t.X + w/3 + (d/2);		
						p2.Y = t.Y + (d/2);
						Rendering.DrawLine (engine, p1, p2);

						p1.X = t.X - w/3 - (d/2);
						p1.Y = t.Y + (d/2);
						p2.X = t.X + w/3 + (d/2);		
						p2.Y = t.Y - (d/2);
						Rendering.DrawLine (engine, p1, p2);
					


						// a and r2 are each a thirty-fifth of the height and size the motor drawn
						// at the top of the shaft; s5 lies 0.025 inch below u. On a 1.5 inch tall
						// tank a and r2 are about 0.043 inch, giving a body 6 r2, about 0.257
						// inch, wide and 6.5 a, about 0.279 inch, tall.
						a = BoundingRectangle.Height/35;
				

						r2 = BoundingRectangle.Height/35;


						MeasurementUnit s5 = u.Y + new MeasurementUnit(0.025,MeasurementUnitType.Inches);

						//	Draw the shaft
						p1.X = u.X-(3*r2);
						p1.Y = s5;
						p2.X = u.X+(3*r2);
						p2.Y = s5;
						// The six lines trace one closed outline: the top edge, the right side
						// down 5a, a taper in to plus or minus 2 r2 at 6.5a, the bottom edge, the
						// left taper and the left side.
						IxdaLio.CycadDOM.Geometry2D.Line l1 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						//	Draw the shaft
						p1.X = u.X+(3*r2);
						p1.Y = s5;
						p2.X = u.X+(3*r2);
						p2.Y = s5+(5*a);
						IxdaLio.CycadDOM.Geometry2D.Line l2 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X+(3*r2);
						p1.Y = s5+(5*a);
						p2.X = u.X+(2*r2);
						p2.Y = s5+(6.5*a);
						IxdaLio.CycadDOM.Geometry2D.Line l3 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X+(2*r2);
						p1.Y = s5+(6.5*a);
						p2.X = u.X-(2*r2);
						p2.Y = s5+(6.5*a);
						IxdaLio.CycadDOM.Geometry2D.Line l4 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X-(2*r2);
						p1.Y = s5+(6.5*a);
						p2.X = u.X-(3*r2);
						p2.Y = s5+(5*a);
						IxdaLio.CycadDOM.Geometry2D.Line l5 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X-(3*r2);
						p1.Y = s5+(5*a);
						p2.X = u.X-(3*r2);
						p2.Y = s5;
						IxdaLio.CycadDOM.Geometry2D.Line l6 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

					
						// The outline is closed, filled and stroked as one figure, and two cross
						// lines at s5 + r2 and s5 + 5a are drawn over it.
						Polyspline spS = new Polyspline();
						spS.AddToTail(l1);
						spS.AddToTail(l2);
						spS.AddToTail(l3);
						spS.AddToTail(l4);
						spS.AddToTail(l5);
						spS.AddToTail(l6);
						
						spS.CloseFigure(engine);
					
						Rendering.FillGeometryPrimitive(engine, spS);
						Rendering.DrawGeometryPrimitive(engine, spS);
						//	Draw the first saddle piece


						p1.X = u.X-(3*r2);
						p1.Y = s5+r2;
						p2.X = u.X+(3*r2);
						p2.Y = s5+r2;
						Rendering.DrawLine (engine, p1, p2);										
						//	Draw the second saddle piece
						p1.X = u.X-(3*r2);
						p1.Y = s5+(5*a);
						p2.X = u.X+(3*r2);
						p2.Y = s5+(5*a);
						Rendering.DrawLine (engine, p1, p2);										
						break;
					
						
					case eAgitatorType.DOP :

						p1.X = t.X - w/4;
						p1.Y = t.Y;
						p2.X = t.X + w/4;
						p2.Y = t.Y;

						if (this.heatTransferEquipment == eHeatTransferEquipment.Coils)
						{
							p1.Y -= w/4;
							p2.Y -= w/4;
							t.Y -= w/4;
						}

						// DOP sizes scale against the default 1.25 by 1.5 inch size, so width and
						// height are both 1 inch on a default tank. The impeller is a six-sided
						// shape whose top edge lies height/10 above the hub and spans plus or
						// minus width/4, narrowing to plus or minus width/6 at height/20 below and
						// ending at height/5 below; on the default tank that is 0.25 inch at 0.1
						// up, 0.167 at 0.05 down, and a bottom 0.2 down.
						MeasurementUnit width = this.BoundingRectangle.Width/1.25;
						MeasurementUnit height = this.BoundingRectangle.Height/1.5;

						p1.X = t.X-(width/4);
						p1.Y = t.Y-(height/10);
						p2.X = t.X+(width/4);
						p2.Y = t.Y-(height/10);
						IxdaLio.CycadDOM.Geometry2D.Line linea = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = t.X+(width/4);
						p1.Y = t.Y-(height/10);
						p2.X = t.X+(width/6);
						p2.Y = t.Y+(height/20);
						IxdaLio.CycadDOM.Geometry2D.Line lineb = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = t.X+(width/6);
						p1.Y = t.Y+(height/20);
						p2.X = t.X+(width/6);
						p2.Y = t.Y+(height/5);
						IxdaLio.CycadDOM.Geometry2D.Line linec = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = t.X+(width/6);
						p1.Y = t.Y+(height/5);
						p2.X = t.X-(width/6);
						p2.Y = t.Y+(height/5);
						IxdaLio.CycadDOM.Geometry2D.Line lined = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = t.X-(width/6);
						p1.Y = t.Y+(height/5);
						p2.X = t.X-(width/6);
						p2.Y = t.Y+(height/20);
						IxdaLio.CycadDOM.Geometry2D.Line linee = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = t.X-(width/6);
						p1.Y = t.Y+(height/20);
						p2.X = t.X-(width/4);
						p2.Y = t.Y-(height/10);
						IxdaLio.CycadDOM.Geometry2D.Line linef = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);
					
						Polyspline spSDOP = new Polyspline();
						spSDOP.AddToTail(linea);
						spSDOP.AddToTail(lineb);
						spSDOP.AddToTail(linec);
						spSDOP.AddToTail(lined);
						spSDOP.AddToTail(linee);
						spSDOP.AddToTail(linef);
						spSDOP.CloseFigure(engine);
					
						Rendering.FillGeometryPrimitive(engine, spSDOP);
						Rendering.DrawGeometryPrimitive(engine, spSDOP);

						// The shaft is drawn after the impeller fill so it stays visible on top;
						// the motor that follows matches the mechanical one.
						Rendering.DrawLine(engine, u, t);

						a = BoundingRectangle.Height/35;
				

						r2 = BoundingRectangle.Height/35;


						s5 = u.Y + new MeasurementUnit(0.025,MeasurementUnitType.Inches);

						//	Draw the shaft
						p1.X = u.X-(3*r2);
						p1.Y = s5;
						p2.X = u.X+(3*r2);
						p2.Y = s5;
						IxdaLio.CycadDOM.Geometry2D.Line la1 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						//	Draw the shaft
						p1.X = u.X+(3*r2);
						p1.Y = s5;
						p2.X = u.X+(3*r2);
						p2.Y = s5+(5*a);
						IxdaLio.CycadDOM.Geometry2D.Line la2 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X+(3*r2);
						p1.Y = s5+(5*a);
						p2.X = u.X+(2*r2);
						p2.Y = s5+(6.5*a);
						IxdaLio.CycadDOM.Geometry2D.Line la3 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X+(2*r2);
						p1.Y = s5+(6.5*a);
						p2.X = u.X-(2*r2);
						p2.Y = s5+(6.5*a);
						IxdaLio.CycadDOM.Geometry2D.Line la4 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X-(2*r2);
						p1.Y = s5+(6.5*a);
						p2.X = u.X-(3*r2);
						p2.Y = s5+(5*a);
						IxdaLio.CycadDOM.Geometry2D.Line la5 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X-(3*r2);
						p1.Y = s5+(5*a);
						p2.X = u.X-(3*r2);
						p2.Y = s5;
						IxdaLio.CycadDOM.Geometry2D.Line la6 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

					
						Polyspline spSDOPa = new Polyspline();
						spSDOPa.AddToTail(la1);
						spSDOPa.AddToTail(la2);
						spSDOPa.AddToTail(la3);
						spSDOPa.AddToTail(la4);
						spSDOPa.AddToTail(la5);
						spSDOPa.AddToTail(la6);
						
						spSDOPa.CloseFigure(engine);
					
						Rendering.FillGeometryPrimitive(engine, spSDOPa);
						Rendering.DrawGeometryPrimitive(engine, spSDOPa);
						//	Draw the first saddle piece


						p1.X = u.X-(3*r2);
						p1.Y = s5+r2;
						p2.X = u.X+(3*r2);
						p2.Y = s5+r2;
						Rendering.DrawLine (engine, p1, p2);										
						//	Draw the second saddle piece
						p1.X = u.X-(3*r2);
						p1.Y = s5+(5*a);
						p2.X = u.X+(3*r2);
						p2.Y = s5+(5*a);
						Rendering.DrawLine (engine, p1, p2);										

						break;

						
					case eAgitatorType.Spirok :


						p1.X = t.X - w/4;
						p1.Y = t.Y;
						p2.X = t.X + w/4;
						p2.Y = t.Y;

						if (this.heatTransferEquipment == eHeatTransferEquipment.Coils)
						{
							p1.Y -= w/4;
							p2.Y -= w/4;
							t.Y -= w/4;
						}

						// Spirok is drawn as a stack of arcs sized by the width: larger left
						// ellipses and small right ellipses stepped size/4, size/2.5, size times
						// 0.55 and size times 0.7 above the hub. For a 1.25 inch wide tank those
						// steps are 0.3125, 0.5, 0.6875 and 0.875 inch.
						MeasurementUnit size = this.BoundingRectangle.Width;
						MeasurementUnit height1 = this.BoundingRectangle.Height;

						MeasurementUnit r25 = this.BoundingRectangle.Height/10;
						Rectangle2D ele = new Rectangle2D(t.X - (size/6), t.Y - (size/4), size/2.5 , size/4);
						Arc arce = new Arc(ele, 75, 250);

						Rectangle2D error = new Rectangle2D(t.X + (size/13.5) , t.Y - (size/4) + (size/60), size/10, size/15);
						Arc arcr = new Arc(error, 330, 60);

						Rectangle2D eli = new Rectangle2D(t.X - (size/6), t.Y - (size/2.5), size/2.5 , size/4);
						Arc arci = new Arc(eli, 35, 290);

						Rectangle2D eri = new Rectangle2D(t.X + (size/13.5) , t.Y - (size/2.5) + (size/60), size/10, size/15);
						Arc arcz = new Arc(eri, 330, 60);

						Rectangle2D elii = new Rectangle2D(t.X - (size/6), t.Y - (size*0.55), size/2.5 , size/4);
						Arc arcil = new Arc(elii, 35, 290);

						Rectangle2D erii = new Rectangle2D(t.X + (size/13.5) , t.Y - (size*0.55) + (size/60), size/10, size/15);
						Arc arczi = new Arc(erii, 330, 60);


						Rectangle2D eliii = new Rectangle2D(t.X - (size/6), t.Y - (size*0.7), size/2.5 , size/4);
						Arc arcili = new Arc(eliii, 35, 180);


						Polyspline plii = new Polyspline();
						plii.AddToTail(arce);
						plii.AddToTail(arcr);
						plii.AddToTail(arci);
						plii.AddToTail(arcz);
						plii.AddToTail(arcil);
						plii.AddToTail(arczi);
						plii.AddToTail(arcili);
						
						Rendering.DrawArc (engine, ele, 150, 175);
						Rendering.DrawArc (engine, error, 330, 60);
						Rendering.DrawArc (engine, eli, 35, 290);
						Rendering.DrawArc (engine, eri, 330, 60);
						Rendering.DrawArc (engine, elii, 35, 290);
						Rendering.DrawArc (engine, erii, 330, 60);
						Rendering.DrawArc (engine, eliii, 35, 180);
					

						// The shaft and motor follow the mechanical layout, with r25 reset to a
						// thirty-fifth of the height for the motor.
						Rendering.DrawLine (engine, u, t);

						a = BoundingRectangle.Height/35;
				

						r25 = BoundingRectangle.Height/35;


						s5 = u.Y + new MeasurementUnit(0.025,MeasurementUnitType.Inches);

						//	Draw the shaft
						p1.X = u.X-(3*r25);
						p1.Y = s5;
						p2.X = u.X+(3*r25);
						p2.Y = s5;
						IxdaLio.CycadDOM.Geometry2D.Line linei1 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						//	Draw the shaft
						p1.X = u.X+(3*r25);
						p1.Y = s5;
						p2.X = u.X+(3*r25);
						p2.Y = s5+(5*a);
						IxdaLio.CycadDOM.Geometry2D.Line linei2 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X+(3*r25);
						p1.Y = s5+(5*a);
						p2.X = u.X+(2*r25);
						p2.Y = s5+(6.5*a);
						IxdaLio.CycadDOM.Geometry2D.Line linei3 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X+(2*r25);
						p1.Y = s5+(6.5*a);
						p2.X = u.X-(2*r25);
						p2.Y = s5+(6.5*a);
						IxdaLio.CycadDOM.Geometry2D.Line linei4 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X-(2*r25);
						p1.Y = s5+(6.5*a);
						p2.X = u.X-(3*r25);
						p2.Y = s5+(5*a);
						IxdaLio.CycadDOM.Geometry2D.Line linei5 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

						p1.X = u.X-(3*r25);
						p1.Y = s5+(5*a);
						p2.X = u.X-(3*r25);
						p2.Y = s5;
						IxdaLio.CycadDOM.Geometry2D.Line linei6 = new IxdaLio.CycadDOM.Geometry2D.Line(p1,p2);

					
						Polyspline spSDOPi = new Polyspline();
						spSDOPi.AddToTail(linei1);
						spSDOPi.AddToTail(linei2);
						spSDOPi.AddToTail(linei3);
						spSDOPi.AddToTail(linei4);
						spSDOPi.AddToTail(linei5);
						spSDOPi.AddToTail(linei6);
						
						spSDOPi.CloseFigure(engine);
					
						Rendering.FillGeometryPrimitive(engine, spSDOPi);
						Rendering.DrawGeometryPrimitive(engine, spSDOPi);
						//	Draw the first saddle piece


						p1.X = u.X-(3*r25);
						p1.Y = s5+r25;
						p2.X = u.X+(3*r25);
						p2.Y = s5+r25;
						Rendering.DrawLine (engine, p1, p2);										
						//	Draw the second saddle piece
						p1.X = u.X-(3*r25);
						p1.Y = s5+(5*a);
						p2.X = u.X+(3*r25);
						p2.Y = s5+(5*a);
						Rendering.DrawLine (engine, p1, p2);										

						break;
						
				} //End Switch

			#endregion


				// Heat-transfer points are placed or removed on every draw, so a change to
				// heatTransferEquipment, including one copied in by the HeatTransfer getter, shows
				// at the next paint.
				switch (this.heatTransferEquipment)
				{
					case eHeatTransferEquipment.None:
						this.RemoveHeatTransferPoints();
						break;

					case eHeatTransferEquipment.Coils:

						this.PositionCoilPoints();

						Point2D x1, x2;
					
						// The coil starts on the bottom edge at Right - w/2 - w/16, rises w/3,
						// then runs seven semicircles of diameter w/8 leftward with alternating
						// sweep direction, and drops back to the bottom. On the default tank each
						// arc is about 0.078 inch wide and the coil spans about 0.547 inch.
						x1 = new Point2D(s.X-(w/2)-(w/16), s.Y);
						x2 = new Point2D(x1.X, x1.Y-(w/3));

						Point2D x3 = new Point2D(x2.X-(w/8), x2.Y-(w/8));
						Point2D x4 = new Point2D(x3.X-(w/8), x2.Y);
						Point2D x5 = new Point2D(x4.X-(w/8), x2.Y-(w/8));
						Point2D x6 = new Point2D(x5.X-(w/8), x2.Y);
						Point2D x7 = new Point2D(x6.X-(w/8), x2.Y-(w/8));
						Point2D x8 = new Point2D(x7.X-(w/8), x2.Y);
						Point2D x9 = new Point2D(x8.X-(w/8), x2.Y-(w/8));
						Point2D x10 = new Point2D(x9.X, x2.Y);
						Point2D x11 = new Point2D(x10.X, x1.Y);

						Rectangle2D r301 = new Rectangle2D(x3.X, x3.Y, w/8, w/8);
						Rectangle2D r302 = new Rectangle2D(x4.X, x4.Y , w/8, w/8);
						Rectangle2D r303 = new Rectangle2D(x5.X, x5.Y, w/8, w/8);
						Rectangle2D r304 = new Rectangle2D(x6.X, x6.Y, w/8, w/8);
						Rectangle2D r305 = new Rectangle2D(x7.X, x7.Y, w/8, w/8);
						Rectangle2D r306 = new Rectangle2D(x8.X, x8.Y, w/8, w/8);
						Rectangle2D r307 = new Rectangle2D(x9.X, x9.Y, w/8, w/8);

						Polyspline pls = new Polyspline();
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Line(x1, x2));
						
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r301, 0, -180));
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r302, 0,  180));
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r303, 0, -180));
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r304, 0,  180));
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r305, 0, -180));
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r306, 0,  180));
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Arc(r307, 0, -180));

							
						pls.AddToTail(new IxdaLio.CycadDOM.Geometry2D.Line(x10, x11));
						
					
						Rendering.DrawGeometryPrimitive(engine, pls);
						
						break;

					case eHeatTransferEquipment.Jacket:

						this.PositionJacketPoints();

						// The body corners are pulled w/6 inward vertically, so the jacket's top
						// and bottom lines slope from them out to v, x, y and z; the vertical
						// lines at Right + w/6 and Left - w/6 form the jacket's sides.
						q.Y += (w/6);
						p.Y += (w/6);
						r.Y -= (w/6);
						s.Y -= (w/6);

						Rendering.DrawLine (engine, q, v); 
						Rendering.DrawLine (engine, s, x); 
						Rendering.DrawLine (engine, v, x);
						Rendering.DrawLine (engine, p, y);
						Rendering.DrawLine (engine, r, z);
						Rendering.DrawLine (engine, z, y);
						break;
				} //End switch
			} 
		}

		protected override void DrawText(IRenderEngine engine)
		{
			
			// A tag is drawn only when it is neither empty nor a single space. Each tag draws at
			// its own stored location, not relative to the current bounds.
			if (this.equipmentTag != "" && this.equipmentTag != " ")
			{
				RotateTag(engine);
			}
			if (this.agitatorTag != "" && this.agitatorTag != " ")
			{
				RotateAgitatorTag(engine);
			}
			
		}


		private void RotateTag (IRenderEngine engine)
		{
			// An unrotated tank draws the tag directly in world coordinates; a rotated one goes
			// through the page-coordinate path below.
			if (this.Angle.Value == 0)
			{
				try 
				{
				using (IxdaLio.CycadDOM.Style drawStyle = new Style())
				{
					drawStyle.TextProperties.VerticalAlignment = VerticalAlignment.Center;
					drawStyle.TextProperties.HorizontalAlignment = StringAlignment.Center;
					drawStyle.OutlineProperties.Weight = LineWeight.Thin;
					using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
					{
						drawStyle.TextProperties.Font = font;

						engine.Graphics.SetStyle(drawStyle);
						string s = "";
						s = String.Format("{0}",this.equipmentTag);

						Size2D size = Rendering.MeasureString(engine, s);

						// A tag that measures zero width draws nothing. The text box is centred on
						// the tag point mapped through GetInvertedPoint, padded by 0.01 pixel on
						// each side, and outlined.
						if (size.Width.Value > 0)
						{
							Rectangle2D r = new Rectangle2D(this.GetInvertedPoint(this.EquipmentTagControlPoint).X - (size.Width/2), 
								this.GetInvertedPoint(this.EquipmentTagControlPoint).Y - (size.Height/2), size.Width, size.Height);
							Margins2D space = new Margins2D(0.01,0.01,0.01,0.01, MeasurementUnitType.Pixels);
							r.Inflate(space);
							engine.Graphics.TextProperties.EnableAntialiasing = true;
							Rendering.DrawString(engine, s, r);
							Rendering.DrawRectangle(engine, r);
						}
					} 
				}
				} catch (Exception exc)
				{
					// Drawing errors are shown in a message box, with the inner exception's stack
					// trace when there is one; the tag is skipped and drawing carries on.
					System.Windows.Forms.MessageBox.Show(exc.Message + "\r\n" + (exc.InnerException != null ? exc.InnerException.StackTrace : exc.StackTrace)); 
				}
			}
			else 
			{
				using (Style drawStyle = new Style())
				{
					drawStyle.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
					drawStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
					drawStyle.OutlineProperties.Weight = LineWeight.Thin;
					using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
					{
						drawStyle.TextProperties.Font = font;

						IRenderGraphics rg = engine.Graphics;
						IRenderGraphicsState rs = rg.SaveState();
						engine.Graphics.SetStyle(drawStyle);

						IxdaLio.CycadDOM.Geometry2D.ParagraphText pg = new ParagraphText(string.Empty, Rectangle2D.Empty);
						engine.Graphics.TextProperties.EnableAntialiasing = true;
						pg.Text = this.equipmentTag;
						Size2D sizeT = Rendering.MeasureString(engine,this.equipmentTag);
						// For a rotated tank the paragraph is centred on the stored tag point and
						// a 0 degree rotation about its page position is set. The text and its
						// rectangle are then rendered through WorldToPage with a 0.5 mm outline,
						// and the saved state is restored.
						pg.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - sizeT.Width / 2, this.EquipmentTagControlPoint.Y -sizeT.Height / 2,sizeT.Width,sizeT.Height);
						
						Angle revertRotation = new Angle(0, AngleUnitType.Degrees);
						TransformOperationQueue q = new TransformOperationQueue();
					
						Point2D pt = new Point2D();

						if (pg != null)
						{
							pt = CoordinateConverter.WorldToPage(this, pg.BoundingRectangle.Center);
						}

						if (pg == null)
						{
							return;
						}

						q.Enqueue (new TransformRotate(revertRotation, pt));
						rg.Transform = q.GetCompositeMatrix(rg.UnitType);
						rg.OutlineProperties.Weight  = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));
						CoordinateConverter.WorldToPage(this, pg).RenderFill(rg);
						CoordinateConverter.WorldToPage(this, pg.BoundingRectangle).RenderOutline(rg);
						rg.RestoreState(rs);
						return;
					}

				}
			}
		}

		private void RotateAgitatorTag (IRenderEngine engine)
		{
			using (IxdaLio.CycadDOM.Style drawStyle = new Style())
			{
				drawStyle.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
				drawStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					drawStyle.TextProperties.Font = font;

					engine.Graphics.SetStyle(drawStyle);
					IRenderGraphics rg = engine.Graphics;
					ParagraphText pg = new ParagraphText(string.Empty, Rectangle2D.Empty);
					pg.Text = this.agitatorTag;
					Size2D sizeT = Rendering.MeasureString(engine,this.agitatorTag);
					// The agitator tag always uses the page-coordinate path, whatever the tank's
					// angle: it is centred on its stored point and boxed with a 0.5 mm outline.
					pg.BoundingRectangle = new Rectangle2D(this.AgitatorTagControlPoint.X - sizeT.Width / 2, this.AgitatorTagControlPoint.Y -sizeT.Height / 2,sizeT.Width,sizeT.Height);
					Angle revertRotation = new Angle(0, AngleUnitType.Degrees);
					IRenderGraphicsState rs = rg.SaveState();
					TransformOperationQueue q = new TransformOperationQueue();
					
					Point2D pt = new Point2D();

					if (pg != null)
					{
						pt = CoordinateConverter.WorldToPage(this, pg.BoundingRectangle.Center);
					}

					if (pg == null)
					{
						return;
					}

					q.Enqueue (new TransformRotate(revertRotation, pt));
					rg.Transform = q.GetCompositeMatrix(rg.UnitType);
					rg.OutlineProperties.Weight  = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));
					CoordinateConverter.WorldToPage(this, pg).RenderFill(rg);
					CoordinateConverter.WorldToPage(this, pg.BoundingRectangle).RenderOutline(rg);
					rg.RestoreState(rs);
					return;
				}

			}
		}
		#endregion
		#region XmlStuff
		/// <summary>
		/// Builds a ParameterList element from node's owner document and fills it with the tag,
		/// type, design mode and operating values. It then nests an EnergyBalanceList, adds the
		/// reactions, and only then appends the list to node.
		/// </summary>
		public void XmlProcessUnit (XmlNode node, System.Xml.XmlDocument doc)
		{
			XmlElement par = node.OwnerDocument.CreateElement ("ParameterList");
			CycadXml xml = new CycadXml ();
			
			xml.AppendXmlNode (par, "EquipmentTag", this.equipmentTag);
			// processType is read from the field, so it holds whatever the ProcessType getter or
			// setter stored last.
			xml.AppendXmlNode (par, "Type", this.processType);
			xml.AppendXmlParameterNode (par, "Design Mode", this.designMode.ToString(),"");
			xml.AppendXmlParameterUtilNode (par, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
			xml.AppendXmlParameterNode (par, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			xml.AppendXmlParameterNode (par, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			xml.AppendXmlParameterNode (par, "Flash Fraction", this.flash.Percentage, this.flash.Unit);

			// Evaporation, heat transfer, heat loss and shaft work are written by fresh helper
			// instances that take this tank's objects as arguments.
			EvaporationRateAndUnit ev = new EvaporationRateAndUnit();
			ev.XmlWriteEvaporation (this.evaporationRate, par);

			XmlElement ebal = par.OwnerDocument.CreateElement
				("EnergyBalanceList"); 
			xml.AppendXmlParameterNode (ebal, "Energy Balance", 
				this.energyBalance.ToString(),"");
			xml.AppendXmlParameterNode (ebal, "Heat Duty", 
				this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			HeatTransfer ht = new HeatTransfer();
			ht.XmlHeatTransfer (this.heatTransfer, ebal);
			EnergyLoss el = new EnergyLoss();
			el.XmlHeatLoss (this.heatloss, ebal);
			Shaftwork sw = new Shaftwork();
			sw.XmlShaftwork (this.shaftWork, ebal);

			// The energy balance list goes into the parameter list before the reactions, and the
			// parameter list goes into node last.
			par.AppendChild(ebal);
			this.reactionExtList.XmlWriteReactions (par);
			node.AppendChild (par);
        }


		/// <summary>
		/// Fills one spreadsheet row from the column after col onward and returns row unchanged.
		/// With col 0 the values land in columns 1 to 11: type, volume, temperature, pressure,
		/// volume to unit, design volume, materials, mass in, mass out, their difference and heat
		/// duty.
		/// </summary>
		public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
			int c = col;
			int myRow = row;

			c += 1;
			// An empty equipment type is filled from processType and stays stored on the tank, so
			// later reports and the archive see that value.
			if (this.equipmentType == "")
			{
				this.equipmentType = this.processType;
			}
			shv.Cells[myRow,c].Text = this.equipmentType;

			c += 1;
			shv.Cells[myRow,c].Text = this.Volume.Volume + ", "+this.Volume.Unit;
			c += 1;
			shv.Cells[myRow,c].Text = this.Temperature.Temperature + ", "+this.Temperature.Unit;
			c += 1;
			shv.Cells[myRow,c].Text = this.Pressure.Pressure + ", "+this.Pressure.Unit;
			c += 1;
			shv.Cells[myRow,c].Text = this.VolumeToUnit();
			c += 1;
			shv.Cells[myRow,c].Text = this.VolumeDesignToUnit();

			c += 1;
			shv.Cells[myRow,c].Text = this.MaterialsOfConstruction.ToString();
			// The mass columns are numeric cells with 4 decimal places. The difference is out
			// minus in, so 10.5 in and 10.0 out gives -0.5.
			double ein = 0, eout = 0;
			NumberCellType ncell = new NumberCellType();
			ncell.DecimalPlaces = 4;
			c += 1;
			ein = this.MassToUnit();
			shv.Cells[myRow,c].Value = this.MassToUnit();
			shv.Cells[myRow,c].CellType = ncell;
			c += 1;
			eout = this.MassFromUnit();
			shv.Cells[myRow,c].Value = eout;
			shv.Cells[myRow,c].CellType = ncell;
			c += 1;
			shv.Cells[myRow,c].Value = eout-ein;
			shv.Cells[myRow,c].CellType = ncell;
			c += 1;
			shv.Cells[myRow,c].Text =   this.heatTransferDuty.EnergyRate + " "+ this.heatTransferDuty.Unit;
			return myRow;
		}

		/// <summary>
		/// MassToUnit and MassFromUnit each delegate to a new MassAndEnergyFlowsProcessUnit,
		/// passing this tank.
		/// </summary>
		private double MassToUnit ()
		{
			MassAndEnergyFlowsProcessUnit mb = new MassAndEnergyFlowsProcessUnit();
			return mb.MassToUnit((Custom2DElement)this);
		}

		private double MassFromUnit ()
		{
			MassAndEnergyFlowsProcessUnit mb = new MassAndEnergyFlowsProcessUnit();
			return mb.MassFromUnit (this);
		}
		private string VolumeToUnit ()
		{
			MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
			int decim = 2;
			// The format string is built as "{0:f2}", so 12.3456 becomes "12.35, " followed by the
			// unit text from ProcessStreamVolumeUnits.
			string rept = "{0:f" + decim.ToString() + "}";
			//	Current unit
			double total = me.VolumeToUnit(this);
			string desc = me.ProcessStreamVolumeUnits();
			return String.Format (rept,  total) + ", " + desc;

		}

		private string VolumeDesignToUnit ()
		{
			// Uses the same two-decimal formatting as VolumeToUnit, applied to the design volume.
			MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
			int decim = 2;
			string rept = "{0:f" + decim.ToString() + "}";
			//	Current unit
			double total = me.VolumeDesignToUnit(this);
			string desc = me.ProcessStreamVolumeUnits();
			return String.Format (rept,  total) + ", " + desc;

		}

		//!< Return references to the relevant properties for this process unit
		#region ProcessDesignCriteria with reporting
		public int ProcessDesignCriteria (int row, FarPoint.Win.Spread.SheetView pdc)
		{
			// Writes this tank's design criteria starting two rows below row: labels in column 1,
			// values in column 3 and units in column 4, under underlined section headings. With
			// row 10, Equipment is at row 12 with its entries at rows 13 to 19, Operating
			// Conditions at 21 with temperature and pressure at 22 and 23, Mass Balance at 25 and
			// the optional evaporation rate at 26.
			int i = 0;
			i = row;
			i += 1;
			i += 1;
			
			pdc.Cells[i,1].Font = new System.Drawing.Font ("Segoe UI", 8, System.Drawing.FontStyle.Underline);
			pdc.Cells[i,1].Text = "Equipment"; 
			i += 1;
			pdc.Cells[i,1].Text = "Type"; 
			pdc.Cells[i,3].Text = this.equipmentType;

			i += 1;
			pdc.Cells[i,1].Text = "Number of units"; 
			pdc.Cells[i,3].Text = this.numberOf.ToString();
			i += 1;
			pdc.Cells[i,1].Text = "Agitation"; 
			pdc.Cells[i,3].Text = this.AgitationEquipment.ToString();
			i += 1;
			pdc.Cells[i,1].Text = "Heat Transfer Equipment"; 
			pdc.Cells[i,3].Text = this.heatTransfer.HeatTransferEquipmentType;
			i += 1;
			pdc.Cells[i,1].Text = "Volume"; 
			pdc.Cells[i,3].Text = this.Volume.Volume;
			pdc.Cells[i,4].Text = this.Volume.Unit;
			i += 1;
			pdc.Cells[i,1].Text = "Volume Utilisation"; 
			pdc.Cells[i,3].Text = this.volumeUtilisation.Percentage;
			pdc.Cells[i,4].Text = this.volumeUtilisation.Unit;
			i += 1;
			pdc.Cells[i,1].Text = "Materials Of Construction"; 
			pdc.Cells[i,3].Text = this.materialsOfConstruction.ToString();
			i += 1;
			i += 1;

			pdc.Cells[i,1].Font = new System.Drawing.Font ("Segoe UI", 8, System.Drawing.FontStyle.Underline);
			pdc.Cells[i,1].Text = "Operating Conditions"; 
			i += 1;
			pdc.Cells[i,1].Text = "Temperature"; 
			pdc.Cells[i,3].Text = this.Temperature.Temperature;
			pdc.Cells[i,4].Text = this.Temperature.Unit;
			i += 1;
			pdc.Cells[i,1].Text = "Pressure"; 
			pdc.Cells[i,3].Text = this.Pressure.Pressure;
			pdc.Cells[i,4].Text = this.Pressure.Unit;
			i += 1;
			i += 1;

			pdc.Cells[i,1].Font = new System.Drawing.Font ("Segoe UI", 8, System.Drawing.FontStyle.Underline);
			pdc.Cells[i,1].Text = "Mass Balance"; 
			double eva = 0;
			// The evaporation row is added only when the rate parses as a non-zero number; text
			// that fails to parse leaves eva at 0, and the row is omitted.
			double.TryParse(this.evaporationRate.EvaporationRate, out eva);
			if (eva != 0)
			{
				i += 1;
				pdc.Cells[i,1].Text = "Evaporation Rate"; 
				pdc.Cells[i,3].Text = this.evaporationRate.EvaporationRate;
				pdc.Cells[i,4].Text = this.evaporationRate.Unit;
			}
			// Right alignment covers columns 3 and 4 from row through the last row written so far,
			// before the reactions are added.
			for (int v = row; v <= i; v += 1)
			{
				pdc.Cells[v,3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
				pdc.Cells[v,4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			}
			Reaction summ = new Reaction();
			// The reactions continue from the last written row, and the value returned is one more
			// than the row WriteReactionsPDC returns.
			i = this.reactionExtList.WriteReactionsPDC (i, pdc, this.reactionExtList.ReactionList);
			i += 1;
			return i;
		}

		#region editor overrides

		/// <summary>
		/// Text is not edited in place on the canvas; it is set through the Text property.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		#endregion
		#endregion
		#endregion
		#endregion
	}
}
