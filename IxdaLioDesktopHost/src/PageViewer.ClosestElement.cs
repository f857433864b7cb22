using System;
using IxdaLio.CycadDOM;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM.Geometry2D;
using System.Drawing.Imaging;
using IxdaLio.CycadDOM.Measurement;
using System.Collections;

using IxdaLio;


namespace IxdaLio.DesktopHost
{
public partial class PageViewer: UserControl
{

#region method GetClosestElement
/// <summary>
/// Gets the element that is closest to the given page point.  This returns null if there are no elements (or no elements of the spefied types)
/// </summary>
/// <param name="testPoint"></param>
/// <returns></returns>
public Element GetClosestElement(Point2D testPoint, SimpleElementCollection elementsToExclude, out MeasurementUnit distance)
{
// With no page there is nothing to search. The distance is Empty here, unlike the MaxValue
// reported when a page holds no qualifying element.
if (Page == null)
    {
    distance = MeasurementUnit.Empty;
    return null;
    }
//This gets the element with the unit squared distance

double closestSquaredDistance = double.MaxValue;
Element closestElement = null;

// This search has no range and no grid, so every element in VisibleElements is measured and the
// cost grows with the element count.
for (int i = 0; i < VisibleElements.Count; i++)
    {
	Element testElement = VisibleElements[i];
	// Elements without a Page are skipped. elementsToExclude is dereferenced for every candidate,
	// so callers pass an empty collection rather than null.
	if(testElement.Page != null && !elementsToExclude.Contains(testElement))
		{
		//if its hit, the answer is 0, we can stop looking
		if(testElement.HitTest(testPoint, MeasurementUnit.Empty))
			{
			Element previousClosestElement = closestElement;
			closestElement = testElement;
			// Each level asks the container which child lies under the point. The walk stops at a
			// locked container, or at a container with no child under the point, and that
			// container stands as the answer. An excluded child ends the walk with no answer from
			// this hit.
			if(closestElement is ElementContainer)
				{
				//Go down as many levels as the hit test needs to go
				while(closestElement is ElementContainer)
					{
					ElementContainer c = closestElement as ElementContainer;
					//if this is locked, we can't go any farther
					if(c.Locked)
						break;
					closestElement = c.HitTestContainedElement(testPoint, MeasurementUnit.Empty);
					if(closestElement == null)
						{
						closestElement = c;
						break;
						}

					if(elementsToExclude.Contains(closestElement))
						{
						closestElement = null;
						break;
						}
					}
				}

			//make sure that this isn't a group, we don't want to hit test a group
			if(closestElement is Group)
				{
				// A hit that ends on a Group, locked or not, gives no answer here. The element
				// then falls through to the distance test below with a nonzero best distance.
				closestElement = null;
				}

			if(closestElement != null)
				{
				closestSquaredDistance = 0;
				break;
				}
			closestElement = previousClosestElement;
			}

		// Once an exact zero has been recorded, for instance from a nested child whose bounds
		// contain the point, the remaining elements skip the distance work because nothing can
		// beat zero. A hit that produced an answer has already left the loop before reaching this
		// point.
		if (closestSquaredDistance > 0)
			{
			//get this point in the page coordanites
			Point2D elementPoint = CoordinateConverter.PageToContainer(testElement, testPoint);
			Rectangle2D rect = testElement.Bounds;
			//figure out the page distance between the point and the current element
			MeasurementUnit distanceX = MeasurementUnit.Empty;
			// The gap on each axis is zero while the point lies between the two edges, so a point
			// inside the bounds gives zero on both axes.
			if (elementPoint.X < rect.Left)
				distanceX = rect.Left - elementPoint.X;
			else if (elementPoint.X > rect.Right)
				distanceX = elementPoint.X - rect.Right;

			MeasurementUnit distanceY = MeasurementUnit.Empty;
			if (elementPoint.Y < rect.Top)
				distanceY = rect.Top - elementPoint.Y;
			else if (elementPoint.Y > rect.Bottom)
				distanceY = elementPoint.Y - rect.Bottom;

			// The gaps are measured in the element's container units. Converting them to page
			// units lets elements at different nesting levels be compared with one another.
			distanceX = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceX);
			distanceY = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceY);
			// Squared inches are compared so no square root is taken per element. Example: page
			// gaps of 3 and 4 inches give 9 + 16 = 25, which is reported as 5 inches.
			double squaredDistance = distanceX.Inch*distanceX.Inch + distanceY.Inch*distanceY.Inch;

			//if this distnace is the smallest so far, save it
			if (squaredDistance < closestSquaredDistance)
				{
				//if its a container, call GetClosestElement on it
				if (testElement is IElementContainer)
					{
					// A container never becomes the answer by distance. Its own box distance only
					// decides whether its children are searched, and the best child replaces the
					// current best only if it is strictly closer. If no child qualifies, the
					// current best stays.
					MeasurementUnit sameLevelDistance;
					Element sameLevelClosestElement = GetClosestElementInContainer(testElement as IElementContainer, testPoint, elementsToExclude, out sameLevelDistance);
					if(sameLevelClosestElement != null)
						{
						squaredDistance = sameLevelDistance.Inch * sameLevelDistance.Inch;

						//if it is still smaller than the current smallest distance, save it
						if (squaredDistance < closestSquaredDistance)
							{ 
							closestElement = sameLevelClosestElement;
							closestSquaredDistance = squaredDistance;
							}
						}
					}
				else
					{
					closestElement = testElement;
					closestSquaredDistance = squaredDistance;
					}
				}
			}
		}
    }


// The out distance uses a different value for each outcome: Empty when there is no Page, MaxValue
// when nothing qualified, and otherwise the distance in inches.
if (closestElement != null)
    {
    distance = new UnitInch(Math.Sqrt(closestSquaredDistance));
    return closestElement;
    }
else
    {
    // No element qualified, so closestElement is null here.
    distance = MeasurementUnit.MaxValue;
    return closestElement;
    }
}



/// <summary>
/// Gets the element that is closest to the given screen point.  This returns null if there are no elements (or no elements of the spefied types)
/// </summary>
/// <param name="testPoint"></param>
/// <param name="range"></param>
/// <returns></returns>
public Element GetClosestElement(Point testPoint, MeasurementUnit range, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }

//Convert the point to page coordinates
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

MeasurementUnit distance;
// This overload reports no distance, so the distance from the page-point search is discarded.
return GetClosestElement(testPage, range, elementsToExclude, out distance);
}

/// <summary>
/// Gets the element that is closest to the given screen point.  This returns null if there are no elements (or no elements of the spefied types)
/// </summary>
/// <param name="testPoint"></param>
/// <param name="range"></param>
/// <returns></returns>
public Element GetClosestElement(Point testPoint, MeasurementUnit range, out MeasurementUnit distance)
{
if (Page == null)
    {
    distance = MeasurementUnit.Empty;
    return null;
    }

//Convert the point to page coordinates
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

// An empty collection is passed because the page-point search calls Contains on it for each
// candidate.
return GetClosestElement(testPage, range, new SimpleElementCollection(), out distance);
}



/// <summary>
/// Gets the element that is closest to the given screen point.  This returns null if there are no elements (or no elements of the spefied types)
/// </summary>
/// <param name="testPoint"></param>
/// <param name="range"></param>
/// <returns></returns>
public Element GetClosestElement(Point testPoint, SimpleElementCollection elementsToExclude, out MeasurementUnit distance)
{
if (Page == null)
    {
    distance = MeasurementUnit.Empty;
    return null;
    }

//Convert the point to page coordinates
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

// A screen-point search without a range measures every visible element, so it can return an
// element far from the cursor.
return GetClosestElement(testPage, elementsToExclude, out distance);
}



/// <summary>
/// Gets the element that is closest to the given page point.  This returns null if there are no elements within the range or none of (or no elements of the spefied types)
/// </summary>
/// <param name="testPoint"></param>
/// <param name="range"></param>
/// <returns></returns>
public Element GetClosestElement(Point2D testPoint, MeasurementUnit range, SimpleElementCollection elementsToExclude, out MeasurementUnit distance)
{
if (Page == null)
    {
    distance = MeasurementUnit.Empty;
    return null;
    }
//This gets the element with the unit squared distance

double closestSquaredDistance = double.MaxValue;
// Comparing squared values avoids square roots. A range of 0.5 inch gives 0.25 square inches.
double rangeSquared = range.Inch*range.Inch;

//Get the world point and the world range rectangle
Point2D testWorld = Page.PageToWorld(testPoint);
Size2D rangeSize = Page.PageToWorld(new Size2D(range*2, range*2));
Rectangle2D rangeRect = Rectangle2D.FromCenter(testWorld, rangeSize);

//if the page has a hit testing grid, use it for faster hit testing
//NOTICE: only do this for for pages because the elements in the page can't get out of the grid, but if an element is slided out of its grid, 
//its not deleted from it so callers would not get that element.
Element closestElement = null;
// Without a grid, every visible element is a candidate. With a grid, only the elements the grid
// returns for this point and range are tested.
ICollection setOfElementsForHitTesting = VisibleElements;
if(Page.HitTestingGrid != null)
	{
	setOfElementsForHitTesting = Page.HitTestingGrid.GetElementsForHitTesting(testPoint, range);
	}


foreach (Element testElement in setOfElementsForHitTesting)
    {
	// Unlike the unranged search, this one also requires the element to be visible on "Screen".
	if(testElement.Page != null && !elementsToExclude.Contains(testElement) && testElement.IsVisible("Screen"))
		{
		Rectangle2D elementRect = testElement.Bounds;
		//if overlaps the hit test rectangle or the test point, test it
		if (elementRect.Contains(testWorld) || elementRect.IntersectsWith(rangeRect))
			{
			//if its hit, the answer is 0, we can stop looking
			if(testElement.HitTest(testPoint, MeasurementUnit.Empty))
				{
				Element previousClosestElement = closestElement;
				closestElement = testElement;
				if(closestElement is ElementContainer)
					{
					//Go down as many levels as the hit test needs to go
					while(closestElement is ElementContainer)
						{
						ElementContainer c = closestElement as ElementContainer;
						//if this is locked, we can't go any farther
						if(c.Locked)
							break;
						closestElement = c.HitTestContainedElement(testPoint, MeasurementUnit.Empty);
						if(closestElement == null)
							{
							closestElement = c;
							break;
							}

						if(elementsToExclude.Contains(closestElement))
							{
							closestElement = null;
							break;
							}
						}
					}

				//make sure that this isn't a group, we don't want to hit test a group
				if(closestElement is Group)
					{
					closestElement = null;
					}

				if(closestElement != null)
					{
					closestSquaredDistance = 0;
					break;
					}
				closestElement = previousClosestElement;
				}

			// As in the unranged search, a recorded zero skips the rest. A hit that produced an
			// answer has already left the loop.
			if (closestSquaredDistance > 0)
				{
				//get this point in the page coordanites
				Point2D elementPoint = CoordinateConverter.PageToContainer(testElement, testPoint);
				Rectangle2D rect = testElement.Bounds;
				//figure out the page distance between the point and the current element
				MeasurementUnit distanceX = MeasurementUnit.Empty;
				if (elementPoint.X < rect.Left)
					distanceX = rect.Left - elementPoint.X;
				else if (elementPoint.X > rect.Right)
					distanceX = elementPoint.X - rect.Right;

				MeasurementUnit distanceY = MeasurementUnit.Empty;
				if (elementPoint.Y < rect.Top)
					distanceY = rect.Top - elementPoint.Y;
				else if (elementPoint.Y > rect.Bottom)
					distanceY = elementPoint.Y - rect.Bottom;

				distanceX = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceX);
				distanceY = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceY);
				double squaredDistance = distanceX.Inch*distanceX.Inch + distanceY.Inch*distanceY.Inch;

				//if this distnace is the smallest so far, save it
				if (squaredDistance <= rangeSquared && squaredDistance < closestSquaredDistance)
					{
					//if its a container, call GetClosestElement on it
					if (testElement is IElementContainer)
						{
						MeasurementUnit sameLevelDistance;
						// Children are searched with the same range. A nested child beyond the
						// range is not returned even when its container's box is within it.
						Element sameLevelClosestElement = GetClosestElementInContainer(testElement as IElementContainer, testPoint, range, elementsToExclude, out sameLevelDistance);
						if(sameLevelClosestElement != null)
							{
							squaredDistance = sameLevelDistance.Inch * sameLevelDistance.Inch;

							//if it squared distance is smaller than the current smallest squared distance, save it
							if (squaredDistance < closestSquaredDistance)
								{ 
								closestElement = sameLevelClosestElement;
								closestSquaredDistance = squaredDistance;
								}
							}
						}
					else
						{
						closestElement = testElement;
						closestSquaredDistance = squaredDistance;
						}
					}
				}
			}
		}
    }


if (closestElement != null)
    {
    distance = new UnitInch(Math.Sqrt(closestSquaredDistance));
    return closestElement;
    }
else
    {
    distance = MeasurementUnit.MaxValue;
    return closestElement;
    }
}


/// <summary>
/// Gets the element that is closest to the given screen point.  This returns null if there are no elements within the range or none of (or no elements of the spefied types)
/// </summary>
/// <param name="testPoint"></param>
/// <param name="range"></param>
/// <returns></returns>
public Element GetClosestElement(Point testPoint, MeasurementUnit range, SimpleElementCollection elementsToExclude, out MeasurementUnit distance)
{
if (Page == null)
    {
    distance = MeasurementUnit.Empty;
    return null;
    }

//Convert the point to page coordinates
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElement(testPage, range, elementsToExclude, out distance);
}

/// <summary>
/// Children are judged by their bounding boxes only, with no hit test and no grid. They are
/// filtered on Visible rather than on Page or IsVisible("Screen"). Recursion depth follows the
/// nesting depth.
/// </summary>
private Element GetClosestElementInContainer(IElementContainer container, Point2D testPoint, SimpleElementCollection elementsToExclude, out MeasurementUnit distance)
{
// A null container is rejected before any search is made.
if (container == null)
    throw new ArgumentNullException("container");

//This gets the element with the unit squared distance
double closestSquaredDistance = double.MaxValue;
Element closestElement = null;

foreach (Element testElement in container.Elements)
    {
	if (!elementsToExclude.Contains(testElement) && testElement.Visible)
		{
		Point2D elementPoint = CoordinateConverter.PageToContainer(testElement, testPoint);
		Rectangle2D rect = testElement.Bounds;
		MeasurementUnit distanceX = MeasurementUnit.Empty;
		if (elementPoint.X < rect.Left)
			distanceX = rect.Left - elementPoint.X;
		else if (elementPoint.X > rect.Right)
			distanceX = elementPoint.X - rect.Right;

		MeasurementUnit distanceY = MeasurementUnit.Empty;
		if (elementPoint.Y < rect.Top)
			distanceY = rect.Top - elementPoint.Y;
		else if (elementPoint.Y > rect.Bottom)
			distanceY = elementPoint.Y - rect.Bottom;

		distanceX = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceX);
		distanceY = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceY);
		double squaredDistance = distanceX.Inch*distanceX.Inch + distanceY.Inch*distanceY.Inch;

		// The inner search has no range, so any visible child can win, however far away it is.
		if (squaredDistance < closestSquaredDistance)
			{
			//if its a container, call GetClosestElement on it
			if (testElement is IElementContainer)
				{
				MeasurementUnit sameLevelDistance;
				Element sameLevelClosestElement = GetClosestElementInContainer(testElement as IElementContainer, testPoint, elementsToExclude, out sameLevelDistance);
				if(sameLevelClosestElement != null)
					{
					squaredDistance = sameLevelDistance.Inch * sameLevelDistance.Inch;

					//if it is still smaller than the current smallest distance, save it
					if (squaredDistance < closestSquaredDistance)
						{ 
						closestElement = sameLevelClosestElement;
						closestSquaredDistance = squaredDistance;
						}
					}
				}
			else
				{
				closestElement = testElement;
				closestSquaredDistance = squaredDistance;
				}
			}
		} // testElement.Visible
    }


if (closestElement != null)
    {
    distance = new UnitInch(Math.Sqrt(closestSquaredDistance));
    return closestElement;
    }
else
    {
    distance = MeasurementUnit.MaxValue;
    return closestElement;
    }
}


/// <summary>
/// This is the ranged nested search. It applies the same bounds prefilter, inclusive range test and
/// strict-improvement rule as the page-level search, but it has no hit test.
/// </summary>
private Element GetClosestElementInContainer(IElementContainer container, Point2D testPoint, MeasurementUnit range, SimpleElementCollection elementsToExclude, out MeasurementUnit distance)
{
if (container == null)
    throw new ArgumentNullException("container");

//This gets the element with the unit squared distance
double closestSquaredDistance = double.MaxValue;
double rangeSquared = range.Inch*range.Inch;

//Get the world point and the world range rectangle
Point2D testWorld = Page.PageToWorld(testPoint);
// When the container is itself an element, the world point is moved into its coordinates. This
// keeps the Contains and IntersectsWith tests in the same space as the children's Bounds.
if(container is Element)
	{
	testWorld = container.WorldToContainer(testWorld);
	}
Size2D rangeSize = Page.PageToWorld(new Size2D(range*2, range*2));
Rectangle2D rangeRect = Rectangle2D.FromCenter(testWorld, rangeSize);

//if the container has a hit testing grid, use it for faster hit testing
//NOTICE: only do this for .pages and .groups, because the elements in those 2 can't get out of the grid, but if an element is slided out of its grid, 
//its not deleted from it so callers would not get that element.
Element closestElement = null;
ICollection setOfElementsForHitTesting = container.Elements;
// A grid is only used for an ElementContainer that has one. Otherwise every child in
// container.Elements is a candidate.
if((container is ElementContainer) && ((container as ElementContainer).HitTestingGrid != null))
	{
	setOfElementsForHitTesting = (container as ElementContainer).HitTestingGrid.GetElementsForHitTesting(testPoint, range);
	}

foreach (Element testElement in setOfElementsForHitTesting)
    {
	if(testElement.Page != null && !elementsToExclude.Contains(testElement) && testElement.IsVisible("Screen"))
		{
		Rectangle2D elementRect = testElement.Bounds;
		//if overlaps the hit test rectangle or the test point, test it
		if (elementRect.Contains(testWorld) || elementRect.IntersectsWith(rangeRect))
			{
			//get this point in the page coordanites
			Point2D elementPoint = CoordinateConverter.PageToContainer(testElement, testPoint);
			Rectangle2D rect = testElement.Bounds;
			//figure out the page distance between the point and the current element
			MeasurementUnit distanceX = MeasurementUnit.Empty;
			if (elementPoint.X < rect.Left)
				distanceX = rect.Left - elementPoint.X;
			else if (elementPoint.X > rect.Right)
				distanceX = elementPoint.X - rect.Right;

			MeasurementUnit distanceY = MeasurementUnit.Empty;
			if (elementPoint.Y < rect.Top)
				distanceY = rect.Top - elementPoint.Y;
			else if (elementPoint.Y > rect.Bottom)
				distanceY = elementPoint.Y - rect.Bottom;

			distanceX = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceX);
			distanceY = (MeasurementUnit)CoordinateConverter.WorldToPage(testElement, distanceY);
			double squaredDistance = distanceX.Inch*distanceX.Inch + distanceY.Inch*distanceY.Inch;

			// Only children within the range that are strictly closer than the best so far are
			// kept. On ties, the first child found wins.
			if (squaredDistance <= rangeSquared && squaredDistance < closestSquaredDistance)
				{
				//if its a container, call GetClosestElement on it
				if (testElement is IElementContainer)
					{
					MeasurementUnit sameLevelDistance;
					Element sameLevelClosestElement = GetClosestElementInContainer(testElement as IElementContainer, testPoint, range, elementsToExclude, out sameLevelDistance);
					if(sameLevelClosestElement != null)
						{
						squaredDistance = sameLevelDistance.Inch * sameLevelDistance.Inch;

						//if it is still smaller than the current smallest distance, save it
						if (squaredDistance < closestSquaredDistance)
							{ 
							closestElement = sameLevelClosestElement;
							closestSquaredDistance = squaredDistance;
							}
						}
					}
				else
					{
					closestElement = testElement;
					closestSquaredDistance = squaredDistance;
					}
				}
			}
		}
    }


if (closestElement != null)
    {
    distance = new UnitInch(Math.Sqrt(closestSquaredDistance));
    return closestElement;
    }
else
    {
    distance = MeasurementUnit.MaxValue;
    return closestElement;
    }
}

#endregion


#region method GetClosestElementPoint
/// <summary>
/// gets the element in the page that is closest to the given point
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
// This overload does not check Page itself. The type-taking overload it reaches returns null when
// there is no Page.
return GetClosestElementPoint(typeof(ElementPoint), testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element in the page that is closest to the given point
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
if (Page == null)
    {
    return null;
    }

Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

// typeof(ElementPoint) is the type used by every overload that takes no type argument.
return GetClosestElementPoint(typeof(ElementPoint), testPage, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element in the page that is closest to the given point
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point2D testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
// The range is passed on unchanged with an empty exclusion collection.
return GetClosestElementPoint(typeof(ElementPoint), testPoint, range, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element in the page that is closest to the given point
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
return GetClosestElementPoint(typeof(ElementPoint), testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}



/// <summary>
/// gets the element in the page that is closest to the given point
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
if (Page == null)
    {
    return null;
    }
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(typeof(ElementPoint), testPage, range, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element in the page that is closest to the given point
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(typeof(ElementPoint), testPage, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}




/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
return GetClosestElementPoint(type, testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}




/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
if (Page == null)
    {
    return null;
    }
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(type, testPage, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// If no element point is in the given range, this returns null
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point2D testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
// Only the type argument is added. The range and the exclusions are passed on as given.
return GetClosestElementPoint(typeof(ElementPoint), testPoint, range, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// If no element point is in the given range, this returns null
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Point testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(typeof(ElementPoint), testPage, range, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point2D testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
return GetClosestElementPoint(type, testPoint, range, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point2D testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }

// The page itself is the root container for the point search.
return GetClosestElementPointInContainer(Page, type, testPoint, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude); 
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, System.Drawing.Point testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints)
{
if (Page == null)
    {
    return null;
    }
Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(type, testPage, range, testOnlySelectedElements, testOnlyVisibleElementPoints, new SimpleElementCollection());
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// If no element point is in the given range, this returns null
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point testPoint, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }

Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(type, testPage, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}
 


/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// If no element point is in the given range, this returns null
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point2D testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }
// The ranged point search also starts from the page as the root container.
return GetClosestElementPointInContainer(Page, type, testPoint, range, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}



/// <summary>
/// gets the element point in the page that is closest to the given point, using the type of the static object given by preType
/// Returns null if there are no element points of the given type in the Page
/// If no element point is in the given range, this returns null
/// </summary>
/// <param name="testPoint"></param>
/// <param name="testOnlySelectedElements"></param>
/// <param name="testOnlyVisibleElementPoints"></param>
/// <param name="preType"></param>
/// <returns></returns>
public ElementPoint GetClosestElementPoint(Type type, Point testPoint, MeasurementUnit range, bool testOnlySelectedElements, bool testOnlyVisibleElementPoints, SimpleElementCollection elementsToExclude)
{
if (Page == null)
    {
    return null;
    }

Point2D testPage = new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
testPage = ControlToPage(testPage);

return GetClosestElementPoint(type, testPage, range, testOnlySelectedElements, testOnlyVisibleElementPoints, elementsToExclude);
}

#endregion
}
}
