#region Using directives

using System.ComponentModel;

#endregion

namespace IxdaLio.ToolBox.PageControl
{
	/// <summary>
	/// A page tab of the page control, standing for the page at a position of a document. It
	/// shows as "Page n", counting from 1.
	/// </summary>
	[Description("Page Node class.")]
	public class PageNode
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public PageNode(int index)
		{
			this.index = index;
		}

		/// <summary>
		/// The tab text.
		/// </summary>
		[Description("The tab text.")]
		public override string ToString()
		{
			return "Page " + (this.index + 1).ToString();
		}

		/// <summary>
		/// The position of the page this node stands for.
		/// </summary>
		[Description("The position of the page this node stands for.")]
		private int index;
	}
}
