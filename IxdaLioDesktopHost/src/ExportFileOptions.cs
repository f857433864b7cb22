namespace IxdaLio.DesktopHost
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Imaging;

    /// <summary>
    /// Summary description for ExportFileOptions.
    /// </summary>
    [
    Description( "Export File Options class." )
    ]
    public abstract class ExportFileOptions
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal ExportFileOptions( ExportFileType type, int width, int height, float dpiX, float dpiY )
            {
            // The constructor is internal, so only types in this assembly can derive. MimeType is
            // not set here, so a derived type has to set it before CodecInfo is read.
            m_type   = type;
            m_width  = width;
            m_height = height;
            m_dpiX   = dpiX;
            m_dpiY   = dpiY;
            }

        /// <summary>
        /// The export file type.
        /// </summary>
        [
        Description( "The export file type." )
        ]
        public ExportFileType Type
            {
            // Changing Type does not change MimeType, and CodecInfo follows MimeType.
            get { return m_type; }
            set { m_type = value; }
            }
        /// <summary>
        /// The export file type.
        /// </summary>
        [
        Description( "The export file type." )
        ]
        private ExportFileType m_type;

        /// <summary>
        /// The image width.
        /// </summary>
        [
        Description( "The image width." )
        ]
        public int Width
            {
            // Width and Height are the final size of the saved picture in pixels. The page is
            // drawn at its own size and scaled to these when they differ. There is no range check
            // here, so a zero or oversized value only fails when the bitmap is made.
            get { return m_width; }
            set { m_width = value; }
            }
        /// <summary>
        /// The image width.
        /// </summary>
        [
        Description( "The image width." )
        ]
        private int m_width;

        /// <summary>
        /// The image height.
        /// </summary>
        [
        Description( "The image height." )
        ]
        public int Height
            {
            get { return m_height; }
            set { m_height = value; }
            }
        /// <summary>
        /// The image height.
        /// </summary>
        [
        Description( "The image height." )
        ]
        private int m_height;

        /// <summary>
        /// The image DPI for the X axis.
        /// </summary>
        [
        Description( "The image DPI for the X axis." )
        ]
        public float DpiX
            {
            // The X resolution sets both the pixel width the page is drawn at and the resolution
            // stored in the file.
            get { return m_dpiX; }
            set { m_dpiX = value; }
            }
        /// <summary>
        /// The image DPI for the X axis.
        /// </summary>
        [
        Description( "The image DPI for the X axis." )
        ]
        private float m_dpiX = -1.0f;

        /// <summary>
        /// The image DPI for the Y axis.
        /// </summary>
        [
        Description( "The image DPI for the Y axis." )
        ]
        public float DpiY
            {
            get { return m_dpiY; }
            set { m_dpiY = value; }
            }
        /// <summary>
        /// The image DPI for the Y axis.
        /// </summary>
        [
        Description( "The image DPI for the Y axis." )
        ]
        private float m_dpiY = -1.0f;

        /// <summary>
        /// The image codec info for this export file type.
        /// </summary>
        [
        Description( "The image codec info for this export file type." )
        ]
        public virtual ImageCodecInfo CodecInfo
            {
            // The codec is looked up on every read. It throws ImageExportException with Failure
            // severity when MimeType is null or no installed GDI+ encoder has that MIME type.
            get { return ImageExportHandler.FindCodecInfo( MimeType ); }
            }

        /// <summary>
        /// The encoder parameters for the image codec.
        /// </summary>
        [
        Description( "The encoder parameters for the image codec." )
        ]
        public abstract EncoderParameters Parameters { get; }

        /// <summary>
        /// The mime type for the image codec info.
        /// </summary>
        [
        Description( "The mime type for the image codec info." )
        ]
        internal string MimeType
            {
            // The lookup compares with ==, so the string must match the encoder's MIME type
            // exactly, case included.
            get { return m_mimeType; }
            set { m_mimeType = value; }
            }
        /// <summary>
        /// The mime type for the image codec info.
        /// </summary>
        [
        Description( "The mime type for the image codec info." )
        ]
        private string m_mimeType;
        }
    }
