namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// Computations the primitives share: scaling of points, conversion of point lists, bounds and
	/// hit tests through a GDI+ path.
	/// </summary>
	internal static class GeometryMath
	{
		/// <summary>
		/// How close to an open shape a point counts as on it: half a screen pixel, in the unit.
		/// </summary>
		internal static float HitTolerance(MeasurementUnitType unitType)
		{
			return (float)UnitPixel.FromPixel(0.5, unitType).Value;
		}

		/// <summary>
		/// The point scaled by the factors about the center.
		/// </summary>
		internal static Point2D ScalePoint(Point2D point, float scaleX, float scaleY, Point2D center)
		{
			return new Point2D(center.X + (point.X - center.X) * scaleX, center.Y + (point.Y - center.Y) * scaleY);
		}

		/// <summary>
		/// The points as GDI+ points of numbers in the unit.
		/// </summary>
		internal static PointF[] ToPointFs(IList<Point2D> points, MeasurementUnitType unitType)
		{
			PointF[] result = new PointF[points.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = points[i].ToPointF(unitType);
			}
			return result;
		}

		/// <summary>
		/// The smallest rectangle holding the points, in the unit of the first (Empty for none).
		/// </summary>
		internal static Rectangle2D BoundsOf(IList<Point2D> points)
		{
			if (points.Count == 0)
			{
				return Rectangle2D.Empty;
			}
			MeasurementUnitType unitType = points[0].GetUnitType();
			PointF[] values = ToPointFs(points, unitType);
			float left = values[0].X, top = values[0].Y, right = values[0].X, bottom = values[0].Y;
			foreach (PointF value in values)
			{
				left = Math.Min(left, value.X);
				top = Math.Min(top, value.Y);
				right = Math.Max(right, value.X);
				bottom = Math.Max(bottom, value.Y);
			}
			return Rectangle2D.FromLTRB(new MeasurementUnit(left, unitType), new MeasurementUnit(top, unitType), new MeasurementUnit(right, unitType), new MeasurementUnit(bottom, unitType));
		}

		/// <summary>
		/// The bounds of a GDI+ path whose numbers are in the unit.
		/// </summary>
		internal static Rectangle2D BoundsOf(GraphicsPath path, MeasurementUnitType unitType)
		{
			if (path.PointCount == 0)
			{
				return Rectangle2D.Empty;
			}
			// Curves are flattened first, so their bounds do not reach out to the control points.
			path.Flatten();
			return new Rectangle2D(path.GetBounds(), unitType);
		}

		/// <summary>
		/// True when the point lies in the interior of the path (numbers in the unit).
		/// </summary>
		internal static bool PathContains(GraphicsPath path, Point2D point, MeasurementUnitType unitType)
		{
			return (path.PointCount > 0) && path.IsVisible(point.ToPointF(unitType));
		}

		/// <summary>
		/// True when the point lies on the outline of the path (numbers in the unit), within
		/// the hit tolerance.
		/// </summary>
		internal static bool PathOutlineContains(GraphicsPath path, Point2D point, MeasurementUnitType unitType)
		{
			if (path.PointCount == 0)
			{
				return false;
			}
			using (Pen pen = new Pen(Color.Black, 2 * HitTolerance(unitType)))
			{
				return path.IsOutlineVisible(point.ToPointF(unitType), pen);
			}
		}

		/// <summary>
		/// The distance of a point from the segment a-b, in numbers of the unit.
		/// </summary>
		internal static double DistanceToSegment(PointF point, PointF a, PointF b)
		{
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			double lengthSquared = dx * dx + dy * dy;
			double t = (lengthSquared == 0.0) ? 0.0 : ((point.X - a.X) * dx + (point.Y - a.Y) * dy) / lengthSquared;
			t = Math.Max(0.0, Math.Min(1.0, t));
			double px = a.X + t * dx - point.X;
			double py = a.Y + t * dy - point.Y;
			return Math.Sqrt(px * px + py * py);
		}

		/// <summary>
		/// True when a GDI+ rectangle has an area to draw an arc or ellipse in.
		/// </summary>
		internal static bool HasArea(RectangleF rect)
		{
			return (rect.Width != 0) && (rect.Height != 0);
		}

		/// <summary>
		/// The rectangle with a positive width and height.
		/// </summary>
		internal static RectangleF Normalize(RectangleF rect)
		{
			return RectangleF.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom), Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));
		}
	}
}
