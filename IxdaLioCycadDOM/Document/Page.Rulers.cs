namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	public partial class Page
	{
		#region Private Data Members

		private Ruler horizontalRuler;
		private Ruler verticalRuler;
		private Grid horizontalGrid;
		private Grid verticalGrid;
		private GuideCollection horizontalGuides;
		private GuideCollection verticalGuides;
		private DynamicGuideCollection horizontalDynamicGuides;
		private DynamicGuideCollection verticalDynamicGuides;
		private OutlineProperties guideOutlineProperties;
		private SnappingOptions snapTo;
		private SnappingStrength snappingStrength;
		private SnappingPoints snappingPoints;

		#endregion

		#region Initialization

		private void InitializeRulersAndGuides()
		{
			this.horizontalRuler = new Ruler(this.pageUnitType);
			this.verticalRuler = new Ruler(this.pageUnitType);
			this.horizontalGrid = new Grid(this.pageUnitType);
			this.verticalGrid = new Grid(this.pageUnitType);
			this.horizontalGuides = new GuideCollection(true);
			this.verticalGuides = new GuideCollection(false);
			this.horizontalDynamicGuides = new DynamicGuideCollection(this, true);
			this.verticalDynamicGuides = new DynamicGuideCollection(this, false);
			this.guideOutlineProperties = new OutlineProperties();
			this.guideOutlineProperties.Color = Color.DodgerBlue;
			this.snapTo = SnappingOptions.GuidePoints | SnappingOptions.DynamicGuidePoints | SnappingOptions.ElementCenter |
				SnappingOptions.ElementBoundary | SnappingOptions.ElementVertices | SnappingOptions.PageEdge |
				SnappingOptions.ControlPoints | SnappingOptions.PlugPoints | SnappingOptions.BasicConnectionPoints |
				SnappingOptions.SnapToConnectionPoint | SnappingOptions.SnapToMerge |
				SnappingOptions.GlueToElementConnectors | SnappingOptions.GlueToElementPlugs;
			this.snappingStrength = new SnappingStrength(8);
			this.snappingStrength[SnappingOptions.GlueToElementConnectors] = 10;
			this.snappingStrength[SnappingOptions.GlueToElementPlugs] = 10;
			this.snappingPoints = new SnappingPoints();
		}

		/// <summary>
		/// Makes the rulers and grids count in the page units.
		/// </summary>
		private void SetRulerUnits()
		{
			this.horizontalRuler.UnitType = this.pageUnitType;
			this.verticalRuler.UnitType = this.pageUnitType;
			this.horizontalGrid.UnitType = this.pageUnitType;
			this.verticalGrid.UnitType = this.pageUnitType;
		}

		/// <summary>
		/// Marks the dynamic guides for rebuilding (elements moved, came or went).
		/// </summary>
		internal void InvalidateDynamicGuides()
		{
			if (this.horizontalDynamicGuides != null)
			{
				this.horizontalDynamicGuides.Invalidate();
				this.verticalDynamicGuides.Invalidate();
			}
		}

		#endregion

		#region Properties

		/// <summary>Gets the ruler along the top of the view.</summary>
		[Browsable(false)]
		public Ruler HorizontalRuler
		{
			get { return this.horizontalRuler; }
		}

		/// <summary>Gets the ruler along the left of the view.</summary>
		[Browsable(false)]
		public Ruler VerticalRuler
		{
			get { return this.verticalRuler; }
		}

		/// <summary>Gets the grid whose lines stand along the x axis.</summary>
		[Browsable(false)]
		public Grid HorizontalGrid
		{
			get { return this.horizontalGrid; }
		}

		/// <summary>Gets the grid whose lines stand along the y axis.</summary>
		[Browsable(false)]
		public Grid VerticalGrid
		{
			get { return this.verticalGrid; }
		}

		/// <summary>Gets the guides standing at x positions.</summary>
		[Browsable(false)]
		public GuideCollection HorizontalGuides
		{
			get { return this.horizontalGuides; }
		}

		/// <summary>Gets the guides standing at y positions.</summary>
		[Browsable(false)]
		public GuideCollection VerticalGuides
		{
			get { return this.verticalGuides; }
		}

		/// <summary>Gets the dynamic guides through element x edges and centres.</summary>
		[Browsable(false)]
		public GuideCollection HorizontalDynamicGuides
		{
			get { return this.horizontalDynamicGuides; }
		}

		/// <summary>Gets the dynamic guides through element y edges and centres.</summary>
		[Browsable(false)]
		public GuideCollection VerticalDynamicGuides
		{
			get { return this.verticalDynamicGuides; }
		}

		/// <summary>Gets the pen of guide lines.</summary>
		[Browsable(false)]
		public OutlineProperties GuideOutlineProperties
		{
			get { return this.guideOutlineProperties; }
		}

		/// <summary>
		/// Gets or sets what points snap to on the page.
		/// </summary>
		[Category("Behavior")]
		[Description("What points snap to on the page.")]
		public SnappingOptions SnapTo
		{
			get { return this.snapTo; }
			set
			{
				if (this.snapTo != value)
				{
					this.RaisePropertyChangingEvent("SnapTo");
					this.snapTo = value;
					this.RaisePropertyChangedEvent("SnapTo");
				}
			}
		}

		/// <summary>Gets the snapping distance of each option, in screen pixels.</summary>
		[Browsable(false)]
		public SnappingStrength SnappingStrength
		{
			get { return this.snappingStrength; }
		}

		/// <summary>Gets the options each kind of point snaps to.</summary>
		[Browsable(false)]
		public SnappingPoints SnappingPoints
		{
			get { return this.snappingPoints; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the grid step in page units along one axis at the current zoom: the
		/// subdivided grid interval of the horizontal (x) or vertical (y) grid.
		/// </summary>
		public MeasurementUnit GetRulerGridUnit(Orientation orientation)
		{
			Grid grid = orientation == Orientation.Horizontal ? this.horizontalGrid : this.verticalGrid;
			MeasurementUnit interval = grid.GetGridLineInterval(this.ZoomLevel, this.pageSize.Scale);
			if (grid.SpacingStyle == GridSpacingStyle.FixedGridLineSubdivisions)
				interval = interval / (grid.FixedGridLineSubdivisionCount + 1);
			return interval;
		}

		/// <summary>
		/// Gets the page position of the world zero on an axis and whether values grow against
		/// the page axis there, from <see cref="CoordinateSystem"/>.
		/// </summary>
		private void GetAxisOrigin(bool horizontal, out MeasurementUnit origin, out bool reversed)
		{
			Size2D size = this.pageSize.DisplaySize.Size;
			if (horizontal)
			{
				reversed = this.coordinateSystem == CoordinateSystem2D.TopLeften || this.coordinateSystem == CoordinateSystem2D.BottomRighten;
				origin = reversed ? size.Width : new MeasurementUnit(0d, size.Width.UnitType);
			}
			else
			{
				reversed = this.coordinateSystem == CoordinateSystem2D.BottomLeften || this.coordinateSystem == CoordinateSystem2D.BottomRighten;
				origin = reversed ? size.Height : new MeasurementUnit(0d, size.Height.UnitType);
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the page shadow, the page area with its background and the page border.
		/// </summary>
		public void DrawBackground(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				graphics.Transform = null;
				Rectangle2D pageRect = this.DisplayRectangle;
				if (!this.shadowOffset.Width.IsEmpty || !this.shadowOffset.Height.IsEmpty)
				{
					Rectangle2D shadow = new Rectangle2D(new Point2D(pageRect.Left + this.shadowOffset.Width, pageRect.Top + this.shadowOffset.Height), pageRect.Size);
					FillProperties shadowFill = new FillProperties();
					shadowFill.Color = Color.FromArgb(128, Color.Gray);
					graphics.FillProperties = shadowFill;
					engine.FillRectangle(shadow);
				}
				this.background.Render(engine, pageRect);
				OutlineProperties border = new OutlineProperties();
				border.Color = Color.DimGray;
				graphics.OutlineProperties = border;
				engine.DrawRectangle(pageRect);
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}

		/// <summary>
		/// Draws the grid lines over the page area, if the grids are shown on the device.
		/// </summary>
		public void DrawGridlines(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				graphics.Transform = null;
				ZoomLevel zoom = new ZoomLevel(graphics.ZoomLevel);
				Rectangle2D area = this.DisplayRectangle;
				if (!graphics.RenderArea.IsEmpty)
				{
					Rectangle2D renderArea = new Rectangle2D(graphics.RenderArea, graphics.UnitType);
					area = Rectangle2D.Intersect(area, renderArea);
					if (area.IsEmpty)
						return;
				}
				if (this.horizontalGrid.RenderVisibility[engine.DeviceName])
					this.DrawGridLines(engine, this.horizontalGrid, zoom, area, true);
				if (this.verticalGrid.RenderVisibility[engine.DeviceName])
					this.DrawGridLines(engine, this.verticalGrid, zoom, area, false);
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}

		private void DrawGridLines(IRenderEngine engine, Grid grid, ZoomLevel zoom, Rectangle2D area, bool horizontal)
		{
			MeasurementUnit interval = grid.GetGridLineInterval(zoom, this.pageSize.Scale);
			int parts = grid.SpacingStyle == GridSpacingStyle.FixedGridLineSubdivisions ? grid.FixedGridLineSubdivisionCount + 1 : 1;
			MeasurementUnitType unit = interval.UnitType;
			double step = interval.Value / parts;
			if (step <= 0d)
				return;
			MeasurementUnit origin;
			bool reversed;
			this.GetAxisOrigin(horizontal, out origin, out reversed);
			double originValue = MeasurementUnit.ConvertValue(origin, unit);
			double start = MeasurementUnit.ConvertValue(horizontal ? area.Left : area.Top, unit);
			double end = MeasurementUnit.ConvertValue(horizontal ? area.Right : area.Bottom, unit);
			long first = (long)Math.Ceiling((start - originValue) / step);
			long last = (long)Math.Floor((end - originValue) / step);
			for (long i = first; i <= last && i - first < 100000; i++)
			{
				engine.Graphics.OutlineProperties = i % parts == 0 ? grid.OutlineProperties : grid.SubdivisionOutlineProperties;
				MeasurementUnit position = new MeasurementUnit(originValue + i * step, unit);
				if (horizontal)
					engine.DrawLine(new Point2D(position, area.Top), new Point2D(position, area.Bottom));
				else
					engine.DrawLine(new Point2D(area.Left, position), new Point2D(area.Right, position));
			}
		}

		/// <summary>
		/// Draws the static guides that are always visible, across the page view.
		/// </summary>
		public void DrawGuides(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				graphics.Transform = null;
				Rectangle2D area = graphics.RenderArea.IsEmpty ? this.CalculatePageBoundingRectangle() : new Rectangle2D(graphics.RenderArea, graphics.UnitType);
				OutlineProperties pen = new OutlineProperties();
				graphics.OutlineProperties = pen;
				foreach (Guide guide in this.horizontalGuides)
				{
					if (!guide.AlwaysVisible)
						continue;
					pen.Color = guide.Color;
					MeasurementUnit x = this.WorldToPage(guide.Location);
					engine.DrawLine(new Point2D(x, area.Top), new Point2D(x, area.Bottom));
				}
				foreach (Guide guide in this.verticalGuides)
				{
					if (!guide.AlwaysVisible)
						continue;
					pen.Color = guide.Color;
					MeasurementUnit y = this.WorldToPage(guide.Location);
					engine.DrawLine(new Point2D(area.Left, y), new Point2D(area.Right, y));
				}
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}

		/// <summary>
		/// Renders the visible elements bottom-most first and returns the selected elements
		/// among those drawn (the ones that may need selection marks).
		/// </summary>
		public SimpleElementCollection DrawContents(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			SimpleElementCollection drawn = new SimpleElementCollection();
			foreach (Element element in this.elements)
			{
				if (!element.IsVisible(engine))
					continue;
				element.Render(engine);
				drawn.Add(element);
			}
			SimpleElementCollection selected = new SimpleElementCollection();
			foreach (Element element in this.selectedElements)
			{
				Element top = element;
				while (top.Container is Element)
					top = (Element)top.Container;
				if (drawn.Contains(top) && !selected.Contains(element))
					selected.Add(element);
			}
			return selected;
		}

		/// <summary>
		/// Draws both rulers and their crossbar box along the render area of the engine.
		/// </summary>
		public void DrawRulers(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			Rectangle2D vertical = this.CalculateVerticalRulerArea(engine);
			Rectangle2D horizontal = this.CalculateHorizontalRulerArea(engine);
			Rectangle2D crossbar = this.CalculateRulersCrossbarBoxArea(engine);
			if (!vertical.IsEmpty)
				this.DrawVerticalRuler(engine, vertical, true);
			if (!horizontal.IsEmpty)
				this.DrawHorizontalRuler(engine, horizontal, true);
			if (!crossbar.IsEmpty)
				this.DrawRulersCrossbarBox(engine, crossbar);
		}

		/// <summary>
		/// Draws the horizontal ruler into the page area, with its hints when asked.
		/// </summary>
		public void DrawHorizontalRuler(IRenderEngine engine, Rectangle2D rect, bool renderHints)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			MeasurementUnit origin;
			bool reversed;
			this.GetAxisOrigin(true, out origin, out reversed);
			this.horizontalRuler.Render(engine, rect, new ZoomLevel(engine.Graphics.ZoomLevel), this.pageSize.Scale, Orientation.Horizontal, origin, reversed);
			if (renderHints)
				this.horizontalRuler.RenderRulerHints(engine, rect, this.pageSize.Scale, Orientation.Horizontal);
		}

		/// <summary>
		/// Draws the vertical ruler into the page area, with its hints when asked.
		/// </summary>
		public void DrawVerticalRuler(IRenderEngine engine, Rectangle2D rect, bool renderHints)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			MeasurementUnit origin;
			bool reversed;
			this.GetAxisOrigin(false, out origin, out reversed);
			this.verticalRuler.Render(engine, rect, new ZoomLevel(engine.Graphics.ZoomLevel), this.pageSize.Scale, Orientation.Vertical, origin, reversed);
			if (renderHints)
				this.verticalRuler.RenderRulerHints(engine, rect, this.pageSize.Scale, Orientation.Vertical);
		}

		/// <summary>
		/// Draws the box where the two rulers meet.
		/// </summary>
		public void DrawRulersCrossbarBox(IRenderEngine engine, Rectangle2D rect)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				graphics.Transform = null;
				graphics.FillProperties = this.horizontalRuler.FillProperties;
				graphics.OutlineProperties = this.horizontalRuler.OutlineProperties;
				engine.FillRectangle(rect);
				engine.DrawRectangle(rect);
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}

		/// <summary>
		/// Returns the page area of the horizontal ruler: a band along the top of the engine's
		/// render area, right of the vertical ruler (empty if the ruler is not drawn there).
		/// </summary>
		public Rectangle2D CalculateHorizontalRulerArea(IRenderEngine engine)
		{
			Rectangle2D view;
			Size2D thickness;
			if (!this.GetRulerFrame(engine, this.horizontalRuler, out view, out thickness))
				return Rectangle2D.Empty;
			MeasurementUnit left = this.verticalRuler.RenderVisibility[engine.DeviceName] ? thickness.Width : new MeasurementUnit(0d, view.Width.UnitType);
			return new Rectangle2D(new Point2D(view.Left + left, view.Top), new Size2D(view.Width - left, thickness.Height));
		}

		/// <summary>
		/// Returns the page area of the vertical ruler: a band along the left of the engine's
		/// render area, below the horizontal ruler (empty if the ruler is not drawn there).
		/// </summary>
		public Rectangle2D CalculateVerticalRulerArea(IRenderEngine engine)
		{
			Rectangle2D view;
			Size2D thickness;
			if (!this.GetRulerFrame(engine, this.verticalRuler, out view, out thickness))
				return Rectangle2D.Empty;
			MeasurementUnit top = this.horizontalRuler.RenderVisibility[engine.DeviceName] ? thickness.Height : new MeasurementUnit(0d, view.Height.UnitType);
			return new Rectangle2D(new Point2D(view.Left, view.Top + top), new Size2D(thickness.Width, view.Height - top));
		}

		/// <summary>
		/// Returns the page area where the two rulers meet (empty unless both are drawn).
		/// </summary>
		public Rectangle2D CalculateRulersCrossbarBoxArea(IRenderEngine engine)
		{
			Rectangle2D view;
			Size2D thickness;
			if (!this.GetRulerFrame(engine, this.horizontalRuler, out view, out thickness) ||
				!this.verticalRuler.RenderVisibility[engine.DeviceName])
				return Rectangle2D.Empty;
			return new Rectangle2D(view.Location, thickness);
		}

		private bool GetRulerFrame(IRenderEngine engine, Ruler ruler, out Rectangle2D view, out Size2D thickness)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			view = Rectangle2D.Empty;
			thickness = Size2D.Empty;
			if (!ruler.RenderVisibility[engine.DeviceName] || engine.Graphics.RenderArea.IsEmpty)
				return false;
			MeasurementUnitType unit = engine.Graphics.UnitType;
			view = new Rectangle2D(engine.Graphics.RenderArea, unit);
			ZoomLevel zoom = new ZoomLevel(engine.Graphics.ZoomLevel);
			thickness = zoom.ZoomedToOriginal(new Size2D(this.verticalRuler.Height, this.horizontalRuler.Height));
			return true;
		}

		#endregion

		#region Guide serialization

		private void SerializeGuides(StructuredSerializationArchive archive, GuideCollection guides)
		{
			archive.Write(guides.Count);
			foreach (Guide guide in guides)
			{
				archive.WriteObject(guide.Location);
				archive.Write(guide.Color);
				archive.Write(guide.AlwaysVisible);
			}
		}

		private void DeserializeGuides(StructuredDeserializationArchive archive, GuideCollection guides)
		{
			guides.Clear();
			int count = archive.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Guide guide = new Guide((MeasurementUnit)archive.ReadObject());
				guide.Color = archive.ReadColor();
				guide.AlwaysVisible = archive.ReadBoolean();
				guides.Add(guide);
			}
		}

		#endregion
	}
}
