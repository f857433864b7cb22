/*
 * Implements a drawable tank unit for a process diagram. The unit has one feed connection point,
 * eight output points and a design point, and keeps a list of Split entries keyed by stream ID.
 * Its state is written and read back in one fixed, versioned field order. Two tag labels, the
 * equipment tag and the agitator tag, are stored as offsets from the bounding-rectangle centre.
 * OnAddToDiagram, OnSizePositionChanged and the control-point move callback turn those offsets
 * into absolute locations. OutGoingStreamsToUnit collects the streams leaving the unit into the
 * split list, which the XML, spreadsheet and drawing routines then read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using Geometry2D = IxdaLio.CycadDOM.Geometry2D;

namespace DorvoTec
{

	/// <summary>
	/// Diagram element for a tank with one "Feed" input and up to eight outputs, drawn either as a
	/// plain labelled block or as a vessel with lid, bottom and agitator. Besides its geometry it
	/// carries process data: volume, conditions, energy balance, reactions and split entries.
	/// </summary>
	[IxdaLio.CycadDOM.Library.CustomElementTypeAttribute("SplitTank", "Jordan", "Old Library"), System.ComponentModel.Description("SplitTank"), CycadElement("SplitTank"), System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
	public class SplitTank : Custom2DElement, IProcessUnit, IDesignPointContainer
	{
		/// <summary>
		/// When true, DrawShape draws a plain rectangle with Text centred in it instead of the
		/// vessel outline.
		/// </summary>
		private bool drawAsBlock;
		/// <summary>
		/// Exposed only through the Datapoint property; nothing in this class reads or sets it.
		/// </summary>
		private DataPoint datapt;
		/// <summary>
		/// Exposed only through the Datapoints property; nothing in this class fills it.
		/// </summary>
		private ConnectionPointCollection dataPoints;
		/// <summary>
		/// Holds the single design point. The parameterless constructor creates it. After
		/// deserialization DeserializeObjectInfo creates it, because the archive constructor leaves
		/// it null.
		/// </summary>
		private ConnectionPointCollection designPoints;
		/// <summary>
		/// Yellow control point for dragging the equipment tag. BuildControlPoints creates it once
		/// and reuses it, so the identity checks in the callbacks keep matching.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Rebuilt by OutGoingStreamsToUnit on each call; it holds the ProcessStream elements whose
		/// start plug point is glued to this unit.
		/// </summary>
		public System.Collections.ArrayList connectedProcessStreams;
		/// <summary>
		/// Equipment tag position relative to the bounding-rectangle centre. A zero value tells
		/// OnAddToDiagram that the tag has not been placed yet.
		/// </summary>
		private Geometry2D.Point2D pTagControlPointOffset;
		/// <summary>
		/// Saved and cloned, but it has no effect on drawing.
		/// </summary>
		private int agitatorNumberOf;
		/// <summary>
		/// Green, minimum-size control point for dragging the agitator tag. Like the equipment tag
		/// point, it is created once and reused.
		/// </summary>
		private ControlPoint pAgTagControlPoint;
		/// <summary>
		/// Agitator tag position relative to the bounding-rectangle centre. OnSizePositionChanged
		/// adds it to the centre.
		/// </summary>
		private Geometry2D.Point2D pAgTagControlPointOffset;
		private bool active = true;
		/// <summary>
		/// Reactions attached to the unit. They are written to XML by XmlProcessUnit and to the
		/// design-criteria sheet by ProcessDesignCriteria.
		/// </summary>
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Fixed text returned by the Reactions property. That property is the hook for the
		/// reaction editor attribute.
		/// </summary>
		private string reactions = "Reactions";
		/// <summary>
		/// Text returned by the Parameters property. That property is the hook for the
		/// split-fraction editor attribute.
		/// </summary>
		private string parameters = "Parameters";
		private PowerAndUnit motorPower = new PowerAndUnit();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		/// <summary>
		/// The defaults (open lid, flat bottom, mechanical agitator) decide what DrawShape shows
		/// for a new unit.
		/// </summary>
		private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		/// <summary>
		/// Heat duty. It is written into the XML energy balance list and into the last column of
		/// the equipment-list row.
		/// </summary>
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		/// <summary>
		/// Heat-loss settings. They are serialized, cloned, and exported through
		/// EnergyLoss.XmlHeatLoss.
		/// </summary>
		private EnergyLoss heatloss = new EnergyLoss();
		/// <summary>
		/// Feed inlet at the middle left. PositionConnectionPoints never moves it.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleLeft, "Feed");
		/// <summary>
		/// The eight outputs all start at the top right. PositionConnectionPoints then spreads them
		/// down the element in steps of one ninth of its height.
		/// </summary>
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output1");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output2");
		private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output3");
		private ConnectionPoint output4 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output4");
		private ConnectionPoint output5 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output5");
		private ConnectionPoint output6 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output6");
		private ConnectionPoint output7 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output7");
		private ConnectionPoint output8 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopRight, "Output8");
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.BottomCenter, "Design Point");
		/// <summary>
		/// -1 until something outside this class assigns an ID through ProcessUnitID.
		/// </summary>
		private int processUnitID = -1;
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
		/// <summary>
		/// Absolute location of the equipment tag. This initial (0.5 in, 0.5 in) stays in use only
		/// until OnAddToDiagram or OnSizePositionChanged recomputes it from the offset.
		/// </summary>
		private Geometry2D.Point2D pTagControlPointLocation = new Geometry2D.Point2D(0.5, 0.5, MeasurementUnitType.Inch);
		/// <summary>
		/// Split entries keyed by ProcessStreamID. OutGoingStreamsToUnit appends entries for newly
		/// connected outgoing streams and never removes any.
		/// </summary>
		public System.Collections.ArrayList splitList = new System.Collections.ArrayList();
		private int numberOf = 1;
		private string agitatorTag = "";
		/// <summary>
		/// Absolute location of the agitator tag. It is recomputed from pAgTagControlPointOffset in
		/// the same way as the equipment tag location.
		/// </summary>
		private Geometry2D.Point2D pAgTagControlPointLocation = new Geometry2D.Point2D(0.5, 0.5, MeasurementUnitType.Inch);

		/// <summary>
		/// Used when a new tank is created rather than loaded. It sets a 0.75 pt outline and sets
		/// up the design-point collection.
		/// </summary>
		public SplitTank()
		{
			MeasurementUnit thickness = new MeasurementUnit(0.75, MeasurementUnitType.Point);
			this.Style.OutlineProperties.Weight = new LineWeight(thickness);
			// The collection is built with this element as its owner.
			designPoints = new ConnectionPointCollection(this);

			// The collection was created on the line above, so this check passes and designpt
			// becomes its only member.
			if(DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}
		#region *** Constructor ***

		/// <summary>
		/// Deserialization constructor. It only hands the archive to the base class. Field
		/// initializers still run, but designPoints stays null until DeserializeObjectInfo creates
		/// it.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		protected SplitTank(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		#region *** Serialization ***

		/// <summary>
		/// Writes the unit's fields after the base data. The order and types must match
		/// DeserializeObjectInfo read for read, or every later value is misread.
		/// </summary>
		[System.ComponentModel.Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 9);
			archive.Write(this.processUnitID);
			archive.Write(this.equipmentTag);
			archive.Write(this.equipmentDescription);
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			// The split count goes before the entries so that the reader knows how many objects to
			// pull.
			archive.Write(this.splitList.Count);
			for(int i = 0; i < this.splitList.Count; i++)
			{
				archive.WriteObject(this.splitList[i]);
			}
			archive.WriteObject(this.volume);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			// Enums are written as Int32. The reader casts them through Int16 back to the enum
			// type.
			archive.Write((Int32)this.lid);
			archive.Write((Int32)this.bottom);
			archive.Write((Int32)this.materialsOfConstruction);
			archive.WriteObject(this.motorPower);
			archive.Write((Int32)this.agitationEquipment);
			archive.WriteObject(this.heatTransferDuty);
			archive.Write((Int32)this.energyBalance);
			archive.WriteObject(this.heatloss);
			// The design point is written after heatloss. The reader expects both only for
			// versions above 1.0.0.3.
			archive.WriteObject(this.designpt);
			archive.Write(this.numberOf);
			archive.Write(this.equipmentType);
			archive.Write(this.agitatorTag);
			archive.Write(this.agitatorNumberOf);
			DomSerializationHelper.WritePoint2D(archive, this.pAgTagControlPointLocation);
			archive.Write(this.active);
			archive.WriteObject(this.reactionExtList);
			// drawAsBlock is the last field. The reader reads it only for versions above 2.0.0.8.
			archive.Write(this.drawAsBlock);
		}
		#endregion

		/// <summary>
		/// Reads the fields in SerializeObjectInfo's order. Blocks added in later formats are read
		/// only when the archive's version is above the version that introduced them. A missing
		/// block leaves the field at its initializer value.
		/// </summary>
		[System.ComponentModel.Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// Returns the archive's own version. The current version is passed, presumably as the
			// newest one this reader accepts.
			int version = archive.ReadVersion(2, 0, 0, 9);
			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tags' offsets are not written: they are taken back from the places read, from the
			// centre OnSizePositionChanged places the tags from.
			this.pTagControlPointOffset = new Geometry2D.Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
			// Entries are appended to the splitList built by the field initializer. An object that
			// is not a Split is added as null, because of the 'as' cast.
			int Splitcount = archive.ReadInt32();

			for(int i = 0; i < Splitcount; i++)
			{
				this.splitList.Add(archive.ReadObject() as Split);
			}
			// With 'as', an object of another type leaves the field null rather than throwing.
			this.volume = archive.ReadObject() as VolumeAndUnit;
			this.temperature = archive.ReadObject() as TemperatureAndUnit;
			this.pressure = archive.ReadObject() as PressureAndUnit;
			// The Int32 goes through Int16 before the enum cast, so only the low 16 bits take
			// part.
			this.lid = (eLid)((Int16)(archive.ReadInt32()));
			this.bottom = (eBottom)((Int16)(archive.ReadInt32()));
			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)((Int16)(archive.ReadInt32()));
			this.motorPower = archive.ReadObject() as PowerAndUnit;
			this.agitationEquipment = (eAgitatorType)((Int16)(archive.ReadInt32()));

			if(version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if(version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.energyBalance = (eEnergyBalance)((Int16)(archive.ReadInt32()));
			}
			if(version == DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}

			// For older archives designpt keeps the instance from its field initializer.
			if(version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
				this.designpt = archive.ReadObject() as DesignPoint;
			}
			// The archive constructor does not create the design-point collection. It is built
			// here with whichever designpt is now current, so DesignPoints is never null after
			// loading.
			if(this.designPoints == null)
			{
				this.designPoints = new ConnectionPointCollection(this);
				this.designPoints.Add(this.designpt);
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.numberOf = archive.ReadInt32();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				this.equipmentType = archive.ReadString();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				this.agitatorTag = archive.ReadString();
				this.agitatorNumberOf = archive.ReadInt32();
				this.pAgTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
				// The saved location is converted back to an offset from the centre. The
				// BoundingRectangle at this point must already hold the loaded geometry.
				this.pAgTagControlPointOffset = new Geometry2D.Point2D(this.pAgTagControlPointLocation - this.BoundingRectangle.Center);
			}
			if(version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				this.active = archive.ReadBoolean();
			}
			// The version tests jump from 1.0.0.x to 2.0.0.x. Any 2.0.0.x archive passes every
			// earlier 1.0.0.x test.
			if(version > DottedVersion.BuildVersion(2, 0, 0, 7))
			{
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			if(version > DottedVersion.BuildVersion(2, 0, 0, 8))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}
		}
		#region *** Properties ***

		#region CommonProperties

		/// <summary>
		/// Hides the base Text only to attach these attributes. The setter brackets the change with
		/// changing and changed events and repaints, and skips all of that when the value is equal.
		/// DrawShape shows this text when drawAsBlock is true.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Text description that is drawn when the unit is drawn as a block."), Hookable(true), Recordable(true), InvalidateOnChanged(true), System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// An unchanged value returns early, so re-setting the same text raises no events
				// and does not repaint.
				if(this.Text != value)
				{
					this.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);
				}
			}
		}
		/// <summary>
		/// Changing the flag repaints. DrawShape then switches between the block rectangle with
		/// text and the vessel drawing.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get
			{
				return this.drawAsBlock;
			}
			set
			{
				if(this.drawAsBlock != value)
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");
					this.drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}
		/// <summary>
		/// Same pattern as Text: no events and no repaint when the value is unchanged.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Visibility"), Hookable(true), Recordable(true), InvalidateOnChanged(true), System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if(this.Visible != value)
				{
					this.RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}
		/// <summary>
		/// Compared by reference with !=, unless Style overloads the operator. The changing and
		/// changed events here pass true as their second argument, where Text passes false.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Style"), Hookable(true), Recordable(true), InvalidateOnChanged(true), System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				if(this.Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}
		/// <summary>
		/// Read-only pass-through of the base layers, re-declared only to add the attributes.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Set the layer to which this drawing element belongs."), CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}
		/// <summary>
		/// Setting a new size here repaints. The tag locations follow through
		/// OnSizePositionChanged, which rebuilds them from the centre plus the stored offsets.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Size"), Hookable(true), Recordable(true), InvalidateOnChanged(true), System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		public new Geometry2D.Size2D Size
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
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}
		/// <summary>
		/// Pass-through to the base opacity with change events and a repaint; an equal value does
		/// nothing.
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Opacity"), Hookable(true), Recordable(true), InvalidateOnChanged(true), System.ComponentModel.MergableProperty(false)]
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
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}
		/// <summary>
		/// Pass-through to the base pin point. The events raised use the name "Pinpoint".
		/// </summary>
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if(this.PinPoint != value)
				{
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		#endregion
		#region **** EnergyBalance properties  ****
		/// <summary>
		/// Replaces the EnergyLoss object with change events but no repaint. XmlProcessUnit exports
		/// it through XmlHeatLoss.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance")]
		[CycadElement]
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
		#endregion
		#region *** Process Connection points ***

		/// <summary>
		/// Read-only view of the base connection points. OnAddToDiagram fills it with the feed,
		/// eight outputs and the design point.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("Connection points for the connection of input and output streams to the unit"), CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}

		#endregion
		#region *** Used to integrate CycadDOMProcess with CycadNeutral ***
		/// <summary>
		/// Unlike most setters here, this one has no equality check, so the events fire even when
		/// the value stays the same.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("The number of pieces of equipment that is represented by this symbol."), CycadElement]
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

		/// <summary>
		/// Hidden from the property grid. The setter replaces the list reference with no events.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Collections.ArrayList ComponentsList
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

		/// <summary>
		/// Hidden from the grid. The setter swaps the reference only when it differs and raises no
		/// events.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ConnectionPointCollection Datapoints
		{
			get
			{
				return dataPoints;
			}

			set
			{

				if(dataPoints != value)
				{

					dataPoints = value;
				}
			}
		}

		[System.ComponentModel.Browsable(false)]
		public DataPoint Datapoint
		{
			get
			{
				return datapt;
			}

			set
			{

				if(datapt != value)
				{

					datapt = value;
				}
			}
		}

		/// <summary>
		/// Replacing this collection does not change ConnectionPoints, which holds designpt
		/// separately once the unit is on a diagram.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ConnectionPointCollection DesignPoints
		{
			get
			{
				return designPoints;
			}

			set
			{

				if(designPoints != value)
				{

					designPoints = value;
				}
			}
		}

		/// <summary>
		/// Replacing designpt here does not update designPoints or ConnectionPoints, which keep the
		/// instance they were given.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return designpt;
			}

			set
			{

				if(designpt != value)
				{

					designpt = value;
				}
			}
		}

		/// <summary>
		/// Setting a tag repaints with no change events. DrawText draws the tag at
		/// EquipmentTagControlPoint unless it is "" or a single space.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("Gets or sets the ProcessUnitID value."), CycadElement, System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return this.equipmentTag;
			}

			set
			{
				if(this.equipmentTag != value)
				{
					this.equipmentTag = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Fixed type name; it is the same string as Description.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "SplitTank";
			}
		}

		/// <summary>
		/// Fixed description. CanGlue compares other elements' descriptions such as "ProcessStream"
		/// and "Routing connector" in the same way.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string Description
		{
			get
			{
				return "SplitTank";
			}
		}

		#endregion
		#region *** Used to integrate CycadDOMProcess with CycadReaction ***

		/// <summary>
		/// Raises change events but does not repaint, because nothing in DrawShape depends on it.
		/// </summary>
		[System.ComponentModel.Description("Set whether the unit is to be calculated."), CycadElement, System.ComponentModel.Category("Calculation")]
		public bool Active
		{
			get
			{
				return this.active;
			}
			set
			{
				if(this.active != value)
				{
					this.RaisePropertyChangingEvent("Active");
					this.active = value;
					this.RaisePropertyChangedEvent("Active");
				}
			}
		}

		/// <summary>
		/// Read-only text whose only role here is to carry the reaction editor attribute, so the
		/// grid offers that editor.
		/// </summary>
		[System.ComponentModel.Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get
			{
				return reactions;
			}
		}

		/// <summary>
		/// Hidden from the grid. It returns the field as is, or null when the field is null.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				// A null list can come from the 'as' cast in DeserializeObjectInfo when the
				// archive holds some other object.
				if(this.reactionExtList != null)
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
				if(this.reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					this.reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}
		#endregion
		#region *** Used to integrate CycadDOMProcess with CycadProcess ***

		/// <summary>
		/// Read-only in the property grid, but code can set it. It raises no events and does not
		/// repaint.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("ID the the currect unit."), System.ComponentModel.ReadOnly(true), CycadElement]
		public int ProcessUnitID
		{
			get
			{
				return this.processUnitID;
			}
			set
			{
				if(this.processUnitID != value)
				{
					this.processUnitID = value;
				}
			}
		}

		/// <summary>
		/// Repaints on change but raises no property events.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("Sets the description of the equipment."), CycadElement, System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentDescription
		{
			get
			{
				return this.equipmentDescription;
			}
			set
			{
				if(this.equipmentDescription != value)
				{
					this.equipmentDescription = value;
					this.Invalidate();
				}
			}
		}

		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("The type, model or additional name of the equipment."), CycadElement, System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return this.equipmentType;
			}
			set
			{
				if(this.equipmentType != value)
				{
					this.equipmentType = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Carries the parameter editor for split fractions. It is excluded from XML serialization,
		/// and the setter only stores the text.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore, System.ComponentModel.Category("Calculation"), System.ComponentModel.Description("Edit split fractions."), Hookable(true), InvalidateOnChanged(true), System.ComponentModel.MergableProperty(false), CycadElement, System.ComponentModel.Editor(typeof(UIParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]	
		public string Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}

		/// <summary>
		/// Direct access to the split entries. The setter replaces the list with no events, and
		/// OutGoingStreamsToUnit then adds to the new list.
		/// </summary>
		public System.Collections.ArrayList SplitList
		{
			get
			{
				return this.splitList;
			}
			set
			{
				this.splitList = value;
			}
		}

		#endregion
		#region *** Used to integrate CycadDOMProcess with CycadVessel ***

		/// <summary>
		/// The events raised use the name "Power", not the property name.
		/// </summary>
		[System.ComponentModel.Category("Vessel"), System.ComponentModel.Description("Tank Mixer Power"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public PowerAndUnit MotorPower
		{
			get
			{
				return this.motorPower;
			}
			set
			{
				if(this.motorPower != value)
				{
					this.RaisePropertyChangingEvent("Power", true);
					this.motorPower = value;
					this.RaisePropertyChangedEvent("Power", true);
				}
			}
		}

		/// <summary>
		/// Volume holds Volume, Unit and VolumeLiquid, which XmlProcessUnit writes together.
		/// </summary>
		[System.ComponentModel.Category("Calculation"), System.ComponentModel.Description("Tank Volume"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public VolumeAndUnit Volume
		{
			get
			{
				return this.volume;
			}

			set
			{
				if(this.volume != value)
				{

					this.RaisePropertyChangingEvent("Volume", true);
					this.volume = value;
					this.RaisePropertyChangedEvent("Volume", true);
				}
			}
		}


		/// <summary>
		/// Only the enum name reaches output, through ToString in EquipmentList.
		/// </summary>
		[System.ComponentModel.Category("Vessel"), System.ComponentModel.Description("Tank vessel materials of construction"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return this.materialsOfConstruction;
			}

			set
			{
				if(this.materialsOfConstruction != value)
				{

					this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					this.materialsOfConstruction = value;
					this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		#endregion
		#region *** Used to integrate CycadDOMProcess with CycadProcessConditions ***
		/// <summary>
		/// Written as "value, unit" in the equipment list and as a parameter node in XML.
		/// </summary>
		[System.ComponentModel.Category("Operating Conditions"), System.ComponentModel.Description("Tank Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return this.temperature;
			}
			set
			{
				if(this.temperature != value)
				{
					this.RaisePropertyChangingEvent("Temperature", true);
					this.temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		/// <summary>
		/// Same shape as Temperature: it is swapped by reference with change events.
		/// </summary>
		[System.ComponentModel.Category("Operating Conditions"), System.ComponentModel.Description("Tank Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
		public PressureAndUnit Pressure
		{
			get
			{
				return this.pressure;
			}

			set
			{
				if(this.pressure != value)
				{
					this.RaisePropertyChangingEvent("Pressure", true);
					this.pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		#endregion
		#region *** Used to integrate CycadDOMProcess with the ProcessUnit symbology ***

		#region AgitationProperties

		/// <summary>
		/// Absolute location of the agitator tag. The setter wraps the change in both property and
		/// size-position events.
		/// </summary>
		[System.ComponentModel.Description("Position of the TagControlPoint")]
		public Point2D AgitatorTagControlPoint
		{
			get
			{
				return this.pAgTagControlPointLocation;
			}

			set
			{
				Point2D point = value;
				if(this.pAgTagControlPointLocation != point)
				{
					// The property events use the name "pAgTagControlPoint", the control-point
					// field name, rather than the property name.
					this.RaisePropertyChangingEvent("pAgTagControlPoint");
					// The change is also announced as a size and position change, so the framework
					// treats the tag move like a geometry move.
					this.RaiseSizePositionChangingEvent();
					this.pAgTagControlPointLocation = point;
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pAgTagControlPoint");
				}
			}
		}

		/// <summary>
		/// An unchanged value does nothing. A new value is stored only when the agitator type is
		/// not None, but the element repaints either way.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("A description of the equipment."), CycadElement, System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string AgitatorTag
		{
			get
			{
				return this.agitatorTag;
			}
			set
			{
				if(this.agitatorTag != value)
				{
					// With AgitationEquipment set to None the new text is dropped and agitatorTag
					// keeps its old value. CloneInternals sets agitationEquipment first for this
					// reason.
					if(this.AgitationEquipment != eAgitatorType.None)
					{
						this.agitatorTag = value;
					}
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Like NumberOf, it raises events even when the value is the same.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("The number of pieces of equipment that is represented by this symbol."), CycadElement]
		public int AgitatorNumberOf
		{
			get
			{
				return this.agitatorNumberOf;
			}
			set
			{

				// The event name "Agitator Number Of" contains spaces and differs from the
				// property name.
				this.RaisePropertyChangingEvent("Agitator Number Of", false);
				this.agitatorNumberOf = value;
				this.RaisePropertyChangedEvent("Agitator Number Of", false);
			}
		}

		/// <summary>
		/// Changing the type does not repaint here. DrawShape draws the motor and impeller only for
		/// Mechanical.
		/// </summary>
		[System.ComponentModel.Category("Equipment"), CycadElement]
		public eAgitatorType AgitationEquipment
		{
			get
			{
				return this.agitationEquipment;
			}
			set
			{
				if(this.agitationEquipment != value)
				{
					this.RaisePropertyChangingEvent("AgitationEquipment");
					this.agitationEquipment = value;
					this.RaisePropertyChangedEvent("AgitationEquipment");
				}
			}
		}
		#endregion

		/// <summary>
		/// Selects which top DrawShape draws: flat line, dished arc, cone, or nothing for Open.
		/// </summary>
		[System.ComponentModel.Category("Equipment"), CycadElement]
		public eLid Lid
		{
			get
			{
				return this.lid;
			}
			set
			{
				if(this.lid != value)
				{
					this.RaisePropertyChangingEvent("Lid");
					this.lid = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Lid");
				}
			}
		}

		/// <summary>
		/// Selects which bottom DrawShape draws. Conical also shortens the side walls by a tenth of
		/// the height.
		/// </summary>
		[System.ComponentModel.Category("Equipment"), CycadElement]
		public eBottom Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				if(this.bottom != value)
				{
					this.RaisePropertyChangingEvent("Bottom");
					this.bottom = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Bottom");
				}
			}
		}

		/// <summary>
		/// Exported by name in the XML energy balance list.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance"), CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return this.energyBalance;
			}
			set
			{
				if(this.energyBalance != value)
				{
					this.RaisePropertyChangingEvent("EnergyBalance");
					this.energyBalance = value;
					this.RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}

		/// <summary>
		/// Swapped by reference with change events and no repaint.
		/// </summary>
		[System.ComponentModel.Category("EnergyBalance"), CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				return this.heatTransferDuty;
			}
			set
			{
				if(this.heatTransferDuty != value)
				{
					this.RaisePropertyChangingEvent("HeatTransferDuty");
					this.heatTransferDuty = value;
					this.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		#endregion
		#region **** ProcessTagProperties ****

		/// <summary>
		/// Read-only in the grid. MoveElementPointCallback writes it while the yellow tag point is
		/// dragged.
		/// </summary>
		[System.ComponentModel.Category("Process Unit"), System.ComponentModel.Description("Position of the TagControlPoint"), System.ComponentModel.ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return this.pTagControlPointLocation;
			}

			set
			{
				Point2D point = value;

				if(this.pTagControlPointLocation != point)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					this.RaiseSizePositionChangingEvent();
					this.pTagControlPointLocation = point;
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		#endregion
		#endregion
		#region *** BuildControlPoints ***?

		///?<summary>
                        ///??<para>
                        ///This method is called to build a collection of control points that can be accessed by the end user 
                        ///to perform sizing, transformation, and connection operations with the element. In addition, certain elements and/or connections
                        ///may support callback operations from other control points.
                        ///</para>
                        ///?<para>See BuildControlPoints() in the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<returns>??A collection of control points supported by this object.</returns>
                        protected override ControlPointCollection BuildControlPoints()
		{
			// The base points come first. The two tag points are added after them on every
			// rebuild, as the same instances each time.
			ControlPointCollection elementPoints = base.BuildControlPoints ();

			//Positions for the plugpoints
			if(this.pTagControlPoint == null)
			{
				this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Free, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
			}
			elementPoints.Add(this.pTagControlPoint);
			if(this.pAgTagControlPoint == null)
			{
				this.pAgTagControlPoint = new ControlPoint(ElementPointPositionType.Free, Point2DExtended.Empty);
				this.pAgTagControlPoint.FillColor = System.Drawing.Color.Green;
				this.pAgTagControlPoint.ShapeSize = ElementPointShapeSize.Minimum;
			}
			elementPoints.Add(this.pAgTagControlPoint);
			return elementPoints;
		}
		#endregion
		#region ***GetElementPointCallbackSupported***

		/// <summary>
		/// Routes location and move handling for the two tag points to this class's callbacks.
		/// Every other point is left to the base.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if(elementPoint == this.pTagControlPoint)
			{
				return true;
			}
			if(elementPoint == this.pAgTagControlPoint)
			{
				return true;
			}
			return base.GetElementPointCallbackSupported(elementPoint);
		}
		#endregion
		#region *** GetElementPointLocationCallback ***?

		///?<summary>
                        ///??<para>
                        ///This method is called to retrieve the canonical location of the specified element point. The element point returned 
                        ///should be one of the control points created in the BuildControlPoints method.
                        ///</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="elementPoint">??The element point whose location to retrieve.</param>
                        ///?<returns>??A Point2D containing the location of the element point.</returns>
                        public override Geometry2D.Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			// A tag point's location is the stored absolute tag location, so the control point is
			// drawn where the tag text is centred.
			if(elementPoint == this.pTagControlPoint)
			{
				return this.pTagControlPointLocation;
			}
			if(elementPoint == this.pAgTagControlPoint)
			{
				return this.pAgTagControlPointLocation;
			}
			return base.GetElementPointLocationCallback(elementPoint);
		}
		#endregion
		#region *** CanMoveElementPointCallback ***?

		///?<summary>
                        ///??<para>
                        ///If the element supports control point callbacks, this method is called to verify that the specified element point can be
                        ///moved. Returns <b>true</b> if the element point can be moved. If a callback is supported on the element point, it is
                        ///recommended that this method be overriden to ensure that the element point is consistent with regard to its
                        ///collective element point locations. For example, an element may have two control points whose locations
                        ///need to form a line that is aligned vertically or horizontally. It is appropriate for the element to check the
                        ///consistency of the element points and to potentially invalidate the move by returning <b>false</b>.
                        ///</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="elementPoint">??The element point to check.</param>
                        ///?<param name="offset">??The amount of movement that will be applied to the element point.</param>
                        ///?<param name="allowAdjustingOffset">??Indicates whether or not the specified element point can be moved.</param>
                        ///?<returns>??True if the element point can be moved; false otherwise.</returns>
                        public override bool CanMoveElementPointCallback (ElementPoint elementPoint, ref Geometry2D.Size2D offset, bool allowAdjustingOffset)
		{
			// Every move is allowed and the offset is left unchanged, for tag points and base
			// points alike.
			return true;
		}
		#endregion
		#region *** MoveElementPointCallback ***?

		///?<summary>
                        ///??<para>
                        ///If the element supports callback operations on its control points, this method will be called one or more times
                        ///during a control point move operation. The method is responsible for adjusting the position of the element in the x
                        ///and y directions for the specified control point element.
                        ///The control point element indicates which element point the end user is trying to move and the offset value contains
                        ///the amount to adjust the element by. Using this method, it is possible to create control points that move the entire
                        ///element as a positional unit or to create control points that adjust the position of the element in a way that
                        ///achieves other effects.
                        ///</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="elementPoint">??The element point that is being moved.</param>
                        ///?<param name="offset">??The amount of movement that should be applied to the element point.</param>
                        public override void MoveElementPointCallback (ElementPoint elementPoint, Geometry2D.Size2D offset)
		{
			// Moves only a tag. For any other point the method just repaints, and the element
			// itself does not move here.
			if(elementPoint == this.pTagControlPoint)
			{
				// Point2D is used as a value here. Offsetting the copy t does not change the
				// stored location until the setter below runs.
				Geometry2D.Point2D t = this.EquipmentTagControlPoint;

				t.Offset(offset);

				// The new offset from the centre is stored before the setter runs. For example,
				// with the centre at (2, 2) and the tag at (2, 3.125), a drag of (0.5, 0) gives t
				// = (2.5, 3.125) and an offset of (0.5, 1.125).
				this.pTagControlPointOffset.X = t.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = t.Y - this.BoundingRectangle.Center.Y;

				// Setting the property raises the size-position events. Any repositioning from
				// centre plus offset during those events already uses the offset stored above.
				this.EquipmentTagControlPoint = t;
			}
			if(elementPoint == this.pAgTagControlPoint)
			{
				// Same steps as for the equipment tag, applied to the agitator tag.
				Geometry2D.Point2D Ag = this.AgitatorTagControlPoint;

				Ag.Offset(offset);

				this.pAgTagControlPointOffset.X = Ag.X - this.BoundingRectangle.Center.X;
				this.pAgTagControlPointOffset.Y = Ag.Y - this.BoundingRectangle.Center.Y;

				// The agitator offset is measured from the centre here, and
				// OnSizePositionChanged adds it back to the centre.
				this.AgitatorTagControlPoint = Ag;
			}
			// Repaints after every move.
			this.Invalidate();
		}
		#endregion
		#region *** OnAddToDiagram? ***?

		///?<summary>
                        ///??<para>
                        ///This is an override of the OnAddToDiagram method. It must check the position of any connection points that are a part of the unit and adjust
                        ///their position to fit with the new size of the unit.
                        ///</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="document">??The document to which the element was added.</param>
                        protected override void OnAddToDiagram(Document document)
		{
			// Connection points are added only when the collection is empty. A unit that already
			// has its points, for example one that was loaded, keeps them.
			base.OnAddToDiagram (document);

			// The order of adding is input1, then output1 to output8, then designpt. Code that
			// indexes ConnectionPoints depends on this order.
			if(this.ConnectionPoints.Count == 0)
			{
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(output2);
                this.ConnectionPoints.Add(output3);
                this.ConnectionPoints.Add(output4);
                this.ConnectionPoints.Add(output5);
                this.ConnectionPoints.Add(output6);
                this.ConnectionPoints.Add(output7);
                this.ConnectionPoints.Add(output8);
                this.ConnectionPoints.Add(designpt);
			}

			// Tag locations are derived from the centre plus an offset. A zero offset is first
			// replaced with a default distance along Y.
			Geometry2D.Point2D point = this.BoundingRectangle.Center;
	        //position the Tag above the unit, unless it is placed already
			if (this.pTagControlPointOffset == new Geometry2D.Point2D())
				this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 *(3d/2);
			// For a 1.5 in tall unit the default equipment tag offset is 0.75 × 1.5 = 1.125 in in
			// Y from the centre.
			point.Offset(this.pTagControlPointOffset);
			this.pTagControlPointLocation = point;
			
			// The default agitator tag offset is twice half the height. For a 1.5 in unit that is
			// 1.5 in in Y from the centre.
			point = this.BoundingRectangle.Center;
			//position the Tag below the unit, unless it is placed already
			if (this.pAgTagControlPointOffset == new Geometry2D.Point2D())
				this.pAgTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * (4d/2);
			point.Offset(this.pAgTagControlPointOffset);
			this.pAgTagControlPointLocation = point;
            // The outputs are laid out after the points are added, because
            // PositionConnectionPoints changes the output objects' offsets.
            this.PositionConnectionPoints();


        }

		#endregion
		#region *** OnSizePositionChanged ***

		///?<summary>
                        ///??<para>This is an override of the OnSizePositionChanged method. It must position the tag control points.</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="e">??An EventArgs object containing the event data.</param>
                        protected override void OnSizePositionChanged(System.EventArgs e)
		{
			// A size still in pixels (not sized yet) is replaced by a 1.5 in by 1.5 in square.
			base.OnSizePositionChanged (e);
			// The resize happens after the base handler. The tag locations below use the
			// BoundingRectangle as it stands after that resize.
			if(this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Geometry2D.Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Inch), new MeasurementUnit(1.5, MeasurementUnitType.Inch));
			}

			//Point placement
			Geometry2D.Point2D drawPoint = new Geometry2D.Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			// The tag's absolute location is rebuilt from the centre plus the stored offset. A
			// moved or resized unit therefore carries its tags along at the same relative place.
			drawPoint.X += this.pTagControlPointOffset.X;
			drawPoint.Y += this.pTagControlPointOffset.Y;
			this.pTagControlPointLocation = drawPoint;

			// The agitator tag is anchored at the centre, like the equipment tag.
			Geometry2D.Point2D Agpoint = new Geometry2D.Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			// The agitator tag gets the same centre-plus-offset rebuild.
			Agpoint.X += this.pAgTagControlPointOffset.X;
			Agpoint.Y += this.pAgTagControlPointOffset.Y;
			this.pAgTagControlPointLocation = Agpoint;
		}
		#endregion
		#region *** PositionConnectionPoints Method ***
		/// <summary>
		/// Spaces output1 to output8 evenly down the element. The feed and the design point stay
		/// where their position types put them.
		/// </summary>
		private void PositionConnectionPoints()
		{
			Geometry2D.Point2D elementPoint = new Geometry2D.Point2D();
			MeasurementUnit plugPointOffset;

			// One ninth of the height, so eight outputs leave equal gaps above the first and below
			// the last. For a height of 1.5 in the step is 0.1667 in.
			plugPointOffset = this.BoundingRectangle.Height / 9;
			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			// output1 sits at one step in Y and 0 in X, as an offset relative to its anchor.
			elementPoint.Y += plugPointOffset;

			((ElementPoint)output1).Locked = false;

			if(output1 != null)
			{
				((ElementPoint)output1).Offset = new Point2DExtended(elementPoint);
			}

			// elementPoint is reset to zero before each output, so each offset is an exact
			// multiple of the step rather than a running sum.
			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*2;
			if(output2 != null)
			{
				((ElementPoint)output2).Offset = new Point2DExtended(elementPoint);
			}

			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*3;
			if(output3 != null)
			{
				((ElementPoint)output3).Offset = new Point2DExtended(elementPoint);
			}

			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*4;
			if(output4 != null)
			{
				((ElementPoint)output4).Offset = new Point2DExtended(elementPoint);
			}

			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*5;
			if(output5 != null)
			{
				((ElementPoint)output5).Offset = new Point2DExtended(elementPoint);
			}

			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*6;
			if(output6 != null)
			{
				((ElementPoint)output6).Offset = new Point2DExtended(elementPoint);
			}

			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*7;
			if(output7 != null)
			{
				((ElementPoint)output7).Offset = new Point2DExtended(elementPoint);
			}

			elementPoint.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			elementPoint.Y += plugPointOffset*8;
			// output8 gets 8 steps. For a 1.5 in unit that is 1.333 in, one step short of the full
			// height.
			if(output8 != null)
			{
				((ElementPoint)output8).Offset = new Point2DExtended(elementPoint);
			}
        }
        #endregion
        #region *** OnDrawComplete ***?

        ///?<summary>
        ///??<para>This is an override of the OnDrawComplete method.</para>
        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
        ///</summary>
        ///?<param name="e">??A RenderEventArgs object containing the event data.</param>
        protected override void OnDrawComplete(RenderEventArgs e)
        {
            // Adds nothing to the base behaviour.
            base.OnDrawComplete(e);
        }

        #endregion
        #region *** Method OutGoingStreamsToUnit ***

        ///?<remark>
        ///?<para>This method finds any process streams attached to the connection points on the unit, adds these
        ///streams to the connectedprocessstreams list and adds a split entry for every stream not yet in the split list.</para>
        ///</remark>
        public void OutGoingStreamsToUnit()
        {
            // The list is reused and cleared, so it reflects only the current call.
            if(this.connectedProcessStreams == null)
            {
                this.connectedProcessStreams = new System.Collections.ArrayList();
            }
            else
            {
                this.connectedProcessStreams.Clear();
            }

            //STEP ONE: Define the number of connection points on the ProcessUnit
            int ConnPtCount = this.ConnectionPoints.Count;

            // Index of the last stream added. It is used to set ConnectionTag on that stream right
            // after Add.
            int psc = -1;

            //STEP THREE: Get the proper total count of process streams by examining each connection point and associated connections for an associated process stream
            //use each connection point individually
            for(int ind = 0; ind < this.ConnectionPoints.Count; ind++)
            {
                //use this particular connection point. Define the connections attached to this connection point
                ConnectionCollection cc = this.ConnectionPoints[ind].Connections;
                // The connection point's name, such as "Feed" or "Output3", becomes the
                // ConnectionTag of each stream found on it.
                string tempName = this.ConnectionPoints[ind].Name;
                //use each connection on a particular connection point
                foreach(Element el in this.Page.Elements)
                {
                    // Every element on the page is scanned once per connection point, so the work
                    // grows with connection points × page elements.
                    if(el is ProcessStream)
                    {
                        for(int ind2 = 0; ind2 < el.PlugPoints.Count; ind2++)
                        {
                            // A stream counts only when its plug point glued here lies at the
                            // stream's StartPoint, meaning the stream begins at this unit. A
                            // stream that ends here is not collected.
                            if(cc.Contains(el.PlugPoints[ind2]) && el.PlugPoints[ind2].Location == el.StartPoint)
                            {
                                // psc keeps pace with the list count minus one, so the cast below
                                // addresses the stream just added.
                                psc++;
                                this.connectedProcessStreams.Add(el);
                                ((ProcessStream)this.connectedProcessStreams[psc]).ConnectionTag = tempName;
                            }
                        }
                    }
                }

            }
            // Merges the collected streams into splitList by ProcessStreamID.
            bool exists = false;
            //for each processStream attached add to the split list...
            foreach(ProcessStream ps in this.connectedProcessStreams)
            {
                exists = false;
                // Every split is checked, so every split sharing the stream's ID gets the current
                // tag.
                foreach(Split sp in this.splitList)
                {
                    // A match keeps the existing split, with whatever value it already holds, and
                    // only refreshes its tag.
                    if(ps.ProcessStreamID == sp.ProcessStreamID)
                    {
                        exists = true;
                        //update processStreamTag to coordinated processStream tag
                        sp.ProcessStreamTag = ps.ProcessStreamTagAndPosition.ProcessStreamTag;
                    }
                }
                //if not exist...
                if(exists == false)
                {
                    // A stream with no split gets a new entry built with 0 as its last argument.
                    // Splits for streams that are no longer connected remain in the list.
                    Split newSplit = new Split(ps.ProcessStreamTagAndPosition.ProcessStreamTag, ps.ProcessStreamID, 0);
                    this.splitList.Add(newSplit);
                }
            }
        }
        #endregion
        #region --- Method XmlProcessUnit ---

        /// <summary>
        /// Appends one "ParameterList" element under node. It holds the tag, vessel conditions, one
        /// Split node per split entry, an "EnergyBalanceList" child and the reactions.
        /// </summary>
        public void XmlProcessUnit(System.Xml.XmlNode node, System.Xml.XmlDocument doc)
        {
            // The element is created from node's owner document, so it can be appended to node.
            System.Xml.XmlElement xmlpunit = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xmlNode = new CycadXml();

            xmlNode.AppendXmlNode(xmlpunit, "EquipmentTag", this.equipmentTag);

            //Vessel Conditions
            xmlNode.AppendXmlParameterUtilNode(xmlpunit, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            xmlNode.AppendXmlParameterNode(xmlpunit, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xmlNode.AppendXmlParameterNode(xmlpunit, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

            //Split List
            foreach(Split sp in this.splitList)
            {
                // Each split is written as its stream ID and its fraction, both as text, in
                // splitList order.
                xmlNode.AppendXmlParameterNode(xmlpunit, "Split", sp.ProcessStreamID.ToString(), sp.SplitFraction.ToString());
            }

            //Energy Balance
            System.Xml.XmlElement xmlEb = xmlpunit.OwnerDocument.CreateElement("EnergyBalanceList");
            xmlNode.AppendXmlParameterNode(xmlEb, "Energy Balance", this.energyBalance.ToString(), "");
            xmlNode.AppendXmlParameterNode(xmlEb, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            // A fresh EnergyLoss serves only as the writer. The unit's own heatloss is passed in
            // as the data.
            EnergyLoss heatLossXml = new EnergyLoss();
            heatLossXml.XmlHeatLoss(this.heatloss, xmlEb);
            xmlpunit.AppendChild(xmlEb);

            // Reactions go after the energy balance, directly under the parameter list.
            this.reactionExtList.XmlWriteReactions(xmlpunit);

            // Attached last, so node receives a fully built element.
            node.AppendChild(xmlpunit);
        }

        #endregion
        #region --- Method EquipmentList ---

		/// <summary>
        ///Method to write out equipment list SpreadSheet during calculations.
        /// </summary>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
			// Writes one spreadsheet row starting at col. Three columns are left for other data,
			// then nine are filled. With col = 0, temperature lands in 3, pressure 4, volume 5,
			// design volume 6, material 7, mass in 8, mass out 9, difference 10 and heat duty 11.
			int column = col;
			int mRow = row;		//Main Row - the row in the spreadsheet that the information will be recorded starting on.

            //skip over first two colums (tagNo and Description)
            column++;           //width
            // These increments only skip columns and write nothing.
            column++;           //height
            column++;           //diameter

            //User adjustable conditions
            shv.Cells[mRow,column].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			column++;
			shv.Cells[mRow,column].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			column++;
            // Both volume columns are preformatted strings with two decimals, from the helpers
            // below.
            shv.Cells[mRow,column].Text = this.VolumeToUnit();
            column++;
            shv.Cells[mRow, column].Text = this.VolumeDesignToUnit();
            column++;
            //Vessel materials of construction
            shv.Cells[mRow,column].Text = this.MaterialsOfConstruction.ToString();
			// fromMass holds mass into the unit and toMass holds mass out of it, despite the
			// names.
			double fromMass = 0;
			double toMass = 0;
			// One number format with four decimals is shared by the three mass cells.
			FarPoint.Win.Spread.CellType.NumberCellType nt = new FarPoint.Win.Spread.CellType.NumberCellType();
			nt.DecimalPlaces = 4;
			column++;
			// The cell itself is filled by a second MassToUnit call, not by fromMass.
			fromMass = this.MassToUnit();
			shv.Cells[mRow, column].Value = this.MassToUnit();
			shv.Cells[mRow, column].CellType = nt;
			column++;
			toMass = this.MassFromUnit();
			shv.Cells[mRow, column].Value = toMass;
			shv.Cells[mRow, column].CellType = nt;
			column++;
			// Mass out minus mass in. For example 12.5 in and 12.4 out gives -0.1000.
			shv.Cells[mRow, column].Value = toMass - fromMass;
			shv.Cells[mRow, column].CellType = nt;
			column++;
			//Energy Balance items
			shv.Cells[mRow,column].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
            // Returns the starting row, because everything goes on that single row.
            return mRow;
        }


        #endregion
        #region *** Methods MassToUnit and MassFromUnit ***

        /// <summary>
        /// Brings in the total mass of input streams into the tank in the current unit selections
        /// </summary>
        /// <returns>A sum of the input streams to the tank.</returns>
        private double MassToUnit()
        {
            // A new helper is made per call, and the summing over attached streams is left to it.
            MassAndEnergyFlowsProcessUnit MassEnergySort = new MassAndEnergyFlowsProcessUnit();
            //sort out the process streams attached to the vessel
            return MassEnergySort.MassToUnit((Custom2DElement)this);
        }
        /// <summary>
        /// Brings in the total mass of outgoing streams from the tank in the current unit selections
        /// </summary>
        /// <returns>A sum of the outgoing streams.</returns>
        private double MassFromUnit()
        {
            // The outgoing counterpart of MassToUnit, again with a fresh helper.
            MassAndEnergyFlowsProcessUnit MassEnergySort = new MassAndEnergyFlowsProcessUnit();
            //sort out the process streams attached to the vessel
            return MassEnergySort.MassFromUnit(this);
        }

        #endregion
        #region--- Method VolumeToUnit() -----
        /// <summary>
        /// Formats the helper's volume into the unit to two decimals, followed by the helper's
        /// volume unit text.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit MassEnergySort = new MassAndEnergyFlowsProcessUnit();

            int numberOfDecimal = 2;
            // Builds "{0:f2}", so 12.3456 becomes "12.35" in the current culture's number format.
            string sFormatString = "{0:f" +numberOfDecimal +"}";
            double vol = MassEnergySort.VolumeToUnit(this);
            string unit = MassEnergySort.ProcessStreamVolumeUnits();

            // The result is "12.35, " followed by whatever unit text the helper returns.
            return string.Format(sFormatString, vol) + ", " + unit;
        }
        #endregion
        #region--- Method VolumeDesignToUnit() -----
        /// <summary>
        /// Same formatting as VolumeToUnit, applied to the helper's design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit MassEnergySort = new MassAndEnergyFlowsProcessUnit();

            int numberOfDecimal = 2;
            string sFormatString = "{0:f" +numberOfDecimal +"}";
            double vol = MassEnergySort.VolumeDesignToUnit(this);
            string unit = MassEnergySort.ProcessStreamVolumeUnits();

            return string.Format(sFormatString, vol) + ", " + unit;
        }
        #endregion


        #region --- Method ProcessDesignCriteria ---

        /// <summary>
        /// Writes the reactions one row below Row and returns one row past where the reaction
        /// writer stopped. With Row = 10, writing starts at 11.
        /// </summary>
        public int ProcessDesignCriteria(int Row, FarPoint.Win.Spread.SheetView pdc)
        {
            int rowOut = 0;

            // Leaves one row gap after the caller's last row.
            rowOut = Row + 1;

            System.Collections.ArrayList reactionsCopy = new System.Collections.ArrayList();
            foreach(Reaction rx in this.reactionExtList.ReactionList)
            {
                reactionsCopy.Add(rx);
            }

            // The reaction writer returns the row it reached. That value is passed on with one
            // more row added.
            rowOut = this.reactionExtList.WriteReactionsPDC(rowOut, pdc, this.reactionExtList.ReactionList);
            rowOut++;
            return rowOut;
        }
        #endregion
        #region *** DrawShape, DrawText ***

        ///?<summary>
        ///??<para>
        ///This method is called to draw the graphics associated with the custom element, either as a block with its text
        ///or as a tank with its lid, bottom and agitator.
        ///</para>
        ///</summary>
        ///?<param name="engine">??A render engine which is passed into the method and accessible to the element for drawing operations.</param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // The fill covers the bounding rectangle in both modes, before any outline is drawn.
            Rendering.FillGeometryPrimitive(engine, BoundingRectangle);

            // Block mode: outline plus centred Text. Vessel mode, in the else branch, draws the
            // side walls, lid, bottom and agitator from the bounding rectangle.
            if (this.drawAsBlock)
            {
                //Draws the outline for the symbol for use in ProcessBlock Diagrams
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
                //Draw the EquipmentTag as a string
                IRenderGraphics g = engine.Graphics;
                {
                    // A zero-degree rotation, so the transform built below turns nothing.
                    Angle myangle = new Angle(0, AngleUnitType.Degree);
                    // The graphics state is saved so the transform set here is undone at
                    // RestoreState and does not affect later drawing.
                    IRenderGraphicsState ogState = g.SaveState();
                    TransformOperationQueue transformOpQueue = new TransformOperationQueue();

                    Point2D transformpoint = new Point2D();

                    // The paragraph holds Text. Its rectangle is set from the element's bounds
                    // below.
                    ParagraphText para = new ParagraphText(this.Text, Geometry2D.Rectangle2D.Empty);
                    if(para != null)
                    {
                        //Update the bounding rectangle of the paragraph based on font
                        Geometry2D.Size2D sz = Rendering.MeasureString(engine, para.Text);
                        Rectangle2D rect = new Rectangle2D(this.BoundingRectangle.Center.X - (sz.Width / 2), this.BoundingRectangle.Center.Y - (sz.Height / 2), sz.Width, sz.Height);

                        // The paragraph first takes the element's bounds, so its centre is the
                        // element's centre.
                        para.BoundingRectangle = this.BoundingRectangle;
                        transformpoint = para.BoundingRectangle.Center;

                        transformOpQueue.Enqueue(new TransformRotate(myangle, transformpoint));
                        g.Transform = transformOpQueue.GetCompositeMatrix(g.UnitType);

                        Geometry2D.Point2D currentLocation = new Point2D();

                        currentLocation.X = para.BoundingRectangle.Center.X;
                        currentLocation.Y = para.BoundingRectangle.Center.Y;

                        // The centre is passed through the element's transform, then a rectangle
                        // the size of the element is built around it. This keeps the text box on
                        // the element even when it is transformed.
                        currentLocation = this.GetTransformedPoint(currentLocation);

                        rect = new Rectangle2D(currentLocation.X - (this.BoundingRectangle.Width / 2),
                            currentLocation.Y - (this.BoundingRectangle.Height / 2),
                            this.BoundingRectangle.Width,
                            this.BoundingRectangle.Height);

                        para.BoundingRectangle = rect;

                        // The paragraph is converted to page coordinates before it is rendered.
                        CoordinateConverter.WorldToPage(this, para).RenderFill(g);
                    }
                    // Restores the transform saved above.
                    g.RestoreState(ogState);
                }
            }
            else
            {
                MeasurementUnit scaleFactor = default(MeasurementUnit);
                // Half the width. All vessel proportions scale from it. For a 1.5 in wide unit it
                // is 0.75 in.
                scaleFactor = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / (double)2;

                Geometry2D.Point2D tL = default(Geometry2D.Point2D);
                tL.Y = this.BoundingRectangle.Top;
                tL.X = this.BoundingRectangle.Left;

                Geometry2D.Point2D tR = default(Geometry2D.Point2D);
                tR.Y = this.BoundingRectangle.Top;
                tR.X = this.BoundingRectangle.Right;

                Geometry2D.Point2D bL = default(Geometry2D.Point2D);
                bL.Y = this.BoundingRectangle.Bottom;
                bL.X = this.BoundingRectangle.Left;

                Geometry2D.Point2D bR = default(Geometry2D.Point2D);
                bR.Y = this.BoundingRectangle.Bottom;
                bR.X = this.BoundingRectangle.Right;

                // Lower end of the agitator shaft: half a scaleFactor above the bottom, 0.375 in
                // for a 1.5 in unit.
                Geometry2D.Point2D topMx = default(Geometry2D.Point2D);
                topMx.X = this.BoundingRectangle.Center.X;
                topMx.Y = bR.Y - scaleFactor/2;

                // Upper end of the shaft: a full scaleFactor beyond the top edge at the horizontal
                // centre, 0.75 in for a 1.5 in unit. The motor is drawn around this point.
                Geometry2D.Point2D topRd = default(Geometry2D.Point2D);
                topRd.X = (bL.X + bR.X) / (double)2;
                topRd.Y = tR.Y - scaleFactor;

                Geometry2D.Point2D bLt = default(Geometry2D.Point2D);
                bLt.Y = this.BoundingRectangle.Top + scaleFactor / (double)2 + scaleFactor / (double)6;
                bLt.X = this.BoundingRectangle.Right + scaleFactor / (double)6;

                Geometry2D.Point2D tLt = default(Geometry2D.Point2D);
                tLt.Y = this.BoundingRectangle.Bottom - scaleFactor / (double)2 - scaleFactor / (double)6;
                tLt.X = this.BoundingRectangle.Right + scaleFactor / (double)6;

                Geometry2D.Point2D tRt = default(Geometry2D.Point2D);
                tRt.Y = this.BoundingRectangle.Top + scaleFactor / (double)2 + scaleFactor / (double)6;
                tRt.X = this.BoundingRectangle.Left - scaleFactor / (double)6;

                Geometry2D.Point2D bRt = default(Geometry2D.Point2D);
                bRt.Y = this.BoundingRectangle.Bottom - scaleFactor / (double)2 - scaleFactor / (double)6;
                bRt.X = this.BoundingRectangle.Left - scaleFactor / (double)6;

                Geometry2D.Point2D bottomMx = default(Geometry2D.Point2D);
                bottomMx.Y = this.BoundingRectangle.Bottom;
                bottomMx.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right) / (double)2;

                Geometry2D.Point2D topMid = default(Geometry2D.Point2D);
                topMid.Y = this.BoundingRectangle.Top;
                topMid.X = (this.BoundingRectangle.Right + this.BoundingRectangle.Left) / (double)2;

                Geometry2D.Point2D bLeft = default(Geometry2D.Point2D);
                bLeft.Y = this.BoundingRectangle.Bottom;
                bLeft.X = this.BoundingRectangle.Left;

                Geometry2D.Point2D bRight = default(Geometry2D.Point2D);
                bRight.Y = this.BoundingRectangle.Bottom;
                bRight.X = this.BoundingRectangle.Right;

                // Draws the Lid Information
                Geometry2D.Rectangle2D topRect = new Geometry2D.Rectangle2D(tL.X, tL.Y - scaleFactor / 4, tR.X - tL.X, scaleFactor / 2);
                // The dished ends use rectangles centred on the top and bottom edges, the full
                // width across and scaleFactor/2 tall. For 1.5 in that is 0.375 in tall, starting
                // 0.1875 in above the edge.
                Geometry2D.Rectangle2D bottomRect = new Geometry2D.Rectangle2D(bL.X, bL.Y - scaleFactor / 4, tR.X - tL.X, scaleFactor / 2);

                Geometry2D.Point2D point1 = default(Geometry2D.Point2D);
                Geometry2D.Point2D point2 = default(Geometry2D.Point2D);
                MeasurementUnit height = default(MeasurementUnit);
                Geometry2D.Point2D coneLid = default(Geometry2D.Point2D);

                // The wall lines end a tenth of the height short of the bottom for a conical
                // bottom, so they meet the cone's sloped lines. For other bottoms height stays
                // zero and the walls reach the corner.
                if(this.bottom == eBottom.Conical)
                {
                    height = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.1;
                }

                // coneLid is reused: first at the right wall, then moved to the left, to draw both
                // side walls.
                coneLid.Y = bR.Y - height;
                coneLid.X = bR.X;
                Rendering.DrawLine(engine, tR, coneLid);
                coneLid.X = bL.X;
                Rendering.DrawLine(engine, tL, coneLid);

                // Open draws no top at all, leaving only the side walls.
                switch(this.lid)
                {
					case eLid.Flat:

						Geometry2D.Point2D topLeft = default(Geometry2D.Point2D);
						topLeft.Y = this.BoundingRectangle.Top;
						topLeft.X = this.BoundingRectangle.Left;

						Geometry2D.Point2D topRight = default(Geometry2D.Point2D);
						topRight.Y = this.BoundingRectangle.Top;
						topRight.X = this.BoundingRectangle.Right;

						Rendering.DrawLine(engine, topLeft, topRight);
						break;
					case eLid.DishedEnd:

						// Half an ellipse drawn from 180° through 180° on the top rectangle, plus
						// the straight top edge.
						Rendering.DrawArc(engine, topRect, 180, 180);
						Rendering.DrawLine(engine, tL, tR);
						break;
					case eLid.Conical:

						// The cone lid rises 7.5% of the height, 0.1125 in for a 1.5 in unit, to a
						// peak at the centre.
						height = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.075;
						point1.X = this.BoundingRectangle.Left;
						point1.Y = this.BoundingRectangle.Top;
						point2.X = this.BoundingRectangle.Center.X;
						point2.Y = this.BoundingRectangle.Top - height;
						Rendering.DrawLine(engine, point1, point2);

						point1.X = this.BoundingRectangle.Center.X;
						point1.Y = this.BoundingRectangle.Top - height;
						point2.X = this.BoundingRectangle.Right;
						point2.Y = this.BoundingRectangle.Top;
						Rendering.DrawLine(engine, point1, point2);
						break;
					case eLid.Open:

						break;
				}

                // The bottom is drawn after the lid. For Conical, height is recomputed so it does
                // not depend on the lid branch.
                switch(this.bottom)
                {
					case eBottom.Flat:

						Rendering.DrawLine(engine, bLeft, bL);
						Rendering.DrawLine(engine, bRight, bR);
						Rendering.DrawLine(engine, bLeft, bRight);
						break;
					case eBottom.Conical:

						// Two slopes from the shortened wall ends meet at the bottom centre. For
						// 1.5 in they start 0.15 in above the bottom.
						height = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.1;
						point1.X = this.BoundingRectangle.Left;
						point1.Y = this.BoundingRectangle.Bottom - height;
						point2.X = this.BoundingRectangle.Center.X;
						point2.Y = this.BoundingRectangle.Bottom;
						Rendering.DrawLine(engine, point1, point2);

						point1.X = this.BoundingRectangle.Center.X;
						point1.Y = this.BoundingRectangle.Bottom;
						point2.X = this.BoundingRectangle.Right;
						point2.Y = this.BoundingRectangle.Bottom - height;
						Rendering.DrawLine(engine, point1, point2);
						break;
					case eBottom.DishedEnd:

						// Arc from 0° through 180° on the bottom rectangle, plus the straight
						// bottom edge.
						Rendering.DrawArc(engine, bottomRect, 0, 180);
						Rendering.DrawLine(engine, bL, bR);
						break;
				}

                //Drawing for the agitator
                using(Style agitateStyle = new Style())
                {
                    // A 0.5 pt outline for the agitator drawing. The style is set on the graphics
                    // and released when the using block ends.
                    MeasurementUnit measurmentOutlineWeight = new MeasurementUnit(.5, MeasurementUnitType.Point);

                    agitateStyle.OutlineProperties.Weight = new LineWeight(measurmentOutlineWeight);
                    engine.Graphics.SetStyle(agitateStyle);

                    switch(this.agitationEquipment)
                    {
						case eAgitatorType.None:

							break;
						case eAgitatorType.Mechanical:

							// The Mechanical case draws a shaft, an impeller built from two
							// half-circles joined by crossing lines, and a filled motor outline
							// above the top.
							Geometry2D.Point2D point1T = default(Geometry2D.Point2D);
							point1T.X = topMx.X - scaleFactor/4;
							point1T.Y = topMx.Y;
							Geometry2D.Point2D point2T = default(Geometry2D.Point2D);
							point2T.X = topMx.X + scaleFactor/4;
							point2T.Y = topMx.Y;

							Geometry2D.Rectangle2D rectT = new Geometry2D.Rectangle2D(point1T.X - scaleFactor/2, topMx.Y - scaleFactor/4, scaleFactor / 2, scaleFactor / (double)3);
							Geometry2D.Rectangle2D rect2T = new Geometry2D.Rectangle2D(topMx.X + scaleFactor / 4, topMx.Y - scaleFactor / 4, scaleFactor / 2, scaleFactor / (double)3);

							// Shaft from the motor point down to the impeller point.
							Rendering.DrawLine(engine, topRd, topMx);
							MeasurementUnit motorCircleRadius;
							// Impeller circle size is a tenth of the height. For 1.5 in: 0.15 in,
							// with the two half-circles between 0.25 and 0.4 in either side of the
							// shaft.
							motorCircleRadius = this.BoundingRectangle.Height / 10;
							Geometry2D.Rectangle2D mixer = new Geometry2D.Rectangle2D(topMx.X-scaleFactor/3-motorCircleRadius, topMx.Y - (motorCircleRadius/2), motorCircleRadius, motorCircleRadius);
							Geometry2D.Rectangle2D mixer2 = new Geometry2D.Rectangle2D(topMx.X + scaleFactor / 3, topMx.Y - (motorCircleRadius / 2), motorCircleRadius, motorCircleRadius);
							// The right box opens to the right (270° start) and the left box opens
							// to the left (90° start), so the halves face outward.
							Rendering.DrawArc(engine, mixer2, 270, 180);
							Rendering.DrawArc(engine, mixer, 90, 180);
							// First diagonal of the X between the half-circles. It runs from
							// scaleFactor/3 + r/2 left of the shaft to the same distance right of
							// it, 0.325 in each way for a 1.5 in unit.
							point1.X = topMx.X - scaleFactor / 3 - (motorCircleRadius / 2);
							point1.Y = topMx.Y - (motorCircleRadius / 2);
							point2.X = topMx.X + scaleFactor / 3 + (motorCircleRadius / 2);
							point2.Y = topMx.Y + (motorCircleRadius / 2);
							Rendering.DrawLine(engine, point1, point2);
							// Second diagonal, mirrored in Y, completing the X.
							point1.X = topMx.X - scaleFactor / 3 - (motorCircleRadius / 2);
							point1.Y = topMx.Y + (motorCircleRadius / 2);
							point2.X = topMx.X + scaleFactor / 3 + (motorCircleRadius / 2);
							point2.Y = topMx.Y - (motorCircleRadius / 2);
							Rendering.DrawLine(engine, point1, point2);

							MeasurementUnit motorOffsetX;
							MeasurementUnit motorOffsetY;
							// The motor outline is measured in thirtieths of the element. For 1.5
							// in both steps are 0.05 in, giving a 0.3 in wide body.
							motorOffsetY = this.BoundingRectangle.Height / 30;
							motorOffsetX = this.BoundingRectangle.Width / 30;

							// The motor starts 0.025 in past the shaft top point.
							MeasurementUnit test = (MeasurementUnit)topRd.Y + new MeasurementUnit(.025, MeasurementUnitType.Inch);
							point1.X = topRd.X - 3 * motorOffsetX;
							point1.Y = test;
							point2.X = topRd.X + 3 * motorOffsetX;
							point2.Y = test;

							// Six segments trace the motor outline in order: top edge, right side,
							// right taper, bottom edge, left taper, left side.
							Geometry2D.Line motorseg0 = new Geometry2D.Line(point1, point2);
							point1.X = topRd.X + 3 * motorOffsetX;
							point1.Y = test;
							point2.X = topRd.X + 3 * motorOffsetX;
							point2.Y = test + 5 * motorOffsetY;
							Geometry2D.Line motorseg1 = new Geometry2D.Line(point1, point2);
							point1.X = topRd.X + 3 * motorOffsetX;
							point1.Y = test + 5 * motorOffsetY;
							point2.X = topRd.X + 2 * motorOffsetX;
							point2.Y = test + 6.5*motorOffsetY;
							Geometry2D.Line motorseg2 = new Geometry2D.Line(point1, point2);
							point1.X = topRd.X + 2 * motorOffsetX;
							point1.Y = test + 6.5 * motorOffsetY;
							point2.X = topRd.X - 2 * motorOffsetX;
							point2.Y = test + 6.5 * motorOffsetY;
							Geometry2D.Line motorseg3 = new Geometry2D.Line(point1, point2);
							point1.X = topRd.X - 2 * motorOffsetX;
							point1.Y = test + 6.5 * motorOffsetY;
							point2.X = topRd.X - 3 * motorOffsetX;
							point2.Y = test + 5 * motorOffsetY;
							Geometry2D.Line motorseg4 = new Geometry2D.Line(point1, point2);
							point1.X = topRd.X - 3 * motorOffsetX;
							point1.Y = test + 5 * motorOffsetY;
							point2.X = topRd.X - 3 * motorOffsetX;
							point2.Y = test;
							Geometry2D.Line motorseg5 = new Geometry2D.Line(point1, point2);

							// The segments are joined into one closed figure so it can be filled
							// and outlined as a single shape.
							Geometry2D.Polyspline fillsign = new Geometry2D.Polyspline();
							fillsign.AddToTail(motorseg0);
							fillsign.AddToTail(motorseg1);
							fillsign.AddToTail(motorseg2);
							fillsign.AddToTail(motorseg3);
							fillsign.AddToTail(motorseg4);
							fillsign.AddToTail(motorseg5);
							fillsign.CloseFigure(engine);

							Rendering.FillGeometryPrimitive(engine, fillsign);
							Rendering.DrawGeometryPrimitive(engine, fillsign);
                    

							// Line across the motor body near its start.
							point1.X = topRd.X - 3 * motorOffsetX;
							point1.Y = test + motorOffsetX;
							point2.X = topRd.X + 3 * motorOffsetX;
							point2.Y = test + motorOffsetX;
							Rendering.DrawLine(engine, point1, point2);

							// Line across the motor at the point where the tapers begin.
							point1.X = topRd.X - 3 * motorOffsetX;
							point1.Y = test + 5 * motorOffsetY;
							point2.X = topRd.X + 3 * motorOffsetX;
							point2.Y = test + 5 * motorOffsetY;
							Rendering.DrawLine(engine, point1, point2);
							break;
						default:
							break;
					}
                }
            }
        }

        /// <summary>
        /// Each tag is drawn only when its text is neither empty nor a single space.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            if(this.equipmentTag != "" && this.equipmentTag != " ")
            {
                RotateTag(engine);
            }
            if(this.agitatorTag != "" && this.agitatorTag != " ")
            {
                RotateAgitatorTag(engine);
            }
        }

        /// <summary>
        /// Draws the equipment tag centred on EquipmentTagControlPoint with a thin box around it,
        /// using the element's font.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using(Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Center;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
                // A new Font with the element's font name, size and style. It is released when the
                // block ends.
                using(Font fon = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = fon;
                    engine.Graphics.SetStyle(style);

                    IRenderGraphics g = engine.Graphics;
                    ParagraphText para = new ParagraphText("", Geometry2D.Rectangle2D.Empty);
                    para.Text = this.EquipmentTag;

                    // The text is measured first so the box can be centred on the tag point. For
                    // text 0.6 in wide it starts 0.3 in left of the point.
                    Geometry2D.Size2D sz = Rendering.MeasureString(engine, this.EquipmentTag);

                    para.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - (sz.Width / 2),
                        EquipmentTagControlPoint.Y - (sz.Height / 2),
                        sz.Width,
                        sz.Height);

                    // Zero rotation, so the transform leaves the tag upright.
                    Angle myangle = new Angle(0, AngleUnitType.Degree);
                    // The state is saved before the transform changes and restored afterwards, so
                    // the tag transform does not affect other drawing.
                    IRenderGraphicsState ogState = g.SaveState();

                    TransformOperationQueue transformOpQueue = new TransformOperationQueue();

                    Point2D transformpoint = new Point2D();

                    if(para != null)
                    {
                        // The rotation centre is converted to page coordinates to match the
                        // converted paragraph drawn below.
                        transformpoint = CoordinateConverter.WorldToPage(this, para.BoundingRectangle.Center);
                    }

                    if(para != null)
                    {
                        transformOpQueue.Enqueue(new TransformRotate(myangle, transformpoint));
                        g.Transform = transformOpQueue.GetCompositeMatrix(g.UnitType);

                        // The box outline is 0.5 pt, set directly on the graphics.
                        g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.5, MeasurementUnitType.Point));

                        // The text fill is rendered first, then the box outline around the same
                        // rectangle.
                        CoordinateConverter.WorldToPage(this, para).RenderFill(g);
                        CoordinateConverter.WorldToPage(this, para.BoundingRectangle).RenderOutline(g);
                    }
                    // Restores the saved transform.
                    g.RestoreState(ogState);
                }
            }
        }

        /// <summary>
        /// Same as RotateTag but for the agitator tag and its control point.
        /// </summary>
        private void RotateAgitatorTag(IRenderEngine engine)
        {
            using(Style style = new Style())
            {
                // Unlike RotateTag, the outline weight is not set on the style here; only the 0.5
                // pt box outline is set.
                style.TextProperties.VerticalAlignment = VerticalAlignment.Center;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                using(Font fon = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = fon;
                    engine.Graphics.SetStyle(style);

                    IRenderGraphics g = engine.Graphics;
                    ParagraphText para = new ParagraphText("", Geometry2D.Rectangle2D.Empty);
                    para.Text = this.AgitatorTag;

                    Geometry2D.Size2D sz = Rendering.MeasureString(engine, this.AgitatorTag);

                    para.BoundingRectangle = new Rectangle2D(AgitatorTagControlPoint.X - (sz.Width / 2),
                        AgitatorTagControlPoint.Y - (sz.Height / 2),
                        sz.Width,
                        sz.Height);

                    Angle myangle = new Angle(0, AngleUnitType.Degree);
                    IRenderGraphicsState ogState = g.SaveState();

                    TransformOperationQueue transformOpQueue = new TransformOperationQueue();

                    Point2D transformpoint = new Point2D();

                    if(para != null)
                    {
                        transformpoint = CoordinateConverter.WorldToPage(this, para.BoundingRectangle.Center);
                    }

                    if(para != null)
                    {
                        transformOpQueue.Enqueue(new TransformRotate(myangle, transformpoint));
                        g.Transform = transformOpQueue.GetCompositeMatrix(g.UnitType);

                        g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.5, MeasurementUnitType.Point));

                        CoordinateConverter.WorldToPage(this, para).RenderFill(g);
                        CoordinateConverter.WorldToPage(this, para.BoundingRectangle).RenderOutline(g);
                    }
                    g.RestoreState(ogState);
                }
            }
        }
        #endregion

        #region *** Method CanGlue ***?

        ///?<summary>
                        ///??<para>
                        ///This is an override of the CanGlue method. It tests to see if a given plug point can be connected to any connection point 
                        ///on the unit in question. This test is designed to remove the potential for a process stream out connecting to the unit process out connection point and holdup line.
                        ///The test is also designed to prevent the potential for a routing connector out being connected at the unit process in connection point.
                        ///</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="plugPoint">??The plug point to check.</param>
                        ///?<param name="connectionPoint">??The connection point to check.</param>
                        ///?<returns>??True if the plug point can be connected to the connection point at this time; false otherwise.</returns>
                        public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			// A process stream may not glue to a point described as "Data Point - Output".
			if(plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
			{
				return false;
			}

			// A routing connector may glue only to a "Data Point - Output" point.
			if(plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
			{
				return false;
			}
			// Any pairing not refused above is left to the base rules.
			return base.CanGlue(plugPoint, connectionPoint);
		}
		#endregion

        /// <summary>
        /// In-place text editing is turned off; Text is changed through the property instead.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents ();
		}

		/// <summary>
		/// Passes through to the base. Stream collection happens in OutGoingStreamsToUnit, not on
		/// connect.
		/// </summary>
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);
		}
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);
		}
		#region *** CloneInternals ***

		///?<summary>
                        ///??<para>
                        ///This methods performed the actual cloning of the element. It can be overriden to perform custom cloning operations by the user.
                        ///</para>
                        ///?<para>See the DOM Developer's Guide for more detailed information.?</para>
                        ///</summary>
                        ///?<param name="shallowCopy">??A shallow copy of the element previously made that needs to be cloned.</param>
                        ///?<param name="resetNontransferableData">??Indicates whether or not to reset transfer data.</param>
                        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The value objects are cloned, so editing the copy's volume, temperature, pressure,
			// motor power, heat duty, heat loss or reactions leaves this unit alone.
			base.CloneInternals (shallowCopy, resetNontransferableData);
			// agitationEquipment is assigned before the AgitatorTag setter, because that setter
			// drops the tag when the copy's agitator type is None. NumberOf, AgitatorNumberOf,
			// HeatLoss, DrawAsBlock and AgitatorTag go through setters and raise events on the
			// copy. The tag locations and offsets are copied directly, so the copy's tags sit at
			// the same place relative to its centre.
			if(shallowCopy is SplitTank)
			{
				((SplitTank)shallowCopy).volume = (VolumeAndUnit)this.Volume.Clone();
				((SplitTank)shallowCopy).temperature = (TemperatureAndUnit)this.Temperature.Clone();
				((SplitTank)shallowCopy).pressure = (PressureAndUnit)this.Pressure.Clone();
				((SplitTank)shallowCopy).equipmentTag = this.equipmentTag;
				((SplitTank)shallowCopy).equipmentDescription = this.equipmentDescription;
				((SplitTank)shallowCopy).Style = (Style)this.Style.Clone();
				((SplitTank)shallowCopy).lid = this.lid;
				((SplitTank)shallowCopy).bottom = this.bottom;
				((SplitTank)shallowCopy).Size = this.Size;
				((SplitTank)shallowCopy).materialsOfConstruction = this.materialsOfConstruction;
				((SplitTank)shallowCopy).motorPower = (PowerAndUnit)this.motorPower.Clone();
				((SplitTank)shallowCopy).agitationEquipment = this.agitationEquipment;
				((SplitTank)shallowCopy).EquipmentType = this.equipmentType;
				((SplitTank)shallowCopy).HeatLoss = (EnergyLoss)this.heatloss.Clone();
				((SplitTank)shallowCopy).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
				((SplitTank)shallowCopy).energyBalance = this.energyBalance;
				((SplitTank)shallowCopy).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
				((SplitTank)shallowCopy).NumberOf = this.numberOf;
				((SplitTank)shallowCopy).DrawAsBlock = this.drawAsBlock;
				((SplitTank)shallowCopy).EquipmentType = this.equipmentType;
                ((SplitTank)shallowCopy).pTagControlPointLocation = this.pTagControlPointLocation;
                ((SplitTank)shallowCopy).pTagControlPointOffset = this.pTagControlPointOffset;
                ((SplitTank)shallowCopy).AgitatorTag = this.agitatorTag;
                ((SplitTank)shallowCopy).AgitatorNumberOf = this.agitatorNumberOf;
                ((SplitTank)shallowCopy).pAgTagControlPointLocation = this.pAgTagControlPointLocation;
                ((SplitTank)shallowCopy).pAgTagControlPointOffset = this.pAgTagControlPointOffset;
			}
		}
		#endregion
	}
}
