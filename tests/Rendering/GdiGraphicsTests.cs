/*
 * Tests the GDI+ graphics beneath the render engines by drawing in millimetres on a 96 dpi bitmap
 * and reading pixel colours at positions converted at 96/25.4 pixels per millimetre. It checks
 * that saved state is fully restored, that dashes and arrow caps draw as set, that a cardinal
 * curve fills where its points lie at zoom 50, that screen-pixel units map to pixels, that text
 * measures the same at any zoom or resolution, and that world text is scaled onto the page. The
 * Collection attribute keeps these tests from running in parallel with others in the "Rendering"
 * collection.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using Xunit;

namespace CycadProcess.Tests.Rendering
{
	/// <summary>
	/// The rules the engines' graphics rest on: kept and restored state, dash styles, zoom-free
	/// text measures, and world to page conversion.
	/// </summary>
	[Collection("Rendering")]
	public class GdiGraphicsTests
	{
		/// <summary>A 96-dpi white bitmap drawn on in millimetres (1 mm is about 3.78 pixels).</summary>
		private static void OnBitmap(Action<IRenderEngine, Bitmap> draw)
		{
			// At 96 dpi, 400 × 300 pixels is about 105.8 × 79.4 mm, so every millimetre position
			// tested lies within the bitmap.
			using (Bitmap bitmap = new Bitmap(400, 300))
			{
				// The resolution must match the 96 used by At, or the millimetre positions would
				// land on the wrong pixels.
				bitmap.SetResolution(96, 96);
				using (Graphics g = Graphics.FromImage(bitmap))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Millimeter))
				{
					g.Clear(Color.White);
					draw(engine, bitmap);
				}
			}
		}

		private static Color At(Bitmap bitmap, double xMm, double yMm)
		{
			// For example, 20 mm × 96 / 25.4 = 75.59, which rounds to pixel 76.
			return bitmap.GetPixel((int)Math.Round(xMm * 96 / 25.4), (int)Math.Round(yMm * 96 / 25.4));
		}

		private static Style Filled(Color color)
		{
			Style style = new Style();
			style.FillProperties.Color = color;
			return style;
		}

		private static Rectangle2D Millimetres(double x, double y, double width, double height)
		{
			return new Rectangle2D(x, y, width, height, MeasurementUnitType.Millimeter);
		}

		[Fact]
		public void RestoreStateUndoesStyleTransformAndLocalChanges()
		{
			OnBitmap((engine, bitmap) =>
			{
				IRenderGraphics graphics = engine.Graphics;
				graphics.SetStyle(Filled(Color.Red));
				// The state is saved while the red style is current, so restoring it must bring
				// red back.
				IRenderGraphicsState state = graphics.SaveState();

				graphics.SetStyle(Filled(Color.Green));
				graphics.FillProperties.Color = Color.Yellow;
				Matrix moved = new Matrix();
				moved.Translate(40, 0);
				graphics.Transform = moved;
				graphics.Opacity = 0.5f;
				// Restoring undoes the green style, the yellow fill, the 40-unit translation and
				// the 0.5 opacity. If the opacity survived, the fill would not be pure red.
				graphics.RestoreState(state);

				engine.FillRectangle(Millimetres(10, 10, 20, 20));
				Assert.Equal(Color.Red.ToArgb(), At(bitmap, 20, 20).ToArgb());
				// White at 60 mm shows the translation is gone, since a 40 mm shift would have put
				// the 10..30 mm square over 50..70 mm.
				Assert.Equal(Color.White.ToArgb(), At(bitmap, 60, 20).ToArgb());
			});
		}

		[Fact]
		public void DashStyleNamedByTheElementsDrawsDashes()
		{
			OnBitmap((engine, bitmap) =>
			{
				Style style = new Style();
				style.OutlineProperties.DashStyle = LineDashStyle.Dash;
				style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(1, MeasurementUnitType.Millimeter));
				engine.Graphics.SetStyle(style);
				engine.DrawLine(new Point2D(5, 20, MeasurementUnitType.Millimeter), new Point2D(95, 20, MeasurementUnitType.Millimeter));

				// Row y is 20 mm, pixel 76. The scan runs from 10 mm to 90 mm (pixels 37 to 339),
				// inside the line's 5..95 mm span. Dark pixels count as ink and light ones as
				// gaps, so a solid line would leave gaps at zero.
				int y = (int)Math.Round(20 * 96 / 25.4), ink = 0, gaps = 0;
				for (int x = (int)(10 * 96 / 25.4); x < (int)(90 * 96 / 25.4); x++)
				{
					if (bitmap.GetPixel(x, y).R < 128)
						ink++;
					else
						gaps++;
				}
				Assert.True(ink > 0 && gaps > 0, "ink " + ink + ", gaps " + gaps);
			});
		}

		[Fact]
		public void LineEndArrowIsDrawnAtTheEndOfTheLine()
		{
			OnBitmap((engine, bitmap) =>
			{
				Style style = new Style();
				style.OutlineProperties.EndCap = IxdaLio.CycadDOM.LineCap.ArrowFilled;
				style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
				engine.Graphics.SetStyle(style);
				engine.DrawLine(new Point2D(20, 50, MeasurementUnitType.Millimeter), new Point2D(80, 50, MeasurementUnitType.Millimeter));

				// The head is wider than the line just before its end, and nothing is drawn off the line.
				Assert.True(At(bitmap, 78.4, 49.4).R < 128 && At(bitmap, 78.4, 50.5).R < 128);
				Assert.Equal(Color.White.ToArgb(), At(bitmap, 60, 37.5).ToArgb());
				// At mid-length, 49.3 mm gives row 186, just above the line, which must stay white
				// because no head is drawn there.
				Assert.Equal(Color.White.ToArgb(), At(bitmap, 50, 49.3).ToArgb());
			});
		}

		[Fact]
		public void CardinalCurveIsDrawnAndFilledWhereItsPointsAre()
		{
			OnBitmap((engine, bitmap) =>
			{
				engine.Graphics.SetStyle(Filled(Color.Red));
				// Zoom 50 halves every drawn position, so the points at 60..140 × 20..100 mm
				// appear at 30..70 × 10..50 mm.
				engine.Graphics.ZoomLevel = 50;
				CardinalCurve curve = new CardinalCurve(0.5f);
				curve.Add(new Point2D(60, 20, MeasurementUnitType.Millimeter));
				curve.Add(new Point2D(140, 20, MeasurementUnitType.Millimeter));
				curve.Add(new Point2D(140, 100, MeasurementUnitType.Millimeter));
				curve.Add(new Point2D(60, 100, MeasurementUnitType.Millimeter));
				engine.FillGeometryPrimitive(curve);
				engine.DrawGeometryPrimitive(curve);

				// At zoom 50 the closed curve round (60..140, 20..100) mm covers the middle, (50, 30) mm.
				Assert.Equal(Color.Red.ToArgb(), At(bitmap, 50, 30).ToArgb());
				// A point at x = 20 mm lies left of the drawn 30 mm edge, and y = 70 mm lies below
				// the drawn 50 mm edge.
				Assert.Equal(Color.White.ToArgb(), At(bitmap, 20, 30).ToArgb());
				Assert.Equal(Color.White.ToArgb(), At(bitmap, 50, 70).ToArgb());
			});
		}

		[Fact]
		public void ScreenPixelUnitDrawsAtThePixels()
		{
			using (Bitmap bitmap = new Bitmap(200, 100))
			{
				// With the bitmap at the primary device's dpi, GdiScreen units equal bitmap
				// pixels, so the rectangle covers pixels 100..150 × 20..50.
				bitmap.SetResolution(UnitPixel.PrimaryOutputDeviceDpiX, UnitPixel.PrimaryOutputDeviceDpiY);
				using (Graphics g = Graphics.FromImage(bitmap))
				using (GdiEngine engine = new RenderToScreenEngine(g, MeasurementUnitType.GdiScreen))
				{
					g.Clear(Color.White);
					engine.Graphics.SetStyle(Filled(Color.Red));
					engine.FillRectangle(new Rectangle2D(100, 20, 50, 30, MeasurementUnitType.GdiScreen));
				}
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(110, 30).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(90, 30).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(110, 60).ToArgb());
			}
		}

		[Fact]
		public void TextMeasuresTheSameAtEveryZoomAndResolution()
		{
			// The zoom-100 width in millimetres is kept for comparing against the 300 dpi image
			// later.
			double width = 0;
			OnBitmap((engine, bitmap) =>
			{
				engine.Graphics.SetStyle(new Style());
				Size2D atHundred = engine.MeasureString("Flowsheet");
				engine.Graphics.ZoomLevel = 300;
				Size2D atThreeHundred = engine.MeasureString("Flowsheet");

				width = MeasurementUnit.ConvertValue(atHundred.Width, MeasurementUnitType.Millimeter);
				// A width between 5 and 40 mm rules out a measurement returned in the wrong unit.
				Assert.InRange(width, 5, 40);
				Assert.InRange(MeasurementUnit.ConvertValue(atThreeHundred.Width, MeasurementUnitType.Millimeter), width * 0.9, width * 1.1);
			});

			// On a 300 dpi image the text measures and draws as wide as on the screen.
			using (Bitmap fine = new Bitmap(1200, 300))
			{
				// At 300 dpi, 1200 pixels is 101.6 mm wide, enough for the 80 mm text box starting
				// at 10 mm.
				fine.SetResolution(300, 300);
				using (Graphics g = Graphics.FromImage(fine))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Millimeter))
				{
					g.Clear(Color.White);
					engine.Graphics.SetStyle(new Style());
					Assert.InRange(MeasurementUnit.ConvertValue(engine.MeasureString("Flowsheet").Width, MeasurementUnitType.Millimeter), width * 0.9, width * 1.1);
					engine.DrawString("Flowsheet", Millimetres(10, 5, 80, 15));
				}
				// Every pixel is scanned with x in the outer loop, so left ends at the first dark
				// column and right at the last one; the span is then converted back to millimetres
				// at 25.4/300. The lower bound of 0.8 allows for ink that covers less than the
				// measured width.
				int left = fine.Width, right = 0;
				for (int x = 0; x < fine.Width; x++)
					for (int y = 0; y < fine.Height; y++)
						if (fine.GetPixel(x, y).R < 128)
						{
							left = Math.Min(left, x);
							right = x;
						}
				Assert.InRange((right - left) * 25.4 / 300, width * 0.8, width * 1.1);
			}
		}

		[Fact]
		public void WorldTextIsConvertedToThePageByItsScale()
		{
			Page page = new Page(new Size2D(100, 80, MeasurementUnitType.Millimeter));
			ElementRectangle element = new ElementRectangle(Millimetres(10, 10, 30, 20));
			page.Elements.Add(element);
			ParagraphText text = new ParagraphText("Tag", Millimetres(20, 40, 30, 10));

			// With no scale on the page, the converter returns the very same text object.
			Assert.Same(text, CoordinateConverter.WorldToPage(element, text));

			page.PageSize = new PageSize(new Size2D(100, 80, MeasurementUnitType.Millimeter), new Scale(1f, 2f));
			// With a scale of (1, 2), every value in the rectangle is halved in this case: 20, 40,
			// 30 and 10 become 10, 20, 15 and 5. The converter returns a new object and leaves the
			// original rectangle unchanged.
			ParagraphText onPage = CoordinateConverter.WorldToPage(element, text);
			Assert.NotSame(text, onPage);
			Assert.Equal(Millimetres(10, 20, 15, 5), onPage.BoundingRectangle);
			Assert.Equal("Tag", onPage.Text);
			Assert.Equal(Millimetres(20, 40, 30, 10), text.BoundingRectangle);
		}
	}
}
