namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// Where an element point sits on its owner. The nine anchor positions put the point on the
	/// owner's bounding rectangle (before the owner's rotation), and the point's Offset is added to
	/// the anchor. The other names are the ones the element libraries use for the same anchors;
	/// the free positions (Custom, None, ...) take the top-left corner as anchor, or the location
	/// the owner gives through GetElementPointLocationCallback.
	/// </summary>
	public enum ElementPointPositionType
	{
		/// <summary>No anchor: the owner places the point, or top-left plus offset.</summary>
		None = 0,
		/// <summary>Top-left corner.</summary>
		TopLeft = 1,
		/// <summary>Middle of the top edge.</summary>
		TopCenter = 2,
		/// <summary>Top-right corner.</summary>
		TopRight = 3,
		/// <summary>Middle of the left edge.</summary>
		MiddleLeft = 4,
		/// <summary>Centre of the rectangle.</summary>
		Center = 5,
		/// <summary>Middle of the right edge.</summary>
		MiddleRight = 6,
		/// <summary>Bottom-left corner.</summary>
		BottomLeft = 7,
		/// <summary>Middle of the bottom edge.</summary>
		BottomCenter = 8,
		/// <summary>Bottom-right corner.</summary>
		BottomRight = 9,
		/// <summary>Placed by the owner (callback), or top-left plus offset.</summary>
		Custom = 10,
		/// <summary>The offset is the distance from the top-left corner.</summary>
		Absolute = 11,
		/// <summary>The offset is a distance from the top-left corner.</summary>
		Relative = 12,

		// Names used for the same anchors.
		Left = MiddleLeft, LEFT = MiddleLeft, West = MiddleLeft, WestSide = MiddleLeft, LeftCenter = MiddleLeft,
		LeftMiddle = MiddleLeft, CenterLeft = MiddleLeft, Left_Middle = MiddleLeft, CentreLeft = MiddleLeft,
		LeftSideMiddle = MiddleLeft, ConnectionPointW = MiddleLeft,
		Right = MiddleRight, RIGHT = MiddleRight, East = MiddleRight, RightCenter = MiddleRight, RightMiddle = MiddleRight,
		CenterRight = MiddleRight, Right_Middle = MiddleRight, CentreRight = MiddleRight, RightSideMiddle = MiddleRight,
		EastMiddle = MiddleRight, MiddleRightCenter = MiddleRight,
		Top = TopCenter, TOP = TopCenter, North = TopCenter, NorthSide = TopCenter, CenterTop = TopCenter,
		TopMiddle = TopCenter, MiddleTop = TopCenter, Upper_Middle = TopCenter, ConnectionPointN = TopCenter,
		Bottom = BottomCenter, BOTTOM = BottomCenter, South = BottomCenter, CenterBottom = BottomCenter,
		MiddleBottom = BottomCenter, BottomMiddle = BottomCenter, Lowest_Centre = BottomCenter, Lowest_Middle = BottomCenter,
		SouthMiddle = BottomCenter, AtBottom = BottomCenter, BoundingRectangleBottom = BottomCenter, MiddleDown0 = BottomCenter,
		NorthWest = TopLeft, LeftTop = TopLeft, UpperLeft = TopLeft, TopLeftCorner = TopLeft, ConnectionPointNW = TopLeft,
		NorthEast = TopRight, RightTop = TopRight, Right_Upper = TopRight,
		SouthWest = BottomLeft, Southwest = BottomLeft, LeftBottom = BottomLeft, BOTTOMLEFT = BottomLeft, BottomLeftCorner = BottomLeft,
		SouthEast = BottomRight, RightBottom = BottomRight, LowerRight = BottomRight, ConnectionPointSE = BottomRight,
		Middle = Center, MiddleCenter = Center, CenterCenter = Center, Centre = Center, Centroid = Center,
		BoundingCenter = Center, ConnectionPointCenter = Center, Hub = Center, Interior = Center, CenterControl = Center,

		// Names used for points the owner places itself.
		Default = None, Undefined = None, Undetermined = None, Hidden = None,
		User = Custom, UserPoint = Custom, Free = Custom, Any = Custom, Anywhere = Custom, Other = Custom,
		Floating = Custom, Independent = Custom, DefinedByElement = Custom, DecoratorIndependentCallback = Custom,
		CustomMove = Custom, Custom5 = Custom, Custom12 = Custom, ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED = Custom,
		ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED_LEFT = Custom, Automatic = Custom, EquipmentTag = Custom,
		EquipmentTagControlPoint = Custom, PTag = Custom, Text = Custom, StreamPin = Custom, HeatTransfer = Custom,
		PinPoint = Custom, Rotation = Custom, Slot = Custom, PointInDrawing = Custom, OriginLocator = Custom,
		Normalized = Custom, CenterOutside = Custom,
		ELEMENTPOINTPOSITIONTYPE_FIXED = Absolute, Constant = Absolute, Offset = Absolute, OutsideOffset = Absolute,
		ElementOffset = Absolute, StartFlangeOffset = Absolute, FromLeft = Absolute,
		AbsoluteToBoundingRectangle = Absolute, DiagramAbsolute_WRTBoundingRectangle = Absolute,
		RelativeToEleTopLeftCorner = Relative, RelativeToBoundingRectangleAndAlignmentLine = Relative,
		Relative2 = Relative, Relative9 = Relative, Relative10 = Relative,
		// The ends of a tank's jacket lines and the middle under its coil (OverflowTank's offsets).
		Relative11 = BottomLeft, Relative12 = BottomCenter, Relative13 = BottomRight,

		/// <summary>The offset is the distance from the top-right corner.</summary>
		FromRight = 13,
		/// <summary>The offset is the distance from the top-right corner.</summary>
		DiagramAbsolute_WRTBoundingRectangleRight = FromRight,
		/// <summary>The offset is the distance from the bottom-left corner.</summary>
		RelativeToEleBottomLeftCorner = 14
	}
}
