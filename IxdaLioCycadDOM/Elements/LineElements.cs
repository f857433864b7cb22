namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A line of straight segments through its points; one segment can be selected.
	/// </summary>
	[Serializable]
	public class ElementPolyspline : PrimitiveElement
	{
		[NonSerialized]
		private int selectedSegmentIndex = -1;

		/// <summary>Creates a line through the points.</summary>
		public ElementPolyspline(IEnumerable<Point2D> points)
			: base(points)
		{
		}

		/// <summary>Creates a line that is about to be read from an archive.</summary>
		protected ElementPolyspline(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Polyline"; }
		}

		/// <summary>
		/// Gets or sets the selected segment (-1 for none).
		/// </summary>
		[Browsable(false)]
		public int SelectedSegmentIndex
		{
			get { return this.selectedSegmentIndex; }
			set
			{
				if (this.selectedSegmentIndex != value)
				{
					this.selectedSegmentIndex = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>Gets whether segments can be selected (a line of more than one segment).</summary>
		public bool CanSelectSegment()
		{
			return this.Points.Length > 2;
		}

		/// <summary>
		/// Gets the segment within the pad of the point (container coordinates), or -1.
		/// </summary>
		public int HitTestPolysplineElement(Point2D point, MeasurementUnit padWidth)
		{
			Point2D[] points = this.Points;
			if (points.Length == 0)
				return -1;
			MeasurementUnitType unit = points[0].X.UnitType;
			double pad = MeasurementUnit.ConvertValue(padWidth, unit) + this.GetHitHalfWidth(unit);
			return this.HitTestSegment(this.GetInvertedPoint(point), pad, unit);
		}

		/// <summary>
		/// Gets the pad used to pick a segment (three pixels).
		/// </summary>
		public MeasurementUnit GetDefaultHitTestPadSize()
		{
			return (MeasurementUnit)UnitPixel.FromPixel(3.0, MeasurementUnitType.Inch);
		}

		/// <summary>Makes the polyline through the points.</summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			Lines lines = new Lines();
			foreach (Point2D point in points)
				lines.Add(point);
			return lines;
		}
	}

	/// <summary>
	/// A straight line.
	/// </summary>
	[Serializable]
	public class ElementLine : ElementPolyspline
	{
		/// <summary>Creates the element of the line.</summary>
		public ElementLine(Line line)
			: base(new Point2D[] { line.StartPoint, line.EndPoint })
		{
		}

		/// <summary>Creates a line that is about to be read from an archive.</summary>
		protected ElementLine(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Line"; }
		}
	}

	/// <summary>
	/// A freehand line through many points.
	/// </summary>
	[Serializable]
	public class ElementFreeline : ElementPolyspline
	{
		/// <summary>Creates the element through the points of the lines.</summary>
		public ElementFreeline(Lines lines)
			: base(lines)
		{
		}

		/// <summary>Creates a freehand line that is about to be read from an archive.</summary>
		protected ElementFreeline(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Freehand Line"; }
		}

		/// <summary>Freehand lines have no control points.</summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			return new ControlPointCollection(this);
		}
	}

	/// <summary>
	/// A cloud outline: scallops (half circles) along each segment of its points.
	/// </summary>
	[Serializable]
	public class ElementClouds : ElementPolyspline
	{
		/// <summary>Creates clouds along the points of the lines.</summary>
		public ElementClouds(Lines lines)
			: base(lines)
		{
		}

		/// <summary>Creates clouds that are about to be read from an archive.</summary>
		protected ElementClouds(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Clouds"; }
		}

		/// <summary>
		/// Makes the scallops: each segment is split into arcs about as wide as a tenth of an
		/// inch or more, bulging to the left of the direction of travel.
		/// </summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			Polyspline scallops = new Polyspline();
			if (points.Length < 2)
				return scallops;
			MeasurementUnitType unit = points[0].X.UnitType;
			double minimum = MeasurementUnit.ConvertValue(new MeasurementUnit(0.1, MeasurementUnitType.Inch), unit);
			for (int i = 0; i < points.Length - 1; i++)
			{
				double x0 = MeasurementUnit.ConvertValue(points[i].X, unit), y0 = MeasurementUnit.ConvertValue(points[i].Y, unit);
				double x1 = MeasurementUnit.ConvertValue(points[i + 1].X, unit), y1 = MeasurementUnit.ConvertValue(points[i + 1].Y, unit);
				double length = Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
				if (length == 0)
					continue;
				int count = Math.Max(1, (int)Math.Floor(length / Math.Max(minimum, length / 12.0)));
				double step = length / count;
				double angle = Math.Atan2(y1 - y0, x1 - x0) * 180.0 / Math.PI;
				for (int k = 0; k < count; k++)
				{
					double cx = x0 + (x1 - x0) * (k + 0.5) / count;
					double cy = y0 + (y1 - y0) * (k + 0.5) / count;
					double r = step / 2.0;
					Rectangle2D box = new Rectangle2D(cx - r, cy - r, 2 * r, 2 * r, unit);
					scallops.AddToTail(new Arc(box, (float)(angle + 180.0), 180f));
				}
			}
			return scallops;
		}
	}

	/// <summary>
	/// A curve from a start through a control point to an end (a quadratic curve).
	/// </summary>
	[Serializable]
	public class ElementCurve : PrimitiveElement
	{
		/// <summary>Creates the curve from start to end bent towards the control point.</summary>
		public ElementCurve(Point2D startPoint, Point2D endPoint, Point2D controlPoint)
			: base(new Point2D[] { startPoint, controlPoint, endPoint })
		{
		}

		/// <summary>Creates a curve that is about to be read from an archive.</summary>
		protected ElementCurve(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Curve"; }
		}

		/// <summary>Makes the cubic Bezier curve equal to the quadratic one.</summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			Point2D start = points[0], control = points[1], end = points[2];
			Point2D c1 = start + (control - start) * (2.0 / 3.0);
			Point2D c2 = end + (control - end) * (2.0 / 3.0);
			return new BezierCurve(start, end, c1, c2);
		}
	}

	/// <summary>
	/// A cubic Bezier curve.
	/// </summary>
	[Serializable]
	public class ElementBezierCurve : PrimitiveElement
	{
		/// <summary>Creates the curve from start to end with two control points.</summary>
		public ElementBezierCurve(Point2D startPoint, Point2D endPoint, Point2D controlPoint1, Point2D controlPoint2)
			: base(new Point2D[] { startPoint, controlPoint1, controlPoint2, endPoint })
		{
		}

		/// <summary>Creates a curve that is about to be read from an archive.</summary>
		protected ElementBezierCurve(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Bezier"; }
		}

		/// <summary>Makes the Bezier curve.</summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			return new BezierCurve(points[0], points[3], points[1], points[2]);
		}
	}

	/// <summary>
	/// Connected cubic Bezier curves.
	/// </summary>
	[Serializable]
	public class ElementBezierCurves : PrimitiveElement
	{
		/// <summary>Creates the element of the curves.</summary>
		public ElementBezierCurves(BezierCurves curves)
			: base(curves)
		{
		}

		/// <summary>Creates curves that are about to be read from an archive.</summary>
		protected ElementBezierCurves(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Beziers"; }
		}

		/// <summary>Makes the curves (start, then two controls and an end per curve).</summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			BezierCurves curves = new BezierCurves(new BezierCurve(points[0], points[3], points[1], points[2]));
			for (int i = 4; i + 2 < points.Length; i += 3)
				curves.AddToTail(points[i + 2], points[i], points[i + 1], BezierCurvesSharedPointType.None);
			return curves;
		}
	}

	/// <summary>
	/// A cardinal spline through its points.
	/// </summary>
	[Serializable]
	public class ElementCardinalCurve : PrimitiveElement
	{
		private float tension = 0.5f;

		/// <summary>Creates the element of the spline.</summary>
		public ElementCardinalCurve(CardinalCurve curve)
			: base(curve)
		{
			this.tension = curve.Tension;
			this.SetPoints(this.Points);
		}

		/// <summary>Creates a spline that is about to be read from an archive.</summary>
		protected ElementCardinalCurve(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Cardinal Curve"; }
		}

		/// <summary>Gets the tension of the spline.</summary>
		public float Tension
		{
			get { return this.tension; }
		}

		/// <summary>Makes the spline.</summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			CardinalCurve curve = new CardinalCurve(this.tension);
			foreach (Point2D point in points)
				curve.Add(point);
			return curve;
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			ElementCardinalCurve copy = shallowCopy as ElementCardinalCurve;
			if (copy != null)
				copy.tension = this.tension;
		}

		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.tension);
		}

		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.tension = archive.ReadSingle();
		}
	}

	/// <summary>
	/// A circular arc through three points (a straight line when they lie on one).
	/// </summary>
	[Serializable]
	public class ElementCircularArc : PrimitiveElement
	{
		/// <summary>Creates the arc from start to end through the middle point.</summary>
		public ElementCircularArc(Point2D startPoint, Point2D endPoint, Point2D middlePoint)
			: base(new Point2D[] { startPoint, middlePoint, endPoint })
		{
		}

		/// <summary>Creates an arc that is about to be read from an archive.</summary>
		protected ElementCircularArc(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Circular Arc"; }
		}

		/// <summary>Makes the arc (or the line when the points lie on one).</summary>
		protected override IGeometryPrimitive CreateGeometry(Point2D[] points)
		{
			CircularArc arc = new CircularArc(points[0], points[2], points[1]);
			if (arc.FormsLine)
				return arc.ToLine();
			return arc;
		}
	}
}
