/*
 * Draws an element point's marker: it sets a style with the given outline and fill colours,
 * converts the rectangle to the graphics' unit, then fills and outlines the chosen shape, with the
 * graphics state saved first and restored afterwards even when drawing throws.
 */
namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// Draws the marker of an element point.
	/// </summary>
	internal static class ElementPointMarker
	{
		/// <summary>
		/// Draws a marker of the shape filling the rectangle.
		/// </summary>
		public static void Draw(IRenderEngine engine, Rectangle2D rect, ElementPointShapeType shape, Color fill, Color outline)
		{
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				using (Style style = new Style())
				{
					style.OutlineProperties.Color = outline;
					style.OutlineProperties.Weight = LineWeight.Empty;
					style.FillProperties.Type = FillType.Color;
					style.FillProperties.Color = fill;
					graphics.SetStyle(style);

					// Converted to the graphics' own unit so the PointF vertices below match what
					// the graphics draws in.
					RectangleF r = rect.ToRectangleF(graphics.UnitType);
					PointF c = new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f);
					switch (shape)
					{
						case ElementPointShapeType.Circle:
							graphics.FillEllipse(r);
							graphics.DrawEllipse(r);
							break;
						case ElementPointShapeType.Diamond:
							// The vertices are the edge midpoints; for r = (0, 0, 10, 10) they are
							// (5, 0), (10, 5), (5, 10), (0, 5).
							PointF[] diamond = new PointF[] { new PointF(c.X, r.Top), new PointF(r.Right, c.Y), new PointF(c.X, r.Bottom), new PointF(r.Left, c.Y) };
							graphics.FillPolygon(diamond);
							graphics.DrawPolygon(diamond);
							break;
						case ElementPointShapeType.Triangle:
							PointF[] triangle = new PointF[] { new PointF(c.X, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
							graphics.FillPolygon(triangle);
							graphics.DrawPolygon(triangle);
							break;
						// Only lines are drawn, so the fill colour has no effect on a cross.
						case ElementPointShapeType.Cross:
							graphics.DrawLine(new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom));
							graphics.DrawLine(new PointF(r.Left, r.Bottom), new PointF(r.Right, r.Top));
							break;
						// Any shape not listed above is drawn as a filled, outlined square.
						default:
							graphics.FillRectangle(r);
							graphics.DrawRectangle(r);
							break;
					}
				}
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}
	}
}
