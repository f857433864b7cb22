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
	/// A straight line from a start point to an end point.
	/// </summary>
	[Serializable]
	public class Line : GeometryPrimitive, IGeometry1DPrimitive
	{
		#region Fields

		private Point2D startPoint;
		private Point2D endPoint;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a line of zero length at the origin.
		/// </summary>
		public Line()
			: this(Point2D.Empty, Point2D.Empty)
		{
		}

		/// <summary>
		/// Creates a line between two points.
		/// </summary>
		public Line(Point2D startPoint, Point2D endPoint)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
		}

		#endregion

		#region Properties

		[Description("Where the line begins.")]
		public Point2D StartPoint
		{
			get { return this.startPoint; }
			set { this.startPoint = value; }
		}

		[Description("Where the line ends.")]
		public Point2D EndPoint
		{
			get { return this.endPoint; }
			set { this.endPoint = value; }
		}

		/// <summary>
		/// The length of the line, in the unit of the start point.
		/// </summary>
		[Description("The length of the line.")]
		public MeasurementUnit Length
		{
			get { return this.startPoint.DistanceTo(this.endPoint); }
		}

		/// <summary>
		/// The direction from the start to the end point, measured clockwise from the x axis (y
		/// grows downwards).
		/// </summary>
		[Description("The direction from the start to the end point.")]
		public Angle Angle
		{
			get
			{
				MeasurementUnitType unitType = this.UnitType;
				double dx = MeasurementUnit.ConvertValue(this.endPoint.X - this.startPoint.X, unitType);
				double dy = MeasurementUnit.ConvertValue(this.endPoint.Y - this.startPoint.Y, unitType);
				return new Angle(Math.Atan2(dy, dx), AngleUnitType.Radian);
			}
		}

		protected override MeasurementUnitType UnitType
		{
			get { return this.startPoint.GetUnitType(); }
		}

		protected override bool IsClosed
		{
			get { return false; }
		}

		public override Rectangle2D Bounds
		{
			get { return Rectangle2D.NormalizeRectangle(Rectangle2D.FromLTRB(this.startPoint.X, this.startPoint.Y, this.endPoint.X, this.endPoint.Y)); }
		}

		#endregion

		#region Methods

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			this.AddToPath(path, unitType);
		}

		public void AddToPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			path.AddLine(this.startPoint.ToPointF(unitType), this.endPoint.ToPointF(unitType));
		}

		/// <summary>
		/// True when the point lies on the line, within half a screen pixel.
		/// </summary>
		public override bool Contains(Point2D point)
		{
			MeasurementUnitType unitType = this.UnitType;
			return GeometryMath.DistanceToSegment(point.ToPointF(unitType), this.startPoint.ToPointF(unitType), this.endPoint.ToPointF(unitType)) <= GeometryMath.HitTolerance(unitType);
		}

		/// <summary>
		/// A line has no interior, so nothing is filled.
		/// </summary>
		public override void RenderFill(IRenderGraphics graphics)
		{
		}

		public override void RenderOutline(IRenderGraphics graphics)
		{
			graphics.DrawLine(this.startPoint.ToPointF(graphics.UnitType), this.endPoint.ToPointF(graphics.UnitType));
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			this.startPoint = GeometryMath.ScalePoint(this.startPoint, scaleX, scaleY, center);
			this.endPoint = GeometryMath.ScalePoint(this.endPoint, scaleX, scaleY, center);
		}

		public override void Offset(Size2D offset)
		{
			this.startPoint.Offset(offset);
			this.endPoint.Offset(offset);
		}

		public override string ToString()
		{
			return this.startPoint.ToString() + " - " + this.endPoint.ToString();
		}

		#endregion
	}
}
