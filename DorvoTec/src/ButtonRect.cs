using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorvoTec
{
    /// <summary>
    /// A square element button of the periodic table. Its Text holds the whole resource line of
    /// the element; the button shows only the first field (the symbol). A click selects it, and a
    /// selected button is drawn highlighted until the table deselects it.
    /// </summary>
    public class ButtonRect : Button
    {
        private bool selected;

        public ButtonRect()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.BackColor = Color.White;
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    this.Invalidate();
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            this.Selected = true;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Rectangle r = this.ClientRectangle;
            Graphics g = pevent.Graphics;
            g.FillRectangle(selected ? Brushes.LightSkyBlue : Brushes.White, r);
            g.DrawRectangle(Pens.Gray, 0, 0, r.Width - 1, r.Height - 1);
            string symbol = this.Text.Split(',')[0];
            TextRenderer.DrawText(g, symbol, this.Font, r, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
