namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The bends of a routing line, in order from its start to its end.
	/// </summary>
	[Serializable]
	public class RoutingPointCollection : CollectionBase
	{
		/// <summary>
		/// Occurs after the bends changed.
		/// </summary>
		public event CollectionChangeEventHandler CollectionChanged;

		[NonSerialized]
		private int updateDepth;
		[NonSerialized]
		private bool changedWhileUpdating;

		/// <summary>Gets or sets the bend at the index.</summary>
		public Point2D this[int index]
		{
			get { return (Point2D)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>Adds a bend at the end.</summary>
		public void Add(Point2D point)
		{
			this.List.Add(point);
		}

		/// <summary>Inserts a bend.</summary>
		public void Insert(int index, Point2D point)
		{
			this.List.Insert(index, point);
		}

		/// <summary>Gets the bends as an array.</summary>
		public Point2D[] ToArray()
		{
			Point2D[] points = new Point2D[this.Count];
			this.InnerList.CopyTo(points);
			return points;
		}

		/// <summary>Replaces all bends, raising one change.</summary>
		public void SetAll(Point2D[] points)
		{
			this.BeginUpdate();
			try
			{
				this.Clear();
				foreach (Point2D point in points)
					this.Add(point);
			}
			finally
			{
				this.EndUpdate();
			}
		}

		/// <summary>Holds back change events.</summary>
		public void BeginUpdate()
		{
			this.updateDepth++;
		}

		/// <summary>Ends holding back change events; raises one if anything changed.</summary>
		public void EndUpdate()
		{
			if (this.updateDepth > 0 && --this.updateDepth == 0 && this.changedWhileUpdating)
			{
				this.changedWhileUpdating = false;
				this.RaiseChanged(CollectionChangeAction.Refresh, null);
			}
		}

		private void RaiseChanged(CollectionChangeAction action, object element)
		{
			if (this.updateDepth > 0)
			{
				this.changedWhileUpdating = true;
				return;
			}
			if (this.CollectionChanged != null)
				this.CollectionChanged(this, new CollectionChangeEventArgs(action, element));
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			this.RaiseChanged(CollectionChangeAction.Add, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			this.RaiseChanged(CollectionChangeAction.Remove, value);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			this.RaiseChanged(CollectionChangeAction.Refresh, newValue);
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			this.RaiseChanged(CollectionChangeAction.Refresh, null);
		}

		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is Point2D))
				throw new ArgumentException("Only points can be added.", "value");
		}
	}

	/// <summary>
	/// A line from a start point through bends to an end point, with a plug point at each end.
	/// When an end is glued to a connection point and that point moves, the end follows and the
	/// line finds its route again (when <see cref="RerouteAutomatically"/> is set). Its points are
	/// in container coordinates; the line is never rotated itself: rotations, flips, moves and
	/// resizes are applied to its points.
	/// </summary>
	[Serializable]
	public class ElementRoutingLine : Custom2DElement
	{
		#region Fields

		private Point2D startPoint;
		private Point2D endPoint;
		private RoutingPointCollection routingPoints;
		private bool rerouteAutomatically = true;
		[NonSerialized]
		private bool needToReroute;
		[NonSerialized]
		private bool updatingBounds;
		private MeasurementUnitType unitType = MeasurementUnitType.Inch;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a line between the two points.
		/// </summary>
		public ElementRoutingLine(Point2D startPoint, Point2D endPoint)
			: base()
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			this.unitType = startPoint.X.UnitType;
			this.UpdateBoundingRectangle();
		}

		/// <summary>
		/// Creates a line one inch long.
		/// </summary>
		public ElementRoutingLine()
			: this(new Point2D(0.0, 0.0, MeasurementUnitType.Inch), new Point2D(1.0, 0.0, MeasurementUnitType.Inch))
		{
		}

		/// <summary>
		/// Creates a line that is about to be read from an archive.
		/// </summary>
		protected ElementRoutingLine(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Sets the defaults: no bends, the two plug points, a thin outline without fill.
		/// </summary>
		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			if (this.routingPoints != null)
				this.routingPoints.CollectionChanged -= new CollectionChangeEventHandler(this.RoutingPointsChanged);
			this.routingPoints = new RoutingPointCollection();
			this.routingPoints.CollectionChanged += new CollectionChangeEventHandler(this.RoutingPointsChanged);
			this.PlugPoints.Clear();
			this.PlugPoints.Add(new PlugPoint(PlugPointType.Start));
			this.PlugPoints.Add(new PlugPoint(PlugPointType.End));
			this.Style.FillProperties.Type = FillType.NoFill;
			this.rerouteAutomatically = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the start of the line (container coordinates).
		/// </summary>
		[Browsable(false)]
		public new Point2D StartPoint
		{
			get { return this.startPoint; }
			set
			{
				if (this.startPoint == value)
					return;
				this.ChangeGeometry("StartPoint", () =>
				{
					this.startPoint = value;
					this.UpdateBoundingRectangle();
				});
			}
		}

		/// <summary>
		/// Gets or sets the end of the line (container coordinates).
		/// </summary>
		[Browsable(false)]
		public new Point2D EndPoint
		{
			get { return this.endPoint; }
			set
			{
				if (this.endPoint == value)
					return;
				this.ChangeGeometry("EndPoint", () =>
				{
					this.endPoint = value;
					this.UpdateBoundingRectangle();
				});
			}
		}

		/// <summary>
		/// Gets the bends of the line.
		/// </summary>
		[Browsable(false)]
		public RoutingPointCollection RoutingPoints
		{
			get { return this.routingPoints; }
		}

		/// <summary>
		/// Gets or sets the bends as an array (for undo and for saving).
		/// </summary>
		[Browsable(false)]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public Point2D[] RoutingPointArray
		{
			get { return this.routingPoints.ToArray(); }
			set
			{
				this.RaisePropertyChangingEvent("RoutingPointArray", true);
				this.routingPoints.SetAll(value ?? new Point2D[0]);
				this.RaisePropertyChangedEvent("RoutingPointArray", true);
			}
		}

		/// <summary>
		/// Gets or sets whether the line finds its route again when a glued end moves.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the line finds its route again when a glued end moves.")]
		public bool RerouteAutomatically
		{
			get { return this.rerouteAutomatically; }
			set { this.rerouteAutomatically = value; }
		}

		/// <summary>
		/// Gets or sets whether the route is to be found again at the next chance.
		/// </summary>
		[Browsable(false)]
		public bool NeedToReroute
		{
			get { return this.needToReroute; }
			set { this.needToReroute = value; }
		}

		/// <summary>
		/// Gets or sets the unit the line's points are kept in.
		/// </summary>
		[Browsable(false)]
		public MeasurementUnitType UnitType
		{
			get { return this.unitType; }
			set
			{
				if (this.unitType == value)
					return;
				this.unitType = value;
				this.startPoint = ConvertPoint(this.startPoint, value);
				this.endPoint = ConvertPoint(this.endPoint, value);
				Point2D[] bends = this.routingPoints.ToArray();
				for (int i = 0; i < bends.Length; i++)
					bends[i] = ConvertPoint(bends[i], value);
				this.updatingBounds = true;
				try
				{
					this.routingPoints.SetAll(bends);
				}
				finally
				{
					this.updatingBounds = false;
				}
				this.UpdateBoundingRectangle();
			}
		}

		/// <summary>
		/// Gets the kind of element: a connector.
		/// </summary>
		[Browsable(false)]
		public override ElementShapeType ShapeType
		{
			get { return ElementShapeType.Connector; }
		}

		/// <summary>
		/// Gets what the line allows: no rotation of its own, no resize handles.
		/// </summary>
		[Browsable(false)]
		public override ElementCapabilities Capabilities
		{
			get { return ElementCapabilities.All & ~ElementCapabilities.Resize & ~ElementCapabilities.Rotate; }
		}

		private static Point2D ConvertPoint(Point2D point, MeasurementUnitType unitType)
		{
			return new Point2D(new MeasurementUnit(MeasurementUnit.ConvertValue(point.X, unitType), unitType),
				new MeasurementUnit(MeasurementUnit.ConvertValue(point.Y, unitType), unitType));
		}

		#endregion

		#region Points and segments

		/// <summary>
		/// Gets the bends as an array.
		/// </summary>
		public Point2D[] GetRoutingPoints()
		{
			return this.routingPoints.ToArray();
		}

		/// <summary>
		/// Gets start, bends and end in order.
		/// </summary>
		public Point2D[] GetAllPoints()
		{
			Point2D[] points = new Point2D[this.routingPoints.Count + 2];
			points[0] = this.startPoint;
			for (int i = 0; i < this.routingPoints.Count; i++)
				points[i + 1] = this.routingPoints[i];
			points[points.Length - 1] = this.endPoint;
			return points;
		}

		/// <summary>
		/// Gets segment <paramref name="index"/> of the line (0 starts at the start point).
		/// </summary>
		public Line GetBridgeLine(int index)
		{
			Point2D[] points = this.GetAllPoints();
			if (index < 0 || index >= points.Length - 1)
				throw new ArgumentOutOfRangeException("index");
			return new Line(points[index], points[index + 1]);
		}

		/// <summary>
		/// Sets the bounding rectangle to the rectangle around the points (without moving them).
		/// </summary>
		protected void UpdateBoundingRectangle()
		{
			if (this.routingPoints == null)
				return;
			this.updatingBounds = true;
			try
			{
				this.BoundingRectangle = BoundsOf(this.GetAllPoints());
			}
			finally
			{
				this.updatingBounds = false;
			}
		}

		private void RoutingPointsChanged(object sender, CollectionChangeEventArgs e)
		{
			if (!this.updatingBounds)
				this.UpdateBoundingRectangle();
			// While the line is read its subclasses' own fields are not back yet.
			if (this.Deserializing)
				return;
			this.OnRoutingPointsCollectionChanged(sender, e);
			this.UpdateGluedPlugPoints();
			this.Invalidate();
		}

		/// <summary>
		/// Called after the bends changed.
		/// </summary>
		protected virtual void OnRoutingPointsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
		}

		#endregion

		#region Routing

		/// <summary>
		/// Finds the route again: with orthogonal routing two bends make right-angled segments
		/// between the ends (leaving each end along the side its connection point lies on); with
		/// direct routing the line is straight. Only when <paramref name="force"/> or
		/// <see cref="RerouteAutomatically"/>.
		/// </summary>
		public void Reroute(bool force)
		{
			if (!force && !this.rerouteAutomatically)
				return;
			this.needToReroute = false;
			ConnectorRouting routing = this.Behavior == null ? ConnectorRouting.Orthogonal : this.Behavior.ConnectorRouting;
			Point2D[] bends;
			if (routing == ConnectorRouting.Direct)
				bends = new Point2D[0];
			else if (routing == ConnectorRouting.None)
				return;
			else
				bends = this.CalculateOrthogonalRoute();
			this.RaisePropertyChangingEvent("RoutingPointArray", true);
			this.routingPoints.SetAll(bends);
			this.RaisePropertyChangedEvent("RoutingPointArray", true);
		}

		/// <summary>
		/// Gets the bends of an orthogonal route between the ends. An end whose connection point
		/// lies on the top or bottom of its element leaves vertically, else horizontally.
		/// </summary>
		protected Point2D[] CalculateOrthogonalRoute()
		{
			MeasurementUnitType unit = this.unitType;
			double sx = MeasurementUnit.ConvertValue(this.startPoint.X, unit), sy = MeasurementUnit.ConvertValue(this.startPoint.Y, unit);
			double ex = MeasurementUnit.ConvertValue(this.endPoint.X, unit), ey = MeasurementUnit.ConvertValue(this.endPoint.Y, unit);
			if (sx == ex || sy == ey)
				return new Point2D[0];

			bool startVertical = this.LeavesVertically(this.GetPlugPoint(PlugPointType.Start));
			bool endVertical = this.LeavesVertically(this.GetPlugPoint(PlugPointType.End));
			if (startVertical && endVertical)
			{
				double my = (sy + ey) / 2.0;
				return new Point2D[] { new Point2D(sx, my, unit), new Point2D(ex, my, unit) };
			}
			if (!startVertical && !endVertical)
			{
				double mx = (sx + ex) / 2.0;
				return new Point2D[] { new Point2D(mx, sy, unit), new Point2D(mx, ey, unit) };
			}
			if (startVertical)
				return new Point2D[] { new Point2D(sx, ey, unit) };
			return new Point2D[] { new Point2D(ex, sy, unit) };
		}

		/// <summary>
		/// Gets whether the connection point a plug is glued to lies nearer the top or bottom of
		/// its element than its sides.
		/// </summary>
		private bool LeavesVertically(PlugPoint plug)
		{
			if (plug == null || plug.ConnectedTo == null || plug.ConnectedTo.Owner == null)
				return false;
			Element owner = plug.ConnectedTo.Owner;
			Rectangle2D rect = owner.UntransformedBounds;
			Point2D local = owner.GetInvertedPoint(plug.ConnectedTo.Location);
			MeasurementUnitType unit = rect.Left.UnitType;
			double x = MeasurementUnit.ConvertValue(local.X, unit), y = MeasurementUnit.ConvertValue(local.Y, unit);
			double left = MeasurementUnit.ConvertValue(rect.Left, unit), right = MeasurementUnit.ConvertValue(rect.Right, unit);
			double top = MeasurementUnit.ConvertValue(rect.Top, unit), bottom = MeasurementUnit.ConvertValue(rect.Bottom, unit);
			double horizontal = Math.Min(Math.Abs(x - left), Math.Abs(right - x));
			double vertical = Math.Min(Math.Abs(y - top), Math.Abs(bottom - y));
			bool vert = vertical < horizontal;
			// The owner's rotation turns the side as well.
			Custom2DElement rotated = owner as Custom2DElement;
			if (rotated != null && Math.Abs(Math.Round(rotated.Angle.Degree / 90.0)) % 2 == 1)
				vert = !vert;
			return vert;
		}

		/// <summary>
		/// Gets the plug point of the given end.
		/// </summary>
		public PlugPoint GetPlugPoint(PlugPointType type)
		{
			return this.PlugPoints.Find(type);
		}

		/// <summary>
		/// Moves the end glued to <paramref name="plugPoint"/>'s connection point there and
		/// finds the route again.
		/// </summary>
		protected internal override void FollowConnectionPoint(PlugPoint plugPoint)
		{
			ConnectionPoint target = plugPoint.ConnectedTo;
			if (target == null || target.Owner == null)
				return;
			Point2D location = target.Location;
			if (target.Owner.Container != this.Container)
			{
				location = CoordinateConverter.ContainerToWorld(target.Owner, location);
				location = CoordinateConverter.WorldToContainer(this, location);
			}
			location = ConvertPoint(location, this.unitType);
			if (plugPoint.Type == PlugPointType.Start)
				this.StartPoint = location;
			else
				this.EndPoint = location;
			if (this.rerouteAutomatically && !this.IsPartOfBulkMove)
				this.Reroute(false);
			else
				this.needToReroute = true;
		}

		#endregion

		#region Element points

		/// <summary>
		/// The line places its plug points at its ends and the points glued onto it along it.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint is PlugPoint && this.PlugPoints.Contains((PlugPoint)elementPoint))
				return true;
			if (elementPoint is RoutingLineDynamicConnectionPoint && elementPoint.Owner == this)
				return true;
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// A point of custom position lies at its offset from the line's start.
		/// </summary>
		internal override Point2D GetPointAnchor(ElementPointPositionType positionType)
		{
			return positionType == ElementPointPositionType.Custom ? this.startPoint : base.GetPointAnchor(positionType);
		}

		/// <summary>
		/// Gets the location of an end, or of a point glued onto the line.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			PlugPoint plug = elementPoint as PlugPoint;
			if (plug != null && this.PlugPoints.Contains(plug))
				return plug.Type == PlugPointType.Start ? this.startPoint : this.endPoint;
			RoutingLineDynamicConnectionPoint onLine = elementPoint as RoutingLineDynamicConnectionPoint;
			if (onLine != null && onLine.Owner == this)
				return this.PointAtFraction(onLine.RelativeDistance);
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Makes a point glued onto the line where it is nearest to the location.
		/// </summary>
		protected override ConnectionPoint CreateDynamicConnectionPoint(Point2D point)
		{
			return new RoutingLineDynamicConnectionPoint(this.FractionAt(point));
		}

		/// <summary>
		/// Gets the point at the fraction (0 to 1) of the line's length from its start.
		/// </summary>
		private Point2D PointAtFraction(double fraction)
		{
			Point2D[] points = this.GetAllPoints();
			MeasurementUnitType unit = this.unitType;
			double total = 0;
			for (int i = 0; i < points.Length - 1; i++)
				total += Math.Sqrt(Element.SquaredDistance(points[i], points[i + 1], unit));
			double target = total * fraction;
			for (int i = 0; i < points.Length - 1; i++)
			{
				double length = Math.Sqrt(Element.SquaredDistance(points[i], points[i + 1], unit));
				if (target <= length || i == points.Length - 2)
				{
					double t = length == 0 ? 0 : Math.Min(1.0, target / length);
					double ax = MeasurementUnit.ConvertValue(points[i].X, unit), ay = MeasurementUnit.ConvertValue(points[i].Y, unit);
					double bx = MeasurementUnit.ConvertValue(points[i + 1].X, unit), by = MeasurementUnit.ConvertValue(points[i + 1].Y, unit);
					return new Point2D(ax + (bx - ax) * t, ay + (by - ay) * t, unit);
				}
				target -= length;
			}
			return this.startPoint;
		}

		/// <summary>
		/// Gets the fraction of the line's length from its start to the place nearest the point.
		/// </summary>
		private double FractionAt(Point2D point)
		{
			Point2D[] points = this.GetAllPoints();
			MeasurementUnitType unit = this.unitType;
			double px = MeasurementUnit.ConvertValue(point.X, unit), py = MeasurementUnit.ConvertValue(point.Y, unit);
			double total = 0, along = 0, best = double.MaxValue;
			for (int i = 0; i < points.Length - 1; i++)
			{
				double ax = MeasurementUnit.ConvertValue(points[i].X, unit), ay = MeasurementUnit.ConvertValue(points[i].Y, unit);
				double bx = MeasurementUnit.ConvertValue(points[i + 1].X, unit), by = MeasurementUnit.ConvertValue(points[i + 1].Y, unit);
				double dx = bx - ax, dy = by - ay;
				double length = Math.Sqrt(dx * dx + dy * dy);
				double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((px - ax) * dx + (py - ay) * dy) / (length * length)));
				double cx = ax + t * dx - px, cy = ay + t * dy - py;
				double distance = cx * cx + cy * cy;
				if (distance < best)
				{
					best = distance;
					along = total + t * length;
				}
				total += length;
			}
			return total == 0 ? 0 : along / total;
		}

		/// <summary>
		/// The line's own ends are dragged by the line itself (subclasses' callbacks see only
		/// the points they claim).
		/// </summary>
		internal override bool MovesOwnElementPoint(ElementPoint point)
		{
			return point is PlugPoint && this.PlugPoints.Contains((PlugPoint)point);
		}

		/// <summary>
		/// Drags an end.
		/// </summary>
		internal override void MoveOwnElementPoint(ElementPoint point, Size2D offset)
		{
			if (((PlugPoint)point).Type == PlugPointType.Start)
				this.StartPoint = this.startPoint + offset;
			else
				this.EndPoint = this.endPoint + offset;
			if (this.rerouteAutomatically)
				this.Reroute(false);
		}

		#endregion

		#region Transforms

		/// <summary>
		/// Keeps the points in step with a new bounding rectangle set from outside (a move or a
		/// resize): they are scaled and moved from the old rectangle onto the new.
		/// </summary>
		protected override void OnSizePositionChanging(EventArgs e)
		{
			this.rectangleBeforeChange = this.BoundingRectangle;
			base.OnSizePositionChanging(e);
		}

		[NonSerialized]
		private Rectangle2D rectangleBeforeChange;

		/// <summary>
		/// Maps the points onto a bounding rectangle set from outside.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			// Only a rectangle set from outside (a move, a resize) moves the points; after the
			// points themselves changed, the rectangle already fits them.
			if (!this.updatingBounds && this.routingPoints != null && BoundsOf(this.GetAllPoints()) != this.BoundingRectangle)
			{
				Rectangle2D before = this.rectangleBeforeChange;
				Rectangle2D after = this.BoundingRectangle;
				if (before != after)
				{
					double width = before.Width.Value;
					double height = before.Height.Value;
					float sx = width == 0 ? 1f : (float)(after.Width / before.Width);
					float sy = height == 0 ? 1f : (float)(after.Height / before.Height);
					if (sx != 1f || sy != 1f)
						this.ApplyOperation(new TransformScale(sx, sy, before.Location));
					this.ApplyOperation(new TransformTranslate(after.Location - before.Location));
				}
			}
			base.OnSizePositionChanged(e);
		}

		private void ApplyOperation(ITransformOperation operation)
		{
			this.updatingBounds = true;
			try
			{
				this.TransformStartAndEndPoints(operation);
				this.TransformRoutingPoints(operation);
			}
			finally
			{
				this.updatingBounds = false;
			}
		}

		/// <summary>
		/// Applies the operation to the start and end points.
		/// </summary>
		protected virtual void TransformStartAndEndPoints(ITransformOperation operation)
		{
			if (operation.IsEmpty)
				return;
			using (TransformOperationQueue queue = new TransformOperationQueue(this.unitType))
			{
				queue.Enqueue(operation);
				this.startPoint = queue.TransformPoint(this.startPoint);
				this.endPoint = queue.TransformPoint(this.endPoint);
			}
		}

		/// <summary>
		/// Applies the operation to the bends.
		/// </summary>
		protected virtual void TransformRoutingPoints(ITransformOperation operation)
		{
			if (operation.IsEmpty || this.routingPoints.Count == 0)
				return;
			using (TransformOperationQueue queue = new TransformOperationQueue(this.unitType))
			{
				queue.Enqueue(operation);
				Point2D[] bends = this.routingPoints.ToArray();
				for (int i = 0; i < bends.Length; i++)
					bends[i] = queue.TransformPoint(bends[i]);
				this.routingPoints.SetAll(bends);
			}
		}

		/// <summary>
		/// Rotates the line's points about the centre of its bounds.
		/// </summary>
		public override void Rotate(Angle delta)
		{
			Point2D center = this.BoundingRectangle.Center;
			this.TransformPoints(new TransformRotate(delta, center));
		}

		/// <summary>
		/// Applies an operation to all points of the line as one change.
		/// </summary>
		public void TransformPoints(ITransformOperation operation)
		{
			this.ChangeGeometry("RoutingPointArray", () =>
			{
				this.ApplyOperation(operation);
				this.UpdateBoundingRectangle();
			});
		}

		#endregion

		#region Drawing and hit testing

		/// <summary>
		/// Draws the line through its points with the outline style (and its end caps).
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			IRenderGraphics graphics = engine.Graphics;
			Point2D[] points = this.GetAllPoints();
			PointF[] pts = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
				pts[i] = points[i].ToPointF(graphics.UnitType);
			graphics.DrawLines(pts);
		}

		/// <summary>
		/// Draws the text at the middle of the line.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			if (string.IsNullOrEmpty(this.Text))
				return;
			Size2D size = Rendering.MeasureString(engine, this.Text);
			Point2D[] points = this.GetAllPoints();
			int segment = (points.Length - 1) / 2;
			Point2D a = points[segment], b = points[segment + 1];
			Point2D middle = new Point2D((a.X + b.X) / 2.0, (a.Y + b.Y) / 2.0);
			Rendering.DrawString(engine, this.Text, Rectangle2D.FromCenter(middle, size));
		}

		/// <summary>
		/// Gets whether the point lies within the pad of one of the segments.
		/// </summary>
		public override bool HitTest(Point2D point, IMeasurementUnit padWidth)
		{
			MeasurementUnitType unit = this.unitType;
			double pad = padWidth == null ? 0 : MeasurementUnit.ConvertValue(new MeasurementUnit(padWidth), unit);
			pad += this.GetHitHalfWidth(unit);
			Point2D[] points = this.GetAllPoints();
			for (int i = 0; i < points.Length - 1; i++)
			{
				if (DistanceToSegment(point, points[i], points[i + 1], unit) <= pad)
					return true;
			}
			return false;
		}

		internal static double DistanceToSegment(Point2D p, Point2D a, Point2D b, MeasurementUnitType unit)
		{
			double px = MeasurementUnit.ConvertValue(p.X, unit), py = MeasurementUnit.ConvertValue(p.Y, unit);
			double ax = MeasurementUnit.ConvertValue(a.X, unit), ay = MeasurementUnit.ConvertValue(a.Y, unit);
			double bx = MeasurementUnit.ConvertValue(b.X, unit), by = MeasurementUnit.ConvertValue(b.Y, unit);
			double dx = bx - ax, dy = by - ay;
			double length = dx * dx + dy * dy;
			double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((px - ax) * dx + (py - ay) * dy) / length));
			double cx = ax + t * dx - px, cy = ay + t * dy - py;
			return Math.Sqrt(cx * cx + cy * cy);
		}

		/// <summary>
		/// A routing line takes glue anywhere along it.
		/// </summary>
		public override bool CanGlueDynamically()
		{
			return true;
		}

		#endregion

		#region Cloning and serialization

		/// <summary>
		/// Copies the points and routing settings; the copy's ends are not glued.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			ElementRoutingLine copy = shallowCopy as ElementRoutingLine;
			if (copy == null)
				return;
			copy.unitType = this.unitType;
			copy.startPoint = this.startPoint;
			copy.endPoint = this.endPoint;
			copy.rerouteAutomatically = this.rerouteAutomatically;
			copy.updatingBounds = true;
			try
			{
				copy.routingPoints.SetAll(this.routingPoints.ToArray());
			}
			finally
			{
				copy.updatingBounds = false;
			}
		}

		/// <summary>
		/// Writes the points and routing settings.
		/// </summary>
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write((int)this.unitType);
			archive.WriteObject(this.startPoint);
			archive.WriteObject(this.endPoint);
			Point2D[] bends = this.routingPoints.ToArray();
			archive.Write(bends.Length);
			foreach (Point2D bend in bends)
				archive.WriteObject(bend);
			archive.Write(this.rerouteAutomatically);
		}

		/// <summary>
		/// Reads what <see cref="SerializeObjectInfo"/> wrote.
		/// </summary>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.unitType = (MeasurementUnitType)archive.ReadInt32();
			this.startPoint = (Point2D)archive.ReadObject();
			this.endPoint = (Point2D)archive.ReadObject();
			int count = archive.ReadInt32();
			Point2D[] bends = new Point2D[count];
			for (int i = 0; i < count; i++)
				bends[i] = (Point2D)archive.ReadObject();
			this.updatingBounds = true;
			try
			{
				this.routingPoints.SetAll(bends);
			}
			finally
			{
				this.updatingBounds = false;
			}
			this.rerouteAutomatically = archive.ReadBoolean();
		}

		#endregion
	}

	/// <summary>
	/// A connector: anything that has a start and an end plug point.
	/// </summary>
	public interface IConnector
	{
		/// <summary>Gets the plug point of the given end.</summary>
		PlugPoint GetPlugPoint(PlugPointType type);
	}

	/// <summary>
	/// A connector drawn between two elements: a routing line whose ends glue to their
	/// connection points.
	/// </summary>
	[Serializable]
	public class RoutingConnector : ElementRoutingLine, IConnector
	{
		/// <summary>
		/// Creates a connector between the two points.
		/// </summary>
		public RoutingConnector(Point2D startPoint, Point2D endPoint)
			: base(startPoint, endPoint)
		{
		}

		/// <summary>
		/// Creates a connector one inch long.
		/// </summary>
		public RoutingConnector()
			: base()
		{
		}

		/// <summary>
		/// Creates a connector that is about to be read from an archive.
		/// </summary>
		protected RoutingConnector(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}
	}
}
