/*
 * A diagram table element that keeps its own lists of column widths and row heights beside the
 * base cell grid, so each column and each row can have its own size. Running offsets from
 * Wide(int) and High(int) are used to draw the grid lines, place cell text and map a mouse point
 * to a cell. The totals from Wide() and High() size the bounding rectangle whenever
 * ResetBoundaryRectangle runs. Each structural edit changes the grid and the matching size list at
 * the same index, then rebuilds the rectangle. Context-menu and double-click handlers pick a cell
 * under the pointer and wrap the edit in start and end internal action events.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;

namespace DorvoTec
{
    // this is a sub-class of table Element, and because the cycad Dll does not have
    // the methods to change the properties the way I want, I had to change the methods
    // so that they would meet my expectations.

    // Extended class of the Table Element to enable extra settings required in
    // specifying the Table, such as individual column widths and row heights

    [CustomElementType("Table Element Extended", "John Smith", "Internal"), Description("Table Element Extended")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class TableElementExtended : TableElement
    {
        // Add a new column & row. They are arrays of MeasurementUnits
        private ArrayList columns = new ArrayList();
        /// <summary>
        /// Row heights in top-to-bottom order. Every row insert or remove in this class changes
        /// this list at the same index as the grid, and High() sums it to get the bounding
        /// rectangle's height.
        /// </summary>
        private ArrayList rows = new ArrayList();
        /// <summary>
        /// Written and read as the first value after the version number in the object info archive.
        /// It is empty until set.
        /// </summary>
        private string tableName = "";

        /// <summary>
        /// Example: new TableElementExtended(3, 2) fills columns with three 1 in entries and rows
        /// with two 0.5 in entries, so the rectangle from ResetBoundaryRectangle is 3 in wide and 1
        /// in high.
        /// </summary>
        public TableElementExtended(int numCol, int numRow)
        {
            // New tables start with 1 in columns and 0.5 in rows and a 0.5 point outline. The
            // bounding rectangle is placed at the origin and sized from those lists.
            MeasurementUnit unitStyle = new MeasurementUnit(0.5, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(unitStyle);
            table = new Table(numCol, numRow);

            MeasurementUnit high = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            MeasurementUnit width = new MeasurementUnit(0, MeasurementUnitType.Millimeters);

            MeasurementUnit colWidth = new MeasurementUnit(1, MeasurementUnitType.Inch);
            MeasurementUnit rowWidth = new MeasurementUnit(0.5, MeasurementUnitType.Inch);

            // The list lengths come from the same arguments that built the grid, so column i of
            // the grid has width entry i.
            for (int i = 0; i < numCol; i++)
            {
                columns.Add(colWidth);
                width += colWidth;
            }
            for (int i = 0; i < numRow; i++)
            {
                rows.Add(rowWidth);
                high += rowWidth;
            }
            ResetBoundaryRectangle(new MeasurementUnit(0, MeasurementUnitType.Millimeters),
                new MeasurementUnit(0, MeasurementUnitType.Millimeters));
        }

        /// <summary>
        /// Builds a 2 by 2 grid with two 1 in columns and two 0.5 in rows, so the rectangle is 2 in
        /// by 1 in.
        /// </summary>
        public TableElementExtended()
        {
            MeasurementUnit unitStyle = new MeasurementUnit(0.5, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(unitStyle);
            table = new Table(2, 2);

            MeasurementUnit high = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            MeasurementUnit width = new MeasurementUnit(0, MeasurementUnitType.Millimeters);

            MeasurementUnit colWidth = new MeasurementUnit(1, MeasurementUnitType.Inch);
            MeasurementUnit rowWidth = new MeasurementUnit(0.5, MeasurementUnitType.Inch);

            // The loop counts are read from NumberOfColumns and NumberOfRows rather than from
            // literals, so they are read only after the grid has been assigned.
            for (int i = 0; i < NumberOfColumns; i++)
            {
                columns.Add(colWidth);
                width += colWidth;
            }
            for (int i = 0; i < NumberOfRows; i++)
            {
                rows.Add(rowWidth);
                high += rowWidth;
            }

            ResetBoundaryRectangle(new MeasurementUnit(0, MeasurementUnitType.Millimeters),
                new MeasurementUnit(0, MeasurementUnitType.Millimeters));
        }

        /// <summary>
        /// Returns the live list, not a copy. Changing it directly skips the bounding rectangle
        /// rebuild that SetRowHeight and the row edit methods perform.
        /// </summary>
        public ArrayList Rows
        {
            get { return rows; }
        }

        public ArrayList Columns
        {
            get { return columns; }
        }

        // set to the number of rows in the table
        public int RowCount
        {
            // Counts the height list, not the grid. The two agree as long as rows are added and
            // removed only through this class.
            get { return rows.Count; }
        }

        /// <summary>
        /// Nine capability flags are combined, including resize, rotate and flip.
        /// </summary>
        public override ElementCapabilities Capabilities
        {
            get
            {
                return ElementCapabilities.Deletable |
                       ElementCapabilities.Resizable |
                       ElementCapabilities.Rotatable |
                       ElementCapabilities.Moveable |
                       ElementCapabilities.Styleable |
                       ElementCapabilities.Clonable |
                       ElementCapabilities.Exportable |
                       ElementCapabilities.Serializable |
                       ElementCapabilities.Flippable;
            }
        }

        /// <summary>
        /// Plain backing-field property. Unlike Visible, Location and Style, it raises no change
        /// events and does not invalidate the element.
        /// </summary>
        [CycadElement()]
        [Browsable(true)]
        public string TableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }

        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        [CycadElement()]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // Events and invalidation happen only on a real change, so setting the same value
                // does nothing. The changing event comes before the assignment and the changed
                // event after the redraw request.
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        [Category("Appearance")]
        [Description("Location")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        [CycadElement()]
        public new Point2D Location
        {
            get { return base.Location; }
            set
            {
                // Compares with the != operator of Point2D, so only a different position raises
                // events.
                if (base.Location != value)
                {
                    RaisePropertyChangingEvent("Location", false);
                    base.Location = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Location", false);
                }
            }
        }

        [Category("Appearance")]
        [Description("Style")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        [DescriptionTable()]
        [CycadElement()]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                // The casts to object force a reference comparison. A different Style instance
                // with identical settings still raises both events, and assigning the same
                // instance does nothing.
                if ((object)Style != (object)value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        // a few methods for checking a few basic things about the table

        // total width of the table is the sum of all the column widths
        public MeasurementUnit Wide()
        {
            // Starts from zero millimetres, so an empty list gives a zero width. Example: columns
            // of 1 in, 1 in and 0.5 in sum to 2.5 in.
            MeasurementUnit wide = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            foreach (MeasurementUnit mu in columns)
                wide += mu;
            return wide;
        }
        // total height of the table is the sum of all the row heights
        public MeasurementUnit High()
        {
            MeasurementUnit high = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            foreach (MeasurementUnit mu in rows)
                high += mu;
            return high;
        }

        /// <summary>
        /// Left offset of a column: the sum of the widths before it. With columns [1, 1, 0.5] in,
        /// Wide(0) is 0 and Wide(2) is 2 in. A negative index gives 0. An index past the last
        /// column gives the element's Width instead of a sum.
        /// </summary>
        public MeasurementUnit Wide(int index)
        {
            MeasurementUnit wide = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            if (index < 0)
                return wide;
            if (index > columns.Count - 1)
                return this.Width;
            for (int i = 0; i < index; i++)
                wide += (MeasurementUnit)columns[i];
            return wide;
        }

        /// <summary>
        /// Top offset of a row, worked the same way as Wide(int). With rows [0.5, 0.5, 1] in,
        /// High(2) is 1 in. A negative index gives 0, and an index past the last row gives the
        /// element's Height.
        /// </summary>
        public MeasurementUnit High(int index)
        {
            MeasurementUnit high = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            if (index < 0)
                return high;
            if (index > rows.Count - 1)
                return this.Height;
            for (int i = 0; i < index; i++)
                high += (MeasurementUnit)rows[i];
            return high;
        }

        // set the Width for the Column, and reset the total width for the table
        public void SetColWidth(int index, MeasurementUnit w)
        {
            // Widths of zero or less are ignored without any message. The index is not
            // range-checked, so a bad index throws from the ArrayList indexer. The rebuild keeps
            // the current top-left corner and takes the new total width.
            if (w.Value > 0)
            {
                this.columns[index] = w;
                this.ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);

            }
        }

        // set the Height for the Row, and reset the total height for the table
        public void SetRowHeight(int index, MeasurementUnit h)
        {
            // Same rules as SetColWidth: heights of zero or less are ignored, and the rectangle
            // keeps its corner and takes the new total height.
            if (h.Value > 0)
            {
                this.rows[index] = h;
                this.ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
            }
        }

        /// <summary>
        /// The given location is kept, and the size always comes from the summed lists. After any
        /// edit that calls this, the rectangle exactly spans all columns and rows.
        /// </summary>
        protected override void ResetBoundaryRectangle(MeasurementUnit xLocation, MeasurementUnit yLocation)
        {
            ResetSelected();
            BoundingRectangle = new Rectangle2D(xLocation, yLocation,
                this.Wide(), this.High());
        }

        public override bool HitTest(Point2D point, IMeasurementUnit padWidth)
        {
            // The rectangle is passed through the element's own transform and then converted to
            // page coordinates, so a rotated or flipped table is hit-tested in the same frame as
            // the page point.
            IGeometryPrimitive geom = BoundingRectangle;
            geom = this.GetTransformedGeometryPrimitive(geom);
            geom = CoordinateConverter.ContainerToPage(this, geom);
            return geom.Contains(point);
        }

        // build the context menu using user-specified variables
        public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context,
                                                    Point2D interactiveLogicalLocation, ContextMenu menu)
        {
            // The base menu is built and then cleared, so only the table's own items remain.
            base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
            menu.MenuItems.Clear();
            ContextMenu firstSectionContextMenu = new ContextMenu();
            // Outside the diagram area the menu is left empty.
            if (context != ContextMenuContext.DiagramArea)
                return;
            // Here we select cell in the table
            this.SelectCellFromMouseLocation(interactiveLogicalLocation);
            bool sectionAdded = menu.MenuItems.Count > 0;
            MenuItem searchMethodsMenu = new MenuItem("Edit Text", new EventHandler(this.OnContextMenuEditTextClicked));
            // Edit Text goes at position 0, the Rows submenu at 1 and the Columns submenu at 2.
            // Each menu item acts on the cell selected from the click location just above.
            menu.MenuItems.Add(0, searchMethodsMenu);
            MenuItem[] items = new MenuItem[] {
           new MenuItem("Insert Row", new EventHandler(this.OnContextMenuInsertRowClicked)),
	       new MenuItem("Remove Row", new EventHandler(this.OnContextMenuRemoveRowClicked)),
           new MenuItem("Set Row Height", new EventHandler(this.OnContextMenuSetRowHeightClicked))};
            searchMethodsMenu = new MenuItem("Rows", items);
            menu.MenuItems.Add(1, searchMethodsMenu);

            MenuItem[] items1 = new MenuItem[] {
           new MenuItem("Insert Column", new EventHandler(this.OnContextMenuInsertColumnClicked)),
	       new MenuItem("Remove Column", new EventHandler(this.OnContextMenuRemoveColumnClicked)),
           new MenuItem("Set Column Width", new EventHandler(this.OnContextMenuSetColumnWidthClicked))};
            searchMethodsMenu = new MenuItem("Columns", items1);
            menu.MenuItems.Add(2, searchMethodsMenu);
            if (sectionAdded)
                firstSectionContextMenu.MenuItems.Add(3, new MenuItem("-"));
        }

        // set SelectCell position according to mouse location
        protected override void SelectCellFromMouseLocation(Point2D mouseLocation)
        {
            // Converts the page point into container space and then undoes the element transform.
            // This puts the point in the same frame as BoundingRectangle, which makes the
            // comparisons below valid.
            mouseLocation = CoordinateConverter.PageToContainer(this, mouseLocation);
            mouseLocation = GetInvertedPoint(mouseLocation);
            if (BoundingRectangle.Contains(mouseLocation))
            {
                int c;
                // The loop stops at the first column whose left edge lies right of the point, and
                // the column before it is chosen. Example with columns [1, 1, 0.5] in and Left at
                // 0, X of 1.5 in: c=0 and c=1 fail, c=2 breaks because 1.5 is less than 2, so
                // SelectedColumn is 1. A point past the last left edge ends the loop at
                // NumberOfColumns and selects the last column.
                for (c = 0; c < this.NumberOfColumns; c++)
                {
                    if (mouseLocation.X < this.BoundingRectangle.Left + this.Wide(c))
                        break;
                }
                this.SelectedColumn = c - 1;
                int r;
                // Rows are chosen the same way using High(r). A point outside the rectangle leaves
                // the previous selection unchanged.
                for (r = 0; r < this.NumberOfRows; r++)
                {
                    if (mouseLocation.Y < this.BoundingRectangle.Top + this.High(r))
                        break;
                }
                this.SelectedRow = r - 1;
            }
        }

        // draw table lines
        protected override void DrawTable(IRenderEngine engine)
        {
            Rectangle2D bound;
            bound = BoundingRectangle;
            Point2D TopLeft = bound.Location;
            Point2D TopRight = new Point2D(bound.Right, bound.Top);
            Point2D BottomLeft = new Point2D(bound.Left, bound.Bottom);
            Point2D BottomRight = new Point2D(bound.Right, bound.Bottom);
            // The outer border is drawn with a temporary 1 pt style, which the using block
            // disposes. The grid lines below use the element's own Style.
            using (Style s = new Style())
            {
                MeasurementUnit thin = new MeasurementUnit(1, MeasurementUnitType.Point);
                s.OutlineProperties.Weight = new LineWeight(thin);
                engine.Graphics.SetStyle(s);
                Rendering.DrawRectangle(engine, BoundingRectangle);
            }

            engine.Graphics.SetStyle(Style);
            // for each row, draw a line from the left, to the right, after taking into account 
            // the position of the other rows
            for (int i = 1; i < table.NumberOfRows; i++)
            {
                Rendering.DrawLine(engine,
                                    new Point2D(TopLeft.X, TopLeft.Y + this.High(i)),
                                    new Point2D(TopRight.X, TopLeft.Y + this.High(i))
                                   );
            }

            // for each column, draw a line from the top, to the bottom, after taking into account 
            // the position of the other columns
            for (int i = 1; i < table.NumberOfColumns; i++)
            {
                Rendering.DrawLine(engine,
                                    new Point2D(TopLeft.X + Wide(i), TopLeft.Y),
                                    new Point2D(TopLeft.X + Wide(i), BottomLeft.Y)
                                   );
            }
        }

        // set the default text font size
        protected override void OnAddToDiagram(Document document)
        {
            // Runs after the base, so it replaces whatever font was set there. The new font uses
            // the document's default family at size 7 and keeps the current font style.
            base.OnAddToDiagram(document);
            Style.TextProperties.Font = new Font(document.DefaultStyle.TextProperties.Font.FontFamily, 7, Style.TextProperties.Font.Style);
        }

        // draw the text within each cell
        protected override void DrawShape(IRenderEngine engine)
        {
            // Drawing order matters: the background is filled first, the grid is drawn over it,
            // and the cell text goes on top.
            Rendering.FillRectangle(engine, BoundingRectangle);
            DrawTable(engine);
            // With an empty width or height list, no cells are drawn, only the fill and the
            // border.
            if (columns.Count > 0 && rows.Count > 0)
            {
                for (int i = 0; i < this.NumberOfColumns; i++)
                {
                    for (int j = 0; j < this.NumberOfRows; j++)
                    {
                        // Draw one cell
                        Rectangle2D rctColCell = new Rectangle2D(this.BoundingRectangle.Location.X + Wide(i),
                                                                    this.BoundingRectangle.Location.Y + High(j),
                                                                    (MeasurementUnit)columns[i], (MeasurementUnit)rows[j]);

                        // Draw Text
                        ParagraphText text = new ParagraphText(table[i, j], rctColCell);
                        Rectangle2D textRect = text.MinBoundingRectangle;
                        text.RenderFill(engine.Graphics);
                    }
                }
            }
        }

        // Element Behavior Funtions
        protected override ElementBehavior BuildBehavior()
        {
            // Replaces the base flags for the selected state instead of adding to them. The
            // double-click dialog is among the flags kept.
            ElementBehavior behavior = base.BuildBehavior();
            behavior.ShowInSelectedState =
                ShowElementAttributes.OutlineProperties |
                ShowElementAttributes.TextProperties |
                ShowElementAttributes.BackProperties |
                ShowElementAttributes.TextSelection |
                ShowElementAttributes.DoubleClickDialog;
            return behavior;
        }

        // text editing
        public void EnterText(int colIndex, int rowIndex)
        {
            // The action records the selected cell and its text before the dialog can change it.
            EditTextAction action = new EditTextAction(SelectedColumn, SelectedRow, this[SelectedColumn, SelectedRow], this);
            bool actionCancel = false;
            // The start event is raised before the modal dialog opens, and the end event after it
            // closes, so the edit is reported as one internal action.
            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            using (EditTextForm form = new EditTextForm(colIndex, rowIndex, table[colIndex, rowIndex]))
            {
                // Show test dialog as a modal dialog and determine if DialogResult = OK.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Read the contents of test dialog's TextBox.
                    string newText = form.txbEditText.Text;
                    // The cell is written only when the text really changed.
                    if (newText != this[colIndex, rowIndex])
                    {
                        this[colIndex, rowIndex] = newText;
                        actionCancel = true;
                    }
                }
            }

            // show adjustment
            ResetSelected();
            // The end event receives the negation of actionCancel. Its second argument is false
            // when the text changed, and true when the dialog was cancelled or the text stayed the
            // same.
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, !actionCancel, action);
        }

        public override void InsertRow(int index)
        {
            // The table and the height list must both change at the same index so cell text and
            // row heights stay aligned. A new row copies the height of the first row, or 0.5 in
            // when there are no rows.
            table.InsertRow(index);
            MeasurementUnit mu = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
            // Example: with rows [0.8, 0.5] in, inserting at index 1 gives [0.8, 0.8, 0.5] in.
            if (rows.Count > 0)
                mu = (MeasurementUnit)rows[0];
            rows.Insert(index, mu);

            // Rebuilds the rectangle at the same corner so its height includes the new row.
            // Redrawing is left to the caller.
            this.ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        // Add a new row
        public void AddRow()
        {
            // Update Table
            table.AddRow();

            // Update bounding rectangle
            MeasurementUnit mu = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
            // A row added at the end copies the height of the last row, or 0.5 in when there are
            // none.
            if (rows.Count > 0)
                mu = (MeasurementUnit)rows[rows.Count - 1];
            // Example: with rows [0.5, 1] in, AddRow gives [0.5, 1, 1] in, so the table grows by 1
            // in.
            rows.Add(mu);

            // Invalidate the view region
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
            // Unlike InsertRow, this method asks for a redraw itself.
            Invalidate();
        }

        // remove row from table
        public override void RemoveRow(int index)
        {
            // The last remaining row cannot be removed. A warning box is shown and nothing
            // changes.
            if (this.NumberOfRows == 1)
            {
                MessageBox.Show("This is the last row, you cannot remove it!!!", "Warning:");
                return;
            }
            // The grid and the height list lose the same index, which keeps cell text and heights
            // aligned. The index is not range-checked.
            table.RemoveRow(index);
            this.rows.RemoveAt(index);

            // Invalidate the view region
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        // add a column to table
        public override void InsertColumn(int index)
        {
            // An inserted column always starts 0.5 in wide, whatever the widths of the other
            // columns.
            table.InsertColumn(index);
            MeasurementUnit mu = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
            columns.Insert(index, mu);

            // Invalidate the view region
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        // remove column from the table
        public override void RemoveColumn(int index)
        {
            // The last remaining column cannot be removed, with the same warning-and-return as
            // RemoveRow.
            if (this.NumberOfColumns == 1)
            {
                MessageBox.Show("This is the last column, you can not remove it!!!", "Warning:");
                return;
            }
            // The grid and the width list lose the same index before the rectangle is rebuilt
            // narrower.
            table.RemoveColumn(index);
            this.columns.RemoveAt(index);

            // Invalidate the view region
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The copy gets its own cloned grid and new lists holding the current entries.
            // Inserting or removing rows or columns on the copy then leaves the original's lists
            // untouched.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            if (!(shallowCopy is TableElementExtended))
                return;
            TableElementExtended cp = (TableElementExtended)shallowCopy;
            cp.table = (Table)table.Clone();
            cp.columns = new ArrayList(columns);
            cp.rows = new ArrayList(rows);
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            // After a resize, each width is scaled by the new rectangle width divided by the
            // summed widths. Example: columns [1, 1] in sum to 2 in; a 3 in wide rectangle gives a
            // ratio of 1.5, making them [1.5, 1.5] in. The lists then still sum to the rectangle,
            // so later rebuilds keep its size.
            MeasurementUnit bWide = this.Wide();
            MeasurementUnit wideRatio = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            // A zero total would mean dividing by zero, so the ratio value is set to 1 instead.
            if (bWide.Value > 0)
                wideRatio = (this.BoundingRectangle.Width / bWide);
            else
                wideRatio.Value = 1;
            for (int i = 0; i < columns.Count; i++)
                columns[i] = (MeasurementUnit)columns[i] * wideRatio;

            // Heights are scaled the same way by the new height over the summed heights, with the
            // same guard for a zero total.
            MeasurementUnit bHigh = this.High();
            MeasurementUnit highRatio = new MeasurementUnit(0, MeasurementUnitType.Millimeters);
            if (bHigh.Value > 0)
                highRatio = this.BoundingRectangle.Height / this.High();
            else
                highRatio.Value = 1;
            for (int i = 0; i < rows.Count; i++)
                rows[i] = (MeasurementUnit)rows[i] * highRatio;

            this.Invalidate();
        }

        // handler for context menu events
        protected void OnContextMenuInsertRowClicked(Object sender, System.EventArgs e)
        {
            // The action captures the selected index before the grid changes. The start and end
            // events bracket the insert, and the invalidate between them redraws the result.
            InsertRowAction action = new InsertRowAction(SelectedRow, this);
            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            InsertRow(SelectedRow);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, action);
        }

        // handler for context menu events
        protected void OnContextMenuRemoveRowClicked(Object sender, System.EventArgs e)
        {
            // Same start, edit, invalidate and end pattern as the insert-row handler, applied to
            // RemoveRow. When the last-row guard refuses the removal, the end event is still
            // raised.
            RemoveRowAction action = new RemoveRowAction(SelectedRow, this);
            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            RemoveRow(SelectedRow);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, action);
        }

        // handler for context menu events
        protected void OnContextMenuInsertColumnClicked(Object sender, System.EventArgs e)
        {
            // Same pattern as the row handlers, applied to the selected column.
            InsertColumnAction action = new InsertColumnAction(SelectedColumn, this);

            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            InsertColumn(SelectedColumn);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, action);
        }

        // handler for context menu events
        protected void OnContextMenuRemoveColumnClicked(Object sender, System.EventArgs e)
        {
            // Same pattern for RemoveColumn. The events are raised even when the last-column guard
            // refuses the removal.
            RemoveColumnAction action = new RemoveColumnAction(SelectedColumn, this);
            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            RemoveColumn(SelectedColumn);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, action);
        }

        // set the width of the selected column
        protected void OnContextMenuSetColumnWidthClicked(Object sender, System.EventArgs e)
        {
            ColumnWidthForm form = new ColumnWidthForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Read the contents of test dialog's TextBox.
                MeasurementUnit colWidth = new MeasurementUnit(form.ColumnWidth, MeasurementUnitType.Millimeters);
                SetColWidth(SelectedColumn, colWidth);
            }
            // The rectangle is rebuilt and redrawn even when the dialog is cancelled. This leaves
            // the size unchanged, since the lists did not change.
            ResetBoundaryRectangle(BoundingRectangle.X, BoundingRectangle.Y);
            Invalidate();
        }

        // set the height of the selected row
        protected void OnContextMenuSetRowHeightClicked(Object sender, System.EventArgs e)
        {

            RowHeightForm form = new RowHeightForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Read the contents of test dialog's TextBox.
                MeasurementUnit rowHeight = new MeasurementUnit(form.RowHeight, MeasurementUnitType.Millimeters);
                SetRowHeight(SelectedRow, rowHeight);
            }
            ResetBoundaryRectangle(BoundingRectangle.X, BoundingRectangle.Y);
            Invalidate();
        }

        // Handles the MenuItem Click event for the context menu 'Edit Text' item.
        [Description("Handles the MenuItem Click event for the context menu 'Edit Text' item.")]
        private void OnContextMenuEditTextClicked(object sender, System.EventArgs e)
        {
            // Edits the cell chosen when the context menu was built from the click location.
            this.EnterText(this.SelectedColumn, this.SelectedRow);
            this.Invalidate();
        }

        protected override void OnDoubleClick(DiagramMouseEventArgs e)
        {
            // The cell under the pointer is selected first, so the edit dialog opens for the cell
            // that was actually double-clicked.
            SelectCellFromMouseLocation(e.DiagramPoint);
            EnterText(SelectedColumn, SelectedRow);
            Invalidate();
        }

        // serialization routines.
        protected TableElementExtended(StructuredDeserializationArchive archive)
            : base(archive)
        {
            // The field initializers leave both size lists empty. DeserializeObjectInfo appends to
            // them without clearing them first.
            ResetSelected();
        }

        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // Write order is version, name, column count and widths, then row count and heights.
            // DeserializeObjectInfo reads in exactly this order, so the two methods must change
            // together.
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write(tableName);
            archive.Write(columns.Count);
            foreach (MeasurementUnit mu in columns)
                DomSerializationHelper.WriteMeasurementUnit(archive, mu);
            archive.Write(rows.Count);
            foreach (MeasurementUnit mu in rows)
                DomSerializationHelper.WriteMeasurementUnit(archive, mu);
        }

        // serialize shape information
        [Description("Serializes the data part for the element.")]
        protected override void SerializeData(StructuredSerializationArchive archive)
        {
            // The cell grid is written separately from the size lists, as one object in the data
            // part.
            archive.WriteObject(table);
        }

        // deserialize shape information
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Each count is read before its list of units, mirroring SerializeObjectInfo. A count
            // of zero leaves that list empty.
            archive.ReadVersion(2, 0, 0, 0);
            this.tableName = archive.ReadString();
            MeasurementUnit rowh, colw;
            int listAmount = archive.ReadInt32();
            for (int i = 0; i < listAmount; i++)
            {
                colw = DomSerializationHelper.ReadMeasurementUnit(archive);
                columns.Add(colw);
            }
            listAmount = archive.ReadInt32();
            for (int i = 0; i < listAmount; i++)
            {
                rowh = DomSerializationHelper.ReadMeasurementUnit(archive);
                rows.Add(rowh);
            }
        }

        // deserialize shape information
        [Description("Deserializes the data part for the element.")]
        protected override void DeserializeData(StructuredDeserializationArchive archive)
        {
            // Replaces the grid with the stored one. Its row and column counts are expected to
            // match the size lists read in DeserializeObjectInfo.
            table = (Table)archive.ReadObject();
        }
    }
}
