using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Base for PFD pressure vessels: a vertical shell with elliptical heads at the top and the
	/// bottom, and the connection points of a tank.
	/// </summary>
	public class PressureVessel : TankBase
	{
		#region Constructors
		public PressureVessel()
		{
		}

		[Description("Constructor.")]
		protected PressureVessel(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		#region Drawing
		protected override void DrawShape(IRenderEngine engine)
		{
			base.DrawShape(engine);

			// A picture set on the element replaces the drawn vessel.
			if (ElePicture.Image == null)
			{
				DrawVessel(engine);
			}
		}

		/// <summary>
		/// Draws the shell as one closed figure: the upper half of an ellipse for the top head, the
		/// lower half of one for the bottom head, joined by the straight sides. Each head is a
		/// quarter of the width deep (2:1 heads), but never deeper than a quarter of the height, so
		/// a flat vessel keeps a straight side. A seam line marks where each head meets the shell.
		/// </summary>
		private void DrawVessel(IRenderEngine engine)
		{
			MeasurementUnit head = BoundingRectangle.Width / 4.0;
			if (head > BoundingRectangle.Height / 4.0)
			{
				head = BoundingRectangle.Height / 4.0;
			}

			Rectangle2D topHead = new Rectangle2D(BoundingRectangle.Left, BoundingRectangle.Top, BoundingRectangle.Width, head * 2.0);
			Rectangle2D bottomHead = new Rectangle2D(BoundingRectangle.Left, BoundingRectangle.Bottom - head * 2.0, BoundingRectangle.Width, head * 2.0);

			// The gaps between the arcs are bridged by the sides, and closing the figure draws the
			// left side back to the start.
			Polyspline shell = new Polyspline();
			shell.AddToTail(new Arc(topHead, 180, 180));
			shell.CloseFigure(new Arc(bottomHead, 0, 180));

			Rendering.FillGeometryPrimitive(engine, shell);
			Rendering.DrawGeometryPrimitive(engine, shell);

			Rendering.DrawLine(engine, new Point2D(BoundingRectangle.Left, BoundingRectangle.Top + head), new Point2D(BoundingRectangle.Right, BoundingRectangle.Top + head));
			Rendering.DrawLine(engine, new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom - head), new Point2D(BoundingRectangle.Right, BoundingRectangle.Bottom - head));
		}
		#endregion
	}
}
