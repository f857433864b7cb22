using System;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;

namespace IxdaLio.DesktopHost.Tools
{
	#region ParagraphTextTool class

	/// <summary>
	/// Paragraph Text Tool class
	/// </summary>
	public class ParagraphTextTool : DesktopTool
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ParagraphTextTool() : base()
		{
			this.CursorIndex = 0;
		}

		/// <summary>
		/// Cursors that will be used by this tool.
		/// </summary>
		private static Cursor[] cursors = new Cursor[] { new Cursor(typeof(DesktopHost), "Cursors.ParagraphText.cur"),
													new Cursor(typeof(DesktopHost), "Cursors.ParagraphText_EndPoint.cur") };

		#endregion

		#region Private variable

		/// <summary>
		/// The current drawing state of the tool.
		/// </summary>
		private DrawingState drawingState = DrawingState.NotDrawing;

		/// <summary>
		/// Points for the artistic text.
		/// </summary>
		private Point[] points = new Point[3];

		#endregion

		#region Private Functions

		/// <summary>
		/// Build the element for the tool
		/// </summary>
		protected virtual Element BuildElement()
		{
            string text = "{text}";
			// A plain click without a drag gives a default box of 100 by 40 control pixels,
			// starting at the click point.
			if (this.points[0] == this.points[1])
			{
				this.points[1].X = this.points[0].X + 100;
				this.points[1].Y = this.points[0].Y + 40;
			}
            // The corners are ordered so that a drag in any direction yields a left-top to
            // right-bottom rectangle.
            int minX = this.points[0].X;
            if (minX > this.points[1].X) minX = this.points[1].X;
            int minY = this.points[0].Y;
            if (minY > this.points[1].Y) minY = this.points[1].Y;
            int maxX = this.points[1].X;
            if (maxX < this.points[0].X) maxX = this.points[0].X;
            int maxY = this.points[1].Y;
            if (maxY < this.points[0].Y) maxY = this.points[0].Y;
			Point2D p1 = this.GetElementStartPoint(new Point(minX, minY));
			Point2D p2 = this.GetElementEndPoint(new Point(maxX, maxY));
			Rectangle2D rectangle = Rectangle2D.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
			// A box that collapses to zero size after conversion to page units inserts nothing;
			// the session simply ends.
			if (rectangle.Size.IsEmpty) return null;
			return new ElementParagraphText(text, rectangle);
		}

		/// <summary>
		/// Check the shift key
		/// </summary>
		protected void CheckShiftKey()
		{
			// Shift constrains the box to a square. The larger absolute delta wins, and its sign
			// is mirrored onto the other axis so the drag direction is kept. For example, dx=30
			// and dy=-10 gives a corner at (+30, -30).
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				int dx = this.points[1].X - this.points[0].X;
				int dy = this.points[1].Y - this.points[0].Y;
				int factor = 1;
				if (Math.Sign(dy) != Math.Sign(dx)) factor = -1;
				if (Math.Abs(dx) >= Math.Abs(dy))
				{
					this.points[1].X = this.points[0].X + dx;
					this.points[1].Y = this.points[0].Y + (dx * factor);
				}
				else
				{
					this.points[1].X = this.points[0].X + (dy * factor);
					this.points[1].Y = this.points[0].Y + dy;
				}
			}
			else
			{
				// Without Shift, the raw pointer position kept in points[2] is restored, so
				// releasing Shift undoes the squaring.
				this.points[1] = this.points[2];
			}
		}

		#endregion

		#region Base Class Overrides

		#region Draw Overrides

		/// <summary>
		/// Draws the interactive drawing onto a graphics object.
		/// </summary>
		public override void Draw(Graphics graphics)
		{
			if (this.CurrentState != DrawingState.NotDrawing)
			{
				// Width and height may be negative while dragging up or left; normalizing makes
				// the outline draw correctly.
				Rectangle rectangle = new Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
				graphics.DrawRectangle(Pens.Black, DesktopToolHelper.NormalizeRectangle(rectangle));
			}
		}

		#endregion
		#region DesktopTool Overrides

		/// <summary>
		/// Handles the double-click event for the editor.
		/// </summary>
		public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
		{
			// Returning null while idle passes the event on; returning this keeps the event within
			// an active session.
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			return this;
		}

		protected IDesktopTool OnFinishInteractiveSession(bool cancel)
		{
			if (!cancel)
			{
				Element element = this.BuildElement();
				if (element != null)
				{
					// The insert and the clearing of the selection are wrapped as one atomic
					// action, so they are undone together. The end call runs even on failure, and
					// passing !result tells it to cancel the action.
					ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId, "Insert Paragraph Text", "Inserting a new paragraph text element into the document");
					bool result = true;
					try
					{
						ApplyDefaultStyle(element);
						PageFunctionality.AddElementToPage(Viewer.Page, element, 0);
						Viewer.Page.SelectedElements.Clear();
					}
					catch
					{
						result = false;
					}
					finally
					{
						ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId, !result);
					}
					if (result)
					{
						// On success, control passes to a text editor for the new element, with
						// this tool given as the one to return to.
						TextEditorTool editorTool = new TextEditorTool(element, this);
						editorTool.Initialize(Owner, Viewer);
						this.CursorIndex = 0;
						this.CurrentState = DrawingState.NotDrawing;
						return editorTool;
					}
				}
			}
			this.CursorIndex = 0;
			this.CurrentState = DrawingState.NotDrawing;
			return null;
		}

		/// <summary>
		/// Handles the key down event for the editor.
		/// </summary>
		public override IDesktopTool OnKeyDown(KeyEventArgs keys)
		{
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			if (keys.KeyCode == Keys.Escape)
			{
				this.Revoke(true);
				return null;
			}
			// Pressing or releasing Shift re-evaluates the constraint without waiting for the
			// mouse to move.
			this.CheckShiftKey();
			return this;
		}

		/// <summary>
		/// Handles the key press event for the editor.
		/// </summary>
		public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
		{
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			return this;
		}

		/// <summary>
		/// Handles the key up event for the editor.
		/// </summary>
		public override IDesktopTool OnKeyUp(KeyEventArgs keys)
		{
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			this.CheckShiftKey();
			return this;
		}

		/// <summary>
		/// Handles the mouse down event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
		{
			// Other buttons neither start a session nor interrupt a running one.
			if (button != MouseButtons.Left)
			{
				if (this.CurrentState == DrawingState.NotDrawing) return null;
				return this;
			}
			switch (this.CurrentState)
			{
				case DrawingState.NotDrawing:
					this.points[0] = mouse;
					this.points[1] = mouse;
					this.points[2] = mouse;
					this.CursorIndex = 1;
					this.CurrentState = DrawingState.DrawingBounds;
					break;
				default:
					// Only the idle state can receive a left press, because releasing the left
					// button ends the session first.
					throw new NotSupportedException(string.Format("Support for DrawingState.{0} is not implemented", this.CurrentState));
			}
			return this;
		}

		/// <summary>
		/// Handles the mouse move event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
		{
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			this.points[1] = mouse;
			// points[2] keeps the unconstrained pointer position so that CheckShiftKey can restore
			// it.
			this.points[2] = mouse;
			this.CheckShiftKey();
			return this;
		}

		/// <summary>
		/// Handles the mouse up event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
		{
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			if (button != MouseButtons.Left) return this;
			return  this.OnFinishInteractiveSession(false);
		}

		/// <summary>
		/// Handles the mouse wheel event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseWheel(Point mouse, int delta)
		{
			if (this.CurrentState == DrawingState.NotDrawing) return null;
			return this;
		}

		/// <summary>
		/// Revokes the tool from the page viewer prematurely.
		/// </summary>
		public override void Revoke(bool cancel)
		{
			// Revoking without cancel still inserts the box drawn so far. Revoking with cancel
			// only resets the state.
			this.OnFinishInteractiveSession(cancel);
		}

		#endregion
		#region Properties

		/// <summary>
		/// The bounding Rectangle for the tool's interactive drawing region.
		/// </summary>
		public override Rectangle BoundingRectangle
		{
			get
			{
				Rectangle result = DesktopToolHelper.NormalizeRectangle(new Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y));
				if (!result.Size.IsEmpty)
				{
					// The width and height are grown by one so the invalidated area covers the
					// right and bottom edges of the outline.
					result.Width++;
					result.Height++;
				}
				return result;
			}
		}

		protected DrawingState CurrentState
		{
			get
			{
				return this.drawingState;
			}
			set
			{
				this.drawingState = value;
			}
		}

		/// <summary>
		/// The collection of cursors for the desktop tool.
		/// </summary>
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
		public override bool ElementCreationTool
		{
			get
			{
				return true;
			}
		}

		protected Point[] Points
		{
			get
			{
				return this.points;
			}
		}

		/// <summary>
		/// The virtual point flags for the tool.
		/// </summary>
		public override DesktopVirtualPointFlags VirtualPointFlags
		{
			get
			{
				return DesktopVirtualPointFlags.DefaultForAreaTools;
			}
		}

		#endregion

		#endregion
		#region Drawing State enumeration

		/// <summary>
		/// Drawing State enumeration
		/// </summary>
		protected enum DrawingState
		{ 
			/// <summary>
			/// Not Drawing
			/// </summary>
			NotDrawing,
			/// <summary>
			/// Drawing the Bounding Rectangle
			/// </summary>
			DrawingBounds
		}

		#endregion
	}

	#endregion
}
