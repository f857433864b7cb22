/*
 * Shows a clickable periodic table inside a Windows Forms control and passes the chosen element
 * on; it also helps process units combine their inlet streams and size distributions. On Load the
 * control reads the embedded resource whose name contains "Elements.cyc", one string per line,
 * then creates a 35-pixel button for each atomic number from 1 to 92, placed by row and column. A
 * click clears the other buttons' selection and sends the element's line to an attached element
 * form or to an ILabelText owner. ProcessUnitHelperClass finds the streams whose end point sits on
 * a unit's inlet, merges them into one feed stream, and derives feed size values such as F80 by
 * interpolating that stream's cumulative distribution.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using IxdaLio.CycadDOM;

namespace DorvoTec
{
    /// <summary>
    /// Buttons sit on panelPeriodicTable in 35-pixel cells. elementLines must be filled before any
    /// button is made, because MakeButton reads it at atomic number minus one.
    /// </summary>
    public class PeriodicTableUserControl : UserControl
    {
        #region Constructor
        public PeriodicTableUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Receives the full element line on a click, but only if it implements ILabelText and no
        /// element form is set.
        /// </summary>
        public UserControl Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        /// <summary>
        /// When set, a click sends the element's first comma field here and returns, so Owner is
        /// not told.
        /// </summary>
        ElementFormNew newForm;
        public ElementFormNew NewForm
        {
            get { return newForm; }
            set { newForm = value; }
        }
        private UserControl owner;
        /// <summary>
        /// Entry i-1 holds the line for atomic number i, so the resource needs at least 92 lines.
        /// GetChemicalElementsList only appends to this list, so a second Load adds a second copy,
        /// and the indexes still hit the first copy.
        /// </summary>
        private List<String> elementLines = new List<String>();
        private List<ButtonRect> buttons = new List<ButtonRect>();
        private string atomInfo = "";
        /// <summary>
        /// True by default, so the end of Load selects a starting element.
        /// </summary>
        private bool selectedButton = true;
        #endregion

        #region Load Periodic Table
        /// <summary>
        /// Places buttons in four passes, each setting a row (period) and a column (group). Atomic
        /// numbers 1 to 57 come first, so the button list index of number n is n-1 for the first
        /// 57, which SelectButton relies on.
        /// </summary>
        private void PeriodicTableUserControl_Load(object sender, EventArgs e)
        {
            buttons.Clear();
            string fileNameResource = GetChemicalElementsResource();
            GetChemicalElementsList(fileNameResource);
            int period = 1;
            int group = 1;
            // Trace: 1 goes to row 1, column 1; 2 jumps to column 18; 3 wraps to row 2, column 1;
            // 5 jumps to column 13; 11 and 19 start new rows. Finally 55, 56 and 57 land in row 6,
            // columns 1 to 3.
            for (int i = 1; i <= 57; i++)
            {
                // Column 19 is past the right edge, so the pass wraps to column 1 of the next row.
                if (group == 19)
                {
                    group = 1;
                    period += 1;
                }
                // Row 1 holds only its two end elements, leaving columns 2 to 17 empty.
                if (period == 1 && i == 2)
                {
                    group = 18;
                }

                // Rows 2 and 3 skip columns 3 to 12, so the third element of each of those rows
                // lands in column 13.
                if (period == 2 || period == 3)
                {
                    if (group == 3)
                    {
                        group = 13;
                    }
                }
                MakeButton(i, period, group);
                group += 1;
            }

            // Continues row 6 at column 4, right after 57 in column 3. Number 86 ends in column
            // 18, and 87 wraps to row 7, columns 1 to 3.
            period = 6;
            group = 4;
            for (int i = 72; i <= 89; i++)
            {
                if (group == 19)
                {
                    group = 1;
                    period += 1;
                }
                MakeButton(i, period, group);
                group += 1;
            }

            // Numbers 58 to 71 go on a separate row 8, in columns 4 to 17, below the main table.
            period = 8;
            group = 4;
            for (int i = 58; i <= 71; i++)
            {
                MakeButton(i, period, group);
                group += 1;
            }

            // Numbers 90 to 92 go on row 9, in columns 4 to 6.
            period = 9;
            group = 4;
            for (int i = 90; i <= 92; i++)
            {
                MakeButton(i, period, group);
                group += 1;
            }
            if (selectedButton)
            {
                this.SelectButton();
            }
        }
        public bool SelectedButton
        {
            get { return selectedButton; }
            set { selectedButton = value; }
        }
        /// <summary>
        /// Acts only once more than 30 buttons exist. Index 25 holds atomic number 26 because of
        /// the order Load adds buttons; that button is marked selected and then handled as if
        /// clicked.
        /// </summary>
        public void SelectButton()
        {
            if (buttons.Count > 30)
            {
                this.buttons[25].Selected = true;
                BtnOnClick(buttons[25], null);
            }
        }
        /// <summary>
        /// Rows above 7 get an extra 10 pixels of gap. Example: row 8, column 4 gives Top = 10 + 10
        /// + 7*35 = 265 and Left = 10 + 3*35 = 115.
        /// </summary>
        private void MakeButton(int i, int period, int group)
        {
            int offsetBottom = 0;
            if (period > 7)
            {
                offsetBottom = 10;
            }

            ButtonRect btn = new ButtonRect();
            btn.Text = elementLines[i - 1];
            btn.Parent = this;
            btn.Width = 35;
            btn.Height = 35;
            String[] lineWords = elementLines[i - 1].Split(',');
            // Name keeps the whole resource line, and BtnOnClick later splits it on commas.
            btn.Name = elementLines[i - 1];
            btn.Top = 10 + offsetBottom + (period - 1) * 35;
            btn.Left = 10 + (group - 1) * 35;
            btn.Click += new EventHandler(BtnOnClick);
            buttons.Add(btn);
            this.panelPeriodicTable.Controls.Add(btn);
        }
        /// <summary>
        /// Clears Selected on every button except the sender, which keeps its state. It then saves
        /// the full line in atomInfo and sends either its first comma field to the element form or
        /// the full line to the owner.
        /// </summary>
        private void BtnOnClick(Object sender, EventArgs eventArgs)
        {
            Button btn = sender as Button;
            for (int i = 0; i < buttons.Count; i++)
            {
                ButtonRect b = buttons[i];
                if (!Object.ReferenceEquals(b, btn))
                {
                    b.Selected = false;
                }
            }

            if (btn != null)
            {
                atomInfo = btn.Name;
                string[] lineWords = btn.Name.Split(',');
                if(lineWords.Length > 0)
                {
                    if (this.newForm != null)
                    {
                        this.newForm.ChemElement = lineWords[0];
                        return;
                    }

                    if (this.Owner != null)
                    {
                        if (this.Owner is ILabelText)
                        {
                            ILabelText owner = (ILabelText)this.Owner;
                            owner.DisplayLabelText(atomInfo);
                        }
                    }
                }
            }
        }
        public string AtomInfo
        {
            get { return atomInfo; }
            set { atomInfo = value; }
        }
        /// <summary>
        /// Returns the first manifest resource name in the loaded assembly that contains
        /// "Elements.cyc", or an empty string if none does.
        /// </summary>
        private string GetChemicalElementsResource()
        {
            string result = "";
            Assembly executingAssembly = Assembly.Load("DorvoTec");
            string[] resourceNames = executingAssembly.GetManifestResourceNames();
            foreach(string name in resourceNames)
            {
                if (name.Contains("Elements.cyc"))
                {
                    result = name;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// An empty name skips loading, so elementLines stays as it was. Otherwise each line of the
        /// resource stream is appended in order.
        /// </summary>
        private void GetChemicalElementsList(string selected_resource)
        {
            if (selected_resource == "")
            {
                return;
            }
            string resource = "";
            resource = selected_resource;
            Assembly assem = Assembly.Load("DorvoTec");
            if (assem != null)
            {
                StreamReader sr = new StreamReader(assem.GetManifestResourceStream(resource));
                string line = "";
                int i = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    elementLines.Add(line);
                    i++;
                }
            }
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelPeriodicTable;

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

        private void InitializeComponent()
        {
            this.panelPeriodicTable = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelPeriodicTable
            // 
            this.panelPeriodicTable.BackColor = System.Drawing.Color.White;
            this.panelPeriodicTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPeriodicTable.Location = new System.Drawing.Point(0, 0);
            this.panelPeriodicTable.Name = "panelPeriodicTable";
            this.panelPeriodicTable.Size = new System.Drawing.Size(924, 252);
            this.panelPeriodicTable.TabIndex = 0;
            // 
            // PeriodicTableUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelPeriodicTable);
            this.Name = "PeriodicTableUserControl";
            this.Size = new System.Drawing.Size(924, 252);
            this.Load += new System.EventHandler(this.PeriodicTableUserControl_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
    /// <summary>
    /// Keeps no state between calls; each method works on the unit, stream or arrays passed in.
    /// </summary>
    public class ProcessUnitHelperClass   
    {
        public ProcessUnitHelperClass()
        {

        }

        #region Get Inputs and Feed Properties (Process and Design)

        /// <summary>
        /// Get ALL process streams connected to the process unit inlet port.
        /// </summary>
        /// <param name="pfdUnit"></param>
        public SimpleElementCollection GetInputStreamsToUnit(IProcessUnit pfdUnit)
        {
            // The streams are looked up on the page that contains the unit, so the unit must be an
            // Element placed on a Page.
            Page ownerPage = (Page)((Element)pfdUnit).Container;
            ConnectionPointCollection plugpoints;
            plugpoints = new IxdaLio.CycadDOM.ConnectionPointCollection((Element)pfdUnit);
            int nPlugpoints = pfdUnit.ConnectionPoints.Count;
            int i = -1;
            SimpleElementCollection results = new SimpleElementCollection();
            for (int p = 0; p < pfdUnit.ConnectionPoints.Count; p++)
            {
                ConnectionCollection connections = pfdUnit.ConnectionPoints[p].Connections;
                string name = pfdUnit.ConnectionPoints[p].Name;

                    // Only ports named "Inlet" or "inlet" are searched.
                    if (name == "Inlet" || name == "inlet")
                    {
                        foreach (Element element in ownerPage.Elements)
                        {
                            if (element is ProcessStream)
                            {

                                for (int k = 0; k < element.PlugPoints.Count; k++)
                                {
                                    // A stream counts when one of its plug points is in this
                                    // port's connections and sits at the stream's EndPoint, that
                                    // is, the stream ends on the inlet. A stream is added once for
                                    // each plug point that matches.
                                    if (connections.Contains(element.PlugPoints[k]) && ((ElementPoint)element.PlugPoints[k]).Location == element.EndPoint)
                                    {
                                        // i tracks the index of the element just added, so the tag
                                        // goes on that stream.
                                        i++;
                                        results.Add(element);
                                        ((ProcessStream)results[i]).ConnectionTag = name;
                                    }
                                }

                            }
                        }

                    }

            }
            return results;
        }
        /// <summary>
        /// Needs at least one inlet stream whose first size distribution has sizes. Otherwise it
        /// shows a warning and returns the new, unfilled stream, so the result is never null.
        /// </summary>
        public ProcessStream CombineFeedProcessStreams(IProcessUnit pfdUnit)
        {
            ProcessStream ps = new ProcessStream();

            SimpleElementCollection ps_input = GetInputStreamsToUnit(pfdUnit);
            if (ps_input.Count > 0 && ((ProcessStream)ps_input[0]).MBStream.PSDOverall.PsdXSizes.Count > 0)
            {
                ProcessStream ps_input0 = (ProcessStream)ps_input[0];

                
                // Material properties are copied only from the first inlet stream.
                ps.MBStream.MaterialProperties = (MaterialProperties)ps_input0.MBStream.MaterialProperties.Clone();
                
                if (ps.MBStream.FlowList.Count == 0)
                {
                    // Builds zero-rate flows that mirror the first input's components, so later
                    // inputs are summed by list position. Each input must list its components in
                    // that same order, with no more entries than the first input.
                    for (int k = 0; k < ps_input0.MBStream.FlowList.Count; k++)
                    {
                        Flow flow = new Flow(0.0, ((Flow)(ps_input0.MBStream.FlowList[k])).Component, ((Flow)(ps_input0.MBStream.FlowList[k])).State, 
                            ((Flow)(ps_input0.MBStream.FlowList[k])).Units, ((Flow)(ps_input0.MBStream.FlowList[k])).ChemicalFormula, 
                            ((Flow)(ps_input0.MBStream.FlowList[k])).ChemicalFormulaName, ((Flow)(ps_input0.MBStream.FlowList[k])).DataBase);
                        ps.MBStream.FlowList.Add(flow);
                    }
                }
                else
                {
                    for (int k = 0; k < ps.MBStream.FlowList.Count; k++)
                    {
                        ((Flow)ps.MBStream.FlowList[k]).Flowrate = 0.0;
                    }
                }
                Double solid_mass_flow_1 = 0.0;
                Double solid_mass_flow_2 = 0.0;
                ps.MBStream.PSDOverallCheck = true;
                Distribution psdOverall = ps.MBStream.PSDOverall;
                psdOverall = ps.MBStream.PSDOverall;
                psdOverall.PsdXSizes.Clear();
                psdOverall.PsdXValues.Clear();
                psdOverall.PsdXClasses = 0;
                int count = 1;
                double totalMassFlowSolids1 = 0.0;
                foreach (ProcessStream newPs in ps_input)
                {
                    for (int k = 0; k < newPs.MBStream.FlowList.Count; k++)
                    {
                        //identify the solid ore stream to weight the size distribution by the  solids flow
                        if (((Flow)newPs.MBStream.FlowList[k]).State == "(s)")
                        {
                            if (((Flow)newPs.MBStream.FlowList[k]).ChemicalFormula == "Ore" || ((Flow)newPs.MBStream.FlowList[k]).ChemicalFormulaName == "SiO2")
                            {
                                // solid_mass_flow_1 is the ore rate combined so far, read before
                                // this stream is added below. Example: streams of 60 then 40 give
                                // a fraction of 0 for the first and 60/100 = 0.6 for the second. A
                                // stream with no ore or SiO2 solid reuses the previous fraction.
                                solid_mass_flow_1 = ((Flow)ps.MBStream.FlowList[k]).Flowrate;
                                solid_mass_flow_2 = ((Flow)newPs.MBStream.FlowList[k]).Flowrate;
                                totalMassFlowSolids1 = solid_mass_flow_1 / (solid_mass_flow_1 + solid_mass_flow_2);
                            }
                        }
                        ((Flow)ps.MBStream.FlowList[k]).Flowrate = ((Flow)ps.MBStream.FlowList[k]).Flowrate + ((Flow)newPs.MBStream.FlowList[k]).Flowrate;
                    }
                    Distribution newPsd = (Distribution)newPs.MBStream.PSDOverall.Clone();
                    // The first stream's size classes and values are copied as they are. Its
                    // fraction is not used.
                    if (count == 1)
                    {

                        psdOverall.PsdXClasses = newPsd.PsdXClasses;
                        psdOverall.PsdUnitXClass = ((ProcessStream)ps_input[0]).MBStream.PSDOverall.PsdUnitXClass;
                        psdOverall.PsdXSizes.Clear();
                        psdOverall.PsdXValues.Clear();
                        for (int k = 0; k < newPsd.PsdXClasses; k++)
                        {
                            psdOverall.PsdXSizes.Add(newPsd.PsdXSizes[k]);
                            psdOverall.PsdXValues.Add(newPsd.PsdXValues[k]);
                        }
                        psdOverall.PsdXClasses = psdOverall.PsdXSizes.Count;
                    }
                    else
                    {
                            // Blends each cumulative value by solids share. Example: with a
                            // fraction of 0.6, old 0.5 and new 0.8 give 0.3 + 0.32 = 0.62. Later
                            // streams must share the first stream's size classes, because sizes
                            // come only from it.
                            for (int k = 0; k < newPsd.PsdXClasses; k++) 
                            {
                                double val1 = totalMassFlowSolids1 * (Double)psdOverall.PsdXValues[k];
                                double val2 = (1 - totalMassFlowSolids1) * (Double)newPsd.PsdXValues[k];
                                psdOverall.PsdXValues[k] = val1 + val2;
                            }
                    }
                    count++;
                }
                ps.MBStream.StreamTotalMassSolid = 0.0;
                ps.MBStream.StreamTotalMassLiquid = 0.0;
                // Only flows in state "(s)" or "(l)" count toward the solid and liquid totals.
                for (int p = 0; p < ps.MBStream.FlowList.Count; p++)
                {
                    if (((Flow)ps.MBStream.FlowList[p]).State == "(s)")
                    {
                        ps.MBStream.StreamTotalMassSolid = ps.MBStream.StreamTotalMassSolid + ((Flow)ps.MBStream.FlowList[p]).Flowrate;
                    }
                    if (((Flow)ps.MBStream.FlowList[p]).State == "(l)")
                    {
                        ps.MBStream.StreamTotalMassLiquid = ps.MBStream.StreamTotalMassLiquid + ((Flow)ps.MBStream.FlowList[p]).Flowrate;
                    }
                }
                // Moisture is the liquid share of the total mass. Example: 90 solid and 10 liquid
                // give 0.1. It stays unset when the total is zero.
                if (ps.MBStream.StreamTotalMassSolid + ps.MBStream.StreamTotalMassLiquid > 0.0)
                {
                    ps.MBStream.Moisture = (ps.MBStream.StreamTotalMassLiquid / (ps.MBStream.StreamTotalMassSolid + ps.MBStream.StreamTotalMassLiquid));
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("You must connect the streams and configure streams before configuring process unit!", "Critical Warning", System.Windows.Forms.MessageBoxButtons.OK);
            }
            return ps;
        }

        /// <summary>
        /// Collect all the process stream data conenctecdt to this unit and combine into one process inlet stream
        /// </summary>
        /// <param name="pfdUnit"></param>
        /// <param name="material_parameters"></param>
        /// <returns></returns>
        public ProcessStream GetInputStreamData(IProcessUnit pfdUnit, MaterialProperties material_parameters)
        {
            // Copies each property from the combined stream into the caller's object by parsing it
            // as a double and writing it back as text. A value that does not parse becomes "0",
            // because TryParse sets its out value to 0 on failure.
            ProcessStream ps = null;
            ps = CombineFeedProcessStreams(pfdUnit);
            if(ps != null)
            {
                // Material Proerties   
                material_parameters.MaterialType = ps.MBStream.MaterialProperties.MaterialType.ToString();
                double value = 0.0;
                double.TryParse(ps.MBStream.MaterialProperties.ClayPercent.Percentage, out value);
                material_parameters.ClayPercent.Percentage = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.BulkDensity.Density, out value);
                material_parameters.BulkDensity.Density = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.CrusherWorkIndex.WorkIndex, out value);
                material_parameters.CrusherWorkIndex.WorkIndex = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.BondBallWorkIndex.WorkIndex, out value);
                material_parameters.BondBallWorkIndex.WorkIndex = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.BondRodWorkIndex.WorkIndex, out value);
                material_parameters.BondRodWorkIndex.WorkIndex = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.AbrasionIndex.AbrasionIndex, out value);
                material_parameters.AbrasionIndex.AbrasionIndex = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.UniaxialCompressiveStrength.Pressure, out value);
                material_parameters.UniaxialCompressiveStrength.Pressure = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.Axb.WorkIndex, out value);
                material_parameters.Axb.WorkIndex = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.Dwi.WorkIndex, out value);
                material_parameters.Dwi.WorkIndex = value.ToString();
                double.TryParse(ps.MBStream.MaterialProperties.Ta.WorkIndex, out value);
                material_parameters.Ta.WorkIndex = value.ToString();
            }
            return ps;
        }
        public Distribution FeedDistribution(ProcessStream ps_input)
        {
            // Returns a clone, so callers can change it without touching the stream's own
            // distribution.
            return (Distribution)(ps_input.MBStream.PSDOverall.Clone());
        }
        public void GetFValues(Distribution feed_psd_data, MaterialProperties feed_parameters, double[] feed_sizes, double[] feed_cdf)
        {

        }
        /// <summary>
        /// Interpolates the size at 80% passing, using the percent CDF as x and the sizes as y; the
        /// arrays made here are replaced by GetFeedPsd. Example: 60% at 1 mm and 90% at 2 mm give
        /// 1.667 mm, which mm scaling turns into 1667; other units come back unscaled.
        /// </summary>
        public double F80(ProcessStream ps)
        {
            double[] feedSizes = new double[86];
            double[] feedCDF = new double[86];
            Distribution feed_psd_data = this.FeedDistribution(ps);
            this.GetFeedPsd(feed_psd_data, out feedSizes, out feedCDF);
            double f80 = LinearInterpolation(80.0, feedCDF, feedSizes, "linear");
            double unitConv = 1.0;
            if (feed_psd_data.PsdUnitXClass == "mm")
            {
                unitConv = 1000.0;
            }

            return f80 * unitConv;

        }
        public MassFlowAndUnit FeedFlowRate(ProcessStream ps)
        {
            MassFlowAndUnit v = new MassFlowAndUnit();
            v.MassFlow = ps.MBStream.StreamTotalMassSolid.ToString();
            return v;
        }
        public double GetDryFeedRate(ProcessStream ps_input)
        {
            return ps_input.MBStream.StreamTotalMassSolid;
        }
        /// <summary>
        /// Turns the stored fractions into percent, so 0.8 becomes 80. Values are read for the
        /// first PsdXClasses entries only.
        /// </summary>
        public void GetFeedPsd(Distribution feed_psd_data, out double[] feed_sizes, out double[] feed_cdf)
        {
            feed_sizes = new double[feed_psd_data.PsdXClasses];
            feed_cdf = new double[feed_psd_data.PsdXClasses];
            for (int i = 0; i < feed_psd_data.PsdXClasses; i++)
            {
                feed_sizes[i] = (double)feed_psd_data.PsdXSizes[i];
                feed_cdf[i] = (double)feed_psd_data.PsdXValues[i] * 100.0;
            }
        }
        #endregion

        #region Calculate Sizing and Performance
        /// <summary>
        /// For each feed size x, product percent passing = 100*(1 - exp(-1.609*(x/X80)^k)). With
        /// 1.609 close to ln 5, x = X80 gives about 80. Zero parameters fall back to k = 0.8 and
        /// X80 = 50, and results are clamped to 0..100.
        /// </summary>
        public void CalculateGradationCurves(Distribution grad, double[] feed_sizes, out double[] grad_sizes, out double[] product_gradation_data)
        {

            int numGradClasses = feed_sizes.Length;
            grad_sizes = new double[numGradClasses];
            product_gradation_data = new double[numGradClasses];

            double X80 = 0.0;
            double k = 0.0;
            X80 = grad.PsdParameter1;
            k = grad.PsdParameter2;
            for (int j = 0; j < numGradClasses; j++)
            {

                grad_sizes[j] = feed_sizes[j];
                if (k == 0.0)
                {
                    k = 0.8;
                }
                if (X80 == 0.0)
                {
                    X80 = 50.0;
                }
                product_gradation_data[j] = 100 * (1.0 - Math.Exp(-1.609 * Math.Pow((grad_sizes[j] / X80), k)));
                product_gradation_data[j] = Math.Max(product_gradation_data[j], 0.0);
                product_gradation_data[j] = Math.Min(product_gradation_data[j], 100.0);
            }


        }
        #endregion

        #region Utility 
        /// <summary>
        /// The direction comes from the first and last x. The scan finds the first point at or past
        /// the input, then uses the segment ending there. Example: x {10,20,30}, y {1,2,3}, input
        /// 25 gives 2 + 0.5*1 = 2.5. Inputs outside the range are extrapolated from the end
        /// segment.
        /// </summary>
        public double LinearInterpolation(double x_input, double[] x_data, double[] y_data, string method)
        {
            double lerpValue = 0.0;
            double x = 0;
            int upper;
            int lower;
            int i;
            int nPoints = x_data.Length;
            if (nPoints == 0)
            {
                return 0.0;
            }
            bool ascending = true;
            if (x_data[nPoints - 1] < x_data[0])
            {
                ascending = false;
            }

            upper = -1;

            for (i = 0; i < nPoints; i++)
            {
                upper++;
                x = x_data[i];
                if (ascending)
                {
                    if (x >= x_input)
                    {
                        // Setting i to nPoints ends the loop with upper on the point found, or on
                        // the last point if none is found.
                        i = nPoints;
                    }
                }
                else
                {
                    if (x <= x_input)
                    {
                        i = nPoints;
                    }
                }
            }
            lower = upper - 1;
            if (lower < 0)
            {
                lower = 0;
            }
            // Reached only when there is a single point; its y is returned.
            if (lower == nPoints - 1)
            {
                if (ascending)
                {
                    lerpValue = y_data[nPoints - 1];
                }
                else
                {
                    lerpValue = y_data[0];
                }
                return lerpValue;
            }
            double xLower = x_data[lower];
            double xHigher = x_data[lower + 1];
            double yLower = y_data[lower];
            double yHigher = y_data[lower + 1];

            if (method == "log")
            {
                // "log" interpolates the logarithm of y, so both y values must be positive.
                lerpValue = Math.Exp(Math.Log(yLower) + (x_input - xLower) / (xHigher - xLower) * (Math.Log(yHigher) - Math.Log(yLower)));
            }
            else
            {
                lerpValue = yLower + (x_input - xLower) / (xHigher - xLower) * (yHigher - yLower);
            }
            return lerpValue;
        }

        #endregion 
    }

}
