/*
 * Defines a diagram element for a high pressure grinding roll. The element is drawn on a process
 * flow sheet, holds its calculation settings, and reports them to archives, XML and a spreadsheet.
 * Settings live in private fields behind properties, and most setters raise changing and changed
 * events around the assignment, with many also invalidating the drawing. SerializeObjectInfo and
 * DeserializeObjectInfo must stay in step, and the reader gates each later field on the archive
 * version so files from older versions still load. When added to a diagram, the element gets
 * inlet, outlet and design-point connections and places an equipment tag whose offset from the
 * bounding-box centre is kept through moves, cloning and loading.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Xml.Linq;

namespace DorvoTec
{
	[Serializable]
	[CustomElementType("HighPressureGrindingRoll", "Sam Tester", "Cycad Mineral Processing Library")]
	[CycadElement("Process Unit")]
	[Description("HighPressureGrindingRoll")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class HighPressureGrindingRoll : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer,
		IProcessUnitResults, IEvaporationRate
	{
		#region Constructors

		public HighPressureGrindingRoll()
		{
			// Sets a 0.75 mm outline weight for the symbol. The design-point collection is created
			// here and owned by this element. The deserialization constructor does not create it;
			// DeserializeObjectInfo creates it only when the archive holds at least one design
			// point.
			MeasurementUnit weight = new MeasurementUnit(0.75, MeasurementUnitType.LengthMillimeter);
			Style.OutlineProperties.Weight = new LineWeight(weight);
			designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="archive">The deserialization archive.</param>
		[Description("Constructor.")]
		protected HighPressureGrindingRoll(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		#endregion

		#region File IO

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The serialization archive.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

            // DeserializeObjectInfo compares against the version written here. Every field below
            // must be written in exactly the order the reader reads it. A new field goes at the
            // end, together with a higher version here and a matching greater-than check in the
            // reader, so that files without the field keep their defaults.
            archive.WriteVersion(2, 0, 0, 9);

            archive.WriteObject(reactionExtList);

			archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			// Enums are stored as their integer values. Renumbering or reordering those enums
			// would therefore change what existing files load as.
			archive.Write((int)energyBalance);
			archive.Write((int)reactorModel);
			archive.Write((int)designMode);

			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);

			archive.WriteObject(heatTransferCoefficient);
			archive.WriteObject(heatTransferDuty);
			archive.WriteObject(evaporationRate);
			archive.Write((int)materialsOfConstruction);
			// A missing collection is written as a count of zero. The reader treats that like an
			// empty collection and does not create one for it.
			if (designPoints == null)
			{
				archive.Write((int)0);
			}
			else
			{
				archive.Write((int)designPoints.Count);
				for (int i = 0; i < designPoints.Count; i++)
				{
					archive.WriteObject((DesignPoint)designPoints[i]);
				}
			}
			// The element's own design point is written once more after the collection, apart from
			// the listed items.
			archive.WriteObject(designpt);

			// Only the tag's location is stored. Its offset from the centre is derived again when
			// the file is read.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.Write((int)millingModel);
			archive.WriteObject(heatloss);
			archive.WriteObject(shaftWork);

            archive.Write(numberOf);

            archive.Write(drawAsBlock);

            archive.Write(equipmentType);

            // Writes the count first and then each function, matching the loop the reader runs for
            // files after 1.0.0.5.
            archive.Write(breakageFunctions.Count);
            for (int i = 0; i < breakageFunctions.Count; i++)
            {
                archive.WriteObject(breakageFunctions[i]);
            }
            archive.WriteObject(breakageOverall);

            archive.WriteObject(millload);
            archive.Write(active);
            archive.WriteObject(gradationCurves);
        }

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The deserialization archive.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
            int version = archive.ReadVersion(2, 0, 0, 9);
			if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int Count = archive.ReadInt32();
				for (int i = 0; i < Count; i++)
				{
					reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}
			}
			else
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}

			volume = archive.ReadObject() as VolumeAndUnit;
			if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				// Motor power exists only in files older than 1.0.0.2. It is read so that the
				// following reads start at the right place, and it is not written back.
				motorPower = archive.ReadObject() as PowerAndUnit;
			}
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			energyBalance = (eEnergyBalance)archive.ReadInt32();
			reactorModel = (eReactorModel)archive.ReadInt32();
			designMode = (eDesignMode)archive.ReadInt32();

			processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			processType = archive.ReadString();

			heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			int mdCount = 0;
            if (version != DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                mdCount = archive.ReadInt32();
                if (designPoints == null && (mdCount > 0))
                {
                    designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);
                }
                if (designPoints != null)
                {
                    for (int i = 0; i < mdCount; i++)
                    {
                        // Each listed point passes through designpt while it is added. The read
                        // after the loop then sets designpt to the separately stored point.
                        designpt = archive.ReadObject() as DesignPoint;
                        if (designPoints != null)
                        {
                            designPoints.Add(designpt);
                        }
                    }
                }
            }
			designpt = archive.ReadObject() as DesignPoint;
             
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - this.BoundingRectangle.Center);
			millingModel = (eMillingModel)archive.ReadInt32();
            if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            } else if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatloss = archive.ReadObject() as EnergyLoss;
                shaftWork = archive.ReadObject() as Shaftwork;
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                numberOf = archive.ReadInt32();
		    }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                drawAsBlock = archive.ReadBoolean();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                equipmentType = archive.ReadString();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                int Count = archive.ReadInt32();
                for (int i = 0; i < Count; i++)
                {
                    breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
                }
                breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                millload = archive.ReadObject() as MassAndUnit;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                active = archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                gradationCurves = archive.ReadObject() as GradationCurves;
            }
        }
		#endregion

		#region Cloning

		/// <summary>
		/// Gives the shallow copy its own instances of the reference-type settings by calling Clone
		/// on each one. Editing the copy's volume, temperature, pressure, heat loss, style,
		/// breakage data or gradation curves then does not go through an object shared with this
		/// element. Enum and string settings are copied by assignment. A target of another type
		/// receives only the base class's work.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			if (!(shallowCopy is HighPressureGrindingRoll))
				return;

            (shallowCopy as HighPressureGrindingRoll).ReactionList = (ReactionExtList)this.ReactionList.Clone();
            (shallowCopy as HighPressureGrindingRoll).Volume = (VolumeAndUnit)Volume.Clone();
			(shallowCopy as HighPressureGrindingRoll).Temperature = (TemperatureAndUnit)Temperature.Clone();
			(shallowCopy as HighPressureGrindingRoll).Pressure = (PressureAndUnit)Pressure.Clone();
			(shallowCopy as HighPressureGrindingRoll).EnergyBalance = energyBalance;
			(shallowCopy as HighPressureGrindingRoll).ReactorModel = reactorModel;
			(shallowCopy as HighPressureGrindingRoll).DesignMode = designMode;
			(shallowCopy as HighPressureGrindingRoll).equipmentTag = equipmentTag;
			(shallowCopy as HighPressureGrindingRoll).equipmentDescription = equipmentDescription;
			(shallowCopy as HighPressureGrindingRoll).ProcessType = processType;
			(shallowCopy as HighPressureGrindingRoll).heatTransferCoefficient = (HeatTransferAndUnit)heatTransferCoefficient.Clone();
			(shallowCopy as HighPressureGrindingRoll).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
			(shallowCopy as HighPressureGrindingRoll).Style = (Style)Style.Clone();
			(shallowCopy as HighPressureGrindingRoll).millingModel = millingModel;
			(shallowCopy as HighPressureGrindingRoll).heatloss = (EnergyLoss)heatloss.Clone();
			(shallowCopy as HighPressureGrindingRoll).equipmentType = equipmentType;
            (shallowCopy as HighPressureGrindingRoll).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as HighPressureGrindingRoll).pTagControlPointOffset = pTagControlPointOffset;
            (shallowCopy as HighPressureGrindingRoll).breakageFunctions = new ArrayList();
            // The copy gets a new list holding the Clone result of each function, rather than a
            // reference to this element's list.
            foreach (BreakageAndSelectionFunction function in breakageFunctions)
                (shallowCopy as HighPressureGrindingRoll).breakageFunctions.Add(function.Clone());
            (shallowCopy as HighPressureGrindingRoll).breakageOverall = (BreakageAndSelectionFunction)breakageOverall.Clone();
            (shallowCopy as HighPressureGrindingRoll).gradationCurves = (GradationCurves)gradationCurves.Clone();
        }

		#endregion

		#region Custom2DElement overrides, including the friendly type name and the title text

		/// <summary>
		/// The base typename of the object.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return "HighPressureGrindingRoll"; }
		}

		/// <summary>
		/// The description of the object.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get { return "HighPressureGrindingRoll"; }
		}

		/// <summary>
        /// The description used when the drawing type is set to Block Flow Diagram.
		/// </summary>
		[MergableProperty(false)]
		[CycadElement]
		[Category("Appearance")]
		[Hookable(true)]
		[Recordable(true), InvalidateOnChanged(true)]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		public new string Text
		{
			get { return base.Text; }
			set
			{
				// Hides the base Text to add designer attributes. Events fire and the drawing is
				// invalidated only when the value really changes. DrawShape writes this text
				// inside the block when drawAsBlock is set.
				if (base.Text != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		[CycadElement]
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		public bool DrawAsBlock
		{
			get { return drawAsBlock; }
			set
			{
				// Switches DrawShape between the plain labelled rectangle and the roll outline.
				// The change is recorded under the name "Draw As Block" and is saved by
				// SerializeObjectInfo.
				if (drawAsBlock != value)
				{
					RaisePropertyChangingEvent("Draw As Block");
					drawAsBlock = value;
					Invalidate();
					RaisePropertyChangedEvent("Draw As Block");
				}
			}
		}
		#endregion

		#region Data

		private bool drawAsBlock = false;

		private Style style = new Style();

		#endregion

		#region Properties: Undoable, Persistent and Selectable

		private string undoableProperty;

		[Category("Custom Properties")]
		[InvalidateOnChanged(true)]
		[Description("Gets or sets the NonUndoableProperty's value.")]
		public string UndoableProperty
		{
			get { return undoableProperty; }
			set
			{
				// Raises the change events but does not call Invalidate itself, unlike the
				// appearance properties below.
				if (undoableProperty != value)
				{
					RaisePropertyChangingEvent("UndoableProperty", false);
					undoableProperty = value;
					RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}

		#region Properties from the Custom2DElement

		/// <summary>
		/// Determines whether the element is visible(ShowStyle) or not.
		/// </summary>
		[MergableProperty(false)]
		[CycadElement]
		[Category("Appearance")]
		[Hookable(true)]
		[Recordable(true), InvalidateOnChanged(true)]
		[Description("Visibility")]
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

		/// <summary>
		/// The style.
		/// </summary>
		[CycadElement]
		[Category("Appearance")]
		[Description("Style")]
		public new Style Style
		{
			get { return base.Style; }
			set
			{
				// Compares through the Style property, which reads base.Style. It passes true as
				// the second argument of the change events, where Size and Opacity pass false.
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
		/// The size.
		/// </summary>
		[CycadElement]
		[Category("Appearance")]
		[Description("Size")]
		public new IxdaLio.CycadDOM.Geometry2D.Size2D Size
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

		/// <summary>
		/// The opacity.
		/// </summary>
		[CycadElement]
		[Category("Appearance")]
		[Description("Opacity")]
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

		/// <summary>
		/// The pinpoint.
		/// </summary>
		[CycadElement]
		[Category("Appearance")]
		[Description("Pinpoint")]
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

		/// <summary>
		/// The connection points.
		/// </summary>
		[CycadElement]
		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		public new ConnectionPointCollection ConnectionPoints
		{
			// This property has no setter; the three default points are added in OnAddToDiagram.
			get { return base.ConnectionPoints; }
		}
		#endregion

        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                // Raises the change events on every assignment, even when the value is unchanged,
                // unlike most setters in this class.
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

		private int numberOf = 1;

		#region Implementation for the IDesignPoint

		private IxdaLio.CycadDOM.ConnectionPointCollection designPoints;
		[Browsable(false)]
		public IxdaLio.CycadDOM.ConnectionPointCollection DesignPoints
		{
			get { return designPoints; }
			set
			{
				// Replaces the collection without raising any change events.
				if (designPoints != value)
					designPoints = value;
			}
		}

		/// <summary>
		/// The inlet and outlet sit at the centre of the left and right edges. OnAddToDiagram adds
		/// them, together with designpt, when the element has no connection points yet.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input,
																ElementPointPositionType.CenterLeft,
																"Inlet");

		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output,
																ElementPointPositionType.CenterRight,
																"Outlet");

		/// <summary>
		/// An input-type point at the element's centre. OnAddToDiagram gives it this element's
		/// components list and adds it to the connection points.
		/// </summary>
		private DorvoTec.DesignPoint designpt = new DesignPoint(ConnectionPointType.Input,
																				ElementPointPositionType.Center,
																				"Design Point");
		[Browsable(false)]
		public DorvoTec.DesignPoint DesignPoint
		{
			get { return designpt; }
			set
			{
				if (designpt != value)
					designpt = value;
			}
		}

		#endregion

		#region IProcessUnit Implementation

		/// <summary>
		/// OnAddToDiagram hands this same list object to designpt. Replacing the list through the
		/// setter afterwards leaves designpt holding the earlier list until the element is added
		/// again.
		/// </summary>
		private ArrayList componentsList = new ArrayList();

		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get { return componentsList; }
			set { componentsList = value; }
		}

		private ArrayList selectedList = new ArrayList();

		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				if (selectedList != null)
					return selectedList;
				else
					return null;
			}
			set
			{
				if (selectedList != value)
				{
					RaisePropertyChangingEvent("Selected", true);
					selectedList = value;
					RaisePropertyChangedEvent("Selected", true);
				}
			}
		}

        bool active = true;
		/// <summary>
		/// Eval unit
		/// </summary>
		[CycadElement]
		[Category("Calculation")]
		[Description("Set whether the unit is to be calculated.")]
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

		/// <summary>
		/// Stays at minus one until a value is assigned. The setter raises no change events.
		/// </summary>
		private int processUnitID = -1;

		[CycadElement]
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		public int ProcessUnitID
		{
			get { return processUnitID; }
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		private string processType = "";

		[CycadElement]
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		public string ProcessType
		{
			get
			{
				// Takes the second dot-separated piece of ToString(), so a string "A.B.C" gives
				// "B". The result also overwrites the processType field on each read, so a value
				// stored through the setter is replaced the next time the getter runs.
				string fullName = this.ToString();
				string[] text = new string[] { "", "" };
				text = fullName.Split(new char[] { '.' });
				processType = text[1];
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

		private string equipmentTag = "";

		[CycadElement]
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get { return equipmentTag; }
			set
			{
				if (equipmentTag != value)
				{
					// Invalidates because DrawText draws this tag on the diagram.
					equipmentTag = value;
					this.Invalidate();
				}
			}
		}

		private string equipmentDescription = "";

		[CycadElement]
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentDescription
		{
			get { return equipmentDescription; }
			set
			{
				if (equipmentDescription != value)
				{
					equipmentDescription = value;
					this.Invalidate();
				}
			}
		}

		private string equipmentType = "";

		[CycadElement]
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get { return equipmentType; }
			set
			{
				if (equipmentType != value)
				{
					equipmentType = value;
					this.Invalidate();
				}
			}
		}

        eReactorModel reactorModel = eReactorModel.None;

        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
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
		/// Held in the same coordinates as BoundingRectangle. This starting value is replaced when
		/// OnAddToDiagram places the tag.
		/// </summary>
		Point2D pTagControlPointLocation = new Point2D(0.5, 0.5);

		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		[ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get { return pTagControlPointLocation; }
			set
			{
				Point2D newValue = value;
				// Only the location is stored here. MoveElementPointCallback updates
				// pTagControlPointOffset before calling this setter, so later size or position
				// changes keep the dragged place.
				if (pTagControlPointLocation != newValue)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newValue;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// Created on the first BuildControlPoints call. The callbacks below recognise the tag
		/// point by comparing references with this field.
		/// </summary>
		ControlPoint pTagControlPoint = null;

		/// <summary>
		/// Builds the control points for this element instance.
		/// </summary>
		/// <returns>The element instance's control points.</returns>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection theControlPoints = base.BuildControlPoints();

			// The tag control point is made once and then reused. Later rebuilds rely on
			// base.BuildControlPoints for the remaining points and add this same one again.
			if (pTagControlPoint == null)
			{
				pTagControlPoint =
					new ControlPoint(ElementPointPositionType.CustomMove, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			theControlPoints.Add(pTagControlPoint);

			return theControlPoints;
		}

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Claims only the tag point; every other point is left to the base class.
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}

			return base.GetElementPointCallbackSupported(elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				// The tag point's position is the stored tag location, so the point follows
				// whenever that field is updated.
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		public override bool CanMoveElementPointCallback(ElementPoint elementPoint,
			ref Size2D offset, bool allowAdjustingOffset)
		{
			// Allows any point to move by the requested offset, leaving the offset unadjusted.
			return true;
		}

		/// <summary>
		/// The offset is stored relative to the bounding-box centre, from which
		/// OnSizePositionChanged places the tag again.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				// Example: with the centre at (50, 40) and the tag at (50, 70), dragging by (10,
				// 5) puts the tag at (60, 75) and the stored offset at (10, 35).
				Point2D p = EquipmentTagControlPoint;
				p.Offset(offset);
				pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = p;
			}
		}
		/// <summary>
		/// The tag's position relative to the bounding-box centre. OnAddToDiagram treats (0, 0) as
		/// a tag not yet placed.
		/// </summary>
		private Point2D pTagControlPointOffset = new Point2D();
 		protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document)
		{
			base.OnAddToDiagram(document);

			// designpt receives the element's current components list each time the element is
			// added.
			designpt.ComponentsList = componentsList;
			// Only an element with no connection points gets the three defaults. Adding an element
			// that already has points therefore does not add them a second time.
			if (ConnectionPoints.Count == 0)
			{
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(designpt);
            }

		    Point2D point = this.BoundingRectangle.Center;
		    // A tag not yet placed goes 1.5 times the half height (0.75 × height) below the
		    // centre, so a 20 mm tall unit has its tag 15 mm down. A placed tag keeps its offset.
		    if (pTagControlPointOffset == new Point2D())
		        pTagControlPointOffset.Y = this.BoundingRectangle.Height/2.0*1.5;
            // The tag location is the bounding-box centre shifted by the offset.
            point.Offset(pTagControlPointOffset);
			pTagControlPointLocation = point;
		}

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced with a fixed 2 by 2 inch size. Setting Size
            // re-enters this handler through the size change events.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // A 2 by 2 inch element at centre (3, 3) with offset (0, 1.5) has its tag at (3,
                // 4.5). After the element moves to centre (5, 3), the tag is at (5, 4.5).
                this.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inches),
                    new MeasurementUnit(2, MeasurementUnitType.Inches));
            }
		    // The tag follows the element by keeping its stored offset from the centre, so moving
		    // the unit carries the tag with it.
		    Point2D pos = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
		    pos.X += pTagControlPointOffset.X;
		    pos.Y += pTagControlPointOffset.Y;
            pTagControlPointLocation = pos;
            PositionConnectionPoints();
        }

        private void PositionConnectionPoints()
		{
		}

        #endregion

        #region IMixing Implementation

        eDesignMode designMode = eDesignMode.Individual;

		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get { return designMode; }
			set
			{
				if (designMode != value)
				{
					// Changing the design mode raises no events and does not invalidate.
					designMode = value;
				}
			}
		}

		EnergyLoss heatloss = new EnergyLoss();

		/// <summary>
		/// Filled only from files at exactly version 1.0.0.1. It is neither written nor cloned, and
		/// the HeatLoss property returns the heatloss field instead.
		/// </summary>
		EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        /// <summary>
			/// Set the heat loss duty to or from the environment.
			/// </summary>
			#region Sets the heat lost or gained from the environment

        [CycadElement]
        [Category("Energy Balance")]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
			{
				get { return heatloss; }
				set
				{
					if (heatloss != value)
					{
						RaisePropertyChangingEvent("Heat Loss");
						heatloss = value;
						RaisePropertyChangedEvent("Heat Loss");
					}
				}
			}
			#endregion

			/// <summary>
			/// Set the shaft work done.
			/// </summary>
			#region Sets the duty on the shaft in the mixer
			Shaftwork shaftWork = new Shaftwork();
        [CycadElement]
        [Category("Energy Balance")]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
			{
				get { return shaftWork; }
				set
				{
					if (shaftWork != value)
					{
						RaisePropertyChangingEvent("Shaft Work");
						shaftWork = value;
						RaisePropertyChangedEvent("Shaft Work");
					}
				}
			}
			#endregion

		#endregion

		#region IReactor Implementation

		#region Sets/returns the Reactions entered for the CSTR reactor
		[XmlIgnore]
		[CycadElement]
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			// Always returns the fixed text "Reactions". The reaction data itself is held in
			// reactionExtList.
			get { return reactions; }
		}
		private string reactions = "Reactions";

		ReactionExtList reactionExtList = new ReactionExtList();

		[Browsable(false)]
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
					RaisePropertyChangingEvent("Reactions", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("Reactions", true);
				}
			}
		}

		ArrayList reactionList = new ArrayList();

        /// <summary>
        /// Each item is a BreakageAndSelectionFunction carrying its own Component name.
        /// XmlProcessUnit writes these items when the milling model is Breakage.
        /// </summary>
        ArrayList breakageFunctions = new ArrayList();
        [Browsable(false)]
        public ArrayList BreakageFunctions
        {
            get
            {
                if (breakageFunctions != null)
                    return breakageFunctions;
                else
                    return null;
            }
            set
            {
                if (breakageFunctions != value)
                {
                    RaisePropertyChangingEvent("Breakage Functions", true);
                    breakageFunctions = value;
                    RaisePropertyChangedEvent("Breakage Functions", true);
                }
            }
        }

        /// <summary>
        /// A single function for the whole feed. XmlProcessUnit writes it under the component name
        /// "Overall" when the model is BreakageOverall.
        /// </summary>
        BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();
        [Browsable(false)]
        public BreakageAndSelectionFunction BreakageOverall
        {
            get
            {
                if (breakageOverall != null)
                    return breakageOverall;
                else
                    return null;
            }
            set
            {
                if (breakageOverall != value)
                {
                    RaisePropertyChangingEvent("Breakage Overall", true);
                    breakageOverall = value;
                    RaisePropertyChangedEvent("Breakage Overall", true);
                }
            }
        }

        GradationCurves gradationCurves = new GradationCurves();
        [Browsable(false)]
        public GradationCurves GradationCurves
        {
            get { return gradationCurves; }
            set
            {
                if (gradationCurves != value)
                {
                    RaisePropertyChangingEvent("GradationCurves");
                    gradationCurves = value;
                    RaisePropertyChangedEvent("GradationCurves");
                }
            }
        }
        #endregion
        #endregion

        #region Parameters parameter for millers
        [XmlIgnore]
        [CycadElement]
        [Category("Calculation")]
        [Description("Edit parameters.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor))]
        public string Parameters
        {
            // Holds the fixed text "Parameters" unless assigned; the setter raises no events and
            // nothing here saves the value.
            get { return parameters; }
            set { parameters = value; }
        }
        private string parameters = "Parameters";
        #endregion

        #region Sets the Mill selction and breakage model
        eMillingModel millingModel = eMillingModel.None;
        [CycadElement]
        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the thickener.")]
        public eMillingModel Model
        {
            get { return millingModel; }
            set
            {
                if (millingModel != value)
                {
                    RaisePropertyChangingEvent("Model");
                    millingModel = value;
                    RaisePropertyChangedEvent("Model");
                }
            }
        }

        #region IMill
        /// <summary>
        /// Explicit IMill members. The model is read straight from millingModel.
        /// </summary>
        eMillingModel IMill.MillingModel { get { return millingModel; } }
        /// <summary>
        /// The getter builds a fresh BreakageAndSelectionList from the two fields on every call.
        /// The setter copies the given functions into a new ArrayList and takes the overall
        /// function as it is, without the change events that the BreakageFunctions and
        /// BreakageOverall setters raise.
        /// </summary>
        BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
        #endregion
        #endregion

        #region Sets the Mill load - used for Grinding models
        MassAndUnit millload = new MassAndUnit();
        [CycadElement]
        [Category("Calculation")]
        [Description("Set the load of the mill in tonnage of solids excluding media such as balls.")]
        public MassAndUnit MillLoad
        {
            get { return millload; }
            set
            {
                if (millload != value)
                {
                    RaisePropertyChangingEvent("Mill Load");
                    millload = value;
                    RaisePropertyChangedEvent("Mill Load");
                }
            }
        }
        #endregion

        #region Sets the Volume of the CSTR

        VolumeAndUnit volume = new VolumeAndUnit();

        PowerAndUnit motorPower = new PowerAndUnit();

			[CycadElement]
			[Category("Calculation")]
			[Hookable(true)]
			[Recordable(true), InvalidateOnChanged(true)]
			[Description("HighPressureGrindingRoll Volume")]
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
		#endregion
		/// <summary>
		///		Sets/returns the Material of Construction of the CSTR
		/// </summary>
		#region Sets/returns the Material of Construction of the CSTR

		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.CarbonSteel;

		[CycadElement]
		[Category("Vessel")]
		[Hookable(true)]
		[Recordable(true), InvalidateOnChanged(true)]
		[Description("HighPressureGrindingRoll vessel materials of construction")]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return materialsOfConstruction; }
			set
			{
				if (materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("Material", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("Material", true);
				}
			}
		}
		#endregion
		/// <summary>
		///		Sets/returns the Temperature at which the CSTR operates
		/// </summary>
		#region Sets/returns the Temperature at which the CSTR operates

		TemperatureAndUnit temperature = new TemperatureAndUnit();

		[CycadElement]
		[Category("Operating Conditions")]
		[Hookable(true)]
		[Recordable(true), InvalidateOnChanged(true)]
		[Description("HighPressureGrindingRoll Temperature")]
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
		#endregion
		/// <summary>
		///		Sets/returns the Pressure at which the CSTR operates
		/// </summary>
		#region Sets/returns the Pressure at which the CSTR operates
		PressureAndUnit pressure = new PressureAndUnit();

		[CycadElement]
		[Category("Operating Conditions")]
		[Hookable(true)]
		[Recordable(true), InvalidateOnChanged(true)]
		[Description("HighPressureGrindingRoll Pressure")]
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
		#endregion

        #region Sets/returns the type of Energy Balance calculation used for the CSTR

        /// <summary>
        /// Defaults to adiabatic. XmlProcessUnit writes it twice: in the main parameter list and
        /// again in the energy balance list.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.Adiabatic;

				[CycadElement]
				[Category("Energy Balance")]
				public eEnergyBalance EnergyBalance
				{
					get { return energyBalance; }
					set
					{
						if (energyBalance != value)
						{
							RaisePropertyChangingEvent("Energy Balance");
							energyBalance = value;
							RaisePropertyChangedEvent("Energy Balance");
						}
					}
				}
		#endregion

        /// <summary>
        /// Written to XML by passing this value and the parameter list node to XmlWriteEvaporation
        /// on a separate, newly made EvaporationRateAndUnit.
        /// </summary>
        EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();

        /// <summary>
        /// Set the amount of evaporative cooling.
        /// </summary>
        #region Sets/returns the amount of evaportive cooling occurring in the reactor
        [CycadElement]
		[Category("Calculation")]
        [Description("Set the rate of evaporation of solution from the mill.")]
        public EvaporationRateAndUnit EvaporationRate
		{
			get { return evaporationRate; }
			set
			{
				if (evaporationRate != value)
				{
					RaisePropertyChangingEvent("Evaporation Rate");
					evaporationRate = value;
					RaisePropertyChangedEvent("Evaporation Rate");
				}
			}
		}

        /// <summary>
        /// The duty appears in the energy balance XML and in the last cell of the EquipmentList
        /// row.
        /// </summary>
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

        HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        #endregion
        #region Sets the duty required for the CSTR
        [CycadElement]
        [Category("Energy Balance")]
        public EnergyRateAndUnit HeatTransferDuty
				{
					get { return heatTransferDuty; }
					set
					{
						if (heatTransferDuty != value)
						{
							RaisePropertyChangingEvent("Heat Transfer Duty");
							heatTransferDuty = value;
							RaisePropertyChangedEvent("Heat Transfer Duty");
						}
					}
				}
        #endregion
        #region ReactionSingle part

        /// <summary>
        /// Null until set. This class does not save, clone or write it to XML.
        /// </summary>
        Reaction reactionSingle = null;
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get
            {
                return reactionSingle;
            }
            set
            {
                 reactionSingle = value;
            }
        }
		#endregion

        #endregion

        #region Drawing the CSTR vessel
        /// <summary>
        /// Draws the unit depending on the drawing mode
        /// </summary>
        /// <param name="engine"></param>
        protected override void DrawShape(IRenderEngine engine)
        {           
            // Block mode fills and outlines the bounding rectangle and writes Text inside it. The
            // other mode builds the roll outline from the corners and edge midpoints gathered
            // below.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawString(engine, Text, BoundingRectangle);
            }
            else
            {  
                #region define POINTS
                Point2D p1 = new Point2D();
                Point2D tl = new Point2D();
                tl.Y = BoundingRectangle.Top;
                tl.X = BoundingRectangle.Left;
                p1 = tl;
                Point2D p2 = new Point2D();
                Point2D tr = new Point2D();
                tr.Y = BoundingRectangle.Top;
                tr.X = BoundingRectangle.Right;
                p2 = tr;
                Point2D p3 = new Point2D();
                Point2D bl = new Point2D();
                bl.Y = BoundingRectangle.Bottom;
                bl.X = BoundingRectangle.Left;
                p3 = bl;
                Point2D p4 = new Point2D();
                Point2D br = new Point2D();
                br.Y = BoundingRectangle.Bottom;
                br.X = BoundingRectangle.Right;
                p4 = br;
                Point2D p5 = new Point2D();
                Point2D r = new Point2D();
                r.Y = BoundingRectangle.Center.Y;
                r.X = BoundingRectangle.Right;
                p5 = r;
                Point2D p6 = new Point2D();
                Point2D l = new Point2D();
                l.Y = BoundingRectangle.Center.Y;
                l.X = BoundingRectangle.Left;
                p6 = l;
                #endregion

                MeasurementUnit dr = new MeasurementUnit();
                dr = BoundingRectangle.Right - BoundingRectangle.Left;
                MeasurementUnit db = new MeasurementUnit();
                db = BoundingRectangle.Bottom - BoundingRectangle.Top;
                MeasurementUnit rimThickness = new MeasurementUnit();
                // Rim thickness is 5 % of the width, and the rim height (dr * 0.2) is 20 % of the
                // width as well, not of the height. For a 100 by 80 box, each rim is 5 wide and 20
                // tall, centred on the middle of the left or right edge.
                rimThickness = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;

                Rectangle2D rimLeft = new Rectangle2D(p6.X, p6.Y - dr * 0.2 / 2, rimThickness, dr * 0.2);
                Rendering.FillRectangle(engine, rimLeft);
                Rendering.DrawRectangle(engine, rimLeft);

                Rectangle2D rimRight = new Rectangle2D(p5.X - rimThickness, p5.Y - dr * 0.2 / 2, rimThickness, dr * 0.2);
                Rendering.FillRectangle(engine, rimRight);
                Rendering.DrawRectangle(engine, rimRight);

                Point2D p7 = new Point2D();
                Point2D p8 = new Point2D();
                // The seven lines trace the body between the rims and are each built from p7 and
                // p8 as set just before. For a 100 by 80 box at the origin, they pass (95,30),
                // (90,0), (10,0), (5,30), then (5,50), (10,80), (90,80), (95,50), and close back
                // to (95,30) along the right rim.
                p7.Y = p5.Y - dr * 0.2 / 2;
                p7.X = p5.X - rimThickness;
                p8.Y = p2.Y;
                p8.X = p2.X - 2 * rimThickness;
                Line line1 = new Line(p7, p8);

                p7.Y = p2.Y;
                p7.X = p2.X - 2 * rimThickness;
                p8.Y = p1.Y;
                p8.X = p1.X + 2 * rimThickness;
                Line line2 = new Line(p7, p8);

                p7.Y = p1.Y;
                p7.X = p1.X + 2 * rimThickness;
                p8.Y = p6.Y - dr * 0.2 / 2;
                p8.X = p6.X + rimThickness;
                Line line3 = new Line(p7, p8);

                p7.Y = p6.Y + dr * 0.2 / 2;
                p7.X = p6.X + rimThickness;
                p8.Y = p3.Y;
                p8.X = p3.X + 2 * rimThickness;
                Line line4 = new Line(p7, p8);

                p7.Y = p3.Y;
                p7.X = p3.X + 2 * rimThickness;
                p8.Y = p3.Y;
                p8.X = p4.X - 2 * rimThickness;
                Line line5 = new Line(p7, p8);

                p7.Y = p3.Y;
                p7.X = p4.X - 2 * rimThickness;
                p8.Y = p5.Y + dr * 0.2 / 2;
                p8.X = p4.X - rimThickness;
                Line line6 = new Line(p7, p8);

                p7.Y = p5.Y + dr * 0.2 / 2;
                p7.X = p4.X - rimThickness;
                p8.Y = p5.Y - dr * 0.2 / 2;
                p8.X = p4.X - rimThickness;
                Line line7 = new Line(p7, p8);

                // The lines are appended in path order, and the last one closes the figure so it
                // is filled as one shape.
                Polyspline figure = new Polyspline();
                figure.AddToTail(line1);
                figure.AddToTail(line2);
                figure.AddToTail(line3);
                figure.AddToTail(line4);
                figure.AddToTail(line5);
                figure.AddToTail(line6);
                figure.CloseFigure(line7);
                Rendering.FillGeometryPrimitive(engine, figure);                              
                Rendering.DrawGeometryPrimitive(engine, figure);

                // An upright bar three rim thicknesses in from the right edge. Its height,
                // db*0.2*5 + 2*rimThickness, equals the full height plus one rim thickness above
                // and one below. For the 100 by 80 box, it spans x 85 to 90 and y -5 to 85.
                Rectangle2D arrowRect = new Rectangle2D(p5.X - 3 * rimThickness, p2.Y - rimThickness, rimThickness, db * 0.2 * 5 + 2 * rimThickness);
                Rendering.FillRectangle(engine, arrowRect);
                Rendering.DrawRectangle(engine, arrowRect);
            }
        }

        protected override void DrawText(IRenderEngine engine)
        {
				base.DrawText(engine);
					// The tag is drawn only when it is neither empty nor a single space. Other
					// whitespace still goes through RotateTag.
					if (equipmentTag != "" && equipmentTag != " ")
					{
						RotateTag(engine);
					}
				}

        private void RotateTag(IRenderEngine engine)
				{
					// Uses a temporary style with near alignment, a thin outline, and this
					// element's font name, size and style. Both the style and the font are
					// disposed when drawing ends.
					using (Style pathStyle = new Style())
					{
						pathStyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Near;
						pathStyle.TextProperties.HorizontalAlignment =  System.Drawing.StringAlignment.Near;
						pathStyle.OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;

						using (System.Drawing.Font f = new Font(Style.TextProperties.Font.Name,
							Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
						{
							pathStyle.TextProperties.Font = f;
							engine.Graphics.SetStyle(pathStyle);

							IRenderGraphics graphics = engine.Graphics;

							ParagraphText label = new ParagraphText("", Rectangle2D.Empty);
							label.Text = equipmentTag;

							Size2D labelSize = Rendering.MeasureString(engine, equipmentTag);
							// The label rectangle is centred on the tag location. A 30 by 10 label
							// at tag point (100, 200) spans (85, 195) to (115, 205).
							label.BoundingRectangle = new Rectangle2D(
								EquipmentTagControlPoint.X - labelSize.Width / 2.0,
								EquipmentTagControlPoint.Y - labelSize.Height / 2.0,
								labelSize.Width,
								labelSize.Height
								);

							// The rotation is zero degrees about the label centre in page
							// coordinates, so the label stays level. The saved graphics state is
							// restored afterwards, so the transform and the 0.5 mm line weight do
							// not carry into later drawing.
							Angle rotateAngle = new Angle(0.0, AngleUnitType.Degrees);
							IRenderGraphicsState graphicsState = graphics.SaveState();
							TransformOperationQueue queue = new TransformOperationQueue();
							Point2D rotateCenter = new Point2D();
							if (label != null)
							{
								rotateCenter = CoordinateConverter.WorldToPage(
									this, label.BoundingRectangle.Center);
							}
							if (label != null)
							{
								queue.Enqueue(new TransformRotate(rotateAngle, rotateCenter));
								graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
								graphics.OutlineProperties.Weight = new LineWeight(
									new MeasurementUnit(0.5, MeasurementUnitType.LengthMillimeter));
				
								// Fills the label text and outlines its rectangle, both converted
								// from world to page coordinates for this element.
								CoordinateConverter.WorldToPage(
																	 this, label).RenderFill(graphics);
								CoordinateConverter.WorldToPage(
									this, label.BoundingRectangle).RenderOutline(graphics);
								graphics.RestoreState(graphicsState);
							}
						}
					}
				}

        public void XmlProcessUnit(System.Xml.XmlNode node, System.Xml.XmlDocument doc)
		{
			// Builds a ParameterList element from node's owner document. It is appended to node
			// only at the end, after every section has been added to it.
			XmlElement startNode = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml ncx = new CycadXml();
			ncx.AppendXmlNode(startNode, "EquipmentTag", equipmentTag);
			ncx.AppendXmlNode(startNode, "Type", processType);
			ncx.AppendXmlParameterNode(startNode, "Volume", Volume.Volume, Volume.Unit);
			ncx.AppendXmlParameterNode(startNode, "Temperature", Temperature.Temperature, Temperature.Unit);
			ncx.AppendXmlParameterNode(startNode, "Pressure", Pressure.Pressure, Pressure.Unit);
			ncx.AppendXmlParameterNode(startNode, "Energy Balance", energyBalance.ToString(), "");
			ncx.AppendXmlParameterNode(startNode, "Milling Model", millingModel.ToString(), "");

			EvaporationRateAndUnit evaporationRateCreator = new EvaporationRateAndUnit();
			evaporationRateCreator.XmlWriteEvaporation(evaporationRate, startNode);

			// Write out parameters for the equipment section
			XmlElement equipmentNode = node.OwnerDocument.CreateElement("EquipmentParameterList");
			ncx.AppendXmlParameterNode(equipmentNode, "Mill Load", millload.Mass, millload.Unit);
			startNode.AppendChild(equipmentNode);

			// Write out parameters for the energy balance
			XmlElement energynode = startNode.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml cssx = new CycadXml();
			ncx.AppendXmlParameterNode(energynode, "Energy Balance", energyBalance.ToString(), "");
			ncx.AppendXmlParameterNode(energynode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
			EnergyLoss lossCreator = new EnergyLoss();
			lossCreator.XmlHeatLoss(heatloss, energynode);
			Shaftwork shaftCreator = new Shaftwork();
			shaftCreator.XmlShaftwork(shaftWork, energynode);
			startNode.AppendChild(energynode);

			// Write the breakage information for each components
			int branchCount = 0;
            XmlElement chemicalNode = startNode.OwnerDocument.CreateElement("BreakageParameterList");
            // Only the Breakage and BreakageOverall models produce a BreakageParameterList.
            // Breakage writes one Component node per function, named by that function;
            // BreakageOverall writes a single node named Overall. Any other model leaves the
            // section out.
            if (millingModel == eMillingModel.Breakage)
			{
                branchCount = 0;
                for (int i = 0; i < breakageFunctions.Count; i++)
                {
                    // Each function writes its function name and six parameters as unitless text
                    // values under its Component node.
                    XmlNode materialNode = ncx.AppendXmlNodeName(chemicalNode, "Component", ((BreakageAndSelectionFunction)breakageFunctions[i]).Component);
                    ncx.AppendXmlParameterNode(materialNode, "Function", ((BreakageAndSelectionFunction)breakageFunctions[i]).FunctionName.ToString(), "");
                    ncx.AppendXmlParameterNode(materialNode, "S1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterS.ToString(), "");
                    ncx.AppendXmlParameterNode(materialNode, "alpha", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterAlpha.ToString(), "");
                    ncx.AppendXmlParameterNode(materialNode, "K", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterK.ToString(), "");
                    ncx.AppendXmlParameterNode(materialNode, "n1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN1.ToString(), "");
                    ncx.AppendXmlParameterNode(materialNode, "n2", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN2.ToString(), "");
                    ncx.AppendXmlParameterNode(materialNode, "Minimum Size", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterMinimumSize.ToString(), "");
                }
                startNode.AppendChild(chemicalNode);
            }
            else if (millingModel == eMillingModel.BreakageOverall)
            {
                XmlNode materialNode = ncx.AppendXmlNodeName(chemicalNode, "Component", "Overall");
                ncx.AppendXmlParameterNode(materialNode, "Function", breakageOverall.FunctionName.ToString(), "");
                ncx.AppendXmlParameterNode(materialNode, "S1", breakageOverall.ParameterS.ToString(), "");
                ncx.AppendXmlParameterNode(materialNode, "alpha", breakageOverall.ParameterAlpha.ToString(), "");
                ncx.AppendXmlParameterNode(materialNode, "K", breakageOverall.ParameterK.ToString(), "");
                ncx.AppendXmlParameterNode(materialNode, "n1", breakageOverall.ParameterN1.ToString(), "");
                ncx.AppendXmlParameterNode(materialNode, "n2", breakageOverall.ParameterN2.ToString(), "");
                ncx.AppendXmlParameterNode(materialNode, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString(), "");
                startNode.AppendChild(chemicalNode);
            }
            // Reactions are written last into the same parameter list, after the breakage section
            // when there is one.
            reactionExtList.XmlWriteReactions(startNode);
			node.AppendChild(startNode);
			
		}

		/// <summary>
		/// Fills one spreadsheet row starting one column right of col, and returns row unchanged.
		/// With col 0, the type goes in column 1 and column 2 is left untouched. Then come
		/// temperature 3, pressure 4, volume flow 5, design volume 6, material 7, mass in 8, mass
		/// out 9, out minus in 10, and heat duty 11.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int theCol = col;
			int theRow = row;
			theCol++;
			// An empty equipment type is replaced by the current processType field and stored.
			// Later rows and saves therefore see that value.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[theRow, theCol].Text = equipmentType;
			theCol++;
			theCol++;
			shv.Cells[theRow, theCol].Text = Temperature.Temperature + ", " + Temperature.Unit;
			theCol++;
			shv.Cells[theRow, theCol].Text = Pressure.Pressure + ", " + Pressure.Unit;
			theCol++;
			shv.Cells[theRow, theCol].Text = VolumeToUnit();
			theCol++;
			shv.Cells[theRow, theCol].Text = VolumeDesignToUnit();
			theCol++;
			shv.Cells[theRow, theCol].Text = MaterialsOfConstruction.ToString();

			double flow1 = 0.0;
			double flow2 = 0.0;
			// The three mass cells use a number cell type with four decimal places. For 12.5 in
			// and 12.0 out, the difference cell shows -0.5000.
			NumberCellType currencyType = new NumberCellType();
			currencyType.DecimalPlaces = 4;

			theCol++;
			flow1 = MassToUnit();
			shv.Cells[theRow, theCol].Value = MassToUnit();
			shv.Cells[theRow, theCol].CellType = currencyType;
			theCol++;
			flow2 = MassFromUnit();
			shv.Cells[theRow, theCol].Value = flow2;
			shv.Cells[theRow, theCol].CellType = currencyType;
			theCol++;
			shv.Cells[theRow, theCol].Value = flow2 - flow1;
			shv.Cells[theRow, theCol].CellType = currencyType;
			theCol++;
			shv.Cells[theRow, theCol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			return theRow;
		}

		private double MassToUnit()
		{
			// Each call makes a new MassAndEnergyFlowsProcessUnit and asks it for this element's
			// value. The mass-from helper below works the same way.
			MassAndEnergyFlowsProcessUnit theFlows = new MassAndEnergyFlowsProcessUnit();
			return theFlows.MassToUnit(this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit theFlows = new MassAndEnergyFlowsProcessUnit();
			return theFlows.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
            MassAndEnergyFlowsProcessUnit theFlows = new MassAndEnergyFlowsProcessUnit();
            int number = 2;
            // Builds the format "{0:f2}", so a flow of 3.14159 becomes "3.14", followed by ", "
            // and the stream volume unit name.
            string vFlowSf = "{0:f" + number + "}";
            double volumeFlow = theFlows.VolumeToUnit(this);
            string name = theFlows.ProcessStreamVolumeUnits();
            return string.Format(vFlowSf, volumeFlow) + ", " + name;
		}

		private string VolumeDesignToUnit()
		{
            // Same two-decimal formatting as VolumeToUnit, applied to the design volume flow.
            MassAndEnergyFlowsProcessUnit theFlows = new MassAndEnergyFlowsProcessUnit();
            int number = 2;
            string vFlowSf = "{0:f" + number + "}";
            double volumeFlow = theFlows.VolumeDesignToUnit(this);
            string name = theFlows.ProcessStreamVolumeUnits();
            return string.Format(vFlowSf, volumeFlow) + ", " + name;
		}

		public int ProcessDesignCriteria(int Row, SheetView pdc)
		{
            // Writes nothing to the sheet and returns the next row number.
            return Row + 1;
 		}

		/// <summary>
		/// Override to signify that text editing should allow to be performed by the user.
		/// </summary>
		/// <returns>True if text editing is allowed.</returns>
		public override bool CanEditText()
		{
			// Always returns false.
			return false;
		}
		#endregion
	}
}
