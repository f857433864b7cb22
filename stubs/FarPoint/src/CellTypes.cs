// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// Cell types: each one turns a cell's value into text and back, and paints the cell.

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Something that paints a cell: a cell type or a header renderer.
	/// </summary>
	public interface ICellRenderer
	{
		/// <summary>Paints the background and the value of a cell into r.</summary>
		void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
	}

	/// <summary>
	/// The kind of a cell: how its value is shown, edited and painted.
	/// </summary>
	public interface ICellType : ICellRenderer
	{
	}

	/// <summary>
	/// Common part of the cell types: the value is shown as text with the cell's alignment.
	/// </summary>
	public abstract class BaseCellType : ICellType
	{
		/// <summary>The text shown for a value ("" for none).</summary>
		internal virtual string Format(object value)
		{
			return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		/// <summary>The value stored when the text is typed or set ("" stores none).</summary>
		internal virtual object Parse(string text)
		{
			return string.IsNullOrEmpty(text) ? null : text;
		}

		/// <summary>Whether the text is drawn broken into lines.</summary>
		internal virtual bool Wraps
		{
			get { return false; }
		}

		public virtual void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			using (SolidBrush back = new SolidBrush(appearance.BackColor))
			{
				g.FillRectangle(back, r);
			}
			string text = this.Format(value);
			bool number = value != null && !(value is string) && !(value is bool);
			TextRenderer.DrawText(g, text, appearance.Font, Rectangle.Inflate(r, -2, 0), appearance.ForeColor,
				TextFlags(appearance, number, this.Wraps));
		}

		/// <summary>Text drawing flags for the appearance's alignment (General: numbers right, text left).</summary>
		internal static TextFormatFlags TextFlags(Appearance appearance, bool number, bool wrap)
		{
			TextFormatFlags flags = TextFormatFlags.NoPrefix | (wrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			switch (appearance.HorizontalAlignment)
			{
				case CellHorizontalAlignment.Center: flags |= TextFormatFlags.HorizontalCenter; break;
				case CellHorizontalAlignment.Right: flags |= TextFormatFlags.Right; break;
				case CellHorizontalAlignment.General: flags |= number ? TextFormatFlags.Right : TextFormatFlags.Left; break;
			}
			switch (appearance.VerticalAlignment)
			{
				case CellVerticalAlignment.Top: flags |= TextFormatFlags.Top; break;
				case CellVerticalAlignment.Bottom: flags |= TextFormatFlags.Bottom; break;
				default: flags |= TextFormatFlags.VerticalCenter; break;
			}
			return flags;
		}
	}

	/// <summary>
	/// The type of a cell that has none set: text is kept as typed, other values are shown as they are.
	/// </summary>
	public class GeneralCellType : BaseCellType
	{
	}

	/// <summary>
	/// A text cell, optionally drawn over several lines.
	/// </summary>
	public class TextCellType : BaseCellType
	{
		public bool Multiline { get; set; }
		public bool WordWrap { get; set; }

		internal override bool Wraps
		{
			get { return this.WordWrap || this.Multiline; }
		}
	}

	/// <summary>
	/// A number cell: the value is a double shown with DecimalPlaces decimals.
	/// </summary>
	public class NumberCellType : BaseCellType
	{
		private int decimalPlaces = 2;

		public int DecimalPlaces
		{
			get { return this.decimalPlaces; }
			set { this.decimalPlaces = Math.Max(0, value); }
		}

		internal override string Format(object value)
		{
			double d;
			if (value == null)
			{
				return "";
			}
			if (value is string s)
			{
				if (!double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d))
				{
					return s;
				}
			}
			else if (value is IConvertible)
			{
				d = Convert.ToDouble(value, CultureInfo.CurrentCulture);
			}
			else
			{
				return value.ToString();
			}
			return d.ToString("F" + this.decimalPlaces, CultureInfo.CurrentCulture);
		}

		internal override object Parse(string text)
		{
			double d;
			if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d))
			{
				return d;
			}
			return base.Parse(text);
		}

		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			base.PaintCell(g, r, appearance, value is string ? this.Parse((string)value) : value, isSelected, isLocked, zoomFactor);
		}
	}

	/// <summary>
	/// A check box cell: the value is a bool, toggled by a click or the space bar.
	/// </summary>
	public class CheckBoxCellType : BaseCellType
	{
		internal override object Parse(string text)
		{
			bool b;
			if (bool.TryParse(text, out b))
			{
				return b;
			}
			return string.IsNullOrEmpty(text) ? null : (object)(text != "0");
		}

		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			using (SolidBrush back = new SolidBrush(appearance.BackColor))
			{
				g.FillRectangle(back, r);
			}
			if (value is bool)
			{
				int size = Math.Min(13, Math.Min(r.Width, r.Height) - 2);
				if (size > 2)
				{
					Rectangle box = new Rectangle(r.X + (r.Width - size) / 2, r.Y + (r.Height - size) / 2, size, size);
					ControlPaint.DrawCheckBox(g, box, (bool)value ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
				}
			}
		}
	}

	/// <summary>
	/// A drop-down list cell: the value is the chosen item's text.
	/// </summary>
	public class ComboBoxCellType : BaseCellType
	{
		public string[] Items { get; set; } = new string[0];

		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			int button = Math.Min(16, r.Width / 3);
			base.PaintCell(g, new Rectangle(r.X, r.Y, r.Width - button, r.Height), appearance, value, isSelected, isLocked, zoomFactor);
			if (button > 4 && r.Height > 4)
			{
				ControlPaint.DrawComboButton(g, new Rectangle(r.Right - button, r.Y, button, r.Height), ButtonState.Flat);
			}
		}
	}

	/// <summary>
	/// Common part of the column and row header renderers: flat header cells in the set colours.
	/// </summary>
	public abstract class EnhancedHeaderRenderer : ICellRenderer
	{
		public string Name { get; set; }
		public Color ActiveBackgroundColor { get; set; }
		public Color BackColor2 { get; set; }
		public Color DarkColor { get; set; }
		public Color LightColor { get; set; }
		public Color NormalBackgroundColor { get; set; }
		public Color NormalGridLineColor { get; set; }
		public Color SelectedActiveBackgroundColor { get; set; }
		public Color SelectedBackgroundColor { get; set; }
		public Color SelectedGridLineColor { get; set; }
		public double TextRotationAngle { get; set; }
		public FarPoint.Win.HorizontalAlignment HorizontalAlignment { get; set; } = FarPoint.Win.HorizontalAlignment.Center;
		public FarPoint.Win.VerticalAlignment VerticalAlignment { get; set; } = FarPoint.Win.VerticalAlignment.Center;

		public void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			PaintHeader(g, r, appearance, value as string,
				Pick(isSelected ? this.SelectedBackgroundColor : Color.Empty, appearance.BackColor, this.NormalBackgroundColor),
				Pick(isSelected ? this.SelectedGridLineColor : Color.Empty, this.NormalGridLineColor, SystemColors.ControlDark),
				this.HorizontalAlignment, this.VerticalAlignment);
		}

		internal static Color Pick(params Color[] colors)
		{
			foreach (Color c in colors)
			{
				if (!c.IsEmpty)
				{
					return c;
				}
			}
			return SystemColors.Control;
		}

		internal static void PaintHeader(Graphics g, Rectangle r, Appearance appearance, string text, Color back, Color line,
			FarPoint.Win.HorizontalAlignment horizontal, FarPoint.Win.VerticalAlignment vertical)
		{
			using (SolidBrush brush = new SolidBrush(back))
			{
				g.FillRectangle(brush, r);
			}
			using (Pen pen = new Pen(line))
			{
				g.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
				g.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
			}
			if (!string.IsNullOrEmpty(text))
			{
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak
					| (horizontal == FarPoint.Win.HorizontalAlignment.Left ? TextFormatFlags.Left : horizontal == FarPoint.Win.HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter)
					| (vertical == FarPoint.Win.VerticalAlignment.Top ? TextFormatFlags.Top : vertical == FarPoint.Win.VerticalAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter);
				TextRenderer.DrawText(g, text, appearance.Font, Rectangle.Inflate(r, -2, 0), appearance.ForeColor, flags);
			}
		}
	}

	/// <summary>Paints the column header cells.</summary>
	public class EnhancedColumnHeaderRenderer : EnhancedHeaderRenderer
	{
	}

	/// <summary>Paints the row header cells.</summary>
	public class EnhancedRowHeaderRenderer : EnhancedHeaderRenderer
	{
	}

	/// <summary>Paints the corner above the row headers.</summary>
	public class EnhancedCornerRenderer : ICellRenderer
	{
		public Color ActiveBackgroundColor { get; set; }
		public Color GridLineColor { get; set; }
		public Color NormalBackgroundColor { get; set; }

		public void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			EnhancedHeaderRenderer.PaintHeader(g, r, appearance, value as string,
				EnhancedHeaderRenderer.Pick(appearance.BackColor, this.NormalBackgroundColor),
				EnhancedHeaderRenderer.Pick(this.GridLineColor, SystemColors.ControlDark),
				FarPoint.Win.HorizontalAlignment.Center, FarPoint.Win.VerticalAlignment.Center);
		}
	}
}
