using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using CycadProcess.Tests.StyleTests;
using Xunit;

namespace CycadProcess.Tests.EditorBase
{
	public class RibbonButtonTests
	{
		/// <summary>Presses and lets go of the mouse over the item, as a click on its strip.</summary>
		private static void Click(ToolStripItem item)
		{
			Point at = new Point(item.Bounds.Left + item.Width / 2, item.Bounds.Top + item.Height / 2);
			foreach (string method in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(item.Owner, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
		}

		[Fact]
		public void UndoAndRedoButtonsStepTheHistoryAndAreNotLeftPressed()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Page page = ModifierTests.Host(form).Document.ActivePage;
				PageFunctionality.AddElementToPage(page, new ElementRectangle(new Rectangle2D(10, 10, 40, 20, MeasurementUnitType.Millimeter)));
				ToolStripItem undo = ModifierTests.Items(form).Single(i => i.Name == "Undo");
				ToolStripItem redo = ModifierTests.Items(form).Single(i => i.Name == "Redo");
				Assert.True(undo.Enabled);
				Assert.False(redo.Enabled);

				Click(undo);
				Assert.Empty(page.Elements);
				Assert.False(undo.Enabled);

				// Enabled again by the redo, the undo button is drawn as a plain button, not a pressed one.
				Click(redo);
				Assert.Single(page.Elements);
				Assert.False(redo.Enabled);
				Assert.True(undo.Enabled);
				Assert.False(undo.Pressed);
				Assert.False(undo.Selected);
			}
		}
	}
}
