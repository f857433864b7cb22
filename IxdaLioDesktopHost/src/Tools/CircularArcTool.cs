using IxdaLio.CycadDOM;

using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using System;
using System.ComponentModel;
using System.Drawing;
using MouseButtons = System.Windows.Forms.MouseButtons;
using HotkeyKeys = System.Windows.Forms.Keys;
using Cursor = System.Windows.Forms.Cursor;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Desktop tool for creating circular arcs on the desktop host.
    /// </summary>
    [Description("CircularArc tool class.")]
	public class CircularArcTool : DesktopTool, IDesktopTool
	{
		#region private variables
        /// <summary>
        /// Moves NotDrawing to DrawingLine on the first left press, to WaitingC1 on its release, to
        /// DrawingC1 on the second press, and back to NotDrawing when that press is released.
        /// </summary>
        [Description("The current drawing state of the tool")]
        private DrawingState drawingState = DrawingState.NotDrawing;

        /// <summary>
        /// Index 0 is the start point, 1 the control point, 2 the end point and 3 the raw mouse
        /// position, kept so the Shift constraint can be removed again without losing where the
        /// mouse really is.
        /// </summary>
        [Description("Points for the CircularArc.")]
		private Point[] points = new Point[4];

        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[]
        { 
            new Cursor(typeof(DesktopHost), "Cursors.CircularArc.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.CircularArc_EndPoint.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.CircularArc_ControlPoint.cur")
        };
		#endregion private variables

		#region methods
		/// <summary>
		/// Constructor.
		/// </summary>
        [Description("Constructor.")]
        public CircularArcTool()
		{
			// Index 0 of the cursor array is the idle cursor; 1 is used while placing the end
			// point and 2 while placing the control point.
			CursorIndex = 0;
		}

		/// <summary>
		/// Build the element for the tool
		/// </summary>
        [Description("Build the element for the tool")]
		private void BuildElement()
		{
			// Build the element we will create
			Point2D startPoint = GetElementStartPoint(points[0]);
			// The control point comes from index 1 and the end point from index 2, while the arc
			// constructor takes start, end, then middle, so the argument order differs from the
			// array order.
			Point2D midPoint = GetElementMiddlePoint(points[1]);
			Point2D endPoint = GetElementEndPoint(points[2]);

			ElementCircularArc arc = new ElementCircularArc(startPoint, endPoint, midPoint);
			
			// Begin the transaction
			ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId,
				"Insert Circular arc",
				"Inserting a new circular arc element into the document");

			// insert the element in the page
			ApplyDefaultStyle(arc);
			PageFunctionality.AddElementToPage(Viewer.Page, arc, 0);
			Viewer.Page.SelectedElements.Clear();

			// apply gluings from virtual gluings
			Viewer.CommitVirtualGluePoints(arc, arc.PlugPoints[0], arc.PlugPoints[1]);

			// apply merges from virtual merges
            Viewer.CommitVirtualMergePoints(arc);

			// End the transaction
			ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId, false);
		}

		/// <summary>
		/// Check the shift key
		/// </summary>
        [Description("Check the shift key")]
        private void CheckShiftKey()
		{
			// Only the segment from start to end is constrained; the control point always follows
			// the raw mouse position.
			switch (drawingState)
			{
				case DrawingState.DrawingLine:
					if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
					{		
						// Keeps the larger of the two offsets and drops the smaller, e.g. start
						// (10,10) and mouse (40,15) give an end point of (40,10).
						int x = points[2].X - points[0].X;
						int y = points[2].Y - points[0].Y;
						if (Math.Abs(x) < Math.Abs(y))
						{
							points[2].X = points[0].X;
							points[2].Y = points[0].Y + y;
						}
						else
						{
							points[2].X = points[0].X + x;
							points[2].Y = points[0].Y;
						}
					}
					else
					{
						// Without Shift the end point falls back to the raw mouse position, so
						// releasing Shift undoes the snap at once.
						points[2] = points[3];
					}
					break;
				case DrawingState.DrawingC1:
					// The control point is never constrained and is reset to the raw mouse
					// position.
					points[1] = points[3];
					break;
				case DrawingState.WaitingC1:
					break;
			}
		}
		#endregion methods

		#region DesktopTool methods
		/// <summary>
		/// Draws the interactive drawing onto a graphics object.
		/// </summary>
        [Description("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
		{
			switch(drawingState)
			{
				case DrawingState.DrawingLine:
					graphics.DrawLine(Pens.Black, points[0], points[2]);
					break;
				case DrawingState.WaitingC1:
					graphics.DrawLine(Pens.Black, points[0], points[2]);
					break;
				case DrawingState.DrawingC1:
					// draw the arc with points 0,1,2
					// use the Geomtry class
					CircularArc arc = GetGeometry();
					// Three collinear points give no circle, so the preview falls back to a
					// straight line between the end points.
					if (arc.FormsLine)
					{	
						Line line = arc.ToLine();
						graphics.DrawLine(Pens.Black, line.StartPoint.ToPointF(graphics.DpiX, graphics.DpiY), line.EndPoint.ToPointF(graphics.DpiX, graphics.DpiY));
					}
					else
					{
						Arc graphicsArc = arc.ToArc();
						RectangleF rectf = graphicsArc.BoundingRectangle.ToRectangleF(graphics.DpiX, graphics.DpiY);
						graphics.DrawArc(Pens.Black, rectf, graphicsArc.StartAngle, graphicsArc.SweepAngle);
					}
					break;
			}
		}
		
		/// <summary>
		/// Build the element for the tool
		/// </summary>
		/// <returns>The CircularArc geometry object</returns>
        [Description("Build the element for the tool")]
        private CircularArc GetGeometry()
		{
			// create points
			Point2D p0 = new Point2D(points[0], Viewer.DpiX, Viewer.DpiY, this.Viewer.Page.PageUnitType);
			Point2D p1 = new Point2D(points[1], Viewer.DpiX, Viewer.DpiY, this.Viewer.Page.PageUnitType);
			Point2D p2 = new Point2D(points[2], Viewer.DpiX, Viewer.DpiY, this.Viewer.Page.PageUnitType);

			// The array holds start, control, end, and the geometry constructor takes start, end,
			// then middle, so index 2 is passed before index 1.
			return new CircularArc(p0, p2, p1);
		}

		/// <summary>
		/// Handles the double-click event for the editor.
		/// </summary>
        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
		{
			return (drawingState != DrawingState.NotDrawing) ? this : null;
		}

		/// <summary>
		/// Finishes the interactive editing session.
		/// </summary>
		/// <param name="cancel"></param>
		protected void OnFinishInteractiveSession(bool cancel)
		{
			// build the element, if this is not a cancel event
			if (!cancel)
				BuildElement();

			// inactivate the tool
			Viewer.StartVirtualGluePoint = null;
			Viewer.EndVirtualGluePoint = null;
            Viewer.StartVirtualMergePoint = null;
            Viewer.EndVirtualMergePoint = null;
            this.CursorIndex = 0;
			// Resetting the state here makes every later event return null until a new press
			// starts a drawing.
			drawingState = DrawingState.NotDrawing;
		}

		/// <summary>
		/// Handles the key down event for the editor.
		/// </summary>
        [Description("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(System.Windows.Forms.KeyEventArgs keys)
		{
			switch(drawingState)
			{
				case DrawingState.NotDrawing:
					return null;
				default:
					if (keys.KeyCode == HotkeyKeys.Escape)
					{
						// Escape cancels without building the element and also clears the virtual
						// glue and merge points.
						Revoke(true);
						return null;
					}

					// Shift is checked on key down as well as key up so the preview snaps or
					// unsnaps without waiting for a mouse move.
					switch(drawingState)
					{
						case DrawingState.DrawingLine:
							CheckShiftKey();
							break;
						case DrawingState.DrawingC1:
							CheckShiftKey();
							break;
					}
					return this;
			}
		}

		/// <summary>
		/// Handles the key press event for the editor.
		/// </summary>
        [Description("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(System.Windows.Forms.KeyPressEventArgs keys)
		{
			return (drawingState != DrawingState.NotDrawing) ? this : null;
		}

		/// <summary>
		/// Handles the key up event for the editor.
		/// </summary>
        [Description("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(System.Windows.Forms.KeyEventArgs keys)
		{
			switch(drawingState)
			{
				case DrawingState.NotDrawing:
					return null;
				default:
					CheckShiftKey();
					return this;
			}		
		}

		/// <summary>
		/// Handles the mouse down event for the editor.
		/// </summary>
        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
		{
			// A press with another button is swallowed while drawing, so the tool keeps control,
			// and ignored otherwise.
			if (button != MouseButtons.Left)
				return (drawingState != DrawingState.NotDrawing) ? this : null;

			switch(drawingState)
			{
				case DrawingState.NotDrawing:
					points[0] = mouse;
					points[2] = mouse;
					points[3] = mouse;
					drawingState = DrawingState.DrawingLine;
					CursorIndex = 1;
					break;
				case DrawingState.WaitingC1:
					points[1] = mouse;
					points[3] = mouse;
					drawingState = DrawingState.DrawingC1;
					CursorIndex = 2;
					break;
				default:
					// A left press in DrawingLine or DrawingC1 cannot happen unless a release was
					// missed, and it is treated as an error.
					throw new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", drawingState));
			}
			return this;
		}

		/// <summary>
		/// Handles the mouse move event for the editor.
		/// </summary>
        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
		{
			switch(drawingState)
			{
				case DrawingState.DrawingLine:
					// While the chord is being dragged, the control point follows the end point,
					// so the three points stay collinear and the preview is a line.
					points[1] = mouse;
					points[2] = mouse;
					points[3] = mouse;
					CheckShiftKey();
					break;
				case DrawingState.DrawingC1:
					points[1] = mouse;
					points[3] = mouse;
					CheckShiftKey();
					break;
				case DrawingState.NotDrawing:
					return null;
			}
			return this;
		}

		/// <summary>
		/// Handles the mouse up event for the editor.
		/// </summary>
        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
		{
			// if not drawing then don't bother
			if (drawingState == DrawingState.NotDrawing)
				return null;

			// if button is not left button, no-op
			if (button != MouseButtons.Left)
				return this;

			// if first and third point are the same, cancel
			if (points[0] == points[2])
			{
				// A press and release at the same spot gives a chord of zero length, so the
				// session is cancelled and nothing is inserted.
				OnFinishInteractiveSession(true);
				return null;
			}

			switch(drawingState)
			{
				case DrawingState.DrawingLine:
					drawingState = DrawingState.WaitingC1;
					CursorIndex = 2;
					break;
				case DrawingState.DrawingC1:
					// Releasing after the control point is placed commits the arc.
					OnFinishInteractiveSession(false);
					return null;
				default:
					throw new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", drawingState));
			}		
			return this;
		}

		/// <summary>
		/// Handles the mouse wheel event for the editor.
		/// </summary>
        [Description("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
		{
			return (drawingState != DrawingState.NotDrawing) ? this : null;
		}

		/// <summary>
		/// Revokes the tool from the page viewer prematurely.
		/// </summary>
        [Description("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
		{
			OnFinishInteractiveSession(cancel);
		}
		#endregion DesktopTool methods

		#region properties
		/// <summary>
		/// The bounding Rectangle for the tool's interactive drawing region.
		/// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing region.")]
        public override Rectangle BoundingRectangle
		{
			get
			{
				CircularArc arc = GetGeometry();
				if (!arc.FormsLine)
				{
					Rectangle2D bounds = arc.Bounds;
					//<-- choose the appropriate dpi values. 
					RectangleF rectfBound = bounds.ToRectangleF(this.Viewer.DpiX, this.Viewer.DpiY);
					// Rounds outward to whole pixels so the invalidated area covers the whole
					// antialiased arc.
					Rectangle boundingRectangleBackRect = Rectangle.FromLTRB((int) Math.Floor(rectfBound.Left), (int) Math.Floor(rectfBound.Top) , (int) Math.Ceiling(rectfBound.Right) , (int) Math.Ceiling(rectfBound.Bottom));

					// If the rectangle is not empty, grow its width and height by one pixel.
					if (!boundingRectangleBackRect.Size.IsEmpty)
					{
						boundingRectangleBackRect.Width =  boundingRectangleBackRect.Width+1; 
						boundingRectangleBackRect.Height =  boundingRectangleBackRect.Height+1;
						

					}

					// The extra 3 pixels on each side allow for pen width on the curve.
					boundingRectangleBackRect.Inflate(3, 3);

					return boundingRectangleBackRect;;
				}
				else
				{
					Point[] points = null;
					switch(this.drawingState)
					{
						case DrawingState.NotDrawing:
							// Nothing is drawn when idle, so there is no region to repaint.
							return Rectangle.Empty;
						case DrawingState.DrawingLine:
							points = new Point[]{this.points[0], this.points[2]};
							break;
						case DrawingState.WaitingC1:
							points = new Point[]{this.points[0], this.points[2]};
							break;
						case DrawingState.DrawingC1:
							points = new Point[]{this.points[0], this.points[2],this.points[1]};
							break;
					}

					// Take all the points of the line and the control point in the circulararc and expand to a rectangle.
					int x0 = int.MaxValue;
					int x1 = int.MinValue;
					int y0 = int.MaxValue;
					int y1 = int.MinValue;
					foreach (Point point in points)
					{
						if (point.X < x0)
							x0 = point.X;
						if (point.X > x1)
							x1 = point.X;
						if (point.Y < y0)
							y0 = point.Y;
						if (point.Y > y1)
							y1 = point.Y;
					}
				
					// The one-pixel growth below makes the right and bottom edges inclusive. A
					// horizontal or vertical line still has one size of zero, but the size counts
					// as empty only when both are zero.
					Rectangle boundingRectangle = new Rectangle(x0, y0, x1 - x0, y1 - y0);
				
				
				

					// If the rectangle is not empty, grow its width and height by one pixel.
					if (!boundingRectangle.Size.IsEmpty)
					{
						boundingRectangle.Width =  boundingRectangle.Width+1; 
						boundingRectangle.Height =  boundingRectangle.Height+1;
					}

					return boundingRectangle;
				}
			}
		}

		/// <summary>
		/// Whether or not the end point changes during the mouse move function
		/// </summary>
        bool IDesktopTool.ChangingEndPointOnMouseMove
		{
			get
			{
				// True only while a button is held and the end point is being dragged, not while
				// the control point is being placed.
				return System.Windows.Forms.Control.MouseButtons != MouseButtons.None && drawingState == DrawingState.DrawingLine;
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
				return DesktopVirtualPointFlags.DefaultForLineTools;
			}
		}
        #endregion properties

        #region Nested Structures
        /// <summary>
        /// Drawing State enumeration
        /// </summary>
        [Description("Drawing State enumeration")]
        private enum DrawingState
        {
            NotDrawing,
            DrawingLine,
            WaitingC1,
            DrawingC1,
        }
        #endregion Nested Structures
    }
}
