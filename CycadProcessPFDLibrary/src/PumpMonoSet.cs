/*
 * Draws a pump symbol with two stacked, identical stages inside the element's bounding rectangle,
 * and keeps the element's inlet and outlet connection points on the sides that match its flow
 * direction. Every drawn coordinate is derived from BoundingRectangle and DirectionLR, and each
 * drawing stage sets its own Style copy on the render engine before drawing. When the direction
 * flag is not left-to-right, the connector lines and arrowheads are mirrored, while the stage
 * rectangles and wavy lines keep the same positions. Size changes, moves and being added to a
 * diagram all end in PositionConnectionPoints. Serialization writes and reads this type's version
 * after the base object info, in the same order on both sides.
 */
using System;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

using DorvoTec;
using System.ComponentModel;

namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// The attribute registers this class as a custom element type with the three strings given.
    /// The type converter makes property grids treat it like the library's other element types.
    /// </summary>
    [CustomElementTypeAttribute("PumpMonoSet", "Rowan", "PFD Library"), TypeConverter(typeof(CycadElementTypeConverter))]
    class PumpMonoSet : PumpBase, IProcessUnit
    {
        #region Constructors and initializers
        /// <summary>
        /// Constructor
        /// </summary>
        public PumpMonoSet()
        {
            // The default is 1 × 1 in linear units. That is below the 1.5 height threshold in
            // DrawSymbol, so the two small downward arrowheads stay hidden until the element is
            // enlarged.
            Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Linear), new MeasurementUnit(1, MeasurementUnitType.Linear));

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="archive">Archive</param>
        [Description("Constructor.")]
        protected PumpMonoSet(StructuredDeserializationArchive archive) : base(archive)
        {
        }

        /// <summary>
        /// Called when the serialization framework wants to know what version of this object that 
        /// is being serialized out.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base object info is written first and this type's version after it.
            // DeserializeObjectInfo reads the two parts in that same order, so any reordering must
            // be made on both sides.
            base.SerializeObjectInfo(archive);
            // These four numbers must stay identical to the ones passed to ReadVersion in
            // DeserializeObjectInfo, or the write and read sides no longer agree.
            archive.WriteVersion(2, 0, 0, 7);

        }

        /// <summary>
        /// Called when the serialization framework starts to read in a new version of this object.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base info is read before this type's version, mirroring the write order in
            // SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);
            // These values must match the WriteVersion call in SerializeObjectInfo; change both
            // together.
            archive.ReadVersion(2, 0, 0, 7);
        }


        /// <summary>
        /// Called for an object to internally clone any child objects.
        /// </summary>
        /// <param name="shallowCopy">The shallow copy.</param>
        /// <param name="resetNontransferableData">If <see langword="true"/>, indicating that data flagged as nontransferrable
        /// should be reset in the clone; if <see langword="false"/>, nontransferrable data should be cloned.</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            //called to clone an object
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }
        #endregion

        #region Drawing an element
        /// <summary>
        /// The base drawing runs first. The vector symbol is drawn only when ElePicture has no
        /// image, so any assigned image suppresses the whole symbol, including the tag text that
        /// DrawSymbol draws at its end.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        /// <summary>
        /// Every stage is placed from BoundingRectangle. The height is split into two equal bands
        /// with a gap of one tenth of the height between them. The width is split into a central
        /// pump area of 70 % with 15 % on each side. Drawing order is: white background, bracket
        /// lines on the inlet side, lines to a top corner with an arrowhead, optional downward
        /// arrowheads, the stage rectangles, the wavy lines, and finally the tag text, so later
        /// items paint over earlier ones.
        /// </summary>
        protected void DrawSymbol(IRenderEngine engine)
        {
            // Each stage copies the element's Style into a fresh Style and changes only the copy,
            // so colour or weight changes never alter the element's own style. The using block
            // disposes the copy when the stage ends.
            using (Style clonedStyle = new Style())
            {
                Style.CopyValue(clonedStyle);
                clonedStyle.FillProperties.Color = System.Drawing.Color.White;
                engine.Graphics.SetStyle(clonedStyle);
                // Filling the whole bounds white gives the symbol an opaque background, so nothing
                // behind the element shows through gaps in the line work.
                Rendering.FillRectangle(engine, BoundingRectangle);
            }

            // In left-to-right mode the bracket lines sit on the left and the corner lines and
            // arrowhead on the right. The else branch mirrors only these lines.
            if (DirectionLR == eDirectionLR.LeftToRight)
            {
                Point2D firstPoint = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
                MeasurementUnit originalPumpHeight = BoundingRectangle.Bottom - BoundingRectangle.Top;
                // Worked example for a 1 × 1 box, reused in the comments below: gap 0.1, each band
                // pumpHeight (1 − 0.1) / 2 = 0.45, pumpWidth 0.7, side margin
                // leftParallelLinesWidth (1 − 0.7) / 2 = 0.15.
                MeasurementUnit divergencePointsSpaceInOriginalPumpHeight = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 10;
                MeasurementUnit pumpHeight = originalPumpHeight - divergencePointsSpaceInOriginalPumpHeight;
                // pumpHeight is the height of one band. The upper band spans top to top + 0.45,
                // and the lower band starts at top + gap + pumpHeight = 0.55 and ends at 1.0.
                pumpHeight = pumpHeight / 2;
                MeasurementUnit originalPumpWidth = BoundingRectangle.Right - BoundingRectangle.Left;
                MeasurementUnit pumpWidth = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.7f;
                MeasurementUnit leftParallelLinesWidth = (BoundingRectangle.Right - BoundingRectangle.Left - pumpWidth) / 2;

                // pt1 and pt2 are scratch points reused for every line. Point2D is a struct, since
                // its fields are set on these unassigned locals, so each Line gets its own copy
                // and rewriting pt1 or pt2 later leaves earlier lines unchanged.
                Point2D pt1, pt2;
                // The single Polyspline is refilled for several separate strokes. RemoveAll
                // between draws stops a new stroke from being joined to the end of the previous
                // one.
                Polyspline box = new Polyspline();

                using (Style clonedStyle = new Style())
                {
                    Style.CopyValue(clonedStyle);

                    // The connector strokes use weight 0.3, lighter than the 0.5 used later for
                    // the wavy lines.
                    MeasurementUnit weight = new MeasurementUnit(0.3, MeasurementUnitType.Thermal);
                    clonedStyle.OutlineProperties.Weight = new LineWeight(weight);
                    clonedStyle.FillProperties.Color = System.Drawing.Color.White;
                    engine.Graphics.SetStyle(clonedStyle);

                    pt1.X = firstPoint.X;
                    pt1.Y = firstPoint.Y;
                    // The upper stroke turns down at 1.5 margins from the left edge, 1.5 × 0.15 =
                    // 0.225, which falls inside the rectangle span of 0.15 to 0.85.
                    pt2.X = firstPoint.X + leftParallelLinesWidth * 3 / 2;
                    pt2.Y = firstPoint.Y;

                    Line linetopleft = new Line(pt1, pt2);

                    pt1.X = firstPoint.X + leftParallelLinesWidth * 3 / 2;
                    // It drops half a band, 0.45 × 0.5 = 0.225, which is exactly the top edge of
                    // the upper rectangle drawn later.
                    pt1.Y = firstPoint.Y + pumpHeight * 0.5;

                    Line breakl1 = new Line(pt2, pt1);

                    pt1.X = firstPoint.X;
                    pt1.Y = firstPoint.Y;
                    pt2.X = firstPoint.X;
                    // The left edge runs from the top corner down to the start of the lower band,
                    // 0.1 + 0.45 = 0.55.
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight;

                    Line lineboxleft = new Line(pt1, pt2);

                    pt1.X = firstPoint.X;
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight;
                    pt2.X = firstPoint.X + leftParallelLinesWidth * 3 / 2;
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight;

                    Line lineboxbottomleft = new Line(pt1, pt2);

                    pt1.X = pt2.X;
                    pt1.Y = pt2.Y;
                    pt2.X = firstPoint.X + leftParallelLinesWidth * 3 / 2;
                    // The second stroke drops to 0.55 + 0.225 = 0.775, the top edge of the lower
                    // rectangle.
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight * 0.5;

                    Line breakl2 = new Line(pt1, pt2);

                    // The upper stroke is drawn alone first. Drawing it with the lower one in a
                    // single polyline would add a segment from its end (0.225, 0.225) back to (0,
                    // 0).
                    box.AddToTail(linetopleft);
                    box.AddToTail(breakl1);

                    Rendering.DrawGeometryPrimitive(engine, box);

                    box.RemoveAll();

                    box.AddToTail(lineboxleft);
                    box.AddToTail(lineboxbottomleft);
                    box.AddToTail(breakl2);
                    Rendering.DrawGeometryPrimitive(engine, box);

                    box.RemoveAll();

                    // This line starts at the right edge of the pump area, 0.15 + 0.7 = 0.85,
                    // three quarters down the upper band (0.3375), and runs to the right side of
                    // the bounds.
                    pt1.X = firstPoint.X + pumpWidth + leftParallelLinesWidth;
                    pt1.Y = firstPoint.Y + pumpHeight * 0.75;
                    pt2.X = firstPoint.X + originalPumpWidth;
                    pt2.Y = firstPoint.Y + pumpHeight * 0.75;

                    Line tophorizontallinewithslash = new Line(pt1, pt2);

                    pt1.X = pt2.X;
                    pt1.Y = pt2.Y;
                    pt2.X = firstPoint.X + originalPumpWidth;
                    // It then rises along the right edge to the top-right corner of the bounds.
                    pt2.Y = firstPoint.Y;

                    Line tophorizontallinewithslashbottomright = new Line(pt1, pt2);

                    box.AddToTail(tophorizontallinewithslash);
                    box.AddToTail(tophorizontallinewithslashbottomright);

                    Rendering.DrawGeometryPrimitive(engine, box);

                    box.RemoveAll();

                    pt1.X = firstPoint.X + pumpWidth + leftParallelLinesWidth;
                    // The lower stage repeats this at 0.55 + 0.3375 = 0.8875 and also rises to the
                    // top-right corner, overlapping the upper line along the right edge.
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight * 0.75;
                    pt2.X = firstPoint.X + originalPumpWidth;
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight * 0.75;

                    Line lowerhorizontallinewithslash = new Line(pt1, pt2);

                    pt1.X = pt2.X;
                    pt1.Y = pt2.Y;
                    pt2.X = firstPoint.X + originalPumpWidth;
                    pt2.Y = firstPoint.Y;

                    Line lowerhorizontallinewithslashbottomright = new Line(pt1, pt2);

                    box.AddToTail(lowerhorizontallinewithslash);
                    box.AddToTail(lowerhorizontallinewithslashbottomright);

                    // box is left filled after this draw but is not used again in this branch.
                    Rendering.DrawGeometryPrimitive(engine, box);

                    // The arrow head has a fixed size in pixels, not a share of the
                    // bounds. It is 8/3 tall and 8/3 ÷ 4 = 2/3 wide on each side of the apex, so
                    // it does not grow with the element.
                    MeasurementUnit circleheight = new MeasurementUnit(8.0 / 3, MeasurementUnitType.Pixels);
                    MeasurementUnit circlewidth = new MeasurementUnit(circleheight.Value / 4, MeasurementUnitType.Pixels);

                    Polyspline linearrow = new Polyspline();

                    Point2D ptarrowshaft;
                    ptarrowshaft = new Point2D();
                    Point2D ptarrowpoints = new Point2D();

                    Line linearrowshaftleft = null;
                    Line linearrowshaftright = null;
                    Line linearrowconnector = null;

                    // The arrowhead apex is the end of the lower rising line, which is the
                    // top-right corner. Both base corners lie circleheight below it and
                    // circlewidth to either side, so the head points up at the corner.
                    ptarrowshaft = lowerhorizontallinewithslashbottomright.EndPoint;
                    ptarrowpoints.X = ptarrowshaft.X - circlewidth;
                    ptarrowpoints.Y = ptarrowshaft.Y + circleheight;

                    linearrowshaftleft = new Line(ptarrowshaft, ptarrowpoints);

                    // Moving ptarrowshaft to the right base corner does not disturb the line's
                    // endpoint, because EndPoint returned a struct copy. This is why the next Line
                    // reads EndPoint again to get the apex back.
                    ptarrowshaft.X = ptarrowshaft.X + circlewidth;
                    ptarrowshaft.Y = ptarrowshaft.Y + circleheight;

                    linearrowconnector = new Line(ptarrowpoints, ptarrowshaft);

                    linearrowshaftright = new Line(ptarrowshaft, lowerhorizontallinewithslashbottomright.EndPoint);

                    linearrow.AddToTail(linearrowshaftleft);
                    linearrow.AddToTail(linearrowconnector);
                    linearrow.AddToTail(linearrowshaftright);
                    // Closing the figure turns the three segments into a triangle, so
                    // FillGeometryPrimitive has a closed area to fill.
                    linearrow.CloseFigure();

                    // Arrowheads use a fresh Style instead of a copy: a black fill, the element's
                    // outline properties, a flat end cap and a medium weight.
                    using (Style outlineStyle = new Style())
                    {
                        outlineStyle.FillProperties.Color = System.Drawing.Color.Black;
                        outlineStyle.OutlineProperties = Style.OutlineProperties;
                        outlineStyle.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.Flat;
                        outlineStyle.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);

                        engine.Graphics.SetStyle(outlineStyle);

                        // The fill comes before the outline, so the outline stays visible on the
                        // triangle's edge.
                        Rendering.FillGeometryPrimitive(engine, linearrow);
                        Rendering.DrawGeometryPrimitive(engine, linearrow);
                    }

                    // The threshold is in linear units. A height of 1.4 skips both downward
                    // arrowheads, and 1.5 or more draws them. The default 1 × 1 size never shows
                    // them.
                    MeasurementUnit ignoretoheight = new MeasurementUnit(1.5, MeasurementUnitType.Linear);

                    if (BoundingRectangle.Height >= ignoretoheight)
                    {
                        Polyspline backarrowdown = new Polyspline();

                        // The apex is the bottom of the upper bracket stroke, (0.225, 0.225) in
                        // the example. The base is circleheight above it, so this head points down
                        // onto the top of the upper rectangle.
                        ptarrowshaft = breakl1.EndPoint;
                        ptarrowpoints.X = ptarrowshaft.X - circlewidth;
                        ptarrowpoints.Y = ptarrowshaft.Y - circleheight;
                        linearrowshaftleft = new Line(ptarrowshaft, ptarrowpoints);

                        ptarrowshaft.X = ptarrowshaft.X + circlewidth;
                        ptarrowshaft.Y = ptarrowshaft.Y - circleheight;

                        linearrowconnector = new Line(ptarrowpoints, ptarrowshaft);

                        linearrowshaftright = new Line(ptarrowshaft, breakl1.EndPoint);

                        backarrowdown.AddToTail(linearrowshaftleft);
                        backarrowdown.AddToTail(linearrowconnector);
                        backarrowdown.AddToTail(linearrowshaftright);
                        backarrowdown.CloseFigure();

                        using (Style outlineStyle = new Style())
                        {
                            outlineStyle.FillProperties.Color = System.Drawing.Color.Black;
                            outlineStyle.OutlineProperties = Style.OutlineProperties;
                            outlineStyle.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.Flat;
                            outlineStyle.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);

                            engine.Graphics.SetStyle(outlineStyle);

                            Rendering.FillGeometryPrimitive(engine, backarrowdown);
                            Rendering.DrawGeometryPrimitive(engine, backarrowdown);
                        }

                        Polyspline forwardarrowd = new Polyspline();

                        // This does the same at the end of the lower stroke, (0.225, 0.775),
                        // pointing down onto the lower rectangle.
                        ptarrowshaft = breakl2.EndPoint;
                        ptarrowpoints.X = ptarrowshaft.X - circlewidth;
                        ptarrowpoints.Y = ptarrowshaft.Y - circleheight;
                        linearrowshaftleft = new Line(ptarrowshaft, ptarrowpoints);

                        ptarrowshaft.X = ptarrowshaft.X + circlewidth;
                        ptarrowshaft.Y = ptarrowshaft.Y - circleheight;
                        linearrowconnector = new Line(ptarrowpoints, ptarrowshaft);

                        linearrowshaftright = new Line(ptarrowshaft, breakl2.EndPoint);

                        forwardarrowd.AddToTail(linearrowshaftleft);
                        forwardarrowd.AddToTail(linearrowconnector);
                        forwardarrowd.AddToTail(linearrowshaftright);
                        forwardarrowd.CloseFigure();

                        using (Style outlineStyle = new Style())
                        {
                            outlineStyle.FillProperties.Color = System.Drawing.Color.Black;
                            outlineStyle.OutlineProperties = Style.OutlineProperties;
                            outlineStyle.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.Flat;
                            outlineStyle.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);

                            engine.Graphics.SetStyle(outlineStyle);

                            Rendering.FillGeometryPrimitive(engine, forwardarrowd);
                            Rendering.DrawGeometryPrimitive(engine, forwardarrowd);
                        }
                    }
                }

                // The rectangles use an unmodified copy of the element's style, so they take its
                // normal outline.
                using (Style clonedStyle = new Style())
                {
                    Style.CopyValue(clonedStyle);
                    engine.Graphics.SetStyle(clonedStyle);

                    pt1.X = firstPoint.X + leftParallelLinesWidth;
                    pt1.Y = firstPoint.Y + pumpHeight / 2;
                    // In the example the upper rectangle is at x 0.15 and y 0.225, 0.7 wide and
                    // 0.225 tall. Its bottom is at 0.45, the end of the upper band, so it fills
                    // the lower half of that band.
                    Rectangle2D pumpAreaup = new Rectangle2D(pt1.X, pt1.Y, pumpWidth, pumpHeight / 2);

                    Rendering.DrawRectangle(engine, pumpAreaup);

                    // The lower rectangle starts at 0.55 + 0.225 = 0.775 and ends at 1.0, the
                    // bottom of the bounds.
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight / 2;
                    Rectangle2D pumpAreadown = new Rectangle2D(pt1.X, pt1.Y, pumpWidth, pumpHeight / 2);

                    Rendering.DrawRectangle(engine, pumpAreadown);
                }

                using (Style clonedStyle = new Style())
                {
                    Style.CopyValue(clonedStyle);

                    // The wavy lines use weight 0.5, heavier than the 0.3 connector strokes.
                    MeasurementUnit weight = new MeasurementUnit(0.5, MeasurementUnitType.Thermal);
                    clonedStyle.OutlineProperties.Weight = new LineWeight(weight);
                    clonedStyle.FillProperties.Color = System.Drawing.Color.White;
                    engine.Graphics.SetStyle(clonedStyle);

                    Polyspline ellipses = new Polyspline();

                    Arc subarc1;
                    Arc subarc2;

                    MeasurementUnit wellipse;
                    MeasurementUnit hellipse;
                    MeasurementUnit hellipseup;

                    // wellipse is the left inset of the wave, 1.2 × 0.15 = 0.18. hellipseup sets
                    // the wave's total horizontal span, 0.9 × 0.7 = 0.63.
                    wellipse = leftParallelLinesWidth * 1.2;
                    hellipseup = pumpWidth * 0.9;

                    // hellipse = 0.75 × 0.45 = 0.3375. Each arc box is half of this tall, 0.16875.
                    hellipse = pumpHeight * 0.75;

                    pt1.X = firstPoint.X + wellipse;
                    // The arcs' box top is at 0.16875 + 0.084375 = 0.253125 and its bottom at
                    // 0.421875, both inside the rectangle's 0.225 to 0.45.
                    pt1.Y = firstPoint.Y + hellipse / 2 + hellipse * 0.25;

                    // Four arcs are placed side by side, each a quarter of the span wide (0.1575).
                    // They share a start angle but alternate sweeps of +180 and −180, so
                    // neighbouring halves bulge to opposite sides and form one wave from x 0.18 to
                    // 0.81.
                    subarc1 = new Arc(new Rectangle2D(pt1.X, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);

                    subarc2 = new Arc(new Rectangle2D(pt1.X + hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);

                    subarc1 = new Arc(new Rectangle2D(pt1.X + 2 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);

                    subarc2 = new Arc(new Rectangle2D(pt1.X + 3 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);

                    Rendering.DrawGeometryPrimitive(engine, ellipses);

                    // Clearing the spline keeps the lower wave from being joined to the end of the
                    // upper one.
                    ellipses.RemoveAll();

                    pt1.X = firstPoint.X + wellipse;
                    // The lower wave uses the same offsets moved down by gap plus one band, 0.55 +
                    // 0.253125.
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + hellipse / 2 + hellipse * 0.25;

                    subarc1 = new Arc(new Rectangle2D(pt1.X, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);
                    subarc2 = new Arc(new Rectangle2D(pt1.X + hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);
                    subarc1 = new Arc(new Rectangle2D(pt1.X + 2 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);
                    subarc2 = new Arc(new Rectangle2D(pt1.X + 3 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);

                    Rendering.DrawGeometryPrimitive(engine, ellipses);
                }
            }
            else
            {
                // The sizing here matches the left-to-right branch exactly. Only the bracket
                // strokes, corner lines and arrowheads are mirrored about the vertical centre.
                Point2D firstPoint = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
                MeasurementUnit originalPumpHeight = BoundingRectangle.Bottom - BoundingRectangle.Top;
                MeasurementUnit divergencePointsSpaceInOriginalPumpHeight = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 10;
                MeasurementUnit pumpHeight = originalPumpHeight - divergencePointsSpaceInOriginalPumpHeight;
                pumpHeight = pumpHeight / 2;
                MeasurementUnit originalPumpWidth = BoundingRectangle.Right - BoundingRectangle.Left;
                MeasurementUnit pumpWidth = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.7f;
                MeasurementUnit leftParallelLinesWidth = (BoundingRectangle.Right - BoundingRectangle.Left - pumpWidth) / 2;

                Point2D pt1, pt2;
                Polyspline box = new Polyspline();

                using (Style clonedStyle = new Style())
                {
                    Style.CopyValue(clonedStyle);

                    MeasurementUnit weight = new MeasurementUnit(0.3, MeasurementUnitType.Thermal);
                    clonedStyle.OutlineProperties.Weight = new LineWeight(weight);
                    clonedStyle.FillProperties.Color = System.Drawing.Color.White;
                    engine.Graphics.SetStyle(clonedStyle);

                    pt1.X = firstPoint.X + originalPumpWidth;
                    pt1.Y = firstPoint.Y;
                    // Mirrored, the upper stroke starts at the top-right corner (1, 0) and turns
                    // down at 1 − 0.225 = 0.775.
                    pt2.X = firstPoint.X + originalPumpWidth - leftParallelLinesWidth * 3 / 2;
                    pt2.Y = firstPoint.Y;

                    Line line_origin_to_topleft = new Line(pt1, pt2);

                    pt1.X = firstPoint.X + originalPumpWidth - leftParallelLinesWidth * 3 / 2;
                    pt1.Y = firstPoint.Y + pumpHeight * 0.5;

                    Line line_mid_topleft_to_mid_lefttop = new Line(pt2, pt1);

                    pt1.X = firstPoint.X + originalPumpWidth;
                    pt1.Y = firstPoint.Y;
                    pt2.X = firstPoint.X + originalPumpWidth;
                    // The right edge runs down to the start of the lower band at 0.55, then the
                    // lower stroke turns in at 0.775 and drops to 0.775.
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight;

                    Line line_origin_to_upleft = new Line(pt1, pt2);

                    pt1.X = firstPoint.X + originalPumpWidth;
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight;
                    pt2.X = firstPoint.X + originalPumpWidth - leftParallelLinesWidth * 3 / 2;
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight;

                    Line line_upleft_to_downleft = new Line(pt1, pt2);

                    pt1.X = pt2.X;
                    pt1.Y = pt2.Y;
                    pt2.X = firstPoint.X + originalPumpWidth - leftParallelLinesWidth * 3 / 2;
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight * 0.5;

                    Line line_downleft_to_mid_leftdown = new Line(pt1, pt2);

                    box.AddToTail(line_origin_to_topleft);
                    box.AddToTail(line_mid_topleft_to_mid_lefttop);

                    Rendering.DrawGeometryPrimitive(engine, box);

                    box.RemoveAll();

                    box.AddToTail(line_origin_to_upleft);
                    box.AddToTail(line_upleft_to_downleft);
                    box.AddToTail(line_downleft_to_mid_leftdown);
                    Rendering.DrawGeometryPrimitive(engine, box);

                    box.RemoveAll();

                    // The corner lines start at the left edge of the pump area (0.15) and run to
                    // the left side of the bounds. Both then rise to the top-left corner.
                    pt1.X = firstPoint.X + leftParallelLinesWidth;
                    pt1.Y = firstPoint.Y + pumpHeight * 0.75;
                    pt2.X = firstPoint.X;
                    pt2.Y = firstPoint.Y + pumpHeight * 0.75;

                    Line line_top_horizontal_with_slash = new Line(pt1, pt2);

                    pt1.X = pt2.X;
                    pt1.Y = pt2.Y;
                    pt2.X = firstPoint.X;
                    pt2.Y = firstPoint.Y;

                    Line line_top_horizontal_with_slash_bottomright = new Line(pt1, pt2);

                    box.AddToTail(line_top_horizontal_with_slash);
                    box.AddToTail(line_top_horizontal_with_slash_bottomright);

                    Rendering.DrawGeometryPrimitive(engine, box);

                    box.RemoveAll();

                    pt1.X = firstPoint.X + leftParallelLinesWidth;
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight * 0.75;
                    pt2.X = firstPoint.X;
                    pt2.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight * 0.75;

                    Line line_lower_horizontal_with_slash = new Line(pt1, pt2);

                    pt1.X = pt2.X;
                    pt1.Y = pt2.Y;
                    pt2.X = firstPoint.X;
                    pt2.Y = firstPoint.Y;

                    Line line_lower_horizontal_with_slash_bottom_right = new Line(pt1, pt2);

                    box.AddToTail(line_lower_horizontal_with_slash);
                    box.AddToTail(line_lower_horizontal_with_slash_bottom_right);

                    Rendering.DrawGeometryPrimitive(engine, box);

                    MeasurementUnit circleheight = new MeasurementUnit(8.0 / 3, MeasurementUnitType.Pixels);
                    MeasurementUnit circlewidth = new MeasurementUnit(circleheight.Value / 4, MeasurementUnitType.Pixels);

                    Polyspline linearrow = new Polyspline();

                    Point2D ptarrowshaft;
                    ptarrowshaft = new Point2D();
                    Point2D ptarrowpoints = new Point2D();

                    Line linearrowshaftleft = null;
                    Line linearrowshaftright = null;
                    Line linearrowconnector = null;

                    // The arrowhead apex is the top-left corner. Its base offsets are the same as
                    // in the other branch, because the head is symmetric about its apex.
                    ptarrowshaft = line_lower_horizontal_with_slash_bottom_right.EndPoint;
                    ptarrowpoints.X = ptarrowshaft.X - circlewidth;
                    ptarrowpoints.Y = ptarrowshaft.Y + circleheight;

                    linearrowshaftleft = new Line(ptarrowshaft, ptarrowpoints);

                    ptarrowshaft.X = ptarrowshaft.X + circlewidth;
                    ptarrowshaft.Y = ptarrowshaft.Y + circleheight;

                    linearrowconnector = new Line(ptarrowpoints, ptarrowshaft);

                    linearrowshaftright = new Line(ptarrowshaft, line_lower_horizontal_with_slash_bottom_right.EndPoint);

                    linearrow.AddToTail(linearrowshaftleft);
                    linearrow.AddToTail(linearrowconnector);
                    linearrow.AddToTail(linearrowshaftright);
                    linearrow.CloseFigure();

                    using (Style outlineStyle = new Style())
                    {
                        outlineStyle.FillProperties.Color = System.Drawing.Color.Black;
                        outlineStyle.OutlineProperties = Style.OutlineProperties;
                        outlineStyle.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.Flat;
                        outlineStyle.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);

                        engine.Graphics.SetStyle(outlineStyle);

                        Rendering.FillGeometryPrimitive(engine, linearrow);
                        Rendering.DrawGeometryPrimitive(engine, linearrow);
                    }

                    // The same 1.5 linear height threshold gates the downward arrowheads here.
                    MeasurementUnit ignoretoheight = new MeasurementUnit(1.5, MeasurementUnitType.Linear);

                    if (BoundingRectangle.Height >= ignoretoheight)
                    {
                        Polyspline backarrowd = new Polyspline();

                        // The apex is the bottom of the mirrored upper stroke, (0.775, 0.225),
                        // pointing down onto the upper rectangle.
                        ptarrowshaft = line_mid_topleft_to_mid_lefttop.EndPoint;
                        ptarrowpoints.X = ptarrowshaft.X - circlewidth;
                        ptarrowpoints.Y = ptarrowshaft.Y - circleheight;
                        linearrowshaftleft = new Line(ptarrowshaft, ptarrowpoints);

                        ptarrowshaft.X = ptarrowshaft.X + circlewidth;
                        ptarrowshaft.Y = ptarrowshaft.Y - circleheight;

                        linearrowconnector = new Line(ptarrowpoints, ptarrowshaft);

                        linearrowshaftright = new Line(ptarrowshaft, line_mid_topleft_to_mid_lefttop.EndPoint);

                        backarrowd.AddToTail(linearrowshaftleft);
                        backarrowd.AddToTail(linearrowconnector);
                        backarrowd.AddToTail(linearrowshaftright);
                        backarrowd.CloseFigure();

                        using (Style outlineStyle = new Style())
                        {
                            outlineStyle.FillProperties.Color = System.Drawing.Color.Black;
                            outlineStyle.OutlineProperties = Style.OutlineProperties;
                            outlineStyle.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.Flat;
                            outlineStyle.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);

                            engine.Graphics.SetStyle(outlineStyle);

                            Rendering.FillGeometryPrimitive(engine, backarrowd);
                            Rendering.DrawGeometryPrimitive(engine, backarrowd);
                        }

                        Polyspline forwardarrowd = new Polyspline();

                        // This does the same at the mirrored lower stroke end, (0.775, 0.775).
                        ptarrowshaft = line_downleft_to_mid_leftdown.EndPoint;
                        ptarrowpoints.X = ptarrowshaft.X - circlewidth;
                        ptarrowpoints.Y = ptarrowshaft.Y - circleheight;
                        linearrowshaftleft = new Line(ptarrowshaft, ptarrowpoints);

                        ptarrowshaft.X = ptarrowshaft.X + circlewidth;
                        ptarrowshaft.Y = ptarrowshaft.Y - circleheight;
                        linearrowconnector = new Line(ptarrowpoints, ptarrowshaft);

                        linearrowshaftright = new Line(ptarrowshaft, line_downleft_to_mid_leftdown.EndPoint);

                        forwardarrowd.AddToTail(linearrowshaftleft);
                        forwardarrowd.AddToTail(linearrowconnector);
                        forwardarrowd.AddToTail(linearrowshaftright);
                        forwardarrowd.CloseFigure();

                        using (Style outlineStyle = new Style())
                        {
                            outlineStyle.FillProperties.Color = System.Drawing.Color.Black;
                            outlineStyle.OutlineProperties = Style.OutlineProperties;
                            outlineStyle.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.Flat;
                            outlineStyle.OutlineProperties.Weight = new LineWeight(LineWeightType.Medium);

                            engine.Graphics.SetStyle(outlineStyle);

                            Rendering.FillGeometryPrimitive(engine, forwardarrowd);
                            Rendering.DrawGeometryPrimitive(engine, forwardarrowd);
                        }
                    }
                }

                // The rectangles use the same left-based positions as the other branch. They span
                // 0.15 to 0.85, centred in the bounds, so mirroring would not move them.
                using (Style clonedStyle = new Style())
                {
                    Style.CopyValue(clonedStyle);
                    engine.Graphics.SetStyle(clonedStyle);

                    pt1.X = firstPoint.X + leftParallelLinesWidth;
                    pt1.Y = firstPoint.Y + pumpHeight / 2;
                    Rectangle2D pump_areaup = new Rectangle2D(pt1.X, pt1.Y, pumpWidth, pumpHeight / 2);

                    Rendering.DrawRectangle(engine, pump_areaup);

                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + pumpHeight / 2;
                    Rectangle2D pump_areadown = new Rectangle2D(pt1.X, pt1.Y, pumpWidth, pumpHeight / 2);

                    Rendering.DrawRectangle(engine, pump_areadown);
                }

                using (Style clonedStyle = new Style())
                {
                    Style.CopyValue(clonedStyle);

                    MeasurementUnit weight = new MeasurementUnit(0.5, MeasurementUnitType.Thermal);
                    clonedStyle.OutlineProperties.Weight = new LineWeight(weight);
                    clonedStyle.FillProperties.Color = System.Drawing.Color.White;
                    engine.Graphics.SetStyle(clonedStyle);

                    Polyspline ellipses = new Polyspline();

                    Arc subarc1;
                    Arc subarc2;

                    MeasurementUnit wellipse;
                    MeasurementUnit hellipse;
                    MeasurementUnit hellipseup;

                    // The wave keeps the same left-based positions as the other branch, x 0.18 to
                    // 0.81; it is not mirrored.
                    wellipse = leftParallelLinesWidth * 1.2;
                    hellipseup = pumpWidth * 0.9;

                    hellipse = pumpHeight * 0.75;

                    pt1.X = firstPoint.X + wellipse;
                    pt1.Y = firstPoint.Y + hellipse / 2 + hellipse * 0.25;

                    subarc1 = new Arc(new Rectangle2D(pt1.X, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);

                    subarc2 = new Arc(new Rectangle2D(pt1.X + hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);

                    subarc1 = new Arc(new Rectangle2D(pt1.X + 2 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);

                    subarc2 = new Arc(new Rectangle2D(pt1.X + 3 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);

                    Rendering.DrawGeometryPrimitive(engine, ellipses);

                    ellipses.RemoveAll();

                    pt1.X = firstPoint.X + wellipse;
                    pt1.Y = firstPoint.Y + divergencePointsSpaceInOriginalPumpHeight + pumpHeight + hellipse / 2 + hellipse * 0.25;

                    subarc1 = new Arc(new Rectangle2D(pt1.X, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);
                    subarc2 = new Arc(new Rectangle2D(pt1.X + hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);
                    subarc1 = new Arc(new Rectangle2D(pt1.X + 2 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, 180);
                    ellipses.AddToTail(subarc1);
                    subarc2 = new Arc(new Rectangle2D(pt1.X + 3 * hellipseup / 4, pt1.Y, hellipseup / 4, hellipse / 2), 180, -180);
                    ellipses.AddToTail(subarc2);

                    Rendering.DrawGeometryPrimitive(engine, ellipses);
                }
            }

            // The tag text is drawn last so it sits on top of the symbol.
            DrawTagText(engine);
        }
        #endregion

        #region Events
        /// <summary>
        /// The base handler runs first. A size whose unit type is Any is then fixed to linear units
        /// before the connection points are re-placed, so the points follow every move or resize.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            if (Size.GetUnitType() == MeasurementUnitType.Any)
            {
                Size.SetUnitType(MeasurementUnitType.Linear);
            }
            PositionConnectionPoints();
        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            // Connection points are placed from the current bounds before any size still in pixels (not sized yet) is
            // replaced by the 1 × 1 default.
            PositionConnectionPoints();

            // Once the element is in a diagram, a size still measured in pixels is replaced by the
            // 1 × 1 linear default that the constructor also uses.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                this.Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Linear), new MeasurementUnit(1, MeasurementUnitType.Linear));
            }
        }
        #endregion

        #region IProcessUnit properties
        /// <summary>
        /// The equipment number or tag.
        /// </summary>
        [Category("Process Unit"), Description("The equipment number or tag.")]
        [CycadElement]
        public new EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get
            {
                return base.EquipmentTagAndPosition;
            }
            set
            {
                // Assigning a value equal to the current one by != raises no events and causes no
                // redraw.
                if (base.EquipmentTagAndPosition != value)
                {
                    // Changing is raised before the assignment and changed after it, so handlers
                    // see the old value in the first event and the new value in the second.
                    base.RaisePropertyChangingEvent("EquipmentTagAndPosition", false);
                    base.EquipmentTagAndPosition = value;
                    // Invalidate requests a redraw so the tag text drawn by DrawSymbol shows the
                    // new value.
                    Invalidate();
                    base.RaisePropertyChangedEvent("EquipmentTagAndPosition", false);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called to position all default connection points based on the position of the element.
        /// </summary>
        protected override void PositionConnectionPoints()
        {
            // Nothing is positioned unless an "Inlet" point exists. An element with only an
            // "Outlet" keeps that point wherever it already was.
            if (ConnectionPoints.Contains("Inlet"))
            {
                if (DrawAsBlock)
                {
                    // In block mode all placement is handed to
                    // PositionConnectionPointsDrawAsABlock, and the direction flag below is not
                    // consulted.
                    PositionConnectionPointsDrawAsABlock();
                }
                else
                {
                    Point2D offset = new Point2D();
                    // Each difference subtracts a value from itself, so the offset is zero in both
                    // axes and the points sit exactly at the side positions set below.
                    offset.X = BoundingRectangle.Left - BoundingRectangle.Left;
                    offset.Y = BoundingRectangle.Top - BoundingRectangle.Top;

                    //Direction
                    if (DirectionLR == eDirectionLR.LeftToRight)
                    {
                        // Left-to-right puts the inlet on the left side, matching the bracket
                        // lines drawn on the left in DrawSymbol.
                        if (ConnectionPoints.Contains("Inlet"))
                        {
                            ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Left;
                            ConnectionPoints["Inlet"].Offset = offset;
                        }

                        // The outlet is optional. If it is absent, only the inlet is placed.
                        if (ConnectionPoints.Contains("Outlet"))
                        {
                            ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.Right;
                            ConnectionPoints["Outlet"].Offset = offset;
                        }
                    }
                    else
                    {
                        // Right-to-left swaps the sides, so the inlet goes on the right where the
                        // mirrored bracket lines are drawn.
                        if (ConnectionPoints.Contains("Inlet"))
                        {
                            ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Right;
                            ConnectionPoints["Inlet"].Offset = offset;
                        }

                        if (ConnectionPoints.Contains("Outlet"))
                        {
                            // The outlet moves to the left, on the same side as the mirrored
                            // corner lines and arrowhead.
                            ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.Left;
                            ConnectionPoints["Outlet"].Offset = offset;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
