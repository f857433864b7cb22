/*
 * Lets the user draw a chain of cubic Bezier segments point by point and inserts them as one
 * Bezier curves element. Mouse presses and releases drive a state machine: first drag the end
 * point, then click-drag control 1 and then control 2. The segment's four points are then stored.
 * Each further press starts a new segment whose first control mirrors the previous one. Enter or a
 * right click finishes, Ctrl+Enter also closes the figure, and Escape cancels. Finishing builds
 * the element, commits the viewer's virtual glue and merge points, then clears them and resets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Actions;

namespace IxdaLio.DesktopHost.Tools
{
	/// <summary>
	/// Summary description for Bezier.
	/// </summary>
	[Description("Bezier Tool class, used to draw connected Bezier curves.")]
	public class BezierToBezierTool : DesktopTool, IDesktopTool
	{
		[Description("Cursors that will be used by this tool.")]
		private static Cursor[] cursors = new Cursor[] { new Cursor(typeof(DesktopHost),"Cursors.BezierToBezier.cur"),
														 new Cursor(typeof(DesktopHost),"Cursors.BezierToBezier_EndPoint.cur"),
														 new Cursor(typeof(DesktopHost),"Cursors.BezierToBezier_ControlPoint1.cur"),
														 new Cursor(typeof(DesktopHost),"Cursors.BezierToBezier_ControlPoint2.cur"),
														 new Cursor(typeof(DesktopHost),"Cursors.BezierToBezier_NextPoint.cur"),
														 new Cursor(typeof(DesktopHost),"Cursors.BezierToBezier_ControlPoint3.cur") };
		[Description("Drawing State enumeration")]
		private enum DrawingState { NotDrawing, DrawingFirstLine, DrawingLine, WaitingC1, DrawingC1, WaitingC2, DrawingC2, WaitingNextLine };

		/// <summary>
		/// Ctrl+Enter sets this just before finishing, and BuildElement clears it again once
		/// applied.
		/// </summary>
		[Description("The flag to indicate that the built element should be converted to a closed figure after creation.")]
		private bool closeFigure;

		[Description("The current drawing state of the tool")]
		private DrawingState drawingState;

		/// <summary>
		/// Completed segments are held as groups of four points (start, control 1, control 2, end),
		/// and each segment's start equals the previous segment's end.
		/// </summary>
		[Description("Collection of points for the completed Beziers")]
		private PointCollection bezierPoints = new PointCollection();

		/// <summary>
		/// Working points of the current segment: 0 start, 1 control 1, 2 control 2, 3 end, and 4
		/// the raw mouse position that the Shift rule reads from.
		/// </summary>
		[Description("Point for the Bezier.")]
		private Point[] points = new Point[5];

		[Description("Constructor")]
		public BezierToBezierTool()
		{
			CursorIndex = 0;
		}

		[Description("Build the element for the tool")]
		private void BuildElement()
		{
			// Last Bezier part
			if (bezierPoints.Count == 0 || drawingState != DrawingState.WaitingNextLine)
			{
				// The pending segment is appended unless the session is in WaitingNextLine with
				// segments already stored. In WaitingC1 both controls collapse onto the ends,
				// giving a straight line. In WaitingC2 control 2 equals the end point.
				bezierPoints.Add(points[0]);
				bezierPoints.Add(drawingState==DrawingState.WaitingC1 ? points[0] : points[1]);
				bezierPoints.Add((drawingState==DrawingState.WaitingC1 || drawingState==DrawingState.WaitingC2) ? points[3] : points[2]);
				bezierPoints.Add(points[3]);
			}

			// Build element
			Point2D pt1 = GetElementStartPoint(bezierPoints[0]);
			Point2D pt2 = GetElementMiddlePoint(bezierPoints[1]);
			Point2D pt3 = GetElementMiddlePoint(bezierPoints[2]);
			// The end point is snapped as an element end only when this first segment is the whole
			// curve; otherwise it is a middle point.
			Point2D pt4 = (bezierPoints.Count>4) ? GetElementMiddlePoint(bezierPoints[3]) : GetElementEndPoint(bezierPoints[3]);
			BezierCurves curves = new BezierCurves(new BezierCurve(pt1,pt4,pt2,pt3));
			// Each further group of four starts at the previous end, so its first point is not
			// added and only the controls and end are appended. With eight points, i reaches 7
			// after the three reads, equal to Count-1, so the last point is taken as the end
			// point.
			int i = 4;
			while (i<bezierPoints.Count)
			{
				GetElementMiddlePoint(bezierPoints[i++]);
				pt2 = GetElementMiddlePoint(bezierPoints[i++]);
				pt3 = GetElementMiddlePoint(bezierPoints[i++]);
				pt4 = (i==bezierPoints.Count-1) ? GetElementEndPoint(bezierPoints[i++]) : GetElementMiddlePoint(bezierPoints[i++]);
				curves.AddToTail(pt4,pt2,pt3,BezierCurvesSharedPointType.None);
			}
			ElementBezierCurves element = new ElementBezierCurves(curves);
			// The insert, selection clear, glue and merge commits and optional closing all run
			// inside one atomic action. Glue uses the element's first two plug points and must run
			// before OnFinishInteractiveSession clears the viewer's virtual points.
			ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId,"Insert Beziers","Inserting a new Bezier-to-Bezier element into the document");
			ApplyDefaultStyle(element);
			PageFunctionality.AddElementToPage(Viewer.Page,element,0);
			Viewer.Page.SelectedElements.Clear();
			Viewer.CommitVirtualGluePoints(element,element.PlugPoints[0],element.PlugPoints[1]);
			Viewer.CommitVirtualMergePoints(element);
			// Check close figure option
			if (closeFigure) 
			{ 
				PrimitiveElementFunctionality.ConvertToClosedFigure(element,true);
				closeFigure = false; // Use only once.
			}
			ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId,false);
		}

		[Description("Check the shift key")]
		private void CheckShiftKey()
		{
			// With Shift held, first-line and line drags snap the end to horizontal or vertical by
			// the larger offset; e.g. cx=40, cy=-15 puts the end 40 to the right at the start's Y.
			// In DrawingLine control 2 follows the end. Control drags copy the raw mouse either
			// way.
			if ((Control.ModifierKeys & Keys.Shift)==Keys.Shift)
			{
				switch (drawingState) 
				{
					case DrawingState.DrawingFirstLine: 
						int cx = points[3].X-points[0].X;
						int cy = points[3].Y-points[0].Y;
						if (Math.Abs(cx)<Math.Abs(cy))
						{
							points[3].X = points[0].X;
							points[3].Y = points[0].Y+cy;
						}
						else
						{
							points[3].X = points[0].X+cx;
							points[3].Y = points[0].Y;
						}
						break;
					case DrawingState.DrawingLine: 
						cx = points[3].X-points[0].X;
						cy = points[3].Y-points[0].Y;
						if (Math.Abs(cx)<Math.Abs(cy))
						{
							points[3].X = points[0].X;
							points[3].Y = points[0].Y+cy;
						}
						else
						{
							points[3].X = points[0].X+cx;
							points[3].Y = points[0].Y;
						}
						points[2] = points[3];
						break;
					case DrawingState.DrawingC1: 
						points[1] = points[4];
						break;
					case DrawingState.DrawingC2: 
						points[2] = points[4];
						break;
				}
			}
			else
			{
				// Without Shift the end is reset from the raw mouse position, which undoes an
				// earlier snap.
				switch (drawingState) 
				{
					case DrawingState.DrawingFirstLine: 
						points[3] = points[4];
						break;
					case DrawingState.DrawingLine: 
						points[3] = points[4];
						points[2] = points[3];
						break;
					case DrawingState.DrawingC1: 
						points[1] = points[4];
						break;
					case DrawingState.DrawingC2: 
						points[2] = points[4];
						break;
				}
			}
		}

		[Description("Draws the interactive drawing onto a graphics.")]
		public override void Draw(Graphics graphics)
		{
			// Draw complete beziers
			int i = 0;
			// Stored points are drawn four at a time; points are only ever added in groups of
			// four, so the count stays a multiple of four.
			while (i<bezierPoints.Count)
				graphics.DrawBezier(Pens.Black,bezierPoints[i++],bezierPoints[i++],bezierPoints[i++],bezierPoints[i++]);

			// In the per-state preview, the control being dragged is drawn in red and a settled
			// control 1 in silver.
			switch (drawingState) 
			{
				case DrawingState.DrawingFirstLine:
					graphics.DrawLine(Pens.Black,points[0],points[3]);
					break;
				case DrawingState.DrawingLine:
					graphics.DrawBezier(Pens.Black,points[0],points[1],points[2],points[3]);
					break;
				case DrawingState.WaitingC1:
					graphics.DrawLine(Pens.Black,points[0],points[3]);
					break;
				case DrawingState.DrawingC1:
					graphics.DrawLine(Pens.Red,points[0],points[1]);
					graphics.DrawBezier(Pens.Black,points[0],points[1],points[2],points[3]);
					break;
				case DrawingState.WaitingC2:
					graphics.DrawLine(Pens.Silver,points[0],points[1]);
					graphics.DrawBezier(Pens.Black,points[0],points[1],points[2],points[3]);
					break;
				case DrawingState.DrawingC2:
					graphics.DrawLine(Pens.Silver,points[0],points[1]);
					graphics.DrawLine(Pens.Red,points[3],points[2]);
					graphics.DrawBezier(Pens.Black,points[0],points[1],points[2],points[3]);
					break;
			}
		}
		[Description("Handles the double-click event for the editor.")]
		public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
		{
			if (drawingState==DrawingState.NotDrawing) return null;
			return this;
		}
		/// <summary>
		/// The viewer's four virtual glue and merge points and the stored segments are cleared
		/// whether or not an element was built.
		/// </summary>
		protected void OnFinishInteractiveSession(bool cancel)
		{
			// Build element and reset
			if (!cancel) BuildElement();
			// Reset virtual glue and merge points
			Viewer.StartVirtualGluePoint = null;
			Viewer.EndVirtualGluePoint = null;
			Viewer.StartVirtualMergePoint = null;
			Viewer.EndVirtualMergePoint = null;
			// Reset state
			CursorIndex = 0;
			drawingState = DrawingState.NotDrawing;
			bezierPoints.Clear();
		}
		[Description("Handles the key down event for the editor.")]
		public override IDesktopTool OnKeyDown(KeyEventArgs keys)
		{
			if (drawingState==DrawingState.NotDrawing) return null;
			// Handle cancel
			if (keys.KeyCode==Keys.Escape)
			{
				Revoke(true);
				return null;
			}
			// Handle line close
			if (keys.KeyCode==Keys.Return && keys.Modifiers==Keys.None)
			{
				// Enter finishes only while waiting for control 2 or between segments; in other
				// states it falls through to the Shift handling below.
				switch (drawingState)
				{
					case DrawingState.WaitingC2: OnFinishInteractiveSession(false); return null;
					case DrawingState.WaitingNextLine: OnFinishInteractiveSession(false); return null;
				}
			}
			// Handle close on Ctrl+Enter
			if (keys.KeyCode==Keys.Return && keys.Modifiers==Keys.Control) 
			{ 
				switch (drawingState)
				{
					case DrawingState.WaitingC2: closeFigure = true; OnFinishInteractiveSession(false); return null;
					case DrawingState.WaitingNextLine: closeFigure = true; OnFinishInteractiveSession(false); return null;
				}
			}
			// shift key
			switch (drawingState)
			{
				case DrawingState.DrawingFirstLine: CheckShiftKey(); break;
				case DrawingState.DrawingLine: CheckShiftKey(); break;
				case DrawingState.DrawingC1: CheckShiftKey(); break;
				case DrawingState.DrawingC2: CheckShiftKey(); break;
			}
			return this;
		}
		[Description("Handles the key press event for the editor.")]
		public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
		{
			if (drawingState==DrawingState.NotDrawing) return null;
			return this;
		}
		[Description("Handles the key up event for the editor.")]
		public override IDesktopTool OnKeyUp(KeyEventArgs keys)
		{
			if (drawingState==DrawingState.NotDrawing) return null;
			CheckShiftKey();
			return this;
		}
		[Description("Handles the mouse down event for the editor.")]
		public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
		{
			// Cancel tool
			if (button==MouseButtons.Right)
			{
				// A right click ends the session. In DrawingFirstLine both controls first take the
				// click point. The result is cancelled only when nothing is stored and the first
				// end still equals the start.
				if (drawingState!=DrawingState.NotDrawing) 
				{
					// Check for first line point
					if (drawingState==DrawingState.DrawingFirstLine) { points[1] = mouse; points[2] = mouse; }
					// Cancel if first point selected
					bool cancel = bezierPoints.Count==0 ? (points[0]==points[3]) : false;
					OnFinishInteractiveSession(cancel);
				}
				return null;
			}
			// Select point
			if (button==MouseButtons.Left)
			{
				switch (drawingState)
				{
					// The press places control 1 and moves control 2 to the midpoint of start and
					// end, e.g. (0,0) and (100,40) give (50,20).
					case DrawingState.WaitingC1: 
						points[1] = mouse;
						points[2] = new Point((points[0].X+points[3].X)/2,(points[0].Y+points[3].Y)/2);
						points[4] = mouse;
						drawingState = DrawingState.DrawingC1;
						CursorIndex = 2;
						return this;
					case DrawingState.WaitingC2: 
						points[2] = mouse;
						points[4] = mouse;
						drawingState = DrawingState.DrawingC2;
						// Cursor 3 is used on the first segment and cursor 5 on later ones.
						if (bezierPoints.Count==0) CursorIndex = 3;
						else CursorIndex = 5;
						break;
					case DrawingState.WaitingNextLine: 
						// A new segment starts at the last end pt1, and its control 1 mirrors the
						// previous control 2 across that point. For example pt0=(90,50) and
						// pt1=(100,40) give (110,30), which keeps the join smooth.
						Point pt1 = bezierPoints[bezierPoints.Count-1];
						Point pt0 = bezierPoints[bezierPoints.Count-2];
						int dx = pt1.X-pt0.X;
						int dy = pt1.Y-pt0.Y;
						Point pt2 = new Point(pt1.X+dx,pt1.Y+dy);
						points[0] = pt1;
						points[1] = pt2;
						points[2] = mouse;
						points[3] = mouse;
						points[4] = mouse;
						drawingState = DrawingState.DrawingLine;
						CursorIndex = 4;
						return this;
					case DrawingState.NotDrawing:
						points[0] = mouse;
						points[3] = mouse;
						points[4] = mouse;
						drawingState = DrawingState.DrawingFirstLine;
						CursorIndex = 1;
						return this;
					// Left presses in the dragging states are not supported and throw.
					default: 
						throw new NotSupportedException(String.Format("Support for DrawingState.{0} is not implemented",drawingState));
				}
				return this;
			}
			if (drawingState==DrawingState.NotDrawing) return null;
			return this;
		}
		[Description("Handles the mouse move event for the editor.")]
		public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
		{
			// Each drag state writes the mouse into the point it moves and into slot 4, then lets
			// CheckShiftKey derive the final position.
			switch (drawingState)
			{
				case DrawingState.DrawingFirstLine: 
					points[3] = mouse;
					points[4] = mouse;
					CheckShiftKey();
					break;
				case DrawingState.DrawingLine: 
					points[2] = mouse;
					points[3] = mouse;
					points[4] = mouse;
					CheckShiftKey();
					break;
				case DrawingState.DrawingC1: 
					points[1] = mouse;
					points[4] = mouse;
					CheckShiftKey();
					break;
				case DrawingState.DrawingC2: 
					points[2] = mouse;
					points[4] = mouse;
					CheckShiftKey();
					break;
				case DrawingState.NotDrawing: 
					return null;
			}
			return this;
		}
		[Description("Handles the mouse up event for the editor.")]
		public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
		{
			// Releasing any button other than left keeps the session. A left release with nothing
			// stored and the end still on the start cancels the whole session, whatever the state.
			if (drawingState==DrawingState.NotDrawing) return null;
			// Handle unclick
			if (button!=MouseButtons.Left) return this;
			// Check for nil line
			if (points[0]==points[3] && bezierPoints.Count==0) 
			{
				OnFinishInteractiveSession(true);
				return null;
			}
			// Check drawing state
			switch (drawingState)
			{
				case DrawingState.DrawingFirstLine:
					drawingState = DrawingState.WaitingC1;
					CursorIndex = 2;
					return this;
				case DrawingState.DrawingLine:
					drawingState = DrawingState.WaitingC2;
					CursorIndex = 3;
					return this;
				case DrawingState.DrawingC1:
					drawingState = DrawingState.WaitingC2;
					CursorIndex = 3;
					return this;
				// Releasing after dragging control 2 stores the segment and waits for the next
				// press.
				case DrawingState.DrawingC2:
					// Store completed part of Bezier
					bezierPoints.Add(points[0]);
					bezierPoints.Add(points[1]);
					bezierPoints.Add(points[2]);
					bezierPoints.Add(points[3]);
					drawingState = DrawingState.WaitingNextLine;
					CursorIndex = 4;
					return this;
				// Releases in the waiting states have no matching press and throw.
				default:
					throw new NotSupportedException(String.Format("Support for DrawingState.{0} is not implemented",drawingState));
			}
		}
		[Description("Handles the mouse wheel event for the editor.")]
		public override IDesktopTool OnMouseWheel(Point mouse, int delta)
		{
			if (drawingState==DrawingState.NotDrawing) return null;
			return this;
		}
		[Description("Revokes the tool from the page viewer prematurely.")]
		public override void Revoke(bool cancel)
		{
			OnFinishInteractiveSession(cancel);
		}
		[Description("The bounding Rectangle for the tool's interactive drawing.")]
		public override Rectangle BoundingRectangle
		{
			get
			{
				// Current part points
				Point[] pointsArray = null;
				// Collects the points of the current segment that are in use for the state; in
				// WaitingNextLine only stored points count.
				switch (drawingState)
				{
					case DrawingState.NotDrawing: 
						return Rectangle.Empty;
					case DrawingState.DrawingFirstLine: 
						pointsArray = new Point[] { points[0],points[3] };
						break;
					case DrawingState.DrawingLine: 
						pointsArray = new Point[] { points[0],points[3],points[1],points[2] };
						break;
					case DrawingState.WaitingC1: 
						pointsArray = new Point[] { points[0],points[3] };
						break;
					case DrawingState.DrawingC1: 
						pointsArray = new Point[] { points[0],points[3],points[1] };
						break;
					case DrawingState.WaitingC2: 
						pointsArray = new Point[] { points[0],points[3],points[1] };
						break;
					case DrawingState.DrawingC2: 
						pointsArray = new Point[] { points[0],points[3],points[1],points[2] };
						break;
					case DrawingState.WaitingNextLine: 
						pointsArray = null;
						break;
				}
				// Starting from the extreme int values lets the first point set all four bounds.
				int xmin = Int32.MaxValue;
				int xmax = Int32.MinValue;
				int ymin = Int32.MaxValue;
				int ymax = Int32.MinValue;
				if (pointsArray!=null)
				{
					foreach (Point pt in pointsArray)
					{
						if (pt.X<xmin) xmin = pt.X;
						if (pt.X>xmax) xmax = pt.X;
						if (pt.Y<ymin) ymin = pt.Y;
						if (pt.Y>ymax) ymax = pt.Y;
					}
				}
				// Completed beziers
				foreach (Point pt in bezierPoints)
				{
					if (pt.X<xmin) xmin = pt.X;
					if (pt.X>xmax) xmax = pt.X;
					if (pt.Y<ymin) ymin = pt.Y;
					if (pt.Y>ymax) ymax = pt.Y;
				}
				Rectangle rc = new Rectangle(xmin,ymin,xmax-xmin,ymax-ymin);
				// The result is widened by one pixel so the right and bottom edges are included;
				// an empty rectangle is left as it is.
				if (!rc.Size.IsEmpty) { rc.Width++; rc.Height++; }
				return rc;
			}
		}
		bool IDesktopTool.ChangingEndPointOnMouseMove
		{
			get 
			{ 
				// True only while a mouse button is held and an end point is being dragged.
				if (Control.MouseButtons==MouseButtons.None || (drawingState!=DrawingState.DrawingLine && drawingState!=DrawingState.DrawingFirstLine)) return false; 
				return true; 
			}
		}
		[Description("The collection of cursors for the desktop tool.")]
		protected override Cursor[] Cursors
		{
			get { return cursors; }
		}
		[Description("The flag to indicate that this tool is used to create elements.")]
		public override bool ElementCreationTool
		{
			get { return true; }
		}
		[Description("The virtual point flags for the tool.")]
		public override DesktopVirtualPointFlags VirtualPointFlags
		{
			get { return DesktopVirtualPointFlags.DefaultForLineTools; }
		}
	}
}
