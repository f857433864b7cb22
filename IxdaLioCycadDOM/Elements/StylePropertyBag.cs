namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// Base of the outline, fill and text properties: a set of named values, each either set
	/// locally or taken from an external source of the same kind (for example the document's
	/// default style), else its default. A change of the source reaches the listeners of every
	/// property that follows it.
	/// </summary>
	[Serializable]
	public abstract class StylePropertyBag : BaseStyleProperty
	{
		#region Fields

		private Hashtable locals = new Hashtable();
		private StylePropertyBag external;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a set without local values.
		/// </summary>
		protected StylePropertyBag(string name, BaseStyleProperty parent)
			: base(name, parent)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether any value is set locally.
		/// </summary>
		[Browsable(false)]
		public bool HasLocalValue
		{
			get { return this.locals.Count > 0; }
		}

		/// <summary>
		/// Gets the set this one takes the values it does not hold locally from.
		/// </summary>
		[Browsable(false)]
		protected StylePropertyBag ExternalBag
		{
			get { return this.external; }
		}

		/// <summary>
		/// Gets the names of the values of the set, in a fixed order (used to copy, compare and
		/// save them).
		/// </summary>
		protected abstract string[] ValueNames { get; }

		#endregion

		#region Values

		/// <summary>
		/// Gets the default of a value the set holds neither locally nor from a source.
		/// </summary>
		protected abstract object GetDefaultValue(string valueName);

		/// <summary>
		/// Gets the named value in effect.
		/// </summary>
		protected object GetValue(string valueName)
		{
			if (this.locals.ContainsKey(valueName))
				return this.locals[valueName];
			// A disposed source keeps its values (disposing only unhooks it), so followers keep
			// what is in effect without a change event.
			if (this.external != null)
				return this.external.GetValue(valueName);
			return this.GetDefaultValue(valueName);
		}

		/// <summary>
		/// Sets the named value locally, raising the change events when it differs from the value
		/// in effect.
		/// </summary>
		protected void SetValue(string valueName, object value)
		{
			object current = this.GetValue(valueName);
			if (this.locals.ContainsKey(valueName) && Equals(current, value))
				return;

			bool changed = !Equals(current, value);
			if (changed)
				this.RaiseValueChangingEvent(this);
			this.locals[valueName] = value;
			if (changed)
				this.RaiseValueChangedEvent(this);
		}

		/// <summary>
		/// Gets whether the named value is set locally.
		/// </summary>
		public bool IsLocal(string valueName)
		{
			return this.locals.ContainsKey(valueName);
		}

		/// <summary>
		/// Gets whether every value in effect equals the one in effect in the other set.
		/// </summary>
		protected bool CompareBag(StylePropertyBag other)
		{
			if (other == null)
				return false;
			foreach (string valueName in this.ValueNames)
			{
				if (!Equals(this.GetValue(valueName), other.GetValue(valueName)))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Makes every value in effect a local value of <paramref name="copyTo"/>, raising one
		/// change there when anything differs.
		/// </summary>
		protected void CopyBagTo(StylePropertyBag copyTo)
		{
			if (copyTo == null)
				throw new ArgumentNullException("copyTo");
			bool changed = !this.CompareBag(copyTo);
			if (changed)
				copyTo.RaiseValueChangingEvent(copyTo);
			foreach (string valueName in this.ValueNames)
				copyTo.locals[valueName] = CopyValue(this.GetValue(valueName));
			if (changed)
				copyTo.RaiseValueChangedEvent(copyTo);
		}

		/// <summary>
		/// Copies values that change in place, so copies stay independent.
		/// </summary>
		protected static object CopyValue(object value)
		{
			ICloneable cloneable = value as ICloneable;
			if (cloneable != null && !(value is string) && !(value is System.Drawing.Font))
				return cloneable.Clone();
			return value;
		}

		/// <summary>
		/// Gets the names of the local values.
		/// </summary>
		internal ICollection LocalNames
		{
			get { return this.locals.Keys; }
		}

		/// <summary>
		/// Gets a local value.
		/// </summary>
		internal object GetLocal(string valueName)
		{
			return this.locals[valueName];
		}

		/// <summary>
		/// Sets a local value read from an archive, without events; names this set does not know
		/// (from other versions) are skipped.
		/// </summary>
		internal void SetLocalFromArchive(string valueName, object value)
		{
			if (System.Array.IndexOf(this.ValueNames, valueName) >= 0)
				this.locals[valueName] = value;
		}

		#endregion

		#region Local values and external source

		/// <summary>
		/// Drops all local values, so the values come from the source (or defaults) again.
		/// </summary>
		public override void ClearLocalValue()
		{
			if (this.locals.Count == 0)
				return;
			this.RaiseValueChangingEvent(this);
			this.locals.Clear();
			this.RaiseValueChangedEvent(this);
		}

		/// <summary>
		/// Makes the values in effect local values. Without
		/// <paramref name="replaceCurrentLocalValue"/>, values already local stay.
		/// </summary>
		public override void Localize(bool replaceCurrentLocalValue)
		{
			foreach (string valueName in this.ValueNames)
			{
				if (replaceCurrentLocalValue || !this.locals.ContainsKey(valueName))
				{
					object inherited = this.external != null ? this.external.GetValue(valueName) : this.GetDefaultValue(valueName);
					this.locals[valueName] = CopyValue(inherited);
				}
			}
		}

		/// <summary>
		/// Sets the external source (null for none). Without <paramref name="keepLocalValue"/> all
		/// local values are dropped, so everything is read from the source.
		/// </summary>
		public override void SetExternalSource(IStyleProperty external, bool keepLocalValue)
		{
			StylePropertyBag source = external as StylePropertyBag;
			if (external != null && source == null)
				throw new ArgumentException("The external source must be of the same kind.", "external");
			if (source == this)
				source = null;

			this.DelayValueChangedEvent(true, true);
			try
			{
				if (this.external != source)
				{
					if (this.external != null)
						this.external.ValueChanged -= new StylePropertyValueChangedEventHandler(this.OnExternalValueChanged);
					this.external = source;
					if (this.external != null)
						this.external.ValueChanged += new StylePropertyValueChangedEventHandler(this.OnExternalValueChanged);
				}
				if (!keepLocalValue)
					this.locals.Clear();
			}
			finally
			{
				this.DelayValueChangedEvent(false, true);
			}
		}

		/// <summary>
		/// Passes a change of the source on while some value follows it.
		/// </summary>
		private void OnExternalValueChanged(object sender, StylePropertyValueChangedEventArgs e)
		{
			if (this.locals.Count < this.ValueNames.Length)
				this.RaiseValueChangedEvent(e.Source);
		}

		/// <summary>
		/// Unhooks from the source.
		/// </summary>
		public override void Dispose()
		{
			if (!this.Disposed && this.external != null)
				this.external.ValueChanged -= new StylePropertyValueChangedEventHandler(this.OnExternalValueChanged);
			this.external = null;
			base.Dispose();
		}

		#endregion
	}

	/// <summary>
	/// A set of style values of one kind (<typeparamref name="T"/>): the source, comparison,
	/// copy and clone work on sets of the same kind.
	/// </summary>
	[Serializable]
	public abstract class StylePropertyBag<T> : StylePropertyBag where T : StylePropertyBag<T>, new()
	{
		/// <summary>
		/// Creates a set inside the parent property.
		/// </summary>
		protected StylePropertyBag(string name, BaseStyleProperty parent)
			: base(name, parent)
		{
		}

		/// <summary>
		/// Gets the set these take the values they do not hold locally from.
		/// </summary>
		[Browsable(false)]
		public T ExternalSource
		{
			get { return this.ExternalBag as T; }
		}

		/// <summary>
		/// Sets the source these take the values they do not hold locally from (null for none).
		/// Without <paramref name="keepLocalValue"/> the local values are dropped.
		/// </summary>
		public void SetExternalSource(T external, bool keepLocalValue)
		{
			base.SetExternalSource(external, keepLocalValue);
		}

		/// <summary>
		/// Gets whether every value in effect equals the other's.
		/// </summary>
		public bool CompareValue(T other)
		{
			return this.CompareBag(other);
		}

		/// <summary>
		/// Copies the values in effect into <paramref name="copyTo"/> as its local values.
		/// </summary>
		public void CopyValue(T copyTo)
		{
			this.CopyBagTo(copyTo);
		}

		/// <summary>
		/// Returns an independent set holding the values in effect.
		/// </summary>
		public override object Clone()
		{
			T copy = new T();
			this.CopyBagTo(copy);
			return copy;
		}
	}
}
