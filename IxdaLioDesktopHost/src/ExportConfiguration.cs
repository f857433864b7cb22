/*
 * Collects image export settings in a dialog and hands them back through FileOptions as an options
 * object built from the current control values. The width and height boxes follow each other
 * through AspectRatio while the check box is set, and the m_adjusting flag stops the follow-up
 * change from echoing back. A resolution change rescales both pixel sizes by new DPI over old DPI
 * before the new DPI is stored. The file type combo switches between the JPEG options panel and a
 * blank panel, and the OK button follows the JPEG panel's validity.
 */
namespace IxdaLio.DesktopHost
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// The image export options dialog: file type, image size in pixels (kept to the page's
    /// aspect ratio if wanted), resolution (the size follows it) and the options of the file type.
    /// </summary>
    [
    Description( "Export Configuration class." )
    ]
    public class ExportConfiguration : Form
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportConfiguration()
            {
            InitializeComponent();
            fileTypeComboBox.Items.AddRange( new object[] { ExportFileType.Bmp, ExportFileType.Jpeg, ExportFileType.Png } );
            // Setting the selection after the list is filled raises SelectedIndexChanged, whose
            // handler is already wired, so the panel visibility and OK state are right before the
            // dialog is shown.
            fileTypeComboBox.SelectedItem = ExportFileType.Png;
            }

        /// <summary>
        /// The aspect ratio (width / height) kept while the size is edited.
        /// </summary>
        [
        Description( "The aspect ratio (width / height) kept while the size is edited." )
        ]
        public float AspectRatio
            {
            get { return m_aspectRatio; }
            // Only stored: the boxes are not resized here, and the ratio takes effect at the next
            // width or height edit; zero or a negative value turns following off.
            set { m_aspectRatio = value; }
            }
        private float m_aspectRatio = 1.0f;

        /// <summary>
        /// The image DPI for the X axis.
        /// </summary>
        [
        Description( "The image DPI for the X axis." )
        ]
        public float DpiX
            {
            get { return m_dpiX; }
            // The field is stored before the box, so the ValueChanged handler this raises sees
            // equal old and new DPI and leaves the pixel size unchanged; a value outside 1..2400
            // makes the box throw.
            set { m_dpiX = value; dpiXUpDown.Value = (decimal)value; }
            }
        private float m_dpiX = 96.0f;

        /// <summary>
        /// The image DPI for the Y axis.
        /// </summary>
        [
        Description( "The image DPI for the Y axis." )
        ]
        public float DpiY
            {
            get { return m_dpiY; }
            set { m_dpiY = value; dpiYUpDown.Value = (decimal)value; }
            }
        private float m_dpiY = 96.0f;

        /// <summary>
        /// The options chosen, as the file options of the chosen type.
        /// </summary>
        [
        Description( "The options chosen, as the file options of the chosen type." )
        ]
        public ExportFileOptions FileOptions
            {
            get
                {
                // The drop-down list style and the constructor's default keep SelectedItem set,
                // and the default branch covers PNG.
                switch ( (ExportFileType)fileTypeComboBox.SelectedItem )
                    {
                    case ExportFileType.Jpeg:
                        return new ExportJpegFileOptions( ImageWidth, ImageHeight, DpiX, DpiY, jpegOptions.Compression );
                    case ExportFileType.Bmp:
                        return new ExportPlainFileOptions( ExportFileType.Bmp, "image/bmp", ImageWidth, ImageHeight, DpiX, DpiY );
                    default:
                        return new ExportPlainFileOptions( ExportFileType.Png, "image/png", ImageWidth, ImageHeight, DpiX, DpiY );
                    }
                }
            }

        /// <summary>
        /// The image height in pixels.
        /// </summary>
        [
        Description( "The image height in pixels." )
        ]
        public int ImageHeight
            {
            get { return (int)heightUpDown.Value; }
            // Clamping to the box's 1..20000 range avoids the exception NumericUpDown throws for
            // out-of-range values; the change still fires heightUpDown_ValueChanged and may move
            // the width.
            set { heightUpDown.Value = Math.Max( heightUpDown.Minimum, Math.Min( heightUpDown.Maximum, value ) ); }
            }

        /// <summary>
        /// The image width in pixels.
        /// </summary>
        [
        Description( "The image width in pixels." )
        ]
        public int ImageWidth
            {
            get { return (int)widthUpDown.Value; }
            set { widthUpDown.Value = Math.Max( widthUpDown.Minimum, Math.Min( widthUpDown.Maximum, value ) ); }
            }

        /// <summary>
        /// Shows the options panel of the chosen file type.
        /// </summary>
        private void fileTypeComboBox_SelectedIndexChanged( object sender, EventArgs e )
            {
            bool jpeg = (ExportFileType)fileTypeComboBox.SelectedItem == ExportFileType.Jpeg;
            jpegOptions.Visible = jpeg;
            blankOptions.Visible = !jpeg;
            okButton.Enabled = !jpeg || jpegOptions.Valid;
            }

        /// <summary>
        /// Keeps the height to the aspect ratio when the width changes.
        /// </summary>
        private void widthUpDown_ValueChanged( object sender, EventArgs e )
            {
            if ( keepAspectCheckBox.Checked && !m_adjusting && m_aspectRatio > 0 )
                {
                m_adjusting = true;
                // With a ratio of 1.5 and a width of 300, the height becomes Round(200.0) = 200;
                // Math.Round rounds halves to even, so 301 / 2 = 150.5 gives 150.
                ImageHeight = (int)Math.Round( ImageWidth / m_aspectRatio );
                m_adjusting = false;
                }
            }

        /// <summary>
        /// Keeps the width to the aspect ratio when the height changes.
        /// </summary>
        private void heightUpDown_ValueChanged( object sender, EventArgs e )
            {
            if ( keepAspectCheckBox.Checked && !m_adjusting && m_aspectRatio > 0 )
                {
                m_adjusting = true;
                // With a ratio of 1.5 and a height of 200, the width becomes Round(300.0) = 300.
                ImageWidth = (int)Math.Round( ImageHeight * m_aspectRatio );
                m_adjusting = false;
                }
            }

        /// <summary>
        /// Scales the size to the resolution chosen, so the image keeps its size in inches.
        /// </summary>
        private void dpiUpDown_ValueChanged( object sender, EventArgs e )
            {
            // Both axes scale on their own here, so the aspect handlers are held off even when the
            // scaled sizes break the kept ratio.
            m_adjusting = true;
            // This handler serves both DPI boxes; the unchanged axis has a ratio of 1. For
            // example, a width of 800 at 96 DPI with X set to 192 becomes 800 * 192 / 96 = 1600.
            ImageWidth = (int)Math.Round( ImageWidth * (float)dpiXUpDown.Value / m_dpiX );
            ImageHeight = (int)Math.Round( ImageHeight * (float)dpiYUpDown.Value / m_dpiY );
            // Storing the new values after scaling makes the next change scale from this
            // resolution.
            m_dpiX = (float)dpiXUpDown.Value;
            m_dpiY = (float)dpiYUpDown.Value;
            m_adjusting = false;
            }

        /// <summary>
        /// An invalid JPEG quality keeps the dialog from being confirmed.
        /// </summary>
        private void jpegOptions_ValidChanged( object sender, EventArgs e )
            {
            // This runs whatever type is chosen, so an invalid JPEG panel also disables OK while
            // BMP or PNG is selected.
            okButton.Enabled = jpegOptions.Valid;
            }

        /// <summary>
        /// Set while one size box follows the other.
        /// </summary>
        private bool m_adjusting;

        private ComboBox fileTypeComboBox;
        private NumericUpDown widthUpDown;
        private NumericUpDown heightUpDown;
        private CheckBox keepAspectCheckBox;
        private NumericUpDown dpiXUpDown;
        private NumericUpDown dpiYUpDown;
        private JpegExportOptions jpegOptions;
        private BlankExportOptions blankOptions;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// Lays out the dialog.
        /// </summary>
        private void InitializeComponent()
            {
            Label typeLabel = new Label();
            Label widthLabel = new Label();
            Label heightLabel = new Label();
            Label dpiLabel = new Label();
            fileTypeComboBox = new ComboBox();
            widthUpDown = new NumericUpDown();
            heightUpDown = new NumericUpDown();
            keepAspectCheckBox = new CheckBox();
            dpiXUpDown = new NumericUpDown();
            dpiYUpDown = new NumericUpDown();
            jpegOptions = new JpegExportOptions();
            blankOptions = new BlankExportOptions();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            typeLabel.Text = "File &type:";
            typeLabel.Location = new Point( 8, 11 );
            typeLabel.Size = new Size( 80, 20 );
            fileTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            fileTypeComboBox.Location = new Point( 96, 8 );
            fileTypeComboBox.Size = new Size( 120, 21 );
            fileTypeComboBox.SelectedIndexChanged += new EventHandler( fileTypeComboBox_SelectedIndexChanged );

            widthLabel.Text = "&Width (pixels):";
            widthLabel.Location = new Point( 8, 43 );
            widthLabel.Size = new Size( 88, 20 );
            widthUpDown.Location = new Point( 96, 40 );
            widthUpDown.Size = new Size( 80, 20 );
            widthUpDown.Minimum = 1;
            widthUpDown.Maximum = 20000;
            widthUpDown.ValueChanged += new EventHandler( widthUpDown_ValueChanged );

            heightLabel.Text = "&Height (pixels):";
            heightLabel.Location = new Point( 8, 73 );
            heightLabel.Size = new Size( 88, 20 );
            heightUpDown.Location = new Point( 96, 70 );
            heightUpDown.Size = new Size( 80, 20 );
            heightUpDown.Minimum = 1;
            heightUpDown.Maximum = 20000;
            heightUpDown.ValueChanged += new EventHandler( heightUpDown_ValueChanged );

            keepAspectCheckBox.Text = "&Keep aspect ratio";
            keepAspectCheckBox.Checked = true;
            keepAspectCheckBox.Location = new Point( 192, 54 );
            keepAspectCheckBox.Size = new Size( 136, 20 );

            dpiLabel.Text = "&DPI (x, y):";
            dpiLabel.Location = new Point( 8, 103 );
            dpiLabel.Size = new Size( 88, 20 );
            dpiXUpDown.Location = new Point( 96, 100 );
            dpiYUpDown.Location = new Point( 184, 100 );
            foreach ( NumericUpDown dpiUpDown in new NumericUpDown[] { dpiXUpDown, dpiYUpDown } )
                {
                dpiUpDown.Size = new Size( 80, 20 );
                dpiUpDown.Minimum = 1;
                dpiUpDown.Maximum = 2400;
                dpiUpDown.Value = 96;
                dpiUpDown.ValueChanged += new EventHandler( dpiUpDown_ValueChanged );
                }

            jpegOptions.Location = new Point( 0, 130 );
            jpegOptions.ValidChanged += new EventHandler( jpegOptions_ValidChanged );
            blankOptions.Location = new Point( 0, 130 );

            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point( 168, 218 );
            okButton.Size = new Size( 75, 23 );
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point( 250, 218 );
            cancelButton.Size = new Size( 75, 23 );

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size( 336, 250 );
            Controls.AddRange( new Control[] { typeLabel, fileTypeComboBox, widthLabel, widthUpDown, heightLabel, heightUpDown, keepAspectCheckBox, dpiLabel, dpiXUpDown, dpiYUpDown, jpegOptions, blankOptions, okButton, cancelButton } );
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Export Image";
            ResumeLayout( false );
            }
        }

    /// <summary>
    /// The file options of an image type that takes no encoder parameters (BMP, PNG).
    /// </summary>
    [
    Description( "Export Plain File Options class." )
    ]
    public class ExportPlainFileOptions : ExportFileOptions
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportPlainFileOptions( ExportFileType type, string mimeType, int width, int height, float dpiX, float dpiY ) : base( type, width, height, dpiX, dpiY )
            {
            // FileOptions passes "image/bmp" or "image/png" to match the type.
            MimeType = mimeType;
            }

        /// <summary>
        /// The encoder parameters for the image codec: none.
        /// </summary>
        [
        Description( "The encoder parameters for the image codec." )
        ]
        public override EncoderParameters Parameters
            {
            get { return null; }
            }
        }
    }
