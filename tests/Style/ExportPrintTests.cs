using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;
using IxdaLio.EditorBase.CommandManager;
using CycadProcess.Tests.DesktopHostTests;
using Xunit;

namespace CycadProcess.Tests.StyleTests
{
	public class ExportPrintTests
	{
		/// <summary>A page of the size with a red rectangle from (10, 10) to (40, 50) mm.</summary>
		private static Page RedPage(Size2D size)
		{
			Page page = new Page(size);
			ElementRectangle rectangle = new ElementRectangle(new Rectangle2D(10, 10, 30, 40, MeasurementUnitType.Millimeter));
			rectangle.Style.FillProperties.Color = Color.Red;
			PageFunctionality.AddElementToPage(page, rectangle);
			return page;
		}

		[Theory]
		[InlineData("png")]
		[InlineData("jpeg")]
		public void ExportWritesAnImageOfTheRequestedSize(string type)
		{
			Page page = RedPage(new Size2D(100, 80, MeasurementUnitType.Millimeter));
			string file = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid() + "." + type);
			ExportFileOptions options = type == "png"
				? (ExportFileOptions)new ExportPlainFileOptions(ExportFileType.Png, "image/png", 500, 400, 150, 150)
				: new ExportJpegFileOptions(500, 400, 150, 150, 90);
			try
			{
				Assert.True(ImageExportHandler.ExportImage(file, options, page));
				using (Bitmap image = new Bitmap(file))
				{
					Assert.Equal(new Size(500, 400), image.Size);
					Assert.Equal(type == "png" ? ImageFormat.Png : ImageFormat.Jpeg, image.RawFormat);
					// At 5 pixels a millimetre: the rectangle's middle (25 mm, 30 mm) and a point 2 mm in
					// from its lower right corner are red, one 2 mm to the right of it is not.
					Func<int, int, bool> red = (x, y) => { Color c = image.GetPixel(x, y); return c.R > 200 && c.G < 60 && c.B < 60; };
					Assert.True(red(125, 150) && red(190, 240));
					Assert.False(red(210, 240));
					// The rulers are the viewer's: the page's top left corner is white, as printed.
					Color corner = image.GetPixel(4, 4);
					Assert.True(corner.R > 240 && corner.G > 240 && corner.B > 240, corner.ToString());
				}
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>Pixel of a page position in millimetres at 96 dpi.</summary>
		private static Color At(Bitmap image, double xMm, double yMm)
		{
			return image.GetPixel((int)Math.Round(xMm * 96 / 25.4), (int)Math.Round(yMm * 96 / 25.4));
		}

		[Fact]
		public void ExportDrawsAGradientOnceAcrossItsShapeAndTheEndsOfALine()
		{
			Page page = new Page(new Size2D(100, 60, MeasurementUnitType.Millimeter));
			ElementEllipse ellipse = new ElementEllipse(new Rectangle2D(10, 10, 80, 20, MeasurementUnitType.Millimeter));
			ellipse.Style.FillProperties.Type = FillType.Gradient;
			ellipse.Style.FillProperties.GradientType = GradientType.LeftToRight;
			ellipse.Style.FillProperties.Color = Color.Orange;
			ellipse.Style.FillProperties.EndColor = Color.Navy;
			PageFunctionality.AddElementToPage(page, ellipse);
			ElementLine line = new ElementLine(new Line(new Point2D(20, 45, MeasurementUnitType.Millimeter), new Point2D(80, 45, MeasurementUnitType.Millimeter)));
			line.Style.OutlineProperties.StartCap = new IxdaLio.CycadDOM.LineCap(LineCapStyle.Round);
			line.Style.OutlineProperties.EndCap = new IxdaLio.CycadDOM.LineCap(LineCapStyle.Diamond);
			line.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(1, MeasurementUnitType.Millimeter));
			PageFunctionality.AddElementToPage(page, line);

			using (Bitmap image = ImageExportHandler.GetPageBitmapImage(page, 377, 226, 96, 96))
			{
				// Orange at the left of the ellipse, half way at its middle, navy at its right.
				Color left = At(image, 12, 20), middle = At(image, 50, 20), right = At(image, 88, 20);
				Assert.True(left.R > 200 && middle.R > 80 && middle.R < 180 && right.R < 50 && right.B > 100, left + " " + middle + " " + right);
				// Each end stands out of the 1 mm line (0.5 mm each side).
				Assert.True(At(image, 20, 44).R < 100 && At(image, 80, 44).R < 100, At(image, 20, 44) + " " + At(image, 80, 44));
			}
		}

		/// <summary>
		/// The red share of a red-to-blue gradient of the type at a point of the shape (fractions of
		/// its width and height), as GDI+ runs it once across: an angle of 0 or 90 degrees, the
		/// diagonals at the angle of the shape's diagonal from the corner the Style tab names, the "to center" ones out and back, the
		/// rectangular one from the centre out.
		/// </summary>
		private static double Red(GradientType type, double x, double y)
		{
			switch (type)
			{
				case GradientType.Horizontal: return 1 - x;
				case GradientType.Vertical: return 1 - y;
				case GradientType.TopLeftToBottomRight: return 1 - (x + y) / 2;
				case GradientType.TopRightToBottomLeft: return 1 - (1 - x + y) / 2;
				case GradientType.CascadedHorizontal: return Math.Abs(2 * x - 1);
				case GradientType.CascadedVertical: return Math.Abs(2 * y - 1);
				default: return 1 - Math.Max(Math.Abs(2 * x - 1), Math.Abs(2 * y - 1));
			}
		}

		[Fact]
		public void EachGradientTypeRunsOnceAcrossARectangleOnScreenAtEachZoomAndInTheExport()
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = "Rectangle";
				// 280 x 120 pixels about the middle of the view, which a zoom keeps in place.
				canvas.Drag(new Point(302, 282), new Point(582, 402));
				Element rectangle = canvas.Page.Elements[0];
				rectangle.Style.FillProperties.Type = FillType.Gradient;
				rectangle.Style.FillProperties.Color = Color.Red;
				rectangle.Style.FillProperties.EndColor = Color.Blue;
				SizeF page = canvas.Page.PageSize.DisplaySize.Size.ToSizeF(96, 96);
				foreach (GradientType type in new[] { GradientType.Horizontal, GradientType.Vertical, GradientType.TopLeftToBottomRight, GradientType.TopRightToBottomLeft,
					GradientType.CascadedHorizontal, GradientType.CascadedVertical, GradientType.Rectangle })
				{
					rectangle.Style.FillProperties.GradientType = type;
					// Inside the outline: at 5 %, half and 95 % of the width, and so of the height.
					Action<string, Bitmap, RectangleF> check = (where, image, area) =>
					{
						foreach (double x in new[] { 0.05, 0.5, 0.95 })
							foreach (double y in new[] { 0.05, 0.5, 0.95 })
							{
								Color color = image.GetPixel((int)(area.X + x * area.Width), (int)(area.Y + y * area.Height));
								Assert.True(Math.Abs(color.R - 255 * Red(type, x, y)) < 40, type + " " + where + " at " + x + ", " + y + ": " + color);
							}
					};
					foreach (double zoom in new[] { 50d, 100d, 200d })
					{
						canvas.Page.ZoomLevel = new ZoomLevel(zoom);
						using (Bitmap screen = new Bitmap(canvas.Viewer.Width, canvas.Viewer.Height))
						{
							canvas.Viewer.DrawToBitmap(screen, new Rectangle(Point.Empty, screen.Size));
							check(zoom + "%", screen, canvas.ToPixels(rectangle.Bounds));
						}
					}
					using (Bitmap export = ImageExportHandler.GetPageBitmapImage(canvas.Page, (int)page.Width, (int)page.Height, 96, 96))
						check("export", export, rectangle.Bounds.ToRectangleF(96, 96));
				}
			}
		}

		[Fact]
		public void ExportOptionsKeepTheAspectRatioAndGiveTheChosenType()
		{
			using (ExportConfiguration dialog = new ExportConfiguration())
			{
				dialog.AspectRatio = 2;
				dialog.ImageWidth = 400;
				Assert.Equal(200, dialog.ImageHeight);
				Assert.Equal(ExportFileType.Png, dialog.FileOptions.Type);
				Assert.Null(dialog.FileOptions.Parameters);

				// A resolution three times as fine (the DPI boxes start at 96) gives three times the pixels.
				foreach (NumericUpDown dpi in dialog.Controls.OfType<NumericUpDown>().Where(c => c.Value == 96).ToList())
					dpi.Value = 288;
				dialog.Controls.OfType<ComboBox>().Single().SelectedItem = ExportFileType.Jpeg;
				ExportJpegFileOptions jpeg = Assert.IsType<ExportJpegFileOptions>(dialog.FileOptions);
				Assert.Equal(new[] { 1200, 600, 90, 288, 288 }, new[] { jpeg.Width, jpeg.Height, (int)jpeg.Compression, (int)jpeg.DpiX, (int)jpeg.DpiY });
				Assert.Equal("image/jpeg", jpeg.CodecInfo.MimeType);

				// A quality out of range keeps the dialog from being confirmed.
				JpegExportOptions quality = dialog.Controls.OfType<JpegExportOptions>().Single();
				quality.Controls.OfType<TextBox>().Single().Text = "5";
				Assert.False(((Button)dialog.AcceptButton).Enabled);
			}
		}

		/// <summary>
		/// Print Preview of a drawing of two pages, the second with a red rectangle (through the
		/// command of the File backstage): the preview dialog's document prints one sheet per page,
		/// each with its page drawn on it.
		/// Under Mono this needs a printer queue (a CUPS PDF printer).
		/// </summary>
		[Fact]
		public void PrintPreviewPrintsEachPageOnASheetOfItsOwn()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Document document = ModifierTests.Host(form).Document;
				document.Pages.Add(RedPage(new Size2D(210, 297, MeasurementUnitType.Millimeter)));

				List<PreviewPageInfo> sheets = null;
				using (Timer timer = new Timer { Interval = 200 })
				{
					timer.Tick += (s, e) =>
					{
						PrintPreviewDialog preview = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault();
						if (preview != null)
						{
							timer.Stop();
							PreviewPrintController controller = new PreviewPrintController();
							preview.Document.PrintController = controller;
							preview.Document.Print();
							sheets = controller.GetPreviewPageInfo().ToList();
							preview.Close();
						}
					};
					timer.Start();
					((CommandManager)form.EditorComponents["CommandManager"]).FireCommand("PrintPreview", form);
				}

				// Mono's preview leaves its hidden printing status dialog among the open forms;
				// it is closed, so that later tests do not meet it.
				foreach (Form status in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "PrintingDialog").ToList())
					status.Dispose();
				Assert.Equal(2, sheets.Count);
				// The rectangle's middle (25 mm, 30 mm) on each sheet (its size in hundredths of an
				// inch): empty on the first page, red on the second.
				Color[] middles = sheets.Select(sheet =>
				{
					using (Bitmap image = new Bitmap(sheet.Image))
					{
						double scale = (double)image.Width / sheet.PhysicalSize.Width * 100 / 25.4;
						return image.GetPixel((int)(25 * scale), (int)(30 * scale));
					}
				}).ToArray();
				Assert.Equal(new[] { Color.White.ToArgb(), Color.Red.ToArgb() }, middles.Select(c => c.ToArgb()));
			}
		}
	}
}
