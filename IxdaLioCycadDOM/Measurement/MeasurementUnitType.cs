namespace IxdaLio.CycadDOM.Measurement
{
	/// <summary>
	/// The unit a MeasurementUnit value is given in. Each name stands for one of three kinds
	/// (see MeasurementUnit.GetUnitKind): a length with a fixed size (inch, millimetre, point ...),
	/// a device pixel (its size comes from the dots per inch, see UnitPixel), or a relative value
	/// (a fraction, percentage or an unspecified unit) that has no physical size and keeps its
	/// number when converted. The names are distinct values, so a value keeps the very name it was
	/// made with even where two names measure the same.
	/// </summary>
	public enum MeasurementUnitType
	{
		#region Lengths

		/// <summary>Inch (25.4 mm); the unit of a value made without a unit.</summary>
		Inch = 0,
		/// <summary>Inch.</summary>
		Inches = 1,
		/// <summary>Millimetre.</summary>
		Millimeter = 2,
		/// <summary>Centimetre.</summary>
		Centimeter = 3,
		/// <summary>Relative value (no physical size).</summary>
		Relative = 4,
		/// <summary>Metre.</summary>
		Meter = 5,
		/// <summary>Device pixel at the primary output device's dots per inch.</summary>
		Pixel = 6,
		/// <summary>Percentage (no physical size).</summary>
		Percentage = 7,
		/// <summary>Typographic point (1/72 inch).</summary>
		Point = 8,
		/// <summary>Millimetre.</summary>
		Millimeters = 9,
		/// <summary>Centimetre.</summary>
		Centimeters = 10,
		/// <summary>Point (1/72 inch).</summary>
		Points = 11,
		/// <summary>Device pixel.</summary>
		Pixels = 12,
		/// <summary>Metre.</summary>
		Meters = 13,
		/// <summary>Metre.</summary>
		Metre = 14,
		/// <summary>Foot (12 inches).</summary>
		Foot = 15,
		/// <summary>Micrometre.</summary>
		Micrometer = 16,
		/// <summary>Fraction of the bounding rectangle (no physical size).</summary>
		PercentOfBoundingRectangle = 17,
		/// <summary>Drawing unit sizes are given in (the PFD tanks), measured in inches.</summary>
		Factor = 18,
		/// <summary>Inch.</summary>
		inches = 19,
		/// <summary>Inch, the English unit.</summary>
		English = 20,
		/// <summary>Drawing distance, measured in inches.</summary>
		Distance = 21,
		/// <summary>World unit of the drawing, measured in inches.</summary>
		World = 22,
		/// <summary>Inch.</summary>
		MeasurementUnit_Inches = 23,
		/// <summary>Drawing unit, measured in inches.</summary>
		Unit = 24,
		/// <summary>Centimetre, the metric unit.</summary>
		Metric = 25,
		/// <summary>Screen pixel.</summary>
		GdiScreen = 26,
		/// <summary>Inch, the standard length.</summary>
		StandardLength = 27,
		/// <summary>Normalized value (no physical size).</summary>
		Normalized = 28,
		/// <summary>Centimetre.</summary>
		Metric1 = 29,
		/// <summary>Linear drawing unit, measured in inches.</summary>
		Linear = 30,
		/// <summary>Inch.</summary>
		INCH = 31,
		/// <summary>16 millimetres.</summary>
		UnitsPer16mm = 32,
		/// <summary>Unspecified (no physical size).</summary>
		Undefined = 33,
		/// <summary>Page unit of the drawing, measured in inches.</summary>
		Page = 34,
		/// <summary>Length of the drawing, measured in inches.</summary>
		Length = 35,
		/// <summary>Point.</summary>
		points = 36,
		/// <summary>Millimetre.</summary>
		mmillimetres = 37,
		/// <summary>Third of a display inch (1/3 inch).</summary>
		display3rd = 38,
		/// <summary>Thousandth of an inch (thou).</summary>
		Thousands = 39,
		/// <summary>Inch, the standard unit.</summary>
		Standard = 40,
		/// <summary>Millimetre.</summary>
		MM = 41,
		/// <summary>Length of the drawing, measured in inches.</summary>
		MEASUREMENTUNITTYPE_LENGTH = 42,
		/// <summary>Centimetre.</summary>
		CM = 43,
		/// <summary>Percentage of the width (no physical size).</summary>
		WidthPercentage = 44,
		/// <summary>Thermal printer point (1/72 inch).</summary>
		Thermal = 45,
		/// <summary>Scalable value (no physical size).</summary>
		ScalableToCurrentWidthEnd = 46,
		/// <summary>Point size (1/72 inch).</summary>
		PointSize = 47,
		/// <summary>Percentage (no physical size).</summary>
		Percent = 48,
		/// <summary>Page unit of the drawing, measured in inches.</summary>
		PageUnit = 49,
		/// <summary>World unit of the drawing, measured in inches.</summary>
		NormalizedWorld = 50,
		/// <summary>Thousandth of a centimetre.</summary>
		MetricCentimetreThou = 51,
		/// <summary>Hundredth of a metre.</summary>
		MetersTimes100 = 52,
		/// <summary>Millimetre.</summary>
		LengthMillimeter = 53,
		/// <summary>Hundredth of a millimetre.</summary>
		HimetricUnits = 54,
		/// <summary>Designer unit, measured in inches.</summary>
		Designer = 55,
		/// <summary>Coordinate unit of the drawing, measured in inches.</summary>
		Coordinate = 56,
		/// <summary>Unspecified (no physical size).</summary>
		Unknown = 57,
		/// <summary>Inch.</summary>
		InchUnit = 58,
		/// <summary>Inch.</summary>
		In = 59,
		/// <summary>Percentage of the height (no physical size).</summary>
		HeightPercentage = 60,
		/// <summary>Empty unit (no physical size).</summary>
		Empty = 61,
		/// <summary>Metre on the drawing.</summary>
		metersOnDrawing = 62,
		/// <summary>World unit of the drawing, measured in inches.</summary>
		WorldUnit = 63,
		/// <summary>World length of the drawing, measured in inches.</summary>
		WorldLength = 64,
		/// <summary>View length, measured in inches.</summary>
		ViewLength = 65,
		/// <summary>Unspecified (no physical size).</summary>
		Unspecified = 66,
		/// <summary>Typographic point (1/72 inch).</summary>
		TypographicPoint = 67,
		/// <summary>Screen pixel.</summary>
		ScreenPixels = 68,
		/// <summary>Relative to the drawing scale (no physical size).</summary>
		RelativeToCurrentDrawingScale = 69,
		/// <summary>Ratio (no physical size).</summary>
		Ratio = 70,
		/// <summary>Point.</summary>
		PointUnit = 71,
		/// <summary>Pica (1/6 inch).</summary>
		Pica = 72,
		/// <summary>Point.</summary>
		POINT = 73,
		/// <summary>Unspecified (no physical size).</summary>
		NotSpecified = 74,
		/// <summary>No unit (no physical size).</summary>
		None = 75,
		/// <summary>Millimetre.</summary>
		Mm = 76,
		/// <summary>Millimetre.</summary>
		Milli = 77,
		/// <summary>Point.</summary>
		MeasurementUnit_Points = 78,
		/// <summary>Model based length, measured in inches.</summary>
		MEASUREMENTUNITTYPE_MODELBASEDLENGTH = 79,
		/// <summary>Metre.</summary>
		Length_m = 80,
		/// <summary>Diagram unit, measured in inches.</summary>
		Diagram = 81,
		/// <summary>Design unit, measured in inches.</summary>
		DesignUnit = 82,
		/// <summary>Any unit (no physical size).</summary>
		Any = 83,
		/// <summary>Millimetre.</summary>
		mm = 84,
		/// <summary>4 feet.</summary>
		UnitsPer4Feet = 85,
		/// <summary>Drawing unit, measured in inches.</summary>
		UnitX = 86,
		/// <summary>US printer's point (1/72.27 inch).</summary>
		USPoints = 87,
		/// <summary>The GDI+ document unit (1/300 inch), as the renderer draws it.</summary>
		Twips = 88,
		/// <summary>Ten thousandth of an inch.</summary>
		Ten_Thousanths_of_an_Inch = 89,
		/// <summary>Screen length, in device pixels.</summary>
		ScreenLength = 90,
		/// <summary>PostScript point (1/72 inch).</summary>
		PostScriptPoint = 91,
		/// <summary>PostScript pica (1/6 inch).</summary>
		PostScriptPica = 92,
		/// <summary>Device pixel.</summary>
		PixelsXY = 93,
		/// <summary>Screen pixel.</summary>
		PixelsScreen = 94,
		/// <summary>Pica (1/6 inch).</summary>
		Picas = 95,
		/// <summary>Percentage of the page width (no physical size).</summary>
		PercentageOfPageWidth = 96,
		/// <summary>Device pixel.</summary>
		PIXEL = 97,
		/// <summary>Mile.</summary>
		Miles = 98,
		/// <summary>Percentage (no physical size).</summary>
		MeasurementUnit_Percent = 99,
		/// <summary>Logical unit, measured in inches.</summary>
		LogUnit = 100,
		/// <summary>Line unit, measured in inches.</summary>
		Line = 101,
		/// <summary>Inch.</summary>
		Inchlin = 102,
		/// <summary>Fraction (no physical size).</summary>
		Fractional = 103,
		/// <summary>Inch, the English unit.</summary>
		English1 = 104,
		/// <summary>Document unit (1/300 inch).</summary>
		DocumentUnit = 105,
		/// <summary>Display unit, in device pixels.</summary>
		Display = 106,
		/// <summary>Device pixel.</summary>
		DevicePixel = 107,
		/// <summary>Dot of the device (a device pixel).</summary>
		DPI = 108,
		/// <summary>Custom 2D unit, measured in inches.</summary>
		Custom2D = 109,
		/// <summary>Custom unit, measured in inches.</summary>
		Custom = 110,
		/// <summary>Button unit, in device pixels.</summary>
		Button = 111,
		/// <summary>Automatic (no physical size).</summary>
		Automatic = 112,
		/// <summary>Angle (no physical length).</summary>
		Angle = 113,
		/// <summary>Centimetre.</summary>
		MetricCentimetre = 114,

		#endregion
	}
}
