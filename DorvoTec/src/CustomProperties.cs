namespace DorvoTec
{
	/// <summary>
	/// CustomProperty.
	/// </summary>
	class CustomProperties
	{
		/// <summary>
		/// The class declares no state, and construction does nothing.
		/// </summary>
		public CustomProperties()
		{
		}
	}
}
