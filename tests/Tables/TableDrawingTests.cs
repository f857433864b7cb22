using System.Drawing;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	/// <summary>
	/// What the tables show: their cells drawn on the page.
	/// </summary>
	[Collection("Tables")]
	public class TableDrawingTests
	{
		/// <summary>Pixels not white inside the area (mm) of the page drawn at 96 dpi.</summary>
		private static int Ink(Page page, double left, double top, double width, double height)
		{
			using (Bitmap bitmap = new Bitmap(800, 600))
			{
				bitmap.SetResolution(96, 96);
				using (Graphics g = Graphics.FromImage(bitmap))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Pixel))
				{
					g.Clear(Color.White);
					engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(MeasurementUnitType.Pixel);
					page.DrawContents(engine);
				}
				int ink = 0;
				for (int x = (int)(left / 25.4 * 96); x < (left + width) / 25.4 * 96; x++)
					for (int y = (int)(top / 25.4 * 96); y < (top + height) / 25.4 * 96; y++)
						if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
							ink++;
				return ink;
			}
		}

		[Fact]
		public void CellTextIsDrawnAcrossTheWidthOfItsColumn()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElement table = new TableElement(4, 2);
				table.ColWidth2 = new MeasurementUnit(5, MeasurementUnitType.Millimeter);
				sheet.Put(table, 190.5, 50.8);
				table[2, 0] = "Flow rate";

				// Columns 0 and 1 are 3 in and 5 mm wide, columns 2 and 3 share the rest: column 2 runs
				// from 91.2 to 145.85 mm; its text starts at its left, in the first row (10 to 22.7 mm).
				Assert.True(Ink(sheet.Page, 97, 12, 20, 9) > 0);
			}
		}
	}
}
