namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// How the zoom of a page view follows the size of the view.
	/// </summary>
	public enum PageZoomOption
	{
		/// <summary>The zoom level is fixed.</summary>
		None = 0,
		/// <summary>Same as <see cref="None"/>.</summary>
		Off = 0,
		/// <summary>Same as <see cref="None"/>.</summary>
		FixedLevel = 0,
		/// <summary>The whole page fits into the view.</summary>
		WholePage = 1,
		/// <summary>Same as <see cref="WholePage"/>.</summary>
		EntirePage = 1,
		/// <summary>The page width fits into the view.</summary>
		PageWidth = 2
	}

	/// <summary>
	/// The view on a page, in unzoomed page units: the render size (the size of the viewing
	/// area at 100% zoom), the zoom level, the visible area of the page (<see cref="ViewRectangle"/>,
	/// its size is the render size at the zoom level) and the scrollable area
	/// (<see cref="PadAreaRectangle"/>, always holding the page and the visible area).
	/// </summary>
	[Description("The view on a page.")]
	public class PageView : ICloneable
	{
		#region Private Data Members

		private Page page;
		private ZoomLevel zoomLevel;
		private PageZoomOption zoomOption;
		private Size2D renderSize;
		private Rectangle2D viewRectangle;
		private Rectangle2D padAreaRectangle;

		#endregion

		#region Events

		/// <summary>
		/// Raised before ZoomLevel, ZoomOption, RenderSize, ViewRectangle or PadAreaRectangle change.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanging;

		/// <summary>
		/// Raised after ZoomLevel, ZoomOption, RenderSize, ViewRectangle or PadAreaRectangle changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the view of a page at 100% showing the page from its top left corner.
		/// </summary>
		public PageView(Page page)
		{
			this.page = page;
			this.zoomLevel = new ZoomLevel(ZoomLevel.OriginalSize);
			this.zoomOption = PageZoomOption.None;
			Rectangle2D display = page.DisplayRectangle;
			this.renderSize = display.Size;
			this.viewRectangle = display;
			this.padAreaRectangle = display;
		}

		private PageView(PageView source)
		{
			this.page = source.page;
			this.zoomLevel = new ZoomLevel(source.zoomLevel.Value);
			this.zoomOption = source.zoomOption;
			this.renderSize = source.renderSize;
			this.viewRectangle = Copy(source.viewRectangle);
			this.padAreaRectangle = Copy(source.padAreaRectangle);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the zoom level in percent.
		/// </summary>
		public ZoomLevel ZoomLevel
		{
			get { return this.zoomLevel; }
		}

		/// <summary>
		/// Gets how the zoom follows the view size.
		/// </summary>
		public PageZoomOption ZoomOption
		{
			get { return this.zoomOption; }
		}

		/// <summary>
		/// Gets the size of the viewing area in page units at 100% zoom.
		/// </summary>
		public Size2D RenderSize
		{
			get { return this.renderSize; }
		}

		/// <summary>
		/// Gets the visible area of the page (a copy).
		/// </summary>
		public Rectangle2D ViewRectangle
		{
			get { return Copy(this.viewRectangle); }
		}

		/// <summary>
		/// Gets the scrollable area (a copy).
		/// </summary>
		public Rectangle2D PadAreaRectangle
		{
			get { return Copy(this.padAreaRectangle); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the render size and the zoom option; WholePage and PageWidth fit the zoom to
		/// the page, None keeps the zoom.
		/// </summary>
		public void SetRenderSize(Size2D size, PageZoomOption option)
		{
			if (this.zoomOption != option)
			{
				this.OnPropertyChanging("ZoomOption");
				this.zoomOption = option;
				this.OnPropertyChanged("ZoomOption");
			}
			this.ApplyRenderSize(size);
			this.FitZoom();
		}

		/// <summary>
		/// Sets the render size. With <paramref name="keepZoomLevel"/> (or a fixed zoom) the
		/// zoom stays and the visible area grows or shrinks; otherwise the zoom is fitted to the
		/// page by the zoom option.
		/// </summary>
		public void SetRenderSize(Size2D size, bool keepZoomLevel)
		{
			this.ApplyRenderSize(size);
			if (!keepZoomLevel)
				this.FitZoom();
		}

		/// <summary>
		/// Sets the zoom level, keeping the given page point in the centre of the view.
		/// <paramref name="fixZoom"/> switches the zoom option off, so the zoom no longer follows
		/// the view size.
		/// </summary>
		public void SetZoomLevel(ZoomLevel zoomLevel, Point2D center, bool fixZoom)
		{
			if (zoomLevel == null)
				throw new ArgumentNullException("zoomLevel");
			if (fixZoom && this.zoomOption != PageZoomOption.None)
			{
				this.OnPropertyChanging("ZoomOption");
				this.zoomOption = PageZoomOption.None;
				this.OnPropertyChanged("ZoomOption");
			}
			this.ApplyZoomLevel(zoomLevel);
			Size2D viewSize = this.zoomLevel.ZoomedToOriginal(this.renderSize);
			Point2D location = new Point2D(center.X - viewSize.Width / 2d, center.Y - viewSize.Height / 2d);
			this.ApplyViewRectangle(new Rectangle2D(location, viewSize), true);
		}

		/// <summary>
		/// Moves the visible area to the given rectangle (its size is kept from the zoom).
		/// <paramref name="extendPadArea"/> grows the scrollable area to hold it.
		/// </summary>
		public void SetViewRectangle(Rectangle2D rectangle, bool extendPadArea)
		{
			Size2D viewSize = this.zoomLevel.ZoomedToOriginal(this.renderSize);
			this.ApplyViewRectangle(new Rectangle2D(rectangle.Location, viewSize), extendPadArea);
		}

		/// <summary>
		/// Makes the scrollable area the page area and the elements together with the visible
		/// area; a visible area larger than the page is centred on it.
		/// </summary>
		public void NormalizePadArea()
		{
			Rectangle2D bounds = this.page.CalculatePageBoundingRectangle();
			Rectangle2D view = Copy(this.viewRectangle);
			MeasurementUnit x = view.Left;
			MeasurementUnit y = view.Top;
			if (view.Width >= bounds.Width)
				x = bounds.Left + (bounds.Width - view.Width) / 2d;
			else if (view.Left < bounds.Left)
				x = bounds.Left;
			else if (view.Right > bounds.Right)
				x = bounds.Right - view.Width;
			if (view.Height >= bounds.Height)
				y = bounds.Top + (bounds.Height - view.Height) / 2d;
			else if (view.Top < bounds.Top)
				y = bounds.Top;
			else if (view.Bottom > bounds.Bottom)
				y = bounds.Bottom - view.Height;
			this.ApplyViewRectangle(new Rectangle2D(new Point2D(x, y), view.Size), false);
			this.ApplyPadArea(Rectangle2D.Union(bounds, this.viewRectangle));
		}

		/// <summary>
		/// Combines the area with the scrollable area (Replace: the area and the visible area
		/// become the scrollable area; Union: it is added; Intersect: it is cut to the area).
		/// </summary>
		internal void UpdatePadArea(Rectangle2D bounds, CombineMode combineMode)
		{
			Rectangle2D pad;
			switch (combineMode)
			{
				case CombineMode.Union:
					pad = Rectangle2D.Union(this.padAreaRectangle, bounds);
					break;
				case CombineMode.Intersect:
					pad = Rectangle2D.Intersect(this.padAreaRectangle, bounds);
					break;
				default:
					pad = bounds;
					break;
			}
			this.ApplyPadArea(Rectangle2D.Union(pad, this.viewRectangle));
		}

		/// <summary>
		/// Returns a copy holding the same values (it raises no events of this view).
		/// </summary>
		public object Clone()
		{
			return new PageView(this);
		}

		#endregion

		#region Helpers

		private void ApplyRenderSize(Size2D size)
		{
			if (!size.Equals(this.renderSize))
			{
				this.OnPropertyChanging("RenderSize");
				this.renderSize = size;
				this.OnPropertyChanged("RenderSize");
			}
			Size2D viewSize = this.zoomLevel.ZoomedToOriginal(this.renderSize);
			this.ApplyViewRectangle(new Rectangle2D(this.viewRectangle.Location, viewSize), true);
		}

		private void FitZoom()
		{
			if (this.zoomOption == PageZoomOption.None)
				return;
			Rectangle2D page = this.page.DisplayRectangle;
			if (page.Width.IsEmpty || page.Height.IsEmpty || this.renderSize.Width.IsEmpty || this.renderSize.Height.IsEmpty)
				return;
			double widthFactor = this.renderSize.Width / page.Width;
			double heightFactor = this.renderSize.Height / page.Height;
			double factor = this.zoomOption == PageZoomOption.PageWidth ? widthFactor : Math.Min(widthFactor, heightFactor);
			this.ApplyZoomLevel(new ZoomLevel(factor * 100d));
			Size2D viewSize = this.zoomLevel.ZoomedToOriginal(this.renderSize);
			MeasurementUnit x = page.Left + (page.Width - viewSize.Width) / 2d;
			MeasurementUnit y = this.zoomOption == PageZoomOption.PageWidth && viewSize.Height < page.Height
				? this.viewRectangle.Top
				: page.Top + (page.Height - viewSize.Height) / 2d;
			this.ApplyViewRectangle(new Rectangle2D(new Point2D(x, y), viewSize), true);
		}

		private void ApplyZoomLevel(ZoomLevel value)
		{
			if (value.Value != this.zoomLevel.Value)
			{
				this.OnPropertyChanging("ZoomLevel");
				this.zoomLevel = value;
				this.OnPropertyChanged("ZoomLevel");
			}
		}

		private void ApplyViewRectangle(Rectangle2D value, bool extendPadArea)
		{
			if (!value.Equals(this.viewRectangle))
			{
				this.OnPropertyChanging("ViewRectangle");
				this.viewRectangle = Copy(value);
				this.OnPropertyChanged("ViewRectangle");
			}
			if (extendPadArea)
				this.ApplyPadArea(Rectangle2D.Union(this.padAreaRectangle, this.viewRectangle));
		}

		private void ApplyPadArea(Rectangle2D value)
		{
			if (!value.Equals(this.padAreaRectangle))
			{
				this.OnPropertyChanging("PadAreaRectangle");
				this.padAreaRectangle = Copy(value);
				this.OnPropertyChanged("PadAreaRectangle");
			}
		}

		private static Rectangle2D Copy(Rectangle2D value)
		{
			return new Rectangle2D(value.Location, value.Size);
		}

		private void OnPropertyChanging(string propertyName)
		{
			if (this.PropertyChanging != null)
				this.PropertyChanging(this, new PropertyChangedEventArgs(propertyName));
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the zoom, zoom option and the visible area.
		/// </summary>
		internal void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.zoomLevel.Value);
			archive.Write((int)this.zoomOption);
			DomSerializationHelper.WritePoint2D(archive, this.viewRectangle.Location);
		}

		/// <summary>
		/// Reads what <see cref="Serialize"/> wrote.
		/// </summary>
		internal void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.zoomLevel = new ZoomLevel(archive.ReadDouble());
			this.zoomOption = (PageZoomOption)archive.ReadInt32();
			Point2D location = DomSerializationHelper.ReadPoint2D(archive);
			this.viewRectangle = new Rectangle2D(location, this.zoomLevel.ZoomedToOriginal(this.renderSize));
			this.padAreaRectangle = Rectangle2D.Union(this.page.DisplayRectangle, this.viewRectangle);
		}

		#endregion
	}
}
