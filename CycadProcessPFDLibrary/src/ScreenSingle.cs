/*
 * Draws a screen symbol and holds its calculation settings: the model type, the moisture in the
 * oversize stream, and the share of solids reporting to oversize. The symbol and the connection
 * points both come from fractions of the bounding rectangle, so they stay aligned when the element
 * is resized. Points are placed when the element joins a diagram. Cloning copies the three
 * settings, and each setter raises changing and changed events around the store.
 */
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Xml;
using IxdaLio.CycadDOM;

namespace CycadProcessPFDLibrary
{
    [CustomElementTypeAttribute("ScreenSingle", "Sam", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    class ScreenSingle : ScreenBase
    {
        public ScreenSingle() : base()
        {
            // The element defaults to 1.5 by 0.75, and its protection is locked as soon as it is
            // created.
            Size = new Size2D(new MeasurementUnit(1.5), new MeasurementUnit(0.75));
            Behavior.Protection = Protection.Locked;
            return;
        }

        [Description("Constructor.")]
        protected ScreenSingle(StructuredDeserializationArchive archive)
          : base(archive)
        {
        }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            archive.WriteVersion(2, 0, 0, 1);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            archive.ReadVersion(2, 0, 0, 8);
        }

        protected override void CloneInternals(BaseObject shallowCopy, Boolean resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A copy of another type gets only the base state. A ScreenSingle copy also gets Model
            // by direct assignment, and both ValueAndPercentage values through Clone(), where the
            // as cast yields null if Clone() returns another type.
            if (!(shallowCopy is ScreenSingle))
            {
                return;
            }

            (shallowCopy as ScreenSingle).Model = Model;
            (shallowCopy as ScreenSingle).MoistureInOversize = MoistureInOversize.Clone() as ValueAndPercentage;
            (shallowCopy as ScreenSingle).Oversize = Oversize.Clone() as ValueAndPercentage;
        }

        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);


            // The symbol is drawn only when no picture is set, so an assigned image takes its
            // place.
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        /// <summary>
        /// Draws a five-sided outline that is flat across the top and narrows to a point at D, with
        /// a dashed line across it at a quarter of the height.
        /// </summary>
        private void DrawSymbol(IRenderEngine engine)
        {
            Point2D topLeft = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit W = BoundingRectangle.Width;
            MeasurementUnit H = BoundingRectangle.Height;

            Point2D A;
            Point2D B;
            Point2D C;
            Point2D D;
            Point2D E;

            // With the default 1.5 by 0.75, C and E lie 0.1875 below the top edge, and D sits at
            // (1.0005, 0.75), two thirds of the way across the bottom.
            A.X = topLeft.X;
            A.Y = topLeft.Y;

            B.X = topLeft.X + W;
            B.Y = topLeft.Y;

            C.X = topLeft.X + W;
            C.Y = topLeft.Y + H * 0.25;

            D.X = topLeft.X + W * 0.667;
            D.Y = topLeft.Y + H;

            E.X = topLeft.X;
            E.Y = topLeft.Y + H * 0.25;

            Line line1 = new Line(A, B);
            Line line2 = new Line(B, C);
            Line line3 = new Line(C, D);
            Line line4 = new Line(D, E);
            Line line5 = new Line(E, A);
            Line line6 = new Line(E, C);

            // line6 stays out of the closed outline so that it can be drawn with its own dash
            // style after the fill.
            Polyspline shape = new Polyspline();
            shape.AddToTail(line1);
            shape.AddToTail(line2);
            shape.AddToTail(line3);
            shape.AddToTail(line4);
            shape.AddToTail(line5);
            shape.CloseFigure();

            engine.FillGeometryPrimitive(shape);
            engine.DrawGeometryPrimitive(shape);

            // The new style copies the element's outline properties and then sets a dash. It is
            // applied to the graphics only after the body has been filled and drawn, so only line6
            // is drawn dashed, and the using block disposes the style afterwards.
            using (Style style = new Style())
            {
                style.OutlineProperties = Style.OutlineProperties;
                style.OutlineProperties.DashStyle = LineDashStyle.Dash;

                engine.Graphics.SetStyle(style);

                engine.DrawGeometryPrimitive(line6);
            }
        }



        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the screen.")]
        [CycadElement]
        public new eScreenModel Model
        {
            get
            {
                return base.Model;
            }
            set
            {
                // All three calculation setters follow this pattern: an equal value raises
                // nothing, otherwise a changing event, the store on the base property, then a
                // changed event. MoistureInOversize raises its events under the name "Moisture".
                if (base.Model != value)
                {
                    RaisePropertyChangingEvent("Model");
                    base.Model = value;
                    RaisePropertyChangedEvent("Model");
                }
            }
        }

        [Category("Calculation")]
        [Description("Set the moisture in the oversize stream.")]
        [CycadElement]
        public new ValueAndPercentage MoistureInOversize
        {
            get
            {
                return base.MoistureInOversize;
            }
            set
            {
                if (base.MoistureInOversize != value)
                {
                    RaisePropertyChangingEvent("Moisture");
                    base.MoistureInOversize = value;
                    RaisePropertyChangedEvent("Moisture");
                }
            }
        }

        [Category("Calculation")]
        [Description("Set the percentage of solids reporting to the oversize stream.")]
        [CycadElement]
        public new ValueAndPercentage Oversize
        {
            get
            {
                return base.Oversize;
            }
            set
            {
                if (base.Oversize != value)
                {
                    RaisePropertyChangingEvent("Oversize");
                    base.Oversize = value;
                    RaisePropertyChangedEvent("Oversize");
                }
            }
        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            PositionConnectionPoints();
        }

        protected override void PositionConnectionPoints()
        {
            // Without an Inlet there is no layout at all. With an Inlet, block drawing hands off
            // to the shared block layout and the offsets below are skipped.
            if (!ConnectionPoints.Contains("Inlet"))
            {
                return;
            }
            else if (DrawAsBlock)
            {
                PositionConnectionPointsDrawAsABlock();
                return;
            }

            // Point2D is a value type, and each branch sets both X and Y before Offset receives a
            // copy of it.
            Point2D position = new Point2D();

            if (ConnectionPoints.Contains("Inlet"))
            {
                // Both terms are zero, so the Inlet sits at the top-left corner, point A of the
                // symbol.
                position.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                position.Y = BoundingRectangle.Top - (BoundingRectangle.Top);
                ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.RelativeToEleTopLeftCorner;
                ConnectionPoints["Inlet"].Offset = position;
            }

            if (ConnectionPoints.Contains("Outlet"))
            {
                // The Outlet goes to the bottom vertex D and is renamed Undersize. Because -(Top -
                // Bottom) is the height, for 1.5 by 0.75 the offset is (1.0005, 0.75).
                position.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.667;
                position.Y = -(BoundingRectangle.Top - BoundingRectangle.Bottom) * 1.0;
                ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.RelativeToEleTopLeftCorner;
                ConnectionPoints["Outlet"].Offset = position;
                ConnectionPoints["Outlet"].Name = "Undersize";
            }

            if (ConnectionPoints.Contains("Undersize"))
            {
                // This uses the same offset as the Outlet branch, so a point found under either
                // name ends up at D.
                position.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.667;
                position.Y = -(BoundingRectangle.Top - BoundingRectangle.Bottom) * 1.0;
                ConnectionPoints["Undersize"].PositionType = ElementPointPositionType.RelativeToEleTopLeftCorner;
                ConnectionPoints["Undersize"].Offset = position;
            }

            if (ConnectionPoints.Contains("Oversize"))
            {
                // Offset is relative to the top-left corner, and with a positive height this
                // places it 0.25 H down on the left edge, at the band edge E. For 1.5 by 0.75,
                // the offset is (0, 0.1875).
                position.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                position.Y = -(BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.25;
                ConnectionPoints["Oversize"].PositionType = ElementPointPositionType.RelativeToEleTopLeftCorner;
                ConnectionPoints["Oversize"].Offset = position;
            }
        }

        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Adds nothing to the base XML output.
            base.XmlProcessUnit(node, doc);
        }
    }
}
