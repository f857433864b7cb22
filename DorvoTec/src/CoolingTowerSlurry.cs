/*
 * Defines a diagram element for a process unit with a liquid inlet and outlet, air in and air out
 * connections and a design point, holding operating data such as reactions, volume, temperature,
 * pressure, energy balance, heat loss and evaporation rate. It draws itself either as a vessel
 * outline symbol with an equipment tag or as a filled block with its Text. Its state is written
 * and read through a versioned structured archive in one fixed field order, and is copied field by
 * field when cloned. Adding it to a diagram registers its connection points and places them and a
 * draggable tag point relative to the bounding rectangle. The same data is exported as an XML
 * parameter list and written into spreadsheet rows for an equipment list and a process design
 * criteria sheet.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using Measurement = IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Every persisted field passes through SerializeObjectInfo and DeserializeObjectInfo, which
	/// must write and read in exactly the same order; fields not listed there, such as
	/// reactionSingle and selectedList, are not saved.
	/// </summary>
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	[CustomElementType("Cooling Tower Slurry", "Chris", "Old Library")]
	[Serializable]
	[Description("CoolingTowerSlurry")]
	public class CoolingTowerSlurry : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults,
		IVolume, IEvaporationRate
	{
		/// <summary>
		/// When true, DrawShape fills and outlines the bounding rectangle, writes Text in it and
		/// returns before any of the vessel symbol is drawn.
		/// </summary>
		bool drawAsBlock;
		bool active = true;
		/// <summary>
		/// Returned unchanged by the read-only Reactions property, which carries the reaction
		/// editor attribute; the reactions themselves are held in reactionExtList.
		/// </summary>
		private string reactions = "Reactions";
		ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		Reaction reactionSingle;
		ArrayList componentsList = new ArrayList();
		ArrayList selectedList = new ArrayList();
		VolumeAndUnit volume = new VolumeAndUnit();
		TemperatureAndUnit temperature = new TemperatureAndUnit();
		PressureAndUnit pressure = new PressureAndUnit();
		eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		/// <summary>
		/// Exported to XML, and printed on the design criteria sheet only when its text parses to a
		/// non-zero number.
		/// </summary>
		EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		eReactorModel reactorModel = eReactorModel.Extent;
		EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		EnergyLoss heatloss = new EnergyLoss();
		Style style = new Style();
		/// <summary>
		/// The position types fix each point's anchor on the box and PositionConnectionPoints adds
		/// offsets from the box size; the points join ConnectionPoints only when the element is
		/// added to a diagram that holds none yet.
		/// </summary>
		ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inlet,ElementPointPositionType.ConnectionPointCenter,"Inlet");
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outlet,ElementPointPositionType.ConnectionPointW,"Outlet");
		ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Inlet,ElementPointPositionType.ConnectionPointSE,"Air In");
		ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Outlet,ElementPointPositionType.ConnectionPointN,"Air Out");
		/// <summary>
		/// Created by the default constructor; the archive constructor leaves it null, and
		/// DeserializeObjectInfo creates it only when the stored count is above zero.
		/// </summary>
		ConnectionPointCollection designPoints;
		/// <summary>
		/// Also added to ConnectionPoints on the first add to a diagram; archives store it once
		/// more on its own after the collection.
		/// </summary>
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet,ElementPointPositionType.ConnectionPointNW, "Design Point");
		/// <summary>
		/// Stays -1 until assigned; the setter raises no change events.
		/// </summary>
		private int processUnitID = -1;
		private string processType = "";
		string equipmentTag = "";
		string equipmentDescription = "";
		string equipmentType = "";
		eDesignMode designMode = eDesignMode.Design;
		/// <summary>
		/// Where the equipment tag is drawn; this default of half a metre on each axis is replaced
		/// once the element is added to a diagram or its size or position changes.
		/// </summary>
		Point2D pTagControlPointLocation = new Point2D(0.5,0.5,Measurement.MeasurementUnitType.Meter);
		ControlPoint pTagControlPoint = null;
		/// <summary>
		/// Tag position relative to the bounding-box centre; after every size or position change
		/// the tag location becomes centre plus this offset.
		/// </summary>
		Point2D pTagControlPointOffset;
		eCoolingTowerModel coolingTowerModel = eCoolingTowerModel.SetTemperature;
		/// <summary>
		/// Printed as the number of units on the design criteria sheet.
		/// </summary>
		int numberOf = 1;

		/// <summary>
		/// Default construction sets a 0.5 mm outline and creates the design-point collection with
		/// designpt as its first member; the archive constructor below does neither.
		/// </summary>
		public CoolingTowerSlurry() : base()
		{
			IxdaLio.CycadDOM.Measurement.MeasurementUnit weight;
			weight = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
			Style.OutlineProperties.Weight = new LineWeight(weight);

			this.designPoints = new ConnectionPointCollection(this);

			// Keeps designpt from being added twice if the new collection already has entries.
			if (DesignPoints.Count == 0)
			{
				this.designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// The empty body leaves fields at their initializers; designPoints has none, so it stays
		/// null here.
		/// </summary>
		[Description("Constructor.")]
		protected CoolingTowerSlurry(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base part goes first because DeserializeObjectInfo reads the base part before it
			// reads the version.
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 4);
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			// Enums are stored as Int32 after a cast through Int16 and read back through the same
			// two casts, so stored enum values must fit in Int16.
			archive.Write((Int32)(Int16) reactorModel);
			archive.Write((Int32)(Int16) designMode);
			archive.Write(this.processUnitID);
			archive.Write(this.equipmentTag);
			archive.Write(this.equipmentDescription);
			archive.Write(this.processType);
			archive.Write((Int32)(Int16) energyBalance);
			archive.WriteObject(heatTransferDuty);
			archive.WriteObject(evaporationRate);
			archive.Write((Int32)(Int16)materialsOfConstruction);

			// A null collection is saved as a count of zero, which the reader treats as no design
			// points.
			if (designPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(designPoints.Count);
				for (int i = 0; i < designPoints.Count; i++)
				{
					// Each member is cast with as, so any connection point that is not a
					// DesignPoint is passed to WriteObject as null.
					archive.WriteObject(designPoints[i] as DesignPoint);
				}
			}
			// This stand-alone copy is the one the reader keeps as designpt after it has read the
			// collection.
			archive.WriteObject(this.designpt);
			// Only the tag location is stored; the reader rebuilds the offset from it.
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			archive.WriteObject(heatloss);
			archive.Write((Int32)(Int16)coolingTowerModel);
			archive.Write(numberOf);
			archive.Write(drawAsBlock);
			archive.Write(equipmentType);
			archive.Write(active);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Each read takes the next value in the archive, so the order here must mirror
			// SerializeObjectInfo exactly.
			base.DeserializeObjectInfo(archive);
			int version = archive.ReadVersion(2, 0, 0, 4);
			int count = 0;

			if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				Int32 i;
				int numberOfReactions = archive.ReadInt32();
				for (i = 0; i < numberOfReactions; i++)
				{
					reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}
			}
			else
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			volume = archive.ReadObject() as VolumeAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			// Mirrors the Int16 then Int32 casts used when writing.
			reactorModel = (eReactorModel) (Int16) archive.ReadInt32();
			designMode = (eDesignMode) (Int16) archive.ReadInt32();
			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();
			energyBalance = (eEnergyBalance)(Int16) archive.ReadInt32();
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			materialsOfConstruction = (eVesselMaterialsOfConstruction) (Int16)archive.ReadInt32();

			count = 0;
			// Zero covers both an empty collection and a null one at write time.
			count = archive.ReadInt32();

			// With a zero count a null collection stays null, and the loop below reads nothing.
			if (designPoints == null && count > 0)
			{
				designPoints = new ConnectionPointCollection(this);
			}

			if (designPoints != null)
			{
				for (int i = 0; i < count; i++)
				{
					// Each stored point goes through designpt and is appended; the value designpt
					// holds after the loop is then replaced by the stand-alone copy.
					this.designpt = archive.ReadObject() as DesignPoint;
					if (designPoints != null)
					{
						this.designPoints.Add(designpt);
					}
				}
			}

			this.designpt = archive.ReadObject() as DesignPoint;
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
			heatloss = archive.ReadObject() as EnergyLoss;
			coolingTowerModel = (eCoolingTowerModel)(Int16)archive.ReadInt32();

			// Archives at or below each stamp lack the field, which then keeps its initializer: 1
			// for numberOf, false for drawAsBlock, "" for equipmentType and true for active.
			if (version > DottedVersion.BuildVersion(1,0,0,0))
			{
				numberOf = archive.ReadInt32();
			}

			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}

			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				this.equipmentType = archive.ReadString();
			}

			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.active = archive.ReadBoolean();
			}
		}

		/// <summary>
		/// Copies reaction, volume, temperature, pressure, heat duty and style as clones, so the copy
		/// can be edited without touching this unit. Other fields are copied as plain assignments.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// A copy of any other type receives only the base copy.
			if (!(shallowCopy is CoolingTowerSlurry))
			{
				return;
			}
			(shallowCopy as CoolingTowerSlurry).reactionExtList = (ReactionExtList)reactionExtList.Clone();
			(shallowCopy as CoolingTowerSlurry).Volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as CoolingTowerSlurry).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as CoolingTowerSlurry).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as CoolingTowerSlurry).reactorModel = this.reactorModel;
			(shallowCopy as CoolingTowerSlurry).designMode = this.designMode;
			(shallowCopy as CoolingTowerSlurry).equipmentTag = this.equipmentTag;
			(shallowCopy as CoolingTowerSlurry).equipmentDescription = this.equipmentDescription;
			(shallowCopy as CoolingTowerSlurry).EnergyBalance = this.energyBalance;
			(shallowCopy as CoolingTowerSlurry).ProcessType = this.processType;
			(shallowCopy as CoolingTowerSlurry).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as CoolingTowerSlurry).Style = (Style)this.Style.Clone();
			(shallowCopy as CoolingTowerSlurry).Size = this.Size;
			(shallowCopy as CoolingTowerSlurry).EquipmentType = this.equipmentType;
			(shallowCopy as CoolingTowerSlurry).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as CoolingTowerSlurry).pTagControlPointOffset = this.pTagControlPointOffset;
		}


		/// <summary>
		/// A fixed string, independent of the instance or its tag.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return "CoolingTowerSlurry"; }
		}


		[Browsable(false)]
		public override string Description
		{
			get { return "CoolingTowerSlurry"; }
		}

		/// <summary>
		/// The properties re-declared with new forward to the base members; each setter here raises
		/// changing, assigns, invalidates and raises changed only when the value differs, so an
		/// equal assignment does nothing.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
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
					RaisePropertyChangingEvent("Text", false);

					// In block mode DrawShape lays this text over the whole bounding rectangle.
					base.Text = value;
					Invalidate();

					RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		/// <summary>
		/// Invalidate repaints so the element switches at once between the vessel symbol and the
		/// block.
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get
			{
				return(drawAsBlock);
			}
			set
			{
				if(drawAsBlock != value)
				{
					RaisePropertyChangingEvent("DrawAsBlock");

					drawAsBlock = value;
					Invalidate();

					RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		#region Custom2DElement properties

		/// <summary>
		/// The members in this region forward to the same-named base members and carry the
		/// attributes shown; Layers and ConnectionPoints are read-only.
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
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);

					base.Visible = value;
					Invalidate();

					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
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

		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		public new Size2D Size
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

		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		[InvalidateOnChanged(true)]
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
				if (base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);

					base.PinPoint = value;
					Invalidate();

					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}
		#endregion

		/// <summary>
		/// The setter has no equality check, so every assignment raises both events.
		/// </summary>
		[Category("Process Unit")]
		[CycadElement()]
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

		#region IDesignPointContainer Properties

		/// <summary>
		/// Replaces only the designpt field; the member already held in DesignPoints or
		/// ConnectionPoints is left as it was, and no change events are raised.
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
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}

		/// <summary>
		/// Exposes the collection itself; the setter swaps the reference without events, and
		/// SerializeObjectInfo writes whatever collection is held, saving null as zero.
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
				{
					designPoints = value;
				}
			}
		}

		#endregion

		#region IProcessUnit Properties

		/// <summary>
		/// This is the EnergyLoss object that is serialized and exported in the XML energy balance
		/// list; the EnergyRateAndUnit field named heatLoss is a separate field.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		[Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
		[InvalidateOnChanged(true)]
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


		/// <summary>
		/// Getter and setter hand the list reference straight through without events; this class
		/// passes it to the design point only in OnAddToDiagram, so a list assigned later reaches
		/// the design point on the next add.
		/// </summary>
		[Category("Process Unit")]
		[Browsable(false)]
		[InvalidateOnChanged(true)]
		public ArrayList ComponentsList
		{
			get
			{
				return componentsList;
			}
			set
			{
				componentsList = value;
			}
		}


		/// <summary>
		/// The getter returns the field whether or not it is null; changes are announced under the
		/// name "Selected".
		/// </summary>
		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				if (selectedList != null)
				{
					return (selectedList);
				}
				else
				{
					return (null);
				}
			}
			set
			{
				if (selectedList != value)
				{
					RaisePropertyChangingEvent("Selected", true);

					this.selectedList = value;

					RaisePropertyChangedEvent("Selected", true);
				}
			}
		}

		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
		public bool Active
		{
			get
			{
				return (active);
			}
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

		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
		public int ProcessUnitID
		{
			get
			{
				return this.processUnitID;
			}
			set
			{
				if (processUnitID != value)
				{
					this.processUnitID = value;
				}
			}
		}


		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			// The getter recomputes the type from ToString() on every read and overwrites any
			// value the setter stored. It takes the second dot-separated segment, so
			// "DorvoTec.CoolingTowerSlurry" gives "CoolingTowerSlurry". A string
			// without a dot throws IndexOutOfRangeException.
			get
			{
				string type = this.ToString();
				string[] str = new string[2] {"","" };
				str = type.Split('.');
				processType = str[1];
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
		/// DrawText skips the tag when this is empty or a single space; the setter only repaints
		/// and raises no events.
		/// </summary>
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return this.equipmentTag;
			}
			set
			{
				if (equipmentTag != value)
				{
					this.equipmentTag = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentDescription
		{
			get
			{
				return this.equipmentDescription;
			}
			set
			{
				if (equipmentDescription != value)
				{
					this.equipmentDescription = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// When empty, EquipmentList and ProcessDesignCriteria fill it from the processType field,
		/// and that value then stays in the field and is saved with the unit.
		/// </summary>
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return this.equipmentType;
			}
			set
			{
				if (equipmentType != value)
				{
					this.equipmentType = value;
					Invalidate();
				}
			}
		}

		[Category("Parameters")]
		[Description("The type of reactor model to be used.")]
		public eReactorModel ReactorModel
		{
			get
			{
				return (this.reactorModel);
			}
			set
			{
				if (reactorModel != value)
				{
					this.reactorModel = value;
				}
			}
		}

		/// <summary>
		/// The setter wraps the change in size/position events as well as property events named
		/// "pTagControlPoint"; its local variable shares the field's name, so the field is reached
		/// through this.
		/// </summary>
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D pTagControlPointLocation = value;

				if (this.pTagControlPointLocation != pTagControlPointLocation)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					this.pTagControlPointLocation = (Point2D)pTagControlPointLocation;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// Appends the tag point after the base points on every rebuild; it starts at
		/// Point2DExtended.Empty, and its location is answered by GetElementPointLocationCallback,
		/// which this element reports as supported for it.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints();

			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.EquipmentTagControlPoint, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(this.pTagControlPoint);

			return controlPoints;
		}

		/// <summary>
		/// Only the tag point is claimed here; every other point is left to the base.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return (pTagControlPointLocation);
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Any point may move, and the proposed offset is accepted unchanged.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// A drag of the tag sets its location to the old one plus the drag and recomputes the
		/// offset from the centre, so later size and position changes keep it there; for example,
		/// centre (1, 1.25) in, tag (1, 3.125) in, drag (0.5, -0.25) gives tag (1.5, 2.875) and
		/// offset (0.5, 1.625). Other points are not passed to the base.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D ptNew = EquipmentTagControlPoint;
				ptNew.Offset(offset);

				this.pTagControlPointOffset.X = ptNew.X - BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = ptNew.Y - BoundingRectangle.Center.Y;

				EquipmentTagControlPoint =ptNew;
			}
		}

		#endregion

		#region Custom2DElement overrides

		protected override void OnSizePositionChanging(EventArgs e)
		{
			base.OnSizePositionChanging (e);
		}

		/// <summary>
		/// Offsets are measured from each point's anchor, using h as an eighth of the box height
		/// and the full width W; for a 2 by 2.5 inch box h is 0.3125 in, giving inlet (0.2, 0.625)
		/// from the centre, outlet (0.1, 0) from W, air in (0, -0.78125) from SE and air out (0.1,
		/// 0) from N.
		/// </summary>
		private void PositionConnectionPoints()
		{
			IxdaLio.CycadDOM.Measurement.MeasurementUnit height;
			height = BoundingRectangle.Height / 8;
			IxdaLio.CycadDOM.Measurement.MeasurementUnit width;
			width = BoundingRectangle.Width;
			Point2D offset;
			offset = new Point2D();

			// The same offset variable serves every branch, so each one resets X and Y to zero
			// before adding its own amounts.
			if (input1 != null)
			{
				offset.Y = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.Y = (offset.Y + height * 2);
				offset.X = (offset.X + width * 0.1);
				this.input1.Offset = new Point2DExtended(offset);
			}

			if (output1 != null)
			{
				offset.Y = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.X = (offset.X + width * 0.1 / 2);
				this.output1.Offset = new Point2DExtended(offset);
			}

			if (gasIn != null)
			{
				offset.Y = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.Y = (offset.Y - height * 2.5);
				gasIn.PositionType = ElementPointPositionType.ConnectionPointSE;
				this.gasIn.Offset = new Point2DExtended(offset);
			}

			if (gasOut != null)
			{
				offset.Y = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, Measurement.MeasurementUnitType.Meter);
				offset.X = (offset.X + width * 0.1/2);
				this.gasOut.Offset = new Point2DExtended(offset);
			}
		}

		/// <summary>
		/// On the first add, while ConnectionPoints is empty, this registers inlet, outlet, air
		/// out, air in and the design point in that order and places the tag; every add shares the
		/// components list with the design point and repositions the points for the current box.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
			this.designpt.ComponentsList = componentsList;
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(gasOut);
				ConnectionPoints.Add(gasIn);
				ConnectionPoints.Add(this.designpt);

				Point2D ptLocation = BoundingRectangle.Center;

				// This sets the offset to three-quarters of the box height, placing the tag below
				// the centre. Only the first add places it, and only when no offset is stored (a
				// pasted copy keeps its own).
				if (pTagControlPointOffset == new Point2D())
					pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
				// For example, a 2.5 inch high box with no stored offset gives an offset of 1.875
				// in, so the tag sits 1.875 in from the centre along Y.
				ptLocation.Offset(pTagControlPointOffset);
				pTagControlPointLocation = ptLocation;
			}

			PositionConnectionPoints();
		}

		/// <summary>
		/// The tag location is rebuilt from the new centre and the stored offset, so the tag
		/// follows every move and resize; the default size is set through base.Size, so this
		/// class's Size setter and its events are not used for it.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);

			// A size still in pixels (not sized yet) is replaced by a default of 2 by 2.5 inches.
			if (Size.GetUnitType() == Measurement.MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(2, Measurement.MeasurementUnitType.Inches), new IxdaLio.CycadDOM.Measurement.MeasurementUnit(2.5, Measurement.MeasurementUnitType.Inches));
			}

			Point2D pt = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);

			pt.X = pt.X + pTagControlPointOffset.X;
			pt.Y = pt.Y + pTagControlPointOffset.Y;

			pTagControlPointLocation = pt;
		}
		#endregion
	#region IReactor Members

		/// <summary>
		/// The setter raises no events; the value is saved as an Int16-range integer.
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		[InvalidateOnChanged(true)]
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

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (reactionExtList != null)
				{
					return (reactionExtList);
				}
				else
				{
					return (null);
				}
			}
			set
			{
				if (reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);

					this.reactionExtList = value;

					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// The setter notifies only when a different value is assigned; Volume feeds the XML export
		/// and both spreadsheet writers, and CloneInternals gives copies their own clone.
		/// </summary>
		[Category("Calculation")]
		[CycadElement]
		[Description("CoolingTowerSlurry Volume")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public VolumeAndUnit Volume
		{
			get
			{
				return (volume);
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

		[Category("Vessel")]
		[CycadElement]
		[Description("CoolingTowerSlurry vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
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

					this.materialsOfConstruction = value;

					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[CycadElement]
		[Description("CoolingTowerSlurry Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return (temperature);
			}
			set
			{
				if (temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);

					this.temperature = value;

					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[CycadElement]
		[Description("CoolingTowerSlurry Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public PressureAndUnit Pressure
		{
			get
			{
				return (pressure);
			}
			set
			{
				if (pressure != value)
				{
					RaisePropertyChangingEvent("Pressure", true);

					this.pressure = value;

					RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		/// <summary>
		/// Defaults to Isothermal; XmlProcessUnit writes it both in the parameter list and in the
		/// energy balance list.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return (energyBalance);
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

		[Category("EnergyBalance")]
		[CycadElement]
		[InvalidateOnChanged(true)]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				return (heatTransferDuty);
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
		#endregion

		/// <summary>
		/// Change events use the name "Model" rather than the property name; the default is
		/// SetTemperature.
		/// </summary>
		[Category("Calculation")]
		[Description("Choose the model type for the calculation of the screen.")]
		[InvalidateOnChanged(true)]
		public eCoolingTowerModel CoolingTowerModel
		{
			get
			{
				return coolingTowerModel;
			}
			set
			{
				if (coolingTowerModel != value)
				{
					RaisePropertyChangingEvent("Model");

					coolingTowerModel = value;

					RaisePropertyChangedEvent("Model");
				}
			}
		}

		/// <summary>
		/// XmlProcessUnit exports it, and ProcessDesignCriteria prints it only when its text parses
		/// to a non-zero number.
		/// </summary>
		[Category("Calculation")]
		[InvalidateOnChanged(true)]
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
					RaisePropertyChangingEvent("EvaporationRate");

					evaporationRate = value;

					RaisePropertyChangedEvent("EvaporationRate");
				}
			}
		}

		#region Rendering
		/// <summary>
		/// Plain field access with no events; the value is neither serialized nor cloned.
		/// </summary>
		[Browsable(false)]
		public Reaction ReactionSingle
		{
			get
			{
				return (reactionSingle);
			}
			set
			{
				this.reactionSingle = value;
			}
		}

		protected override void DrawShape(IRenderEngine engine)
		{
			if (drawAsBlock)
			{
				Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

				// The text is laid over the whole bounding rectangle centred on the element's
				// transformed centre, under a zero-degree rotation, with the graphics state saved
				// before and restored after.
				IRenderGraphics g = engine.Graphics;
				IxdaLio.CycadDOM.Measurement.Angle angle = new Angle(0, AngleUnitType.Degrees);
				IRenderGraphicsState state = g.SaveState();
				TransformOperationQueue ops = new TransformOperationQueue();
				Point2D midPoint = new Point2D();
				IxdaLio.CycadDOM.Geometry2D.ParagraphText text = new IxdaLio.CycadDOM.Geometry2D.ParagraphText(this.Text, Rectangle2D.Empty);

				if (text != null)
				{
					Size2D textSize = Rendering.MeasureString(engine, text.Text);
					Rectangle2D location = new Rectangle2D(BoundingRectangle.Center.X - textSize.Width / 2, BoundingRectangle.Center.Y - textSize.Height / 2, textSize.Width, textSize.Height);
					text.BoundingRectangle = BoundingRectangle;

					midPoint = text.BoundingRectangle.Center;
					ops.Enqueue(new TransformRotate(angle, midPoint));

					g.Transform = ops.GetCompositeMatrix(g.UnitType);

					midPoint.X = text.BoundingRectangle.Center.X;
					midPoint.Y = text.BoundingRectangle.Center.Y;
					midPoint = GetTransformedPoint(midPoint);

					location = new Rectangle2D(midPoint.X - BoundingRectangle.Width / 2, midPoint.Y - BoundingRectangle.Height / 2, BoundingRectangle.Width, BoundingRectangle.Height);
					text.BoundingRectangle = location;

					CoordinateConverter.WorldToPage(this, text).RenderFill(g);
				}

				g.RestoreState(state);

				return;
			}
			
			// The symbol is built from the bounding box split into eighths of its height, h; for a
			// 2 by 2.5 inch box h is 0.3125 in and W is 2 in.
			double div = 8;

			Point2D topLeft = new Point2D();
			topLeft.Y = BoundingRectangle.Top;
			topLeft.X = BoundingRectangle.Left;
			Point2D topRight = new Point2D();
			topRight.Y = BoundingRectangle.Top;
			topRight.X = BoundingRectangle.Right;
			Point2D bottomLeft = new Point2D();
			bottomLeft.Y = BoundingRectangle.Bottom;
			bottomLeft.X = BoundingRectangle.Left;
			Point2D bottomRight = new Point2D();
			bottomRight.Y = BoundingRectangle.Bottom;
			bottomRight.X = BoundingRectangle.Right;


			MeasurementUnit width;
			width = BoundingRectangle.Width;
			MeasurementUnit height;
			height = BoundingRectangle.Height / div;

			Point2D p1 = new Point2D();
			Point2D p2 = new Point2D();

			//Draw the vessel
			p1.X = bottomLeft.X;
			// The eight lines below trace one outline in order: from the left edge at 3.5h from
			// the bottom, in to 0.1W, up to the top, across to the right edge, down to h from the
			// bottom, across to 0.55W on the bottom edge, back to 0.1W at h, on to 1.5h, then out
			// to the left edge.
			p1.Y = bottomLeft.Y - 3.5 * height;
			p2.X = bottomLeft.X + width * 0.1;
			p2.Y = bottomLeft.Y - 3.5 * height;
			Line bottomLeftLine = new Line(p1, p2);

			p1.X = bottomLeft.X + width * 0.1;
			p1.Y = bottomLeft.Y - 3.5 * height;
			p2.X = topLeft.X + width * 0.1;
			p2.Y = topLeft.Y;
			Line leftLine = new Line(p1, p2);

			p1.X = topLeft.X + width * 0.1;
			p1.Y = topLeft.Y;
			p2.X = topRight.X;
			p2.Y = topRight.Y;
			Line topLine = new Line(p1, p2);

			p1.X = topRight.X;
			p1.Y = topRight.Y;
			p2.X = bottomRight.X;
			p2.Y = bottomRight.Y - height;
			Line rightLine = new Line(p1, p2);

			p1.X = bottomRight.X;
			p1.Y = bottomRight.Y - height;
			p2.X = bottomLeft.X + width / 2 + (width * 0.1/2);
			p2.Y = bottomLeft.Y;
			Line bottomRightLine = new Line(p1, p2);

			p1.X = bottomLeft.X + width / 2 + (width * 0.1 / 2);
			p1.Y = bottomLeft.Y;
			p2.X = bottomLeft.X + width * 0.1;
			p2.Y = bottomLeft.Y - height;
			Line bottomRightLine2 = new Line(p1, p2);

			p1.X = bottomLeft.X + width * 0.1;
			p1.Y = bottomLeft.Y - height;
			p2.X = bottomLeft.X + width * 0.1;
			p2.Y = bottomLeft.Y - 1.5 * height;
			Line vertBottomRightLine = new Line(p1, p2);

			p1.X = bottomLeft.X + width * 0.1;
			p1.Y = bottomLeft.Y - 1.5 * height;
			p2.X = topLeft.X;
			p2.Y = bottomLeft.Y - 1.5 * height;
			Line baseLine = new Line(p1, p2);

			Polyspline spline = new Polyspline();
			spline.AddToTail(bottomLeftLine);
			spline.AddToTail(leftLine);
			spline.AddToTail(topLine);
			spline.AddToTail(rightLine);
			spline.AddToTail(bottomRightLine);
			spline.AddToTail(bottomRightLine2);
			spline.AddToTail(vertBottomRightLine);
			spline.AddToTail(baseLine);

			// Filled first and then outlined, so the outline is drawn over the fill.
			Rendering.FillGeometryPrimitive(engine, spline);
			Rendering.DrawGeometryPrimitive(engine, spline);

			//Splits in the tower
			p1.Y = topLeft.Y + height;
			// topLeft.X + width is the right edge and topRight.X - width the left edge, so these
			// four lines describe a band h deep across the full width at the top.
			p1.X = topLeft.X + width;
			p2.Y = topLeft.Y;
			p2.X = topLeft.X + width;
			Line split1 = new Line(p1, p2);

			p1.Y = topLeft.Y;
			p1.X = topLeft.X + width;
			p2.Y = topRight.Y;
			p2.X = topRight.X - width;
			Line split2 = new Line(p1, p2);
	
			p1.Y = topLeft.Y;
			p1.X = topRight.X - width;
			p2.Y = topRight.Y + height;
			p2.X = topRight.X - width;
			Line split3 = new Line(p1, p2);

			p1.Y = topRight.Y + height;
			p1.X = topRight.X - width;
			p2.Y = topLeft.Y + height;
			p2.X = topLeft.X + width;
			Line split4 = new Line(p1, p2);

			Polyspline splitspline = new Polyspline();
			splitspline.AddToTail(split1);
			splitspline.AddToTail(split2);
			splitspline.AddToTail(split3);
			splitspline.AddToTail(split4);
			splitspline.CloseFigure(engine);

			//Fan in the tower
			using (Style t = new Style())
			{
				// The 0.5 mm weight applies to everything drawn inside this block; the Style is
				// disposed when the block ends.
				MeasurementUnit nWeigh = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
				t.OutlineProperties.Weight = new LineWeight(nWeigh);
				engine.Graphics.SetStyle(t);

				p1.Y = topLeft.Y + 2 * height;
				p1.X = topLeft.X;
				p2.Y = topRight.Y + 2 * height;
				p2.X = topRight.X - width;
				Line fan = new Line(p1, p2);

				Rendering.DrawGeometryPrimitive(engine, fan);

				MeasurementUnit radii = new MeasurementUnit();
				// The arcs are H/15 across, about 0.167 in for a 2.5 inch box; the first sits
				// 0.025W from the left at 3.5h from the bottom plus half a radius, the second one
				// h further, and the two lines below cross between their mid-lines to form an X.
				radii = BoundingRectangle.Height / 15;

				Point2D upper = new Point2D();

				upper.X = bottomLeft.X + (width * 0.05 / 2);
				upper.Y = bottomLeft.Y - 3.5 * height + radii / 2;

				Rectangle2D radiusRect1 = new Rectangle2D(upper.X, upper.Y, radii, radii);
				Rectangle2D radiusRect2 = new Rectangle2D(upper.X, upper.Y + height, radii, radii);

				Rendering.DrawArc(engine, radiusRect1, 180, 180);
				Rendering.DrawArc(engine, radiusRect2, 0, 180);

				p1.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
				p1.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
				p2.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
				p2.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
				p1.X = upper.X;
				p1.Y = upper.Y + radii / 2;
				p2.X = upper.X + radii;
				p2.Y = upper.Y + height + radii / 2;

				Rendering.DrawLine(engine, p1, p2);

				p1.X = upper.X;
				p1.Y = upper.Y + height + radii / 2;
				p2.X = upper.X + radii;
				p2.Y = upper.Y + radii / 2;

				Rendering.DrawLine(engine, p1, p2);
			}


			//Tower cover
			using (Style t = new Style())
			{
				MeasurementUnit nWeigh = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
				t.OutlineProperties.Weight = new LineWeight(nWeigh);
				t.OutlineProperties.DashStyle = LineDashStyle.Solid;

				engine.Graphics.SetStyle(t);
				
				//Hatches
				width = BoundingRectangle.Width * 0.9 / 8;
				
				MeasurementUnit wh = BoundingRectangle.Width;

				// width now holds 0.9W/8, and tick i sits at 0.1W + (i+1) of those steps from the
				// left, so seven ticks split the part right of the inner wall into eight gaps;
				// with W 2 in the step is 0.225 in and ticks run from 0.425 to 1.775 in, each a
				// 0.4h stroke from Top + 2h with two 0.25h diagonals.
				for (int i = 0; i < 7; i++)
				{
					p1.Y = topRight.Y + 2 * height;
					p1.X = topLeft.X + (i + 1) * width + 0.1 * wh;
					p2.Y = topRight.Y + 2 * height + 0.4 * height;
					p2.X = topLeft.X + (i + 1) * width + 0.1 * wh;
					Line split5 = new Line(p1, p2);
					Rendering.DrawGeometryPrimitive(engine, split5);

					p1.Y = topRight.Y + 2 * height;
					p1.X = topLeft.X + (i + 1) * width + 0.1 * wh;
					p2.Y = topRight.Y + 2 * height + 0.25 * height;
					p2.X = topLeft.X + (i + 1) * width + 0.25 * height + 0.1 * wh;
					Line split6 = new Line(p1, p2);
					Rendering.DrawGeometryPrimitive(engine, split6);

					p1.Y = topRight.Y + 2 * height;
					p1.X = topLeft.X + (i + 1) * width + 0.1 * wh;
					p2.Y = topRight.Y + 2 * height + 0.25 * height;
					p2.X = topLeft.X + (i + 1) * width - 0.25 * height + 0.1 * wh;
					Line split7 = new Line(p1, p2);
					Rendering.DrawGeometryPrimitive(engine, split7);
				}
			}
		}

		/// <summary>
		/// Only the equipment tag is drawn here; an empty tag or a single space draws nothing,
		/// while other whitespace still draws.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			//Renderer for tag
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}

		private void RotateTag(IRenderEngine engine)
		{
			// A temporary style copies the element's font name, size and style, aligns text near
			// horizontally and centred vertically, and is disposed after the tag is drawn.
			using(Style style = new Style())
			{
			
				style.TextProperties.VerticalAlignment = VerticalAlignment.Center;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;

				using(Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
				style.TextProperties.Font = font;

				engine.Graphics.SetStyle(style);

				IRenderGraphics g = engine.Graphics;
				IxdaLio.CycadDOM.Geometry2D.ParagraphText text = new IxdaLio.CycadDOM.Geometry2D.ParagraphText("", IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);

				text.Text = equipmentTag;

				// The rectangle is the measured text size centred on the tag point; for example, a
				// tag point at (1, 3.125) in with text 0.6 by 0.2 in gives a rectangle from (0.7,
				// 3.025) in.
				Size2D textSize = Rendering.MeasureString(engine, equipmentTag);

				// calculate rectangle location
				text.BoundingRectangle = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(EquipmentTagControlPoint.X - textSize.Width / 2, EquipmentTagControlPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);


				IxdaLio.CycadDOM.Measurement.Angle angle = new Angle(0, AngleUnitType.Degrees);
				// The zero-degree rotation and the 0.5 mm outline weight are set after this save,
				// and the saved state is restored once the text and its box are drawn.
				IRenderGraphicsState state = g.SaveState();
				TransformOperationQueue ops = new TransformOperationQueue();

				Point2D midPoint = new Point2D();

				if (text != null)
				{
					midPoint = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
				}
				else { return; }

				ops.Enqueue(new TransformRotate(angle, midPoint));
				g.Transform = ops.GetCompositeMatrix(g.UnitType);

				g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));

				CoordinateConverter.WorldToPage(this, text).RenderFill(g);

				// Draws the outline box around the tag text with the weight set above.
				CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(g);
				
				g.RestoreState(state);
				}
			}
		}
		#endregion
		
		#region Serialize to Xml

		/// <summary>
		/// Builds a ParameterList element from the node's owner document with tag, type, volume,
		/// temperature, pressure, energy balance and evaporation, then a nested EnergyBalanceList
		/// with energy balance, heat duty and heat loss, then the reactions, and appends the list
		/// to node last.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement pu = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml xmlP = new CycadXml();
			xmlP.AppendXmlNode(pu, "EquipmentTag", equipmentTag);
			// Uses the processType field directly, not the ProcessType getter, so it holds the
			// value last stored in the field.
			xmlP.AppendXmlNode(pu, "Type", processType);
			xmlP.AppendXmlParameterUtilNode(pu, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
			xmlP.AppendXmlParameterNode(pu, "Temperature", Temperature.Temperature, Temperature.Unit);
			xmlP.AppendXmlParameterNode(pu, "Pressure", Pressure.Pressure, Pressure.Unit);
			xmlP.AppendXmlParameterNode(pu, "Energy Balance", energyBalance.ToString(), "");
			// A fresh object serves only as the writer; the values come from this.evaporationRate,
			// as the EnergyLoss below writes heatloss.
			EvaporationRateAndUnit evaporationXml = new EvaporationRateAndUnit();
			evaporationXml.XmlWriteEvaporation(this.evaporationRate, pu);

			XmlElement energyBalanceNode;
			energyBalanceNode = pu.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml xmls = new CycadXml();
			xmls.AppendXmlParameterNode(energyBalanceNode, "Energy Balance", energyBalance.ToString(), "");
			xmlP.AppendXmlParameterNode(energyBalanceNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
			EnergyLoss xmlHeatLoss = new EnergyLoss();
			xmlHeatLoss.XmlHeatLoss(heatloss, energyBalanceNode);
			
			pu.AppendChild(energyBalanceNode);
			reactionExtList.XmlWriteReactions(pu);
			node.AppendChild(pu);
		}
		#endregion

		#region ProcessUnit Equipment List

		/// <summary>
		/// Fills one row starting at col + 1; with col 0 the columns are type, volume, temperature,
		/// pressure, volume to unit, design volume, materials, mass to unit, mass from unit, their
		/// difference and heat duty in columns 1 to 11. The row is returned unchanged.
		/// </summary>
		public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
			int c = col;
			int r = row;
			c++;

			// The fill from processType stays in the field, so later saves keep it.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[r, c].Text = equipmentType;

			c++;
			shv.Cells[r, c].Text = Volume.Volume + ", " + Volume.Unit;
			c++;
			shv.Cells[r, c].Text = Temperature.Temperature + ", " + Temperature.Unit;
			c++;
			shv.Cells[r, c].Text = Pressure.Pressure + ", " + Pressure.Unit;
			c++;
			shv.Cells[r, c].Text = VolumeToUnit();
			c++;
			shv.Cells[r, c].Text = VolumeDesignToUnit();
			c++;
			shv.Cells[r, c].Text = MaterialsOfConstruction.ToString();
			// mFrom holds MassToUnit and mTo MassFromUnit, so the difference column is
			// MassFromUnit minus MassToUnit; for example, 10.5 to and 8.25 from shows -2.2500 with
			// the four decimal places set here.
			double mFrom = 0;
			double mTo = 0;
			FarPoint.Win.Spread.CellType.NumberCellType mType = new NumberCellType();
			mType.DecimalPlaces = 4;
			c++;
			
			mFrom = MassToUnit();
			shv.Cells[r, c].Value = MassToUnit();
			shv.Cells[r, c].CellType = mType;
			c++;
			
			mTo = MassFromUnit();
			shv.Cells[r, c].Value = mTo;
			shv.Cells[r, c].CellType = mType;
			c++;
			
			shv.Cells[r, c].Value = mTo - mFrom;
			shv.Cells[r, c].CellType = mType;
			c++;
			shv.Cells[r, c].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

			return r;
		}

		/// <summary>
		/// Each of these helpers creates a new MassAndEnergyFlowsProcessUnit and passes this
		/// element to it.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit md = new MassAndEnergyFlowsProcessUnit();

			double rounded = md.MassToUnit(this);

			return rounded;
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit md = new MassAndEnergyFlowsProcessUnit();

			double rounded = md.MassFromUnit(this);

			return rounded;
		}

		/// <summary>
		/// The format string is built as "{0:f2}", so 3.14159 becomes "3.14" followed by a comma
		/// and the stream volume units.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit md = new MassAndEnergyFlowsProcessUnit();

			int vPlace = 2;
			string roundVol = "{0:f" + vPlace.ToString() + "}";

			double vRound = md.VolumeToUnit(this);

			string vr = md.ProcessStreamVolumeUnits();

			return string.Format(roundVol, vRound) + ", " + vr ;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit md = new MassAndEnergyFlowsProcessUnit();

			int vPlace = 2;
			string roundVol = "{0:f" + vPlace.ToString() + "}";

			double vRound = md.VolumeDesignToUnit(this);

			string vr = md.ProcessStreamVolumeUnits();

			return string.Format(roundVol, vRound) + ", " + vr ;
		}

		#endregion

		#region Process Design Criteria

		/// <summary>
		/// With row 10 the sheet gets the Equipment header at 12, type 13, number 14, volume 15,
		/// materials 16, Operating Conditions header 18, temperature 19, pressure 20, Mass Balance
		/// header 22 and evaporation at 23 when shown; values go in column 3 and units in column 4.
		/// It returns the row after the reactions plus one.
		/// </summary>
		public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
		{
			int r = 0;
			r = row;
			r += 1;
			r += 1;
			pdc.Cells[r, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Equipment";
			r += 1;
			pdc.Cells[r, 1].Text = "Type";
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[r, 3].Text = equipmentType;
			r+=1;
			pdc.Cells[r, 1].Text = "Number of units";
			pdc.Cells[r, 3].Text = numberOf.ToString();
			r+=1;
			pdc.Cells[r, 1].Text = "Volume";
			pdc.Cells[r, 3].Text = Volume.Volume;
			pdc.Cells[r, 4].Text = Volume.Unit;
			r+=1;
			pdc.Cells[r, 1].Text = "Materials Of Construction";
			pdc.Cells[r, 3].Text = materialsOfConstruction.ToString();
			r+=1;
			r+=1;
			pdc.Cells[r, 1].Font = new  Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Operating Conditions";
			r+=1;
			pdc.Cells[r, 1].Text = "Temperature";
			pdc.Cells[r, 3].Text = Temperature.Temperature;
			pdc.Cells[r, 4].Text = Temperature.Unit;
			r+=1;
			pdc.Cells[r, 1].Text = "Pressure";
			pdc.Cells[r, 3].Text = Pressure.Pressure;
			pdc.Cells[r, 4].Text = Pressure.Unit;
			r+=1;
			r+=1;
			pdc.Cells[r, 1].Font = new  Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Mass Balance";
			double evaporation;
			// A failed parse leaves zero, so unreadable text hides the evaporation row just as a
			// zero rate does.
			double.TryParse(evaporationRate.EvaporationRate, out evaporation);
			if (evaporation != 0)
			{
				r++;
				pdc.Cells[r, 1].Text = "Evaporation Rate";
				pdc.Cells[r, 3].Text = evaporationRate.EvaporationRate;
				pdc.Cells[r, 4].Text = evaporationRate.Unit;
			}
			// Right-alignment covers rows from row through r, including the optional evaporation
			// row, before the reactions are written.
			for (int i = row; i <= r; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}

			Reaction reaction = new Reaction();
			r = reactionExtList.WriteReactionsPDC(r, pdc, reactionExtList.ReactionList);
			r++;

			return r;
		}
		#endregion
	#region IReactor Members

		/// <summary>
		/// In-place text editing is refused, so Text changes only through its property.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
		#endregion
	}
}
