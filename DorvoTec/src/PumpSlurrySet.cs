using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// The PumpSlurrySet class.  
	/// </summary>
		[IxdaLio.CycadDOM.Library.CustomElementTypeAttribute("PumpSlurrySet", "Jordan Smith", "Deprecated")]
		[TypeConverterAttribute(typeof(CycadElementTypeConverter))]
	public	class PumpSlurrySet : Custom2DElement, IProcessUnit, IControllerPointContainer,IDataPointContainer,IDesignPointContainer, IProcessUnitResults  
	{
		#region fields
		private bool drawAsBlock;
		private ConnectionPointCollection designPoints;
		private ConnectionPointCollection controllerPoints;
		private DataPoint datapt;
		private ConnectionPointCollection dataPoints;
		private ControlPoint pTagControlPoint;
		private Point2D pTagControlPointOffset;
		
		private bool		active = true;

		private ReactionExtList reactionExtList = new ReactionExtList();
		
		string reactions = "Reactions";

		//Energy flows
		private PowerAndUnit motorPower = new PowerAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit	heatLoss = new EnergyRateAndUnit();
		private TemperatureAndUnit heatTransferDeltaT= new TemperatureAndUnit();
		
		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private	ArrayList	componentsList = new ArrayList();
		private EvaporationRateAndUnit	glandSealWater = new EvaporationRateAndUnit();
		private EnergyLoss heatloss = new EnergyLoss();
		private Shaftwork	shaftWork = new Shaftwork();

		//connection points
		ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Spill, ElementPointPositionType.West, "Inlet");
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Slurry, ElementPointPositionType.East, "Outlet");
		ConnectionPoint glandsealwater = new ConnectionPoint(ConnectionPointType.Spill, ElementPointPositionType.South+3, "Gland Seal Water");
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Spill, ElementPointPositionType.Center + 1, "Design Point");
		ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.Spill, ElementPointPositionType.Center + 2, "Control Point"); 




		//Element process properties
		private	int		processUnitID= -1;
		
		private string processType="";
		private string equipmentTag="";
		private string equipmentDescription= "";
		private string equipmentType="";

		private eDesignMode		designMode = eDesignMode.Design;
		private IxdaLio.CycadDOM.Geometry2D.Point2D	pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);

		private int		numberOf = 1;
		

		#endregion fields

		#region constructors
        /******************************************************************************/
        /// <summary>
        /// Custom solid element constructor. 
        /// </summary>
        public PumpSlurrySet()
			: base()
		{
			//default to medium line weight
			MeasurementUnit		unit = new MeasurementUnit(0.75, MeasurementUnitType.Points);
			Style.OutlineProperties.Weight = new LineWeight(unit);

			// Each collection starts with one default point so a new element always exposes a
			// design, controller and data point; the deserializing constructor skips this and
			// relies on the archive.
			designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
			controllerPoints = new ConnectionPointCollection(this);
			if (controllerPoints.Count == 0)
			{
				controllerPoints.Add(controllerPoint);
			}
			// The data point is created here rather than at the field declaration, and it is added
			// only while the new collection is still empty.
			datapt = new DataPoint(ConnectionPointType.Slurry, ElementPointPositionType.West);
			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0)
			{
				dataPoints.Add(datapt);
			}
		}
        /******************************************************************************/
        /// <summary>
        /// Initializes a new instance of the <see cref="PumpSlurrySet"/> class.
        /// </summary>
		/// <remarks>
        /// Deserializing constructor.
		/// </remarks>
		/// <param name="archive">The serialization archive.</param>
		[Description("Constructor.")]
		protected PumpSlurrySet(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		#endregion constructors

		#region Serialization methods
		/******************************************************************************/
		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Serialization archive to write to.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{

			// The base element data is written first so that DeserializeObjectInfo can read it
			// back with base.DeserializeObjectInfo before the version.
			base.SerializeObjectInfo(archive);

			byte	major		= 2;
			byte	minor		= 0;
			byte	revision	= 0;
			byte	compiler	= 6;

			// The version written here is what DeserializeObjectInfo passes to ReadVersion; raise
			// it whenever the field list below changes, and add a matching version check on the
			// read side.
			archive.WriteVersion(major, minor, revision, compiler);
			

			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((int)energyBalance);
			archive.Write((int)designMode);

			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);
			archive.WriteObject(heatTransferDuty);
			archive.Write((int)materialsOfConstruction);

			// The standalone design point is written before the data point list; the reader
			// expects it at exactly this position.
			archive.WriteObject(designpt);
			// A null collection is written as a zero count so the reader's count prefix always
			// exists.
			if (dataPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(dataPoints.Count);
				for (int index = 0; index < dataPoints.Count; index++)
				{
					archive.WriteObject((DataPoint)dataPoints[index]);
				}
			}

			// The single data point follows its list, and the controller points follow the same
			// order (count, list, single point); the reader mirrors this object for object.
			archive.WriteObject(datapt);
			if (controllerPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(controllerPoints.Count);
				for (int index = 0; index < controllerPoints.Count; index++)
				{
					archive.WriteObject((ControllerPoint)controllerPoints[index]);
				}
			}
			archive.WriteObject(controllerPoint);
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.WriteObject(heatloss);
			archive.WriteObject(shaftWork);

			// The fields from numberOf onward were appended in later versions; new fields must go
			// after them, never between.
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
		}

		/******************************************************************************/
		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Serialization archive to read from.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			
			int BuildVersion = archive.ReadVersion(2, 0, 0, 6);

			//if deserializing a version prior to 1.0.0.3 the next object is the motorPower
			if(BuildVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				motorPower = archive.ReadObject() as PowerAndUnit;
			}
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;

			//if version deserializing next object is gearboxEfficiency
			if(BuildVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				gearboxEfficiency= archive.ReadObject() as ValueAndPercentage;
			}

			energyBalance = (eEnergyBalance)archive.ReadInt32();
			designMode = (eDesignMode)archive.ReadInt32();

			processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			processType = archive.ReadString();
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			//if version prior to 1.0.0.3 then read the heatTransfer deltaT
			if(BuildVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
			}
			
			materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			int count = 0;
			if(BuildVersion < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				count = archive.ReadInt32();
				// A count of zero creates no collection, and a null collection stays null.
				if(designPoints == null && count > 0)
				{
					designPoints = new ConnectionPointCollection(this);
				}
				if (designPoints != null)
				{
					for (int index = 0; index < count; index++)
					{
						designpt =  (DesignPoint)archive.ReadObject() as DesignPoint;
						if(designPoints != null)
						{
							designPoints.Add(designpt);
						}
					}
				}
			}
			// Every version stores one standalone design point here, matching
			// WriteObject(designpt) in the writer.
			designpt =  (DesignPoint)archive.ReadObject() as DesignPoint;
			if(designPoints == null)
			{
				designPoints = new ConnectionPointCollection(this);
				designPoints.Add(designpt);
			}

			count = 0;
			// The count prefix lets a null or empty data point collection round-trip as zero with
			// no objects following.
			count = archive.ReadInt32();
			if(dataPoints == null && count > 0)
			{
				dataPoints = new ConnectionPointCollection(this);
			}
			if (dataPoints != null)
			{
				// Each read data point is appended to the collection built by the constructor,
				// which already holds its default data point.
				for (int index = 0; index < count; index++)
				{
					datapt =  (DataPoint)archive.ReadObject() as DataPoint;
					if(dataPoints != null)
					{
						dataPoints.Add(datapt);
					}
				}
			}
			// This reads the single data point the writer puts after the data point list, so it
			// must stay in this position to keep later fields aligned.
			datapt =  (DataPoint)archive.ReadObject() as DataPoint; 

			count = 0;
			// The controller point list is read the same way; points are appended to the
			// collection built in the constructor.
			count = archive.ReadInt32();
			if(controllerPoints == null && count > 0)
			{
				controllerPoints = new ConnectionPointCollection(this);
			}
			if (controllerPoints != null)
			{
				for (int index = 0; index < count; index++)
				{
					controllerPoint =  (ControllerPoint)archive.ReadObject() as ControllerPoint;
					if(controllerPoints != null)
					{
						controllerPoints.Add(controllerPoint);
					}
				}
			}
			// The writer emits controllerPoint again after the list, so one more object is read
			// here to stay aligned.
			controllerPoint =  (ControllerPoint)archive.ReadObject() as ControllerPoint;  
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if(BuildVersion == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatLoss = (EnergyRateAndUnit)archive.ReadObject() as EnergyRateAndUnit;
			}
			if(BuildVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatloss = (EnergyLoss)archive.ReadObject() as EnergyLoss;
			}
			if(BuildVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				shaftWork =  archive.ReadObject() as Shaftwork;
			}
			if(BuildVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				numberOf = archive.ReadInt32();
			} 

			if(BuildVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				equipmentType = archive.ReadString();
			}

			if(BuildVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				active = archive.ReadBoolean();
			}
			if(BuildVersion > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
		}
	

		#endregion

		#region cloning methods
		/*****************************************************************************/
		/// <summary>
		/// Copies the <see cref="PumpSlurrySet"/> instance's data values to another
		/// instance of the same type.
		/// </summary>
		/// <param name="shallowCopy"></param>
		/// <param name="resetNontransferableData"></param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData); 
			
			// Only a PumpSlurrySet target receives the copied fields below; any other type keeps
			// just the base copy.
			if(!(shallowCopy is PumpSlurrySet))
				return;

			
			PumpSlurrySet	cloned = shallowCopy as PumpSlurrySet;
			// Temperature, pressure and heat loss are cloned so the copy can be edited
			// independently; heat transfer duty and delta T are assigned by reference and stay
			// shared with the source.
			cloned.Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			cloned.Pressure = (PressureAndUnit)this.Pressure.Clone();
			cloned.EnergyBalance = this.energyBalance;
			cloned.designMode = this.designMode;
			cloned.equipmentTag = this.equipmentTag;
			cloned.equipmentDescription = this.equipmentDescription;
			cloned.ProcessType = this.processType;
			cloned.heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			cloned.heatTransferDeltaT = this.heatTransferDeltaT;
			//must deep copy styles
			cloned.Style = (Style)(Style.Clone());
			cloned.EquipmentType = this.equipmentType;
			
			cloned.HeatLoss = (EnergyLoss)this.heatloss.Clone();

			// The tag position and its offset from the center are copied so the clone draws its
			// tag at the same relative place.
			cloned.pTagControlPointLocation = this.pTagControlPointLocation;
			cloned.pTagControlPointOffset = this.pTagControlPointOffset;
		}
		#endregion


		#region public properties
		/**********************************************************************/
		/// <summary>
		/// Gets the friendly type name of the element.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return ("Slurry Pump");
			}
		}
		/******************************************************************************/
		/// <summary>
		/// Gets the textual description of the component instance.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get 
			{
				return ("Slurry Pump"); 
			}
		}

		/******************************************************************************/
		/// <summary>
		/// Gets/sets the text description that is drawn when the unit is drawn as a block.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged]
		[MergableProperty(false)]
		[CycadElement]
		public new string Text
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

		/******************************************************************************/
		/// <summary>
		/// Gets or sets whether the unit is to be drawn as a block. Used when the drawing
		/// type is a Block Flow Diagram
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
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
		/******************************************************************************/
		/// <summary>
		/// Gets/sets the text visibility flag.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged]
		[MergableProperty(false)]
		[CycadElement]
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
		/******************************************************************************/
		/// <summary>
		/// Gets/sets the style used to draw the symbol component.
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
		/******************************************************************************/
		/// <summary>
		/// Gets the <see cref="ElementLayerCollection"/> instance associated with the
		/// drawing element.
		/// </summary>
		/// <remarks>
		/// Returned collection is read-only.
		/// </remarks>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get { return base.Layers; }
		}

		
		/******************************************************************************/
		/// <summary>
		/// Gets/sets the size and position data as a rectangle.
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
		/******************************************************************************/
		/// <summary>
		/// Gets/sets the opacity level used when the element is drawn.
		/// </summary>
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
		/******************************************************************************/
		/// <summary>
		/// Gets/sets the pin point location information.
		/// </summary>
		/// <remarks>
		/// The pin point describes the location of the element's <see cref="Location"/>
		/// relative to its bounding rectangle. It can be defined as a percentage of the
		/// bounding rectangle's dimensions or as an explicit measurement from an edge
		/// of the bounding rectangle.
		/// </remarks>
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

		#region process unit specific
		/******************************************************************************/
		/// <summary>
		/// Gets the collection of <see cref="ConnectionPoint"/> instances
		/// associated with the component.
		/// </summary>
		/// <remarks>
		/// Returned collection is read-only. Use the connection point's methods to
		/// alter its attributes (e.g. type, name, etc.).
		/// </remarks>
		/// <seealso cref="ConnectionPoint"/>
		[Category("Process Unit")] 
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get { return base.ConnectionPoints; }
		}


		/// <summary>
		/// Gets/sets the quantity "number of ..." 
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get { return numberOf; }
			set
			{
				// Unlike the other setters, this one raises its change events even when the value
				// is unchanged, and it does not invalidate the drawing.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary>
		/// Interface method - IDesignPointContainer - Gets or sets the Design Point
		/// </summary>
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get { return designpt; }
			set 
			{
				if(designpt != value)
				{
					designpt = value;
				}
			}
		}

		/// <summary>
		/// Interface method - IDesignPointContainer - Gets or sets the list of Design Points
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get { return this.designPoints;}
			set
			{
				if(designPoints != value)
				{
					designPoints = value;
				}
			}
		}

		/// <summary>
		/// Interface method - IControllerPointContainer - Gets or sets the list of Controller Points
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection ControllerPoints
		{
			get { return this.controllerPoints;}
			set
			{
				if(controllerPoints != value)
				{
					controllerPoints = value;
				}
			}
		}
		/// <summary>
		/// Interface method - IControllerPointContainer - Gets or sets the Controller Point
		/// </summary>
		[Browsable(false)]
		public ControllerPoint ControllerPoint
		{
			get { return controllerPoint; }
			set 
			{
				if(controllerPoint != value)
				{
					controllerPoint = value;
				}
			}
		}

		/// <summary>
		/// Interface method - IDataPointCollection - Gets or sets the list of Data Points
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection Datapoints
		{
			get { return this.dataPoints;}
			set
			{
				if(dataPoints != value)
				{
					dataPoints = value;
				}
			}
		}

		/// <summary>
		/// Interface method - IDataPointCollection - Gets or sets the Data Point
		/// </summary>
		[Browsable(false)]
		public DataPoint Datapoint
		{
			get { return datapt; }
			set 
			{
				if(datapt != value)
				{
					datapt = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the heat loss from jacket due to temperature difference and heat transfer coeficient.
		/// </summary>
		[Category("EnergyBalance"), CycadElement]
		public EnergyLoss HeatLoss
		{
			get{return heatloss;}
			set
			{
				if(heatloss != value)
				{
					RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of components and component properties
		/// </summary>
		[Category("Process Unit"), Browsable(false)]
		public ArrayList ComponentsList
		{
			get { return componentsList;}
			set {componentsList = value;}
		}
		/// <summary>
		/// Gets or sets whether the unit is to be calculated.
		/// </summary>
		[CycadElement]
		[Category("Calculation")]
		[Description("Set whether the unit is to be calculated.")]
		public bool Active
		{
			get { return active;}
			set
			{
				if(active != value)
				{
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}


		[EditorAttribute(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get {return reactions; }
		}

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if(reactionExtList != null)
				{
					return reactionExtList;
				}
				else
				{
					return null;
				}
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
		/// Gets/sets the process unit ID, used for import/export
		/// </summary>
		[Category("Process Unit"),
			ReadOnly(true),
			Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
		public int ProcessUnitID
		{
			get
			{
				return processUnitID; 
			}
			set
			{
				if(processUnitID != value)
				{
					processUnitID = value; 
				}
			}
		}

		/// <summary>
		/// Gets/sets the process type descriptor, also used for import/export
		/// </summary>
		[Category("Process Unit"), Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			get 
			{
				// The process type is recomputed on every read from the second dot-separated part
				// of ToString, so a value given to the setter is overwritten by the next get; a
				// type name without a dot would make splitString[1] throw.
				String s1 = this.ToString();
				string [] splitString = new string[2] {"",""};
				splitString = s1.Split(new char[] {'.'});
				processType = splitString[1];
				return(processType); 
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
		/// Gets/sets the equipment name/tag
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), 
			Description("The equipment number or tag.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]

		public string EquipmentTag
		{
			get{return equipmentTag;}
			set
			{
				if(equipmentTag != value)
				{
					equipmentTag = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets the equipment description
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), 
			Description("A description of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]

		public string EquipmentDescription
		{
			get{return equipmentDescription;}
			set
			{
				if(equipmentDescription != value)
				{
					equipmentDescription = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/sets the type, model, or additional name of the equipment.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), 
			Description("The type, model or additional name of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string	EquipmentType
		{
			get{return this.equipmentType;}
			set
			{
				if(equipmentType != value)
				{
					equipmentType = value;
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Gets/sets the location of the TagControlPoint.
		/// </summary>
		[ReadOnly(true), Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public IxdaLio.CycadDOM.Geometry2D.Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				IxdaLio.CycadDOM.Geometry2D.Point2D newLocation = value;
				// Changes to the tag location are reported as size and position changes as well,
				// so listeners that track the element's extent see the move.
				if (pTagControlPointLocation != newLocation)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();

					pTagControlPointLocation = newLocation;

					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}


		/******************************************************************************/
		/// <summary>
		/// Creates the supported <see cref="ControlPoint"/> instances.
		/// </summary>
		/// <returns></returns>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints();
			// The tag control point is created only once and drawn yellow; later rebuilds reuse
			// the instance, which GetElementPointCallbackSupported compares by reference.
			if(pTagControlPoint== null)
			{
				pTagControlPoint = new ControlPoint (ElementPointPositionType.Undefined, Point2DExtended.Empty); 
				
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(pTagControlPoint);
			return controlPoints;
		}


		/******************************************************************************/
		/// <summary>
		/// Element point recognition method
		/// </summary>
		/// <remarks>
		/// Control points and connection points supported by the callback mechanism
		/// should be supported by this member method.
		/// </remarks>
		/// <param name="elementPoint"></param>
		/// <returns></returns>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if(elementPoint == pTagControlPoint)
			{
				return true;
			}

			return base.GetElementPointCallbackSupported(elementPoint);
		}
		/******************************************************************************/
		/// <summary>
		/// Retrieves the location of the specified <see cref="ElementPoint"/>.
		/// </summary>
		/// <remarks>
		/// Control points for this element type are edited via callback mechanism.
		/// </remarks>
		/// <param name="elementPoint"></param>
		/// <returns></returns>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{ 
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}
		/// <summary>
		/// Every element point move is accepted without adjusting the offset.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true; 
		}
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			// The tag offset is kept relative to the bounding rectangle's center so
			// OnSizePositionChanged can carry the tag along when the element moves or resizes.
			if (elementPoint == pTagControlPoint)
			{
				Point2D point = EquipmentTagControlPoint;
				point.Offset(offset);
				pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = point;
			}
		}

		/******************************************************************************/
		/// <summary>
		/// Invoked when the drawing element has been successfully added to a
		/// Diagram's display list.
		/// </summary>
		/// <remarks>
		/// This is a direct (synchronous) notification method. Override with care.
		/// Be sure to call the Base class method (in addition to your overridden
		/// method call) to ensure the integrity of the definition's base properties
		/// and behaviors.
		/// </remarks>
		/// <param name="document"></param>
		protected override void OnAddToDiagram(Document document)
		{
			// Call element definition's base method to ensure any additional logic
			// is executed.
			base.OnAddToDiagram(document);

			// The default inlet, outlet, gland seal water and design connection points are added
			// only the first time, so a reloaded element keeps its existing set.
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(glandsealwater);
				ConnectionPoints.Add(designpt);
			}


			//position control points
			Point2D point = this.BoundingRectangle.Center;
			// A tag not yet placed goes below the symbol by three quarters of the height, for
			// example 0.75 in for a 1 in tall symbol. A placed tag keeps its offset.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
			point.Offset(pTagControlPointOffset);
			pTagControlPointLocation = point;

			//position connection points
			PositionConnectionPoints();


		}
		/******************************************************************************/
		/// <summary>
		/// This method is called when the size and position information of the 
		/// specified <see cref="Element"/> has been modified by a direct operation. 
		/// </summary>
		/// <remarks>
		/// Override this member method to provide adjustments which are required to
		/// support the simulation's behavior. 
		/// Best practice is to invoke this base class method first to guarantee that
		/// standard processing for this event has occured.
		/// </remarks>
		/// <param name="e">Standard event argument unused in this implementation.</param>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);

			// A size still in pixels (not sized yet) is replaced by 0.5 in by 0.5 in; sizes in any other unit
			// are left unchanged.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				//minimum size realestate
				base.Size = new Size2D(new MeasurementUnit(0.50, MeasurementUnitType.Inches),
					new MeasurementUnit(0.50, MeasurementUnitType.Inches));

			}

			// After any move or resize the tag is placed at the new center plus the stored offset,
			// keeping its position relative to the symbol.
			Point2D point = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y); 

			point.X = point.X + pTagControlPointOffset.X;
			point.Y = point.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = point;

		}
		void PositionConnectionPoints()
		{

		
		}
		#endregion


		/// <summary>
		/// Gets or sets the calculationType
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get{return designMode; }
			set
			{
				if(designMode != value)
				{
					designMode = value;
				}
			}
		}

		/// <summary>
		/// Sets or returns the gland seal flow rate.
		/// </summary>
		[Category("Calculation")]
		[CycadElement]
		public EvaporationRateAndUnit GlandSealWater
		{
			get{return glandSealWater;}
			set
			{
				if(glandSealWater != value)
				{
					RaisePropertyChangingEvent("Gland Seal Water");
					glandSealWater = value;
					RaisePropertyChangedEvent("Gland Seal Water");
				}
			}
		}
		/// <summary>
		/// Sets or returns the materials of construction.
		/// </summary>
		[Category("Vessel"), Description("Pump vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get{return materialsOfConstruction;}
			set
			{
				if(materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the pump temperature setting.
		/// </summary>
		[Category("Operating Conditions"), Description("Pump Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get{return temperature;}
			set
			{
				if(temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the pump pressure setting.
		/// </summary>
		[Category("Operating Conditions"), Description("Pump Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get{return pressure;}
			set
			{
				if(pressure != value)
				{
					RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		/// <summary>
		/// Sets whether an adiabatic or isothermal operating condition exists, or whether the
		/// heat loss or duty is available
		/// </summary>
		[Category("EnergyBalance"), CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get{return energyBalance;}
			set
			{
				if(energyBalance != value)
				{
					RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}
		/// <summary>
		/// Gets or sets heat transfer duty (as natural calculated unit)
		/// when operating under isothermal conditions
		/// </summary>
		[Category("EnergyBalance"), CycadElement]
		public EnergyRateAndUnit	HeatTransferDuty
		{
			get{return heatTransferDuty;}
			set
			{
				if(heatTransferDuty != value)
				{
					RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		/// <summary>
		/// Gets or sets the shaftwork impeller power in or out of the unit.
		/// </summary>
		[Category("EnergyBalance"), CycadElement]
		[Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
		public Shaftwork ShaftWork
		{
			get { return shaftWork; }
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
		#endregion public properties
		#region protected methods

		/******************************************************************************/
		/// <summary>
		/// Draws the component.
		/// </summary>
		/// <param name="engine"></param>
		protected override void DrawShape(IRenderEngine engine)
		{
			
			MeasurementUnit rt2 = new MeasurementUnit();
			// rt2 is one fifth of the symbol width; for a 0.5 in wide symbol it is 0.1 in. It sets
			// the inset of the casing corners and the depth of the base below the symbol.
			rt2 = (BoundingRectangle.Right - BoundingRectangle.Left )/ 5.0;

			Point2D pointa = new Point2D();
			Point2D pointb = new Point2D();
			Point2D pointc = new Point2D();
			Point2D pointd = new Point2D();
			
			pointa.Y = this.BoundingRectangle.Top + rt2;
			pointa.X = this.BoundingRectangle.Left + rt2;

			pointb.Y = this.BoundingRectangle.Top + rt2;
			pointb.X = this.BoundingRectangle.Right - rt2;			

			pointc.Y = this.BoundingRectangle.Bottom - rt2;
			pointc.X = this.BoundingRectangle.Left + rt2;

			pointd.Y = this.BoundingRectangle.Bottom - rt2;
			pointd.X = this.BoundingRectangle.Right - rt2;
			
			Rectangle2D rect = new Rectangle2D (pointa.X, pointa.Y, pointb.X - pointa.X, pointc.Y - pointa.Y);
			
			Point2D point1 = new Point2D();
			Point2D point2 = new Point2D();

			// Draw the base
			//Start the line at the top of the casing and draw down to the left of the base
			point1.X = this.BoundingRectangle.Center.X;
			point1.Y= pointa.Y;
			
			point2.X = this.BoundingRectangle.Left;
			// The base triangle runs from the top of the casing inset to a line 1.25 * rt2 below
			// the bounding rectangle, so it extends past the element's bottom edge.
			point2.Y= this.BoundingRectangle.Bottom + rt2 * 1.25;
			
			Line line = new Line(point1, point2);

			point1.X = this.BoundingRectangle.Left;
			point1.Y = this.BoundingRectangle.Bottom + rt2 * 1.25;
			point2.X = this.BoundingRectangle.Right;
			point2.Y = this.BoundingRectangle.Bottom + rt2 * 1.25;
						 
			Line line1 = new Line(point1, point2);
			point1.X = this.BoundingRectangle.Right;
			point1.Y = this.BoundingRectangle.Bottom + rt2 * 1.25;
			point2.X = this.BoundingRectangle.Center.X;
			point2.Y= pointa.Y;
			Line line2 = new Line(point1, point2);


			//Define a polyspline to hold the lines
			Polyspline polyspline = new Polyspline();

			//Add the lines to the polyspline 
			polyspline.AddToTail(line);
			polyspline.AddToTail(line1);
			polyspline.AddToTail(line2);
		

			//Draw the polyspline
			Rendering.DrawGeometryPrimitive(engine, polyspline);

			//Draw impeller
			point1.X = this.BoundingRectangle.Left;
			point1.Y= this.BoundingRectangle.Bottom;
			point2.X = this.BoundingRectangle.Center.X;
			point2.Y = this.BoundingRectangle.Center.Y;
			Line line3 = new Line(point1, point2);
			Polyspline polyspline2 = new Polyspline();
			// The full circle fills the whole bounding rectangle and is filled before it is
			// outlined, so it covers the base lines drawn above inside the circle.
			Arc arc2 = new Arc(this.BoundingRectangle, 0, 360.0f);
			polyspline2.AddToTail(arc2);
			Rendering.FillGeometryPrimitive(engine, polyspline2);
			Rendering.DrawGeometryPrimitive(engine, polyspline2);

			// The impeller line runs from the bottom left corner to the center and is drawn last
			// so it stays on top of the filled circle.
			Polyspline polyspline1 = new Polyspline();
			polyspline1.AddToTail(line3);
			Rendering.DrawGeometryPrimitive(engine, polyspline1);

		}
		protected override void DrawText(IRenderEngine engine)
		{
			// A tag that is empty or a single space is not drawn.
			if ( ((this.equipmentTag != "") && (this.equipmentTag != " ")))
			{
				RotateTag(engine);
			}
		}
		#endregion protected methods

		#region private methods

		/******************************************************************************/
		/// <summary>
		/// Renders the equipment tag at the tag control point.
		/// </summary>
		/// <param name="engine"></param>
		private void RotateTag(IRenderEngine engine)
		{
			using(Style	style = new Style())
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Baseline;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin; 
				// A separate font is built from this element's text font so the temporary style
				// can be disposed without disposing the element's own font.
				using (System.Drawing.Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					style.TextProperties.Font = font;

					engine.Graphics.SetStyle(style);


					
					IRenderGraphics pGraphics = engine.Graphics;
					ParagraphText text = new ParagraphText(equipmentTag, Rectangle2D.Empty);
					text.Text = equipmentTag;		
					Size2D bounds = Rendering.MeasureString(engine, equipmentTag);  
					text.BoundingRectangle = new Rectangle2D(
						EquipmentTagControlPoint.X - bounds.Width / 2, 
						EquipmentTagControlPoint.Y - bounds.Height / 2, 
						bounds.Width, 
						bounds.Height);

					//avoids transformation exception
					Angle angle = new Angle(0.0, AngleUnitType.Degrees);

					//Save the state of IRenderEngine interface
					IRenderGraphicsState	state  = pGraphics.SaveState();
					TransformOperationQueue operationQueue = new TransformOperationQueue();

					Point2D point = new Point2D();
					//We need a zero location to draw this thing from so I use the text bounding rectangle center
					if(text != null)
					{
						// The rotation pivot is the tag box center converted to page coordinates,
						// since the composite matrix is built in page units.
						point = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
					}
					if(text == null)
					{
						return;
					}
					operationQueue.Enqueue(new TransformRotate(angle, point));

					//The following deserializes the operation queue and splats an outward facing transform
					//that does the rotate
					pGraphics.Transform = operationQueue.GetCompositeMatrix(pGraphics.UnitType);
					pGraphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Points));
					//Now draw the text as the transform has been established
					CoordinateConverter.WorldToPage(this, text).RenderFill(pGraphics);
					CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(pGraphics);



					//The IRenderEngine interface implementation defers outputting the rotated text
					//and any other primitive rendering activities until their execution is required.
					//In other words the transform was only in effect long enough to deferredly cache
					//the rotated text primitive. By the time it was needed outside this functions' scope
					//the transform, because it was saved, was reset, and no longer effective.
		
					//Restore the state of IRenderEngine interface
					pGraphics.RestoreState(state);
				}
			}
		}
		/******************************************************************************/
		/// <summary>
		/// Retrieves the reference to the batch reactor connected to the outlet of
		/// this process element.
		/// </summary>
		private Element		GetConnectedUnit()
		{
			SimpleElementCollection	connectedElements = new SimpleElementCollection();

			// Use the BaseObject's method, enumerate all connected elements
			connectedElements = GetConnectedElements(ConnectionFlow.Outlet,false);

			Element connectedUnit = null;

			for(int i = 0; i < connectedElements.Count; i++)
			{
				//remove the namespace from the name
				if(connectedElements[i] is IProcessUnit)
				{
					String s1 = "";
					string[] splitString = new string[2]{"",""};
					s1 = ((IProcessUnit)connectedElements[i]).ToString();
					// The namespace is dropped by taking the second dot-separated part of
					// ToString; a name with no dot would throw here.
					splitString = s1.Split(new char[]{'.'});
					s1 = splitString[1];
					// Only an outlet connection to a BatchReactor counts; if several are
					// connected, the last one found is returned, and null when there are none.
					if(s1 == "BatchReactor")
					{
						connectedUnit = connectedElements[i];
					}
				}
			}
			return connectedUnit;
		}
		#endregion private methods

		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{

			// The connected tank is optional; the tank ID parameter is written only when a
			// BatchReactor is found on the outlet.
			BatchReactor tank = (BatchReactor)GetConnectedUnit();
			//Create description element
			XmlElement desc = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cyXML = new CycadXml();
			//Add eqipment tag value
			cyXML.AppendXmlNode(desc, "EquipmentTag", equipmentTag);
			//Add processType value
			cyXML.AppendXmlNode(desc, "Type", processType);
			//Add temperature value
			cyXML.AppendXmlParameterNode(desc, "Temperature", temperature.Temperature, temperature.Unit);
			//Add pressure value
			cyXML.AppendXmlParameterNode(desc, "Pressure", pressure.Pressure, pressure.Unit);
			//Add energyBalance value
			cyXML.AppendXmlParameterNode(desc, "Energy Balance", this.energyBalance.ToString(), "");
			//Add connected tank id
			if(tank != null)
			{
				cyXML.AppendXmlParameterNode(desc, "Connected Tank ID", tank.ProcessUnitID.ToString(), "");
			}
			cyXML.AppendXmlParameterNode(desc, "Heat Loss Absolute", heatloss.HeatLoss.EnergyRate, heatloss.HeatLoss.Unit);
			cyXML.AppendXmlParameterNode(desc, "Heat Loss Model", heatloss.Model.ToString(), "");
			cyXML.AppendXmlParameterNode(desc, "Heat Loss Percentage", heatloss.HeatLossPercentage.Percentage, heatloss.HeatLossPercentage.Unit);
			//Add reactions

			reactionExtList.XmlWriteReactions(desc);
			
			node.AppendChild(desc); 

		}

		public int EquipmentList(int row, int col, SheetView shv)
		{
			int startRow = row;
			int startCol = col;
			startCol++;//column 1
			// An empty equipment type is filled from processType, and this changes the stored
			// field, not just the exported cell.
			if(equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[startRow, startCol].Text = equipmentType;//column 2 Equip type
			startCol++;
			// Column 3 is left untouched; the next value goes into column 4.
			startCol++;
			shv.Cells[startRow, startCol].Text = Temperature.Temperature + ", " + Temperature.Unit; //column 4 DL tag #1
			startCol++;
			shv.Cells[startRow, startCol].Text = Pressure.Pressure + ", " + Pressure.Unit; //column 5 DL tag #2
			startCol++;
			shv.Cells[startRow, startCol].Text = VolumeToUnit(); //column 6 Volume Av.
			startCol++;
			shv.Cells[startRow, startCol].Text = VolumeDesignToUnit(); //column 7 Volume Design
			startCol++;
			shv.Cells[startRow, startCol].Text = MaterialsOfConstruction.ToString(); 

			double inVal = 0.0;
			double outVal = 0.0;
			NumberCellType numberCell = new NumberCellType();
			numberCell.DecimalPlaces = 4;

			//inflow
			startCol++;
			// MassToUnit is called twice; inVal keeps the first result and is used for the
			// difference below.
			inVal = MassToUnit();
			shv.Cells[startRow, startCol].Value = MassToUnit(); //grow mass flow in column 8
			shv.Cells[startRow, startCol].CellType = numberCell;
			startCol++;
			outVal = 	MassFromUnit();				
			shv.Cells[startRow, startCol].Value = outVal; //Grow mass flow out column 9
			shv.Cells[startRow, startCol].CellType = numberCell;
			startCol++;
			// The difference is outflow minus inflow, for example 12.5 out and 10.0 in gives 2.5.
			shv.Cells[startRow, startCol].Value = (outVal - inVal); //Mass flow
			shv.Cells[startRow, startCol].CellType = numberCell;

			
			startCol++;
			shv.Cells[startRow, startCol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit; 
			return startRow;
		}

		double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
			return mass.MassToUnit(this);    
		}
		double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
			return mass.MassFromUnit(this);   

		}
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
			int sigDigits = 2;
			// The format string becomes "{0:f2}", so for example 3.14159 is shown as "3.14"
			// followed by the stream volume unit.
			String formatString = "{0:f" + sigDigits.ToString() + "}";
			double val = mass.VolumeToUnit(this);
			String unit = mass.ProcessStreamVolumeUnits();
			
			return string.Format(formatString, val) + ", " + unit;  

		}
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();

			int sigDigits = 2;
			String formatString = "{0:f" + sigDigits.ToString() + "}";
			double val = mass.VolumeDesignToUnit(this);
			String unit = mass.ProcessStreamVolumeUnits();
			
			return string.Format(formatString, val) + ", " + unit;  
		}

		public int ProcessDesignCriteria(int row, SheetView pdc)
		{   
			
			int process_row = 0;
			process_row = row;

			// Two rows are skipped before the Equipment heading, leaving a gap after the previous
			// section.
			process_row++;
			process_row++;

			pdc.Cells[process_row, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, FontStyle.Underline);
			pdc.Cells[process_row, 1].Text = "Equipment";
			process_row++;
			
			pdc.Cells[process_row, 1].Text = "Type";
			if(equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[process_row, 3].Text = equipmentType;
			process_row++;
			pdc.Cells[process_row, 1].Text = "Number of units";
			pdc.Cells[process_row, 3].Text = numberOf.ToString(); 
			process_row++;

			pdc.Cells[process_row, 1].Text = "Materials Of Construction";
			pdc.Cells[process_row, 3].Text = materialsOfConstruction.ToString(); 
			process_row++;			
			process_row++;

			pdc.Cells[process_row, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, FontStyle.Underline);
			pdc.Cells[process_row, 1].Text = "Operating Conditions";
			process_row++;
 
			pdc.Cells[process_row, 1].Text = "Temperature";
			pdc.Cells[process_row, 3].Text = this.Temperature.Temperature;
			pdc.Cells[process_row, 4].Text = this.Temperature.Unit;
			process_row++;
			pdc.Cells[process_row, 1].Text = "Pressure";
			pdc.Cells[process_row, 3].Text = Pressure.Pressure; 
			pdc.Cells[process_row, 4].Text = Pressure.Unit;
			process_row++;
			process_row++;
			pdc.Cells[process_row, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, FontStyle.Underline);
			pdc.Cells[process_row, 1].Text = "Mass Balance";
			process_row++;

			// Columns 3 and 4 are right-aligned for every row from the starting row through the
			// Mass Balance heading row.
			for(int i = row; i <= process_row; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;				
			}

			ArrayList aList = new ArrayList();
			foreach(Reaction r in reactionExtList.ReactionList)
			{
				aList.Add(r);

			}
			// The reaction writer continues from the row after the Mass Balance heading and
			// returns the last row it used; one more row is added as spacing for the next section.
			process_row = reactionExtList.WriteReactionsPDC(process_row, pdc, reactionExtList.ReactionList);
			process_row++;
			return process_row;

		}

		public override bool CanEditText()
		{
			return false;
		}
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);
			if(plugPoint != null)
			{
				// The Charge In and Charge Out checks match connection point names exactly; a
				// stream plugged into any other point keeps its color and description.
				if(connectionPoint.Name == "Charge In") 
				{
					plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;

					if(plugPoint.Owner is ProcessStream)
					{
						((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge In";
					}
				}

				if(connectionPoint.Name == "Charge Out") 
				{
					plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;

					if(plugPoint.Owner is ProcessStream)
					{
						((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge Out";
					}
				}
			}

		}
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);
			// Every disconnected stream is reset to black, but only those on the charge points
			// also get their description cleared.
			plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
			if((connectionPoint.Name == "Charge In") || (connectionPoint.Name == "Charge Out"))
			{
				if(plugPoint.Owner is ProcessStream)
				{
					((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "";
				}
			}

		}
	}
}
