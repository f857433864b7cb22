namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A shape of model coordinates that can draw itself: rectangle, line, arc, polyspline,
	/// curve, ellipse, polygon, text. RenderOutline and RenderFill convert the shape into the unit
	/// of the graphics and draw it with the graphics' current outline or fill.
	/// </summary>
	public interface IGeometryPrimitive : ICloneable
	{
		/// <summary>
		/// The smallest rectangle that holds the shape.
		/// </summary>
		Rectangle2D Bounds
		{
			get;
		}

		/// <summary>
		/// True when the point lies in the shape (in its interior for closed shapes, on it for
		/// open ones).
		/// </summary>
		bool Contains(Point2D point);

		/// <summary>
		/// Fills the interior of the shape.
		/// </summary>
		void RenderFill(IRenderGraphics graphics);

		/// <summary>
		/// Draws the outline of the shape.
		/// </summary>
		void RenderOutline(IRenderGraphics graphics);

		/// <summary>
		/// Scales the shape by the factors about a fixed point.
		/// </summary>
		void Scale(float scaleX, float scaleY, Point2D center);

		/// <summary>
		/// Moves the shape.
		/// </summary>
		void Offset(Size2D offset);
	}

	/// <summary>
	/// A shape that is a path from a start point to an end point (line, arc); a Polyspline is a
	/// chain of them.
	/// </summary>
	public interface IGeometry1DPrimitive : IGeometryPrimitive
	{
		/// <summary>
		/// Where the path begins.
		/// </summary>
		Point2D StartPoint
		{
			get;
		}

		/// <summary>
		/// Where the path ends.
		/// </summary>
		Point2D EndPoint
		{
			get;
		}

		/// <summary>
		/// Adds the path to a GDI+ path, in numbers of the given unit.
		/// </summary>
		void AddToPath(GraphicsPath path, MeasurementUnitType unitType);
	}
}
