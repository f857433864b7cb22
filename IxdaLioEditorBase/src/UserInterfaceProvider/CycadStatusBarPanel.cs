#region Using directives


#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Status Bar Panel class.
	/// </summary>
	[System.ComponentModel.Description("Cycad Status Bar Panel class.")]
	[System.ComponentModel.ToolboxItem(false)]
	public class CycadStatusBarPanel: System.Windows.Forms.StatusBarPanel
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadStatusBarPanel(string name)
		{
			// The name is fixed at construction. This read-only Name hides StatusBarPanel.Name, so
			// code holding a base StatusBarPanel reference reads the base property instead.
			this.name = name;
		}
		#endregion Constructors
		#region Editor StatusBarPanel stuff

		/// <summary>
		/// The name of this editor status bar panel.
		/// </summary>
		[System.ComponentModel.Description("The name of this editor status bar panel.")]
		public string Name
		{
			get
			{
				return name;
			}
		}
		#endregion Editor StatusBarPanel stuff
		#region Members

		/// <summary>
		/// The name of this editor status bar panel.
		/// </summary>
		[System.ComponentModel.Description("The name of this editor status bar panel.")]
		private string name;
		#endregion Members
	}
}
