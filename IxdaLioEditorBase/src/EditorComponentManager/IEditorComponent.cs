using System.ComponentModel;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	/// <summary>
	/// A part of the editor kept in an EditorComponentDictionary, which points EditorContainer at
	/// its owner while the component is stored and sets it to null when it is taken out.
	/// </summary>
	[Description("Editor Component interface.")]
	public interface IEditorComponent
	{
		[Description("The container that holds this component, or null.")]
		IEditorComponentContainer EditorContainer
		{
			get;
			set;
		}
	}
}
