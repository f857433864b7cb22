/*
 * Marks a plain toolbar button; it adds nothing to IToolbarButton.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	[Description("Tool Strip Button interface.")]
	public interface IToolStripButton : IToolbarButton
	{
	}
}
