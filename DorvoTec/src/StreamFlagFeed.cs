/*
 * Draws a stream flag diagram element: a five-sided arrow with its tag text inside, one output
 * connection point on the arrow's tip side, and an optional description label placed at a
 * draggable yellow handle. The label position is kept as an offset from the element's centre. The
 * offset is set on the first add to a diagram, changed when the handle is dragged, and applied
 * again whenever the element moves or is resized. The stream links, ID, connection flag, tag,
 * description, label location and direction are written to and read from an archive in one fixed
 * order. Direction is read back only from archives newer than 2.0.0.1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using static System.Math;
using IxdaLio.Serialization;
using System.IO;
using System.Windows.Forms;
using IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
    /// <summary>
    /// Implements IStreamFlagFeed on top of Custom2DElement; the attribute strings below are used
    /// by the element library as given.
    /// </summary>
    [CustomElementType("StreamFlagFeed", "Sample Author", "Steady State", "Dynamic", "Common")]
    [Description("StreamFlagFeed")]
    [CycadElement("Stream Flag")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class StreamFlagFeed : Custom2DElement, IStreamFlagFeed
    {
        /// <summary>
        /// Changed only through the IsConnected setter and deserialization, and no property events
        /// are raised for it.
        /// </summary>
        bool isConnected = false;

        //the point where the flag is going connects
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.RightCenter, "Feed Stream");

        //this is to store which process unit stream this flag is connected to. This does not consider 'virtual connections', i.e. IsFeed
        int linkedProcessStream = -1;
        //this is to store which process unit stream that this flag is connected to. 
        //This accounts for 'virtual connections' where IsFeed is true
        int connectedStream = -1;
        /// <summary>
        /// Starts at -1 and is changed only through StreamFlagFeedID or by reading an archive.
        /// </summary>
        int streamFlagFeedID = -1;
        string streamFlagTag = "";
        string streamFlagDescription = "";

        /// <summary>
        /// Absolute position of the description label; it always equals the bounding-box centre
        /// plus pTagControlPointOffset once the element is placed.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
        /// <summary>
        /// The yellow drag handle for the label, created lazily in BuildControlPoints and never
        /// serialized.
        /// </summary>
        ControlPoint pTagControlPoint = null;
        /// <summary>
        /// Label position relative to the bounding-box centre; OnSizePositionChanged adds it to the
        /// current centre so the label follows moves and resizes.
        /// </summary>
        Point2D pTagControlPointOffset;
        /// <summary>
        /// Guards the one-time downward drop in OnAddToDiagram; set by deserialization and copied
        /// by CloneInternals so loaded or copied flags keep their label place.
        /// </summary>
        bool tagOffsetInitialised = false;
        /// <summary>
        /// Half the element height, recomputed on every DrawShape call; it is the horizontal depth
        /// of the arrow tip.
        /// </summary>
        MeasurementUnit dent;
        /// <summary>
        /// LeftToRight puts the arrow tip and the output point on the right; any other value puts
        /// both on the left.
        /// </summary>
        eFlipped flipped = eFlipped.LeftToRight;

        /// <summary>
        /// New flags get a thin outline of 0.5 points; all other fields keep their initializer
        /// values.
        /// </summary>
        public StreamFlagFeed()
            : base()
        {
            IxdaLio.CycadDOM.Measurement.MeasurementUnit mU = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.5,
                MeasurementUnitType.Point);
            this.Style.OutlineProperties.Weight = new IxdaLio.CycadDOM.LineWeight(mU);
        }

        /// <summary>
        /// Only passes the archive to the base; this class reads its own fields in
        /// DeserializeObjectInfo.
        /// </summary>
        [Description("Constructor.")]
        protected StreamFlagFeed(
            StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// The write order here must match the read order in DeserializeObjectInfo exactly, since
        /// the values are read back by position, not by name.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            // Any new field must raise this version and be read conditionally, as flipped is, so
            // older archives still load.
            archive.WriteVersion(2, 0, 0, 2);

            // Each value is an int, int, int, bool, string, string, a point, then the direction as
            // an int.
            archive.Write(linkedProcessStream);
            archive.Write(connectedStream);
            archive.Write(streamFlagFeedID);
            archive.Write(isConnected);

            archive.Write(streamFlagTag);
            archive.Write(streamFlagDescription);

            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.Write((int)flipped);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Returns the archive's stored version, which decides below whether the direction
            // field is present.
            int version = archive.ReadVersion(2, 0, 0, 2);

            linkedProcessStream = archive.ReadInt32();
            connectedStream = archive.ReadInt32();
            streamFlagFeedID = archive.ReadInt32();
            isConnected = archive.ReadBoolean();

            streamFlagTag = archive.ReadString();
            streamFlagDescription = archive.ReadString();

            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // An opened drawing is not added to the diagram again, so the offset is taken back
            // here, and output1 becomes the connection point read with the element.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Marks the offset as set, so a later OnAddToDiagram keeps it instead of adding the
            // downward drop again.
            tagOffsetInitialised = true;
            // Reusing the loaded point means PositionConnectionPoints moves the point that is
            // actually in the collection, and OnAddToDiagram does not add a second one.
            if (ConnectionPoints.Count > 0)
                output1 = ConnectionPoints[0];

            if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                flipped = (eFlipped)archive.ReadInt32();
            }
        }

        #region Element Control

        /// <summary>
        /// Returns the same combined flag set on every read, including copy, move, rotate, resize,
        /// delete, connection and tagging capabilities.
        /// </summary>
        public override ElementCapabilities Capabilities
        {
            get

            {
                ElementCapabilities unrotatableCapability =
                    ElementCapabilities.CanCopy |
                    ElementCapabilities.CanCut |
                    ElementCapabilities.ConnectableToBeyondBoundaryConnectionPoint |
                    ElementCapabilities.CanMove |
                    ElementCapabilities.CanRotate |
                    ElementCapabilities.CanResize |
                    ElementCapabilities.CanDelete |
                    ElementCapabilities.CanGenerateTags |
                    ElementCapabilities.Connectable |
                    ElementCapabilities.HasConnectionPoints |
                    ElementCapabilities.LogicallyConnectable |
                    ElementCapabilities.HasName |
                    ElementCapabilities.HasUniqueName |
                    ElementCapabilities.UserTaggable |
                    ElementCapabilities.WebTaggable;

                return unrotatableCapability;
            }
        }

        #endregion Element Control

        #region Browsable properties

        /// <summary>
        /// The appearance properties below are redeclared with new to attach designer attributes;
        /// each setter does nothing when the value is unchanged, and otherwise raises changing,
        /// assigns, invalidates, then raises changed.
        /// </summary>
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
            { return base.Visible; }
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
        /// Compared through this same getter, which returns base.Style, so the check matches the
        /// other appearance setters.
        /// </summary>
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
                if (Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        { get { return base.Layers; } }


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
        /// Fixed display strings; they do not depend on tag, direction or connection state.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "StreamFlag NextPage";
            }
        }

        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "StreamFlag PageNext";
            }
        }

        /// <summary>
        /// The tag is drawn inside the arrow by DrawShape, so a change invalidates the element
        /// after the changed event.
        /// </summary>
        [Category("Properties")]
        [Description("Gets or sets the StreamFlag Tag value.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string StreamFlagTag
        {
            get { return streamFlagTag; }
            set {
                if(streamFlagTag != value)
                {
                    RaisePropertyChangingEvent("StreamFlagTag", false);
                    streamFlagTag = value;
                    RaisePropertyChangedEvent("StreamFlagTag", false);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Changing direction moves the output connection point to the other side before redrawing,
        /// so the point stays on the arrow tip.
        /// </summary>
        [Category("Properties")]
        [CycadElement]
        public eFlipped Direction
        {
            get
            {
                return flipped;
            }
            set
            {
                if(flipped != value)
                {
                    RaisePropertyChangingEvent("Direction");
                    flipped = value;
                    PositionConnectionPoints();
                    Invalidate();
                    RaisePropertyChangedEvent("Direction");
                }
            }
        }

        /// <summary>
        /// Drawn by DrawText at the label handle; null, empty or a single space draws nothing.
        /// </summary>
        [Category("Properties")]
        [Description("Enter a description for the stream flag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string StreamFlagDescription
        {
            get { return streamFlagDescription; }
            set
            {
                if (streamFlagDescription != value)
                {
                    RaisePropertyChangingEvent("StreamFlagDescription", false);
                    streamFlagDescription = value;
                    RaisePropertyChangedEvent("StreamFlagDescription", false);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Read-only in the property grid; the setter assigns without raising any property events.
        /// </summary>
        [Category("Stream Continuation Flag Properties")]
        [Description("Show whether a flag is connected to another stream flag..")]
        [ReadOnly(true)]
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                }
            }
        }
        /// <summary>
        /// Holds the stream including virtual connections, unlike LinkedProcessStream; both start
        /// at -1.
        /// </summary>
        [Category("Stream Flag Properties")]
        [Description("The stream that is connected to this Flag.")]
        [ReadOnly(true)]
        [CycadElement]
        public int ConnectedStream
        {
            get { return connectedStream; }
            set
            {
                if (connectedStream != value)
                {
                    RaisePropertyChangingEvent("ConnectedStream", true);
                    connectedStream = value;
                    RaisePropertyChangedEvent("ConnectedStream", true);
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("ID of this Flag.")]
        [ReadOnly(true)]
        [CycadElement]
        public int StreamFlagFeedID
        {
            get { return streamFlagFeedID; }
            set
            {
                if (streamFlagFeedID != value)
                {
                    RaisePropertyChangingEvent("StreamFlagFeedID", true);
                    streamFlagFeedID = value;
                    RaisePropertyChangedEvent("StreamFlagFeedID", true);
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("Gets or sets the ProcessStream to which this Flag is linked.")]
        [ReadOnly(true)]
        [CycadElement]
        public int LinkedProcessStream
        {
            get { return linkedProcessStream; }
            set
            {
                if (linkedProcessStream != value)
                {
                    RaisePropertyChangingEvent("LinkedProcessStream");
                    linkedProcessStream = value;
                    RaisePropertyChangedEvent("LinkedProcessStream");
                }
            }
        }


        /// <summary>
        /// Setter wraps the assignment in size/position changing and changed events, and does
        /// nothing if the point is unchanged; it does not update pTagControlPointOffset itself.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                Point2D tcp = pTagControlPointLocation;
                return tcp;
            }
            set
            {
                Point2D tcp = value;
                if (pTagControlPointLocation != tcp)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = tcp;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// Adds the label handle after the base control points, so each rebuilt collection holds
        /// it.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection cpc = base.BuildControlPoints();

            #region TagFlag control points
            // The control point is created only once and added to every freshly built collection,
            // so the label handle stays available after a rebuild.
            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.CenterCenter, Point2DExtended.Empty);

                // The yellow fill tells the label handle apart from the base resize handles.
                pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
            }
            cpc.Add(pTagControlPoint);
            #endregion TagFlag control points

            return cpc;
        }


        /// <summary>
        /// Claiming the label handle makes the framework ask this element for its location and
        /// movement through the callbacks below.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
                return true;

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// The label handle reports its stored absolute location; every other point is resolved by
        /// the base.
        /// </summary>
        public override IxdaLio.CycadDOM.Geometry2D.Point2D GetElementPointLocationCallback
            (IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            Point2D position = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every move is accepted and the offset is never adjusted, so handles follow the pointer
        /// freely.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint,
            ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the label handle is handled here; other element points are not passed to the base.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, IxdaLio.CycadDOM.Geometry2D.Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                // The offset is updated before the location is assigned so the two stay
                // consistent. For example, with centre (2, 1) and label at (2, 1.45), a drag of
                // (0.3, 0.1) gives p = (2.3, 1.55) and offset (0.3, 0.55).
                Point2D p = this.EquipmentTagControlPoint;
                p.Offset(offset);
                pTagControlPointOffset.X = p.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = p.Y - BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = p;
            }
        }

        /// <summary>
        /// Runs when the element is placed in a diagram: ensures the output point exists, sets the
        /// label location from the centre, then aligns the output point with the direction.
        /// </summary>
        protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document)
        {
            base.OnAddToDiagram(document);

            // A deserialized element already has its point, so this adds output1 only to a new
            // element and never duplicates it.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(output1);
            }

            Point2D center = BoundingRectangle.Center;
            // Pushes the label down from the centre by 1.5 half-heights. For example, a 0.6 m tall
            // flag moves it by 0.45 m. The drop is applied only on the first add, so adding the
            // element to a diagram again does not shift the label further.
            if (!tagOffsetInitialised)
            {
                this.pTagControlPointOffset.Y = this.pTagControlPointOffset.Y + ((this.BoundingRectangle.Height / 2) * 1.5);
                tagOffsetInitialised = true;
            }
            // For example, a centre at (1, 1) m with offset (0, 0.45) m places the label at (1,
            // 1.45) m.
            center.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = center;

            // Called last so the output point side matches the current direction, including a
            // direction read from an archive.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Reapplies the stored offset to the new centre, so moving or resizing carries the label
        /// along without changing its relative place.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced with a fixed 3 by 0.6 inch box. That gives the
            // flag a real size before the label is repositioned below.
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(new MeasurementUnit(3, MeasurementUnitType.Inch), new MeasurementUnit(0.6, MeasurementUnitType.Inch));

            // A fresh point is built from the centre's coordinates, then shifted by the offset.
            Point2D center = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            center.X = center.X + this.pTagControlPointOffset.X;
            center.Y = center.Y + this.pTagControlPointOffset.Y;
            this.pTagControlPointLocation = center;
        }

        /// <summary>
        /// Both branches build a closed five-sided outline from the bounding box, fill and outline
        /// it with flat line ends, then draw the tag inside.
        /// </summary>
        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            if (Direction == eFlipped.LeftToRight)
            {
                // For a 3 by 0.6 inch flag, dent is 0.3 inch: the straight top and bottom edges
                // run from the left edge to 2.7 inches, and the tip sits at the right edge's
                // midpoint.
                dent = 0.5 * (BoundingRectangle.Bottom - BoundingRectangle.Top);

                Point2D p0 = new Point2D();
                p0.Y = BoundingRectangle.Top;
                p0.X = BoundingRectangle.Left;

                Point2D p1 = new Point2D();
                p1.Y = BoundingRectangle.Top;
                p1.X = BoundingRectangle.Right - dent;

                Point2D p2 = new Point2D();
                p2.Y = BoundingRectangle.Bottom;
                p2.X = BoundingRectangle.Left;

                Point2D p3 = new Point2D();
                p3.Y = BoundingRectangle.Bottom;
                p3.X = BoundingRectangle.Right - dent;

                Point2D p4 = new Point2D();
                p4.Y = BoundingRectangle.Center.Y;
                p4.X = BoundingRectangle.Left + dent;

                Point2D p5 = new Point2D();
                p5.Y = BoundingRectangle.Center.Y;
                p5.X = BoundingRectangle.Right;

                Polyspline shape = new Polyspline();

                // The outline runs top-left, top, right tip, bottom, bottom-left and back, giving
                // an arrow that points right.
                Line l0 = new Line(p0, p1);
                Line l1 = new Line(p1, p5);
                Line l2 = new Line(p5, p3);
                Line l3 = new Line(p3, p2);
                Line l4 = new Line(p2, p0);

                shape.AddToTail(l0);
                shape.AddToTail(l1);
                shape.AddToTail(l2);
                shape.AddToTail(l3);
                shape.AddToTail(l4);

                // Closing the figure joins the last line back to p0 so the fill covers the whole
                // arrow.
                shape.CloseFigure(engine);

                // A temporary style with flat end caps is used for the shape, then the element's
                // own Style is set back on the engine for the drawing that follows.
                using (Style s = new Style())
                {
                    s.OutlineProperties.EndCap = LineCap.Flat;
                    engine.Graphics.SetStyle(s);
                    Rendering.FillGeometryPrimitive(engine, shape);
                    Rendering.DrawGeometryPrimitive(engine, shape);
                    engine.Graphics.SetStyle(Style);
                }

                Point2DExtended dent1 = new Point2DExtended(new Point2D
                {
                    X = this.dent,
                    Y = new MeasurementUnit(0, MeasurementUnitType.Meter)
                });

                // The tag is laid out in a box the size of the element anchored at p0.
                Rectangle2D r = new Rectangle2D(p0.X, p0.Y, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                ParagraphText pt = new ParagraphText($"{streamFlagTag}", r);
                pt.RenderFill(engine.Graphics);
            }
            else
            {
                // Mirror of the first branch: the top and bottom edges start dent in from the
                // left, and the tip p4 sits at the left edge's midpoint, while the right side is
                // straight.
                dent = 0.5 * (BoundingRectangle.Bottom - BoundingRectangle.Top);

                Point2D p0 = new Point2D();
                p0.Y = BoundingRectangle.Top;
                p0.X = BoundingRectangle.Left + this.dent;

                Point2D p1 = new Point2D();
                p1.Y = BoundingRectangle.Top;
                p1.X = BoundingRectangle.Right;

                Point2D p2 = new Point2D();
                p2.Y = BoundingRectangle.Bottom;
                p2.X = BoundingRectangle.Left + this.dent;

                Point2D p3 = new Point2D();
                p3.Y = BoundingRectangle.Bottom;
                p3.X = BoundingRectangle.Right;

                Point2D p4 = new Point2D();
                p4.Y = BoundingRectangle.Center.Y;
                p4.X = BoundingRectangle.Left;

                Point2D p5 = new Point2D();
                p5.Y = BoundingRectangle.Center.Y;
                p5.X = BoundingRectangle.Right;

                Polyspline shape = new Polyspline();

                // The outline runs top, right side, bottom, left tip and back to p0, giving an
                // arrow that points left.
                Line l0 = new Line(p0, p1);
                Line l1 = new Line(p1, p3);
                Line l2 = new Line(p3, p2);
                Line l3 = new Line(p2, p4);
                Line l4 = new Line(p4, p0);

                shape.AddToTail(l0);
                shape.AddToTail(l1);
                shape.AddToTail(l2);
                shape.AddToTail(l3);
                shape.AddToTail(l4);
                shape.CloseFigure(engine);

                using (Style s = new Style())
                {
                    s.OutlineProperties.EndCap = LineCap.Flat;
                    engine.Graphics.SetStyle(s);
                    Rendering.FillGeometryPrimitive(engine, shape);
                    Rendering.DrawGeometryPrimitive(engine, shape);
                    engine.Graphics.SetStyle(Style);
                }

                Point2DExtended dent1 = new Point2DExtended(new Point2D
                {
                    X = this.dent,
                    Y = new MeasurementUnit(0, MeasurementUnitType.Meter)
                });

                Rectangle2D r = new Rectangle2D(p0.X, p0.Y, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                ParagraphText pt = new ParagraphText($"{streamFlagTag}", r);
                pt.RenderFill(engine.Graphics);
            }
        }


        /// <summary>
        /// Draws the description centred on the label handle, on top of whatever text the base
        /// draws.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            base.DrawText(engine);

            // A blank description, including a single space, skips measuring and drawing entirely.
            if (streamFlagDescription != null && streamFlagDescription != "" && streamFlagDescription != " ")
            {
                using (Style s = new Style())
                {
                    s.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                    s.TextProperties.HorizontalAlignment = StringAlignment.Near;

                    // A copy of the element's font is used so the temporary style can own and
                    // dispose it without touching the element's Style.
                    using (System.Drawing.Font f = new System.Drawing.Font(Style.TextProperties.Font.Name,
                        Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                    {
                        s.TextProperties.Font = f;

                        engine.Graphics.SetStyle(s);

                        string str = string.Format("{0}", streamFlagDescription);
                        // The measured size is converted to metres first, so its millimetre values
                        // below are in a known unit.
                        Size2D size = Rendering.MeasureString(engine, str);
                        size.SetUnitType(MeasurementUnitType.Meter);
                        // Centres the box on the label point. For example, text 40 by 5 mm at
                        // label point (100, 50) mm gives a box starting at (80, 47.5) mm.
                        Rectangle2D tagBounds = new Rectangle2D(
                        base.GetInvertedPoint(EquipmentTagControlPoint).X.Millimeter - (size.Width.Millimeter / 2.0),
                        base.GetInvertedPoint(EquipmentTagControlPoint).Y.Millimeter - (size.Height.Millimeter / 2.0),
                        size.Width.Millimeter,
                        size.Height.Millimeter,
                        MeasurementUnitType.Millimeter);
                        Rendering.DrawString(engine, str, tagBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Only forward to the base; the connection flag and stream fields are not changed on
        /// connect or disconnect.
        /// </summary>
        protected override void OnConnectedToPlugPoint(IxdaLio.CycadDOM.ConnectionPoint connectionPoint,
            IxdaLio.CycadDOM.PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
        }

        protected override void OnDisconnectedFromPlugPoint(IxdaLio.CycadDOM.ConnectionPoint connectionPoint,
            IxdaLio.CycadDOM.PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }

        /// <summary>
        /// Called from the Direction setter and OnAddToDiagram; the point is unlocked so its
        /// position type can be changed.
        /// </summary>
        private void PositionConnectionPoints()
        {
            output1.Locked = false;

            // The output point sits on the arrow tip: right centre for LeftToRight, left centre
            // otherwise.
            if (flipped == eFlipped.LeftToRight)
                output1.PositionType = ElementPointPositionType.RightCenter;
            else
                output1.PositionType = ElementPointPositionType.LeftCenter;
        }

        /// <summary>
        /// Copying tagOffsetInitialised keeps a copy's label where the original had it, instead of
        /// dropping it again when the copy is added to a diagram.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Beyond the base data, a copy receives only the tag, the description and the label
            // location and offset.
            if (!(shallowCopy is StreamFlagFeed))
                return;
            (shallowCopy as StreamFlagFeed).StreamFlagTag = streamFlagTag;
            (shallowCopy as StreamFlagFeed).StreamFlagDescription = streamFlagDescription;

            (shallowCopy as StreamFlagFeed).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as StreamFlagFeed).pTagControlPointOffset = pTagControlPointOffset;
            (shallowCopy as StreamFlagFeed).tagOffsetInitialised = tagOffsetInitialised;
        }

        /// <summary>
        /// Returning false turns off in-place text editing; the tag and description are changed
        /// through their properties.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
        #endregion
    }
}
