#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;

#endregion

namespace IxdaLio.ToolBox.ColorPicker
{
	/// <summary>
	/// Handles the SelectedColorChanged event of a colour picker.
	/// </summary>
	[Description("Selected Color Changed Event Handler delegate.")]
	public delegate void SelectedColorChangedEventHandler(object sender, SelectedColorChangedEventArgs e);

	/// <summary>
	/// The data of the SelectedColorChanged event: the colour chosen.
	/// </summary>
	[Description("Selected Color Changed Event Args class.")]
	public class SelectedColorChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public SelectedColorChangedEventArgs(Color selectedColor)
		{
			this.selectedColor = selectedColor;
		}

		/// <summary>
		/// The colour chosen.
		/// </summary>
		[Description("The colour chosen.")]
		public Color SelectedColor
		{
			get
			{
				return this.selectedColor;
			}
		}

		/// <summary>
		/// The colour chosen.
		/// </summary>
		[Description("The colour chosen.")]
		private Color selectedColor;
	}
}
