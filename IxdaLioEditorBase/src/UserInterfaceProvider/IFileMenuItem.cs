using System.ComponentModel;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A recent-file menu item; its text follows its path.
	/// </summary>
	[Description("File Menu Item interface.")]
	public interface IFileMenuItem : IMenuItem
	{
		[Description("The path for the menu item.")]
		string Path
		{
			get;
			set;
		}
	}
}
