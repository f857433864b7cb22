/*
 * Plots a particle-size distribution from a Distribution's PsdXSizes and PsdXValues as a line on
 * this chart view, and can overlay measured points as scatter symbols. The first ActionPerformed
 * builds the coordinate system, axes and line plot through InitializeChart. Later calls refill the
 * shared Current dataset in place, recompute the coordinate bounds and redraw. Addpoints divides
 * the user's y values by 100 and sizes the x range from NewSet, the dataset captured at
 * initialisation. Axis bounds come from SetXAxisLowerBounds, SetXAxisUpperBounds and SetDecade,
 * which snaps values to powers of ten for the log scales. An upper bound of zero stops an update
 * before the bounds change.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using com.quinncurtis.chart2dnet;
using DorvoTec;

namespace DorneNor
{
    /// <summary>
    /// Derives from the chart view itself, so every axis, background and plot is added to this
    /// control, and UpdateDraw repaints it directly.
    /// </summary>
    public class BreakageFunctionUserControl : com.quinncurtis.chart2dnet.ChartView
    {
        public Distribution d; //Distribution with the parameter that is going to be optimized
        public Distribution newDistr; //Distribution with parameter optimized
        /// <summary>
        /// Scratch arrays that GetNewData rebuilds on each update before they are loaded into
        /// Current; their length equals the distribution's PsdXSizes count.
        /// </summary>
        private double[] x2, y2;
        private com.quinncurtis.chart2dnet.ChartView chartVu;
        private SimpleLinePlot thePlot2;
        private SimpleScatterPlot xyPlot;
        private SimpleDataset NewSet;
        private CartesianCoordinates pTransform1;
        private LinearAxis xAxis1;
        private LogAxis xAxisLog;
        private LinearAxis yAxis1;
        /// <summary>
        /// lowerXAxis is the floor that SetXAxisLowerBounds compares against; with 1, data whose
        /// smallest size is 1 or more start the x axis at 1.
        /// </summary>
        private double lowerXAxis = 1, upperXAxis = 2048;
        /// <summary>
        /// Dataset drawn by thePlot2; ActionPerformed reloads it with InitDataset rather than
        /// replacing it, so the plot keeps pointing at the same object.
        /// </summary>
        private SimpleDataset Current;
        private SimpleDataset userPoints;
        /// <summary>
        /// Holds the C# default false unless assigned, which builds log scales on both axes; it
        /// must be set before InitializeChart, because the axis types are fixed there.
        /// </summary>
        private bool linear;
        private System.ComponentModel.IContainer components;

        public BreakageFunctionUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Performs action when new breakage function is generated 
        /// </summary>
        /// <param name="dd"></param>
        public void ActionPerformed(Distribution dd)
        {
            newDistr = dd;
            // thePlot2 is created only at the end of InitializeChart, so if initialisation
            // returned early (null distribution or zero upper bound), the next call tries to build
            // the chart again.
            if (thePlot2 == null)
            {
                InitializeChart(dd);
                return;
            }

            GetNewData(newDistr);
      
            if (newDistr == null)
                return;

            // GetNewData just sized x2 and y2 from PsdXSizes, so the arrays match this count.
            // Current, which the plot holds, is refilled from them.
            Current.InitDataset("Current", x2, y2);

            // Bounds are recomputed because the new distribution can span a different range; a y
            // minimum of 0.035 gives SetDecade 0.01 and ymin 0.001, and a maximum of 0.98 gives
            // 0.1 and ymax 1.
            double lower = SetXAxisLowerBounds(Current, linear);
            double upper = SetXAxisUpperBounds(Current, linear);
            double ymin = SetDecade(Current.GetDatasetMin(ChartObj.Y_AXIS)) / 10;
            double ymax = SetDecade(Current.GetDatasetMax(ChartObj.Y_AXIS)) * 10;
            // A zero upper bound arises when FindXmaxBounds yields a size that rounds to 0; the
            // previous bounds and drawing are then kept.
            if (upper == 0)
                return;

            if (linear)
            {
                // On the linear scale y is fixed at 0 to 1, whatever the data range.
                pTransform1.SetCoordinateBounds(lower, 0, upper, 1);
            }
            else
            {
                pTransform1.SetCoordinateBounds(lower, ymin, upper, ymax);
            }
            this.UpdateDraw();
        }

        public void Addpoints(List<DataXY> dataxy)
        {
            double[] xpoint = new double[dataxy.Count];
            double[] ypoint = new double[dataxy.Count];
            for (int i = 0; i < dataxy.Count; i++)
            {
                xpoint[i] = dataxy[i].X;
                // Dividing by 100 puts the points on the same 0 to 1 scale as the curve, so 45
                // becomes 0.45.
                ypoint[i] = dataxy[i].Y / 100;
            }

            userPoints = new SimpleDataset("Data", xpoint, ypoint);

            // The x range comes from the first distribution's data and the y range is reset to 0
            // to 1, or on the log scale from a decade below the data minimum to 1. Before
            // InitializeChart has run there is no NewSet, so the
            // bounds are left alone.
            if (NewSet != null)
            {
                double lower = SetXAxisLowerBounds(NewSet, linear);
                double upper = SetXAxisUpperBounds(NewSet, linear);
                if (upper == 0)
                    return;

                if (linear)
                {
                    pTransform1.SetCoordinateBounds(lower, 0, upper, 1);
                }
                else
                {
                    pTransform1.SetCoordinateBounds(lower, SetDecade(NewSet.GetDatasetMin(ChartObj.Y_AXIS)) / 10, upper, 1);
                }
            }
          
            // userPoints was just assigned, so this branch runs on every call, and each call adds
            // a further scatter plot object to the view.
            if (userPoints != null)
            {
                // Same green as the curve but with alpha 180, so the larger symbols are partly
                // transparent over the line.
                Color color = Color.FromArgb(180, 128, 191, 020);
                ChartAttribute att = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, color);
                att.SetSymbolSize(10.0);
                xyPlot = new SimpleScatterPlot(pTransform1, userPoints, 5, att);
                this.AddChartObject(xyPlot);
                this.UpdateDraw();
            }
        }
  
        private void GetNewData(Distribution distr)
        {
            // A null distribution leaves x2 and y2 as they were; ActionPerformed then returns on
            // its own null check before using them.
            if (distr == null)
                return;

            // PsdXSizes sets the length; an empty PsdXValues list fills y with zeros rather than
            // being indexed.
            int size = distr.PsdXSizes.Count;
            x2 = new double[size];
            y2 = new double[size];
            for (int i = 0; i < size; i++)
            {
                if (distr != null)
                {
                    if (distr.PsdXSizes.Count > 0)
                    {
                        x2[i] = (double)distr.PsdXSizes[i];
                    }
                    else
                    {
                        x2[i] = 0;
                    }

                    if (distr.PsdXValues.Count > 0)
                        y2[i] = (double)distr.PsdXValues[i];
                    else
                    {
                        y2[i] = 0;
                    }
                }
            }
        }

        public void InitializeChart(Distribution d)
        {
            // This local hides the chartVu field, so every object below goes to this control.
            com.quinncurtis.chart2dnet.ChartView chartVu = this;
            if (d == null)
                return;

            // Same copying as GetNewData, but into fresh local arrays.
            int size = d.PsdXSizes.Count;
            double[] x = new double[size];
            double[] y = new double[size];
            for (int i = 0; i < size; i++)
            {
                x[i] = (double)d.PsdXSizes[i];
                if (d.PsdXValues.Count > 0)
                    y[i] = (double)d.PsdXValues[i];
                else
                {
                    y[i] = 0;
                }
            }
            System.Drawing.Font labelfont = new System.Drawing.Font("Segoe UI", 8.5F, System.Drawing.FontStyle.Regular);
            // Current and NewSet start from the same first distribution. ActionPerformed later
            // refills Current, while NewSet keeps the initial data for Addpoints to size against.
            Current = new SimpleDataset("Current", x, y);
            NewSet = new SimpleDataset("New", x, y);

            if (linear)
            {
                pTransform1 = new CartesianCoordinates(ChartObj.LINEAR_SCALE, ChartObj.LINEAR_SCALE);
            }
            else
            {
                pTransform1 = new CartesianCoordinates(ChartObj.LOG_SCALE, ChartObj.LOG_SCALE);
            }
            SimpleDataset[] dd = { Current };
            // AutoScale sets initial ranges, but SetCoordinateBounds below replaces them whenever
            // the upper bound is nonzero.
            pTransform1.AutoScale(dd, 2, 2);
            double lower = SetXAxisLowerBounds(Current, linear);
            double upper = SetXAxisUpperBounds(Current, linear);
            double ymin = SetDecade(Current.GetDatasetMin(ChartObj.Y_AXIS)) / 10;
            double ymax = SetDecade(Current.GetDatasetMax(ChartObj.Y_AXIS)) * 10;
            // Returning here adds no axes or plot and leaves thePlot2 null, so ActionPerformed
            // will call InitializeChart again next time.
            if (upper == 0)
                return;

            if (linear)
            {
                pTransform1.SetCoordinateBounds(lower, 0, upper, 1);
            }
            else
            {
                pTransform1.SetCoordinateBounds(lower, ymin, upper, ymax);
            }
           
            // Places the plot area as fractions of the view, leaving margins on the left and
            // bottom for axis labels and titles.
            pTransform1.SetGraphBorderDiagonal(0.175, 0.15, 0.925, 0.8);

            Background bg = new Background(pTransform1, ChartObj.GRAPH_BACKGROUND, Color.White, Color.White, 1);
            chartVu.AddChartObject(bg);

            Background plotbg = new Background(pTransform1, ChartObj.PLOT_BACKGROUND, Color.White);
            chartVu.AddChartObject(plotbg);

            // SetXAxis needs pTransform1 already built, since each axis it creates is bound to
            // that transform.
            SetXAxis(chartVu, upper);

            if (linear)
            {
                yAxis1 = new LinearAxis(pTransform1, ChartObj.Y_AXIS);
                yAxis1.SetColor(System.Drawing.Color.Black);
                chartVu.AddChartObject(yAxis1);


                NumericAxisLabels nwylabel = new NumericAxisLabels(yAxis1);
                nwylabel.SetColor(System.Drawing.Color.Black);
                nwylabel.SetTextFont(labelfont);
                chartVu.AddChartObject(nwylabel);

                System.Drawing.Font f3 = new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
                AxisTitle yl1 = new AxisTitle(yAxis1, f3, "Selection Function");
                yl1.SetColor(System.Drawing.Color.Black);
                yl1.SetTextFont(labelfont);
                chartVu.AddChartObject(yl1);
            }
            else
            {
                //Y - axis you need to set it to log 
                LogAxis yAxisLog = new LogAxis(pTransform1, ChartObj.Y_AXIS);
                yAxisLog.SetColor(System.Drawing.Color.Black);
                chartVu.AddChartObject(yAxisLog);

                NumericAxisLabels nwylabel = new NumericAxisLabels(yAxisLog);
                nwylabel.SetColor(System.Drawing.Color.Black);
                nwylabel.SetTextFont(labelfont);
                chartVu.AddChartObject(nwylabel);

                System.Drawing.Font f3 = new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
                AxisTitle yl1 = new AxisTitle(yAxisLog, f3, "Selection Function");
                yl1.SetColor(System.Drawing.Color.Black);
                yl1.SetTextFont(labelfont);
                chartVu.AddChartObject(yl1);
            }
     
            Color newcolor = Color.FromArgb(255, 128, 191, 020);
            ChartAttribute curLine = new ChartAttribute(newcolor, 2.5, System.Drawing.Drawing2D.DashStyle.Solid);
            ChartAttribute curPoint = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, newcolor);
            curPoint.SetSymbolSize(3.0);
            // Binding the line plot to Current is what lets ActionPerformed update the curve by
            // refilling that dataset.
            thePlot2 = new SimpleLinePlot(pTransform1, Current, curLine);
            chartVu.AddChartObject(thePlot2);

            Color newcolor2 = Color.FromArgb(255, 128, 191, 020);
            ChartAttribute curLine2 = new ChartAttribute(newcolor2, 3.0, System.Drawing.Drawing2D.DashStyle.Solid);
            ChartAttribute curPoint2 = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, newcolor2);
            curPoint2.SetSymbolSize(3.0);
        }

        private void SetXAxis(ChartView chartVu, double upperX)
        {
            System.Drawing.Font f3 = new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
            System.Drawing.Font labelfont = f3;
            AxisTitle xl = null;
            NumericAxisLabels nwxlabel = null;
            if (linear)
            {
                xAxis1 = new LinearAxis(pTransform1, ChartObj.X_AXIS);
                xAxis1.SetColor(System.Drawing.Color.Black);
                // Aims at about 20 tick intervals across the range; the cast truncates, so an
                // upper bound of 850 gives a spacing of 42.
                xAxis1.AxisTickSpace = (int)(upperX / 20);
                chartVu.AddChartObject(xAxis1);
                xl = new AxisTitle(xAxis1, f3, "Particle Size");
                xl.SetColor(System.Drawing.Color.Black);
                xl.SetTextFont(labelfont);
                chartVu.AddChartObject(xl);

                nwxlabel = new NumericAxisLabels(xAxis1);
                nwxlabel.SetColor(System.Drawing.Color.Black);
                nwxlabel.SetTextFont(labelfont);
                chartVu.AddChartObject(nwxlabel);
                return;
            }
            xAxisLog = new LogAxis(pTransform1, ChartObj.X_AXIS);
            xAxisLog.SetColor(System.Drawing.Color.Black);
            chartVu.AddChartObject(xAxisLog);
            xl = new AxisTitle(xAxisLog, f3, "Particle Size");
            xl.SetColor(System.Drawing.Color.Black);
            xl.SetTextFont(labelfont);
            chartVu.AddChartObject(xl);

            nwxlabel = new NumericAxisLabels(xAxisLog);
            nwxlabel.SetColor(System.Drawing.Color.Black);
            nwxlabel.SetTextFont(labelfont);
            chartVu.AddChartObject(nwxlabel);
        }

        private double SetXAxisLowerBounds(SimpleDataset data, bool linear)
        {
            double lower = data.GetDatasetMin(ChartObj.X_AXIS);
            // A zero size cannot sit on a log axis, so the second point's x is used instead; this
            // needs at least two points.
            if (!linear && lower == 0)
                lower = data.XData[1];

            // Only a data minimum below lowerXAxis moves the axis start below it. On the log scale
            // a minimum of 0.5 gives SetDecade(0.5) = 0.1, while 38 gives SetDecade(1) = 1; on the
            // linear scale the raw minimum or lowerXAxis is returned.
            if (lowerXAxis < 0 || lower < lowerXAxis)
            {
                if (!linear)
                    return SetDecade(lower);

                return lower;
            }

            if (!linear)
                return SetDecade(lowerXAxis);

            return lowerXAxis;
        }

        private double SetDecade(double x)
        {
            // Returns the power of ten at or below the magnitude of x, read from the exponent of
            // the scientific string. 0.035 has exponent -002 and gives 0.01; 350 gives 100; 0
            // gives exponent 0 and so 1; the sign of x is dropped.
            string[] parts = ExtractScientificNotationParts(x);
            double decade = Math.Pow(10, Convert.ToInt32(parts[1]));
            return decade;
        }

        private string[] ExtractScientificNotationParts(double d)
        {
            string s = d.ToString("E17");

            // Now split the string into its mantissa and exponent components
            string[] parts = s.Split('E');
            // NaN and infinities format without an E, so they yield one part and end here in an
            // ArgumentException.
            if (parts.Length != 2)
            {
                throw new ArgumentException();
            }

            return parts;
        }
    
        private double SetXAxisUpperBounds(SimpleDataset data, bool linear)
        {
            double upper = data.GetDatasetMax(ChartObj.X_AXIS);
            // FindXmaxBounds finds where the curve's y values reach 1.0, as traced below.
            double max1 = FindXmaxBounds(data, 1.0);
            // Adding 0.01 and rounding to a whole number turns 850.3 into 850; the decimal
            // overload rounds halves to even, so values up to about 0.49 become 0, which callers
            // treat as no usable bound. Casting a double outside decimal's range throws
            // OverflowException.
            max1 = (double)Math.Round((decimal)(max1 + 0.01));
            if (max1 < upper)
            {
                upper = max1;
            }
            // The returned value is the rounded max1; the dataset maximum read above does not
            // enter it.
            return max1;
        }

        private double FindXmaxBounds(SimpleDataset data, double xMaxLimit)
        {
            int i = 0;
            bool bCaptured = false;
            // Scans from the last point backwards for the last y below the limit; with y = 0.1,
            // 0.5, 0.9, 1.0, 1.0 at x = 10, 20, 40, 80, 160, it stops at index 2.
            for (i = data.NumberDatapoints - 1; i >= 0; i--)
            {
                double ytemp = data.YData.GetElement(i);
                if (ytemp < xMaxLimit)
                {
                    bCaptured = true;
                    break;
                }
            }
            if (bCaptured)
            {
                // For an interior index the next x is returned, the first size of the trailing run
                // at or above the limit (80 in the example). An index of 0, the last index, or no
                // y below the limit all return the last x.
                if (i > 0 && i < (data.NumberDatapoints - 1))
                {
                    return data.XData.GetElement(i + 1);
                }
                else
                {
                    if (i > data.NumberDatapoints)
                    {
                        return data.XData.GetElement(data.NumberDatapoints - 1);
                    }
                    else
                    {
                        return data.XData.GetElement(data.NumberDatapoints - 1);
                    }
                }
            }
            else
            {
                return data.XData.GetElement(data.NumberDatapoints - 1);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when Dispose is called explicitly, not from a
            // finalizer.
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
            // PsdChartUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PsdChartUserControl";
            this.PreferredSize = new System.Drawing.Size(424, 272);
            this.Size = new System.Drawing.Size(422, 270);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
