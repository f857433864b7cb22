namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	public abstract partial class Element
	{
		#region Fields

		[NonSerialized]
		private ArrayList pendingConnections;

		#endregion

		#region Point collections

		/// <summary>
		/// Gets the connection points of the element (connectors glue to them).
		/// </summary>
		[Browsable(false)]
		public ConnectionPointCollection ConnectionPoints
		{
			get
			{
				if (this.connectionPoints == null)
					this.connectionPoints = new ConnectionPointCollection(this);
				return this.connectionPoints;
			}
		}

		/// <summary>
		/// Gets the plug points of the element (the ends of a connector).
		/// </summary>
		[Browsable(false)]
		public PlugPointCollection PlugPoints
		{
			get
			{
				if (this.plugPoints == null)
					this.plugPoints = new PlugPointCollection(this);
				return this.plugPoints;
			}
		}

		/// <summary>
		/// Gets the control points of the element, built by <see cref="BuildControlPoints"/> when
		/// first asked for.
		/// </summary>
		[Browsable(false)]
		public ControlPointCollection ControlPoints
		{
			get
			{
				if (this.controlPoints == null)
				{
					ControlPointCollection points = this.BuildControlPoints();
					this.controlPoints = points ?? new ControlPointCollection(this);
					foreach (ElementPoint point in this.controlPoints)
						point.Owner = this;
				}
				return this.controlPoints;
			}
		}

		/// <summary>
		/// Builds the control points of the element; elements add theirs to the base list.
		/// </summary>
		protected virtual ControlPointCollection BuildControlPoints()
		{
			return new ControlPointCollection(this);
		}

		/// <summary>
		/// Gets the handles that resize the element (the eight anchors of its frame).
		/// </summary>
		[Browsable(false)]
		public ElementPointCollection ResizeHandles
		{
			get
			{
				if (this.resizeHandles == null)
				{
					this.resizeHandles = new ElementPointCollection(this);
					ElementPointPositionType[] anchors = new ElementPointPositionType[]
					{
						ElementPointPositionType.TopLeft, ElementPointPositionType.TopCenter, ElementPointPositionType.TopRight,
						ElementPointPositionType.MiddleRight, ElementPointPositionType.BottomRight, ElementPointPositionType.BottomCenter,
						ElementPointPositionType.BottomLeft, ElementPointPositionType.MiddleLeft
					};
					if ((this.Capabilities & ElementCapabilities.Resize) != 0)
					{
						foreach (ElementPointPositionType anchor in anchors)
							this.resizeHandles.Add(new ResizeHandle(anchor));
					}
				}
				return this.resizeHandles;
			}
		}

		/// <summary>
		/// Gets the handles that rotate the element (the four corners of its frame).
		/// </summary>
		[Browsable(false)]
		public ElementPointCollection RotationPoints
		{
			get
			{
				if (this.rotationPoints == null)
				{
					this.rotationPoints = new ElementPointCollection(this);
					if ((this.Capabilities & ElementCapabilities.Rotate) != 0)
					{
						// A little outside the corners, so they do not cover the resize handles.
						this.rotationPoints.Add(new RotationPoint(ElementPointPositionType.TopLeft, -1, -1));
						this.rotationPoints.Add(new RotationPoint(ElementPointPositionType.TopRight, 1, -1));
						this.rotationPoints.Add(new RotationPoint(ElementPointPositionType.BottomRight, 1, 1));
						this.rotationPoints.Add(new RotationPoint(ElementPointPositionType.BottomLeft, -1, 1));
					}
				}
				return this.rotationPoints;
			}
		}

		/// <summary>
		/// Gets where the element's start plug point lies (container coordinates), or an empty
		/// point when it has none.
		/// </summary>
		[Browsable(false)]
		public Point2D StartPoint
		{
			get
			{
				PlugPoint plug = this.plugPoints == null ? null : this.plugPoints.Find(PlugPointType.Start);
				return plug == null ? Point2D.Empty : plug.Location;
			}
		}

		/// <summary>
		/// Gets where the element's end plug point lies (container coordinates), or an empty point
		/// when it has none.
		/// </summary>
		[Browsable(false)]
		public Point2D EndPoint
		{
			get
			{
				PlugPoint plug = this.plugPoints == null ? null : this.plugPoints.Find(PlugPointType.End);
				return plug == null ? Point2D.Empty : plug.Location;
			}
		}

		/// <summary>
		/// Gets or sets the point the element rotates about.
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		public virtual ElementPinPoint PinPoint
		{
			get { return this.pinPoint; }
			set
			{
				if (value != null && value != this.pinPoint)
				{
					this.RaisePropertyChangingEvent("PinPoint", true);
					this.pinPoint = value;
					this.pinPoint.Owner = this;
					this.Invalidate();
					this.RaisePropertyChangedEvent("PinPoint", true);
				}
			}
		}

		/// <summary>
		/// Creates the pin point of a new element.
		/// </summary>
		protected virtual ElementPinPoint CreatePinPoint()
		{
			return new ElementPinPoint(ElementPointPositionType.Center);
		}

		/// <summary>
		/// Enumerates all points of the element of the given kind.
		/// </summary>
		internal IEnumerable GetElementPoints(Type type)
		{
			ArrayList points = new ArrayList();
			if (type == null)
				type = typeof(ElementPoint);
			if (typeof(ConnectionPoint).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ConnectionPoint)))
				foreach (ElementPoint point in this.ConnectionPoints)
					if (type.IsInstanceOfType(point)) points.Add(point);
			if (typeof(PlugPoint).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(PlugPoint)))
				foreach (ElementPoint point in this.PlugPoints)
					if (type.IsInstanceOfType(point)) points.Add(point);
			if (type.IsAssignableFrom(typeof(ResizeHandle)))
				foreach (ElementPoint point in this.ResizeHandles)
					if (type.IsInstanceOfType(point)) points.Add(point);
			if (type.IsAssignableFrom(typeof(RotationPoint)))
				foreach (ElementPoint point in this.RotationPoints)
					if (type.IsInstanceOfType(point)) points.Add(point);
			if (type.IsAssignableFrom(typeof(ControlPoint)) || typeof(ControlPoint).IsAssignableFrom(type))
				foreach (ElementPoint point in this.ControlPoints)
					if (type.IsInstanceOfType(point)) points.Add(point);
			if (this.pinPoint != null && type.IsInstanceOfType(this.pinPoint))
				points.Add(this.pinPoint);
			return points;
		}

		/// <summary>
		/// Gets whether the element has visible points of the given kind.
		/// </summary>
		public bool HasVisibleElementPoints(Type type)
		{
			return this.HasVisibleElementPoints(type, true);
		}

		/// <summary>
		/// Gets whether the element has points of the given kind; with
		/// <paramref name="visibleOnly"/> only points that are visible and that the behaviour
		/// shows in the element's present state count.
		/// </summary>
		public virtual bool HasVisibleElementPoints(Type type, bool visibleOnly)
		{
			if (visibleOnly && !this.IsElementPointKindShown(type, this.selected))
				return false;
			foreach (ElementPoint point in this.GetElementPoints(type))
			{
				if (!visibleOnly || point.Visible)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets whether the point is visible and of a kind the behaviour shows in the element's
		/// present state (normal or selected).
		/// </summary>
		private bool IsElementPointShown(ElementPoint point)
		{
			return point.Visible && this.IsElementPointKindShown(point.GetType(), this.selected);
		}

		/// <summary>
		/// Gets whether the behaviour shows points of the kind in the state.
		/// </summary>
		private bool IsElementPointKindShown(Type type, bool selectedState)
		{
			if (this.behavior == null || type == null)
				return true;
			ShowElementAttributes shown = selectedState ? this.behavior.ShowInSelectedState : this.behavior.ShowInNormalState;
			if (typeof(ConnectionPoint).IsAssignableFrom(type))
				return (shown & ShowElementAttributes.ConnectionPoints) != 0;
			if (typeof(PlugPoint).IsAssignableFrom(type))
				return (shown & ShowElementAttributes.PlugPoints) != 0;
			if (typeof(ControlPoint).IsAssignableFrom(type))
				return (shown & ShowElementAttributes.ControlPoints) != 0;
			if (typeof(ResizeHandle).IsAssignableFrom(type))
				return (shown & ShowElementAttributes.ResizeHandles) != 0;
			if (typeof(RotationPoint).IsAssignableFrom(type))
				return (shown & ShowElementAttributes.RotationPoints) != 0;
			if (typeof(ElementPinPoint).IsAssignableFrom(type))
				return (shown & ShowElementAttributes.PinPoint) != 0;
			return true;
		}

		/// <summary>
		/// Gets the rectangle around the points of the kind (container coordinates).
		/// </summary>
		public Rectangle2D GetElementPointsBounds(Type type, bool onlyVisible)
		{
			Rectangle2D result = Rectangle2D.Empty;
			bool first = true;
			foreach (ElementPoint point in this.GetElementPoints(type))
			{
				if (onlyVisible && !this.IsElementPointShown(point))
					continue;
				Rectangle2D bounds = point.Bounds;
				if (first)
				{
					result = bounds;
					first = false;
				}
				else
				{
					result = Rectangle2D.Union(result, bounds);
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the point of the kind closest to the location (container coordinates).
		/// </summary>
		public ElementPoint GetClosestElementPoint(Type type, Point2D location)
		{
			return this.GetClosestElementPoint(type, location, false);
		}

		/// <summary>
		/// Gets the point of the kind closest to the location (container coordinates), only among
		/// visible points when <paramref name="onlyVisible"/> is set.
		/// </summary>
		public ElementPoint GetClosestElementPoint(Type type, Point2D location, bool onlyVisible)
		{
			ElementPoint closest = null;
			double best = double.MaxValue;
			MeasurementUnitType unitType = location.X.UnitType;
			foreach (ElementPoint point in this.GetElementPoints(type))
			{
				if (onlyVisible && !this.IsElementPointShown(point))
					continue;
				double distance = SquaredDistance(point.Location, location, unitType);
				if (distance < best)
				{
					best = distance;
					closest = point;
				}
			}
			return closest;
		}

		/// <summary>
		/// Gets the point of the kind whose marker (grown by the pad) contains the location, or null.
		/// </summary>
		public ElementPoint HitTestElementPoint(Type type, Point2D location, IMeasurementUnit padWidth, bool onlyVisible)
		{
			MeasurementUnitType unitType = location.X.UnitType;
			MeasurementUnit pad = padWidth == null ? MeasurementUnit.Empty : new MeasurementUnit(padWidth);
			ElementPoint closest = null;
			double best = double.MaxValue;
			foreach (ElementPoint point in this.GetElementPoints(type))
			{
				if (onlyVisible && !this.IsElementPointShown(point))
					continue;
				Rectangle2D bounds = point.Bounds;
				Rectangle2D grown = Rectangle2D.FromLTRB(bounds.Left - pad, bounds.Top - pad, bounds.Right + pad, bounds.Bottom + pad);
				if (grown.Contains(location))
				{
					// On a tie the later kind wins: a resize handle over an edge's connection point, a
					// control point (drawn over the handles) over a resize handle.
					double distance = SquaredDistance(point.Location, location, unitType);
					if (distance <= best)
					{
						best = distance;
						closest = point;
					}
				}
			}
			return closest;
		}

		internal static double SquaredDistance(Point2D a, Point2D b, MeasurementUnitType unitType)
		{
			double dx = MeasurementUnit.ConvertValue(a.X, unitType) - MeasurementUnit.ConvertValue(b.X, unitType);
			double dy = MeasurementUnit.ConvertValue(a.Y, unitType) - MeasurementUnit.ConvertValue(b.Y, unitType);
			return dx * dx + dy * dy;
		}

		#endregion

		#region Element point callbacks

		/// <summary>
		/// Gets the element's rectangle before its rotation and flip, the frame point anchors
		/// lie on.
		/// </summary>
		[Browsable(false)]
		public virtual Rectangle2D UntransformedBounds
		{
			get { return this.Bounds; }
		}

		/// <summary>
		/// Gets the location of one of the element's points (container coordinates): from the
		/// element's callback when it places the point, else from the point's anchor and offset.
		/// </summary>
		internal Point2D GetElementPointLocation(ElementPoint point)
		{
			if (this.GetElementPointCallbackSupported(point))
				return this.GetElementPointLocationCallback(point);
			return this.GetDefaultElementPointLocation(point);
		}

		/// <summary>
		/// Gets the location of a point from its anchor and offset on the untransformed
		/// rectangle, mapped through the rotation and flip.
		/// </summary>
		protected Point2D GetDefaultElementPointLocation(ElementPoint point)
		{
			Rectangle2D rect = this.UntransformedBounds;
			Point2D anchor = this.GetPointAnchor(point.PositionType);
			Size2D offset = ElementPoint.ResolveOffset(point.Offset, rect);
			return this.GetTransformedPoint(new Point2D(anchor.X + offset.Width, anchor.Y + offset.Height));
		}

		/// <summary>
		/// Gets the anchor of the points of the position type on the untransformed rectangle.
		/// </summary>
		internal virtual Point2D GetPointAnchor(ElementPointPositionType positionType)
		{
			return ElementPoint.GetAnchor(this.UntransformedBounds, positionType);
		}

		/// <summary>
		/// Gets whether the element places and moves the point itself (through
		/// <see cref="GetElementPointLocationCallback"/> and <see cref="MoveElementPointCallback"/>).
		/// </summary>
		public virtual bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			return false;
		}

		/// <summary>
		/// Gets the location of a point the element places itself (container coordinates). The
		/// base places it by its anchor and offset.
		/// </summary>
		public virtual Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			return this.GetDefaultElementPointLocation(elementPoint);
		}

		/// <summary>
		/// Gets whether the point may be dragged by the offset (container coordinates); with
		/// <paramref name="allowAdjustingOffset"/> the element may shorten the offset.
		/// </summary>
		public virtual bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// Drags a point the element places itself by the offset (container coordinates). The base
		/// moves the point's offset.
		/// </summary>
		public virtual void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			this.MovePointOffset(elementPoint, offset);
		}

		/// <summary>
		/// Gets whether the point may be dragged by the offset: the element's callback for points
		/// it handles, the built-in rules (resize, rotate, pin) for the others.
		/// </summary>
		internal bool CanMoveElementPoint(ElementPoint point, ref Size2D offset, bool allowAdjustingOffset)
		{
			if (point is ResizeHandle)
				return (this.Capabilities & ElementCapabilities.Resize) != 0 && (this.behavior == null || (this.behavior.Protection & Protection.Sizable) == 0);
			if (point is RotationPoint)
				return (this.Capabilities & ElementCapabilities.Rotate) != 0 && (this.behavior == null || (this.behavior.Protection & Protection.RotationProtection) == 0);
			if (this.MovesOwnElementPoint(point))
				return true;
			return this.CanMoveElementPointCallback(point, ref offset, allowAdjustingOffset);
		}

		/// <summary>
		/// Drags a point of the element by the offset (container coordinates); a point the element
		/// moves through its callback has the element drawn again, as a moved offset does.
		/// </summary>
		internal void MoveElementPoint(ElementPoint point, Size2D offset)
		{
			ResizeHandle handle = point as ResizeHandle;
			if (handle != null)
			{
				this.ResizeByHandle(handle, offset);
				return;
			}
			RotationPoint rotation = point as RotationPoint;
			if (rotation != null)
			{
				this.RotateByHandle(rotation, offset);
				return;
			}
			if (this.MovesOwnElementPoint(point))
			{
				this.MoveOwnElementPoint(point, offset);
				return;
			}
			if (point is ElementPinPoint || !this.GetElementPointCallbackSupported(point))
			{
				this.MovePointOffset(point, offset);
				return;
			}
			this.MoveElementPointCallback(point, offset);
			this.Invalidate();
		}

		/// <summary>
		/// Gets whether the point is one the element moves itself, past the callbacks its
		/// subclasses override (a routing line's ends).
		/// </summary>
		internal virtual bool MovesOwnElementPoint(ElementPoint point)
		{
			return false;
		}

		/// <summary>
		/// Drags a point the element moves itself by the offset (container coordinates).
		/// </summary>
		internal virtual void MoveOwnElementPoint(ElementPoint point, Size2D offset)
		{
		}

		/// <summary>
		/// Moves a point's offset by a container vector.
		/// </summary>
		protected void MovePointOffset(ElementPoint point, Size2D offset)
		{
			Size2D local = this.GetInvertedVector(offset);
			Point2D current = ElementPoint.OffsetToPoint(point.Offset);
			Size2D resolved = ElementPoint.ResolveOffset(point.Offset, this.UntransformedBounds);
			point.Offset = new Point2DExtended(new Point2D(resolved.Width + local.Width, resolved.Height + local.Height));
			this.Invalidate();
		}

		/// <summary>
		/// Resizes the element by dragging a handle (the base element has no size).
		/// </summary>
		protected virtual void ResizeByHandle(ResizeHandle handle, Size2D offset)
		{
		}

		/// <summary>
		/// Rotates the element by dragging a rotation handle (the base element does not rotate).
		/// </summary>
		protected virtual void RotateByHandle(RotationPoint handle, Size2D offset)
		{
		}

		/// <summary>
		/// Called when a drag of one of the element's points ended.
		/// </summary>
		protected internal virtual void OnElementPointMoveCompleted(ElementPoint point)
		{
		}

		#endregion

		#region Gluing

		/// <summary>
		/// Gets whether the element's point may be glued at all.
		/// </summary>
		public virtual bool CanGlue(ElementPoint elementPoint)
		{
			if (elementPoint == null)
				return false;
			if (this.behavior != null && (this.behavior.Protection & Protection.Connections) != 0)
				return false;
			return (this.Capabilities & ElementCapabilities.Connect) != 0;
		}

		/// <summary>
		/// Gets whether the plug point may be glued to the connection point (one of this
		/// element's).
		/// </summary>
		public virtual bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			PlugPoint plug = plugPoint as PlugPoint;
			ConnectionPoint point = connectionPoint as ConnectionPoint;
			if (plug == null || point == null)
				return false;
			if (plug.Owner == this)
				return false;
			if (!this.CanGlue(point))
				return false;
			if (plug.ConnectedTo != point && !point.CanTakeConnection)
				return false;
			return true;
		}

		/// <summary>
		/// Glues the plug point to the connection point (one of this element's). Returns whether
		/// it glued.
		/// </summary>
		public bool Glue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			if (!this.CanGlue(plugPoint, connectionPoint))
				return false;
			((PlugPoint)plugPoint).ConnectedTo = (ConnectionPoint)connectionPoint;
			return true;
		}

		/// <summary>
		/// Gets whether plug points may be glued anywhere on the element.
		/// </summary>
		public virtual bool CanGlueDynamically()
		{
			return false;
		}

		/// <summary>
		/// Gets whether the plug point may be glued anywhere on the element.
		/// </summary>
		public virtual bool CanGlueDynamically(ElementPoint plugPoint)
		{
			return this.CanGlueDynamically() && plugPoint is PlugPoint && plugPoint.Owner != this;
		}

		/// <summary>
		/// Glues the plug point where it lies on the element, making a connection point there.
		/// Returns the new point, or null.
		/// </summary>
		public ConnectionPoint GlueDynamically(ElementPoint plugPoint)
		{
			if (!this.CanGlueDynamically(plugPoint))
				return null;
			Point2D location = plugPoint.Location;
			if (plugPoint.Owner != null && plugPoint.Owner.Container != this.container)
			{
				location = CoordinateConverter.ContainerToWorld(plugPoint.Owner, location);
				location = CoordinateConverter.WorldToContainer(this, location);
			}
			ConnectionPoint point = this.CreateDynamicConnectionPoint(location);
			if (point == null)
				return null;
			this.ConnectionPoints.Add(point);
			((PlugPoint)plugPoint).ConnectedTo = point;
			return point;
		}

		/// <summary>
		/// Creates a connection point at the location (container coordinates) for a dynamic glue.
		/// </summary>
		protected virtual ConnectionPoint CreateDynamicConnectionPoint(Point2D point)
		{
			// The place is kept as fractions of the width and height, so it stays on the outline
			// when the element is resized.
			Point2D local = this.GetInvertedPoint(point);
			Rectangle2D rect = this.UntransformedBounds;
			double width = rect.Width.Value, height = rect.Height.Value;
			MeasurementUnit x = width == 0 ? new MeasurementUnit(0.0, MeasurementUnitType.WidthPercentage) :
				new MeasurementUnit((local.X - rect.Left) / rect.Width, MeasurementUnitType.WidthPercentage);
			MeasurementUnit y = height == 0 ? new MeasurementUnit(0.0, MeasurementUnitType.HeightPercentage) :
				new MeasurementUnit((local.Y - rect.Top) / rect.Height, MeasurementUnitType.HeightPercentage);
			return new DynamicConnectionPoint(ConnectionPointType.InputOutput, new Point2DExtended(x, y));
		}

		/// <summary>
		/// Makes the connection points' owner this element again (after points were added or
		/// replaced).
		/// </summary>
		protected virtual void HookConnectionPointsEvents()
		{
			foreach (ConnectionPoint point in this.ConnectionPoints)
				point.Owner = this;
			foreach (PlugPoint point in this.PlugPoints)
				point.Owner = this;
		}

		/// <summary>
		/// Moves the connector ends glued to the element's connection points to where the points
		/// are now (after the element moved or changed).
		/// </summary>
		protected internal void UpdateGluedPlugPoints()
		{
			if (this.connectionPoints == null)
				return;
			foreach (ConnectionPoint point in this.connectionPoints)
			{
				if (point.ConnectionsCount == 0)
					continue;
				PlugPoint[] plugs = new PlugPoint[point.ConnectionsCount];
				((ICollection)point.Connections).CopyTo(plugs, 0);
				foreach (PlugPoint plug in plugs)
				{
					if (plug.Owner != null && plug.Owner != this)
						plug.Owner.FollowConnectionPoint(plug);
				}
			}
		}

		/// <summary>
		/// Moves the element's plug point to the connection point it is glued to. The base element
		/// has no ends to move.
		/// </summary>
		protected internal virtual void FollowConnectionPoint(PlugPoint plugPoint)
		{
		}

		#endregion

		#region Connection notifications

		internal void RaisePluggingIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
			this.OnPluggingIntoConnectionPoint(plugPoint, connectionPoint);
		}

		internal void RaisePluggedIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint, ConnectivityEventArgs e)
		{
			this.OnPluggedIntoConnectionPoint(plugPoint, connectionPoint);
			this.OnConnected(e);
		}

		internal void RaiseConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			this.OnConnectedToPlugPoint(connectionPoint, plugPoint);
		}

		internal void RaiseConnected(ConnectivityEventArgs e)
		{
			this.OnConnected(e);
		}

		internal void RaiseDisconnectingFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint, ConnectivityEventArgs e)
		{
			this.OnDisconnectingFromPlugPoint(connectionPoint, plugPoint);
			this.OnDisconnecting(e);
		}

		internal void RaiseDisconnecting(ConnectivityEventArgs e)
		{
			this.OnDisconnecting(e);
		}

		internal void RaiseDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			this.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			this.Invalidate();
		}

		internal void RaiseUnpluggedFromConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
			this.OnUnpluggedFromConnectionPoint(plugPoint, connectionPoint);
			this.Invalidate();
		}

		/// <summary>
		/// Occurs when a connector glued to one of the element's connection points is glued at all
		/// its ends (the join is made), or one of the element's plug points was glued.
		/// </summary>
		public event EventHandler Connected;

		/// <summary>
		/// Occurs before a connection of the element comes apart.
		/// </summary>
		public event EventHandler Disconnecting;

		/// <summary>Called when a plug point was glued to one of the element's connection points.</summary>
		protected virtual void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
		}

		/// <summary>Called before a plug point comes off one of the element's connection points.</summary>
		protected virtual void OnDisconnectingFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
		}

		/// <summary>Called after a plug point came off one of the element's connection points.</summary>
		protected virtual void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
		}

		/// <summary>Called before one of the element's plug points is glued to a connection point.</summary>
		protected virtual void OnPluggingIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
		}

		/// <summary>Called after one of the element's plug points was glued to a connection point.</summary>
		protected virtual void OnPluggedIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
		}

		/// <summary>Called after one of the element's plug points came off a connection point.</summary>
		protected virtual void OnUnpluggedFromConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
		{
		}

		/// <summary>Raises <see cref="Connected"/>.</summary>
		protected virtual void OnConnected(ConnectivityEventArgs e)
		{
			if (this.Connected != null)
				this.Connected(this, e);
			this.Invalidate();
		}

		/// <summary>Raises <see cref="Disconnecting"/>.</summary>
		protected virtual void OnDisconnecting(ConnectivityEventArgs e)
		{
			if (this.Disconnecting != null)
				this.Disconnecting(this, e);
		}

		#endregion

		#region Connected elements

		/// <summary>
		/// Gets the elements at the far ends of the connectors glued to the element's points of
		/// the flow direction (for a connector: the elements its ends of that direction are glued
		/// to).
		/// </summary>
		public SimpleElementCollection GetConnectedElements(ConnectionFlow flow)
		{
			return this.GetConnectedElements(flow, false);
		}

		/// <summary>
		/// Gets the elements connected in the flow direction: the elements at the far ends of the
		/// connectors, never the connectors between. With <paramref name="excludeConnectors"/>
		/// far elements that are connectors themselves (streams) are left out too: the controllers
		/// that ask so take units only here and streams through OnConnectedToPlugPoint.
		/// </summary>
		public SimpleElementCollection GetConnectedElements(ConnectionFlow flow, bool excludeConnectors)
		{
			SimpleElementCollection result = new SimpleElementCollection();
			// A connector: its start end leads upstream (input), its end end downstream (output).
			foreach (PlugPoint plug in this.PlugPoints)
			{
				if (plug.ConnectedTo == null || plug.ConnectedTo.Owner == null || (excludeConnectors && plug.ConnectedTo.Owner is ElementRoutingLine))
					continue;
				bool upstream = plug.Type == PlugPointType.Start;
				if ((flow == ConnectionFlow.Input && upstream) || (flow == ConnectionFlow.Output && !upstream) || flow == ConnectionFlow.BiDirectional)
					AddOnce(result, plug.ConnectedTo.Owner);
			}
			// The element's connection points of the direction, through the connectors glued there.
			foreach (ConnectionPoint point in this.ConnectionPoints)
			{
				if (!MatchesFlow(point.Type, flow))
					continue;
				for (int i = 0; i < point.ConnectionsCount; i++)
				{
					Element connector = point.Connections[i].Owner;
					if (connector == null || connector == this)
						continue;
					foreach (PlugPoint other in connector.PlugPoints)
					{
						if (other == point.Connections[i] || other.ConnectedTo == null)
							continue;
						Element farElement = other.ConnectedTo.Owner;
						if (farElement != null && farElement != this && !(excludeConnectors && farElement is ElementRoutingLine))
							AddOnce(result, farElement);
					}
				}
			}
			return result;
		}

		private static bool MatchesFlow(ConnectionPointType type, ConnectionFlow flow)
		{
			if (flow == ConnectionFlow.BiDirectional || type == ConnectionPointType.Undefined)
				return true;
			if (flow == ConnectionFlow.Input)
				return (type & ConnectionPointType.Input) != 0;
			return (type & ConnectionPointType.Output) != 0;
		}

		private static void AddOnce(SimpleElementCollection list, Element element)
		{
			if (!list.Contains(element))
				list.Add(element);
		}

		#endregion

		#region Saving points and connections

		/// <summary>
		/// Writes the connection points of the element, then, for each plug point, the connection
		/// point it is glued to.
		/// </summary>
		private void SerializeConnections(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			int count = this.connectionPoints == null ? 0 : this.connectionPoints.Count;
			archive.Write(count);
			for (int i = 0; i < count; i++)
				archive.WriteObject(this.connectionPoints[i]);

			count = this.plugPoints == null ? 0 : this.plugPoints.Count;
			archive.Write(count);
			for (int i = 0; i < count; i++)
			{
				ConnectionPoint target = this.plugPoints[i].ConnectedTo;
				archive.WriteObject(target != null && target.Owner != null ? target : null);
			}
		}

		/// <summary>
		/// Reads what <see cref="SerializeConnections"/> wrote. The plug points are glued once the
		/// points they were glued to are back in their elements
		/// (<see cref="ResolvePendingConnections"/>).
		/// </summary>
		private void DeserializeConnections(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			int count = archive.ReadInt32();
			ConnectionPointCollection points = this.ConnectionPoints;
			for (int i = 0; i < count; i++)
			{
				ConnectionPoint point = archive.ReadObject() as ConnectionPoint;
				if (point != null && !points.Contains(point))
					points.Add(point);
			}

			count = archive.ReadInt32();
			this.pendingConnections = null;
			for (int i = 0; i < count; i++)
			{
				ConnectionPoint target = archive.ReadObject() as ConnectionPoint;
				if (target == null)
					continue;
				PendingConnection pending = new PendingConnection();
				pending.PlugIndex = i;
				pending.TargetPoint = target;
				if (this.pendingConnections == null)
					this.pendingConnections = new ArrayList();
				this.pendingConnections.Add(pending);
			}
		}

		/// <summary>
		/// Glues the plug points waiting for their connection points (after a load or a paste),
		/// for every element on the element's page whose points are there by now. Called when the
		/// element becomes part of a document.
		/// </summary>
		protected void ResolvePendingConnections()
		{
			this.ResolveOwnPendingConnections();
			Page page = this.Page;
			if (page != null)
				ResolvePendingConnections(page);
		}

		internal static void ResolvePendingConnections(IElementContainer container)
		{
			if (container == null || container.Elements == null)
				return;
			foreach (object item in container.Elements)
			{
				Element element = item as Element;
				if (element == null)
					continue;
				element.ResolveOwnPendingConnections();
				IElementContainer inner = element as IElementContainer;
				if (inner != null)
					ResolvePendingConnections(inner);
			}
		}

		/// <summary>
		/// Glues this element's waiting plug points where their connection points are ready (in
		/// an element).
		/// </summary>
		internal void ResolveOwnPendingConnections()
		{
			if (this.pendingConnections == null)
				return;
			for (int i = this.pendingConnections.Count - 1; i >= 0; i--)
			{
				PendingConnection pending = (PendingConnection)this.pendingConnections[i];
				if (pending.PlugIndex >= this.PlugPoints.Count)
				{
					this.pendingConnections.RemoveAt(i);
					continue;
				}
				ConnectionPoint target = pending.TargetPoint;
				if (target == null && pending.Target != null)
				{
					ConnectionPointCollection points = pending.Target.ConnectionPoints;
					if (!string.IsNullOrEmpty(pending.PointName))
						target = points[pending.PointName];
					if (target == null && pending.PointIndex >= 0 && pending.PointIndex < points.Count)
						target = points[pending.PointIndex];
				}
				if (target == null || target.Owner == null)
					continue;
				this.PlugPoints[pending.PlugIndex].Connect(target, false);
				this.pendingConnections.RemoveAt(i);
			}
			if (this.pendingConnections.Count == 0)
				this.pendingConnections = null;
		}

		/// <summary>
		/// Records a connection of the plug point (by index) to a connection point of the target
		/// (by name, else by index), made once the target's points are there (at the latest when
		/// the element becomes part of a document).
		/// </summary>
		internal void AddPendingConnection(int plugIndex, Element target, int pointIndex, string pointName)
		{
			PendingConnection pending = new PendingConnection();
			pending.PlugIndex = plugIndex;
			pending.Target = target;
			pending.PointIndex = pointIndex;
			pending.PointName = pointName;
			if (this.pendingConnections == null)
				this.pendingConnections = new ArrayList();
			this.pendingConnections.Add(pending);
		}

		/// <summary>
		/// Gets, for the plug point (by index), the element and the connection point (index and
		/// name) it is glued to or waits for; false when it is free.
		/// </summary>
		internal bool GetPlugTarget(int plugIndex, out Element target, out int pointIndex, out string pointName)
		{
			target = null;
			pointIndex = -1;
			pointName = null;
			ConnectionPoint point = this.PlugPoints[plugIndex].ConnectedTo;
			if (point != null && point.Owner != null)
			{
				target = point.Owner;
				pointIndex = target.ConnectionPoints.IndexOf(point);
				pointName = point.Name;
				return true;
			}
			if (this.pendingConnections != null)
			{
				foreach (PendingConnection pending in this.pendingConnections)
				{
					if (pending.PlugIndex != plugIndex)
						continue;
					if (pending.TargetPoint != null)
					{
						target = pending.TargetPoint.Owner;
						pointIndex = target == null ? -1 : target.ConnectionPoints.IndexOf(pending.TargetPoint);
						pointName = pending.TargetPoint.Name;
					}
					else
					{
						target = pending.Target;
						pointIndex = pending.PointIndex;
						pointName = pending.PointName;
					}
					return target != null;
				}
			}
			return false;
		}

		/// <summary>
		/// A plug point connection waiting for its connection point.
		/// </summary>
		private class PendingConnection
		{
			public int PlugIndex;
			public ConnectionPoint TargetPoint;
			public Element Target;
			public int PointIndex;
			public string PointName;
		}

		#endregion
	}
}
