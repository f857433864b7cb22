// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Base of the text objects: a font and a colour.
    /// </summary>
    public abstract class ChartText : ChartObj
    {
        internal Font font = SystemFonts.DefaultFont;

        public void SetTextFont(Font font)
        {
            this.font = font;
        }

        internal override int ZOrder
        {
            get { return 30; }
        }
    }

    /// <summary>
    /// An axis' title: centred under the X axis' labels, or turned upright left of the Y axis'.
    /// </summary>
    public class AxisTitle : ChartText
    {
        private readonly Axis axis;
        private readonly string text;

        public AxisTitle(Axis axis, Font font, string text)
        {
            this.axis = axis;
            this.font = font;
            this.text = text ?? "";
        }

        internal override void Draw(Graphics g, Size view)
        {
            RectangleF plot = this.axis.coordinates.PlotArea(view);
            float offset = this.axis.LabelExtent(g, view) + 2;
            SizeF size = g.MeasureString(this.text, this.font);
            using (Brush brush = new SolidBrush(this.color))
            {
                if (this.axis.axisType == X_AXIS)
                {
                    g.DrawString(this.text, this.font, brush, plot.Left + (plot.Width - size.Width) / 2, plot.Bottom + offset);
                    return;
                }
                GraphicsState state = g.Save();
                g.TranslateTransform(plot.Left - offset - size.Height, plot.Top + (plot.Height + size.Width) / 2);
                g.RotateTransform(-90);
                g.DrawString(this.text, this.font, brush, 0, 0);
                g.Restore(state);
            }
        }
    }

    /// <summary>
    /// A chart's title, centred above its plot area. Type and position are kept only.
    /// </summary>
    public class ChartTitle : ChartText
    {
        private readonly CartesianCoordinates coordinates;
        private readonly string text;
        private int titleType, titlePosition;

        public ChartTitle(CartesianCoordinates coordinates, Font font, string text)
        {
            this.coordinates = coordinates;
            this.font = font;
            this.text = text ?? "";
        }

        public void SetTitleType(int titleType)
        {
            this.titleType = titleType;
        }

        public void SetTitlePosition(int titlePosition)
        {
            this.titlePosition = titlePosition;
        }

        internal override void Draw(Graphics g, Size view)
        {
            RectangleF plot = this.coordinates.PlotArea(view);
            SizeF size = g.MeasureString(this.text, this.font);
            using (Brush brush = new SolidBrush(this.color))
            {
                g.DrawString(this.text, this.font, brush, plot.Left + (plot.Width - size.Width) / 2, plot.Top - size.Height - 4);
            }
        }
    }

    /// <summary>
    /// A text placed at a point given as fractions of the view's width and height (the kind of
    /// position the callers pass).
    /// </summary>
    public class StringLabel : ChartText
    {
        private readonly string text;
        private readonly double x, y;

        public StringLabel(CartesianCoordinates coordinates, Font font, string text, double x, double y, int positionType)
        {
            this.font = font;
            this.text = text ?? "";
            this.x = x;
            this.y = y;
        }

        internal override void Draw(Graphics g, Size view)
        {
            using (Brush brush = new SolidBrush(this.color))
            {
                g.DrawString(this.text, this.font, brush, (float)(this.x * view.Width), (float)(this.y * view.Height));
            }
        }
    }

    /// <summary>
    /// Fills the whole view (GRAPH_BACKGROUND) or the plot area (PLOT_BACKGROUND), plain or as a
    /// gradient from the first colour to the second along X_AXIS or Y_AXIS.
    /// </summary>
    public class Background : ChartObj
    {
        private readonly CartesianCoordinates coordinates;
        private readonly int backgroundType;
        private readonly Color color2;
        private readonly int direction;

        public Background(CartesianCoordinates coordinates, int backgroundType, Color color)
            : this(coordinates, backgroundType, color, color, X_AXIS)
        {
        }

        public Background(CartesianCoordinates coordinates, int backgroundType, Color color1, Color color2, int direction)
        {
            this.coordinates = coordinates;
            this.backgroundType = backgroundType;
            this.color = color1;
            this.color2 = color2;
            this.direction = direction;
        }

        internal override int ZOrder
        {
            get { return this.backgroundType == GRAPH_BACKGROUND ? 0 : 1; }
        }

        internal override void Draw(Graphics g, Size view)
        {
            RectangleF area = this.backgroundType == GRAPH_BACKGROUND ? new RectangleF(0, 0, view.Width, view.Height) : this.coordinates.PlotArea(view);
            if (area.Width <= 0 || area.Height <= 0)
            {
                return;
            }
            using (Brush brush = this.color == this.color2 ? (Brush)new SolidBrush(this.color)
                : new LinearGradientBrush(area, this.color, this.color2, this.direction == Y_AXIS ? 90f : 0f))
            {
                g.FillRectangle(brush, area);
            }
        }
    }
}
