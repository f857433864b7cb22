namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The base of the shapes defined by a list of points (polygon, polyline, curves).
	/// </summary>
	[Serializable]
	public abstract class PointListPrimitive : GeometryPrimitive, IEnumerable<Point2D>
	{
		private List<Point2D> points = new List<Point2D>();

		/// <summary>
		/// The points of the shape, in order.
		/// </summary>
		protected List<Point2D> Points
		{
			get { return this.points; }
		}

		/// <summary>
		/// The number of points.
		/// </summary>
		public int Count
		{
			get { return this.points.Count; }
		}

		/// <summary>
		/// The point at the index.
		/// </summary>
		public Point2D this[int index]
		{
			get { return this.points[index]; }
			set { this.points[index] = value; }
		}

		protected override MeasurementUnitType UnitType
		{
			get { return (this.points.Count == 0) ? MeasurementUnitType.Inch : this.points[0].GetUnitType(); }
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			for (int i = 0; i < this.points.Count; i++)
			{
				this.points[i] = GeometryMath.ScalePoint(this.points[i], scaleX, scaleY, center);
			}
		}

		public override void Offset(Size2D offset)
		{
			for (int i = 0; i < this.points.Count; i++)
			{
				this.points[i] += offset;
			}
		}

		/// <summary>
		/// A copy with its own list of points.
		/// </summary>
		public override object Clone()
		{
			PointListPrimitive clone = (PointListPrimitive)base.Clone();
			clone.points = new List<Point2D>(this.points);
			return clone;
		}

		public IEnumerator<Point2D> GetEnumerator()
		{
			return this.points.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
