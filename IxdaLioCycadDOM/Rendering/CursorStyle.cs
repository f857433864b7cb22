namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The mouse cursor shown over an element (ElementBehavior.Cursor). Several members are other
	/// names of the same cursor, as the desktop host and the web image map name them.
	/// </summary>
	public enum CursorStyle
	{
		/// <summary>No cursor of its own: the container's cursor, or the host's.</summary>
		Unknown = 0,
		/// <summary>The host's own cursor.</summary>
		Automatic,
		/// <summary>The element supplies its own cursor.</summary>
		Custom,
		/// <summary>The standard arrow.</summary>
		Arrow,
		/// <summary>North-south resize arrows.</summary>
		VerticalResize,
		/// <summary>West-east resize arrows.</summary>
		HorizontalResize,
		/// <summary>North-east to south-west resize arrows.</summary>
		DiagonalResizeNESW,
		/// <summary>North-west to south-east resize arrows.</summary>
		DiagonalResizeNWSE,
		/// <summary>Four-way move arrows.</summary>
		Move,
		/// <summary>Crosshair.</summary>
		Crosshair,
		/// <summary>Pointing hand.</summary>
		Hand,
		/// <summary>Wait (hourglass).</summary>
		Wait,
		/// <summary>Text I-beam.</summary>
		TextSelect,
		/// <summary>Help (arrow with question mark).</summary>
		Help,

		/// <summary>Same as <see cref="DiagonalResizeNESW"/>.</summary>
		NorthEastSouthwestResize = DiagonalResizeNESW,
		/// <summary>Same as <see cref="DiagonalResizeNWSE"/>.</summary>
		NorthWestSouthEastResize = DiagonalResizeNWSE,
		/// <summary>Same as <see cref="Hand"/>.</summary>
		HandPointer = Hand,
		/// <summary>Same as <see cref="Wait"/>.</summary>
		HourGlass = Wait,
		/// <summary>Same as <see cref="TextSelect"/>.</summary>
		Text = TextSelect,
	}
}
