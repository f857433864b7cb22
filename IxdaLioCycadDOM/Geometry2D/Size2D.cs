namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A width and a height (or the two components of a displacement), each with its own unit.
	/// The unit of the size is the unit of Width.
	/// </summary>
	[Serializable]
	public struct Size2D : IInlineSerialization, IEquatable<Size2D>, ICloneable
	{
		#region Fields

		/// <summary>
		/// The size of zero inches on both axes.
		/// </summary>
		public static readonly Size2D Empty = new Size2D(MeasurementUnit.Empty, MeasurementUnit.Empty);

		private MeasurementUnit width;
		private MeasurementUnit height;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a size of a width and a height.
		/// </summary>
		public Size2D(MeasurementUnit width, MeasurementUnit height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Creates a size of a width and a height given as any measurements.
		/// </summary>
		public Size2D(IMeasurementUnit width, IMeasurementUnit height)
		{
			this.width = new MeasurementUnit(width);
			this.height = new MeasurementUnit(height);
		}

		/// <summary>
		/// Creates the size that reaches from the origin to a point.
		/// </summary>
		public Size2D(Point2D point)
		{
			this.width = point.X;
			this.height = point.Y;
		}

		/// <summary>
		/// Creates a size of two numbers of one unit.
		/// </summary>
		public Size2D(double width, double height, MeasurementUnitType unitType)
		{
			this.width = new MeasurementUnit(width, unitType);
			this.height = new MeasurementUnit(height, unitType);
		}

		/// <summary>
		/// Creates a size of a GDI+ size whose numbers are in the given unit.
		/// </summary>
		public Size2D(SizeF size, MeasurementUnitType unitType)
			: this(size.Width, size.Height, unitType)
		{
		}

		/// <summary>
		/// Creates a size in the given unit of a GDI+ size in the page unit of a Graphics.
		/// </summary>
		public Size2D(SizeF size, Graphics graphics, MeasurementUnitType unitType)
		{
			this.width = new MeasurementUnit(MeasurementUnit.ConvertFromGraphicsUnitValue(size.Width, graphics, unitType), unitType);
			this.height = new MeasurementUnit(MeasurementUnit.ConvertFromGraphicsUnitValue(size.Height, graphics, unitType), unitType);
		}

		/// <summary>
		/// Creates a size in the given unit of a size in device pixels of the given resolution.
		/// </summary>
		public Size2D(SizeF pixels, float dpiX, float dpiY, MeasurementUnitType unitType)
		{
			this.width = UnitPixel.FromPixel(pixels.Width, dpiX, unitType);
			this.height = UnitPixel.FromPixel(pixels.Height, dpiY, unitType);
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the size.
		/// </summary>
		private Size2D(StructuredDeserializationArchive archive)
		{
			this.width = MeasurementUnit.Empty;
			this.height = MeasurementUnit.Empty;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The horizontal extent.
		/// </summary>
		[Description("The horizontal extent.")]
		public MeasurementUnit Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		/// <summary>
		/// The vertical extent.
		/// </summary>
		[Description("The vertical extent.")]
		public MeasurementUnit Height
		{
			get { return this.height; }
			set { this.height = value; }
		}

		/// <summary>
		/// True when both extents are zero.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.width.IsEmpty && this.height.IsEmpty; }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The unit of the size (the unit of Width).
		/// </summary>
		public MeasurementUnitType GetUnitType()
		{
			return this.width.UnitType;
		}

		/// <summary>
		/// Converts both extents into the given unit.
		/// </summary>
		public void SetUnitType(MeasurementUnitType unitType)
		{
			this.width = this.width.ConvertTo(unitType);
			this.height = this.height.ConvertTo(unitType);
		}

		/// <summary>
		/// The size as a GDI+ size of numbers in the given unit.
		/// </summary>
		public SizeF ToSizeF(MeasurementUnitType unitType)
		{
			return new SizeF((float)MeasurementUnit.ConvertValue(this.width, unitType), (float)MeasurementUnit.ConvertValue(this.height, unitType));
		}

		/// <summary>
		/// The size as a GDI+ size in the page unit of a Graphics.
		/// </summary>
		public SizeF ToSizeF(Graphics graphics)
		{
			return new SizeF((float)MeasurementUnit.ConvertToGraphicsUnitValue(this.width, graphics), (float)MeasurementUnit.ConvertToGraphicsUnitValue(this.height, graphics));
		}

		/// <summary>
		/// The size in device pixels of the given resolution.
		/// </summary>
		public SizeF ToSizeF(float dpiX, float dpiY)
		{
			return new SizeF((float)this.width.GetPixel(dpiX), (float)this.height.GetPixel(dpiY));
		}

		/// <summary>
		/// The size as a GDI+ point (width, height) of numbers in the given unit.
		/// </summary>
		public PointF ToPointF(MeasurementUnitType unitType)
		{
			return new PointF((float)MeasurementUnit.ConvertValue(this.width, unitType), (float)MeasurementUnit.ConvertValue(this.height, unitType));
		}

		public bool Equals(Size2D other)
		{
			return (this.width == other.width) && (this.height == other.height);
		}

		public override bool Equals(object obj)
		{
			return (obj is Size2D) && this.Equals((Size2D)obj);
		}

		public override int GetHashCode()
		{
			return this.width.GetHashCode() ^ (this.height.GetHashCode() * 397);
		}

		public object Clone()
		{
			return this;
		}

		public override string ToString()
		{
			return this.width.ToString() + " x " + this.height.ToString();
		}

		#endregion

		#region Operators

		public static Size2D operator +(Size2D left, Size2D right)
		{
			return new Size2D(left.width + right.width, left.height + right.height);
		}

		public static Size2D operator -(Size2D left, Size2D right)
		{
			return new Size2D(left.width - right.width, left.height - right.height);
		}

		public static Size2D operator -(Size2D size)
		{
			return new Size2D(-size.width, -size.height);
		}

		public static Size2D operator *(Size2D size, double factor)
		{
			return new Size2D(size.width * factor, size.height * factor);
		}

		public static Size2D operator /(Size2D size, double divisor)
		{
			return new Size2D(size.width / divisor, size.height / divisor);
		}

		/// <summary>
		/// The point the size reaches from the origin.
		/// </summary>
		public static implicit operator Point2D(Size2D size)
		{
			return new Point2D(size.width, size.height);
		}

		/// <summary>
		/// The size that reaches from the origin to the point.
		/// </summary>
		public static explicit operator Size2D(Point2D point)
		{
			return new Size2D(point);
		}

		public static bool operator ==(Size2D left, Size2D right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Size2D left, Size2D right)
		{
			return !left.Equals(right);
		}

		#endregion

		#region IInlineSerialization

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.width);
			archive.WriteObject(this.height);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.width = (MeasurementUnit)archive.ReadObject();
			this.height = (MeasurementUnit)archive.ReadObject();
		}

		#endregion
	}
}
