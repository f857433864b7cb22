namespace DorvoTec
{
    // System
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    // Ixdalio
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Actions;
    using IxdaLio.CycadDOM.Geometry2D;
    using IxdaLio.CycadDOM.Library;
    using IxdaLio.CycadDOM.Measurement;
    using IxdaLio.Serialization;

    /// <summary>
    /// Definiert einen Table-Element.
    /// </summary>
    [CustomElementType("Table Element", "Jordan Example", "Internal")]
    [Description("Table Element")]
    public class TableElement : Custom2DElement
    {
        #region Memeber Fields

        /// <summary>
        /// Cell strings, indexed [column, row]. Replaced wholesale on clone and on load, so keep no
        /// other references to it.
        /// </summary>
        public Table table;								// saves the strings of the table
        /// <summary>
        /// Height of row 0 and of every row from index 2 on. Row 1 alone uses rowHeight1.
        /// </summary>
        private MeasurementUnit rowHeight;				// specifies the row height
        private MeasurementUnit rowHeight1;				// specifies rowHeight for first row
        private MeasurementUnit colWidth;				// specifies the column width for column 2 to n
        private MeasurementUnit colWidth1;				// specifies the column width for column 1
        private MeasurementUnit colWidth2;				// specifies the column width for the second column
        /// <summary>
        /// Both selection indexes are -1 when no cell is selected. ResetSelected sets that state.
        /// </summary>
        private int selectedRow;						// saves the index of the selected row for the context menu
        private int selectedCol;						// saves the index of the selected column for the context menu

        #endregion

        #region Constructors & Destructor

        /// <summary>
        /// Initialise a table element with number rows and columns
        /// </summary>
        /// <param name="numRow"></param>
        /// <param name="numCol"></param>
        public TableElement(int numCol, int numRow)
        {
            table = new Table(numCol, numRow);
            rowHeight = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
            rowHeight1 = new MeasurementUnit(1.5, MeasurementUnitType.Inch);
            colWidth = new MeasurementUnit(1.5, MeasurementUnitType.Inch);
            colWidth1 = new MeasurementUnit(3, MeasurementUnitType.Inch);
            colWidth2 = new MeasurementUnit(1.5,
                MeasurementUnitType.Inch);
            // Must run after the table and all widths and heights are assigned, because the
            // rectangle is computed from them.
            ResetBoundaryRectangle(new MeasurementUnit(0, MeasurementUnitType.Millimeter),
                new MeasurementUnit(0, MeasurementUnitType.Millimeter));
        }

        /// <summary>
        /// Initialises a default new table element.
        /// </summary>
        public TableElement()
        {
            // Same sizes as the other constructor, on a 2 x 2 table.
            table = new Table(2, 2);
            rowHeight = new MeasurementUnit(0.5, MeasurementUnitType.Inch);
            rowHeight1 = new MeasurementUnit(1.5, MeasurementUnitType.Inch);
            colWidth = new MeasurementUnit(1.5, MeasurementUnitType.Inch);
            colWidth1 = new MeasurementUnit(3, MeasurementUnitType.Inch);
            colWidth2 = new MeasurementUnit(1.5, MeasurementUnitType.Inch);
            ResetBoundaryRectangle(new MeasurementUnit(0, MeasurementUnitType.Millimeter),
                new MeasurementUnit(0, MeasurementUnitType.Millimeter));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Specifies if the element is visible.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        [CycadElement]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // Change events are raised only for an actual change, so setting the same value
                // records nothing for undo.
                if (base.Visible != value)
                {
                    // The order is changing event, store, invalidate, changed event. Listeners on
                    // the changing event still see the old value.
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        public int NumberOfRows
        {
            get { return table.NumberOfRows; }
        }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        public int NumberOfColumns
        {
            get { return table.NumberOfColumns; }
        }

        /// <summary>
        /// SelectedColumn
        /// </summary>
        public int SelectedColumn
        {
            get { return selectedCol; }
            set { selectedCol = value; }
        }

        /// <summary>
        /// SelectedRow
        /// </summary>
        public int SelectedRow
        {
            get { return selectedRow; }
            set { selectedRow = value; }
        }

        /// <summary>
        /// ColWidth1
        /// </summary>
        public MeasurementUnit ColWidth1
        {
            get { return colWidth1; }
            set
            {
                // A new width is accepted only if it is smaller than the current bounding width.
                // Otherwise it is silently ignored. The rectangle is not resized here.
                if (value < BoundingRectangle.Width)
                {
                    colWidth1 = value;
                }
            }
        }

        /// <summary>
        /// ColWidth2
        /// </summary>
        public MeasurementUnit ColWidth2
        {
            get { return colWidth2; }
            set
            {
                // Limited to the width left after the first column. For example, with a 10 in
                // bound and colWidth1 of 3 in, any value below 7 in is accepted.
                if (value < (BoundingRectangle.Width - colWidth1))
                {
                    colWidth2 = value;
                }
            }
        }

        /// <summary>
        /// RowHeight
        /// </summary>
        public MeasurementUnit RowHeight
        {
            get { return rowHeight; }
            set
            {
                // Silently ignored unless smaller than the current bounding height.
                if (value < BoundingRectangle.Height)
                {
                    rowHeight = value;
                }
            }
        }

        /// <summary>
        /// RowHeight1
        /// </summary>
        public MeasurementUnit RowHeight1
        {
            get { return rowHeight1; }
            set
            {
                if (value < BoundingRectangle.Height)
                {
                    rowHeight1 = value;
                }
            }
        }

        /// <summary>
        /// ColWidth
        /// </summary>
        public MeasurementUnit ColWidth
        {
            get { return colWidth; }
            set
            {
                if (value < BoundingRectangle.Width)
                {
                    colWidth = value;
                }
            }
        }

        /// <summary>
        /// indexers
        /// </summary>
        public string this[int indexColumn, int indexRow]
        {
            get { return table[indexColumn, indexRow]; }
            set
            {
                // Writes only on a real change. No change events are raised here, so undo is
                // handled by the callers.
                if (table[indexColumn, indexRow] != value)
                {
                    table[indexColumn, indexRow] = value;
                }
            }
        }

        /// <summary>
        /// Specifies all capabilities
        /// </summary>
        /// <value></value>
        public override ElementCapabilities Capabilities
        {
            get
            {
                return ElementCapabilities.CanBounce | ElementCapabilities.CanConnectToAnything |
                       ElementCapabilities.CanOutlineColor | ElementCapabilities.CanOutlineWeight |
                       ElementCapabilities.CanRotate | ElementCapabilities.CanSnap |
                       ElementCapabilities.CanSquash | ElementCapabilities.CanSwapAndFlip |
                       ElementCapabilities.CanLineStyle | ElementCapabilities.CanBackgroundColor;
            }
        }

        #endregion

        #region Instance Methods (other)

        /// <summary>
        /// Marks no cell as selected. Every layout change and every finished edit calls this, so
        /// old indexes never point into a resized grid.
        /// </summary>
        protected void ResetSelected()
        {
            selectedRow = -1;
            selectedCol = -1;
        }

        /// <summary>
        /// Adjusts the boundary rectangle.
        /// </summary>
        protected virtual void ResetBoundaryRectangle(MeasurementUnit xLocation, MeasurementUnit yLocation)
        {
            // Clears the selection first, because any stored cell index may no longer exist after
            // the grid changes.
            ResetSelected();
            BoundingRectangle = new Rectangle2D(xLocation, yLocation,
                colWidth1 + colWidth2 + (table.NumberOfColumns - 2) * colWidth,
                (table.NumberOfRows - 1) * rowHeight + rowHeight1);
        }

        /// <summary>
        /// Hit test
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="padWidth">Width of the pad.</param>
        /// <returns></returns>
        public override bool HitTest(Point2D point, IMeasurementUnit padWidth)
        {
            // The bounding rectangle is rotated or mirrored, then converted to page coordinates,
            // so it can be compared with the page-space point. The pad width is not used. A hit is
            // a strict containment of the point.
            IGeometryPrimitive gp = BoundingRectangle;
            gp = GetTransformedGeometryPrimitive(gp); //general
            gp = CoordinateConverter.ContainerToPage(this, gp);

            return (gp.Contains(point));
        }

        /// <summary>
        /// Completes the context menu.
        /// </summary>
        /// <param name="activeObjects"></param>
        /// <param name="contextMenuContext"></param>
        /// <param name="interactiveLogicalLocation"></param>
        /// <param name="menu"></param>
        public override void CompleteContextMenu(System.Collections.IList activeObjects,
            ContextMenuContext context, Point2D interactiveLogicalLocation, System.Windows.Forms.ContextMenu menu)
        {
            // The base entries are added and then cleared at once, so only the table's entries
            // remain in the menu.
            base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);

            menu.MenuItems.Clear();

            ContextMenu contextMenu = new ContextMenu();

            // Menus opened outside interactive use stay empty, and the selection is left
            // unchanged.
            if (context != ContextMenuContext.Interactive) return;

            //first selct cell then create the context-menu
            SelectCellFromMouseLocation(interactiveLogicalLocation);

            bool flag = menu.MenuItems.Count > 0;

            // Entries are inserted at fixed positions 0, 1 and 2 so they appear in this order at
            // the top.
            MenuItem menuItem = new MenuItem("Edit Text", new EventHandler(this.OnContextMenuEditTextClicked));
            menu.MenuItems.Add(0, menuItem);

            MenuItem[] menuItemArr = new MenuItem[2];
            MenuItem mn1 = new MenuItem("Insert Row", new EventHandler(this.OnContextMenuInsertRowClicked));
            MenuItem mn2 = new MenuItem("Remove Row", new EventHandler(this.OnContextMenuRemoveRowClicked));
            menuItemArr[0] = mn1;
            menuItemArr[1] = mn2;
            menuItem = new MenuItem("Rows", menuItemArr);
            menu.MenuItems.Add(1, menuItem);

            MenuItem[] menuItemArr1 = new MenuItem[2];
            MenuItem mn3 = new MenuItem("Insert Column", new EventHandler(this.OnContextMenuInsertColumnClicked));
            MenuItem mn4 = new MenuItem("Remove Column", new EventHandler(this.OnContextMenuRemoveColumnClicked));
            menuItemArr1[0] = mn3;
            menuItemArr1[1] = mn4;
            menuItem = new MenuItem("Columns", menuItemArr1);
            menu.MenuItems.Add(2, menuItem);


            if (flag)
                contextMenu.MenuItems.Add(3, new MenuItem("-"));
        }

        /// <summary>
        /// Selects the cell from mouse location.
        /// </summary>
        /// <param name="mouseLocation"></param>
        protected virtual void SelectCellFromMouseLocation(Point2D mouseLocation)
        {
            mouseLocation = CoordinateConverter.PageToContainer(this, mouseLocation);
            //invert the point for further processing....
            mouseLocation = GetInvertedPoint(mouseLocation);

            // Outside the table the previous selection is left as it is, so it may still be -1
            // from the last reset.
            if (!BoundingRectangle.Contains(mouseLocation))
                return;

            int i = 0;
            // Stops at the first column boundary to the right of the point, and the column is one
            // less than the loop index. Column boundaries are colWidth1, then colWidth1 +
            // colWidth2, then colWidth more for each further column. If the point is past every
            // tested boundary, the loop ends at NumberOfColumns and the last column is chosen.
            for (i = 0; i < NumberOfColumns; i++)
            {
                if ((mouseLocation.X < BoundingRectangle.Left + colWidth1) && (i == 1))
                {
                    break;
                }
                else if ((mouseLocation.X < BoundingRectangle.Left + colWidth1 + colWidth2) && (i == 2))
                {
                    break;
                }
                else if ((i > 2) && (mouseLocation.X < BoundingRectangle.Left + colWidth1 + colWidth2 + (i - 2) * colWidth))
                {
                    break;
                }
            }

            selectedCol = i - 1;

            int j = 0;
            // Row boundaries are rowHeight after row 0, then rowHeight1 more after row 1, then
            // rowHeight more per row. With a 0.5 in rowHeight and a 1.5 in rowHeight1, a point 1.2
            // in below the top falls before the 2 in boundary at j = 2, so row 1 is selected.
            for (j = 0; j < NumberOfRows; j++)
            {
                if (mouseLocation.Y < BoundingRectangle.Top + (j < 2 ? j * rowHeight : (j - 1) * rowHeight + rowHeight1))
                {
                    break;
                }
            }

            selectedRow = j - 1;
        }

        /// <summary>
        /// Draws the table
        /// </summary>
        /// <param name="engine"></param>
        protected virtual void DrawTable(IRenderEngine engine)
        {
            Rectangle2D r2D = BoundingRectangle;

            Point2D upperleft = r2D.Location;
            Point2D upperright = new Point2D(r2D.Right, r2D.Top);
            Point2D bottomleft = new Point2D(r2D.Left, r2D.Bottom);
            Point2D bottomright = new Point2D(r2D.Right, r2D.Bottom);

            //use new style for drawing frame and grid of the table; change weight of the line
            using (Style tableDrawingsStyle = new Style())
            {
                // The temporary style is disposed at the end of the using block. Because of that,
                // the element's own style is set again before the inner lines are drawn.
                MeasurementUnit mu = new MeasurementUnit(1, MeasurementUnitType.Point);
                tableDrawingsStyle.OutlineProperties.Weight = new LineWeight(mu);
                engine.Graphics.SetStyle(tableDrawingsStyle);

                //connections between left down, right down, right up and leftup
                Rendering.DrawLine(engine, upperleft, upperright);
                Rendering.DrawLine(engine, upperright, bottomright);
                Rendering.DrawLine(engine, bottomright, bottomleft);
                Rendering.DrawLine(engine, bottomleft, upperleft);
            }

            //use original style again
            engine.Graphics.SetStyle(this.Style);

            //draw horizontal lines - both styles need to be handled!
            for (int row = 1; row < table.NumberOfRows; row++)
            {
                // The line under row 0 is at rowHeight. Lines under later rows include the taller
                // row 1, at (row - 1) * rowHeight + rowHeight1.
                if (row < 2)
                {
                    Line horLine = new Line(new Point2D(upperleft.X, upperleft.Y + rowHeight * row),
                        new Point2D(upperright.X, upperleft.Y + rowHeight * row));

                    Rendering.DrawGeometryPrimitive(engine, horLine);
                }

                if (row >= 2)
                {
                    Line horLine = new Line(new Point2D(upperleft.X, upperleft.Y + rowHeight * (row - 1) + rowHeight1),
                        new Point2D(upperright.X, upperleft.Y + rowHeight * (row - 1) + rowHeight1));
                    Rendering.DrawGeometryPrimitive(engine, horLine);
                }
            }

            //draw vertical lines
            for (int col = 1; col < table.NumberOfColumns; col++)
            {
                // The first two inner lines use the special widths of columns 0 and 1. Later ones
                // add colWidth for each column past index 1.
                if (col == 1)
                {
                    Rendering.DrawLine(engine, new Point2D(upperleft.X + colWidth1, upperleft.Y),
                        new Point2D(upperleft.X + colWidth1, bottomleft.Y));
                }

                if (col == 2)
                {
                    Rendering.DrawLine(engine, new Point2D((upperleft.X + colWidth1 + colWidth2), upperleft.Y),
                        new Point2D((upperleft.X + colWidth1 + colWidth2), bottomleft.Y));
                }
                else if (col > 2)
                {
                    Rendering.DrawLine(engine,
                        new Point2D((upperleft.X + colWidth1 + colWidth2 + colWidth * (col - 2)), upperleft.Y),
                        new Point2D((upperleft.X + colWidth1 + colWidth2 + colWidth * (col - 2)), bottomleft.Y));
                }
            }
        }

        /// <summary>
        /// OnDrawInteriors
        /// </summary>
        /// <param name="engine"></param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // The fill uses the style currently set on the engine.
            Rendering.FillRectangle(engine, BoundingRectangle);

            DrawTable(engine);

            int index = 0;
            int i;
            Rectangle2D cellArea = new Rectangle2D();

            // Columns 0 to 2 are drawn left aligned with a leading space, and columns from index 3
            // on are drawn right aligned. A copy of the element's font is made for each temporary
            // style, and the using blocks dispose those copies.
            using (Style cellLeftStyle = new Style())
            {
                cellLeftStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;

                using (Font newFont = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size,
                    Style.TextProperties.Font.Style))
                {
                    cellLeftStyle.TextProperties.Font = newFont;

                    engine.Graphics.SetStyle(cellLeftStyle);

                    // Each column is guarded by the column count, so tables with fewer columns
                    // skip the missing ones.
                    if (NumberOfColumns > 0)
                    {
                        index = 0;
                        for (i = 0; i < NumberOfRows; i++)
                        {
                            // draw cell with index 0 in every row, if table contains more than 1 row
                            if (i < 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X,
                                    BoundingRectangle.Location.Y + i * rowHeight,
                                    colWidth1, rowHeight);
                            }
                            else if (i == 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X,
                                    BoundingRectangle.Location.Y + i * rowHeight,
                                    colWidth1, rowHeight1);
                            }
                            else if (i > 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X,
                                    BoundingRectangle.Location.Y + (i - 1) * rowHeight + rowHeight1,
                                    colWidth1, rowHeight);
                            }

                            // write cell text into current drawing area
                            Rendering.DrawString(engine, " " + table[index, i], cellArea);
                        }
                    }

                    if (NumberOfColumns > 1)
                    {
                        index = 1;
                        for (i = 0; i < NumberOfRows; i++)
                        {
                            // draw cell with index 1 in every row, if table contains more than 1 row
                            if (i < 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X + colWidth1,
                                    BoundingRectangle.Location.Y + i * rowHeight,
                                    colWidth2, rowHeight);

                                // write cell text into current drawing area
                                Rendering.DrawString(engine, " " + table[index, i], cellArea);
                            }
                            else if (i == 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X + colWidth1,
                                    BoundingRectangle.Location.Y + i * rowHeight,
                                    colWidth2, rowHeight1);

                                // write cell text into current drawing area
                                Rendering.DrawString(engine, " " + table[index, i], cellArea);
                            }
                            else if (i > 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X + colWidth1,
                                    BoundingRectangle.Location.Y + (i - 1) * rowHeight + rowHeight1,
                                    colWidth2, rowHeight);


                                // write cell text into current drawing area
                                Rendering.DrawString(engine, " " + table[index, i], cellArea);
                            }
                        }
                    }

                    if (NumberOfColumns > 2)
                    {
                        index = 2;
                        for (i = 0; i < NumberOfRows; i++)
                        {
                            // draw cell with index 2 in every row, if table contains more than 1 row
                            if (i < 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X + colWidth1 + colWidth2,
                                    BoundingRectangle.Location.Y + i * rowHeight,
                                    colWidth, rowHeight);
                            }
                            else if (i == 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X + colWidth1 + colWidth2,
                                    BoundingRectangle.Location.Y + i * rowHeight,
                                    colWidth, rowHeight1);
                            }
                            else if (i > 1)
                            {
                                cellArea = new Rectangle2D(BoundingRectangle.Location.X + colWidth1 + colWidth2,
                                    BoundingRectangle.Location.Y + (i - 1) * rowHeight + rowHeight1,
                                    colWidth, rowHeight);
                            }

                            // write cell text into current drawing area
                            Rendering.DrawString(engine, " " + table[index, i], cellArea);
                        }
                    }
                }
            }

            using (Style cellRightStyle = new Style())
            {
                cellRightStyle.TextProperties.HorizontalAlignment = StringAlignment.Far;

                using (Font newFont = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size,
                    Style.TextProperties.Font.Style))
                {
                    cellRightStyle.TextProperties.Font = newFont;

                    engine.Graphics.SetStyle(cellRightStyle);

                    if (NumberOfColumns > 2)
                    {
                        // Starts at index 3. The right-aligned text is drawn through ParagraphText
                        // using the style set on the engine.
                        for (index = 3; index < NumberOfColumns; index++)
                        {
                            if (index > 1)
                            {
                                for (i = 0; i < NumberOfRows; i++)
                                {
                                    // draw cell with index n in every row, if table contains more than 1 row
                                    if (i < 1)
                                    {
                                        cellArea = new Rectangle2D(
                                            BoundingRectangle.Location.X + colWidth1 + colWidth2 +
                                            (index - 2) * colWidth,
                                            BoundingRectangle.Location.Y + i * rowHeight,
                                            colWidth, rowHeight);

                                        // Text is padded with a space on both sides to keep it off
                                        // the grid lines.
                                        ParagraphText cellText = new ParagraphText(" " + table[index, i] + " ",
                                            cellArea);
                                        RectangleF drawingArea = cellText.MinBoundingRectangle;
                                        cellText.RenderFill(engine.Graphics);
                                    }
                                    else if (i == 1)
                                    {
                                        cellArea = new Rectangle2D(
                                            BoundingRectangle.Location.X + colWidth1 + colWidth2 +
                                            (index - 2) * colWidth,
                                            BoundingRectangle.Location.Y + i * rowHeight,
                                            colWidth, rowHeight1);

                                        // write cell text into current drawing area
                                        ParagraphText cellText = new ParagraphText(" " + table[index, i] + " ",
                                            cellArea);
                                        RectangleF drawingArea = cellText.MinBoundingRectangle;
                                        cellText.RenderFill(engine.Graphics);
                                    }
                                    else if (i > 1)
                                    {
                                        engine.Graphics.SetStyle(cellRightStyle);
                                        cellArea = new Rectangle2D(
                                            BoundingRectangle.Location.X + colWidth1 + colWidth2 +
                                            (index - 2) * colWidth,
                                            BoundingRectangle.Location.Y + (i - 1) * rowHeight + rowHeight1,
                                            colWidth, rowHeight);
                                        // write cell text into current drawing area
                                        ParagraphText cellText = new ParagraphText(" " + table[index, i] + " ",
                                            cellArea);
                                        RectangleF drawingArea = cellText.MinBoundingRectangle;
                                        cellText.RenderFill(engine.Graphics);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the behavior.
        /// </summary>
        /// <returns></returns>
        protected override ElementBehavior BuildBehavior()
        {
            // Selection shows connection points, rotation and mirroring handles, with rigid
            // selection.
            ElementBehavior behavior = base.BuildBehavior();
            behavior.ShowInSelectedState = ShowElementAttributes.ConnectionPoints |
                                           ShowElementAttributes.Rotation | ShowElementAttributes.Mirroring |
                                           ShowElementAttributes.RigidSelection;
            return behavior;
        }

        /// <summary>
        /// Enters the text.
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        public void EnterText(int colIndex, int rowIndex)
        {
            // store data for undo action
            EditTextAction editTextAction =
                new EditTextAction(selectedCol, selectedRow, this[selectedCol, selectedRow], this);

            bool flag = false;

            // Start and end of the internal action must always be paired. The end call passes
            // "cancel" when nothing changed, so an unchanged or cancelled edit leaves no undo
            // entry.
            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);

            // show form for entering row input
            using (EditTextForm editTextForm = new EditTextForm(colIndex, rowIndex, table[colIndex, rowIndex]))
            {
                if (editTextForm.ShowDialog() == DialogResult.OK)
                {
                    string text = editTextForm.txbEditText.Text;

                    // An identical text is not treated as an edit.
                    if (text != this[colIndex, rowIndex])
                    {
                        this[colIndex, rowIndex] = text;
                        flag = true;
                    }
                }
            }

            // The selection is cleared before the action ends, whatever the dialog result.
            ResetSelected();

            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, !flag, editTextAction);
        }

        /// <summary>
        /// Inserts a row at the specified index.
        /// </summary>
        public virtual void InsertRow(int index)
        {
            table.InsertRow(index);
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        /// <summary>
        /// Adds a row to the table
        /// </summary>
        public void AddRow()
        {
            table.AddRow();
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        /// <summary>
        /// Removes a row from the specified index
        /// </summary>
        /// <param name="index"></param>
        public virtual void RemoveRow(int index)
        {
            // At least one row is always kept. The user is warned and the table is unchanged.
            if (NumberOfRows == 1)
            {
                MessageBox.Show("This is the last row, you cannot remove it!!!", "Warning:");
                return;
            }

            table.RemoveRow(index);

            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        /// <summary>
        /// Inserts a column at the specified index
        /// </summary>
        /// <param name="index"></param>
        public virtual void InsertColumn(int index)
        {
            table.InsertColumn(index);
            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        /// <summary>
        /// Removes a column from the specified index
        /// </summary>
        /// <param name="index"></param>
        public virtual void RemoveColumn(int index)
        {
            // At least one column is always kept. The user is warned and the table is unchanged.
            if (NumberOfColumns == 1)
            {
                MessageBox.Show("This is the last column, you can not remove it!!!", "Warning:");
                return;
            }

            table.RemoveColumn(index);

            ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Clones the internals into the shallow copy.
        /// </summary>
        /// <param name="shallowCopy">The shallow copy.</param>
        /// <param name="resetNontransferableData">If set to <c>true</c> reset non transferable data.</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Only TableElement copies receive table data.
            if (!(shallowCopy is TableElement))
                return;

            TableElement flashingButton = (TableElement) shallowCopy;
            // The table is cloned, so the copy and this element can be edited independently.
            flashingButton.table = (Table) table.Clone();
            flashingButton.rowHeight = rowHeight;
            flashingButton.colWidth = colWidth;
            flashingButton.colWidth1 = colWidth1;
            flashingButton.colWidth2 = colWidth2;
        }

        /// <summary>
        /// Called when SizePositionChanged.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The cells are resized after the base has applied the new bounds, because the
            // calculation reads BoundingRectangle.
            base.OnSizePositionChanged(e);

            // calculate new sizes for cells
            CalculateRowColumnSize();
        }

        /// <summary>
        /// Calculate new row and column size to fit table into bounding rectangle
        /// </summary>
        public void CalculateRowColumnSize()
        {
            if (NumberOfRows > 1)
            {
                // A table with only one row keeps its rowHeight unchanged.
                rowHeight = (BoundingRectangle.Height - rowHeight1)/
                            (NumberOfRows - 1);
            }

            if (NumberOfColumns > 2)
            {
                // A 12 in wide bound with 5 columns and 3 + 1.5 in fixed widths gives (12 - 4.5) /
                // 3 = 2.5 in per column.
                colWidth =
                    (BoundingRectangle.Width - colWidth1 - colWidth2) /
                    (NumberOfColumns - 2);
            }
            else
            {
                // With 1 or 2 columns, the last special column absorbs the whole remaining width,
                // and colWidth is kept for a column inserted later.
                if (NumberOfColumns == 1)
                {
                    colWidth1 = BoundingRectangle.Width;
                }

                if (NumberOfColumns == 2)
                {
                    colWidth2 = BoundingRectangle.Width - colWidth1;
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Insert Row' item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnContextMenuInsertRowClicked(object sender, EventArgs e)
        {
            // The undo action records the index before the change. The start and end events wrap
            // the change so it becomes a single undo step.
            InsertRowAction insertRowAction = new InsertRowAction(selectedRow, this);

            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            InsertRow(selectedRow);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, insertRowAction);
        }

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Remove Row' item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnContextMenuRemoveRowClicked(object sender, EventArgs e)
        {
            RemoveRowAction removeRowAction = new RemoveRowAction(selectedRow, this);

            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            RemoveRow(selectedRow);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, removeRowAction);
        }

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Insert Column' item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnContextMenuInsertColumnClicked(object sender, EventArgs e)
        {
            InsertColumnAction insertColumnAction = new InsertColumnAction(selectedCol, this);

            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            InsertColumn(selectedCol);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, insertColumnAction);
        }

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Remove Column' item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnContextMenuRemoveColumnClicked(object sender, EventArgs e)
        {
            RemoveColumnAction removeColumnAction = new RemoveColumnAction(selectedCol, this);

            ActionUtility.RaiseStartInternalActionEvent(DiagramHostInstanceId);
            RemoveColumn(selectedCol);
            Invalidate();
            ActionUtility.RaiseEndInternalActionEvent(DiagramHostInstanceId, false, removeColumnAction);
        }

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Edit Text' item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Description("Handles the MenuItem Click event for the context menu 'Edit Text' item.")]
        private void OnContextMenuEditTextClicked(object sender, EventArgs e)
        {
            EnterText(selectedCol, selectedRow);
            Invalidate();
        }

        /// <summary>
        /// Called when DoubleClick.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleClick(DiagramMouseEventArgs e)
        {
            base.OnDoubleClick(e);

            // The cell under the pointer is selected first, because EnterText builds its undo data
            // from the stored selection.
            SelectCellFromMouseLocation(e.DiagramPoint);
            EnterText(selectedCol, selectedRow);
            Invalidate();
        }
        #endregion

        #region Serialization

        /// <summary>
        /// The fields are filled by the DeserializeObjectInfo and DeserializeData overrides. Here
        /// only the selection is reset.
        /// </summary>
        protected TableElement(StructuredDeserializationArchive archive)
            : base(archive)
        {
            ResetSelected();
        }

        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            // The version and the five sizes are written in this order. DeserializeObjectInfo must
            // read them back in the same order.
            archive.WriteVersion((byte) 2, (byte) 0, (byte) 0, (byte) 2);
            DomSerializationHelper.WriteMeasurementUnit(archive, rowHeight);
            DomSerializationHelper.WriteMeasurementUnit(archive, colWidth);
            DomSerializationHelper.WriteMeasurementUnit(archive, colWidth1);
            DomSerializationHelper.WriteMeasurementUnit(archive, colWidth2);
            DomSerializationHelper.WriteMeasurementUnit(archive, rowHeight1);
        }

        /// <summary>
        /// Serializes the data part for the element.
        /// </summary>
        /// <param name="archive"></param>
        [Description("Serializes the data part for the element.")]
        protected override void SerializeData(StructuredSerializationArchive archive)
        {
            archive.WriteObject(table);
        }

        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            // The read order must match the write order in SerializeObjectInfo.
            int version = archive.ReadVersion((byte) 2, (byte) 0, (byte) 0, (byte) 2);
            this.rowHeight = DomSerializationHelper.ReadMeasurementUnit(archive);
            this.colWidth = DomSerializationHelper.ReadMeasurementUnit(archive);
            this.colWidth1 = DomSerializationHelper.ReadMeasurementUnit(archive);
            this.colWidth2 = DomSerializationHelper.ReadMeasurementUnit(archive);
            if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
                this.rowHeight1 = DomSerializationHelper.ReadMeasurementUnit(archive);
        }

        /// <summary>
        /// Deserializes the data part for the element.
        /// </summary>
        /// <param name="archive"></param>
        [Description("Deserializes the data part for the element.")]
        protected override void DeserializeData(StructuredDeserializationArchive archive)
        {
            table = (Table) archive.ReadObject();
            // An archive older than 2.0.0.2 holds no rowHeight1; it follows from the bounds and the other rows.
            if (rowHeight1.Equals(new MeasurementUnit()))
                rowHeight1 = BoundingRectangle.Height - (table.NumberOfRows - 1) * rowHeight;
        }

        #endregion
    }
}
