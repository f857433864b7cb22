/*
 * Defines a valve symbol for a process flow diagram: it draws two triangles that meet at their
 * tips, holds operating conditions, energy-balance settings, reactions and a valve position, and
 * writes them to binary archives, XML and spreadsheet rows. The parameterless constructor seeds
 * the design, controller and data point collections. OnAddToDiagram then adds the Inlet, Outlet
 * and Design Point connection points and places the equipment tag relative to the symbol centre.
 * The tag keeps a stored offset from that centre, which MoveElementPointCallback and
 * OnSizePositionChanged use, and DrawText renders the tag there. SerializeObjectInfo and
 * DeserializeObjectInfo must handle fields in the same order, with version tests guarding the
 * fields that older archives lack. The connection hooks mark inlet streams as flow-controlled once
 * a design connector and a stream are both attached.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Each valve owns its own connection, design, controller and data point objects, created from
	/// the field initializers and the parameterless constructor, and its tag handle, created in
	/// BuildControlPoints.
	/// </summary>
	[CustomElementType("Valve", "Sample Author", "Old Library", eElementDrawingType.Dynamic)]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	
	public class Valve : Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
	{
		#region Fields
		
		/// <summary>
		/// Stored and toggled through DrawAsBlock, and a change invalidates the element so it
		/// repaints.
		/// </summary>
		private bool drawAsBlock;
		private bool active = true;
		/// <summary>
		/// CloneInternals assigns this reference rather than cloning it, so a copy and its original
		/// share the same ValvePosition object.
		/// </summary>
		private ValvePosition valvePosition = new ValvePosition();
		/// <summary>
		/// The two mass-balance streams are the last items in the archive, written after the valve
		/// position, and CloneInternals does not assign them.
		/// </summary>
		private MassBalanceStream mbStreamIn = new MassBalanceStream();
		private MassBalanceStream mbStreamOut = new MassBalanceStream();
		/// <summary>
		/// Reached only through the Performance property; it is not written to the archive, not
		/// cloned and not exported.
		/// </summary>
		private string performance = "";

        /// <summary>
        /// The parameterless constructor creates these collections. The archive constructor leaves
        /// them null, and DeserializeObjectInfo creates a collection only where it needs one.
        /// </summary>
        private ConnectionPointCollection          designPoints;
        private ConnectionPointCollection          controllerPoints;
        /// <summary>
        /// After loading this is a separate object from the entries in dataPoints, because the
        /// archive stores it on its own after the collection.
        /// </summary>
        private DataPoint                          datapt;
        private ConnectionPointCollection          dataPoints;
        
        /// <summary>
        /// Supplies the reactions written to XML and to the design-criteria sheet, and is read only
        /// from archives newer than 1.0.0.6.
        /// </summary>
        private ReactionExtList                    reactionExtList = new ReactionExtList();
        /// <summary>
        /// A fixed label returned by Reactions, while the reaction data itself lives in
        /// reactionExtList.
        /// </summary>
        private string                             reactions = "Reactions";


		//temp
		private TemperatureAndUnit                 temperature = new TemperatureAndUnit();
		//pressure
		private PressureAndUnit                    pressure = new PressureAndUnit();
		
		
		//EnergyBalance
		private eEnergyBalance                     energyBalance = eEnergyBalance.Isothermal;
		//HeatTransferDuty
		private EnergyRateAndUnit                  heatTransferDuty = new EnergyRateAndUnit();
		//HeatLoss
		private EnergyRateAndUnit                  heatLoss = new EnergyRateAndUnit();
		private TemperatureAndUnit                 heatTransferDeltaT = new TemperatureAndUnit();


		//MaterialsofConstruction
		private eVesselMaterialsOfConstruction     materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		/// <summary>
		/// Held only for the ComponentsList property, and neither serialized nor cloned.
		/// </summary>
		private ArrayList                          componentsList = new ArrayList();

        private EnergyLoss heatloss = new EnergyLoss();

		/// <summary>
		/// OnConnectedToPlugPoint matches the names "Inlet" and "Design Point" as strings. Renaming
		/// these points changes which connections mark streams as flow-controlled.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.UpstreamProcessFluidIn, ElementPointPositionType.West, "Inlet");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.DownstreamProcessFluidOut, ElementPointPositionType.East, "Outlet");
		/// <summary>
		/// This one design point object goes into DesignPoints, and into ConnectionPoints when
		/// OnAddToDiagram fills an empty collection. It has the same type as the inlet, so
		/// connecting it also runs the upstream branch of OnConnectedToPlugPoint.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.UpstreamProcessFluidIn, ElementPointPositionType.North, "Design Point");
        /// <summary>
        /// Hidden, so it has no visible spot on the symbol; the constructor places it as the single
        /// entry of ControllerPoints.
        /// </summary>
        private ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.UpstreamProcessFluidIn, ElementPointPositionType.Hidden, "Control Point");

		
		
		//processType
		private int                processUnitID = -1;
		/// <summary>
		/// Holds only the cached value of ProcessType. XML export and both spreadsheet writers read
		/// this field directly, so they see whatever the getter, the setter or the archive last
		/// stored.
		/// </summary>
		private string             processType = "";

		//equipmentTag
		private string             equipmentTag = "";
		
		//equipmentDescription
		private string             equipmentDescription = "";

		//equipmentType
		private string             equipmentType = "";

		//designMode
		private eDesignMode        designMode = eDesignMode.Design;

		//Location of Tag
		private Point2D            pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
		/// <summary>
		/// Created on first use in BuildControlPoints, and the element-point callbacks compare
		/// against it by reference to recognise the tag handle.
		/// </summary>
		private ControlPoint       pTagControlPoint;
		/// <summary>
		/// The tag position measured from the bounding-rectangle centre; centre plus offset gives
		/// pTagControlPointLocation.
		/// </summary>
		private Point2D            pTagControlPointOffset;
		/// <summary>
		/// Starts at 1 and is read from archives only when they are newer than 1.0.0.3.
		/// </summary>
		private int numberOf = 1;

		#endregion

		#region Constructor/Destructor

		//*****************************
		//*****Constructor
		//*****************************
		public Valve()
		{
			//Setup default size and style properties
			MeasurementUnit size = new MeasurementUnit(0.5, MeasurementUnitType.Pixel);
			// Sets the default outline weight to half a pixel before any style is assigned.
			Style.OutlineProperties.Weight = new LineWeight(size);


			#region Design Point
			// Each fresh collection is owned by this element and starts with exactly one default
			// point.
			designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0)
			{
				designPoints.Add(this.designpt);
			}
			#endregion

			#region Controller Point

			// The controller collection holds the same object as the controllerPoint field, so
			// changes to one show in the other until either is replaced.
			controllerPoints = new ConnectionPointCollection(this);
			if (ControllerPoints.Count == 0)
			{
				controllerPoints.Add(controllerPoint);
			}
			#endregion

			// The data point sits on the west side with the downstream-out type, and it is the
			// only entry placed in Datapoints.
			datapt = new DataPoint(ConnectionPointType.DownstreamProcessFluidOut,ElementPointPositionType.West);

			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0)
			{
				this.dataPoints.Add(datapt);
			}
		}

		/// <summary>
		/// Builds the object from an archive. Field initializers still run, but designPoints,
		/// controllerPoints, dataPoints and datapt stay null, because only the parameterless
		/// constructor assigns them.
		/// </summary>
		[Description("Constructor.")]
		protected Valve(StructuredDeserializationArchive archive) : base(archive){}

		#endregion

		#region BaseObject members

		//**************************
		//*****SerializeObjectInfo**
		//**************************
		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Base fields are written first, matching DeserializeObjectInfo, which calls the base
			// before reading anything here.
			base.SerializeObjectInfo(archive);

			// DeserializeObjectInfo compares against this version. To add a field, append its
			// write at the end, raise this number and the one passed to ReadVersion, and guard the
			// new read with a greater-than test on the previous version.
			archive.WriteVersion(2,0,0,7);
			
			//write Temperature
			archive.WriteObject(temperature);
			//write Pressure
			archive.WriteObject(pressure);
			//write EnergyBalance
			archive.Write((int)energyBalance);
			//write DesignMode
			archive.Write((int)designMode);
			
			// The identity and text fields follow in a fixed order, and any reordering misreads
			// every existing archive.
			archive.Write(processUnitID);
			
			archive.Write(equipmentTag);
			
			archive.Write(equipmentDescription);
			
			archive.Write(processType);
			
			//write HeatTransferDuty
			archive.WriteObject(heatTransferDuty);

			//write MaterialsOfConstruction
			archive.Write((int)materialsOfConstruction);
			//DesignPoint
			archive.WriteObject(designpt);

			#region DataPoints
			// A missing collection is written as a count of zero, so the reader always finds a
			// count before the separate data point.
			if (this.dataPoints == null) 
			{
				archive.Write(0);
			}
			else 
			{
				archive.Write(Datapoints.Count);
				for (int i = 0; i < Datapoints.Count; i++) 
				{
					archive.WriteObject(Datapoints[i]);
				}
			}
			#endregion
			//Data Point
			archive.WriteObject(this.datapt);
			#region ControllerPoints
			if (this.controllerPoints == null) 
			{
				archive.Write(0);
			}
			else 
			{
				archive.Write(ControllerPoints.Count);
				for (int i = 0; i < ControllerPoints.Count; i++)
				{
					archive.WriteObject(ControllerPoints[i]);
				}
			}
			#endregion
			// The standalone controller point is written again after the collection, and the
			// reader restores it into the controllerPoint field.
			archive.WriteObject(controllerPoint);

			// Only the tag location is stored, and the offset is rebuilt from it on load.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			// Every field from here on is read only after a test on the archive version, so these
			// writes must keep this exact order.
			archive.WriteObject(heatloss);
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
			archive.WriteObject(valvePosition);
			archive.WriteObject(mbStreamIn);
			archive.WriteObject(mbStreamOut);
		}

		//**************************
		//*****DeserializeObjectInfo**
		//**************************
		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			
			// Base data comes first, in the order SerializeObjectInfo wrote it.
			base.DeserializeObjectInfo(archive);
			int ver = archive.ReadVersion(2,0,0,7);

			// The as casts turn an object of an unexpected type into null instead of throwing.
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;

			// Enums were written as int, so an unknown stored number still casts without error and
			// becomes an unnamed enum value.
			this.energyBalance = (eEnergyBalance)archive.ReadInt32();

			this.designMode = (eDesignMode)archive.ReadInt32();

			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();
			

			this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;

			if(ver < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
			}
			

			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

			#region Design Points
			int collectionCount2 = 0;
			// Older archives also held a counted list of design points. Each point read is
			// appended to the collection and becomes designpt in turn, until the single design
			// point read below replaces the field.
			if(ver < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				//Read dummy design point
				collectionCount2 = archive.ReadInt32();
			
				// The collection is created here only when the archive constructor left it null
				// and at least one point follows. With a count of zero it stays null, and the
				// block below creates it.
				if (this.designPoints == null && collectionCount2 > 0) 
				{
					designPoints = new ConnectionPointCollection(this);
				}
			
				if (designPoints != null) 
				{
					for (int j = 0; j < collectionCount2; j++) 
					{
						designpt = archive.ReadObject() as DesignPoint;
						if (designPoints != null) 
						{
							designPoints.Add(designpt);
						}
					}
				}
			}
			//Read design point
			designpt = archive.ReadObject() as DesignPoint;

			// Current archives do not store this collection. After loading through the archive
			// constructor it is rebuilt holding just the design point read above, and a null
			// design point leaves it empty.
			if (DesignPoints == null)
			{
				designPoints = new ConnectionPointCollection(this);
				if(designpt != null)
				{
					designPoints.Add(designpt);
				}
			}
			#endregion

			#region DataPoints
			// Data points are stored as a count, then that many points appended to the collection,
			// then the separate datapt. A zero count with no existing collection leaves Datapoints
			// null.
			collectionCount2 = 0;
			collectionCount2 = archive.ReadInt32();
			if (this.dataPoints == null && collectionCount2 > 0) 
			{
				dataPoints = new ConnectionPointCollection(this);
			}
			if (dataPoints != null)
			{
				for (int j = 0; j < collectionCount2; j++) 
				{
					datapt = archive.ReadObject() as DataPoint;
					if (dataPoints != null) 
					{
						dataPoints.Add(datapt);
					}
				}
			}
			// This read replaces the datapt set by the loop, so the field ends up as the
			// standalone object rather than the last collection entry.
			datapt = archive.ReadObject() as DataPoint;
			#endregion

			#region ControllerPoints
			// Controller points use the same layout: a count, the items, then a standalone point.
			collectionCount2 = 0;
			collectionCount2 = archive.ReadInt32();
			if (this.controllerPoints == null && collectionCount2 > 0) 
			{
				controllerPoints = new ConnectionPointCollection(this);
			}
			if (controllerPoints != null) 
			{
				for (int j = 0; j < collectionCount2; j++) 
				{
					controllerPoint = archive.ReadObject() as ControllerPoint;
					if (controllerPoints != null) 
					{
						controllerPoints.Add(controllerPoint);
					}
				}
			}
			#endregion
			controllerPoint = archive.ReadObject() as ControllerPoint;
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if (ver == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}

			if (ver > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
			}

			// Each later field is present only when the archive is newer than the version that
			// introduced it; otherwise the default from the field initializer remains.
			if (ver > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				numberOf = archive.ReadInt32();
			}

				
			if (ver > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.equipmentType = archive.ReadString();
			}

			if (ver > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				this.active = archive.ReadBoolean();
			}

			if (ver > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			


			
			// The valve position and the mass-balance streams appear only in archives newer than
			// 2.0.0.6. Older files keep the default position and empty streams.
			if (ver > DottedVersion.BuildVersion(2,0,0,6))
			{
				this.valvePosition = archive.ReadObject() as ValvePosition;
				this.mbStreamIn = archive.ReadObject() as MassBalanceStream;
				this.mbStreamOut = archive.ReadObject() as MassBalanceStream;
			}
		}

		//**************************
		//*****CloneInternals*******
		//**************************
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base copy is made first, and then the fields below are given values from this
			// valve.
			base.CloneInternals(shallowCopy, resetNontransferableData);
			// A copy of another type gets only the base treatment. For a Valve, temperature,
			// pressure, heat duty, style and heat loss are cloned; enums, strings, tag points and
			// the valve position are assigned; NumberOf, Active, the reactions and the streams
			// keep whatever the shallow copy holds. Assignments through properties raise change
			// events on the copy, while direct field writes do not.
			if (!(shallowCopy is Valve)) 
			{
				return;
			}

			(shallowCopy as Valve).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			
			(shallowCopy as Valve).Pressure = (PressureAndUnit)this.Pressure.Clone();
			
			(shallowCopy as Valve).EnergyBalance = this.energyBalance;
			
			(shallowCopy as Valve).designMode = this.designMode;
			
			(shallowCopy as Valve).equipmentTag = this.equipmentTag;
			
			(shallowCopy as Valve).equipmentDescription = this.equipmentDescription;
			
			(shallowCopy as Valve).ProcessType = this.processType;
			
			(shallowCopy as Valve).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as Valve).Style = (Style)Style.Clone();
			(shallowCopy as Valve).EquipmentType = this.equipmentType;
			(shallowCopy as Valve).HeatLoss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as Valve).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as Valve).pTagControlPointOffset = this.pTagControlPointOffset;
			(shallowCopy as Valve).Position = this.valvePosition;
			
		}

		#endregion

		#region Public Properties
		//**************************
		//*****FriendlyTypeName*****
		//**************************
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "Valve";
			}
		}
		//**************************
		//*****Description**********
		//**************************
		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "Valve";
			}
		}
		#endregion Properties


		#region Element Group
		//**************************
		//*****Text*****
		//**************************
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public string Text
		{
			get
			{
				return base.Text;
			}
			// Like the other appearance setters here, it acts only on a real change: it raises the
			// changing event, stores the value, invalidates for a repaint, then raises the changed
			// event.
			set
			{
				if (base.Text != value )
				{
					this.RaisePropertyChangingEvent("Text", false);   
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);    
				}
			}
		}
		//**************************
		//*****DrawAsBlock*****
		//**************************
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get
			{
				return drawAsBlock;
			}
			set
			{
				if (this.drawAsBlock != value )
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");   
					drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");    
				}
			}
		}
		//**************************
		//*****Visible*****
		//**************************
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible != value )
				{
					this.RaisePropertyChangingEvent("Visible", false);   
					base.Visible = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);    
				}
			}
		}
		//**************************
		//*****Style*****
		//**************************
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
				if (this.Style != value )
				{
					this.RaisePropertyChangingEvent("Style", true);   
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);    
				}
			}
		}
		//**************************
		//*****Layers*****
		//**************************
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
		//**************************
		//*****Size*****
		//**************************
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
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
		//**************************
		//*****Opacity*****
		//**************************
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
				if (base.Opacity != value )
				{
					this.RaisePropertyChangingEvent("Opacity", false);   
					base.Opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);    
				}
			}
		}
		//**************************
		//*****Pinpoint*****
		//**************************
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
					this.RaisePropertyChangingEvent("Pinpoint", false);     
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false); 
				}
			}
		}
		
		//**************************
		//*****ConnectionPoints*****
		//**************************
        [CycadElement]
		[Description("Sets the values for the Connection Points.")]
		[Category("Process Unit")]
		[InvalidateOnChangedAttribute(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}

		#endregion
		
		#region Process Unit Group
		//**************************
		//*****NumberOf*****
		//**************************
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			// Raises the change events even when the value is the same, and does not invalidate,
			// since DrawShape and DrawText do not draw the count.
			set
			{
				this.RaisePropertyChangingEvent("NumberOf", false);   
				numberOf = value;
				this.RaisePropertyChangedEvent("NumberOf", false); 
			}
		}
		//**************************
		//*****DesignPoint*****
		//**************************
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return designpt;
			}
			// Replaces only the field, without events. The old point stays in DesignPoints and
			// ConnectionPoints, and the next save writes this new object.
			set
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}
		//**************************
		//*****DesignPoints*****
		//**************************
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get
			{
				return this.designPoints;
			}
			// Swaps the collection without events. SerializeObjectInfo writes only designpt, never
			// this collection.
			set
			{
				if (designPoints != value)
				{
					this.designPoints = value;
				}
			}
		}

		//**************************
		//*****ControllerPoints*****
		//**************************
		[Category("Process Unit")]
		public ConnectionPointCollection ControllerPoints
		{
			get
			{
				return controllerPoints;
			}
			// No events are raised, and whatever collection is set here is the one
			// SerializeObjectInfo counts and writes.
			set
			{
				if (controllerPoints != value)
				{
					controllerPoints = value;
				}
			}
		}
		//**************************
		//*****ControllerPoint*****
		//**************************
		[Browsable(false)]
		public ControllerPoint ControllerPoint
		{
			get
			{
				return this.controllerPoint;
			}
			set
			{
				if (controllerPoint != value)
				{
					this.controllerPoint = value;
				}
			}
		}

		#endregion

		#region IDataPointContainer Members
		//**************************
		//*****Datapoints*****
		//**************************

		[Category("Process Unit")]
		public ConnectionPointCollection Datapoints
		{
			get
			{
				return this.dataPoints;
			}
			// Setting null is allowed; SerializeObjectInfo then writes a count of zero for the
			// data points.
			set
			{
				if (dataPoints != value)
				{
					this.dataPoints = value;
				}
			}
		}

		#endregion IDataPointContainer Members

		//**************************
		//*****Datapoint*****
		//**************************
		[Browsable(false)]
		public DataPoint Datapoint
		{
			get
			{
				return this.datapt;
			}
			set
			{
				if (datapt != value)
				{
					this.datapt = value;
				}
			}
		}

		#region Calculations
		//**************************
		//*****Position*****
		//**************************
		[Category("Calculation")]
		[CycadElement]
		public ValvePosition Position
		{
			get
			{
				return valvePosition;
			}
			set
			{
				if (this.valvePosition != value)
				{
					this.RaisePropertyChangingEvent("Valve Position");   
					valvePosition = value;
					this.RaisePropertyChangedEvent("Valve Position"); 
				}
			}
		}
		//**************************
		//*****MBStreamIn*****
		//**************************
		public MassBalanceStream MBStreamIn
		{
			get
			{
				return mbStreamIn;
			}
			// Set without events or invalidation, and the stream is saved with the archive.
			set
			{
				mbStreamIn = value;
			}
		}
		//**************************
		//*****MBStreamOut*****
		//**************************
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
		//**************************
		//*****Performance*****
		//**************************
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
		#region EnergyBalanceProperties
		
		//**************************
		//*****HeatLoss*****
		//**************************
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyLoss HeatLoss
		{
			get
			{

				return heatloss;
			}
			// Replaces the heatloss EnergyLoss that the archive, clone and XML export read,
			// raising events only when a different value is assigned.
			set
			{
				if (heatloss != value)
				{
					this.RaisePropertyChangingEvent("HeatLoss");   
					heatloss = value;
					this.RaisePropertyChangedEvent("HeatLoss"); 
				}
			}
		}
		#endregion
		#region ProcessUnit
		//**************************
		//*****ComponentsList*****
		//**************************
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
		#endregion
		//**************************
		//*****Active*****
		//**************************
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
					this.RaisePropertyChangingEvent("Active");
					active = value;
					this.RaisePropertyChangedEvent("Active");
				}
			}
		}
		//**************************
		//*****Reaction*****
		//**************************
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			// Always returns the fixed label. The attached UIReactionEventEditor is how the
			// property grid reaches the reactions, which are held in ReactionList.
			get
			{
				return reactions;
			}
		}
		//**************************
		//*****ReactionList*****
		//**************************
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				return reactionExtList;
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
		#region ProcessUnitGroup
		//**************************
		//*****ProcessUnitID*****
		//**************************		
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
		public int ProcessUnitID
		{
			get
			{
				return processUnitID;
			}
			// ReadOnly affects only the property grid; code can still assign the value here,
			// silently and without events.
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}

			}
		}

		//**************************
		//*****ProcessType*****
		//**************************
		
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			// Derives the type from the second dot-separated token of ToString(). For
			// "DorvoTec.Valve" this gives "Valve". A string with no dot throws
			// IndexOutOfRangeException, and the value set through the setter is overwritten on
			// every read.
			get
			{
				string str = ToString();
				
				string[] strToken = { "", "" };
                strToken = str.Split('.');
				processType = strToken[1];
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
	
		//**************************
		//*****EquipmentTag*****
		//**************************
		
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return equipmentTag;
			}
			// A changed tag invalidates the element because DrawText draws it, but no property
			// event is raised.
			set
			{
				if (equipmentTag != value)
				{
					equipmentTag = value;
					this.Invalidate();
				}

			}
		}

		//**************************
		//*****EquipmentDescription*****
		//**************************
		
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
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
					this.Invalidate();
				}

			}
		}
		//**************************
		//*****EquipmentType*****
		//**************************
		
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return this.equipmentType;
			}
			// This value is also the Type cell in both spreadsheet writers, which fill it from
			// processType when it is empty.
			set
			{
				if (this.equipmentType != value)
				{
					this.equipmentType = value;
					this.Invalidate();
				}

			}
		}
		//**************************
		//*****EquipmentTagControlPoint*****
		//**************************
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			// The change is wrapped in both property and size/position events under the name
			// "pTagControlPoint". The offset is not updated here, so a caller that wants the tag
			// to follow later moves must also set pTagControlPointOffset, as
			// MoveElementPointCallback does.
			set
			{
				Point2D newLocation = value;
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
		#endregion

		#region Element members

		//**************************
		//*****BuildControlPoints*****
		//**************************
		protected override ControlPointCollection BuildControlPoints()
		{
			// Starts from the base handles and appends the tag handle to them.
			ControlPointCollection controlPoints = base.BuildControlPoints();

			// The tag handle is created only once. Later rebuilds add it again to the collection
			// the base returns.
			if (pTagControlPoint == null)
			{
				// The handle holds no position of its own; GetElementPointLocationCallback reports
				// pTagControlPointLocation for it.
				pTagControlPoint = new ControlPoint(ElementPointPositionType.EquipmentTag, Point2DExtended.Empty );
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(pTagControlPoint);
		
			return controlPoints;
		}

		#endregion

		#region Element members
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Claims the tag handle for the location and move callbacks below, and passes every
			// other point to the base.
			if( elementPoint == pTagControlPoint )
				return true;

			return base.GetElementPointCallbackSupported (elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if( elementPoint == pTagControlPoint )
			{
				return pTagControlPointLocation;
			}
			return base.GetElementPointLocationCallback (elementPoint);
	
		}


		/// <summary>
		/// Allows any point to move and never adjusts the offset, so every requested drag is
		/// accepted as it is.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			// Only the tag handle is handled, and moves of other points are neither applied here
			// nor passed to the base. For example, with the centre at (2, 2) in and the tag at (2,
			// 2.3), a drag of (0.4, -0.1) gives location (2.4, 2.2) and offset (0.4, 0.2).
			if( elementPoint == pTagControlPoint )
			{
				Point2D newLocation = this.EquipmentTagControlPoint;
				newLocation.Offset(offset);
				pTagControlPointOffset.X = newLocation.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = newLocation.Y - this.BoundingRectangle.Center.Y;
                

				// Goes through the property so change events fire; the offset is already stored,
				// so later moves and resizes keep the tag at this spot relative to the centre.
				EquipmentTagControlPoint = newLocation;
			}
		}

		//**************************
		//*****OnAddToDiagram*****
		//**************************
		/// <summary>
		/// Called when the element is added to the diagram.
		/// </summary>
		/// <param name="document">Document object that represents the diagram.</param>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);

			// Points are added only to an empty collection, so a valve that already has connection
			// points keeps them and does not gain duplicates.
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(designpt);
			}
			Point2D center = this.BoundingRectangle.Center;
			// Pushes a tag not yet placed 0.75 of the height below the centre. For example, a
			// 0.25 in tall symbol puts the tag 0.1875 in lower. A placed tag keeps its offset.
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = ((this.BoundingRectangle.Height / 2) * 1.5);
			// The tag location is the centre plus the offset. With the centre at (3, 1) in and an
			// offset of (0, 0.1875), the tag lands at (3, 1.1875).
			center.Offset(pTagControlPointOffset);
			pTagControlPointLocation = center;
			PositionConnectionPoints();
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);
			// A size still in pixels (not sized yet) is replaced by the fixed default of 0.75 in by 0.25 in.
			if(this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				// Writing base.Size skips the Size property, so no property events are raised for
				// this default.
				base.Size = new Size2D(new MeasurementUnit(0.75, MeasurementUnitType.Inch), new MeasurementUnit(0.25, MeasurementUnitType.Inch));
			}
			// After each size or position change the tag is placed at the new centre plus the
			// stored offset, so it travels with the symbol. Moving the centre from (3, 1) to (4,
			// 2) with offset (0, 0.1875) puts the tag at (4, 2.1875).
			Point2D center = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			center.X = center.X + this.pTagControlPointOffset.X;
			center.Y = center.Y + this.pTagControlPointOffset.Y;
			pTagControlPointLocation = center;
		}


		//**************************
		//*****PositionConnectionPoints*****
		//**************************
		private void PositionConnectionPoints()
		{
		}

		#endregion

		#region MassBalanceResults
		//**************************
		//*****DesignMode*****
		//**************************
		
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
				// Changes silently, with no events and no invalidation.
				if (this.designMode != value)
				{
					this.designMode = value;
				}

			}
		}
		
		//**************************
		//*****MaterialOfConstruction*****
		//**************************
		
		[Category("Vessel")]
		[Description("Valve vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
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

		#endregion

		#region Temperature/Pressure Datasheet


		//**************************
		//*****Temperature*****
		//**************************
		[Category("Operating Conditions")]
		[Description("Valve Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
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
					this.RaisePropertyChangingEvent("Temperature", true);   
					this.temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);


				}

			}
		}
		//**************************
		//*****Pressure*****
		//**************************
		[Category("Operating Conditions")]
		[Description("Valve Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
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
					this.RaisePropertyChangingEvent("Pressure", true);   
					this.pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);


				}

			}
		}
		//**************************
		//*****EnergyBalance*****
		//**************************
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
		//**************************
		//*****HeatTransferDuty*****
		//**************************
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
		#endregion
		#region Drawing

		//**************************
		//*****DrawShape*****
		//**************************
		/// <summary>
		/// Draws the shape of the element on the diagram.
		/// </summary>
		/// <param name="engine">Render engine used for drawing.</param>
		protected override void DrawShape(IRenderEngine engine)
		{
			// The four corners are taken from the bounding rectangle, in world units.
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
	
			// The lines run from top-left to bottom-right, up to top-right, across to bottom-left
			// and back up to top-left. The closed outline therefore crosses at the centre and
			// forms two triangles that meet point to point.
			Line line1 = new Line(topLeft, bottomRight);
			Line line2 = new Line(bottomRight, topRight);
			Line line3 = new Line(topRight, bottomLeft);
			Line line4 = new Line(bottomLeft, topLeft);

			Polyspline triangle = new Polyspline();
			
			triangle.AddToTail(line1);
			triangle.AddToTail(line2);
			triangle.AddToTail(line3);
			triangle.AddToTail(line4);
			triangle.CloseFigure(engine);

			// The fill is drawn before the outline so the stroke sits on top.
			Rendering.FillGeometryPrimitive(engine, triangle);
			Rendering.DrawGeometryPrimitive(engine, triangle);
		}

		//******************************
		//*****DrawText*****
		//******************************
		/// <summary>
		/// Draws the text of the element on the diagram.
		/// </summary>
		/// <param name="engine">Render engine used for drawing.</param>
		protected override void DrawText(IRenderEngine engine)
		{
			// A tag that is empty or a single space draws nothing; other whitespace, such as two
			// spaces, still goes through RotateTag.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				this.RotateTag(engine);
			}
		}

		private void RotateTag(IRenderEngine engine)
		{
			// The temporary style and the copied font are disposed by the using blocks, and the
			// text settings are applied to them rather than to the element's own style.
			using (Style tempStyle1 = new Style())
			{
				tempStyle1.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				tempStyle1.TextProperties.HorizontalAlignment = StringAlignment.Near;
				tempStyle1.OutlineProperties.Weight = LineWeight.Thin;
				using (Font tempFont1 = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					tempStyle1.TextProperties.Font = tempFont1;
					engine.Graphics.SetStyle(tempStyle1);
					IRenderGraphics graphics = engine.Graphics;
					ParagraphText frontText = new ParagraphText("equipmentTag", Rectangle2D.Empty);
					frontText.Text = this.equipmentTag;
					Size2D size = Rendering.MeasureString(engine, this.equipmentTag);
					// The box is centred on the tag control point. A tag measuring 0.6 by 0.2 in
					// at point (2, 3) gets a box from (1.7, 2.9) to (2.3, 3.1).
					frontText.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - (size.Width / 2), this.EquipmentTagControlPoint.Y - (size.Height / 2), size.Width, size.Height);
					
					// The angle is zero degrees, so the transform built below turns the text by
					// nothing around the box centre in page coordinates.
					Angle angle = new Angle(0, AngleUnitType.Degree);
					// The graphics state is saved before the transform and outline weight change
					// and restored after drawing, so those settings do not carry over to later
					// drawing.
					IRenderGraphicsState state = graphics.SaveState();
					TransformOperationQueue q = new TransformOperationQueue();
					Point2D center = new Point2D();
					if (frontText != null)
					{
						center = CoordinateConverter.WorldToPage(this, frontText.BoundingRectangle.Center);
					}
					if (frontText == null)
					{
						return;
					}
					q.Enqueue(new TransformRotate(angle, center));
					graphics.Transform = q.GetCompositeMatrix(graphics.UnitType);
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit((double)0.5, MeasurementUnitType.Pixel));
					// The text fill and then its box outline are converted to page coordinates and
					// rendered, which draws the tag inside a thin frame.
					CoordinateConverter.WorldToPage(this, (IGeometryPrimitive)frontText).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, frontText.BoundingRectangle).RenderOutline(graphics);
					graphics.RestoreState(state);
				}
			}
		}


		//**************************
		//*****GetConnectedUnit*****
		//**************************
		private Element GetConnectedUnit()
		{
			
			SimpleElementCollection collectionOfConnectedElements;
			Element elementOut = null;
			collectionOfConnectedElements = new SimpleElementCollection();
			// Walks the elements connected forward from this valve and keeps only process units
			// whose ToString has "BatchReactor" as its second dot-separated token; if none
			// matches, the result is null.
			collectionOfConnectedElements = this.GetConnectedElements(ConnectionFlow.Forward, false);
			for (int i = 0; i < collectionOfConnectedElements.Count; i++)
			{
				if (collectionOfConnectedElements[i] is DorvoTec.IProcessUnit)
				{
					string[] strToken = { "", "" };
					strToken = ((DorvoTec.IProcessUnit)collectionOfConnectedElements[i]).ToString().Split('.');
					// Later matches overwrite earlier ones, so with two reactors downstream the
					// one later in the collection is returned.
					if (strToken[1] == "BatchReactor")
					{
						elementOut = collectionOfConnectedElements[i];
					}
				}
			}
			return elementOut;
		}

		#endregion
		#region XML

		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// The list is created in the owner document of node so it can be appended to node at
			// the end.
			XmlElement xmlParameterList = node.OwnerDocument.CreateElement("ParameterList");

			CycadXml helper = new CycadXml();
			
			helper.AppendXmlNode(xmlParameterList, "EquipmentTag", this.equipmentTag);
			helper.AppendXmlNode(xmlParameterList, "Type", this.processType);

			helper.AppendXmlParameterNode(xmlParameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			helper.AppendXmlParameterNode(xmlParameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			// The energy balance is written twice: here directly in ParameterList, and again
			// inside EnergyBalanceList below.
			helper.AppendXmlParameterNode(xmlParameterList, "Energy Balance", this.energyBalance.ToString(),"");

			XmlElement xmlEnergyBalanceNode;
			xmlEnergyBalanceNode = xmlParameterList.OwnerDocument.CreateElement("EnergyBalanceList");
			helper.AppendXmlParameterNode(xmlEnergyBalanceNode, "Energy Balance", this.energyBalance.ToString(), "");

			helper.AppendXmlParameterNode(xmlEnergyBalanceNode, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

			

			// A fresh EnergyLoss serves only to call XmlHeatLoss, which writes this valve's
			// heatloss into the energy-balance list.
			EnergyLoss helperNLE = new EnergyLoss();
			helperNLE.XmlHeatLoss(this.heatloss, xmlEnergyBalanceNode);

			// The energy-balance list goes in before the reactions and the valve position, which
			// fixes the child order of ParameterList.
			xmlParameterList.AppendChild(xmlEnergyBalanceNode);


            
            
            
			this.reactionExtList.XmlWriteReactions(xmlParameterList);
		

			this.valvePosition.XmlWriteValvePosition(xmlParameterList);
			
			// Nothing is added to node until the whole list is built.
			node.AppendChild(xmlParameterList);
		
		}
		#endregion
		#region Equipment Lists

		//**************************
		//*****Valve Equipment List*****
		//**************************
		public int EquipmentList(int row, int col, SheetView shv)
		{
			// Writes one row, starting one column to the right of col. With col = 0 the cells are:
			// type 1, temperature 3, pressure 4, volume 5, design volume 6, materials 7, mass to
			// 8, mass from 9, their difference 10 and heat duty 11, with column 2 left empty.
			int colEquipment = col;
			int rowEquipment = row;
			colEquipment ++;
			// An empty equipment type is filled from the cached processType and kept, so later
			// saves and exports also see the filled value.
			if (equipmentType == "")
			{
				equipmentType = this.processType;
			}
			shv.Cells[rowEquipment, colEquipment].Text = equipmentType;
			colEquipment ++;
			colEquipment ++;

			shv.Cells[rowEquipment, colEquipment].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			colEquipment++;
			shv.Cells[rowEquipment, colEquipment].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			colEquipment++;
			shv.Cells[rowEquipment, colEquipment].Text = this.VolumeToUnit();
			colEquipment++;
			shv.Cells[rowEquipment, colEquipment].Text = this.VolumeDesignToUnit();
			colEquipment++;
			
			shv.Cells[rowEquipment, colEquipment].Text = this.MaterialsOfConstruction.ToString();

			double mass = 0;
			double moleMass = 0;
			// The mass cells hold numeric values shown to four decimal places, while the other
			// cells hold preformatted text.
			NumberCellType type = new NumberCellType();
			type.DecimalPlaces = 4;
			colEquipment++;
			mass = MassToUnit();
			shv.Cells[rowEquipment, colEquipment].Value = MassToUnit();
			shv.Cells[rowEquipment, colEquipment].CellType = type;

			colEquipment++;
			moleMass = MassFromUnit();
			shv.Cells[rowEquipment, colEquipment].Value = moleMass;
			shv.Cells[rowEquipment, colEquipment].CellType = type;
			colEquipment++;
			// The difference is mass from minus mass to, so 12.5 from and 12.0 to shows 0.5000.
			shv.Cells[rowEquipment, colEquipment].Value = (moleMass-mass);
			shv.Cells[rowEquipment, colEquipment].CellType = type;
			colEquipment++;
			shv.Cells[rowEquipment, colEquipment].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			// The row is returned unchanged, because this writer fills a single row.
			return rowEquipment;
		}

		private double MassToUnit()
		{
			
			// Each of these helpers builds a fresh MassAndEnergyFlowsProcessUnit and asks it for
			// this valve's figure.
			MassAndEnergyFlowsProcessUnit helper = new MassAndEnergyFlowsProcessUnit();
			return helper.MassToUnit((Custom2DElement)this);
		}
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit helper = new MassAndEnergyFlowsProcessUnit();
			return helper.MassFromUnit(this);	
		}
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit helperUnits = new MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			// The pattern becomes "{0:f2}", so 3.14159 is shown as 3.14, followed by a comma, a
			// space and the volume unit string.
			string formatString = "{0:f"+decimalPlaces.ToString()+"}";
			double val = helperUnits.VolumeToUnit(this);
			string unitString = helperUnits.ProcessStreamVolumeUnits();
			return string.Format(formatString, val) +", "+ unitString;
		}
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit helperUnits = new MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string formatString = "{0:f"+decimalPlaces.ToString()+"}";
			double val = helperUnits.VolumeDesignToUnit(this);
			string unitString = helperUnits.ProcessStreamVolumeUnits();
			return string.Format(formatString, val) +", "+ unitString;
		}
		#endregion
		#region ProcessDesignCriteria
		
		//*****************************
		//*****ProcessDesignCriteria****
		//*****************************
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			// From a start row r the layout is: Equipment header at r+2, Type r+3, Number of units
			// r+4, materials r+5, Operating Conditions header r+7, Temperature r+8, Pressure r+9
			// and Mass Balance header r+11. Labels go in column 1, values in column 3 and units in
			// column 4.
			int rowEquipment = 0;
			rowEquipment = row;
			rowEquipment ++;
			rowEquipment ++;
			// Each section header gets a new underlined 8-point Segoe UI font.
			pdc.Cells[rowEquipment, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowEquipment, 1].Text = "Equipment";
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Text = "Type";
			// As in EquipmentList, an empty type is filled from processType and the filled value
			// stays in the field.
			if (equipmentType == "")
			{
				equipmentType = this.processType;
			}
			pdc.Cells[rowEquipment, 3].Text = equipmentType;
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Text = "Number of units";
			pdc.Cells[rowEquipment, 3].Text = this.numberOf.ToString();
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Text = "Materials Of Construction";
			pdc.Cells[rowEquipment, 3].Text = this.materialsOfConstruction.ToString();
			rowEquipment ++;
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowEquipment, 1].Text = "Operating Conditions";
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Text = "Temperature";
			pdc.Cells[rowEquipment, 3].Text = this.Temperature.Temperature;
			pdc.Cells[rowEquipment, 4].Text = this.Temperature.Unit;
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Text = "Pressure";
			pdc.Cells[rowEquipment, 3].Text = this.Pressure.Pressure;
			pdc.Cells[rowEquipment, 4].Text = this.Pressure.Unit;
			rowEquipment ++;
			rowEquipment ++;
			pdc.Cells[rowEquipment, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowEquipment, 1].Text = "Mass Balance";
			rowEquipment ++;
			// Right-aligns columns 3 and 4 from row r through r+12, which is the row where the
			// reactions begin.
			for (int k = row; k <= rowEquipment; k ++)
			{
				pdc.Cells[k, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[k, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}
			ArrayList tempList = new ArrayList();
			foreach (Reaction curr in this.reactionExtList.ReactionList)
			{
				tempList.Add(curr);
			}
			// The reaction writer starts at r+12 and returns a row, and one more row is added so
			// the next unit starts below it. If the writer returns its start row unchanged, the
			// method returns r+13.
			rowEquipment = this.reactionExtList.WriteReactionsPDC(rowEquipment, pdc, this.reactionExtList.ReactionList);
			
			rowEquipment ++;
			return rowEquipment;
		}
		#endregion
		#region ElementEdit
		//*****************************
		//*****CanEditText()****
		//*****************************
        /// <summary>
        /// Indicates if the text can be edited.
        /// </summary>
        /// <returns>Returns TRUE of the symbol can be edited.</returns>
        public override bool CanEditText()
		{
			// Editing text directly on the symbol is refused, so text changes go through the Text
			// and equipment properties.
			return false;
		}

		#endregion
		
		#region Connection Points
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			// Base handling runs first, then stream flags and styling are adjusted; a null plug
			// point changes nothing further.
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);
			if (plugPoint != null)
			{
				// Inlet and Design Point share the upstream-in type, so this branch runs for
				// either. Whichever side connects second marks the stream: a design connector
				// arriving marks the stream already on Inlet, and an arriving stream marks itself
				// when Design Point already has a connection.
				if(connectionPoint.Type == ConnectionPointType.UpstreamProcessFluidIn)
				{
					if(plugPoint.Owner is DesignConnector)
					{
						DesignConnector connect = (DesignConnector)plugPoint.Owner;
						foreach(ConnectionPoint cp1 in this.ConnectionPoints)
						{
							// Only the first connection on Inlet is used. Its owner is cast
							// directly to ProcessStream, which throws if some other element owns
							// it.
							if(cp1.Name == "Inlet" && cp1.Connections.Count >0)
							{
								((ProcessStream)cp1.Connections[0].Owner).SetFlow.Control = true;
							}

						}
					}
					else if(plugPoint.Owner is ProcessStream)
					{
						foreach(ConnectionPoint cp1 in this.ConnectionPoints)
						{
							if(cp1.Name == "Design Point" && cp1.Connections.Count > 0)
							{
								((ProcessStream)plugPoint.Owner).SetFlow.Control = true;
							}
						}
					}

				}
				//add for batch charging
				if(connectionPoint.Name == "Charge In")
				{
					// Charge points colour the attached element's outline medium orchid, and a
					// process stream also gets the matching description.
					plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
					if (plugPoint.Owner is ProcessStream)
					{
						((ProcessStream)(plugPoint.Owner)).ProcessStreamDescription = "Charge In";
					}
					
				}
				if(connectionPoint.Name == "Charge Out")
				{
					plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
					if (plugPoint.Owner is ProcessStream)
					{
						((ProcessStream)(plugPoint.Owner)).ProcessStreamDescription = "Charge Out";
					}
					
				}
				
			}
		}
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);


			// Every disconnect resets the element's outline to black, whatever the point; only the
			// charge points also clear the stream description.
			plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
			if(connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
			{
			
				if (plugPoint.Owner is ProcessStream)
				{
					((ProcessStream)(plugPoint.Owner)).ProcessStreamDescription = "";
				}
			}
		}

		#endregion
	}
}
