/*
 * Holds JPEG export settings: the constructor fixes the type to Jpeg and the MIME type to
 * image/jpeg, and each read of Parameters turns Compression into a one-entry encoder parameter set
 * for the image save.
 */
namespace IxdaLio.DesktopHost
{
    using System.ComponentModel;
    using System.Drawing.Imaging;

    /// <summary>
    /// Summary description for ExportJpegFileOptions.
    /// </summary>
    [
    Description( "Export Jpeg File Options class." )
    ]
    public class ExportJpegFileOptions : ExportFileOptions
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportJpegFileOptions( int width, int height, float dpiX, float dpiY, long compression ) : base( ExportFileType.Jpeg, width, height, dpiX, dpiY )
            {
            m_compression = compression;
            // The base class's CodecInfo looks this string up among the installed encoders, so it
            // must match the JPEG encoder's MIME type exactly.
            MimeType = "image/jpeg";
            }

        /// <summary>
        /// The JPEG compression value.
        /// </summary>
        [
        Description( "The JPEG compression value." )
        ]
        public long Compression
            {
            get { return m_compression; }
            set { m_compression = value; }
            }
        /// <summary>
        /// The JPEG compression value.
        /// </summary>
        [
        Description( "The JPEG compression value." )
        ]
        private long m_compression;

        /// <summary>
        /// The encoder parameters for the image codec.
        /// </summary>
        [
        Description( "The encoder parameters for the image codec." )
        ]
        public override EncoderParameters Parameters
            {
            get
                {
                // A new parameter set is built on every read, so changes to Compression take
                // effect on the next save.
                EncoderParameters paramaters = new EncoderParameters( 1 );
                // Compression is passed as the GDI+ JPEG Quality value, where higher numbers mean
                // better quality and larger files.
                paramaters.Param[0] = new EncoderParameter( Encoder.Quality, Compression );
                return paramaters;
                }
            }
        }
    }
