/*
 * Defines a diagram element drawn as a pointed flag that stands for a stream continued on another
 * page. It shows a tag, the one-based number of the page it continues on, and the tag of the
 * stream plugged into it. When a ProcessStream connects to the flag's connection point, the flag
 * records the stream and flattens the stream's end cap. On disconnect it restores the arrow cap,
 * clears the stream fields and pulses Disconnect so listeners hear of it. A yellow tag control
 * point is kept as an offset from the bounding-box centre, and its location is rebuilt from that
 * offset in OnAddToDiagram, OnSizePositionChanged and while dragging. The flag's fields are saved
 * in a fixed order that DeserializeObjectInfo reads back in the same order.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using static System.Reflection.Assembly;
using Point = System.Drawing.Point;

namespace DorvoTec
{
    /// <summary>
    /// A Custom2DElement that draws its own outline and text, manages one input connection point
    /// and one floating tag control point, and on double-click navigates to a linked previous-page
    /// flag.
    /// </summary>
    [CustomElementType("StreamFlagNext", "Sam", "Steady State", "Dynamic", "Common")]
    [Description("IStreamFlagNextPage")]
    [CycadElement("Stream Flag")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class StreamFlagNextPage : Custom2DElement, IStreamFlagNextPage
    {


        /// <summary>
        /// Written and read with the archive, but IsConnected does not read it; that property is
        /// computed from connectedProcessStream instead.
        /// </summary>
        private bool isConnected = false;
        //
        // Stream Flag Properties
        //

        private bool disconnecting = false;
        /// <summary>
        /// Half the bounding height, recomputed at the start of every DrawShape call; it sets how
        /// far the pointed tip reaches back from the right edge.
        /// </summary>
        private MeasurementUnit dent = new MeasurementUnit();
        ProcessStream linkedProcessStream;
        ProcessStream connectedProcessStream;
        /// <summary>
        /// Created once in BuildControlPoints and reused, so the reference comparisons in the
        /// element-point callbacks keep matching it.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the bounding-box centre, so the location is always centre plus
        /// offset; only the location is serialized, and the offset is derived from it again on
        /// load.
        /// </summary>
        private Point2D pTagControlPointOffset;
        /// <summary>
        /// The single connection point that OnAddToDiagram adds to the element;
        /// DeserializeObjectInfo repoints it at the restored point.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Offset);
        /// <summary>
        /// In this and the next three ID fields, -1 means no stream or flag is recorded.
        /// </summary>
        private int linkedStream = -1;
        private int linkedFlagID = -1;
        private int connectedStream = -1;
        private int streamFlagNextID = -1;
        private string streamFlagTag = "";
        /// <summary>
        /// Zero-based page index of the linked flag, or -1 when none is known; DrawText shows it
        /// plus one, and OnDoubleClick may update it.
        /// </summary>
        private int continuedOnPage = -1;
        private string continuedOnDrawing = "";
        private string nextPage = "";
        /// <summary>
        /// Starting tag location until OnAddToDiagram recomputes it from the centre and offset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
        /// <summary>
        /// Matched by reference first when double-clicking; if that fails, linkedFlagID is used to
        /// search every page.
        /// </summary>
        IStreamFlagPrevPage linkedFlag = null;



        
        public ProcessStream LinkedProcessStream
            {
            get { return linkedProcessStream; }
            set { linkedProcessStream = value; }
        }
            
        /// <summary>
        /// Set in OnConnectedToPlugPoint and cleared in OnDisconnectedFromPlugPoint; IsConnected
        /// and the stream tag drawn in DrawText both depend on it.
        /// </summary>
        public ProcessStream ConnectedProcessStream
        {
            get { return connectedProcessStream; }
            set { connectedProcessStream = value; }
        }

        public IStreamFlagPrevPage LinkedFlag
        {
            get { return linkedFlag; }
            set { linkedFlag = value; }
        }


        [Browsable(false)]
        public override string FriendlyTypeName => "StreamFlag NextPage";

        [Browsable(false)]
        public override string Description => "StreamFlag PageNext";

        //Custom2DElement Overrides

        // Constructors

        /// <summary>
        /// Default constructor.
        /// For persistence only.
        /// </summary>
        /// 
        
        public StreamFlagNextPage()
        {            
            // A new flag starts with a 0.5 point outline weight; the deserialization constructor
            // skips this so saved styles are kept.
            var weight = new MeasurementUnit(0.5, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(weight);
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive">Structured deserialization archive.</param>
        [Description("Constructor.")]
        protected StreamFlagNextPage(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }


        // Serialization

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">Structured serialization archive.</param>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base part must come first, matching the order in DeserializeObjectInfo.
            base.SerializeObjectInfo(archive);

            // The fields below are read back in exactly this order, so a new field has to be
            // appended in both methods and read only when the archive version says it is present.
            archive.WriteVersion(2,0,0,1);

            archive.Write(linkedStream);
            archive.Write(linkedFlagID);
            archive.Write(connectedStream);
            archive.Write(streamFlagNextID);
            archive.Write(continuedOnPage);
            // Process stream and flag references are not written here; only IDs, strings and the
            // tag location are persisted.
            archive.Write(isConnected);
            archive.Write(continuedOnDrawing);
            archive.Write(streamFlagTag);
            archive.Write(nextPage);
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            
        }


        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">Structured deserialization archive.</param>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Mirrors SerializeObjectInfo: base, version, then the fields in the same order.
            base.DeserializeObjectInfo(archive);

            var version = archive.ReadVersion(2, 0, 0, 1);

            linkedStream = archive.ReadInt32();
            linkedFlagID = archive.ReadInt32();
            connectedStream = archive.ReadInt32();
            streamFlagNextID = archive.ReadInt32();
            continuedOnPage = archive.ReadInt32();
            isConnected = archive.ReadBoolean();
            continuedOnDrawing = archive.ReadString();

            if (version < DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                linkedProcessStream = archive.ReadObject() as ProcessStream;
                connectedProcessStream = archive.ReadObject() as ProcessStream;
                linkedFlag = archive.ReadObject() as IStreamFlagPrevPage;

            }
            
            streamFlagTag = archive.ReadString();
            nextPage = archive.ReadString();
            // Depends on BoundingRectangle already being restored by the base, since the offset
            // below is measured from its centre.
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            // After the base has restored the connection points, input1 ends up referring to the
            // last point in the collection, replacing the fresh instance made by the field
            // initializer.
            foreach (var cpoint in ConnectionPoints)
            {
                input1 = cpoint;
            }

        }

        /// <summary>
        /// Specify supported element capabilities. <see cref="Element"/>
        /// </summary>
        public override ElementCapabilities Capabilities => (ElementCapabilities.RotateOrthogonally |
                                                             ElementCapabilities.FlipOrthogonally |
                                                             ElementCapabilities.ControlPoints |
                                                             ElementCapabilities.DoubleClickToEditText |
                                                             ElementCapabilities.DoubleClickToEditPlaceholderGraphics |
                                                             ElementCapabilities.FixedAscendOrDescend |
                                                             ElementCapabilities.OutlineProperties);
        /// <summary>
        /// <see cref="IElement.ConnectionPoints"/>
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints => base.ConnectionPoints;

        


        /// <summary>
        /// <see cref="IElement.Visible"/>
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
            // Hides the base property to carry the designer attributes; the getter just forwards
            // to base.
            get { return base.Visible;
            }
            set
            {
                // Events and Invalidate run only on a real change, so assigning the current value
                // is silent; the same pattern holds for Style, Size, Opacity and PinPoint below.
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
        /// <see cref="IElement.Style"/>
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                // Compares through the Style getter, which returns base.Style, before replacing
                // it.
                if ((Style != value))
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// <see cref="IElement.Layers"/>
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers => base.Layers;

        /// <summary>
        /// <see cref="IElement.Size"/>
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                // OnSizePositionChanged assigns this property when the size is in pixels, so that
                // switch goes through these events too.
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
        /// <see cref="IElement.Opacity"/>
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
        /// <see cref="IElement.PinPoint"/>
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
                if (base.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        [Category("Properties")]
        [Description("Gets or sets the StreamFlag Description value.")]
        [CycadElement]
        public string NextPage
        {
            get { return nextPage; }
            set
            {
                // The changing/changed events use the name "nextPage"; DrawText prints this value,
                // when it is not empty, in a box placed from the tag control point.
                if (nextPage!=value)
                {
                    RaisePropertyChangingEvent("nextPage",false);
                    nextPage = value;
                    RaisePropertyChangedEvent("nextPage", false);
                    Invalidate();
                }
            }
        }

        [Category("Properties")]
        [Description("Gets or sets the StreamFlag Tag value.")]
        [CycadElement]
        public string StreamFlagTag
        {
            get { return streamFlagTag; }
            set
            {
                // DrawText renders this value in the right three quarters of the flag.
                if (streamFlagTag != value)
                {
                    RaisePropertyChangingEvent("StreamFlagTag", false);
                    streamFlagTag = value;
                    RaisePropertyChangedEvent("StreamFlagTag", false);
                    Invalidate();
                }
            }
        }


        [Category("Stream Continuation Flag Properties")]
        [Description("Indicates whether the stream flag is connected to another stream flag.")]
        [ReadOnly(true)]
        [CycadElement]
        public bool IsConnected
        {
            get 
            {
                // True exactly while a stream is recorded as plugged in;
                // OnDisconnectedFromPlugPoint clears the reference, so this turns false after a
                // disconnect.
                if (connectedProcessStream != null)
                {
                    return true;
                }
                return false;

            }
            

        }

        public bool Disconnect
        {
            get { return disconnecting; }
            // Works as a one-shot pulse: listeners see true during the changed event, then the
            // field drops back to false. Setting true again later fires again, while setting false
            // never fires because the field is already false.
            set
            {
                if (disconnecting != value)
                {
                    RaisePropertyChangingEvent("StreamFlagNextDisconnecting", true);
                    disconnecting = value;
                    
                    RaisePropertyChangedEvent("StreamFlagNextDisconnecting", true);
                    // Resetting without events leaves the getter reading false once the handlers
                    // have run.
                    disconnecting = false;
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("Indicates whther the falg is connected to a flag on another page.")]
        [CycadElement]
        public string ContinuedOnDrawing
        {
            get { return continuedOnDrawing; }
            set
            {
                // Listeners are notified under the property name "Continued".
                if (continuedOnDrawing != value)
                {
                    RaisePropertyChangingEvent("Continued", true);
                    continuedOnDrawing = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Continued", true);
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("The page that hosts the linked Flag.")]
        [ReadOnly(true)]
        [CycadElement]
        
        public int ContinuedOnPage
        {
            get { return continuedOnPage; }
            set
            {
                // These events use the one-argument overloads, unlike the other flag properties;
                // OnDoubleClick writes the field directly and so raises none.
                if (continuedOnPage != value)
                {
                    RaisePropertyChangingEvent("ContinuedOnPage");
                    continuedOnPage = value;
                    RaisePropertyChangedEvent("ContinuedOnPage");
                   
                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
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
        public int StreamFlagNextID
        {
            get { return streamFlagNextID; }
            set
            {
                if (streamFlagNextID != value)
                {
                    RaisePropertyChangingEvent("StreamFlagNextID", true);
                    streamFlagNextID = value;
                    RaisePropertyChangedEvent("StreamFlagNextID", true);

                }
            }
        }

        [Category("Stream Continuation Flag Properties")]
        [Description("The Flag to which this Flag is linked.")]
        [ReadOnly(true)]
        [CycadElement]
        public int LinkedFlagID
        {
            get { return linkedFlagID; }
            set
            {
                if (linkedFlagID != value)
                {
                    RaisePropertyChangingEvent("LinkedFlagID", true);
                    linkedFlagID = value;
                    RaisePropertyChangedEvent("LinkedFlagID", true);

                }
            }
        }
        

        [Category("Stream Continuation Flag Properties")]
        [Description("Gets or sets the ProcessStream to which this Flag is linked.")]
        [ReadOnly(true)]
        [CycadElement]
        public int LinkedStream
        {
            get
            {
                // Reports -1 while linkedProcessStream is null, even if the stored ID is set; the
                // setter stores the ID regardless.
                if (linkedProcessStream != null)
                {
                    return linkedStream;
                }
                return -1;
                
            }
            
            set
            {
                if (linkedStream != value)
                {
                    RaisePropertyChangingEvent("FlagNextLinkedStream");
                    linkedStream = value;
                    RaisePropertyChangedEvent("FlagNextLinkedStream");

                }
            }
        }

        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            // Raises size/position events around the change so the element is treated as moved.
            // Callers that drag the tag must update pTagControlPointOffset first, because
            // OnSizePositionChanged rebuilds the location from that offset.
            set
            {
                var location = value;
                if (pTagControlPointLocation != location)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = location;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }


        /// <summary>
        /// Adds the tag point after the base points; creating it only once keeps the same instance
        /// across rebuilds.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            var controlPoints = base.BuildControlPoints();
            if (pTagControlPoint == null)
            {
                // Floating position type with an empty offset, so the point's location comes from
                // GetElementPointLocationCallback rather than from an offset.
                pTagControlPoint = new ControlPoint
                    (ElementPointPositionType.Floating, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);

            
            return controlPoints;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Claiming the tag point here makes the base ask this class for its location and
            // moves.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            var center = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);

            // Returns the stored location rather than computing one from the bounding box.
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Accepts every move, leaving offset and allowAdjustingOffset unused.
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {

                // Example: centre (2, 1) inch and tag at (2, 1.45); dragging by (0.3, -0.1) gives
                // location (2.3, 1.35) and offset (0.3, 0.35).
                var location = EquipmentTagControlPoint;
                location.Offset(offset);
                // The offset is updated before the setter runs, so location and offset agree when
                // the setter's size/position events fire.
                pTagControlPointOffset.X = location.X - (BoundingRectangle.Center.X);
                pTagControlPointOffset.Y = location.Y - (BoundingRectangle.Center.Y);
                EquipmentTagControlPoint = location;
                
                
            }
        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            // input1 joins the connection points only when the element is placed on a diagram.
            ConnectionPoints.Add(input1);
            var location = BoundingRectangle.Center;

            // Puts a tag point not yet placed 1.5 half-heights from the centre; e.g. a 0.6 inch
            // tall flag moves it 0.45 inch. A placed tag keeps its offset.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = ((BoundingRectangle.Height)/2)*1.5;

            // Tag location = bounding centre + offset.
            location.Offset(pTagControlPointOffset);
            pTagControlPointLocation = location;

        }

        protected override void OnSizePositionChanged(System.EventArgs e)
        {
            base.OnSizePositionChanged(e);
           
            // A size still in pixels is replaced by a 3.0 × 0.6 inch default through the Size
            // property, which raises its own events.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                Size = new Size2D(new MeasurementUnit(3.0, MeasurementUnitType.Inch),
                    new MeasurementUnit(0.60, MeasurementUnitType.Inch));
            }

            // Rebuilds the tag location as centre plus offset, so moving or resizing the flag
            // carries the tag with it. Example: centre (4, 2) with offset (0, 0.45) gives (4,
            // 2.45).
            var location = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            location.X = location.X + pTagControlPointOffset.X;
            location.Y = location.Y + pTagControlPointOffset.Y;

            pTagControlPointLocation = location;

        }

        void PositionConnectionPoints()
        {
        }

        // Position input1 connection points
        void PositionConnectionPoint()
        {
            // Sets input1's offset to zero inches in both axes.
            Point2D offset;
            offset = new Point2D {X = new MeasurementUnit(0, MeasurementUnitType.Inch), Y = new MeasurementUnit(0, MeasurementUnitType.Inch)};

            if (input1 != null)
                input1.Offset = new Point2DExtended(offset);
          
        }


        public bool ProcessStreamRemoved(int removed)
        {
            // Clears connectedStream whatever value is passed, then returns false on either
            // branch.
            connectedStream = -1;

            if ((connectedStream == -1) || (linkedStream == -1))
            {

                return false;
            }
            else
                return false;
        }





        protected override void DrawShape(IRenderEngine engine)
        {
            // Example for the 3 × 0.6 inch default: dent is 0.3, so the top and bottom edges stop
            // 0.3 inch before the right edge and slant to a tip at the right middle.
            dent = 0.5* (BoundingRectangle.Bottom - BoundingRectangle.Top);
            Point2D p1;
            p1 = new Point2D() { Y = BoundingRectangle.Top, X = BoundingRectangle.Left };
            Point2D p2;
            p2 = new Point2D() { Y = BoundingRectangle.Top, X = BoundingRectangle.Right - dent };
            Point2D p3;
            p3 = new Point2D() { Y = BoundingRectangle.Bottom, X = BoundingRectangle.Left };
            Point2D p4;
            p4 = new Point2D() { Y = BoundingRectangle.Bottom, X = BoundingRectangle.Right - dent };
            Point2D p5;
            p5 = new Point2D() { Y = BoundingRectangle.Center.Y, X = BoundingRectangle.Left + dent };
            Point2D p6;
            p6 = new Point2D() { Y = BoundingRectangle.Center.Y, X = BoundingRectangle.Right };



            // The outline runs top-left, top at right minus dent, tip, bottom at right minus dent,
            // bottom-left, back to top-left; five segments make a closed pentagon.
            var outline = new Polyspline();

            var line1 = new Line(p1, p2);
            var line2 = new Line(p2, p6);
            var line3 = new Line(p6, p4);
            var line4 = new Line(p4, p3);
            var line5 = new Line(p3, p1);
            var line6 = new Line(p5, p1);

            outline.AddToTail(line1);
            outline.AddToTail(line2);
            outline.AddToTail(line3);
            outline.AddToTail(line4);
            outline.AddToTail(line5);


            outline.CloseFigure(engine);

            // A temporary style with flat end caps is applied for the outline and dividers; the
            // element's own Style is set back at the end of this block.
            using (Style style = new Style())
            {
                style.OutlineProperties.EndCap = LineCap.Flat;
                engine.Graphics.SetStyle(style);

                Rendering.FillGeometryPrimitive(engine, outline);
                Rendering.DrawGeometryPrimitive(engine, outline);
                var p7 = new Point2DExtended(new Point2D()
                {
                    X = dent,
                    Y = new MeasurementUnit(0, MeasurementUnitType.Inch)
                });



                engine.Graphics.TextProperties.Color = Color.Black;

                var width = BoundingRectangle.Width;
                var pt1 = new Point2D { X = p1.X, Y = p5.Y };
                var pt2 = new Point2D { X = p1.X + width / 4.0, Y = p5.Y };
                var pt3 = new Point2D { X = p1.X + width / 4.0, Y = p3.Y };
                var pt4 = new Point2D { X = p1.X +( width / 4.0), Y = p1.Y };



                Rendering.DrawLine(engine, pt1, pt2);
                Rendering.DrawLine(engine, pt3, pt4);

                // Restores the element's style so later drawing is not left with the temporary
                // one.
                engine.Graphics.SetStyle(Style);
            }
        }

        protected override void DrawText(IRenderEngine engine)
        {
            try
            {
                // The base text is drawn first; the flag's own texts follow with a centred
                // vertical alignment and the element's font and horizontal alignment.
                base.DrawText(engine);

                using (Style nextflagStyle = new Style())
                {
                    nextflagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Center;
                    // Copies name, size and style from the element font into a new Font, which is
                    // disposed when this block ends.
                    using (Font textFont = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                    {
                        nextflagStyle.TextProperties.Font = textFont;
                        nextflagStyle.TextProperties.HorizontalAlignment = Style.TextProperties.HorizontalAlignment;
                        engine.Graphics.SetStyle(nextflagStyle);

                        nextflagStyle.TextProperties.Font = textFont;
                        nextflagStyle.TextProperties.HorizontalAlignment = Style.TextProperties.HorizontalAlignment;
                        engine.Graphics.SetStyle(nextflagStyle);

                        var width = BoundingRectangle.Width;
                        var p1 = new Point2D() { Y = BoundingRectangle.Top, X = BoundingRectangle.Left };
                        var p5 = new Point2D() { Y = BoundingRectangle.Center.Y, X = BoundingRectangle.Left };
                        // The tag box starts 5% past the quarter divider and spans 95% of the
                        // remaining three quarters. Example: width 3 inch gives x = left + 0.7875
                        // and width 2.1375.
                        var textrct = new Rectangle2D(p1.X + width / 4.0 * 1.05,
                                                      p1.Y,
                                                      width * (3.0 / 4.0) * 0.95,
                                                      BoundingRectangle.Height
                                                      );
                        string msgnext = string.Format("{0}", streamFlagTag);
                        ParagraphText outputParagraph = new ParagraphText(msgnext, textrct);
                        outputParagraph.RenderFill(engine.Graphics);

                        if (nextPage.Length > 0)
                        {
                            msgnext = "";
                            msgnext = string.Format("{0}", nextPage);
                            
                            var textsize = Rendering.MeasureString(engine, msgnext);
                            // Drawing this text also moves pTagControlPointLocation to the left
                            // edge, one text height past Top. This replaces any location set by
                            // dragging or by OnSizePositionChanged.
                            var loc = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top - textsize.Height);
                            pTagControlPointLocation = loc;
                            // The next-page text goes in a fixed 2.5 × 0.4 inch box anchored at
                            // the inverted tag point.
                            var textrct2 =
                                new Rectangle2D(GetInvertedPoint(EquipmentTagControlPoint).X,
                                    GetInvertedPoint(EquipmentTagControlPoint).Y,
                                    new MeasurementUnit(2.5, MeasurementUnitType.Inch),
                                    new MeasurementUnit(0.40, MeasurementUnitType.Inch));
                            Rendering.DrawString(engine, msgnext, textrct2);
                        }
                        var pnum = 0;
                        
                        // Converts the zero-based index to a page number: index 2 shows " 3",
                        // while -1 (unlinked) gives 0, so no number is shown.
                        pnum = continuedOnPage + 1;
                        var pnumstring = "";
                        if (pnum > 0)
                        {
                            pnumstring = " " + pnum.ToString();
                        }
                        // The page-number cell is the left quarter, from Top down half the height.
                        var textrct3 = new Rectangle2D(p1.X, p1.Y, width / 4.0, BoundingRectangle.Height / 2.0);


                        ParagraphText outputParagraph2 = new ParagraphText(" " + pnumstring, textrct3);
                        outputParagraph2.RenderFill(engine.Graphics);

                        var cflag = "";
                        if (connectedProcessStream != null)
                        {
                            // A stream tag equal to "000" is shown as blank.
                            if (connectedProcessStream.ProcessStreamTag == "000")
                            {
                                cflag = "";
                            }
                            else
                            {
                                cflag = connectedProcessStream.ProcessStreamTag;
                            }
                        }
                        // The stream-tag cell is the left quarter, starting at the centre line and
                        // half the height tall.
                        var textrct4 = new Rectangle2D(p5.X, p5.Y, width / 4.0, BoundingRectangle.Height / 2.0);

                        ParagraphText outputParagraph3 = new ParagraphText(" " + cflag, textrct4);
                        outputParagraph3.RenderFill(engine.Graphics);
                    }
                }
            }


            catch (System.Exception err)
            {
                // Any drawing error is shown in a message box with its message and, when there is
                // one, the inner exception's stack trace, instead of propagating.
                MessageBox.Show(err.Message + "\r\n" + err.InnerException?.StackTrace);
            }
        }

        /// <summary>
        /// <see cref="Element.CloneInternals"/>
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy,
                                               bool resetNontransferableData)
        {

            // Returns early unless the copy implements IStreamFlagNextPage.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            if (!(shallowCopy is IStreamFlagNextPage))
            {
                return;
            }
            ((shallowCopy as StreamFlagNextPage).StreamFlagTag) = (streamFlagTag);
            ((shallowCopy as StreamFlagNextPage).ContinuedOnDrawing) = (continuedOnDrawing);
            ((shallowCopy as StreamFlagNextPage).NextPage) = (nextPage);
            ((shallowCopy as StreamFlagNextPage).pTagControlPointLocation) = (pTagControlPointLocation);
            ((shallowCopy as StreamFlagNextPage).pTagControlPointOffset) = (pTagControlPointOffset);

           
        }

        protected override void OnConnectedToPlugPoint
            (ConnectionPoint connectionPoint,
             PlugPoint plugPoint)
        {


            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            // Only plugs owned by a ProcessStream are recorded; any other owner leaves the flag's
            // fields unchanged.
            if (plugPoint != null)
            {
                if (plugPoint.Owner is ProcessStream)
                {
                    connectedStream = ((ProcessStream)plugPoint.Owner).ProcessStreamID;
                    ConnectedProcessStream = (ProcessStream)plugPoint.Owner;
                    // Invalidates the stream so it redraws.
                    connectedProcessStream.Invalidate();

                    // With a visible flag outline, the stream's end cap becomes flat so the line
                    // meets the flag without an arrowhead; OnDisconnectedFromPlugPoint puts the
                    // filled arrow back.
                    if (Style.OutlineProperties.Color != Color.Transparent)
                    {
                        plugPoint.Owner.Style.OutlineProperties.EndCap = LineCap.Flat;
                    }
                }
            }
        }

        protected override void OnDisconnectedFromPlugPoint
            (ConnectionPoint connectionPoint,
            PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

            // Dereferences plugPoint.Owner without the null check that the connect handler makes.
            plugPoint.Owner.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
            linkedStream = -1;
            // The Disconnect pulse fires while connectedProcessStream still holds the old stream,
            // so handlers of "StreamFlagNextDisconnecting" can still reach it; the reference is
            // cleared afterwards.
            Disconnect = true;
            connectedStream = -1;
            connectedProcessStream = null;
            Invalidate();
            

            
        }

        public override bool CanEditText()
        {
            // Reports false, so the flag's text is not edited in place; it comes from the tag,
            // page and stream properties.
            return false;
        }

        protected override void OnDoubleClick(DiagramMouseEventArgs e)
        {
            
            var linkedPage = false;
            // First try: the recorded page, if it is a valid index, searched for the exact
            // linkedFlag instance.
            if ((continuedOnPage > -1) && (continuedOnPage < Page.Document.PageCount))
            {
                var pg = Page.Document.Pages[continuedOnPage];
                foreach (var element in pg.Elements)
                {
                    if (element is IStreamFlagPrevPage)
                    {
                        if ((IStreamFlagPrevPage)(element) == linkedFlag)
                        {
                            // Activates that page and makes the found flag the only selected
                            // element there; the loop does not stop, so with several matches the
                            // last one wins.
                            Page.Document.ActivePage = pg;
                            element.Page.SelectedElements.Clear();
                            element.Selected = true;
                            linkedPage = true;
                        }
                    }
                }
            }
            if (!linkedPage)
            {
                // Fallback: every page is searched for a previous-page flag whose ID equals
                // linkedFlagID. A hit also stores that page's index in continuedOnPage directly,
                // without property events, so the next double-click can try the fast path.
                foreach (var pg in Page.Document.Pages)
                {
                    foreach (var element in pg.Elements)
                    {
                        if (element is IStreamFlagPrevPage)
                        {
                            if (((IStreamFlagPrevPage)(element)).StreamFlagPrevID == linkedFlagID)
                            {
                                Page.Document.ActivePage = pg;
                                element.Page.SelectedElements.Clear();
                                element.Selected = true;
                                linkedPage = true;
                                continuedOnPage = Page.Document.Pages.IndexOf(pg);
                            }
                        }
                    }
                }
            }
            if (!linkedPage)
            {
                // Reached only when neither search found a flag.
                MessageBox.Show("Flag not linked to another flag", "Error", MessageBoxButtons.OK);

            }

           
            


        }
    }
}
