/*
 * Provides the GDI+ engine for printer output. It adds only the fixed device name "Printer" and a
 * CloneEngine that rejects graphics other than GDI+ and builds a new engine from the wrapped
 * Graphics and its unit type.
 */
using System;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;

namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Render class for printer rendering engine class.
	/// </summary>
	public class RenderToPrinterEngine : GdiEngine
	{
		protected RenderToPrinterEngine(GdiGraphics graphics) : base(graphics) { }
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public RenderToPrinterEngine(Graphics graphics, MeasurementUnitType unitType)
			: base(graphics, unitType)
		{
		}

		public override IRenderEngine CloneEngine(IRenderGraphics graphics) 
		{
			if (!(graphics is GdiGraphics))
			{
				throw new System.ArgumentException("Only Gdi+ graphics object is supported!", "graphics");
			}
			
			return new RenderToPrinterEngine(graphics.Graphics, 
				graphics.UnitType);
		}
		
		public override String DeviceName
		{ 
			get 
			{
				return "Printer";
			}
		}
	}
}
