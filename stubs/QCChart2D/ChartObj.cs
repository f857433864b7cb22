// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System.Drawing;

    /// <summary>
    /// Base of every object a ChartView draws, and the holder of the library's constants.
    /// </summary>
    public abstract class ChartObj
    {
        public const int X_AXIS = 0;
        public const int Y_AXIS = 1;
        public const int LINEAR_SCALE = 0;
        public const int LOG_SCALE = 1;
        public const int AUTOAXES_FAR = 2;
        public const int GRAPH_BACKGROUND = 0;
        public const int PLOT_BACKGROUND = 1;
        public const int CIRCLE = 11;

        internal Color color = Color.Black;

        public void SetColor(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// Drawing order when the view sorts its objects: backgrounds, plots, axes, then text.
        /// </summary>
        internal abstract int ZOrder { get; }

        internal abstract void Draw(Graphics g, Size view);
    }

    /// <summary>
    /// Pre-rendering modes of a ChartView (kept only).
    /// </summary>
    public static class PreRenderMode
    {
        public const int PRERENDER_CACHED_OBJECTS_ON_TOPDOWN = 2;
    }

    /// <summary>
    /// Rendering modes of a ChartView (kept only).
    /// </summary>
    public static class RenderMode
    {
        public const int RENDER_CACHED_AND_REDRAWN_OBJECTS = 1;
    }

    /// <summary>
    /// Resize modes of a ChartView (kept only).
    /// </summary>
    public static class ResizeMode
    {
        public const int VIEW_BASED_CHARTTEXT_SIZE = 1;
    }
}
