namespace IxdaLio.CycadDOM
{
	using System.ComponentModel;

	/// <summary>
	/// Data of a PropertyChanging or PropertyChanged event raised by a <see cref="BaseObject"/>:
	/// the object whose property changes, the value before and (once changed) after. The same
	/// object travels up from an element to its container, page and document, so the undo stack
	/// can record the change at the document.
	/// </summary>
	public class PropertyChangeEventArgs : PropertyChangedEventArgs
	{
		private BaseObject source;
		private object oldValue;
		private object newValue;
		private bool recordable;
		private bool savesState;

		/// <summary>
		/// Creates the event data.
		/// </summary>
		public PropertyChangeEventArgs(BaseObject source, string propertyName, object oldValue, bool recordable)
			: base(propertyName)
		{
			this.source = source;
			this.oldValue = oldValue;
			this.recordable = recordable;
		}

		/// <summary>
		/// Gets the object whose property changes.
		/// </summary>
		public BaseObject Source
		{
			get { return this.source; }
		}

		/// <summary>
		/// Gets the value before the change (a copy for values that can be copied).
		/// </summary>
		public object OldValue
		{
			get { return this.oldValue; }
		}

		/// <summary>
		/// Gets the value after the change (a copy for values that can be copied); null while
		/// the change is still coming.
		/// </summary>
		public object NewValue
		{
			get { return this.newValue; }
			internal set { this.newValue = value; }
		}

		/// <summary>
		/// Gets whether the change is to be recorded for undo: the property can be read and set
		/// again, it is not marked Recordable(false), and the object is not being loaded.
		/// </summary>
		public bool Recordable
		{
			get { return this.recordable; }
			internal set { this.recordable = value; }
		}

		/// <summary>
		/// Gets whether the old and new values are copies of the property's value (the property
		/// holds an object that changes in place, such as a style).
		/// </summary>
		public bool SavesState
		{
			get { return this.savesState; }
			internal set { this.savesState = value; }
		}
	}
}
