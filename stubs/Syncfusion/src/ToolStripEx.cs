// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: a ribbon group is
// a tool strip with its caption (Text) drawn along its bottom edge.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// A ribbon group: a tool strip whose Text is its caption, drawn below its items.
	/// </summary>
	public class ToolStripEx : ToolStrip
	{
		/// <summary>
		/// The Office colour schemes.
		/// </summary>
		public enum ColorScheme
		{
			Managed,
			Blue,
			Silver,
			Black
		}

		private const int CaptionHeight = 18;

		public ToolStripEx()
		{
			this.Padding = new Padding(2, 2, 2, CaptionHeight);
			this.CanOverflow = false;
		}

		public string CollapsedDropDownButtonText { get; set; }
		public bool Office12Mode { get; set; }
		public bool ShowLauncher { get; set; }

		/// <summary>
		/// The width the group needs for its items in one row and for its caption.
		/// </summary>
		internal int GroupWidth()
		{
			int width = 0;
			foreach (ToolStripItem item in this.Items)
			{
				if (item.Available)
					width += item.GetPreferredSize(Size.Empty).Width + item.Margin.Horizontal;
			}
			int caption = TextRenderer.MeasureText(this.Text ?? string.Empty, this.Font).Width + 8;
			return System.Math.Max(width, caption) + this.Padding.Horizontal + 4;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle caption = new Rectangle(0, this.Height - CaptionHeight, this.Width - 1, CaptionHeight);
			TextRenderer.DrawText(e.Graphics, this.Text, this.Font, caption, this.ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			e.Graphics.DrawLine(SystemPens.ControlLight, this.Width - 1, 4, this.Width - 1, this.Height - 4);
		}
	}
}
