namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A smooth curve (cardinal spline) through its points; the tension sets how tightly it bends
	/// (0 gives straight lines, 0.5 the usual curve). Its fill is the closed curve.
	/// </summary>
	[Serializable]
	public class CardinalCurve : PointListPrimitive
	{
		private float tension;

		/// <summary>
		/// Creates an empty curve of the given tension.
		/// </summary>
		public CardinalCurve(float tension)
		{
			this.tension = tension;
		}

		[Description("How tightly the curve bends.")]
		public float Tension
		{
			get { return this.tension; }
			set { this.tension = value; }
		}

		/// <summary>
		/// Adds a point after the last one.
		/// </summary>
		public void Add(Point2D point)
		{
			this.Points.Add(point);
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			if (this.Count > 1)
			{
				path.AddCurve(GeometryMath.ToPointFs(this.Points, unitType), this.tension);
			}
		}

		public override void RenderFill(IRenderGraphics graphics)
		{
			if (this.Count > 2)
			{
				graphics.FillClosedCurve(GeometryMath.ToPointFs(this.Points, graphics.UnitType), this.tension);
			}
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			if (this.Count > 1)
			{
				graphics.DrawCurve(GeometryMath.ToPointFs(this.Points, graphics.UnitType), this.tension);
			}
		}
	}
}
