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
	/// The arc of the circle through three points: it runs from the start point through the
	/// middle point to the end point. Three points on one line give no circle; the arc then
	/// forms the straight line from start to end.
	/// </summary>
	[Serializable]
	public class CircularArc : GeometryPrimitive
	{
		#region Fields

		private Point2D startPoint;
		private Point2D endPoint;
		private Point2D middlePoint;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the arc from the start point through the middle point to the end point.
		/// </summary>
		public CircularArc(Point2D startPoint, Point2D endPoint, Point2D middlePoint)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			this.middlePoint = middlePoint;
		}

		#endregion

		#region Properties

		[Description("Where the arc begins.")]
		public Point2D StartPoint
		{
			get { return this.startPoint; }
		}

		[Description("Where the arc ends.")]
		public Point2D EndPoint
		{
			get { return this.endPoint; }
		}

		[Description("A point the arc passes between its ends.")]
		public Point2D MiddlePoint
		{
			get { return this.middlePoint; }
		}

		/// <summary>
		/// True when the three points lie on one line (or two of them coincide), so that no circle
		/// passes through them.
		/// </summary>
		[Browsable(false)]
		public bool FormsLine
		{
			get
			{
				double centerX, centerY, radius;
				return !this.GetCircle(this.UnitType, out centerX, out centerY, out radius);
			}
		}

		public override Rectangle2D Bounds
		{
			get { return this.FormsLine ? this.ToLine().Bounds : this.ToArc().Bounds; }
		}

		protected override MeasurementUnitType UnitType
		{
			get { return this.startPoint.GetUnitType(); }
		}

		protected override bool IsClosed
		{
			get { return !this.FormsLine; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The circle through the three points, in numbers of the unit; false when there is none.
		/// </summary>
		private bool GetCircle(MeasurementUnitType unitType, out double centerX, out double centerY, out double radius)
		{
			PointF a = this.startPoint.ToPointF(unitType);
			PointF b = this.middlePoint.ToPointF(unitType);
			PointF c = this.endPoint.ToPointF(unitType);
			double d = 2.0 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
			double scale = Math.Max(Math.Abs(a.X - c.X) + Math.Abs(a.Y - c.Y), Math.Abs(b.X - a.X) + Math.Abs(b.Y - a.Y));
			if ((scale == 0.0) || (Math.Abs(d) <= 1e-9 * scale * scale))
			{
				centerX = centerY = radius = 0.0;
				return false;
			}
			double a2 = a.X * a.X + a.Y * a.Y;
			double b2 = b.X * b.X + b.Y * b.Y;
			double c2 = c.X * c.X + c.Y * c.Y;
			centerX = (a2 * (b.Y - c.Y) + b2 * (c.Y - a.Y) + c2 * (a.Y - b.Y)) / d;
			centerY = (a2 * (c.X - b.X) + b2 * (a.X - c.X) + c2 * (b.X - a.X)) / d;
			radius = Math.Sqrt((a.X - centerX) * (a.X - centerX) + (a.Y - centerY) * (a.Y - centerY));
			return true;
		}

		/// <summary>
		/// The direction of a point seen from the centre, in degrees clockwise from the x axis
		/// (0 to 360).
		/// </summary>
		private static double AngleOf(PointF point, double centerX, double centerY)
		{
			double angle = Math.Atan2(point.Y - centerY, point.X - centerX) * 180.0 / Math.PI;
			return (angle < 0.0) ? angle + 360.0 : angle;
		}

		/// <summary>
		/// The straight line from the start to the end point.
		/// </summary>
		public Line ToLine()
		{
			return new Line(this.startPoint, this.endPoint);
		}

		/// <summary>
		/// The arc as an Arc of its circle's bounding square; it sweeps clockwise or
		/// anticlockwise, whichever way passes the middle point. Only valid when FormsLine is false.
		/// </summary>
		public Arc ToArc()
		{
			MeasurementUnitType unitType = this.UnitType;
			double centerX, centerY, radius;
			if (!this.GetCircle(unitType, out centerX, out centerY, out radius))
			{
				throw new InvalidOperationException("The three points lie on one line; they form no arc.");
			}
			double start = AngleOf(this.startPoint.ToPointF(unitType), centerX, centerY);
			double middle = AngleOf(this.middlePoint.ToPointF(unitType), centerX, centerY);
			double end = AngleOf(this.endPoint.ToPointF(unitType), centerX, centerY);
			double clockwise = (end - start + 360.0) % 360.0;
			double toMiddle = (middle - start + 360.0) % 360.0;
			double sweep = (toMiddle <= clockwise) ? clockwise : clockwise - 360.0;
			Rectangle2D square = new Rectangle2D(centerX - radius, centerY - radius, 2.0 * radius, 2.0 * radius, unitType);
			return new Arc(square, (float)start, (float)sweep);
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			if (this.FormsLine)
			{
				this.ToLine().AddToPath(path, unitType);
			}
			else
			{
				this.ToArc().AddToPath(path, unitType);
			}
		}

		public override bool Contains(Point2D point)
		{
			return this.FormsLine ? this.ToLine().Contains(point) : this.ToArc().Contains(point);
		}

		public override void RenderFill(IRenderGraphics graphics)
		{
			if (!this.FormsLine)
			{
				this.ToArc().RenderFill(graphics);
			}
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			if (this.FormsLine)
			{
				this.ToLine().RenderOutline(graphics);
			}
			else
			{
				this.ToArc().RenderOutline(graphics);
			}
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			this.startPoint = GeometryMath.ScalePoint(this.startPoint, scaleX, scaleY, center);
			this.endPoint = GeometryMath.ScalePoint(this.endPoint, scaleX, scaleY, center);
			this.middlePoint = GeometryMath.ScalePoint(this.middlePoint, scaleX, scaleY, center);
		}

		public override void Offset(Size2D offset)
		{
			this.startPoint.Offset(offset);
			this.endPoint.Offset(offset);
			this.middlePoint.Offset(offset);
		}

		#endregion
	}
}
