// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: the Office split
// button is a Windows Forms split button with a text for its drop-down part.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// A split button whose drop-down part has a describing text.
	/// </summary>
	public class OfficeSplitButton2 : ToolStripSplitButton
	{
		/// <summary>
		/// The text that describes the drop-down part.
		/// </summary>
		public string DropDownText { get; set; }
	}
}
