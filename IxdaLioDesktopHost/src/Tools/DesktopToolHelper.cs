using System.ComponentModel;
using System.Drawing;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Desktop Tool Helper class: pixel geometry shared by the tools.
    /// </summary>
    [Description("Desktop Tool Helper class: pixel geometry shared by the tools.")]
    public static class DesktopToolHelper
    {
        /// <summary>
        /// Returns the rectangle with a non-negative width and height that covers the same area,
        /// so a rectangle dragged up or to the left draws and invalidates like one dragged down
        /// and to the right.
        /// </summary>
        [Description("Returns the rectangle with a non-negative width and height that covers the same area.")]
        public static Rectangle NormalizeRectangle(Rectangle rectangle)
        {
            return Rectangle.FromLTRB(
                System.Math.Min(rectangle.Left, rectangle.Right),
                System.Math.Min(rectangle.Top, rectangle.Bottom),
                System.Math.Max(rectangle.Left, rectangle.Right),
                System.Math.Max(rectangle.Top, rectangle.Bottom));
        }
    }

    /// <summary>
    /// The rectangle bounding methods as the rectangle tools name them.
    /// </summary>
    [Description("The rectangle bounding methods as the rectangle tools name them.")]
    public static class ToolRectangleBounding
    {
        /// <summary>
        /// The rectangle spans the two dragged points.
        /// </summary>
        public const RectangleBoundingMethods ByPoints = RectangleBoundingMethods.BoundingBox;
    }

    /// <summary>
    /// The ellipse bounding methods as the ellipse tool names them.
    /// </summary>
    [Description("The ellipse bounding methods as the ellipse tool names them.")]
    public static class EllipseBounding
    {
        /// <summary>
        /// The ellipse fills the box spanned by the two dragged points.
        /// </summary>
        public const EllipseBoundingMethods BoundingBox = EllipseBoundingMethods.BoundingBox;
    }
}
