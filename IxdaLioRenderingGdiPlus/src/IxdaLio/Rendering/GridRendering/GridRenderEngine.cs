namespace IxdaLio.Rendering.GridRendering
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Geometry2D;
    using IxdaLio.CycadDOM.Measurement;
    using IxdaLio.Rendering.GdiPlus;

    [Description("Grid Render Engine class.")]
    public class GridRenderEngine
    {
        [Description("Constructor.")]
        private GridRenderEngine()
        {
        }

        [Description("Renders a chunk of a page at a given zoom level into a bitmap image.")]
        public static Bitmap RenderChunk(Size chunkSizeInPixels, Point gridPosition, float imageDpiX, float imageDpiY, Page page, ZoomLevel zoomLevel)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            //  Now create the temporary image, 20 pixels bigger on each side
            Bitmap expandedImage = null;
            try
            {
                // The bitmap is 20 pixels larger than the chunk so a 10 pixel margin surrounds it
                // on every side; e.g. a 256 x 256 chunk renders into 276 x 276. GDI+ throws
                // ArgumentException for zero, negative or too large sizes.
                expandedImage = new Bitmap(chunkSizeInPixels.Width + 20, chunkSizeInPixels.Height + 20, PixelFormat.Format32bppArgb);
            }
            catch (ArgumentException)
            {
                // The message box is shown only when a user can see it; in a service or other
                // non-interactive process the caller just receives null.
                if (Environment.UserInteractive)
                {
                    MessageBox.Show("There was an error while generating an image for the page.\n\n" + 
                        "The combination of page display width and height (" + chunkSizeInPixels.Width + " x " + chunkSizeInPixels.Height + 
                        " pixels)\nis either invalid or produces an image which is too big.", 
                        "Image Export", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Hand);
                }
                // Null, not an exception, signals that the image could not be allocated, so
                // callers must check the result.
                return null;
            }

            try
            {
                //  Get graphics object out of the image
                using (Graphics g = Graphics.FromImage(expandedImage))
                {
                    //  and clear it
                    g.Clear(page.Background.Fill.Color);

                    // All DOM measurements are converted to points for this engine, and the shadow
                    // offset below uses the same unit.
                    MeasurementUnitType renderingUnits = MeasurementUnitType.Point;

                    //  Now instantiate a GDI+ rendering engine
                    GdiEngine engine = new RenderToGridImageEngine(g, renderingUnits);

                    //  Set the graphics view zoom level
                    engine.Graphics.ZoomLevel = (double)zoomLevel;

                    // Pixel origin of this tile, moved back by the 10 pixel margin; e.g. width 256
                    // at grid column 2 gives 512 - 10 = 502.
                    int startX = (chunkSizeInPixels.Width * gridPosition.X) - 10;
                    int startY = (chunkSizeInPixels.Height * gridPosition.Y) - 10;
                    // Covers the chunk plus both margins, matching the size of expandedImage.
                    int totalWidth = chunkSizeInPixels.Width + 20;
                    int totalHeight = chunkSizeInPixels.Height + 20;

                    // Despite its name this holds the zoom level itself; the divisions below turn
                    // screen pixels into page points at that zoom.
                    double invZoomFactor = engine.Graphics.ZoomLevel;

                    // Pixels become points, are multiplied by 100 and divided by the zoom, so at
                    // zoom 200 a pixel offset covers half as many page points as at zoom 100.
                    MeasurementUnit originX = UnitPixel.FromPixel(startX, MeasurementUnitType.Point) * 100d / invZoomFactor;
                    MeasurementUnit originY = UnitPixel.FromPixel(startY, MeasurementUnitType.Point) * 100d / invZoomFactor;

                    MeasurementUnit destWidth  = UnitPixel.FromPixel(totalWidth, MeasurementUnitType.Point) * 100d / invZoomFactor;
                    MeasurementUnit destHeight = UnitPixel.FromPixel(totalHeight, MeasurementUnitType.Point) * 100d / invZoomFactor;

                    //  Not setting these properties will result in an invalid image.
                    engine.Graphics.Origin     = new Point2D(originX, originY).ToPointF(MeasurementUnitType.Point);
                    // The render area has the same origin as the view, so drawing outside the
                    // expanded tile is clipped away.
                    engine.Graphics.RenderArea = new Rectangle2D(originX, originY, destWidth, destHeight).ToRectangleF(MeasurementUnitType.Point);

                    //  Draw the page and ruler background and borders.
                    page.DrawBackground(engine);

                    //  Setup the Shadow Offset for correct rendering positioning.
                    engine.Graphics.ShadowOffset = page.ShadowOffset.ToSizeF(renderingUnits);

                    //  Render the page contents into the image.
                    page.DrawContents(engine);

                    //  Draw the rulers on top of everything else.
                    page.DrawRulers(engine);

                    //  Make sure we clean up the engine.
                    engine.Dispose();
                }

                //  Now, set it's resolution.
                expandedImage.SetResolution(imageDpiX, imageDpiY);
            }
            catch
            {
                //  Depending on the zoom, it is possible that creating the image throws an 
                //  out of memory exception. We catch it here, and make sure we release the
                //  image.
                expandedImage.Dispose();

                // The bitmap is released before rethrowing so a failed render does not hold a
                // large GDI+ allocation.
                throw;
            }

            //
            //  At this point, we have our chunk inside expandedImage, with the following layout:
            //
            //      +---------------------------+
            //      |10 pixels  ^               |
            //      |           |               | width + 10
            //      |           v               |
            //      |           +-------+       |
            //      |           | chunk |       |
            //      |           +-------+       |
            //      |                           |
            //      |                           |
            //      |                           |
            //      |                           |
            //      +---------------------------+
            //
            //  Our next step is to take a square the size of the chunk to put the final image 
            //  inside. We then draw the expandedImage into this new image, using source rectangle 
            //  to cut off the 10 pixels surrounding the chunk
            //

            Bitmap chunk = null;
            try
            {
                // The final bitmap has exactly the requested chunk size; the margin drawn around
                // it is discarded.
                chunk = new Bitmap(chunkSizeInPixels.Width, chunkSizeInPixels.Height, PixelFormat.Format32bppArgb);
            }
            catch (ArgumentException)
            {
                if (Environment.UserInteractive)
                {
                    MessageBox.Show("There was an error while generating an image for the page.\n\n" + 
                        "The combination of page display width and height (" + chunkSizeInPixels.Width + " x " + chunkSizeInPixels.Height + 
                        " pixels)\nis either invalid or produces an image which is too big.", 
                        "Image Export", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error);
                }
                // The expanded image was already rendered and must be released here, since this
                // path returns without reaching the final dispose.
                expandedImage.Dispose();
                return null;
            }

            // Copying starts at (10, 10) in the source, the top-left corner of the chunk inside
            // the margin, at 1:1 pixel scale.
            try
            {
                //  Get graphics object out of the image
                using (Graphics g = Graphics.FromImage(chunk))
                {
                    //  Draw the expandedImage into the new chunk.
                    g.DrawImage(
                        expandedImage, //  Source Image.
                        new Rectangle(0, 0, chunkSizeInPixels.Width, chunkSizeInPixels.Height), //  Destination Rectangle
                        10, //  Source rectangle. First parameter is X coordinate of top-left corner.
                        10, //  Source rectangle. Second parameter is Y coordinate of top-left corner.
                        chunkSizeInPixels.Width,  //  Width of source rectangle.
                        chunkSizeInPixels.Height, //  Height of source rectangle.
                        GraphicsUnit.Pixel); //  Source Units.
                }
            }
            catch
            {
                //  Depending on the zoom, it is possible that creating the image throws an 
                //  out of memory exception. We catch it here, and make sure we release the
                //  image.
                expandedImage.Dispose();
                // chunk cannot be null here because its allocation above either succeeded or
                // returned.
                chunk.Dispose();

                throw;
            }

            //  Discard the expanded image
            expandedImage.Dispose();

            //  Return the new image.
            return chunk;
        }
    }
}
