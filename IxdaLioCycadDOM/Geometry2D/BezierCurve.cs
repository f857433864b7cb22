namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A cubic Bezier curve from a start point to an end point, shaped by two control points.
	/// </summary>
	[Serializable]
	public class BezierCurve : PointListPrimitive
	{
		/// <summary>
		/// Creates the curve from start to end; it leaves the start towards the first control
		/// point and reaches the end coming from the second.
		/// </summary>
		public BezierCurve(Point2D startPoint, Point2D endPoint, Point2D controlPoint1, Point2D controlPoint2)
		{
			this.Points.Add(startPoint);
			this.Points.Add(controlPoint1);
			this.Points.Add(controlPoint2);
			this.Points.Add(endPoint);
		}

		[Description("Where the curve begins.")]
		public Point2D StartPoint
		{
			get { return this.Points[0]; }
		}

		[Description("The control point at the start.")]
		public Point2D ControlPoint1
		{
			get { return this.Points[1]; }
		}

		[Description("The control point at the end.")]
		public Point2D ControlPoint2
		{
			get { return this.Points[2]; }
		}

		[Description("Where the curve ends.")]
		public Point2D EndPoint
		{
			get { return this.Points[3]; }
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			path.AddBeziers(GeometryMath.ToPointFs(this.Points, unitType));
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			graphics.DrawBeziers(GeometryMath.ToPointFs(this.Points, graphics.UnitType));
		}
	}

	/// <summary>
	/// How two joined Bezier curves meet at their shared point when it is edited.
	/// </summary>
	public enum BezierCurvesSharedPointType
	{
		/// <summary>The control points on either side move freely (a corner is possible).</summary>
		None = 0,
		/// <summary>The control points on either side stay on one line (a smooth joint).</summary>
		Smooth = 1,
		/// <summary>The control points on either side stay on one line at equal distances.</summary>
		Symmetric = 2,
	}
}
