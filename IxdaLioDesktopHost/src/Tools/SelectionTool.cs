/*
 * Implements the default pointer tool, which turns a press, drag and release into clicks,
 * rubber-band selection, handle drags, element moves, text editing and context menus. OnMouseDown
 * either hands a grabbed handle to an ElementPointTool or records the press point and the element
 * under it, and sets waitingForNextMouseEvent. OnMouseMove waits until the pointer travels past a
 * small threshold, then either starts a MovingTool for an already selected element or grows the
 * band stored in points, which Draw and BoundingRectangle read. OnMouseUp applies the band or the
 * click through UpdateSelection, and Revoke resets the shared flags and points. SnappingPoint is a
 * small immutable holder of a location, snapping options and optional ruler hints.
 */
namespace IxdaLio.DesktopHost.Tools
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Geometry2D;
    using IxdaLio.CycadDOM.Measurement;

    using Actions = IxdaLio.CycadDOM.Actions;

    /// <summary>
    /// Selection Tool class
    /// </summary>

    [Description("Selection Tool class")]
    public class SelectionTool : DesktopTool
    {
        /// <summary>
        /// Points for the selection bounding rect.
        /// </summary>
        [Description("Points for the selection bounding rect.")]
        private Point[] points = new Point[2];

        /// <summary>
        /// Reference to the element that has been underneath the mouse cursor
        /// when mouse left button was pressed down.
        /// </summary>
        [Description(
            "Reference to the element that has been underneath the mouse cursor "
            + "when mouse left button was pressed down.")]
        private Element clickedElement;

        /// <summary>
        /// Flag that specifies that mouse is dragging a selection bounds.
        /// </summary>
        [Description("Flag that specifies that mouse is dragging a selection bounds.")]
        private bool selectingBoundsBox;

        /// <summary>
        /// Flag that specifies that mouse was pressed and
        /// the tool is waiting for it to be moved or released.
        /// </summary>
        [Description(
            "Flag that specifies that mouse was pressed and "
            + "the tool is waiting for it to be moved or released.")]
        private bool waitingForNextMouseEvent;

        #region methods

        /// <summary>
        /// Draws the interactive drawing onto a graphics object.
        /// </summary>

        [Description("Draws the interactive drawing onto a graphics object.")]
        public override void Draw(Graphics graphics)
        {
            // The width and height are end minus start, so they come out negative when the drag
            // goes left or up; the rectangle is passed through
            // DesktopToolHelper.NormalizeRectangle before it is drawn. While the points are equal,
            // this is a zero-size rectangle at the press point.
            var bounds = new Rectangle(
                this.points[0].X,
                this.points[0].Y,
                this.points[1].X - this.points[0].X,
                this.points[1].Y - this.points[0].Y);

            graphics.DrawRectangle(Pens.Black, DesktopToolHelper.NormalizeRectangle(bounds));
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// </summary>

        [Description("Handles the double-click event for the editor.")]
        public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button)
        {
            var mouseOver = this.Viewer.ControlToPage(new Point2D(mouse, this.Viewer.DpiY, this.Viewer.DpiX, this.Viewer.Page.PageUnitType));

            // The element is taken from the viewer's own hover tracking rather than being
            // hit-tested from the mouse argument.
            var element = this.Viewer.MouseOverElement;

            // Text editing needs an element under the cursor that can be selected and can edit
            // text, and the Edit feature must be enabled. Otherwise the method returns null
            // without touching the selection.
            if (element == null || !element.CanSelect() || !element.CanEditText()
                || !this.Owner.FeatureEnabled("Diagram", "Element", "Edit"))
            {
                return null;
            }

            // Selecting the element also clears the selection on its containing element, so that a
            // parent and its child are not both selected when editing begins.
            if (!element.Selected)
            {
                element.Selected = true;
                if (element.Container is Element && (element.Container as Element).Selected)
                {
                    (element.Container as Element).Selected = false;
                }
            }

            // The new editor receives this tool as its second argument, and it is initialized with
            // the same owner and viewer before it is returned.
            var tool = new TextEditorTool(element, this);

            tool.Initialize(this.Owner, this.Viewer);

            return tool;
        }

        /// <summary>
        /// Handles the key down event for the editor.
        /// </summary>

        [Description("Handles the key down event for the editor.")]
        public override IDesktopTool OnKeyDown(KeyEventArgs keys)
        {
            // The key handlers only claim an event while a press or band drag is pending. With no
            // gesture under way they return null.
            if (!this.WaitingForNextMouseEvent && !this.SelectingBoundsBox)
            {
                return null;
            }

            // Escape cancels the pending gesture through Revoke, which clears both flags and both
            // points. The later mouse-up then finds no gesture and skips UpdateSelection.
            if (keys.KeyCode == Keys.Escape)
            {
                this.Revoke(true);
                return null;
            }

            return this;
        }

        /// <summary>
        /// Handles the key press event for the editor.
        /// </summary>

        [Description("Handles the key press event for the editor.")]
        public override IDesktopTool OnKeyPress(KeyPressEventArgs keys)
        {
            // Same gating as OnKeyDown. During a pending gesture the key press is claimed by
            // returning this, and nothing else is done with it.
            if (!this.WaitingForNextMouseEvent && !this.SelectingBoundsBox)
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// Handles the key up event for the editor.
        /// </summary>

        [Description("Handles the key up event for the editor.")]
        public override IDesktopTool OnKeyUp(KeyEventArgs keys)
        {
            // Same gating as OnKeyDown. The key-up is claimed only while a gesture is pending.
            if (!this.WaitingForNextMouseEvent && !this.SelectingBoundsBox)
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// </summary>

        [Description("Handles the mouse down event for the editor.")]
        public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button)
        {
            // A handle under the cursor needs a permission that depends on its kind: Rotate for a
            // RotationPoint, Size for a ResizeHandle and Edit for any other point. All three kinds
            // also need Select.
            var mousePoint = this.Viewer.MouseOverElementPoint;
            if (mousePoint != null && button == MouseButtons.Left)
            {
                bool allowed = true;
                if (mousePoint is RotationPoint)
                {
                    if (!this.Owner.FeatureEnabled("Diagram", "Element", "Rotate"))
                    {
                        allowed = false;
                    }
                }
                else if (mousePoint is ResizeHandle)
                {
                    if (!this.Owner.FeatureEnabled("Diagram", "Element", "Size"))
                    {
                        allowed = false;
                    }
                }
                else if (!this.Owner.FeatureEnabled("Diagram", "Element", "Edit"))
                {
                    allowed = false;
                }

                if (allowed)
                {
                    allowed = this.Owner.FeatureEnabled("Diagram", "Element", "Select");
                }

                if (allowed)
                {
                    // The same mouse-down is forwarded to the new ElementPointTool, so its drag
                    // starts from this press, and whatever that call returns becomes this method's
                    // result.
                    var tool = new ElementPointTool(mousePoint);

                    tool.Initialize(this.Owner, this.Viewer);
                    return tool.OnMouseDown(mouse, button);
                }
            }

            // This line is reached for a press on empty space, on an element, with a button other
            // than the left one, or on a handle whose feature is disabled. Both points are set to
            // the press location, so a release without movement counts as a click.
            this.clickedElement = this.Viewer.MouseOverElement;
            this.waitingForNextMouseEvent = true;
            this.points[0] = mouse;
            this.points[1] = mouse;

            return this;
        }

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// </summary>

        [Description("Handles the mouse move event for the editor.")]
        public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button)
        {
            // A move only matters after a press. Plain hovering is not handled and returns null.
            if (!this.WaitingForNextMouseEvent && !this.SelectingBoundsBox)
            {
                return null;
            }

            // A drag starts once the pointer is more than 3 pixels away from the press on either
            // axis, or more than 4 pixels away in combined distance. From a press at (100,100),
            // (103,102) starts a drag because 3+2 = 5, while (103,101) does not because 3+1 = 4.
            if (this.Owner.FeatureEnabled("Diagram", "Element", "Select")
                && (Math.Abs(mouse.X - this.points[0].X) > 3
                    || Math.Abs(mouse.Y - this.points[0].Y) > 3
                    || (Math.Abs(mouse.X - this.points[0].X) + Math.Abs(mouse.Y - this.points[0].Y)) > 4))
            {
                // Band mode is set tentatively here, and it is undone below if the press turns
                // into moving an element.
                this.selectingBoundsBox = true;

                // Only the first move past the threshold takes this path. A button is still held
                // at this point, so UpdateSelection treats the call as a drag start rather than a
                // left-button release.
                if (this.WaitingForNextMouseEvent)
                {
                    this.waitingForNextMouseEvent = false;

                    this.UpdateSelection(mouse, button);

                    // Begin dragging the selected element.
                    if (this.ClickedElement != null && this.ClickedElement.Selected)
                    {
                        // The press landed on an element that is selected after UpdateSelection,
                        // so the gesture becomes a move instead of a band. MovingTool is fed the
                        // original press point and then the current point, so the first step
                        // already includes the distance travelled past the threshold. When Move is
                        // disabled or MovingTool returns null, the result is null.
                        this.selectingBoundsBox = false;
                        if (this.Owner.FeatureEnabled("Diagram", "Element", "Move"))
                        {
                            IDesktopTool tool2 = new MovingTool();
                            tool2.Initialize(this.Owner, this.Viewer);

                            tool2 = tool2.OnMouseDown(this.points[0], button);
                            if (tool2 != null)
                            {
                                return tool2.OnMouseMove(mouse, button);
                            }
                        }
                        return null;
                    }
                }

                // The band's far corner follows the pointer only after the threshold is passed.
                // Small jitters therefore leave the two points equal, and the release is treated
                // as a click.
                this.points[1] = mouse;
            }

            return this;
        }

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// </summary>

        [Description("Handles the mouse up event for the editor.")]
        public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button)
        {
            // The mouse-up does nothing unless a gesture is pending. Both flags are cleared first,
            // so later handlers see no gesture even if the code below throws.
            if (this.WaitingForNextMouseEvent || this.SelectingBoundsBox)
            {
                this.waitingForNextMouseEvent = false;
                this.selectingBoundsBox = false;

                if (this.Owner.FeatureEnabled("Diagram", "Element", "Select"))
                {
                    // By the time of the release the button is no longer held, so UpdateSelection
                    // applies its release rules, such as drilling into or promoting a sub-item.
                    // The hit location it uses is still the press point, not the release point.
                    this.UpdateSelection(mouse, button);
                }

                // The points differ only when a band was dragged, because OnMouseMove writes
                // points[1] only after the threshold is crossed.
                if (this.points[0] != this.points[1])
                {
                    // The corners are sorted on each axis. A press at (50,40) and a release at
                    // (20,70) give minX 20, minY 40, maxX 50 and maxY 70.
                    int minX = this.points[0].X;
                    if (minX > this.points[1].X)
                    {
                        minX = this.points[1].X;
                    }

                    int minY = this.points[0].Y;
                    if (minY > this.points[1].Y)
                    {
                        minY = this.points[1].Y;
                    }

                    int maxX = this.points[1].X;
                    if (maxX < this.points[0].X)
                    {
                        maxX = this.points[0].X;
                    }

                    int maxY = this.points[1].Y;
                    if (maxY < this.points[0].Y)
                    {
                        maxY = this.points[0].Y;
                    }

                    // Each pixel edge is converted with the DPI of its own axis, X with DpiX and Y
                    // with DpiY, into the page unit type. The rectangle is then mapped from
                    // control to page coordinates before the elements inside it are selected.
                    var bounds = this.Viewer.ControlToPage(
                        Rectangle2D.FromLTRB(
                            UnitPixel.FromPixel(minX, this.Viewer.DpiX, this.Viewer.Page.PageUnitType),
                            UnitPixel.FromPixel(minY, this.Viewer.DpiY, this.Viewer.Page.PageUnitType),
                            UnitPixel.FromPixel(maxX, this.Viewer.DpiX, this.Viewer.Page.PageUnitType),
                            UnitPixel.FromPixel(maxY, this.Viewer.DpiY, this.Viewer.Page.PageUnitType)));

                    // Begin an undo/redo atomic unit.
                    Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Selection change", "Changes the selection of elements on the current page");

                    // The end call in the finally block always runs. Its second argument is true
                    // only when SelectElementsByBounds threw before success was set.
                    bool success = false;
                    try
                    {
                        this.Viewer.Page.SelectElementsByBounds(bounds);
                        success = true;
                    }
                    finally
                    {
                        // Complete the undo/redo atomic unit.
                        Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, !success);
                    }
                }
                else
                {
                    // A release without a band is a plain click. Only the right button does
                    // anything more here, and it picks which context menu to show.
                    if (button == MouseButtons.Right)
                    {
                        var selectedElements = new SimpleElementCollection();

                        // When the right-clicked element is part of the current selection, the
                        // other selected elements that can show a context menu join the set, and
                        // the clicked element is added last. For a selection {A, B, C} with B
                        // right-clicked, the set is A, C, B.
                        if (this.ClickedElement != null && this.ClickedElement.CanShowContextMenu())
                        {
                            if (Owner.PageViewer.Page.SelectedElements.Contains(this.ClickedElement))
                            {
                                foreach (Element element in Owner.PageViewer.Page.SelectedElements)
                                {
                                    if (element != this.clickedElement && element.CanShowContextMenu())
                                    {
                                        selectedElements.Add(element);
                                    }
                                }
                            }

                            selectedElements.Add(this.ClickedElement);
                        }

                        // The element menu needs at least one eligible element and the element
                        // ContextMenu feature. Otherwise, if the page menu is enabled, the page's
                        // selection is cleared before that menu is shown. This includes the case
                        // where an element was clicked but the element menu is disabled.
                        if (selectedElements.Count > 0 && this.Owner.FeatureEnabled("Diagram", "Element", "ContextMenu"))
                        {
                            this.Owner.ShowElementContextMenu(
                                mouse, selectedElements, this.ClickedElement,
                                this.Owner.PageViewer.MouseOverElementPoint);
                        }
                        else if (this.Owner.FeatureEnabled("Diagram", "Page", "ContextMenu"))
                        {
                            this.Owner.PageViewer.Page.SelectedElements.Clear();
                            this.Owner.ShowPageContextMenu(mouse);
                        }
                    }
                }

                // The remembered element is dropped at the end of every gesture that reached this
                // block.
                this.clickedElement = null;
            }

            return null;
        }

        /// <summary>
        /// Handles the mouse wheel event for the editor.
        /// </summary>

        [Description("Handles the mouse wheel event for the editor.")]
        public override IDesktopTool OnMouseWheel(Point mouse, int delta)
        {
            // As with the key handlers, a wheel event is claimed only while a gesture is pending.
            if (!this.WaitingForNextMouseEvent && !this.SelectingBoundsBox)
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// Revokes the tool from the page viewer prematurely.
        /// </summary>

        [Description("Revokes the tool from the page viewer prematurely.")]
        public override void Revoke(bool cancel)
        {
            // This resets every piece of gesture state that the handlers share. After it, all the
            // gated handlers return null, and Draw works on an empty rectangle at the origin.
            this.waitingForNextMouseEvent = false;
            this.selectingBoundsBox = false;
            this.clickedElement = null;
            this.points[0] = Point.Empty;
            this.points[1] = Point.Empty;
        }

        /// <summary>
        /// Updates the set of selected elements after a click on the page.
        /// </summary>

        protected virtual void UpdateSelection(Point mouse, MouseButtons button)
        {
            // Whenever any branch changes the selection, this flag is set, and it decides whether
            // the viewer is refreshed at the end.
            bool selectionChanged = false;

            bool shiftPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

            // This is true when no mouse button is held, which is the case on a release. It is
            // false during the drag-start call from OnMouseMove. Below, "mouseMove &&
            // !contextClick" therefore means a left-button release.
            var mouseMove = Control.MouseButtons == MouseButtons.None;

            // A click on empty space without Shift clears the whole selection in its own undo
            // unit, and only if something was selected. With Shift held, nothing changes.
            if (this.ClickedElement == null)
            {
                if (!shiftPressed)
                {
                    bool actionStarted = false;
                    if (this.Viewer.Page.SelectedElements.Count > 0)
                    {
                        if (!actionStarted)
                        {
                            // Begin an undo/redo atomic unit.
                            Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Clear selection", "Clear the selections on the current page");

                            actionStarted = true;
                        }
                        this.Viewer.Page.SelectedElements.Clear();
                    }

                    if (actionStarted)
                    {
                        // Complete the undo/redo atomic unit.
                        Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);

                        selectionChanged = true;
                    }
                }
            }
            else
            {
                // The hit location for polyspline segments comes from the press point, points[0],
                // and not from the current mouse position.
                var clickedLocation = this.Viewer.ControlToPage(new Point2D(this.points[0], this.Viewer.DpiY, this.Viewer.DpiX, this.Viewer.Page.PageUnitType));
                bool contextClick = button == MouseButtons.Right;
                var elementsToSelect = new SimpleElementCollection();
                var elementsToDeselect = new SimpleElementCollection();
                bool alreadySelected = false;

                // The clicked element sits inside another element. The branches below decide
                // whether the click targets the child or one of its ancestors, based on which of
                // them is already selected.
                if (this.ClickedElement.Container is Element)
                {
                    // The element is a sub-item
                    var parentElement = this.ClickedElement.Container as Element;

                    // Clicking an already selected sub-item again with a left release promotes the
                    // selection to its parent, unless a different polyspline segment was hit. On a
                    // drag start or a right-click, the current selection is kept.
                    if (this.ClickedElement.Selected)
                    {
                        if (this.ClickedElement is ElementPolyspline
                            && this.ClickedElement.Container != null)
                        {
                            alreadySelected = UpdateSelectionInPolyspline(
                                this.ClickedElement as ElementPolyspline, clickedLocation, button);
                        }

                        if (mouseMove && !contextClick)
                        {
                            if (!alreadySelected)
                            {
                                elementsToSelect.Add(parentElement);
                                elementsToDeselect.Add(this.ClickedElement);
                            }
                        }
                        else
                        {
                            alreadySelected = true;
                        }
                    }
                    else if (parentElement.Selected)
                    {
                        if (mouseMove && !contextClick)
                        {
                            if (this.ClickedElement is ElementPolyspline
                                && this.ClickedElement.Container != null)
                            {
                                UpdateSelectionInPolyspline(
                                    this.ClickedElement as ElementPolyspline, clickedLocation, button);
                            }

                            elementsToSelect.Add(this.ClickedElement);
                            elementsToDeselect.Add(parentElement);
                        }
                        else
                        {
                            this.clickedElement = parentElement;
                            alreadySelected = true;
                        }
                    }
                    else
                    {
                        // Neither the child nor its parent is selected, but a sibling inside the
                        // same container is. The clicked child is then added to the selection
                        // alongside it.
                        if (parentElement is ElementContainer
                            && (parentElement as ElementContainer).HasSelectedElement())
                        {
                            if (this.ClickedElement is ElementPolyspline
                                && this.ClickedElement.Container != null)
                            {
                                UpdateSelectionInPolyspline(
                                    this.ClickedElement as ElementPolyspline, clickedLocation, button);
                            }
                            elementsToSelect.Add(this.ClickedElement);
                        }
                        else
                        {
                            // The loop climbs the container chain until it finds an ancestor
                            // inside a selected element, or one with no Element container. For
                            // page, G, H and clicked X, with nothing selected, it starts at H,
                            // sees that G is not selected, moves to G, finds that the page is not
                            // an Element, and selects G. A first click on a nested item therefore
                            // selects its outermost group.
                            do
                            {
                                if (parentElement.Container is Element)
                                {
                                    if ((parentElement.Container as Element).Selected)
                                    {
                                        if (mouseMove && !contextClick)
                                        {
                                            elementsToSelect.Add(parentElement);
                                            elementsToDeselect.Add(parentElement.Container as Element);
                                            this.clickedElement = parentElement;
                                        }
                                        else
                                        {
                                            this.clickedElement = parentElement.Container as Element;
                                            alreadySelected = true;
                                        }
                                        break;
                                    }
                                    // else if this sub-item is made from a sub-item
                                    else if (parentElement.Container is ElementContainer)
                                    {
                                        if ((parentElement.Container as ElementContainer).HasSelectedElement())
                                        {
                                            elementsToSelect.Add(parentElement);
                                            this.clickedElement = parentElement;
                                            break;
                                        }
                                    }
                                    parentElement = parentElement.Container as Element;
                                }
                                else
                                {
                                    elementsToSelect.Add(parentElement);
                                    this.clickedElement = parentElement;
                                    break;
                                }
                            }
                            while (parentElement != null);
                        }
                    }
                }
                else
                {
                    // A top-level element counts as already selected when it is selected and the
                    // call is a drag start or a right-click, so the selection is kept for a move
                    // or a menu.
                    alreadySelected = this.ClickedElement.Selected && (!mouseMove || contextClick);

                    if (this.ClickedElement is ElementPolyspline
                        && this.ClickedElement.Container != null)
                    {
                        // A hit on a different segment of a selected polyspline also counts as
                        // already selected, so a left release that changes the segment does not
                        // deselect the line.
                        alreadySelected |= UpdateSelectionInPolyspline(
                            this.ClickedElement as ElementPolyspline, clickedLocation, button);
                    }
                    // On a left release, an element that is selected and not kept becomes a
                    // deselect candidate, and an element that is not selected becomes a select
                    // candidate.
                    if (this.ClickedElement.Selected)
                    {
                        if (!alreadySelected)
                        {
                            elementsToDeselect.Add(this.ClickedElement);
                        }
                    }
                    else
                    {
                        elementsToSelect.Add(this.ClickedElement);
                    }
                }

                // Candidates whose Container is null are dropped. The loop runs backwards so that
                // RemoveAt does not shift indexes it has not yet visited.
                for (int i = elementsToSelect.Count - 1; i >= 0; i--)
                {
                    if (elementsToSelect[i].Container == null)
                    {
                        elementsToSelect.RemoveAt(i);
                    }
                }

                // Clear selection
                bool clearSelection = elementsToSelect.Count == 0
                    && !shiftPressed && mouseMove && !alreadySelected
                    && this.Viewer.Page.SelectedElements.Count > 0;

                // This case is reached, for example, by a plain left release on a selected
                // top-level element. The element becomes a deselect candidate, nothing is to be
                // selected, and the whole selection is cleared rather than only that element.
                if (clearSelection)
                {
                    // Begin an undo/redo atomic unit.
                    Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Clear selection", "Clear the selections on the current page");

                    this.Viewer.Page.SelectedElements.Clear();

                    // Complete the undo/redo atomic unit.
                    Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);

                    selectionChanged = true;
                }

                // Deselect element
                bool deselectElement = elementsToSelect.Count == 0 && shiftPressed
                    && this.Viewer.Page.SelectedElements.Count > 0 && elementsToDeselect.Count > 0
                    && !clearSelection;

                // With Shift held and only deselect candidates, just those elements are removed,
                // and the rest of the selection stays.
                if (deselectElement)
                {
                    // Several changes are batched between DelayCollectionChangedEvent(true, true)
                    // and (false, true). The closing call sits in a finally block, so it runs even
                    // if clearing a Selected flag throws.
                    if (elementsToDeselect.Count > 1)
                    {
                        // Begin an undo/redo atomic unit.
                        Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Deselect elements", "Deselect set of elements on the current page");

                        this.Viewer.Page.SelectedElements.DelayCollectionChangedEvent(true, true);
                        try
                        {
                            foreach (Element element in elementsToDeselect)
                            {
                                element.Selected = false;
                            }
                        }
                        finally
                        {
                            this.Viewer.Page.SelectedElements.DelayCollectionChangedEvent(false, true);

                            // Complete the undo/redo atomic unit.
                            Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
                        }
                    }
                    else
                    {
                        // Begin an undo/redo atomic unit.
                        Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Deselect element", "Deselect element on the current page");

                        elementsToDeselect[0].Selected = false;

                        // Complete the undo/redo atomic unit.
                        Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
                    }
                    selectionChanged = true;
                }

                // Select element
                bool selectElement = elementsToSelect.Count > 0
                    && elementsToDeselect.Count == 0 && shiftPressed
                    && !clearSelection && !deselectElement;

                // With Shift held and nothing to deselect, the candidates are added to the
                // existing selection. Elements for which CanSelect is false are skipped, and in
                // that case a single candidate leaves selectionChanged unset.
                if (selectElement)
                {
                    if (elementsToSelect.Count > 1)
                    {
                        // Begin an undo/redo atomic unit.
                        Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Select elements", "Select set of elements on the current page");

                        this.Viewer.Page.SelectedElements.DelayCollectionChangedEvent(true, true);
                        try
                        {
                            foreach (Element element in elementsToSelect)
                            {
                                if (element.CanSelect())
                                {
                                    element.Selected = true;
                                }
                            }
                        }
                        finally
                        {
                            this.Viewer.Page.SelectedElements.DelayCollectionChangedEvent(false, true);

                            // Complete the undo/redo atomic unit.
                            Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
                        }
                        selectionChanged = true;
                    }
                    else if (elementsToSelect[0].CanSelect())
                    {
                        // Begin an undo/redo atomic unit.
                        Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Select element", "Select element on the current page");

                        elementsToSelect[0].Selected = true;

                        // Complete the undo/redo atomic unit.
                        Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);

                        selectionChanged = true;
                    }
                }

                // Any mix not handled above falls through to here. Without Shift the selection is
                // replaced by the candidates. With Shift the deselect candidates are removed first
                // and then the select candidates are added. The promote and drill-down swaps
                // between parent and child take this path.
                if (elementsToSelect.Count > 0 || elementsToDeselect.Count > 0)
                {
                    if (!clearSelection && !deselectElement && !selectElement)
                    {
                        // Begin an undo/redo atomic unit.
                        Actions.ActionUtility.RaiseStartAtomicActionEvent(this.Owner.InstanceId, "Change selection", "Change the set of selected elements on the current page");

                        this.Viewer.Page.SelectedElements.DelayCollectionChangedEvent(true, true);
                        try
                        {
                            if (shiftPressed)
                            {
                                foreach (Element element in elementsToDeselect)
                                {
                                    element.Selected = false;
                                }
                            }
                            else
                            {
                                this.Viewer.Page.SelectedElements.Clear();
                            }

                            foreach (Element element in elementsToSelect)
                            {
                                if (element.CanSelect())
                                {
                                    element.Selected = true;
                                }
                            }
                        }
                        finally
                        {
                            this.Viewer.Page.SelectedElements.DelayCollectionChangedEvent(false, true);

                            // Complete the undo/redo atomic unit.
                            Actions.ActionUtility.RaiseEndAtomicActionEvent(this.Owner.InstanceId, false);
                        }
                        selectionChanged = true;
                    }
                }
            }

            // The viewer is refreshed only when something changed, and not while the page reports
            // BulkUpdate. A null page is still refreshed.
            if (selectionChanged)
            {
                if (this.Viewer.Page == null || !this.Viewer.Page.BulkUpdate)
                {
                    this.Viewer.Update();
                }
            }
        }

        /// <summary>
        /// The segment under the press is hit-tested with the polyspline's default padding and
        /// stored in SelectedSegmentIndex when it differs from the current one. The method returns
        /// true when the polyspline is selected and this is a drag start or right-click, or when a
        /// new segment other than -1 was hit on a selected polyspline. For a selected line with
        /// segment 0 selected, a left release on segment 2 sets the index to 2 and returns true.
        /// </summary>
        protected virtual bool UpdateSelectionInPolyspline(ElementPolyspline polyspline, Point2D mouseLocation, MouseButtons button)
        {
            var mouseMove = Control.MouseButtons == MouseButtons.None;
            var contextClick = button == MouseButtons.Right;

            bool alreadySelected = polyspline.Selected && (!mouseMove || contextClick);

            if (polyspline.CanSelectSegment())
            {
                int segment = polyspline.HitTestPolysplineElement(mouseLocation, polyspline.GetDefaultHitTestPadSize());
                if (segment != polyspline.SelectedSegmentIndex)
                {
                    polyspline.SelectedSegmentIndex = segment;
                    alreadySelected |= segment != -1 && polyspline.Selected;
                }
            }

            return alreadySelected;
        }

        #endregion

        #region properties

        /// <summary>
        /// The bounding Rectangle for the tool's interactive
        /// drawing region.
        /// </summary>

        [Description(
            "The bounding Rectangle for the tool's interactive "
            + "drawing region.")]
        public override Rectangle BoundingRectangle
        {
            // This rectangle is built from the same two points as Draw's. Width and height each
            // gain 1 because DrawRectangle's outline reaches one pixel past Width and Height.
            get
            {
                Rectangle result = DesktopToolHelper.NormalizeRectangle(
                    new Rectangle(
                        this.points[0].X, this.points[0].Y,
                        this.points[1].X - this.points[0].X,
                        this.points[1].Y - this.points[0].Y));

                // Size.IsEmpty is true only when both sides are zero, so a band that is a flat
                // line, such as 0 by 10, still grows to 1 by 11.
                if (!result.Size.IsEmpty)
                {
                    result.Width++;
                    result.Height++;
                }

                return result;
            }
        }

        /// <summary>
        /// This is the element recorded at the press. UpdateSelection may retarget it to an
        /// ancestor, and OnMouseUp clears it.
        /// </summary>
        protected Element ClickedElement => this.clickedElement;

        /// <summary>
        /// The current cursor shape for the tool.
        /// </summary>

        [Description("The current cursor shape for the tool.")]
        [Browsable(false)]
        public override Cursor CurrentCursor
        {
            get
            {
                // Over a handle, the cursor is the handle's hovered cursor when no button is held
                // and its dragged cursor otherwise. Over an element, the owner picks the cursor.
                // Everywhere else, the base tool's cursor is used.
                if (this.Viewer != null && this.Viewer.MouseOverElementPoint != null)
                {
                    if (Control.MouseButtons == MouseButtons.None)
                    {
                        return this.Viewer.MouseOverElementPoint.HoveredCursor;
                    }

                    return this.Viewer.MouseOverElementPoint.DraggedCursor;
                }
                else if (this.Viewer != null && this.Viewer.MouseOverElement != null)
                {
                    return this.Owner.GetElementCursor(this.Viewer.MouseOverElement);
                }
                else
                {
                    return base.CurrentCursor;
                }
            }
        }

        /// <summary>
        /// The notification flags for the tool.
        /// </summary>

        [Description("The notification flags for the tool.")]
        public override DesktopNotificationFlags NotificationFlags
        {
            get
            {
                // These flags cover element, element point, mouse wheel and page notifications.
                // The tool relies on the viewer's MouseOverElement and MouseOverElementPoint,
                // which these flags are named after.
                return DesktopNotificationFlags.NotifyElement
                    | DesktopNotificationFlags.NotifyElementPoint
                    | DesktopNotificationFlags.NotifyMouseWheel
                    | DesktopNotificationFlags.NotifyPage;
            }
        }

        protected Point[] Points => this.points;

        protected bool SelectingBoundsBox => this.selectingBoundsBox;

        /// <summary>
        /// The virtual point flags for the tool.
        /// </summary>

        [Description("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags
        {
            get
            {
                // This tool asks for no virtual points, as the flag value says.
                return DesktopVirtualPointFlags.NoVirtualPoints;
            }
        }
        /// <summary>
        /// The read-only accessors expose the gesture state to subclasses, which can read it but
        /// cannot change it.
        /// </summary>
        protected bool WaitingForNextMouseEvent => this.waitingForNextMouseEvent;

        #endregion
    }

    /// <summary>
    /// Holds a snap location with its options. Ruler hints for X and Y are built only when
    /// hasRulerHint is true, and otherwise both hint fields are null, so readers must check them
    /// before use.
    /// </summary>
    internal class SnappingPoint
    {
        public readonly RulerHint HorizontalRulerHint;

        public readonly Point2D Location;

        public readonly SnappingOptions SnappingOptions;
        public readonly RulerHint VerticalRulerHint;

        public SnappingPoint(Point2D location, SnappingOptions snappingOptions, bool hasRulerHint)
        {
            this.Location = location;
            this.SnappingOptions = snappingOptions;
            if (hasRulerHint)
            {
                // The horizontal hint is built from the location's X and the vertical hint from
                // its Y.
                this.HorizontalRulerHint = new RulerHint(location.X);
                this.VerticalRulerHint = new RulerHint(location.Y);
            }
            else
            {
                this.HorizontalRulerHint = null;
                this.VerticalRulerHint = null;
            }
        }
    }
}
