namespace IxdaLio.CycadDOM.Actions
{
	#region Using Directives

	using System;
	using System.Collections;
	using IxdaLio.CycadDOM.Logging;

	#endregion

	/// <summary>
	/// One undo step made of several recorded changes: undone last to first, redone first to last.
	/// </summary>
	public class AtomicAction : IInternalAction
	{
		private string name;
		private string description;
		private ArrayList actions = new ArrayList();

		/// <summary>
		/// Creates an empty step.
		/// </summary>
		public AtomicAction(string name, string description)
		{
			this.name = name ?? string.Empty;
			this.description = description ?? string.Empty;
		}

		public string ActionName { get { return this.name; } }
		public string ActionDescription { get { return this.description; } }

		/// <summary>
		/// Gets the number of recorded changes.
		/// </summary>
		public int Count { get { return this.actions.Count; } }

		/// <summary>
		/// Adds a recorded change.
		/// </summary>
		public void Add(IInternalAction action)
		{
			this.actions.Add(action);
		}

		/// <summary>
		/// Folds a further change of a property already recorded in this step into that record
		/// (a drag changes the same property many times). Returns whether it was folded.
		/// </summary>
		internal bool Merge(PropertyChangeEventArgs change)
		{
			for (int i = this.actions.Count - 1; i >= 0; i--)
			{
				PropertyChangeAction recorded = this.actions[i] as PropertyChangeAction;
				if (recorded == null)
				{
					if (this.actions[i] is CollectionItemAction)
						return false;
					continue;
				}
				if (recorded.Source == change.Source && recorded.PropertyName == change.PropertyName)
				{
					recorded.NewValue = change.NewValue;
					return true;
				}
			}
			return false;
		}

		public void PlaybackAction()
		{
			foreach (IInternalAction action in this.actions)
				action.PlaybackAction();
		}

		public void Undo()
		{
			for (int i = this.actions.Count - 1; i >= 0; i--)
				((IInternalAction)this.actions[i]).Undo();
		}

		public void Redo()
		{
			foreach (IInternalAction action in this.actions)
				action.Redo();
		}

		public void LogAction(ILogSystem logSystem)
		{
			if (logSystem == null)
				return;
			logSystem.Log(this.name, this.description);
			foreach (IInternalAction action in this.actions)
				action.LogAction(logSystem);
		}
	}

	/// <summary>
	/// A recorded property change: undo sets the old value back, redo the new one.
	/// </summary>
	public class PropertyChangeAction : IInternalAction
	{
		private BaseObject source;
		private string propertyName;
		private object oldValue;
		private object newValue;

		/// <summary>
		/// Creates the record of a property change.
		/// </summary>
		public PropertyChangeAction(BaseObject source, string propertyName, object oldValue, object newValue)
		{
			this.source = source;
			this.propertyName = propertyName;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		/// <summary>Gets the changed object.</summary>
		public BaseObject Source { get { return this.source; } }
		/// <summary>Gets the changed property.</summary>
		public string PropertyName { get { return this.propertyName; } }
		/// <summary>Gets or sets the value after the change.</summary>
		public object NewValue { get { return this.newValue; } set { this.newValue = value; } }

		public string ActionName { get { return "Change " + this.propertyName; } }
		public string ActionDescription { get { return "Changes " + this.propertyName + " of " + this.source.GetType().Name; } }

		public void PlaybackAction()
		{
			this.Redo();
		}

		public void Undo()
		{
			this.source.SetPropertyValue(this.propertyName, this.oldValue);
		}

		public void Redo()
		{
			this.source.SetPropertyValue(this.propertyName, this.newValue);
		}

		public void LogAction(ILogSystem logSystem)
		{
			if (logSystem != null)
				logSystem.Log(this.source.GetType().Name, this.propertyName + ": " + this.oldValue + " -> " + this.newValue);
		}
	}

	/// <summary>
	/// A recorded add or remove of an element (to a page) or a page (to a document): undo does
	/// the opposite at the recorded index.
	/// </summary>
	public class CollectionItemAction : IInternalAction
	{
		private IList collection;
		private object item;
		private int index;
		private bool added;
		private string itemKind;

		/// <summary>
		/// Creates the record of an item added to or removed from a list; the kind ("Element",
		/// "Page") names the step.
		/// </summary>
		public CollectionItemAction(IList collection, object item, int index, bool added, string itemKind)
		{
			this.collection = collection;
			this.item = item;
			this.index = index;
			this.added = added;
			this.itemKind = itemKind;
		}

		public string ActionName { get { return (this.added ? "Add " : "Delete ") + this.itemKind; } }
		public string ActionDescription { get { return this.ActionName + " " + this.item.GetType().Name; } }

		public void PlaybackAction()
		{
			this.Redo();
		}

		public void Undo()
		{
			if (this.added)
				this.Remove();
			else
				this.Insert();
		}

		public void Redo()
		{
			if (this.added)
				this.Insert();
			else
				this.Remove();
		}

		private void Insert()
		{
			if (this.collection.Contains(this.item))
				return;
			int at = this.index < 0 || this.index > this.collection.Count ? this.collection.Count : this.index;
			this.collection.Insert(at, this.item);
		}

		private void Remove()
		{
			if (this.collection.Contains(this.item))
				this.collection.Remove(this.item);
		}

		public void LogAction(ILogSystem logSystem)
		{
			if (logSystem != null)
				logSystem.Log(this.item.GetType().Name, this.ActionName);
		}
	}

	/// <summary>
	/// A recorded change of an element's z-order place: undo moves it back.
	/// </summary>
	public class ZOrderAction : IInternalAction
	{
		private SimpleElementCollection collection;
		private Element element;
		private int oldIndex;
		private int newIndex;

		/// <summary>
		/// Creates the record of an element moved from one place of its list to another.
		/// </summary>
		public ZOrderAction(SimpleElementCollection collection, Element element, int oldIndex, int newIndex)
		{
			this.collection = collection;
			this.element = element;
			this.oldIndex = oldIndex;
			this.newIndex = newIndex;
		}

		public string ActionName { get { return "Change Order"; } }
		public string ActionDescription { get { return "Change the order of " + this.element.GetType().Name; } }

		public void PlaybackAction()
		{
			this.Redo();
		}

		public void Undo()
		{
			if (this.collection.Contains(this.element))
				this.collection.Move(this.element, this.oldIndex);
		}

		public void Redo()
		{
			if (this.collection.Contains(this.element))
				this.collection.Move(this.element, this.newIndex);
		}

		public void LogAction(ILogSystem logSystem)
		{
			if (logSystem != null)
				logSystem.Log(this.element.GetType().Name, this.ActionName);
		}
	}
}
