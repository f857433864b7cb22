/*
 * Defines a diagram element for a process unit drawn as a tank split into compartments. It holds
 * the unit's design values (split percentage, volume, temperature, pressure, lid, bottom,
 * agitator, materials, energy balance and reactions) and saves them to a versioned archive. It
 * draws either a vessel outline or a plain labelled block. It also writes its data to XML and to
 * two spreadsheet reports. The draggable tag shares one piece of state, pTagControlPointOffset,
 * measured from the centre of the bounding rectangle. OnAddToDiagram, OnSizePositionChanged,
 * MoveElementPointCallback and DeserializeObjectInfo all rebuild the tag location from that
 * offset. SerializeObjectInfo and DeserializeObjectInfo must keep their read and write order
 * identical.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using System.Xml;

namespace DorvoTec
{
	/// <summary>
	/// Most property setters skip equal values and otherwise wrap the assignment in
	/// RaisePropertyChangingEvent and RaisePropertyChangedEvent. Appearance setters also call
	/// Invalidate between the two events so the shape is redrawn.
	/// </summary>
	[CustomElementType("SplitCompartmentTank", "Jordan", "Old Library")]
	[Description("SplitCompartmentTank")]
	[CycadElement("SplitCompartmentTank")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class SplitCompartmentTank : Custom2DElement, IProcessUnit, IDesignPointContainer, IProcessUnitResults
	{
		private bool active = true;
		/// <summary>
		/// Can end up null after loading, because the archive object is taken with an "as" cast;
		/// CloneInternals checks for that.
		/// </summary>
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Fixed text shown by Reactions, which has no setter; the property only gives the grid a
		/// place to open the reaction editor.
		/// </summary>
		private string reactions = "Reactions";

		/// <summary>
		/// Field initializers run before this constructor, so every field starts at its default.
		/// designPoints has no initializer and stays null until DeserializeObjectInfo builds it.
		/// </summary>
		[Description("Constructor.")]
		protected SplitCompartmentTank(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Gives a new element a 0.75 mm outline and a design point collection holding designpt,
		/// which OnAddToDiagram also adds to ConnectionPoints.
		/// </summary>
		public SplitCompartmentTank()
		{
			LineWeight weight = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.Millimeter));
			Style.OutlineProperties.Weight = weight;
			designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// The write order here is the archive format, and DeserializeObjectInfo reads the same
		/// fields in the same order. A new field must go at the end of both methods, behind a
		/// higher version check. motorPower and heatLoss are not written.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The stamped version is what ReadVersion returns on load; each optional field is then
			// read only if this number passes its check.
			archive.WriteVersion(2, 0, 0, 9);
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.WriteObject(split);
			archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((int)lid);
			archive.Write((int)bottom);
			archive.Write((int)materialsOfConstruction);
			archive.Write((int)agitationEquipment);
			archive.WriteObject(heatTransferDuty);
			archive.Write((int)energyBalance);
			archive.WriteObject(heatloss);
			archive.WriteObject(designpt);
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(drawAsBlock);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			int version = archive.ReadVersion(2, 0, 0, 9);
			processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			split = archive.ReadObject() as ValueAndPercentage;
			volume = archive.ReadObject() as VolumeAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			lid = (eLid)archive.ReadInt32();
			bottom = (eBottom)archive.ReadInt32();
			materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			if (version < DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				motorPower = archive.ReadObject() as PowerAndUnit;
			}
			agitationEquipment = (eAgitatorType)archive.ReadInt32();
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				energyBalance = (eEnergyBalance)archive.ReadInt32();
			}
			if (version == DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
				designpt = archive.ReadObject() as DesignPoint;
			}
			if (designPoints == null)
			{
				designPoints = new ConnectionPointCollection(this);
				designPoints.Add(designpt);
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				drawAsBlock = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
			{
				active = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
		}

		// Objects
		private PowerAndUnit motorPower = new PowerAndUnit();
		/// <summary>
		/// The design values below are written out by XmlProcessUnit, EquipmentList and
		/// ProcessDesignCriteria, and cloned one by one in CloneInternals.
		/// </summary>
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;
		private eAgitatorType agitationEquipment = eAgitatorType.None;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		/// <summary>
		/// Four inlets and two outlets. OnAddToDiagram adds them to ConnectionPoints, and
		/// PositionConnectionPoints sets their offsets. The Split description refers to
		/// "OutputSplit" as the left compartment's exit.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleLeft, "Inlet1");
		private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleBottom, "Inlet2");
		private ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleBottom, "Inlet3");
		private ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleBottom, "Inlet4");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.MiddleRight, "OutputSplit");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.LowerRight, "Output");

		/// <summary>
		/// The same instance sits in both designPoints and ConnectionPoints, so a replacement
		/// through DesignPoint does not update either collection.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleTop, "Design Point");
		/// <summary>
		/// -1 until something assigns a real ID through ProcessUnitID.
		/// </summary>
		private int processUnitID = -1;
		private string equipmentTag = "";
		private string equipmentType = "";
		private string equipmentDescription = "";
		/// <summary>
		/// Not saved in the archive and not copied by CloneInternals, so it lasts only for the
		/// element's lifetime in memory.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

		/// <summary>
		/// Swaps the list reference with no change events.
		/// </summary>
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
		/// Datapoints and Datapoint are plain stores with no events. They are neither saved nor
		/// cloned.
		/// </summary>
		[Browsable(false)]
		public ConnectionPointCollection Datapoints
		{
			get { return dataPoints; }
			set
			{
				if (dataPoints != value)
				{
					dataPoints = value;
				}
			}
		}
		[Browsable(false)]
		public DataPoint Datapoint
		{
			get { return datapt; }
			set
			{
				if (datapt != value)
				{
					datapt = value;
				}
			}
		}
		private DataPoint datapt;
		private ConnectionPointCollection dataPoints;
		/// <summary>
		/// Replaces the collection reference only; nothing here copies designpt into a new
		/// collection.
		/// </summary>
		[Browsable(false)]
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
		[Browsable(false)]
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

		private ConnectionPointCollection designPoints;
		/// <summary>
		/// Created once in BuildControlPoints and then reused. The location callbacks recognise it
		/// by reference.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Overwritten by OnAddToDiagram and OnSizePositionChanged from the centre plus
		/// pTagControlPointOffset, so this default is only the state before the element is on a
		/// diagram.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
		/// <summary>
		/// Distance of the tag from the centre of the bounding rectangle. A default Point2D means
		/// the tag has not been placed yet, which OnAddToDiagram checks for.
		/// </summary>
		private Point2D pTagControlPointOffset;
		private bool drawAsBlock;

		/// <summary>
		/// Chooses between the two branches of DrawShape.
		/// </summary>
		[Category("Appearance"), Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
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
					this.RaisePropertyChangingEvent("DrawAsBlock");
					drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}
		/// <summary>
		/// Visible, Style, Size, Opacity and PinPoint hide the base properties to add element
		/// attributes and events around the base value. Style and PinPoint compare by reference, so
		/// assigning an equal but separate object still raises events.
		/// </summary>
		[CycadElement]
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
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
					Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}
		[CycadElement]
		[Category("Appearance")]
		[Description("Style")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				if (!object.ReferenceEquals(base.Style, value))
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}
		/// <summary>
		/// Read-only pass-through of the base layers, exposed with the element attribute.
		/// </summary>
		[CycadElement]
		[Category("Appearance"), Description("Set the layer to which this drawing element belongs.")]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Size")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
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
					this.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Opacity")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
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
					Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Pinpoint")]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if (!object.ReferenceEquals(base.PinPoint, value))
				{
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		/// <summary>
		/// Setter compares references, so replacing the object with an equal copy still raises
		/// events.
		/// </summary>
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
				if (heatloss != value)
				{
					RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}
		private EnergyLoss heatloss = new EnergyLoss();
		/// <summary>
		/// Read-only pass-through; OnAddToDiagram fills this collection.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), Description("Sets the values for the Connection Points.")]
		[InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}

		/// <summary>
		/// Raises both events on every assignment, even when the value is unchanged; no range is
		/// enforced.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}
		private int numberOf = 1;
		/// <summary>
		/// Shown read-only in the grid; the setter stores the value without any events.
		/// </summary>
		[CycadElement]
		[Category("Process Unit")]
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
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
		/// Invalidate makes the tag redraw. DrawText paints it only when the text is not "" and not
		/// a single space.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), Description("Gets or sets the ProcessUnitID value.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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

		[CycadElement]
		[Category("Process Unit"), Description("Sets the description of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
		[CycadElement]
		[Category("Process Unit"), Description("The type, model or additional name of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
		/// FriendlyTypeName and Description return fixed text. CanGlue compares other elements'
		/// Description strings in the same way.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "SplitCompartmentTank";
			}
		}

		[Browsable(false)]
		public override String Description
		{
			get
			{
				return "SplitCompartmentTank";
			}
		}
		[CycadElement]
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
				if (active != value)
				{
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get
			{
				return reactions;
			}
		}
		/// <summary>
		/// Returns the field as is, whether it holds a list or null.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (reactionExtList != null)
        {
          return reactionExtList;
        }
				return null;
			}
			set
			{
				if (reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}
		private string processType = string.Empty;

		[CycadElement]
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[ReadOnly(true)]
		public string ProcessType
		{
			get
			{
				// The type name comes from the text after the first dot of ToString(). For
				// example, "DorvoTec.SplitCompartmentTank" gives
				// "SplitCompartmentTank". Text with no dot makes the index 1 lookup throw.
				string temp = this.ToString();
				string[] splitString = new string[] { "", "" };
				splitString = temp.Split('.');
				processType = splitString[1];
				return processType;
			}
			// A value set here lasts only until the next get, which recomputes it from ToString().
			// EquipmentList and ProcessDesignCriteria read the field directly, so they see
			// whatever the last get or set left, or "" if neither has run.
			set
			{
				if (processType != value)
				{
					processType = value;
				}
			}
		}
		/// <summary>
		/// Public field; only the Split property setter applies the clamping.
		/// </summary>
		public ValueAndPercentage split = new ValueAndPercentage();
		[CycadElement]
		[Category("Calculation")]
		[Description("Percentage of the feed to the left compartment that exits from the left compartment, ie, from the output stream marked as OutputSplit.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public ValueAndPercentage Split
		{
			get
			{
				return split;
			}
			set
			{
				if (!object.ReferenceEquals(split, value))
				{
					this.RaisePropertyChangingEvent("Split", true);
					split = value;
					double temp;
					// Clamps the percentage text in place on the assigned object. For example,
					// "-5" becomes "0.0" and "120" becomes "100.0". Text that does not parse as a
					// double is left alone.
					bool parsed = double.TryParse(split.Percentage, out temp);
					if (parsed == true && temp < 0.00)
					{
						split.Percentage = "0.0";
					}
					if (parsed == true && temp > 100.00)
					{
						split.Percentage = "100.0";
					}
					this.RaisePropertyChangedEvent("Split", true);
				}
			}
		}

		[CycadElement]
		[Category("Calculation")]
		[Description("Tank Volume")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public VolumeAndUnit Volume
		{
			get
			{
				return volume;
			}
			set
			{
				if (!object.ReferenceEquals(volume, value))
				{
					this.RaisePropertyChangingEvent("Volume", true);
					volume = value;
					this.RaisePropertyChangedEvent("Volume", true);
				}
			}
		}

		[CycadElement]
		[Category("Vessel")]
		[Description("Tank vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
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
					materialsOfConstruction = value;
					this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		[CycadElement]
		[Category("Operating Conditions")]
		[Description("Tank Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return temperature;
			}
			set
			{
				if (!object.ReferenceEquals(temperature, value))
				{
					this.RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[CycadElement]
		[Category("Operating Conditions")]
		[Description("Tank Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public PressureAndUnit Pressure
		{
			get
			{
				return pressure;
			}
			set
			{
				if (!object.ReferenceEquals(pressure, value))
				{
					this.RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		[CycadElement]
		[Category("EnergyBalance")]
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
		
		[CycadElement]
		[Category("EnergyBalance")]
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
		/// The setter moves only the location and leaves pTagControlPointOffset unchanged.
		/// MoveElementPointCallback updates the offset first, so the tag keeps its place relative
		/// to the centre on later size changes.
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
				Point2D test = value;
				if (pTagControlPointLocation != test)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					this.RaiseSizePositionChangingEvent();
					pTagControlPointLocation = test;
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// Adds the yellow tag handle to the base handles. The Centre position with an empty offset
		/// is not used for placement, because the location callback answers for this point.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection collection = base.BuildControlPoints();
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Centre, Point2DExtended.Empty);
				pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
			}
			collection.Add(pTagControlPoint);
			return collection;
		}
		/// <summary>
		/// Claims callback handling only for the tag handle; every other point goes to the base.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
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
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}
			else
			{
				return base.GetElementPointLocationCallback(elementPoint);
			}
		}
		
		/// <summary>
		/// Allows every move and leaves the offset unchanged.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}
		/// <summary>
		/// Moves only the tag. The new offset is taken from the centre before the setter runs. For
		/// example, with the centre at (2, 3) and the tag at (2, 3.75), a drag of (0.5, 0.25) puts
		/// the tag at (2.5, 4.0) and stores the offset (0.5, 1.0). Other points are not passed to
		/// the base.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D temp = EquipmentTagControlPoint;
				temp.Offset(offset);
				pTagControlPointOffset.X = temp.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = temp.Y - this.BoundingRectangle.Center.Y;
				this.EquipmentTagControlPoint = temp;
			}
		}
		/// <summary>
		/// Connection points are added only when the collection is empty, so calling this again
		/// does not duplicate them.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);
			if (this.ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(input2);
				this.ConnectionPoints.Add(input3);
				this.ConnectionPoints.Add(input4);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(output2);
				this.ConnectionPoints.Add(designpt);

			}
			Point2D temp = this.BoundingRectangle.Center;
			// A tag not yet placed sits below the centre by 1.5 times half the height, which is
			// 0.75 × height. For example, a 1 inch tall unit puts the tag 0.75 inch below centre.
			// An offset already held (a placed tag) is kept.
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = (this.BoundingRectangle.Height / 2) * 1.5;
			temp.Offset(pTagControlPointOffset);
			this.pTagControlPointLocation = temp;

			// Must come after the points are in ConnectionPoints and the bounding rectangle is
			// known, because the offsets are scaled from its width.
			PositionConnectionPoints();
		}

		/// <summary>
		/// The tag follows the centre by the stored offset. For example, centre (3, 2) with offset
		/// (0, 0.75) puts the tag at (3, 2.75).
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A size still in pixels is replaced by the default 1.5 × 1 inch size.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Inch), new MeasurementUnit(1, MeasurementUnitType.Inch));
			}
			Point2D temp = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			temp.X = temp.X + pTagControlPointOffset.X;
			temp.Y = temp.Y + pTagControlPointOffset.Y;
			this.pTagControlPointLocation = temp;
		}

		/// <summary>
		/// Sets offsets only and never repositions the point anchors. Both outlets get (0, -0.375
		/// inch), and the inlets step by a seventh of the width. For a 1.5 inch width the step is
		/// about 0.214 inch, so inlet1 gets +0.214 and inlets 2, 3 and 4 get -0.214, -0.429 and
		/// -0.643 inch, all at Y 0.
		/// </summary>
		private void PositionConnectionPoints()
		{
			Point2D positions = new Point2D();
			MeasurementUnit width = BoundingRectangle.Width / 7;
			positions.Y = new MeasurementUnit(-0.375, MeasurementUnitType.Inch);
			positions.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			if (output1 != null)
      {
        output1.Offset = new Point2DExtended(positions);
      }
			positions.Y = new MeasurementUnit(-0.375, MeasurementUnitType.Inch);
			positions.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			if (output2 != null)
      {
        output2.Offset = new Point2DExtended(positions);
      }
			positions.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = positions.X + width;
			if (input1 != null)
      {
        input1.Offset = new Point2DExtended(positions);
      }
			positions.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = positions.X - width;
			if (input2 != null)
      {
        input2.Offset = new Point2DExtended(positions);
      }
			positions.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = positions.X - width * 2;
			if (input3 != null)
      {
        input3.Offset = new Point2DExtended(positions);
      }
			positions.Y = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = new MeasurementUnit(0, MeasurementUnitType.Inch);
			positions.X = positions.X - width * 3;
			if (input4 != null)
      {
        input4.Offset = new Point2DExtended(positions);
      }
		}
		/// <summary>
		/// Builds a ParameterList with Split, Temperature and Pressure, then a nested
		/// EnergyBalanceList with the balance type, heat duty and heat loss, then the reactions.
		/// Nodes come from node's OwnerDocument, and the finished list is appended to node.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement parametersNode = node.OwnerDocument.CreateElement("ParameterList");

			CycadXml xml = new CycadXml();

			xml.AppendXmlParameterNode(parametersNode, "Split", split.Percentage, "");
			xml.AppendXmlParameterNode(parametersNode, "Temperature", temperature.Temperature, temperature.Unit);
			xml.AppendXmlParameterNode(parametersNode, "Pressure", pressure.Pressure, pressure.Unit);

			XmlElement energyNode = parametersNode.OwnerDocument.CreateElement("EnergyBalanceList");
			xml.AppendXmlParameterNode(energyNode, "Energy Balance", energyBalance.ToString(), "");
			xml.AppendXmlParameterNode(energyNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
			// This fresh EnergyLoss is only the writer; it serializes heatloss into energyNode.
			EnergyLoss loss = new EnergyLoss();
			loss.XmlHeatLoss(heatloss, energyNode);
			parametersNode.AppendChild(energyNode);

			reactionExtList.XmlWriteReactions(parametersNode);
			node.AppendChild(parametersNode);
		}
		/// <summary>
		/// Fills one row from col+1 to col+11: type, volume, temperature, pressure, the two
		/// converted volumes, materials, mass in, mass out, their difference and the heat duty. It
		/// returns row unchanged. An empty equipmentType is overwritten for good with the
		/// processType field.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int c = col;
			int r = row;
			c++;
			if (equipmentType == "")
      {
        equipmentType = processType;
      }

			shv.Cells[r, c].Text = equipmentType;
			c++;
			shv.Cells[r, c].Text = Volume.Volume + ", " + Volume.Unit;
			c++;
			shv.Cells[r, c].Text = Temperature.Temperature + ", " + Temperature.Unit;
			c++;
			shv.Cells[r, c].Text = Pressure.Pressure + ", " + Pressure.Unit;
			c++;
			
			shv.Cells[r, c].Text = VolumeToUnit();
			c++;
			shv.Cells[r, c].Text = VolumeDesignToUnit();
			c++;
			shv.Cells[r, c].Text = MaterialsOfConstruction.ToString();
			double d1 = 0;
			double d2 = 0;
			// The three mass cells show 4 decimals. The difference is mass out minus mass in, so
			// 10 in and 9.5 out shows -0.5000.
			FarPoint.Win.Spread.CellType.NumberCellType nmcell = new FarPoint.Win.Spread.CellType.NumberCellType();
			nmcell.DecimalPlaces = 4;
			c++;
			d1 = MassToUnit();
			shv.Cells[r, c].Value = MassToUnit();
			shv.Cells[r, c].CellType = nmcell;
			c++;
			d2 = MassFromUnit();
			shv.Cells[r, c].Value = d2;
			shv.Cells[r, c].CellType = nmcell;
			c++;
			shv.Cells[r, c].Value = d2 - d1;
			shv.Cells[r, c].CellType = nmcell;
			c++;
			shv.Cells[r, c].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			return r;
		}

		/// <summary>
		/// Each helper builds a new MassAndEnergyFlowsProcessUnit and passes this element to it for
		/// the calculation.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit data = new MassAndEnergyFlowsProcessUnit();
			return data.MassToUnit((Custom2DElement)this);
		}
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit data = new MassAndEnergyFlowsProcessUnit();
			return data.MassFromUnit(this);
		}
		/// <summary>
		/// Builds the format "{0:f2}", so 3.14159 gives "3.14". The units text is appended after a
		/// comma.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit temp = new MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string str = "{0:f" + decimalPlaces + "}";
			double conversion = temp.VolumeToUnit(this);
			string conversionString = temp.ProcessStreamVolumeUnits();
			return String.Format(str, conversion) + ", " + conversionString;
		}
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit temp = new MassAndEnergyFlowsProcessUnit();
			int decimalPlaces = 2;
			string str = "{0:f" + decimalPlaces + "}";
			double conversion = temp.VolumeDesignToUnit(this);
			string conversionString = temp.ProcessStreamVolumeUnits();
			return String.Format(str, conversion) + ", " + conversionString;
		}
		/// <summary>
		/// Writes labels in column 1, values in column 3 and units in column 4. Headers fall on
		/// row+2, row+8 and row+12, with the split on row+13. Columns 3 and 4 are centred from row
		/// to row+13, and then the reactions are written. The method returns the row after the last
		/// one used.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int r = 0;
			r = row;
			r++;
			// Equipment
			r++;
			pdc.Cells[r, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Equipment";
			r++;
			pdc.Cells[r, 1].Text = "Type";
			// As in EquipmentList, an empty type is replaced permanently by the processType field.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[r, 3].Text = equipmentType;
			r++;
			pdc.Cells[r, 1].Text = "Number of units";
			pdc.Cells[r, 3].Text = numberOf.ToString();
			r++;
			pdc.Cells[r, 1].Text = "Volume";
			pdc.Cells[r, 3].Text = Volume.Volume;
			pdc.Cells[r, 4].Text = Volume.Unit;
			r++;
			pdc.Cells[r, 1].Text = "Materials Of Construction";
			pdc.Cells[r, 3].Text = materialsOfConstruction.ToString();
			r++;
			// Operating Conditions
			r++;
			pdc.Cells[r, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Operating Conditions";
			r++;
			pdc.Cells[r, 1].Text = "Temperature";
			pdc.Cells[r, 3].Text = Temperature.Temperature;
			pdc.Cells[r, 4].Text = Temperature.Unit;
			r++;
			pdc.Cells[r, 1].Text = "Pressure";
			pdc.Cells[r, 3].Text = Pressure.Pressure;
			pdc.Cells[r, 4].Text = Pressure.Unit;
			r++;
			
			r++;
			pdc.Cells[r, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[r, 1].Text = "Mass Balance";
			r++;
			pdc.Cells[r, 1].Text = "Percentage of the feed to the left compartment";
			pdc.Cells[r, 3].Text = split.Percentage;
			pdc.Cells[r, 4].Text = split.Unit;
			for (int rdc = row; rdc <= r; rdc++)
			{
				pdc.Cells[rdc, 3].HorizontalAlignment = CellHorizontalAlignment.Center;
				pdc.Cells[rdc, 4].HorizontalAlignment = CellHorizontalAlignment.Center;
			}
			r = reactionExtList.WriteReactionsPDC(r, pdc, reactionExtList.ReactionList);
			r++;
			return r;
		}
		/// <summary>
		/// The bounding rectangle is always filled first. Block mode then outlines it and centres
		/// Text inside it; otherwise the vessel is drawn from the bottom, arrow, lid and agitator
		/// settings.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			//rectangle drawing - mainly for BFD diagrams

			Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
			if (drawAsBlock == true)
			{
				Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
				IRenderGraphics g = engine.Graphics;
				Angle rotation = new Angle(0, AngleUnitType.Radians);
				IRenderGraphicsState state = g.SaveState();
				TransformOperationQueue queue = new TransformOperationQueue();
				Point2D rotationCenter = new Point2D();
				ParagraphText title = new ParagraphText(this.Text, Rectangle2D.Empty);
				if (title != null)
				{
					// Position the text so that it is roughly centered in the bounding rectangle.
					Size2D size = Rendering.MeasureString(engine, title.Text);
					// The title box is centred on the transformed centre of the element and sized
					// to the whole element, with zero rotation.
					title.BoundingRectangle = this.BoundingRectangle;
					Rectangle2D temp2 = title.BoundingRectangle;
					rotationCenter = temp2.Center;
					queue.Enqueue(new TransformRotate(rotation, rotationCenter));
					g.Transform = queue.GetCompositeMatrix(g.UnitType);
					Point2D location = new Point2D();
					Rectangle2D temp3 = title.BoundingRectangle;
					location.X = temp3.Center.X;
					Rectangle2D temp4 = title.BoundingRectangle;
					location.Y = temp4.Center.Y;
					location = GetTransformedPoint(location);
					title.BoundingRectangle = new Rectangle2D(location.X - (BoundingRectangle.Width / 2), location.Y - (BoundingRectangle.Height / 2), BoundingRectangle.Width, BoundingRectangle.Height);
					CoordinateConverter.WorldToPage(this, title).RenderFill(g);
				}
				g.RestoreState(state);
			}
			else
			{
				// Despite its name, this is half the width. A 1.5 inch wide unit gives 0.75 inch,
				// which sizes the dished ends, the arrow box and the agitator.
				MeasurementUnit height = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;
				Point2D z1 = new Point2D();
				z1.Y = BoundingRectangle.Top;
				z1.X = BoundingRectangle.Left;
				Point2D z2 = new Point2D();
				z2.Y = BoundingRectangle.Top;
				z2.X = BoundingRectangle.Right;
				Point2D z3 = new Point2D();
				z3.Y = BoundingRectangle.Bottom;
				z3.X = BoundingRectangle.Left;
				Point2D z4 = new Point2D();
				z4.Y = BoundingRectangle.Bottom;
				z4.X = BoundingRectangle.Right;
				// y is the bottom centre raised by half of "height", and l is "height" above the
				// top centre. With top 0, bottom 1 and width 1.5, y is at 0.625 and l at -0.75;
				// the agitator shaft runs between them.
				Point2D y = new Point2D();
				y.X = (z3.X + z4.X) / 2;
				y.Y = z4.Y - height / 2;
				Point2D l = new Point2D();
				l.X = (z3.X + z4.X) / 2;
				l.Y = z2.Y - height;
				Point2D g5 = new Point2D();
				g5.X = y.X - (height / 4);
				g5.Y = y.Y;
				Point2D r5 = new Point2D();
				r5.X = y.X + (height / 4);
				r5.Y = y.Y;

				// The arrow box is a third of the width, centred, and starts a sixth of "height"
				// below the top.
				MeasurementUnit width = BoundingRectangle.Width / 3;

				Rectangle2D box = new Rectangle2D(BoundingRectangle.Center.X - (width / 2), z1.Y + height / 6, width, height);

				// rec1 and rec2 are full-width boxes centred on the top and bottom edges; the
				// dished lid and bottom use half of each as their arcs.
				Rectangle2D rec1 = new Rectangle2D(z3.X, z1.Y - height / 2, (z4.X - z3.X), height);
				Rectangle2D rec2 = new Rectangle2D(z3.X, z3.Y - height / 2, z4.X - z3.X, height);

				Polyspline poly = new Polyspline();
				Point2D p1 = new Point2D();
				Point2D p2 = new Point2D();
				MeasurementUnit deltat = new MeasurementUnit();
				switch (bottom)
				{
					// Open U of three lines, with a divider at mid-width running from a third of
					// the way down to the bottom.
					case eBottom.Flat:
						Line l1 = new Line(z1, z3);
						Line l2 = new Line(z3, z4);
						Line l3 = new Line(z4, z2);
						poly.AddToTail(l1);
						poly.AddToTail(l2);
						poly.AddToTail(l3);
						Rendering.FillGeometryPrimitive(engine, poly);
						Rendering.DrawGeometryPrimitive(engine, poly);
						p1.X = BoundingRectangle.Left + BoundingRectangle.Width / 2;
						p1.Y = BoundingRectangle.Top + BoundingRectangle.Height / 3;
						p2.X = BoundingRectangle.Left + BoundingRectangle.Width / 2;
						p2.Y = BoundingRectangle.Bottom;
						Rendering.DrawLine(engine, p1, p2);
						break;
					// The cone's depth is a tenth of the height, with its tip at the bottom
					// centre. The divider sits at a third of the width and stops two thirds of the
					// way into the cone.
					case eBottom.Conical:
						MeasurementUnit cone = (BoundingRectangle.Bottom - BoundingRectangle.Top) * (1.0 / 10.0);
						Line l5 = new Line(z1, z3);
						p1.X = BoundingRectangle.Left;
						p1.Y = BoundingRectangle.Bottom;
						p2.X = BoundingRectangle.Center.X;
						p2.Y = BoundingRectangle.Bottom + cone;
						Line l6 = new Line(p1, p2);
						p1.X = BoundingRectangle.Center.X;
						p1.Y = BoundingRectangle.Bottom + cone;
						p2.X = BoundingRectangle.Right;
						p2.Y = BoundingRectangle.Bottom;
						Line l7 = new Line(p1, p2);
						Line l8 = new Line(z4, z2);
						poly.AddToTail(l5);
						poly.AddToTail(l6);
						poly.AddToTail(l7);
						poly.AddToTail(l8);
						Rendering.FillGeometryPrimitive(engine, poly);
						Rendering.DrawGeometryPrimitive(engine, poly);
						p1.X = BoundingRectangle.Left + BoundingRectangle.Width / 3;
						p1.Y = BoundingRectangle.Top + BoundingRectangle.Width / 3;
						p2.X = BoundingRectangle.Left + BoundingRectangle.Width / 3;
						p2.Y = BoundingRectangle.Bottom + cone * (2.0 / 3.0);
						Rendering.DrawLine(engine, p1, p2);
						break;
					// An arc of 0 to 180 degrees on rec2 forms the dished bottom, and the bottom
					// line is drawn across it. The divider again sits at a third of the width.
					case eBottom.DishedEnd:
						deltat = (BoundingRectangle.Bottom - BoundingRectangle.Top) * (1.0 / 10.0);
						Line l3a = new Line(z1, z3);
						Arc ca = new Arc(rec2, 0, 180);
						Line l3b = new Line(z4, z2);
						poly.AddToTail(l3a);
						poly.AddToTail(ca);
						poly.AddToTail(l3b);
						Rendering.FillGeometryPrimitive(engine, poly);
						Rendering.DrawGeometryPrimitive(engine, poly);
						Rendering.DrawLine(engine, z3, z4);
						p1.X = BoundingRectangle.Left + BoundingRectangle.Width / 3;
						p1.Y = BoundingRectangle.Top + BoundingRectangle.Width / 3;
						p2.X = BoundingRectangle.Left + BoundingRectangle.Width / 3;
						p2.Y = BoundingRectangle.Bottom + height / 2 - deltat * (1.0 / 3.0);
						Rendering.DrawLine(engine, p1, p2);
						break;
					default:
						break;
				}

				// A 120 degree arc starting at 210 degrees with a filled arrow cap, drawn inside
				// box whatever the bottom type.
				ElementArc arrowend = new ElementArc(box, 210, 120);
				arrowend.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
				LineWeight weightarrow = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.Millimeter));
				arrowend.Style.OutlineProperties.Weight = weightarrow;
				arrowend.Render(engine);

				switch (lid)
				{
					// The flat lid reaches a quarter of "height" past each side.
					case eLid.Flat:
						Point2D a = new Point2D();
						a.Y = BoundingRectangle.Top;
						a.X = BoundingRectangle.Left - height / 4;
						Point2D b = new Point2D();
						b.Y = BoundingRectangle.Top;
						b.X = BoundingRectangle.Right + height / 4;
						Rendering.DrawLine(engine, a, b);
						break;
					case eLid.DishedEnd:
						Rendering.DrawArc(engine, rec1, 180, 180);
						Rendering.DrawLine(engine, z1, z2);
						break;
					case eLid.Open:
						break;
					default:
						break;
				}

				switch (agitationEquipment)
				{
					case eAgitatorType.None:
						break;
					// A shaft from l to y and a crossbar half of "height" wide. Two paddles, each
					// half by a third of "height", span from 3/4 to 1/4 of "height" on either side
					// of the shaft.
					case eAgitatorType.Mechanical:
						Rectangle2D a1 = new Rectangle2D(g5.X - (height / 2), y.Y - (height / 4), height / 2, height / 3);
						Rectangle2D a2 = new Rectangle2D(y.X + (height / 4), y.Y - (height / 4), height / 2, height / 3);
						Rendering.DrawLine(engine, l, y);
						Rendering.DrawLine(engine, g5, r5);
						Rendering.DrawRectangle(engine, a1);
						Rendering.DrawRectangle(engine, a2);
						break;
					default:
						break;
				}
			}
		}

		protected override void DrawText(IRenderEngine engine)
		{

			if (equipmentTag != "" && equipmentTag != " ")
      {
        RotateTag(engine);
      }
		}
		//rotates the tag of the unit

		private void RotateTag(IRenderEngine engine)
		{
			using (Style overrideStyle = new Style())
			{
				overrideStyle.TextProperties.VerticalAlignment = VerticalAlignment.Center;
				overrideStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;

				overrideStyle.OutlineProperties.Weight = LineWeight.Thin;

				// The font copy and the override style are disposed by the using blocks once
				// drawing ends.
				using (Font overrideFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					overrideStyle.TextProperties.Font = overrideFont;

					// Set the graphics context to this override style until we're done.
					engine.Graphics.SetStyle(overrideStyle);


					// ***** BEGIN GRAPHICS CONTEXT ***** //
					IRenderGraphics g = engine.Graphics;

					ParagraphText title = new ParagraphText("", Rectangle2D.Empty);

					title.Text = equipmentTag;
					Size2D size = Rendering.MeasureString(engine, equipmentTag);
					title.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - (size.Width / 2),
						this.EquipmentTagControlPoint.Y - (size.Height / 2),
						size.Width,
						size.Height);

					Angle rotation = new Angle(0, AngleUnitType.Radians);
					IRenderGraphicsState state = g.SaveState();
					TransformOperationQueue queue = new TransformOperationQueue();
					Point2D rotationCenter = new Point2D();

					if (title != null)
						rotationCenter = CoordinateConverter.WorldToPage(this, title.BoundingRectangle.Center);

					if (title != null)
					{
						queue.Enqueue(new TransformRotate(rotation, rotationCenter));
						g.Transform = queue.GetCompositeMatrix(g.UnitType);
						g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
						CoordinateConverter.WorldToPage(this, title).RenderFill(g);
						CoordinateConverter.WorldToPage(this, title.BoundingRectangle).RenderOutline(g);

						g.RestoreState(state);
					}
				}
			}
		}

		/// <summary>
		/// A process stream cannot attach to a "Data Point - Output" point, and a routing connector
		/// can attach only to one. All other pairs go to the base rule.
		/// </summary>
		public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			if (plugPoint.Owner.Description == "ProcessStream" &&
				connectionPoint.Description == "Data Point - Output")
			{
				return false;
			}
			if (plugPoint.Owner.Description == "Routing connector" &&
				connectionPoint.Description != "Data Point - Output")
			{
				return false;
			}
			return base.CanGlue(plugPoint, connectionPoint);
		}
		/// <summary>
		/// In-place text editing is always refused.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
		}
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
		}
		/// <summary>
		/// After the base shallow copy, the value objects are replaced with clones so the copy does
		/// not share volume, temperature, pressure, split, heat duty, reactions, style or heat
		/// loss. motorPower is still shared by reference. Assignments through properties raise
		/// change events on the copy. The tag location and offset are copied so the copy's tag
		/// keeps the same distance from its centre.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			if (!(shallowCopy is SplitCompartmentTank))
      {
        return;
      }
			(shallowCopy as SplitCompartmentTank).volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as SplitCompartmentTank).temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as SplitCompartmentTank).pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as SplitCompartmentTank).split = (ValueAndPercentage)this.split.Clone();
			(shallowCopy as SplitCompartmentTank).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as SplitCompartmentTank).reactionExtList = this.reactionExtList == null ? null : (ReactionExtList)this.reactionExtList.Clone();
			(shallowCopy as SplitCompartmentTank).equipmentTag = this.equipmentTag;
			(shallowCopy as SplitCompartmentTank).equipmentDescription = this.equipmentDescription;
			(shallowCopy as SplitCompartmentTank).Style = (Style)this.Style.Clone();
			(shallowCopy as SplitCompartmentTank).lid = this.lid;
			(shallowCopy as SplitCompartmentTank).bottom = this.bottom;
			(shallowCopy as SplitCompartmentTank).Size = this.Size;
			(shallowCopy as SplitCompartmentTank).materialsOfConstruction = this.materialsOfConstruction;
			(shallowCopy as SplitCompartmentTank).motorPower = this.motorPower;
			(shallowCopy as SplitCompartmentTank).agitationEquipment = this.agitationEquipment;
			(shallowCopy as SplitCompartmentTank).EquipmentType = this.equipmentType;
			(shallowCopy as SplitCompartmentTank).HeatLoss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as SplitCompartmentTank).NumberOf = this.numberOf;
			(shallowCopy as SplitCompartmentTank).DrawAsBlock = this.drawAsBlock;
			(shallowCopy as SplitCompartmentTank).EquipmentType = this.equipmentType;
			(shallowCopy as SplitCompartmentTank).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as SplitCompartmentTank).pTagControlPointOffset = this.pTagControlPointOffset;
		}
	}
}
