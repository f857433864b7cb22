using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	/// <summary>
	/// What the tables show: their cells drawn on the page, the project table's fields in the
	/// property grid.
	/// </summary>
	[Collection("Tables")]
	public class TableDrawingTests
	{
		/// <summary>Labels and values of the property grid's rows for the object, by label.</summary>
		private static Dictionary<string, object> GridRows(object selected)
		{
			Dictionary<string, object> rows = new Dictionary<string, object>();
			using (Form form = new Form())
			using (PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill })
			{
				form.Controls.Add(grid);
				form.Show();
				grid.SelectedObject = selected;
				GridItem root = grid.SelectedGridItem;
				while (root.Parent != null)
					root = root.Parent;
				Stack<GridItem> items = new Stack<GridItem>(new[] { root });
				while (items.Count > 0)
				{
					GridItem item = items.Pop();
					if (item.GridItemType == GridItemType.Property)
						rows[item.Label] = item.Value;
					foreach (GridItem child in item.GridItems)
						items.Push(child);
				}
			}
			return rows;
		}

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

		[Fact]
		public void ProjectFieldsShowInThePropertyGridAndInTheirCellsOnThePage()
		{
			using (TablePage sheet = new TablePage())
			{
				ProjectTable table = sheet.Put(new ProjectTable(1, 5), 76.2, 88.9);
				// Row 2 (the project's) lies 50.8 to 63.5 mm below the table's top.
				int before = Ink(sheet.Page, 12, 62, 70, 10);

				table.ProjectEngineeringCompany = "Acme Engineering";
				table.ProjectClient = "Copper Mines";
				table.ProjectName = "Leach Plant";
				table.Section = "Area 200";

				Dictionary<string, object> rows = GridRows(table);
				Assert.Equal("Leach Plant", rows["ProjectName"]);
				Assert.Equal("Copper Mines", rows["ProjectClient"]);
				Assert.Equal("Acme Engineering", rows["ProjectEngineeringCompany"]);
				Assert.Equal("Area 200", rows["Section"]);
				// Only the project's fields are offered, not the calculation settings.
				Assert.False(rows.ContainsKey("Tolerance"));
				Assert.Equal("Project: \nLeach Plant", table[0, 2]);
				Assert.Equal(0, before);
				Assert.True(Ink(sheet.Page, 12, 62, 70, 10) > 0);
			}
		}
	}
}
