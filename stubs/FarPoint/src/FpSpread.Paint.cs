// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// Painting of the spread: cells through their cell types, headers through the styles' renderers, spans, borders,
// selection and the active cell.

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class FpSpread
	{
		private static readonly GeneralCellType generalType = new GeneralCellType();
		private static readonly EnhancedColumnHeaderRenderer plainHeader = new EnhancedColumnHeaderRenderer();
		private static readonly EnhancedCornerRenderer plainCorner = new EnhancedCornerRenderer();

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.layoutDirty)
			{
				this.UpdateLayout();
			}
			Graphics g = e.Graphics;
			SheetView sheet = this.ActiveSheet;
			Color gray = sheet != null && !sheet.GrayAreaBackColor.IsEmpty ? sheet.GrayAreaBackColor : this.BackColor;
			using (SolidBrush brush = new SolidBrush(gray))
			{
				g.FillRectangle(brush, this.ClientRectangle);
			}
			if (sheet != null)
			{
				this.PaintCells(g, sheet);
				this.PaintColumnHeader(g, sheet);
				this.PaintRowHeader(g, sheet);
				(this.Resolve(sheet.SheetCornerStyle, s => s.Renderer, r => r != null) ?? plainCorner)
					.PaintCell(g, this.cornerBounds, this.HeaderAppearance(sheet.SheetCornerStyle), null, false, false, 1f);
			}
			if (this.borderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(g, this.ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
			}
			else if (this.borderStyle == BorderStyle.Fixed3D)
			{
				ControlPaint.DrawBorder3D(g, this.ClientRectangle, Border3DStyle.Sunken);
			}
		}

		#region Cells

		private void PaintCells(Graphics g, SheetView sheet)
		{
			SheetAxis rows = sheet.DataArea.Rows, columns = sheet.DataArea.Columns;
			g.SetClip(this.dataBounds);
			for (int r = this.topRow, y = this.dataBounds.Y; r < rows.Count && y < this.dataBounds.Bottom; y += rows.Size(r), r++)
			{
				for (int c = this.leftColumn, x = this.dataBounds.X; c < columns.Count && x < this.dataBounds.Right; x += columns.Size(c), c++)
				{
					if (sheet.DataArea.SpanAt(r, c) == null)
					{
						this.PaintCell(g, sheet, r, c, new Rectangle(x, y, columns.Size(c), rows.Size(r)));
					}
				}
			}
			foreach (CellRange span in sheet.DataArea.Spans)
			{
				Rectangle bounds = this.BlockBounds(sheet, span);
				if (bounds.IntersectsWith(this.dataBounds) && span.Row < rows.Count && span.Column < columns.Count)
				{
					this.PaintCell(g, sheet, span.Row, span.Column, bounds);
				}
			}
			if (sheet.ActiveRowIndex >= 0 && sheet.ActiveRowIndex < rows.Count && sheet.ActiveColumnIndex >= 0 && sheet.ActiveColumnIndex < columns.Count)
			{
				Rectangle active = this.CellBounds(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
				using (Pen pen = new Pen(this.Focused || this.ContainsFocus ? SystemColors.Highlight : SystemColors.ControlDark, 2))
				{
					g.DrawRectangle(pen, active.X + 1, active.Y + 1, active.Width - 2, active.Height - 2);
				}
			}
			g.ResetClip();
		}

		private void PaintCell(Graphics g, SheetView sheet, int row, int column, Rectangle bounds)
		{
			CellData data = sheet.DataArea.Find(row, column);
			SheetAxisItem rowItem = sheet.DataArea.Rows.Get(row, false);
			StyleInfo style = sheet.DefaultStyle;
			Appearance appearance = new Appearance
			{
				BackColor = this.RowBackColor(sheet, row, rowItem),
				ForeColor = Pick(this.Resolve(style, s => s.ForeColor, c => !c.IsEmpty), SystemColors.WindowText),
				Font = data?.Font ?? rowItem?.Font ?? this.Resolve(style, s => s.Font, f => f != null) ?? this.Font,
				HorizontalAlignment = data != null && data.HorizontalAlignment != CellHorizontalAlignment.General ? data.HorizontalAlignment
					: this.Resolve(style, s => s.HorizontalAlignment, a => a != CellHorizontalAlignment.General),
				VerticalAlignment = data != null && data.VerticalAlignment != CellVerticalAlignment.General ? data.VerticalAlignment
					: rowItem != null && rowItem.VerticalAlignment != CellVerticalAlignment.General ? rowItem.VerticalAlignment
					: this.Resolve(style, s => s.VerticalAlignment, a => a != CellVerticalAlignment.General),
			};
			bool selected = sheet.IsSelected(row, column);
			// The zoom is always 1 in this stub, while Spread scales the painting of cells by the
			// sheet's ZoomFactor.
			this.CellTypeOf(sheet, data).PaintCell(g, bounds, appearance, data?.Value, selected, !this.Editable(sheet, data), 1f);
			if (selected && (row != sheet.ActiveRowIndex || column != sheet.ActiveColumnIndex))
			{
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)))
				{
					g.FillRectangle(brush, bounds);
				}
			}
			// The grid lines here are a fixed colour on the right and bottom edge of each cell,
			// while Spread takes the grid lines from the sheet's grid line settings.
			using (Pen pen = new Pen(Color.FromArgb(208, 215, 229)))
			{
				g.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
				g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
			}
			data?.Border?.Paint(g, bounds);
		}

		/// <summary>The row's own colour, else its colour in the alternating pattern, else the sheet style's.</summary>
		private Color RowBackColor(SheetView sheet, int row, SheetAxisItem rowItem)
		{
			if (rowItem != null && !rowItem.BackColor.IsEmpty)
			{
				return rowItem.BackColor;
			}
			if (sheet.AlternatingRows.Count > 0 && !sheet.AlternatingRows[row % sheet.AlternatingRows.Count].BackColor.IsEmpty)
			{
				return sheet.AlternatingRows[row % sheet.AlternatingRows.Count].BackColor;
			}
			return Pick(this.Resolve(sheet.DefaultStyle, s => s.BackColor, c => !c.IsEmpty), SystemColors.Window);
		}

		/// <summary>The cell's type, else the sheet style's, else general.</summary>
		private ICellType CellTypeOf(SheetView sheet, CellData data)
		{
			return data?.CellType ?? this.Resolve(sheet.DefaultStyle, s => s.CellType, t => t != null) ?? generalType;
		}

		/// <summary>Whether the cell may be edited: not when the sheet is protected and the cell locked.</summary>
		private bool Editable(SheetView sheet, CellData data)
		{
			return !(sheet.Protect && (data?.Locked ?? this.Resolve(sheet.DefaultStyle, s => s.LockedValue, l => l.HasValue) ?? false));
		}

		#endregion

		#region Headers

		private void PaintColumnHeader(Graphics g, SheetView sheet)
		{
			CellArea area = sheet.ColumnHeaderArea;
			StyleInfo style = sheet.ColumnHeader.DefaultStyle;
			ICellRenderer renderer = this.Resolve(style, s => s.Renderer, r => r != null) ?? plainHeader;
			g.SetClip(this.columnHeaderBounds);
			for (int r = 0, y = this.columnHeaderBounds.Y; r < area.Rows.Count; y += area.Rows.Size(r), r++)
			{
				for (int c = this.leftColumn, x = this.columnHeaderBounds.X; c < area.Columns.Count && x < this.columnHeaderBounds.Right; x += area.Columns.Size(c), c++)
				{
					if (area.SpanAt(r, c) == null)
					{
						this.PaintHeaderCell(g, sheet, area, style, renderer, r, c, new Rectangle(x, y, area.Columns.Size(c), area.Rows.Size(r)), c == sheet.ActiveColumnIndex);
					}
				}
			}
			foreach (CellRange span in area.Spans)
			{
				Rectangle bounds = new Rectangle(this.columnHeaderBounds.X + Offset(area.Columns, this.leftColumn, span.Column), this.columnHeaderBounds.Y + area.Rows.Sum(0, span.Row),
					area.Columns.Sum(span.Column, span.Column + span.ColumnCount), area.Rows.Sum(span.Row, span.Row + span.RowCount));
				this.PaintHeaderCell(g, sheet, area, style, renderer, span.Row, span.Column, bounds, false);
			}
			g.ResetClip();
		}

		private void PaintRowHeader(Graphics g, SheetView sheet)
		{
			CellArea area = sheet.RowHeaderArea;
			StyleInfo style = sheet.RowHeader.DefaultStyle;
			ICellRenderer renderer = this.Resolve(style, s => s.Renderer, r => r != null) ?? plainHeader;
			g.SetClip(this.rowHeaderBounds);
			for (int r = this.topRow, y = this.rowHeaderBounds.Y; r < area.Rows.Count && y < this.rowHeaderBounds.Bottom; y += area.Rows.Size(r), r++)
			{
				// Unlike the column header, spans are not checked here, so this stub paints
				// spanned row header cells one by one, while Spread paints them as one merged
				// block.
				for (int c = 0, x = this.rowHeaderBounds.X; c < area.Columns.Count; x += area.Columns.Size(c), c++)
				{
					this.PaintHeaderCell(g, sheet, area, style, renderer, r, c, new Rectangle(x, y, area.Columns.Size(c), area.Rows.Size(r)), r == sheet.ActiveRowIndex);
				}
			}
			g.ResetClip();
		}

		/// <summary>Paints a header cell with the text it holds, else (in the bottom header row) its label or default name.</summary>
		private void PaintHeaderCell(Graphics g, SheetView sheet, CellArea area, StyleInfo style, ICellRenderer renderer, int row, int column, Rectangle bounds, bool active)
		{
			CellData data = area.Find(row, column);
			CellRange span = area.SpanAt(row, column) ?? new CellRange(row, column, 1, 1);
			string text = data?.Value != null ? Convert.ToString(data.Value, CultureInfo.CurrentCulture) : null;
			if (text == null && area == sheet.ColumnHeaderArea && span.Row + span.RowCount == area.Rows.Count)
			{
				text = area.Columns.Get(column, false)?.Label ?? (sheet.ReferenceStyle == ReferenceStyle.R1C1 ? (column + 1).ToString() : ColumnName(column));
			}
			else if (text == null && area == sheet.RowHeaderArea && span.Column + span.ColumnCount == area.Columns.Count)
			{
				text = (row + 1).ToString();
			}
			Appearance appearance = this.HeaderAppearance(style);
			appearance.Font = data?.Font ?? area.Rows.Get(row, false)?.Font ?? appearance.Font;
			renderer.PaintCell(g, bounds, appearance, text, active, true, 1f);
		}

		private Appearance HeaderAppearance(StyleInfo style)
		{
			return new Appearance
			{
				BackColor = this.Resolve(style, s => s.BackColor, c => !c.IsEmpty),
				ForeColor = Pick(this.Resolve(style, s => s.ForeColor, c => !c.IsEmpty), SystemColors.ControlText),
				Font = this.Resolve(style, s => s.Font, f => f != null) ?? this.Font,
			};
		}

		/// <summary>A, B, ..., Z, AA, AB, ...</summary>
		private static string ColumnName(int column)
		{
			string name = "";
			for (int n = column + 1; n > 0; n = (n - 1) / 26)
			{
				name = (char)('A' + (n - 1) % 26) + name;
			}
			return name;
		}

		#endregion

		/// <summary>A setting of a style, else of its parent named styles up the chain, else the type's default.</summary>
		private T Resolve<T>(StyleInfo style, Func<StyleInfo, T> get, Func<T, bool> isSet)
		{
			for (int depth = 0; style != null && depth < 16; depth++)
			{
				T value = get(style);
				if (isSet(value))
				{
					return value;
				}
				style = style.Parent != null ? this.NamedStyles[style.Parent] : null;
			}
			return default(T);
		}

		private static Color Pick(Color color, Color otherwise)
		{
			return color.IsEmpty ? otherwise : color;
		}
	}
}
