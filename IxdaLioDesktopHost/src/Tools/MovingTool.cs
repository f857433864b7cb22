/*
 * Drives an interactive move or copy of the page's selected diagram elements, fed either by a
 * mouse drag or by arrow keys. Initialize gathers the selection, decides whether it may move,
 * builds a translucent preview shape and collects the page points that may snap. Each mouse move
 * or key press then runs ExecuteMove, which turns a pixel offset into page units and adjusts it
 * through AdjustOffsetForSnapping and per-element movability checks. It stores the result as the
 * compound offset that Draw, BoundingRectangle and the ruler hints all read. Mouse up, key up,
 * Escape or Revoke end the session in OnFinishInteractiveSession, which applies the offset as one
 * atomic move or copy action or drops it, then clears the session state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Rendering.GdiPlus;
using IxdaLio.CycadDOM.Measurement;
using DesktopHost = IxdaLio.DesktopHost.DesktopHost;
namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// The moving tool for the diagram editor.
    /// </summary>
	[Description("Moving Tool class")]
    public class MovingTool : DesktopTool
    {
        #region Private Data Members

        /// <summary>
        /// Set to false when CollectElementsToMove finds a selected element that may not move;
        /// ExecuteMove then refuses every offset. OnFinishInteractiveSession does not reset it,
        /// only the next collection does.
        /// </summary>
        private bool canMoveSelectedElements = true;
        /// <summary>
        /// The offset currently applied to the preview, in page units; Draw, BoundingRectangle, the
        /// ruler hints and the final move all read it through CompoundOffset.
        /// </summary>
        private Size2D compoundOffset = Size2D.Empty;
        private Cursor currentCursor = System.Windows.Forms.Cursors.SizeAll;
        private SimpleElementCollection elementsToMove = new SimpleElementCollection();
        /// <summary>
        /// Lines that cannot move by themselves but are carried along because their plug points
        /// connect to selected elements; they are exempt from the movability checks.
        /// </summary>
        private SimpleElementCollection elementsToMoveEnforced = new SimpleElementCollection();
        /// <summary>
        /// Lazily sorted copy of elementsToMove; null means it has not been built for the current
        /// selection yet.
        /// </summary>
        private SimpleElementCollection elementsToMoveInZOrder;
        /// <summary>
        /// The guides to highlight while an axis is snapped, set by AdjustOffsetForSnapping and
        /// drawn by Draw; BoundingRectangle stretches the repaint region when either one is set.
        /// </summary>
        private Guide horzGuide;
        /// <summary>
        /// Bitmap cache of the preview, built on the first paint that needs it and disposed only
        /// when the session ends.
        /// </summary>
        private Image imageCombinedElements;
        /// <summary>
        /// Key of the last key-down event; together with lastPressedKeyCount it makes the keyboard
        /// step grow while one key repeats.
        /// </summary>
        private Keys lastPressedKey;
        private int lastPressedKeyCount;
        /// <summary>
        /// Snapping options kept from the previous AdjustOffsetForSnapping call, zero when nothing
        /// is aligned; they let an existing alignment hold until a new candidate scores better.
        /// </summary>
        private SnappingOptions lastSnappedXTo;
        private SnappingOptions lastSnappedYTo;
        /// <summary>
        /// Control position of the mouse press; mouse offsets are measured from it.
        /// </summary>
        private Point originalMousePosition = Point.Empty;
        /// <summary>
        /// Union of the elements' render areas in page coordinates; it sets the paint region of the
        /// preview and the repaint rectangle.
        /// </summary>
        private Rectangle2D rectRenderingBounds = Rectangle2D.Empty;
        /// <summary>
        /// Union of the element frames in page coordinates; it is the basis for the drawn frame,
        /// the snapping points and where the cached image is placed.
        /// </summary>
        private Rectangle2D rectSelectionBounds = Rectangle2D.Empty;
        /// <summary>
        /// True during an arrow-key session, which the next key-up commits.
        /// </summary>
        private bool movingViaKey;
        /// <summary>
        /// Translucent preview of the moved elements, created and disposed by this tool.
        /// </summary>
        private Shape shapeCombinedElements;
        /// <summary>
        /// SnappingPoint entries in page coordinates at their unmoved positions; the offset is
        /// added to them when snapping and when placing ruler hints.
        /// </summary>
        private System.Collections.ArrayList snappingPoints = new System.Collections.ArrayList();
        private Guide vertGuide;

        #endregion

        #region Private Member Functions

        //****************************************************************
        //  AdjustOffsetForSnapping
        //****************************************************************
        //	Handle edge/point snapping
        //****************************************************************
        private Size2D AdjustOffsetForSnapping(Size2D offset, bool viaKeyboard)
        {
            // Takes the raw offset in page units and returns the offset to use. For each axis it
            // picks among the snaps offered by every snapping point, then decides whether the
            // alignment kept from the previous call (lastSnappedXTo/YTo, whose offset is
            // compoundOffset) still outweighs the new choice. As a side effect it sets horzGuide
            // and vertGuide for Draw. With no snapping points there is nothing to align, so the
            // raw offset comes back unchanged.
            if (snappingPoints.Count == 0)
                return offset;

            // An offset equal to the one already applied needs no new work; returning here also
            // leaves the stored alignment and guides untouched.
            if (offset == compoundOffset)
                return offset;

            // A page with no snapping targets switched on gets the raw offset back.
            if (Viewer.Page.SnapTo == 0)
                return offset;

            // The result starts from the previous offset; an axis on which nothing snaps is later
            // overwritten with the raw value through the indetermined flags.
            Size2D adjustedOffset = this.compoundOffset;
            SnappingOptions allSnappingMask = (SnappingOptions) 0xff;
            // Keyboard moves remove EdgeOfElement from the mask, so arrow keys do not snap to the
            // edges of other elements.
            if (viaKeyboard)
                allSnappingMask ^= SnappingOptions.EdgeOfElement;

            SnappingOptions snappedXTo = 0;
            SnappingOptions snappedYTo = 0;
            Point2D snappingPoint = Point2D.Empty;
            // Each flag stays true only while no snapping point has produced an option on that
            // axis.
            bool indeterminedX = true;
            bool indeterminedY = true;

            foreach (SnappingPoint sp in snappingPoints)
            {
                // Only options that are both enabled for this point and allowed by the mask are
                // tried; a point with none left is skipped.
                SnappingOptions snappingMask = allSnappingMask & sp.SnappingOptions;
                if (snappingMask == 0)
                    continue;

                // The point in page coordinate
                Point2D originalPoint = sp.Location;
                // adjustedPoint is where this point would land under the raw offset, before any
                // snapping.
                Point2D adjustedPoint = originalPoint;
                adjustedPoint.Offset(offset);

                Element closestElement = null;
                // A closest element is looked up only when edge or point snapping is both wanted
                // by this point and on for the page. The search radius is the strongest matching
                // snapping strength, a screen pixel count converted to page units through
                // ControlToPage.
                if ((snappingMask & Viewer.Page.SnapTo & (SnappingOptions.EdgesAndPoints)) != 0)
                {
                    MeasurementUnit maxDist = UnitPixel.FromPixel(Viewer.Page.SnappingStrength.GetMaxStrength(snappingMask & Viewer.Page.SnapTo), MeasurementUnitType.GdiScreen);
                    maxDist = Viewer.ControlToPage(maxDist);
                    closestElement = Viewer.GetClosestElement(adjustedPoint, maxDist);
                }

                SnappingOptions xSnappingOption, ySnappingOption;
                // The viewer adjusts the point against the last element in elementsToMove and the
                // closest element, and reports through the out values which option caught each
                // axis; zero means that axis did not snap.
                adjustedPoint = Viewer.AdjustPointForSnapping(adjustedPoint, this.elementsToMove[this.elementsToMove.Count - 1], closestElement, snappingMask, out xSnappingOption, out ySnappingOption);

                if (xSnappingOption != 0 || ySnappingOption != 0)
                {
                    indeterminedX = indeterminedX && (xSnappingOption == 0);
                    indeterminedY = indeterminedY && (ySnappingOption == 0);

                    // The snapped offset is the shift that carries this point from its original
                    // location to the snapped spot, so every moved element gets the same shift.
                    Size2D snappedOffset = new Size2D(adjustedPoint.X - originalPoint.X, adjustedPoint.Y - originalPoint.Y);

                    bool update = (xSnappingOption != 0);
                    bool updateY = (ySnappingOption != 0);

                    // Ignore if there's direction change
                    if (xSnappingOption != SnappingOptions.EdgeOfPage &&
                        (snappedOffset.Width - this.compoundOffset.Width > MeasurementUnit.Empty && offset.Width - this.compoundOffset.Width < MeasurementUnit.Empty ||
                         snappedOffset.Width - this.compoundOffset.Width < MeasurementUnit.Empty && offset.Width - this.compoundOffset.Width > MeasurementUnit.Empty))
                    {
                        // A snap is dropped when, relative to compoundOffset, it would push the
                        // axis one way while the pointer moved the other, except for page-edge
                        // snaps. Example: compoundOffset width 5, raw width 6, snapped width 4;
                        // snapped minus previous is -1 and raw minus previous is +1, so the X snap
                        // is ignored and the width stays 5.
                        update = false;
                        snappedOffset.Width = this.compoundOffset.Width;
                    }
                    // The same direction test for the vertical axis.
                    if (ySnappingOption != SnappingOptions.EdgeOfPage &&
                        (snappedOffset.Height - this.compoundOffset.Height > MeasurementUnit.Empty && offset.Height - this.compoundOffset.Height < MeasurementUnit.Empty ||
                         snappedOffset.Height - this.compoundOffset.Height < MeasurementUnit.Empty && offset.Height - this.compoundOffset.Height > MeasurementUnit.Empty))
                    {
                        updateY = false;
                        snappedOffset.Height = this.compoundOffset.Height;
                    }

                    if (update)
                    {
                        // The first X option found wins outright. A later one replaces it only
                        // when its distance from the raw offset, less its own snapping radius, is
                        // smaller than the previous offset's distance from the raw offset, less
                        // the radius of the option already chosen. Example in inches: candidate
                        // 0.05 away with radius 0.1 scores -0.05, previous 0.02 away with radius
                        // 0.03 scores -0.01, so the candidate is taken.
                        bool snapX = (snappedXTo == 0);
                        if (!snapX)
                        {
                            MeasurementUnit maxDist1 = UnitPixel.FromPixel(Viewer.Page.SnappingStrength[xSnappingOption], MeasurementUnitType.GdiScreen);
                            maxDist1 = Viewer.ControlToPage(maxDist1);
                            MeasurementUnit maxDist2 = UnitPixel.FromPixel(Viewer.Page.SnappingStrength[snappedXTo], MeasurementUnitType.GdiScreen);
                            maxDist2 = Viewer.ControlToPage(maxDist2);

                            MeasurementUnit dist1 = snappedOffset.Width - offset.Width;
                            MeasurementUnit dist2 = this.compoundOffset.Width - offset.Width;
                            snapX = (Math.Abs(dist1.Inch) - maxDist1.Inch < Math.Abs(dist2.Inch) - maxDist2.Inch);
                        }
                        if (snapX)
                        {
                            adjustedOffset.Width = snappedOffset.Width;
                            snappedXTo = xSnappingOption;
                            // snappingPoint records where the winning snap sits on this axis; the
                            // guide lookup below uses it.
                            snappingPoint.X = originalPoint.X + snappedOffset.Width;
                        }
                    }
                    if (updateY)
                    {
                        // The same choice between competing options for the vertical axis.
                        bool snapY = (snappedYTo == 0);
                        if (!snapY)
                        {
                            MeasurementUnit maxDist1 = UnitPixel.FromPixel(Viewer.Page.SnappingStrength[ySnappingOption], MeasurementUnitType.GdiScreen);
                            maxDist1 = Viewer.ControlToPage(maxDist1);
                            MeasurementUnit maxDist2 = UnitPixel.FromPixel(Viewer.Page.SnappingStrength[snappedYTo], MeasurementUnitType.GdiScreen);
                            maxDist2 = Viewer.ControlToPage(maxDist2);

                            MeasurementUnit dist1 = snappedOffset.Height - offset.Height;
                            MeasurementUnit dist2 = this.compoundOffset.Height - offset.Height;
                            snapY = (Math.Abs(dist1.Inch) - maxDist1.Inch < Math.Abs(dist2.Inch) - maxDist2.Inch);
                        }
                        if (snapY)
                        {
                            adjustedOffset.Height = snappedOffset.Height;
                            snappedYTo = ySnappingOption;
                            snappingPoint.Y = originalPoint.Y + snappedOffset.Height;
                        }
                    }
                }
            }

            // When no point offered a snap on an axis, the raw movement on that axis replaces the
            // starting value.
            if (indeterminedX)
                adjustedOffset.Width = offset.Width;

            if (indeterminedY)
                adjustedOffset.Height = offset.Height;

            // Check if we will break a previous established edge/point alignment
            bool retainedX = false, retainedY = false;

            // Horizontal alignment
            if (lastSnappedXTo != 0)
            {
                // An alignment from the previous call is scored the same way. The new result's
                // distance from the raw offset minus its radius (zero when nothing snapped now) is
                // set against the previous offset's distance minus the old option's radius. If the
                // new one is not strictly better, the old width is kept and retainedX stops the
                // guide refresh below; otherwise the new option becomes the remembered one.
                MeasurementUnit maxDist1 = (snappedXTo == 0) ? MeasurementUnit.Empty : UnitPixel.FromPixel(Viewer.Page.SnappingStrength[snappedXTo], MeasurementUnitType.GdiScreen);
                maxDist1 = Viewer.ControlToPage(maxDist1);
                MeasurementUnit maxDist2 = UnitPixel.FromPixel(Viewer.Page.SnappingStrength[lastSnappedXTo], MeasurementUnitType.GdiScreen);
                maxDist2 = Viewer.ControlToPage(maxDist2);

                MeasurementUnit dist1 = adjustedOffset.Width - offset.Width;
                MeasurementUnit dist2 = this.compoundOffset.Width - offset.Width;
                // Example: nothing snaps now, so the distance and radius are 0, and the old radius
                // is 0.1 inch. With the raw offset 0.04 inch from the old offset, 0 >= 0.04 - 0.1
                // holds and the alignment stays. At 0.12 inch, 0 >= 0.02 fails and it is released.
                if (Math.Abs(dist1.Inch) - maxDist1.Inch >= Math.Abs(dist2.Inch) - maxDist2.Inch)
                {
                    adjustedOffset.Width = this.compoundOffset.Width;
                    retainedX = true;
                }
                else
                    lastSnappedXTo = snappedXTo;
            }
            else
                lastSnappedXTo = snappedXTo;

            // If no X option ended up chosen or kept, for example because every X snap failed the
            // direction test, the raw X movement is used.
            if (lastSnappedXTo == 0)
                adjustedOffset.Width = offset.Width;

            // Vertical alignment
            if (lastSnappedYTo != 0)
            {
                // The same retention rule for the vertical axis.
                MeasurementUnit maxDist1 = (snappedYTo == 0) ? MeasurementUnit.Empty : UnitPixel.FromPixel(Viewer.Page.SnappingStrength[snappedYTo], MeasurementUnitType.GdiScreen);
                maxDist1 = Viewer.ControlToPage(maxDist1);
                MeasurementUnit maxDist2 = UnitPixel.FromPixel(Viewer.Page.SnappingStrength[lastSnappedYTo], MeasurementUnitType.GdiScreen);
                maxDist2 = Viewer.ControlToPage(maxDist2);

                MeasurementUnit dist1 = adjustedOffset.Height - offset.Height;
                MeasurementUnit dist2 = this.compoundOffset.Height - offset.Height;
                if (Math.Abs(dist1.Inch) - maxDist1.Inch >= Math.Abs(dist2.Inch) - maxDist2.Inch)
                {
                    adjustedOffset.Height = this.compoundOffset.Height;
                    retainedY = true;
                }
                else
                    lastSnappedYTo = snappedYTo;
            }
            else
                lastSnappedYTo = snappedYTo;

            // As on X, with no vertical option chosen or kept the raw Y movement is used.
            if (lastSnappedYTo == 0)
                adjustedOffset.Height = offset.Height;

            // Add alignment marks
            if (!retainedX)
            {
                // Unless the X alignment was retained, the guide is recomputed. A snap to a guide
                // or auto guide looks up the horizontal guide at the snapped X in world units, and
                // only a guide not marked AlwaysVisible is stored for Draw to highlight. A
                // retained alignment keeps the previous guide.
                horzGuide = null;

                if (lastSnappedXTo == SnappingOptions.Guide)
                {
                    MeasurementUnit x = Viewer.Page.PageToWorld(snappingPoint.X);
                    Guide guide = Viewer.Page.HorizontalGuides[x];
                    if (guide != null && !guide.AlwaysVisible)
                        horzGuide = guide;
                }
                else if (lastSnappedXTo == SnappingOptions.AutoGuide)
                {
                    MeasurementUnit x = Viewer.Page.PageToWorld(snappingPoint.X);
                    Guide guide = Viewer.Page.HorizontalDynamicGuides[x];
                    if (guide != null && !guide.AlwaysVisible)
                        horzGuide = guide;
                }
            }
            if (!retainedY)
            {
                // The same refresh for the vertical guide at the snapped Y.
                vertGuide = null;

                if (lastSnappedYTo == SnappingOptions.Guide)
                {
                    MeasurementUnit y = Viewer.Page.PageToWorld(snappingPoint.Y);
                    Guide guide = Viewer.Page.VerticalGuides[y];
                    if (guide != null && !guide.AlwaysVisible)
                        vertGuide = guide;
                    return adjustedOffset;
                }
                else if (lastSnappedYTo == SnappingOptions.AutoGuide)
                {
                    MeasurementUnit y = Viewer.Page.PageToWorld(snappingPoint.Y);
                    Guide guide = Viewer.Page.VerticalDynamicGuides[y];
                    if (guide != null && !guide.AlwaysVisible)
                        vertGuide = guide;
                }
            }

            return adjustedOffset;
        }

        #endregion

        #region Protected Member Functions

        //****************************************************************
        //  CanSnap
        //****************************************************************
        //	Determines whether or not edge/point snapping is available
        //****************************************************************
        public virtual bool CanSnap()
        {
            // Holding Alt turns snapping off for the whole move. Otherwise a single element that
            // refuses snapping is enough to turn it off. Without a viewer or page the elements are
            // not consulted and the answer is true.
            if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
                return false;

            if (this.Viewer != null && this.Viewer.Page != null)
            {
                foreach (Element element in this.ElementsToMove)
                {
                    if (!element.CanSnap())
                        return false;
                }
            }
            return true;
        }

        //****************************************************************
        //  CollectElementsToMove
        //****************************************************************
        //	Initializes data members for edge/point based snapping
        //****************************************************************
        protected virtual void CollectElementsToMove()
        {
            // Rebuilds all per-session data from the current selection: the element lists, the
            // movability flag, the selection and render bounds in page coordinates, the preview
            // shape and the snapping points. The previous preview shape is disposed first. With no
            // viewer, page or selection everything stays empty, so later moves find no snapping
            // points and no bounds.
            elementsToMove.Clear();
            elementsToMoveEnforced.Clear();
            // Clearing the cache makes ElementsToMoveInZOrder sort the new selection on first use.
            elementsToMoveInZOrder = null;

            if (shapeCombinedElements != null)
            {
                shapeCombinedElements.Dispose();
                shapeCombinedElements = null;
            }

            rectSelectionBounds = Rectangle2D.Empty;
            rectRenderingBounds = Rectangle2D.Empty;
            snappingPoints.Clear();

            if (Viewer != null && Viewer.Page != null && Viewer.Page.SelectedElements.Count > 0)
            {
                elementsToMove.AddRange(Viewer.Page.SelectedElements);
                // Movability is decided once here for the whole session; ExecuteMove refuses every
                // offset while the flag is false.
                canMoveSelectedElements = true;
                foreach (Element element in this.elementsToMove)
                {
                    // An element that can move on neither axis blocks the whole move. The
                    // exception is a line or routing line whose every plug point connects to a
                    // point with an owner, with at least one of those owners in the selection;
                    // such a line is listed as enforced instead.
                    if (!element.CanMoveX() && !element.CanMoveY())
                    {
                        bool permitted = false;
                        // Permit incomplete line/routing line, yet moveable, when all its connected elements are moveable
                        if (element is ElementLine || element is ElementRoutingLine)
                        {
                            bool anyMoveableElement = false;
                            bool haveConnection = true;
                            foreach (PlugPoint pp in element.PlugPoints)
                            {
                                // A single unconnected or ownerless plug point disqualifies the
                                // line at once.
                                if (pp.ConnectedTo == null || ((ElementPoint) pp.ConnectedTo).Owner == null)
                                {
                                    haveConnection = false;
                                    break;
                                }
                                if (!anyMoveableElement && elementsToMove.Contains(((ElementPoint) pp.ConnectedTo).Owner))
                                    anyMoveableElement = true;
                            }

                            if (haveConnection && anyMoveableElement)
                                permitted = true;
                        }

                        if (!permitted)
                        {
                            canMoveSelectedElements = false;
                            break;
                        }
                        else
                            elementsToMoveEnforced.Add(element);
                    }
                }

                if (canMoveSelectedElements)
                {
                    foreach (Element element in this.elementsToMove)
                    {
                        // Compute selection bounds and combined elements
                        IGeometryPrimitive primitive1 = CoordinateConverter.ContainerToPage(element, element.Bounds);
                        // Bounds are unioned in page coordinates: element frames give
                        // rectSelectionBounds for the outline, snapping points and image
                        // placement; render areas give rectRenderingBounds for the paint region.
                        rectSelectionBounds.Union(primitive1.Bounds);

                        IGeometryPrimitive primitive2 = CoordinateConverter.ContainerToPage(element, element.GetRenderArea(typeof(ElementPoint)));
                        rectRenderingBounds.Union(primitive2.Bounds);
                    }

                    // A preview shape is built only for fewer than 20 elements; larger selections
                    // are shown by the frame alone.
                    if (elementsToMove.Count < 20)
                    {
                        // The count adds a shape's primitives, a container's direct elements or
                        // one for any other element, and stops once it passes 50. Example: three
                        // shapes of 20 primitives each reach 60 on the third, so the cheaper
                        // rectangle preview is used.
                        int maxElementCount = 50;
                        int containedElementCount = 0;
                        foreach (Element element in this.elementsToMove)
                        {
                            if (element is Shape)
                                containedElementCount += (element as Shape).Primitives.Count;
                            else if (element is IElementContainer)
                                containedElementCount += (element as IElementContainer).Elements.Count;
                            else
                                containedElementCount++;

                            if (containedElementCount > maxElementCount)
                                break;
                        }

                        if (containedElementCount > maxElementCount)
                        {
                            // Cheap preview: each element becomes one plain rectangle primitive at
                            // its bounds, carrying the element's opacity.
                            shapeCombinedElements = new Shape();
                            foreach (Element element in this.elementsToMove)
                            {
                                Rectangle2D boundsRect = element.Bounds;
                                boundsRect.Offset(-shapeCombinedElements.GetFrameRectangleBounds().Location);

                                ShapePrimitive shapePrimitive = new ShapePrimitive(shapeCombinedElements, boundsRect);
                                shapePrimitive.Opacity = element.Opacity;
                                shapeCombinedElements.Primitives.Add(shapePrimitive);
                            }
                        }
                        else
                        {
                            // Otherwise the elements' actual geometry is merged into a single
                            // shape.
                            shapeCombinedElements = new Shape();
                            shapeCombinedElements.Combine(elementsToMove, false, false);
                        }

                        if (shapeCombinedElements != null)
                        {
                            // For one element the preview copies its non-dynamic connection
                            // points, its pin point and its display flags, so they show at their
                            // world positions.
                            if (elementsToMove.Count == 1)
                            {
                                // Clone the pin point and the connection points
                                Element element = elementsToMove[0];
                                foreach (ConnectionPoint ep in element.ConnectionPoints)
                                {
                                    if (!(ep is DynamicConnectionPoint))
                                    {
                                        ConnectionPoint cp = ep.Clone() as ConnectionPoint;
                                        // The clone is unlocked and its offset cleared before it
                                        // is added. Its offset is then set to the gap between the
                                        // original point's world location and the clone's
                                        // resulting location, so it lands where the original is.
                                        cp.Locked = false;
                                        cp.Offset = Point2DExtended.Empty;
                                        shapeCombinedElements.ConnectionPoints.Add(cp);
                                        cp.Offset = new Point2DExtended(CoordinateConverter.ContainerToWorld(element, ep.Location) - cp.Location);
                                    }
                                }

                                // The pin point gets the same treatment: same position type,
                                // offset cleared, then set to the gap between the element's world
                                // pin location and the preview's.
                                shapeCombinedElements.PinPoint.PositionType = element.PinPoint.PositionType;
                                shapeCombinedElements.PinPoint.Offset = Point2DExtended.Empty;
                                shapeCombinedElements.PinPoint.Offset = new Point2DExtended(CoordinateConverter.ContainerToWorld(element, element.PinPoint.Location) - shapeCombinedElements.PinPoint.Location);
                                shapeCombinedElements.Behavior.ShowInNormalState = element.Behavior.ShowInNormalState;
                                shapeCombinedElements.Behavior.ShowInSelectedState = element.Behavior.ShowInSelectedState;

                                // Each of pin point, outline and plug points shown in the selected
                                // state is also turned on for the normal state, so the preview
                                // shows it too.
                                if ((shapeCombinedElements.Behavior.ShowInSelectedState & ShowElementAttributes.PinPoint) != 0)
                                    shapeCombinedElements.Behavior.ShowInNormalState |= ShowElementAttributes.PinPoint;

                                if ((shapeCombinedElements.Behavior.ShowInSelectedState & ShowElementAttributes.Outline) != 0)
                                    shapeCombinedElements.Behavior.ShowInNormalState |= ShowElementAttributes.Outline;

                                if ((shapeCombinedElements.Behavior.ShowInSelectedState & ShowElementAttributes.PlugPoints) != 0)
                                    shapeCombinedElements.Behavior.ShowInNormalState |= ShowElementAttributes.PlugPoints;

                                // Primitive elements always show outline and pin point in the
                                // preview.
                                if (element is PrimitiveElement)
                                    shapeCombinedElements.Behavior.ShowInNormalState |= ShowElementAttributes.Outline | ShowElementAttributes.PinPoint;

                                // The preview is half as opaque as the element; a multi-element
                                // preview uses a fixed 0.5 and always shows outline and pin point.
                                shapeCombinedElements.Opacity = element.Opacity / 2;
                            }
                            else
                            {
                                shapeCombinedElements.Behavior.ShowInNormalState |= ShowElementAttributes.Outline | ShowElementAttributes.PinPoint;
                                shapeCombinedElements.Opacity = 0.5f;
                            }

                            // Both factors come from the page size scale, and scaling is about the
                            // page origin, so positions are scaled along with sizes.
                            float zoomLevelScale = (float) Viewer.Page.PageSize.Scale.Value;
                            shapeCombinedElements.Scale(zoomLevelScale, zoomLevelScale, Point2D.Empty);
                        }
                    }

                    // Determine whether to snap edge/point to other edge/point
                    if (CanSnap())
                    {
                        // Initialize the array of snapping points
                        if (elementsToMove.Count == 1)
                        {
                            // A single open primitive, such as a line, snaps by its plug points
                            // with the Endpoint options; any other single element snaps by the
                            // top-left corner, centre and bottom-right corner of its selection
                            // bounds.
                            Element element = this.ElementsToMove[0];
                            if (element is PrimitiveElement && !(element as PrimitiveElement).IsClosedFigure)
                            {
                                SnappingOptions endToEndLines = Viewer.Page.SnappingPoints[SnappingPointType.Endpoint];
                                foreach (PlugPoint plugPoint in element.PlugPoints)
                                {
                                    Point2D p = CoordinateConverter.ContainerToPage(element, plugPoint.Location);
                                    snappingPoints.Add(new SnappingPoint(p, endToEndLines, true));
                                }
                            }
                            else
                            {
                                snappingPoints.Add(new SnappingPoint(rectSelectionBounds.Location, Viewer.Page.SnappingPoints[SnappingPointType.EdgeOrCorner0], true));
                                snappingPoints.Add(new SnappingPoint(rectSelectionBounds.Center, Viewer.Page.SnappingPoints[SnappingPointType.EdgeOrCenter], true));
                                snappingPoints.Add(new SnappingPoint(new Point2D(rectSelectionBounds.Right, rectSelectionBounds.Bottom), Viewer.Page.SnappingPoints[SnappingPointType.EdgeOrCorner1], true));
                            }

                            Point2D pinPoint = CoordinateConverter.ContainerToPage(element, element.PinPoint.Location);
                            // The pin point and each non-dynamic connection point are added as
                            // further candidates.
                            snappingPoints.Add(new SnappingPoint(pinPoint, Viewer.Page.SnappingPoints[SnappingPointType.PinCenter], true));

                            SnappingOptions connectionCenters = Viewer.Page.SnappingPoints[SnappingPointType.ConnectionCenter];
                            foreach (ConnectionPoint connectionPoint in element.ConnectionPoints)
                            {
                                // Skip dynamic connection points
                                if (!(connectionPoint is DynamicConnectionPoint))
                                {
                                    Point2D p = CoordinateConverter.ContainerToPage(element, connectionPoint.Location);
                                    snappingPoints.Add(new SnappingPoint(p, connectionCenters, false));
                                }
                            }
                        }
                        else
                        {
                            // Several elements snap as one block, through the same three points of
                            // their combined bounds.
                            snappingPoints.Add(new SnappingPoint(rectSelectionBounds.Location, Viewer.Page.SnappingPoints[SnappingPointType.EdgeOrCorner0], true));
                            snappingPoints.Add(new SnappingPoint(rectSelectionBounds.Center, Viewer.Page.SnappingPoints[SnappingPointType.EdgeOrCenter], true));
                            snappingPoints.Add(new SnappingPoint(new Point2D(rectSelectionBounds.Right, rectSelectionBounds.Bottom), Viewer.Page.SnappingPoints[SnappingPointType.EdgeOrCorner1], true));
                        }
                    }
                }
            }
        }

        //****************************************************************
        //  ResetCurrentCursor
        //****************************************************************
        //	Resets the current cursor according to the current key state
        //****************************************************************
        protected virtual void ResetCurrentCursor()
        {
            SetCurrentCursor(ElementPointCursorHelper.Move);
        }
        #endregion

        #region Public Member Functions

        //****************************************************************
        //  Draw
        //****************************************************************
        //	Draws the interactive drawing onto a graphics object.
        //****************************************************************
        [Description("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            // Paints the move preview, the selection frame and any highlighted guide. The caller's
            // GDI+ state is restored at the end, so nothing changed during rendering carries into
            // later drawing.
            GraphicsState savedGraphicsState = graphics.Save();

            MeasurementUnitType renderingUnit = MeasurementUnitType.GdiScreen;
            using (RenderToScreenEngine engine = new RenderToScreenEngine(graphics, renderingUnit))
            {
                GdiGraphics ctx = engine.Graphics as GdiGraphics;

                ctx.ZoomLevel = (float) (double) Viewer.AdjustedZoomLevel;

                Rectangle2D viewRect = Viewer.Page.PageView.ViewRectangle;
                PointF originPoint = viewRect.Location.ToPointF(renderingUnit);
                SizeF offsetSize = this.CompoundOffset.ToSizeF(renderingUnit);
                // The preview keeps its original page position; moving the origin back by the
                // compound offset makes it appear shifted. Example: a 10 px offset to the right
                // moves the origin 10 px left, so the content shows 10 px right.
                originPoint.X -= offsetSize.Width;
                originPoint.Y -= offsetSize.Height;
                ctx.Origin = originPoint;

                RectangleF rc = rectRenderingBounds.ToRectangleF(renderingUnit);
                ctx.RenderArea = rc;

                // The preview is drawn only once the offset is non-empty.
                if (!this.CompoundOffset.IsEmpty && shapeCombinedElements != null)
                {
                    // elementsSize is the render area in pixels at the current zoom; 200 × 100 px
                    // at 200% zoom becomes 400 × 200.
                    SizeF elementsSize = rectRenderingBounds.ToRectangleF(engine.Graphics.DpiX, engine.Graphics.DpiY).Size;
                    elementsSize.Width *= (float) (engine.Graphics.ZoomLevel / 100.0);
                    elementsSize.Height *= (float) (engine.Graphics.ZoomLevel / 100.0);
                    // Previews with 7 primitives or fewer and areas of at least 250,000 square
                    // pixels, such as 500 × 500, are rendered directly on every paint. Anything in
                    // between is rendered once into a bitmap that later paints reuse.
                    if (shapeCombinedElements.Primitives.Count <= 7 || elementsSize.Width * elementsSize.Height >= 250000.0)
                    {
                        shapeCombinedElements.Render(engine);
                    }
                    else
                    {
                        // Render image of compound elements offscreen once
                        if (imageCombinedElements == null)
                        {
                            // The bitmap is built only while the field is null and is released
                            // only in OnFinishInteractiveSession.
                            imageCombinedElements = new Bitmap((int) Math.Ceiling(elementsSize.Width), (int) Math.Ceiling(elementsSize.Height), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                            using (Graphics graphics1 = Graphics.FromImage(imageCombinedElements))
                            {
                                using (RenderToScreenEngine screenEngine = new RenderToScreenEngine(graphics1, renderingUnit))
                                {
                                    screenEngine.Graphics.ShadowOffset = engine.Graphics.ShadowOffset;
                                    screenEngine.Graphics.ZoomLevel = engine.Graphics.ZoomLevel;
                                    screenEngine.Graphics.Origin = PointF.Empty;
                                    screenEngine.Graphics.RenderArea = new RectangleF(PointF.Empty, rc.Size);

                                    // Moving the preview by the negative selection origin puts its
                                    // top-left corner at the bitmap origin; this changes the
                                    // preview shape's own position for the rest of the session.
                                    shapeCombinedElements.Move(-rectSelectionBounds.X, -rectSelectionBounds.Y);
                                    shapeCombinedElements.Render(screenEngine);
                                }
                            }
                        }

                        // Render image of compound elements onscreen with offset
                        if (imageCombinedElements != null)
                        {
                            // The image already contains the zoom, so zoom is reset to original
                            // size and the origin to zero. It is drawn at the control-pixel
                            // position of the selection's top-left plus the offset, and the saved
                            // render state is restored afterward.
                            IRenderGraphicsState oldState = engine.Graphics.SaveState();
                            engine.Graphics.ZoomLevel = ZoomLevel.OriginalSize;
                            engine.Graphics.Origin = PointF.Empty;

                            Point2D p = rectSelectionBounds.Location;
                            p.Offset(CompoundOffset);

                            engine.Graphics.DrawUnscaledImage(imageCombinedElements, this.Viewer.PageToControl(p).ToPointF(renderingUnit));
                            engine.Graphics.RestoreState(oldState);
                        }
                    }
                }

                // Draw selection outline
                ZoomLevel newZoomLevel = (ZoomLevel) ctx.ZoomLevel;
                // Several elements always get a frame; a single element gets one only if
                // HasVisibleFrame is true for either argument.
                bool hasFrame = true;
                if (hasFrame && this.ElementsToMove.Count == 1)
                {
                    Element element = this.ElementsToMove[0];
                    hasFrame = element.HasVisibleFrame(false) || element.HasVisibleFrame(true);
                }
                if (hasFrame)
                {
                    ctx.OutlineProperties = Element.FrameOutlineProperties;
                    ctx.OutlineProperties.Color = Element.FrameNormalColor;
                    // Above 100% zoom the frame weight is passed through ZoomedToOriginal.
                    if (newZoomLevel.Value > 100.0)
                        ctx.OutlineProperties.Weight = new LineWeight(newZoomLevel.ZoomedToOriginal(ctx.OutlineProperties.Weight.Weight));

                    // Drawn with the shifted origin, the frame appears at the moved position.
                    rectSelectionBounds.RenderOutline(ctx);
                }

                // Draw guide rulings
                if (horzGuide != null || vertGuide != null)
                {
                    // Guides span the whole view, so the origin and render area go back to the
                    // view rectangle without the offset.
                    rc = viewRect.ToRectangleF(renderingUnit);
                    ctx.Origin = rc.Location;
                    ctx.RenderArea = rc;

                    ctx.OutlineProperties = Viewer.Page.GuideOutlineProperties;
                    if (newZoomLevel.Value > 100.0)
                        ctx.OutlineProperties.Weight = new LineWeight(newZoomLevel.ZoomedToOriginal(ctx.OutlineProperties.Weight.Weight));

                    if (horzGuide != null)
                    {
                        // A guide's own colour is used when it has one; otherwise the page's guide
                        // outline colour stays.
                        if (horzGuide.Color != Color.Empty)
                            ctx.OutlineProperties.Color = horzGuide.Color;

                        // A horizontal guide is drawn as a vertical line at its X, from the top to
                        // the bottom of the view.
                        MeasurementUnit lineX = Viewer.Page.WorldToPage(horzGuide.Location);
                        Point2D point1 = new Point2D(lineX, viewRect.Top);
                        Point2D point2 = new Point2D(lineX, viewRect.Bottom);
                        ctx.DrawLine(point1.ToPointF(renderingUnit), point2.ToPointF(renderingUnit));
                    }

                    if (vertGuide != null)
                    {
                        if (vertGuide.Color != Color.Empty)
                            ctx.OutlineProperties.Color = vertGuide.Color;

                        // A vertical guide is drawn as a horizontal line at its Y, across the full
                        // width of the view.
                        MeasurementUnit lineY = Viewer.Page.WorldToPage(vertGuide.Location);
                        Point2D point1 = new Point2D(viewRect.Left, lineY);
                        Point2D point2 = new Point2D(viewRect.Right, lineY);
                        ctx.DrawLine(point1.ToPointF(renderingUnit), point2.ToPointF(renderingUnit));
                    }
                }
            }

            graphics.Restore(savedGraphicsState);
        }

        //****************************************************************
        //  ExecuteMove
        //****************************************************************
        //	Handles edge/point snapping and moves the selected elements
        //  interactively using the given offset. If the keyboard is used
        //  then viaKeyboard is true.
        //****************************************************************
        private bool ExecuteMove(ref Size interactiveOffset, bool viaKeyboard)
        {
            // Turns a pixel offset into page units, snaps and limits it, and stores it as
            // compoundOffset. It returns false, leaving compoundOffset unchanged, when there is no
            // viewer, the selection cannot move, or a single element cannot move at all; callers
            // then show the No cursor. interactiveOffset is passed by ref and rewritten with the
            // snapped or limited pixel offset.
            if (Viewer == null)
                return false;

            if (!canMoveSelectedElements)
                return false;

            // Convert the offset into the page unit system, which is the unit system
            // of all element geometric properties
            MeasurementUnitType type = (this.Viewer.Page == null) ? MeasurementUnitType.UnitX : this.Viewer.Page.PageUnitType;
            // The page unit type falls back to UnitX without a page. An empty pixel offset skips
            // snapping and the checks, and the converted value is stored as it is.
            Size2D offset = new Size2D(interactiveOffset, Viewer.DpiX, Viewer.DpiY, type);
            if (!interactiveOffset.IsEmpty)
            {
                offset = Viewer.ControlToPage(offset);
                if (CanSnap())
                {
                    Size2D newOffset = AdjustOffsetForSnapping(offset, viaKeyboard);
                    if (newOffset != offset)
                    {
                        offset = newOffset;
                        // The snapped page offset is converted back into rounded control pixels so
                        // the caller's offset matches what was applied.
                        newOffset = this.Viewer.PageToControl(newOffset);
                        interactiveOffset = new Size(
                            (int) Math.Round(UnitPixel.ToPixel(newOffset.Width, Viewer.DpiX).Value), 
                            (int) Math.Round(UnitPixel.ToPixel(newOffset.Height, Viewer.DpiY).Value));
                    }
                }

                if (!offset.IsEmpty)
                {
                    // Check for moveability
                    for (int i = 0; i < ElementsToMove.Count; i++)
                    {
                        Element element = ElementsToMove[i];
                        // Enforced lines are exempt from the movability test.
                        if (!ElementsToMoveEnforced.Contains(element))
                        {
                            // The test runs in the element's container units. A lone element that
                            // can move only horizontally or only vertically has the other axis
                            // zeroed. A lone element that cannot move at all ends the call with
                            // false. With several elements, a refusing element changes nothing
                            // here and is filtered out when the move is applied.
                            Size2D containerOffset = CoordinateConverter.PageToContainer(element, offset);
                            if (!element.CanMove(containerOffset.Width, containerOffset.Height))
                            {
                                if (element.CanMove(containerOffset.Width, MeasurementUnit.Empty))
                                {
                                    if (ElementsToMove.Count == 1)
                                    {
                                        interactiveOffset.Height = 0;
                                        offset.Height = MeasurementUnit.Empty;
                                    }
                                }
                                else if (element.CanMove(MeasurementUnit.Empty, containerOffset.Height))
                                {
                                    if (ElementsToMove.Count == 1)
                                    {
                                        interactiveOffset.Width = 0;
                                        offset.Width = MeasurementUnit.Empty;
                                    }
                                }
                                else if (ElementsToMove.Count == 1)
                                {
                                    interactiveOffset = Size.Empty;
                                    offset = Size2D.Empty;
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // compoundOffset is replaced, not accumulated; callers pass the full offset each time.
            compoundOffset = offset;
            // Glue point candidates are updated only for single-element moves.
            if (this.ElementsToMove.Count == 1)
            {
                // Update snappable glue points
                this.Viewer.UpdateSuspectGluePoints(ElementsToMove, compoundOffset);
            }
            // Ruler hints follow the snapping points to their shifted positions.
            UpdateRulerHints();

            return true;
        }

        //****************************************************************
        //  Initialize
        //****************************************************************
        //	Initializes the tool with the desktop host owner and page
        //  viewer.
        //****************************************************************
        [Description("Initializes the tool with the desktop host owner and page viewer.")]
        public override void Initialize(DesktopHost owner, PageViewer viewer)
        {
            base.Initialize(owner, viewer);
            // The selection is captured at initialization; every later step works on these lists.
            CollectElementsToMove();
        }

        //****************************************************************
        //  OnDoubleClick
        //****************************************************************
        //	Handles the double-click event for the editor.
        //****************************************************************
        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
            return this;
        }

        //****************************************************************
        //  OnFinishInteractiveSession
        //****************************************************************
        //	Finishes/cancels a interactive move session and resets all
        //  mode-related data members
        //****************************************************************
        protected void OnFinishInteractiveSession(bool cancel)
        {
            // Applies or drops the session's offset, then releases the session state whatever
            // happened. A change is made only when not cancelled and the offset is non-empty;
            // holding Ctrl with the Copy feature enabled turns the move into a copy. The whole
            // change sits inside an atomic action whose end reports failure if anything throws,
            // and the exception is rethrown.
            if (!cancel)
            {
                if (!CompoundOffset.IsEmpty)
                {
                    bool clone = ((Control.ModifierKeys & Keys.Control) == Keys.Control) && Owner.FeatureEnabled("Diagram", "Element", "Copy");
                    if (clone)
                        ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId, "Copy Element", "Copy an element on the page");
                    else
                        ActionUtility.RaiseStartAtomicActionEvent(Owner.InstanceId, "Move Element", "Move an element on the page");

                    bool success = true;

                    try
                    {
                        Page page = Viewer.Page;
                        // The common container is the one all moved elements share, or the page if
                        // they differ; its update is opened before any change and closed in the
                        // finally block.
                        IElementContainer commonContainer = this.ElementsToMove[0].Container;
                        foreach (Element element in this.ElementsToMove)
                        {
                            if (commonContainer != element.Container)
                            {
                                commonContainer = page;
                                break;
                            }
                        }
                        if (commonContainer != null)
                            commonContainer.BeginUpdate(true, false, clone);

                        // On copy, selection change events are delayed until the finally block,
                        // while the copies are pasted and selected.
                        if (clone) page.SelectedElements.DelayCollectionChangedEvent(true, true);
                        try
                        {
                            SimpleElementCollection newSelection = new SimpleElementCollection();
                            if (clone)
                            {
                                ElementClipping clipping = new ElementClipping();
                                // Copies are made in z-order and pasted at the z-order index of
                                // the first element in that order, into the common container or
                                // onto the page.
                                clipping.CopyElements(this.ElementsToMoveInZOrder);
                                int zOrderIndex = this.ElementsToMoveInZOrder[0].GetZOrder(commonContainer);
                                System.Collections.ArrayList pastedElements = null;
                                if (commonContainer is ElementContainer)
                                    pastedElements = clipping.PasteToContainer(commonContainer as ElementContainer, ref zOrderIndex);
                                else
                                    pastedElements = clipping.PasteToPage(Viewer.Page, ref zOrderIndex);
                                // IsPartOfBulkMove is set on the copies while they are
                                // repositioned and cleared once all are placed.
                                foreach (Element element in pastedElements)
                                {
                                    element.IsPartOfBulkMove = true;
                                }
                                System.Collections.Hashtable copyMap = new System.Collections.Hashtable();
                                // The i-th pasted element is paired with the i-th original in
                                // z-order, so the paste must return the same count in the same
                                // order. Each copy gets the original's location, converted through
                                // world coordinates if it landed in another container, and
                                // replaces the original in both lists; the move below then shifts
                                // the copies and the originals stay put.
                                for (int i = 0; i < pastedElements.Count; i++)
                                {
                                    Element oldElement = this.ElementsToMoveInZOrder[i];
                                    Element newElement = pastedElements[i] as Element;

                                    Point2D worldLocation = oldElement.Location;
                                    if (newElement.Container != oldElement.Container)
                                    {
                                        worldLocation = CoordinateConverter.ContainerToWorld(oldElement, worldLocation);
                                        worldLocation = CoordinateConverter.WorldToContainer(newElement, worldLocation);
                                    }
                                    newElement.Location = worldLocation;

                                    copyMap.Add(oldElement, newElement);
                                    int index = this.ElementsToMove.IndexOf(oldElement);
                                    this.ElementsToMove[index] = newElement;
                                    this.ElementsToMoveInZOrder[i] = newElement;
                                }

                                foreach (Element element in copyMap.Values)
                                {
                                    element.IsPartOfBulkMove = false;
                                }

                                // Only copies that ended up in a container are selected.
                                foreach (Element element in (System.Collections.CollectionBase) this.ElementsToMove)
                                {
                                    if (element.Container != null)
                                        newSelection.Add(element);
                                }
                                if (newSelection.Count > 0)
                                    PageFunctionality.SelectElements(newSelection);
                            }

                            SimpleElementCollection elementsToMove = new SimpleElementCollection();
                            foreach (Element element in this.ElementsToMove)
                            {
                                // An element is moved only if it accepts the offset in its
                                // container units or is an enforced line; Viewer.BreakGluedPoints
                                // runs for it first, with the full moved set passed in.
                                Size2D containerOffset = CoordinateConverter.PageToContainer(element, CompoundOffset);
                                if (element.CanMove(containerOffset.Width, containerOffset.Height) || ElementsToMoveEnforced.Contains(element))
                                {
                                    Viewer.BreakGluedPoints(element, ElementsToMove);
                                    elementsToMove.Add(element);
                                }
                            }
                            if (elementsToMove.Count > 0)
                            {
                                // Visibility is checked before the move, against the old selection
                                // bounds.
                                bool allElementsVisibleBeforeMove = page.PageView.ViewRectangle.Contains(rectSelectionBounds);
                                if (clone)
                                    this.Owner.CurrentInteractiveOperation = InteractiveOperation.Copy;
                                else
                                    this.Owner.CurrentInteractiveOperation = InteractiveOperation.Move;
                                try
                                {
                                    // The offset is converted to world units, and the flag passed
                                    // says whether any enforced lines are included.
                                    // CurrentInteractiveOperation is set only for the duration of
                                    // this call, even when it throws.
                                    ElementFunctionality.MoveElements(elementsToMove, page.PageToWorld(CompoundOffset), ElementsToMoveEnforced.Count > 0);
                                }
                                finally
                                {
                                    this.Owner.CurrentInteractiveOperation = InteractiveOperation.None;
                                }
                                Viewer.CommitSuspectGluePoints();

                                // Ensures all elements ever visible to be still potentially visible after move, with an appropriate anchor
                                if (allElementsVisibleBeforeMove)
                                {
                                    // The anchor points the way the elements moved: an offset
                                    // right and down gives BottomRight, straight left gives
                                    // MiddleLeft, and a zero axis picks the middle on that axis.
                                    ContentAlignment anchor = ContentAlignment.MiddleCenter;
                                    if (CompoundOffset.Width > MeasurementUnit.Empty)
                                    {
                                        if (CompoundOffset.Height > MeasurementUnit.Empty)
                                            anchor = ContentAlignment.BottomRight;
                                        else if (CompoundOffset.Height < MeasurementUnit.Empty)
                                            anchor = ContentAlignment.TopRight;
                                        else
                                            anchor = ContentAlignment.MiddleRight;
                                    }
                                    else if (CompoundOffset.Width < MeasurementUnit.Empty)
                                    {
                                        if (CompoundOffset.Height > MeasurementUnit.Empty)
                                            anchor = ContentAlignment.BottomLeft;
                                        else if (CompoundOffset.Height < MeasurementUnit.Empty)
                                            anchor = ContentAlignment.TopLeft;
                                        else
                                            anchor = ContentAlignment.MiddleLeft;
                                    }
                                    else
                                    {
                                        if (CompoundOffset.Height > MeasurementUnit.Empty)
                                            anchor = ContentAlignment.BottomCenter;
                                        else if (CompoundOffset.Height < MeasurementUnit.Empty)
                                            anchor = ContentAlignment.TopCenter;
                                        else
                                            anchor = ContentAlignment.MiddleCenter;
                                    }

                                    // newSelection is filled only in the copy branch, so only
                                    // copies are scrolled into view here.
                                    if (newSelection.Count > 0)
                                        PageFunctionality.EnsureVisible(newSelection, anchor, false);
                                }
                            }
                        }
                        finally
                        {
                            if (clone)
                                page.SelectedElements.DelayCollectionChangedEvent(false, true);

                            if (commonContainer != null)
                                commonContainer.EndUpdate(true, false, clone);
                        }
                    }
                    catch
                    {
                        success = false;
                        throw;
                    }
                    finally
                    {
                        ActionUtility.RaiseEndAtomicActionEvent(Owner.InstanceId, !success);
                    }
                }
            }

            // This cleanup runs for cancelled, empty and applied sessions alike. Ruler hints are
            // removed before snappingPoints is cleared, because ResetRulerHints finds them through
            // that list.
            Viewer.ClearSuspectGluePoints();

            ResetRulerHints();

            this.originalMousePosition = Point.Empty;
            this.compoundOffset = Size2D.Empty;
            this.lastPressedKey = Keys.None;
            this.lastPressedKeyCount = 0;
            this.movingViaKey = false;
            this.rectSelectionBounds = Rectangle2D.Empty;
            this.rectRenderingBounds = Rectangle2D.Empty;
            this.horzGuide = null;
            this.vertGuide = null;
            this.lastSnappedXTo = 0;
            this.lastSnappedYTo = 0;
            this.elementsToMove.Clear();
            this.elementsToMoveEnforced.Clear();
            this.elementsToMoveInZOrder = null;
            // The preview shape and the cached bitmap are disposed so the next session builds
            // fresh ones.
            if (shapeCombinedElements != null)
            {
                shapeCombinedElements.Dispose();
                shapeCombinedElements = null;
            }
            if (imageCombinedElements != null)
            {
                imageCombinedElements.Dispose();
                imageCombinedElements = null;
            }
            this.snappingPoints.Clear();
        }

        //****************************************************************
        //  OnKeyDown
        //****************************************************************
        //	Handles the key down event for the editor.
        //****************************************************************
        [Description("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(KeyEventArgs keys)
        {
            // Escape cancels the session and returns null instead of the tool.
            if (keys.KeyCode == Keys.Escape)
            {
                // Cancel current interactive session
                OnFinishInteractiveSession(true);
                return null;
            }

            // With no mouse button held, arrow keys drive a keyboard session; its first key-down
            // resets compoundOffset and marks the session, so the next key-up commits it.
            if (Control.MouseButtons == MouseButtons.None)
            {
                // Keyboard mode interactivity
                if (!movingViaKey)
                {
                    movingViaKey = true;
                    compoundOffset = Size2D.Empty;
                }

                // Repeated key-downs of the same key raise the count by 2 (1, 3, 5, ...); the step
                // is the count times the ruler grid unit in pixels, or the count alone in pixels
                // while Alt is held. Example: with a 10 px grid, the third Right event gives count
                // 5 and 50 px. As ExecuteMove replaces the offset, holding a key reaches farther
                // with each repeat; another key restarts at 1.
                if (lastPressedKey == keys.KeyCode)
                    lastPressedKeyCount += 2;
                else
                {
                    lastPressedKey = keys.KeyCode;
                    lastPressedKeyCount = 1;
                }

                Size offset = Size.Empty;
                int offsetStep = lastPressedKeyCount;
                if ((Control.ModifierKeys & Keys.Alt) != Keys.Alt)
                {
                    if (keys.KeyCode == Keys.Up || keys.KeyCode == Keys.Down)
                        offsetStep = (int) Math.Round(UnitPixel.ToPixel(Viewer.Page.GetRulerGridUnit(Orientation.Horizontal), Viewer.DpiY).Value) * lastPressedKeyCount;
                    else
                        offsetStep = (int) Math.Round(UnitPixel.ToPixel(Viewer.Page.GetRulerGridUnit(Orientation.Vertical), Viewer.DpiX).Value) * lastPressedKeyCount;
                }

                // A grid unit that rounds to 0 pixels would not move anything, so a one-pixel step
                // is used.
                if (offsetStep == 0)
                    offsetStep = 1;

                if (keys.KeyCode == Keys.Up)
                    offset.Height = -offsetStep;
                else if (keys.KeyCode == Keys.Down)
                    offset.Height = offsetStep;
                else if (keys.KeyCode == Keys.Left)
                    offset.Width = -offsetStep;
                else if (keys.KeyCode == Keys.Right)
                    offset.Width = offsetStep;

                if (!offset.IsEmpty)
                {
                    ZoomLevel zoomLevel = Viewer.AdjustedZoomLevel;
                    // Above 100% zoom the pixel step grows with the zoom and rounds away from
                    // zero: 3 px at 150% becomes ceil(4.5) = 5, and -3 becomes floor(-4.5) = -5.
                    if (zoomLevel.Value > 100.0)
                    {
                        offset.Width = offset.Width > 0 ? (int) Math.Ceiling(offset.Width * zoomLevel.Value / 100.0) : (int) Math.Floor(offset.Width * zoomLevel.Value / 100.0);
                        offset.Height = offset.Height > 0 ? (int) Math.Ceiling(offset.Height * zoomLevel.Value / 100.0) : (int) Math.Floor(offset.Height * zoomLevel.Value / 100.0);
                    }
                }

                // The result is ignored; a refused keyboard step leaves the previous offset in
                // place.
                ExecuteMove(ref offset, true);
            }
            else
            {
                // During a mouse drag a key only switches between the copy and move cursors, and
                // not while the cursor shows a refused move.
                if (CurrentCursor != System.Windows.Forms.Cursors.No)
                {
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control && Owner.FeatureEnabled("Diagram", "Element", "Copy"))
                        SetCurrentCursor(ElementPointCursorHelper.MoveCopy);
                    else
                        SetCurrentCursor(ElementPointCursorHelper.Move);
                }
            }

            return this;
        }

        //****************************************************************
        //  OnKeyPress
        //****************************************************************
        //	Handles the key press event for the editor.
        //****************************************************************
        [Description("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
        {
            return this;
        }

        //****************************************************************
        //  OnKeyUp
        //****************************************************************
        //	Handles the key up event for the editor.
        //****************************************************************
        [Description("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(KeyEventArgs keys)
        {
            // Releasing any key ends a keyboard session and commits its offset.
            if (movingViaKey)
            {
                // Finishes current interactive session
                OnFinishInteractiveSession(false);
                return null;
            }

            // During a mouse drag, pressing or releasing Ctrl updates the cursor between copy and
            // move.
            if (CurrentCursor != System.Windows.Forms.Cursors.No)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control && Owner.FeatureEnabled("Diagram", "Element", "Copy"))
                    SetCurrentCursor(ElementPointCursorHelper.MoveCopy);
                else
                    SetCurrentCursor(ElementPointCursorHelper.Move);
            }

            return this;
        }

        //****************************************************************
        //  OnMouseDown
        //****************************************************************
        //	Handles the mouse down event for the editor.
        //****************************************************************
        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            // Mouse mode interactivity
            compoundOffset = Size2D.Empty;
            // The press point is the reference for every later mouse offset.
            originalMousePosition = mouse;
            return this;
        }

        //****************************************************************
        //  OnMouseMove
        //****************************************************************
        //	Handles the mouse move event for the editor.
        //****************************************************************
        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            if (Viewer != null && button != MouseButtons.None)
            {
                // The offset is the whole distance from the press point; moves with no button held
                // are ignored.
                Size offset = new Size(mouse.X - originalMousePosition.X, mouse.Y - originalMousePosition.Y);
                if (ExecuteMove(ref offset, false))
                {
                    // A successful move shows the copy cursor when Ctrl is held and copying is
                    // enabled; a refused move shows the No cursor.
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control && Owner.FeatureEnabled("Diagram", "Element", "Copy"))
                        SetCurrentCursor(ElementPointCursorHelper.MoveCopy);
                    else
                        SetCurrentCursor(ElementPointCursorHelper.Move);
                }
                else
                    SetCurrentCursor(System.Windows.Forms.Cursors.No);
            }

            return this;
        }

        //****************************************************************
        //  OnMouseUp
        //****************************************************************
        //	Handles the mouse up event for the editor.
        //****************************************************************
        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            // Mouse mode interactivity
            OnMouseMove(mouse, button);
            // The release position is applied first; a session that ends with no offset is
            // finished as a cancel, so no action is raised.
            OnFinishInteractiveSession(CompoundOffset.IsEmpty);
            return null;
        }

        //****************************************************************
        //  OnMouseWheel
        //****************************************************************
        //	Handles the mouse wheel event for the editor.
        //****************************************************************
        [Description("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
        {
            return this;
        }

        //****************************************************************
        //  ResetRulerHints
        //****************************************************************
        //	Clears all ruler lines on the page viewer
        //****************************************************************
        protected void ResetRulerHints()
        {
            // Only snapping points that carry both ruler hints can have any on the rulers.
            foreach (SnappingPoint sp in this.snappingPoints)
            {
                if (sp.HorizontalRulerHint != null && sp.VerticalRulerHint != null)
                    ResetRulerHints(sp.HorizontalRulerHint, sp.VerticalRulerHint);
            }
        }

        //****************************************************************
        //  ResetRulerHints
        //****************************************************************
        //	Clears a particular pair of ruler lines on the page viewer
        //****************************************************************
        protected void ResetRulerHints(RulerHint horzRulerHint, RulerHint vertRulerHint)
        {
            bool redrawRulerHintArea = false;
            // The redraw area uses the hints' locations, read before removal, and is redrawn once
            // if either ruler held its hint.
            Point2D location = new Point2D(horzRulerHint.Location, vertRulerHint.Location);
            if (Viewer.Page.HorizontalRuler.RulerHints.Contains(horzRulerHint))
            {
                Viewer.Page.HorizontalRuler.RulerHints.Remove(horzRulerHint);
                redrawRulerHintArea = true;
            }
            if (Viewer.Page.VerticalRuler.RulerHints.Contains(vertRulerHint))
            {
                Viewer.Page.VerticalRuler.RulerHints.Remove(vertRulerHint);
                redrawRulerHintArea = true;
            }

            if (redrawRulerHintArea)
                Viewer.RedrawRulerHintArea(location, false);
        }

        //****************************************************************
        //  Revoke
        //****************************************************************
        //	Revokes the tool from the page viewer prematurely.
        //****************************************************************
        [Description("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
        {
            OnFinishInteractiveSession(cancel);
        }

        //****************************************************************
        //  SetCurrentCursor
        //****************************************************************
        //	Sets the cursor of this tool.
        //****************************************************************
        protected void SetCurrentCursor(Cursor cursor)
        {
            if (cursor == null)
                throw new ArgumentNullException("cursor");

            // The cursor is stored for CurrentCursor even without a viewer and applied to the
            // viewer when there is one.
            currentCursor = cursor;
            if (Viewer != null)
                Viewer.Cursor = cursor;
        }

        //****************************************************************
        //  UpdateRulerHints
        //****************************************************************
        //	Updates ruler lines drawn on the page viewer
        //****************************************************************
        protected void UpdateRulerHints()
        {
            foreach (SnappingPoint sp in this.snappingPoints)
            {
                if (sp.HorizontalRulerHint != null && sp.VerticalRulerHint != null)
                {
                    // Each hint pair moves to its snapping point's original location shifted by
                    // the compound offset.
                    Point2D p = sp.Location;
                    p.Offset(CompoundOffset);

                    UpdateRulerHintsForPoint(p, sp.HorizontalRulerHint, sp.VerticalRulerHint);
                }
            }
        }


        //****************************************************************
        //  UpdateRulerHintsForPoint
        //****************************************************************
        //	Redraws a particular pair of ruler lines on the page viewer
        //****************************************************************
        protected void UpdateRulerHintsForPoint(Point2D point, RulerHint horzRulerHint, RulerHint vertRulerHint)
        {
            // The old location is kept so that both the old and the new hint areas are redrawn.
            Point2D oldLocation = new Point2D(horzRulerHint.Location, vertRulerHint.Location);
            horzRulerHint.Location = point.X;
            vertRulerHint.Location = point.Y;

            // Hints are added to the rulers on first use; ResetRulerHints removes them again when
            // the session ends.
            if (!Viewer.Page.HorizontalRuler.RulerHints.Contains(horzRulerHint))
                Viewer.Page.HorizontalRuler.RulerHints.Add(horzRulerHint);
            if (!Viewer.Page.VerticalRuler.RulerHints.Contains(vertRulerHint))
                Viewer.Page.VerticalRuler.RulerHints.Add(vertRulerHint);

            Viewer.RedrawRulerHintArea(oldLocation, false);
            Viewer.RedrawRulerHintArea(point, false);
        }

        #endregion

        #region Protected Properties

        //****************************************************************
        //  CompoundOffset
        //****************************************************************
        //	The compound offset for the selected elements.
        //****************************************************************
        protected Size2D CompoundOffset
        {
            get { return this.compoundOffset; }
        }


        //****************************************************************
        //  CurrentCursor
        //****************************************************************
        //	The current cursor shape for the tool.
        //****************************************************************
        [Browsable(false)]
        [Description("The current cursor shape for the tool.")]
        public override Cursor CurrentCursor
        {
            get { return currentCursor; }
        }


        //****************************************************************
        //  ElementsToMove
        //****************************************************************
        //	The collection of elements for the move/resize operation.
        //****************************************************************
        protected SimpleElementCollection ElementsToMove
        {
            get { return this.elementsToMove; }
        }


        //****************************************************************
        //  ElementsToMoveEnforced
        //****************************************************************
        //	The collection of elements for the move/resize operation
        //  that have enforced move.
        //****************************************************************
        protected SimpleElementCollection ElementsToMoveEnforced
        {
            get { return this.elementsToMoveEnforced; }
        }


        //****************************************************************
        //  ElementsToMoveInZOrder
        //****************************************************************
        //	The collection of elements for the move/resize operation.
        //****************************************************************
        protected SimpleElementCollection ElementsToMoveInZOrder
        {
            get
            {
                // Sorted on first use and cached until the session data is cleared; the copy
                // branch writes the pasted copies into this cached list.
                if (this.elementsToMoveInZOrder == null)
                    this.elementsToMoveInZOrder = PageFunctionality.SortElementsByZOrder(Viewer.Page, elementsToMove);
                return this.elementsToMoveInZOrder;
            }
        }

        #endregion

        #region Public Properties

        //****************************************************************
        //  BoundingRectangle
        //****************************************************************
        //	The bounding Rectangle for the tool's interactive drawing region.
        //****************************************************************
        [Description("The bounding Rectangle for the tool's interactive drawing region.")]
        public override System.Drawing.Rectangle BoundingRectangle
        {
            get
            {
                if (Viewer == null)
                    return Rectangle.Empty;

                // The repaint rectangle is the rendering bounds inflated by the frame line weight
                // and shifted by the offset, converted to control pixels and rounded outward.
                Rectangle2D bounds = rectRenderingBounds;
                MeasurementUnit lineWeight = Element.FrameOutlineProperties.Weight.Weight;
                Size2D inflateSize = new Size2D(lineWeight, lineWeight);
                bounds.Inflate(inflateSize);
                bounds.Offset(this.CompoundOffset);

                RectangleF rect = Viewer.PageToControl(bounds).ToRectangleF(Viewer.DpiX, Viewer.DpiY);
                Rectangle rectInt = Rectangle.FromLTRB(
                    (int) Math.Floor(rect.Left), 
                    (int) Math.Floor(rect.Top), 
                    (int) Math.Ceiling(rect.Right), 
                    (int) Math.Ceiling(rect.Bottom));

                // One extra pixel of margin, or ceil(zoom/100) pixels above 100% zoom: 250% gives
                // 3.
                int individualInflate = 1;
                if (Viewer.Page.ZoomLevel.Value > 100.0)
                    individualInflate = (int) Math.Ceiling(Viewer.Page.ZoomLevel.Value / 100.0);
                rectInt.Inflate(individualInflate, individualInflate);

                Rectangle controlBounds = Viewer.ClientRectangle;
                // A horizontal guide is drawn as a full-height line, so the rectangle is stretched
                // to the control's top and bottom; a vertical guide stretches it to the left and
                // right edges.
                if (horzGuide != null)
                {
                    if (rectInt.Top > controlBounds.Top)
                    {
                        // Stretching upward keeps the bottom edge: the height grows by the gap
                        // before Y moves to the top.
                        rectInt.Height += rectInt.Top - controlBounds.Top;
                        rectInt.Y = controlBounds.Y;
                    }
                    if (rectInt.Bottom < controlBounds.Bottom)
                        rectInt.Height += controlBounds.Bottom - rectInt.Bottom;
                }
                if (vertGuide != null)
                {
                    if (rectInt.Left > controlBounds.Left)
                    {
                        rectInt.Width += rectInt.Left - controlBounds.Left;
                        rectInt.X = controlBounds.X;
                    }
                    if (rectInt.Right < controlBounds.Right)
                        rectInt.Width += controlBounds.Right - rectInt.Right;
                }

                return rectInt;
            }
        }


        //****************************************************************
        //  NotificationFlags
        //****************************************************************
        //	The notification flags for the tool.
        //****************************************************************
        [Description("The notification flags for the tool.")]
        public override DesktopNotificationFlags NotificationFlags
        {
            get { return DesktopNotificationFlags.NotifyElement; }
        }


        //****************************************************************
        //  ProvideToolSelection
        //****************************************************************
        //	The flag to indicate that the system should provide a button
        //  menu item to select this tool.
        //****************************************************************
        [Description("The flag to indicate that the system should provide a button menu item to select this tool.")]
        public override bool ProvideToolSelection
        {
            get { return false; }
        }

        //****************************************************************
        //  VirtualPointFlags
        //****************************************************************
        //	The virtual point flags for the tool.
        //****************************************************************
        [Description("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags
        {
            get { return DesktopVirtualPointFlags.NoVirtualPoints; }
        }
        #endregion
    }
}
