namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A chain of cubic Bezier curves, each beginning where the previous one ends. The points are
	/// kept in GDI+ order: the start point, then the two control points and the end point of each
	/// curve.
	/// </summary>
	[Serializable]
	public class BezierCurves : PointListPrimitive
	{
		private List<BezierCurvesSharedPointType> sharedPointTypes = new List<BezierCurvesSharedPointType>();

		/// <summary>
		/// Creates the chain of its first curve.
		/// </summary>
		public BezierCurves(BezierCurve firstCurve)
		{
			if (firstCurve == null)
			{
				throw new ArgumentNullException("firstCurve");
			}
			this.Points.Add(firstCurve.StartPoint);
			this.Points.Add(firstCurve.ControlPoint1);
			this.Points.Add(firstCurve.ControlPoint2);
			this.Points.Add(firstCurve.EndPoint);
		}

		/// <summary>
		/// How the curve ending at the shared point with the next one (index counted from 0) meets it.
		/// </summary>
		public BezierCurvesSharedPointType GetSharedPointType(int index)
		{
			return this.sharedPointTypes[index];
		}

		/// <summary>
		/// Appends a curve from the current end point to a new end point, with its two control
		/// points, and records how it meets the curve before it.
		/// </summary>
		public void AddToTail(Point2D endPoint, Point2D controlPoint1, Point2D controlPoint2, BezierCurvesSharedPointType sharedPointType)
		{
			this.Points.Add(controlPoint1);
			this.Points.Add(controlPoint2);
			this.Points.Add(endPoint);
			this.sharedPointTypes.Add(sharedPointType);
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			path.AddBeziers(GeometryMath.ToPointFs(this.Points, unitType));
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			graphics.DrawBeziers(GeometryMath.ToPointFs(this.Points, graphics.UnitType));
		}

		/// <summary>
		/// A copy with its own points and joints.
		/// </summary>
		public override object Clone()
		{
			BezierCurves clone = (BezierCurves)base.Clone();
			clone.sharedPointTypes = new List<BezierCurvesSharedPointType>(this.sharedPointTypes);
			return clone;
		}
	}
}
