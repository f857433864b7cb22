namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A text laid out in a rectangle. Its fill is the text itself; it has no outline of its own
	/// (callers outline the BoundingRectangle where they want a frame).
	/// </summary>
	public abstract class TextBlock : GeometryPrimitive
	{
		#region Fields

		private string text;
		private Rectangle2D boundingRectangle;
		private StringFormat format = new StringFormat(StringFormat.GenericDefault);

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a text laid out in the rectangle.
		/// </summary>
		protected TextBlock(string text, Rectangle2D boundingRectangle)
		{
			this.text = text;
			this.boundingRectangle = boundingRectangle;
		}

		#endregion

		#region Properties

		[Description("The text.")]
		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		[Description("The rectangle the text is laid out in.")]
		public Rectangle2D BoundingRectangle
		{
			get { return this.boundingRectangle; }
			set { this.boundingRectangle = value; }
		}

		/// <summary>
		/// The left edge of the bounding rectangle.
		/// </summary>
		[Browsable(false)]
		public MeasurementUnit X
		{
			get { return this.boundingRectangle.X; }
			set { this.boundingRectangle.X = value; }
		}

		/// <summary>
		/// The top edge of the bounding rectangle.
		/// </summary>
		[Browsable(false)]
		public MeasurementUnit Y
		{
			get { return this.boundingRectangle.Y; }
			set { this.boundingRectangle.Y = value; }
		}

		/// <summary>
		/// How the text is aligned and wrapped in the rectangle.
		/// </summary>
		[Browsable(false)]
		public StringFormat Format
		{
			get { return this.format; }
			set { this.format = value ?? new StringFormat(StringFormat.GenericDefault); }
		}

		/// <summary>
		/// The smallest rectangle around the text as it is laid out in the bounding rectangle, in
		/// the unit of the bounding rectangle, measured with the default font.
		/// </summary>
		[Browsable(false)]
		public TextRectangle MinBoundingRectangle
		{
			get
			{
				MeasurementUnitType unitType = this.boundingRectangle.GetUnitType();
				RectangleF layout = GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType));
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.PageUnit = GraphicsUnit.Pixel;
					float layoutWidth = (float)new MeasurementUnit(layout.Width, unitType).GetPixel(graphics.DpiX);
					SizeF pixels = graphics.MeasureString(this.text ?? string.Empty, SystemFonts.DefaultFont, (int)Math.Ceiling(layoutWidth), this.format);
					SizeF size = new Size2D(pixels, graphics.DpiX, graphics.DpiY, unitType).ToSizeF(unitType);
					float x = layout.X + AlignOffset(this.format.Alignment, layout.Width, size.Width);
					float y = layout.Y + AlignOffset(this.format.LineAlignment, layout.Height, size.Height);
					return new TextRectangle(new Rectangle2D(new RectangleF(x, y, size.Width, size.Height), unitType));
				}
			}
		}

		protected override MeasurementUnitType UnitType
		{
			get { return this.boundingRectangle.GetUnitType(); }
		}

		public override Rectangle2D Bounds
		{
			get { return Rectangle2D.NormalizeRectangle(this.boundingRectangle); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Where a part of the given extent starts in a space of the given extent when aligned.
		/// </summary>
		internal static float AlignOffset(StringAlignment alignment, float space, float extent)
		{
			switch (alignment)
			{
				case StringAlignment.Center:
					return (space - extent) / 2f;
				case StringAlignment.Far:
					return space - extent;
				default:
					return 0f;
			}
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			path.AddRectangle(GeometryMath.Normalize(this.boundingRectangle.ToRectangleF(unitType)));
		}

		public override bool Contains(Point2D point)
		{
			return this.boundingRectangle.Contains(point);
		}

		/// <summary>
		/// A text has no outline of its own.
		/// </summary>
		public override void RenderOutline(IRenderGraphics graphics)
		{
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			this.boundingRectangle.Scale(scaleX, scaleY, center);
		}

		public override void Offset(Size2D offset)
		{
			this.boundingRectangle.Offset(offset);
		}

		/// <summary>
		/// A copy with its own format.
		/// </summary>
		public override object Clone()
		{
			TextBlock clone = (TextBlock)base.Clone();
			clone.format = (StringFormat)this.format.Clone();
			return clone;
		}

		#endregion
	}

	/// <summary>
	/// A measured text rectangle; it converts to a Rectangle2D and to a GDI+ rectangle of numbers
	/// in its own unit.
	/// </summary>
	public struct TextRectangle
	{
		private readonly Rectangle2D rectangle;

		/// <summary>
		/// Wraps a rectangle.
		/// </summary>
		public TextRectangle(Rectangle2D rectangle)
		{
			this.rectangle = rectangle;
		}

		public static implicit operator Rectangle2D(TextRectangle rect)
		{
			return rect.rectangle;
		}

		public static implicit operator RectangleF(TextRectangle rect)
		{
			return rect.rectangle.ToRectangleF(rect.rectangle.GetUnitType());
		}
	}
}
