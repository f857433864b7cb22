namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The drawing surface a render engine draws on. Every coordinate, size and line weight given
	/// to its members is in <see cref="UnitType"/>, before <see cref="Transform"/>,
	/// <see cref="Origin"/> and <see cref="ZoomLevel"/> are applied. Outlines are drawn with
	/// <see cref="OutlineProperties"/>, fills with <see cref="FillProperties"/> and text with
	/// <see cref="TextProperties"/>; <see cref="SetStyle"/> sets all three from a style.
	/// </summary>
	public interface IRenderGraphics
	{
		#region Properties

		/// <summary>Gets the horizontal resolution of the device, in dots per inch.</summary>
		float DpiX { get; }

		/// <summary>Gets the vertical resolution of the device, in dots per inch.</summary>
		float DpiY { get; }

		/// <summary>Gets or sets the area drawn on (page coordinates in <see cref="UnitType"/>): every drawing call adds its extent.</summary>
		RectangleF DrawnArea { get; set; }

		/// <summary>Gets or sets how the interior of closed curves and polygons is filled.</summary>
		FillMode FillMode { get; set; }

		/// <summary>Gets or sets the fill used by the Fill members.</summary>
		FillProperties FillProperties { get; set; }

		/// <summary>Gets or sets the layer filter whose colours replace the style colours (null for none).</summary>
		LayerFilter Filter { get; set; }

		/// <summary>Gets the GDI+ graphics drawn on.</summary>
		Graphics Graphics { get; }

		/// <summary>Gets or sets the opacity, from 0 (invisible) to 1 (opaque), applied to every colour.</summary>
		float Opacity { get; set; }

		/// <summary>Gets or sets the point, in <see cref="UnitType"/>, drawn at the top-left corner of the device.</summary>
		PointF Origin { get; set; }

		/// <summary>Gets or sets the outline used by the Draw members.</summary>
		OutlineProperties OutlineProperties { get; set; }

		/// <summary>Gets or sets the area, in <see cref="UnitType"/>, that drawing is clipped to.</summary>
		RectangleF RenderArea { get; set; }

		/// <summary>Gets or sets whether the shadow colours and the shadow offset are used.</summary>
		bool RenderShadow { get; set; }

		/// <summary>Gets or sets the offset, in <see cref="UnitType"/>, of shadows drawn while <see cref="RenderShadow"/> is set.</summary>
		SizeF ShadowOffset { get; set; }

		/// <summary>Gets or sets the text settings used by the string members.</summary>
		TextProperties TextProperties { get; set; }

		/// <summary>Gets (as a copy) or sets the transform applied to all drawing; null is the identity.</summary>
		Matrix Transform { get; set; }

		/// <summary>Gets or sets the unit of every coordinate given to this graphics.</summary>
		MeasurementUnitType UnitType { get; set; }

		/// <summary>Gets or sets the zoom in percent (100 is the original size).</summary>
		double ZoomLevel { get; set; }

		#endregion

		#region Methods

		/// <summary>Creates a graphics of the same settings that draws on the given image.</summary>
		IRenderGraphics CloneFromImage(Image image);

		/// <summary>Draws an elliptic arc of the ellipse bounded by the rectangle; angles in degrees, clockwise from the x axis.</summary>
		void DrawArc(RectangleF rect, float startAngle, float sweepAngle);

		/// <summary>Draws a cubic Bezier curve.</summary>
		void DrawBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4);

		/// <summary>Draws connected cubic Bezier curves (1 + 3n points).</summary>
		void DrawBeziers(PointF[] points);

		/// <summary>Draws a closed cardinal spline.</summary>
		void DrawClosedCurve(PointF[] points, float tension);

		/// <summary>Draws an open cardinal spline.</summary>
		void DrawCurve(PointF[] points, float tension);

		/// <summary>Draws the outline of the ellipse bounded by the rectangle.</summary>
		void DrawEllipse(RectangleF rect);

		/// <summary>Draws an image stretched to the rectangle.</summary>
		void DrawImage(Image image, RectangleF destRect, bool highQualityInterpolation);

		/// <summary>Draws an image stretched to the rectangle at the given opacity (0 to 1).</summary>
		void DrawImage(Image image, RectangleF destRect, bool highQualityInterpolation, float opacity);

		/// <summary>Draws a line.</summary>
		void DrawLine(PointF pt1, PointF pt2);

		/// <summary>Draws a polyline (two points or more).</summary>
		void DrawLines(PointF[] points);

		/// <summary>Draws the outline of a path.</summary>
		void DrawPath(GraphicsPath path);

		/// <summary>Draws the outline of a pie.</summary>
		void DrawPie(RectangleF rect, float startAngle, float sweepAngle);

		/// <summary>Draws the outline of a polygon.</summary>
		void DrawPolygon(PointF[] points);

		/// <summary>Draws the outline of a rectangle.</summary>
		void DrawRectangle(RectangleF rect);

		/// <summary>Draws a single-line text stretched to fill the rectangle.</summary>
		void DrawScaledString(string text, RectangleF layoutRect);

		/// <summary>Draws a text in the rectangle, aligned and wrapped as <see cref="TextProperties"/> say.</summary>
		void DrawString(string text, RectangleF layoutRect);

		/// <summary>Draws an image at its own physical size, whatever the zoom.</summary>
		void DrawUnscaledImage(Image image, PointF destLocation);

		/// <summary>Draws an image at its own physical size at the given opacity (0 to 1).</summary>
		void DrawUnscaledImage(Image image, PointF destLocation, float opacity);

		/// <summary>Fills a closed cardinal spline.</summary>
		void FillClosedCurve(PointF[] points, float tension);

		/// <summary>Fills the ellipse bounded by the rectangle.</summary>
		void FillEllipse(RectangleF rect);

		/// <summary>Fills the interior of a path.</summary>
		void FillPath(GraphicsPath path);

		/// <summary>Fills a pie.</summary>
		void FillPie(RectangleF rect, float startAngle, float sweepAngle);

		/// <summary>Fills a polygon.</summary>
		void FillPolygon(PointF[] points);

		/// <summary>Fills a rectangle.</summary>
		void FillRectangle(RectangleF rect);

		/// <summary>Gets whether the point lies in <see cref="RenderArea"/>.</summary>
		bool IsVisible(PointF point);

		/// <summary>Gets whether the rectangle overlaps <see cref="RenderArea"/>.</summary>
		bool IsVisible(RectangleF rect);

		/// <summary>Measures a single-line text in <see cref="UnitType"/>.</summary>
		SizeF MeasureString(string text);

		/// <summary>Measures a text wrapped at the given width, in <see cref="UnitType"/>.</summary>
		SizeF MeasureString(string text, float maxWidth);

		/// <summary>Puts back the settings kept by <see cref="SaveState"/>.</summary>
		void RestoreState(IRenderGraphicsState state);

		/// <summary>Keeps the current settings (transform, origin, zoom, area, shadow, opacity, styles) to put back later.</summary>
		IRenderGraphicsState SaveState();

		/// <summary>Sets the fill, outline and text properties from a style (its shared style when it has one).</summary>
		void SetStyle(Style style);

		#endregion
	}
}
