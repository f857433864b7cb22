/*
 * Maps names to editor components and keeps each component's EditorContainer pointing at the owner
 * while the component is stored. DictionaryBase calls the On hooks around every change. The hooks
 * that run before a change attach or detach components, and the complete hooks raise
 * CollectionChanged with a DictionaryEntry of key and item, or with Refresh and null after a
 * clear. A replacement is reported as a Remove of the old entry followed by an Add of the new one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	[Description("Editor Component Dictionary class")]
	public sealed class EditorComponentDictionary:DictionaryBase
    {
        /// <summary>
        /// Set only in the constructor; it is handed to each component added and cleared from each
        /// component removed.
        /// </summary>
        [Description("The editor component container that owns this dictionary")]
        private IEditorComponentContainer owner;

        [Description("Constructor")]
        public EditorComponentDictionary(IEditorComponentContainer owner)
        {
            this.owner = owner;
        }
        [Description("Adds an editor component")]
		public void Add(string name, IEditorComponent component)
		{
			Dictionary.Add(name, component);
		}
        [Description("Checks for an editor component")]
		public bool Contains(string name)
        {
			return Dictionary.Contains(name);
		}
        [Description("Finds the first key for a editor component")]
		public string FindFirst(IEditorComponent component)
        {
			// Compares by reference and follows hashtable order, so a component stored under two
			// names may be found under either name.
			foreach (DictionaryEntry entry in Dictionary)
            {
				if (entry.Value == component)
                {
					return entry.Key as String;
				}
			}
			return null;
		}
        public event CollectionChangeEventHandler CollectionChanged;

        [Description("Handles the clear event when the list is cleared.")]
		protected override void OnClear()
        {
			// Runs before the hashtable is emptied, so every stored component can still be reached
			// and detached from the owner.
			foreach (DictionaryEntry entry in Dictionary)
            {
				IEditorComponent component = entry.Value as IEditorComponent;
				component.EditorContainer = null;
			}
			base.OnClear();
		}

        [Description("Handles the clear complete event when the list is cleared.")]
        protected override void OnClearComplete()
		{
			base.OnClearComplete();
			RaiseCollectionChangedEvent(CollectionChangeAction.Refresh,null);
		}

        [Description("Handles the insert event when an item is added.")]
		protected override void OnInsert(object key, object item)
        {
			// A null item is stored without anything being attached.
			IEditorComponent component = item as IEditorComponent;
			if (component != null)
            {
				component.EditorContainer = this.owner;
			}
			base.OnInsert(key, item);
		}
		
		[Description("Handles the insert complete event when an item is added.")]
		protected override void OnInsertComplete(object key, object item)
		{
			base.OnInsertComplete(key,item);
			RaiseCollectionChangedEvent(CollectionChangeAction.Add, new DictionaryEntry(key, item));
		}

        [Description("Handles the remove event when an item is removed.")]
		protected override void OnRemove(object key, object item)
        {
			IEditorComponent component = item as IEditorComponent;
			if (component != null)
            {
				component.EditorContainer = null;
			}
			base.OnRemove(key, item);
		}

        [Description("Handles the remove complete event when an item is removed.")]
		protected override void OnRemoveComplete(object key, object item)
        {
			base.OnRemoveComplete(key,item);
			RaiseCollectionChangedEvent(CollectionChangeAction.Remove, new DictionaryEntry(key, item));
		}

        [Description("Handles the set event when an item is changed.")]
		protected override void OnSet(object key, object oldItem, object newItem)
        {
			// A new key assigned through the indexer also comes here, with oldItem null, so only
			// the new component is attached.
			IEditorComponent component = oldItem as IEditorComponent;
			if (component != null)
            {
				component.EditorContainer = null;
			}
			component = newItem as IEditorComponent;
			if (component != null)
            {
				component.EditorContainer = this.owner;
			}
			base.OnSet(key, oldItem, newItem);
		}

        [Description("Handles the set complete event when an item is changed.")]
        protected override void OnSetComplete(object key, object oldItem, object newItem)
		{
			base.OnSetComplete(key,oldItem, newItem);
			// For example, setting "Output" over an old component raises Remove with ("Output",
			// old) and then Add with ("Output", new); for a new key the Remove entry carries a
			// null value.
			RaiseCollectionChangedEvent(CollectionChangeAction.Remove, new DictionaryEntry(key, oldItem));
			RaiseCollectionChangedEvent(CollectionChangeAction.Add, new DictionaryEntry(key, newItem));
        }

        [Description("Raises the CollectionChanged event.")]
		private void RaiseCollectionChangedEvent(CollectionChangeAction action,object element)
        {
			// The null check keeps this helper silent when nobody has subscribed.
			if (CollectionChanged != null)
            {
				CollectionChangeEventArgs e = new CollectionChangeEventArgs(action, element);
				CollectionChanged(this, e);
			}
		}

        [Description("Removes an editor component")]
		public void Remove(string name)
        {
			Dictionary.Remove(name);
		}

        [Description("The IEditorComponent with the specified name")]
		public IEditorComponent this[string name]
        {
			get
            {
				// A missing name returns null rather than throwing, because the hashtable lookup
				// yields null.
				return Dictionary[name] as IEditorComponent;
			}
			set
            {
				Dictionary[name] = value;
			}
		}
	}
}
