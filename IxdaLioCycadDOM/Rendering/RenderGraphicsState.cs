namespace IxdaLio.CycadDOM
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	/// <summary>
	/// The settings of an <see cref="IRenderGraphics"/> kept by its SaveState and put back by its
	/// RestoreState: unit, transform, origin, shadow, opacity, fill mode, filter, zoom, render
	/// area and copies of the fill, outline and text properties.
	/// </summary>
	public class RenderGraphicsState : IRenderGraphicsState, IDisposable
	{
		#region Private Data Members

		private bool disposed;
		private FillMode fillMode;
		private FillProperties fillProperties;
		private LayerFilter filter;
		private IRenderGraphics graphics;
		private float opacity;
		private PointF origin;
		private OutlineProperties outlineProperties;
		private RectangleF renderArea;
		private bool renderShadow;
		private SizeF shadowOffset;
		private TextProperties textProperties;
		private Matrix transform;
		private MeasurementUnitType unitType;
		private double zoomLevel;

		#endregion

		#region Construction/Destruction

		/// <summary>
		/// Creates a state for the given graphics; <see cref="SaveState"/> takes its settings.
		/// </summary>
		/// <param name="graphics">The graphics whose settings are kept.</param>
		public RenderGraphicsState(IRenderGraphics graphics)
		{
			if (graphics == null)
			{
				throw new ArgumentNullException("graphics");
			}

			this.graphics = graphics;
		}

		/// <summary>
		/// Releases the kept transform. The kept style properties are left alone: after a
		/// restore the graphics reads its values from them.
		/// </summary>
		public virtual void Dispose()
		{
			if (!this.disposed)
			{
				if (this.transform != null)
				{
					this.transform.Dispose();
					this.transform = null;
				}
			}

			this.disposed = true;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Takes the current settings of the graphics.
		/// </summary>
		public virtual void SaveState()
		{
			IRenderGraphics graphics = this.graphics;

			this.unitType = graphics.UnitType;
			if (this.transform != null)
			{
				this.transform.Dispose();
			}
			// The Transform getter hands out a copy, so later changes on the graphics leave it as it is.
			this.transform = graphics.Transform;
			this.origin = graphics.Origin;
			this.shadowOffset = graphics.ShadowOffset;
			this.renderShadow = graphics.RenderShadow;
			this.opacity = graphics.Opacity;
			this.fillMode = graphics.FillMode;
			this.filter = graphics.Filter;
			this.zoomLevel = graphics.ZoomLevel;
			this.renderArea = graphics.RenderArea;

			// Copies of the values in effect now, so that values set on the graphics' own
			// properties after this point (a Color or Weight set directly) are undone too.
			this.fillProperties = CopyOf(graphics.FillProperties);
			this.outlineProperties = CopyOf(graphics.OutlineProperties);
			this.textProperties = CopyOf(graphics.TextProperties);
		}

		/// <summary>
		/// Puts the kept settings back: the unit first, the render area last, so that its clip is
		/// set with the final unit, transform and zoom.
		/// </summary>
		public virtual void RestoreState()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException("RenderGraphicsState");
			}

			IRenderGraphics graphics = this.graphics;

			graphics.UnitType = this.unitType;
			graphics.Transform = this.transform;
			graphics.Origin = this.origin;
			graphics.ShadowOffset = this.shadowOffset;
			graphics.RenderShadow = this.renderShadow;
			graphics.Opacity = this.opacity;
			graphics.FillMode = this.fillMode;
			graphics.Filter = this.filter;
			graphics.ZoomLevel = this.zoomLevel;

			if (this.fillProperties != null)
			{
				graphics.FillProperties = this.fillProperties;
			}
			if (this.outlineProperties != null)
			{
				graphics.OutlineProperties = this.outlineProperties;
			}
			if (this.textProperties != null)
			{
				graphics.TextProperties = this.textProperties;
			}

			graphics.RenderArea = this.renderArea;
		}

		private static FillProperties CopyOf(FillProperties properties)
		{
			return (properties == null) ? null : (FillProperties)properties.Clone();
		}

		private static OutlineProperties CopyOf(OutlineProperties properties)
		{
			return (properties == null) ? null : (OutlineProperties)properties.Clone();
		}

		private static TextProperties CopyOf(TextProperties properties)
		{
			return (properties == null) ? null : (TextProperties)properties.Clone();
		}

		#endregion
	}
}
