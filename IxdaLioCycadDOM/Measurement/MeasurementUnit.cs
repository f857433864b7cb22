namespace IxdaLio.CycadDOM.Measurement
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A length: a number together with the unit it is given in. Values of different units mix
	/// freely: arithmetic converts the right operand into the unit of the left one, so
	/// 1 in + 25.4 mm is 2 in. A bare number converts to a value in inches. Pixel values are
	/// converted with UnitPixel.PrimaryOutputDeviceDpiX; relative units (percentages, factors and
	/// unspecified units) have no physical size and keep their number in any conversion.
	/// </summary>
	[Serializable]
	public struct MeasurementUnit : IMeasurementUnit, IInlineSerialization, IComparable, IComparable<MeasurementUnit>, IEquatable<MeasurementUnit>, ICloneable
	{
		#region Fields

		/// <summary>
		/// Zero inches.
		/// </summary>
		public static readonly MeasurementUnit Empty = new MeasurementUnit(0.0, MeasurementUnitType.Inch);

		/// <summary>
		/// The largest length there is; a start value for searches of the smallest distance.
		/// </summary>
		public static readonly MeasurementUnit MaxValue = new MeasurementUnit(double.MaxValue, MeasurementUnitType.Inch);

		private double value;
		private MeasurementUnitType unitType;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a value in inches.
		/// </summary>
		public MeasurementUnit(double value)
		{
			this.value = value;
			this.unitType = MeasurementUnitType.Inch;
		}

		/// <summary>
		/// Creates a value in the given unit.
		/// </summary>
		public MeasurementUnit(double value, MeasurementUnitType unitType)
		{
			this.value = value;
			this.unitType = unitType;
		}

		/// <summary>
		/// Copies the value and unit of any measurement.
		/// </summary>
		public MeasurementUnit(IMeasurementUnit measurement)
		{
			this.value = (measurement == null) ? 0.0 : measurement.Value;
			this.unitType = (measurement == null) ? MeasurementUnitType.Inch : measurement.UnitType;
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the value.
		/// </summary>
		private MeasurementUnit(StructuredDeserializationArchive archive)
		{
			this.value = 0.0;
			this.unitType = MeasurementUnitType.Inch;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The number, in UnitType.
		/// </summary>
		[Description("The number, in UnitType.")]
		public double Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// The unit of Value.
		/// </summary>
		[Description("The unit of Value.")]
		public MeasurementUnitType UnitType
		{
			get { return this.unitType; }
			set { this.unitType = value; }
		}

		/// <summary>
		/// True for a zero length.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.value == 0.0; }
		}

		/// <summary>
		/// The length in millimetres. Setting it keeps the unit and converts the number into it.
		/// </summary>
		[Browsable(false)]
		public double Millimeter
		{
			get { return ConvertValue(this.value, this.unitType, MeasurementUnitType.Millimeter); }
			set { this.value = ConvertValue(value, MeasurementUnitType.Millimeter, this.unitType); }
		}

		/// <summary>
		/// The length in inches. Setting it keeps the unit and converts the number into it.
		/// </summary>
		[Browsable(false)]
		public double Inch
		{
			get { return ConvertValue(this.value, this.unitType, MeasurementUnitType.Inch); }
			set { this.value = ConvertValue(value, MeasurementUnitType.Inch, this.unitType); }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Conversion

		/// <summary>
		/// The kind of a unit: a length of fixed size, a device pixel or a relative value.
		/// </summary>
		public static MeasurementUnitKind GetUnitKind(MeasurementUnitType unitType)
		{
			switch (unitType)
			{
				case MeasurementUnitType.Pixel:
				case MeasurementUnitType.Pixels:
				case MeasurementUnitType.PIXEL:
				case MeasurementUnitType.GdiScreen:
				case MeasurementUnitType.ScreenPixels:
				case MeasurementUnitType.PixelsScreen:
				case MeasurementUnitType.PixelsXY:
				case MeasurementUnitType.DevicePixel:
				case MeasurementUnitType.DPI:
				case MeasurementUnitType.Display:
				case MeasurementUnitType.ScreenLength:
				case MeasurementUnitType.Button:
					return MeasurementUnitKind.Pixel;

				case MeasurementUnitType.Relative:
				case MeasurementUnitType.Percentage:
				case MeasurementUnitType.Percent:
				case MeasurementUnitType.MeasurementUnit_Percent:
				case MeasurementUnitType.PercentOfBoundingRectangle:
				case MeasurementUnitType.WidthPercentage:
				case MeasurementUnitType.HeightPercentage:
				case MeasurementUnitType.PercentageOfPageWidth:
				case MeasurementUnitType.Ratio:
				case MeasurementUnitType.Normalized:
				case MeasurementUnitType.Fractional:
				case MeasurementUnitType.RelativeToCurrentDrawingScale:
				case MeasurementUnitType.ScalableToCurrentWidthEnd:
				case MeasurementUnitType.Undefined:
				case MeasurementUnitType.Unknown:
				case MeasurementUnitType.Unspecified:
				case MeasurementUnitType.NotSpecified:
				case MeasurementUnitType.None:
				case MeasurementUnitType.Empty:
				case MeasurementUnitType.Any:
				case MeasurementUnitType.Automatic:
				case MeasurementUnitType.Angle:
					return MeasurementUnitKind.Relative;

				default:
					return MeasurementUnitKind.Length;
			}
		}

		/// <summary>
		/// How many units of a length kind make one inch.
		/// </summary>
		private static double UnitsPerInch(MeasurementUnitType unitType)
		{
			switch (unitType)
			{
				case MeasurementUnitType.Millimeter:
				case MeasurementUnitType.Millimeters:
				case MeasurementUnitType.MM:
				case MeasurementUnitType.Mm:
				case MeasurementUnitType.mm:
				case MeasurementUnitType.mmillimetres:
				case MeasurementUnitType.Milli:
				case MeasurementUnitType.LengthMillimeter:
					return 25.4;

				case MeasurementUnitType.Centimeter:
				case MeasurementUnitType.Centimeters:
				case MeasurementUnitType.CM:
				case MeasurementUnitType.MetricCentimetre:
				case MeasurementUnitType.Metric:
				case MeasurementUnitType.Metric1:
				case MeasurementUnitType.MetersTimes100:
					return 2.54;

				case MeasurementUnitType.Meter:
				case MeasurementUnitType.Meters:
				case MeasurementUnitType.Metre:
				case MeasurementUnitType.Length_m:
				case MeasurementUnitType.metersOnDrawing:
					return 0.0254;

				case MeasurementUnitType.Micrometer:
					return 25400.0;

				case MeasurementUnitType.HimetricUnits:
					return 2540.0;

				case MeasurementUnitType.MetricCentimetreThou:
					return 2540.0;

				case MeasurementUnitType.UnitsPer16mm:
					return 25.4 / 16.0;

				case MeasurementUnitType.Point:
				case MeasurementUnitType.Points:
				case MeasurementUnitType.points:
				case MeasurementUnitType.POINT:
				case MeasurementUnitType.PointUnit:
				case MeasurementUnitType.PointSize:
				case MeasurementUnitType.TypographicPoint:
				case MeasurementUnitType.MeasurementUnit_Points:
				case MeasurementUnitType.PostScriptPoint:
				case MeasurementUnitType.Thermal:
					return 72.0;

				case MeasurementUnitType.USPoints:
					return 72.27;

				case MeasurementUnitType.Pica:
				case MeasurementUnitType.Picas:
				case MeasurementUnitType.PostScriptPica:
					return 6.0;

				case MeasurementUnitType.Twips:
				case MeasurementUnitType.DocumentUnit:
					// The GDI+ document unit; the renderer hands Twips to GDI+ as such unconverted.
					return 300.0;

				case MeasurementUnitType.Thousands:
					return 1000.0;

				case MeasurementUnitType.Ten_Thousanths_of_an_Inch:
					return 10000.0;

				case MeasurementUnitType.display3rd:
					return 3.0;

				case MeasurementUnitType.Foot:
					return 1.0 / 12.0;

				case MeasurementUnitType.UnitsPer4Feet:
					return 1.0 / 48.0;

				case MeasurementUnitType.Miles:
					return 1.0 / 63360.0;

				default:
					// Inch and the drawing's own units (World, Unit, Page, Distance ...).
					return 1.0;
			}
		}

		/// <summary>
		/// Converts a number between two units. A pixel of the source is 1/sourceDpi inch, one of
		/// the target 1/targetDpi inch. A relative unit on either side leaves the number as it is.
		/// </summary>
		internal static double ConvertValue(double value, MeasurementUnitType sourceType, MeasurementUnitType targetType, double sourceDpi, double targetDpi)
		{
			MeasurementUnitKind sourceKind = GetUnitKind(sourceType);
			MeasurementUnitKind targetKind = GetUnitKind(targetType);
			if ((sourceKind == MeasurementUnitKind.Relative) || (targetKind == MeasurementUnitKind.Relative))
			{
				return value;
			}
			double sourceUnitsPerInch = (sourceKind == MeasurementUnitKind.Pixel) ? sourceDpi : UnitsPerInch(sourceType);
			double targetUnitsPerInch = (targetKind == MeasurementUnitKind.Pixel) ? targetDpi : UnitsPerInch(targetType);
			return (sourceUnitsPerInch == targetUnitsPerInch) ? value : value / sourceUnitsPerInch * targetUnitsPerInch;
		}

		/// <summary>
		/// Converts a number between two units; pixels at the primary output device's resolution.
		/// </summary>
		public static double ConvertValue(double value, MeasurementUnitType sourceType, MeasurementUnitType targetType)
		{
			return ConvertValue(value, sourceType, targetType, UnitPixel.PrimaryOutputDeviceDpiX, UnitPixel.PrimaryOutputDeviceDpiX);
		}

		/// <summary>
		/// The number of a measurement in another unit.
		/// </summary>
		public static double ConvertValue(MeasurementUnit value, MeasurementUnitType targetType)
		{
			return ConvertValue(value.value, value.unitType, targetType);
		}

		/// <summary>
		/// The number of a measurement in the page unit of a GDI+ Graphics (World and Display count
		/// as device pixels at the Graphics' resolution; a Pixel measurement is at the primary
		/// output device's resolution).
		/// </summary>
		public static double ConvertToGraphicsUnitValue(MeasurementUnit value, Graphics graphics)
		{
			if (graphics == null)
			{
				throw new ArgumentNullException("graphics");
			}
			return ConvertValue(value.value, value.unitType, FromGraphicsUnit(graphics.PageUnit), UnitPixel.PrimaryOutputDeviceDpiX, graphics.DpiX);
		}

		/// <summary>
		/// Converts a number given in the page unit of a GDI+ Graphics into a unit.
		/// </summary>
		public static double ConvertFromGraphicsUnitValue(float value, Graphics graphics, MeasurementUnitType unitType)
		{
			if (graphics == null)
			{
				throw new ArgumentNullException("graphics");
			}
			return ConvertValue(value, FromGraphicsUnit(graphics.PageUnit), unitType, graphics.DpiX, UnitPixel.PrimaryOutputDeviceDpiX);
		}

		/// <summary>
		/// The unit that measures as a GDI+ graphics unit.
		/// </summary>
		internal static MeasurementUnitType FromGraphicsUnit(GraphicsUnit graphicsUnit)
		{
			switch (graphicsUnit)
			{
				case GraphicsUnit.Inch:
					return MeasurementUnitType.Inch;
				case GraphicsUnit.Millimeter:
					return MeasurementUnitType.Millimeter;
				case GraphicsUnit.Point:
					return MeasurementUnitType.Point;
				case GraphicsUnit.Document:
					return MeasurementUnitType.DocumentUnit;
				default:
					// World, Display and Pixel: device pixels.
					return MeasurementUnitType.Pixel;
			}
		}

		/// <summary>
		/// The length in device pixels at the given resolution.
		/// </summary>
		public double GetPixel(float dpi)
		{
			return ConvertValue(this.value, this.unitType, MeasurementUnitType.Pixel, UnitPixel.PrimaryOutputDeviceDpiX, dpi);
		}

		/// <summary>
		/// The number of device pixels this length covers at the given resolution.
		/// </summary>
		public UnitPixel ToPixel(float dpi)
		{
			return UnitPixel.ToPixel(this, dpi);
		}

		/// <summary>
		/// The abbreviation shown after a number of the unit (in, mm, pt, px, % ...).
		/// </summary>
		public static string UnitTypeShortName(MeasurementUnitType unitType)
		{
			if (GetUnitKind(unitType) == MeasurementUnitKind.Pixel)
			{
				return "px";
			}
			if (GetUnitKind(unitType) == MeasurementUnitKind.Relative)
			{
				return "%";
			}
			switch (unitType)
			{
				case MeasurementUnitType.Foot:
				case MeasurementUnitType.UnitsPer4Feet:
					return "ft";
				case MeasurementUnitType.Miles:
					return "mi";
				case MeasurementUnitType.Micrometer:
					return "\u00b5m";
				case MeasurementUnitType.Thousands:
					return "thou";
				case MeasurementUnitType.USPoints:
					return "pt";
				case MeasurementUnitType.Twips:
				case MeasurementUnitType.DocumentUnit:
					return "du";
			}
			switch (UnitsPerInch(unitType).ToString(CultureInfo.InvariantCulture))
			{
				case "25.4":
					return "mm";
				case "2.54":
					return "cm";
				case "0.0254":
					return "m";
				case "72":
					return "pt";
				case "6":
					return "pc";
				case "1":
					return "in";
				default:
					return unitType.ToString();
			}
		}

		/// <summary>
		/// This measurement in another unit.
		/// </summary>
		public MeasurementUnit ConvertTo(MeasurementUnitType targetType)
		{
			return new MeasurementUnit(ConvertValue(this, targetType), targetType);
		}

		#endregion

		#region Operators

		public static implicit operator MeasurementUnit(double value)
		{
			return new MeasurementUnit(value);
		}

		public static explicit operator double(MeasurementUnit value)
		{
			return value.value;
		}

		public static explicit operator float(MeasurementUnit value)
		{
			return (float)value.value;
		}

		public static MeasurementUnit operator +(MeasurementUnit left, MeasurementUnit right)
		{
			return new MeasurementUnit(left.value + ConvertValue(right, left.unitType), left.unitType);
		}

		public static MeasurementUnit operator +(MeasurementUnit left, double right)
		{
			return new MeasurementUnit(left.value + right, left.unitType);
		}

		public static MeasurementUnit operator +(double left, MeasurementUnit right)
		{
			return new MeasurementUnit(left + right.value, right.unitType);
		}

		public static MeasurementUnit operator -(MeasurementUnit left, MeasurementUnit right)
		{
			return new MeasurementUnit(left.value - ConvertValue(right, left.unitType), left.unitType);
		}

		public static MeasurementUnit operator -(MeasurementUnit left, IMeasurementUnit right)
		{
			return left - new MeasurementUnit(right);
		}

		public static MeasurementUnit operator -(MeasurementUnit left, double right)
		{
			return new MeasurementUnit(left.value - right, left.unitType);
		}

		public static MeasurementUnit operator -(double left, MeasurementUnit right)
		{
			return new MeasurementUnit(left - right.value, right.unitType);
		}

		public static MeasurementUnit operator -(MeasurementUnit value)
		{
			return new MeasurementUnit(-value.value, value.unitType);
		}

		public static MeasurementUnit operator *(MeasurementUnit left, double right)
		{
			return new MeasurementUnit(left.value * right, left.unitType);
		}

		public static MeasurementUnit operator *(double left, MeasurementUnit right)
		{
			return new MeasurementUnit(left * right.value, right.unitType);
		}

		/// <summary>
		/// The left length scaled by the number of the right one (a ratio kept as a measurement).
		/// </summary>
		public static MeasurementUnit operator *(MeasurementUnit left, MeasurementUnit right)
		{
			return new MeasurementUnit(left.value * right.value, left.unitType);
		}

		public static MeasurementUnit operator /(MeasurementUnit left, double right)
		{
			return new MeasurementUnit(left.value / right, left.unitType);
		}

		/// <summary>
		/// The ratio of two lengths.
		/// </summary>
		public static double operator /(MeasurementUnit left, MeasurementUnit right)
		{
			return left.value / ConvertValue(right, left.unitType);
		}

		public static bool operator ==(MeasurementUnit left, MeasurementUnit right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(MeasurementUnit left, MeasurementUnit right)
		{
			return !left.Equals(right);
		}

		public static bool operator <(MeasurementUnit left, MeasurementUnit right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator >(MeasurementUnit left, MeasurementUnit right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator <=(MeasurementUnit left, MeasurementUnit right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator >=(MeasurementUnit left, MeasurementUnit right)
		{
			return left.CompareTo(right) >= 0;
		}

		public static bool operator <(MeasurementUnit left, IMeasurementUnit right)
		{
			return left < new MeasurementUnit(right);
		}

		public static bool operator >(MeasurementUnit left, IMeasurementUnit right)
		{
			return left > new MeasurementUnit(right);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Compares the lengths; the other value is converted into this unit first.
		/// </summary>
		public int CompareTo(MeasurementUnit other)
		{
			if (this.Equals(other))
			{
				return 0;
			}
			return this.value.CompareTo(ConvertValue(other, this.unitType));
		}

		int IComparable.CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			return this.CompareTo(new MeasurementUnit(obj as IMeasurementUnit));
		}

		/// <summary>
		/// Two measurements are equal when they are the same length; values of different units
		/// are compared after conversion, within the rounding of the conversion.
		/// </summary>
		public bool Equals(MeasurementUnit other)
		{
			if (this.unitType == other.unitType)
			{
				return this.value == other.value;
			}
			MeasurementUnitKind kind = GetUnitKind(this.unitType);
			MeasurementUnitKind otherKind = GetUnitKind(other.unitType);
			if ((kind == MeasurementUnitKind.Relative) || (otherKind == MeasurementUnitKind.Relative) || ((kind == MeasurementUnitKind.Pixel) != (otherKind == MeasurementUnitKind.Pixel)))
			{
				// A relative value is a fraction of something else, a pixel has no fixed length:
				// a relative value equals only one of its own unit, a pixel only a pixel.
				return false;
			}
			double converted = ConvertValue(other, this.unitType);
			return Math.Abs(this.value - converted) <= 1e-12 * Math.Max(Math.Abs(this.value), Math.Abs(converted));
		}

		public override bool Equals(object obj)
		{
			IMeasurementUnit other = obj as IMeasurementUnit;
			return (other != null) && this.Equals(new MeasurementUnit(other));
		}

		public override int GetHashCode()
		{
			return Math.Round(ConvertValue(this.value, this.unitType, MeasurementUnitType.Inch), 9).GetHashCode();
		}

		public object Clone()
		{
			return this;
		}

		public override string ToString()
		{
			return this.value.ToString(CultureInfo.CurrentCulture) + " " + UnitTypeShortName(this.unitType);
		}

		#endregion

		#region IInlineSerialization

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.value);
			archive.Write((int)this.unitType);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.value = archive.ReadDouble();
			this.unitType = (MeasurementUnitType)archive.ReadInt32();
		}

		#endregion
	}
}
