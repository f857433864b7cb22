using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Rectangle Tool class
    /// </summary>
    [Description("Rectangle Tool class")]
    public class RectangleTool : DesktopTool 
    {
        /// <summary>
        /// Cursors that will be used by this tool
        /// </summary>
        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[]
        {
            new Cursor(typeof(DesktopHost), "Cursors.Rectangle.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.Rectangle_EndPoint.cur")
        };

        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [Description("Drawing State enumeration")]
        private enum DrawingState
        {
            NotDrawing,
            DrawingBounds
        }

        /// <summary>
        /// The current drawing state of the tool
        /// </summary>
        [Description("The current drawing state of the tool")]
        private DrawingState drawingState;

        /// <summary>
        /// Points for the rectangle.
        /// </summary>
        [Description("Points for the rectangle.")]
        private Point[] points = new Point[3];

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public RectangleTool()
        {
            // Index 0 is the default rectangle cursor. Index 1 is shown while a drag is underway.
            CursorIndex = 0;
        }

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [Description("Build the element for the tool")]
        private void BuildElement()
        {
            Rectangle2D rect;
            // The corners are put in order before conversion, so a drag in any direction gives the
            // same left/top/right/bottom. Left/top goes through the start mapping and right/bottom
            // through the end mapping.
            if (Owner.RectangleBounding == ToolRectangleBounding.ByPoints)
            {
                // normalize the points into a rectangle
                int left = points[0].X;
                if (left > points[1].X) left = points[1].X;
                int top = points[0].Y;
                if (top > points[1].Y) top = points[1].Y;
                int right = points[1].X;
                if (right < points[0].X) right = points[0].X;
                int bottom = points[1].Y;
                if (bottom < points[0].Y) bottom = points[0].Y;

                // get the end points.
                Point2D pt0 = GetElementStartPoint(new Point(left, top));
                Point2D pt1 = GetElementEndPoint(new Point(right, bottom));

                // get the new rectangle.
                rect = Rectangle2D.FromLTRB(pt0.X, pt0.Y, pt1.X, pt1.Y);
            }
            else
            {
                // get the middle points and expand it out.
                Point2D pt0 = GetElementMiddlePoint(points[0]);
                Point2D pt1 = GetElementMiddlePoint(points[1]);
                // The centre is points[0] and the cursor marks a corner, so each side is twice the
                // distance. Example: centre (100,100), cursor (130,80) gives a 60 by 40 rectangle.
                double width = Math.Abs(pt0.X.Value - pt1.X.Value) * 2;
                double height = Math.Abs(pt0.Y.Value - pt1.Y.Value) * 2;
                Size2D size = new Size2D(width, height, Viewer.Page.PageUnitType);
                rect = Rectangle2D.FromCenter(pt0, size);
            }

            // if we have a size continue
            if (!rect.Size.IsEmpty)
            {
                // create our element
                ElementRectangle er = new ElementRectangle(rect);

                // start the action
                ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId,
                    "Insert Rectangle",
                    "Inserting a new rectangle element into the document");

                // add our element to the page
                ApplyDefaultStyle(er);
                PageFunctionality.AddElementToPage(Viewer.Page, er, 0);

                // clear the selected elements
                Viewer.Page.SelectedElements.Clear();
                
                // end the action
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
                // get the x and y delta.
                int dX = points[1].X - points[0].X;
                int dY = points[1].Y - points[0].Y;

                // direction of y delta.
                int dirDelta = 1;
                // When the signs of dX and dY differ, dirDelta is -1, so the copied delta keeps
                // the drag's quadrant. A zero delta has sign 0, which also counts as differing.
                if (Math.Sign(dY) != Math.Sign(dX)) dirDelta = -1;

                // if the x is greater than the y
                if (Math.Abs(dX) >= Math.Abs(dY))
                {
                    points[1].X = points[0].X + dX;
                    // Diagonal square: both axes take |dX|, and dirDelta keeps the Y offset on the
                    // side the mouse is on. Example: start (10,10), mouse (40,-5) gives dX=30,
                    // dY=-15, signs differ, so the point becomes (40,-20).
                    points[1].Y = points[0].Y + dX * dirDelta;
                }
                else
                {
                    points[1].X = points[0].X + dY * dirDelta;
                    points[1].Y = points[0].Y + dY;
                }
            }
            else
            {
                // Without Shift, the raw mouse position kept in points[2] is restored. This way
                // releasing Shift in the middle of a drag undoes the squaring instead of keeping
                // the changed point.
                points[1] = points[2];
            }
        }

        /// <summary>
        /// Draws the interactive drawing onto a graphics object.
        /// </summary>
        [Description("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            // draw the element during the drawing state
            if (drawingState != DrawingState.NotDrawing)
            {
                Rectangle rect;

                // get the rectangle
                if (Owner.RectangleBounding == ToolRectangleBounding.ByPoints)
                {
                    rect = new Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);

                    // draw the rectangle
                    graphics.DrawRectangle(Pens.Black, DesktopToolHelper.NormalizeRectangle(rect));
                }
                else
                {
                    rect = new Rectangle();
                    // The width is computed before X because X depends on it. Odd widths cannot
                    // happen because of the doubling, so the centring is exact in pixels.
                    rect.Width = Math.Abs(points[1].X - points[0].X)*2;
                    rect.X = points[0].X - rect.Width/2;
                    rect.Height = Math.Abs(points[1].Y - points[0].Y)*2;
                    rect.Y = points[0].Y - rect.Height/2;

                    // draw the rectangle
                    graphics.DrawRectangle(Pens.Black, rect);
                }
            }
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// </summary>
        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
            // if we are not in a drawing state, do not deal with it.
            if (drawingState == DrawingState.NotDrawing) return null;
            return this;
        }

        /// <summary>
        /// Event handler that is called to release the tool.
        /// </summary>
        protected void OnFinishInteractiveSession(bool cancel)
        {
            // build the element if they did not cancel
            if (!cancel) BuildElement();

            // normal cursor
            CursorIndex = 0;

            // no drawing at this point.
            drawingState = DrawingState.NotDrawing;
        }

        /// <summary>
        /// Handles the key down event for the editor.
        /// </summary>
        [Description("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(KeyEventArgs keys)
        {
            // if we are not in a drawing state, do not deal with it.
            if (drawingState == DrawingState.NotDrawing) return null;
            if (keys.KeyCode == Keys.Escape)
            {
                // Escape cancels the drag, so no element is built, and the tool is released.
                Revoke(true);
                return null;
            }

            // check the shift key
            CheckShiftKey();

            return this;
        }

        /// <summary>
        /// Handles the key press event for the editor.
        /// </summary>
        [Description("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
        {
            // if we are not in a drawing state, do not deal with it.
            if (drawingState == DrawingState.NotDrawing) return null;
            return this;
        }

        /// <summary>
        /// Handles the key up event for the editor.
        /// </summary>
        [Description("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(KeyEventArgs keys)
        {
            // if we are not in a drawing state, do not deal with it.
            if (drawingState == DrawingState.NotDrawing) return null;

            // check the shift key
            CheckShiftKey();

            return this;
        }

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// </summary>
        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            // if we are not using the left mouse button, ignore it
            if (button != MouseButtons.Left)
            {
                // if not in a drawing state, ignore it
                if (drawingState == DrawingState.NotDrawing) return null;

                // otherwise return the tool
                return this;
            }

            // if not in the not drawing state, somethings wrong
            if (drawingState != DrawingState.NotDrawing)
                throw new NotSupportedException($"Support for DrawingState.{drawingState} is not implemented");

            // start drawing the bounds
            points[0] = mouse;
            points[1] = mouse;
            // All three points start at the press position, so a click with no movement gives a
            // zero-size rectangle, and BuildElement then adds nothing.
            points[2] = mouse;

            // get the rectangle cursor
            CursorIndex = 1;

            // set the bounds being generated
            drawingState = DrawingState.DrawingBounds;

            // return this tool
            return this;
        }

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// </summary>
        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            // if we are not in a drawing state, do not deal with it.
            if (drawingState == DrawingState.NotDrawing) return null;

            // update for the second point
            points[1] = mouse;
            // points[2] always holds the last raw mouse position. CheckShiftKey may overwrite
            // points[1] but restores it from here.
            points[2] = mouse;

            // check the shift key
            CheckShiftKey();

            // return this tool
            return this;
        }

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// </summary>
        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            // if we are in a drawing state, release upon left top
            if (drawingState != DrawingState.NotDrawing)
            {
                // it must be the left mouse button
                if (button != MouseButtons.Left) return this;

                // finish and build the element
                BuildElement();

                // re-instate our default cursor
                CursorIndex = 0;

                // no drawing at this point.
                drawingState = DrawingState.NotDrawing;
            }

            // relase this tool
            return null;
        }

        /// <summary>
        /// Handles the mouse wheel event for the editor.
        /// </summary>
        [Description("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
        {
            // if we are not in a drawing state, do not deal with it.
            if (drawingState == DrawingState.NotDrawing) return null;
            return this;
        }

        /// <summary>
        /// Revokes the tool from the page viewer prematurely.
        /// </summary>
        [Description("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
        {
            OnFinishInteractiveSession(cancel);
        }

        /// <summary>
        /// The bounding Rectangle for the tool's interactive drawing region.
        /// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing region.")]
        public override System.Drawing.Rectangle BoundingRectangle
        {
            get
            {
                // get the rectangle based on rectangle bounding
                if (Owner.RectangleBounding == ToolRectangleBounding.ByPoints)
                {
                    // The one-pixel growth is there because DrawRectangle paints one pixel past
                    // the width and height. Without it, the right and bottom edges would fall
                    // outside the invalidated region. An empty rectangle stays empty.
                    var r = DesktopToolHelper.NormalizeRectangle(new Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y));
                    if (!r.Size.IsEmpty)
                    {
                        r.Width += 1;
                        r.Height += 1;
                    }
                    return r;
                }
                else
                {
                    Rectangle r = new Rectangle();
                    r.Width = Math.Abs(points[1].X - points[0].X) * 2;
                    r.X = points[0].X - r.Width / 2;
                    r.Height = Math.Abs(points[1].Y - points[0].Y) * 2;
                    r.Y = points[0].Y - r.Height / 2;
                    // Same one-pixel growth as in the corner case, applied to the centred
                    // rectangle.
                    if (!r.Size.IsEmpty)
                    {
                        r.Width += 1;
                        r.Height += 1;
                    }
                    return r;
                }
            }
        }

        /// <summary>
        /// The collection of cursors for the desktop tool.
        /// </summary>
        [Description("The collection of cursors for the desktop tool.")]
        protected override Cursor[] Cursors
        {
            get
            {
                // return the cursor references;
                return cursors;
            }
        }
        
        /// <summary>
        /// The flag to indicate that this tool is used to create elements.
        /// </summary>
        [Description("The flag to indicate that this tool is used to create elements.")]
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
        [Description("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags
        {
            get
            {
                // return rect tool virtual point flags
                return DesktopVirtualPointFlags.DefaultForAreaTools;
            }
        }
    }
}
