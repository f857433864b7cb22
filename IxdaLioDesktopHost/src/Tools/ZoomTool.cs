/*
 * Zooms the page view from mouse clicks, drags, wheel turns and Ctrl key shortcuts. OnMouseDown
 * anchors both entries of points at the cursor. OnMouseMove drags the second corner. OnMouseUp
 * then either starts a click timer or zooms to the dragged box. timer_Tick turns an unanswered
 * single click into a 2x or 0.5x zoom, and OnDoubleClick cancels that timer and fits the element
 * under the cursor or the whole page. Handlers return this while a gesture is in progress;
 * otherwise they call Revoke, which resets all shared state, and return null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;

namespace IxdaLio.DesktopHost.Tools {
	#region ZoomTool class
	[Description("Zoom Tool class")]
	public class ZoomTool : DesktopTool {
		#region Constructor
		[Description("Constructor.")]
		public ZoomTool() {
			// Starts on cursor index 0; OnKeyDown sets index 1 while Alt is held and OnKeyUp
			// restores 0 once Alt is released.
			this.CursorIndex = 0;
		}
		#endregion

		#region Interactive Operations
		[Description("Draws the interactive drawing onto a graphics object.")]
		public override void Draw(Graphics graphics) {
			if (this.SelectingBoundsBox) {
				// Width and height go negative when dragging up or left, for example points
				// (50,40) and (20,10) give -30 by -30, so the rectangle is normalized before
				// drawing.
				Rectangle pointBounds = new Rectangle(this.points[0].X, this.points[0].Y, this.points[1].X - this.points[0].X, this.points[1].Y - this.points[0].Y);
				graphics.DrawRectangle(Pens.Black, DesktopToolHelper.NormalizeRectangle(pointBounds));
			}
		}
		#endregion

		#region Mouse and Keyboard Event Handling
		#region Common
		[Description("Handles the double-click event for the editor.")]
		public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button) {
			this.waitingForNextMouseEvent = false;
			// A double-click that did not follow a mouse down in this tool has nothing to act on.
			if (!this.SelectingBoundsBox) {
				this.Revoke(true);
				return null;
			}
			// Cancels the pending single-click timer so its tick does not also double the zoom
			// level after this double-click.
			if (this.clickTimer != null) {
				this.clickTimer.Tick -= this.timer_Tick;
				this.clickTimer.Stop();
				this.clickTimer = null;
			}
			Element targetElement = Viewer.GetTargetElement(this.GetPagePoint(mouse));
			if (targetElement != null) {
				// Fits the clicked element with a 15 percent margin on every side.
				PageFunctionality.ZoomToElements(new SimpleElementCollection(targetElement), new Margins2DExtended(new UnitPercentage(15), new UnitPercentage(15), new UnitPercentage(15), new UnitPercentage(15)));
			}
			else {
				// The start and end events are always paired; finally passes !actionSucceeded, so
				// an exception in SetRenderSize ends the action as failed.
				ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Zoom to Page", "Zooms to the whole page");
				bool actionSucceeded = false;
				try {
					this.Viewer.Page.PageView.SetRenderSize(this.Viewer.Page.PageView.RenderSize, PageZoomOption.EntirePage);
					actionSucceeded = true;
				}
				finally {
					ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, !actionSucceeded);
				}
			}
			this.Revoke(true);
			return null;
		}
		[Description("Handles the key down event for the editor.")]
		public override IDesktopTool OnKeyDown(KeyEventArgs keys) {
			// If this is in progress, the Escape key should cancel.
			if (this.SelectingBoundsBox) {
				if (keys.KeyCode == Keys.Escape) {
					this.Revoke(true);
					return null;
				}
				else {
					return this;
				}
			}
			if ((keys.Modifiers & Keys.Alt) == Keys.Alt) {
				this.CursorIndex = 1;
			}
			// This is a quick zoom feature
			if (keys.Modifiers == Keys.Control) {
				Rectangle2D newBounds;
				switch (keys.KeyCode) {
					case Keys.Add:
					case Keys.Oemplus:
						newBounds = this.Viewer.Page.PageView.ViewRectangle;
						newBounds = Rectangle2D.FromCenter(newBounds.Center, new Size2D(newBounds.Width * 0.6d, newBounds.Height * 0.6d));
						this.ZoomToBounds(newBounds);
						break;
					case Keys.Subtract:
					case Keys.OemMinus:
						newBounds = this.Viewer.Page.PageView.ViewRectangle;
						newBounds = Rectangle2D.FromCenter(newBounds.Center, new Size2D(newBounds.Width / 0.6d, newBounds.Height / 0.6d));
						this.ZoomToBounds(newBounds);
						break;
				}
			}
			// Outside a box selection every key, including a lone Alt or an unhandled Ctrl
			// combination, ends the tool.
			this.Revoke(true);
			return null;
		}
		[Description("Handles the key press event for the editor.")]
		public override IDesktopTool OnKeyPress(KeyPressEventArgs keys) {
			if (!this.SelectingBoundsBox) {
				return null;
			}
			return this;
		}
		[Description("Handles the key up event for the editor.")]
		public override IDesktopTool OnKeyUp(KeyEventArgs keys) {
			if (!this.SelectingBoundsBox) {
				return null;
			}
			// Alt released during a drag returns to cursor index 0.
			if ((keys.Modifiers & Keys.Alt) == 0) {
				this.CursorIndex = 0;
			}
			return this;
		}
		[Description("Handles the mouse down event for the editor.")]
		public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button) {
			// Records the element under the press point, marks the press as a possible click, and
			// cancels any earlier click timer so that a second press does not fire the earlier
			// single-click zoom.
			this.clickedElement = this.Viewer.GetTargetElement(this.GetPagePoint(mouse));
			this.waitingForNextMouseEvent = true;
			this.selectingBoundsBox = true;
			if (this.clickTimer != null) {
				this.clickTimer.Tick -= this.timer_Tick;
				this.clickTimer.Stop();
				this.clickTimer = null;
			}
			this.points[0] = mouse;
			this.points[1] = mouse;
			return this;
		}
		[Description("Handles the mouse move event for the editor.")]
		public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button) {
			// Once the drag is over, the tool ends unless a click timer is still pending. While
			// the timer is pending, moves keep updating points[1], which timer_Tick later uses as
			// a corner of its area.
			if (!this.SelectingBoundsBox && this.clickTimer == null) {
				this.Revoke(true);
				return null;
			}
			// A mouse move has been detected and we've been waiting for the next mouse event
			if (this.WaitingForNextMouseEvent && mouse != this.points[0]) this.waitingForNextMouseEvent = false;
			this.points[1] = mouse;
			return this;
		}
		[Description("Handles the mouse up event for the editor.")]
		public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button) {
			if (!this.SelectingBoundsBox) {
				this.Revoke(true);
				return null;
			}
			// Mouse up always ends the box selection; the code below separates a click from a
			// drag.
			this.selectingBoundsBox = false;
			// If this is the the first mouse up event and we're waiting for a next mouse event, this has
			// to be a click, so set up a timer to see if we click again (double-click)
			if (this.WaitingForNextMouseEvent) {
				this.waitingForNextMouseEvent = false;
				this.clickedElement = null;
				// If a timer was active reset and stop it
				if (this.clickTimer != null) {
					this.clickTimer.Tick -= this.timer_Tick;
					this.clickTimer.Stop();
					this.clickTimer = null;
				}
				// Only left and right clicks start the timer, and timer_Tick zooms only for the
				// left button. The interval is the system double-click time plus 50 ms, so a real
				// double-click arrives before the tick.
				if (button == MouseButtons.Left || button == MouseButtons.Right) {
					this.clickButton = button;
					// Create the new timer with the interval equal to the doubleclick timeout + 50
					this.clickTimer = new Timer();
					this.clickTimer.Tick += this.timer_Tick;
					this.clickTimer.Interval = SystemInformation.DoubleClickTime + 50;
					this.clickTimer.Start();
				}
				return this;
			}
			// A drag counts only if each axis moved more than 2 pixels and the two together more
			// than 5. For example, (10,10) to (13,13) qualifies, but (10,10) to (13,12) does not.
			if (points[0] != points[1] && Math.Abs(points[0].X - points[1].X) > 2 && Math.Abs(points[0].Y - points[1].Y) > 2 && Math.Abs(points[0].X - points[1].X) + Math.Abs(points[0].Y - points[1].Y) > 5) {
				int left = points[0].X;
				if (left > points[1].X) left = points[1].X;
				int top = points[0].Y;
				if (top > points[1].Y) top = points[1].Y;
				int right = points[1].X;
				if (right < points[0].X) right = points[0].X;
				int bottom = points[1].Y;
				if (bottom < points[0].Y) bottom = points[0].Y;
				// The min/max corners are converted from control pixels to page units using the
				// viewer DPI, then into page coordinates.
				Rectangle2D area = Viewer.ControlToPage(Rectangle2D.FromLTRB(UnitPixel.FromPixel(left, Viewer.DpiX, Viewer.Page.PageUnitType), UnitPixel.FromPixel(top, Viewer.DpiY, Viewer.Page.PageUnitType), UnitPixel.FromPixel(right, Viewer.DpiX, Viewer.Page.PageUnitType), UnitPixel.FromPixel(bottom, Viewer.DpiY, Viewer.Page.PageUnitType)));
				// Alt key is pressed - zoom to selection
				if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt) {
					// Alt-drag zooms out. Each factor is the pad area size over the selection
					// size, and an empty dimension counts as 1. For example, with factors 2 and
					// 2.5, a zoom level of 200 becomes 200 / 2 = 100, centered on the selection.
					double widthFactor = area.Width.IsEmpty ? 1 : this.Viewer.Page.PageView.PadAreaRectangle.Width.Inch / area.Width.Inch;
					double heightFactor = area.Height.IsEmpty ? 1 : this.Viewer.Page.PageView.PadAreaRectangle.Height.Inch / area.Height.Inch;
					this.Viewer.Page.PageView.SetZoomLevel((ZoomLevel)((double)this.Viewer.Page.ZoomLevel / Math.Min(widthFactor, heightFactor)), area.Center, true);
				}
				// Regular operation
				else {
					this.ZoomToBounds(area);
				}
			}
			this.Revoke(true);
			return null;
		}
		[Description("Handles the mouse wheel event for the editor.")]
		public override IDesktopTool OnMouseWheel(Point mouse, int delta) {
			// The wheel is ignored during a drag, and the tool stays active.
			if (this.SelectingBoundsBox) {
				return this;
			}
			// A positive delta shrinks the view to 80 percent, a 1.25x zoom in, and a negative
			// delta enlarges it; a zero delta only revokes the tool.
			if (delta > 0) {
				Rectangle2D newBounds = Viewer.Page.PageView.ViewRectangle;
				newBounds = Rectangle2D.FromCenter(newBounds.Center, new Size2D(newBounds.Width * 0.8d, newBounds.Height * 0.8d));
				this.ZoomToBounds(newBounds);
			}
			else if (delta < 0) {
				Rectangle2D newBounds = Viewer.Page.PageView.ViewRectangle;
				newBounds = Rectangle2D.FromCenter(newBounds.Center, new Size2D(newBounds.Width / 0.8d, newBounds.Height / 0.8d));
				this.ZoomToBounds(newBounds);
			}
			this.Revoke(true);
			return null;
		}
		#endregion

		#region Revoke
		[Description("Revokes the tool from the page viewer prematurely.")]
		public override void Revoke(bool cancel) {
			// Resets every gesture field; the cancel argument is not consulted.
			this.waitingForNextMouseEvent = false;
			this.clickedElement = null;
			this.selectingBoundsBox = false;
			this.clickButton = MouseButtons.None;
			if (this.clickTimer != null) {
				this.clickTimer.Tick -= this.timer_Tick;
				this.clickTimer.Stop();
				this.clickTimer = null;
			}
			// Clear point array
			this.points[0] = Point.Empty;
			this.points[1] = Point.Empty;
		}
		#endregion

		#region Event Handler
		[Description("Handles the timer Tick event.")]
		private void timer_Tick(object sender, EventArgs e) {
			// Stop the timer and kill the reference to it
			if (this.clickTimer != null) {
				// The timer fires at most once: it is detached and cleared before zooming.
				this.clickTimer.Tick -= this.timer_Tick;
				this.clickTimer.Stop();
				this.clickTimer = null;
				// Determine the new bounds to zoom to based on the new zoom level
				Rectangle2D area = Rectangle2D.NormalizeRectangle(Viewer.ControlToPage(Rectangle2D.FromLTRB(UnitPixel.FromPixel(points[0].X, Viewer.DpiX, Viewer.Page.PageUnitType), UnitPixel.FromPixel(points[0].Y, Viewer.DpiY, Viewer.Page.PageUnitType), UnitPixel.FromPixel(points[1].X, Viewer.DpiX, Viewer.Page.PageUnitType), UnitPixel.FromPixel(points[1].Y, Viewer.DpiY, Viewer.Page.PageUnitType))));
				try {
					if (this.clickButton == MouseButtons.Left) {
						// Modifier keys are read when the tick fires, not when the click happened.
						// Plain left click doubles the zoom level and Alt+left halves it.
						if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt) {
							this.Viewer.Page.PageView.SetZoomLevel((ZoomLevel)((double)this.Viewer.Page.ZoomLevel * 0.5d), area.Center, true);
						}
						else {
							this.Viewer.Page.PageView.SetZoomLevel((ZoomLevel)((double)this.Viewer.Page.ZoomLevel * 2d), area.Center, true);
						}
					}
				}
				catch (ArgumentOutOfRangeException) {
					if (this.clickButton == MouseButtons.Left) {
						if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt) {
							this.Viewer.Page.PageView.SetZoomLevel(new ZoomLevel(0.1d), area.Center, true);
						}
						else {
							this.Viewer.Page.PageView.SetZoomLevel(new ZoomLevel(10000d), area.Center, true);
						}
					}
				}
			}
		}
		#endregion
		#endregion

		#region Helper methods
		[Description("Zooms to the given bounds rectangle.")]
		protected void ZoomToBounds(Rectangle2D bounds) {
			// A zero height or width is replaced by the viewer's hint area size in page units, so
			// the bounds always have a size to fit.
			if (bounds.Height.IsEmpty) bounds.Height = this.Viewer.ControlToPage(this.Viewer.HintAreaSize).Height;
			if (bounds.Width.IsEmpty) bounds.Width = this.Viewer.ControlToPage(this.Viewer.HintAreaSize).Width;
			bool hasDocument = false;
			bool wasDirty = false;
			// Zooming is kept out of the action history and off the dirty flag. finally restores
			// IsDirty even when the zoom throws, and sets RecordingActions back to true regardless
			// of its earlier value.
			if (this.Owner.Document != null) {
				hasDocument = true;
				this.Owner.Document.RecordingActions = false;
				wasDirty = this.Owner.Document.IsDirty;
			}
			try {
				PageFunctionality.ZoomToBounds(this.Viewer.Page, bounds);
				// Rounds the resulting zoom level up to a whole number, for example 137.2 becomes
				// 138.
				ZoomLevel newZoomLevel = new ZoomLevel(Math.Ceiling((double)this.Viewer.Page.ZoomLevel));
				this.Viewer.Page.ZoomLevel = newZoomLevel;
			}
			finally {
				if (hasDocument) {
					this.Owner.Document.IsDirty = wasDirty;
					this.Owner.Document.RecordingActions = true;
				}
			}
		}
		#endregion

		#region Static fields
		/// <summary>
		/// Shared by all instances and loaded from resources located through the DesktopHost type;
		/// index 0 is the zoom-in cursor and index 1 the zoom-out cursor.
		/// </summary>
		[Description("Cursors that will be used by this tool.")]
		private static Cursor[] cursors = new Cursor[] {
													new Cursor(typeof(DesktopHost), "Cursors.ZoomIn.cur"),
													new Cursor(typeof(DesktopHost), "Cursors.ZoomOut.cur"),
												};
		#endregion

		#region Public Properties
		[Description("The bounding Rectangle for the tool's interactive drawing region.")]
		public override Rectangle BoundingRectangle {
			get {
				// Adds one pixel to each side when non-empty, because DrawRectangle with a
				// one-pixel pen covers one pixel past the width and height.
				Rectangle rect = DesktopToolHelper.NormalizeRectangle(new Rectangle(this.points[0].X, this.points[0].Y, this.points[1].X - this.points[0].X, this.points[1].Y - this.points[0].Y));
				if (!rect.Size.IsEmpty) {
					rect.Width++;
					rect.Height++;
				}
				return rect;
			}
		}
		protected Element ClickedElement {
			get {
				return this.clickedElement;
			}
		}
		[Description("The collection of cursors for the desktop tool.")]
		protected override Cursor[] Cursors {
			get {
				return ZoomTool.cursors;
			}
		}
		[Description("The notification flags for the tool.")]
		public override DesktopNotificationFlags NotificationFlags {
			get {
				// Mouse wheel is the only notification this tool requests.
				return DesktopNotificationFlags.NotifyMouseWheel;
			}
		}
		protected Point[] Points {
			get {
				return this.points;
			}
		}
		protected bool SelectingBoundsBox {
			get {
				return this.selectingBoundsBox;
			}
		}
		[Description("The virtual point flags for the tool.")]
		public override DesktopVirtualPointFlags VirtualPointFlags {
			get {
				return DesktopVirtualPointFlags.NoVirtualPoints;
			}
		}
		protected bool WaitingForNextMouseEvent {
			get {
				return this.waitingForNextMouseEvent;
			}
		}
		#endregion

		#region State fields
		[Description("The mouse button that was clicked.")]
		private MouseButtons clickButton;
		[Description("Reference to the element that has been underneath the mouse cursor when mouse left button was pressed down.")]
		private Element clickedElement;
		[Description("The click timer to handle click vs double-click.")]
		private Timer clickTimer;
		[Description("Flag that specifies that mouse was pressed and the tool is selecting a bounding box.")]
		private bool selectingBoundsBox;
		[Description("Flag that specifies that mouse was pressed and the tool is waiting for it to be moved or released.")]
		private bool waitingForNextMouseEvent;
		#endregion

		#region Private fields
		[Description("Points for the zoom bounding rect.")]
		private Point[] points = new Point[2];
		#endregion
	}
	#endregion
}
