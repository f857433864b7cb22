namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The end of a line: its shape and its size relative to the line weight.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class LineCap : ICloneable, IInlineSerialization
	{
		#region Fields

		private LineCapStyle style;
		private LineCapSize size;
		private bool deserializing;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a flat end.
		/// </summary>
		public LineCap()
			: this(LineCapStyle.Flat, LineCapSize.Normal)
		{
		}

		/// <summary>
		/// Creates an end of the given shape, normal size.
		/// </summary>
		public LineCap(LineCapStyle style)
			: this(style, LineCapSize.Normal)
		{
		}

		/// <summary>
		/// Creates an end of the given shape and size.
		/// </summary>
		public LineCap(LineCapStyle style, LineCapSize size)
		{
			this.style = style;
			this.size = size;
		}

		/// <summary>
		/// Creates an end that is about to be read from an archive.
		/// </summary>
		protected LineCap(StructuredDeserializationArchive archive)
			: this()
		{
		}

		#endregion

		#region Named ends

		/// <summary>Gets a flat end.</summary>
		public static LineCap Flat
		{
			get { return new LineCap(LineCapStyle.Flat); }
		}

		/// <summary>Gets a filled arrow.</summary>
		public static LineCap ArrowFilled
		{
			get { return new LineCap(LineCapStyle.ArrowFilled); }
		}

		/// <summary>Gets an open arrow.</summary>
		public static LineCap Arrow
		{
			get { return new LineCap(LineCapStyle.Arrow); }
		}

		/// <summary>Gets a round end.</summary>
		public static LineCap Round
		{
			get { return new LineCap(LineCapStyle.Round); }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the shape of the end.
		/// </summary>
		public LineCapStyle Style
		{
			get { return this.style; }
		}

		/// <summary>
		/// Gets the size of the end relative to the line weight.
		/// </summary>
		public LineCapSize Size
		{
			get { return this.size; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the width and length of the end in multiples of the line weight.
		/// </summary>
		public SizeF CalculateRelativeSize()
		{
			if (this.style == LineCapStyle.Flat)
				return SizeF.Empty;
			float factor = GetSizeFactor(this.size);
			switch (this.style)
			{
				case LineCapStyle.Arrow:
				case LineCapStyle.ArrowFilled:
					return new SizeF(3f * factor, 3f * factor);
				default:
					return new SizeF(2f * factor, 2f * factor);
			}
		}

		/// <summary>
		/// Creates the GDI+ cap for a pen of the given weight at the given zoom. A very thin pen
		/// gets a larger relative size so the end stays visible.
		/// </summary>
		public CustomLineCap GetCustomLineCap(ZoomLevel zoomLevel, MeasurementUnit lineWeight)
		{
			SizeF relative = this.CalculateRelativeSize();
			if (relative.IsEmpty)
				return null;

			float boost = 1f;
			if (lineWeight != null && !lineWeight.IsEmpty)
			{
				double millimeters = MeasurementUnit.ConvertValue(lineWeight, MeasurementUnitType.Millimeter);
				if (millimeters > 0 && millimeters < 0.2)
					boost = (float)Math.Min(4.0, 0.2 / millimeters);
			}
			float width = relative.Width * boost;
			float height = relative.Height * boost;

			switch (this.style)
			{
				case LineCapStyle.ArrowFilled:
					return new AdjustableArrowCap(width, height, true);
				case LineCapStyle.Arrow:
					return new AdjustableArrowCap(width, height, false);
				default:
					using (GraphicsPath path = new GraphicsPath())
					{
						float half = width / 2f;
						switch (this.style)
						{
							case LineCapStyle.Square:
								path.AddRectangle(new RectangleF(-half, -half, width, width));
								break;
							case LineCapStyle.Diamond:
								path.AddPolygon(new PointF[] { new PointF(0, -half), new PointF(half, 0), new PointF(0, half), new PointF(-half, 0) });
								break;
							default:
								path.AddEllipse(-half, -half, width, width);
								break;
						}
						// A stroke path: libgdiplus draws no fill path of a cap.
						return new CustomLineCap(null, path);
					}
			}
		}

		private static float GetSizeFactor(LineCapSize size)
		{
			switch (size)
			{
				case LineCapSize.XSmall: return 0.5f;
				case LineCapSize.Small: return 0.75f;
				case LineCapSize.SlightlyLarger: return 1.25f;
				case LineCapSize.Medium: return 1.5f;
				case LineCapSize.TwiceLarger: return 2f;
				case LineCapSize.Large: return 2.5f;
				case LineCapSize.ThreeTimesLarger: return 3f;
				case LineCapSize.FourTimesLarger: return 4f;
				case LineCapSize.XLarge: return 5f;
				default: return 1f;
			}
		}

		/// <summary>
		/// Gets or sets whether the end is being read.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		/// <summary>
		/// Writes the end.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write((int)this.style);
			archive.Write((int)this.size);
		}

		/// <summary>
		/// Reads the end written by <see cref="Serialize"/>.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.style = (LineCapStyle)archive.ReadInt32();
			this.size = (LineCapSize)archive.ReadInt32();
		}

		/// <summary>
		/// Returns a copy of the end.
		/// </summary>
		public object Clone()
		{
			return new LineCap(this.style, this.size);
		}

		/// <summary>
		/// Gets whether the other object is an end of the same shape and size.
		/// </summary>
		public override bool Equals(object obj)
		{
			LineCap other = obj as LineCap;
			return other != null && other.style == this.style && other.size == this.size;
		}

		/// <summary>
		/// Gets a hash code consistent with <see cref="Equals"/>.
		/// </summary>
		public override int GetHashCode()
		{
			return ((int)this.style << 8) | (int)this.size;
		}

		/// <summary>
		/// Gets the end as text.
		/// </summary>
		public override string ToString()
		{
			return this.style == LineCapStyle.Flat ? this.style.ToString() : this.style + " (" + this.size + ")";
		}

		#endregion
	}
}
