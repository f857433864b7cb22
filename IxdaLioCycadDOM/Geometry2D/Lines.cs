namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// An open chain of straight lines through its points (a polyline).
	/// </summary>
	[Serializable]
	public class Lines : PointListPrimitive
	{
		protected override bool IsClosed
		{
			get { return false; }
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
				path.AddLines(GeometryMath.ToPointFs(this.Points, unitType));
			}
		}

		/// <summary>
		/// An open chain has no interior, so nothing is filled.
		/// </summary>
		public override void RenderFill(IRenderGraphics graphics)
		{
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			if (this.Count > 1)
			{
				graphics.DrawLines(GeometryMath.ToPointFs(this.Points, graphics.UnitType));
			}
		}
	}
}
