namespace IxdaLio.CycadDOM
{
	using System;

	/// <summary>
	/// What an element allows. The element libraries use several names for the same capability.
	/// </summary>
	[Flags]
	public enum ElementCapabilities : long
	{
		None = 0,
		Move = 0x1,
		Resize = 0x2,
		Rotate = 0x4,
		Flip = 0x8,
		Copy = 0x10,
		Cut = 0x20,
		Delete = 0x40,
		Connect = 0x80,
		ControlPoints = 0x100,
		EditText = 0x200,
		Snap = 0x400,
		Style = 0x1000,
		Name = 0x2000,
		Tag = 0x4000,
		Hyperlink = 0x8000,
		Layer = 0x10000,
		Lock = 0x20000,
		Undo = 0x40000,
		Serialize = 0x80000,
		Highlight = 0x100000,
		Help = 0x200000,
		DragDrop = 0x400000,
		Custom1 = 0x800000,
		Custom2 = 0x1000000,
		/// <summary>Everything an element normally allows.</summary>
		All = Move | Resize | Rotate | Flip | Copy | Cut | Delete | Connect | ControlPoints | EditText | Snap |
			Style | Name | Tag | Hyperlink | Layer | Lock | Undo | Serialize | Highlight | Help | DragDrop,

		CanMove = Move, Moveable = Move, Positioning = Move, FixedAscendOrDescend = Move, CanBounce = Move,
		CanResize = Resize, Resizable = Resize, Resizing = Resize, CanSquash = Resize,
		CanRotate = Rotate, Rotatable = Rotate, Rotation = Rotate, RotateOrthogonally = Rotate,
		Flippable = Flip, Mirror = Flip, Mirroring = Flip, FlipOrthogonally = Flip, CanSwapAndFlip = Flip,
		CanCopy = Copy, Clonable = Copy, Duplication = Copy,
		CanCut = Cut, CutPaste = Cut,
		CanDelete = Delete, Deletable = Delete,
		Connectable = Connect, HasConnectionPoints = Connect, LogicallyConnectable = Connect, Connecting = Connect,
		Linkage = Connect, ConnectableToBeyondBoundaryConnectionPoint = Connect, CanConnectToAnything = Connect,
		DoubleClickToEditText = EditText, DoubleClickToEditPlaceholderGraphics = EditText,
		CanSnap = Snap,
		Styleable = Style, OutlineProperties = Style, CanOutlineColor = Style, CanOutlineWeight = Style,
		CanLineStyle = Style, CanBackgroundColor = Style,
		HasName = Name, HasUniqueName = Name,
		CanGenerateTags = Tag, UserTaggable = Tag, WebTaggable = Tag,
		Locking = Lock,
		Serializable = Serialize, Exportable = Serialize,
		ElementHighlighting = Highlight, HighlightProduct = Highlight
	}

	/// <summary>
	/// What the page viewer shows of an element (in its normal and its selected state).
	/// </summary>
	[Flags]
	public enum ShowElementAttributes
	{
		None = 0,
		Outline = 0x1,
		PinPoint = 0x2,
		PlugPoints = 0x4,
		ConnectionPoints = 0x8,
		ControlPoints = 0x10,
		ResizeHandles = 0x20,
		RotationPoints = 0x40,
		Glue = 0x80,
		Text = 0x100,
		ContextMenu = 0x200,
		GeneralProperties = 0x400,
		Rotation = 0x800,
		Mirroring = 0x1000,
		RigidSelection = 0x2000,
		OutlineProperties = 0x4000,
		TextProperties = 0x8000,
		BackProperties = 0x10000,
		TextSelection = 0x20000,
		DoubleClickDialog = 0x40000,
		Fill = 0x80000,
		Stroke = 0x100000,
		StrokeColor = 0x200000,
		TextAlignment = 0x400000,
		TextBack = 0x800000,
		TextFont = 0x1000000,
		TextFore = 0x2000000,
		/// <summary>What a selected element shows by default.</summary>
		DefaultSelected = Outline | PinPoint | PlugPoints | ConnectionPoints | ControlPoints | ResizeHandles |
			RotationPoints | Glue | Text | ContextMenu | GeneralProperties
	}

	/// <summary>
	/// What an element protects against the user.
	/// </summary>
	[Flags]
	public enum Protection
	{
		None = 0,
		/// <summary>It cannot be deleted.</summary>
		Undeletable = 0x1,
		/// <summary>It cannot be moved.</summary>
		Movable = 0x2,
		/// <summary>It cannot be resized.</summary>
		Sizable = 0x4,
		/// <summary>It cannot be rotated.</summary>
		RotationProtection = 0x8,
		/// <summary>Its connections cannot change.</summary>
		Connections = 0x10,
		/// <summary>It is shown in full whatever the layer.</summary>
		ShowFull = 0x20,
		MOVE = Movable,
		SizePositionProtection = Movable | Sizable,
		Locked = Undeletable | Movable | Sizable | RotationProtection | Connections
	}

	/// <summary>
	/// The kind of element, for hit testing and export.
	/// </summary>
	public enum ElementShapeType
	{
		Shape = 0,
		Connector = 1,
		Line = 2,
		EndPoint = 3,
		Text = 4,
		Image = 5,
		Group = 6,
		Point = 7
	}

	/// <summary>
	/// The element kinds compared with Element.ShapeType.
	/// </summary>
	public static class ShapeType
	{
		public const ElementShapeType Shape = ElementShapeType.Shape;
		public const ElementShapeType Connector = ElementShapeType.Connector;
		public const ElementShapeType Line = ElementShapeType.Line;
		public const ElementShapeType EndPoint = ElementShapeType.EndPoint;
		public const ElementShapeType Text = ElementShapeType.Text;
		public const ElementShapeType Image = ElementShapeType.Image;
		public const ElementShapeType Group = ElementShapeType.Group;
	}

	/// <summary>
	/// Where a context menu was asked for: in an object browser, or in the viewer (the page,
	/// its drawing area and interactive editing are one context there).
	/// </summary>
	public enum ContextMenuContext
	{
		Object = 0,
		Page = 1,
		DiagramArea = Page,
		Interactive = Page
	}

	/// <summary>
	/// Which way elements are flipped.
	/// </summary>
	[Flags]
	public enum ElementFlip
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = Horizontal | Vertical
	}

	/// <summary>
	/// Which size of elements is made equal.
	/// </summary>
	[Flags]
	public enum ElementSize
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = Horizontal | Vertical
	}

	/// <summary>
	/// Which way elements may move.
	/// </summary>
	[Flags]
	public enum ElementMove
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = Horizontal | Vertical
	}
}
