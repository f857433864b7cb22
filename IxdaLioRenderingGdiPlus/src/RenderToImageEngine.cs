/*
 * Provides a GDI+ engine for raster image output. Its device name is always one of three strings:
 * "Image", "Thumbnail" or "Overview". DeviceName, RenderingDevice and RenderingThumbnail all read
 * and write the same field. The string constructor and the RenderingDevice setter keep that field
 * to the three allowed names. CloneEngine carries the current name over to the new engine.
 */
using System;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using System.ComponentModel;

namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Render To Image Engine class.
	/// </summary>
	[Description("Render To Image Engine class.")]
	public class RenderToImageEngine : GdiEngine
	{
		/// <summary>
		/// The rendering device for the image engine.
		/// </summary>
		[Description("The rendering device for the image engine.")]
		private String renderingDevice;

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected RenderToImageEngine(GdiGraphics graphics) : base(graphics)
		{
			this.renderingDevice = "Image";
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public RenderToImageEngine(Graphics graphics, MeasurementUnitType unitType)
			: base(graphics, unitType)
		{
			this.renderingDevice = "Image";
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public RenderToImageEngine(Graphics graphics, MeasurementUnitType unitType, Boolean renderingThumbnail) 
			: base(graphics, unitType)
		{
			this.renderingDevice = "Image";
			// Passing true selects "Thumbnail"; passing false leaves the "Image" default.
			if (renderingThumbnail)
			{
				this.renderingDevice = "Thumbnail";
			}
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public RenderToImageEngine(Graphics graphics, MeasurementUnitType unitType, String renderingDevice) 
			: base(graphics, unitType)
		{
			this.renderingDevice = "Image";
			// Null or empty keeps the "Image" default set above. Any other value outside the three
			// names throws before the field changes.
			if (!String.IsNullOrEmpty(renderingDevice)
				&& renderingDevice != "Image"
				&& renderingDevice != "Thumbnail"
				&& renderingDevice != "Overview"
				)
			{
				throw new ArgumentException("Invalid rendering device for image rendering engine", "renderingDevice");
			}
			if (!String.IsNullOrEmpty(renderingDevice))
			{
				this.renderingDevice = renderingDevice;
			}
		}

		/// <summary>
		/// The protected wrapper constructor first sets "Image". The initializer then replaces it
		/// through the validated setter with this engine's current name, so "Overview" is cloned as
		/// "Overview".
		/// </summary>
		public override IRenderEngine CloneEngine(IRenderGraphics graphics) 
		{
			if (!(graphics is GdiGraphics))
			{
				throw new System.ArgumentException("Only Gdi+ graphics object is supported!", "graphics");
			}
			
			return new RenderToImageEngine(((GdiGraphics)graphics))
			{
				RenderingDevice = this.RenderingDevice,
			};
		}
		
		/// <summary>
		/// Gets the device name.
		/// </summary>
		[Description("The render device name.")]
		public override String DeviceName
		{
			get { return this.renderingDevice; }
		}
		
		/// <summary>
		/// Gets or sets the rendering device.
		/// </summary>
		[Description("The rendering device for this rendering engine.")]
		public virtual String RenderingDevice
		{
			get { return this.renderingDevice; }
			set
			{
				// Unlike the string constructor, this setter rejects null and empty, because they
				// match none of the three names.
				if (value != "Image"
					&& value != "Thumbnail"
					&& value != "Overview"
					)
				{
					throw new ArgumentException("Invalid rendering device for image rendering engine", "value");
				}
				this.renderingDevice = value;
			}
		}

		///<summary>
		/// Gets or sets a value that indicates if the rendering device is for thumbnails.
		///</summary>
		[Description("The flag to indicate that the rendering is generating a thumbnail.")]
		public virtual Boolean RenderingThumbnail
		{
			get { return this.renderingDevice == "Thumbnail"; }
			// Setting false always resets the name to "Image", so an engine set to "Overview" also
			// becomes "Image".
			set
			{
				if (value)
				{
					this.renderingDevice = "Thumbnail";
				}
				else
				{
					this.renderingDevice = "Image";
				}
			}
		}
	}
}
