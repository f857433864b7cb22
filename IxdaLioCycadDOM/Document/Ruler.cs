namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A ruler along one edge of the page view: ticks and numbers in its unit (world values,
	/// counted from the page's origin corner) and hints that mark positions (the mouse, a
	/// dragged point).
	/// </summary>
	[Description("A ruler along one edge of the page view.")]
	public class Ruler : IDisposable
	{
		#region Private Data Members

		/// <summary>Smallest distance of two major ticks on screen, in pixels.</summary>
		private const double MinimalMajorTickPixels = 60d;

		/// <summary>Smallest distance of two minor ticks on screen, in pixels.</summary>
		private const double MinimalMinorTickPixels = 5d;

		private MeasurementUnitType unitType;
		private MeasurementUnit height;
		private RulerHintCollection rulerHints;
		private RenderVisibility renderVisibility;
		private OutlineProperties outlineProperties;
		private OutlineProperties rulerHintOutlineProperties;
		private FillProperties fillProperties;
		private TextProperties textProperties;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a ruler in the given unit.
		/// </summary>
		public Ruler(MeasurementUnitType unitType)
		{
			this.unitType = unitType;
			this.height = UnitPixel.FromPixel(18d, MeasurementUnitType.Point);
			this.rulerHints = new RulerHintCollection();
			this.renderVisibility = new RenderVisibility(true);
			this.renderVisibility["Printer"] = false;
			this.renderVisibility["WebImage"] = false;
			this.renderVisibility["Image"] = false;
			this.outlineProperties = new OutlineProperties();
			this.outlineProperties.Color = Color.DimGray;
			this.rulerHintOutlineProperties = new OutlineProperties();
			this.rulerHintOutlineProperties.Color = Color.Blue;
			this.fillProperties = new FillProperties();
			this.fillProperties.Color = SystemColors.Control;
			this.textProperties = new TextProperties();
			this.textProperties.Color = Color.Black;
			this.textProperties.Font = new Font(FontFamily.GenericSansSerif, 7f);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the unit the ruler counts in.
		/// </summary>
		[Description("The unit the ruler counts in.")]
		public MeasurementUnitType UnitType
		{
			get { return this.unitType; }
			set { this.unitType = value; }
		}

		/// <summary>
		/// Gets or sets the thickness of the ruler on screen.
		/// </summary>
		[Description("The thickness of the ruler on screen.")]
		public MeasurementUnit Height
		{
			get { return this.height; }
			set { this.height = value; }
		}

		/// <summary>
		/// Gets the position marks shown on the ruler (page units along the ruler).
		/// </summary>
		[Browsable(false)]
		public RulerHintCollection RulerHints
		{
			get { return this.rulerHints; }
		}

		/// <summary>
		/// Gets on which devices ("Screen", "Printer", ...) the ruler is drawn.
		/// </summary>
		[Browsable(false)]
		public RenderVisibility RenderVisibility
		{
			get { return this.renderVisibility; }
		}

		/// <summary>
		/// Gets the pen of the ticks and the border.
		/// </summary>
		[Description("The pen of the ticks and the border.")]
		public OutlineProperties OutlineProperties
		{
			get { return this.outlineProperties; }
		}

		/// <summary>
		/// Gets the pen of the ruler hints.
		/// </summary>
		[Description("The pen of the ruler hints.")]
		public OutlineProperties RulerHintOutlineProperties
		{
			get { return this.rulerHintOutlineProperties; }
		}

		/// <summary>
		/// Gets the fill of the ruler background.
		/// </summary>
		[Description("The fill of the ruler background.")]
		public FillProperties FillProperties
		{
			get { return this.fillProperties; }
		}

		/// <summary>
		/// Gets the text settings of the numbers.
		/// </summary>
		[Description("The text settings of the numbers.")]
		public TextProperties TextProperties
		{
			get { return this.textProperties; }
		}

		#endregion

		#region Tick intervals

		/// <summary>
		/// Returns the distance of two numbered ticks in page units (in the ruler unit): the
		/// smallest round world distance (1, 2 or 5 times a power of ten) that is at least 60
		/// pixels apart on screen at the given zoom and page scale.
		/// </summary>
		public MeasurementUnit GetMajorTickInterval(ZoomLevel zoomLevel, Scale scale)
		{
			return GetRoundInterval(this.unitType, zoomLevel, scale, MinimalMajorTickPixels);
		}

		/// <summary>
		/// Returns the distance of two small ticks in page units (in the ruler unit): the major
		/// interval divided by 10, 5 or 2, whichever stays at least 5 pixels apart on screen.
		/// </summary>
		public MeasurementUnit GetMinorTickInterval(ZoomLevel zoomLevel, Scale scale)
		{
			MeasurementUnit major = this.GetMajorTickInterval(zoomLevel, scale);
			double majorPixels = ToScreenPixels(major, zoomLevel);
			int[] divisions = { 10, 5, 2 };
			foreach (int division in divisions)
			{
				if (majorPixels / division >= MinimalMinorTickPixels)
					return new MeasurementUnit(major.Value / division, major.UnitType);
			}
			return major;
		}

		/// <summary>
		/// Returns the smallest round world distance in the unit whose page length is at least
		/// the given number of pixels on screen, as a page length in the unit.
		/// </summary>
		internal static MeasurementUnit GetRoundInterval(MeasurementUnitType unitType, ZoomLevel zoomLevel, Scale scale, double minimalPixels)
		{
			double scaleValue = scale == null || scale.Value <= 0d ? 1d : scale.Value;
			MeasurementUnit oneWorld = new MeasurementUnit(1d, unitType);
			double pixelsPerWorldUnit = ToScreenPixels(oneWorld, zoomLevel) * scaleValue;
			if (pixelsPerWorldUnit <= 0d || double.IsNaN(pixelsPerWorldUnit) || double.IsInfinity(pixelsPerWorldUnit))
				return new MeasurementUnit(scaleValue, unitType);
			double worldInterval = minimalPixels / pixelsPerWorldUnit;
			double power = Math.Pow(10d, Math.Floor(Math.Log10(worldInterval)));
			double round = power;
			foreach (double step in new double[] { 1d, 2d, 5d, 10d })
			{
				round = step * power;
				if (round >= worldInterval)
					break;
			}
			return new MeasurementUnit(round * scaleValue, unitType);
		}

		private static double ToScreenPixels(MeasurementUnit value, ZoomLevel zoomLevel)
		{
			double zoom = zoomLevel == null ? ZoomLevel.OriginalSize : zoomLevel.Value;
			return UnitPixel.ToPixel(value, UnitPixel.PrimaryOutputDeviceDpiX).Value * zoom / 100d;
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Draws the ruler into the given page area. <paramref name="origin"/> is the page
		/// position of the world zero along the ruler and <paramref name="reversed"/> whether
		/// values grow against the page axis.
		/// </summary>
		internal void Render(IRenderEngine engine, Rectangle2D rect, ZoomLevel zoomLevel, Scale scale, Orientation orientation, MeasurementUnit origin, bool reversed)
		{
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			Font labelFont = null;
			try
			{
				graphics.Transform = null;
				graphics.FillProperties = this.fillProperties;
				graphics.OutlineProperties = this.outlineProperties;
				engine.FillRectangle(rect);
				// The numbers keep their size on screen: the font shrinks as the zoom grows.
				double zoom = zoomLevel == null || zoomLevel.Value <= 0d ? ZoomLevel.OriginalSize : zoomLevel.Value;
				Font baseFont = this.textProperties.Font ?? TextProperties.DefaultFont;
				TextProperties labels = new TextProperties();
				labels.Color = this.textProperties.Color;
				labels.HorizontalAlignment = StringAlignment.Near;
				labels.VerticalAlignment = VerticalAlignment.Top;
				labelFont = new Font(baseFont.FontFamily, (float)(baseFont.SizeInPoints * 100d / zoom), baseFont.Style, GraphicsUnit.Point);
				labels.Font = labelFont;
				graphics.TextProperties = labels;

				MeasurementUnit major = this.GetMajorTickInterval(zoomLevel, scale);
				MeasurementUnit minor = this.GetMinorTickInterval(zoomLevel, scale);
				bool horizontal = orientation == Orientation.Horizontal;
				MeasurementUnit start = horizontal ? rect.Left : rect.Top;
				MeasurementUnit end = horizontal ? rect.Right : rect.Bottom;
				MeasurementUnit thickness = horizontal ? rect.Height : rect.Width;
				double minorValue = MeasurementUnit.ConvertValue(minor, this.unitType);
				double majorValue = MeasurementUnit.ConvertValue(major, this.unitType);
				double originValue = MeasurementUnit.ConvertValue(origin, this.unitType);
				double startValue = MeasurementUnit.ConvertValue(start, this.unitType);
				double endValue = MeasurementUnit.ConvertValue(end, this.unitType);
				double thicknessValue = MeasurementUnit.ConvertValue(thickness, this.unitType);
				if (minorValue <= 0d || majorValue <= 0d)
					return;

				double scaleValue = scale == null || scale.Value <= 0d ? 1d : scale.Value;
				long first = (long)Math.Floor((startValue - originValue) / minorValue);
				long last = (long)Math.Ceiling((endValue - originValue) / minorValue);
				int perMajor = Math.Max(1, (int)Math.Round(majorValue / minorValue));
				for (long i = first; i <= last && i - first < 100000; i++)
				{
					double position = originValue + i * minorValue;
					bool isMajor = i % perMajor == 0;
					bool isHalf = !isMajor && perMajor % 2 == 0 && i % (perMajor / 2) == 0;
					double length = thicknessValue * (isMajor ? 0.6d : (isHalf ? 0.4d : 0.25d));
					this.DrawTick(engine, rect, horizontal, position, length);
					if (isMajor)
					{
						double worldValue = (position - originValue) / scaleValue;
						if (reversed)
							worldValue = -worldValue;
						string text = Math.Round(worldValue, 6).ToString(CultureInfo.CurrentCulture);
						Rectangle2D textRect = horizontal
							? new Rectangle2D(new MeasurementUnit(position + thicknessValue * 0.1d, this.unitType), rect.Top, new MeasurementUnit(majorValue * 0.9d, this.unitType), new MeasurementUnit(thicknessValue * 0.5d, this.unitType))
							: new Rectangle2D(rect.Left, new MeasurementUnit(position + thicknessValue * 0.1d, this.unitType), new MeasurementUnit(thicknessValue, this.unitType), new MeasurementUnit(majorValue * 0.9d, this.unitType));
						engine.DrawString(text, textRect);
					}
				}
				engine.DrawRectangle(rect);
			}
			finally
			{
				graphics.RestoreState(state);
				if (labelFont != null)
					labelFont.Dispose();
			}
		}

		private void DrawTick(IRenderEngine engine, Rectangle2D rect, bool horizontal, double position, double length)
		{
			MeasurementUnit p = new MeasurementUnit(position, this.unitType);
			MeasurementUnit l = new MeasurementUnit(length, this.unitType);
			if (horizontal)
				engine.DrawLine(new Point2D(p, rect.Bottom), new Point2D(p, rect.Bottom - l));
			else
				engine.DrawLine(new Point2D(rect.Right, p), new Point2D(rect.Right - l, p));
		}

		/// <summary>
		/// Draws the ruler hints that fall into the ruler area, as lines across the ruler.
		/// </summary>
		public void RenderRulerHints(IRenderEngine engine, Rectangle2D rect, Scale scale, Orientation orientation)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (this.rulerHints.Count == 0)
				return;
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				graphics.Transform = null;
				graphics.OutlineProperties = this.rulerHintOutlineProperties;
				foreach (RulerHint hint in this.rulerHints)
				{
					MeasurementUnit location = hint.Location;
					if (orientation == Orientation.Horizontal)
					{
						if (location < rect.Left || location > rect.Right)
							continue;
						engine.DrawLine(new Point2D(location, rect.Top), new Point2D(location, rect.Bottom));
					}
					else
					{
						if (location < rect.Top || location > rect.Bottom)
							continue;
						engine.DrawLine(new Point2D(rect.Left, location), new Point2D(rect.Right, location));
					}
				}
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Releases the ruler's hints.
		/// </summary>
		public void Dispose()
		{
			this.rulerHints.Clear();
		}

		#endregion
	}

	/// <summary>
	/// A position mark on a ruler, in page units along the ruler.
	/// </summary>
	[Description("A position mark on a ruler.")]
	public class RulerHint
	{
		private MeasurementUnit location;

		/// <summary>
		/// Creates a mark at the given page position.
		/// </summary>
		public RulerHint(MeasurementUnit location)
		{
			this.location = location;
		}

		/// <summary>
		/// Gets or sets the page position of the mark along the ruler.
		/// </summary>
		[Description("The page position of the mark along the ruler.")]
		public MeasurementUnit Location
		{
			get { return this.location; }
			set { this.location = value; }
		}
	}

	/// <summary>
	/// The marks of a ruler.
	/// </summary>
	public class RulerHintCollection : CollectionBase
	{
		/// <summary>Gets the mark at the index.</summary>
		public RulerHint this[int index]
		{
			get { return (RulerHint)this.List[index]; }
		}

		/// <summary>Adds a mark.</summary>
		public void Add(RulerHint hint)
		{
			this.List.Add(hint);
		}

		/// <summary>Removes a mark.</summary>
		public void Remove(RulerHint hint)
		{
			if (this.List.Contains(hint))
				this.List.Remove(hint);
		}

		/// <summary>Gets whether the mark is on the ruler.</summary>
		public bool Contains(RulerHint hint)
		{
			return this.List.Contains(hint);
		}
	}

	/// <summary>
	/// On which devices something is drawn, by device name ("Screen", "Printer", "Image", ...).
	/// A device not set takes the default.
	/// </summary>
	public class RenderVisibility
	{
		private Hashtable devices = new Hashtable();
		private bool defaultVisibility;

		/// <summary>
		/// Creates the table with the visibility of devices not set.
		/// </summary>
		public RenderVisibility(bool defaultVisibility)
		{
			this.defaultVisibility = defaultVisibility;
		}

		/// <summary>
		/// Gets or sets whether it is drawn on the named device.
		/// </summary>
		public bool this[string deviceName]
		{
			get
			{
				if (deviceName == null || !this.devices.ContainsKey(deviceName))
					return this.defaultVisibility;
				return (bool)this.devices[deviceName];
			}
			set
			{
				if (deviceName != null)
					this.devices[deviceName] = value;
			}
		}
	}
}
