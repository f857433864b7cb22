/*
 * Shows selected results of one mass-balance stream as a small table element on a diagram page.
 * The grid keeps two streams: MBStream holds the numbers, and MBStreamCheck holds flags that
 * choose which numbers appear. FillGrid walks those flags in a fixed order, formats at most four
 * values with a precision that depends on their size, and writes them into the cells. Data arrives
 * through the FillGrid overloads. The context menu lets the user pick flags, edit a cell, set a
 * column width, refill one or all grids, or blank the cells. Only the tag, linked stream ID and
 * grid style are written by this class when the element is saved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;

namespace DorvoTec
{
    /// <summary>
    /// Cell text is addressed as this[column, row], as ClearGrid's loops show. At construction,
    /// column 0 of the top row holds the label and column 1 holds the tag.
    /// </summary>
    [CustomElementType("StreamGridExtended", "Alex Sample", "Internal")]
    [TypeConverter(typeof(DescriptionTableTypeConverter))]
    public class StreamGridExtended : TableElementExtended
    {
        /// <summary>
        /// Location and size are stored here as well as forwarded to the base, so their getters
        /// return the last value set through this class.
        /// </summary>
        private Point2D location;
        private Size2D size;
        private TableElement tableElement;
        /// <summary>
        /// Holds the stream whose numbers FillGrid prints. The FillGrid overloads set it from a
        /// Clone() of the caller's stream, so the grid shows new numbers only after another fill.
        /// </summary>
        private MassBalanceStream mbStream;
        /// <summary>
        /// Holds the flags that pick what FillGrid shows. Its FlowList and element lists are read
        /// by the same index as mbStream's, so the two must have lists of matching length and
        /// order, as a clone of mbStream has.
        /// </summary>
        private MassBalanceStream mbStreamCheck;
        /// <summary>
        /// Must be non-null before Owner or Position is used, since both forward to it. The
        /// constructors and DeserializeObjectInfo create it.
        /// </summary>
        private ProcessStreamGridStyle processStreamGridStyle;
        private double rowHeight = 0.4;
        /// <summary>
        /// This default is what appears in the tag cell until a tag is set.
        /// </summary>
        private string processStreamTag = "000";
        private int processStreamID = -1;
        private int decimals = 3;
        /// <summary>
        /// The stream this grid belongs to. When it is set, Page and the repaint calls go through
        /// it.
        /// </summary>
        private ProcessStream owner;

        public StreamGridExtended()
            : base()
        {
            // Top row: the label in column 0 and the tag in column 1. FillGrid, ClearGrid and the
            // tag setter later overwrite these cells.
            this[0, 0] = "STREAM";
            this[1, 0] = processStreamTag;            
            // The style has to exist before Owner or Position is set, as both forward to it.
            processStreamGridStyle = new ProcessStreamGridStyle();            
        }

        /// <summary>
        /// Same cell setup for a grid of the given size. FillGrid later rebuilds the grid to two
        /// rows and two columns when neither dimension is 2.
        /// </summary>
        public StreamGridExtended(int numCol, int numRow)
            : base(numCol, numRow)
        {
            this[0, 0] = "STREAM";
            this[1, 0] = processStreamTag; 
            processStreamGridStyle = new ProcessStreamGridStyle();
        }

        #region Construction and Serialization


        /// <summary>
        /// Does not create a ProcessStreamGridStyle. DeserializeObjectInfo reads one from the archive,
        /// or creates one for an archive older than 2.0.0.2.
        /// </summary>
        [Description("Constructor.")]
        protected StreamGridExtended(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Writes the version mark, then the tag, the linked ID and the style.
        /// DeserializeObjectInfo reads them back in the same order. A new field must go at the end,
        /// with a higher version and a matching branch on the reading side. The mass-balance
        /// streams, owner and row height are not written here.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 2);
            archive.Write(processStreamTag);
            archive.Write(processStreamID);
            archive.WriteObject(processStreamGridStyle);
        }


        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            int version = archive.ReadVersion(2, 0, 0, 2);
            processStreamTag = archive.ReadString();
            processStreamID = archive.ReadInt32();
            if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                processStreamGridStyle = archive.ReadObject() as ProcessStreamGridStyle;
            }
            else
            {
                processStreamGridStyle = new ProcessStreamGridStyle();
            }
        }
        #endregion
        #region Cloning

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        #endregion Cloning  
        #region Properties, Indexers and Events

        [Browsable(false)]
        public TableElement TableElement
        {
            get
            {
                return tableElement;
            }

            set
            {
                tableElement = value;
            }
        }

        /// <summary>
        /// The grid and its style always refer to the same stream, because the setter assigns both.
        /// </summary>
        [Browsable(false)]
        public ProcessStream Owner
        {
            get
            {
                return owner;
            }

            set
            {
                owner = value;
                processStreamGridStyle.Owner = value;
            }
        }

        /// <summary>
        /// A stream's own grid lies on the page of its stream, which draws it.
        /// </summary>
        [Browsable(false)]
        public override Page Page
        {
            get
            {
                return owner == null ? base.Page : owner.Page;
            }
        }

        /// <summary>
        /// Not recorded, and hidden from the property grid; the base location is kept in step on
        /// every set.
        /// </summary>
        [Browsable(false)]
        [Recordable(false)]
        public Point2D Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                base.Location = value;                
            }
        }


        
        /// <summary>
        /// The changing and changed events wrap the change only when the value actually differs,
        /// with a repaint in between. Setting the current value raises nothing.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]

        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [DescriptionTable]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (base.Visible != value)
                {

                    base.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();

                    base.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }
        
        /// <summary>
        /// Same pattern as Visible: events and a repaint happen only when the new style differs
        /// from the current one.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [Hookable(true)]

        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [DescriptionTable]
        [CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (Style != value)
                {
                    base.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();

                    base.RaisePropertyChangedEvent("Style", true);
                }
            }
        }
        [Browsable(false)]
        public Size2D Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                base.Size = value;                
            }
        }
        /// <summary>
        /// Stored only. Setting it requests no repaint and nothing in this class reads it.
        /// </summary>
        [Browsable(false)]
        public double RowHeight
        {
            get
            {
                return rowHeight;
            }
            set
            {
                rowHeight = value;
            }
        }
        


        /// <summary>
        /// Equal values are ignored. A new tag raises the events under the name "Process Stream
        /// Tag", then is copied into column 1, row 0 and repainted.
        /// </summary>
        [InvalidateOnChanged(true)]
        [Category("Process Stream")]
        [Description("Gets or sets the ProcessStreamTag's value.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string ProcessStreamTag
        {
            get
            {
                return processStreamTag;
            }

            set
            {
                if (processStreamTag != value)
                {
                    RaisePropertyChangingEvent("Process Stream Tag", true);
                    processStreamTag = value;
                    RaisePropertyChangedEvent("Process Stream Tag", true);
                    // This cell is shared. A FillGrid that collects three or more values writes
                    // the third value here, replacing the tag text, while the property keeps the
                    // tag.
                    this[1, 0] = processStreamTag;
                    Invalidate();
                }
            }
        }

        
        /// <summary>
        /// Reads and writes the style's Position directly. The value therefore depends on the
        /// current style object and is saved with it.
        /// </summary>
        public eOppositeSideType Position
        {
            get
            {
                return processStreamGridStyle.Position;
            }
            set
            {
                processStreamGridStyle.Position = value;
            }
        } 

        /// <summary>
        /// Replacing the style does not assign Owner to the new object; only the Owner setter does
        /// that.
        /// </summary>
        public ProcessStreamGridStyle StreamGridStyle
        {
            get
            {
                return processStreamGridStyle;
            }
            set
            {
                processStreamGridStyle = value;
            }
        }

        /// <summary>
        /// Starts at -1 until set. The events carry the name LinkedStreamGridExtendedChanged rather
        /// than the property name, and no repaint follows because no cell shows the ID.
        /// </summary>
        [Category("Process Stream")]
        [Description("Gets or sets the ProcessStreamID value.")]
        [CycadElement]
        [DescriptionTable]
        public int LinkedStreamID
        {
            get
            {
                return processStreamID;
            }

            set
            {
                if (processStreamID != value)
                {
                    RaisePropertyChangingEvent("LinkedStreamGridExtendedChanged");
                    processStreamID = value;
                    RaisePropertyChangedEvent("LinkedStreamGridExtendedChanged");
                }
            }
        }

        /// <summary>
        /// Setting repaints but does not refill; the cells change only after FillGrid runs.
        /// </summary>
        public MassBalanceStream MBStream
        {
            get
            {
                return mbStream;
            }
            set
            {
                mbStream = value;
                Invalidate();
            }
        }
        

        public MassBalanceStream MBStreamCheck
        {
            get
            {
                return mbStreamCheck;
            }
            set
            {
                mbStreamCheck = value;
                Invalidate();
            }
        }
        #endregion

        #region Events and event handling

        /// <summary>
        /// The grid's own items replace the host's, as in TableElementExtended. Export to Excel is
        /// left out: its handler does nothing.
        /// </summary>
        public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
        {
            // Clearing first means the host's items never appear. Outside the diagram area the
            // menu is left empty.
            menu.MenuItems.Clear();
            if (context != ContextMenuContext.DiagramArea)
                return;
            // Selects the cell under the click, so that Edit Text and Column Width act on that
            // cell.
            this.SelectCellFromMouseLocation(interactiveLogicalLocation);
            menu.MenuItems.Add(new MenuItem("Select...", new EventHandler(this.OnSelect)));
            menu.MenuItems.Add(new MenuItem("Edit Text", new EventHandler(this.OnContextMenuEditTextClicked)));
            menu.MenuItems.Add(new MenuItem("Column Width", new EventHandler(this.OnContextMenuColumnWidthClicked)));
            menu.MenuItems.Add(new MenuItem("Update Grid", new EventHandler(this.OnContextMenuUpdateGridClicked)));
            menu.MenuItems.Add(new MenuItem("Update All Grids", new EventHandler(this.OnContextMenuUpdateAllGridsClicked)));
            menu.MenuItems.Add(new MenuItem("Clear Grid", new EventHandler(this.OnContextMenuClearGridClicked)));
        }

        /// <summary>
        /// Opens the check dialog on mbStreamCheck, which starts from the stream's own values while
        /// it is unset (from an empty stream for a grid that has none). Only on OK are the edited
        /// flags copied back and the grid refilled. A cancelled dialog changes nothing.
        /// </summary>
        private void OnSelect(object sender, EventArgs e)
        {
            if (mbStreamCheck == null)
                mbStreamCheck = mbStream == null ? new MassBalanceStream() : (MassBalanceStream)mbStream.Clone();
            ComponentCheckForm ccf = new ComponentCheckForm(mbStreamCheck);
            if (ccf.ShowDialog() == DialogResult.OK)
            {
                ccf.CopyChecks(mbStreamCheck, ccf.CheckStream);
                FillGrid();
                // A stream's own grid is drawn again with its stream.
                if (owner != null)
                    owner.Invalidate();
                ccf.Close();
            }
        }

        private void OnExportToExcel(object sender, EventArgs e)
        {
        }

        #region MenuHandling
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Edit Text' item.
        /// </summary>
        [Description("Handles the MenuItem Click event for the context menu 'Edit Text' item.")]
        private void OnContextMenuEditTextClicked(object sender, EventArgs e)
        {            
            // Edits the cell chosen by the right-click in CompleteContextMenu.
            EnterText(SelectedColumn, SelectedRow);
            Invalidate();
        }

        private void OnContextMenuColumnWidthClicked(object sender, EventArgs e)
        {
            // Only the first two columns can be resized from the menu; for any other column the
            // item does nothing.
            if(SelectedColumn == 0 || SelectedColumn == 1)
            {
                ColumnWidthForm cwf = new ColumnWidthForm();                
                if (cwf.ShowDialog() == DialogResult.OK)
                {
                    double val = cwf.ColumnWidth;

                    if (SelectedColumn == 0)
                    {
                        // A width of zero or below leaves the column as it was, but the bounds are
                        // still reset and the grid repainted. For example, entering 0 changes
                        // nothing visible; entering 2.5 sets the column to 2.5 normalized world
                        // units.
                        if (val > 0)
                        {
                            SetColWidth(0, new MeasurementUnit(val, MeasurementUnitType.NormalizedWorld));
                        }

                        // Recomputes the bounds from the current top-left corner, so a new width
                        // takes effect without moving the grid.
                        ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
                        this.Invalidate();
                    }
                    if (SelectedColumn == 1)
                    {
                        if(val > 0)
                        {
                            SetColWidth(1, new MeasurementUnit(val, MeasurementUnitType.NormalizedWorld));
                        }

                        ResetBoundaryRectangle(BoundingRectangle.Location.X, BoundingRectangle.Location.Y);
                        this.Invalidate();
                    }
                    // A stream's own grid is drawn again with its stream.
                    if (owner != null)
                        owner.Invalidate();
                    
                }                
            }            
        }

        private void OnContextMenuUpdateAllGridsClicked(object sender, EventArgs e)
        {
            // Refreshes every grid on this grid's page from each grid's own stored streams.
            FillAllGrids();
        }

        private void OnContextMenuUpdateGridClicked(object sender, EventArgs e)
        {
            // Refills from the stored streams. If either stream is unset, only the layout reset in
            // FillGrid happens.
            FillGrid();
        }

        private void OnContextMenuClearGridClicked(object sender, EventArgs e)
        {
            // Blanks the cells without touching the stored streams or the tag property.
            ClearGrid();
        }
        #endregion
        #endregion          
        #region StreamGrid Specifications

        public void FillAllGrids()
        {
            // Visits each element of this grid's Page, which is the owner's page when there is an
            // owner. Each grid found, this one included, is marked selected and refilled from its
            // own streams.
            foreach (Element element in Page.Elements)
            {
                if (element is StreamGridExtended)
                {
                    element.Selected = true;
                    ((StreamGridExtended)element).FillGrid();
                }                
            }
        }

        /// <summary>
        /// The parameter mbStream hides the field, so the MBStream setter is what stores the clone.
        /// A null argument keeps the clone already held. The grid is refilled only when a check
        /// stream is passed, so a data-only call just stores the stream and repaints.
        /// </summary>
        public void FillGrid(MassBalanceStream mbStream, MassBalanceStream mbCheck)
        {
            if (mbStream != null)
            {
                MBStream = (MassBalanceStream)mbStream.Clone();
            }
            if (mbCheck != null)
            {
                MBStreamCheck = (MassBalanceStream)mbCheck.Clone();
            }
            
            if (mbCheck != null)
            {
                FillGrid();
            }            
        }

        public void FillGrid(MassBalanceStream mbStream)
        {
            // Clone is called on the argument without a null check, so callers must pass a stream.
            // The refill happens only once a check stream exists, for example after OnSelect.
            MBStream = (MassBalanceStream)mbStream.Clone();
            
            if (mbStreamCheck != null)
            {
                FillGrid();
            }
        }

        /// <summary>
        /// Returns a composite format string, not formatted text. Values of 100 and more get no
        /// decimals, 10 to under 100 get one, 1 to under 10 get two, and anything below 1,
        /// negatives included, gets three. For example, 56.78 gives "{0:f1}" and formats as 56.8;
        /// 0.12345 gives "{0:f3}" and formats as 0.123.
        /// </summary>
        private string Precision(double v)
        {
            int prec = 3;

            // NaN matches no branch and keeps the starting precision of 3. The separator in the
            // formatted result follows the current culture.
            if (v >= 1000)
                prec = 0;
            else if (v >= 100 && v < 1000)
                prec = 0;
            else if (v >= 10 && v < 100)
                prec = 1;
            else if (v >= 1 && v < 10)
                prec = 2;
            else if (v < 1)
                prec = 3;

            return "{0:f" + prec.ToString() + "}";
        }

        public void FillGrid()
        {
            int i = 0;
            int j = 0;

            // Rebuilds only when neither dimension is 2. A grid with 3 columns and 5 rows loses
            // rows 4 to 1 and then columns 2 to 1, counting down so each index still exists. Row 0
            // and column 0 survive, then one row and one column are inserted at index 1 and both
            // columns are set to one normalized world unit. A grid with 2 columns or 2 rows is
            // left as it is.
            if (NumberOfColumns != 2 && NumberOfRows != 2)
            {
                i = NumberOfRows - 1;
                for (; i > 0; i--)
                {
                    RemoveRow(i);
                }

                j = NumberOfColumns - 1;
                for (; j > 0; j--)
                {
                    RemoveColumn(j);
                }

                InsertRow(1);
                InsertColumn(1);

                SetColWidth(0, new MeasurementUnit(1, MeasurementUnitType.NormalizedWorld));
                SetColWidth(1, new MeasurementUnit(1, MeasurementUnitType.NormalizedWorld));
            }

            string[] UIrows = new string[100];
            string[] UIheader = new string[100];
            int rows = 0;
            string tempstr = "";

            string temp = "{0:f" + decimals.ToString() + "}";
                    
            // These returns come after the reshape, so a grid without data or flags keeps the
            // reset layout and whatever text the surviving cells held.
            if (mbStream == null)
                return;

            if (mbStreamCheck == null)
                return;

            // Each block below adds one header and one formatted value when its flag is set and
            // fewer than four values are collected. The block order is the display priority. With
            // Total Mass, Pressure, Density, pH and Redox checked, the first four fill the grid
            // and Redox is dropped.
            if (mbStreamCheck.StreamTotalMassCheck && rows < 4)
            {
                UIheader[rows] = "Total Mass";
                // The value both chooses its format and is formatted by it. For example, 1234.4
                // gives "{0:f0}" and shows as 1234.
                tempstr = string.Format(Precision(mbStream.StreamTotalMass), mbStream.StreamTotalMass);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.StreamTotalMassSolidCheck  && rows < 4)
            {
                UIheader[rows] = "Total Mass Solid";
                tempstr = string.Format(Precision(mbStream.StreamTotalMassSolid), mbStream.StreamTotalMassSolid);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.StreamTotalMassLiquidCheck  && rows < 4)
            {
                UIheader[rows] = "Total Mass Liquid";
                tempstr = string.Format(Precision(mbStream.StreamTotalMassLiquid), mbStream.StreamTotalMassLiquid);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.StreamTotalMassGasCheck  && rows < 4)
            {
                UIheader[rows] = "Total Mass Gas";
                tempstr = string.Format(Precision(mbStream.StreamTotalMassGas), mbStream.StreamTotalMassGas);
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.TemperatureCheck  && rows < 4)
            {
                UIheader[rows] = "Temperature";
                tempstr = string.Format(Precision(mbStream.Temperature), mbStream.Temperature);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.PressureCheck  && rows < 4)
            {
                UIheader[rows] = "Pressure";
                tempstr = string.Format(Precision(mbStream.Pressure), mbStream.Pressure);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.VolmetricFlowCheck  && rows < 4)
            {
                UIheader[rows] = "Total Volume";
                tempstr = string.Format(Precision(mbStream.VolmetricFlow), mbStream.VolmetricFlow);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.VolmetricFlowSolidCheck  && rows < 4)
            {
                UIheader[rows] = "Total Volume Solid";
                tempstr = string.Format(Precision(mbStream.VolmetricFlowSolid), mbStream.VolmetricFlowSolid);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.VolmetricFlowLiquidCheck  && rows < 4)
            {
                UIheader[rows] = "Total Volume Liquid";
                tempstr = string.Format(Precision(mbStream.VolmetricFlowLiquid), mbStream.VolmetricFlowLiquid);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.VolmetricFlowGasCheck  && rows < 4)
            {
                UIheader[rows] = "Total Volume Gas";
                tempstr = string.Format(Precision(mbStream.VolmetricFlowGas), mbStream.VolmetricFlowGas);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.VolmetricFlowGasNormalCheck  && rows < 4)
            {
                UIheader[rows] = "Total Volume Gas Normal";
                tempstr = string.Format(Precision(mbStream.VolmetricFlowGasNormal), mbStream.VolmetricFlowGasNormal);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.DensityCheck  && rows < 4)
            {
                UIheader[rows] = "Density";
                tempstr = string.Format(Precision(mbStream.Density), mbStream.Density);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.DensitySolidCheck  && rows < 4)
            {
                UIheader[rows] = "Density Solid";
                tempstr = string.Format(Precision(mbStream.DensitySolid), mbStream.DensitySolid);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.DensityLiquidCheck  && rows < 4)
            {
                UIheader[rows] = "Density Liquid";
                tempstr = string.Format(Precision(mbStream.DensityLiquid), mbStream.DensityLiquid);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.DensityGasCheck  && rows < 4)
            {
                UIheader[rows] = "Density Gas";
                tempstr = string.Format(Precision(mbStream.DensityGas), mbStream.DensityGas);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.PercentSolidsCheck  && rows < 4)
            {
                UIheader[rows] = "Solids";
                double tempd = 0;
                // Solids is the solid share of the total mass in percent, and 0 when the total
                // mass is not above zero. For example, solid 25 of total 100 gives 25, shown as
                // 25.0.
                if (mbStream.StreamTotalMass > 0)
                {
                    tempd = (mbStream.StreamTotalMassSolid / mbStream.StreamTotalMass) * 100;
                }
                tempstr = string.Format(Precision(tempd), tempd);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.EnthalpyCheck  && rows < 4)
            {
                UIheader[rows] = "Enthalpy";
                tempstr = string.Format(Precision(mbStream.Enthalpy), mbStream.Enthalpy);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.MoistureCheck  && rows < 4)
            {
                UIheader[rows] = "Moisture";
                tempstr = string.Format(Precision(mbStream.Moisture), mbStream.Moisture);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.HumidityCheck  && rows < 4)
            {
                UIheader[rows] = "Humidity";
                tempstr = string.Format(Precision(mbStream.Humidity), mbStream.Humidity);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.pHCheck  && rows < 4)
            {
                UIheader[rows] = "pH";
                tempstr = string.Format(Precision(mbStream.pH), mbStream.pH);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.RedoxCheck  && rows < 4)
            {
                UIheader[rows] = "Redox";
                tempstr = string.Format(Precision(mbStream.Redox), mbStream.Redox);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.PSDOverall.P100Check  && rows < 4)
            {
                UIheader[rows] = "P100";
                double tempd = 0;
                // The size is held as text. TryParse sets tempd to 0 when the text does not parse,
                // so an unreadable size shows as 0.000.
                double.TryParse(mbStream.PSDOverall.P100.Length, out tempd);
                tempstr = string.Format(Precision(tempd), tempd);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.PSDOverall.P80Check  && rows < 4)
            {
                UIheader[rows] = "P80";
                double tempd = 0;
                double.TryParse(mbStream.PSDOverall.P80.Length, out tempd);
                tempstr = string.Format(Precision(tempd), tempd);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.PSDOverall.P50Check  && rows < 4)
            {
                UIheader[rows] = "P50";
                double tempd = 0;
                double.TryParse(mbStream.PSDOverall.P50.Length, out tempd);
                tempstr = string.Format(Precision(tempd), tempd);                
                UIrows[rows] = tempstr;
                rows++;
            }

            if (mbStreamCheck.PSDOverall.P20Check  && rows < 4)
            {
                UIheader[rows] = "P20";
                double tempd = 0;
                double.TryParse(mbStream.PSDOverall.P20.Length, out tempd);
                tempstr = string.Format(Precision(tempd), tempd);                
                UIrows[rows] = tempstr;
                rows++;
            }
            
            FlowListCompare flc = new FlowListCompare();

            ArrayList mbStreamList = mbStream.FlowList;
            ArrayList mbStreamCheckList = mbStreamCheck.FlowList;

            int X;
            int flowcheck = 0;
            //check flowlists
            for (X = 0; X < mbStreamCheckList.Count; X++)
            {
                // This first pass only asks whether any flow is checked, and it stops at the first
                // checked one. Any entry before that point that is not a Flow shows its type name
                // in a message box.
                if (mbStreamCheckList[X] is Flow)
                {
                    if (((Flow)mbStreamCheckList[X]).FlowCheck == true)
                    {
                        flowcheck = flowcheck + 1;
                        break;
                    }
                }
                else
                {
                    MessageBox.Show(mbStreamCheckList[X].GetType().ToString());
                }                
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheckList.Count; X++)
                {
                    // Labels and values come from mbStream's FlowList at the same index X as the
                    // checked entry. A flow checked for both flowrate and composition uses two of
                    // the four slots.
                    if (((Flow)mbStreamCheckList[X]).FlowCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Flow)mbStreamList[X]).ChemicalFormulaName + ((Flow)mbStreamList[X]).State;
                        tempstr = string.Format(Precision(((Flow)mbStreamList[X]).Flowrate), ((Flow)mbStreamList[X]).Flowrate);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            flowcheck = 0;
            for (X = 0; X < mbStreamCheckList.Count; X++)
            {
                // Same two-pass pattern as above, but for the composition flags; the matching
                // entries show Composition instead of Flowrate.
                if (((Flow)mbStreamCheckList[X]).CompositionCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheckList.Count; X++)
                {
                    if (((Flow)mbStreamCheckList[X]).CompositionCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Flow)mbStreamList[X]).ChemicalFormulaName + ((Flow)mbStreamList[X]).State;
                        tempstr = string.Format(Precision(((Flow)mbStreamList[X]).Composition), ((Flow)mbStreamList[X]).Composition);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            //check total Element compositions
            flowcheck = 0;
            // Element totals follow the same pattern over ElementList. A checked element shows its
            // CompositionMass.
            for (X = 0; X < mbStreamCheck.ElementList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementList[X]).FlowCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementList[X]).FlowCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementList[X]).ChemicalFormulaName + "(Total)";
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementList[X]).CompositionMass), ((Composition)mbStream.ElementList[X]).CompositionMass);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementSolidList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementSolidList[X]).FlowCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementSolidList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementSolidList[X]).FlowCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementSolidList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementSolidList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementSolidList[X]).CompositionMass), ((Composition)mbStream.ElementSolidList[X]).CompositionMass);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            // In the solid list, FlowCheck selects CompositionMass and CompositionCheck selects
            // CompositionData. The liquid, aqueous and gas lists below follow the same split.
            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementSolidList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementSolidList[X]).CompositionCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementSolidList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementSolidList[X]).CompositionCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementSolidList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementSolidList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementSolidList[X]).CompositionData), ((Composition)mbStream.ElementSolidList[X]).CompositionData);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementLiquidList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementLiquidList[X]).FlowCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }


            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementLiquidList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementLiquidList[X]).FlowCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementLiquidList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementLiquidList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementLiquidList[X]).CompositionMass), ((Composition)mbStream.ElementLiquidList[X]).CompositionMass);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementLiquidList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementLiquidList[X]).CompositionCheck == true && rows < 4)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementLiquidList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementLiquidList[X]).CompositionCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementLiquidList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementLiquidList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementLiquidList[X]).CompositionData), ((Composition)mbStream.ElementLiquidList[X]).CompositionData);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }
                        
            // Aqueous entries follow the same mass and composition split as the solid and liquid
            // lists.
            flowcheck = 0;            
            for (X = 0; X < mbStreamCheck.ElementAqueousList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementAqueousList[X]).FlowCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementAqueousList[X]).FlowCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementAqueousList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementAqueousList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementAqueousList[X]).CompositionMass), ((Composition)mbStream.ElementAqueousList[X]).CompositionMass);
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }
            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementAqueousList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementAqueousList[X]).CompositionCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementAqueousList[X]).CompositionCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementAqueousList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementAqueousList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementAqueousList[X]).CompositionData), ((Composition)mbStream.ElementAqueousList[X]).CompositionData);
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            // Gas entries close the sequence, so they get slots only when earlier blocks left
            // fewer than four values.
            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementGasList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementGasList[X]).FlowCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementGasList[X]).FlowCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementGasList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementGasList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementGasList[X]).CompositionMass), ((Composition)mbStream.ElementGasList[X]).CompositionMass);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }
            flowcheck = 0;
            for (X = 0; X < mbStreamCheck.ElementGasList.Count; X++)
            {
                if (((Composition)mbStreamCheck.ElementGasList[X]).CompositionCheck == true)
                {
                    flowcheck = flowcheck + 1;
                    break;
                }
            }

            if (flowcheck > 0)
            {
                for (X = 0; X < mbStreamCheck.ElementList.Count; X++)
                {
                    if (((Composition)mbStreamCheck.ElementGasList[X]).CompositionCheck == true && rows < 4)
                    {
                        UIheader[rows] = ((Composition)mbStream.ElementGasList[X]).ChemicalFormulaName + ((Composition)mbStream.ElementGasList[X]).State;
                        tempstr = string.Format(Precision(((Composition)mbStream.ElementGasList[X]).CompositionData), ((Composition)mbStream.ElementGasList[X]).CompositionData);                        
                        UIrows[rows] = tempstr;
                        rows++;
                    }                                                
                }
            }

            // fill grid
            if (rows < 24)
            {
                // Values fill column 0 top to bottom, then column 1. With three values, cells
                // [0,0], [0,1] and [1,0] are written and [1,1] keeps its old text; the label and
                // tag cells in row 0 are overwritten. With no values, no cell is written.
                if (rows > 0)
                {
                    this[0, 0] = UIrows[0];
                }
                if (rows > 1)
                {
                    this[0, 1] = UIrows[1];
                }
                if (rows > 2)
                {
                    this[1, 0] = UIrows[2];
                }
                if (rows > 3)
                {
                    this[1,1] = UIrows[3];
                }               
            }

        }

        /// <summary>
        /// Blanks every cell, including the label and tag cells. The shape, the stored streams and
        /// the tag property stay as they are, and no repaint is requested here.
        /// </summary>
        private void ClearGrid()
        {
            for (int j = 0; j < NumberOfRows; j++)
            {
                for (int i = 0; i < NumberOfColumns; i++)
                {
                    this[i, j] = "";
                }
            }

        }

        #endregion
    }
}
