using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// A tool strip button that lets go of its pressed and hot state when it is disabled.
	/// </summary>
	/// <remarks>
	/// Mono gives a disabled item no mouse-up or mouse-leave, so a button that its own click
	/// disables (Undo taking the last step) stayed pressed and was drawn so, over its text, once
	/// enabled again. Windows Forms on .NET clears both states on disabling, as this does.
	/// </remarks>
	[Description("A tool strip button that lets go of its pressed and hot state when it is disabled.")]
	public class ToolStripReleasingButton : ToolStripButton
	{
		/// <summary>
		/// Clears the pressed and hot state when the button is disabled.
		/// </summary>
		[Description("Clears the pressed and hot state when the button is disabled.")]
		protected override void OnEnabledChanged(EventArgs e)
		{
			if (!this.Enabled)
				base.OnMouseLeave(e);
			base.OnEnabledChanged(e);
		}
	}
}
