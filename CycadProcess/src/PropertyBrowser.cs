using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.EditorBase.EditorComponentManager;

namespace CycadProcess
{
	/// <summary>
	/// The editor component "PropertyBrowser": the property grid of the main window, showing the
	/// properties of the selected objects.
	/// </summary>
	[Description("Property Browser class.")]
	[ToolboxItem(false)]
	public class PropertyBrowser : PropertyGrid, IEditorComponent
	{
		[Description("The container that holds this component, or null.")]
		public IEditorComponentContainer EditorContainer
		{
			get
			{
				return this.editorContainer;
			}
			set
			{
				this.editorContainer = value;
			}
		}

		[Description("The container that holds this component.")]
		private IEditorComponentContainer editorContainer;
	}
}
