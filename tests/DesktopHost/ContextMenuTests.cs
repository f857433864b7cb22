using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Functionality;
using Xunit;

namespace CycadProcess.Tests.DesktopHostTests
{
	[Collection("DesktopHost")]
	public class ContextMenuTests
	{
		/// <summary>
		/// A rectangle that hands the context menu opened on it to the test, which plays the user
		/// choosing an item; the menu is emptied then, so nothing is left to show.
		/// </summary>
		private class MenuProbe : ElementRectangle
		{
			public Action<ContextMenu> Choose;

			public MenuProbe(Canvas canvas, int left, int top)
				: base(new Rectangle2D(canvas.Viewer.ControlToWorld(new Point2D(new PointF(left, top), canvas.Viewer.DpiX, canvas.Viewer.DpiY, canvas.Page.PageUnitType)),
					new Size2D(20, 10, MeasurementUnitType.Millimeter)))
			{
				PageFunctionality.AddElementToPage(canvas.Page, this);
			}

			public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
			{
				base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
				if (Choose != null)
					Choose(menu);
				menu.MenuItems.Clear();
			}
		}

		private static double Mm(MeasurementUnit value)
		{
			return MeasurementUnit.ConvertValue(value, MeasurementUnitType.Millimeter);
		}

		private static MenuItem Item(Menu menu, string text)
		{
			return menu.MenuItems.Cast<MenuItem>().SingleOrDefault(i => i.Text.Replace("&", "") == text);
		}

		/// <summary>Selects both probes with a box and right-clicks the second.</summary>
		private static void RightClickBoth(Canvas canvas, MenuProbe first, MenuProbe second)
		{
			canvas.Drag(new Point(50, 50), new Point(600, 400));
			Assert.Equal(2, canvas.Page.SelectedElements.Count);
			canvas.Click(canvas.ToPixels(second.BoundingRectangle.Center), MouseButtons.Right);
		}

		[Fact]
		public void AlignLeftLinesTheOthersUpWithTheClickedElement()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				bool chosen = false;
				second.Choose = menu => { Item(Item(menu, "Align"), "Left").PerformClick(); chosen = true; };

				RightClickBoth(canvas, first, second);

				Assert.True(chosen);
				Assert.Equal(Mm(second.BoundingRectangle.Left), Mm(first.BoundingRectangle.Left), 0.01);
				Assert.NotEqual(Mm(second.BoundingRectangle.Top), Mm(first.BoundingRectangle.Top), 1);
			}
		}

		[Fact]
		public void DisabledDeleteFeatureTakesCutAndDeleteOutOfTheMenu()
		{
			ApplicationFunctionality functionality = CycadProcess.MainForm.LoadFunctionality();
			functionality.EnableFeature("Diagram", "Element", "Delete", false);
			using (Canvas canvas = new Canvas(functionality))
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				string[] texts = null;
				second.Choose = menu => texts = menu.MenuItems.Cast<MenuItem>().Select(i => i.Text.Replace("&", "")).ToArray();

				RightClickBoth(canvas, first, second);

				Assert.Contains("Copys", texts);
				Assert.DoesNotContain("Deletes", texts);
				Assert.DoesNotContain("Cuts", texts);
			}
		}

		[Fact]
		public void PageMenuCutsCopiesPastesAtTheMouseDeletesAndSetsUpThePage()
		{
			using (Canvas canvas = new Canvas())
			using (Dialogs dialogs = new Dialogs())
			{
				canvas.Host.CurrentTool = "Rectangle";
				canvas.Drag(new Point(100, 100), new Point(160, 140));
				canvas.Host.CurrentTool = "Selection";
				// A right-click where no element is opens the page's menu; the user picks an item.
				Action<Point, string> choose = (at, text) =>
				{
					Dialogs.ChooseFromMenu(canvas.Form, item => item.Text.Replace("&", "") == text);
					canvas.Click(at, MouseButtons.Right);
				};
				Func<int, Rectangle> shown = index => canvas.ToPixels(((Element)canvas.Page.Elements[index]).Bounds);

				choose(new Point(400, 300), "Copy");
				choose(new Point(500, 400), "Paste");
				Assert.Equal(new Rectangle(500, 400, 60, 40), shown(1));
				choose(new Point(400, 300), "Cut");
				Assert.Empty(canvas.Page.Elements);
				choose(new Point(200, 300), "Paste");
				Assert.Equal(new Rectangle(200, 300, 60, 40), shown(0));
				Assert.Equal(new Rectangle(600, 600, 60, 40), shown(1));
				choose(new Point(400, 200), "Delete");
				Assert.Empty(canvas.Page.Elements);

				dialogs.Answer<PageSetupForm>(dialog =>
				{
					dialog.Controls.OfType<RadioButton>().Single(b => b.Text == "Landscape").Checked = true;
					((Button)dialog.AcceptButton).PerformClick();
				});
				choose(new Point(400, 200), "Page Setup");
				Size2D size = canvas.Page.PageSize.DisplaySize.Size;
				Assert.True(Mm(size.Width) > Mm(size.Height));

				Page second = canvas.Document.AddPage();
				choose(new Point(400, 200), "Delete Page");
				Assert.Equal(new[] { second }, canvas.Document.Pages.Cast<Page>());
				Assert.Equal(0, dialogs.Unexpected);
			}
		}
	}
}
