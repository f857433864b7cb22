/*
 * Ellipse derives its bounds, GDI+ path, hit test, fill and outline from one bounding rectangle.
 * Each step converts that rectangle into numbers of a unit and normalizes it, so a rectangle given
 * right to left or bottom to top still works. When the width or height is zero, each step draws
 * nothing and contains nothing.
 */
namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The ellipse that fills a rectangle.
	/// </summary>
	[Serializable]
	public class Ellipse : GeometryPrimitive
	{
		private Rectangle2D boundingRectangle;

		/// <summary>
		/// Creates the ellipse that fills the rectangle.
		/// </summary>
		public Ellipse(Rectangle2D boundingRectangle)
		{
			this.boundingRectangle = boundingRectangle;
		}

		[Description("The rectangle the ellipse fills.")]
		public Rectangle2D BoundingRectangle
		{
			get { return this.boundingRectangle; }
			set { this.boundingRectangle = value; }
		}

		protected override MeasurementUnitType UnitType
		{
			get { return this.boundingRectangle.GetUnitType(); }
		}

		public override Rectangle2D Bounds
		{
			get { return Rectangle2D.NormalizeRectangle(this.boundingRectangle); }
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			// Normalizing first means a rectangle with negative width or height gives the same
			// ellipse as its mirrored positive form.
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType));
			if (GeometryMath.HasArea(rect))
			{
				path.AddEllipse(rect);
			}
		}

		/// <summary>
		/// True when the point lies in the ellipse or on it.
		/// </summary>
		public override bool Contains(Point2D point)
		{
			MeasurementUnitType unitType = this.UnitType;
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType));
			// This check comes before the divisions below, so a zero half-width or half-height
			// never divides by zero.
			if (!GeometryMath.HasArea(rect))
			{
				return false;
			}
			PointF p = point.ToPointF(unitType);
			// Both offsets are scaled by the half-axes, so the ellipse becomes the unit circle;
			// with rect 0,0,4,2 and point (3,1), dx = (3-0-2)/2 = 0.5 and dy = 0, giving 0.25,
			// which is inside.
			double dx = (p.X - rect.X - rect.Width / 2.0) / (rect.Width / 2.0);
			double dy = (p.Y - rect.Y - rect.Height / 2.0) / (rect.Height / 2.0);
			// Points on the rim give exactly 1 and count as contained; point (4,1) above gives dx
			// = 1.
			return dx * dx + dy * dy <= 1.0;
		}

		public override void RenderFill(IRenderGraphics graphics)
		{
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(graphics.UnitType));
			if (GeometryMath.HasArea(rect))
			{
				graphics.FillEllipse(rect);
			}
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(graphics.UnitType));
			if (GeometryMath.HasArea(rect))
			{
				graphics.DrawEllipse(rect);
			}
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			// The ellipse is defined by its rectangle alone, so scaling and moving act only on it.
			this.boundingRectangle.Scale(scaleX, scaleY, center);
		}

		public override void Offset(Size2D offset)
		{
			this.boundingRectangle.Offset(offset);
		}
	}
}
