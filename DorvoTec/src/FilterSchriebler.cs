/*
 * Models a filter as a process unit on a drawing. It keeps the unit's design inputs: cake
 * moisture, wash water ratio, washing efficiency, suspended solids, area, operating conditions,
 * energy balance and reactions. It saves and restores them through a versioned archive, draws
 * itself, and writes its data to XML and to spreadsheet sheets. SerializeObjectInfo and
 * DeserializeObjectInfo must handle fields in the same order, and each later field is read only
 * when the archive's stamp is above a threshold. The tag label's place is kept as an offset from
 * the bounding rectangle's centre: OnAddToDiagram seeds it, MoveElementPointCallback changes it,
 * and OnSizePositionChanged and deserialization turn it back into the location DrawText draws at.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using DorvoTec;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using System.Runtime.InteropServices;

namespace DorvoTec
{
	/// <summary>
	/// Class that defines a Filter element
	/// </summary>
	[CustomElementType("FilterSchriebler", "Jordan", "Old Library"),
	Description("FilterSchriebler"),
	TypeConverter(typeof(CycadElementTypeConverter)),
	CycadElement("ProcessUnit")]
	public class FilterSchriebler : Custom2DElement, IProcessUnit, IProcessUnitResults, IDesignPointContainer
	{
        #region Class Data
        /// <summary>
        /// Chooses between the two branches of DrawShape: a filled block with Text centred in it,
        /// or the framed symbol with vertical lines.
        /// </summary>
        private bool drawAsBlock;        
		private bool active=true; 
		/// <summary>
		/// Supplies the reaction entries written by XmlProcessUnit and ProcessDesignCriteria; it is
		/// the last item written to the archive and is deep-copied in CloneInternals.
		/// </summary>
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Never changes in this class; it is the value shown for the Reactions property, which
		/// carries the reaction editor attribute.
		/// </summary>
		private string reactions = "Reactions";
		/// <summary>
		/// Stored in the archive as an Int16 and restored with a cast after ReadInt32.
		/// </summary>
		private eDesignMode designMode = eDesignMode.Design;
		private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
		/// <summary>
		/// A value of zero leaves the Wash Water Ratio row out of ProcessDesignCriteria.
		/// </summary>
		private double washWaterRatio;
		private ValueAndPercentage washingEfficiency = new ValueAndPercentage();
		/// <summary>
		/// Written to the design criteria sheet with the fixed unit text "ppm".
		/// </summary>
		private double suspendedSolids;
		/// <summary>
		/// Holds the ProcessStreamID of a ProcessStream plugged into an output named "Solids Out",
		/// and goes back to -1 when an output named "Solids" is disconnected; it is saved and
		/// restored with the element.
		/// </summary>
		private int streamOut; 
		/// <summary>
		/// The five stream points are built with the element but are attached to ConnectionPoints
		/// only by OnAddToDiagram.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Feed");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Wash Water");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Filtrate");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Cake");
		private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Wash");
		/// <summary>
		/// Created in both constructors around designpt; designpt is also added to ConnectionPoints
		/// in OnAddToDiagram, so the same point sits in both collections.
		/// </summary>
		private ConnectionPointCollection designPoints;
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Design Point");
		/// <summary>
		/// Stays -1 until something assigns an ID; the ProcessUnitID setter raises no change
		/// events.
		/// </summary>
		private int processUnitID = -1;		
		private string equipmentTag = "";		
		private string equipmentDescription = "";
		private string equipmentType="";
		/// <summary>
		/// Held by reference only; the ComponentsList setter swaps the list without events, and the
		/// list is neither written to the archive nor set in CloneInternals.
		/// </summary>
		ArrayList componentsList=new ArrayList();									
		/// <summary>
		/// Overwritten every time the ProcessType getter runs, and used by both sheet writers as
		/// the fallback for an empty equipmentType.
		/// </summary>
		private string processType = "";		
		private AreaAndUnit area = new AreaAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();		
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		/// <summary>
		/// Written by EquipmentList as the last column and listed as "Heat Duty" in the XML energy
		/// balance.
		/// </summary>
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		/// <summary>
		/// The heat loss that is saved, cloned, exposed as HeatLoss and written to XML through
		/// EnergyLoss.XmlHeatLoss.
		/// </summary>
		private EnergyLoss heatloss=new EnergyLoss();
		/// <summary>
		/// Created lazily by BuildControlPoints; the element point callbacks recognise it by
		/// comparing references.
		/// </summary>
		private ControlPoint pTagControlPoint; 
		/// <summary>
		/// Starting tag location; OnAddToDiagram and OnSizePositionChanged replace it with the
		/// centre plus pTagControlPointOffset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D (0.5, 0.5, MeasurementUnitType.Foot);
		/// <summary>
		/// Tag offset from the bounding rectangle's centre. While it still equals a default
		/// Point2D, OnAddToDiagram treats it as unset and pushes the tag below the centre.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// Number of units the symbol stands for; printed on the design criteria sheet and saved
		/// only in archives stamped above 1.0.0.4.
		/// </summary>
		private int numberOf = 1;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public FilterSchriebler ()
		{
			// Gives the symbol a 0.75-pixel outline; the archive constructor sets the same weight.
			MeasurementUnit lineWeight = new MeasurementUnit(0.75, MeasurementUnitType.Pixel);
			Style.OutlineProperties.Weight = new LineWeight(lineWeight);
			// Builds a fresh design-point collection that holds only designpt.
			designPoints = new ConnectionPointCollection(this);
			designPoints.Add(designpt);
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Restores the element from an archive, with the base constructor reading the base data.
		/// The line weight and the design-point collection are set again here because
		/// DeserializeObjectInfo reads neither.
		/// </summary>
		[Description("Constructor.")]
		protected FilterSchriebler(StructuredDeserializationArchive archive) : base(archive)
		{
			MeasurementUnit lineWeight = new MeasurementUnit(0.75, MeasurementUnitType.Pixel);
			Style.OutlineProperties.Weight = new LineWeight(lineWeight);
			designPoints = new ConnectionPointCollection(this);

			// Checks through DesignPoints, which returns the collection created on the line above.
			if(DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}
        
		/// <summary>
		/// Serialize the data for this object.
		/// </summary>
		/// <param name="archive">The structured serialization archive for writing.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Base data goes first, and DeserializeObjectInfo also reads the base part first, so
			// the two orders line up.
			base.SerializeObjectInfo (archive);
			
			// Every version gate in DeserializeObjectInfo compares against this stamp. New fields
			// are appended at the end, so an older archive stops before the fields it never held.
			archive.WriteVersion(2, 0, 0, 9);     
			//Write ID
			archive.Write(processUnitID);
			// Objects are written with WriteObject and read back with ReadObject and an as-cast,
			// so an object of another type reads as null.
			archive.WriteObject(this.cakeMoisture);
			archive.Write(this.streamOut);
			archive.Write(this.washWaterRatio);
			archive.WriteObject(this.washingEfficiency);
			archive.Write(this.suspendedSolids);
			// Only the tag location is stored; the offset is rebuilt from it and the centre on
			// load.
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			//New with 1.1.1
			archive.WriteObject(this.area);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);			
			// Enum values go out as Int16; the reader casts them back after ReadInt32.
			archive.Write((Int16)(this.energyBalance));
			archive.WriteObject(this.heatTransferDuty);		
			
			//new with 11.1.1, version 1.1.1
			archive.Write(equipmentTag);
			// From here on, the writes follow the reader's gates in order: heatloss, designMode,
			// numberOf, materials, drawAsBlock, equipmentType, active and reactionExtList. A new
			// field must be written last here and read last there under a new gate.
			archive.Write(equipmentDescription);			

			//new with 11.1.3, version 1.1.3
			archive.WriteObject(heatloss);

			//new with 11.1.4, version 1.1.4
			archive.Write((Int16)(designMode));
			
			//new with 11.1.5, version 1.1.5
			archive.Write(numberOf);
		
			//new with 11.1.5, version 1.1.5
			archive.Write((Int16)(materialsOfConstruction));

			//new with 11.1.6, version 1.1.6
			archive.Write(drawAsBlock);

			//new with 11.1.7, version 1.1.7
			archive.Write(equipmentType);

			//new with 11.1.7, version 1.1.8
			archive.Write(this.active);

			//new with 11.1.9, version 1.1.8
			archive.WriteObject(this.reactionExtList);
		}

		/// <summary>
		/// Deserialize the data for this object.
		/// </summary>
		/// <param name="archive">The structured serialization archive for reading.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
			{
			base.DeserializeObjectInfo (archive);
			
			// The archive's stamp, compared below with DottedVersion.BuildVersion values; each
			// block reads its fields only when the stamp is above its threshold.
			int version = archive.ReadVersion(2, 0, 0, 9);

			//Read ID
			processUnitID = archive.ReadInt32();
			// ReadObject with as: a value of another type leaves the field null instead of
			// throwing.
			this.cakeMoisture = archive.ReadObject() as ValueAndPercentage;
			this.streamOut = archive.ReadInt32();
			this.washWaterRatio = archive.ReadDouble();
			this.washingEfficiency = archive.ReadObject() as ValueAndPercentage;
			this.suspendedSolids = archive.ReadDouble();
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

			//new with 11.1.1
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
				{
				this.area = archive.ReadObject() as AreaAndUnit;
				this.temperature = archive.ReadObject() as TemperatureAndUnit;
				this.pressure = archive.ReadObject() as PressureAndUnit;				
				this.energyBalance = (eEnergyBalance)(Int16)(archive.ReadInt32());
				this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;				
			    }

			//new with 11.1.1, version 1.1.1
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				equipmentTag = archive.ReadString();
				equipmentDescription = archive.ReadString();				
			}
						
			//new with 11.1.3, version 1.1.3
			if (version == DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}

			//new with 11.1.3
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
			}

			//new with 11.1.4
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				// Uses the same threshold as heatloss, so both are read together, heatloss first,
				// matching the writer's order.
				designMode = (eDesignMode)(Int16)(archive.ReadInt32());
			}
			
			//new with 11.1.5
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				numberOf = archive.ReadInt32();
			}

			//new with 11.1.5
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)(archive.ReadInt32());
			}
						
			//new with 11.1.6
			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				drawAsBlock = archive.ReadBoolean();
			}

			//new with 11.1.7
			if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				equipmentType = archive.ReadString();
			}

			//new with 11.1.8
			if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				this.active = archive.ReadBoolean();
			}

			//new with 11.1.9
			if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
			{
				// Read last, under the highest threshold, matching its place as the last item
				// written.
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}
        }
        #endregion
        
        #region Attributes
        /// <summary>
        /// Hides the base Text to add change events and a redraw; this is the caption DrawShape
        /// centres when the unit is drawn as a block.
        /// </summary>
        [Category("Appearance"),
	    Description("Text description that is drawn when the unit is drawn as a block."),
	    Hookable(true), Recordable(true), InvalidateOnChanged(true),
	    MergableProperty(false),
	    CycadElement]
        public new string Text
        {
            get 
			{
                return base.Text;
            }

            set 
			{
                if(base.Text != value) 
				{
                    // The changing event comes before the assignment and the changed event after
                    // it, with Invalidate in between, so listeners and the redraw both see the new
                    // text.
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }
        [Category("Appearance"),
        Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"),        
        CycadElement]
        public bool DrawAsBlock
        {
            get {return this.drawAsBlock;}
            set 
            {
                // The redraw switches DrawShape to the other branch.
                if (drawAsBlock != value)
			    {
                    RaisePropertyChangingEvent(propertyName: "DrawAsBlock");
                    drawAsBlock = value;                    
                    Invalidate();
                    RaisePropertyChangedEvent(propertyName: "DrawAsBlock");
			    }		
            }                 
        }	
        [Category("Appearance"),
		Description("Visibility"),
		Hookable(true), Recordable(true),
		MergableProperty(false),
		CycadElement]
		public new bool Visible
		{
			get 
			{
				return base.Visible;
			}

			set 
			{
				if(base.Visible != value) 
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Category("Appearance"), 
		Description("Style"),
		CycadElement]
		public new Style Style
		{
			get 
			{
				return base.Style;
			}
			
			set 
			{
				// Compares through this.Style, which returns the base value, so assigning the
				// current instance again does nothing.
				if (this.Style != value)
				{
					// Unlike Size, Opacity and PinPoint, a Style change asks undo/redo to save
					// state.
					RaisePropertyChangingEvent(propertyName: "Style", undoRedoSavesState: true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent(propertyName: "Style", undoRedoSavesState: true);
				}
			}
		}

		/// <summary>
		///Property that returns the ElementLayerCollection of this element.
		/// </summary>
		[Category("Appearance"),
		Description("Set the layer to which this drawing element belongs."),
		CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		[Category("Appearance"), 
		Description("Size"),
		CycadElement]
		public new Size2D Size
		{
			get 
			{
				return base.Size;
			}

			set 
			{
				if(base.Size != value) 
				{
					RaisePropertyChangingEvent(propertyName: "Size", undoRedoSavesState: false);
					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent(propertyName: "Size", undoRedoSavesState: false);
				}
			}
		}
		
		[Category("Appearance"), 
		Description("Opacity"),
		CycadElement]
		public new float Opacity
		{
			get 
			{
				return base.Opacity;
			}

			set 
			{
				if(base.Opacity != value) 
				{
					RaisePropertyChangingEvent(propertyName: "Opacity", undoRedoSavesState: false);
					base.Opacity = value;
					Invalidate();
					RaisePropertyChangedEvent(propertyName: "Opacity", undoRedoSavesState: false);
				}
			}
		}

		[Category("Appearance"), 
		Description("Pinpoint"),
		CycadElement]
		public new ElementPinPoint PinPoint
		{
			get 
			{
				return base.PinPoint;
			}

			set 
			{
				if(base.PinPoint != value) 
				{
					// The events use the name "Pinpoint", spelt differently from the property.
					RaisePropertyChangingEvent(propertyName: "Pinpoint", undoRedoSavesState: false);
					base.PinPoint = value;
					Invalidate();
					RaisePropertyChangedEvent(propertyName: "Pinpoint", undoRedoSavesState: false);
				}
			}
		}            
        #endregion
		
		#region Properties

		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get{return componentsList;}
			set{componentsList=value;}
		}	

		/// <summary>
		/// Friendly name for the type of element
		/// </summary>
		/// 
		[Browsable(false)]
		public override string FriendlyTypeName 
		{
			// Fixed name for this element type; Description returns the same text.
			get 
			{
				return "FilterSchriebler";  
			}
		}
		
		[Browsable(false)]		
		public override string Description 
		{
			get 
			{
				return "FilterSchriebler"; 
			}
		}
		
		[Category("Calculation"), 
		Description("Set whether the unit is to be calculated."),
		CycadElement]
		public bool Active
		{
			get 
			{
				return this.active;
			}
		
			set 
			{
				// Active is not drawn, so the setter raises events but does not invalidate.
				if (this.active != value)
				{
					RaisePropertyChangingEvent(propertyName: "Active");
					this.active = value;	
					RaisePropertyChangedEvent(propertyName: "Active");
				}
			}
		}
					
		[Editor(typeof(UIReactionEventEditor),typeof(UITypeEditor))]
		public string Reactions
		{
			// Always returns the fixed string held in reactions; the list itself is reached
			// through ReactionList.
			get {return this.reactions;}
		}

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get 
			{ 
				return this.reactionExtList;              
			}
			
			set 
			{
				if (this.reactionExtList != value)
				{
					RaisePropertyChangingEvent(propertyName: "ReactionList", undoRedoSavesState: true);
					this.reactionExtList = value;
					RaisePropertyChangedEvent(propertyName: "ReactionList", undoRedoSavesState: true);
				}
			}
		}	
		
		[Category("Process Unit"),
		Description("ID the the currect unit."),
		ReadOnly(true),
		CycadElement]
		public int ProcessUnitID
		{
			get 
			{
				return this.processUnitID;
			}
			
			set 
			{
				if (this.processUnitID != value)
				{				  
					// Assigns without raising any property events.
					this.processUnitID = value;				
				}
			}
		}
				
		public DesignPoint DesignPoint
		{
			get {return designpt;}
			// Replaces only this field; designPoints and ConnectionPoints keep whichever
			// DesignPoint they were given earlier.
			set	{designpt = value;}
		}

		[Category ("Calculation"), 
		Description ("Sets the calculation mode.")]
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
					// A mode change raises no events and no redraw.
					this.designMode = value;				
				}
			}
		}

		[Category("EnergyBalance"), 
		Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment."), CycadElement]
		public EnergyLoss HeatLoss
		{
			get{return this.heatloss;}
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
		/// Gets/sets the filter area.
		/// </summary>
		[Category("Vessel"), Description("Filter Area"),			
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public AreaAndUnit Area
		{
			get {return area;}
			set
			{
				if(area != value)
				{
					RaisePropertyChangingEvent(propertyName: "Area", undoRedoSavesState: true);
					area = value;
					RaisePropertyChangedEvent(propertyName: "Area", undoRedoSavesState: true); 
				}
			}
		}
						
		[Category("Vessel"), Description("Vessel materials of construction"),			
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction 
		{
			get { return this.materialsOfConstruction; }
			set 
			{
				if (this.materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent(propertyName: "MaterialsOfConstruction", undoRedoSavesState: true);
					this.materialsOfConstruction = value;
					RaisePropertyChangedEvent(propertyName: "MaterialsOfConstruction", undoRedoSavesState: true);
				}
			}
		}

		[Category("Operating Conditions"), Description("Filter Temperature"),			
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public TemperatureAndUnit Temperature
		{
			get {return temperature;}
			set
			{
				if(temperature != value)
				{
					RaisePropertyChangingEvent(propertyName: "Temperature", undoRedoSavesState: true);
					temperature = value;
					RaisePropertyChangedEvent(propertyName: "Temperature", undoRedoSavesState: true); 
				}
			}
		}
		
		[Category("Operating Conditions"), Description("Filter Pressure"),			
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public PressureAndUnit Pressure
		{
			get {return pressure;}
			set
			{
				if(pressure != value)
				{
					RaisePropertyChangingEvent(propertyName: "Pressure", undoRedoSavesState: true);
					pressure = value;
					RaisePropertyChangedEvent(propertyName: "Pressure", undoRedoSavesState: true); 
				}
			}
		}
	
		[Category("EnergyBalance"), CycadElement]		
		public eEnergyBalance EnergyBalance
		{
			get {return energyBalance;}
			
			set 
			{
				if (this.energyBalance != value)
				{
					RaisePropertyChangingEvent(propertyName: "EnergyBalance");
					this.energyBalance = value;
					RaisePropertyChangedEvent(propertyName: "EnergyBalance");
				}
			}
		}

		[Category("EnergyBalance"), CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get{return this.heatTransferDuty;}
			set
			{
				if (this.heatTransferDuty != value)
				{
					RaisePropertyChangingEvent("HeatTransferDuty");
					this.heatTransferDuty = value;                                    
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

        /// <summary>
        /// Gets/sets cake moisture value.
        /// </summary>
		[Category("Calculation"), CycadElement,
		Description("The percentage of moisture in the filter cake stream.")]
		public ValueAndPercentage CakeMoisture
		{
			get{return cakeMoisture;}
			set
			{
				if(cakeMoisture != value)
				{
					// Events for this property are raised under the name "Solids".
					RaisePropertyChangingEvent("Solids");
					cakeMoisture = value;
					RaisePropertyChangedEvent("Solids");
				}
			}
		}
		
        /// <summary>
        /// Gets/sets wash water ratio.
        /// </summary>
		[Category("Calculation"), CycadElement,
		Description("The ratio of wash water to the feed solids.")]
		public double WashWaterRatio
		{
			get{return washWaterRatio;}
			set
			{
				if(washWaterRatio != value)
				{
					// Events for this property are raised under the name "Wash water".
					RaisePropertyChangingEvent("Wash water");
					washWaterRatio = value;
					RaisePropertyChangedEvent("Wash water");
				}
			}
		}

		[Category("Calculation"), CycadElement,
		Description("The efficiency of the washing.")]
		public ValueAndPercentage WashingEfficiency
		{
			get{return washingEfficiency;}
			set
			{
				if(washingEfficiency != value)
				{
					RaisePropertyChangingEvent("Washing Efficiency");
					washingEfficiency = value;
					RaisePropertyChangedEvent("Washing Efficiency");
				}
			}
		}

		[Category("Calculation"), CycadElement,
		Description("The suspended solids in the filtrate in parts per million.")]
		public double SuspendedSolids
		{
			get{return suspendedSolids;}
			set
			{
				if(suspendedSolids != value)
				{
					RaisePropertyChangingEvent("Suspended Solids");
					suspendedSolids = value;
					RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}	

        /// <summary>
        /// Gets/sets connection points value.
        /// </summary>
		[Category("Process Unit"),
		Description("Sets the values for the Connection Points."),
		InvalidateOnChanged(true), CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			// Read-only view of the base collection, which OnAddToDiagram fills.
			get{return base.ConnectionPoints;}
		}

		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get {return designPoints;}
			set
			{
				if (designPoints != value)
				{
					// Replaces the collection without events, and designpt is not added to the new
					// one.
					designPoints = value;	        
				}
			}
		}

		/// <summary>
		/// Gets/sets the equipment tag.
		/// </summary>
		[Category("Process Unit"),
		Description("Gets or sets the ProcessUnitID value."),
		Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor)),
		CycadElement]
		public string EquipmentTag
		{
			get {return equipmentTag;}
			set
			{
				if(equipmentTag != value)
				{
					// Invalidate makes DrawText redraw the tag; an empty tag or a single space is
					// not drawn at all.
					equipmentTag = value;
					Invalidate(); 
				}
			}
		}

		[Category("Process Unit"),
		Description("A description of the equipment."),
		Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor)),
		CycadElement]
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

		[Category("Process Unit"),
		Description("The type, model or additional name of the equipment."),
		Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor)),
		CycadElement]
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
		/// Gets/sets the ProcessType value.
		/// </summary>		
		[Category("Process Unit"),
		Description("Gets or sets the Process Type."), CycadElement]
		public string ProcessType
		{
			get
			{												
				string[] sType=new string[2]{"",""};
				string fullName=this.ToString();
				// Takes the second dot-separated part of ToString: "DorvoTec.FilterSchriebler"
				// would yield "FilterSchriebler". A string with no dot gives one part, and index 1
				// then throws IndexOutOfRangeException; any parts after the second are dropped.
				sType=fullName.Split('.');
				processType = sType[1];
				return processType;
			}
		
			set
			{
				if(processType != value)
				{
					// The stored value lasts only until the getter next runs and overwrites it.
					processType = value;
				}
			}
		}

		[Category("Process Unit"), 
		CycadElement,
		Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get{return numberOf;}
			set
			{
				// There is no equality check, so every assignment raises both events, even when
				// the value is unchanged.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary> 
		/// Position of the TagControlPoint
		/// </summary> 
		[Category("Process Unit"), 
		ReadOnly(true),
		Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D point = value;
				// The offset is not updated here, and OnSizePositionChanged rebuilds the location
				// from centre plus offset. A caller that wants the new spot to last must set
				// pTagControlPointOffset first, as MoveElementPointCallback does.
				if (pTagControlPointLocation != point)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					// Wraps the change in the size/position events, so the tag move is announced
					// like a geometry change.
					this.RaiseSizePositionChangingEvent();					
					pTagControlPointLocation = point;
					this.RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#endregion

		#region Control Points and Snap points
		/// <summary>
		/// Builds the control points and adds the control point for the equipment tag.
		/// </summary>
		/// <returns>A ControlPointCollection.</returns>
		protected override ControlPointCollection BuildControlPoints()
			{
			// The tag control point is created only once. Later rebuilds add the same tag point to
			// the base points.
			ControlPointCollection controlPoints = base.BuildControlPoints();
			if (pTagControlPoint == null)
				{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Center,
					Point2DExtended.Empty);
				
				pTagControlPoint.FillColor = Color.Yellow;
				}
			controlPoints.Add(pTagControlPoint);

			return controlPoints;
			}

		/// <summary>
		/// Returns whether this element supports a callback for a particular element point.
		/// </summary>
		/// <param name="elementPoint">The element point for which to query support for a callback.</param>
		/// <returns>True if callback is supported, false if not.</returns>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Matches the tag point by reference; before BuildControlPoints has run,
			// pTagControlPoint is null.
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}

			return base.GetElementPointCallbackSupported (elementPoint);
		}

		/// <summary>
		/// Gets the location of the element point. 
		/// </summary>
		/// <param name="elementPoint">Element point of interest.</param>
		/// <returns>The location of the snap point in the element's owned coordinate space.</returns>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);

			// The tag location is stored in element space and returned as is; every other point is
			// answered by the base.
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}
			
			return base.GetElementPointLocationCallback (elementPoint);
		}

		/// <summary>
		/// Whether we can move the control point requested.
		/// </summary>
		/// <param name="elementPoint">Element point who's location we are requested.</param>
		/// <param name="offset">Size offset</param>
		/// <param name="allowAdjustingOffset">allowAdjustingOffset</param>
		/// <returns>true</returns>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset) 
		{
			// Allows every point to move by any offset; the offset is never adjusted.
			return true;		
		}

		/// <summary>
		/// Move the control point requested.
		/// </summary>
		/// <param name="elementPoint">Element point who's location we are requested.</param>
		/// <param name="offset">Size offset</param>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			// Only the tag point is handled; moving any other point does nothing here, and the
			// base is not called.
			if (elementPoint == pTagControlPoint)
			{
				Point2D p = EquipmentTagControlPoint;
				p.Offset(offset);
				// Example: with centre (2, 3), the tag at (2, 3.9) and a drag of (0.5, -0.2), p
				// becomes (2.5, 3.7) and the new offset is (0.5, 0.7). Storing the offset before
				// the location keeps the tag there when OnSizePositionChanged next rebuilds it.
				pTagControlPointOffset.X = p.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = p.Y - BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = p;
			}
		}

		/// <summary>
		/// Called when the element is added to the document.
		/// </summary>
		/// <param name="document">The target document.</param>
		protected override void OnAddToDiagram(Document document)
		{
			// Base set-up runs first; the connection points are added after it.
			base.OnAddToDiagram (document);

			//set up the connection points once all else is ready..
			if(ConnectionPoints.Count==0)
			{
				// Adds Feed, Wash Water, Filtrate, Cake, Wash and the design point, in that order,
				// only while the collection is empty, so an element that already has points does
				// not get a second set.
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(input2);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(output2);
				this.ConnectionPoints.Add(output3);
				this.ConnectionPoints.Add(designpt);
			}

			Point2D p = this.BoundingRectangle.Center;
			// While no offset is stored, the tag is pushed below the centre by 1.5 half-heights.
			// For a height of 1.2 ft that is 0.6 * 1.5 = 0.9 ft below the centre. A stored offset
			// (a copy's, or one dragged before) is kept.
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = this.pTagControlPointOffset.Y + ((this.BoundingRectangle.Height / 2) * 1.5);
			// Location is centre plus offset: with the 1.2 ft example above and a centre of (5,
			// 5), the tag lands at (5, 5.9).
			p.Offset(this.pTagControlPointOffset);
			this.pTagControlPointLocation = p;		        			
			PositionConnectionPoints();
		}

		private void PositionConnectionPoints()
			{
			}
		#endregion
		
		#region Update support
		/// <summary>
		/// Override the OnSizePositionChange to update the callout location relative to the location of the 
		/// rectangle, when it moves.
		/// </summary>
		/// <param name="e">Auguments.</param>
		protected override void OnSizePositionChanged(EventArgs e)
			{
			// Base handling runs first, then the size fix and the tag move below.
			base.OnSizePositionChanged (e);

			// A size still in pixels (not sized yet) is replaced with a fixed 2 by 1.2 inches, so the
			// symbol always gets a real-world size.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inch), 
					new MeasurementUnit(1.2, MeasurementUnitType.Inch));
			}
			
			//Set the TagControlPoint if the
			//element resized or rotated
			Point2D pTagControlPoint = new Point2D(base.BoundingRectangle.Center.X, base.BoundingRectangle.Center.Y); 
			// Moves the tag with the element: a centre of (4, 2) plus an offset of (0, 0.9) puts
			// the tag at (4, 2.9), whether the element was moved or resized.
			pTagControlPoint.X = pTagControlPoint.X + pTagControlPointOffset.X;
			pTagControlPoint.Y = pTagControlPoint.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = pTagControlPoint;
			}
		#endregion
        
        #region XML Functions
		/// <summary>
		/// Renders the unit in XML
		/// Appends to file provided by argument node
		/// </summary>
		/// <param name="node"> </param>
		/// <param name="doc"> </param>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// Builds a ParameterList element in node's owner document; if node is itself an
			// XmlDocument, OwnerDocument is null and this throws NullReferenceException.
			XmlElement parent = node.OwnerDocument.CreateElement("ParameterList");

			CycadXml cycadXml = new CycadXml();
			// Each parameter is written as a name, a value and a unit string; values without a
			// unit get an empty unit.
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Design Mode", this.designMode.ToString(), "");			
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);			
			//XmlCakeMoisture
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Cake Moisture", this.cakeMoisture.Percentage, this.cakeMoisture.Unit);
			//XmlWashWaterRatio
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Wash Water Ratio", this.washWaterRatio.ToString(), "");
			//XmlSuspendendSolidsInFiltrate
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Suspended Solids", this.suspendedSolids.ToString(), "");
			//XmlWashingEfficiency
			cycadXml.AppendXmlParameterNode((XmlNode)parent, "Washing Efficiency", this.washingEfficiency.Percentage.ToString(), "");
			
			// Energy balance values go into their own EnergyBalanceList, which is attached to
			// parent once it is filled. The reactions are appended after it, and parent is
			// attached to node last.
			XmlElement energyBalanceList = (XmlElement)parent.OwnerDocument.CreateElement("EnergyBalanceList");

			CycadXml energybalance = new CycadXml();
			energybalance.AppendXmlParameterNode((XmlNode)energyBalanceList, "Energy Balance", this.energyBalance.ToString(), "");
			energybalance.AppendXmlParameterNode((XmlNode)energyBalanceList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			EnergyLoss energyloss = new EnergyLoss();
			// The heat loss entries are written by EnergyLoss.XmlHeatLoss under energyBalanceList,
			// from this.heatloss.
			energyloss.XmlHeatLoss(this.heatloss, energyBalanceList);	
                        
			//make parent
			parent.AppendChild(energyBalanceList);
			
			//append reactions info-calls XmlWriteReactions on the reations list
			this.reactionExtList.XmlWriteReactions(parent);		
			
			//make child
			node.AppendChild(parent);
        }

		/// <summary>
		/// Writes one equipment row at row, starting one column right of col. With col = 0 the
		/// columns are: 1 type, 2 left blank, 3 temperature, 4 pressure, 5 volume in, 6 design
		/// volume, 7 material, 8 mass in, 9 mass out, 10 net mass and 11 heat duty. Returns row
		/// unchanged.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int j=col;
			int i=row;
			j++;
			// An empty equipmentType is replaced by the processType field, and the replacement is
			// kept. processType holds whatever the ProcessType getter or setter last stored, or an
			// empty string if neither has run.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[i,j].Text = equipmentType;
			j++;
			j++;
			//temperature
			shv.Cells[i, j].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			j++;
			shv.Cells[i, j].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			j++;
			// Both volume cells hold formatted text with two decimals and the unit, not numbers.
			shv.Cells[i, j].Text = this.VolumeToUnit();
			j++;
			shv.Cells[i, j].Text = this.VolumeDesignToUnit();               
                                         
			j++;

			shv.Cells[i, j].Text = this.MaterialsOfConstruction.ToString();
                               
			double massIn = 0;
			double massOut = 0;

			NumberCellType numberCellType = new NumberCellType();
			// One number cell type with four decimal places is shared by the three mass cells.
			numberCellType.DecimalPlaces = 4;//this chooses the number of decimals

			j++;
			massIn = this.MassToUnit();
			shv.Cells[i,j].Value = this.MassToUnit();                
			shv.Cells[i,j].CellType = numberCellType;

			j++;
			massOut = this.MassFromUnit();
			shv.Cells[i, j].Value = massOut;                 
			shv.Cells[i, j].CellType = numberCellType;

			j++;
			// Net change is out minus in: 10 in and 9.5 out shows -0.5.
			shv.Cells[i, j].Value = (massOut-massIn);
			shv.Cells[i, j].CellType = numberCellType;
			
			//heatTransferDuty
			j++;
			shv.Cells[i, j].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			return i;
		}
		#endregion	

		#region Mass Flow functions
		private double MassToUnit()
			{
			MassAndEnergyFlowsProcessUnit massFlow = new MassAndEnergyFlowsProcessUnit();
			// Each call makes a new MassAndEnergyFlowsProcessUnit and hands it this unit.
			return massFlow.MassToUnit(this);
			}

		private double MassFromUnit()
			{
			MassAndEnergyFlowsProcessUnit massFlow = new MassAndEnergyFlowsProcessUnit();
			return massFlow.MassFromUnit(this);
			}
		#endregion

		#region Volume Flow functions
		private string VolumeToUnit()
			{
			MassAndEnergyFlowsProcessUnit massFlow = new MassAndEnergyFlowsProcessUnit();
			//number format
			int decimalplaces = 2;
			// Builds "{0:f2}", so 3.14159 becomes "3.14", followed by a comma and the volume unit
			// string.
			string format = "{0:f" + decimalplaces.ToString() + "}";
			double num = massFlow.VolumeToUnit(this);
			string strUnit = massFlow.ProcessStreamVolumeUnits();
			return String.Format(format, num) + ", " + strUnit;
			}

		private string VolumeDesignToUnit()
			{
			MassAndEnergyFlowsProcessUnit massFlow = new MassAndEnergyFlowsProcessUnit();
			//number format
			int decimalplaces = 2;
			string format = "{0:f" + decimalplaces.ToString() + "}";
			double num = massFlow.VolumeDesignToUnit(this);
			string strUnit = massFlow.ProcessStreamVolumeUnits();
			return String.Format(format, num) + ", " + strUnit;
			}

		#endregion

        #region Proccess Design Criteria Functions
		/// <summary>
		/// Writes the design criteria block starting two rows below row, with labels in column 1,
		/// values in column 3 and units in column 4, then the reactions, and returns the next row.
		/// With row = 10: Equipment heading 12, Type 13, Number of units 14, Filter Area 15,
		/// Operating Conditions heading 17, Temperature 18, Pressure 19, Mass Balance heading 21,
		/// Suspended Solids 22, Cake Moisture 23, Washing Efficiency 24, and Wash Water Ratio 25 if
		/// the ratio is non-zero.
		/// </summary>
		public int ProcessDesignCriteria (int row, SheetView pdc)
			{
			int i = 0;
			i = row;
			i++;
			i++;
			// Section headings use an underlined 8-point Segoe UI font, with a new Font made for
			// each heading.
			pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[i, 1].Text = "Equipment";

			i++;
			pdc.Cells[i, 1].Text = "Type";
			// Same fallback as in EquipmentList: an empty type is filled from the processType
			// field and kept.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[i, 3].Text = equipmentType;
			i++;
			pdc.Cells[i, 1].Text = "Number of units";
			pdc.Cells[i, 3].Text = this.numberOf.ToString();

			i++;
			pdc.Cells[i, 1].Text = "Filter Area";

			pdc.Cells[i, 3].Text = this.area.Area;
			pdc.Cells[i, 4].Text = this.area.Unit;
			i++;
			i++;
			pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[i, 1].Text = "Operating Conditions";

			i++;
			pdc.Cells[i, 1].Text = "Temperature";
			pdc.Cells[i, 3].Text = this.Temperature.Temperature;
			pdc.Cells[i, 4].Text = this.Temperature.Unit;
			i++;
			pdc.Cells[i, 1].Text = "Pressure";
			pdc.Cells[i, 3].Text = this.Pressure.Pressure;
			pdc.Cells[i, 4].Text = this.Pressure.Unit;
                
			i++;
			i++;
			pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[i, 1].Text = "Mass Balance";

			i++;
			pdc.Cells[i, 1].Text = "Suspended Solids in Filtrate";
			pdc.Cells[i, 3].Text = this.suspendedSolids.ToString();
			pdc.Cells[i, 4].Text = "ppm";
                
			i++;
			pdc.Cells[i, 1].Text = "Cake Moisture";
			pdc.Cells[i, 3].Text = this.cakeMoisture.Percentage;
			pdc.Cells[i, 4].Text = this.cakeMoisture.Unit;
			i++;
			pdc.Cells[i, 1].Text = "Washing Efficiency";
			pdc.Cells[i, 3].Text = this.washingEfficiency.Percentage;
			pdc.Cells[i, 4].Text = this.washingEfficiency.Unit;
			// A zero ratio skips the row, so i stays on the Washing Efficiency row.
			if(this.washWaterRatio!=0)
			{
				i++;
				pdc.Cells[i,1].Text="Wash Water Ratio";
				pdc.Cells[i,3].Text=this.washWaterRatio.ToString();
				pdc.Cells[i,4].Text="fraction";                
			}//fractional flow of wash water added for solids displacement


			// Resets the alignment of the value and unit columns on every row from row to the last
			// one written, including the blank rows before the first heading.
			for (int e = row; e <= i; e++)
			{                
				pdc.Cells[e, 3].HorizontalAlignment = CellHorizontalAlignment.General;
				pdc.Cells[e, 4].HorizontalAlignment = CellHorizontalAlignment.General;                
			}

		
			ArrayList rList = new ArrayList();//ReactionList
			foreach (Reaction rxn in this.reactionExtList.ReactionList)
			{
				rList.Add(rxn);
			}//end for each
						
			// The reactions continue from the current last row; the row returned, plus one, is
			// what the caller gets.
			i = this.reactionExtList.WriteReactionsPDC(i, pdc, this.reactionExtList.ReactionList);						
			i++;
		
            
            return i;
		}	
        #endregion
       
        #region Drawing
        /// <summary>
        /// Draws in the element's own coordinates; drawAsBlock picks between the captioned block
        /// and the framed symbol.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
		{
            if (drawAsBlock == true)
            {
                // Fill comes before outline, so the border lies on top.
                engine.FillGeometryPrimitive(BoundingRectangle);  
                engine.DrawGeometryPrimitive(BoundingRectangle);  
                //text in a block drawing
                IRenderGraphics graphics = engine.Graphics;
                // A zero-degree rotation, so the composite transform leaves the caption level.
                Angle rotAngle = new Angle(0.0, AngleUnitType.Degree);
                // The graphics state is saved before the transform is set and restored at the end,
                // so the transform does not carry into later drawing.
                IRenderGraphicsState graphicsState = graphics.SaveState();
                TransformOperationQueue tq = new TransformOperationQueue();
                Point2D rotationPoint = new Point2D();
                ParagraphText nameTextPara = new ParagraphText(Text, Rectangle2D.Empty);
                if (nameTextPara != null)
                {
                    Size2D size = engine.MeasureString(((TextBlock) nameTextPara).Text);
                    Rectangle2D rect = new Rectangle2D(BoundingRectangle.Center.X - (size.Width / 2), BoundingRectangle.Center.Y - (size.Height / 2), size.Width, size.Height);
                    ((TextBlock) nameTextPara).BoundingRectangle = BoundingRectangle;
                    rotationPoint = ((TextBlock) nameTextPara).BoundingRectangle.Center;
                    tq.Enqueue(new TransformRotate(rotAngle, rotationPoint));
                    graphics.Transform = tq.GetCompositeMatrix(graphics.UnitType);
                    Point2D pt1 = new Point2D();
                    pt1.X = ((TextBlock) nameTextPara).BoundingRectangle.Center.X;
                    pt1.Y = ((TextBlock) nameTextPara).BoundingRectangle.Center.Y;
                    pt1 = GetTransformedPoint(pt1);
                    // The caption box takes the element's full size, centred on the transformed
                    // centre, so the text is laid out across the whole block.
                    rect = new Rectangle2D(pt1.X - BoundingRectangle.Width / 2,
                        pt1.Y - BoundingRectangle.Height / 2, BoundingRectangle.Width, BoundingRectangle.Height);
                    ((TextBlock) nameTextPara).BoundingRectangle = rect;
                    // Converted from world to page coordinates before it is filled.
                    CoordinateConverter.WorldToPage(this, nameTextPara).RenderFill(graphics);
                }
                graphics.RestoreState(graphicsState);                
                
            }
            else
            {
                // Framed symbol: the outer rectangle is the bounding rectangle, the inner one is
                // inset by a tenth of the width, and nine vertical lines split the inner width
                // into ten equal strips.
                MeasurementUnit height, width;
                Point2D topLeft = new Point2D(), topRight = new Point2D(), bottomRight = new Point2D(), bottomLeft = new Point2D(), topLine, bottomLine;
                height = BoundingRectangle.Height;
                width = BoundingRectangle.Width;
                topLeft.Y = BoundingRectangle.Top;
                topLeft.X = BoundingRectangle.Left;
                topRight.Y = BoundingRectangle.Top;
                topRight.X = BoundingRectangle.Right;
                bottomRight.Y = BoundingRectangle.Bottom;
                bottomRight.X = BoundingRectangle.Right;
                bottomLeft.Y = BoundingRectangle.Bottom;
                bottomLeft.X = BoundingRectangle.Left;
                topLine = new Point2D();
                bottomLine = new Point2D();
                Rectangle2D tfTank = new Rectangle2D(topLeft.X, topLeft.Y, width, height);
                engine.FillGeometryPrimitive(tfTank);
                engine.DrawGeometryPrimitive(tfTank);
                using (Style style = new Style())
                {
                    // Inner details use a thinner 0.5-pixel outline; this style is disposed at the
                    // end of the using block.
                    MeasurementUnit lineWeight = new MeasurementUnit(0.5, MeasurementUnitType.Pixel);
                    style.OutlineProperties.Weight = new LineWeight(lineWeight);
                    engine.Graphics.SetStyle(style);
                    // Both insets use the width. For a width of 2 in and a height of 1.2 in, the
                    // inset is 0.2 and the inner box is 1.6 by 0.8.
                    Rectangle2D insideTank = new Rectangle2D(topLeft.X + width * 0.1, topLeft.Y + width * 0.1,
                        width * 0.8, height - width * 0.2);
                    engine.FillGeometryPrimitive(insideTank);
                    engine.DrawGeometryPrimitive(insideTank);
                    // With that 1.6 inner width, diff is 0.16, so the lines sit at left + 0.36,
                    // 0.52 … 1.64, leaving equal gaps to the inner sides at 0.2 and 1.8.
                    MeasurementUnit diff = (width * 0.8) / 10;
                    for (int i = 0; i < 9; i++)
                    {
                        topLine.X = topLeft.X + diff * (i + 1) + width * 0.1;
                        topLine.Y = topLeft.Y + 0.1 * width;
                        bottomLine.X = bottomLeft.X + diff * (i + 1) + width * 0.1;
                        bottomLine.Y = bottomRight.Y - width * 0.1;
                        engine.DrawLine(topLine, bottomLine);
                    }
                }
            }
		}		

		protected override void DrawText(IRenderEngine engine)
			{
			// Draws the tag only when it holds something other than an empty string or a single
			// space.
			if (equipmentTag != "" && equipmentTag != " ")
				{
				RotateTag (engine);
                }
			}		

		/// <summary>
		/// Draws the equipment tag as text centred on EquipmentTagControlPoint, with a thin outline
		/// box around it.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
			{
			using (Style style = new Style())
				{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;
				
				// A copy of the element's text font, disposed once the tag is drawn.
				using (Font rotFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
					{
					style.TextProperties.Font = rotFont;
					engine.Graphics.SetStyle(style);

					IRenderGraphics graphics = engine.Graphics;
					
					ParagraphText tagTextPara = new ParagraphText("", Rectangle2D.Empty);
					tagTextPara.Text = equipmentTag;

					Size2D size = engine.MeasureString(equipmentTag);
					// Example: a tag measured at 0.8 by 0.2 at the point (3, 4) gets a box at
					// (2.6, 3.9) of size 0.8 by 0.2.
					tagTextPara.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X-(size.Width/2),
						this.EquipmentTagControlPoint.Y-(size.Height/2), size.Width, size.Height);
					Angle rotAngle = new Angle(0.0, AngleUnitType.Degree);
					IRenderGraphicsState graphicsState = graphics.SaveState();
					TransformOperationQueue tq = new TransformOperationQueue();
					Point2D rotationPoint = new Point2D();
					if (tagTextPara != null)
						{
						// Rotation is about the box centre in page coordinates; at zero degrees
						// the text stays level.
						rotationPoint = CoordinateConverter.WorldToPage(this, tagTextPara.BoundingRectangle.Center);						
						}
					if (tagTextPara == null)
						{
						return;
						}
					tq.Enqueue(new TransformRotate(rotAngle, rotationPoint));
					graphics.Transform = tq.GetCompositeMatrix(graphics.UnitType);															

					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5,
						MeasurementUnitType.Pixel));
					// Text fill and box outline are each converted to page coordinates before
					// rendering; the saved graphics state is then restored.
					CoordinateConverter.WorldToPage(this, tagTextPara).RenderFill (graphics);
					CoordinateConverter.WorldToPage(this, tagTextPara.BoundingRectangle).RenderOutline(graphics);
					
					graphics.RestoreState(graphicsState);
					}
				}
			}
		#endregion

        #region Connection
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{           
			// Base handling runs first. The stream ID is then recorded only for a non-null plug
			// point owned by a ProcessStream, on an output named "Solids Out".
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);
									
			//Capture the incoming stream ids.This is important for undo/redo.
			if(plugPoint != null &&
				connectionPoint.Type == ConnectionPointType.Output &&				
				connectionPoint.Name == "Solids Out" &&	 				 
				plugPoint.Owner is ProcessStream) 
			{						
				// streamOut is written to the archive, so the recorded ID survives a save and
				// reload.
				streamOut = ((ProcessStream)plugPoint.Owner).ProcessStreamID;				
			}					
		}

		
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			// Base handling runs first; streamOut then returns to -1 when a non-null plug point
			// leaves an output named "Solids".
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);
							
			//Set the values to  -1 if disconnected
			//Capture the incoming stream ids.This is important for undo/redo.
			if(plugPoint != null && connectionPoint.Type == ConnectionPointType.Output &&               
				connectionPoint.Name == "Solids")
			{				
				this.streamOut = -1;
				}
				}
        #endregion

        #region Clone
		/// <summary>
		/// This is used when "cloning" or "duplicating" the element. Override it to copy internal or
		/// private member data that is not transferable.
		/// </summary>
		/// <param name="shallowCopy">The copy which is to be internally copied.</param>
		/// <param name="resetNontransferableData">If true, then nontransferable data is being reset, if false, then
		/// they are to be copied from shallowCopy to this object.</param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
			{
			// Always call the base class - first!!!
			base.CloneInternals (shallowCopy, resetNontransferableData);
			
			// Copies this element's data onto shallowCopy after the base copy. Values with units
			// and the reactions list are cloned so the two elements do not share them. Most values
			// go through property setters, which raise change events on the copy; designMode, the
			// tag, the description and the tag location and offset are set directly. A copied
			// non-default offset keeps the tag placement in OnAddToDiagram.
			if (!(shallowCopy is FilterSchriebler))
			{
				// A copy of another type gets only the base handling.
				return;
			}
						
			(shallowCopy as FilterSchriebler).Area = (AreaAndUnit)this.Area.Clone();
			(shallowCopy as FilterSchriebler).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as FilterSchriebler).Pressure = (PressureAndUnit)this.Pressure.Clone();	
			(shallowCopy as FilterSchriebler).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			(shallowCopy as FilterSchriebler).CakeMoisture = (ValueAndPercentage)this.cakeMoisture.Clone();
			(shallowCopy as FilterSchriebler).WashingEfficiency = (ValueAndPercentage)this.washingEfficiency.Clone();
			(shallowCopy as FilterSchriebler).HeatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as FilterSchriebler).HeatLoss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as FilterSchriebler).WashWaterRatio = this.washWaterRatio;
			(shallowCopy as FilterSchriebler).SuspendedSolids = this.suspendedSolids;
			(shallowCopy as FilterSchriebler).NumberOf = this.numberOf;
			(shallowCopy as FilterSchriebler).MaterialsOfConstruction = this.materialsOfConstruction;
			(shallowCopy as FilterSchriebler).DrawAsBlock = this.drawAsBlock;
			(shallowCopy as FilterSchriebler).EnergyBalance = this.energyBalance;
			(shallowCopy as FilterSchriebler).designMode = this.designMode;
			(shallowCopy as FilterSchriebler).equipmentTag = this.equipmentTag;
			(shallowCopy as FilterSchriebler).equipmentDescription = this.equipmentDescription;
			(shallowCopy as FilterSchriebler).ProcessType = this.processType;										
												
			(shallowCopy as FilterSchriebler).Style = (Style)this.Style.Clone();
			(shallowCopy as FilterSchriebler).Size = this.Size;		
			(shallowCopy as FilterSchriebler).EquipmentType = this.equipmentType;					
							
			(shallowCopy as FilterSchriebler).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as FilterSchriebler).pTagControlPointOffset = pTagControlPointOffset;			
			}
        #endregion

		#region Edit functions
		public override bool CanEditText()
		{
			// In-place text editing is turned off; Text is changed only through its property.
			return false;
		}

		#endregion
	}
}
