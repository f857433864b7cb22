/*
 * Defines a diagram element for a clarifier with a pinned bed. It draws its own vessel symbol,
 * carries feed, wash water, flocculant, overflow, underflow, backwash and evaporation connection
 * points plus a design point, and holds the operating and calculation settings edited in the
 * property grid. SerializeObjectInfo and DeserializeObjectInfo persist those settings in one fixed
 * order, with later fields read behind archive version checks. OnAddToDiagram attaches the ports,
 * sizes their offsets and places the yellow tag handle; OnSizePositionChanged and
 * MoveElementPointCallback then keep the tag at the bounding-box centre plus
 * pTagControlPointOffset. DrawShape and DrawText render from the current bounding rectangle, while
 * XmlProcessUnit, EquipmentList and ProcessDesignCriteria export the same fields to XML and
 * spreadsheet sheets.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml.Serialization;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using System.Xml;
using System.Diagnostics;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	[Serializable]
	[CustomElementType("ClarifierPinnedBed", "Sam", "Old Library")]
	[Description("ClarifierPinnedBed")]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class ClarifierPinnedBed : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume, IEvaporationRate
	{
		private string undoableProperty;
		private bool active = true;
		/// <summary>
		/// Fixed label returned by the read-only Reactions property; nothing in this class assigns
		/// it.
		/// </summary>
		private string reactions = "Reactions";
		private ArrayList reactionList = new ArrayList();
		private Reaction reactionSingle;
		/// <summary>
		/// The reaction list that is serialized, cloned, written to XML and written to the
		/// design-criteria sheet, unlike reactionList above.
		/// </summary>
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Handed to the design point in OnAddToDiagram; ComponentsList can replace the reference
		/// without raising events.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		private eReactorModel reactorModel = eReactorModel.Extent;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		/// <summary>
		/// Wash water to feed ratio; ProcessDesignCriteria prints a row for it only when it is
		/// non-zero.
		/// </summary>
		private double backWashRatio;
		private eThickenerModel thickenerModel = eThickenerModel.SolidLiquid;
		private ValueAndPercentage pcSolids = new ValueAndPercentage();
		/// <summary>
		/// Printed with the unit "ppm" in ProcessDesignCriteria.
		/// </summary>
		private double suspendedSolids;
		private double flocculantDose;
		/// <summary>
		/// The EnergyLoss exposed as HeatLoss; this object, not the heatLoss rate above, is what
		/// gets serialized and written to XML.
		/// </summary>
		private EnergyLoss heatloss = new EnergyLoss();


		/// <summary>
		/// Chooses which side the sloped top band of the symbol dips toward, and which top corner
		/// the Overflow point uses.
		/// </summary>
		private eVesselOrientation2 vesselOrientation = eVesselOrientation2.Left;
		/// <summary>
		/// Built in the public constructor holding designpt; after the archive constructor it stays
		/// null unless the archive stores at least one design point.
		/// </summary>
		private ConnectionPointCollection designPoints;

		/// <summary>
		/// The position types set here are starting values. PositionConnectionPoints adds offsets
		/// to every port except Underflow and Evaporation, and may switch Overflow between TopLeft
		/// and TopRight.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.TopCenter, "Feed");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.TopLeft, "Wash Water");
		private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.TopLeft, "Flocculant");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopLeft, "Overflow");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.BottomCenter, "Underflow");
		private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopCenter, "Backwash");
		private ConnectionPoint output4 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Evaporation");
		/// <summary>
		/// Added to designPoints by the public constructor and to ConnectionPoints by
		/// OnAddToDiagram, so one object sits in both collections.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");

		private int processUnitID = -1;
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;
		/// <summary>
		/// Centre of the tag text in world units; OnAddToDiagram and OnSizePositionChanged replace
		/// this starting value with the box centre plus the offset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.50, 0.50, MeasurementUnitType.Inch);
		private ControlPoint pTagControlPoint = null;
		/// <summary>
		/// Keeps its default value until OnAddToDiagram, MoveElementPointCallback or
		/// DeserializeObjectInfo sets it; OnAddToDiagram treats a value equal to new Point2D() as a
		/// tag not yet placed.
		/// </summary>
		private Point2D pTagControlPointOffset;
		private int numberOf = 1;

		/// <summary>
		/// Sets a 0.5 point outline and builds designPoints for this element, adding designpt when
		/// the new collection is empty.
		/// </summary>
		public ClarifierPinnedBed() : base()
		{
			MeasurementUnit num1 = new MeasurementUnit(0.5, MeasurementUnitType.Point);

			this.Style.OutlineProperties.Weight = new LineWeight(num1);

			this.designPoints = new ConnectionPointCollection(this);

			if (this.DesignPoints.Count == 0)
			{
				this.designPoints.Add(this.designpt);
			}
		}

		/// <summary>
		/// Only the base constructor runs here, so field initializers provide defaults until
		/// DeserializeObjectInfo overwrites them, and designPoints is not created.
		/// </summary>
		[Description("Constructor.")]
		protected ClarifierPinnedBed(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 3);
			archive.WriteObject(this.reactionExtList);
			archive.WriteObject(this.volume);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			archive.Write((int)this.EnergyBalance);
			archive.Write((int)this.ReactorModel);
			archive.Write((int)this.designMode);
			archive.Write(this.processUnitID);
			archive.Write(this.equipmentTag);
			archive.Write(this.equipmentDescription);
			archive.Write(this.processType);
			archive.WriteObject(this.heatTransferDuty);
			archive.WriteObject(this.evaporationRate);
			archive.Write((int)this.MaterialsOfConstruction);

			// A null collection is stored as a count of zero, which the reader handles the same
			// way as an empty list.
			if (this.designPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(this.designPoints.Count);

				// Each entry is cast to DesignPoint, so every member of designPoints must be one
				// or the cast throws InvalidCastException.
				for (int num1 = 0; num1 < this.designPoints.Count; num1++)
				{
					archive.WriteObject((DesignPoint)this.designPoints[num1]);
				}
			}

			// designpt is written again on its own after the list, so it is stored twice while it
			// is still in designPoints.
			archive.WriteObject(this.designpt);
			// Only the tag location is stored; the offset is rebuilt from it on load.
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			archive.WriteObject(this.pcSolids);
			archive.Write(this.backWashRatio);
			archive.Write((int)this.thickenerModel);
			archive.Write(this.suspendedSolids);
			archive.Write(this.flocculantDose);
			archive.WriteObject(this.heatloss);
			archive.Write((int)this.vesselOrientation);
			archive.Write(this.numberOf);
			archive.Write(this.equipmentType);
			archive.Write(this.active);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// num1 is the archive's version as an int that can be compared with
			// DottedVersion.BuildVersion results.
			int num1 = archive.ReadVersion(2, 0, 0, 3);

			if (num1 < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int num2 = archive.ReadInt32();

				for (int num3 = 0; num3 < num2; num3++)
				{
					this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}
			}
			else
			{
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}

			// The "as" casts leave a field null if the archive holds an object of another type at
			// that position.
			this.volume = archive.ReadObject() as VolumeAndUnit;
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;
			this.energyBalance = (eEnergyBalance)archive.ReadInt32();
			this.reactorModel = (eReactorModel)archive.ReadInt32();
			this.designMode = (eDesignMode)archive.ReadInt32();
			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();
			this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

			int num4 = 0;

			num4 = archive.ReadInt32();

			// The collection is created only when there is something to add; with a zero count and
			// no collection, designPoints stays null.
			if (this.designPoints == null && num4 > 0)
			{
				this.designPoints = new ConnectionPointCollection(this);
			}

			if (this.designPoints != null)
			{
				for (int num5 = 0; num5 < num4; num5++)
				{
					// Each pass reassigns designpt, but the separate read after the loop
					// overwrites it, so designpt ends up as the individually stored object.
					this.designpt = archive.ReadObject() as DesignPoint;

					if (this.designPoints != null)
					{
						this.designPoints.Add(this.designpt);
					}
				}
			}

			this.designpt = archive.ReadObject() as DesignPoint;
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
			this.pcSolids = archive.ReadObject() as ValueAndPercentage;
			this.backWashRatio = archive.ReadDouble();
			this.thickenerModel = (eThickenerModel)archive.ReadInt32();
			this.suspendedSolids = archive.ReadDouble();
			this.flocculantDose = archive.ReadDouble();
			this.heatloss = archive.ReadObject() as EnergyLoss;
			this.vesselOrientation = (eVesselOrientation2)archive.ReadInt32();

			if (num1 > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.numberOf = archive.ReadInt32();
			}

			if (num1 > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.equipmentType = archive.ReadString();
			}

			if (num1 > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				this.active = archive.ReadBoolean();
			}
		}

		/// <summary>
		/// Copies this element's settings onto the shallow copy made by the base clone. Volume,
		/// temperature, pressure, style, pcSolids, heatTransferDuty and the reaction list get their
		/// own clones; the tag points are assigned by reference, so the copy shares those objects
		/// with the source.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			ClarifierPinnedBed u_o = shallowCopy as ClarifierPinnedBed;

			// When the copy is of another type, only the base state is copied.
			if (!(shallowCopy is ClarifierPinnedBed))
			{
				return;
			}

			// The reaction list, the unit-bearing values and the style get their own clones, so
			// editing the copy's values leaves the source untouched.
			u_o.reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			u_o.Volume = (VolumeAndUnit)this.Volume.Clone();
			u_o.Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			u_o.Pressure = (PressureAndUnit)this.Pressure.Clone();
			u_o.EnergyBalance = this.energyBalance;
			u_o.reactorModel = this.reactorModel;
			u_o.designMode = this.designMode;
			u_o.equipmentTag = this.equipmentTag;
			u_o.equipmentDescription = this.equipmentDescription;
			u_o.ProcessType = this.processType;
			u_o.heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			u_o.Style = (Style)this.Style.Clone();
			u_o.pcSolids = (ValueAndPercentage)this.pcSolids.Clone();
			u_o.backWashRatio = this.backWashRatio;
			u_o.thickenerModel = this.thickenerModel;
			u_o.suspendedSolids = this.suspendedSolids;
			u_o.flocculantDose = this.flocculantDose;
			u_o.equipmentType = this.equipmentType;
			u_o.pTagControlPointLocation = this.pTagControlPointLocation;
			u_o.pTagControlPointOffset = this.pTagControlPointOffset;
		}

		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "ClarifierPinnedBed";
			}
		}

		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "ClarifierPinnedBed";
			}
		}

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
				if (this.undoableProperty != value)
				{
					this.RaisePropertyChangingEvent("UndoableProperty", false);
					this.undoableProperty = value;
					this.RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}

		[MergableProperty(false)]
		[InvalidateOnChanged(true)]
		[Recordable(true)]
		[Hookable(true)]
		[Category("Appearance")]
		[Description("Visibility")]
		[CycadElement]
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

		[CycadElement]
		[Category("Appearance")]
		[Description("Style")]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				// Unlike the other appearance setters here, this one passes true as the events'
				// second argument.
				if (this.Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Size")]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				// After a change, OnSizePositionChanged replaces a pixel-unit size with 1.5 by 2
				// inches.
				if (base.Size != value)
				{
					this.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Opacity")]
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
				if (base.PinPoint != value)
				{
					// The events carry "Pinpoint" with a lower-case p, and listeners matching on
					// the name must use that spelling.
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		[CycadElement]
		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}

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
				this.RaisePropertyChangingEvent("NumberOf", false);
				this.numberOf = value;
				this.RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return this.designpt;
			}
			// Only the field changes: no events are raised, and designPoints and ConnectionPoints
			// keep whatever entries they already hold.
			set
			{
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
			// No events are raised; SerializeObjectInfo writes whatever collection is assigned
			// here, and it must hold only DesignPoint objects.
			set
			{
				if (this.designPoints != value)
				{
					this.designPoints = value;
				}
			}
		}

		[CycadElement]
		[Category("EnergyBalance")]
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
					this.RaisePropertyChangingEvent("HeatLoss");
					this.heatloss = value;
					this.RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		[Browsable(false)]
		[Category("Process Unit")]
		public ArrayList ComponentsList
		{
			get
			{
				return this.componentsList;
			}
			set
			{
				this.componentsList = value;
			}
		}

		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				// Returns the field, which is null only if null was assigned; the events are named
				// "Selected".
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
					this.RaisePropertyChangingEvent("Selected", true);
					this.selectedList = value;
					this.RaisePropertyChangedEvent("Selected", true);
				}
			}
		}

		[CycadElement]
		[Category("Calculation")]
		[Description("The percentage solids in the ClarifierPinnedBed underflow.")]
		public ValueAndPercentage UnderflowPercentSolids
		{
			get
			{
				return this.pcSolids;
			}
			// The events are named "Solids" rather than after the property.
			set
			{
				if (this.pcSolids != value)
				{
					this.RaisePropertyChangingEvent("Solids");
					this.pcSolids = value;
					this.RaisePropertyChangedEvent("Solids");
				}
			}
		}

		[CycadElement]
		[Description("The ratio of wash water to feed.")]
		[Category("Calculation")]
		public double BackWashRatio
		{
			get
			{
				return this.backWashRatio;
			}
			// The events are named "Wash".
			set
			{
				if (this.backWashRatio != value)
				{
					this.RaisePropertyChangingEvent("Wash");
					this.backWashRatio = value;
					this.RaisePropertyChangedEvent("Wash");
				}
			}
		}

		[CycadElement]
		[Description("The suspended solids in the filtrate in parts per million.")]
		[Category("Calculation")]
		public double SuspendedSolids
		{
			get
			{
				return this.suspendedSolids;
			}
			set
			{
				// The events are named "Suspended Solids".
				if (this.suspendedSolids != value)
				{
					this.RaisePropertyChangingEvent("Suspended Solids");
					this.suspendedSolids = value;
					this.RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}

		[Category("Calculation")]
		[Description("The amount of flocculant added as a percentage of the solids.")]
		public double FlocculantDose
		{
			get
			{
				return this.flocculantDose;
			}
			set
			{
				if (this.flocculantDose != value)
				{
					this.RaisePropertyChangingEvent("Flocculant Dose");
					this.flocculantDose = value;
					this.RaisePropertyChangedEvent("Flocculant Dose");
				}
			}
		}

		[Category("Calculation")]
		[Description("Choose the model type for the calculation of the ClarifierPinnedBed.")]
		public eThickenerModel ThickenerModel
		{
			get
			{
				return this.thickenerModel;
			}
			// The events are named "Model".
			set
			{
				if (this.thickenerModel != value)
				{
					this.RaisePropertyChangingEvent("Model");
					this.thickenerModel = value;
					this.RaisePropertyChangedEvent("Model");
				}
			}
		}

		[CycadElement]
		[Description("Set whether the unit is to be calculated.")]
		[Category("Calculation")]
		public bool Active
		{
			get
			{
				return this.active;
			}
			// Written last in the archive and read only from archives newer than 1.0.0.2.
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

		[ReadOnly(true)]
		[CycadElement]
		[Category("Process Unit")]
		[Description("The ProcessUnitID value, which is set automatically")]
		public int ProcessUnitID
		{
			// Starts at -1 and is shown read-only in the grid; code assigns it through this
			// setter, which raises no events.
			get
			{
				return this.processUnitID;
			}
			set
			{
				if (this.processUnitID != value)
				{
					this.processUnitID = value;
				}
			}
		}

		[CycadElement]
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		public string ProcessType
		{
			// The getter derives the type from ToString, split on dots, and keeps the second
			// segment, so it overwrites any value given to the setter. With a ToString of
			// "DorvoTec.ClarifierPinnedBed" the result is "ClarifierPinnedBed". A
			// ToString without a dot makes splittype[1] throw IndexOutOfRangeException.
			get
			{
				string type = this.ToString();

				string[] splittype = { "", "" };
				splittype = type.Split('.');
				this.processType = splittype[1];
				return this.processType;
			}

			set
			{
				if (this.processType != value)
				{
					this.processType = value;
				}
			}
		}

		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		public string EquipmentTag
		{
			get
			{
				return this.equipmentTag;
			}
			// Raises no property events; Invalidate repaints so DrawText shows the new tag, which
			// it skips when the tag is empty or a single space.
			set
			{
				if (this.equipmentTag != value)
				{
					this.equipmentTag = value;
					this.Invalidate();
				}
			}
		}

		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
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
					this.Invalidate();
				}
			}
		}

		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		public string EquipmentType
		{
			get
			{
				return this.equipmentType;
			}
			// EquipmentList and ProcessDesignCriteria fill an empty value from processType and
			// store it back in this field.
			set
			{
				if (this.equipmentType != value)
				{
					this.equipmentType = value;
					this.Invalidate();
				}
			}
		}


		[Category("Reactions")]
		[Description("The type of reactor model to be used.")]
		public eReactorModel ReactorModel
		{
			get
			{
				return this.reactorModel;
			}
			// No events are raised; the value is still serialized and cloned.
			set
			{
				if (this.reactorModel != value)
				{
					this.reactorModel = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		[ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return this.pTagControlPointLocation;
			}
			// Wraps the assignment in size/position events and in property events named
			// "pTagControlPoint". Only the location changes, so a caller that moves the tag must
			// also update pTagControlPointOffset, as MoveElementPointCallback does. Otherwise the
			// next OnSizePositionChanged puts the tag back at centre plus the old offset.
			set
			{
				Point2D newpoint = value;

				if (this.pTagControlPointLocation != newpoint)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					this.RaiseSizePositionChangingEvent();
					this.pTagControlPointLocation = newpoint;
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// The yellow tag handle is created once and added to the collection the base builds; later
		/// rebuilds reuse the same handle object and add it to the new collection.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection cpc = base.BuildControlPoints();

			if (this.pTagControlPoint == null)
			{
				this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = Color.Yellow;
			}
			cpc.Add(this.pTagControlPoint);

			return cpc;
		}

		/// <summary>
		/// Claims the point callbacks only for the tag handle, so the location and move overrides
		/// below handle it while every other point goes to the base.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				return true;
			}

			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// Reports the tag handle at pTagControlPointLocation, so the handle sits on the centre of
		/// the drawn tag text.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			Point2D lefttop = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);

			if (elementPoint == this.pTagControlPoint)
			{
				return this.pTagControlPointLocation;
			}
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Accepts every move of every element point and leaves the offset as passed.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// Only the tag handle is moved by this override. The offset is taken from the box centre
		/// before the location is set: with centre (2, 3), a tag at (2, 4.5) dragged by (0.5,
		/// -0.25) gets location (2.5, 4.25) and offset (0.5, 1.25).
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				Point2D newpoint = this.EquipmentTagControlPoint;
				newpoint.Offset(offset);
				this.pTagControlPointOffset.X = newpoint.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = newpoint.Y - this.BoundingRectangle.Center.Y;
				this.EquipmentTagControlPoint = newpoint;
			}
		}

		/// <summary>
		/// Ports are added only when ConnectionPoints is empty, so an element that already has them
		/// keeps them. The order is feed, wash water, flocculant, overflow, underflow, backwash,
		/// evaporation, and the design point last.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// Gives the design point this unit's componentsList.
			this.designpt.ComponentsList = this.componentsList;


			if (this.ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(input2);
				this.ConnectionPoints.Add(input3);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(output2);
				this.ConnectionPoints.Add(output3);
				this.ConnectionPoints.Add(output4);
				this.ConnectionPoints.Add(this.designpt);
			}

			// The tag starts from the current box centre before its offset is applied.
			Point2D pTagControlPointPosition = this.BoundingRectangle.Center;

			// Moves the tag below the centre by 0.75 of the box height; for a 2 inch tall box that
			// is 1.5 inches. A placed tag keeps its stored offset.
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;

			pTagControlPointPosition.Offset(this.pTagControlPointOffset);

			this.pTagControlPointLocation = pTagControlPointPosition;


			// Port offsets are sized from the box at this moment; OnSizePositionChanged moves the
			// tag but does not call this method.
			this.PositionConnectionPoints();
		}

		/// <summary>
		/// Keeps the tag at the same offset from the centre as the element moves or resizes. For
		/// example, centre (4, 5) with offset (0, 1.5) puts the tag at (4, 6.5).
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A pixel-unit size is replaced by 1.5 by 2 inches before the centre is read, so the
			// tag follows the replaced size.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Inch), new MeasurementUnit(2, MeasurementUnitType.Inch));
			}

			Point2D pTagControlPointPosition = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);

			pTagControlPointPosition.X = pTagControlPointPosition.X + this.pTagControlPointOffset.X;
			pTagControlPointPosition.Y = pTagControlPointPosition.Y + this.pTagControlPointOffset.Y;

			this.pTagControlPointLocation = pTagControlPointPosition;
		}

		/// <summary>
		/// a is 5% and b is 10% of the box width, and h is its height; for a 1.5 by 2 inch box, a =
		/// 0.075, b = 0.15 and h = 2 inches. The offset point is reset to zero before each port so
		/// no value carries over. Underflow, Evaporation and the design point get no offset here.
		/// </summary>
		private void PositionConnectionPoints()
		{
			MeasurementUnit a = new MeasurementUnit();
			a = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .05;
			MeasurementUnit b = new MeasurementUnit();
			b = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .1;
			MeasurementUnit h = new MeasurementUnit();
			h = this.BoundingRectangle.Height;
			Point2D offset = new Point2D();
			offset.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			offset.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			if (this.input1 != null)
			{
				offset.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
				offset.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
				// Y grows downward, so the feed point sits b above the top centre (0.15 inch for a
				// 1.5 inch box). That puts it above the central column DrawShape draws, whose top
				// rises half of 10% of the width above the vessel top.
				offset.Y = offset.Y - b;

				this.input1.Offset = new Point2DExtended(offset);
			}

			if (this.input2 != null)
			{
				offset.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
				offset.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
				// Wash water sits a to the right of the top-left corner, 0.075 inch for a 1.5 inch
				// box; flocculant below sits at 3a, 0.225 inch.
				offset.X = offset.X + a;

				this.input2.Offset = new Point2DExtended(offset);
			}

			if (this.input3 != null)
			{
				offset.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
				offset.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
				offset.X = offset.X + (a * 3);

				this.input3.Offset = new Point2DExtended(offset);
			}

			if (this.output1 != null)
			{
				offset.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
				offset.X = new MeasurementUnit(0, MeasurementUnitType.Inch);

				// Both branches move Overflow down by 2h/15 (0.267 inch for h = 2), which is the
				// deeper edge of the sloped band DrawShape draws; only the corner changes with
				// orientation.
				if (this.vesselOrientation == eVesselOrientation2.Left)
				{
					offset.Y = offset.Y + (h / 15) * 2;
					this.output1.PositionType = ElementPointPositionType.TopLeft;
				}
				else
				{
					offset.Y = offset.Y + (h / 15) * 2;
					this.output1.PositionType = ElementPointPositionType.TopRight;
				}
				this.output1.Offset = new Point2DExtended(offset);
			}

			if (this.output3 != null)
			{
				offset.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
				offset.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
				// Backwash sits 2h/3 + 0.1h below the top centre, 1.533 inch for h = 2, just under
				// the flared foot of the central column, which ends at 0.72h (1.44 inch).
				offset.Y = offset.Y + ((h * 2) / 3) + (h * .1);
				this.output3.PositionType = ElementPointPositionType.TopCenter;
				this.output3.Offset = new Point2DExtended(offset);
			}


		}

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
				if (this.designMode != value)
				{
					this.designMode = value;
				}
			}
		}

		[XmlIgnore]
		[InvalidateOnChanged(true)]
		[Hookable(true)]
		[MergableProperty(false)]
		[Category("Calculation")]
		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Description("Reactions Property Editor")]
		[CycadElement]
		public string Reactions
		{
			get
			{
				return this.reactions;
			}
		}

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
				if (this.reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);

					this.reactionExtList = value;

					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}


		[InvalidateOnChanged(true)]
		[Recordable(true)]
		[Hookable(true)]
		[CycadElement]
		[Category("Vessel")]
		[Description("Orientation of the vessel.")]
		public eVesselOrientation2 VesselOrientation
		{
			get
			{
				return this.vesselOrientation;
			}
			set
			{
				if (this.vesselOrientation != value)
				{
					this.RaisePropertyChangingEvent("Orientation", true);
					this.vesselOrientation = value;
					this.RaisePropertyChangedEvent("Orientation", true);
				}
			}
		}

		[InvalidateOnChanged(true)]
		[Recordable(true)]
		[Hookable(true)]
		[CycadElement]
		[Category("Vessel")]
		[Description("ClarifierPinnedBed vessel materials of construction")]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return this.materialsOfConstruction;
			}
			set
			{
				if (this.materialsOfConstruction != value)
				{
					this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					this.materialsOfConstruction = value;
					this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		[InvalidateOnChanged(true)]
		[Recordable(true)]
		[Hookable(true)]
		[CycadElement]
		[Category("Calculation")]
		[Description("ClarifierPinnedBed Volume")]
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
					this.RaisePropertyChangingEvent("Volume", true);
					this.volume = value;
					this.RaisePropertyChangedEvent("Volume", true);
				}
			}
		}

		[InvalidateOnChanged(true)]
		[Recordable(true)]
		[Hookable(true)]
		[CycadElement]
		[Category("Operating Conditions")]
		[Description("ClarifierPinnedBed Temperature")]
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
					this.RaisePropertyChangingEvent("Temperature", true);
					this.temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[InvalidateOnChanged(true)]
		[Recordable(true)]
		[Hookable(true)]
		[CycadElement]
		[Category("Operating Conditions")]
		[Description("ClarifierPinnedBed Pressure")]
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
					this.RaisePropertyChangingEvent("Pressure", true);
					this.pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		[CycadElement]
		[Category("EnergyBalance")]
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
					this.RaisePropertyChangingEvent("EnergyBalance");
					this.energyBalance = value;
					this.RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}

		[CycadElement]
		[Category("Calculation")]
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
					this.RaisePropertyChangingEvent("EvaporationRate");
					this.evaporationRate = value;
					this.RaisePropertyChangedEvent("EvaporationRate");
				}
			}
		}

		[CycadElement]
		[Category("EnergyBalance")]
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
					this.RaisePropertyChangingEvent("HeatTransferDuty");
					this.heatTransferDuty = value;
					this.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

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

		/// <summary>
		/// Builds every shape from the current bounding rectangle, with Y growing downward. offset
		/// insets the vessel walls by a tenth of the width, and boxsize makes the cone depth half
		/// the width. For a 1.5 by 2 inch box the walls sit 0.15 inch in and the cone fills the
		/// bottom 0.75 inch.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			MeasurementUnit offset = new MeasurementUnit();
			offset = base.BoundingRectangle.Width / 10;

			Point2D vertex1 = new Point2D();
			vertex1.Y = base.BoundingRectangle.Top;
			vertex1.X = base.BoundingRectangle.Left + offset;

			Point2D vertex2 = new Point2D();
			vertex2.Y = base.BoundingRectangle.Top;
			vertex2.X = base.BoundingRectangle.Right - offset;

			Point2D vertex3 = new Point2D();
			vertex3.Y = base.BoundingRectangle.Bottom;
			vertex3.X = base.BoundingRectangle.Left + offset;

			Point2D vertex4 = new Point2D();
			vertex4.Y = base.BoundingRectangle.Bottom;
			vertex4.X = base.BoundingRectangle.Right - offset;

			Point2D start = new Point2D();
			Point2D end = new Point2D();

			MeasurementUnit boxsize = new MeasurementUnit();
			boxsize = base.BoundingRectangle.Width / 2;

			Polyspline outline = new Polyspline();

			start.Y = vertex1.Y;
			start.X = vertex1.X;
			end.Y = vertex2.Y;
			end.X = vertex2.X;

			// The five lines trace the top edge, the right wall down to where the cone starts, the
			// two cone sides meeting at the bottom midpoint, and the left wall back up to the
			// start.
			Line boxline1 = new Line(start, end);

			start.Y = vertex2.Y;
			start.X = vertex2.X;
			end.Y = vertex4.Y - boxsize;
			end.X = vertex4.X;

			Line boxline2 = new Line(start, end);

			start.Y = vertex4.Y - boxsize;
			start.X = vertex4.X;
			end.Y = vertex4.Y;
			end.X = vertex4.X - ((vertex4.X - vertex1.X) / 2);

			Line boxline3 = new Line(start, end);

			start.Y = vertex4.Y;
			start.X = vertex4.X - ((vertex4.X - vertex1.X) / 2);
			end.Y = vertex4.Y - boxsize;
			end.X = vertex1.X;

			Line boxline4 = new Line(start, end);

			start.Y = vertex4.Y - boxsize;
			start.X = vertex1.X;
			end.Y = vertex1.Y;
			end.X = vertex1.X;

			Line boxline5 = new Line(start, end);

			Polyspline temppoly1 = new Polyspline();

			temppoly1.AddToTail(boxline1);
			temppoly1.AddToTail(boxline2);
			temppoly1.AddToTail(boxline3);
			temppoly1.AddToTail(boxline4);
			temppoly1.AddToTail(boxline5);

			temppoly1.CloseFigure(engine);

			Rendering.FillGeometryPrimitive(engine, temppoly1);
			Rendering.DrawGeometryPrimitive(engine, temppoly1);

			MeasurementUnit stemheight = new MeasurementUnit();
			stemheight = base.BoundingRectangle.Height;

			// With Left, the band's lower edge runs from h/15 at the right to 2h/15 at the left
			// (0.133 and 0.267 inch for h = 2). The other branch mirrors it so the deeper edge is
			// on the right.
			if (this.vesselOrientation == eVesselOrientation2.Left)
			{
				start.Y = base.BoundingRectangle.Top;
				start.X = base.BoundingRectangle.Right;
				end.Y = base.BoundingRectangle.Top + (stemheight / 15);
				end.X = base.BoundingRectangle.Right;

				Line stemline1 = new Line(start, end);

				start.Y = base.BoundingRectangle.Top + (stemheight / 15);
				start.X = base.BoundingRectangle.Right;
				end.Y = base.BoundingRectangle.Top + ((stemheight / 15) * 2);
				end.X = base.BoundingRectangle.Left;

				Line stemline2 = new Line(start, end);

				start.Y = base.BoundingRectangle.Top + ((stemheight / 15) * 2);
				start.X = base.BoundingRectangle.Left;
				end.Y = base.BoundingRectangle.Top;
				end.X = base.BoundingRectangle.Left;

				Line stemline3 = new Line(start, end);

				start.Y = base.BoundingRectangle.Top;
				start.X = base.BoundingRectangle.Left;
				end.Y = base.BoundingRectangle.Top;
				end.X = base.BoundingRectangle.Right;

				Line stemline4 = new Line(start, end);

				Polyspline temppoly2 = new Polyspline();

				temppoly2.AddToTail(stemline1);
				temppoly2.AddToTail(stemline2);
				temppoly2.AddToTail(stemline3);
				temppoly2.AddToTail(stemline4);

				temppoly2.CloseFigure(engine);

				Rendering.FillGeometryPrimitive(engine, temppoly2);
				Rendering.DrawGeometryPrimitive(engine, temppoly2);
			}
			else
			{
				start.Y = base.BoundingRectangle.Top;
				start.X = base.BoundingRectangle.Right;
				end.Y = base.BoundingRectangle.Top + ((stemheight / 15) * 2);
				end.X = base.BoundingRectangle.Right;

				Line stemline1 = new Line(start, end);

				start.Y = base.BoundingRectangle.Top + ((stemheight / 15) * 2);
				start.X = base.BoundingRectangle.Right;
				end.Y = base.BoundingRectangle.Top + (stemheight / 15);
				end.X = base.BoundingRectangle.Left;

				Line stemline2 = new Line(start, end);

				start.Y = base.BoundingRectangle.Top + (stemheight / 15);
				start.X = base.BoundingRectangle.Left;
				end.Y = base.BoundingRectangle.Top;
				end.X = base.BoundingRectangle.Left;

				Line stemline3 = new Line(start, end);

				start.Y = base.BoundingRectangle.Top;
				start.X = base.BoundingRectangle.Left;
				end.Y = base.BoundingRectangle.Top;
				end.X = base.BoundingRectangle.Right;

				Line stemline4 = new Line(start, end);

				Polyspline temppoly2 = new Polyspline();

				temppoly2.AddToTail(stemline1);
				temppoly2.AddToTail(stemline2);
				temppoly2.AddToTail(stemline3);
				temppoly2.AddToTail(stemline4);

				temppoly2.CloseFigure(engine);

				Rendering.FillGeometryPrimitive(engine, temppoly2);
				Rendering.DrawGeometryPrimitive(engine, temppoly2);
			}

			// Switches to a black and white chequered hatch for a strip across the inner width,
			// h/4 below the top and h/20 thick, which is 0.5 and 0.1 inch for h = 2. The using
			// block disposes the style after drawing.
			using (Style stystyle1 = new Style())
			{
				MeasurementUnit tempwidth = new MeasurementUnit(0.50, MeasurementUnitType.Point);
				stystyle1.OutlineProperties.Weight = new LineWeight(tempwidth);
				stystyle1.FillProperties.Color = Color.Black;
				stystyle1.FillProperties.EndColor = Color.White;
				stystyle1.FillProperties.HatchType = HatchType.ChequeredHorizontal;
				engine.Graphics.SetStyle(stystyle1);

				Rectangle2D tempingrectangle = new Rectangle2D(vertex1.X, vertex1.Y + (stemheight / 4), base.BoundingRectangle.Width - (offset * 2), stemheight / 20);

				Rendering.FillGeometryPrimitive(engine, tempingrectangle);
				Rendering.DrawGeometryPrimitive(engine, tempingrectangle);
			}

			// tempbedsquare is a tenth of the width, 0.15 inch for a 1.5 inch box. The column is
			// that wide, centred on the vessel midline, and runs from half of it above the top
			// down to 2h/3. It then flares to 1.25 times it on each side at 0.72h: for h = 2, it
			// reaches 1.333 inch and is 0.375 inch wide at 1.44 inch.
			using (Style stylex = new Style())
			{
				MeasurementUnit tempwidth = new MeasurementUnit(0.50, MeasurementUnitType.Point);
				stylex.OutlineProperties.Weight = new LineWeight(tempwidth);

				engine.Graphics.SetStyle(stylex);
				MeasurementUnit tempbedsquare = new MeasurementUnit();
				tempbedsquare = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) * 0.1;

				end.Y = vertex2.Y - (tempbedsquare / 2);
				end.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) - (tempbedsquare / 2);

				start.Y = vertex2.Y + (stemheight * 2 / 3);
				start.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) - (tempbedsquare / 2);

				Line bedline1 = new Line(start, end);

				start.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) - (tempbedsquare / 2);
				start.Y = vertex2.Y - (tempbedsquare / 2);

				end.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) + (tempbedsquare / 2);
				end.Y = vertex2.Y - tempbedsquare / 2;

				Line bedline2 = new Line(start, end);

				start.Y = vertex2.Y - (tempbedsquare / 2);
				start.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) + (tempbedsquare / 2);

				end.Y = vertex2.Y + (stemheight * 2 / 3);
				end.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) + (tempbedsquare / 2);

				Line bedline3 = new Line(start, end);

				start.Y = vertex2.Y + (stemheight * 2 / 3);
				start.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) + (tempbedsquare / 2);

				end.Y = vertex2.Y + (stemheight * .72);
				end.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) + (tempbedsquare * 1.25);

				Line bedline4 = new Line(start, end);

				start.Y = vertex2.Y + (stemheight * .72);
				start.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) + (tempbedsquare * 1.25);

				end.Y = vertex2.Y + (stemheight * .72);
				end.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) - (tempbedsquare * 1.25);

				Line bedline5 = new Line(start, end);

				Polyspline temppoly = new Polyspline();

				start.Y = vertex2.Y + (stemheight * .72);
				start.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) - (tempbedsquare * 1.25);

				end.Y = vertex2.Y + (stemheight * 2 / 3);
				end.X = vertex2.X - ((vertex4.X - vertex1.X) / 2) - (tempbedsquare / 2);

				Line bedline6 = new Line(start, end);

				// The six lines are closed into one figure so the column and its flared foot fill
				// as a single shape.
				Polyspline voidspline = new Polyspline();

				voidspline.AddToTail(bedline1);
				voidspline.AddToTail(bedline2);
				voidspline.AddToTail(bedline3);
				voidspline.AddToTail(bedline4);
				voidspline.AddToTail(bedline5);
				voidspline.AddToTail(bedline6);

				voidspline.CloseFigure(engine);

				Rendering.FillGeometryPrimitive(engine, voidspline);
				Rendering.DrawGeometryPrimitive(engine, voidspline);
			}
		}

		/// <summary>
		/// The tag is drawn only when it is neither empty nor a single space.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			if ((this.equipmentTag != "") && (this.equipmentTag != " "))
			{
				this.RotateTag(engine);
			}
		}

		/// <summary>
		/// Draws equipmentTag in a box of its measured size centred on the tag location; a tag
		/// measuring 1.0 by 0.2 at (3, 4) gets a box starting at (2.5, 3.9). The angle is zero, so
		/// the rotation queued around the box centre leaves the text level. The graphics state is
		/// saved before the transform and restored after drawing.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (Style style = new Style())
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Default;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;

				// Copies the element's font name, size and style into a new Font, which is
				// disposed when drawing ends.
				using (Font usingFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					style.TextProperties.Font = usingFont;

					engine.Graphics.SetStyle(style);

					IRenderGraphics g = engine.Graphics;
					ParagraphText textItem = new ParagraphText("", Rectangle2D.Empty);

					textItem.Text = this.equipmentTag;

					Size2D textsizechk = Rendering.MeasureString(engine, this.equipmentTag);

					textItem.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - textsizechk.Width / 2, this.EquipmentTagControlPoint.Y - textsizechk.Height / 2, textsizechk.Width, textsizechk.Height);

					Angle angle = new Angle(0);

					IRenderGraphicsState igr = g.SaveState();

					TransformOperationQueue opq = new TransformOperationQueue();

					Point2D rotationcenter = new Point2D();

					if (textItem != null)
					{
						// The rotation centre is converted to page coordinates because the
						// transform is applied to the page-level graphics.
						rotationcenter = CoordinateConverter.WorldToPage(this, textItem.BoundingRectangle.Center);
					}

					if (textItem == null)
					{
						return;
					}

					opq.Enqueue(new TransformRotate(angle, rotationcenter));
					g.Transform = opq.GetCompositeMatrix(g.UnitType);

					g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.50, MeasurementUnitType.Point));

					CoordinateConverter.WorldToPage(this, (IGeometryPrimitive)textItem).RenderFill(g);
					CoordinateConverter.WorldToPage(this, textItem.BoundingRectangle).RenderOutline(g);

					g.RestoreState(igr);
				}
			}
		}

		/// <summary>
		/// Appends one ParameterList element under node, built through node's owner document.
		/// Energy Balance appears twice: once in ParameterList and once in the nested
		/// EnergyBalanceList beside Heat Duty and the heat loss. The reactions come last, after
		/// EnergyBalanceList.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement pul = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml xmlp1 = new CycadXml();

			xmlp1.AppendXmlNode(pul, "EquipmentTag", this.equipmentTag);
			// Writes the processType field directly, so it holds the derived type name only if the
			// ProcessType getter has already run.
			xmlp1.AppendXmlNode(pul, "Type", this.processType);
			xmlp1.AppendXmlParameterUtilNode(pul, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
			xmlp1.AppendXmlParameterNode(pul, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			xmlp1.AppendXmlParameterNode(pul, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

			xmlp1.AppendXmlParameterNode(pul, "Energy Balance", this.energyBalance.ToString(), "");
			xmlp1.AppendXmlParameterNode(pul, "Underflow Percent Solids", this.pcSolids.Percentage, this.pcSolids.Unit);
			xmlp1.AppendXmlParameterNode(pul, "Backwash Ratio", this.backWashRatio.ToString(), "");
			xmlp1.AppendXmlParameterNode(pul, "Model", this.ThickenerModel.ToString(), "");
			xmlp1.AppendXmlParameterNode(pul, "Suspended Solids", this.suspendedSolids.ToString(), "");
			xmlp1.AppendXmlParameterNode(pul, "Flocculant Dose", this.flocculantDose.ToString(), "");

			// The new EvaporationRateAndUnit serves only to call the writer; the unit's own
			// evaporationRate is what gets written. The EnergyLoss below is used the same way.
			EvaporationRateAndUnit xmlev = new EvaporationRateAndUnit();

			xmlev.XmlWriteEvaporation(this.evaporationRate, pul);

			XmlElement energyList;
			energyList = pul.OwnerDocument.CreateElement("EnergyBalanceList");

			xmlp1.AppendXmlParameterNode(energyList, "Energy Balance", this.energyBalance.ToString(), "");
			xmlp1.AppendXmlParameterNode(energyList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

			EnergyLoss xmll = new EnergyLoss();

			xmll.XmlHeatLoss(this.heatloss, energyList);

			pul.AppendChild(energyList);

			this.reactionExtList.XmlWriteReactions(pul);

			node.AppendChild(pul);
		}

		/// <summary>
		/// Fills one row from col + 1 onward: type, volume, temperature, pressure, volume to unit,
		/// design volume, materials, mass to, mass from, their difference and heat duty. With col =
		/// 0 these land in columns 1 to 11. The row number is returned unchanged.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int column = col;
			int rowD = row;

			column = column + 1;
			// An empty type falls back to processType, and the fallback is stored, so it is
			// serialized and exported from then on.
			if (this.equipmentType == "")
			{
				this.equipmentType = this.processType;
			}

			shv.Cells[rowD, column].Text = this.equipmentType;
			column = column + 1;

			shv.Cells[rowD, column].Text = this.Volume.Volume + ", " + this.Volume.Unit;
			column = column + 1;

			shv.Cells[rowD, column].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			column = column + 1;

			shv.Cells[rowD, column].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			column = column + 1;

			shv.Cells[rowD, column].Text = this.VolumeToUnit();
			column = column + 1;

			shv.Cells[rowD, column].Text = this.VolumeDesignToUnit();
			column = column + 1;

			shv.Cells[rowD, column].Text = this.materialsOfConstruction.ToString();

			double TotalMassFrom = 0;
			double TotalMassTo = 0;

			// The three mass columns share this number cell type showing four decimal places.
			NumberCellType myCellType = new NumberCellType();
			myCellType.DecimalPlaces = 4;

			column = column + 1;
			TotalMassTo = this.MassToUnit();
			shv.Cells[rowD, column].Value = this.MassToUnit();
			shv.Cells[rowD, column].CellType = myCellType;

			column += 1;
			TotalMassFrom = this.MassFromUnit();

			shv.Cells[rowD, column].Value = TotalMassFrom;
			shv.Cells[rowD, column].CellType = myCellType;

			column += 1;

			// Mass leaving minus mass entering, for example 120 from and 100 to gives 20.
			shv.Cells[rowD, column].Value = TotalMassFrom - TotalMassTo;
			shv.Cells[rowD, column].CellType = myCellType;

			column += 1;
			shv.Cells[rowD, column].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			return rowD;
		}

		/// <summary>
		/// Each call creates a fresh MassAndEnergyFlowsProcessUnit and passes this element to it.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit totalmassandenergyflowmassto = new MassAndEnergyFlowsProcessUnit();
			return totalmassandenergyflowmassto.MassToUnit((Custom2DElement)this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit totalmassandenergyflowmassfrom = new MassAndEnergyFlowsProcessUnit();
			return totalmassandenergyflowmassfrom.MassFromUnit(this);
		}

		/// <summary>
		/// Formats with "{0:f2}" and appends the stream volume unit, so 3.14159 becomes "3.14, "
		/// followed by the unit.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit VolumeToUnit = new MassAndEnergyFlowsProcessUnit();

			int VolumeDecimalPlaces = 2;
			string Vformat = "{0:f" + VolumeDecimalPlaces.ToString() + "}";

			double VolumeActualToUnit = VolumeToUnit.VolumeToUnit(this);

			string unit = VolumeToUnit.ProcessStreamVolumeUnits();

			return string.Format(Vformat, VolumeActualToUnit) + ", " + unit;
		}

		/// <summary>
		/// Same formatting as VolumeToUnit, applied to the design volume.
		/// </summary>
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit VolumeToUnit = new MassAndEnergyFlowsProcessUnit();

			int VolumeDecimalPlaces = 2;
			string Vformat = "{0:f" + VolumeDecimalPlaces.ToString() + "}";

			double VolumeActualToUnit = VolumeToUnit.VolumeDesignToUnit(this);

			string unit = VolumeToUnit.ProcessStreamVolumeUnits();

			return string.Format(Vformat, VolumeActualToUnit) + ", " + unit;
		}

		/// <summary>
		/// Writes three underlined sections, starting two rows below row. With row = 10,
		/// "Equipment" is at 12, type to materials at 13 to 16, "Operating Conditions" at 18,
		/// temperature and pressure at 19 and 20, "Mass Balance" at 22, underflow solids at 23 and
		/// suspended solids at 24. Wash ratio and evaporation rate follow only when non-zero, then
		/// the reactions. Labels go in column 1, values in 3 and units in 4.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int rowpd = 0;
			rowpd = row;
			rowpd = rowpd + 1;
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Font = new System.Drawing.Font("Segoe UI", 8F, FontStyle.Underline);
			pdc.Cells[rowpd, 1].Text = "Equipment";
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Type";
			// Same fallback as in EquipmentList: an empty type takes processType and keeps it.
			if (this.equipmentType == "")
			{
				this.equipmentType = this.processType;
			}

			pdc.Cells[rowpd, 3].Text = this.equipmentType;
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Number of units";
			pdc.Cells[rowpd, 3].Text = this.numberOf.ToString();
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Volume";
			pdc.Cells[rowpd, 3].Text = this.Volume.Volume;
			pdc.Cells[rowpd, 4].Text = this.Volume.Unit;
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Materials Of Construction";
			pdc.Cells[rowpd, 3].Text = this.materialsOfConstruction.ToString();
			rowpd = rowpd + 1;

			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Font = new System.Drawing.Font("Segoe UI", 8F, FontStyle.Underline);
			pdc.Cells[rowpd, 1].Text = "Operating Conditions";
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Temperature";
			pdc.Cells[rowpd, 3].Text = this.Temperature.Temperature;
			pdc.Cells[rowpd, 4].Text = this.Temperature.Unit;
			rowpd = rowpd + 1;

			pdc.Cells[rowpd, 1].Text = "Pressure";
			pdc.Cells[rowpd, 3].Text = this.Pressure.Pressure;
			pdc.Cells[rowpd, 4].Text = this.Pressure.Unit;
			rowpd = rowpd + 1;

			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Font = new System.Drawing.Font("Segoe UI", 8F, FontStyle.Underline);
			pdc.Cells[rowpd, 1].Text = "Mass Balance";
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Underflow Percentage Solids";
			pdc.Cells[rowpd, 3].Text = this.pcSolids.Percentage;
			pdc.Cells[rowpd, 4].Text = this.pcSolids.Unit;
			rowpd = rowpd + 1;
			pdc.Cells[rowpd, 1].Text = "Suspended Solids in Overflow";
			pdc.Cells[rowpd, 3].Text = this.suspendedSolids.ToString();
			pdc.Cells[rowpd, 4].Text = "ppm";
			if (this.backWashRatio != 0)
			{
				rowpd = rowpd + 1;
				pdc.Cells[rowpd, 1].Text = "Wash Water Ratio";
				pdc.Cells[rowpd, 3].Text = this.backWashRatio.ToString();
				pdc.Cells[rowpd, 4].Text = "fraction";
			}

			double tempevaporationrate;
			// Text that fails to parse leaves 0, so the evaporation row is skipped just as for a
			// zero rate.
			double.TryParse(this.evaporationRate.EvaporationRate, out tempevaporationrate);
			if (tempevaporationrate != 0)
			{
				rowpd = rowpd + 1;
				pdc.Cells[rowpd, 1].Text = "Evaporation Rate";
				pdc.Cells[rowpd, 3].Text = this.evaporationRate.EvaporationRate;
				pdc.Cells[rowpd, 4].Text = this.evaporationRate.Unit;
			}

			// Right-aligns the value and unit columns from the starting row through the last row
			// written, before any reaction rows.
			for (int rowcount = row; rowcount <= rowpd; rowcount++)
			{
				pdc.Cells[rowcount, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[rowcount, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}

			Reaction tempreaction = new Reaction();

			// The reaction list writes its own rows starting after rowpd and returns the last row
			// used; one more is added so the next writer starts below it.
			rowpd = this.reactionExtList.WriteReactionsPDC(rowpd, pdc, this.reactionExtList.ReactionList);

			rowpd = rowpd + 1;

			return rowpd;
		}

		/// <summary>
		/// In-place text editing is refused; the drawn text comes from EquipmentTag.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
	}

}
