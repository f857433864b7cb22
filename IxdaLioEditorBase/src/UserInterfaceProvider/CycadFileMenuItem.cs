#region Using directives


#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad File Menu Item class
	/// </summary>
	[System.ComponentModel.Description("Cycad File Menu Item class")]
	public class CycadFileMenuItem: CycadMenuItem, IFileMenuItem
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadFileMenuItem(FileOpenMenuItem menuItem):
			base(menuItem)
		{
		}
		#endregion Constructors

		/// <summary>
		/// The path for the menu item.
		/// </summary>
		[System.ComponentModel.Description("The path for the menu item.")]
		public string Path
		{
			get
			{
				// The wrapped item is the FileOpenMenuItem given to the constructor, and the base
				// field is never reassigned, so this cast cannot fail.
				return (MenuItem as FileOpenMenuItem).Path;
			}
			set
			{
				(MenuItem as FileOpenMenuItem).Path = value;
			}
		}
	}
}
