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
	/// An axis-parallel rectangle: the top left corner (X, Y) and the extent (Width, Height), each
	/// a length with its own unit. Right and Bottom are X + Width and Y + Height. Computations that
	/// combine the four use the unit of X.
	/// </summary>
	[Serializable]
	public struct Rectangle2D : IGeometryPrimitive, IInlineSerialization, IEquatable<Rectangle2D>
	{
		#region Fields

		/// <summary>
		/// The rectangle of zero inches at the origin.
		/// </summary>
		public static readonly Rectangle2D Empty = new Rectangle2D(MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty);

		private MeasurementUnit x;
		private MeasurementUnit y;
		private MeasurementUnit width;
		private MeasurementUnit height;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a rectangle of its top left corner and extent.
		/// </summary>
		public Rectangle2D(MeasurementUnit x, MeasurementUnit y, MeasurementUnit width, MeasurementUnit height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Creates a rectangle of its top left corner and extent given as any measurements.
		/// </summary>
		public Rectangle2D(IMeasurementUnit x, IMeasurementUnit y, IMeasurementUnit width, IMeasurementUnit height)
			: this(new MeasurementUnit(x), new MeasurementUnit(y), new MeasurementUnit(width), new MeasurementUnit(height))
		{
		}

		/// <summary>
		/// Creates a rectangle of its top left corner and size.
		/// </summary>
		public Rectangle2D(Point2D location, Size2D size)
			: this(location.X, location.Y, size.Width, size.Height)
		{
		}

		/// <summary>
		/// Creates a rectangle of four numbers of one unit.
		/// </summary>
		public Rectangle2D(double x, double y, double width, double height, MeasurementUnitType unitType)
			: this(new MeasurementUnit(x, unitType), new MeasurementUnit(y, unitType), new MeasurementUnit(width, unitType), new MeasurementUnit(height, unitType))
		{
		}

		/// <summary>
		/// Creates a rectangle of a GDI+ rectangle whose numbers are in the given unit.
		/// </summary>
		public Rectangle2D(RectangleF rect, MeasurementUnitType unitType)
			: this(rect.X, rect.Y, rect.Width, rect.Height, unitType)
		{
		}

		/// <summary>
		/// Creates a rectangle in the given unit of a rectangle in device pixels of the given
		/// resolution.
		/// </summary>
		public Rectangle2D(RectangleF pixels, float dpiX, float dpiY, MeasurementUnitType unitType)
			: this(UnitPixel.FromPixel(pixels.X, dpiX, unitType), UnitPixel.FromPixel(pixels.Y, dpiY, unitType), UnitPixel.FromPixel(pixels.Width, dpiX, unitType), UnitPixel.FromPixel(pixels.Height, dpiY, unitType))
		{
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the rectangle.
		/// </summary>
		private Rectangle2D(StructuredDeserializationArchive archive)
			: this(MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The left edge.
		/// </summary>
		[Description("The left edge.")]
		public MeasurementUnit X
		{
			get { return this.x; }
			set { this.x = value; }
		}

		/// <summary>
		/// The top edge.
		/// </summary>
		[Description("The top edge.")]
		public MeasurementUnit Y
		{
			get { return this.y; }
			set { this.y = value; }
		}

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

		[Browsable(false)]
		public MeasurementUnit Left
		{
			get { return this.x; }
		}

		[Browsable(false)]
		public MeasurementUnit Top
		{
			get { return this.y; }
		}

		[Browsable(false)]
		public MeasurementUnit Right
		{
			get { return this.x + this.width; }
		}

		[Browsable(false)]
		public MeasurementUnit Bottom
		{
			get { return this.y + this.height; }
		}

		/// <summary>
		/// The middle of the rectangle.
		/// </summary>
		[Browsable(false)]
		public Point2D Center
		{
			get { return new Point2D(this.x + this.width / 2, this.y + this.height / 2); }
		}

		/// <summary>
		/// The top left corner.
		/// </summary>
		[Browsable(false)]
		public Point2D Location
		{
			get { return new Point2D(this.x, this.y); }
			set
			{
				this.x = value.X;
				this.y = value.Y;
			}
		}

		/// <summary>
		/// The extent.
		/// </summary>
		[Browsable(false)]
		public Size2D Size
		{
			get { return new Size2D(this.width, this.height); }
			set
			{
				this.width = value.Width;
				this.height = value.Height;
			}
		}

		/// <summary>
		/// True for the rectangle of zero size at the origin.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.x.IsEmpty && this.y.IsEmpty && this.width.IsEmpty && this.height.IsEmpty; }
		}

		/// <summary>
		/// The rectangle itself, with a positive width and height.
		/// </summary>
		[Browsable(false)]
		public Rectangle2D Bounds
		{
			get { return NormalizeRectangle(this); }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// The rectangle of a size centred on a point.
		/// </summary>
		public static Rectangle2D FromCenter(Point2D center, Size2D size)
		{
			return new Rectangle2D(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);
		}

		/// <summary>
		/// The rectangle of its four edges.
		/// </summary>
		public static Rectangle2D FromLTRB(MeasurementUnit left, MeasurementUnit top, MeasurementUnit right, MeasurementUnit bottom)
		{
			return new Rectangle2D(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The same area with a positive width and height (a rectangle drawn from right to left
		/// gets its left edge at the smaller X).
		/// </summary>
		public static Rectangle2D NormalizeRectangle(Rectangle2D rect)
		{
			MeasurementUnit left = (rect.width.Value < 0) ? rect.Right : rect.x;
			MeasurementUnit top = (rect.height.Value < 0) ? rect.Bottom : rect.y;
			return new Rectangle2D(left, top, (rect.width.Value < 0) ? -rect.width : rect.width, (rect.height.Value < 0) ? -rect.height : rect.height);
		}

		/// <summary>
		/// The smallest rectangle holding both (an empty one adds nothing).
		/// </summary>
		public static Rectangle2D Union(Rectangle2D a, Rectangle2D b)
		{
			if (a.IsEmpty)
			{
				return b;
			}
			if (b.IsEmpty)
			{
				return a;
			}
			a = NormalizeRectangle(a);
			b = NormalizeRectangle(b);
			return FromLTRB(Min(a.Left, b.Left), Min(a.Top, b.Top), Max(a.Right, b.Right), Max(a.Bottom, b.Bottom));
		}

		/// <summary>
		/// The area both rectangles cover, or Empty when they do not overlap.
		/// </summary>
		public static Rectangle2D Intersect(Rectangle2D a, Rectangle2D b)
		{
			a = NormalizeRectangle(a);
			b = NormalizeRectangle(b);
			MeasurementUnit left = Max(a.Left, b.Left);
			MeasurementUnit top = Max(a.Top, b.Top);
			MeasurementUnit right = Min(a.Right, b.Right);
			MeasurementUnit bottom = Min(a.Bottom, b.Bottom);
			return ((right < left) || (bottom < top)) ? Empty : FromLTRB(left, top, right, bottom);
		}

		private static MeasurementUnit Min(MeasurementUnit a, MeasurementUnit b)
		{
			return (b < a) ? b.ConvertTo(a.UnitType) : a;
		}

		private static MeasurementUnit Max(MeasurementUnit a, MeasurementUnit b)
		{
			return (b > a) ? b.ConvertTo(a.UnitType) : a;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The unit of the rectangle (the unit of X).
		/// </summary>
		public MeasurementUnitType GetUnitType()
		{
			return this.x.UnitType;
		}

		/// <summary>
		/// Converts the four lengths into the given unit.
		/// </summary>
		public void SetUnitType(MeasurementUnitType unitType)
		{
			this.x = this.x.ConvertTo(unitType);
			this.y = this.y.ConvertTo(unitType);
			this.width = this.width.ConvertTo(unitType);
			this.height = this.height.ConvertTo(unitType);
		}

		/// <summary>
		/// The rectangle as a GDI+ rectangle of numbers in the given unit.
		/// </summary>
		public RectangleF ToRectangleF(MeasurementUnitType unitType)
		{
			return new RectangleF(
				(float)MeasurementUnit.ConvertValue(this.x, unitType),
				(float)MeasurementUnit.ConvertValue(this.y, unitType),
				(float)MeasurementUnit.ConvertValue(this.width, unitType),
				(float)MeasurementUnit.ConvertValue(this.height, unitType));
		}

		/// <summary>
		/// The rectangle in device pixels of the given resolution.
		/// </summary>
		public RectangleF ToRectangleF(float dpiX, float dpiY)
		{
			return new RectangleF((float)this.x.GetPixel(dpiX), (float)this.y.GetPixel(dpiY), (float)this.width.GetPixel(dpiX), (float)this.height.GetPixel(dpiY));
		}

		/// <summary>
		/// Moves the rectangle by the coordinates of a point.
		/// </summary>
		public void Offset(Point2D offset)
		{
			this.x += offset.X;
			this.y += offset.Y;
		}

		/// <summary>
		/// Moves the rectangle.
		/// </summary>
		public void Offset(Size2D offset)
		{
			this.x += offset.Width;
			this.y += offset.Height;
		}

		/// <summary>
		/// Grows the rectangle by the size on every side (its width by twice the size's width).
		/// </summary>
		public void Inflate(Size2D size)
		{
			this.x -= size.Width;
			this.y -= size.Height;
			this.width += size.Width * 2;
			this.height += size.Height * 2;
		}

		/// <summary>
		/// Grows the rectangle by the margins, each on its side.
		/// </summary>
		public void Inflate(Margins2D margins)
		{
			this.x -= margins.Left;
			this.y -= margins.Top;
			this.width += margins.Left + margins.Right;
			this.height += margins.Top + margins.Bottom;
		}

		/// <summary>
		/// Grows the rectangle to hold another one as well (an empty one adds nothing).
		/// </summary>
		public void Union(Rectangle2D rect)
		{
			this = Union(this, rect);
		}

		/// <summary>
		/// True when the point lies in the rectangle or on its edge.
		/// </summary>
		public bool Contains(Point2D point)
		{
			Rectangle2D rect = NormalizeRectangle(this);
			return (point.X >= rect.Left) && (point.X <= rect.Right) && (point.Y >= rect.Top) && (point.Y <= rect.Bottom);
		}

		/// <summary>
		/// True when the point lies in the rectangle grown by the pad on every side.
		/// </summary>
		public bool Contains(Point2D point, IMeasurementUnit pad)
		{
			Rectangle2D rect = NormalizeRectangle(this);
			rect.Inflate(new Size2D(new MeasurementUnit(pad), new MeasurementUnit(pad)));
			return rect.Contains(point);
		}

		/// <summary>
		/// True when the other rectangle lies wholly in this one.
		/// </summary>
		public bool Contains(Rectangle2D rect)
		{
			rect = NormalizeRectangle(rect);
			return this.Contains(rect.Location) && this.Contains(new Point2D(rect.Right, rect.Bottom));
		}

		/// <summary>
		/// True when the rectangles overlap in an area (touching edges do not count).
		/// </summary>
		public bool IntersectsWith(Rectangle2D rect)
		{
			Rectangle2D a = NormalizeRectangle(this);
			Rectangle2D b = NormalizeRectangle(rect);
			return (b.Left < a.Right) && (a.Left < b.Right) && (b.Top < a.Bottom) && (a.Top < b.Bottom);
		}

		/// <summary>
		/// Scales the rectangle by the factors about a fixed point.
		/// </summary>
		public void Scale(float scaleX, float scaleY, Point2D center)
		{
			Point2D location = GeometryMath.ScalePoint(this.Location, scaleX, scaleY, center);
			this.x = location.X;
			this.y = location.Y;
			this.width *= scaleX;
			this.height *= scaleY;
		}

		public void RenderFill(IRenderGraphics graphics)
		{
			graphics.FillRectangle(GeometryMath.Normalize(this.ToRectangleF(graphics.UnitType)));
		}

		public void RenderOutline(IRenderGraphics graphics)
		{
			graphics.DrawRectangle(GeometryMath.Normalize(this.ToRectangleF(graphics.UnitType)));
		}

		public bool Equals(Rectangle2D other)
		{
			return (this.x == other.x) && (this.y == other.y) && (this.width == other.width) && (this.height == other.height);
		}

		public override bool Equals(object obj)
		{
			return (obj is Rectangle2D) && this.Equals((Rectangle2D)obj);
		}

		public override int GetHashCode()
		{
			return this.x.GetHashCode() ^ (this.y.GetHashCode() * 397) ^ (this.width.GetHashCode() * 31) ^ (this.height.GetHashCode() * 7);
		}

		public object Clone()
		{
			return this;
		}

		public override string ToString()
		{
			return "{" + this.Location.ToString() + ", " + this.Size.ToString() + "}";
		}

		#endregion

		#region Operators

		public static bool operator ==(Rectangle2D left, Rectangle2D right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Rectangle2D left, Rectangle2D right)
		{
			return !left.Equals(right);
		}

		#endregion

		#region IInlineSerialization

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.x);
			archive.WriteObject(this.y);
			archive.WriteObject(this.width);
			archive.WriteObject(this.height);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.x = (MeasurementUnit)archive.ReadObject();
			this.y = (MeasurementUnit)archive.ReadObject();
			this.width = (MeasurementUnit)archive.ReadObject();
			this.height = (MeasurementUnit)archive.ReadObject();
		}

		#endregion
	}
}
