using System;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using Xunit;

namespace CycadProcess.Tests.CycadDOM.Geometry
{
	public class MeasurementTests
	{
		[Fact]
		public void MixedUnitsAddInTheLeftUnit()
		{
			MeasurementUnit sum = new MeasurementUnit(1, MeasurementUnitType.Inch) + new MeasurementUnit(25.4, MeasurementUnitType.Millimeter);

			Assert.Equal(MeasurementUnitType.Inch, sum.UnitType);
			Assert.Equal(2.0, sum.Value, 12);
			Assert.Equal(50.8, (new MeasurementUnit(25.4, MeasurementUnitType.Millimeter) + new MeasurementUnit(1, MeasurementUnitType.Inches)).Value, 12);
		}

		[Fact]
		public void ConversionsOfLengthsPointsAndPixels()
		{
			Assert.Equal(0.75 / 25.4 * 72.0, MeasurementUnit.ConvertValue(new MeasurementUnit(0.75, MeasurementUnitType.Millimeter), MeasurementUnitType.Point), 12);
			Assert.Equal(2.54, MeasurementUnit.ConvertValue(1.0, MeasurementUnitType.Inch, MeasurementUnitType.Centimeter), 12);
			Assert.Equal(25.4, UnitPixel.FromPixel(96, 96f, MeasurementUnitType.Millimeter).Value, 12);
			Assert.Equal(300.0, UnitPixel.ToPixel(new MeasurementUnit(1, MeasurementUnitType.Inch), 300f).Value, 9);
			Assert.Equal(2.0, new MeasurementUnit(5.08, MeasurementUnitType.Centimeter).Inch, 12);
			// The PFD tanks give their size in Factor: a length (an inch), not a fraction.
			Assert.Equal(25.4, MeasurementUnit.ConvertValue(new MeasurementUnit(1, MeasurementUnitType.Factor), MeasurementUnitType.Millimeter), 12);
		}

		[Fact]
		public void PixelMeasurementsAreScreenPixelsOnAnyDevice()
		{
			double screenDpi = UnitPixel.PrimaryOutputDeviceDpiX;
			using (Bitmap bitmap = new Bitmap(4, 4))
			{
				bitmap.SetResolution(150, 150);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.PageUnit = GraphicsUnit.Pixel;
					Assert.Equal(150.0, MeasurementUnit.ConvertToGraphicsUnitValue(new MeasurementUnit(screenDpi, MeasurementUnitType.Pixel), graphics), 6);
					Assert.Equal(screenDpi, MeasurementUnit.ConvertFromGraphicsUnitValue(150f, graphics, MeasurementUnitType.Pixel), 6);
					graphics.PageUnit = GraphicsUnit.Point;
					Assert.Equal(72.0, MeasurementUnit.ConvertToGraphicsUnitValue(new MeasurementUnit(screenDpi, MeasurementUnitType.Pixel), graphics), 6);
				}
			}
			Assert.Equal(screenDpi, UnitPixel.FromPixel(150, 150f, MeasurementUnitType.Pixel).Value, 6);
			Assert.Equal(150.0, new MeasurementUnit(screenDpi, MeasurementUnitType.Pixel).GetPixel(150f), 6);
			// A pixel has no fixed length: it equals only a pixel.
			Assert.NotEqual(new MeasurementUnit(1, MeasurementUnitType.Inch), new MeasurementUnit(screenDpi, MeasurementUnitType.Pixel));
			Assert.Equal(new MeasurementUnit(96, MeasurementUnitType.Pixels), new MeasurementUnit(96, MeasurementUnitType.Pixel));
		}

		[Fact]
		public void RelativeValuesKeepTheirNumber()
		{
			MeasurementUnit half = new MeasurementUnit(0.5, MeasurementUnitType.Relative);

			Assert.Equal(0.5, MeasurementUnit.ConvertValue(half, MeasurementUnitType.Millimeter));
			Assert.NotEqual(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter), half);
			Assert.Equal(MeasurementUnitKind.Relative, MeasurementUnit.GetUnitKind(MeasurementUnitType.PercentOfBoundingRectangle));
		}

		[Fact]
		public void ComparisonAndRatioConvertUnits()
		{
			MeasurementUnit inch = new MeasurementUnit(1, MeasurementUnitType.Inch);
			MeasurementUnit mm = new MeasurementUnit(25, MeasurementUnitType.Millimeter);

			Assert.True(inch > mm);
			Assert.True(mm < inch);
			Assert.True(inch == new MeasurementUnit(72, MeasurementUnitType.Point));
			Assert.Equal(2.0, new MeasurementUnit(2, MeasurementUnitType.Inch) / inch);
			Assert.Equal(-1.0, (-inch).Value);
		}

		[Fact]
		public void MillimeterSetterKeepsTheUnit()
		{
			MeasurementUnit value = new MeasurementUnit(0, MeasurementUnitType.Point);
			value.Millimeter = 25.4;

			Assert.Equal(MeasurementUnitType.Point, value.UnitType);
			Assert.Equal(72.0, value.Value, 12);
		}

		[Fact]
		public void AnglesAndZoom()
		{
			Assert.Equal(Math.PI / 2, Angle.Degree90.Radian, 12);
			Assert.Equal(90.0, new Angle(Math.PI / 2, AngleUnitType.Radians).Degree, 12);
			Assert.Equal(PredefinedZoomValue.ZoomX100, new ZoomLevel(100).PredefinedZoomValue);
			Assert.Equal(PredefinedZoomValue.None, new ZoomLevel(120).PredefinedZoomValue);
			Assert.Equal(3.0, new ZoomLevel(150).OriginalToZoomed(new MeasurementUnit(2, MeasurementUnitType.Inch)).Value, 12);
			Point2D origin = new Point2D(1, 1, MeasurementUnitType.Inch);
			Assert.Equal(new Point2D(5, 3, MeasurementUnitType.Inch), new ZoomLevel(200).OriginalToZoomed(new Point2D(3, 2, MeasurementUnitType.Inch), origin));
			Assert.Equal(new Point2D(3, 2, MeasurementUnitType.Inch), new ZoomLevel(200).ZoomedToOriginal(new Point2D(5, 3, MeasurementUnitType.Inch), origin));
			Assert.Throws<ArgumentOutOfRangeException>(() => new ZoomLevel(0.0));
		}
	}
}
