#region Using directives


#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Dot Net Menu Separator class
	/// </summary>
	[System.ComponentModel.Description("Dot Net Menu Separator class")]
	public class CycadMenuSeparator: IMenuSeparator
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadMenuSeparator(System.Windows.Forms.MenuItem menuItem)
		{
			// Any native item can be wrapped. GetAt picks this class for items whose text is "-".
			// No events are hooked and no state is kept beyond the item.
			this.menuItem = menuItem;
		}
		#endregion Constructors
		#region IMenuSeparator Implementation

		/// <summary>
		/// The menu item object for this menu item.
		/// </summary>
		[System.ComponentModel.Description("The menu item object for this menu item.")]
		public System.Windows.Forms.MenuItem MenuItem
		{
			get
			{
				return (menuItem);
			}
		}
		#endregion IMenuSeparator Implementation

		/// <summary>
		/// The internal separator for this menu item.
		/// </summary>
		[System.ComponentModel.Description("The internal separator for this menu item.")]
		private System.Windows.Forms.MenuItem menuItem;
	}
}
