namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The settings of an <see cref="IRenderGraphics"/> kept by <see cref="IRenderGraphics.SaveState"/>.
	/// </summary>
	public interface IRenderGraphicsState
	{
		/// <summary>
		/// Puts the kept settings back on the graphics they were taken from.
		/// </summary>
		void RestoreState();
	}
}
