#region Using directives

using System.Collections;
using System.ComponentModel;

#endregion

namespace IxdaLio.ToolBox.PageControl
{
	/// <summary>
	/// The pages (tabs) of a page control, in tab order. Any object can be a page; its ToString
	/// is the tab text. Every change lays the owning control out anew.
	/// </summary>
	[Description("Page Collection class.")]
	public sealed class PageCollection : CollectionBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		internal PageCollection(PageControl owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Adds a page at the end and returns its position.
		/// </summary>
		[Description("Adds a page at the end.")]
		public int Add(object page)
		{
			return List.Add(page);
		}

		/// <summary>
		/// The position of the given page, or -1.
		/// </summary>
		[Description("The position of the given page.")]
		public int IndexOf(object page)
		{
			return List.IndexOf(page);
		}

		/// <summary>
		/// The page at the given position.
		/// </summary>
		[Description("The page at the given position.")]
		public object this[int index]
		{
			get
			{
				return List[index];
			}
		}

		/// <summary>
		/// Handles the end of a clear.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			this.owner.OnPagesChanged();
		}

		/// <summary>
		/// Handles the end of an insert.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			this.owner.OnPagesChanged();
		}

		/// <summary>
		/// Handles the end of a removal.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			this.owner.OnPagesChanged();
		}

		/// <summary>
		/// The page control that owns this collection.
		/// </summary>
		[Description("The page control that owns this collection.")]
		private PageControl owner;
	}
}
