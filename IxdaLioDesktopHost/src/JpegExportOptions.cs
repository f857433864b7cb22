/*
 * A user control for choosing JPEG quality with a track bar limited to 10–100 and a text box, each
 * kept in step with the other. Moving the track bar writes its value into the text box. Typing
 * triggers validation: out-of-range or non-numeric text turns the box red with yellow text and
 * clears Valid, while valid text moves the track bar. Valid raises ValidChanged only when its
 * value actually changes. Compression always reads the track bar, so it keeps the last valid
 * value.
 */
namespace IxdaLio.DesktopHost
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for JpegExportOptions.
    /// </summary>
    [
    Description( "Jpeg Export Options class." )
    ]
    public sealed class JpegExportOptions : UserControl
        {
        /// <summary>
        /// The ValidChanged event.
        /// </summary>
        [
        Description( "The ValidChanged event." )
        ]
        public event EventHandler ValidChanged;

        /// <summary>
        /// The compression label.
        /// </summary>
        [
        Description( "The compression label." )
        ]
        private Label compressionLabel;
        /// <summary>
        /// The compression text box.
        /// </summary>
        [
        Description( "The compression text box." )
        ]
        private TextBox compressionTextBox;
        /// <summary>
        /// The compression track bar.
        /// </summary>
        [
        Description( "The compression track bar." )
        ]
        private TrackBar compressionTrackBar;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        [
        Description( "Required designer variable." )
        ]
        private Container components = null;
        /// <summary>
        /// The high quality label.
        /// </summary>
        [
        Description( "The high quality label." )
        ]
        private Label highQualityLabel;
        /// <summary>
        /// The low quality label.
        /// </summary>
        [
        Description( "The low quality label." )
        ]
        private Label lowQualityLabel;

        /// <summary>
        /// The valid value flag.
        /// </summary>
        [
        Description( "The valid value flag." )
        ]
        private bool valid = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        public JpegExportOptions()
            {
            // The designer setup starts with the track bar at 10 and empty text; the lines below
            // replace that with 90.
            InitializeComponent();

            // Setting the text afterwards fires TextChanged, which validates 90 and sets the track
            // bar to 90 again; Valid is already true, so no event is raised.
            compressionTrackBar.Value = 90;
            compressionTextBox.Text = "90";
            }

        /// <summary>
        /// The valid value flag for the options.
        /// </summary>
        [
        Description( "The valid value flag for the options." )
        ]
        public bool Valid
            {
            get { return valid; }
            set
                {
                // Events fire only on transitions: typing "5" then "50" raises ValidChanged twice,
                // once for false and once for true.
                if ( value != Valid )
                    {
                    valid = value;
                    RaiseValidChangedEvent();
                    }
                }
            }

        /// <summary>
        /// Handle the TextChanged event for the compression text box control.
        /// </summary>
        [
        Description( "Handle the TextChanged event for the compression text box control." )
        ]
        private void compressionTextBox_TextChanged( object sender, EventArgs e )
            {
            int value;

            // Text that cannot be parsed, including an empty box, becomes -1 so that it fails the
            // range check below.
            if ( !int.TryParse( compressionTextBox.Text, out value ) )
                {
                value = -1;
                }

            // The 10–100 range matches the track bar's Minimum and Maximum, so a value that passes
            // here can be assigned to the track bar without going out of range.
            if ( value < 10 || value > 100 )
                {
                // invalid
                compressionTextBox.BackColor = Color.Red;
                compressionTextBox.ForeColor = Color.Yellow;
                Valid = false;
                }
            else
                {
                // valid
                compressionTextBox.BackColor = SystemColors.Window;
                compressionTextBox.ForeColor = SystemColors.WindowText;
                Valid = true;
                // The track bar changes only for valid input, so after typing "150" Compression
                // still returns the previous value.
                compressionTrackBar.Value = value;
                }
            }

        /// <summary>
        /// Handle the Scroll event for the compression track bar control.
        /// </summary>
        [
        Description( "Handle the Scroll event for the compression track bar control." )
        ]
        private void compressionTrackBar_Scroll( object sender, EventArgs e )
            {
            // Writing the text fires TextChanged, which always finds a track bar value valid and
            // writes the same value back.
            compressionTextBox.Text = compressionTrackBar.Value.ToString();
            }

        /// <summary>
        /// The compression value for the options.
        /// </summary>
        [
        Description( "The compression value for the options." )
        ]
        public int Compression
            {
            // Reads the track bar rather than the text box, so invalid text never reaches this
            // value.
            get { return compressionTrackBar.Value; }
            }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [
        Description( "Clean up any resources being used." )
        ]
        protected override void Dispose( bool disposing )
            {
            try
                {
                // Owned components are released only during explicit disposal; the finally block
                // makes sure the base class disposes even if this throws.
                if ( disposing && components != null )
                    {
                    components.Dispose();
                    components = null;
                    }
                }
            finally
                {
                base.Dispose( disposing );
                }
            }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        [
        Description( "Required method for Designer support." )
        ]
        private void InitializeComponent()
            {
            this.compressionLabel = new Label();
            this.compressionTrackBar = new TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.compressionTrackBar)).BeginInit();
            this.lowQualityLabel = new Label();
            this.highQualityLabel = new Label();
            this.compressionTextBox = new TextBox();
            this.SuspendLayout();
            // 
            // compressionLabel
            // 
            this.compressionLabel.Location = new Point(8, 8);
            this.compressionLabel.Name = "compressionLabel";
            this.compressionLabel.Size = new Size(80, 23);
            this.compressionLabel.TabIndex = 0;
            this.compressionLabel.Text = "&Compression:";
            this.compressionLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // compressionTrackBar
            // 
            this.compressionTrackBar.LargeChange = 10;
            this.compressionTrackBar.Location = new Point(96, 8);
            this.compressionTrackBar.Maximum = 100;
            this.compressionTrackBar.Minimum = 10;
            this.compressionTrackBar.Name = "compressionTrackBar";
            this.compressionTrackBar.Size = new Size(192, 45);
            this.compressionTrackBar.TabIndex = 1;
            this.compressionTrackBar.TickFrequency = 10;
            this.compressionTrackBar.Value = 10;
            this.compressionTrackBar.Scroll += new EventHandler(this.compressionTrackBar_Scroll);
            // 
            // lowQualityLabel
            // 
            this.lowQualityLabel.Location = new Point(80, 56);
            this.lowQualityLabel.Name = "lowQualityLabel";
            this.lowQualityLabel.Size = new Size(64, 16);
            this.lowQualityLabel.TabIndex = 2;
            this.lowQualityLabel.Text = "Low Quality";
            // 
            // highQualityLabel
            // 
            this.highQualityLabel.Location = new Point(240, 56);
            this.highQualityLabel.Name = "highQualityLabel";
            this.highQualityLabel.Size = new Size(72, 16);
            this.highQualityLabel.TabIndex = 4;
            this.highQualityLabel.Text = "High Quality";
            // 
            // compressionTextBox
            // 
            this.compressionTextBox.Location = new Point(160, 56);
            this.compressionTextBox.Name = "compressionTextBox";
            this.compressionTextBox.Size = new Size(64, 20);
            this.compressionTextBox.TabIndex = 3;
            this.compressionTextBox.Text = "";
            this.compressionTextBox.TextChanged += new EventHandler(this.compressionTextBox_TextChanged);
            // 
            // JpegExportOptions
            // 
            this.Controls.Add(this.compressionTextBox);
            this.Controls.Add(this.lowQualityLabel);
            this.Controls.Add(this.compressionTrackBar);
            this.Controls.Add(this.compressionLabel);
            this.Controls.Add(this.highQualityLabel);
            this.Name = "JpegExportOptions";
            this.Size = new Size(328, 80);
            ((System.ComponentModel.ISupportInitialize)(this.compressionTrackBar)).EndInit();
            this.ResumeLayout(false);
            }
        #endregion

        /// <summary>
        /// Raises the ValidChanged event.
        /// </summary>
        [
        Description( "Raises the ValidChanged event." )
        ]
        private void RaiseValidChangedEvent()
            {
            // No subscribers means no delegate to call, so raising the event is skipped.
            if ( ValidChanged != null )
                {
                ValidChanged( this, System.EventArgs.Empty );
                }
            }
        }
    }
