/*
 * Rectangle element with an extra yellow drag handle that sets the corner rounding of its outline
 * style. BuildControlPoints appends the handle to the base rectangle's handles, and the location
 * callback places it on the bottom edge, offset from the left corner by the current rounding.
 * CanMoveElementPointCallback checks or trims a proposed drag, and MoveElementPointCallback writes
 * the clamped result back to Style.OutlineProperties.Rounding as an absolute value. The rounding
 * is read from that style on each call and may be absolute or a percentage of the width.
 */
#undef UseCompatibility

using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using ElementShapeType = IxdaLio.CycadDOM.ElementShapeType;
using System.ComponentModel;
using IxdaLio.CycadDOM.Library;

namespace CycadProcessJALTELINDesignTool
{
    /// <summary>
    /// Registers the class as a custom element type under "Process Unit", with
    /// CycadElementTypeConverter for property editing.
    /// </summary>
    [System.ComponentModel.Description("Rounded Rectangle")]
    [CycadElement("Process Unit"), TypeConverter(typeof(CycadElementTypeConverter))]
    [CustomElementType("Rounded Rectangle", "Alex Sample", "Development")]
    public class RoundedRectangle : ElementRectangle
    {
        /// <summary>
        /// Created on demand by BuildControlPoints; the support and location callbacks compare
        /// against it by reference to recognise the rounding handle.
        /// </summary>
        private IxdaLio.CycadDOM.ControlPoint _RoundingControlPoint = null;
        /// <summary>
        /// Page-unit rounding, overwritten from the outline style each time the handle location is
        /// computed; Empty until then.
        /// </summary>
        private MeasurementUnit _Rounding = MeasurementUnit.Empty;
        public RoundedRectangle()
            : base()
        {
            // New shapes start at 2 by 1 inches, which allows a rounding of at most 0.5 inch (half the
            // shorter side).
            Width = new MeasurementUnit(2, MeasurementUnitType.Inches);
            Height = new MeasurementUnit(1, MeasurementUnitType.Inches);
        }
        /// <summary>
        /// The setter raises changing and changed notifications around the store. The handle
        /// callbacks read Style.OutlineProperties.Rounding instead of this property, and the
        /// location callback overwrites its backing field.
        /// </summary>
        [CycadElement]
        public MeasurementUnit Rounding
        {
            get { return _Rounding; }
            set
            {
                RaisePropertyChangingEvent("Rounding");
                _Rounding = value;
                RaisePropertyChangedEvent("Rounding");
            }
        }
        protected override IxdaLio.CycadDOM.ControlPointCollection BuildControlPoints()
        {
            // The base rectangle's handles come first, and the rounding handle is appended last.
            IxdaLio.CycadDOM.ControlPointCollection ControlPoints = base.BuildControlPoints();
            // The null check creates the handle only once, so repeated builds add the same
            // rounding handle.
            if(_RoundingControlPoint == null)
            {
                _RoundingControlPoint = new IxdaLio.CycadDOM.ControlPoint(ElementPointPositionType.BottomMiddle, Point2DExtended.Empty);
                _RoundingControlPoint.FillColor = System.Drawing.Color.Yellow;
            }
            ControlPoints.Add(_RoundingControlPoint);
            return ControlPoints;
        }
        /// <summary>
        /// Reports the rounding handle as callback-driven; all other points defer to the base
        /// rectangle.
        /// </summary>
        public override bool GetElementPointCallbackSupported(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            if(elementPoint == _RoundingControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }
        public override Point2D GetElementPointLocationCallback(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            if(elementPoint == _RoundingControlPoint)
            {
                // Starts at the bottom-left corner and shifts right by the rounding, converted
                // from page to world units. Example: a width of 2 in with a relative rounding of
                // 10 gives 0.2 in, so the point lies 0.2 in right of the corner before
                // GetTransformedPoint applies the element transform.
                Point2D Point = new Point2D(InternalRectangle.Left, InternalRectangle.Bottom);
                Size2D Size = Size2D.Empty;
                MeasurementUnitExtended Rounding = Style.OutlineProperties.Rounding;
                if(Rounding.IsAbsoluteValue)
                    _Rounding = Rounding.AbsoluteValue;
                else
                {
                    MeasurementUnit Width = Page.WorldToPage(InternalRectangle.Width);
                    // RelativeValue is a percentage of the width, hence the division by 100.
                    _Rounding = Width * (Rounding.RelativeValue.Value / 100);
                }
                Size.Width = _Rounding;
                Size = Page.PageToWorld(Size);
                Point.Offset(Size);
                Point = GetTransformedPoint(Point);
                return Point;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }
        /// <summary>
        /// Vertical movement is removed, and the horizontal movement is limited so the new rounding
        /// stays between zero and half the shorter side. With allowAdjustingOffset false, any
        /// needed correction rejects the drag. With true, the offset is corrected in place and true
        /// is returned. The elementPoint argument is not consulted.
        /// </summary>
        public override bool CanMoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Works on the offset as returned by GetInvertedVector, where Width is movement along
            // the bottom edge. GetTransformedVector converts the corrected offset back before
            // returning.
            offset = GetInvertedVector(offset);
            if(!offset.Height.IsEmpty)
            {
                if(!allowAdjustingOffset)
                    return false;
                offset.Height = MeasurementUnit.Empty;
            }
            MeasurementUnitExtended Rounding = Style.OutlineProperties.Rounding;
            MeasurementUnit Diameter = MeasurementUnit.Empty;
            if(Rounding.IsAbsoluteValue)
                Diameter = Rounding.AbsoluteValue;
            else
            {
                IMeasurementUnit OriginalWidth = Page.WorldToPage(InternalRectangle.Width);
                Diameter = new MeasurementUnit(OriginalWidth.Value, OriginalWidth.UnitType);
                Diameter *= (Rounding.RelativeValue.Value / 100);
            }
            // Proposed rounding is the current rounding plus the horizontal drag in page units.
            Diameter += Page.WorldToPage(offset).Width;
            if(Diameter.Value < 0)
            {
                if(!allowAdjustingOffset)
                    return false;
                // Diameter is negative here, so subtracting it lengthens the offset until the
                // result is exactly zero. Example: a rounding of 0.2 in dragged by -0.5 in gives
                // -0.3, and the offset becomes -0.2.
                offset.Width -= Page.PageToWorld(Diameter);
            }
            else
            {
                // The limit is half the shorter side. Example: a 2 by 1 in shape allows 0.5 in, so
                // a rounding of 0.4 dragged by +0.3 reaches 0.7 and the offset is cut by 0.2 to
                // +0.1.
                IMeasurementUnit MaximalDiameter = InternalRectangle.Width > InternalRectangle.Height ? InternalRectangle.Height / 2 : InternalRectangle.Width / 2;
                MaximalDiameter = Page.WorldToPage(MaximalDiameter);
                if(Diameter > MaximalDiameter)
                {
                    if(!allowAdjustingOffset)
                        return false;
                    offset.Width -= Page.PageToWorld(Diameter - MaximalDiameter);
                }
            }
            offset = GetTransformedVector(offset);
            return true;
        }
        /// <summary>
        /// Recomputes the rounding the same way as CanMoveElementPointCallback but clamps the value
        /// itself instead of the offset. It then stores the result as an absolute
        /// MeasurementUnitExtended, so a relative rounding becomes absolute after a drag.
        /// </summary>
        public override void MoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint elementPoint, Size2D offset)
        {
            offset = GetInvertedVector(offset);
            MeasurementUnitExtended Rounding = Style.OutlineProperties.Rounding;
            MeasurementUnit Diameter = MeasurementUnit.Empty;
            if(Rounding.IsAbsoluteValue)
                Diameter = Rounding.AbsoluteValue;
            else
            {
                IMeasurementUnit OriginalWidth = Page.WorldToPage(InternalRectangle.Width);
                Diameter = new MeasurementUnit(OriginalWidth.Value, OriginalWidth.UnitType);
                Diameter *= (Rounding.RelativeValue.Value / 100);
            }
            Diameter += Page.WorldToPage(offset).Width;
            // Negative results are reset to Empty.
            if(Diameter.Value < 0)
                Diameter = MeasurementUnit.Empty;
            else
            {
                IMeasurementUnit MaximalDiameter = InternalRectangle.Width > InternalRectangle.Height ? InternalRectangle.Height / 2 : InternalRectangle.Width / 2;
                MaximalDiameter = Page.WorldToPage(MaximalDiameter);
                if(Diameter > MaximalDiameter)
                    Diameter = new MeasurementUnit(MaximalDiameter.Value, MaximalDiameter.UnitType);
            }
            Style.OutlineProperties.Rounding = new MeasurementUnitExtended(Diameter);
        }
        /// <summary>
        /// Deserialization constructor; the handle field stays null, so BuildControlPoints creates
        /// it on first use.
        /// </summary>
        protected RoundedRectangle(StructuredDeserializationArchive archive)
            : base(archive)
        { }
    }
}
