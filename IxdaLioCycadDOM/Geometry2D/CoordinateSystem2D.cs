namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The corner of the page the rulers count from.
	/// </summary>
	public enum CoordinateSystem2D
	{
		/// <summary>x grows to the left from the top right corner, y downwards.</summary>
		TopLeften = 0,
		/// <summary>x grows to the right from the bottom left corner, y upwards.</summary>
		BottomLeften = 1,
		/// <summary>x grows to the left from the bottom right corner, y upwards.</summary>
		BottomRighten = 2,
		/// <summary>x grows to the right from the top left corner, y downwards (the default).</summary>
		TopRighten = 3,
	}
}
