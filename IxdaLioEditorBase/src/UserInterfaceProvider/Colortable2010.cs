/*
 * Supplies the ribbon's tool-strip colours by overriding Office2010ColorTable properties with four
 * fixed colours. Backgrounds, borders and image margins all return the same light face, so their
 * gradients render flat. Selected buttons and menu items use the hot green, and pressed and
 * checked buttons the deeper pressed green. Selected-button and menu-item borders use the
 * strongest green.
 */
using System.ComponentModel;
using System.Drawing;
using Syncfusion.Windows.Forms;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// The colours of the ribbon groups and the File drop-down: a light face with the green of
	/// the File button for hot and pressed buttons.
	/// </summary>
	[Description("Colour table 2010 class.")]
	public class Colortable2010 : Office2010ColorTable
	{
		/// <summary>
		/// Used for every gradient stop of the strip, the drop-down and the image margin, so each
		/// gradient begins, passes and ends at the same colour.
		/// </summary>
		[Description("The face of the ribbon.")]
		private static readonly Color Face = Color.FromArgb(253, 253, 253);

		[Description("The green of the File button, lightened for hot buttons.")]
		private static readonly Color Hot = Color.FromArgb(214, 236, 176);

		[Description("The green of the File button, for pressed buttons.")]
		private static readonly Color Pressed = Color.FromArgb(170, 214, 93);

		[Description("The green of the File button, for borders.")]
		private static readonly Color Green = Color.FromArgb(128, 191, 20);

		public override Color ToolStripGradientBegin { get { return Face; } }
		public override Color ToolStripGradientMiddle { get { return Face; } }
		public override Color ToolStripGradientEnd { get { return Face; } }
		/// <summary>
		/// Returning the face for the border makes the strip's outline blend into its background.
		/// </summary>
		public override Color ToolStripBorder { get { return Face; } }
		public override Color ToolStripDropDownBackground { get { return Face; } }
		public override Color ImageMarginGradientBegin { get { return Face; } }
		public override Color ImageMarginGradientMiddle { get { return Face; } }
		public override Color ImageMarginGradientEnd { get { return Face; } }
		public override Color ButtonSelectedHighlight { get { return Hot; } }
		public override Color ButtonSelectedGradientBegin { get { return Hot; } }
		public override Color ButtonSelectedGradientMiddle { get { return Hot; } }
		public override Color ButtonSelectedGradientEnd { get { return Hot; } }
		public override Color ButtonSelectedBorder { get { return Green; } }
		public override Color ButtonPressedGradientBegin { get { return Pressed; } }
		public override Color ButtonPressedGradientMiddle { get { return Pressed; } }
		public override Color ButtonPressedGradientEnd { get { return Pressed; } }
		/// <summary>
		/// Checked buttons share the pressed colour, so a checked button looks the same as one
		/// being pressed.
		/// </summary>
		public override Color ButtonCheckedGradientBegin { get { return Pressed; } }
		public override Color ButtonCheckedGradientMiddle { get { return Pressed; } }
		public override Color ButtonCheckedGradientEnd { get { return Pressed; } }
		/// <summary>
		/// MenuItemSelected and the selected gradient pair all return the hot colour, so
		/// highlighted menu items match hot buttons.
		/// </summary>
		public override Color MenuItemSelected { get { return Hot; } }
		public override Color MenuItemBorder { get { return Green; } }
		public override Color MenuItemSelectedGradientBegin { get { return Hot; } }
		public override Color MenuItemSelectedGradientEnd { get { return Hot; } }
	}
}
