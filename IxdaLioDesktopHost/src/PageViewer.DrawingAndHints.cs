/*
 * Draws the page viewer's rulers and interactive hints, and finds glue candidates while an element
 * is dragged. DrawRulers works out the ruler areas and hands each one to the vertical ruler,
 * horizontal ruler or crossbar drawer. At an adjusted zoom of 3.0 or more, each ruler is rendered
 * once into a bitmap field that is reused while it stays non-null; otherwise it is drawn directly.
 * DrawVisualHints layers the mouse, glue and merge hints, and each hint saves the graphics state,
 * clears its transform and restores it at the end. GenerateSuspectGluePoints first checks whether
 * anything near the element could take a glue, and only then runs GenerateSuspectGluePoint for
 * each of its points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Tools;
using IxdaLio.Rendering.GdiPlus;
using IxdaLio.ToolBox;

namespace IxdaLio.DesktopHost
{
	public partial class PageViewer : UserControl
	{
		/// <summary>
		/// Outlines a glue target, or crosses it out with an X when gluing is not allowed. The
		/// frame is converted to page coordinates through the element's transformed geometry, so
		/// the hint follows a rotated or scaled owner.
		/// </summary>
		protected virtual void DrawGlueHint(Rectangle2D gluePointFrame, Element element, bool @dynamic, bool allowGluing, IRenderGraphics graphics)
		{
			IRenderGraphicsState renderGraphicsState = graphics.SaveState();
			graphics.OutlineProperties = GlueHintOutlineProperties;
			MeasurementUnit measurementUnit = new MeasurementUnit(2.5, MeasurementUnitType.Pixel);
			// 2.5 screen pixels are converted back to unzoomed units, so the hint's line weight
			// and minimum size look the same at every zoom.
			measurementUnit = new ZoomLevel(graphics.ZoomLevel).ZoomedToOriginal(measurementUnit);
			graphics.OutlineProperties.Weight = new LineWeight(measurementUnit);
			// The transform is cleared because the primitive below is already converted to page
			// coordinates by CoordinateConverter.
			graphics.Transform = null;
			// A degenerate frame, such as a glue point with zero height, is widened about its
			// centre to at least the line weight, so it still gives a visible shape.
			if (gluePointFrame.Height < measurementUnit)
			{
				gluePointFrame = Rectangle2D.FromCenter(gluePointFrame.Center, new Size2D(gluePointFrame.Width, measurementUnit));
			}

			if (gluePointFrame.Width < measurementUnit)
			{
				gluePointFrame = Rectangle2D.FromCenter(gluePointFrame.Center, new Size2D(measurementUnit, gluePointFrame.Height));
			}

			Size2D size2D = CoordinateConverter.ContainerToPage(element, gluePointFrame.Size);
			IGeometryPrimitive geometryPrimitive = CoordinateConverter.ContainerToPage(element, element.GetTransformedGeometryPrimitive(gluePointFrame));
			// Each axis gets a factor built from the size plus one outline weight against the size
			// itself, and the primitive is scaled about its own centre. A 10-unit side with a
			// 2.5-unit weight is compared as 12.5 against 10.
			float sizeX = (float)new Scale(size2D.Width + graphics.OutlineProperties.Weight.Weight, size2D.Width).Value;
			float sizeY = (float)new Scale(size2D.Height + graphics.OutlineProperties.Weight.Weight, size2D.Height).Value;
			geometryPrimitive.Scale(sizeX, sizeY, geometryPrimitive.Bounds.Center);
			if (allowGluing)
			{
				geometryPrimitive.RenderOutline(graphics);
			}
			else
			{
				// The two diagonals of the scaled bounds form the X drawn for a point that refuses
				// glue.
				new Line(new Point2D(geometryPrimitive.Bounds.Left, geometryPrimitive.Bounds.Top), new Point2D(geometryPrimitive.Bounds.Right, geometryPrimitive.Bounds.Bottom)).RenderOutline(graphics);
				new Line(new Point2D(geometryPrimitive.Bounds.Right, geometryPrimitive.Bounds.Top), new Point2D(geometryPrimitive.Bounds.Left, geometryPrimitive.Bounds.Bottom)).RenderOutline(graphics);
			}

			graphics.RestoreState(renderGraphicsState);
		}

		/// <summary>
		/// Throws on a null engine and draws nothing when there is no page or the ruler area is
		/// empty.
		/// </summary>
		protected virtual void DrawHorizontalRuler(IRenderEngine engine, Rectangle2D rect)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			if (Page != null && !rect.Width.IsEmpty && !rect.Height.IsEmpty)
			{
				MeasurementUnitType unitType = engine.Graphics.UnitType;
				ZoomLevel adjustedZoomLevel = AdjustedZoomLevel;
				// The bitmap is built only while the cached image is null and the zoom is at least
				// 3.0. Its size is the zoomed area in device pixels at the engine's DPI, rounded
				// up plus one pixel on each axis.
				if (imageHorzRuler == null && adjustedZoomLevel.Value >= 3.0)
				{
					SizeF sizeF = adjustedZoomLevel.OriginalToZoomed(rect.Size).ToSizeF(engine.Graphics.DpiX, engine.Graphics.DpiY);
					imageHorzRuler = new Bitmap((int)Math.Ceiling(sizeF.Width) + 1, (int)Math.Ceiling(sizeF.Height) + 1, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
					System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(imageHorzRuler);
					using (graphics)
					{
						using (RenderToScreenEngine renderToScreenEngine = new RenderToScreenEngine(graphics, unitType))
						{
							// The origin is set to the ruler area's location, so the ruler is
							// drawn from the bitmap's top-left corner at the adjusted zoom.
							renderToScreenEngine.Graphics.Origin = rect.Location.ToPointF(unitType);
							renderToScreenEngine.Graphics.ZoomLevel = (double)adjustedZoomLevel;
							renderToScreenEngine.Graphics.RenderArea = rect.ToRectangleF(unitType);
							Page.DrawHorizontalRuler(renderToScreenEngine, rect, false);
						}
					}
				}

				if (imageHorzRuler != null)
				{
					// The zoom is set to 100 only while the bitmap is placed, so it is drawn at
					// its own pixel size. The original zoom is put back afterwards. The position
					// is the ruler location, zoomed relative to the page view's visible rectangle.
					double zoomLevel = engine.Graphics.ZoomLevel;
					engine.Graphics.ZoomLevel = 100.0;
					engine.Graphics.DrawUnscaledImage(imageHorzRuler, adjustedZoomLevel.OriginalToZoomed(rect.Location, Page.PageView.ViewRectangle.Location).ToPointF(unitType));
					engine.Graphics.ZoomLevel = zoomLevel;
				}
				else
				{
					Page.DrawHorizontalRuler(engine, rect, false);
				}

				// Ruler hints are drawn on each call after the ruler, on both paths, so they are
				// never frozen into the cached bitmap.
				Page.HorizontalRuler.RenderRulerHints(engine, rect, Page.PageSize.Scale, System.Windows.Forms.Orientation.Horizontal);
			}
		}

		/// <summary>
		/// Shows a merge point as its owner-transformed frame in page coordinates. It is filled
		/// first and outlined second, so the outline lies on top of the fill.
		/// </summary>
		protected virtual void DrawMergeHint(PlugPoint mergePoint, IRenderGraphics graphics)
		{
			IRenderGraphicsState renderGraphicsState = graphics.SaveState();
			graphics.Transform = null;
			graphics.FillProperties = MergeHintFillProperties;
			graphics.OutlineProperties = MergeHintOutlineProperties;
			IGeometryPrimitive geometryPrimitive = CoordinateConverter.ContainerToPage(mergePoint.Owner, mergePoint.Owner.GetTransformedGeometryPrimitive(mergePoint.FrameRectangle));
			geometryPrimitive.RenderFill(graphics);
			geometryPrimitive.RenderOutline(graphics);
			graphics.RestoreState(renderGraphicsState);
		}

		/// <summary>
		/// The render area is set to the view rectangle before the three areas are calculated from
		/// the engine. The saved state is restored at the end, so this change does not reach later
		/// drawing. Each part is drawn only when its area is not empty.
		/// </summary>
		protected virtual void DrawRulers(IRenderEngine engine, Rectangle2D viewRect)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			if (Page != null && !viewRect.Width.IsEmpty && !viewRect.Height.IsEmpty)
			{
				IRenderGraphicsState renderGraphicsState = engine.Graphics.SaveState();
				MeasurementUnitType unitType = engine.Graphics.UnitType;
				engine.Graphics.RenderArea = viewRect.ToRectangleF(unitType);
				Rectangle2D verticalRect = Page.CalculateVerticalRulerArea(engine);
				Rectangle2D horizontalRect = Page.CalculateHorizontalRulerArea(engine);
				Rectangle2D rulersCrossbarBoxArea = Page.CalculateRulersCrossbarBoxArea(engine);
				if (!verticalRect.IsEmpty)
				{
					DrawVerticalRuler(engine, verticalRect);
				}

				if (!horizontalRect.IsEmpty)
				{
					DrawHorizontalRuler(engine, horizontalRect);
				}

				if (!rulersCrossbarBoxArea.IsEmpty)
				{
					DrawRulersCrossbarBox(engine, rulersCrossbarBoxArea);
				}

				engine.Graphics.RestoreState(renderGraphicsState);
			}
		}

		/// <summary>
		/// The crossbar box is handed straight to the page, with no bitmap caching.
		/// </summary>
		protected virtual void DrawRulersCrossbarBox(IRenderEngine engine, Rectangle2D rect)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			if (Page != null && !rect.Width.IsEmpty && !rect.Height.IsEmpty)
			{
				Page.DrawRulersCrossbarBox(engine, rect);
			}
		}

		/// <summary>
		/// Works like the horizontal ruler, with its own cached bitmap, the page's vertical ruler
		/// drawing and vertical ruler hints.
		/// </summary>
		protected virtual void DrawVerticalRuler(IRenderEngine engine, Rectangle2D rect)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			if (Page != null && !rect.Width.IsEmpty && !rect.Height.IsEmpty)
			{
				MeasurementUnitType unitType = engine.Graphics.UnitType;
				ZoomLevel adjustedZoomLevel = AdjustedZoomLevel;
				if (imageVertRuler == null && adjustedZoomLevel.Value >= 3.0)
				{
					SizeF sizeF = adjustedZoomLevel.OriginalToZoomed(rect.Size).ToSizeF(engine.Graphics.DpiX, engine.Graphics.DpiY);
					imageVertRuler = new Bitmap((int)Math.Ceiling(sizeF.Width) + 1, (int)Math.Ceiling(sizeF.Height) + 1, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
					System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(imageVertRuler);
					using (graphics)
					{
						using (RenderToScreenEngine renderToScreenEngine = new RenderToScreenEngine(graphics, unitType))
						{
							renderToScreenEngine.Graphics.Origin = rect.Location.ToPointF(unitType);
							renderToScreenEngine.Graphics.ZoomLevel = (double)adjustedZoomLevel;
							renderToScreenEngine.Graphics.RenderArea = rect.ToRectangleF(unitType);
							Page.DrawVerticalRuler(renderToScreenEngine, rect, false);
						}
					}
				}

				if (imageVertRuler != null)
				{
					double zoomLevel = engine.Graphics.ZoomLevel;
					engine.Graphics.ZoomLevel = 100.0;
					engine.Graphics.DrawUnscaledImage(imageVertRuler, adjustedZoomLevel.OriginalToZoomed(rect.Location, Page.PageView.ViewRectangle.Location).ToPointF(unitType));
					engine.Graphics.ZoomLevel = zoomLevel;
				}
				else
				{
					Page.DrawVerticalRuler(engine, rect, false);
				}

				Page.VerticalRuler.RenderRulerHints(engine, rect, Page.PageSize.Scale, System.Windows.Forms.Orientation.Vertical);
			}
		}

		/// <summary>
		/// Marks the virtual mouse position with a square outline and a filled ellipse. Nothing is
		/// drawn when the control point lies outside the client rectangle.
		/// </summary>
		protected internal virtual void DrawVirtualMousePositionHint(Point point, IRenderGraphics graphics)
		{
			if (ClientRectangle.Contains(point))
			{
				IRenderGraphicsState renderGraphicsState = graphics.SaveState();
				ZoomLevel zoomLevel = new ZoomLevel(graphics.ZoomLevel);
				graphics.OutlineProperties = VirtualMouseHintOutlineProperties;
				// The normal line weight is converted to unzoomed units, so the outline keeps one
				// screen thickness at any zoom.
				graphics.OutlineProperties.Weight = new LineWeight(zoomLevel.ZoomedToOriginal(LineWeight.Normal.Weight));
				graphics.FillProperties = VirtualMouseHintFillProperties;
				// The control-pixel point is first expressed in pixels at the control's DPI, then
				// mapped to page coordinates.
				Point2D point2D = new Point2D(point, DpiX, DpiY, MeasurementUnitType.Pixel);
				point2D = ControlToPage(point2D);
				Size2D hintAreaSize = ControlToPage(HintAreaSize);
				Rectangle2D rectangle2D = Rectangle2D.FromCenter(point2D, hintAreaSize);
				// The ellipse fits a box half the hint area's width and height, around the same
				// centre. For a hint area of 8 by 6 page units, the ellipse fills a 4 by 3 box.
				Rectangle2D inner = Rectangle2D.FromCenter(point2D, new Size2D(rectangle2D.Width / 2.0, rectangle2D.Height / 2.0));
				graphics.Transform = null;
				rectangle2D.RenderOutline(graphics);
				new Ellipse(inner).RenderFill(graphics);
				graphics.RestoreState(renderGraphicsState);
			}
		}

		/// <summary>
		/// Hints are drawn in order, so later ones paint over earlier ones: mouse hint, suspect
		/// glue points, start and end glue points, then start and end merge points.
		/// </summary>
		protected virtual void DrawVisualHints(IRenderEngine engine, Rectangle2D viewRect)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			IRenderGraphics graphics = engine.Graphics;
			// The mouse hint is skipped as soon as any virtual glue or merge point is set, because
			// those points are drawn instead.
			if (UsingVirtualMousePosition() && StartVirtualGluePoint == null && EndVirtualGluePoint == null && StartVirtualMergePoint == null && EndVirtualMergePoint == null)
			{
				DrawVirtualMousePositionHint(VirtualMousePosition, graphics);
			}

			foreach (SuspectGluePoint suspectGluePoint in suspectGluePoints)
			{
				DrawGlueHint(suspectGluePoint, graphics);
			}

			if (StartVirtualGluePoint != null)
			{
				DrawGlueHint(StartVirtualGluePoint, graphics);
			}

			if (EndVirtualGluePoint != null)
			{
				DrawGlueHint(EndVirtualGluePoint, graphics);
			}

			if (StartVirtualMergePoint != null)
			{
				DrawMergeHint(StartVirtualMergePoint, graphics);
			}

			if (EndVirtualMergePoint != null)
			{
				DrawMergeHint(EndVirtualMergePoint, graphics);
			}
		}

		/// <summary>
		/// Opens text editing for an element on this viewer's page. It throws when the element is
		/// null, is on no page, or is on another page. It does nothing when the element cannot edit
		/// text or the Diagram/Element/Edit feature is disabled.
		/// </summary>
		public void EditElementText(Element element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			if (element.Page == null)
			{
				throw new ArgumentException("Element must be on a page", "element");
			}

			if (element.Page != Page)
			{
				throw new ArgumentException("Element must be on the page in the viewer", "element");
			}

			if (element.CanEditText() && Owner.FeatureEnabled("Diagram", "Element", "Edit"))
			{
				element.Selected = true;
				// The new tool receives the tool that was current, and it is initialized before it
				// replaces currentTool.
				TextEditorTool textEditorTool = new TextEditorTool(element, currentTool);
				textEditorTool.Initialize(Owner, this);
				currentTool = textEditorTool;
			}
		}

		/// <summary>
		/// Looks for a glue partner for one visible connection point or plug point and records any
		/// it finds through AddSuspectGluePoint. Other point kinds and hidden points are ignored.
		/// </summary>
		protected void GenerateSuspectGluePoint(ElementPoint elementPoint, Size2D interactiveOffset, SimpleElementCollection elementsToExclude)
		{
			if (elementPoint == null)
			{
				throw new ArgumentNullException("elementPoint");
			}

			if (elementsToExclude == null)
			{
				throw new ArgumentNullException("elementsToExclude");
			}

			if (elementPoint.Visible && ((elementPoint is ConnectionPoint) || (elementPoint is PlugPoint)))
			{
				// The point is placed in page coordinates and shifted by the drag offset, so the
				// search uses where the point will be rather than where it is now.
				Point2D point2D = CoordinateConverter.ContainerToPage(elementPoint.Owner, elementPoint.Location);
				point2D.Offset((Point2D)interactiveOffset);
				MeasurementUnit minDistance = MeasurementUnit.Empty;
				if (elementPoint is ConnectionPoint)
				{
					// The snapping reach is the page's snapping strength in pixels for this point
					// kind, converted to page units at the next step.
					minDistance = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.GlueToElementConnectors], MeasurementUnitType.Pixel);
				}
				else if (elementPoint is PlugPoint)
				{
					minDistance = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.GlueToElementPlugs], MeasurementUnitType.Pixel);
				}

				minDistance = ControlToPage(minDistance);
				Element closestElement = GetClosestElement(point2D, minDistance, elementsToExclude);
				if (elementPoint is ConnectionPoint)
				{
					ElementPoint closestElementPoint = GetClosestElementPoint(typeof(PlugPoint), point2D, minDistance, false, false, elementsToExclude);
					// The nearest plug is accepted only when it is not connected to anything. Its
					// owner must also either be unselected with Glue in ShowInNormalState, or have
					// Glue in ShowInSelectedState whether selected or not.
					if (closestElementPoint != null && ((!closestElementPoint.Owner.Selected && (closestElementPoint.Owner.Behavior.ShowInNormalState & ElementBehavior.Glue) == ElementBehavior.Glue) || (closestElementPoint.Owner.Behavior.ShowInSelectedState & ElementBehavior.Glue) == ElementBehavior.Glue) && (closestElementPoint as PlugPoint).ConnectedTo == null)
					{
						AddSuspectGluePoint(closestElementPoint, elementPoint, elementPoint.Owner, interactiveOffset);
					}
				}
				else if (elementPoint is PlugPoint)
				{
					// For a plug, a nearby connection point comes first. Dynamic gluing onto the
					// closest element's outline is tried only when no connection point is in
					// reach.
					ElementPoint closestElementPoint2 = GetClosestElementPoint(typeof(ConnectionPoint), point2D, minDistance, false, false, elementsToExclude);
					if (closestElementPoint2 != null)
					{
						AddSuspectGluePoint(elementPoint, closestElementPoint2, elementPoint.Owner, interactiveOffset);
					}
					else if (closestElement != null && closestElement.CanGlueDynamically(elementPoint))
					{
						Point2D point2D2 = CoordinateConverter.PageToContainer(closestElement, point2D);
						if (closestElement.ConvertToClosestLocationOnGeometryOutline(ref point2D2, MeasurementUnit.Empty))
						{
							Point2D point2D3 = CoordinateConverter.ContainerToPage(closestElement, point2D2);
							// The drag offset is corrected by the distance from the point to where
							// it snaps onto the outline. A point at (10, 5) that snaps to (12, 5)
							// with offset (3, 0) ends with offset (5, 0).
							Size2D interactiveOffset2 = interactiveOffset + (Size2D)(point2D3 - point2D);
							AddSuspectGluePoint(elementPoint, closestElement, interactiveOffset2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs two passes for the dragged element, one for its connection points and one for its
		/// plug points. Each pass first checks whether anything within that point kind's page
		/// bounds, shifted by the drag offset, could take a glue. Only then does it search partners
		/// point by point. Without a page it returns at once.
		/// </summary>
		protected void GenerateSuspectGluePoints(Element element, Size2D interactiveOffset, SimpleElementCollection elementsToExclude)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			if (elementsToExclude == null)
			{
				throw new ArgumentNullException("elementsToExclude");
			}

			if (Page == null)
			{
				return;
			}

			Rectangle2D elementPointsBounds = element.GetElementPointsBounds(typeof(ConnectionPoint), true);
			// An empty bounds rectangle, such as for an element with no connection points, skips
			// the whole pass.
			if (!elementPointsBounds.Width.IsEmpty && !elementPointsBounds.Height.IsEmpty)
			{
				elementPointsBounds = CoordinateConverter.ContainerToPage(element, elementPointsBounds).Bounds;
				elementPointsBounds.Offset((Point2D)interactiveOffset);
				System.Collections.ICollection collection = VisibleElements;
				// When the page has a hit-testing grid, only the elements it returns for the
				// bounds are checked, not every visible element.
				if (Page.HitTestingGrid != null)
				{
					collection = Page.HitTestingGrid.GetElementsForHitTesting(elementPointsBounds);
				}

				bool flag = false;
				foreach (Element item in collection)
				{
					if (elementsToExclude.Contains(item) || !element.IsVisible("Screen"))
					{
						continue;
					}

					if (item.HasVisibleElementPoints(typeof(PlugPoint), visibleOnly: true) || item.HasVisibleElementPoints(typeof(PlugPoint), visibleOnly: false))
					{
						foreach (PlugPoint plugPoint in item.PlugPoints)
						{
							if (plugPoint.ConnectedTo == null)
							{
								Rectangle2D bounds = plugPoint.Bounds;
								Rectangle2D bounds2 = CoordinateConverter.ContainerToPage(item, bounds).Bounds;
								if (bounds2.IntersectsWith(elementPointsBounds))
								{
									flag = true;
									break;
								}
							}
						}
					}

					// Containers are searched through CheckForPlugPointsInContainer when the
					// element's own plug points did not match. The loop stops at the first match.
					if (!flag && item is IElementContainer)
					{
						flag = CheckForPlugPointsInContainer(item as IElementContainer, elementPointsBounds, elementsToExclude);
					}

					if (flag)
					{
						break;
					}
				}

				if (flag)
				{
					foreach (ConnectionPoint connectionPoint in element.ConnectionPoints)
					{
						// Dynamic connection points are left out of the per-point search.
						if (!(connectionPoint is DynamicConnectionPoint))
						{
							GenerateSuspectGluePoint(connectionPoint, interactiveOffset, elementsToExclude);
						}
					}
				}
			}

			elementPointsBounds = element.GetElementPointsBounds(typeof(PlugPoint), true);
			if (!elementPointsBounds.Width.IsEmpty && !elementPointsBounds.Height.IsEmpty)
			{
				elementPointsBounds = CoordinateConverter.ContainerToPage(element, elementPointsBounds).Bounds;
				elementPointsBounds.Offset((Point2D)interactiveOffset);
				System.Collections.ICollection collection = VisibleElements;
				if (Page.HitTestingGrid != null)
				{
					collection = Page.HitTestingGrid.GetElementsForHitTesting(elementPointsBounds);
				}

				bool flag2 = false;
				foreach (Element item2 in collection)
				{
					if (elementsToExclude.Contains(item2) || !element.IsVisible("Screen"))
					{
						continue;
					}

					// Any candidate that can glue dynamically is enough to start the plug-point
					// search, whatever its connection points are.
					if (item2.CanGlueDynamically())
					{
						flag2 = true;
						break;
					}

					if (item2.HasVisibleElementPoints(typeof(ConnectionPoint)))
					{
						foreach (ConnectionPoint connectionPoint2 in item2.ConnectionPoints)
						{
							if (connectionPoint2.Visible)
							{
								Rectangle2D bounds3 = connectionPoint2.Bounds;
								Rectangle2D bounds4 = CoordinateConverter.ContainerToPage(item2, bounds3).Bounds;
								if (bounds4.IntersectsWith(elementPointsBounds))
								{
									flag2 = true;
									break;
								}
							}
						}
					}

					if (!flag2 && item2 is IElementContainer)
					{
						flag2 = CheckForConnectionPointsInContainer(item2 as IElementContainer, elementPointsBounds, elementsToExclude);
					}

					if (flag2)
					{
						break;
					}
				}

				if (flag2)
				{
					// Every plug point of the element is tried. GenerateSuspectGluePoint still
					// skips hidden ones.
					foreach (PlugPoint plugPoint2 in element.PlugPoints)
					{
						GenerateSuspectGluePoint(plugPoint2, interactiveOffset, elementsToExclude);
					}
				}
			}
		}

		/// <summary>
		/// Searches with an empty exclusion list. The point must already be in page coordinates.
		/// </summary>
		public Element GetClosestElement(Point2D testPoint)
		{
			return GetClosestElement(testPoint, new SimpleElementCollection());
		}

		/// <summary>
		/// The control-pixel point is read at the control's DPI in the page's unit type, then
		/// mapped to page coordinates. This overload returns null when no page is shown.
		/// </summary>
		public Element GetClosestElement(Point testPoint)
		{
			if (Page == null)
			{
				return null;
			}

			Point2D testPoint2 = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
			testPoint2 = ControlToPage(testPoint2);
			return GetClosestElement(testPoint2, new SimpleElementCollection());
		}

		public Element GetClosestElement(Point2D testPoint, MeasurementUnit range)
		{
			return GetClosestElement(testPoint, range, out _);
		}

		public Element GetClosestElement(Point2D testPoint, SimpleElementCollection elementsToExclude)
		{
			return GetClosestElement(testPoint, elementsToExclude, out _);
		}

		/// <summary>
		/// Like the other control-point overloads, this returns null without a page and converts
		/// the point before searching within the range.
		/// </summary>
		public Element GetClosestElement(Point testPoint, MeasurementUnit range)
		{
			if (Page == null)
			{
				return null;
			}

			Point2D testPoint2 = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
			testPoint2 = ControlToPage(testPoint2);
			return GetClosestElement(testPoint2, range, new SimpleElementCollection());
		}

		public Element GetClosestElement(Point testPoint, SimpleElementCollection elementsToExclude)
		{
			if (Page == null)
			{
				return null;
			}

			Point2D testPoint2 = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
			testPoint2 = ControlToPage(testPoint2);
			return GetClosestElement(testPoint2, elementsToExclude, out _);
		}

		/// <summary>
		/// Also reports, through distance, the value returned by the full overload, and excludes no
		/// elements.
		/// </summary>
		public Element GetClosestElement(Point2D testPoint, MeasurementUnit range, out MeasurementUnit distance)
		{
			return GetClosestElement(testPoint, range, new SimpleElementCollection(), out distance);
		}

		public Element GetClosestElement(Point2D testPoint, MeasurementUnit range, SimpleElementCollection elementsToExclude)
		{
			return GetClosestElement(testPoint, range, elementsToExclude, out _);
		}
	}
}
