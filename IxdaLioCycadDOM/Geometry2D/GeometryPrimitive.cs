namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The base of the shapes that are drawn through a GDI+ path: bounds, hit test, fill and
	/// outline all come from the path the shape builds in numbers of one unit.
	/// </summary>
	[Serializable]
	public abstract class GeometryPrimitive : IGeometryPrimitive
	{
		#region Properties

		/// <summary>
		/// The unit the shape computes in (the unit of its first point).
		/// </summary>
		protected abstract MeasurementUnitType UnitType
		{
			get;
		}

		/// <summary>
		/// True for shapes with an interior (a point inside counts as contained); open shapes
		/// contain only the points on their outline.
		/// </summary>
		protected virtual bool IsClosed
		{
			get { return true; }
		}

		/// <summary>
		/// The smallest rectangle that holds the shape.
		/// </summary>
		public virtual Rectangle2D Bounds
		{
			get
			{
				MeasurementUnitType unitType = this.UnitType;
				using (GraphicsPath path = this.CreatePath(unitType))
				{
					return GeometryMath.BoundsOf(path, unitType);
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the shape to a GDI+ path, in numbers of the given unit.
		/// </summary>
		protected abstract void BuildPath(GraphicsPath path, MeasurementUnitType unitType);

		/// <summary>
		/// A new GDI+ path of the shape in numbers of the given unit; the caller disposes it.
		/// </summary>
		public GraphicsPath CreatePath(MeasurementUnitType unitType)
		{
			GraphicsPath path = new GraphicsPath();
			this.BuildPath(path, unitType);
			return path;
		}

		public virtual bool Contains(Point2D point)
		{
			MeasurementUnitType unitType = this.UnitType;
			using (GraphicsPath path = this.CreatePath(unitType))
			{
				return this.IsClosed ? GeometryMath.PathContains(path, point, unitType) : GeometryMath.PathOutlineContains(path, point, unitType);
			}
		}

		public virtual void RenderFill(IRenderGraphics graphics)
		{
			using (GraphicsPath path = this.CreatePath(graphics.UnitType))
			{
				if (path.PointCount > 0)
				{
					graphics.FillPath(path);
				}
			}
		}

		public virtual void RenderOutline(IRenderGraphics graphics)
		{
			using (GraphicsPath path = this.CreatePath(graphics.UnitType))
			{
				if (path.PointCount > 0)
				{
					graphics.DrawPath(path);
				}
			}
		}

		public abstract void Scale(float scaleX, float scaleY, Point2D center);

		public abstract void Offset(Size2D offset);

		/// <summary>
		/// A copy of the shape that shares nothing with it.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
