#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace IxdaLio.ToolBox.ColorPicker
{
	/// <summary>
	/// A colour grid: "No Color" at the top, forty colour swatches, and "More Colors..." for the
	/// colour dialog. A click on a swatch raises SelectedColorChanged with that colour. As a
	/// drop-down, Escape or losing the focus raises Cancelled instead.
	/// </summary>
	[Description("Color Picker Control class.")]
	[ToolboxItem(false)]
	public class ColorPickerControl : Control
	{
		#region Constructors

		/// <summary>
		/// Constructor. A drop-down picker is cancelled by Escape or by losing the focus.
		/// </summary>
		[Description("Constructor.")]
		public ColorPickerControl(bool dropDown)
		{
			this.dropDown = dropDown;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			this.TabStop = true;
			this.Size = new Size(2 * Inset + Columns * Cell, 2 * Inset + 2 * RowHeight + Palette.Length / Columns * Cell + 4);
		}
		#endregion Constructors

		#region Events

		/// <summary>
		/// Raised when a drop-down picker is left without a choice.
		/// </summary>
		[Description("Raised when a drop-down picker is left without a choice.")]
		public event EventHandler Cancelled;

		/// <summary>
		/// Raised when the user chooses a colour, even the one already selected.
		/// </summary>
		[Description("Raised when the user chooses a colour.")]
		public event SelectedColorChangedEventHandler SelectedColorChanged;
		#endregion Events

		#region Methods

		/// <summary>
		/// Makes the given colour the selection and raises SelectedColorChanged.
		/// </summary>
		[Description("Makes the given colour the selection and raises SelectedColorChanged.")]
		private void Choose(Color color)
		{
			this.selectedColor = color;
			Invalidate();
			if (SelectedColorChanged != null)
			{
				SelectedColorChanged(this, new SelectedColorChangedEventArgs(color));
			}
		}

		/// <summary>
		/// Raises Cancelled once for a drop-down picker.
		/// </summary>
		[Description("Raises Cancelled.")]
		private void Cancel()
		{
			if (this.dropDown && Cancelled != null)
			{
				Cancelled(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The part under the given point: a swatch index, NoColorPart, MoreColorsPart or -1.
		/// </summary>
		[Description("The part under the given point.")]
		private int HitTest(Point p)
		{
			if (NoColorRectangle.Contains(p))
				return NoColorPart;
			if (MoreColorsRectangle.Contains(p))
				return MoreColorsPart;
			for (int i = 0; i < Palette.Length; i++)
			{
				if (SwatchRectangle(i).Contains(p))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The cell of the swatch at the given palette position.
		/// </summary>
		[Description("The cell of a swatch.")]
		private static Rectangle SwatchRectangle(int index)
		{
			return new Rectangle(Inset + index % Columns * Cell, Inset + RowHeight + 2 + index / Columns * Cell, Cell, Cell);
		}

		/// <summary>
		/// The "No Color" row.
		/// </summary>
		[Description("The No Color row.")]
		private static Rectangle NoColorRectangle
		{
			get
			{
				return new Rectangle(Inset, Inset, Columns * Cell, RowHeight);
			}
		}

		/// <summary>
		/// The "More Colors..." row.
		/// </summary>
		[Description("The More Colors row.")]
		private static Rectangle MoreColorsRectangle
		{
			get
			{
				return new Rectangle(Inset, Inset + RowHeight + 4 + Palette.Length / Columns * Cell, Columns * Cell, RowHeight);
			}
		}
		#endregion Methods

		#region Overrides

		/// <summary>
		/// Escape cancels a drop-down picker.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape)
			{
				Cancel();
			}
		}

		/// <summary>
		/// Losing the focus cancels a drop-down picker, unless the colour dialog took it.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (!this.inDialog && !this.IsDisposed)
			{
				Cancel();
			}
		}

		/// <summary>
		/// A click chooses the colour under the mouse, or opens the colour dialog.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int part = HitTest(e.Location);
			if (part == NoColorPart)
			{
				Choose(Color.Transparent);
			}
			else if (part == MoreColorsPart)
			{
				using (ColorDialog dialog = new ColorDialog())
				{
					dialog.Color = this.selectedColor;
					dialog.FullOpen = true;
					this.inDialog = true;
					DialogResult result = dialog.ShowDialog(this);
					this.inDialog = false;
					if (result == DialogResult.OK)
						Choose(dialog.Color);
					else
						Cancel();
				}
			}
			else if (part >= 0)
			{
				Choose(Palette[part]);
			}
		}

		/// <summary>
		/// The part under the mouse is drawn highlighted.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int part = HitTest(e.Location);
			if (part != this.hotPart)
			{
				this.hotPart = part;
				Invalidate();
			}
		}

		/// <summary>
		/// Leaving the control clears the highlight.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.hotPart = -1;
			Invalidate();
		}

		/// <summary>
		/// Draws the rows and swatches; the selected colour is framed.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			ControlPaint.DrawBorder(g, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			DrawRow(g, NoColorRectangle, "No Color", this.hotPart == NoColorPart, this.selectedColor.A == 0);
			DrawRow(g, MoreColorsRectangle, "More Colors...", this.hotPart == MoreColorsPart, false);
			for (int i = 0; i < Palette.Length; i++)
			{
				Rectangle cell = SwatchRectangle(i);
				bool selected = this.selectedColor.A != 0 && Palette[i].ToArgb() == this.selectedColor.ToArgb();
				if (selected || i == this.hotPart)
				{
					g.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.ControlLight, cell);
				}
				Rectangle swatch = Rectangle.Inflate(cell, -3, -3);
				using (Brush brush = new SolidBrush(Palette[i]))
				{
					g.FillRectangle(brush, swatch);
				}
				g.DrawRectangle(SystemPens.ControlDark, swatch);
			}
		}

		/// <summary>
		/// Draws a text row, highlighted or framed as asked.
		/// </summary>
		[Description("Draws a text row.")]
		private void DrawRow(Graphics g, Rectangle r, string text, bool hot, bool selected)
		{
			if (hot || selected)
			{
				g.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.ControlLight, r);
			}
			TextRenderer.DrawText(g, text, this.Font, r, selected ? SystemColors.HighlightText : SystemColors.ControlText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
		#endregion Overrides

		#region Properties

		/// <summary>
		/// The selected colour, framed in the grid. Setting it raises no event.
		/// </summary>
		[Description("The selected colour.")]
		public Color SelectedColor
		{
			get
			{
				return this.selectedColor;
			}
			set
			{
				this.selectedColor = value;
				Invalidate();
			}
		}
		#endregion Properties

		#region Members

		/// <summary>
		/// The size of a swatch cell.
		/// </summary>
		[Description("The size of a swatch cell.")]
		private const int Cell = 18;

		/// <summary>
		/// Swatches per row.
		/// </summary>
		[Description("Swatches per row.")]
		private const int Columns = 8;

		/// <summary>
		/// The space inside the border.
		/// </summary>
		[Description("The space inside the border.")]
		private const int Inset = 4;

		/// <summary>
		/// The part number of "More Colors...".
		/// </summary>
		[Description("The part number of More Colors.")]
		private const int MoreColorsPart = -3;

		/// <summary>
		/// The part number of "No Color".
		/// </summary>
		[Description("The part number of No Color.")]
		private const int NoColorPart = -2;

		/// <summary>
		/// The height of a text row.
		/// </summary>
		[Description("The height of a text row.")]
		private const int RowHeight = 20;

		/// <summary>
		/// The forty colours of the grid, row by row.
		/// </summary>
		[Description("The colours of the grid.")]
		private static readonly Color[] Palette = new Color[]
		{
			Color.FromArgb(0, 0, 0), Color.FromArgb(153, 51, 0), Color.FromArgb(51, 51, 0), Color.FromArgb(0, 51, 0),
			Color.FromArgb(0, 51, 102), Color.FromArgb(0, 0, 128), Color.FromArgb(51, 51, 153), Color.FromArgb(51, 51, 51),
			Color.FromArgb(128, 0, 0), Color.FromArgb(255, 102, 0), Color.FromArgb(128, 128, 0), Color.FromArgb(0, 128, 0),
			Color.FromArgb(0, 128, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(102, 102, 153), Color.FromArgb(128, 128, 128),
			Color.FromArgb(255, 0, 0), Color.FromArgb(255, 153, 0), Color.FromArgb(153, 204, 0), Color.FromArgb(51, 153, 102),
			Color.FromArgb(51, 204, 204), Color.FromArgb(51, 102, 255), Color.FromArgb(128, 0, 128), Color.FromArgb(153, 153, 153),
			Color.FromArgb(255, 0, 255), Color.FromArgb(255, 204, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0),
			Color.FromArgb(0, 255, 255), Color.FromArgb(0, 204, 255), Color.FromArgb(153, 51, 102), Color.FromArgb(192, 192, 192),
			Color.FromArgb(255, 153, 204), Color.FromArgb(255, 204, 153), Color.FromArgb(255, 255, 153), Color.FromArgb(204, 255, 204),
			Color.FromArgb(204, 255, 255), Color.FromArgb(153, 204, 255), Color.FromArgb(204, 153, 255), Color.FromArgb(255, 255, 255)
		};

		/// <summary>
		/// Whether the picker is a drop-down, cancelled by Escape or by losing the focus.
		/// </summary>
		[Description("Whether the picker is a drop-down.")]
		private bool dropDown;

		/// <summary>
		/// The part under the mouse, or -1.
		/// </summary>
		[Description("The part under the mouse.")]
		private int hotPart = -1;

		/// <summary>
		/// True while the colour dialog is open, so that its focus does not cancel the picker.
		/// </summary>
		[Description("True while the colour dialog is open.")]
		private bool inDialog;

		/// <summary>
		/// The selected colour.
		/// </summary>
		[Description("The selected colour.")]
		private Color selectedColor = Color.Black;
		#endregion Members
	}
}
