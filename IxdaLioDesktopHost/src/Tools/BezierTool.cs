/*
 * Lets the user draw a cubic Bezier curve with three left-button drags: the first sets start and
 * end, the second the first control point, the third the second control point. A DrawingState
 * field drives a state machine that the mouse and key handlers advance. A five-slot point array
 * holds start, both control points, end and the raw last mouse position. Draw and
 * BoundingRectangle read that array to preview the curve for the current state. When the third
 * drag ends, OnFinishInteractiveSession builds an ElementBezierCurve inside an atomic action and
 * resets the tool to idle; Escape or a zero-length first drag resets it without building anything.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Rendering;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Bezier Tool class.
    /// </summary>
    [Description("Bezier Tool class.")]
    public class BezierTool : DesktopTool, IDesktopTool
    {
        // Section: Restricted

        #region Restricted Fields

        /// <summary>
        /// The current drawing state of the tool
        /// </summary>
        [Description("The current drawing state of the tool")]
        DrawingState drawingState = 0;

        /// <summary>
        /// Point for the Bezier.
        /// </summary>
        [Description("Point for the Bezier.")]
        private Point[] points = new Point[5];

        #endregion Restricted Fields

        // Section: Public

        #region Public Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public BezierTool()
        {
            // Index 0 selects the first of the four cursors, the idle one; the handlers move it to
            // 1, 2 and 3 while the end point and each control point are being placed.
            this.CursorIndex = 0;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// The bounding Rectangle for the tool's interactive drawing.
        /// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing.")]
        public override Rectangle BoundingRectangle
        {
            get
            {
                // Only the points visible in the current state's preview are gathered; NotDrawing
                // returns early and every other enum value has a case, so bounds is set before the
                // loop below.
                Point[] bounds = null;
                switch (this.drawingState)
                {
                    case DrawingState.NotDrawing:
                        return Rectangle.Empty;
                    case DrawingState.DrawingLine:
                        bounds = new[] { this.points[0], this.points[3] };
                        break;
                    // In WaitingC1 the preview is still the straight line, so start and end
                    // suffice.
                    case DrawingState.WaitingC1:
                        bounds = new[] { this.points[0], this.points[3] };
                        break;
                    // The second control point is left out because in DrawingC1 and WaitingC2 it
                    // is still the midpoint of start and end, which already lies inside their box.
                    case DrawingState.DrawingC1:
                        bounds = new[] { this.points[0], this.points[3], this.points[1] };
                        break;
                    case DrawingState.WaitingC2:
                        bounds = new[] { this.points[0], this.points[3], this.points[1] };
                        break;
                    // With all four points included the box covers the whole curve, since a cubic
                    // Bezier stays inside the convex hull of its start, end and control points.
                    case DrawingState.DrawingC2:
                        bounds = new[] { this.points[0], this.points[3], this.points[1], this.points[2] };
                        break;
                }

                // Starting from the extreme int values lets the first point set all four edges.
                int left = int.MaxValue;
                int right = int.MinValue;
                int top = int.MaxValue;
                int bottom = int.MinValue;
                foreach (Point point in bounds)
                {
                    if (point.X < left)
                        left = point.X;
                    if (point.X > right)
                        right = point.X;

                    if (point.Y < top)
                        top = point.Y;
                    if (point.Y > bottom)
                        bottom = point.Y;
                }

                // For example, points (10,10) and (50,20) give a rectangle at (10,10) of size 40
                // by 10, which the next step grows to 41 by 11 so the far edge pixel is included.
                Rectangle rectangle = new Rectangle(left, top, right - left, bottom - top);
                // Size.IsEmpty holds only when width and height are both zero, so a horizontal
                // line still gets a height of 1, while a drag that has not moved keeps size zero.
                if (!rectangle.Size.IsEmpty)
                {
                    rectangle.Width++;
                    rectangle.Height++;
                }
                return rectangle;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Draws the interactive drawing onto a graphics object.
        /// </summary>
        [Description("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            // The handle being dragged is drawn red and a handle already placed silver; NotDrawing
            // matches no case, so nothing is drawn while idle.
            switch (this.drawingState)
            {
                case DrawingState.DrawingLine:
                    graphics.DrawLine(Pens.Black, this.points[0], this.points[3]);
                    break;
                case DrawingState.WaitingC1:
                    graphics.DrawLine(Pens.Black, this.points[0], this.points[3]);
                    break;
                // While the first control point is dragged, the curve preview uses the midpoint
                // that OnMouseDown stored as the second control point.
                case DrawingState.DrawingC1:
                    graphics.DrawLine(Pens.Red, this.points[0], this.points[1]);
                    graphics.DrawBezier(Pens.Black, this.points[0], this.points[1], this.points[2], this.points[3]);
                    break;
                case DrawingState.WaitingC2:
                    graphics.DrawLine(Pens.Silver, this.points[0], this.points[1]);
                    graphics.DrawBezier(Pens.Black, this.points[0], this.points[1], this.points[2], this.points[3]);
                    break;
                case DrawingState.DrawingC2:
                    graphics.DrawLine(Pens.Silver, this.points[0], this.points[1]);
                    // The second handle runs from the end point, pairing it with the curve's end
                    // just as the first handle pairs with the start.
                    graphics.DrawLine(Pens.Red, this.points[3], this.points[2]);
                    graphics.DrawBezier(Pens.Black, this.points[0], this.points[1], this.points[2], this.points[3]);
                    break;
            }
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// </summary>
        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
            // While idle the tool returns null; during a session it returns itself and leaves its
            // state unchanged.
            return (this.drawingState == 0) ? null : this;
        }

        /// <summary>
        /// Handles the key down event for the editor.
        /// </summary>
        [Description("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(KeyEventArgs keys)
        {
            if (this.drawingState == 0)
                return null;
            if (keys.KeyCode == Keys.Escape)
            {
                // Escape passes cancel as true, so the partly drawn curve is discarded and no
                // element is built.
                this.Revoke(true);
                return null;
            }
            // Pressing Shift without moving the mouse still updates the preview, because the
            // constraint is reapplied here from the stored positions.
            switch (this.drawingState)
            {
                case DrawingState.DrawingLine:
                    this.CheckShiftKey();
                    break;
                case DrawingState.DrawingC1:
                    this.CheckShiftKey();
                    break;
                case DrawingState.DrawingC2:
                    this.CheckShiftKey();
                    break;
            }
            return this;
        }

        /// <summary>
        /// Handles the key press event for the editor.
        /// </summary>
        [Description("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
        {
            return (this.drawingState == 0) ? null : this;
        }

        /// <summary>
        /// Handles the key up event for the editor.
        /// </summary>
        [Description("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(KeyEventArgs keys)
        {
            if (this.drawingState == 0)
                return null;
            // On release CheckShiftKey finds Shift no longer held and restores the dragged point
            // from the raw mouse position in points[4].
            this.CheckShiftKey();
            return this;
        }

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// </summary>
        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            // Presses of other buttons leave the state and points untouched.
            if (button != MouseButtons.Left)
            {
                return (this.drawingState == 0) ? null : this;
            }
            switch (this.drawingState)
            {
                // Start, end and raw position all begin at the press point, so a release without
                // movement leaves start equal to end and OnMouseUp cancels.
                case DrawingState.NotDrawing:
                    this.points[0] = mouse;
                    this.points[3] = mouse;
                    this.points[4] = mouse;
                    this.drawingState = DrawingState.DrawingLine;
                    this.CursorIndex = 1;
                    return this;

                case DrawingState.WaitingC1:
                    this.points[1] = mouse;
                    // The second control point starts at the midpoint of start and end using
                    // integer division; start (10,10) and end (51,20) give (30,15).
                    this.points[2] = new Point((this.points[0].X + this.points[3].X) / 2, (this.points[0].Y + this.points[3].Y) / 2);
                    // points[4] keeps the raw mouse position so CheckShiftKey can restore it.
                    this.points[4] = mouse;
                    this.drawingState = DrawingState.DrawingC1;
                    this.CursorIndex = 2;
                    return this;

                case DrawingState.WaitingC2:
                    this.points[2] = mouse;
                    this.points[4] = mouse;
                    this.drawingState = DrawingState.DrawingC2;
                    this.CursorIndex = 3;
                    return this;
            }
            // Only NotDrawing, WaitingC1 and WaitingC2 accept a left press; any other state
            // reaches this exception.
            throw new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.drawingState));
        }

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// </summary>
        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            switch (this.drawingState)
            {
                // The end point is first set to the raw mouse position, then CheckShiftKey
                // constrains it if Shift is held.
                case DrawingState.DrawingLine:
                    this.points[1] = mouse;
                    this.points[2] = mouse;
                    this.points[3] = mouse;
                    this.points[4] = mouse;
                    this.CheckShiftKey();
                    break;
                case DrawingState.DrawingC1:
                    this.points[1] = mouse;
                    this.points[4] = mouse;
                    this.CheckShiftKey();
                    break;
                case DrawingState.DrawingC2:
                    this.points[2] = mouse;
                    this.points[4] = mouse;
                    this.CheckShiftKey();
                    break;
                // Moves while idle return null without touching the points.
                case DrawingState.NotDrawing:
                    return null;
            }
            // In WaitingC1 and WaitingC2 moves change nothing, since the next point is taken only
            // on the following left press.
            return this;
        }

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// </summary>
        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            if (this.drawingState == 0)
            {
                return null;
            }
            if (button != MouseButtons.Left)
            {
                return this;
            }
            // Start equal to end means the first drag had no length, so the session is cancelled
            // without an element; after the first release the end point no longer changes, so
            // later releases pass this test.
            if (this.points[0] == this.points[3])
            {
                this.OnFinishInteractiveSession(true);
                return null;
            }
            switch (this.drawingState)
            {
                // Each of the first two releases moves to the matching waiting state and switches
                // to the cursor for the next point.
                case DrawingState.DrawingLine:
                    this.drawingState = DrawingState.WaitingC1;
                    this.CursorIndex = 2;
                    return this;

                case DrawingState.DrawingC1:
                    this.drawingState = DrawingState.WaitingC2;
                    this.CursorIndex = 3;
                    return this;

                // The third release builds the curve element and resets the tool.
                case DrawingState.DrawingC2:
                    this.OnFinishInteractiveSession(false);
                    return null;
            }
            // A left release in NotDrawing returns earlier; in WaitingC1 or WaitingC2 it reaches
            // this exception.
            throw new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.drawingState));
        }

        /// <summary>
        /// Handles the mouse wheel event for the editor.
        /// </summary>
        [Description("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
        {
            return (this.drawingState == 0) ? null : this;
        }

        /// <summary>
        /// Revokes the tool from the page viewer prematurely.
        /// </summary>
        [Description("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
        {
            // With cancel false an element is built from whatever points the tool currently holds.
            OnFinishInteractiveSession(cancel);
        }

        #endregion Public Methods

        // Section: Protected

        #region Protected Properties

        /// <summary>
        /// The collection of cursors for the desktop tool.
        /// </summary>
        [Description("The collection of cursors for the desktop tool.")]
        protected override Cursor[] Cursors
        {
            get
            {
                // The static array is shared by all instances; CursorIndex values 0 to 3 pick from
                // its four entries.
                return cursors;
            }
        }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// The element is built before the viewer's virtual glue and merge points are set to null,
        /// so the commit calls inside BuildElement run while those points are still set; built or
        /// not, cursor and state return to idle so the next left press starts a new curve.
        /// </summary>
        protected void OnFinishInteractiveSession(bool cancel)
        {
            if (!cancel)
            {
                this.BuildElement();
            }
            this.Viewer.StartVirtualGluePoint = null;
            this.Viewer.EndVirtualGluePoint = null;
            this.Viewer.StartVirtualMergePoint = null;
            this.Viewer.EndVirtualMergePoint = null;
            this.CursorIndex = 0;
            this.drawingState = DrawingState.NotDrawing;
        }

        #endregion Protected Methods

        // Section: Private

        #region Private Fields

        /// <summary>
        /// Cursors that will be used by this tool.
        /// </summary>
        [Description("Cursors that will be used by this tool.")]
        private static readonly Cursor[] cursors = new[]
        {
            new Cursor(typeof(DesktopHost), "Cursors.Bezier.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.Bezier_EndPoint.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.Bezier_ControlPoint1.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.Bezier_ControlPoint2.cur")
        };

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [Description("Build the element for the tool")]
        private void BuildElement()
        {
            // Start and end go through their own mappings, while both control points use
            // GetElementMiddlePoint.
            Point2D startPoint = GetElementStartPoint(this.points[0]);
            Point2D c1Point = GetElementMiddlePoint(this.points[1]);
            Point2D c2Point = GetElementMiddlePoint(this.points[2]);
            Point2D endPoint = GetElementEndPoint(this.points[3]);
            // The constructor takes start, end and then both control points, an order that differs
            // from the points array.
            ElementBezierCurve element = new ElementBezierCurve(startPoint, endPoint, c1Point, c2Point);

            // Add atomic action
            ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId,
                "Insert Bezier", "Inserting a new Bezier element into the document");

            // Add the element to the page and clear the selection
            ApplyDefaultStyle(element);
            PageFunctionality.AddElementToPage(this.Viewer.Page, element);
            this.Viewer.Page.SelectedElements.Clear();

            // Plug the element here after, when we know that it is connected to the Scene
            this.Viewer.CommitVirtualGluePoints(element, element.PlugPoints[0], element.PlugPoints[1]);
            this.Viewer.CommitVirtualMergePoints(element);

            // Close atomic action
            ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
        }

        /// <summary>
        /// Check the shift key
        /// </summary>
        [Description("Check the shift key")]
        private void CheckShiftKey()
        {
            // Only DrawingLine applies a constraint; in DrawingC1 and DrawingC2 the control point
            // is simply reset to the raw mouse position, so Shift has no effect there.
            switch (this.drawingState)
            {
                case DrawingState.DrawingLine:
                    // Without Shift the end returns to the raw mouse position, undoing any earlier
                    // constraint.
                    if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                    {
                        this.points[3] = this.points[4];
                        return;
                    }
                    // When called from a key handler the end may already be constrained; the
                    // difference on the other axis is then zero, so the same axis is kept.
                    int diffX = this.points[3].X - this.points[0].X;
                    int diffY = this.points[3].Y - this.points[0].Y;
                    // The end snaps to the axis with the larger movement: start (10,10) and mouse
                    // (50,20) give diffX 40 and diffY 10, so the end becomes (50,10); equal
                    // movement goes horizontal.
                    if (Math.Abs(diffX) < Math.Abs(diffY))
                    {
                        this.points[3].X = this.points[0].X;
                        this.points[3].Y = this.points[0].Y + diffY;
                        return;
                    }
                    this.points[3].X = this.points[0].X + diffX;
                    this.points[3].Y = this.points[0].Y;
                    return;

                case DrawingState.DrawingC1:
                    this.points[1] = this.points[4];
                    return;

                case DrawingState.DrawingC2:
                    this.points[2] = this.points[4];
                    return;
            }
        }

        #endregion Private Methods

        #region Private Types

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [Description("Drawing State enumeration")]
        private enum DrawingState
        {
            /// <summary>
            /// NotDrawing has the value 0, which is why the handlers test drawingState == 0 for the
            /// idle case.
            /// </summary>
            NotDrawing,
            DrawingLine,
            /// <summary>
            /// Each waiting state follows a release and holds until the next left press.
            /// </summary>
            WaitingC1,
            DrawingC1,
            WaitingC2,
            DrawingC2
        }

        #endregion Private Types

        #region Private Properties

        /// <summary>
        /// The flag to indicate that this tool is used to create elements.
        /// </summary>
        [Description("The flag to indicate that this tool is used to create elements.")]
        public override bool ElementCreationTool => true;

        /// <summary>
        /// The virtual point flags for the tool.
        /// </summary>
        [Description("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags => DesktopVirtualPointFlags.DefaultForLineTools;

        /// <summary>
        /// Whether the end point is being changed while the mouse moves.
        /// </summary>
        bool IDesktopTool.ChangingEndPointOnMouseMove => Control.MouseButtons != 0 && this.drawingState == DrawingState.DrawingLine;

        #endregion Private Properties
    }
}
