using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// FilterDrum - A rotary Cylindrical filter
	/// </summary>
	[CustomElementType("FilterDrum", "Lee Sample", "Old Library")]
	[Description("FilterDrum")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	[CycadElement("ProcessUnit")]
	public class FilterDrum : Custom2DElement, IProcessUnit, IProcessUnitResults, IDesignPointContainer
	{
		#region Class Variables

		private bool drawAsBlock;
		private bool active = true;

		private string reactions = "Reactions";
		private ReactionExtList reactionExtList = new ReactionExtList();

		private eDesignMode designMode = eDesignMode.Design;
		
		private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
		private ValueAndPercentage washingEfficiency = new ValueAndPercentage();

		//Connection Points
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Feed");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Right, "Wash Water");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Filtrate");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.BottomLeft, "Cake");
		private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Top, "Wash");
		private ConnectionPointCollection designPoints;

		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Design Point");

		private int processUnitID = -1;

		private string equipmentTag = "";				//Tag Id for the equipment
		private string equipmentDescription = "";		//General text

		private string equipmentType = "";				//Equipment Model or Type or Name, this can be user set.
		private ArrayList componentsList = new ArrayList();
		private string processType = "";				//process type ie Valve, Filter, Vessel, etc

		private AreaAndUnit area = new AreaAndUnit();	//Filter area
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();

		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private EnergyLoss heatloss = new EnergyLoss();
		
		private Point2D pTagControlPointLocation = new Point2D(0.5,0.5,MeasurementUnitType.Inches);
		private ControlPoint pTagControlPoint;
		private Point2D pTagControlPointOffset;	// Distance from center of cylinder.

		private int numberOf = 1;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		#endregion Class Variables

		/// <summary>
		/// Constructor.
		/// </summary>
		public FilterDrum() : base()
		{
			this.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.Points));

			designPoints = new ConnectionPointCollection(this);
			// Both constructors seed the design point once.
			if(DesignPoints.Count==0)
				designPoints.Add(designpt);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="archive">A StructuredDeserializationArchive object to deserialize from.</param>
		[Description("Constructor.")]
		protected FilterDrum(StructuredDeserializationArchive archive):base(archive)
		{
			designPoints = new ConnectionPointCollection(this);
			designPoints.Add(designpt);
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">A StructuredSerializationArchive object to serialize to.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The order of these writes is the file format: DeserializeObjectInfo must read the
			// same fields in the same order, and any new field goes at the end under a new version
			// number.
			archive.WriteVersion(2,0,0,5);
		
			archive.Write(processUnitID);
			archive.WriteObject(cakeMoisture);
			archive.Write(streamOut);
			archive.Write(washWaterRatio);
			archive.WriteObject(washingEfficiency);
			archive.Write(suspendedSolids);

			//Control Point Location Values
			DomSerializationHelper.WritePoint2D(archive,pTagControlPointLocation);
			archive.WriteObject(area);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((short)energyBalance);
			archive.WriteObject(heatTransferDuty);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.WriteObject(heatloss);
			archive.Write((short)designMode);
			archive.Write(numberOf);
			archive.Write((short)materialsOfConstruction);
			archive.Write(drawAsBlock);
			archive.Write(equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
		}


		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">A StructuredDeserializationArchive object to deserialize from.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			// Fields up to designMode are read from every version. Each later field is read only
			// when the stored version is newer than the one that added it, so older files keep the
			// initial values set in the field declarations.
			int version = archive.ReadVersion(2,0,0,5);
			
			processUnitID = archive.ReadInt32();
			cakeMoisture = archive.ReadObject () as ValueAndPercentage;
			streamOut = archive.ReadInt32();
			washWaterRatio = archive.ReadDouble();
			washingEfficiency = archive.ReadObject () as ValueAndPercentage;
			suspendedSolids = archive.ReadDouble();

			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			area = archive.ReadObject() as AreaAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			energyBalance = (eEnergyBalance)(short)archive.ReadInt32();
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			heatloss =  archive.ReadObject() as EnergyLoss;
			designMode =  (eDesignMode)(short)archive.ReadInt32();
			if(version > DottedVersion.BuildVersion(1,0,0,0))
				numberOf = archive.ReadInt32();
			// Older files keep MildSteel as the material.
			if(version > DottedVersion.BuildVersion(1,0,0,1))
				materialsOfConstruction =  (eVesselMaterialsOfConstruction)(short)archive.ReadInt32();
			// Older files draw as a symbol, not a block.
			if(version > DottedVersion.BuildVersion(1,0,0,2))
				drawAsBlock = archive.ReadBoolean();
			// Older files leave equipmentType empty. The equipment list and design criteria then
			// fall back to the process type.
			if(version > DottedVersion.BuildVersion(1,0,0,3))
				equipmentType = archive.ReadString();
			// Older files load the unit as active.
			if(version > DottedVersion.BuildVersion(1,0,0,4))
				active = archive.ReadBoolean();
			// Older files keep the empty ReactionExtList created at construction.
			if(version > DottedVersion.BuildVersion(1,0,0,5))
				reactionExtList = archive.ReadObject() as ReactionExtList;
		}

		#region Properties

		/// <summary>
		/// Sets the name of the type.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement()]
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
					base.Text = value;
					Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		/// <summary>
		/// Sets or returns whether the object is drawn as a block or detailed process unit.
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement()]
		public bool DrawAsBlock
		{
			get
			{
				return drawAsBlock;
			}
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
		/// Sets or returns element visibility.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[MergableProperty(false)]
		[CycadElement()]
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

		/// <summary>
		/// Sets or returns element style.
		/// </summary>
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
				if ((object)this.Style != (object)value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}


		/// <summary>
		/// Set the layer to which this drawing element belongs.
		/// </summary>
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

		/// <summary>
		/// Sets or returns element size.
		/// </summary>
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
				if (base.Size != value)
				{
					base.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		/// <summary>
		/// Sets the opacity for the element. Values less than 1.0 are displayed as semi-transparent.
		/// </summary>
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


		/// <summary>
		/// Sets or returns element pinpoint.
		/// </summary>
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
				if ((object)base.PinPoint != (object)value)
				{
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the DesignPoints value.
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get
			{
				return this.designPoints;
			}
			set
			{
				if ((object)this.designPoints != (object)value)
				{
					this.designPoints = value;
				}
			}
		}

		/// <summary>
		/// ComponentsList
		/// </summary>
		[Browsable(false)]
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

		#endregion Properties

		#region Read-Only Properties

		/// <summary>
		/// Gets the friendly name of the type.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "FilterDrum";
			}
		}


		/// <summary>
		/// Gets the description of the element type.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "FilterDrum";
			}
		}


		#endregion Read-Only Properties

		#region Process Unit Variables
		/// <summary>
		/// Sets or returns whether the object is included in the calculations.
		/// </summary>
		[CycadElement()]
		[Category("Calculation")]
		[Description("Set whether the unit is to be calculated.")]
		public bool Active 
		{		
			get 
			{ 
				return active;
			}
			set 
			{
				if(this.active != value)
				{
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}



		/// <summary>
		/// Sets or returns the reactions applied to substances and components.
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions 
		{		
			get 
			{ 
				return this.reactions;
			}
		}

		/// <summary>
		/// Gets or Sets the list of reaction conditions that applied to species or compositions.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				// This returns null only when the list was set to null or a file stored no list.
				if (this.reactionExtList != null)
				{
					return this.reactionExtList;
				}
				return null;
			}
			set
			{
				if ((object)this.reactionExtList != (object)value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					this.reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// Sets or returns the DesignPoint for the object.
		/// </summary>
		public DesignPoint DesignPoint
		{
			get
			{
				return	designpt;
			}
			set
			{
				designpt = value;
			}
		}

		/// <summary>
		/// Gets or sets the ProcessUnitID.
		/// </summary>
		[CycadElement()]
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("ID the the currect unit.")]
		public int ProcessUnitID
		{
			get
			{
				return processUnitID;
			}
			set
			{
				// The ID is read-only in the property grid and raises no change events when set.
				if (this.processUnitID != value)
				{
					this.processUnitID = value;

				}
			}
		}

		/// <summary>
		/// Gets or sets the DesignMode value.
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
		/// Gets or sets the HeatLoss value.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement()]
		[Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
		public EnergyLoss HeatLoss
		{
			get
			{
				return heatloss;
			}
			set
			{
				if ( (object)heatloss != (object)value)
				{
					RaisePropertyChangingEvent("HeatLoss");
					this.heatloss = value;
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}



		/// <summary>
		/// Gets or sets the Area value.
		/// </summary>
		[Category("Vessel")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement()]
		[Description("Filter Area")]
		public AreaAndUnit Area
		{
			get
			{
				return area;
			}
			set
			{
				if ( (object)area != (object)value)
				{
					this.RaisePropertyChangingEvent("Area", true);
					this.area = value;
					this.RaisePropertyChangedEvent("Area", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the MaterialsOfConstruction value.
		/// </summary>
		[Category("Vessel")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement()]
		[Description("Vessel materials of construction")]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return materialsOfConstruction;
			}
			set
			{
				if (materialsOfConstruction != value)
				{
					this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					this.materialsOfConstruction = value;
					this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Temperature value.
		/// </summary>
		[Category("Operating Conditions")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement()]
		[Description("Filter Temperature")]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return temperature;
			}
			set
			{
				if ( (object)temperature != (object)value)
				{
					this.RaisePropertyChangingEvent("Temperature", true);
					this.temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Pressure value.
		/// </summary>
		[Category("Operating Conditions")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement()]
		[Description("Filter Pressure")]
		public PressureAndUnit Pressure
		{
			get
			{
				return pressure;
			}
			set
			{
				if ((object)pressure != (object)value)
				{
					this.RaisePropertyChangingEvent("Pressure", true);
					this.pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the EnergyBalance value.
		/// </summary>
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
				if (energyBalance != value)
				{
					RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}

		/// <summary>
		/// Gets or sets the HeatTransferDuty value.
		/// </summary>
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
				if ((object)heatTransferDuty != (object)value)
				{
					this.RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}
		
		private int streamOut;	//Internal
		/// <summary>
		/// Gets or sets the CakeMoisture value.
		/// </summary>
		[Category("Calculation")]
		[CycadElement()]
		[Description("The percentage of moisture in the filter cake stream.")]
		public ValueAndPercentage CakeMoisture
		{
			get
			{
				return cakeMoisture;
			}
			set
			{
				if ((object)cakeMoisture != (object)value)
				{
					// The change events use the name "Solids", not "CakeMoisture", so listeners
					// must use that name.
					RaisePropertyChangingEvent("Solids");
					cakeMoisture = value;
					RaisePropertyChangedEvent("Solids");
				}
			}
		}

		private double washWaterRatio ;
		/// <summary>
		/// Gets or sets the Wash Water value.
		/// </summary>
		[Category("Calculation")]
		[CycadElement()]
		[Description("The ratio of wash water to the feed solids.")]
		public double WashWaterRatio
		{
			get
			{
				return washWaterRatio;
			}
			set
			{
				if (washWaterRatio != value)
				{
					// Listeners receive "Wash water" as the property name.
					RaisePropertyChangingEvent("Wash water");
					washWaterRatio = value;
					RaisePropertyChangedEvent("Wash water");
				}
			}
		}

		/// <summary>
		/// Gets or sets the WashingEfficiency value.
		/// </summary>
		[Category("Calculation")]
		[CycadElement()]
		[Description("The efficiency of the washing.")]
		public ValueAndPercentage WashingEfficiency
		{
			get
			{
				return washingEfficiency;
			}
			set
			{
				if ((object)washingEfficiency != (object)value)
				{
					RaisePropertyChangingEvent("Washing Efficiency");
					washingEfficiency = value;
					RaisePropertyChangedEvent("Washing Efficiency");
				}
			}
		}
		private double suspendedSolids;	//Internal
		/// <summary>
		/// Gets or sets the SuspendedSolids value.
		/// </summary>
		[Category("Calculation")]
		[CycadElement()]
		[Description("The suspended solids in the filtrate in parts per million.")]
		public double SuspendedSolids
		{
			get
			{
				return suspendedSolids;
			}
			set
			{
				if (suspendedSolids != value)
				{
					RaisePropertyChangingEvent("Suspended Solids");
					suspendedSolids = value;
					RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}
		#endregion Process Unit Variables

		#region  Connection Points
		/// <summary>
		/// Gets or sets the ConnectionPoints value.
		/// </summary>
		[CycadElement()]
		[Description("Sets the values for the Connection Points.")]
		[InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}
		#endregion // Connection Point

		#region Drawing Related

		/// <summary>
		/// Gets/sets the EquipmentTag.
		/// </summary>
		[CycadElement()]
		[Category("Process Unit")]
		[Editor(typeof(MultilineTextEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[Description("Gets or sets the ProcessUnitID value.")]
		public string EquipmentTag 
		{ 
			get
			{
				return equipmentTag; 
			}
			set 
			{ 
				// No change events are raised here. Only a redraw is requested.
				if(equipmentTag != value)
				{
					equipmentTag = value; 
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Gets/sets the EquipmentDescription.
		/// </summary>
		[CycadElement()]
		[Category("Process Unit")]
		[Editor(typeof(MultilineTextEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[Description("A description of the equipment.")]
		public string EquipmentDescription 
		{ 
			get
			{
				return equipmentDescription; 
			}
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
		/// Gets/sets the Additional Equipment Model.
		/// </summary>
		[CycadElement()]
		[Category("Process Unit")]
		[Editor(typeof(MultilineTextEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[Description("The type, model or additional name of the equipment.")]
		public string EquipmentType
		{ 
			get
			{
				return equipmentType; 
			}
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
		/// Gets or sets the ProcessUnitType value.
		/// </summary>
		[CycadElement()]
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		public string ProcessType
		{
			get
			{
				string fullType = this.ToString();
				string[] typeString = new string[2];
				char[] seperator = new char[1];
				seperator[0] = '.';
				
				// This takes the second segment of ToString split on '.'. For example,
				// "DorvoTec.FilterDrum" gives "FilterDrum". A string without a dot has
				// no second segment and throws. The getter also overwrites any value set through
				// the setter.
				typeString = fullType.Split(seperator);
				processType = typeString[1];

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
		/// Gets or sets the NumberOf value.
		/// </summary>
		[CycadElement()]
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
				// Events are raised even when the value does not change.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}



		/// <summary>
		/// Gets/sets the Equipmanet tag position.
		/// </summary>
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set 
			{
				Point2D newTPLocation = value;

				if (pTagControlPointLocation != newTPLocation)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newTPLocation;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			} 
		}

		/// <summary>
		/// Returns the  array of element control points that support user-interaction for the element.
		/// </summary>
		/// <returns>The element control points associated with this element.</returns>
		protected override ControlPointCollection BuildControlPoints()
		{
			// 1. Call the base.
			ControlPointCollection controlPointCollection = base.BuildControlPoints ();

			// 2. Add custom control points.
			if (pTagControlPoint == null)
			{
				// The tag point is created only once. Later rebuilds reuse the same object,
				// because the callbacks below identify it by reference.
				pTagControlPoint = new ControlPoint(ElementPointPositionType.DecoratorIndependentCallback, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPointCollection.Add (pTagControlPoint);

			// 3. Return.
			return controlPointCollection;
		}

		/// <summary>
		/// Returns whether the specified element point will use a callback to return its location and allow user repositioning.
		/// </summary>
		/// <param name="elementPoint">The element point to check if it supports callbacks.</param>
		/// <returns>Whether the specified element point will use a callback to return its location and allow user repositioning.</returns>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Only the tag point reports its position through callbacks. The base handles every
			// other point.
			if (elementPoint == pTagControlPoint )
			{
				// Callback support requested.
				return true;
			}

			return base.GetElementPointCallbackSupported(elementPoint);
		}


		/// <summary>
		/// Returns the location of the specified element point.
		/// </summary>
		/// <param name="elementPoint">The element point to return the location for.</param>
		/// <returns>The location of the specified element point.</returns>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			// 1. Compute absolute point for the requested element point.
			if (elementPoint == this.pTagControlPoint )
			{
				// This is the absolute stored location, not the offset.
				return this.pTagControlPointLocation;
			}

			// 2. Call base.
			return base.GetElementPointLocationCallback(elementPoint);
		}


		/// <summary>
		/// Returns whether the specified element point can be moved to the specified location.
		/// </summary>
		/// <param name="elementPoint">The element point to evaluate moving.</param>
		/// <param name="offset">The offset to the location to where the element point will be moved.</param>
		/// <param name="allowAdjustingOffset">Whether adjusting the offset is allowed.</param>
		/// <returns>Whether the specified element point can be moved to the specified location.</returns>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Allow moving the element point to any position.
			return true;
		}


		/// <summary>
		/// Moves the element point by the specified offset.
		/// </summary>
		/// <param name="elementPoint">The element point to move.</param>
		/// <param name="offset">The offset to displace the element point by.</param>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint )
			{
				Point2D newLocation = EquipmentTagControlPoint;
				newLocation.Offset(offset);
				// The offset is stored relative to the centre so that OnSizePositionChanged can
				// place the tag again after the element moves.
				pTagControlPointOffset.X = newLocation.X - this.BoundingRectangle.Center.X;	//Should be unit independent, so doing direct exchange of PUnits.
				pTagControlPointOffset.Y = newLocation.Y - this.BoundingRectangle.Center.Y;
				// The setter raises the size and position events around the change, so the move
				// can be recorded and undone.
				EquipmentTagControlPoint = newLocation;
			}
			
		}

		/// <summary>
		/// Called after the element has been added to the specified document.
		/// </summary>
		/// <param name="document">The document that this element has been added to.</param>
		protected override void OnAddToDiagram(Document document)
		{
			#region Called after the element has been added to the specified document.
			// 1. Call base.
			base.OnAddToDiagram (document);

			// 2. Add element points.
			if(ConnectionPoints.Count == 0)
			{
				// Points are added only when the collection is empty. Adding the element to a
				// diagram again, or loading it with its points already restored, must not
				// duplicate them. The design point is appended last, after the five stream points.
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(input2);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(output2);
				ConnectionPoints.Add(output3);
				ConnectionPoints.Add(designpt);
			}

			// 3. Set the position of the Filter tag point.
			Point2D newLocation = BoundingRectangle.Center;
			// Only while no offset is stored (a copy's, or one dragged before, is kept). For
			// example, a height of 1.35 in gives 1.35 / 2 * 1.5 = 1.0125 in.
			if(pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y += BoundingRectangle.Height/2 *1.5;	//Set the control point above the symbol.

			newLocation.Offset(pTagControlPointOffset);		//Otherwise it's located within the filter cylinder itself.
			pTagControlPointLocation = newLocation;

			// Connection offsets depend on the current bounding rectangle, so they are recomputed
			// after the element is placed.
			PositionConnectionPoints();


			#endregion
		}



		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);
			// A size still in pixels means the element has no real size yet. It is replaced by the
			// default 1.5 in by 1.35 in symbol.
			if(base.Size.GetUnitType() == MeasurementUnitType.Pixel)
				base.Size = new Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Inches), new MeasurementUnit(1.35, MeasurementUnitType.Inches));
			
			// 2. Update the tag control point position.
			Point2D newTPPosition = new Point2D(this.BoundingRectangle.Center.X,this.BoundingRectangle.Center.Y);	//Make a copy of center for this purpose.

			// The tag follows the element by keeping a fixed offset from the bounding rectangle
			// centre. Moving or resizing the unit therefore carries the tag with it.
			newTPPosition.X = newTPPosition.X + pTagControlPointOffset.X;
			newTPPosition.Y = newTPPosition.Y + pTagControlPointOffset.Y;

			pTagControlPointLocation = newTPPosition;
		}

		#endregion // Drawing Related

		/// <summary>
		/// Writes the xml file that contains the process unit information.
		/// </summary>
		/// <param name="node">A XmlNode object.</param>
		/// <param name="doc">A XmlDocument object.</param>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			#region Condition Parameters
			XmlElement conditionNode = node.OwnerDocument.CreateElement("ParameterList") as XmlElement;

			CycadXml xmlHelper = new CycadXml();
			xmlHelper.AppendXmlParameterNode(conditionNode, "Design Mode", this.designMode.ToString(), "");
			xmlHelper.AppendXmlParameterNode(conditionNode, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			xmlHelper.AppendXmlParameterNode(conditionNode, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			xmlHelper.AppendXmlParameterNode(conditionNode, "Cake Moisture", cakeMoisture.Percentage, cakeMoisture.Unit);
			xmlHelper.AppendXmlParameterNode(conditionNode, "Wash Water Ratio", washWaterRatio.ToString(), "");
			xmlHelper.AppendXmlParameterNode(conditionNode, "Suspended Solids", suspendedSolids.ToString(), "");
			xmlHelper.AppendXmlParameterNode(conditionNode, "Washing Efficiency", washingEfficiency.Percentage.ToString(), "");
			//Energy Balance
			XmlElement energyBalanceNode = conditionNode.OwnerDocument.CreateElement("EnergyBalanceList") as XmlElement;
			CycadXml xmlHelper2 = new CycadXml();
			xmlHelper2.AppendXmlParameterNode(energyBalanceNode, "Energy Balance", this.energyBalance.ToString(),"");
			xmlHelper2.AppendXmlParameterNode(energyBalanceNode, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			
			EnergyLoss heatl = new EnergyLoss();
			// The heat loss values are written into the energy balance node, not the parameter
			// list.
			heatl.XmlHeatLoss(heatloss, energyBalanceNode);

			conditionNode.AppendChild(energyBalanceNode);
			// Reactions are written inside the parameter list, after the energy balance node.
			reactionExtList.XmlWriteReactions(conditionNode);
			node.AppendChild(conditionNode);
			#endregion
		}

		#region Interface IProcessUnitResults Implementation

		/// <summary>
		/// Writes the unit to a row of the equipment list.
		/// </summary>
		/// <param name="row">An int object.</param>
		/// <param name="col">An int object.</param>
		/// <param name="shv">A SheetView object.</param>
		/// <returns></returns>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int r = row, c = col;

			// The first column is skipped because it holds the item number.
			c++;	//Itt No.
			// An empty type is replaced by processType and the result is kept in the field, so it
			// is saved with the element. processType is only filled once the ProcessType getter
			// has run; until then it is empty.
			if (equipmentType == "")
				equipmentType = processType;
			shv.Cells[r, c].Text = equipmentType;

			// Column skipped, likely the description.
			c++;
			c++;
			shv.Cells[r, c].Text = this.Temperature.Temperature + ", " +this.Temperature.Unit;
			c++;
			shv.Cells[r, c].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			c++;
			shv.Cells[r, c].Text = VolumeToUnit();
			c++;
			shv.Cells[r, c].Text = VolumeDesignToUnit();
			c++;
			shv.Cells[r, c].Text = MaterialsOfConstruction.ToString() +"";

			double massIn=0;
			double massOut=0;
			NumberCellType thenumber = new NumberCellType();
			thenumber.DecimalPlaces=4;

			c++;
			massIn = MassToUnit();
			// Both mass cells use four decimal places.
			shv.Cells[r, c].Value = MassToUnit();
			shv.Cells[r, c].CellType = thenumber;
			c++;
			massOut = MassFromUnit();
			shv.Cells[r, c].Value = massOut;
			shv.Cells[r, c].CellType = thenumber;
			c++;
			// Outflow minus inflow. A value of zero means the unit balances, for example 12.5 out
			// and 12.5 in.
			shv.Cells[r, c].Value = massOut-massIn;
			shv.Cells[r, c].CellType = thenumber;
			
			c++;
			shv.Cells[r, c].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
			// The row is returned unchanged because the unit fills exactly one row.
			return r;
		}

		/// <summary>
		/// A new flow helper is created on each call. It is given this unit and sums the streams
		/// connected to it.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit flows = new MassAndEnergyFlowsProcessUnit();
			return flows.MassToUnit(this);
		}
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit flows = new MassAndEnergyFlowsProcessUnit();
			return flows.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
			DorvoTec.MassAndEnergyFlowsProcessUnit flows = new MassAndEnergyFlowsProcessUnit();
			int decimals = 2;
			// For example, with decimals = 2 this builds "{0:f2}", so 3.14159 is shown as "3.14, "
			// followed by the project volume unit.
			string usrformat = "{0:f" + decimals.ToString() + "}";
			double vol = flows.VolumeToUnit(this);
			string project_volunits = flows.ProcessStreamVolumeUnits();
			string str = string.Format(usrformat, vol) + ", " + project_volunits;
			return str;

		}
		private string VolumeDesignToUnit()
		{
			DorvoTec.MassAndEnergyFlowsProcessUnit flows = new MassAndEnergyFlowsProcessUnit();
			int decimals = 2;
			string usrformat = "{0:f" + decimals.ToString() + "}";
			double vol = flows.VolumeDesignToUnit(this);
			string project_volunits = flows.ProcessStreamVolumeUnits();
			string str = string.Format(usrformat, vol) + ", " + project_volunits;
			return str;
		}

		/// <summary>
		/// Returns the equlipment design parameters in the Process Design Criteria.
		/// </summary>
		/// <param name="row">An int object.</param>
		/// <param name="pdc">A SheetView object.</param>
		/// <returns></returns>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int r = 0;

			r = row;
			// Two rows are left blank above the section heading.
			r++;
			r++;
			pdc.Cells[r,1].Font = new Font("Segoe UI",8,FontStyle.Underline);
			pdc.Cells[r,1].Text = "Equipment";
			r++;
			pdc.Cells[r,1].Text = "Type";
			// The same fallback as in the equipment list: a blank type takes processType and is
			// stored.
			if (equipmentType == "")
				equipmentType = processType;
			pdc.Cells[r,3].Text = equipmentType;
			r++;
			pdc.Cells[r,1].Text = "Number of units";
			pdc.Cells[r,3].Text = numberOf.ToString();
			r++;
			pdc.Cells[r,1].Text = "Filter Area";
			pdc.Cells[r,3].Text = area.Area;
			pdc.Cells[r,4].Text = area.Unit;
			r++;
			r++;
			pdc.Cells[r,1].Font = new Font("Segoe UI",8,FontStyle.Underline);
			pdc.Cells[r,1].Text = "Operating Conditions";
			r++;
			pdc.Cells[r,1].Text = "Temperature";
			pdc.Cells[r,3].Text = this.Temperature.Temperature;
			pdc.Cells[r,4].Text = this.Temperature.Unit;
			r++;
			pdc.Cells[r,1].Text = "Pressure";
			pdc.Cells[r,3].Text = this.Pressure.Pressure;
			pdc.Cells[r,4].Text = this.Pressure.Unit;
			r++;


			r++;
			pdc.Cells[r,1].Font = new Font("Segoe UI",8,FontStyle.Underline);
			pdc.Cells[r,1].Text = "Mass Balance";
			r++;
		
			
			pdc.Cells[r,1].Text = "Suspended Solids in Filtrate";
			 pdc.Cells[r,3].Text = suspendedSolids.ToString();
			 pdc.Cells[r,4].Text = "ppm";
			r++;
			pdc.Cells[r,1].Text = "Cake Moisture";
			  pdc.Cells[r,3].Text = cakeMoisture.Percentage;
			  pdc.Cells[r,4].Text = cakeMoisture.Unit;
			r++;
			  
			pdc.Cells[r,1].Text = "Washing Efficiency";
			 pdc.Cells[r,3].Text = washingEfficiency.Percentage;
			 pdc.Cells[r,4].Text = washingEfficiency.Unit;
			
			// The wash water row is written only for a non-zero ratio, so the last row written
			// depends on this test.
			if(washWaterRatio != 0)
			{
				r++;
				pdc.Cells[r,1].Text = "Wash Water Ratio";
				pdc.Cells[r,3].Text = washWaterRatio.ToString();
				pdc.Cells[r,4].Text = "fraction";
			}
			// Centre the value and unit columns for every row of this section, from the starting
			// row to the last row written.
			for(int i=row;i<=r;i++)
			{
				pdc.Cells[i,3].HorizontalAlignment = CellHorizontalAlignment.Center;
				pdc.Cells[i,4].HorizontalAlignment = CellHorizontalAlignment.Center;
			}

			ArrayList rlst = new ArrayList();
			foreach(Reaction rct in this.reactionExtList.ReactionList)
			{
				rlst.Add(rct);
			}
			// Reactions are written after the unit's own rows, and the returned row continues from
			// their last row.
			r = reactionExtList.WriteReactionsPDC(r,pdc, reactionExtList.ReactionList);

			// One more row is left as a gap before the next unit.
			r++;
			return r;
		}

		#endregion

		#region Drawing Methods

		/// <summary>
		/// Draws the shape.
		/// </summary>
		/// <param name="engine">The IRenderEngine object that provides the interface to draw with.</param>
		protected override void DrawShape(IRenderEngine engine)
		{
			#region Code
			// 2. Render.

			if(drawAsBlock == true)
			{
				// Draw box area.
				Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
				// In block mode the box fills the bounding rectangle and the element Text is drawn
				// at its centre.
				Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

				IRenderGraphics graphics = engine.Graphics;

				// With a zero angle the rotation leaves the text upright. It is kept so that a
				// rotation angle can be applied around the centre.
				Angle angle = new Angle(0.0, AngleUnitType.Radians);
				// The transform is changed below, so the graphics state is saved here and restored
				// at the end to keep the change from reaching later drawing.
				IRenderGraphicsState graphicsState = graphics.SaveState ();

				TransformOperationQueue queue = new TransformOperationQueue ();
				Point2D transformation;
				transformation = new Point2D();
				ParagraphText text = new ParagraphText (this.Text, Rectangle2D.Empty);
				if (text != null)
				{
					Size2D size = Rendering.MeasureString(engine, text.Text);
					Rectangle2D nameBoundingRect = new Rectangle2D(BoundingRectangle.Center.X - (size.Width/2), BoundingRectangle.Center.Y - (size.Height/2), size.Width, size.Height);

					text.BoundingRectangle = BoundingRectangle;
					transformation = text.BoundingRectangle.Center;

					queue.Enqueue(new TransformRotate(angle, transformation));
					graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);

                    Point2D tx = new Point2D();
                    tx.X = text.BoundingRectangle.Center.X;
                    tx.Y = text.BoundingRectangle.Center.Y;

                    tx = GetTransformedPoint(tx);
                    // The text box takes the full element size, centred on the transformed centre
                    // point.
                    nameBoundingRect = new Rectangle2D(tx.X - (BoundingRectangle.Width / 2), tx.Y - (BoundingRectangle.Height / 2), BoundingRectangle.Width, BoundingRectangle.Height);

					text.BoundingRectangle = nameBoundingRect;

                   
					// Plot text center.

					CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
				}

				
				graphics.RestoreState(graphicsState);
			}
			else
			{
				#region Draw
				//Draw a Rotary DrumFilter
				// Compute points.
				MeasurementUnit height = BoundingRectangle.Height;
				MeasurementUnit width = BoundingRectangle.Width;
				Point2D p1 = new Point2D();
				p1.Y = BoundingRectangle.Top;
				p1.X = BoundingRectangle.Left;
				Point2D p2 = new Point2D();
				p2.Y = BoundingRectangle.Top;
				p2.X = BoundingRectangle.Right;
				Point2D p3 = new Point2D();
				p3.Y = BoundingRectangle.Bottom;
				p3.X = BoundingRectangle.Right;
				Point2D p4 = new Point2D();
				p4.Y = BoundingRectangle.Bottom;
				p4.X = BoundingRectangle.Left;
				//Filter Cylinder.
				Polyspline theLine = new Polyspline();

				Point2D start = new Point2D();
				Point2D end = new Point2D();
				// The drum is a circle whose diameter is 0.8 of the width, set in 0.05 of the
				// width from the left edge and touching the top. For a width of 1.5 in, that is a
				// diameter of 1.2 in starting 0.075 in from the left.
				Arc arc = new Arc(new Rectangle2D(p1.X+(.05*width),p1.Y,width*.80,width*.80), 0.0f, 360.0f);

				start.X = p1.X;
				// The trough wall rises a third of the height from the bottom-left corner.
				start.Y = p4.Y-height/3;
				end.X = p4.X;
				end.Y = p4.Y;
			
				Line leftLine = new Line(start,end);

				start.X = p4.X;
				start.Y = p4.Y;
				// The trough floor stops 0.1 of the width short of the right edge.
				end.X = p3.X - width*.1;
				end.Y = p3.Y;
				Line bottomLine = new Line(start,end);
				start.X = p3.X - width*.1;
				start.Y = p3.Y;
				end.X = p3.X-width *.1;
				end.Y = p3.Y-height/3;
				Line leftTopLine = new Line(start,end);
				start.X = p3.X - width *.1;
				start.Y = p3.Y-height/3;
				end.X = p3.X;
				// The lip slopes down by a ninth of the height towards the right edge. It ends 2/9
				// of the height above the bottom.
				end.Y = p3.Y-height/3 + height/9;
				Line topLine = new Line(start,end);
			
			
				theLine.AddToTail(arc);
				// The drum outline is filled and drawn. The trough lines are open and are drawn
				// only.
				Rendering.FillGeometryPrimitive(engine, theLine);
				Rendering.DrawGeometryPrimitive(engine, theLine);

				Polyspline theLines = new Polyspline();
				theLines.AddToTail(leftLine);
				theLines.AddToTail(bottomLine);
				theLines.AddToTail(leftTopLine);
				theLines.AddToTail(topLine);
				Rendering.DrawGeometryPrimitive(engine, theLines);

				// The hub is drawn with a thinner 0.5 pt outline inside its own style. Disposing
				// the style ends the override.
				using(Style s = new Style())
				{
					MeasurementUnit thickness = new MeasurementUnit(0.5, MeasurementUnitType.Points);
					s.OutlineProperties.Weight = new LineWeight(thickness);

					engine.Graphics.SetStyle(s);
      
					// This is the hub. Its diameter is 0.2 × 0.8 = 0.16 of the width, and its left
					// edge is at (0.32 + 0.05) of the width, so its centre is at 0.45 of the width
					// and 0.4 of the width below the top. That is the drum centre, so the two
					// circles share a centre.
					Arc arc2 = new Arc(new Rectangle2D(p1.X+(width*.40*.80)+(.05*width),p2.Y+(width*.40*.80),width*.20*.80,width*.20*.80), 360.0f, 360.0f);
					Polyspline dummy = new Polyspline();
					dummy.AddToTail(arc2);

					Rendering.FillGeometryPrimitive(engine, dummy);
					Rendering.DrawGeometryPrimitive(engine, dummy);
				}
				#endregion
			}
			#endregion
		}


		/// <summary>
		/// Draws the text.
		/// </summary>
		/// <param name="engine">The IRenderEngine object that provides the the interface to draw with.</param>
		protected override void DrawText(IRenderEngine engine)
		{
			// An empty tag, or one made of a single space, draws nothing. Any other tag is boxed
			// at the tag point.
			if(equipmentTag != "" && equipmentTag != " ")
				RotateTag(engine);
		}
		/// <summary>
		/// Draws the equipment tag with an outline, centred on the tag control point.
		/// </summary>
		/// <param name="engine"></param>
		private void RotateTag(IRenderEngine engine)
		{
			using(Style s = new Style())
			{			
				s.TextProperties.VerticalAlignment = VerticalAlignment.Center;
				s.TextProperties.HorizontalAlignment = StringAlignment.Near;
				s.OutlineProperties.Weight = LineWeight.Thin;

				// A separate font copy is used so that disposing it at the end of the block leaves
				// the element's own font untouched.
				using (Font f = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style)) 
				{
					s.TextProperties.Font = f;
			
					engine.Graphics.SetStyle(s);
					IRenderGraphics graphics = engine.Graphics;

					ParagraphText text = new ParagraphText ("", Rectangle2D.Empty);
					text.Text = this.equipmentTag;
					Size2D size = Rendering.MeasureString(engine, this.equipmentTag);
					// The text box is sized to the measured tag and centred on the tag control
					// point.
					text.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - size.Width/2, EquipmentTagControlPoint.Y- size.Height/2, size.Width, size.Height);
					Angle angle = new Angle(0.0, AngleUnitType.Radians);
					// The graphics state is saved before the transform changes and restored after
					// the tag and its outline are drawn.
					IRenderGraphicsState graphicsState = graphics.SaveState ();
					TransformOperationQueue queue = new TransformOperationQueue ();
					Point2D transformation;
					transformation = new Point2D();

					if (text != null)
					{
						transformation = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
					}

					if (text == null)
						return;

					queue.Enqueue(new TransformRotate(angle, transformation));
					graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
					graphics.OutlineProperties.Weight = new LineWeight((MeasurementUnit) new MeasurementUnit(0.5, MeasurementUnitType.Points));
				
					CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
					// The outline is the measured text box, so it fits tightly around the tag.
					CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);

					graphics.RestoreState(graphicsState);
					
				}// Font
			}//Style

		}

		/// <summary>
		/// Used to update the position of the connection points.
		/// </summary>
		private void PositionConnectionPoints()
		{

			// Offsets are relative to each point's own edge position, not absolute coordinates.
			MeasurementUnit width = BoundingRectangle.Width;
			MeasurementUnit height = BoundingRectangle.Height;
			Point2D position = new Point2D();
			if (input1 != null)
			{
				// The feed point stays exactly on its left anchor.
				position.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				position.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				position.Y = position.Y;
				input1.Offset = new Point2DExtended(position);
			}
			if (output1 != null)
			{
				position.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				position.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				// The filtrate point moves 0.05 of the width left and a quarter of the height down
				// from its bottom anchor.
				position.X = position.X - width*0.05;
				position.Y = position.Y + height*.25;
				output1.Offset = new Point2DExtended(position);
			}
			if (output2 != null)
			{
				position.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				position.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				// The cake point moves up 2/9 of the height to meet the trough lip. For a height
				// of 1.35 in that is 0.3 in.
				position.Y = position.Y - height/3 + height/9;
				output2.Offset = new Point2DExtended(position);
			}
			if (output3 != null)
			{
				position.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				position.X = new MeasurementUnit(0.0, MeasurementUnitType.Inches);
				// The wash point moves 0.3 of the width right along the top.
				position.X = position.X + width*.3;

				output3.Offset = new Point2DExtended(position);
			}
		}

		/// <summary>
		/// Update the element CPOffsets.
		/// </summary>
		/// <param name="connectionPoint">The connection point </param>
		/// <param name="plugPoint">The plug point to be connected to</param>
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
			if(null != plugPoint)
			{
				// streamOut records the connected stream's ID only for an output named "Solids
				// Out". It is saved and restored with the element.
				if(connectionPoint.Type==ConnectionPointType.Output && connectionPoint.Name == "Solids Out" && ((plugPoint.Owner) is ProcessStream))
					streamOut = ((ProcessStream)plugPoint.Owner).ProcessStreamID;
			}
		}


		/// <summary>
		/// Gets called after the connection point has disconnected.
		/// </summary>
		/// <param name="connectionPoint">The connection point.</param>
		/// <param name="plugPoint">The plug point.</param>
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			if(null != plugPoint)
			{
				// Disconnecting an output named "Solids" resets streamOut to -1.
				if(connectionPoint.Type==ConnectionPointType.Output && connectionPoint.Name == "Solids")
					streamOut = -1;
			}
		}


		#endregion // Drawing Related

		#region Copy Methods


		/// <summary>
		/// ShallowCopy an object
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Unit-bearing values and the style are cloned so the copy does not share mutable
			// objects with this element. The tag location and offset are copied so the tag keeps
			// its place relative to the copy.
			base.CloneInternals (shallowCopy,resetNontransferableData);

			// A copy of another type gets only the base data.
			if(!(shallowCopy is FilterDrum))
				return;

			((FilterDrum)shallowCopy).Area = ((AreaAndUnit)this.Area.Clone());
			((FilterDrum)shallowCopy).Temperature = ((TemperatureAndUnit)this.Temperature.Clone());
			((FilterDrum)shallowCopy).Pressure = ((PressureAndUnit)this.Pressure.Clone());
			((FilterDrum)shallowCopy).CakeMoisture = ((ValueAndPercentage)this.cakeMoisture.Clone());
			((FilterDrum)shallowCopy).WashingEfficiency = ((ValueAndPercentage)this.washingEfficiency.Clone());
			((FilterDrum)shallowCopy).HeatTransferDuty = ((EnergyRateAndUnit)this.heatTransferDuty.Clone());
			((FilterDrum)shallowCopy).HeatLoss = ((EnergyLoss)this.heatloss.Clone());
			((FilterDrum)shallowCopy).EnergyBalance = this.energyBalance;
			((FilterDrum)shallowCopy).designMode = this.designMode;
			((FilterDrum)shallowCopy).equipmentTag = this.equipmentTag;
			((FilterDrum)shallowCopy).equipmentDescription = this.equipmentDescription;
			((FilterDrum)shallowCopy).ProcessType = processType;
			((FilterDrum)shallowCopy).Style = (Style)((BaseStyleProperty)Style).Clone();
			((FilterDrum)shallowCopy).Size = Size;
			((FilterDrum)shallowCopy).EquipmentType = equipmentType;
			((FilterDrum)shallowCopy).WashWaterRatio = washWaterRatio;
			((FilterDrum)shallowCopy).SuspendedSolids = suspendedSolids;
			((FilterDrum)shallowCopy).MaterialsOfConstruction = materialsOfConstruction;
			((FilterDrum)shallowCopy).NumberOf = numberOf;
			((FilterDrum)shallowCopy).DrawAsBlock = drawAsBlock;
			((FilterDrum)shallowCopy).pTagControlPointLocation = pTagControlPointLocation;
			((FilterDrum)shallowCopy).pTagControlPointOffset = pTagControlPointOffset;

		}


		#endregion

		/// <summary>
		/// Gets a value indicating whether inline text editing is allowed for the element.
		/// </summary>
		/// <returns>Whether inline text editing is allowed for the element.</returns>
		public override bool CanEditText()
		{
			// Inline editing is off. Text and the tag are edited through properties instead.
			return false;
		}


	} // End of class.

} // End of namespace.
