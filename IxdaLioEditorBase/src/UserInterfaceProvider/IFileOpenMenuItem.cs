using System.ComponentModel;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A recent-file entry of a menu: "&amp;n path", or a disabled "- no recent files -" for a
	/// null path.
	/// </summary>
	[Description("File Open Menu Item interface.")]
	public interface IFileOpenMenuItem
	{
		[Description("The enabled flag for the menu item.")]
		bool Enabled
		{
			get;
			set;
		}
		[Description("The path for the file open menu item.")]
		string Path
		{
			get;
			set;
		}
	}
}
