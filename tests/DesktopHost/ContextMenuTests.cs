/*
 * UI tests of the element and page context menus of a DesktopHost, run on a Canvas that shows a
 * one-page document and drives it with mouse events. Most tests place MenuProbe rectangles, select
 * them with a box drag and right-click one; the probe's Choose callback then clicks a menu item
 * while the menu is being completed, before the menu is emptied. The asserts read element geometry
 * in millimetres, the page's element order and the elements' containers, and walk the document's
 * action journal through undo and redo. The page menu test picks items through the Dialogs helper
 * and answers the page setup dialog the same way.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
	/// <summary>
	/// xUnit runs the tests of one collection one after another, never in parallel with each other.
	/// </summary>
	[Collection("DesktopHost")]
	public class ContextMenuTests
	{
		/// <summary>
		/// A rectangle that hands the context menu opened on it to the test, which plays the user
		/// choosing an item; the menu is emptied then, so nothing is left to show.
		/// </summary>
		private class MenuProbe : ElementRectangle
		{
			/// <summary>
			/// Set by a test to act on the menu; when it is null the menu is only emptied.
			/// </summary>
			public Action<ContextMenu> Choose;

			/// <summary>
			/// Converts the pixel point (left, top) to world coordinates and makes the probe width
			/// by 10 mm from there, then adds it to the canvas page.
			/// </summary>
			public MenuProbe(Canvas canvas, int left, int top, double width = 20)
				: base(new Rectangle2D(canvas.Viewer.ControlToWorld(new Point2D(new PointF(left, top), canvas.Viewer.DpiX, canvas.Viewer.DpiY, canvas.Page.PageUnitType)),
					new Size2D(width, 10, MeasurementUnitType.Millimeter)))
			{
				PageFunctionality.AddElementToPage(canvas.Page, this);
			}

			/// <summary>For the copies Combine makes.</summary>
			private MenuProbe()
			{
			}

			/// <summary>
			/// The base builds the menu first so Choose sees its items; the items are cleared after
			/// Choose has run.
			/// </summary>
			public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
			{
				base.CompleteContextMenu(activeObjects, context, interactiveLogicalLocation, menu);
				if (Choose != null)
					Choose(menu);
				menu.MenuItems.Clear();
			}
		}

		/// <summary>
		/// Converts to millimetres without rounding; the asserts here pass a tolerance instead.
		/// </summary>
		private static double Mm(MeasurementUnit value)
		{
			return MeasurementUnit.ConvertValue(value, MeasurementUnitType.Millimeter);
		}

		/// <summary>
		/// Finds the one item whose text equals text once the &amp; accelerator markers are
		/// removed; null when none matches, and SingleOrDefault throws when more than one does.
		/// </summary>
		private static MenuItem Item(Menu menu, string text)
		{
			return menu.MenuItems.Cast<MenuItem>().SingleOrDefault(i => i.Text.Replace("&", "") == text);
		}

		/// <summary>Selects every probe with a box and right-clicks the given one.</summary>
		private static void RightClickAll(Canvas canvas, MenuProbe clicked)
		{
			// The box from (50, 50) to (800, 400) pixels takes in every probe these tests place,
			// which the next line checks.
			canvas.Drag(new Point(50, 50), new Point(800, 400));
			Assert.Equal(canvas.Page.Elements.Count, canvas.Page.SelectedElements.Count);
			canvas.Click(canvas.ToPixels(clicked.BoundingRectangle.Center), MouseButtons.Right);
		}

		private static double CentreX(MenuProbe element)
		{
			return Mm(element.BoundingRectangle.Center.X);
		}

		[Fact]
		public void AlignLeftLinesTheOthersUpWithTheClickedElement()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				bool chosen = false;
				// Align is a submenu and Left an item in it; chosen shows the callback ran.
				second.Choose = menu => { Item(Item(menu, "Align"), "Left").PerformClick(); chosen = true; };

				RightClickAll(canvas, second);

				Assert.True(chosen);
				// The first probe's left edge moves to the clicked one's while their tops stay
				// apart, so only left edges were aligned.
				Assert.Equal(Mm(second.BoundingRectangle.Left), Mm(first.BoundingRectangle.Left), 0.01);
				Assert.NotEqual(Mm(second.BoundingRectangle.Top), Mm(first.BoundingRectangle.Top), 1);
			}
		}

		[Fact]
		public void DisabledDeleteFeatureTakesCutAndDeleteOutOfTheMenu()
		{
			// Functionality from the main form with the Delete feature turned off is handed to the
			// host before the document is shown.
			ApplicationFunctionality functionality = CycadProcess.MainForm.LoadFunctionality();
			functionality.EnableFeature("Diagram", "Element", "Delete", false);
			using (Canvas canvas = new Canvas(functionality))
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				string[] texts = null;
				// Records the item texts without accelerator markers.
				second.Choose = menu => texts = menu.MenuItems.Cast<MenuItem>().Select(i => i.Text.Replace("&", "")).ToArray();

				RightClickAll(canvas, second);

				Assert.Contains("Copys", texts);
				Assert.DoesNotContain("Deletes", texts);
				Assert.DoesNotContain("Cuts", texts);
			}
		}

		[Fact]
		public void EditTextEditsInPlaceAndReturnKeepsTheText()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe probe = new MenuProbe(canvas, 100, 100);
				// Chosen while the right-click is handled, as Mono runs a menu item's click.
				probe.Choose = menu => Item(menu, "Edit Text").PerformClick();
				// A single right-click on the probe, without a box selection, opens its menu.
				canvas.Click(canvas.ToPixels(probe.BoundingRectangle.Center), MouseButtons.Right);

				TextBox editor = Assert.Single(canvas.Viewer.Controls.OfType<TextBox>());
				editor.Text = "Feed";
				// Return is raised on the editor through the protected OnKeyDown, as a key press
				// would raise it.
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new KeyEventArgs(Keys.Return) });

				// Return writes the text to the probe and removes the editor from the viewer.
				Assert.Equal("Feed", probe.Text);
				Assert.Empty(canvas.Viewer.Controls.OfType<TextBox>());
			}
		}

		[Fact]
		public void AlignHorizontallyToPinpointMovesTheOthersAcross()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				// The first probe's top is read before the menu runs, to check later that only its
				// x changed.
				double top = Mm(first.BoundingRectangle.Top);
				second.Choose = menu => Item(Item(menu, "Align"), "Horizontally to Pinpoint").PerformClick();

				RightClickAll(canvas, second);

				// The centres line up in x while the first probe's top stays where it was.
				Assert.Equal(CentreX(second), CentreX(first), 0.01);
				Assert.Equal(top, Mm(first.BoundingRectangle.Top), 0.01);
			}
		}

		[Fact]
		public void EquallySpacedHorizontallySpreadsThreeElements()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe middle = new MenuProbe(canvas, 200, 250);
				MenuProbe last = new MenuProbe(canvas, 600, 150);
				last.Choose = menu => Item(Item(menu, "Align"), "Equally spaced Horizontally").PerformClick();

				RightClickAll(canvas, last);

				// All three probes are 20 mm wide, so a middle centre halfway between the outer
				// two also gives equal gaps.
				Assert.Equal((CentreX(first) + CentreX(last)) / 2, CentreX(middle), 0.01);
			}
		}

		[Fact]
		public void ResizeEquallyWithTwoElementsGivesTheOtherTheClickedWidth()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				// Only the clicked probe is 40 mm wide.
				MenuProbe second = new MenuProbe(canvas, 300, 250, 40);
				bool enabled = false;
				second.Choose = menu =>
				{
					MenuItem item = Item(Item(menu, "Resize Equally"), "Horizontally");
					enabled = item.Enabled;
					item.PerformClick();
				};

				RightClickAll(canvas, second);

				Assert.True(enabled);
				// The first probe takes the clicked width of 40 mm and keeps its 10 mm height.
				Assert.Equal(40, Mm(first.Width), 0.01);
				Assert.Equal(10, Mm(first.Height), 0.01);
			}
		}

		/// <summary>
		/// Runs once for grouping and ungrouping and once for combining and decomposing.
		/// </summary>
		[Theory]
		[InlineData("Group Elements", "Ungroup")]
		[InlineData("Combine", "Decompose")]
		public void JoiningAndSplittingAreOneUndoStepEach(string join, string split)
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				second.Choose = menu => Item(menu, join).PerformClick();
				RightClickAll(canvas, second);
				// After joining, the page holds one container.
				ElementContainer whole = Assert.IsAssignableFrom<ElementContainer>(Assert.Single(canvas.Page.Elements.Cast<Element>()));

				// One undo brings back both probes in their order with the page as their
				// container, and redo puts them back in the container.
				canvas.Document.ActionJournal.Undo();
				Assert.Equal(new Element[] { first, second }, canvas.Page.Elements.Cast<Element>());
				Assert.Same(canvas.Page, first.Container);
				canvas.Document.ActionJournal.Redo();
				Element[] parts = whole.Elements.Cast<Element>().ToArray();
				Assert.All(parts, part => Assert.Same(whole, part.Container));

				second.Choose = menu => Item(menu, split).PerformClick();
				// Opens the menu on the container directly through the host, with second as the
				// clicked element.
				canvas.Host.ShowElementContextMenu(Point.Empty, new SimpleElementCollection(whole), second, null);
				// Splitting puts the parts back on the page in their order, and one undo returns
				// them into the container.
				Assert.Equal(parts, canvas.Page.Elements.Cast<Element>());
				canvas.Document.ActionJournal.Undo();
				Assert.Equal(new Element[] { whole }, canvas.Page.Elements.Cast<Element>());
				Assert.Equal(parts, whole.Elements.Cast<Element>());
			}
		}

		[Fact]
		public void SecondClickStepsIntoAGroupWhoseMemberCanLeaveIt()
		{
			using (Canvas canvas = new Canvas())
			{
				MenuProbe first = new MenuProbe(canvas, 100, 100);
				MenuProbe second = new MenuProbe(canvas, 300, 250);
				second.Choose = menu => Item(menu, "Group Elements").PerformClick();
				RightClickAll(canvas, second);
				Group group = Assert.IsType<Group>(Assert.Single(canvas.Page.Elements.Cast<Element>()));
				Point member = canvas.ToPixels(first.BoundingRectangle.Center);

				// The first click on a member selects the group; a second click on the same spot
				// selects the member alone.
				canvas.Click(member);
				Assert.True(group.Selected);
				canvas.Click(member);
				Assert.Equal(new Element[] { first }, canvas.Page.SelectedElements.Cast<Element>());
				first.Choose = menu => Item(menu, "Remove From Group").PerformClick();
				canvas.Click(member, MouseButtons.Right);

				// Remove From Group puts first on the page after the group, and one undo puts it
				// back first in the group.
				Assert.Equal(new Element[] { group, first }, canvas.Page.Elements.Cast<Element>());
				canvas.Document.ActionJournal.Undo();
				Assert.Equal(new Element[] { first, second }, group.Elements.Cast<Element>());
			}
		}

		[Fact]
		public void PageMenuCutsCopiesPastesAtTheMouseDeletesAndSetsUpThePage()
		{
			using (Canvas canvas = new Canvas())
			using (Dialogs dialogs = new Dialogs())
			{
				// Draws a 60 by 40 pixel rectangle from (100, 100) to (160, 140) with the
				// rectangle tool.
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

				// Right-clicks at points with no element open the page menu; Paste at (500, 400)
				// puts the copy's top-left corner at the mouse.
				choose(new Point(400, 300), "Copy");
				choose(new Point(500, 400), "Paste");
				Assert.Equal(new Rectangle(500, 400, 60, 40), shown(1));
				choose(new Point(400, 300), "Cut");
				Assert.Empty(canvas.Page.Elements);
				// The two cut rectangles were 400 right and 300 down of each other, so pasting the
				// first at (200, 300) puts the second at (600, 600).
				choose(new Point(200, 300), "Paste");
				Assert.Equal(new Rectangle(200, 300, 60, 40), shown(0));
				Assert.Equal(new Rectangle(600, 600, 60, 40), shown(1));
				// Delete empties the page again.
				choose(new Point(400, 200), "Delete");
				Assert.Empty(canvas.Page.Elements);

				// The page setup dialog is answered before the menu opens it: Landscape is chosen
				// and accepted.
				dialogs.Answer<PageSetupForm>(dialog =>
				{
					dialog.Controls.OfType<RadioButton>().Single(b => b.Text == "Landscape").Checked = true;
					((Button)dialog.AcceptButton).PerformClick();
				});
				choose(new Point(400, 200), "Page Setup");
				Size2D size = canvas.Page.PageSize.DisplaySize.Size;
				// Landscape makes the page wider than it is high.
				Assert.True(Mm(size.Width) > Mm(size.Height));

				Page second = canvas.Document.AddPage();
				// With a second page added, Delete Page removes the canvas's page and leaves only
				// the new one.
				choose(new Point(400, 200), "Delete Page");
				Assert.Equal(new[] { second }, canvas.Document.Pages.Cast<Page>());
				// No dialog came up that the test did not answer.
				Assert.Equal(0, dialogs.Unexpected);
			}
		}
	}
}
