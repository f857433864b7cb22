namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// Maps shapes through an element's point transform.
	/// </summary>
	internal static class GeometryTransform
	{
		/// <summary>
		/// Returns the shape mapped through the point function. A rectangle becomes the rectangle
		/// around its mapped corners.
		/// </summary>
		public static IGeometryPrimitive Transform(IGeometryPrimitive primitive, Func<Point2D, Point2D> map)
		{
			Rectangle2D bounds = primitive.Bounds;
			Rectangle2D mapped = Custom2DElement.BoundsOf(new Point2D[]
			{
				map(new Point2D(bounds.Left, bounds.Top)),
				map(new Point2D(bounds.Right, bounds.Top)),
				map(new Point2D(bounds.Right, bounds.Bottom)),
				map(new Point2D(bounds.Left, bounds.Bottom))
			});
			if (primitive is Rectangle2D)
				return mapped;

			// Other shapes keep their form: moved and scaled onto the mapped bounds.
			IGeometryPrimitive copy = (IGeometryPrimitive)primitive.Clone();
			double width = bounds.Width.Value;
			double height = bounds.Height.Value;
			float scaleX = width == 0 ? 1f : (float)(mapped.Width / bounds.Width);
			float scaleY = height == 0 ? 1f : (float)(mapped.Height / bounds.Height);
			copy.Scale(scaleX, scaleY, bounds.Location);
			copy.Offset(mapped.Location - bounds.Location);
			return copy;
		}
	}
}
