/*
 * Tests of the Style tab's modifiers: a fill colour from the picker, the gradient and hatch menus,
 * the bold button, and choices made with nothing selected. The helpers reach the form's host,
 * Mono's window table and a popup's menu by reflection. They also walk every tool strip item,
 * including items in hosted controls and tab panels. Most tests add and select an element, act
 * through the UI, and then check the element's style and what undo restores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;
using IxdaLio.DesktopHost.Modifiers;
using IxdaLio.ToolBox.ColorPicker;
using CycadProcess.Tests.DesktopHostTests;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace CycadProcess.Tests.StyleTests
{
	public class ModifierTests
	{
		public static DesktopHost Host(MainForm form)
		{
			// GetField returns null if the private field is not there, so the GetValue call then
			// throws rather than returning a null host.
			return (DesktopHost)typeof(MainForm).GetField("desktopHost", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>Every tool strip item of the control, in hosted strips and tab panels too.</summary>
		public static IEnumerable<ToolStripItem> Items(Control control)
		{
			// A hosted control or tab panel can also be reached as an ordinary child elsewhere in
			// the tree, so the same item can come up more than once; Distinct keeps the first.
			return AllItems(control).Distinct();
		}

		private static IEnumerable<ToolStripItem> AllItems(Control control)
		{
			// The children are copied into a list so that controls found through the strip's items
			// can be appended and walked together with them.
			List<Control> controls = control.Controls.Cast<Control>().ToList();
			if (control is ToolStrip)
			{
				foreach (ToolStripItem item in ((ToolStrip)control).Items)
				{
					yield return item;
					if (item is ToolStripControlHost)
						controls.Add(((ToolStripControlHost)item).Control);
					if (item is ToolStripTabItem)
						controls.Add(((ToolStripTabItem)item).Panel);
				}
			}
			// Depth first: a control's own strip items come before those of its children, in the
			// order the children were listed.
			foreach (Control child in controls.Distinct())
				foreach (ToolStripItem item in AllItems(child))
					yield return item;
		}

		/// <summary>The first pixel of the colour where the control shows it, top row first.</summary>
		public static Point FirstPixel(Control control, Color color)
		{
			using (Bitmap image = new Bitmap(control.Width, control.Height))
			{
				control.DrawToBitmap(image, new Rectangle(Point.Empty, control.Size));
				// Pixel i is taken in row-major order, so with a width of 100, i = 250 is (50, 2).
				// First throws InvalidOperationException when no pixel matches the colour exactly,
				// alpha included.
				return Enumerable.Range(0, image.Width * image.Height).Select(i => new Point(i % image.Width, i / image.Width))
					.First(p => image.GetPixel(p.X, p.Y).ToArgb() == color.ToArgb());
			}
		}

		/// <summary>Clicks the picker where it shows the colour.</summary>
		private static void ClickColor(ColorPickerControl picker, Color color)
		{
			Point at = FirstPixel(picker, color);
			// OnMouseClick is protected, so it is invoked by reflection. The click lands 2 pixels
			// right of and below the first matching pixel, inside the swatch rather than on its
			// edge.
			typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(picker, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X + 2, at.Y + 2, 0) });
		}

		/// <summary>Adds the element to the form's page and selects it.</summary>
		private static T Selected<T>(MainForm form, T element) where T : Element
		{
			Page page = Host(form).Document.ActivePage;
			PageFunctionality.AddElementToPage(page, element);
			page.SelectedElements.Add(element);
			return element;
		}

		[Fact]
		public void FillColorFromTheStyleTabFillsTheSelectionAndUndoTakesItBack()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				ElementRectangle rectangle = Selected(form, new ElementRectangle(new Rectangle2D(10, 10, 40, 20, MeasurementUnitType.Millimeter)));
				// Kept to compare against after undo.
				Color before = rectangle.Style.FillProperties.Color;

				ToolStripSplitButton fillColor = (ToolStripSplitButton)Items(form).Single(i => i.Name == "StyleFillColor");
				fillColor.ShowDropDown();
				// The picker is a child of the form only while the drop-down is open; Single
				// throws unless exactly one is found.
				ClickColor(form.Controls.OfType<ColorPickerControl>().Single(), Color.Red);

				Assert.Equal(Color.Red.ToArgb(), rectangle.Style.FillProperties.Color.ToArgb());
				// Choosing a colour closes the picker.
				Assert.Empty(form.Controls.OfType<ColorPickerControl>());
				// With a selection, the choice goes to the selected element only, not to the
				// document's default style.
				Assert.NotEqual(Color.Red.ToArgb(), Host(form).Document.DefaultStyle.FillProperties.Color.ToArgb());
				Host(form).Document.ActionJournal.Undo();
				Assert.Equal(before, rectangle.Style.FillProperties.Color);
			}
		}

		/// <summary>
		/// Opens a popup menu and plays the user choosing the item with the text in it; returns
		/// the texts of its items. Mono's popup menu runs a message loop of its own, which runs
		/// what was invoked before it opened.
		/// </summary>
		private static string[] ChooseInMenu(Form form, Action open, string text)
		{
			string[] texts = null;
			// The delegate is queued before open is called, so it runs while the popup is already
			// showing. If no visible popup is found by then, texts stays null.
			form.BeginInvoke((Action)delegate
			{
				Hashtable windows = (Hashtable)typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd").GetField("windows", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				// Control.FromHandle returns null for handles with no managed control, hence the
				// null filter before the type name is checked.
				Control popup = windows.Keys.Cast<IntPtr>().Select(Control.FromHandle).FirstOrDefault(c => c != null && c.Visible && c.GetType().Name == "PopUpWindow");
				if (popup == null)
					return;
				Menu menu = (Menu)popup.GetType().GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
				texts = menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
				popup.Hide();
				// Single throws unless exactly one item carries the text.
				menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == text).PerformClick();
			});
			open();
			return texts;
		}

		[Fact]
		public void GradientAndHatchListsOfTheStyleTabNameEachValueOnceAndSetTheSelection()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				ElementEllipse ellipse = Selected(form, new ElementEllipse(new Rectangle2D(10, 10, 40, 20, MeasurementUnitType.Millimeter)));

				ToolStripSplitButton gradient = (ToolStripSplitButton)Items(form).Single(i => i.Name == "StyleFillGradientType");
				string[] gradients = ChooseInMenu(form, gradient.ShowDropDown, "Top to bottom linear");
				// Eight entries, each gradient value named once, with "None" first.
				Assert.Equal(new[] { "None", "Left to right linear", "Top to bottom linear", "Top-left to bottom-right linear", "Top-right to bottom-left linear",
					"Left to center to right linear", "Top to center to bottom linear", "Center to edge rectangular" }, gradients);
				Assert.Equal(GradientType.TopToBottom, ellipse.Style.FillProperties.GradientType);
				// "None" is the None that drawings store (0, as this build wrote it before); a gradient fill draws it as no gradient.
				ellipse.Style.FillProperties.Type = FillType.Gradient;
				ChooseInMenu(form, gradient.ShowDropDown, "None");
				// Choosing "None" stores the value 0 even though the fill type is Gradient.
				Assert.Equal(0, (int)ellipse.Style.FillProperties.GradientType);
				// Drawing a gradient fill whose type is 0 must still give a bitmap.
				using (Bitmap image = ImageExportHandler.GetPageBitmapImage(Host(form).Document.ActivePage, 200, 200, 96, 96))
					Assert.NotNull(image);

				// HatchStyle also names its value 4 (LargeGrid) Max.
				ToolStripSplitButton hatch = (ToolStripSplitButton)Items(form).Single(i => i.Name == "StyleFillHatchType");
				// LargeGrid is listed under its own name only, not under its alias as well.
				Assert.DoesNotContain("Max", ChooseInMenu(form, hatch.ShowDropDown, "Large Grid"));
				Assert.Equal(HatchStyle.LargeGrid, ellipse.Style.FillProperties.HatchType);
			}
		}

		[Fact]
		public void BoldButtonSwitchesTheSelectedTextAndShowsItsState()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Page page = Host(form).Document.ActivePage;
				ElementParagraphText text = new ElementParagraphText("Feed", new Rectangle2D(10, 10, 40, 20, MeasurementUnitType.Millimeter));
				PageFunctionality.AddElementToPage(page, text);
				page.SelectedElements.Add(text);
				ToolStripButton bold = (ToolStripButton)Items(form).Single(i => i.Name == "StyleTextBold");

				bold.PerformClick();
				// Raising Idle runs the handlers that refresh the button's Checked state before
				// the asserts read it.
				Application.RaiseIdle(System.EventArgs.Empty);
				Assert.True(text.Style.TextProperties.Font.Bold);
				Assert.True(bold.Checked);

				bold.PerformClick();
				Application.RaiseIdle(System.EventArgs.Empty);
				Assert.False(text.Style.TextProperties.Font.Bold);
				Assert.False(bold.Checked);
				// One undo takes back only the second click, so the text is bold again.
				Host(form).Document.ActionJournal.Undo();
				Assert.True(text.Style.TextProperties.Font.Bold);
			}
		}

		[Fact]
		public void WithNothingSelectedAChoiceGoesToTheDefaultStyleAndTheNextShapes()
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = "Rectangle";
				canvas.Drag(new Point(100, 100), new Point(200, 160));
				Element first = canvas.Page.Elements[0];
				// A newly drawn rectangle is not left selected, so the choices below have no
				// selection to go to.
				Assert.Equal(0, canvas.Page.SelectedElements.Count);

				IDesktopDropModifier fillColor = (IDesktopDropModifier)canvas.Host.Modifiers[DesktopHostModifiers.FillColor];
				fillColor.Value.Value = Color.Red;
				// The value is set first; OnClick then applies it.
				fillColor.OnClick();
				((IDesktopLatchedModifier)canvas.Host.Modifiers[DesktopHostModifiers.TextBold]).SetLatched(true);
				Assert.Equal(Color.Red, canvas.Document.DefaultStyle.FillProperties.Color);
				// Shapes that already exist keep their own fill.
				Assert.NotEqual(Color.Red, first.Style.FillProperties.Color);

				canvas.Host.CurrentTool = "Rectangle";
				canvas.Drag(new Point(300, 100), new Point(400, 160));
				Element second = canvas.Page.Elements[1];
				Assert.Equal(Color.Red, second.Style.FillProperties.Color);
				Assert.True(second.Style.TextProperties.Font.Bold);

				// A paragraph text keeps what its kind sets (no fill) and takes the rest.
				canvas.Host.CurrentTool = "ParagraphText";
				canvas.Drag(new Point(100, 300), new Point(300, 360));
				canvas.Key(Keys.Escape);
				Element text = canvas.Page.Elements.Cast<Element>().Single(e => e is ElementParagraphText);
				// The paragraph text's own NoFill wins over the red default, while the bold font
				// still comes from the default.
				Assert.Equal(FillType.NoFill, text.Style.FillProperties.Type);
				Assert.True(text.Style.TextProperties.Font.Bold);
			}
		}
	}
}
