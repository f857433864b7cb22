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
    /// Curve tool class
    /// </summary>
    [DescriptionAttribute("Curve tool class.")]
    public class CurveTool : DesktopTool, IDesktopTool
    {
        /// <summary>
        /// Cursors that will be used by this tool
        /// </summary>
        [DescriptionAttribute("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[] { 
															new Cursor(typeof(DesktopHost), "Cursors.Curve.cur"),
															new Cursor(typeof(DesktopHost), "Cursors.Curve_EndPoint.cur"),
															new Cursor(typeof(DesktopHost), "Cursors.Curve_ControlPoint.cur"),
														};

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [DescriptionAttribute("Drawing State enumeration")]
        private enum DrawingState
        {
            /// <summary>
            /// The curve is drawn in two drags. The first sets start and end points; the second
            /// sets the control point.
            /// </summary>
            NotDrawing, // Start state, also last state after connector was completed or canceled 
            DrawingLine, // Line state where user draggs the end point 
            WaitingC1, // Wait state where C1 point was set but user hasn't started to drag it
            DrawingC1 // State where user draggs the C1 point 
        }
		
        /// <summary>
        /// The current drawing state of the tool
        /// </summary>
        [DescriptionAttribute("The current drawing state of the tool")]
        private DrawingState drawingState;
        /// <summary>
        /// Points for the Curve
        /// </summary>
        [DescriptionAttribute("Points for the Curve.")]
        private Point[] points = new Point[4];

        /// <summary>
        /// Constructor
        /// </summary>
        [DescriptionAttribute("Constructor.")]
        public CurveTool() : base()
        {
            // Cursor slot 0 is the idle cursor, 1 is for the end point drag, and 2 is for the
            // control point.
            this.CursorIndex = 0; // Pointer.
        }

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [DescriptionAttribute("Build the element for the tool")]
        private void BuildElement()
        {
            // The points layout is: 0 start, 1 control, 2 end (possibly Shift-constrained), 3 raw
            // mouse position.
            Point2D start = GetElementStartPoint(points[0]);
            Point2D control = GetElementMiddlePoint(points[1]);
            Point2D end = GetElementEndPoint(points[2]);

            // The constructor receives the control point last, after start and end.
            ElementCurve curve = new ElementCurve(start, end, control);
            // Finally, insert the curve.

            ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Insert Curve", "Inserting a new curve element into the document");
            ApplyDefaultStyle(curve);
            PageFunctionality.AddElementToPage(this.Viewer.Page, curve, 0);
            this.Viewer.Page.SelectedElements.Clear();
            // PlugPoints[0] and [1] are taken as the start and end plugs to glue to nearby
            // elements.
            this.Viewer.CommitVirtualGluePoints(curve, curve.PlugPoints[0], curve.PlugPoints[1]);
            this.Viewer.CommitVirtualMergePoints(curve);            
            ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
        }

        /// <summary>
        /// Check the shift key
        /// </summary>
        [DescriptionAttribute("Check the shift key")]
        private void CheckShiftKey()
        {
            // In the other states this does nothing. WaitingC1 has nothing being dragged.
            switch (drawingState)
            {
                case (DrawingState.DrawingLine):
                    // Restoring points[2] from the raw mouse position lets Shift be released
                    // without losing the real end point.
                    if (!((Control.ModifierKeys & Keys.Shift) == Keys.Shift))
                    {
                        // Don't constrain me.
                        points[2] = points[3];
                    }
                    else
                    {
                        // Constrain me.
                        int dx = points[2].X - points[0].X;
                        int dy = points[2].Y - points[0].Y;
                        // Vertical wins only when dy is strictly larger, so a tie such as dx 20,
                        // dy 20 snaps horizontally, the same as the connector tool.
                        if (Math.Abs(dx) < Math.Abs(dy))
                        {
                            // Vertical.
                            points[2].X = points[0].X;
                            points[2].Y = points[0].Y + dy;
                        }
                        else
                        {
                            // Horizontal.
                            points[2].X = points[0].X + dx;
                            points[2].Y = points[0].Y;
                        }
                    }
                    break;
                case (DrawingState.DrawingC1):
                    // The control point is never constrained. It only follows the raw mouse
                    // position.
                    points[1] = points[3];
                    break;
            }
        }

        /// <summary>
        /// Draws the interactive drawing onto a graphics object.
        /// </summary>
        /// <param name="graphics">The graphics object onto which the interactive drawing is to be drawn.</param>
        [DescriptionAttribute("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            switch (drawingState)
            {
                case (DrawingState.DrawingLine):
                    // Draw feedback.
                    graphics.DrawLine(Pens.Black, points[0], points[2]);
                    break;
                case (DrawingState.WaitingC1):
                    // Draw feedback.
                    graphics.DrawLine(Pens.Black, points[0], points[2] );
                    break;
                case (DrawingState.DrawingC1):
                    // Draw feedback.
                    graphics.DrawLine(Pens.Red, points[0], points[1]);
                    graphics.DrawLine(Pens.Red, points[2], points[1]);
                    // The control point is passed as both middle Bezier points, so the preview is
                    // a cubic with coincident controls. The red lines show its handles.
                    graphics.DrawBezier(Pens.Black, points[0], points[1], points[1], points[2]);
                    break;
            }
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="mouse">The current mouse position.</param>
        /// <param name="button">The mouse button pressed to cause the event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
            if ((drawingState == DrawingState.NotDrawing))
            {
                return (null);
            }
            return (this);
        }

        /// <summary>
        /// Unlike the connector tool, the merge points are also cleared here. There is no captured
        /// button to reset, because only the left button drives this tool.
        /// </summary>
        protected void OnFinishInteractiveSession(bool cancel)
        {
            if (!cancel)
            {
                // BuildElement inserts the curve itself and wraps the insert in its own atomic
                // action.
                this.BuildElement();
            }

            // Clean up the action states.
            this.Viewer.StartVirtualGluePoint = null;
            this.Viewer.EndVirtualGluePoint = null;
            this.Viewer.StartVirtualMergePoint = null;
            this.Viewer.EndVirtualMergePoint = null;

            // Restore the cursor and return to the base message processor.
            this.CursorIndex = 0;
            this.drawingState = CurveTool.DrawingState.NotDrawing;
        }

        /// <summary>
        /// Handles the key down event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="keys">The event arguments for the current event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(KeyEventArgs keys)
        {
            if (((drawingState == CurveTool.DrawingState.NotDrawing)))
            {
                return null;
            }
            if ((keys.KeyCode == Keys.Escape))
            {
                Revoke(true);
                return null;
            }
            // Only states with an active drag react to Shift; in WaitingC1 nothing is dragged.
            switch (drawingState)
            {
                case (CurveTool.DrawingState.DrawingLine):
                    this.CheckShiftKey();
                    break;
                case (CurveTool.DrawingState.DrawingC1):
                    this.CheckShiftKey();
                    break;
            }
            return (this);
        }

        /// <summary>
        /// Handles the key press event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="keys">The event arguments for the current event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
        {
            if (((drawingState == CurveTool.DrawingState.NotDrawing)))
            {
                return null;
            }
            return (this);
        }

        /// <summary>
        /// Handles the key up event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="keys">The event arguments for the current event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(KeyEventArgs keys)
        {
            if (((drawingState == CurveTool.DrawingState.NotDrawing)))
            {
                return (null); // We didn't handle this event.
            }
            this.CheckShiftKey();
            return (this);
        }

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="mouse">The current mouse position.</param>
        /// <param name="button">The mouse button pressed to cause the event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            // Only the left button drives the curve. Other buttons are swallowed mid-session and
            // passed on when idle.
            if (!button.Equals(MouseButtons.Left))
            {
                // If we are in an interactive drawing state with another button, ignore it.
                if (((drawingState != CurveTool.DrawingState.NotDrawing)))
                {
                    return (this);
                }
                else
                {
                    return (null); // We didn't handle this event.
                }
            }

            switch (drawingState)
            {
                case (DrawingState.NotDrawing):
                    // points[1] is left unset here. Mouse moves during DrawingLine keep it on the
                    // end point until the control drag begins.
                    points[0] = mouse;
                    points[2] = mouse;
                    points[3] = mouse;
                    this.drawingState = CurveTool.DrawingState.DrawingLine;
                    this.CursorIndex = 1; // Edit End Point cursor.
                    return (this);
                // The second press starts the control-point drag from wherever the mouse is, not
                // from the end of the first drag.
                case (DrawingState.WaitingC1):
                    points[1] = mouse;
                    points[3] = mouse;
                    this.drawingState = CurveTool.DrawingState.DrawingC1;
                    this.CursorIndex = 2; // Edit C1 Point cursor.
                    return (this);
                default:
                    // A press while already in DrawingLine or DrawingC1 lands here and throws.
                    throw (new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.drawingState)));
            }
        }

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="mouse">The current mouse position.</param>
        /// <param name="button">The mouse button pressed to cause the event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            switch (drawingState)
            {
                case (DrawingState.DrawingLine):
                    // Update end point, end C1 point and help point
                    points[1] = mouse;
                    points[2] = mouse;
                    points[3] = mouse;
                    this.CheckShiftKey();
                    break;
                case (DrawingState.DrawingC1):
                    // Update C1 and help point
                    points[1] = mouse;
                    points[3] = mouse;
                    this.CheckShiftKey();
                    break;
                case (DrawingState.NotDrawing):
                    return (null);
            }
            return (this);
        }

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="mouse">The current mouse position.</param>
        /// <param name="button">The mouse button pressed to cause the event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            // Check our state.
            if ((drawingState == DrawingState.NotDrawing))
            {
                // We aren't in a mouse-depresssed drawing state.
                return (null);
            }
            if (!button.Equals(MouseButtons.Left))
            {
                return this;
            }
            // If the user isn't dragging the mouse, abort the operation.
            if (points[0] == points[2])
            {
                this.OnFinishInteractiveSession(true);
                return null;
            }

            switch (drawingState)
            {
                // Releasing the first drag does not insert anything; the tool waits for a second
                // press to place the control point.
                case (DrawingState.DrawingLine):
                    // Go to drawing C1 state and continue without firing event.
                    this.CursorIndex = 2; // Edit C1 Point cursor.
                    this.drawingState = CurveTool.DrawingState.WaitingC1;
                    return (this);

                case (DrawingState.DrawingC1):
                    this.OnFinishInteractiveSession(false);
                    return null;

                default:
                    // This is reached by a release while in WaitingC1, for example a press that
                    // began outside this tool.
                    throw (new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.drawingState)));
            }
        }

        /// <summary>
        /// Handles the mouse wheel event for the editor.
        /// Assumes the event arguments belong entirely to the current action.
        /// </summary>
        /// <param name="mouse">The current mouse position.</param>
        /// <param name="delta">The delta event argument for the current event.</param>
        /// <returns>The next <see cref="DesktopTool"/> to serve the given event arguments.</returns>
        [DescriptionAttribute("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
        {
            if (((drawingState == CurveTool.DrawingState.NotDrawing)))
            {
                return null;
            }
            return (this);
        }

        /// <summary>
        /// Revokes the tool from the page viewer prematurely.
        /// Cleans up the state (i.e., cursor) and removes any references to the
        /// target page viewer.
        /// </summary>
        /// <param name="cancel">Flag indicating if any in-progress drawing operation should be cancelled.</param>
        [DescriptionAttribute("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
        {
            OnFinishInteractiveSession(cancel);
        }

        /// <summary>
        /// The bounding Rectangle for the tool's interactive drawing region.
        /// </summary>
        [DescriptionAttribute("The bounding Rectangle for the tool's interactive drawing region.")]
        public override Rectangle BoundingRectangle
        {
            get
            {
                Point[] _pts = null;

                switch (drawingState)
                {
                    case DrawingState.NotDrawing:
                        return Rectangle.Empty;
                    default:
                    case DrawingState.DrawingLine:
                        // The default case shares the two-point bounds of DrawingLine.
                        _pts = new Point[2] { points[0], points[2] };
                        break;
                    case DrawingState.WaitingC1:
                        _pts = new Point[2] { points[0], points[2] };
                        break;
                    case DrawingState.DrawingC1:
                        // The control point is included so that repaints cover the red handle
                        // lines. The Bezier itself stays inside the hull of these points.
                        _pts = new Point[3] { points[0], points[2], points[1] };
                        break;
                }

                // Find the entire routing bounds.
                int minX = Int32.MaxValue;
                int maxX = Int32.MinValue;
                int minY = Int32.MaxValue;
                int maxY = Int32.MinValue;
                // Int32.MaxValue and Int32.MinValue seeds make the first point set all four
                // bounds. _pts always has at least two points here.
                foreach (Point _p in _pts)
                {
                    if (_p.X < minX)
                        minX = _p.X;
                    if (_p.X > maxX)
                        maxX = _p.X;
                    if (_p.Y < minY)
                        minY = _p.Y;
                    if (_p.Y > maxY)
                        maxY = _p.Y;
                }
                Rectangle _rec = new Rectangle(minX, minY, maxX - minX, maxY - minY);
                // Add some room to take care of the min-size and rounding issues.
                if ((!_rec.Size.IsEmpty))
                {
                    // One extra pixel covers the far edge of the line. Example: (0,0) to (30,10)
                    // gives 31 by 11.
                    _rec.Width++;
                    _rec.Height++;
                }
                return (_rec);
            }
        }

        bool IDesktopTool.ChangingEndPointOnMouseMove
        {
            get
            {
                // This reports true only while a button is held during the first drag, so the host
                // knows the end point is following the mouse.
                return Control.MouseButtons != MouseButtons.None && drawingState == DrawingState.DrawingLine;
            }
        }

        /// <summary>
        /// The collection of cursors for the desktop tool.
        /// </summary>
        [DescriptionAttribute("The collection of cursors for the desktop tool.")]
        protected override Cursor[] Cursors
        {
            get
            {
                return cursors;
            }
        }

        /// <summary>
        /// The flag to indicate that this tool is used to create elements.
        /// </summary>
        [DescriptionAttribute("The flag to indicate that this tool is used to create elements.")]
        public override bool ElementCreationTool
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The virtual point flags for the tool.
        /// </summary>
        [DescriptionAttribute("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags
        {
            get
            {
                // Unlike the connector tool, this uses the line-tool defaults, yet it still
                // commits glue and merge points on finish.
                return DesktopVirtualPointFlags.DefaultForLineTools;
            }
        }
    }
}
