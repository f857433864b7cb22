namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Globalization;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The zoom of a view in percent: at 150 a length of the page shows one and a half times its
	/// original size. OriginalToZoomed and ZoomedToOriginal convert lengths, sizes, points and
	/// rectangles between the page and the zoomed view.
	/// </summary>
	[Serializable]
	public class ZoomLevel : IInlineSerialization, IEquatable<ZoomLevel>, ICloneable
	{
		#region Fields

		/// <summary>
		/// The zoom of the original size, 100 %.
		/// </summary>
		public const double OriginalSize = 100.0;

		private static readonly double[] predefinedValues = new double[] { 0, 10, 25, 50, 75, 100, 150, 200, 300, 400, 800 };

		private double value;
		private bool deserializing;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a zoom of the given percentage.
		/// </summary>
		public ZoomLevel(double value)
		{
			if (!(value > 0) || double.IsInfinity(value))
			{
				throw new ArgumentOutOfRangeException("value", value, "The zoom level must be a positive percentage.");
			}
			this.value = value;
		}

		/// <summary>
		/// Creates one of the predefined zoom levels.
		/// </summary>
		public ZoomLevel(PredefinedZoomValue predefinedZoomValue)
		{
			if ((predefinedZoomValue <= PredefinedZoomValue.None) || ((int)predefinedZoomValue >= predefinedValues.Length))
			{
				throw new ArgumentOutOfRangeException("predefinedZoomValue", predefinedZoomValue, "No zoom level is predefined for this value.");
			}
			this.value = predefinedValues[(int)predefinedZoomValue];
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the value.
		/// </summary>
		protected ZoomLevel(StructuredDeserializationArchive archive)
		{
			this.value = OriginalSize;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The zoom in percent.
		/// </summary>
		[Description("The zoom in percent.")]
		public double Value
		{
			get { return this.value; }
		}

		/// <summary>
		/// The predefined zoom level this one equals, or None.
		/// </summary>
		[Description("The predefined zoom level this one equals, or None.")]
		public PredefinedZoomValue PredefinedZoomValue
		{
			get
			{
				int index = Array.IndexOf(predefinedValues, this.value);
				return (index > 0) ? (PredefinedZoomValue)index : PredefinedZoomValue.None;
			}
		}

		/// <summary>
		/// The factor lengths are multiplied with (1.5 at 150 %).
		/// </summary>
		private double Factor
		{
			get { return this.value / OriginalSize; }
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		#endregion

		#region Methods

		public MeasurementUnit OriginalToZoomed(MeasurementUnit value)
		{
			return value * this.Factor;
		}

		public Size2D OriginalToZoomed(Size2D value)
		{
			return new Size2D(this.OriginalToZoomed(value.Width), this.OriginalToZoomed(value.Height));
		}

		public Point2D OriginalToZoomed(Point2D value)
		{
			return new Point2D(this.OriginalToZoomed(value.X), this.OriginalToZoomed(value.Y));
		}

		/// <summary>
		/// The point zoomed about an origin: origin + zoom * (value - origin).
		/// </summary>
		public Point2D OriginalToZoomed(Point2D value, Point2D origin)
		{
			return origin + this.OriginalToZoomed(value - origin);
		}

		public Rectangle2D OriginalToZoomed(Rectangle2D value)
		{
			return new Rectangle2D(this.OriginalToZoomed(value.Location), this.OriginalToZoomed(value.Size));
		}

		public MeasurementUnit ZoomedToOriginal(MeasurementUnit value)
		{
			return value / this.Factor;
		}

		public Size2D ZoomedToOriginal(Size2D value)
		{
			return new Size2D(this.ZoomedToOriginal(value.Width), this.ZoomedToOriginal(value.Height));
		}

		public Point2D ZoomedToOriginal(Point2D value)
		{
			return new Point2D(this.ZoomedToOriginal(value.X), this.ZoomedToOriginal(value.Y));
		}

		/// <summary>
		/// The point unzoomed about an origin: origin + (value - origin) / zoom (the reverse of
		/// OriginalToZoomed(value, origin)).
		/// </summary>
		public Point2D ZoomedToOriginal(Point2D value, Point2D origin)
		{
			return origin + this.ZoomedToOriginal(value - origin);
		}

		public Rectangle2D ZoomedToOriginal(Rectangle2D value)
		{
			return new Rectangle2D(this.ZoomedToOriginal(value.Location), this.ZoomedToOriginal(value.Size));
		}

		public static explicit operator double(ZoomLevel zoomLevel)
		{
			return zoomLevel.value;
		}

		public static explicit operator float(ZoomLevel zoomLevel)
		{
			return (float)zoomLevel.value;
		}

		public static explicit operator ZoomLevel(double value)
		{
			return new ZoomLevel(value);
		}

		public static bool operator ==(ZoomLevel left, ZoomLevel right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}
			return !ReferenceEquals(left, null) && left.Equals(right);
		}

		public static bool operator !=(ZoomLevel left, ZoomLevel right)
		{
			return !(left == right);
		}

		public bool Equals(ZoomLevel other)
		{
			return !ReferenceEquals(other, null) && (this.value == other.value);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as ZoomLevel);
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		public object Clone()
		{
			return new ZoomLevel(this.value);
		}

		public override string ToString()
		{
			return this.value.ToString("0.##", CultureInfo.CurrentCulture) + "%";
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.value);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.value = archive.ReadDouble();
		}

		#endregion
	}
}
