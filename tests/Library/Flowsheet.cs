using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;
using IxdaLio.Rendering.GdiPlus;
using CycadProcess.Tests.DesktopHostTests;

namespace CycadProcess.Tests.Library
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// Works a flowsheet as the main window does: element types of the program's library dropped
	/// onto the page viewer (what the toolbox's drag hands over), ends of connectors dragged onto
	/// connection points, properties set as the property grid sets them, files saved and reopened.
	/// </summary>
	internal static class Flowsheet
	{
		/// <summary>The library the main window shows in its toolbox.</summary>
		public static readonly LibraryDatabase Library = MainForm.LoadLibrary();

		/// <summary>Raises the control's event as Windows Forms does (through its On... method).</summary>
		internal static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		/// <summary>
		/// Drops the library's element type onto the viewer at the point (viewer pixels), as a drag
		/// from the toolbox ends there; returns the element placed on the viewer's page.
		/// </summary>
		public static Element Drop(PageViewer viewer, TemplateInstanceType elementType, Point at)
		{
			Point screen = viewer.PointToScreen(at);
			Cursor.Position = screen;
			DragEventArgs e = new DragEventArgs(new DataObject(elementType), 1, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
			Raise(viewer, "OnDragEnter", e);
			Raise(viewer, "OnDragOver", e);
			Raise(viewer, "OnDragDrop", e);
			Application.DoEvents();
			return viewer.Page.Elements[viewer.Page.Elements.Count - 1];
		}

		/// <summary>Drops the library's element type of the class onto the canvas.</summary>
		public static T Drop<T>(Canvas canvas, Point at) where T : Element
		{
			return (T)Drop(canvas.Viewer, Library.FindElementType(typeof(T)), at);
		}

		/// <summary>Double-clicks the element at the point as the viewer hands it on.</summary>
		public static void DoubleClick(Canvas canvas, Point at)
		{
			canvas.Move(at);
			Raise(canvas.Viewer, "OnDoubleClick", EventArgs.Empty);
			Application.DoEvents();
		}

		/// <summary>Where the point is in viewer pixels.</summary>
		public static Point Pixels(Canvas canvas, ElementPoint point)
		{
			return canvas.ToPixels(point.Location);
		}

		/// <summary>Drags the point (of a selected element) onto the other.</summary>
		public static void DragOnto(Canvas canvas, ElementPoint point, ElementPoint target)
		{
			canvas.Drag(Pixels(canvas, point), Pixels(canvas, target));
		}

		/// <summary>
		/// The property as the property grid lists it: through the component's converter (an
		/// element's CycadElementTypeConverter, a value's expandable converter).
		/// </summary>
		public static PropertyDescriptor Property(object component, string name)
		{
			PropertyDescriptor property = TypeDescriptor.GetConverter(component).GetProperties(null, component, null)[name];
			if (property == null)
				throw new ArgumentException(name + " is not shown for " + component);
			return property;
		}

		/// <summary>
		/// Types the text into the property's row: its converter makes the value (with the grid's
		/// context), which is set on the component; a text property whose converter only suggests
		/// values takes the text.
		/// </summary>
		public static void Set(object component, string name, string text)
		{
			PropertyDescriptor property = Property(component, name);
			GridContext row = new GridContext(component, property);
			object value = text;
			if (property.PropertyType != typeof(string) || property.Converter.CanConvertFrom(row, typeof(string)))
				value = property.Converter.ConvertFrom(row, CultureInfo.CurrentCulture, text);
			property.SetValue(component, value);
		}

		/// <summary>The text the property's row shows.</summary>
		public static string Shown(object component, string name)
		{
			PropertyDescriptor property = Property(component, name);
			return property.Converter.ConvertToString(new GridContext(component, property), property.GetValue(component));
		}

		/// <summary>The number of dark pixels of the page drawn as an image.</summary>
		public static int Ink(Page page)
		{
			int dark = 0;
			using (Bitmap bitmap = new Bitmap(800, 600))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				using (GdiEngine engine = new RenderToImageEngine(g, MeasurementUnitType.Millimeter))
				{
					g.Clear(Color.White);
					engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(MeasurementUnitType.Millimeter);
					page.DrawContents(engine);
				}
				for (int x = 0; x < bitmap.Width; x++)
					for (int y = 0; y < bitmap.Height; y++)
						if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
							dark++;
			}
			return dark;
		}

		/// <summary>The document saved to a file and opened again.</summary>
		public static Document Reopen(Document document)
		{
			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				return Document.Open(file);
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>The context the property grid gives converters and editors: the row's component and property.</summary>
		internal sealed class GridContext : ITypeDescriptorContext
		{
			private readonly object instance;
			private readonly PropertyDescriptor property;

			public GridContext(object instance, PropertyDescriptor property)
			{
				this.instance = instance;
				this.property = property;
			}

			public IContainer Container { get { return null; } }
			public object Instance { get { return instance; } }
			public PropertyDescriptor PropertyDescriptor { get { return property; } }
			public object GetService(Type serviceType) { return null; }
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
		}
	}
}
