/*
 * Lets the user drag out a rectangle on the page and turns it into an artistic text element
 * holding placeholder text. A left press starts a session. Mouse moves and key events update the
 * dragged corner, which is kept square while Shift is held. The left release builds the element
 * and inserts it inside an atomic action. On success the tool hands control to a TextEditorTool
 * for the new element, and handlers return null when no session is active.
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
	/// Summary description for ArtisticTextTool.
	/// </summary>
	[Description("Artistic Text Tool class.")]
	public class ArtisticTextTool: DesktopTool
	{
		[Description("Cursors that will be used by this tool.")]
		private static Cursor[] cursors = new Cursor[] { new Cursor(typeof(DesktopHost),"Cursors.ArtisticText.cur"),
														 new Cursor(typeof(DesktopHost),"Cursors.ArtisticText_EndPoint.cur") };
		[Description("Drawing State enumeration")]
		protected enum DrawingState { NotDrawing, DrawingBounds };

		[Description("The current drawing state of the tool.")]
		private DrawingState drawingState = DrawingState.NotDrawing;

		/// <summary>
		/// Slot 0 is the press point, slot 1 the corner actually used, and slot 2 the raw mouse
		/// position, kept so that releasing Shift can restore the unconstrained corner.
		/// </summary>
		[Description("Points for the artistic text.")]
		private Point[] points = new Point[3];

		[Description("Constructor")]
		public ArtisticTextTool()
		{
			CursorIndex = 0;
		}

		[Description("Build the element for the tool")]
		protected virtual Element BuildElement()
		{
			string text = "{text}";

			// A click without dragging gives a default 100 by 24 box to the right of and below the
			// press point; this writes into the shared points array.
			if (points[0]==points[1]) { points[1].X=points[0].X+100; points[1].Y=points[0].Y+24; }
			// These four lines order the corners into top-left and bottom-right, e.g. (50,80) and
			// (10,20) give (10,20) and (50,80).
			int x1 = points[0].X>points[1].X ? points[1].X : points[0].X; 
			int y1 = points[0].Y>points[1].Y ? points[1].Y : points[0].Y; 
			int x2 = points[1].X<points[0].X ? points[0].X : points[1].X; 
			int y2 = points[1].Y<points[0].Y ? points[0].Y : points[1].Y; 
			Point2D pt1 = GetElementStartPoint(new Point(x1,y1));
			Point2D pt2 = GetElementEndPoint(new Point(x2,y2));
			Rectangle2D rc = Rectangle2D.FromLTRB(pt1.X,pt1.Y,pt2.X,pt2.Y);
			// Null means the converted rectangle has no size, and OnFinishInteractiveSession then
			// inserts nothing.
			if (rc.Size.IsEmpty) return null;
			return new ElementArtisticText(text,rc);
		}

		[Description("Check the shift key")]
		protected void CheckShiftKey()
		{
			// Shift makes the drag square along the longer side, and m flips the sign so the
			// corner stays in the dragged quadrant. For example cx=30, cy=-10 gives m=-1, and the
			// corner becomes the press point plus (30,-30). Without Shift the raw mouse position
			// is restored, which undoes an earlier constraint.
			if ((Control.ModifierKeys & Keys.Shift)==Keys.Shift)
			{
				int cx = points[1].X-points[0].X;
				int cy = points[1].Y-points[0].Y;
				int m = 1;
				if (Math.Sign(cy)!=Math.Sign(cx)) m = -1; // Reversed
				if (Math.Abs(cx)>=Math.Abs(cy))
				{
					points[1].X = points[0].X+cx;
					points[1].Y = points[0].Y+cx*m;
				}
				else
				{
					points[1].X = points[0].X+cy*m;
					points[1].Y = points[0].Y+cy;
				}
			}
			else points[1] = points[2];
		}

		[Description("Draws the interactive drawing onto a Graphics object.")]
		public override void Draw(Graphics graphics)
		{
			if (CurrentState!=DrawingState.NotDrawing)
			{
				// Width and height are negative when dragging up or left, so the rectangle is
				// normalized before drawing.
				Rectangle rc = new Rectangle(points[0].X,points[0].Y,points[1].X-points[0].X,points[1].Y-points[0].Y);
				graphics.DrawRectangle(Pens.Black,DesktopToolHelper.NormalizeRectangle(rc));
			}
		}
		[Description("Handles the double-click event for the editor.")]
		public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
			return this;
		}
		/// <summary>
		/// Ends the session and returns the next tool: a TextEditorTool on success, otherwise null.
		/// Cancel skips building, and every path resets the cursor and state.
		/// </summary>
		protected IDesktopTool OnFinishInteractiveSession(bool cancel)
		{
			if (!cancel)
			{
				Element element = BuildElement();
				if (element!=null)
				{
					// The insert runs between start and end atomic action events. The finally
					// block raises the end event even if adding throws, passing true when adding
					// failed.
					ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId,"Insert Artistic Text","Inserting a new artistic text element into the document");
					bool success = true;
					ApplyDefaultStyle(element);
					try { PageFunctionality.AddElementToPage(Viewer.Page,element,0); Viewer.Page.SelectedElements.Clear(); }
					catch { success = false; }
					finally { ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId,!success); }
					if (success)
					{
						TextEditorTool tool = new TextEditorTool(element,this);
						tool.Initialize(Owner,Viewer);
						CursorIndex = 0;
						CurrentState = DrawingState.NotDrawing;
						return tool;
					}
				}
			}
			CursorIndex = 0;
			CurrentState = DrawingState.NotDrawing;
			return null;
		}

		[Description("Handles the key down event for the editor.")]
		public override IDesktopTool OnKeyDown(KeyEventArgs keys)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
			// Handle cancel
			if (keys.KeyCode==Keys.Escape)
			{
				Revoke(true);
				return null;
			}
			// Re-applying the Shift rule on key changes updates the corner when Shift is pressed
			// or released without a mouse move.
			CheckShiftKey();
			return this;
		}
		[Description("Handles the key press event for the editor.")]
		public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
			return this;
		}
		[Description("Handles the key up event for the editor.")]
		public override IDesktopTool OnKeyUp(KeyEventArgs keys)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
			CheckShiftKey();
			return this;
		}
		[Description("Handles the mouse down event for the editor.")]
		public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
		{
			if (button==MouseButtons.Left)
			{
				if (CurrentState==DrawingState.NotDrawing)
				{
					points[0] = mouse; points[1] = mouse; points[2] = mouse;
					CursorIndex = 1;
					CurrentState = DrawingState.DrawingBounds;
					return this;
				}
				// A left press while a session is already active is not supported and throws.
				throw new NotSupportedException(String.Format("Support for DrawingState.{0} is not implemented",CurrentState));
			}
			else
			{
				if (CurrentState==DrawingState.NotDrawing) return null;
				return this;
			}
		}
		[Description("Handles the mouse move event for the editor.")]
		public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
			points[1] = mouse;
			points[2] = mouse;
			CheckShiftKey();
			return this;
		}
		[Description("Handles the mouse up event for the editor.")]
		public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
			// Only a left release completes the box; other buttons leave the session running.
			if (button!=MouseButtons.Left) return this;
			return OnFinishInteractiveSession(false);
		}
		[Description("Handles the mouse wheel event for the editor.")]
		public override IDesktopTool OnMouseWheel(Point mouse, int delta)
		{
			if (CurrentState==DrawingState.NotDrawing) return null;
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
				// The result is one pixel wider and taller than the drag so the outline's right
				// and bottom edges fall inside it; an empty rectangle is left unchanged.
				Rectangle rc = DesktopToolHelper.NormalizeRectangle(new Rectangle(points[0].X,points[0].Y,points[1].X-points[0].X,points[1].Y-points[0].Y));
				if (!rc.Size.IsEmpty)
				{
					rc.Width++;
					rc.Height++;
				}
				return rc;
			}
		}
		/// <summary>
		/// The current state for the drawing.
		/// </summary>
		protected DrawingState CurrentState
		{
			get { return drawingState; }
			set { drawingState = value; }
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
		/// <summary>
		/// This returns the tool's own array, so changes made through it alter the tool's state.
		/// </summary>
		protected Point[] Points
		{
			get { return points; }
		}
		[Description("The virtual point flags for the tool.")]
		public override DesktopVirtualPointFlags VirtualPointFlags
		{
			get { return DesktopVirtualPointFlags.DefaultForAreaTools; }
		}
	}
}
