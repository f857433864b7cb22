namespace IxdaLio.CycadDOM.Logging
{
	/// <summary>
	/// A log that actions write themselves to.
	/// </summary>
	public interface ILogSystem
	{
		/// <summary>
		/// Writes a line to the log.
		/// </summary>
		void Log(string source, string message);
	}
}
