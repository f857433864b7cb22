/*
 * Models a condenser as a flowsheet drawing element: a vertical vessel with rounded heads and an
 * inner coil, with gas, condensate, heat-transfer and design connection points, plus operating,
 * energy-balance and reaction settings. The constructors build the design-point collection;
 * OnAddToDiagram attaches the connection points and places the equipment tag;
 * OnSizePositionChanged, DrawShape and the two Position methods then recompute point offsets from
 * the bounding box using the shared quantities D (half width), r (quarter width) and segments
 * (whole coil loops). SerializeObjectInfo writes fields in a fixed order that
 * DeserializeObjectInfo reads back under archive-version checks, then rebinds the point fields to
 * the restored points. The same data is also written out as an XML ParameterList and as rows on
 * spreadsheet sheets.
 */
namespace DorvoTec
{
	using System;
	using System.Collections;
	using System.ComponentModel;

	using IxdaLio.CycadDOM.Library;
	using IxdaLio.Serialization;
	using IxdaLio.CycadDOM;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.CycadDOM.Design;
	using System.Xml;

	/// <summary>
	/// Besides being a custom 2D drawing element, the class implements the process-unit, reactor,
	/// design-point container and heat-transfer-fluid interfaces; the TypeConverter attribute
	/// supplies the converter used when the element's properties are shown in a property grid.
	/// </summary>
	[Serializable]
	[CustomElementType("Condensor", "Jordan", "Deprecated")]
	[Description("Condensor")]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class Condenser : Custom2DElement,  IProcessUnit, IReactor, IDesignPointContainer, IHeatTransferFluid
	{
		private bool active = true;
		/// <summary>
		/// Held only through ReactionSingle; it is neither serialized nor cloned.
		/// </summary>
		private Reaction reactionSingle;
		/// <summary>
		/// Constant text behind the read-only Reactions property; the reactions themselves are kept
		/// in reactionExtList.
		/// </summary>
		private string reactions = "Reactions";
		/// <summary>
		/// Created in the public constructor only; the deserializing constructor leaves it null.
		/// </summary>
		private  ConnectionPointCollection heatTransferPoints = null;
		 
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Passed by reference to the design point in OnAddToDiagram, so items added later are seen
		/// there, but replacing the list through ComponentsList does not reach the design point
		/// until the next OnAddToDiagram.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		private ConnectionPointCollection designPoints = null;
		

		private AreaAndUnit heatTransferArea = new AreaAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		 
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		private eReactorModel reactorModel = eReactorModel.Extent;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		
		/// <summary>
		/// Exposed as HeatTransferFluid; the default is the liquid-water formula string.
		/// </summary>
		private string heatingFluid = "H2O(l)";
		private CompositionSelection coolingFluid = new CompositionSelection();
		private EnergyLoss heatloss = new EnergyLoss();
		private HeatTransfer heatTransfer = new HeatTransfer();

		/// <summary>
		/// The names given here are the keys DeserializeObjectInfo uses to find these points again
		/// after a reload.
		/// </summary>
		private ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Incomming, ElementPointPositionType.Left, "Gas In");
		private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Outgoing, ElementPointPositionType.Top, "Gas Out");
		private ConnectionPoint condensate = new ConnectionPoint(ConnectionPointType.Outgoing, ElementPointPositionType.Bottom, "Condensate");

		/// <summary>
		/// After a reload these two are found by their type and direction rather than by name.
		/// </summary>
		private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Incomming, ElementPointPositionType.Right, "Heat Transfer Inlet");
		private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outgoing, ElementPointPositionType.Bottom, "Heat Transfer Outlet");

		/// <summary>
		/// Added to designPoints by both constructors and to ConnectionPoints by OnAddToDiagram.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Incomming, ElementPointPositionType.Center, "Design Point");

		//Set up Process Unit properties
		private int processUnitID = -1;
		/// <summary>
		/// Stays empty until the ProcessType getter runs; XML and sheet output write the field as
		/// it stands.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;

		// Process unit variables

		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeter);
		/// <summary>
		/// Defaults to one unit; it is read back only from archives newer than 1.0.0.3.
		/// </summary>
		private int numberOf = 1;
		/// <summary>
		/// Offset of the tag from the bounding-box centre; OnAddToDiagram compares it with an empty
		/// point to find a tag that has never been placed.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// Built lazily in BuildControlPoints and reused, so reference comparisons against it in
		/// the callbacks stay valid.
		/// </summary>
		private ControlPoint pTagControlPoint;
		
		/// <summary>
		/// Sets a 0.5 pt outline and creates both point collections; connection points are attached
		/// later, in OnAddToDiagram.
		/// </summary>
		public Condenser() : base()
		{
			MeasurementUnit p = new MeasurementUnit(0.5, MeasurementUnitType.Point);
			this.Style.OutlineProperties.Weight = new LineWeight(p);

			this.heatTransferPoints = new ConnectionPointCollection(this);
			this.designPoints = new ConnectionPointCollection(this);

			// The collection was just created, so this is always empty here and the design point
			// is always added.
			if (this.DesignPoints.Count == 0)
			{
				this.designPoints.Add(this.designpt);
			}

		}

		/// <summary>
		/// The design-point collection is not serialized, so it is rebuilt here around the field's
		/// design point.
		/// </summary>
		[Description("Constructor.")]
		protected Condenser(StructuredDeserializationArchive archive) : base(archive)
		{
			this.designPoints = new ConnectionPointCollection(this);
			this.designPoints.Add(this.designpt);
		}

		/// <summary>
		/// The write order is a contract with DeserializeObjectInfo: each value must be read back
		/// at the same position, so a new field goes at the end, with a higher version stamp and a
		/// guarded read.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 6);

			archive.WriteObject(this.reactionExtList);

			archive.WriteObject(this.heatTransferArea);

			archive.WriteObject(this.temperature);

			archive.WriteObject(this.pressure);

			archive.Write((int)energyBalance);
			archive.Write((int)this.reactorModel);
			archive.Write((int)this.designMode);
			archive.Write(this.processUnitID);

			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);


			archive.WriteObject(heatTransferCoefficient);

			archive.WriteObject(heatTransferDuty);

			archive.WriteObject(heatTransferDeltaT);

			archive.Write((int)this.materialsOfConstruction);
			// Only the tag location is written; the offset is rebuilt from it on load.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.Write(heatingFluid);

			archive.WriteObject(coolingFluid);

			archive.WriteObject(heatloss);

			archive.WriteObject(heatTransfer);

			archive.Write(numberOf);
			archive.Write(equipmentType);

			// Written last to match the read guarded by versions above 1.0.0.5.
			archive.Write(active);
		}

	
		/// <summary>
		/// Reads the fields in write order; each version check skips or adds values that an older
		/// archive layout did or did not hold.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int minorVersion = archive.ReadVersion(2, 0, 0, 6);

			if (minorVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int num = archive.ReadInt32();
				for (int x = 0; x < num; x++)
				{
					this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}

			}
			else
			{
				// The as cast yields null instead of throwing when the stored object is of another
				// type.
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}

			this.heatTransferArea = archive.ReadObject() as AreaAndUnit;
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;
			this.energyBalance = (eEnergyBalance)archive.ReadInt32();
			this.reactorModel = (eReactorModel)archive.ReadInt32();
			this.designMode = (eDesignMode)archive.ReadInt32();
			this.processUnitID = archive.ReadInt32();

			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();

			this.heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
			this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			this.heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;

			if (minorVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			}

			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			this.heatingFluid = archive.ReadString();

			this.coolingFluid = archive.ReadObject() as CompositionSelection;
			if (minorVersion == DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.heatTransferArea = archive.ReadObject() as AreaAndUnit;
			}

			// This older energy-rate form goes into heatLoss and leaves the EnergyLoss object at
			// its default.
			if (minorVersion == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}


			if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
				this.heatTransfer = archive.ReadObject() as HeatTransfer;
			}


			if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				numberOf = archive.ReadInt32();
			}


			if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.equipmentType = archive.ReadString();
			}

			if (minorVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				active = archive.ReadBoolean();
			}

			// The deserializing constructor skips the field initializers' connection points being
			// attached, so the fields are rebound to the restored collection entries; otherwise
			// positioning code would move detached objects. Gas and condensate points are matched
			// by name, so renaming them in the field initializers breaks reloads of saved
			// diagrams.
			foreach (ConnectionPoint cp in this.ConnectionPoints)
			{
				// Heat-transfer points are recognised by class and direction; a point of another
				// class whose name matches is handled by the name checks further down.
				if (cp is HeatTransferPoint)
				{
					if (cp.Type.Equals(ConnectionPointType.Incomming))
					{
						this.heatTransferPtIn = (HeatTransferPoint)cp;

					}

					if (cp.Type.Equals(ConnectionPointType.Outgoing))
					{
						this.heatTransferPtOut = (HeatTransferPoint)cp;
					}
				}

				if (cp is DesignPoint)
				{
					this.designpt = (DesignPoint)cp;
				}
				if (cp.Name == "Condensate")
				{
					this.condensate = cp;
				}
				if (cp.Name == "Gas In")
				{
					this.gasIn = cp;
				}
				if (cp.Name == "Gas Out")
				{
					this.gasOut = cp;
				}
			}
		}

		/// <summary>
		/// Value objects are deep-copied with Clone and strings and enums are assigned; fields not
		/// set here, such as heatloss, heatTransfer, numberOf, active and materialsOfConstruction,
		/// stay as the shallow copy holds them.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Cloning into a non-Condenser target copies only base state.
			if (!(shallowCopy is Condenser))
			{
				return;
			}

			((Condenser)shallowCopy).reactionExtList = (ReactionExtList)(this.reactionExtList.Clone());
			((Condenser)shallowCopy).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			((Condenser)shallowCopy).Pressure = (PressureAndUnit)this.Pressure.Clone();
			((Condenser)shallowCopy).EnergyBalance = this.energyBalance;
			((Condenser)shallowCopy).reactorModel = this.reactorModel;
			((Condenser)shallowCopy).designMode = this.designMode;

			((Condenser)shallowCopy).equipmentTag = this.equipmentTag;
			((Condenser)shallowCopy).equipmentDescription = this.equipmentDescription;
			((Condenser)shallowCopy).ProcessType = this.processType;

			((Condenser)shallowCopy).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
			((Condenser)shallowCopy).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			((Condenser)shallowCopy).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
			((Condenser)shallowCopy).Style = (Style)this.Style.Clone();
			((Condenser)shallowCopy).heatingFluid = this.heatingFluid;
			((Condenser)shallowCopy).coolingFluid = (CompositionSelection)this.coolingFluid.Clone();
			((Condenser)shallowCopy).EquipmentType = this.equipmentType;
			((Condenser)shallowCopy).pTagControlPointLocation = this.pTagControlPointLocation;
			((Condenser)shallowCopy).pTagControlPointOffset = this.pTagControlPointOffset;
		}

		/// <summary>
		/// Both display names return the fixed text "Condensor", whatever the class name is.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return ("Condensor");
			}
		}

		[Browsable(false)]
		public override string Description
		{
			get
			{
				return ("Condensor");
			}
		}

		/// <summary>
		/// Like the other re-declared appearance properties, the setter does nothing when the value
		/// is unchanged; otherwise it raises the changing event, sets the base value, invalidates
		/// and raises the changed event, in that order.
		/// </summary>
		[Description("Visibility")]
		[Category("Appearance")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get
			{
				return (base.Visible);
			}

			set
			{
				if (this.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Description("Style")]
		[Category("Appearance")]
		[CycadElement]
		public new Style Style
		{
			get
			{
				return (base.Style);
			}

			set
			{
				if (this.Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[Description("Set the layer to which this drawing element belongs.")]
		[Category("Appearance")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				return (base.Layers);
			}
		}

		[Description("Size")]
		[Category("Appearance")]
		[CycadElement]
		public new Size2D Size
		{
			get
			{
				return (base.Size);
			}

			set
			{
				if (this.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);

					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[Description("Opacity")]
		[Category("Appearance")]
		[CycadElement]
		public new float Opacity
		{
			get
			{
				return (base.Opacity);
			}

			set
			{
				if (this.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);

					base.Opacity = value;
					Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		[Description("Pinpoint")]
		[Category("Appearance")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return (base.PinPoint);
			}

			set
			{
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
		/// The getter also calls Invalidate on every read, so each read marks the element for
		/// redraw as well.
		/// </summary>
		[Description("Set the information required in order to calculate the heat transfer to the equipment.")]
		[CycadElement]
		[Category("EnergyBalance")]
		public HeatTransfer HeatTransfer
		{
			get
			{
				// Reading the property turns an unset equipment choice into Coils, so a value of
				// None never reaches callers and the stored object is changed by the read itself.
				if (heatTransfer.HeatTransferEquipment == eHeatTransferEquipment.None)
				{
					heatTransfer.HeatTransferEquipment = eHeatTransferEquipment.Coils;
				}
				Invalidate();
				return heatTransfer;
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

		[Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
		[CycadElement]
		[Category("EnergyBalance")]
		public EnergyLoss HeatLoss
		{
			get
			{
				return heatloss;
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

		/// <summary>
		/// The setter raises no events and does not update the design point's copy of the
		/// reference.
		/// </summary>
		[Category("Process Unit")]
		[Browsable(false)]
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
		/// Both branches return the field, so a null list comes back as null.
		/// </summary>
		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				if (this.selectedList != null)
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
					RaisePropertyChangingEvent("Selected", true);
					this.selectedList = value;
					RaisePropertyChangedEvent("Selected", true);
				}
			}

		}

		/// <summary>
		/// Backed by heatingFluid; the change events carry the name "HeatingFluid", not the
		/// property name.
		/// </summary>
		[Category("HeatTransfer")]
		[Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string HeatTransferFluid
		{
			get
			{
				return this.heatingFluid;
			}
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
				if (coolingFluid != value)
				{
					RaisePropertyChangingEvent("CoolingFluid");
					coolingFluid = value;
					RaisePropertyChangedEvent("CoolingFluid");
				}
			}
		}

		/// <summary>
		/// Change events fire only when the flag actually changes.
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
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}

		/// <summary>
		/// The setter raises no change events and does not invalidate.
		/// </summary>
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
				// The type name is taken from ToString() and the second dot-separated part is
				// kept, e.g. "DorvoTec.Condenser" gives "Condenser". The getter
				// overwrites the field on every read, so the setter's value only lasts until the
				// next get.
				string fullName = this.ToString();
				string[] s = new string[] { "", "" };
				s = fullName.Split(new Char[] { '.' });
				processType = s[1];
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

		/// <summary>
		/// Setting the tag invalidates because DrawText renders it, but raises no change events;
		/// the same holds for the description and type setters below.
		/// </summary>
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
					equipmentTag = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
					equipmentDescription = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
					equipmentType = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// No change events are raised when the model changes.
		/// </summary>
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

		/// <summary>
		/// Assigning here leaves pTagControlPointOffset unchanged, so the next
		/// OnSizePositionChanged puts the tag back at centre plus the old offset;
		/// MoveElementPointCallback updates the offset first so the two agree.
		/// </summary>
		[Description("Position of the TagControlPoint")]
		[Category("Process Unit")]
		[ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D loc = value;

				if (pTagControlPointLocation != loc)
				{
					RaisePropertyChangingEvent("pTagControlPoint");

					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = loc;
					RaiseSizePositionChangedEvent();

					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}


		#region ControlPoints
		/// <summary>
		/// Appends the single yellow tag handle to the base handles; later calls reuse the same
		/// instance.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection cp = base.BuildControlPoints();

			if (this.pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.TopCenter, Point2DExtended.Empty);
				pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
			}
			cp.Add(pTagControlPoint);
			return (cp);
		}

		/// <summary>
		/// Only the tag handle is served by these callbacks; any other point goes to the base
		/// class.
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
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Allows every point to move and leaves the proposed offset unadjusted.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// Example: with centre (1, 2) and tag at (1, 3.5), dragging by (0.2, 0) moves the tag to
		/// (1.2, 3.5) and stores an offset of (0.2, 1.5). Points other than the tag are not moved
		/// here.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D p = this.EquipmentTagControlPoint;
				p.Offset(offset);
				// The offset from the bounding-box centre is stored so OnSizePositionChanged can
				// keep the tag at the same relative place when the element moves or resizes.
				pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;
				this.EquipmentTagControlPoint = p;
			}
		}

		/// <summary>
		/// Runs the base first, then attaches points, then places the tag, and positions the
		/// connection points last so their offsets use the final bounding box.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// The design point receives the same list object, not a copy.
			designpt.ComponentsList = this.componentsList;

			// Connection points are added only once; after a reload the collection already holds
			// the restored points and adding again would duplicate them.
			if (this.ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(condensate);
				this.ConnectionPoints.Add(gasIn);
				this.ConnectionPoints.Add(gasOut);
				this.ConnectionPoints.Add(heatTransferPtIn);
				this.ConnectionPoints.Add(heatTransferPtOut);
				this.ConnectionPoints.Add(designpt);

			}


			Point2D c = this.BoundingRectangle.Center;

			// The tag starts below the shape by 1.5 half-heights from the centre; e.g. a 2 cm tall
			// vessel puts it 1.5 cm below centre. A placed tag keeps its offset.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = (this.BoundingRectangle.Height / 2) * 1.5;
			c.Offset(pTagControlPointOffset);
			pTagControlPointLocation = c;

			PositionConnectionPoints();
		}

		/// <summary>
		/// The base runs first so the bounding box is current; the tag then follows the centre,
		/// e.g. centre (3, 4) cm with offset (0, 1.5) puts it at (3, 5.5).
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A pixel-based size means the element has no real size yet, so it is replaced by a
			// 0.5 cm by 2 cm default.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Centimeter), new MeasurementUnit(2.0, MeasurementUnitType.Centimeter));
			}
			Point2D c = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			c.X = c.X + pTagControlPointOffset.X;
			c.Y = c.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = c;

			PositionConnectionPoints();
		}
		/// <summary>
		/// The geometry mirrors DrawShape: D is half the width, r a quarter of the width, and
		/// segments the number of whole coil loops fitting between the two heads. E.g. width 0.5 cm
		/// and height 2 cm give D = 0.25, r = 0.125, segments = (2 - 0.5) / 0.25 = 6.
		/// </summary>
		private void PositionConnectionPoints()
		{
			MeasurementUnit D = new MeasurementUnit();
			D = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;
			MeasurementUnit d = new MeasurementUnit();
			d = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top);

			Point2D cpLocation = new Point2D();
			MeasurementUnit r = new MeasurementUnit();
			r = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .25;
			MeasurementUnit segments = new MeasurementUnit();
			// Height minus both heads, divided by one loop height of 2·r; a shape shorter than 2·D
			// gives a negative value.
			segments = ((d - (2 * D)) / (2 * r));

			// Each branch resets cpLocation to zero before use, so the order of the three blocks
			// does not matter.
			if (condensate != null)
			{
				cpLocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				// The condensate point sits at the end of the last whole coil loop, D +
				// 2·r·floor(segments); this matches where DrawShape ends the coil.
				cpLocation.Y = (cpLocation.Y + D) + (((int)segments.Value * 2) * r);
				condensate.Offset = new Point2DExtended(cpLocation);
			}

			if (gasIn != null)
			{
				cpLocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				// The inlet sits D/2 below and the outlet D/2 above the origin; e.g. width 0.5 cm
				// gives D = 0.25, inlet at y 0.125 and outlet at y −0.125.
				cpLocation.Y = cpLocation.Y + (D / 2);
				gasIn.Offset = new Point2DExtended(cpLocation);
			}
			if (gasOut != null)
			{
				cpLocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation.Y = cpLocation.Y - (D / 2);
				gasOut.Offset = new Point2DExtended(cpLocation);
			}
		}

		[Category("Process Unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}
		#endregion

		/// <summary>
		/// Written to the design-criteria sheet as "Number of units".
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
				// Unlike the other setters, change events fire even when the value is the same.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary>
		/// Replacing the design point here does not update designPoints or ConnectionPoints, which
		/// keep the previous object.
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



		/// <summary>
		/// The setter raises no change events.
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

		/// <summary>
		/// Read-only; it holds only the constant label, and the reactions are reached through
		/// ReactionList.
		/// </summary>
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get
			{
				return this.reactions;
			}

		}

		/// <summary>
		/// Both getter branches return the field, so a null list is returned as null.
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


		/// <summary>
		/// Serialized and shown on both sheets; CloneInternals does not copy it.
		/// </summary>
		[Category("Vessel")]
		[Description("Condenser vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return this.materialsOfConstruction; }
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

		[Category("Operating Conditions")]
		[Description("Condenser Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get { return this.temperature; }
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
		[Category("Operating Conditions")]
		[Description("Condenser Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get { return this.pressure; }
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
					RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		/// <summary>
		/// The change events use "Heat Transfer DeltaT", with spaces, as the property name.
		/// </summary>
		[Category("HeatTransfer")]
		[Description("Change in temperature between inlet and outlet of heat transfer equipment")]
		public TemperatureAndUnit HeatTransferDeltaT
		{
			get
			{
				return heatTransferDeltaT;
			}

			set
			{
				if (this.heatTransferDeltaT != value)
				{
					RaisePropertyChangingEvent("Heat Transfer DeltaT");
					heatTransferDeltaT = value;
					RaisePropertyChangedEvent("Heat Transfer DeltaT");
				}
			}

		}

		/// <summary>
		/// Unlike the duty and temperature-difference setters, this one also invalidates the
		/// element.
		/// </summary>
		[Category("HeatTransfer")]
		public HeatTransferAndUnit HeatTransferCoefficient
		{
			get
			{
				return heatTransferCoefficient;
			}

			set
			{
				if (this.heatTransferCoefficient != value)
				{

					RaisePropertyChangingEvent("Heat Transfer Coefficient");
					heatTransferCoefficient = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Heat Transfer Coefficient");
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


		#region CustomDrawing
		/// <summary>
		/// Draws a vertical vessel with half-ellipse heads of height D at top and bottom, then a
		/// coil of stacked arc pairs down the middle. Connection offsets for the heat-transfer
		/// points are refreshed on every draw.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			MeasurementUnit D = new MeasurementUnit();
			D = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

			Point2D ellipseTopLeft = new Point2D();
			ellipseTopLeft.Y = this.BoundingRectangle.Top;
			ellipseTopLeft.X = this.BoundingRectangle.Left;
			Point2D ellipseTopRight = new Point2D();
			ellipseTopRight.Y = this.BoundingRectangle.Top;
			ellipseTopRight.X = this.BoundingRectangle.Right;
			Point2D ellipseBottomLeft = new Point2D();
			ellipseBottomLeft.Y = this.BoundingRectangle.Bottom;
			ellipseBottomLeft.X = this.BoundingRectangle.Left;
			Point2D ellipseBottomRight = new Point2D();
			ellipseBottomRight.Y = this.BoundingRectangle.Bottom;
			ellipseBottomRight.X = this.BoundingRectangle.Right;

			Rectangle2D sideRectangle = new Rectangle2D(ellipseTopLeft.X, ellipseTopLeft.Y, ellipseTopRight.X - ellipseTopLeft.X, ellipseBottomLeft.Y - ellipseTopLeft.Y);
			// Each head rectangle is the full width and D tall, centred on the top or bottom edge;
			// e.g. width 0.5 cm gives a 0.5 by 0.25 cm box reaching 0.125 cm past the edge.
			Rectangle2D topRectangle = new Rectangle2D(ellipseTopLeft.X, ellipseTopLeft.Y - (D / 2), ellipseTopRight.X - ellipseTopLeft.X, D);

			Rectangle2D bottomRectangle = new Rectangle2D(ellipseBottomLeft.X, ellipseBottomLeft.Y - (D / 2), ellipseTopRight.X - ellipseTopLeft.X, D);

			// Body
			Polyspline body = new Polyspline();
			// The top arc sweeps 180° from 180° and the bottom from 0°, so the heads bulge outward
			// above and below the body rectangle.
			Arc top = new Arc(topRectangle, 180f, 180f);
			Line right = new Line(ellipseTopRight, ellipseBottomRight);
			Arc bottom = new Arc(bottomRectangle, 0f, 180f);
			Line left = new Line(ellipseBottomLeft, ellipseTopLeft);


			Line topLine = new Line(ellipseTopLeft, ellipseTopRight);
			Line bottomLine = new Line(ellipseBottomLeft, ellipseBottomRight);
			Line leftLine = new Line(ellipseTopLeft, ellipseBottomRight);
			Line rightLine = new Line(ellipseBottomLeft, ellipseTopRight);

			body.AddToTail(top);
			body.AddToTail(right);
			body.AddToTail(bottom);
			body.AddToTail(left);

			// The figure is closed before it is filled and then outlined, so the fill covers the
			// heads and body as one area.
			body.CloseFigure(engine);

			Rendering.FillGeometryPrimitive(engine, body);
			Rendering.DrawGeometryPrimitive(engine, body);

			// Straight lines along the top and bottom edges mark where the heads meet the body.
			Rendering.DrawLine(engine, ellipseBottomLeft, ellipseBottomRight);

			Rendering.DrawLine(engine, ellipseTopLeft, ellipseTopRight);

			Polyspline coils = new Polyspline();
			Point2D coilLocationStart = new Point2D();

			MeasurementUnit r = new MeasurementUnit();
			r = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .25;

			ellipseTopLeft.Y = this.BoundingRectangle.Top;
			ellipseTopLeft.X = this.BoundingRectangle.Left;
			// The coil enters with a horizontal line from the centre to the right edge at height
			// Top + D.
			coilLocationStart = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Top + D);
			Point2D coilLocationEnd = new Point2D(this.BoundingRectangle.Right, this.BoundingRectangle.Top + D);

			Line coilHorizontalStart = new Line(coilLocationStart, coilLocationEnd);
			coils.AddToTail(coilHorizontalStart);

			MeasurementUnit segments = new MeasurementUnit();
			segments = ((this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) - (2 * D)) / (2 * r);
			Arc part2;
			Arc part1;
			// Casting to int truncates, so only whole loops are drawn; a shape shorter than 2·D
			// gives a negative count and no loops.
			for (int i = 0; i < (int)segments.Value; i++)
			{
				// Each loop drops 2·r: a left arc in an r by r box just left of centre, then a
				// right arc r lower, just right of centre; e.g. r = 0.125 and i = 2 start the left
				// box at Top + D + 0.5.
				coilLocationStart = new Point2D(this.BoundingRectangle.Center.X - r, (this.BoundingRectangle.Top + D) + (r * 2 * i));
				part1 = new Arc(new Rectangle2D(coilLocationStart.X, coilLocationStart.Y, r, r), 270f, -180f);
				coils.AddToTail(part1);

				coilLocationEnd = new Point2D(this.BoundingRectangle.Center.X, (this.BoundingRectangle.Top + D) + (r * 2 * i) + r);

				sideRectangle = new Rectangle2D(coilLocationEnd.X, coilLocationEnd.Y, r, r);
				part2 = new Arc(sideRectangle, 270f, 180f);
				coils.AddToTail(part2);
			}

			// The coil's exit line is placed at the same height as the end of the last loop, which
			// the inlet heat-transfer point also uses.
			coilLocationStart = new Point2D(this.BoundingRectangle.Center.X, (this.BoundingRectangle.Top + D) + (r * 2 * ((int)segments.Value)));
			// The exit line runs from the centre to the left edge.
			coilLocationEnd = new Point2D(this.BoundingRectangle.Left, (this.BoundingRectangle.Top + D) + (r * 2 * ((int)segments.Value)));
			Line coilHorizontalEnd = new Line(coilLocationStart, coilLocationEnd);
			coils.AddToTail(coilHorizontalEnd);

			Rendering.DrawGeometryPrimitive(engine, coils);
			// Called on every paint, so the heat-transfer offsets follow the current size even
			// when no size event has fired.
			PositionHeatTransferPoints();

		}

		private void PositionHeatTransferPoints()
		{
			MeasurementUnit D = new MeasurementUnit();
			D = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

			MeasurementUnit r = new MeasurementUnit();
			r = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .25;
			MeasurementUnit segments = new MeasurementUnit();
			segments = ((this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) - (2 * D)) / (2 * r);
			Point2D cpLocation = new Point2D();
			cpLocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
			cpLocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);

			Point2D cpLocation2 = new Point2D();
			cpLocation2.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
			cpLocation2.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);

			Point2D cpLocation3 = new Point2D();
			cpLocation3.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
			cpLocation3.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);

			// Offsets are measured from the element's origin using the same D, r and segments as
			// DrawShape, so the inlet lands on the coil's lower end and the outlet at the coil
			// start, height D.
			if (heatTransferPtIn != null)
			{
				cpLocation2.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation2.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				// Example: width 0.5 cm and height 2 cm give 0.25 + 6 × 2 × 0.125 = 1.75 cm, the
				// bottom of the coil.
				cpLocation2.Y = cpLocation2.Y + D + ((int)segments.Value * 2) * r;
				heatTransferPtIn.Offset = new Point2DExtended(cpLocation2);
			}


			if (heatTransferPtOut != null)
			{
				cpLocation3.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation3.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				cpLocation3.Y = cpLocation3.Y + D;
				heatTransferPtOut.Offset = new Point2DExtended(cpLocation3);

			}

		}

		/// <summary>
		/// The base text drawing is not called, so only the equipment tag is drawn as text.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			// A blank or single-space tag is not drawn; other whitespace still is.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				this.RotateTag(engine);
			}
		}

		/// <summary>
		/// The temporary style and font are disposed when their using blocks end, after the
		/// graphics state has been restored.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{

			using (Style style = new Style())
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Centered;
				style.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;

				// The font is copied from the element's own style, so the tag follows font changes
				// made to the element.
				using (System.Drawing.Font font = new System.Drawing.Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					style.TextProperties.Font = font;
					engine.Graphics.SetStyle(style);

					IRenderGraphics graphics = engine.Graphics;
					ParagraphText textBlock = new ParagraphText("", Rectangle2D.Empty);
					textBlock.Text = equipmentTag;
					// The measured size centres the box on the tag point, e.g. a 2 by 0.4 cm
					// string at (5, 6) gives a box from (4, 5.8).
					Size2D textSize = Rendering.MeasureString(engine, equipmentTag);

					// The text box is centred on the tag control point using the measured text
					// size.
					textBlock.BoundingRectangle = new Rectangle2D((EquipmentTagControlPoint.X - textSize.Width / 2), (EquipmentTagControlPoint.Y - textSize.Height / 2), textSize.Width, textSize.Height);
					Angle angle = new Angle(0.0d, AngleUnitType.Degree);
					// The saved state is restored after drawing, so the transform and line weight
					// set below do not carry over.
					IRenderGraphicsState oldState = graphics.SaveState();




					TransformOperationQueue transformQueue = new TransformOperationQueue();
					Point2D basis = new Point2D();
					if (textBlock != null)
					{
						// The rotation pivot is the text box centre converted to page coordinates.
						basis = CoordinateConverter.WorldToPage(this, textBlock.BoundingRectangle.Center);
					}

					if (textBlock == null)
						return;

					// The rotation angle is zero, so the transform leaves the text unrotated;
					// state is saved before and restored after so the transform does not leak into
					// later drawing.
					transformQueue.Enqueue(new TransformRotate(angle, basis));
					graphics.Transform = transformQueue.GetCompositeMatrix(graphics.UnitType);
					// With this 0.5 pt weight, the text is filled and then its bounding rectangle
					// is outlined, so the tag appears boxed.
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
					(CoordinateConverter.WorldToPage(this, textBlock)).RenderFill(graphics);
					( CoordinateConverter.WorldToPage(this, textBlock.BoundingRectangle)).RenderOutline(graphics);

					graphics.RestoreState(oldState);
				}
			}

		}



		#endregion

		#region XML
		/// <summary>
		/// Writes one ParameterList under node holding the tag, type, operating conditions, energy
		/// balance (both at top level and inside EnergyBalanceList), evaporation rate, heat
		/// transfer, heat loss and reactions.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// The element is created from the owner document of node, and is attached to node only
			// at the end.
			XmlElement paraList = node.OwnerDocument.CreateElement("ParameterList");

			#region EquipmentTag
			CycadXml xl = new CycadXml();

			xl.AppendXmlNode(paraList, "EquipmentTag", equipmentTag);
			#endregion

			#region ProcUnitProperties
			// The field is written as it stands, so it is empty unless the ProcessType getter has
			// run or a value was loaded.
			xl.AppendXmlNode(paraList, "Type", processType);
			#endregion

			#region TempPressure
			xl.AppendXmlParameterNode(paraList, "Temperature", Temperature.Temperature, Temperature.Unit);
			xl.AppendXmlParameterNode(paraList, "Pressure", Pressure.Pressure, Pressure.Unit);
			#endregion


			#region EvaporationRate
			// The energy balance appears both here and again inside EnergyBalanceList.
			xl.AppendXmlParameterNode(paraList, "Energy Balance", energyBalance.ToString(), "");

			// A new writer object is used, and the element's own evaporationRate is passed to it.
			EvaporationRateAndUnit eL = new EvaporationRateAndUnit();
			eL.XmlWriteEvaporation(evaporationRate, paraList);
			#endregion

			#region EnergyBalanceList
			XmlElement enlst = paraList.OwnerDocument.CreateElement("EnergyBalanceList");
			xl.AppendXmlParameterNode(enlst, "Energy Balance", energyBalance.ToString(), "");
			xl.AppendXmlParameterNode(enlst, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

			// As with evaporation, a new writer is created and the element's data is passed in.
			HeatTransfer heatTransferWriter = new HeatTransfer();
			heatTransferWriter.XmlHeatTransfer(heatTransfer, enlst);

			EnergyLoss heatLossWriter = new EnergyLoss();
			heatLossWriter.XmlHeatLoss(heatloss, enlst);

			// EnergyBalanceList is appended before the reactions, so it comes first among those
			// children.
			paraList.AppendChild(enlst);
			#endregion

			#region XmlReactions
			reactionExtList.XmlWriteReactions(paraList);
			#endregion

			node.AppendChild(paraList);

		}

		#endregion

		/// <summary>
		/// Fills one row of the equipment sheet starting after col and returns the same row index;
		/// the caller moves to the next row. Column order: type at col+1, then from col+3
		/// temperature, pressure, volume, design volume, material, mass in, mass out, their
		/// difference, heat duty.
		/// </summary>
		public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
			// Example with col = 0: type in column 1, column 2 untouched, then temperature 3,
			// pressure 4, volume 5, design volume 6, material 7, mass in 8, mass out 9, difference
			// 10 and duty 11.
			int x = col;
			int y = row;

			x++;

			// An empty equipment type is replaced by the process type and stored permanently, not
			// just for this output.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[y, col + 1].Text = equipmentType;
			x++;
			x++;

			//Operating Conditions
			shv.Cells[y, x].Text = Temperature.Temperature + ", " + Temperature.Unit;
			x++;
			shv.Cells[y, x].Text = Pressure.Pressure + ", " + Pressure.Unit;
			x++;

			shv.Cells[y, x].Text = this.VolumeToUnit();
			x++;
			shv.Cells[y, x].Text = this.VolumeDesignToUnit();
			x++;
			shv.Cells[y, x].Text = this.MaterialsOfConstruction.ToString();



			double convertedFromEstimate = 0;
			double convertedFromActual = 0;
			// One cell type with four decimal places is shared by the three mass cells.
			FarPoint.Win.Spread.CellType.NumberCellType showfour = new FarPoint.Win.Spread.CellType.NumberCellType();
			showfour.DecimalPlaces = 4;

			x++;
			convertedFromEstimate = this.MassToUnit();
			shv.Cells[y, x].Value = this.MassToUnit();
			shv.Cells[y, x].CellType = showfour;
			x++;
			convertedFromActual = this.MassFromUnit();
			shv.Cells[y, x].Value = convertedFromActual;
			shv.Cells[y, x].CellType = showfour;
			x++;
			// Difference is actual minus estimate, e.g. 12.5 out and 12.0 in gives 0.5000 with
			// four decimals.
			shv.Cells[y, x].Value = (convertedFromActual - convertedFromEstimate);
			shv.Cells[y, x].CellType = showfour;

			x++;

			shv.Cells[y, x].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			// The row is returned unchanged, since every value lands on that single row.
			return y;
		}

		/// <summary>
		/// Each helper creates its own MassAndEnergyFlowsProcessUnit and passes this element to it.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit to = new MassAndEnergyFlowsProcessUnit();
			return to.MassToUnit(this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit from = new MassAndEnergyFlowsProcessUnit();
			return from.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit volToUnit = new MassAndEnergyFlowsProcessUnit();
			int dec = 2;
			// Builds the format "{0:f2}", e.g. 3.14159 with unit m3 gives "3.14, m3", using the
			// current culture's decimal separator.
			string cl = "{0:f" + dec.ToString() + "}";
			double volumeToUnit = volToUnit.VolumeToUnit(this);
			string volunit = volToUnit.ProcessStreamVolumeUnits();
			return (string.Format(cl, volumeToUnit)) + ", " + volunit;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit volToUnit = new MassAndEnergyFlowsProcessUnit();
			int dec = 2;
			string cl = "{0:f" + dec.ToString() + "}";
			double volumeToUnit = volToUnit.VolumeDesignToUnit(this);
			string volunit = volToUnit.ProcessStreamVolumeUnits();
			return (string.Format(cl, volumeToUnit)) + ", " + volunit;
		}

		/// <summary>
		/// Writes the design-criteria block two rows below row, labels in column 1, values in
		/// column 3 and units in column 4, and returns the next free row after the reactions.
		/// </summary>
		public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
		{

			// Example with row = 10: "Equipment" at 12, type 13, number of units 14, material 15,
			// "Operating Conditions" 17, temperature 18, pressure 19, "Mass Balance" 21, and
			// evaporation at 22 only if it is nonzero.
			int counter = 0;

			counter = row;
			counter++;
			counter++;
			pdc.Cells[counter, 1].Font = new System.Drawing.Font("Segoe UI", 8f, System.Drawing.FontStyle.Underline);
			pdc.Cells[counter, 1].Text = "Equipment";
			counter++;
			pdc.Cells[counter, 1].Text = "Type";
			// As in EquipmentList, an empty type is permanently replaced by processType.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[counter, 3].Text = equipmentType;
			counter++;
			pdc.Cells[counter, 1].Text = "Number of units";
			pdc.Cells[counter, 3].Text = this.numberOf.ToString();
			counter++;
			pdc.Cells[counter, 1].Text = "Materials Of Construction";
			pdc.Cells[counter, 3].Text = this.materialsOfConstruction.ToString();
			counter++;
			counter++;
			pdc.Cells[counter, 1].Font = new System.Drawing.Font("Segoe UI", 8f, System.Drawing.FontStyle.Underline);
			pdc.Cells[counter, 1].Text = "Operating Conditions";
			counter++;
			pdc.Cells[counter, 1].Text = "Temperature";
			pdc.Cells[counter, 3].Text = this.Temperature.Temperature;
			pdc.Cells[counter, 4].Text = this.Temperature.Unit;
			counter++;
			pdc.Cells[counter, 1].Text = "Pressure";
			pdc.Cells[counter, 3].Text = this.Pressure.Pressure;
			pdc.Cells[counter, 4].Text = this.Pressure.Unit;
			counter++;
			counter++;
			pdc.Cells[counter, 1].Font = new System.Drawing.Font("Segoe UI", 8f, System.Drawing.FontStyle.Underline);
			pdc.Cells[counter, 1].Text = "Mass Balance";

			double EvapRate;
			// A rate that fails to parse is treated as zero, so no evaporation line is written.
			double.TryParse(this.evaporationRate.EvaporationRate, out EvapRate);
			if (EvapRate != 0)
			{
				counter++;

				pdc.Cells[counter, 1].Text = "Evaporation Rate";
				pdc.Cells[counter, 3].Text = this.evaporationRate.EvaporationRate;
				pdc.Cells[counter, 4].Text = this.evaporationRate.Unit;
			}
			// Right alignment covers rows from row up to the last line written here, before the
			// reaction rows are appended.
			for (int x = row; x <= counter; x++)
			{
				pdc.Cells[x, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
				pdc.Cells[x, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			}

			// The reaction writer starts from the last row written here and returns a row index;
			// one more is added to give the next free row.
			counter = reactionExtList.WriteReactionsPDC(counter, pdc, reactionExtList.ReactionList);
			counter++;
			return counter;
		}

		/// <summary>
		/// In-place text editing is switched off; the tag text is changed through EquipmentTag.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
	}
}
