using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Tools;
using IxdaLio.Rendering;
using IxdaLio.ToolboxCore;
using IxdaLio.Utility;
using Size = System.Drawing.Size;

namespace IxdaLio.DesktopHost
{
    /// <summary>
    /// Represents a UserControl that displays <see cref="Page"/> through <see cref="PageView"/>
    /// allowing page manipulation through the drawing tools.
    /// </summary>
    public partial class PageViewer : UserControl
    {
        /// <summary>
        /// Returns the first <see cref="ElementPoint"/> of the specified type
        /// that contains the test point and is owned by a visible <see cref="Element"/>
        /// contained within the page that satisfies the specified criteria.
        /// </summary>
        /// <param name="type">The type of <see cref="ElementPoint"/> to return.</param>
        /// <param name="testPoint">The window test point.</param>
        /// <param name="padWidth">The width of the test pad (around the test point).</param>
        /// <param name="testOnlySelectedElements">Determines if only <see cref="Element"/>
        /// objects that are selected are tested.</param>
        /// <param name="testOnlyVisibleElementPoints">Determines if only visible
        /// <see cref="ElementPoint"/> objects are tested.</param>
        /// <returns>An <see cref="ElementPoint"/> if found, <see langword="null"/> otherwise.</returns>
        public ElementPoint GetTargetElementPoint(Type type, Point testPoint,
                                                  IMeasurementUnit padWidth,
                                                  bool testOnlySelectedElements,
                                                  bool testOnlyVisibleElementPoints)
        {
            ElementPoint elementPoint = null;
            if (Page != null)
            {
                // Hit testing runs in page units, so the window pixel point is converted using the
                // control's DPI and then mapped from control to page space.
                Point2D hitTestPoint =
                    new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
                hitTestPoint = ControlToPage(hitTestPoint);
                // An empty exclusion list means nothing is excluded. The recursive search calls
                // Contains on this list unconditionally, so it must not be null.
                SimpleElementCollection elementsToExclude =
                    new SimpleElementCollection();
                elementPoint =
                    GetTargetElementPoint(type, hitTestPoint, padWidth,
                                          testOnlySelectedElements,
                                          testOnlyVisibleElementPoints,
                                          elementsToExclude);
            }

            return (elementPoint);
        }

        /// <summary>
        /// Returns the first <see cref="ElementPoint"/> of the specified type
        /// that contains the test point and is owned by a visible <see cref="Element"/>
        /// contained within the page that satisfies the specified criteria.
        /// </summary>
        /// <param name="type">The type of <see cref="ElementPoint"/> to return.</param>
        /// <param name="testPoint">The window test point.</param>
        /// <param name="testOnlySelectedElements">Determines if only <see cref="Element"/>
        /// objects that are selected are tested.</param>
        /// <param name="testOnlyVisibleElementPoints">Determines if only visible
        /// <see cref="ElementPoint"/> objects are tested.</param>
        /// <param name="elementsToExclude">A list of <see cref="Element"/> objects to
        /// exclude from the hit test.</param>
        /// <returns>An <see cref="ElementPoint"/> if found, <see langword="null"/> otherwise.</returns>
        public ElementPoint GetTargetElementPoint(Type type, Point testPoint,
                                                  bool testOnlySelectedElements,
                                                  bool testOnlyVisibleElementPoints,
                                                  SimpleElementCollection
                                                      elementsToExclude)
        {
            ElementPoint elementPoint = null;
            if (Page != null)
            {
                Point2D hitTestPoint =
                    new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
                hitTestPoint = ControlToPage(hitTestPoint);
                elementPoint =
                    GetTargetElementPoint(type, hitTestPoint,
                                          testOnlySelectedElements,
                                          testOnlyVisibleElementPoints,
                                          elementsToExclude);
            }

            return (elementPoint);
        }

        /// <summary>
        /// Returns the first <see cref="ElementPoint"/> of the specified type
        /// that contains the test point and is owned by a visible <see cref="Element"/>
        /// contained within the page that satisfies the specified criteria.
        /// </summary>
        /// <param name="type">The type of <see cref="ElementPoint"/> to return.</param>
        /// <param name="testPoint">The page test point.</param>
        /// <param name="padWidth">The width of the test pad (around the test point).</param>
        /// <param name="testOnlySelectedElements">Determines if only <see cref="Element"/>
        /// objects that are selected are tested.</param>
        /// <param name="testOnlyVisibleElementPoints">Determines if only visible
        /// <see cref="ElementPoint"/> objects are tested.</param>
        /// <param name="elementsToExclude">A list of <see cref="Element"/> objects to
        /// exclude from the hit test.</param>
        /// <returns>An <see cref="ElementPoint"/> if found, <see langword="null"/> otherwise.</returns>
        public ElementPoint GetTargetElementPoint(Type type, Point2D testPoint,
                                                  IMeasurementUnit padWidth,
                                                  bool testOnlySelectedElements,
                                                  bool testOnlyVisibleElementPoints,
                                                  SimpleElementCollection
                                                      elementsToExclude)
        {
            ElementPoint elementPoint = null;
            if (Page != null)
            {
                elementPoint =
                    GetTargetElementPointInContainer(Page, type, testPoint, padWidth,
                                                     testOnlySelectedElements,
                                                     testOnlyVisibleElementPoints,
                                                     elementsToExclude);
            }

            return (elementPoint);
        }

        /// <summary>
        /// Returns the first <see cref="ElementPoint"/> of the specified type
        /// that contains the test point and is owned by a visible <see cref="Element"/>
        /// contained within the page that satisfies the specified criteria.
        /// </summary>
        /// <param name="type">The type of <see cref="ElementPoint"/> to return.</param>
        /// <param name="testPoint">The window test point.</param>
        /// <param name="padWidth">The width of the test pad (around the test point).</param>
        /// <param name="testOnlySelectedElements">Determines if only <see cref="Element"/>
        /// objects that are selected are tested.</param>
        /// <param name="testOnlyVisibleElementPoints">Determines if only visible
        /// <see cref="ElementPoint"/> objects are tested.</param>
        /// <param name="elementsToExclude">A list of <see cref="Element"/> objects to
        /// exclude from the hit test.</param>
        /// <returns>An <see cref="ElementPoint"/> if found, <see langword="null"/> otherwise.</returns>
        public ElementPoint GetTargetElementPoint(Type type, Point testPoint,
                                                  IMeasurementUnit padWidth,
                                                  bool testOnlySelectedElements,
                                                  bool testOnlyVisibleElementPoints,
                                                  SimpleElementCollection
                                                      elementsToExclude)
        {
            ElementPoint elementPoint = null;
            if (Page != null)
            {
                Point2D hitTestPoint =
                    new Point2D(testPoint, DpiX, DpiY, Page.PageUnitType);
                hitTestPoint = ControlToPage(hitTestPoint);
                elementPoint =
                    GetTargetElementPoint(type, hitTestPoint, padWidth,
                                          testOnlySelectedElements,
                                          testOnlyVisibleElementPoints,
                                          elementsToExclude);
            }

            return (elementPoint);
        }

        /// <summary>
        /// Returns the first <see cref="ElementPoint"/> of the specified type
        /// that contains the test point and is owned by a visible <see cref="Element"/>
        /// contained within the specified <see cref="IElementContainer"/> that
        /// satisfies the specified criteria.
        /// </summary>
        /// <param name="container">The <see cref="IElementContainer"/> that contains
        /// the <see cref="Element"/> objects to hit test.</param>
        /// <param name="type">The type of <see cref="ElementPoint"/> to return.</param>
        /// <param name="testPoint">The page test point.</param>
        /// <param name="padWidth">The width of the test pad (around the test point).</param>
        /// <param name="testOnlySelectedElements">Determines if only <see cref="Element"/>
        /// objects that are selected are tested.</param>
        /// <param name="testOnlyVisibleElementPoints">Determines if only visible
        /// <see cref="ElementPoint"/> objects are tested.</param>
        /// <param name="elementsToExclude">A list of <see cref="Element"/> objects to
        /// exclude from the hit test.</param>
        /// <returns>An <see cref="ElementPoint"/> if found, <see langword="null"/> otherwise.</returns>
        private ElementPoint GetTargetElementPointInContainer(IElementContainer container, Type type,
                                                              Point2D testPoint, IMeasurementUnit padWidth,
                                                              bool testOnlySelectedElements,
                                                              bool testOnlyVisibleElementPoints,
                                                              SimpleElementCollection elementsToExclude)
        {
            if (type == null)
            {
                throw (new ArgumentNullException("type"));
            }

            if (container == null)
            {
                throw (new ArgumentNullException("container"));
            }

            ElementPoint elementPoint = null;
            ICollection elements = null;
            // Candidates come from the hit-testing grid when one exists, which limits them to
            // elements near the test point and pad. Without a grid, a page falls back to its
            // visible elements and any other container to all of its elements.
            if (container is Page)
            {
                if ((container as Page).HitTestingGrid != null)
                {
                    elements =
                        (container as Page).HitTestingGrid.GetElementsForHitTesting(testPoint, padWidth);
                }
                else
                {
                    elements = VisibleElements;
                }
            }
            else if (container is ElementContainer && (container as ElementContainer).HitTestingGrid != null)
            {
                elements =
                    (container as ElementContainer).HitTestingGrid.GetElementsForHitTesting(testPoint, padWidth);
            }
            else
            {
                elements = container.Elements;
            }

            foreach (Element element in elements)
            {
                // Elements not attached to a page are skipped.
                if (element.Page != null)
                {
                    if (!elementsToExclude.Contains(element))
                    {
                        if (element.IsVisible("Screen"))
                        {
                            // A container counts as selected when any child is selected, so
                            // handles of a selected nested element can be reached through an
                            // unselected container.
                            if (!testOnlySelectedElements ||
                                element.Selected ||
                                ((element is ElementContainer) && (element as ElementContainer).HasSelectedElement()))
                            {
                                elementPoint =
                                    element.HitTestElementPoint(type, testPoint, padWidth,
                                                                testOnlyVisibleElementPoints);
                                // Container elements are searched only when their own handles
                                // miss. The bounds of their handles are converted from container
                                // to page coordinates so they can be compared with the page test
                                // point, and a miss there skips the whole subtree.
                                if (elementPoint == null && element is IElementContainer)
                                {
                                    Rectangle2D bounds =
                                        element.GetElementPointsBounds(type, testOnlyVisibleElementPoints);
                                    IGeometryPrimitive containerBounds =
                                        CoordinateConverter.ContainerToPage(element, bounds);
                                    if (containerBounds.Bounds.Contains(testPoint, padWidth))
                                    {
                                        // The recursion keeps the same exclusion list and filters,
                                        // so nested handles obey the same rules as top-level ones.
                                        elementPoint =
                                            GetTargetElementPointInContainer((element as IElementContainer), type,
                                                                             testPoint, padWidth,
                                                                             testOnlySelectedElements,
                                                                             testOnlyVisibleElementPoints,
                                                                             elementsToExclude);
                                    }
                                }

                                // The first hit wins, so the enumeration order of the candidate
                                // collection decides which overlapping handle is returned.
                                if (elementPoint != null)
                                {
                                    return (elementPoint);
                                }
                            }
                        }
                    }
                }
            }

            // This is reached only when no candidate matched, so the result is null. An empty
            // candidate collection also ends here.
            return (elementPoint);
        }

        /// <summary>
        /// A handle's description takes precedence. Otherwise the container chain is walked up to
        /// the first non-empty tooltip, and the walk stops at a container that is not an Element.
        /// </summary>
        protected virtual string GetTooltipText()
        {
            string tooltipString = String.Empty;

            if (mouseOverElementPoint != null)
            {
                return (mouseOverElementPoint.Description);
            }

            if (mouseOverElement != null)
            {
                for (Element o = mouseOverElement; o != null; o = o.Container as Element)
                {
                    if (o.Tooltip != null && o.Tooltip.Length > 0)
                    {
                        return (o.Tooltip);
                    }
                }
            }

            // An empty string is returned when nothing under the pointer has text.
            return (tooltipString);
        }

        /// <summary>
        /// Causes the <see cref="PageViewer"/> to start listening to the
        /// events of its Owner (<see cref="DesktopHost"/>).
        /// </summary>
        public void HookOwnerEvents()
        {
            // Repeated calls subscribe the handler again.
            if (Owner != null)
            {
                Owner.PropertyChanged += OnOwnerPropertyChanged;
            }
        }

        /// <summary>
        /// Causes the <see cref="PageViewer"/> to start listening to the
        /// events of its <see cref="Page"/>.
        /// </summary>
        public void HookPageEvents()
        {
            // Each call adds handlers again with +=, so repeated calls make each handler run once
            // per call. PageView must be non-null whenever Page is set.
            if (Page != null)
            {
                Page.PropertyChanged += OnPagePropertyChanged;
                Page.Elements.CollectionChanging += OnPageElementsCollectionChanging;
                Page.Elements.CollectionChanged += OnPageElementsCollectionChanged;
                Page.Layers.CollectionChanged += OnPageLayersCollectionChanged;
                Page.PageView.PropertyChanging += OnPageViewPropertyChanging;
                Page.PageView.PropertyChanged += OnPageViewPropertyChanged;
            }
        }

        /// <summary>
        /// Returning true keeps arrow keys from being used for focus navigation, so they reach
        /// OnKeyDown. The mask test ignores modifier bits, so Shift or Ctrl with an arrow also
        /// qualifies.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // This is essentially to fix a cabability that the derived class HostedPageViewer losses
            // after OnPreviewKeyDown was utilized for shortcut menu purposes.
            if ((keyData & Keys.Left) == Keys.Left ||
                (keyData & Keys.Up) == Keys.Up ||
                (keyData & Keys.Right) == Keys.Right ||
                (keyData & Keys.Down) == Keys.Down)
            {
                return (true);
            }

            return (base.IsInputKey(keyData));
        }

        protected void NormalizePadArea()
        {
            if (Page != null)
            {
                // The flag is cleared first. The page bounds are then replaced, not combined, with
                // freshly calculated ones before the view normalizes its pad area against them.
                NeedNormalizePadArea = false;
                Page.UpdatePageBoundingRectangle(Page.CalculatePageBoundingRectangle(), CombineMode.Replace);
                Page.PageView.NormalizePadArea();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            ContextMenu savedContextMenu = ContextMenu;
            ContextMenu = (ContextMenu) null; // So that normal Windows.Forms code won't interfere.
            base.OnClick(e);
            ContextMenu = savedContextMenu;

            // Puts focus on this control, but you won't see any focus indicator.
            Focus();

            if (Page != null)
            {
                // PointToClient takes a screen point.
                Point ptScreen = PointToClient(Control.MousePosition);

                // Click notification uses the tool info's flag while no tool is active, and the
                // active tool's flag otherwise.
                if ((currentTool == null) && Owner.CurrentToolInfo.NotifyElementMouseEvents ||
                    (currentTool != null) && (currentTool.NotifyElementMouseEvents))
                {
                    // Click carries no position, so the current mouse position and the button
                    // saved in OnMouseDown are used.
                    MouseEventArgs args1 =
                        new MouseEventArgs(buttonForClickEvent, 0, ptScreen.X, ptScreen.Y, 0);
                    Point2D currentPoint =
                        ControlToPage(new Point2D(ptScreen, DpiX, DpiY, Page.PageUnitType));
                    DiagramMouseEventArgs args2 = new DiagramMouseEventArgs(args1, currentPoint);
                    if (MouseOverElement != null)
                    {
                        // Click events go to the outermost element that owns the element under the
                        // pointer, then to the handle, then to the page.
                        Element ownerElement = MouseOverElement;
                        while (ownerElement.Container is Element)
                        {
                            ownerElement = ownerElement.Container as Element;
                        }

                        ownerElement.RaiseClickEvent(args2);
                    }

                    if (MouseOverElementPoint != null)
                    {
                        MouseOverElementPoint.RaiseClickEvent(args2);
                    }

                    Page.RaiseClickEvent(args2);
                }
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            // Puts focus on this control.
            Focus();

            // If we have no page, we can't do much with doubleclick
            if (Page == null)
            {
                return;
            }

            // PointToClient takes a screen point.
            Point ptScreen = PointToClient(Control.MousePosition);
            MouseEventArgs args1 =
                new MouseEventArgs(buttonForClickEvent, 0, ptScreen.X, ptScreen.Y, 0);
            Point2D currentPoint =
                ControlToPage(new Point2D(ptScreen, DpiX, DpiY, Page.PageUnitType));
            DiagramMouseEventArgs args2 = new DiagramMouseEventArgs(args1, currentPoint);
            if (((currentTool == null) && Owner.CurrentToolInfo.NotifyElementMouseEvents) ||
                ((currentTool != null) && (currentTool.NotifyElementMouseEvents)))
            {
                if (MouseOverElement != null)
                {
                    Element ownerElement = MouseOverElement;
                    while (ownerElement.Container is Element)
                    {
                        ownerElement = ownerElement.Container as Element;
                    }

                    ownerElement.RaiseDoubleClickEvent(args2);
                }

                if (MouseOverElementPoint != null)
                {
                    MouseOverElementPoint.RaiseDoubleClickEvent(args2);
                }

                Page.RaiseDoubleClickEvent(args2);
            }

            // An active tool gets the double click. A null result ends the tool and refreshes the
            // objects under the pointer.
            if (currentTool != null)
            {
                Rectangle clearRect = currentTool.BoundingRectangle;

                // A tool is still active even after another mouse button is pressed.  It cares about
                //    double-clicks.  Give it this one.
                Point toolPoint = GetMousePositionForCurrentToolMouseEvent(args1);
                currentTool = currentTool.OnDoubleClick(toolPoint, Control.MouseButtons);

                if (currentTool != null)
                {
                    Rectangle rect = currentTool.BoundingRectangle;

                    // Did the mouse down event cause the tool to change?  If so, we need to paint
                    //    the new tool's bounds.
                    if (!clearRect.Size.IsEmpty)
                    {
                        clearRect = Rectangle.Union(clearRect, rect);
                    }
                    else
                    {
                        clearRect = rect;
                    }
                }
                else
                {
                    UpdateMouseOverObjects(args2);
                }

                if (!clearRect.Size.IsEmpty)
                {
                    Invalidate(clearRect);
                    if (Page == null || !Page.BulkUpdate)
                    {
                        Update();
                    }
                }
            }
            else
            {
                // With no active tool, a new one is built from the owner's current tool info just
                // to handle this double click.
                currentTool = Owner.CurrentToolInfo.BuildTool();
                if (currentTool != null)
                {
                    currentTool.Initialize(Owner, this);

                    Rectangle clearRect = Rectangle.Empty;

                    // User may have double-clicked using another mouse button.  We don't care.
                    Point toolPoint = GetMousePositionForCurrentToolMouseEvent(args1);
                    currentTool = currentTool.OnDoubleClick(toolPoint, Control.MouseButtons);
                    if (currentTool != null)
                    {
                        Rectangle rect = currentTool.BoundingRectangle;

                        // Did the mouse down event cause the tool to change?  If so, we need to paint
                        //    the new tool's bounds.
                        if (!clearRect.Size.IsEmpty)
                        {
                            clearRect = Rectangle.Union(clearRect, rect);
                        }
                        else
                        {
                            clearRect = rect;
                        }
                    }
                    else
                    {
                        UpdateMouseOverObjects(args2);
                    }

                    if (!clearRect.Size.IsEmpty)
                    {
                        Invalidate(clearRect);
                        if (Page == null || !Page.BulkUpdate)
                        {
                            Update();
                        }
                    }
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (Page != null)
            {
                // DragEventArgs coordinates are in screen space, so they are converted to client
                // pixels and then to page units per axis.
                Point ptScreen = PointToClient(new Point(e.X, e.Y));
                Point2D pageClientPt =
                    ControlToPage(new Point2D(UnitPixel.FromPixel(ptScreen.X, DpiX, Page.PageUnitType),
                                              UnitPixel.FromPixel(ptScreen.Y, DpiY, Page.PageUnitType)));
                DiagramDragEventArgs args = new DiagramDragEventArgs(e, pageClientPt);

                if (dragOverElement != null)
                {
                    // The drag-over element is notified before the page and then cleared, so later
                    // drag events do not target it.
                    dragOverElement.RaiseDragDropEvent(args);
                    dragOverElement = null;
                }

                Page.RaiseDragDropEvent(args);
                // The effect chosen by handlers is copied back so the drag source sees it.
                e.Effect = args.Effect;
            }

            base.OnDragDrop(e);

            if (Page != null)
            {
                // The drop target container is reset after the drop whether or not handlers used
                // it.
                Page.DropTargetContainer = null;
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            if (Page != null)
            {
                Point ptScreen = PointToClient(new Point(e.X, e.Y));
                Point2D pageClientPt =
                    ControlToPage(new Point2D(UnitPixel.FromPixel(ptScreen.X, DpiX, Page.PageUnitType),
                                              UnitPixel.FromPixel(ptScreen.Y, DpiY, Page.PageUnitType)));
                DiagramDragEventArgs args = new DiagramDragEventArgs(e, pageClientPt);

                // Drag targets are always the outermost element that owns the element under the
                // pointer.
                Element mouseOverElement = GetMouseTargetElement();
                if (mouseOverElement != null)
                {
                    while (mouseOverElement.Container is Element)
                    {
                        mouseOverElement = mouseOverElement.Container as Element;
                    }
                }

                // The drag-over element is updated before the page is notified.
                SetDragOverElement(mouseOverElement, args);
                Page.RaiseDragEnterEvent(args);
                e.Effect = args.Effect;
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            if (Page != null)
            {
                Point ptScreen = PointToClient(Control.MousePosition);

                // DragLeave carries no point or key state, so a DragEventArgs is built from the
                // live mouse and modifier state. The bits follow DragEventArgs.KeyState: 1 left, 2
                // right, 4 Shift, 8 Ctrl, 16 middle, 32 Alt. For example, left button with Ctrl
                // held gives 0x09.
                int keyState = 0;
                if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
                {
                    keyState |= 0x01;
                }

                if ((Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right)
                {
                    keyState |= 0x02;
                }

                if ((Control.MouseButtons & MouseButtons.Middle) == MouseButtons.Middle)
                {
                    keyState |= 0x10;
                }

                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    keyState |= 0x04;
                }

                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    keyState |= 0x08;
                }

                if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
                {
                    keyState |= 0x20;
                }

                DragEventArgs dragEventArgs =
                    new DragEventArgs(null, keyState, ptScreen.X, ptScreen.Y, DragDropEffects.All, DragDropEffects.Move);
                Point2D pageClientPt =
                    ControlToPage(new Point2D(ptScreen, DpiX, DpiY, Page.PageUnitType));
                DiagramDragEventArgs diagramDragEventArgs = new DiagramDragEventArgs(dragEventArgs, pageClientPt);
                // Passing null clears the current drag-over element.
                SetDragOverElement(null, diagramDragEventArgs);
                Page.RaiseDragLeaveEvent(diagramDragEventArgs);

                // The drop target container is reset when the drag leaves, as it is after a drop.
                Page.DropTargetContainer = null;
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            if (Page != null)
            {
                Point ptScreen = PointToClient(new Point(e.X, e.Y));
                Point2D pageClientPt =
                    ControlToPage(new Point2D(UnitPixel.FromPixel(ptScreen.X, DpiX, Page.PageUnitType),
                                              UnitPixel.FromPixel(ptScreen.Y, DpiY, Page.PageUnitType)));
                DiagramDragEventArgs args = new DiagramDragEventArgs(e, pageClientPt);

                Element mouseOverElement = GetMouseTargetElement();
                if (mouseOverElement != null)
                {
                    while (mouseOverElement.Container is Element)
                    {
                        mouseOverElement = mouseOverElement.Container as Element;
                    }
                }

                // SetDragOverElement runs before the element and page DragOver events, so the
                // element under the pointer is current when they fire.
                SetDragOverElement(mouseOverElement, args);
                if (dragOverElement != null)
                {
                    dragOverElement.RaiseDragOverEvent(args);
                }

                Page.RaiseDragOverEvent(args);
                e.Effect = args.Effect;
            }
        }

        /// <summary>
        /// Called when the end interactive edit operation is completed.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnEndInteractiveEdit(EventArgs e)
        {
            if (EndInteractiveEdit != null)
            {
                // Handlers receive EventArgs.Empty regardless of e.
                EndInteractiveEdit(this, EventArgs.Empty);
            }
        }

        [Description("Handles the Enter event for this control.")]
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            UpdateVirtualMousePosition();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (Page == null)
            {
                return;
            }

            if (currentTool == null)
            {
                // Just to make sure that there is a default tool there in case
                // one isn't set.
                currentTool = Owner.CurrentToolInfo.BuildTool();
                if (currentTool != null)
                {
                    currentTool.Initialize(Owner, this);
                }
            }

            if (currentTool != null)
            {
                Rectangle clearRect = currentTool.BoundingRectangle;
                // The tool returns the tool that stays active, or null when it has finished with
                // the key.
                currentTool = currentTool.OnKeyDown(e);

                if (currentTool != null)
                {
                    Rectangle rect = currentTool.BoundingRectangle;

                    // Did the mouse down event cause the tool to change?  If so, we need to paint
                    //    the new tool's bounds.
                    if (!clearRect.Size.IsEmpty)
                    {
                        clearRect = Rectangle.Union(clearRect, rect);
                    }
                    else
                    {
                        clearRect = rect;
                    }
                }

                // Check if key has changed to deal with "stuck" key problem.
                if (lastPressedKey != e.KeyCode)
                {
                    lastPressedKey = e.KeyCode;
                    if (!clearRect.Size.IsEmpty)
                    {
                        Invalidate(clearRect);
                        if (Page == null || !Page.BulkUpdate)
                        {
                            Update();
                        }
                    }
                }
            }

            if (currentTool == null)
            {
                // Notify selected elements of the key down event.
                if (Page.SelectedElements.Count > 0)
                {
                    foreach (Element element in Page.SelectedElements)
                    {
                        // A child whose container is also selected is not notified, so only the
                        // outermost selected element receives the event.
                        if (!(element.Container is Element) || !(element.Container as Element).Selected)
                        {
                            element.RaiseKeyDownEvent(e);
                        }
                    }

                    // The range PageUp..Down covers PageUp, PageDown, End, Home and the four
                    // arrows (0x21 to 0x28). With a selection and the Move feature enabled, these
                    // keys start a MovingTool, which becomes the current tool.
                    if (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down)
                    {
                        if (Owner.FeatureEnabled("Diagram", "Element", "Move"))
                        {
                            IDesktopTool arrowHandlingTool = new MovingTool();
                            arrowHandlingTool.Initialize(Owner, this);
                            currentTool = arrowHandlingTool.OnKeyDown(e);
                        }
                    }
                }

                // Notify the page of the key down event.
                Page.RaiseKeyDownEvent(e);
            }

            // Escape with no tool left active returns the owner to its default tool.
            if (currentTool == null && e.KeyCode == Keys.Escape && Owner.CurrentTool != Owner.DefaultTool)
            {
                Owner.CurrentTool = Owner.DefaultTool;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (Page == null)
            {
                return;
            }

            if (currentTool == null)
            {
                // Just to make sure that there is a default tool there in case
                // one isn't set.
                currentTool = Owner.CurrentToolInfo.BuildTool();
                if (currentTool != null)
                {
                    currentTool.Initialize(Owner, this);
                }
            }

            if (currentTool != null)
            {
                // Elements and the page get the key press only when no tool remains active.
                currentTool = currentTool.OnKeyPress(e);
            }

            if (currentTool == null)
            {
                // Notify selected elements of the key press event.
                foreach (Element element in Page.SelectedElements)
                {
                    if (!(element.Container is Element) || !(element.Container as Element).Selected)
                    {
                        element.RaiseKeyPressEvent(e);
                    }
                }

                // Notify the page of the key press event.
                Page.RaiseKeyPressEvent(e);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (Page == null)
            {
                return;
            }

            // Check if key has changed to deal with "stuck" key problem.
            lastPressedKey = Keys.None;

            if (currentTool == null)
            {
                // Just to make sure that there is a default tool there in case
                // one isn't set.
                currentTool = Owner.CurrentToolInfo.BuildTool();
                if (currentTool != null)
                {
                    currentTool.Initialize(Owner, this);
                }
            }

            if (currentTool != null)
            {
                Rectangle clearRect = currentTool.BoundingRectangle;
                currentTool = currentTool.OnKeyUp(e);
                if (currentTool != null)
                {
                    Rectangle rect = currentTool.BoundingRectangle;

                    // Did the mouse down event cause the tool to change?  If so, we need to paint
                    //    the new tool's bounds.
                    if (!clearRect.Size.IsEmpty)
                    {
                        clearRect = Rectangle.Union(clearRect, rect);
                    }
                    else
                    {
                        clearRect = rect;
                    }
                }

                if (!clearRect.Size.IsEmpty)
                {
                    Invalidate(clearRect);
                    if (Page == null || !Page.BulkUpdate)
                    {
                        Update();
                    }
                }
            }

            if (currentTool == null)
            {
                if (e.KeyCode == Keys.Apps)
                {
                    SimpleElementCollection coll = new SimpleElementCollection();
                    foreach (Element element in Page.SelectedElements)
                    {
                        if (element.CanShowContextMenu())
                        {
                            coll.Add(element);
                        }
                    }

                    // When no selected element can show a menu, or the feature is disabled, the
                    // page menu is shown instead.
                    if (coll.Count > 0 && Owner.FeatureEnabled("Diagram", "Element", "ContextMenu"))
                    {
                        // The menu is anchored at the first eligible element's location, converted
                        // from container to page to control units and then rounded to pixels.
                        Point2D point = CoordinateConverter.ContainerToPage(coll[0], coll[0].Location);
                        point = PageToControl(point);
                        Point menuLocation =
                            new Point(
                                (int) Math.Round(UnitPixel.ToPixel(point.X, DpiX).Value),
                                (int) Math.Round(UnitPixel.ToPixel(point.Y, DpiY).Value));
                        // The menu position is clamped to the control's top-left corner. For
                        // example, a location of -3.4 px rounds to -3 and then becomes 0.
                        if (menuLocation.X < 0)
                        {
                            menuLocation.X = 0;
                        }

                        if (menuLocation.Y < 0)
                        {
                            menuLocation.Y = 0;
                        }

                        Owner.ShowElementContextMenu(menuLocation, coll, null, null);
                    }
                    else
                    {
                        // The page menu is anchored at the world origin, clamped the same way.
                        Point2D point = WorldToControl(Point2D.Empty);
                        Point menuLocation =
                            new Point(
                                (int) Math.Round(UnitPixel.ToPixel(point.X, DpiX).Value),
                                (int) Math.Round(UnitPixel.ToPixel(point.Y, DpiY).Value));
                        if (menuLocation.X < 0)
                        {
                            menuLocation.X = 0;
                        }

                        if (menuLocation.Y < 0)
                        {
                            menuLocation.Y = 0;
                        }

                        Owner.ShowPageContextMenu(menuLocation);
                    }
                }

                // Notify selected elements of the key up event.
                foreach (Element element in Page.SelectedElements)
                {
                    if (!(element.Container is Element) || !(element.Container as Element).Selected)
                    {
                        element.RaiseKeyUpEvent(e);
                    }
                }

                Page.RaiseKeyUpEvent(e);
            }
        }

        [Description("Handles the Leave event for this control.")]
        protected override void OnLeave(EventArgs e)
        {
            // Losing focus normally revokes the active tool. While the progress form is shown, the
            // tool is kept.
            if (!ProgressThread.ProgressFormVisible)
            {
                RevokeCurrentTool(false);
            }

            base.OnLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Puts focus on this control, but you won't see any focus indicator.
            Focus();

            if (Page != null)
            {
                // Store which button for click event handling
                buttonForClickEvent = e.Button;
                Point2D currentPoint =
                    ControlToPage(new Point2D(UnitPixel.FromPixel(e.X, DpiX, Page.PageUnitType),
                                              UnitPixel.FromPixel(e.Y, DpiY, Page.PageUnitType)));
                DiagramMouseEventArgs diagramMouseArgs = new DiagramMouseEventArgs(e, currentPoint);

                // Outermost element, handle and page are notified before the tool sees the mouse
                // down.
                if ((currentTool == null) && Owner.CurrentToolInfo.NotifyPageMouseEvents ||
                    (currentTool != null) && (currentTool.NotifyPageMouseEvents))
                {
                    if (MouseOverElement != null)
                    {
                        Element ownerElement = MouseOverElement;
                        while (ownerElement.Container is Element)
                        {
                            ownerElement = ownerElement.Container as Element;
                        }

                        ownerElement.RaiseMouseDownEvent(diagramMouseArgs);
                    }

                    if (MouseOverElementPoint != null)
                    {
                        MouseOverElementPoint.RaiseMouseDownEvent(diagramMouseArgs);
                    }

                    Page.RaiseMouseDownEvent(diagramMouseArgs);
                }

                // We need to deal with the current cursor for the current tool
                //   if it needs to be clear after the tool has finished mouse down.
                Rectangle clearRect = Rectangle.Empty;
                if (currentTool != null)
                {
                    clearRect = currentTool.BoundingRectangle;
                }
                else
                {
                    // A tool is built from the owner's current tool info only when none is active.
                    // Its initial bounds are included in the repaint area.
                    currentTool = Owner.CurrentToolInfo.BuildTool();
                    if (currentTool != null)
                    {
                        currentTool.Initialize(Owner, this);
                        clearRect = currentTool.BoundingRectangle;
                    }
                }

                if (currentTool != null)
                {
                    Point toolPoint = GetMousePositionForCurrentToolMouseEvent(e);
                    currentTool = currentTool.OnMouseDown(toolPoint, e.Button);
                    if (currentTool != null)
                    {
                        Rectangle rect = currentTool.BoundingRectangle;

                        // Did the mouse down event cause the tool to change?  If so, we need to paint
                        //    the new tool's bounds.
                        if (!clearRect.Size.IsEmpty)
                        {
                            clearRect = Rectangle.Union(clearRect, rect);
                        }
                        else
                        {
                            clearRect = rect;
                        }
                    }
                    else
                    {
                        // A null result means the tool has finished, so the objects under the
                        // pointer are recomputed.
                        UpdateMouseOverObjects(diagramMouseArgs);
                    }
                }

                // The union of old and new tool bounds is repainted, so the old outline is erased
                // and the new one drawn. Update is skipped during a bulk update.
                if (!clearRect.Size.IsEmpty)
                {
                    Invalidate(clearRect);
                    if (Page == null || !Page.BulkUpdate)
                    {
                        Update();
                    }
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            if (Page != null)
            {
                Point ptScreen = PointToClient(Control.MousePosition);
                MouseEventArgs args = new MouseEventArgs(Control.MouseButtons, 0, ptScreen.X, ptScreen.Y, 0);               
                Point2D currentPoint =
                    ControlToPage(new Point2D(ptScreen, DpiX, DpiY, Page.PageUnitType));
                DiagramMouseEventArgs diagramMouseArgs = new DiagramMouseEventArgs(args, currentPoint);
                // Only the page receives MouseEnter, and it is not gated by the tool's
                // notification flags.
                Page.RaiseMouseEnterEvent(diagramMouseArgs);
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (Page != null)
            {
                // Hover notification is gated by the page mouse-event flag of the active tool, or
                // of the tool info when no tool is active.
                if ((currentTool == null) && Owner.CurrentToolInfo.NotifyPageMouseEvents ||
                    (currentTool != null) && (currentTool.NotifyPageMouseEvents))
                {
                    Point ptScreen = PointToClient(Control.MousePosition);
                    MouseEventArgs args = new MouseEventArgs(Control.MouseButtons, 0, ptScreen.X, ptScreen.Y, 0);
                    Point2D currentPoint =
                        ControlToPage(new Point2D(ptScreen, DpiX, DpiY, Page.PageUnitType));
                    DiagramMouseEventArgs diagramArgs = new DiagramMouseEventArgs(args, currentPoint);

                    if (MouseOverElement != null)
                    {
                        Element ownerElement = MouseOverElement;
                        while (ownerElement.Container is Element)
                        {
                            ownerElement = ownerElement.Container as Element;
                        }

                        ownerElement.RaiseMouseHoverEvent(diagramArgs);
                    }

                    if (MouseOverElementPoint != null)
                    {
                        MouseOverElementPoint.RaiseMouseHoverEvent(diagramArgs);
                    }

                    Page.RaiseMouseHoverEvent(diagramArgs);
                }
            }
        }
    }
}
