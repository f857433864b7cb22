using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;
using CycadProcess.Tests.DesktopHostTests;

namespace CycadProcess.Tests.Tables
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// A one-page document shown by a DesktopHost (so the tables' undo steps go to this
	/// document's journal alone), with tables placed from the DorvoTec library, and the user's
	/// moves on them: double-click, right-click menu (as the host completes it), dialog answers.
	/// </summary>
	internal sealed class TablePage : IDisposable
	{
		public readonly DesktopHost Host;
		public readonly Document Document;
		public readonly Page Page;

		/// <summary>The shown host the page is on (null for a host not shown).</summary>
		public readonly Canvas Canvas;

		/// <summary>The user's answers to the dialogs the tables open.</summary>
		public readonly Dialogs Dialogs = new Dialogs();

		public TablePage()
		{
			Host = new DesktopHost(true);
			Host.SetInstanceId(Guid.NewGuid());
			Document = new Document();
			Page = Document.AddPage();
			Host.Document = Document;
		}

		/// <summary>The page of a host shown in a form, driven with the mouse.</summary>
		public TablePage(Canvas canvas)
		{
			Canvas = canvas;
			Host = canvas.Host;
			Document = canvas.Document;
			Page = canvas.Page;
		}

		private static TemplateInstanceType LibraryType(string typeName)
		{
			return new LibraryDatabase(typeof(TableElement).Assembly).FindElementType(typeName, "Internal");
		}

		/// <summary>Places the library's element type of that toolbox name, at its own size at (10, 10) mm.</summary>
		public T Place<T>(string typeName) where T : TableElement
		{
			T table = (T)LibraryType(typeName).CreateInstance();
			return Put(table, Mm(table.BoundingRectangle.Width), Mm(table.BoundingRectangle.Height));
		}

		/// <summary>Puts the table on the page at (10, 10) mm, width x height mm large.</summary>
		public T Put<T>(T table, double width, double height) where T : TableElement
		{
			PageFunctionality.AddElementToPage(Page, table);
			table.BoundingRectangle = new Rectangle2D(10, 10, width, height, MeasurementUnitType.Millimeter);
			Document.ActionJournal.Clear();
			return table;
		}

		/// <summary>Drops the library's type of that toolbox name onto the shown viewer at the pixel.</summary>
		public TableElement Drop(string typeName, Point at)
		{
			Point screen = Canvas.Viewer.PointToScreen(at);
			Raise("OnDragDrop", new DragEventArgs(new DataObject(LibraryType(typeName)), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
			Canvas.Wait(100);
			return (TableElement)Page.Elements[Page.Elements.Count - 1];
		}

		/// <summary>Double-clicks the shown viewer at the pixel.</summary>
		public void DoubleClickOnScreen(Point at)
		{
			Canvas.Move(at);
			Raise("OnDoubleClick", EventArgs.Empty);
			Canvas.Wait(100);
		}

		private void Raise(string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Canvas.Viewer, new object[] { e });
		}

		/// <summary>The pixels of the viewer that the area (mm from the table's top left corner) covers.</summary>
		public Rectangle Pixels(TableElement table, double left, double top, double width, double height)
		{
			Point from = Canvas.ToPixels(At(table, left, top)), to = Canvas.ToPixels(At(table, left + width, top + height));
			return Rectangle.FromLTRB(from.X, from.Y, to.X, to.Y);
		}

		/// <summary>Dark pixels in the area of the viewer as it shows on the screen.</summary>
		public int Ink(Rectangle area)
		{
			return Canvas.Ink(area);
		}

		/// <summary>The page point at (x, y) mm from the table's top left corner.</summary>
		public static Point2D At(TableElement table, double x, double y)
		{
			Rectangle2D bounds = table.BoundingRectangle;
			return CoordinateConverter.ContainerToPage(table, new Point2D(
				bounds.Left + new MeasurementUnit(x, MeasurementUnitType.Millimeter),
				bounds.Top + new MeasurementUnit(y, MeasurementUnitType.Millimeter)));
		}

		public static void DoubleClick(TableElement table, Point2D at)
		{
			table.RaiseDoubleClickEvent(new DiagramMouseEventArgs(new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0), at));
		}

		/// <summary>Right-clicks the table at the point and chooses the menu item on the path.</summary>
		public static void Choose(TableElement table, Point2D at, params string[] path)
		{
			ContextMenu menu = new ContextMenu();
			// The host completes the menu of the element under the mouse with the Page context.
			table.CompleteContextMenu(new ArrayList { table }, ContextMenuContext.Page, at, menu);
			Menu item = menu;
			foreach (string text in path)
			{
				item = item.MenuItems.Cast<MenuItem>().Single(i => i.Text == text);
			}
			((MenuItem)item).PerformClick();
		}

		/// <summary>Types the value into an entry dialog's number box and presses OK.</summary>
		public static void Enter(EntryForm dialog, decimal value)
		{
			dialog.Controls.OfType<NumericUpDown>().Single().Value = value;
			((Button)dialog.AcceptButton).PerformClick();
		}

		public static double Mm(object value)
		{
			return MeasurementUnit.ConvertValue((MeasurementUnit)value, MeasurementUnitType.Millimeter);
		}

		public void Dispose()
		{
			Dialogs.Dispose();
			if (Canvas == null)
				Host.Dispose();
		}
	}
}
