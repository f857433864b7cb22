namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// Named extra values of a page (for example "UseElementTooltips" for the web image map).
	/// </summary>
	[Description("Named extra values of a page.")]
	public class ExtendedPropertyCollection
	{
		private Hashtable values = new Hashtable();

		/// <summary>
		/// Gets whether a value of that name is set.
		/// </summary>
		public bool HasPropertyValue(string name)
		{
			return name != null && this.values.ContainsKey(name);
		}

		/// <summary>
		/// Gets or sets the named value.
		/// </summary>
		public object this[string name]
		{
			get { return name == null ? null : this.values[name]; }
			set
			{
				if (name == null)
					throw new ArgumentNullException("name");
				this.values[name] = value;
			}
		}

		/// <summary>
		/// Gets the named value converted to the type (null if it is not set).
		/// </summary>
		public object this[string name, Type type]
		{
			get
			{
				object value = this[name];
				if (value == null || type == null || type.IsInstanceOfType(value))
					return value;
				return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Removes the named value.
		/// </summary>
		public void Remove(string name)
		{
			if (name != null)
				this.values.Remove(name);
		}
	}
}
