// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// A linear or logarithmic scale per axis, its bounds, and the plot area as fractions of the
    /// view (left, top, right, bottom); maps data values to pixels.
    /// </summary>
    public class CartesianCoordinates
    {
        internal readonly bool[] log = new bool[2];
        internal readonly double[] start = { 0, 0 };
        internal readonly double[] stop = { 1, 1 };
        private double left = 0.15, top = 0.15, right = 0.9, bottom = 0.85;

        public CartesianCoordinates()
            : this(ChartObj.LINEAR_SCALE, ChartObj.LINEAR_SCALE)
        {
        }

        public CartesianCoordinates(int xScale, int yScale)
        {
            this.log[ChartObj.X_AXIS] = xScale == ChartObj.LOG_SCALE;
            this.log[ChartObj.Y_AXIS] = yScale == ChartObj.LOG_SCALE;
            for (int axis = 0; axis < 2; axis++)
            {
                this.start[axis] = this.log[axis] ? 1 : 0;
                this.stop[axis] = this.log[axis] ? 10 : 1;
            }
        }

        public void SetCoordinateBounds(double x1, double y1, double x2, double y2)
        {
            this.start[ChartObj.X_AXIS] = x1;
            this.start[ChartObj.Y_AXIS] = y1;
            this.stop[ChartObj.X_AXIS] = x2;
            this.stop[ChartObj.Y_AXIS] = y2;
        }

        public void SetScaleStartX(double x)
        {
            this.start[ChartObj.X_AXIS] = x;
        }

        public void SetScaleStartY(double y)
        {
            this.start[ChartObj.Y_AXIS] = y;
        }

        public void SetScaleStopX(double x)
        {
            this.stop[ChartObj.X_AXIS] = x;
        }

        /// <summary>
        /// Places the plot area: the top-left and bottom-right corners as fractions of the view.
        /// </summary>
        public void SetGraphBorderDiagonal(double x1, double y1, double x2, double y2)
        {
            this.left = x1;
            this.top = y1;
            this.right = x2;
            this.bottom = y2;
        }

        /// <summary>
        /// Sets both axes' bounds to the data's range rounded outward to whole tick steps (whole
        /// decades on a log scale). The modes are the library's AUTOAXES_FAR, the one kind here.
        /// </summary>
        public void AutoScale(SimpleDataset dataset, int xMode, int yMode)
        {
            this.AutoScale(new SimpleDataset[] { dataset }, xMode, yMode);
        }

        public void AutoScale(SimpleDataset[] datasets, int xMode, int yMode)
        {
            this.Fit(datasets.SelectMany(d => d.x.Take(d.NumberDatapoints)), datasets.SelectMany(d => d.y.Take(d.NumberDatapoints)));
        }

        public void AutoScale(GroupDataset dataset, int xMode, int yMode)
        {
            this.Fit(dataset.x, dataset.groups.SelectMany(g => g));
        }

        private void Fit(IEnumerable<double> xs, IEnumerable<double> ys)
        {
            IEnumerable<double>[] values = { xs, ys };
            for (int axis = 0; axis < 2; axis++)
            {
                List<double> v = values[axis].Where(d => !double.IsNaN(d) && !double.IsInfinity(d) && (!this.log[axis] || d > 0)).ToList();
                if (this.log[axis])
                {
                    double low = v.Count == 0 ? 0 : Math.Floor(Math.Log10(v.Min()) + 1e-9);
                    double high = v.Count == 0 ? 1 : Math.Ceiling(Math.Log10(v.Max()) - 1e-9);
                    this.start[axis] = Math.Pow(10, low);
                    this.stop[axis] = Math.Pow(10, Math.Max(high, low + 1));
                    continue;
                }
                double min = v.Count == 0 ? 0 : v.Min();
                double max = v.Count == 0 ? 1 : v.Max();
                if (max == min)
                {
                    double pad = min == 0 ? 1 : Math.Abs(min) / 2;
                    min -= pad;
                    max += pad;
                }
                double step = NiceStep(max - min);
                this.start[axis] = Math.Floor(min / step + 1e-9) * step;
                this.stop[axis] = Math.Ceiling(max / step - 1e-9) * step;
            }
        }

        /// <summary>
        /// A step of 1, 2 or 5 times a power of ten giving about five steps over the range.
        /// </summary>
        internal static double NiceStep(double range)
        {
            double raw = range / 5;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double normal = raw / magnitude;
            return (normal < 1.5 ? 1 : normal < 3 ? 2 : normal < 7 ? 5 : 10) * magnitude;
        }

        internal RectangleF PlotArea(Size view)
        {
            return RectangleF.FromLTRB((float)(this.left * view.Width), (float)(this.top * view.Height),
                (float)(this.right * view.Width), (float)(this.bottom * view.Height));
        }

        /// <summary>
        /// The pixel position of a value along one axis; NaN where a log scale cannot show it.
        /// </summary>
        internal float ToPixel(int axis, double value, RectangleF plot)
        {
            double a = this.Scale(axis, this.Start(axis));
            double b = this.Scale(axis, this.stop[axis]);
            // Far-off values are held a few plot sizes out, where clipping hides them.
            double f = Math.Max(-10, Math.Min(11, (this.Scale(axis, value) - a) / (b - a)));
            return axis == ChartObj.X_AXIS ? (float)(plot.Left + f * plot.Width) : (float)(plot.Bottom - f * plot.Height);
        }

        /// <summary>
        /// The lower bound; on a log scale a bound of zero or less stands for three decades
        /// below the upper one.
        /// </summary>
        internal double Start(int axis)
        {
            if (this.log[axis] && this.start[axis] <= 0)
            {
                return this.stop[axis] > 0 ? this.stop[axis] / 1000 : 1;
            }
            return this.start[axis];
        }

        private double Scale(int axis, double value)
        {
            return this.log[axis] ? (value > 0 ? Math.Log10(value) : double.NaN) : value;
        }
    }
}
