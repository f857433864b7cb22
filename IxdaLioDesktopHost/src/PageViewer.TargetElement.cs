/*
 * Hit testing for the page viewer. It turns control-pixel or page positions into page coordinates
 * and finds the element or element point under them. Public GetTargetElement and
 * GetTargetElementPoint overloads fill in defaults: point type ElementPoint, a pad from
 * GetPadSizeForHitTesting, and an empty exclusion set. They convert pixels with DpiX, DpiY and
 * ControlToPage, and return null when no Page is loaded. The private closest-point searches
 * compare squared distances in inches, descend into nested containers and stop at once when a
 * point's bounds contain the test point, while the mouse helpers combine element and point
 * searches at the cursor position.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.ToolBox;

using static System.Math;

namespace IxdaLio.DesktopHost
{
    public partial class PageViewer : UserControl
    {
        /// <summary>
        /// Finds the element point of the given type nearest to testPoint (page coordinates), with
        /// no distance limit, across this container and its nested containers. It skips excluded
        /// elements and elements without a page. When testOnlySelectedElements is set, it also
        /// skips elements that are neither selected nor containers holding a selection. The first
        /// point whose page-space bounds contain testPoint is returned immediately. Otherwise the
        /// point with the smallest squared distance wins, and the result is null when no element
        /// offers a point.
        /// </summary>
        private ElementPoint GetClosestElementPointInContainer(IElementContainer container,
            Type type, Point2D testPoint,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints,
            SimpleElementCollection elementsToExclude)
        {
            // Both container and type are required; a null for either throws before any search
            // starts.
            if (container == null) { throw new ArgumentNullException("container"); }
            if (type == null) { throw new ArgumentNullException("type"); }

            // Squared distance in inches of the best candidate so far. MaxValue means none yet,
            // which forces the first eligible element to be examined without pruning.
            double shortestDistance = double.MaxValue;
            ElementPoint closestElementPoint = null;

            // A page is searched through VisibleElements, so the per-element Visible check below
            // is turned off. Any other container uses its own Elements and checks each element's
            // Visible flag.
            ICollection elements = container.Elements;
            bool visiblesOnly = true;
            if (container is Page)
            {
                elements = VisibleElements;
                visiblesOnly = false;
            }
            foreach (Element element in elements)
            {
                // Elements with no Page, or listed in elementsToExclude, are never considered, and
                // their children are not searched either.
                if (element.Page != null && !elementsToExclude.Contains(element))
                {
                    // With testOnlySelectedElements, an unselected container still qualifies when
                    // HasSelectedElement is true, so selected points nested inside it can be
                    // reached.
                    if (!testOnlySelectedElements || element.Selected
                        || (element is ElementContainer && (element as ElementContainer).HasSelectedElement()))
                    {
                        if (!visiblesOnly || element.Visible)
                        {
                            // We do not really need more precision than double, and this way it is faster.
                            bool testCentrePoint = false;
                            if (shortestDistance == double.MaxValue) { testCentrePoint = true; }
                            else
                            {
                                // Pruning step: the gap between the test point and the element's
                                // point bounds is measured per axis in container coordinates, and
                                // is zero on an axis where the test point lies inside the bounds.
                                Point2D elementTestPoint = CoordinateConverter.PageToContainer(element, testPoint);
                                Rectangle2D bounds = element.GetElementPointsBounds(type, testOnlyVisibleElementPoints);
                                MeasurementUnit horDist = MeasurementUnit.Empty;
                                if (elementTestPoint.X < bounds.Left) { horDist = bounds.Left - elementTestPoint.X; }
                                else if (elementTestPoint.X > bounds.Right) { horDist = elementTestPoint.X - bounds.Right; }
                                MeasurementUnit verDist = MeasurementUnit.Empty;
                                if (elementTestPoint.Y < bounds.Top) { verDist = bounds.Top - elementTestPoint.Y; }
                                else if (elementTestPoint.Y > bounds.Bottom) { verDist = elementTestPoint.Y - bounds.Bottom; }
                                // Gaps are converted to page units before squaring so they compare
                                // with shortestDistance. Example with a unit scale: bounds left at
                                // 2 in, test X at 1.5 in and Y inside the bounds give a squared
                                // gap of 0.25; if the best so far is 0.16, the element is skipped.
                                horDist = (MeasurementUnit)CoordinateConverter.WorldToPage(element, horDist);
                                verDist = (MeasurementUnit)CoordinateConverter.WorldToPage(element, verDist);
                                // The element is examined only when its bounding box could hold a
                                // closer point than the current best; an exact tie skips it.
                                testCentrePoint = (horDist.Inch * horDist.Inch + verDist.Inch * verDist.Inch < shortestDistance);
                            }

                            if (testCentrePoint)
                            {
                                // The element reports its own closest point for the page-space
                                // test point; null means it has none of this type.
                                ElementPoint candidateElementPoint = element.GetClosestElementPoint(type, testPoint, testOnlyVisibleElementPoints);
                                if (candidateElementPoint != null)
                                {
                                    IGeometryPrimitive bounds2 = candidateElementPoint.Bounds;
                                    // A point whose bounds, mapped to page space, contain the test
                                    // point is an exact hit and ends the whole search, ignoring
                                    // all remaining elements.
                                    if (CoordinateConverter.ContainerToPage(element, bounds2).Contains(testPoint))
                                    {
                                        closestElementPoint = candidateElementPoint;
                                        shortestDistance = 0;
                                        return closestElementPoint;
                                    }
                                    Point2D candidatePoint = candidateElementPoint.Location;
                                    candidatePoint = CoordinateConverter.ContainerToPage(element, candidatePoint);
                                    // Distance from the test point to the candidate's location in
                                    // page space, squared in inches to match shortestDistance.
                                    MeasurementUnit candidateDistance = new Line(testPoint, candidatePoint).Length;
                                    double candidateShortestDistance = candidateDistance.Inch * candidateDistance.Inch;
                                    if (candidateShortestDistance < shortestDistance)
                                    {
                                        closestElementPoint = candidateElementPoint;
                                        shortestDistance = candidateShortestDistance;
                                    }
                                }

                                // Containers are searched recursively with the same filters, even
                                // after their own point was taken, because a child point may be
                                // closer.
                                if (element is IElementContainer)
                                {
                                    candidateElementPoint = GetClosestElementPointInContainer(element as IElementContainer, type, testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
                                    if (candidateElementPoint != null)
                                    {
                                        IGeometryPrimitive bounds2 = candidateElementPoint.Bounds;
                                        // The nested result is mapped through its Owner rather
                                        // than element, because it may belong to a deeper
                                        // descendant with its own coordinate space.
                                        if (CoordinateConverter.ContainerToPage(candidateElementPoint.Owner, bounds2).Contains(testPoint))
                                        {
                                            closestElementPoint = candidateElementPoint;
                                            shortestDistance = 0;
                                            return closestElementPoint;
                                        }
                                        Point2D candidatePoint = candidateElementPoint.Location;
                                        candidatePoint = CoordinateConverter.ContainerToPage(candidateElementPoint.Owner, candidatePoint);
                                        MeasurementUnit candidateDistance = new Line(testPoint, candidatePoint).Length;
                                        double candidateShortestDistance = candidateDistance.Inch * candidateDistance.Inch;
                                        if (candidateShortestDistance < shortestDistance)
                                        {
                                            closestElementPoint = candidateElementPoint;
                                            shortestDistance = candidateShortestDistance;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null when no eligible element yielded a point.
            return closestElementPoint;
        }

        /// <summary>
        /// Range-limited variant of the closest-point search: only points within range (page units)
        /// of testPoint count. Candidates come from a hit-testing grid when one exists, and only
        /// elements visible on "Screen" are considered. Each candidate's squared distance is
        /// reduced by the square of half its page-space bounds width.
        /// </summary>
        private ElementPoint GetClosestElementPointInContainer(IElementContainer container, Type type,
            Point2D testPoint, MeasurementUnit range,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints,
            SimpleElementCollection elementsToExclude)
        {
            if (container == null) { throw new ArgumentNullException("container"); }
            if (type == null) { throw new ArgumentNullException("type"); }

            double shortestDistance = double.MaxValue;

            // We do not really need more precision than double, and this way it is faster.
            double range2 = range.Inch * range.Inch;
            // The test point is moved from page to world coordinates and, when the container is
            // itself an element, into that container's coordinates, so it can be compared with
            // child bounds directly.
            Point2D testPointInWorld = Page.PageToWorld(testPoint);
            if (container is Element) { testPointInWorld = container.WorldToContainer(testPointInWorld); }
            // A square of side 2 * range, centred on the test point in the same coordinates,
            // serves as the coarse search window.
            Size2D padInWorld = Page.PageToWorld(new Size2D(range * 2, range * 2));
            Rectangle2D worldRectangle = Rectangle2D.FromCenter(testPointInWorld, padInWorld);

            ElementPoint closestElementPoint = null;
            ICollection possibleNeighbourElements = null;
            // The container's HitTestingGrid narrows candidates to those near testPoint within
            // range when present. Otherwise a page falls back to VisibleElements and other
            // containers to all their Elements.
            if (container is Page)
            {
                if ((container as Page).HitTestingGrid != null)
                { possibleNeighbourElements = (container as Page).HitTestingGrid.GetElementsForHitTesting(testPoint, range); }
                else { possibleNeighbourElements = VisibleElements; };
            } // we do not know the grids' levels
            else if (container is ElementContainer && (container as ElementContainer).HitTestingGrid != null)
            { possibleNeighbourElements = (container as ElementContainer).HitTestingGrid.GetElementsForHitTesting(testPoint, range); }
            else { possibleNeighbourElements = container.Elements; };

            foreach (Element element in possibleNeighbourElements)
            {
                // Here visibility is checked per element with IsVisible("Screen"), whichever
                // collection supplied the candidates.
                if (element.Page != null && !elementsToExclude.Contains(element)
                    && element.IsVisible("Screen"))
                {
                    if (!testOnlySelectedElements || element.Selected
                        || (element is ElementContainer && (element as ElementContainer).HasSelectedElement()))
                    {
                        // In order to avoid wasting time, we will perform those simpler tests before trying
                        // to calculate candidate points.
                        Rectangle2D elementBounds = element.GetElementPointsBounds(type, testOnlyVisibleElementPoints);
                        // Cheap rejection before any point work: the element's point bounds must
                        // contain the test point or overlap the search window.
                        if (elementBounds.Contains(testPointInWorld) // This is in container coordinates.
                            || elementBounds.IntersectsWith(worldRectangle))
                        {
                            Point2D elementTestPoint = CoordinateConverter.PageToContainer(element, testPoint);
                            MeasurementUnit horDist = MeasurementUnit.Empty;
                            if (elementTestPoint.X < elementBounds.Left) { horDist = elementBounds.Left - elementTestPoint.X; }
                            else if (elementTestPoint.X > elementBounds.Right) { horDist = elementTestPoint.X - elementBounds.Right; }
                            MeasurementUnit verDist = MeasurementUnit.Empty;
                            if (elementTestPoint.Y < elementBounds.Top) { verDist = elementBounds.Top - elementTestPoint.Y; }
                            else if (elementTestPoint.Y > elementBounds.Bottom) { verDist = elementTestPoint.Y - elementBounds.Bottom; }
                            horDist = (MeasurementUnit)CoordinateConverter.WorldToPage(element, horDist);
                            verDist = (MeasurementUnit)CoordinateConverter.WorldToPage(element, verDist);
                            // Squared page-space gap between the test point and the element's
                            // bounds, zero when the point is inside them.
                            double elementToTestPoint2 = horDist.Inch * horDist.Inch + verDist.Inch * verDist.Inch;
                            // The element is pursued only if its bounds lie within range and could
                            // beat the current best. Example: a range of 0.25 in gives range2 =
                            // 0.0625, so a gap of 0.3 in (0.09 squared) drops the element.
                            if (elementToTestPoint2 <= range2 && elementToTestPoint2 < shortestDistance)
                            {
                                ElementPoint candidateEP = element.GetClosestElementPoint(type, testPoint, testOnlyVisibleElementPoints);
                                if (candidateEP != null)
                                {
                                    IGeometryPrimitive bounds2 = candidateEP.Bounds;
                                    bounds2 = CoordinateConverter.ContainerToPage(element, bounds2);
                                    if (bounds2.Contains(testPoint))
                                    {
                                        closestElementPoint = candidateEP;
                                        shortestDistance = 0;
                                        return closestElementPoint;
                                    }
                                    // This is still necessary so that it selects an element which contains the current element center point.
                                    Point2D candidatePoint = candidateEP.Location;
                                    candidatePoint = CoordinateConverter.ContainerToPage(element, candidatePoint);
                                    MeasurementUnit candidateDistance = new Line(testPoint, candidatePoint).Length;
                                    // The score subtracts the square of half the point's
                                    // page-space width from the squared centre distance. Example:
                                    // a centre 0.3 in away with width 0.2 in scores 0.09 - 0.01 =
                                    // 0.08, beating a zero-width point 0.29 in away (0.0841).
                                    elementToTestPoint2 = candidateDistance.Inch * candidateDistance.Inch - (bounds2.Bounds.Width.Inch * bounds2.Bounds.Width.Inch / 4);
                                    // The adjusted score must still fall within range and beat the
                                    // best so far.
                                    if (elementToTestPoint2 <= range2 && elementToTestPoint2 < shortestDistance)
                                    {
                                        closestElementPoint = candidateEP;
                                        shortestDistance = elementToTestPoint2;
                                    }
                                }

                                if (element is IElementContainer)
                                {
                                    // Nested containers are searched with the same range and
                                    // filters; their own grids, if any, narrow the candidates
                                    // again.
                                    candidateEP = GetClosestElementPointInContainer(element as IElementContainer, type, testPoint, range, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
                                    if (candidateEP != null)
                                    {
                                        IGeometryPrimitive bounds2 = candidateEP.Bounds;
                                        // candidateEP.Owner already has the right page.
                                        bounds2 = CoordinateConverter.ContainerToPage(candidateEP.Owner, bounds2);
                                        if (bounds2.Contains(testPoint))
                                        {
                                            closestElementPoint = candidateEP;
                                            shortestDistance = 0;
                                            return closestElementPoint;
                                        }
                                        Point2D candidatePoint = candidateEP.Location;
                                        candidatePoint = CoordinateConverter.ContainerToPage(candidateEP.Owner, candidatePoint);
                                        MeasurementUnit candidateDistance = new Line(testPoint, candidatePoint).Length;
                                        // Nested results are scored the same way, but mapped
                                        // through the point's Owner.
                                        elementToTestPoint2 = candidateDistance.Inch * candidateDistance.Inch - (bounds2.Bounds.Width.Inch * bounds2.Bounds.Width.Inch / 4);
                                        if (elementToTestPoint2 < shortestDistance)
                                        {
                                            closestElementPoint = candidateEP;
                                            shortestDistance = elementToTestPoint2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null when no point lies within range.
            return closestElementPoint;
        }

        /// <summary>
        /// Pixel rectangle covering the element's render area for the default ElementPoint type.
        /// </summary>
        public Rectangle GetElementRenderArea(Element element)
        {
            return GetElementRenderArea(element, typeof(ElementPoint));
        }

        /// <summary>
        /// Maps the element's render area for elementPointType from container to page space, takes
        /// its bounds, then converts to control pixels using DpiX and DpiY.
        /// </summary>
        public Rectangle GetElementRenderArea(Element element, Type elementPointType)
        {
            if (element == null) { throw new ArgumentNullException("element"); }

            Rectangle2D area = element.GetRenderArea(elementPointType);
            area = CoordinateConverter.ContainerToPage(element, area).Bounds;
            RectangleF controlArea = PageToControl(area).ToRectangleF(DpiX, DpiY);
            // Rounding outward with Floor and Ceiling, then inflating by one pixel on every side,
            // keeps fractional edges covered. Example: 10.4,20.6 to 30.2,40.1 becomes 10,20,31,41,
            // then 9,19,32,42.
            Rectangle expandedIntegerCoordinatesArea = Rectangle.FromLTRB((int)Floor(controlArea.Left), (int)Floor(controlArea.Top),
                (int)Ceiling(controlArea.Right), (int)Ceiling(controlArea.Bottom));
            expandedIntegerCoordinatesArea.Inflate(1, 1);
            return expandedIntegerCoordinatesArea;
        }

        public Point2D GetMousePagePosition()
        {
            // Control.MousePosition is in screen coordinates; PointToClient makes it relative to
            // this control before conversion to page space.
            Point individualMousePosition = Control.MousePosition;
            individualMousePosition = this.PointToClient(individualMousePosition);
            // With no Page, the point carries MeasurementUnitType.Empty.
            Point2D positionInControlCoords = new Point2D((PointF)individualMousePosition, DpiX, DpiY, Page != null ? Page.PageUnitType : MeasurementUnitType.Empty);
            return ControlToPage(positionInControlCoords);
        }

        /// <summary>
        /// When UsingVirtualMousePosition is true, the stored VirtualMousePosition replaces the
        /// event's own coordinates.
        /// </summary>
        protected Point GetMousePositionForCurrentToolMouseEvent(MouseEventArgs e)
        {
            if (UsingVirtualMousePosition())
            { return VirtualMousePosition; }
            else { return new Point(e.X, e.Y); }
        }

        /// <summary>
        /// Element under the cursor, using the default hit-testing pad and no exclusions.
        /// </summary>
        public Element GetMouseTargetElement()
        {
            return GetTargetElement(GetMousePagePosition());
        }

        /// <summary>
        /// Element point under the cursor, with an Empty pad width and only visible points tested.
        /// </summary>
        public ElementPoint GetMouseTargetElementPoint(bool testOnlySelectedElements)
        {
            return GetTargetElementPoint(GetMousePagePosition(), MeasurementUnit.Empty, testOnlySelectedElements, true);
        }

        /// <summary>
        /// Resolves both the element and the element point under the cursor. Selected elements are
        /// searched first. If nothing selected is found, the element hit at the cursor is located
        /// and all elements are searched again, excluding the siblings that follow it in its
        /// container's Elements list. Whenever a point is found, element becomes that point's
        /// owner.
        /// </summary>
        protected void GetMouseTargetObjects(out Element element, out ElementPoint elementPoint,
            Type typeElementPoint, bool testOnlyVisibleElementPoints)
        {
            Point2D pagePosition = GetMousePagePosition();
            element = null;
            elementPoint = GetTargetElementPoint(typeElementPoint, pagePosition, MeasurementUnit.Empty, true, testOnlyVisibleElementPoints);
            // A pin point yields its owner as the element and no point; Owner.GetCursor receives
            // both before the point is cleared.
            if (elementPoint is ElementPinPoint)
            {
                // For ElementPinPoints, there is no need to search the top element.
                element = elementPoint.Owner;
                Owner.GetCursor(element, elementPoint);
                elementPoint = null;
                return;
            }

            if (elementPoint == null)
            {
                element = GetTargetElement(pagePosition, MeasurementUnit.Empty);

                if (element != null)
                {
                    // Example: a hit element at index 2 of a five-element container excludes
                    // indexes 3 and 4, so points of those later siblings cannot be chosen.
                    SimpleElementCollection elementsToExclude = new SimpleElementCollection();
                    IElementContainer container = element.Container;
                    for (int index = container.Elements.IndexOf(element) + 1; index < container.Elements.Count; index++)
                    { elementsToExclude.Add(container.Elements[index]); }
                    elementPoint = GetTargetElementPoint(typeElementPoint, pagePosition, MeasurementUnit.Empty, false, testOnlyVisibleElementPoints, elementsToExclude);
                }
                else { elementPoint = GetTargetElementPoint(typeElementPoint, pagePosition, MeasurementUnit.Empty, false, testOnlyVisibleElementPoints); }
            }
            // This overwrites the hit-tested element, so the result can be a nested child or an
            // earlier sibling that owns the found point.
            if (elementPoint != null) element = elementPoint.Owner;
        }

        /// <summary>
        /// Pad used by the default-pad overloads: ElementPadWidth converted from control units to
        /// page units.
        /// </summary>
        public MeasurementUnit GetPadSizeForHitTesting()
        {
            // It has to be a square pad being transformed into the page's measurement unit.
            return ControlToPage(ElementPadWidth);
        }

        /// <summary>
        /// Linear search of suspectGluePoints for the first entry whose plug point and static
        /// element both match with ==; null if none matches.
        /// </summary>
        protected SuspectGluePoint GetSuspectGluePoint(ElementPoint plugPoint, Element element)
        {
            foreach (SuspectGluePoint suspectGluePoint in suspectGluePoints)
            {
                if (suspectGluePoint.PlugPoint == plugPoint
                    && suspectGluePoint.StaticElement == element) return suspectGluePoint;
            }
            return null;
        }

        /// <summary>
        /// Same lookup, keyed on the connection point instead of the static element.
        /// </summary>
        protected SuspectGluePoint GetSuspectGluePoint(ElementPoint plugPoint, ElementPoint connectionPoint)
        {
            foreach (SuspectGluePoint suspectGluePoint in suspectGluePoints)
            {
                if (suspectGluePoint.PlugPoint == plugPoint
                    && suspectGluePoint.ConnectionPoint == connectionPoint) return suspectGluePoint;
            }
            return null;
        }

        /// <summary>
        /// Page-point overload: default pad and an empty exclusion set.
        /// </summary>
        public Element GetTargetElement(Point2D testPoint)
        {
            return GetTargetElement(testPoint, new SimpleElementCollection());
        }

        /// <summary>
        /// Control-pixel overloads build a page-unit point from the pixel coordinates with DpiX and
        /// DpiY, convert it with ControlToPage, and return null when no Page is loaded.
        /// </summary>
        public Element GetTargetElement(Point testPoint)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElement(preciseTarget, new SimpleElementCollection());
        }

        public Element GetTargetElement(Point2D testPoint, IMeasurementUnit padWidth)
        {
            return GetTargetElement(testPoint, padWidth, new SimpleElementCollection());
        }

        /// <summary>
        /// The pad comes from GetPadSizeForHitTesting, so it follows the current control-to-page
        /// scale.
        /// </summary>
        public Element GetTargetElement(Point2D testPoint, SimpleElementCollection elementsToExclude)
        {
            MeasurementUnit padWidth = GetPadSizeForHitTesting();
            return GetTargetElement(testPoint, padWidth, elementsToExclude);
        }

        public Element GetTargetElement(Point testPoint, IMeasurementUnit padWidth)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElement(preciseTarget, padWidth, new SimpleElementCollection());
        }

        public Element GetTargetElement(Point testPoint, SimpleElementCollection elementsToExclude)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElement(preciseTarget, elementsToExclude);
        }

        /// <summary>
        /// All GetTargetElement overloads end here and search from the Page down.
        /// </summary>
        public Element GetTargetElement(Point2D testPoint, IMeasurementUnit padWidth, SimpleElementCollection elementsToExclude)
        {
            if (Page == null) return null;
            return GetTargetElementInContainer(Page, testPoint, padWidth, elementsToExclude);
        }

        public Element GetTargetElement(Point testPoint, IMeasurementUnit padWidth, SimpleElementCollection elementsToExclude)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElement(preciseTarget, padWidth, elementsToExclude);
        }

        /// <summary>
        /// Returns the first candidate, in enumeration order, whose HitTest succeeds within
        /// padWidth, descending into it while it is a container. A locked ElementContainer is
        /// returned as a whole. A container none of whose children is hit is returned itself. Null
        /// when nothing is hit.
        /// </summary>
        private Element GetTargetElementInContainer(IElementContainer container, Point2D testPoint,
            IMeasurementUnit padWidth, SimpleElementCollection elementsToExclude)
        {
            if (container == null) { throw new ArgumentNullException("container"); }

            Element preciseTarget = null;
            ICollection possibleNeighbourElements = null;
            // Candidate selection matches the range-limited point search: the grid when present,
            // otherwise VisibleElements for a page or all Elements for other containers.
            if (container is Page)
            {
                if ((container as Page).HitTestingGrid != null)
                { possibleNeighbourElements = (container as Page).HitTestingGrid.GetElementsForHitTesting(testPoint, padWidth); }
                else { possibleNeighbourElements = VisibleElements; };
            } // we do not know the grids' levels
            else if (container is ElementContainer && (container as ElementContainer).HitTestingGrid != null)
            { possibleNeighbourElements = (container as ElementContainer).HitTestingGrid.GetElementsForHitTesting(testPoint, padWidth); }
            else { possibleNeighbourElements = container.Elements; };

            foreach (Element element in possibleNeighbourElements)
            {
                if (element.Page != null && !elementsToExclude.Contains(element)
                    && element.IsVisible("Screen"))
                {
                    // The element decides the hit itself, given the page-space point and the pad
                    // width.
                    if (element.HitTest(testPoint, padWidth))
                    {
                        preciseTarget = element;
                        if (preciseTarget is ElementContainer)
                        {
                            // Each pass searches the current container's children; a hit child
                            // becomes the new target, and the loop continues while that child is
                            // also a container.
                            while (preciseTarget is IElementContainer)
                            {
                                IElementContainer currentTarget = (IElementContainer)preciseTarget;
                                // A locked container stops descent, so its children cannot be
                                // targeted individually.
                                if (currentTarget is ElementContainer && (currentTarget as ElementContainer).Locked) break;
                                 preciseTarget = GetTargetElementInContainer(currentTarget, testPoint, padWidth, elementsToExclude);
                                // No child was hit, so the container itself is kept as the target.
                                if (preciseTarget == null)
                                {
                                    preciseTarget = currentTarget as Element;
                                    break;
                                }
                            }
                        }
                    }
                    // The first hit ends the loop; later candidates are never tested.
                    if (preciseTarget != null) { return preciseTarget; }
                }
            }
            return preciseTarget;
        }

        /// <summary>
        /// Element point overloads default the point type to ElementPoint and the exclusions to an
        /// empty set; Point overloads convert control pixels as the GetTargetElement ones do.
        /// </summary>
        public ElementPoint GetTargetElementPoint(Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            return GetTargetElementPoint(typeof(ElementPoint), testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints,
                new SimpleElementCollection());
        }

        public ElementPoint GetTargetElementPoint(Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElementPoint(typeof(ElementPoint), preciseTarget, testOnlySelectedElements, testOnlyVisibleElementPoints,
                new SimpleElementCollection());
        }

        public ElementPoint GetTargetElementPoint(Point2D testPoint, IMeasurementUnit padWidth,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            return GetTargetElementPoint(typeof(ElementPoint), testPoint, padWidth, testOnlySelectedElements, testOnlyVisibleElementPoints,
                new SimpleElementCollection());
        }

        public ElementPoint GetTargetElementPoint(Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
        {
            return GetTargetElementPoint(typeof(ElementPoint), testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints,
                elementsToExclude);
        }

        public ElementPoint GetTargetElementPoint(Point testPoint, IMeasurementUnit padWidth,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElementPoint(typeof(ElementPoint), preciseTarget, padWidth, testOnlySelectedElements, testOnlyVisibleElementPoints,
                new SimpleElementCollection());
        }

        public ElementPoint GetTargetElementPoint(Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints,
            SimpleElementCollection elementsToExclude)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElementPoint(typeof(ElementPoint), preciseTarget, testOnlySelectedElements, testOnlyVisibleElementPoints,
                elementsToExclude);
        }

        public ElementPoint GetTargetElementPoint(Type type, Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            return GetTargetElementPoint(type, testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints,
                new SimpleElementCollection());
        }

        /// <summary>
        /// Forwards to the Point2D overload, which adds the empty exclusion set.
        /// </summary>
        public ElementPoint GetTargetElementPoint(Type type, Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElementPoint(type, preciseTarget, testOnlySelectedElements, testOnlyVisibleElementPoints);
        }

        public ElementPoint GetTargetElementPoint(Point2D testPoint, IMeasurementUnit padWidth,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
        {
            return GetTargetElementPoint(typeof(ElementPoint), testPoint, padWidth, testOnlySelectedElements, testOnlyVisibleElementPoints,
                elementsToExclude);
        }

        public ElementPoint GetTargetElementPoint(Point testPoint, IMeasurementUnit padWidth,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
        {
            if (Page == null) return null;
            Point2D preciseTarget = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
            preciseTarget = ControlToPage(preciseTarget);
            return GetTargetElementPoint(typeof(ElementPoint), preciseTarget, padWidth, testOnlySelectedElements,
                testOnlyVisibleElementPoints, elementsToExclude);
        }

        public ElementPoint GetTargetElementPoint(Type type, Point2D testPoint, IMeasurementUnit padWidth,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
        {
            return GetTargetElementPoint(type, testPoint, padWidth, testOnlySelectedElements, testOnlyVisibleElementPoints,
                new SimpleElementCollection());
        }

        /// <summary>
        /// Default-pad entry: searches from the Page with the pad from GetPadSizeForHitTesting, and
        /// returns null without a Page.
        /// </summary>
        public ElementPoint GetTargetElementPoint(Type type, Point2D testPoint,
            bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
        {
            if (Page == null) return null;
            return GetTargetElementPointInContainer(Page, type, testPoint, GetPadSizeForHitTesting(), testOnlySelectedElements,
                testOnlyVisibleElementPoints, elementsToExclude);
        }
    }
}
