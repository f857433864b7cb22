/*
 * Plots one XYDataset as a single chart inside a ChartView that the caller supplies. The
 * constructor copies the points into a SimpleDataset and builds a CartesianCoordinates transform.
 * It places the graph border from the caller's left, min, right and max values. It then adds two
 * white backgrounds, two linear axes with numeric labels and titles, a filled line-and-marker plot
 * and a label with the dataset name. Every drawn object is added to chartVu. The public fields
 * expose the plotted data, its name and the transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.quinncurtis.chart2dnet;


namespace DorvoTec
{
    class ProfileChart
    {
        /// <summary>
        /// Holds a copy of the input points; stays null when the constructor received null data.
        /// </summary>
        public SimpleDataset ProfileData;
        public String Name;
        /// <summary>
        /// Coordinate system shared by every object this chart adds, so the axes, plot and name
        /// label all follow the same scale and border.
        /// </summary>
        public CartesianCoordinates pTransform1;

        public ProfileChart()
        {
           
        }

        public ProfileChart(
            ChartView chartVu, int leftoright, double min, double max, 
            double left, double right, XYDataset data, Boolean last)
        {
            // All drawing happens here at construction; the parameterless constructor leaves every
            // field null.
            this.InitializeChart(chartVu, leftoright, min, max, left, right, data, last);
        }
        void InitializeChart(ChartView chartVu, int leftorright, double min, double max, 
                        double left, double right, XYDataset data, Boolean last)
        {
            // A null dataset adds nothing to the view, and ProfileData, Name and pTransform1
            // remain null.
            if (data == null)
                return;
            int len = data.Length;
            double[] x = new double[len];
            double[] y = new double[len];
            string Syname = data.name;
            this.Name = Syname;

            // Copies the first data.Length points into new arrays, so data.x and data.y must hold
            // at least that many entries.
            for (int i = 0; i < len; i++)
            {
                x[i] = data.x[i];
                y[i] = data.y[i];
            }

            Font labelf = new Font("Segoe UI", 7.0f, FontStyle.Regular);

            ProfileData = new SimpleDataset("ProfileData", x, y);
            pTransform1 = new CartesianCoordinates(0, 0);

            SimpleDataset[] sets = { ProfileData };

            // Autoscaling sets the axis ranges from the data, with 2 and 2 passed as the autoscale
            // options.
            pTransform1.AutoScale(sets, 2, 2);
            // The caller's four values set the graph border after autoscaling, so the border does
            // not come from the data.
            pTransform1.SetGraphBorderDiagonal(left, min, right, max);

            Background Axis1bg = new Background(pTransform1, 0, Color.White, Color.White, 1);

            chartVu.AddChartObject(Axis1bg);

            Background BordpVu = new Background(pTransform1, 1, Color.White);
            chartVu.AddChartObject(BordpVu);

            Color AxisColor1 = Color.Black;
            int TickLen = 5;
            int TickLen2 = 10;


            LinearAxis axis4 = new LinearAxis(pTransform1, 0); // Make an x axis
            axis4.SetColor(AxisColor1);
            chartVu.AddChartObject(axis4);

            Font labelf2 = new Font("Segoe UI", 7.0f, FontStyle.Regular);

            // Built with labelf2, then switched to labelf below; both fonts are Segoe UI 7
            // regular, so the look is unchanged.
            AxisTitle axisL2lb = new AxisTitle(axis4, labelf2, data.xname);
            axisL2lb.SetColor(AxisColor1);
            axisL2lb.SetTextFont(labelf);
            chartVu.AddChartObject(axisL2lb);

            // Second axis; its title below uses data.yname while axis4 carries data.xname.
            LinearAxis axis2 = new LinearAxis(pTransform1, 1);

            axis2.SetColor(AxisColor1);
            chartVu.AddChartObject(axis2);

            NumericAxisLabels axislb2 = new NumericAxisLabels(axis2);
            axislb2.SetColor(AxisColor1);
            axislb2.SetTextFont(labelf);
            chartVu.AddChartObject(axislb2);

            AxisTitle axis2lb = new AxisTitle(axis2, labelf2, data.yname);

            axis2lb.SetColor(AxisColor1);
            axis2lb.SetTextFont(labelf);
            chartVu.AddChartObject(axis2lb);

            NumericAxisLabels axislb4 = new NumericAxisLabels(axis4);
            axislb4.SetColor(AxisColor1);
            axislb4.SetTextFont(labelf);
            chartVu.AddChartObject(axislb4);



            Color OzGainLineColor = Color.FromArgb(150, 189, 207, 239);
            ChartAttribute CartForce = new ChartAttribute(OzGainLineColor, 2.0, DashStyle.Solid);

            Color OzGaination = Color.White;
            ChartAttribute PltForce = new ChartAttribute(OzGaination, 1.0, DashStyle.Solid, OzGaination);
            PltForce.SetSymbolSize(0);


            Color OzOriginsdata = Color.FromArgb(128, 191, 20);

            // Line attribute with fill turned on; the fill is the same green with alpha 150 of
            // 255, so the area under the profile shows as translucent.
            ChartAttribute ConsLine = new ChartAttribute(OzOriginsdata, 2.0,
                                                 DashStyle.Solid);
            Color OzOriginsfill = Color.FromArgb(150, OzOriginsdata);
            ConsLine.SetFillFlag(true);
            ConsLine.FillColor = OzOriginsfill;
            // Marker attribute in the same green, with the symbol size set to 2 on the next line.
            ChartAttribute LineAt = new ChartAttribute(OzOriginsdata, 2.0, DashStyle.Solid,
                                                        OzOriginsfill);

            LineAt.SetSymbolSize(2.0);
            // Draws ProfileData using ConsLine for the filled line and LineAt for the markers.
            SimpleLineMarkerPlot plot5 =
                        new SimpleLineMarkerPlot(pTransform1, ProfileData, 1, ConsLine, LineAt, 0, 1);
            chartVu.AddChartObject(plot5);

            // Places the dataset name at 65% across and 15% up the caller's bounds; for example,
            // left 0, right 10, min 0 and max 100 put it at (6.5, 15).
            StringLabel XStr2 = new StringLabel(pTransform1, labelf2, Syname, 0.65 * (right - left) + left, min + 0.15 * (max - min),
                            3);

            chartVu.AddChartObject(XStr2);

        }
    }
}
