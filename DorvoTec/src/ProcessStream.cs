/*
 * Models one process stream on a flowsheet as a routed connector. It draws its route with its own
 * arrowheads, a tag box placed along the route and an optional table of stream data. It also holds
 * the mass-balance data, the control settings and two extra connection points, a data point and a
 * design point, that design elements attach to. The tag's place is kept as a distance along the
 * route in distanceFromStart: GetCustomElementPointLocation turns that distance into a point,
 * InitializeRelativeDistance turns a point back into a distance, and dragging, rerouting,
 * transforms, drawing and saving all go through this pair. Tag text, description and display flags
 * are held both in fields and in the ProcessStreamTagAndPosition object, and the property getters
 * copy from the object into the fields. SerializeObjectInfo and DeserializeObjectInfo must keep
 * the same item order, and reading gates each later item on the archived version.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using System.Xml.Serialization;
using System.Xml;

namespace DorvoTec
{
	/// <summary>
	/// RoutingConnector object class that represents a process stream class.
	/// </summary>
	[CustomElementType("ProcessStream", "Jordan", "Old Library")]
	[Description("ProcessStream")]
	[CycadElement("Process Stream")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
	public class ProcessStream : RoutingConnector, IDataPointContainer, IProcessStream
	{
        /// <summary>
        /// Created once by BuildControlPoints and then reused; the element-point callbacks
        /// recognise the tag handle by comparing against this reference.
        /// </summary>
        private ControlPoint processStreamTagControlPoint;
        /// <summary>
        /// Absolute position of the tag, used as a cache of distanceFromStart. It is refreshed by
        /// GetCustomElementPointLocation in the property getter, before saving, after transforms
        /// and during drags.
        /// </summary>
        private Point2D processStreamTagControlPointLocation;
        /// <summary>
        /// False until the first location callback for the tag handle. That first call turns the
        /// stored point into a distance, and every later call goes the other way (see
        /// GetElementPointLocationCallback).
        /// </summary>
        private bool loading;
        private bool setFlow;
        private ProcessStreamTagAndPosition processStreamTagAndPosition;
        private ConnectionPointCollection dataPoints;
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Remembered when this stream's input end plugs into a feed or previous-page flag, so that
        /// plugging the output end into equipment can later name that flag.
        /// </summary>
        private Element plugpointStartOwner;
        /// <summary>
        /// Distance of the tag from the route's start. GetCustomElementPointLocation clamps it to
        /// the route length each time it turns it into a point, keeping 0.5 in off the ends when
        /// MoveTagToEnd is set.
        /// </summary>
        public MeasurementUnit distanceFromStart = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
        /// <summary>
        /// "000" marks a tag that was never set; the ProcessStreamTagAndPosition getter copies this
        /// field into the tag object only while the object still holds "000".
        /// </summary>
        private string processStreamTag = "000";
        private string processStreamDescription = "";
        private int processStreamNumber = -1;
        private int processStreamID = -1;
        private eProcessStreamType processStreamType = eProcessStreamType.Standard;
        public TimeAndUnit endTime = new TimeAndUnit();
        /// <summary>
        /// Archived and copied on clone; OnAddToDiagram clears it the first time the stream joins a
        /// diagram.
        /// </summary>
        private bool firstTimeCreation = true;
        private string connectionTag = "";
        private bool displayOnFlowsheetTable = true;
        private bool displayTag = true;
        private string dataAndDesignPoints = "Points";
        private string flowTag = "";
        private string temperatureTag = "";
        private string pressureTag = "";
        /// <summary>
        /// Scratch lists refilled on every DrawUnderCarriage call: pts holds the start, routing and
        /// end points, and lines holds one LinePoints entry per segment.
        /// </summary>
        private Point2DCollection pts = new Point2DCollection();
        private ArrayList lines = new ArrayList();
        /// <summary>
        /// Scratch direction of the segment being examined in DrawUnderCarriage; after a draw it
        /// holds the direction of the last segment.
        /// </summary>
        private eRoutingCompass compass = eRoutingCompass.Right;
        private MassBalanceStream mbStream = new MassBalanceStream();
        private DataPoint datapt = new DataPoint(ConnectionPointType.Input, ElementPointPositionType.Custom, "Data Point");
        private ArrayList componentsList = new ArrayList();
        private ArrayList ionicList = new ArrayList();
        private StreamGridExtended streamGrid = new StreamGridExtended();
        private static int decimals = 4;
        /// <summary>
        /// Built from decimals when the instance is created, so it is "{0:f4}" and 12.3 formats as
        /// "12.3000".
        /// </summary>
        private string precision = "{0:f" + decimals.ToString() + "}";
        /// <summary>
        /// Unlike the data point, this starts at the West position; PositionDesignerPoints later
        /// switches both points to Custom.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Output, ElementPointPositionType.West, "Design Point");
        private ElementRectangle eleRectTag = new ElementRectangle();
        /// <summary>
        /// While true, assigning StreamParameters only stores the XML; while false, the setter also
        /// applies the XML to the tag object.
        /// </summary>
        private bool fromUnit = true;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="start">Start point.</param>
		/// <param name="end">End point.</param>
		public ProcessStream(Point2D start, Point2D end)
			: base(start, end)
		{
			// Both public constructors set up the same points and tag object. This one also fixes
			// line routing, a 0.5 px outline, inch units and an 8 pt regular font, where the
			// parameterless one uses a 1 px outline and a 7 pt font.
			loading = false;

            processStreamTagAndPosition = new ProcessStreamTagAndPosition(this);
            streamGrid.Visible = false;

            Behavior.ConnectorRouting = ConnectorRouting.Lines;
            base.RerouteAutomatically = true;

            MeasurementUnit tempor = new MeasurementUnit(0.5, MeasurementUnitType.Pixel);
            base.Style.OutlineProperties.Weight = new LineWeight(tempor);
            this.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
            this.UnitType = MeasurementUnitType.Inch;
            Style.TextProperties.Font = new Font("Arial", 8, FontStyle.Regular);

			// The collection is new at this point, so the field-initialized data point is added,
			// after being given this stream as its owner.
			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0)
			{
                datapt.Owner = this;
				dataPoints.Add(datapt);
			}

			designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0)
			{
                designpt.Owner = this;
				designPoints.Add(designpt);
			}
		}

        /// <summary>
		/// Constructor.
		/// </summary>
		public ProcessStream()
		{
            loading = false;

            processStreamTagAndPosition = new ProcessStreamTagAndPosition(this);
            streamGrid.Visible = false;

            MeasurementUnit tempor = new MeasurementUnit(1.0, MeasurementUnitType.Pixel);
			base.Style.OutlineProperties.Weight = new LineWeight(tempor);
            this.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
			Style.TextProperties.Font = new Font("Segoe UI", 7, FontStyle.Regular);

			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0)
			{
                // Here the points are added without an owner being set, unlike in the (start, end)
                // constructor.
                dataPoints.Add(datapt);
			}

			designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
            base.RerouteAutomatically = true;
        }

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected ProcessStream(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Everything after the base data is positional: DeserializeObjectInfo reads the same
			// items in this order. A new item therefore belongs at the end, with a raised version
			// number and a matching version test on the read side.
			base.SerializeObjectInfo(archive);

			// version
            archive.WriteVersion(2, 0, 0, 18);

			archive.Write(processStreamTag);
			archive.Write(processStreamDescription);
			archive.Write(processStreamNumber);
			archive.Write(processStreamID);
			// The cached tag point may be stale, so it is rebuilt from distanceFromStart before
			// writing; loading later turns it back into a distance.
			processStreamTagControlPointLocation = this.GetCustomElementPointLocation();
			DomSerializationHelper.WritePoint2D(archive, processStreamTagControlPointLocation);
			archive.Write(firstTimeCreation);

			archive.WriteObject(mbStream);

			// Each point list is written as a count followed by that many objects, and a null
			// collection is written as a count of 0.
			if (dataPoints == null) { archive.Write(0); }
			else
			{
                archive.Write(dataPoints.Count);
				for (int i = 0; i < dataPoints.Count; i++)
				{
					archive.WriteObject(dataPoints[i]);
				}
			}

			// The current data point is written once more on its own, after the list, so loading
			// can restore the field even when it is not the last list entry.
			archive.WriteObject(datapt);

			if (designPoints == null) { archive.Write(0); }
			else
			{
                archive.Write(designPoints.Count);
				for (int i = 0; i < designPoints.Count; i++)
				{
					archive.WriteObject(designPoints[i]);
				}
			}

			archive.WriteObject(designpt);

			// The SetFlow property exposes setDynamicFlow, which is written further down; this
			// boolean is only stored here and read back.
			archive.Write(setFlow);		
			archive.Write(setTemperature);
			archive.Write(setPressure);

			archive.Write(designFactor);
			archive.Write(displayOnFlowsheetTable);
			archive.Write(displayTag);
            archive.WriteObject(setDynamicFlow);
            archive.WriteObject(userVariablesList);
            archive.WriteObject(setFixedDensity);
			archive.Write(flowTag);
			archive.Write(temperatureTag);
			archive.Write(pressureTag);
            archive.WriteObject(setStreamCalculationDirection);

            archive.WriteObject(processStreamTagAndPosition);

            archive.Write((short)processStreamType);

            archive.WriteObject(streamGrid);
            // The owner is set after writing, so once a save has run the grid points at this
            // stream, even for a grid assigned through the StreamGrid setter.
            streamGrid.Owner = this;

		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int v = archive.ReadVersion(2, 0, 0, 18);

			processStreamTag = archive.ReadString();
			processStreamDescription = archive.ReadString();
			processStreamNumber = archive.ReadInt32();
			processStreamID = archive.ReadInt32();
            processStreamTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			firstTimeCreation = archive.ReadBoolean();

            // The as cast leaves mbStream null if the archived object is of another type; the
            // calculated property getters test for that case.
            mbStream = archive.ReadObject() as MassBalanceStream;

			int count = 0;
            count = archive.ReadInt32();
			// A collection is created only for a positive count, so a stream saved with a null or
			// empty collection comes back with dataPoints still null.
			if (dataPoints == null && count > 0) dataPoints = new ConnectionPointCollection(this);
			if (dataPoints != null)
			{
				for (int i = 0; i < count; i++)
				{
					// Entries that do not read back as a DataPoint are skipped, so the list can
					// end up shorter than the count.
					datapt = archive.ReadObject() as DataPoint;
					if (datapt != null)
						dataPoints.Add(datapt);
				}
			}

            // The separately written point then becomes the field, replacing whichever list entry
            // the loop left in datapt.
            datapt = archive.ReadObject() as DataPoint;
            if (datapt != null)
                this.ConnectionPoints.Contains(datapt);

			count = 0;
            count = archive.ReadInt32();
			if (designPoints == null && count > 0) designPoints = new ConnectionPointCollection(this);
            if (designPoints != null)
            {
			    for (int i = 0; i < count; i++)
			    {
				    designpt = archive.ReadObject() as DesignPoint;
                    if (designpt != null)
					    designPoints.Add(designpt);
			    }
            }

            designpt = archive.ReadObject() as DesignPoint;
            if (designpt != null)
                this.ConnectionPoints.Contains(designpt);

			setFlow = archive.ReadBoolean();
			setTemperature = archive.ReadBoolean();
			setPressure = archive.ReadBoolean();

            if (v > DottedVersion.BuildVersion(1,0,0,0) && v < DottedVersion.BuildVersion(1,0,0,2))
            {
                archive.ReadString(); // setComponentFlowrate
                archive.ReadString(); // setComponentTotalMass
                archive.ReadString(); // setComonentMassSolids
                archive.ReadString(); // setComponentMassLiquids
                archive.ReadString(); // setComponentMassGases
            }
            if (v > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                designFactor = archive.ReadDouble();
            }
            if (v > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                displayOnFlowsheetTable = archive.ReadBoolean();
            }
            if (v > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                displayTag = archive.ReadBoolean();
            }
            if (v > DottedVersion.BuildVersion(1, 0, 0,5))
            {
                setDynamicFlow = archive.ReadObject() as SetDynamicFlow;
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 6))
            {
                userVariablesList = archive.ReadObject() as UserVariablesList;
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 7))
            {
                setFixedDensity = archive.ReadObject() as SetFixedDensity;
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                flowTag = archive.ReadString();
                temperatureTag = archive.ReadString();
                pressureTag = archive.ReadString();
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 9))
            {
                setStreamCalculationDirection = archive.ReadObject() as SetStreamCalculationDirection;
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 10))
            {
                processStreamTagAndPosition = archive.ReadObject() as ProcessStreamTagAndPosition;
                processStreamTagAndPosition.Owner = this;
                processStreamTag = processStreamTagAndPosition.ProcessStreamTag;
                displayOnFlowsheetTable = processStreamTagAndPosition.DisplayOnFlowsheetTable;
                displayTag = processStreamTagAndPosition.DisplayTag;
                processStreamDescription = processStreamTagAndPosition.ProcessStreamDescription;
            }
            else
            {
                // Older files have no tag object, so one is made or re-owned and filled from the
                // separate fields read earlier. This keeps the object in step with the fields for
                // the properties that read through it.
                if (processStreamTagAndPosition == null)
                    processStreamTagAndPosition = new ProcessStreamTagAndPosition(this);
                else
                    processStreamTagAndPosition.Owner = this;

                processStreamTagAndPosition.ProcessStreamTag = processStreamTag;
                processStreamTagAndPosition.ProcessStreamDescription = processStreamDescription;
                processStreamTagAndPosition.DisplayTag = displayTag;
                processStreamTagAndPosition.DisplayOnFlowsheetTable = displayOnFlowsheetTable;
                processStreamDescription = processStreamTagAndPosition.ProcessStreamDescription;
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 11))
            {
                processStreamType = (eProcessStreamType)((short)archive.ReadInt32());
            }
            if (v > DottedVersion.BuildVersion(2, 0, 0, 12))
            {
                streamGrid = archive.ReadObject() as StreamGridExtended;
            }
            else
            {
                streamGrid = new StreamGridExtended();
            }

            if (v > DottedVersion.BuildVersion(2, 0, 0, 13) && v < DottedVersion.BuildVersion(2, 0, 0, 17))
            {
                streamGrid.StreamGridStyle = archive.ReadObject() as ProcessStreamGridStyle;
                streamGrid.StreamGridStyle.Owner = this;
            }
            else if (v < DottedVersion.BuildVersion(2, 0, 0, 12) && streamGrid.StreamGridStyle == null)
            {
                streamGrid.StreamGridStyle = new ProcessStreamGridStyle(this);
            }

            if (v == DottedVersion.BuildVersion(2, 0, 0, 15))
            {
                archive.ReadString();
                string shape = archive.ReadString();
                if (shape == "SLABBY")
                {
                    MBStream.MaterialProperties.MaterialShape = eMaterialShape.Slabby;
                }
                else
                {
                    MBStream.MaterialProperties.MaterialShape = eMaterialShape.Cubical;
                }
                MBStream.MaterialProperties.BulkDensity = archive.ReadObject() as DensityAndUnit;
                MBStream.MaterialProperties.ClayPercent = archive.ReadObject() as ValueAndPercentage;
                // The five numbers are read as doubles and stored through their string properties,
                // so 12.5 is stored as "12.5", formatted with the current culture.
                double wrkIn = archive.ReadDouble();
                MBStream.MaterialProperties.CrusherWorkIndex.WorkIndex = wrkIn.ToString();
                wrkIn = archive.ReadDouble();
                MBStream.MaterialProperties.BondRodWorkIndex.WorkIndex = wrkIn.ToString();
                wrkIn = archive.ReadDouble();
                MBStream.MaterialProperties.BondBallWorkIndex.WorkIndex = wrkIn.ToString();
                wrkIn = archive.ReadDouble();
                MBStream.MaterialProperties.AbrasionIndex.AbrasionIndex = wrkIn.ToString();
                wrkIn = archive.ReadDouble();
                MBStream.MaterialProperties.UniaxialCompressiveStrength.Pressure = wrkIn.ToString();
            }
            // The unit type is forced after loading, whatever the file held; the selected state
            // read keeps its frame and ends and gets the properties, context menu and text.
            this.UnitType = MeasurementUnitType.Inch;
            this.Behavior.ShowInSelectedState |= ShowElementAttributes.GeneralProperties | ShowElementAttributes.ContextMenu | ShowElementAttributes.Text ;
            this.AssignPaternity();
            // The tag is kept as a distance along the route, which is not written: it is taken
            // back from the point read, before anything places the tag from the distance.
            this.InitializeRelativeDistance(processStreamTagControlPointLocation);
		}
        /// <summary>
        /// Called after loading and again when the stream joins a diagram, so the tag object and
        /// grid read from a file refer back to this stream.
        /// </summary>
        private void AssignPaternity()
        {
            processStreamTagAndPosition.Parent = this;
            // The grid's style shows and hides the grid through its owner, this stream.
            streamGrid.Owner = this;
        }
        /// <summary>
        /// Drops connection points that have no connections, but never touches the last two in the
        /// list. With four points of which the first two are free, both are removed: each removal
        /// steps i back, and the bound Count - 2 shrinks with the list.
        /// </summary>
        private void CheckDesignPoints()
		{
			if (this.ConnectionPoints.Count > 2)
			{
				for (int i = 0; i < this.ConnectionPoints.Count - 2; i++)
				{
					if (this.ConnectionPoints[i].ConnectionsCount == 0)
					{
						ConnectionPoints.RemoveAt(i);
						i--;
					}
				}
			}
		}
		
		/// <summary>
		/// Method for showing or hiding the designer point.
		/// </summary>
		/// <param name="value">Boolean indicating display in Flowsheet Designer</param>
		public void SetDesignerPointVisibility(Boolean value)
		{
            // Hiding is refused while either point has a connection, so both stay visible if the
            // data point or the design point is connected. Showing always makes both visible.
            // Nothing happens while either field is null.
            if (datapt != null && designpt != null)
            {
                if (!value)
                {
                    if (datapt.ConnectionsCount == 0 && designpt.ConnectionsCount == 0)
                    {
                        datapt.SetVisibility(false);
                        designpt.SetVisibility(false);
                    }
                    else
                    {
                        datapt.SetVisibility(true);
                        designpt.SetVisibility(true);
                    }
                }
                else
                {
                    datapt.SetVisibility(true);
                    designpt.SetVisibility(true);
                }
            }
		}

		/// <summary>
		/// Removes every data and design point from ConnectionPoints. Stepping i back after each
		/// removal keeps the element that slid into slot i from being skipped.
		/// </summary>
		private void ClearConnectionPoints()
		{
			for (int i = 0; i < ConnectionPoints.Count; i++)
			{
				ConnectionPoint p = ConnectionPoints[i];
				if (p is DataPoint)
				{
					ConnectionPoints.RemoveAt(i);
					i--;
				}
				if (p is DesignPoint)
				{
					ConnectionPoints.RemoveAt(i);
					i--;
				}
			}
		}

        #region Framework Properties
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Category("Appearance")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement()]
		public new string Text
		{
			set
			{
				// The framework-property overrides here share one pattern. The setter does nothing
				// for an equal value; otherwise it raises the changing event, stores through base,
				// redraws this element and raises the changed event.
				if (base.Text != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
			get { return base.Text; }
		}

		[Description("Visibility")]
		[Category("Appearance")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement()]
		public new bool Visible
		{
			set
			{
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
			get { return base.Visible; }
		}

		[Description("Style")]
		[Category("Appearance")]
		[CycadElement()]
		public new Style Style
		{
			set
			{
				if (base.Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
			get { return base.Style; }
		}

		[Description("Behaviour")]
		[Category("Appearance")]
		[InvalidateOnChanged(true)]
		[CycadElement()]
		public new ElementBehavior Behavior
		{
			set
			{
				if (Behavior != value)
				{
					RaisePropertyChangingEvent("Behavior", true);
					base.Behavior = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Behavior", true);
				}
			}
			get { return base.Behavior; }
		}

		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement()]
		[Category("Appearance")]
		public new ElementLayerCollection Layers { get { return base.Layers; } }

		[Description("Size")]
		[Category("Appearance")]
		[CycadElement()]
		public new Size2D Size
		{
			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
			get { return base.Size; }
		}

		[Description("Opacity")]
		[Category("Appearance")]
		[CycadElement()]
		public new float Opacity
		{
			set
			{
				if (base.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
			get { return base.Opacity; }
		}

		[Description("Pinpoint")]
		[Category("Appearance")]
		public new ElementPinPoint PinPoint
		{
			set
			{
				if (base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
			get { return base.PinPoint; }
		}

		[Description("Connection points for the connection of input and output streams to the unit")]
		[Category("Process Stream")]
		public new ConnectionPointCollection ConnectionPoints { get { return base.ConnectionPoints; } }

        [Description("Type of style for ProcessStream.")]
        [Category("Appearance")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        public eProcessStreamType ProcessStreamType
        {
            set
            {
                // Changing the type redraws the whole page rather than just this element, after
                // the changed event has been raised.
                if (this.processStreamType != value)
                {
                    this.RaisePropertyChangingEvent("ProcessStreamType", false);
                    this.processStreamType = value;
                    this.RaisePropertyChangedEvent("ProcessStreamType", false);
                    this.Page.Invalidate();//Completes the Sketch and connection update!!!
                }
            }
            get { return this.processStreamType; }
        }

		[Browsable(false)]
		public override string FriendlyTypeName { get { return "ProcessStream"; } }

		[Browsable(false)]
		public string ConnectionTag
		{
			set
			{
				connectionTag = value;
			}
			get { return connectionTag; }
        }

        [Browsable(false)]
        public override string Description
        {
            // Fixed text. ConnectDesignPoint sends this value as the design point name, so every
            // stream reports the same name and is told apart by its ID and tag.
            get { return "ProcessStream"; }
        }

		[Description("Data points for the connection of input and output data streams to design blocks")]
		[Category("Process Stream")]
		public ConnectionPointCollection Datapoints
		{
			set
			{
				// These point-list and point setters only swap the field: they raise no events and
				// do not touch ConnectionPoints.
				if (dataPoints != value)
				{
					dataPoints = value;
				}
			}
			get { return dataPoints; }
		}

		[Browsable(false)]
		public DataPoint Datapoint
		{
			set
			{
				if (datapt != value)
				{
					datapt = value;
				}
			}
			get { return datapt; }
		}

		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			set
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
			get { return designpt; }
		}

		[Description("Design points for the connection of input and output data streams to design blocks")]
		[Category("Process Stream")]
		public ConnectionPointCollection DesignPoints
		{
			set
			{
				if (designPoints != value)
				{
					designPoints = value;
				}
			}
			get { return designPoints; }
		}
        #endregion Framework Properties


		public ArrayList ComponentsList
		{
			set
			{
				// OnAddToDiagram hands this list object to the data and design points; a list
				// assigned here reaches them at the next OnAddToDiagram.
				componentsList = value;
			}
			get { return componentsList; }
		}

        public MassBalanceStream MBStream
        {
            set
            {
                mbStream = value;
            }
            get { return mbStream; }
        }

        [CycadElement()]
        [Category("Calculation")]
        [Description("Change generic material properties for the solids in the stream.")]
        public MaterialProperties MaterialProperties
        {
            get
            {
                // Passes straight through to the mass-balance stream, so it needs mbStream to be
                // set.
                return mbStream.MaterialProperties;
            }

            set
            {
                mbStream.MaterialProperties = value;
            }
        }

        [InvalidateOnChanged(true)]
        [Category("Process Stream")]
        [Description("Gets or sets the style of the StreamGrid.")]
        public StreamGridExtended StreamGrid
        {
            set
            {
                // Replacing the grid sets no owner; AssignPaternity or the next save sets it.
                if (streamGrid != value)
                {
                    streamGrid = value;
                }
            }
            get { return streamGrid; }
        }

		[Category("Process Stream")]
		[Description("A description of the stream.")]
		public string ProcessStreamDescription
		{
            get
            {
                // The tag object is the source on reads: its description is copied into the field
                // first, so a change made on the object shows here at once.
                if (ProcessStreamTagAndPosition != null)
                    processStreamDescription = ProcessStreamTagAndPosition.ProcessStreamDescription;

                return processStreamDescription;
            }
			set
			{
                // The comparison uses the field, which may lag the tag object until the getter
                // runs. The new value goes to both, the events are raised, and then the stream
                // redraws.
                if (this.processStreamDescription != value)
                {
                    RaisePropertyChangingEvent("Process Stream Description", true);
                    this.processStreamDescription = value;
                    if (ProcessStreamTagAndPosition != null)
                        this.processStreamTagAndPosition.ProcessStreamDescription = this.processStreamDescription;
                    RaisePropertyChangedEvent("Process Stream Description", true);
                    this.Invalidate();
                }
			}
		}

        private double designFactor = 1;
		/// <summary>
		/// Gets or sets the design factor.
		/// The value of this property is a factor used to determine the design flow 
		/// of the source material.
		/// The design flowrate = source flow * DesignFactor.
		/// </summary>
		[Category("Process Stream")]
		[Description("The factor by which the nominal flow is multiplied to get the design flow.")]
        [CycadElement()]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
		public double DesignFactor
		{
			set
			{
				if (designFactor != value)
				{
					RaisePropertyChangingEvent("Design Factor");
					designFactor = value;
					RaisePropertyChangedEvent("Design Factor");
				}
			}
			get
			{
				return designFactor;
			}
		}

        [ReadOnly(true)]
        [Category("Process Stream")]
        [Description("Position of the ProcessStreamTagControlPointLocation")]
        public Point2D ProcessStreamTagControlPointLocation
        {
            set
            {
                Point2D newLocation = new Point2D(0.0, 0.0, MeasurementUnitType.Inch);
                newLocation = value;

                // The new point is turned into a distance along the route, and only that distance
                // is kept. The getter then returns the point recomputed from it, clamped onto the
                // route.
                if (this.processStreamTagControlPointLocation != newLocation)
                {
                    RaisePropertyChangingEvent("processStreamTagControlPointLocation");
                    RaiseSizePositionChangingEvent();
                    this.processStreamTagControlPointLocation = newLocation;
                    this.InitializeRelativeDistance(processStreamTagControlPointLocation);
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("processStreamTagControlPointLocation");
                }
            }
            get
            {
                // Each read rebuilds the cached point from distanceFromStart, and that can also
                // clamp the stored distance.
                processStreamTagControlPointLocation = this.GetCustomElementPointLocation();
                return processStreamTagControlPointLocation;
            }
        }

		[Category("Process Stream")]
        [Description("Gets or sets the ProcessStreamTag's value.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [RefreshProperties(RefreshProperties.All)]
        [CycadElement()]
        public ProcessStreamTagAndPosition ProcessStreamTagAndPosition
		{
            set
            {
                // This setter raises its events even when the same object is assigned, and it sets
                // no owner on the new object.
                RaisePropertyChangingEvent("ProcessStreamTagAndPosition", true);
                this.processStreamTagAndPosition = value;
                RaisePropertyChangedEvent("ProcessStreamTagAndPosition", true);
            }
            get
            {
                // A tag object still at the "000" default takes the tag from the field. This
                // happens, for example, after the field was loaded as "12A" but the object was
                // made fresh.
                if (this.processStreamTagAndPosition.ProcessStreamTag == "000" && this.processStreamTag != "000")
                    processStreamTagAndPosition.ProcessStreamTag = this.processStreamTag;
                return processStreamTagAndPosition;
            }
		}


        public string ProcessStreamTag
        {
            set
            {
                // The new tag goes to the tag object first and then to the field; the equality
                // check uses the field.
                if (processStreamTag != value)
                {
                    if(this.ProcessStreamTagAndPosition != null)
                        this.ProcessStreamTagAndPosition.ProcessStreamTag  = value;

                    processStreamTag = value;
                }
            }
            get
            {
                // Reads refresh the field from the tag object, so the field reflects the object
                // only after a read.
                if (ProcessStreamTagAndPosition != null)
                    processStreamTag = ProcessStreamTagAndPosition.ProcessStreamTag;
                return processStreamTag;
            }
        }

		[Category("Process Stream")]
		[Description("Sets whether the stream data is shown on the Flowsheet Table. Set this to False if you do not want to show this stream's data. Need to Update Grid to implement.")]
        public Boolean DisplayOnFlowsheetTable
        {
            set
            {
                // The flag is kept on both this stream and the tag object, and the getter
                // refreshes the field from the object.
                if (displayOnFlowsheetTable != value)
                {
                    RaisePropertyChangingEvent("DisplayOnFlowsheetTable", false);
                    displayOnFlowsheetTable = value;
                    if (ProcessStreamTagAndPosition != null)
                        processStreamTagAndPosition.DisplayOnFlowsheetTable = displayOnFlowsheetTable;
                    RaisePropertyChangedEvent("DisplayOnFlowsheetTable", false);
                }
            }
            get 
            {
                if(ProcessStreamTagAndPosition != null)
                    displayOnFlowsheetTable = ProcessStreamTagAndPosition.DisplayOnFlowsheetTable;
                return displayOnFlowsheetTable; 
            }
        }

		[Category("Process Stream")]
		[Description("Sets whether the tag is displayed. Set this to False if you do not want to show the Process Stream Tag.")]
        public Boolean DisplayTag
        {
            set
            {
                if (displayTag != value)
                {
                    RaisePropertyChangingEvent("DisplayTag", false);
                    displayTag = value;
                    if (ProcessStreamTagAndPosition != null)
                        processStreamTagAndPosition.DisplayTag = displayTag;
                    RaisePropertyChangedEvent("DisplayTag", false);
                }
            }
            get 
            {
                // DrawText tests the field directly, so a flag changed only on the tag object
                // takes effect there after this getter or the setter has run.
                if (ProcessStreamTagAndPosition != null)
                    displayTag = ProcessStreamTagAndPosition.DisplayTag;
                return displayTag; 
            }
        }

		[Description("Gets or sets the ProcessStreamNumber value.")]
		[Category("Process Stream")]
        [ReadOnly(true)]
        public int ProcessStreamNumber
		{
			set
			{
                // Neither the number nor the ID raises change events. Both are archived, and the
                // ID is also sent to designers and controllers.
                if (processStreamNumber != value)
                {
                    processStreamNumber = value;
                }
			}
			get { return processStreamNumber; }
		}

		[Description("Gets or sets the ProcessStreamID value.")]
		[Category("Process Stream")]
        [CycadElement()]
        [ReadOnly(true)]
        public int ProcessStreamID
		{
			set
			{
				if (processStreamID != value)
				{
					processStreamID = value;
				}
			}
			get { return processStreamID; }
		}

		#region User Properties

        /// <summary>
        /// Not written by SerializeObjectInfo and marked XmlIgnore; only UserVariablesList below is
        /// archived.
        /// </summary>
        private string userVariables = "";
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Custom calculation of properties of the stream.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UICompositionEventEditor), typeof(UITypeEditor))]
        public string UserVariables
		{
			set
			{
                userVariables = value;
			}
            get
            {
                return userVariables;
            }

		}

        private UserVariablesList userVariablesList = new UserVariablesList();
        public UserVariablesList UserVariablesList
        {
            set
            {
                userVariablesList = value;
            }

            get
            {
                return userVariablesList;
            }

        }

        [InvalidateOnChanged(true)]
        [Category("Appearance")]
        [Description("Gets or sets the style for the StreamGrid.")]
        [CycadElement()]
        public ProcessStreamGridStyle ProcessStreamGridStyle 
        {
            set
            {
                // Raises its events even for the same style and redraws the whole page; the style
                // is held by the grid, not by this stream.
                this.RaisePropertyChangingEvent("ProcessStreamGridStyle", false);
            	streamGrid.StreamGridStyle = value;
                this.RaisePropertyChangedEvent("ProcessStreamGridStyle", false);
                this.Page.Invalidate();//Completes the Sketch and connection update!!!
            }
			get { return streamGrid.StreamGridStyle; }
        }
        #endregion Stream Properties

        #region Calculated Properties
        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Temperature of the stream")]
        public string Temperature
        {
            get
            {
                // Only a positive temperature is shown with its unit: 25.5 gives "25.5000, "
                // followed by the unit. Zero, a negative value or a missing stream gives "0.0000"
                // with no unit.
                if (this.mbStream != null)
                {
                    if (this.mbStream.Temperature > 0)
                    {
                        return (String.Format(precision, this.mbStream.Temperature) + ", " + this.mbStream.TemperatureUnit);
                    }
                    else
                    {
                        return(String.Format(precision, 0.0));
                    }
                }
                else
                {
                    return(String.Format(precision, 0.0));
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Pressure of the stream")]
        [ReadOnly(true)]
        public string Pressure
        {
            get
            {
                // There is no sign test here, so a negative pressure prints as it is: -1.25 gives
                // "-1.2500" followed by the unit.
                if (this.mbStream != null)
                {
                    return (String.Format(precision, this.mbStream.Pressure) + ", " + this.mbStream.PressureUnit);
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", " + this.mbStream.PressureUnit);
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Total mass flow of the stream")]
        public string TotalMassFlow
        {
            get
            {
                // The mass and flow getters below follow one rule: a positive value prints with
                // four decimals and its unit, and anything else prints "0.0000" with the unit.
                if (this.mbStream != null)
                {
                    if (this.mbStream.StreamTotalMass > 0)
                    {
                        return (String.Format(precision, this.mbStream.StreamTotalMass) + ", " + this.mbStream.StreamTotalMassUnit);
                    }
                    else
                    {
                        return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassUnit);
                    }
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassUnit);
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Percentage solids in the process stream")]
        public string PercentSolids
        {
            get
            {
                if (this.mbStream != null)
                {
                    // Solids as a share of total mass: 30 out of 120 gives 25, shown as "25.0000,
                    // %". The positive-total test avoids dividing by zero.
                    if (this.mbStream.StreamTotalMass > 0)
                    {
                        double percentSolids = this.mbStream.StreamTotalMassSolid * 100 / this.mbStream.StreamTotalMass;
                        return (String.Format(precision, percentSolids) + ", %" );
                    }
                    else
                    {
                        return (String.Format(precision, 0.0) + ", %" );
                    }
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", %");
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Total mass flow of solids in the stream")]
        public string TotalMassFlowSolids
        {
            get
            {
                if (this.mbStream != null)
                {
                    if (this.mbStream.StreamTotalMassSolid > 0)
                    {
                        return (String.Format(precision, this.mbStream.StreamTotalMassSolid) + ", " + this.mbStream.StreamTotalMassSolidUnit);
                    }
                    else
                    {
                        return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassSolidUnit);
                    }
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassSolidUnit);
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Total mass flow of liquids in the stream")]
        public string TotalMassFlowLiquids
        {
            get
            {
                if (this.mbStream != null)
                {
                    if (this.mbStream.StreamTotalMassLiquid > 0)
                    {
                        return (String.Format(precision, this.mbStream.StreamTotalMassLiquid) + ", " + this.mbStream.StreamTotalMassLiquidUnit);
                    }
                    else
                    {
                        return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassLiquidUnit);
                    }
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassLiquidUnit);
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Total mass flow of gases in the stream")]
        public string TotalMassFlowGases
        {
            get
            {
                if (this.mbStream != null)
                {
                    if (this.mbStream.StreamTotalMassGas > 0)
                    {
                        return (String.Format(precision, this.mbStream.StreamTotalMassGas) + ", " + this.mbStream.StreamTotalMassGasUnit);
                    }
                    else
                    {
                        return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassGasUnit);
                    }
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", " + this.mbStream.StreamTotalMassGasUnit);
                }
            }
        }

        [CycadElement()]
        [Category("Process Conditions")]
        [Description("Total volumetric flow of the stream")]
        public string TotalVolFlow
        {
            get
            {
                if (this.mbStream != null)
                {
                    if (this.mbStream.VolmetricFlow > 0)
                    {
                        return (String.Format(precision, this.mbStream.VolmetricFlow) + ", " + this.mbStream.VolmetricFlowUnit);
                    }
                    else
                    {
                        return (String.Format(precision, 0.0) + ", " + this.mbStream.VolmetricFlowUnit);
                    }
                }
                else
                {
                    return (String.Format(precision, 0.0) + ", " + this.mbStream.VolmetricFlowUnit);
                }
            }
        }
        #endregion Calculated Properties

        #region Controlled Properties

        /// <summary>
        /// Exposed as SetFlow and archived as an object after the display flags.
        /// </summary>
        private SetDynamicFlow setDynamicFlow = new SetDynamicFlow();
        [Category("Calculation")]
        [Description("Determines whether the flow rate of a stream is controlled at a specified value or not")]
        [CycadElement()]
        public SetDynamicFlow SetFlow
        {
            set
            {
                if (setDynamicFlow != value)
                {
                    RaisePropertyChangingEvent("SetFlow", false);
                    setDynamicFlow = value;
                    RaisePropertyChangedEvent("SetFlow", false);
                    this.Invalidate();
                }
            }
            get { return setDynamicFlow; }
        }

        private SetStreamCalculationDirection setStreamCalculationDirection = new SetStreamCalculationDirection();
        [Category("Calculation")]
        [Description("Determines which direction a stream is calculated in - forward (default) or backwards")]
        [CycadElement()]
        public SetStreamCalculationDirection SetCalculationDirection
        {
            set
            {
                if (setStreamCalculationDirection != value)
                {
                    RaisePropertyChangingEvent("SetCalculationDirection", false);
                    setStreamCalculationDirection = value;
                    RaisePropertyChangedEvent("SetCalculationDirection", false);
                    this.Invalidate();
                }
            }
            get { return setStreamCalculationDirection; }
        }

        private SetFixedDensity setFixedDensity = new SetFixedDensity();
        [Category("Calculation")]
        [Description("Determines whether the flow rate of a stream is controlled at a specified value or not")]
        [CycadElement()]
        public SetFixedDensity SetDensity
        {
            set
            {
                if (setFixedDensity != value)
                {
                    RaisePropertyChangingEvent("SetDensity", false);
                    setFixedDensity = value;
                    RaisePropertyChangedEvent("SetDensity", false);
                    this.Invalidate();
                }
            }
            get { return setFixedDensity; }
        }

        /// <summary>
        /// Stored as a plain boolean and archived; unlike SetPressure, a change redraws only this
        /// element.
        /// </summary>
        private bool setTemperature;
        [Category("Controlled Conditions")]
        [Description("Determines whether the temperature of a stream is controlled at a specified value or not")]
        public bool SetTemperature
        {
            set
            {
                if (setTemperature != value)
                {
                    RaisePropertyChangingEvent("SetTemperature", false);
                    setTemperature = value;
                    RaisePropertyChangedEvent("SetTemperature", false);
                    this.Invalidate();
                }
            }
            get { return setTemperature; }
        }
        
        private bool setPressure;
        [Category("Controlled Conditions")]
        [Description("Determines whether the pressure of a stream is controlled at a specified value or not")]
        public bool SetPressure
        {
            set
            {
                if (setPressure != value)
                {
                    RaisePropertyChangingEvent("SetPressure", false);
                    setPressure = value;
                    RaisePropertyChangedEvent("SetPressure", false);
                    this.Page.Invalidate(); //Completes the Sketch and connection update!!!
                }
            }
            get { return setPressure; }
        }
        #endregion Controlled Properties

        #region Design Variable Properties
        [CycadElement()]
        [Category("Process Stream")]
        [Description("Add or delete data and design points")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIAddDataAndDesignPointsEventEditor), typeof(UITypeEditor))]
        public string DataAndDesignPoints
        {
            get
            {
                // Has only a getter and always returns "Points".
                return this.dataAndDesignPoints;
            }
        }

		private void RemoveDesignPoints()
		{
			// Removes each occurrence of the current design point, matched by reference;
			// RemoveDataPoints does the same for datapt.
			for (int i = 0; i < ConnectionPoints.Count; i++)
			{
				if (ConnectionPoints[i] == designpt)
				{
					ConnectionPoints.RemoveAt(i);
					i--;
				}
			}
		}

		private void RemoveDataPoints()
		{
			for (int i = 0; i < ConnectionPoints.Count; i++)
			{
				if (ConnectionPoints[i] == datapt)
				{
					ConnectionPoints.RemoveAt(i);
					i--;
				}
			}
		}

        public void ToggleDataPointCollection()
        {
            // Makes sure both points exist, then asks for the opposite of the data point's current
            // visibility. Hiding is refused while either point is connected, so on a connected
            // stream the points stay shown.
            if(Datapoint == null)
                Datapoint = DataPointNew();
            if(DesignPoint == null)
                DesignPoint = DesignPointNew();
            SetDesignerPointVisibility(!datapt.Visible);
        }
		#endregion Design Variable Properties

        #region Control Point Handling
        [Category("Process Tags")]
        [Description("Total volumetric flow of the stream")]
        public string FlowTag
        {
            set
            {
                // These tag setters raise events even when the value is unchanged. The tags are
                // archived, and they are cleared on a copy.
                RaisePropertyChangingEvent("FlowTag", false);
                flowTag = value;
                RaisePropertyChangedEvent("FlowTag", false);
                this.Invalidate();
            }
            get { return flowTag; }
        }

        [Category("Process Tags")]
        [Description("Temperature of the stream")]
        public string TemperatureTag
        {
            set
            {
                RaisePropertyChangingEvent("TemperatureTag", false);
                temperatureTag = value;
                RaisePropertyChangedEvent("TemperatureTag", false);
                this.Invalidate();
            }
            get { return temperatureTag; }
        }

        [Category("Process Tags")]
        [Description("Pressure of the stream")]
        public string PressureTag
        {
            set
            {
                RaisePropertyChangingEvent("PressureTag", false);
                pressureTag = value;
                RaisePropertyChangedEvent("PressureTag", false);
                this.Invalidate();
            }
            get { return pressureTag; }
        }
        #endregion

		#region Overridden Methods

		private bool IsPointOnLinesInPointCollection(Point2D pt, Point2DCollection pts)
		{
			bool lineFlag = false;
			for (int i = 1; i < pts.Count; i++)
			{
				Point2D p1 = pts[i - 1];
				Point2D p2 = pts[i];
				if (p1.X == p2.X)
				{
					if (pt.X == pts[i].X && pt.Y > p1.Y && pt.Y > p2.Y)
					{
						lineFlag = true;
						break;
					}
				}
				else if (pt.Y == pts[i].Y && pt.X > p1.X && pt.X > p2.X)
				{
					lineFlag = true;
					break;
				}
			}
			return lineFlag;
		}
        
		/// <summary>
		/// Finds the route segment nearest the tag and reports whether it runs mostly up and down
		/// or side to side. A segment from (0, 0) to (2, 30) mm has |dx| 2 &lt; |dy| 30 and counts
		/// as Vertical; equal spans count as Horizontal.
		/// </summary>
		private eRoutingDirection TagonVerticalOrHorizontal()
		{
			eRoutingDirection rtDirection = eRoutingDirection.Vertical;
			double currDist;
			double minDist = -1;
			int i = 0;
			int segment = 1;
			int reg = 0;
			Point2DCollection points = new Point2DCollection();

			// The route is the start, every routing point, then the end, so n points give n - 1
			// segments.
			points.Add(this.StartPoint);
			for (i = 0; i < this.RoutingPoints.Count; i++)
			{
				points.Add(this.RoutingPoints[i]);
			}
			points.Add(this.EndPoint);

			for (i = 0; i < points.Count - 1; i++)
			{
				Line bridge = this.GetBridgeLine(i);
				segment = i + 1;
                currDist = DistanceFromLine(ProcessStreamTagControlPointLocation, points[segment - 1], points[segment]);
                // minDist starts at -1 to mean no segment yet. The first segment is taken, and
                // later ones replace it only if they are strictly nearer, so ties keep the earlier
                // segment.
                if (minDist == -1) { reg = segment; minDist = currDist; }
                else if (currDist < minDist) { minDist = currDist; reg = segment; }
			}
            if (points.Count > 1 && reg > 0 && reg < points.Count)
            {
                if (System.Math.Abs(points[reg].X.Millimeter - points[reg - 1].X.Millimeter) < System.Math.Abs(points[reg].Y.Millimeter - points[reg - 1].Y.Millimeter))
                {
                    rtDirection = eRoutingDirection.Vertical;
                }
                else
                {
                    rtDirection = eRoutingDirection.Horizontal;
                }
            }
            return rtDirection;
		}
        protected override void OnRoutingPointsCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Takes the tag position from the current distance, finds the nearest segment of the
            // changed route and snaps the tag onto it before the base handler runs.
            processStreamTagControlPointLocation = this.GetCustomElementPointLocation();
            Point2DCollection points = new Point2DCollection();
            double currDist;
            double minDist = -1;
            int i = 0;
            int segment = 1;
            int reg = 0;

            points.Add(this.StartPoint);
            for (i = 0; i < this.RoutingPoints.Count; i++)
            {
                points.Add(this.RoutingPoints[i]);
                // Distances are measured as points are added: each routing point closes the
                // segment from the previous point, and the end point closes the last segment after
                // the loop.
                currDist = DistanceFromLine(processStreamTagControlPointLocation, points[segment - 1], points[segment]);
                if (minDist == -1) { reg = segment; minDist = currDist; }
                else if (currDist < minDist) { minDist = currDist; reg = segment; }
                segment++;
            }
            points.Add(this.EndPoint);
            currDist = DistanceFromLine(processStreamTagControlPointLocation, points[segment - 1], points[segment]);
            if (minDist == -1) { reg = segment; minDist = currDist; }
            else if (currDist < minDist) { minDist = currDist; reg = segment; }

            // On a mostly vertical segment the tag takes the segment's X, and its Y is held
            // between the two ends. The ends are ordered first so that reg - 1 has the smaller Y.
            // For example, ends at Y 40 and 10 mm are swapped, and a tag at Y 45 moves to 40.
            // Horizontal segments do the same with X and Y exchanged.
            if (System.Math.Abs(points[reg].X.Millimeter - points[reg - 1].X.Millimeter) < System.Math.Abs(points[reg].Y.Millimeter - points[reg - 1].Y.Millimeter))
            {
                processStreamTagControlPointLocation.X = points[reg].X;
                if (points[reg - 1].Y > points[reg].Y)
                {
                    Point2D temp = new Point2D();
                    temp = points[reg];
                    // Only the local list is reordered; the route itself is unchanged.
                    points[reg] = points[reg - 1];
                    points[reg - 1] = temp;
                }
                if (processStreamTagControlPointLocation.Y < points[reg - 1].Y) { processStreamTagControlPointLocation.Y = points[reg - 1].Y; }
                else if (processStreamTagControlPointLocation.Y > points[reg].Y) { processStreamTagControlPointLocation.Y = points[reg].Y; }

            }
            else
            {
                processStreamTagControlPointLocation.Y = points[reg].Y;
                if (points[reg - 1].X > points[reg].X)
                {
                    Point2D temp = new Point2D();
                    temp = points[reg];
                    points[reg] = points[reg - 1];
                    points[reg - 1] = temp;
                }
                if (processStreamTagControlPointLocation.X < points[reg - 1].X) { processStreamTagControlPointLocation.X = points[reg - 1].X; }
                else if (processStreamTagControlPointLocation.X > points[reg].X) { processStreamTagControlPointLocation.X = points[reg].X; }
            }
			// The base handler runs after the snap, and the designer points are then repinned to
			// the new route.
			base.OnRoutingPointsCollectionChanged(sender, e);
            PositionDesignerPoints();
        }
        #endregion Control Point Handling

        #region CycadInformationProviderOverrides
		protected override void DrawShape(IRenderEngine engine)
		{
			// Each draw first prunes free connection points and repins the designer points, then
			// draws the route by type. Standard uses the custom arrowed drawing, Rounded gives the
			// outline 3 mm corner rounding and uses the base drawing, and any other type draws no
			// route here.
			CheckDesignPoints();
			PositionDesignerPoints();

            if (this.ProcessStreamType == eProcessStreamType.Standard)
            {
                this.DrawUnderCarriage(engine);
            }
            else if (this.ProcessStreamType == eProcessStreamType.Rounded)
            {
                // The rounding is written into the stream's own style on each Rounded draw.
                this.Style.OutlineProperties.Rounding = new MeasurementUnitExtended(new MeasurementUnit(3.0, MeasurementUnitType.Millimeter));
                base.DrawShape(engine);
            }


            // The grid is drawn only while both the grid and its style are visible, the same test
            // that StreamGridHit uses for hits.
            if (this.streamGrid.Visible && this.streamGrid.StreamGridStyle.Visible)
            {
                this.DrawStreamGrid(engine);
            }
		}

		protected override void Draw(IRenderEngine engine)
		{
			// After the base draw, the engine is left with this stream's text and outline
			// settings.
			base.Draw(engine);

			engine.Graphics.TextProperties.Color = Style.TextProperties.Color;
			engine.Graphics.TextProperties.Font = Style.TextProperties.Font;
			engine.Graphics.OutlineProperties = Style.OutlineProperties;

        }



        private void PositionDesignerPoints()
        {
            // Re-fetches both points from ConnectionPoints, creating or replacing them if needed.
            // Each is then pinned by switching it to a Custom position whose offset is the
            // location it currently reports for this stream.
            datapt = DataPointNew();
            designpt = DesignPointNew();
            if (datapt != null)
            {
                datapt.PositionType = ElementPointPositionType.Custom;
                Point2DExtended location = new Point2DExtended(datapt.GetElementPointLocation(this));
                datapt.Offset = location;

            }
            if (designpt != null)
            {
                designpt.PositionType = ElementPointPositionType.Custom;
                Point2DExtended location = new Point2DExtended(designpt.GetElementPointLocation(this));
                designpt.Offset = location;

            }
        }

		public DataPoint DataPointNew()
		{
            bool exist = false;
            ConnectionPoint holdConnectionPoint = null;
            
            // Returns the first DataPoint found in ConnectionPoints. Failing that, a point whose
            // description mentions "DataPoint" or "Data Point" is replaced by datapt; for example,
            // a plain point described "Data Point 1" is removed and datapt is added. With no
            // match, datapt is simply added.
            foreach (ConnectionPoint cp in ConnectionPoints)
            {
                if (cp is DataPoint)
                {
                    return (DataPoint)cp;
                }
                else if (cp.Description.Contains("DataPoint") || cp.Description.Contains("Data Point")) 
                {
                    holdConnectionPoint = cp;
                    exist = true;
                    break;
                }
            }

			if (datapt != null)
			{
                if (!exist){ this.ConnectionPoints.Add(datapt); }
                else
                {
                    if (holdConnectionPoint != datapt)
                    {
                        if (holdConnectionPoint is DataPoint)
                            datapt = (DataPoint)holdConnectionPoint;
                        else
                        {
                            this.ConnectionPoints.Remove(holdConnectionPoint);
                            this.ConnectionPoints.Add(datapt);
                        }
                    }
                }
				return datapt;
			}
			// With datapt null, a new Input data point at a Custom position is created and added
			// to ConnectionPoints.
			datapt = new DataPoint(ConnectionPointType.Input, ElementPointPositionType.Custom, "Data Point");
            if (exist && holdConnectionPoint is DataPoint)
                this.ConnectionPoints.Remove(holdConnectionPoint);
			this.ConnectionPoints.Add(datapt);

			return datapt;
		}

		private DesignPoint DesignPointNew()              
		{
            bool exist = false;
            ConnectionPoint holdConnectionPoint = null;

            // Mirrors DataPointNew for design points, matching descriptions that mention
            // "DesignPoint" or "Design Point"; a new one is an Output point at the West position.
            foreach (ConnectionPoint cp in ConnectionPoints)
            {
                if (cp is DesignPoint)
                {
                    return (DesignPoint)cp;
                }
                else if (cp.Description.Contains("DesignPoint") || cp.Description.Contains("Design Point"))
                {
                    holdConnectionPoint = cp;
                    exist = true;
                    break;
                }
            }

            if (designpt != null)
            {
                if (!exist) { this.ConnectionPoints.Add(designpt); }
                else
                {
                    if (holdConnectionPoint != datapt)
                    {
                        if (holdConnectionPoint is DesignPoint)
                            designpt = (DesignPoint)holdConnectionPoint;
                        else
                        {
                            this.ConnectionPoints.Remove(holdConnectionPoint);
                            this.ConnectionPoints.Add(designpt);
                        }
                    }
                }
                return designpt;
            }
            designpt = new DesignPoint(ConnectionPointType.Output, ElementPointPositionType.West, "Design Point");
            if (exist && holdConnectionPoint is DesignPoint)
                this.ConnectionPoints.Remove(holdConnectionPoint);
            this.ConnectionPoints.Add(designpt);
            return designpt;
        }

        /// <summary>
        /// Distance in mm from pt to the segment between the two points: beside the segment the
        /// perpendicular one, |start-to-pt length × sin(angle difference)| (a point 4 mm from the
        /// start at 30° off the line is 2 mm away); beyond either end the one to the nearer end.
        /// </summary>
        private double DistanceFromLine(Point2D pt, Point2D lineStPt, Point2D lineEndPt)
        {
            Angle angle = new Line(lineStPt, lineEndPt).Angle;
            Line line = new Line(lineStPt, pt);
            Line lineEnd = new Line(lineEndPt, pt);
            Angle angle2 = line.Angle;
            Angle angle3 = angle - angle2;

            // The first test is true when pt lies behind the start, the second when it lies past
            // the end. For a segment from (0, 0) to (10, 0) mm and pt at (13, 4), the angle from
            // the end to pt has a positive cosine against the segment, so the result is 5 mm, the
            // distance to the end.
            if (System.Math.Cos(angle3.Radian) < 0 || System.Math.Cos((angle - lineEnd.Angle).Radian) > 0)
            {
                return System.Math.Min(line.Length.Millimeter, lineEnd.Length.Millimeter);
            }
            return System.Math.Abs(line.Length.Millimeter * System.Math.Sin(angle3.Radian));
        }

        private void RepositionProcessStreamTag()
        {
            Point2D loc = new Point2D();
            Point2DCollection points = new Point2DCollection();
            int regionPosition = 0;
            if (this.RoutingPoints != null)
            {
                points.Add(this.StartPoint);
                for (int i = 0; i < this.RoutingPoints.Count; i++)
                {
                    points.Add(this.RoutingPoints[i]);
                }
                points.Add(this.EndPoint);
                Point2D pt = new Point2D();
                Point2D pt1 = new Point2D();
                pt.X = (this.StartPoint.X + this.EndPoint.X) / 2;
                pt.Y = (this.StartPoint.Y + this.EndPoint.Y) / 2;
                double minDist = 1000;
                double currDist = 0;
                loc = this.StartPoint;
                pt1 = this.StartPoint;
                for (int i = 0; i < points.Count - 1; i++)
                {
                    currDist = Math.Sqrt(Math.Pow(pt.X.Millimeter - points[i].X.Millimeter, 2) + Math.Pow(pt.Y.Millimeter - points[i].Y.Millimeter, 2));
                    if (currDist < minDist)
                    {
                        if (loc != this.StartPoint && loc != this.EndPoint && i!=0 && i != points.Count)
                        {
                            minDist = currDist;
                            loc = points[i];
                            regionPosition = i;
                        }
                    }
                }
                MeasurementUnit loc1;
                MeasurementUnit loc2;
                if (regionPosition > 0 && regionPosition < points.Count)
                {
                    double lst1 = Math.Sqrt(Math.Pow(pt.X.Millimeter - (double)points[regionPosition + 1].X.Millimeter, 2) + Math.Pow(pt.Y.Millimeter - (double)points[regionPosition + 1].Y.Millimeter, 2));
                    double lst2 = Math.Sqrt(Math.Pow(pt.X.Millimeter - (double)points[regionPosition - 1].X.Millimeter, 2) + Math.Pow(pt.Y.Millimeter - (double)points[regionPosition - 1].Y.Millimeter, 2));
                    if (lst1 < lst2)
                    {
                        pt1 = points[regionPosition + 1];
                    }
                    else { pt1 = points[regionPosition - 1]; }
                }
                loc1 = points[regionPosition].X - pt1.X;
                loc2 = points[regionPosition].Y - pt1.Y;

                eRoutingDirection defaultVertOrHoriz = new eRoutingDirection();
                if (Math.Abs(loc1.Millimeter) < Math.Abs(loc2.Millimeter))
                {
                    defaultVertOrHoriz = eRoutingDirection.Vertical;
                }
                else
                {
                    defaultVertOrHoriz = eRoutingDirection.Horizontal;
                }

                if (defaultVertOrHoriz == eRoutingDirection.Horizontal)
                {
                    loc.X = (points[regionPosition].X + pt1.X) / 2;
                    loc.Y = points[regionPosition].Y;
                }
                else
                {
                    loc.X = points[regionPosition].X;
                    loc.Y = (points[regionPosition].Y + pt1.Y) / 2;
                }
                processStreamTagControlPointLocation = loc;
                InitializeRelativeDistance(processStreamTagControlPointLocation); //This way worked a lot better than just the GetCustomElementPointLocation.

                this.Invalidate();
            }
        }

		/// <summary>
		/// Turns distanceFromStart into a point on the route. It sums the segment lengths, may
		/// reset or clamp the distance, then walks the segments until the running length reaches it
		/// and steps back from that segment's end along its angle. Because it rewrites
		/// distanceFromStart while clamping, reading the tag point can change the stored distance.
		/// </summary>
		protected Point2D GetCustomElementPointLocation()
        {
            MeasurementUnit totalLength = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
            MeasurementUnit distFromEnd = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
            // get the length of the linematerial start and ending
            int numLines = RoutingPoints.Count + 1;
            for (int i = 0; i < numLines; i++)
            {
                Line bridge = GetBridgeLine(i);
                totalLength += bridge.Length;
            }

            // With MoveTagToEnd on, a product or next-page flag at the far end puts the tag 0.5 in
            // before the end. Otherwise a feed or previous-page flag at the start puts it 0.5 in
            // after the start. The start is checked only when nothing is plugged in at the far
            // end.
            if (PlugPoints != null && PlugPoints.Count > 1)
            {
                if (PlugPoints[PlugPoints.Count - 1].ConnectedTo != null && this.processStreamTagAndPosition.MoveTagToEnd == true)
                {
                    Element ele = PlugPoints[PlugPoints.Count - 1].ConnectedTo.Owner;
                    distFromEnd = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
                    if (ele is StreamFlagProduct || ele is IStreamFlagNextPage)
                    {
                        this.distanceFromStart = totalLength - distFromEnd;
                    }
                }
                else if (PlugPoints[0].ConnectedTo != null && this.processStreamTagAndPosition.MoveTagToEnd == true)
                {
                    Element ele = PlugPoints[0].ConnectedTo.Owner;
                    distFromEnd = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
                    if (ele is StreamFlagFeed || ele is IStreamFlagPrevPage)
                    {
                        this.distanceFromStart = distFromEnd;
                    }
                }
            }
            // The distance is clamped between distFromEnd and total - distFromEnd, where
            // distFromEnd is 0.5 in with MoveTagToEnd and 0 without. For a 2 in and a 3 in
            // segment, 5 in in all, a distance of 4.8 in becomes 4.5 in. The sign factor keeps the
            // result non-negative: a 0.3 in route gives -0.2 × -1 = 0.2 in.
            if (this.processStreamTagAndPosition.MoveTagToEnd == true)
            {
                distFromEnd = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
                if (this.distanceFromStart.Millimeter > System.Math.Abs(totalLength.Millimeter - distFromEnd.Millimeter))
                {
                    distanceFromStart = (System.Math.Sign(totalLength.Millimeter - distFromEnd.Millimeter) * (totalLength - distFromEnd));
                }
                else if (this.distanceFromStart < distFromEnd)
                {
                    distanceFromStart = distFromEnd;
                }
            }
            else
            {
                distFromEnd = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
                if (this.distanceFromStart.Millimeter > System.Math.Abs(totalLength.Millimeter - distFromEnd.Millimeter))
                {
                    distanceFromStart = (System.Math.Sign(totalLength.Millimeter - distFromEnd.Millimeter) * (totalLength - distFromEnd));
                }
                else if (this.distanceFromStart < distFromEnd)
                {
                    distanceFromStart = distFromEnd;
                }
            }

            //protect against the distance from start being greater than the line...
            //shouldn't really ever happen since some distance is re-serve

            MeasurementUnit distLock = distanceFromStart;

            // reset the cap position
            MeasurementUnit ptValue = MeasurementUnit.Empty;

            // Continuing the 5 in example: the first segment brings the running length to 2 in,
            // short of 4.5. The second reaches 5 in, so distLocal is 0.5 in and the point lies 0.5
            // in back from the second segment's end along its angle.
            for (int n = 0; n < numLines; n++)
            {
                Line bridge = GetBridgeLine(n);

                // add the length to get to the next part of the line
                ptValue += bridge.Length;

                // The last segment returns even if rounding leaves the running length just below
                // the distance, so the loop returns on its final pass at the latest.
                if (ptValue >= distLock || n == numLines - 1)
                {
                    // how many mm leave to get to the part previous to the next bend in the line
                    MeasurementUnit distLocal = ptValue - distLock;

                    // determine the angle that location x,y sits along
                    Angle angl = bridge.Angle;
                    // get the x,y of the actual point where the marker should be
                    Point2D result = new Point2D(bridge.EndPoint.X - (Math.Cos(angl.Radian) * distLocal)
                        , bridge.EndPoint.Y - (Math.Sin(angl.Radian) * distLocal));

                    return result;
                }
            }

            throw new Exception("Failed to calculate the location for the custom element point");
        }

        /// <summary>
        /// Sum of the RoutingPoints.Count + 1 segment lengths; for example, two routing points give
        /// three segments.
        /// </summary>
        public MeasurementUnit PSLength()
        {
            MeasurementUnit totalLength = MeasurementUnit.Empty;

            int numLines = RoutingPoints.Count + 1;
            totalLength = MeasurementUnit.Empty;
            for (int i = 0; i < numLines; i++)
            {
                Line bridge = GetBridgeLine(i);

                totalLength += bridge.Length;
            }
            return totalLength;
        }

        /// <summary>
        /// Works as the inverse of GetCustomElementPointLocation. It adds whole segment lengths
        /// until a segment contains the location, then adds the part from that segment's start to
        /// the location. A location on no segment yields the full route length.
        /// </summary>
        protected void InitializeRelativeDistance(Point2D location)
        {
            MeasurementUnit ptValue = MeasurementUnit.Empty;
            MeasurementUnit distFromStartLocal = new MeasurementUnit(0, MeasurementUnitType.Inch);


            // get the length of the line
            int numLines = RoutingPoints.Count + 1;
            bool next = false;
            for (int i = 0; i < numLines; i++)
            {
                Line bridge = GetBridgeLine(i);

                ptValue += bridge.Length;

                if (!next)
                {
                    // Only the first segment that contains the location counts; next stops later
                    // segments from changing the sum.
                    if(bridge.Contains(location))
                    {
                        distFromStartLocal += new Line(bridge.StartPoint, location).Length;
                        next = true;
                    }
                    else
                    {
                        distFromStartLocal = ptValue;
                    }
                }
            }
            //protect against the distance from start being greater than the line...
            //shouldn't really ever happen since some distance is re-serve


            if (distFromStartLocal.Millimeter < 5 && this.processStreamTagAndPosition.MoveTagToEnd == true)
            {
                // With MoveTagToEnd on, a distance under 5 mm is raised to 5 mm.
                distFromStartLocal.Millimeter = 5;
            }
            else if (distFromStartLocal.Millimeter > 0.95 * ptValue.Millimeter && this.processStreamTagAndPosition.MoveTagToEnd == true)
            {
                // With MoveTagToEnd on, a distance beyond 95 % of the route is pulled back to 0.5
                // in before the end: on a 100 mm route, 97 mm becomes 100 - 12.7 = 87.3 mm.
                distFromStartLocal = ptValue - new MeasurementUnit(0.5, MeasurementUnitType.Inch);
            }
            distanceFromStart = distFromStartLocal;
        }

        /// <summary>
        /// Adjusts a drag offset so the tag stays on its route. It finds the segment nearest the
        /// dragged position, sets the across-segment part of the offset so the tag lands on that
        /// segment, and clamps the along-segment part only when it would pass an end.
        /// </summary>
        private void PositionControPoint(ref Size2D offset)
        {
            //Make sure the point is in Inches.
            this.Location.SetUnitType(MeasurementUnitType.Inch);
            //Location by definition is the top left of the draggable point, so offset from center of draggable point.

            Point2D loc = new Point2D(offset);
            processStreamTagControlPointLocation = GetCustomElementPointLocation();

            loc = loc + processStreamTagControlPointLocation;
            //Determine which line segment.

            int i;
            Point2DCollection points = new Point2DCollection();
            double currDist;
            double minDist = -1;
            int segment = 1;
            int reg = 0;

            points.Add(this.StartPoint);
            for (i = 0; i < this.RoutingPoints.Count; i++)
            {
                points.Add(this.RoutingPoints[i]);
                currDist = DistanceFromLine(loc, points[segment - 1], points[segment]);
                if (minDist == -1) { reg = segment; minDist = currDist; }
                else if (currDist < minDist) { minDist = currDist; reg = segment; }
                segment++;
            }
            points.Add(this.EndPoint);
            currDist = DistanceFromLine(loc, points[segment - 1], points[segment]);
            if (minDist == -1) { reg = segment; minDist = currDist; }
            else if (currDist < minDist) { minDist = currDist; reg = segment; }

            // Example on a horizontal segment at Y 20 mm running from X 10 to 50 mm, with the tag
            // at (30, 20). An offset of (30, 4) aims at (60, 24); Height becomes 0 and, since 60
            // passes 50, Width becomes 20, so the tag stops at (50, 20).
            if (System.Math.Abs(points[reg].X.Millimeter - points[reg - 1].X.Millimeter) < System.Math.Abs(points[reg].Y.Millimeter - points[reg - 1].Y.Millimeter))
            {
                offset.Width = points[reg].X - this.processStreamTagControlPointLocation.X;
                if (points[reg - 1].Y > points[reg].Y)
                {
                    Point2D temp = new Point2D();
                    temp = points[reg];
                    points[reg] = points[reg - 1];
                    points[reg - 1] = temp;
                }
                if (loc.Y < points[reg - 1].Y) { offset.Height = points[reg - 1].Y - processStreamTagControlPointLocation.Y; }
                else if (loc.Y > points[reg].Y) { offset.Height = points[reg].Y - processStreamTagControlPointLocation.Y; }
            }
            else
            {
                offset.Height = points[reg].Y - processStreamTagControlPointLocation.Y;
                if (points[reg - 1].X > points[reg].X)
                {
                    Point2D temp = new Point2D();
                    temp = points[reg];
                    points[reg] = points[reg - 1];
                    points[reg - 1] = temp;
                }
                if (loc.X < points[reg - 1].X) { offset.Width = points[reg - 1].X - processStreamTagControlPointLocation.X; }
                else if (loc.X > points[reg].X) { offset.Width = points[reg].X - processStreamTagControlPointLocation.X; }
            }


            // snap towards the line if diagram layout style is barycenter
            if (this.Page != null && this.Page.LayoutStyle == "Barycenter" && this.EndPoint.X.Millimeter != this.StartPoint.X.Millimeter)
            {
                // In the Barycenter layout, the tag's stored Y is put on the straight line from
                // start to end at the new X, and the offset's height is left at zero. A start at
                // (0, 0) and an end at (100, 50) mm give m = 0.5 and b = 0, so X 40 gives Y 20.
                // Equal start and end X are excluded because the slope would divide by zero.
                MeasurementUnit x = new MeasurementUnit(0, MeasurementUnitType.Inch);
                MeasurementUnit y = new MeasurementUnit(0, MeasurementUnitType.Inch);
                x.Millimeter = processStreamTagControlPointLocation.X.Millimeter + offset.Width.Millimeter;
                y.Millimeter = processStreamTagControlPointLocation.Y.Millimeter + offset.Height.Millimeter;

                double m = 0;
                MeasurementUnit b = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
                MeasurementUnit yRel = new MeasurementUnit(0, MeasurementUnitType.Millimeter);

                m = (this.EndPoint.Y.Millimeter - this.StartPoint.Y.Millimeter) / (this.EndPoint.X.Millimeter - this.StartPoint.X.Millimeter);
                b = this.StartPoint.Y - m * this.StartPoint.X;
                yRel = m * x + b;

                offset.Height = yRel - y;
                offset.Height = MeasurementUnit.Empty;
                processStreamTagControlPointLocation.Y = yRel;
            }
        }

        #region Various separate drawing routines
        private void DrawRightAngles()
        {
        }

        /// <summary>
        /// Draws the Standard route in three passes over the same point list. First a wide white
        /// stroke along the middle of each long horizontal segment, then a decision per segment on
        /// whether its end gets an arrowhead, then every segment with its filled arrowhead.
        /// </summary>
        private void DrawUnderCarriage(IRenderEngine engine)
        {
            int numberOfPoints = 0;
            double length = 0;
            Color streamColor = Style.OutlineProperties.Color;
            numberOfPoints = 0;

            #region Arrow Cap
            pts.Clear();
            lines.Clear();
            pts.Add(this.StartPoint);
            for (int i = 0; i < this.RoutingPoints.Count; i++)
            {
                pts.Add(this.RoutingPoints[i]);
            }
            pts.Add(this.EndPoint);
            MeasurementUnit width = new MeasurementUnit();
            MeasurementUnit height = new MeasurementUnit();
            MeasurementUnit horzOrVert = new MeasurementUnit();
            eRoutingDirection orientation = new eRoutingDirection();
            Point2D leftCap = new Point2D();
            Point2D rightCap = new Point2D();
            MeasurementUnit length1 = new MeasurementUnit(5, MeasurementUnitType.Millimeter);



            // The white pass covers whatever lies under the middle of each horizontal segment
            // longer than 5 mm, leaving 2.5 mm uncovered at each end. Its width is 6 px, or twice
            // the outline weight when that value exceeds 2.
            using (Style tempStyle = new Style())
            {
                MeasurementUnit weight = new MeasurementUnit(6, MeasurementUnitType.Pixel);

                if (Style.OutlineProperties.Weight.Weight.Value > 2)
                {
                    weight = Style.OutlineProperties.Weight.Weight * (double)2;
                }
                tempStyle.OutlineProperties.Weight = new LineWeight(weight);
                tempStyle.OutlineProperties.Color = Color.White;
                engine.Graphics.SetStyle(tempStyle);

                for (int k = 0; k < pts.Count - 1; k++)
                {
                    width = pts[k].X - pts[k + 1].X;
                    height = pts[k].Y - pts[k + 1].Y;
                    // The compass follows drawing coordinates: a segment whose Y falls from start
                    // to end is Up, and one whose X falls is Left.
                    if (Math.Abs(width.Millimeter) < Math.Abs(height.Millimeter))
                    {
                        orientation = eRoutingDirection.Vertical;
                        horzOrVert = pts[k].Y - pts[k + 1].Y;
                        if (horzOrVert.Millimeter > 0)
                        {
                            compass = eRoutingCompass.Up;
                        }
                        else
                        {
                            compass = eRoutingCompass.Down;
                        }
                        length = (double)Math.Abs(horzOrVert.Millimeter);
                    } // end if width < height
                    else
                    {
                        orientation = eRoutingDirection.Horizontal;
                        horzOrVert = pts[k].X - pts[k + 1].X;
                        if (horzOrVert.Millimeter > 0)
                        {
                            compass = eRoutingCompass.Left;
                        }
                        else
                        {
                            compass = eRoutingCompass.Right;
                        }
                        length = (double)Math.Abs(horzOrVert.Millimeter);
                    }
                    lines.Add(new LinePoints(numberOfPoints, length, orientation, compass));
                    numberOfPoints++;

                    if (orientation == eRoutingDirection.Horizontal && Math.Abs(width.Millimeter) > length1.Value)
                    {
                        if (pts[k].X < pts[k + 1].X)
                        {
                            leftCap.X = pts[k].X + (length1 / 2);
                            rightCap.X = pts[k + 1].X - (length1 / 2);
                        }
                        else
                        {
                            leftCap.X = pts[k].X - (length1 / 2);
                            rightCap.X = pts[k + 1].X + (length1 / 2);
                        }
                        leftCap.Y = pts[k].Y;
                        rightCap.Y = pts[k + 1].Y;
                        Rendering.DrawLine(engine, leftCap, rightCap);
                    }
                }
            }
            // The shortest segment that may carry an arrowhead depends on the cap size, from 2 mm
            // for Normal to 6 mm for FourTimesLarger; any other size keeps 5 mm.
            if (Style.OutlineProperties.EndCap.Size == LineCapSize.FourTimesLarger)
            {
                length1 = new MeasurementUnit(6, MeasurementUnitType.Millimeter);
            }
            else if (Style.OutlineProperties.EndCap.Size == LineCapSize.ThreeTimesLarger)
            {
                length1 = new MeasurementUnit(5, MeasurementUnitType.Millimeter);
            }
            else if (Style.OutlineProperties.EndCap.Size == LineCapSize.TwiceLarger)
            {
                length1 = new MeasurementUnit(4, MeasurementUnitType.Millimeter);
            }
            else if (Style.OutlineProperties.EndCap.Size == LineCapSize.SlightlyLarger)
            {
                length1 = new MeasurementUnit(3, MeasurementUnitType.Millimeter);
            }
            else if (Style.OutlineProperties.EndCap.Size == LineCapSize.Normal)
            {
                length1 = new MeasurementUnit(2, MeasurementUnitType.Millimeter);
            }

            // bools[j] says whether segment j ends in an arrowhead. It is false when
            // CheckForDoubleArrows finds a jog, when the segment is shorter than the limit above,
            // or, for the last segment, when the end cap is Flat.
            ArrayList bools = new ArrayList();
            for (int j = 0; j < this.pts.Count - 1; j++)
            {
                bool flag = true;
                width = pts[j].X - pts[j + 1].X;
                height = pts[j].Y - pts[j + 1].Y;
                if (Math.Abs(width.Millimeter) < Math.Abs(height.Millimeter))
                {
                    orientation = eRoutingDirection.Vertical;
                }
                else
                {
                    orientation = eRoutingDirection.Horizontal;
                }
                if (Math.Abs(width.Millimeter) < Math.Abs(height.Millimeter))
                {
                    orientation = eRoutingDirection.Vertical;
                }
                else
                {
                    orientation = eRoutingDirection.Horizontal;
                }
                flag = this.CheckForDoubleArrows(j, lines, pts);
                if (orientation == eRoutingDirection.Horizontal && Math.Abs(width.Millimeter) < length1.Value)
                {
                    flag = false;
                }
                if (orientation == eRoutingDirection.Vertical)
                {
                    double length2 = Math.Abs(height.Millimeter);
                    if (Math.Abs(height.Millimeter) < length1.Value)
                    {
                        flag = false;
                    }
                }
                if (j == pts.Count - 2)
                {
                    if (this.Style.OutlineProperties.EndCap == LineCap.Flat || !flag)
                    {
                        flag = false;
                    }
                }
                bools.Add(flag);

            }
            length1 = new MeasurementUnit(5, MeasurementUnitType.Millimeter);
            using (Style style = new Style())
            {
                style.FillProperties = Style.FillProperties;
                style.OutlineProperties = Style.OutlineProperties;
                style.OutlineProperties.EndCap = LineCap.Flat;
                engine.Graphics.SetStyle(style);

                // The arrowhead size steps with the outline weight: under 1 px gives 1, under 2 px
                // gives 1.5, under 3 px gives 2, and anything heavier gives 2.5.
                double thickness = 1;

                if (this.Style.OutlineProperties.Weight.Weight < new MeasurementUnit(1.0, MeasurementUnitType.Pixel))
                {
                    thickness = 1;
                }
                else if (this.Style.OutlineProperties.Weight.Weight < new MeasurementUnit(2.0, MeasurementUnitType.Pixel))
                {
                    thickness = 1.5;
                }
                else if (this.Style.OutlineProperties.Weight.Weight < new MeasurementUnit(3.0, MeasurementUnitType.Pixel))
                {
                    thickness = 2;
                }
                else if (this.Style.OutlineProperties.Weight.Weight >= new MeasurementUnit(3.0, MeasurementUnitType.Pixel))
                {
                    thickness = 2.5;
                }


                Point2D points = new Point2D();

                for (int j = 0; j < pts.Count - 1; j++)
                {
                    points.Y = pts[j + 1].Y;
                    points.X = pts[j + 1].X;

                    // Base size: a thickness of 1.5 gives a head 4 mm long with half-width 4/7 ≈
                    // 0.57 mm. The cap size then scales it: FourTimesLarger by 2.25,
                    // ThreeTimesLarger by 1.5, SlightlyLarger narrows only the width by 1.5, and
                    // Normal shrinks both by 2.25.
                    MeasurementUnit specLength = new MeasurementUnit(thickness * 4 / 1.5, MeasurementUnitType.Millimeter);
                    MeasurementUnit specWidth = new MeasurementUnit(specLength.Value / 7, MeasurementUnitType.Millimeter);


                    if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.FourTimesLarger)
                    {
                        specLength *= Math.Pow(1.5, 2);
                        specWidth *= Math.Pow(1.5, 2);
                    }
                    else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.ThreeTimesLarger)
                    {
                        specLength *= 1.5;
                        specWidth *= 1.5;
                    }
                    else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.TwiceLarger)
                    {
                        specLength *= 1;
                        specWidth *= 1;
                    }
                    else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.SlightlyLarger)
                    {
                        specLength *= 1;
                        specWidth /= 1.5;
                    }
                    else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Normal)
                    {
                        specLength /= Math.Pow(1.5, 2);
                        specWidth /= Math.Pow(1.5, 2);
                    }
                    // When a head is drawn, the segment line stops specLength short of its end, so
                    // the line meets the base of the head instead of running to the tip.
                    if ((bool)bools[j])
                    {

                        Polyspline arrowCap = new Polyspline();
                        Point2D pnt1 = new Point2D();
                        Point2D pnt2 = new Point2D();

                        pnt1 = pts[j + 1];
                        // Each head is a closed triangle with its tip at the segment end and its
                        // base specLength back, spanning specWidth on either side. For Right, the
                        // base corners are at (X - L, Y + W) and (X - L, Y - W).
                        if (((LinePoints)lines[j]).Compass == eRoutingCompass.Right)
                        {
                            pnt2.X = pnt1.X - specLength;
                            pnt2.Y = pnt1.Y + specWidth;
                            Line line1 = new Line(pnt1, pnt2);
                            pnt1.X = pnt2.X;
                            pnt1.Y = pnt1.Y - specWidth;
                            Line line2 = new Line(pnt2, pnt1);
                            Line line3 = new Line(pnt1, pts[j + 1]);

                            arrowCap.AddToTail(line1);
                            arrowCap.AddToTail(line2);
                            arrowCap.AddToTail(line3);
                            arrowCap.CloseFigure(engine);

                            points.X -= specLength;
                        }
                        else if (((LinePoints)lines[j]).Compass == eRoutingCompass.Left)
                        {
                            pnt2.X = pnt1.X + specLength;
                            pnt2.Y = pnt1.Y + specWidth;
                            Line line1 = new Line(pnt1, pnt2);
                            pnt1.X = pnt2.X;
                            pnt1.Y = pnt1.Y - specWidth;
                            Line line2 = new Line(pnt2, pnt1);
                            Line line3 = new Line(pnt1, pts[j + 1]);

                            arrowCap.AddToTail(line1);
                            arrowCap.AddToTail(line2);
                            arrowCap.AddToTail(line3);
                            arrowCap.CloseFigure(engine);

                            points.X += specLength;
                        }
                        else if (((LinePoints)lines[j]).Compass == eRoutingCompass.Up)
                        {
                            pnt2.X = pnt1.X + specWidth;
                            pnt2.Y = pnt1.Y + specLength;
                            Line line1 = new Line(pnt1, pnt2);
                            pnt1.X = pnt1.X - specWidth;
                            pnt1.Y = pnt2.Y;
                            Line line2 = new Line(pnt2, pnt1);
                            Line line3 = new Line(pnt1, pts[j + 1]);

                            arrowCap.AddToTail(line1);
                            arrowCap.AddToTail(line2);
                            arrowCap.AddToTail(line3);
                            arrowCap.CloseFigure(engine);

                            points.Y += specLength;
                        }
                        else if (((LinePoints)lines[j]).Compass == eRoutingCompass.Down)
                        {
                            pnt2.X = pnt1.X + specWidth;
                            pnt2.Y = pnt1.Y - specLength;
                            Line line1 = new Line(pnt1, pnt2);
                            pnt1.X = pnt1.X - specWidth;
                            pnt1.Y = pnt2.Y;
                            Line line2 = new Line(pnt2, pnt1);
                            Line line3 = new Line(pnt1, pts[j + 1]);
                            arrowCap.AddToTail(line1);
                            arrowCap.AddToTail(line2);
                            arrowCap.AddToTail(line3);
                            arrowCap.CloseFigure(engine);

                            points.Y -= specLength;
                        }

                        // The head is filled and outlined in the outline colour at half the
                        // outline weight, solid and round-joined; the segment style is then
                        // restored.
                        using (Style temp = new Style())
                        {
                            this.Style.CopyValue(temp);
                            temp.OutlineProperties.JoinStyle = LineJoinStyle.Round;
                            temp.OutlineProperties.EndCap = LineCap.Flat;
                            temp.OutlineProperties.Weight = new LineWeight(this.Style.OutlineProperties.Weight.Weight / 2);
                            temp.OutlineProperties.DashStyle = LineDashStyle.Solid;
                            temp.FillProperties.Color = temp.OutlineProperties.Color;
                            engine.Graphics.SetStyle(temp);
                            Rendering.FillGeometryPrimitive(engine, arrowCap);
                            Rendering.DrawGeometryPrimitive(engine, arrowCap);
                            engine.Graphics.SetStyle(style);
                        }
                    }
                    Rendering.DrawLine(engine, pts[j], points);
                }

            }
            #endregion
        }

        /// <summary>
        /// Returns false when the segment after k is shorter than 1 mm and the one after that runs
        /// in the same direction as k. A route going right, jogging down 0.5 mm and going right
        /// again therefore gets no head at the jog. The last two segments always return true.
        /// </summary>
        private bool CheckForDoubleArrows(int k, ArrayList Lines, Point2DCollection pts)
        {
            bool flag = true;
            if (k >= Lines.Count - 2)
            {
                return true;
            }
			if (((LinePoints)Lines[k + 1]).Length < 1 && ((LinePoints)Lines[k]).Compass == ((LinePoints)Lines[k + 2]).Compass)
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Places the grid 5 mm plus half its size off the tag. On a horizontal segment it goes
		/// below the tag for the Normal side and above it otherwise. On a vertical segment it goes
		/// left for the Normal side and right otherwise.
		/// </summary>
		private void DrawStreamGrid(IRenderEngine engine)
        {
            MeasurementUnit w = new MeasurementUnit(0, MeasurementUnitType.Millimeter); MeasurementUnit h = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
            Double xPos = 0.0; Double yPos = 0.0;

            w = streamGrid.Width;
            h = streamGrid.Height;

            ProcessStreamTagControlPointLocation.SetUnitType(MeasurementUnitType.Inch);

            eRoutingDirection tagOnVertOrHoriz = this.TagonVerticalOrHorizontal();

            if (tagOnVertOrHoriz == eRoutingDirection.Horizontal)
            {
                xPos = ProcessStreamTagControlPointLocation.X.Millimeter;
                if (streamGrid.Position == eOppositeSideType.Normal) { yPos = ProcessStreamTagControlPointLocation.Y.Millimeter + (h.Millimeter / 2) + 5; }
                else { yPos = ProcessStreamTagControlPointLocation.Y.Millimeter - (h.Millimeter / 2) - 5; }
            }
            else if (tagOnVertOrHoriz == eRoutingDirection.Vertical)
            {
                if (streamGrid.Position == eOppositeSideType.Normal) { xPos = ProcessStreamTagControlPointLocation.X.Millimeter - (w.Millimeter / 2) - 5; }
                else { xPos = ProcessStreamTagControlPointLocation.X.Millimeter + (w.Millimeter / 2) + 5; }
                yPos = ProcessStreamTagControlPointLocation.Y.Millimeter;
            }


            Point2D pos = new Point2D((MeasurementUnit)(new MeasurementUnit(xPos, MeasurementUnitType.Millimeter)), (MeasurementUnit)(new MeasurementUnit(yPos, MeasurementUnitType.Millimeter)));
            streamGrid.Location = pos;
            // The grid is refilled from the mass-balance stream on each draw, after being placed
            // beside the tag.
            streamGrid.FillGrid(this.MBStream);
            using (Style tempStyle = new Style())
            {
                tempStyle.TextProperties.Font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style);
                engine.Graphics.SetStyle(tempStyle);
                streamGrid.Render(engine);
                engine.Graphics.SetStyle(this.Style);
            }
        }

		/// <summary>
		/// The stream's table, where it is drawn, is hit with the stream.
		/// </summary>
		public override bool HitTest(Point2D point, IMeasurementUnit padWidth)
		{
			return base.HitTest(point, padWidth) || this.StreamGridHit(point);
		}

		/// <summary>
		/// A right-click on the stream's table shows the table's menu.
		/// </summary>
		public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
		{
			base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
			if (this.StreamGridHit(interactiveLogicalLocation))
			{
				this.streamGrid.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
			}
		}

		/// <summary>
		/// Whether the point lies on the stream's table while it is drawn (see DrawShape).
		/// </summary>
		private bool StreamGridHit(Point2D point)
		{
			return this.streamGrid.Visible && this.streamGrid.StreamGridStyle.Visible && this.streamGrid.HitTest(point, null);
		}

		/// <summary>
		/// No free text is drawn for the stream; with displayTag on, the tag box is drawn in its
		/// place.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
            if (displayTag)
            {
                DrawTagText(engine);
            }
        }
        #endregion

        /// <summary>
        /// Centres a box of the given text size on the tag point: a 10 × 4 mm text with the tag at
        /// (50, 20) mm gives a box from (45, 18) to (55, 22).
        /// </summary>
        public Rectangle2D TagRect(Size2D textSize)
        {
            MeasurementUnit w = new MeasurementUnit(0, MeasurementUnitType.Millimeter); MeasurementUnit h = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
            Double xPos = 0.0; Double yPos = 0.0;

            textSize.SetUnitType(MeasurementUnitType.Inch);
            w = textSize.Width;
            h = textSize.Height;

            ProcessStreamTagControlPointLocation.SetUnitType(MeasurementUnitType.Inch);
            xPos = ProcessStreamTagControlPointLocation.X.Millimeter - (w.Millimeter / 2);
            yPos = ProcessStreamTagControlPointLocation.Y.Millimeter - (h.Millimeter / 2);

            return new Rectangle2D(xPos, yPos, w.Millimeter, h.Millimeter, MeasurementUnitType.Millimeter);
        }

        public void DrawTagText(IRenderEngine engine)
        {
            Font TagFont = engine.Graphics.TextProperties.Font;
            // An empty tag or the None position draws nothing.
            if (processStreamTagAndPosition.ProcessStreamTag.Length >0)
            {
                if (processStreamTagAndPosition.Position == eProcessStreamTagPosition.None) { return; }

                string processTags = processStreamTagAndPosition.ProcessStreamTag;

                using (Style tempStyle = new Style())
                {
                    this.Style.CopyValue(tempStyle); 
                    tempStyle.FillProperties.Color = Color.White;
                    tempStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Center;
                    tempStyle.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                    tempStyle.OutlineProperties.Weight = new LineWeight( this.ProcessStreamTagAndPosition.BorderLineWeight);
                    tempStyle.OutlineProperties.EndCap = LineCap.Flat;
                    engine.Graphics.SetStyle(tempStyle);
                    Size2D desiredSize = Rendering.MeasureString(engine, processTags);
                    desiredSize.SetUnitType(MeasurementUnitType.Millimeter);
                    // The box is at least as wide as "555" in the current font, so a one-character
                    // tag gets the same box width as a three-character one.
                    String exampleString = "555";
                    Size2D stringSize = Rendering.MeasureString(engine, exampleString);
                    stringSize.SetUnitType(MeasurementUnitType.Millimeter);
                    if (desiredSize.Width.Millimeter < stringSize.Width.Millimeter)
                    {
                        desiredSize.Width = stringSize.Width;
                    }
                    Rectangle2D tagRect = TagRect(desiredSize);
                    ProcessStreamTagAndPosition.EleRectTag = new ElementRectangle(tagRect);
                    

                    ProcessStreamTagAndPosition.EleRectTag.Style.TextProperties.Font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style);

                    ProcessStreamTagAndPosition.EleRectTag.Style.OutlineProperties.Weight = new LineWeight( this.ProcessStreamTagAndPosition.BorderLineWeight);
                    ProcessStreamTagAndPosition.EleRectTag.Style.OutlineProperties.Color = this.Style.OutlineProperties.Color;
                    // The border shape sets up the tag element. None hides its outline, Rectangle
                    // has square corners, RoundedRectangle rounds by half the text height, Diamond
                    // turns a square the width of the box by 45°, and Circle is drawn here
                    // directly.
                    if (ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.None)
                    {
                        ProcessStreamTagAndPosition.EleRectTag.Style.OutlineProperties.Color = Color.Transparent;
                    }
                    else if (ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.Rectangle)
                    {
                        ProcessStreamTagAndPosition.EleRectTag.Style.OutlineProperties.Rounding = new MeasurementUnitExtended(new MeasurementUnit(0, MeasurementUnitType.Millimeter));
                    }
                    else if (ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.RoundedRectangle)
                    {
                        Size2D stringSizeVert = Rendering.MeasureString(engine, processTags);
                        ProcessStreamTagAndPosition.EleRectTag.Style.OutlineProperties.Rounding = new MeasurementUnitExtended(stringSizeVert.Height/2);
                    }
                    else if (this.ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.Diamond)
                    {
                        this.ProcessStreamTagAndPosition.EleRectTag.Angle = new Angle(45);
                        MeasurementUnit tempUnit = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
                        tempUnit.Millimeter = tagRect.Width.Millimeter;
                        this.ProcessStreamTagAndPosition.EleRectTag.Height = tempUnit;
                        ProcessStreamTagAndPosition.EleRectTag.Style.OutlineProperties.Rounding = new MeasurementUnitExtended(new MeasurementUnit(0, MeasurementUnitType.Millimeter));
                    }
                    else if (this.ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.Circle)
                    {
                        // The circle sits on a square as wide as the box and centred on it; it is
                        // filled and outlined before the text is written on it.
                        Rectangle2D circleRectangle = new Rectangle2D(tagRect.Left.Millimeter, tagRect.Center.Y.Millimeter - tagRect.Width.Millimeter / 2, tagRect.Width.Millimeter, tagRect.Width.Millimeter,MeasurementUnitType.Millimeter);

                        using (Polyspline polySpline = new Polyspline())
                        {
                            Arc topPost = new Arc(circleRectangle, 180, 360);
                            polySpline.AddToTail(topPost);
                            Rendering.FillGeometryPrimitive(engine, polySpline);
                            Rendering.DrawGeometryPrimitive(engine, polySpline);
                        }

                        Size2D stringSize2 = Rendering.MeasureString(engine, processTags);
                        stringSize2.SetUnitType(MeasurementUnitType.Millimeter);
                        Rectangle2D stringBox = new Rectangle2D(tagRect.Center.X.Millimeter - stringSize2.Width.Millimeter / 2, tagRect.Center.Y.Millimeter - stringSize2.Height.Millimeter / 2, stringSize2.Width.Millimeter, stringSize2.Height.Millimeter, MeasurementUnitType.Millimeter);
                        stringBox.Y = stringBox.Y + stringBox.Height * (0.075);
                        

                        Rendering.DrawScaledString(engine, processTags, stringBox);
                    }

                    if (this.ProcessStreamTagAndPosition.BorderShape != eProcessStreamTagBorder.Circle)
                    {
                        // A copy of the tag element is drawn, so the enlargement below leaves the
                        // stored tag rectangle unchanged. Rectangle borders get 20 % more width
                        // and 10 % more height as a margin.
                        eleRectTag = (ElementRectangle)ProcessStreamTagAndPosition.EleRectTag.Clone();
                        if (this.ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.Rectangle ||
                            this.ProcessStreamTagAndPosition.BorderShape == eProcessStreamTagBorder.RoundedRectangle)
                        {
                            eleRectTag.Width = eleRectTag.Width * 1.2;
                            eleRectTag.Height = eleRectTag.Height * 1.1;
                        }
                        eleRectTag.Render(engine);
                        Size2D stringSize2 = Rendering.MeasureString(engine, processTags);
                        stringSize2.SetUnitType(MeasurementUnitType.Millimeter);
                        Rectangle2D stringBox = new Rectangle2D(tagRect.Center.X.Millimeter - stringSize2.Width.Millimeter / 2, tagRect.Center.Y.Millimeter - stringSize2.Height.Millimeter / 2, stringSize2.Width.Millimeter, stringSize2.Height.Millimeter, MeasurementUnitType.Millimeter);
                        // The text box is moved down by 7.5 % of its height.
                        stringBox.Y = stringBox.Y + stringBox.Height * (0.075);

                        Rendering.DrawScaledString(engine, processTags, stringBox);
                    }

                    engine.Graphics.SetStyle(this.Style);
                }
            }
        }

		protected override void CloneInternals(BaseObject shallowCopy, Boolean resetNontransferableData)
		{
			// Automatic rerouting is switched off on this stream before the base clone runs. The
			// copy then receives the tag distance, flags and settings, and a cloned tag object
			// owned by the copy.
			RerouteAutomaticallyFalse();
			base.CloneInternals(shallowCopy, resetNontransferableData);

			if (!(shallowCopy is ProcessStream))
				return;

			((ProcessStream)shallowCopy).ComponentsList = (ArrayList)componentsList.Clone();
            ProcessStream tempP = (ProcessStream)shallowCopy;
            tempP.MBStream.IonicList = (ArrayList)ionicList.Clone();
            tempP.MBStream = (MassBalanceStream)mbStream.Clone();
            tempP.distanceFromStart.Millimeter = distanceFromStart.Millimeter;
            tempP.firstTimeCreation = firstTimeCreation;
            tempP.Style = Style.Clone() as Style;
            tempP.ProcessStreamTag = processStreamTag;
            tempP.ProcessStreamDescription = processStreamDescription;
            tempP.processStreamTagControlPointLocation = processStreamTagControlPointLocation;
            tempP.SetFlow = (SetDynamicFlow)setDynamicFlow.Clone();
            tempP.SetTemperature = setTemperature;
            tempP.SetPressure = setPressure;
            tempP.DesignFactor = designFactor;
            tempP.SetDensity = (SetFixedDensity)setFixedDensity.Clone();
            tempP.SetCalculationDirection = (SetStreamCalculationDirection)setStreamCalculationDirection.Clone();
            // The process tags are blank on the copy, while the tag text, description and display
            // flags carry over.
            tempP.FlowTag = "";
            tempP.TemperatureTag = "";
            tempP.PressureTag = "";
            tempP.DisplayTag = this.DisplayTag;
            tempP.DisplayOnFlowsheetTable = this.DisplayOnFlowsheetTable;
            
            // The cloned tag object is re-owned by the copy, so it refers to the new stream rather
            // than this one.
            tempP.processStreamTagAndPosition = (ProcessStreamTagAndPosition)processStreamTagAndPosition.Clone();
            tempP.processStreamTagAndPosition.Owner = tempP;


            // These calls make sure this stream's own designer points exist after cloning.
            if (datapt == null)
            {
                datapt = DataPointNew();
            }

            if (designpt == null)
            {
                designpt = DesignPointNew();
            }
        }

		private void RerouteAutomaticallyFalse()
		{
            base.RerouteAutomatically = false;
			this.NeedToReroute = false;
		}

		/// <summary>
		/// On joining a diagram, the stream re-links its tag object and grid, sets line routing and
		/// the custom cursor, and makes sure both designer points exist. It then shares its
		/// component list with them and hides the points unless one of them is connected.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			this.AssignPaternity();
			#region Behavior

            this.Behavior.ConnectorRouting = ConnectorRouting.Lines;
			this.Behavior.Cursor = CursorStyle.Custom;
			// The data and design points show while they are visible, selected or not.
			this.Behavior.ShowInNormalState |= ShowElementAttributes.ConnectionPoints;
			#endregion

            if (datapt == null)
            {
			    datapt = DataPointNew();
            }
            if (datapt != null)
            {
                datapt.ComponentsList = componentsList;
            }
            if (designpt == null)
            {
                designpt = DesignPointNew();
            }
            if (designpt != null)
            {
                designpt.ComponentsList = componentsList;
            }

			if (firstTimeCreation)
			{
				firstTimeCreation = false;
			}




            if (datapt != null && designpt != null)
            {
                SetDesignerPointVisibility(false);
            }
        }

		/// <summary>
		/// Event raised when a property has changed.
		/// </summary>
		/// <param name="source">Object for which the property has changed.</param>
		/// <param name="e">The event arguments for the event.</param>
		protected override void OnPropertyChanged(BaseObject source, PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(source, e);
		}

		protected override void OnConnected(ConnectivityEventArgs e)
		{

			base.OnConnected(e);
		}

		/// <summary>
		/// Returning null means no extra connection point is created at an arbitrary place on the
		/// stream.
		/// </summary>
		protected override ConnectionPoint CreateDynamicConnectionPoint(Point2D point)
		{
			return null;
		}

		protected override void OnDoubleClick(DiagramMouseEventArgs e)
		{
			CanRaiseEvents();
		}

		/// <summary>
		/// For a point on a process stream, returns the unit ID of the unit plugged into that
		/// stream. If several plug points reach units, the last one in the list wins, and anything
		/// else gives 0.
		/// </summary>
		private int ConnectedProcessID(ConnectionPoint connectionPoint)
		{
			int id = 0;

			if (connectionPoint.Owner is ProcessStream)
			{
				foreach (PlugPoint pt in ((ProcessStream)connectionPoint.Owner).PlugPoints)
				{
					if (pt.ConnectedTo != null && pt.ConnectedTo.Owner != null)
					{
						if (pt.ConnectedTo.Owner is IProcessUnit)
						{
							id = ((IProcessUnit)(pt.ConnectedTo.Owner)).ProcessUnitID;
						}
					}
				}
			}

			return id;
		}

		/// <summary>
		/// Returns the first Input plug point of the connector that owns plugPoint, or null when it
		/// has none.
		/// </summary>
		private PlugPoint GetDesignConnectorStart(PlugPoint plugPoint)
		{
			PlugPointCollection plugPoints = plugPoint.Owner.PlugPoints;
			PlugPoint checkPlugPoint = null;

			bool flag = false;
			for (int i = 0; i < plugPoints.Count; i++)
			{
				checkPlugPoint = plugPoints[i];
				if (checkPlugPoint.Type == PlugPointType.Input)
				{
					flag = true;
					break;
				}
			}
			if (flag && checkPlugPoint != null)
			{
				return checkPlugPoint;
			}

			return null;
		}

		/// <summary>
		/// Runs only when the stream's Output point named "Design Point" takes a plug from a
		/// DesignConnector. The connector's input end then shows what it reaches: a design block or
		/// flowsheet designer, a unit designer or a controller. That element receives this stream's
		/// name, type, ID and tag.
		/// </summary>
		private void ConnectDesignPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			int processUnitID = this.ConnectedProcessID(connectionPoint);

			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Output &&
				connectionPoint.Name == "Design Point" && plugPoint.Owner is DesignConnector)
			{
				PlugPoint start = GetDesignConnectorStart(plugPoint);

				if (start != null)
				{
					ConnectionPoint pnt = start.ConnectedTo;
					if (pnt != null)
					{
						// A connector whose input end is on a point named "Charge In" turns this
						// stream's outline MediumOrchid.
						if (pnt.Name == "Charge In")
						{
							this.Style.OutlineProperties.Color = Color.MediumOrchid;
						}

						// Design blocks and the flowsheet designer receive the design variable
						// from this stream's design point when it has one, together with the fixed
						// description, the type "ProcessStream", the ID and the tag.
						if (pnt.Owner is DesignBlock || pnt.Owner.FriendlyTypeName == "FlowsheetDesigner")
						{
							if (this.DesignPoint == null)
							{
								this.DesignPointNew();
							}
							DesignValueAndUnit designContent = this.DesignPoint.Design;
							if (designContent != null)
							{
								((DesignBlock)pnt.Owner).DesignVariable = designContent;
							}
							((DesignBlock)pnt.Owner).DesignPoint = this.Description;
							((DesignBlock)pnt.Owner).DesignPointType = "ProcessStream";
							((DesignBlock)pnt.Owner).DesignPointID = this.processStreamID.ToString();
							((DesignBlock)pnt.Owner).DesignPointTag = this.processStreamTag.ToString();
						}
						if (pnt.Owner.Description == "UnitDesigner")
						{
							// A unit designer linked input to input is left unchanged.
							if (pnt.Type == ConnectionPointType.Input && plugPoint.Type == PlugPointType.Input)
							{
								return;
							}
							((UnitDesigner)pnt.Owner).DesignPoint = this.Description;
							((UnitDesigner)pnt.Owner).DesignPointType = "ProcessStream";
							((UnitDesigner)pnt.Owner).DesignPointID = this.ProcessStreamID.ToString();
							((UnitDesigner)pnt.Owner).DesignPointTag = this.ProcessStreamTag;
							((UnitDesigner)pnt.Owner).ProcessUnitID = processUnitID;
							if (this.designpt != null)
							{
								DesignValueAndUnit designContent2 = this.designpt.Design;
								if (designContent2 != null)
								{
									((UnitDesigner)pnt.Owner).DesignVariable = designContent2;
								}
							}
						}
						// A controller receives the stream as its control point by description,
						// type and ID.
						if (pnt.Owner.Description == "Controller")
						{
							((Controller)pnt.Owner).ControlPoint = this.Description;
							((Controller)pnt.Owner).ControlPointType = "ProcessStream";
							((Controller)pnt.Owner).ControlPointID = this.ProcessStreamID.ToString();
						}
					}
				}
			}
		}

		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			if (connectionPoint == null)
			{
				return;
			}
			// Null points and routing-line dynamic points are ignored before the base handler, so
			// neither reaches the design-point logic.
			if (connectionPoint is RoutingLineDynamicConnectionPoint)
			{
				return;
			}
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			ConnectDesignPoint(connectionPoint, plugPoint);

		}

		/// <summary>
		/// The element's ToolTip content;
		/// </summary>
		public override String Tooltip
		{
			get
			{
				// A connected West plug counts as the source and a connected East plug as the
				// sink, and the text pairs the tag with that state. With the tag "12" and only the
				// West end plugged in, the result is "12, End Connected".
				bool sourceConnected = false;
				bool sinkConnected = false;
				foreach (PlugPoint pt in this.PlugPoints)
				{
					if (pt.PositionType == ElementPointPositionType.West && pt.ConnectedTo != null)
						sourceConnected = true;

					if (pt.PositionType == ElementPointPositionType.East && pt.ConnectedTo != null)
						sinkConnected = true;
				}

				if (sourceConnected && sinkConnected)
				{
					return this.ProcessStreamTag + ", Connected";
				}
				if (sourceConnected)
				{
					return this.ProcessStreamTag + ", End Connected";
				}
				if (sinkConnected)
				{
					return this.ProcessStreamTag + ", Start Connected";
				}

				return this.ProcessStreamTag + ", Not Connected";
			}
			set { base.Tooltip = value; }
		}

		protected override void OnPluggingIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
			base.OnPluggingIntoConnectionPoint(plugPoint, connectionPoint);
		}

        protected override void OnPluggedIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
        {
			// Plugging a stream end into a data or design point is refused with a message. The
			// plug is taken off that point's connections, and the base handler does not run.
			if (connectionPoint is DesignPoint || connectionPoint is DataPoint)
			{
				MessageBox.Show("Please do not connect a Process Stream to a DesignPoint or to a DataPoint.", "Error", MessageBoxButtons.OK);
                connectionPoint.Connections.Remove(plugPoint);
			}
			else
			{
                base.OnPluggedIntoConnectionPoint(plugPoint, connectionPoint);

			// When the input end is plugged into a feed or previous-page flag, the flag is
			// remembered. When it is plugged in elsewhere, an empty description takes the point's
			// Product.
			if (plugPoint.Type == PlugPointType.Input)
			{
				if (connectionPoint.Owner is IStreamFlagFeed || connectionPoint.Owner is IStreamFlagPrevPage)
				{
					plugpointStartOwner = connectionPoint.Owner;
				}
				else if (this.ProcessStreamDescription == "")
				{
					this.ProcessStreamDescription = connectionPoint.Product;
				}
			}
			else if (plugPoint.Type == PlugPointType.Output)
			{
				// An empty description is filled from the equipment. A point name containing
				// "input" or "inlet", in any case, gives "Feed to " plus the unit's process name,
				// for example "Feed to Mill"; any other point name is used as it is.
				if (this.ProcessStreamDescription == ""
					&& connectionPoint.Owner is IEquipmentTag
					&& !(connectionPoint.Owner is IStreamFlagProduct)
					&& !(connectionPoint.Owner is IStreamFlagNextPage))
				{
					if (connectionPoint.Name.ToLower().Contains("input") || connectionPoint.Name.ToLower().Contains("inlet"))
					{
						this.ProcessStreamDescription = "Feed to " + ((IEquipmentTag)connectionPoint.Owner).FriendlyProcessName;
					}
					else
					{
						this.ProcessStreamDescription = connectionPoint.Name;
					}
				}

				// A product or next-page flag at the output end with an empty flag tag takes the
				// description in upper case.
				if (connectionPoint.Owner is IStreamFlagProduct || connectionPoint.Owner is IStreamFlagNextPage)
				{
					if (connectionPoint.Owner is IStreamFlagProduct && ((IStreamFlagProduct)connectionPoint.Owner).StreamFlagTag == "")
						((IStreamFlagProduct)connectionPoint.Owner).StreamFlagTag = this.ProcessStreamDescription.ToUpper();
					if (connectionPoint.Owner is IStreamFlagNextPage && ((IStreamFlagNextPage)connectionPoint.Owner).StreamFlagTag == "")
						((IStreamFlagNextPage)connectionPoint.Owner).StreamFlagTag = this.ProcessStreamDescription.ToUpper();
				}

				// If the input end was plugged into a feed or previous-page flag earlier, that
				// flag's empty tag takes the equipment's process name in upper case, for example
				// "MILL". This works only when the input end was plugged in first.
				if (plugpointStartOwner != null)
				{
					if (plugpointStartOwner is IStreamFlagFeed || plugpointStartOwner is IStreamFlagPrevPage)
					{
						if (connectionPoint.Owner is IEquipmentTag)
						{
							if (plugpointStartOwner is IStreamFlagFeed && ((IStreamFlagFeed)plugpointStartOwner).StreamFlagTag == "")
								((IStreamFlagFeed)plugpointStartOwner).StreamFlagTag = ((IEquipmentTag)connectionPoint.Owner).FriendlyProcessName.ToUpper();
							if (plugpointStartOwner is IStreamFlagPrevPage && ((IStreamFlagPrevPage)plugpointStartOwner).StreamFlagTag == "")
								((IStreamFlagPrevPage)plugpointStartOwner).StreamFlagTag = ((IEquipmentTag)connectionPoint.Owner).FriendlyProcessName.ToUpper();
						}
					}
				}
				}
			}
		}

		protected override void OnUnpluggedFromConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
			base.OnUnpluggedFromConnectionPoint(plugPoint, connectionPoint);
		}
        /// <summary>
        /// After the base handling, every unit designer still reached from the disconnecting
        /// connector's plug points has its unit ID reset to 0.
        /// </summary>
        protected override void OnDisconnectingFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectingFromPlugPoint(connectionPoint, plugPoint);
            
            foreach (PlugPoint pt in plugPoint.Owner.PlugPoints)
            {
                if (pt.ConnectedTo != null && pt.ConnectedTo.Owner != null)
                {
                    if (pt.ConnectedTo.Owner is UnitDesigner)
                    {
                        ((UnitDesigner)pt.ConnectedTo.Owner).ProcessUnitID = 0;
                    }
                }
            }
        }

		/// <summary>
		/// Text cannot be edited in place on a stream.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		/// <summary>
		/// Builds ControlPoint Collection with Data Points and Design Points
		/// </summary>
		/// <returns></returns>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection points = base.BuildControlPoints();

			// The tag handle is a yellow centre control point, made on the first build and added
			// again on every later build.
			if (processStreamTagControlPoint == null)
			{
				processStreamTagControlPoint = new ControlPoint(ElementPointPositionType.Center, Point2DExtended.Empty);

				processStreamTagControlPoint.FillColor = Color.Yellow;

			}
			points.Add(processStreamTagControlPoint);
			return points;
        }

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == processStreamTagControlPoint)
			{
				return true;
			}

			return base.GetElementPointCallbackSupported(elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == processStreamTagControlPoint)
			{
                // The first request turns the stored tag point into a distance; after loading,
                // that point is the one read from the file. From then on, the point is recomputed
                // from the distance each time.
                if (!loading)
                {
                    InitializeRelativeDistance(processStreamTagControlPointLocation);
                    loading = true;
                }
                else
                {
                    processStreamTagControlPointLocation = GetCustomElementPointLocation();
                    
                }
                
                return processStreamTagControlPointLocation;
            }

			return base.GetElementPointLocationCallback(elementPoint);
        }

		protected override void TransformStartAndEndPoints(ITransformOperation operation)
		{
			base.TransformStartAndEndPoints(operation);

			// The tag is updated after the start and end points move, so it follows the moved
			// route.
			TransformControlPoint(operation);
		}

		protected override void TransformRoutingPoints(ITransformOperation operation)
		{
			base.TransformRoutingPoints(operation);
		}

		protected virtual void TransformControlPoint(ITransformOperation operation)
		{
			if (operation.IsEmpty)
			{
				return;
			}

			RaisePropertyChangingEvent("ProcessStreamTagControlPoint");
			RaiseSizePositionChangingEvent();
			using (TransformOperationQueue queue = new TransformOperationQueue(processStreamTagControlPointLocation.GetUnitType()))
			{
				queue.Enqueue(operation);
				processStreamTagControlPointLocation = queue.TransformPoint(processStreamTagControlPointLocation);
			}
			// The transformed point is then replaced by the point recomputed from
			// distanceFromStart, so the tag keeps its distance along the moved route.
			processStreamTagControlPointLocation = GetCustomElementPointLocation();

			RaiseSizePositionChangedEvent();
			RaisePropertyChangedEvent("ProcessStreamTagControlPoint");
		}

        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Refuses moves whose offset may not be adjusted; otherwise the offset is snapped onto
            // the route and the move is allowed.
            if (!allowAdjustingOffset)
            {
                return false;
            }
            PositionControPoint(ref offset);
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // The offset point becomes a distance, clamped when MoveTagToEnd is on, and the stored
            // tag point is rebuilt from it so the tag stays on the route.
            Point2D newLoc = this.ProcessStreamTagControlPointLocation;
            newLoc.Offset((Point2D)offset);
            InitializeRelativeDistance(newLoc);
            newLoc = GetCustomElementPointLocation();
            processStreamTagControlPointLocation = newLoc;

        }

        

        #endregion CycadInformationProviderOverrides

        private void UpdateStreamGridStream(MassBalanceStream CheckStreamGridComponents)
        {
            MassBalanceStream tempStream = (MassBalanceStream)MBStream.Clone();
            if (CheckStreamGridComponents.FlowList.Count != tempStream.FlowList.Count)
            {
                foreach (Flow nflow in tempStream.FlowList)
                {
                    foreach (Flow mflow in CheckStreamGridComponents.FlowList)
                    {
                        if (nflow.Component == mflow.Component && nflow.State == mflow.State)
                        {
                            nflow.CompositionCheck = mflow.CompositionCheck;
                        }
                    }
                }
                foreach (Composition comp in tempStream.ElementList)
                {
                    foreach (Composition comp1 in CheckStreamGridComponents.ElementList)
                    {
                        comp.CompositionCheck = comp1.CompositionCheck;
                    }
                }
                foreach (Composition comp in tempStream.ElementSolidList)
                {
                    foreach (Composition comp1 in CheckStreamGridComponents.ElementSolidList)
                    {
                        comp.CompositionCheck = comp1.CompositionCheck;
                    }
                }
                foreach (Composition comp in tempStream.ElementLiquidList)
                {
                    foreach (Composition comp1 in CheckStreamGridComponents.ElementLiquidList)
                    {
                        comp.CompositionCheck = comp1.CompositionCheck;
                    }
                }
                foreach (Composition comp in tempStream.ElementGasList)
                {
                    foreach (Composition comp1 in CheckStreamGridComponents.ElementGasList)
                    {
                        comp.CompositionCheck = comp1.CompositionCheck;
                    }
                }
                foreach (Composition comp in tempStream.ElementAqueousList)
                {
                    foreach (Composition comp1 in CheckStreamGridComponents.ElementAqueousList)
                    {
                        comp.CompositionCheck = comp1.CompositionCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Sets every flowrate in the mass-balance flow list to zero.
        /// </summary>
        public void ResetFlow()
        {
            int mbstreamCount = this.mbStream.FlowList.Count;
            for (int j = 0; j < mbstreamCount; j++)
            {
                ((Flow)this.mbStream.FlowList[j]).Flowrate = 0.0;
            }
        }

        /// <summary>
        /// Reads false and ignores writes while there is no grid.
        /// </summary>
        public Boolean DisplayStreamGrid
        {
            get
            {
                if (streamGrid == null)
                    return false;

                return streamGrid.Visible;
            }
            set
            {
                if(streamGrid != null)
                    streamGrid.Visible = value;
            }
        }

        public void CopyFlow(ProcessStream ps)
        {
            // Copies flowrates by position, so ps needs at least as many flow entries as this
            // stream, in the same order.
            int mbstreamCount = this.mbStream.FlowList.Count;
            for (int j = 0; j < mbstreamCount; j++)
            {
                ((Flow)this.mbStream.FlowList[j]).Flowrate = ((Flow)ps.mbStream.FlowList[j]).Flowrate;
            }
        }
        private bool changed = false;

        /// <summary>
        /// Stores the sender's tag settings as XML with fromUnit set, so the StreamParameters
        /// setter records the text without applying it.
        /// </summary>
        public void RaiseXmlPropertyChangingEvent(ProcessStream sender, string name)
        {
            string streamParams = GetXmlStreamParameters(sender);
            fromUnit = true;
            this.StreamParameters = streamParams;
            this.changed = true;
        }
        /// <summary>
        /// Stores the settings after the change while fromUnit is still true from the changing
        /// call, then clears it. Only later assignments apply the XML to the tag object.
        /// </summary>
        public void RaiseXmlPropertyChangedEvent(ProcessStream sender, string name)
        {
            this.StreamParameters = GetXmlStreamParameters(sender);
            this.changed = false;
            this.fromUnit = false;
        }



        private string streamParameters = "";
        [Description("StreamParameters")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string StreamParameters
        {
            set
            {
                if (streamParameters != value)
                {
                    RaisePropertyChangingEvent("StreamParameters");
                    streamParameters = value;
                    RaisePropertyChangedEvent("StreamParameters");
                }
                // With fromUnit false, the XML is applied even when the text did not change.
                if (!fromUnit)
                {
                    ExecuteUndo();
                }
            }
            get
            {
                return streamParameters;
            }
        }
        /// <summary>
        /// Applies the stored XML to the tag object and redraws the page when there is one.
        /// </summary>
        private void ExecuteUndo()
        {
            this.SetStreamParameters();
            if(this.Page != null)
                this.Page.Invalidate();
        }
        public void AppendXmlNode(XmlNode parent, string name, string value)
        {
            XmlElement el = parent.OwnerDocument.CreateElement(name);
            el.InnerText = value;
            parent.AppendChild(el);
        }
        /// <summary>
        /// Wraps the sender's ID and nine tag settings in a ProcessStream element, for example
        /// &lt;ProcessStream&gt;&lt;ProcessStreamID&gt;7&lt;/ProcessStreamID&gt;&lt;Tag&gt;…&lt;/Tag&gt;…&lt;/ProcessStream&gt;.
        /// A null sender gives an empty string, which SetStreamParameters skips.
        /// </summary>
        private string GetXmlStreamParameters(ProcessStream sender)
        {
            XmlDocument doc = new XmlDocument();
            doc.CreateDocumentFragment();
            XmlNode node = doc.CreateElement("ProcessStream");
            if(sender != null)
            {
                this.AppendXmlNode(node, "ProcessStreamID", sender.ProcessStreamID.ToString());
                sender.XmlProcessStreamWriteVerbose(node, doc);
                doc.AppendChild(node);
            }

            return doc.InnerXml;
        }
        private void SetStreamParameters()
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the parser from fetching external resources while it loads the
            // XML.
            doc.XmlResolver = null;
            if (streamParameters != "")
            {
                // Any failure in parsing or reading is swallowed, and settings read before the
                // failing one stay applied. For example, a bad BorderLineWeight leaves the tag,
                // description, position, shape and flags already set.
                try
                {
                    doc.LoadXml(streamParameters);
                    XmlNode node = doc.SelectSingleNode("ProcessStream");
                    if (node != null)
                    {
                        if(this != null)
                            this.XmlProcessStreamReadVerbose(node);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Writes the nine tag settings as child elements in the order XmlProcessStreamReadVerbose
        /// expects; enums and booleans go out as their names, for example "True".
        /// </summary>
        public virtual void XmlProcessStreamWriteVerbose(XmlNode node, XmlDocument doc)
        {
            CycadXml cx = new CycadXml();
            
            cx.AppendXmlNode(node, "Tag", this.processStreamTagAndPosition.ProcessStreamTag);
            cx.AppendXmlNode(node, "Description", this.processStreamTagAndPosition.ProcessStreamDescription);
            cx.AppendXmlNode(node, "Position", this.processStreamTagAndPosition.Position.ToString());
            cx.AppendXmlNode(node, "BorderShape", this.processStreamTagAndPosition.BorderShape.ToString());
            cx.AppendXmlNode(node, "DisplayOnFlowsheet", this.processStreamTagAndPosition.DisplayOnFlowsheetTable.ToString());
            cx.AppendXmlNode(node, "DisplayTag", this.processStreamTagAndPosition.DisplayTag.ToString());
            cx.AppendXmlNode(node, "MoveToEnd", this.processStreamTagAndPosition.MoveTagToEnd.ToString());
            cx.AppendXmlNode(node, "BorderLineWeight", this.processStreamTagAndPosition.BorderLineWeight.Value.ToString());
            cx.AppendXmlNode(node, "TagSpacing", this.processStreamTagAndPosition.TagSpacing.Millimeter.ToString());
        }

        /// <summary>
        /// Reads the nine settings back into the tag object, not into this stream's fields; the
        /// field getters pick them up on their next read.
        /// </summary>
        public virtual void XmlProcessStreamReadVerbose(XmlNode nodeP)
        {
            CycadXml cx = new CycadXml();

            string paramVal = "";
            XmlNode pNode = nodeP;

            paramVal = cx.ReadXmlNode(pNode, "Tag");
            this.processStreamTagAndPosition.ProcessStreamTag = paramVal;
            paramVal = cx.ReadXmlNode(pNode, "Description");
            this.processStreamTagAndPosition.ProcessStreamDescription = paramVal;
            paramVal = cx.ReadXmlNode(pNode, "Position");
            ReadPosition(paramVal);
            paramVal = cx.ReadXmlNode(pNode, "BorderShape");
            ReadShape(paramVal);
            paramVal = cx.ReadXmlNode(pNode, "DisplayOnFlowsheet");
            // Only the exact text "True" sets a flag; any other text clears it.
            if (paramVal == "True")
            {
                this.processStreamTagAndPosition.DisplayOnFlowsheetTable = true;
            }
            else
            {
                this.processStreamTagAndPosition.DisplayOnFlowsheetTable = false;
            }
            paramVal = cx.ReadXmlNode(pNode, "DisplayTag");
            if (paramVal == "True")
            {
                this.processStreamTagAndPosition.DisplayTag = true;
            }
            else
            {
                this.processStreamTagAndPosition.DisplayTag = false;
            }
            paramVal = cx.ReadXmlNode(pNode, "MoveToEnd");
            if (paramVal == "True")
            {
                this.processStreamTagAndPosition.MoveTagToEnd = true;
            }
            else
            {
                this.processStreamTagAndPosition.MoveTagToEnd = false;
            }
            paramVal = cx.ReadXmlNode(pNode, "BorderLineWeight");
            // Both numbers are parsed with double.Parse, so text that is not a number throws and
            // stops the read at this point.
            this.processStreamTagAndPosition.BorderLineWeight = new MeasurementUnit(double.Parse(paramVal), MeasurementUnitType.PointSize);
            paramVal = cx.ReadXmlNode(pNode, "TagSpacing");
            this.processStreamTagAndPosition.TagSpacing = new MeasurementUnit(double.Parse(paramVal), MeasurementUnitType.Millimeter);
            
        }

        /// <summary>
        /// Text matching none of the four names leaves the current border shape as it was.
        /// </summary>
        private void ReadShape(string argV1)
        {
            if (argV1 == "Circle")
            {
                processStreamTagAndPosition.BorderShape = eProcessStreamTagBorder.Circle;
            }
            if (argV1 == "None")
            {
                processStreamTagAndPosition.BorderShape = eProcessStreamTagBorder.None;
            }
            if (argV1 == "Rectangle")
            {
                processStreamTagAndPosition.BorderShape = eProcessStreamTagBorder.Rectangle;
            }
            if (argV1 == "RoundedRectangle")
            {
                processStreamTagAndPosition.BorderShape = eProcessStreamTagBorder.RoundedRectangle;
            }
        }

        /// <summary>
        /// Maps the nine position names; any other text leaves the position unchanged.
        /// </summary>
        private void ReadPosition(string argV1)
        {
            if (argV1 == "BottomCenter")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.BottomCenter;
            }
            if (argV1 == "BottomLeft")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.BottomLeft;
            }
            if (argV1 == "BottomRight")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.BottomRight;
            }
            if (argV1 == "MiddleLeft")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.MiddleLeft;
            }
            if (argV1 == "MiddleRight")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.MiddleRight;
            }
            if (argV1 == "TopCenter")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.TopCenter;
            }
            if (argV1 == "TopLeft")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.TopLeft;
            }
            if (argV1 == "TopRight")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.TopRight;
            }
            if (argV1 == "None")
            {
                processStreamTagAndPosition.Position = eProcessStreamTagPosition.None;
            }
        }

        
    }
}
