namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.ComponentModel;
	using IxdaLio.CycadDOM.Actions;

	#endregion

	/// <summary>
	/// The element list of a page, in z-order (first is bottom-most). An element added here gets
	/// the page as its container and is added to the page's document; a removed one loses its
	/// container and its selection. Adds and removes are recorded for undo.
	/// </summary>
	[Description("The element list of a page, in z-order.")]
	public class ElementCollection : SimpleElementCollection
	{
		#region Private Data Members

		private Page owner;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the element list of the given page.
		/// </summary>
		public ElementCollection(Page owner)
		{
			this.owner = owner;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the page that owns the list.
		/// </summary>
		[Browsable(false)]
		public Page Owner
		{
			get { return this.owner; }
		}

		#endregion

		#region Overrides

		protected override void OnObjectAdded(object value)
		{
			Element element = (Element)value;
			if (element.Container != this.owner)
				element.Container = this.owner;
			Document document = this.owner.Document;
			if (document != null && !this.SuppressEvents && !document.ActionJournal.IsReplaying)
				element.AddToDocument(document);
			if (document != null)
				document.OnContentChanged();
			this.owner.OnElementAdded(element);
			ActionJournal journal = this.owner.Journal;
			if (journal != null)
				journal.RecordItemChange(this, element, this.IndexOf(element), true, "Element");
		}

		protected override void OnRemove(int index, object value)
		{
			ActionJournal journal = this.owner.Journal;
			if (journal != null)
				journal.RecordItemChange(this, value, index, false, "Element");
			// Repainted while it still lies on the page: views find it there.
			this.owner.OnElementInvalidated((Element)value);
			base.OnRemove(index, value);
		}

		protected override void OnObjectRemoved(object value)
		{
			Element element = (Element)value;
			if (this.owner.SelectedElements.Contains(element))
				element.Selected = false;
			if (element.Container == this.owner)
				element.Container = null;
			if (this.owner.Document != null)
				this.owner.Document.OnContentChanged();
			this.owner.OnElementRemoved(element);
		}

		protected override void OnElementMoved(Element element, int oldIndex, int newIndex)
		{
			ActionJournal journal = this.owner.Journal;
			if (journal != null)
				journal.RecordItemMove(this, element, oldIndex, newIndex);
		}

		protected override void OnClear()
		{
			ActionJournal journal = this.owner.Journal;
			for (int i = this.Count - 1; i >= 0; i--)
			{
				if (journal != null)
					journal.RecordItemChange(this, this[i], i, false, "Element");
				this.owner.OnElementInvalidated(this[i]);
			}
			base.OnClear();
		}

		#endregion
	}
}
