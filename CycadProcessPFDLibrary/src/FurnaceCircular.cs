/*
 * Defines a process flow diagram element that draws its own symbol when no picture is assigned.
 * The symbol is a filled body with straight sides, a straight top and a half-ellipse bottom, with
 * three dark gray bars standing above it. It builds on PyrometBase for drawing, serialization,
 * cloning and connection points, appending a version marker after the base data in both
 * directions. Connection points are repositioned whenever size or position changes or the element
 * is added to a diagram, but only for block drawing with an Inlet point. The default size is a 2
 * by 2 square, reset to 1 by 1 on placement if it is still in pixels.
 */
using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using DorvoTec;
using FarPoint.Win.Spread;

namespace CycadProcessPFDLibrary
{
    [CustomElementType("FurnaceCircular", "Alex", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    class FurnaceCircular : PyrometBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
    {
        /// <summary>
        /// The parameterless default constructor.
        /// </summary>
        public FurnaceCircular() : base()
        {
            // Default size is a 2 by 2 square in English units; OnAddToDiagram replaces it only if
            // the unit type is pixel at that time.
            Size = new Size2D(new MeasurementUnit(2.0, MeasurementUnitType.English),
                new MeasurementUnit(2.0, MeasurementUnitType.English));
        }

        /// <summary>
        /// The serialization constructor.
        /// </summary>
        [Description("Constructor.")]
        protected FurnaceCircular(StructuredDeserializationArchive archive) : base(archive)
        {

        }

        /// <summary>
        /// This method serializes property data members managed by this class and its
        /// base classes.
        /// </summary>
        /// <param name="archive">The output archive.</param>
        [Description("Serializes the object info part for the element.")]

        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Base data is written before the version marker, and DeserializeObjectInfo must read
            // in that same order.
            base.SerializeObjectInfo(archive);

            // Versioned content.
            archive.WriteVersion(2, 0, 0, 7);
        }

        /// <summary>
        /// This method deserializes property data members managed by this class and its
        /// base classes.
        /// </summary>
        /// <param name="archive">The input archive.</param>
        [Description("Deserializes the object info part for the element.")]

        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Mirrors SerializeObjectInfo: base data first, then the version marker with matching
            // numbers.
            base.DeserializeObjectInfo(archive);

            // Versioned content.
            archive.ReadVersion(2, 0, 0, 7);
        }
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // No fields of its own to copy, so cloning is left to the base class.
            base.CloneInternals(shallowCopy, resetNontransferableData);

        }
        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);

            // The symbol is drawn over the base shape only when no picture is set, so a picture
            // replaces it.
            if (ElePicture.Image == null)
                DrawSymbol(engine);
        }
        void DrawSymbol(IRenderEngine engine)
        {
            // Coordinates are fractions of the bounding width w and height h. The body occupies
            // 55% to 100% of the height, with straight sides from 55% to 75% and the elliptical
            // bottom in the last quarter.
            Point2D pt = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit w = BoundingRectangle.Width;
            MeasurementUnit h = BoundingRectangle.Height;
            Point2D pt1 = new Point2D();
            Point2D pt2 = new Point2D();
            Point2D pt3 = new Point2D();
            Point2D pt4 = new Point2D();

            // The arc's ellipse fills the bottom quarter of the bounds. Starting at 180 degrees
            // and sweeping -180 gives half of it, running from its left end to its right end at
            // (w, 0.75h), where line1 begins.
            Arc arc = new Arc(new Rectangle2D(BoundingRectangle.Left, BoundingRectangle.Top + h * 0.75, w, h * 0.25), 180, -180);
            pt1.X = pt.X + w * 1.0;
            pt1.Y = pt.Y + h * 0.75;
            pt2.X = pt.X + w * 1.0;
            pt2.Y = pt.Y + h * 0.55;
            pt3.X = pt.X + w * 0.0;
            pt3.Y = pt.Y + h * 0.55;
            pt4.X = pt.X + w * 0.0;
            pt4.Y = pt.Y + h * 0.75;
            Line line1 = new Line(pt1, pt2);
            Line line2 = new Line(pt2, pt3);
            Line line3 = new Line(pt3, pt4);
            // The arc goes first and the lines after it, so the outline runs along the bottom, up
            // the right side, left along the top and down the left side. CloseFigure then joins
            // the end back to the arc's start, making a closed region that can be filled.
            Polyspline ps = new Polyspline();
            ps.AddToHead(arc);
            ps.AddToTail(line1);
            ps.AddToTail(line2);
            ps.AddToTail(line3);
            ps.CloseFigure();
            Rendering.FillGeometryPrimitive(engine, ps);
            Rendering.DrawGeometryPrimitive(engine, ps);

            // Three bars, each 10% wide and 75% high from the top, placed at 15%, 45% and 75% of
            // the width. Their lower ends at 75% of the height overlap the body's straight
            // section, which starts at 55%.
            Rectangle2D rect1 = new Rectangle2D(BoundingRectangle.Left + w * 0.15,
                  BoundingRectangle.Top, w * 0.1, h * 0.75);
            Rectangle2D rect2 = new Rectangle2D(BoundingRectangle.Left + w * 0.45,
                  BoundingRectangle.Top, w * 0.1, h * 0.75);
            Rectangle2D rect3 = new Rectangle2D(BoundingRectangle.Left + w * 0.75,
                  BoundingRectangle.Top, w * 0.1, h * 0.75);
            // A temporary style is copied from the element's own, with fill and outline set to
            // dark gray, and applied to the graphics for the bars. The body, already drawn, keeps
            // the element's colors, and the using block disposes the style once the bars are
            // drawn.
            using (var ner = new IxdaLio.CycadDOM.Style())
            {
                this.Style.CopyValue(ner);
                ner.FillProperties.Color = Color.DarkGray;
                ner.OutlineProperties.Color = Color.DarkGray;
                engine.Graphics.SetStyle(ner);

                // Bars are drawn after the body, so their lower ends appear in front of its top
                // section.
                Rendering.FillGeometryPrimitive(engine, rect1);
                Rendering.FillGeometryPrimitive(engine, rect2);
                Rendering.FillGeometryPrimitive(engine, rect3);

                Rendering.DrawGeometryPrimitive(engine, rect1);
                Rendering.DrawGeometryPrimitive(engine, rect2);
                Rendering.DrawGeometryPrimitive(engine, rect3);
            }
        }
        protected override void OnSizePositionChanged(EventArgs e)

        {
            base.OnSizePositionChanged(e);

            // A size with undefined units is switched to English before the connection points are
            // placed.
            if (Size.GetUnitType() == MeasurementUnitType.Undefined)
                Size.SetUnitType(MeasurementUnitType.English);

            PositionConnectionPoints();
        }
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Since the base element had a size of 96 by 96 pixels, we can easily test to see
            // if the size has been initialized. Here, we check to see if the measurement
            // unit type is pixel (which means that the width and height measurement units
            // are both pixels).
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
                Size = new Size2D(new MeasurementUnit(1.0, MeasurementUnitType.English),
                    new MeasurementUnit(1.0, MeasurementUnitType.English));

            // Connection points are placed after the size fix-up, so they follow the final size.
            PositionConnectionPoints();

        }

        /// <summary>
        /// Redeclared with new so that it carries its own grid attributes and adds change events
        /// and a redraw around the base setter.
        /// </summary>
        [CycadElementAttribute()]
        [Category("Process Unit"), Description("The equipment number or tag.")]
        public new EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get { return base.EquipmentTagAndPosition; }
            set
            {
                // Reference comparison means re-assigning the same object raises no events.
                // Otherwise the changing event fires before the base value is set, and the redraw
                // and changed event follow.
                if ((object)base.EquipmentTagAndPosition != (object)value)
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
            // Positions are only recomputed when an Inlet point exists and the element is drawn as
            // a block.
            if (ConnectionPoints.Contains("Inlet"))
            {
                if (DrawAsBlock == true)
                {
                    PositionConnectionPointsDrawAsABlock();
                }
            }
        }
    }
}
