namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A measurement that comes from, or goes to, device pixels. FromPixel turns a pixel count into
	/// a length of the asked unit (a pixel being 1/dpi inch); ToPixel turns a length into its pixel
	/// count. Either converts implicitly to a MeasurementUnit of the same number and unit.
	/// </summary>
	public class UnitPixel : IMeasurementUnit
	{
		#region Fields

		private static float primaryOutputDeviceDpiX;
		private static float primaryOutputDeviceDpiY;

		private readonly double value;
		private readonly MeasurementUnitType unitType;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a value of the given unit.
		/// </summary>
		public UnitPixel(double value, MeasurementUnitType unitType)
		{
			this.value = value;
			this.unitType = unitType;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Horizontal dots per inch of the screen (96 where there is none).
		/// </summary>
		public static float PrimaryOutputDeviceDpiX
		{
			get
			{
				ReadPrimaryOutputDeviceDpi();
				return primaryOutputDeviceDpiX;
			}
		}

		/// <summary>
		/// Vertical dots per inch of the screen (96 where there is none).
		/// </summary>
		public static float PrimaryOutputDeviceDpiY
		{
			get
			{
				ReadPrimaryOutputDeviceDpi();
				return primaryOutputDeviceDpiY;
			}
		}

		/// <summary>
		/// The number, in UnitType.
		/// </summary>
		[Description("The number, in UnitType.")]
		public double Value
		{
			get { return this.value; }
		}

		/// <summary>
		/// The unit of Value.
		/// </summary>
		[Description("The unit of Value.")]
		public MeasurementUnitType UnitType
		{
			get { return this.unitType; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// A pixel count at the screen's horizontal resolution as a length of the given unit.
		/// </summary>
		public static UnitPixel FromPixel(double pixels, MeasurementUnitType unitType)
		{
			return FromPixel(pixels, PrimaryOutputDeviceDpiX, unitType);
		}

		/// <summary>
		/// A pixel count at the given resolution as a length of the given unit. Example: 96 pixels
		/// at 96 dpi are 25.4 mm.
		/// </summary>
		public static UnitPixel FromPixel(double pixels, float dpi, MeasurementUnitType unitType)
		{
			return new UnitPixel(MeasurementUnit.ConvertValue(pixels, MeasurementUnitType.Pixel, unitType, dpi, PrimaryOutputDeviceDpiX), unitType);
		}

		/// <summary>
		/// The number of pixels a length covers at the given resolution.
		/// </summary>
		public static UnitPixel ToPixel(MeasurementUnit value, float dpi)
		{
			return new UnitPixel(MeasurementUnit.ConvertValue(value.Value, value.UnitType, MeasurementUnitType.Pixel, PrimaryOutputDeviceDpiX, dpi), MeasurementUnitType.Pixel);
		}

		/// <summary>
		/// Reads the screen resolution once.
		/// </summary>
		private static void ReadPrimaryOutputDeviceDpi()
		{
			if (primaryOutputDeviceDpiX > 0)
			{
				return;
			}
			float dpiX = 96f;
			float dpiY = 96f;
			try
			{
				using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
				{
					dpiX = graphics.DpiX;
					dpiY = graphics.DpiY;
				}
			}
			catch (Exception)
			{
				// No screen (a service or a headless run): the usual 96 dpi.
			}
			primaryOutputDeviceDpiY = (dpiY > 0) ? dpiY : 96f;
			primaryOutputDeviceDpiX = (dpiX > 0) ? dpiX : 96f;
		}

		public override string ToString()
		{
			return ((MeasurementUnit)this).ToString();
		}

		#endregion

		#region Operators

		public static implicit operator MeasurementUnit(UnitPixel value)
		{
			return (value == null) ? MeasurementUnit.Empty : new MeasurementUnit(value.value, value.unitType);
		}

		// Arithmetic where no MeasurementUnit operand brings MeasurementUnit's operators in.

		public static MeasurementUnit operator *(UnitPixel left, double right)
		{
			return (MeasurementUnit)left * right;
		}

		public static MeasurementUnit operator *(double left, UnitPixel right)
		{
			return left * (MeasurementUnit)right;
		}

		public static MeasurementUnit operator /(UnitPixel left, double right)
		{
			return (MeasurementUnit)left / right;
		}

		public static MeasurementUnit operator +(UnitPixel left, double right)
		{
			return (MeasurementUnit)left + right;
		}

		public static MeasurementUnit operator -(UnitPixel left, double right)
		{
			return (MeasurementUnit)left - right;
		}

		public static MeasurementUnit operator -(UnitPixel value)
		{
			return -(MeasurementUnit)value;
		}

		public static explicit operator double(UnitPixel value)
		{
			return value.value;
		}

		public static explicit operator float(UnitPixel value)
		{
			return (float)value.value;
		}

		#endregion
	}
}
