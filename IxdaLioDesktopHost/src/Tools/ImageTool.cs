using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Utility;


namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Image Tool class
    /// </summary>
    [Description("Image Tool class")]
    public class ImageTool : DesktopTool
    {
        /// <summary>
        /// Cursors that will be used by this tool.
        /// </summary>
        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[]
        {
            new Cursor(typeof(DesktopHost), "Cursors.Image.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.Image_EndPoint.cur"),
        };

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [Description("Drawing State enumeration")]
        private enum DrawingState
        {
            /// <summary>
            /// Not drawing state
            /// </summary>
            NotDrawing,

            /// <summary>
            /// Drawing image bounds state
            /// </summary>
            DrawingBounds,
        }

        /// <summary>
        /// The current drawing state of the tool.
        /// </summary>
        [Description("The current drawing state of the tool.")]
        private DrawingState drawingState;

        /// <summary>
        /// Points for the image.
        /// </summary>
        [Description("Points for the image.")]
        private Point[] points = new Point[3];

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public ImageTool() : base()
        {
            // Cursor 0 is idle and cursor 1 is shown while drawing. The cursor is reset when the
            // session finishes.
            CursorIndex = 0;
        }

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [Description("Build the element for the tool")]
        private void BuildElement()
        {
            // The file dialog opens on mouse up, after the frame has been dragged. Cancelling the
            // dialog inserts nothing.
            OpenFileDialog openfiledlg = new OpenFileDialog();
            openfiledlg.Filter = "All image files (*.bmp;*.jpg;*.jpeg;*.gif;*.png)" +
                "|*.bmp;*.jpg;*.jpeg;*.gif;*.png" +
                "|Bitmap files (*.bmp)|*.bmp" +
                "|JPEG files (*.jpg;*.jpeg)|*.jpg;*.jpeg" +
                "|CompuServe GIF files (*.gif)|*.gif" +
                "|Portable Network Graphics files (*.png)|*.png" +
                "|Exchangeable Image files (*.exif)|*.exif" +
                "|Tag Image File Format files (*.tif;*.tiff)|*.tif;*.tiff" +
                "|Windows Icon files (*.ico)|*.ico" +
                "|Windows Metafile files (*.wmf;*.emf)|*.wmf;*.emf" +
                "|All files (*.*)|*.*";
            openfiledlg.Title = "Choose a image file...";
            if (openfiledlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Loading the file here means an unreadable or unsupported file fails inside
                    // the try and shows a message instead of throwing.
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(openfiledlg.FileName))
                    {
                        // A click without a drag gives the frame the image size scaled by the page
                        // zoom percentage. For example, a 200 px wide image at zoom 150 becomes 300
                        // px.
                        if (points[0] == points[1])
                        {
                            double zoomLevel = Viewer.Page.ZoomLevel.Value;
                            points[1].X += (int)(image.Width * zoomLevel / 100.0);
                            points[1].Y += (int)(image.Height * zoomLevel / 100.0);
                        }
                    }
                    // The dialog may have changed the active tool, so this tool is made current
                    // again before the element is inserted.
                    Viewer.SetCurrentTool(this);
                    BuildImageElement(new ImageDescriptor(openfiledlg.FileName));
                }
                catch (Exception ex)
                {
                    // The message box is shown only in an interactive session, so a
                    // non-interactive host does not block on a dialog.
                    if (Environment.UserInteractive)
                    {
                        MessageBox.Show(
                            "Failed to load the image:\n\n" + ex.Message,
                            TitleStripper.GetStrippedTitle(Owner.TopLevelControl),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        /// <param name="image">The image for the element.</param>
        [Description("Build the element for the tool")]
        private void BuildImageElement(ImageDescriptor image)
        {
            // If the frame is still a single point, the unscaled image size is used. After the
            // zoom adjustment in BuildElement this does not apply.
            if (points[0] == points[1])
            {
                points[1].X = points[0].X + image.Image.Width;
                points[1].Y = points[0].Y + image.Image.Height;
            }

            // The corners are sorted so that the frame is valid whichever way the user dragged.
            int x1 = points[0].X;
            if (x1 > points[1].X) x1 = points[1].X;

            int y1 = points[0].Y;
            if (y1 > points[1].Y) y1 = points[1].Y;

            int x2 = points[1].X;
            if (x2 < points[0].X) x2 = points[0].X;

            int y2 = points[1].Y;
            if (y2 < points[0].Y) y2 = points[0].Y;

            // The start and end conversions map the sorted corners from screen pixels into page
            // coordinates.
            Point2D start = GetElementStartPoint(new Point(x1, y1));
            Point2D end = GetElementEndPoint(new Point(x2, y2));

            Rectangle2D rectangle = Rectangle2D.FromLTRB(start.X, start.Y, end.X, end.Y);

            // An empty frame, such as a straight vertical or horizontal drag, inserts nothing.
            if (!rectangle.IsEmpty)
            {
                ElementPicture element = new ElementPicture(image, rectangle);

                // The insert and the selection clear form one undoable step.
                ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId, "Insert Image", "Inserting a new image element into the document");
                ApplyDefaultStyle(element);
                PageFunctionality.AddElementToPage(Viewer.Page, element, 0);
                Viewer.Page.SelectedElements.Clear();
                ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId, false);
            }
        }

        /// <summary>
        /// Check the shift key
        /// </summary>
        [Description("Check the shift key")]
        private void CheckShiftKey()
        {
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                // points[2] keeps the raw pointer position, so releasing Shift restores the
                // unconstrained corner.
                int dx = points[1].X - points[0].X;
                int dy = points[1].Y - points[0].Y;

                int factor = 1;
                // The factor keeps the squared corner in the same quadrant as the drag. Math.Sign
                // of zero only matters when the other delta is zero too.
                if (Math.Sign(dy) != Math.Sign(dx)) factor = -1;

                // The larger delta sets the side length. For example, dx = -30 and dy = 10 give a
                // corner at (-30, +30).
                if (Math.Abs(dx) >= Math.Abs(dy))
                {
                    points[1].X = points[0].X + dx;
                    points[1].Y = points[0].Y + dx * factor;
                }
                else
                {
                    points[1].X = points[0].X + dy * factor;
                    points[1].Y = points[0].Y + dy;
                }
            }
            else
            {
                points[1] = points[2];
            }
        }

        /// <summary>
        /// Draws the interactive drawing onto a graphics object.
        /// </summary>
        /// <param name="graphics">The graphics object receiving the drawing operation.</param>
        [Description("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            if (drawingState != DrawingState.NotDrawing)
            {
                // The rectangle is normalized because dragging up or left gives a negative width
                // or height.
                Rectangle rectangle = new Rectangle(
                    points[0].X, points[0].Y,
                    points[1].X - points[0].X, points[1].Y - points[0].Y);

                graphics.DrawRectangle(Pens.Black, DesktopToolHelper.NormalizeRectangle(rectangle));
            }
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// </summary>
        /// <param name="mouse">The location of the mouse pointer.</param>
        /// <param name="button">The mouse button that was pressed.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
            if (drawingState == DrawingState.NotDrawing) return null;
            return this;
        }

        /// <summary>
        /// Performs processing when an interactive editing session is done.
        /// </summary>
        /// <param name="cancel">Indicates that an interactive editing session should
        /// be cancelled, so nothing changes.</param>
        protected void OnFinishInteractiveSession(bool cancel)
        {
            if (!cancel)
            {
                // BuildElement opens a modal dialog, so the state is reset only after the dialog
                // closes and the element has been inserted.
                BuildElement();
            }
            CursorIndex = 0;
            drawingState = DrawingState.NotDrawing;
        }

        /// <summary>
        /// Handles the key down event for the editor.
        /// </summary>
        /// <param name="keys">Indicates which key that was pressed.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(KeyEventArgs keys)
        {
            if (drawingState == DrawingState.NotDrawing) return null;
            if (keys.KeyCode == Keys.Escape)
            {
                // Escape ends the drag without opening the dialog.
                OnFinishInteractiveSession(true);
                return null;
            }
            // Shift changes take effect immediately, without waiting for the mouse to move.
            CheckShiftKey();
            return this;
        }

        /// <summary>
        /// Handles the key press event for the editor.
        /// </summary>
        /// <param name="keys">Indicates which key that was pressed.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
        {
            if (drawingState == DrawingState.NotDrawing) return null;
            return this;
        }

        /// <summary>
        /// Handles the key up event for the editor.
        /// </summary>
        /// <param name="keys">Indicates which key that was released.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(KeyEventArgs keys)
        {
            if (drawingState == DrawingState.NotDrawing) return null;
            CheckShiftKey();
            return this;
        }

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// </summary>
        /// <param name="mouse">The position of the mouse.</param>
        /// <param name="button">The button which was pressed.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            // Other buttons never start a frame. During a drag they are swallowed.
            if (button != MouseButtons.Left) return (drawingState == DrawingState.NotDrawing) ? null : this;

            if (drawingState != DrawingState.NotDrawing)
                throw new NotSupportedException(
                    string.Format("Support for DrawingState.{0} is not implemented", drawingState));

            // All three slots start equal, so a plain click reaches BuildElement with points[0]
            // equal to points[1] and the image-size path is used.
            points[0] = mouse;
            points[1] = mouse;
            points[2] = mouse;

            CursorIndex = 1;
            drawingState = DrawingState.DrawingBounds;
            return this;
        }

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// </summary>
        /// <param name="mouse">The position of the mouse.</param>
        /// <param name="button">The mouse button that was pressed.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            if (drawingState == DrawingState.NotDrawing) return null;
            // The raw position and the displayed corner are both updated before the Shift
            // constraint.
            points[1] = mouse;
            points[2] = mouse;
            CheckShiftKey();
            return this;
        }

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// </summary>
        /// <param name="mouse">The position of the mouse.</param>
        /// <param name="button">The button which was released.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            if (drawingState != DrawingState.NotDrawing)
            {
                // Only the left button release finishes the frame and triggers the file dialog.
                if (button != MouseButtons.Left) return this;
                OnFinishInteractiveSession(false);
            }
            return null;
        }

        /// <summary>
        /// Handles the mouse wheel event for the editor.
        /// </summary>
        /// <param name="mouse">The position of the mouse.</param>
        /// <param name="delta">The delta value of the movement of the wheel.</param>
        /// <returns>Returns <b>null</b> if the event was not processed; otherwise,
        /// returns a reference to this object.</returns>
        [Description("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
        {
            if (drawingState == DrawingState.NotDrawing) return null;
            return this;
        }

        /// <summary>
        /// Revokes the tool from the page viewer prematurely.
        /// </summary>
        /// <remarks>
        /// Even though the tool is removed from the page viewer, the remainder of the object's
        /// internal state and events will still function as though it was left in.
        /// </remarks>
        /// <param name="cancel">Indicates that an interactive editing session should
        /// be cancelled, so nothing will change.</param>
        [Description("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
        {
            OnFinishInteractiveSession(cancel);
        }

        /// <summary>
        /// The bounding <see cref="Rectangle"/> for the tool's interactive drawing region.
        /// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing region.")]
        public override Rectangle BoundingRectangle
        {
            get
            {
                Rectangle rectangle = DesktopToolHelper.NormalizeRectangle(new Rectangle(
                    points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y));
                // One pixel is added so the pen's right and bottom edge is inside the invalidated
                // area. An empty rectangle stays empty.
                if (!rectangle.Size.IsEmpty)
                {
                    rectangle.Width++;
                    rectangle.Height++;
                }
                return rectangle;
            }
        }

        /// <summary>
        /// The collection of cursors for the desktop tool.
        /// </summary>
        /// <remarks>
        /// This collection must include at least one cursor.
        /// </remarks>
        [Description("The collection of cursors for the desktop tool.")]
        protected override Cursor[] Cursors
        {
            get { return cursors; }
        }

        /// <summary>
        /// The flag to indicate that this tool is used to create elements.
        /// </summary>
        [Description("The flag to indicate that this tool is used to create elements.")]
        public override bool ElementCreationTool
        {
            get { return true; }
        }

        /// <summary>
        /// The virtual point flags for the tool.
        /// </summary>
        [Description("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags
        {
            get { return DesktopVirtualPointFlags.DefaultForAreaTools; }
        }
    }
}
