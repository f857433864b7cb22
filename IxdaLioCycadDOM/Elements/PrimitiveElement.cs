namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A line-like element defined by points (a line, a freehand line, a curve, clouds...). Its
	/// first and last points carry its start and end plug points, its inner points are control
	/// points, and moving or resizing it moves and scales the points. A closed figure is filled.
	/// </summary>
	[Serializable]
	public abstract class PrimitiveElement : Custom2DElement
	{
		#region Fields

		private Point2D[] points = new Point2D[0];
		private bool isClosedFigure;
		[NonSerialized]
		private bool updatingBounds;
		[NonSerialized]
		private Rectangle2D rectangleBeforeChange;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the element through the points (local coordinates).
		/// </summary>
		protected PrimitiveElement(IEnumerable<Point2D> points)
			: base()
		{
			this.SetPoints(new List<Point2D>(points).ToArray());
		}

		/// <summary>
		/// Creates an element that is about to be read from an archive.
		/// </summary>
		protected PrimitiveElement(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Sets the defaults: the two plug points, no fill.
		/// </summary>
		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.PlugPoints.Clear();
			this.PlugPoints.Add(new PlugPoint(PlugPointType.Start));
			this.PlugPoints.Add(new PlugPoint(PlugPointType.End));
			this.Style.FillProperties.Type = FillType.NoFill;
			this.isClosedFigure = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether the figure is closed (and filled).
		/// </summary>
		[Category("Appearance")]
		[Description("Whether the figure is closed and filled.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public bool IsClosedFigure
		{
			get { return this.isClosedFigure; }
			set
			{
				if (this.isClosedFigure != value)
				{
					this.RaisePropertyChangingEvent("IsClosedFigure", true);
					this.isClosedFigure = value;
					if (value && this.Style.FillProperties.Type == FillType.NoFill)
						this.Style.FillProperties.Type = FillType.Color;
					this.Invalidate();
					this.RaisePropertyChangedEvent("IsClosedFigure", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the defining points (local coordinates).
		/// </summary>
		[Browsable(false)]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public Point2D[] Points
		{
			get { return (Point2D[])this.points.Clone(); }
			set
			{
				this.ChangeGeometry("Points", () => this.SetPoints(value ?? new Point2D[0]));
			}
		}

		/// <summary>
		/// Gets the kind of element.
		/// </summary>
		public override ElementShapeType ShapeType
		{
			get { return ElementShapeType.EndPoint; }
		}

		#endregion

		#region Geometry

		/// <summary>
		/// Makes the geometry drawn through the points.
		/// </summary>
		protected abstract IGeometryPrimitive CreateGeometry(Point2D[] points);

		/// <summary>
		/// Replaces the points and fits the bounding rectangle to them (without moving them).
		/// </summary>
		protected void SetPoints(Point2D[] newPoints)
		{
			this.points = newPoints;
			if (this.points.Length == 0)
				return;
			Rectangle2D bounds = this.CreateGeometry(this.points).Bounds;
			this.updatingBounds = true;
			try
			{
				this.BoundingRectangle = bounds;
			}
			finally
			{
				this.updatingBounds = false;
			}
			this.Invalidate();
		}

		/// <summary>
		/// Remembers the rectangle before a change set from outside.
		/// </summary>
		protected override void OnSizePositionChanging(EventArgs e)
		{
			this.rectangleBeforeChange = this.BoundingRectangle;
			base.OnSizePositionChanging(e);
		}

		/// <summary>
		/// Moves and scales the points onto a rectangle set from outside.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			// Only a rectangle set from outside (a move, a resize) moves the points; after the
			// points themselves changed, the rectangle already fits them.
			if (!this.updatingBounds && this.points.Length > 0 && this.CreateGeometry(this.points).Bounds != this.BoundingRectangle)
			{
				Rectangle2D before = this.rectangleBeforeChange;
				Rectangle2D after = this.BoundingRectangle;
				if (before != after)
				{
					double width = before.Width.Value, height = before.Height.Value;
					double sx = width == 0 ? 1.0 : after.Width / before.Width;
					double sy = height == 0 ? 1.0 : after.Height / before.Height;
					MeasurementUnitType unit = before.Left.UnitType;
					double bx = MeasurementUnit.ConvertValue(before.Left, unit), by = MeasurementUnit.ConvertValue(before.Top, unit);
					double ax = MeasurementUnit.ConvertValue(after.Left, unit), ay = MeasurementUnit.ConvertValue(after.Top, unit);
					for (int i = 0; i < this.points.Length; i++)
					{
						double x = MeasurementUnit.ConvertValue(this.points[i].X, unit);
						double y = MeasurementUnit.ConvertValue(this.points[i].Y, unit);
						this.points[i] = new Point2D(ax + (x - bx) * sx, ay + (y - by) * sy, unit);
					}
				}
			}
			base.OnSizePositionChanged(e);
		}

		#endregion

		#region Element points

		/// <summary>
		/// The element places its plug points at its ends and its control points at its inner
		/// points.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controls = base.BuildControlPoints();
			for (int i = 1; i < this.points.Length - 1; i++)
				controls.Add(new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty));
			return controls;
		}

		private int PointIndexOf(ElementPoint elementPoint)
		{
			PlugPoint plug = elementPoint as PlugPoint;
			if (plug != null && this.PlugPoints.Contains(plug) && this.points.Length > 0)
				return plug.Type == PlugPointType.Start ? 0 : this.points.Length - 1;
			int control = this.ControlPoints.IndexOf(elementPoint);
			if (control >= 0 && control + 1 < this.points.Length - 1)
				return control + 1;
			return -1;
		}

		/// <summary>
		/// The ends and inner points are placed by the element.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			return this.PointIndexOf(elementPoint) >= 0 || base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// Gets the location of an end or inner point.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			int index = this.PointIndexOf(elementPoint);
			if (index >= 0)
				return this.GetTransformedPoint(this.points[index]);
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Drags an end or inner point.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			int index = this.PointIndexOf(elementPoint);
			if (index < 0)
			{
				base.MoveElementPointCallback(elementPoint, offset);
				return;
			}
			Point2D[] moved = this.Points;
			moved[index] = moved[index] + this.GetInvertedVector(offset);
			this.Points = moved;
		}

		/// <summary>
		/// Moves an end to the connection point it is glued to.
		/// </summary>
		protected internal override void FollowConnectionPoint(PlugPoint plugPoint)
		{
			ConnectionPoint target = plugPoint.ConnectedTo;
			if (target == null || target.Owner == null || this.points.Length == 0)
				return;
			Point2D location = target.Location;
			if (target.Owner.Container != this.Container)
				location = CoordinateConverter.WorldToContainer(this, CoordinateConverter.ContainerToWorld(target.Owner, location));
			Point2D[] moved = this.Points;
			moved[plugPoint.Type == PlugPointType.Start ? 0 : moved.Length - 1] = this.GetInvertedPoint(location);
			this.Points = moved;
		}

		#endregion

		#region Drawing and hit testing

		/// <summary>
		/// Fills a closed figure, then draws the outline.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			if (this.points.Length < 2)
				return;
			IGeometryPrimitive geometry = this.CreateGeometry(this.points);
			if (this.isClosedFigure)
			{
				IRenderGraphics graphics = engine.Graphics;
				using (System.Drawing.Drawing2D.GraphicsPath path = this.CreateClosedPath(graphics.UnitType))
				{
					graphics.FillPath(path);
					graphics.DrawPath(path);
				}
				return;
			}
			Rendering.DrawGeometryPrimitive(engine, geometry);
		}

		/// <summary>
		/// Gets the closed figure as a path in the unit.
		/// </summary>
		protected virtual System.Drawing.Drawing2D.GraphicsPath CreateClosedPath(MeasurementUnitType unitType)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			GeometryPrimitive geometry = this.CreateGeometry(this.points) as GeometryPrimitive;
			if (geometry != null)
			{
				using (System.Drawing.Drawing2D.GraphicsPath figure = geometry.CreatePath(unitType))
					path.AddPath(figure, true);
			}
			else
			{
				PointF[] pts = new PointF[this.points.Length];
				for (int i = 0; i < pts.Length; i++)
					pts[i] = this.points[i].ToPointF(unitType);
				path.AddLines(pts);
			}
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Gets whether the point lies within the pad of the line through the points (or inside
		/// a closed figure).
		/// </summary>
		public override bool HitTest(Point2D point, IMeasurementUnit padWidth)
		{
			if (this.points.Length == 0)
				return false;
			Point2D local = this.GetInvertedPoint(point);
			MeasurementUnitType unit = this.points[0].X.UnitType;
			double pad = padWidth == null ? 0 : MeasurementUnit.ConvertValue(new MeasurementUnit(padWidth), unit);
			pad += this.GetHitHalfWidth(unit);
			if (this.isClosedFigure && this.CreateGeometry(this.points).Contains(local))
				return true;
			return this.HitTestSegment(local, pad, unit) >= 0;
		}

		/// <summary>
		/// Gets the index of the segment between two defining points within the pad of the point
		/// (local coordinates), or -1.
		/// </summary>
		protected int HitTestSegment(Point2D local, double pad, MeasurementUnitType unit)
		{
			for (int i = 0; i < this.points.Length - 1; i++)
			{
				if (ElementRoutingLine.DistanceToSegment(local, this.points[i], this.points[i + 1], unit) <= pad)
					return i;
			}
			if (this.isClosedFigure && this.points.Length > 2 &&
				ElementRoutingLine.DistanceToSegment(local, this.points[this.points.Length - 1], this.points[0], unit) <= pad)
				return this.points.Length - 1;
			return -1;
		}

		#endregion

		#region Merging

		/// <summary>
		/// Gets whether the element is an open line that can be joined with others.
		/// </summary>
		public override bool CanMerge()
		{
			return !this.isClosedFigure && this.points.Length > 1;
		}

		/// <summary>
		/// Gets whether the element and the other open line can be joined.
		/// </summary>
		public override bool CanMerge(Element element)
		{
			PrimitiveElement other = element as PrimitiveElement;
			return other != null && other != this && this.CanMerge() && other.CanMerge() && other.Container == this.Container;
		}

		#endregion

		#region Cloning and serialization

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			PrimitiveElement copy = shallowCopy as PrimitiveElement;
			if (copy == null)
				return;
			copy.points = (Point2D[])this.points.Clone();
			copy.isClosedFigure = this.isClosedFigure;
		}

		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.isClosedFigure);
			archive.Write(this.points.Length);
			foreach (Point2D point in this.points)
				archive.WriteObject(point);
		}

		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.isClosedFigure = archive.ReadBoolean();
			int count = archive.ReadInt32();
			this.points = new Point2D[count];
			for (int i = 0; i < count; i++)
				this.points[i] = (Point2D)archive.ReadObject();
		}

		#endregion
	}
}
