using System;

namespace DorvoTec
{
	/// <summary>
	/// The vapour-liquid equilibria dialog of a tank. Its editor passes it no unit, so it has no
	/// values to show or write: it says so and closes.
	/// </summary>
	public class VLEForm : EntryForm
	{
		private System.Windows.Forms.Label labelNoData;

		public VLEForm()
		{
			this.labelNoData = new System.Windows.Forms.Label();
			this.labelNoData.Name = "labelNoData";
			this.labelNoData.Text = "No vapour-liquid equilibrium data are set for this unit.";
			this.InitializeEntry("Vapour Liquid Equilibria", "Vapour-liquid equilibria:", this.labelNoData, 360, 40);
		}
	}
}
