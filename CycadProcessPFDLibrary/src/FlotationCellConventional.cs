/*
 * Defines a diagram element for a conventional flotation cell on top of FlotationBase. Its saved
 * data is the base data followed by one version marker. When ElePicture has no image it draws a
 * vector symbol. When it is added to a diagram it sets a default size. It places the Feed,
 * Tailings and Concentrate connection points by flow direction, both when it is added and after
 * every size or position change, so the points follow the shape.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;

namespace CycadProcessPFDLibrary
{
    [CustomElementType("FlotationCellConventional", "Syterix", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    internal class FlotationCellConventional : FlotationBase
    {
        public FlotationCellConventional() : base()
        {
        }

        /// <summary>
        /// Loading constructor: the base reads all stored state from the archive, because this
        /// class keeps no fields of its own.
        /// </summary>
        [Description("Constructor.")]
        protected FlotationCellConventional(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// There are no fields of its own to copy, so cloning is left entirely to the base.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 7);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Mirrors SerializeObjectInfo: the base data is read first, then the version marker.
            archive.ReadVersion(2, 0, 0, 7);
        }

        protected override void DrawShape(IRenderEngine engine)
        {
            // The vector symbol is only a fallback. When ElePicture holds an image, the base
            // drawing is the whole shape.
            base.DrawShape(engine);
            // If no image, draw
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        private void DrawSymbol(IRenderEngine engine)
        {
            // p1 is the top-left corner, p2 the top-right and p3 the bottom-left; every later
            // point is measured from these corners.
            Point2D p1 = new Point2D();
            p1.Y = BoundingRectangle.Top;
            p1.X = BoundingRectangle.Left;

            Point2D p2 = new Point2D();
            p2.Y = BoundingRectangle.Top;
            p2.X = BoundingRectangle.Right;

            Point2D p3 = new Point2D();
            p3.Y = BoundingRectangle.Bottom;
            p3.X = BoundingRectangle.Left;

            MeasurementUnit deviate = new MeasurementUnit(0, MeasurementUnitType.Coordinate);

            // deviate is a third of the width. With a width of 3 it is 1, so the two vertical
            // lines fall at Left + 1 and Left + 2.
            deviate = BoundingRectangle.Width / 3;
            Point2D topPoint = new Point2D();
            Point2D bottomPoint = new Point2D();

            // The rectangle is filled and outlined first, so the lines drawn after it stay visible
            // on top of the fill.
            Rendering.FillRectangle(engine, BoundingRectangle);
            Rendering.DrawRectangle(engine, BoundingRectangle);

            // Draw the mid-line2
            topPoint.X = p1.X + deviate;
            topPoint.Y = p1.Y;
            bottomPoint.X = p3.X + deviate;
            bottomPoint.Y = p3.Y;
            Rendering.DrawLine(engine, topPoint, bottomPoint);

            // Draw the other line
            topPoint.X = p1.X + deviate * 2;
            topPoint.Y = p1.Y;
            bottomPoint.X = p3.X + deviate * 2;
            bottomPoint.Y = p3.Y;
            Rendering.DrawLine(engine, topPoint, bottomPoint);

            // Draw the third cup V
            topPoint.X = p1.X;
            topPoint.Y = p1.Y;
            bottomPoint.X = p3.X + deviate * 2.5;
            bottomPoint.Y = p1.Y + BoundingRectangle.Height / 3;
            Line l3 = new Line(topPoint, bottomPoint);

            // Draw the 4th cup ^
            topPoint.X = p3.X + deviate * 2.5;
            topPoint.Y = p1.Y + BoundingRectangle.Height / 3;
            bottomPoint.X = p2.X;
            bottomPoint.Y = p2.Y;
            Line l4 = new Line(topPoint, bottomPoint);

            // The element's Style is copied, so it stays unchanged while the V gets a medium
            // outline with round joins at its tip. CloseFigure adds the top edge back to the
            // start, and the triangle is filled and then outlined.
            using (Style style = new Style())
            {
                Style.CopyValue(style);
                style.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);
                style.OutlineProperties.JoinStyle = LineJoinStyle.Round;
                engine.Graphics.SetStyle(style);
                Polyspline polyspline = new Polyspline();
                polyspline.AddToTail(l3);
                polyspline.AddToTail(l4);
                polyspline.CloseFigure();
                Rendering.FillGeometryPrimitive(engine, polyspline);
                Rendering.DrawGeometryPrimitive(engine, polyspline);
            }
        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // A size in pixels means the element is new, so it gets the default 2.5 by 1
            // coordinate size. A size that already has a unit, such as one loaded from a file, is
            // kept.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                Size = new Size2D(
                            new MeasurementUnit(2.5, MeasurementUnitType.Coordinate),
                            new MeasurementUnit(1, MeasurementUnitType.Coordinate));
            }
            // Template routing is set before the points are first placed, so connectors attach to
            // the right spots from the start.
            Behavior.ConnectorRouting = ConnectorRouting.TemplateRouting;
            PositionConnectionPoints();

        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            // A size with no unit is given Coordinate units, the same unit as the default size set
            // in OnAddToDiagram.
            if (Size.GetUnitType() == MeasurementUnitType.Undefined)
            {
                Size.SetUnitType(MeasurementUnitType.Coordinate);
            }

            // Recomputed on every change because the Concentrate offset depends on the current
            // width and height.
            PositionConnectionPoints();
        }

        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Adds nothing to the base unit handling.
            base.XmlProcessUnit(node, doc);
        }

        protected override void PositionConnectionPoints()
        {
            // Nothing is placed unless a Feed point exists. Tailings and Concentrate are only
            // handled after this check passes.
            if (ConnectionPoints.Contains("Feed"))
            {
                if (DrawAsBlock)
                {
                    // In block mode, all placement is handed to
                    // PositionConnectionPointsDrawAsABlock.
                    PositionConnectionPointsDrawAsABlock();
                }
                else
                {
                    Point2D pt = new Point2D();
                    MeasurementUnit y = new MeasurementUnit();
                    y = BoundingRectangle.Height;

                    if (DirectionLR == eDirectionLR.LeftToRight)
                    {
                        if (ConnectionPoints.Contains("Feed"))
                        {
                            // Both terms are multiplied by 0.0, so the offset is zero and Feed
                            // sits exactly on its TopLeft anchor. Tailings does the same on
                            // BottomCenter.
                            pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                            pt.Y = y * 0.0;
                            ConnectionPoints["Feed"].PositionType = ElementPointPositionType.TopLeft;
                            ConnectionPoints["Feed"].Offset = pt;
                        }

                        if (ConnectionPoints.Contains("Tailings"))
                        {
                            pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                            pt.Y = y * 0.0;
                            ConnectionPoints["Tailings"].PositionType = ElementPointPositionType.BottomCenter;
                            ConnectionPoints["Tailings"].Offset = pt;
                        }

                        if (ConnectionPoints.Contains("Concentrate"))
                        {
                            // The offset is taken from the TopCenter anchor. With width 3 and
                            // height 1.5, X = 3 × (1 − 2/3) = 1 and Y = −2 × 1.5 / 3 = −1.
                            pt.Y = -2 * y / 3;
                            pt.X = BoundingRectangle.Width * (1 - 2.0 / 3);
                            ConnectionPoints["Concentrate"].PositionType = ElementPointPositionType.TopCenter;
                            ConnectionPoints["Concentrate"].Offset = pt;
                        }
                    }
                    else
                    {
                        // RightToLeft swaps the anchors of Feed and Tailings and moves Concentrate
                        // to BottomCenter with the same offset. For any other direction value, the
                        // points keep their previous placement.
                        if (DirectionLR == eDirectionLR.RightToLeft)
                        {
                            if (ConnectionPoints.Contains("Feed"))
                            {
                                pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                                pt.Y = y * 0.0;
                                ConnectionPoints["Feed"].PositionType = ElementPointPositionType.BottomCenter;
                                ConnectionPoints["Feed"].Offset = pt;
                            }

                            if (ConnectionPoints.Contains("Tailings"))
                            {
                                pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                                pt.Y = y * 0.0;
                                ConnectionPoints["Tailings"].PositionType = ElementPointPositionType.TopLeft;
                                ConnectionPoints["Tailings"].Offset = pt;
                            }

                            if (ConnectionPoints.Contains("Concentrate"))
                            {
                                pt.Y = -2 * y / 3;
                                pt.X = BoundingRectangle.Width * (1 - 2.0 / 3);
                                ConnectionPoints["Concentrate"].PositionType = ElementPointPositionType.BottomCenter;
                                ConnectionPoints["Concentrate"].Offset = pt;
                            }
                        }
                    }
                }
            }
        }
    }
}
