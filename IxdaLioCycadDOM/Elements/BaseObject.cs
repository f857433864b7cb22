namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Reflection;
	using IxdaLio.Serialization;
	using IxdaLio.Utility;

	#endregion

	/// <summary>
	/// The root of the document model (elements, pages, layers, documents): an identity, a name,
	/// cloning, property change events that travel up to the document, and structured
	/// serialization in an object-info part and a data part.
	/// </summary>
	[Serializable]
	public abstract class BaseObject : IStructuredSerialization, ICloneable
	{
		#region Fields

		/// <summary>Serialization part holding the object info.</summary>
		public const int ObjectInfoPart = 1;

		/// <summary>Serialization part holding the data.</summary>
		public const int DataPart = 2;

		private Guid objectId;
		private string name = string.Empty;
		private bool deserializing;
		[NonSerialized]
		private Hashtable pendingChanges;
		private int suppressEvents;
		[ThreadStatic]
		private static int unrecordedDepth;

		#endregion

		#region Events

		/// <summary>
		/// Occurs before a property of this object, or of an object inside it, changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanging;

		/// <summary>
		/// Occurs after a property of this object, or of an object inside it, changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an object with a new identity and its default values.
		/// </summary>
		protected BaseObject()
		{
			this.objectId = Guid.NewGuid();
			this.InitializeToDefaultValues();
		}

		/// <summary>
		/// Creates an object that is about to be read from an archive. Nothing is read here:
		/// the storage calls Deserialize next, which reads the object info and data parts.
		/// </summary>
		protected BaseObject(StructuredDeserializationArchive archive)
		{
			this.objectId = Guid.NewGuid();
			this.InitializeToDefaultValues();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the identity of the object (kept through save and load, new for a clone).
		/// </summary>
		[Browsable(false)]
		public Guid ObjectId
		{
			get { return this.objectId; }
		}

		/// <summary>
		/// Gets or sets the name of the object.
		/// </summary>
		[Category("General")]
		[Description("The name of the object.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(false)]
		public virtual string Name
		{
			get { return this.name; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.name != value)
				{
					this.RaisePropertyChangingEvent("Name");
					this.name = value;
					this.RaisePropertyChangedEvent("Name");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the object is being read from an archive.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		/// <summary>
		/// Gets the serialization parts read whenever the object is loaded (info and data).
		/// </summary>
		[Browsable(false)]
		public virtual int PartsToLoad
		{
			get { return ObjectInfoPart | DataPart; }
		}

		/// <summary>
		/// Gets the object that hears this object's property changes next: the container of an
		/// element, the document of a page, the page of a layer.
		/// </summary>
		protected virtual BaseObject ParentObject
		{
			get { return null; }
		}

		/// <summary>
		/// Gets whether change events are held back (while loading or inside
		/// <see cref="SuspendEvents"/>).
		/// </summary>
		[Browsable(false)]
		protected bool EventsSuspended
		{
			get { return this.deserializing || this.suppressEvents > 0; }
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Returns a copy of the object that is independent of it: a new object of the same type,
		/// made by its own constructor (so it has its defaults and its own parts), into which
		/// <see cref="CloneInternals"/> copies the internals.
		/// </summary>
		public object Clone()
		{
			BaseObject copy = CreateInstance(this.GetType());
			copy.suppressEvents++;
			try
			{
				this.CloneInternals(copy, true);
			}
			finally
			{
				copy.suppressEvents--;
			}
			return copy;
		}

		/// <summary>
		/// Copies the internals of this object into a new object of the same type.
		/// Non-transferable data (identity, container, selection, connections) is reset when
		/// <paramref name="resetNontransferableData"/> is set.
		/// </summary>
		protected virtual void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			if (shallowCopy == null)
				throw new ArgumentNullException("shallowCopy");

			shallowCopy.name = this.name;
			if (!resetNontransferableData)
				shallowCopy.objectId = this.objectId;
		}

		/// <summary>
		/// Sets the fields of the object to their defaults. Called by the constructors, so a copy
		/// made by <see cref="Clone"/> has them before <see cref="CloneInternals"/>.
		/// </summary>
		protected virtual void InitializeToDefaultValues()
		{
		}

		/// <summary>
		/// Creates an instance of the type through its parameterless constructor, or through its
		/// deserialization constructor when it has none.
		/// </summary>
		internal static BaseObject CreateInstance(Type type)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			ConstructorInfo constructor = type.GetConstructor(flags, null, Type.EmptyTypes, null);
			if (constructor != null)
				return (BaseObject)constructor.Invoke(null);

			constructor = type.GetConstructor(flags, null, new Type[] { typeof(StructuredDeserializationArchive) }, null);
			if (constructor != null)
				return (BaseObject)constructor.Invoke(new object[] { null });

			throw new MissingMethodException(type.FullName + " has neither a parameterless nor a deserialization constructor.");
		}

		/// <summary>
		/// Gets whether <paramref name="descendant"/> is <paramref name="ancestor"/> or lies inside
		/// it (through the chain of containers).
		/// </summary>
		public static bool IsDescendantObject(Element ancestor, Element descendant)
		{
			for (Element e = descendant; e != null; e = e.Container as Element)
			{
				if (e == ancestor)
					return true;
			}
			return false;
		}

		#endregion

		#region Property change events

		/// <summary>
		/// Holds back change events of this object until <see cref="ResumeEvents"/>.
		/// </summary>
		public void SuspendEvents()
		{
			this.suppressEvents++;
		}

		/// <summary>
		/// Ends a <see cref="SuspendEvents"/>.
		/// </summary>
		public void ResumeEvents()
		{
			if (this.suppressEvents > 0)
				this.suppressEvents--;
		}

		/// <summary>
		/// Starts a stretch of changes that follow from a recorded change (and so are redone by
		/// redoing it): they are not recorded for undo. Pairs with <see cref="EndUnrecordedChanges"/>.
		/// </summary>
		internal static void BeginUnrecordedChanges()
		{
			unrecordedDepth++;
		}

		/// <summary>
		/// Ends a stretch started by <see cref="BeginUnrecordedChanges"/>.
		/// </summary>
		internal static void EndUnrecordedChanges()
		{
			if (unrecordedDepth > 0)
				unrecordedDepth--;
		}

		/// <summary>
		/// Announces that the named property is about to change. The change is recorded for undo
		/// (the old value by reference).
		/// </summary>
		protected void RaisePropertyChangingEvent(string propertyName)
		{
			this.RaisePropertyChangingEvent(propertyName, false);
		}

		/// <summary>
		/// Announces that the named property is about to change. The change is recorded for undo
		/// unless the property is marked Recordable(false) or cannot be read and set back; with
		/// <paramref name="undoRedoSavesState"/> the recorded values are copies of the property's
		/// value (for values that change in place, such as styles), else the values themselves.
		/// </summary>
		protected void RaisePropertyChangingEvent(string propertyName, bool undoRedoSavesState)
		{
			if (this.EventsSuspended)
				return;

			PropertyInfo property = FindProperty(this.GetType(), propertyName);
			bool? recordable = RecordableAttribute.GetRecordable(this.GetType(), propertyName);
			bool record = property != null && property.CanRead && property.CanWrite &&
				(!recordable.HasValue || recordable.Value) && unrecordedDepth == 0;
			object oldValue = record ? ReadProperty(property) : null;
			if (undoRedoSavesState)
				oldValue = CopyValue(oldValue);

			PropertyChangeEventArgs e = new PropertyChangeEventArgs(this, propertyName, oldValue, record);
			e.SavesState = undoRedoSavesState;
			if (this.pendingChanges == null)
				this.pendingChanges = new Hashtable();
			Stack stack = this.pendingChanges[propertyName] as Stack;
			if (stack == null)
			{
				stack = new Stack();
				this.pendingChanges[propertyName] = stack;
			}
			stack.Push(e);

			// Drawn again where it still is, so that the old drawing is erased too.
			if (InvalidateOnChangedAttribute.IsSet(this.GetType(), propertyName))
				this.OnChangeNeedsRedraw();
			this.OnPropertyChanging(this, e);
		}

		/// <summary>
		/// Announces that the named property changed.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			this.RaisePropertyChangedEvent(propertyName, false);
		}

		/// <summary>
		/// Announces that the named property changed; pairs with
		/// <see cref="RaisePropertyChangingEvent(string, bool)"/>.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName, bool undoRedoSavesState)
		{
			if (this.EventsSuspended)
				return;

			PropertyChangeEventArgs e = null;
			Stack stack = this.pendingChanges == null ? null : this.pendingChanges[propertyName] as Stack;
			if (stack != null && stack.Count > 0)
			{
				e = (PropertyChangeEventArgs)stack.Pop();
				if (stack.Count == 0)
					this.pendingChanges.Remove(propertyName);
			}
			else
			{
				// A changed event without a changing event cannot be undone: the old value is unknown.
				e = new PropertyChangeEventArgs(this, propertyName, null, false);
			}

			if (e.Recordable)
			{
				object newValue = ReadProperty(FindProperty(this.GetType(), propertyName));
				e.NewValue = e.SavesState ? CopyValue(newValue) : newValue;
			}
			if (InvalidateOnChangedAttribute.IsSet(this.GetType(), propertyName))
				this.OnChangeNeedsRedraw();

			this.OnPropertyChanged(this, e);
		}

		/// <summary>
		/// Called after a change of a property marked InvalidateOnChanged(true): the object is to
		/// be drawn again.
		/// </summary>
		protected virtual void OnChangeNeedsRedraw()
		{
		}

		/// <summary>
		/// Raises <see cref="PropertyChanging"/> for a change of this object or of an object inside
		/// it, then passes the change on to the parent object.
		/// </summary>
		protected virtual void OnPropertyChanging(BaseObject source, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanging != null)
				this.PropertyChanging(source, e);

			if (source != this || HookableAttribute.IsHookable(this.GetType(), e.PropertyName))
			{
				BaseObject parent = this.ParentObject;
				if (parent != null && parent != this)
					parent.OnPropertyChanging(source, e);
			}
		}

		/// <summary>
		/// Raises <see cref="PropertyChanged"/> for a change of this object or of an object inside
		/// it, then passes the change on to the parent object.
		/// </summary>
		protected virtual void OnPropertyChanged(BaseObject source, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(source, e);

			if (source != this || HookableAttribute.IsHookable(this.GetType(), e.PropertyName))
			{
				BaseObject parent = this.ParentObject;
				if (parent != null && parent != this)
					parent.OnPropertyChanged(source, e);
			}
		}

		/// <summary>
		/// Sets the named property (the most derived one of that name) to the value: the way undo
		/// and redo put a recorded value back. The setter raises the usual change events.
		/// </summary>
		public void SetPropertyValue(string propertyName, object value)
		{
			PropertyInfo property = FindProperty(this.GetType(), propertyName);
			if (property == null || !property.CanWrite)
				throw new ArgumentException("The object has no settable property named " + propertyName + ".", "propertyName");
			property.SetValue(this, CopyValue(value), null);
		}

		private object ReadProperty(PropertyInfo property)
		{
			if (property == null || !property.CanRead || property.GetIndexParameters().Length > 0)
				return null;
			try
			{
				return property.GetValue(this, null);
			}
			catch (TargetInvocationException)
			{
				return null;
			}
		}

		/// <summary>
		/// Finds the most derived public instance property of the name (hidden base properties
		/// are skipped).
		/// </summary>
		private static PropertyInfo FindProperty(Type type, string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
				return null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo property = t.GetProperty(propertyName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (property != null && property.GetIndexParameters().Length == 0)
					return property;
			}
			return null;
		}

		/// <summary>
		/// Copies values that can change in place (geometry, styles), so a recorded value stays as
		/// it was; elements and other document objects are kept as references.
		/// </summary>
		private static object CopyValue(object value)
		{
			if (value is BaseObject || value is IDisposable && !(value is ICloneable))
				return value;
			ICloneable cloneable = value as ICloneable;
			if (cloneable != null && !(value is string))
				return cloneable.Clone();
			return value;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the object: its info part, then its data part.
		/// </summary>
		public virtual void Serialize(StructuredSerializationArchive archive)
		{
			this.SerializeObjectInfo(archive);
			this.SerializeData(archive);
		}

		/// <summary>
		/// Reads the object written by <see cref="Serialize"/>: the info part, and the data part
		/// when it is asked for.
		/// </summary>
		public virtual void Deserialize(StructuredDeserializationArchive archive, int parts)
		{
			this.DeserializeParts(archive, parts);
		}

		/// <summary>
		/// Reads the info part, and the data part when it is asked for, then calls
		/// <see cref="OnDeserialized"/>.
		/// </summary>
		protected void DeserializeParts(StructuredDeserializationArchive archive, int parts)
		{
			bool wasDeserializing = this.deserializing;
			this.deserializing = true;
			try
			{
				this.DeserializeObjectInfo(archive);
				if ((parts & DataPart) != 0)
					this.DeserializeData(archive);
			}
			finally
			{
				this.deserializing = false;
			}
			// The object is whole now: what OnDeserialized changes is a normal change.
			try
			{
				this.OnDeserialized();
			}
			finally
			{
				this.deserializing = wasDeserializing;
			}
		}

		/// <summary>
		/// Writes the object info part: identity and name.
		/// </summary>
		protected virtual void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.objectId.ToString());
			archive.Write(this.name);
		}

		/// <summary>
		/// Reads the object info part written by <see cref="SerializeObjectInfo"/>.
		/// </summary>
		protected virtual void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.objectId = new Guid(archive.ReadString());
			this.name = archive.ReadString() ?? string.Empty;
		}

		/// <summary>
		/// Writes the data part (nothing at this level).
		/// </summary>
		protected virtual void SerializeData(StructuredSerializationArchive archive)
		{
		}

		/// <summary>
		/// Reads the data part written by <see cref="SerializeData"/>.
		/// </summary>
		protected virtual void DeserializeData(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// Called after the object has been read.
		/// </summary>
		protected virtual void OnDeserialized()
		{
		}

		#endregion
	}
}
