using System.Drawing;
using System.Xml;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using System.Collections;
using System;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;


namespace DorvoTec
{
	/// <summary>
	/// Represents an CrystallizerFC drawing element.
	/// </summary>
	[Serializable]
	[IxdaLio.CycadDOM.Library.CustomElementType("CrystallizerFC", "Sam", "Old Library")]
	[System.ComponentModel.Description("CrystallizerFC")]
	[CycadElement("Process Unit")]
	[System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
	public class CrystallizerFC : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IVolume, IEvaporationRate
	{
		#region Declarations
		/// <summary>
		/// Indicates whether the CrystallizerFC will be drawn as a block as when producing a block flow diagram
		/// </summary>
		bool drawAsBlock;

		/// <summary>
		/// Reaction in only one reaction location.
		/// </summary>
		Reaction reactionSingle;

		/// <summary>
		/// The heat transfer points of this unit.
		/// </summary>
		ConnectionPointCollection heatTransferPoints;

		/// <summary>
		/// The design points of this unit.
		/// </summary>
		ConnectionPointCollection designPoints;

		/// <summary>
		/// The control point used to position the equipment tag.
		/// </summary>
		ControlPoint pTagControlPoint;

		/// <summary>
		/// Offset of the equipment tag from the centre of the unit.
		/// </summary>
		Point2D pTagControlPointOffset;

		/// <summary>
		/// Mass Balance calculation.
		/// </summary>
		bool active = true;

		/// <summary>
		/// Text shown for the reactions editor.
		/// </summary>
		string reactions = "Reactions";

		/// <summary>
		/// List of all the reactions added by the user.
		/// </summary>
		ArrayList reactionList = new ArrayList();

		//---------------------------------------------------------------

		/// <summary>
		/// MassBalance property reaction extents.
		/// </summary>
		ReactionExtList reactionExtList = new ReactionExtList();

		/// <summary>
		/// The List of components that represented the physical property of the solution in the CrystallizerFC.
		/// </summary>
		ArrayList componentsList = new ArrayList();

		/// <summary>
		/// The list of Amount of solution / Components selected by the user when defining the units operating conditions.
		/// </summary>
		ArrayList selectedList = new ArrayList();

		/// <summary>
		/// Operating volume of the CrystallizerFC.
		/// </summary>
		VolumeAndUnit volume = new VolumeAndUnit();

		/// <summary>
		/// Operating temperature of the equipment
		/// </summary>
		TemperatureAndUnit temperature = new TemperatureAndUnit();

		/// <summary>
		/// Operating pressure of the vessel.
		/// </summary>
		PressureAndUnit pressure = new PressureAndUnit();

		/// <summary>
		/// EnergyBalance.
		/// </summary>
		eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

		/// <summary>
		/// The percentage of the operating volume that is used.  The design volume will be the operating volume / the percentage.
		/// </summary>
		ValueAndPercentage volumeUtilisation = new ValueAndPercentage();

		/// <summary>
		/// Evaporator rate.
		/// </summary>
		EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();

		/// <summary>
		/// The model used to calculate the process.
		/// </summary>
		eEvaporatorModel evaporatorModel = eEvaporatorModel.EvaporationRate;
		eReactorModel reactorModel = eReactorModel.Extent;

		/// <summary>
		/// Energy Balance calculation.
		/// </summary>
		EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

		/// <summary>
		/// Crystallizer vessel materials of construction.
		/// </summary>
		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

		/// <summary>
		/// The heat transfer equipment type.
		/// </summary>
		HeatTransfer heatTransfer = new HeatTransfer();

		/// <summary>
		/// BoilingPointRise value.
		/// </summary>
		TemperatureAndUnit boilingPointRise = new TemperatureAndUnit();

		/// <summary>
		/// Heat loss values.
		/// </summary>
		EnergyLoss heatLoss = new EnergyLoss();

		/// <summary>
		/// The recirculation split value.
		/// </summary>
		ValueAndPercentage recircSplit = new ValueAndPercentage();

		//---------------------------------------------------------------

		/// <summary>
		/// Input 1 ConnectionPoint.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Datum, ElementPointPositionType.Left, "Inlet");
		/// <summary>
		/// Input 2 ConnectionPoint.
		/// </summary>
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Datum, ElementPointPositionType.Left, "Recirculation In");

		/// <summary>
		/// Output 1 ConnectionPoint.
		/// </summary>
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Stream, ElementPointPositionType.Right, "Outlet");
		/// <summary>
		/// Output 2 ConnectionPoint.
		/// </summary>
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Stream, ElementPointPositionType.Left, "Recirculation Out");
		private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Stream, ElementPointPositionType.Top, "Gas Out");

		/// <summary>
		/// HeatTransferPoint In ConnectionPoint.
		/// </summary>
		private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Datum, ElementPointPositionType.TopLeft, "Heat Transfer Inlet");

		/// <summary>
		/// HeatTransferPoint Out ConnectionPoint.
		/// </summary>
		private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Stream, ElementPointPositionType.BottomRight, "Heat Transfer Outlet");

		/// <summary>
		/// Used for calculation of Cash Flow Analysis.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Datum, ElementPointPositionType.Center, "Design Point");

		/// <summary>
		/// Process unit identification, equipment details and calculation mode.
		/// </summary>
		private int processUnitID = -1;
		/// <summary>
		/// The tag, description and type fields default to empty strings; an empty type is replaced
		/// by the process type when the spreadsheets are filled.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;

		/// <summary>
		/// Location of the equipment tag.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeter);

		/// <summary>
		/// The number of pieces of equipment represented by this symbol.
		/// </summary>
		private int numberOf = 1;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public CrystallizerFC()
		{
			// The deserialization constructor skips this body, so a unit loaded from an archive
			// gets its collections and points only from DeserializeObjectInfo.
			Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));

			heatTransferPoints = new ConnectionPointCollection(this);

			designPoints = new ConnectionPointCollection(this);
			// The designpt field is already set by its initializer, so a new unit always starts
			// with exactly one design point in the collection.
			if (DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="archive"></param>
		protected CrystallizerFC(StructuredDeserializationArchive archive) : base(archive) { }

		#endregion

		#region Methods

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Archive where to serialize</param>
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The fields below are written in a fixed order that DeserializeObjectInfo reads back
			// in the same order; adding, removing or reordering a write needs a matching change
			// there and a new version number here.
			archive.WriteVersion(2,0,0,4);

			// version 2.0.0.0	removed the reactions array list
			//					added evaporator rate
			//					added model for evaporator/reactor
			//					added design mode - desgin or simulate
			//		2.0.0.1		changed the call to ReactionExtList
			//		2.0.0.4		changed Heat Transfer to an object

			// Write all the attributes
			// must be the same number as is written in MassBalance, HeatBalance and Reactions!
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.WriteObject(volumeUtilisation);

			// Enum values are narrowed to Int16 and then widened to Int32, so only values that fit
			// in 16 bits keep their value; the reads below apply the same Int16 cast.
			archive.Write((Int32)(Int16)energyBalance);
			archive.Write((Int32)(Int16)evaporatorModel);
			archive.Write((Int32)(Int16)reactorModel);
			archive.Write((Int32)(Int16)designMode);

			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);
			archive.WriteObject(evaporationRate);

			archive.Write( (Int32) (Int16) materialsOfConstruction );

			// Write the heat transfer points
			if (heatTransferPoints == null)
				archive.Write(0);
			else
			{
				// The count is written before the points so the reader knows how many objects to
				// read; a null collection is stored as a count of zero with no objects after it.
				archive.Write(heatTransferPoints.Count);
				for (int i = 0; i < heatTransferPoints.Count; i++)
					archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
			}

			// Write the design points					
			if (designPoints == null)
				archive.Write(0);
			else
			{
				archive.Write(designPoints.Count);
				for (int i = 0; i < designPoints.Count; i++)
					archive.WriteObject((DesignPoint)designPoints[i]);
			}
			// The current design point is written again after the collection, and
			// DeserializeObjectInfo reads this extra object last, so both sides must keep this
			// pair of writes and reads together.
			archive.WriteObject(designpt);

			// The equipent control point location
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

			archive.WriteObject(heatLoss);
			archive.WriteObject(heatTransfer);
			archive.WriteObject(boilingPointRise);
			archive.WriteObject(recircSplit);

			archive.Write(numberOf);
			archive.Write(drawAsBlock);

			archive.Write(equipmentType);
			archive.Write(active);
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Archive from where to deserialize</param>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int version = archive.ReadVersion(2,0,0,4);

			// Read all the attribiutes
			if (version < DottedVersion.BuildVersion(2,0,0,0))			
			{
				// Older archives store a count followed by that many Reaction objects, which are
				// appended to the list created by the field initializer.
				Int32 rCount = archive.ReadInt32();
				for(int i=0; i<rCount; i++)
					reactionExtList.ReactionList.Add( archive.ReadObject() as Reaction );
			}
			else
				reactionExtList = archive.ReadObject() as ReactionExtList;

			this.volume = archive.ReadObject() as VolumeAndUnit;
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;
			this.volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
			this.energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
			this.evaporatorModel = (eEvaporatorModel)(Int16)archive.ReadInt32();
			this.reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
			this.designMode = (eDesignMode)(Int16)archive.ReadInt32();

			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();
			this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;

			this.materialsOfConstruction = (eVesselMaterialsOfConstruction) (Int16) archive.ReadInt32();

			// Read the heat transfer points	
			int pointCount = 0;
			pointCount = archive.ReadInt32();
			// The collection is created only when there are points to hold; a zero count leaves a
			// null collection null, and the loop then reads no objects.
			if (heatTransferPoints == null && pointCount > 0)
				heatTransferPoints = new ConnectionPointCollection(this);
			if (heatTransferPoints != null)
			{
				for (int i = 0; i < pointCount; i++)
				{
					HeatTransferPoint hPoint = archive.ReadObject() as HeatTransferPoint;
					if( heatTransferPoints != null )
						heatTransferPoints.Add(hPoint);
				}
			}

			// Read the design points					
			pointCount = 0;
			pointCount = archive.ReadInt32();
			if (designPoints == null && pointCount > 0)
				designPoints = new ConnectionPointCollection(this);
			if (designPoints != null)
			{
				for (int i = 0; i < pointCount; i++)
				{
					// Each design point read here is added to designPoints, and designpt is
					// overwritten with the next one on every pass.
					designpt = archive.ReadObject() as DesignPoint;
					if( designPoints != null)
						designPoints.Add(designpt);
				}
			}
			// This reads the extra design point written after the collection, so designpt ends up
			// holding this object rather than the last one added to designPoints.
			designpt = archive.ReadObject() as DesignPoint;

			// The equipment control point location
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

			this.heatLoss = archive.ReadObject() as EnergyLoss;
			this.heatTransfer = archive.ReadObject() as HeatTransfer;
			this.boilingPointRise = archive.ReadObject() as TemperatureAndUnit;
			this.recircSplit = archive.ReadObject() as ValueAndPercentage;

			// The trailing fields were appended over time and are read only when the archive
			// version is newer than the one that first lacked them, so older files keep the
			// defaults from the field initializers.
			if (version > DottedVersion.BuildVersion(1,0,0,0))
				numberOf = archive.ReadInt32();
			if (version > DottedVersion.BuildVersion(1,0,0,1))
				this.drawAsBlock = archive.ReadBoolean();
			if (version > DottedVersion.BuildVersion(1,0,0,2))
				this.equipmentType = archive.ReadString();

			if (version > DottedVersion.BuildVersion(1,0,0,3))
				active =  archive.ReadBoolean();
		}

		/// <summary>
		/// </summary>
		/// <param name="shallowCopy"></param>
		/// <param name="resetNontransferableData"></param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData);
			// Only a CrystallizerFC target gets these fields copied; any other target keeps just
			// what the base class copied.
			if(!(shallowCopy is CrystallizerFC))
				return;
			// MassBalance attributes
			(shallowCopy as CrystallizerFC).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();

			(shallowCopy as CrystallizerFC).Volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as CrystallizerFC).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as CrystallizerFC).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as CrystallizerFC).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();
			(shallowCopy as CrystallizerFC).EnergyBalance = this.energyBalance;
			(shallowCopy as CrystallizerFC).evaporatorModel = this.evaporatorModel;
			(shallowCopy as CrystallizerFC).reactorModel = this.reactorModel;

			(shallowCopy as CrystallizerFC).designMode = this.designMode;
			(shallowCopy as CrystallizerFC).equipmentTag = this.equipmentTag;
			(shallowCopy as CrystallizerFC).equipmentDescription = this.equipmentDescription;
			(shallowCopy as CrystallizerFC).ProcessType = this.processType;

			(shallowCopy as CrystallizerFC).materialsOfConstruction = this.materialsOfConstruction;

			(shallowCopy as CrystallizerFC).Style = (Style)Style.Clone();
			(shallowCopy as CrystallizerFC).Size = Size;
			(shallowCopy as CrystallizerFC).HeatLoss = (EnergyLoss)heatLoss.Clone();
			(shallowCopy as CrystallizerFC).RecirculationSplit = (ValueAndPercentage)recircSplit.Clone();
			(shallowCopy as CrystallizerFC).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
			(shallowCopy as CrystallizerFC).BoilingPointRise = (TemperatureAndUnit)boilingPointRise.Clone();

			(shallowCopy as CrystallizerFC).EquipmentType = equipmentType;
			(shallowCopy as CrystallizerFC).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as CrystallizerFC).pTagControlPointOffset = pTagControlPointOffset;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Get the friendly type name.  For CycadSphelion models, this is used to identify the drawing element when processing the model.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return "CrystallizerFC"; }
		}

		/// <summary>
		/// Summary description for Description.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string Description
		{
			get { return "CrystallizerFC"; }
		}

		/// <summary>
		/// Gets or sets the text that will be drawn over / inside the CrystallizerFC.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Text description that is drawn when the unit is drawn as a block.")]
		[Recordable(true)]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		new public string Text
		{
			get { return base.Text; }
			set
			{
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
		/// The CrystallizerFC can be drawn to be viewed either as a process unit( or piece of equipment - depends if a block flow diagram is required.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]		
		[CycadElement]
		public bool DrawAsBlock
		{
			get { return drawAsBlock; }
			set
			{
				if (drawAsBlock != value)
				{
					RaisePropertyChangingEvent("DrawAsBlock");
					drawAsBlock = value;
					Invalidate();
					RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the drawing element has to be visible or not.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Visibility")]
		[Recordable(true)]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		new public bool Visible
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
		/// Gets or sets the style with which the drawing element has to be drawn.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Style")]
		[CycadElement]
		new public IxdaLio.CycadDOM.Style Style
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
		/// Gets or sets the layers to which the drawing element belongs.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		new public IxdaLio.CycadDOM.ElementLayerCollection Layers
		{
			get { return base.Layers; }
		}

		/// <summary>
		/// Gets or sets the size of the drawing element.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Size")]
		[CycadElement]
		new public IxdaLio.CycadDOM.Geometry2D.Size2D Size
		{
			get { return base.Size; }
			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", true);
					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent("Size", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity with which the drawing element has to be drawn.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Opacity")]
		[CycadElement]
		new public float Opacity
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
		/// Gets or sets the pinpoint of the drawing element.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Pinpoint")]
		[CycadElement]
		new public ElementPinPoint PinPoint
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
		/// Set the values for the heat transfer equipment for this unit.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance")]
		[CycadElement]
		[System.ComponentModel.Description("Set the values for the heat transfer equipment for this unit.")]
		public HeatTransfer HeatTransfer
		{
			get { return heatTransfer; }
			set
			{
				if (heatTransfer != value)
				{
					heatTransfer = value;
				}
			}
		}

		/// <summary>
		/// Set the percentage of the heatloss for this equipment to the surroundings.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance")]
		[CycadElement]
		public EnergyLoss HeatLoss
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
		/// The increase of the boiling point of the solution above that of pure water due to salts in solution.
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
		[CycadElement]
		[System.ComponentModel.Description("The increase of the boiling point of the solution above that of pure water due to salts in solution.")]
		public TemperatureAndUnit BoilingPointRise
		{
			get { return boilingPointRise; }
			set
			{
				if (boilingPointRise != value)
				{
					RaisePropertyChangingEvent("Boiling Point Rise");
					boilingPointRise = value;
					RaisePropertyChangedEvent("Boiling Point Rise");
				}
			}
		}

		/// <summary>
		/// The percentage of solution that is recirculated as a fraction of the total flow including the recirculating load, to the crystallizer.
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
		[CycadElement]
		[System.ComponentModel.Description("The percentage of solution that is recirculated as a fraction of the total flow including the recirculating load, to the crystallizer.")]
		public ValueAndPercentage RecirculationSplit
		{
			get { return recircSplit; }
			set
			{
				if (recircSplit != value)
				{
					RaisePropertyChangingEvent("Recirculation Split");
					recircSplit = value;
					RaisePropertyChangedEvent("Recirculation Split");
				}
			}
		}

		/// <summary>
		/// The list of components that make up the solution and its properties.  Used in the CalcProperties class to calculate physical data.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Browsable(false)]
		public ArrayList ComponentsList
		{
			set { componentsList = value; }
			get { return componentsList; }
		}

		/// <summary>
		/// The list of Amount of solution / Components selected by the user when defining the units operating conditions.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ArrayList SelectedList
		{
			set
			{
				if (selectedList != value)
				{
					RaisePropertyChangingEvent("Selected", true);
					selectedList = value;
					RaisePropertyChangedEvent("Selected", true);
				}
			}
			get
			{
				if (selectedList != null)
					return selectedList;
				else
					return null;
			}
		}

		/// <summary>
		/// Set whether the unit is to be calculated.
		/// </summary>
		[System.ComponentModel.Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[System.ComponentModel.Category("Calculation")]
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

		#region Processunit

		/// <summary>
		/// Gets or sets the ProcessUnitID value, which is set automatically
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("The ProcessUnitID value, which is set automatically")]
		[System.ComponentModel.ReadOnly(true)]
		[CycadElement]
		public int ProcessUnitID
		{
			get { return processUnitID; }
			set
			{
				if(processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the Process Type.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			get
			{
				// The process type is rebuilt from the type name on every read: for a name such as
				// "DorvoTec.CrystallizerFC" the second dot-separated part,
				// "CrystallizerFC", is stored and returned, so whatever the setter stored is
				// replaced the next time the getter runs.
				string s = this.ToString();
				char[] separator= { '.'};
				string[] temp = {"",""};
				temp = s.Split(separator);

				// A name with no dot leaves only one element after the split, and reading temp[1]
				// then throws.
				processType = temp[1];

				return processType;
			}
			set
			{
				if(processType != value)
				{
					processType = value;
				}
			}
		}

		/// <summary>
		/// The equipment number or tag.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("The equipment number or tag.")]
		[System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[CycadElement]
		public string EquipmentTag
		{
			get { return equipmentTag; }
			set
			{
				if (equipmentTag != value)
				{
					equipmentTag = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// A description of the equipment.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("A description of the equipment.")]
		[System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[CycadElement]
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
		/// The type, model or additional name of the equipment.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("The type, model or additional name of the equipment.")]
		[System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[CycadElement]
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
		/// The type of evaporator model to be used.
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
		[System.ComponentModel.Description("The type of evaporator model to be used.")]
		[CycadElement]
		public eEvaporatorModel Model
		{
			get { return evaporatorModel; }
			set
			{
				if (evaporatorModel != value)
				{
					evaporatorModel = value;
				}
			}
		}

		/// <summary>
		/// The type of reactor model to be used.
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
		[System.ComponentModel.Description("The type of reactor model to be used.")]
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
		/// Position of the TagControlPoint
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("Position of the TagControlPoint")]
		[System.ComponentModel.ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				var newPosition = value;
				if (pTagControlPointLocation != newPosition)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newPosition;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection cp = base.BuildControlPoints();

			// The tag control point is created once and reused on later rebuilds; it is added to
			// every collection that is built.
			if (pTagControlPoint == null)
			{
				// The location comes from GetElementPointLocationCallback, which returns the
				// stored tag location rather than this empty offset.
				pTagControlPoint = new ControlPoint(ElementPointPositionType.CenterControl, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			cp.Add(pTagControlPoint);
			return cp;
		}

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
				return true;
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// returns the 2d point where the dragable point will be drawn.
		/// </summary>
		/// <param name="elementPoint"></param>
		/// <returns></returns>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}

			// Return the attachment point of the ControlPoints that 
			// this object cares about.
			return base.GetElementPointLocationCallback(elementPoint);
		}

		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Every element point may be moved by any offset; the offset is never adjusted.
			return true;
		}

		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D pt = EquipmentTagControlPoint;
				pt.Offset((Point2D)offset);
				// The new offset from the centre is stored so that later size or position changes
				// keep the tag where the user dragged it.
				pTagControlPointOffset.X = pt.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = pt.Y - BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = pt;
			}
		}

		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			/*  For cash flow analysis */
			designpt.ComponentsList = componentsList;

			// Add Input and Ouput relevant connection points
			if(ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(input2);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(output2);
				ConnectionPoints.Add(output3);
				ConnectionPoints.Add(designpt);

				Point2D pos = base.BoundingRectangle.Center;
				// The tag sits below the centre by three quarters of the unit height; for a 4.5 cm
				// tall unit that is 3.375 cm. The offset is set to that amount when the unit is
				// first added to a diagram with no offset stored (a pasted copy keeps its own).
				if (pTagControlPointOffset == new Point2D())
					pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
				pos.Offset(pTagControlPointOffset);
				pTagControlPointLocation = pos;
			}

			PositionConnectionPoints();
		}

		protected override void OnSizePositionChanged(System.EventArgs e)
		{
			base.OnSizePositionChanged(e);
			// A size still in pixels is replaced by a fixed 2.5 cm by 4.5 cm size.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
				base.Size = new Size2D
					(
					new MeasurementUnit(2.5, MeasurementUnitType.Centimeter),
					new MeasurementUnit(4.5, MeasurementUnitType.Centimeter)
					);

			Point2D pos = new Point2D
				(
				base.BoundingRectangle.Center.X,
				base.BoundingRectangle.Center.Y
				);
			// The tag keeps its offset from the centre, so moving or resizing the unit carries the
			// tag along with it.
			pos.X = pos.X + pTagControlPointOffset.X;
			pos.Y = pos.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = pos;
		}

		#endregion

		/// <summary>
		/// A process unit can have a number of connection points along its sides.  These are used to connect streams of energy and material between process units.
		/// </summary>
		[CycadElement]
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("Edit the connection points.")]
		new public ConnectionPointCollection ConnectionPoints
		{
			get { return base.ConnectionPoints; }
		}

		/// <summary>
		/// The number of pieces of equipment that is represented by this symbol.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("The number of pieces of equipment that is represented by this symbol.")]
		[CycadElement]
		public int NumberOf
		{
			get { return numberOf; }
			set
			{
				// Unlike the other setters, this raises change events even when the value is
				// unchanged.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary>
		/// Output information back to the design point.  This information is usually on the recipte output point,bill of materials,  ROI ROIR and Net present
		/// value, and the utility information - steam, hot and cold water, electricity.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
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

		/// <summary>
		/// A collection of all the design points required of this process unit.
		/// </summary>
		[System.ComponentModel.Category("Process Unit")]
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
		/// Sets the calculation mode, either simulation or design.
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
		[System.ComponentModel.Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get { return designMode; }
			set
			{
				if (designMode != value)
				{
					designMode = value;
				}
			}
		}
		#endregion // process unit

		#region Mass Balance
		/// <summary>
		/// Mass Balance property editor form.
		/// </summary>
		/// 
		[System.Xml.Serialization.XmlIgnore]
		[System.ComponentModel.Category("Calculation")]
		[System.ComponentModel.Description("Reactions Property Editor")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		[System.ComponentModel.Editor(typeof(UIReactionEventEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get { return reactions; }
		}

		[System.ComponentModel.Browsable(false)]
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
					RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// Tank volume property editor form.
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
		[System.ComponentModel.Description("CrystallizerFC Volume")]
		[Recordable(true)]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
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


		/// <summary>
		/// Volume property editor form.
		/// </summary>
		[System.ComponentModel.Category("Vessel")]
		[System.ComponentModel.Description("CrystallizerFC vessel materials of construction")]
		[Recordable(true)]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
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

		/// <summary>
		/// Temperature property editor form.
		/// </summary>
		[System.ComponentModel.Category("Operating Conditions")]
		[System.ComponentModel.Description("CrystallizerFC Temperature")]
		[Recordable(true)]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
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

		/// <summary>
		/// Pressure property editor form.
		/// </summary>
		[System.ComponentModel.Category("Operating Conditions")]
		[System.ComponentModel.Description("CrystallizerFC Pressure")]
		[Recordable(true)]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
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
		#endregion // Mass Balance

		#region Energy Balance
		/// <summary>
		/// Energy Balance property editor form.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance")]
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
		/// The evaporation rate for calculations
		/// </summary>
		[System.ComponentModel.Category("Calculation")]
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

		/// <summary>
		/// Heat Transfer Duty property editor form.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance")]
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
		#endregion // Energy Balance

		#region Not In Use / Not Shown

		/// <summary>
		/// Percentage of the total volume that is active.
		/// </summary>
		[System.ComponentModel.Category("Vessel")]
		[System.ComponentModel.Description("Percentage of the total volume that is active")]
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

		[System.ComponentModel.Browsable(false)]
		public Reaction ReactionSingle
		{
			get { return reactionSingle; }
			set { reactionSingle = value; }
		}

		#endregion // Not in use / not shown

		#region Draw Shape

		/// <summary>
		/// </summary>
		/// <param name="engine"></param>
		protected override void DrawShape(IRenderEngine engine)
		{
			if (DrawAsBlock)
			{
				Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
				IRenderGraphics graphics = engine.Graphics;
				Angle angle = new Angle(0.0, AngleUnitType.Degree);
				IRenderGraphicsState graphicsState = graphics.SaveState();
				TransformOperationQueue operations = new TransformOperationQueue();
				Point2D point = new Point2D();
				// The block label is centred on the unit by re-centring its rectangle on the
				// transformed centre point, with a rotation of zero degrees.
				ParagraphText text = new ParagraphText(this.Text, Rectangle2D.Empty);
				if (text != null)
				{
					Size2D sizeText = Rendering.MeasureString(engine, text.Text);
					Rectangle2D boundRect = new Rectangle2D(
						this.BoundingRectangle.Center.X - sizeText.Width / 2, this.BoundingRectangle.Center.Y - sizeText.Height / 2, sizeText.Width, sizeText.Height);
					text.BoundingRectangle = this.BoundingRectangle;
					point = text.BoundingRectangle.Center;
					operations.Enqueue(new TransformRotate(angle, point));


					graphics.Transform = operations.GetCompositeMatrix(graphics.UnitType);
					Point2D centerPoint = new Point2D();

					centerPoint.X = text.BoundingRectangle.Center.X;
					centerPoint.Y = text.BoundingRectangle.Center.Y;

					centerPoint = this.GetTransformedPoint(centerPoint);

					boundRect = new Rectangle2D(
						centerPoint.X - this.BoundingRectangle.Width / 2, centerPoint.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);

					text.BoundingRectangle = boundRect;
					CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
				}
				// The graphics state saved above is restored so the transform set for the label
				// does not affect later drawing.
				graphics.RestoreState(graphicsState);
			}
			else
			{
				MeasurementUnit HeightOfWall;
				// The wall height is one sixth of the unit height and each corner inset is a
				// quarter of the width; for a 2.5 by 4.5 cm unit that is 0.75 cm and 0.625 cm.
				HeightOfWall = this.BoundingRectangle.Height / 6;

				MeasurementUnit CornerHeight;
				CornerHeight = this.BoundingRectangle.Width / 4;

				Point2D topLeft = new Point2D();
				topLeft.Y = this.BoundingRectangle.Top;
				topLeft.X = this.BoundingRectangle.Left;

				Point2D topRight = new Point2D();
				topRight.Y = this.BoundingRectangle.Top;
				topRight.X = this.BoundingRectangle.Right;

				Point2D bottomLeft = new Point2D();
				bottomLeft.Y = this.BoundingRectangle.Bottom;
				bottomLeft.X = this.BoundingRectangle.Left;

				Point2D bottomRight = new Point2D();
				bottomRight.Y = this.BoundingRectangle.Bottom;
				bottomRight.X = this.BoundingRectangle.Right;

				//Corner top point for arc
				Point2D pCornerTop = new Point2D();
				pCornerTop.X = this.BoundingRectangle.Left + CornerHeight;
				pCornerTop.Y = this.BoundingRectangle.Top;

				Rectangle2D arcRectTop = new Rectangle2D
				(
					pCornerTop.X,
					pCornerTop.Y,
					this.BoundingRectangle.Width - 2 * CornerHeight,
					HeightOfWall
				);

				Rectangle2D arcRectBottom = new Rectangle2D
				(
					bottomLeft.X,
					bottomLeft.Y - HeightOfWall,
					topRight.X - topLeft.X,
					HeightOfWall
				);

				//start and end points for top right lines of crystallizer 

				Point2D pStrt2LinePoint2 = new Point2D();
				pStrt2LinePoint2.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				pStrt2LinePoint2.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				Point2D pEnd2LinePoint2 = new Point2D();
				pEnd2LinePoint2.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				pEnd2LinePoint2.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				Polyspline strpoints2 = new Polyspline();

				// The top arc spans the narrow upper neck and the bottom arc spans the full width,
				// giving a narrow top above a wider body.
				Arc arcTop = new Arc(arcRectTop, 180, 180);
				pStrt2LinePoint2.X = topRight.X - CornerHeight;
				pStrt2LinePoint2.Y = topRight.Y + HeightOfWall;
				pEnd2LinePoint2.X = topRight.X - CornerHeight;
				// The shoulder where the upper body widens to full width is two fifths of the way
				// down; for a 4.5 cm tall unit that is 1.8 cm from the top.
				pEnd2LinePoint2.Y = topRight.Y + (this.BoundingRectangle.Height * 2 / 5); // * 2/5 for height of right side difference
				Line lineTopRight1 = new Line(pStrt2LinePoint2, pEnd2LinePoint2);
				pStrt2LinePoint2.X = topRight.X - CornerHeight;
				pStrt2LinePoint2.Y = topRight.Y + (this.BoundingRectangle.Height * 2 / 5);
				pEnd2LinePoint2.X = topRight.X;
				pEnd2LinePoint2.Y = topRight.Y + (this.BoundingRectangle.Height * 2 / 5) + (HeightOfWall / 2);
				Line lineTopRight2 = new Line(pStrt2LinePoint2, pEnd2LinePoint2);
				pStrt2LinePoint2.X = topRight.X;
				pStrt2LinePoint2.Y = topRight.Y + (this.BoundingRectangle.Height * 2 / 5) + (HeightOfWall / 2);
				pEnd2LinePoint2.X = topRight.X;
				pEnd2LinePoint2.Y = bottomRight.Y - (HeightOfWall * 1.0);
				Line lineTopRight3 = new Line(pStrt2LinePoint2, pEnd2LinePoint2);

				Arc arcBottom = new Arc(arcRectBottom, 0, 180);

				Point2D pStrt1LinePoint2 = new Point2D();
				pStrt1LinePoint2.X = bottomLeft.X;
				pStrt1LinePoint2.Y = bottomLeft.Y - HeightOfWall;
				Point2D pEnd1LinePoint2 = new Point2D();
				pEnd1LinePoint2.X = bottomLeft.X;
				pEnd1LinePoint2.Y = topLeft.Y + (this.BoundingRectangle.Height * 2 / 5) + (HeightOfWall / 2);

				Line lineTopLeft3 = new Line(pStrt1LinePoint2, pEnd1LinePoint2);

				Point2D pStrt3LinePoint2 = new Point2D();
				pStrt3LinePoint2.X = bottomLeft.X;
				pStrt3LinePoint2.Y = topLeft.Y + (this.BoundingRectangle.Height * 2 / 5) + (HeightOfWall / 2);
				Point2D pEnd3LinePoint2 = new Point2D();
				pEnd3LinePoint2.X = bottomLeft.X + CornerHeight;
				pEnd3LinePoint2.Y = topLeft.Y + (this.BoundingRectangle.Height * 2 / 5);

				Line lineTopLeft2 = new Line(pStrt3LinePoint2, pEnd3LinePoint2);

				Point2D pStrt4LinePoint2 = new Point2D();
				pStrt4LinePoint2.X = bottomLeft.X + CornerHeight;
				pStrt4LinePoint2.Y = topLeft.Y + (this.BoundingRectangle.Height * 2 / 5);
				Point2D pEnd4LinePoint2 = new Point2D();
				pEnd4LinePoint2.X = bottomLeft.X + CornerHeight;
				pEnd4LinePoint2.Y = topLeft.Y + (HeightOfWall / 2);

				Line lineTopLeft1 = new Line(pStrt4LinePoint2, pEnd4LinePoint2);

				// The segments are added in order around the outline, top arc, right side, bottom
				// arc, then left side, so each one starts where the one before ends and the figure
				// closes.
				strpoints2.AddToTail(arcTop);

				strpoints2.AddToTail(lineTopRight1);
				strpoints2.AddToTail(lineTopRight2);
				strpoints2.AddToTail(lineTopRight3);
				strpoints2.AddToTail(arcBottom);
				strpoints2.AddToTail(lineTopLeft3);
				strpoints2.AddToTail(lineTopLeft2);
				strpoints2.AddToTail(lineTopLeft1);

				strpoints2.CloseFigure(engine);

				Rendering.FillGeometryPrimitive(engine, strpoints2);
				Rendering.DrawGeometryPrimitive(engine, strpoints2);
			}
		}

		/// <summary>
		/// Used to draw the text that will be drawn on the CrystallizerFC.
		/// </summary>
		/// <param name="engine"></param>
		protected override void DrawText(IRenderEngine engine)
		{
			/* Add equipment description and tag */
			if (equipmentTag != "" && equipmentTag != " ")
				RotateTag(engine);
		}

		private void RotateTag(IRenderEngine engine)
		{
			using (Style newStyle = new Style())
			{
				newStyle.TextProperties.VerticalAlignment = VerticalAlignment.Center;
				newStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				newStyle.OutlineProperties.Weight = LineWeight.Thin;
				// A new font is built from the unit's text font so that disposing it at the end of
				// this block does not dispose the style's own font.
				using (var newFont = new System.Drawing.Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					newStyle.TextProperties.Font = newFont;
					engine.Graphics.SetStyle(newStyle);

					IRenderGraphics graphics = engine.Graphics;
					ParagraphText textStr = new ParagraphText("", Rectangle2D.Empty);

					textStr.Text = equipmentTag;
					Size2D sizeText = Rendering.MeasureString(engine, equipmentTag);
					// The tag rectangle is sized to the measured text and centred on the tag
					// control point.
					textStr.BoundingRectangle =
						new Rectangle2D(EquipmentTagControlPoint.X - sizeText.Width / 2, EquipmentTagControlPoint.Y - sizeText.Height / 2, sizeText.Width, sizeText.Height);

					Angle angle = new Angle(0, AngleUnitType.Degree);
					IRenderGraphicsState graphicsState = graphics.SaveState();
					TransformOperationQueue operations = new TransformOperationQueue();
					Point2D point = new Point2D();
					if (textStr != null)
						point = CoordinateConverter.WorldToPage(this, textStr.BoundingRectangle.Center);


					if (textStr == null)
						return;
					operations.Enqueue(new TransformRotate(angle, point));
					graphics.Transform = operations.GetCompositeMatrix(graphics.UnitType);

					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));

					// The tag text is filled and then outlined with a thin box around it.
					CoordinateConverter.WorldToPage(this, textStr).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, textStr.BoundingRectangle).RenderOutline(graphics);
					graphics.RestoreState(graphicsState);
				}
			}
		}

		#endregion

		protected override void OnSizePositionChanging(EventArgs e)
		{
			base.OnSizePositionChanging(e);
		}

		private void PositionConnectionPoints()
		{
			var height = BoundingRectangle.Height;
			var verticalCentre = new Point2D();
			verticalCentre.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
			verticalCentre.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);

			if(output2 != null)
			{
				verticalCentre.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				verticalCentre.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				// The recirculation outlet is placed one tenth of the unit height from the
				// reference point; for a 4.5 cm tall unit that is 0.45 cm.
				verticalCentre.Y = verticalCentre.Y + height / 10;
				output2.Offset = new Point2DExtended(verticalCentre);
			}

			if(input2!=null)
				{
				verticalCentre.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				verticalCentre.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
				// The recirculation inlet is placed one fifth of the unit height from the
				// reference point, 0.9 cm for a 4.5 cm tall unit, so it sits below the outlet.
				verticalCentre.Y = verticalCentre.Y + height / 5;
				input2.Offset = new Point2DExtended(verticalCentre);
			}
		}

		#region Interface IProcessUnitResults
		public void XmlProcessUnit(System.Xml.XmlNode node, XmlDocument doc)
		{
			System.Xml.XmlElement pList = node.OwnerDocument.CreateElement("ParameterList");

			CycadXml c = new CycadXml();

			c.AppendXmlNode(pList, "EquipmentTag", equipmentTag);

			/* Crytallizer equipment type XML */
			c.AppendXmlParameterNode(pList, "Model", evaporatorModel.ToString(), "");
			// The parameters are written in the order a reader of this XML expects, with the
			// energy balance values grouped under their own list element.
			c.AppendXmlParameterUtilNode(pList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
			c.AppendXmlParameterNode(pList, "Temperature", Temperature.Temperature, Temperature.Unit);
			c.AppendXmlParameterNode(pList, "Pressure", Pressure.Pressure, Pressure.Unit);
			/* Crytallizer energy balance XML */
			c.AppendXmlParameterNode(pList, "Energy Balance", EnergyBalance.ToString(), "");
			c.AppendXmlParameterNode(pList, "Boiling Point Rise", boilingPointRise.Temperature, boilingPointRise.Unit);
			c.AppendXmlParameterNode(pList, "Recirculation Split", recircSplit.Percentage.ToString(), "");
			/* Crytallizer material balance XML */

			EvaporationRateAndUnit eVR = new EvaporationRateAndUnit();
			eVR.XmlWriteEvaporation(evaporationRate, pList);

			System.Xml.XmlElement enBal = node.OwnerDocument.CreateElement("EnergyBalanceList");
			c.AppendXmlParameterNode(enBal, "Energy Balance", EnergyBalance.ToString(), "");
			c.AppendXmlParameterNode(enBal, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

			HeatTransfer hT = new HeatTransfer();
			hT.XmlHeatTransfer(heatTransfer, enBal);

			pList.AppendChild(enBal);

			/* Crytallizer reactions XML */
			reactionExtList.XmlWriteReactions(pList);

			node.AppendChild(pList);
		}

		public int EquipmentList(int row, int col, SheetView shv)
		{
			int Col = col;
			int Row = row;

			// Columns are filled from the one after col onwards, and the row passed in is returned
			// unchanged, so the caller advances the row itself.
			Col++;
			// An empty equipment type is replaced by the process type, and the replacement is kept
			// in the field after the call.
			if (equipmentType == "")
				equipmentType = processType;
			shv.Cells[Row, Col].Text = equipmentType;
			Col++;
			shv.Cells[Row, Col].Text = Volume.Volume + ", " + Volume.Unit;
			Col++;
			shv.Cells[Row, Col].Text = Temperature.Temperature + ", " + Temperature.Unit;
			Col++;
			shv.Cells[Row, Col].Text = Pressure.Pressure + ", " + Pressure.Unit;
			Col++;
			shv.Cells[Row, Col].Text = VolumeToUnit();
			Col++;
			shv.Cells[Row, Col].Text = VolumeDesignToUnit();
			Col++;
			shv.Cells[Row, Col].Text = MaterialsOfConstruction.ToString();
			double fIn = 0;
			double fOut = 0;
			FarPoint.Win.Spread.CellType.NumberCellType numberCell = new FarPoint.Win.Spread.CellType.NumberCellType();
			numberCell.DecimalPlaces = 4;
			Col++;
			// MassToUnit is called twice here, once for fIn and once for the cell, so the
			// difference column uses the first result.
			fIn = MassToUnit();
			shv.Cells[Row, Col].Value = MassToUnit();
			shv.Cells[Row, Col].CellType = numberCell;
			Col++;
			fOut = MassFromUnit();
			shv.Cells[Row, Col].Value = fOut;
			shv.Cells[Row, Col].CellType = numberCell;
			Col++;
			// The difference column holds mass out minus mass in; for example 120.5 out and 100.0
			// in gives 20.5, shown with four decimals.
			shv.Cells[Row, Col].Value = fOut - fIn;
			shv.Cells[Row, Col].CellType = numberCell;
			Col++;
			shv.Cells[Row, Col].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			return Row;
		}
		double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit mE = new MassAndEnergyFlowsProcessUnit();
			return mE.MassToUnit(this);
		}
		double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit mE = new MassAndEnergyFlowsProcessUnit();
			return mE.MassFromUnit(this);
		}
		string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit mE = new MassAndEnergyFlowsProcessUnit();
			int nPrecision = 2;
			// With a precision of 2 the format string is "{0:f2}", so a volume of 3.14159 is shown
			// as "3.14" before the unit.
			string displayFormat = "{0:f" + nPrecision.ToString() + "}";
			double Volume = mE.VolumeToUnit(this);
			string VolumeUnits = mE.ProcessStreamVolumeUnits();
			return string.Format(displayFormat, Volume) + ", " + VolumeUnits;
		}
		string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit mE = new MassAndEnergyFlowsProcessUnit();
			int nPrecision = 2;
			string displayFormat = "{0:f" + nPrecision.ToString() + "}";
			double Volume = mE.VolumeDesignToUnit(this);
			string VolumeUnits = mE.ProcessStreamVolumeUnits();
			return string.Format(displayFormat, Volume) + ", " + VolumeUnits;
		}
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int intRow = 0;
			intRow  = row;
			// Two rows are skipped before the first heading, so each section starts with a blank
			// row between it and the one before.
			intRow++;
			intRow++;
			pdc.Cells[intRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[intRow, 1].Text = "Equipment";
			intRow++;
			pdc.Cells[intRow, 1].Text = "Type";			
			if (equipmentType == "")
				equipmentType = processType;
			pdc.Cells[intRow, 3].Text = equipmentType;
			intRow++;
			pdc.Cells[intRow, 1].Text = "Number of units";
			pdc.Cells[intRow, 3].Text = numberOf.ToString();
			intRow++;
			pdc.Cells[intRow, 1].Text = "Volume";
			pdc.Cells[intRow, 3].Text = Volume.Volume;
			pdc.Cells[intRow, 4].Text = Volume.Unit;
			intRow++;
			pdc.Cells[intRow, 1].Text = "Volume Utilisation";
			pdc.Cells[intRow, 3].Text = volumeUtilisation.Percentage;
			pdc.Cells[intRow, 4].Text = volumeUtilisation.Unit;
			intRow++;
			pdc.Cells[intRow, 1].Text = "Materials Of Construction";
			pdc.Cells[intRow, 3].Text = materialsOfConstruction.ToString();
			intRow++;
			intRow++;
			pdc.Cells[intRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[intRow, 1].Text = "Operating Conditions";
			intRow++;
			pdc.Cells[intRow, 1].Text = "Temperature";
			pdc.Cells[intRow, 3].Text = Temperature.Temperature;
			pdc.Cells[intRow, 4].Text = Temperature.Unit;
			intRow++;
			pdc.Cells[intRow, 1].Text = "Pressure";
			pdc.Cells[intRow, 3].Text = Pressure.Pressure;
			pdc.Cells[intRow, 4].Text = Pressure.Unit;
			intRow++;
			intRow++;
			pdc.Cells[intRow, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[intRow, 1].Text = "Mass Balance";
			double evapRate;
			// A rate that cannot be parsed leaves evapRate at zero, so the evaporation rate row is
			// shown only for a parsable non-zero value.
			Double.TryParse(evaporationRate.EvaporationRate, out evapRate);
			if (evapRate != 0.0)
			{
				intRow++;
				pdc.Cells[intRow, 1].Text = "Evaporation Rate";
				pdc.Cells[intRow, 3].Text = evaporationRate.EvaporationRate;
				pdc.Cells[intRow, 4].Text = evaporationRate.Unit;
			}

			// Right alignment is applied to columns 3 and 4 of every row from the starting row to
			// the last row written; the reaction rows written after this loop are not included.
			for(int Rows = row; Rows <= intRow; Rows++)
			{
				pdc.Cells[Rows, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[Rows, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}

			// The reaction writer continues from the last row used and returns its own last row,
			// which is moved one past so the caller starts on a fresh row.
			intRow = reactionExtList.WriteReactionsPDC(intRow, pdc, reactionExtList.ReactionList);
			intRow++;

			return intRow;
		}

		#endregion

		#region Can Edit Text
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override bool CanEditText()
		{
			// Text is never edited in place on the drawing; it is set through the Text property.
			return false;
		}
		#endregion

	}
}
