/*
 * Draws a process stream as a routed connector on a diagram and exposes the figures of its
 * attached mass-balance stream as formatted text for the property grid. On every draw, DrawShape
 * calls DrawUnderCarriage first, which rebuilds the shared pts and lines collections from the
 * start, routing and end points and strokes each segment with its own arrowhead.
 * PositionDesignerPoints then reads those collections to place the data point. A tag bubble is
 * drawn by DrawText at a control point whose untransformed position is kept in
 * processStreamTagControlPointLocation. When the route changes, when the handle is dragged, or
 * when the element is added to a diagram, that position is snapped onto a segment with the help of
 * DistanceFromLine. SerializeObjectInfo and DeserializeObjectInfo read and write the stream's
 * state in one fixed order under a dotted version number.
 */
using System;
using System.Xml.Serialization;
using System.CodeDom;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using System.Collections;

namespace DorvoTec
{
	/// <summary>
	/// The attributes register the class as a custom element type under the ProcessStreamLarge name
	/// and attach its type converter for property editing.
	/// </summary>
	[CustomElementType("ProcessStreamLarge", "Dana", "Old Library")]
	[Description("ProcessStreamLarge")]
	[CycadElement("Process Stream"), TypeConverter(typeof(CycadElementTypeConverter))]
	//---------------------------------------------------------------------------
	public class ProcessStreamLarge : RoutingConnector, IDataPointContainer
	//---------------------------------------------------------------------------
	{
		/// <summary>
		/// Shared by all instances and read only while an instance's field initializers run, so a
		/// later change affects only streams created afterwards.
		/// </summary>
		private static int decimals = 4;
		/// <summary>
		/// Composite format built from decimals, giving "{0:f4}". With it, 12.5 formats as
		/// "12.5000". Every Process Conditions getter formats its number through this string.
		/// </summary>
		private string precision = "{0:f" + decimals + "}";
		private string connectionTag = "";
		private double designFactor = 1.0;
		/// <summary>
		/// Read-only text returned by DataAndDesignPoints, whose grid entry carries the editor for
		/// adding data and design points.
		/// </summary>
		private string dataAndDesignPoints = "Points";
		private MeasurementUnit lineWidth = MeasurementUnit.Empty;
		/// <summary>
		/// Pixel-based defaults that the two-point constructor copies into lineWidth,
		/// headArrowLength and headArrowWidth.
		/// </summary>
		private readonly MeasurementUnit DefaultArrowWidth = new MeasurementUnit(0.4, MeasurementUnitType.Pixel);
		private readonly MeasurementUnit DefaultHeadArrowLength = new MeasurementUnit(0.4, MeasurementUnitType.Pixel);
		private readonly MeasurementUnit DefaultHeadArrowWidth = new MeasurementUnit(0.2, MeasurementUnitType.Pixel);
		private MeasurementUnit headArrowLength = MeasurementUnit.Empty;
		private MeasurementUnit headArrowWidth = MeasurementUnit.Empty;
		/// <summary>
		/// Created lazily by BuildControlPoints and then reused. The element-point callbacks
		/// compare against it by reference to tell the tag handle apart from the base class's
		/// points.
		/// </summary>
		private ControlPoint processStreamTagControlPoint = null;
		private string processStreamTag = "000";
		private string processStreamDescription = "";
		/// <summary>
		/// Tag position in untransformed form. ProcessStreamTagControlPoint maps it through
		/// GetTransformedPoint when read. The snapping code in OnRoutingPointsCollectionChanged,
		/// RepositionProcessStreamTag and PositionControPoint writes into it directly, so those
		/// writes raise no property events.
		/// </summary>
		private Point2D processStreamTagControlPointLocation = new Point2D(0, 0, MeasurementUnitType.Pixel);
		/// <summary>
		/// pts and lines are rebuilt by each DrawUnderCarriage or LinesAndPoints call. pts holds
		/// the start point, the routing points and the end point in order, and lines holds one
		/// LinePoints per consecutive pair. PositionDesignerPoints reads both, so it sees the
		/// geometry of the last draw.
		/// </summary>
		private Point2DCollection pts = new Point2DCollection();
		/// <summary>
		/// Entries are LinePoints and are cast back on every read. Index i describes the segment
		/// from pts[i] to pts[i + 1].
		/// </summary>
		private ArrayList lines = new ArrayList();
		/// <summary>
		/// Source of every Process Conditions readout and of the flow lists used by ResetFlow,
		/// CopyFlow and CloneInternals. It is serialized as an object and can be replaced through
		/// MBStream.
		/// </summary>
		private MassBalanceStream mbStream = new MassBalanceStream();
		/// <summary>
		/// Scratch value reused while segments are classified. It is overwritten for each segment
		/// and copied into that segment's LinePoints, so its value between calls is only the last
		/// segment's direction.
		/// </summary>
		private eRoutingCompass compass = eRoutingCompass.Right;
		/// <summary>
		/// Exposed as LinkedStreamID and serialized; -1 is the value before anything assigns it.
		/// </summary>
		private int processStreamID = -1;
		/// <summary>
		/// Serialized with the stream and copied by CloneInternals. OnAddToDiagram sets it to false
		/// on the first add.
		/// </summary>
		private bool firstTimeCreation = true;
		/// <summary>
		/// Default data point: a slave connection point positioned at the start flange offset. Both
		/// public constructors put it into dataPoints, PositionDesignerPoints sets its offset, and
		/// deserialization replaces it with the object stored last.
		/// </summary>
		private DataPoint datapt = new DataPoint(ConnectionPointType.Slave, ElementPointPositionType.StartFlangeOffset, "Data Point");
		private ArrayList componentsList = new ArrayList();
		/// <summary>
		/// Offset applied through MoveElementPointCallback after a routing change.
		/// GetElementPointLocationCallback replaces it with its PageToWorld conversion each time
		/// the tag handle's location is requested.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// Created by both public constructors but not by the archive constructor.
		/// DeserializeObjectInfo creates it only when the archive lists at least one data point, so
		/// after loading it can be null.
		/// </summary>
		private ConnectionPointCollection dataPoints;
		/// <summary>
		/// Set by RepositionProcessStreamTag to the old tag position minus the new one, on each
		/// axis.
		/// </summary>
		private Point2D ptLoc;
		private Polyspline body = new Polyspline();
		private UserVariablesList userVariablesList = new UserVariablesList();
		private string userVariables = "";

		#region Construction

		//-------------------------------------------------------------------------------
		public ProcessStreamLarge(Point2D start, Point2D end) : base(start, end)
		//-------------------------------------------------------------------------------
		{
			// Both public constructors apply the same 1 pt outline, filled arrow end cap and 7 pt
			// Segoe UI font. DrawUnderCarriage sizes its arrowheads from this end cap's Size, and
			// DrawText builds its font from this text style.
			MeasurementUnit unit = new MeasurementUnit(1, MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(unit);
			this.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
			this.Style.TextProperties.Font = new Font("Segoe UI", 7f, FontStyle.Regular);
			dataPoints = new ConnectionPointCollection(this);
			// The collection was created on the line above and is empty, so datapt is always added
			// here.
			if (Datapoints.Count == 0)
			{
				dataPoints.Add(datapt);
			}
			// Only this constructor applies the default arrow measures. The parameterless one
			// leaves lineWidth, headArrowLength and headArrowWidth at Empty.
			lineWidth = DefaultArrowWidth;
			headArrowLength = DefaultHeadArrowLength;
			headArrowWidth = DefaultHeadArrowWidth;
		} //public ProcessStreamLarge(Point2D start, Point2D end) : base (start, end)

		//------------------------
		public ProcessStreamLarge()
		//------------------------
		{
			MeasurementUnit unit = new MeasurementUnit(1, MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(unit);
			this.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
			this.Style.TextProperties.Font = new Font("Segoe UI", 7f, FontStyle.Regular);
			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0)
			{
				dataPoints.Add(datapt);
			}
		} //public ProcessStreamLarge() 

		//------------------------------------------
		[Description("Constructor.")]
		protected ProcessStreamLarge(StructuredDeserializationArchive archive)
			: base(archive)
		//------------------------------------------
		{ }
		#endregion

		#region Serialisation
		//----------------------------------
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		//----------------------------------
		{
			// Base data is written first and DeserializeObjectInfo reads it first. Every write
			// below must stay in the same order as the matching read there, or every later field
			// is read misaligned.
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 2);
			archive.Write(processStreamTag);
			archive.Write(processStreamDescription);
			archive.Write(processStreamID);
			DomSerializationHelper.WritePoint2D(archive, processStreamTagControlPointLocation);
			archive.Write(firstTimeCreation);
			archive.WriteObject(mbStream);
			// A count of zero is written for a missing collection, so the reader's loop consumes
			// no objects and the next read lands on datapt.
			if (dataPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				// The count precedes the entries so the reader knows how many objects to read
				// before the standalone datapt.
				archive.Write(dataPoints.Count);
				for (int i = 0; i < dataPoints.Count; i++)
				{
					archive.WriteObject((DataPoint)dataPoints[i]);
				}
			}
			// datapt is written once more on its own after the collection, even though it is
			// normally also an entry in it. The reader restores datapt from this last copy.
			archive.WriteObject(datapt);
			archive.Write(designFactor);
			// The three measures are written last but one. Archives older than this layout lack
			// them, which is what the version test in the reader relies on.
			DomSerializationHelper.WriteMeasurementUnit(archive, headArrowLength);
			DomSerializationHelper.WriteMeasurementUnit(archive, headArrowWidth);
			DomSerializationHelper.WriteMeasurementUnit(archive, lineWidth);
			archive.WriteObject(userVariablesList);
		} //protected override void SerializeObjectInfo(StructuredSerializationArchive archive)

		//--------------------------------------
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		//--------------------------------------
		{
			base.DeserializeObjectInfo(archive);
			// version holds the stored layout version and gates the optional tail fields read
			// further down.
			int version = archive.ReadVersion(2, 0, 0, 2);
			processStreamTag = archive.ReadString();
			processStreamDescription = archive.ReadString();
			processStreamID = archive.ReadInt32();
			processStreamTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			firstTimeCreation = (bool)archive.ReadBoolean();
			// An object of another type yields null here instead of an exception.
			mbStream = archive.ReadObject() as MassBalanceStream;
			int count = 0;
			count = archive.ReadInt32();
			// The archive constructor does not create dataPoints, so it is created here only when
			// there is something to add. With a count of 0 it stays null.
			if (dataPoints == null && count > 0)
			{
				dataPoints = new ConnectionPointCollection(this);
			}
			if (dataPoints != null)
			{
				for (int i = 0; i < count; i++)
				{
					// Each entry read is added only if it is a DataPoint. datapt is reused as the
					// loop variable and is overwritten again by the standalone copy read just
					// after the loop.
					datapt = archive.ReadObject() as DataPoint;
					if (datapt != null)
					{
						dataPoints.Add(datapt);
					}
				}
			}
			datapt = archive.ReadObject() as DataPoint;
			designFactor = (double)archive.ReadDouble();
			if (version > DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				headArrowLength = DomSerializationHelper.ReadMeasurementUnit(archive);
				headArrowWidth = DomSerializationHelper.ReadMeasurementUnit(archive);
				lineWidth = DomSerializationHelper.ReadMeasurementUnit(archive);
			}
			if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
			{
				userVariablesList = archive.ReadObject() as UserVariablesList;
			}
		} //protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		#endregion
		#region Exposed Properties
		//Add extra exposed properties here

		//------------------------------------
		[Category("Calculation")]
		[Description("Custom calculation of properties of the stream.")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		[XmlIgnore]
		[EditorAttribute(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string UserVariables
		//------------------------------------
		{
			get
			{
				// Plain backing text with no change events. It is marked XmlIgnore and is not
				// written by SerializeObjectInfo, so it is empty again after loading.
				return userVariables;
			} //get
			set
			{
				userVariables = value;
			} //set
		} //public string UserVariables

		//----------------------------------------------
		public UserVariablesList UserVariablesList
		//----------------------------------------------
		{
			get
			{
				// Unlike UserVariables, this list is written to and read from the archive.
				return userVariablesList;
			}
			set
			{
				userVariablesList = value;
			}
		} //public UserVariablesList UserVariablesList

		//------------------------
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		//------------------------
		public new string Text
		//------------------------
		{
			get
			{
				return base.Text;
			} //get
			set
			{
				// Events fire only on a real change, and always in the order changing, set,
				// invalidate, changed. The Visible, Size, Opacity and PinPoint setters follow the
				// same pattern.
				if (base.Text != value)
				{
					this.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);
				}
			} //set
		} //public new string Text


		//------------------
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		//------------------
		public new bool Visible
		//------------------
		{
			get
			{
				return base.Visible;
			} //get
			set
			{
				if (base.Visible != value)
				{
					this.RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);
				}
			} //set
		} //public new bool Visible

		//-----------------
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		//-----------------
		public new Style Style
		//-----------------
		{
			get
			{
				return base.Style;
			} //get
			set
			{
				// Style passes true as the second event argument, unlike the other appearance
				// setters. It compares through this.Style, which returns base.Style.
				if (this.Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			} //set
		} //public new Style Style

		//-----------------------
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		//-----------------------
		public new ElementLayerCollection Layers
		//-----------------------
		{
			get
			{
				// Returns base.Layers unchanged. The redeclaration carries the grid attributes,
				// and the property has no setter.
				return base.Layers;
			} //get
		} //public new ElementLayerCollection Layers

		//----------------------
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		//----------------------
		public new Size2D Size
		//----------------------
		{
			get
			{
				return base.Size;
			} //get
			set
			{
				if (base.Size != value)
				{
					this.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
				}
			} //set
		} //public new Size2D Size

		//-------------------
		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		//-------------------
		public new float Opacity
		//-------------------
		{
			get
			{
				return base.Opacity;
			} //get
			set
			{
				if (base.Opacity != value)
				{
					this.RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
				}
			} //set
		} //public new float Opacity

		//-------------------------
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		//-------------------------
		public new ElementPinPoint PinPoint
		//-------------------------
		{
			get
			{
				return base.PinPoint;
			} //get
			set
			{
				if (base.PinPoint != value)
				{
					// Listeners keyed on the property name receive "Pinpoint" here, not
					// "PinPoint".
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			} //set
		} //public new ElementPinPoint PinPoint

		//---------
		[Category("Process Stream")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		//---------
		public new ConnectionPointCollection ConnectionPoints
		//---------
		{
			get
			{
				// Returns the base collection unchanged. ToggleDataPointCollection adds datapt to
				// this collection and removes it again.
				return base.ConnectionPoints;
			} //get
		} //public new ConnectionPointCollection ConnectionPoints

		//IDataPointContainer Members
		//--------------------------
		[Browsable(false)]
		public override string FriendlyTypeName
		//--------------------------
		{
			get
			{
				// FriendlyTypeName and Description both return this fixed text, whatever the
				// stream's tag or description.
				return "ProcessStreamLarge";
			} //get
		} //public override string FriendlyTypeName

		//----------------------
		[Browsable(false)]
		public string ConnectionTag
		//----------------------
		{
			get
			{
				// Plain field with no events. It is not written by SerializeObjectInfo, so it does
				// not survive a save and load.
				return this.connectionTag;
			} //get
			set
			{
				this.connectionTag = value;
			} //set
		} //public string ConnectionTag

		//---------------------
		[Browsable(false)]
		public override string Description
		//---------------------
		{
			get
			{
				return "ProcessStreamLarge";
			} //get
		} //public override string Description

		//-----------
		[Category("Process Stream")]
		[Description("Data points for the connection of input and output data streams to design blocks")]
		public ConnectionPointCollection Datapoints
		//-----------
		{
			get
			{
				return dataPoints;
			} //get
			set
			{
				// Assigning replaces the whole collection without raising events, and datapt is
				// not added to the new collection.
				if (dataPoints != value)
				{
					dataPoints = value;
				}
			} //set
		} //public ConnectionPointCollection Datapoints

		//------------
		[Browsable(false)]
		public DataPoint Datapoint
		//------------
		{
			get
			{
				return datapt;
			} //get
			set
			{
				// Replacing datapt does not touch dataPoints or ConnectionPoints, so the old point
				// stays in any collection it was already added to.
				if (datapt != value)
				{
					datapt = value;
				}
			} //set
		} //public DataPoint Datapoint

		//-----------
		public ArrayList ComponentsList
		//-----------
		{
			get
			{
				// Returned by reference. OnAddToDiagram assigns this same list to
				// datapt.ComponentsList.
				return componentsList;
			} //get
			set
			{
				componentsList = value;
			} //set
		} //public ArrayList ComponentsList

		//----------------------------
		public MassBalanceStream MBStream
		//----------------------------
		{
			get
			{
				return mbStream;
			} //get
			set
			{
				// Invalidates so the next draw uses the new stream, but raises no property events.
				// A null value makes the Process Conditions getters take their zero branches.
				mbStream = value;
				Invalidate();
			} //set
		} //public MassBalanceStream MBStream

		//----------
		[Category("Process Stream")]
		[Description("A description of the stream.")]
		[EditorAttribute(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ProcessStreamDescription
		//-----------
		{
			get
			{
				return processStreamDescription;
			} //get
			set
			{
				// Here the changed event fires before Invalidate, while Text and the other
				// appearance setters invalidate first.
				if (processStreamDescription != value)
				{
					this.RaisePropertyChangingEvent("Process Stream Description", true);
					processStreamDescription = value;
					this.RaisePropertyChangedEvent("Process Stream Description", true);
					this.Invalidate();
				}
			} //set
		} //public string ProcessStreamDescription

		//--------------
		[Category("Process Stream")]
		[Description("The factor by which the nominal flow is multiplied to get the design flow.")]
		public double DesignFactor
		//--------------
		{
			get
			{
				return designFactor;
			} //get
			set
			{
				// Raises the changing and changed events but does not invalidate.
				if (designFactor != value)
				{
					this.RaisePropertyChangingEvent("Design Factor");
					designFactor = value;
					this.RaisePropertyChangedEvent("Design Factor");
				}
			} //set
		} //public double DesignFactor

		//----------
		[ReadOnly(true)]
		[Category("Process Stream")]
		[Description("Position of the ProcessStreamTagControlPoint")]
		public Point2D ProcessStreamTagControlPoint
		//----------
		{
			get
			{
				// Reading maps the stored location through GetTransformedPoint. The setter stores
				// GetInvertedPoint(value), so a set followed by a get returns the same point only
				// when those two mappings undo each other.
				return GetTransformedPoint(processStreamTagControlPointLocation);
			}
			set
			{
				// The comparison is made in stored form, so a value that maps onto the current
				// stored point raises no events. The size and position events are nested inside
				// the property events.
				Point2D point = new Point2D(0, 0, MeasurementUnitType.Pixel);
				point = GetInvertedPoint(value);
				if (processStreamTagControlPointLocation != point)
				{
					RaisePropertyChangingEvent("processStreamTagControlPoint");
					RaiseSizePositionChangingEvent();
					processStreamTagControlPointLocation = point;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("processStreamTagControlPoint");
				} //if (processStreamTagControlPointLocation != point)
			} //set
		} //public Point2D ProcessStreamTagControlPoint

		//-------------------------
		[InvalidateOnChanged(true)]
		[Category("Process Stream")]
		[Description("Gets or sets the ProcessStreamTag's value.")]
		[EditorAttribute(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ProcessStreamTag
		//-------------------------
		{
			get
			{
				return processStreamTag;
			} //get
			set
			{
				// DrawText draws the bubble only when this value is neither "" nor " ", so either
				// value hides it.
				if (processStreamTag != value)
				{
					this.RaisePropertyChangingEvent("Process Stream Tag", true);
					processStreamTag = value;
					this.RaisePropertyChangedEvent("Process Stream Tag", true);
					this.Invalidate();
				}
			} //set
		} //public string ProcessStreamTag

		//------------
		[Category("Process Stream")]
		[Description("Gets or sets the ProcessStreamID value.")]
		[CycadElement]
		//------------
		public int LinkedStreamID
		//------------
		{
			get
			{
				return processStreamID;
			} //get
			set
			{
				// Both events carry the name "LinkedStreamCloneChanged" rather than the property
				// name, and no invalidation follows.
				if (processStreamID != value)
				{
					this.RaisePropertyChangingEvent("LinkedStreamCloneChanged");
					processStreamID = value;
					this.RaisePropertyChangedEvent("LinkedStreamCloneChanged");
				}
			} //set
		} //public int LinkedStreamID

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Temperature of the stream")]
		//-----------
		public string Temperature
		//-----------
		{
			get
			{
				// A temperature of 0 or below shows as "0.0000" with no unit, unlike the other
				// readouts, which keep the unit. For example, 25.3 with unit U gives "25.3000, U".
				if (mbStream != null && mbStream.Temperature > 0)
					return String.Format(precision, mbStream.Temperature) + ", " + mbStream.TemperatureUnit;
				else
					return String.Format(precision, 0);
			} //get
		} //public string Temperature

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Perssure of the stream")]
		[ReadOnly(true)]
		//-----------
		public string Pressure
		//-----------
		{
			get
			{
				// Pressure is the only readout shown as stored even when it is zero or negative.
				// The only check is that a stream exists.
				if (mbStream != null)
					return String.Format(precision, mbStream.Pressure) + ", " + mbStream.PressureUnit;
				else
					return String.Format(precision, 0) + ", " + mbStream.PressureUnit;
			} //get
		} //public string Pressure

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Total mass flow of the stream")]
		//-----------
		public string TotalMassFlow
		//-----------
		{
			get
			{
				// A total of 0 or below is shown as "0.0000" followed by the unit, so a negative
				// stored value never appears.
				if (mbStream != null && mbStream.StreamTotalMass > 0)
					return String.Format(precision, mbStream.StreamTotalMass) + ", " + mbStream.StreamTotalMassUnit;
				else
					return String.Format(precision, 0) + ", " + mbStream.StreamTotalMassUnit;
			} //get
		} //public string TotalMassFlow

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Percentage solids in the process stream")]
		//-----------
		public string PercentSolids
		//-----------
		{
			get
			{
				double percent = 0;
				// The total > 0 test also keeps the division from dividing by zero. Example: 25 of
				// solids in a total of 200 gives 25 * 100 / 200 = 12.5, shown as "12.5000, %".
				if (mbStream != null && mbStream.StreamTotalMass > 0)
				{
					percent = mbStream.StreamTotalMassSolid * 100 / mbStream.StreamTotalMass;
					return String.Format(precision, percent) + ", %";
				}
				else
					return String.Format(precision, 0) + ", %";
			} //get
		} //public string PercentSolids

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Total mass flow of solids in the stream")]
		//-----------
		public string TotalMassFlowSolids
		//-----------
		{
			get
			{
				// The solids, liquids, gases and volumetric readouts all follow this pattern: a
				// positive value shows with the fixed precision and its unit, and anything else
				// shows as "0.0000" with the unit.
				if (mbStream != null && mbStream.StreamTotalMassSolid > 0)
					return String.Format(precision, mbStream.StreamTotalMassSolid) + ", " + mbStream.StreamTotalMassSolidUnit;
				else
					return String.Format(precision, 0) + ", " + mbStream.StreamTotalMassSolidUnit;
			} //get
		} //public string TotalMassFlowSolids

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Total mass flow of liquids in the stream")]
		//-----------
		public string TotalMassFlowLiquids
		//-----------
		{
			get
			{
				if (mbStream != null && mbStream.StreamTotalMassLiquid > 0)
					return String.Format(precision, mbStream.StreamTotalMassLiquid) + ", " + mbStream.StreamTotalMassLiquidUnit;
				else
					return String.Format(precision, 0) + ", " + mbStream.StreamTotalMassLiquidUnit;
			} //get
		} //public string TotalMassFlowLiquids

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Total mass flow of gases in the stream")]
		//-----------
		public string TotalMassFlowGases
		//-----------
		{
			get
			{
				if (mbStream != null && mbStream.StreamTotalMassGas > 0)
					return String.Format(precision, mbStream.StreamTotalMassGas) + ", " + mbStream.StreamTotalMassGasUnit;
				else
					return String.Format(precision, 0) + ", " + mbStream.StreamTotalMassGasUnit;
			} //get
		} //public string TotalMassFlowGases

		//-----------
		[CycadElement]
		[Category("Process Conditions")]
		[Description("Total volumetric flow of the stream")]
		//-----------
		public string TotalVolFlow
		//-----------
		{
			get
			{
				// VolmetricFlow is the stream's property name as spelled there.
				if (mbStream != null && mbStream.VolmetricFlow > 0)
					return String.Format(precision, mbStream.VolmetricFlow) + ", " + mbStream.VolmetricFlowUnit;
				else
					return String.Format(precision, 0) + ", " + mbStream.VolmetricFlowUnit;
			} //get
		} //public string TotalVolFlow

		//-------------
		[Category("Process Stream")]
		[Description("Add or delete data and design points")]
		[Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[EditorAttribute(typeof(UIAddDataAndDesignPointsEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string DataAndDesignPoints
		//-------------
		{
			get
			{
				return dataAndDesignPoints;
			} //get
		} //public string DataAndDesignPoints
		#endregion
		#region Methods
		//----------------------------
		public void ToggleDataPointCollection()
		//----------------------------
		{
			// Adds datapt when it is absent and removes it when present, so two calls leave
			// ConnectionPoints as it was. The test is by containment, so datapt is never added
			// twice.
			if (this.ConnectionPoints.Contains(datapt) == false)
			{
				this.ConnectionPoints.Add(datapt);
			} //if
			else
			{
				this.ConnectionPoints.Remove(datapt);
			} //else
		} //public void ToggleDataPointCollection() 

		//---------------------------------------------------------------------
		protected override void OnRoutingPointsCollectionChanged(object sender, CollectionChangeEventArgs e)
		//---------------------------------------------------------------------
		{
			// Rebuilds the polyline as start, routing points and end, finds the segment nearest to
			// the tag, and snaps the stored tag location onto that segment before the base handler
			// runs.
			Point2DCollection pts = new Point2DCollection();
			pts.Add(this.StartPoint);
			int i = 0;
			for (i = 0; i < this.RoutingPoints.Count; i++)
			{
				pts.Add(this.RoutingPoints[i]);
			} //for (i = 0; i < this.RoutingPoints.Count; i++)
			pts.Add(this.EndPoint);
			double distance;
			double temp = -1;
			int k = 1;
			int point = 0;
			// With n routing points this loop checks segments 1 to n, each from pts[k - 1] to
			// pts[k]. When n is 0 it is skipped and only the start-to-end segment below is
			// checked.
			for (i = 0; i < this.RoutingPoints.Count; i++)
			{
				distance = DistanceFromLine(ProcessStreamTagControlPoint, pts[k - 1], pts[k]);
				// -1 marks that nothing has been measured yet. This is safe because
				// DistanceFromLine never returns a negative value.
				if (temp == -1)
				{
					//Initialise
					point = k;
					temp = distance;
				} //if (temp == -1)
				else if (distance < temp)
				{
					temp = distance;
					point = k;
				} //else if (distance < temp)
				k++;
			} //for (i = 0; i < this.RoutingPoints.Count; i++)
			pts.Add(this.EndPoint);
			// After the loop k equals n + 1, so this checks the segment from the last routing
			// point, or from the start when there are none, to the end. The strict < means that
			// among equally near segments the earliest one wins.
			distance = DistanceFromLine(ProcessStreamTagControlPoint, pts[k - 1], pts[k]);
			if (temp == -1)
			{
				//Initialise
				point = k;
				temp = distance;
			} //if (temp == -1)
			else if (distance < temp)
			{
				temp = distance;
				point = k;
			} //else if (distance < temp)

			//point = first location of x or y axis intersection.  
			Size2D size;
			// A segment whose X spread is smaller than its Y spread counts as vertical, and the
			// tag takes that segment's X. Example: segment (10,0)-(10,20) with the tag at (14,25)
			// gives X = 10, and Y is clamped from 25 down to 20.
			if (Math.Abs(pts[point].X.Value - pts[point - 1].X.Value) < Math.Abs(pts[point].Y.Value - pts[point - 1].Y.Value))
			{
				processStreamTagControlPointLocation.X = pts[point].X;
				// Ordering the pair so that pts[point - 1] has the smaller Y lets the two tests
				// below clamp Y into the segment's range. The swap changes only this local list,
				// not RoutingPoints.
				if (pts[point - 1].Y > pts[point].Y)
				{
					Point2D temps = new Point2D();
					temps = pts[point];
					pts[point] = pts[point - 1];
					pts[point - 1] = temps;
				} //if (pts[point - 1].Y > pts[point].Y)
				if (processStreamTagControlPointLocation.Y < pts[point - 1].Y)
				{
					processStreamTagControlPointLocation.Y = pts[point - 1].Y;
				} //if (processStreamTagControlPointLocation.Y < pts[point - 1].Y)
				else if (processStreamTagControlPointLocation.Y > pts[point].Y)
				{
					processStreamTagControlPointLocation.Y = pts[point].Y;
				} //else if (processStreamTagControlPointLocation.Y > pts[point].Y)
			} //if (Math.Abs(pts[point].X - pts[point - 1].X) < Math.Abs(pts[point].Y - pts[point - 1].Y))		
			else
			{
				// Horizontal case, and also the case of equal spreads: the tag takes the segment's
				// Y and its X is clamped between the segment's ordered end X values.
				processStreamTagControlPointLocation.Y = pts[point].Y;
				if (pts[point - 1].X > pts[point].X)
				{
					Point2D temps = new Point2D();
					temps = pts[point];
					pts[point] = pts[point - 1];
					pts[point - 1] = temps;
				} //if (pts[point - 1].X > pts[point].X)
				if (processStreamTagControlPointLocation.X < pts[point - 1].X)
				{
					processStreamTagControlPointLocation.X = pts[point - 1].X;
				} //if (processStreamTagControlPointLocation.X < pts[point - 1].X)
				else if (processStreamTagControlPointLocation.X > pts[point].X)
				{
					processStreamTagControlPointLocation.X = pts[point].X;
				} //else if (processStreamTagControlPointLocation.X > pts[point].X)
			} //else ie  (Math.Abs(pts[point].X - pts[point - 1].X) 
			// The snap happens before the base handler runs. The stored offset is then applied
			// through MoveElementPointCallback, which goes through the
			// ProcessStreamTagControlPoint setter and so raises its events.
			base.OnRoutingPointsCollectionChanged(sender, e);
			size = new Size2D(pTagControlPointOffset);
			this.MoveElementPointCallback(processStreamTagControlPoint, size);
		}

		//-----------------------------------------------
		protected override void DrawShape(IRenderEngine engine)
		//-----------------------------------------------
		{
			// The order matters: DrawUnderCarriage refills pts and lines, and
			// PositionDesignerPoints reads them straight afterwards.
			DrawUnderCarriage(engine);
			PositionDesignerPoints();
		}

		//----------------------------------------
		protected override void Draw(IRenderEngine engine)
		//----------------------------------------
		{
			// The text color and font are set on the engine after base.Draw, so they apply to
			// whatever the engine draws later rather than to this draw.
			base.Draw(engine);
			engine.Graphics.TextProperties.Color = this.Style.TextProperties.Color;
			engine.Graphics.TextProperties.Font = this.Style.TextProperties.Font;
		} //protected override void Draw(IRenderEngine engine)

		//-----------------------------------------
		private void PositionDesignerPoints()
		//-----------------------------------------
		{
			Point2D pt;
			pt = new Point2D();
			pt.X = new MeasurementUnit(0, MeasurementUnitType.Pixel);
			pt.Y = new MeasurementUnit(0, MeasurementUnitType.Pixel);

			Point2D pte;
			pte = new Point2D();
			pte.X = new MeasurementUnit(0, MeasurementUnitType.Pixel);
			pte.Y = new MeasurementUnit(0, MeasurementUnitType.Pixel);

			// Before the first DrawUnderCarriage, lines is empty and nothing is moved. The data
			// point keeps its previous offset.
			if (pts != null && pts.Count > 0 && lines.Count > 0)
			{
				int j = 1;
				int point = 0;
				// The start-side offset is 3/8 of the way from the start to the next point, along
				// the first segment's axis only. Example: a start X of 0 with pts[1].X at 80 gives
				// pt.X = -(0 - 80) * 3 / 8 = 30.
				if (((LinePoints)lines[point]).Direction == eRoutingDirection.Horizontal)
				{
					pt.X = -(this.StartPoint.X - pts[j].X) * 3 / 8;

				} //if (((LinePoints)lines[point]).Direction == eRoutingDirection.Horizontal)
				else
				{
					pt.Y = -(this.StartPoint.Y - pts[j].Y) * 3 / 8;
				}
				point = lines.Count - 1;
				j = pts.Count - 2;
				if (((LinePoints)lines[point]).Length < 5)
				{
					if (lines.Count > 1)
					{
						point = point - 1;
					} //if (lines.Count > 1)

					if (pts.Count > 1)
					{
						j = j - 1;
					} //if (pts.Count > 1)
				} //if (((LinePoints)lines[point]).Length < 5)
				if (j < 0)
				{
					point = 0;
					j = 0;
				}
				if (((LinePoints)lines[point]).Direction == eRoutingDirection.Horizontal)
				{
					pte.X = -(this.EndPoint.X - pts[j].X) * 3 / 8;

				} //if (((LinePoints)lines[point]).Direction == eRoutingDirection.Horizontal)
				else
				{
					pte.Y = -(this.EndPoint.Y - pts[j].Y) * 3 / 8;
				}

				// The data point is placed relative to the start flange, offset by pt.
				if (datapt != null)
					datapt.PositionType = ElementPointPositionType.StartFlangeOffset;

				if (datapt != null)
					datapt.Offset = new Point2DExtended(pt);
			} //if (pts != null && pts.Count > 0 && lines.Count > 0)
		}

		//--------------------------------------------------
		private double DistanceFromLine(Point2D pt, Point2D lineStPt, Point2D lineEndPt)
		//--------------------------------------------------
		{
			// Measures against an axis-aligned segment. Example: for segment (0,0)-(10,0), point
			// (5,3) lies within the X span, giving 3, while point (13,4) lies past the end, giving
			// sqrt(3² + 4²) = 5.
			double distance = 0;
			// Every call sets the element's UnitType to Pixel as a side effect, and the .Value
			// comparisons below assume the points share one unit.
			this.UnitType = MeasurementUnitType.Pixel;
			bool xAxis;
			// When the spreads are equal, the segment is treated along Y here, whereas
			// DrawUnderCarriage classifies such a segment as horizontal.
			if (Math.Abs(lineStPt.Y.Value - lineEndPt.Y.Value) < Math.Abs(lineStPt.X.Value - lineEndPt.X.Value))
				xAxis = true;
			else
				xAxis = false;
			if (xAxis)
			{
				// The endpoints are ordered by X so that a single range test covers both drawing
				// directions. Only the local parameters are swapped.
				if (lineStPt.X > lineEndPt.X)
				{
					Point2D temp;
					temp = lineStPt;
					lineStPt = lineEndPt;
					lineEndPt = temp;
				} //if (lineStPt.X > lineEndPt.X)
				// Inside the span the distance is the perpendicular gap. Outside it, the distance
				// is straight to the nearer endpoint.
				if (pt.X >= lineStPt.X && pt.X <= lineEndPt.X)
				{
					distance = Math.Abs(pt.Y.Value - lineStPt.Y.Value);
				} //if ( pt.X >= lineStPt.X && pt.X <= lineEndPt.X)
				else if (pt.X < lineStPt.X)
				{
					distance = Math.Sqrt(Math.Pow(lineStPt.X.Value - pt.X.Value, 2) + Math.Pow(lineStPt.Y.Value - pt.Y.Value, 2));
				} //else if (pt.X < lineStPt.X)
				else
				{
					distance = Math.Sqrt(Math.Pow(lineEndPt.X.Value - pt.X.Value, 2) + Math.Pow(lineEndPt.Y.Value - pt.Y.Value, 2));
				} //else  ie (pt.X > lineEndPt.X
			} //if (xAxis)
			else
			{
				// Same logic as the X-axis branch with the axes exchanged: order by Y, then take
				// the perpendicular X gap inside the span, or the distance to the nearer endpoint
				// outside it.
				if (lineStPt.Y > lineEndPt.Y)
				{
					Point2D temp;
					temp = lineStPt;
					lineStPt = lineEndPt;
					lineEndPt = temp;
				} //if (lineStPt.Y > lineEndPt.Y)
				if (pt.Y >= lineStPt.Y && pt.Y <= lineEndPt.Y)
				{
					distance = Math.Abs(pt.X.Value - lineStPt.X.Value);
				} //if ( pt.Y >= lineStPt.Y && pt.Y <= lineEndPt.Y)
				else if (pt.Y < lineStPt.Y)
				{
					distance = Math.Sqrt(Math.Pow(lineStPt.X.Value - pt.X.Value, 2) + Math.Pow(lineStPt.Y.Value - pt.Y.Value, 2));
				} //else if (pt.Y < lineStPt.Y)
				else
				{
					distance = Math.Sqrt(Math.Pow(lineEndPt.X.Value - pt.X.Value, 2) + Math.Pow(lineEndPt.Y.Value - pt.Y.Value, 2));
				} //else  ie (pt.Y > lineEndPt.Y
			} //else ie  to if (xAxis)
			return distance;
		}
		#endregion

		#region My Methods
		//---------------------------------
		private void RepositionProcessStreamTag()
		//---------------------------------
		{
			// Places the tag at the middle of the routed segment nearest to the midpoint of the
			// straight start-to-end line. It is called from OnAddToDiagram.
			Point2D pointt;
			pointt = new Point2D();
			Point2DCollection pts = new Point2DCollection();
			int location = 0;
			if (this.RoutingPoints != null)
			{
				pts.Add(this.StartPoint);
				for (location = 0; location < this.RoutingPoints.Count; location++)
				{
					pts.Add(this.RoutingPoints[location]);
				} //for (location = 0; location < this.RoutingPoints.Count; location++)
				pts.Add(this.EndPoint);

				Point2D processStreamTagPos;
				processStreamTagPos = new Point2D();
				Point2D pt1;
				pt1 = new Point2D();
				// This is the midpoint of the straight line from start to end, not of the routed
				// path.
				processStreamTagPos.X = (this.StartPoint.X + this.EndPoint.X) / 2;
				processStreamTagPos.Y = (this.StartPoint.Y + this.EndPoint.Y) / 2;
				// Only routing points closer than 1000, in the points' own unit values, can be
				// chosen. With no routing points the loop chooses nothing, location stays 0, and
				// pt1 stays the start point, so the tag lands on the start point.
				double temp = 1000;
				double shortest = 0;
				pointt = this.StartPoint;
				pt1 = this.StartPoint;

				for (int i = 0; i < pts.Count - 1; i++)
				{
					shortest = Math.Sqrt(Math.Pow(processStreamTagPos.X.Value - ((Point2D)pts[i]).X.Value, 2) + Math.Pow(processStreamTagPos.Y.Value - ((Point2D)pts[i]).Y.Value, 2));
					// Only points other than StartPoint and EndPoint can be picked. When no point
					// is picked, location keeps the value it had after the copy loop above, which
					// is RoutingPoints.Count.
					if (shortest < temp && (Point2D)pts[i] != this.StartPoint && (Point2D)pts[i] != this.EndPoint && i != 0 && i != pts.Count)
					{
						temp = shortest;
						pointt = ((Point2D)pts[i]);
						location = i;
					} //if (shortest < temp ...)
				} //for (int i = 0; i < pts.Count - 1; i++)

				MeasurementUnit xDiff = new MeasurementUnit();
				MeasurementUnit yDiff = new MeasurementUnit();

				// location is at most pts.Count - 2 at this point, so location + 1 is always a
				// valid index. The neighbour nearer to the midpoint supplies the segment's other
				// end.
				if (location > 0 && location < pts.Count)
				{
					temp = Math.Sqrt(Math.Pow(processStreamTagPos.X.Value - ((Point2D)pts[location + 1]).X.Value, 2) + Math.Pow(processStreamTagPos.Y.Value - ((Point2D)pts[location + 1]).Y.Value, 2));
					double oTemp = Math.Sqrt(Math.Pow(processStreamTagPos.X.Value - ((Point2D)pts[location - 1]).X.Value, 2) + Math.Pow(processStreamTagPos.Y.Value - ((Point2D)pts[location - 1]).Y.Value, 2));
					if (temp < oTemp)
					{
						pt1 = ((Point2D)pts[location + 1]);
					} //if (temp < oTemp)
					else
					{
						pt1 = ((Point2D)pts[location - 1]);
					} //else
				} //if (location > 0 && location < pts.Count)

				// Example: start (0,0), route (50,0) and (50,40), end (100,40) give the midpoint
				// (50,20). (50,0) and (50,40) are both 20 away, so the strict < keeps (50,0). Its
				// nearer neighbour is (50,40), the segment is vertical, and the tag goes to
				// (50,20).
				xDiff = ((Point2D)pts[location]).X - pt1.X;
				yDiff = ((Point2D)pts[location]).Y - pt1.Y;
				eRoutingDirection direc = 0;
				if (Math.Abs(xDiff.Millimeter) < Math.Abs(yDiff.Millimeter))
				{
					direc = eRoutingDirection.Vertical;
				} //if (Math.Abs(xDiff.Millimeter) < Math.Abs(yDiff.Millimeter))
				else
				{
					direc = eRoutingDirection.Horizontal;
				} //else

				if (direc == eRoutingDirection.Horizontal)
				{
					pointt.X = (((Point2D)pts[location]).X + pt1.X) / 2;
					pointt.Y = ((Point2D)pts[location]).Y;
				} //if (direc == eRoutingDirection.Horizontal)
				else
				{
					pointt.X = ((Point2D)pts[location]).X;
					pointt.Y = (((Point2D)pts[location]).Y + pt1.Y) / 2;
				} //else

				// ptLoc records the previous tag position minus the new one, taken in stored form
				// through GetInvertedPoint.
				ptLoc.X = base.GetInvertedPoint(this.ProcessStreamTagControlPoint).X - pointt.X;
				ptLoc.Y = base.GetInvertedPoint(this.ProcessStreamTagControlPoint).Y - pointt.Y;
				// Writing the field directly bypasses the property setter, so no property events
				// fire. Invalidate alone triggers the redraw.
				processStreamTagControlPointLocation = pointt;
				this.Invalidate();
			} //if (this.RoutingPoints != null)
		} //private void RepositionProcessStreamTag()

		//--------------------------------
		private void DrawRightAngles()
		//--------------------------------
		{
		} //private void DrawRightAngles()

		//------------------------------------------------
		private void DrawUnderCarriage(IRenderEngine engine)
		//------------------------------------------------
		{
			// Draws the stream in three passes over the refreshed pts: wide white backing lines,
			// then a decision for each segment on whether it gets an arrowhead, then the styled
			// segments with their heads.
			int lineCounter = 0;
			double length = 0;
			int i = 0;

			// These are the shared fields, so clearing and refilling them here also changes what
			// PositionDesignerPoints reads afterwards.
			pts.Clear();
			lines.Clear();
			pts.Add(this.StartPoint);
			for (i = 0; i < this.RoutingPoints.Count; i++)
			{
				pts.Add(this.RoutingPoints[i]);
			} //for (i = 0; i < this.RoutingPoints.Count; i++)
			pts.Add(this.EndPoint);
			MeasurementUnit xDifference;
			MeasurementUnit yDifference;
			MeasurementUnit differ;
			eRoutingDirection direc = 0;
			Point2D startingPoint;
			startingPoint = new Point2D();
			Point2D endingPoint;
			endingPoint = new Point2D();

			// 5 mm is the threshold for both the white backing and the arrowheads. Comparing
			// arrowLength.Value against Millimeter readings is valid only because this unit is
			// millimetres.
			MeasurementUnit arrowLength = new MeasurementUnit(5, MeasurementUnitType.Millimeter);

			using (Style style3 = new Style())
			{
				MeasurementUnit unit_ = new MeasurementUnit(6, MeasurementUnitType.Point);
				// The backing is 6 pt wide unless the outline weight's value is above 2, in which
				// case it is twice that weight. Example: a 3 pt outline gives a 6 pt backing, and
				// a 5 pt outline gives 10 pt.
				if (this.Style.OutlineProperties.Weight.Weight.Value > 2)
				{
					unit_ = this.Style.OutlineProperties.Weight.Weight * 2;
				} //if (this.Style.OutlineProperties.Weight.Weight.Value > 2)
				style3.OutlineProperties.Weight = new LineWeight(unit_);
				style3.OutlineProperties.Color = Color.White;

				engine.Graphics.SetStyle(style3);

				for (i = 0; i < pts.Count - 1; i++)
				{
					xDifference = pts[i].X - pts[i + 1].X;
					yDifference = pts[i].Y - pts[i + 1].Y;

					// Equal spreads, including a zero-length segment, count as horizontal. A
					// segment whose Y decreases is Up and one whose X decreases is Left, so Y
					// grows downwards here.
					if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
					{
						direc = eRoutingDirection.Vertical;
						differ = pts[i].Y - pts[i + 1].Y;
						if (differ.Millimeter > 0)
						{
							compass = eRoutingCompass.Up;
						} //if (differ.Millimeter >0)
						else
						{
							compass = eRoutingCompass.Down;
						} //else
						length = Math.Abs(differ.Millimeter);
					} //if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
					else
					{
						direc = eRoutingDirection.Horizontal;
						differ = pts[i].X - pts[i + 1].X;

						if (differ.Millimeter > 0)
						{
							compass = eRoutingCompass.Left;
						} //if (differ.Millimeter >0)
						else
						{
							compass = eRoutingCompass.Right;
						} //else
						length = Math.Abs(differ.Millimeter);
					} //else
					lines.Add(new LinePoints(lineCounter, length, direc, compass));
					lineCounter++;

					// Only horizontal segments longer than 5 mm get a white backing line,
					// shortened by 2.5 mm at each end. Vertical segments get none.
					if (direc == eRoutingDirection.Horizontal && (Math.Abs(xDifference.Millimeter) > arrowLength.Value))
					{
						if (pts[i].X < pts[i + 1].X)
						{
							startingPoint.X = pts[i].X + arrowLength / 2;
							endingPoint.X = pts[i + 1].X - arrowLength / 2;

						} //if (pts[i].X < pts[i + 1].X)
						else
						{
							startingPoint.X = pts[i].X - arrowLength / 2;
							endingPoint.X = pts[i + 1].X + arrowLength / 2;
						}
						startingPoint.Y = pts[i].Y;
						endingPoint.Y = pts[i + 1].Y;

						Rendering.DrawLine(engine, startingPoint, endingPoint);


					} //if (direc == eRoutingDirection.Horizontal)

				} //for (i = 0; i < pts.Count - 1; i++)
			} //using (Style style3 = new Style())


			ArrayList t;
			t = new ArrayList();

			// Builds t, one flag for each segment that says whether its end gets an arrowhead. The
			// third pass reads t by the same index.
			for (i = 0; i < pts.Count - 1; i++)
			{
				bool doubleArrow = true;
				xDifference = pts[i].X - pts[i + 1].X;
				yDifference = pts[i].Y - pts[i + 1].Y;

				if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
				{
					direc = eRoutingDirection.Vertical;
				} //if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
				else
				{
					direc = eRoutingDirection.Horizontal;
				} //else
				if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
				{
					direc = eRoutingDirection.Vertical;
				} //if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
				else
				{
					direc = eRoutingDirection.Horizontal;
				} //else

				// CheckForDoubleArrows reads the lines built in the first pass, so that pass must
				// run first.
				doubleArrow = CheckForDoubleArrows(i, lines, pts);

				// The tests are strict: a segment exactly 5 mm long keeps its head here, although
				// the first pass gives a white backing only to horizontal segments longer than 5
				// mm.
				if (direc == eRoutingDirection.Horizontal && ((Math.Abs(xDifference.Millimeter)) < arrowLength.Value))
				{
					doubleArrow = false;
				} //if (direc == eRoutingDirection.Horizontal && ...)
				if (direc == eRoutingDirection.Vertical)
				{
					if (Math.Abs(yDifference.Millimeter) < arrowLength.Value)
					{
						doubleArrow = false;
					} //if (Math.Abs(yDifference.Millimeter) < arrowLength.Value)
				} //if (direc == eRoutingDirection.Vertical)
				// The last segment's head is also dropped when the element's end cap is Flat.
				if (i == pts.Count - 2)
				{
					if (Style.OutlineProperties.EndCap == LineCap.Flat || doubleArrow == false)
					{
						doubleArrow = false;
					} //if (Style.OutlineProperties.EndCap == LineCap.Flat || doubleArrow == false)
				} //if (i == pts.Count -2)
				t.Add(doubleArrow);
			} //for (i = 0; i < pts.Count - 1; i++)
			// Segments are stroked with a flat end cap so that the drawn triangles are the only
			// arrowheads.
			using (Style p = new Style())
			{
				p.FillProperties = this.Style.FillProperties;
				p.OutlineProperties = this.Style.OutlineProperties;
				p.OutlineProperties.EndCap = LineCap.Flat;
				engine.Graphics.SetStyle(p);

				Point2D circlePosition = new Point2D();
				for (i = 0; i < pts.Count - 1; i++)
				{
					circlePosition.Y = pts[i + 1].Y;
					circlePosition.X = pts[i + 1].X;

					// The base head is 8/3 mm long and a quarter of that wide, and it is scaled by
					// the end cap's size. Example: Large gives 4.0 mm by 1.0 mm, and XSmall gives
					// about 1.19 mm by 0.30 mm.
					MeasurementUnit arrowHeadLength = new MeasurementUnit(8.0 / 3, MeasurementUnitType.Millimeter);
					MeasurementUnit arrowHeadWidth = new MeasurementUnit(arrowHeadLength.Value / 4, MeasurementUnitType.Millimeter);
					if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.XLarge)
					{
						arrowHeadLength = arrowHeadLength * Math.Pow(1.5, 2);
						arrowHeadWidth = arrowHeadWidth * Math.Pow(1.5, 2);
					} //if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.XLarge)
					else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Large)
					{
						arrowHeadLength = arrowHeadLength * 1.5;
						arrowHeadWidth = arrowHeadWidth * 1.5;
					} //else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Large)
					else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Medium)
					{
						arrowHeadLength = arrowHeadLength * 1;
						arrowHeadWidth = arrowHeadWidth * 1;
					} //else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Medium)
					else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Small)
					{
						arrowHeadLength = arrowHeadLength / 1.5;
						arrowHeadWidth = arrowHeadWidth / 1.5;
					} //else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.Small)
					else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.XSmall)
					{
						arrowHeadLength = arrowHeadLength / Math.Pow(1.5, 2);
						arrowHeadWidth = arrowHeadWidth / Math.Pow(1.5, 2);
					} //else if (this.Style.OutlineProperties.EndCap.Size == LineCapSize.XSmall)

					// The triangle's tip sits on the segment's end point and its base lies
					// arrowHeadLength back along the segment, arrowHeadWidth to each side. The
					// case is chosen from the compass stored in lines for this segment.
					if ((bool)t[i] == true)
					{
						Polyspline flange = new Polyspline();
						Point2D startPoint = new Point2D();
						Point2D endPoint = new Point2D();

						startPoint = pts[i + 1];
						if (((LinePoints)lines[i]).Compass == eRoutingCompass.Right)
						{
							endPoint.X = startPoint.X - arrowHeadLength;
							endPoint.Y = startPoint.Y + arrowHeadWidth;

							Line flangLine1 = new Line(startPoint, endPoint);
							startPoint.X = endPoint.X;
							startPoint.Y = startPoint.Y - arrowHeadWidth;
							Line flangLine2 = new Line(endPoint, startPoint);
							Line flangLine3 = new Line(startPoint, pts[i + 1]);
							flange.AddToTail(flangLine1);
							flange.AddToTail(flangLine2);
							flange.AddToTail(flangLine3);

							flange.CloseFigure(engine);
							// circlePosition is pulled back by the head length so that the stroke
							// ends at the head's base instead of running under its tip.
							circlePosition.X = circlePosition.X - arrowHeadLength;
						} //if (((LinePoints)lines[i]).Compass == eRoutingCompass.Right)
						else if (((LinePoints)lines[i]).Compass == eRoutingCompass.Left)
						{

							endPoint.X = startPoint.X + arrowHeadLength;
							endPoint.Y = startPoint.Y + arrowHeadWidth;

							Line flangLine1 = new Line(startPoint, endPoint);
							startPoint.X = endPoint.X;
							startPoint.Y = startPoint.Y - arrowHeadWidth;
							Line flangLine2 = new Line(endPoint, startPoint);
							Line flangLine3 = new Line(startPoint, pts[i + 1]);
							flange.AddToTail(flangLine1);
							flange.AddToTail(flangLine2);
							flange.AddToTail(flangLine3);

							flange.CloseFigure(engine);
							circlePosition.X = circlePosition.X + arrowHeadLength;
						}//else if (((LinePoints)lines[i]).Compass == eRoutingCompass.Left)
						else if (((LinePoints)lines[i]).Compass == eRoutingCompass.Up)
						{

							endPoint.X = startPoint.X + arrowHeadWidth;
							endPoint.Y = startPoint.Y + arrowHeadLength;

							Line flangLine1 = new Line(startPoint, endPoint);
							startPoint.X = startPoint.X - arrowHeadWidth;
							startPoint.Y = endPoint.Y;
							Line flangLine2 = new Line(endPoint, startPoint);
							Line flangLine3 = new Line(startPoint, pts[i + 1]);
							flange.AddToTail(flangLine1);
							flange.AddToTail(flangLine2);
							flange.AddToTail(flangLine3);

							flange.CloseFigure(engine);
							circlePosition.Y = circlePosition.Y + arrowHeadLength;

						} //else if (((LinePoints)lines[i]).Compass == eRoutingCompass.Up)
						else if (((LinePoints)lines[i]).Compass == eRoutingCompass.Down)
						{

							endPoint.X = startPoint.X + arrowHeadWidth;
							endPoint.Y = startPoint.Y - arrowHeadLength;

							Line flangLine1 = new Line(startPoint, endPoint);
							startPoint.X = startPoint.X - arrowHeadWidth;
							startPoint.Y = endPoint.Y;
							Line flangLine2 = new Line(endPoint, startPoint);
							Line flangLine3 = new Line(startPoint, pts[i + 1]);
							flange.AddToTail(flangLine1);
							flange.AddToTail(flangLine2);
							flange.AddToTail(flangLine3);

							flange.CloseFigure(engine);
							circlePosition.Y = circlePosition.Y - arrowHeadLength;
						}//else if (((LinePoints)lines[i]).Compass == eRoutingCompass.Down)
						// The head is filled with the outline colour and traced with a hairline.
						// Style p is then restored so that the segment stroke below uses it.
						using (Style style4 = new Style())
						{
							style4.FillProperties = this.Style.FillProperties;
							style4.FillProperties.Color = this.Style.OutlineProperties.Color;
							style4.OutlineProperties = this.Style.OutlineProperties;
							style4.OutlineProperties.EndCap = LineCap.Flat;
							style4.OutlineProperties.Weight = new LineWeight(LineWeightType.Hairline);
							engine.Graphics.SetStyle(style4);
							Rendering.FillGeometryPrimitive(engine, flange);
							Rendering.DrawGeometryPrimitive(engine, flange);
							engine.Graphics.SetStyle(p);
						} //	using (Style style4 = new Style())
					} //if ((bool)t[i] == true)
					// Every segment is stroked, with or without a head. Without one, it runs all
					// the way to the next point.
					Rendering.DrawLine(engine, pts[i], circlePosition);
				} //for (i = 0; i < pts.Count -1; i++)
			} //	using (Style p = new Style())
		} //private void DrawUnderCarriage(IRenderEngine engine)

		//-------------------------------------------
		private void BuildBody(ArrayList Lines, Point2DCollection pts)
		//-------------------------------------------
		{
			Point2D sExtend;
			sExtend = new Point2D();

			for (int i = pts.Count - 1; i >= 0; i--)
			{
				sExtend.Y = pts[i - 1].Y;
				sExtend.X = pts[i - 1].X;

				if (((LinePoints)lines[i]).Compass != eRoutingCompass.Right)
				{
					if (((LinePoints)lines[i]).Compass != eRoutingCompass.Left)
					{
						if (((LinePoints)lines[i]).Compass != eRoutingCompass.Up)
						{
							if (((LinePoints)lines[i]).Compass != eRoutingCompass.Down)
							{
							}
						}
					}
				}

			} //	for (int i = pts.Count - 1; i >=0; i--)
		} //private void BuildBody(ArrayList Lines, Point2DCollection pts)

		//-------------------------------------------
		private void LinesAndPoints(ArrayList Lines, Point2DCollection pts)
		//-------------------------------------------
		{
			// Performs the same segment classification as DrawUnderCarriage's first pass without
			// drawing anything. It refills the pts argument and the lines field.
			int lineCounter = 0;
			double length = 0;
			int i = 0;
			pts.Clear();
			lines.Clear();
			pts.Add(this.StartPoint);
			for (i = 0; i < this.RoutingPoints.Count; i++)
			{
				pts.Add(this.RoutingPoints[i]);
			} //for (i = 0; i < this.RoutingPoints.Count; i++)
			pts.Add(this.EndPoint);
			MeasurementUnit xDifference;
			MeasurementUnit yDifference;
			MeasurementUnit differ;
			eRoutingDirection direc = 0;

			for (i = 0; i < pts.Count - 1; i++)
			{
				xDifference = pts[i].X - pts[i + 1].X;
				yDifference = pts[i].Y - pts[i + 1].Y;

				if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
				{
					direc = eRoutingDirection.Vertical;
					differ = pts[i].Y - pts[i + 1].Y;
					if (differ.Millimeter > 0)
					{
						compass = eRoutingCompass.Up;
					} //if (differ.Millimeter >0)
					else
					{
						compass = eRoutingCompass.Down;
					} //else
					length = Math.Abs(differ.Millimeter);
				} //if (Math.Abs(xDifference.Millimeter) < Math.Abs(yDifference.Millimeter))
				else
				{
					direc = eRoutingDirection.Horizontal;
					differ = pts[i].X - pts[i + 1].X;

					if (differ.Millimeter > 0)
					{
						compass = eRoutingCompass.Left;
					} //if (differ.Millimeter >0)
					else
					{
						compass = eRoutingCompass.Right;
					} //else
					length = Math.Abs(differ.Millimeter);
				} //else
				lines.Add(new LinePoints(lineCounter, length, direc, compass));
				lineCounter++;
			} //for (i = 0; i < pts.Count - 1; i++)
		} //private void LinesAndPoints(ArrayList Lines, Point2DCollection pts)

		//------------------------------------------
		private bool CheckForDoubleArrows(int k, ArrayList Lines, Point2DCollection pts)
		//------------------------------------------
		{
			// Returns true for the last two segments. Otherwise it returns false when the next
			// segment is shorter than 1 mm and the segments on either side of it share a compass.
			// Example: Right, a 0.5 mm Down, then Right gives no head at the end of the first
			// Right segment.
			bool doubleArrow = true;

			if (k >= Lines.Count - 2)
			{
				return true;
			} //if (k >= Lines.Count - 2)

			if (((LinePoints)Lines[k + 1]).Length < 1 && ((LinePoints)Lines[k]).Compass == ((LinePoints)Lines[k + 2]).Compass)
			{
				doubleArrow = false;
			} //if (((LinePoints)Lines[k + 1]).Length < 1 && ...)

			return doubleArrow;
		} //private bool CheckForDoubleArrows(int k, ArrayList Lines, Point2DCollection pts)
		#endregion

		//---------------------------------------
		protected override void DrawText(IRenderEngine engine)
		//---------------------------------------
		{
			// The tag bubble and its text are drawn only when processStreamTag is neither "" nor "
			// ". The second style, set on top of the first, is the one in effect while they are
			// drawn.
			using (Style style = new Style())
			{
				Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style);
				style.TextProperties.Font = font;
				MeasurementUnit lineWeight = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
				style.OutlineProperties.DashStyle = LineDashStyle.Solid;
				style.OutlineProperties.Weight = new LineWeight(lineWeight);
				engine.Graphics.SetStyle(style);

				using (Style style2 = new Style())
				{
					style2.FillProperties = this.Style.FillProperties;
					style2.OutlineProperties = this.Style.OutlineProperties;
					style2.OutlineProperties.DashStyle = LineDashStyle.Solid;
					style2.OutlineProperties.EndCap = LineCap.Flat;

					style2.OutlineProperties.Weight = new LineWeight(LineWeightType.Hairline);
					style2.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
					engine.Graphics.SetStyle(style2);

					if (processStreamTag != "" && processStreamTag != " ")
					{
						Size2D size = Rendering.MeasureString(engine, processStreamTag);
						double newWidth = 0;
						double newHeight = 0;
						MeasurementUnit newWidtha = new MeasurementUnit(0, MeasurementUnitType.Pixel);
						MeasurementUnit newHeighta = new MeasurementUnit(0, MeasurementUnitType.Pixel);

						size.SetUnitType(MeasurementUnitType.Millimeter);
						newWidtha = size.Width;
						newHeighta = size.Height;
						// The bubble is a square whose side equals the text width, centred on the
						// tag point. Example: text 6 mm by 3 mm at (50,20) gives a square from
						// (47,17) with side 6, and a text box at x 47, y 20 - 3 * 0.95 / 2 =
						// 18.575, 6 wide and 3 tall.
						newWidth = ProcessStreamTagControlPoint.X.Millimeter - newWidtha.Millimeter / 2;
						newHeight = ProcessStreamTagControlPoint.Y.Millimeter - newWidtha.Millimeter / 2;
						Rectangle2D MassBalanceDataCirclewrect = new Rectangle2D(newWidth, newHeight, Math.Abs(newWidtha.Millimeter), Math.Abs(newWidtha.Millimeter), MeasurementUnitType.Millimeter);
						Polyspline massBalanceCircle;
						massBalanceCircle = new Polyspline();
						Arc massBalanceDataCircle;
						massBalanceDataCircle = new Arc(MassBalanceDataCirclewrect, 180, 360);
						massBalanceCircle.AddToTail(massBalanceDataCircle);
						Rectangle2D wrect = new Rectangle2D(newWidth, ProcessStreamTagControlPoint.Y.Millimeter - (Convert.ToDouble(newHeighta.Millimeter) * 0.95) / 2, Math.Abs(newWidtha.Millimeter), Math.Abs(newHeighta.Millimeter), MeasurementUnitType.Millimeter);

						// The arc outline is filled and stroked before the text is drawn, so the
						// text sits on top of the bubble.
						Rendering.FillGeometryPrimitive(engine, massBalanceCircle);
						Rendering.DrawGeometryPrimitive(engine, massBalanceCircle);
						Rendering.DrawScaledString(engine, processStreamTag, wrect);
					}
				} //using (Style style2 = new Style())
			} //using (Style style = new Style())
		} //protected override void DrawText(IRenderEngine engine)


		#region Clone, Paste, Copy and Transform
		//-------------------------------------------
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		//-------------------------------------------
		{
			// Base data is copied first. A target of another type is left as the base class made
			// it.
			base.CloneInternals(shallowCopy, resetNontransferableData);
			if ((shallowCopy as ProcessStreamLarge) == null) { return; }
			ProcessStreamLarge ProcessStreamLarge = shallowCopy as ProcessStreamLarge;
			// Assigns the source's FlowList to the copy's stream and sets the copy's tag,
			// description and design factor through their setters, so the copy raises change
			// events.
			ProcessStreamLarge.MBStream.FlowList = this.MBStream.FlowList;
			ProcessStreamLarge.processStreamTagControlPointLocation = GetInvertedPoint(this.ProcessStreamTagControlPoint);
			ProcessStreamLarge.firstTimeCreation = this.firstTimeCreation;
			ProcessStreamLarge.ProcessStreamTag = this.processStreamTag;
			ProcessStreamLarge.ProcessStreamDescription = this.processStreamDescription;
			// The tag location is assigned twice. This later assignment of the raw stored value is
			// the one the copy keeps.
			ProcessStreamLarge.processStreamTagControlPointLocation = this.processStreamTagControlPointLocation;
			ProcessStreamLarge.DesignFactor = this.designFactor;
		} //protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)


		//--------------------------------------------
		protected override void OnAddToDiagram(Document document)
		//--------------------------------------------
		{
			// Assigns the stream's components list to the default data point, then repositions the
			// tag on every add, not only the first.
			base.OnAddToDiagram(document);
			datapt.ComponentsList = componentsList;

			if (this.firstTimeCreation)
			{
				this.firstTimeCreation = false;
			} //if (this.firstTimeCreation)
			RepositionProcessStreamTag();
		} //protected override void OnAddToDiagram(Document document)

		//-------------------------------
		protected override void OnPropertyChanged(BaseObject source, System.ComponentModel.PropertyChangedEventArgs e)
		//-------------------------------
		{
			base.OnPropertyChanged(source, e);
		} //protected override void OnPropertyChanged(BaseObject source, System.ComponentModel.PropertyChangedEventArgs e)

		//----------------------------------------
		protected override void OnConnected(ConnectivityEventArgs e)
		//----------------------------------------
		{
			base.OnConnected(e);
		} //protected override void OnConnected(ConnectivityEventArgs e)

		//----------------------------------
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		//----------------------------------
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
		} //protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)

		//------------------------------
		public override bool CanEditText()
		//------------------------------
		{
			return false;
		} //public override bool CanEditText()

		//-----------------------------------------------
		protected override ControlPointCollection BuildControlPoints()
		//-----------------------------------------------
		{
			// The tag handle is created once and added to each rebuilt collection, so the same
			// yellow handle object is shared across rebuilds.
			ControlPointCollection pts = base.BuildControlPoints();

			if (this.processStreamTagControlPoint == null)
			{
				this.processStreamTagControlPoint = new ControlPoint(ElementPointPositionType.ElementOffset, Point2DExtended.Empty);
				this.processStreamTagControlPoint.FillColor = Color.Yellow;
			} //if (this.processStreamTagControlPoint == null)
			pts.Add(processStreamTagControlPoint);
			return pts;
		} //protected override ControlPointCollection BuildControlPoints()

		//------------------------------
		[CycadElement]
		[Category("Appearance")]
		[Description("Width of the arrow head.")]
		//------------------------------
		public MeasurementUnit ArrowHeadWidth
		{
			get
			{
				// ArrowHeadWidth, LineWidth and ArrowHeadLength are plain accessors: they raise no
				// events and do not invalidate. Their values are written and read by the
				// serialization methods.
				return headArrowWidth;
			}
			set
			{
				headArrowWidth = value;
			}
		} //public MeasurementUnit ArrowHeadWidth

		//------------------------------
		[CycadElement]
		[Category("Appearance")]
		[Description("Arrow width.")]
		//------------------------------
		public MeasurementUnit LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				lineWidth = value;
			}
		} //public MeasurementUnit LineWidth

		//------------------------------
		[CycadElement]
		[Category("Appearance")]
		[Description("Length of the arrow head.")]
		//------------------------------
		public MeasurementUnit ArrowHeadLength
		{
			get
			{
				return headArrowLength;
			}
			set
			{
				headArrowLength = value;
			}
		} //public MeasurementUnit ArrowHeadLength

		//------------------------------------------------------
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		//------------------------------------------------------
		{
			// Only the tag handle is answered here; every other point falls through to the base
			// class.
			if (elementPoint == this.processStreamTagControlPoint)
			{
				return true;
			} //if (elementPoint == this.processStreamTagControlPoint)

			return base.GetElementPointCallbackSupported(elementPoint);
		} //public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)

		//---------------------------------------------------
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		//---------------------------------------------------
		{
			// For the tag handle this converts pTagControlPointOffset in place and returns the
			// transformed stored location.
			if (elementPoint == this.processStreamTagControlPoint)
			{
				pTagControlPointOffset = base.Page.PageToWorld(pTagControlPointOffset);
				return GetTransformedPoint(this.processStreamTagControlPointLocation);
			} //if (elementPoint == this.processStreamTagControlPoint)

			return base.GetElementPointLocationCallback(elementPoint);
		} //public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)

		//--------------------------------------------------------
		protected override void TransformStartAndEndPoints(ITransformOperation operation)
		//--------------------------------------------------------
		{
			// The tag moves with the start and end points. Routing point transforms below leave it
			// where it is.
			base.TransformStartAndEndPoints(operation);
			TransformControlPoint(operation);
		} //protected override void TransformStartAndEndPoints(ITransformOperation operation)

		//--------------------------------------------------------
		protected override void TransformRoutingPoints(ITransformOperation operation)
		//--------------------------------------------------------
		{
			base.TransformRoutingPoints(operation);
		} //protected override void TransformRoutingPoints(ITransformOperation operation)
		//-------------------------------------------------------
		protected virtual void TransformControlPoint(ITransformOperation operation)
		//-------------------------------------------------------
		{
			//--------------------------------------
			if (operation.IsEmpty)
			{
				// An empty operation returns before any events, so nothing is recorded and nothing
				// is redrawn.
				return;
			} //if (operation.IsEmpty)
			//--------------------------------------
			// notify props changing and layout sizes
			//--------------------------------------
			RaisePropertyChangingEvent("ProcessStreamTagControlPoint"); // auto rolls back the transform on undo/redo
			RaiseSizePositionChangingEvent(); // invalidates current display

			//--------------------------------------
			// transform the point
			//--------------------------------------
			using (TransformOperationQueue queue
					   = new TransformOperationQueue(processStreamTagControlPointLocation.GetUnitType()))
			{
				// The queue uses the location's own unit type, so the transformed point keeps that
				// unit.
				queue.Enqueue(operation);
				processStreamTagControlPointLocation = queue.TransformPoint(this.processStreamTagControlPointLocation);
			}

			//--------------------------------------
			// notify props changed and layout sizes
			//--------------------------------------
			RaiseSizePositionChangedEvent(); // invalidates the new display area
			RaisePropertyChangedEvent("ProcessStreamTagControlPoint");

		} //	protected virtual void TransformControlPoint(ITransformOperation operation)

		//-----------------------------------------------------------------
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset,
			bool allowAdjustingOffset)
		//-----------------------------------------------------------------
		{
			// PositionControPoint rewrites the offset, so a move is refused when adjustment is not
			// allowed. This check applies to every element point passed in.
			if (!allowAdjustingOffset)
			{
				return false;
			}
			PositionControPoint(ref offset);
			return true;
		} //public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)

		//-------------------------------------------------------
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		//-------------------------------------------------------
		{
			// Offsets the current transformed tag position, then stores it through the setter and
			// again directly.
			Point2D ptLoc = this.ProcessStreamTagControlPoint;
			ptLoc.Offset((Point2D)offset);
			// The setter stores the inverted point, and the next line stores the same inverted
			// point.
			this.ProcessStreamTagControlPoint = ptLoc;
			processStreamTagControlPointLocation = GetInvertedPoint(ptLoc);
			this.Invalidate();
		} //public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)

		//-------------------------------------------------''
		private void PositionControPoint(ref Size2D offset)
		//-------------------------------------------------''
		{
			// Sets the element's location to pixels before the distances below are measured.
			this.Location.SetUnitType(MeasurementUnitType.Pixel);

			// The candidate is the stored location plus the drag offset. The offset is then
			// rewritten so that the move lands on the nearest segment.
			Point2D pointClickedWhenMovingProcessStreamTag = new Point2D(offset);
			pointClickedWhenMovingProcessStreamTag = pointClickedWhenMovingProcessStreamTag + processStreamTagControlPointLocation;
			Point2DCollection pts = new Point2DCollection();
			double distance;
			double temp = -1;
			int k = 1;
			int point = 0;
			pts.Add(this.StartPoint);
			int i = 0;
			for (i = 0; i < this.RoutingPoints.Count; i++)
			{
				// pts grows with each routing point and is measured in the same pass. Unlike
				// OnRoutingPointsCollectionChanged, the end point is added only once.
				pts.Add(this.RoutingPoints[i]);
				distance = DistanceFromLine(pointClickedWhenMovingProcessStreamTag, pts[k - 1], pts[k]);
				if (temp == -1)
				{
					//Initialise
					point = k;
					temp = distance;
				} //if (temp == -1)
				else if (distance < temp)
				{
					temp = distance;
					point = k;
				} //else if (distance < temp)
				k++;
			} //for (i = 0; i < this.RoutingPoints.Count; i++)
			pts.Add(this.EndPoint);

			distance = DistanceFromLine(pointClickedWhenMovingProcessStreamTag, pts[k - 1], pts[k]);
			if (temp == -1)
			{
				//Initialise
				point = k;
				temp = distance;
			} //if (temp == -1)
			else if (distance < temp)
			{
				temp = distance;
				point = k;
			} //else if (distance < temp)
			// Example: stored location (10,5), vertical segment (20,0)-(20,30), offset (7,40). The
			// candidate (17,45) gives width 20 - 10 = 10, and since 45 > 30, height 30 - 5 = 25,
			// so the tag lands on (20,30).
			if (Math.Abs(pts[point].X.Value - pts[point - 1].X.Value) < Math.Abs(pts[point].Y.Value - pts[point - 1].Y.Value))
			{
				offset.Width = pts[point].X - processStreamTagControlPointLocation.X;
				if (pts[point - 1].Y > pts[point].Y)
				{
					Point2D temps = new Point2D();
					temps = pts[point];
					pts[point] = pts[point - 1];
					pts[point - 1] = temps;
				} //if (pts[point - 1].Y > pts[point].Y)
				// When the candidate lies within the segment's span, the height is left as
				// dragged, so the tag slides freely along the segment.
				if (pointClickedWhenMovingProcessStreamTag.Y < pts[point - 1].Y)
				{
					offset.Height = pts[point - 1].Y - processStreamTagControlPointLocation.Y;
				} //if (pointClickedWhenMovingProcessStreamTag.Y < pts[point - 1].Y)
				else if (pointClickedWhenMovingProcessStreamTag.Y > pts[point].Y)
				{
					offset.Height = pts[point].Y - processStreamTagControlPointLocation.Y;
				} //else if (pointClickedWhenMovingProcessStreamTag.Y > pts[point].Y)
			} //if (Math.Abs(pts[point].X - pts[point - 1].X) < Math.Abs(pts[point].Y - pts[point - 1].Y))		
			else
			{

				// Horizontal case: the height pins the tag to the segment's Y, and the width
				// changes only when the candidate's X falls outside the segment's ordered X range.
				offset.Height = pts[point].Y - processStreamTagControlPointLocation.Y;
				if (pts[point - 1].X > pts[point].X)
				{
					Point2D temps = new Point2D();
					temps = pts[point];
					pts[point] = pts[point - 1];
					pts[point - 1] = temps;
				} //if (pts[point - 1].X > pts[point].X)
				if (pointClickedWhenMovingProcessStreamTag.X < pts[point - 1].X)
				{
					offset.Width = pts[point - 1].X - processStreamTagControlPointLocation.X;
				} //if (pointClickedWhenMovingProcessStreamTag.X < pts[point - 1].X)
				else if (pointClickedWhenMovingProcessStreamTag.X > pts[point].X)
				{
					offset.Width = pts[point].X - processStreamTagControlPointLocation.X;
				} //else if (pointClickedWhenMovingProcessStreamTag.X > pts[point].X)
			} //else ie  (Math.Abs(pts[point].X - pts[point - 1].X) 
			// In Barycenter layout the tag is placed on the straight line from StartPoint to
			// EndPoint, y = m·x + c. For example, a start of (0,0) and an end of (10,5) give m =
			// 0.5, so x = 4 yields y = 2. A vertical start-to-end line is not handled here, since m
			// would be undefined.
			if (this.Page != null && this.Page.LayoutStyle == "Barycenter" && this.EndPoint.X.Millimeter != this.StartPoint.X.Millimeter)
			{
				// The vertical move is carried by the stored location's Y, set from the line,
				// while the offset's height is left Empty.
				MeasurementUnit x = new MeasurementUnit(0, MeasurementUnitType.Pixel);
				MeasurementUnit y = new MeasurementUnit(0, MeasurementUnitType.Pixel);
				x.Millimeter = processStreamTagControlPointLocation.X.Millimeter + offset.Width.Millimeter;
				y.Millimeter = processStreamTagControlPointLocation.Y.Millimeter + offset.Height.Millimeter;
				double m = 0;
				MeasurementUnit c = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				MeasurementUnit yOffs = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				m = (this.EndPoint.Y.Millimeter - this.StartPoint.Y.Millimeter) / (this.EndPoint.X.Millimeter - this.StartPoint.X.Millimeter);

				c = this.StartPoint.Y - m * this.StartPoint.X;
				yOffs = m * x + c;
				offset.Height = yOffs - y;

				offset.Height = MeasurementUnit.Empty;
				processStreamTagControlPointLocation.Y = yOffs;
			}
		} //private void PositionControPoint(ref Size2D offset)

		//-------------------------------
		public void ResetFlow()
		//-------------------------------
		{
			// Sets every flow rate in the stream to 0. The flows themselves are kept, so the
			// list's length is unchanged.
			int a = mbStream.FlowList.Count;
			for (int i = 0; i < a; i++)
			{
				((Flow)mbStream.FlowList[i]).Flowrate = 0;
			} //for (int i = 0; i < a; i++)
		} //public void ResetFlow()

		//-------------------------------
		public void CopyFlow(ProcessStreamLarge ps)
		//-------------------------------
		{
			// Flows are paired by position, and the count comes from this stream, so ps must have
			// at least as many flows.
			int a = mbStream.FlowList.Count;
			for (int i = 0; i < a; i++)
			{
				((Flow)mbStream.FlowList[i]).Flowrate = ((Flow)ps.mbStream.FlowList[i]).Flowrate;
			} //for (int i = 0; i < a; i++)
		} //public void CopyFlow(ProcessStreamLarge ps)

		#endregion
	}
}
