namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// An end of a connector. Gluing it to a connection point (setting <see cref="ConnectedTo"/>)
	/// tells both owners and makes the connector follow the point when its element moves.
	/// </summary>
	[Serializable]
	public class PlugPoint : ElementPoint
	{
		#region Fields

		private PlugPointType type;
		[NonSerialized]
		private ConnectionPoint connectedTo;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the given end of a connector; its owner places it.
		/// </summary>
		public PlugPoint(PlugPointType type)
			: this(type, ElementPointPositionType.Custom)
		{
		}

		/// <summary>
		/// Creates the given end at an anchor of its owner.
		/// </summary>
		public PlugPoint(PlugPointType type, ElementPointPositionType positionType)
			: base(positionType)
		{
			this.type = type;
			this.ShapeType = ElementPointShapeType.Rectangle;
			this.ShapeSize = ElementPointShapeSize.Medium;
			this.FillColor = Color.White;
			this.OutlineColor = Color.Black;
		}

		/// <summary>
		/// Creates a plug point that is about to be read from an archive.
		/// </summary>
		protected PlugPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Creates a plug point of the element that is not one of its plug points (for testing
		/// where the end would go).
		/// </summary>
		public static PlugPoint CreateProxy(Element element, PlugPointType type, ElementPointPositionType positionType)
		{
			PlugPoint proxy = new PlugPoint(type, positionType);
			proxy.Owner = element;
			proxy.isProxy = true;
			return proxy;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets which end of the connector the point is.
		/// </summary>
		[Category("Connection")]
		public PlugPointType Type
		{
			get { return this.type; }
		}

		/// <summary>
		/// Gets or sets the connection point the end is glued to (null when free). Setting it
		/// unglues the end from its current point and glues it to the new one, telling both
		/// owners.
		/// </summary>
		[Browsable(false)]
		public ConnectionPoint ConnectedTo
		{
			get { return this.connectedTo; }
			set
			{
				if (this.connectedTo == value)
					return;
				if (this.connectedTo != null)
					this.Disconnect();
				if (value != null)
					this.Connect(value, true);
			}
		}

		/// <summary>
		/// Gets whether the end is glued.
		/// </summary>
		[Browsable(false)]
		public bool IsConnected
		{
			get { return this.connectedTo != null; }
		}

		#endregion

		#region Connecting

		/// <summary>
		/// Glues the end to the point; with <paramref name="notify"/> both owners are told (not
		/// while a document is loaded), and once every end of the connector is glued, the elements
		/// at its ends hear the join.
		/// </summary>
		internal void Connect(ConnectionPoint connectionPoint, bool notify)
		{
			Element plugOwner = this.Owner;
			Element pointOwner = connectionPoint.Owner;
			if (notify && plugOwner != null)
				plugOwner.RaisePluggingIntoConnectionPoint(this, connectionPoint);

			this.connectedTo = connectionPoint;
			connectionPoint.Connections.AddInternal(this);

			if (plugOwner != null)
				plugOwner.FollowConnectionPoint(this);

			if (!notify)
				return;
			if (pointOwner != null)
				pointOwner.RaiseConnectedToPlugPoint(connectionPoint, this);
			if (plugOwner == null)
				return;
			plugOwner.RaisePluggedIntoConnectionPoint(this, connectionPoint, new ConnectivityEventArgs(connectionPoint, this));
			foreach (PlugPoint other in plugOwner.PlugPoints)
				if (other.connectedTo == null)
					return;
			// The join is made: the element at each end is told of the point and plug at the other
			// end, with the direction of its own point; an element glued before hears of its own
			// point again, now that the connector's far end is there.
			foreach (PlugPoint own in plugOwner.PlugPoints)
			{
				Element owner = own.connectedTo.Owner;
				if (owner == null || owner == plugOwner)
					continue;
				if (own != this)
					owner.RaiseConnectedToPlugPoint(own.connectedTo, own);
				foreach (PlugPoint far in plugOwner.PlugPoints)
					if (far != own)
						owner.RaiseConnected(new ConnectivityEventArgs(far.connectedTo, far, own.connectedTo));
			}
		}

		/// <summary>
		/// Unglues the end, telling both owners.
		/// </summary>
		internal void Disconnect()
		{
			ConnectionPoint connectionPoint = this.connectedTo;
			if (connectionPoint == null)
				return;
			Element plugOwner = this.Owner;
			Element pointOwner = connectionPoint.Owner;
			ConnectivityEventArgs e = new ConnectivityEventArgs(connectionPoint, this);
			if (pointOwner != null)
				pointOwner.RaiseDisconnectingFromPlugPoint(connectionPoint, this, e);
			if (plugOwner != null)
				plugOwner.RaiseDisconnecting(e);

			connectionPoint.Connections.RemoveInternal(this);
			this.connectedTo = null;

			if (pointOwner != null)
				pointOwner.RaiseDisconnectedFromPlugPoint(connectionPoint, this);
			if (plugOwner != null)
				plugOwner.RaiseUnpluggedFromConnectionPoint(this, connectionPoint);
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Copies the end type; the copy is not glued.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			PlugPoint copy = shallowCopy as PlugPoint;
			if (copy == null)
				return;
			copy.type = this.type;
			copy.connectedTo = null;
		}

		#endregion
	}

	/// <summary>
	/// A point the user drags to change a property of its owner (the owner handles it through
	/// its element point callbacks).
	/// </summary>
	[Serializable]
	public class ControlPoint : ElementPoint
	{
		/// <summary>
		/// Creates a control point at an anchor of its owner plus an offset.
		/// </summary>
		public ControlPoint(ElementPointPositionType positionType, IPoint2DExtended offset)
			: base(positionType, offset)
		{
			this.ShapeType = ElementPointShapeType.Diamond;
			this.ShapeSize = ElementPointShapeSize.Medium;
			this.FillColor = Color.Yellow;
			this.OutlineColor = Color.Black;
		}

		/// <summary>
		/// Creates a control point that is about to be read from an archive.
		/// </summary>
		protected ControlPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}
	}

	/// <summary>
	/// The point an element rotates about.
	/// </summary>
	[Serializable]
	public class ElementPinPoint : ElementPoint
	{
		/// <summary>
		/// Creates a pin point at an anchor of its owner.
		/// </summary>
		public ElementPinPoint(ElementPointPositionType positionType)
			: base(positionType)
		{
			this.ShapeType = ElementPointShapeType.Circle;
			this.ShapeSize = ElementPointShapeSize.Medium;
			this.FillColor = Color.White;
			this.OutlineColor = Color.Black;
		}

		/// <summary>
		/// Creates a pin point at the centre.
		/// </summary>
		public ElementPinPoint()
			: this(ElementPointPositionType.Center)
		{
		}

		/// <summary>
		/// Creates a pin point that is about to be read from an archive.
		/// </summary>
		protected ElementPinPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}
	}

	/// <summary>
	/// A handle on the selection frame that resizes its owner.
	/// </summary>
	[Serializable]
	public class ResizeHandle : ElementPoint
	{
		/// <summary>
		/// Creates a handle at an anchor of its owner's frame.
		/// </summary>
		public ResizeHandle(ElementPointPositionType positionType)
			: base(positionType)
		{
			this.ShapeType = ElementPointShapeType.Rectangle;
			this.ShapeSize = ElementPointShapeSize.Medium;
			this.FillColor = Color.White;
			this.OutlineColor = Color.Black;
		}

		/// <summary>
		/// Creates a handle that is about to be read from an archive.
		/// </summary>
		protected ResizeHandle(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Dragging a handle with Ctrl resizes a copy.
		/// </summary>
		public override bool CanCopyDuringDrag
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the resize cursor of the handle's side.
		/// </summary>
		public override System.Windows.Forms.Cursor HoveredCursor
		{
			get
			{
				switch (this.PositionType)
				{
					case ElementPointPositionType.TopLeft:
					case ElementPointPositionType.BottomRight:
						return System.Windows.Forms.Cursors.SizeNWSE;
					case ElementPointPositionType.TopRight:
					case ElementPointPositionType.BottomLeft:
						return System.Windows.Forms.Cursors.SizeNESW;
					case ElementPointPositionType.TopCenter:
					case ElementPointPositionType.BottomCenter:
						return System.Windows.Forms.Cursors.SizeNS;
					default:
						return System.Windows.Forms.Cursors.SizeWE;
				}
			}
		}

		/// <summary>
		/// Gets the resize cursor while dragging.
		/// </summary>
		public override System.Windows.Forms.Cursor DraggedCursor
		{
			get { return this.HoveredCursor; }
		}
	}

	/// <summary>
	/// A handle at a corner of the selection frame that rotates its owner about its pin point.
	/// </summary>
	[Serializable]
	public class RotationPoint : ElementPoint
	{
		/// <summary>
		/// Creates a rotation handle at an anchor of its owner's frame.
		/// </summary>
		public RotationPoint(ElementPointPositionType positionType)
			: this(positionType, 0, 0)
		{
		}

		/// <summary>
		/// Creates a rotation handle twelve screen pixels from an anchor of its owner's frame, in
		/// the directions given (-1, 0 or 1 across and down).
		/// </summary>
		internal RotationPoint(ElementPointPositionType positionType, int directionX, int directionY)
			: base(positionType, new Point2DExtended(new MeasurementUnit(12.0 * directionX, MeasurementUnitType.Pixel), new MeasurementUnit(12.0 * directionY, MeasurementUnitType.Pixel)))
		{
			this.ShapeType = ElementPointShapeType.Circle;
			this.ShapeSize = ElementPointShapeSize.Small;
			this.FillColor = Color.LightGreen;
			this.OutlineColor = Color.Black;
		}

		/// <summary>
		/// Creates a handle that is about to be read from an archive.
		/// </summary>
		protected RotationPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Dragging a rotation handle with Ctrl rotates a copy.
		/// </summary>
		public override bool CanCopyDuringDrag
		{
			get { return true; }
		}
	}
}
