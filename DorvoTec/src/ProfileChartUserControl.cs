/*
 * Lays out profile curves as a two-column grid of sub-charts on a chart view, and can step that
 * grid through time. Callers pass comma-separated value strings, which GetData parses into the u
 * array, or ready datasets, or groups of datasets. Each UpdateCharts overload clears the view's
 * chart objects and resizes the control to 840 px wide, with a height set by the number of rows.
 * It then creates one ProfileChart or ProfileMultiChart per item, each in its own band of
 * normalized coordinates. The group overload keeps its groups and charts, so the context menu can
 * animate them through UpdateChartsAtTime and export the view as an image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using com.quinncurtis.chart2dnet;
using System.Drawing.Imaging;
using FarPoint.Win.Spread;
using System.IO;
using System.Collections;
using System.Globalization;

namespace DorvoTec
{
    /// <summary>
    /// 本类是对ChartView类的一个重载，将图表作为一个用户控件提供。
    /// </summary>
    public class ProfileChartUserControl : ChartView
    {
        /// <summary>
        /// Holds every ProfileChart built by the single-dataset UpdateCharts overloads; each call
        /// appends its charts here.
        /// </summary>
        private List<ProfileChart> cc;
        private ArrayList DataExport = new ArrayList();
        /// <summary>
        /// Holds one ProfileMultiChart per group, built by UpdateCharts(List&lt;XYDatasets&gt;).
        /// UpdateChartsAtTime indexes it in step with the groups, so that overload must run first.
        /// </summary>
        private ProfileMultiChart[] mc;
        /// <summary>
        /// Holds the curves parsed by GetData, one slot per input string in the same order. The
        /// string overloads read it right after parsing, so each call replaces the previous curves.
        /// </summary>
        private XYDataset[] u;
        /// <summary>
        /// Holds the groups last passed to UpdateCharts(List&lt;XYDatasets&gt;) so the Animate
        /// handler can replay them; it stays null until that overload runs.
        /// </summary>
        private List<XYDatasets> xyzDatasets;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This is a constructor of ProfileChartUserControl class. In this constructor, some basic chart control will 
        /// be initialized.
        /// </summary>
        public ProfileChartUserControl()
        {
            ChartView.SetLicensePath("CycadProcess");
            InitializeComponent();
            cc = new List<ProfileChart>();
            // A new context menu is created here, and the items below are wired to the handlers in
            // this class.
            base.ContextMenuStrip = new ContextMenuStrip();
            // Animate must stay the first menu item, because menuItem_Animate reads and toggles
            // Items[0].
            base.ContextMenuStrip.Items.Add("Animate", null, new EventHandler(menuItem_Animate));
            base.ContextMenuStrip.Items.Add("Print Preview", null, new EventHandler(menuItem_PrintPreview));
            base.ContextMenuStrip.Items.Add("Page Setup", null, new EventHandler(menuItem_PageSetup));
            base.ContextMenuStrip.Items.Add("Print", null, new EventHandler(menuItem_Print));
            // A "-" entry is shown as a separator line, not as a clickable item.
            base.ContextMenuStrip.Items.Add("-");
            base.ContextMenuStrip.Items.Add("Export Image...", null, new EventHandler(menuItem_ExportImage));
            base.ContextMenuStrip.Items.Add("Export Data...", null, new EventHandler(menuItem_ExportData));

        }

        /// <summary>
        /// Toggles the Animate check mark. Frames play only when the item becomes checked and
        /// UpdateCharts(List&lt;XYDatasets&gt;) has stored data. Frames run on the calling thread.
        /// Each frame repaints and then waits 300 ms, so 20 time steps keep the handler busy for
        /// about 6 seconds.
        /// </summary>
        private void menuItem_Animate(object sender, EventArgs e)
        {
            //animate the chart plot
            ((ToolStripMenuItem)base.ContextMenuStrip.Items[0]).Checked = !((ToolStripMenuItem)base.ContextMenuStrip.Items[0]).Checked;
            if (((ToolStripMenuItem)base.ContextMenuStrip.Items[0]).Checked && xyzDatasets != null && xyzDatasets.Count > 0)
            {
                int l = 0;
                // The frame count comes from the first group. A group with fewer time steps falls
                // back to showing all of its curves once the index passes its end.
                int numTimes = xyzDatasets[0].Datasets.Count;
                // Each step calls UpdateChartsAtTime, which ends with Refresh, so every frame is
                // painted even though Sleep holds the thread between frames.
                for (l = 0; l < numTimes; l++)
                {
                    UpdateChartsAtTime(xyzDatasets, l);
                    System.Threading.Thread.Sleep(300);
                }
            }
        }

        private void menuItem_Print(object sender, EventArgs e)
        {
        }

        private void menuItem_PageSetup(object sender, EventArgs e)
        {
        }
        private void menuItem_PrintPreview(object sender, EventArgs e)
        {
        }
        private void menuItem_ExportImage(object sender, EventArgs e)
        {
            // Export Image passes its sender and arguments straight to SaveAsFile, which shows the
            // dialog and writes the file.
            SaveAsFile(sender, e);
        }
        private void menuItem_ExportData(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Get the vlaue from string list.
        /// </summary>
        /// <param name="listdata"></param>
        public void GetData(List<string> listdata, double xScale)
        {
            int c;
            int j;
            // The array is sized to the number of strings, so its index lines up with the name and
            // title lists the callers pass.
            u = new XYDataset[listdata.Count];
            for (j = 0; j < listdata.Count; j++)
            {
                string[] s = listdata[j].Split(new char[] { ',' });
                // A row with fewer than two values leaves its slot null, which also avoids
                // dividing by zero in s.Length - 1.
                if (s.Length > 1)  //数据值最少应该大于2
                {
                    u[j] = new XYDataset(s.Length);
                    u[j].Length = s.Length;
                    for (c = 0; c < s.Length; c++)
                    {
                        // X values are spread evenly from 0 to xScale. Five values with xScale 10
                        // give x = 0, 2.5, 5, 7.5 and 10.
                        u[j].x[c] = ((double)c) * xScale / (s.Length - 1);
                        double value = 0;
                        // Parsing uses the invariant culture, because the comma already separates
                        // values. A value that cannot be parsed is plotted as 0.
                        if (double.TryParse(s[c], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        {
                            u[j].y[c] = value;
                        }
                        else
                        {
                            u[j].y[c] = 0;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Refresh the chart. The chart will be redraw if it is changed.
        /// </summary>
        /// <param name="xy"></param>
        public void UpdateCharts(List<XYDataset> xy)
        {
            int numData = 0;
            numData = xy.Count;
            // Clears the view's chart object list before the new charts are created.
            base.ResetChartObjectList();
            int themeNo = 0; //Defines the color scheme of the plot
            double vtop = 0;
            double vbottom = 0;
            double vdif = 0;
            int mod2 = numData / 2;
            bool last = false;
            int chartHeight = (numData * 300) / 2;
            double lastValue = Math.Ceiling(((double)numData) / 2);
            // The height allows one spare row, ceil(n/2)+1 rows of 250 px. Three datasets give 2
            // rows, 750 px, and vdif = 1/3 below.
            chartHeight = (int)((lastValue + 1) * 250);

            int chartWeigth = 840;
            base.PreferredSize = new Size(chartWeigth, chartHeight);
            base.Size = new Size(chartWeigth, chartHeight);
            
            int x = 0;
            int x1 = 0;
            double left = 0;
            double right = 0;
            vdif = (1.0 / (lastValue + 1));
            int ctrlPaintX = 0;
            {
                // x1 picks the column (0 left, 1 right) and ctrlPaintX picks the row. The row
                // advances only after a right-column chart, so charts fill left then right. With 3
                // datasets, chart 2 lands on the left of row 1, from about 0.367 to 0.633.
                for (x = 0; x < numData; x++)
                {
                    // Each band is trimmed by 10% at the top and bottom. Row 0 with vdif 0.25
                    // covers 0.025 to 0.225.
                    vtop = (ctrlPaintX) * vdif;
                    vbottom = (1 + ctrlPaintX) * vdif;
                    vtop += 0.1 * vdif;
                    vbottom -= 0.1 * vdif;
                    if (x1 == 0)
                    {
                        // The left column spans 0.075 to 0.425 of the width and the right column
                        // 0.575 to 0.925.
                        left = 0.075;
                        right = 0.425;
                    }
                    else
                    {
                        ctrlPaintX++;
                        left = 0.575;
                        right = 0.925;
                    }
                    // Layout stops if a band has no height, and the remaining items get no chart.
                    if (vbottom == vtop) return;
                    // Only the final chart receives last = true.
                    if ((x + 1) == numData) last = true;
                    ProfileChart profileC = new ProfileChart(this, themeNo, vtop, vbottom, left, right, xy[x], last);
                    cc.Add(profileC);
                    // Colour themes alternate 0, 1, 0, 1 from one chart to the next.
                    if (themeNo == 0)
                        themeNo = 1;
                    else if (themeNo == 1)
                        themeNo = 0;
                    if (x1 == 0)
                        x1 = 1;
                    else
                        x1 = 0;
                }
            }
        }

        /// <summary>
        /// Update the charts with XYZ datasets.
        /// </summary>
        /// <param name="xyz"></param>
        public void UpdateCharts(List<XYDatasets> xyz)
        {
            // Keeps the groups so the Animate menu item can replay them later.
            xyzDatasets = xyz;
            int numData = 0;
            numData = xyz.Count;
            // A new array replaces the previous charts, with one entry per group in the same
            // order.
            mc = new ProfileMultiChart[numData];
            base.ResetChartObjectList();

            int themeNo = 0;
            double vtop = 0.0;
            double vbottom = 0.0;
            double vdif = 0.0;
            int mod2 = numData / 2;
            bool last = false;
            int chartHeight = (numData * 300) / 2;
            double lastValue = Math.Ceiling(((double)numData) / 2);
            // Height is ceil(n/2) * 280 px, while vdif still divides by one more row. Four groups
            // give 560 px and vdif = 1/3.
            chartHeight = (int)(lastValue * 280);

            int chartWeigth = 840;
            base.PreferredSize = new Size(chartWeigth, chartHeight);
            base.Size = new Size(chartWeigth, chartHeight);
            
            int x = 0;
            int x1 = 0;
            double left = 0;
            double right = 0;
            vdif = 1.0 / (lastValue + 1);
            int ctrlPaintX = 0;
            {
                for (x = 0; x < numData; x++)
                {
                    vtop = (ctrlPaintX) * vdif;
                    vbottom = (1 + ctrlPaintX) * vdif;
                    vtop += 0.1 * vdif;
                    vbottom -= 0.1 * vdif;
                    if (x1 == 0)
                    {
                        left = 0.075;
                        right = 0.425;
                    }
                    else
                    {
                        ctrlPaintX++;
                        left = 0.575;
                        right = 0.925;
                    }
                    if (vbottom == vtop) return;
                    if ((x + 1) == numData) last = true;
                    // Each chart is stored at its group's index, and UpdateChartsAtTime uses that
                    // index to pair it with xyz[x].
                    mc[x] = new ProfileMultiChart(this, themeNo, vtop, vbottom, left, right, xyz[x], last);

                    if (themeNo == 0)
                        themeNo = 1;
                    else if (themeNo == 1)
                        themeNo = 0;
                    if (x1 == 0)
                        x1 = 1;
                    else
                        x1 = 0;
                }
            }
        }

        /// <summary>
        /// Update the charts with XYZ datasets and some setting informations.
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="time"></param>
        public void UpdateChartsAtTime(List<XYDatasets> xyz, int time)
        {
            int numData = 0;
            numData = xyz.Count;
            // xyz is walked by index against mc, so it must hold no more groups than the last call
            // to UpdateCharts(List<XYDatasets>) created.
            for (int x = 0; x < numData; x++)
            {
                mc[x].Animate(xyz[x], time);
            }
            // Refresh repaints the control at once instead of waiting for the message loop, which
            // lets the Animate loop show each frame.
            Refresh();
        }

        /// <summary>
        /// Save the file to the local harddisk.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SaveAsFile(object sender, EventArgs e)
        {
            ChartView chartVue = this;
            // The control's Name is offered as the default file name.
            string filename = Name;
            System.Windows.Forms.SaveFileDialog dlgFileSave;
            dlgFileSave = new System.Windows.Forms.SaveFileDialog();
            dlgFileSave.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.TIFF;*.PNG)|*.BMP;*.JPG;*.GIF;*.TIFF;*.PNG|All files (*.*)|*.*";
            dlgFileSave.FileName = filename;
            if (dlgFileSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filename = dlgFileSave.FileName;
                FileInfo fInfo = new FileInfo(filename);
                String fileExt = fInfo.Extension;
                // Upper-casing makes the extension match case-insensitive, so plot.jpeg and
                // PLOT.JPEG both map to JPEG. An unlisted extension such as .emf still writes BMP
                // data under that name.
                fileExt = fileExt.ToUpper();
                ImageFormat tofilenmat;
                if (fileExt == ".BMP")
                    tofilenmat = ImageFormat.Bmp;
                else if ((fileExt == ".JPG") || (fileExt == ".JPEG"))
                    tofilenmat = ImageFormat.Jpeg;
                else if (fileExt == ".GIF")
                    tofilenmat = ImageFormat.Gif;
                else if ((fileExt == ".TIF") || (fileExt == ".TIFF"))
                    tofilenmat = ImageFormat.Tiff;
                else if (fileExt == ".PNG")
                    tofilenmat = ImageFormat.Png;
                else
                    tofilenmat = ImageFormat.Bmp;
                // The view is rendered into the buffered image before SaveImage writes it to the
                // chosen path.
                BufferedImage bimg = new BufferedImage(chartVue, tofilenmat);
                bimg.Render();
                bimg.SaveImage(filename);
            }
        }

        // Update charts only the datastring
        public void UpdateCharts(object sender, List<ProfileData> profiledata, List<string> _names, double xScale)
        {
            int j;
            int numData = 0;
            List<string> list = new List<string>();
            List<string> names = new List<string>();
            // Data strings and names are collected in the same order, so index j of u, names and
            // _names all refer to one profile.
            foreach (ProfileData p in profiledata)
            {
                list.Add(p.DataString);
            }
            foreach (ProfileData p in profiledata)
            {
                names.Add(p.Name);
            }
            GetData(list, xScale);
            for (j = 0; j < names.Count; j++)
            {
                if (u[j] == null) continue;
                if (_names == null)
                {
                    // Names are comma-separated, and the first part names the curve. With "Cl,ppm"
                    // the curve is named Cl and the y title becomes "Concentration Cl, ppm".
                    string[] a = names[j].Split(new char[] { ',' });
                    if (a.Length > 0) u[j].Name = a[0];
                    // A name with a single part leaves the y title unset.
                    if (a.Length > 1) u[j].yname = "Concentration " + a[0] + ", " + a[1];
                    u[j].xname = "Length";
                }
                else
                {
                    string[] a = names[j].Split(new char[] { ',' });
                    if (a.Length > 0) u[j].Name = a[0];
                    // A supplied title list replaces the built title and is read by the same
                    // index, so it needs an entry for each profile that has data.
                    u[j].yname = _names[j];
                    u[j].xname = "Length";
                }
            }
            numData = list.Count;
            base.ResetChartObjectList();
            int themeNo = 0;
            double vtop = 0.0;
            double vbottom = 0.0;
            double vdif = 0.0;
            int mod2 = numData / 2;
            bool last = false;
            int chartHeight = (numData * 300) / 2;
            double lastValue = Math.Ceiling(((double)numData) / 2);
            // Here the rows fill the whole height: ceil(n/2) * 250 with vdif 1/rows. For 3
            // profiles that is 500 px, and the rows cover 0.05 to 0.45 and 0.55 to 0.95.
            chartHeight = (int)(lastValue * 250);

            int chartWeigth = 840;
            base.PreferredSize = new Size(chartWeigth, chartHeight);
            base.Size = new Size(chartWeigth, chartHeight);
            
            int x = 0;
            int x1 = 0;
            double left = 0;
            double right = 0;
            vdif = 1.0 / lastValue;
            int ctrlPaintX = 0;
            {
                for (x = 0; x < numData; x++)
                {
                    vtop = (ctrlPaintX) * vdif;
                    vbottom = (1 + ctrlPaintX) * vdif;
                    vtop += 0.1 * vdif;
                    vbottom -= 0.1 * vdif;
                    if (x1 == 0)
                    {
                        left = 0.075;
                        right = 0.425;
                    }
                    else
                    {
                        ctrlPaintX++;
                        left = 0.575;
                        right = 0.925;
                    }
                    if (vbottom == vtop) return;
                    if ((x + 1) == numData) last = true;
                    // Charts are built from the parsed slots in u, in input order.
                    ProfileChart profileC = new ProfileChart(this, themeNo, vtop, vbottom, left, right, u[x], last);
                    cc.Add(profileC);
                    if (themeNo == 0)
                        themeNo = 1;
                    else if (themeNo == 1)
                        themeNo = 0;
                    if (x1 == 0)
                        x1 = 1;
                    else
                        x1 = 0;
                }
            }
        }

        // Update charts only the datastring
        public void UpdateCharts(object sender, List<string> data, List<string> names, double xScale)
        {
            int j;
            int numData = 0;
            GetData(data, xScale);
            // Names are matched to data strings by position. A row too short to parse gets no
            // name.
            for (j = 0; j < names.Count; j++)
            {
                if (u[j] != null) u[j].Name = names[j];
            }
            numData = data.Count;
            base.ResetChartObjectList();
            int themeNo = 0;
            double vtop = 0.0;
            double vbottom = 0.0;
            double vdif = 0.0;
            int mod2 = numData / 2;
            bool last = false;
            int chartHeight = (numData * 300) / 2;
            double lastValue = Math.Ceiling(((double)numData) / 2);
            chartHeight = (int)(lastValue * 250);

            int chartWeigth = 840;
            base.PreferredSize = new Size(chartWeigth, chartHeight);
            base.Size = new Size(chartWeigth, chartHeight);
            
            int x = 0;
            int x1 = 0;
            double left = 0;
            double right = 0;
            // As in the ProfileData overload, the rows fill the full height, with vdif =
            // 1/ceil(n/2) and a height of ceil(n/2)*250 px. Two strings give one 250 px row
            // spanning 0.1 to 0.9.
            vdif = 1.0 / lastValue;
            int ctrlPaintX = 0;
            {
                for (x = 0; x < numData; x++)
                {
                    vtop = (ctrlPaintX) * vdif;
                    vbottom = (1 + ctrlPaintX) * vdif;
                    vtop += 0.1 * vdif;
                    vbottom -= 0.1 * vdif;
                    if (x1 == 0)
                    {
                        left = 0.075;
                        right = 0.425;
                    }
                    else
                    {
                        ctrlPaintX++;
                        left = 0.575;
                        right = 0.925;
                    }
                    if (vbottom == vtop) return;
                    if ((x + 1) == numData) last = true;
                    ProfileChart profileC = new ProfileChart(this, themeNo, vtop, vbottom, left, right, u[x], last);
                    cc.Add(profileC);
                    if (themeNo == 0)
                        themeNo = 1;
                    else if (themeNo == 1)
                        themeNo = 0;
                    if (x1 == 0)
                        x1 = 1;
                    else
                        x1 = 0;
                }
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true, that is on an
            // explicit Dispose call, before the base view cleans up.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
