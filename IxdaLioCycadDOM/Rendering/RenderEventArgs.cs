namespace IxdaLio.CycadDOM
{
	using System;

	/// <summary>
	/// Data of a rendering event (an element's DrawComplete): the engine that drew.
	/// </summary>
	public class RenderEventArgs : EventArgs
	{
		private IRenderEngine engine;

		/// <summary>
		/// Creates the event data for the given engine.
		/// </summary>
		public RenderEventArgs(IRenderEngine engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// Gets the engine that drew.
		/// </summary>
		public IRenderEngine Engine
		{
			get
			{
				return this.engine;
			}
		}
	}
}
