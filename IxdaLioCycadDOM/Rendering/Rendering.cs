namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// Drawing helpers for elements: each draws a model shape or text (in measurement units) on
	/// the engine's graphics, with the graphics' current outline, fill and text properties,
	/// converted to the graphics' unit. They can be called as Rendering.DrawLine(engine, ...) or
	/// as engine.DrawLine(...).
	/// </summary>
	public static class Rendering
	{
		#region Geometry Primitives

		/// <summary>
		/// Draws the outline of a geometry primitive (line, arc, polyspline, rectangle, curve, ...).
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="primitive">The primitive to draw.</param>
		public static void DrawGeometryPrimitive(this IRenderEngine engine, IGeometryPrimitive primitive)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			if (primitive == null)
			{
				throw new ArgumentNullException("primitive");
			}

			primitive.RenderOutline(graphics);
		}

		/// <summary>
		/// Fills the interior of a geometry primitive (polyspline, rectangle, arc as a pie, ...).
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="primitive">The primitive to fill.</param>
		public static void FillGeometryPrimitive(this IRenderEngine engine, IGeometryPrimitive primitive)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			if (primitive == null)
			{
				throw new ArgumentNullException("primitive");
			}

			primitive.RenderFill(graphics);
		}

		#endregion

		#region Lines and Shapes

		/// <summary>
		/// Draws an elliptic arc of the ellipse bounded by the rectangle.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="rect">The bounds of the ellipse.</param>
		/// <param name="startAngle">Start angle, in degrees clockwise from the x axis.</param>
		/// <param name="sweepAngle">Sweep angle, in degrees clockwise from the start angle.</param>
		public static void DrawArc(this IRenderEngine engine, Rectangle2D rect, float startAngle, float sweepAngle)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			graphics.DrawArc(rect.ToRectangleF(graphics.UnitType), startAngle, sweepAngle);
		}

		/// <summary>
		/// Draws the outline of the ellipse bounded by the rectangle.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="rect">The bounds of the ellipse.</param>
		public static void DrawEllipse(this IRenderEngine engine, Rectangle2D rect)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			graphics.DrawEllipse(rect.ToRectangleF(graphics.UnitType));
		}

		/// <summary>
		/// Draws a line between two points.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="pt1">The start of the line.</param>
		/// <param name="pt2">The end of the line.</param>
		public static void DrawLine(this IRenderEngine engine, Point2D pt1, Point2D pt2)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			MeasurementUnitType unitType = graphics.UnitType;
			graphics.DrawLine(pt1.ToPointF(unitType), pt2.ToPointF(unitType));
		}

		/// <summary>
		/// Draws the outline of a rectangle.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="rect">The rectangle.</param>
		public static void DrawRectangle(this IRenderEngine engine, Rectangle2D rect)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			graphics.DrawRectangle(rect.ToRectangleF(graphics.UnitType));
		}

		/// <summary>
		/// Fills a rectangle.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="rect">The rectangle.</param>
		public static void FillRectangle(this IRenderEngine engine, Rectangle2D rect)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			graphics.FillRectangle(rect.ToRectangleF(graphics.UnitType));
		}

		#endregion

		#region Text

		/// <summary>
		/// Draws a text in a rectangle, aligned, wrapped and with margins as the graphics' text
		/// properties say.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="text">The text.</param>
		/// <param name="layoutRect">The rectangle to draw the text in.</param>
		public static void DrawString(this IRenderEngine engine, string text, Rectangle2D layoutRect)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			graphics.DrawString(text, layoutRect.ToRectangleF(graphics.UnitType));
		}

		/// <summary>
		/// Draws a single-line text stretched so that it fills the rectangle.
		/// </summary>
		/// <param name="engine">The engine to draw with.</param>
		/// <param name="text">The text.</param>
		/// <param name="layoutRect">The rectangle the text fills.</param>
		public static void DrawScaledString(this IRenderEngine engine, string text, Rectangle2D layoutRect)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			graphics.DrawScaledString(text, layoutRect.ToRectangleF(graphics.UnitType));
		}

		/// <summary>
		/// Measures a single-line text in the graphics' current font.
		/// </summary>
		/// <param name="engine">The engine to measure with.</param>
		/// <param name="text">The text.</param>
		/// <returns>The size of the text, in the graphics' unit (empty for no text).</returns>
		public static Size2D MeasureString(this IRenderEngine engine, string text)
		{
			IRenderGraphics graphics = GetGraphics(engine);
			if (string.IsNullOrEmpty(text))
			{
				return new Size2D(SizeF.Empty, graphics.UnitType);
			}

			return new Size2D(graphics.MeasureString(text), graphics.UnitType);
		}

		#endregion

		#region Helpers

		private static IRenderGraphics GetGraphics(IRenderEngine engine)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			return engine.Graphics;
		}

		#endregion
	}
}
