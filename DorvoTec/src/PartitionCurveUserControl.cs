/*
 * Plots a partition curve or a gradation curve from the shared Current dataset on a QuinnCurtis
 * chart, with an optional scatter of user points over it. Each ActionPerformed overload copies its
 * input into Current through a matching SetData overload and builds the chart objects through
 * InitializeChart on first use. It then sets the coordinate bounds, axis titles and redraw. In log
 * mode, x bounds are snapped to powers of ten through SetDecade and
 * ExtractScientificNotationParts. Addpoints draws only once the chart exists and Current holds
 * data.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using com.quinncurtis.chart2dnet;

namespace DorvoTec
{
    /// <summary>
    /// 
    /// </summary>
    public class PartitionCurveUserControl : ChartView
    {
        /// <summary>
        /// 
        /// </summary>
        public PartitionCurve d;
        /// <summary>
        /// 
        /// </summary>
        public Gradation e;
        /// <summary>
        /// 
        /// </summary>
        private bool linear;
        /// <summary>
        /// 
        /// </summary>
        public SimpleDataset Current = new SimpleDataset();
        /// <summary>
        /// 
        /// </summary>
        public CartesianCoordinates pTransform1;
        /// <summary>
        /// 
        /// </summary>
        private SimpleLinePlot plot;
        /// <summary>
        /// 
        /// </summary>
        public SimpleLineMarkerPlot thePlot1;
        /// <summary>
        /// 
        /// </summary>
        private LogAxis xAxis1;
        /// <summary>
        /// 
        /// </summary>
        private LinearAxis yAxis1;

        /// <summary>
        /// 
        /// </summary>
        private SimpleDataset userPoints;
        /// <summary>
        /// 
        /// </summary>
        private SimpleScatterPlot xyPlot;
        /// <summary>
        /// 
        /// </summary>
        private SimpleDataset NewSet;
        /// <summary>
        /// 
        /// </summary>
        private AxisTitle xAxisTitle;
        /// <summary>
        /// 
        /// </summary>
        private AxisTitle yAxisTitle;

        /// <summary>
        /// 
        /// </summary>
        private double lowerXAxis = 1;
        /// <summary>
        /// 
        /// </summary>
        private double upperXAxis = 2048;

        /// <summary>
        /// 
        /// </summary>
        public PartitionCurveUserControl()
        {
            this.InitializeComponent();
            // The d field has no value when the constructor runs, so this SetData call changes
            // nothing and the early return skips InitializeChart; chart objects are first created
            // by an ActionPerformed call.
            SetData(d);
            if (d == null)
                return;
            InitializeChart();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        public void ActionPerformed(PartitionCurve data)
        {
            if (data == null) return;

            SetData(data);

            // InitializeChart assigns both plot and pTransform1, so once the first check has run
            // it, the second check finds pTransform1 set.
            if (plot == null)
                this.InitializeChart();
            if (pTransform1 == null)
                this.InitializeChart();

            // AutoScale fits both axes to Current, replacing the 0–1 y range and decade-snapped x
            // range set in InitializeChart, so both axes then recompute their ticks.
            pTransform1.AutoScale(Current, 2, 2);
            xAxis1.CalcAutoAxis();
            yAxis1.CalcAutoAxis();

            SetAxisTitles($"Particle Size, {data.PartitionCurveUnit}", "Partition Curve");

            UpdateDraw();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        public void ActionPerformed(Gradation data)
        {
            if (data == null) return;

            SetData(data);

            if (pTransform1 == null)
                this.InitializeChart();

            // A zero xmax leaves the chart as it was and skips the titles and redraw; in log mode
            // this cannot happen, since the upper bound is a power of ten times 10.
            var xmin = this.SetXAxisLowerBounds(Current, linear);
            var xmax = this.SetXAxisUpperBounds(Current, linear);
            if (xmax == 0) return;

            // In either branch y is held at 0 to 1 rather than fitted to the data, so only the x
            // axis needs its ticks recomputed.
            if (linear == true)
                pTransform1.SetCoordinateBounds(xmin, 0, xmax, 1);
            else
                pTransform1.SetCoordinateBounds(xmin, 0, xmax, 1);

            xAxis1.CalcAutoAxis();

            SetAxisTitles($"Particle Size, {data.SizeUnit}", "Gradation Curve");

            UpdateDraw();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="_xAxisTitle"></param>
        /// <param name="_yAxisTitle"></param>
        public void SetAxisTitles(string _xAxisTitle, string _yAxisTitle)
        {
            // Removing the old titles first keeps repeated calls from stacking titles; xAxis1 and
            // yAxis1 must already exist, so InitializeChart has to have run.
            DeleteChartObject(xAxisTitle);
            DeleteChartObject(yAxisTitle);

            Font _defaultTextFont = new Font("Segoe UI", 7, FontStyle.Regular);
            xAxisTitle = new AxisTitle(xAxis1, _defaultTextFont, _xAxisTitle);
            yAxisTitle = new AxisTitle(yAxis1, _defaultTextFont, _yAxisTitle);

            AddChartObject(xAxisTitle);
            AddChartObject(yAxisTitle);

            UpdateDraw();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="d"></param>
        private void SetData(Gradation d)
        {
            if (d != null)
            {
                // The point count comes from PsdXSizes, so PsdXValues must hold at least that many
                // entries whenever it is read.
                var count = d.GradationCurve.PsdXSizes.Count;
                double[] x = new double[count];
                double[] y = new double[count];
                for (var i = 0; i < count; i++)
                {
                    x[i] = (double)d.GradationCurve.PsdXSizes[i];

                    if (d.GradationCurveYValues.Count > 0)
                    {
                        // When GradationCurveYValues is non-empty, y comes from
                        // GradationCurve.PsdXValues; otherwise every y is 0.
                        y[i] = (double)d.GradationCurve.PsdXValues[i];
                    }
                    else
                    {
                        y[i] = 0;
                    }
                }
                // Both SetData overloads fill the same Current dataset under the same name, so
                // loading one kind of curve replaces the other.
                Current.InitDataset("Partition Curve", x, y);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataxy"></param>
        public void Addpoints(List<DataXY> dataxy)
        {
            double[] x = new double[dataxy.Count];
            double[] y = new double[dataxy.Count];
            for (int i = 0; i < dataxy.Count; i++)
            {
                x[i] = dataxy[i].X;
                // Dividing Y by 100 puts a value of 50 at 0.5, matching the 0–1 y range used by
                // the gradation view.
                y[i] = dataxy[i].Y / 100;
            }

            userPoints = new SimpleDataset("Data", x, y);

            #region Scale
            // If this returns early, userPoints is still stored, but no scatter plot is drawn
            // until Addpoints is called again once the chart exists and Current has data.
            if (pTransform1 == null || Current.NumberDatapoints == 0) return;
            if (Current != null)
            {

                var xmin = this.SetXAxisLowerBounds(Current, linear);
                var xmax = this.SetXAxisUpperBounds(Current, linear);
                // Same bound rules as ActionPerformed(Gradation), so the points share the curve's
                // x range and the fixed 0–1 y range.
                if (xmax == 0) return;

                if (linear == true)
                    pTransform1.SetCoordinateBounds(xmin, 0, xmax, 1);
                else
                    pTransform1.SetCoordinateBounds(xmin, 0, xmax, 1);
            }
            #endregion


            if (userPoints != null)
            {
                // Alpha 180 gives a partly transparent green fill with a white outline, so the
                // curve stays visible under the markers.
                Color theColor1 = Color.FromArgb(180, 128, 191, 20);
                var iPointAttribute1 = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, theColor1);
                // Only one scatter plot is kept; the previous one is removed before its
                // replacement is added.
                if (xyPlot != null)
                    DeleteChartObject(xyPlot);

                iPointAttribute1.SetSymbolSize(10);

                xyPlot = new SimpleScatterPlot(pTransform1, userPoints, 5, iPointAttribute1);

                AddChartObject(xyPlot);

                UpdateDraw();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="linear"></param>
        /// <returns></returns>
        private double SetXAxisLowerBounds(SimpleDataset data, bool linear)
        {
            // In log mode a zero minimum cannot be drawn, so the second x value is used instead;
            // this needs at least two points.
            var xmin = data.GetDatasetMin(0);
            if (linear == false && xmin == 0)
                xmin = data.XData[1];
            // The lower bound is the smaller of xmin and lowerXAxis (1), snapped down to a power
            // of ten in log mode: xmin 0.075 gives 0.01, and xmin 3 gives lowerXAxis, so
            // SetDecade(1) = 1.
            if (this.lowerXAxis < 0 || xmin < this.lowerXAxis)
            {
                if (linear == false)
                    return SetDecade(xmin);
                else
                    return xmin;
            }
            else
            {
                if (linear == false)
                    return SetDecade(lowerXAxis);
                else
                    return lowerXAxis;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private double SetDecade(double x)
        {
            // Takes the exponent of the E17 form and returns 10 to that power, which rounds a
            // positive value down to its decade: 350 gives "3.50000000000000000E+002", exponent 2,
            // result 100; 0 gives exponent 0, result 1.
            string[] add = ExtractScientificNotationParts(x);
            var number = Convert.ToInt32(add[1]);
            return Math.Pow(10, number);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private string[] ExtractScientificNotationParts(double d)
        {
            // NaN and infinity format without an 'E', so they yield one part and raise
            // ArgumentException.
            var parts = d.ToString("E17").Split('E');
            if (parts.Length != 2)
                throw new ArgumentException();
            return parts;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="linear"></param>
        /// <returns></returns>
        private double SetXAxisUpperBounds(SimpleDataset data, bool linear)
        {
            // FindXmaxBounds gives the x where y stops being below 1.0; adding 0.01 and rounding
            // to a whole number (decimal Math.Round, ties to even) turns 7.996 into 8.
            var xmax = data.GetDatasetMax(0);
            var maxXBounds = this.FindXmaxBounds(data, 1.0);
            maxXBounds = (double)Math.Round((decimal)(maxXBounds + 0.01));

            // Graph maximum is greater than threshold 
            // Use automatic calculation
            if (maxXBounds < xmax)
            {
                maxXBounds = xmax;
            }

            // Log mode moves up one decade past the value's own: 850 gives SetDecade 100, times 10
            // = 1000; an exact 1000 gives 10000.
            if (linear == false)
                return this.SetDecade(maxXBounds) * 10;
            else
                return maxXBounds;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xMaxLimit"></param>
        /// <returns></returns>
        private double FindXmaxBounds(SimpleDataset data, double xMaxLimit)
        {
            // Scans backward from the last point for the last y below xMaxLimit.
            bool found = false;
            int i = data.NumberDatapoints - 1;
            for (i = data.NumberDatapoints - 1; i >= 0; i--)
            {
                if (data.YData.GetElement(i) < xMaxLimit)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                // With x = [1,2,4,8,16] and y = [0.1,0.5,0.9,1.0,1.0], the scan stops at i = 2 and
                // returns x[3] = 8, the first point of the tail where y stays at or above the
                // limit; a hit at the first or last index returns the last x.
                if (i > 0 && i < data.NumberDatapoints - 1)
                    return data.XData.GetElement(i + 1);
                else if (i > data.NumberDatapoints)
                    return data.XData.GetElement(data.NumberDatapoints - 1);
                else
                    return data.XData.GetElement(data.NumberDatapoints - 1);
            }
            // If no y is below the limit, the last x is returned.
            return data.XData.GetElement(data.NumberDatapoints - 1);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="d"></param>
        private void SetData(PartitionCurve d)
        {
            if (d != null)
            {
                // The count comes from the x list, so a non-empty PartitionCurveYValues must hold
                // at least that many entries; an empty one makes every y 0.
                var count = d.PartitionCurveXValues.Count;
                double[] x = new double[count];
                double[] y = new double[count];
                for (var i = 0; i < count; i++)
                {
                    x[i] = (double)d.PartitionCurveXValues[i];

                    if (d.PartitionCurveYValues.Count > 0)
                    {
                        y[i] = (double)d.PartitionCurveYValues[i];
                    }
                    else
                    {
                        y[i] = 0;
                    }
                }
                Current.InitDataset("Partition Curve", x, y);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void InitializeChart()
        {
            var container = this;
            Font _defaultTextFont = new Font("Segoe UI", 8.5f, FontStyle.Regular);

            // pTransform1, xAxis1, yAxis1, plot and the axis titles set here are the shared
            // objects the other methods scale, retitle or draw against.
            pTransform1 = new CartesianCoordinates(1, 0);
            SimpleDataset[] dataset = new SimpleDataset[] { Current };
            // These autoscaled bounds are replaced by SetCoordinateBounds below.
            pTransform1.AutoScale(Current, 2, 2);
            pTransform1.SetGraphBorderDiagonal(0.175, 0.15, 0.925, 0.8);
            pTransform1.SetGraphBorderDiagonal(0.175, 0.15, 0.925, 0.8);

            // Bounds are computed in log mode regardless of the linear field, with y fixed from 0
            // to 1; Current should already hold at least two points for these rules to work.
            var xmin = this.SetXAxisLowerBounds(Current, false);
            var xmax = this.SetXAxisUpperBounds(Current, false);

            pTransform1.SetCoordinateBounds(xmin, 0, xmax, 1);
            // Each call adds a new set of chart objects; callers in this class only run it while
            // pTransform1 or plot is still null.
            Background backgroundp = new Background(pTransform1, 0, Color.White, Color.White, 1);
            container.AddChartObject(backgroundp);

            // plot background
            Background background = new Background(pTransform1, 1, Color.White);
            container.AddChartObject(background);

            // add the x-axis and y-axis
            xAxis1 = new LogAxis(pTransform1, Axis.X_AXIS);// two-pararmeter constructor
            xAxis1.SetColor(Color.Black);
            container.AddChartObject(xAxis1);

            // Only the x axis is logarithmic; the y axis stays linear over its 0–1 or autoscaled
            // range.
            yAxis1 = new LinearAxis(pTransform1, Axis.Y_AXIS);
            yAxis1.SetColor(Color.Black);
            container.AddChartObject(yAxis1);

            // setting the numeric labels
            NumericAxisLabels theAxisLabel = new NumericAxisLabels(xAxis1);
            theAxisLabel.SetColor(Color.Black);
            theAxisLabel.SetTextFont(_defaultTextFont);
            container.AddChartObject(theAxisLabel);
            NumericAxisLabels theAxisLabel1 = new NumericAxisLabels(yAxis1);
            theAxisLabel1.SetColor(Color.Black);
            theAxisLabel1.SetTextFont(_defaultTextFont);
            container.AddChartObject(theAxisLabel1);

            // setting up the textual axes lables
            Font axisTitleFont = new Font("Segoe UI", 7f, FontStyle.Regular);
            // The "Size" and "Distribution" titles are placeholders replaced by SetAxisTitles;
            // SetTextFont overrides the 7 pt constructor font with 8.5 pt.
            xAxisTitle = new AxisTitle(xAxis1, axisTitleFont, "Size");
            xAxisTitle.SetColor(Color.Black);
            xAxisTitle.SetTextFont(_defaultTextFont);
            container.AddChartObject(xAxisTitle);
            yAxisTitle = new AxisTitle(yAxis1, axisTitleFont, "Distribution");
            yAxisTitle.SetColor(Color.Black);
            yAxisTitle.SetTextFont(_defaultTextFont);
            container.AddChartObject(yAxisTitle);

            // Draw the plot with lines and points
            ChartAttribute xyattr1 = new ChartAttribute(Color.FromArgb(255, 128, 191, 20), 2.5, System.Drawing.Drawing2D.DashStyle.Solid);
            ChartAttribute symbol2 = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.Green);
            symbol2.SetSymbolSize(3);
            // The line plot draws Current, the dataset both SetData overloads fill.
            plot = new SimpleLinePlot(pTransform1, Current, xyattr1);// many-parameter constructor
            container.AddChartObject(plot);
        }

        #region Control Generated Codes
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose; the base class disposal
            // runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PartitionCurveUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Name = "PartitionCurveUserControl";
            this.PreferredSize = new System.Drawing.Size(424, 272);
            this.Size = new System.Drawing.Size(422, 270);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
