/*
 * Keeps a diagram page viewer's hover, glue, merge and virtual-mouse state in step with the mouse
 * and the active tool, and exposes the viewer's state through properties. With no tool active the
 * start end of a connection is being placed; with a tool whose ChangingEndPointOnMouseMove is set,
 * the end end is being placed. UpdateVirtualGluePoints reads the hover state set by
 * UpdateMouseOverObjects, and UpdateVirtualMergePoints only searches when no virtual glue point
 * exists for that end, so glue takes priority over merge. Setters for virtual glue points, merge
 * points and the virtual mouse position redraw both the old and the new hint area so stale hints
 * are erased. Assigning Page revokes the tool, clears hover and virtual points and rehooks events,
 * and once the control is created it drops cached ruler images and recomputes render size and
 * zoom. The nested types hold a pending glue that is committed either to a fixed connection point
 * or dynamically onto an element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Tools;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace IxdaLio.DesktopHost
{
	public partial class PageViewer : UserControl
	{
		#region Page events
		/// <summary>
		/// Detaches all six handlers from the page, its element and layer collections and its page
		/// view; the Page setter calls this while the field still holds the old page, so that page
		/// stops notifying this viewer. With no page set it does nothing.
		/// </summary>
		public void UnhookPageEvents()
		{
			if (Page != null)
			{
				Page.PropertyChanged -= OnPagePropertyChanged;
				Page.Elements.CollectionChanging -= OnPageElementsCollectionChanging;
				Page.Elements.CollectionChanged -= OnPageElementsCollectionChanged;
				Page.Layers.CollectionChanged -= OnPageLayersCollectionChanged;
				Page.PageView.PropertyChanging -= OnPageViewPropertyChanging;
				Page.PageView.PropertyChanged -= OnPageViewPropertyChanged;
			}
		}
		#endregion

		#region Updating
		protected void UpdateMouseOverObjects(DiagramMouseEventArgs mouseEventArgs)
		{
			// && binds tighter than ||: with no tool active the owner's CurrentToolInfo decides
			// whether page mouse events are wanted, otherwise the active tool's own flag does. The
			// same test recurs in the glue and merge updates.
			if (currentTool == null && Owner.CurrentToolInfo.NotifyPageMouseEvents || currentTool != null && currentTool.NotifyPageMouseEvents)
			{
				Element element;
				ElementPoint elementPoint;

				GetMouseTargetObjects(out element, out elementPoint, typeof(ElementPoint), true);

				// Locked containers are hovered as a whole
				if (element != null)
				{
					// Climbs while the parent is itself a locked Element, so with nested locked
					// groups the outermost locked one is reported; e.g. a shape in locked group G
					// inside unlocked group H yields G. The climb stops at a container that is not
					// an Element.
					while (element.Container is Element && element.Container.Locked)
						element = element.Container as Element;
				}

				// The element point is passed on unchanged even when the element was lifted to a
				// locked container.
				SetMouseOverElement(element, mouseEventArgs);
				SetMouseOverElementPoint(elementPoint, mouseEventArgs);
			}
		}

		/// <summary>
		/// Does nothing without a page or when either dimension of the calculated render size is
		/// empty.
		/// </summary>
		protected virtual void UpdatePageRenderSize()
		{
			if (Page != null)
			{
				Size2D renderSize = CalculatePageRenderSize();

				if (!renderSize.Width.IsEmpty && !renderSize.Height.IsEmpty)
				{
					PageZoomOption zoomOption = Page.PageView.ZoomOption;
					// The current zoom is kept only outside a zoom-adjust pass, when a zoom option
					// is set and the level is at least 0.1; a level of 0.05 therefore gives false.
					bool keepZoomLevel = !AdjustingZoomLevel && zoomOption != PageZoomOption.None && Page.PageView.ZoomLevel.Value >= 0.1;

					// The second SetRenderSize overload, taking the zoom option, runs only when an
					// option is set; during a zoom-adjust pass its resulting level is cached for
					// AdjustedZoomLevel. An OverflowException is swallowed, leaving the page view
					// in whatever state the calls reached.
					try
					{
						Page.PageView.SetRenderSize(renderSize, keepZoomLevel);

						if (zoomOption != PageZoomOption.None)
						{
							Page.PageView.SetRenderSize(renderSize, zoomOption);

							if (AdjustingZoomLevel)
								adjustedZoomLevel = Page.PageView.ZoomLevel;
						}
					}
					catch (OverflowException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Clears earlier candidates, then generates one for this point only, passing a collection
		/// that holds just the point's owner.
		/// </summary>
		public void UpdateSuspectGluePoints(ElementPoint elementPoint, Size2D interactiveOffset)
		{
			ClearSuspectGluePoints();
			GenerateSuspectGluePoint(elementPoint, interactiveOffset, new SimpleElementCollection(elementPoint.Owner));
		}

		/// <summary>
		/// A null collection throws before anything is cleared; otherwise each element is processed
		/// with the whole set passed along.
		/// </summary>
		public void UpdateSuspectGluePoints(SimpleElementCollection elements, Size2D interactiveOffset)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");

			ClearSuspectGluePoints();

			foreach (Element element in elements)
				GenerateSuspectGluePoints(element, interactiveOffset, elements);
		}

		/// <summary>
		/// Only runs with no tool active; comparing first means SetToolTip is called only when the
		/// text actually changes.
		/// </summary>
		protected void UpdateToolTip()
		{
			if (currentTool == null)
			{
				string text = GetTooltipText();

				if (Tooltip.GetToolTip(this) != text)
					Tooltip.SetToolTip(this, text);
			}
		}

		/// <summary>
		/// Tries in order: a connection point (the hovered one, else the nearest within the
		/// snapping distance), then dynamic glue onto the hovered element's outline, then any
		/// element up the container chain offering an acceptable connection point. The first hit
		/// sets the virtual glue point of the end being changed and returns; if none hits, that end
		/// is cleared.
		/// </summary>
		protected void UpdateVirtualGluePoints()
		{
			bool changingStartPoint = currentTool == null;
			// When a tool is active but not changing its end point, both flags are false, so no
			// virtual glue point is set or cleared.
			bool changingEndPoint = currentTool != null && currentTool.ChangingEndPointOnMouseMove;
			Element element = null;

			if (Owner.CurrentToolInfo.UsesVirtualGluePoints)
			{
				ElementPoint elementPoint;
				bool foundConnectionPoint = false;

				if (currentTool == null && Owner.CurrentToolInfo.NotifyPageMouseEvents || currentTool != null && currentTool.NotifyPageMouseEvents)
				{
					elementPoint = MouseOverElementPoint;
					element = MouseOverElement;
				}
				else
					GetMouseTargetObjects(out element, out elementPoint, typeof(ConnectionPoint), false);

				if (elementPoint is ConnectionPoint)
					foundConnectionPoint = true;
				else
				{
					// The snapping strength is a pixel count; converting it to page units keeps
					// the same on-screen reach at any zoom.
					MeasurementUnit snappingDistance = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.ConnectionPoints], MeasurementUnitType.Pixel);
					snappingDistance = ControlToPage(snappingDistance);

					// Elements lying above the hovered element
					SimpleElementCollection overlyingElements = new SimpleElementCollection();

					if (element != null)
					{
						IElementContainer container = element.Container;

						// Collects the siblings after the hovered element in its container's list;
						// for an element at index 2 of 5 that is indices 3 and 4, and the last
						// element yields an empty collection.
						for (int i = container.Elements.IndexOf(element) + 1; i < container.Elements.Count; i++)
							overlyingElements.Add(container.Elements[i]);
					}

					Point2D mousePosition = GetMousePagePosition();
					elementPoint = GetClosestElementPoint(typeof(ConnectionPoint), mousePosition, snappingDistance, false, false, overlyingElements);

					if (elementPoint is ConnectionPoint)
						foundConnectionPoint = true;
					else if (element != null && element.CanGlueDynamically())
					{
						SnappingOptions snappingX, snappingY;
						// The cast selects the overload taking an Element. Only when both axes
						// snapped to outlines does the snapped position become a dynamic glue
						// point; otherwise the code falls through to the element search.
						mousePosition = AdjustPointForSnapping(mousePosition, (Element)null, element, SnappingOptions.Outlines, out snappingX, out snappingY);

						if (snappingX == SnappingOptions.Outlines && snappingY == SnappingOptions.Outlines)
						{
							if (changingStartPoint)
								StartVirtualGluePoint = new VirtualGluePoint(PlugPointType.Start, element, mousePosition);
							else if (changingEndPoint)
								EndVirtualGluePoint = new VirtualGluePoint(PlugPointType.End, element, mousePosition);

							return;
						}
					}
				}

				if (foundConnectionPoint)
				{
					if (changingStartPoint)
						StartVirtualGluePoint = new VirtualGluePoint(PlugPointType.Start, elementPoint);
					else if (changingEndPoint)
						EndVirtualGluePoint = new VirtualGluePoint(PlugPointType.End, elementPoint);

					return;
				}
			}

			// Reached when no glue point was found or the tool does not use them; element may
			// still hold the hovered element from above and is fetched only if null.
			if (Owner.CurrentToolInfo.UsesVirtualGlueElements)
			{
				if (element == null)
				{
					if (currentTool == null && Owner.CurrentToolInfo.NotifyPageMouseEvents || currentTool != null && currentTool.NotifyPageMouseEvents)
						element = MouseOverElement;
					else
						element = GetMouseTargetElement();
				}

				// The first element in the chain with any connection point accepted by
				// CanGlueToVirtualGluePoint wins, and the glue targets the whole element; the walk
				// ends at a container that is not an Element.
				while (element != null)
				{
					foreach (ConnectionPoint connectionPoint in element.ConnectionPoints)
					{
						if (CanGlueToVirtualGluePoint(connectionPoint, changingStartPoint))
						{
							if (changingStartPoint)
								StartVirtualGluePoint = new VirtualGluePoint(PlugPointType.Start, element);
							else if (changingEndPoint)
								EndVirtualGluePoint = new VirtualGluePoint(PlugPointType.End, element);

							return;
						}
					}

					element = element.Container as Element;
				}
			}

			// Nothing matched, so the end being changed loses its virtual glue point.
			if (changingStartPoint)
				StartVirtualGluePoint = null;
			else if (changingEndPoint)
				EndVirtualGluePoint = null;
		}

		/// <summary>
		/// Reads the virtual glue points as last set, so it depends on UpdateVirtualGluePoints
		/// having run for the current mouse position. A found plug point must belong to an owner
		/// that CanMerge; otherwise the end being changed is cleared.
		/// </summary>
		protected void UpdateVirtualMergePoints()
		{
			bool changingStartPoint = currentTool == null;
			bool changingEndPoint = currentTool != null && currentTool.ChangingEndPointOnMouseMove;

			if (Owner.CurrentToolInfo.UsesVirtualMergePoints)
			{
				if (changingStartPoint && StartVirtualGluePoint == null || changingEndPoint && EndVirtualGluePoint == null)
				{
					Element element;
					ElementPoint elementPoint;
					Point2D mousePosition = GetMousePagePosition();

					if (currentTool == null && Owner.CurrentToolInfo.NotifyPageMouseEvents || currentTool != null && currentTool.NotifyPageMouseEvents)
					{
						elementPoint = MouseOverElementPoint;
						element = MouseOverElement;
					}
					else
						GetMouseTargetObjects(out element, out elementPoint, typeof(PlugPoint), false);

					// A hovered point that is not a PlugPoint, such as a connection point, is
					// dropped so the snapping search runs instead.
					if (!(elementPoint is PlugPoint))
						elementPoint = null;

					if (elementPoint == null)
					{
						MeasurementUnit snappingDistance = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.PlugPoints], MeasurementUnitType.Pixel);
						snappingDistance = ControlToPage(snappingDistance);

						// Elements lying above the hovered element
						SimpleElementCollection overlyingElements = new SimpleElementCollection();

						if (element != null)
						{
							IElementContainer container = element.Container;

							for (int i = container.Elements.IndexOf(element) + 1; i < container.Elements.Count; i++)
								overlyingElements.Add(container.Elements[i]);
						}

						elementPoint = GetClosestElementPoint(typeof(PlugPoint), mousePosition, snappingDistance, false, false, overlyingElements);
					}

					if (elementPoint != null && elementPoint.Owner.CanMerge())
					{
						if (changingStartPoint)
							StartVirtualMergePoint = elementPoint as PlugPoint;
						else if (changingEndPoint)
							EndVirtualMergePoint = elementPoint as PlugPoint;

						return;
					}
				}
			}

			if (changingStartPoint)
				StartVirtualMergePoint = null;
			else if (changingEndPoint)
				EndVirtualMergePoint = null;
		}

		/// <summary>
		/// The cursor in client coordinates is adjusted by role: as a start point with no tool, as
		/// an end point when the tool moves its end, otherwise as a middle point. When the virtual
		/// position is not in use it is reset.
		/// </summary>
		protected void UpdateVirtualMousePosition()
		{
			if (UsingVirtualMousePosition())
			{
				Point position = PointToClient(Control.MousePosition);

				if (currentTool == null)
					position = AdjustStartPoint(position);
				else if (currentTool.ChangingEndPointOnMouseMove)
					position = AdjustEndPoint(position);
				else
					position = AdjustMiddlePoint(position);

				VirtualMousePosition = position;
				return;
			}

			ResetVirtualMousePosition();
		}

		protected void UpdateVirtualMouseRulerHints()
		{
			if (Page != null)
			{
				// Captured before the hints move so the area they left can be redrawn.
				Point2D previousLocation = new Point2D(horzVirtualMouseRulerHint.Location, vertVirtualMouseRulerHint.Location);

				// int.MinValue in both coordinates marks no virtual position; then only the old
				// area is redrawn and the hints stay in the ruler collections.
				if (VirtualMousePosition != new Point(int.MinValue, int.MinValue))
				{
					// Converts the client pixel position to page units using the owner's DPI and
					// the page unit type.
					Point2D location = ControlToPage(new Point2D((PointF)VirtualMousePosition, DpiX, DpiY, Page.PageUnitType));

					horzVirtualMouseRulerHint.Location = location.X;
					vertVirtualMouseRulerHint.Location = location.Y;

					// The Contains checks stop the hints being added twice on repeated moves.
					if (!Page.HorizontalRuler.RulerHints.Contains(horzVirtualMouseRulerHint))
						Page.HorizontalRuler.RulerHints.Add(horzVirtualMouseRulerHint);

					if (!Page.VerticalRuler.RulerHints.Contains(vertVirtualMouseRulerHint))
						Page.VerticalRuler.RulerHints.Add(vertVirtualMouseRulerHint);

					RedrawRulerHintArea(previousLocation, false);
					RedrawRulerHintArea(location, false);
					return;
				}

				RedrawRulerHintArea(previousLocation, false);
			}
		}

		/// <summary>
		/// Clears the flag first, then rebuilds from Page.Elements in page order; children of those
		/// elements are not tested separately. With no page the list stays empty.
		/// </summary>
		protected virtual void UpdateVisibleElements(IRenderEngine engine)
		{
			NeedUpdateVisibleElements = false;
			VisibleElements.Clear();

			if (Page != null)
			{
				for (int i = 0; i < Page.Elements.Count; i++)
				{
					Element element = Page.Elements[i];

					if (element.IsVisible(engine))
						VisibleElements.Add(element);
				}
			}
		}

		protected internal virtual bool UsingVirtualMousePosition()
		{
			// Holding Ctrl turns the virtual mouse position off even for tools that use it.
			return (Control.ModifierKeys & Keys.Control) != Keys.Control && Owner.CurrentToolInfo.UsesVirtualMousePosition;
		}
		#endregion

		#region Coordinate conversion
		public Point2D WorldToControl(Point2D world)
		{
			// With no page the input is returned unchanged; otherwise it goes world to page, then
			// page to control.
			if (Page == null)
				return world;

			return PageToControl(Page.WorldToPage(world));
		}

		public Rectangle2D WorldToControl(Rectangle2D world)
		{
			// Location and size are converted separately and recombined.
			return new Rectangle2D(WorldToControl(world.Location), WorldToControl(world.Size));
		}

		public Size2D WorldToControl(Size2D world)
		{
			if (Page == null)
				return world;

			return PageToControl(Page.WorldToPage(world));
		}
		#endregion

		#region Properties
		public ZoomLevel AdjustedZoomLevel
		{
			get
			{
				// Computed lazily: recalculated when never set or when NeedAdjustZoomLevel is
				// raised, as the Page setter does.
				if (adjustedZoomLevel == null || NeedAdjustZoomLevel)
					AdjustZoomLevel();

				return adjustedZoomLevel;
			}
		}

		internal bool AdjustingZoomLevel
		{
			get { return adjustingZoomLevel; }
		}

		/// <summary>
		/// Both accessors use controlContextMenu only; the base ContextMenu is never assigned here.
		/// </summary>
		public override ContextMenu ContextMenu
		{
			get { return controlContextMenu; }
			set { controlContextMenu = value; }
		}

		internal IDesktopTool CurrentTool
		{
			get { return currentTool; }
		}

		public float DpiX
		{
			get { return Owner.DpiX; }
		}

		public float DpiY
		{
			get { return Owner.DpiY; }
		}

		public Element DragOverElement
		{
			get { return dragOverElement; }
		}

		public MeasurementUnit ElementPadWidth
		{
			get { return elementPadWidth; }
			set { elementPadWidth = value; }
		}

		public VirtualGluePoint EndVirtualGluePoint
		{
			get { return endVirtualGluePoint; }
			set
			{
				// VirtualGluePoint defines no equality operator, so this compares references;
				// assigning the same instance does nothing. The old area is redrawn to erase its
				// hint, then the new one.
				if (endVirtualGluePoint != value)
				{
					VirtualGluePoint previous = endVirtualGluePoint;
					endVirtualGluePoint = value;

					if (previous != null)
						RedrawGlueHintArea(previous, false);

					if (endVirtualGluePoint != null)
						RedrawGlueHintArea(endVirtualGluePoint, false);
				}
			}
		}

		public PlugPoint EndVirtualMergePoint
		{
			get { return endVirtualMergePoint; }
			set
			{
				// Same erase-then-draw order as the glue point setters; both null means no redraw.
				if (!ReferenceEquals(endVirtualMergePoint, value))
				{
					PlugPoint previous = endVirtualMergePoint;
					endVirtualMergePoint = value;

					if (previous != null)
						RedrawMergeHintArea(previous, false);

					if (endVirtualMergePoint != null)
						RedrawMergeHintArea(endVirtualMergePoint, false);
				}
			}
		}

		public Size2D HintAreaSize
		{
			get { return hintAreaSize; }
			set { hintAreaSize = value; }
		}

		protected Element LastBuiltElement
		{
			get { return lastBuiltElement; }
			set { lastBuiltElement = value; }
		}

		public Element MouseOverElement
		{
			get { return mouseOverElement; }
		}

		public ElementPoint MouseOverElementPoint
		{
			get { return mouseOverElementPoint; }
		}

		/// <summary>
		/// Hides the static Control.MousePosition, which is in screen coordinates, with a client
		/// position; Point.Empty is returned with no page or when the cursor is outside, so a
		/// cursor exactly at (0,0) reads the same as outside.
		/// </summary>
		public new Point MousePosition
		{
			get
			{
				Point position = PointToClient(Control.MousePosition);

				if (Page != null && ClientRectangle.Contains(position))
					return position;

				return Point.Empty;
			}
		}

		public string MousePositionString
		{
			get
			{
				Point mousePosition = MousePosition;

				// Point.Empty yields the placeholder, which also guards the Page access below.
				if (mousePosition.IsEmpty)
					return "---";

				// Both axes use the horizontal ruler's unit type; the point goes control to world,
				// then container to Cartesian coordinates.
				Point2D position = new Point2D((PointF)mousePosition, DpiX, DpiY, Page.HorizontalRuler.UnitType);
				position = ControlToWorld(position);
				position = ((IElementContainer)Page).ContainerToCartesian(position);

				// Values within 0.01 of zero print as "0"; otherwise "#.##" rounds to two places
				// and drops a leading zero, so 12.345 gives "12.35" and 0.5 gives ".5".
				return string.Format("Pos: ({0} {1}, {2} {3})",
					position.X.Value < 0.01 && position.X.Value > -0.01 ? "0" : string.Format("{0:#.##}", position.X.Value),
					MeasurementUnit.UnitTypeShortName(position.X.UnitType),
					position.Y.Value < 0.01 && position.Y.Value > -0.01 ? "0" : string.Format("{0:#.##}", position.Y.Value),
					MeasurementUnit.UnitTypeShortName(position.Y.UnitType));
			}
		}

		protected bool NeedAdjustZoomLevel
		{
			get { return needAdjustZoomLevel; }
			set { needAdjustZoomLevel = value; }
		}

		protected bool NeedNormalizePadArea
		{
			get { return needNormalizePadArea; }
			set { needNormalizePadArea = value; }
		}

		protected bool NeedUpdateVisibleElements
		{
			get { return needUpdateVisibleElements; }
			set { needUpdateVisibleElements = value; }
		}

		[Description("The DesktopHost owner for this page viewer")]
		public DesktopHost Owner
		{
			get { return owner; }
			set
			{
				// Unhooks from the old owner before replacing it and hooks the new one after; the
				// change event fires only on an actual change.
				if (!ReferenceEquals(value, Owner))
				{
					UnhookOwnerEvents();
					owner = value;
					HookOwnerEvents();

					RaisePropertyChangedEvent("Owner");
				}
			}
		}

		public Page Page
		{
			get { return page; }
			set
			{
				if (!ReferenceEquals(value, Page))
				{
					// The tool is revoked and hover and virtual points cleared while the old page
					// is still attached, so their redraws run against it.
					RevokeCurrentTool(true);

					mouseOverElement = null;
					mouseOverElementPoint = null;
					StartVirtualGluePoint = null;
					EndVirtualGluePoint = null;
					StartVirtualMergePoint = null;
					EndVirtualMergePoint = null;

					UnhookPageEvents();
					page = value;
					HookPageEvents();

					// Cache and layout work is done only once the control has been created;
					// otherwise only the event is raised.
					if (Created)
					{
						if (imageHorzRuler != null)
						{
							imageHorzRuler.Dispose();
							imageHorzRuler = null;
						}

						if (imageVertRuler != null)
						{
							imageVertRuler.Dispose();
							imageVertRuler = null;
						}

						redrawPageBackground = true;
						contentsClipBounds = ClientRectangle;
						NeedAdjustZoomLevel = true;
						NeedNormalizePadArea = true;
						adjustedZoomLevel = null;
						NeedUpdateVisibleElements = true;

						if (page != null)
						{
							// The render size is refreshed whenever a zoom option is set, or when
							// the calculated size differs from the page view's.
							bool updateRenderSize = page.PageView.ZoomOption != PageZoomOption.None;

							if (!updateRenderSize)
								updateRenderSize = CalculatePageRenderSize() != page.PageView.RenderSize;

							if (updateRenderSize)
							{
								UpdatePageRenderSize();

								Rectangle2D pageBounds = Page.CalculatePageBoundingRectangle();
								Rectangle2D viewRectangle = Page.PageView.ViewRectangle;

								// The pad area is normalised when the view is at least as wide or
								// as tall as the page bounds.
								if (viewRectangle.Width >= pageBounds.Width || viewRectangle.Height >= pageBounds.Height)
									NormalizePadArea();
							}
						}

						Invalidate();

						// Invalidate always queues a repaint, but the synchronous Update is
						// skipped while the page is in a bulk update.
						if (page == null || !page.BulkUpdate)
							Update();
					}

					RaisePropertyChangedEvent("Page");
				}
			}
		}

		public VirtualGluePoint StartVirtualGluePoint
		{
			get { return startVirtualGluePoint; }
			set
			{
				if (startVirtualGluePoint != value)
				{
					VirtualGluePoint previous = startVirtualGluePoint;
					startVirtualGluePoint = value;

					if (previous != null)
						RedrawGlueHintArea(previous, false);

					if (startVirtualGluePoint != null)
						RedrawGlueHintArea(startVirtualGluePoint, false);
				}
			}
		}

		public PlugPoint StartVirtualMergePoint
		{
			get { return startVirtualMergePoint; }
			set
			{
				if (!ReferenceEquals(startVirtualMergePoint, value))
				{
					PlugPoint previous = startVirtualMergePoint;
					startVirtualMergePoint = value;

					if (previous != null)
						RedrawMergeHintArea(previous, false);

					if (startVirtualMergePoint != null)
						RedrawMergeHintArea(startVirtualMergePoint, false);
				}
			}
		}

		public ToolTip Tooltip
		{
			get { return tooltip; }
		}

		public Point VirtualMousePosition
		{
			get
			{
				if (!updatingVirtualMousePoint)
				{
					// int.MinValue in either coordinate means not yet computed; the flag guards
					// against re-entry, because UpdateVirtualMousePosition assigns this property
					// and its setter reads the getter.
					if (virtualMousePosition.X == int.MinValue || virtualMousePosition.Y == int.MinValue)
					{
						updatingVirtualMousePoint = true;
						UpdateVirtualMousePosition();
						updatingVirtualMousePoint = false;
					}
				}

				return virtualMousePosition;
			}
			set
			{
				if (virtualMousePosition != value)
				{
					// The previous value is read through the getter.
					Point previous = VirtualMousePosition;
					virtualMousePosition = value;

					UpdateVirtualMouseRulerHints();
					RedrawVirtualMousePositionHintArea(previous, false);
					RedrawVirtualMousePositionHintArea(virtualMousePosition, true);
				}
			}
		}

		protected SimpleElementCollection VisibleElements
		{
			get { return visibleElements; }
		}
		#endregion

		#region Disposing
		/// <summary>
		/// Unhooks events first, then disposes images and the tooltip, empties the collections and
		/// drops references; base.Dispose sits in finally so it runs even if cleanup throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					UnhookOwnerEvents();
					UnhookPageEvents();

					if (tooltip != null)
					{
						tooltip.Dispose();
						tooltip = null;
					}

					if (imageHorzRuler != null)
					{
						imageHorzRuler.Dispose();
						imageHorzRuler = null;
					}

					if (imageVertRuler != null)
					{
						imageVertRuler.Dispose();
						imageVertRuler = null;
					}

					if (imagePageBackground != null)
					{
						imagePageBackground.Dispose();
						imagePageBackground = null;
					}

					if (imagePageContents != null)
					{
						imagePageContents.Dispose();
						imagePageContents = null;
					}

					if (visibleElements != null)
					{
						visibleElements.Clear();
						visibleElements = null;
					}

					if (suspectGluePoints != null)
					{
						suspectGluePoints.Clear();
						suspectGluePoints = null;
					}

					if (rulerHintInvalidatedAreas != null)
					{
						rulerHintInvalidatedAreas.Clear();
						rulerHintInvalidatedAreas = null;
					}

					page = null;
					owner = null;
					currentTool = null;
					mouseOverElement = null;
					dragOverElement = null;
					mouseOverElementPoint = null;
					lastBuiltElement = null;
					adjustedZoomLevel = null;
					startVirtualGluePoint = null;
					endVirtualGluePoint = null;
					startVirtualMergePoint = null;
					endVirtualMergePoint = null;
					horzVirtualMouseRulerHint = null;
					vertVirtualMouseRulerHint = null;
					controlContextMenu = null;
					lastUsedPageView = null;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		#endregion

		#region Nested types
		/// <summary>
		/// A candidate glue between a plug point on the moving element and a connection point on a
		/// static element; a null ConnectionPoint makes it dynamic, gluing onto StaticElement
		/// itself. The constructor throws only for null plug point, interactive element or static
		/// element.
		/// </summary>
		public class SuspectGluePoint
		{
			public readonly ElementPoint ConnectionPoint;
			public readonly Element InteractiveElement;
			public Size2D InteractiveOffset;
			public readonly ElementPoint PlugPoint;
			public readonly Element StaticElement;
			public Rectangle LastKnownHintArea = Rectangle.Empty;

			public SuspectGluePoint(ElementPoint plugPoint, ElementPoint connectionPoint, Element interactiveElement, Size2D interactiveOffset, Element staticElement)
			{
				if (plugPoint == null)
					throw new ArgumentNullException("plugPoint");

				if (interactiveElement == null)
					throw new ArgumentNullException("interactiveElement");

				if (staticElement == null)
					throw new ArgumentNullException("staticElement");

				PlugPoint = plugPoint;
				ConnectionPoint = connectionPoint;
				InteractiveElement = interactiveElement;
				InteractiveOffset = interactiveOffset;
				StaticElement = staticElement;
			}

			/// <summary>
			/// Dynamic candidates ask the static element; fixed ones ask the connection point's
			/// owner. Commit follows the same split, and a dynamic commit succeeds when
			/// GlueDynamically returns non-null.
			/// </summary>
			public bool CanCommit()
			{
				if (IsDynamic)
					return StaticElement.CanGlueDynamically(PlugPoint);

				return ConnectionPoint.Owner.CanGlue(PlugPoint, ConnectionPoint);
			}

			public bool Commit()
			{
				if (IsDynamic)
					return StaticElement.GlueDynamically(PlugPoint) != null;

				return ConnectionPoint.Owner.Glue(PlugPoint, ConnectionPoint);
			}

			public bool IsDynamic
			{
				get { return ConnectionPoint == null; }
			}
		}

		/// <summary>
		/// Three constructors: element only (no connection point, Location left at default),
		/// connection point (owner as element, location converted from the owner's coordinates to
		/// page coordinates), and element with location (dynamic).
		/// </summary>
		public class VirtualGluePoint
		{
			public readonly ElementPoint ConnectionPoint;
			public readonly Element Element;
			public readonly bool IsDynamic;
			public Rectangle LastKnownHintArea;
			public Point2D Location;
			public readonly PlugPointType PlugPointType;

			public VirtualGluePoint(PlugPointType plugPointType, Element element)
			{
				LastKnownHintArea = Rectangle.Empty;

				if (element == null)
					throw new ArgumentNullException("element");

				PlugPointType = plugPointType;
				ConnectionPoint = null;
				Element = element;
				IsDynamic = false;
			}

			public VirtualGluePoint(PlugPointType plugPointType, ElementPoint connectionPoint)
			{
				LastKnownHintArea = Rectangle.Empty;

				if (connectionPoint == null)
					throw new ArgumentNullException("connectionPoint");

				PlugPointType = plugPointType;
				ConnectionPoint = connectionPoint;
				Element = ConnectionPoint.Owner;
				IsDynamic = false;
				Location = CoordinateConverter.ContainerToPage(Element, ConnectionPoint.Location);
			}

			public VirtualGluePoint(PlugPointType plugPointType, Element element, Point2D location)
			{
				LastKnownHintArea = Rectangle.Empty;

				if (element == null)
					throw new ArgumentNullException("element");

				PlugPointType = plugPointType;
				ConnectionPoint = null;
				Element = element;
				IsDynamic = true;
				Location = location;
			}

			/// <summary>
			/// A start end needs an Outgoing connection point and an end end an Incoming one. With
			/// no connection point, the result is whether the element has a closest point of that
			/// direction. With one, the element must accept it, and a CycadDOM.ConnectionPoint must
			/// carry the flag; e.g. Type Incoming only with a start end returns false.
			/// </summary>
			public bool CanCommit()
			{
				if (IsDynamic)
				{
					if (!Element.CanGlueDynamically())
						return false;
				}
				else
				{
					if (ConnectionPoint == null)
						return ElementFunctionality.GetClosestConnectionPoint(Element,
							PlugPointType == PlugPointType.Start ? ConnectionPointType.Outgoing : ConnectionPointType.Incoming,
							ElementPointPositionType.Any) != null;

					if (!Element.CanGlue(ConnectionPoint))
						return false;

					CycadDOM.ConnectionPoint connectionPoint = ConnectionPoint as CycadDOM.ConnectionPoint;

					if (connectionPoint != null)
					{
						if ((connectionPoint.Type & ConnectionPointType.Outgoing) != ConnectionPointType.Outgoing && PlugPointType == PlugPointType.Start ||
							(connectionPoint.Type & ConnectionPointType.Incoming) != ConnectionPointType.Incoming && PlugPointType == PlugPointType.End)
							return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Without a fixed connection point the closest one of the needed direction to the
			/// given plug point is chosen at commit time; if none exists the result is false.
			/// </summary>
			public bool Commit(ElementPoint plugPoint)
			{
				if (IsDynamic)
					return Element.GlueDynamically(plugPoint) != null;

				if (ConnectionPoint != null)
					return Element.Glue(plugPoint, ConnectionPoint);

				CycadDOM.ConnectionPoint closestConnectionPoint = ElementFunctionality.GetClosestConnectionPoint(Element,
					PlugPointType == PlugPointType.Start ? ConnectionPointType.Outgoing : ConnectionPointType.Incoming,
					ElementPointPositionType.Any, plugPoint as CycadDOM.PlugPoint);

				return closestConnectionPoint != null && Element.Glue(plugPoint, closestConnectionPoint);
			}
		}
		#endregion
	}
}
