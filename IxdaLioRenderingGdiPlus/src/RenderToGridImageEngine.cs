using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;

namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Represents the object model capable of rendering .NET objects using the Gdi+
	/// native library.
	/// </summary>
	public class RenderToGridImageEngine : GdiEngine
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		/// <param name="graphics">
		/// The Gdi+ graphics representation.
		/// </param>
		[Description( "Constructor." )]
		protected RenderToGridImageEngine( GdiGraphics graphics )
			: base( graphics )
		{}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		/// <param name="graphics">
		/// The Gdi+ graphics representation.
		/// </param>
		///
		/// <param name="unitType">
		/// The associated measurement unit type.
		/// </param>
		[Description( "Constructor." )]
		public RenderToGridImageEngine( Graphics graphics, MeasurementUnitType unitType )
			: base( graphics, unitType )
		{}

		/// <summary>
		/// Creates a copy of this rendering engine that employs the specified graphics.
		/// </summary>
		/// 
		/// <param name="graphics">
		/// The graphics object for the cloned rendering engine.
		/// </param>
		/// 
		/// <returns>
		/// The clone of this rendering engine that employs the specified graphics.
		/// </returns>
		/// 
		/// <exception cref="System.ArgumentException">
		/// The specified graphics object is not a Gdi+ based graphics implementation.
		/// </exception>
		[Description( "Creates a copy of this rendering engine that employs the specified graphics." )]
		public override IRenderEngine CloneEngine( IRenderGraphics graphics )
		{
			// The clone shares the given graphics object; any other IRenderGraphics type is
			// rejected before construction.
			if ( !( graphics is GdiGraphics ) )
			{
				throw new ArgumentException( "Only Gdi+ graphics object is supported!", "graphics" );
			}

			return new RenderToGridImageEngine( graphics as GdiGraphics );
		}

		/// <summary>
		/// Gets the Gdi+ render device name.
		/// </summary>
		[Description( "The render device name." )]
		public override String DeviceName
		{
			get
			{
				// Fixed device name reported for this engine whatever the target graphics.
				return "WebImage";
			}
		}
	}
}
