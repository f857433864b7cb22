/*
 * Defines a belt filter process unit for a flowsheet drawing. It holds the unit's design inputs,
 * such as cake moisture, wash water ratio, washing efficiency, suspended solids, area, operating
 * conditions, energy balance and reactions. It draws itself either as a belt picture or as a
 * labelled block, and it writes its data to XML and to spreadsheet sheets. Two inlets, three
 * outlets and a design point are attached when the element is added to a diagram, and
 * PositionConnectionPoints spaces them along the width. The yellow equipment-tag handle is stored
 * as an offset from the element's centre, so adding, moving, resizing, dragging and deserializing
 * all rebuild its location as centre plus offset. SerializeObjectInfo and DeserializeObjectInfo
 * must keep the same field order, and version checks let older archives skip fields they lack.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using FarPoint.Win.Spread;
using System.Xml;
using DorvoTec;
using CycadDOM = IxdaLio.CycadDOM;
using Serialization = IxdaLio.Serialization;
using Measurement = IxdaLio.CycadDOM.Measurement;
using Design = IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
	[CustomElementType("FilterBelt", "Dana", "Old Library")]
	[Description("FilterBelt")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    [CycadElement("ProcessUnit")]
	public class FilterBelt : Custom2DElement, IProcessUnit, IProcessUnitResults, IDesignPointContainer
	{

		#region FilterBelt Class Variables
		/// <summary>
		/// When true, DrawShape draws only the bounding rectangle with Text centred in it, instead
		/// of the belt picture.
		/// </summary>
		private bool drawAsBlock = false;
		/// <summary>
		/// Saved with the element and changed through Active, which raises change events but does
		/// not repaint.
		/// </summary>
		private bool active = true;
		private double washWaterRatio = 0;
		private double suspendedSolids = 0;
		/// <summary>
		/// Holds the ProcessStreamID of the stream plugged into the matched outlet in
		/// OnConnectedToPlugPoint, and is set to -1 on the matching disconnect. It starts at 0 and
		/// is saved in the archive.
		/// </summary>
		private int streamOut = 0;

        /// <summary>
        /// Fixed text shown for the Reactions property; the reactions themselves are kept in
        /// reactionExtList.
        /// </summary>
        private string reactions = "Reactions";
        private eDesignMode designMode = eDesignMode.Design;
        private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
        private ValueAndPercentage washingEfficiency = new ValueAndPercentage();
        /// <summary>
        /// The connection points are created with the element but are only put into
        /// ConnectionPoints in OnAddToDiagram. PositionConnectionPoints sets their offsets from the
        /// element's width.
        /// </summary>
        private CycadDOM.ConnectionPoint input1 = new CycadDOM.ConnectionPoint(CycadDOM.ConnectionPointType.Inlet, ElementPointPositionType.NorthWest, "Feed");
        private CycadDOM.ConnectionPoint input2 = new CycadDOM.ConnectionPoint(CycadDOM.ConnectionPointType.Inlet, ElementPointPositionType.NorthWest, "Wash Water");
        private CycadDOM.ConnectionPoint output1 = new CycadDOM.ConnectionPoint(CycadDOM.ConnectionPointType.Outlet, ElementPointPositionType.EastMiddle, "Filtrate");
        private CycadDOM.ConnectionPoint output2 = new CycadDOM.ConnectionPoint(CycadDOM.ConnectionPointType.Outlet, ElementPointPositionType.SouthMiddle, "Cake");
        private CycadDOM.ConnectionPoint output3 = new CycadDOM.ConnectionPoint(CycadDOM.ConnectionPointType.Outlet, ElementPointPositionType.EastMiddle, "Wash");
        /// <summary>
        /// The same DesignPoint instance is added to designPoints in both constructors and to
        /// ConnectionPoints in OnAddToDiagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(CycadDOM.ConnectionPointType.Inlet, ElementPointPositionType.Center, "Design Point");
        /// <summary>
        /// Stays -1 until a value is assigned through ProcessUnitID; it is the first value written
        /// to the archive.
        /// </summary>
        private int processUnitID = -1;
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private System.Collections.ArrayList componentsList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Overwritten each time the ProcessType getter runs. EquipmentList and
        /// ProcessDesignCriteria copy it into equipmentType when that field is empty.
        /// </summary>
        private string processType = "";
        private AreaAndUnit area = new AreaAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        /// <summary>
        /// Filled only when reading an archive of exactly version 1.0.0.3. The heatloss field below
        /// is the one used by HeatLoss, the archive writer and the XML output.
        /// </summary>
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// Tag location in drawing coordinates, starting at (0.5, 0.5) inch. It is rebuilt from the
        /// bounding-rectangle centre plus pTagControlPointOffset whenever the element is added,
        /// moved or resized.
        /// </summary>
        private CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new CycadDOM.Geometry2D.Point2D(0.5, 0.5, CycadDOM.Measurement.MeasurementUnitType.Inch);
        private int numberOf = 1;
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Created once, in BuildControlPoints. The point callbacks compare against this instance
        /// by reference to recognise the tag handle.
        /// </summary>
        private CycadDOM.ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the centre of BoundingRectangle. This is the tag value that
        /// carries over when the element moves, because the location is rebuilt from it.
        /// </summary>
        private CycadDOM.Geometry2D.Point2D pTagControlPointOffset;
        private ConnectionPointCollection designPoints;
		#endregion FilterBelt Class Variables

		/// <summary>
		/// A new element gets a 0.5 point outline and a design-point collection owned by this
		/// element that holds designpt.
		/// </summary>
		public FilterBelt() : base()
		{
			Measurement.MeasurementUnit width = new Measurement.MeasurementUnit(.5, Measurement.MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(width);
			this.designPoints = new CycadDOM.ConnectionPointCollection((Element) this);
			if(this.DesignPoints.Count == 0)
			{
				this.designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// Used when the element is read from an archive. Field initialisers run before the base
		/// constructor, so designpt already exists here. The design-point collection is not read
		/// from the archive in this class, so it is rebuilt here with designpt.
		/// </summary>
		[Description("Constructor.")]
		protected FilterBelt(Serialization.StructuredDeserializationArchive archive) : base(archive)
		{
			this.designPoints = new CycadDOM.ConnectionPointCollection((Element) this);
			if(this.DesignPoints.Count == 0)
			{
				this.designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// The write order here is the read order in DeserializeObjectInfo. A field that is added
		/// or moved has to change both methods, and it needs a version step with a matching check
		/// on the read side.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(Serialization.StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 9);
			archive.Write(this.processUnitID);
			archive.WriteObject(this.cakeMoisture);
			archive.Write(this.streamOut);
			archive.Write(this.washWaterRatio);
			archive.WriteObject(this.washingEfficiency);
			archive.Write(this.suspendedSolids);
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			archive.WriteObject(this.area);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			// Enums are narrowed to short and then widened to int, so the archive holds a 32-bit
			// int. DeserializeObjectInfo reads it with ReadInt32 and casts it back to the enum.
			archive.Write((int)(short) this.energyBalance);
			archive.WriteObject(this.heatTransferDuty);
			archive.Write(this.equipmentTag);
			archive.Write(this.equipmentDescription);
			archive.WriteObject(this.heatloss);
			archive.Write((int)(short) this.designMode);
			archive.Write(this.numberOf);
			archive.Write((int)(short) this.materialsOfConstruction);
			archive.Write(this.drawAsBlock);
			archive.Write(this.equipmentType);
			archive.Write(this.active);
			archive.WriteObject(this.reactionExtList);
		}

		/// <summary>
		/// Values are read in the order SerializeObjectInfo wrote them. Because of the `as` casts,
		/// an object read back with a different type becomes null instead of throwing.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(Serialization.StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			Serialization.DottedVersion version = archive.ReadVersion(2, 0, 0, 9);

			this.processUnitID = archive.ReadInt32();
			this.cakeMoisture = archive.ReadObject() as ValueAndPercentage;
			this.streamOut = archive.ReadInt32();
			this.washWaterRatio = archive.ReadDouble();
			this.washingEfficiency = archive.ReadObject() as ValueAndPercentage;
			this.suspendedSolids = archive.ReadDouble();
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.area = archive.ReadObject() as AreaAndUnit;
				this.temperature = archive.ReadObject() as TemperatureAndUnit;
				this.pressure = archive.ReadObject() as PressureAndUnit;
				this.energyBalance = (eEnergyBalance) archive.ReadInt32();
				this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.equipmentTag = archive.ReadString();
				this.equipmentDescription = archive.ReadString();
			}
			if(version == Serialization.DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				designMode = (eDesignMode) archive.ReadInt32();
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.numberOf = archive.ReadInt32();
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				this.materialsOfConstruction = (eVesselMaterialsOfConstruction) archive.ReadInt32();
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				this.equipmentType = archive.ReadString();
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				this.active = archive.ReadBoolean();
			}
			if(version > Serialization.DottedVersion.BuildVersion(1, 0, 0, 9))
			{
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}
		}
		#region IElementBrowserVisible Members

		/// <summary>
		/// Text drawn in the centre of the unit when it is drawn as a block.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true), MergableProperty(false), CycadElement]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// An equal value raises no events. Otherwise the change is bracketed by changing
				// and changed events, with a repaint in between. The other appearance setters
				// below follow the same pattern.
				if(this.Text != value)
				{
					this.RaisePropertyChangingEvent("Text", false);

					base.Text = value;

					Invalidate();

					this.RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get
			{
				return drawAsBlock;
			}
			// Invalidate is needed so the next paint switches between the block form and the belt
			// picture.
			set
			{
				if(this.drawAsBlock != value)
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");

					this.drawAsBlock = value;

					Invalidate();

					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}
		#endregion IElementBrowserVisible Members

		#region Default Element Properties

		/// <summary>
		/// The visibility of the element. 
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[MergableProperty(false), CycadElement]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if(Visible != value)
				{
					this.RaisePropertyChangingEvent("Visible", false);

					base.Visible = value;

					Invalidate();

					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		/// <summary>
		/// Defines the visual elements visible on the drawing.
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new CycadDOM.Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				if(Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);

					base.Style = value;

					Invalidate();

					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		/// <summary>
		/// Specifies the layers the element belongs to.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new CycadDOM.ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		/// <summary>
		/// Size of the element.
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new CycadDOM.Geometry2D.Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if(this.Size != value)
				{
					this.RaisePropertyChangingEvent("Size", false);

					base.Size = value;

					Invalidate();

					this.RaisePropertyChangedEvent("Size", false); ;
				}
			}
		}

		/// <summary>
		/// The Opacity value specifies the transparency level of the element. 
		/// </summary>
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
				if(this.Opacity != value)
				{
					this.RaisePropertyChangingEvent("Opacity", false);

					base.Opacity = value;

					Invalidate();

					this.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		/// <summary>
		/// The pin point of the element.
		/// </summary>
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
				if(PinPoint != value)
				{
					this.RaisePropertyChangingEvent("Pinpoint", false);

					base.PinPoint = value;

					Invalidate();

					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		#endregion Default Element Properties

		#region IProcess Members

		[Category("Process Unit")]
		public CycadDOM.ConnectionPointCollection DesignPoints
		{
			get
			{
				return this.designPoints;
			}
			// Replacing the collection raises no events and does not move designpt into the new
			// collection.
			set
			{
				if(this.designPoints != value)
				{
					this.designPoints = value;
				}
			}
		}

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
		/// Fixed display name; Description below returns the same text.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "FilterBelt";
			}
		}

		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "FilterBelt";
			}
		}

		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
		public bool Active
		{
			get
			{
				return active;
			}
			// Only change events are raised here; nothing is repainted.
			set
			{
				if(active != value)
				{
					this.RaisePropertyChangingEvent("Active");
					active = value;
					this.RaisePropertyChangedEvent("Active");
				}
			}
		}

		#endregion
		#region Reactions

		/// <summary>
		/// Read-only text. The Editor attribute makes the property grid open UIReactionEventEditor
		/// on this property, and that is where reactions are edited.
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
					return reactionExtList;
				return null;
			}
			// The list set here is written last in the archive, and it is also output by
			// XmlProcessUnit and ProcessDesignCriteria.
			set
			{
				if(reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);

					reactionExtList = value;

					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}
		#endregion Reactions
		#region ProcessUnit Class Methods
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
        [CycadElement]
        [Category("Process Unit")]
        public int ProcessUnitID
		{
			get
			{
				return processUnitID;
			}
			// Set without change events or a repaint.
			set 
			{
				if(processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		public DesignPoint DesignPoint
		{
			get
			{
				return this.designpt;
			}
			// Replacing designpt does not update designPoints or ConnectionPoints, which keep the
			// instance they were given.
			set
			{
				this.designpt = value;
			}
		}

		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get
			{
				return designMode;
			}
			// Set without events. The value is saved in the archive and written to XML by its enum
			// name.
			set
			{
				if(designMode != value)
				{
					designMode = value;
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		[Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
		public EnergyLoss HeatLoss
		{
			get
			{
				return this.heatloss;
			}
			set
			{
				if(this.heatloss != value)
				{
					this.RaisePropertyChangingEvent("HeatLoss");
					this.heatloss = value;
					this.RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		[Category("Vessel")]
		[Description("Filter Area")]
		[Hookable(true)]
		[Recordable(true), InvalidateOnChanged(true), CycadElement]
        public AreaAndUnit Area
		{
			get
			{ 
				return area;
			}
			set
			{
				if(area != value)
				{
					this.RaisePropertyChangingEvent("Area", true);

					area = value;

					this.RaisePropertyChangedEvent("Area", true);
				}
			}
		}

		[Category("Vessel")]
		[Description("Vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true), CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return materialsOfConstruction;
			}
			set
			{
				if(materialsOfConstruction != value)
				{
					this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);

					materialsOfConstruction = value;

					this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("Filter Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true), CycadElement]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return temperature;
			}
			set
			{
				if(temperature != value)
				{
					this.RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("Filter Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true), CycadElement]
		public PressureAndUnit Pressure
		{
			get 
			{ 
				return pressure;
			}
			set
			{
				if(pressure != value)
				{
					this.RaisePropertyChangingEvent("Pressure", true);

					pressure = value;

					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return energyBalance;
			}
			set
			{
				if(energyBalance != value)
				{
					this.RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					this.RaisePropertyChangedEvent("EnergyBalance");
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
				if(heatTransferDuty != value)
				{
					this.RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					this.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		[Description("The percentage of moisture in the filter cake stream.")]
		[CycadElement]
		[Category("Calculation")]
		public ValueAndPercentage CakeMoisture
		{
			get
			{
				return cakeMoisture;
			}
			set
			{
				if(cakeMoisture != value)
				{
					this.RaisePropertyChangingEvent("Solids");
					cakeMoisture = value;
					this.RaisePropertyChangedEvent("Solids");
				}
			}
		}

		[Description("The ratio of wash water to the feed solids.")]
		[CycadElement]
		[Category("Calculation")]
		public double WashWaterRatio
		{
			get
			{
				return washWaterRatio;
			}
			set
			{
				if(washWaterRatio != value)
				{
					this.RaisePropertyChangingEvent("Wash water");
					washWaterRatio = value;
					this.RaisePropertyChangedEvent("Wash water");
				}
			}
		}

		[Description("The efficiency of the washing.")]
		[CycadElement]
		[Category("Calculation")]
		public ValueAndPercentage WashingEfficiency
		{
			get
			{
				return washingEfficiency;
			}
			set
			{
				if(washingEfficiency != value)
				{
					this.RaisePropertyChangingEvent("Washing Efficiency");
					washingEfficiency = value;
					this.RaisePropertyChangedEvent("Washing Efficiency");
				}
			}
		}

		[Description("The suspended solids in the filtrate in parts per million.")]
		[CycadElement]
		[Category("Calculation")]
		public double SuspendedSolids
		{
			get
			{
				return suspendedSolids;
			}
			set
			{
				if(suspendedSolids != value)
				{
					this.RaisePropertyChangingEvent("Suspended Solids");
					suspendedSolids = value;
					this.RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}

		[CycadElement]
        [Description("Sets the values for the Connection Points.")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
		{
			get 
			{
				return base.ConnectionPoints;
			}
		}

		[Category("Process Unit")]
		[Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement]
		[System.ComponentModel.Editor(typeof(Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get 
			{
				return equipmentTag;
			}
			// Set without change events. Invalidate repaints the element so DrawText redraws the
			// tag, which is hidden while the tag is empty or a single space.
			set
			{
				if(equipmentTag != value)
				{
					equipmentTag = value;
					this.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[System.ComponentModel.Editor(typeof(Design.MultilineTextEditor), typeof(UITypeEditor))]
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
					this.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[System.ComponentModel.Editor(typeof(Design.MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get 
			{
				return equipmentType;
			}
			// When left empty, EquipmentList and ProcessDesignCriteria fill this field from
			// processType.
			set
			{
				if(equipmentType != value)
				{
					equipmentType = value;
					this.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			// The getter takes the second '.'-separated part of ToString() and stores it in
			// processType. For "A.B.C" it returns "B". A value given to the setter is therefore
			// replaced on the next read.
			get
			{
				string sType = ToString();
				string[] sTypeParts = {"", ""};
				sTypeParts = sType.Split(new Char[] {'.'});
				processType = sTypeParts[1];
				return this.processType;
			}
			set
			{
				if(processType != value)
				{
					processType = value;
				}
			}
		}

		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			// Unlike the other setters, this one raises events on every assignment, even when the
			// value does not change.
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				this.numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public CycadDOM.Geometry2D.Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			// Changing the tag location is announced both as a size-position change and as a
			// property change, on each side of the assignment.
			set
			{
				CycadDOM.Geometry2D.Point2D qvalue = value;
				if(pTagControlPointLocation != qvalue)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");

					this.RaiseSizePositionChangingEvent();

					pTagControlPointLocation = qvalue;

					RaiseSizePositionChangedEvent();

					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#endregion ProcessUnit Class Methods

		#region FilterBelt Control Point Routines
		/// <summary>
		/// Adds the tag handle to the base control points each time the points are built. The
		/// handle is created only on the first build, so the same instance is reused and the
		/// reference checks in the callbacks keep matching. It has an Empty offset because its
		/// location comes from GetElementPointLocationCallback.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints();

			if(pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(CycadDOM.ElementPointPositionType.Anywhere, CycadDOM.Geometry2D.Point2DExtended.Empty);
				pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
			}
			controlPoints.Add(pTagControlPoint);

			return controlPoints;
		}
        
        /// <summary>
        /// Returning true for the tag handle sends its location and moves through the callbacks
        /// below; every other point uses the base behaviour.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if(elementPoint == pTagControlPoint)
				return true;

			return base.GetElementPointCallbackSupported (elementPoint);
		}

		/// <summary>
		/// The tag handle reports the stored tag location; any other point gets its location from
		/// the base class.
		/// </summary>
		public override CycadDOM.Geometry2D.Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			CycadDOM.Geometry2D.Point2D bottomleft = new CycadDOM.Geometry2D.Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);

			if(elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback (elementPoint);
		}
        
		/// <summary>
		/// Every move request is accepted, and the offset is never adjusted.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref CycadDOM.Geometry2D.Size2D offset, bool allowAdjustingOffset)
        {
            return true;
		}

		/// <summary>
		/// Only the tag handle is handled. For example, with the centre at (3, 2) inch and the tag
		/// at (3, 2.375), a drag of (0.5, 0) moves the tag to (3.5, 2.375) and sets the offset to
		/// (0.5, 0.375).
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, CycadDOM.Geometry2D.Size2D offset)
		{
			if(elementPoint == pTagControlPoint)
			{
				CycadDOM.Geometry2D.Point2D p = EquipmentTagControlPoint;
				p.Offset(offset);

				// The offset is updated before the location is assigned, so both already agree
				// when the property's size-position events fire.
				pTagControlPointOffset.X = p.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = p.Y - BoundingRectangle.Center.Y;

				EquipmentTagControlPoint = p;
			}
		}
		#endregion FilterBelt Control Point Routines
		/// <summary>
		/// Connection points are added only when the collection is empty, so an element that
		/// already has them does not get a second set. They are added in this order: feed, wash
		/// water, filtrate, cake, wash, design point.
		/// </summary>
		protected override void OnAddToDiagram(CycadDOM.Document document)
		{
			base.OnAddToDiagram(document);
			if(this.ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(input2);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(output2);
				ConnectionPoints.Add(output3);
				ConnectionPoints.Add(designpt);
			}
			CycadDOM.Geometry2D.Point2D tagCenter = BoundingRectangle.Center;
			// While no offset is stored, the tag offset is pushed down by 1.5 times the
			// half-height. For example, with a 0.5 inch tall element the offset Y is 0.375 inch. A
			// stored offset (a copy's, or one dragged before) is kept.
			if(pTagControlPointOffset == new CycadDOM.Geometry2D.Point2D())
				pTagControlPointOffset.Y = pTagControlPointOffset.Y + BoundingRectangle.Height/2*1.5;
			// Location is centre plus offset. A centre of (3, 2) inch with an offset of (0, 0.375)
			// puts the tag at (3, 2.375).
			tagCenter.Offset(pTagControlPointOffset);
			pTagControlPointLocation = tagCenter;
			// The offsets are computed from the width at this moment. OnSizePositionChanged does
			// not call PositionConnectionPoints, so a later resize leaves them unchanged.
			PositionConnectionPoints();
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);
            // A size in pixels means no real size has been set yet. The symbol then falls back to
            // 2 x 0.5 inches. Assigning base.Size directly skips the property-changing events
            // raised by this class's Size setter.
            if(Size.GetUnitType() == Measurement.MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new Measurement.MeasurementUnit(2.0, Measurement.MeasurementUnitType.Inch), 
                    new Measurement.MeasurementUnit(.5, Measurement.MeasurementUnitType.Inch));
            }
			// The tag follows the element: its location is rebuilt from the new centre plus the
			// stored offset, so a move keeps the tag at the same place relative to the element.
			CycadDOM.Geometry2D.Point2D newPoint= new CycadDOM.Geometry2D.Point2D((double)this.BoundingRectangle.Center.X, 
				(double)this.BoundingRectangle.Center.Y);
            newPoint.X = newPoint.X + pTagControlPointOffset.X;
			newPoint.Y = newPoint.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = newPoint;
		}

		/// <summary>
		/// Builds a ParameterList element with the unit parameters, then an EnergyBalanceList child
		/// holding the balance type, heat duty and heat loss, then the reactions. New elements are
		/// created from node.OwnerDocument so they can be appended under node.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml processUnitXml = new CycadXml();
			processUnitXml.AppendXmlParameterNode(parameterList, "Design Mode", designMode.ToString(), "");
			processUnitXml.AppendXmlParameterNode(parameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
			processUnitXml.AppendXmlParameterNode(parameterList, "Pressure", Pressure.Pressure, Pressure.Unit);
			processUnitXml.AppendXmlParameterNode(parameterList, "Cake Moisture", cakeMoisture.Percentage, cakeMoisture.Unit);
			processUnitXml.AppendXmlParameterNode(parameterList, "Wash Water Ratio", washWaterRatio.ToString(), "");
			processUnitXml.AppendXmlParameterNode(parameterList, "Suspended Solids", suspendedSolids.ToString(), "");
			processUnitXml.AppendXmlParameterNode(parameterList, "Washing Efficiency", washingEfficiency.Percentage.ToString(), "");
			XmlElement energyBalanceList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");

			CycadXml duty = new CycadXml();
			duty.AppendXmlParameterNode(energyBalanceList, "Energy Balance", energyBalance.ToString(), "");
			duty.AppendXmlParameterNode(energyBalanceList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

			// This new EnergyLoss is used only to call XmlHeatLoss. The unit's own heatloss is
			// passed in, and its entries are written into energyBalanceList.
			EnergyLoss energyLoss = new EnergyLoss();
			energyLoss.XmlHeatLoss(heatloss, energyBalanceList);
			parameterList.AppendChild(energyBalanceList);
			reactionExtList.XmlWriteReactions(parameterList);
			// ParameterList is attached to node only after all its children are in place.
			node.AppendChild(parameterList);
		}


		/// <summary>
		/// Fills row r of the equipment list, starting one column right of col and leaving col+2
		/// blank. With col = 0: type goes in 1, temperature 3, pressure 4, volume 5, design volume
		/// 6, materials 7, mass in 8, mass out 9, out minus in 10 and heat duty 11. The row number
		/// is returned unchanged.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv) 
		{
			int column = col;
			int r = row;

			column = column + 1;
			// An empty type is replaced in the field itself, so the value stays on the element and
			// is saved with it.
			if (equipmentType == "")
				equipmentType = processType;
			shv.Cells[r, column].Text = equipmentType; 
			column = column + 1;
			column = column + 1;
			shv.Cells[r, column].Text = Temperature.Temperature + ", " + Temperature.Unit;
			column = column + 1;
			shv.Cells[r, column].Text = Pressure.Pressure + ", " + Pressure.Unit;
			column = column + 1;
			shv.Cells[r, column].Text = VolumeToUnit();
			column = column + 1;
			shv.Cells[r, column].Text = VolumeDesignToUnit();
			column = column + 1;
			shv.Cells[r, column].Text = MaterialsOfConstruction.ToString();

			double massIn = 0;
			double massOut = 0;
			// This one number cell type, with 4 decimal places, is shared by the three mass cells.
			FarPoint.Win.Spread.CellType.NumberCellType probableErrorCell = new FarPoint.Win.Spread.CellType.NumberCellType();
			probableErrorCell.DecimalPlaces = 4;
			column = column + 1;
			massIn = MassToUnit();
			shv.Cells[r, column].Value = MassToUnit();
			shv.Cells[r, column].CellType = probableErrorCell;
			column = column + 1;
			massOut = MassFromUnit();
			shv.Cells[r, column].Value = massOut;
			shv.Cells[r, column].CellType = probableErrorCell;
			column = column + 1;
			// Out minus in. For example, 10.5 in and 10.4 out shows -0.1000.
			shv.Cells[r, column].Value = massOut - massIn;
			shv.Cells[r, column].CellType = probableErrorCell;

			column = column + 1;
			shv.Cells[r, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

			return r;
		}

		/// <summary>
		/// Each helper builds a new MassAndEnergyFlowsProcessUnit and passes this element to it, so
		/// the flow is computed again on every call.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit tU = new MassAndEnergyFlowsProcessUnit();
			return tU.MassToUnit((Custom2DElement) this);
		}
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit tU = new MassAndEnergyFlowsProcessUnit();
			return tU.MassFromUnit(this);
		}

		/// <summary>
		/// Formats the volume with "{0:f2}" in the current culture and appends the stream volume
		/// units. For example, 12.3456 becomes "12.35, " followed by the unit.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit mU = new MassAndEnergyFlowsProcessUnit();
			int nDecCnt = 2;
			string message = "{0:f" + nDecCnt.ToString() + "}";
			double m = mU.VolumeToUnit(this);
			string n = mU.ProcessStreamVolumeUnits();
			return (String.Format(message, m)) + ", " + n;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit mU = new MassAndEnergyFlowsProcessUnit();
			int nDecCnt = 2;
			string message = "{0:f" + nDecCnt.ToString() + "}";
			double m = mU.VolumeDesignToUnit(this);
			string n = mU.ProcessStreamVolumeUnits();
			return (String.Format(message, m)) + ", " + n;
		}

		/// <summary>
		/// Writes labels in column 1, values in column 3 and units in column 4, in three underlined
		/// sections separated by blank rows. With row = 10: Equipment heading 12, type 13, number
		/// 14, area 15; Operating Conditions heading 17, temperature 18, pressure 19; Mass Balance
		/// heading 21, solids 22, moisture 23, washing efficiency 24. The wash water ratio goes in
		/// 25 only when it is nonzero.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int r = 0;

			r = row;

			r = r + 1;
			r = r + 1;
			pdc.Cells[r,1].Font = new Font("Segoe UI", 8.0f, FontStyle.Underline);
			pdc.Cells[r,1].Text = "Equipment"; 
			r = r + 1;
			pdc.Cells[r,1].Text = "Type";
			if (equipmentType == "")
				equipmentType = processType;
			pdc.Cells[r,3].Text = equipmentType; 
			r = r + 1;
			pdc.Cells[r,1].Text = "Number of units";
			pdc.Cells[r,3].Text = numberOf.ToString();
			r = r + 1;
			pdc.Cells[r,1].Text = "Filter Area";
			pdc.Cells[r,3].Text = area.Area; 
			pdc.Cells[r,4].Text = area.Unit; 

			r = r + 1;
			r = r + 1;
			pdc.Cells[r,1].Font = new Font("Segoe UI", 8.0f, FontStyle.Underline);
			pdc.Cells[r,1].Text = "Operating Conditions"; 
			r = r + 1;
			pdc.Cells[r,1].Text = "Temperature";
			pdc.Cells[r,3].Text = Temperature.Temperature; 
			pdc.Cells[r,4].Text = Temperature.Unit; 
			r = r + 1;
			pdc.Cells[r,1].Text = "Pressure";
			pdc.Cells[r,3].Text = Pressure.Pressure; 
			pdc.Cells[r,4].Text = Pressure.Unit; 

			r = r + 1;
			r = r + 1;
			pdc.Cells[r,1].Font = new Font("Segoe UI", 8.0f, FontStyle.Underline);
			pdc.Cells[r,1].Text = "Mass Balance";
			r = r + 1;
			pdc.Cells[r,1].Text = "Suspended Solids in Filtrate";
			pdc.Cells[r,3].Text = suspendedSolids.ToString();
			pdc.Cells[r,4].Text = "ppm"; 
			r = r + 1;
			pdc.Cells[r,1].Text = "Cake Moisture";
			pdc.Cells[r,3].Text = cakeMoisture.Percentage; 
			pdc.Cells[r,4].Text = cakeMoisture.Unit; 
			r = r + 1;
			pdc.Cells[r,1].Text = "Washing Efficiency";
			pdc.Cells[r,3].Text = washingEfficiency.Percentage; 
			pdc.Cells[r,4].Text = washingEfficiency.Unit; 
			// A zero ratio leaves this row out, so the section ends one row earlier.
			if(washWaterRatio != 0)
			{
				r = r + 1;
				pdc.Cells[r,1].Text = "Wash Water Ratio";
				pdc.Cells[r,3].Text = washWaterRatio.ToString(); 
				pdc.Cells[r,4].Text = "fraction"; 
			}
				
			

			// Value and unit columns are centred from the starting row down to the last fixed row.
			// Reaction rows written afterwards are not included.
			for (int i = row; i <= r; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
				pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
			}
				
			ArrayList ral = new ArrayList();
			foreach (Reaction re in reactionExtList.ReactionList)
				ral.Add(re);

			// WriteReactionsPDC continues from the current last row and returns the last row it
			// used.
			r = reactionExtList.WriteReactionsPDC(r, pdc, reactionExtList.ReactionList);

			// The returned row is one below the last row written.
			r = r + 1;
			return r;
		}		
		#region Drawing Overrides and routines
        /// <summary>
        /// Draws either the block form or the belt picture. In the belt, L is the width and H the
        /// height of BoundingRectangle, and L*0.70/4 sizes the belt ends.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Block form: the bounding rectangle is filled and outlined, then Text is drawn
            // centred in it.
            if (drawAsBlock == true)
            {
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
                {
                    IRenderGraphics graphics = engine.Graphics;
                    // The rotation angle is 0, so the transform leaves the text in place. Saving
                    // and restoring the graphics state keeps the transform from affecting later
                    // drawing.
                    Measurement.Angle Angle = new CycadDOM.Measurement.Angle(0, Measurement.AngleUnitType.Degree);
                    {
                        IRenderGraphicsState tempGraphicsState = graphics.SaveState();
                        {
                            TransformOperationQueue operationQueue = new TransformOperationQueue();
                            CycadDOM.Geometry2D.Point2D origin = new CycadDOM.Geometry2D.Point2D();
                            ParagraphText pText = new ParagraphText(Text, Rectangle2D.Empty);
                            if (pText != null)
                            {
                                Size2D pTextSize = Rendering.MeasureString(engine, pText.Text);
                                Rectangle2D newTextRect = new Rectangle2D(BoundingRectangle.Center.X - (pTextSize.Width / 2), 
                                    BoundingRectangle.Center.Y - (pTextSize.Height / 2), pTextSize.Width, pTextSize.Height);
                                // The measured text rectangle is replaced: the text box finally
                                // takes the element's own size, centred on the transformed centre
                                // of the element.
                                pText.BoundingRectangle = BoundingRectangle;
                                origin = pText.BoundingRectangle.Center;
                                operationQueue.Enqueue(new TransformRotate(Angle, origin));
                                graphics.Transform = operationQueue.GetCompositeMatrix(graphics.UnitType);
                                CycadDOM.Geometry2D.Point2D tempPoint = new CycadDOM.Geometry2D.Point2D();
                                tempPoint.X = pText.BoundingRectangle.Center.X;
                                tempPoint.Y = pText.BoundingRectangle.Center.Y;
                                tempPoint = GetTransformedPoint(tempPoint);
                                newTextRect = new Rectangle2D((tempPoint.X - (BoundingRectangle.Width / 2)), 
                                    (tempPoint.Y - (BoundingRectangle.Height / 2)), BoundingRectangle.Width, BoundingRectangle.Height);
                                pText.BoundingRectangle = newTextRect;
                                CoordinateConverter.WorldToPage(this, pText).RenderFill(graphics);
                            }
                        }
                        graphics.RestoreState(tempGraphicsState);
                    }
                }
                // Returning here keeps the belt picture from being drawn over the block.
                return;
            }

            Measurement.MeasurementUnit width = 0.0;
            width = BoundingRectangle.Height;
            Measurement.MeasurementUnit length = 0.0;
            length = BoundingRectangle.Width;
            CycadDOM.Geometry2D.Point2D topLeft = new CycadDOM.Geometry2D.Point2D();
            topLeft.Y = BoundingRectangle.Top;
            topLeft.X = BoundingRectangle.Left;
            CycadDOM.Geometry2D.Point2D topRight = new CycadDOM.Geometry2D.Point2D();
            topRight.Y = BoundingRectangle.Top;
            topRight.X = BoundingRectangle.Right;
            CycadDOM.Geometry2D.Point2D bottomRight = new CycadDOM.Geometry2D.Point2D();
            bottomRight.Y = BoundingRectangle.Bottom;
            bottomRight.X = BoundingRectangle.Right;
            CycadDOM.Geometry2D.Point2D bottomLeft = new CycadDOM.Geometry2D.Point2D();
            bottomLeft.Y = BoundingRectangle.Bottom;
            bottomLeft.X = BoundingRectangle.Left;
            CycadDOM.Geometry2D.Polyspline filterBeltLeft = new Polyspline();
            CycadDOM.Geometry2D.Point2D start = new CycadDOM.Geometry2D.Point2D();
            CycadDOM.Geometry2D.Point2D end = new CycadDOM.Geometry2D.Point2D();
            // For a 2 by 0.5 inch element, L*0.70/4 = 0.35 inch. The left arc sits in a 0.35 inch
            // square at the top-left corner and sweeps 180 degrees from 90. The top line runs from
            // 0.35 to 1.65 inch across. The right arc mirrors the left one, starting at 270.
            Arc leftLine = new Arc(new Rectangle2D(topLeft.X, topLeft.Y, 
                (length * .70 / 4.0), (length * .70 / 4.0)), 90, 180);
            start.X = topLeft.X + (length * .70 / 4.0);
            start.Y = topLeft.Y;
            end.X = topRight.X - (length * .70 / 4.0);
            end.Y = topRight.Y;
            Line topLine = new Line(start, end);
            Arc rightLine = new Arc(new Rectangle2D(topRight.X - (length * .70 / 4.0), topRight.Y, 
                (length * .70 / 4.0), (length * .70 / 4.0)), 270, 180);
            // The bottom line lies 0.35 inch above the bottom edge and runs right to left, after
            // the two arcs and the top line in the outline.
            start.X = bottomRight.X - (length * .70 / 4.0);
            start.Y = bottomRight.Y - (length * .70 / 4.0);
            end.X = bottomLeft.X + (length * .70 / 4.0);
            end.Y = bottomLeft.Y - (length * .70 / 4.0);
            Line bottomLine = new Line(start, end);
            filterBeltLeft.AddToTail(leftLine);
            filterBeltLeft.AddToTail(topLine);
            filterBeltLeft.AddToTail(rightLine);
            filterBeltLeft.AddToTail(bottomLine);

            Rendering.FillGeometryPrimitive(engine, filterBeltLeft);
            Rendering.DrawGeometryPrimitive(engine, filterBeltLeft);

            // Four lines form a zigzag that alternates between 0.80 of H below the top and the
            // bottom edge. For L = 2 inch, its x points are 0.175, 0.75, 1.25, 1.5375 and 1.825
            // inch from the left. PositionConnectionPoints reuses the 1.5/4, 2.5/4 and 6.15/2/4
            // fractions.
            start.X = topLeft.X + ((length * .70 / 4) / 2);
            start.Y = topLeft.Y + (width * .80);
            end.X = topLeft.X + (length * 1.5 / 4);
            end.Y = bottomLeft.Y;
            Line topWaterLine = new Line(start, end);
            start.X = topLeft.X + (length * 1.5 / 4);
            start.Y = bottomLeft.Y;
            end.X = topLeft.X + (length * 2.5 / 4);
            end.Y = topLeft.Y + (width * .80);
            Line bottomWaterLine = new Line(start, end);
            start.X = topLeft.X + (length * 2.5 / 4);
            start.Y = topLeft.Y + (width * .80);
            end.X = topLeft.X + ((length * 6.15 / 2) / 4);
            end.Y = bottomLeft.Y;
            Line topSolidsLine = new Line(start, end);
            start.X = topLeft.X + ((length * 6.15 / 2) / 4);
            start.Y = bottomLeft.Y;
            end.X = topLeft.X + (length * 3.65 / 4);
            end.Y = topLeft.Y + (width * .80);
            Line bottomSolidsLine = new Line(start, end);
            // The zigzag and circles are drawn with a temporary style with a 0.5 point outline,
            // which is disposed at the end of the block.
            using (Style tempStyle = new Style())
            {
                CycadDOM.Measurement.MeasurementUnit width1 = new Measurement.MeasurementUnit(.5, Measurement.MeasurementUnitType.Point);
                tempStyle.OutlineProperties.Weight = new LineWeight(width1);
                engine.Graphics.SetStyle(tempStyle);
                CycadDOM.Geometry2D.Polyspline filterbelt = new Polyspline();
                filterbelt.AddToTail(topWaterLine);
                filterbelt.AddToTail(bottomWaterLine);
                filterbelt.AddToTail(topSolidsLine);
                filterbelt.AddToTail(bottomSolidsLine);
                Rendering.FillGeometryPrimitive(engine, filterbelt);
                Rendering.DrawGeometryPrimitive(engine, filterbelt);

                // Two full circles, each with a 360 degree sweep, 0.5*H across and 0.1*H below the
                // top. The one named leftBearing starts 0.6*H left of the right edge; rightBearing
                // starts 0.1*H right of the left edge. For H = 0.5 inch, these are 0.25 inch
                // circles, 0.05 inch down, at 0.3 inch from the right and 0.05 inch from the left.
                Arc leftBearing = new Arc(new Rectangle2D(topRight.X - (width * 0.6), topRight.Y + (width * 0.1), 
                    (width * 0.5), (width * 0.5)), 360.0f, 360.0f);
                Polyspline leftBearingCrab = new Polyspline();
                leftBearingCrab.AddToTail(leftBearing);
                Rendering.FillGeometryPrimitive(engine, leftBearingCrab);
                Rendering.DrawGeometryPrimitive(engine, leftBearingCrab);

                Arc rightBearing = new Arc(new Rectangle2D(topLeft.X + (width * 0.1), topRight.Y + (width * 0.1), 
                    (width * 0.5), (width * 0.5)), 360.0f, 360.0f);
                Polyspline rightBearingCrab = new Polyspline();
                rightBearingCrab.AddToTail(rightBearing);
                Rendering.FillGeometryPrimitive(engine, rightBearingCrab);
                Rendering.DrawGeometryPrimitive(engine, rightBearingCrab);
            }
        }

		protected override void DrawText(IRenderEngine engine)
		{

			// The tag is drawn only when equipmentTag is neither empty nor a single space.
			if(equipmentTag!="" && equipmentTag!=" ")
			{
				RotateTag(engine);
			}
		}

		/// <summary>
		/// Draws equipmentTag aligned top and near, in a box sized to its measured text and centred
		/// on the tag location, with a thin outline around the box. The font is copied from the
		/// element's style and disposed afterwards.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using(Style tempStyle = new Style())
			{
                tempStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top; 
                tempStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				tempStyle.OutlineProperties.Weight = CycadDOM.LineWeight.Thin;
				using (System.Drawing.Font fntTemp = new Font(Style.TextProperties.Font.Name,
						   Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
	
					tempStyle.TextProperties.Font = fntTemp;
					engine.Graphics.SetStyle(tempStyle);
					IRenderGraphics graphics = engine.Graphics;
					ParagraphText pText = new CycadDOM.Geometry2D.ParagraphText("", Rectangle2D.Empty);
					pText.Text = equipmentTag;
					Size2D pTextSize = Rendering.MeasureString(engine, equipmentTag);
				    
					// Example: a tag at (3, 2.375) inch with text measuring 0.6 by 0.15 inch gives
					// a box starting at (2.7, 2.3), 0.6 by 0.15 inch in size.
					pText.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - (pTextSize.Width/2), 
						EquipmentTagControlPoint.Y - (pTextSize.Height/2), pTextSize.Width, pTextSize.Height);
					CycadDOM.Measurement.Angle Angle = new CycadDOM.Measurement.Angle(0, Measurement.AngleUnitType.Degree);
					{
						IRenderGraphicsState tempGraphicsState = graphics.SaveState();
						{
							TransformOperationQueue operationQueue = new TransformOperationQueue();
							CycadDOM.Geometry2D.Point2D origin = new CycadDOM.Geometry2D.Point2D();
							if (pText == null) return;
							// The rotation origin is the box centre converted to page coordinates,
							// to match the page-space text drawn below. With a 0 degree angle, the
							// text stays in place.
							origin = CoordinateConverter.WorldToPage(this, pText.BoundingRectangle.Center);
							operationQueue.Enqueue(new TransformRotate(Angle, origin));

							graphics.Transform = operationQueue.GetCompositeMatrix(graphics.UnitType);

							graphics.OutlineProperties.Weight = new LineWeight(new Measurement.MeasurementUnit(.5, 
								Measurement.MeasurementUnitType.Point));
							CoordinateConverter.WorldToPage(this, pText).RenderFill(graphics);
							CoordinateConverter.WorldToPage(this, pText.BoundingRectangle).RenderOutline(graphics);
						}
						// Restoring the saved state removes the transform before any later
						// drawing.
						graphics.RestoreState(tempGraphicsState);
					}
				}
			}
		}
		#endregion Drawing Overrides and routines
		#region FilterBelt Construction Stuff
		/// <summary>
		/// Sets each connection point's offset as a fraction of the current width, with Y = 0
		/// except for output2. For a 2 inch width: feed X 0.35, wash water X 1.25, filtrate X 0.75
		/// and wash X 1.5375. The cake point gets Y 0.175, which is 0.0875 of the width, with X 0.
		/// </summary>
		private void PositionConnectionPoints()
		{
			Measurement.MeasurementUnit width = 0.0;
			width = BoundingRectangle.Width;
			CycadDOM.Geometry2D.Point2D connectionPoint1 = new CycadDOM.Geometry2D.Point2D();
			CycadDOM.Geometry2D.Point2D connectionPoint2 = new CycadDOM.Geometry2D.Point2D();
			CycadDOM.Geometry2D.Point2D connectionPoint3 = new CycadDOM.Geometry2D.Point2D();
			CycadDOM.Geometry2D.Point2D connectionPoint4 = new CycadDOM.Geometry2D.Point2D();
			CycadDOM.Geometry2D.Point2D connectionPoint5 = new CycadDOM.Geometry2D.Point2D();
			if(input1 != null)
			{
				connectionPoint1.Y = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint1.X = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint1.X = connectionPoint1.X + (width * .70 / 4);
				// Only input1 has its position type set again here; the other points keep the
				// types given in their field initialisers.
				input1.PositionType = ElementPointPositionType.NorthWest;
				input1.Offset = new Point2DExtended(connectionPoint1);
			}

			if(input2 != null)
			{
				connectionPoint2.Y = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint2.X = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint2.X = connectionPoint2.X + (width * 2.5 / 4);
				input2.Offset = new Point2DExtended(connectionPoint2);
			}

			if(output1 != null)
			{
				connectionPoint3.Y = new Measurement.MeasurementUnit(0,
					CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint3.X = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint3.X = connectionPoint3.X + (width * 1.5 / 4);
				output1.Offset = new Point2DExtended(connectionPoint3);
			}

			if(output2 != null)
			{
				connectionPoint4.Y = new Measurement.MeasurementUnit(0,
					CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint4.X = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint4.Y = connectionPoint4.Y + (0.0875 * width);
				output2.Offset = new Point2DExtended(connectionPoint4);
			}

			if(output3 != null)
			{
				connectionPoint5.Y = new Measurement.MeasurementUnit(0,
					CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint5.X = new Measurement.MeasurementUnit(0, CycadDOM.Measurement.MeasurementUnitType.Inch);
				connectionPoint5.X = connectionPoint5.X + (width * 6.15 / 2 / 4);
				output3.Offset = new Point2DExtended(connectionPoint5);
			}
		}
		#endregion FilterBelt Construction Stuff
		#region Connectivity Stuff
		/// <summary>
		/// When an outlet named "Solids Out" is joined to a ProcessStream, that stream's
		/// ProcessStreamID is stored in streamOut.
		/// </summary>
		protected override void OnConnectedToPlugPoint(CycadDOM.ConnectionPoint connectionPoint, CycadDOM.PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);

			if(plugPoint != null)
			{
				if (connectionPoint.Type == CycadDOM.ConnectionPointType.Outlet && connectionPoint.Name == "Solids Out")
				{
					if (plugPoint.Owner is ProcessStream)
					{
						streamOut = ((ProcessStream)plugPoint.Owner).ProcessStreamID;						
					}
				}
			}
		}

		/// <summary>
		/// When an outlet named "Solids" loses its plug, streamOut is set to -1.
		/// </summary>
		protected override void OnDisconnectedFromPlugPoint(CycadDOM.ConnectionPoint connectionPoint, CycadDOM.PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);

			if(plugPoint != null)
			{
				if (connectionPoint.Type == CycadDOM.ConnectionPointType.Outlet && connectionPoint.Name == "Solids")
				{
					streamOut = -1;
				}
			}
		}

		#endregion Connectivity Stuff
		#region Copy support

		/// <summary>
		/// Copies the unit's data onto the new element. Area, temperature, pressure and style are
		/// given their own Clone() results. Some values go through properties, which raise change
		/// events on the copy, and others are assigned straight to fields. The tag location and
		/// offset are carried over, so the copy's OnAddToDiagram keeps the offset.
		/// </summary>
		protected override void CloneInternals(CycadDOM.BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData);

			// A copy of another type receives only the base class's cloning.
			if(!(shallowCopy is FilterBelt))
				return;

			(shallowCopy as FilterBelt).Area = (AreaAndUnit) Area.Clone();
			(shallowCopy as FilterBelt).Temperature = (TemperatureAndUnit) Temperature.Clone();
			(shallowCopy as FilterBelt).Pressure = (PressureAndUnit) Pressure.Clone();
			(shallowCopy as FilterBelt).EnergyBalance = energyBalance;
			(shallowCopy as FilterBelt).designMode = designMode;
			(shallowCopy as FilterBelt).equipmentTag = equipmentTag;
			(shallowCopy as FilterBelt).equipmentDescription = equipmentDescription;
			(shallowCopy as FilterBelt).ProcessType = this.processType;
			(shallowCopy as FilterBelt).Style = (CycadDOM.Style) this.Style.Clone();
			(shallowCopy as FilterBelt).Size = this.Size;
			(shallowCopy as FilterBelt).EquipmentType = equipmentType;
			(shallowCopy as FilterBelt).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as FilterBelt).pTagControlPointOffset = this.pTagControlPointOffset;
		}

		/// <summary>
		/// In-place text editing is turned off; Text is changed only through its property.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
		#endregion Copy support
	}
}
