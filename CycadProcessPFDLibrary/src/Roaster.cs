/*
 * Draws a roaster symbol for a process flow diagram element and keeps its connection points in
 * step with its size. When no picture is assigned, the outline is built from fractions of the
 * bounding rectangle, so the symbol scales with any resize. Size and position changes, and adding
 * the element to a diagram, each end in PositionConnectionPoints. That method moves points only
 * when the element has an inlet and is drawn as a block.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace CycadProcessPFDLibrary
{
    [CustomElementTypeAttribute("Roaster", "Alex", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    class Roaster : PyrometBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
    {
        /// <summary>
        /// The default size is 1.5 wide by 2.0 high, so the symbol starts taller than it is wide.
        /// </summary>
        public Roaster() : base()
        {
            Size = new Size2D(new MeasurementUnit(1.5), new MeasurementUnit(2.0));
            return;
        }

        [Description("Constructor.")]
        protected Roaster(StructuredDeserializationArchive archive)
          : base(archive)
        {
        }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            // This is written after the base data, and DeserializeObjectInfo reads the same
            // version at the same point, so the two methods must be changed together.
            archive.WriteVersion(2, 0, 0, 7);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            archive.ReadVersion(2, 0, 0, 7);
        }

        protected override void CloneInternals(BaseObject shallowCopy, Boolean resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);


            // The vector symbol is drawn only when no picture is set, so an assigned image takes
            // its place.
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        /// <summary>
        /// Builds the symbol inside the current bounding rectangle: a closed body with a domed top,
        /// three horizontal bands across it, and a small open tab on the right.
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
            Point2D F;
            Point2D G;
            Point2D H2;
            Point2D I;
            Point2D J;
            Point2D K;
            Point2D L;
            Point2D M;
            Point2D N;

            // Each point is a fraction of W and H from the top-left corner. With the default 1.5
            // by 2.0, B lands at (1.305, 0.24) and F at (0.72, 2.0), the bottom of the body.
            A.X = topLeft.X + W * 0.0;
            A.Y = topLeft.Y + H * 0.12;

            B.X = topLeft.X + W * 0.87;
            B.Y = topLeft.Y + H * 0.12;

            C.X = topLeft.X + W * 0.87;
            C.Y = topLeft.Y + H * 0.42;

            D.X = topLeft.X + W * 0.75;
            D.Y = topLeft.Y + H * 0.58;

            E.X = topLeft.X + W * 0.75;
            E.Y = topLeft.Y + H * 0.82;

            F.X = topLeft.X + W * 0.48;
            F.Y = topLeft.Y + H * 1.00;

            G.X = topLeft.X + W * 0.39;
            G.Y = topLeft.Y + H * 1.00;

            H2.X = topLeft.X + W * 0.12;
            H2.Y = topLeft.Y + H * 0.82;

            I.X = topLeft.X + W * 0.12;
            I.Y = topLeft.Y + H * 0.58;

            J.X = topLeft.X + W * 0.0;
            J.Y = topLeft.Y + H * 0.42;

            K.X = topLeft.X + W * 0.87;
            K.Y = topLeft.Y + H * 0.16;

            L.X = topLeft.X + W * 1.0;
            L.Y = topLeft.Y + H * 0.16;

            M.X = topLeft.X + W * 1.0;
            M.Y = topLeft.Y + H * 0.26;

            N.X = topLeft.X + W * 0.87;
            N.Y = topLeft.Y + H * 0.26;

            // The arc's box is 0.87 W wide and H / 4.4 high, and the arc sweeps 180 degrees from
            // 180. For H = 2.0 the box is about 0.455 high, so its mid-height of about 0.227 sits
            // near A and B at 0.24.
            Arc arc = new Arc(new Rectangle2D(BoundingRectangle.Left, BoundingRectangle.Top, W * 0.87, H / 4.4), 180, 180);
            Line line1 = new Line(A, B);
            Line line2 = new Line(B, C);
            Line line3 = new Line(C, D);
            Line line4 = new Line(D, E);
            Line line5 = new Line(E, F);
            Line line6 = new Line(F, G);
            Line line7 = new Line(G, H2);
            Line line8 = new Line(H2, I);
            Line line9 = new Line(I, J);
            Line line10 = new Line(J, A);
            Line line11 = new Line(J, C);
            Line line12 = new Line(I, D);
            Line line13 = new Line(H2, E);
            Line line14 = new Line(K, L);
            Line line15 = new Line(L, M);
            Line line16 = new Line(M, N);
            // The arc takes line1's place at the head of the outline. The closed figure then runs
            // over the dome, down B to C, around the bottom through D to I, and back up J to A.
            Polyspline shape = new Polyspline();
            shape.AddToHead(arc);
            shape.AddToTail(line2);
            shape.AddToTail(line3);
            shape.AddToTail(line4);
            shape.AddToTail(line5);
            shape.AddToTail(line6);
            shape.AddToTail(line7);
            shape.AddToTail(line8);
            shape.AddToTail(line9);
            shape.AddToTail(line10);
            shape.CloseFigure();

            // K, L, M and N form a three-sided tab from 0.87 W to W, between 0.16 H and 0.26 H,
            // left open toward the body.
            Polyspline cover = new Polyspline();
            cover.AddToTail(line14);
            cover.AddToTail(line15);
            cover.AddToTail(line16);
            engine.FillGeometryPrimitive(cover);
            engine.DrawGeometryPrimitive(cover);

            // The body is filled before line1, line11, line12 and line13 are drawn, so the dome
            // chord and the bands at 0.42, 0.58 and 0.82 of the height stay visible above the
            // fill.
            engine.FillGeometryPrimitive(shape);
            engine.DrawGeometryPrimitive(shape);
            engine.DrawGeometryPrimitive(line1);
            engine.DrawGeometryPrimitive(line11);
            engine.DrawGeometryPrimitive(line12);
            engine.DrawGeometryPrimitive(line13);
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size held in pixels is switched to normalized units each time the size or position
            // changes.
            if (Size.GetUnitType() == MeasurementUnitType.Pixels)
            {
                Size.SetUnitType(MeasurementUnitType.Normalized);
            }

            PositionConnectionPoints();
        }
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // In case the element was the default element (i.e. the user did not draw it.)
            // This happens, for example, when double-clicking on a node in Treeview
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                Size = new Size2D(new MeasurementUnit(1), new MeasurementUnit(1));
            }

            PositionConnectionPoints();
        }

        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        public new EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get
            {
                return base.EquipmentTagAndPosition;
            }
            set
            {
                // An equal value raises no events and causes no redraw. Otherwise the changing
                // event comes before the store, and Invalidate is called before the changed event.
                if (base.EquipmentTagAndPosition != value)
                {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition", false);
                    base.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition", false);
                }
            }
        }

        protected override void PositionConnectionPoints()
        {
            // Without an Inlet point, or when the element is not drawn as a block, connection
            // points stay where they are.
            if (ConnectionPoints.Contains("Inlet") && DrawAsBlock)
            {
                PositionConnectionPointsDrawAsABlock();
            }
        }
    }
}
