namespace IxdaLio.CycadDOM
{
	using System;

	/// <summary>
	/// Marks a property whose change makes the element draw itself again: after the change
	/// event of such a property the element invalidates its area.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class InvalidateOnChangedAttribute : Attribute
	{
		private bool invalidate;

		/// <summary>
		/// Marks the property as invalidating.
		/// </summary>
		public InvalidateOnChangedAttribute()
			: this(true)
		{
		}

		/// <summary>
		/// Marks the property as invalidating or not.
		/// </summary>
		public InvalidateOnChangedAttribute(bool invalidate)
		{
			this.invalidate = invalidate;
		}

		/// <summary>
		/// Gets whether a change of the property invalidates the element.
		/// </summary>
		public bool Invalidate
		{
			get { return this.invalidate; }
		}

		/// <summary>
		/// Gets whether the property carries the attribute with a true value.
		/// </summary>
		public static bool IsSet(Type type, string propertyName)
		{
			InvalidateOnChangedAttribute attribute = AttributeLookup.Find<InvalidateOnChangedAttribute>(type, propertyName);
			return attribute != null && attribute.Invalidate;
		}
	}

	/// <summary>
	/// Marks whether the change events of a property reach listeners outside the object
	/// (containers, page, document). A property marked Hookable(false) only tells the object itself.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class HookableAttribute : Attribute
	{
		private bool hookable;

		/// <summary>
		/// Marks the property as hookable.
		/// </summary>
		public HookableAttribute()
			: this(true)
		{
		}

		/// <summary>
		/// Marks the property as hookable or not.
		/// </summary>
		public HookableAttribute(bool hookable)
		{
			this.hookable = hookable;
		}

		/// <summary>
		/// Gets whether outside listeners hear the change events of the property.
		/// </summary>
		public bool Hookable
		{
			get { return this.hookable; }
		}

		/// <summary>
		/// Gets whether the change events of the named property reach outside listeners: true
		/// unless the property carries Hookable(false).
		/// </summary>
		public static bool IsHookable(Type type, string propertyName)
		{
			HookableAttribute attribute = AttributeLookup.Find<HookableAttribute>(type, propertyName);
			return attribute == null || attribute.Hookable;
		}
	}

	/// <summary>
	/// Marks whether a change of a property is recorded for undo.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class RecordableAttribute : Attribute
	{
		private bool recordable;

		/// <summary>
		/// Marks the property as recordable.
		/// </summary>
		public RecordableAttribute()
			: this(true)
		{
		}

		/// <summary>
		/// Marks the property as recordable or not.
		/// </summary>
		public RecordableAttribute(bool recordable)
		{
			this.recordable = recordable;
		}

		/// <summary>
		/// Gets whether a change of the property is recorded for undo.
		/// </summary>
		public bool Recordable
		{
			get { return this.recordable; }
		}

		/// <summary>
		/// Gets the value of the attribute on the named property, or null when it carries none.
		/// </summary>
		public static bool? GetRecordable(Type type, string propertyName)
		{
			RecordableAttribute attribute = AttributeLookup.Find<RecordableAttribute>(type, propertyName);
			if (attribute == null)
				return null;
			return attribute.Recordable;
		}
	}

	/// <summary>
	/// Finds the attributes of a named property, looking through hidden (new) properties of
	/// derived classes first. Results are kept per type and name.
	/// </summary>
	internal static class AttributeLookup
	{
		private static readonly System.Collections.Hashtable cache = new System.Collections.Hashtable();

		/// <summary>
		/// Returns the attribute of the given kind on the most derived property of that name.
		/// </summary>
		public static T Find<T>(Type type, string propertyName) where T : Attribute
		{
			if (type == null || string.IsNullOrEmpty(propertyName))
				return null;

			string key = typeof(T).Name + "|" + type.AssemblyQualifiedName + "|" + propertyName;
			lock (cache)
			{
				if (cache.ContainsKey(key))
					return (T)cache[key];
			}

			T found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				System.Reflection.PropertyInfo property = t.GetProperty(propertyName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
					System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (property != null)
				{
					object[] attributes = property.GetCustomAttributes(typeof(T), true);
					if (attributes.Length > 0)
						found = (T)attributes[0];
				}
			}

			lock (cache)
			{
				cache[key] = found;
			}
			return found;
		}
	}
}
