using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	/// <summary>
	/// The editor window: a top-level form holding named editor components, which the user
	/// interface and the editors look up by name (for example "CommandManager").
	/// </summary>
	[Description("Editor Component Container interface.")]
	public interface IEditorComponentContainer
	{
		[Description("The editor components of the container, by name.")]
		EditorComponentDictionary EditorComponents
		{
			get;
		}
		[Description("The top-level form of the container.")]
		Form TopLevelForm
		{
			get;
		}
	}
}
