using System;
using System.Windows.Forms;

namespace CycadProcess
{
	/// <summary>
	/// The program's start.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Runs the main window until it is closed.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
