/*
 * Maps names to EditorStatus objects and turns both dictionary edits and changes inside each
 * stored status into CollectionChanged notices. Insert and set subscribe the dictionary to a
 * status's PropertyChanged, while remove, clear and replace unsubscribe it, so only stored
 * statuses feed events. Notices carry the key rather than the status: Add after an insert, Remove
 * after a removal, Refresh after a replacement or a property change, and Refresh with null after a
 * clear.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	[Description("Editor Status Dictionary class")]
    public sealed class EditorStatusDictionary:DictionaryBase
    {
        [Description("The editor component container that owns this dictionary")]
        private IEditorComponentContainer owner;

        [Description("Constructor.")]
		public EditorStatusDictionary(IEditorComponentContainer owner)
        {
			this.owner = owner;
		}

        [Description("The CollectionChanged event.")]
        public event CollectionChangeEventHandler CollectionChanged;

        [Description("Adds an editor status.")]
		public void Add(string name,EditorStatus status)
		{
			Dictionary.Add(name,status);
		}
        [Description("Checks for a given editor status.")]
		public bool Contains(string name)
        {
			return Dictionary.Contains(name);
		}

        [Description("Handles the PropertyChanged event for the editor status.")]
        private void editorStatus_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            // Searches every key holding the sender, because the event names only the object. A
            // status stored under two keys raises two Refresh notices, and one no longer stored
            // raises none.
            foreach (DictionaryEntry entry in Dictionary)
            {
                if (entry.Value == sender)
                {
                    RaiseCollectionChangedEvent(CollectionChangeAction.Refresh,entry.Key);
                }
            }
        }

        [Description("Handles the clear event when the list is cleared.")]
		protected override void OnClear()
        {
			foreach (DictionaryEntry entry in Dictionary)
            {
				EditorStatus status = entry.Value as EditorStatus;
				if (status != null)
                {
					// A new delegate built from the same method and target compares equal to the
					// one that was added, so this removes the earlier subscription.
					status.PropertyChanged -= 
						new PropertyChangedEventHandler(editorStatus_PropertyChanged);
				}
			}
			// Unsubscribing happens before the base clear, while the entries can still be
			// enumerated.
			base.OnClear();
		}

        [Description("Handles the clear complete event.")]
		protected override void OnClearComplete()
        {
			base.OnClearComplete();
			RaiseCollectionChangedEvent(CollectionChangeAction.Refresh, null);
		}

        [Description("Handles the insert event.")]
		protected override void OnInsert(object key, object item)
        {
			// Subscription follows base.OnInsert; a null item is stored without any subscription.
			base.OnInsert(key, item);
			EditorStatus status = item as EditorStatus;
			if (status != null)
            {
				status.PropertyChanged += 
					new PropertyChangedEventHandler(editorStatus_PropertyChanged);
            }
		}

        [Description("Handles the insert complete event.")]
		protected override void OnInsertComplete(object key, object item)
        {
			base.OnInsertComplete(key, item);
			RaiseCollectionChangedEvent(CollectionChangeAction.Add, key);
		}

        [Description("Handles the remove event when an item is removed.")]
		protected override void OnRemove(object key, object item)
        {
			EditorStatus status = item as EditorStatus;
			if (status != null)
            {
				status.PropertyChanged -=
					new PropertyChangedEventHandler(editorStatus_PropertyChanged);
			}
			base.OnRemove(key, item);
		}

        [Description("Handles the remove complete event.")]
		protected override void OnRemoveComplete(object key, object item)
        {
			base.OnRemoveComplete(key, item);
			RaiseCollectionChangedEvent(CollectionChangeAction.Remove, key);
		}

        [Description("Handles the set event.")]
		protected override void OnSet(object key, object oldItem, object newItem)
        {
			EditorStatus status = oldItem as EditorStatus;
			if (status != null)
            {
				status.PropertyChanged -=
					new PropertyChangedEventHandler(editorStatus_PropertyChanged);
			}
			// A new key assigned through the indexer also arrives here with oldItem null, so only
			// the new status gets subscribed.
			base.OnSet(key, oldItem, newItem);
			status = newItem as EditorStatus;
			if (status != null)
            {
				status.PropertyChanged += 
					new PropertyChangedEventHandler(editorStatus_PropertyChanged);
			}
	    }

        [Description("Handles the set complete event.")]
		protected override void OnSetComplete(object key, object oldItem, object newItem)
        {
			base.OnSetComplete(key, oldItem, newItem);
			// A replacement is reported as a single Refresh for the key, unlike the Remove and Add
			// pair that EditorComponentDictionary raises.
			RaiseCollectionChangedEvent(CollectionChangeAction.Refresh, key);
		}

        [Description("Raises the CollectionChanged event.")]
		private void RaiseCollectionChangedEvent(CollectionChangeAction action,object element)
        {
			// No event args are built when nobody listens.
			if (CollectionChanged != null)
            {
				CollectionChangeEventArgs e = new CollectionChangeEventArgs(action, element);
				CollectionChanged(this, e);
			}
		}

        [Description("Removes an editor status.")]
		public void Remove(string name)
        {
			Dictionary.Remove(name);
		}
        [Description("The editor status with the specified name.")]
		public EditorStatus this[string name]
        {
			get
            {
				// A missing name gives null.
				return Dictionary[name] as EditorStatus;
			}
			set
            {
				Dictionary[name] = value;
			}
		}
	}
}
