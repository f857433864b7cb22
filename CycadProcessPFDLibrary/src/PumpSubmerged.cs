/*
 * Defines a submerged pump element for a process flow diagram, built on PumpBase, with a default
 * size of 1.0 by 1.5 in English units. Serialization appends a version stamp after the base data,
 * and deserialization reads it back in the same order. DrawShape lets the base draw first and then
 * adds a vector symbol only when the element has no picture image. After the element joins a
 * diagram, and after every size or position change, the Inlet and Outlet connection points are
 * placed relative to the drawn housing and motor, which depends on the flow direction.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Style = IxdaLio.CycadDOM.Style;

namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// This is a custom element type that is based on PumpBase.
    /// </summary>
    [CustomElementType("PumpSubmerged", "Sam Rivers", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class PumpSubmerged : PumpBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PumpSubmerged()
        {
            // Default width 1.0 and height 1.5 in English units; OnAddToDiagram resets a
            // pixel-sized element to these same values, so the two places must stay in step.
            Size = new Size2D(new MeasurementUnit(1.0, MeasurementUnitType.English), new MeasurementUnit(1.5, MeasurementUnitType.English));
        }
        
        #region Serialization
        
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected PumpSubmerged(StructuredDeserializationArchive archive)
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
            // The version is written after the base data, and DeserializeObjectInfo reads the same
            // four numbers at the same point, so the two methods must change together.
            archive.WriteVersion(2, 0, 0, 7);
            
        }
        
        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Mirrors SerializeObjectInfo: base data first, then the version that was written
            // last.
            archive.ReadVersion(2, 0, 0, 7);
        }
        
        #endregion
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // Only defers to the base, because this class adds no fields of its own to copy.
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);
            
            // The vector symbol is drawn only when ElePicture holds no image; base.DrawShape runs
            // in both cases.
            if(ElePicture.Image == null)
                DrawSymbol(engine);
        }
        
        /// <summary>
        /// Builds the symbol from the current bounding rectangle: a housing measured in fifteenths
        /// of the width, and a rounded motor whose height is 15% of the element height. For a 1.0
        /// by 1.5 element, one fifteenth is about 0.067, so the housing is 0.4 wide and about 0.43
        /// tall, and the motor is 0.225 tall.
        /// </summary>
        private void DrawSymbol(IRenderEngine engine)
        {
            MeasurementUnit height = new MeasurementUnit();
            height = BoundingRectangle.Height;
            MeasurementUnit width = new MeasurementUnit();
            width = BoundingRectangle.Width;
            Point2D northWest = new Point2D();
            northWest.Y = BoundingRectangle.Top;
            northWest.X = BoundingRectangle.Left;
            Point2D northEast = new Point2D();
            northEast.Y = BoundingRectangle.Top;
            northEast.X = BoundingRectangle.Right;
            Point2D southWest = new Point2D();
            southWest.Y = BoundingRectangle.Bottom;
            southWest.X = BoundingRectangle.Left;
            Point2D southEast = new Point2D();
            southEast.Y = BoundingRectangle.Bottom;
            southEast.X = BoundingRectangle.Right;
            Point2D northCenter = new Point2D();
            northCenter.X = BoundingRectangle.Center.X;
            northCenter.Y = BoundingRectangle.Top;
            Point2D point1 = new Point2D();
            Point2D point2 = new Point2D();
            MeasurementUnit factor = new MeasurementUnit();
            Rectangle2D pump;
            Rectangle2D impeller;
            Line line;
            Line line1;
            Arc arc;
            Arc arc1;
            Polyspline polyspline;

            // The thin-outline style applies to the housing, dividers and shaft; the local style
            // object is disposed when this block ends, before the motor is drawn.
            using (var style = new Style())
            {
                var outlineWeight = new MeasurementUnit(0.5, MeasurementUnitType.Ten_Thousanths_of_an_Inch);

                Style.CopyValue(style);
                // The weight is set on the local style before SetStyle hands it to the engine.
                style.OutlineProperties.Weight = new LineWeight(outlineWeight);
                engine.Graphics.SetStyle(style);               
                
                //Pump housing
                MeasurementUnit num = new MeasurementUnit();
                // num and factor both hold one fifteenth of the width. The housing spans three
                // units on each side of the centre and is 6.5 units tall, so its size scales with
                // width only.
                num = BoundingRectangle.Width / 15;
                factor = BoundingRectangle.Width / 15;
                MeasurementUnit top = northCenter.Y;
                point1.X = northCenter.X - 3 * factor;
                point1.Y = top;
                point2.X = northCenter.X + 3 * factor;
                point2.Y = top;
                // Top edge of the housing, six units wide.
                Line line2 = new Line(point1, point2);
                
                point1.X = northCenter.X + 3 * factor;
                point1.Y = top;
                point2.X = northCenter.X + 3 * factor;
                point2.Y = top + 5 * num;
                // Right wall, running straight down five units.
                Line line3 = new Line(point1, point2);
                
                point1.X = northCenter.X + 3 * factor;
                point1.Y = top + 5 * num;
                point2.X = northCenter.X + 2 * factor;
                point2.Y = top + 6.5 * num;
                // Tapers in by one unit over the last 1.5 units, which bevels the bottom corner.
                Line line4 = new Line(point1, point2);
                
                point1.X = northCenter.X + 2 * factor;
                point1.Y = top + 6.5 * num;
                point2.X = northCenter.X - 2 * factor;
                point2.Y = top + 6.5 * num;
                Line line5 = new Line(point1, point2);
                
                point1.X = northCenter.X - 2 * factor;
                point1.Y = top + 6.5 * num;
                point2.X = northCenter.X - 3 * factor;
                point2.Y = top + 5 * num;
                Line line6 = new Line(point1, point2);
                
                point1.X = northCenter.X - 3 * factor;
                point1.Y = top + 5 * num;
                point2.X = northCenter.X - 3 * factor;
                point2.Y = top;
                Line line7 = new Line(point1, point2);
                
                // The six edges are chained head to tail, and CloseFigure with line7 returns to
                // the start point. The shape is filled before it is outlined, so the outline stays
                // visible.
                Polyspline polyspline1 = new Polyspline();
                polyspline1.AddToTail(line2);
                polyspline1.AddToTail(line3);
                polyspline1.AddToTail(line4);
                polyspline1.AddToTail(line5);
                polyspline1.AddToTail(line6);                
                polyspline1.CloseFigure(line7);
                Rendering.FillGeometryPrimitive(engine, polyspline1);
                Rendering.DrawGeometryPrimitive(engine, polyspline1);

                //Divider line between suction and discharge
                point1.X = northCenter.X - 3 * factor;
                // This divider sits one unit below the top of the housing.
                point1.Y = (top + factor);
                point2.X = northCenter.X + 3 * factor;
                point2.Y = (top + factor);
                Rendering.DrawLine(engine, point1, point2);

                //Divider line between upper and lower pump chambers
                point1.X = northCenter.X - 3 * factor;
                // This divider sits at the level where the walls start to taper.
                point1.Y = top + 5 * num;
                point2.X = northCenter.X + 3 * factor;
                point2.Y = top + 5 * num;
                Rendering.DrawLine(engine, point1, point2);

                //Impeller shaft
                point1.X = northCenter.X;
                // The shaft runs from the centre of the housing's bottom edge down to the top of
                // the motor, which sits 15% of the height above the bottom.
                point1.Y = top + 6.5 * num;
                point2.X = northCenter.X;
                point2.Y = southEast.Y - height * 0.15;
                Rendering.DrawLine(engine, point1, point2);
            }

			//Drive motor
            factor = BoundingRectangle.Height * 0.15;
            pump = new Rectangle2D(southWest.X, southWest.Y - factor, factor, factor);
            impeller = new Rectangle2D(southEast.X - factor, southEast.Y - factor, factor, factor);
            // Half-circle arcs of 180 degrees, starting at 270 and 90, trace the outer half of
            // each corner square.
            Rendering.DrawArc(engine, impeller, 270.0F, 180.0F);
            Rendering.DrawArc(engine, pump, 90.0F, 180.0F);            
            // The motor's top edge runs between the centres of the two end squares, so it meets
            // both arcs.
            point1.X = southWest.X + factor / 2;
            point1.Y = southEast.Y - factor;
            point2.X = southEast.X - factor / 2;
            point2.Y = southEast.Y - factor;
            line = new Line(point1, point2);
            point1.X = southEast.X - factor / 2;
            point1.Y = southEast.Y;
            point2.X = southWest.X + factor / 2;
            point2.Y = southEast.Y;
            // The bottom edge runs right to left, so the chain of arc, line, arc and line
            // continues head to tail.
            line1 = new Line(point1, point2);
			arc = new Arc(pump, 90.00F, 180.00F);
            arc1 = new Arc(impeller, 270.00F, 180.00F);
            polyspline = new Polyspline();
            polyspline.AddToTail(arc);
            polyspline.AddToTail(line);
            polyspline.AddToTail(arc1);            
            polyspline.CloseFigure(line1);
            // The motor outline is filled and then drawn, in the same order as the housing.
            Rendering.FillGeometryPrimitive(engine, polyspline);
            Rendering.DrawGeometryPrimitive(engine, polyspline);
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            // Base handling runs before the size check, and connection points are placed only
            // after any size reset.
            base.OnAddToDiagram(document);
            
            // If the size is still in pixels (not sized yet), it is put back to the default English size.
            // This also throws away any size the element already had in those units.
            if(Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // A pixel-sized element is treated as not yet sized, and any size it had in pixels
                // is replaced by the default.
                Size = new Size2D(new MeasurementUnit(1.0, MeasurementUnitType.English),new MeasurementUnit(1.5, MeasurementUnitType.English));
            }
            
            // Offsets are computed from the final bounding rectangle, so this call must come after
            // any size reset.
            PositionConnectionPoints();
        
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            
            // A size in MetersTimes100 is switched to English units after every change, and only
            // then are the connection points repositioned.
            if(Size.GetUnitType() == MeasurementUnitType.MetersTimes100)
            {
                Size.SetUnitType(MeasurementUnitType.English);
            }
            
            PositionConnectionPoints();
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void PositionConnectionPoints()
        {            
            // Nothing is placed, not even Outlet, unless an Inlet point exists. In block mode,
            // placement is handed to PositionConnectionPointsDrawAsABlock and this method returns.
            if(ConnectionPoints.Contains("Inlet"))
            {
                if(DrawAsBlock)
                {
                    PositionConnectionPointsDrawAsABlock();
                    return;
                }
                
                Point2D location = new Point2D();
                MeasurementUnit offset = new MeasurementUnit();
                // The offset equals the motor height, 15% of the element height; for a height of
                // 1.5 it is 0.225.
                offset = BoundingRectangle.Height * 0.15;

                if(DirectionLR == eDirectionLR.LeftToRight)
                {
                    // Left to right: Inlet is anchored TopRight and shifted by (offset, -offset),
                    // and Outlet is anchored MiddleBottom.
                    location.X = offset;
                    location.Y = -offset;
                    
                    if(ConnectionPoints.Contains("Inlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.TopRight;
                        ((ElementPoint)ConnectionPoints["Inlet"]).Offset = location;
                    }
                    
                    // Subtracting Bottom from itself gives a zero measurement for the X offset,
                    // and Outlet is raised by half the motor height.
                    location.X = BoundingRectangle.Bottom - BoundingRectangle.Bottom;
                    location.Y = -offset/2;

                    if(ConnectionPoints.Contains("Outlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.MiddleBottom;
                        ((ElementPoint)ConnectionPoints["Outlet"]).Offset = location;
                    }                                                   
                }
                else
                {
                    // Right to left, the anchors swap: Inlet is anchored MiddleBottom with the
                    // offset (-offset, -offset), and Outlet is anchored TopRight.
                    location.X = -offset;
                    location.Y = -offset;
                    
                    if(ConnectionPoints.Contains("Inlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.MiddleBottom;
                        ((ElementPoint)ConnectionPoints["Inlet"]).Offset = location;
                    }
                    
                    // As in the left-to-right case, Outlet has a zero X offset and is raised by
                    // half the motor height.
                    location.X = BoundingRectangle.Bottom - BoundingRectangle.Bottom;
                    location.Y = -offset/2;
                    
                    if(ConnectionPoints.Contains("Outlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.TopRight;
                        ((ElementPoint)ConnectionPoints["Outlet"]).Offset = location;
                    }                         
                }
       
            }
        }
    }
}
