namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A closed figure of straight edges through its points.
	/// </summary>
	[Serializable]
	public class Polygon : PointListPrimitive
	{
		/// <summary>
		/// Adds a corner after the last one.
		/// </summary>
		public void Add(Point2D point)
		{
			this.Points.Add(point);
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			if (this.Count > 1)
			{
				path.AddPolygon(GeometryMath.ToPointFs(this.Points, unitType));
			}
		}

		public override void RenderFill(IRenderGraphics graphics)
		{
			if (this.Count > 2)
			{
				graphics.FillPolygon(GeometryMath.ToPointFs(this.Points, graphics.UnitType));
			}
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			if (this.Count > 1)
			{
				graphics.DrawPolygon(GeometryMath.ToPointFs(this.Points, graphics.UnitType));
			}
		}
	}
}
