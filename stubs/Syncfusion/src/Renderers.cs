// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: the Office 2010
// colour table and tool strip renderers, on the Windows Forms professional renderer.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
	/// <summary>
	/// The colour table of the Office 2010 look; a professional colour table whose colours the
	/// program's own table overrides.
	/// </summary>
	public class Office2010ColorTable : ProfessionalColorTable
	{
	}

	/// <summary>
	/// Tool strip renderer of the Office 2010 look, drawing from an Office2010ColorTable.
	/// </summary>
	public class Office2010ToolStripRenderer : ToolStripProfessionalRenderer
	{
		/// <summary>
		/// The kinds of rendering.
		/// </summary>
		public enum ERENDERTYPE
		{
			Default
		}

		public Office2010ToolStripRenderer()
			: this(new Office2010ColorTable(), ERENDERTYPE.Default)
		{
		}

		public Office2010ToolStripRenderer(Office2010ColorTable colorTable, ERENDERTYPE renderType)
			: base(colorTable)
		{
			// One kind of rendering only; the colour table gives the look.
		}
	}

	/// <summary>
	/// Tool strip renderer of the Office 2007 look.
	/// </summary>
	public class Office12ToolStripRenderer : ToolStripProfessionalRenderer
	{
	}
}
