/*
 * Edits the particle size gradation of a unit in a dialog that works on clones of the owner's
 * curves and leaves the edited copy in NewCurves for the caller. Load clones the curves and reads
 * the matching crusher setting table from an embedded CSV into _CSS and comboBoxCSS.
 * InitialDisplay then opens either the Overall tab (equation, table or fitted user data) or the
 * Individual tab with one row per component. Edits funnel through ApplyChanges, which picks an
 * apply routine by the owner's model; each routine writes into a Gradation and calls UpdatePlot,
 * which finds the feed stream's PSD through GetDistribution and GetInputStreamsToUnit. The fit tab
 * fills an 86-row sieve sheet, reads user points from it, runs GradationFit and writes the fitted
 * parameters back into the overall curve, while still_loading silences most handlers until Load
 * ends.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using com.quinncurtis.chart2dnet;
//------------------------
using IxdaLio.CycadDOM;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using AxAcroPDFLib;




namespace DorvoTec
{
    /// <summary>
    /// Form for editing the gradation curves of a unit.
    /// </summary>
    public class GradationDataForm : Form
    {
        

        #region items for attributes  

        /// <summary>
        /// The working copy that every edit writes into and NewCurves hands back. Load creates it
        /// as a clone of currentCurves and then gives it its own overall curve object.
        /// </summary>
        private GradationCurves newCurves = null;
        /// <summary>
        /// A clone of the owner's curves, taken in Load. The radio handlers set its origin
        /// alongside newCurves', GetDistribution reads its model, and GetOverallParameters writes
        /// the box values into its overall curve.
        /// </summary>
        private GradationCurves currentCurves = null;

        /// <summary>
        /// A clone of the owner's component list, so filling the sheet does not touch the owner's
        /// list. DisplayComponents casts each entry to ProcessComponent.
        /// </summary>
        ArrayList componentsList = null;

        /// <summary>
        /// Empty until a row is selected on the Individual tab. In the overall model these stay
        /// empty and are written into the overall curve as they are.
        /// </summary>
        string selComponent = "";
        /// <summary>
        /// Column 1 of the selected row. FindGradationCurve creates a missing curve only when this
        /// equals "(s)".
        /// </summary>
        string selState = "";
        /// <summary>
        /// Column 2 of the selected row, set together with the other two selection fields on each
        /// selection change.
        /// </summary>
        string selName = "";

        /// <summary>
        /// The object that opened the dialog. Load and ApplyChanges cast it to IGradationCurves,
        /// CSSResource searches its ToString text for the crusher type, and GetInputStreamsToUnit
        /// treats it as an Element placed on a Page.
        /// </summary>
        object owner;


        /// <summary>
        /// UpdatePlot replaces this with a fixed top size before each equation evaluation, so the
        /// initial 1000 does not reach the curve calculation.
        /// </summary>
        double upper = 1000;        //initial value just for plotting
        /// <summary>
        /// Sizes here are converted when the unit box changes, and rescaled again in WriteUserData
        /// against the sheet.
        /// </summary>
        List<DataXY> userData = null;

        /// <summary>
        /// Key is the setting name from the table's first column. Value is the table's points,
        /// sizes in X and percentages in Y.
        /// </summary>
        IDictionary<string, DataXY[]> _CSS = new Dictionary<string, DataXY[]>();

        /// <summary>
        /// Helper that DisplayParameters calls to produce the text shown in the three overall
        /// parameter boxes.
        /// </summary>
        StringHelper strhlp = new StringHelper();

#endregion        


        #region auto-generated items for the Form

        /// <summary>
        /// Holds designer components; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Lists the components on the Individual tab. Its first sheet is fpSpread1_Sheet1, whose
        /// columns 0 to 2 feed the selection fields.
        /// </summary>
        private FarPoint.Win.Spread.FpSpread fpSpread1;
        private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
        private FarPoint.Win.Spread.SheetView fpSpread1_Sheet2;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.GroupBox groupBoxGradationCurve;
        /// <summary>
        /// Lists four curve names. Changing its selection relabels the equation and applies the
        /// change once loading is over.
        /// </summary>
        public System.Windows.Forms.ComboBox gradationNameComboBox;
        private System.Windows.Forms.Label labelCurveName;
        private System.Windows.Forms.Label labelParameter3;
        private System.Windows.Forms.Label labelParameter2;
        private System.Windows.Forms.Label labelParameter1;
        public System.Windows.Forms.TextBox parameter3Box;
        public System.Windows.Forms.TextBox parameterAlphaBox;
        /// <summary>
        /// Labelled D80 in the designer. Its text is stored as the overall curve's first parameter,
        /// and it is the value rescaled when the unit box switches between micron and mm.
        /// </summary>
        public System.Windows.Forms.TextBox parameterd50Box;
        private System.Windows.Forms.Label labelEquation;

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.RadioButton radioButtonFitted;
        private System.Windows.Forms.RadioButton radioButtonEquation;
        /// <summary>
        /// The Overall tab's chart. UpdatePlot draws here for the overall model and for table data,
        /// setting the chart's e field before calling ActionPerformed with the same curve.
        /// </summary>
        private PartitionCurveUserControl chartUserControl1;
        private System.Windows.Forms.GroupBox groupBoxIndividual;
        private System.Windows.Forms.Label labelEquationIndividual;
        public System.Windows.Forms.TextBox textBoxParameter3Individual;
        public System.Windows.Forms.TextBox textBoxParameter2Individual;
        public System.Windows.Forms.TextBox textBoxParameter1Individual;
        private System.Windows.Forms.Label labelParameter3Individual;
        private System.Windows.Forms.Label labelParameter2Individual;
        private System.Windows.Forms.Label labelParameter1Individual;
        public System.Windows.Forms.ComboBox comboBoxNameIndividual;
        private System.Windows.Forms.Label labelCurveNameIndividual;
        private System.Windows.Forms.GroupBox groupBoxCurveIndividual;
        /// <summary>
        /// The Individual tab's chart, used by UpdatePlot when the owner's model is not the overall
        /// one.
        /// </summary>
        private PartitionCurveUserControl gradationCurveUserControlIndividual;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds only "micron" and "mm". UpdatePlot and the unit handler read its SelectedItem,
        /// while the fit code and ApplyChangesOverall read its Text.
        /// </summary>
        public System.Windows.Forms.ComboBox gradationUnitComboBox;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox comboBoxUnitIndividual;
        private System.Windows.Forms.RadioButton radioButtonCSS;
        /// <summary>
        /// Filled from the first column of the setting table. Its selected text is the key into
        /// _CSS.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxCSS;
        /// <summary>
        /// The sieve sheet on the fit tab. Column 0 holds sizes in mm, column 1 the same sizes in
        /// microns, and column 2 the distribution values typed by the user.
        /// </summary>
        private FarPoint.Win.Spread.FpSpread fpSpread2;
        private FarPoint.Win.Spread.SheetView sheetView1;
        private FarPoint.Win.Spread.SheetView sheetView2;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Lists the same four curve names as gradationNameComboBox. Its text picks the fit model
        /// and becomes the curve's PsdName.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxFitMethod;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// The fit tab's chart, which shows the overall curve with the user points added to it.
        /// </summary>
        private PartitionCurveUserControl gradationFitUserControl;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Starting value for the third fit parameter, read only for Swebrec. GradationFit writes
        /// its result, or "0.0", back here.
        /// </summary>
        public System.Windows.Forms.TextBox textBoxP3Guess;
        public System.Windows.Forms.TextBox textBoxP2Guess;
        public System.Windows.Forms.TextBox textBoxP1Guess;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// When checked, GradationFit starts from the guess boxes. Otherwise it derives starting
        /// values from the third user point.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxGuesses;
        
        #endregion

        #region Control variables for various tabs

        /// <summary>
        /// Only stores the owner and builds the controls. The curves are cloned later in Load, so
        /// the dialog holds no curves until it is shown.
        /// </summary>
        public GradationDataForm(object sender)
        {
            // Set before InitializeComponent so that handlers fired by designer values, and by
            // Load, return early until Load clears the flag.
            still_loading = true;

            // Called before InitializeComponent creates the three chart controls.
            ChartView.SetLicensePath("CycadProcess");

            // Nothing is read from the owner here; Load does that.
            owner = sender;

            InitializeComponent();

            // The "TextChanged" handlers are attached to Leave, so parameters are applied when
            // focus leaves a box, not on each keystroke. They also run when a box is left without
            // any edit.
            this.parameterd50Box.Leave +=new EventHandler(parameter1Box_TextChanged);
            this.parameterAlphaBox.Leave +=new EventHandler(parameter2Box_TextChanged);
            this.parameter3Box.Leave += new EventHandler(parameter3Box_TextChanged);
            // Each Individual box writes its parameter into the selected component's curve on
            // Leave and then reapplies.
            this.textBoxParameter3Individual.Leave +=new EventHandler(textBoxParameter3Individual_Leave);
            this.textBoxParameter2Individual.Leave +=new EventHandler(textBoxParameter2Individual_Leave);
            this.textBoxParameter1Individual.Leave +=new EventHandler(textBoxParameter1Individual_Leave);

            // Ending a cell edit on the sieve sheet runs fpSpread2_EditModeOff, which refits only
            // when column 2 was edited.
            this.fpSpread2.EditModeOff +=new System.EventHandler(this.fpSpread2_EditModeOff);
  

            // Only the Overall tab is shown at first. DisplayComponents swaps in the Individual
            // tab, and the fitted origin adds the fit tab.
            tabControl1.TabPages.Remove(tabPage2);
            tabControl1.TabPages.Remove(tabPage3);
        }
        #endregion

        #region Events

        /// <summary>
        /// Formats a number with a fixed count of decimals by building a composite format string.
        /// For example, value 3.14159 with decimals 2 builds "{0:f2}" and returns "3.14". The value
        /// is first written with ToString and parsed back, and if that round trip fails the result
        /// is "0.0".
        /// </summary>
        private string DoubleToFString(double value, int decimals)
        {
            string fmtstring = "{0:f" + decimals.ToString() + @"}";

            string formatstring = "0.0";
            double settleVel = 0.0;
            if (Double.TryParse(value.ToString(), out settleVel))
            {
                formatstring = string.Format(fmtstring, settleVel);
                return formatstring;
            }
            else
            {
                formatstring = "0.0";
                return formatstring;
            }

        }
        /// <summary>
        /// Runs once when the dialog is shown, and its order matters. The curves are cloned, the
        /// setting table is loaded, and the controls are filled from the curves. Only then is
        /// still_loading cleared, so later changes reach the handlers.
        /// </summary>
        private void GradationDataForm_Load(object sender, System.EventArgs e)
        {

            // Mill owners get no setting-table option, so both its radio and its combo box are
            // hidden.
            if (owner is IMill)
            {
                radioButtonCSS.Visible = false;
                comboBoxCSS.Visible = false;
            }
            // Precondition: owner implements IGradationCurves. Otherwise newCurves stays null and
            // the next statement throws.
            if (owner is IGradationCurves) // a feed product stream
            {
                // The dialog edits clones. The caller takes the result from NewCurves.
                componentsList = (ArrayList)((IGradationCurves)owner).ComponentsList.Clone();
                // The owner's curves are cloned, so edits never reach them directly.
                currentCurves = (GradationCurves)((IGradationCurves)owner).GradationCurves.Clone();
                // A second clone, so currentCurves and newCurves can diverge while the dialog is
                // open.
                newCurves = (GradationCurves)currentCurves.Clone();
            }

            // The origin is copied over explicitly after cloning.
            newCurves.GradationDataOrigin = currentCurves.GradationDataOrigin;

            // Gives newCurves its own overall curve object, separate from
            // currentCurves.GradationOverallCurve, which GetOverallParameters writes to.
            newCurves.GradationOverallCurve = (Gradation)(currentCurves.GradationOverallCurve.Clone());
            
            // The table must be loaded before InitialDisplay, because DisplayParameters may select
            // a table entry and SelectCSSCurve reads _CSS.
            string selectedCSSResource = this.CSSResource();

            // An empty name disables the table option. Otherwise the table fills _CSS and
            // comboBoxCSS.
            CCSGradationCurve(selectedCSSResource);
                        
            // Picks the tab and fills the boxes and the chart from the owner's model.
            InitialDisplay(owner);

            // Sets the overall equation and parameter labels from the curve name that
            // InitialDisplay may have just written into the name box.
            WriteLabel();




            // OK stays disabled until Apply has pushed the edits into newCurves.
            okButton.Enabled = false;
            // Apply is enabled, so the loaded values can be pushed into newCurves right away.
            applyButton.Enabled = true;

            // Cleared last, so the radio, combo and tab handlers ignore changes made while the
            // dialog is filled.
            still_loading = false;
        }
        #endregion

        /// <summary>
        /// Holds all edits made so far, whichever button closed the dialog. The caller decides
        /// whether to use it.
        /// </summary>
        public GradationCurves NewCurves
        {
            get { return newCurves; }
        }

        #region CSS  //close side setting to dispaly histogram
        /// <summary>
        /// Finds the embedded setting table for the owner's crusher type and returns its full
        /// manifest resource name.
        /// </summary>
        private string CSSResource()
        {
            string selectedResource = "";

            IDictionary<string, string> resources = new Dictionary<string, string>();
            // Loads this assembly by its name and lists its embedded resource names.
            string[] names = Assembly.Load("DorvoTec").GetManifestResourceNames();

            foreach (string name in names)
            {
                // The match is case sensitive. Only embedded resources whose names contain both
                // "cyc" and "crusher" are considered.
                if (name.Contains("cyc") && name.Contains("crusher"))
                {
                    string[] subs = name.Split('.');
                    int len = subs.Length;
                    if (len >= 2)
                    {
                        // The key is the second-to-last dot-separated part of the resource name,
                        // so "a.b.name.csv" gives "name". Two resources giving the same key make
                        // Add throw.
                        string key = subs[len - 2];
                        resources.Add(key, name);
                    }
                }

            }

            // The unit type is read from owner.ToString(). When several keys match, the last one
            // in enumeration order wins. No match returns "", which disables the table option.
            foreach (KeyValuePair<string, string> kvp in resources)
            {
                // The three tests are separate ifs, so a later match in the same pass replaces an
                // earlier one. For example, an owner string containing "Cone" picks the resource
                // whose key contains "Cone".
                if (owner.ToString().Contains("Jaw") && kvp.Key.Contains("Jaw"))       // owner is Jaw
                {
                    selectedResource = kvp.Value;
                }
                if (owner.ToString().Contains("Gyratory") && kvp.Key.Contains("Gyratory"))       // owner is Gyratory
                {
                    selectedResource = kvp.Value;
                }
                if (owner.ToString().Contains("Cone") && kvp.Key.Contains("Cone"))       // owner is Cone
                {
                    selectedResource = kvp.Value;
                }
            }
            // An empty string here tells CCSGradationCurve to disable the table controls.
            return selectedResource;
        }

  
        /// <summary>
        /// Reads the crusher setting table from an embedded CSV into _CSS and lists its setting
        /// names in comboBoxCSS. Each data line becomes one curve, with its percentages paired with
        /// the sizes from the header line.
        /// </summary>
        private void CCSGradationCurve(string selected_resource)
        {
            if (selected_resource == "")
            {
                // Both controls are disabled and _CSS and the combo box stay empty, so nothing can
                // select a table entry for this owner.
                this.radioButtonCSS.Enabled = false;
                this.comboBoxCSS.Enabled = false;

               return;
            }


            string resourceName = "";
            resourceName = selected_resource;


            // The same assembly that CSSResource listed, so the name found there is one of its
            // resources.
            Assembly myAssembly = Assembly.Load("DorvoTec");

            if (myAssembly != null)
            {
       
                // Opens the embedded resource as text and reads it line by line below.
                StreamReader input = new StreamReader(myAssembly.GetManifestResourceStream(resourceName));
                string line = "";
                int ln = 0;
                
                
                // The dictionary and the combo box are both cleared first, so a second call does
                // not add duplicates or throw on existing keys.
                _CSS.Clear();

                this.comboBoxCSS.Items.Clear();
               
               
                
                // Replaced by the header cells on the first line, so its initial length of 40
                // plays no part.
                string [] csvParameters = new string [40];

                // CSV layout: the first line holds the sizes from column 1 onward. Each later line
                // starts with the setting name, followed by the percentage at each size. A
                // duplicate setting name throws at _CSS.Add. A data line with more cells than the
                // header reads past csvParameters.
                while ((line = input.ReadLine()) != null)
                {
                    // A plain comma split, so cells cannot contain commas or quotes.
                    string [] info = line.Split(',');
                    // One array is allocated per line, including the header line, whose array is
                    // discarded.
                    DataXY[] _psd_actual = new DataXY[info.Length - 1];
                    if (ln == 0)
                    {
                        csvParameters = info;
                    }
                    else if (ln > 0)
                    {
                        // As a worked case, header "Setting,10,5,1" and line "S1,100,85,40" give
                        // the points (10, 100), (5, 85) and (1, 40) under the key "S1".
                        for (int i = 0; i < info.Length - 1; i++)
                        {
                            _psd_actual[i] = new DataXY(0, 0);
                            // Double.Parse uses the current culture, so the table's decimal
                            // separator must match it.
                            _psd_actual[i].X = Double.Parse(csvParameters[i+1]);
                            _psd_actual[i].Y = Double.Parse(info[i + 1]); 
                                    
                        }
                        // Keys are the setting names, which are also added as combo items below.
                        _CSS.Add(info[0], _psd_actual);
                        // Items keep the file's line order, so index 0 is the first setting in the
                        // table.
                        this.comboBoxCSS.Items.Add(info[0]);
                    }

                    // Counts lines, so only the first one is treated as the header.
                    ln++;
                }

            }
        }
   
        #endregion

        #region InitialDisplay
        /// <summary>
        /// Initial Display
        /// </summary>
        /// <remarks>
        ///     Two distribution models:
        ///     
        ///     (1) Two systems feed product, overall curve one distribution and individual curves for each component
        ///     (2) point feeds
        ///     
        /// </remarks>
        private void InitialDisplay(Object owner)
        {
            // The model is read from the owner's curves. Models other than these two leave the
            // dialog showing defaults.
            if (owner is IGradationCurves)
            {
                if (((IGradationCurves)owner).GradationCurves.GradationModel ==
                    eGradationModel.GradationCurveIndividual)               //document with several components
                {
                    // Only the Individual tab is shown, and no curve is plotted until a row is
                    // selected.
                    DisplayComponents();
                }
           
                else if (((IGradationCurves)owner).GradationCurves.GradationModel == 
                    eGradationModel.GradationCurveOverall)                  //single component
                {
                    // Clears the component sheet's rows, because the Overall tab does not list
                    // components.
                    fpSpread1_Sheet1.Rows.Count = 0;        // no list of components
                    // The boxes are filled from currentCurves' overall curve, but the origin tests
                    // inside read newCurves; right after Load both hold the same values.
                    DisplayParameters(currentCurves.GradationOverallCurve);
                    // Plotted with selComponent and selState still empty, which GetDistribution
                    // ignores in the overall model.
                    UpdatePlot(currentCurves.GradationOverallCurve);
                }
            }
        }
        /// <summary>
        /// Shows the component list for the individual model by swapping the Overall tab for the
        /// Individual tab.
        /// </summary>
        private void DisplayComponents()
        {
            tabControl1.TabPages.Add(tabPage2);
            // With tabPage1 removed, tabControl1_SelectedIndexChanged never reaches its Overall
            // branch in this model.
            tabControl1.TabPages.Remove(tabPage1);


            // With no components, the sheet keeps the designer's 5 empty rows.
            if (componentsList != null && componentsList.Count > 0)
            {
                // Columns 0 to 2 hold formula name, state and component name.
                // FpSpread1_SelectionChanged reads them back in this order into selComponent,
                // selState and selName.
                fpSpread1_Sheet1.RowCount = componentsList.Count;
                for (int row = 0; row < componentsList.Count; row++)
                {
                    fpSpread1_Sheet1.Cells[row, 0].Text = ((ProcessComponent)componentsList[row]).ChemicalFormulaName;
                    fpSpread1_Sheet1.Cells[row, 1].Text = ((ProcessComponent)componentsList[row]).State;
                    fpSpread1_Sheet1.Cells[row, 2].Text = ((ProcessComponent)componentsList[row]).Component;
                }
            }

        }
        #endregion

        /// <summary>
        /// Copies the selected component row into the selection fields, then loads that component's
        /// curve into the Individual boxes and plots it.
        /// </summary>
        private void FpSpread1_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
           
            // Only the first selection range is read, using its top row.
            int rindex = e.View.Sheets[0].GetSelection(0).Row;
            
            selComponent = fpSpread1_Sheet1.Cells[rindex, 0].Text;
            selState = fpSpread1_Sheet1.Cells[rindex, 1].Text;
            selName = fpSpread1_Sheet1.Cells[rindex, 2].Text;

            // This may add a new curve for a solid component that has none yet.
            Gradation gd = FindGradationCurve();
            // For a non-solid row without a curve, the boxes keep showing the previous row's
            // values and nothing is plotted.
            if (gd != null)
            {
                // Setting the name to a listed item can change the selected index, which runs
                // comboBoxNameIndividual_SelectedIndexChanged and enables Apply.
                this.comboBoxNameIndividual.Text = gd.GradationCurveName;
                this.comboBoxUnitIndividual.Text = gd.SizeUnit;
                // Parameters are held as text on the curve and copied into the boxes as they are.
                this.textBoxParameter1Individual.Text = gd.GradationCurveParameter1.ToString();
                this.textBoxParameter2Individual.Text = gd.GradationCurveParameter2.ToString();
                this.textBoxParameter3Individual.Text = gd.GradationCurveParameter3.ToString();


                // Relabels for the curve name that was just written into the name box.
                WriteIndividualLabel();
                UpdatePlot(gd);
            }
           
        }


        #region new distribution curve parameters

        /// <summary>
        /// Writes the overall boxes into currentCurves' overall curve, not newCurves', and plots
        /// that curve.
        /// </summary>
        private void GetOverallParameters()
        {
            Gradation g = this.currentCurves.GradationOverallCurve;

            g.GradationCurveVariable = "Size";
            g.GradationCurveName = this.gradationNameComboBox.Text;
            g.SizeUnit = this.gradationUnitComboBox.Text;
            g.GradationCurveParameter1 = this.parameterd50Box.Text;
            g.GradationCurveParameter2 = this.parameterAlphaBox.Text;
            g.GradationCurveParameter3 = this.parameter3Box.Text;
                
            // Plots the same object that was just changed.
            this.UpdatePlot(g);
           
        }

   
        /// <summary>
        /// Finds the selected row's curve in newCurves' individual list, and adds a new one for a
        /// solid when none exists.
        /// </summary>
        private Gradation FindGradationCurve()
        {
            Gradation d = null;

            // Returns null when the individual list itself is missing.
            if (newCurves.GradationIndividualCurves == null)
            {
                return null;
            }
            bool mine = false;

            // Matches the first curve whose Component and State equal the selected row. Component
            // holds the chemical formula name from column 0.
            foreach (Gradation g in newCurves.GradationIndividualCurves)
            {
                if (g.Component == selComponent && g.State == selState)
                {
                    d = g;
                    mine = true;
                    break;
                }
            }
            // Only the solid state "(s)" gets a fresh curve. For example, a row with state "(l)"
            // and no matching curve returns null, so callers must check the result.
            if(mine)
            {
                return d;
            }
            else if (d == null && selState == "(s)")
            {
                d = new Gradation();
                d.Component = selComponent;
                d.State = selState;
                // Added to newCurves' list, so the next lookup finds this same object.
                newCurves.GradationIndividualCurves.Add(d);
            }

            return d;
        }

        /// <summary>
        /// Fills the Overall boxes from a curve and sets the origin radio from
        /// newCurves.GradationDataOrigin. It runs at load and again after each fit.
        /// </summary>
        private void DisplayParameters(Gradation d)
        {
            this.gradationNameComboBox.Text = d.GradationCurveName;

            
                this.parameterd50Box.Text =   strhlp.Value(d.GradationCurveParameter1,2);
            

            this.parameterAlphaBox.Text = strhlp.Value(d.GradationCurveParameter2,2);

            this.parameter3Box.Text = strhlp.Value(d.GradationCurveParameter3,2);

            // Once loading is over, a text that picks the other unit item runs the unit handler,
            // which rescales the D80 box.
            this.gradationUnitComboBox.Text = d.SizeUnit;

            // At load, still_loading is true, so checking the radio here does not run its handler.
            // The equation group is disabled directly instead.
            if (d.GradationCurveName == "CSSDataData" ||
                    newCurves.GradationDataOrigin == eGradationOrigin.DataBase)
            {
                this.radioButtonCSS.Checked = true;
                // The item is a setting name string. If it is not in the list, SelectCSSCurve
                // falls back to the first entry.
                this.comboBoxCSS.SelectedItem = d.CSS.Length;
                this.SelectCSSCurve(newCurves.GradationOverallCurve);
                this.groupBoxGradationCurve.Enabled = false;
            }
            if (newCurves.GradationDataOrigin == eGradationOrigin.Fitted)
            {
                // This guard keeps the fit tab from being added twice.
                if (!this.tabControl1.TabPages.Contains(this.tabPage3))
                {
                    this.tabControl1.TabPages.Add(tabPage3);
                }

                // CheckedChanged fires only when the state changes, so checking an already checked
                // radio after a fit does not rerun its handler.
                this.radioButtonFitted.Checked = true;
            }
            if (newCurves.GradationDataOrigin == eGradationOrigin.Equation)
            {
                this.radioButtonEquation.Checked = true;
            }
        }
        #endregion

        #region buttonClick

        /// <summary>
        /// Cancel leaves newCurves with every edit made so far. The designer gives this button
        /// DialogResult.Cancel, which tells the caller how the dialog closed.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            //Let the parent do the real change, so now we close as normal            

                Close();
        }

        /// <summary>
        /// Pushes the edits into newCurves and swaps the buttons, so OK becomes available.
        /// </summary>
        private void applyButton_Click(object sender, System.EventArgs e)
        {
            if (still_loading)
            {
                return;
            }

            // newCurves is set in Load from an IGradationCurves owner.
            if (newCurves == null)
            {
                MessageBox.Show("Please select a component first", "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            else
            {
                ApplyChanges();
                // OK stays enabled until an edit handler disables it again.
                this.okButton.Enabled = true;
                this.applyButton.Enabled = false;
            }
        }
        #endregion

        #region Change the distribution curve.
        private void ApplyChanges()
        {
            // The owner must implement IGradationCurves. The branch follows the owner's model, not
            // newCurves.
            if (((IGradationCurves)owner).GradationCurves.GradationModel ==
                  eGradationModel.GradationCurveOverall)                  //single component
            {
                // Table data has its own path, because its points come from _CSS rather than from
                // an equation.
                if (newCurves.GradationDataOrigin == eGradationOrigin.DataBase)
                {
                    ApplyChangesOverallCSSData();
                }
                else
                {
                    ApplyChangesOverall();
                }
            }
            else
            {
                // Any model other than overall goes to the per-component path.
                ApplyChangesIndividual();
            }
        }


        /// <summary>
        /// Writes the Individual boxes into the selected component's curve, then relabels and plots
        /// it.
        /// </summary>
        private void ApplyChangesIndividual()
        {
            Gradation g = FindGradationCurve();
            // With no row selected, or a non-solid row without a curve, nothing changes.
            if (g == null)
            {
                return;
            }
            double d50;
            double.TryParse(this.textBoxParameter1Individual.Text, out d50);
            this.okButton.Enabled = true;

            // Component and state are rewritten from the selection, so they match the row even on
            // a freshly created curve.
            g.Component = this.selComponent;
            g.State = this.selState;
            g.GradationCurveVariable = "Size";
            g.GradationCurveName = this.comboBoxNameIndividual.Text;
            g.SizeUnit = this.comboBoxUnitIndividual.Text;
            // Box text is stored unparsed, so the curve receives whatever was typed.
            g.GradationCurveParameter1 = this.textBoxParameter1Individual.Text;
            g.GradationCurveParameter2 = this.textBoxParameter2Individual.Text;
            g.GradationCurveParameter3 = this.textBoxParameter3Individual.Text;

            WriteIndividualLabel();
            // UpdatePlot draws on the Individual chart, because the owner's model is not overall
            // on this path.
            UpdatePlot(g);
        }


        /// <summary>
        /// Reloads the selected setting's table points into newCurves' overall curve and plots
        /// them.
        /// </summary>
        private void ApplyChangesOverallCSSData()
        {
            // Without a selected setting, nothing is changed or plotted.
            if (comboBoxCSS.SelectedItem == null)
            {
                return;
            }
            Gradation g = newCurves.GradationOverallCurve;
            this.SelectCSSCurve(g);
            this.UpdatePlot(g);
        }

        /// <summary>
        /// Replaces the points of a curve with the selected table row and marks newCurves as
        /// table-sourced.
        /// </summary>
        private void SelectCSSCurve(Gradation newDistr)
        {
            // This needs at least one entry in comboBoxCSS, otherwise Items[0] throws. Items and
            // _CSS keys both come from the first CSV column, so the lookup below matches them.
            if (comboBoxCSS.SelectedItem == null)
            {
                comboBoxCSS.SelectedItem = comboBoxCSS.Items[0];
            }
            string source = comboBoxCSS.SelectedItem.ToString();
            // A missing key throws here. comboBoxCSS and _CSS are filled together from the same
            // column, so a selected item is one of the keys.
            DataXY[] _PSDprevious = _CSS[source];

            newDistr.Component = selComponent;
            newDistr.State = selState;
            // The origin is set on newCurves here, so UpdatePlot then takes its table branch.
            newCurves.GradationDataOrigin = eGradationOrigin.DataBase;
            // The setting name is kept on the curve, so DisplayParameters can point the combo box
            // at it again.
            newDistr.CSS.Length = comboBoxCSS.SelectedItem.ToString();
            newDistr.GradationCurveVariable = "Size";
            // The name and the zero parameters are placeholders. UpdatePlot skips the equation for
            // DataBase origin, so they do not shape the plotted curve.
            newDistr.GradationCurveName = "Rosin Rammler D80";

            // Old points are cleared, so a shorter table row does not leave stale entries.
            newDistr.GradationCurve.PsdXSizes.Clear();
            newDistr.GradationCurve.PsdXValues.Clear();

            // Copies the table columns in reverse order, last column first. Values in the table
            // are percentages and are stored as fractions, for example 85 becomes 0.85.
            for (int i = _PSDprevious.Length - 1; i >= 0; i--)
            {
                // Continuing the CSV example, the points (10, 100), (5, 85) and (1, 40) are stored
                // as sizes 1, 5, 10 with values 0.40, 0.85 and 1.00.
                newDistr.GradationCurve.PsdXSizes.Add(_PSDprevious[i].X);
                newDistr.GradationCurve.PsdXValues.Add(_PSDprevious[i].Y/100);
            }
            newDistr.GradationCurveParameter1 = "0.0";
            newDistr.GradationCurveParameter2 = "0.0";
            newDistr.GradationCurveParameter3 = "0.0";


            // Table sizes are treated as mm. radioButtonCSS_CheckedChanged switches the unit box
            // to match.
            newDistr.SizeUnit = "mm";
        }
        /// <summary>
        /// Writes the Overall boxes and the checked origin into newCurves' overall curve, then
        /// relabels and plots it.
        /// </summary>
        private void ApplyChangesOverall()
        {
            // This is newCurves' own overall curve, separate from the one GetOverallParameters
            // changes.
            Gradation g = newCurves.GradationOverallCurve;



            this.okButton.Enabled = true;

            // When no radio is checked, the previous origin is kept.
            if (this.radioButtonCSS.Checked)
            {
                newCurves.GradationDataOrigin = eGradationOrigin.DataBase;
            } 
            if (this.radioButtonEquation.Checked)
            {
                newCurves.GradationDataOrigin = eGradationOrigin.Equation;
            }
            if (this.radioButtonFitted.Checked)
            {
                newCurves.GradationDataOrigin = eGradationOrigin.Fitted;
            }

            g.Component = this.selComponent;
            g.State = this.selState;
            g.GradationCurveVariable = "Size";
            g.GradationCurveName = this.gradationNameComboBox.Text;
            // The boxes are stored as text, not parsed.
            g.GradationCurveParameter1 = this.parameterd50Box.Text;
            g.GradationCurveParameter2 = this.parameterAlphaBox.Text;
            g.GradationCurveParameter3 = this.parameter3Box.Text;

            // The unit comes from the box text, so a switch made in the unit box reaches the curve
            // here.
            g.SizeUnit = this.gradationUnitComboBox.Text;
            // Relabels in case the curve name changed.
            WriteLabel();
            UpdatePlot(g);
        }
        #endregion

        #region Charting
        /// <summary>
        /// Update the plots
        /// </summary>
        /// <remarks>
        ///     The calculation uses the sizes that are set in the PSD. This means that
        ///     if there is a discretization needed for the numerical calculation, only 
        ///     those sizes that are defined in the PSD are used. So a discretization
        ///     has to be done on the foundation of an existing (maybe a dummy) PSD.
        /// </remarks>
        /// <param name="newDistr"></param>
        private void UpdatePlot(Gradation newDistr)
        {

            // In the overall model, GetDistribution ignores component and state and returns the
            // feed's overall PSD.
            Distribution prev_distr = GetDistribution(owner, selComponent, selState);



            // Without a PSD on the feed stream nothing can be evaluated, so the dialog closes.
            if (prev_distr == null || prev_distr.PsdXSizes == null)
            {
                MessageBox.Show("Please set up distributions for particle sizes first", "Error", MessageBoxButtons.OK);
                this.Close();
                return;
            }

            // For table data the curve points already come from SelectCSSCurve, so no equation is
            // evaluated and only the overall chart is drawn.
            if (newCurves.GradationDataOrigin == eGradationOrigin.DataBase)   //database case, need a picture of the PSD
            {
                // The chart's e field and the ActionPerformed argument are the same curve.
                this.chartUserControl1.e = (Gradation)newDistr;
                this.chartUserControl1.ActionPerformed(newDistr);

                return;
            }

      
            upper = GetUpper(prev_distr);

            // The value from GetUpper is replaced here by a fixed top size: 2048 mm, or 2,048,000
            // in microns. This is the same top size as row 0 of the sieve sheet.
            if(this.gradationUnitComboBox.SelectedItem.ToString() == "micron")
            {
                upper = 2048000;
            }
            else
            {
                upper = 2048;
            }


            // The equation is evaluated on as many classes as the feed stream's PSD has sizes.
            int classes = prev_distr.PsdXSizes.Count;
       
            // For example, a feed PSD with 30 sizes and the box set to mm evaluates the curve with
            // top size 2048 and 30 classes. The same object is passed both as the target and as
            // the first argument.
            newDistr.CalculateGradationCurveTyler(newDistr,upper, classes );

            // The chart is chosen by the owner's model: overall chart on the Overall tab,
            // otherwise the Individual tab's chart.
            if ( ((IGradationCurves) owner).GradationCurves.GradationModel == 
                eGradationModel.GradationCurveOverall)
            {
                // The overall chart gets the curve in the same two steps as in the table branch
                // above.
                this.chartUserControl1.e = newDistr;
                this.chartUserControl1.ActionPerformed(newDistr);
            }
            else
            {
                this.gradationCurveUserControlIndividual.e = newDistr;
                this.gradationCurveUserControlIndividual.ActionPerformed(newDistr);
            }

        }
        #endregion

        # region Output text management

        /// <summary>
        /// Sets the Individual equation and parameter labels from the individual name box. The
        /// first test is a separate if, but the names differ, so at most one branch runs. Only the
        /// Swebrec branch sets label 3 visible, and no branch hides it again.
        /// </summary>
        private void WriteIndividualLabel()
        {
            // Names without a branch, such as "Gaudin-Schumann", leave the labels as they were.
            // The equation strings are display text only.
            if (comboBoxNameIndividual.Text == "Rosin Rammler D80")
            {
                this.labelEquationIndividual.Text = "P(size) = 1- exp[-ln(0.2)(size/D80)^alpha]";
                this.labelParameter1Individual.Text = "D80";
                this.labelParameter2Individual.Text = "alpha";
                this.labelParameter3Individual.Text = "none";
            }
            if (comboBoxNameIndividual.Text == "Rosin Rammler")
            {
                this.labelEquationIndividual.Text = "P(size) = 1- exp[-(size/D63)^alpha]";
                this.labelParameter1Individual.Text = "D63";
                this.labelParameter2Individual.Text = "alpha";
                this.labelParameter3Individual.Text = "none";
            }
            else if (comboBoxNameIndividual.Text == "Gaudin-Meloy")
            {
                this.labelEquationIndividual.Text = "P(size) = (size/D1)^alpha";
                this.labelParameter1Individual.Text = "D1";
                this.labelParameter2Individual.Text = "alpha";
                this.labelParameter3Individual.Text = " ";
            }
            else if (comboBoxNameIndividual.Text == "Swebrec")
            {
                this.labelEquationIndividual.Text = "P(size) = 1/(1+(ln(F100/size)/ln(F100/D50)^b)";
                this.labelParameter1Individual.Text = "d50";
                this.labelParameter2Individual.Text = "b";
                this.labelParameter3Individual.Text = "F100";
                this.labelParameter3Individual.Visible = true;
            }
            else if (comboBoxNameIndividual.Text == "Log-normal")
            {
                this.labelEquationIndividual.Text = "P(size) = N{ln (size/D50)/sigma}";
                this.labelParameter1Individual.Text = "D50";
                this.labelParameter2Individual.Text = "sigma";
                this.labelParameter3Individual.Text = "none";
            }
            else if (comboBoxNameIndividual.Text == "Logistic")
            {
                this.labelEquationIndividual.Text = "P(size) = 1/[1+(size/D50)^lambda]";
                this.labelParameter1Individual.Text = "D50";
                this.labelParameter2Individual.Text = "lambda";
                this.labelParameter3Individual.Text = "none";
            }
        }
        /// <summary>
        /// Applies the same mapping to the Overall labels. Of the four names in the overall box,
        /// Gaudin-Schumann has no branch, so its labels stay as the previous curve left them.
        /// </summary>
        private void WriteLabel()
        {
            if (gradationNameComboBox.Text == "Rosin Rammler D80")
            {
                this.labelEquation.Text = "P(size) = 1- exp[-ln(0.2)(size/D80)^alpha]";
                this.labelParameter1.Text = "D80";
                this.labelParameter2.Text = "alpha";
                this.labelParameter3.Text = "none";
            }
            if (gradationNameComboBox.Text == "Rosin Rammler")
            {
                this.labelEquation.Text = "P(size) = 1- exp[-(size/D63)^alpha]";
                this.labelParameter1.Text = "D63";
                this.labelParameter2.Text = "alpha";
                this.labelParameter3.Text = "none";
            }
            else if (gradationNameComboBox.Text == "Gaudin-Meloy")
            {
                this.labelEquation.Text = "P(size) = (size/D1)^alpha";
                this.labelParameter1.Text = "D1";
                this.labelParameter2.Text = "alpha";
                this.labelParameter3.Text = " ";
            }
            else if (gradationNameComboBox.Text == "Swebrec")
            {
                this.labelEquation.Text = "P(size) = 1/(1+(ln(F100/size)/ln(F100/D50)^b)";
                this.labelParameter1.Text = "d50";
                this.labelParameter2.Text = "b";
                this.labelParameter3.Text = "F100";

                this.labelParameter3.Visible = true;
            }
            else if (gradationNameComboBox.Text == "Log-normal")
            {
                this.labelEquation.Text = "P(size) = N{ln (size/D50)/sigma}";
                this.labelParameter1.Text = "D50";
                this.labelParameter2.Text = "sigma";
                this.labelParameter3.Text = "none";
            }
            else if (gradationNameComboBox.Text == "Logistic")
            {
                this.labelEquation.Text = "P(size) = 1/[1+(size/D50)^lambda]";
                this.labelParameter1.Text = "D50";
                this.labelParameter2.Text = "lambda";
                this.labelParameter3.Text = "none";
            }
        }

        /// <summary>
        /// This handler returns early while the dialog is loading, but still runs when code sets
        /// the curve name during fitting.
        /// </summary>
        private void distributionNameComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (still_loading)
            {
                return;
            }


            // Labels are updated before applying, so they match the curve being plotted.
            WriteLabel();
            // ApplyChanges reads the new name straight from the box.
            ApplyChanges();
        }
        #endregion

        private void chartUserControl1_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Has no still_loading check. The box text is written into newCurves' overall curve before
        /// ApplyChanges, which in the equation path writes it again from the same box.
        /// </summary>
        private void parameter1Box_TextChanged(object sender, EventArgs e)
        {
            
            this.newCurves.GradationOverallCurve.GradationCurveParameter1 =
                this.parameterd50Box.Text;
            ApplyChanges();

            // Apply stays enabled even though ApplyChanges has already updated newCurves, so OK
            // comes back only after Apply is pressed.
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;

        }
        /// <summary>
        /// Same flow for the second overall parameter.
        /// </summary>
        private void parameter2Box_TextChanged(object sender, EventArgs e)
        {
            this.newCurves.GradationOverallCurve.GradationCurveParameter2 =
                this.parameterAlphaBox.Text;
            ApplyChanges();

            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }
        /// <summary>
        /// Same flow for the third overall parameter.
        /// </summary>
        private void parameter3Box_TextChanged(object sender, EventArgs e)
        {
            this.newCurves.GradationOverallCurve.GradationCurveParameter3 =
                this.parameter3Box.Text;
            ApplyChanges();

            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }

        private void fpSpread1_CellClick(object sender, CellClickEventArgs e)
        {

        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the feed PSD's last size as the plotting top. For example, sizes 0.1, 1, 10 and
        /// 500 give 500.
        /// </summary>
        private double GetUpper(Distribution d)
        {
            double _upper = 1000;
            // Falls back to 1000 when there is no distribution or it has no sizes. Otherwise
            // returns the last entry in PsdXSizes.
            if (d == null) return _upper; 

            if (d.PsdXSizes.Count > 0)
            {
                _upper = (double)d.PsdXSizes[d.PsdXSizes.Count - 1];
            }

            return _upper;
        }
        /// <summary>
        /// Finds the PSD the curve is plotted against: the overall PSD of the unit's first feed
        /// stream, or in the individual model the PSD of the flow that matches the selected
        /// component and state.
        /// </summary>
        private Distribution GetDistribution(Object sender, string component, string state)
        {
            Distribution d = null;
            ProcessStream p = null;

            // Only the first feed stream is used. Null is returned when the unit has no feed
            // stream or no flow matches.
            SimpleElementCollection coll = this.GetInputStreamsToUnit(sender);

            if (coll.Count > 0)
            {
                // Streams come in the order GetInputStreamsToUnit added them, so the first matched
                // plug point decides which one is used.
                p = (ProcessStream)coll[0];
            }
                     
            if (p == null)
            {
                return null;
            }

            // The model is read from currentCurves, and no method here changes that model.
            if (currentCurves.GradationModel == eGradationModel.GradationCurveOverall)
            {
                d = p.MBStream.PSDOverall;
            }
            else if (currentCurves.GradationModel == eGradationModel.GradationCurveIndividual)
            {
                // For example, a row "SiO2" with state "(s)" matches the flow whose
                // ChemicalFormulaName is "SiO2" and whose State is "(s)".
                foreach (Flow f in p.MBStream.FlowList)
                {
                    // The component argument is compared with the flow's chemical formula name,
                    // which is what column 0 of the component sheet holds.
                    if (f.ChemicalFormulaName == component && f.State == state)
                    {
                        d = f.Psd;
                        break;
                    }
                }
            }      
            // Null when the model is neither overall nor individual, or when no flow matched.
            return d;
        }

        /// <summary>
        /// Collects the process streams that end at one of the unit's feed connection points, and
        /// tags each stream with that point's name.
        /// </summary>
        private IxdaLio.CycadDOM.SimpleElementCollection GetInputStreamsToUnit(object sender)
        {


            // Returns null when the sender is not an Element. GetDistribution then calls Count on
            // the result, so UpdatePlot needs an Element owner placed on a Page.
            if (!(sender is IxdaLio.CycadDOM.Element)) return null;

            Element owner = (Element)sender;

            // The element's container is cast to Page, so the owner must sit directly on a page.
            Page page = (Page)owner.Container;

            
           
            ConnectionPointCollection myCircuitConnections = new ConnectionPointCollection(owner);


            int cpcount = owner.ConnectionPoints.Count;

            // Starting at -1 makes the first added stream index 0.
            int j = -1;

            SimpleElementCollection feedCollection = new SimpleElementCollection();

            // Every connection point is checked, so a unit with both an "Inlet" and a "Feed" point
            // collects streams from both.
            for (int i = 0; i < owner.ConnectionPoints.Count; i++)
            {
                IxdaLio.CycadDOM.ConnectionCollection cconn = 
                    owner.ConnectionPoints[i].Connections;           //connection points inputs or outputs
                // Names are compared exactly, so "INLET" would not count as a feed.
                string cpName = owner.ConnectionPoints[i].Name;

                // Only connection points named "Inlet", "inlet" or "Feed" count as feeds.
                if (cpName == "Inlet" || cpName == "inlet" || cpName == "Feed")
                {
                    // Each feed point scans every element on the page.
                    foreach (Element element in page.Elements)
                    {
                        if (element is ProcessStream)
                        {
                            for (int j2 = 0; j2 < element.PlugPoints.Count; j2++)
                            {
                                // The stream's plug point must be among this connection point's
                                // connections.
                                if (cconn.Contains(element.PlugPoints[j2]))
                                {
                                    // A stream counts as a feed only when its plug point in this
                                    // connection is at the stream's end point, that is, the stream
                                    // ends at this unit.
                                    if (element.PlugPoints[j2].Location == element.EndPoint)
                                    {
                                        // j tracks the index of the element just added, so the tag
                                        // goes on that stream. A stream with several qualifying
                                        // plug points is added once for each.
                                        j++;

                                        feedCollection.Add(element);
                                        ((ProcessStream)feedCollection[j]).ConnectionTag = cpName;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Empty when no stream ends at a feed point.
            return feedCollection;
        }
        #region Radio button selectors
        /// <summary>
        /// Starts true and is set true again in the constructor; only Load clears it.
        /// </summary>
        private bool still_loading = true;
        private void radioButtonEquation_CheckedChanged(object sender, System.EventArgs e)
        {
            if (still_loading)
            {
                return;
            }
            if (radioButtonEquation.Checked)
            {
                // Both curve sets get the new origin, so later reads of either one agree.
                currentCurves.GradationDataOrigin = eGradationOrigin.Equation;
                newCurves.GradationDataOrigin = eGradationOrigin.Equation;
                // Resetting the name to the first item can fire the name handler, which applies
                // changes once before the explicit call below.
                this.gradationNameComboBox.Text = this.gradationNameComboBox.Items[0].ToString();
                this.gradationNameComboBox.SelectedItem = this.gradationNameComboBox.Items[0];
                // Parameters become editable again after table or fitted data locked them.
                this.groupBoxGradationCurve.Enabled = true;
               
                // The fit tab is removed, because equation parameters no longer come from a fit.
                this.tabControl1.TabPages.Remove(tabPage3);
                // Plots the equation for the name that was just reset.
                ApplyChanges();
            }
        }



        private void radioButtonFitted_CheckedChanged(object sender, System.EventArgs e)
        {

            if (still_loading)
            {
                return;
            }
            if (radioButtonFitted.Checked)
            {
                // Both curve sets are marked as fitted.
                currentCurves.GradationDataOrigin = eGradationOrigin.Fitted;
                newCurves.GradationDataOrigin = eGradationOrigin.Fitted;
                // Selecting the first name, "Rosin Rammler D80", can run the name handler, which
                // applies changes.
                this.gradationNameComboBox.SelectedItem = this.gradationNameComboBox.Items[0];
                // Parameters now come from the fit, so the boxes are locked.
                this.groupBoxGradationCurve.Enabled = false;
                this.tabControl1.TabPages.Add(this.tabPage3);
                
                // The plot is not refreshed here. It is refreshed when the fit tab is shown or the
                // data is refitted.
                comboBoxCSS.Text = "";

                // Apply is enabled, so the fitted origin can be pushed into newCurves.
                this.applyButton.Enabled = true;
                this.okButton.Enabled = false;

            }
            
        }

        private void radioButtonCSS_CheckedChanged(object sender, System.EventArgs e)
        {
            if (still_loading)
            {
                return;
            }

            if (radioButtonCSS.Checked)
            {
                // Table data has no equation parameters, so the group is locked.
                this.groupBoxGradationCurve.Enabled = false;
                // Setting the text selects "mm" and runs
                // gradationUnitComboBox_SelectedIndexChanged, which rescales the D80 box and the
                // user points.
                this.gradationUnitComboBox.Text = "mm";
                // Set before ApplyChanges, so the call below takes the table branch.
                newCurves.GradationDataOrigin = eGradationOrigin.DataBase;

                if (this.tabControl1.TabPages.Contains(this.tabPage3))
                {
                    // Removed because table data is not fitted.
                    this.tabControl1.TabPages.Remove(this.tabPage3);
                }
                if (this.comboBoxCSS.SelectedItem == null ||
                    (this.comboBoxCSS.SelectedItem != null && this.comboBoxCSS.SelectedItem.ToString() == ""))
                {

                    // This needs at least one table entry. Changing the index fires
                    // comboBoxCSS_SelectedIndexChanged, which applies once before the call below.
                    this.comboBoxCSS.SelectedIndex = 0;
                }
                // Loads the selected setting into the overall curve and plots it.
                ApplyChanges();
            }
            else
            {
                // When this radio is cleared because another option was checked, the group is
                // enabled here; the other radio's own handler also sets the group's state.
                this.groupBoxGradationCurve.Enabled = true;
            }
            // Both branches leave Apply enabled and OK disabled.
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }
        #endregion

        #region individual components value changes

        /// <summary>
        /// Only toggles the buttons. The curve and its labels change when Apply is pressed.
        /// </summary>
        private void comboBoxNameIndividual_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }

        /// <summary>
        /// Writes the first Individual box into the selected curve and reapplies.
        /// </summary>
        private void textBoxParameter1Individual_Leave(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }
            // This requires a selected solid row, or one with an existing curve.
            // FindGradationCurve returns null otherwise.
            Gradation gd = FindGradationCurve();

            gd.GradationCurveParameter1 = this.textBoxParameter1Individual.Text;
            // In the individual model, ApplyChangesIndividual writes all three boxes into the same
            // curve again and replots it.
            ApplyChanges();
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }
        /// <summary>
        /// Same flow for the second Individual parameter.
        /// </summary>
        private void textBoxParameter2Individual_Leave(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }
            Gradation gd = FindGradationCurve();

            gd.GradationCurveParameter2 = this.textBoxParameter2Individual.Text;
            ApplyChanges();
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }
        /// <summary>
        /// Same flow for the third Individual parameter.
        /// </summary>
        private void textBoxParameter3Individual_Leave(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }
            if (still_loading)
            {
                return;
            }
            Gradation gd = FindGradationCurve();

            gd.GradationCurveParameter3 = this.textBoxParameter3Individual.Text;
            ApplyChanges();
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Rescales the D80 box and the user points when the size unit switches, then reapplies.
        /// </summary>
        private void gradationUnitComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }
           


            double d50 = 0;
            // Nothing is converted when the D80 box does not parse. With only two items, each
            // index change is a switch between units, for example 0.15 mm becomes 150 micron.
            if (Double.TryParse(this.parameterd50Box.Text, out d50))
            {
                // SelectedItem is the newly chosen unit, so "micron" here means the box value was
                // in mm.
                if (this.gradationUnitComboBox.SelectedItem.ToString() == "micron")
                {
            
                    d50 = d50 * 1000;
                    this.parameterd50Box.Text = d50.ToString();
                    // The curve's unit follows the box at once.
                    this.newCurves.GradationOverallCurve.SizeUnit = "micron";
                   
                    // Stored user point sizes are scaled by the same factor as the D80 box.
                    if (this.userData != null)
                    {
                        for (int i = 0; i < this.userData.Count; i++)
                        {
                            this.userData[i].X = this.userData[i].X * 1000;
                        }
                    }
                }
                else if (this.gradationUnitComboBox.SelectedItem.ToString() == "mm")
                {
            
                    d50 = d50 / 1000;
                    this.parameterd50Box.Text = d50.ToString();
                    this.newCurves.GradationOverallCurve.SizeUnit = "mm";

                    if (this.userData != null)
                    {
                        for (int i = 0; i < this.userData.Count; i++)
                        {
                            this.userData[i].X = this.userData[i].X/ 1000;
                        }
                    }
                }

            }

            // Applied even when the box did not parse. In the equation and fitted paths,
            // ApplyChangesOverall then copies the unit text into the curve.
            ApplyChanges();
            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }
    

        #region user data fit  //IN closed side setting

        private void comboBoxFitMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler has no still_loading check. Setting the name text fires
            // distributionNameComboBox_SelectedIndexChanged, which applies changes before the fit
            // runs. Both combo boxes list the same four names.
            this.newCurves.GradationOverallCurve.GradationCurve.PsdName = this.comboBoxFitMethod.Text;
            this.gradationNameComboBox.Text = this.comboBoxFitMethod.Text;

            // Refits the current user points with the newly chosen model.
            GradationFit();


            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }

        private void comboBoxCSS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }



            // With the table origin this reloads the selected setting; otherwise the overall boxes
            // are applied.
            ApplyChanges();

            this.applyButton.Enabled = true;
            this.okButton.Enabled = false;
        }

        private void fpSpread2_CellClick(object sender, CellClickEventArgs e)
        {

        }
        #endregion

        #region textboxes for PSD



        private void fpSpread2_CellClick_1(object sender, CellClickEventArgs e)
        {
        }

        private void fpSpread2_EditModeOff(object sender, System.EventArgs e)
        {
            // The active cell is the one whose edit just ended.
            int rowNumber = ((FpSpread)sender).ActiveSheet.ActiveCell.Row.Index;
            int columnNumber = ((FpSpread)sender).ActiveSheet.ActiveCell.Column.Index;

            // Only edits in the distribution column (2) trigger a refit. Edits to the size columns
            // do not.
            if (columnNumber == 2)
            {
                // Layout is suspended while the sheet is read, refitted and redrawn.
                this.SuspendLayout();
                // The sheet is read first, so the fit sees the edited value.
                this.GetUserDataFromSpread();
                GradationFit();
                // Redraws even when GradationFit returned early, showing the new points against
                // the previous curve.
                this.PlotUserDataCurves();
           
                this.ResumeLayout();
                // The fitted curve counts as an edit, so it must be applied before OK is offered.
                this.okButton.Enabled = false;
                this.applyButton.Enabled = true;
            }
        }
        #endregion

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (still_loading)
            {
                return;
            }

            if (this.tabControl1.SelectedTab == this.tabPage3)
            {
                // Showing the fit tab rebuilds the sheet from the stored points and refits.
                DisplayUserData();

            }
            else if (this.tabControl1.SelectedTab == this.tabPage1)
            {
               // Returning to the Overall tab reapplies its boxes and replots.
               ApplyChanges();
            }

         }

        #region user data
        private void DisplayUserData()
        {
            // The order matters: points are converted first, the sheet is filled with sizes, and
            // then values are placed by size. WriteUserData reads sizes from the sheet and casts
            // each cell to double.
            this.GetUserDataFromGradation();
            this.PopulateUserDataSheetWithSizes();


            this.WriteUserData();
            // Fits the points that were just placed in userData.
            GradationFit();
            // Draws the fitted curve together with the points.
            PlotUserDataCurves();

        }


        /// <summary>
        /// Hands newCurves' overall curve to the fit chart and then passes userData to it.
        /// </summary>
        private void PlotUserDataCurves()
        {
            gradationFitUserControl.e = (Gradation)newCurves.GradationOverallCurve;
            gradationFitUserControl.ActionPerformed(newCurves.GradationOverallCurve);
            // The user points are passed after the curve has been handed to the chart.
            gradationFitUserControl.Addpoints(this.userData);
        }
        /// <summary>
        /// Copies the overall curve's stored user points into userData, scaling the sizes by a unit
        /// factor.
        /// </summary>
        private void GetUserDataFromGradation()
        {
            // Only the overall model is loaded. Otherwise userData keeps its previous content or
            // stays null.
            if (this.newCurves.GradationModel == eGradationModel.GradationCurveOverall)
            {
                // The factor is 1000 when the box shows mm and the curve is stored in microns,
                // 0.001 for the opposite, and 1 otherwise. WriteUserData rescales again against
                // the sheet.
                double conv = 1.0;
                if (this.gradationUnitComboBox.Text == "mm" && newCurves.GradationOverallCurve.SizeUnit == "micron")
                {
                    // For example, a box showing "mm" with a curve stored as "micron" turns a
                    // stored 0.15 into 150.
                    conv = 1000;
                }
                if (this.gradationUnitComboBox.Text == "micron" && newCurves.GradationOverallCurve.SizeUnit == "mm")
                {
                    conv = 0.001;
                }

                if (this.userData == null)
                {
                    // Created on first use and reused afterwards, so the list object stays the
                    // same between calls.
                    this.userData = new List<DataXY>();
                }
                userData.Clear();
                // New DataXY objects are made, so later rescaling of userData does not change
                // UserPSDdata.
                for (int i = 0; i < this.newCurves.GradationOverallCurve.UserPSDdata.Count; i++)
                {
                    DataXY d = new DataXY(0,0);
                    d.X = newCurves.GradationOverallCurve.UserPSDdata[i].X*conv;
                    d.Y = newCurves.GradationOverallCurve.UserPSDdata[i].Y;
                    userData.Add(d);
                }
            }

        }
        /// <summary>
        /// Rebuilds userData from the sieve sheet and copies it into the overall curve's
        /// UserPSDdata.
        /// </summary>
        private void GetUserDataFromSpread()
        {
            // A fresh list replaces the previous one on each call.
            this.userData = new List<DataXY>();

            int startCol = 1;
            // The size column is chosen from the unit stored on the curve. That unit is only
            // overwritten with the combo box text at the end, so this choice must come first.
            if (this.newCurves.GradationOverallCurve.SizeUnit == "mm") startCol = 0;

            // The loop bound is the component sheet's row count, which
            // PopulateUserDataSheetWithSizes sets to 86. Rows whose distribution cell (column 2)
            // is empty are skipped.
            for (int i = 0; i < this.fpSpread1_Sheet1.RowCount; i++)
            {
                if (this.fpSpread2.Sheets[0].Cells[i, 2].Value != null)
                {
                    // For example, a row holding 1, 1000 and 0.45 gives the point (1, 0.45) when
                    // the unit is "mm", or (1000, 0.45) otherwise.
                    double x = Convert.ToDouble(this.fpSpread2.Sheets[0].Cells[i, startCol].Value);
                    double y = Convert.ToDouble(this.fpSpread2.Sheets[0].Cells[i, 2].Value);

                    DataXY p = new DataXY(x, y);
                    this.userData.Add(p);
                }
            }

            // UserPSDdata gets its own copies, so later edits to userData leave it unchanged.
            this.newCurves.GradationOverallCurve.UserPSDdata.Clear();
            for (int i = 0; i < userData.Count; i++)
            {
                DataXY d = new DataXY(userData[i].X, userData[i].Y);
                this.newCurves.GradationOverallCurve.UserPSDdata.Add(d);
            }
            this.newCurves.GradationOverallCurve.SizeUnit = this.gradationUnitComboBox.Text;
        }

        // Access the Data container using DataXY in the class
        private void WriteUserData()
        {
            

            // With no points the sheet keeps its previous distribution values.
            if (this.userData == null || this.userData.Count == 0)
            {
                return;
            }

            int height = 0;

            // This is 86 rows after PopulateUserDataSheetWithSizes.
            height = this.fpSpread2.Sheets[0].RowCount;

            double firstCellValue = 0.0;

            // Chooses the mm column when the curve's unit is "mm", otherwise the micron column.
            int customCol = 1;
            if (this.newCurves.GradationOverallCurve.SizeUnit == "mm") customCol = 0;
            
            // The cast needs a numeric value in row 0, which PopulateUserDataSheetWithSizes sets:
            // 2048 in column 0 or 2048000 in column 1.
            firstCellValue = (double)this.fpSpread2.Sheets[0].Cells[0,customCol].Value;

            // The unit of the stored points is inferred by comparing the first point with the top
            // sheet size in row 0. A ratio above 50 is taken as microns against an mm column. For
            // example, 150000 against 2048 gives about 73, so every X is divided by 1000 and
            // becomes 150.
            if (this.userData[0].X/firstCellValue > 50)
            {
                // userdata was originally saved in microns, the sheet is in mm
                for (int i = 0; i < this.userData.Count; i++)
                {
                    this.userData[i].X = this.userData[i].X/1000.0;
                }
            }

            // This check runs on the values the previous block may already have rescaled.
            // Continuing the example, 150 against 2048 gives about 0.073, which is not below 0.02,
            // so the points are not scaled back up.
            if (this.userData[0].X/firstCellValue < 0.02)
            {
                // userdata was originally saved in mm, the sheet is in microns
                for (int i = 0; i < this.userData.Count; i++)
                {
                    this.userData[i].X = this.userData[i].X * 1000.0;
                }
            }

            // Each sheet row takes the Y of the first user point within plus or minus 1 percent of
            // its size. A user size of 9.5 matches the sheet size 9.51. Points that match no row
            // are not shown. Rows with no match keep whatever value they already held.
            for (int i = 0; i < height; i++)
            {
                // Each row's size is read the same way, reusing the variable.
                firstCellValue = (double)this.fpSpread2.Sheets[0].Cells[i, customCol].Value;
                for (int j = 0; j < this.userData.Count; j++)
                {
                    double userValue = this.userData[j].X;
                    if (userValue == firstCellValue || 
                        (userValue > firstCellValue*0.99 && userValue < firstCellValue*1.01))
                    {
                        // Writes the user's Y into the distribution column.
                        this.fpSpread2.Sheets[0].Cells[i, 2].Value = this.userData[j].Y;
                        break;
                    }
                }
            } 
        }

        /// <summary>
        /// Fills both size columns of the sieve sheet with a fixed series that starts at 2048 mm
        /// and falls by a quarter power of two per row.
        /// </summary>
        private void PopulateUserDataSheetWithSizes()
        {
            // This sets the row count of the component sheet, not of fpSpread2.
            // GetUserDataFromSpread reads fpSpread2 using this row count as its loop bound, so the
            // two must stay equal to the 86 rows filled below.
            this.fpSpread1_Sheet1.RowCount = 86;

            // One cell type, showing two decimal places, is shared by both size columns.
            NumberCellType nCell = new NumberCellType();

            nCell.DecimalPlaces = 2;

            // Each row is the previous one divided by 2^(1/4), about 1.189, so sizes halve every
            // four rows (2048, 1722, 1448, 1218, 1024, ...). The 86th row is 2048 / 2^21.25, about
            // 0.00082 mm.
            double epmf = Math.Sqrt(Math.Sqrt(2));

            // Row 0 is 2048 mm, the same fixed top size that UpdatePlot uses.
            double val = 2048.0;
            for (int i = 0; i < 86; i++)
            {
                this.fpSpread2.Sheets[0].Cells[i, 0].CellType = nCell;
                this.fpSpread2.Sheets[0].Cells[i, 1].CellType = nCell;

                this.fpSpread2.Sheets[0].Cells[i, 0].Value = val;
                // The micron column is the same size times 1000, so row 0 shows 2048000.
                this.fpSpread2.Sheets[0].Cells[i, 1].Value = val*1000.0;

                val = val / epmf;
            }           
        }





        /// <summary>
        /// Fits the chosen model to userData with a simplex minimizer and stores the result on
        /// newCurves' overall curve.
        /// </summary>
        private void GradationFit()
        {
            // At least three points are required, because the default guesses use the third point.
            if (this.userData == null || userData.Count < 3)
            {
                return;
            }

            // The fit combo's text names the model for both the objective and the evaluation.
            string option = this.comboBoxFitMethod.Text;
            double newGuess = 0;
            double parameter1;
            // All three guess boxes must parse, even for two-parameter fits. Otherwise the fit is
            // silently skipped.
            if (Double.TryParse(this.textBoxP1Guess.Text, out newGuess))
            {
                parameter1 = newGuess;
            }
            else
            {
                return;
            }

            double parameter2;
            if (Double.TryParse(this.textBoxP2Guess.Text, out newGuess))
            {
                parameter2 = newGuess;
            }
            else
            {
                return;
            }
            double parameter3;
            if (Double.TryParse(this.textBoxP3Guess.Text, out newGuess))
            {
                parameter3 = newGuess;
            }
            else
            {
                return;
            }
            // The objective is built from the current points and the model name.
            GradObjData o = new GradObjData(userData, option);
           
            GradAmoebaMinimization AM = new GradAmoebaMinimization();

            // Three slots are always allocated. For two-parameter fits the third slot stays 0.
            double[] param = new double[3];
            // Every model except Swebrec fits two parameters.
            int dim = 2;
            if (option != "Swebrec")
            {
                if (this.checkBoxGuesses.Checked)
                {
                    param[0] = parameter1;
                    param[1] = parameter2;
                }
                else
                {
                    // Without user guesses, the first parameter starts at the third point's size
                    // and the exponent starts at 1.2.
                    param[0] = this.userData[2].X;
                    param[1] = 1.2;
                }
            }
            else
            {
                // Swebrec fits three parameters. Its default start is the third size divided by 3,
                // then 1.2, then the third size itself.
                dim = 3;
                if (this.checkBoxGuesses.Checked)
                {
                    param[0] = parameter1;
                    param[1] = parameter2;
                    param[2] = parameter3;
                }
                else
                {
                    // For example, a third point at size 6 gives the starting values 2, 1.2 and 6.
                    param[0] = this.userData[2].X/3.0;
                    param[1] = 1.2;
                    param[2] = this.userData[2].X;
                }
            }
            // The minimizer runs on dim parameters, starting from param.
            AM.Driver(o, param, dim );

            // The solution vector holds the fitted parameters in the same order as param.
            double[] vector = AM.sln.vector;

            // Overwrites the overall curve's sizes and values with the fitted curve evaluated at
            // every sheet size.
            this.EvaluateFittedCurve(option, vector, dim, newCurves.GradationOverallCurve.GradationCurve);

            // Stored as text with default number formatting.
            newCurves.GradationOverallCurve.GradationCurveParameter1 = vector[0].ToString();
            newCurves.GradationOverallCurve.GradationCurveParameter2 = vector[1].ToString();

            if (option == "Swebrec" || dim > 2)
            {
                newCurves.GradationOverallCurve.GradationCurveParameter3 = vector[2].ToString();
            }
            else
            {
                newCurves.GradationOverallCurve.GradationCurveParameter3 = "0.0";
            }

            // Redraws the fit chart with the fitted curve and the points.
            UpdateGradationCurve(newCurves.GradationOverallCurve);
            // Writes the fitted values into the Overall boxes. With loading over, setting the name
            // or unit there can run their handlers.
            DisplayParameters(newCurves.GradationOverallCurve);

            // Results are written back to the guess boxes with up to four decimals, so a later fit
            // with "Use Initial Guesses" checked starts from them.
            this.textBoxP1Guess.Text = vector[0].ToString("0.####");
            this.textBoxP2Guess.Text = vector[1].ToString("0.####");
            if (option == "Swebrec" || dim > 2)
            {
                this.textBoxP3Guess.Text = vector[2].ToString("0.####");
            }
            else
            {
                this.textBoxP3Guess.Text = "0.0";
            }

        }


        /// <summary>
        /// The argument is not used. The plot always shows newCurves' overall curve with the user
        /// points.
        /// </summary>
        private void UpdateGradationCurve(Gradation g)
        {
            PlotUserDataCurves();
        }

        /// <summary>
        /// Evaluates the fitted model at every sheet size and stores the sizes, the parameters and
        /// the values on the given distribution.
        /// </summary>
        private void EvaluateFittedCurve(string option, double[] vector, int dim, Distribution d)
        {
            d.PsdXSizes.Clear();
            int startCol = 1;
            // Uses the same column choice as GetUserDataFromSpread and WriteUserData, based on the
            // curve's stored unit.
            if (this.newCurves.GradationOverallCurve.SizeUnit == "mm") startCol = 0;
            
            for (int i = 0; i < this.fpSpread2.Sheets[0].RowCount; i++)
            {
                // The sheet is read bottom up, so PsdXSizes runs from the smallest sieve size to
                // the largest.
                int j = this.fpSpread2.Sheets[0].RowCount - i - 1;
                // With the mm column, PsdXSizes starts near 0.00082 and ends at 2048.
                d.PsdXSizes.Add(Convert.ToDouble(this.fpSpread2.Sheets[0].Cells[j, startCol].Value));
            }
                 
            d.PsdName = option;
            // The parameters are set before the values are evaluated below.
            d.PsdParameter1 = vector[0];
            d.PsdParameter2 = vector[1];
            if (dim > 2)
            {
                d.PsdParameter3 = vector[2];
            }
            if (dim > 3)
            {
                d.PsdParameter4 = vector[3];
            }
            d.PsdXValues.Clear();
            for (int i = 0; i < d.PsdXSizes.Count; i++)
            {
                // Each stored size is evaluated in turn, so PsdXValues lines up index for index
                // with PsdXSizes.
                double size = (double)d.PsdXSizes[i];
                // Multiplying by 100 and dividing again cancel out, so the stored value is the
                // fraction returned. For example, 0.42 becomes 42 and then 0.42 again.
                double psdValue = d.GetDistributionAtSize(size) * 100;
                d.PsdXValues.Add(psdValue / 100);         //needs to be a fraction
            }
            // The class count equals the sheet's row count, 86 when filled by
            // PopulateUserDataSheetWithSizes.
            d.PsdXClasses = d.PsdXSizes.Count;
        }
        #endregion

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Releases the designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These are designer-generated layout and event hookups. The Leave and EditModeOff
        /// handlers are attached in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer enhancedFocusIndicatorRenderer1 = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer1 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle1 = new FarPoint.Win.Spread.NamedStyle("Style20");
            FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer1 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle("Style10");
            FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer1 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle3 = new FarPoint.Win.Spread.NamedStyle("Style3");
            FarPoint.Win.Spread.CellType.EnhancedCornerRenderer enhancedCornerRenderer1 = new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle4 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
            FarPoint.Win.Spread.CellType.GeneralCellType generalCellType1 = new FarPoint.Win.Spread.CellType.GeneralCellType();
            FarPoint.Win.Spread.SpreadSkin spreadSkin1 = new FarPoint.Win.Spread.SpreadSkin();
            FarPoint.Win.Spread.NamedStyle namedStyle5 = new FarPoint.Win.Spread.NamedStyle("Style20");
            FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer2 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle6 = new FarPoint.Win.Spread.NamedStyle("Style3");
            FarPoint.Win.Spread.CellType.EnhancedCornerRenderer enhancedCornerRenderer2 = new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle7 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
            FarPoint.Win.Spread.CellType.GeneralCellType generalCellType2 = new FarPoint.Win.Spread.CellType.GeneralCellType();
            FarPoint.Win.Spread.EnhancedInterfaceRenderer enhancedInterfaceRenderer1 = new FarPoint.Win.Spread.EnhancedInterfaceRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle8 = new FarPoint.Win.Spread.NamedStyle("Style10");
            FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer2 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer2 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer enhancedFocusIndicatorRenderer2 = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer3 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle9 = new FarPoint.Win.Spread.NamedStyle("Style20");
            FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer3 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle10 = new FarPoint.Win.Spread.NamedStyle("Style10");
            FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer3 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle11 = new FarPoint.Win.Spread.NamedStyle("Style3");
            FarPoint.Win.Spread.CellType.EnhancedCornerRenderer enhancedCornerRenderer3 = new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle12 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
            FarPoint.Win.Spread.CellType.GeneralCellType generalCellType3 = new FarPoint.Win.Spread.CellType.GeneralCellType();
            FarPoint.Win.Spread.SpreadSkin spreadSkin2 = new FarPoint.Win.Spread.SpreadSkin();
            FarPoint.Win.Spread.NamedStyle namedStyle13 = new FarPoint.Win.Spread.NamedStyle("Style20");
            FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer enhancedColumnHeaderRenderer4 = new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle14 = new FarPoint.Win.Spread.NamedStyle("Style3");
            FarPoint.Win.Spread.CellType.EnhancedCornerRenderer enhancedCornerRenderer4 = new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle15 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
            FarPoint.Win.Spread.CellType.GeneralCellType generalCellType4 = new FarPoint.Win.Spread.CellType.GeneralCellType();
            FarPoint.Win.Spread.EnhancedInterfaceRenderer enhancedInterfaceRenderer2 = new FarPoint.Win.Spread.EnhancedInterfaceRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle16 = new FarPoint.Win.Spread.NamedStyle("Style10");
            FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer enhancedRowHeaderRenderer4 = new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer4 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradationDataForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fpSpread1 = new FarPoint.Win.Spread.FpSpread();
            this.fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.fpSpread1_Sheet2 = new FarPoint.Win.Spread.SheetView();
            this.applyButton = new System.Windows.Forms.Button();
            this.groupBoxGradationCurve = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gradationUnitComboBox = new System.Windows.Forms.ComboBox();
            this.labelEquation = new System.Windows.Forms.Label();
            this.parameter3Box = new System.Windows.Forms.TextBox();
            this.parameterAlphaBox = new System.Windows.Forms.TextBox();
            this.parameterd50Box = new System.Windows.Forms.TextBox();
            this.labelParameter3 = new System.Windows.Forms.Label();
            this.labelParameter2 = new System.Windows.Forms.Label();
            this.labelParameter1 = new System.Windows.Forms.Label();
            this.gradationNameComboBox = new System.Windows.Forms.ComboBox();
            this.labelCurveName = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chartUserControl1 = new PartitionCurveUserControl();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.comboBoxCSS = new System.Windows.Forms.ComboBox();
            this.radioButtonCSS = new System.Windows.Forms.RadioButton();
            this.radioButtonFitted = new System.Windows.Forms.RadioButton();
            this.radioButtonEquation = new System.Windows.Forms.RadioButton();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBoxCurveIndividual = new System.Windows.Forms.GroupBox();
            this.gradationCurveUserControlIndividual = new PartitionCurveUserControl();
            this.groupBoxIndividual = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxUnitIndividual = new System.Windows.Forms.ComboBox();
            this.labelEquationIndividual = new System.Windows.Forms.Label();
            this.textBoxParameter3Individual = new System.Windows.Forms.TextBox();
            this.textBoxParameter2Individual = new System.Windows.Forms.TextBox();
            this.textBoxParameter1Individual = new System.Windows.Forms.TextBox();
            this.labelParameter3Individual = new System.Windows.Forms.Label();
            this.labelParameter2Individual = new System.Windows.Forms.Label();
            this.labelParameter1Individual = new System.Windows.Forms.Label();
            this.comboBoxNameIndividual = new System.Windows.Forms.ComboBox();
            this.labelCurveNameIndividual = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxGuesses = new System.Windows.Forms.CheckBox();
            this.textBoxP3Guess = new System.Windows.Forms.TextBox();
            this.textBoxP2Guess = new System.Windows.Forms.TextBox();
            this.comboBoxFitMethod = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxP1Guess = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gradationFitUserControl = new PartitionCurveUserControl();
            this.fpSpread2 = new FarPoint.Win.Spread.FpSpread();
            this.sheetView1 = new FarPoint.Win.Spread.SheetView();
            this.sheetView2 = new FarPoint.Win.Spread.SheetView();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet2)).BeginInit();
            this.groupBoxGradationCurve.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBoxCurveIndividual.SuspendLayout();
            this.groupBoxIndividual.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetView2)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(604, 412);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(523, 412);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fpSpread1);
            this.groupBox1.Location = new System.Drawing.Point(14, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(298, 178);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Mineral With A Distribution";
            // 
            // fpSpread1
            // 
            this.fpSpread1.AccessibleDescription = "fpSpread1, Sheet1, Row 0, Column 0, ";
            this.fpSpread1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fpSpread1.BackColor = System.Drawing.SystemColors.Control;
            this.fpSpread1.FocusRenderer = enhancedFocusIndicatorRenderer1;
            this.fpSpread1.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
            this.fpSpread1.HorizontalScrollBar.Name = "";
            this.fpSpread1.HorizontalScrollBar.Renderer = defaultScrollBarRenderer1;
            this.fpSpread1.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            this.fpSpread1.Location = new System.Drawing.Point(6, 19);
            this.fpSpread1.Name = "fpSpread1";
            namedStyle1.BackColor = System.Drawing.Color.Empty;
            namedStyle1.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            namedStyle1.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle1.Locked = false;
            enhancedColumnHeaderRenderer1.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer1.BackColor2 = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer1.DarkColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer1.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedColumnHeaderRenderer1.LightColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer1.Name = null;
            enhancedColumnHeaderRenderer1.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer1.NormalGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer1.SelectedActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedColumnHeaderRenderer1.SelectedBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedColumnHeaderRenderer1.SelectedGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer1.TextRotationAngle = 0D;
            enhancedColumnHeaderRenderer1.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle1.Renderer = enhancedColumnHeaderRenderer1;
            namedStyle1.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle2.BackColor = System.Drawing.Color.Empty;
            namedStyle2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle2.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle2.Locked = false;
            enhancedRowHeaderRenderer1.ActiveBackgroundColor = System.Drawing.Color.DimGray;
            enhancedRowHeaderRenderer1.BackColor2 = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer1.DarkColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer1.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedRowHeaderRenderer1.LightColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer1.Name = null;
            enhancedRowHeaderRenderer1.NormalBackgroundColor = System.Drawing.Color.WhiteSmoke;
            enhancedRowHeaderRenderer1.NormalGridLineColor = System.Drawing.Color.Gainsboro;
            enhancedRowHeaderRenderer1.SelectedActiveBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer1.SelectedBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer1.SelectedGridLineColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer1.TextRotationAngle = 0D;
            enhancedRowHeaderRenderer1.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle2.Renderer = enhancedRowHeaderRenderer1;
            namedStyle2.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle3.BackColor = System.Drawing.Color.Empty;
            namedStyle3.ForeColor = System.Drawing.Color.WhiteSmoke;
            namedStyle3.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle3.Locked = false;
            enhancedCornerRenderer1.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedCornerRenderer1.GridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedCornerRenderer1.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            namedStyle3.Renderer = enhancedCornerRenderer1;
            namedStyle3.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle4.BackColor = System.Drawing.SystemColors.Window;
            namedStyle4.CellType = generalCellType1;
            namedStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            namedStyle4.Renderer = generalCellType1;
            this.fpSpread1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.fpSpread1_Sheet1,
            this.fpSpread1_Sheet2});
            this.fpSpread1.Size = new System.Drawing.Size(286, 153);
            namedStyle5.BackColor = System.Drawing.Color.Empty;
            namedStyle5.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            namedStyle5.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle5.Locked = false;
            enhancedColumnHeaderRenderer2.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer2.BackColor2 = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer2.DarkColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer2.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedColumnHeaderRenderer2.LightColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer2.Name = null;
            enhancedColumnHeaderRenderer2.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer2.NormalGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer2.SelectedActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedColumnHeaderRenderer2.SelectedBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedColumnHeaderRenderer2.SelectedGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer2.TextRotationAngle = 0D;
            enhancedColumnHeaderRenderer2.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle5.Renderer = enhancedColumnHeaderRenderer2;
            namedStyle5.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            spreadSkin1.ColumnHeaderDefaultStyle = namedStyle5;
            namedStyle6.BackColor = System.Drawing.Color.Empty;
            namedStyle6.ForeColor = System.Drawing.Color.WhiteSmoke;
            namedStyle6.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle6.Locked = false;
            enhancedCornerRenderer2.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedCornerRenderer2.GridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedCornerRenderer2.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            namedStyle6.Renderer = enhancedCornerRenderer2;
            namedStyle6.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle6.VisualStyles = FarPoint.Win.VisualStyles.Off;
            spreadSkin1.CornerDefaultStyle = namedStyle6;
            namedStyle7.BackColor = System.Drawing.SystemColors.Window;
            namedStyle7.CellType = generalCellType2;
            namedStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            namedStyle7.Renderer = generalCellType2;
            spreadSkin1.DefaultStyle = namedStyle7;
            spreadSkin1.FocusRenderer = enhancedFocusIndicatorRenderer1;
            enhancedInterfaceRenderer1.ArrowColorEnabled = System.Drawing.Color.DimGray;
            enhancedInterfaceRenderer1.ForeColor = System.Drawing.Color.DimGray;
            enhancedInterfaceRenderer1.GrayAreaColor = System.Drawing.Color.LightGray;
            enhancedInterfaceRenderer1.RangeGroupBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            enhancedInterfaceRenderer1.RangeGroupButtonBorderColor = System.Drawing.Color.Silver;
            enhancedInterfaceRenderer1.ScrollBoxBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedInterfaceRenderer1.SheetTabBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer1.SheetTabLowerActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer1.SheetTabLowerNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            enhancedInterfaceRenderer1.SheetTabUpperActiveColor = System.Drawing.Color.White;
            enhancedInterfaceRenderer1.SheetTabUpperNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer1.SplitBarBackgroundColor = System.Drawing.Color.Gainsboro;
            enhancedInterfaceRenderer1.SplitBarDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer1.SplitBoxBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedInterfaceRenderer1.SplitBoxBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer1.TabStripBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedInterfaceRenderer1.TabStripButtonLowerActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedInterfaceRenderer1.TabStripButtonLowerNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer1.TabStripButtonLowerPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer1.TabStripButtonUpperActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedInterfaceRenderer1.TabStripButtonUpperNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer1.TabStripButtonUpperPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            spreadSkin1.InterfaceRenderer = enhancedInterfaceRenderer1;
            spreadSkin1.Name = "CustomSkin2";
            namedStyle8.BackColor = System.Drawing.Color.Empty;
            namedStyle8.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle8.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle8.Locked = false;
            enhancedRowHeaderRenderer2.ActiveBackgroundColor = System.Drawing.Color.DimGray;
            enhancedRowHeaderRenderer2.BackColor2 = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer2.DarkColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer2.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedRowHeaderRenderer2.LightColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer2.Name = null;
            enhancedRowHeaderRenderer2.NormalBackgroundColor = System.Drawing.Color.WhiteSmoke;
            enhancedRowHeaderRenderer2.NormalGridLineColor = System.Drawing.Color.Gainsboro;
            enhancedRowHeaderRenderer2.SelectedActiveBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer2.SelectedBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer2.SelectedGridLineColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer2.TextRotationAngle = 0D;
            enhancedRowHeaderRenderer2.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle8.Renderer = enhancedRowHeaderRenderer2;
            namedStyle8.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            spreadSkin1.RowHeaderDefaultStyle = namedStyle8;
            spreadSkin1.ScrollBarRenderer = defaultScrollBarRenderer2;
            spreadSkin1.SelectionRenderer = new FarPoint.Win.Spread.DefaultSelectionRenderer();
            this.fpSpread1.Skin = spreadSkin1;
            this.fpSpread1.NamedStyles.AddRange(new FarPoint.Win.Spread.NamedStyle[] {
            namedStyle1,
            namedStyle2,
            namedStyle3,
            namedStyle4});
            this.fpSpread1.TabIndex = 0;
            this.fpSpread1.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
            this.fpSpread1.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.fpSpread1.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.FpSpread1_SelectionChanged);
            this.fpSpread1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpread1_CellClick);
            // 
            // fpSpread1_Sheet1
            // 
            this.fpSpread1_Sheet1.Reset();
            this.fpSpread1_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.fpSpread1_Sheet1.ColumnCount = 4;
            this.fpSpread1_Sheet1.RowCount = 5;
            this.fpSpread1_Sheet1.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
            this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "Component";
            this.fpSpread1_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "State";
            this.fpSpread1_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "Name";
            this.fpSpread1_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "PSD";
            this.fpSpread1_Sheet1.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Parent = "Style20";
            this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.Columns.Get(0).Label = "Component";
            this.fpSpread1_Sheet1.Columns.Get(0).Width = 105F;
            this.fpSpread1_Sheet1.Columns.Get(1).Label = "State";
            this.fpSpread1_Sheet1.Columns.Get(1).Width = 33F;
            this.fpSpread1_Sheet1.Columns.Get(2).Label = "Name";
            this.fpSpread1_Sheet1.Columns.Get(2).Width = 71F;
            this.fpSpread1_Sheet1.Columns.Get(3).Label = "PSD";
            this.fpSpread1_Sheet1.Columns.Get(3).Width = 37F;
            this.fpSpread1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.DefaultStyle.Locked = false;
            this.fpSpread1_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.fpSpread1_Sheet1.GrayAreaBackColor = System.Drawing.SystemColors.ActiveBorder;
            this.fpSpread1_Sheet1.Protect = true;
            this.fpSpread1_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.fpSpread1_Sheet1.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Locked = false;
            this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Parent = "Style10";
            this.fpSpread1_Sheet1.RowHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.Rows.Default.Height = 16F;
            this.fpSpread1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet1.SheetCornerStyle.Locked = false;
            this.fpSpread1_Sheet1.SheetCornerStyle.Parent = "Style3";
            this.fpSpread1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.fpSpread1_Sheet1.SheetCornerStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // fpSpread1_Sheet2
            // 
            this.fpSpread1_Sheet2.Reset();
            this.fpSpread1_Sheet2.SheetName = "Sheet2";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.fpSpread1_Sheet2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.fpSpread1_Sheet2.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
            this.fpSpread1_Sheet2.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.ColumnHeader.DefaultStyle.Locked = false;
            this.fpSpread1_Sheet2.ColumnHeader.DefaultStyle.Parent = "Style20";
            this.fpSpread1_Sheet2.ColumnHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.DefaultStyle.Locked = false;
            this.fpSpread1_Sheet2.DefaultStyle.Parent = "DataAreaDefault";
            this.fpSpread1_Sheet2.Protect = true;
            this.fpSpread1_Sheet2.RowHeader.Columns.Default.Resizable = false;
            this.fpSpread1_Sheet2.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.RowHeader.DefaultStyle.Locked = false;
            this.fpSpread1_Sheet2.RowHeader.DefaultStyle.Parent = "Style10";
            this.fpSpread1_Sheet2.RowHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.fpSpread1_Sheet2.SheetCornerStyle.Locked = false;
            this.fpSpread1_Sheet2.SheetCornerStyle.Parent = "Style3";
            this.fpSpread1_Sheet2.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.fpSpread1_Sheet2.SheetCornerStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.fpSpread1_Sheet2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.applyButton.Location = new System.Drawing.Point(685, 412);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 23);
            this.applyButton.TabIndex = 28;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // groupBoxGradationCurve
            // 
            this.groupBoxGradationCurve.Controls.Add(this.label1);
            this.groupBoxGradationCurve.Controls.Add(this.gradationUnitComboBox);
            this.groupBoxGradationCurve.Controls.Add(this.labelEquation);
            this.groupBoxGradationCurve.Controls.Add(this.parameter3Box);
            this.groupBoxGradationCurve.Controls.Add(this.parameterAlphaBox);
            this.groupBoxGradationCurve.Controls.Add(this.parameterd50Box);
            this.groupBoxGradationCurve.Controls.Add(this.labelParameter3);
            this.groupBoxGradationCurve.Controls.Add(this.labelParameter2);
            this.groupBoxGradationCurve.Controls.Add(this.labelParameter1);
            this.groupBoxGradationCurve.Controls.Add(this.gradationNameComboBox);
            this.groupBoxGradationCurve.Controls.Add(this.labelCurveName);
            this.groupBoxGradationCurve.Location = new System.Drawing.Point(8, 132);
            this.groupBoxGradationCurve.Name = "groupBoxGradationCurve";
            this.groupBoxGradationCurve.Size = new System.Drawing.Size(298, 242);
            this.groupBoxGradationCurve.TabIndex = 29;
            this.groupBoxGradationCurve.TabStop = false;
            this.groupBoxGradationCurve.Text = "Gradation Curve";
            this.groupBoxGradationCurve.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 24;
            this.label1.Text = "Size unit:";
            // 
            // gradationUnitComboBox
            // 
            this.gradationUnitComboBox.FormattingEnabled = true;
            this.gradationUnitComboBox.Items.AddRange(new object[] {
            "micron",
            "mm"});
            this.gradationUnitComboBox.Location = new System.Drawing.Point(185, 64);
            this.gradationUnitComboBox.Name = "gradationUnitComboBox";
            this.gradationUnitComboBox.Size = new System.Drawing.Size(97, 21);
            this.gradationUnitComboBox.TabIndex = 23;
            this.gradationUnitComboBox.Text = "micron";
            this.gradationUnitComboBox.SelectedIndexChanged += new System.EventHandler(this.gradationUnitComboBox_SelectedIndexChanged);
            // 
            // labelEquation
            // 
            this.labelEquation.AutoSize = true;
            this.labelEquation.Location = new System.Drawing.Point(22, 208);
            this.labelEquation.Name = "labelEquation";
            this.labelEquation.Size = new System.Drawing.Size(169, 13);
            this.labelEquation.TabIndex = 22;
            this.labelEquation.Text = "P(size) = 1- exp[-(size/D63)^alpha]";
            // 
            // parameter3Box
            // 
            this.parameter3Box.Location = new System.Drawing.Point(185, 167);
            this.parameter3Box.Name = "parameter3Box";
            this.parameter3Box.Size = new System.Drawing.Size(97, 20);
            this.parameter3Box.TabIndex = 21;
            this.parameter3Box.Text = "0.0";
            // 
            // parameterAlphaBox
            // 
            this.parameterAlphaBox.Location = new System.Drawing.Point(185, 133);
            this.parameterAlphaBox.Name = "parameterAlphaBox";
            this.parameterAlphaBox.Size = new System.Drawing.Size(97, 20);
            this.parameterAlphaBox.TabIndex = 20;
            this.parameterAlphaBox.Text = "0.0";
            // 
            // parameterd50Box
            // 
            this.parameterd50Box.Location = new System.Drawing.Point(185, 99);
            this.parameterd50Box.Name = "parameterd50Box";
            this.parameterd50Box.Size = new System.Drawing.Size(97, 20);
            this.parameterd50Box.TabIndex = 19;
            this.parameterd50Box.Text = "0.0";
            // 
            // labelParameter3
            // 
            this.labelParameter3.AutoSize = true;
            this.labelParameter3.Location = new System.Drawing.Point(22, 170);
            this.labelParameter3.Name = "labelParameter3";
            this.labelParameter3.Size = new System.Drawing.Size(56, 13);
            this.labelParameter3.TabIndex = 18;
            this.labelParameter3.Text = "Additional:";
            // 
            // labelParameter2
            // 
            this.labelParameter2.AutoSize = true;
            this.labelParameter2.Location = new System.Drawing.Point(22, 136);
            this.labelParameter2.Name = "labelParameter2";
            this.labelParameter2.Size = new System.Drawing.Size(124, 13);
            this.labelParameter2.TabIndex = 17;
            this.labelParameter2.Text = "Sharpness Index (alpha):";
            // 
            // labelParameter1
            // 
            this.labelParameter1.AutoSize = true;
            this.labelParameter1.Location = new System.Drawing.Point(22, 102);
            this.labelParameter1.Name = "labelParameter1";
            this.labelParameter1.Size = new System.Drawing.Size(30, 13);
            this.labelParameter1.TabIndex = 16;
            this.labelParameter1.Text = "D80:";
            // 
            // gradationNameComboBox
            // 
            this.gradationNameComboBox.FormattingEnabled = true;
            this.gradationNameComboBox.Items.AddRange(new object[] {
            "Rosin Rammler D80",
            "Gaudin-Meloy",
            "Gaudin-Schumann",
            "Swebrec"});
            this.gradationNameComboBox.Location = new System.Drawing.Point(185, 29);
            this.gradationNameComboBox.Name = "gradationNameComboBox";
            this.gradationNameComboBox.Size = new System.Drawing.Size(97, 21);
            this.gradationNameComboBox.TabIndex = 15;
            this.gradationNameComboBox.Text = "Rosin Rammler D80";
            this.gradationNameComboBox.SelectedIndexChanged += new System.EventHandler(this.distributionNameComboBox_SelectedIndexChanged);
            // 
            // labelCurveName
            // 
            this.labelCurveName.AutoSize = true;
            this.labelCurveName.Location = new System.Drawing.Point(22, 32);
            this.labelCurveName.Name = "labelCurveName";
            this.labelCurveName.Size = new System.Drawing.Size(65, 13);
            this.labelCurveName.TabIndex = 0;
            this.labelCurveName.Text = "Curve Type:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chartUserControl1);
            this.groupBox3.Location = new System.Drawing.Point(320, 17);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(457, 357);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Gradation Curve";
            // 
            // chartUserControl1
            // 
            this.chartUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chartUserControl1.BackgroundDrawEnable = true;
            this.chartUserControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.chartUserControl1.DoubleBufferEnable = true;
            this.chartUserControl1.Location = new System.Drawing.Point(6, 19);
            this.chartUserControl1.Name = "chartUserControl1";
            this.chartUserControl1.PreferredSize = new System.Drawing.Size(445, 332);
            this.chartUserControl1.PreRenderingMode = 2;
            this.chartUserControl1.RenderingMode = 0;
            this.chartUserControl1.ResizeMode = 1;
            this.chartUserControl1.Size = new System.Drawing.Size(445, 332);
            this.chartUserControl1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.chartUserControl1.TabIndex = 0;
            this.chartUserControl1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.chartUserControl1.ZOrderSortEnable = true;
            this.chartUserControl1.Load += new System.EventHandler(this.chartUserControl1_Load);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(791, 406);
            this.tabControl1.TabIndex = 31;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.groupBox11);
            this.tabPage1.Controls.Add(this.groupBoxGradationCurve);
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(783, 380);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Overall";
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.comboBoxCSS);
            this.groupBox11.Controls.Add(this.radioButtonCSS);
            this.groupBox11.Controls.Add(this.radioButtonFitted);
            this.groupBox11.Controls.Add(this.radioButtonEquation);
            this.groupBox11.Location = new System.Drawing.Point(8, 17);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(298, 109);
            this.groupBox11.TabIndex = 148;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Source for PSD";
            // 
            // comboBoxCSS
            // 
            this.comboBoxCSS.FormattingEnabled = true;
            this.comboBoxCSS.Location = new System.Drawing.Point(183, 76);
            this.comboBoxCSS.Name = "comboBoxCSS";
            this.comboBoxCSS.Size = new System.Drawing.Size(99, 21);
            this.comboBoxCSS.TabIndex = 3;
            this.comboBoxCSS.SelectedIndexChanged += new System.EventHandler(this.comboBoxCSS_SelectedIndexChanged);
            // 
            // radioButtonCSS
            // 
            this.radioButtonCSS.AutoSize = true;
            this.radioButtonCSS.Location = new System.Drawing.Point(9, 76);
            this.radioButtonCSS.Name = "radioButtonCSS";
            this.radioButtonCSS.Size = new System.Drawing.Size(168, 17);
            this.radioButtonCSS.TabIndex = 2;
            this.radioButtonCSS.Text = "Open-side/Closed side Setting";
            this.radioButtonCSS.UseVisualStyleBackColor = true;
            this.radioButtonCSS.CheckedChanged += new System.EventHandler(this.radioButtonCSS_CheckedChanged);
            // 
            // radioButtonFitted
            // 
            this.radioButtonFitted.AutoSize = true;
            this.radioButtonFitted.Location = new System.Drawing.Point(9, 49);
            this.radioButtonFitted.Name = "radioButtonFitted";
            this.radioButtonFitted.Size = new System.Drawing.Size(73, 17);
            this.radioButtonFitted.TabIndex = 1;
            this.radioButtonFitted.Text = "User Data";
            this.radioButtonFitted.UseVisualStyleBackColor = true;
            this.radioButtonFitted.CheckedChanged += new System.EventHandler(this.radioButtonFitted_CheckedChanged);
            // 
            // radioButtonEquation
            // 
            this.radioButtonEquation.AutoSize = true;
            this.radioButtonEquation.Checked = true;
            this.radioButtonEquation.Location = new System.Drawing.Point(9, 22);
            this.radioButtonEquation.Name = "radioButtonEquation";
            this.radioButtonEquation.Size = new System.Drawing.Size(67, 17);
            this.radioButtonEquation.TabIndex = 0;
            this.radioButtonEquation.TabStop = true;
            this.radioButtonEquation.Text = "Equation";
            this.radioButtonEquation.UseVisualStyleBackColor = true;
            this.radioButtonEquation.CheckedChanged += new System.EventHandler(this.radioButtonEquation_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.groupBoxCurveIndividual);
            this.tabPage2.Controls.Add(this.groupBoxIndividual);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(783, 380);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Individual";
            // 
            // groupBoxCurveIndividual
            // 
            this.groupBoxCurveIndividual.Controls.Add(this.gradationCurveUserControlIndividual);
            this.groupBoxCurveIndividual.Location = new System.Drawing.Point(318, 6);
            this.groupBoxCurveIndividual.Name = "groupBoxCurveIndividual";
            this.groupBoxCurveIndividual.Size = new System.Drawing.Size(457, 366);
            this.groupBoxCurveIndividual.TabIndex = 31;
            this.groupBoxCurveIndividual.TabStop = false;
            this.groupBoxCurveIndividual.Text = "Gradation Curve";
            // 
            // gradationCurveUserControlIndividual
            // 
            this.gradationCurveUserControlIndividual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gradationCurveUserControlIndividual.BackgroundDrawEnable = true;
            this.gradationCurveUserControlIndividual.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gradationCurveUserControlIndividual.DoubleBufferEnable = true;
            this.gradationCurveUserControlIndividual.Location = new System.Drawing.Point(6, 19);
            this.gradationCurveUserControlIndividual.Name = "gradationCurveUserControlIndividual";
            this.gradationCurveUserControlIndividual.PreferredSize = new System.Drawing.Size(445, 341);
            this.gradationCurveUserControlIndividual.PreRenderingMode = 2;
            this.gradationCurveUserControlIndividual.RenderingMode = 0;
            this.gradationCurveUserControlIndividual.ResizeMode = 1;
            this.gradationCurveUserControlIndividual.Size = new System.Drawing.Size(445, 341);
            this.gradationCurveUserControlIndividual.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.gradationCurveUserControlIndividual.TabIndex = 0;
            this.gradationCurveUserControlIndividual.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.gradationCurveUserControlIndividual.ZOrderSortEnable = true;
            // 
            // groupBoxIndividual
            // 
            this.groupBoxIndividual.Controls.Add(this.label2);
            this.groupBoxIndividual.Controls.Add(this.comboBoxUnitIndividual);
            this.groupBoxIndividual.Controls.Add(this.labelEquationIndividual);
            this.groupBoxIndividual.Controls.Add(this.textBoxParameter3Individual);
            this.groupBoxIndividual.Controls.Add(this.textBoxParameter2Individual);
            this.groupBoxIndividual.Controls.Add(this.textBoxParameter1Individual);
            this.groupBoxIndividual.Controls.Add(this.labelParameter3Individual);
            this.groupBoxIndividual.Controls.Add(this.labelParameter2Individual);
            this.groupBoxIndividual.Controls.Add(this.labelParameter1Individual);
            this.groupBoxIndividual.Controls.Add(this.comboBoxNameIndividual);
            this.groupBoxIndividual.Controls.Add(this.labelCurveNameIndividual);
            this.groupBoxIndividual.Location = new System.Drawing.Point(14, 204);
            this.groupBoxIndividual.Name = "groupBoxIndividual";
            this.groupBoxIndividual.Size = new System.Drawing.Size(298, 168);
            this.groupBoxIndividual.TabIndex = 30;
            this.groupBoxIndividual.TabStop = false;
            this.groupBoxIndividual.Text = "Gradation Curve";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 26;
            this.label2.Text = "Size unit:";
            // 
            // comboBoxUnitIndividual
            // 
            this.comboBoxUnitIndividual.FormattingEnabled = true;
            this.comboBoxUnitIndividual.Items.AddRange(new object[] {
            "micron",
            "mm"});
            this.comboBoxUnitIndividual.Location = new System.Drawing.Point(185, 47);
            this.comboBoxUnitIndividual.Name = "comboBoxUnitIndividual";
            this.comboBoxUnitIndividual.Size = new System.Drawing.Size(107, 21);
            this.comboBoxUnitIndividual.TabIndex = 25;
            this.comboBoxUnitIndividual.Text = "micron";
            // 
            // labelEquationIndividual
            // 
            this.labelEquationIndividual.AutoSize = true;
            this.labelEquationIndividual.Location = new System.Drawing.Point(22, 142);
            this.labelEquationIndividual.Name = "labelEquationIndividual";
            this.labelEquationIndividual.Size = new System.Drawing.Size(169, 13);
            this.labelEquationIndividual.TabIndex = 22;
            this.labelEquationIndividual.Text = "P(size) = 1- exp[-(size/D63)^alpha]";
            // 
            // textBoxParameter3Individual
            // 
            this.textBoxParameter3Individual.Location = new System.Drawing.Point(185, 117);
            this.textBoxParameter3Individual.Name = "textBoxParameter3Individual";
            this.textBoxParameter3Individual.Size = new System.Drawing.Size(107, 20);
            this.textBoxParameter3Individual.TabIndex = 21;
            this.textBoxParameter3Individual.Text = "0.0";
            // 
            // textBoxParameter2Individual
            // 
            this.textBoxParameter2Individual.Location = new System.Drawing.Point(185, 94);
            this.textBoxParameter2Individual.Name = "textBoxParameter2Individual";
            this.textBoxParameter2Individual.Size = new System.Drawing.Size(107, 20);
            this.textBoxParameter2Individual.TabIndex = 20;
            this.textBoxParameter2Individual.Text = "0.0";
            // 
            // textBoxParameter1Individual
            // 
            this.textBoxParameter1Individual.Location = new System.Drawing.Point(185, 71);
            this.textBoxParameter1Individual.Name = "textBoxParameter1Individual";
            this.textBoxParameter1Individual.Size = new System.Drawing.Size(107, 20);
            this.textBoxParameter1Individual.TabIndex = 19;
            this.textBoxParameter1Individual.Text = "0.0";
            // 
            // labelParameter3Individual
            // 
            this.labelParameter3Individual.AutoSize = true;
            this.labelParameter3Individual.Location = new System.Drawing.Point(22, 120);
            this.labelParameter3Individual.Name = "labelParameter3Individual";
            this.labelParameter3Individual.Size = new System.Drawing.Size(31, 13);
            this.labelParameter3Individual.TabIndex = 18;
            this.labelParameter3Individual.Text = "none";
            // 
            // labelParameter2Individual
            // 
            this.labelParameter2Individual.AutoSize = true;
            this.labelParameter2Individual.Location = new System.Drawing.Point(22, 97);
            this.labelParameter2Individual.Name = "labelParameter2Individual";
            this.labelParameter2Individual.Size = new System.Drawing.Size(121, 13);
            this.labelParameter2Individual.TabIndex = 17;
            this.labelParameter2Individual.Text = "Sharpness Index (alpha)";
            // 
            // labelParameter1Individual
            // 
            this.labelParameter1Individual.AutoSize = true;
            this.labelParameter1Individual.Location = new System.Drawing.Point(22, 74);
            this.labelParameter1Individual.Name = "labelParameter1Individual";
            this.labelParameter1Individual.Size = new System.Drawing.Size(27, 13);
            this.labelParameter1Individual.TabIndex = 16;
            this.labelParameter1Individual.Text = "D80";
            // 
            // comboBoxNameIndividual
            // 
            this.comboBoxNameIndividual.FormattingEnabled = true;
            this.comboBoxNameIndividual.Items.AddRange(new object[] {
            "Rosin Rammler D80"});
            this.comboBoxNameIndividual.Location = new System.Drawing.Point(185, 24);
            this.comboBoxNameIndividual.Name = "comboBoxNameIndividual";
            this.comboBoxNameIndividual.Size = new System.Drawing.Size(107, 21);
            this.comboBoxNameIndividual.TabIndex = 15;
            this.comboBoxNameIndividual.Text = "Rosin Rammler D80";
            this.comboBoxNameIndividual.SelectedIndexChanged += new System.EventHandler(this.comboBoxNameIndividual_SelectedIndexChanged);
            // 
            // labelCurveNameIndividual
            // 
            this.labelCurveNameIndividual.AutoSize = true;
            this.labelCurveNameIndividual.Location = new System.Drawing.Point(22, 27);
            this.labelCurveNameIndividual.Name = "labelCurveNameIndividual";
            this.labelCurveNameIndividual.Size = new System.Drawing.Size(69, 13);
            this.labelCurveNameIndividual.TabIndex = 0;
            this.labelCurveNameIndividual.Text = "Curve Name:";
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage3.Controls.Add(this.groupBox4);
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Controls.Add(this.fpSpread2);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(783, 380);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Fit to User Data";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkBoxGuesses);
            this.groupBox4.Controls.Add(this.textBoxP3Guess);
            this.groupBox4.Controls.Add(this.textBoxP2Guess);
            this.groupBox4.Controls.Add(this.comboBoxFitMethod);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.textBoxP1Guess);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Location = new System.Drawing.Point(8, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(286, 142);
            this.groupBox4.TabIndex = 143;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "User Data Fit";
            // 
            // checkBoxGuesses
            // 
            this.checkBoxGuesses.AutoSize = true;
            this.checkBoxGuesses.Location = new System.Drawing.Point(52, 45);
            this.checkBoxGuesses.Name = "checkBoxGuesses";
            this.checkBoxGuesses.Size = new System.Drawing.Size(190, 17);
            this.checkBoxGuesses.TabIndex = 141;
            this.checkBoxGuesses.Text = "Use Initial Guesses For Parameters";
            this.checkBoxGuesses.UseVisualStyleBackColor = true;
            this.checkBoxGuesses.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // textBoxP3Guess
            // 
            this.textBoxP3Guess.Location = new System.Drawing.Point(199, 116);
            this.textBoxP3Guess.Name = "textBoxP3Guess";
            this.textBoxP3Guess.Size = new System.Drawing.Size(68, 20);
            this.textBoxP3Guess.TabIndex = 27;
            this.textBoxP3Guess.Text = "2.0";
            // 
            // textBoxP2Guess
            // 
            this.textBoxP2Guess.Location = new System.Drawing.Point(199, 90);
            this.textBoxP2Guess.Name = "textBoxP2Guess";
            this.textBoxP2Guess.Size = new System.Drawing.Size(68, 20);
            this.textBoxP2Guess.TabIndex = 26;
            this.textBoxP2Guess.Text = "2.0";
            // 
            // comboBoxFitMethod
            // 
            this.comboBoxFitMethod.FormattingEnabled = true;
            this.comboBoxFitMethod.Items.AddRange(new object[] {
            "Rosin Rammler D80",
            "Gaudin-Meloy",
            "Gaudin-Schumann",
            "Swebrec"});
            this.comboBoxFitMethod.Location = new System.Drawing.Point(146, 21);
            this.comboBoxFitMethod.Name = "comboBoxFitMethod";
            this.comboBoxFitMethod.Size = new System.Drawing.Size(121, 21);
            this.comboBoxFitMethod.TabIndex = 140;
            this.comboBoxFitMethod.Text = "Rosin Rammler D80";
            this.comboBoxFitMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxFitMethod_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(113, 13);
            this.label5.TabIndex = 139;
            this.label5.Text = "PSD method for fitting:";
            // 
            // textBoxP1Guess
            // 
            this.textBoxP1Guess.Location = new System.Drawing.Point(199, 64);
            this.textBoxP1Guess.Name = "textBoxP1Guess";
            this.textBoxP1Guess.Size = new System.Drawing.Size(68, 20);
            this.textBoxP1Guess.TabIndex = 25;
            this.textBoxP1Guess.Text = "1000.0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 119);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "Additional:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(124, 13);
            this.label4.TabIndex = 23;
            this.label4.Text = "Sharpness Index (alpha):";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 67);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(30, 13);
            this.label6.TabIndex = 22;
            this.label6.Text = "D80:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gradationFitUserControl);
            this.groupBox2.Location = new System.Drawing.Point(309, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(466, 358);
            this.groupBox2.TabIndex = 142;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "User Data Fit";
            // 
            // gradationFitUserControl
            // 
            this.gradationFitUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gradationFitUserControl.BackgroundDrawEnable = true;
            this.gradationFitUserControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gradationFitUserControl.DoubleBufferEnable = true;
            this.gradationFitUserControl.Location = new System.Drawing.Point(6, 19);
            this.gradationFitUserControl.Name = "gradationFitUserControl";
            this.gradationFitUserControl.PreferredSize = new System.Drawing.Size(454, 333);
            this.gradationFitUserControl.PreRenderingMode = 2;
            this.gradationFitUserControl.RenderingMode = 0;
            this.gradationFitUserControl.ResizeMode = 1;
            this.gradationFitUserControl.Size = new System.Drawing.Size(454, 333);
            this.gradationFitUserControl.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.gradationFitUserControl.TabIndex = 141;
            this.gradationFitUserControl.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.gradationFitUserControl.ZOrderSortEnable = true;
            // 
            // fpSpread2
            // 
            this.fpSpread2.AccessibleDescription = "fpSpread1, Sheet1, Row 0, Column 0, ";
            this.fpSpread2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fpSpread2.BackColor = System.Drawing.SystemColors.Control;
            this.fpSpread2.FocusRenderer = enhancedFocusIndicatorRenderer2;
            this.fpSpread2.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
            this.fpSpread2.HorizontalScrollBar.Name = "";
            this.fpSpread2.HorizontalScrollBar.Renderer = defaultScrollBarRenderer3;
            this.fpSpread2.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.fpSpread2.Location = new System.Drawing.Point(8, 151);
            this.fpSpread2.Name = "fpSpread2";
            namedStyle9.BackColor = System.Drawing.Color.Empty;
            namedStyle9.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            namedStyle9.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle9.Locked = false;
            enhancedColumnHeaderRenderer3.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer3.BackColor2 = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer3.DarkColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer3.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedColumnHeaderRenderer3.LightColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer3.Name = null;
            enhancedColumnHeaderRenderer3.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer3.NormalGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer3.SelectedActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedColumnHeaderRenderer3.SelectedBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedColumnHeaderRenderer3.SelectedGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer3.TextRotationAngle = 0D;
            enhancedColumnHeaderRenderer3.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle9.Renderer = enhancedColumnHeaderRenderer3;
            namedStyle9.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle10.BackColor = System.Drawing.Color.Empty;
            namedStyle10.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle10.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle10.Locked = false;
            enhancedRowHeaderRenderer3.ActiveBackgroundColor = System.Drawing.Color.DimGray;
            enhancedRowHeaderRenderer3.BackColor2 = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer3.DarkColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer3.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedRowHeaderRenderer3.LightColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer3.Name = null;
            enhancedRowHeaderRenderer3.NormalBackgroundColor = System.Drawing.Color.WhiteSmoke;
            enhancedRowHeaderRenderer3.NormalGridLineColor = System.Drawing.Color.Gainsboro;
            enhancedRowHeaderRenderer3.SelectedActiveBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer3.SelectedBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer3.SelectedGridLineColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer3.TextRotationAngle = 0D;
            enhancedRowHeaderRenderer3.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle10.Renderer = enhancedRowHeaderRenderer3;
            namedStyle10.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle11.BackColor = System.Drawing.Color.Empty;
            namedStyle11.ForeColor = System.Drawing.Color.WhiteSmoke;
            namedStyle11.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle11.Locked = false;
            enhancedCornerRenderer3.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedCornerRenderer3.GridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedCornerRenderer3.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            namedStyle11.Renderer = enhancedCornerRenderer3;
            namedStyle11.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle12.BackColor = System.Drawing.SystemColors.Window;
            namedStyle12.CellType = generalCellType3;
            namedStyle12.ForeColor = System.Drawing.SystemColors.WindowText;
            namedStyle12.Renderer = generalCellType3;
            this.fpSpread2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.fpSpread2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sheetView1,
            this.sheetView2});
            this.fpSpread2.Size = new System.Drawing.Size(286, 210);
            namedStyle13.BackColor = System.Drawing.Color.Empty;
            namedStyle13.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            namedStyle13.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle13.Locked = false;
            enhancedColumnHeaderRenderer4.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer4.BackColor2 = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer4.DarkColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer4.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedColumnHeaderRenderer4.LightColor = System.Drawing.Color.Empty;
            enhancedColumnHeaderRenderer4.Name = null;
            enhancedColumnHeaderRenderer4.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedColumnHeaderRenderer4.NormalGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer4.SelectedActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedColumnHeaderRenderer4.SelectedBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedColumnHeaderRenderer4.SelectedGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedColumnHeaderRenderer4.TextRotationAngle = 0D;
            enhancedColumnHeaderRenderer4.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle13.Renderer = enhancedColumnHeaderRenderer4;
            namedStyle13.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            spreadSkin2.ColumnHeaderDefaultStyle = namedStyle13;
            namedStyle14.BackColor = System.Drawing.Color.Empty;
            namedStyle14.ForeColor = System.Drawing.Color.WhiteSmoke;
            namedStyle14.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle14.Locked = false;
            enhancedCornerRenderer4.ActiveBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedCornerRenderer4.GridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedCornerRenderer4.NormalBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            namedStyle14.Renderer = enhancedCornerRenderer4;
            namedStyle14.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle14.VisualStyles = FarPoint.Win.VisualStyles.Off;
            spreadSkin2.CornerDefaultStyle = namedStyle14;
            namedStyle15.BackColor = System.Drawing.SystemColors.Window;
            namedStyle15.CellType = generalCellType4;
            namedStyle15.ForeColor = System.Drawing.SystemColors.WindowText;
            namedStyle15.Renderer = generalCellType4;
            spreadSkin2.DefaultStyle = namedStyle15;
            spreadSkin2.FocusRenderer = enhancedFocusIndicatorRenderer2;
            enhancedInterfaceRenderer2.ArrowColorEnabled = System.Drawing.Color.DimGray;
            enhancedInterfaceRenderer2.ForeColor = System.Drawing.Color.DimGray;
            enhancedInterfaceRenderer2.GrayAreaColor = System.Drawing.Color.LightGray;
            enhancedInterfaceRenderer2.RangeGroupBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            enhancedInterfaceRenderer2.RangeGroupButtonBorderColor = System.Drawing.Color.Silver;
            enhancedInterfaceRenderer2.ScrollBoxBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedInterfaceRenderer2.SheetTabBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer2.SheetTabLowerActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer2.SheetTabLowerNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            enhancedInterfaceRenderer2.SheetTabUpperActiveColor = System.Drawing.Color.White;
            enhancedInterfaceRenderer2.SheetTabUpperNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer2.SplitBarBackgroundColor = System.Drawing.Color.Gainsboro;
            enhancedInterfaceRenderer2.SplitBarDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer2.SplitBoxBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedInterfaceRenderer2.SplitBoxBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer2.TabStripBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            enhancedInterfaceRenderer2.TabStripButtonLowerActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedInterfaceRenderer2.TabStripButtonLowerNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer2.TabStripButtonLowerPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            enhancedInterfaceRenderer2.TabStripButtonUpperActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            enhancedInterfaceRenderer2.TabStripButtonUpperNormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            enhancedInterfaceRenderer2.TabStripButtonUpperPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(130)))), ((int)(((byte)(130)))));
            spreadSkin2.InterfaceRenderer = enhancedInterfaceRenderer2;
            spreadSkin2.Name = "CustomSkin2";
            namedStyle16.BackColor = System.Drawing.Color.Empty;
            namedStyle16.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            namedStyle16.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle16.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle16.Locked = false;
            enhancedRowHeaderRenderer4.ActiveBackgroundColor = System.Drawing.Color.DimGray;
            enhancedRowHeaderRenderer4.BackColor2 = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer4.DarkColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer4.HorizontalAlignment = FarPoint.Win.HorizontalAlignment.Left;
            enhancedRowHeaderRenderer4.LightColor = System.Drawing.Color.Empty;
            enhancedRowHeaderRenderer4.Name = null;
            enhancedRowHeaderRenderer4.NormalBackgroundColor = System.Drawing.Color.WhiteSmoke;
            enhancedRowHeaderRenderer4.NormalGridLineColor = System.Drawing.Color.Gainsboro;
            enhancedRowHeaderRenderer4.SelectedActiveBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer4.SelectedBackgroundColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer4.SelectedGridLineColor = System.Drawing.Color.Silver;
            enhancedRowHeaderRenderer4.TextRotationAngle = 0D;
            enhancedRowHeaderRenderer4.VerticalAlignment = FarPoint.Win.VerticalAlignment.Top;
            namedStyle16.Renderer = enhancedRowHeaderRenderer4;
            namedStyle16.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            spreadSkin2.RowHeaderDefaultStyle = namedStyle16;
            spreadSkin2.ScrollBarRenderer = defaultScrollBarRenderer4;
            spreadSkin2.SelectionRenderer = new FarPoint.Win.Spread.DefaultSelectionRenderer();
            this.fpSpread2.Skin = spreadSkin2;
            this.fpSpread2.NamedStyles.AddRange(new FarPoint.Win.Spread.NamedStyle[] {
            namedStyle9,
            namedStyle10,
            namedStyle11,
            namedStyle12});
            this.fpSpread2.TabIndex = 1;
            this.fpSpread2.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
            this.fpSpread2.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.fpSpread2.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpread2_CellClick_1);
            // 
            // sheetView1
            // 
            this.sheetView1.Reset();
            this.sheetView1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sheetView1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sheetView1.ColumnCount = 3;
            this.sheetView1.RowCount = 86;
            this.sheetView1.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
            this.sheetView1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView1.ColumnHeader.Cells.Get(0, 0).Value = "Size, mm";
            this.sheetView1.ColumnHeader.Cells.Get(0, 1).Value = "Size, micron";
            this.sheetView1.ColumnHeader.Cells.Get(0, 2).Value = "Particle size distribution";
            this.sheetView1.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView1.ColumnHeader.DefaultStyle.Locked = false;
            this.sheetView1.ColumnHeader.DefaultStyle.Parent = "Style20";
            this.sheetView1.ColumnHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.ColumnHeader.Rows.Get(0).Height = 29F;
            this.sheetView1.Columns.Get(0).Label = "Size, mm";
            this.sheetView1.Columns.Get(0).Width = 65F;
            this.sheetView1.Columns.Get(1).Label = "Size, micron";
            this.sheetView1.Columns.Get(1).Width = 66F;
            this.sheetView1.Columns.Get(2).Label = "Particle size distribution";
            this.sheetView1.Columns.Get(2).Width = 98F;
            this.sheetView1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView1.DefaultStyle.Locked = false;
            this.sheetView1.DefaultStyle.Parent = "DataAreaDefault";
            this.sheetView1.GrayAreaBackColor = System.Drawing.SystemColors.ActiveBorder;
            this.sheetView1.Protect = true;
            this.sheetView1.RowHeader.Columns.Default.Resizable = false;
            this.sheetView1.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView1.RowHeader.DefaultStyle.Locked = false;
            this.sheetView1.RowHeader.DefaultStyle.Parent = "Style10";
            this.sheetView1.RowHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.Rows.Default.Height = 16F;
            this.sheetView1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView1.SheetCornerStyle.Locked = false;
            this.sheetView1.SheetCornerStyle.Parent = "Style3";
            this.sheetView1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetView1.SheetCornerStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // sheetView2
            // 
            this.sheetView2.Reset();
            this.sheetView2.SheetName = "Sheet2";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sheetView2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sheetView2.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
            this.sheetView2.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView2.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView2.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView2.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView2.ColumnHeader.DefaultStyle.Locked = false;
            this.sheetView2.ColumnHeader.DefaultStyle.Parent = "Style20";
            this.sheetView2.ColumnHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView2.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView2.DefaultStyle.Locked = false;
            this.sheetView2.DefaultStyle.Parent = "DataAreaDefault";
            this.sheetView2.Protect = true;
            this.sheetView2.RowHeader.Columns.Default.Resizable = false;
            this.sheetView2.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView2.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView2.RowHeader.DefaultStyle.Locked = false;
            this.sheetView2.RowHeader.DefaultStyle.Parent = "Style10";
            this.sheetView2.RowHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.sheetView2.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.sheetView2.SheetCornerStyle.Locked = false;
            this.sheetView2.SheetCornerStyle.Parent = "Style3";
            this.sheetView2.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetView2.SheetCornerStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetView2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // GradationDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(791, 447);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GradationDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Gradation Data";
            this.Load += new System.EventHandler(this.GradationDataForm_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet2)).EndInit();
            this.groupBoxGradationCurve.ResumeLayout(false);
            this.groupBoxGradationCurve.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBoxCurveIndividual.ResumeLayout(false);
            this.groupBoxIndividual.ResumeLayout(false);
            this.groupBoxIndividual.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetView2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
