namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// How elements are aligned to a reference element.
	/// </summary>
	public enum ElementAlignment
	{
		/// <summary>Left edges on the reference's left edge.</summary>
		Left,
		/// <summary>Horizontal centres on the reference's centre.</summary>
		Center,
		/// <summary>Right edges on the reference's right edge.</summary>
		Right,
		/// <summary>Top edges on the reference's top edge.</summary>
		Top,
		/// <summary>Vertical centres on the reference's middle.</summary>
		Middle,
		/// <summary>Bottom edges on the reference's bottom edge.</summary>
		Bottom,
		/// <summary>Pin points on the reference's pin point, horizontally.</summary>
		HorizontalPinpoint,
		/// <summary>Pin points on the reference's pin point, vertically.</summary>
		VerticalPinpoint,
		/// <summary>Equal horizontal gaps between the elements.</summary>
		HorizontalEqualized,
		/// <summary>Equal vertical gaps between the elements.</summary>
		VerticalEqualized
	}
}
