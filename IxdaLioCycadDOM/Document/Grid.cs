namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// How the lines of a page grid are spaced.
	/// </summary>
	public enum GridSpacingStyle
	{
		/// <summary>Only the grid lines at the interval.</summary>
		Automatic,
		/// <summary>Each interval is split into a fixed number of parts by lighter lines.</summary>
		FixedGridLineSubdivisions
	}

	/// <summary>
	/// The grid lines of a page in one direction: lines at a round world interval that stays
	/// readable at the zoom level, optionally subdivided.
	/// </summary>
	[Description("The grid lines of a page in one direction.")]
	public class Grid
	{
		#region Private Data Members

		/// <summary>Smallest distance of two grid lines on screen, in pixels.</summary>
		private const double MinimalLinePixels = 40d;

		private MeasurementUnitType unitType;
		private GridSpacingStyle spacingStyle;
		private int fixedGridLineSubdivisionCount;
		private OutlineProperties outlineProperties;
		private OutlineProperties subdivisionOutlineProperties;
		private RenderVisibility renderVisibility;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a grid in the given unit.
		/// </summary>
		public Grid(MeasurementUnitType unitType)
		{
			this.unitType = unitType;
			this.spacingStyle = GridSpacingStyle.Automatic;
			this.outlineProperties = new OutlineProperties();
			this.outlineProperties.Color = Color.FromArgb(96, Color.SteelBlue);
			this.subdivisionOutlineProperties = new OutlineProperties();
			this.subdivisionOutlineProperties.Color = Color.FromArgb(40, Color.SteelBlue);
			this.renderVisibility = new RenderVisibility(true);
			this.renderVisibility["Printer"] = false;
			this.renderVisibility["Image"] = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the unit of the grid interval.
		/// </summary>
		[Description("The unit of the grid interval.")]
		public MeasurementUnitType UnitType
		{
			get { return this.unitType; }
			set { this.unitType = value; }
		}

		/// <summary>
		/// Gets or sets how the lines are spaced.
		/// </summary>
		[Description("How the lines are spaced.")]
		public GridSpacingStyle SpacingStyle
		{
			get { return this.spacingStyle; }
			set { this.spacingStyle = value; }
		}

		/// <summary>
		/// Gets or sets the number of lighter lines inside one interval
		/// (<see cref="GridSpacingStyle.FixedGridLineSubdivisions"/>).
		/// </summary>
		[Description("The number of lighter lines inside one interval.")]
		public int FixedGridLineSubdivisionCount
		{
			get { return this.fixedGridLineSubdivisionCount; }
			set { this.fixedGridLineSubdivisionCount = value < 0 ? 0 : value; }
		}

		/// <summary>
		/// Gets the pen of the grid lines.
		/// </summary>
		[Description("The pen of the grid lines.")]
		public OutlineProperties OutlineProperties
		{
			get { return this.outlineProperties; }
		}

		/// <summary>
		/// Gets the pen of the subdivision lines.
		/// </summary>
		[Description("The pen of the subdivision lines.")]
		public OutlineProperties SubdivisionOutlineProperties
		{
			get { return this.subdivisionOutlineProperties; }
		}

		/// <summary>
		/// Gets on which devices the grid is drawn.
		/// </summary>
		[Browsable(false)]
		public RenderVisibility RenderVisibility
		{
			get { return this.renderVisibility; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the distance of two grid lines in page units (in the grid unit): the smallest
		/// round world distance at least 40 pixels apart on screen at the zoom and page scale.
		/// </summary>
		public MeasurementUnit GetGridLineInterval(ZoomLevel zoomLevel, Scale scale)
		{
			return Ruler.GetRoundInterval(this.unitType, zoomLevel, scale, MinimalLinePixels);
		}

		#endregion
	}
}
