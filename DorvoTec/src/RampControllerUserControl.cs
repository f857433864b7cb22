/*
 * Plots a list of DataXY points as a filled line-and-marker chart of Conversion % against Time.
 * The constructor runs with no data, so it builds no chart. ActionPerformed loads the points into
 * the Current dataset, builds the chart objects on the first call that has data, then rescales
 * both axes and redraws.
 */
using com.quinncurtis.chart2dnet;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorvoTec
{
    public class RampControllerUserControl : ChartView
    {
        /// <summary>
        /// Still null when the constructor passes it on, so both calls there do nothing.
        /// ActionPerformed uses its own argument, not this field.
        /// </summary>
        ArrayList data = null;
        public ArrayList Data
        {
            get { return data; }
            set { data = value; }
        }
        public RampControllerUserControl()
        {
            this.InitializeComponent();
            this.SetData(data);
            this.InitializeChart(data);
        }

        /// <summary>
        /// Each call with data replaces the dataset. Chart objects are built only once, because
        /// thePlot1 is null only before the first build.
        /// </summary>
        public void ActionPerformed(ArrayList data)
        {
            if (data != null)
            {
                this.SetData(data);
                if (this.thePlot1 == null)
                {
                    this.InitializeChart(data);
                }
                pTransform1.AutoScale(Current, 2, 2);
                xAxis1.CalcAutoAxis();
                yAxis1.CalcAutoAxis();
                this.UpdateDraw();
            }

        }

        /// <summary>
        /// Every element must be a DataXY, or the cast throws. Each point's X and Y go into
        /// parallel arrays, which replace the "Conversion" dataset in Current; an empty list gives
        /// an empty dataset.
        /// </summary>
        private void SetData(ArrayList data)
        {
            if (data != null)
            {
                int n = data.Count;
                Point2D point = new Point2D();
                int numPts = this.Current.GetNumberDatapoints();
                numPts = this.Current.GetNumberDatapoints();
                double[] x = new double[n];
                double[] y = new double[n];

                for (int i = 0; i < n; i++)
                {
                    if (data != null)
                    {
                        x[i] = ((DataXY)data[i]).X;
                        y[i] = ((DataXY)data[i]).Y;
                        point.X = ((DataXY)data[i]).X;
                        point.Y = ((DataXY)data[i]).Y;
                    }
                }

                Current.InitDataset("Conversion", x, y);
            }
        }
        /// <summary>
        /// Builds, in order, the auto-scaled coordinates, two white backgrounds, the two axes with
        /// numeric labels and titles, and the plot of Current. Each object is added to this view.
        /// The plot area is framed by the corners (.175, .15) and (.925, .8).
        /// </summary>
        public void InitializeChart(ArrayList data)
        {
            if (data != null)
            {
                ChartView cview = this;
                Font theTextFont = new Font("Segoe UI", 7, System.Drawing.FontStyle.Regular);
                this.pTransform1 = new CartesianCoordinates(0, 0);
                SimpleDataset[] dataarray = { this.Current };
                pTransform1.AutoScale(this.Current, 2, 2);
                pTransform1.SetGraphBorderDiagonal(.175, .15, .925, .8);
                Background cornersbkg = new Background(pTransform1, 0, Color.White, Color.White, 1);
                cview.AddChartObject(cornersbkg);
                // The coordinate background is white with no boundary
                Background graphbkg = new Background(pTransform1, 1, Color.White);
                cview.AddChartObject(graphbkg);
                // X Axis is located below the plot area
                xAxis1 = new LinearAxis(pTransform1, 0);
                xAxis1.SetColor(Color.Black);
                cview.AddChartObject(xAxis1);

                // Y Axis is located to the left of the plot area
                yAxis1 = new LinearAxis(pTransform1, 1);
                yAxis1.SetColor(Color.Black);
                cview.AddChartObject(yAxis1);



                // Create the numerical labels for x axis
                NumericAxisLabels xLabels = new NumericAxisLabels(xAxis1);
                xLabels.SetColor(Color.Black);
                xLabels.SetTextFont(theTextFont);
                cview.AddChartObject(xLabels);

                // Create the numerical labels for y axis
                NumericAxisLabels yLabels = new NumericAxisLabels(yAxis1);
                yLabels.SetColor(Color.Black);
                yLabels.SetTextFont(theTextFont);
                cview.AddChartObject(yLabels);

               Font myfont3 = new Font("Segoe UI", 7, FontStyle.Regular);
                AxisTitle xtitle = new AxisTitle(xAxis1, myfont3, "Time");
                xtitle.SetColor(Color.Black);
                xtitle.SetTextFont(theTextFont);
                cview.AddChartObject(xtitle);


                // Add the y axis label 
                AxisTitle ytitle = new AxisTitle(yAxis1, myfont3, "Conversion, %");
                ytitle.SetColor(Color.Black);
                ytitle.SetTextFont(theTextFont);
                cview.AddChartObject(ytitle);

                // The line and the markers share the green colour; the fill is the same green with
                // alpha 150.
                ChartAttribute cattr1 = new ChartAttribute(Color.FromArgb(128, 191, 20), 2, DashStyle.Solid);
                Color colorfill = Color.FromArgb(150, Color.FromArgb(128, 191, 20));
                cattr1.SetFillFlag(true);
                cattr1.FillColor = colorfill;
                ChartAttribute cattr2 = new ChartAttribute(Color.FromArgb(128, 191, 20), 2, DashStyle.Solid, colorfill);
                cattr2.SetSymbolSize(4);
                thePlot1 = new SimpleLineMarkerPlot(pTransform1, this.Current,
                    11, cattr1, cattr2, 0, 1);
                cview.AddChartObject(thePlot1);
                
            }
        }
        /// <summary>
        /// Null until InitializeChart runs with data; ActionPerformed rescales through it after
        /// that.
        /// </summary>
        public CartesianCoordinates pTransform1;

        public SimpleLineMarkerPlot thePlot1;

        LinearAxis xAxis1;
        LinearAxis yAxis1;

        /// <summary>
        /// Shared by SetData, which fills it, and by the plot and scaling, which read it.
        /// </summary>
        public SimpleDataset Current = new SimpleDataset();

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            // RampControllerUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RampControllerUserControl";
            this.Size = new System.Drawing.Size(393, 274);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
