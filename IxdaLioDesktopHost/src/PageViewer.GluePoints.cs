/*
 * Snaps a tool's start point to pending glue or merge targets and keeps an adjusted zoom level in
 * step with the page. It also gates undo and redo through the active tool and maintains plug-point
 * connections. When a tool finishes an element, it commits the pending start and end glue and
 * merge points. It converts between control, page and world coordinates and paints the background,
 * contents, active tool and glue hints. These members share StartVirtualGluePoint,
 * EndVirtualGluePoint, the virtual merge points, suspectGluePoints, currentTool and
 * adjustedZoomLevel. The control-to-page conversions read AdjustedZoomLevel, so they follow
 * whatever AdjustZoomLevel last settled on.
 */
namespace IxdaLio.DesktopHost {
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using IxdaLio.CycadDOM;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.DesktopHost.Tools;
	using IxdaLio.CycadDOM.Measurement;

	public partial class PageViewer : System.Windows.Forms.UserControl {
		#region methods
		#region public instance methods
		/// <summary>
		/// Returns a control pixel position, trying targets in a fixed priority order. A
		/// committable start glue point wins first, then the start merge point, then general
		/// snapping when the virtual mouse position is in use. With no page, or when none of these
		/// apply, the input point comes back unchanged.
		/// </summary>
		public Point AdjustStartPoint(Point point) {
			if(Page != null) {
				#region prepare snapping stuff
				if(Owner.CurrentToolInfo.UsesVirtualGluePoints) {
					// A glue point that has neither a connection point nor dynamic gluing falls
					// through to the merge and snapping branches, even for tools that use glue
					// points.
					if(StartVirtualGluePoint != null && (StartVirtualGluePoint.ConnectionPoint != null || StartVirtualGluePoint.IsDynamic)) {
						if(StartVirtualGluePoint.CanCommit()) {
							Point2D PointLocation = StartVirtualGluePoint.Location;
							// The page location is converted to control units, turned into pixels
							// with the horizontal and vertical DPI, and rounded to the nearest
							// whole pixel.
							point = Point.Round(PageToControl(PointLocation).ToPointF(DpiX, DpiY));
							return point;
						}
					}
				}
				if(Owner.CurrentToolInfo.UsesVirtualMergePoints && StartVirtualMergePoint != null) {
					// The merge point's location is relative to its owner's container, so it must
					// be brought into page coordinates before PageToControl.
					Point2D PointLocation = CoordinateConverter.ContainerToPage(StartVirtualMergePoint.Owner, StartVirtualMergePoint.Location);
					point = Point.Round(PageToControl(PointLocation).ToPointF(DpiX, DpiY));
					return point;
				}
				if(UsingVirtualMousePosition()) {
					SnappingOptions FindableSnappingOptions = SnappingOptions.All;
					if(Owner.CurrentToolInfo.UsesVirtualGluePoints) {
						// XOR toggles the ignore bit, so glue-point snapping is handled
						// differently only for tools that use virtual glue points.
						FindableSnappingOptions ^= SnappingOptions.IgnoreGluePoints;
					}
					if(Owner.CurrentToolInfo.UsesVirtualMergePoints) {
						FindableSnappingOptions ^= SnappingOptions.IgnoreMergePoints;
					}
					Element ClosestElement = null;
					// A closest element is looked up only if the tool's options, the page's SnapTo
					// flags and the four point-related flags share at least one bit. Otherwise
					// AdjustPointForSnapping receives a null element.
					if((FindableSnappingOptions & Page.SnapTo & (SnappingOptions.IgnoreMergePoints | SnappingOptions.IgnoreGluePoints | SnappingOptions.IgnorePlugPoints | SnappingOptions.IgnoreConnectionPoints)) != 0) {

						#region find ClosestElement (may be null)
						// The search radius starts as the largest snapping strength, in pixels,
						// for the active options. ControlToPage then turns it into page units at
						// the adjusted zoom.
						MeasurementUnit ClosestElementDistance = UnitPixel.FromPixel(Page.SnappingStrength.GetMaxStrength(FindableSnappingOptions & Page.SnapTo), MeasurementUnitType.Pixel);
						ClosestElementDistance = ControlToPage(ClosestElementDistance);
						ClosestElement =GetClosestElement(point, ClosestElementDistance);
						#endregion
					}
					SnappingOptions appliedSnappingX;
					SnappingOptions appliedSnappingY;
					// Which kinds of snapping were applied on each axis is reported through these
					// out values but not used here.
					point = AdjustPointForSnapping(point, null, ClosestElement, FindableSnappingOptions, out appliedSnappingX, out appliedSnappingY);
				}
				#endregion
			}
			return point;
		}

		#region AdjustZoomLevel
		/// <summary>
		/// The AdjustingZoomLevel guard stops re-entrant calls, for example from
		/// UpdatePageRenderSize or NormalizePadArea, from restarting the adjustment while one is
		/// running.
		/// </summary>
		protected virtual void AdjustZoomLevel() {
			if(!AdjustingZoomLevel) {
				NeedAdjustZoomLevel = false;

				this.adjustingZoomLevel = true;
				if(Page == null) {
					// With no page there is nothing to measure against, so the zoom falls back to
					// a plain 100 percent.
					adjustedZoomLevel = new ZoomLevel(PredefinedZoomValue.ZoomX100);
				} else {
					PageZoomOption zOption = Page.PageView.ZoomOption;
					ZoomLevel oldZoomLevel = AdjustedZoomLevel;
					if(oldZoomLevel == null) {
						// On the first adjustment no earlier adjusted level exists, so the page's
						// own zoom level serves as the baseline for change detection.
						oldZoomLevel = Page.ZoomLevel;
					}
					adjustedZoomLevel = Page.PageView.ZoomLevel;

					#region adjust ZoomLevel to prevent glitches on ruler & gridline
					// A zero zoom is skipped because the tick interval would measure zero pixels
					// and the division below would be meaningless.
					if(Page.PageView.ZoomLevel.Value != 0) {
						MeasurementUnit minorTickIntervalOriginal = Page.VerticalRuler.GetMinorTickInterval(Page.PageView.ZoomLevel,
							this.Page.PageSize.Scale);
						double currIntervalPixelFraction = Page.PageView.ZoomLevel.OriginalToZoomed(minorTickIntervalOriginal).ToPixel(DpiY).Value;
						double newZoomScaleFactor = 1.0;
						// Measures how many screen pixels one minor ruler tick covers and computes
						// the factor that would round it to whole pixels. For example, 1.4 px
						// gives 1/1.4, about 0.714, while 7.4 px gives 7/7.4, about 0.946.
						newZoomScaleFactor = Math.Round(currIntervalPixelFraction) / currIntervalPixelFraction;
						// Only corrections larger than 10 percent are applied. The 7.4 px case
						// keeps its zoom, but the 1.4 px case is rescaled so the ticks land on
						// exactly 1 px.
						if(Math.Abs(newZoomScaleFactor - 1.0) > 0.1) {
							adjustedZoomLevel = new ZoomLevel(adjustedZoomLevel.Value * newZoomScaleFactor);
						}
					}
					#endregion

					// The render size and cached ruler images depend on the zoom, so they are
					// rebuilt only when the adjusted level actually changed.
					if(oldZoomLevel != this.adjustedZoomLevel) {
						UpdatePageRenderSize();
						if(imageHorzRuler != null) {
							imageHorzRuler.Dispose();
							imageHorzRuler = null;
						}
						if(imageVertRuler != null) {
							imageVertRuler.Dispose();
							imageVertRuler = null;
						}
					}

					if(NeedNormalizePadArea) {
						NormalizePadArea();
					}
				}
				this.adjustingZoomLevel = false;
			}
		}
		#endregion

		/// <summary>
		/// The active tool decides whether redo may run and may replace itself, so its return value
		/// becomes the new currentTool, possibly null. With no tool, redo is always allowed.
		/// </summary>
		[Description("Determines if the current redo execution should be allowed or not.")]
		public bool AllowRedoExecution() {
			if(CurrentTool == null) return true;
			bool result;
			Rectangle invalidateRect = CurrentTool.BoundingRectangle;
			this.currentTool = CurrentTool.AllowRedoExecution(out result);
			if(currentTool != null) {
				Rectangle newToolBounds = currentTool.BoundingRectangle;
				// The old and new tool bounds are unioned so that both the old drawing and the new
				// one get repainted. If the old bounds were empty, only the new bounds are used.
				if(!invalidateRect.Size.IsEmpty) {
					invalidateRect = Rectangle.Union(invalidateRect, newToolBounds);
				}
				else {
					invalidateRect = newToolBounds;
				}
			}
			if(!invalidateRect.Size.IsEmpty) {
				Invalidate(invalidateRect);
				// Update forces an immediate repaint, except while the page is in a bulk update,
				// where the invalidated area is left for a later paint.
				if(Page == null || !Page.BulkUpdate) {
					Update();
				}
			}
			return result;
		}

		/// <summary>
		/// Follows the same invalidate-and-replace pattern as AllowRedoExecution, but asks the tool
		/// about undo.
		/// </summary>
		[Description("Determines if the current undo execution should be allowed or not.")]
		public bool AllowUndoExecution() {
			if(CurrentTool == null) return true;
			bool result;
			Rectangle invalidateRect = CurrentTool.BoundingRectangle;
			this.currentTool = CurrentTool.AllowUndoExecution(out result);
			if(currentTool != null) {
				Rectangle newToolBounds = currentTool.BoundingRectangle;
				if(!invalidateRect.Size.IsEmpty) {
					invalidateRect = Rectangle.Union(invalidateRect, newToolBounds);
				}
				else {
					invalidateRect = newToolBounds;
				}
			}
			if(!invalidateRect.Size.IsEmpty) {
				Invalidate(invalidateRect);
				if(Page == null || !Page.BulkUpdate) {
					Update();
				}
			}
			return result;
		}

		public void BreakGluedPoint(ElementPoint elementPoint) {
			if(elementPoint == null) {
				throw new ArgumentNullException("elementPoint");
			}
			// Only plug points hold a connection, so calling this with any other kind of element
			// point does nothing.
			if(elementPoint is PlugPoint) {
				(elementPoint as PlugPoint).ConnectedTo = null;
			}
		}

		/// <summary>
		/// Disconnects each of the element's connected plug points unless the target's owner is
		/// excluded or sits inside an excluded container. This keeps connections among elements
		/// that are handled together intact.
		/// </summary>
		public void BreakGluedPoints(Element element, SimpleElementCollection elementsToExclude) {
			if(element == null) {
				throw new ArgumentNullException("element");
			}
			if(elementsToExclude == null) {
				throw new ArgumentNullException("elementsToExclude");
			}
			#region build elementsToExcludeAsContainers
			// Only excluded elements that are containers can have descendants, so they are
			// gathered once up front. The per-plug-point descendant check then runs over this
			// shorter list.
			SimpleElementCollection elementsToExcludeAsContainers = new SimpleElementCollection();
			foreach(Element currEl in elementsToExclude) {
				if(currEl is IElementContainer) {
					elementsToExcludeAsContainers.Add(currEl);
				}
			}
			#endregion
			foreach(PlugPoint plugPoint in element.PlugPoints) {
				if(plugPoint.ConnectedTo != null) {
					Element plugPointOwner = plugPoint.ConnectedTo.Owner;
					// Here stop means the connection should be broken. It starts true when the
					// target owner is not itself excluded and is cleared if any excluded container
					// holds that owner.
					bool stop = !elementsToExclude.Contains(plugPointOwner);
					if(stop && elementsToExcludeAsContainers.Count > 0) {
						foreach(Element currEl in elementsToExcludeAsContainers) {
							if(BaseObject.IsDescendantObject(currEl, plugPointOwner)) {
								stop = false;
								break;
							}
						}
					}
					if(stop) {
						plugPoint.ConnectedTo = null;
					}
				}
			}
		}

		#region CalculatePageRenderSize methods
		/// <summary>
		/// Converts the client area from pixels into page units. It applies the page's own zoom and
		/// then undoes the adjusted zoom, so any rounding AdjustZoomLevel made to the zoom shows up
		/// in the size. With no page, the result is empty.
		/// </summary>
		public Size2D CalculatePageRenderSize() {
			if(Page == null) {
				return Size2D.Empty;
			}
			Size controlSize = ClientSize;
			Size2D renderSize = new Size2D(controlSize, DpiX, DpiY, Page.PageUnitType);
			renderSize = Page.ZoomLevel.OriginalToZoomed(renderSize);
			return AdjustedZoomLevel.ZoomedToOriginal(renderSize);
		}
		#endregion

		/// <summary>
		/// A null point or an owner that refuses gluing yields false. A connection point used as a
		/// start must carry the In flag, and one used as an end must carry the Out flag. For
		/// example, an Out-only point tested with start set to true is rejected. Other point types
		/// need only the owner's consent.
		/// </summary>
		protected bool CanGlueToVirtualGluePoint(ElementPoint virtualGluePoint, bool start) {
			if(virtualGluePoint == null) {
				return false;
			}
			if(!virtualGluePoint.Owner.CanGlue(virtualGluePoint)) {
				return false;
			}
			if(virtualGluePoint is ConnectionPoint) {
				ConnectionPoint connectionPoint = (ConnectionPoint) virtualGluePoint;
				if((connectionPoint.Type & ConnectionPointType.In) != ConnectionPointType.In && start
					|| (connectionPoint.Type & ConnectionPointType.Out) != ConnectionPointType.Out && !start) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Recursively reports whether any visible, non-excluded element in the container can glue
		/// dynamically or has a visible connection point whose page bounds meet testBounds. Nested
		/// containers are searched the same way.
		/// </summary>
		private bool CheckForConnectionPointsInContainer(IElementContainer container, Rectangle2D testBounds, SimpleElementCollection elementsToExclude) {
			ICollection candidateElements = container.Elements;
			// When the container keeps a hit-testing grid, only the elements the grid returns for
			// testBounds are examined instead of every child.
			if(container is ElementContainer && ((container as ElementContainer).HitTestingGrid != null)) {
				candidateElements = (container as ElementContainer).HitTestingGrid.GetElementsForHitTesting(testBounds);
			}
			foreach(Element element in candidateElements) {
				if(element.IsVisible("Screen") && !elementsToExclude.Contains(element)) {
					if(element.CanGlueDynamically()) {
						return true;
					}
					else if(element.HasVisibleElementPoints(typeof(ConnectionPoint))) {
						foreach(ConnectionPoint connectionPoint in element.ConnectionPoints) {
							if(connectionPoint.Visible) {
								Rectangle2D bounds = connectionPoint.Bounds;
								// Connection point bounds are relative to the owning element's
								// container, so they are converted to page coordinates before
								// being compared with testBounds.
								Rectangle2D transformedBounds = CoordinateConverter.ContainerToPage(element, bounds).Bounds;
								if(transformedBounds.IntersectsWith(testBounds)) {
									return true;
								}
							}
						}
					}
					if(element is IElementContainer && CheckForConnectionPointsInContainer(element as IElementContainer,
						testBounds, elementsToExclude)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Works like CheckForConnectionPointsInContainer, but looks for free plug points. Only
		/// plug points with no current connection count, and dynamic gluing plays no part.
		/// </summary>
		private bool CheckForPlugPointsInContainer(IElementContainer container, Rectangle2D testBounds, SimpleElementCollection elementsToExclude) {
			ICollection candidateElements = container.Elements;
			if(container is ElementContainer && ((container as ElementContainer).HitTestingGrid != null)) {
				candidateElements = (container as ElementContainer).HitTestingGrid.GetElementsForHitTesting(testBounds);
			}
			foreach(Element element in candidateElements) {
				if(element.IsVisible("Screen") && !elementsToExclude.Contains(element)) {
					if(element.HasVisibleElementPoints(typeof(PlugPoint), true)
						|| element.HasVisibleElementPoints(typeof(PlugPoint), false)) {
						foreach(PlugPoint plugPoint in element.PlugPoints) {
							if(plugPoint.ConnectedTo == null) {
								Rectangle2D bounds = plugPoint.Bounds;
								Rectangle2D transformedBounds = CoordinateConverter.ContainerToPage(element, bounds).Bounds;
								if(transformedBounds.IntersectsWith(testBounds)) {
									return true;
								}
							}
						}
					}
					if(element is IElementContainer && CheckForPlugPointsInContainer(element as IElementContainer,
						testBounds, elementsToExclude)) {
						return true;
					}
				}
			}
			return false;
		}

		public void CheckGluedPointIntegrity(ElementPoint elementPoint) {
			if(elementPoint == null) {
				throw new ArgumentNullException("elementPoint");
			}
			if(elementPoint is PlugPoint) {
				PlugPoint plugPoint = (PlugPoint) elementPoint;
				if(plugPoint.ConnectedTo != null) {
					// Both ends are converted to world coordinates because the plug point's owner
					// and the connected owner may live in different containers.
					Point2D plugType = CoordinateConverter.ContainerToWorld(plugPoint.Owner, plugPoint.Location);
					Point2D connectionType = CoordinateConverter.ContainerToWorld(plugPoint.ConnectedTo.Owner, plugPoint.ConnectedTo.Location);
					// The match is exact, so any difference between the two world locations
					// disconnects the plug point.
					if(plugType != connectionType) {
						plugPoint.ConnectedTo = null;
					}
				}
			}
		}

		public void CheckGluedPointsIntegrity(Element element) {
			if(element == null) {
				throw new ArgumentNullException("element");
			}
			foreach(PlugPoint plugPoint in element.PlugPoints) {
				CheckGluedPointIntegrity(plugPoint);
			}
		}

		/// <summary>
		/// Each suspect point's hint area is redrawn before the list is emptied, so the on-screen
		/// hints for those points get repainted.
		/// </summary>
		public void ClearSuspectGluePoints() {
			foreach(SuspectGluePoint suspectPoint in suspectGluePoints) {
				RedrawGlueHintArea(suspectPoint, false);
			}
			suspectGluePoints.Clear();
		}

		/// <summary>
		/// The suspect points are committed in list order. The list itself is not cleared here, so
		/// ClearSuspectGluePoints has to be called separately.
		/// </summary>
		public void CommitSuspectGluePoints() {
			for(int i = 0; i < suspectGluePoints.Count; i++) {
				((SuspectGluePoint) suspectGluePoints[i]).Commit();
			}
		}

		/// <summary>
		/// Glues the new element's start and end plug points to their pending targets, then places
		/// the element in the right container and stacking order, reroutes it if needed, and clears
		/// both virtual glue points. It must therefore run only once per created element.
		/// </summary>
		internal void CommitVirtualGluePoints(Element createdElement, PlugPoint start, PlugPoint end) {
			#region glue start point
			if(StartVirtualGluePoint != null) {
				// This branch handles a start target that is a whole element rather than a point,
				// when an end target exists. A connection point on that element must then be
				// chosen to suit the other end.
				if(!StartVirtualGluePoint.IsDynamic && StartVirtualGluePoint.ConnectionPoint == null
					&& EndVirtualGluePoint != null) {
					ConnectionPoint endCP;
					if(EndVirtualGluePoint.ConnectionPoint == null && !EndVirtualGluePoint.IsDynamic) {
						ConnectionPoint startCP;
						// When both targets are whole elements, the closest pair of connection
						// points is taken. The first out value is the one used for the start plug
						// point, whatever its variable name suggests.
						ElementFunctionality.GetClosestConnectionPoints(StartVirtualGluePoint.Element, EndVirtualGluePoint.Element, start, end,
							out endCP, out startCP);
					}
					else {
						Point2D otherPoint = Point2D.Empty;
						if(EndVirtualGluePoint.IsDynamic) {
							otherPoint = EndVirtualGluePoint.Location;
							otherPoint = CoordinateConverter.PageToContainer(EndVirtualGluePoint.Element, otherPoint);
						}
						else {
							otherPoint = EndVirtualGluePoint.ConnectionPoint.Location;
						}
						// If the two elements sit in different containers, the other end's
						// location is mapped through world coordinates into the start element's
						// container so the distances compare like with like.
						if(StartVirtualGluePoint.Element.Container != EndVirtualGluePoint.Element.Container) {
							otherPoint = CoordinateConverter.ContainerToWorld(EndVirtualGluePoint.Element,
								otherPoint);
							otherPoint = CoordinateConverter.WorldToContainer(StartVirtualGluePoint.Element,
								otherPoint);
						}
						// The start plug point may only glue to a connection point carrying the In
						// flag, matching the rule in CanGlueToVirtualGluePoint.
						endCP = ElementFunctionality.GetClosestConnectionPoint(StartVirtualGluePoint.Element,
							ConnectionPointType.In, otherPoint, start);
					}
					if(endCP != null) {
						StartVirtualGluePoint.Element.Glue(start, endCP);
					}
				}
				else {
					// A connection point or dynamic target, or a whole-element target with no end
					// target, is committed directly onto the start plug point.
					StartVirtualGluePoint.Commit(start);
				}
			}
			#endregion
			#region glue end point
			if(EndVirtualGluePoint != null) {
				// This mirrors the start section but searches for Out connection points for the
				// end plug point. It uses the second out value of GetClosestConnectionPoints.
				if(!EndVirtualGluePoint.IsDynamic && EndVirtualGluePoint.ConnectionPoint == null
					&& StartVirtualGluePoint != null) {
					ConnectionPoint startCP;
					if(StartVirtualGluePoint.ConnectionPoint == null && !StartVirtualGluePoint.IsDynamic) {
						ConnectionPoint endCP;
						ElementFunctionality.GetClosestConnectionPoints(StartVirtualGluePoint.Element, EndVirtualGluePoint.Element, start, end,
							out endCP, out startCP);
					}
					else {
						Point2D otherPoint = Point2D.Empty;
						if(StartVirtualGluePoint.IsDynamic) {
							otherPoint = StartVirtualGluePoint.Location;
							otherPoint = CoordinateConverter.PageToContainer(StartVirtualGluePoint.Element, otherPoint);
						}
						else {
							otherPoint = StartVirtualGluePoint.ConnectionPoint.Location;
						}
						if(StartVirtualGluePoint.Element.Container != EndVirtualGluePoint.Element.Container) {
							otherPoint = CoordinateConverter.ContainerToWorld(StartVirtualGluePoint.Element,
								otherPoint);
							otherPoint = CoordinateConverter.WorldToContainer(EndVirtualGluePoint.Element,
								otherPoint);
						}
						startCP = ElementFunctionality.GetClosestConnectionPoint(EndVirtualGluePoint.Element,
							ConnectionPointType.Out, otherPoint, end);
					}
					if(startCP != null) {
						EndVirtualGluePoint.Element.Glue(end, startCP);
					}
				}
				else {
					EndVirtualGluePoint.Commit(end);
				}
			}
			// When both targets share a container, the new element is moved into it. If the
			// targets are different elements, it is placed one above the higher of their z-orders
			// so it draws over both; for example, orders 3 and 7 give 8.
			if(StartVirtualGluePoint != null && StartVirtualGluePoint.Element != null && EndVirtualGluePoint != null
				&& EndVirtualGluePoint.Element != null && StartVirtualGluePoint.Element.Container == EndVirtualGluePoint.Element.Container) {
				createdElement.Container = StartVirtualGluePoint.Element.Container;
				if(StartVirtualGluePoint.Element != EndVirtualGluePoint.Element) {
					int startZOrder = StartVirtualGluePoint.Element.GetZOrder(createdElement.Container);
					int endZOrder = EndVirtualGluePoint.Element.GetZOrder(createdElement.Container);
					int zOrder = Math.Max(startZOrder, endZOrder) + 1;
					createdElement.Container.Elements.Move(createdElement, zOrder);
				}
			}
			#endregion
			#region reroute RoutingLine
			// Rerouting runs only after both ends are glued, so the route is computed between the
			// final attachment points.
			if(StartVirtualGluePoint != null && EndVirtualGluePoint != null
				&& createdElement is ElementRoutingLine
				&& (createdElement as ElementRoutingLine).RerouteAutomatically) {
				(createdElement as ElementRoutingLine).Reroute(false);
			}
			#endregion
			// Clearing both points ensures the next tool action starts without stale glue targets.
			StartVirtualGluePoint = null;
			EndVirtualGluePoint = null;
		}

		/// <summary>Commits the VirtualMergePoints to a given Element.  This method clears both VirtualMergePoints afterwards.</summary>
		/// <param name="createdElement">The Element to commit to.</param>
		/// <returns>A new merged Element.</returns>
		internal Element CommitVirtualMergePoints(Element createdElement) {
			if(createdElement == null) {
				throw new ArgumentNullException("createdElement");
			}
			Element element1 = StartVirtualMergePoint != null ? StartVirtualMergePoint.Owner : null;
			Element element2 = EndVirtualMergePoint != null ? EndVirtualMergePoint.Owner : null;
			// Both merge points are cleared before any merge runs, so they are reset even if a
			// merge call fails.
			this.StartVirtualMergePoint = null;
			this.EndVirtualMergePoint = null;

			Element mergedElement = createdElement;
			if(element1 != null) {
				// Either side's consent is enough to merge. The start element's shape goes first
				// and the end element's last, keeping the start-to-end order.
				if(element1.CanMerge(mergedElement) || mergedElement.CanMerge(element1)) {
					mergedElement = PrimitiveElementFunctionality.Merge(element1, mergedElement, true);
				}
			}
			// A single element that holds both merge points is merged only once.
			if(element2 != null && element2 != element1) {
				if(mergedElement.CanMerge(element2) || element2.CanMerge(mergedElement)) {
					mergedElement = PrimitiveElementFunctionality.Merge(mergedElement, element2, true);
				}
			}
			LastBuiltElement = mergedElement;
			return mergedElement;
		}

		#region Control-Page-World coordinates transformations
		/// <summary>
		/// Removes the adjusted zoom and then shifts by the view rectangle's origin, so a control
		/// point maps to its position on the page. With no page, the value is returned as is.
		/// </summary>
		public Point2D ControlToPage(Point2D client) {
			if(Page == null) {
				return client;
			}
			Point2D result = AdjustedZoomLevel.ZoomedToOriginal(client);
			result.Offset(Page.PageView.ViewRectangle.Location);
			return result;
		}

		public Rectangle2D ControlToPage(Rectangle2D client) {
			// Only the location receives the view offset. The size goes through the size overload,
			// which only removes the zoom.
			return new Rectangle2D(ControlToPage(client.Location), ControlToPage((Size2D) client.Size));
		}

		public Size2D ControlToPage(Size2D client) {
			if(Page == null) {
				return client;
			}
			return AdjustedZoomLevel.ZoomedToOriginal(client);
		}

		public MeasurementUnit ControlToPage(MeasurementUnit client) {
			if(Page == null) {
				return client;
			}
			return AdjustedZoomLevel.ZoomedToOriginal(client);
		}

		public Point2D ControlToWorld(Point2D client) {
			if(Page == null) {
				return client;
			}
			// Control coordinates reach world coordinates by way of page coordinates, so the view
			// offset and adjusted zoom apply first.
			return Page.PageToWorld(ControlToPage(client));
		}

		public Rectangle2D ControlToWorld(Rectangle2D client) {
			return new Rectangle2D(ControlToWorld(client.Location), ControlToWorld(client.Size));
		}

		public Size2D ControlToWorld(Size2D client) {
			if(Page == null) {
				return client;
			}
			return Page.PageToWorld(ControlToPage(client));
		}
		#endregion
		#endregion
		#region non-public methods
		protected virtual void DrawBackground(IRenderEngine engine, Rectangle2D viewRect) {
			if(engine == null) {
				throw new ArgumentNullException("engine");
			}
			if(Page == null) {
				return;
			}
			// An empty width or height means there is no visible area to paint, so nothing is
			// drawn.
			if(viewRect.Width.IsEmpty) {
				return;
			}
			if(viewRect.Height.IsEmpty) {
				return;
			}
			#region perform actual work
			// The view area is first filled with the control's back color, then the document
			// background, the page background and the gridlines are painted over it in that order.
			using(Background bgd = new Background(true)) {
				bgd.Fill.Color = this.BackColor;
				bgd.Render(engine, viewRect);
			}
			#endregion
			Page.Document.DrawBackground(engine);
			Page.DrawBackground(engine);
			Page.DrawGridlines(engine);
		}

		protected virtual SimpleElementCollection DrawContents(IRenderEngine engine, Rectangle2D viewRect) {
			if(engine == null) {
				throw new ArgumentNullException("engine");
			}
			if(Page == null) {
				// An empty collection rather than null is returned when nothing is drawn, so
				// callers can always iterate the result.
				return new SimpleElementCollection();
			}
			if(viewRect.Width.IsEmpty) {
				return new SimpleElementCollection();
			}
			if(viewRect.Height.IsEmpty) {
				return new SimpleElementCollection();
			}
			// Guides are drawn before the contents, so elements paint over them.
			Page.DrawGuides(engine);
			return Page.DrawContents(engine);
		}

		/// <summary>
		/// The tool paints in raw device pixels, and only when the engine renders through GDI+.
		/// </summary>
		protected virtual void DrawCurrentTool(IRenderEngine engine, Rectangle2D viewRect) {
			if(engine == null) {
				throw new ArgumentNullException("engine");
			}
			if(currentTool != null && engine.Graphics is IxdaLio.Rendering.GdiPlus.GdiGraphics) {
				Graphics gfx = engine.Graphics.Graphics;
				// The graphics state is saved and restored around the tool drawing, so the reset
				// origin, unit, scale and transform do not leak into later rendering.
				GraphicsState gfxState = gfx.Save();
				gfx.RenderingOrigin = Point.Empty;
				gfx.PageUnit = GraphicsUnit.Display;
				gfx.PageScale = 1.0f;
				gfx.ResetTransform();
				currentTool.Draw(gfx);
				gfx.Restore(gfxState);
			}
		}

		protected void DrawGlueHint(SuspectGluePoint gluePoint, IRenderGraphics graphics) {
			ElementPoint plugPoint;
			Size2D offset;
			// A dynamic target outlines the plug point shifted by its interactive offset. A static
			// target outlines whichever point belongs to the static element: the plug point if
			// that element owns it, otherwise the connection point.
			if(gluePoint.IsDynamic) {
				plugPoint = gluePoint.PlugPoint;
				offset = gluePoint.InteractiveOffset;
			}
			else {
				if(gluePoint.PlugPoint.Owner == gluePoint.StaticElement) {
					plugPoint = gluePoint.PlugPoint;
				}
				else {
					plugPoint = gluePoint.ConnectionPoint;
				}
				offset = Size2D.Empty;
			}
			DrawGlueHint(plugPoint, offset,
				gluePoint.IsDynamic, gluePoint.CanCommit(), graphics);
		}

		protected void DrawGlueHint(VirtualGluePoint gluePoint, IRenderGraphics graphics) {
			// A whole-element target is hinted by the bounds of the element's four corner points
			// after GetInvertedGeometryPrimitive. Other targets are hinted by a proxy plug point.
			if(!gluePoint.IsDynamic && gluePoint.ConnectionPoint == null) {
				Polygon shapePointPolygon = new Polygon();
				shapePointPolygon.Add(ElementPoint.CalculateLocationBasedOnPosition(gluePoint.Element, ElementPointPositionType.TopLeft));
				shapePointPolygon.Add(ElementPoint.CalculateLocationBasedOnPosition(gluePoint.Element, ElementPointPositionType.TopRight));
				shapePointPolygon.Add(ElementPoint.CalculateLocationBasedOnPosition(gluePoint.Element, ElementPointPositionType.BottomRight));
				shapePointPolygon.Add(ElementPoint.CalculateLocationBasedOnPosition(gluePoint.Element, ElementPointPositionType.BottomLeft));
				Rectangle2D transformedBounds = gluePoint.Element.GetInvertedGeometryPrimitive(shapePointPolygon).Bounds;
				DrawGlueHint(transformedBounds, gluePoint.Element,
					gluePoint.IsDynamic, gluePoint.CanCommit(), graphics);
			}
			else {
				Point2D transformedLocation = gluePoint.Element.GetInvertedPoint(CoordinateConverter.PageToContainer(gluePoint.Element, gluePoint.Location));
				PlugPoint testPlugPoint = PlugPoint.CreateProxy(gluePoint.Element, gluePoint.PlugPointType, ElementPointPositionType.Center);
				Point2D plugPointLocation = gluePoint.Element.GetInvertedPoint(testPlugPoint.Location);
				// The offset moves the proxy center plug point onto the glue location. For
				// example, a center at (10,10) and a location at (14,12) give an offset of (4,2).
				Point2DExtended offset = new Point2DExtended(transformedLocation - plugPointLocation);
				testPlugPoint.Offset = offset;
				DrawGlueHint(testPlugPoint, Size2D.Empty,
					gluePoint.IsDynamic, gluePoint.CanCommit(), graphics);
			}
		}

		protected virtual void DrawGlueHint(ElementPoint gluePoint, Size2D offset,
			bool dynamic, bool allowGluing, IRenderGraphics graphics) {
			Rectangle2D frameRectangle = gluePoint.FrameRectangle;
			// The offset arrives in page units, so it is converted into the owner's container
			// coordinates and passed through GetInvertedVector before being applied to the frame
			// rectangle.
			offset = CoordinateConverter.PageToContainer(gluePoint.Owner, offset);
			offset = gluePoint.Owner.GetInvertedVector(offset);
			frameRectangle.Offset((Point2D) offset);
			DrawGlueHint(frameRectangle, gluePoint.Owner, dynamic, allowGluing, graphics);
		}
		#endregion
		#endregion
	}
}
