// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A control holding a list of chart objects (backgrounds, axes, labels, plots) and drawing
    /// them, sorted by layer when ZOrderSortEnable is on, else in the order they were added.
    /// </summary>
    public class ChartView : UserControl
    {
        private readonly List<ChartObj> chartObjects = new List<ChartObj>();

        public ChartView()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            this.BackColor = Color.White;
        }

        /// <summary>
        /// The library's own licence-file hook; nothing to do here.
        /// </summary>
        public static void SetLicensePath(string path)
        {
        }

        public void AddChartObject(ChartObj chartObject)
        {
            if (chartObject != null)
            {
                this.chartObjects.Add(chartObject);
            }
        }

        public void DeleteChartObject(ChartObj chartObject)
        {
            this.chartObjects.Remove(chartObject);
        }

        public void ResetChartObjectList()
        {
            this.chartObjects.Clear();
        }

        public void UpdateDraw()
        {
            this.Invalidate();
        }

        public int PreRenderingMode { get; set; }

        public int RenderingMode { get; set; }

        public int ResizeMode { get; set; }

        public void SetResizeMode(int mode)
        {
            this.ResizeMode = mode;
        }

        public bool BackgroundDrawEnable { get; set; } = true;

        public bool DoubleBufferEnable
        {
            get { return this.DoubleBuffered; }
            set { this.DoubleBuffered = value; }
        }

        public SmoothingMode SmoothingMode { get; set; } = SmoothingMode.AntiAlias;

        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.AntiAlias;

        public bool ZOrderSortEnable { get; set; } = true;

        /// <summary>
        /// The size the chart is laid out for (kept only; drawing follows the control's size).
        /// </summary>
        public new Size PreferredSize { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = this.SmoothingMode;
            e.Graphics.TextRenderingHint = this.TextRenderingHint;
            IEnumerable<ChartObj> objects = this.ZOrderSortEnable ? this.chartObjects.OrderBy(o => o.ZOrder) : this.chartObjects.AsEnumerable();
            foreach (ChartObj chartObject in objects.ToList())
            {
                chartObject.Draw(e.Graphics, this.ClientSize);
            }
        }
    }

    /// <summary>
    /// An image of a ChartView, for saving to a file.
    /// </summary>
    public class BufferedImage
    {
        private readonly ChartView view;
        private readonly ImageFormat format;
        private Bitmap bitmap;

        public BufferedImage(ChartView view, ImageFormat format)
        {
            this.view = view;
            this.format = format;
        }

        public void Render()
        {
            this.bitmap = new Bitmap(this.view.Width, this.view.Height);
            this.view.DrawToBitmap(this.bitmap, new Rectangle(0, 0, this.view.Width, this.view.Height));
        }

        public void SaveImage(string fileName)
        {
            if (this.bitmap == null)
            {
                this.Render();
            }
            this.bitmap.Save(fileName, this.format);
        }
    }
}
