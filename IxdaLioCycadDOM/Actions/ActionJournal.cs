namespace IxdaLio.CycadDOM.Actions
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// The undo and redo stacks of a document. Changes are recorded while the document records
	/// actions: property changes of the document, its pages and elements (old and new values),
	/// elements and pages added and removed, and the steps elements hand over themselves. The
	/// changes between a start and an end of an atomic action (<see cref="ActionUtility"/>) form
	/// one step; a change made outside any atomic action is a step of its own.
	/// </summary>
	[Description("The undo and redo stacks of a document.")]
	public class ActionJournal
	{
		#region Private Data Members

		private Document document;
		private Stack undoStack = new Stack();
		private Stack redoStack = new Stack();
		private AtomicAction currentAction;
		private int atomicDepth;
		private int internalDepth;
		private bool replaying;

		#endregion

		#region Events

		/// <summary>
		/// Raised when a step was recorded, undone or redone, or the journal was cleared.
		/// </summary>
		public event EventHandler Changed;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the journal of the document.
		/// </summary>
		public ActionJournal(Document document)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			this.document = document;
			this.Register();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the instance id of the host showing the document (Guid.Empty without one).
		/// </summary>
		public Guid InstanceId
		{
			get { return this.document.DiagramHostInstanceId; }
		}

		/// <summary>
		/// Gets whether there is a step to undo.
		/// </summary>
		public bool CanUndo
		{
			get { return this.undoStack.Count > 0 && this.atomicDepth == 0; }
		}

		/// <summary>
		/// Gets whether there is a step to redo.
		/// </summary>
		public bool CanRedo
		{
			get { return this.redoStack.Count > 0 && this.atomicDepth == 0; }
		}

		/// <summary>
		/// Gets the name of the step Undo would undo (null if none).
		/// </summary>
		public string UndoActionName
		{
			get { return this.undoStack.Count == 0 ? null : ((IInternalAction)this.undoStack.Peek()).ActionName; }
		}

		/// <summary>
		/// Gets the name of the step Redo would redo (null if none).
		/// </summary>
		public string RedoActionName
		{
			get { return this.redoStack.Count == 0 ? null : ((IInternalAction)this.redoStack.Peek()).ActionName; }
		}

		/// <summary>
		/// Gets the number of steps that can be undone.
		/// </summary>
		public int UndoCount
		{
			get { return this.undoStack.Count; }
		}

		/// <summary>
		/// Gets whether a step is being undone, redone or rolled back.
		/// </summary>
		public bool IsReplaying
		{
			get { return this.replaying; }
		}

		/// <summary>
		/// Gets whether changes can be recorded now (not while replaying or inside an internal
		/// action).
		/// </summary>
		internal bool CanRecord
		{
			get { return !this.replaying && this.internalDepth == 0; }
		}

		#endregion

		#region Undo and Redo

		/// <summary>
		/// Undoes the last step.
		/// </summary>
		public void Undo()
		{
			if (!this.CanUndo)
				return;
			IInternalAction action = (IInternalAction)this.undoStack.Pop();
			this.Replay(action, true);
			this.redoStack.Push(action);
			this.OnChanged();
		}

		/// <summary>
		/// Redoes the step undone last.
		/// </summary>
		public void Redo()
		{
			if (!this.CanRedo)
				return;
			IInternalAction action = (IInternalAction)this.redoStack.Pop();
			this.Replay(action, false);
			this.undoStack.Push(action);
			this.OnChanged();
		}

		/// <summary>
		/// Forgets every step.
		/// </summary>
		public void Clear()
		{
			this.undoStack.Clear();
			this.redoStack.Clear();
			this.currentAction = null;
			this.atomicDepth = 0;
			this.internalDepth = 0;
			this.OnChanged();
		}

		private void Replay(IInternalAction action, bool undo)
		{
			bool wasReplaying = this.replaying;
			this.replaying = true;
			try
			{
				if (undo)
					action.Undo();
				else
					action.Redo();
			}
			finally
			{
				this.replaying = wasReplaying;
			}
			this.document.IsDirty = true;
		}

		#endregion

		#region Recording

		/// <summary>
		/// Makes the journal hear the action events of its host.
		/// </summary>
		internal void Register()
		{
			ActionUtility.Register(this);
		}

		internal void BeginAtomicAction(string name, string description)
		{
			if (this.replaying)
				return;
			if (this.atomicDepth == 0)
				this.currentAction = new AtomicAction(name, description);
			this.atomicDepth++;
		}

		internal void EndAtomicAction(bool cancel)
		{
			if (this.replaying || this.atomicDepth == 0)
				return;
			this.atomicDepth--;
			if (cancel && this.currentAction != null)
			{
				// A cancelled action (also a nested one) rolls back everything recorded since the
				// outermost start.
				AtomicAction rolledBack = this.currentAction;
				this.currentAction = this.atomicDepth > 0 ? new AtomicAction(rolledBack.ActionName, rolledBack.ActionDescription) : null;
				this.Replay(rolledBack, true);
				return;
			}
			if (this.atomicDepth == 0)
			{
				AtomicAction finished = this.currentAction;
				this.currentAction = null;
				if (finished != null && finished.Count > 0)
					this.Push(finished);
			}
		}

		internal void BeginInternalAction()
		{
			if (this.replaying)
				return;
			this.internalDepth++;
		}

		internal void EndInternalAction(bool cancel, IInternalAction action)
		{
			if (this.replaying || this.internalDepth == 0)
				return;
			this.internalDepth--;
			if (!cancel && action != null && this.internalDepth == 0)
				this.Record(action);
		}

		/// <summary>
		/// Records a property change of an object of the document.
		/// </summary>
		internal void RecordPropertyChange(PropertyChangeEventArgs change)
		{
			if (!this.CanRecord || change.Source == null)
				return;
			if (this.currentAction != null && this.currentAction.Merge(change))
				return;
			this.Record(new PropertyChangeAction(change.Source, change.PropertyName, change.OldValue, change.NewValue));
		}

		/// <summary>
		/// Records an item (element, page, layer) added to or removed from its list; the kind
		/// names the undo step.
		/// </summary>
		internal void RecordItemChange(IList collection, object item, int index, bool added, string kind)
		{
			if (!this.CanRecord)
				return;
			this.document.OnContentChanged();
			this.Record(new CollectionItemAction(collection, item, index, added, kind));
		}

		/// <summary>
		/// Records an element moved to another z-order place of its list.
		/// </summary>
		internal void RecordItemMove(SimpleElementCollection collection, Element element, int oldIndex, int newIndex)
		{
			if (!this.CanRecord)
				return;
			this.document.OnContentChanged();
			this.Record(new ZOrderAction(collection, element, oldIndex, newIndex));
		}

		private void Record(IInternalAction action)
		{
			if (this.currentAction != null)
				this.currentAction.Add(action);
			else
				this.Push(action);
		}

		private void Push(IInternalAction action)
		{
			this.undoStack.Push(action);
			this.redoStack.Clear();
			this.OnChanged();
		}

		private void OnChanged()
		{
			if (this.Changed != null)
				this.Changed(this, EventArgs.Empty);
		}

		#endregion
	}
}
