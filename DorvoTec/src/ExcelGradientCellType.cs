/*
 * Paints a Spread text cell with a vertical gradient from TopColor to BottomColor, then draws
 * string values horizontally centred on top.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DorvoTec
{
    public class ExcelGradientCellType : TextCellType
    {
        Color TopColorValue = Color.FromArgb(221, 236, 254);
        Color BottomColorValue = Color.FromArgb(189, 207, 239);

        public Color TopColor
        {
            get
            {
                return TopColorValue;
            }

            set
            {
                TopColorValue = value;
            }
        }

        public Color BottomColor
        {
            get
            {
                return BottomColorValue;
            }

            set
            {
                BottomColorValue = value;
            }
        }

        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Both brushes are created on every paint and disposed at the end; values that are not
            // strings get the gradient only.
            Brush backBrush = new LinearGradientBrush(r, TopColorValue, BottomColorValue, LinearGradientMode.Vertical);
            Brush foreBrush = new SolidBrush(appearance.ForeColor);
            g.FillRectangle(backBrush, r);
            if (value is string)
            {
                // The left edge is the cell centre, using integer division, minus half the
                // measured text width. E.g. X=10, Width=100 and text 40 wide give 60-20=40; the
                // top sits one eighth of the height down.
                RectangleF rf = new RectangleF((r.X + r.X + r.Width) / 2 - g.MeasureString((value as string), appearance.Font).Width / 2, r.Y + r.Height / 8, g.MeasureString((value as string), appearance.Font).Width, r.Height);
                g.DrawString((value as string), appearance.Font, foreBrush, rf);
            }
            backBrush.Dispose();
            foreBrush.Dispose();
        }
    }
}
