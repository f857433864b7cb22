/*
 * Shows a two-by-two legend table on a diagram page whose cells name the first four quantities
 * checked in a MassBalanceStream. The check stream is picked through a dialog from the context
 * menu or handed in with FillGrid(MassBalanceStream). FillGrid then reshapes the table to two
 * columns by two rows and writes the labels. DrawShape paints a "LEGEND" caption above the table
 * after the base drawing, and PositionStreamGridLegend sizes and places the legend from the page
 * size. Instances are serialized through the base archive plus a fixed version stamp that both
 * directions must agree on.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

namespace DorvoTec;

/// <summary>
/// Registers the legend as a custom element type and has the property grid describe it through
/// DescriptionTableTypeConverter.
/// </summary>
[CustomElementType("StreamGridLegend", "Pat Sample", "Internal")]
[TypeConverter(typeof(DescriptionTableTypeConverter))]
public class StreamGridLegend : TableElementExtended
{
	/// <summary>
	/// Copy of the last value given to Location; the getter returns this rather than base.Location.
	/// </summary>
	private Point2D location;

	private Size2D size;

	private TableElement tableElement;

	/// <summary>
	/// Stream whose check flags choose the labels FillGrid writes; null means FillGrid only resets
	/// the table shape.
	/// </summary>
	private MassBalanceStream mbStreamCheck;

	/// <summary>
	/// Read and written only through RowHeight; FillGrid sets its rows to 0.5 inch by itself.
	/// </summary>
	private double rowHeight = 0.4;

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
	/// The setter writes both the field and base.Location, so a location changed on the base alone
	/// is not reflected by this getter.
	/// </summary>
	[Browsable(false)]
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
	/// Raises the changing event before and the changed event after the new value is stored and a
	/// redraw requested, and does nothing when the value is unchanged.
	/// </summary>
	[Category("Appearance")]
	[Description("Visibility")]
	[HookableAttribute(true)]
	[RecordableAttribute(true)]
	[InvalidateOnChanged(true)]
	[MergableProperty(false)]
	[CycadElement]
	[DescriptionTable]
	public bool Visible
	{
		get
		{
			return base.Visible;
		}
		set
		{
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
	[Description("Style")]
	[HookableAttribute(true)]
	[RecordableAttribute(true)]
	[InvalidateOnChanged(true)]
	[MergableProperty(false)]
	[DescriptionTable]
	[CycadElement]
	public IxdaLio.CycadDOM.Style Style
	{
		get
		{
			return base.Style;
		}
		set
		{
			// Compares by reference, so assigning an equal but distinct Style object still raises
			// both events.
			if ((object)base.Style != value)
			{
				RaisePropertyChangingEvent("Style", true);
				base.Style = value;
				Invalidate();
				RaisePropertyChangedEvent("Style", true);
			}
		}
	}

	/// <summary>
	/// Mirrors Size the same way as Location: the getter returns the field, while ResetSize writes
	/// only base.Size.
	/// </summary>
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
	/// Assigning only stores the stream and requests a redraw; the cells change only when FillGrid
	/// runs.
	/// </summary>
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

	/// <summary>
	/// Blanks cells (0,0) and (1,0) and gives the element a default size of 5 by 2 inches.
	/// </summary>
	public StreamGridLegend()
	{
		this[0, 0] = "";
		this[1, 0] = "";
		base.Size = new Size2D(new MeasurementUnit(5.0, MeasurementUnitType.Inch), new MeasurementUnit(2.0, MeasurementUnitType.Inch));
	}

	public StreamGridLegend(int numCol, int numRow)
		: base(numCol, numRow)
	{
		this[0, 0] = "";
		this[1, 0] = "";
		base.Size = new Size2D(new MeasurementUnit(5.0, MeasurementUnitType.Inch), new MeasurementUnit(2.0, MeasurementUnitType.Inch));
	}

	/// <summary>
	/// Restores state only through the base archive; the cell blanking and default size of the
	/// other constructors are not applied here.
	/// </summary>
	[Description("Constructor.")]
	protected StreamGridLegend(StructuredDeserializationArchive archive)
		: base(archive)
	{
	}

	/// <summary>
	/// The version stamp is written after the base data and must match the one
	/// DeserializeObjectInfo reads in the same position, so the two methods change together.
	/// </summary>
	[Description("Serializes the object info part for the element.")]
	protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
	{
		base.SerializeObjectInfo(archive);
		archive.WriteVersion((byte)2, (byte)0, (byte)0, (byte)1);
	}

	[Description("Deserializes the object info part for the element.")]
	protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
	{
		base.DeserializeObjectInfo(archive);
		archive.ReadVersion((byte)2, (byte)0, (byte)0, (byte)1);
	}

	protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
	{
		base.CloneInternals(shallowCopy, resetNontransferableData);
	}

	/// <summary>
	/// Measures the text of cell (0,0) and, when the table has at least two columns and is not
	/// already twice that wide, gives both columns that width and resizes the element and its
	/// bounding rectangle to match while keeping the height.
	/// </summary>
	private void ResetSize(IRenderEngine engine)
	{
		Size2D size = default(Size2D);
		MeasurementUnit width = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
		MeasurementUnit measurementUnit = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
		for (int i = 0; i < 4; i++)
		{
			size = Rendering.MeasureString(engine, this[0, 0]);
			width = size.Width;
			if (width > measurementUnit)
			{
				measurementUnit = width;
			}
		}
		// Returns early for a single-column table or when the width already equals twice the
		// measured width, e.g. 2.4 inches for text 1.2 inches wide.
		if (Columns.Count <= 1 || !(base.BoundingRectangle.Width != 2.0 * measurementUnit))
		{
			return;
		}
		Columns[0] = measurementUnit;
		Columns[1] = measurementUnit;
		Size2D measurementUnit2 = new Size2D(measurementUnit * 2.0, base.BoundingRectangle.Height);
		base.Size = measurementUnit2;
		base.BoundingRectangle = new Rectangle2D(base.BoundingRectangle.Location, measurementUnit2);
	}

	protected override void PrepareToDraw(IRenderEngine engine)
	{
		base.PrepareToDraw(engine);
	}

	protected override void DrawShape(IRenderEngine engine)
	{
		// The base table is drawn first, so the caption is painted over it.
		base.DrawShape(engine);
		string text = "LEGEND";
		Size2D size = Rendering.MeasureString(engine, text);
		MeasurementUnit height = size.Height;
		MeasurementUnit measurementUnit = new MeasurementUnit(0.05, MeasurementUnitType.Inch);
		// The caption box starts at the table's left edge and at the table's Y minus the caption
		// height minus 0.05 inch, and takes the measured size of the text.
		Point2D point2D = new Point2D(base.BoundingRectangle.X, base.BoundingRectangle.Y - height - measurementUnit);
		Rectangle2D boundingRectangle = new Rectangle2D(point2D, size);
		Rendering.DrawString(engine, text, boundingRectangle);
	}

	/// <summary>
	/// The legend's own items replace the host's, as in TableElementExtended. Export to Excel is
	/// left out: its handler does nothing.
	/// </summary>
	public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, System.Windows.Forms.ContextMenu menu)
	{
		menu.MenuItems.Clear();
		if (context != ContextMenuContext.DiagramArea)
			return;
		// The cell under the click is selected before the items are added, so Edit Text and Column
		// Width act on that cell.
		SelectCellFromMouseLocation(interactiveLogicalLocation);
		menu.MenuItems.Add(new MenuItem("Select...", new EventHandler(OnSelect)));
		menu.MenuItems.Add(new MenuItem("Edit Text", new EventHandler(OnContextMenuEditTextClicked)));
		menu.MenuItems.Add(new MenuItem("Column Width", new EventHandler(OnContextMenuColumnWidthClicked)));
		menu.MenuItems.Add(new MenuItem("Update Grid", new EventHandler(OnContextMenuUpdateGridClicked)));
		menu.MenuItems.Add(new MenuItem("Update All Grids", new EventHandler(OnContextMenuUpdateAllGridsClicked)));
		menu.MenuItems.Add(new MenuItem("Clear Grid", new EventHandler(OnContextMenuClearGridClicked)));
	}

	private void OnSelect(object sender, EventArgs e)
	{
		// The dialog edits its own check stream. The checks are copied back into mbStreamCheck and
		// the grid is rebuilt only when the user confirms with OK. A legend has no stream of its
		// own: while its check stream is unset it starts from an empty one.
		if (mbStreamCheck == null)
		{
			mbStreamCheck = new MassBalanceStream();
		}
		ComponentCheckForm componentCheckForm = new ComponentCheckForm(mbStreamCheck);
		if (componentCheckForm.ShowDialog() == DialogResult.OK)
		{
			componentCheckForm.CopyChecks(mbStreamCheck, componentCheckForm.CheckStream);
			FillGrid();
			componentCheckForm.Close();
		}
	}

	private void OnExportToExcel(object sender, EventArgs e)
	{
	}

	[Description("Handles the MenuItem Click event for the context menu 'Edit Text' item.")]
	private void OnContextMenuEditTextClicked(object sender, EventArgs e)
	{
		EnterText(base.SelectedColumn, base.SelectedRow);
		Invalidate();
	}

	/// <summary>
	/// Handles only columns 0 and 1. A width of zero or less leaves the column unchanged, but the
	/// bounding rectangle is still reset at its current location and the element redrawn;
	/// cancelling the dialog changes nothing.
	/// </summary>
	private void OnContextMenuColumnWidthClicked(object sender, EventArgs e)
	{
		if (base.SelectedColumn == 0 || base.SelectedColumn == 1)
		{
			ColumnWidthForm columnWidthForm = new ColumnWidthForm();
			if (columnWidthForm.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			double columnWidth = columnWidthForm.ColumnWidth;
			if (base.SelectedColumn == 0)
			{
				if (columnWidth > 0.0)
				{
					SetColWidth(0, new MeasurementUnit(columnWidth, MeasurementUnitType.Inch));
				}
				ResetBoundaryRectangle(base.BoundingRectangle.Location.X, base.BoundingRectangle.Location.Y);
				Invalidate();
			}
			if (base.SelectedColumn == 1)
			{
				if (columnWidth > 0.0)
				{
					SetColWidth(1, new MeasurementUnit(columnWidth, MeasurementUnitType.Inch));
				}
				ResetBoundaryRectangle(base.BoundingRectangle.Location.X, base.BoundingRectangle.Location.Y);
				Invalidate();
			}
		}
	}

	private void OnContextMenuUpdateAllGridsClicked(object sender, EventArgs e)
	{
		FillAllGrids();
	}

	private void OnContextMenuUpdateGridClicked(object sender, EventArgs e)
	{
		FillGrid();
	}

	private void OnContextMenuClearGridClicked(object sender, EventArgs e)
	{
		ClearGrid();
	}

	/// <summary>
	/// Walks every element on this legend's page, this one included, and rebuilds each legend from
	/// its own check stream, marking each one selected.
	/// </summary>
	public void FillAllGrids()
	{
		foreach (Element item in base.Page.Elements)
		{
			if (item is StreamGridLegend)
			{
				item.Selected = true;
				((StreamGridLegend)item).FillGrid();
			}
		}
	}

	/// <summary>
	/// Stores the given stream even when it is null; a null stream skips the rebuild, leaving the
	/// cells as they were, and makes later FillGrid calls stop right after reshaping the table.
	/// </summary>
	public void FillGrid(MassBalanceStream _mbStreamCheck)
	{
		mbStreamCheck = _mbStreamCheck;
		if (mbStreamCheck != null)
		{
			FillGrid();
		}
	}

	/// <summary>
	/// Picks decimal places from the size of v and returns a composite format string: 42.7 gives
	/// "{0:f1}", 3.5 gives "{0:f2}", 250 gives "{0:f0}" and 0.25 gives "{0:f3}".
	/// </summary>
	private string Precision(double v)
	{
		int decimalPlaces = 3;
		if (v > 1000.0)
		{
			decimalPlaces = 0;
		}
		else if (v >= 100.0 && v < 1000.0)
		{
			decimalPlaces = 0;
		}
		else if (v >= 10.0 && v < 100.0)
		{
			decimalPlaces = 1;
		}
		else if (v >= 1.0 && v < 10.0)
		{
			decimalPlaces = 2;
		}
		else if (v < 1.0)
		{
			decimalPlaces = 3;
		}
		return "{0:f" + decimalPlaces + "}";
	}

	/// <summary>
	/// Labels are collected in a fixed order of priority: the scalar quantities, the P100, P80 and
	/// P50 sizes, flow then composition entries of FlowList, then the total, solid, liquid and gas
	/// element lists. Collection stops at four, so later checked items are dropped.
	/// </summary>
	public void FillGrid()
	{
		int row = 0;
		int column = 0;
		// Removes every row and column except index 0, then inserts one more of each, so the table
		// always ends at two columns by two rows of 2.5-inch columns and 0.5-inch rows, whatever
		// its shape before.
		row = base.NumberOfRows - 1;
		while (row > 0)
		{
			RemoveRow(row);
			row--;
		}
		column = base.NumberOfColumns - 1;
		while (column > 0)
		{
			RemoveColumn(column);
			column--;
		}
		InsertRow(1);
		InsertColumn(1);
		SetColWidth(0, new MeasurementUnit(2.5, MeasurementUnitType.Inch));
		SetColWidth(1, new MeasurementUnit(2.5, MeasurementUnitType.Inch));
		SetRowHeight(0, new MeasurementUnit(0.5, MeasurementUnitType.Inch));
		SetRowHeight(1, new MeasurementUnit(0.5, MeasurementUnitType.Inch));
		string[] labels = new string[100];
		int count = 0;
		// With no check stream the reshaped table gets no new labels.
		if (mbStreamCheck == null)
		{
			return;
		}
		// Each check adds one label, the quantity name followed by its unit text, while fewer than
		// four labels are held; with temperature, pressure and density checked the labels start
		// "TEMPERATURE ", "PRESSURE " and "DENSITY ".
		if (mbStreamCheck.StreamTotalMassCheck && count < 4)
		{
			labels[count] = "TOTAL MASS " + mbStreamCheck.StreamTotalMassUnit;
			count++;
		}
		if (mbStreamCheck.StreamTotalMassSolidCheck && count < 4)
		{
			labels[count] = "MASS SOLIDS " + mbStreamCheck.StreamTotalMassSolidUnit;
			count++;
		}
		if (mbStreamCheck.StreamTotalMassLiquidCheck && count < 4)
		{
			labels[count] = "MASS LIQUIDS " + mbStreamCheck.StreamTotalMassLiquidUnit;
			count++;
		}
		if (mbStreamCheck.StreamTotalMassGasCheck && count < 4)
		{
			labels[count] = "MASS GASES " + mbStreamCheck.StreamTotalMassGasUnit;
			count++;
		}
		if (mbStreamCheck.TemperatureCheck && count < 4)
		{
			labels[count] = "TEMPERATURE " + mbStreamCheck.TemperatureUnit;
			count++;
		}
		if (mbStreamCheck.PressureCheck && count < 4)
		{
			labels[count] = "PRESSURE " + mbStreamCheck.PressureUnit;
			count++;
		}
		if (mbStreamCheck.VolmetricFlowCheck && count < 4)
		{
			labels[count] = "VOL FLOW " + mbStreamCheck.VolmetricFlowUnit;
			count++;
		}
		if (mbStreamCheck.VolmetricFlowSolidCheck && count < 4)
		{
			labels[count] = "VOL SOLID " + mbStreamCheck.VolmetricFlowSolidUnit;
			count++;
		}
		if (mbStreamCheck.VolmetricFlowLiquidCheck && count < 4)
		{
			labels[count] = "VOL LIQUID " + mbStreamCheck.VolmetricFlowLiquidUnit;
			count++;
		}
		if (mbStreamCheck.VolmetricFlowGasCheck && count < 4)
		{
			labels[count] = "VOL GAS " + mbStreamCheck.VolmetricFlowGasUnit;
			count++;
		}
		if (mbStreamCheck.DensityCheck && count < 4)
		{
			labels[count] = "DENSITY " + mbStreamCheck.DensityUnit;
			count++;
		}
		if (mbStreamCheck.DensitySolidCheck && count < 4)
		{
			labels[count] = "DENSITY SOLID " + mbStreamCheck.DensitySolidUnit;
			count++;
		}
		if (mbStreamCheck.DensityLiquidCheck && count < 4)
		{
			labels[count] = "DENSITY LIQUID " + mbStreamCheck.DensityLiquidUnit;
			count++;
		}
		if (mbStreamCheck.DensityGasCheck && count < 4)
		{
			labels[count] = "DENSITY GAS " + mbStreamCheck.DensityGasUnit;
			count++;
		}
		if (mbStreamCheck.PercentSolidsCheck && count < 4)
		{
			labels[count] = "SOLIDS %";
			count++;
		}
		if (mbStreamCheck.EnthalpyCheck && count < 4)
		{
			labels[count] = "ENTHALPY " + mbStreamCheck.EnthalpyUnit;
			count++;
		}
		if (mbStreamCheck.MoistureCheck && count < 4)
		{
			labels[count] = "MOISTURE " + mbStreamCheck.MoistureUnit;
			count++;
		}
		if (mbStreamCheck.HumidityCheck && count < 4)
		{
			labels[count] = "HUMIDITY " + mbStreamCheck.HumidityUnit;
			count++;
		}
		if (mbStreamCheck.pHCheck && count < 4)
		{
			labels[count] = "pH " + mbStreamCheck.pHUnit;
			count++;
		}
		if (mbStreamCheck.RedoxCheck && count < 4)
		{
			labels[count] = "REDOX " + mbStreamCheck.RedoxUnit;
			count++;
		}
		if (mbStreamCheck.PSDOverall.P100Check && count < 4)
		{
			labels[count] = "P100 " + mbStreamCheck.PSDOverall.PsdUnitXClass;
			count++;
		}
		if (mbStreamCheck.PSDOverall.P80Check && count < 4)
		{
			labels[count] = "P80 " + mbStreamCheck.PSDOverall.PsdUnitXClass;
			count++;
		}
		if (mbStreamCheck.PSDOverall.P50Check && count < 4)
		{
			labels[count] = "P50 " + mbStreamCheck.PSDOverall.PsdUnitXClass;
			count++;
		}
		// Each list is first probed for any checked entry and only then walked to add labels.
		ArrayList flowList = mbStreamCheck.FlowList;
		int i = 0;
		int checkedCount = 0;
		for (i = 0; i < flowList.Count; i++)
		{
			// An entry that is not a Flow is reported by showing its type name in a message box,
			// and the probe goes on to the next entry.
			if (flowList[i] is Flow)
			{
				if (!((Flow)flowList[i]).FlowCheck)
				{
					continue;
				}
				checkedCount++;
				break;
			}
			else
			{
				MessageBox.Show(flowList[i].GetType().ToString());
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < flowList.Count; i++)
			{
				if (((Flow)flowList[i]).FlowCheck && count < 4)
				{
					// The label is the formula name and state joined with no space, then a space
					// and the units.
					labels[count] = ((Flow)flowList[i]).ChemicalFormulaName + ((Flow)flowList[i]).State + " " + ((Flow)flowList[i]).Units;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < flowList.Count; i++)
		{
			if (((Flow)flowList[i]).CompositionCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < flowList.Count; i++)
			{
				if (((Flow)flowList[i]).CompositionCheck && count < 4)
				{
					labels[count] = ((Flow)flowList[i]).ChemicalFormulaName + ((Flow)flowList[i]).State + " " + ((Flow)flowList[i]).CompositionUnits;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementList[i]).FlowCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementList[i]).FlowCheck && count < 4)
				{
					// Element totals use the "(TOTAL) " marker in place of the state and take the
					// mass units.
					labels[count] = ((Composition)mbStreamCheck.ElementList[i]).ChemicalFormulaName + "(TOTAL) " + ((Composition)mbStreamCheck.ElementList[i]).UnitsMass;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementSolidList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementSolidList[i]).FlowCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementSolidList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementSolidList[i]).FlowCheck && count < 4)
				{
					labels[count] = ((Composition)mbStreamCheck.ElementSolidList[i]).ChemicalFormulaName + ((Composition)mbStreamCheck.ElementSolidList[i]).State + " " + ((Composition)mbStreamCheck.ElementSolidList[i]).UnitsMass;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementSolidList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementSolidList[i]).CompositionCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementSolidList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementSolidList[i]).CompositionCheck && count < 4)
				{
					labels[count] = ((Composition)mbStreamCheck.ElementSolidList[i]).ChemicalFormulaName + ((Composition)mbStreamCheck.ElementSolidList[i]).State + " " + ((Composition)mbStreamCheck.ElementSolidList[i]).Units;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementLiquidList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementLiquidList[i]).FlowCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementLiquidList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementLiquidList[i]).FlowCheck && count < 4)
				{
					labels[count] = ((Composition)mbStreamCheck.ElementLiquidList[i]).ChemicalFormulaName + ((Composition)mbStreamCheck.ElementLiquidList[i]).State + " " + ((Composition)mbStreamCheck.ElementLiquidList[i]).UnitsMass;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementLiquidList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementLiquidList[i]).CompositionCheck && count < 4)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementLiquidList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementLiquidList[i]).CompositionCheck && count < 4)
				{
					labels[count] = ((Composition)mbStreamCheck.ElementLiquidList[i]).ChemicalFormulaName + ((Composition)mbStreamCheck.ElementLiquidList[i]).State + " " + ((Composition)mbStreamCheck.ElementLiquidList[i]).Units;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementGasList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementGasList[i]).FlowCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementGasList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementGasList[i]).FlowCheck && count < 4)
				{
					labels[count] = ((Composition)mbStreamCheck.ElementGasList[i]).ChemicalFormulaName + ((Composition)mbStreamCheck.ElementGasList[i]).State + " " + ((Composition)mbStreamCheck.ElementGasList[i]).UnitsMass;
					count++;
				}
			}
		}
		checkedCount = 0;
		for (i = 0; i < mbStreamCheck.ElementGasList.Count; i++)
		{
			if (((Composition)mbStreamCheck.ElementGasList[i]).CompositionCheck)
			{
				checkedCount++;
				break;
			}
		}
		if (checkedCount > 0)
		{
			for (i = 0; i < mbStreamCheck.ElementGasList.Count; i++)
			{
				if (((Composition)mbStreamCheck.ElementGasList[i]).CompositionCheck && count < 4)
				{
					labels[count] = ((Composition)mbStreamCheck.ElementGasList[i]).ChemicalFormulaName + ((Composition)mbStreamCheck.ElementGasList[i]).State + " " + ((Composition)mbStreamCheck.ElementGasList[i]).Units;
					count++;
				}
			}
		}
		if (count >= 24)
		{
			return;
		}
		// Labels fill column 0 top to bottom, then column 1, since the indexer takes the column
		// first as in ClearGrid; with three labels cell (1,1) is not written.
		if (count > 0)
		{
			this[0, 0] = labels[0];
		}
		if (count > 1)
		{
			this[0, 1] = labels[1];
		}
		if (count > 2)
		{
			this[1, 0] = labels[2];
		}
		if (count > 3)
		{
			this[1, 1] = labels[3];
		}
	}

	private void ClearGrid()
	{
		// Blanks every cell while keeping the table's rows and columns.
		for (int i = 0; i < base.NumberOfRows; i++)
		{
			for (int j = 0; j < base.NumberOfColumns; j++)
			{
				this[j, i] = "";
			}
		}
	}

	/// <summary>
	/// Makes the legend 20 percent of the page height wide, keeping its current height, and places
	/// it near the right edge at 70 percent of the page height, with positions in page units.
	/// </summary>
	public void PositionStreamGridLegend()
	{
		Size2D logicalSize = base.Page.PageSize.LogicalSize;
		logicalSize.SetUnitType(base.Page.PageUnitType);
		System.Drawing.SizeF sizeF = default(System.Drawing.SizeF);
		sizeF.Width = (float)logicalSize.Width.Value;
		sizeF.Height = (float)logicalSize.Height.Value;
		// Both branches compute the same margins: marginX is 2.5 percent of the page width, and
		// marginY, 2.5 percent of the height times width over height, also works out to 2.5
		// percent of the width; on an 11 by 8.5 page both are 0.275.
		float aspectRatio = sizeF.Width / sizeF.Height;
		double marginX;
		double marginY;
		if (aspectRatio < 1f)
		{
			marginX = logicalSize.Width.Value * 0.025;
			marginY = logicalSize.Height.Value * 0.025 * (double)aspectRatio;
		}
		else
		{
			marginX = logicalSize.Width.Value * 0.025;
			marginY = logicalSize.Height.Value * 0.025 * (double)aspectRatio;
		}
		double offsetFraction = 0.3;
		double heightFraction = 1.0 - offsetFraction;
		Size2D size2 = new Size2D(new Point2D
		{
			X = new MeasurementUnit(logicalSize.Height.Value * 0.2, base.Page.PageUnitType),
			Y = new MeasurementUnit(Height.Value, MeasurementUnitType.Inch)
		});
		Size = size2;
		// X is page width minus the legend width minus marginX plus half of Width; Y is 70 percent
		// of the page height minus marginY minus half of Height. On an 11 by 8.5 page with Width
		// reading 1.7, X is 11 - 1.7 - 0.275 + 0.85 = 9.875.
		Point2D point2D = new Point2D(logicalSize.Width.Value - logicalSize.Height.Value * 0.2 - marginX + Width.Value / 2.0, logicalSize.Height.Value * heightFraction - marginY - Height.Value / 2.0, base.Page.PageUnitType);
		Location = point2D;
	}
}
