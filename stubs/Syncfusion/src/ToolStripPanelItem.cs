// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: a panel item is a
// tool strip item that holds further items, stacked, inside a ribbon group.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// The border styles of tool strip items.
	/// </summary>
	public enum ToolStripBorderStyle
	{
		None,
		StaticEdge
	}

	/// <summary>
	/// An item of a ribbon group that holds its own Items, stacked top to bottom (or in a row with
	/// UseStandardLayout).
	/// </summary>
	public class ToolStripPanelItem : ToolStripControlHost
	{
		private bool useStandardLayout;

		public ToolStripPanelItem()
			: base(new ToolStrip())
		{
			ToolStrip strip = this.Strip;
			strip.GripStyle = ToolStripGripStyle.Hidden;
			strip.Dock = DockStyle.None;
			strip.AutoSize = true;
			strip.CanOverflow = false;
			strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
			strip.Renderer = new PlainStripRenderer();
		}

		/// <summary>
		/// The items of the panel.
		/// </summary>
		public ToolStripItemCollection Items
		{
			get { return this.Strip.Items; }
		}

		/// <summary>
		/// True lays the items out in a row, false stacks them.
		/// </summary>
		public bool UseStandardLayout
		{
			get { return this.useStandardLayout; }
			set
			{
				this.useStandardLayout = value;
				this.Strip.LayoutStyle = value ? ToolStripLayoutStyle.HorizontalStackWithOverflow : ToolStripLayoutStyle.VerticalStackWithOverflow;
			}
		}

		public ToolStripBorderStyle BorderStyle { get; set; }
		public bool GroupedButtons { get; set; }
		public bool Transparent { get; set; }

		protected override void OnBoundsChanged()
		{
			base.OnBoundsChanged();
			// The inner strip takes the whole item, so that all its items are in view.
			this.Control.Bounds = this.Bounds;
		}

		private ToolStrip Strip
		{
			get { return (ToolStrip)this.Control; }
		}
	}
}
