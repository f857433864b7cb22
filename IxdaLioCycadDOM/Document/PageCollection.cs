namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// The pages of a document. A page added here belongs to the document.
	/// </summary>
	[Description("The pages of a document.")]
	public class PageCollection : BaseObjectCollection
	{
		private Document owner;

		/// <summary>
		/// Creates the page list of the document.
		/// </summary>
		public PageCollection(Document owner)
		{
			this.owner = owner;
		}

		/// <summary>Gets the page at the index.</summary>
		public Page this[int index]
		{
			get { return (Page)this.List[index]; }
		}

		/// <summary>Adds a page at the end.</summary>
		public void Add(Page page)
		{
			this.List.Add(page);
		}

		/// <summary>Inserts a page at the index.</summary>
		public void Insert(int index, Page page)
		{
			this.List.Insert(index, page);
		}

		/// <summary>Removes a page.</summary>
		public void Remove(Page page)
		{
			if (this.List.Contains(page))
				this.List.Remove(page);
		}

		/// <summary>Gets whether the page is in the list.</summary>
		public bool Contains(Page page)
		{
			return this.List.Contains(page);
		}

		/// <summary>Gets the index of the page, or -1.</summary>
		public int IndexOf(Page page)
		{
			return this.List.IndexOf(page);
		}

		/// <summary>Returns an enumerator over the pages.</summary>
		public new IEnumerator<Page> GetEnumerator()
		{
			foreach (Page page in new ArrayList(this.InnerList))
				yield return page;
		}

		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is Page))
				throw new ArgumentException("Only pages can be added to a page collection.", "value");
		}

		protected override void OnObjectAdded(object value)
		{
			Page page = (Page)value;
			if (page.Document != null && page.Document != this.owner)
				page.Document.Pages.Remove(page);
			page.SetDocument(this.owner);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			// The document reacts (active page) after the views heard of the new page.
			base.OnInsertComplete(index, value);
			this.owner.OnPageAdded((Page)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			this.owner.OnPageRemoved();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			this.owner.OnPageRemoved();
		}

		protected override void OnRemove(int index, object value)
		{
			this.owner.OnPageRemoving((Page)value, index);
			base.OnRemove(index, value);
		}

		protected override void OnObjectRemoved(object value)
		{
			Page page = (Page)value;
			if (page.Document == this.owner)
				page.SetDocument(null);
		}
	}
}
