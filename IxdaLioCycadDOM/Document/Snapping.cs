namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// What points snap to. The low eight bits are the targets of moves (guides, dynamic
	/// guides, grid lines, ruler ticks, element centres, edges and corners, the page edge);
	/// the others are element points and glue or merge behaviour.
	/// </summary>
	[Flags]
	public enum SnappingOptions
	{
		/// <summary>Nothing.</summary>
		None = 0,
		/// <summary>The static guides of the page.</summary>
		GuidePoints = 0x1,
		/// <summary>Same as <see cref="GuidePoints"/>.</summary>
		StaticGuides = GuidePoints,
		/// <summary>Same as <see cref="GuidePoints"/>.</summary>
		Guide = GuidePoints,
		/// <summary>The dynamic guides (lines through element edges and centres).</summary>
		DynamicGuidePoints = 0x2,
		/// <summary>Same as <see cref="DynamicGuidePoints"/>.</summary>
		DynamicGuides = DynamicGuidePoints,
		/// <summary>Same as <see cref="DynamicGuidePoints"/>.</summary>
		AutoGuide = DynamicGuidePoints,
		/// <summary>The grid lines of the page.</summary>
		PageLines = 0x4,
		/// <summary>The ruler ticks.</summary>
		RulerTicks = 0x8,
		/// <summary>Element centres.</summary>
		ElementCenter = 0x10,
		/// <summary>Element edges.</summary>
		ElementBoundary = 0x20,
		/// <summary>Same as <see cref="ElementBoundary"/>.</summary>
		EdgeOfElement = ElementBoundary,
		/// <summary>Element corners.</summary>
		ElementVertices = 0x40,
		/// <summary>The edge of the page.</summary>
		PageEdge = 0x80,
		/// <summary>Same as <see cref="PageEdge"/>.</summary>
		EdgeOfPage = PageEdge,
		/// <summary>Element outlines.</summary>
		Outlines = 0x100,
		/// <summary>Control points of elements.</summary>
		ControlPoints = 0x200,
		/// <summary>Plug points of elements.</summary>
		PlugPoints = 0x400,
		/// <summary>Connection points of elements.</summary>
		BasicConnectionPoints = 0x800,
		/// <summary>Same as <see cref="BasicConnectionPoints"/>.</summary>
		ConnectionPoints = BasicConnectionPoints,
		/// <summary>Virtual glue to connection points while drawing.</summary>
		SnapToConnectionPoint = 0x1000,
		/// <summary>Virtual merge with plug points while drawing.</summary>
		SnapToMerge = 0x2000,
		/// <summary>Gluing plug points to element connection points.</summary>
		GlueToElementConnectors = 0x4000,
		/// <summary>Gluing connection points to element plug points.</summary>
		GlueToElementPlugs = 0x8000,
		/// <summary>Glue points are not looked for.</summary>
		IgnoreGluePoints = 0x10000,
		/// <summary>Merge points are not looked for.</summary>
		IgnoreMergePoints = 0x20000,
		/// <summary>Plug points are not looked for.</summary>
		IgnorePlugPoints = 0x40000,
		/// <summary>Connection points are not looked for.</summary>
		IgnoreConnectionPoints = 0x80000,
		/// <summary>Every target that belongs to an element.</summary>
		SnapToElements = ElementCenter | ElementBoundary | ElementVertices | Outlines | ControlPoints | PlugPoints | BasicConnectionPoints,
		/// <summary>Element edges, corners and centres and the page edge.</summary>
		EdgesAndPoints = ElementCenter | ElementBoundary | ElementVertices | PageEdge,
		/// <summary>Every option.</summary>
		All = 0xFFFFF
	}

	/// <summary>
	/// The kinds of points that snap while moving or editing; <see cref="Page.SnappingPoints"/>
	/// gives the options each kind snaps to.
	/// </summary>
	public enum SnappingPointType
	{
		/// <summary>A control point.</summary>
		Control,
		/// <summary>Any other element point.</summary>
		Custom,
		/// <summary>A plug point.</summary>
		Plug,
		/// <summary>A connection point.</summary>
		Connection,
		/// <summary>An end point of a line.</summary>
		Endpoint,
		/// <summary>The top left corner of the moved elements.</summary>
		EdgeOrCorner0,
		/// <summary>The centre of the moved elements.</summary>
		EdgeOrCenter,
		/// <summary>The bottom right corner of the moved elements.</summary>
		EdgeOrCorner1,
		/// <summary>The pin point of the moved element.</summary>
		PinCenter,
		/// <summary>The connection points of the moved elements.</summary>
		ConnectionCenter
	}

	/// <summary>
	/// The snapping distance of each option, in screen pixels.
	/// </summary>
	[Description("The snapping distance of each option, in screen pixels.")]
	public class SnappingStrength
	{
		private Hashtable strengths = new Hashtable();
		private int defaultStrength;

		/// <summary>
		/// Creates the table with the given distance for every option.
		/// </summary>
		public SnappingStrength(int defaultStrength)
		{
			this.defaultStrength = defaultStrength;
		}

		/// <summary>
		/// Gets or sets the distance of one option (a combination reads as its largest).
		/// </summary>
		public int this[SnappingOptions option]
		{
			get
			{
				if (this.strengths.ContainsKey(option))
					return (int)this.strengths[option];
				return this.GetMaxStrength(option);
			}
			set { this.strengths[option] = value; }
		}

		/// <summary>
		/// Gets the largest distance of the options in the combination (0 for none).
		/// </summary>
		public int GetMaxStrength(SnappingOptions options)
		{
			if (options == SnappingOptions.None)
				return 0;
			int max = 0;
			bool any = false;
			for (int bit = 1; bit <= (int)SnappingOptions.All; bit <<= 1)
			{
				if (((int)options & bit) == 0)
					continue;
				any = true;
				object value = this.strengths[(SnappingOptions)bit];
				int strength = value == null ? this.defaultStrength : (int)value;
				if (strength > max)
					max = strength;
			}
			return any ? max : 0;
		}
	}

	/// <summary>
	/// The options each kind of point snaps to.
	/// </summary>
	[Description("The options each kind of point snaps to.")]
	public class SnappingPoints
	{
		private Hashtable options = new Hashtable();

		/// <summary>
		/// Creates the table: element points snap to everything, the corners and centre of moved
		/// elements to the move targets.
		/// </summary>
		public SnappingPoints()
		{
			SnappingOptions moveTargets = (SnappingOptions)0xff;
			this.options[SnappingPointType.Control] = SnappingOptions.All;
			this.options[SnappingPointType.Custom] = SnappingOptions.All;
			this.options[SnappingPointType.Plug] = SnappingOptions.All;
			this.options[SnappingPointType.Connection] = SnappingOptions.All;
			this.options[SnappingPointType.Endpoint] = moveTargets;
			this.options[SnappingPointType.EdgeOrCorner0] = moveTargets;
			this.options[SnappingPointType.EdgeOrCenter] = moveTargets;
			this.options[SnappingPointType.EdgeOrCorner1] = moveTargets;
			this.options[SnappingPointType.PinCenter] = moveTargets;
			this.options[SnappingPointType.ConnectionCenter] = moveTargets;
		}

		/// <summary>
		/// Gets or sets the options a kind of point snaps to.
		/// </summary>
		public SnappingOptions this[SnappingPointType type]
		{
			get
			{
				object value = this.options[type];
				return value == null ? SnappingOptions.None : (SnappingOptions)value;
			}
			set { this.options[type] = value; }
		}
	}
}
