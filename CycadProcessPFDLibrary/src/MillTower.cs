/*
 * Draws a tall mill-tower symbol for a process-flow diagram element and keeps its inlet and outlet
 * connection points placed to match. The default constructor sets a 1 by 5 length size. When the
 * element has no picture image, DrawShape draws the symbol from rectangles and a polyline, all
 * scaled to the bounding rectangle, with a side nozzle placed by DirectionLR. Serialization adds
 * only a version stamp after the base data, so writing and reading must keep the same order.
 * PositionConnectionPoints runs when the element joins a document and places ports by DirectionLR,
 * or hands off to the block layout when DrawAsBlock is set.
 */
using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
    /// <exclude/>
    [CustomElementType("MillTower", "Halvorsen", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    internal class MillTower : MillBase
    {
        /// <summary>Constructor.</summary>
        public MillTower()
        {
            // Width 1 and height 5 in length units make the tower five times taller than wide, and
            // every fraction used in DrawSymbol is taken from this box.
            Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Length), new MeasurementUnit(5, MeasurementUnitType.Length));
        }

        /// <summary>Constructor.</summary>
        [Description("Constructor.")]
        protected  MillTower(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        #region Serialization

        /// <summary>Serializes the object info part for the element.</summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // The version is written after the base data, and DeserializeObjectInfo reads it at
            // the same point, so any value added here needs a matching read in the same order
            // there.
            archive.WriteVersion(2, 0, 0, 8);
        }

        /// <summary>Deserializes the object info part for the element.</summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            archive.ReadVersion(2, 0, 0, 8);
        }

        #endregion

        #region Cloning

        /// <exclude/>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The class holds no fields of its own, so cloning is the base copy alone.
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        #endregion

        #region Element Overrides

        /// <exclude/>
        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);

            // An assigned picture replaces the vector symbol, which is drawn only when ElePicture
            // has no image and only after the base has drawn its part.
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        private void DrawFirstSpiral(IRenderEngine engine)
        {
            Point2D ptBoundsTopLeft = new Point2D();
            ptBoundsTopLeft.Y = BoundingRectangle.Top;
            ptBoundsTopLeft.X = BoundingRectangle.Left;
            MeasurementUnit W = new MeasurementUnit();
            W = BoundingRectangle.Width;
            MeasurementUnit H = new MeasurementUnit();
            H = BoundingRectangle.Height;
            // holeW is half the width of the central shaft and spiralR is the horizontal reach of
            // the coil; with W = 1, holeW = 0.05 and spiralR = 0.4, so the coil spans x from 0.1
            // to 0.9 of the width around the centre.
            MeasurementUnit holeW = W * .05;
            MeasurementUnit spiralR = W * .4;
            Point2D pt1 = new Point2D();
            Point2D pt2 = new Point2D();
            // Two pairs of horizontal lines, at 45% and 85% of the height, run from the coil's
            // outer ends (10% and 90% of the width) to the shaft edges, at the heights where the
            // spiral starts and ends.
            pt1.X = ptBoundsTopLeft.X + (W * .1);
            pt1.Y = ptBoundsTopLeft.Y + (H * .45);
            pt2.X = ptBoundsTopLeft.X + (W / 2 - holeW);
            pt2.Y = pt1.Y;
            Line l = new Line(pt1, pt2);
            Rendering.DrawGeometryPrimitive(engine, l);

            pt1.X = ptBoundsTopLeft.X + (W * .9);
            pt1.Y = ptBoundsTopLeft.Y + (H * .45);
            pt2.X = ptBoundsTopLeft.X + (W / 2 + holeW);
            pt2.Y = pt1.Y;
            l = new Line(pt1, pt2);
            Rendering.DrawGeometryPrimitive(engine, l);

            pt1.X = ptBoundsTopLeft.X + (W * .1);
            pt1.Y = ptBoundsTopLeft.Y + (H * .85);
            pt2.X = ptBoundsTopLeft.X + (W / 2 - holeW);
            pt2.Y = pt1.Y;
            l = new Line(pt1, pt2);
            Rendering.DrawGeometryPrimitive(engine, l);
            pt1.X = ptBoundsTopLeft.X + (W * .9);
            pt1.Y = ptBoundsTopLeft.Y + (H * .85);
            pt2.X = ptBoundsTopLeft.X + (W / 2 + holeW);
            pt2.Y = pt1.Y;
            l = new Line(pt1, pt2);
            Rendering.DrawGeometryPrimitive(engine, l);

            // The shaft rectangle is 2·holeW wide, centred, and spans 40% to 90% of the height.
            Rectangle2D hole = new Rectangle2D(ptBoundsTopLeft.X + W / 2 - holeW, ptBoundsTopLeft.Y + H * .4, holeW * 2, .5 * H);
            Rendering.DrawGeometryPrimitive(engine, hole);

            Point2D ptC = new Point2D();
            ptC.X = ptBoundsTopLeft.X + W / 2;
            ptC.Y = ptBoundsTopLeft.Y + (H * .45);
            CardinalCurve ccf = new CardinalCurve(.5f);

            // Each arc is sampled at 21 evenly spaced angles into a CardinalCurve; y grows by
            // 0.4H/3 per full turn, so three turns (0 to 6π) move from 45% to 85% of the height
            // and meet the horizontal lines.
            double theta0 = 0.0;
            // acos(holeW/spiralR) is the angle at which x reaches the shaft's right edge; with
            // 0.05/0.4 = 0.125 this is about 1.445 rad, so the first arc runs from the outer right
            // end to the shaft.
            double theta1 = Math.Acos(holeW.Value / spiralR.Value);
            double d = (theta1 - theta0) / 20;
            double theta = 0.0;

            theta = theta0;
            for (int i = 0; i <= 20; i++)
            {
                theta = (theta0 + i * d);
                Point2D pt = new Point2D();
                pt.Y = ptC.Y + (theta * H * .4) / (2 * Math.PI) / 3;
                pt.X = ptC.X + spiralR * Math.Cos(theta);
                ccf.Add(pt);
            }
            Rendering.DrawGeometryPrimitive(engine, ccf);

            // The next arcs start at acos(−0.125) ≈ 1.696 rad, the shaft's left edge, and end at
            // its right edge one turn later (≈ 7.728 rad), so the stretch between 1.445 and 1.696
            // rad, where the coil would cross the shaft, is left out of every turn.
            theta0 = Math.Acos(-holeW.Value / spiralR.Value);
            theta1 += 2 * Math.PI;
            d = (theta1 - theta0) / 20;
            // Two middle arcs, each shifted by 2π; after them theta0 is about 1.696 + 4π.
            for (int j = 0; j < 2; j++)
            {
                CardinalCurve cc = new CardinalCurve(.5f);
                for (int i = 0; i <= 20; i++)
                {
                    theta = (theta0 + i * d);
                    Point2D pt = new Point2D();
                    pt.Y = ptC.Y + (theta * H * .4) / (2 * Math.PI) / 3;
                    pt.X = ptC.X + spiralR * Math.Cos(theta);
                    cc.Add(pt);
                }
                Rendering.DrawGeometryPrimitive(engine, cc);
                theta0 += 2 * Math.PI;
                theta1 += 2 * Math.PI;
            }
            // The last arc ends at 6π, where cos is 1, putting its end at 90% of the width and 85%
            // of the height, the outer end of the lower right line.
            theta1 = 6 * Math.PI;
            d = (theta1 - theta0) / 20;
            CardinalCurve cc1 = new CardinalCurve(.5f);
            for (int i = 0; i <= 20; i++)
            {
                theta = (theta0 + i * d);
                Point2D pt = new Point2D();
                pt.Y = ptC.Y + (theta * H * .4) / (2 * Math.PI) / 3;
                pt.X = ptC.X + spiralR * Math.Cos(theta);
                cc1.Add(pt);
            }
            Rendering.DrawGeometryPrimitive(engine, cc1);
        }
        private void DrawSecondSpiral(IRenderEngine engine)
        {
            Point2D ptBoundsTopLeft = new Point2D();
            ptBoundsTopLeft.Y = BoundingRectangle.Top;
            ptBoundsTopLeft.X = BoundingRectangle.Left;
            MeasurementUnit W = new MeasurementUnit();
            W = BoundingRectangle.Width;
            MeasurementUnit H = new MeasurementUnit();
            H = BoundingRectangle.Height;
            MeasurementUnit holeW = W * .05;
            MeasurementUnit spiralR = W * .4;
            Point2D ptC = new Point2D();
            ptC.X = ptBoundsTopLeft.X + W / 2;
            ptC.Y = ptBoundsTopLeft.Y + (H * .45);
            CardinalCurve ccf = new CardinalCurve(.5f);
            double theta0 = 0.0;
            // The x formula is mirrored with −spiralR, and π is added to the angle bounds; at θ1 ≈
            // 4.587 rad cos is −0.125, so x = centre + holeW, the shaft's right edge.
            double theta1 = Math.Acos(holeW.Value / spiralR.Value) + Math.PI;
            double d = (theta1 - theta0) / 20;
            double theta = 0.0;

            theta = theta0;
            for (int i = 0; i <= 20; i++)
            {
                theta = (theta0 + i * d);
                Point2D pt = new Point2D();
                pt.Y = ptC.Y + (theta * H * .4) / (2 * Math.PI) / 3;
                pt.X = ptC.X + -spiralR * Math.Cos(theta);
                ccf.Add(pt);
            }
            Rendering.DrawGeometryPrimitive(engine, ccf);

            // At θ0 ≈ 4.838 rad cos is 0.125, so with the mirrored formula x sits at the shaft's
            // left edge.
            theta0 = Math.Acos(-holeW.Value / spiralR.Value) + Math.PI;
            theta1 += 2 * Math.PI;
            d = (theta1 - theta0) / 20;
            for (int j = 0; j < 2; j++)
            {
                CardinalCurve cc = new CardinalCurve(.5f);
                for (int i = 0; i <= 20; i++)
                {
                    theta = (theta0 + i * d);
                    Point2D pt = new Point2D();
                    pt.Y = ptC.Y + (theta * H * .4) / (2 * Math.PI) / 3;
                    pt.X = ptC.X + -spiralR * Math.Cos(theta);
                    cc.Add(pt);
                }
                Rendering.DrawGeometryPrimitive(engine, cc);
                theta0 += 2 * Math.PI;
                theta1 += 2 * Math.PI;
            }
            // This equals the value theta0 already holds after the two middle arcs (4.838 + 4π ≈
            // 17.40); the final arc again ends at 6π, here at 10% of the width because x is
            // mirrored.
            theta0 = Math.Acos(-holeW.Value / spiralR.Value) + 5 * Math.PI;
            theta1 = 6 * Math.PI;
            d = (theta1 - theta0) / 20;
            CardinalCurve cc1 = new CardinalCurve(.5f);
            for (int i = 0; i <= 20; i++)
            {
                theta = (theta0 + i * d);
                Point2D pt = new Point2D();
                pt.Y = ptC.Y + (theta * H * .4) / (2 * Math.PI) / 3;
                pt.X = ptC.X + -spiralR * Math.Cos(theta);
                cc1.Add(pt);
            }
            Rendering.DrawGeometryPrimitive(engine, cc1);
        }

        /// <exclude/>
        private void DrawSymbol(IRenderEngine engine)
        {
            Point2D topLeft = new Point2D(),
                  ptP0 = new Point2D(),
                  ptP1 = new Point2D();
            topLeft.Y = BoundingRectangle.Top;
            topLeft.X = BoundingRectangle.Left;

            MeasurementUnit width = new MeasurementUnit();
            width = BoundingRectangle.Width;
            MeasurementUnit height = new MeasurementUnit();
            height = BoundingRectangle.Height;
            ptP1.X = topLeft.X + width; ptP1.Y = topLeft.Y + height;
            ptP0.X = topLeft.X;
            ptP0.Y = topLeft.Y + .9 * height;
            // Base slab: full width, bottom tenth of the height (90% to 100%).
            Rectangle2D rect2 = new Rectangle2D(ptP0.X, ptP0.Y, width, .1 * height);
            Rendering.DrawGeometryPrimitive(engine, rect2);
            // Body from 5% to 95% of the width and 40% to 90% of the height, resting on the slab.
            Rectangle2D rect2_1 = new Rectangle2D(topLeft.X + .05 * width, topLeft.Y + height * .4, width * .9, height * .5);
            Rendering.DrawGeometryPrimitive(engine, rect2_1);
            // Band from 10% to 90% of the width across 30% to 40% of the height.
            Rectangle2D rect2_2 = new Rectangle2D(topLeft.X + .1 * width, topLeft.Y + height * .3, width * .8, height * .1);
            Rendering.DrawGeometryPrimitive(engine, rect2_2);

            // Three joined lines form a sloped roof over 15% to 85% of the width, from 30% of the
            // height to a flat top at 20%.
            Polyspline polyspline1 = new Polyspline();
            ptP1.X = topLeft.X + .15 * width; ptP1.Y = topLeft.Y + height * .3;
            ptP0.X = topLeft.X + .2 * width; ptP0.Y = topLeft.Y + height * .2;
            polyspline1.AddToTail(new Line(ptP1, ptP0));
            ptP1.X = topLeft.X + .2 * width; ptP1.Y = topLeft.Y + height * .2;
            ptP0.X = topLeft.X + .8 * width; ptP0.Y = topLeft.Y + height * .2;
            polyspline1.AddToTail(new Line(ptP1, ptP0));
            ptP1.X = topLeft.X + .8 * width; ptP1.Y = topLeft.Y + height * .2;
            ptP0.X = topLeft.X + .85 * width; ptP0.Y = topLeft.Y + height * .3;
            polyspline1.AddToTail(new Line(ptP1, ptP0));
            Rendering.DrawGeometryPrimitive(engine, polyspline1);

            // Neck (40% to 60% wide, 10% to 20% high) with a wider cap (35% to 65%, top tenth)
            // above the roof.
            Rectangle2D rect2_3 = new Rectangle2D(topLeft.X + .4 * width, topLeft.Y + height * .1, width * .2, height * .1);
            Rendering.DrawGeometryPrimitive(engine, rect2_3);
            Rectangle2D rect2_4 = new Rectangle2D(topLeft.X + .35 * width, topLeft.Y, width * .3, height * .1);
            Rendering.DrawGeometryPrimitive(engine, rect2_4);
            // A small nozzle, a tenth of the width and 5% of the height at 35% down, sits on the
            // right edge for LeftToRight and on the left for RightToLeft; any other value draws
            // none.
            if (DirectionLR == eDirectionLR.LeftToRight)
            {
                Rectangle2D rect2_5 = new Rectangle2D(topLeft.X + .9 * width, topLeft.Y + height * .35, width * .1, height * .05);
                Rendering.DrawGeometryPrimitive(engine, rect2_5);
            }
            else if (DirectionLR == eDirectionLR.RightToLeft)
            {
                Rectangle2D rect2_5 = new Rectangle2D(topLeft.X, topLeft.Y + height * .35, width * .1, height * .05);
                Rendering.DrawGeometryPrimitive(engine, rect2_5);
            }
            return;
        }

        /// <exclude/>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            // Ports are placed as soon as the element joins a document, so they match its current
            // size and direction.
            PositionConnectionPoints();
        }

        /// <exclude/>
        protected override void PositionConnectionPoints()
        {
            // Without an Inlet nothing is positioned, not even an Outlet; in block mode the block
            // layout handles both points.
            if (!ConnectionPoints.Contains("Inlet"))
                return;
            if (DrawAsBlock)
            {
                PositionConnectionPointsDrawAsABlock();
                return;
            }

            Point2D offset = new Point2D();

            if (DirectionLR == eDirectionLR.LeftToRight)
            {
                // Inlet
                if (ConnectionPoints.Contains("Inlet"))
                {
                    // Offsets scale with the bounds: for a 1 × 5 element the inlet gets 0.05 in X
                    // and 1.5 in Y from its Left anchor, matching the 30% height of the band's top
                    // edge.
                    offset.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;
                    offset.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.30;
                    ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Left;
                    ConnectionPoints["Inlet"].Offset = offset;
                }
                // Outlet
                if (ConnectionPoints.Contains("Outlet"))
                {
                    offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                    // X is zero and Y is 12.5% of (Top − Bottom), which is −0.625 for a height of
                    // 5 when Bottom exceeds Top.
                    offset.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.125;
                    ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.Right;
                    ConnectionPoints["Outlet"].Offset = offset;
                }
            }
            else
            {
                // Inlet
                if (ConnectionPoints.Contains("Inlet"))
                {
                    // Mirror of the LeftToRight case: the inlet is anchored Right with its X
                    // offset negated; this branch handles every direction other than LeftToRight.
                    offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;
                    offset.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.30;
                    ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Right;
                    ConnectionPoints["Inlet"].Offset = offset;
                }
                // Outlet
                if (ConnectionPoints.Contains("Outlet"))
                {
                    // The outlet is anchored Left with the same offset as in the LeftToRight case.
                    offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                    offset.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.125;
                    ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.Left;
                    ConnectionPoints["Outlet"].Offset = offset;
                }
            }
        }

        #endregion
    }
}
