namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A point whose coordinates may be given in relative units (such as WidthPercentage), to be
	/// resolved against an extent known where the point is used. Element points keep their
	/// offsets this way.
	/// </summary>
	public interface IPoint2DExtended
	{
		/// <summary>
		/// The horizontal coordinate.
		/// </summary>
		MeasurementUnit X
		{
			get;
		}

		/// <summary>
		/// The vertical coordinate.
		/// </summary>
		MeasurementUnit Y
		{
			get;
		}
	}

	/// <summary>
	/// A point whose coordinates may be absolute lengths or relative values (their unit tells);
	/// element points keep their offsets as such points.
	/// </summary>
	[Serializable]
	public struct Point2DExtended : IPoint2DExtended, IInlineSerialization, IEquatable<Point2DExtended>, ICloneable
	{
		#region Fields

		/// <summary>
		/// The point at zero on both axes.
		/// </summary>
		public static readonly Point2DExtended Empty = new Point2DExtended(MeasurementUnit.Empty, MeasurementUnit.Empty);

		private MeasurementUnit x;
		private MeasurementUnit y;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a point of two coordinates.
		/// </summary>
		public Point2DExtended(MeasurementUnit x, MeasurementUnit y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Creates the point of the coordinates of a point.
		/// </summary>
		public Point2DExtended(Point2D point)
			: this(point.X, point.Y)
		{
		}

		/// <summary>
		/// Creates the point the size reaches from the origin.
		/// </summary>
		public Point2DExtended(Size2D size)
			: this(size.Width, size.Height)
		{
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the point.
		/// </summary>
		private Point2DExtended(StructuredDeserializationArchive archive)
			: this(MeasurementUnit.Empty, MeasurementUnit.Empty)
		{
		}

		#endregion

		#region Properties

		[Description("The horizontal coordinate.")]
		public MeasurementUnit X
		{
			get { return this.x; }
			set { this.x = value; }
		}

		[Description("The vertical coordinate.")]
		public MeasurementUnit Y
		{
			get { return this.y; }
			set { this.y = value; }
		}

		/// <summary>
		/// True for the point at zero on both axes.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.x.IsEmpty && this.y.IsEmpty; }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Methods

		public static implicit operator Point2DExtended(Point2D point)
		{
			return new Point2DExtended(point);
		}

		public static bool operator ==(Point2DExtended a, Point2DExtended b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Point2DExtended a, Point2DExtended b)
		{
			return !a.Equals(b);
		}

		public bool Equals(Point2DExtended other)
		{
			return (this.x == other.x) && (this.y == other.y);
		}

		public override bool Equals(object obj)
		{
			return (obj is Point2DExtended) && this.Equals((Point2DExtended)obj);
		}

		public override int GetHashCode()
		{
			return this.x.GetHashCode() ^ (this.y.GetHashCode() * 397);
		}

		public object Clone()
		{
			return this;
		}

		public override string ToString()
		{
			return "(" + this.x.ToString() + "; " + this.y.ToString() + ")";
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.x);
			archive.WriteObject(this.y);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.x = (MeasurementUnit)archive.ReadObject();
			this.y = (MeasurementUnit)archive.ReadObject();
		}

		#endregion
	}
}
