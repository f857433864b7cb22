/*
 * Defines a process-stream connector for a diagram: a routed line drawn segment by segment with
 * arrowheads and a white halo, a circular tag label that sits on the route, and read-only text
 * views of an attached mass balance stream. Drawing runs DrawUnderCarriage first, which rebuilds
 * the shared pts and lines lists that PositionDesignerPoints then reads to place the data point.
 * The tag position is kept in element-local coordinates in processStreamTagControlPointLocation
 * and mapped through GetTransformedPoint and GetInvertedPoint. The tag is snapped to the nearest
 * segment when routing points change, when it is dragged, and once when the element is first added
 * to a diagram. SerializeObjectInfo and DeserializeObjectInfo write and read the fields in one
 * fixed order that both must keep.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;


namespace DorvoTec
{
  [CustomElementType("ProcessStreamClone", "Jordan", "Old Library")]
  [Description("ProcessStreamClone")]
  [CycadElement("Process Stream")]
  [TypeConverter(typeof(CycadElementTypeConverter))]
  public
    class ProcessStreamClone : RoutingConnector, IDataPointContainer
  {
    #region Fields
    /// <summary>
    /// Created once in BuildControlPoints and then reused; the element-point callbacks recognise
    /// the tag handle by comparing references with this field.
    /// </summary>
    private ControlPoint processStreamTagControlPoint;
    /// <summary>
    /// Passed through Page.PageToWorld on each tag location query, and used as the move offset for
    /// the tag after routing points change.
    /// </summary>
    private Point2D pTagControlPointOffset;
    /// <summary>
    /// Holds the difference between the tag's old and new positions, written when
    /// RepositionProcessStreamTag moves the tag.
    /// </summary>
    private Point2D ptLoc;
    private ConnectionPointCollection dataPoints;
    private string processStreamTag = "000";
    private string processStreamDescription = "";
    /// <summary>
    /// Stored untransformed, in element-local coordinates; the ProcessStreamTagControlPoint
    /// property returns it through GetTransformedPoint.
    /// </summary>
    private Point2D processStreamTagControlPointLocation = new Point2D(0.0, 0.0, MeasurementUnitType.Millimeter);
    /// <summary>
    /// Exposed as LinkedStreamID; -1 is the value until something assigns a stream ID.
    /// </summary>
    private int processStreamID = -1;
    /// <summary>
    /// Stays true until OnAddToDiagram places the tag on the route once; it is serialized, so a
    /// loaded element does not get its tag placed again.
    /// </summary>
    private bool firstTimeCreation = true;
    private string connectionTag = "";
    /// <summary>
    /// Only returned by the read-only DataAndDesignPoints property, whose editor does the actual
    /// work.
    /// </summary>
    private string dataAndDesignPoints = "Points";
    private double designFactor = 1.0;
    /// <summary>
    /// Rebuilt on every draw as start point, routing points, end point, in that order;
    /// PositionDesignerPoints reads it afterwards.
    /// </summary>
    private Point2DCollection pts = new Point2DCollection();
    /// <summary>
    /// One LinePoints entry per segment, in the same order as pts, so lines[k] describes the
    /// segment from pts[k] to pts[k + 1].
    /// </summary>
    private ArrayList lines = new ArrayList();
    /// <summary>
    /// Holds the direction of travel of the last segment classified in DrawUnderCarriage.
    /// </summary>
    private eRoutingCompass compass = eRoutingCompass.Right;
    private MassBalanceStream mbStream = new MassBalanceStream();
    /// <summary>
    /// The single data point added to dataPoints by the constructors, and replaced when a stream is
    /// deserialized.
    /// </summary>
    private DataPoint datapt = new DataPoint(ConnectionPointType.IncomingOutgoing, ElementPointPositionType.Custom, "Data Point");
    private ArrayList componentsList = new ArrayList();
    /// <summary>
    /// Static fields get their values before any instance field initializer runs, so decimals is
    /// already 4 here and the format is "{0:f4}"; for example, 12.3 formats as "12.3000".
    /// </summary>
    private string precision = "{0:f" + decimals.ToString() + "}";
    private static int decimals = 4;
    #endregion Fields

    #region Constructor(s) etc.
    /// <summary>
    /// Both public constructors apply the same defaults: a 1-pixel outline, a filled arrowhead end
    /// cap, a 7-point font, and a data point collection that holds the shared datapt.
    /// </summary>
    public ProcessStreamClone(Point2D start, Point2D end)
      : base(start, end)
    {
      MeasurementUnit penWidth = new MeasurementUnit(1.0, MeasurementUnitType.Pixel);
      this.Style.OutlineProperties.Weight = new LineWeight(penWidth);
      this.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
      this.Style.TextProperties.Font = new Font("Segoe UI", 7f, FontStyle.Regular);
      dataPoints = new ConnectionPointCollection(this);
      if (this.Datapoints.Count == 0)
      {
        dataPoints.Add(datapt);
      }
    }

    public ProcessStreamClone()
    {
      MeasurementUnit penWidth = new MeasurementUnit(1.0, MeasurementUnitType.Pixel);
      this.Style.OutlineProperties.Weight = new LineWeight(penWidth);

      this.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
      this.Style.TextProperties.Font = new Font("Segoe UI", 7f, FontStyle.Regular);
      dataPoints = new ConnectionPointCollection(this);
      if (this.Datapoints.Count == 0)
      {
        dataPoints.Add(datapt);
      }
    }
    #endregion Constructor(s) etc.

    #region Serialization
    /// <summary>
    /// Only the base constructor runs on this path, so dataPoints has no initializer and is null
    /// until DeserializeObjectInfo creates it.
    /// </summary>
    [Description("Constructor.")]
    protected ProcessStreamClone(StructuredDeserializationArchive archive)
      : base(archive)
    {
    }

    /// <summary>
    /// The write order must match DeserializeObjectInfo exactly: version, tag, description, ID, tag
    /// location, firstTimeCreation, mass balance stream, data point count and entries, datapt, then
    /// design factor.
    /// </summary>
    [Description("Serializes the object info part for the element.")]
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
    {
      base.SerializeObjectInfo(archive);

      archive.WriteVersion(2, 0, 0, 0);

      archive.Write(processStreamTag);
      archive.Write(processStreamDescription);
      archive.Write(processStreamID);
      DomSerializationHelper.WritePoint2D(archive, processStreamTagControlPointLocation);
      archive.Write(firstTimeCreation);
      archive.WriteObject(mbStream);

      // A null collection is written as a count of 0, so the reader expects no entries.
      if (dataPoints == null)
      {
        archive.Write(0);
      }
      else
      {
        archive.Write(dataPoints.Count);
        for (int i = 0; i < dataPoints.Count; ++i)
        {
          // An entry that is not a DataPoint is written as null through the as cast, and the
          // reader skips it.
          archive.WriteObject(dataPoints[i] as DataPoint);
        }
      }

      // datapt is written once more on its own after the list, so the reader can restore it
      // separately from the list entries.
      archive.WriteObject(datapt);
      archive.Write(designFactor);
    }

    [Description("Deserializes the object info part for the element.")]
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
    {
      base.DeserializeObjectInfo(archive);

      // Must use the same version number that SerializeObjectInfo writes.
      archive.ReadVersion(2, 0, 0, 0);

      processStreamTag = archive.ReadString();
      processStreamDescription = archive.ReadString();
      processStreamID = archive.ReadInt32();
      processStreamTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
      firstTimeCreation = archive.ReadBoolean();
      mbStream = archive.ReadObject() as MassBalanceStream;

      int count = 0;
      count = archive.ReadInt32();
      // On the archive constructor path dataPoints starts out null; it is created only when at
      // least one entry follows, so a stream saved with a count of 0 loads with Datapoints
      // returning null.
      if (dataPoints == null && count > 0)
      {
        dataPoints = new ConnectionPointCollection(this);
      }
      if (dataPoints != null)
      {
        for (int i = 0; i < count; ++i)
        {
          // Each entry passes through datapt while it is read; null entries are still consumed
          // from the archive, so the read position stays aligned.
          datapt = archive.ReadObject() as DataPoint;
          if (datapt != null)
          { dataPoints.Add(datapt); }
        }
      }
      // This overwrites whatever the loop left in datapt. For example, with a count of 2, three
      // objects are read, and the third one becomes datapt.
      datapt = archive.ReadObject() as DataPoint;
      designFactor = archive.ReadDouble();
    }
    #endregion Serialization
 
    #region Properties
    /// <summary>
    /// These new properties expose base members again with property-grid and element attributes.
    /// Each setter ignores an unchanged value; otherwise it raises changing, assigns, invalidates
    /// and raises changed.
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
      get
      {
        return base.Text;
      }
      set
      {
        if (base.Text != value)
        {
          RaisePropertyChangingEvent("Text", false);
          base.Text = value;
          Invalidate();
          RaisePropertyChangedEvent("Text", false);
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
      get
      {
        return base.Visible;
      }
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
        // The comparison reads through this property's getter, which returns base.Style.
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
    /// Read-only; the base collection is returned as is.
    /// </summary>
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
        if (base.Opacity != value)
        {
          RaisePropertyChangingEvent("Opacity", false);
          base.Opacity = value;
          Invalidate();
          RaisePropertyChangedEvent("Opacity", false);
        }
      }
    }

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
          RaisePropertyChangingEvent("Pinpoint", false);
          base.PinPoint = value;
          Invalidate();
          RaisePropertyChangedEvent("Pinpoint", false);
        }
      }
    }

    /// <summary>
    /// Read-only; the collection is changed through its own methods, for example by
    /// ToggleDataPointCollection.
    /// </summary>
    [Category("Process Stream")]
    [Description("Connection points for the connection of input and output streams to the unit")]
    [CycadElement]
    public new ConnectionPointCollection ConnectionPoints
    {
      get { return base.ConnectionPoints; }
    }

    [Browsable(false)]
    public override string FriendlyTypeName
    { get { return "ProcessStreamClone"; } }


    [Browsable(false)]
    public string ConnectionTag
    {
      get { return connectionTag; }
      set { connectionTag = value; }
    }

    [Browsable(false)]
    public override string Description
    { get { return "ProcessStreamClone"; } }

    /// <summary>
    /// The setter swaps the collection without raising property events or invalidating.
    /// </summary>
    [Category("Process Stream")]
    [Description("Data points for the connection of input and output data streams to design blocks")]
    public ConnectionPointCollection Datapoints
    {
      get
      {
        return dataPoints;
      }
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
      get
      {
        return datapt;
      }
      set
      {
        if (datapt != value)
        {
          datapt = value;
        }
      }
    }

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
    /// The setter invalidates on every assignment, even when the value is unchanged. It accepts
    /// null, which the Process Conditions getters below treat as zero.
    /// </summary>
    public MassBalanceStream MBStream
    {
      get
      {
        return mbStream;
      }
      set
      {
        mbStream = value;

        Invalidate();
      }
    }

    [Category("Process Stream")]
    [Description("A description of the stream.")]
    [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
    public string ProcessStreamDescription
    {
      get { return processStreamDescription; }
      // Unlike the Appearance setters, this raises the changed event before invalidating.
      set
      {
        if (processStreamDescription != value)
        {
          RaisePropertyChangingEvent("Process Stream Description", true);
          processStreamDescription = value;
          RaisePropertyChangedEvent("Process Stream Description", true);
          Invalidate();
        }
      }
    }

    [Category("Process Stream")]
    [Description("The factor by which the nominal flow is multiplied to get the design flow.")]
    public double DesignFactor
    {
      get { return designFactor; }
      // Raises events but does not invalidate, so the drawing is not refreshed by this change.
      set
      {
        if (designFactor != value)
        {
          RaisePropertyChangingEvent("Design Factor");
          designFactor = value;
          RaisePropertyChangedEvent("Design Factor");
        }
      }
    }

    /// <summary>
    /// The getter maps the stored local location to diagram space; the setter maps the given point
    /// back through GetInvertedPoint before storing it.
    /// </summary>
    [ReadOnly(true)]
    [Category("Process Stream")]
    [Description("Position of the ProcessStreamTagControlPoint")]
    public Point2D ProcessStreamTagControlPoint
    {
      get
      {
        return GetTransformedPoint(processStreamTagControlPointLocation);
      }
      set
      {
        Point2D pt = new Point2D(0.0, 0.0, MeasurementUnitType.Millimeter);
        pt = GetInvertedPoint(value);

        // Size and position events are nested inside the property events so listeners see a
        // geometry change for the tag.
        if (processStreamTagControlPointLocation != pt)
        {
          RaisePropertyChangingEvent("processStreamTagControlPoint");
          RaiseSizePositionChangingEvent();
          processStreamTagControlPointLocation = pt;
          RaiseSizePositionChangedEvent();
          RaisePropertyChangedEvent("processStreamTagControlPoint");
        }
      }
    }

    [InvalidateOnChanged(true)]
    [Category("Process Stream")]
    [Description("Gets or sets the ProcessStreamTag's value.")]
    [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
    public string ProcessStreamTag
    {
      get { return processStreamTag; }
      set
      {
        if (processStreamTag != value)
        {
          RaisePropertyChangingEvent("Process Stream Tag", true);
          processStreamTag = value;
          RaisePropertyChangedEvent("Process Stream Tag", true);
          Invalidate();
        }
      }
    }

    [Category("Process Stream")]
    [Description("Gets or sets the ProcessStreamID value.")]
    [CycadElement]
    public int LinkedStreamID
    {
      get { return processStreamID; }
      set
      {
        if (processStreamID != value)
        {
          // The event name differs from the property name: listeners receive
          // "LinkedStreamCloneChanged".
          RaisePropertyChangingEvent("LinkedStreamCloneChanged");
          processStreamID = value;
          RaisePropertyChangedEvent("LinkedStreamCloneChanged");
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Temperature of the stream")]
    public string Temperature
    {
      // A missing stream or a temperature of zero or below returns only the number, "0.0000", with
      // no unit. Otherwise, for example, 25.5 with unit "C" gives "25.5000, C".
      get
      {
        if (mbStream == null || mbStream.Temperature <= 0.0)
        {

          return string.Format(precision, 0.0);
        }
        else
        {
          return string.Format(precision, mbStream.Temperature) + ", " + mbStream.TemperatureUnit;
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Perssure of the stream")]
    [ReadOnly(true)]
    public string Pressure
    {
      get
      {
        // Unlike the other getters, pressure is not checked for a positive value. With no stream,
        // the null-conditional unit adds nothing, giving "0.0000, ".
        if (mbStream == null)
        {

          return string.Format(precision, 0.0) + ", " + mbStream?.PressureUnit;
        }
        else
        {
          return string.Format(precision, mbStream.Pressure) + ", " + mbStream.PressureUnit;
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Total mass flow of the stream")]
    public string TotalMassFlow
    {
      get
      {
        // A non-positive total still appends the stream's unit when the stream exists, for example
        // "0.0000, kg/h" if that is its unit.
        if (mbStream == null || mbStream.StreamTotalMass <= 0.0)
        {

          return string.Format(precision, 0.0) + ", " + mbStream?.StreamTotalMassUnit;
        }
        else
        {
          return string.Format(precision, mbStream.StreamTotalMass) + ", " + mbStream.StreamTotalMassUnit;
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Percentage solids in the process stream")]
    public string PercentSolids
    {
      get
      {
        // The guard on the total mass also prevents a division by zero below. For example, 30
        // solids in a total of 120 gives 25, shown as "25.0000, %".
        if (mbStream == null || mbStream.StreamTotalMass <= 0.0)
        {
          return string.Format(precision, 0.0) + ", %";
        }
        else
        {
          double percentSolids = mbStream.StreamTotalMassSolid * 100.0 / mbStream.StreamTotalMass;
          return string.Format(precision, percentSolids) + ", %";
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Total mass flow of solids in the stream")]
    public string TotalMassFlowSolids
    {
      get
      {
        // Same pattern as TotalMassFlow: zero or negative solids show 0 with the unit, or with an
        // empty unit if there is no stream.
        if (mbStream == null || mbStream.StreamTotalMassSolid <= 0.0)
        {

          return string.Format(precision, 0.0) + ", " + mbStream?.StreamTotalMassSolidUnit;
        }
        else
        {
          return string.Format(precision, mbStream.StreamTotalMassSolid) + ", " + mbStream.StreamTotalMassSolidUnit;
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Total mass flow of liquids in the stream")]
    public string TotalMassFlowLiquids
    {
      get
      {
        if (mbStream == null || mbStream.StreamTotalMassLiquid <= 0.0)
        {

          return string.Format(precision, 0.0) + ", " + mbStream?.StreamTotalMassLiquidUnit;
        }
        else
        {
          return string.Format(precision, mbStream.StreamTotalMassLiquid) + ", " + mbStream.StreamTotalMassLiquidUnit;
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Total mass flow of gases in the stream")]
    public string TotalMassFlowGases
    {
      get
      {
        if (mbStream == null || mbStream.StreamTotalMassGas <= 0.0)
        {

          return string.Format(precision, 0.0) + ", " + mbStream?.StreamTotalMassGasUnit;
        }
        else
        {
          return string.Format(precision, mbStream.StreamTotalMassGas) + ", " + mbStream.StreamTotalMassGasUnit;
        }
      }
    }

    [CycadElement]
    [Category("Process Conditions")]
    [Description("Total volumetric flow of the stream")]
    public string TotalVolFlow
    {
      get
      {
        // A non-positive volumetric flow shows 0; the unit follows as for the mass flows.
        if (mbStream == null || mbStream.VolmetricFlow <= 0.0)
        {

          return string.Format(precision, 0.0) + ", " + mbStream?.VolmetricFlowUnit;
        }
        else
        {
          return string.Format(precision, mbStream.VolmetricFlow) + ", " + mbStream.VolmetricFlowUnit;
        }
      }
    }

    [Category("Process Stream")]
    [Description("Add or delete data and design points")]
    [Hookable(true)]                        
    [InvalidateOnChanged(true)]             
    [MergableProperty(false)]               
    [Editor(typeof(UIAddDataAndDesignPointsEventEditor), typeof(UITypeEditor))]
    public string DataAndDesignPoints
    {
      // There is no setter; the attached editor adds and deletes points.
      get { return dataAndDesignPoints; }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Toggles datapt in ConnectionPoints, not in the Datapoints collection: the point is removed
    /// when present and added when absent.
    /// </summary>
    public void ToggleDataPointCollection()
    {
      if (ConnectionPoints.Contains(datapt))
        { ConnectionPoints.Remove(datapt); }
      else { ConnectionPoints.Add(datapt); }
    }
    #endregion Methods

    #region Callback method overrides
    /// <summary>
    /// Finds the route segment nearest the current tag and snaps the tag onto it before letting the
    /// base handle the change. minIter ends as the index of that segment's end point in pts, so the
    /// segment is pts[minIter - 1] to pts[minIter].
    /// </summary>
    protected override void OnRoutingPointsCollectionChanged(object sender,
                                                           CollectionChangeEventArgs e)
    {
      Point2DCollection pts = new Point2DCollection();
      double dist;
      // -1 marks "no segment measured yet"; after that, only a strictly smaller distance replaces
      // the best, so on a tie the earlier segment wins.
      double tempDist = -1;
      int i = 0;
      int j = 1;
      int minIter = 0;
      pts.Add(StartPoint);
      for (i = 0; i < RoutingPoints.Count; i++)
      {
        pts.Add(RoutingPoints[i]);
        dist = DistanceFromLine(ProcessStreamTagControlPoint, pts[j - 1], pts[j]);
        if (tempDist == -1)
        {
          minIter = j;
          tempDist = dist;
        }
        else if (dist < tempDist)
        {
          tempDist = dist;
          minIter = j;
        }
        j++;
      }
      pts.Add(EndPoint);
      // The last segment, to EndPoint, is measured after the loop; with no routing points it is
      // the only segment and minIter becomes 1.
      dist = DistanceFromLine(ProcessStreamTagControlPoint, pts[j - 1], pts[j]);
      if (tempDist == -1)
      {
        minIter = j;
        tempDist = dist;
      }
      else if (dist < tempDist)
      {
        tempDist = dist;
        minIter = j;
      }
      // A segment that is taller than it is wide counts as vertical. For example, with the segment
      // (10,0)-(10,50) and the tag at (14,70), X becomes 10 and Y is clamped to 50.
      if (Math.Abs(pts[minIter].X.Value - pts[minIter - 1].X.Value) < Math.Abs(pts[minIter].Y.Value - pts[minIter - 1].Y.Value))
      {
        processStreamTagControlPointLocation.X = pts[minIter].X;
        // The endpoints are swapped in the local list only, so that index minIter - 1 holds the
        // lower bound for the clamp.
        if (pts[minIter - 1].Y > pts[minIter].Y)
        {
          Point2D temp = new Point2D();
          temp = pts[minIter];
          pts[minIter] = pts[minIter - 1];
          pts[minIter - 1] = temp;
        }
        if (processStreamTagControlPointLocation.Y < pts[minIter - 1].Y)
        {
          processStreamTagControlPointLocation.Y = pts[minIter - 1].Y;
        }
        else if (processStreamTagControlPointLocation.Y > pts[minIter].Y)
        {
          processStreamTagControlPointLocation.Y = pts[minIter].Y;
        }
      }
      else
      {
        // On a horizontal segment the tag takes the segment's Y, and X is clamped between its
        // ordered endpoints.
        processStreamTagControlPointLocation.Y = pts[minIter].Y;
        if (pts[minIter - 1].X > pts[minIter].X)
        {
          Point2D temp = new Point2D();
          temp = pts[minIter];
          pts[minIter] = pts[minIter - 1];
          pts[minIter - 1] = temp;
        }
        if (processStreamTagControlPointLocation.X < pts[minIter - 1].X)
        {
          processStreamTagControlPointLocation.X = pts[minIter - 1].X;
        }
        else if (processStreamTagControlPointLocation.X > pts[minIter].X)
        {
          processStreamTagControlPointLocation.X = pts[minIter].X;
        }
      }
      base.OnRoutingPointsCollectionChanged(sender, e);
      // After the base update, the tag handle is moved by pTagControlPointOffset through the same
      // callback used for dragging.
      Size2D offset = new Size2D(pTagControlPointOffset);
      this.MoveElementPointCallback(processStreamTagControlPoint, offset);
    }
    #endregion Callback method overrides

    #region Drawing
    /// <summary>
    /// The order matters: DrawUnderCarriage refills pts and lines, and PositionDesignerPoints reads
    /// them, so swapping the calls would place the data point from the previous draw.
    /// </summary>
    protected override void DrawShape(IRenderEngine engine)
    {
      DrawUnderCarriage(engine);
      PositionDesignerPoints();
    }

    protected override void Draw(IRenderEngine engine)
    {
      // After the base drawing, the engine's text color and font are left set to this element's
      // style.
      base.Draw(engine);
      engine.Graphics.TextProperties.Color = Style.TextProperties.Color;
      engine.Graphics.TextProperties.Font = Style.TextProperties.Font;
    }

    /// <summary>
    /// Places datapt three eighths of the way along the first segment, measured from StartPoint;
    /// nothing changes until a draw has filled lines.
    /// </summary>
    private void PositionDesignerPoints()
    {
      Point2D pt = new Point2D();
      pt.X = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
      pt.Y = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
      Point2D pt2 = new Point2D();
      pt2.X = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
      pt2.Y = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
      if (pts != null && pts.Count > 0)
      {
        if (lines.Count > 0)
        {
          int i5 = 1;
          int k5 = 0;
          if (((LinePoints)lines[k5]).Direction == eRoutingDirection.Horizontal)
          {
            // For example, with StartPoint.X at 0 and pts[1].X at 80, the offset X is 30; only the
            // axis matching the segment direction is set.
            pt.X = -(StartPoint.X - pts[i5].X) * 3 / 8;
          }
          else
          {
            pt.Y = -(StartPoint.Y - pts[i5].Y) * 3 / 8;
          }
          // The same offset is derived for the last segment, measured from EndPoint. If the last
          // segment is shorter than 5 millimeters, the segment before it is used.
          k5 = (lines.Count - 1);
          i5 = (pts.Count - 2);
          if (((LinePoints)lines[k5]).Length < 5)
          {
            if (lines.Count > 1)
              k5 -= 1;
            if (pts.Count > 1)
              i5 -= 1;
          }
          // If the index goes negative, the first segment is used instead.
          if (i5 < 0)
          {
            k5 = 0;
            i5 = 0;
          }
          if (((LinePoints)lines[k5]).Direction == eRoutingDirection.Horizontal)
          {
            pt2.X = -(EndPoint.X - pts[i5].X) * 3 / 8;
          }
          else
          {
            pt2.Y = -(EndPoint.Y - pts[i5].Y) * 3 / 8;
          }
          // The data point is given a custom position so that the offset computed above decides
          // where it sits.
          if (datapt != null)
            datapt.PositionType = ElementPointPositionType.Custom;
          if (datapt != null)
            datapt.Offset = new Point2DExtended(pt);
        }
      }
    }
    #endregion Drawing

    # region Private Functions
    /// <summary>
    /// Measures the distance from a point to a segment that is treated as axis-aligned. If the
    /// point falls within the segment's span, the result is the gap on the other axis; otherwise it
    /// is the straight-line distance to the nearer endpoint. It reads raw Value fields, so all
    /// three points should share one unit.
    /// </summary>
    private double DistanceFromLine(Point2D pt, Point2D lineStPt, Point2D lineEndPt)
      {
        double done = 0;

        // As a side effect, every call sets this element's UnitType to millimeters.
        UnitType = MeasurementUnitType.Millimeter;
        bool horiz;
        // Equal horizontal and vertical extents, including a zero-length segment, count as
        // vertical.
        if (Math.Abs(lineStPt.Y.Value - lineEndPt.Y.Value) < Math.Abs(lineStPt.X.Value - lineEndPt.X.Value))
        {
          horiz = true;
        }
        else
        {
          horiz = false;
        }
        if (horiz)
        {
          if (lineStPt.X > lineEndPt.X)
          {
            Point2D temp = lineStPt;
            lineStPt = lineEndPt;
            lineEndPt = temp;
          }
          // For example, the segment (0,0)-(100,0) with the point (50,7) gives 7, and with the
          // point (-3,4) gives 5.
          if (pt.X >= lineStPt.X && pt.X <= lineEndPt.X)
          {
            done = Math.Abs(pt.Y.Value - lineStPt.Y.Value);
          }
          else if (pt.X < lineStPt.X)
          {
            done = Math.Sqrt(Math.Pow(lineStPt.X.Value - pt.X.Value, 2) + Math.Pow(lineStPt.Y.Value - pt.Y.Value, 2));
          }
          else
          {
            done = Math.Sqrt(Math.Pow(lineEndPt.X.Value - pt.X.Value, 2) + Math.Pow(lineEndPt.Y.Value - pt.Y.Value, 2));
          }
        }
        else
        {
          if (lineStPt.Y > lineEndPt.Y)
          {
            Point2D temp = lineStPt;
            lineStPt = lineEndPt;
            lineEndPt = temp;
          }
          if (pt.Y >= lineStPt.Y && pt.Y <= lineEndPt.Y)
          {
            done = Math.Abs(pt.X.Value - lineStPt.X.Value);
          }
          else if (pt.Y < lineStPt.Y)
          {
            done = Math.Sqrt(Math.Pow(lineStPt.X.Value - pt.X.Value, 2) + Math.Pow(lineStPt.Y.Value - pt.Y.Value, 2));
          }
          else
          {
            done = Math.Sqrt(Math.Pow(lineEndPt.X.Value - pt.X.Value, 2) + Math.Pow(lineEndPt.Y.Value - pt.Y.Value, 2));

          }
        }
        return done;
      }

    /// <summary>
    /// Places the tag midway along a segment next to the routing point that lies closest to the
    /// midpoint between StartPoint and EndPoint. It is called once from OnAddToDiagram.
    /// </summary>
    private void RepositionProcessStreamTag()
    {
      Point2D ptNew = new Point2D();
      Point2DCollection PtPts = new Point2DCollection();
      int i = 0;
      if (this.RoutingPoints != null)
      {
        PtPts.Add(this.StartPoint);
        for (i = 0; i < this.RoutingPoints.Count; i++)
        {
          PtPts.Add(this.RoutingPoints[i]);
        }
        PtPts.Add(this.EndPoint);

        Point2D ptMid = new Point2D();
        ptMid.X = (this.StartPoint.X + this.EndPoint.X) / 2;
        ptMid.Y = (this.StartPoint.Y + this.EndPoint.Y) / 2;
        // Only points within 1000 units of the midpoint can be chosen, and points equal to
        // StartPoint or EndPoint are excluded.
        double minDist = 1000.0d;
        double currDist = 0.0d;
        ptNew = this.StartPoint;
        Point2D startPoint = this.StartPoint;
        //Find the point closest to the mid point
        for (int j = 0; j < PtPts.Count - 1; j++)
        {
          currDist = Math.Sqrt(Math.Pow(ptMid.X.Value - PtPts[j].X.Value, 2) + Math.Pow(ptMid.Y.Value - PtPts[j].Y.Value, 2));
          if (currDist < minDist)
          {
            if (PtPts[j] != this.StartPoint && PtPts[j] != this.EndPoint)
            {
              if (j != 0 && j != PtPts.Count)
              {
                minDist = currDist;
                ptNew = PtPts[j];
                i = j;
              }
            }
          }

        }
        MeasurementUnit measureUnitX, measureUnitY = new MeasurementUnit();
        eRoutingDirection routingLineDirection;
        // If no point qualified, i keeps the value left by the copy loop, which is the number of
        // routing points. With no routing points, i is 0, startPoint stays at StartPoint, and the
        // tag lands on the start point.
        if (i > 0 && i < PtPts.Count)
        {
          //Get closest point coordinate to either as an offset
          double rightAngleDist = Math.Sqrt(Math.Pow(ptMid.X.Value - PtPts[i + 1].X.Value, 2) + Math.Pow(ptMid.Y.Value - PtPts[i + 1].Y.Value, 2));
          double leftAngleDist = Math.Sqrt(Math.Pow(ptMid.X.Value - PtPts[i - 1].X.Value, 2) + Math.Pow(ptMid.Y.Value - PtPts[i - 1].Y.Value, 2));
          // Of the chosen vertex's two neighbours, the one nearer the midpoint becomes the other
          // end of the segment.
          if (rightAngleDist < leftAngleDist)
          {
            startPoint = PtPts[i + 1];
          }
          else { startPoint = PtPts[i - 1]; }
        }
        measureUnitX = PtPts[i].X - startPoint.X;
        measureUnitY = PtPts[i].Y - startPoint.Y;
        routingLineDirection = eRoutingDirection.Null;
        if (Math.Abs(measureUnitX.Millimeter) < Math.Abs(measureUnitY.Millimeter))
        {
          routingLineDirection = eRoutingDirection.Vertical;
        }
        else
        {
          routingLineDirection = eRoutingDirection.Horizontal;
        }
        // For example, the vertex (50,0) with the neighbour (50,40) forms a vertical segment, so
        // the tag goes to (50,20).
        if (routingLineDirection == eRoutingDirection.Horizontal)
        {
          ptNew.X = (PtPts[i].X + startPoint.X) / 2;
          ptNew.Y = PtPts[i].Y;
        }
        else
        {
          ptNew.X = PtPts[i].X;
          ptNew.Y = (PtPts[i].Y + startPoint.Y) / 2;
        }
        ptLoc.X = GetInvertedPoint(ProcessStreamTagControlPoint).X - ptNew.X;
        ptLoc.Y = GetInvertedPoint(ProcessStreamTagControlPoint).Y - ptNew.Y;
        processStreamTagControlPointLocation = ptNew;
        Invalidate();


      }
    }

    private void DrawRightAngles()
    {
    }

    /// <summary>
    /// Draws the route in two passes. The first rebuilds pts and lines and paints a 6-pixel white
    /// line under each long horizontal segment. The second draws every segment in the element's
    /// style, choosing arrowhead or flat caps per segment.
    /// </summary>
    private void DrawUnderCarriage(IRenderEngine engine)
    {
      int i = 0;
      double sizeOut;
      int j;
      pts.Clear();
      lines.Clear();
      pts.Add(this.StartPoint);
      for (j = 0; j < this.RoutingPoints.Count; j++)
      {
        pts.Add(this.RoutingPoints[j]);
      }
      pts.Add(this.EndPoint);
      MeasurementUnit diffX = new MeasurementUnit();
      MeasurementUnit diffY = new MeasurementUnit();
      MeasurementUnit lineLength = new MeasurementUnit();
      eRoutingDirection routingDirection = eRoutingDirection.Null;
      Point2D PtPtOne = new Point2D();
      Point2D PtPtTwo = new Point2D();
      MeasurementUnit minLengthToDrawArrow = new MeasurementUnit(5, MeasurementUnitType.Inch);
      Style tempStyle1 = new Style(), tempStyle2 = new Style();
      using (Style outlineStyle = new Style())
      {
        MeasurementUnit penWidth = new MeasurementUnit(6, MeasurementUnitType.Pixel);
        outlineStyle.OutlineProperties.Weight = new LineWeight(penWidth);
        outlineStyle.OutlineProperties.Color = Color.White;
        engine.Graphics.SetStyle(outlineStyle);

        j = 0;
        for (; j < pts.Count - 1; j++)
        {
          diffX = pts[j].X - pts[j + 1].X;
          diffY = pts[j].Y - pts[j + 1].Y;
          // Each segment is classified as vertical or horizontal. The compass gives the direction
          // of travel from pts[j] to pts[j + 1]; for example, a decreasing Y gives Up.
          if (Math.Abs(diffX.Millimeter) < Math.Abs(diffY.Millimeter))
          {
            routingDirection = eRoutingDirection.Vertical;
            lineLength = pts[j].Y - pts[j + 1].Y;
            if (lineLength.Millimeter > 0)
            {
              compass = eRoutingCompass.Up;
            }
            else
            {
              compass = eRoutingCompass.Down;
            }
            sizeOut = Math.Abs(lineLength.Millimeter);
          }
          else
          {
            routingDirection = eRoutingDirection.Horizontal;
            lineLength = pts[j].X - pts[j + 1].X;
            if (lineLength.Millimeter > 0)
            {
              compass = eRoutingCompass.Left;
            }
            else
            {
              compass = eRoutingCompass.Right;
            }
            sizeOut = Math.Abs(lineLength.Millimeter);
          }
          lines.Add(new LinePoints(i, sizeOut, routingDirection, compass));

          i += 1;
          // The white underlay is drawn only for horizontal segments longer than 5 inches, trimmed
          // by 2.5 inches at each end. For example, a run from 0 to 300 mm is drawn from 63.5 to
          // 236.5 mm.
          if ((routingDirection == eRoutingDirection.Horizontal) && Math.Abs(diffX.Millimeter) > minLengthToDrawArrow.Millimeter)
          {
            if (pts[j].X < pts[j + 1].X)
            {
              PtPtOne.X = pts[j].X + minLengthToDrawArrow / 2;
              PtPtTwo.X = pts[j + 1].X - minLengthToDrawArrow / 2;
            }
            else
            {
              PtPtOne.X = pts[j].X - minLengthToDrawArrow / 2;
              PtPtTwo.X = pts[j + 1].X + minLengthToDrawArrow / 2;
            }
            PtPtOne.Y = pts[j].Y;
            PtPtTwo.Y = pts[j + 1].Y;
            Rendering.DrawLine(engine, PtPtOne, PtPtTwo);
          }
        }
      }
      minLengthToDrawArrow = new MeasurementUnit(5, MeasurementUnitType.Inch);
      using (Style drawStyle = new Style())
      {
        drawStyle.FillProperties = this.Style.FillProperties;
        drawStyle.OutlineProperties = this.Style.OutlineProperties;
        engine.Graphics.SetStyle(drawStyle);
        bool drawArrow = true;

        j = 0;
        for (; j < pts.Count - 1; j++)
        {
          drawArrow = true;
          diffX = pts[j].X - pts[j + 1].X;
          diffY = pts[j].Y - pts[j + 1].Y;
          if (Math.Abs(diffX.Millimeter) < Math.Abs(diffY.Millimeter))
          {
            routingDirection = eRoutingDirection.Vertical;
          }
          else
          {
            routingDirection = eRoutingDirection.Horizontal;
          }
          if (Math.Abs(diffX.Millimeter) < Math.Abs(diffY.Millimeter))
          {
            routingDirection = eRoutingDirection.Vertical;
          }
          else
          {
            routingDirection = eRoutingDirection.Horizontal;
          }
          // Arrowheads are also dropped where a near-zero jog joins two runs heading the same way;
          // see CheckForDoubleArrows.
          drawArrow = CheckForDoubleArrows(j, lines, pts);
          // Here the length in millimeters is compared with the unit's Value, which is 5, so a
          // segment shorter than 5 mm gets no arrowhead.
          if ((routingDirection == eRoutingDirection.Horizontal) && Math.Abs(diffX.Millimeter) < minLengthToDrawArrow.Value)
          {
            drawArrow = false;
          }
          if (routingDirection == eRoutingDirection.Vertical)
          {
            if (Math.Abs(diffY.Millimeter) < minLengthToDrawArrow.Value)
            {
              drawArrow = false;
            }
          }
          // The final segment keeps a flat end whenever the element's own end cap is Flat;
          // intermediate segments get a filled arrowhead whenever drawArrow allows it.
          if (j == pts.Count - 2)
          {
            if ((Style.OutlineProperties.EndCap == LineCap.Flat) || !drawArrow)
            {
              tempStyle1.OutlineProperties = this.Style.OutlineProperties;
              tempStyle1.FillProperties = this.Style.FillProperties;
              tempStyle1.OutlineProperties.EndCap = LineCap.Flat;
              engine.Graphics.SetStyle(tempStyle1);
            }
            else
            {
              engine.Graphics.SetStyle(drawStyle);
            }
          }
          else
          {
            if (!drawArrow)
            {
              tempStyle2.OutlineProperties = this.Style.OutlineProperties;
              tempStyle2.FillProperties = this.Style.FillProperties;
              tempStyle2.OutlineProperties.EndCap = LineCap.Flat;
              engine.Graphics.SetStyle(tempStyle2);
            }
            else
            {
              drawStyle.OutlineProperties.EndCap = LineCap.ArrowFilled;
              engine.Graphics.SetStyle(drawStyle);
            }
          }
          Rendering.DrawLine(engine, pts[j], pts[j + 1]);
        }

      }

    }

    /// <summary>
    /// Returns false when segment k would show an arrowhead just before a jog shorter than 1 mm
    /// that is followed by a run in the same direction, so that the two runs read as one line.
    /// </summary>
    private bool CheckForDoubleArrows(int k, ArrayList Lines, Point2DCollection pts)
    {
      bool drawArrow = true;
      // The last two segments always keep their arrow; this check also keeps Lines[k + 2] within
      // range. For example, with 5 segments, k = 3 returns true.
      if ((k >= Lines.Count - 2))
      {
        return true;
      }
      if (((LinePoints)Lines[k + 1]).Length < 1)
      {
        if (((LinePoints)Lines[k]).Compass == ((LinePoints)Lines[k + 2]).Compass)
        {
          drawArrow = false;
        }
      }

      return drawArrow;
    }    // CheckForDoubleArrows()

    /// <summary>
    /// Draws the tag as a filled and outlined circle whose diameter equals the text width, centred
    /// on the tag control point, then scales the text into a box of the text's own size at that
    /// centre.
    /// </summary>
    protected override void DrawText(IRenderEngine engine)
    {
      // The font is a copy of the style's font, so disposing it at the end of the block leaves the
      // element's font untouched.
      using (Style style = new Style())
      using (Font f = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
      {
        style.TextProperties.Font = f;

        MeasurementUnit lineSize = new MeasurementUnit(0.5, MeasurementUnitType.Pixel);
        style.OutlineProperties.DashStyle = LineDashStyle.Solid;
        style.OutlineProperties.Weight = new LineWeight(lineSize);


        engine.Graphics.SetStyle(style);

        string myText = "";
        myText = processStreamTag;
        // An empty tag or a single space draws nothing.
        if (myText != "" && myText != " ")
        {
          Size2D stringSize = Rendering.MeasureString(engine, myText);
          double newPtX = 0.0, newPtY = 0.0;
          MeasurementUnit shapeWidth = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
          MeasurementUnit shapeHeight = new MeasurementUnit(0, MeasurementUnitType.Millimeter);

          stringSize.SetUnitType(MeasurementUnitType.Millimeter);
          shapeWidth = stringSize.Width;
          shapeHeight = stringSize.Height;
          newPtX = ProcessStreamTagControlPoint.X.Millimeter - shapeWidth.Millimeter / 2;
          // Both the top-left Y and the square's height use the text width, which keeps the
          // square, and so the circle, centred on the control point.
          newPtY = ProcessStreamTagControlPoint.Y.Millimeter - shapeWidth.Millimeter / 2;
          Rectangle2D processStreamSquare = new Rectangle2D(newPtX, newPtY,
                                                    shapeWidth.Millimeter, shapeWidth.Millimeter,
                                                    MeasurementUnitType.Millimeter);
          Polyspline circle = new Polyspline();
          Arc arc = new Arc(processStreamSquare, 180, 360);
          circle.AddToTail(arc);



          // The text box is centred vertically using 95 percent of the text height.
          Rectangle2D processStreamSquare2 = new Rectangle2D(newPtX, ProcessStreamTagControlPoint.Y.Millimeter - shapeHeight.Millimeter * 0.95 / 2, shapeWidth.Millimeter, shapeHeight.Millimeter, MeasurementUnitType.Millimeter);
          Rendering.FillGeometryPrimitive(engine, circle);
          Rendering.DrawGeometryPrimitive(engine, circle);
          Rendering.DrawScaledString(engine, myText, processStreamSquare2);
        }
      }
    }

    #endregion Drawing

    #region Misc overrides

    protected override void CloneInternals(BaseObject shallowCopy,
                                           bool resetNontransferableData)
    {
      base.CloneInternals(shallowCopy, resetNontransferableData);
      // Nothing beyond the base copy happens unless the target is a ProcessStreamClone.
      if (!(shallowCopy is ProcessStreamClone))
      {
        return;
      }
      ProcessStreamClone copyMe = shallowCopy as ProcessStreamClone;

      // The copy is given its own copy of this stream's mass balance stream and flows.
      copyMe.MBStream = (MassBalanceStream)this.MBStream.Clone();
      copyMe.processStreamTagControlPointLocation = GetInvertedPoint(ProcessStreamTagControlPoint);
      copyMe.firstTimeCreation = firstTimeCreation;
      // These copies go through the public setters, so the copy raises its own property events.
      copyMe.ProcessStreamTag = this.ProcessStreamTag;

      copyMe.ProcessStreamDescription = this.ProcessStreamDescription;
      // This direct copy of the stored location is the value that remains after the earlier
      // assignment.
      copyMe.processStreamTagControlPointLocation = this.processStreamTagControlPointLocation;
      copyMe.DesignFactor = this.DesignFactor;
    }

    protected override void OnAddToDiagram(Document document)
    {
      base.OnAddToDiagram(document);
      // datapt and this element then share one components list object.
      datapt.ComponentsList = this.ComponentsList;
      // The tag is repositioned onto the route only the first time the element is added.
      if (firstTimeCreation)
      {
        firstTimeCreation = false;
        RepositionProcessStreamTag();
      }
    }

    protected override void OnPropertyChanged(BaseObject source,
                                              System.ComponentModel.PropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(source, e);
    }

    protected override void OnConnected(ConnectivityEventArgs e)
    {
      base.OnConnected(e);
    }

    protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint,
                                                   PlugPoint plugPoint)
    {
      base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
    }

    /// <summary>
    /// The text cannot be edited in place; the tag is set through the ProcessStreamTag property.
    /// </summary>
    public override bool CanEditText()
    {
      return false;
    }

    /// <summary>
    /// The tag control point is created only once. Later rebuilds of the collection add the same
    /// point again.
    /// </summary>
    protected override ControlPointCollection BuildControlPoints()
    {
      ControlPointCollection controlPoints = base.BuildControlPoints();
      if (processStreamTagControlPoint == null)
      {
        processStreamTagControlPoint = new ControlPoint(ElementPointPositionType.CenterBottom,
                                                        Point2DExtended.Empty);
        processStreamTagControlPoint.FillColor = Color.Yellow;
      }
      controlPoints.Add(processStreamTagControlPoint);
      return controlPoints;
    }

    #endregion Misc overrides

    #region ElementPoint overrides

    /// <summary>
    /// Marks the tag handle as supported so that the location and move callbacks below are used for
    /// it.
    /// </summary>
    public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
    {
      if (elementPoint == processStreamTagControlPoint)
      {
        return true;
      }
      return base.GetElementPointCallbackSupported(elementPoint);
    }

    // Locations
    public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
    {
      if (elementPoint == processStreamTagControlPoint)
      {
        // Each location query passes pTagControlPointOffset through Page.PageToWorld and stores
        // the result back in the field.
        pTagControlPointOffset = Page.PageToWorld(pTagControlPointOffset);
        return GetTransformedPoint(processStreamTagControlPointLocation);
      }
      return base.GetElementPointLocationCallback(elementPoint);
    }

    /// <summary>
    /// The tag location is transformed together with the endpoints, so moving or scaling the
    /// element carries the tag with it.
    /// </summary>
    protected override void TransformStartAndEndPoints(ITransformOperation operation)
    {
      base.TransformStartAndEndPoints(operation);
      TransformControlPoint(operation);
    }

    protected override void TransformRoutingPoints(ITransformOperation operation)
    {
      base.TransformRoutingPoints(operation);
    }

    protected virtual void TransformControlPoint(ITransformOperation operation)
    {
      // An empty operation returns before any events are raised.
      if (operation.IsEmpty)
      {
        return;
      }

      RaisePropertyChangingEvent("ProcessStreamTagControlPoint");
      RaiseSizePositionChangingEvent();

      // The queue works in the stored location's unit type and is disposed once the single
      // operation has been applied.
      TransformOperationQueue tocq = new TransformOperationQueue(processStreamTagControlPointLocation.GetUnitType());
      using (tocq)
      {
        tocq.Enqueue(operation);
        processStreamTagControlPointLocation = tocq.TransformPoint(processStreamTagControlPointLocation);
      }

      RaiseSizePositionChangedEvent();
      RaisePropertyChangedEvent("ProcessStreamTagControlPoint");
    }

    // Resizing
    public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
    {
      // This runs for every element point, not only the tag. A move is refused when the offset may
      // not be adjusted; otherwise the offset is rewritten by PositionControPoint before the move
      // is allowed.
      if (!allowAdjustingOffset)
        return false;

      //This makes the control points don't move more than they have to off the line that they
      //are on, can be moved down the line though.
      PositionControPoint(ref offset);
      return true;
    }

    public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
    {
      if (elementPoint != processStreamTagControlPoint)
      {
        base.MoveElementPointCallback(elementPoint, offset);
        return;
      }
      // The offset is applied in diagram space, and the result is stored through the setter, which
      // raises events and maps the point back to local space.
      Point2D point = ProcessStreamTagControlPoint;
      point.Offset(offset);
      ProcessStreamTagControlPoint = point;
      processStreamTagControlPointLocation = GetInvertedPoint(point);
      Invalidate();
    }
    #endregion ElementPoint overrides

    #region Helper functions

    //This makes the control points don't move more than they have to off the line that they
    //are on, can be moved down the line though.
    private void PositionControPoint(ref Size2D offset)
    {
      this.Location.SetUnitType(MeasurementUnitType.Millimeter);
      Point2D currPos = new Point2D(offset);
      // The candidate position is the stored location plus the requested offset. The segment
      // nearest to it is then found using the same tie and sentinel rules as
      // OnRoutingPointsCollectionChanged.
      currPos += this.processStreamTagControlPointLocation;
      int iLineIndex;
      Point2DCollection PtPts = new Point2DCollection();
      double distToLine;
      double preMinDist = -1;
      int i1 = 1;
      int minIter = 0;
      PtPts.Add(this.StartPoint);
      for (iLineIndex = 0; iLineIndex < this.RoutingPoints.Count; iLineIndex++)
      {
        PtPts.Add(this.RoutingPoints[iLineIndex]);
        distToLine = DistanceFromLine(currPos, PtPts[i1 - 1], PtPts[i1]);
        if (preMinDist == -1)
        {
          minIter = i1;
          preMinDist = distToLine;
        }
        else if (distToLine < preMinDist)
        {
          preMinDist = distToLine;
          minIter = i1;
        }
        i1++;
      }
      PtPts.Add(this.EndPoint);
      distToLine = DistanceFromLine(currPos, PtPts[i1 - 1], PtPts[i1]);
      if (preMinDist == -1)
      {
        minIter = i1;
        preMinDist = distToLine;
      }
      else if (distToLine < preMinDist)
      {
        preMinDist = distToLine;
        minIter = i1;
      }

      // The offset is rewritten so that the tag lands on the segment's axis, and it is clamped to
      // the segment's ends along it. For example, with the stored point (10,20), the offset (5,3)
      // and the vertical segment (10,0)-(10,100), the width becomes 0 and the height stays 3.
      if (Math.Abs(PtPts[minIter].X.Value - PtPts[minIter - 1].X.Value) < Math.Abs(PtPts[minIter].Y.Value - PtPts[minIter - 1].Y.Value))
      {
        offset.Width = PtPts[minIter].X - this.processStreamTagControlPointLocation.X;
        if (PtPts[minIter - 1].Y > PtPts[minIter].Y)
        {
          Point2D temp = new Point2D();
          temp = PtPts[minIter];
          PtPts[minIter] = PtPts[minIter - 1];
          PtPts[minIter - 1] = temp;
        }
        if (currPos.Y < PtPts[minIter - 1].Y)
        {
          offset.Height = PtPts[minIter - 1].Y - this.processStreamTagControlPointLocation.Y;
        }
        else if (currPos.Y > PtPts[minIter].Y)
        {
          offset.Height = PtPts[minIter].Y - this.processStreamTagControlPointLocation.Y;
        }
      }
      else
      {
        offset.Height = PtPts[minIter].Y - this.processStreamTagControlPointLocation.Y;
        if (PtPts[minIter - 1].X > PtPts[minIter].X)
        {
          Point2D temp = new Point2D();
          temp = PtPts[minIter];
          PtPts[minIter] = PtPts[minIter - 1];
          PtPts[minIter - 1] = temp;
        }
        if (currPos.X < PtPts[minIter - 1].X)
        {
          offset.Width = PtPts[minIter - 1].X - this.processStreamTagControlPointLocation.X;
        }
        else if (currPos.X > PtPts[minIter].X)
        {
          offset.Width = PtPts[minIter].X - this.processStreamTagControlPointLocation.X;
        }
      }

      // With the Barycenter layout and endpoints that differ in X, the tag's Y is set directly
      // onto the straight start-to-end line at the new X, and the height offset is cleared. For
      // example, start (0,0), end (100,50) and X 40 give Y 20.
      if (this.Page != null && this.Page.LayoutStyle == "Barycenter"
          && this.EndPoint.X.Millimeter != this.StartPoint.X.Millimeter)
      {
        MeasurementUnit newX = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
        MeasurementUnit newY = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
        newX.Millimeter = this.processStreamTagControlPointLocation.X.Millimeter + offset.Width.Millimeter;
        newY.Millimeter = this.processStreamTagControlPointLocation.Y.Millimeter + offset.Height.Millimeter;
        double slope = 0.0;
        MeasurementUnit intC = new MeasurementUnit(0, MeasurementUnitType.Inch);
        MeasurementUnit newYVal = new MeasurementUnit(0, MeasurementUnitType.Inch);

        slope = (this.EndPoint.Y.Millimeter - this.StartPoint.Y.Millimeter) / (this.EndPoint.X.Millimeter - this.StartPoint.X.Millimeter);
        intC = this.StartPoint.Y - slope * this.StartPoint.X;
        newYVal = slope * newX + intC;
        offset.Height = newYVal - newY;
        offset.Height = MeasurementUnit.Empty;
        this.processStreamTagControlPointLocation.Y = newYVal;
      }
    }

    /// <summary>
    /// Sets every flow rate in the mass balance stream to zero; the stream must not be null.
    /// </summary>
    public void ResetFlow()
    {
      for (int ii = this.mbStream.FlowList.Count, i = 0; i < ii; i++)
      {
        ((Flow)this.mbStream.FlowList[i]).Flowrate = 0.0;

      }
    }

    /// <summary>
    /// Copies flow rates by list index, so ps must have at least as many flows as this stream.
    /// </summary>
    public void CopyFlow(ProcessStreamClone ps)
    {
      for (int ii = this.mbStream.FlowList.Count, i = 0; i < ii; i++)
      {
        ((Flow)this.mbStream.FlowList[i]).Flowrate = ((Flow)ps.mbStream.FlowList[i]).Flowrate;

      }
    }
    #endregion Helper Functions
  }
}
