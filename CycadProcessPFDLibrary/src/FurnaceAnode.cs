/*
 * Defines a process flow diagram element that draws its own symbol when no picture is assigned: a
 * wide body rectangle, a full-height strip on the left, two thin posts, and fifteen short tick
 * lines across the right post. It builds on PyrometBase, which supplies drawing, serialization,
 * cloning and connection points. The overrides here write or read a version marker after the base
 * data, and draw the symbol after the base shape. They also reposition connection points whenever
 * size or position changes or the element is added to a diagram.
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
    [CustomElementType("FurnaceAnode", "Alex", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    class FurnaceAnode : PyrometBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
    {
        /// <summary>
        /// The parameterless default constructor.
        /// </summary>
        public FurnaceAnode() : base()
        {
            // Default size is 2 wide by 1.25 high in English units; OnAddToDiagram replaces it
            // with 1 by 1 only if the unit type is pixel at that time.
            Size = new Size2D(new MeasurementUnit(2.0, MeasurementUnitType.English),
                new MeasurementUnit(1.25, MeasurementUnitType.English));
        }

        /// <summary>
        /// The serialization constructor.
        /// </summary>
        [Description("Constructor.")]
        protected FurnaceAnode(StructuredDeserializationArchive archive) : base(archive)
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
            // Base data is written first and the version marker after it; DeserializeObjectInfo
            // reads in the same order, so the two methods must change together.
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
            // Mirrors SerializeObjectInfo: base data first, then the version marker with the same
            // numbers.
            base.DeserializeObjectInfo(archive);

            // Versioned content.
            archive.ReadVersion(2, 0, 0, 7);
        }
        /// <summary>
        /// There are no fields of its own to copy, so cloning relies entirely on the base class.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

        }
        protected override void DrawShape(IRenderEngine engine)
        {
            // The base shape is drawn first, and the built-in symbol is drawn over it only when no
            // picture is set, so an assigned picture replaces the symbol.
            base.DrawShape(engine);

            if (ElePicture.Image == null)
                DrawSymbol(engine);
        }
        void DrawSymbol(IRenderEngine engine)
        {
            // All coordinates are fractions of the bounding width w and height h, so the symbol
            // scales with the element. For the default 2 by 1.25 size, rect2 starts 0.3125 below
            // the top and is 0.875 high, ending 0.0625 above the bottom.
            Point2D pt = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit w = BoundingRectangle.Width;
            MeasurementUnit h = BoundingRectangle.Height;
            Point2D pt1 = new Point2D();
            Point2D pt2 = new Point2D();
            Rectangle2D rect1 = new Rectangle2D(BoundingRectangle.Left,
                  BoundingRectangle.Top, w * 0.15, h);
            Rectangle2D rect2 = new Rectangle2D(BoundingRectangle.Left,
                  BoundingRectangle.Top + h * 0.25, w, h * 0.7);
            // rect3 and rect4 are posts 5% wide and 75% high, starting at 22.5% of the height.
            // rect3 spans 95% to 100% of the width, and rect4 spans 15% to 20%, just right of
            // rect1.
            Rectangle2D rect3 = new Rectangle2D(BoundingRectangle.Left + w * 0.95,
                  BoundingRectangle.Top + h * 0.225, w * 0.05, h * 0.75);
            Rectangle2D rect4 = new Rectangle2D(BoundingRectangle.Left + w * 0.15,
                  BoundingRectangle.Top + h * 0.225, w * 0.05, h * 0.75);

            // Drawing order sets the overlap: the body rect2 goes first, so the posts and the left
            // strip drawn after it appear in front of it.
            Rendering.FillGeometryPrimitive(engine, rect2);
            Rendering.DrawGeometryPrimitive(engine, rect2);

            Rendering.FillGeometryPrimitive(engine, rect3);
            Rendering.DrawGeometryPrimitive(engine, rect3);

            Rendering.FillGeometryPrimitive(engine, rect4);
            Rendering.DrawGeometryPrimitive(engine, rect4);

            Rendering.FillGeometryPrimitive(engine, rect1);
            Rendering.DrawGeometryPrimitive(engine, rect1);

            // Ticks span rect3 from 95% to 100% of the width. They start at 22.5% of the height
            // and step by 0.75h/15 = 0.05h, so the last one (i = 14) sits at 92.5%, above rect3's
            // bottom edge at 97.5%.
            for (int i = 0; i < 15; i++)
            {
                pt1.X = pt.X + 0.95 * w;
                pt1.Y = pt.Y + h * 0.225 + (double)i * h * 0.75 / 15;
                pt2.X = pt.X + w;
                pt2.Y = pt1.Y;
                Line line1 = new Line(pt1, pt2);
                Rendering.DrawGeometryPrimitive(engine, line1);
            }

        }
        protected override void OnSizePositionChanged(EventArgs e)

        {
            base.OnSizePositionChanged(e);

            // A size with undefined units is switched to English before the connection points are
            // placed, so later layout works in a known unit.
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
        /// Redeclares the base property with new so that it carries its own grid attributes and
        /// wraps the base setter with change events and a redraw.
        /// </summary>
        [CycadElementAttribute()]
        [Category("Process Unit"), Description("The equipment number or tag.")]
        public new EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get { return base.EquipmentTagAndPosition; }
            set
            {
                // Compares references, not values. Assigning the same object does nothing and
                // raises no events; the changing event fires before the base value changes, and
                // the redraw and changed event follow.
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
            // a block; otherwise they are left unchanged.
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
