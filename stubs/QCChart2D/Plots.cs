// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;

    /// <summary>
    /// How a line, its fill and its markers look. Markers are filled with the fill colour given
    /// to the constructor; the area under a line is filled only with the fill flag set.
    /// </summary>
    public class ChartAttribute
    {
        internal Color lineColor;
        internal double lineWidth;
        internal DashStyle lineStyle;
        internal double symbolSize = 4;
        internal bool fillFlag;
        internal bool lineFlag = true;

        public ChartAttribute(Color color, double lineWidth, DashStyle lineStyle)
            : this(color, lineWidth, lineStyle, Color.Empty)
        {
        }

        public ChartAttribute(Color color, double lineWidth, DashStyle lineStyle, Color fillColor)
        {
            this.lineColor = color;
            this.lineWidth = lineWidth;
            this.lineStyle = lineStyle;
            this.FillColor = fillColor;
        }

        public Color FillColor { get; set; }

        public void SetSymbolSize(double size)
        {
            this.symbolSize = size;
        }

        public void SetFillFlag(bool fill)
        {
            this.fillFlag = fill;
        }

        public void SetLineFlag(bool line)
        {
            this.lineFlag = line;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        internal Pen MakePen()
        {
            return new Pen(this.lineColor, (float)Math.Max(this.lineWidth, 0.1)) { DashStyle = this.lineStyle, LineJoin = LineJoin.Round };
        }
    }

    /// <summary>
    /// Base of the plots: maps the points into the plot area (dropping those a log scale cannot
    /// show) and draws clipped to it.
    /// </summary>
    public abstract class ChartPlot : ChartObj
    {
        internal readonly CartesianCoordinates coordinates;

        internal ChartPlot(CartesianCoordinates coordinates)
        {
            this.coordinates = coordinates;
        }

        internal override int ZOrder
        {
            get { return 10; }
        }

        internal override void Draw(Graphics g, Size view)
        {
            RectangleF plot = this.coordinates.PlotArea(view);
            if (plot.Width <= 0 || plot.Height <= 0)
            {
                return;
            }
            Region clip = g.Clip;
            g.SetClip(plot);
            this.DrawPlot(g, plot);
            g.Clip = clip;
        }

        internal abstract void DrawPlot(Graphics g, RectangleF plot);

        internal PointF[] Points(double[] x, double[] y, RectangleF plot)
        {
            int n = Math.Min(x.Length, y.Length);
            return Enumerable.Range(0, n)
                .Select(i => new PointF(this.coordinates.ToPixel(X_AXIS, x[i], plot), this.coordinates.ToPixel(Y_AXIS, y[i], plot)))
                .Where(p => !float.IsNaN(p.X) && !float.IsNaN(p.Y)).ToArray();
        }

        /// <summary>
        /// The line through the points, with the area down to the base value filled if asked.
        /// Step mode holds each value until the next point's x.
        /// </summary>
        internal void DrawLine(Graphics g, RectangleF plot, PointF[] points, ChartAttribute attribute, bool step, double fillBase)
        {
            if (step)
            {
                List<PointF> steps = new List<PointF>();
                for (int i = 0; i < points.Length; i++)
                {
                    if (i > 0)
                    {
                        steps.Add(new PointF(points[i].X, points[i - 1].Y));
                    }
                    steps.Add(points[i]);
                }
                points = steps.ToArray();
            }
            if (points.Length < 2)
            {
                return;
            }
            if (attribute.fillFlag)
            {
                float baseLine = this.coordinates.ToPixel(Y_AXIS, fillBase, plot);
                baseLine = float.IsNaN(baseLine) ? plot.Bottom : baseLine;
                PointF[] area = points.Concat(new PointF[] { new PointF(points.Last().X, baseLine), new PointF(points[0].X, baseLine) }).ToArray();
                using (Brush brush = new SolidBrush(attribute.FillColor))
                {
                    g.FillPolygon(brush, area);
                }
            }
            if (attribute.lineFlag)
            {
                using (Pen pen = attribute.MakePen())
                {
                    g.DrawLines(pen, points);
                }
            }
        }

        /// <summary>
        /// Markers: 1 square, 5 plus, any other a circle (CIRCLE = 11), filled with the
        /// attribute's fill colour and outlined in its line colour.
        /// </summary>
        internal static void DrawMarkers(Graphics g, PointF[] points, int symbol, ChartAttribute attribute)
        {
            float r = (float)(attribute.symbolSize * 0.75);
            if (r <= 0)
            {
                return;
            }
            using (Brush brush = new SolidBrush(attribute.FillColor.IsEmpty ? attribute.lineColor : attribute.FillColor))
            using (Pen pen = new Pen(attribute.lineColor))
            {
                foreach (PointF p in points)
                {
                    if (symbol == 1)
                    {
                        g.FillRectangle(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                        g.DrawRectangle(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
                    }
                    else if (symbol == 5)
                    {
                        float w = r / 3;
                        float[] f = { -w, -r, w, -r, w, -w, r, -w, r, w, w, w, w, r, -w, r, -w, w, -r, w, -r, -w, -w, -w };
                        PointF[] plus = Enumerable.Range(0, f.Length / 2).Select(i => new PointF(p.X + f[2 * i], p.Y + f[2 * i + 1])).ToArray();
                        g.FillPolygon(brush, plus);
                        g.DrawPolygon(pen, plus);
                    }
                    else
                    {
                        g.FillEllipse(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                        g.DrawEllipse(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
                    }
                }
            }
        }
    }

    public class SimpleLinePlot : ChartPlot
    {
        internal readonly SimpleDataset dataset;
        internal readonly ChartAttribute lineAttribute;
        private bool stepMode;
        private double fillBaseValue;

        public SimpleLinePlot(CartesianCoordinates coordinates, SimpleDataset dataset, ChartAttribute attribute)
            : base(coordinates)
        {
            this.dataset = dataset;
            this.lineAttribute = attribute;
        }

        /// <summary>
        /// 0 joins the points straight; any other value draws steps.
        /// </summary>
        public void SetStepMode(int mode)
        {
            this.stepMode = mode != 0;
        }

        public void SetFillBaseValue(double value)
        {
            this.fillBaseValue = value;
        }

        internal override void DrawPlot(Graphics g, RectangleF plot)
        {
            this.DrawLine(g, plot, this.Points(this.dataset.x, this.dataset.y, plot), this.lineAttribute, this.stepMode, this.fillBaseValue);
        }
    }

    /// <summary>
    /// A line with a marker at each point. The two trailing numbers of the constructor are
    /// settings the callers leave at 0 and 1; they change nothing here.
    /// </summary>
    public class SimpleLineMarkerPlot : SimpleLinePlot
    {
        private readonly int symbol;
        private readonly ChartAttribute symbolAttribute;

        public SimpleLineMarkerPlot(CartesianCoordinates coordinates, SimpleDataset dataset, int symbol,
            ChartAttribute lineAttribute, ChartAttribute symbolAttribute, double option1, int option2)
            : base(coordinates, dataset, lineAttribute)
        {
            this.symbol = symbol;
            this.symbolAttribute = symbolAttribute;
        }

        internal override void DrawPlot(Graphics g, RectangleF plot)
        {
            base.DrawPlot(g, plot);
            DrawMarkers(g, this.Points(this.dataset.x, this.dataset.y, plot), this.symbol, this.symbolAttribute);
        }
    }

    public class SimpleScatterPlot : ChartPlot
    {
        private readonly SimpleDataset dataset;
        private readonly int symbol;
        private readonly ChartAttribute attribute;

        public SimpleScatterPlot(CartesianCoordinates coordinates, SimpleDataset dataset, int symbol, ChartAttribute attribute)
            : base(coordinates)
        {
            this.dataset = dataset;
            this.symbol = symbol;
            this.attribute = attribute;
        }

        internal override void DrawPlot(Graphics g, RectangleF plot)
        {
            DrawMarkers(g, this.Points(this.dataset.x, this.dataset.y, plot), this.symbol, this.attribute);
        }
    }

    /// <summary>
    /// One line per series of a group dataset, series i drawn with attribute i (cycling).
    /// </summary>
    public class MultiLinePlot : ChartPlot
    {
        private readonly GroupDataset dataset;
        private readonly ChartAttribute[] attributes;

        public MultiLinePlot(CartesianCoordinates coordinates, GroupDataset dataset, ChartAttribute[] attributes)
            : base(coordinates)
        {
            this.dataset = dataset;
            this.attributes = attributes;
        }

        internal override void DrawPlot(Graphics g, RectangleF plot)
        {
            for (int i = 0; i < this.dataset.groups.Count && this.attributes.Length > 0; i++)
            {
                this.DrawLine(g, plot, this.Points(this.dataset.x, this.dataset.groups[i], plot), this.attributes[i % this.attributes.Length], false, 0);
            }
        }
    }
}
