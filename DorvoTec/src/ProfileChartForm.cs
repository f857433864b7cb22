/*
 * Shows process profile results on three tabs: concentrations, temperatures and mass flows. Each
 * tab holds a ProfileChartBackgroundUserControl. The constructor that takes a sender builds a
 * display name for each series from the process components. It works out a length value from the
 * unit type. It then passes each profile list, its names and that length to the matching tab's
 * UpdateCharts. A sender that is not both IProfileResults and IProcessUnit leaves all three tabs
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using com.quinncurtis.chart2dnet;
using FarPoint.Win.Spread;


namespace DorvoTec
{
    public class ProfileChartForm : Form
    {
        private System.ComponentModel.IContainer components;
        public ProfileChartBackgroundUserControl profileChartBackgroundUserControl1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private ProfileChartBackgroundUserControl profileChartBackgroundUserControl2;
        private System.Windows.Forms.TabPage tabPage3;
        private ProfileChartBackgroundUserControl profileChartBackgroundUserControl3;
        
        public ProfileChartForm()
        {
            InitializeComponent();
        }

        public ProfileChartForm(Object sender)
            : this()
        {
            this.Text = "Profile Charts";
            List<string> massSpeciesList = new List<string> { };
            List<string> selectSpeciesList = new List<string> { };
            List<string> temperatureNameList = new List<string> { };

            // Both interfaces are needed: IProcessUnit supplies the components used for the names,
            // and IProfileResults supplies the profiles.
            if (sender is IProfileResults && sender is IProcessUnit)
            {

                ArrayList components = ((IProcessUnit)sender).ComponentsList;
                if (components != null)
                {
                    // Index j is shared by the components, ComponentProfiles and MassFlowProfiles,
                    // so a non-empty profile list needs at least as many entries as there are
                    // components.
                    for (int j = 0; j < components.Count; j++)
                    {
                        if(((IProfileResults)sender).ComponentProfiles.Count > 0)
                            {
                            String TheName = ((IProfileResults)sender).ComponentProfiles[j].Name;
                            String extraNameFlowRateProfile = "";
                            // Only the text after the first comma is kept; for example, a profile
                            // named "A,B,C" adds ", B" to its label.
                            string[] splitName = TheName.Split(',');
                            if (splitName.Length > 1)
                            {
                                extraNameFlowRateProfile = ", " + splitName[1];
                            }

                            // The formula name and state are joined with no space, then the suffix
                            // from the profile name is added.
                            selectSpeciesList.Add("Concentration " + ((ProcessComponent)components[j]).ChemicalFormulaName + ((ProcessComponent)components[j]).State + extraNameFlowRateProfile);
                        }
                        if (((IProfileResults)sender).MassFlowProfiles.Count > 0)
                        {
                            String extraNameFlowRateProfile = "";
                            string[] splitName = ((IProfileResults)sender).MassFlowProfiles[j].Name.Split(',');
                            if (splitName.Length > 1)
                            {
                                extraNameFlowRateProfile = ", " + splitName[1];
                            }

                            massSpeciesList.Add("Mass " + ((ProcessComponent)components[j]).ChemicalFormulaName + ((ProcessComponent)components[j]).State + extraNameFlowRateProfile);
                        }
                    }
                }

                // Stays 1 unless the unit is a co-current rotary kiln or a plug flow reactor whose
                // length text parses as a number.
                Double length = 1;

                // The rotary kiln check comes first, so a sender matching both types uses
                // KilnLength.
                if (sender is RotaryKilnCocurrent)
                    length = ((RotaryKilnCocurrent)sender).KilnLength;
                else if (sender is IPlugFlowReactor)
                {
                    Double lengthDouble = 0;
                    if (Double.TryParse(((IPlugFlowReactor)sender).Dimensions.Length.Length, out lengthDouble))
                        length = lengthDouble;

                }

                if (((IProfileResults)sender).ComponentProfiles.Count > 0)
                    profileChartBackgroundUserControl1.ProfileChartUserControl.UpdateCharts(sender, ((IProfileResults)sender).ComponentProfiles, selectSpeciesList, length);
             
                // Only the first three temperature profiles get names (gas, bed, wall); any
                // further profile has no matching name.
                for (int j = 0; j < ((IProfileResults)sender).TemperatureProfiles.Count; j++)
                {
                    if (j == 0)
                        temperatureNameList.Add("Temperature Gas");
                    if (j == 1)
                        temperatureNameList.Add("Temperature Bed");
                    if (j == 2)
                        temperatureNameList.Add("Temperature Wall");
                }

                // Unlike the other two tabs, the temperatures tab is updated even when
                // TemperatureProfiles is empty.
                profileChartBackgroundUserControl2.ProfileChartUserControl.UpdateCharts(sender, ((IProfileResults)sender).TemperatureProfiles, temperatureNameList, length);

                if (((IProfileResults)sender).MassFlowProfiles.Count > 0)
                    profileChartBackgroundUserControl3.ProfileChartUserControl.UpdateCharts(sender, ((IProfileResults)sender).MassFlowProfiles, massSpeciesList, length);
            }

        }

        /// <summary>
        /// Releases designer-held components before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the first chart control is docked to fill its tab, while the second and
        /// third are anchored on all four sides of theirs.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileChartForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.profileChartBackgroundUserControl1 = new DorvoTec.ProfileChartBackgroundUserControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.profileChartBackgroundUserControl2 = new DorvoTec.ProfileChartBackgroundUserControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.profileChartBackgroundUserControl3 = new DorvoTec.ProfileChartBackgroundUserControl();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.AllowDrop = true;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(858, 630);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.profileChartBackgroundUserControl1);
            this.tabPage1.Location = new System.Drawing.Point(4, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(850, 602);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Concentrations";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // chartBackgroundUserControl1
            // 
            this.profileChartBackgroundUserControl1.AutoScroll = true;
            this.profileChartBackgroundUserControl1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.profileChartBackgroundUserControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.profileChartBackgroundUserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.profileChartBackgroundUserControl1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.profileChartBackgroundUserControl1.Location = new System.Drawing.Point(3, 3);
            this.profileChartBackgroundUserControl1.Name = "profileChartBackgroundUserControl1";
            this.profileChartBackgroundUserControl1.Size = new System.Drawing.Size(844, 596);
            this.profileChartBackgroundUserControl1.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.profileChartBackgroundUserControl2);
            this.tabPage2.Location = new System.Drawing.Point(4, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(850, 602);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Temperatures";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // chartBackgroundUserControl2
            // 
            this.profileChartBackgroundUserControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.profileChartBackgroundUserControl2.AutoScroll = true;
            this.profileChartBackgroundUserControl2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.profileChartBackgroundUserControl2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.profileChartBackgroundUserControl2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.profileChartBackgroundUserControl2.Location = new System.Drawing.Point(3, 3);
            this.profileChartBackgroundUserControl2.Name = "profileChartBackgroundUserControl2";
            this.profileChartBackgroundUserControl2.Size = new System.Drawing.Size(841, 628);
            this.profileChartBackgroundUserControl2.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.profileChartBackgroundUserControl3);
            this.tabPage3.Location = new System.Drawing.Point(4, 24);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(850, 602);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Mass Flows";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // chartBackgroundUserControl3
            // 
            this.profileChartBackgroundUserControl3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.profileChartBackgroundUserControl3.AutoScroll = true;
            this.profileChartBackgroundUserControl3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.profileChartBackgroundUserControl3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.profileChartBackgroundUserControl3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.profileChartBackgroundUserControl3.Location = new System.Drawing.Point(3, 3);
            this.profileChartBackgroundUserControl3.Name = "profileChartBackgroundUserControl3";
            this.profileChartBackgroundUserControl3.Size = new System.Drawing.Size(841, 628);
            this.profileChartBackgroundUserControl3.TabIndex = 1;
            // 
            // ProfileChartForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 630);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProfileChartForm";
            this.Text = "ProfileChartForm";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
