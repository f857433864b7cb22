using System.ComponentModel;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	/// <summary>
	/// The editor of one preferences page, kept by an EditorPreferencesDescriptor, which disposes
	/// it with itself when it is IDisposable.
	/// </summary>
	[Description("Editor Preferences Editor interface.")]
	public interface IEditorPreferencesEditor
	{
	}
}
