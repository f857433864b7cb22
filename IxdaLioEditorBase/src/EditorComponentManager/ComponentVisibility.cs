/*
 * Two-state visibility for an editor component: hidden or visible.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	[Description("Component Visibility enumeration.")]
	public enum ComponentVisibility
	{
		Hidden,
		Visible
	}
}
