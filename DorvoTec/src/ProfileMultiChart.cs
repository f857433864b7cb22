/*
 * Builds a QCChart2D line chart from an XYDatasets set of profile curves. It can show every curve
 * at once or only the curve of one time index. The PutGroupData overloads pack the curves into a
 * GroupDataset, and InitializeChart draws axes, titles, a name label and a MultiLinePlot on that
 * group. When data is switched later, the existing group object is refilled rather than replaced,
 * so the plot created in InitializeChart keeps drawing from the same instance.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.quinncurtis.chart2dnet;

namespace DorvoTec
{
    /// <summary>
    /// Draws a group of profile curves in one chart area; single curves can be shown one after another.
    /// </summary>
    internal class ProfileMultiChart
    {
        public SimpleDataset ProfileData;
        public string Name;
        public GroupDataset group;
        public CartesianCoordinates pTransform1;
        private LinearAxis xAxis1;
        private LinearAxis yAxis1;
        private ChartAttribute[] attribArray;
        private MultiLinePlot thePlot1;

        public ProfileMultiChart()
        {
        }

        /// <summary>
        /// Draws all curves together. Empty or null data returns before anything is built, which
        /// leaves group and pTransform1 null.
        /// </summary>
        public ProfileMultiChart(ChartView chartVu, int leftoright, double min, double max, double left, double right, XYDatasets data, bool last)
        {
            chartVu.SetResizeMode(0);
            if (data == null || data.Datasets.Count == 0) return;
            PutGroupData(data);
            InitializeChart(chartVu, leftoright, min, max, left, right, data, last);
        }

        /// <summary>
        /// Draws only the curve at index time, and falls back to all curves when time is not below
        /// the curve count. Unlike the other constructor, it refreshes the view at the end.
        /// </summary>
        public ProfileMultiChart(ChartView chartVu, int leftoright, double min, double max, double left, double right, XYDatasets data, bool last, int time)
        {
            chartVu.SetResizeMode(0);
            if (data == null || data.Datasets.Count == 0) return;
            if (thePlot1 != null)
                chartVu.DeleteChartObject(thePlot1);
            PutGroupData(data, time);
            InitializeChart(chartVu, leftoright, min, max, left, right, data, last);
            chartVu.Refresh();
        }

        /// <summary>
        /// Show the curve of the given time step.
        /// </summary>
        public void Animate(XYDatasets data, int time)
        {
            // Only swaps the data in the group; there is no Refresh call here.
            PutGroupData(data, time);
        }

        /// <summary>
        /// The single-curve group has one row, sized by the point count of the first curve.
        /// </summary>
        private void PutGroupData(XYDatasets dataCurves, int time)
        {
            int numCurves = dataCurves.Datasets.Count;
            if (numCurves < 1) return;
            int numPoints = dataCurves.Datasets[0].Length;
            double[] xValues = new double[numPoints];
            double[,] yValues = new double[1, numPoints];
            // Rows are cleared from the existing group before the new data is written into it.
            for (int j = 0; group != null && j < numCurves; j++)
            {
                group.DeleteGroup(j);
            }
            // For example, with 5 curves, time 2 shows the third curve alone, while time 5 or more
            // falls through to the all-curves path.
            if (time < numCurves)
            {
                XYDataset curve = dataCurves.Datasets[time];
                GroupDataset timeGroup;
                for (int c = 0; c < curve.Length; c++)
                {
                    xValues[c] = curve.x[c];
                    yValues[0, c] = curve.y[c];
                }
                timeGroup = new GroupDataset(dataCurves.Name, xValues, yValues);
                // On the first call the new group is used directly. After that, Copy fills the
                // instance that the plot already holds.
                if (group == null) group = timeGroup;
                else group.Copy(timeGroup);
                return;
            }
            // The full rebuild below assigns a new group object, so the old reference is saved and
            // refilled with Copy, and then restored as group.
            GroupDataset shownGroup = group;
            PutGroupData(dataCurves);
            if (shownGroup != null) { shownGroup.Copy(group); group = shownGroup; }
        }

        private void PutGroupData(XYDatasets dataCurves)
        {
            int numCurves = dataCurves.Datasets.Count;
            if (numCurves < 1) return;
            int numPoints = dataCurves.Datasets[0].Length;
            double[] xValues = new double[numPoints];
            // There is one row per curve, but the x array is shared, so every curve is drawn
            // against the x values written last.
            double[,] yValues = new double[numCurves, numPoints];
            string groupName;
            for (int j = 0; j < numCurves; j++)
            {
                XYDataset curve = dataCurves.Datasets[j];
                for (int c = 0; c < curve.Length; c++)
                {
                    xValues[c] = curve.x[c];
                    yValues[j, c] = curve.y[c];
                }
            }
            groupName = dataCurves.Name;
            group = new GroupDataset(groupName, xValues, yValues);
        }

        private void InitializeChart(ChartView chartVu, int leftorright, double min, double max, double left, double right, XYDatasets dataCurves, bool last)
        {
            Font boldFont = new Font("Segoe UI", 7f, FontStyle.Bold);
            pTransform1 = new CartesianCoordinates(0, 0);
            // The coordinates are auto-scaled to the data, and then left, min, right and max are
            // passed as the graph border diagonal.
            pTransform1.AutoScale(group, 2, 2);
            pTransform1.SetGraphBorderDiagonal(left, min, right, max);
            Background graphBackground = new Background(pTransform1, 0, Color.White, Color.White, 1);
            chartVu.AddChartObject(graphBackground);
            Background plotBackground = new Background(pTransform1, 1, Color.White);
            chartVu.AddChartObject(plotBackground);

            xAxis1 = new LinearAxis(pTransform1, 0);
            xAxis1.SetColor(Color.Black);
            chartVu.AddChartObject(xAxis1);

            Font regularFont = new Font("Segoe UI", 7f, FontStyle.Regular);
            if (dataCurves.Datasets.Count > 0)
            {
                AxisTitle xAxisTitle = new AxisTitle(xAxis1, regularFont, dataCurves.Datasets[0].xname);
                xAxisTitle.SetColor(Color.Black);
                xAxisTitle.SetTextFont(boldFont);
                chartVu.AddChartObject(xAxisTitle);
            }

            NumericAxisLabels xAxisLab = new NumericAxisLabels(xAxis1);
            xAxisLab.SetColor(Color.Black);
            xAxisLab.SetTextFont(boldFont);
            chartVu.AddChartObject(xAxisLab);

            yAxis1 = new LinearAxis(pTransform1, 1);
            yAxis1.SetColor(Color.Black);
            chartVu.AddChartObject(yAxis1);

            NumericAxisLabels yAxisLab = new NumericAxisLabels(yAxis1);
            yAxisLab.SetColor(Color.Black);
            yAxisLab.SetTextFont(boldFont);
            chartVu.AddChartObject(yAxisLab);

            // The y title is taken from the first curve; the x title is guarded by a count check,
            // but this line is not.
            AxisTitle yAxisTitle = new AxisTitle(yAxis1, regularFont, dataCurves.Datasets[0].yname);
            yAxisTitle.SetColor(Color.Black);
            yAxisTitle.SetTextFont(boldFont);
            chartVu.AddChartObject(yAxisTitle);

            // The name is placed 65% of the way from left to right and 15% of the way up from min.
            // For example, left 0.1 and right 0.9 give x 0.62.
            StringLabel nameLabel = new StringLabel(pTransform1, regularFont, group.GetDataName(), 0.65 * (right - left) + left, min + 0.15 * (max - min), 3);
            chartVu.AddChartObject(nameLabel);

            attribArray = new ChartAttribute[group.GetNumberGroups()];
            ArrayList colors = new ArrayList();
            int numGroups = group.GetNumberGroups();
            // With no rows, attribArray stays empty and no plot is created.
            if (numGroups == 0) return;
            int red = 128;
            int green = 191;
            int blue = 20;
            double maxAlpha = 255;
            // Every curve uses the same green RGB (128, 191, 20), and only the alpha changes. The
            // step spreads 235 over the number of rows.
            double alphaStep = (maxAlpha - 20) / numGroups;
            int alpha = 0;
            for (int j = 0; j < numGroups; j++)
            {
                // Earlier rows are more transparent. For example, with 4 rows alphaStep is 58.75,
                // truncated to 58, which gives alphas 23, 81, 139 and 197. A single row gets an
                // alpha of 20.
                alpha = (int)maxAlpha - (int)alphaStep * (numGroups - j);
                if (red > 255) red = 0;
                if (green > 255) green = 0;
                if (blue > 255) blue = 0;
                if (alpha > 255 || alpha < 0) alpha = 255;
                if (red < 0) red = 0;
                if (green < 0) green = 0;
                if (blue < 0) blue = 0;
                Color curveColor = Color.FromArgb(alpha, red, green, blue);
                colors.Add(curveColor);
                ChartAttribute attrib = new ChartAttribute((Color)colors[j], 2, DashStyle.Solid);
                attribArray[j] = (ChartAttribute)attrib.Clone();
            }
            // The plot keeps this group instance, which is why the later data switches refill it
            // instead of replacing it.
            thePlot1 = new MultiLinePlot(pTransform1, group, attribArray);
            chartVu.AddChartObject(thePlot1);
        }
    }
}
