namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// A background fill of an area (a page, a document, a view).
	/// </summary>
	[Description("A background fill of an area.")]
	public class Background : IDisposable
	{
		private FillProperties fill;

		/// <summary>
		/// Creates a background. A transparent one draws nothing until its fill gets a colour.
		/// </summary>
		public Background(bool transparent)
		{
			this.fill = new FillProperties();
			this.fill.Color = transparent ? Color.Transparent : Color.White;
		}

		/// <summary>
		/// Gets the fill of the background.
		/// </summary>
		[Description("The fill of the background.")]
		public FillProperties Fill
		{
			get { return this.fill; }
		}

		/// <summary>
		/// Fills the page area with the background.
		/// </summary>
		public void Render(IRenderEngine engine, Rectangle2D area)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (this.fill.Color.A == 0)
				return;
			IRenderGraphicsState state = engine.Graphics.SaveState();
			try
			{
				engine.Graphics.Transform = null;
				engine.Graphics.FillProperties = this.fill;
				engine.FillRectangle(area);
			}
			finally
			{
				engine.Graphics.RestoreState(state);
			}
		}

		/// <summary>
		/// Releases the fill.
		/// </summary>
		public void Dispose()
		{
			this.fill.Dispose();
		}
	}
}
