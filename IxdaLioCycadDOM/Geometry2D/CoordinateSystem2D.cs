namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The corner of the page the rulers count from.
	/// </summary>
	public enum CoordinateSystem2D
	{
		/// <summary>The origin is the top left corner; x grows to the right, y downwards.</summary>
		TopLeften = 0,
		/// <summary>The origin is the bottom left corner; x grows to the right, y upwards.</summary>
		BottomLeften = 1,
		/// <summary>The origin is the bottom right corner; x grows to the left, y upwards.</summary>
		BottomRighten = 2,
		/// <summary>The origin is the top right corner; x grows to the left, y downwards.</summary>
		TopRighten = 3,
	}
}
