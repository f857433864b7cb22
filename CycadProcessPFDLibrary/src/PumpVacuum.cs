/*
 * Defines a vacuum pump element for a process flow diagram, built on PumpBase, with a default size
 * of 0.5 by 0.75 in English units. It follows the same pattern as the submerged pump: a versioned
 * serialization step, a vector symbol drawn only when no picture image is set, and connection
 * points placed after the element joins a diagram and after every size or position change. The
 * symbol is a triangle with a filled circle across its top and a smaller circle inside.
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
	[CustomElementType("PumpVacuum", "Sam Rivers", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class PumpVacuum : PumpBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PumpVacuum()
        {
            // Default width 0.5 and height 0.75; OnAddToDiagram resets a pixel-sized element to
            // the same values.
            Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.English), new MeasurementUnit(.75, MeasurementUnitType.English));
        }
        
        #region Serialization
        
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected PumpVacuum(StructuredDeserializationArchive archive)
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
            // Written after the base data; ReadVersion in DeserializeObjectInfo must use the same
            // four numbers.
            archive.WriteVersion(2, 0,0, 7);
            
        }
        
        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            archive.ReadVersion(2,0,0, 7);
        }
        
        #endregion
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);
            
            // The symbol is drawn only when ElePicture has no image.
            if(ElePicture.Image == null)
                DrawSymbol(engine);
        }
        
        /// <summary>
        /// southWest holds the rectangle height and width holds its width. The triangle's apex sits
        /// at the horizontal centre, 10% of the height below the top, and its base corners are the
        /// bottom-left (southEast) and bottom-right (southWest1). For a 0.5 by 0.75 element, the
        /// apex is 0.25 in from the left and 0.075 down.
        /// </summary>
        private void DrawSymbol(IRenderEngine engine)
        {
            Point2D northWest = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit southWest = new MeasurementUnit();
            southWest = BoundingRectangle.Bottom - BoundingRectangle.Top;
            MeasurementUnit width = new MeasurementUnit();
            width = BoundingRectangle.Right - BoundingRectangle.Left;
            Point2D northCenter = new Point2D();
            Point2D southEast = new Point2D();
            Point2D southWest1 = new Point2D();
            northCenter.X = northWest.X + width / 2;
            northCenter.Y = northWest.Y + southWest * 0.1;
            southEast.X = northWest.X;
            southEast.Y = northWest.Y + southWest;
            southWest1.X = northWest.X + width;
            southWest1.Y = northWest.Y + southWest;
            Line line = new Line(northCenter, southEast);
            Line line1 = new Line(southEast, southWest1);
            Line line2 = new Line(southWest1, northCenter);
            Polyspline polyspline = new Polyspline();
            polyspline.AddToTail(line);
            polyspline.AddToTail(line1);
            polyspline.AddToTail(line2);
            // The triangle is closed and outlined but not filled.
            polyspline.CloseFigure();
            Rendering.DrawGeometryPrimitive(engine, polyspline);
            // The outer circle has a diameter equal to the width and sits at the top. The inner
            // circle has half that diameter and is shifted a quarter width in, so both touch the
            // top edge and are centred horizontally.
            Arc arc = new Arc(new Rectangle2D(northWest.X, northWest.Y, width, width), 0.00F, 360.00F);
            Arc arc1 = new Arc(new Rectangle2D((northWest.X + width / 4), northWest.Y, width / 2, width / 2), 0.00F, 360.00F);
            Polyspline polyspline1 = new Polyspline();
            polyspline1.AddToTail(arc);
            // The outer circle is filled after the triangle is drawn, so it covers the triangle's
            // upper part. The inner circle is outlined on top without a fill.
            Rendering.FillGeometryPrimitive(engine, polyspline1);
            Rendering.DrawGeometryPrimitive(engine, polyspline1);
            Rendering.DrawGeometryPrimitive(engine, arc1);
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
                       
            // If the size is still in pixels (not sized yet), it is put back to the default English size.
            // This throws away the current size in those units.
            if(Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.English),new MeasurementUnit(0.75, MeasurementUnitType.English));
            }
            
            // Placement runs after any size reset, so the offsets use the final bounds.
            PositionConnectionPoints();
        
        }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            
            // Converts MetersTimes100 sizes to English units before repositioning.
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
            // Only runs when an Inlet point exists; block mode delegates placement and returns.
            if(ConnectionPoints.Contains("Inlet"))
            {
                if(DrawAsBlock)
                {
                    PositionConnectionPointsDrawAsABlock();
                    return;
                }
                MeasurementUnit width = BoundingRectangle.Right - BoundingRectangle.Left;
                MeasurementUnit height = BoundingRectangle.Bottom - BoundingRectangle.Top;
                
                Point2D location = new Point2D();

                // The X offset is zero, and the Y offset moves the point up from the middle to the
                // centre of the outer circle. For 0.5 by 0.75, Y is -0.375 + 0.25 = -0.125, which
                // is the circle centre at 0.25 below the top.
                location.X = BoundingRectangle.Left - BoundingRectangle.Left;
                location.Y = -height/2 + width/2;

                // Inlet sits at the circle centre on the right side when flowing left to right,
                // and on the left side otherwise.
                if(DirectionLR == eDirectionLR.LeftToRight)
                {
                    
                    if(ConnectionPoints.Contains("Inlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.MiddleRight;
                        ((ElementPoint)ConnectionPoints["Inlet"]).Offset = location;
                    }
                    
                    // Outlet is anchored TopLeft with a zero offset.
                    location.X = BoundingRectangle.Left - BoundingRectangle.Left;
                    location.Y = BoundingRectangle.Left - BoundingRectangle.Left;
                    
                    if(ConnectionPoints.Contains("Outlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.TopLeft;
                        ((ElementPoint)ConnectionPoints["Outlet"]).Offset = location;
                    }                                                   
                }
                else
                {
                    if(ConnectionPoints.Contains("Inlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.MiddleLeft;
                        ((ElementPoint)ConnectionPoints["Inlet"]).Offset = location;
                    }
                    
                    // Outlet is anchored TopLeft with a zero offset in both directions.
                    location.X = BoundingRectangle.Left - BoundingRectangle.Left;
                    location.Y = BoundingRectangle.Left - BoundingRectangle.Left;
                    
                    if(ConnectionPoints.Contains("Outlet"))
                    {
                        ((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.TopLeft;
                        ((ElementPoint)ConnectionPoints["Outlet"]).Offset = location;
                    }                         
                }
       
            }
        }
    }
}
