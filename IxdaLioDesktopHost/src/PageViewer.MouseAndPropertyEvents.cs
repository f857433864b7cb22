using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Rendering;
using IxdaLio.DesktopHost.Tools;
using IxdaLio.Utility;

namespace IxdaLio.DesktopHost
{
	/// <summary>
	/// Provides a viewer for pages.
	/// </summary>
	public partial class PageViewer : UserControl
	{
		/// <summary>
		/// Called when the mouse leaves the control.
		/// </summary>
		/// <param name="e">An EventArgs object containing information about the event.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if(Page != null)
			{
				Point screenPoint = PointToClient(Control.MousePosition);
				MouseEventArgs me = new MouseEventArgs(Control.MouseButtons, 0, screenPoint.X, screenPoint.Y, 0);
				Point2D point = ControlToPage(new Point2D(screenPoint, DpiX, DpiY, Page.PageUnitType));
				DiagramMouseEventArgs dme = new DiagramMouseEventArgs(me, point);
				SetMouseOverElement(null, dme);
				SetMouseOverElementPoint(null, dme);
				Page.RaiseMouseLeaveEvent(dme);
				ResetVirtualMousePosition();
				RaisePropertyChangedEvent("MousePosition");
			}
		}
		/// <summary>
		/// Called when the mouse moves positions within the control.
		/// </summary>
		/// <param name="e">A MouseEventArgs object containing information about the event.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(Page == null)
			{
				base.OnMouseMove(e);
				return;
			}
			//Note: When we change the contextMenu property in MouseUp, we get an immediate MouseMove msg from windows which we need to ignore.
			Point screenPoint = this.PointToClient(Cursor.Position);
			// Handles only moves whose position matches the cursor. A mismatched position is the
			// synthetic move raised when ContextMenu is swapped in OnMouseUp, so it goes to the
			// base class alone and the tool and page never see it.
			if(e.X != screenPoint.X || e.Y != screenPoint.Y)
			{
				base.OnMouseMove(e);
				return;
			}
			Point2D point = ControlToPage(new Point2D(UnitPixel.FromPixel(e.X, DpiX, Page.PageUnitType), UnitPixel.FromPixel(e.Y, DpiY, Page.PageUnitType)));
			DiagramMouseEventArgs dme = new DiagramMouseEventArgs(e, point);
			UpdateMouseOverObjects(dme);
			UpdateVirtualGluePoints();
			UpdateVirtualMergePoints();
			UpdateVirtualMousePosition();
			if(currentTool == null && Owner.CurrentToolInfo.NotifyPageMouseEvents || currentTool != null && currentTool.NotifyPageMouseEvents)
			{
				if(MouseOverElement != null)
				{
					//Only raise the event for the top-level elements so user doesn't get swamped with events as the mouse moves over an element
					Element element = MouseOverElement;
					while(element.Container is Element) element = element.Container as Element;
					element.RaiseMouseMoveEvent(dme);
				}
				if(MouseOverElementPoint != null)
					MouseOverElementPoint.RaiseMouseMoveEvent(dme);
				Page.RaiseMouseMoveEvent(dme);
			}
			if(currentTool != null)
			{
				Rectangle toolRectangle = currentTool.BoundingRectangle;
				Point mousePosition = GetMousePositionForCurrentToolMouseEvent(e);
				// The tool returns the tool that handles the next event. A null result means it
				// finished or was cancelled, so currentTool is cleared here and the next button or
				// wheel action builds a fresh one.
				currentTool = currentTool.OnMouseMove(mousePosition, e.Button);
				if(currentTool != null)
				{
					Rectangle newToolRectangle = currentTool.BoundingRectangle;
					// An empty old rectangle means the tool drew nothing yet. Union with an empty
					// rectangle would stretch the area out to the origin, so the new rectangle is
					// used alone.
					if(!toolRectangle.Size.IsEmpty)
						toolRectangle = Rectangle.Union(toolRectangle, newToolRectangle);
					else
						toolRectangle = newToolRectangle;
				}
				else
				{
					//Must have been cancelled or completed
					UpdateMouseOverObjects(dme);
				}
				// The old and new tool areas are both repainted, so traces drawn at the previous
				// position are erased.
				if(!toolRectangle.Size.IsEmpty)
				{
					//must update toolRectangle so that GDI+ doesn't clip what's being drawn by tool
					Invalidate(toolRectangle);
					// Page can be null here because a tool or event handler may have detached the
					// page. During a bulk update the synchronous Update is skipped and the
					// invalidated area is painted later with the batch.
					if(Page == null || !Page.BulkUpdate)
						Update();
				}
			}
			if(Owner != null)
				Cursor = Owner.GetCursor(MouseOverElement, MouseOverElementPoint);
			else
				Cursor = Cursors.Arrow;
			UpdateToolTip();
			RaisePropertyChangedEvent("MousePosition");
			base.OnMouseMove (e);
		}
		/// <summary>
		/// Called when a mouse button is released over the control.
		/// </summary>
		/// <param name="e">A MouseEventArgs object containing information about the event.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			//Temporarily disable context menu so ElementEditor tool doesn't accidentally kick in if user right clicks in control
			ContextMenu contextMenu = ContextMenu;
			// ContextMenu is cleared only around base.OnMouseUp, which is where a right-click
			// would show the menu; it is restored right after, before the tool sees the click.
			ContextMenu = null;
			base.OnMouseUp(e);
			ContextMenu = contextMenu;
			if(Page != null)
			{
				Point2D point = ControlToPage(new Point2D(UnitPixel.FromPixel(e.X, DpiX, Page.PageUnitType), UnitPixel.FromPixel(e.Y, DpiY, Page.PageUnitType)));
				DiagramMouseEventArgs dme = new DiagramMouseEventArgs(e, point);
				// Mouse-up uses NotifyElementMouseEvents, not NotifyPageMouseEvents as mouse-move
				// does, so a tool can take clicks without taking moves.
				if(currentTool == null && Owner.CurrentToolInfo.NotifyElementMouseEvents || currentTool != null && currentTool.NotifyElementMouseEvents)
				{
					if(MouseOverElement != null)
					{
						//Only raise the event for the top-level elements so user doesn't get swamped with events as the mouse moves over an element
						Element element = MouseOverElement;
						while(element.Container is Element) element = element.Container as Element;
						element.RaiseMouseUpEvent(dme);
					}
					if(MouseOverElementPoint != null)
						MouseOverElementPoint.RaiseMouseUpEvent(dme);
					Page.RaiseMouseUpEvent(dme);
				}

				if(currentTool != null)
				{
					Rectangle toolRectangle = currentTool.BoundingRectangle;
					Point mousePosition = GetMousePositionForCurrentToolMouseEvent(e);
					IDesktopTool releasedTool = currentTool;
					IDesktopTool nextTool = releasedTool.OnMouseUp(mousePosition, e.Button);
					// A context menu command run during the release (Edit Text) may have put in a
					// tool of its own; only an unchanged tool takes the one the release returns.
					if(currentTool == releasedTool)
						currentTool = nextTool;
					if(currentTool != null)
					{
						Rectangle newToolRectangle = currentTool.BoundingRectangle;
						if(!toolRectangle.Size.IsEmpty)
							toolRectangle = Rectangle.Union(toolRectangle, newToolRectangle);
						else
							toolRectangle = newToolRectangle;
					}
					else
					{
						//Must have been cancelled or completed
						UpdateMouseOverObjects(dme);
					}
					if(!toolRectangle.Size.IsEmpty)
					{
						//must update toolRectangle so that GDI+ doesn't clip what's being drawn by tool
						Invalidate(toolRectangle);
						if(Page == null || !Page.BulkUpdate)
							Update();
					}
				}
			}
		}
		/// <summary>
		/// Called when the mouse wheel is moved while the PageViewer has focus.
		/// </summary>
		/// <param name="e">A MouseEventArgs object containing the information about the event.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			if(Page != null)
			{
				Point2D point = ControlToPage(new Point2D(UnitPixel.FromPixel(e.X, DpiX, Page.PageUnitType), UnitPixel.FromPixel(e.Y, DpiY, Page.PageUnitType)));
				DiagramMouseEventArgs dme = new DiagramMouseEventArgs(e, point);
				// A wheel-driven tool is built on demand if none is active, so turning the wheel
				// can start a tool with no click first. Only when the tool ignores the wheel is it
				// passed on as events and used to scroll.
				if(currentTool == null && Owner.CurrentToolInfo.UsesMouseWheelInteractively || currentTool != null && currentTool.UsesMouseWheelInteractively)
				{
					if(currentTool == null)
					{
						currentTool = Owner.CurrentToolInfo.BuildTool();
						if(currentTool != null)
							currentTool.Initialize(Owner, this);
					}
					if(currentTool != null)
					{
						Rectangle toolRectangle = currentTool.BoundingRectangle;
						Point mousePosition = GetMousePositionForCurrentToolMouseEvent(e);
						currentTool = currentTool.OnMouseWheel(mousePosition, e.Delta);
						if(currentTool != null)
						{
							Rectangle newToolRectangle = currentTool.BoundingRectangle;
							if(!toolRectangle.Size.IsEmpty)
								toolRectangle = Rectangle.Union(toolRectangle, newToolRectangle);
							else
								toolRectangle = newToolRectangle;
						}
						else
						{
							//Must have been cancelled or completed
							UpdateMouseOverObjects(dme);
						}
						if(!toolRectangle.Size.IsEmpty)
						{
							//Must update toolRectangle so that GDI+ doesn't clip what's being drawn by tool
							Invalidate(toolRectangle);
							if(Page == null || !Page.BulkUpdate)
								Update();
						}
					}
				}
				else if(currentTool == null && Owner.CurrentToolInfo.NotifyMouseWheelEvents || currentTool != null && currentTool.NotifyMouseWheelEvents)
				{
					foreach(Element element in Page.SelectedElements)
					{
						// A child of a selected container is skipped, so a selected group gets one
						// wheel event, not one per selected member.
						if(!(element.Container is Element && (element.Container as Element).Selected)) //raise events for top-level selected elements only
							element.RaiseMouseWheelEvent(dme);
					}
					Page.RaiseMouseWheelEvent(dme);

					Rectangle2D padAreaRectangle = Page.PageView.PadAreaRectangle;
					Rectangle2D viewRectangle = Page.PageView.ViewRectangle;
					ZoomLevel adjustedZoomLevel = AdjustedZoomLevel;
					// Vertical scrolling wins. The wheel scrolls horizontally only when the
					// vertical scroll bar is hidden or disabled.
					if(Owner.ShowVerticalScrollBar && Owner.VerticalScrollBar.Enabled)
					{
						// The wheel delta is used directly as a pixel distance, then converted to
						// page units at the current zoom. At 200% zoom, a delta of 120 moves the
						// view by 60 pixels' worth of page.
						MeasurementUnit delta = UnitPixel.FromPixel(Math.Abs(e.Delta), DpiY, Page.PageUnitType);
						delta = adjustedZoomLevel.ZoomedToOriginal(delta);
						if(e.Delta > 0) //scrolling up (to the top)?
						{
							MeasurementUnit remainingDelta = (viewRectangle.Top - padAreaRectangle.Top);
							// The step is clamped so the view never leaves the pad area. If only
							// 10 units remain above the view, a 25-unit step moves just 10, and at
							// the edge it moves 0.
							if(delta > remainingDelta)
								delta = remainingDelta;
							viewRectangle.Offset(new Point2D(MeasurementUnit.Empty, -delta));
						}
						else //scrolling down (to the bottom)
						{
							MeasurementUnit remainingDelta = (padAreaRectangle.Bottom - viewRectangle.Bottom);
							if(delta > remainingDelta)
								delta = remainingDelta;
							viewRectangle.Offset(new Point2D(MeasurementUnit.Empty, delta));
						}
					}
					else if(Owner.ShowHorizontalScrollBar && Owner.HorizontalScrollBar.Enabled)
					{
						MeasurementUnit delta = UnitPixel.FromPixel(Math.Abs(e.Delta), DpiX, Page.PageUnitType);
						delta = adjustedZoomLevel.ZoomedToOriginal(delta);
						if(e.Delta > 0) //scrolling left (to the left)?
						{
							MeasurementUnit remainingDelta = (viewRectangle.Left - padAreaRectangle.Left);
							if(delta > remainingDelta)
								delta = remainingDelta;
							viewRectangle.Offset(new Point2D(-delta, MeasurementUnit.Empty));
						}
						else //scrolling right (to the right)
						{
							MeasurementUnit remainingDelta = (padAreaRectangle.Right - viewRectangle.Right);
							if(delta > remainingDelta)
								delta = remainingDelta;
							viewRectangle.Offset(new Point2D(delta, MeasurementUnit.Empty));
						}
					}
					// The view rectangle is always written back, even if the step was clamped to
					// zero or no scroll bar was usable.
					Page.PageView.SetViewRectangle(viewRectangle, true);
				}
			}
		}
		/// <summary>
		/// Called when a property on the Diagram is changed.  Updates any properties on the PageViewer tied to the Diagram event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">A PropertyChangedEventArgs object containing the information about the event.</param>
		protected virtual void OnOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "CurrentTool":
					// Switching tools drops any half-finished tool and its virtual glue and merge
					// points, so a new tool does not start with the old one's state.
					RevokeCurrentTool(false);
					StartVirtualGluePoint = null;
					EndVirtualGluePoint = null;
					StartVirtualMergePoint = null;
					EndVirtualMergePoint = null;
					// An element built by a tool is selected only once control returns to the
					// default tool. An element that has already been removed (no Container) is not
					// selected, but the reference is still cleared.
					if(Owner.CurrentTool == Owner.DefaultTool && LastBuiltElement != null)
					{
						//auto-select last built element if using default tool
						if(LastBuiltElement.Container != null)
							LastBuiltElement.Selected = true;
						LastBuiltElement = null;
					}
					Cursor = Owner.GetCursor(MouseOverElement, MouseOverElementPoint);
				break;
				case "ShowRulers":
					if(Page != null)
					{
						// Rulers take space from the view, so under a zoom option the pad area and
						// zoom are recomputed. With zoom off, the page bounding rectangle is
						// recalculated instead.
						if(Page.ZoomOption != PageZoomOption.Off)
						{
							NormalizePadArea();
							AdjustZoomLevel();
						}
						else
							Page.UpdatePageBoundingRectangle(Page.CalculatePageBoundingRectangle(), CombineMode.Replace);
						Page.Invalidate();
					}
				break;
				case "ShowGrid":
				case "ShowGuides":
					if(Page != null)
						Page.Invalidate();
				break;
			}
		}
		/// <summary>
		/// Called when the Elements collection on the Page is modified.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">A CollectionChangeEventArgs object containing the event info</param>
		/// <remarks>
		/// Depending upon the visibility and container of the affected Element, it is added to or removed from the page's list of visible Elements.
		/// </remarks>
		protected virtual void OnPageElementsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			//Ignore collection events if disposing
			if(Page != null && Page.Disposing)
				return;

			Element element = e.Element as Element;
			// LastBuiltElement is set only while a tool is active. Any other change made with no
			// tool active clears it, so auto-selection applies only to the element a tool just
			// built.
			if(e.Action == System.ComponentModel.CollectionChangeAction.Add && currentTool != null)
				LastBuiltElement = element;
			else if(currentTool == null)
				LastBuiltElement = null;
			switch(e.Action)
			{
				case CollectionChangeAction.Add:
					// Incremental updates happen only while the list is still valid and only for
					// direct page children. Nested elements are skipped.
					if(!NeedUpdateVisibleElements && !VisibleElements.Contains(element) && element.Visible && element.Container == Page)
					{
						//since the page is not holding onto bounding rect, adding an element can only add to visible region
						int pageIndex = Page.Elements.IndexOf(element);
						// The fast paths cover inserting at the bottom, inserting at the top, or a
						// list that held every other page element (so page index equals list
						// index). In any other case the index cannot be mapped and a full rebuild
						// is flagged.
						if(pageIndex == 0)
						{
							//element z-order between background and the first element in current visible area
							VisibleElements.Insert(0, element);
						}
						else if(pageIndex == Page.Elements.Count - 1)
						{
							//element z-order is topmost
							VisibleElements.Add(element);
						}
						else if(VisibleElements.Count == Page.Elements.Count - 1)
						{
							//element z-order is within current range of elements
							VisibleElements.Insert(pageIndex, element);
						}
						else
						{
							//do full refresh
							NeedUpdateVisibleElements = true;
						}
					}
					break;
				case CollectionChangeAction.Remove:
					if(!NeedUpdateVisibleElements && VisibleElements.Contains(element))
					{
						//since the page is not holding onto bounding rect, removing an element can only remove from visible region
						VisibleElements.Remove(element);
					}
					bool toolTipNeedsUpdating = false;
					if(MouseOverElement == element)
					{
						// The backing fields are cleared directly so that no mouse-over change
						// logic runs for an element that is already gone.
						mouseOverElement = null;
						mouseOverElementPoint = null;
						toolTipNeedsUpdating = true;
					}
					// Also covers a hovered point whose owner is the removed element while the
					// element itself was not the hovered element.
					if(MouseOverElementPoint != null && MouseOverElementPoint.Owner == element)
					{
						mouseOverElementPoint = null;
						toolTipNeedsUpdating = true;
					}
					if(toolTipNeedsUpdating)
						UpdateToolTip();
					break;
				case CollectionChangeAction.Refresh:
					// A Refresh with a null element is skipped here, because
					// OnPageElementsCollectionChanging has already flagged a full rebuild.
					if(element != null && !NeedUpdateVisibleElements && element.Container == Page)
					{
						if(element.Visible && !VisibleElements.Contains(element))
						{
							int pageIndex = Page.Elements.IndexOf(element);
							if(pageIndex == 0)
							{
								//element z-order between background and the first element in current visible area
								VisibleElements.Insert(0, element);
							}
							else if(pageIndex == Page.Elements.Count - 1)
							{
								//element z-order is topmost
								VisibleElements.Add(element);
							}
							else if(VisibleElements.Count == Page.Elements.Count - 1)
							{
								//element z-order is within current range of elements
								VisibleElements.Insert(pageIndex, element);
							}
							else
							{
								//do full refresh
								NeedUpdateVisibleElements = true;
							}
						}
						else if(!element.Visible && VisibleElements.Contains(element))
						{
							//since the page is not holding onto bounding rect, hiding an element can only remove from visible region
							VisibleElements.Remove(element);
						}
					}
					break;
				default:
					// Any action other than Add, Remove or Refresh throws rather than leaving the
					// visible list possibly out of date.
					throw new NotSupportedException(string.Format("Support for CollectionChangeAction.{0} is not implemented", e.Action.ToString()));
			}
		}
		/// <summary>
		/// Called when the Elements collection on the Page is modifying.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">A CollectionChangeEventArgs object containing the event info</param>
		/// <remarks>
		/// If the refresh is called with a null element, the visible BaseObjectCollection will be updated automatically the next time the layout is modified.
		/// </remarks>
		protected virtual void OnPageElementsCollectionChanging(object sender, CollectionChangeEventArgs e)
		{
			//Ignore collection events if disposing
			if(Page != null && Page.Disposing)
				return;

			// Flagged in the Changing phase so the visible list is marked stale before the bulk
			// refresh is applied.
			if(e.Action == System.ComponentModel.CollectionChangeAction.Refresh && e.Element == null)
				NeedUpdateVisibleElements = true;
		}
		/// <summary>
		/// Called when the Layers collection on the Diagram is added, modified, or removed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">A CollectionChangeEventArgs that contains the event data.</param>
		/// <remarks>
		/// Calls RedrawContents(false).
		/// </remarks>
		protected virtual void OnPageLayersCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			//Ignore collection events if disposing
			if(Page != null && Page.Disposing)
				return;

			if(!NeedUpdateVisibleElements)
			{
				Layer layer = null;
				switch(e.Action)
				{
					case CollectionChangeAction.Add:
						layer = e.Element as Layer;
						// Adding or removing an empty layer leaves the visible list unchanged. A
						// Refresh with a null layer always forces a rebuild.
						if(layer.Elements.Count > 0)
							NeedUpdateVisibleElements = true;
						break;
					case CollectionChangeAction.Remove:
						layer = e.Element as Layer;
						if(layer.Elements.Count > 0)
							NeedUpdateVisibleElements = true;
						break;
					case CollectionChangeAction.Refresh:
						layer = e.Element as Layer;
						if(layer == null || layer.Elements.Count > 0)
							NeedUpdateVisibleElements = true;
						break;
					default:
						throw new NotSupportedException(string.Format("Support for CollectionChangeAction.{0} is not implemented", e.Action.ToString()));
				}
			}
			// Redrawing runs for every layer change, even when no rebuild was flagged.
			RedrawContents(false);
		}
		/// <summary>
		/// Called when a property on the Page is changed. 
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			//Ignore collection events if disposing
			if(Page != null && Page.Disposing)
				return;

			// Element and selection changes are handled by the collection handlers and are skipped
			// here.
			if(e.PropertyName != "Elements" && e.PropertyName != "SelectedElements")
			{
				bool contentsChanged = false;
				bool contentsResized = false;
				bool clipBoundsChanged = false;
				bool rulersChanged = false;
				bool normalizePadArea = false;
				bool sizerRuling = false;
				switch(e.PropertyName)
				{
					case "HorizontalRuler":
					case "VerticalRuler":
						sizerRuling = true;
						rulersChanged = true;
						contentsResized = true;
						clipBoundsChanged = true;
						if(Page.ZoomOption != PageZoomOption.Off)
							normalizePadArea = true;
						break;
					case "PageSize":
					case "Border":
					case "ShadowOffset":
						contentsResized = true;
						contentsChanged = true;
						clipBoundsChanged = true;
						if(Page.ZoomOption != PageZoomOption.Off)
							normalizePadArea = true;
						break;
					case "HorizontalGrid":
					case "VerticalGrid":
					case "Background":
						contentsChanged = true;
						clipBoundsChanged = true;
						break;
					case "CoordinateSystem":
						contentsResized = true;
						break;
				}
				if(sizerRuling)
					RaisePropertyChangedEvent("MousePosition");
				// The order matters: the pad area is normalized before the zoom is adjusted, so
				// the zoom is computed from the normalized area.
				if(normalizePadArea)
					NormalizePadArea();
				if(rulersChanged)
					AdjustZoomLevel();
				if(contentsChanged)
					redrawPageBackground = true;
				// A full client-area clip is set, so the next paint redraws everything rather than
				// only the invalidated region.
				if(clipBoundsChanged)
					contentsClipBounds = ClientRectangle;
				if(contentsResized)
				{
					// A resize or coordinate change makes both ruler images stale, and they are
					// disposed to free their GDI handles. Setting them to null marks them for
					// regeneration.
					if(imageHorzRuler != null)
					{
						imageHorzRuler.Dispose();
						imageHorzRuler = null;
					}
					if(imageVertRuler != null)
					{
						imageVertRuler.Dispose();
						imageVertRuler = null;
					}
				}
				if(e.PropertyName == "BulkUpdate")
				{
					// Repaints once when a bulk update ends, covering updates that were deferred
					// during it.
					if(!Page.BulkUpdate)
						Invalidate();
				}
			}
		}
		/// <summary>
		/// Called when a property on the Diagram's DiagramView object has changed.  Handles discarding cached images, normalizing the pad area rectangle, etc.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments</param>
		protected virtual void OnPageViewPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			//Ignore collection events if disposing
			if(Page != null && Page.Disposing)
				return;

			switch(e.PropertyName)
			{
				case "ViewRectangle":
					//assume that the new ViewRectangle value is some other view on the diagram, and therefore the elements may have changed
					NeedUpdateVisibleElements = true;
					if(imageHorzRuler != null)
					{
						// lastUsedPageView is used without a null check. It is stored in
						// OnPageViewPropertyChanging only when a ruler image exists, and this path
						// runs only when one exists.
						if(lastUsedPageView.ViewRectangle.Left != Page.PageView.ViewRectangle.Left || lastUsedPageView.ViewRectangle.Right != Page.PageView.ViewRectangle.Right)
						{
							imageHorzRuler.Dispose(); 
							imageHorzRuler = null;
						}
					}
					if(imageVertRuler != null)
					{
						if(lastUsedPageView.ViewRectangle.Top != Page.PageView.ViewRectangle.Top || lastUsedPageView.ViewRectangle.Bottom != Page.PageView.ViewRectangle.Bottom)
						{
							imageVertRuler.Dispose(); 
							imageVertRuler = null;
						}
					}
					if(imagePageBackground != null)
					{
						imagePageBackground.Dispose();
						imagePageBackground = null;
					}
					break;
				case "ZoomLevel":
					if(!AdjustingZoomLevel && Page != null && Page.ZoomOption == PageZoomOption.Off)
					{
						//ZOOM CHANGED EXTERNALLY
						Rectangle2D pageRectangle = Page.CalculatePageBoundingRectangle();
						Rectangle2D viewRectangle = Page.PageView.ViewRectangle;
						// When the view becomes at least as wide or as tall as the page, the pad
						// area is renormalized.
						if(viewRectangle.Width >= pageRectangle.Width || viewRectangle.Height >= pageRectangle.Height)
							NormalizePadArea();
					}
					break;
				case "RenderSize":
					//SIZE CHANGED EXTERNALLY
					if(imageHorzRuler != null && lastUsedPageView != null)
					{
						if(lastUsedPageView.RenderSize.Width != Page.PageView.RenderSize.Width)
						{
							imageHorzRuler.Dispose();
							imageHorzRuler = null;
						}
					}
					if(imageVertRuler != null && lastUsedPageView != null)
					{
						if(lastUsedPageView.RenderSize.Height != Page.PageView.RenderSize.Height)
						{
							imageVertRuler.Dispose();
							imageVertRuler = null;
						}
					}
					if(imagePageContents != null)
					{
						imagePageContents.Dispose();
						imagePageContents = null;
					}
					break;
				case "PagePaddingSize":
					if(Page != null && Page.ZoomOption != PageZoomOption.Off)
					{
						//We have to recompute the zoom value, which we do this by just resetting RenderSize (a PageView property that doesn't trigger zoom normalization) 
						PageZoomOption zoomOption = Page.ZoomOption;
						// Setting the same RenderSize with zoom off and then with the stored
						// option forces the zoom to be recomputed without changing the size. The
						// option is saved first because the first call replaces it.
						Page.PageView.SetRenderSize(Page.PageView.RenderSize, PageZoomOption.Off);
						Page.PageView.SetRenderSize(Page.PageView.RenderSize, zoomOption);
					}
					break;
			}		
		}
		/// <summary>
		/// Called when a property on the Diagram's DiagramView object is about to change.  Handles flagging zoom adjustment, pad area normalization, storing the current view, etc.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments</param>
		protected virtual void OnPageViewPropertyChanging(object sender, PropertyChangedEventArgs e)
		{
			//Ignore collection events if disposing
			if(Page != null && Page.Disposing)
				return;

			switch(e.PropertyName)
			{
				case "ZoomLevel":
					// While the viewer itself is adjusting the zoom, these flags are not set, so
					// its own changes do not trigger another adjustment.
					if(!AdjustingZoomLevel)
						NeedAdjustZoomLevel = true;
					break;
				case "ZoomOption":
					if(!AdjustingZoomLevel)
						NeedNormalizePadArea = true;
					break;
				case "ViewRectangle":
				case "RenderSize":
					if(imageHorzRuler != null || imageVertRuler != null)
						lastUsedPageView = Page.PageView.Clone() as PageView; //need to store the current ViewRectangle and RenderSize values so we can see if ruler images need to be recreated the next time they are used.
					break;
			}
		}
	}
}
