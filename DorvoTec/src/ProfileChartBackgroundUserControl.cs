/*
 * Hosts a single ProfileChartUserControl with scrolling enabled, and exposes it through a
 * read-only property so that a form can fill it with charts.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DorvoTec
{
    public class ProfileChartBackgroundUserControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Callers reach the embedded chart control through this property to call UpdateCharts.
        /// </summary>
        public ProfileChartUserControl ProfileChartUserControl { get { return profileChartUserControl1; } }
        private ProfileChartUserControl profileChartUserControl1;

        public ProfileChartBackgroundUserControl()
            : base()
        {
            // Sets the chart library's license path before InitializeComponent constructs the
            // embedded chart control.
            com.quinncurtis.chart2dnet.ChartView.SetLicensePath("CycadProcess");

            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.profileChartUserControl1 = new DorvoTec.ProfileChartUserControl();
            this.SuspendLayout();
            // 
            // ChartUserControl
            // 
            this.profileChartUserControl1.BackgroundDrawEnable = true;
            this.profileChartUserControl1.DoubleBufferEnable = true;
            this.profileChartUserControl1.Location = new System.Drawing.Point(0, 0);
            this.profileChartUserControl1.Name = "profileChartUserControl1";
            this.profileChartUserControl1.PreferredSize = new System.Drawing.Size(424, 203);
            this.profileChartUserControl1.PreRenderingMode = com.quinncurtis.chart2dnet.PreRenderMode.PRERENDER_CACHED_OBJECTS_ON_TOPDOWN;
            this.profileChartUserControl1.RenderingMode = com.quinncurtis.chart2dnet.RenderMode.RENDER_CACHED_AND_REDRAWN_OBJECTS;
            this.profileChartUserControl1.ResizeMode = com.quinncurtis.chart2dnet.ResizeMode.VIEW_BASED_CHARTTEXT_SIZE;
            this.profileChartUserControl1.Size = new System.Drawing.Size(641, 900);
            this.profileChartUserControl1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            this.profileChartUserControl1.TabIndex = 0;
            this.profileChartUserControl1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.profileChartUserControl1.ZOrderSortEnable = true;
            // 
            // ChartBackgroundUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.profileChartUserControl1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "ProfileChartBackgroundUserControl";
            this.Size = new System.Drawing.Size(609, 460);
            this.ResumeLayout(false);
        }
    }
}
