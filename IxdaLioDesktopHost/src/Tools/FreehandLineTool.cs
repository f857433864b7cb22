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
    /// Freehand Line Tool class
    /// </summary>
    [Description("Freehand Line Tool class")]
    public class FreehandLineTool : DesktopTool
    {
        /// <summary>
        /// Cursors that will be used by this tool.
        /// </summary>
        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[]
        {
            new Cursor(typeof(DesktopHost), "Cursors.FreehandLine.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.FreehandLine_EndPoint.cur"),
        };

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [Description("Drawing State enumeration")]
        private enum DrawingState
        {
            /// <summary>
            /// Not drawing the freehand line state
            /// </summary>
            NotDrawing,

            /// <summary>
            /// Drawing the freehand line state
            /// </summary>
            DrawingCurve,
        }

        /// <summary>
        /// The current drawing state of the tool.
        /// </summary>
        [Description("The current drawing state of the tool.")]
        private DrawingState drawingState;

        /// <summary>
        /// Points for the freehand line.
        /// </summary>
        [Description("Points for the freehand line.")]
        private PointCollection points = new PointCollection();

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public FreehandLineTool() : base()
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
            // Each recorded screen point becomes one vertex, in the order it was recorded.
            Lines lines = new Lines();

            for (int index = 0; index < points.Count; ++index)
            {
                Point2D point2D = Point2D.Empty;
                // The first and last points use the start and end conversions. Every point in
                // between uses the middle conversion.
                if (index == 0)
                {
                    point2D = GetElementStartPoint(points[index]);
                }
                else if (index == points.Count - 1)
                {
                    point2D = GetElementEndPoint(points[index]);
                }
                else
                {
                    point2D = GetElementMiddlePoint(points[index]);
                }
                lines.Add(point2D);
            }

            // OnMouseUp cancels sessions with fewer than two distinct points, so when this runs
            // the line always has at least two points.
            ElementFreeline element = new ElementFreeline(lines);

            // The start and end events group the insert and the selection clear into one undo
            // step.
            ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId, "Insert Freehand", "Inserting a new freehand element into the document");
            ApplyDefaultStyle(element);
            PageFunctionality.AddElementToPage(Viewer.Page, element, 0);
            Viewer.Page.SelectedElements.Clear();
            ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId, false);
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
                // The preview draws segments between consecutive points. A single point draws
                // nothing.
                Point point = points[0];
                for (int index = 1; index < points.Count; index++)
                {
                    Point next = points[index];
                    graphics.DrawLine(Pens.Black, point, next);
                    point = next;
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
                // The element is built before the state is reset, because BuildElement reads
                // points.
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
                // Escape discards the recorded points without inserting anything. The list is
                // cleared on the next press.
                OnFinishInteractiveSession(true);
                return null;
            }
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
            // Only the left button starts a line. Other buttons are swallowed during a drag and
            // ignored while idle.
            if (button != MouseButtons.Left) return (drawingState == DrawingState.NotDrawing) ? null : this;

            if (drawingState != DrawingState.NotDrawing)
                throw new NotSupportedException(
                    string.Format("Support for DrawingState.{0} is not implemented", drawingState));

            // Points from any earlier stroke are discarded before the new stroke starts.
            points.Clear();
            points.Add(mouse);

            CursorIndex = 1;
            drawingState = DrawingState.DrawingCurve;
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
            // Every move event is appended without thinning, so duplicate or very close points are
            // kept.
            points.Add(mouse);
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
                if (button != MouseButtons.Left) return this;
                // A click without movement, or one move back to the same spot, cancels the stroke
                // instead of inserting a degenerate line.
                OnFinishInteractiveSession(points.Count <= 1 || (points.Count == 2 && points[0] == points[points.Count - 1]));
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
            OnFinishInteractiveSession(cancel || drawingState == DrawingState.NotDrawing);
        }

        /// <summary>
        /// The bounding <see cref="Rectangle"/> for the tool's interactive drawing region.
        /// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing region.")]
        public override Rectangle BoundingRectangle
        {
            get
            {
                // The sentinel values are replaced by the first point. With an empty list the
                // width would overflow, but points always holds the press point here.
                int left = int.MaxValue;
                int right = int.MinValue;
                int top = int.MaxValue;
                int bottom = int.MinValue;

                foreach (Point point in points)
                {
                    if (point.X < left) left = point.X;
                    if (point.X > right) right = point.X;
                    if (point.Y < top) top = point.Y;
                    if (point.Y > bottom) bottom = point.Y;
                }

                Rectangle rectangle = new Rectangle(left, top, right - left, bottom - top);
                // One pixel is added so the pen's right and bottom pixels fall inside the
                // invalidated area.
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
            get { return DesktopVirtualPointFlags.NoVirtualPoints; }
        }
    }
}
