/*
 * Defines a diagram element that draws a stream flag: a five-sided arrow pointing right or left,
 * with its tag text inside and a description label placed around a movable yellow control point.
 * The element has one input connection point, whose position follows Direction, and holds stream
 * link numbers that it only stores, shows and serializes. The label position is kept as an offset
 * from the bounding-rectangle centre. OnAddToDiagram or DeserializeObjectInfo sets that offset,
 * OnSizePositionChanged and MoveElementPointCallback keep the location and offset in step, and
 * DrawText reads the location. SerializeObjectInfo writes the fields in a fixed order, and
 * DeserializeObjectInfo must read them back in that same order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Geometry2D;
using System.ComponentModel;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using DorvoTec;
using IxdaLio.CycadDOM.Measurement;

namespace DorvoTec
{
    /// <summary>
    /// These attributes list the element type under the given category strings and give the
    /// property grid CycadElementTypeConverter for converting it.
    /// </summary>
    [CustomElementType("StreamFlagProduct", "Sam Builder", "Steady State", "Dynamic", "Common")]
    [Description("StreamFlagProduct")]
    [CycadElement("Stream Flag")]
    [TypeConverter(typeof(CycadElementTypeConverter))]

    public class StreamFlagProduct : Custom2DElement, IStreamFlagProduct
    {
        // primary points 
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.PinPoint, "Product Stream");
        /// <summary>
        /// The stream link fields start at -1 and are changed only through their properties or by
        /// deserialization.
        /// </summary>
        int linkedProcessStream = -1;
        int connectedStream = -1;
        int streamFlagProductID = -1;
        /// <summary>
        /// Changed through IsConnected, whose setter raises no property events.
        /// </summary>
        bool isConnected = false;
        private string streamFlagTag = "";
        private string streamFlagDescription = "";
        /// <summary>
        /// Created once by BuildControlPoints and then reused, so equality checks in the
        /// element-point callbacks can compare by reference.
        /// </summary>
        private ControlPoint pTagControlPoint; // control point position variable, position assigned in the BuildControlPoints method
        /// <summary>
        /// Recomputed on every DrawShape call as half the bounding height; for a 0.6 inch high flag
        /// it is 0.3.
        /// </summary>
        private MeasurementUnit dent;
        /// <summary>
        /// Absolute position of the description label. This starting value is replaced the first
        /// time the element is added to a diagram, or by the value read from the archive.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Metric);
        private Point2D pTagControlPointOffset; // initial position of the control point relative to the icon center
        /// <summary>
        /// Set to true after the first placement or after deserialization; from then on
        /// OnAddToDiagram derives the offset from the stored location instead of moving the label
        /// below the shape.
        /// </summary>
        private bool tagLocationKnown = false;
        /// <summary>
        /// Chooses which way the arrow points and where input1 sits; LeftToRight is also the value
        /// kept when the archive is older than 2.0.0.2.
        /// </summary>
        private eFlipped flipped = eFlipped.LeftToRight;

        public StreamFlagProduct()
            : base()
        {
            // New instances get a half-pixel outline and cannot be deleted by the user.
            var _outlineWidth = new MeasurementUnit(0.5, MeasurementUnitType.Pixel);
            this.Style.OutlineProperties.Weight = new LineWeight(_outlineWidth);

            this.Behavior.Protection = IxdaLio.CycadDOM.Protection.Undeletable;
        }

        #region Constructors/Deserialization

        /// <summary>
        /// Constructor.
        /// </summary>
        protected StreamFlagProduct(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 2);
            // The write order here must match the read order in DeserializeObjectInfo exactly,
            // because the archive stores only values, not names.
            archive.Write(this.linkedProcessStream);
            archive.Write(this.connectedStream);
            archive.Write(this.streamFlagProductID);
            archive.Write(this.isConnected);
            archive.Write(streamFlagTag);
            archive.Write(streamFlagDescription);
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.Write((int)flipped);
            
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // The version returned here decides below whether the trailing direction value is
            // present.
            int version = archive.ReadVersion(2, 0, 0, 2);
            this.linkedProcessStream = archive.ReadInt32();
            this.connectedStream = archive.ReadInt32();
            this.streamFlagProductID = archive.ReadInt32();
            this.isConnected = (bool)archive.ReadBoolean();
            this.streamFlagTag = archive.ReadString();
            this.streamFlagDescription = archive.ReadString();
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // Setting this flag stops a later OnAddToDiagram from pushing the label down again
            // below the shape.
            tagLocationKnown = true;
            // An opened drawing is not added to the diagram again, so the offset is taken back
            // here, and input1 becomes the connection point read with the element.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - this.BoundingRectangle.Center);
            if (this.ConnectionPoints.Count > 0)
            {
                input1 = this.ConnectionPoints[0];
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                flipped = (eFlipped)(short)archive.ReadInt32();
            }

        }
        #endregion
        #region Properties
        /// <summary>
        /// Combines every interaction the editor may offer for this element, such as connecting,
        /// mirroring, rotation and control-point editing.
        /// </summary>
        public override ElementCapabilities Capabilities
        {
            get {return IxdaLio.CycadDOM.ElementCapabilities.Linkage | IxdaLio.CycadDOM.ElementCapabilities.Positioning |
                        ElementCapabilities.Resizing | ElementCapabilities.Connecting | IxdaLio.CycadDOM.ElementCapabilities.Positioning |
                        ElementCapabilities.Mirroring | ElementCapabilities.Rotation | IxdaLio.CycadDOM.ElementCapabilities.ControlPoints |
                        ElementCapabilities.Copy | ElementCapabilities.Delete | IxdaLio.CycadDOM.ElementCapabilities.CutPaste |
                        ElementCapabilities.DragDrop | ElementCapabilities.Hyperlink | IxdaLio.CycadDOM.ElementCapabilities.Duplication |
                        ElementCapabilities.ElementHighlighting | ElementCapabilities.Layer | IxdaLio.CycadDOM.ElementCapabilities.Linkage |
                        ElementCapabilities.Locking | ElementCapabilities.Undo | IxdaLio.CycadDOM.ElementCapabilities.HighlightProduct |
                        ElementCapabilities.Custom1 | ElementCapabilities.Custom2; }
        }

        /// <summary>
        /// Visible, Style, Size, Opacity and PinPoint are redeclared with new to attach
        /// property-grid attributes. Each setter does nothing when the value is unchanged;
        /// otherwise it raises changing, assigns the base value, invalidates the drawing and raises
        /// changed.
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
            get { return base.Visible; }
            set
            {
                if (this.Visible != value)
                {
                    this.RaisePropertyChangingEvent("Visible");
                    base.Visible = value;

                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Visible");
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
                if (this.Style != value)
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
                if (this.Size != value)
                {
                    this.RaisePropertyChangingEvent("Size");

                    base.Size = value;

                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Size");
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
                    this.RaisePropertyChangingEvent("Opacity");

                    base.Opacity = value;

                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Opacity");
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
                if (this.PinPoint != value)
                {
                    this.RaisePropertyChangingEvent("Pinpoint");

                    base.PinPoint = value;

                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint");
                }
            }
        }

        /// <summary>
        /// Fixed display strings that are hidden from the property browser.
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
        [Category("Properties")]
        [CycadElement]
        public eFlipped Direction
        {
            get { return flipped; }
            set
            {
                // The connection point is repositioned before invalidating, so the next redraw
                // shows the input on the side that matches the new arrow direction.
                if (flipped != value)
                {
                    this.RaisePropertyChangingEvent("Direction");
                    flipped = value;
                    PositionConnectionPoints();
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Direction");
                }
            }
        }
        [Category("Properties")]
        [Description("Gets or sets the StreamFlag Tag value.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string StreamFlagTag
        {
            get { return this.streamFlagTag; }
            set
            {
                // The changed event is raised before Invalidate here, the reverse of the
                // Appearance setters; the new tag is drawn inside the shape by DrawShape.
                if (this.streamFlagTag != value)
                {
                    this.RaisePropertyChangingEvent("StreamFlagTag");
                    this.streamFlagTag = value;
                    this.RaisePropertyChangedEvent("StreamFlagTag");
                    this.Invalidate();
                }
            }
        }

        [Category("Properties")]
        [Description("Enter a description for the stream flag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string StreamFlagDescription
        {
            get { return this.streamFlagDescription; }
            set
            {
                // The description is drawn by DrawText centred on the yellow control point; an
                // empty string makes nothing appear.
                if (this.streamFlagDescription != value)
                {
                    this.RaisePropertyChangingEvent("StreamFlagDescription");
                    this.streamFlagDescription = value;
                    this.RaisePropertyChangedEvent("StreamFlagDescription");
                    this.Invalidate();
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("Show whether a flag is connected to another stream flag.")]
        [ReadOnly(true)]
        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                // Unlike the other setters, this one raises no changing or changed events, so
                // listeners are not told of the change.
                if(isConnected != value)
                {
                    isConnected = value;
                }
            }
        }

        [Category("Stream Flag Properties")]
        [Description("The stream that is connected to this Flag.")]
        [ReadOnly(true)]
        [CycadElement]
        public int ConnectedStream
        {
            get { return this.connectedStream; }
            set
            {
                if (this.connectedStream != value)
                {
                    this.RaisePropertyChangingEvent("ConnectedStream", true);
                    this.connectedStream = value;
                    this.RaisePropertyChangedEvent("ConnectedStream", true);
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("ID of this Flag.")]
        [ReadOnly(true)]
        [CycadElement]
        public int StreamFlagProductID
        {
            get { return this.streamFlagProductID; }
            set
            {
                if (this.streamFlagProductID != value)
                {
                    this.RaisePropertyChangingEvent("StreamFlagProductID", true);
                    this.streamFlagProductID = value;
                    this.RaisePropertyChangedEvent("StreamFlagProductID", true);
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("Gets or sets the ProcessStream to which this Flag is linked.")]
        [ReadOnly(true)]
        [CycadElement]
        public int LinkedProcessStream
        {
            get { return this.linkedProcessStream; }
            set
            {
                if (this.linkedProcessStream != value)
                {
                    this.RaisePropertyChangingEvent("LinkedProcessStream");
                    this.linkedProcessStream = value;
                    this.RaisePropertyChangedEvent("LinkedProcessStream");
                }
            }
        }

        /// <summary>
        /// Setting the point raises size/position events around the assignment, so the editor
        /// treats a label move like a geometry change.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                Point2D temp = value;
                if (pTagControlPointLocation != temp)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = temp;
                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// The tag point is appended to whatever points the base class builds. DefinedByElement
        /// means its location comes from GetElementPointLocationCallback, not from a fixed spot on
        /// the bounding box.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection points = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.DefinedByElement, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            points.Add(pTagControlPoint);

            return points;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Claiming the tag point here makes the framework ask this element for its location
            // and moves; all other points go to the base class.
            if (elementPoint == pTagControlPoint)
                return true;

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point may move by the full requested offset; the offset is never adjusted.
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag point is handled here; moves of any other point are ignored by this
            // override.
            if (elementPoint == pTagControlPoint)
            {
                Point2D temp = EquipmentTagControlPoint;
                temp.Offset(offset);
                // Example: centre (1.5, 0.3), label at (1.5, 0.75), drag (0.2, 0.1) gives temp
                // (1.7, 0.85) and offset (0.2, 0.55). The offset is updated before the property is
                // set so that, if OnSizePositionChanged runs, centre plus offset gives the moved
                // point.
                pTagControlPointOffset.X = temp.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = temp.Y - this.BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = temp;
            }
        }
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Adds input1 only when the collection is empty, so adding the element again does not
            // duplicate the connection point.
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(input1);
            }
            Point2D pos = this.BoundingRectangle.Center;
            if (tagLocationKnown)
            {
                // When the label position is already known, its offset is rebuilt against the
                // current centre so that later resizes and moves keep it in the same relative
                // place.
                pTagControlPointOffset.X = pTagControlPointLocation.X - pos.X;
                pTagControlPointOffset.Y = pTagControlPointLocation.Y - pos.Y;
            }
            else
            {
                // Pushes the description label below the flag by 1.5 half-heights; for a 0.6 high
                // flag the label centre sits 0.45 below the shape centre. This is done only the
                // first time the element is added to a diagram.
                pTagControlPointOffset.Y += (BoundingRectangle.Height / 2) * 1.5;
                // The centre shifted by the offset becomes the label's absolute location.
                pos.Offset(pTagControlPointOffset);
                pTagControlPointLocation = pos;
                tagLocationKnown = true;
            }
            // Applies the current Direction to input1 each time the element enters a diagram.
            PositionConnectionPoints();
        }
        protected override void OnSizePositionChanged(System.EventArgs e)
        {
            base.OnSizePositionChanged(e);
            

            // if the size is still in pixels (not sized yet) set it to a default value
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // A size still measured in pixels means the element has not been sized yet, so it
                // gets 3 by 0.6 inches. Assigning base.Size skips the change events that the
                // redeclared Size setter would raise.
                base.Size = new Size2D(new MeasurementUnit(3, MeasurementUnitType.Inch),
                    new MeasurementUnit(.6, MeasurementUnitType.Inch));
            }

                // The label follows every move or resize: centre (2, 1) with offset (0, 0.45) puts
                // it at (2, 1.45).
                Point2D p1 = new Point2D();
                p1.X = this.BoundingRectangle.Center.X;
                p1.Y = this.BoundingRectangle.Center.Y;
                p1.X = p1.X + pTagControlPointOffset.X;
                p1.Y = p1.Y + pTagControlPointOffset.Y;
                pTagControlPointLocation = p1;
        }
        protected override void DrawShape(IRenderEngine engine)
        {
            if (Direction == eFlipped.LeftToRight)
            {
                // A dent of half the height makes the arrow tip a right angle. For a 3 by 0.6 inch
                // box, dent is 0.3, so the top and bottom edges stop 0.3 short of the right side.
                dent = .5 * (BoundingRectangle.Bottom - BoundingRectangle.Top);
                Point2D p1 = new Point2D();
                p1.Y =BoundingRectangle.Top;
                p1.X = BoundingRectangle.Left ;
                Point2D p2 = new Point2D();
                p2.Y = BoundingRectangle.Top;
                p2.X = BoundingRectangle.Right - dent;
                Point2D p3 = new Point2D();
                p3.Y = BoundingRectangle.Bottom;
                p3.X = BoundingRectangle.Left;
                Point2D p4 = new Point2D();
                p4.Y = BoundingRectangle.Bottom;
                p4.X = BoundingRectangle.Right - dent;
                Point2D p5 = new Point2D();
                p5.Y = BoundingRectangle.Center.Y;
                p5.X = BoundingRectangle.Left + dent;
                Point2D p6 = new Point2D();
                p6.Y = BoundingRectangle.Center.Y;
                p6.X = BoundingRectangle.Right;

                Polyspline PolySpline1 = new Polyspline();
                // The outline runs top-left, top short of the tip, right-middle tip, bottom short
                // of the tip, bottom-left, and back, forming a right-pointing arrow.
                Line L1 = new Line(p1, p2);
                Line L2 = new Line(p2, p6);
                Line L3 = new Line(p6, p4);
                Line L4 = new Line(p4, p3);
                Line L5 = new Line(p3, p1);

                PolySpline1.AddToTail(L1);
                PolySpline1.AddToTail(L2);
                PolySpline1.AddToTail(L3);
                PolySpline1.AddToTail(L4);
                PolySpline1.AddToTail(L5);

                PolySpline1.CloseFigure(engine);
                // Fill and outline use a temporary style with flat end caps; the element's own
                // Style is set back on the graphics before the temporary style is disposed.
                using (Style st = new Style())
                {
                    st.OutlineProperties.EndCap = LineCap.Flat;
                    engine.Graphics.SetStyle(st);
                    Rendering.FillGeometryPrimitive(engine, PolySpline1);
                    Rendering.DrawGeometryPrimitive(engine, PolySpline1);
                    engine.Graphics.SetStyle(Style);
                }
                //// draw tag text...
                IMeasurementUnit x = p1.X;
                IMeasurementUnit y = p1.Y;
                IMeasurementUnit width = this.BoundingRectangle.Width;
                IMeasurementUnit height = this.BoundingRectangle.Height;
                // With p1 at the top-left corner, the tag text box matches the bounding rectangle
                // exactly.
                Rectangle2D rect = new Rectangle2D(x, y, width, height);
                ParagraphText tagText = new ParagraphText(string.Format("{0}", streamFlagTag), rect);
                tagText.RenderFill(engine.Graphics);

                return;
            }

            else
            {
                // The mirrored shape uses the same dent, but its notch is on the left side and its
                // tip points left.
                dent = .5 * (BoundingRectangle.Bottom - BoundingRectangle.Top);
                Point2D p1 = new Point2D();
                p1.Y = BoundingRectangle.Top;
                p1.X = BoundingRectangle.Left + dent;
                Point2D p2 = new Point2D();
                p2.Y = BoundingRectangle.Top;
                p2.X = BoundingRectangle.Right;
                Point2D p3 = new Point2D();
                p3.Y = BoundingRectangle.Bottom;
                p3.X = BoundingRectangle.Left + dent;
                Point2D p4 = new Point2D();
                p4.Y = BoundingRectangle.Bottom;
                p4.X = BoundingRectangle.Right;
                Point2D p5 = new Point2D();
                p5.Y = BoundingRectangle.Center.Y;
                p5.X = BoundingRectangle.Left;
                Point2D p6 = new Point2D();
                p6.Y = BoundingRectangle.Center.Y;
                p6.X = BoundingRectangle.Right;

                Polyspline PolySpline1 = new Polyspline();
                // The outline runs top from dent to right, down the right edge, bottom back to
                // dent, to the left-middle tip, and up to the start.
                Line L1 = new Line(p1, p2);
                Line L2 = new Line(p2, p4);
                Line L3 = new Line(p4, p3);
                Line L4 = new Line(p3, p5);
                Line L5 = new Line(p5, p1);

                PolySpline1.AddToTail(L1);
                PolySpline1.AddToTail(L2);
                PolySpline1.AddToTail(L3);
                PolySpline1.AddToTail(L4);
                PolySpline1.AddToTail(L5);

                PolySpline1.CloseFigure(engine);
                using (Style st = new Style())
                {
                    st.OutlineProperties.EndCap = LineCap.Flat;
                    engine.Graphics.SetStyle(st);
                    Rendering.FillGeometryPrimitive(engine, PolySpline1);
                    Rendering.DrawGeometryPrimitive(engine, PolySpline1);
                    engine.Graphics.SetStyle(Style);
                }
                //// draw tag text...
                IMeasurementUnit x = p1.X;
                IMeasurementUnit y = p1.Y;
                IMeasurementUnit width = this.BoundingRectangle.Width;
                IMeasurementUnit height = this.BoundingRectangle.Height;
                // Here p1 starts dent inside the left edge while the width stays the full bounding
                // width, so the tag text box is shifted right by the dent.
                Rectangle2D rect = new Rectangle2D(x, y, width, height);
                ParagraphText tagText = new ParagraphText(string.Format("{0}", streamFlagTag), rect);
                tagText.RenderFill(engine.Graphics);
            }
        }

        protected override void DrawText(IRenderEngine engine)
        {
            // The base text is drawn first, then the description label in top-aligned,
            // near-aligned text using the element's font name, size and style.
            base.DrawText(engine);
            try
            {
                using (Style style = new Style())
                {
                    style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                    style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                    using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                    {
                        style.TextProperties.Font = font;
                    engine.Graphics.SetStyle(style);

                    string MassFlowText = "";
                    MassFlowText = string.Format("{0}", streamFlagDescription);
                    Size2D MassFlowSize = Rendering.MeasureString(engine, MassFlowText);
                    // A zero measured width, as for an empty description, skips drawing
                    // altogether.
                    if (MassFlowSize.Width.Value > 0)
                    {
                        // The rectangle is the measured text size, centred on the control point
                        // after it is passed through GetInvertedPoint.
                        Rectangle2D MassFlowRectangle2D = new Rectangle2D(GetInvertedPoint(EquipmentTagControlPoint).X - MassFlowSize.Width / 2,
                            GetInvertedPoint(EquipmentTagControlPoint).Y - MassFlowSize.Height / 2, MassFlowSize.Width, MassFlowSize.Height);
                        Rendering.DrawString(engine, MassFlowText, MassFlowRectangle2D);
                    }

                }
            }
            }
            catch (Exception massFlow)
            {
                // Drawing errors are shown in a message box, with the inner exception's stack
                // trace when there is one, instead of being thrown out of the render call.
                MessageBox.Show(massFlow.Message + "\r\n" + (massFlow.InnerException != null ? massFlow.InnerException.StackTrace : massFlow.StackTrace));
            }
        }

        /// <summary>
        /// Called from the Direction setter and from OnAddToDiagram. It unlocks input1 and sets its
        /// position type: PinPoint for LeftToRight and RightCenter otherwise.
        /// </summary>
        private void PositionConnectionPoints()
        {
            input1.Locked = false;
            if (flipped == eFlipped.LeftToRight)
            {
                input1.PositionType = ElementPointPositionType.PinPoint;
            }
            else
            {
                input1.PositionType = ElementPointPositionType.RightCenter;
            }
            
        }

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A copy of another type gets only what the base class copies.
            if (!(shallowCopy is StreamFlagProduct))
                return;
                ((shallowCopy as StreamFlagProduct)).StreamFlagTag = streamFlagTag;
            ((shallowCopy as StreamFlagProduct)).StreamFlagDescription = streamFlagDescription;
            ((shallowCopy as StreamFlagProduct)).pTagControlPointLocation = this.pTagControlPointLocation;
        }

        public override bool CanEditText()
        {
            // In-place text editing is turned off; the tag and description are edited only through
            // their properties.
            return false;
        }
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
            // While the flag's outline is visible, the attached connector's end cap is made flat
            // so that it meets the flag without an arrowhead.
            if (plugPoint != null && this.Style.OutlineProperties.Color != Color.Transparent)
                plugPoint.Owner.Style.OutlineProperties.EndCap = LineCap.Flat;
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            // When the connector is detached, its end is given a filled arrow cap.
            plugPoint.Owner.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
        }
        #endregion
    }
}
