// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// Cell borders: a side with colour, width and dash, and a border of four such sides.

using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win
{
	/// <summary>
	/// A border drawn on the edges of a cell.
	/// </summary>
	public interface IBorder
	{
		void Paint(Graphics g, Rectangle r);
	}

	/// <summary>
	/// One side of a <see cref="ComplexBorder"/>.
	/// </summary>
	public class ComplexBorderSide
	{
		/// <param name="visible">Whether the side is drawn.</param>
		/// <param name="color">Line colour.</param>
		/// <param name="width">Line width in pixels.</param>
		/// <param name="dashStyle">Line dash.</param>
		/// <param name="customDashPattern">Dash pattern for DashStyle.Custom (may be null).</param>
		/// <param name="compoundArray">Compound pattern of the pen (e.g. {0, 1} for one solid line; may be null).</param>
		public ComplexBorderSide(bool visible, Color color, int width, DashStyle dashStyle, float[] customDashPattern, float[] compoundArray)
		{
			this.Visible = visible;
			this.Color = color;
			this.Width = width;
			this.DashStyle = dashStyle;
			this.CustomDashPattern = customDashPattern;
			this.CompoundArray = compoundArray;
		}

		public bool Visible { get; }
		public Color Color { get; }
		public int Width { get; }
		public DashStyle DashStyle { get; }
		public float[] CustomDashPattern { get; }
		public float[] CompoundArray { get; }

		internal void Paint(Graphics g, int x1, int y1, int x2, int y2)
		{
			if (!this.Visible || this.Width <= 0)
			{
				return;
			}
			using (Pen pen = new Pen(this.Color, this.Width))
			{
				pen.DashStyle = this.DashStyle;
				if (this.DashStyle == DashStyle.Custom && this.CustomDashPattern != null)
				{
					pen.DashPattern = this.CustomDashPattern;
				}
				g.DrawLine(pen, x1, y1, x2, y2);
			}
		}
	}

	/// <summary>
	/// A border whose four sides are set one by one; a null side is not drawn.
	/// </summary>
	public class ComplexBorder : IBorder
	{
		public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		public ComplexBorderSide Left { get; }
		public ComplexBorderSide Top { get; }
		public ComplexBorderSide Right { get; }
		public ComplexBorderSide Bottom { get; }

		public void Paint(Graphics g, Rectangle r)
		{
			int right = r.Right - 1, bottom = r.Bottom - 1;
			this.Left?.Paint(g, r.Left, r.Top, r.Left, bottom);
			this.Top?.Paint(g, r.Left, r.Top, right, r.Top);
			this.Right?.Paint(g, right, r.Top, right, bottom);
			this.Bottom?.Paint(g, r.Left, bottom, right, bottom);
		}
	}
}
