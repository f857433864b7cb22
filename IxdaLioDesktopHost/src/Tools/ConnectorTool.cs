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
    /// Connector Tool class
    /// </summary>
    [DescriptionAttribute("Connector Tool class")]
    public class ConnectorTool : DesktopTool
    {
        /// <summary>
        /// Cursors that will be used by this tool
        /// </summary>
        [DescriptionAttribute("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[] { 
							new Cursor(typeof(DesktopHost), "Cursors.Connector.cur"),
							new Cursor(typeof(DesktopHost), "Cursors.Connector_EndPoint.cur"),
						};

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [DescriptionAttribute("Drawing State enumeration")]
        protected enum DrawingState
        {
            NotDrawing,
            DrawingLine
        }

        /// <summary>
        /// The current drawing state of the tool
        /// </summary>
        [DescriptionAttribute("The current drawing state of the tool.")]
        private DrawingState drawingState;
        /// <summary>
        /// The mouse button that has been pressed to initialize the interactive creation of a connector
        /// </summary>
        [DescriptionAttribute("The mouse button that has been pressed to initialize the interactive creation of a connector.")]
        private MouseButtons interactiveMouseButton = MouseButtons.None;
        /// <summary>
        /// Points for the connector
        /// </summary>
        [DescriptionAttribute("Points for the connector.")]
        private Point[] points = new Point[3];

        /// <summary>
        /// Constructor
        /// </summary>
        [DescriptionAttribute("Constructor.")]
        public ConnectorTool() : base()
        {
            // Cursor slot 0 is the idle tool cursor; slot 1 is shown while an end point is being
            // dragged.
            CursorIndex = 0; // Pointer.
        }

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [DescriptionAttribute("Build the element for the tool")]
        protected virtual Element BuildElement()
        {
            // Only points[0] and points[1] reach the element, so the connector follows the
            // Shift-constrained end point, not the raw mouse position kept in points[2].
            ElementRoutingLine connector = new RoutingConnector(GetElementStartPoint(points[0]), GetElementEndPoint(points[1]));
            return connector;
        }

        /// <summary>
        /// Check the shift key
        /// </summary>
        [DescriptionAttribute("Check the shift key")]
        protected void CheckShiftKey()
        {
            // points[2] always holds the raw mouse position, so releasing Shift restores the
            // unconstrained end point. Example: start (10,10), mouse (50,20) gives dx 40, dy 10,
            // so the end snaps to (50,10).
            if (((Control.ModifierKeys & Keys.Shift) == Keys.Shift))
            {
                // Constrain me.
                int dx = points[1].X - points[0].X;
                int dy = points[1].Y - points[0].Y;
                // A tie goes horizontal, so an exact diagonal like dx 30, dy -30 snaps to a
                // horizontal line.
                if (Math.Abs(dx) >= Math.Abs(dy))
                {
                    // Horizontal.
                    points[1].X = points[0].X + dx;
                    points[1].Y = points[0].Y;
                }
                else
                {
                    // Vertical.
                    points[1].X = points[0].X;
                    points[1].Y = points[0].Y + dy;
                }
            }
            else
            {
                // Don't constrain me.
                points[1] = points[2];
            }
        }

        /// <summary>
        /// Draws the interactive drawing onto a graphics object.
        /// </summary>
        /// <param name="graphics">The graphics object onto which the interactive drawing is to be drawn.</param>
        [DescriptionAttribute("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            // Feedback is drawn only during a drag; between sessions nothing is painted.
            if (drawingState != DrawingState.NotDrawing )
            {
                // Draw feedback.
                graphics.DrawLine(Pens.Black, points[0], points[1]);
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
            // Returning null tells the host this tool did not consume the event; returning this
            // keeps the tool in charge for the rest of the session.
            if (((CurrentState == ConnectorTool.DrawingState.NotDrawing)) )
            {
                return null;
            }
            return (this);
        }

        /// <summary>
        /// Ends a session whether it was committed or cancelled. The cleanup below runs in both
        /// cases, so the viewer's virtual glue points, the cursor, the state and the captured
        /// button are always reset.
        /// </summary>
        protected void OnFinishInteractiveSession(bool cancel)
        {
            if (!cancel)
            {
                // Create the connector.
                Element connector = this.BuildElement();
                // BuildElement is virtual; a derived tool may return null, and then nothing is
                // inserted, though the cleanup still runs.
                if (!(connector == null))
                {
                    // Everything from here to the end event forms one atomic action, so inserting
                    // the element, gluing and merging undo as a single step. The start and end
                    // events must stay paired.
                    ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Insert Connector", "Inserting a new connector into the document");
                    // Routing lines are inserted inside a page update bracket. The same type test
                    // guards EndUpdate below, so the two calls always stay balanced.
                    if (connector is ElementRoutingLine)
                    {
                        this.Viewer.Page.BeginUpdate(true, false, false);
                    }
                    ApplyDefaultStyle(connector);
                    PageFunctionality.AddElementToPage(this.Viewer.Page, connector, 0);
                    // The selection is cleared after the insert and before the glue and merge
                    // points are committed.
                    this.Viewer.Page.SelectedElements.Clear();
                    if (connector is IConnector)
                    {
                        // The start and end plug points are handed to the viewer so that the
                        // virtual glue points shown during the drag become real connections.
                        this.Viewer.CommitVirtualGluePoints(connector, (connector as IConnector).GetPlugPoint(PlugPointType.Start), (connector as IConnector).GetPlugPoint(PlugPointType.End));
                    }
                    this.Viewer.CommitVirtualMergePoints(connector);
                    if (connector is ElementRoutingLine)
                    {
                        this.Viewer.Page.EndUpdate(true, false, false);
                    }
                    ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
                }
            }
            // Clean up the action states.
            this.Viewer.StartVirtualGluePoint = null;
            this.Viewer.EndVirtualGluePoint = null;
            // Restore the cursor and return to the base message processor.
            this.CursorIndex = 0;
            this.CurrentState = ConnectorTool.DrawingState.NotDrawing;
            // Resetting the captured button lets the next mouse down start a new session;
            // OnMouseDown ignores new presses while a button is captured.
            this.InteractiveMouseButton = MouseButtons.None;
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
            if (((CurrentState == ConnectorTool.DrawingState.NotDrawing)) )
            {
                return null;
            }
            // Escape cancels through Revoke(true), so nothing is inserted and the tool returns to
            // idle.
            if ((keys.KeyCode == Keys.Escape))
            {
                Revoke(true);
                return null;
            }
            // Pressing or releasing Shift re-applies the constraint at once, without waiting for
            // the mouse to move.
            this.CheckShiftKey();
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
            if (((CurrentState == ConnectorTool.DrawingState.NotDrawing)) )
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
            if (((CurrentState == ConnectorTool.DrawingState.NotDrawing)) )
            {
                return null; // We didn't handle this event.
            }
            this.CheckShiftKey();
            return this;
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
            // Only one button may drive a session. A second button pressed mid-drag is swallowed
            // so it cannot restart or disturb the session.
            if (!InteractiveMouseButton.Equals(MouseButtons.None))
            {
                // If we are in an interactive drawing state with another button, ignore it.
                if ((CurrentState == ConnectorTool.DrawingState.NotDrawing))
                {
                    return null; // We didn't handle this event.
                }
                return (this);
            }
            else if ((CurrentState == ConnectorTool.DrawingState.NotDrawing))
            {
                // The first button pressed is captured; only its release can finish the session.
                InteractiveMouseButton = button;
                // All three points start at the press position, so a release without any movement
                // counts as a zero-length line.
                points[0] = mouse;
                points[1] = mouse;
                points[2] = mouse;
                this.CursorIndex = 1; // Edit End Point cursor.
                this.CurrentState = ConnectorTool.DrawingState.DrawingLine;
                return (this);
            }
            else
            {
                // The only state besides NotDrawing is DrawingLine, and that state always has a
                // captured button, which is handled above. So this throw marks a state that
                // reached an inconsistent combination.
                throw (new System.NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.drawingState)));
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
            switch (CurrentState)
            {
                case (ConnectorTool.DrawingState.NotDrawing):
                    return null; // We didn't handle this event.
                // Any state other than NotDrawing is treated as dragging the line.
                default:
                case (ConnectorTool.DrawingState.DrawingLine):
                    // points[1] is the end point that may be constrained; points[2] keeps the raw
                    // mouse position, which CheckShiftKey uses to undo the constraint.
                    points[1] = mouse;
                    points[2] = mouse;
                    break;
            }
            this.CheckShiftKey();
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
            if ((CurrentState != ConnectorTool.DrawingState.NotDrawing))
            {
                // Releasing a button other than the captured one does not end the session.
                if (InteractiveMouseButton != button)
                {
                    return this;
                }
                // A release on the start point, including one that Shift collapsed onto it,
                // cancels instead of inserting a zero-length connector.
                bool cancel = points[0] == points[1];
                OnFinishInteractiveSession(cancel);
            }
            return null;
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
            if (((CurrentState == ConnectorTool.DrawingState.NotDrawing)) )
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
            // Used both by Escape and by the host when the tool is removed. With cancel false, a
            // pending connector is still inserted.
            OnFinishInteractiveSession(cancel || CurrentState == ConnectorTool.DrawingState.NotDrawing);
        }

        /// <summary>
        /// The bounding Rectangle for the tool's interactive drawing region.
        /// </summary>
        [DescriptionAttribute("The bounding Rectangle for the tool's interactive drawing region.")]
        public override Rectangle BoundingRectangle
        {
            // DrawLine does not care which way the line runs, but a Rectangle needs a positive
            // size, so the rectangle is normalised. Example: (50,50) to (10,20) becomes X 10, Y
            // 20, W 40, H 30.
            get
            {
                // Find the entire routing bounds.
                Rectangle rect = DesktopToolHelper.NormalizeRectangle(new Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y));
                // Add some room to take care of the min-size and rounding issues.
                if ((!rect.Size.IsEmpty))
                {
                    // Growing by one pixel covers the last pixel row and column of the line.
                    // Example: W 40, H 0 becomes 41 by 1.
                    rect.Width++;
                    rect.Height++;
                }
                return rect;
            }
        }

        protected DrawingState CurrentState
        {
            get
            {
                return drawingState;
            }
            set
            {
                drawingState = value;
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

        protected MouseButtons InteractiveMouseButton
        {
            get
            {
                return interactiveMouseButton;
            }
            set
            {
                interactiveMouseButton = value;
            }
        }

        /// <summary>
        /// Exposes the live array, not a copy, so derived tools share its layout: index 0 is the
        /// start, 1 the possibly constrained end, 2 the raw mouse position.
        /// </summary>
        protected Point[] Points 
        {
            get
            {
                return points;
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
                // Glue elements and glue points are requested here, which
                // OnFinishInteractiveSession then commits.
                return DesktopVirtualPointFlags.DefaultForAreaTools | DesktopVirtualPointFlags.UsesVirtualGlueElements | DesktopVirtualPointFlags.UsesVirtualGluePoints;
            }
        }
    }
}
