/*
 * Models a batch reactor as a diagram element that also carries process-design data: volume,
 * temperature, pressure, reactions, heat-transfer and agitation settings. These values are written
 * to and read from a versioned archive in one fixed order, and after a read the fields are bound
 * again to the loaded connection points. Adding the element to a diagram creates its connection,
 * data and design points and places a draggable tag relative to the centre of the bounding box.
 * Drawing picks lid, bottom, agitator and heat-transfer geometry from enum settings and moves or
 * removes connection points as it goes. The data is also exported as XML and as one spreadsheet
 * row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using static IxdaLio.CycadDOM.Rendering;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Each instance builds its own set of connection-point objects in the field initialisers
	/// below. OnAddToDiagram, DrawShape and the plug callbacks then work on those objects by
	/// reference, so the fields and the element's ConnectionPoints collection have to name the same
	/// objects for position changes to show.
	/// </summary>
	[CustomElementType("BatchReactor", "Sample Author", "Development")]
	[Description("Tank")]
	[Serializable]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class BatchReactor : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IDataPointContainer, IHeatTransferFluid, IVolume, IEvaporationRate, IProcessUnitDynamic
	{
		/// <summary>
		/// Backing field for UndoableProperty. SerializeObjectInfo does not write it, so it is lost
		/// when the element is saved and loaded again.
		/// </summary>
		private string undoableProperty;
		/// <summary>
		/// Held only through ReactionSingle. It is neither serialised nor copied in CloneInternals.
		/// </summary>
		private Reaction reactionSingle;
		private bool active = true;
		/// <summary>
		/// Display text for the Reactions property, which opens the reaction editor. It is not
		/// written to the archive and is marked XmlIgnore on its property.
		/// </summary>
		private string reactions = "Reactions";
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Handed by reference to the design point and the data point in OnAddToDiagram. Replacing
		/// it through ComponentsList afterwards leaves both points holding the old list until
		/// OnAddToDiagram runs again.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		/// <summary>
		/// Every quantity-and-unit object starts as a fresh instance, so a new reactor has no null
		/// values. DeserializeObjectInfo replaces them with "as" casts, which give null if the
		/// archive holds an object of another type.
		/// </summary>
		private PowerAndUnit motorPower = new PowerAndUnit();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		/// <summary>
		/// Enum settings such as this one are written to the archive as numbers, so the numeric
		/// value of each enum member is part of the saved format.
		/// </summary>
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
		private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
		private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		/// <summary>
		/// Chooses the heat-transfer branch in DrawShape. That branch also removes the two
		/// heat-transfer points from ConnectionPoints or adds them back, so this setting changes
		/// which points a stream can attach to.
		/// </summary>
		private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		/// <summary>
		/// The defaults open lid, flat bottom, extent model and mechanical agitator are what a new
		/// element draws until the user changes them.
		/// </summary>
		private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;
		private eReactorModel reactorModel = eReactorModel.Extent;
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		/// <summary>
		/// Default fluid names. Archives at or below the version checked in DeserializeObjectInfo
		/// do not store fluids as strings, and loading one sets both names to empty.
		/// </summary>
		private string heatingFluid = "H2O(g)";
		private string coolingFluid = "H2O(l)";
		private AreaAndUnit heatTransferArea = new AreaAndUnit();
		/// <summary>
		/// The five inlet plugs all sit on the left edge, with offsets that grow by 0.1 from one
		/// inlet to the next. connections() does not match them by name after a load.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.1), new MeasurementUnit(0.0)), "Inlet1");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.2), new MeasurementUnit(0.0)), "Inlet2");
		private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.3), new MeasurementUnit(0.0)), "Inlet3");
		private ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.4), new MeasurementUnit(0.0)), "Inlet4");
		private ConnectionPoint input5 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.5), new MeasurementUnit(0.0)), "Inlet5");
		/// <summary>
		/// The single pin on the bottom edge. DrawShape sets its offset again on every paint, to a
		/// twelfth of the vessel width vertically and zero horizontally.
		/// </summary>
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Pin, ElementPointPositionType.Bottom, new Point2DExtended(new MeasurementUnit(0.0), new MeasurementUnit(0.25)), "Output");

		/// <summary>
		/// OnConnectedToPlugPoint and OnDisconnectedFromPlugPoint recognise these two points by
		/// their names "Charge In" and "Charge Out", so renaming them stops the colouring and the
		/// stream-description updates.
		/// </summary>
		private ConnectionPoint chargeIn = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.5), new MeasurementUnit(0.0)), "Charge In");
		/// <summary>
		/// When the bottom is DishedEnd, DrawShape moves this point to the right edge with a
		/// vertical offset of half the arrow size. Other bottom shapes leave it where it last was.
		/// </summary>
		private ConnectionPoint chargeOut = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Right, new Point2DExtended(new MeasurementUnit(0.0), new MeasurementUnit(0.0)), "Charge Out");
		/// <summary>
		/// connections() binds this field again by the name "Gas In" after a load.
		/// </summary>
		private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(0.0), new MeasurementUnit(-0.25)), "Gas In");
		private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, new Point2DExtended(new MeasurementUnit(-0.25), new MeasurementUnit(0.0)), "Vent");

		/// <summary>
		/// Collection built in the constructor that holds only the two heat-transfer points.
		/// OnAddToDiagram adds the same two objects to ConnectionPoints as well.
		/// </summary>
		private ConnectionPointCollection heatTransferPoints;
		/// <summary>
		/// After a load, connections() tells the inlet from the outlet only by point type: the plug
		/// becomes the inlet and the pin the outlet. The two types have to stay different for that
		/// split to work.
		/// </summary>
		private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Plug, ElementPointPositionType.Right, "Heat Transfer Inlet");
		private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Pin, ElementPointPositionType.Right, "Heat Transfer Outlet");

		/// <summary>
		/// Holds the single design point. The constructor fills it, and OnAddToDiagram also adds
		/// the same point to ConnectionPoints.
		/// </summary>
		private ConnectionPointCollection designPoints;
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Plug, ElementPointPositionType.Center, "Design Point");

		/// <summary>
		/// Starts at -1 until a value is assigned. The property grid shows it read-only, but code
		/// can still set it through the property.
		/// </summary>
		private int processUnitID = -1;
		/// <summary>
		/// Overwritten by every read of ProcessType. XmlProcessUnit and EquipmentList read this
		/// field directly, so they see whatever the last read or set left in it.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;

		/// <summary>
		/// Absolute world position of the tag label. It is written to the archive, and
		/// OnSizePositionChanged and OnAddToDiagram recompute it as the bounding-box centre plus
		/// pTagControlPointOffset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
		/// <summary>
		/// Created once, in BuildControlPoints, and then reused. Reference equality with this
		/// object is how the element-point callbacks recognise the tag handle.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Distance of the tag from the centre of the bounding box. Keeping it lets the tag follow
		/// the element when it moves or resizes; it is not stored and is derived from the location
		/// on load.
		/// </summary>
		private Point2D pTagControlPointOffset;

		/// <summary>
		/// Count of identical units this symbol stands for. The setter does no range check, so zero
		/// or negative values are kept as given.
		/// </summary>
		private int numberOf = 1;

		/// <summary>
		/// Built again on every OnAddToDiagram call, which discards any previous data point object.
		/// </summary>
		private DataPoint datapt;
		private ConnectionPointCollection dataPoints;

		/// <summary>
		/// Stored only in archives above version 2.0.0.7. Older files keep these initialiser
		/// instances after loading.
		/// </summary>
		private MassBalanceStream mbStreamIn = new MassBalanceStream();
		private MassBalanceStream mbStreamOut = new MassBalanceStream();
		/// <summary>
		/// Plain text slot with no change events. SerializeObjectInfo does not write it.
		/// </summary>
		private string performance = "";

		/// <summary>
		/// Creates the heat-transfer and design collections owned by this element, but leaves
		/// ConnectionPoints empty. OnAddToDiagram fills that collection, so a newly constructed
		/// reactor has no attachable points until it joins a diagram.
		/// </summary>
		public BatchReactor() : base()
		{
			// Outline weight of 0.5 mm. DrawShape uses the same weight again for the agitator and
			// heat-transfer drawing.
			Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
			heatTransferPoints = new ConnectionPointCollection(this);
			designPoints = new ConnectionPointCollection(this);
			if (heatTransferPoints.Count == 0)
			{
				heatTransferPoints.Add(heatTransferPtIn);
				heatTransferPoints.Add(heatTransferPtOut);
			}
			// Reads through the DesignPoints property, which returns the designPoints field
			// created two lines above.
			if (DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// In C#, field initialisers run before base(archive), so every field already holds its
		/// default when DeserializeObjectInfo replaces the values the archive carries.
		/// </summary>
		[Description("Constructor.")]
		protected BatchReactor(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base part is written first. DeserializeObjectInfo reads the base part first too,
			// and the two methods must keep the same order field by field. Inserting a write
			// anywhere but the end shifts every later read.
			base.SerializeObjectInfo(archive);
			// This version stamp is read back by ReadVersion in DeserializeObjectInfo. Its value
			// decides which optional sections the reader expects.
			archive.WriteVersion(2,0,0,8);
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(motorPower);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.WriteObject(volumeUtilisation);
			archive.WriteObject(gearboxEfficiency);
			archive.Write((Int16)energyBalance);
			archive.Write((Int16)reactorModel);
			archive.Write((Int16)designMode);
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);
			archive.Write((Int16)heatTransferEquipment);
			archive.WriteObject(heatTransferCoefficient);
			archive.WriteObject(heatTransferDuty);
			archive.WriteObject(heatTransferDeltaT);
			archive.WriteObject(evaporationRate);
			archive.Write((Int16)lid);
			archive.Write((Int16)bottom);
			archive.Write((Int16)agitationEquipment);
			archive.Write((Int16)materialsOfConstruction);
			// Only the tag's absolute location is stored. Its offset from the centre is derived
			// again when the archive is read.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.Write(heatingFluid);
			archive.Write(coolingFluid);
			archive.WriteObject(heatTransferArea);
			archive.WriteObject(heatLoss);
			archive.Write(numberOf);
			archive.Write(equipmentType);
			// The last fields in the archive. The reader takes the two mass-balance streams only
			// when the stored version is above 2.0.0.7.
			archive.Write(active);
			archive.WriteObject(mbStreamIn);
			archive.WriteObject(mbStreamOut);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			// major holds the stored version in the encoding DottedVersion.BuildVersion produces.
			// Each comparison below uses that same encoding to decide which layout the archive
			// has.
			int major = archive.ReadVersion(2,0,0,8);

			if (major < DottedVersion.BuildVersion(2, 0, 0,0))
			{
				int count = archive.ReadInt32();
				for (int i = 0; i < count; i++)
					reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
			}
			else
			{
				// Newer archives hold the whole list object. It replaces the default list, and it
				// is null if the stored object is of another type.
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}

			volume = archive.ReadObject() as VolumeAndUnit;
			motorPower = archive.ReadObject() as PowerAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
			gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;

			// Enum fields are read back as integers and cast. A number with no matching member is
			// kept as that raw value.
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
			evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			lid = (eLid)archive.ReadInt32();
			bottom = (eBottom)archive.ReadInt32();
			agitationEquipment = (eAgitatorType)archive.ReadInt32();
			materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if (major > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatingFluid = archive.ReadString();
				coolingFluid = archive.ReadString();
			}
			else
			{
				archive.ReadObject();
				archive.ReadObject();
				heatingFluid = "";
				coolingFluid = "";
			}
			heatTransferArea = archive.ReadObject() as AreaAndUnit;
			heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			numberOf = archive.ReadInt32();
			equipmentType = archive.ReadString();
			active = archive.ReadBoolean();
			if (major > DottedVersion.BuildVersion(2, 0, 0, 7))
			{
				mbStreamIn = archive.ReadObject() as MassBalanceStream;
				mbStreamOut = archive.ReadObject() as MassBalanceStream;
			}
			// Binds the point fields to the objects now held in ConnectionPoints. DrawShape and
			// the other methods that move or remove points then act on the loaded objects and not
			// on the ones made by the initialisers.
			connections();
		}

		/// <summary>
		/// Walks ConnectionPoints once and points each matching field at the object it finds.
		/// Points are matched by type (heat-transfer, design, data) or by name. A field with no
		/// match keeps its current object, and if two points match the same test the later one
		/// wins.
		/// </summary>
		private void connections()
		{
			foreach(ConnectionPoint cpt in ConnectionPoints)
				{
					// A HeatTransferPoint is sorted only by its Type. A plug becomes the inlet and
					// a pin the outlet, whatever its name.
					if (cpt is HeatTransferPoint)
					{

						if (cpt.Type == ConnectionPointType.Plug)
						{
							heatTransferPtIn = (HeatTransferPoint)cpt;
						}
						if (cpt.Type == ConnectionPointType.Pin)
						{
							heatTransferPtOut = (HeatTransferPoint)cpt;
						}
					}


					if (cpt is DesignPoint)
					{
						designpt = (DesignPoint)cpt;
					}

					if (cpt is DataPoint)
					{
						datapt = (DataPoint)cpt;
					}

					// The name tests are separate ifs, not else-ifs, so a point that is also a
					// DesignPoint or DataPoint can still be bound by name here.
					if (cpt.Name == "Gas In")
					{
						gasIn = cpt;
					}
					if (cpt.Name == "Gas Out")
					{
						gasOut = cpt;
					}
					if (cpt.Name == "Charge In")
					{
						chargeIn = cpt;
					}
					if (cpt.Name == "Charge Out")
					{
						chargeOut = cpt;
					}
				}
		}

		/// <summary>
		/// Copies the reactor settings into the clone. Reaction list, volume, motor power,
		/// temperature, pressure, utilisation, gearbox efficiency and style get their own copies.
		/// The heat-transfer coefficient, duty and delta-T objects also get their own copies, so
		/// the clone and the source do not share them. Fields not listed here, such as fluids' area, heat
		/// loss, numberOf, active and the mass-balance streams, are left as the base copy made
		/// them.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base call produces the shallow copy. The lines after it replace the listed
			// members on the copy with separate objects or values.
			base.CloneInternals(shallowCopy, resetNontransferableData);
			// Returns without copying anything reactor-specific when the target is some other
			// element type.
			if (!(shallowCopy is BatchReactor))
			{
				return;
			}
			(shallowCopy as BatchReactor).reactionExtList = (ReactionExtList)reactionExtList.Clone();
			(shallowCopy as BatchReactor).Volume = (VolumeAndUnit)Volume.Clone();
			(shallowCopy as BatchReactor).MotorPower =(PowerAndUnit)MotorPower.Clone();
			(shallowCopy as BatchReactor).Temperature =(TemperatureAndUnit)Temperature.Clone();
			(shallowCopy as BatchReactor).Pressure = (PressureAndUnit)Pressure.Clone();
			(shallowCopy as BatchReactor).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
			(shallowCopy as BatchReactor).GearboxEfficiency = (ValueAndPercentage)GearboxEfficiency.Clone();
			(shallowCopy as BatchReactor).EnergyBalance = energyBalance;
			(shallowCopy as BatchReactor).reactorModel = reactorModel;
			(shallowCopy as BatchReactor).designMode = designMode;
			(shallowCopy as BatchReactor).equipmentTag = equipmentTag;
			(shallowCopy as BatchReactor).equipmentDescription = equipmentDescription;
			(shallowCopy as BatchReactor).ProcessType = processType;
			(shallowCopy as BatchReactor).heatTransferEquipment = heatTransferEquipment;
			(shallowCopy as BatchReactor).heatTransferCoefficient = (HeatTransferAndUnit)heatTransferCoefficient.Clone();
			(shallowCopy as BatchReactor).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
			(shallowCopy as BatchReactor).heatTransferDeltaT = (TemperatureAndUnit)heatTransferDeltaT.Clone();
			(shallowCopy as BatchReactor).Style = (Style)Style.Clone();
			(shallowCopy as BatchReactor).heatingFluid = heatingFluid;
			(shallowCopy as BatchReactor).coolingFluid = coolingFluid;
			(shallowCopy as BatchReactor).Size = Size;
			(shallowCopy as BatchReactor).Opacity = Opacity;
			(shallowCopy as BatchReactor).Lid = Lid;
			(shallowCopy as BatchReactor).Bottom = Bottom;
			(shallowCopy as BatchReactor).equipmentType = equipmentType;

			(shallowCopy as BatchReactor).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as BatchReactor).pTagControlPointOffset = pTagControlPointOffset;
		}

		/// <summary>
		/// Unlike most setters in this class, the two stream properties and Performance raise no
		/// change events. Assigning to them therefore does not take part in the property-change
		/// notifications.
		/// </summary>
		public MassBalanceStream MBStreamIn
		{
			get
			{
				return mbStreamIn;
			}
			set
			{
				mbStreamIn = value;
			}
		}
		public MassBalanceStream MBStreamOut
		{
			get
			{
				return mbStreamOut;
			}
			set
			{
				mbStreamOut = value;
			}
		}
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

		#region IElement Members
		/// <summary>
		/// Fixed names shown by the host instead of names built from the runtime type.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return @"BatchReactor"; }
		}

		[Browsable(false)]
		public override string Description
		{
			get { return @"BatchReactor"; }
		}
		#endregion

		/// <summary>
		/// Raises changing and changed events only when the value differs, passing false as the
		/// second argument. The value is not saved with the element.
		/// </summary>
		[Category("Custom Properties")]
		[Description("Gets or sets the NonUndoableProperty's value.")]
		[InvalidateOnChanged(true)]
		public string UndoableProperty
		{
			get { return undoableProperty; }
			set
			{
				if (undoableProperty != value)
				{
					RaisePropertyChangingEvent("UndoableProperty",false);
					undoableProperty = value;
					RaisePropertyChangedEvent("UndoableProperty",false);
				}
			}
		}

		/// <summary>
		/// Declared with "new", so this setter runs only when the caller holds a BatchReactor
		/// reference. A call through a base-type reference skips these events and the Invalidate.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[MergableProperty(false)]
		[InvalidateOnChanged(true)]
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
		/// Passes true as the second event argument, unlike Size and Opacity. The comparison is by
		/// reference through the getter, which returns base.Style.
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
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

		/// <summary>
		/// Re-exposes the base collection, read-only, so it can carry this class's category and
		/// description attributes.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get { return base.Layers; }
		}

		/// <summary>
		/// Compares with base.Size and, on change, sets it and repaints between the two events. Any
		/// tag repositioning happens in OnSizePositionChanged.
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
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
		[CycadElement]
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
		/// The events raised here use the name "Pinpoint", spelled differently from the property.
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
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

		/// <summary>
		/// Read-only re-exposure of the base collection. OnAddToDiagram and DrawShape add and
		/// remove points in it directly.
		/// </summary>
		[Category("Process Unit")]
		[Description("Sets the values for the Connection Points.")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			get { return base.ConnectionPoints; }
		}

		/// <summary>
		/// Raises changing and changed events on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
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

		/// <summary>
		/// Replaces only the field. The point already held in ConnectionPoints and in designPoints
		/// stays there.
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

		[Category("Process Unit")]
		[CycadElement]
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
		/// Null until OnAddToDiagram has run, because only that method creates the collection.
		/// </summary>
		[Category("Process Unit")]
		[CycadElement]
		public ConnectionPointCollection Datapoints
		{
			get { return dataPoints; }
			set
			{
				if (dataPoints != value)
				{
					dataPoints = value;
				}
			}
		}

		[Browsable(false)]
		public DataPoint Datapoint
		{
			get { return datapt; }
			set
			{
				if (datapt != value)
				{
					datapt = value;
				}
			}
		}

		/// <summary>
		/// Events fire only when a different object reference is assigned. Changing values inside
		/// the current object raises nothing.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatLoss
		{
			get { return heatLoss; }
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
		/// The setter swaps the reference without events and without updating the design or data
		/// points, which keep the list they were given.
		/// </summary>
		[Category("Process Unit")]
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get { return componentsList; }
			set { componentsList = value; }
		}

		/// <summary>
		/// The getter returns the field in both branches, so a null field gives null. The setter
		/// raises events named "Selected" with true as the second argument.
		/// </summary>
		[Browsable(false)]
		public ArrayList SelectedList
		{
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
					RaisePropertyChangingEvent("Selected", true);
					selectedList = value;
					RaisePropertyChangedEvent("Selected", true);
				}
			}
		}


		/// <summary>
		/// Backed by heatingFluid, so this value is what the archive, the clone and XmlProcessUnit
		/// treat as the heating fluid. The events use the name "HeatingFluid".
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		[Editor(typeof (UICompositionEventEditor), typeof (UITypeEditor))]
		public string HeatTransferFluid
		{
			get { return heatingFluid; }
			set
			{
				if (heatingFluid != value)
				{
					RaisePropertyChangingEvent("HeatingFluid");
					heatingFluid = value;
					RaisePropertyChangedEvent("HeatingFluid");
				}
			}
		}

		[Category("EnergyBalance")]
		[Editor(typeof (UICompositionEventEditor), typeof (UITypeEditor))]
		public string CoolingFluid
		{
			get { return coolingFluid; }
			set
			{
				if (coolingFluid != value)
				{
					RaisePropertyChangingEvent("CoolingFluid");
					coolingFluid = value;
					RaisePropertyChangedEvent("CoolingFluid");
				}
			}
		}

		/// <summary>
		/// Stored in the archive as a boolean. A new element starts active.
		/// </summary>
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
		/// Changes are stored without any events.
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
			get
			{
				// Takes the second dot-separated part of ToString(), for example
				// "DorvoTec.BatchReactor" gives "BatchReactor". The getter overwrites
				// the stored field every time, so a value set through the setter is only kept
				// until the next read. A string with no dot makes temp[1] throw.
				string processLongName = this.ToString();
				string[] temp = new string[2] {"", ""};
				// Split returns a new array, so the two-element array set up just before is
				// replaced. For "A.B.C", temp[1] is "B".
				temp = processLongName.Split('.');
				processType = temp[1];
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
		/// The repaint matters because DrawText draws this tag. No property events are raised.
		/// </summary>
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement] 
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))] 
		public string EquipmentTag
		{
			get { return equipmentTag; }
			set
			{
				if(equipmentTag != value)
				{
					equipmentTag = value ; 
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement] 
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))] 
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
		/// EquipmentList copies processType into this field when it is empty, so reading the
		/// spreadsheet row can change the stored value.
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
				if (equipmentType != value)
				{
					equipmentType = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Stored and read as a number without events. Nothing else in this class reads it.
		/// </summary>
		[Category("Reactions")]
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
		/// Moves the tag and raises property and size-position events around the assignment. It
		/// does not change pTagControlPointOffset, so MoveElementPointCallback updates the offset
		/// before calling this setter.
		/// </summary>
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		[ReadOnly(true)]
		[InvalidateOnChanged(true)]
		public Point2D EquipmentTagControlPoint
		{
			get { return pTagControlPointLocation; }
			set
			{
				var tagpoint = value;
				if (pTagControlPointLocation != tagpoint)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = tagpoint;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// Adds the yellow tag handle to the base control points. It is created on the first build
		/// only and reused afterwards, so references held by the other callbacks stay valid. Its
		/// Absolute position with an empty offset is replaced by GetElementPointLocationCallback.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection col = base.BuildControlPoints();

			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Absolute, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			col.Add(pTagControlPoint);

			return col;
		}

		//	We need to check whether the characteristic point can be moved by the user interface. 
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Claims the location and move callbacks only for the tag handle. All other points go
			// to the base.
			if (elementPoint == pTagControlPoint)
				return true;

			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// Returns the stored tag location for the tag handle and leaves every other point to the
		/// base implementation.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			Point2D lbpt = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);

			if (elementPoint == pTagControlPoint)
				return pTagControlPointLocation;

			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Allows every point to move and never changes the requested offset, whatever
		/// allowAdjustingOffset says.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;	
		}

		/// <summary>
		/// For the tag handle, adds the drag offset to the current location, stores the new
		/// distance from the centre, then sets the location. For example, with the centre at (1, 1)
		/// and the tag at (1, 2.125), a drag of (0.5, 0) gives (1.5, 2.125) and an offset of (0.5,
		/// 1.125). Drags of other points do nothing here.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D pt = EquipmentTagControlPoint;
				pt.Offset(offset);
				pTagControlPointOffset.X = pt.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = pt.Y - BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = pt;
			}
		}

		/// <summary>
		/// Runs the base first, then gives the design point the shared components list. The fixed
		/// points are added only when ConnectionPoints is empty, so a loaded element that already
		/// holds points gets no duplicates.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			designpt.ComponentsList = componentsList;

			if (ConnectionPoints.Count == 0)
			{
				// Adding order is inlets, output, gas, charge, heat-transfer, then design point.
				// The same objects stay referenced by the fields.
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(input2);
				ConnectionPoints.Add(input3);
				ConnectionPoints.Add(input4);
				ConnectionPoints.Add(input5);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(gasIn);
				ConnectionPoints.Add(gasOut);
				ConnectionPoints.Add(chargeIn);
				ConnectionPoints.Add(chargeOut);
				ConnectionPoints.Add(heatTransferPtIn);
				ConnectionPoints.Add(heatTransferPtOut);
				ConnectionPoints.Add(designpt);
			}
			// A new data point at the right-top corner with zero offset is built on every call. It
			// gets the same components list, and a new collection replaces any earlier one.
			Point2DExtended dpos = new Point2DExtended( new Point2D() { X = new MeasurementUnit(0.0), Y = new MeasurementUnit(0.0) });
			datapt = new DataPoint(ConnectionPointType.Pin, ElementPointPositionType.RightTop, dpos );
			datapt.ComponentsList = componentsList;
			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0)
	 		{
				dataPoints.Add(datapt);
			}


			Point2D center = this.BoundingRectangle.Center;
			// Pushes the tag down by 0.75 of the vessel height from the centre. For example, a 1.5
			// m tall vessel places the tag 1.125 m below the centre. A placed tag keeps its
			// offset.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = BoundingRectangle.Height / 2.0 * 1.5;
			// The tag is placed at the centre plus its offset, whether that offset is the one just
			// set or one kept from a drag or a load.
			center.Offset(pTagControlPointOffset);
			pTagControlPointLocation = center;
			PositionConnectionPoints();
		}

		/// <summary>
		/// Runs the base first, then puts the tag at the new centre plus its stored offset. For
		/// example, a centre of (2, 3) with an offset of (0, 1.125) puts the tag at (2, 4.125).
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A size still held in pixels is replaced by a fixed 1.5 × 1.5 inches, so the drawing
			// arithmetic below always works in world units.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Inches), new MeasurementUnit(1.5, MeasurementUnitType.Inches));
			}
			Point2D center = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			center.X = center.X + pTagControlPointOffset.X;
			center.Y = center.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = center;
		}

		private void PositionConnectionPoints()
		{
		}

		/// <summary>
		/// Sets or returns the value that controls whether the entered parameters will be used in the calculation.
		/// </summary>
		[Category("Process Unit")]
		[Description("Sets the calculation mode.")]
		[CycadElement] 
		public eDesignMode DesignMode
		{
			// Stored and read as a number, with no events on change.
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
		/// The setter stores the text without events.
		/// </summary>
		[XmlIgnore]
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[CycadElement]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		[Hookable(true)]
		[MergableProperty(false)]
		[InvalidateOnChanged(true)]
		public string Reactions
		{
			get { return reactions; }
			set
			{
				reactions = value ;
			}
		}

		/// <summary>
		/// Both branches return the field, so a null list reads as null. The setter raises events
		/// with true as the second argument when the reference changes.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if(reactionExtList != null)
					return reactionExtList;
				return null;
			}
			set
			{
				if(reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// The events for this property are named "Power" rather than "MotorPower".
		/// </summary>
		[Category("Vessel")]
		[Description("BatchReactor Mixer Power")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public PowerAndUnit MotorPower
		{
			get { return motorPower; }
			set
			{
				if (motorPower != value)
				{
					RaisePropertyChangingEvent("Power", true);
					motorPower = value;
					RaisePropertyChangedEvent("Power", true);
				}
			}
		}

		/// <summary>
		/// Events fire only when a different object is assigned. Editing the current object's
		/// values raises none.
		/// </summary>
		[Category("Calculation")]
		[Description("BatchReactor Volume")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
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
		[Description("BatchReactor vessel materials of construction")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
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


		[Category("Vessel")]
		[Description("BatchReactor Temperature")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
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

		[Category("Vessel")]
		[Description("BatchReactor Pressure")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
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

		/// <summary>
		/// Stored as a number and written to the XML export by its enum name.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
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

		/// <summary>
		/// Only Mechanical draws anything in DrawShape. None and Pneumatic leave the agitator area
		/// empty.
		/// </summary>
		[Category("Equipment")]
		[CycadElement]
		public eAgitatorType AgitationEquipment
		{
			get { return agitationEquipment; }
			set
			{
				if (agitationEquipment != value)
				{
					RaisePropertyChangingEvent("AgitationEquipment");
					agitationEquipment = value;
					RaisePropertyChangedEvent("AgitationEquipment");
				}
			}
		}

		/// <summary>
		/// Changes show on the next paint, because DrawShape decides there whether the
		/// heat-transfer points are in ConnectionPoints and where they sit.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		public eHeatTransferEquipment HeatTransferEquipment
		{
			get { return heatTransferEquipment; }
			set
			{
				if (heatTransferEquipment != value)
				{
					RaisePropertyChangingEvent("Heat Transfer Equipment");
					heatTransferEquipment = value;
					RaisePropertyChangedEvent("Heat Transfer Equipment");
				}
			}
		}

		[Category("Calculation")]
		[CycadElement]
		public EvaporationRateAndUnit EvaporationRate
		{
			get { return evaporationRate; }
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

		[Category("EnergyBalance")]
		[CycadElement]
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

		[Category("EnergyBalance")]
		[Description("Change in temperature between inlet and outlet of heat transfer equipment")]
		[CycadElement]
		public TemperatureAndUnit HeatTransferDeltaT
		{
			get { return heatTransferDeltaT; }
			set
			{
				if (heatTransferDeltaT != value)
				{
					RaisePropertyChangingEvent("Heat Transfer DeltaT");
					heatTransferDeltaT = value;
					RaisePropertyChangedEvent("Heat Transfer DeltaT");
				}
			}
		}

		/// <summary>
		/// Selects the top of the vessel in DrawShape: a flat line, a dished arc with flange lines,
		/// or nothing for Open.
		/// </summary>
		[Category("Equipment")]
		[CycadElement]
		public eLid Lid
		{
			get { return lid; }
			set
			{
				if (lid != value)
				{
					RaisePropertyChangingEvent("Lid");
					lid = value;
					RaisePropertyChangedEvent("Lid");
				}
			}
		}

		/// <summary>
		/// Selects the bottom in DrawShape: a line, a cone to a middle point, or a dished arc with
		/// flange lines.
		/// </summary>
		[Category("Equipment")]
		[CycadElement]
		public eBottom Bottom
		{
			get { return bottom; }
			set
			{
				if (bottom != value)
				{
					RaisePropertyChangingEvent("Bottom");
					bottom = value;
					RaisePropertyChangedEvent("Bottom");
				}
			}
		}

		[Category("EnergyBalance")]
		[Description("HeatTransferArea")]
		[CycadElement]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public AreaAndUnit HeatTransferArea
		{
			get { return heatTransferArea; }
			set
			{
				if (heatTransferArea != value)
				{
					RaisePropertyChangingEvent("HeatTransferArea", true);
					heatTransferArea = value;
					RaisePropertyChangedEvent("HeatTransferArea", true);
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		public HeatTransferAndUnit HeatTransferCoefficient
		{
			get { return heatTransferCoefficient; }
			set
			{
				if (heatTransferCoefficient != value)
				{
					RaisePropertyChangingEvent("Heat Transfer Coefficient");
					heatTransferCoefficient = value;
					RaisePropertyChangedEvent("Heat Transfer Coefficient");
				}
			}
		}

		[Category("Vessel")]
		[Description("Percentage of the total volume that is active")]
		public ValueAndPercentage VolumeUtilisation
		{
			get { return volumeUtilisation; }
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


		[CycadElement]
		[Category("Vessel")]
		[Description("Efficiency of the motorgearbox for stirring")]
		public ValueAndPercentage GearboxEfficiency
		{
			get { return gearboxEfficiency; }
			set
			{
				if (gearboxEfficiency != value)
				{
					RaisePropertyChangingEvent("Gearbox Efficiency");
					gearboxEfficiency = value;
					RaisePropertyChangedEvent("Gearbox Efficiency");
				}
			}
		}

		[Browsable(false)]
		public Reaction ReactionSingle
		{
			get { return reactionSingle; }
			set { reactionSingle = value; }
		}


		/// <summary>
		/// Every dimension is scaled from arrowSize, a third of the bounding width. For a 1.5 inch
		/// wide element, arrowSize is 0.5 inch and the flange overhang of arrowSize/6 is about
		/// 0.083 inch. Besides drawing, this method moves the output, charge-out and heat-transfer
		/// points, and adds or removes the heat-transfer points.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			MeasurementUnit arrowSize = new MeasurementUnit();
			arrowSize = (BoundingRectangle.Right - BoundingRectangle.Left) / 3;
			// pt1 to pt4 are the top-left, top-right, bottom-left and bottom-right corners of the
			// bounding rectangle. pt5 is the bottom-centre point moved half an arrowSize toward
			// the top, and pt6 is the top-centre point moved by twice arrowSize away from it.
			Point2D pt1 = new Point2D();
			pt1.Y = this.BoundingRectangle.Top;
			pt1.X = this.BoundingRectangle.Left;
			Point2D pt2 = new Point2D();
			pt2.Y = this.BoundingRectangle.Top;
			pt2.X = this.BoundingRectangle.Right;
			Point2D pt3 = new Point2D();
			pt3.Y = this.BoundingRectangle.Bottom;
			pt3.X = this.BoundingRectangle.Left;
			Point2D pt4 = new Point2D();
			pt4.Y = this.BoundingRectangle.Bottom;
			pt4.X = this.BoundingRectangle.Right;
			Point2D pt5 = new Point2D();
			pt5.X = (pt3.X + pt4.X) / 2;
			pt5.Y = pt4.Y - arrowSize / 2;
			Point2D pt6 = new Point2D();
			pt6.X = (pt3.X + pt4.X) / 2;
			pt6.Y = pt2.Y - arrowSize * 2;
			Point2D pt7 = new Point2D();
			pt7.X = pt5.X - arrowSize / 4;
			pt7.Y = pt5.Y ;
			Point2D pt8 = new Point2D();
			pt8.X = pt5.X + arrowSize / 4;
			pt8.Y = pt5.Y ;
			
			// Jacket corner points. jktopleft and jkbottomright lie arrowSize/6 outside the right
			// edge and jktopright and jkbottomleft the same distance outside the left edge, each
			// two thirds of an arrowSize in from the top or bottom edge.
			Point2D jktopleft = new Point2D();
			jktopleft.Y = BoundingRectangle.Top + arrowSize / 2 + arrowSize / 6 ;
			jktopleft.X = BoundingRectangle.Right + arrowSize / 6;
			Point2D jkbottomright = new Point2D();
			jkbottomright.Y = BoundingRectangle.Bottom - arrowSize / 2 - arrowSize / 6;
			jkbottomright.X = BoundingRectangle.Right + arrowSize / 6;
			Point2D jktopright = new Point2D();
			jktopright.Y = BoundingRectangle.Top + arrowSize / 2 + arrowSize / 6 ;
			jktopright.X = BoundingRectangle.Left - arrowSize / 6;
			Point2D jkbottomleft = new Point2D();
			jkbottomleft.Y = BoundingRectangle.Bottom - arrowSize / 2 - arrowSize / 6;
			jkbottomleft.X = BoundingRectangle.Left - arrowSize / 6;
			
			// Tip of the conical bottom, at the horizontal centre and a third of an arrowSize past
			// the bottom edge.
			Point2D coiltopmiddle = new Point2D();
			coiltopmiddle.Y = BoundingRectangle.Bottom + arrowSize / 3;
			coiltopmiddle.X = (BoundingRectangle.Left + BoundingRectangle.Right) / 2;
			
			Point2D dishedtopmiddle = new Point2D();
			dishedtopmiddle.Y = BoundingRectangle.Top ;
			dishedtopmiddle.X = (BoundingRectangle.Right + BoundingRectangle.Left) / 2;
			
			Point2D bottomleft = new Point2D();
			bottomleft.Y = BoundingRectangle.Bottom ;
			bottomleft.X = BoundingRectangle.Left;
			
			Point2D bottomright = new Point2D();
			bottomright.Y = BoundingRectangle.Bottom ;
			bottomright.X = BoundingRectangle.Right ;
			
			Rectangle2D lidDishedEnd = new Rectangle2D(pt1.X, pt1.Y, pt2.X - pt1.X, pt3.Y - pt1.Y);
			// A box one arrowSize tall centred on the top edge; its half arc draws the dished lid.
			// The box on the next line does the same for the bottom edge.
			Rectangle2D bottomDishedEnd2 = new Rectangle2D(pt1.X, pt1.Y - arrowSize / 2, pt2.X - pt1.X, arrowSize);
			Rectangle2D bottomDishedEnd = new Rectangle2D(pt3.X, pt3.Y - arrowSize / 2, pt2.X - pt1.X, arrowSize);
			
			// The body is three sides only: right, bottom and left. It is filled and outlined, and
			// the lid branch below supplies any top edge.
			Polyspline poly1 = new Polyspline();
			Line line1 = new Line(pt2, pt4);
			Line line2 = new Line(pt4, pt3);
			Line line3 = new Line(pt3, pt1);
			poly1.AddToTail(line1);
			poly1.AddToTail(line2);
			poly1.AddToTail(line3);
			FillGeometryPrimitive(engine, poly1);
			DrawGeometryPrimitive(engine, poly1);
			
			// Offsets for the heat-transfer points start at zero. Only the Coils and Jacket
			// branches give them real values before they are applied.
			Point2D leftheattransfer = new Point2D();
			leftheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
			leftheattransfer.Y = new MeasurementUnit(-0.2, MeasurementUnitType.Meter);
			Point2D rightheattransfer = new Point2D();
			rightheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
			rightheattransfer.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
			Point2D bottomheattransfer = new Point2D();
			bottomheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
			bottomheattransfer.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
			switch (lid)
			{
				// A flat lid is one line across the top, reaching arrowSize/4 past each side.
				case eLid.Flat:
					Point2D lidfl = new Point2D();
					lidfl.Y = BoundingRectangle.Top;
					lidfl.X = BoundingRectangle.Left - arrowSize / 4;
					Point2D lidfr = new Point2D();
					lidfr.Y = BoundingRectangle.Top;
					lidfr.X = BoundingRectangle.Right + arrowSize / 4;
					DrawLine(engine, lidfl, lidfr);
					break;
					
				// The dished lid is a half arc over the top edge plus two flange lines that reach
				// arrowSize/6 past each side, the second one arrowSize/12 further in.
				case eLid.DishedEnd:
					DrawArc(engine, bottomDishedEnd2, 180, 180);
					DrawLine(engine, pt1, pt2);
					Point2D dle1 = new Point2D();
					Point2D dle2 = new Point2D();
					dle1.X = pt1.X - arrowSize / 6;
					dle1.Y = pt1.Y;
					dle2.X = pt2.X + arrowSize / 6;
					dle2.Y = pt2.Y;
					DrawLine(engine, dle1, dle2);
					Point2D dlr1 = new Point2D();
					Point2D dlr2 = new Point2D();
					dlr1.X = dle1.X;
					dlr1.Y = pt1.Y + arrowSize / 12;
					dlr2.X = dle2.X;
					dlr2.Y = pt2.Y + arrowSize / 12;
					DrawLine(engine, dlr1, dlr2);
					break;
				case eLid.Open:
					break;
			}
			switch (bottom)
			{
				case eBottom.Flat:
					DrawLine(engine, bottomleft, pt3);
					DrawLine(engine, bottomright, pt4);
					DrawLine(engine, bottomleft, bottomright);
					break;
					
				// Two lines join the bottom corners to the cone tip. The bottom edge between them
				// comes from the body outline.
				case eBottom.Conical:
					DrawLine(engine, pt3, coiltopmiddle);
					DrawLine(engine, coiltopmiddle, pt4);
					break;
					
				// A half arc under the bottom edge with two flange lines, mirroring the dished
				// lid.
				case eBottom.DishedEnd:
					DrawArc(engine, bottomDishedEnd, 0, 180);
					Point2D bde1 = new Point2D();
					Point2D bde2 = new Point2D();
					bde1.X = pt3.X - arrowSize / 6;
					bde1.Y = pt3.Y;
					bde2.X = pt4.X + arrowSize / 6;
					bde2.Y = pt4.Y;
					DrawLine(engine, bde1, bde2);
					Point2D bdr1 = new Point2D();
					Point2D bdr2 = new Point2D();
					bdr1.X = bde1.X;
					bdr1.Y = pt3.Y - arrowSize / 12;
					bdr2.X = bde2.X;
					bdr2.Y = pt4.Y - arrowSize / 12;
					DrawLine(engine, bdr1, bdr2);
					if (chargeOut != null)
					{
						Point2D offset = new Point2D();
						offset.Y = new MeasurementUnit(arrowSize/2);
						offset.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
						chargeOut.PositionType = ElementPointPositionType.Right;
						chargeOut.Offset = new Point2DExtended(offset);
					}
					break;
			}


			// This style sets a 0.5 mm outline on the graphics for the agitator and heat-transfer
			// shapes, and the using block disposes it after them.
			using (Style sty = new Style())
			{
				MeasurementUnit ow = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
				sty.OutlineProperties.Weight = new LineWeight(ow);
				engine.Graphics.SetStyle(sty);
				
				switch (agitationEquipment)
				{
					case eAgitatorType.Mechanical:
						// pt7 and pt8 are built again from pt5 so each paint starts from the same
						// points. With coils fitted, pt5, pt7 and pt8 all move a quarter arrowSize
						// toward the top to clear the coil.
						pt7 = new Point2D();
						pt7.X = pt5.X - arrowSize / 4;
						pt7.Y = pt5.Y;
						pt8 = new Point2D();
						pt8.X = pt5.X + arrowSize / 4;
						pt8.Y = pt5.Y;
						
						if (heatTransferEquipment == eHeatTransferEquipment.Coils)
						{
							pt7.Y = pt7.Y - arrowSize / 4;
							pt8.Y = pt8.Y - arrowSize / 4;
							pt5.Y = pt5.Y - arrowSize / 4;
						}
						
						Rectangle2D rectangle1 = new Rectangle2D(pt7.X - arrowSize / 2, pt5.Y - arrowSize / 4, arrowSize / 2, arrowSize / 3);
						Rectangle2D rectangle2 = new Rectangle2D(pt5.X + arrowSize / 4, pt5.Y - arrowSize / 4, arrowSize / 2, arrowSize / 3);
						// The shaft runs from pt6 to pt5. Two half circles, one arrowSize/3 to
						// each side of pt5, and two diagonals crossing at pt5 form the impeller.
						DrawLine(engine, pt6, pt5);
						MeasurementUnit circleSize = new MeasurementUnit();
						circleSize = BoundingRectangle.Height / 10;
						Rectangle2D gearboxcircle1 = new Rectangle2D(pt5.X - arrowSize / 3 - circleSize, pt5.Y - circleSize / 2, circleSize, circleSize);
						Rectangle2D gearboxcircle2 = new Rectangle2D(pt5.X + arrowSize / 3, pt5.Y - circleSize / 2, circleSize, circleSize);
						DrawArc(engine, gearboxcircle2, 270, 180);
						DrawArc(engine, gearboxcircle1, 90, 180);
						Point2D point1 = new Point2D();
						point1.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
						point1.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
						Point2D point2 = new Point2D();
						point2.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
						point2.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
						point1.X = pt5.X - arrowSize / 3 - circleSize / 2;
						point1.Y = pt5.Y - circleSize / 2;
						point2.X = pt5.X + arrowSize / 3 + circleSize / 2;
						point2.Y = pt5.Y + circleSize / 2;
						DrawLine(engine, point1, point2);
						point1.X = pt5.X - arrowSize / 3 - circleSize / 2;
						point1.Y = pt5.Y + circleSize / 2;
						point2.X = pt5.X + arrowSize / 3 + circleSize / 2;
						point2.Y = pt5.Y - circleSize / 2;
						DrawLine(engine, point1, point2);
						MeasurementUnit motorHeight = new MeasurementUnit();
						// circleSize is reused here as a width unit for the motor. For a 1.5 inch
						// square element it is 0.05 inch, so the motor is 0.3 inch wide, its sides
						// 0.25 inch long and its peak 0.325 inch from its base.
						motorHeight = BoundingRectangle.Height / 30;
						circleSize = BoundingRectangle.Width / 30;
						// The motor outline starts a fixed 0.025 inch past the shaft top, so
						// this gap does not scale with the vessel.
						MeasurementUnit motorBase = pt6.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);
						point1.X = pt6.X - 3 * circleSize;
						point1.Y = motorBase;
						point2.X = pt6.X + 3 * circleSize;
						point2.Y = motorBase;
						Line motorLine1 = new Line(point1, point2);
						point1.X = pt6.X + 3 * circleSize;
						point1.Y = motorBase;
						point2.X = pt6.X + 3 * circleSize;
						point2.Y = motorBase + 5 * motorHeight;
						Line motorLine2 = new Line(point1, point2);
						point1.X = pt6.X + 3 * circleSize;
						point1.Y = motorBase + 5 * motorHeight;
						point2.X = pt6.X + 2 * circleSize;
						point2.Y = motorBase + 6.5 * motorHeight;
						Line motorLine3 = new Line(point1, point2);
						point1.X = pt6.X + 2 * circleSize;
						point1.Y = motorBase + 6.5 * motorHeight;
						point2.X = pt6.X - 2 * circleSize;
						point2.Y = motorBase + 6.5 * motorHeight;
						Line motorLine4 = new Line(point1, point2);
						point1.X = pt6.X - 2 * circleSize;
						point1.Y = motorBase + 6.5 * motorHeight;
						point2.X = pt6.X - 3 * circleSize;
						point2.Y = motorBase + 5 * motorHeight;
						Line motorLine5 = new Line(point1, point2);
						point1.X = pt6.X - 3 * circleSize;
						point1.Y = motorBase + 5 * motorHeight;
						point2.X = pt6.X - 3 * circleSize;
						point2.Y = motorBase;
						Line motorLine6 = new Line(point1, point2);
						Polyspline motorPoly = new Polyspline();
						motorPoly.AddToTail(motorLine1);
						motorPoly.AddToTail(motorLine2);
						motorPoly.AddToTail(motorLine3);
						motorPoly.AddToTail(motorLine4);
						motorPoly.AddToTail(motorLine5);
						motorPoly.AddToTail(motorLine6);
						// Closes the six-line outline so it can be filled before its outline is
						// drawn.
						motorPoly.CloseFigure(engine);
						FillGeometryPrimitive(engine, motorPoly);
						DrawGeometryPrimitive(engine, motorPoly);
						// Two bands across the motor, at circleSize and at five motorHeights from
						// its base.
						point1.X = pt6.X - 3 * circleSize;
						point1.Y = motorBase + circleSize;
						point2.X = pt6.X + 3 * circleSize;
						point2.Y = motorBase + circleSize;
						DrawLine(engine, point1, point2);
						point1.X = pt6.X - 3 * circleSize;
						point1.Y = motorBase + 5 * motorHeight;
						point2.X = pt6.X + 3 * circleSize;
						point2.Y = motorBase + 5 * motorHeight;
						DrawLine(engine, point1, point2);
						break;
						
					case eAgitatorType.None:
						break;
					case eAgitatorType.Pneumatic:
						break;
				}

				switch (heatTransferEquipment)
				{
					// With no heat-transfer equipment both heat-transfer points are taken out of
					// ConnectionPoints. A later Coils or Jacket paint adds the same objects back.
					case eHeatTransferEquipment.None:
						if (heatTransferPtIn != null)
						{
							ConnectionPoints.Remove(heatTransferPtIn);
						}
						if (heatTransferPtOut != null)
						{
							ConnectionPoints.Remove(heatTransferPtOut);
						}
						break;
						
					case eHeatTransferEquipment.Coils:
						// The coil starts on the bottom edge at arrowSize/2 + arrowSize/16 in from
						// the right corner, rises a third of an arrowSize, runs through seven
						// alternating half arcs each arrowSize/8 wide, and drops back to the
						// bottom edge.
						Point2D p1 = new Point2D(pt4.X - arrowSize / 2 - arrowSize / 16, pt4.Y);
						Point2D p2 = new Point2D(p1.X, p1.Y - arrowSize / 3);
						Point2D p4 = new Point2D(p2.X - arrowSize / 8, p2.Y - arrowSize / 8);
						Point2D p6 = new Point2D(p4.X - arrowSize / 8, p2.Y);
						Point2D p8 = new Point2D(p6.X - arrowSize / 8, p2.Y - arrowSize / 8);
						Point2D p10 = new Point2D(p8.X - arrowSize / 8, p2.Y);
						Point2D p12 = new Point2D(p10.X - arrowSize / 8, p2.Y - arrowSize / 8);
						Point2D p14 = new Point2D(p12.X - arrowSize / 8, p2.Y);
						Point2D p16 = new Point2D(p14.X - arrowSize / 8, p2.Y - arrowSize / 8);
						Point2D p18 = new Point2D(p16.X, p2.Y);
						Point2D p20 = new Point2D(p18.X, p1.Y);
						Point2D p22 = new Point2D(p20.X - arrowSize / 8, p2.Y);
						Point2D p24 = new Point2D(p22.X - arrowSize / 8, p2.Y - arrowSize / 8);
						Point2D p26 = new Point2D(p24.X - arrowSize / 8, p2.Y);
						Point2D p28 = new Point2D(p26.X - arrowSize / 8, p2.Y - arrowSize / 8);
						Rectangle2D p4c1 = new Rectangle2D(p4.X, p4.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p6c1 = new Rectangle2D(p6.X, p6.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p8c1 = new Rectangle2D(p8.X, p8.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p10c1 = new Rectangle2D(p10.X, p10.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p12c1 = new Rectangle2D(p12.X, p12.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p14c1 = new Rectangle2D(p14.X, p14.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p16c1 = new Rectangle2D(p16.X, p16.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p18c1 = new Rectangle2D(p18.X, p18.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p20c1 = new Rectangle2D(p20.X, p20.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p22c1 = new Rectangle2D(p22.X, p22.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p24c1 = new Rectangle2D(p24.X, p24.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p26c1 = new Rectangle2D(p26.X, p26.Y, arrowSize / 8, arrowSize / 8);
						Rectangle2D p28c1 = new Rectangle2D(p28.X, p28.Y, arrowSize / 8, arrowSize / 8);
						Polyspline coilpolys = new Polyspline();
						Line line4 = new Line(p1, p2);
						Arc arc11 = new Arc(p4c1, 0, -180);
						Arc arc22 = new Arc(p6c1, 0, 180);
						Arc arc33 = new Arc(p8c1, 0, -180);
						Arc arc44 = new Arc(p10c1, 0, 180);
						Arc arc55 = new Arc(p12c1, 0, -180);
						Arc arc66 = new Arc(p14c1, 0, 180);
						Arc arc77 = new Arc(p16c1, 0, -180);
						Line line5 = new Line(p18, p20);
						coilpolys.AddToTail(line4);
						coilpolys.AddToTail(arc11);
						coilpolys.AddToTail(arc22);
						coilpolys.AddToTail(arc33);
						coilpolys.AddToTail(arc44);
						coilpolys.AddToTail(arc55);
						coilpolys.AddToTail(arc66);
						coilpolys.AddToTail(arc77);
						coilpolys.AddToTail(line5);
						DrawGeometryPrimitive(engine, coilpolys);
						// Both points sit on the right edge with horizontal offsets of minus and
						// plus (arrowSize/2 - arrowSize/16). For an arrowSize of 0.5 that is
						// -0.21875 and 0.21875. Each is added back only if missing, so repeated
						// paints do not duplicate it.
						if (heatTransferPtIn != null)
						{
							rightheattransfer.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
							rightheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
							rightheattransfer.X = rightheattransfer.X - arrowSize / 2 + arrowSize / 16;
							heatTransferPtIn.PositionType = ElementPointPositionType.Right;
							heatTransferPtIn.Offset = new Point2DExtended(rightheattransfer);
							if (!ConnectionPoints.Contains(heatTransferPtIn))
								ConnectionPoints.Add(heatTransferPtIn);
						}
						if (heatTransferPtOut != null)
						{
							bottomheattransfer.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
							bottomheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
							bottomheattransfer.X = bottomheattransfer.X + arrowSize / 2 - arrowSize / 16;
							heatTransferPtOut.PositionType = ElementPointPositionType.Right;
							heatTransferPtOut.Offset = new Point2DExtended(bottomheattransfer);
							if (!ConnectionPoints.Contains(heatTransferPtOut))
								ConnectionPoints.Add(heatTransferPtOut);
						}
						break;
					case eHeatTransferEquipment.Jacket:
						// The inlet goes on the left edge at (-arrowSize/6, +2/3 arrowSize) and
						// the outlet at the right-bottom at (+arrowSize/6, -2/3 arrowSize). For an
						// arrowSize of 0.5 those are about 0.083 and 0.333.
						if (heatTransferPtIn != null)
						{
							leftheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
							leftheattransfer.X = leftheattransfer.X - arrowSize / 6;
							leftheattransfer.Y = new MeasurementUnit(-0.0, MeasurementUnitType.Meter);
							leftheattransfer.Y = leftheattransfer.Y + 2 * arrowSize / 3;
							heatTransferPtIn.PositionType = ElementPointPositionType.Left;
							heatTransferPtIn.Offset = new Point2DExtended(leftheattransfer);
							if (!ConnectionPoints.Contains(heatTransferPtIn))
								ConnectionPoints.Add(heatTransferPtIn);
						}
						if (heatTransferPtOut != null)
						{
							leftheattransfer.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
							leftheattransfer.X = leftheattransfer.X + arrowSize / 6;
							leftheattransfer.Y = new MeasurementUnit(-0.0, MeasurementUnitType.Meter);
							leftheattransfer.Y = leftheattransfer.Y - 2 * arrowSize / 3;
							heatTransferPtOut.PositionType = ElementPointPositionType.RightBottom;
							heatTransferPtOut.Offset = new Point2DExtended(leftheattransfer);
							if (!ConnectionPoints.Contains(heatTransferPtOut))
								ConnectionPoints.Add(heatTransferPtOut);
						}
						// The corners move arrowSize/6 toward the middle only after the body has
						// been drawn. The shift affects just the jacket lines, which run from
						// these corners out to the jacket points.
						pt2.Y = pt2.Y + arrowSize / 6;
						pt1.Y = pt1.Y + arrowSize / 6;
						pt3.Y = pt3.Y - arrowSize / 6;
						pt4.Y = pt4.Y - arrowSize / 6;
						Polyspline jacketpoly1 = new Polyspline();
						Polyspline jacketpoly2 = new Polyspline();
						Line jkline5 = new Line(pt2, jktopleft);
						Line jkline6 = new Line(jktopleft, jkbottomright);
						Line jkline7 = new Line(jkbottomright, pt4);
						
						Line jkline8 = new Line(pt1, jktopright);
						Line jkline9 = new Line(jktopright, jkbottomleft);
						Line jkline10 = new Line(jkbottomleft, pt3);
						jacketpoly1.AddToTail(jkline5);
						jacketpoly1.AddToTail(jkline6);
						jacketpoly1.AddToTail(jkline7);
						jacketpoly2.AddToTail(jkline8);
						jacketpoly2.AddToTail(jkline9);
						jacketpoly2.AddToTail(jkline10);
						DrawGeometryPrimitive(engine, jacketpoly1);
						DrawGeometryPrimitive(engine, jacketpoly2);
						break;
				}

				// Resets the output pin's offset on every paint, so any offset set elsewhere is
				// overwritten at the next draw.
				if (output1 != null)
				{
					Point2D offset = new Point2D();
					offset.Y = new MeasurementUnit(arrowSize/12);
					offset.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
					output1.Offset = new Point2DExtended(offset);
				}
			}
		}

		protected override void DrawText(IRenderEngine engine)
		{
			// Only an empty tag or a single space is skipped. Any other text, including other
			// whitespace, is drawn.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}

		/// <summary>
		/// Draws the tag text centred on EquipmentTagControlPoint, at the measured text size and in
		/// the element's font, with a thin box around it. The graphics state is saved before the
		/// transform and restored at the end, so the rotation does not leak into later drawing.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (Style tagStyle = new Style())
			{
				tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
				tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				tagStyle.OutlineProperties.Weight = LineWeight.Thin;
				using (Font tagFont = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					tagStyle.TextProperties.Font = tagFont;
					engine.Graphics.SetStyle(tagStyle);
					IRenderGraphics graphics = engine.Graphics;
					ParagraphText pt = new ParagraphText("", Rectangle2D.Empty);
					pt.Text = equipmentTag;
					Size2D maxSize = Rendering.MeasureString(engine,equipmentTag);
					pt.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - maxSize.Width / 2, EquipmentTagControlPoint.Y - maxSize.Height / 2, maxSize.Width, maxSize.Height);
					// With the angle at zero degrees, the rotation about the text centre leaves
					// the text unrotated.
					Angle rotationAngle = new Angle(0, AngleUnitType.Degree);
					IRenderGraphicsState oldState = graphics.SaveState();
					TransformOperationQueue txQueue = new TransformOperationQueue();
					Point2D center = new Point2D();
					if (pt != null)
						center = CoordinateConverter.WorldToPage(this, pt.BoundingRectangle.Center);
					if(pt == null)
						return;
					txQueue.Enqueue(new TransformRotate(rotationAngle, center));
					graphics.Transform = txQueue.GetCompositeMatrix(graphics.UnitType);
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
					// Text and box are converted from world to page coordinates before rendering.
					// The text is filled first and the box outlined after.
					CoordinateConverter.WorldToPage(this, pt).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, pt.BoundingRectangle).RenderOutline(graphics);
					graphics.RestoreState(oldState);
				}
			}
		}


		/// <summary>
		/// Appends one ParameterList element under node, created from node's owner document, with
		/// tag, type, volume, operating values, heat-transfer settings, fluids, reactions and
		/// evaporation rate. Type comes from the processType field, not the ProcessType getter, so
		/// it holds whatever was last read or set.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc) 
		{
			XmlElement parameterListElement = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cycadXml = new CycadXml();
			cycadXml.AppendXmlNode(parameterListElement, "EquipmentTag", equipmentTag);
			cycadXml.AppendXmlNode(parameterListElement, "Type", processType); 
			cycadXml.AppendXmlParameterUtilNode(parameterListElement, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Temperature", Temperature.Temperature, Temperature.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Pressure", Pressure.Pressure, Pressure.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Volume Utilisation", VolumeUtilisation.Percentage, VolumeUtilisation.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Motor Power", MotorPower.Power, MotorPower.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Gearbox Efficiency", GearboxEfficiency.Percentage, GearboxEfficiency.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Energy Balance", energyBalance.ToString(),"");
			cycadXml.AppendXmlParameterNode(parameterListElement, "Heat Transfer Equipment",heatTransferEquipment.ToString(),"");
			cycadXml.AppendXmlParameterNode(parameterListElement, "Heat Transfer Coefficient", heatTransferCoefficient.HeatTransferCoefficient,heatTransferCoefficient.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Heat Transfer Area", heatTransferArea.Area,heatTransferArea.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Heat Transfer DeltaT", heatTransferDeltaT.Temperature,heatTransferDeltaT.Unit);
			cycadXml.AppendXmlParameterNode(parameterListElement, "Heat Transfer Fluid", heatingFluid, "");
			cycadXml.AppendXmlParameterNode(parameterListElement, "Cooling Fluid", coolingFluid, "");
			reactionExtList.XmlWriteReactions(parameterListElement);
			EvaporationRateAndUnit myxmlevap = new EvaporationRateAndUnit();
			myxmlevap.XmlWriteEvaporation(evaporationRate, parameterListElement);
			node.AppendChild(parameterListElement);
		}

		/// <summary>
		/// Fills one spreadsheet row from column col+1 and returns the same row index. Columns:
		/// col+1 type, col+3 temperature, col+4 pressure, col+5 volume, col+6 design volume, col+7
		/// material, col+8 mass to, col+9 mass from, col+10 their difference, col+11 duty. Column
		/// col+2 is left untouched.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			{
				int colsl = col;
				int rowsl = row;
				colsl = colsl + 1;
				// Writing a row therefore also changes the stored equipmentType, which is saved
				// with the element afterwards.
				if (equipmentType == "")									//	Allows for already existing items 
					equipmentType = processType;
				shv.Cells[rowsl, colsl].Text = equipmentType;
				colsl = colsl + 1;
				colsl = colsl + 1;
				shv.Cells[rowsl, colsl].Text = Temperature.Temperature + ", " + Temperature.Unit;
				colsl = colsl + 1;
				shv.Cells[rowsl, colsl].Text = Pressure.Pressure + ", " + Pressure.Unit;
				colsl = colsl + 1;
				shv.Cells[rowsl, colsl].Text = VolumeToUnit();
				colsl = colsl + 1;
				shv.Cells[rowsl, colsl].Text = VolumeDesignToUnit();
				colsl = colsl + 1;
				shv.Cells[rowsl, colsl].Text = MaterialsOfConstruction.ToString();
				double ColMassTo = 0;
				double ColMassFrom = 0;
				// One four-decimal number format is shared by the three mass columns.
				var formatcolsev = new NumberCellType();
				formatcolsev.DecimalPlaces = 4;
				colsl = colsl + 1;
				ColMassTo = MassToUnit();
				shv.Cells[rowsl, colsl].Value = MassToUnit();
				shv.Cells[rowsl, colsl].CellType = formatcolsev;
				colsl = colsl + 1;
				ColMassFrom = MassFromUnit();
				shv.Cells[rowsl, colsl].Value = ColMassFrom;
				shv.Cells[rowsl, colsl].CellType = formatcolsev;
				colsl = colsl + 1;
				// The difference is mass from minus mass to. With 120 from and 100 to, the cell
				// shows 20.
				shv.Cells[rowsl, colsl].Value = ColMassFrom - ColMassTo;
				shv.Cells[rowsl, colsl].CellType = formatcolsev;
				colsl = colsl + 1;
				shv.Cells[rowsl, colsl].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
				return rowsl;
			}
		}

		/// <summary>
		/// Each of these helpers creates a new MassAndEnergyFlowsProcessUnit per call and passes
		/// this reactor to it, so no flow state is kept between calls.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit maef = new MassAndEnergyFlowsProcessUnit();
			return maef.MassToUnit(this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit maef = new MassAndEnergyFlowsProcessUnit();
			return maef.MassFromUnit(this);
		}

		/// <summary>
		/// Formats with "{0:f2}", so 3.14159 with unit m3 gives "3.14, m3". The decimal separator
		/// follows the current culture.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit maef = new MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string mystring = "{0:f" + decimalPlaces + "}";
			double volToUnit = maef.VolumeToUnit(this);
			string volUnits = maef.ProcessStreamVolumeUnits();
			return string.Format(mystring, volToUnit) + ", " + volUnits;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit maef = new MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string mystring = "{0:f" + decimalPlaces + "}";
			double volToUnit = maef.VolumeDesignToUnit(this);
			string volUnits = maef.ProcessStreamVolumeUnits();
			return string.Format(mystring, volToUnit) + ", " + volUnits;
		}

		/// <summary>
		/// Writes nothing to the sheet and only advances the row by one.
		/// </summary>
		public int ProcessDesignCriteria(int Row, SheetView pdc)
		{
			return Row + 1;
		}

		/// <summary>
		/// Turns off in-place text editing, so the tag can be changed only through EquipmentTag.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		/// <summary>
		/// After the base handling, a stream attached to a charge point gets a MediumOrchid outline
		/// and, if it is a ProcessStream, a description naming that point. The points are
		/// recognised only by name.
		/// </summary>
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			if ((connectionPoint.Name == "Charge In") && (plugPoint != null))
			{
				plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
				if ((plugPoint.Owner) is ProcessStream)
				{
					((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge In";
				}
			}
			if ((connectionPoint.Name == "Charge Out") && (plugPoint != null))
			{
				plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
				if ((plugPoint.Owner) is ProcessStream)
				{
					((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge Out";
				}
			}
		}

		/// <summary>
		/// Every disconnect resets the stream outline to black. Only the charge points also clear a
		/// ProcessStream's description.
		/// </summary>
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
			if ((connectionPoint.Name == "Charge In") || (connectionPoint.Name == "Charge Out"))
			{
				if ((plugPoint.Owner) is ProcessStream)
				{
					((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "";
				}
			}
		}
	}

}
