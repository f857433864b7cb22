/*
 * A process-flow diagram element that draws its own outline symbol when it has no picture, keeps
 * its size in display units and repositions its connection points. The public constructor sets a
 * default size. A deserializing constructor and the two serialization overrides pair a base call
 * with a version record. DrawShape lets the base draw first and then adds the symbol. Size or
 * position changes and being added to a diagram both end by repositioning connection points, which
 * moves them only in block mode when an "Inlet" point exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary {
    [CustomElementType("FlashSmelter", "Jordan", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    internal class FlashSmelter : PyrometBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic {
        public FlashSmelter() {
            // The default box is 3 wide by 2 high in display units, and every symbol point below
            // is a fraction of this box.
            Size = new Size2D(new MeasurementUnit(3, MeasurementUnitType.display3rd),
                new MeasurementUnit(2d, MeasurementUnitType.display3rd));
        }

        [Description("Constructor.")]
        protected FlashSmelter(StructuredDeserializationArchive archive)
            : base(archive) { }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive) {
            base.SerializeObjectInfo(archive);
            // The version is written after the base data and uses the same numbers that
            // DeserializeObjectInfo reads back, so the two overrides have to change together.
            archive.WriteVersion(2, 0, 0, 7);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive) {
            base.DeserializeObjectInfo(archive);
            archive.ReadVersion(2, 0, 0, 7);
        }

        /// <summary>
        /// Only the base copies anything here, since the class declares no fields of its own.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData) {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        protected override void DrawShape(IRenderEngine engine) {
            base.DrawShape(engine);
            // A set picture replaces the built-in symbol, so the outline is drawn only when no
            // image exists.
            if (ElePicture.Image == null) {
                DrawSymbol(engine);
            }
        }

        private void DrawSymbol(IRenderEngine engine) {
            // Each point is this corner plus a fraction of the width and height; with the default
            // 3 by 2 box, pt3 sits at X = left + 0.7 × 3 = left + 2.1 and Y = top + 0.
            var bb = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit w = BoundingRectangle.Width;
            MeasurementUnit h = BoundingRectangle.Height;
            Point2D ptUpperLeft = new Point2D();
            Point2D ptUpperRight = new Point2D();
            Point2D ptLowerRight = new Point2D();
            Point2D pt1 = new Point2D();
            Point2D pt2 = new Point2D();
            Point2D pt3 = new Point2D();
            Point2D pt4 = new Point2D();
            Point2D pt5 = new Point2D();
            Point2D pt6 = new Point2D();
            Point2D pt7 = new Point2D();
            Point2D pt8 = new Point2D();
            Point2D pt9 = new Point2D();
            Point2D pt10 = new Point2D();
            // Taken in order, the points trace one closed outline. A full-width band spans height
            // fractions 0.75 to 1.0. From the band, one upright spans X 0.7 to 0.95 out to Y
            // fraction 0, and another spans X 0.075 to 0.3 out to Y fraction 0.15.
            ptUpperLeft.X = bb.X + w * 0.000;
            ptUpperLeft.Y = bb.Y + h * 1.000;
            ptUpperRight.X = bb.X + w * 1.000;
            ptUpperRight.Y = bb.Y + h * 1.000;
            ptLowerRight.X = bb.X + w * 1.000;
            ptLowerRight.Y = bb.Y + h * 0.750;
            pt1.X = bb.X + w * 0.950;
            pt1.Y = bb.Y + h * 0.750;
            pt2.X = bb.X + w * 0.950;
            pt2.Y = bb.Y + h * 0.000;
            pt3.X = bb.X + w * 0.700;
            pt3.Y = bb.Y + h * 0.000;
            pt4.X = bb.X + w * 0.700;
            pt4.Y = bb.Y + h * 0.750;
            pt5.X = bb.X + w * 0.300;
            pt5.Y = bb.Y + h * 0.750;
            pt6.X = bb.X + w * 0.300;
            pt6.Y = bb.Y + h * 0.150;
            pt7.X = bb.X + w * 0.075;
            pt7.Y = bb.Y + h * 0.150;
            pt8.X = bb.X + w * 0.075;
            pt8.Y = bb.Y + h * 0.750;
            pt9.X = bb.X + w * 0.000;
            pt9.Y = bb.Y + h * 0.750;
            pt10.X = bb.X + w * 0.000;
            pt10.Y = bb.Y + h * 1.000;
            // Twelve lines join the thirteen points in sequence, and pt10 equals ptUpperLeft, so
            // the chain ends where it began.
            var line1 = new Line(ptUpperLeft, ptUpperRight);
            var line2 = new Line(ptUpperRight, ptLowerRight);
            var line3 = new Line(ptLowerRight, pt1);
            var line4 = new Line(pt1, pt2);
            var line5 = new Line(pt2, pt3);
            var line6 = new Line(pt3, pt4);
            var line7 = new Line(pt4, pt5);
            var line8 = new Line(pt5, pt6);
            var line9 = new Line(pt6, pt7);
            var line10 = new Line(pt7, pt8);
            var line11 = new Line(pt8, pt9);
            var line12 = new Line(pt9, pt10);
            // The first line goes to the head and the rest go to the tail, which keeps the drawing
            // order. CloseFigure then makes the shape a closed figure.
            var polyspline = new Polyspline();
            polyspline.AddToHead(line1);
            polyspline.AddToTail(line2);
            polyspline.AddToTail(line3);
            polyspline.AddToTail(line4);
            polyspline.AddToTail(line5);
            polyspline.AddToTail(line6);
            polyspline.AddToTail(line7);
            polyspline.AddToTail(line8);
            polyspline.AddToTail(line9);
            polyspline.AddToTail(line10);
            polyspline.AddToTail(line11);
            polyspline.AddToTail(line12);
            polyspline.CloseFigure();
            // The outline is filled and stroked with the element's current style before the
            // hatched strip is painted over it.
            Rendering.FillGeometryPrimitive(engine, polyspline);
            Rendering.DrawGeometryPrimitive(engine, polyspline);
            // The strip covers the last eighth of the height at full width; with height 2 it
            // starts at top + 1.75 and is 0.25 high.
            var boundingRect = new Rectangle2D(BoundingRectangle.Left, BoundingRectangle.Top + h * 0.875, w,
                h * 0.125);
            // The temporary style has a transparent outline and a vertical white-to-light-gray
            // hatch, and it is disposed when this block ends.
            using (Style fillStyle = new Style()) {
                fillStyle.OutlineProperties.Color = Color.Transparent;
                fillStyle.FillProperties.Color = Color.White;
                fillStyle.FillProperties.EndColor = Color.LightGray;
                fillStyle.FillProperties.HatchType = HatchType.Vertical;
                engine.Graphics.SetStyle(fillStyle);
                Rendering.FillGeometryPrimitive(engine, boundingRect);
            }
            // The element's own style is set again before the outline is stroked a second time, so
            // the edges show over the hatched strip.
            engine.Graphics.SetStyle(Style);
            Rendering.DrawGeometryPrimitive(engine, polyspline);
        }

        protected override void OnSizePositionChanged(EventArgs e) {
            base.OnSizePositionChanged(e);
            // A size given in meters on the drawing is switched to display units; this happens
            // only after the base has handled the change.
            if (Size.GetUnitType() == MeasurementUnitType.metersOnDrawing) {
                Size.SetUnitType(MeasurementUnitType.display3rd);
            }
            PositionConnectionPoints();
        }

        protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document) {
            base.OnAddToDiagram(document);
            // An element added while its size is still in pixels (not sized yet) gets a 1 by 1
            // display-unit size. This differs from the 3 by 2 size the public constructor sets.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel) {
                Size = new Size2D(new MeasurementUnit(1d, MeasurementUnitType.display3rd),
                    new MeasurementUnit(1d, MeasurementUnitType.display3rd));
            }
            // The connection points are placed after any resize above, so they follow the final
            // size.
            PositionConnectionPoints();
        }

        #region Override Event Handlers

        /// <summary>
        /// The base property is hidden so that a change raises changing and changed events around
        /// the new value and a redraw. Assigning the same value does nothing.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        public new EquipmentTagAndPosition EquipmentTagAndPosition {
            get => base.EquipmentTagAndPosition;
            set {
                if (base.EquipmentTagAndPosition != value) {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition", false);
                    base.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition", false);
                }
            }
        }

        #endregion ends Override Event Handlers

        #region Position Connection Points

        /// <summary>
        /// Points move only when an "Inlet" point exists and the element is drawn as a block;
        /// otherwise they stay where they are.
        /// </summary>
        protected override void PositionConnectionPoints() {
            if (ConnectionPoints.Contains("Inlet")) {
                if (DrawAsBlock) {
                    PositionConnectionPointsDrawAsABlock();
                }
            }
        }

        #endregion ends Position Connection Points
    }
}
