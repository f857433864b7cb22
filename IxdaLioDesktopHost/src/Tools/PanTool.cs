using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;

namespace IxdaLio.DesktopHost.Tools
{
	#region PanTool class

	/// <summary>
	/// Pan Tool class
	/// </summary>
	public class PanTool : DesktopTool
	{
		#region Private Variables

		/// <summary>
		/// Cursors that will be used by this tool.
		/// </summary>
		private static Cursor[] cursors = new Cursor[] { new Cursor(typeof(DesktopHost), "Cursors.Hand.cur"),
													new Cursor(typeof(DesktopHost), "Cursors.Move.cur") };

		/// <summary>
		/// The interactive pan flag for the tool.
		/// </summary>
		private bool interactivePan = false;

		/// <summary>
		/// The original location for the interactive pan.
		/// </summary>
		private Point2D originalLocation = Point2D.Empty;

		/// <summary>
		/// Points for the pan points.
		/// </summary>
		private Point[] points = new Point[2];

		#endregion
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public PanTool()
		{
			// Index 0 is the hand cursor shown while idle; mouse down switches to index 1 for the
			// duration of a drag.
			this.CursorIndex = 0;
		}

		#endregion
		#region Base Class Overrides

		#region Draw Overrides

		/// <summary>
		/// Draws the interactive drawing onto a graphics object.
		/// </summary>
		public override void Draw(Graphics graphics)
		{
		}

		#endregion

		#region DesktopTool Overrides

		/// <summary>
		/// Handles the double-click event for the editor.
		/// </summary>
		public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
		{
			// Double-click only acts while a drag is in progress, which happens when the button
			// pressed by the double-click has raised OnMouseDown first.
			if (!this.InteractivePan) return null;
			// An element under the pointer is centred on its own bounds; otherwise the clicked
			// point itself is centred in the view.
			Element element = this.Viewer.GetTargetElement(this.GetPagePoint(mouse));
			if (element != null)
				PageFunctionality.ScrollToPoint(this.Owner.PageViewer.Page, element.Bounds.Center, ContentAlignment.MiddleCenter);
			else PageFunctionality.ScrollToPoint(this.Owner.PageViewer.Page, this.GetWorldPoint(new Point(mouse.X, mouse.Y)), ContentAlignment.MiddleCenter);
			return this;
		}

		/// <summary>
		/// Handles the key down event for the editor.
		/// </summary>
		public override IDesktopTool OnKeyDown(KeyEventArgs keys)
		{
			// While dragging, keys are swallowed so keyboard scrolling cannot fight the drag; only
			// Escape ends the drag.
			if (this.InteractivePan)
			{
				if (keys.KeyCode == Keys.Escape)
				{
					this.Revoke(true);
					return null;
				}
				return this;
			}
			MeasurementUnitType xunit = this.Owner.PageViewer.Page.PageView.ViewRectangle.X.UnitType;
			MeasurementUnitType yunit = this.Owner.PageViewer.Page.PageView.ViewRectangle.Y.UnitType;
			// A zero-pixel step converted to page units keeps the other axis still while one axis
			// scrolls.
			MeasurementUnit xrinc = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(0, xunit));
			MeasurementUnit yrinc = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(0, yunit));
			// The base step is 64 control pixels expressed in page units, so it scrolls the same
			// screen distance at any zoom.
			MeasurementUnit bxrinc = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(64, xunit));
			MeasurementUnit byrinc = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(64, yunit));
			switch (keys.KeyCode)
			{
				// Space falls through to Down and scrolls down by the same amounts.
				case Keys.Space:
				case Keys.Down:
					// Shift takes priority when both Shift and Control are held. Any other
					// modifier alone, such as Alt, matches neither branch and scrolls nothing.
					if (keys.Modifiers != 0)
					{
						if ((keys.Modifiers & Keys.Shift) == Keys.Shift)
						{
							// With the 64-pixel base step, Shift moves 128 pixels and Control
							// moves 8 pixels.
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, byrinc * 2));
						}
						else if ((keys.Modifiers & Keys.Control) == Keys.Control)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, byrinc / 8));
						}
					}
					else PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, byrinc));
					break;
				case Keys.Prior:
					if (keys.Modifiers == 0)
					{
						// Page Up and Page Down move eight base steps, which is 512 control
						// pixels.
						PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, -byrinc * 8));
					}
					break;
				case Keys.Next:
					if (keys.Modifiers == 0)
					{
						PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, byrinc * 8));
					}
					break;
				case Keys.End:
					if (keys.Modifiers == 0)
					{
						// End aligns the page's bottom-right corner, plus a margin of half a step
						// (32 pixels), to the bottom-right of the view.
						PageFunctionality.ScrollToPoint(this.Owner.PageViewer.Page, 
							new Point2D(this.Owner.PageViewer.Page.DisplayRectangle.Right + bxrinc / 2, this.Owner.PageViewer.Page.DisplayRectangle.Bottom + byrinc / 2), ContentAlignment.BottomRight);
					}
					break;
				case Keys.Home:
					if (keys.Modifiers == 0)
					{
						// Home leaves a 32-pixel margin above and to the left of the page's
						// top-left corner.
						PageFunctionality.ScrollToPoint(this.Owner.PageViewer.Page,
							new Point2D(this.Owner.PageViewer.Page.DisplayRectangle.Left - bxrinc / 2, this.Owner.PageViewer.Page.DisplayRectangle.Top - byrinc / 2), ContentAlignment.TopLeft);
					}
					break;
				case Keys.Left:
					if (keys.Modifiers != 0)
					{
						if ((keys.Modifiers & Keys.Shift) == Keys.Shift)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(-bxrinc * 2, yrinc));
						}
						else if ((keys.Modifiers & Keys.Control) == Keys.Control)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(-bxrinc / 8, yrinc));
						}
					}
					else PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(-bxrinc, yrinc));
					break;
				case Keys.Up:
					if (keys.Modifiers != 0)
					{
						if ((keys.Modifiers & Keys.Shift) == Keys.Shift)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, -byrinc * 2));
						}
						else if ((keys.Modifiers & Keys.Control) == Keys.Control)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, -byrinc / 8));
						}
					}
					else PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, -byrinc));
					break;
				case Keys.Right:
					if (keys.Modifiers != 0)
					{
						if ((keys.Modifiers & Keys.Shift) == Keys.Shift)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(bxrinc * 2, yrinc));
						}
						else if ((keys.Modifiers & Keys.Control) == Keys.Control)
						{
							PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(bxrinc / 8, yrinc));
						}
					}
					else PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(bxrinc, yrinc));
					break;
			}
			// Returning null after a keyboard scroll signals that the tool is not holding an
			// interactive session.
			return null;
		}

		/// <summary>
		/// Handles the key press event for the editor.
		/// </summary>
		public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
		{
			return this;
		}

		/// <summary>
		/// Handles the key up event for the editor.
		/// </summary>
		public override IDesktopTool OnKeyUp(KeyEventArgs keys)
		{
			return this;
		}

		/// <summary>
		/// Handles the mouse down event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
		{
			// Both points start at the press position, so the first move measures its delta from
			// there.
			this.points[0] = mouse;
			this.points[1] = mouse;
			this.CursorIndex = 1;
			this.interactivePan = true;
			// Each move scrolls from this saved view location by the total delta, not by the last
			// step, so rounding errors do not accumulate across moves.
			this.originalLocation = this.Owner.PageViewer.Page.PageView.ViewRectangle.Location;
			return this;
		}

		/// <summary>
		/// Handles the mouse move event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
		{
			if (!this.InteractivePan) return null;
			this.points[1] = mouse;
			int dx = (points[1].X - points[0].X);
			int dy = (points[1].Y - points[0].Y);
			MeasurementUnitType xunit = this.Owner.PageViewer.Page.PageView.ViewRectangle.X.UnitType;
			MeasurementUnitType yunit = this.Owner.PageViewer.Page.PageView.ViewRectangle.Y.UnitType;
			// The deltas are negated so the page content follows the pointer: dragging right
			// reveals content further to the left.
			MeasurementUnit xoffset = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(-dx, xunit));
			MeasurementUnit yoffset = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(-dy, yunit));
			PageFunctionality.ScrollFromOriginalByOffset(this.Owner.PageViewer.Page, this.originalLocation, new Point2D(xoffset, yoffset));
			// An immediate repaint keeps the view tracking the pointer during the drag rather than
			// waiting for queued paints.
			this.Owner.PageViewer.Update();
			return this;
		}

		/// <summary>
		/// Handles the mouse up event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
		{
			if (this.InteractivePan)
			{
				this.interactivePan = false;
				this.CursorIndex = 0;
			}
			return null;
		}

		/// <summary>
		/// Handles the mouse wheel event for the editor.
		/// </summary>
		public override IDesktopTool OnMouseWheel(Point mouse, int delta)
		{
			// The wheel is ignored during a drag so it cannot shift the view away from the drag's
			// saved start location.
			if (this.InteractivePan) return this;
			this.interactivePan = false;
			this.CursorIndex = 0;
			MeasurementUnitType xunit = this.Owner.PageViewer.Page.PageView.ViewRectangle.X.UnitType;
			MeasurementUnitType yunit = this.Owner.PageViewer.Page.PageView.ViewRectangle.Y.UnitType;
			MeasurementUnit xrinc = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(0, xunit));
			// Each wheel unit scrolls 0.1 pixel, so one standard notch of 120 moves 12 pixels. A
			// positive delta scrolls up.
			MeasurementUnit yrinc = this.Owner.PageViewer.ControlToPage(UnitPixel.FromPixel(0.100, yunit));
			PageFunctionality.ScrollByOffset(this.Owner.PageViewer.Page, new Point2D(xrinc, yrinc * -delta));
			return null;
		}

		/// <summary>
		/// Revokes the tool from the page viewer prematurely.
		/// </summary>
		public override void Revoke(bool cancel)
		{
			this.CursorIndex = 0;
			this.interactivePan = false;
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
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// The collection of cursors for the desktop tool.
		/// </summary>
		protected override Cursor[] Cursors
		{
			get
			{
				return PanTool.cursors;
			}
		}

		protected bool InteractivePan
		{
			get
			{
				return this.interactivePan;
			}
		}

		/// <summary>
		/// The notification flags for the tool.
		/// </summary>
		public override DesktopNotificationFlags NotificationFlags
		{
			get
			{
				// This is the only notification the tool asks for, so wheel events reach it even
				// when no drag is active.
				return DesktopNotificationFlags.NotifyMouseWheel;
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
				return DesktopVirtualPointFlags.NoVirtualPoints;
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
