#region Using directives

using System.Windows.Forms;
using System.ComponentModel;

using IxdaLio.ToolboxCore;

using IxdaLio.EditorBase.CommandManager;

#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cool Command Menu Item class
	/// </summary>
	[Description("Cool Command Menu Item class.")]
	public class CoolCommandMenuItem : CoolMenuItem, ICommandUserInterfaceComponent
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolCommandMenuItem(string text):
			base(text)
		{
		}
		#endregion Constructors

		/// <summary>
		/// The currently attached command for the given user interface component.
		/// </summary>
		[Description("The currently attached command for the given user interface component.")]
		public ICommand AttachedCommand
		{
			get
			{
				return attachedCommand;
			}
			set
			{
				attachedCommand = value;
			}
		}
		/// <summary>
		/// Holds the command the command system attached. This class only stores the reference and
		/// never calls into it, so assigning null simply detaches the command.
		/// </summary>
		[Description("The currently attached command for the given user interface component.")]
		private ICommand attachedCommand = null;
	}
}
