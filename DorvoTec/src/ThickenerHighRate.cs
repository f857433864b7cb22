/*
 * Defines a drawing element for a high-rate thickener process unit that draws its own symbol and
 * equipment tag, holds four inlet and three outlet connection points plus a centre design point,
 * and stores the unit's process parameters. When the element is added to a diagram, OnAddToDiagram
 * adds the default connection points if there are none, places the tag and then calls
 * PositionConnectionPoints. The tag's absolute location and its offset from the bounding-box
 * centre are shared state, and OnAddToDiagram, OnSizePositionChanged and MoveElementPointCallback
 * keep the two consistent. SerializeObjectInfo and DeserializeObjectInfo must write and read the
 * same fields in the same order, and fields added later are guarded by version checks.
 * XmlProcessUnit, EquipmentList and ProcessDesignCriteria export the parameters to an XML node and
 * to spreadsheet rows, and the two sheet writers fill an empty equipment type from the process
 * type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using DorvoTec;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
		/// <summary>
		/// Drawing element for a high-rate thickener. It draws the symbol and tag, holds the
		/// connection and design points and the process parameters, saves and loads them, and
		/// writes them to XML and to the equipment-list and design-criteria sheets.
		/// </summary>
		[Serializable]
		[CustomElementTypeAttribute("ThickenerHighRate", "Morgan", "Old Library")]
		[DescriptionAttribute("ThickenerHighRate")]
		[CycadElement("Process Unit")]
		[TypeConverter(typeof(CycadElementTypeConverter))]
	public class ThickenerHighRate : Custom2DElement,IProcessUnit,IReactor,IDesignPointContainer,IProcessUnitResults,IVolume,IEvaporationRate
	{
		//******************************************************************
		//	Object Compulsory members
		//******************************************************************

		#region Fields

		private bool drawAsBlock;
		/// <summary>
		/// Backing field for UndoableProperty. It is not saved, cloned or exported by this class.
		/// </summary>
		private string undoableProperty;
		/// <summary>
		/// Backing field for ReactionSingle. SerializeObjectInfo does not write it, so an element
		/// read from an archive has null here.
		/// </summary>
		private Reaction reactionSingle;
		/// <summary>
		/// Ratio of wash water to feed. ProcessDesignCriteria writes its row only when the value is
		/// non-zero, so the default of 0 leaves that row out.
		/// </summary>
		private double washWaterRatio;
		/// <summary>
		/// Suspended solids in parts per million. The design-criteria sheet shows it with the fixed
		/// unit text "ppm".
		/// </summary>
		private double suspendedSolids;
		/// <summary>
		/// Flocculant dose as a percentage of the solids. It is saved, cloned and written to XML,
		/// but EquipmentList and ProcessDesignCriteria do not write it.
		/// </summary>
		private double flocculantDose;
		/// <summary>
		/// Design points of the unit. The parameterless constructor creates this collection with
		/// designpt in it. An element built from an archive gets a collection only in
		/// DeserializeObjectInfo, and only when the archive holds at least one point, so it can
		/// stay null.
		/// </summary>
		private ConnectionPointCollection designPoints;
		/// <summary>
		/// Tag control point, created once by BuildControlPoints. The callbacks recognise it by
		/// reference comparison, so it has to be the same instance that BuildControlPoints adds.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Offset of the tag from the bounding-box centre. OnSizePositionChanged adds it to the
		/// centre to place the tag, and OnAddToDiagram treats a value equal to new Point2D() as not
		/// yet set.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// The default of true also applies to files saved before the version that stores this
		/// flag.
		/// </summary>
		private bool active = true;
		/// <summary>
		/// Fixed text returned by the read-only Reactions property. Nothing in this class changes
		/// it.
		/// </summary>
		private string reactions = "Reactions";
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// OnAddToDiagram hands this same list instance to designpt. If the list is replaced
		/// through ComponentsList after that, the design point keeps the old list until the next
		/// OnAddToDiagram.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		/// <summary>
		/// Each unit-bearing value object below is written with WriteObject and cloned in
		/// CloneInternals, so a copy gets its own instance.
		/// </summary>
		private PowerAndUnit motorPower = new PowerAndUnit();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		/// <summary>
		/// Enum fields such as this one are stored as Int32 numbers, so the numeric value of each
		/// enum member is part of the file format.
		/// </summary>
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		private eReactorModel reactorModel = eReactorModel.Extent;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private eThickenerModel thickenerModel = eThickenerModel.SolidLiquid;
		/// <summary>
		/// Underflow percentage solids. It is exported as its Percentage text and its Unit.
		/// </summary>
		private ValueAndPercentage pcSolids = new ValueAndPercentage();
		private EnergyLoss heatloss = new EnergyLoss();
		/// <summary>
		/// These points are set by field initializers, so a new element and an element read from an
		/// archive both start with these instances. OnAddToDiagram adds them only when
		/// ConnectionPoints is empty, in the order they are declared here.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.West, "Inlet");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.East, "Wash Water");
		private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.North, "Flocculant");
		private ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.North, "Inlet");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.North, "Overflow");
		/// <summary>
		/// PositionConnectionPoints sets no offset for the underflow point, so it keeps the South
		/// position and the offset it was built with.
		/// </summary>
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.South, "Underflow");
		private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.North, "Evaporation");
		/// <summary>
		/// Centre design point. On a new element the same instance is put into designPoints by the
		/// constructor and into ConnectionPoints by OnAddToDiagram.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet, ElementPointPositionType.Center, "Design Point");
		/// <summary>
		/// Starts at -1 until a value is assigned through ProcessUnitID. It is stored as an Int32.
		/// </summary>
		private int processUnitID = -1;
		/// <summary>
		/// Cached type name that the ProcessType getter fills in. It stays empty until that getter
		/// runs, and it is the value that serialization, XmlProcessUnit and the sheet writers read.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;
		/// <summary>
		/// Absolute tag position. OnAddToDiagram replaces the 0.5 by 0.5 inch start value with the
		/// bounding-box centre plus pTagControlPointOffset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
		private int numberOf = 1;
		/// <summary>
		/// Set by DeserializeObjectInfo and cleared by the next OnAddToDiagram. While it is set,
		/// OnAddToDiagram keeps the loaded tag position instead of placing a default one.
		/// </summary>
		private bool tagLocationLoaded;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Creates a new element with a 0.75 point outline and one design point. Connection points
		/// are not added until OnAddToDiagram.
		/// </summary>
		public ThickenerHighRate() : base()
		{
			// This weight is used for the vessel outline. DrawShape switches to 0.5 points for the
			// inner feed pipe and rake lines.
			Style.OutlineProperties.Weight= new LineWeight( new MeasurementUnit(0.75, MeasurementUnitType.Point));
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
		}

		#endregion Constructors

		/// <summary>
		/// Used when reading an archive. Field initializers run before this constructor, so the
		/// connection points and parameter defaults exist. designPoints stays null because only the
		/// parameterless constructor creates it.
		/// </summary>
		[Description("Constructor.")]
		protected ThickenerHighRate(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// The write order here is the file format. DeserializeObjectInfo reads the same values in
		/// the same order, so any change must be made in both methods and the version number
		/// raised.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Base-class data comes first in the stream. DeserializeObjectInfo also calls its base
			// first, so both sides stay aligned.
			base.SerializeObjectInfo(archive);

			// Write versioning information
			archive.WriteVersion(2,0,0,4);
			// Write the list of reactions
			archive.WriteObject(this.reactionExtList);

			// Write the parameters
			archive.WriteObject(volume);
			archive.WriteObject(motorPower);	
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			// The three enums follow the four value objects. If any of these writes is moved, the
			// matching read in DeserializeObjectInfo must move with it.
			archive.Write((Int32)energyBalance);	
			archive.Write((Int32)reactorModel);
			archive.Write((Int32)this.designMode);

			// processType is the cached field. It holds whatever the ProcessType getter last
			// stored, or an empty string if that getter never ran.
			archive.Write(processUnitID);
			archive.Write(equipmentTag);	
			archive.Write(equipmentDescription);
			archive.Write(processType);
			archive.WriteObject(heatTransferDuty);
			archive.WriteObject(evaporationRate);		
			archive.Write((Int32)materialsOfConstruction);

			// A null collection is written as a count of 0, so the reader loads no design points.
			if (designPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				// The count comes before the points so the reader knows how many objects to read.
				// Each member is cast to DesignPoint here, so every member of the collection has
				// to be one.
				archive.Write(designPoints.Count);
				for (int i = 0; i < designPoints.Count; i++)
				{
					archive.WriteObject((DesignPoint)designPoints[i]);
				}
			}
			// The current design point is written again after the collection. On load this copy is
			// the one left in designpt.
			archive.WriteObject(this.designpt);
			// Stores the absolute tag position. On load it is turned back into an offset from the
			// unit centre.
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
			archive.WriteObject(this.pcSolids);
			archive.Write(this.washWaterRatio);	
			archive.Write((Int32)this.thickenerModel);
			archive.Write(this.suspendedSolids);
			archive.Write(this.flocculantDose);
            archive.WriteObject(this.heatloss);
			// These trailing fields were added in later versions. The reader reads each one only
			// when the stored version is high enough, so new fields go at the end with their own
			// version check.
			archive.Write(numberOf);	
			archive.Write(equipmentType);
			archive.Write(drawAsBlock);
            archive.Write(active);
		}

		/// <summary>
		/// Reads the fields in exactly the order SerializeObjectInfo writes them. A mismatch shifts
		/// every later read.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Reads the base data first, matching the order in which SerializeObjectInfo writes
			// it.
			base.DeserializeObjectInfo(archive);

			// Check for versioning
			Int32 version = archive.ReadVersion(2,0,0,4);
            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int j = archive.ReadInt32();
                for (int i = 0; i < j; i++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }


			// Read the parameters
			volume = archive.ReadObject() as VolumeAndUnit;
			motorPower = archive.ReadObject() as PowerAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			// Enum numbers are cast back without a range check. A number that matches no member
			// still loads as that numeric value.
			energyBalance =(eEnergyBalance)archive.ReadInt32();
			reactorModel = (eReactorModel)archive.ReadInt32();
			designMode = (eDesignMode)archive.ReadInt32();

			// The three strings come back in write order: tag, description, process type.
			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			this.processType = archive.ReadString();
			this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			this.evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

			int count = 0;
			// Number of design points that follow. It is zero when none were saved or when the
			// collection was null at save time.
			count = archive.ReadInt32();
			// The collection is created only if the file holds design points. Loaded points are
			// appended to any collection that already exists.
			if (designPoints == null)
			{
				if (count > 0)
				{
					designPoints = new ConnectionPointCollection(this);
				}
			}

			if (designPoints != null)
			{
				// Each point read is held in designpt while it is appended to the collection.
				for (int i = 0; i < count; i++)
				{
					designpt = archive.ReadObject() as DesignPoint;
					if (this.designPoints != null)
					{
						this.designPoints.Add(designpt);
					}
				}
			}
			// Overwrites designpt with the separately stored design point, which replaces the last
			// one read in the loop above.
			designpt = archive.ReadObject() as DesignPoint;
			// The tag position is read back as an absolute point.
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			this.tagLocationLoaded = true;
			// An opened drawing is not added to the diagram again, so the offset is taken back here.
			this.pTagControlPointOffset = new Point2D(pTagControlPointLocation - this.BoundingRectangle.Center);
			pcSolids = archive.ReadObject() as ValueAndPercentage;
			washWaterRatio = archive.ReadDouble();	
			thickenerModel = (eThickenerModel)archive.ReadInt32();
			suspendedSolids = archive.ReadDouble();
			flocculantDose = archive.ReadDouble();
			this.heatloss = archive.ReadObject() as EnergyLoss;
			// Each check admits a field only for versions newer than the one before it was added.
			// Older files keep the field defaults, for example numberOf = 1 and active = true.
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.active = archive.ReadBoolean();
			}
		}

		/// <summary>
		/// Copies this unit's own state into a copy made by the base class. Value objects are
		/// cloned so that editing the copy does not change the source, and the enums, strings and
		/// doubles are copied directly.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy,
			bool resetNontransferableData)
		{
			// The base makes the copy first. Fields that are not set below, such as designPoints,
			// designpt, processUnitID, active and the connection point fields, are left as the
			// base copy made them.
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// A copy of another type has none of these fields, so nothing more is done.
			if (!(shallowCopy is ThickenerHighRate))
				return;

			(shallowCopy as ThickenerHighRate).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();


			(shallowCopy as ThickenerHighRate).Volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as ThickenerHighRate).MotorPower = (PowerAndUnit)this.MotorPower.Clone();
			(shallowCopy as ThickenerHighRate).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as ThickenerHighRate).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as ThickenerHighRate).EnergyBalance = this.energyBalance;
			(shallowCopy as ThickenerHighRate).reactorModel = this.reactorModel;
			(shallowCopy as ThickenerHighRate).designMode = this.designMode;
			(shallowCopy as ThickenerHighRate).equipmentTag = this.equipmentTag;
			(shallowCopy as ThickenerHighRate).equipmentDescription = this.equipmentDescription;
			(shallowCopy as ThickenerHighRate).ProcessType = this.processType;
			(shallowCopy as ThickenerHighRate).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as ThickenerHighRate).Style = (Style)this.Style.Clone();
			(shallowCopy as ThickenerHighRate).pcSolids = (ValueAndPercentage)this.pcSolids.Clone();
			(shallowCopy as ThickenerHighRate).washWaterRatio = this.washWaterRatio;
			(shallowCopy as ThickenerHighRate).thickenerModel = this.thickenerModel;
			(shallowCopy as ThickenerHighRate).suspendedSolids = this.suspendedSolids;
			(shallowCopy as ThickenerHighRate).flocculantDose = this.flocculantDose;
			(shallowCopy as ThickenerHighRate).EquipmentType = this.equipmentType;
			(shallowCopy as ThickenerHighRate).HeatLoss = (EnergyLoss)this.heatloss.Clone();

			(shallowCopy as ThickenerHighRate).NumberOf = this.numberOf;
			(shallowCopy as ThickenerHighRate).DrawAsBlock = this.drawAsBlock;
			(shallowCopy as ThickenerHighRate).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as ThickenerHighRate).pTagControlPointOffset = this.pTagControlPointOffset;
		}

		//****************************************************
		// Properties presented to the user
		//****************************************************

		#region Appearance
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			// Fixed type name that does not depend on the instance.
			get { return "ThickenerHighRate"; }
		}

		[Browsable(false)]
		public override string Description
		{
			get { return "ThickenerHighRate"; }
		}

		/// <summary>
		/// The Appearance properties that hide base members with new (Text, Visible, Style, Size,
		/// Opacity, PinPoint) carry this class's attributes. Each setter changes the base value
		/// only when it differs, raises the changing and changed events around the change, and
		/// calls Invalidate.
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
			// CanEditText returns false, so this property is the way block text is changed.
			get { return base.Text; }
			set
			{
				if (base.Text != value)
				{
					this.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get { return this.drawAsBlock; }
			set
			{
				if (this.drawAsBlock != value)
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");
					this.drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		[InvalidateOnChanged(true)]
		[Category("Custom Properties")]
		[Description("Gets or sets the NonUndoableProperty's value.")]
		public string UndoableProperty
		{
			get { return this.undoableProperty; }
			set
			{
				if (this.undoableProperty != value)
				{
					this.RaisePropertyChangingEvent("UndoableProperty", false);
					this.undoableProperty = value;
					this.RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get { return base.Visible; }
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

		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new Style Style
		{
			get { return base.Style; }
			set
			{
				// Both sides are cast to object, so this compares references and bypasses any
				// overloaded equality. Assigning an equal but distinct Style still raises the
				// events.
				if ((object)this.Style != (object)value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			// Read-only. Layers are changed through the returned collection, not by replacing it.
			get { return base.Layers; }
		}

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
					this.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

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
					this.RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get { return base.PinPoint; }
			set
			{
				if ((object)base.PinPoint != (object)value)
				{
					// The events use the name "Pinpoint", which differs in case from the property
					// name. Handlers that match on the name must use that spelling.
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		#endregion Appearance

		#region IDesignPointContainer members
		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			// OnAddToDiagram fills this with the default points when it is empty, and
			// PositionConnectionPoints then sets their offsets.
			get { return base.ConnectionPoints; }
		}


        /// <summary>
        /// Written to the design-criteria sheet as "Number of units".
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return this.numberOf; }
            set
            {
                // Unlike the other setters, this one raises the change events even when the value
                // is the same.
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        [Browsable(false)]
        public DesignPoint DesignPoint
		{
			// The setter only swaps the field and raises no events. The instance already held in
			// designPoints or ConnectionPoints is not replaced.
			get { return designpt; }
			set
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}


		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			// Replaces the collection without raising change events. SerializeObjectInfo writes
			// whatever collection is held here at save time.
			get { return designPoints; }
			set
			{
				if (designPoints != value)
				{
					designPoints = value;
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyLoss HeatLoss
		{
			// Cloned by CloneInternals and written by XmlProcessUnit inside the EnergyBalanceList
			// element.
			get { return heatloss; }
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


		[Category("Process Unit")]
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			// The setter replaces the list without events. designpt keeps the instance it was
			// given in OnAddToDiagram.
			get { return componentsList; }
			set { this.componentsList = value; }
		}

		[Browsable(false)]
		public ArrayList SelectedList
		{
			// Both branches return the field's value, so a null list gives null. The events use
			// the name "Selected".
			get { if (selectedList != null)
			{
				return this.selectedList;
			} 
				return null; 
			}
			set
			{
				if (this.selectedList != value)
				{
					this.RaisePropertyChangingEvent("Selected", true);
					this.selectedList = value;
					this.RaisePropertyChangedEvent("Selected", true);
				}
			}
		}
		#endregion IDesignPointContainer members


		#region General Calculation Parameters
		[Category("Calculation")]
		[Description("The percentage solids in the thickener underflow.")]
		[CycadElement]
		public ValueAndPercentage UnderflowPercentSolids
		{
			// The events use the name "Solids". The value is exported as its Percentage text and
			// Unit.
			get { return pcSolids; }
			set
			{
				if (pcSolids != value)
				{
					this.RaisePropertyChangingEvent("Solids");
					pcSolids = value;
					this.RaisePropertyChangedEvent("Solids");
				}
			}
		}
		[Category("Calculation")]
		[Description("The ratio of wash water to feed.")]
		[CycadElement]
		public double WashWaterRatio
		{
			// The events use the name "Wash". Because NaN never equals itself, assigning NaN
			// raises the events on every set.
			get { return washWaterRatio; }
			set
			{
				if (washWaterRatio != value)
				{
					this.RaisePropertyChangingEvent("Wash");
					washWaterRatio = value;
					this.RaisePropertyChangedEvent("Wash");
				}
			}
		}

		[Category("Calculation")]
		[Description("The suspended solids in the filtrate in parts per million.")]
		[CycadElement]
		public double SuspendedSolids
		{
			// The events use the name "Suspended Solids". The value is shown with the unit "ppm"
			// on the design-criteria sheet.
			get { return suspendedSolids; }
			set
			{
				if (suspendedSolids != value)
				{
					this.RaisePropertyChangingEvent("Suspended Solids");
					suspendedSolids = value;
					this.RaisePropertyChangedEvent("Suspended Solids");
				}
			}
		}
		[Category("Calculation")]
		[Description("The amount of flocculant added as a percentage of the solids.")]
		public double FlocculantDose
		{
			// The events use the name "Flocculant Dose". The value goes to XML through ToString.
			get { return flocculantDose; }
			set
			{
				if (flocculantDose != value)
				{
					this.RaisePropertyChangingEvent("Flocculant Dose");
					flocculantDose = value;
					this.RaisePropertyChangedEvent("Flocculant Dose");
				}
			}
		}



		[Category("Calculation")]
		[Description("Choose the model type for the calculation of the thickener.")]
		[CycadElement]
		public eThickenerModel ThickenerModel
		{
			// The events use the name "Model". The default is SolidLiquid, and XML receives the
			// enum name.
			get { return thickenerModel; }
			set
			{
				if (thickenerModel != value)
				{
					this.RaisePropertyChangingEvent("Model");
					thickenerModel = value;
					this.RaisePropertyChangedEvent("Model");
				}
			}
		}


		#endregion General Calculation Parameters

		#region IProcessUnit members

        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            // Saved only in files after version 1.0.0.3. Older files load with the default of
            // true.
            get { return this.active; }
            set
            {
                if (this.active != value)
                {
                    this.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }


		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
		public int ProcessUnitID
		{
      // Marked read-only for the property grid, but the setter is public. It raises no change
      // events.
      get { return this.processUnitID; }
			set
			{
				if (this.processUnitID != value)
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
			
			// Derives the process type from ToString by taking the text after the first dot. For
			// example "DorvoTec.ThickenerHighRate" gives "ThickenerHighRate". The result is also
			// stored in the field, which is what the serializer and XmlProcessUnit write.
			get 
			{
				String str =this.ToString();
				String[] s = new String[2] {"",""};
				s=str.Split(new char[]{'.'});
				processType = s[1];
				return processType;
			}
			// A value set here is overwritten the next time the getter runs, because the getter
			// recomputes the field from ToString.
			set
			{
				if (this.processType != value)
				{
					this.processType = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[Editor(typeof (MultilineTextEditor), typeof (UITypeEditor))]
        public string EquipmentTag
		{
			// Raises no change events. It only calls Invalidate, so the tag drawn by DrawText is
			// refreshed. DrawText skips an empty tag or a single space.
			get { return equipmentTag; }
			set
			{
				if (this.equipmentTag != value)
				{
					equipmentTag = value;
					this.Invalidate();
				}
			}
		}



		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof (MultilineTextEditor), typeof (UITypeEditor))]
        public string EquipmentDescription
		{
			// Saved and cloned, but XmlProcessUnit and the sheet writers do not write it.
			get { return this.equipmentDescription; }
			set
			{
				if (this.equipmentDescription != value)
				{
					this.equipmentDescription = value;
					this.Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof (MultilineTextEditor), typeof (UITypeEditor))]
        public string EquipmentType
		{
			// When this is empty, EquipmentList and ProcessDesignCriteria store processType into
			// it before writing.
			get { return this.equipmentType; }
			set
			{
				if (this.equipmentType != value)
				{
					this.equipmentType = value;
					this.Invalidate();
				}
			}
		}

		#endregion IProcessUnit members
		#region IReactor members
		[Category("Reactions")]
		[Description("The type of reactor model to be used.")]
		public eReactorModel ReactorModel
		{
			// The default is Extent. The value is saved as an Int32, and the setter raises no
			// change events.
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

		#endregion IReactor members

		//-----------------------------------------
		// End Area for Equipment tag positioning 
		//-----------------------------------------
		#region TagControlPoint
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			// The setter raises the size-position events and the property events around the
			// change. It does not update pTagControlPointOffset, so the next OnSizePositionChanged
			// puts the tag back at centre plus offset.
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D newPos = value;
				if (pTagControlPointLocation != newPos)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");

					this.RaiseSizePositionChangingEvent();

					pTagControlPointLocation = newPos;

					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// The tag control point is created only once. Later rebuilds of the base points add
		/// it again.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			// The base points come first, and the tag point is appended after them.
			ControlPointCollection equipmentTagControlPoints = base.BuildControlPoints();

			// Add the tag control point
			if (this.pTagControlPoint == null)
			{
				// The offset is empty because its location comes from
				// GetElementPointLocationCallback, which returns pTagControlPointLocation.
				this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Centroid, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = Color.Yellow;
			}
			// The point is added on every call, so each collection returned holds the tag point.
			equipmentTagControlPoints.Add(this.pTagControlPoint);
			
			return equipmentTagControlPoints;
		}

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Returns true only for the tag control point, which the location and move callbacks
			// in this class also single out. Other points get the base answer.
			if (elementPoint == this.pTagControlPoint)
			{
				return true;
			}
			else
			{
				return base.GetElementPointCallbackSupported(elementPoint);
			}
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			Point2D boundingRectangleCenter = new Point2D(this.BoundingRectangle.Left,
				this.BoundingRectangle.Bottom);

		
			if (elementPoint == this.pTagControlPoint)
			{
				// The stored absolute position is returned directly, not derived from the bounding
				// box.
				return pTagControlPointLocation;
			}
			else
			{
				return base.GetElementPointLocationCallback(elementPoint);
			}
		}

		/// <summary>
		/// Every point may be moved by any offset. The move itself is handled below only for the
		/// tag point.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset,
			bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// The tag offset is stored relative to the bounding-box centre, so OnSizePositionChanged
		/// can keep the tag in the same place relative to the unit when the unit moves or resizes.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
	
			if (elementPoint == this.pTagControlPoint)
			{
				// Starts from the current location plus the drag. With the centre at (2, 3), the
				// tag at (2, 4.5) and a drag of (0.25, -0.5), the new location is (2.25, 4.0) and
				// the new offset is (0.25, 1.0). Points other than the tag are not moved by this
				// override.
				Point2D newLocation = this.EquipmentTagControlPoint;
				newLocation.Offset(offset);

				this.pTagControlPointOffset.X = newLocation.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = newLocation.Y - this.BoundingRectangle.Center.Y;
				this.EquipmentTagControlPoint = newLocation;

			}
		}
		#endregion TagControlPoint

		/// <summary>
		/// The default connection points are added only when there are none. Points loaded from a
		/// file or already connected are kept as they are.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			// The base runs first, so the bounding rectangle and document are set before the tag
			// and points are placed.
			base.OnAddToDiagram(document);
			// The design point shares this unit's component list instance, so changes to either
			// list are seen through both.
			designpt.ComponentsList=componentsList;

			// Adds the points in declared order: inlet, wash water, flocculant, second inlet,
			// overflow, underflow, evaporation, then the design point.
			if (ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(input2);
				this.ConnectionPoints.Add(input3);
				this.ConnectionPoints.Add(input4);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(output2);
				this.ConnectionPoints.Add(output3);
				this.ConnectionPoints.Add(designpt);
			}

			Point2D newTagControlPos = this.BoundingRectangle.Center;
			// On first placement the tag is put 0.75 of the unit height down from the centre. For
			// a 2 inch tall unit that is 1.5 inches.
			if (this.tagLocationLoaded)
			{
				// Cleared so that a later add to a diagram does not reuse the loaded position.
				this.tagLocationLoaded = false;
				// Rebuilds the offset from the loaded absolute position. With the centre at (3, 4)
				// and a loaded tag at (3, 5.5), the offset is (0, 1.5) and the tag stays where it
				// was.
				this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation.X - newTagControlPos.X, this.pTagControlPointLocation.Y - newTagControlPos.Y);
			}
			else if (this.pTagControlPointOffset == new Point2D())
			{
				this.pTagControlPointOffset.Y = (this.BoundingRectangle.Height / 2) * 1.5;
			}
			newTagControlPos.Offset(this.pTagControlPointOffset);
			this.pTagControlPointLocation = newTagControlPos;

			// Runs after the points are added and the tag is placed, so points added just above
			// get their offsets.
			this.PositionConnectionPoints();

		}

		/// <summary>
		/// Keeps the tag at its stored offset from the unit centre after any move or resize.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			// The base runs first, so BoundingRectangle reflects the new size and position before
			// the tag is moved.
			base.OnSizePositionChanged(e);

			// A size in pixels is replaced by the default 1.25 by 2 inch symbol size.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				// Assigning base.Size goes around this class's Size property, so its change events
				// are not raised for this reset.
				base.Size = new Size2D(new MeasurementUnit(1.25, MeasurementUnitType.Inch), new MeasurementUnit(2.0, MeasurementUnitType.Inch));
			}

			// Moves the tag with the unit. With the centre at (2, 3) and an offset of (0, 1.5),
			// the tag lands at (2, 4.5).
			Point2D newTagControlPos = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			newTagControlPos.X += this.pTagControlPointOffset.X;
			newTagControlPos.Y += this.pTagControlPointOffset.Y;
			this.pTagControlPointLocation = newTagControlPos;
		}

    
		/// <summary>
		/// Sets the offset of each connection point from its compass position. The offsets scale
		/// with the unit width. For a 1.25 inch width, pipeWeight is 0.0625 inches and Offset is
		/// 0.125 inches.
		/// </summary>
		private void PositionConnectionPoints()
		{
			// Offsets are measured in the same units as the bounding rectangle, so they follow the
			// unit's width.
			MeasurementUnit pipeWeight;
			pipeWeight = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.05;

			
			MeasurementUnit Offset;
			Offset = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.1;

			
			Point2D ConnectionPointPosition;
			ConnectionPointPosition = new Point2D();
			ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
			ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);

			if (this.input1 != null)
			{
				// The shared position is reset to zero in each block so offsets do not carry over
				// from one point to the next. For input1 the Y offset becomes minus half the pipe
				// weight, which is 0.03125 inches at a 1.25 inch width.
				ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				//Inlet 1
				ConnectionPointPosition.Y -= pipeWeight / 2;
				
				input1.PositionType = ElementPointPositionType.West;
				input1.Offset = new Point2DExtended(ConnectionPointPosition);

			}

			if (this.input2 != null)
			{
				ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X += pipeWeight / 2;
				input2.PositionType = ElementPointPositionType.East;
				input2.Offset = new Point2DExtended(ConnectionPointPosition);
			}
			if (this.input3 != null)
			{
				ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				// Flocculant inlet: 3 Offsets left of the north centre. At a 1.25 inch width that
				// is 0.375 inches.
				ConnectionPointPosition.X -= Offset * 3;
				input3.PositionType = ElementPointPositionType.North;
				input3.Offset = new Point2DExtended(ConnectionPointPosition);
			}

			if (this.input4 != null)
			{
				ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X -= Offset * 2;
				input4.PositionType = ElementPointPositionType.North;
				input4.Offset = new Point2DExtended(ConnectionPointPosition);
			}

			// The overflow point sits half a pipe weight to the right of the north centre. At a
			// 1.25 inch width, the four north points end up at X offsets of -0.375, -0.25, -0.125
			// and +0.03125 inches.
			if (this.output1 != null)
			{
				ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X += pipeWeight / 2;
				output1.PositionType = ElementPointPositionType.North;
				output1.Offset = new Point2DExtended(ConnectionPointPosition);
			}
			if (this.output3 != null)
			{
				ConnectionPointPosition.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				ConnectionPointPosition.X = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
				// Evaporation outlet: one Offset left of the north centre, so the three north-side
				// points do not overlap.
				ConnectionPointPosition.X -= Offset;
				output3.PositionType = ElementPointPositionType.North;
				output3.Offset = new Point2DExtended(ConnectionPointPosition);
			}
		}


		#region Calcultion mode
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			// Saved as an Int32 and cloned. The setter raises no change events.
			get { return this.designMode; }
			set
			{
				if (this.designMode != value)
				{
					this.designMode = value;
				}
			}
		}
		#endregion Calcultion mode

		#region IReactor members
		[System.Xml.Serialization.XmlIgnore]
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		[CycadElement]
		public string Reactions
		{
			// Read-only text that the attached editor works on. XmlIgnore makes XmlSerializer skip
			// it.
			get { return this.reactions; }
		}

		#region XML Serialization

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			// Both branches return the field's value. The events use the name "ReactionList".
			get
			{ if (reactionExtList != null)
			{
				return this.reactionExtList;
			} 
				return null; 
			}
			set
			{
				if (this.reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					this.reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		#endregion XML Serialization
		#endregion IReactor members

		#region IVolume members
		[Category("Vessel")]
		[Description("ThickenerHighRate Mixer Power")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public PowerAndUnit MotorPower
		{
			// The events use the name "Power". It is saved and cloned, but XmlProcessUnit and the
			// sheet writers do not write it.
			get { return this.motorPower; }
			set
			{
				if (this.motorPower != value)
				{
					this.RaisePropertyChangingEvent("Power", true);
					this.motorPower = value;
					this.RaisePropertyChangedEvent("Power", true);
				}
			}
		}

		[Category("Vessel")]
		[Description("ThickenerHighRate vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			// The default is MildSteel. Both sheet writers show it as the enum name.
			get { return this.materialsOfConstruction; }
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


		#endregion IVolume members

		#region Additional General Parameters
		[Category("Calculation")]
		[Description("ThickenerHighRate Volume")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public VolumeAndUnit Volume
		{
			// XmlProcessUnit writes Volume, Unit and VolumeLiquid together in one parameter node.
			get { return this.volume; }
			set
			{
				if (this.volume != value)
				{
					this.RaisePropertyChangingEvent("Volume", true);
					this.volume = value;
					this.RaisePropertyChangedEvent("Volume", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("ThickenerHighRate Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			// Written to XML and to both sheets as its value and unit.
			get { return this.temperature; }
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

		[Category("Operating Conditions")]
		[Description("ThickenerHighRate Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get { return this.pressure; }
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
		#endregion Additional General Parameters

		#region Additional Heat Parameters
		[Category("EnergyBalance")]
		[CycadElement]
		public eEnergyBalance EnergyBalance
		{
			// The default is Isothermal. XmlProcessUnit writes it twice, once in ParameterList and
			// once in EnergyBalanceList.
			get { return this.energyBalance; }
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

		#endregion Additional Heat Parameters

		#region IEvaporationRate members
		[Category("Calculation")]
		[CycadElement]
		public EvaporationRateAndUnit EvaporationRate
		{
			// EvaporationRate is held as text. ProcessDesignCriteria parses it to a double to
			// decide whether to show its row.
			get { return evaporationRate; }
			set
			{
				if (evaporationRate != value)
				{
					this.RaisePropertyChangingEvent("EvaporationRate");
					evaporationRate = value;
					this.RaisePropertyChangedEvent("EvaporationRate");
				}
			}
		}
		#endregion IEvaporationRate members

		#region IThickenerConceptual members
		
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			// Written to XML as Heat Duty and to the equipment list as rate and unit separated by
			// a space.
			get { return heatTransferDuty; }
			set
			{
				if (heatTransferDuty != value)
				{
					this.RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					this.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}

		#endregion IThickenerConceptual members
		#region Additional Single Reaction Parameter
		[Browsable(false)]
				public Reaction ReactionSingle
				{
					// Plain field access. It raises no events and is not serialized or cloned
					// here.
					get { return this.reactionSingle; }
					set
					{
						this.reactionSingle = value;
					}
				}

		#endregion Additional Single Reaction Parameter


		//****************************************************
		// Drawing Methods
		//****************************************************

		#region Drawing Methods
		protected override void DrawShape(IRenderEngine engine)
		{
			// The four corners of the bounding rectangle. Both top corners share the Top value,
			// and the rest of the drawing is measured from them.
			Point2D control1 = new Point2D();

			control1.Y = this.BoundingRectangle.Top;
			control1.X = this.BoundingRectangle.Left;

			Point2D control2 = new Point2D();

			control2.Y = this.BoundingRectangle.Top;
			control2.X = this.BoundingRectangle.Right;

			Point2D control3 = new Point2D();

			control3.Y = this.BoundingRectangle.Bottom;
			control3.X = this.BoundingRectangle.Left;

			Point2D control4 = new Point2D();

			control4.Y = this.BoundingRectangle.Bottom;
			control4.X = this.BoundingRectangle.Right;

			Point2D p = new Point2D();
			Point2D q = new Point2D();

			MeasurementUnit Offset;
			// The cone starts one third of the height above the bottom. For a 2 inch tall unit
			// that is about 0.67 inches.
			Offset = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) / 3;
			Polyspline mythickenerAssembly = new Polyspline();

			p.Y = control1.Y;
			p.X = control1.X;
			q.Y = control2.Y;
			q.X = control2.X;

			Line mythickenerLine1 = new Line(p, q);

			p.Y = control2.Y;
			p.X = control2.X;
			q.Y = control4.Y - Offset;
			q.X = control4.X;

			Line mythickenerLine2 = new Line(p, q);

			p.Y = control4.Y - Offset;
			p.X = control4.X;
			q.Y = control4.Y;
			// The cone apex is at the horizontal centre of the bottom edge.
			q.X = control4.X - (control4.X - control1.X) / 2;

			Line mythickenerLine3 = new Line(p, q);

			p.Y = control4.Y;
			p.X = control4.X - (control4.X - control1.X) / 2;
			q.Y = control4.Y - Offset;
			q.X = control1.X;

			Line mythickenerLine4 = new Line(p, q);

			p.Y = control4.Y - Offset;
			p.X = control1.X;
			q.Y = control1.Y;
			q.X = control1.X;

			Line mythickenerLine5 = new Line(p, q);

			// The outline path runs from the top-right corner down the right wall, along the cone
			// to the bottom centre, up the cone to the left wall, and up to the top-left corner.
			mythickenerAssembly.AddToTail(mythickenerLine2);
			mythickenerAssembly.AddToTail(mythickenerLine3);
			mythickenerAssembly.AddToTail(mythickenerLine4);
			mythickenerAssembly.AddToTail(mythickenerLine5);

			// The fill is drawn before the outline so the outline stays visible on top of the
			// fill.
			Rendering.FillGeometryPrimitive(engine, mythickenerAssembly);
			Rendering.DrawGeometryPrimitive(engine, mythickenerAssembly);

			MeasurementUnit pipeWeight = new MeasurementUnit();
			MeasurementUnit pipeHeight = new MeasurementUnit();
			// Pipe and rake depths are fractions of the full unit height.
			pipeHeight = this.BoundingRectangle.Height;



			// The inner parts are drawn with a 0.5 point outline instead of the element's 0.75
			// point outline. The temporary style is disposed at the end of the block.
			using (Style tempStyle = new Style())
			{
				MeasurementUnit size = new MeasurementUnit(0.5, MeasurementUnitType.Point);
				tempStyle.OutlineProperties.Weight = new LineWeight(size);
				// Everything drawn inside this block uses the 0.5 point style.
				engine.Graphics.SetStyle(tempStyle);

				// The feed pipe width is 10% of the unit width and is centred on the vertical
				// centre line.
				pipeWeight = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.1;


				// For a 1.25 by 2 inch unit, pipeWeight is 0.125 inches. The pipe walls lie 0.0625
				// inches either side of the centre line and run 0.8 inches down. The flare ends
				// 1.0 inch down, spanning 0.1875 inches either side of the centre.
				q.Y = control2.Y;
				q.X = control2.X - (control4.X - control1.X) / 2 - pipeWeight / 2;
				p.Y = control2.Y + (pipeHeight * 0.4);
				p.X = control2.X - (control4.X - control1.X) / 2 - pipeWeight / 2;
				Line pipel = new Line(p, q);
								

				p.X = control2.X - (control4.X - control1.X) / 2 - pipeWeight / 2;
				p.Y = control2.Y - pipeWeight / 2;
				q.X = control2.X - (control4.X - control1.X) / 2 + pipeWeight / 2;
				q.Y = control2.Y - pipeWeight / 2;
				Line front = new Line(p, q);
	
				p.Y = control2.Y;
				p.X = control2.X - (control4.X - control1.X) / 2 + pipeWeight / 2;
				q.Y = control2.Y + (pipeHeight * 0.4);
				q.X = control2.X - (control4.X - control1.X) / 2 + pipeWeight / 2;
				Line pipe3 = new Line(p, q);
		
				p.Y = control2.Y + (pipeHeight * 0.4);
				p.X = control2.X - (control4.X - control1.X) / 2 + pipeWeight / 2;
				q.Y = control2.Y + (pipeHeight * 0.5);
				q.X = control2.X - (control4.X - control1.X) / 2 + pipeWeight * 1.5;
				Line pipemid = new Line(p, q);
	
				p.Y = control2.Y + (pipeHeight * 0.5);
				p.X = control2.X - (control4.X - control1.X) / 2 + pipeWeight * 1.5;
				q.Y = control2.Y + (pipeHeight * 0.5);
				q.X = control2.X - (control4.X - control1.X) / 2 - pipeWeight * 1.5;
				Line pipeTop = new Line(p, q);
				
				p.Y = control2.Y + (pipeHeight * 0.5);
				p.X = control2.X - (control4.X - control1.X) / 2 - pipeWeight * 1.5;
				q.Y = control2.Y + (pipeHeight * 0.4);
				q.X = control2.X - (control4.X - control1.X) / 2 - pipeWeight / 2;
				Line pipe = new Line(p, q);
				
				// The feed pipe path goes down the right wall, flares out, crosses the bottom,
				// flares back, and goes up the left wall.
				Polyspline myagitatorMotorAssembly = new Polyspline();
				myagitatorMotorAssembly.AddToTail(pipe3);
				myagitatorMotorAssembly.AddToTail(pipemid);
				myagitatorMotorAssembly.AddToTail(pipeTop);
				myagitatorMotorAssembly.AddToTail(pipe);
				myagitatorMotorAssembly.AddToTail(pipel);

				Rendering.FillGeometryPrimitive(engine, myagitatorMotorAssembly);
				Rendering.DrawGeometryPrimitive(engine, myagitatorMotorAssembly);

				MeasurementUnit nozzlewidth = new MeasurementUnit();
				// The rake lines sit 20% of the width either side of the centre, with a 5% inset
				// from the walls.
				nozzlewidth = this.BoundingRectangle.Width * 0.2;

				MeasurementUnit thickwidth = new MeasurementUnit();
				// thickwidth is 0.0625 inches at a 1.25 inch width. nozzlewidth, set just above,
				// is 0.25 inches.
				thickwidth = this.BoundingRectangle.Width * 0.05;

				// Left rake for a 1.25 by 2 inch unit: it drops 0.0625 inches at the left inset,
				// runs across to 0.375 inches from the left, goes down to 0.6 inches, then slants
				// out to 0.125 inches from the left at 0.95 inches down.
				p.Y = control1.Y;
				p.X = control1.X + thickwidth;
				q.Y = control1.Y + thickwidth;
				q.X = control1.X + thickwidth;
				Line thickml1 = new Line(p, q);

				
				Rendering.DrawGeometryPrimitive(engine, thickml1);

				p.Y = control1.Y + thickwidth;
				p.X = control1.X + thickwidth;
				q.Y = control1.Y + thickwidth;
				q.X = control4.X - (control4.X - control1.X) / 2 - nozzlewidth;
				Line thickml2 = new Line(p, q);

				p.Y = control2.Y + thickwidth;
				p.X = control4.X - (control4.X - control1.X) / 2 - nozzlewidth;
				q.Y = control2.Y + (pipeHeight * 0.3);
				q.X = control4.X - (control4.X - control1.X) / 2 - nozzlewidth;
				Line thickml3 = new Line(p, q);

				p.Y = control2.Y + (pipeHeight * 0.3);
				p.X = control4.X - (control4.X - control1.X) / 2 - nozzlewidth;
				q.Y = control2.Y + (pipeHeight * 0.475);
				q.X = control4.X - (control4.X - control1.X) / 2 - nozzlewidth - nozzlewidth;
				Line thickml4 = new Line(p, q);

				Polyspline thickeml = new Polyspline();

				thickeml.AddToTail(thickml1);
				thickeml.AddToTail(thickml2);
				thickeml.AddToTail(thickml3);
				thickeml.AddToTail(thickml4);
				Rendering.DrawGeometryPrimitive(engine, thickeml);

				// The right rake mirrors the left one about the centre line. Its ends are at 0.875
				// and 1.125 inches from the left.
				p.Y = control2.Y;
				p.X = control4.X - thickwidth;
				q.Y = control2.Y + thickwidth;
				q.X = control4.X - thickwidth;
				Line thickmr1 = new Line(p, q);

				p.Y = control2.Y + thickwidth;
				p.X = control4.X - thickwidth;
				q.Y = control2.Y + thickwidth;
				q.X = control4.X - (control4.X - control1.X) / 2 + nozzlewidth;
				Line thickmr2 = new Line(p, q);

				p.Y = control2.Y + thickwidth;
				p.X = control4.X - (control4.X - control1.X) / 2 + nozzlewidth;
				q.Y = control2.Y + (pipeHeight * 0.3);
				q.X = control4.X - (control4.X - control1.X) / 2 + nozzlewidth;
				Line thickmr3 = new Line(p, q);

				p.Y = control2.Y + (pipeHeight * 0.3);
				p.X = control4.X - (control4.X - control1.X) / 2 + nozzlewidth;
				q.Y = control2.Y + (pipeHeight * 0.475);
				q.X = control4.X - (control4.X - control1.X) / 2 + nozzlewidth + nozzlewidth;
				Line thickmr4 = new Line(p, q);

				Polyspline thickemr = new Polyspline();

				thickemr.AddToTail(thickmr1);
				thickemr.AddToTail(thickmr2);
				thickemr.AddToTail(thickmr3);
				thickemr.AddToTail(thickmr4);
				Rendering.DrawGeometryPrimitive(engine, thickemr);
			}
		}

		/// <summary>
		/// The tag is drawn separately from the shape, through RotateTag.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			// A tag that is empty or a single space is not drawn.
			if(this.equipmentTag!="" && this.equipmentTag!=" ")
			{
				RotateTag(engine);
			}
		}


		#region Rotate Tag
		/// <summary>
		/// Draws the equipment tag centred on the tag control point. The angle is 0, so the
		/// rotation transform leaves the text upright. The graphics state is saved and restored so
		/// the transform does not affect later drawing.
		/// </summary>
		void RotateTag(IRenderEngine engine)
		{
			using (Style tagStyle = new Style())
			{
				// This is needed to properly align text so that
				// node positions can be calculated correctly.
				tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				tagStyle.OutlineProperties.Weight = LineWeight.Thin;
				// The font copies the element style's name, size and style. The new Font instance
				// is disposed when this block ends.
				using (Font newFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					tagStyle.TextProperties.Font = newFont;
					engine.Graphics.SetStyle(tagStyle);

					IRenderGraphics graphics = engine.Graphics;

					ParagraphText tagText = new ParagraphText("", Rectangle2D.Empty);
					tagText.Text = this.equipmentTag;
					Size2D measure = Rendering.MeasureString(engine, this.equipmentTag);

					// The text box is centred on the control point using the measured size of the
					// tag.
					tagText.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - measure.Width / 2, this.EquipmentTagControlPoint.Y - measure.Height / 2, measure.Width, measure.Height);

					Angle rotationAngle = new Angle(0, AngleUnitType.Degree);
					// The graphics state is saved before the transform is set and restored once
					// drawing is done, so the rotation stays within the tag.
					IRenderGraphicsState gstate = graphics.SaveState();
					TransformOperationQueue transformationList = new TransformOperationQueue();
					Point2D rotationCenter = new Point2D();
					if (tagText != null)
					{
						// The rotation centre is converted to page coordinates, the space in which
						// the transform is applied.
						rotationCenter = CoordinateConverter.WorldToPage(this, tagText.BoundingRectangle.Center);
					}
					if (tagText == null)
						return;
					transformationList.Enqueue(new TransformRotate(rotationAngle, rotationCenter));

					// Set the composition matrix
					graphics.Transform = transformationList.GetCompositeMatrix(graphics.UnitType);
				

					// The tag box outline is drawn at 0.5 points, whatever the tag style set.
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
					CoordinateConverter.WorldToPage(this, tagText).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, tagText.BoundingRectangle).RenderOutline(graphics);
				

					graphics.RestoreState(gstate);
				}
			}
		}

		#endregion Rotate Tag


		#endregion Drawing Methods

		#region IProcessUnitResults members
		//****************************************************
		// Parameter List Methods
		//****************************************************

		#region ParmeterList
		public void XmlProcessUnit(System.Xml.XmlNode node, System.Xml.XmlDocument doc)
		{
			// Builds a ParameterList element from the node's owner document. The general
			// parameters come first, then evaporation, the EnergyBalanceList child and the
			// reactions.
			System.Xml.XmlElement x = node.OwnerDocument.CreateElement("ParameterList");


		
			//*****************************************
			//Xml Parameters General
			//*****************************************
			CycadXml cxml=new CycadXml();

			cxml.AppendXmlNode(x, "EquipmentTag", equipmentTag);

			cxml.AppendXmlNode(x, "Type", processType);
	
			cxml.AppendXmlParameterUtilNode(x, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);

			cxml.AppendXmlParameterNode(x, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);

			cxml.AppendXmlParameterNode(x, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

			cxml.AppendXmlParameterNode(x, "Energy Balance", this.energyBalance.ToString(), "");

			cxml.AppendXmlParameterNode(x, "Underflow Percent Solids", this.pcSolids.Percentage, this.pcSolids.Unit);
			// double.ToString uses the current culture, so the decimal separator in these nodes
			// follows the machine's settings.
			cxml.AppendXmlParameterNode(x, "Wash Water Ratio", this.washWaterRatio.ToString(), "");
			cxml.AppendXmlParameterNode(x, "Thickener Model", this.thickenerModel.ToString(), "");
			cxml.AppendXmlParameterNode(x, "Suspended Solids", this.suspendedSolids.ToString(), "");
			cxml.AppendXmlParameterNode(x, "Flocculant Dose", this.flocculantDose.ToString(), "");
		    EvaporationRateAndUnit ev=new EvaporationRateAndUnit();
			// The helper is given this unit's rate and adds its nodes to the ParameterList
			// element.
			ev.XmlWriteEvaporation(evaporationRate,x);



	

			//*******************************************************
			// Xml Parameters Evaporation
			//*******************************************************
			System.Xml.XmlElement evaporation = x.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml cxml2=new CycadXml();
			cxml.AppendXmlParameterNode(evaporation, "Energy Balance", this.energyBalance.ToString(), "");
			cxml.AppendXmlParameterNode(evaporation, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

			EnergyLoss hl=new EnergyLoss();
			hl.XmlHeatLoss(this.heatloss,evaporation);

			// EnergyBalanceList becomes a child of ParameterList, not of the outer node.
			x.AppendChild(evaporation);
			//*******************************************************
			// Xml Parameters reaction
			//*******************************************************
			this.reactionExtList.XmlWriteReactions(x);

			// ParameterList is attached to the caller's node only after all of its children are
			// built.
			node.AppendChild(x);
		}

		/// <summary>
		/// Writes one equipment-list row, starting one column after col. The columns are: type,
		/// volume, temperature, pressure, volume to unit, design volume, material, mass in, mass
		/// out, mass out minus in, and heat duty. It returns the row unchanged, so the caller moves
		/// to the next row.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			// i = ++i moves one column each time. With col 0, the columns are: type 1, volume 2,
			// temperature 3, pressure 4, volume to unit 5, design volume 6, material 7, mass in 8,
			// mass out 9, difference 10, heat duty 11.
			int i = col;
			int j = row;
			i = ++i;

			// An empty equipment type takes the process type, and this is stored in the field, so
			// it is also saved.
			if (equipmentType == "")
			{
				this.equipmentType = this.processType;
			}
			shv.Cells[j, i].Text = this.equipmentType;
			i = ++i;

			shv.Cells[j, i].Text = this.Volume.Volume + ", " + this.Volume.Unit;
			i = ++i;


			shv.Cells[j, i].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			i = ++i;

			shv.Cells[j, i].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			i = ++i;

			shv.Cells[j, i].Text = this.VolumeToUnit();
			i = ++i;

			shv.Cells[j, i].Text = this.VolumeDesignToUnit();
			i = ++i;

			shv.Cells[j, i].Text = this.MaterialsOfConstruction.ToString();
			// from holds the mass entering the unit and to holds the mass leaving it. With from
			// 10.5 and to 10.2, the difference cell shows -0.3000.
			double from = 0;
			double to = 0;
				
			// One number cell type with four decimal places is shared by the three mass cells.
			NumberCellType number = new NumberCellType();
			number.DecimalPlaces = 4;
				
				
			i = ++i;
			from = this.MassToUnit();
			shv.Cells[j, i].Value = this.MassToUnit();
			shv.Cells[j, i].CellType = number;
			i = ++i;
			to = this.MassFromUnit();
			shv.Cells[j, i].Value = to;
			shv.Cells[j, i].CellType = number;
			i = ++i;
			// This is mass leaving the unit minus mass entering it, shown to 4 decimal places.
			shv.Cells[j, i].Value = to - from;
			shv.Cells[j, i].CellType = number;
			i = ++i;
			shv.Cells[j, i].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			return j;

		}

		/// <summary>
		/// Each helper creates a new MassAndEnergyFlowsProcessUnit and passes this unit to it.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit ma = new MassAndEnergyFlowsProcessUnit();
			return ma.MassToUnit(this);
		}
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit ma = new MassAndEnergyFlowsProcessUnit();
			return ma.MassFromUnit(this);
		}
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit ma = new MassAndEnergyFlowsProcessUnit();
			int decnum = 2;
			// Builds the format "{0:f2}", so values show two decimals. For example 12.3456 is
			// shown as "12.35, " followed by the units.
			string nfi = "{0:f" + decnum.ToString() + "}";
			double value = ma.VolumeToUnit(this);
			string units = ma.ProcessStreamVolumeUnits();
			string results = string.Format(nfi, value) + ", " + units;
			return results;
		}
		/// <summary>
		/// Uses the same two-decimal format as VolumeToUnit, but with the design volume.
		/// </summary>
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit ma = new MassAndEnergyFlowsProcessUnit();
			int decnum = 2;
			string nfi = "{0:f" + decnum.ToString() + "}";
			double value = ma.VolumeDesignToUnit(this);
			string units = ma.ProcessStreamVolumeUnits();
			string results = string.Format(nfi, value) + ", " + units;
			return results;
		}



		#region ProcessDesignCriteria
		/// <summary>
		/// Writes this unit's design-criteria block starting below the given row, with labels in
		/// column 1, values in column 3 and units in column 4, followed by the reactions. It
		/// returns the row after the last one written.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			// With row 10, row 11 is blank and the headings fall on 12, 18 and 22. Type, number,
			// volume and material are on 13 to 16, temperature and pressure on 19 and 20, and
			// underflow and suspended solids on 23 and 24. Wash water and evaporation take 25 and
			// 26 when present.
			int i = 0;
			i = row;

			// Leaves one blank row before the block.
			i = ++i;

			i = ++i;
			// Heading rows use an underlined 8-point font in column 1.
			pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[i, 1].Text = "Equipment";

			i = ++i;
			pdc.Cells[i, 1].Text = "Type";
			if (equipmentType == "")
			{
				this.equipmentType = this.processType;
			}
			pdc.Cells[i, 3].Text = this.equipmentType;

			i = ++i;
			pdc.Cells[i, 1].Text = "Number of units";
			pdc.Cells[i, 3].Text = this.numberOf.ToString();
			
			i = ++i;
			pdc.Cells[i, 1].Text = "Volume";
			// Value objects supply their value and unit as text for columns 3 and 4.
			pdc.Cells[i, 3].Text = this.Volume.Volume;
			pdc.Cells[i, 4].Text = this.Volume.Unit;

			i = ++i;
			pdc.Cells[i, 1].Text = "Materials Of Construction";
			pdc.Cells[i, 3].Text = this.materialsOfConstruction.ToString();


			i = ++i;
			i = ++i;
			pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[i, 1].Text = "Operating Conditions";

			i = ++i;
			pdc.Cells[i, 1].Text = "Temperature";
			pdc.Cells[i, 3].Text = this.Temperature.Temperature;
			pdc.Cells[i, 4].Text = this.Temperature.Unit;

			i = ++i;
			pdc.Cells[i, 1].Text = "Pressure";
			pdc.Cells[i, 3].Text = this.Pressure.Pressure;
			pdc.Cells[i, 4].Text = this.Pressure.Unit;


			i = ++i;
			i = ++i;
			pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[i, 1].Text = "Mass Balance";

			i = ++i;
			pdc.Cells[i, 1].Text = "Underflow Percentage Solids";
			pdc.Cells[i, 3].Text = this.pcSolids.Percentage;
			pdc.Cells[i, 4].Text = this.pcSolids.Unit;

			i = ++i;
			pdc.Cells[i, 1].Text = "Suspended Solids in Overflow";
			pdc.Cells[i, 3].Text = this.suspendedSolids.ToString();
			pdc.Cells[i, 4].Text = "ppm";

			// The wash water and evaporation rows are written only when their values are non-zero.
			if (this.washWaterRatio != 0)
			{
				i = ++i;
				pdc.Cells[i, 1].Text = "Wash Water Ratio";
				pdc.Cells[i, 3].Text = this.washWaterRatio.ToString();
				pdc.Cells[i, 4].Text = "fraction";
			}

			double erd;
			// An evaporation rate that does not parse leaves erd at 0, so the row is left out.
			double.TryParse(this.evaporationRate.EvaporationRate,out erd);
			if (erd != 0)
			{
				i = ++i;
				pdc.Cells[i, 1].Text = "Evaporation Rate";
				pdc.Cells[i, 3].Text = this.evaporationRate.EvaporationRate;
				pdc.Cells[i, 4].Text = this.evaporationRate.Unit;
			}
			// Centres the value and unit columns for this block only, before the reaction rows are
			// added.
			for (int j = row; j <= i; j++)
			{
				// Only rows from row through i are centred, so the reaction rows written next keep
				// their own alignment.
				pdc.Cells[j, 3].HorizontalAlignment = CellHorizontalAlignment.Center;
				pdc.Cells[j, 4].HorizontalAlignment = CellHorizontalAlignment.Center;
			}
			Reaction r = new Reaction();
			// The reactions start from the last row written here, and the row returned by
			// WriteReactionsPDC is advanced by one before it is returned to the caller.
			i = reactionExtList.WriteReactionsPDC(i, pdc, reactionExtList.ReactionList);

			i = ++i;
			return i;
		}


		#endregion ProcessDesignCriteria

	
	
	
		#endregion ParmeterList
	

		#endregion IProcessUnitResults members

		#region IDesignPoint members
		
		/// <summary>
		/// Block text is set through the Text property, not by editing on the canvas.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
				#endregion
	}

}
