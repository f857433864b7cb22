namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A part of the ellipse that fills a rectangle, as GDI+ draws it: it begins at StartAngle and
	/// sweeps SweepAngle degrees, both measured clockwise from the x axis. Its fill is the pie.
	/// </summary>
	[Serializable]
	public class Arc : GeometryPrimitive, IGeometry1DPrimitive
	{
		#region Fields

		private Rectangle2D boundingRectangle;
		private float startAngle;
		private float sweepAngle;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the arc of the ellipse in the rectangle from the start angle over the sweep
		/// angle (degrees).
		/// </summary>
		public Arc(Rectangle2D boundingRectangle, float startAngle, float sweepAngle)
		{
			this.boundingRectangle = boundingRectangle;
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		#endregion

		#region Properties

		[Description("The rectangle the whole ellipse fills.")]
		public Rectangle2D BoundingRectangle
		{
			get { return this.boundingRectangle; }
			set { this.boundingRectangle = value; }
		}

		[Description("Where the arc begins, in degrees clockwise from the x axis.")]
		public float StartAngle
		{
			get { return this.startAngle; }
			set { this.startAngle = value; }
		}

		[Description("How far the arc runs, in degrees clockwise.")]
		public float SweepAngle
		{
			get { return this.sweepAngle; }
			set { this.sweepAngle = value; }
		}

		[Browsable(false)]
		public Point2D StartPoint
		{
			get { return this.PointAt(this.startAngle); }
		}

		[Browsable(false)]
		public Point2D EndPoint
		{
			get { return this.PointAt(this.startAngle + this.sweepAngle); }
		}

		protected override MeasurementUnitType UnitType
		{
			get { return this.boundingRectangle.GetUnitType(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The point of the ellipse in the direction of the angle (degrees clockwise from the x
		/// axis, seen from the centre).
		/// </summary>
		public Point2D PointAt(double angle)
		{
			MeasurementUnitType unitType = this.UnitType;
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType));
			double a = rect.Width / 2.0;
			double b = rect.Height / 2.0;
			double radians = angle * Math.PI / 180.0;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			double denominator = Math.Sqrt(b * cos * b * cos + a * sin * a * sin);
			double radius = (denominator == 0.0) ? 0.0 : a * b / denominator;
			return new Point2D(rect.X + a + radius * cos, rect.Y + b + radius * sin, unitType);
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			this.AddToPath(path, unitType);
		}

		/// <summary>
		/// Adds the arc to a path; an ellipse without area adds the line between the end points.
		/// </summary>
		public void AddToPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType));
			if (GeometryMath.HasArea(rect))
			{
				path.AddArc(rect, this.startAngle, this.sweepAngle);
			}
			else
			{
				path.AddLine(this.StartPoint.ToPointF(unitType), this.EndPoint.ToPointF(unitType));
			}
		}

		/// <summary>
		/// True when the point lies in the pie of the arc.
		/// </summary>
		public override bool Contains(Point2D point)
		{
			MeasurementUnitType unitType = this.UnitType;
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType));
			if (!GeometryMath.HasArea(rect))
			{
				return false;
			}
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, this.startAngle, this.sweepAngle);
				return GeometryMath.PathContains(path, point, unitType);
			}
		}

		/// <summary>
		/// Fills the pie of the arc.
		/// </summary>
		public override void RenderFill(IRenderGraphics graphics)
		{
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(graphics.UnitType));
			if (GeometryMath.HasArea(rect))
			{
				graphics.FillPie(rect, this.startAngle, this.sweepAngle);
			}
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			RectangleF rect = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(graphics.UnitType));
			if (GeometryMath.HasArea(rect))
			{
				graphics.DrawArc(rect, this.startAngle, this.sweepAngle);
			}
			else
			{
				graphics.DrawLine(this.StartPoint.ToPointF(graphics.UnitType), this.EndPoint.ToPointF(graphics.UnitType));
			}
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			this.boundingRectangle.Scale(scaleX, scaleY, center);
		}

		public override void Offset(Size2D offset)
		{
			this.boundingRectangle.Offset(offset);
		}

		#endregion
	}
}
