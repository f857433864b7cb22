// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// An axis along the bottom (X_AXIS) or left (Y_AXIS) edge of its coordinates' plot area, with
    /// major and minor ticks. The tick step follows the current bounds unless one has been set.
    /// </summary>
    public abstract class Axis : ChartObj
    {
        internal readonly CartesianCoordinates coordinates;
        internal readonly int axisType;
        internal NumericAxisLabels labels;
        private double tickSpace;
        private int minorTicksPerMajor = 2;
        private double minorTickLength = 0.01, majorTickLength = 0.02;

        internal Axis(CartesianCoordinates coordinates, int axisType)
        {
            this.coordinates = coordinates;
            this.axisType = axisType;
        }

        /// <summary>
        /// The step between major ticks; 0 lets the axis choose it.
        /// </summary>
        public double AxisTickSpace
        {
            get { return this.tickSpace; }
            set { this.tickSpace = value; }
        }

        public void SetAxisTickSpace(double tickSpace)
        {
            this.tickSpace = tickSpace;
        }

        /// <summary>
        /// The number of minor intervals in each major one (1: no minor ticks).
        /// </summary>
        public void SetAxisMinorTicksPerMajor(int count)
        {
            this.minorTicksPerMajor = Math.Max(1, count);
        }

        /// <summary>
        /// Minor and major tick lengths as fractions of the view; the ticks point outward.
        /// </summary>
        public void SetAxisTicksAttributes(double minorLength, double majorLength, int direction)
        {
            this.minorTickLength = minorLength;
            this.majorTickLength = majorLength;
        }

        /// <summary>
        /// Recalculates the tick step from the coordinates' current bounds.
        /// </summary>
        public void CalcAutoAxis()
        {
            this.tickSpace = 0;
        }

        internal override int ZOrder
        {
            get { return 20; }
        }

        internal double Start
        {
            get { return Math.Min(this.coordinates.Start(this.axisType), this.coordinates.stop[this.axisType]); }
        }

        internal double Stop
        {
            get { return Math.Max(this.coordinates.Start(this.axisType), this.coordinates.stop[this.axisType]); }
        }

        internal virtual double Step
        {
            get
            {
                double range = this.Stop - this.Start;
                bool usable = this.tickSpace > 0 && range / this.tickSpace <= 200;
                return usable ? this.tickSpace : CartesianCoordinates.NiceStep(range > 0 ? range : 1);
            }
        }

        internal virtual List<double> MajorTicks()
        {
            double step = this.Step;
            List<double> ticks = new List<double>();
            for (double k = Math.Ceiling(this.Start / step - 1e-9); k * step <= this.Stop + step * 1e-9; k++)
            {
                ticks.Add(Math.Abs(k) < 1e-9 ? 0 : k * step);
            }
            return ticks;
        }

        internal virtual List<double> MinorTicks()
        {
            double step = this.Step / this.minorTicksPerMajor;
            List<double> ticks = new List<double>();
            for (double k = Math.Ceiling(this.Start / step - 1e-9); this.minorTicksPerMajor > 1 && k * step <= this.Stop + step * 1e-9; k++)
            {
                ticks.Add(k * step);
            }
            return ticks;
        }

        internal virtual string Format(double value)
        {
            int decimals = Math.Max(0, Math.Min(10, (int)Math.Ceiling(-Math.Log10(this.Step) - 1e-9)));
            return value.ToString("F" + decimals);
        }

        internal float TickLength(Size view, bool major)
        {
            return (float)((major ? this.majorTickLength : this.minorTickLength) * Math.Min(view.Width, view.Height));
        }

        /// <summary>
        /// The pixel position of a value along the axis.
        /// </summary>
        internal float Position(double value, RectangleF plot)
        {
            return this.coordinates.ToPixel(this.axisType, value, plot);
        }

        /// <summary>
        /// How far the tick labels reach out from the axis line (0 without labels).
        /// </summary>
        internal float LabelExtent(Graphics g, Size view)
        {
            float extent = this.TickLength(view, true) + 2;
            if (this.labels != null)
            {
                foreach (double tick in this.MajorTicks())
                {
                    SizeF size = g.MeasureString(this.Format(tick), this.labels.font);
                    extent = Math.Max(extent, this.TickLength(view, true) + 2 + (this.axisType == X_AXIS ? size.Height : size.Width));
                }
            }
            return extent;
        }

        internal override void Draw(Graphics g, Size view)
        {
            RectangleF plot = this.coordinates.PlotArea(view);
            using (Pen pen = new Pen(this.color))
            {
                if (this.axisType == X_AXIS)
                {
                    g.DrawLine(pen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                }
                else
                {
                    g.DrawLine(pen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                }
                foreach (bool major in new bool[] { false, true })
                {
                    float length = this.TickLength(view, major);
                    foreach (double tick in major ? this.MajorTicks() : this.MinorTicks())
                    {
                        float p = this.Position(tick, plot);
                        if (this.axisType == X_AXIS)
                        {
                            g.DrawLine(pen, p, plot.Bottom, p, plot.Bottom + length);
                        }
                        else
                        {
                            g.DrawLine(pen, plot.Left - length, p, plot.Left, p);
                        }
                    }
                }
            }
        }
    }

    public class LinearAxis : Axis
    {
        public LinearAxis(CartesianCoordinates coordinates, int axisType)
            : base(coordinates, axisType)
        {
        }
    }

    /// <summary>
    /// Major ticks at whole decades, minor ticks at 2..9 times each decade; a range within one
    /// decade labels 1, 2 and 5 times the decades instead.
    /// </summary>
    public class LogAxis : Axis
    {
        public LogAxis(CartesianCoordinates coordinates, int axisType)
            : base(coordinates, axisType)
        {
        }

        internal override List<double> MajorTicks()
        {
            List<double> decades = this.Multiples(new double[] { 1 });
            return decades.Count >= 2 ? decades : this.Multiples(new double[] { 1, 2, 5 });
        }

        internal override List<double> MinorTicks()
        {
            return this.Multiples(new double[] { 2, 3, 4, 5, 6, 7, 8, 9 });
        }

        internal override string Format(double value)
        {
            return value.ToString("G6");
        }

        private List<double> Multiples(double[] factors)
        {
            List<double> ticks = new List<double>();
            if (this.Start <= 0)
            {
                return ticks;
            }
            for (int k = (int)Math.Floor(Math.Log10(this.Start)); k <= (int)Math.Ceiling(Math.Log10(this.Stop)); k++)
            {
                ticks.AddRange(factors.Select(f => f * Math.Pow(10, k)).Where(v => v >= this.Start * (1 - 1e-9) && v <= this.Stop * (1 + 1e-9)));
            }
            return ticks;
        }
    }

    /// <summary>
    /// The numbers at an axis' major ticks.
    /// </summary>
    public class NumericAxisLabels : ChartText
    {
        private readonly Axis axis;

        public NumericAxisLabels(Axis axis)
        {
            this.axis = axis;
            axis.labels = this;
        }

        internal override void Draw(Graphics g, Size view)
        {
            RectangleF plot = this.axis.coordinates.PlotArea(view);
            float offset = this.axis.TickLength(view, true) + 2;
            using (Brush brush = new SolidBrush(this.color))
            {
                foreach (double tick in this.axis.MajorTicks())
                {
                    string text = this.axis.Format(tick);
                    SizeF size = g.MeasureString(text, this.font);
                    float p = this.axis.Position(tick, plot);
                    if (this.axis.axisType == X_AXIS)
                    {
                        g.DrawString(text, this.font, brush, p - size.Width / 2, plot.Bottom + offset);
                    }
                    else
                    {
                        g.DrawString(text, this.font, brush, plot.Left - offset - size.Width, p - size.Height / 2);
                    }
                }
            }
        }
    }
}
