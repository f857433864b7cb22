/*
 * A Windows Forms chart control that plots conversion data as a filled green line with circle
 * markers. Callers pass a list of DataXY points to ActionPerformed, which copies them into the
 * shared dataset Current through SetData. On the first call it builds the chart objects with
 * InitializeChart, then rescales the axes to the data and redraws. SetAxisTitles can run before or
 * after the chart exists, because it stores the title texts that InitializeChart later reads.
 */
namespace DorvoTec
{
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using com.quinncurtis.chart2dnet;

    public class ConversionDataUserControl : ChartView
    {
        private AxisTitle xAxisTitle;
        private AxisTitle yAxisTitle;
        /// <summary>
        /// These default title texts are used by InitializeChart unless SetAxisTitles replaces them
        /// first.
        /// </summary>
        private string xAxisTitleText = "Time";
        private string yAxisTitleText = "Conversion, %";
        ArrayList data;
        public CartesianCoordinates pTransform1;
        public SimpleLineMarkerPlot thePlot1;
        LinearAxis xAxis1;
        LinearAxis yAxis1;
        /// <summary>
        /// Current is the one dataset the plot draws. SetData refills this same object in place
        /// rather than assigning a new one.
        /// </summary>
        public SimpleDataset Current = new SimpleDataset();

        private IContainer components;

        public ConversionDataUserControl()
            : base() 
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // At construction the data field is still null, so SetData and InitializeChart both
            // return at once. The chart is first built by ActionPerformed.
            SetData(data);
            InitializeChart(data);
        }

        /// <summary>
        /// Every element must be a DataXY, or the cast throws. For example, points (0,0) and (5,40)
        /// give xval {0,5} and yval {0,40}. An empty list resets the dataset to zero points.
        /// </summary>
        private void SetData(ArrayList data)
        {
            if (data == null) 
                return;

            int n = data.Count;
            Point2D updatePoint = new Point2D();

            int nel = Current.GetNumberDatapoints();
            for (int i = 0; i < nel; ++i)
                ;

            // add all of the new data points
            nel = Current.GetNumberDatapoints();
            double[] xval = new double[n];
            double[] yval = new double[n];
            for (int i = 0; i < n; ++i)
            {
                if (data != null)
                {
                    xval[i] = ((DataXY)data[i]).X;
                    yval[i] = ((DataXY)data[i]).Y;

                    updatePoint.X = ((DataXY)data[i]).X;
                    updatePoint.Y = ((DataXY)data[i]).Y;
                }
            }
            // This replaces all earlier points in Current with the new arrays under the name
            // "Conversion".
            Current.InitDataset("Conversion", xval, yval);
        }

        /// <summary>
        /// Setting this only stores the list and does not redraw. ActionPerformed takes its own
        /// argument, not this field.
        /// </summary>
        public ArrayList Data
        { get { return data; } set { data = value; } }

        public void SetAxisTitles(string _xAxisTitle, string _yAxisTitle)
        {
            xAxisTitleText = _xAxisTitle;
            yAxisTitleText = _yAxisTitle;
            // If the axes are not built yet, only the texts are kept, and InitializeChart applies
            // them later.
            if (xAxis1 == null || yAxis1 == null)
                return;

            // The old title objects are removed before new ones are added, so repeated calls do
            // not stack titles on the chart.
            DeleteChartObject(xAxisTitle);
            DeleteChartObject(yAxisTitle);

            Font fontPlain = new Font("Segoe UI", (float)7, FontStyle.Regular);
            xAxisTitle = new AxisTitle(xAxis1, fontPlain, _xAxisTitle);
            yAxisTitle = new AxisTitle(yAxis1, fontPlain, _yAxisTitle);
            AddChartObject(xAxisTitle);
            AddChartObject(yAxisTitle);
            UpdateDraw();
        }

        public void ActionPerformed(ArrayList data)
        {
            if (data == null)
                return;

            SetData(data);

            // The null check on thePlot1 makes the chart objects get built only once, on the first
            // call with data. A second build would add a second set of axes and plots.
            if (thePlot1 == null)
                InitializeChart(data);

            // The coordinate ranges are re-fitted to the current data on every update. The axis
            // tick layout is then recalculated to match the new ranges.
            pTransform1.AutoScale(Current, ChartObj.AUTOAXES_FAR, ChartObj.AUTOAXES_FAR);
            xAxis1.CalcAutoAxis();
            yAxis1.CalcAutoAxis();

            UpdateDraw();
            // end action
        }

        public void InitializeChart(ArrayList data)
        {
            // The null guard here is what makes the constructor call do nothing.
            if (data == null)
                return;

            ChartView pDrawable = this;

            Font fontPlain = new Font("Segoe UI", (float)7, FontStyle.Regular);

            pTransform1 = new CartesianCoordinates(0, 0);
            SimpleDataset[] theSet1 = { Current };
            // The ranges are auto-scaled from Current, so SetData must have filled it before this
            // call.
            pTransform1.AutoScale(Current, ChartObj.AUTOAXES_FAR, ChartObj.AUTOAXES_FAR);

            // The plot area spans from 0.175 to 0.925 of the control's width and from 0.150 to
            // 0.800 of its height. This leaves margins for the tick labels and titles.
            pTransform1.SetGraphBorderDiagonal(.175, .150, .925, .800);

            Background grbackGround = new Background(pTransform1,
                                    ChartObj.GRAPH_BACKGROUND, Color.White,
                                    Color.White, ChartObj.Y_AXIS);
            pDrawable.AddChartObject(grbackGround);

            Background Background2 = new Background(pTransform1, ChartObj.PLOT_BACKGROUND,
                                    Color.White);

            pDrawable.AddChartObject(Background2);

            xAxis1 = new LinearAxis(pTransform1, ChartObj.X_AXIS);
            xAxis1.SetColor(Color.Black);
            pDrawable.AddChartObject(xAxis1);

            yAxis1 = new LinearAxis(pTransform1, ChartObj.Y_AXIS);
            yAxis1.SetColor(Color.Black);
            pDrawable.AddChartObject(yAxis1);

            NumericAxisLabels xTickLabels = new NumericAxisLabels(xAxis1);
            xTickLabels.SetColor(Color.Black);
            xTickLabels.SetTextFont(fontPlain);
            pDrawable.AddChartObject(xTickLabels);

            NumericAxisLabels yTickLabels = new NumericAxisLabels(yAxis1);
            yTickLabels.SetColor(Color.Black);
            yTickLabels.SetTextFont(fontPlain);
            pDrawable.AddChartObject(yTickLabels);

            Font fontPlainSmall = new Font("Segoe UI", (float)7, FontStyle.Regular);
            xAxisTitle = new AxisTitle(xAxis1, fontPlainSmall, xAxisTitleText);
            xAxisTitle.SetColor(Color.Black);
            xAxisTitle.SetTextFont(fontPlain);
            pDrawable.AddChartObject(xAxisTitle);

            yAxisTitle = new AxisTitle(yAxis1, fontPlainSmall, yAxisTitleText);
            yAxisTitle.SetColor(Color.Black);
            yAxisTitle.SetTextFont(fontPlain);
            pDrawable.AddChartObject(yAxisTitle);

            ///////////////////////////////////////////////////
            //	    set attributes for the plot

            ChartAttribute lineAttributes2 = new ChartAttribute(Color.FromArgb(128, 191, 20), 2.0, DashStyle.Solid);
            // This is the same green at alpha 150, so the area under the line is filled
            // semi-transparently.
            Color ColorFill = Color.FromArgb(150, Color.FromArgb(128, 191, 20));

            lineAttributes2.SetFillFlag(true);
            lineAttributes2.FillColor = ColorFill;
            ChartAttribute pointAttributes3 =
                new ChartAttribute(Color.FromArgb(128, 191, 20), 2.0, DashStyle.Solid, ColorFill);

            pointAttributes3.SetSymbolSize(4.0);

            // The plot draws Current with circle markers, using the line and fill attributes set
            // above.
            thePlot1 = new SimpleLineMarkerPlot(pTransform1, Current, ChartObj.CIRCLE,
                                                lineAttributes2, pointAttributes3,
                                                0,
                                                1);
            pDrawable.AddChartObject(thePlot1);
            // end initialize
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here, and only when disposing
            // is true. The base class is disposed in every case.
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ConversionDataUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ConversionDataUserControl";
            this.Size = new System.Drawing.Size(393, 274);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
