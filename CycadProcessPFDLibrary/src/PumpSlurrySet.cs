/*
 * Draws and lays out a slurry pump symbol for a process flow diagram element, unless the element
 * has a picture. The symbol is a white outlined rectangle that holds two circles with triangles,
 * two connector lines and a small black triangle at one corner. DrawShape chooses between the
 * picture and DrawSymbol, and DrawSymbol scales every shape from the bounding rectangle, using one
 * third of its height as the unit. PositionConnectionPoints places the Inlet, Outlet and Gland
 * Seal Water points at offsets that match that geometry. It runs when the element is added to a
 * diagram and whenever its size or position changes, and it swaps sides with DirectionLR.
 */
using System;
using System.ComponentModel;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

using DorvoTec;
using System.Windows.Forms;
using System.Drawing;

namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// Class implements pump element for the PFD.
    /// </summary>
    [CustomElementType("PumpSlurrySet", "Sam Halden", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    internal class PumpSlurrySet : PumpBase, IProcessUnit
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PumpSlurrySet()
        {
            // Size is 1 by 1 in Standard units; OnAddToDiagram restores this same default when it
            // finds a pixel-based size.
            Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Standard), new MeasurementUnit(1, MeasurementUnitType.Standard)); // default size for the element
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected PumpSlurrySet(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // Written after the base data, so the stream order matches DeserializeObjectInfo,
            // which reads the base data first and then expects this same version stamp.
            archive.WriteVersion(2, 0, 0, 7); // Added symbolic element support
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Must read the same four-part version that SerializeObjectInfo writes, in the same
            // position after the base data.
            archive.ReadVersion(2, 0, 0, 7); // Added symbolic element support
        }

        /// <summary>
        /// Only delegates to the base, so a clone carries exactly what the base copies.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        #region Rendering

        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);

            // A picture assigned to the element replaces the vector symbol; the symbol, and the
            // tag text drawn at its end, appears only when there is no image.
            if (ElePicture.Image == null)
                DrawSymbol(engine);
        }

        void DrawSymbol(IRenderEngine engine)
        {
            Point2D BoundingRectangleTopLeftPoint = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);

            MeasurementUnit vPumpHeight = MeasurementUnit.Empty;
            // The symbol is laid out in three bands of the bounding height; vPumpHeight is one
            // band and also the diameter of each circle. For example, a box 60 wide and 90 tall
            // gives a band of 30, and the examples below use that box with its top-left corner at
            // (0,0).
            vPumpHeight = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 3;

            MeasurementUnit vPumpWidth = MeasurementUnit.Empty;
            vPumpWidth = BoundingRectangle.Right - BoundingRectangle.Left;

            Point2D vP1 = new Point2D();
            Point2D vP2 = new Point2D();
            Point2D vP3 = new Point2D();
            vP1.X = BoundingRectangleTopLeftPoint.X;
            // The top edge of the outline sits half a band down, at y 15 in the example, and spans
            // the full width.
            vP1.Y = BoundingRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            vP2.X = BoundingRectangleTopLeftPoint.X + vPumpWidth;
            vP2.Y = BoundingRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            var vTopHorizontalLine = new Line(vP1, vP2);

            // The lower band starts one band plus five sixths of a band down, at 30 + 25 = 55, so
            // its half-band line lies at y 70; the four lines built here outline the rectangle
            // from y 15 to y 70.
            Point2D vBottomRectangleTopLeftPoint = new Point2D(BoundingRectangleTopLeftPoint.X, BoundingRectangleTopLeftPoint.Y + vPumpHeight + (vPumpHeight * 5 / 6));
            vP1.X = vBottomRectangleTopLeftPoint.X + vPumpWidth;
            vP1.Y = vBottomRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            vP2.X = vBottomRectangleTopLeftPoint.X;
            vP2.Y = vBottomRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            var vBottomHorizontalLine = new Line(vP1, vP2);

            vP1.X = BoundingRectangleTopLeftPoint.X;
            vP1.Y = BoundingRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            vP2.X = BoundingRectangleTopLeftPoint.X;
            vP2.Y = vBottomRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            // Both vertical lines are built from the bottom edge to the top edge.
            var vLeftVerticalLine = new Line(vP2, vP1);

            vP1.X = BoundingRectangleTopLeftPoint.X + vPumpWidth;
            vP1.Y = BoundingRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            vP2.X = BoundingRectangleTopLeftPoint.X + vPumpWidth;
            vP2.Y = vBottomRectangleTopLeftPoint.Y + (vPumpHeight / 2);

            var vRightVerticalLine = new Line(vP2, vP1);

            Polyspline vPumpClosedSpline = new Polyspline();
            vPumpClosedSpline.AddToTail(vTopHorizontalLine);
            vPumpClosedSpline.AddToTail(vBottomHorizontalLine);
            vPumpClosedSpline.AddToTail(vLeftVerticalLine);
            vPumpClosedSpline.AddToTail(vRightVerticalLine);
            // Closed so it can be filled; it is filled white and outlined before any other part,
            // so the later shapes are painted on top of it.
            vPumpClosedSpline.CloseFigure();

            //Style
            using (Style gStyle = new Style())
            {
                Style.CopyValue(gStyle);
                // The "vineta" is always filled with white.
                using (Style gStyleFill = new Style())
                {
                    Style.CopyValue(gStyleFill);
                    // The outline is a fixed 0.3 mm whatever the element style says, and the fill
                    // is forced to white whatever the element's own fill colour is.
                    MeasurementUnit vOutlineWeight = new MeasurementUnit(0.3, MeasurementUnitType.Milli);
                    gStyleFill.OutlineProperties.Weight = new LineWeight(vOutlineWeight);
                    gStyleFill.FillProperties.Color = System.Drawing.Color.White;

                    engine.Graphics.SetStyle(gStyleFill);
                    // Fill comes before the outline so the stroke is not painted over.
                    Rendering.FillGeometryPrimitive(engine, vPumpClosedSpline);
                    Rendering.DrawGeometryPrimitive(engine, vPumpClosedSpline);
                }
                // Defining the "shaft" points.
                MeasurementUnit vSaftLengthUnit = new MeasurementUnit(8.0 / 3.0, MeasurementUnitType.Pixels);
                // The shaft triangle has a fixed size that does not scale with the element. Its
                // length is 8/3 pixels and its half base is 2/3, a quarter of the length.
                MeasurementUnit vSaftWidthUnit = new MeasurementUnit(vSaftLengthUnit.Value / 4, MeasurementUnitType.Pixels);
                var vShaftClosedSpline = new Polyspline();
                Point2D vPB2 = new Point2D();
                Point2D vPB3 = new Point2D();
                Line vShaftLineRightUpper = null;
                Line vShaftLineRightLower = null;
                Line vShaftLineLeftLower = null;

                if (DirectionLR == eDirectionLR.LeftToRight)
                {
                    // Left to right, the shaft hangs from the bottom line's end point; that line
                    // was built ending at its left end, (0,70) in the example. The triangle runs
                    // down to (-2/3, 72.67), across to (2/3, 72.67) and back up, so its base is
                    // 4/3 pixels wide.
                    vPB2 = vBottomHorizontalLine.EndPoint;
                    vPB3.X = vPB2.X - vSaftWidthUnit;
                    vPB3.Y = vPB2.Y + vSaftLengthUnit;
                    vShaftLineRightUpper = new Line(vPB2, vPB3);

                    // vPB2 is moved rather than replaced, so it now holds the third corner, while
                    // the closing line returns to the original end point.
                    vPB2.X = vPB2.X + vSaftWidthUnit;
                    vPB2.Y = vPB2.Y + vSaftLengthUnit;
                    vShaftLineRightLower = new Line(vPB3, vPB2);

                    vShaftLineLeftLower = new Line(vPB2, vBottomHorizontalLine.EndPoint);

                    vShaftClosedSpline.AddToTail(vShaftLineRightUpper);
                    vShaftClosedSpline.AddToTail(vShaftLineRightLower);
                    vShaftClosedSpline.AddToTail(vShaftLineLeftLower);
                    vShaftClosedSpline.CloseFigure();

                }
                else
                {
                    // Starts from the right vertical line's end point rather than the bottom
                    // line's, so in this direction the shaft sits at a different corner, with the
                    // same triangle shape.
                    vPB2 = vRightVerticalLine.EndPoint;
                    vPB3.X = vPB2.X - vSaftWidthUnit;
                    vPB3.Y = vPB2.Y + vSaftLengthUnit;
                    vShaftLineRightUpper = new Line(vPB2, vPB3);

                    vPB2.X = vPB2.X + vSaftWidthUnit;
                    vPB2.Y = vPB2.Y + vSaftLengthUnit;
                    vShaftLineRightLower = new Line(vPB3, vPB2);

                    vShaftLineLeftLower = new Line(vPB2, vRightVerticalLine.EndPoint);

                    vShaftClosedSpline.AddToTail(vShaftLineRightUpper);
                    vShaftClosedSpline.AddToTail(vShaftLineRightLower);
                    vShaftClosedSpline.AddToTail(vShaftLineLeftLower);
                    vShaftClosedSpline.CloseFigure();
                }
                // This style is an unmodified copy of the element style, so the triangles and
                // filled circles in this block use the element's own outline and fill.
                using (Style gStyleFill = new Style())
                {
                    Style.CopyValue(gStyleFill);
                    engine.Graphics.SetStyle(gStyleFill);

                    // Upper triangle: the apex is on the centre line one sixth of a band down, and
                    // the base is one sixth of a band below the first band and one band wide. In
                    // the example the corners are (30,5), (15,35) and (45,35).
                    vP1.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2);
                    vP1.Y = BoundingRectangleTopLeftPoint.Y + ((vPumpHeight / 2) / 3);

                    vP2.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2) - (vPumpHeight / 2);
                    vP2.Y = (BoundingRectangleTopLeftPoint.Y + vPumpHeight) + vPumpHeight / 6;

                    vP3.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2) + (vPumpHeight / 2);
                    vP3.Y = (BoundingRectangleTopLeftPoint.Y + vPumpHeight) + vPumpHeight / 6;

                    Line v1 = new Line(vP1, vP2);
                    Line v2 = new Line(vP2, vP3);
                    Line v3 = new Line(vP3, vP1);

                    Polyspline v4 = new Polyspline();
                    v4.AddToTail(v1);
                    v4.AddToTail(v2);
                    v4.AddToTail(v3);
                    v4.CloseFigure();

                    // Drawn as an outline only; the circle filled next covers the part inside it,
                    // hiding the apex and leaving the base corners showing below the circle.
                    Rendering.DrawGeometryPrimitive(engine, v4);

                    // The circle's square is one band on each side, centred across the width and
                    // touching the top of the box: (15,0) to (45,30) in the example.
                    Rectangle2D vUpperCircle = new Rectangle2D((BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2) - (vPumpHeight / 2)), BoundingRectangleTopLeftPoint.Y, vPumpHeight, vPumpHeight);
                    Arc vUpperSmallCircle = new Arc(vUpperCircle, 0.0f, 360.0f);

                    Polyspline vUpperPolyCircle = new Polyspline();
                    vUpperPolyCircle.AddToTail(vUpperSmallCircle);
                    Rendering.FillGeometryPrimitive(engine, vUpperPolyCircle);
                    Rendering.DrawGeometryPrimitive(engine, vUpperPolyCircle);

                    vP1.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2);
                    // The lower triangle and circle repeat the same shapes from the lower band's
                    // top at y 55. The apex is (30,60), the base corners are (15,90) and (45,90),
                    // and the circle's square runs from (15,55) to (45,85), so the base lands on
                    // the bottom of the box.
                    vP1.Y = vBottomRectangleTopLeftPoint.Y + ((vPumpHeight / 2) / 3);

                    vP2.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2) - (vPumpHeight / 2);
                    vP2.Y = (vBottomRectangleTopLeftPoint.Y + vPumpHeight) + vPumpHeight / 6;

                    vP3.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2) + (vPumpHeight / 2);
                    vP3.Y = (vBottomRectangleTopLeftPoint.Y + vPumpHeight) + vPumpHeight / 6;

                    v1 = new Line(vP1, vP2);
                    v2 = new Line(vP2, vP3);
                    v3 = new Line(vP3, vP1);

                    var v6 = new Polyspline();
                    v6.AddToTail(v1);
                    v6.AddToTail(v2);
                    v6.AddToTail(v3);
                    v6.CloseFigure();

                    Rendering.DrawGeometryPrimitive(engine, v6);

                    Rectangle2D vLowerCircle = new Rectangle2D((BoundingRectangleTopLeftPoint.X + (vPumpWidth / 2) - (vPumpHeight / 2)), vBottomRectangleTopLeftPoint.Y, vPumpHeight, vPumpHeight);
                    Arc vLowerSmallCircle = new Arc(vLowerCircle, 0.0f, 360.0f);

                    Polyspline vLowerPolyCircle = new Polyspline();
                    vLowerPolyCircle.AddToTail(vLowerSmallCircle);
                    Rendering.FillGeometryPrimitive(engine, vLowerPolyCircle);
                    Rendering.DrawGeometryPrimitive(engine, vLowerPolyCircle);

                    // Draw the "vineta" side to mark it as a pump.
                    using (Style gStyleBlue = new Style())
                    {
                        Style.CopyValue(gStyleBlue);
                        MeasurementUnit vOutlineWeight = new MeasurementUnit(0.3, MeasurementUnitType.Milli);
                        gStyleBlue.OutlineProperties.Weight = new LineWeight(vOutlineWeight);
                        gStyleBlue.FillProperties.Color = System.Drawing.Color.White;
                        engine.Graphics.SetStyle(gStyleBlue);

                        // The first connector goes from the upper circle's centre to one sixth of
                        // the width across and half a band lower, then straight down three bands
                        // from the top, to the box's bottom: (30,15), (10,30), (10,90) in the
                        // example.
                        vP1 = vUpperCircle.Center;
                        vP2.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 6);
                        vP2.Y = vP1.Y + (vPumpHeight / 2);
                        vTopHorizontalLine = new Line(vP1, vP2);

                        vP3.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 6);
                        vP3.Y = BoundingRectangleTopLeftPoint.Y + (vPumpHeight * 3);
                        vBottomHorizontalLine = new Line(vP2, vP3);

                        Polyspline vVineta = new Polyspline();
                        vVineta.AddToTail(vTopHorizontalLine);
                        vVineta.AddToTail(vBottomHorizontalLine);

                        Rendering.DrawGeometryPrimitive(engine, vVineta);

                        // The second connector runs from the lower circle's centre, (30,70), to
                        // the same vertical at (10,85); the x of one sixth of the width matches
                        // the Gland Seal Water offset in PositionConnectionPoints.
                        vP1 = vLowerCircle.Center;
                        vP2.X = BoundingRectangleTopLeftPoint.X + (vPumpWidth / 6);
                        vP2.Y = vP1.Y + (vPumpHeight / 2);
                        Rendering.DrawLine(engine, vP1, vP2);
                    }
                }

                using (Style gStyleFill = new Style())
                {
                    // The shaft is filled black and drawn last among the shapes, so it lies over
                    // the white rectangle; its outline starts from the element's outline
                    // properties, with a flat end cap and medium weight.
                    gStyleFill.FillProperties.Color = System.Drawing.Color.Black;
                    gStyleFill.OutlineProperties = Style.OutlineProperties;
                    gStyleFill.OutlineProperties.EndCap = LineCap.Flat;
                    gStyleFill.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);
                    engine.Graphics.SetStyle(gStyleFill);
                    Rendering.FillGeometryPrimitive(engine, vShaftClosedSpline);
                    Rendering.DrawGeometryPrimitive(engine, vShaftClosedSpline);
                }
            }
            // The tag text is drawn after the whole symbol so the shapes do not cover it; it is
            // drawn only on this path, because DrawShape skips DrawSymbol when a picture is set.
            DrawTagText(engine);
        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            // Connection points are positioned before the size check, so they reflect the size the
            // element arrived with.
            PositionConnectionPoints();
            // A pixel-based size is replaced with the 1 by 1 Standard default that the constructor
            // sets.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
                Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Standard), new MeasurementUnit(1, MeasurementUnitType.Standard));
            // Gland Seal Water is added once; a pump restored with it keeps its own.
            // PositionConnectionPoints skips it until it is present.
            if (this.glandsealwater != null && !ConnectionPoints.Contains("Gland Seal Water"))
            {
                ConnectionPoints.Add(this.glandsealwater);
            }
        }

        #endregion

        #region Persistent Properties

        /// <summary>
        /// Gets/Sets the equipment number or tag.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        public new EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get
            {
                return base.EquipmentTagAndPosition;
            }

            set
            {
                // The equality check stops unchanged assignments from raising events or forcing a
                // redraw.
                if (base.EquipmentTagAndPosition != value)
                {
                    // The changing event fires before the assignment, so listeners still see the
                    // old tag. Invalidate is needed because DrawSymbol paints the tag text, and it
                    // runs before the changed event fires.
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");
                    base.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }

        #endregion

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            // A size with no unit is given Standard units before the connection points are
            // recomputed from the bounding rectangle.
            if (Size.GetUnitType() == MeasurementUnitType.Empty)
                Size.SetUnitType(MeasurementUnitType.Standard);
            PositionConnectionPoints();
        }

        protected override void PositionConnectionPoints()
        {
            // Nothing moves unless an Inlet point exists, and when DrawAsBlock is true the block
            // layout replaces this one entirely.
            if (ConnectionPoints.Contains("Inlet"))
            {
                if (DrawAsBlock == true)
                {
                    PositionConnectionPointsDrawAsABlock();
                    return;
                }
                MeasurementUnit vhdistance = MeasurementUnit.Empty;
                MeasurementUnit vwdistance = MeasurementUnit.Empty;
                Point2D v1 = new Point2D();
                // vhdistance is Top minus Bottom, which is negative when the box extends downward,
                // so -vhdistance/2 is half a band. For a box 90 tall, vhdistance is -30 and the
                // offset y is 15, the height of the symbol's top edge in DrawSymbol. The Left
                // minus Left and Top minus Top terms are both zero.
                vhdistance = (BoundingRectangle.Top - BoundingRectangle.Bottom) / 3;
                vwdistance = BoundingRectangle.Left - BoundingRectangle.Right;

                //LeftPoint of the DrawSymbol.
                v1.X = BoundingRectangle.Left - BoundingRectangle.Left;
                v1.Y = (-vhdistance / 2) + (BoundingRectangle.Top - BoundingRectangle.Top);

                if (DirectionLR == eDirectionLR.LeftToRight)
                {
                    // Left to right, the Inlet goes on the left side and the Outlet on the right,
                    // both with the same half-band offset, so they meet the ends of the top edge.
                    if (this.ConnectionPoints.Contains("Inlet"))
                    {
                        ((ElementPoint)(ConnectionPoints["Inlet"])).PositionType = ElementPointPositionType.Left;
                        ((ElementPoint)(ConnectionPoints["Inlet"])).Offset = v1;
                    }

                    //Right point of the DrawSymbol.
                    v1.X = BoundingRectangle.Right - BoundingRectangle.Right;
                    v1.Y = (-vhdistance / 2) + (BoundingRectangle.Top - BoundingRectangle.Top);
                    if (this.ConnectionPoints.Contains("Outlet"))
                    {
                        ((ElementPoint)(ConnectionPoints["Outlet"])).PositionType = ElementPointPositionType.Right;
                        ((ElementPoint)(ConnectionPoints["Outlet"])).Offset = v1;
                    }
                    // Move Gland Seal Water over the micro-trol, to give more space for the DTs.
                    v1.X = (-vwdistance / 6) + (BoundingRectangle.Left - BoundingRectangle.Left);
                    v1.Y = (BoundingRectangle.Bottom - BoundingRectangle.Bottom);
                    // The offset set just above is a sixth of the width, because vwdistance is
                    // Left minus Right: 10 for a box 60 wide, the x of the vertical connector in
                    // DrawSymbol. Its y part is zero.
                    if (this.ConnectionPoints.Contains("Gland Seal Water"))
                    {
                        ((ElementPoint)(ConnectionPoints["Gland Seal Water"])).PositionType = ElementPointPositionType.MiddleDown0;
                        ((ElementPoint)(ConnectionPoints["Gland Seal Water"])).Offset = v1;
                    }
                }

                else
                {
                    // Right to left swaps the sides: the Inlet goes right and the Outlet left,
                    // reusing the offset computed before the branch.
                    if (this.ConnectionPoints.Contains("Inlet"))
                    {
                        ((ElementPoint)(ConnectionPoints["Inlet"])).PositionType = ElementPointPositionType.Right;
                        ((ElementPoint)(ConnectionPoints["Inlet"])).Offset = v1;
                    }
                    
                    v1.X = BoundingRectangle.Right - BoundingRectangle.Right;
                    v1.Y = (-vhdistance / 2) + (BoundingRectangle.Top - BoundingRectangle.Top);
                    if (this.ConnectionPoints.Contains("Outlet"))
                    {
                        ((ElementPoint)(ConnectionPoints["Outlet"])).PositionType = ElementPointPositionType.Left;
                        ((ElementPoint)(ConnectionPoints["Outlet"])).Offset = v1;
                    }
                    // Move Gland Seal Water over the micro-trol, to give more space for the DTs.
                    v1.X = (-vwdistance / 6) + (BoundingRectangle.Left - BoundingRectangle.Left);
                    v1.Y = (BoundingRectangle.Bottom - BoundingRectangle.Bottom);
                    // Gland Seal Water gets the same position in both directions, since its offset
                    // does not depend on DirectionLR.
                    if (this.ConnectionPoints.Contains("Gland Seal Water"))
                    {
                        ((ElementPoint)(ConnectionPoints["Gland Seal Water"])).PositionType = ElementPointPositionType.MiddleDown0;
                        ((ElementPoint)(ConnectionPoints["Gland Seal Water"])).Offset = v1;
                    }
                }
            }
        }
    }
}
