/*
 * Renders a document page to a bitmap and saves it in an image format through a chain of
 * ExportImage overloads. The page-only overload shows an options dialog, the options overload
 * shows a save-file dialog, and the filename overload renders and saves, so each step hands its
 * result to the next. Cancelling either dialog returns false. GetPageBitmapImage draws the page at
 * its pixel size for the given DPI and, if that differs from the requested size, scales it into a
 * new bitmap. FindCodecInfo supplies the encoder for the chosen MIME type.
 */
namespace IxdaLio.DesktopHost
{
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Measurement;
    using IxdaLio.Rendering.GdiPlus;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for ImageExportHandler.
    /// </summary>
    [
    Description( "Image Export Handler class." )
    ]
    public class ImageExportHandler
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        private ImageExportHandler()
            {
            }

        /// <summary>
        /// Exports the given page as an image.
        /// </summary>
        [
        Description( "Exports the given page as an image." )
        ]
        public static bool ExportImage( Page page )
            {
            if ( page == null )
                {
                throw new ArgumentNullException( "page" );
                }

            // The page's display size is converted to pixels at the primary output device DPI,
            // which gives the default image size shown in the dialog.
            int pageWidth  = (int)UnitPixel.ToPixel( page.PageSize.DisplaySize.Size.Width,  UnitPixel.PrimaryOutputDeviceDpiX ).Value;
            int pageHeight = (int)UnitPixel.ToPixel( page.PageSize.DisplaySize.Size.Height, UnitPixel.PrimaryOutputDeviceDpiY ).Value;

            ExportConfiguration options = new ExportConfiguration();

            // Float casts avoid integer division: 800 by 600 gives about 1.333 rather than 1.
            options.AspectRatio = (float)pageWidth / (float)pageHeight;
            options.ImageWidth  = pageWidth;
            options.ImageHeight = pageHeight;
            options.DpiX        = UnitPixel.PrimaryOutputDeviceDpiX;
            options.DpiY        = UnitPixel.PrimaryOutputDeviceDpiY;

            // Cancelling the dialog ends the export and returns false without writing anything.
            if ( options.ShowDialog() != DialogResult.OK )
                {
                return false;
                }

            // Passes the options chosen in the dialog on to the overload that asks for a file
            // name.
            return ExportImage( options.FileOptions, page );
            }

        /// <summary>
        /// Exports the given page as an image with the given export type and export options.
        /// </summary>
        [
        Description( "Exports the given page as an image with the given export type and export options." )
        ]
        public static bool ExportImage( ExportFileOptions fileOptions, Page page )
            {
            if ( fileOptions == null )
                {
                throw new ArgumentNullException( "fileOptions" );
                }
            if ( page == null )
                {
                throw new ArgumentNullException( "page" );
                }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Export to Image...";

            // The filter offered depends on the export type; any type other than Bmp, Jpeg or Png
            // stops the export before the dialog is shown.
            switch ( fileOptions.Type )
                {
                case ExportFileType.Bmp:
                    saveFileDialog.Filter = "Bitmap Files (*.bmp)|*.bmp|All Files (*.*)|*.*";
                    break;

                case ExportFileType.Jpeg:
                    saveFileDialog.Filter = "JPEG Files (*.jpg;*.jpeg)|*.jpg;*.jpeg|All Files (*.*)|*.*";
                    break;

                case ExportFileType.Png:
                    saveFileDialog.Filter = "Portable Network Graphics Files (*.png)|*.png|All Files (*.*)|*.*";
                    break;

                default:
                    throw new ImageExportException( ImageExportSeverityType.Failure, "Unhandled export file type" );
                }

            // A cancelled save dialog returns false; otherwise the chosen path goes to the
            // overload that renders and writes the file.
            if ( saveFileDialog.ShowDialog() != DialogResult.OK )
                {
                return false;
                }

            return ExportImage( saveFileDialog.FileName, fileOptions, page );
            }

        /// <summary>
        /// Exports the given page as an image with the given export file options to the given file.
        /// </summary>
        [
        Description( "Exports the given page as an image with the given export file options to the given file." )
        ]
        public static bool ExportImage( string filename, ExportFileOptions fileOptions, Page page )
            {
            // An empty name is rejected with the same exception as a null one.
            if ( filename == null || filename.Length == 0 )
                {
                throw new ArgumentNullException( "filename" );
                }
            if ( fileOptions == null )
                {
                throw new ArgumentNullException( "fileOptions" );
                }
            if ( page == null )
                {
                throw new ArgumentNullException( "page" );
                }

            // A null image means the bitmap could not be created, so nothing is saved and the
            // method returns false.
            Image image = GetPageBitmapImage( page, fileOptions );
            if ( image != null )
                {
                // The using block disposes the bitmap even if the codec lookup or Save throws.
                using ( image )
                    {
                    // CodecInfo calls FindCodecInfo, so an unknown MIME type raises an
                    // ImageExportException at this point.
                    image.Save( filename, fileOptions.CodecInfo, fileOptions.Parameters );
                    }
                }

            return image != null;
            }

        /// <summary>
        /// Exports the given page as an image with the given image codec and encoder parameters to the given file.
        /// </summary>
        [
        Description( "Exports the given page as an image with the given image codec and encoder parameters to the given file." )
        ]
        public static bool ExportImage( string filename, int width, int height, float dpiX, float dpiY, ImageCodecInfo codecInfo, EncoderParameters parameters, Page page )
            {
            if ( filename == null || filename.Length == 0 )
                {
                throw new ArgumentNullException( "filename" );
                }
            if ( codecInfo == null )
                {
                throw new ArgumentNullException( "codecInfo" );
                }
            if ( page == null )
                {
                throw new ArgumentNullException( "page" );
                }

            // This overload takes the size, DPI, codec and encoder parameters directly instead of
            // through an ExportFileOptions object.
            Image image = GetPageBitmapImage( page, width, height, dpiX, dpiY );
            if ( image != null )
                {
                using ( image )
                    {
                    image.Save( filename, codecInfo, parameters );
                    }
                }

            return image != null;
            }

        /// <summary>
        /// Finds the image codec info for the given mime type.
        /// </summary>
        [
        Description( "Finds the image codec info for the given mime type." )
        ]
        public static ImageCodecInfo FindCodecInfo( string mimeType )
            {
            // Returns the first installed encoder whose MIME type matches exactly, using
            // case-sensitive string comparison.
            foreach ( ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders() )
                {
                if ( codec.MimeType == mimeType )
                    {
                    return codec;
                    }
                }

            // Reached when no encoder matches; callers get a Failure-severity exception instead of
            // a null codec.
            throw new ImageExportException( ImageExportSeverityType.Failure, "Cannot find codec information for the given mime type" );
            }

        /// <summary>
        /// Gets a 32-bit ARGB bitmap image for the given page.
        /// </summary>
        [
        Description( "Gets a 32-bit ARGB bitmap image for the given page." )
        ]
        public static Bitmap GetPageBitmapImage( Page page, ExportFileOptions options )
            {
            return GetPageBitmapImage( page, options.Width, options.Height, options.DpiX, options.DpiY );
            }

        /// <summary>
        /// Gets a 32-bit ARGB bitmap image for the given page.
        /// </summary>
        [
        Description( "Gets a 32-bit ARGB bitmap image for the given page." )
        ]
        public static Bitmap GetPageBitmapImage( Page page, int imageWidth, int imageHeight, float imageDpiX, float imageDpiY )
            {
            if ( page == null )
                {
                throw new ArgumentNullException( "page" );
                }

            // The bitmap is drawn at the page's own pixel size for the requested DPI; the
            // requested width and height are applied only later, by scaling.
            int pageWidth  = (int)UnitPixel.ToPixel( page.PageSize.DisplaySize.Size.Width,  imageDpiX ).Value;
            int pageHeight = (int)UnitPixel.ToPixel( page.PageSize.DisplaySize.Size.Height, imageDpiY ).Value;
            
            Bitmap localImage;
            try
                {
                // Bitmap creation throws ArgumentException for sizes that are invalid or too
                // large, which is caught below.
                localImage = new Bitmap( pageWidth, pageHeight, PixelFormat.Format32bppArgb );
                localImage.SetResolution( imageDpiX, imageDpiY );
                }
            catch ( ArgumentException )
                {
                // A message box is shown only in an interactive session; otherwise the method
                // fails quietly by returning null.
                if ( System.Environment.UserInteractive )
                    {
                    MessageBox.Show( "There was an error while generating an image for the page.\n\nThe combination of page display width and height (" + pageWidth + " x " + pageHeight + " pixels)\nis either invalid or produces an image which is too big.", "Image Export", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    }
                return null;
                }

            try
                {
                Graphics gg = Graphics.FromImage( localImage );
                using ( gg )
                    {
                    const MeasurementUnitType measurementUnitType = MeasurementUnitType.Pixel;
                    GdiEngine renderEngine = new RenderToImageEngine( gg, measurementUnitType );
                    // The render area covers the page's display rectangle in pixel units, matching
                    // the engine's measurement unit.
                    renderEngine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF( measurementUnitType );

                    // Background first and rulers last, so each later layer paints over the
                    // earlier ones; the shadow offset is set after the background and before the
                    // contents.
                    page.DrawBackground( renderEngine );
                    renderEngine.Graphics.ShadowOffset = page.ShadowOffset.ToSizeF( measurementUnitType );
                    page.DrawContents( renderEngine );
                    page.DrawRulers( renderEngine );
                    renderEngine.Dispose();
                    }

                // When the drawn size already equals the requested size, the bitmap is returned
                // without scaling.
                if ( localImage.Width == imageWidth && localImage.Height == imageHeight )
                    {
                    return localImage;
                    }

                // resize the image to the user-specified size
                Bitmap newImage = null;
                try
                    {
                    // Scales the drawn page into the requested size; for example, a page drawn at
                    // 800 x 600 with 400 x 300 requested becomes a new 400 x 300 bitmap.
                    newImage = new Bitmap( localImage, new Size( imageWidth, imageHeight ) );
                    // Sets the requested DPI on the scaled bitmap as well, so the saved file
                    // carries that resolution.
                    newImage.SetResolution( imageDpiX, imageDpiY );
                    }
                catch ( ArgumentException )
                    {
                    if ( System.Environment.UserInteractive )
                        {
                        MessageBox.Show( "There was an error while generating an image for the page.\n\nThe combination of page display width and height (" + imageWidth + " x " + imageHeight + " pixels)\nis either invalid or produces an image which is too big.", "Image Export", MessageBoxButtons.OK, MessageBoxIcon.Error );
                        }
                    // The full-size bitmap is disposed before returning null, so no bitmap is left
                    // undisposed on this path.
                    localImage.Dispose();

                    return null;
                    }
    
                // Once the scaled copy exists, the original is no longer needed and is replaced by
                // it.
                localImage.Dispose();
                localImage = newImage;
                }
            catch
                {
                // Any other failure, such as an error while drawing, disposes the bitmap before
                // the exception is rethrown to the caller.
                localImage.Dispose();
                
                throw;
                }

            return localImage;
            }
        }
    }
