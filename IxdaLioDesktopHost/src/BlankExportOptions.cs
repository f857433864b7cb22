/*
 * A user control whose sole content is a centered "No options" label.
 */
using System.Windows.Forms;

namespace IxdaLio.DesktopHost
{
	/// <summary>Blank Export Options class.</summary>
	public partial class BlankExportOptions : UserControl
	{
		/// <summary>Constructor.</summary>
		public BlankExportOptions()
		{
			// Builds and adds the label; without this call the control stays empty.
			InitializeComponent();
		}
	}
}
