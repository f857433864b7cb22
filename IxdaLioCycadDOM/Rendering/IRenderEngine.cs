namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// A render engine: the device elements draw on. Elements draw through <see cref="Graphics"/>
	/// (or the <see cref="Rendering"/> helpers) and report each object they render between
	/// <see cref="OnStartRendering"/> and <see cref="OnFinishRendering"/>.
	/// </summary>
	public interface IRenderEngine
	{
		#region Properties

		/// <summary>Gets the object currently rendering (null outside any start/finish pair).</summary>
		BaseObject CurrentObject { get; }

		/// <summary>Gets the name of the render device ("Screen", "Printer", "Image", "Thumbnail", "Overview", "WebImage", ...).</summary>
		string DeviceName { get; }

		/// <summary>Gets the graphics drawn on.</summary>
		IRenderGraphics Graphics { get; }

		/// <summary>Gets or sets whether selection colours and marks are drawn (by the engine rather than the shape).</summary>
		bool RenderSelectionAttributes { get; set; }

		#endregion

		#region Methods

		/// <summary>Returns an engine of the same kind drawing on the given graphics.</summary>
		IRenderEngine CloneEngine(IRenderGraphics graphics);

		/// <summary>Called after an object has rendered; pairs with <see cref="OnStartRendering"/>.</summary>
		void OnFinishRendering(BaseObject obj);

		/// <summary>Called before an object renders.</summary>
		void OnStartRendering(BaseObject obj);

		#endregion
	}
}
