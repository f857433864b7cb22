namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// Represents the method that handles a style property's ValueChanging or ValueChanged event.
	/// </summary>
	public delegate void StylePropertyValueChangedEventHandler(object sender, StylePropertyValueChangedEventArgs e);

	/// <summary>
	/// Data of a style property's change event: the property whose value changes (which may be a
	/// nested property or an external source the property follows).
	/// </summary>
	public class StylePropertyValueChangedEventArgs : EventArgs
	{
		private object source;

		/// <summary>
		/// Creates the event data.
		/// </summary>
		public StylePropertyValueChangedEventArgs(object source)
		{
			this.source = source;
		}

		/// <summary>
		/// Gets the property whose value changes.
		/// </summary>
		public object Source
		{
			get { return this.source; }
		}
	}

	/// <summary>
	/// A style property: a value that may be set locally or taken from an external source.
	/// </summary>
	public interface IStyleProperty : ICloneable, IDisposable
	{
		/// <summary>Gets the name of the property.</summary>
		string Name { get; }

		/// <summary>Drops the local value, so the value comes from the external source again.</summary>
		void ClearLocalValue();

		/// <summary>Makes the value in effect the local value.</summary>
		void Localize(bool replaceCurrentLocalValue);

		/// <summary>Sets the source the property takes its value from while it has no local value.</summary>
		void SetExternalSource(IStyleProperty external, bool keepLocalValue);
	}

	/// <summary>
	/// A style property holding one plain value.
	/// </summary>
	public interface IBasicTypeStyleProperty : IStyleProperty
	{
		/// <summary>Gets the value in effect.</summary>
		object Current { get; }

		/// <summary>Gets or sets the local value.</summary>
		object Local { get; set; }

		/// <summary>Gets the value a property without local value and source has.</summary>
		[Obsolete("Read Current instead.")]
		object DefaultLocalValue { get; }

		/// <summary>Gets the value of the external source.</summary>
		[Obsolete("Read Current instead.")]
		object External { get; }

		/// <summary>Returns a copy of the value in effect.</summary>
		object CloneCurrentValue();
	}

	/// <summary>
	/// Base of the style properties: a name, a parent property (a style holds outline, fill and
	/// text properties), change events that travel up to the root, and the holding back of
	/// change events while several changes are made as one.
	/// </summary>
	[Serializable]
	public abstract class BaseStyleProperty : IStyleProperty
	{
		#region Fields

		private string name;
		private BaseStyleProperty parent;
		private bool initializationCompleted;
		private bool disposed;
		private bool deserializing;
		private int delayDepth;
		private bool delayRaise;
		private object delayedSource;

		#endregion

		#region Events

		/// <summary>
		/// Occurs before the value of the property (or of a property inside it) changes.
		/// </summary>
		public event StylePropertyValueChangedEventHandler ValueChanging;

		/// <summary>
		/// Occurs after the value of the property (or of a property inside it) changed.
		/// </summary>
		public event StylePropertyValueChangedEventHandler ValueChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a property without parent.
		/// </summary>
		protected BaseStyleProperty(string name)
			: this(name, null)
		{
		}

		/// <summary>
		/// Creates a property inside the parent property.
		/// </summary>
		protected BaseStyleProperty(string name, BaseStyleProperty parent)
		{
			this.name = name ?? string.Empty;
			this.parent = parent;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets the property this one lies inside (null for a root).
		/// </summary>
		[Browsable(false)]
		public BaseStyleProperty Parent
		{
			get { return this.parent; }
		}

		/// <summary>
		/// Gets the outermost property (a <see cref="Style"/> for the properties of a style).
		/// </summary>
		[Browsable(false)]
		public object Root
		{
			get
			{
				BaseStyleProperty root = this;
				while (root.parent != null)
					root = root.parent;
				return root;
			}
		}

		/// <summary>
		/// Gets or sets whether construction is complete; change events are raised only after.
		/// </summary>
		[Browsable(false)]
		public bool InitializationCompleted
		{
			get { return this.initializationCompleted; }
			set { this.initializationCompleted = value; }
		}

		/// <summary>
		/// Gets whether the property has been disposed.
		/// </summary>
		[Browsable(false)]
		public bool Disposed
		{
			get { return this.disposed; }
		}

		/// <summary>
		/// Gets or sets whether the property (or its root) is being read from an archive.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing || (this.parent != null && this.parent.Deserializing); }
			set { this.deserializing = value; }
		}

		#endregion

		#region Methods

		/// <summary>Drops the local value.</summary>
		public abstract void ClearLocalValue();

		/// <summary>Makes the value in effect the local value.</summary>
		public abstract void Localize(bool replaceCurrentLocalValue);

		/// <summary>Sets the external source.</summary>
		public abstract void SetExternalSource(IStyleProperty external, bool keepLocalValue);

		/// <summary>Returns an independent copy.</summary>
		public abstract object Clone();

		/// <summary>
		/// Releases the property; it raises no more events.
		/// </summary>
		public virtual void Dispose()
		{
			this.disposed = true;
		}

		/// <summary>
		/// Sets the name (used when a property is read from an archive).
		/// </summary>
		protected void SetName(string name)
		{
			this.name = name ?? string.Empty;
		}

		/// <summary>
		/// Sets the parent of a property created before its parent.
		/// </summary>
		protected void SetParent(BaseStyleProperty parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Announces that the value is about to change.
		/// </summary>
		protected void RaiseValueChangingEvent(object source)
		{
			if (!this.initializationCompleted || this.disposed || this.delayDepth > 0)
				return;
			this.OnValueChanging(new StylePropertyValueChangedEventArgs(source));
		}

		/// <summary>
		/// Announces that the value changed.
		/// </summary>
		protected void RaiseValueChangedEvent(object source)
		{
			if (!this.initializationCompleted || this.disposed)
				return;
			if (this.delayDepth > 0)
			{
				if (this.delayedSource == null)
					this.delayedSource = source;
				return;
			}
			this.OnValueChanged(new StylePropertyValueChangedEventArgs(source));
		}

		/// <summary>
		/// Starts (<paramref name="delay"/> true) or ends holding back change events. Inside, the
		/// events of single changes are swallowed; with <paramref name="raiseEvents"/> one
		/// ValueChanging is raised at the start and one ValueChanged at the end, so listeners see
		/// the whole as one change.
		/// </summary>
		protected void DelayValueChangedEvent(bool delay, bool raiseEvents)
		{
			if (delay)
			{
				if (this.delayDepth == 0)
				{
					this.delayedSource = null;
					this.delayRaise = raiseEvents;
					if (raiseEvents)
						this.RaiseValueChangingEvent(this);
				}
				this.delayDepth++;
			}
			else if (this.delayDepth > 0)
			{
				this.delayDepth--;
				if (this.delayDepth == 0)
				{
					object source = this.delayedSource ?? this;
					bool raise = this.delayRaise && raiseEvents;
					this.delayedSource = null;
					if (raise)
						this.RaiseValueChangedEvent(source);
				}
			}
		}

		/// <summary>
		/// Raises <see cref="ValueChanging"/> and tells the parent.
		/// </summary>
		protected virtual void OnValueChanging(StylePropertyValueChangedEventArgs e)
		{
			if (this.ValueChanging != null)
				this.ValueChanging(this, e);
			if (this.parent != null)
				this.parent.RaiseValueChangingEvent(e.Source);
		}

		/// <summary>
		/// Raises <see cref="ValueChanged"/> and tells the parent.
		/// </summary>
		protected virtual void OnValueChanged(StylePropertyValueChangedEventArgs e)
		{
			if (this.ValueChanged != null)
				this.ValueChanged(this, e);
			if (this.parent != null)
				this.parent.RaiseValueChangedEvent(e.Source);
		}

		#endregion
	}
}
