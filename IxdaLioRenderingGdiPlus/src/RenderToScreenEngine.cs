/*
 * Provides the GDI+ engine for screen output, which reports the device name "Screen".
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;

namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Render class for screen rendering engine class.
	/// </summary>
	public class RenderToScreenEngine : GdiEngine
	{
		protected RenderToScreenEngine(GdiGraphics graphics) : base(graphics) { }
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public RenderToScreenEngine(Graphics graphics, MeasurementUnitType unitType)
			: base(graphics, unitType)
		{
			// These settings change the caller's Graphics object itself and stay on it after the
			// engine is gone. The protected wrapper constructor skips them, while CloneEngine goes
			// through this constructor, so every clone sets them again.
			graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit; 
			graphics.SmoothingMode = SmoothingMode.HighQuality;
		}
		
		public override IRenderEngine CloneEngine(IRenderGraphics graphics) 
		{
			if (!(graphics is GdiGraphics))
			{
				throw new System.ArgumentException("Only Gdi+ graphics object is supported!", "graphics");
			}

			return new RenderToScreenEngine(graphics.Graphics, 
				graphics.UnitType);
		}
		
		public override String DeviceName
		{ 
			get 
			{
				return "Screen"; 
			}
		}
	}
}
