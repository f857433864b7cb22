#region Using directives

using System.Collections;
using System.ComponentModel;
using System.Drawing;

#endregion

namespace IxdaLio.ToolboxCore
{
	/// <summary>
	/// An ordered list of command images; an image's position is its image id.
	/// </summary>
	[Description("Simple Image List class.")]
	public sealed class SimpleImageList : CollectionBase
	{
		/// <summary>
		/// Adds an image to the end of the list and returns its id.
		/// </summary>
		[Description("Adds an image to the end of the list.")]
		public int Add(Image image)
		{
			return List.Add(image);
		}

		/// <summary>
		/// The image with the given id.
		/// </summary>
		[Description("The image with the given id.")]
		public Image this[int index]
		{
			get
			{
				return List[index] as Image;
			}
		}
	}
}
