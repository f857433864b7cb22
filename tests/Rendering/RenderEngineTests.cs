using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using IxdaLio.Rendering.GridRendering;
using Xunit;

namespace CycadProcess.Tests.Rendering
{
	/// <summary>
	/// A page (100 x 80 mm) holding a red rectangle, a blue ellipse and a text, drawn through the
	/// GDI+ engines the way the program drives them (in one collection with the graphics tests,
	/// so that they do not draw at the same time).
	/// </summary>
	[Collection("Rendering")]
	public class RenderEngineTests
	{
		private static readonly Color Background = Color.White;

		private static Page BuildPage()
		{
			Page page = new Page(new Size2D(100, 80, MeasurementUnitType.Millimeter));
			ElementRectangle rectangle = new ElementRectangle(new Rectangle2D(10, 10, 30, 20, MeasurementUnitType.Millimeter));
			rectangle.Style.FillProperties.Color = Color.Red;
			rectangle.Tooltip = "Feed tank";
			ElementEllipse ellipse = new ElementEllipse(new Rectangle2D(50, 10, 30, 20, MeasurementUnitType.Millimeter));
			ellipse.Style.FillProperties.Color = Color.Blue;
			ellipse.Href = "www.example.com/pump";
			ElementParagraphText text = new ElementParagraphText("Flowsheet", new Rectangle2D(10, 50, 60, 15, MeasurementUnitType.Millimeter));
			text.Tooltip = "Title";
			page.Elements.Add(rectangle);
			page.Elements.Add(ellipse);
			page.Elements.Add(text);
			return page;
		}

		/// <summary>Device pixel of a page position in millimetres.</summary>
		private static Point Pixel(double xMm, double yMm, float dpi, double zoom)
		{
			return new Point((int)Math.Round(xMm / 25.4 * dpi * zoom / 100), (int)Math.Round(yMm / 25.4 * dpi * zoom / 100));
		}

		private static void AssertColor(Color expected, Bitmap bitmap, Point at)
		{
			Assert.Equal(expected.ToArgb(), bitmap.GetPixel(at.X, at.Y).ToArgb());
		}

		/// <summary>Draws the page as the image export does (background, shadow offset, contents), at a zoom.</summary>
		private static void DrawPage(GdiEngine engine, Page page, double zoom, MeasurementUnitType unit)
		{
			engine.Graphics.ZoomLevel = zoom;
			engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(unit);
			page.DrawBackground(engine);
			engine.Graphics.ShadowOffset = page.ShadowOffset.ToSizeF(unit);
			page.DrawContents(engine);
		}

		[Fact]
		public void WebImageMapNamesEachElementArea()
		{
			Page page = BuildPage();
			page.Elements.Add(new ElementRectangle(new Rectangle2D(85, 50, 10, 10, MeasurementUnitType.Millimeter)));
			ElementLine line = new ElementLine(new Line(new Point2D(50, 40, MeasurementUnitType.Millimeter), new Point2D(90, 40, MeasurementUnitType.Millimeter)));
			line.Tooltip = "Pipe";
			page.Elements.Add(line);
			StringWriter html = new StringWriter();
			bool written;
			using (Bitmap bitmap = new Bitmap(Pixel(100, 80, 96, 100).X, Pixel(100, 80, 96, 100).Y))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (RenderToWebImageEngine engine = new RenderToWebImageEngine(g, MeasurementUnitType.Pixel))
			{
				engine.StartRendering(html, "canvas", "", "pagemap");
				DrawPage(engine, page, 100, MeasurementUnitType.Pixel);
				written = engine.EndRendering();
			}

			string map = html.ToString();
			Assert.True(written);
			Assert.Contains("<map id=\"pagemap\" name=\"pagemap\">", map);
			Assert.EndsWith("</map>\r\n", map);
			// One area per element that has a tooltip, a link or a handler; the bare rectangle has none.
			Assert.Equal(4, Regex.Matches(map, "<area shape=\"poly\"").Count);
			Assert.Contains("title=\"Feed tank\"", map);
			Assert.Contains("title=\"Title\"", map);
			Assert.Contains("href=\"http://www.example.com/pump\"", map);
			// The rectangle's area runs round its corners, in image pixels.
			Match feed = Regex.Match(map, "title=\"Feed tank\" coords=\"([-0-9,]+)\"");
			int[] coords = Array.ConvertAll(feed.Groups[1].Value.Split(','), int.Parse);
			Point topLeft = Pixel(10, 10, 96, 100), bottomRight = Pixel(40, 30, 96, 100);
			Assert.InRange(coords[0], topLeft.X - 2, topLeft.X + 2);
			Assert.InRange(coords[1], topLeft.Y - 2, topLeft.Y + 2);
			Assert.InRange(coords[4], bottomRight.X - 2, bottomRight.X + 2);
			Assert.InRange(coords[5], bottomRight.Y - 2, bottomRight.Y + 2);
			// A line's area is widened by 4 pixels to be clicked on.
			int[] pipe = Array.ConvertAll(Regex.Match(map, "title=\"Pipe\" coords=\"([-0-9,]+)\"").Groups[1].Value.Split(','), int.Parse);
			Assert.InRange(pipe[5] - pipe[1], 4, 6);
		}

		[Fact]
		public void GridChunksAreThePiecesOfTheWholePageImage()
		{
			Page page = BuildPage();
			// At zoom 200 and 96 dpi the rectangle covers pixels 76..302 x 76..227, the text
			// 76..529 x 378..491. The rulers are not drawn on tiles.
			using (Bitmap whole = new Bitmap(Pixel(100, 80, 96, 200).X, Pixel(100, 80, 96, 200).Y))
			{
				using (Graphics g = Graphics.FromImage(whole))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Pixel))
					DrawPage(engine, page, 200, MeasurementUnitType.Pixel);
				foreach (Point tile in new[] { new Point(0, 0), new Point(1, 1), new Point(0, 2), new Point(2, 4) })
				{
					using (Bitmap chunk = GridRenderEngine.RenderChunk(new Size(100, 100), tile, 96, 96, page, new ZoomLevel(200)))
					{
						Assert.Equal(new Size(100, 100), chunk.Size);
						for (int x = 0; x < 100; x++)
							for (int y = 0; y < 100; y++)
								Assert.Equal(whole.GetPixel(tile.X * 100 + x, tile.Y * 100 + y), chunk.GetPixel(x, y));
					}
				}
			}
		}

		[Fact]
		public void TemporaryStyleOfAUnitDoesNotLeakIntoTheNextUnit()
		{
			// The pump set fills its pump heads through a temporary black style, disposed before the flash cell is drawn.
			Document document = new Document();
			Page page = document.AddPage();
			foreach (string name in new[] { "PumpMonoSet", "FlotationFlashCell" })
			{
				Element unit = (Element)Activator.CreateInstance(Type.GetType("CycadProcessPFDLibrary." + name + ", CycadProcessPFDLibrary"), true);
				PageFunctionality.AddElementToPage(page, unit);
				unit.Location = new Point2D(10 + 50 * page.Elements.IndexOf(unit), 10, MeasurementUnitType.Millimeter);
			}
			Rectangle2D cell = ((Element)page.Elements[1]).Bounds;
			using (Bitmap bitmap = new Bitmap(Pixel(100, 80, 96, 100).X, Pixel(100, 80, 96, 100).Y))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Pixel))
					DrawPage(engine, page, 100, MeasurementUnitType.Pixel);
				AssertColor(Background, bitmap, Pixel(MeasurementUnit.ConvertValue(cell.Center.X, MeasurementUnitType.Millimeter), MeasurementUnit.ConvertValue(cell.Center.Y, MeasurementUnitType.Millimeter), 96, 100));
			}
		}

		/// <summary>The PostScript surface that Mono's PrintDocument.Print hands a printer's page event (A4 in points, at 300 dpi).</summary>
		[DllImport("gdiplus")]
		private static extern int GdipGetPostScriptGraphicsContext(string fileName, int width, int height, double dpiX, double dpiY, out IntPtr graphics);

		[Fact]
		public void PageTextPrintsWhereItIsOnAPrinterSurface()
		{
			Page page = new Page(new Size2D(100, 120, MeasurementUnitType.Millimeter));
			page.Elements.Add(new ElementParagraphText("Flowsheet", new Rectangle2D(20, 80, 60, 15, MeasurementUnitType.Millimeter)));
			string file = Path.GetTempFileName();
			try
			{
				IntPtr surface;
				Assert.Equal(0, GdipGetPostScriptGraphicsContext(file, 595, 842, 300, 300, out surface));
				using (Graphics g = Graphics.FromHdc(surface))
				using (GdiEngine engine = new RenderToPrinterEngine(g, MeasurementUnitType.Millimeter))
				{
					engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(MeasurementUnitType.Millimeter);
					page.DrawContents(engine);
				}

				// The ink (the text alone) starts at 20 mm (57 pt) from the left and 80 mm (227 pt) from the top.
				Match box = Regex.Match(File.ReadAllText(file), @"%%BoundingBox: (\d+) (\d+) (\d+) (\d+)");
				Assert.True(box.Success);
				Assert.InRange(int.Parse(box.Groups[1].Value), 54, 60);
				Assert.InRange(842 - int.Parse(box.Groups[4].Value), 223, 231);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
