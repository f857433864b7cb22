/*
 * Draws a size distribution as a single line-and-marker series in a chart view. The constructor
 * runs with the d field still null, so SetData and InitializeChart both return at once and no
 * chart objects exist yet. The first ActionPerformed with data fills Current and builds the
 * coordinate system, axes, labels and plot around it, then rescales and redraws. Later calls only
 * reload Current and rescale, reusing the objects built the first time.
 */
using com.quinncurtis.chart2dnet;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorvoTec
{
    public class GradationDataUserControl : ChartView
    {
        /// <summary>
        /// Shared by the plot and the autoscaling; SetData reinitializes this same object, so the
        /// existing plot shows new data without being rebuilt.
        /// </summary>
        public SimpleDataset Current = new SimpleDataset();

        public CartesianCoordinates pTransform1;
        public SimpleLineMarkerPlot thePlot1;
        public Distribution d;

        //Graph axes
        LinearAxis xAxis1, yAxis1;

        private System.ComponentModel.IContainer components;

        public GradationDataUserControl()
        {
            this.InitializeComponent();
            SetData(d);
            InitializeChart(d);
        }

        public void ActionPerformed(Distribution data)
        {
            if (data == null) return;
            SetData(data);

            // Both fields are set together in InitializeChart, so the chart is built only on the
            // first non-null call; each InitializeChart run adds its own background, axes, labels
            // and plot to the view.
            if (thePlot1 == null) InitializeChart(data);
            if (pTransform1 == null) InitializeChart(data);

            // Scaling follows the freshly loaded data, and both axes recompute their ticks from
            // the new scale before the redraw.
            pTransform1.AutoScale(this.Current, 2, 2);
            xAxis1.CalcAutoAxis();
            yAxis1.CalcAutoAxis();

            // Redraw the framework
            UpdateDraw();
        }

        private void SetData(Distribution d)
        {
            if (d != null)
            {
                // Sizes set the point count; if PsdXValues is empty each y is 0, e.g. sizes [1, 2,
                // 4] with no values give (1,0), (2,0), (4,0). A non-empty PsdXValues must hold at
                // least as many entries as PsdXSizes.
                int xLength = d.PsdXSizes.Count;
                double[] x = new double[xLength];
                double[] y = new double[xLength];
                for (int i = 0; i < xLength; i++)
                {
                    x[i] = (double)d.PsdXSizes[i];
                    if (d.PsdXValues.Count > 0)
                    {
                        y[i] = (double)d.PsdXValues[i];
                    }
                    else
                    {
                        y[i] = 0;
                    }
                }
                this.Current.InitDataset("Gradation Data", x, y);
            }
        }

        public void InitializeChart(Distribution data)
        {
            // Every chart object below is tied to pTransform1, which is scaled from Current here,
            // so SetData must run before this.
            if (data == null) return;

            // Initialize the chart font
            ChartView theChartView = this;
            Font f = new Font("Segoe UI", 8.5F, FontStyle.Regular);
            pTransform1 = new CartesianCoordinates(0, 0);
            pTransform1.AutoScale(this.Current, 2, 2);
            pTransform1.SetGraphBorderDiagonal(0.175, 0.15, 0.925, .8);

            Background pBackGround = new Background(pTransform1, 0, Color.White, Color.White, 1);
            theChartView.AddChartObject(pBackGround);
            // add a border around the plot area.
            Background pGraphArea = new Background(pTransform1, 1, Color.White);
            theChartView.AddChartObject(pGraphArea);

            //Axes
            xAxis1 = new LinearAxis(pTransform1, 0);
            xAxis1.SetColor(Color.Black);
            theChartView.AddChartObject(xAxis1);

            yAxis1 = new LinearAxis(pTransform1, 1);
            yAxis1.SetColor(Color.Black);
            theChartView.AddChartObject(yAxis1);

            //Tic labels
            NumericAxisLabels xnalabels1 = new NumericAxisLabels(xAxis1);
            xnalabels1.SetColor(Color.Black);
            xnalabels1.SetTextFont(f);
            theChartView.AddChartObject(xnalabels1);

            NumericAxisLabels ynalabels1 = new NumericAxisLabels(yAxis1);
            ynalabels1.SetColor(Color.Black);
            ynalabels1.SetTextFont(f);
            theChartView.AddChartObject(ynalabels1);

            //Axis titles
            Font f1 = new Font("Segoe UI", 7F, FontStyle.Regular);
            AxisTitle xnAxisLabel1 = new AxisTitle(xAxis1, f1, "Size");
            xnAxisLabel1.SetColor(Color.Black);
            // SetTextFont replaces the 7-point font passed to the constructor, so the titles use
            // the same 8.5-point font as the tick labels.
            xnAxisLabel1.SetTextFont(f);
            theChartView.AddChartObject(xnAxisLabel1);

            AxisTitle ynAxisLabel1 = new AxisTitle(yAxis1, f1, "Distribution"); ;
            ynAxisLabel1.SetColor(Color.Black);
            ynAxisLabel1.SetTextFont(f);
            theChartView.AddChartObject(ynAxisLabel1);

            // Line and marker fill share one green; the fill's alpha of 150 against the line's 255
            // makes the markers partly transparent.
            Color pLineColor1 = Color.FromArgb(255, 128, 191, 20);
            Color pFillColor1 = Color.FromArgb(150, 128, 191, 20);
            ChartAttribute lineAttr1 = new ChartAttribute(pLineColor1, 1.0, DashStyle.Solid);
            ChartAttribute markAttr1 = new ChartAttribute(Color.White, 1.0, DashStyle.Solid, pFillColor1);
            markAttr1.SetSymbolSize(3);
            thePlot1 = new SimpleLineMarkerPlot(pTransform1, Current, 11, lineAttr1, markAttr1, 0, 1);

            theChartView.AddChartObject(thePlot1);
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created; the base class then releases the
            // chart view itself.
            if (disposing && components != null)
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
    }
}
