using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Rendering;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Freehand Line Tool class
    /// </summary>
    [Description("Freehand Line Tool class")]
    public class CardinalCurveTool : DesktopTool
    {
        // Section: Restricted

        #region Restricted fields

        /// <summary>
        /// Points for the cardinal curve.
        /// </summary>
        [Description("Points for the cardinal curve.")]
        private PointCollection points = new PointCollection();

        /// <summary>
        /// The current drawing state of the tool.
        /// </summary>
        [Description("The current drawing state of the tool.")]
        private DrawingState drawingState = 0;

        #endregion Restricted fields

        // Section: Public

        #region Public constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public CardinalCurveTool()
        {
            this.CursorIndex = 0;
        }

        #endregion Public constructors

        #region Public Properties

        /// <summary>
        /// The bounding Rectangle for the tool's interactive drawing region.
        /// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing region.")]
        public override Rectangle BoundingRectangle
        {
            get
            {
                // This uses the same inclusive bounds rule as the Bezier tool; with no points, the
                // extremes stay at their limits.
                int left = int.MaxValue;
                int right = int.MinValue;
                int top = int.MaxValue;
                int bottom = int.MinValue;
                Rectangle rectangle;

                foreach (Point point in this.points)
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
                
                rectangle = new Rectangle(left, top, right - left, bottom - top);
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
            if (drawingState != 0)
            {
                // Only every other sampled point is drawn, which halves the number of curve nodes;
                // 5 samples give nodes 0, 2 and 4, so the length is (5 + 1) / 2 = 3.
                Point[] curvePoints = new Point[(points.Count + 1) / 2];
                for (int i = 0; i < points.Count; i += 2)
                {
                    curvePoints[i / 2] = points[i];
                }
                // A curve needs at least two nodes, so a single press draws nothing.
                if (curvePoints.Length > 1)
                {
                    // The preview uses the owner's default tension, the same value BuildElement
                    // passes to CardinalCurve, so the preview matches the inserted element.
                    graphics.DrawCurve(Pens.Black, curvePoints, Owner.DefaultCardinalCurveTension);
                }
            }
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// </summary>
        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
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
                this.Revoke(true);
                return null;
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
            return this;
        }

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// </summary>
        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            if (button != MouseButtons.Left)
            {
                return (this.drawingState == 0) ? null : this;
            }
            // A left press while already drawing is not expected, because a session ends on the
            // first left release.
            if (this.drawingState != 0)
            {
                throw new System.NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.drawingState)); ;
            }
            // Each session begins from a fresh list, and the press point becomes the first node.
            this.points.Clear();
            this.points.Add(mouse);
            this.CursorIndex = 1;
            this.drawingState = DrawingState.DrawingCurve;
            return this;
        }

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// </summary>
        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            if (this.drawingState == 0)
                return null;
            // Every mouse move during a drag is recorded, with no spacing or duplicate filtering;
            // the thinning happens when the curve is drawn and built.
            this.points.Add(mouse);
            return this;
        }

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// </summary>
        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            if (this.drawingState != 0)
            {
                if (button != MouseButtons.Left)
                {
                    return this;
                }
                // The session is cancelled when there is one point or fewer, or when there are two
                // identical points, so a click with no drag inserts nothing.
                this.OnFinishInteractiveSession(this.points.Count <= 1 || (this.points.Count == 2 && this.points[0] == this.points[this.points.Count - 1]));
            }
            // A release in any state other than a right or middle release during drawing ends the
            // tool's handling.
            return null;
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
            this.OnFinishInteractiveSession(cancel);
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
                return cursors;
            }
        }

        #endregion Protected Properties

        #region Protected Methods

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
            new Cursor(typeof(DesktopHost), "Cursors.CardinalCurve.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.CardinalCurve_EndPoint.cur")
        };
        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [Description("Build the element for the tool")]
        private void BuildElement()
        {
            // Cardinal curve
            CardinalCurve path = new CardinalCurve(this.Owner.DefaultCardinalCurveTension);
            // The same step of two is used as in Draw, so the element keeps the previewed nodes.
            for (int i = 0; i < this.points.Count; i += 2)
            {
                Point2D p = Point2D.Empty;
                // The first node is converted as the start and the last kept node as the end, so
                // both endpoints can glue or merge; the remaining nodes are converted as middle
                // points.
                if (i == 0)
                {
                    p = GetElementStartPoint( this.points[i]);
                }
                else if (i >= this.points.Count - 2)
                {
                    p = GetElementEndPoint(this.points[i]);
                }
                else
                {
                    p = GetElementMiddlePoint(points[i]);
                }
                path.Add(p);
            }
            // With only two points the step of two keeps just the start, so the end is added here.
            if (this.points.Count == 2)
            {
                path.Add(GetElementEndPoint(this.points[1]));
            }

            ElementCardinalCurve element = new ElementCardinalCurve(path);

            // Add atomic action
            ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId,
                "Insert Cardinal Curve", "Inserting a new cardinal curve element into the document");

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

        #endregion Private Methods

        #region Private Types

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [Description("Drawing State enumeration")]
        private enum DrawingState { NotDrawing, DrawingCurve }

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
        public override DesktopVirtualPointFlags VirtualPointFlags => DesktopVirtualPointFlags.UsesVirtualGluePoints | DesktopVirtualPointFlags.UsesVirtualMergePoints;

        #endregion Private Properties

        // Section: Restricted
    }
}
