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
    /// Desktop tool for creating cloud elements on a desktop host.
    /// </summary>
    [Description("Line To Line Tool class")]
	public class CloudTool : DesktopTool, IDesktopTool
	{
		#region private variables
        /// <summary>
        /// Moves between DrawingLine, where the last point follows the mouse, and WaitingNextLine,
        /// the pause after a release, until Return, a right-click, Escape or a revoke ends the
        /// session.
        /// </summary>
        [Description("The current drawing state of the tool.")]
        private DrawingState drawingState = DrawingState.NotDrawing;

        /// <summary>
        /// Raw mouse position, used to restore the last point when Shift is released.
        /// </summary>
        [Description("Points for the mouse position unconstrained")]
		private Point mousePoint = Point.Empty;

        /// <summary>
        /// The last entry is the live rubber-band point, so the count is always one more than the
        /// number of fixed clicks.
        /// </summary>
        [Description("Collection of points for the lines")]
		public PointCollection points = new PointCollection();

        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[]
        { 
            new Cursor(typeof(DesktopHost), "Cursors.LineToLine.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.LineToLine_EndPoint.cur"),
            new Cursor(typeof(DesktopHost), "Cursors.LineToLine_NextPoint.cur")
        };
		#endregion private variables

		#region methods
		/// <summary>
		/// Constructor.
		/// </summary>
        [Description("Constructor.")]
        public CloudTool()
		{
			CursorIndex = 0;
		}

		/// <summary>
		/// Build the element for the tool
		/// </summary>
        [Description("Build the element for the tool")]
        private void BuildElement(bool closeAsPolygon)
		{
			// Build the element we will create
			Lines lines = new Lines();
			// The first point is resolved as an element start point and the last as an end point,
			// so glue and merge apply only at the two ends. All the others are middle points.
			for (int pointIndex = 0; pointIndex < this.points.Count; pointIndex++)
			{
				Point2D point = Point2D.Empty;
				if (pointIndex == 0)
					point = GetElementStartPoint(this.points[pointIndex]);
				else if (pointIndex == this.points.Count - 1)
					point = GetElementEndPoint(this.points[pointIndex]);
				else
					point = GetElementMiddlePoint(this.points[pointIndex]);
						
				lines.Add(point);
			}

			Element lineElement = CreateElement(lines, closeAsPolygon);

			// Begin the transaction
			ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId,
				"Insert Lines",
				"Inserting a new line-to-line element into the document");

			// insert the element in the page
			ApplyDefaultStyle(lineElement);
			PageFunctionality.AddElementToPage(Viewer.Page, lineElement, 0);
			Viewer.Page.SelectedElements.Clear();

			// apply gluings from virtual gluings
			Viewer.CommitVirtualGluePoints(lineElement, lineElement.PlugPoints[0], lineElement.PlugPoints[1]);

			// apply merges from virtual merges
            Viewer.CommitVirtualMergePoints(lineElement);

			// End the transaction
			ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId, false);
		}

		/// <summary>
		/// Creates the element through the points; closeAsPolygon has no effect on clouds.
		/// </summary>
        [Description("Creates the element through the points.")]
        protected virtual Element CreateElement(Lines lines, bool closeAsPolygon)
		{
			return new ElementClouds(lines);
		}

		/// <summary>
		/// Check the shift key
		/// </summary>
        [Description("Check the shift key")]
        private void CheckShiftKey()
		{
			// Only the live last segment is constrained, measured from the previous fixed point.
			if (drawingState == DrawingState.DrawingLine && points.Count >= 2)
			{
				if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
				{		
					int x = points[points.Count - 1].X - points[points.Count - 2].X;
					int y = points[points.Count - 1].Y - points[points.Count - 2].Y;
					// Ties go to horizontal, e.g. an offset of (5,-5) from (0,0) snaps to (5,0).
					if (Math.Abs(x) >= Math.Abs(y))
						points[points.Count - 1] = new Point(points[points.Count - 2].X + x, points[points.Count - 2].Y);
					else
						points[points.Count - 1] = new Point(points[points.Count - 2].X, points[points.Count - 2].Y + y);
				}
				else
				{
					points[points.Count - 1] = mousePoint;
				}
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
			if (drawingState != DrawingState.NotDrawing)
			{
				// Draws the open polyline only, without a closing segment.
				Point firstPoint = this.points[0];
				for (int pointIndex = 1; pointIndex < this.points.Count; pointIndex++)
				{
					Point lastPoint = this.points[pointIndex];
					graphics.DrawLine(Pens.Black, firstPoint, lastPoint);
					firstPoint = lastPoint;
				}
			}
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
		protected virtual void OnFinishInteractiveSession(bool cancel, bool closeAsPolygon)
		{
			// build the element, if this is not a cancel event
			if (!cancel)
				BuildElement(closeAsPolygon);

			// inactivate the tool
			Viewer.StartVirtualGluePoint = null;
			Viewer.EndVirtualGluePoint = null;
            Viewer.StartVirtualMergePoint = null;
            Viewer.EndVirtualMergePoint = null;
            this.CursorIndex = 0;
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
						OnFinishInteractiveSession(true, false);
						return null;
					}
					
					if (keys.KeyCode == HotkeyKeys.Return)
					{
						// Return commits the cloud; the closeAsPolygon flag is true only when
						// Control is the one modifier held.
						OnFinishInteractiveSession(false, keys.Modifiers == HotkeyKeys.Control);
						return null;
					}

					CheckShiftKey();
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
			// Right-clicking the mouse indicates the user wants to complete their current operation.
			if(button == MouseButtons.Right)
			{
				if(drawingState != DrawingState.NotDrawing)
				{
                    // Points contain two items at the start of drawing.
                    // Create the element only if there are at least two points.
					OnFinishInteractiveSession(points.Count < 2, false);
				}

				return null;
			}

			if (button != MouseButtons.Left)
				return (drawingState != DrawingState.NotDrawing) ? this : null;

			switch(drawingState)
			{
				case DrawingState.NotDrawing:
					// The same point is added twice: one becomes the fixed start and the other the
					// live end that follows the mouse.
					points.Clear();
					points.Add(mouse);
					points.Add(mouse);
					mousePoint = mouse;
					drawingState = DrawingState.DrawingLine;
					CursorIndex = 1;
					break;
				case DrawingState.WaitingNextLine:
                    // if not clikcing on the same point, add a new point
					if (points[points.Count - 1] != mouse)
					{
						points.Add(mouse);
						mousePoint = mouse;
						drawingState = DrawingState.DrawingLine;
						CursorIndex = 2;
						CheckShiftKey();
					}
                    else
                    {
                        // when user clicks twice on the same point on the next line
                        drawingState = DrawingState.DrawingLine;
						CursorIndex = 2;
                    }
                    break;
				default:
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
			switch (drawingState)
			{
				case DrawingState.NotDrawing:
					return null;
				case DrawingState.DrawingLine:
					// Mouse moves in WaitingNextLine change nothing; the live point only moves
					// while DrawingLine.
					points[points.Count - 1] = mouse;
					mousePoint = mouse;
					CheckShiftKey();
					break;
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

			// process left-mouse button, others are no-ops if drawing
			if (button == MouseButtons.Left)
			{
				// if first and last points are the same, cancel (the second condition is to make sure the double click results in one line 
                // and not one line and one point on top of each other.
				if ((points.Count == 2) && (points[0] == points[points.Count - 1] ))
				{
					OnFinishInteractiveSession(true, false);
					return null;
				}


				switch(drawingState)
				{
					case DrawingState.DrawingLine:
						drawingState = DrawingState.WaitingNextLine;
						CursorIndex = 2;
						break;
					default:
						throw new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", drawingState));
				}		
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
			OnFinishInteractiveSession(cancel, false);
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
				// Take all the points of the line in the desktop canvas and expand to a rectangle 
                // which actually fits the canvas.
				int x0 = int.MaxValue;
				int x1 = int.MinValue;
				int y0 = int.MaxValue;
				int y1 = int.MinValue;
				// Covers every point, the live one too, so the rubber band is repainted.
				foreach (Point point in this.points)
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

		/// <summary>
		/// Whether or not the end point changes during the mouse move function
		/// </summary>
        bool IDesktopTool.ChangingEndPointOnMouseMove
		{
			get
			{
				// Always true, because the last point tracks the mouse in every drawing state.
				return true;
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
            WaitingNextLine
        }
        #endregion Nested Structures
    }
}
