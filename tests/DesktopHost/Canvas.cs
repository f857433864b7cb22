using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;

namespace CycadProcess.Tests.DesktopHostTests
{
	/// <summary>
	/// A DesktopHost in a shown form with a one-page document, driven by mouse and key events
	/// raised on its PageViewer as Windows Forms raises them (the pointer is moved there too,
	/// because the viewer reads it for the snapped "virtual" mouse position).
	/// </summary>
	internal sealed class Canvas : IDisposable
	{
		public readonly Form Form;
		public readonly DesktopHost Host;
		public readonly Document Document;
		public readonly Page Page;

		/// <summary>Exceptions thrown while the form painted or handled its messages.</summary>
		private readonly System.Collections.Generic.List<Exception> errors = new System.Collections.Generic.List<Exception>();

		public Canvas(IApplicationFunctionality functionality = null)
		{
			Application.ThreadException += OnThreadException;
			Form = new Form();
			Form.ClientSize = new Size(900, 700);
			Host = new DesktopHost(true);
			Host.Dock = DockStyle.Fill;
			Host.SetInstanceId(Guid.NewGuid());
			if (functionality != null)
				Host.SetApplicationFunctionality(functionality);
			Form.Controls.Add(Host);
			Document = new Document();
			Page = Document.AddPage();
			// Grid, ruler and guide snapping would move the dragged points off the pixels asked for.
			Page.SnapTo = SnappingOptions.None;
			Host.Document = Document;
			Form.Show();
			Application.DoEvents();
		}

		public PageViewer Viewer
		{
			get { return Host.PageViewer; }
		}

		private void Raise(string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Viewer, new object[] { e });
		}

		/// <summary>
		/// The buttons Control.MouseButtons reports (the tools read it); Mono's X11 driver keeps
		/// them in a static field that real button events set.
		/// </summary>
		private static readonly FieldInfo mouseState = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
			.GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic);

		private void Mouse(string method, MouseButtons button, int clicks, Point point, MouseButtons held)
		{
			Cursor.Position = Viewer.PointToScreen(point);
			mouseState.SetValue(null, held);
			Raise(method, new MouseEventArgs(button, clicks, point.X, point.Y, 0));
		}

		public void Move(Point point, MouseButtons held = MouseButtons.None)
		{
			Mouse("OnMouseMove", held, 0, point, held);
		}

		public void Down(Point point, MouseButtons button = MouseButtons.Left)
		{
			Mouse("OnMouseDown", button, 1, point, button);
		}

		public void Up(Point point, MouseButtons button = MouseButtons.Left)
		{
			Mouse("OnMouseUp", button, 1, point, MouseButtons.None);
		}

		/// <summary>Presses at from, moves in steps to to, releases there.</summary>
		public void Drag(Point from, Point to, MouseButtons button = MouseButtons.Left)
		{
			Move(from);
			Down(from, button);
			for (int i = 1; i <= 4; i++)
				Move(new Point(from.X + (to.X - from.X) * i / 4, from.Y + (to.Y - from.Y) * i / 4), button);
			Up(to, button);
			Application.DoEvents();
		}

		public void Click(Point point, MouseButtons button = MouseButtons.Left)
		{
			Move(point);
			Down(point, button);
			Up(point, button);
			Application.DoEvents();
		}

		/// <summary>Handles the messages (timers, paints) of the given time.</summary>
		public void Wait(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		public void Key(Keys key)
		{
			Raise("OnKeyDown", new KeyEventArgs(key));
			Raise("OnKeyUp", new KeyEventArgs(key));
		}

		public void Type(string text)
		{
			foreach (char c in text)
				Raise("OnKeyPress", new KeyPressEventArgs(c));
		}

		/// <summary>Dark pixels in the area of the viewer as it shows on the screen.</summary>
		public int Ink(Rectangle area)
		{
			using (Bitmap bitmap = new Bitmap(Viewer.Width, Viewer.Height))
			{
				Viewer.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
				int ink = 0;
				for (int x = area.Left; x < area.Right; x++)
					for (int y = area.Top; y < area.Bottom; y++)
						if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
							ink++;
				return ink;
			}
		}

		/// <summary>A size in viewer pixels as a world size in millimetres.</summary>
		public SizeF PixelsToMillimetres(int width, int height)
		{
			Size2D size = Viewer.ControlToWorld(new Size2D(new SizeF(width, height), Viewer.DpiX, Viewer.DpiY, Page.PageUnitType));
			return size.ToSizeF(MeasurementUnitType.Millimeter);
		}

		/// <summary>A world point in viewer pixels.</summary>
		public Point ToPixels(Point2D world)
		{
			return Point.Round(Viewer.WorldToControl(world).ToPointF(Viewer.DpiX, Viewer.DpiY));
		}

		/// <summary>A world rectangle in viewer pixels.</summary>
		public Rectangle ToPixels(Rectangle2D world)
		{
			Point from = ToPixels(new Point2D(world.Left, world.Top)), to = ToPixels(new Point2D(world.Right, world.Bottom));
			return Rectangle.FromLTRB(from.X, from.Y, to.X, to.Y);
		}

		private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			errors.Add(e.Exception);
		}

		/// <summary>Closes the form; a paint or message handler that threw fails the test.</summary>
		public void Dispose()
		{
			Application.ThreadException -= OnThreadException;
			Form.Dispose();
			if (errors.Count > 0)
				throw new AggregateException("The canvas threw while painting or handling messages", errors);
		}
	}
}
