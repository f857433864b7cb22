namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Drawing;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A point of the page or of an element: two lengths, each with its own unit. X and Y are
	/// plain fields, so a point can be filled coordinate by coordinate. The unit of the point is
	/// the unit of X.
	/// </summary>
	[Serializable]
	public struct Point2D : IPoint2DExtended, IInlineSerialization, IEquatable<Point2D>, ICloneable
	{
		#region Fields

		/// <summary>
		/// The point at zero inches on both axes.
		/// </summary>
		public static readonly Point2D Empty = new Point2D(MeasurementUnit.Empty, MeasurementUnit.Empty);

		/// <summary>
		/// The horizontal coordinate.
		/// </summary>
		public MeasurementUnit X;

		/// <summary>
		/// The vertical coordinate (growing downwards).
		/// </summary>
		public MeasurementUnit Y;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a point of two coordinates.
		/// </summary>
		public Point2D(MeasurementUnit x, MeasurementUnit y)
		{
			this.X = x;
			this.Y = y;
		}

		/// <summary>
		/// Copies a point.
		/// </summary>
		public Point2D(Point2D point)
		{
			this.X = point.X;
			this.Y = point.Y;
		}

		/// <summary>
		/// Creates the point a size reaches from the origin.
		/// </summary>
		public Point2D(Size2D size)
		{
			this.X = size.Width;
			this.Y = size.Height;
		}

		/// <summary>
		/// Creates a point of two coordinates given as any measurements.
		/// </summary>
		public Point2D(IMeasurementUnit x, IMeasurementUnit y)
		{
			this.X = new MeasurementUnit(x);
			this.Y = new MeasurementUnit(y);
		}

		/// <summary>
		/// Creates a point of two numbers of one unit.
		/// </summary>
		public Point2D(double x, double y, MeasurementUnitType unitType)
		{
			this.X = new MeasurementUnit(x, unitType);
			this.Y = new MeasurementUnit(y, unitType);
		}

		/// <summary>
		/// Creates a point of a GDI+ point whose coordinates are in the given unit.
		/// </summary>
		public Point2D(PointF point, MeasurementUnitType unitType)
			: this(point.X, point.Y, unitType)
		{
		}

		/// <summary>
		/// Creates a point in the given unit of a GDI+ point in the page unit of a Graphics.
		/// </summary>
		public Point2D(PointF point, Graphics graphics, MeasurementUnitType unitType)
		{
			this.X = new MeasurementUnit(MeasurementUnit.ConvertFromGraphicsUnitValue(point.X, graphics, unitType), unitType);
			this.Y = new MeasurementUnit(MeasurementUnit.ConvertFromGraphicsUnitValue(point.Y, graphics, unitType), unitType);
		}

		/// <summary>
		/// Creates a point in the given unit of a point in device pixels of the given resolution.
		/// </summary>
		public Point2D(PointF pixels, float dpiX, float dpiY, MeasurementUnitType unitType)
		{
			this.X = UnitPixel.FromPixel(pixels.X, dpiX, unitType);
			this.Y = UnitPixel.FromPixel(pixels.Y, dpiY, unitType);
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the point.
		/// </summary>
		private Point2D(StructuredDeserializationArchive archive)
		{
			this.X = MeasurementUnit.Empty;
			this.Y = MeasurementUnit.Empty;
		}

		#endregion

		#region Properties

		/// <summary>
		/// True for the point at zero on both axes.
		/// </summary>
		public bool IsEmpty
		{
			get { return this.X.IsEmpty && this.Y.IsEmpty; }
		}

		MeasurementUnit IPoint2DExtended.X
		{
			get { return this.X; }
		}

		MeasurementUnit IPoint2DExtended.Y
		{
			get { return this.Y; }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The unit of the point (the unit of X).
		/// </summary>
		public MeasurementUnitType GetUnitType()
		{
			return this.X.UnitType;
		}

		/// <summary>
		/// Converts both coordinates into the given unit.
		/// </summary>
		public void SetUnitType(MeasurementUnitType unitType)
		{
			this.X = this.X.ConvertTo(unitType);
			this.Y = this.Y.ConvertTo(unitType);
		}

		/// <summary>
		/// The point as a GDI+ point of numbers in the given unit.
		/// </summary>
		public PointF ToPointF(MeasurementUnitType unitType)
		{
			return new PointF((float)MeasurementUnit.ConvertValue(this.X, unitType), (float)MeasurementUnit.ConvertValue(this.Y, unitType));
		}

		/// <summary>
		/// The point as a GDI+ point in the page unit of a Graphics.
		/// </summary>
		public PointF ToPointF(Graphics graphics)
		{
			return new PointF((float)MeasurementUnit.ConvertToGraphicsUnitValue(this.X, graphics), (float)MeasurementUnit.ConvertToGraphicsUnitValue(this.Y, graphics));
		}

		/// <summary>
		/// The point in device pixels of the given resolution.
		/// </summary>
		public PointF ToPointF(float dpiX, float dpiY)
		{
			return new PointF((float)this.X.GetPixel(dpiX), (float)this.Y.GetPixel(dpiY));
		}

		/// <summary>
		/// Moves the point by the coordinates of another point.
		/// </summary>
		public void Offset(Point2D offset)
		{
			this.X += offset.X;
			this.Y += offset.Y;
		}

		/// <summary>
		/// Moves the point by a size.
		/// </summary>
		public void Offset(Size2D offset)
		{
			this.X += offset.Width;
			this.Y += offset.Height;
		}

		/// <summary>
		/// The distance to another point, in the unit of this point.
		/// </summary>
		public MeasurementUnit DistanceTo(Point2D point)
		{
			MeasurementUnitType unitType = this.GetUnitType();
			double dx = MeasurementUnit.ConvertValue(point.X - this.X, unitType);
			double dy = MeasurementUnit.ConvertValue(point.Y - this.Y, unitType);
			return new MeasurementUnit(Math.Sqrt(dx * dx + dy * dy), unitType);
		}

		public bool Equals(Point2D other)
		{
			return (this.X == other.X) && (this.Y == other.Y);
		}

		public override bool Equals(object obj)
		{
			return (obj is Point2D) && this.Equals((Point2D)obj);
		}

		public override int GetHashCode()
		{
			return this.X.GetHashCode() ^ (this.Y.GetHashCode() * 397);
		}

		public object Clone()
		{
			return this;
		}

		public override string ToString()
		{
			return "(" + this.X.ToString() + "; " + this.Y.ToString() + ")";
		}

		#endregion

		#region Operators

		/// <summary>
		/// The vector from the second point to the first.
		/// </summary>
		public static Size2D operator -(Point2D left, Point2D right)
		{
			return new Size2D(left.X - right.X, left.Y - right.Y);
		}

		public static Point2D operator -(Point2D point, Size2D offset)
		{
			return new Point2D(point.X - offset.Width, point.Y - offset.Height);
		}

		public static Point2D operator +(Point2D point, Size2D offset)
		{
			return new Point2D(point.X + offset.Width, point.Y + offset.Height);
		}

		public static Point2D operator +(Point2D left, Point2D right)
		{
			return new Point2D(left.X + right.X, left.Y + right.Y);
		}

		public static Point2D operator -(Point2D point)
		{
			return new Point2D(-point.X, -point.Y);
		}

		public static bool operator ==(Point2D left, Point2D right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Point2D left, Point2D right)
		{
			return !left.Equals(right);
		}

		#endregion

		#region IInlineSerialization

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.X);
			archive.WriteObject(this.Y);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.X = (MeasurementUnit)archive.ReadObject();
			this.Y = (MeasurementUnit)archive.ReadObject();
		}

		#endregion
	}
}
