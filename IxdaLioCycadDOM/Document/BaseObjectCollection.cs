namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// A collection of document objects that announces its changes: CollectionChanging before
	/// an object is added or removed, CollectionChanged after. The changed events can be held
	/// back (<see cref="DelayCollectionChangedEvent"/>) and given as one Refresh at the end.
	/// </summary>
	[Description("A collection of document objects that announces its changes.")]
	public class BaseObjectCollection : CollectionBase
	{
		#region Private Data Members

		private int delayCount;
		private bool changedWhileDelayed;
		private bool suppressEvents;

		#endregion

		#region Events

		/// <summary>
		/// Raised before an object is added to or removed from the collection, or before it is
		/// cleared (Refresh with a null element).
		/// </summary>
		[Description("Raised before an object is added to or removed from the collection.")]
		public event CollectionChangeEventHandler CollectionChanging;

		/// <summary>
		/// Raised after an object was added to or removed from the collection, or after it was
		/// cleared (Refresh with a null element).
		/// </summary>
		[Description("Raised after an object was added to or removed from the collection.")]
		public event CollectionChangeEventHandler CollectionChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the changed events are being held back.
		/// </summary>
		[Browsable(false)]
		public bool CollectionChangedEventDelayed
		{
			get { return this.delayCount > 0; }
		}

		/// <summary>
		/// Gets or sets whether the collection raises no events at all (used while loading and
		/// while undo puts objects back in one go).
		/// </summary>
		[Browsable(false)]
		protected internal bool SuppressEvents
		{
			get { return this.suppressEvents; }
			set { this.suppressEvents = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Starts or ends holding back the CollectionChanged events. Calls nest. When the last
		/// delay ends and <paramref name="raiseRefresh"/> is set, one Refresh event is raised if
		/// the collection changed meanwhile.
		/// </summary>
		[Description("Starts or ends holding back the CollectionChanged events.")]
		public void DelayCollectionChangedEvent(bool delay, bool raiseRefresh)
		{
			if (delay)
			{
				this.delayCount++;
				return;
			}
			if (this.delayCount == 0)
				return;
			this.delayCount--;
			if (this.delayCount == 0 && this.changedWhileDelayed)
			{
				this.changedWhileDelayed = false;
				if (raiseRefresh)
					this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}
		}

		/// <summary>
		/// Copies the objects to an array, starting at the given index.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			this.InnerList.CopyTo(array, index);
		}

		/// <summary>
		/// Raises <see cref="CollectionChanging"/>.
		/// </summary>
		protected virtual void OnCollectionChanging(CollectionChangeEventArgs e)
		{
			if (!this.suppressEvents && this.CollectionChanging != null)
				this.CollectionChanging(this, e);
		}

		/// <summary>
		/// Raises <see cref="CollectionChanged"/>, or notes the change while the event is delayed.
		/// </summary>
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			if (this.suppressEvents)
				return;
			if (this.delayCount > 0)
			{
				this.changedWhileDelayed = true;
				return;
			}
			if (this.CollectionChanged != null)
				this.CollectionChanged(this, e);
		}

		/// <summary>
		/// Called after an object entered the collection (before the changed event).
		/// </summary>
		protected virtual void OnObjectAdded(object value)
		{
		}

		/// <summary>
		/// Called after an object left the collection (before the changed event).
		/// </summary>
		protected virtual void OnObjectRemoved(object value)
		{
		}

		#endregion

		#region CollectionBase Overrides

		protected override void OnInsert(int index, object value)
		{
			this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
		}

		protected override void OnInsertComplete(int index, object value)
		{
			this.OnObjectAdded(value);
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
		}

		protected override void OnRemove(int index, object value)
		{
			this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			this.OnObjectRemoved(value);
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Remove, oldValue));
			this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Add, newValue));
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			this.OnObjectRemoved(oldValue);
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, oldValue));
			this.OnObjectAdded(newValue);
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, newValue));
		}

		protected override void OnClear()
		{
			this.clearedItems = new ArrayList(this.InnerList);
			this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		protected override void OnClearComplete()
		{
			ArrayList removed = this.clearedItems;
			this.clearedItems = null;
			if (removed != null)
			{
				foreach (object value in removed)
					this.OnObjectRemoved(value);
			}
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		private ArrayList clearedItems;

		#endregion
	}
}
