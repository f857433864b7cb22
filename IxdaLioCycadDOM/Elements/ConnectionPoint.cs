namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A point of an element that connectors glue to: it has a direction
	/// (<see cref="ConnectionPointType"/>), a name, and the plug points glued to it.
	/// </summary>
	[Serializable]
	public class ConnectionPoint : ElementPoint
	{
		#region Fields

		private ConnectionPointType type;
		private ConnectionCollection connections;
		private MaxLimit connectionsLimit = MaxLimit.NoLimit;
		private string product = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a connection point of the given direction at an anchor of its owner.
		/// </summary>
		public ConnectionPoint(ConnectionPointType type, ElementPointPositionType positionType)
			: base(positionType)
		{
			this.type = type;
			this.SetDefaultLook();
		}

		/// <summary>
		/// Creates a named connection point of the given direction at an anchor of its owner.
		/// </summary>
		public ConnectionPoint(ConnectionPointType type, ElementPointPositionType positionType, string name)
			: this(type, positionType)
		{
			this.Name = name;
		}

		/// <summary>
		/// Creates a connection point at an anchor of its owner plus an offset.
		/// </summary>
		public ConnectionPoint(ConnectionPointType type, ElementPointPositionType positionType, IPoint2DExtended offset)
			: base(positionType, offset)
		{
			this.type = type;
			this.SetDefaultLook();
		}

		/// <summary>
		/// Creates a named connection point at an anchor of its owner plus an offset.
		/// </summary>
		public ConnectionPoint(ConnectionPointType type, ElementPointPositionType positionType, IPoint2DExtended offset, string name)
			: this(type, positionType, offset)
		{
			this.Name = name;
		}

		/// <summary>
		/// Creates a connection point that is about to be read from an archive.
		/// </summary>
		protected ConnectionPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
			this.SetDefaultLook();
		}

		private void SetDefaultLook()
		{
			this.ShapeType = ElementPointShapeType.Cross;
			this.ShapeSize = ElementPointShapeSize.Medium;
			this.FillColor = Color.White;
			this.OutlineColor = Color.Blue;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the direction of the point.
		/// </summary>
		[Category("Connection")]
		[Description("The direction of the point.")]
		public ConnectionPointType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		/// <summary>
		/// Gets the plug points glued to the point.
		/// </summary>
		[Browsable(false)]
		public ConnectionCollection Connections
		{
			get
			{
				if (this.connections == null)
					this.connections = new ConnectionCollection(this);
				return this.connections;
			}
		}

		/// <summary>
		/// Gets the number of plug points glued to the point.
		/// </summary>
		[Browsable(false)]
		public int ConnectionsCount
		{
			get { return this.connections == null ? 0 : this.connections.Count; }
		}

		/// <summary>
		/// Gets or sets the most plug points the point takes.
		/// </summary>
		[Category("Connection")]
		[Description("The most plug points the point takes.")]
		public MaxLimit ConnectionsLimit
		{
			get { return this.connectionsLimit; }
			set { this.connectionsLimit = value; }
		}

		/// <summary>
		/// Gets whether the point takes another plug point.
		/// </summary>
		[Browsable(false)]
		public bool CanTakeConnection
		{
			get { return this.connectionsLimit == MaxLimit.NoLimit || this.ConnectionsCount < (int)this.connectionsLimit; }
		}

		/// <summary>
		/// Gets or sets the product the point carries.
		/// </summary>
		[Category("Connection")]
		[Description("The product the point carries.")]
		public string Product
		{
			get { return this.product; }
			set { this.product = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets a description of the point: its owner's and its own name.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get
			{
				if (this.Owner != null)
					return this.Owner.Description + " - " + this.Name;
				return this.Name;
			}
		}

		#endregion

		#region Cloning and serialization

		/// <summary>
		/// Copies the direction, limit and product; the copy has no connections.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			ConnectionPoint copy = shallowCopy as ConnectionPoint;
			if (copy == null)
				return;
			copy.type = this.type;
			copy.connectionsLimit = this.connectionsLimit;
			copy.product = this.product;
			copy.connections = null;
		}

		/// <summary>
		/// Writes the point (its connections are written by the plug points).
		/// </summary>
		public override void Serialize(StructuredSerializationArchive archive)
		{
			base.Serialize(archive);
			this.SerializePoint(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write((int)this.type);
			archive.Write((int)this.connectionsLimit);
			archive.Write(this.product);
		}

		/// <summary>
		/// Reads the point whatever parts are asked for (a connection point is always read whole).
		/// </summary>
		public override void Deserialize(StructuredDeserializationArchive archive, int parts)
		{
			this.Deserialize(archive);
		}

		/// <summary>
		/// Reads what <see cref="Serialize"/> wrote.
		/// </summary>
		public virtual void Deserialize(StructuredDeserializationArchive archive)
		{
			this.DeserializeParts(archive, ObjectInfoPart | DataPart);
			this.DeserializePoint(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.type = (ConnectionPointType)archive.ReadInt32();
			this.connectionsLimit = (MaxLimit)archive.ReadInt32();
			this.product = archive.ReadString() ?? string.Empty;
		}

		#endregion
	}

	/// <summary>
	/// A connection point made where a connector was glued to an element that takes glue
	/// anywhere; it lies on the element's outline.
	/// </summary>
	[Serializable]
	public class DynamicConnectionPoint : ConnectionPoint
	{
		/// <summary>
		/// Creates a dynamic connection point at the offset from its owner's top-left corner.
		/// </summary>
		public DynamicConnectionPoint(ConnectionPointType type, IPoint2DExtended offset)
			: base(type, ElementPointPositionType.Absolute, offset, "Dynamic")
		{
		}

		/// <summary>
		/// Creates a dynamic connection point that is about to be read from an archive.
		/// </summary>
		protected DynamicConnectionPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}
	}

	/// <summary>
	/// A connection point made on a routing line where a connector was glued to it: it keeps its
	/// place along the line (a fraction of the line's length from its start) when the line
	/// changes its route.
	/// </summary>
	[Serializable]
	public class RoutingLineDynamicConnectionPoint : DynamicConnectionPoint
	{
		private double relativeDistance;

		/// <summary>
		/// Creates the point at the fraction (0 at the start, 1 at the end) of the line's length.
		/// </summary>
		public RoutingLineDynamicConnectionPoint(double relativeDistance)
			: base(ConnectionPointType.InputOutput, Point2DExtended.Empty)
		{
			this.relativeDistance = Math.Max(0.0, Math.Min(1.0, relativeDistance));
		}

		/// <summary>
		/// Creates a point that is about to be read from an archive.
		/// </summary>
		protected RoutingLineDynamicConnectionPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Gets the fraction of the line's length from its start where the point lies.
		/// </summary>
		public double RelativeDistance
		{
			get { return this.relativeDistance; }
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			RoutingLineDynamicConnectionPoint copy = shallowCopy as RoutingLineDynamicConnectionPoint;
			if (copy != null)
				copy.relativeDistance = this.relativeDistance;
		}

		public override void Serialize(StructuredSerializationArchive archive)
		{
			base.Serialize(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.relativeDistance);
		}

		public override void Deserialize(StructuredDeserializationArchive archive)
		{
			base.Deserialize(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.relativeDistance = archive.ReadDouble();
		}
	}
}
