/*
 * Runs the real main window. Ribbon items are found by walking the control tree, then clicked, and
 * the tests check the command manager's events, the property browser and the backstage. The second
 * test draws a rectangle and saves it to a temporary .cyc file through the backstage. It then
 * clears the page and reopens the file twice, by Open and by the recent files menu, with file
 * dialogs answered by a Dialogs helper. The file is deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.EditorBase.CommandManager;
using CycadProcess.Tests.DesktopHostTests;
using CycadProcess.Tests.StyleTests;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace CycadProcess.Tests.EditorBase
{
	public class MainFormTests
	{
		/// <summary>Every tool strip item shown in the control and its children.</summary>
		private static IEnumerable<ToolStripItem> Items(Control control)
		{
			// The recursion reaches tool strips nested in panels. Items held only in a drop-down's
			// own item list are not in Items and are not yielded.
			if (control is ToolStrip)
				foreach (ToolStripItem item in ((ToolStrip)control).Items)
					yield return item;
			foreach (Control child in control.Controls)
				foreach (ToolStripItem item in Items(child))
					yield return item;
		}

		[Fact]
		public void RibbonButtonFiresItsCommandThroughTheManager()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				ICommandManager manager = (ICommandManager)form.EditorComponents["CommandManager"];
				Control browser = (Control)form.EditorComponents["PropertyBrowser"];
				// The command's own work (hiding the browser) comes between firing and fired.
				List<string> log = new List<string>();
				manager.CommandFiring += (s, e) => log.Add("firing " + ((ICommand)s).Name + " " + browser.Visible);
				manager.CommandFired += (s, e) => log.Add("fired " + ((ICommand)s).Name + " " + browser.Visible);
				RibbonControlAdv ribbon = form.Controls.OfType<RibbonControlAdv>().Single();
				List<ToolStripItem> items = Items(ribbon).ToList();

				Assert.Equal("Ready", form.Controls.OfType<StatusBar>().Single().Panels[0].Text);
				Assert.Contains(items, i => i is ToolStripTabItem && i.Text == "Home");
				Assert.True(browser.Visible);

				items.Single(i => i.Text == "Properties").PerformClick();
				Assert.Equal(new[] { "firing Properties True", "fired Properties False" }, log);
				Assert.False(browser.Visible);

				// The File button opens the backstage over the window.
				items.Single(i => i.Text == "File").PerformClick();
				Assert.True(form.Controls.OfType<BackStage>().Single().Visible);
			}
		}

		[Fact]
		public void DrawingSavedAsIsOpenedAgainFromTheBackstageAndItsRecentFiles()
		{
			// A GUID name keeps runs from sharing a file, and the finally block deletes it even
			// when an assert fails.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cyc");
			using (MainForm form = new MainForm())
			using (Dialogs dialogs = new Dialogs())
			{
				form.Show();
				PageFunctionality.AddElementToPage(ModifierTests.Host(form).Document.ActivePage, new ElementRectangle(new Rectangle2D(10, 10, 40, 20, MeasurementUnitType.Millimeter)));
				// The File button opens the backstage, where the entry is clicked.
				Func<string, Button> backstage = text =>
				{
					Items(form.Controls.OfType<RibbonControlAdv>().Single()).Single(i => i.Text == "File").PerformClick();
					return form.Controls.OfType<BackStage>().Single().Controls.OfType<BackStageButton>().Single(b => b.Text == text);
				};
				// Assert.Single checks that the page holds exactly one element and returns it for
				// the type check.
				Func<Element> shown = () => Assert.Single(ModifierTests.Host(form).Document.ActivePage.Elements.Cast<Element>());
				try
				{
					// The file is picked before each click that shows a file dialog, so that
					// dialog returns this path.
					dialogs.PickFile(file);
					backstage("Save As...").PerformClick();
					// Saving puts the product name and the file name in the window title.
					Assert.Equal("CycadProcess - " + Path.GetFileName(file), form.Text);

					backstage("New").PerformClick();
					Assert.Empty(ModifierTests.Host(form).Document.ActivePage.Elements);
					dialogs.PickFile(file);
					backstage("Open...").PerformClick();
					Assert.IsType<ElementRectangle>(shown());

					backstage("New").PerformClick();
					// The first recent-files entry is chosen; the path check below confirms that
					// it was the saved file.
					Dialogs.ChooseFromMenu(form, item => item.Index == 0);
					backstage("Recent Files").PerformClick();
					Assert.IsType<ElementRectangle>(shown());
					Assert.Equal(file, Path.GetFullPath(ModifierTests.Host(form).Document.FileName));
					Assert.Equal(0, dialogs.Unexpected);
				}
				finally
				{
					File.Delete(file);
				}
			}
		}
	}
}
