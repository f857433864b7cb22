/*
 * Models an overflow tank as a drawable process-unit element on a flowsheet diagram. It holds
 * vessel, operating and energy-balance settings, draws the tank symbol, and reports on the streams
 * attached to it. Property setters store values and mostly raise changing and changed events,
 * while SerializeObjectInfo, DeserializeObjectInfo and CloneInternals carry the fields through
 * saving, loading and copying. OnAddToDiagram creates the feed, design and twenty output
 * connection points, naming output 0 "Overflow", and the stream queries walk those points.
 * OutGoingStreamsToUnit scans the page for streams that start at those points and grows
 * overFlowList, which is then saved, exported by XmlProcessUnit and written to spreadsheet rows.
 * DrawShape paints the symbol and also adds or removes heat-transfer connection points to match
 * heatTransferEquipment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using System.Windows.Forms;
using System.Drawing;
namespace DorvoTec
{
	/// <summary>
	/// Persistent state lives in the private fields below. SerializeObjectInfo,
	/// DeserializeObjectInfo and CloneInternals each copy those fields by hand, one by one. A field
	/// that must survive saving or copying therefore needs an entry in all three, with its read
	/// placed under a newer version check.
	/// </summary>
	[CustomElementType("OverflowTank", "Jordan", "Old Library")]
	[Description("OverflowTank")]
	[CycadElement("OverflowTank")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class OverflowTank : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IVolume
	{
		/// <summary>
		/// Defaults to calculated. It is the last value written by SerializeObjectInfo, and it is
		/// read back only from archives newer than 1.0.0.8. Older files keep this default of true.
		/// </summary>
		bool active = true;
		/// <summary>
		/// Text returned by the Parameters property, whose Editor attribute opens the parameter
		/// editor. SerializeObjectInfo does not write this string.
		/// </summary>
		string parameters = "Parameters";
		string reactions = "Reactions";
		/// <summary>
		/// SerializeObjectInfo does not write this value and CloneInternals does not copy it. A
		/// loaded or copied tank therefore starts again at Extent.
		/// </summary>
		private eReactorModel reactorModel = eReactorModel.Extent;
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		private PowerAndUnit motorPower = new PowerAndUnit();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		/// <summary>
		/// Lid, bottom, agitator and material are saved as their integer enum values. Reordering or
		/// inserting members in these enums would change how existing saved files load.
		/// </summary>
		private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		/// <summary>
		/// Every loop over outputPoints runs up to this count, so it must not exceed the array
		/// length of 20 set below. PositionConnectionPoints also divides by this count minus one.
		/// </summary>
		private int numberOutputPoints = 20;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		/// <summary>
		/// Neither SerializeObjectInfo nor CloneInternals carries this value, so it is None after
		/// loading or copying. DrawShape switches on it to decide which heat-transfer connection
		/// points exist on the element.
		/// </summary>
		private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
		ConnectionPoint[] outputPoints = new ConnectionPoint[20];
		private bool drawAsBlock;
		/// <summary>
		/// The single inlet point. OnAddToDiagram adds it first to ConnectionPoints, ahead of the
		/// design point and the outputs.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Relative9, "Feed");
		/// <summary>
		/// The same object goes into designPoints in the constructors and into ConnectionPoints in
		/// OnAddToDiagram. It is also serialized as its own object, so the two collections and this
		/// field can later disagree after a load.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Relative10, "Design Point");
		/// <summary>
		/// Both heat-transfer points start at Relative12. PositionJacketPoints changes their
		/// position types, and PositionCoilPoints sets them back to Relative12.
		/// </summary>
		private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Relative12, "Heat Transfer Inlet");
		private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.Relative12, "Heat Transfer Outlet");

		//Enrgy balance components
		private EnergyLoss heatloss = new EnergyLoss();
		/// <summary>
		/// These three energy-balance objects are saved, cloned and exported to XML as whole
		/// objects. Reads of the first two, heatloss and heatTransfer, happen only from archives
		/// newer than 1.0.0.3.
		/// </summary>
		private HeatTransfer heatTransfer = new HeatTransfer();
		private Shaftwork shaftWork = new Shaftwork();
		/// <summary>
		/// Null until OutGoingStreamsToUnit first runs. Each call clears it and refills it from the
		/// page, so it reflects only the most recent scan.
		/// </summary>
		public ArrayList connectedProcessStreams;
		/// <summary>
		/// Null until TotalFlowToUnit first runs. That method clears and refills it on each call
		/// before summing.
		/// </summary>
		public ArrayList inComingStreams;

		/// <summary>
		/// Stays -1 until something assigns ProcessUnitID. The value is saved, but CloneInternals
		/// does not assign it.
		/// </summary>
		private int processUnitID = -1;
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private int numberOf = 1;
		private ArrayList componentsList = new ArrayList();
		/// <summary>
		/// Set by OutGoingStreamsToUnit when a stream starts at the "Overflow" point.
		/// XmlProcessUnit clears it before each export so that it is looked up again.
		/// </summary>
		ProcessStream overflowStream;
		/// <summary>
		/// This collection is separate from ConnectionPoints. Only DeserializeObjectInfo fills it,
		/// and the heat-transfer points that DrawShape adds go to ConnectionPoints instead.
		/// </summary>
		private ConnectionPointCollection heatTransferPoints;
		/// <summary>
		/// The new tank starts with a single design point in DesignPoints. Stream connection points
		/// are added later, in OnAddToDiagram.
		/// </summary>
		public OverflowTank()
		{
			// Sets the default outline to 0.75 mm. DrawShape switches to 0.5 mm for fittings and
			// back to this Style for some parts.
			Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.mmillimetres));

			designPoints = new ConnectionPointCollection(this);

			if (DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}
		/// <summary>
		/// Runs when loading from an archive. designPoints is not stored, so it is rebuilt here
		/// around the designpt field's object at the time this body runs.
		/// </summary>
		[Description("Constructor.")]
		protected OverflowTank(StructuredDeserializationArchive archive)
			: base(archive)
		{
			designPoints = new ConnectionPointCollection(this);
			designPoints.Add(designpt);
		}
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// This version must match the one passed to ReadVersion in DeserializeObjectInfo. A
			// new field needs a higher version here and a matching version check on the read side.
			archive.WriteVersion(2, 0, 0, 9);
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			// The overflow list is stored as a count followed by that many objects, which
			// DeserializeObjectInfo reads back in the same order.
			archive.Write(overFlowList.Count);
			for (int i = 0; i < overFlowList.Count; ++i)
			{
				archive.WriteObject(overFlowList[i]);
			}
			archive.WriteObject(this.volume);			
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			// Enums are written as plain integers, which ties saved files to the current numeric
			// order of each enum.
			archive.Write((int)lid);
			archive.Write((int)bottom);
			archive.Write((int)materialsOfConstruction);
			archive.WriteObject(this.motorPower);
			archive.Write((int)agitationEquipment);
			archive.WriteObject(heatTransferDuty);
			archive.Write((int)energyBalance);
			archive.WriteObject(heatloss);
			archive.WriteObject(heatTransfer);
			// The design point is written as a standalone object. On reading it replaces the
			// designpt field but not the entry already held in designPoints.
			archive.WriteObject(designpt);
			archive.WriteObject(shaftWork);
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(drawAsBlock);
			// A null collection is written as count 0, and the reader then leaves it null. Both
			// states therefore round-trip to the same on-disk form.
			if (heatTransferPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(heatTransferPoints.Count);
				for (int i = 0; i < heatTransferPoints.Count; ++i)
				{
					archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
				}
			}
			archive.WriteObject(this.reactionExtList);
			archive.Write(active);
		}
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			// The reader must consume fields in exactly the order SerializeObjectInfo wrote them.
			// Each version check below skips fields that older archives never contained, and those
			// fields keep their constructor defaults.
			int objectVersion = archive.ReadVersion(2, 0, 0, 9);
			// The unit ID, tag, description and tag location are read unconditionally, so every
			// supported archive version must contain them.
			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
			int nrOverflow = archive.ReadInt32();
			for (int i = 0; i < nrOverflow; i++)
			{
				// Deserialized entries are appended to the list that the field initializer already
				// created, so the list holds only what the archive stored.
				this.overFlowList.Add(archive.ReadObject() as Overflow);
			}
			// Each "as" cast yields null instead of throwing when the archive holds an object of
			// another type. The null then reaches the property getters.
			this.volume = archive.ReadObject() as VolumeAndUnit;
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;
			this.lid = (eLid)archive.ReadInt32();
			this.bottom = (eBottom)archive.ReadInt32();
			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			this.motorPower = archive.ReadObject() as PowerAndUnit;
			this.agitationEquipment = (eAgitatorType)archive.ReadInt32();
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.energyBalance =( eEnergyBalance )archive.ReadInt32();
			}
			if (objectVersion == (int)DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
				heatTransfer = archive.ReadObject() as HeatTransfer;
				// This replaces the DesignPoint object that the constructor added to designPoints.
				// The collection and the designpt field can then refer to different objects.
				designpt = archive.ReadObject() as DesignPoint;
			}
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				shaftWork = archive.ReadObject() as Shaftwork;
			}
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				numberOf = archive.ReadInt32();
			}
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				equipmentType = archive.ReadString();
			}
			// Everything in this block exists only in archives newer than 1.0.0.7. That covers
			// drawAsBlock, the heat-transfer points and the reactions, which are read in that
			// order.
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				drawAsBlock = archive.ReadBoolean();
				int heatTransferPtCount = 0;
				heatTransferPtCount = archive.ReadInt32();
				// The collection is created only when the archive lists at least one point. With a
				// count of zero the field stays null, and SerializeObjectInfo writes 0 again for
				// it.
				if (heatTransferPoints == null && heatTransferPtCount > 0)
				{
					heatTransferPoints = new ConnectionPointCollection(this);
				}
				if (heatTransferPoints != null)
				{
					for (int i = 0; i < heatTransferPtCount; ++i)
					{
						HeatTransferPoint HXpt = archive.ReadObject() as HeatTransferPoint;
						if (heatTransferPoints != null && HXpt != null)
						{
							heatTransferPoints.Add(HXpt);
						}
						else
						{
							// A null entry is skipped with a message box rather than an exception.
							// Its slot is still consumed, so the following fields keep their
							// alignment.
							MessageBox.Show("HXpt is null!");
						}
					}
				}
				if (objectVersion < (int)DottedVersion.BuildVersion(2, 0, 0, 0))
				{
					int nrOfReactions = archive.ReadInt32();
					for (int i = 0; i < nrOfReactions; i++)
					{
						reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
					}
				}
				else
				{
					reactionExtList = archive.ReadObject() as ReactionExtList;
				}
			}
			if (objectVersion > (int)DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				active = archive.ReadBoolean();
			}
		}

		[Category("Appearance"), Description("Visibility"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
MergableProperty(false), CycadElement()]
		public new bool Visible
		{
			get
			{
				return (base.Visible);
			}

			set
			{
				// Assigning the current value does nothing. A real change fires the changing
				// event, updates the base, requests a redraw and then fires the changed event, in
				// that order.
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Category("Appearance"), Description("Style"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		MergableProperty(false), CycadElement()]
		public new Style Style
		{
			get
			{
				return (base.Style);
			}

			set
			{
				if (base.Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[Category("Appearance"), Description("Set the layer to which this drawing element belongs."), CycadElement()]
		public new ElementLayerCollection Layers
		{
			get
			{
				return (base.Layers);
			}
		}

		[Category("Appearance"), Description("Size"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		MergableProperty(false), CycadElement()]
		public new Size2D Size
		{
			get
			{
				return (base.Size);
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

		[Category("Appearance"), Description("Opacity"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
MergableProperty(false), CycadElement()]
		public new float Opacity
		{
			get
			{
				return (base.Opacity);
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

		[Category("Appearance"), Description("Pinpoint"), CycadElement()]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return (base.PinPoint);
			}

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

		#region Energy Balance Results

		[Category("EnergyBalance"), CycadElement(),
		Description("Set the information required in order to calculate the heat transfer to the equipment.")]
		public HeatTransfer HeatTransfer
		{
			get
			{
				return heatTransfer;
			}
			set
			{
				// Only assigning a different object goes through this path. Edits made through the
				// returned object's own members raise no events here.
				if (heatTransfer != value)
				{
					RaisePropertyChangingEvent("HeatTransfer");
					heatTransfer = value;
					RaisePropertyChangedEvent("HeatTransfer");
				}
			}
		}

		[Category("EnergyBalance"), CycadElement(),
		Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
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
					RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		[Category("EnergyBalance"), CycadElement(),
		Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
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
					RaisePropertyChangingEvent("ShaftWork");
					shaftWork = value;
					RaisePropertyChangedEvent("ShaftWork");
				}
			}
		}

		#endregion Energy Balance Results

		[Category("Process Unit"), Description("Connection points for the connection of input and output streams to the unit"), CycadElement()]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return (base.ConnectionPoints);
			}
		}

		[CycadElement(), Category("Process Unit"),
		Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			// This raises change events without comparing the old and new values, so setting the
			// same value still fires them.
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get
			{
				return this.componentsList;
			}
			set
			{
				// The setter replaces the list without events, and the list is neither saved nor
				// cloned.
				this.componentsList = value;
			}
		}
		ConnectionPointCollection designPoints;
		[Browsable(false)]
		public ConnectionPointCollection DesignPoints
		{
			get
			{
				return this.designPoints;
			}
			set
			{
				if (designPoints != value)
				{
					designPoints = value;
				}
			}
		}
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return this.designpt;
			}
			set
			{
				// Replacing designpt does not touch designPoints or ConnectionPoints. Those
				// collections keep the previous object.
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}
		[Category("Process Unit"), Description("Sets user defined tag for this unit."), CycadElement(),
	Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return equipmentTag;
			}
			set
			{
				if (equipmentTag != value)
				{
					// A changed tag raises no property events. It only requests a redraw, because
					// DrawText draws the tag.
					equipmentTag = value;
					Invalidate();
				}
			}
		}

		[Browsable(false)]
		public override string FriendlyTypeName
		{
			// TotalFlowToUnit recognises streams by this kind of FriendlyTypeName text, here
			// "ProcessStream", rather than by their type.
			get { return ("OverflowTank"); }
		}

		[Browsable(false)]
		public override string Description
		{
			// CanGlue compares the plug owner's Description text in the same way, for
			// "ProcessStream" and "Routing connector".
			get { return ("OverflowTank"); }
		}

		[Description("Set whether the unit is to be calculated."), CycadElement(),
		Category("Calculation")]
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

		[Category("Process Unit"), Description("ID the the currect unit."), ReadOnly(true), CycadElement()]
		public int ProcessUnitID
		{
			get { return processUnitID; }
			set
			{
				// The ID changes silently, with no events and no redraw.
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		[Category("Process Unit"), Description("Sets the description of the equipment."), CycadElement(),
		Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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

		[Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement(),
Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return equipmentType;
			}
			set
			{
				if (equipmentType != value)
				{
					equipmentType = value;
					Invalidate();
				}
			}
		}
		[Category("Reactions"), Description("The type of reactor model to be used.")]
		public eReactorModel ReactorModel
		{
			get { return this.reactorModel; }
			set
			{
				// Changes are stored without events or a redraw.
				if (reactorModel != value)
				{
					reactorModel = value;
				}
			}
		}

		[XmlIgnore]
		[Category("Calculation"),
Description("Reactions Property Editor"),
Hookable(true),
InvalidateOnChanged(true),
MergableProperty(false), CycadElement(),
Editor(typeof(UIReactionEventEditor),
typeof(UITypeEditor))
]
		public string Reactions
		{
			get { return (reactions); }
		}
		[Browsable(false)]
		public ReactionExtList ReactionList
		{

			get
			{
				// Both branches return the field, so a null list comes back as null to the caller.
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
				if (reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		[XmlIgnore]
		[Category("Calculation"),
		Description("Edit split fractions."),
		Hookable(true),
		InvalidateOnChanged(true),
		MergableProperty(false), CycadElement(),
		Editor(typeof(UIParameterEventEditor),
		typeof(UITypeEditor))
		]
		public string Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}
		/// <summary>
		/// The same list is reached through the field and the property. Loading appends to it,
		/// OutGoingStreamsToUnit adds new streams to it, and SerializeObjectInfo and XmlProcessUnit
		/// iterate it, so both of those calls expect it to be non-null.
		/// </summary>
		public ArrayList overFlowList = new ArrayList();
		public ArrayList OverFlowList
		{
			get { return this.overFlowList; }
			set { this.overFlowList = value; }
		}
		[Category("Vessel"), Description("Tank Mixer Power"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement()]
		public PowerAndUnit MotorPower
		{
			get
			{
				return (this.motorPower);
			}
			set
			{
				if (this.motorPower != value)
				{
					// The events use the name "Power", not "MotorPower". Listeners that filter by
					// property name must use that string.
					this.RaisePropertyChangingEvent("Power", true);
					this.motorPower = value;
					this.RaisePropertyChangedEvent("Power", true);
				}
			}
		}

		[Category("Calculation"), Description("Tank Volume"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		 CycadElement()]
		public VolumeAndUnit Volume
		{
			get
			{
				return (this.volume);
			}
			set
			{
				if (this.volume != value)
				{
					this.RaisePropertyChangingEvent("Volume", true);
					this.volume = value;
					this.RaisePropertyChangedEvent("Volume", true);
				}
			}
		}
		[Category("Vessel"), Description("Tank vessel materials of construction"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement()]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return (materialsOfConstruction);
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

		[Category("EnergyBalance"), CycadElement()]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return this.energyBalance;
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

		[Category("EnergyBalance"), CycadElement()]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				return this.heatTransferDuty;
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

		[Category("Operating Conditions"), Description("Tank Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement()]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return (this.temperature);
			}
			set
			{
				if (this.temperature != value)
				{
					this.RaisePropertyChangingEvent("Temperature", true);
					this.temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Operating Conditions"), Description("Tank Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement()]
		public PressureAndUnit Pressure
		{
			get
			{
				return (this.pressure);
			}
			set
			{
				if (this.pressure != value)
				{
					this.RaisePropertyChangingEvent("Pressure", true);
					this.pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		[Category("Equipment"), CycadElement()]
		public eAgitatorType AgitationEquipment
		{
			get
			{
				return (agitationEquipment);
			}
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

		[Category("Equipment"), CycadElement()]
		public eLid Lid
		{
			get
			{
				return (this.lid);
			}
			set
			{
				if (this.lid != value)
				{
					// Lid changes request a redraw, because DrawShape chooses the lid outline from
					// this value.
					this.RaisePropertyChangingEvent("Lid");
					this.lid = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Lid");
				}
			}
		}

		[Category("Equipment"), CycadElement()]
		public eBottom Bottom
		{
			get
			{
				return (this.bottom);
			}
			set
			{
				if (this.bottom != value)
				{
					// Bottom changes request a redraw. DrawShape uses this value to draw the
					// bottom and to decide how far the side walls stop above it.
					this.RaisePropertyChangingEvent("Bottom");
					this.bottom = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Bottom");
				}
			}
		}
		string processType = string.Empty;
		[Description("Gets or sets the Process Type.")]
		[CycadElement()]
		[Category("Process Unit")]
		[ReadOnly(true)]
		public string ProcessType
		{
			get
			{
				// This assumes ToString returns a dotted type name such as namespace and class.
				// output[1] is the second segment, so a name without a dot throws
				// IndexOutOfRangeException. Any value set through the setter is overwritten on the
				// next get.
				var str = this.ToString();
				var output = new string[] { "", "" };
				output = str.Split('.');
				processType = output[1];
				return this.processType;
			}
			set
			{
				if (processType != value)
				{
					processType = value;
				}
			}
		}

		[ReadOnly(true), Category("Process Unit"), Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get { return (pTagControlPointLocation); }
			set
			{
				Point2D p2PTagControlPointLocation = value;
				// Only the absolute location changes here, and pTagControlPointOffset is left as
				// it was. MoveElementPointCallback updates the offset before calling this setter,
				// so dragging keeps the two consistent.
				if (pTagControlPointLocation != p2PTagControlPointLocation)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = p2PTagControlPointLocation;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection collection = base.BuildControlPoints();

			// The tag control point is created once and reused. It is custom-positioned, and its
			// location comes from GetElementPointLocationCallback.
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			// Each rebuilt collection gets this same control point object appended after the base
			// points.
			collection.Add(pTagControlPoint);


			return collection;
		}


		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return (true);
			}
			return (base.GetElementPointCallbackSupported(elementPoint));
		}
		/// <summary>
		/// The tag point reports its stored absolute location. All other points keep the base
		/// placement.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Every element point may move, with no restriction, and the offset is never adjusted.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}
		/// <summary>
		/// Dragging the tag stores its new offset from the bounding-box centre.
		/// OnSizePositionChanged can then reposition the tag from that offset.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D p2 = EquipmentTagControlPoint;

				p2.Offset((Point2D)offset);
				// The offset is measured from the current bounding-box centre. For example, a
				// centre at (50, 40) and a dragged tag at (55, 70) store an offset of (5, 30).
				pTagControlPointOffset.X = p2.X - base.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = p2.Y - base.BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = p2;
			}

		}

		/// <summary>
		/// This percentage location is only a starting value. OnAddToDiagram and
		/// OnSizePositionChanged replace it with the bounding-box centre plus the offset.
		/// </summary>
		Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Percentage);
		private ControlPoint pTagControlPoint;

		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// All 20 output points are recreated on every add to a diagram. They are added to
			// ConnectionPoints only when the collection is empty, so later adds leave the array
			// holding objects that are not in the collection.
			for (int i = 0; i < numberOutputPoints; i++)
			{
				outputPoints[i] = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Relative2);
				outputPoints[i].Name = "Output" + i.ToString();
			}

			// Output point 0 is renamed "Overflow". OutGoingStreamsToUnit looks up the overflow
			// stream by this exact name.
			outputPoints[0].Name = "Overflow";
			if (ConnectionPoints.Count == 0)
			{
				// ConnectionPoints ends up ordered Feed, design point, Overflow, then Output1 to
				// Output19. OutGoingStreamsToUnit and TotalFlowToUnit walk it in this order.
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(designpt);
				for (int i = 0; i < numberOutputPoints; i++)
				{
					ConnectionPoints.Add(outputPoints[i]);
				}
			}
			Point2D p2PTagControlPointLocation = base.BoundingRectangle.Center;
			// While no offset is stored, the tag goes 0.75 of the height down: half the height
			// times 1.5. For example, a height of 40 moves it by 30. A stored offset (a copy's, or
			// one dragged before) is kept.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y += base.BoundingRectangle.Height / 2 * 1.5;

			// The final tag location is the centre plus the offset. For example, a centre of (50,
			// 40) with the default offset for height 40, which is (0, 30), gives (50, 70).
			p2PTagControlPointLocation.Offset(pTagControlPointOffset);
			pTagControlPointLocation = p2PTagControlPointLocation;


			// This runs after the output points are created, because PositionConnectionPoints
			// skips array slots that are still null.
			PositionConnectionPoints();
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);


			// A size still in pixels (not sized yet) is replaced with a fixed 1.25 inches wide by 1.0 inch high,
			// before the tag location is recomputed.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.25, MeasurementUnitType.Inches), new MeasurementUnit(1.0, MeasurementUnitType.Inches));
			}
			// The tag location follows the element as centre plus the stored offset. This keeps
			// the tag at the same place relative to the tank when it is moved or resized.
			Point2D p2Pt = new Point2D(base.BoundingRectangle.Center.X, base.BoundingRectangle.Center.Y);

			p2Pt.X = (MeasurementUnit)p2Pt.X + pTagControlPointOffset.X;
			p2Pt.Y = (MeasurementUnit)p2Pt.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = p2Pt;
		}
		/// <summary>
		/// Starts as a default Point2D. OnAddToDiagram treats that default as "no offset yet",
		/// while loading rebuilds it from the saved location.
		/// </summary>
		Point2D pTagControlPointOffset;
		/// <summary>
		/// The output points are spread evenly down the left edge from top to bottom. There are
		/// numberOutputPoints minus 1 gaps. For example, a height of 95 with 20 points gives a
		/// spacing of 5, so the points sit at 0, 5, and so on up to 95.
		/// </summary>
		private void PositionConnectionPoints()
		{
			MeasurementUnit pointSpacing = new MeasurementUnit();
			// There is one gap fewer than there are points, so the first point sits at the top and
			// the last at the bottom edge.
			pointSpacing = base.BoundingRectangle.Height / (numberOutputPoints - 1);
			Point2DExtended pointLoc;
			Point2D p2Point = new Point2D();
			p2Point.X = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			for (int i = 0; i < numberOutputPoints; ++i)
			{
				p2Point.Y = pointSpacing * i;
				pointLoc = new Point2DExtended(p2Point);
				// The slots stay null until OnAddToDiagram creates the points, so calling this
				// earlier leaves them unplaced instead of failing.
				if (outputPoints[i] != null)
				{
					outputPoints[i].Offset = pointLoc;
				}
			}
		}

		/// <summary>
		/// This rebuilds connectedProcessStreams from the streams whose start point is plugged into
		/// any of this unit's connection points. Each one gets the name of its connection point as
		/// its ConnectionTag. Streams that are not yet in overFlowList are added with their current
		/// total mass, while existing entries are left unchanged.
		/// </summary>
		public void OutGoingStreamsToUnit()
		{
			int currentEntry = -1;
			bool addedNewStream = false;
			if (connectedProcessStreams == null)
			{
				connectedProcessStreams = new ArrayList();
			}
			else
			{
				connectedProcessStreams.Clear();
			}
			for (int cpCount = 0; cpCount < ConnectionPoints.Count; cpCount++)
			{
				ConnectionCollection connColl = ConnectionPoints[cpCount].Connections;

				string strProcessStreamName = ConnectionPoints[cpCount].Name;
				// This needs the element to be on a page. For each connection point it scans every
				// element on that page, so the work grows with points times elements.
				foreach (Element bo in this.Page.Elements)
				{
					if (bo is ProcessStream)
					{
						for (int i = 0; i < bo.PlugPoints.Count; i++)
						{
							// Only plug points located at the stream's start point count. These
							// are streams leaving the tank, while TotalFlowToUnit matches end
							// points instead.
							if ((connColl.Contains(bo.PlugPoints[i])) && (bo.PlugPoints[i].Location == bo.StartPoint))
							{
								// currentEntry tracks the index of the stream just added, so the
								// cast below addresses that same stream.
								currentEntry = currentEntry + 1;
								connectedProcessStreams.Add(bo);
								((ProcessStream)connectedProcessStreams[currentEntry]).ConnectionTag = strProcessStreamName;
								// The match is by the connection point's name, so renaming output
								// 0 in OnAddToDiagram would stop the overflow stream from being
								// found.
								if (ConnectionPoints[cpCount].Name == "Overflow")
								{
									addedNewStream = true;
									overflowStream = ((ProcessStream)connectedProcessStreams[currentEntry]);
								}
							}
						}

					}
				}
				bool exists = false;
				// This duplicate check runs once per connection point over the whole list. An
				// Overflow entry is added only for stream IDs not already present, so overFlowList
				// gains no duplicates by ID.
				foreach (ProcessStream ps in connectedProcessStreams)
				{
					exists = false;
					foreach (Overflow flow in overFlowList)
					{
						if (flow.ProcessStreamID == ps.ProcessStreamID)
						{
							exists = true;
						}
					}
					if (!exists)
					{
						// The flow is the stream's total mass when it is first seen. For example,
						// stream ID 7 with mass 12.5 adds an entry holding 12.5, and a later call
						// with mass 15 still leaves 12.5.
						Overflow flow = new Overflow(ps.ProcessStreamID, ps.ProcessStreamTagAndPosition.ProcessStreamTag, ps.MBStream.StreamTotalMass);
						overFlowList.Add(flow);
					}
				}
			}
			// The warning appears whenever no stream starts at the point named "Overflow", even if
			// other outlets are connected.
			if (!addedNewStream)
			{
				MessageBox.Show("Need to connect a Process Stream to the Overflow connection point of this Unit.", "Error", MessageBoxButtons.OK);
			}
		}

		public string TotalFlowUnits()
		{
			// This returns the mass unit of the first ProcessStream on the page, whether or not it
			// is connected to this unit. "-" is returned only when the page has no streams, or
			// when the unit has no connection points.
			for (int cpCount = 0; cpCount < ConnectionPoints.Count; cpCount++)
			{
				// The loop over connection points does not filter anything. The first
				// ProcessStream found on the page ends the method on the first pass.
				foreach (Element bo in this.Page.Elements)
				{
					if (bo is ProcessStream)
					{
						return ((ProcessStream)bo).MBStream.StreamTotalMassUnit;
					}
				}
			}
			return "-";
		}

		/// <summary>
		/// This sums the total mass of streams whose end point is plugged into this unit. A stream
		/// plugged into two points of this unit is counted twice. The result is 0 when nothing
		/// flows in.
		/// </summary>
		public double TotalFlowToUnit()
		{
			if (inComingStreams == null)
			{
				inComingStreams = new ArrayList();
			}
			else
			{
				inComingStreams.Clear();
			}
			int streamCount;
			streamCount = ConnectionPoints.Count;
			// A stream counts once for each connection point whose connections hold one of its
			// plug points at the stream's end point.
			for (int cpCount = 0; cpCount < streamCount; cpCount++)
			{
				ConnectionCollection connColl = ConnectionPoints[cpCount].Connections;
				foreach (Element bo in this.Page.Elements)
				{
					// Streams are matched here by FriendlyTypeName text rather than by type,
					// unlike OutGoingStreamsToUnit.
					if (bo.FriendlyTypeName == "ProcessStream")
					{
						for (int i = 0; i < bo.PlugPoints.Count; i++)
						{
							if ((connColl.Contains(bo.PlugPoints[i])) && (bo.PlugPoints[i].Location == bo.EndPoint))
							{
								inComingStreams.Add(bo);
							}
						}
					}
				}
			}
			// Incoming masses are summed without unit conversion. For example, two incoming
			// streams of 3.0 and 4.5 give 7.5.
			double massFlow = 0;
			foreach (BaseObject b in inComingStreams)
			{
				massFlow = massFlow + ((ProcessStream)b).MBStream.StreamTotalMass;
			}
			return massFlow;
		}


		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// The ParameterList element is created from the passed node's owner document and
			// appended to that node last, after all its children are filled.
			XmlElement eParameterList;
			eParameterList = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cycadXml = new CycadXml();
			cycadXml.AppendXmlNode(eParameterList, "EquipmentTag", equipmentTag);
			// This writes the processType field, not the ProcessType property. It stays empty
			// unless ProcessType was read or set earlier.
			cycadXml.AppendXmlNode(eParameterList, "Type", processType);
			cycadXml.AppendXmlParameterUtilNode(eParameterList, "Volume", this.Volume.Volume, this.Volume.Unit,this.Volume.VolumeLiquid);
			cycadXml.AppendXmlParameterNode(eParameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			cycadXml.AppendXmlParameterNode(eParameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			// The overflow stream is resolved again on each export. When it is still null after
			// OutGoingStreamsToUnit, no OverflowStream node is written, and the user gets that
			// method's message box.
			overflowStream = null;
			if (overflowStream == null)
			{
				OutGoingStreamsToUnit();
			}
			if (overflowStream != null)
			{
				cycadXml.AppendXmlParameterNode(eParameterList, "OverflowStream", overflowStream.ProcessStreamID.ToString(), "");
			}
			// After OutGoingStreamsToUnit has run, each stored overflow entry is written as its
			// stream ID and its recorded flow.
			foreach (Overflow flow in overFlowList)
			{
				cycadXml.AppendXmlParameterNode(eParameterList, "Overflow", flow.ProcessStreamID.ToString(), flow.Flow.ToString());
			}
			XmlElement eEnergyBalanceList;
			eEnergyBalanceList = eParameterList.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml cycadXmlEB = new CycadXml();
			cycadXmlEB.AppendXmlParameterNode(eEnergyBalanceList, "Energy Balance", this.energyBalance.ToString(), "");
			cycadXmlEB.AppendXmlParameterNode(eEnergyBalanceList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			// New helper instances are made only to call their write methods. The tank's own
			// objects are passed in, and it is their data that gets written.
			HeatTransfer ht = new HeatTransfer();
			ht.XmlHeatTransfer(this.heatTransfer, eEnergyBalanceList);
			EnergyLoss hl = new EnergyLoss();
			hl.XmlHeatLoss(this.heatloss, eEnergyBalanceList);
			Shaftwork sw = new Shaftwork();
			sw.XmlShaftwork(this.shaftWork, eEnergyBalanceList);
			eParameterList.AppendChild(eEnergyBalanceList);
			// The reactions follow the energy-balance list inside ParameterList, so the children
			// are ordered tag, type, conditions, overflow, energy balance and then reactions.
			this.reactionExtList.XmlWriteReactions(eParameterList);
			node.AppendChild(eParameterList);
		}
		/// <summary>
		/// Fills one equipment-list row, starting at the column after col. The columns are type,
		/// volume, temperature, pressure, flow volume, design volume, material, mass in, mass out,
		/// the out−in difference and duty. The row is returned unchanged.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			// Cells start at col + 1. For example, col 2 fills columns 3 to 13 of the given row:
			// eleven cells, ending with the duty.
			int y = col;
			int z = row;
			y = y + 1;
			// An empty equipment type is replaced with processType and kept in the field, so it
			// also changes what is saved and shown afterwards.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[z, y].Text = equipmentType;
			y = y + 1;
			shv.Cells[z, y].Text = this.Volume.Volume + ", " + this.Volume.Unit;
			y = y + 1;
			shv.Cells[z, y].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			y = y + 1;
			shv.Cells[z, y].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			y = y + 1;
			shv.Cells[z, y].Text = this.VolumeToUnit();
			y = y + 1;
			shv.Cells[z, y].Text = this.VolumeDesignToUnit();
			y = y + 1;
			shv.Cells[z, y].Text = this.MaterialsOfConstruction.ToString();
			//calculate mass balance
			double massIn = 0;
			double massOut = 0;
			// The three mass cells share one number cell type set to four decimal places. The
			// other cells are plain text.
			FarPoint.Win.Spread.CellType.NumberCellType nct = new FarPoint.Win.Spread.CellType.NumberCellType();
			nct.DecimalPlaces = 4;
			y = y + 1;
			massIn = this.MassToUnit();
			shv.Cells[z, y].Value = this.MassToUnit();
			shv.Cells[z, y].CellType = nct;
			y = y + 1;
			massOut = this.MassFromUnit();
			shv.Cells[z, y].Value = massOut;
			shv.Cells[z, y].CellType = nct;
			y = y + 1;
			// The difference is out minus in. A positive value means more mass leaves than enters.
			shv.Cells[z, y].Value = massOut - massIn;
			shv.Cells[z, y].CellType = nct;
			y = y + 1;
			shv.Cells[z, y].Text = this.heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			return (z);
		}

		/// <summary>
		/// A new helper computes the value on every call, and nothing is cached between calls.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit mefpu = new MassAndEnergyFlowsProcessUnit();
			return mefpu.MassToUnit((Custom2DElement)this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit mefpu = new MassAndEnergyFlowsProcessUnit();
			return mefpu.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit mefpu = new MassAndEnergyFlowsProcessUnit();
			int decPlaces = 2;
			// The mask becomes "{0:f2}", so for example 3.14159 is shown as "3.14".
			string outputMask = "{0:f" + decPlaces.ToString() + "}";
			double onNumber = mefpu.VolumeToUnit(this);
			string units = mefpu.ProcessStreamVolumeUnits();
			return string.Format(outputMask, onNumber) + ", " + units;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit mefpu = new MassAndEnergyFlowsProcessUnit();
			int decPlaces = 2;
			string outputMask = "{0:f" + decPlaces.ToString() + "}";
			double onNumber = mefpu.VolumeDesignToUnit(this);
			string units = mefpu.ProcessStreamVolumeUnits();
			return string.Format(outputMask, onNumber) + ", " + units;
		}

		/// <summary>
		/// Writes the design-criteria block below row, with labels in column 1, values in 3 and
		/// units in 4. It returns the row after the "Mass Balance" heading, where the caller
		/// continues.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int x = 0;


			x = row;
			// The first heading goes two rows below row. For example, row 10 gives "Equipment" at
			// 12, type to materials at 13 to 18, "Operating Conditions" at 20, temperature and
			// pressure at 21 and 22, and "Mass Balance" at 24, and the method returns 25.
			x = x + 1;
			x = x + 1;
			pdc.Cells[x, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
			pdc.Cells[x, 1].Text = "Equipment";
			x = x + 1;
			pdc.Cells[x, 1].Text = "Type";
			// As in EquipmentList, an empty equipment type is filled from processType and stored
			// in the field.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[x, 3].Text = equipmentType;
			x = x + 1;
			pdc.Cells[x, 1].Text = "Number of units";
			pdc.Cells[x, 3].Text = numberOf.ToString();
			x = x + 1;
			pdc.Cells[x, 1].Text = "Agitation";
			pdc.Cells[x, 3].Text = AgitationEquipment.ToString();
			x = x + 1;
			pdc.Cells[x, 1].Text = "Heat Transfer Equipment";
			pdc.Cells[x, 3].Text = heatTransferEquipment.ToString();
			x = x + 1;
			pdc.Cells[x, 1].Text = "Volume";
			pdc.Cells[x, 3].Text = this.Volume.Volume;
			pdc.Cells[x, 4].Text = this.Volume.Unit;
			x = x + 1;
			pdc.Cells[x, 1].Text = "Materials Of Construction";
			pdc.Cells[x, 3].Text = materialsOfConstruction.ToString();
			x = x + 1;
			x = x + 1;
			pdc.Cells[x, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
			pdc.Cells[x, 1].Text = "Operating Conditions";
			x = x + 1;
			pdc.Cells[x, 1].Text = "Temperature";
			pdc.Cells[x, 3].Text = this.Temperature.Temperature;
			pdc.Cells[x, 4].Text = Temperature.Unit;
			x = x + 1;
			pdc.Cells[x, 1].Text = "Pressure";
			pdc.Cells[x, 3].Text = this.Pressure.Pressure;
			pdc.Cells[x, 4].Text = this.Pressure.Unit;
			x = x + 1;
			x = x + 1;
			pdc.Cells[x, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
			pdc.Cells[x, 1].Text = "Mass Balance";
			// Right alignment covers every row from row to the heading, including the two blank
			// lines.
			for (int i = row; i <= x; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}
			x = x + 1;
			return (x);
		}


		/// <summary>
		/// This iterates backwards so that removing an item does not skip the next one.
		/// </summary>
		private void RemoveHeatTransferPoints()
		{
			for (int i = ConnectionPoints.Count - 1; i >= 0; --i)
			{
				ConnectionPoint cp = ConnectionPoints[i];

				// Only the collection entries are removed. The heatTransferPtIn and
				// heatTransferPtOut fields keep their objects, so the coil or jacket methods can
				// add them back later.
				if (cp is HeatTransferPoint)
				{
					ConnectionPoints.Remove(cp);
				}
			}
		}
		/// <summary>
		/// The coil inlet and outlet sit at the same vertical offset, symmetric about the centre.
		/// They are placed at plus or minus (diameter/2 − diameter/16), where diameter is half the
		/// width. For example, a width of 64 gives diameter 32 and offsets of ±14.
		/// </summary>
		private void PositionCoilPoints()
		{
			Point2D p2Point1, p2Point2;
			p2Point1 = new Point2D(0, 0);
			p2Point2 = new Point2D(0, 0);
			p2Point1.X = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			p2Point1.Y = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			p2Point2.X = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			p2Point2.Y = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			MeasurementUnit diameter = new MeasurementUnit();
			diameter = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) / 2.0;
			if (heatTransferPtIn != null)
			{
				p2Point2.Y = new MeasurementUnit(0, MeasurementUnitType.Percentage);
				p2Point2.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p2Point2.X = (MeasurementUnit)p2Point2.X - diameter / 2.0 +  diameter / 16.0;
				
				heatTransferPtIn.Offset = new Point2DExtended(p2Point2);
				// The position type is reset to Relative12 every time. This undoes the Relative11
				// and Relative13 types that PositionJacketPoints gives when the equipment switches
				// from jacket to coils.
				heatTransferPtIn.PositionType = ElementPointPositionType.Relative12;
				if (!ConnectionPoints.Contains(heatTransferPtIn))
				{
					// The name is set only when the point is newly added, so a point already in
					// the collection keeps its current name.
					heatTransferPtIn.Name = "Heat Transfer Inlet";
					ConnectionPoints.Add(heatTransferPtIn);
				}

			}
			if (heatTransferPtOut != null)
			{
				p2Point1.Y = new MeasurementUnit(0, MeasurementUnitType.Percentage);
				p2Point1.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
				p2Point1.X = (MeasurementUnit)p2Point1.X + diameter / 2.0 -  diameter / 16.0;
				heatTransferPtOut.Offset = new Point2DExtended(p2Point1);
				heatTransferPtOut.PositionType = ElementPointPositionType.Relative12;
				if (!ConnectionPoints.Contains(heatTransferPtOut))
				{
					heatTransferPtOut.Name = "Heat Transfer Outlet";
					ConnectionPoints.Add(heatTransferPtOut);
				}
			}

			
		}
		/// <summary>
		/// Null points are recreated before positioning, so both jacket points always exist
		/// afterwards. The inlet and outlet use different position types, Relative11 and
		/// Relative13.
		/// </summary>
		private void PositionJacketPoints()
		{
			
			Point2D p2Point;
			p2Point = new Point2D(0, 0);
			p2Point.X = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			p2Point.Y = new MeasurementUnit(0.0, MeasurementUnitType.Percentage);
			MeasurementUnit diameter = new MeasurementUnit();
			diameter = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) / 2.0;
			if (heatTransferPtIn == null)
			{
				heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Relative12, "Heat Transfer Inlet");
			}
			if (heatTransferPtOut == null)
			{
				heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.Relative12, "Heat Transfer Outlet");
			}
			if (heatTransferPtIn != null)
			{
				p2Point.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				// The inlet sits diameter/6 to one side and the outlet diameter/6 to the other.
				// For example, diameter 30 gives horizontal offsets of ∓5, both with the vertical
				// offset of −20.
				p2Point.X = (MeasurementUnit)p2Point.X - diameter / 6.0;
				p2Point.Y = new MeasurementUnit(-0.0, MeasurementUnitType.Inches);
				// The vertical offset is −(diameter/2 + diameter/6). For example, diameter 30
				// gives −20.
				p2Point.Y = (MeasurementUnit)p2Point.Y - diameter / 2.0 - diameter / 6.0;
				heatTransferPtIn.PositionType = ElementPointPositionType.Relative11;
				heatTransferPtIn.Offset = new Point2DExtended(p2Point);
				// Jacket points are added without resetting their names, unlike in
				// PositionCoilPoints.
				if (!ConnectionPoints.Contains(heatTransferPtIn))
				{
					ConnectionPoints.Add(heatTransferPtIn);
				}

			}
			if (heatTransferPtOut != null)
			{
				p2Point.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				p2Point.X = (MeasurementUnit)p2Point.X + diameter / 6.0;
				p2Point.Y = new MeasurementUnit(-0.0, MeasurementUnitType.Inches);
				p2Point.Y = (MeasurementUnit)p2Point.Y - diameter / 2.0 - diameter / 6.0;
				heatTransferPtOut.Offset = new Point2DExtended(p2Point);
				heatTransferPtOut.PositionType = ElementPointPositionType.Relative13;
				if (!ConnectionPoints.Contains(heatTransferPtOut))
				{
					ConnectionPoints.Add(heatTransferPtOut);
				}
			}
		}

		protected override void DrawShape(IRenderEngine engine)
		{
			// The rectangle is filled first in both modes, so the outline, fittings and text all
			// paint over the fill.
			Rendering.FillGeometryPrimitive(engine, base.BoundingRectangle);
			// radius is half the width, the same value as diameterV below. Most fitting sizes are
			// fractions of it.
			MeasurementUnit radius = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) / 2;
			// In block mode only the rectangle and the element text are drawn. The lid, bottom,
			// agitator and heat-transfer fittings are skipped, and so are their connection-point
			// updates.
			if (drawAsBlock)
			{
				Rendering.DrawGeometryPrimitive(engine, base.BoundingRectangle);
				IRenderGraphics gfx = engine.Graphics;
				Angle rotation = new Angle(0.0, AngleUnitType.Degrees);
				IRenderGraphicsState savedState = gfx.SaveState();
				TransformOperationQueue transformQueue = new TransformOperationQueue();
				Point2D centerOfRotation = new Point2D();
				ParagraphText textBlock = new ParagraphText(this.Text, Rectangle2D.Empty);
				if (textBlock != null)
				{
					Size2D size = Rendering.MeasureString(engine, textBlock.Text);
					Rectangle2D boundingRect = new Rectangle2D((MeasurementUnit)(base.BoundingRectangle.Center.X - size.Width / 2.0), (MeasurementUnit)(base.BoundingRectangle.Center.Y - size.Height / 2.0), (MeasurementUnit)size.Width, (MeasurementUnit)size.Height);
					textBlock.BoundingRectangle = base.BoundingRectangle;
					centerOfRotation = textBlock.BoundingRectangle.Center;
					transformQueue.Enqueue(new TransformRotate(rotation, centerOfRotation));
					gfx.Transform = transformQueue.GetCompositeMatrix(gfx.UnitType);
					Point2D np = new Point2D();
					np.X = textBlock.BoundingRectangle.Center.X;
					np.Y = textBlock.BoundingRectangle.Center.Y;
					// GetTransformedPoint maps the text centre through the element's transform.
					// The text rectangle is then rebuilt around that point with the element's full
					// width and height.
					np = GetTransformedPoint(np);
					boundingRect = new Rectangle2D((MeasurementUnit)(np.X - base.BoundingRectangle.Width / 2.0), (MeasurementUnit)(np.Y - base.BoundingRectangle.Height / 2.0), (MeasurementUnit)base.BoundingRectangle.Width, (MeasurementUnit)base.BoundingRectangle.Height);
					textBlock.BoundingRectangle = boundingRect;
					CoordinateConverter.WorldToPage(this, textBlock).RenderFill(gfx);
				}
				// Restoring the saved state undoes the transform set for the text, so later
				// drawing is not rotated or shifted.
				gfx.RestoreState(savedState);
			}
			else
            {
				MeasurementUnit diameterV = new MeasurementUnit();
				diameterV = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) / 2.0;

				Point2D p2TopLeft;
				Point2D p2TopRight;
				Point2D p2BottomLeft;
				Point2D p2BottomRight;
				Point2D p2Point;
				Point2D p2Vertical;
				Point2D p2Vertio;
				Point2D p2Verti1;
				Point2D p2Verti2;
				Point2D p2Verti5;
				Point2D p2Verti6;

				Point2D p2CenterLeft;
				Point2D p2LidMidPoint, p2BottomMidPoint;
				p2TopLeft = new Point2D(0, 0);
				p2TopRight = new Point2D(0, 0);
				p2BottomLeft = new Point2D(0, 0);
				p2BottomRight = new Point2D(0, 0);
				p2Point = new Point2D(0, 0);
				p2Vertical = new Point2D(0, 0);
				p2Vertio = new Point2D(0, 0);
				p2Verti1 = new Point2D(0, 0);
				p2Verti2 = new Point2D(0, 0);
				p2Verti5 = new Point2D(0, 0);
				p2Verti6 = new Point2D(0, 0);
				p2CenterLeft = new Point2D(0, 0);
				p2LidMidPoint = new Point2D(0, 0);
				p2BottomMidPoint = new Point2D(0, 0);

				//locations for specific points of the Tank
				p2TopLeft.Y = base.BoundingRectangle.Top;
				p2TopLeft.X = base.BoundingRectangle.Left;
				p2TopRight.Y = base.BoundingRectangle.Top;
				p2TopRight.X = base.BoundingRectangle.Right;
				p2BottomLeft.Y = base.BoundingRectangle.Bottom;
				p2BottomLeft.X = base.BoundingRectangle.Left;
				p2BottomRight.Y = base.BoundingRectangle.Bottom;
				p2BottomRight.X = base.BoundingRectangle.Right;
				p2CenterLeft.X = base.BoundingRectangle.Center.X;
				// This is the shaft end for the agitator: horizontally centred and radius/2 above
				// the bottom edge. For example, width 64 gives radius 32, so the end is 16 above
				// the bottom.
				p2CenterLeft.Y = p2BottomRight.Y - radius / 2;
				p2LidMidPoint.X = (p2BottomLeft.X + p2BottomRight.X) / 2;
				// The shaft top is radius beyond the top edge, so the motor box sits outside the
				// vessel. The X value is the midpoint of the bottom corners, which is the centre.
				p2LidMidPoint.Y = p2TopRight.Y - radius;
				// The jacket corners sit radius/6 outside the side walls and radius/2 + radius/6
				// in from the top and bottom. For example, radius 30 gives 5 outside and 20 in.
				p2Vertio.Y = base.BoundingRectangle.Top + radius / 2 + radius / 6;
				p2Vertio.X = base.BoundingRectangle.Right + radius / 6;
				p2Verti6.Y = base.BoundingRectangle.Bottom - radius / 2 - radius / 6;
				p2Verti6.X = base.BoundingRectangle.Right + radius / 6;
				p2Verti1.Y = base.BoundingRectangle.Top + radius / 2 + radius / 6;
				p2Verti1.X = base.BoundingRectangle.Left - radius / 6;
				p2Verti2.Y = base.BoundingRectangle.Bottom - radius / 2 - radius / 6;
				p2Verti2.X = base.BoundingRectangle.Left - radius / 6;
				p2Verti5.Y = base.BoundingRectangle.Bottom;
				p2Verti5.X = base.BoundingRectangle.Left;
				// p2BottomMidPoint holds the bottom-right corner, and p2Verti5 the bottom-left
				// corner.
				p2BottomMidPoint.Y = base.BoundingRectangle.Bottom;
				p2BottomMidPoint.X = base.BoundingRectangle.Right;

				// Each ellipse box is radius/2 tall and starts radius/4 above its edge, so the top
				// and bottom arcs are centred on those edges.
				Rectangle2D EllipseVerticalOutTop = new Rectangle2D(p2TopLeft.X, p2TopLeft.Y - radius / 4, p2TopRight.X - p2TopLeft.X, radius / 2);
				Rectangle2D EllipseVerticalOutBottom = new Rectangle2D(p2Verti5.X, p2Verti5.Y - radius / 4, p2TopRight.X - p2TopLeft.X, radius / 2);
				MeasurementUnit minimum = new MeasurementUnit();
				// minimum shortens the side walls so they meet the sloped bottom. Conical uses 10%
				// of the height, and Cone and PumpBox use 40%. For example, a height of 50 gives 5
				// or 20. Every other bottom uses 0.
				if (bottom == eBottom.Conical)
				{
					minimum = (base.BoundingRectangle.Bottom - base.BoundingRectangle.Top) * 0.100;
				}
				if (bottom == eBottom.PumpBox || bottom == eBottom.Cone)
				{
					minimum = base.BoundingRectangle.Height * 0.400;
				}
				p2Point.Y = p2BottomRight.Y - minimum;
				p2Point.X = p2BottomRight.X;
				// Both side walls run from the top corners down to the bottom minus minimum, where
				// the bottom shape then joins them.
				Rendering.DrawLine(engine, p2TopRight, p2Point);

				p2Point.X = p2BottomLeft.X;
				Rendering.DrawLine(engine, p2TopLeft, p2Point);

				switch (lid)
				{
					case eLid.Flat:
						Point2D p2LidLeft = new Point2D( );
						p2LidLeft.Y = base.BoundingRectangle.Top;
						p2LidLeft.X = base.BoundingRectangle.Left;
						Point2D p2LidRight = new Point2D( );
						p2LidRight.Y = base.BoundingRectangle.Top;
						p2LidRight.X = base.BoundingRectangle.Right;
						Rendering.DrawLine(engine, p2LidLeft, p2LidRight);

						break;
					case eLid.DishedEnd:
						Rendering.DrawArc(engine, EllipseVerticalOutTop, 180, 180);

						using (Style UnitStyle = new Style())
						{
							UnitStyle.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.mmillimetres));
							engine.Graphics.SetStyle(UnitStyle);
							Rendering.DrawLine(engine, p2TopLeft, p2TopRight);
							Point2D p2PointA;
							Point2D p2PointB;
							p2PointA = new Point2D();
							p2PointB = new Point2D();
							p2PointA.X = p2TopLeft.X - radius / 6;
							p2PointA.Y = p2TopLeft.Y;
							p2PointB.X = p2TopRight.X + radius / 6;
							p2PointB.Y = p2TopRight.Y;
							Rendering.DrawLine(engine, p2PointA, p2PointB);

							Point2D p2PointC;
							Point2D p2PointD;
							p2PointD = new Point2D();
							p2PointC = new Point2D();
							p2PointC.X = p2PointA.X;
							p2PointC.Y = p2TopLeft.Y + radius / 12;
							p2PointD.X = p2PointB.X;
							p2PointD.Y = p2TopRight.Y + radius / 12;
							Rendering.DrawLine(engine, p2PointC, p2PointD);
						}
						// This restores the element's own style after the thinner 0.5 mm lines.
						// Without it, the remaining shapes would draw thin.
						engine.Graphics.SetStyle(Style);
						break;

					case eLid.Conical:
						minimum = new MeasurementUnit();
						// The conical lid's apex rises 7.5% of the height above the top edge. For
						// example, height 80 gives an apex 6 above the top.
						minimum = (base.BoundingRectangle.Bottom - base.BoundingRectangle.Top) * 0.075;
						p2Point.X = base.BoundingRectangle.Left;
						p2Point.Y = base.BoundingRectangle.Top;
						p2Vertical.X = base.BoundingRectangle.Center.X;
						p2Vertical.Y = base.BoundingRectangle.Top - minimum;
						Rendering.DrawLine(engine, p2Point, p2Vertical);

						p2Point.X = base.BoundingRectangle.Center.X;
						p2Point.Y = base.BoundingRectangle.Top - minimum;
						p2Vertical.X = base.BoundingRectangle.Right;
						p2Vertical.Y = base.BoundingRectangle.Top;
						Rendering.DrawLine(engine, p2Point, p2Vertical);
						break;

					case eLid.Open:
						break;
				}

				switch (bottom)
				{
					// Only the last line has length here. The first two join points that are
					// already equal, so the full bottom edge is the one visible line.
					case eBottom.Flat:
						Rendering.DrawLine(engine, p2Verti5, p2BottomLeft);
						Rendering.DrawLine(engine, p2BottomMidPoint, p2BottomRight);
						Rendering.DrawLine(engine, p2Verti5, p2BottomMidPoint);
						break;

					case eBottom.Conical:
						minimum = new MeasurementUnit();
						minimum = (base.BoundingRectangle.Bottom - base.BoundingRectangle.Top) * 0.100;
						p2Point.X = base.BoundingRectangle.Left;
						p2Point.Y = base.BoundingRectangle.Bottom - minimum;
						p2Vertical.X = base.BoundingRectangle.Center.X;
						p2Vertical.Y = base.BoundingRectangle.Bottom;
						Rendering.DrawLine(engine, p2Point, p2Vertical);

						p2Point.X = base.BoundingRectangle.Center.X;
						p2Point.Y = base.BoundingRectangle.Bottom;
						p2Vertical.X = base.BoundingRectangle.Right;
						p2Vertical.Y = base.BoundingRectangle.Bottom - minimum;
						Rendering.DrawLine(engine, p2Point, p2Vertical);
						break;

					case eBottom.DishedEnd:
						// The bottom arc uses start 0 and sweep 180, the opposite half of the top
						// lid's 180/180.
						Rendering.DrawArc(engine, EllipseVerticalOutBottom, 0, 180);
						
						using (Style UnitStyle = new Style())
						{
							UnitStyle.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.mmillimetres));
							engine.Graphics.SetStyle(UnitStyle);
							Rendering.DrawLine(engine, p2BottomLeft, p2BottomRight);

							Point2D p2PointA;
							Point2D p2PointB;
							p2PointA = new Point2D();
							p2PointB = new Point2D();
							p2PointA.X = p2BottomLeft.X - radius / 6;
							p2PointA.Y = p2BottomLeft.Y;

							p2PointB.X = p2BottomRight.X + radius / 6;
							p2PointB.Y = p2BottomRight.Y;
							Rendering.DrawLine(engine, p2PointA, p2PointB);

							Point2D p2PointC;
							Point2D p2PointD;
							p2PointC = new Point2D();
							p2PointD = new Point2D();
							p2PointC.X = p2PointA.X;
							p2PointC.Y = p2BottomLeft.Y - radius / 12;
							p2PointD.X = p2PointB.X;
							p2PointD.Y = p2BottomRight.Y - radius / 12;
							Rendering.DrawLine(engine, p2PointC, p2PointD);
						}
						engine.Graphics.SetStyle(Style);
						break;

					// The cone's apex is at the bottom centre, and the walls stop 40% of the
					// height above it. For example, height 50 gives 20.
					case eBottom.Cone:
						minimum = base.BoundingRectangle.Height * 0.400;
						p2Point.X = base.BoundingRectangle.Left;
						p2Point.Y = base.BoundingRectangle.Bottom - minimum;
						p2Vertical.X = base.BoundingRectangle.Center.X;
						p2Vertical.Y = base.BoundingRectangle.Bottom;
						Rendering.DrawLine(engine, p2Point, p2Vertical);

						p2Point.X = base.BoundingRectangle.Center.X;
						p2Point.Y = base.BoundingRectangle.Bottom;
						p2Vertical.X = base.BoundingRectangle.Right;
						p2Vertical.Y = base.BoundingRectangle.Bottom - minimum;
						Rendering.DrawLine(engine, p2Point, p2Vertical);
						break;

					// The pump box drops the right wall to the bottom, runs along to Left +
					// minimum, then rises diagonally to the left wall's end. The same 40% of the
					// height is used as both the horizontal and the vertical step.
					case eBottom.PumpBox:
						minimum = base.BoundingRectangle.Height * 0.400;
						p2Point.X = base.BoundingRectangle.Right;
						p2Point.Y = base.BoundingRectangle.Bottom - minimum;
						p2Vertical.X = base.BoundingRectangle.Right;
						p2Vertical.Y = base.BoundingRectangle.Bottom;
						Rendering.DrawLine(engine, p2Point, p2Vertical);

						p2Point.X = base.BoundingRectangle.Right;
						p2Point.Y = base.BoundingRectangle.Bottom;
						p2Vertical.X = base.BoundingRectangle.Left + minimum;
						p2Vertical.Y = base.BoundingRectangle.Bottom;
						Rendering.DrawLine(engine, p2Point, p2Vertical);

						p2Point.X = base.BoundingRectangle.Left + minimum;
						p2Point.Y = base.BoundingRectangle.Bottom;
						p2Vertical.X = base.BoundingRectangle.Left;
						p2Vertical.Y = base.BoundingRectangle.Bottom - minimum;
						Rendering.DrawLine(engine, p2Point, p2Vertical);
						break;
				}

				// Agitator and coil drawings use 0.5 mm lines. That style stays set on the
				// graphics after this block ends.
				using (Style UnitStyle = new Style())
				{
					UnitStyle.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.mmillimetres));
					engine.Graphics.SetStyle(UnitStyle);
					//draw in agitation notation
					Point2D p2OpenLeft = new Point2D(), p2OpenRight = new Point2D();
					MeasurementUnit diameter, Half;
					MeasurementUnit Next;
					switch (agitationEquipment)
					{
						case eAgitatorType.Mechanical:
							p2OpenLeft.X = p2CenterLeft.X - diameterV / 4;
							p2OpenLeft.Y = p2CenterLeft.Y;

							p2OpenRight.X = p2CenterLeft.X + diameterV / 4;
							p2OpenRight.Y = p2CenterLeft.Y;
							// With coils the impeller is raised by a quarter of diameterV, which
							// keeps it clear of the coil drawn near the bottom.
							if (heatTransferEquipment == eHeatTransferEquipment.Coils)
							{
								p2OpenLeft.Y -= diameterV / 4;
								p2OpenRight.Y -= diameterV / 4;
								p2CenterLeft.Y -= diameterV / 4;
							}

							Rendering.DrawLine(engine, p2LidMidPoint, p2CenterLeft);
							// The blade arcs are each height/10 in size and sit diameterV/3 either
							// side of the shaft end. The two crossing lines draw the impeller
							// between them.
							Half = base.BoundingRectangle.Height / 10;

							Rectangle2D arcLeft = new Rectangle2D(p2CenterLeft.X - diameterV / 3 - Half, p2CenterLeft.Y - Half / 2, Half, Half);
							Rectangle2D arcRight = new Rectangle2D(p2CenterLeft.X + diameterV / 3, p2CenterLeft.Y - Half / 2, Half, Half);

							Rendering.DrawArc(engine, arcRight, 270, 180);
							Rendering.DrawArc(engine, arcLeft, 90, 180);

							p2OpenLeft.X = p2CenterLeft.X - diameterV / 3 - Half / 2;
							p2OpenLeft.Y = p2CenterLeft.Y - Half / 2;
							p2OpenRight.X = p2CenterLeft.X + diameterV / 3 + Half / 2;
							p2OpenRight.Y = p2CenterLeft.Y + Half / 2;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2CenterLeft.X - diameterV / 3 - Half / 2;
							p2OpenLeft.Y = p2CenterLeft.Y + Half / 2;
							p2OpenRight.X = p2CenterLeft.X + diameterV / 3 + Half / 2;
							p2OpenRight.Y = p2CenterLeft.Y - Half / 2;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							// The motor box uses one unit of height/35. It is 6 units wide, its
							// straight sides are 5 units tall, and its chamfered base is at 6.5
							// units, starting 0.025 inch below the shaft top. For example, height
							// 70 gives a box 12 wide with its base 13 below that start.
							diameter = base.BoundingRectangle.Height / 35;
							Half = base.BoundingRectangle.Height / 35;
							Next = (MeasurementUnit)p2LidMidPoint.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next;

							Line Aline = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 3 * Half;
							p2OpenLeft.Y = Next;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = (MeasurementUnit)Next + 5 * diameter;

							Line Bline = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameter;
							p2OpenRight.X = p2LidMidPoint.X + 2 * Half;
							p2OpenRight.Y = (MeasurementUnit)Next + 6.5 * diameter;

							Line Cline = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 2 * Half;
							p2OpenLeft.Y = Next + 6.5 * diameter;
							p2OpenRight.X = p2LidMidPoint.X - 2 * Half;
							p2OpenRight.Y = Next + 6.5 * diameter;

							Line Dline = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2LidMidPoint.X - 2 * Half;
							p2OpenLeft.Y = Next + 6.5 * diameter;
							p2OpenRight.X = p2LidMidPoint.X - 3 * Half;
							p2OpenRight.Y = Next + 5 * diameter;

							Line Eline = new Line(p2OpenLeft, p2OpenRight);	

							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameter;
							p2OpenRight.X = p2LidMidPoint.X - 3 * Half;
							p2OpenRight.Y = Next;

							Line Gline = new Line(p2OpenLeft, p2OpenRight);

							Polyspline rectangle = new Polyspline();

							rectangle.AddToTail(Aline);
							rectangle.AddToTail(Bline);
							rectangle.AddToTail(Cline);
							rectangle.AddToTail(Dline);
							rectangle.AddToTail(Eline);
							rectangle.AddToTail(Gline);
							rectangle.CloseFigure(engine);
							Rendering.FillGeometryPrimitive(engine, rectangle);
							Rendering.DrawGeometryPrimitive(engine, rectangle);


							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + Half;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next + Half;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameter;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next + 5 * diameter;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							break;
						case eAgitatorType.DOP:
							p2OpenLeft.X = p2CenterLeft.X - diameterV / 4;
							p2OpenLeft.Y = p2CenterLeft.Y;

							p2OpenRight.X = p2CenterLeft.X + diameterV / 4;
							p2OpenRight.Y = p2CenterLeft.Y;
							if (heatTransferEquipment == eHeatTransferEquipment.Coils)
							{
								p2OpenLeft.Y -= diameterV / 4;
								p2OpenRight.Y -= diameterV / 4;
								p2CenterLeft.Y -= diameterV / 4;
							}
							// diameter and diameterV are redefined here from the width and height.
							// diameterV is changed again below. Every later use in this case sees
							// those new values.
							diameter = base.BoundingRectangle.Width / (5.0 / 4.0);
							// diameter is four-fifths of the width and diameterV two-thirds of the
							// height. For example, width 50 and height 60 give 40 and 40.
							diameterV = base.BoundingRectangle.Height / (6.0 / 4.0);
							p2OpenLeft.X = p2CenterLeft.X - diameter / 4;
							p2OpenLeft.Y = p2CenterLeft.Y - diameterV / 10;
							p2OpenRight.X = p2CenterLeft.X + diameter / 4;
							p2OpenRight.Y = p2CenterLeft.Y - diameterV / 10;

							Line a1 = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2CenterLeft.X + diameter / 4;
							p2OpenLeft.Y = p2CenterLeft.Y - diameterV / 10;
							p2OpenRight.X = p2CenterLeft.X + diameter / 6;
							p2OpenRight.Y = p2CenterLeft.Y + diameterV / 20;

							Line b2 = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2CenterLeft.X + diameter / 6;
							p2OpenLeft.Y = p2CenterLeft.Y + diameterV / 20;
							p2OpenRight.X = p2CenterLeft.X + diameter / 6;
							p2OpenRight.Y = p2CenterLeft.Y + diameterV / 5;
							Line c1 = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2CenterLeft.X + diameter / 6;
							p2OpenLeft.Y = p2CenterLeft.Y + diameterV / 5;
							p2OpenRight.X = p2CenterLeft.X - diameter / 6;
							p2OpenRight.Y = p2CenterLeft.Y + diameterV / 5;
							Line d1 = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2CenterLeft.X - diameter / 6;
							p2OpenLeft.Y = p2CenterLeft.Y + diameterV / 5;
							p2OpenRight.X = p2CenterLeft.X - diameter / 6;
							p2OpenRight.Y = p2CenterLeft.Y + diameterV / 20;
							Line e1 = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2CenterLeft.X - diameter / 6;
							p2OpenLeft.Y = p2CenterLeft.Y + diameterV / 20;
							p2OpenRight.X = p2CenterLeft.X - diameter / 4;
							p2OpenRight.Y = p2CenterLeft.Y - diameterV / 10;

							Line f1 = new Line(p2OpenLeft, p2OpenRight);


							// The six lines trace a closed blade outline around the shaft end. It
							// is filled and then outlined like the motor box.
							Polyspline smallRectangle = new Polyspline();

							smallRectangle.AddToTail(a1);
							smallRectangle.AddToTail(b2);
							smallRectangle.AddToTail(c1);
							smallRectangle.AddToTail(d1);
							smallRectangle.AddToTail(e1);
							smallRectangle.AddToTail(f1);

							smallRectangle.CloseFigure(engine);
							Rendering.FillGeometryPrimitive(engine, smallRectangle);
							Rendering.DrawGeometryPrimitive(engine, smallRectangle);

							Rendering.DrawLine(engine, p2LidMidPoint, p2CenterLeft);
							// The motor box that follows uses a height/35 unit for both the width
							// and the vertical steps. This matches the box drawn in the other
							// agitator cases.
							diameterV = base.BoundingRectangle.Height / 35;
							Half = base.BoundingRectangle.Height / 35;
							Next = (MeasurementUnit)p2LidMidPoint.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next;

							Line ALine = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 3 * Half;
							p2OpenLeft.Y = Next;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = (MeasurementUnit)Next + 5 * diameterV;

							Line BLine = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X + 2 * Half;
							p2OpenRight.Y = (MeasurementUnit)Next + 6.5 * diameterV;

							Line CLine = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 2 * Half;
							p2OpenLeft.Y = Next + 6.5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X - 2 * Half;
							p2OpenRight.Y = Next + 6.5 * diameterV;

							Line DLine = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X - 2 * Half;
							p2OpenLeft.Y = Next + 6.5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X - 3 * Half;
							p2OpenRight.Y = Next + 5 * diameterV;
							Line ELine = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X - 3 * Half;
							p2OpenRight.Y = Next;
							Line FLine = new Line(p2OpenLeft, p2OpenRight);

							Polyspline Rectangle = new Polyspline();

							Rectangle.AddToTail(ALine);
							Rectangle.AddToTail(BLine);
							Rectangle.AddToTail(CLine);
							Rectangle.AddToTail(DLine);
							Rectangle.AddToTail(ELine);
							Rectangle.AddToTail(FLine);
							Rectangle.CloseFigure(engine);
							Rendering.FillGeometryPrimitive(engine, Rectangle);
							Rendering.DrawGeometryPrimitive(engine, Rectangle);

							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + Half;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next + Half;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next + 5 * diameterV;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							break;
						case eAgitatorType.Spirok:
							p2OpenLeft.X = p2CenterLeft.X - diameterV / 4;
							p2OpenLeft.Y = p2CenterLeft.Y;

							p2OpenRight.X = p2CenterLeft.X + diameterV / 4;
							p2OpenRight.Y = p2CenterLeft.Y;
							if (heatTransferEquipment == eHeatTransferEquipment.Coils)
							{
								p2OpenLeft.Y -= diameterV / 4;
								p2OpenRight.Y -= diameterV / 4;
								p2CenterLeft.Y -= diameterV / 4;
							}
							// The Spirok arcs are sized from the full width. For example, width 60
							// gives main arcs 24 wide and 15 tall, stacked upward from the shaft
							// end.
							diameter = base.BoundingRectangle.Width;
							diameterV = base.BoundingRectangle.Height;

							Half = base.BoundingRectangle.Height / 10;

							Rectangle2D arc4 = new Rectangle2D(p2CenterLeft.X - diameter / 6, p2CenterLeft.Y - diameter / 4, diameter / 2.5, diameter / 4);
							Rectangle2D arc5 = new Rectangle2D(p2CenterLeft.X + diameter / 13.5, p2CenterLeft.Y - diameter / 4 + diameter / 60, diameter / 10, diameter / 15);
							Rectangle2D arc6 = new Rectangle2D(p2CenterLeft.X - diameter / 6, p2CenterLeft.Y - (MeasurementUnit)diameter / 2.5, diameter / 2.5, diameter / 4);
							Rectangle2D arc7 = new Rectangle2D(p2CenterLeft.X + diameter / 13.5, p2CenterLeft.Y - (MeasurementUnit)diameter / 2.5 + diameter / 60, diameter / 10, diameter / 15);
							Rectangle2D arc8 = new Rectangle2D(p2CenterLeft.X - diameter / 6, p2CenterLeft.Y - diameter * 0.55, diameter / 2.5, diameter / 4);
							Rectangle2D arc9 = new Rectangle2D(p2CenterLeft.X + diameter / 13.5, p2CenterLeft.Y - diameter * 0.55 + diameter / 60, diameter / 10, diameter / 15);
							Rectangle2D arc10 = new Rectangle2D(p2CenterLeft.X - diameter / 6, p2CenterLeft.Y - diameter * 0.70, diameter / 2.5, diameter / 4);
							Rendering.DrawArc(engine, arc4, 150, 175);
							Rendering.DrawArc(engine, arc5, 330, 60);
							Rendering.DrawArc(engine, arc6, 35, 290);
							Rendering.DrawArc(engine, arc7, 330, 60);
							Rendering.DrawArc(engine, arc8, 35, 290);
							Rendering.DrawArc(engine, arc9, 330, 60);
							Rendering.DrawArc(engine, arc10, 35, 180);
							Rendering.DrawLine(engine, p2LidMidPoint, p2CenterLeft);
							diameterV = base.BoundingRectangle.Height / 35;
							Half = base.BoundingRectangle.Height / 35;
							Next = (MeasurementUnit)p2LidMidPoint.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next;

							Line lineA = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 3 * Half;
							p2OpenLeft.Y = Next;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = (MeasurementUnit)Next + 5 * diameterV;

							Line lineB = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X + 2 * Half;
							p2OpenRight.Y = (MeasurementUnit)Next + 6.5 * diameterV;

							Line lineC = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X + 2 * Half;
							p2OpenLeft.Y = Next + 6.5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X - 2 * Half;
							p2OpenRight.Y = Next + 6.5 * diameterV;

							Line lineD = new Line(p2OpenLeft, p2OpenRight);

							p2OpenLeft.X = p2LidMidPoint.X - 2 * Half;
							p2OpenLeft.Y = Next + 6.5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X - 3 * Half;
							p2OpenRight.Y = Next + 5 * diameterV;

							Line lineE = new Line(p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X - 3 * Half;
							p2OpenRight.Y = Next;

							Line lineF = new Line(p2OpenLeft, p2OpenRight);

							Polyspline spirokRectangle = new Polyspline();

							spirokRectangle.AddToTail(lineA);
							spirokRectangle.AddToTail(lineB);
							spirokRectangle.AddToTail(lineC);
							spirokRectangle.AddToTail(lineD);
							spirokRectangle.AddToTail(lineE);
							spirokRectangle.AddToTail(lineF);
							spirokRectangle.CloseFigure(engine);
							Rendering.FillGeometryPrimitive(engine, spirokRectangle);
							Rendering.DrawGeometryPrimitive(engine, spirokRectangle);


							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + Half;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next + Half;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							p2OpenLeft.X = p2LidMidPoint.X - 3 * Half;
							p2OpenLeft.Y = Next + 5 * diameterV;
							p2OpenRight.X = p2LidMidPoint.X + 3 * Half;
							p2OpenRight.Y = Next + 5 * diameterV;
							Rendering.DrawLine(engine, p2OpenLeft, p2OpenRight);
							break;

						// No agitator and Pneumatic both draw nothing, not even the shaft or motor
						// box.
						case eAgitatorType.None:
							break;
						case eAgitatorType.Pneumatic:
							break;
					}
					// The connection points change during drawing. Every redraw adds or removes
					// the heat-transfer points to match heatTransferEquipment.
					switch (heatTransferEquipment)
					{
						case eHeatTransferEquipment.None:
							// Remove all heat transfer points
							RemoveHeatTransferPoints();
							break;
						case eHeatTransferEquipment.Coils:
							// Create inlet and outlet points
							PositionCoilPoints();

							//create drawing for the coiled HX
							Point2D start = new Point2D(p2BottomRight.X - radius / 2 - radius / 16, p2BottomRight.Y);
							// The coil starts radius/2 + radius/16 in from the right wall and
							// rises radius/3. Seven alternating half-circle arcs of radius/8 then
							// step left. For example, radius 32 gives a start 18 in, a rise of
							// about 10.7 and arcs 4 wide, and the coil returns to the bottom 28
							// further left.
							Point2D end = new Point2D(start.X, start.Y - radius / 3);
							Point2D p2Mr = new Point2D(start.X - radius / 8, end.Y - radius / 8);
							Point2D p2Me = new Point2D(p2Mr.X - radius / 8, end.Y);
							Point2D p2Mm = new Point2D(p2Me.X - radius / 8, end.Y - radius / 8);
							Point2D p2Mu = new Point2D(p2Mm.X - radius / 8, end.Y);
							Point2D p2Mo = new Point2D(p2Mu.X - radius / 8, end.Y - radius / 8);
							Point2D p2Mi = new Point2D(p2Mo.X - radius / 8, end.Y);
							Point2D p2Mg = new Point2D(p2Mi.X - radius / 8, end.Y - radius / 8);
							Point2D p2Ma = new Point2D(p2Mg.X, end.Y);
							Point2D p2Mh = new Point2D(p2Ma.X, start.Y);

							Rectangle2D MrectangleBottomLeft = new Rectangle2D(p2Mr.X, p2Mr.Y, radius / 8, radius / 8);
							Rectangle2D MrectangleBottomLeft1 = new Rectangle2D(p2Me.X, p2Me.Y, radius / 8, radius / 8);
							Rectangle2D MrectangleBottomRight = new Rectangle2D(p2Mm.X, p2Mm.Y, radius / 8, radius / 8);
							Rectangle2D MrectangleBottomRight1 = new Rectangle2D(p2Mu.X, p2Mu.Y, radius / 8, radius / 8);
							Rectangle2D MrectangleTopLeft = new Rectangle2D(p2Mo.X, p2Mo.Y, radius / 8, radius / 8);
							Rectangle2D MrectangleTopLeft1 = new Rectangle2D(p2Mi.X, p2Mi.Y, radius / 8, radius / 8);
							Rectangle2D MrectangleTopRight = new Rectangle2D(p2Mg.X, p2Mg.Y, radius / 8, radius / 8);

							Polyspline coiledHX = new Polyspline();
							Line lineAS = new Line(start, end);

							Arc arcM1 = new Arc(MrectangleBottomLeft, 0, -180);
							Arc arcM2 = new Arc(MrectangleBottomLeft1, 0, 180);
							Arc arcM3 = new Arc(MrectangleBottomRight, 0, -180);
							Arc arcM4 = new Arc(MrectangleBottomRight1, 0, 180);
							Arc arcM5 = new Arc(MrectangleTopLeft, 0, -180);
							Arc arcM6 = new Arc(MrectangleTopLeft1, 0, 180);
							Arc arcM7 = new Arc(MrectangleTopRight, 0, -180);
							Line lineA2S = new Line(p2Ma, p2Mh);
							coiledHX.AddToTail(lineAS);
							coiledHX.AddToTail(arcM1);
							coiledHX.AddToTail(arcM2);
							coiledHX.AddToTail(arcM3);
							coiledHX.AddToTail(arcM4);
							coiledHX.AddToTail(arcM5);
							coiledHX.AddToTail(arcM6);
							coiledHX.AddToTail(arcM7);
							coiledHX.AddToTail(lineA2S);
							Rendering.DrawGeometryPrimitive(engine, coiledHX);
							break;

						case eHeatTransferEquipment.Jacket:
							// Create inlet and outlet points
							PositionJacketPoints();
							// The corner points move radius/6 inward only after the lid and bottom
							// are drawn. Only the jacket lines use these shifted corners.
							p2TopRight.Y += radius / 6;
							p2TopLeft.Y += radius / 6;
							p2BottomLeft.Y -= radius / 6;
							p2BottomRight.Y -= radius / 6;
							Rendering.DrawLine(engine, p2TopRight, p2Vertio);
							Rendering.DrawLine(engine, p2BottomRight, p2Verti6);
							Rendering.DrawLine(engine, p2Vertio, p2Verti6);
							Rendering.DrawLine(engine, p2TopLeft, p2Verti1);
							Rendering.DrawLine(engine, p2BottomLeft, p2Verti2);
							Rendering.DrawLine(engine, p2Verti2, p2Verti1);
							break;
					}
				}

			}
		}

		[Category("Appearance"), Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"),
		CycadElement()]
		public bool DrawAsBlock
		{
			get
			{
				return (this.drawAsBlock);
			}

			set
			{
				// The redraw matters because DrawShape uses this flag to choose between the plain
				// block and the full tank symbol.
				if (this.drawAsBlock != value)
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");
					this.drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		/// <summary>
		/// Only the equipment tag is drawn here. The element's own Text appears only in block mode,
		/// through DrawShape.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			// The tag is drawn only when it is neither empty nor a single space.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				this.RotateTag(engine);
			}
		}

		private void RotateTag(IRenderEngine engine)
		{
			using (Style newStyle = new Style())
			{
				newStyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
				newStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
				newStyle.OutlineProperties.Weight = LineWeight.Thin;
				using (System.Drawing.Font newfont = new System.Drawing.Font(this.Style.TextProperties.Font.Name,
									this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					newStyle.TextProperties.Font = newfont;
					engine.Graphics.SetStyle(newStyle);
					IRenderGraphics gfx = engine.Graphics;
					ParagraphText textBlock = new ParagraphText("", Rectangle2D.Empty);
					textBlock.Text = equipmentTag;
					Size2D size = Rendering.MeasureString(engine, equipmentTag);
					// The tag box is centred on the tag control point. For example, text 40 by 10
					// at (100, 50) gives a box starting at (80, 45).
					textBlock.BoundingRectangle = new Rectangle2D((MeasurementUnit)(EquipmentTagControlPoint.X - size.Width / 2.0), (MeasurementUnit)(EquipmentTagControlPoint.Y - size.Height / 2.0), (MeasurementUnit)size.Width, (MeasurementUnit)size.Height);
					Angle rotation = new Angle(0.0, AngleUnitType.Degrees);
					IRenderGraphicsState savedState = gfx.SaveState();
					TransformOperationQueue transformQueue = new TransformOperationQueue();
					Point2D centerOfRotation = new Point2D();
					if (textBlock != null)
					{
						//will rotate about the center of the label;
						centerOfRotation = CoordinateConverter.WorldToPage(this, textBlock.BoundingRectangle.Center);
					}

					if (textBlock == null)
					{
						return;
					}

					transformQueue.Enqueue(new TransformRotate(rotation, centerOfRotation));
					gfx.Transform = transformQueue.GetCompositeMatrix(gfx.UnitType);

					gfx.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.mmillimetres));
					CoordinateConverter.WorldToPage(this, textBlock).RenderFill(gfx);
					// The tag text is filled and then outlined with a box in page coordinates,
					// using the 0.5 mm weight set just above.
					CoordinateConverter.WorldToPage(this, textBlock.BoundingRectangle).RenderOutline(gfx);
					gfx.RestoreState(savedState);
				}
			}
		}

		public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			// Process streams may not glue to data output points. Routing connectors may glue only
			// to those points, and all other cases are left to the base rule.
			if (plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
			{
				return false;
			}
			if (plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
			{
				return false;
			}
			return base.CanGlue(plugPoint, connectionPoint);
		}


		/// <summary>
		/// The text cannot be edited in place on the diagram. The tag is changed through the
		/// EquipmentTag property instead.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}

		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
		}

		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
		}

		/// <summary>
		/// Copies the tank settings onto a clone. Volume, temperature, pressure and style are
		/// cloned. motorPower, the reactions and the energy balance values are cloned too, so each
		/// tank has its own.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// A copy of another type receives only the base copy. Fields not assigned below, among
			// them overFlowList, active, processUnitID, reactorModel and the connection-point
			// fields, keep whatever the shallow copy already holds.
			if (!(shallowCopy is OverflowTank))
			{
				return;
			}
			(shallowCopy as OverflowTank).volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as OverflowTank).temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as OverflowTank).pressure = (PressureAndUnit)this.Pressure.Clone();

			(shallowCopy as OverflowTank).equipmentTag = this.equipmentTag;
			(shallowCopy as OverflowTank).equipmentDescription = this.equipmentDescription;
			(shallowCopy as OverflowTank).Style = (Style)this.Style.Clone();

			(shallowCopy as OverflowTank).lid = this.lid;
			(shallowCopy as OverflowTank).bottom = this.bottom;
			(shallowCopy as OverflowTank).Size = this.Size;

			(shallowCopy as OverflowTank).materialsOfConstruction = this.materialsOfConstruction;
			(shallowCopy as OverflowTank).motorPower = (PowerAndUnit)this.motorPower.Clone();
			(shallowCopy as OverflowTank).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			(shallowCopy as OverflowTank).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as OverflowTank).energyBalance = this.energyBalance;
			(shallowCopy as OverflowTank).heatloss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as OverflowTank).heatTransfer = (HeatTransfer)this.heatTransfer.Clone();
			(shallowCopy as OverflowTank).shaftWork = (Shaftwork)this.shaftWork.Clone();
			(shallowCopy as OverflowTank).numberOf = this.numberOf;
			(shallowCopy as OverflowTank).agitationEquipment = this.agitationEquipment;

			(shallowCopy as OverflowTank).EquipmentType = this.equipmentType;

			(shallowCopy as OverflowTank).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as OverflowTank).pTagControlPointOffset = this.pTagControlPointOffset;

			(shallowCopy as OverflowTank).DrawAsBlock = this.drawAsBlock;
		}
	}
}
