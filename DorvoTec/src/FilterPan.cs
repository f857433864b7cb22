using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using M = IxdaLio.CycadDOM.Measurement;
using SC = IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Xml.Serialization;


namespace DorvoTec
{
	/// <summary>
	/// FilterPan is a 2D symbol for use in process flow diagrams.
	/// </summary>
    [CustomElementType("Filter Pan", "Jordan", "Old Library")]
	[Description("FilterPan")]
	[CycadElement("Filter Pan")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class FilterPan : Custom2DElement, IProcessUnit, IProcessUnitResults
	{
        #region	Class Data

        #region private data
        private bool drawAsBlock = false;
        private bool active = true;
		private string reactions = "Reactions";
		private ReactionExtList reactionExtList = new ReactionExtList();
		private eDesignMode designMode = eDesignMode.Design;

        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Feed");
        ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Wash Water");
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Cake");
        ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Filtrate");
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");

		private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
		private ValueAndPercentage washingEfficiency = new ValueAndPercentage();
		private double washWaterRatio = 0;
		private double suspendedSolids = 0;
		private int streamOut;

		// unit process data fields
		private int processUnitID = -1;
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private ArrayList componentsList = new ArrayList();
		private string processType = "";
		private AreaAndUnit area = new AreaAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private EnergyLoss heatloss = new EnergyLoss();
		private ControlPoint pTagControlPoint;
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Metric);
		private Point2D pTagControlPointOffset;
		private int numberOf = 1;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private ConnectionPointCollection designPoints;
		#endregion

		/// <summary>
		/// Public default initializing constructor.
		/// </summary>
		public FilterPan()
		{
			// The default outline is 0.75 points wide.
			MeasurementUnit unit = new MeasurementUnit(0.75, MeasurementUnitType.Points);
			Style.OutlineProperties.Weight = new LineWeight(unit);
			designPoints = new ConnectionPointCollection(this);
			// The design point is added to the collection here, before the element is placed.
			// Connection points are added later, in OnAddToDiagram.
			if (DesignPoints.Count == 0)
				designPoints.Add(designpt);
		}

		/// <summary>
		/// Protected initializing constructor for deserialization.
		/// </summary>
		[Description("Constructor.")]
		protected FilterPan(StructuredDeserializationArchive archive)
		  : base(archive)
		{ }
		#endregion

		#region serialization

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo
		  (StructuredSerializationArchive archive)
		{
			// The base part is written first so that the base and derived sections stay in the
			// same order on reading.
			base.SerializeObjectInfo(archive);

			// The version written here is what DeserializeObjectInfo compares against to decide
			// which fields are present. Any field appended later must bump this number and be read
			// behind a matching version check.
			archive.WriteVersion(2, 0, 0, 9);

			// The write order must match the read order in DeserializeObjectInfo field for field.
			// Reordering or inserting a write shifts every later read.
			archive.Write(processUnitID);
			archive.WriteObject(cakeMoisture);
			archive.Write(streamOut);
			archive.Write(washWaterRatio);
			archive.WriteObject(washingEfficiency);
			archive.Write(suspendedSolids);
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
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
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo
		  (StructuredDeserializationArchive archive)
		{
			// The base part is read first to mirror SerializeObjectInfo. The derived fields follow
			// in the order they were written.
			base.DeserializeObjectInfo(archive);

			// Each check below compares this stored version with the version at which a field was
			// introduced. Fields absent from older files keep their field-initializer values.
			int version = archive.ReadVersion(2, 0, 0, 9);

			processUnitID = archive.ReadInt32();
			cakeMoisture = archive.ReadObject() as ValueAndPercentage;
			streamOut = archive.ReadInt32();
			washWaterRatio = archive.ReadDouble();
			washingEfficiency = archive.ReadObject() as ValueAndPercentage;
			suspendedSolids = archive.ReadDouble();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				area = archive.ReadObject() as
				  AreaAndUnit;
				temperature = archive.ReadObject() as TemperatureAndUnit;
				pressure = archive.ReadObject() as PressureAndUnit;
				energyBalance = (eEnergyBalance)archive.ReadInt32();
				heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				equipmentTag = archive.ReadString();
				equipmentDescription = archive.ReadString();
			}
			if (version == DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatLoss = archive.ReadObject() as
				  EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				designMode = (eDesignMode)archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				// Files older than this keep numberOf at 1.
				numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				// Files older than this draw as a pan, because drawAsBlock defaults to false.
				drawAsBlock = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				// Files older than this load as active.
				active = archive.ReadBoolean();
			}
			if (version >= DottedVersion.BuildVersion(2, 0, 0, 9))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
		}
		#endregion
        #region properties

        /// <summary>Text</summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        new public string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (base.Text != value)
                {
                    // Text changes are wrapped in changing and changed events and trigger a
                    // redraw, so the block label updates.
                    base.RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("Text", false);
                }
            }
        }


        /// <summary>Draw the unit as a block. Used when the drawing type is a Block Flow Diagram.</summary>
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

                    // A change of drawing mode forces a redraw so the element switches between pan
                    // and block.
                    base.RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("DrawAsBlock");

                }
            }
        }





		/// <summary>Visibility</summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true)]
		[MergableProperty(false)]
		[CycadElement()]
		new public bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
			    // See if the new value is different from the existing.
			    if (base.Visible != value)
			    {
			        // Generate the property change events.
			        base.RaisePropertyChangingEvent("Visible", false);
			        // Change the property's value.
			        base.Visible = value;
			        // Invalidate the visual appearance of this element.
			        Invalidate();
			        // Generate the post property change events.
			        base.RaisePropertyChangedEvent("Visible", false);
			    }
			}
		}

		/// <summary>Style</summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement()]
		new public Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
			    if (!ReferenceEquals(base.Style, value))
			    {
			        base.RaisePropertyChangingEvent("Style", true);
			        base.Style = value;
			        Invalidate();
			        base.RaisePropertyChangedEvent("Style", true);
			    }
			}
		}
  
		/// <summary>Layers</summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement()]
		new public ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		/// <summary>Size</summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement()]
		new public Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
			    // See if the new value is different from the existing.
			    if (base.Size != value)
			    {
			        // Generate the property change events.
			        base.RaisePropertyChangingEvent("Size", false);
			        // Change the property's value.
			        base.Size = value;
			        // Invalidate the visual appearance of this element.
			        Invalidate();
			        // Generate the post property change events.
			        base.RaisePropertyChangedEvent("Size", false);
			    }
			}
		}

		/// <summary>Opacity</summary>
		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement()]
		new public float Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
			  // See if the new value is different from the existing.
			  if (base.Opacity != value)
			  {
			      // Generate the property change events.
			      base.RaisePropertyChangingEvent("Opacity", false);
			      // Change the property's value.
			      base.Opacity = value;
			      // Invalidate the visual appearance of this element.
			      Invalidate();
			      // Generate the post property change events.
			      base.RaisePropertyChangedEvent("Opacity", false);
			  }
			}
		}

		/// <summary>Pinpoint</summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement()]
		new public ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if (base.PinPoint != value)
				{
					base.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		#region Unit Properties - Not for PDC


		/// <summary>
		/// DesignPoint
		/// </summary>
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return designpt;
			}
			set
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}

		/// <summary>Components List</summary>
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
		/// FriendlyName property
		/// </summary>
		/// <remarks>Inherited</remarks>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "FilterPan";
			}
		}

		/// <summary>
		/// Description property
		/// </summary>
		/// <remarks>Inherited</remarks>
		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "FilterPan";
			}
		}
		#endregion

		#region unit proccess properties

		/// <summary>
		/// Unit is deactivated.
		/// </summary>
		[Description("Set whether the unit is to be calculated.")]
		[CycadElement()]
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
					base.RaisePropertyChangingEvent("Active");
					active = value;
					base.RaisePropertyChangedEvent("Active");
				}
			}
		}


		/// <summary>
		/// Sets the Reaction
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get
			{

				return reactions;
			}
		}

		/// <summary>
		/// Reaction List.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (reactionExtList != null)
					return reactionExtList;

				return null;
			}
			set
			{
				if (reactionExtList != value)
				{
					base.RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					base.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// ProcessUnitID
		/// </summary>
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
		[CycadElement()]
		[Category("Process Unit")]
		public int ProcessUnitID
		{
			get
			{
				return processUnitID;
			}
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		/// <summary>
		/// Design Mode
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

		#region EnergyBalance Properties


		/// <summary>
		/// HeatLoss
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
				if (heatloss != value)
				{
					base.RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					base.RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}
		#endregion

		#region vessel properties
		/// <summary>
		/// Filter area
		/// </summary>
		[Category("Vessel")]
		[Description("Filter Area")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement()]
		public AreaAndUnit Area
		{
			get
			{
				return area;
			}
			set
			{
				if (area != value)
				{
					base.RaisePropertyChangingEvent("Area", true);
					area = value;
					base.RaisePropertyChangedEvent("Area", true);
				}
			}
		}

		/// <summary>
		/// Returns or sets the materials of construction.
		/// </summary>
		[Category("Vessel")]
		[Description("AfterSettler vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement()]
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
					base.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					base.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		#region Operating Conditions
		/// <summary>
		/// Filter Temperature
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Filter Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement()]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return temperature;
			}
			set
			{
				if (temperature != value)
				{
					base.RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					base.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}
		/// <summary>
		/// Filter Pressur
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Filter Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement()]
		public PressureAndUnit Pressure
		{
			get
			{
				return pressure;
			}
			set
			{
				if (pressure != value)
				{
					base.RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					base.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		#endregion

		#region EnergyBalance Properties
		/// <summary>
		/// Sets whether the equipment is isothermal, adiabatic or uses a specific heat duty to balance the energy.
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
					base.RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					base.RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}

		/// <summary>
		/// Sets the heat duty of the equipment.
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
				if (heatTransferDuty != value)
				{
					base.RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					base.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		#endregion
		#region Mass Balance Properties
		/// <summary>
		///	Sets the percentage of moisture in the filter cake stream.
		/// </summary>
		[Description("The percentage of moisture in the filter cake stream.")]
		[CycadElement()]
		[Category("Calculation")]
		public ValueAndPercentage CakeMoisture
		{
			get
			{
				return cakeMoisture;
			}
			set
			{
				if (cakeMoisture != value)
				{
					
					// This raises its events under the name "Solids", not "CakeMoisture".
					base.RaisePropertyChangingEvent("Solids");
					cakeMoisture = value;
					base.RaisePropertyChangedEvent("Solids");
				}
			}
		}

		/// <summary>
		/// Sets the ratio of wash water to the feed solids.
		/// </summary>
		[Description("The ratio of wash water to the feed solids.")]
		[CycadElement()]
		[Category("Calculation")]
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
					
					base.RaisePropertyChangingEvent("Wash water");
					washWaterRatio = value;
					base.RaisePropertyChangedEvent("Wash water");
				}
			}
		}
		
		/// <summary>
		/// Sets the wash water efficiency.
		/// </summary>
		[Description("The efficiency of the washing.")]
		[CycadElement()]
		[Category("Calculation")]
		public ValueAndPercentage WashingEfficiency
		{
			get
			{
				return washingEfficiency;
			}
			set
			{
				if (washingEfficiency != value)
				{
					
					base.RaisePropertyChangingEvent("Washing Efficiency");
					washingEfficiency = value;
					base.RaisePropertyChangedEvent("Washing Efficiency");
				}
			}
		}

		/// <summary>
		/// Sets the suspended solids value.
		/// </summary>
		[Description("The suspended solids in the filtrate in parts per million.")]
		[CycadElement()]
		[Category("Calculation")]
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
					
					base.RaisePropertyChangingEvent("Suspended Solids");
					suspendedSolids = value;
					base.RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}
#endregion
		#region Connection Points

		/// <summary>
		/// Sets the perceived position for the Connection Points.
		/// </summary>
		[CycadElement()]
		[Description("Sets the values for the Connection Points.")]
		[InvalidateOnChanged(true)]
		new public ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}
		#endregion

        #region Array properties
        #region mandatory array size elements


		/// <summary>
		/// Gets or sets the EquipmentTag.
		/// </summary>
		[Category("Process Unit")]
		[Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement()]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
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
					equipmentTag = value;
					Invalidate();
				}
			}
		}

			/// <summary>
			/// Gets or sets the EquipmentDescription.
			/// </summary>
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement()]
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
						Invalidate();
					}
				}
			}
			#endregion

        #region optional array size elements

			/// <summary>
		/// Gets or sets the EquipmentType.
		/// </summary>
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement()]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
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

        /// <summary>
        /// Gets or sets the ProcessType.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement()]
        public string ProcessType
        {
            get
            {
                // The type comes from the segment after the first dot in ToString(). A value with
                // no dot leaves no second segment to index. Each get overwrites any value set
                // through the setter.
                string tField = this.ToString();
                string[] afterSplit = new string[2] {"", ""};
                afterSplit = tField.Split('.');
                processType = afterSplit[1];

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
		/// Gets or sets the number of items that use this drawing to specify their location.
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
				// This setter raises events even when the value is unchanged.
				base.RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				base.RaisePropertyChangedEvent("NumberOf", false);
			}
		}
        #endregion

		#region unmodifyable array size elements

		/// <summary>
		/// DesignPoints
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
		#endregion

		#endregion
        #region control points and element points

        /// <summary>
        /// Gets the locations of the control points.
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
                // Setting a new location raises size-position events so that the bounds are
                // recomputed to include the tag.
                Point2D newValue = value;
                if (pTagControlPointLocation != newValue)
                {
                    base.RaisePropertyChangingEvent("pTagControlPoint");
                    base.RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = newValue;
                    base.RaiseSizePositionChangedEvent();
                    base.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #endregion

        #region methods


        /// <summary>
		/// Builds the Point Tag points.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection cpc = base.BuildControlPoints();

			// The tag control point is created only once and is yellow. Later rebuilds reuse it
			// and add it again.
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom,
					Point2DExtended.Empty);
				pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
			}
			cpc.Add(pTagControlPoint);

			return cpc;
		}


		/// <summary>
		/// Control Points.
		/// </summary>
		/// <param name="elementPoint">ElementPoint</param>
		/// <returns></returns>
		/// <remarks>Inherited</remarks>
		/// <returns>Return value descripton</returns>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// The tag point reports its location through the callback below instead of through the
			// base layout.
			if (elementPoint == pTagControlPoint)
				return true;

			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// Gets the element point location callback.
		/// </summary>
		/// <param name="elementPoint">The element point.</param>
		/// <returns></returns>
		/// <remarks>Inherited</remarks>
		public override Point2D GetElementPointLocationCallback(
		  ElementPoint elementPoint)
		{
			Point2D origin = new Point2D(BoundingRectangle.Left,
			  BoundingRectangle.Bottom);
		    if (elementPoint == pTagControlPoint)
			{
				// The tag point is placed at its stored absolute location, not at a position
				// computed from the bounds.
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Determines whether this instance [can move element point callback].
		/// </summary>
		/// <param name="elementPoint">The element point.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="allowAdjustingOffset">if set to <c>true</c> [allow adjusting offset].</param>
		/// <returns></returns>
		public override bool CanMoveElementPointCallback(
		  ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
		    // Every element point may move by any offset. The offset is never adjusted.
		    return true;
		}


		/// <summary>
		/// Moves the element point callback.
		/// </summary>
		/// <param name="elementPoint">The element point.</param>
		/// <param name="offset">The offset.</param>
		public override void MoveElementPointCallback(
		  ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D point = this.EquipmentTagControlPoint;
				point.Offset(offset);
				// The offset is recorded relative to the center so that OnSizePositionChanged can
				// place the tag again after a move.
				pTagControlPointOffset.X = point.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = point.Y - BoundingRectangle.Center.Y;
				// Assigning through the property raises the property and size-position events, so
				// the change is recorded and redrawn.
				this.EquipmentTagControlPoint = point;
			}
		}
		#endregion

		#region element methods
		/// <summary>
		/// Adds to diagram.
		/// </summary>
		/// <param name="document">The document.</param>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// The connection points are added only when the collection is empty, so adding the
			// element again does not duplicate them. The order is feed, wash water, cake,
			// filtrate, then the design point.
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(input2);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(output2);
				ConnectionPoints.Add(designpt);
			}

			Point2D insertPoint = BoundingRectangle.Center;
			// While no offset is stored, this moves the tag below the center by three quarters of
			// the height. For example, a height of 0.6 gives 0.45. A stored offset (a copy's, or
			// one dragged before) is kept.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = pTagControlPointOffset.Y + BoundingRectangle.Height / 2 * 1.5;
			insertPoint.Offset(pTagControlPointOffset);
			pTagControlPointLocation = insertPoint;

			// This runs after the points are added, so input2 and output2 get their offsets once
			// they belong to the element.
			PositionConnectionPoints();
		}


		/// <summary>
		/// Called when element's Size or Position has been changed.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A size still in pixels (not sized yet) is replaced by a fixed metric size of 1.5 by 0.6. Assigning
			// base.Size bypasses the change events raised by the Size property.
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.5,
					MeasurementUnitType.Metric), new MeasurementUnit(0.6,
					MeasurementUnitType.Metric));
			}


            // The tag is kept at the bounding-box center plus the stored offset, so it follows the
            // symbol when it moves or resizes.
            Point2D insertPoint = new Point2D(BoundingRectangle.Center.X,
                BoundingRectangle.Center.Y);
            insertPoint.X = insertPoint.X + (pTagControlPointOffset.X);
            insertPoint.Y = insertPoint.Y + (pTagControlPointOffset.Y);
            pTagControlPointLocation = insertPoint;
		}


		/// <summary>
		/// Position the connection points.
		/// </summary>
		private void PositionConnectionPoints()
		{
		    MeasurementUnit w = new MeasurementUnit();
			w = BoundingRectangle.Width;
			Point2D offset = new Point2D();

			Point2D offset2 = new Point2D();

		    if (input2 != null)
		    {
		        offset.Y = new MeasurementUnit(0.0, MeasurementUnitType.Metric);
		        offset.X = new MeasurementUnit(0.0, MeasurementUnitType.Metric);
		        // The wash water inlet sits a quarter of the width along the edge. For example, a
		        // width of 1.5 gives an offset of 0.375.
		        offset.X = offset.X + w * 0.25;
		        input2.Offset = new Point2DExtended(offset);
		    }


		    if (output2 != null)
		    {
		        offset2.Y = new MeasurementUnit(0.0, MeasurementUnitType.Metric);
		        offset2.X = new MeasurementUnit(0.0, MeasurementUnitType.Metric);
		        // The filtrate outlet has a zero offset, so it stays at its default right-edge
		        // position.
		        output2.Offset = new Point2DExtended(offset2);
		    }
		}

		/// <summary>
		/// Called to write the properties of the unit into the Xml element for a run-time editor.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="doc"></param>
		/// <returns></returns>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// Write the node
			XmlElement parameterListNode = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cycadXml = new CycadXml();
			// The parameters are written in a fixed order under a ParameterList element. The
			// energy balance entries are nested in their own child list.
			cycadXml.AppendXmlParameterNode(parameterListNode, "Design Mode", designMode.ToString(), "");
			cycadXml.AppendXmlParameterNode(parameterListNode, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			cycadXml.AppendXmlParameterNode(parameterListNode, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			cycadXml.AppendXmlParameterNode(parameterListNode, "Cake Moisture", cakeMoisture.Percentage, cakeMoisture.Unit);
			cycadXml.AppendXmlParameterNode(parameterListNode, "Wash Water Ratio", washWaterRatio.ToString(), "");
			cycadXml.AppendXmlParameterNode(parameterListNode, "Suspended Solids", suspendedSolids.ToString(), "");
			cycadXml.AppendXmlParameterNode(parameterListNode, "Washing Efficiency", washingEfficiency.Percentage.ToString(), "");
			XmlElement energyBalanceListNode = parameterListNode.OwnerDocument.CreateElement("EnergyBalanceList");
		  new CycadXml();
		  cycadXml.AppendXmlParameterNode(energyBalanceListNode, "Energy Balance", energyBalance.ToString(), "");
			cycadXml.AppendXmlParameterNode(energyBalanceListNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
			EnergyLoss heatlossEquipment = new EnergyLoss();
			// The heat loss entries are appended under the energy balance list, which is attached
			// before the reactions are written.
			heatlossEquipment.XmlHeatLoss(heatloss, energyBalanceListNode);
			parameterListNode.AppendChild(energyBalanceListNode);

			reactionExtList.XmlWriteReactions(parameterListNode);
			// The parameter list joins the caller's node only after all children are built.
			node.AppendChild(parameterListNode);
		}

		/// <summary>
		/// Returns a list of the equipment for a process class.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <param name="shv"></param>
		/// <returns></returns>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int column = col;
			int rowNum = row;
			// The first cell of the row is left for the caller. The type goes in the next column,
			// and the column after it is skipped.
			column++;
            // Type
            // Overwrite the vessel type if the equipment type has not been explicity assigned
            if (equipmentType == "")
                equipmentType = processType;

		    shv.Cells[rowNum, column].Text = equipmentType;
			column++;
			column++;
			// Temperature
			shv.Cells[rowNum, column].Text = Temperature.Temperature + ", " + Temperature.Unit;
			column++;
			// Pressure
			shv.Cells[rowNum, column].Text = Pressure.Pressure + ", " + Pressure.Unit;
			column++;
			// Flow rate
			shv.Cells[rowNum, column].Text = VolumeToUnit();
			column++;
			// Flow rate
			shv.Cells[rowNum, column].Text = VolumeDesignToUnit();
			column++;
			shv.Cells[rowNum, column].Text = MaterialsOfConstruction.ToString();
			double massin = 0;
			double massout = 0;
			FarPoint.Win.Spread.CellType.NumberCellType nct_q = new FarPoint.Win.Spread.CellType.NumberCellType();
			nct_q.DecimalPlaces = 4;
			column++;
			massin = MassToUnit();
			// The value is shown with four decimal places.
			shv.Cells[rowNum, column].Value = MassToUnit();
			shv.Cells[rowNum, column].CellType = nct_q;
			column++;
			massout = MassFromUnit();
			shv.Cells[rowNum, column].Value = massout;
			shv.Cells[rowNum, column].CellType = nct_q;
			column++;
			// The net change is mass out minus mass in. A balanced unit shows 0.0000.
			shv.Cells[rowNum, column].Value = massout - massin;
			shv.Cells[rowNum, column].CellType = nct_q;
			column++;
			shv.Cells[rowNum, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			// The row is returned unchanged because everything is written on a single row.
			return rowNum;
		}

		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit maeb = new MassAndEnergyFlowsProcessUnit();
		    return maeb.MassToUnit(this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit maeb = new MassAndEnergyFlowsProcessUnit();
		    return maeb.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
			// Create an instance of the MassAndEnergyFlowsProcessUnit class.
			MassAndEnergyFlowsProcessUnit maeb = new MassAndEnergyFlowsProcessUnit();

			// Set the required precision and format.
			int precision = 2;
			// With precision 2 the format is "{0:f2}", so a volume of 12.345 shows as "12.35".
			string qFormat = "{0:f" + precision + "}";

			// Get the volume of information.
			double volume = maeb.VolumeToUnit(this);

			// Get the units for the volume.
			string unit = maeb.ProcessStreamVolumeUnits();

			// Create the output string.
			return string.Format(qFormat, volume) + ", " + unit;
		}

		private string VolumeDesignToUnit()
		{
			// Create an instance of the MassAndEnergyFlowsProcessUnit class.
			MassAndEnergyFlowsProcessUnit maeb = new MassAndEnergyFlowsProcessUnit();

			// Set the required precision and format.
			int precision = 2;
			string qFormat = "{0:f" + precision + "}";

			// Get the volume of information.
			double volume = maeb.VolumeDesignToUnit(this);

			// Get the units for the volume.
			string unit = maeb.ProcessStreamVolumeUnits();

			// Create the output string.
			return string.Format(qFormat, volume) + ", " + unit;
		}

		/// <summary>
		/// Returns a list of the Process Design Criteria for a process class.
		/// </summary>
		/// <param name="pdc"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int rowCount = 0;

			rowCount = row;
			// Two rows are skipped before the "Equipment" heading to separate this block from the
			// previous one.
			rowCount++;
			rowCount++;
			pdc.Cells[rowCount, 1].Font = new System.Drawing.Font("Segoe UI",
				8, FontStyle.Underline);
			pdc.Cells[rowCount, 1].Text = "Equipment";
			rowCount++;
            // Type
		    pdc.Cells[rowCount, 1].Text = "Type";
            // Overwrite the vessel type if the equipment type has not been explicity assigned
            if (equipmentType == "")
                equipmentType = processType;

		    pdc.Cells[rowCount, 3].Text = equipmentType;
            rowCount++;
            // Number of units
            pdc.Cells[rowCount, 1].Text = "Number of units";
			pdc.Cells[rowCount, 3].Text = numberOf.ToString();
			rowCount++;
            // Filter area
            pdc.Cells[rowCount, 1].Text = "Filter Area";
			pdc.Cells[rowCount, 3].Text = area.Area;
			pdc.Cells[rowCount, 4].Text = area.Unit;
			rowCount++;
			rowCount++;
			pdc.Cells[rowCount, 1].Font = new Font("Segoe UI",
				8, FontStyle.Underline);
			pdc.Cells[rowCount, 1].Text = "Operating Conditions";
			rowCount++;
			// Temperature
			pdc.Cells[rowCount, 1].Text = "Temperature";
			pdc.Cells[rowCount, 3].Text = this.Temperature.Temperature;
			pdc.Cells[rowCount, 4].Text = this.Temperature.Unit;
			rowCount++;
			// Pressure
			pdc.Cells[rowCount, 1].Text = "Pressure";
			pdc.Cells[rowCount, 3].Text = this.Pressure.Pressure;
			pdc.Cells[rowCount, 4].Text = this.Pressure.Unit;
			rowCount++;
			rowCount++;
			pdc.Cells[rowCount, 1].Font = new Font("Segoe UI",
				8, FontStyle.Underline);
			pdc.Cells[rowCount, 1].Text = "Mass Balance";
			rowCount++;
			// Suspended solids
			pdc.Cells[rowCount, 1].Text = "Suspended Solids in Filtrate";
			pdc.Cells[rowCount, 3].Text = suspendedSolids.ToString();
			pdc.Cells[rowCount, 4].Text = "ppm";
			rowCount++;
			// Cake moisture
			pdc.Cells[rowCount, 1].Text = "Cake Moisture";
			pdc.Cells[rowCount, 3].Text = cakeMoisture.Percentage;
			pdc.Cells[rowCount, 4].Text = cakeMoisture.Unit;
			rowCount++;
			// Washing Efficiency
			pdc.Cells[rowCount, 1].Text = "Washing Efficiency";
			pdc.Cells[rowCount, 3].Text = washingEfficiency.Percentage;
			pdc.Cells[rowCount, 4].Text = washingEfficiency.Unit;

			// The wash water row appears only when the ratio is non-zero, so a zero ratio is shown
			// as absent rather than as 0.
			if (washWaterRatio != 0)
			{
				rowCount++;
				// Wash water
				pdc.Cells[rowCount, 1].Text = "Wash Water Ratio";
				pdc.Cells[rowCount, 3].Text = washWaterRatio.ToString();
				pdc.Cells[rowCount, 4].Text = "fraction";
			}
			// The alignment is reset for every row written above, starting from the incoming row.
			// It does not reach the reaction rows added below.
			for (int count = row; count <= rowCount; count++)
			{
				pdc.Cells[count, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
				pdc.Cells[count, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			}
			ArrayList rList = new ArrayList();
			// Reaction info
			foreach (Reaction r in reactionExtList.ReactionList)
				rList.Add(r);

			// The reactions start after the last parameter row. The two increments after this
			// leave a gap before the next unit's block.
			rowCount = reactionExtList.WriteReactionsPDC(rowCount, pdc, reactionExtList.ReactionList);
			rowCount++;
			rowCount++;
			return rowCount;
		}

        #endregion

        #region drawing methods
        /// <summary>
		/// Draws the element's shape.
		/// </summary>
		/// <param name="engine">A valid rendering engine.</param>
		protected override void DrawShape(IRenderEngine engine)
		{
			// Block mode draws a labelled rectangle and returns early, so the pan shape below is
			// not drawn.
			if (drawAsBlock)
			{
				// To draw the outline color and fill color, you must use the two methods below that are
				// defined in the Rendering class.
				Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

				// Graphics settings that do not set default values and only change them temporarily can be set using a rendering
				// graphics object. Use this type object to temporarily save and restore these settings, and to draw the text block.

				// Get the rendering graphics object.
				IxdaLio.CycadDOM.IRenderGraphics graphics = engine.Graphics;

				// Create a rotation angle at 0 degrees.
				Angle angle = new Angle(0, AngleUnitType.Degrees);

				// Save the current graphics settings.
				IRenderGraphicsState state = graphics.SaveState();

                // First create the rotation transform matrix that is to be used to draw the text.
                TransformOperationQueue transOps = new TransformOperationQueue();

                // Find the center point of the unit.
                Point2D midPoint;

                // Define a temporary text block
                ParagraphText myText = new ParagraphText(Text, Rectangle2D.Empty);

                if (myText != null)
                {
                    Size2D textSize = Rendering.MeasureString(engine, myText.Text);
                    Rectangle2D textRect = new Rectangle2D(
                        BoundingRectangle.Center.X - textSize.Width / 2,
                        BoundingRectangle.Center.Y - textSize.Height / 2,
                        textSize.Width, textSize.Height);
                    // The text is laid out over the whole bounding box so that it is centered in
                    // the block.
                    myText.BoundingRectangle = BoundingRectangle;
                    midPoint = myText.BoundingRectangle.Center;
                    transOps.Enqueue(new TransformRotate(angle, midPoint));

                    // Set the transformation to the opened graphics object for rotating the text.
                    graphics.Transform = transOps.GetCompositeMatrix(graphics.UnitType);

                    Point2D worldPoint = new Point2D();
                    worldPoint.X = myText.BoundingRectangle.Center.X;
                    worldPoint.Y = myText.BoundingRectangle.Center.Y;

                    // Transform a world point to the window.
                    worldPoint = GetTransformedPoint(worldPoint);

                    // Draw the rotated text to position parameters
                    textRect = new Rectangle2D(worldPoint.X - BoundingRectangle.Width / 2,
                      worldPoint.Y - BoundingRectangle.Height / 2,
                      BoundingRectangle.Width,
                      BoundingRectangle.Height);

                    myText.BoundingRectangle = textRect;

                    CoordinateConverter.WorldToPage(this, myText).RenderFill(graphics);
                }
                // Restore the previous graphics settings.
                graphics.RestoreState(state);
			   return;
			}

           

            // The height is split into fifths. The sides run down to four fifths of the height,
            // and a line is drawn two fifths from the top. For example, a height of 0.6 gives a
            // step of 0.12.
            MeasurementUnit vertSep = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 5;

			Point2D tl = new Point2D();
			tl.Y = BoundingRectangle.Top;
			tl.X = BoundingRectangle.Left;

			Point2D tr = new Point2D();
			tr.Y = BoundingRectangle.Top;
			tr.X = BoundingRectangle.Right;

			Point2D midr = new Point2D();
			midr.Y = BoundingRectangle.Bottom - vertSep;
			midr.X = BoundingRectangle.Right;

			Point2D midl = new Point2D();
			midl.Y = BoundingRectangle.Bottom - vertSep;
			midl.X = BoundingRectangle.Left;

			Point2D bl = new Point2D();
			bl.Y = BoundingRectangle.Bottom;
			// The lowest point of the pan is at the horizontal middle, giving a V-shaped bottom
			// between the two side points.
			bl.X = (BoundingRectangle.Right - BoundingRectangle.Left) / 2 + BoundingRectangle.Left;

			Polyspline pSpline = new Polyspline();

			Point2D lPoint = new Point2D();
			Point2D lPoint1 = new Point2D();

			// Use a Line object to create the segments of the two-dimensional polyline.
			lPoint.X = tl.X;
			lPoint.Y = tl.Y;
			lPoint1.X = midl.X;
			lPoint1.Y = midl.Y;
			Line polyLine = new Line(lPoint, lPoint1);

			lPoint.X = midl.X;
			lPoint.Y = midl.Y;
			lPoint1.X = bl.X;
			lPoint1.Y = bl.Y;
			Line polyLine1 = new Line(lPoint, lPoint1);


			lPoint.X = bl.X;
			lPoint.Y = bl.Y;
			lPoint1.X = midr.X;
			lPoint1.Y = midr.Y;
			Line polyLine2 = new Line(lPoint, lPoint1);

			lPoint.X = midr.X;
			lPoint.Y = midr.Y;
			lPoint1.X = tr.X;
			lPoint1.Y = tr.Y;
			Line polyLine3 = new Line(lPoint, lPoint1);

			// The segments join top-left, left side, bottom point, right side and top-right. This
			// leaves the top open for the separate line below.
			pSpline.AddToTail(polyLine);
			pSpline.AddToTail(polyLine1);
			pSpline.AddToTail(polyLine2);
			pSpline.AddToTail(polyLine3);

			// To draw the outline color and fill color, you must use the two methods below that are
			// defined in the Rendering class.
			Rendering.FillGeometryPrimitive(engine, pSpline);
			Rendering.DrawGeometryPrimitive(engine, pSpline);

			lPoint.X = tl.X;
			lPoint.Y = tl.Y + (2 * vertSep);
			lPoint1.X = tr.X;
			lPoint1.Y = tr.Y + (2 * vertSep);
			// This line is drawn, not filled, across the full width two fifths of the way down.
			Rendering.DrawLine(engine, lPoint, lPoint1);
		}

        #endregion
        #region element overrides

        /// <summary>
        /// Draws the control's text.
        /// </summary>
        /// <param name="engine">A valid rendering engine.</param>
        protected override void DrawText(IRenderEngine engine)
		{
			// Is there a tag set for the equipment
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}

		/// <summary>
		/// Rotates the tag.
		/// </summary>
		/// <param name="engine">The engine.</param>
		private void RotateTag(IRenderEngine engine)
		{
			// Define a temporary text block
			using (Style myTextStyle = new Style())
			{
				myTextStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				myTextStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				myTextStyle.OutlineProperties.Weight = LineWeight.Thin;

				using (System.Drawing.Font f = new System.Drawing.Font(Style.TextProperties.Font.Name,
					Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					myTextStyle.TextProperties.Font = f;

					// The style is applied before measuring, so the tag size follows the element's
					// font.
					engine.Graphics.SetStyle(myTextStyle);

					// Get the rendering graphics object.
					IxdaLio.CycadDOM.IRenderGraphics graphics = engine.Graphics;

					ParagraphText myText = new ParagraphText("", Rectangle2D.Empty);

					myText.Text = equipmentTag;
					Size2D textSize = Rendering.MeasureString(engine, equipmentTag);

					// The tag box is centered on the tag control point.
					myText.BoundingRectangle = new Rectangle2D(
						EquipmentTagControlPoint.X - textSize.Width / 2,
						EquipmentTagControlPoint.Y - textSize.Height / 2,
						textSize.Width, textSize.Height);
					// Create a rotation angle at 0 degrees.
					Angle angle = new Angle(0, AngleUnitType.Degrees);

					// Save the current graphics settings.
					IRenderGraphicsState state = graphics.SaveState();

                    // First create the rotation transform matrix that is to be used to draw the text.
                    TransformOperationQueue transops = new TransformOperationQueue();

                    // Defining the midpoint of the text to be transformed
                    Point2D midPoint = new Point2D();
                    // Find the center point of the text that will be rotated.
                    if (myText != null)
                    {
                        midPoint = CoordinateConverter.WorldToPage(this, myText.BoundingRectangle.Center);
                    }
                    if (myText == null)
                    {
                        return;
                    }
                    transops.Enqueue(new TransformRotate(angle, midPoint));

                    // Set the transformation to the opened graphics object for rotating the text.
                    graphics.Transform = transops.GetCompositeMatrix(graphics.UnitType);
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5,MeasurementUnitType.Points));
					// Draw the rotated text to the page
				    CoordinateConverter.WorldToPage(this, myText).RenderFill(graphics);
					// The outline gives the tag a box of 0.5 point weight around its text.
					CoordinateConverter.WorldToPage(this, myText.BoundingRectangle).RenderOutline(graphics);
					// Restore the previous graphics settings.
					graphics.RestoreState(state);
				}
			}
		}

		/// <summary>
		/// Called when element's size or position is changing.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnSizePositionChanging(EventArgs e)
		{
			base.OnSizePositionChanging(e);
		}

		/// <summary>
		/// Called when a connectable element's connection point is connected to a plug point.
		/// </summary>
		/// <param name="connectionPoint">Connection point.</param>
		/// <param name="plugPoint">Plug point.</param>
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint,
		  PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			if (plugPoint != null)
			{
			    if (connectionPoint.Type == ConnectionPointType.Output)
			    {
			        if (connectionPoint.Name == "Solids Out")
			        {
			            if (plugPoint.Owner is ProcessStream)
			            {
			              // A stream ID is recorded only for an output connection named "Solids
			              // Out" that is plugged into a ProcessStream.
			              streamOut = (plugPoint.Owner as ProcessStream).ProcessStreamID;
			            }
			        }
			    }
			}
		}

		/// <summary>
		/// Called when connectable element's connection point is disconnected from a plug point.
		/// </summary>
		/// <param name="connectionPoint">Connection point.</param>
		/// <param name="plugPoint">Plug point.</param>
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint,
		  PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			if (plugPoint != null)
			{
			    if (connectionPoint.Type == ConnectionPointType.Output)
			    {
			        if (connectionPoint.Name == "Solids")
			        {
			            // Disconnecting an output named "Solids" clears the recorded stream to -1.
			            streamOut = -1;
			        }
			    }
			}
		}

		/// <summary>
		/// When this function is implemented in a derived class, this method should
		/// copy derived class internals from another object to the current
		/// object that is it clones all the internals.
		/// </summary>
		/// <param name="shallowCopy">Object to shallow copy.</param>
		/// <param name="resetNontransferableData">true if new model entities
		/// should be assigned to model entities that should not be transferred.</param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Only a FilterPan receives the extra fields. Other targets get only the base copy.
			if (!(shallowCopy is FilterPan))
		      return;

			(shallowCopy as FilterPan).CakeMoisture = (ValueAndPercentage)cakeMoisture.Clone();
			(shallowCopy as FilterPan).WashWaterRatio = washWaterRatio;
			(shallowCopy as FilterPan).SuspendedSolids = suspendedSolids;
			(shallowCopy as FilterPan).Temperature = (TemperatureAndUnit)temperature.Clone();
			(shallowCopy as FilterPan).Pressure = (PressureAndUnit)pressure.Clone();
			(shallowCopy as FilterPan).EnergyBalance = energyBalance;
			(shallowCopy as FilterPan).HeatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
			(shallowCopy as FilterPan).WashingEfficiency = (ValueAndPercentage)washingEfficiency.Clone();
			(shallowCopy as FilterPan).EquipmentTag = equipmentTag;
			(shallowCopy as FilterPan).EquipmentDescription = equipmentDescription;
			(shallowCopy as FilterPan).HeatLoss = (EnergyLoss)heatloss.Clone();
			(shallowCopy as FilterPan).DesignMode = designMode;
			(shallowCopy as FilterPan).NumberOf = numberOf;
			(shallowCopy as FilterPan).MaterialsOfConstruction = materialsOfConstruction;
			(shallowCopy as FilterPan).EquipmentType = equipmentType;
			(shallowCopy as FilterPan).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as FilterPan).pTagControlPointOffset = pTagControlPointOffset;
        }
        #endregion

		/// <summary>
		/// Returns true if element allows editing the text.
		/// </summary>
		/// <returns>See description above.</returns>
		public override bool CanEditText()
		{
			// Only Decorators allow editing the text.
			return false;
		}

        #endregion
        #endregion
    }
}
