using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Ellipse Tool class
    /// </summary>
    [Description("Ellipse Tool class")]
    public class EllipseTool : DesktopTool
    {
        /// <summary>
        /// Cursors that will be used by this tool.
        /// </summary>
        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[]
        {
            new Cursor(typeof(DesktopHost), "Cursors.Ellipse.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.Ellipse_EndPoint.cur"),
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
            /// Drawing ellipse bounds state
            /// </summary>
            DrawingBounds,
        }

        /// <summary>
        /// The current drawing state of the tool.
        /// </summary>
        [Description("The current drawing state of the tool")]
        private DrawingState drawingState;

        /// <summary>
        /// Points for the ellipse.
        /// </summary>
        [Description("Points for the ellipse.")]
        private Point[] points = new Point[3];

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public EllipseTool() : base()
        {
            // Cursor 0 is the idle cursor; OnMouseDown switches to cursor 1 while a drag is active
            // and OnFinishInteractiveSession switches back to 0.
            CursorIndex = 0;
        }

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [Description("Build the element for the tool")]
        private void BuildElement()
        {
            Rectangle2D rectangle;

            // The two drag points are screen pixels. In bounding-box mode they are opposite
            // corners, so they are first sorted into a top-left and a bottom-right corner.
            if (Owner.EllipseBounding == EllipseBounding.BoundingBox)
            {
                int x1 = points[0].X;
                if (x1 > points[1].X) x1 = points[1].X;

                int y1 = points[0].Y;
                if (y1 > points[1].Y) y1 = points[1].Y;

                int x2 = points[1].X;
                if (x2 < points[0].X) x2 = points[0].X;

                int y2 = points[1].Y;
                if (y2 < points[0].Y) y2 = points[0].Y;

                // The sorted corners are converted with the start and end conversions, so the
                // start point is always the smaller corner whichever way the user dragged.
                Point2D start = GetElementStartPoint(new Point(x1, y1));
                Point2D end = GetElementEndPoint(new Point(x2, y2));

                rectangle = Rectangle2D.FromLTRB(start.X, start.Y, end.X, end.Y);
            }
            else
            {
                // In centre mode the first point is the centre and the second lies on a corner.
                // Both use the middle-point conversion because neither is a start or an end.
                Point2D center = GetElementMiddlePoint(points[0]);
                Point2D corner = GetElementMiddlePoint(points[1]);

                // The distance from centre to corner is half the extent. For example, a centre at
                // 100 and a corner at 130 give a width of 60.
                double width = Math.Abs((double)(center.X.Value - corner.X.Value)) * 2.0;
                double height = Math.Abs((double)(center.Y.Value - corner.Y.Value)) * 2.0;

                Size2D size = new Size2D(width, height, Viewer.Page.PageUnitType);
                rectangle = Rectangle2D.FromCenter(center, size);
            }

            // A click without a drag gives an empty size. In that case nothing is inserted and no
            // undo step is opened.
            if (!rectangle.Size.IsEmpty)
            {
                ElementEllipse element = new ElementEllipse(rectangle);

                // The start and end events wrap the insert and the selection change, so undo
                // reverts both as a single step.
                ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId, "Insert Ellipse", "Inserting a new ellipse element into the document");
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
            // Control.ModifierKeys reads the live keyboard state, so this works the same from
            // mouse and key handlers.
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                // points[2] holds the raw pointer position. Only points[1] is squared here, so
                // releasing Shift can restore the unconstrained corner.
                int dx = points[1].X - points[0].X;
                int dy = points[1].Y - points[0].Y;

                int factor = 1;
                // Math.Sign of zero is 0. With a purely horizontal drag the factor becomes -1,
                // which is harmless because the other delta is 0 anyway.
                if (Math.Sign(dy) != Math.Sign(dx)) factor = -1;

                // The larger delta sets the side length. For example, dx = 40 and dy = -10 give a
                // side of 40, so the corner moves to (+40, -40) and keeps the quadrant of the
                // drag.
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
                // Without Shift, the corner returns to the last raw mouse position.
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
                // The preview is computed in screen pixels, unlike BuildElement, which converts to
                // page units.
                if (Owner.EllipseBounding == EllipseBounding.BoundingBox)
                {
                    // Width and height are negative when the drag goes up or left, so the
                    // rectangle is normalized before drawing.
                    Rectangle rectangle = new Rectangle(
                        points[0].X, points[0].Y,
                        points[1].X - points[0].X, points[1].Y - points[0].Y);

                    graphics.DrawEllipse(Pens.Black, DesktopToolHelper.NormalizeRectangle(rectangle));
                }
                else
                {
                    Rectangle rectangle = new Rectangle();
                    // In centre mode the ellipse extends the same distance on both sides of
                    // points[0]. Odd widths lose a pixel to integer division when X is computed.
                    rectangle.Width = Math.Abs(points[1].X - points[0].X) * 2;
                    rectangle.X = points[0].X - rectangle.Width / 2;
                    rectangle.Height = Math.Abs(points[1].Y - points[0].Y) * 2;
                    rectangle.Y = points[0].Y - rectangle.Height / 2;

                    graphics.DrawEllipse(Pens.Black, rectangle);
                }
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
            // A double-click is consumed only while a drag is in progress. Otherwise it is passed
            // on.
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
            if (!cancel && drawingState != DrawingState.NotDrawing)
            {
                // The element is built before the state is reset, because BuildElement reads
                // points and the Owner mode.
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
            // Key events are ignored while idle so that other handlers receive them.
            if (drawingState == DrawingState.NotDrawing) return null;
            if (keys.KeyCode == Keys.Escape)
            {
                // Escape goes through Revoke with cancel set, so the session ends without
                // inserting an element.
                Revoke(true);
                return null;
            }
            // Pressing or releasing Shift re-applies the constraint straight away, without waiting
            // for the mouse to move.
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
            // Other buttons never start a drag. During a drag they are swallowed so the drag is
            // not disturbed.
            if (button != MouseButtons.Left) return (drawingState == DrawingState.NotDrawing) ? null : this;

            // A second left press during a drag is treated as an unsupported state and throws.
            if (drawingState != DrawingState.NotDrawing)
                throw new NotSupportedException(
                    string.Format("Support for DrawingState.{0} is not implemented", drawingState));

            // All three slots start at the press point, so an immediate release gives an empty
            // size and no element.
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
            // Both the raw position and the displayed corner are updated before the Shift
            // constraint is applied.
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
                // Only releasing the left button ends the drag. Other button releases keep the
                // tool active.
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
                Rectangle rectangle;
                if (Owner.EllipseBounding == EllipseBounding.BoundingBox)
                {
                    rectangle = DesktopToolHelper.NormalizeRectangle(new Rectangle(
                        points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y));
                }
                else
                {
                    rectangle = new Rectangle();
                    // This is the same geometry as Draw, so the area that is invalidated matches
                    // what was painted.
                    rectangle.Width = Math.Abs(points[1].X - points[0].X) * 2;
                    rectangle.X = points[0].X - rectangle.Width / 2;
                    rectangle.Height = Math.Abs(points[1].Y - points[0].Y) * 2;
                    rectangle.Y = points[0].Y - rectangle.Height / 2;
                }

                // One pixel is added to each side because the pen draws on the right and bottom
                // edge pixels. An empty rectangle is left as it is.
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
