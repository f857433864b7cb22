namespace IxdaLio.CycadDOM.Actions
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// Data of the action events: the host instance the action belongs to, its name and
	/// description, whether it is cancelled, and the internal action (if any).
	/// </summary>
	public class ActionEventArgs : EventArgs
	{
		private object instanceId;
		private string name;
		private string description;
		private bool cancel;
		private IInternalAction internalAction;

		/// <summary>
		/// Creates the event data.
		/// </summary>
		public ActionEventArgs(object instanceId, string name, string description, bool cancel, IInternalAction internalAction)
		{
			this.instanceId = instanceId;
			this.name = name;
			this.description = description;
			this.cancel = cancel;
			this.internalAction = internalAction;
		}

		/// <summary>Gets the host instance id.</summary>
		public object InstanceId { get { return this.instanceId; } }
		/// <summary>Gets the action name.</summary>
		public string Name { get { return this.name; } }
		/// <summary>Gets the action description.</summary>
		public string Description { get { return this.description; } }
		/// <summary>Gets whether the action is cancelled.</summary>
		public bool Cancel { get { return this.cancel; } }
		/// <summary>Gets the internal action handed over at its end.</summary>
		public IInternalAction InternalAction { get { return this.internalAction; } }
	}

	/// <summary>
	/// Handles an action event.
	/// </summary>
	public delegate void ActionEventHandler(object sender, ActionEventArgs e);

	/// <summary>
	/// Brackets the changes that form one undo step. Tools raise a start event before they
	/// change the document and an end event after (cancel: the changes are rolled back); every
	/// property change, element add and remove in between is recorded into one atomic action of
	/// the journal of the document shown by the host with that instance id. Elements that
	/// record their own undo step (<see cref="IInternalAction"/>) bracket their change with the
	/// internal action events and hand the step over at the end. Starts and ends must pair;
	/// they nest.
	/// </summary>
	public static class ActionUtility
	{
		#region Private Data Members

		private static readonly ArrayList journals = new ArrayList();

		#endregion

		#region Events

		/// <summary>Raised when an atomic action starts.</summary>
		public static event ActionEventHandler StartAtomicAction;
		/// <summary>Raised when an atomic action ends.</summary>
		public static event ActionEventHandler EndAtomicAction;
		/// <summary>Raised when an internal action starts.</summary>
		public static event ActionEventHandler StartInternalAction;
		/// <summary>Raised when an internal action ends.</summary>
		public static event ActionEventHandler EndInternalAction;

		#endregion

		#region Raising

		/// <summary>
		/// Starts an atomic action of the host with the given instance id.
		/// </summary>
		public static void RaiseStartAtomicActionEvent(Guid instanceId, string name, string description)
		{
			foreach (ActionJournal journal in GetJournals(instanceId))
				journal.BeginAtomicAction(name, description);
			if (StartAtomicAction != null)
				StartAtomicAction(null, new ActionEventArgs(instanceId, name, description, false, null));
		}

		/// <summary>
		/// Ends the atomic action started last; with <paramref name="cancel"/> its changes are
		/// rolled back.
		/// </summary>
		public static void RaiseEndAtomicActionEvent(Guid instanceId, bool cancel)
		{
			foreach (ActionJournal journal in GetJournals(instanceId))
				journal.EndAtomicAction(cancel);
			if (EndAtomicAction != null)
				EndAtomicAction(null, new ActionEventArgs(instanceId, null, null, cancel, null));
		}

		/// <summary>
		/// Starts an internal action: until it ends, changes are not recorded one by one, since
		/// the element hands over its own undo step.
		/// </summary>
		public static void RaiseStartInternalActionEvent(object instanceId)
		{
			foreach (ActionJournal journal in GetJournals(instanceId))
				journal.BeginInternalAction();
			if (StartInternalAction != null)
				StartInternalAction(null, new ActionEventArgs(instanceId, null, null, false, null));
		}

		/// <summary>
		/// Ends an internal action and records the element's undo step unless cancelled.
		/// </summary>
		public static void RaiseEndInternalActionEvent(object instanceId, bool cancel, IInternalAction action)
		{
			foreach (ActionJournal journal in GetJournals(instanceId))
				journal.EndInternalAction(cancel, action);
			if (EndInternalAction != null)
				EndInternalAction(null, new ActionEventArgs(instanceId, action == null ? null : action.ActionName, action == null ? null : action.ActionDescription, cancel, action));
		}

		#endregion

		#region Journals

		/// <summary>
		/// Makes the journal hear the action events (kept weakly).
		/// </summary>
		internal static void Register(ActionJournal journal)
		{
			lock (journals)
			{
				foreach (WeakReference reference in journals)
				{
					if (reference.Target == journal)
						return;
				}
				journals.Add(new WeakReference(journal));
			}
		}

		private static ArrayList GetJournals(object instanceId)
		{
			Guid id = instanceId is Guid ? (Guid)instanceId : Guid.Empty;
			ArrayList result = new ArrayList();
			lock (journals)
			{
				for (int i = journals.Count - 1; i >= 0; i--)
				{
					ActionJournal journal = ((WeakReference)journals[i]).Target as ActionJournal;
					if (journal == null)
					{
						journals.RemoveAt(i);
						continue;
					}
					if (journal.InstanceId == id)
						result.Add(journal);
				}
			}
			return result;
		}

		#endregion
	}
}
