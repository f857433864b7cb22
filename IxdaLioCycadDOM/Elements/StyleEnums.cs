namespace IxdaLio.CycadDOM
{
	using System.Drawing.Drawing2D;

	/// <summary>
	/// The vertical alignment of text in its rectangle.
	/// </summary>
	public enum VerticalAlignment
	{
		Top = 0,
		Middle = 1,
		Bottom = 2,
		Near = Top, Default = Top, Baseline = Bottom,
		Center = Middle, Centered = Middle
	}

	/// <summary>
	/// How a shape is filled.
	/// </summary>
	public enum FillType
	{
		NoFill = 0,
		Color = 1,
		Hatched = 2,
		Image = 3,
		Gradient = 4
	}

	/// <summary>
	/// The direction of a gradient fill.
	/// </summary>
	public enum GradientType
	{
		/// <summary>No gradient chosen (a modifier's "mixed" value).</summary>
		Invalid = -1,
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		DiagonalUp = 3,
		DiagonalDown = 4,
		CascadedHorizontal = 5,
		CascadedVertical = 6,
		Rectangle = 7,
		LeftToRight = Horizontal,
		TopToBottom = Vertical,
		TopLeftToBottomRight = DiagonalUp,
		TopRightToBottomLeft = DiagonalDown,
		LeftToCenterToRight = CascadedHorizontal,
		TopToCenterToBottom = CascadedVertical
	}

	/// <summary>
	/// Hatch patterns of a hatched fill (FillProperties.HatchType is a GDI+ HatchStyle).
	/// </summary>
	public static class HatchType
	{
		/// <summary>No hatch: a hatched fill draws nothing.</summary>
		public const HatchStyle None = (HatchStyle)(-1);
		public const HatchStyle Vertical = HatchStyle.Vertical;
		public const HatchStyle Horizontal = HatchStyle.Horizontal;
		public const HatchStyle Cross = HatchStyle.Cross;
		public const HatchStyle ForwardDiagonal = HatchStyle.ForwardDiagonal;
		public const HatchStyle BackwardDiagonal = HatchStyle.BackwardDiagonal;
		public const HatchStyle DiagonalCross = HatchStyle.DiagonalCross;
		public const HatchStyle ChequeredHorizontal = HatchStyle.SmallCheckerBoard;
	}

	/// <summary>
	/// How an image fill covers a shape (FillProperties.ImageWrapMode is a GDI+ WrapMode).
	/// </summary>
	public static class ImageWrapMode
	{
		/// <summary>The image is stretched over the shape.</summary>
		public const WrapMode Stretch = (WrapMode)(-1);
		public const WrapMode Tile = WrapMode.Tile;
		public const WrapMode TileFlipX = WrapMode.TileFlipX;
		public const WrapMode TileFlipY = WrapMode.TileFlipY;
		public const WrapMode TileFlipXY = WrapMode.TileFlipXY;
		public const WrapMode Clamp = WrapMode.Clamp;
	}

	/// <summary>
	/// Line joins (OutlineProperties.JoinStyle is a GDI+ LineJoin).
	/// </summary>
	public static class LineJoinStyle
	{
		public const LineJoin Miter = LineJoin.Miter;
		public const LineJoin Bevel = LineJoin.Bevel;
		public const LineJoin Round = LineJoin.Round;
	}

	/// <summary>
	/// The shape of a line end.
	/// </summary>
	public enum LineCapStyle
	{
		Flat = 0,
		ArrowFilled = 1,
		Arrow = 2,
		Round = 3,
		Square = 4,
		Diamond = 5,
		Custom = 6
	}

	/// <summary>
	/// The size of a line end, relative to the line weight.
	/// </summary>
	public enum LineCapSize
	{
		XSmall = 0,
		Small = 1,
		Normal = 2,
		SlightlyLarger = 3,
		Medium = 4,
		TwiceLarger = 5,
		Large = 6,
		ThreeTimesLarger = 7,
		FourTimesLarger = 8,
		XLarge = 9
	}
}
